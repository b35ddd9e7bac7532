/*
 * Holds the settings of an XML logon file as string fields. FromXML parses text into the fields
 * and ToXML rebuilds it. Load reads the file with retries and falls back to
 * cUtilities.ReadLockedFileAllText. It caches the raw text in FullXMLContents, so later Load calls
 * parse that text instead of the file, and it can delete the file afterwards. LoadUsernameOnly and
 * the static helpers compare the username and client id of a new logon file with those of a
 * previous transaction. Load, LoadUsernameOnly and Delete share the retry count, the delay and
 * last_load_exception.
 */
using System;
using System.IO;
using NorlaZa;
using System.Threading;

namespace VeldaTo
{
 /// <summary>
 /// Logging goes through the optional delLog callback, and any logged XML has its password masked
 /// first.
 /// </summary>
 public class cXMLLogon
    {
        /// <summary>
        /// Every setting is kept as the raw element text. Clear empties them all except
        /// delete_on_load, and FromXML refills them from the XML.
        /// </summary>
        public string username;
        public string clientid;
        public string siteid;
        public string password;
        public string relogon;
        public string autoscan;
        public string autominimize;
        public string autosubmit;
        public string print_copies;
        public string print_popup;
        public string scansubfolder;
        public string infile_ext;
        public string outfile_ext;
        public string emv_enabled;
        public string contactless_mode;
        public string offer_cashback;
        public string pin_debit;
        public string confirm_totals;
        public string signature;
        public string encryptionRequired;
        public string show_confirmation;
        public string delete_on_load;
        public string quickchip;
        public string productid;
        /// <summary>
        /// Set only in Load's file-reading branch, to whether the read succeeded. The cached path
        /// and the missing-file path leave it unchanged, and Clear never resets it.
        /// </summary>
        public bool Exists;

        /// <summary>
        /// May be null; Log checks for that before calling it.
        /// </summary>
        public delLog _Log;

        public string FullXmlLogonFilename = "";
        public string FullPathToScans = "";
        /// <summary>
        /// Raw text of the last successful Load. Once it is non-empty, Load never reads the file
        /// again and parses this text instead. Nothing in this class sets it back to empty.
        /// </summary>
        public string FullXMLContents = "";
        /// <summary>
        /// Message of the most recent failed read or delete, shared by Load, LoadUsernameOnly and
        /// Delete. Any later successful attempt resets it to empty.
        /// </summary>
        public string last_load_exception = "";
        /// <summary>
        /// Limit on the attempts in each retry loop. The loops are do-while, so one attempt is made
        /// even when this is zero or negative.
        /// </summary>
        public int ReadAttemptMax = 3;
        /// <summary>
        /// Pause between failed attempts, multiplied by 1000 to give milliseconds: the default 2
        /// means Thread.Sleep(2000). Zero or negative skips the sleep.
        /// </summary>
        public int ReadAttemptDelayInSeconds = 2;
        /// <summary>
        /// Default target for Save when it is called without a filename.
        /// </summary>
        public string last_loaded_filename = "";

        /// <summary>
        /// Clear runs here so a new instance starts with empty fields and delete_on_load set to
        /// "0".
        /// </summary>
        public cXMLLogon(delLog OnLog)
        {
            _Log = OnLog;
            Clear();
        }

        /// <summary>
        /// No Clear call is needed here because FromXML clears first.
        /// </summary>
        public cXMLLogon(string xml, delLog OnLog)
        {
            _Log = OnLog;
            FromXML(xml);
        }

        /// <summary>
        /// Always passes false as the callback's second argument.
        /// </summary>
        public void Log(string message)
        {
            if (_Log != null)
                _Log(message, false);
        }

        /// <summary>
        /// Takes the password value from the XML and replaces every exact
        /// "&lt;password&gt;value&lt;/password&gt;" occurrence with asterisks. Null, empty, or XML
        /// with no password value is returned unchanged.
        /// </summary>
        private static string MaskPassword(string xml)
        {
            if (String.IsNullOrEmpty(xml))
                return xml;
            string pwd = cUtilities.XMLExtract(xml, "password", "");
            if (String.IsNullOrEmpty(pwd))
                return xml;
            return xml.Replace("<password>" + pwd + "</password>", "<password>********</password>");
        }

