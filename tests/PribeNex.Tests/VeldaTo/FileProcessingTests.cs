/*
 * Drives the file-drop interface end to end: a logon file in a new temporary folder names the scan
 * subfolder and the in and out extensions, a watcher claims request files dropped there and hands
 * them on, and the test answers through OnResponse. A claimed request is renamed to ".yyy", and
 * its answer is written beside it under the out extension "ans". The forced-scan test turns file
 * events off and calls Forced_File_Detection itself to cover blank files and a full queue.
 */
using System;
using System.IO;
using System.Threading;
using VeldaTo;
using Xunit;

namespace PribeNex.Tests.VeldaToParts
{
    public class FileProcessingTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "veldato-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Held so Dispose can stop the watcher; it stays null in tests that make none.
        /// </summary>
        private cTaldeToFileWatcher watcher;

        /// <summary>
        /// The scans folder exists once this returns, as the forced-scan test writes into it before
        /// making a watcher.
        /// </summary>
        private cXMLLogon LoadLogon(string infileExt)
        {
            Directory.CreateDirectory(dir);
            string logonFile = Path.Combine(dir, "XMLLogon.xml");
            File.WriteAllText(logonFile, "<tblXMLLogon><username>tester</username><clientid>1234</clientid>"
                + "<autoscan>Y</autoscan><scansubfolder>scans</scansubfolder><infile_ext>" + infileExt + "</infile_ext><outfile_ext>ans</outfile_ext></tblXMLLogon>");
            var logon = new cXMLLogon((m, c) => { });
            Assert.True(logon.Load(logonFile, false));
            FileProcessing.ScanFolderPath(logon);
            return logon;
        }

        private cTaldeToFileWatcher Watch(cXMLLogon logon, int maxQueueDepth, delOnRequest onRequest)
        {
            watcher = new cTaldeToFileWatcher(logon.FullXmlLogonFilename, logon, "tester", "1234", true,
                onRequest, () => { }, 3, 0, 4, 0, maxQueueDepth, true);
            return watcher;
        }

        private static void Drop(string folder, string name, string xml)
        {
            // written under a temporary name and renamed in, as the calling programs do
            string tmp = Path.Combine(folder, name + ".tmp");
            File.WriteAllText(tmp, xml);
            File.Move(tmp, Path.Combine(folder, name + ".req"));
        }

        [Fact]
        public void DroppedRequestIsClaimedLoadedAndAnswered()
        {
            var logon = LoadLogon("req");
            string claimed = null;
            cXMLRequest request = null;
            var handed = new ManualResetEventSlim();
            var w = Watch(logon, 0, (f, l, r) => { claimed = f; request = r; handed.Set(); });

            Drop(logon.FullPathToScans, "order1",
                "<XMLVPOS><amount>-12.34</amount><transtype>Sale</transtype><client_transref>INV-7</client_transref><gateid>x</gateid></XMLVPOS>");

            Assert.True(handed.Wait(TimeSpan.FromSeconds(20)), "the watcher handed no request on");
            // The watcher renamed order1.req to order1.yyy to claim it before loading.
            Assert.Equal(Path.Combine(logon.FullPathToScans, "order1.yyy"), claimed);
            // Loading changes values: "-12.34" becomes "12.34" and gateid "x" becomes empty.
            Assert.Equal("12.34", request.amount);
            Assert.Equal("Sale", request.transtype);
            Assert.Equal("INV-7", request.client_transref);
            Assert.Equal("", request.gateid);
            Assert.True(w.TransactionInProcess);

            var answer = new cXMLAnswer { response = "Success", responsecode = "0", approved = "Y", gateid = "42", description = "A & B" };
            // The answer path is the claimed name with the out extension, order1.ans; OnResponse
            // writes it, removes the claimed file and clears TransactionInProcess.
            w.OnResponse(Path.ChangeExtension(claimed, logon.outfile_ext), answer, claimed);

            string answerFile = Path.Combine(logon.FullPathToScans, "order1.ans");
            Assert.False(File.Exists(claimed));
            // The file must equal ToXML(true, true) exactly, and reading it back keeps the
            // ampersand in the description.
            Assert.Equal(answer.ToXML(true, true), File.ReadAllText(answerFile));
            var back = new cXMLAnswer(File.ReadAllText(answerFile));
            Assert.Equal("42", back.gateid);
            Assert.Equal("A & B", back.description);
            Assert.False(w.TransactionInProcess);
        }

