/*
 * Checks the Ingenico command layer directly, on a Commands object connected over a serial
 * interface rather than through Hardware. Commands reports traffic through ClientCallback with the
 * command id, its parameter list and whether the message went to the device; tests hook this
 * callback to collect replies or sent file segments. The static methods GetTagList, Tag and
 * EncodeFileContents are checked without a connection. Each connected test disconnects in finally,
 * so the serial link is released for the other classes of the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IngenicoCommands;
using NorlaZa;
using TaldeTo.Devices;
using Xunit;

namespace PribeNex.Tests.Ingenico
{
    /// <summary>
    /// Rules the Ingenico RBA-16 jobs rest on: the command layer's session flag, the terminal
    /// configuration round trip, the EMV reply tags sent back to the chip, file encoding, tags.
    /// </summary>
    [Collection("Ingenico terminal")]
    public class IngenicoRuleTests
    {
        private static Commands Connected(List<KeyValuePair<CommandId, List<KeyValuePair<string, string>>>> received = null)
        {
            var commands = new Commands();
            // Only messages from the device are kept, and only when the caller passed a list. Each
            // one is added under a lock on that list.
            commands.ClientCallback = (c, p, t, toDevice) => { if (!toDevice && received != null) lock (received) received.Add(new KeyValuePair<CommandId, List<KeyValuePair<string, string>>>(c, p)); };
            commands.Connect(new SerialInterface { ComPort = "COM3" });
            Assert.True(commands.Connected);
            return commands;
        }

        [Fact]
        public void SessionCommandsNeedOnlineAndTheTerminalsOfflineEndsTheSession()
        {
            Commands commands = Connected();
            try
            {
                // HardReset is refused before Online, and Configure is refused while online. Each
                // refusal is an ApplicationException naming the state required.
                Assert.Equal("Device must be ONLINE.", Assert.Throws<ApplicationException>(() => commands.HardReset()).Message);
                commands.Online();
                commands.HardReset();
                Assert.Equal("Device must be OFFLINE.", Assert.Throws<ApplicationException>(() => commands.Configure(new MainFlow())).Message);

                // The flag drops when the terminal reports Offline, not when it is sent.
                commands.Offline();
                // The flag is polled every 20 ms for up to 5 seconds until HardReset is refused
                // again. If it never is, refused stays null and the final assertion fails.
                DateTime until = DateTime.Now.AddSeconds(5);
                Exception refused = null;
                while (refused == null && DateTime.Now < until)
                {
                    System.Threading.Thread.Sleep(20);
                    refused = Record.Exception(() => commands.HardReset());
                }
                Assert.Equal("Device must be ONLINE.", refused?.Message);
            }
            finally { commands.Disconnect(); }
        }

        [Fact]
        public void ConfigurationWrittenIsReadBackAndAnEmptyWriteIsRejected()
        {
            var received = new List<KeyValuePair<CommandId, List<KeyValuePair<string, string>>>>();
            Commands commands = Connected(received);
            try
            {
                // BuildIngenicoConfig turns the cfg XML into DFS parameters: section 19, with
                // parameter 1 set to 1 and parameter 3 set to 0.
                commands.Configure(commands.BuildIngenicoConfig("<cfg><dfs index=\"19\"><p index=\"1\">1</p><p index=\"3\">0</p></dfs></cfg>"));
                List<ValueParameter> read = commands.GetConfiguration("19", "3");
                // The values read back end with section 19, parameter 3 and the 0 written to it.
                Assert.Equal(new[] { "2", "19", "3", "0" }, read.Select(p => p.Value));

                // An empty parameter list does not throw. The rejection shows only in the
                // terminal's ConfigurationWrite reply, the last one the callback collected.
                commands.Configure(new List<DFSParameter>());
                List<KeyValuePair<string, string>> written = received.Where(r => r.Key == CommandId.ConfigurationWrite).Select(r => r.Value).Last();
                Assert.Equal("Message rejected, wrong message format", written.Single(p => p.Key == "Response Status Description").Value);
            }
            finally { commands.Disconnect(); }
        }

        [Fact]
        public void DownloadSendsTheFileIn200CharacterSegmentsMarkedFirstMiddleLast()
        {
            Commands commands = Connected();
            var sent = new List<List<KeyValuePair<string, string>>>();
            // Replaces the callback set by Connected, so that only the parameter lists of
            // FileWrite commands going to the device are collected.
            commands.ClientCallback = (c, p, t, toDevice) => { if (toDevice && c == CommandId.FileWrite) sent.Add(p); };
            try
            {
                // 450 characters make segments of 200, 200 and 50, numbered 1, 2 and 3.
                commands.Download("EMVCLESS.XML", new string('x', 450), true);

                Assert.Equal(new[] { "1", "2", "3" }, sent.Select(p => p.Single(x => x.Key == "FileWriteREQSegmentNumber").Value));
                Assert.Equal(new[] { 200, 200, 50 }, sent.Select(p => p.Single(x => x.Key == "FileWriteREQFileData").Value.Length));
                sent.Clear();
                commands.Download("EMVCLESS.XML", new string('x', 400), true);
                // 400 characters make two segments with no middle one, so the numbers are 1 and 3.
                Assert.Equal(new[] { "1", "3" }, sent.Select(p => p.Single(x => x.Key == "FileWriteREQSegmentNumber").Value));
                sent.Clear();
                commands.Download("EMVCLESS.XML", new string('x', 300), true);
                // 300 characters also make two segments, 200 and 100, numbered 1 and 3.
                Assert.Equal(new[] { "1", "3" }, sent.Select(p => p.Single(x => x.Key == "FileWriteREQSegmentNumber").Value));
                sent.Clear();
                commands.Download("SMALL.XML", "abc", false);
                // With the last argument false, the three-character file goes as a single write
                // numbered 0.
                Assert.Equal("0", sent.Single().Single(x => x.Key == "FileWriteREQSegmentNumber").Value);
            }
            finally { commands.Disconnect(); }
        }

        [Fact]
        public void ReplyTagsKeepTheHostsResponseCodeElseTheDispositionGivesIt()
        {
            // The host's tag string holds tags 91 and 8A. Tag 8A's value is kept as "00" although
            // the disposition passed is Declined.
            var withCode = Commands.GetTagList(Disposition.Declined, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("EMVReplyTags", "910A1122334455667788990A8A023030") });
            Assert.Equal(new[] { "91", "8A" }, withCode.Select(t => t.TagId));
            Assert.Equal("00", withCode[1].Value);

            // Without EMVReplyTags, the list holds a single tag whose value the disposition picks:
            // Approved gives 00, Declined gives Z3, UnableToConnect gives 05.
            Func<Disposition, string> byDisposition = d => Commands.GetTagList(d, new List<KeyValuePair<string, string>>()).Single().Value;
            Assert.Equal("00", byDisposition(Disposition.Approved));
            Assert.Equal("Z3", byDisposition(Disposition.Declined));
            Assert.Equal("05", byDisposition(Disposition.UnableToConnect));
        }

        [Fact]
        public void FileContentsEscapeControlBytesAndDoubleFF()
        {
            string encoded = new Commands().EncodeFileContents(new byte[] { 0x41, 0x0A, 0xFF, 0x1F });
            // 0x41 passes unchanged. 0x0A becomes 0xFF then 0x2A, and 0x1F becomes 0xFF then 0x3F:
            // the 0xFF escape followed by the byte plus 0x20. A literal 0xFF is doubled.
            Assert.Equal(new[] { 0x41, 0xFF, 0x2A, 0xFF, 0xFF, 0xFF, 0x3F }, encoded.Select(c => (int)c));
        }

        [Fact]
        public void TagsConvertBetweenTheTerminalFormAndHex()
        {
            var name = new Tag("T5F20:02:aAB");
            Assert.True(name.IsEmv);
            // The terminal form is T for an EMV tag, then the tag, the length and a for ASCII
            // data. From 5F20, 02 and "AB" this gives the canonical 5F20 02 4142.
            Assert.Equal("5F20024142", name.ToString(Tag.Format.Canonical));
            var own = new Tag(0x1005, new byte[] { 0x30, 0x30 });
            Assert.False(own.IsEmv);
            // A tag built from a number and bytes that is not EMV takes the D prefix in the
            // terminal form.
            Assert.Equal("D1005:02:a00", own.ToString(Tag.Format.Ingenico));
            // The h data form with "123" under a declared length of 06 is refused with an
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => new Tag("T9F02:06:h123"));
        }
    }
}