        public void Clear()
        {
            Log("Calling XMLLogon.Clear()");
            username = "";
            clientid = "";
            siteid = "";
            password = "";
            relogon = "";
            autoscan = "";
            autominimize = "";
            autosubmit = "";
            print_copies = "";
            print_popup = "";
            scansubfolder = "";
            infile_ext = "";
            outfile_ext = "";
            emv_enabled = "";
            contactless_mode = "";
            offer_cashback = "";
            pin_debit = "";
            confirm_totals = "";
            signature = "";
            encryptionRequired = "";
            show_confirmation = "";
            delete_on_load = "0"; // default to not delete after loading
            quickchip = "";
            productid = "";
        }

        // Get UserName, or ClientID if username is "ADMIN"
        public string UsernameOrClientId(string username, string clientid)
        {
            // Trims and upper-cases only for the test; the value returned is untouched. For
            // example, " admin" with clientid "42" returns "42". A null username throws
            // NullReferenceException.
            return username.ToUpper().Trim() == "ADMIN" ? clientid : username;
        }

        // Parse XML and Get UserName, or ClientID if username is "ADMIN"
        public void UsernameFromXML(string xml, out string username, out string clientid)
        {
            // Masks the password before logging, since the whole logon XML is written to the log.
            Log("Calling UsernameFromXML, xml=" + MaskPassword(xml));
            clientid = cUtilities.XMLExtract(xml, "clientid", "");
            username = cUtilities.XMLExtract(xml, "username", "");
            Log("UsernameFromXML - username=" + username + ", clientid=" + clientid);
            // For ADMIN, clientid becomes the username, and clientid is kept only if it parses as
            // Int32. For example, clientid "1234" gives username "1234" and clientid "1234".
            // Clientid "ABC" gives username "ABC" and clientid "".
            if (username.ToUpper().Trim() == "ADMIN")
            {
                username = clientid;
                int x = 0;
                if (!Int32.TryParse(clientid, out x))
                    clientid = "";
            }
            Log("UsernameFromXML (adjusted) - username=" + username + ", clientid=" + clientid);
        }