        [Fact]
        public void LogonFileAskingForDeleteOnLoadIsDeleted()
        {
            Directory.CreateDirectory(dir);
            string logonFile = Path.Combine(dir, "XMLLogon.xml");
            File.WriteAllText(logonFile, "<tblXMLLogon><username>tester</username><password>secret</password><delete_on_load>Y</delete_on_load></tblXMLLogon>");

            // Load reports success even though delete_on_load makes it remove the logon file.
            Assert.True(new cXMLLogon((m, c) => { }).Load(logonFile, false));

            Assert.False(File.Exists(logonFile));
        }

        [Fact]
        public void ForcedScanAnswersBlankAndOverflowRequests()
        {
            // The scan lists "*.<EXT>" upper-cased; Windows matches any case, Mono on Linux only upper case.
            var logon = LoadLogon("REQ");
            string scans = logon.FullPathToScans;
            File.WriteAllText(Path.Combine(scans, "blank.REQ"), "");
            var w = Watch(logon, 0, (f, l, r) => { });
            w.Watcher.EnableRaisingEvents = false; // only the forced scan claims files here
            w.TransactionInProcess = true; // a transaction is being served, so the timer hands nothing on

            w.Forced_File_Detection();

            var error = new cXMLAnswer(File.ReadAllText(Path.Combine(scans, "blank.ans")));
            Assert.Equal("ERROR", error.response);
            Assert.Equal("E", error.approved);
            // The blank file is answered with an error under its own name, blank.ans, and its
            // claimed copy is removed.
            Assert.StartsWith("Forced_File_Detection() : Xml Contents Are Blank", error.description);
            Assert.False(File.Exists(Path.Combine(scans, "blank.yyy")));
            Assert.True(w.TransactionInProcess); // the answer to a file that never loaded keeps the lock of the one in process

            // with a depth of 1, one request waits and the next is turned away as busy
            w.MaxQueueDepth = 1;
            // Set again so this case starts with a transaction in process, which keeps the first
            // request queued rather than handed on.
            w.TransactionInProcess = true;
            File.WriteAllText(Path.Combine(scans, "first.REQ"), "<XMLVPOS><amount>1.00</amount></XMLVPOS>");
            w.Forced_File_Detection();
            File.WriteAllText(Path.Combine(scans, "second.REQ"), "<XMLVPOS><amount>2.00</amount></XMLVPOS>");
            // With the one slot taken, the second request is answered as busy and the scan returns
            // false.
            Assert.False(w.Forced_File_Detection());

            Assert.Equal(1, w.RequestQueue.Elements.Count);
            // Pop returns the queued request, whose amount shows it is the first file.
            Assert.Equal("1.00", w.RequestQueue.Pop().XmlRequest.amount);
            var busy = new cXMLAnswer(File.ReadAllText(Path.Combine(scans, "second.ans")));
            Assert.Equal("Credit Card Software Is Busy", busy.description);
            Assert.False(File.Exists(Path.Combine(scans, "second.yyy")));
            Assert.True(w.TransactionInProcess);
        }

        /// <summary>
        /// The timer and file events are stopped before the folder is deleted; a failed delete is
        /// ignored.
        /// </summary>
        public void Dispose()
        {
            if (watcher != null)
            {
                watcher.FileHandler.Enabled = false;
                if (watcher.Watcher != null) watcher.Watcher.EnableRaisingEvents = false;
            }
            try { Directory.Delete(dir, true); } catch { }
        }
    }
}
