/*
 * Writes a reply object with the gateway reply formatter, then reads it back. The test then gives
 * the reader a member whose Type attribute names a class unrelated to the declared member type.
 * The reader must throw before it constructs anything of that class. Note counts its constructions
 * in a static field, so the test can show that it was never built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NorlaZa;
using Xunit;

namespace PribeNex.Tests.NorlaZaParts
{
    public class TaldeToReplyFormatterTests
    {
        public class Note
        {
            /// <summary>
            /// This is reset to 0 just before the refused read, so any construction during that
            /// read would show up here.
            /// </summary>
            public static int Built;
            public string Text { get; set; }
            public Note() { Built++; }
        }

        private static object Read(Type type, string xml)
        {
            // The XML is parsed from an in-memory UTF-8 stream. The two trailing arguments are
            // passed as null.
            return new TaldeToReplyFormatter().ReadFromStream(type, new MemoryStream(Encoding.UTF8.GetBytes(xml)), null, null);
        }

        [Fact]
        public void ReplyReadsBackAndAMemberNamedAsAnotherTypeIsRefused()
        {
            var lists = new DeviceDataLists { DebitAID = new List<string> { "A0000000031010" }, RIDsBrand = new Dictionary<string, string> { { "A000000003", "Visa" } } };
            var stream = new MemoryStream();
            // The write/read round trip must keep both the list and the dictionary entries.
            new TaldeToReplyFormatter().WriteToStream(typeof(DeviceDataLists), lists, stream, null);
            var back = (DeviceDataLists)Read(typeof(DeviceDataLists), Encoding.UTF8.GetString(stream.ToArray()));
            Assert.Equal(new[] { "A0000000031010" }, back.DebitAID);
            Assert.Equal("Visa", back.RIDsBrand["A000000003"]);

            // replies is a List<string>; a Note is not built for it
            Note.Built = 0;
            Assert.Throws<InvalidOperationException>(() => Read(typeof(GetFormRepliesReply),
                "<GetFormRepliesReply Type=\"GetFormRepliesReply\"><replies Type=\"Note\"><Text Type=\"System.String\">hi</Text></replies></GetFormRepliesReply>"));
            // Built staying 0 shows the read was refused before any Note was created, not after
            // building one.
            Assert.Equal(0, Note.Built);
        }
    }
}