        /// <summary>
        /// Clear runs first so every field reflects only this XML.
        /// </summary>
        public void FromXML(string xml)
        {
            Log("Calling XMLLogon.FromXML()");
            Clear();

            username = cUtilities.XMLExtract(xml, "username", "");
            clientid = cUtilities.XMLExtract(xml, "clientid", "");
            siteid = cUtilities.XMLExtract(xml, "siteid", "");
            password = cUtilities.XMLExtract(xml, "password", "");
            relogon = cUtilities.XMLExtract(xml, "relogon", "");
            autoscan = cUtilities.XMLExtract(xml, "autoscan", "");
            autominimize = cUtilities.XMLExtract(xml, "autominimize", "");
            autosubmit = cUtilities.XMLExtract(xml, "autosubmit", "");
            // The auto_submit fallback is read whenever autosubmit does not convert to true, and
            // it replaces autosubmit even when empty. For example, autosubmit "0" with no
            // auto_submit element leaves autosubmit as "".
            if (!cUtilities.safe_str_to_bool(autosubmit, false))
                autosubmit = cUtilities.XMLExtract(xml, "auto_submit", "");  // if autosubmit is not present, check for auto_submit (with underscores). This is how it currently is defined by SDK :/
            print_copies = cUtilities.XMLExtract(xml, "print_copies", "");
            print_popup = cUtilities.XMLExtract(xml, "print_popup", "");
            scansubfolder = cUtilities.XMLExtract(xml, "scansubfolder", "");
            infile_ext = cUtilities.XMLExtract(xml, "infile_ext", "");
            outfile_ext = cUtilities.XMLExtract(xml, "outfile_ext", "");
            emv_enabled = cUtilities.XMLExtract(xml, "cfg_emvEnabled", "");
            contactless_mode = cUtilities.XMLExtract(xml, "cfg_contactlessMode", "");
            productid = cUtilities.XMLExtract(xml, "productid", "");  // record the productid from the imported logon file
            // Maps the contactless value case-insensitively. "No" becomes "", "YES" becomes "EMV",
            // and any other value is kept as written.
            if (contactless_mode.ToLower() == "no")
                contactless_mode = "";
            else if (contactless_mode.ToLower() == "yes")
                contactless_mode = "EMV";
            offer_cashback = cUtilities.XMLExtract(xml, "cfg_cashback", "");
            pin_debit = cUtilities.XMLExtract(xml, "cfg_PINdebit", "");
            if (pin_debit == "")
                pin_debit = cUtilities.XMLExtract(xml, "cfg_PINdebit:", ""); // the cheetah SDK sample code uses this incorrect spelling
            confirm_totals = cUtilities.XMLExtract(xml, "cfg_totals", "");
            signature = cUtilities.XMLExtract(xml, "cfg_signature", "");
            encryptionRequired = cUtilities.XMLExtract(xml, "cfg_encryptionRequired", "");
            show_confirmation = cUtilities.XMLExtract(xml, "show_confirmation", "");
            // This overwrites the "0" set by Clear, so a file without this element leaves
            // delete_on_load as "", not "0".
            delete_on_load = cUtilities.XMLExtract(xml, "delete_on_load", "");
            quickchip = cUtilities.XMLExtract(xml, "quickchip", "");
            // Applies the same ADMIN rule as UsernameFromXML, after every other field has been
            // read.
            if (username.ToUpper().Trim() == "ADMIN")
            {
                username = clientid;
                int x = 0;
                if (!Int32.TryParse(clientid, out x))
                    clientid = "";
            }
        }

        /// <summary>
        /// Writes each field under the element name FromXML reads, so the output can be parsed
        /// back. With include_password false the password element is left out entirely. autosubmit
        /// is written only under "autosubmit", and contactless_mode in its mapped form such as
        /// "EMV".
        /// </summary>
        public string ToXML(bool include_password = true)
        {
            Log("Calling XMLLogon.ToXML()");
            string xmlout = cUtilities.xml("tblXMLLogon", $"\r\n" +
                                cUtilities.xml("username", username, 1, 0, false) + "\r\n" +
                                cUtilities.xml("clientid", clientid, 1, 0, false) + "\r\n" +
                                cUtilities.xml("siteid", siteid, 1, 0, false) + "\r\n" +
                                (include_password ? cUtilities.xml("password", password, 1, 0, false) + "\r\n" : "") +
                                cUtilities.xml("relogon", relogon, 1, 0, false) + "\r\n" +
                                cUtilities.xml("autoscan", autoscan, 1, 0, true) + "\r\n" +
                                cUtilities.xml("autominimize", autominimize, 1, 0, false) + "\r\n" +
                                cUtilities.xml("autosubmit", autosubmit, 1, 0, false) + "\r\n" +
                                cUtilities.xml("print_copies", print_copies, 1, 0, false) + "\r\n" +
                                cUtilities.xml("print_popup", print_popup, 1, 0, false) + "\r\n" +
                                cUtilities.xml("scansubfolder", scansubfolder, 1, 0, false) + "\r\n" +
                                cUtilities.xml("infile_ext", infile_ext, 1, 0, false) + "\r\n" +
                                cUtilities.xml("outfile_ext", outfile_ext, 1, 0, false) + "\r\n" +
                                cUtilities.xml("cfg_emvEnabled", emv_enabled, 1, 0, false) + "\r\n" +
                                cUtilities.xml("cfg_contactlessMode", contactless_mode, 1, 0, false) + "\r\n" +
                                cUtilities.xml("cfg_cashback", offer_cashback, 1, 0, false) + "\r\n" +
                                cUtilities.xml("cfg_PINdebit", pin_debit, 1, 0, false) + "\r\n" +
                                cUtilities.xml("cfg_totals", confirm_totals, 1, 0, false) + "\r\n" +
                                cUtilities.xml("cfg_signature", signature, 1, 0, false) + "\r\n" +
                                cUtilities.xml("cfg_encryptionRequired", encryptionRequired, 1, 0, false) + "\r\n" +
                                cUtilities.xml("show_confirmation", show_confirmation, 1, 0, false) + "\r\n" +
                                cUtilities.xml("delete_on_load", delete_on_load, 1, 0, false) + "\r\n" +
                                cUtilities.xml("quickchip", quickchip, 1, 0, false) + "\r\n" +
                                cUtilities.xml("productid", productid, 1, 0, false) + "\r\n",
                                0, 0, false);
            // The root element gets a trailing CRLF after it.
            return xmlout + "\r\n";
        }

