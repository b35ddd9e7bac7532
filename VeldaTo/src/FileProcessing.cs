using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;

namespace VeldaTo
{
    //Extra general library content
    public static class FileProcessing
    {
        /// <summary>
        /// EXECEPTIONS NOT CODED IN
        /// </summary>
        public static string XMLLogonFilename(string filename, delLog _log)
        {
            if (_log != null)
            {
                _log("Entering FileProcessing.XMLLogonFilename(" + filename + ")");
            }
            // The default folder is the folder of the entry executable. If there is no entry
            // assembly, as can happen when hosted from unmanaged code, GetEntryAssembly returns
            // null and this line throws.
            string basepath = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(
                System.Reflection.Assembly.GetEntryAssembly().Location));
            string base_filename = filename;
            if (String.IsNullOrEmpty(base_filename))
            {
                base_filename = "XMLLogon.xml";
            }
            // Names of length 2 or less never reach this check, so they are always combined with
            // the executable folder.
            if (base_filename.Length > 2)
            {
                // A name counts as absolute when its second character is a colon, as in "C:\x".
                // Substring(1, 2) takes two characters, so it can never equal a single backslash,
                // and a name like "\\server\x" is still combined with the executable folder.
                if (base_filename.Substring(1, 2) == @"\" || base_filename.Substring(2, 1) == @":")
                {
                    basepath = "";
                }
            }

            if (_log != null)
            {
                _log("FileProcessing.XMLLogonFilename() :  Base Path : " + basepath + " , base_filename=" + base_filename);
            }

            string r = "";
            if (basepath != "")
            {
                r = System.IO.Path.Combine(basepath, base_filename);
            }
            else
            {
                r = base_filename;
            }
            if (_log != null)
            {
                _log("FileProcessing.XMLLogonFilename() returning " + r);
            }
            return r;
        }

        /// <summary>
        /// Uses the cXMLLogon Structure to determine where the scan folder is,
        /// creating the folder when it is missing.
        /// 
        /// Saves the results into a computed property of the xml_logon structure.
        /// 
        /// EXCEPTIONS NOT CODED IN
        /// </summary>
        public static string ScanFolderPath(cXMLLogon xml_logon)
        {
            string fpath = xml_logon.scansubfolder;
            // An empty path root means the path is relative, so it is resolved against the logon
            // file's folder rather than the working directory.
            if (string.IsNullOrEmpty(Path.GetPathRoot(fpath)))
            {
                //this means its a local relative path, we combine with the folder of the logon file
                fpath = Path.Combine(Path.GetDirectoryName(xml_logon.FullXmlLogonFilename), fpath);
            }
            if (!Directory.Exists(fpath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(fpath);
            }

            xml_logon.Log("FileProcessing.ScanFolderPath returned " + fpath);
            xml_logon.FullPathToScans = fpath;
            return fpath;
        }

        //2019-08-27
        public static void AnswerAllRequestsAsBusy(delLog _log, 
            cXMLLogon xmllogon, 
            string reason)
        {
            // This call does not check for null, so this method requires a non-null _log, unlike
            // the helpers it calls.
            _log("Entering Force_All_Busy() a.k.a. AnswerAllRequestsAsBusy(" + xmllogon.FullXmlLogonFilename + ", " + reason + ")");
            string fldr = xmllogon.FullPathToScans;
            var di = new DirectoryInfo(@fldr);
            // GetFiles with a three-letter extension pattern also matches longer extensions, so
            // the EndsWith test below keeps only exact matches.
            foreach (var fi in di.GetFiles("*." + xmllogon.infile_ext.ToUpper()))
            {
                if (fi.Name.ToUpper().EndsWith("." + xmllogon.infile_ext.ToUpper()))
                {
                    var fspec = System.IO.Path.Combine(fldr, fi.Name);
                    // A file can vanish between listing and processing; in that case an error
                    // answer is written instead of a busy answer.
                    if (System.IO.File.Exists(fspec))
                    {
                        _log("Force_All_Busy - Request File Delete, BUSY ANS file created from : " + fspec);
                        WriteTheBusyAnswerFile(_log, fspec, xmllogon.outfile_ext, "Make All Busy");
                    }
                    else
                    {
                        _log("Request File : " + fspec + " does not exist at time of loading into the queue (forced).");
                        WriteErrorAnswerFile(_log, fspec, xmllogon.outfile_ext, reason + " : DOES NOT EXIST");
                    }
                }
            }
        }

        /// <summary>
        /// Creates an ANS file, using the ^.RED filename,
        /// and deletes the new request file
        /// </summary>
        /// <param name="_log">delegate that can be null</param>
        /// <param name="req_filename">Request File Name, where the answer file will be created,
        /// and the new request file will be deleted, or the yyy file killed</param>
        /// <param name="outfile_ext">Extension to use for generated ANS, no dot required</param>
        /// <param name="reason">caller description written to the log</param>
        private static void WriteTheBusyAnswerFile(delLog _log, string req_filename, 
            string outfile_ext, string reason)
        {
            // Writes a busy answer for one request and then deletes that request, so it is not
            // processed again.
            if (_log != null)
            {
                _log("WriteTheBusyAnswerFile : The File Processing Needs to return BUSY." + Environment.NewLine +
                "The newly arrived request file, " + req_filename + " is being rejected." + Environment.NewLine +
                "Called From " + reason);
            }
            //first write the file to return "BUSY"
            WriteErrorAnswerFile(_log, req_filename, outfile_ext, "Credit Card Software Is Busy");

            //next, delete the ^.RED request file
            if (System.IO.File.Exists(req_filename))
            {
                if (_log != null)
                {
                    _log("The File Processing Needs to return BUSY.");
                }
                System.IO.File.Delete(req_filename);
            }
            else
            {
                //they may have created the YYY file instead
                string fspec_yyy = System.IO.Path.ChangeExtension(req_filename, ".yyy");
                // The ".yyy" file is removed only when the request file itself is missing.
                if (System.IO.File.Exists(fspec_yyy))
                {
                    System.IO.File.Delete(fspec_yyy);
                }
            }
        }

        /// <summary>
        /// Writes an error answer file with the default opening parameters.
        /// All other parameters are blank
        /// </summary>
        /// <param name="_log">logging delegate, can be null</param>
        /// <param name="requestfilename">answer file is the request file name with its extension replaced by outfile_ext</param>
        /// <param name="outfile_ext">Extension to use for the answer file</param>
        /// <param name="reason">description written into the answer</param>
        public static void WriteErrorAnswerFile(delLog _log, string requestfilename, string outfile_ext, string reason)
        {
            if (_log != null)
            {
                _log("Generating Error Answer File (independent of filewatcher)");
            }
            var xml_answer = new cXMLAnswer();
            xml_answer.response = "ERROR";
            xml_answer.approved = "E";
            xml_answer.responsecode = "2";
            xml_answer.description = reason;
            xml_answer.responseurl = "PribeNex.exe";
            xml_answer.declinestr = "";
            var fspec = System.IO.Path.ChangeExtension(requestfilename, outfile_ext);
            xml_answer.Save(fspec);
        }
    }
}
