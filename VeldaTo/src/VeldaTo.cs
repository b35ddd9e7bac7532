using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
 

namespace VeldaTo
{
    /// <summary>
    /// A plain FIFO of claimed request files waiting for the card processor. It is filled by the
    /// watcher events and Forced_File_Detection and drained one element per timer tick in
    /// FileHandler_Elapsed.
    /// </summary>
    public class cFileProcessingQueue
    {
        public Queue<cFileProcessingElement> Elements;

        public cFileProcessingQueue()
        {
            Elements = new Queue<cFileProcessingElement>();

        }

        /// <summary>
        /// The timer tick checks this before calling Pop, so an empty queue never reaches the
        /// processor.
        /// </summary>
        public bool ElementsPending()
        {
            lock (Elements) return Elements.Count > 0;
        }
       
        public void Push(string filename, cXMLRequest request)
        {
            cFileProcessingElement e= new cFileProcessingElement(filename, request);
            lock (Elements) Elements.Enqueue(e);
        }

        /// <summary>
        /// Returns null on an empty queue instead of throwing, as Queue.Dequeue would.
        /// </summary>
        public cFileProcessingElement Pop()
        {
            lock (Elements)
            {
                if (ElementsPending())
                {
                    return Elements.Dequeue();
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Pairs a claimed request file (normally the renamed .yyy path) with its loaded request, so
    /// the answer can later be named after the same file.
    /// </summary>
    public class cFileProcessingElement
    {
        public string SourceFilename = "";
        public cXMLRequest XmlRequest;

        public cFileProcessingElement(string filename, cXMLRequest request)
        {
            SourceFilename = filename;
            XmlRequest = request;
        }
    }


    /// <summary>
    /// Watches the scan folder for request files, claims each one by renaming it to .yyy, loads it
    /// and queues it. A one-second timer hands queued requests to OnRequest one at a time.
    /// OnResponse writes the answer back and releases the transaction lock.
    /// </summary>
    public class cTaldeToFileWatcher
    {
        public string XMLLogon_Filename = "";

        public cXMLLogon XMLLogon;
        public delLog _Log;
        public delOnRequest OnRequest;
        public delOnQueue OnQueue;
        public delShowMessage _ShowMsg;
        public string InstanceUserName = "";
        public string InstanceClientId = "";

        public cFileProcessingQueue RequestQueue = new cFileProcessingQueue();

        public System.Timers.Timer FileHandler;
        public bool TransactionInProcess = false;
        public System.IO.FileSystemWatcher Watcher;
        
        /// <summary>
        /// The four read-attempt values are passed unchanged to every cXMLRequest this class
        /// creates.
        /// </summary>
        public int ReadAttemptMax = 0;
        public int ReadAttemptDelay = 0;
        public int ReadAttemptMax100 = 0;
        public int ReadAttemptDelay100 = 0;

        /// <summary>
        /// When true, or when MaxQueueDepth is 1, TransactionInProcess acts as a lock. The timer
        /// hands out a new request only after OnResponse for the request in process clears it.
        /// </summary>
        public bool ProtectAgainstSimultaneousFileDrops = true;

        /// <summary>
        /// Counts every file claimed over the life of this object. Nothing in this class lowers it,
        /// so once it reaches MaxQueueRequests every later file event and forced scan is turned
        /// away.
        /// </summary>
        public int TotalQueueRequests = 0;
        /// <summary>
        /// 0 means no depth limit. 1 means accept only while no transaction is in process. Any
        /// other value N lets the watcher events add a request only while fewer than N-1 are
        /// waiting.
        /// </summary>
        public int MaxQueueDepth = 0;
        public int MaxQueueRequests = 1000000;
        public bool CreateAnswerFile = true;
    
        public cTaldeToFileWatcher(string xmllogon_filename, cXMLLogon xmllogon, 
                                string instanceUserName, string instanceClientId,
                                bool protectagainstsimultaneousfiledrops,
                                delOnRequest onrequest, delOnQueue onqueue, 
                                int readAttemptMax, int readAttemptDelay,
                                int readAttemptMax100, int readAttemptDelay100, int maxQueueDepth, 
                                 bool createAnswerFile,
                                 delLog log = null,
                                 bool DeleteXMLLogonAfterLoad = false, 
                                 delShowMessage showmsg = null,
                                 int MaxRequests = 1000000)
        {

            //Set Delegates
            //-------------

            MaxQueueRequests = MaxRequests;
            MaxQueueDepth = maxQueueDepth;

            this.ReadAttemptMax = readAttemptMax;
            this.ReadAttemptDelay = readAttemptDelay;

            this.ReadAttemptMax100 = readAttemptMax100;
            this.ReadAttemptDelay100 = readAttemptDelay100;
            
            this.InstanceUserName = instanceUserName;
            this.InstanceClientId = instanceClientId;

            CreateAnswerFile = createAnswerFile;

            this._Log = log;

            this._ShowMsg = showmsg;
            
            Log("Initializing cTaldeToFileWatcher Class", false);

            ProtectAgainstSimultaneousFileDrops = protectagainstsimultaneousfiledrops;
            Log("Protection Against Simultaneous File Drops " + (protectagainstsimultaneousfiledrops ? "Engaged" : "Disabled"), false);

            this.XMLLogon_Filename = xmllogon_filename;
            //----------------------------------------------------------------

            XMLLogon = xmllogon;
            
            //Hard Resety to delete the logon file after load so
            //Customers machine does not remain logged in indefinitely
            //-----------------------------------------------------------------
            if (DeleteXMLLogonAfterLoad)
            {
                // Only the file on disk is removed. The XMLLogon object passed in stays in use for
                // the folder, extensions and autoscan setting below.
                XMLLogon.Delete(xmllogon_filename);
            }

            this.OnRequest = onrequest;
            this.OnQueue = onqueue;

            //Write Timer
            //------------
            FileHandler = new System.Timers.Timer(1000);
            // Removing the handler before adding it keeps exactly one subscription, so each tick
            // runs FileHandler_Elapsed once.
            FileHandler.Elapsed -= new ElapsedEventHandler(this.FileHandler_Elapsed);
            FileHandler.Elapsed += new ElapsedEventHandler(this.FileHandler_Elapsed);

            // The timer is created in every case but enabled only here. With autoscan off there is
            // no Watcher, and queued requests are never popped by the timer.
            if (cUtilities.safe_str_to_bool(XMLLogon.autoscan, true))
            {
                Log("XMLLogon Autoscan is true", false);

                Watcher = new FileSystemWatcher();
                string FullPathToScans = XMLLogon.FullPathToScans;
                Log("Watching for Requests on Folder : " + FullPathToScans, false);

                Watcher.Path = FullPathToScans;
                // The filter lets only the request extension through. The claim rename to .yyy
                // still raises a Renamed event, which OnFileRenameEvent skips by name.
                Watcher.Filter = "*." + XMLLogon.infile_ext;

                // With only FileName notifications, Changed events from content writes are not
                // raised. Created and Renamed events carry the work.
                Watcher.NotifyFilter = NotifyFilters.FileName;
                Watcher.Created -= new FileSystemEventHandler(this.OnFileEvent);
                Watcher.Created += new FileSystemEventHandler(this.OnFileEvent);
                Watcher.Changed -= new FileSystemEventHandler(this.OnFileEvent);
                Watcher.Changed += new FileSystemEventHandler(this.OnFileEvent);
                Watcher.Renamed -= new RenamedEventHandler(this.OnFileRenameEvent);
                Watcher.Renamed += new RenamedEventHandler(this.OnFileRenameEvent);

                //Start Watching for Request Files
                //--------------------------------

                Log("File Watcher Activated", false);
                // The watcher is enabled before the timer, so files that arrive from this point on
                // are queued before the first tick can pop them.
                Watcher.EnableRaisingEvents = true;
                FileHandler.Enabled = true;
            }
            else
            {
                Log("Not Watching for Request Files : AutoScan set to false", false);
            }
        }//endof Constructor

        private void Log(string message, bool deleteafter = false)
        {
            if (_Log != null) _Log(message, deleteafter);
        }

        /// <summary>
        /// Logs every waiting request in queue order. ElementAt walks the queue from the front on
        /// each call, so this is linear per element.
        /// </summary>
        private void DumpQueue()
        {
            int i = RequestQueue.Elements.Count;
            if (i > 0)
            {
                Log("Request Queue Dump", false);
                Log("-----------------", false);

                lock (RequestQueue.Elements)
                for (int j = 0; j < Math.Min(i, RequestQueue.Elements.Count); j++)
                {
                    Log(RequestQueue.Elements.ElementAt(j).XmlRequest.Description(), false);
                }
                Log("-----------------", false);
            }
        }

        private void ShowMessage(string message)
        {
            if (_ShowMsg != null) _ShowMsg(message);
        }

        /// <summary>
        /// Handles a request file that appears by rename, for example when the other application
        /// writes under a temporary name and then renames it to the request extension. The file is
        /// claimed, loaded and queued, or answered with an error.
        /// </summary>
        private void OnFileRenameEvent(object sender, RenamedEventArgs e)
        {
            try
            {
                Log("OnFileRenameEvent(" + e.Name + ") : " + e.ChangeType.ToString(), false);

                Log("OnFileRenameEvent Count=" + RequestQueue.Elements.Count.ToString() + ", MaxQueue=" + MaxQueueRequests.ToString() + ", TotalQueueRequests=" + TotalQueueRequests.ToString(), false);
                //Is there an Event already being Handled?
                //Check Max During-Request File Definition

                if ((RequestQueue.Elements.Count < MaxQueueRequests) & (TotalQueueRequests < MaxQueueRequests))
                {
                    Log("OnFileRenameEvent(" + e.Name + ") : Comparing to YYY", false);

                    // Our own claim renames files to .yyy, and the watcher reports that rename
                    // too. Names containing .YYY are skipped so a claimed file is never claimed a
                    // second time.
                    if (e.Name.ToUpper().Contains(".YYY")) //Handling Rename event of our own making : Skip it
                    {
                        Log("OnFileRenameEvent - Skipping .YYY file rename event", false);
                    }
                    else
                    {
                        Log("Checking filename " + e.Name.ToUpper() + " ends with " + XMLLogon.infile_ext.ToUpper(), false);
                        if (e.Name.ToUpper().EndsWith("." + XMLLogon.infile_ext.ToUpper()))
                        {
                            //85076 - less time agrued.  Just do a simple check for the existance of the file
                            //Doing this, because there seems to be a problem with the XMLLogon UserName/ClientID not syncronizing rapidly
                            //enough in conditions where multiple taldeto.exe swap trx back and forth.  Both defined for 100,000 queue depth
                            //in TaldeTo.cfg
                            //----------------------------------------------------------------------------------------------------------
                            if (File.Exists(Path.Combine(Watcher.Path, e.Name)))
                            {
                                // Only the watcher instance whose client id and user name match
                                // the logon file responds. Other instances watching the same
                                // folder leave the file alone.
                                if (cXMLLogon.NewTrxHasSameCrentialsAsPreviousTrx(XMLLogon_Filename, InstanceClientId, InstanceUserName, Log))
                                {
                                    Log("OnFileRenameEvent - Credentials Match.  This instance of file watcher should respond to this file event.", false);
                                    
                                    //This should address a couple of issues.
                                    //84926: On multiple occassions this sequence of events lead to a crash (somehow).  
                                    //       It seems that AT the time when our machine was logoff the queue, the answer file was misisng.
                                    //       AND, when we loaded the answer file contents AND processed the answer, the empty answer placed on the queue
                                    //       resulted in a crash.  There is a safeguard agains an empty request being put on the queue.  But these answer files
                                    //       are different. This change addresses the issue created because the answer file is through various processing, but
                                    //       bombs, exits. and leaves the request file.  We were attempting to process the Answer File (the request).  This is now prevented
                                    //       when the answer file does not exist.
                                    cXMLRequest newrequest = new cXMLRequest(Log, ReadAttemptMax, ReadAttemptDelay, ReadAttemptMax100, ReadAttemptDelay100);
                                    //84856: Problem with request file name collision.  Came up with this date/time based rename routine
                                    //Changed from .XXX to .YYY
                                    string renamedFilename = cUtilities.SafeFileRename(Path.Combine(Watcher.Path, e.Name), Path.Combine(Watcher.Path, Path.ChangeExtension(e.Name, "yyy")), Log);

                                    // Counted at the claim, before the load, so files that fail to
                                    // load or are rejected as busy still count toward
                                    // MaxQueueRequests.
                                    Interlocked.Increment(ref TotalQueueRequests);

                                    //84871.  Turns out the load was occurring too fast for the ACE driver to recognize the action and populate the filesize in 
                                    //-----------------------------------------------------------------
                                    //Outlook/Windows, so we were processing the file, BUT dropping it from the queue on load faults for a zero filesize.
                                    //-----------------------------------------------------------------
                                    Log("OnFileRenameEvent - Request File Renamed from " + Path.Combine(Watcher.Path, e.Name) + " to " + renamedFilename, false);
                                    
                                    // Load reports success with an empty string; any other text is
                                    // the error that goes into the answer file.
                                    string loadError = newrequest.Load(renamedFilename);
                                    if (loadError.Length == 0)
                                    {
                                        //DEBUG
                                        //-----
                                        Log("OnFileRenameEvent - Max Queue Depth = " + MaxQueueDepth.ToString(), false);
                                        Log("OnFileRenameEvent - Current Queue Depth = " + RequestQueue.Elements.Count().ToString(), false);
                                        Log("OnFileRenameEvent - TransactionInProcess = " + (TransactionInProcess ? "True" : "False"), false);

                                        Log("", false);

                                        // Worked example: with MaxQueueDepth 4, requests are
                                        // accepted while 0, 1 or 2 are waiting and rejected at 3.
                                        // With depth 1, a request is accepted only while no
                                        // transaction is in process, whatever the queue count.
                                        if ((MaxQueueDepth == 0) ||
                                            ((MaxQueueDepth == 1) && (TransactionInProcess == false)) ||
                                            ((RequestQueue.Elements.Count() < (MaxQueueDepth - 1))))
                                        {
                                            //Larger customers might send 10+ trx per second, which can exhaust TaldeTo while it
                                            //is processing reconciles.  We provide option to not queue Trx and return an error
                                            if (TotalQueueRequests < MaxQueueRequests)
                                            {
                                                // OnQueue is called before the push, so the host is
                                                // told about the request before the timer can pop
                                                // it.
                                                OnQueue();

                                                RequestQueue.Push(renamedFilename, newrequest);
                                                Log("OnFileRenameEvent - Request File : " + renamedFilename + " pushed onto queue due to rename.", false);
                                                Log("OnFileRenameEvent - The Queue now contains " + RequestQueue.Elements.Count.ToString() + " request(s)", false);
                                                DumpQueue();
                                            }
                                            else
                                            {
                                                // Rejected requests receive a busy answer and their
                                                // claimed file is deleted. See HandleFullQueueEvent.
                                                HandleFullQueueEvent(renamedFilename, newrequest, "OnFileRenameEvent");
                                            }
                                        }
                                        else //Queue Full....Default Behaviour : Toss the request out
                                        {
                                            HandleFullQueueEvent(renamedFilename, newrequest, "OnFileRenameEvent");
                                        }
                                    }
                                    else
                                    {
                                        //Error Loading Request File
                                        if (CreateAnswerFile)
                                        {
                                            Log("Request File : " + renamedFilename + " : Load Error : " + loadError, false);
                                            // The error answer is named after the .yyy file.
                                            // GenerateErrorAnswerFile also calls OnResponse here,
                                            // which deletes that file. The transaction lock stays
                                            // with the request in process.
                                            GenerateErrorAnswerFile(renamedFilename, "OnRename() : " + loadError);
                                        }
                                    }
                                }
                                else
                                {
                                    Log("OnFileRenameEvent - Credentials Do Not Match.  Let another watcher handle this file event.", false);
                                }
                            }
                            else
                            {
                                if (CreateAnswerFile)
                                {
                                    Log("OnFileRenameEvent - Request File : " + Path.Combine(Watcher.Path, e.Name) + " does not exist at time of loading into the queue (rename).", false);
                                    // Reached when the file is already gone by the time the event
                                    // is handled, for example when another event or instance
                                    // renamed it first.
                                    GenerateErrorAnswerFile(Path.Combine(Watcher.Path, e.Name), "OnRename() : request file does not exist");
                                }
                            }
                        }
                        else
                        {
                            Log("OnFileRenameEvent - File : " + Path.Combine(Watcher.Path, e.Name) + " does not end in " + XMLLogon.infile_ext.ToUpper(), false);
                        }
                    }
                }
                else
                {
                    Log("OnFileRenameEvent -  Queue Full", false);
                }
                //---------------------------
            }
            catch (Exception ex)
            {
                Log("Exception in FileWatcher.OnFileRenameEvent : " + ex.Message, false);
                Log("Stack Trace : " + ex.StackTrace.ToString(), false);
            }
        }

        // Define the event handlers. 
        private void OnFileEvent(Object sender, FileSystemEventArgs e)
        {
            try
            {
                // Specify what is done when a file is changed, created, or deleted.
               Log("OnFileEvent(" + e.Name + ") : " + e.ChangeType.ToString(), false);

                //Is there an Event already being Handled?
                //Check Max During-Request File Definition

                Log("OnFileEvent - RequestQueue = " + RequestQueue.Elements.Count.ToString(), false);
                Log("OnFileEvent - Max Queue Depth = " + MaxQueueDepth.ToString(), false);
                Log("OnFileEvent - TotalQueueRequests = " + TotalQueueRequests.ToString(), false);

                //Pending Elements are counted in the queue.  Pending element is dropped from queue when it completes.
                //This will be whatever is defined in the TaldeTo.cfg.
                //-----------------------------------------------------------------------------------------------------
                if ((RequestQueue.Elements.Count < MaxQueueRequests) & (TotalQueueRequests < MaxQueueRequests))
                {
                    Log("OnFileEvents - Test Passed", false);
                    if (e.Name.ToUpper().EndsWith("." + XMLLogon.infile_ext.ToUpper()))
                    {
                        Log("OnFileEvents - Renamed File [" + e.Name + "] ends with the XMLLogon defined InFile_Extension [" + XMLLogon.infile_ext + "]", false);
                    
                        //85076 - less time agrued.  Just do a simple check for the existance of the file
                        //Doing this, because there seems to be a problem with the XMLLogon UserName/ClientID not syncronizing rapidly
                        //enough in conditions where multiple taldeto.exe swap trx back and forth.  Both defined for 100,000 queue depth
                        //in TaldeTo.cfg
                        //----------------------------------------------------------------------------------------------------------
                        if (cXMLLogon.NewTrxHasSameCrentialsAsPreviousTrx(XMLLogon_Filename, InstanceClientId, InstanceUserName, Log))
                        {
                            Log(@"OnFileEvents - New Transaction Has Same Crentials As Previous Transaction (or there is no Previous Transaction)", false);
                            cXMLRequest newrequest = new cXMLRequest(Log, ReadAttemptMax, ReadAttemptDelay, ReadAttemptMax100, ReadAttemptDelay100);
                            //84902 Changed from event.name (which was unreliable) to New File lookups
                            if (File.Exists(Path.Combine(Watcher.Path, e.Name)))
                            {
                                Log("OnFileEvents - " + Path.Combine(Watcher.Path, e.Name) + " exists", false);
                                
                                //84926: On multiple occassions this sequence of events lead to a crash (somehow).  
                                //       It seems that AT the time when our machine was logoff the queue, the answer file was misisng.
                                //       AND, when we loaded the answer file contents AND processed the answer, the empty answer placed on the queue
                                //       resulted in a crash.  There is a safeguard agains an empty request being put on the queue.  But these answer files
                                //       are different. This change addresses the issue created because the answer file is through various processing, but
                                //       bombs, exits. and leaves the request file.  We were attempting to process the Answer File (the request).  This is now prevented
                                //       when the answer file does not exist.

                                //84856: Problem with request file name collision.  Came up with this date/time based rename routine
                                string renamedFilename = cUtilities.SafeFileRename(Path.Combine(Watcher.Path, e.Name), Path.Combine(Watcher.Path, Path.ChangeExtension(e.Name,"yyy")), Log);

                                Interlocked.Increment(ref TotalQueueRequests);

                                //84871.  Turns out the load was occurring too fast for the ACE driver to recognize the action and populate the filesize in 
                                //-----------------------------------------------------------------
                                //Outlook/Windows, so we were processing the file, BUT dropping it from the queue on load faults for a zero filesize.
                                //-----------------------------------------------------------------
                                Log("OnFileEvent - Request File Renamed from " + Path.Combine(Watcher.Path, e.Name) + " to " + renamedFilename, false);
                                string loadError = newrequest.Load(renamedFilename);
                                if (loadError.Length == 0)
                                {
                                    //DEBUG
                                    //-----
                                    Log("OnFileEvent - Max Queue Depth = " + MaxQueueDepth.ToString(), false);
                                    Log("OnFileEvent - Current Queue Depth = " + RequestQueue.Elements.Count().ToString(), false);
                                    Log("OnFileEvent - TransactionInProcess = " + (TransactionInProcess ? "True" : "False"), false);

                                    // Uses the same depth rule as the rename handler. With
                                    // MaxQueueDepth 4, at most 3 requests wait in the queue.
                                    if ((MaxQueueDepth == 0) ||
                                        ((MaxQueueDepth == 1) && (TransactionInProcess == false)) ||
                                        ((RequestQueue.Elements.Count() < (MaxQueueDepth - 1))))
                                    {
                                        Log("OnFileEvent - calling OnQueue()", false);
                                        OnQueue();

                                        RequestQueue.Push(renamedFilename, newrequest);
                                        Log("OnFileEvent - Request File Pushed Onto Queue : " + renamedFilename, false);
                                        Log("OnFileEvent - The Queue now contains " + RequestQueue.Elements.Count.ToString() + " request(s)", false);
                                        DumpQueue();
                                    }
                                    else //Queue Full....Default Behaviour : Toss the request out
                                    {
                                        HandleFullQueueEvent(renamedFilename, newrequest, "OnFileEvent");
                                    }
                                }
                                else
                                {
                                    //Error Loading Request File
                                    if (CreateAnswerFile)
                                    {
                                        Log("OnFileEvent - Request File : " + Path.Combine(Watcher.Path, e.Name) + " : Load Error : " + loadError, false);
                                        // Unlike the rename handler, the error answer here is
                                        // named from the original request name rather than the
                                        // .yyy name returned by the rename.
                                        GenerateErrorAnswerFile(Path.Combine(Watcher.Path, e.Name), "OnFileEvent() : " + loadError);
                                    }
                                }
                            }
                            else
                            {
                                if (CreateAnswerFile)
                                {
                                    Log("OnFileEvent - Request File : " + Path.Combine(Watcher.Path, e.Name) + " does not exist at time of loading into the queue.", false);
                                    GenerateErrorAnswerFile(Path.Combine(Watcher.Path, e.Name), "OnFileEvent() : request file does not exist");
                                }
                            }
                        }
                        else
                        {
                            Log("OnFileEvent - The Current XMLLogon is for a different username/clientid.  Let another watcher handle it.", false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Exception in FileWatcher.OnFileEvent : " + ex.Message, false);
                Log("Stack Trace : " + ex.StackTrace.ToString(), false);
            }
        }




        /// <summary>
        /// Runs every second on a thread-pool thread and hands at most one request to OnRequest per
        /// tick. While the lock mode is on and a transaction is in process, the tick does nothing.
        /// </summary>
        private void FileHandler_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (((ProtectAgainstSimultaneousFileDrops) || (MaxQueueDepth == 1)) &&
                 (TransactionInProcess == true))
            {
            }
            else
            {
                if (RequestQueue.ElementsPending())
                {
                    Log("FileHandler_Elapsed - RequestQueue : " + RequestQueue.Elements.Count.ToString() + " Element Pending", false);
                    Log("FileHandler_Elapsed - ProtectAgainstSimultaneousFileDrops  = " + (ProtectAgainstSimultaneousFileDrops ? "True" : "False"), false);
                    Log("FileHandler_Elapsed - MaxQueueDepth  = " + MaxQueueDepth.ToString(), false);

                    if (ProtectAgainstSimultaneousFileDrops || (MaxQueueDepth == 1))
                    {
                        // The lock is set before the pop and before OnRequest, so the next tick
                        // skips even if OnRequest returns before the answer arrives. OnResponse
                        // clears it in its finally block.
                        TransactionInProcess = true;
                        Log("FileHandler_Elapsed - Setting Simultaneous Transaction Lock to True");
                    }

                    cFileProcessingElement element = RequestQueue.Pop();
                    if (element == null) return;

                    Log("FileHandler_Elapsed - Popped Request File from Queue : " + element.SourceFilename, false);
                    Log("FileHandler_Elapsed - XmlRequest = " + element.XmlRequest.Description(), false);
                    Log("The Queue now contains " + RequestQueue.Elements.Count.ToString() + " request(s)", false);
                    DumpQueue(); 

                    Log("FileHandler_Elapsed - Calling OnRequest Delegate", false);
                    // The filename passed on is the claimed .yyy path. The caller is expected to
                    // hand it back to OnResponse as reqfilename.
                    OnRequest(element.SourceFilename, XMLLogon, element.XmlRequest);
                }
            }
        }

        /// <summary>
        /// Writes the answer for a finished request: it deletes the claimed request file, then
        /// publishes the answer. Unless ReleaseTransactionLock is false, as for error answers to
        /// files that were never handed to OnRequest, it releases the transaction lock in finally,
        /// even after an exception, so one failed request cannot stall the queue.
        /// </summary>
        public void OnResponse(string filename, cXMLAnswer answer, string reqfilename, bool ReleaseTransactionLock = true)
        {
            Log("Entering TaldeToFileWatcher.OnResponse()", false);

            try
            {
                Log("Request File : " + reqfilename, false);
                if (File.Exists(reqfilename))
                {
                    Log("Request File Already Exists.  Deleting before processesing Reply", false);
                    // The request file is removed first so neither Forced_File_Detection nor the
                    // cleanup sees it again after it has been answered.
                    File.Delete(reqfilename);
                    Log("Request File Deleted", false);
                }
                else
                {
                    Log("Warning : Attempted to Delete Request File, But It Does Not Exist.", false);
                }

                if (CreateAnswerFile)
                {
                    // The answer is written under a .zzz name and then moved into place. The other
                    // application therefore only sees the answer file once it is complete.
                    string temp_filename = Path.ChangeExtension(filename, "zzz");
                    Log("Temp File : " + temp_filename, false);
                    if (File.Exists(temp_filename))
                    {
                        Log("Temp File Already Exists.  Deleting before processesing Request", false);
                        File.Delete(temp_filename);
                        Log("Temp File Deleted", false);
                    }

                    Log("Answer File : " + filename, false);
                    if (File.Exists(filename))
                    {
                        Log("Answer File Already Exists.  Deleting before renaming Temp File", false);
                        // File.Move throws when the destination already exists, so any stale
                        // answer file is removed first.
                        File.Delete(filename);
                        Log("Answer File Deleted", false);
                    }

                    Log("Saving Answer to Temp File", false);
                    answer.Save(temp_filename);
                    Log("Temp File Saved", false);

                    Log("Renaming TempFilename [" + temp_filename + "] to [" + filename + "]", false);
                    File.Move(temp_filename, filename);
                    Log("Temp File renamed Successfully", false);
                }
                else
                {
                    Log("Answer File Creation Suppressed because CreateAnswerFile flag is false in TaldeTo.cfg", false);
                }
            }
            catch (Exception ex)
            {
                Log("Exception during TaldeToFileWatcher.OnResponse() : " + ex.Message, false);
                if (CreateAnswerFile)
                {
                    // OnResponse is suppressed here, which stops the error path from calling back
                    // into this method.
                    GenerateErrorAnswerFile(reqfilename, "OnResponse() : " + ex.Message, true, ReleaseTransactionLock);
                }
            }
            finally
            {
                //------------------------------------------------------------------------------------------
                //Re-Enable Before we start processing a new event.....in case we get into an error condition
                //     ... this way we don't shut down the program.  
                //------------------------------------------------------------------------------------------
                if (ReleaseTransactionLock && (ProtectAgainstSimultaneousFileDrops || (MaxQueueDepth == 1)))
                {
                    Log("Setting Simultaneous Transaction Lock to False", false);
                    TransactionInProcess = false;
                }
            }

        }

        /// <summary>
        /// Scans the folder for request files that are already present, such as those dropped while
        /// nothing was watching, and queues them through the same claim and load steps. The result
        /// reflects the last file that reached the depth test: true if it was queued, false if it
        /// was rejected as busy.
        /// </summary>
        public bool Forced_File_Detection()
        {
            bool ForcedDetection = false;

            Log("Entering Forced_File_Detection()", false);
            if (XMLLogon.Exists)
            {
                if (Watcher != null)
                {
                    if (TotalQueueRequests < MaxQueueRequests)
                    {
                        if (string.IsNullOrWhiteSpace(InstanceUserName))
                        {
                            // If no user name was given, it is taken from the logon, so the forced
                            // scan has an instance identity.
                            InstanceUserName = XMLLogon.UsernameOrClientId(XMLLogon.username, XMLLogon.clientid);
                        }

                        var dir = new DirectoryInfo(Watcher.Path);
                        if (dir != null)
                        {
                            // GetFiles returns the files in file-system order. The extension is
                            // upper-cased, which only matches because Windows compares file names
                            // without regard to case.
                            var date_sorted_files = dir.GetFiles("*." + XMLLogon.infile_ext.ToUpper());
                            foreach (var request_file in date_sorted_files)
                            {
                                // A short pattern such as *.abc can also match longer extensions,
                                // so the exact ending is checked again.
                                if (request_file.Name.ToUpper().EndsWith("." + XMLLogon.infile_ext.ToUpper()))
                                {
                                    //84962: Added this line to fix problem.  Was accidentally processing Answer Files (after Crash on Vista) 
                                    //If Req File Exists, rename it and process it
                                    string req_filename = Path.Combine(Watcher.Path, request_file.Name);
                                    if (File.Exists(req_filename))
                                    {
                                        cXMLRequest newrequest = new cXMLRequest(Log, ReadAttemptMax, ReadAttemptDelay, ReadAttemptMax100, ReadAttemptDelay100);
                                        //84856: Problem with request file name collision.  Came up with this date/time based rename routine
                                        string renamedFilename = cUtilities.SafeFileRename(req_filename, Path.Combine(Watcher.Path, Path.ChangeExtension(request_file.Name, "yyy")), Log);

                                        Interlocked.Increment(ref TotalQueueRequests);

                                        //84871.  Turns out the load was occurring too fast for the ACE driver to recognize the action and populate the filesize in 
                                        //-----------------------------------------------------------------
                                        //Outlook/Windows, so we were processing the file, BUT dropping it from the queue on load faults for a zero filesize.
                                        //-----------------------------------------------------------------
                                        Log("Forced_File_Detection - Request File Renamed from " + req_filename + " to " + renamedFilename, false);
                                        string loadError = newrequest.Load(renamedFilename);
                                        if (loadError.Length == 0)
                                        {
                                            //DEBUG
                                            //-----
                                            Log("Forced_File_Detection - Max Queue Depth = " + MaxQueueDepth.ToString(), false);
                                            Log("Forced_File_Detection - Current Queue Depth = " + RequestQueue.Elements.Count().ToString(), false);
                                            Log("Forced_File_Detection - TransactionInProcess = " + (TransactionInProcess ? "True" : "False"), false);

                                            // The forced scan allows the queue to reach
                                            // MaxQueueDepth itself: with depth 4, up to 4 requests
                                            // can be waiting. The depth-1 transaction check of the
                                            // event handlers is not applied here.
                                            if ((MaxQueueDepth == 0) || (RequestQueue.Elements.Count() < (MaxQueueDepth)))
                                            {
                                                OnQueue();
                                                Log("Pushing " + renamedFilename + " into Queue (forced)", false);
                                                RequestQueue.Push(renamedFilename, newrequest);
                                                Log("The Queue now contains " + RequestQueue.Elements.Count.ToString() + " request(s)", false);
                                                DumpQueue();

                                                ForcedDetection = true;
                                            }
                                            else //Queue Full....Default Behaviour : Toss the request out
                                            {
                                                HandleFullQueueEvent(renamedFilename, newrequest, "Forced_File_Detection");
                                                ForcedDetection = false;
                                            }
                                        }
                                        else
                                        {
                                            //Error Loading Request File
                                            Log("Request File : " + renamedFilename + " : Load Error : " + loadError, false);
                                            if (CreateAnswerFile)
                                            {
                                                GenerateErrorAnswerFile(renamedFilename, "Forced_File_Detection() : " + loadError, false);
                                            }
                                        }

                                        // The scan stops as soon as either cap is reached.
                                        // Remaining files stay in the folder as they are.
                                        if (RequestQueue.Elements.Count >= MaxQueueRequests) break;
                                        if (TotalQueueRequests >= MaxQueueRequests) break;
                                    }
                                    else  //File does not exist
                                    {
                                        Log("Request File : " + req_filename + " does not exist at time of loading into the queue (forced).", false);
                                        if (CreateAnswerFile)
                                        {
                                            GenerateErrorAnswerFile(req_filename, "Forced_File_Detection() : request file does not exist");
                                        }
                                    }
                                }
                            }//force check of files that were dropped while we were off-line
                        }
                        else
                        {
                            Log("DirectoryInfo returned False", false);
                        }
                    }
                    else
                    {
                        Log("Max File Watcher Requests reached: " + TotalQueueRequests.ToString());

                    }
                }
                else
                {
                    Log("Watcher is null", false);
                }
            }
            else
            {
                Log("XMLLogon does not exist", false);
            }


            Log("Exiting Forced_File_Detection() returning " + (ForcedDetection == true ? "True" : "False"), false);
            return ForcedDetection;
        }

        /// <summary>
        /// Rejects a loaded request as busy. It logs the queue size and the full request, writes a
        /// busy answer without calling OnResponse, and deletes the claimed file. Because OnResponse
        /// is not called, the transaction lock of the request in process stays set.
        /// </summary>
        private void HandleFullQueueEvent(string req_filename, cXMLRequest req, string reason)
        {
            //Queue Full....Default Behaviour : Toss the request out
            string log_message = @"The File Processing Queue is full.  It currently contains ";
            int queue_size = RequestQueue.Elements.Count;
            Log(log_message + queue_size.ToString() + " request(s)", false);
            Log("The newly arrived request file, " + req_filename + " is being rejected.", false);
            Log("Called From " + reason, false);
            Log("---------------------------------------", false);
            Log(req.ToXML(true), false);
            Log("---------------------------------------", false);

            if (CreateAnswerFile)
            {
                // Like every answer to a file that never reached OnRequest, this busy answer
                // leaves the transaction lock untouched.
                GenerateErrorAnswerFile(req_filename, "Credit Card Software Is Busy", true);
            }

            //Clean up
            if (File.Exists(req_filename))
            {
                File.Delete(req_filename);
            }
            else
            {
                // Falls back to the .yyy name in case the file was passed under its unclaimed
                // name.
                string yyy = Path.ChangeExtension(req_filename, ".yyy");
                if (File.Exists(yyy))
                {
                    File.Delete(yyy);
                }
            }
        }

        //84914
        private FileInfo GetNewestFile(DirectoryInfo dir, string mask)
        {
            try
            {
                return dir.GetFiles(mask).OrderByDescending(f => f.LastWriteTime).First();
            }
            catch (Exception e)
            {
                Log("Exception while looking for " + mask + " files in " + dir.FullName + " : " + e.Message, false);
                return null;
            }

        }


        //84721:  Requirement from PC to 
        //(1) Create anser file with error when request file fails to load for data errors
        //(2) Drop the request file so that it is not re-processed
        //84959: Added reason with default to we can send to terminal appearing in a message box and put in log written in message
        public void GenerateErrorAnswerFile(string requestfilename, string reason, bool SuppressOnResponseCall = false, bool ReleaseTransactionLock = false)
        {
            // Busy and load-error answers are written for files that never reached OnRequest, while
            // another transaction may be in process. They must not release the lock that belongs to
            // that transaction; only OnResponse's own error answer passes ReleaseTransactionLock.
            if (ReleaseTransactionLock && !reason.ToUpper().Contains("BUSY"))
            {
                //------------------------------------------------------------------------------------------
                //Re-Enable Before we start processing a new event.....in case we get into an error condition
                //     ... this way we don't shut down the program.  
                //------------------------------------------------------------------------------------------
                if (ProtectAgainstSimultaneousFileDrops || (MaxQueueDepth == 1))
                {
                    Log("Setting Simultaneous Transaction Lock to False", false);
                    TransactionInProcess = false;
                }
            }


            string answer_filename = Path.ChangeExtension(requestfilename, XMLLogon.outfile_ext);

            Log("Generating Answer File For FileWatcher Error", false);
            cXMLAnswer answer = new cXMLAnswer();
            answer.response = "ERROR";
            answer.approved = "E";
            answer.responsecode = "2";
            answer.description = reason;
            answer.responseurl = "PribeNex.exe";
            answer.declinestr = "";

            if (CreateAnswerFile)
            {
                Log("Answer File Dump (Error) : " + reason, false);
                Log("-----------------------------------------------------------------------------------------------------------------------", false);
                Log(answer.ToXML(false, false), false);
                Log("-----------------------------------------------------------------------------------------------------------------------", false);
                answer.Save(answer_filename);
            }
            else
            {
                Log("Answer File Creation Suppressed because CreateAnswerFile flag is false in TaldeTo.cfg", false);

            }

            // Unless suppressed, OnResponse deletes the request file and writes the same answer
            // again through the .zzz temp file. It clears the lock in its finally block only when
            // ReleaseTransactionLock is set.
            if (!SuppressOnResponseCall)
            {
                OnResponse(answer_filename, answer, requestfilename, ReleaseTransactionLock);
            }
        }

        /// <summary>
        /// Deletes answer files not written to for MinimumFileAgeInHours. For example, 24 removes
        /// anything last written more than a day ago.
        /// </summary>
        public void Cleanup_Old_Answer_Files(int MinimumFileAgeInHours)
        {
            Clean_Files_Older_Than(Watcher.Path, "*." + XMLLogon.outfile_ext, DateTime.Now.AddHours(-1 * MinimumFileAgeInHours));
        }

        public void Cleanup_Old_Request_Files(int MinimumFileAgeInHours)
        {
            Clean_Files_Older_Than(Watcher.Path, "*." + XMLLogon.infile_ext, DateTime.Now.AddHours(-1 * MinimumFileAgeInHours));
            // Claimed .yyy files that were never answered are removed by the same age rule, so an
            // abandoned claim does not stay in the folder forever.
            Clean_Files_Older_Than(Watcher.Path, "*.yyy", DateTime.Now.AddHours(-1 * MinimumFileAgeInHours));
        }

        /// <summary>
        /// The matching files are collected first and deleted afterwards. Any exception is logged
        /// and ends the pass, leaving the remaining old files for the next call.
        /// </summary>
        private void Clean_Files_Older_Than(string folder, string mask, DateTime modified_before)
        {
            try
            {
                string[] files = Directory.GetFiles(folder, mask);
                if (files.Length > 0)
                {
                    List<string> delete_files = new List<string>();
                    foreach (string f in files)
                    {
                        FileInfo fi = new FileInfo(f);
                        if (fi.LastWriteTime < modified_before)
                        {
                            delete_files.Add(f);
                        }
                    }

                    if (delete_files.Count > 0)
                    {
                        Log(delete_files.Count + " files are ready to delete (" + mask + " older than " + modified_before.ToShortDateString() + " " + modified_before.ToShortTimeString() + ")", false);
                        foreach (string d in delete_files)
                        {
                            Log(" - deleting " + d, false);
                            FileInfo fi = new FileInfo(d);
                            fi.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Expception during Clean_Files_Older_Than(" + folder + ", " + mask + ", " + modified_before.ToShortDateString() + " " + modified_before.ToShortTimeString() + ") : " + ex.Message, false);
            }
        }


    }//end of class


}//end of Namespace