        /// <summary>
        /// Clears the fields, then takes one of three paths. If the cache is empty and the file
        /// exists, it reads the file. If the cache is non-empty, it parses the cache and returns
        /// false even though the fields are filled. Otherwise it parses "", leaving every field
        /// empty, and returns false.
        /// </summary>
        public bool Load(string filename, bool DeleteAfterLoading)
        {
            Log("Calling XMLLogon.Load(" + filename + ", " + (DeleteAfterLoading ? "True" : "False") + ") - Cached copy " + (FullXMLContents == "" ? "Does not exist" : "Exists, using cached copy"));
            Clear();
            string xml = "";
            int attempts = 0;
            bool success = false;
            // The cache test comes first, so after one successful load a changed or deleted file
            // has no effect on later calls.
            if (FullXMLContents == "" && File.Exists(filename))
            {
                Log("File Exists");
                // go in loop, in case another process has it locked
                do
                {
                    Log("XMLLogon Read Attempt #" + (attempts + 1).ToString());
                    // Each failure increments attempts and may sleep. With the defaults (3
                    // attempts, 2 seconds) this means up to three reads and about 6 seconds of
                    // sleeping before the fallback.
                    try
                    {
                        xml = File.ReadAllText(filename);
                        Log("Read complete without Exception");
                        success = true;
                        last_load_exception = "";
                    }
                    catch (Exception Exc)
                    {
                        last_load_exception = "Exception During XmlLogon Load : " + Exc.Message;
                        Log(last_load_exception);
                        attempts++;
                        if (ReadAttemptDelayInSeconds > 0)
                        {
                            Log("Sleeping for " + ReadAttemptDelayInSeconds.ToString() + " seconds before next attempt");
                            Thread.Sleep(ReadAttemptDelayInSeconds * 1000);
                        }
                    }
                } while (!success && (attempts < ReadAttemptMax));
                // If couldn't load file, try to load read only
                if (!success)
                {
                    // The lock-bypassing read is tried once, with no further retries.
                    Log("XMLLogon Read Failed " + attempts.ToString() + " Times.  Attempting To Bypass Other Process's File Lock");
                    try
                    {
                        xml = cUtilities.ReadLockedFileAllText(filename);
                        Log("No-Lock Read complete without Exception");
                        success = true;
                        last_load_exception = "";
                    }
                    catch (Exception Exc)
                    {
                        last_load_exception = "Exception During XmlLogon Load (NoLock) : " + Exc.Message;
                        Log(last_load_exception);
                        attempts++;
                        if (ReadAttemptDelayInSeconds > 0)
                        {
                            Thread.Sleep(ReadAttemptDelayInSeconds * 1000);
                        }
                    }
                }
                Exists = success;
                if (success)
                {
                    // Records the filename and caches the contents before any deletion, so the
                    // cache stays valid after the file is gone.
                    last_loaded_filename = filename;
                    FullXmlLogonFilename = filename;
                    FullXMLContents = xml;
                    // Deletes the file when the caller asks or when the file's own delete_on_load
                    // text converts to true. The raw XML is checked here because FromXML has not
                    // yet run. The result then becomes Delete's result, so a successful read whose
                    // delete fails returns false.
                    Log("XMLLogon:" + "\r\n" + MaskPassword(xml));
                    // Only delete if requested
                    if (DeleteAfterLoading || cUtilities.safe_str_to_bool(cUtilities.XMLExtract(xml, "delete_on_load", ""), false))
                        success = Delete(filename);
                }
            }
            else if (FullXMLContents != "")
                xml = FullXMLContents;
            // Runs on every path, so the fields always reflect the file, the cache, or empty
            // input.
            FromXML(xml);
            Log("XMLLogon.Load() returning " + (success ? "True" : "False") + "");
            return success;
        }

        /// <summary>
        /// Repeats Load's retry and fallback but fills only the out values. The cache, the fields
        /// and Exists are untouched, and only UsernameFromXML writes to the log. Both outs stay ""
        /// when the file is missing or every read fails.
        /// </summary>
        public void LoadUsernameOnly(string filename, out string username, out string clientid)
        {
            username = "";
            clientid = "";
            int attempts = 0;
            bool success = false;
            if (File.Exists(filename))
            {
                // go in loop, just in case another process has it locked
                do
                {
                    try
                    {
                        UsernameFromXML(File.ReadAllText(filename), out username, out clientid);
                        success = true;
                        last_load_exception = "";
                    }
                    catch (Exception Exc)
                    {
                        last_load_exception = "Exception During XmlLogon LoadUsernameOnly : " + Exc.Message;
                        attempts++;
                        if (ReadAttemptDelayInSeconds > 0)
                        {
                            Thread.Sleep(ReadAttemptDelayInSeconds * 1000);
                        }
                    }
                } while (!success && (attempts < ReadAttemptMax));
                // If couldn't load file, try to load read only
                if (!success)
                {
                    try
                    {
                        UsernameFromXML(cUtilities.ReadLockedFileAllText(filename), out username, out clientid);
                        success = true;
                        last_load_exception = "";
                    }
                    catch (Exception Exc)
                    {
                        last_load_exception = "Exception During XmlLogon LoadUsername (NoLock) : " + Exc.Message;
                        attempts++;
                        if (ReadAttemptDelayInSeconds > 0)
                        {
                            Thread.Sleep(ReadAttemptDelayInSeconds * 1000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Strips tabs, spaces, CR and LF everywhere, including inside element values, so
        /// "&lt;a&gt; x y &lt;/a&gt;" becomes "&lt;a&gt;xy&lt;/a&gt;". Null or whitespace-only
        /// input is returned unchanged.
        /// </summary>
        public static string Prep4Compare(string xml)
        {
            string new_xml = xml;
            if (!String.IsNullOrWhiteSpace(xml))
            {
                new_xml = new_xml.Replace("\t", "");
                new_xml = new_xml.Replace(" ", "");
                new_xml = new_xml.Replace("\r", "");
                new_xml = new_xml.Replace("\n", "");
            }
            return new_xml;
        }

        /// <summary>
        /// Returns true at once when the file does not exist. Otherwise it retries with the same
        /// count, delay and last_load_exception as the read loops, and returns false if every
        /// attempt throws.
        /// </summary>
        public bool Delete(string filename)
        {
            Log("Attempting to delete the loaded XmlLogon file : " + filename);
            bool success = true;
            if (File.Exists(filename))
            {
                int attempts = 0;
                success = false;
                do
                {
                    Log("Deletion Attempt #" + (attempts + 1).ToString());
                    try
                    {
                        File.Delete(filename);
                        Log("Deletion complete without Exception");
                        success = true;
                        last_load_exception = "";
                    }
                    catch (Exception Exc)
                    {
                        last_load_exception = "Exception During XmlLogon Delete : " + Exc.Message;
                        Log(last_load_exception);
                        attempts++;
                        if (ReadAttemptDelayInSeconds > 0)
                        {
                            Log("Sleeping for " + ReadAttemptDelayInSeconds.ToString() + " seconds before next attempt");
                            Thread.Sleep(ReadAttemptDelayInSeconds * 1000);
                        }
                    }
                } while (!success && (attempts < ReadAttemptMax));
            }
            return success;
        }

        /// <summary>
        /// A blank filename falls back to last_loaded_filename. The password is always written. If
        /// both names are blank it throws instead of writing.
        /// </summary>
        public void Save(string filename = "")
        {
            Log("XMLLogon.Save() called.");
            if (String.IsNullOrWhiteSpace(filename))
                filename = last_loaded_filename;
            if (!String.IsNullOrWhiteSpace(filename))
            {
                Log("Writing XML Contents to " + filename);
                string xml = ToXML(true);
                File.WriteAllText(filename, xml);
                Log("XML Contents Written");
            }
            else
            {
                throw new Exception("Attempted to Save XMLLogon to Null Filename");
            }
        }

        /// <summary>
        /// Usernames must be equal ignoring case under the current culture. Client ids are compared
        /// only when both are non-blank. For example, old ("bob", "12") and new ("BOB", "") match,
        /// while ("bob", "12") and ("bob", "13") do not.
        /// </summary>
        public static bool CredentialsMatch(string oldInstanceUserName, string oldInstanceClientId, string newInstanceUsername, string newInstanceClientId, delLog Log)
        {
            bool credentials_match = true;
            if (Log != null)
            {
                Log("oldInstanceClientID=" + oldInstanceClientId + ", oldInstanceUserName=" + oldInstanceUserName + ", newInstanceClientID=" + newInstanceClientId + ", newInstanceUserName=" + newInstanceUsername, false);
            }
            credentials_match =
                                 String.Equals(oldInstanceUserName, newInstanceUsername, StringComparison.CurrentCultureIgnoreCase) &&
                                 ((String.IsNullOrWhiteSpace(oldInstanceClientId)) || (String.IsNullOrWhiteSpace(newInstanceClientId)) || String.Equals(oldInstanceClientId, newInstanceClientId, StringComparison.CurrentCultureIgnoreCase));
            if (Log != null)
            {
                if (credentials_match)
                {
                    Log("The previous trx username [" + oldInstanceUserName + "] and the new trx username [" + newInstanceUsername + "] match", false);
                    Log("and the previous trx clientid [" + oldInstanceClientId + "] and the new trx client [" + newInstanceClientId + "] match. ", false);
                }
                else
                {
                    Log("Either the previous trx username [" + oldInstanceUserName + "] does not match the new trx username [" + newInstanceUsername + "]", false);
                    Log("or the previous trx clientid [" + oldInstanceClientId + "] does not match the new trx client [" + newInstanceClientId + "]. ", false);
                }
            }
            return credentials_match;
        }
        /// <summary>
        /// Takes the old client id before the old username, the reverse of CredentialsMatch. If the
        /// file is missing the new values stay "", so the result is true only when the old username
        /// is "".
        /// </summary>
        public static bool NewTrxHasSameCrentialsAsPreviousTrx(string XMLLogon_Filename, string oldInstanceClientId, string oldInstanceUserName, delLog Log)
        {
            string newInstanceUsername = "";
            string newInstanceClientId = "";
            if (File.Exists(XMLLogon_Filename))
            {
                // The temporary instance is used only for its username reader. Its constructor
                // runs Clear, which logs through the same callback.
                cXMLLogon XMLLogon = new cXMLLogon(Log);
                XMLLogon.LoadUsernameOnly(XMLLogon_Filename, out newInstanceUsername, out newInstanceClientId);
            }
            else
            {
                if (Log != null)
                {
                    Log("NewTrxHasSameCrentialsAsPreviousTrx - New XMLLogon File : " + XMLLogon_Filename + " does not exist", false);
                }
            }
            return CredentialsMatch(oldInstanceUserName, oldInstanceClientId, newInstanceUsername, newInstanceClientId, Log);
        }
    }
}
