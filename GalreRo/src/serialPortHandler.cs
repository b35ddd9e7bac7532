/*
 * Frames, sends and receives messages for the PIN pad over either a SerialPort or the mbase.comobj
 * channel, chosen by usecommobject. Outgoing commands go through SendAndWait or SendNoWait. These
 * build an STX, data, ETX, LRC frame, with a length prefix in TCP prefix mode, write it, then poll
 * the foundACK and foundNAK flags that the receive side sets. A 4-second timer is the cutoff, and
 * a failed attempt is retried once. Incoming data enters through SerialDataHandler or
 * CommDataHandler, which read STX and a three-character header and pass it to
 * ParseAndStoreMessage. That routes to ProcessASCIIFrame or ProcessBINARYFrame, which read the
 * rest, ACK it and store it in the public, card, PIN or EMV buffer that matches the header.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Globalization;
using System.Threading;
using GalreRo;
using System.Timers;

namespace GalreRo
{
    public class serialPortHandler
    {
        #region " Public Variables "

        /// <summary>
        /// Response timeout for the send-and-wait methods: 4000 ms after it is enabled, its Elapsed
        /// event runs NoRxData, which sets serialTimeout and ends WaitForACKNAK.
        /// </summary>
        internal System.Timers.Timer NoDataAtPort = new System.Timers.Timer(4000);
        /// <summary>
        /// Used for reads and writes only when usecommobject is false; otherwise ReadByte, SendACK
        /// and SendByteArrayNoWait go through mbase.comobj.
        /// </summary>
        internal System.IO.Ports.SerialPort commPort = new SerialPort();

        /// <summary>
        /// Selects the I/O path in ReadByte, SendACK and SendByteArrayNoWait; it starts true, so
        /// mbase.comobj is used unless something clears it.
        /// </summary>
        internal bool usecommobject = true;

        /// <summary>
        /// Names indexed by control code 0 to 31; StrToBA replaces each "&lt;name&gt;" token with
        /// the character whose code is the index, so the order must stay aligned with those codes.
        /// </summary>
        internal string[] mastrSpecialChars2 = new string[] { "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT", "LF", "VT", "0C", "CR", "SO", "SI", "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SB", "ESC", "FS", "GS", "RS", "US" };

        #endregion

        #region " Private Variables "

        /// <summary>
        /// Set by the receive handlers on an incoming 0x06 (foundACK) or 0x15 (foundNAK), cleared
        /// by SendByteArrayNoWait before each write, and polled by WaitForACKNAK on the sending
        /// thread.
        /// </summary>
        private bool foundACK;
        private bool foundNAK;

        /// <summary>
        /// Cleared at the start of each send attempt and set by NoRxData when NoDataAtPort fires.
        /// </summary>
        private bool serialTimeout;

        /// <summary>
        /// Accumulates S02 frames in ProcessBINARYFrame until an "S02N" frame copies the whole text
        /// to msgBufferPublic and sets this back to null; string concatenation treats the null as
        /// empty.
        /// </summary>
        private string sigStr;
        /// <summary>
        /// Output buffers filled by the frame parsers; each is paired with a count in mglobals
        /// (bufferCountPublic, bufferCountPrivateCard, bufferCountPrivatePIN) that the parsers
        /// update alongside it.
        /// </summary>
        internal byte[] msgBufferPublic;
        internal byte[] msgBufferPrivateCard;
        internal byte[] msgBufferPrivatePIN;

        /// <summary>
        /// Counts S01 frames in a row: only the first is stored in msgBufferPublic and forwarded to
        /// the form agent handler, and any other ASCII or binary frame resets it to zero.
        /// </summary>
        internal int s01Count;

        /// <summary>
        /// Set by setupParms; every accessor property below reads through it, so setupParms must
        /// run before any send or receive.
        /// </summary>
        HALInterface.SU x;

        private bool bBackSlash;

        #endregion

        #region " Globals and HALInterface "
        //---- Globals and HALInterface ----
        msgGlobals mglobals { get { return x.mglobals; } }
        /// <summary>
        /// These accessors throw NullReferenceException if used before setupParms has stored its
        /// argument.
        /// </summary>
        msgBase mbase { get { return x.mbase; } }
        scd915DLLBase dll { get { return x.dll; } }
        serialPortHandler sph { get { return x.sph; } }
        commonCode cC { get { return x.cC; } }
        #endregion


        public void setupParms(HALInterface.SU s)
        {
            //---- Globals and HALInterface ----
            x = s;

        }

        #region " Serial Port Event Handlers "

        /// <summary>
        /// Has the SerialPort DataReceived signature and reads one byte to dispatch on. STX starts
        /// a frame, which is read and parsed. ACK and NAK set the flags WaitForACKNAK polls. EOT
        /// marks both the card and PIN buffers with a single 0x04 so a waiter on either sees it.
        /// 0x03, 0x05 and any other byte are dropped.
        /// </summary>
        internal void SerialDataHandler(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort port = (SerialPort)sender;
            byte b = 0;

            // ReadByte returns 0 when nothing is waiting and -1 when the read throws; both leave b
            // untouched and skip the dispatch.
            if (ReadByte(ref b) > 0)
            {

                switch (b)
                {
                    case 0x03:
                    case 0x05:
                        //received a frame end/LRC/EOT
                        //ignore and wait for STX(02) frame to start processing the frame.
                        goto Done;
                    case 0x02:
                        //received a frame start

                        string header = GetMessageHeader(ref b);

                        ParseAndStoreMessage(header);

                        goto Done;

                    #region " Handle ACK/NAK from the PIN-PAD "
                    case 0x06: foundACK = true;
                        goto Done;
                    case 0x15: foundNAK = true;
                        goto Done;
                    #endregion

                    case 0x04:

                        // New one-byte arrays replace any earlier buffer contents, and both counts
                        // are set to 1 to match.
                        msgBufferPrivatePIN = new byte[1];
                        msgBufferPrivatePIN[0] = 0x04;

                        msgBufferPrivateCard = new byte[1];
                        msgBufferPrivateCard[0] = 0x04;

                        mglobals.bufferCountPrivateCard = 1;
                        mglobals.bufferCountPrivatePIN = 1;

                        goto Done;
                }
            }

        Done:
            return;
        }

        //comm object
        internal void CommDataHandler()
        {
            // Same dispatch as SerialDataHandler, for the comm object path, except that in TCP
            // prefix mode the first two bytes read are the length prefix. The third byte read is
            // then the one dispatched, and only that last read's result gates the switch.
            int retval = 0;
            byte b = 0;
            retval = ReadByte(ref b);//get first byte
            // check for <LEN1><LEN0> bytes first if platform is M400-->
            if (mbase.isPortTCPWithPrefixBytes)
            {
                retval = ReadByte(ref b);
                retval = ReadByte(ref b); //<LEN1><LEN0> bytes
            }

            if (retval > 0)
            {

                switch (b)
                {
                    case 0x03:
                    case 0x05:
                        //received a frame end/LRC/EOT
                        //ignore and wait for STX(02) frame to start processing the frame.
                        goto Done;
                    case 0x02:
                        //received a frame start

                        string header = GetMessageHeader(ref b);

                        ParseAndStoreMessage(header);

                        goto Done;

                    #region " Handle ACK/NAK from the PIN-PAD "
                    case 0x06:
                        foundACK = true;
                        goto Done;
                    case 0x15:
                        foundNAK = true;
                        goto Done;
                    #endregion

                    case 0x04:
                        //a. We received Cancel pressed in non-cancelable mode.
                        //b. Backlight timeout occurred while reading PIN.

                        Array.Resize<byte>(ref msgBufferPrivatePIN, 1);
                        // Array.Resize above reuses the array, or creates it when null, at length
                        // 1; the lone 0x04 replaces the card and PIN data, with both counts set to
                        // 1.
                        msgBufferPrivatePIN[0] = 0x04;
                        //error response followed by our EOT
                        Array.Resize<byte>(ref msgBufferPrivateCard, 1);
                        msgBufferPrivateCard[0] = 0x04;

                        mglobals.bufferCountPrivateCard = 1;
                        mglobals.bufferCountPrivatePIN = 1;

                        goto Done;
                }
            }

            Done:
            return;
        }

        #endregion

        /// <summary>
        /// Sends a text command and waits for the ACK, making at most two attempts 200 ms apart.
        /// The result is that of the last attempt: SUCCESS on ACK, MESSAGE_FAILURE on NAK or a send
        /// error, MESSAGE_TIMEOUT after 4 s with no reply. Returns PORT_OPEN_FAILURE without
        /// sending when mbase.isPortOpen is false.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType SendAndWait(string strOpCode, string strData)
        {
            scd915DLLBase.scd915ErrorType enmRetVal = scd915DLLBase.scd915ErrorType.SUCCESS;

            if (!mbase.isPortOpen)
            {
                return scd915DLLBase.scd915ErrorType.PORT_OPEN_FAILURE;
            }

            for (int i = 0; i < 2; i++)
            {
                // Reset for each attempt so that a timeout left from the previous attempt does not
                // end this attempt's wait at once.
                serialTimeout = false;

                // send the message...
                enmRetVal = SendNoWait(strOpCode, strData);

                if (enmRetVal == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    // Delegates built from the same method and target compare equal, so removing
                    // before adding leaves exactly one NoRxData subscription even if an earlier
                    // run left one attached.
                    ElapsedEventHandler no_data = new System.Timers.ElapsedEventHandler(NoRxData);
                    NoDataAtPort.Elapsed -= no_data;
                    NoDataAtPort.Elapsed += no_data;      //subscribe to the elapsed event
                    NoDataAtPort.Enabled = true;
                    // check for the required response... 
                    enmRetVal = WaitForACKNAK();

                    // The timer is stopped and detached as soon as an answer or a timeout ends the
                    // wait.
                    NoDataAtPort.Enabled = false;
                    NoDataAtPort.Elapsed -= no_data;      //unsubscribe from the elapsed event
                }

                NoDataAtPort.Enabled = false;

                // SendByteArrayNoWait cleared foundACK before the write, so only an ACK to this
                // attempt ends the loop; a NAK, timeout or send failure leads to the second
                // attempt.
                if (foundACK)
                {
                    break;
                }
                else
                {
                    
                    Thread.Sleep(200);
                }
            }

            return enmRetVal;
        }

        /// <summary>
        /// Same two-attempt send-and-wait as SendAndWait, but for a byte array, which
        /// SendByteArrayNoWait frames unless it already begins with STX.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType SendByteArrayAndWait(byte[] DataToSend)
        {
            scd915DLLBase.scd915ErrorType enmRetVal = scd915DLLBase.scd915ErrorType.SUCCESS;

            if (!mbase.isPortOpen)
            {
                return scd915DLLBase.scd915ErrorType.PORT_OPEN_FAILURE;
            }

            for (int i = 0; i < 2; i++)
            {
                serialTimeout = false;

                // send the message...
                enmRetVal = SendByteArrayNoWait(DataToSend);

                if (enmRetVal == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    ElapsedEventHandler no_data = new System.Timers.ElapsedEventHandler(NoRxData);
                    NoDataAtPort.Elapsed -= no_data;
                    NoDataAtPort.Elapsed += no_data;      //subscribe to the elapsed event
                    NoDataAtPort.Enabled = true;
                    // check for the required response... 
                    enmRetVal = WaitForACKNAK();

                    NoDataAtPort.Enabled = false;
                    NoDataAtPort.Elapsed -= no_data;      //unsubscribe from the elapsed event
                }

                NoDataAtPort.Enabled = false;

                if (foundACK)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(200);
                }
            }

            return enmRetVal;
        }

        /// <summary>
        /// Elapsed handler for NoDataAtPort; it runs on a timer thread and only raises the flag
        /// that WaitForACKNAK polls.
        /// </summary>
        private void NoRxData(object sender, ElapsedEventArgs e)
        {
            serialTimeout = true;
        }

        /// <summary>
        /// Reads at most one byte without blocking, checking the pending count first. Returns 1 and
        /// sets b when a byte was read, 0 when none was waiting, and -1 when the read threw; b
        /// keeps its old value unless 1 is returned.
        /// </summary>
        private int ReadByte(ref byte b)
        {
            int retVal = 0;
            byte[] singlebyte = new byte[1];

            try
            {
                singlebyte[0] = 0;

                if (usecommobject)
                {
                    if (mbase.comobj.BytesToGet() > 0)
                    {
                        singlebyte[0] = mbase.comobj.GetByte();
                        retVal = 1;
                    }
                }
                else
                {
                    if (commPort.BytesToRead > 0)
                    {
                        retVal = commPort.Read(singlebyte, 0, 1);
                    }
                }

                if (retVal > 0)
                {
                    b = singlebyte[0];
                }
            }
            catch
            {
                retVal = -1;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the three characters that follow STX, such as "S01" or "C33". It polls ReadByte
        /// with no delay until all three have arrived and does not return before then.
        /// </summary>
        private string GetMessageHeader(ref byte b)
        {
            //'read the next 3 chars...
            string header = string.Empty;
            int i;

            //we have collected the 1st character already...
            i = 1;
            Convert.ToChar(b).ToString();

            while (i < 4)
            {
                if (ReadByte(ref b) > 0)
                {
                    i++;
                    header += Convert.ToChar(b).ToString();
                }
            }
            //'Ok we can now determine what we have...
            return header;

        }

        /// <summary>
        /// Routes a frame by its header. The four C3x headers and S02 go to ProcessBINARYFrame, U01
        /// is read here by its two-byte length, and a header holding ETX is a two-character short
        /// reply. Every other header is read as text by ProcessASCIIFrame.
        /// </summary>
        private void ParseAndStoreMessage(string header)
        {
            switch (header)
            {
                case ("C31"):
                case ("C33"):
                case ("C34"):
                case ("C36"):
                case ("S02"):
                    ProcessBINARYFrame(header);
                    break;
                case ("U01"):
                    //STX<reply_length_excluding_STX_ETX><reply_status><reply_data><ETX>
                    {
                        byte b = 0;
                        byte bb = 0;

                        ReadByte(ref b);

                        ReadByte(ref bb);

                        // The two bytes form a big-endian length: 0x01 then 0x05 gives 261, and
                        // the +2 below makes 263 characters to read. A zero length reads nothing
                        // more and stores an empty buffer.
                        int _len = (b << 8) | bb;

                        if (_len > 0)
                        {
                            _len += 2;
                        }

                        string h = string.Empty;
                        int wcount = 0;

                        //get reply_length_excluding_STX_ETX
                        while (_len > 0)
                        {

                            // wcount resets on each byte, so the read stops after about 31 empty
                            // polls of 100 ms in a row, keeping whatever arrived.
                            if (ReadByte(ref b) > 0)
                            {
                                h += Convert.ToChar(b).ToString();
                                _len--;
                                wcount = 0;
                            }
                            else
                            {
                                //wait for more chars
                                if (wcount++ > 30)
                                    break;
                                Thread.Sleep(100);
                            }
                        }

                        // The reply goes only to the EMV buffer, and it is ACKed even when the
                        // read stopped short.
                        mglobals.msgBufferPrivateEMV = StrToBA(h);
                        mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;
                        SendACK(0x14);
                    }

                    break;
                default:

                    // With ETX among the three header characters, the reply is an op code with no
                    // data, such as two characters followed by ETX.
                    if (header.Contains(Convert.ToChar(0x03).ToString()))
                    {
                        int idx = header.IndexOf(Convert.ToChar(0x03).ToString());
                        byte b = 0;
                        //get the ETX char. need to "read+toss" the chars
                        ReadByte(ref b);
                        SendACK(1);
                        //public: response op code
                        Array.Resize<byte>(ref msgBufferPublic, 2);
                        // The first two header characters are stored as the op code in both the
                        // public buffer and the EMV buffer, each with count 2.
                        msgBufferPublic[0] = (byte)Convert.ToChar(header.Substring(0, 1));
                        msgBufferPublic[1] = (byte)Convert.ToChar(header.Substring(1, 1));
                        mglobals.bufferCountPublic = 2;

                    //private: the returned data
                    Array.Resize<byte>(ref mglobals.msgBufferPrivateEMV, 2);//1st 2 chars  ==response op code
                        mglobals.msgBufferPrivateEMV[0] = (byte)Convert.ToChar(header.Substring(0, 1));
                        mglobals.msgBufferPrivateEMV[1] = (byte)Convert.ToChar(header.Substring(1, 1));
                        mglobals.bufferCountPrivateEMV = 2;

                        //<6F><03> = button press Menu key is pressed
                        if (header.Contains("02") || header.Contains("03"))
                        {
                            // When the header holds the text "02" or "03", the same two bytes also
                            // go to the card and PIN buffers, so code waiting on either of those
                            // sees the reply.
                            Array.Resize<byte>(ref msgBufferPrivateCard, 2);
                            msgBufferPrivateCard[0] = (byte)Convert.ToChar(header.Substring(0, 1));
                            msgBufferPrivateCard[1] = (byte)Convert.ToChar(header.Substring(1, 1));
                            mglobals.bufferCountPrivateCard = 2;

                            Array.Resize<byte>(ref msgBufferPrivatePIN, 2);
                            msgBufferPrivatePIN[0] = (byte)Convert.ToChar(header.Substring(0, 1));
                            msgBufferPrivatePIN[1] = (byte)Convert.ToChar(header.Substring(1, 1));
                            mglobals.bufferCountPrivatePIN = 2;
                        }
                    }//<003><XX><005>
                    else ProcessASCIIFrame(header);
                    break;
            }
        }

        /// <summary>
        /// xcpSendACK
        /// </summary>
        private void SendACK(int debugval)
        {
            // Sends a single 0x06; in TCP prefix mode PrefixBytes turns it into 0x00 0x01 0x06.
            // Any write exception is swallowed, so the caller never learns whether the ACK went
            // out.
            byte localHack = 0x06;
            string bbq = Convert.ToChar(localHack).ToString();
            byte[] ms = StrToBA(bbq);
            

            if (mbase.isPortTCPWithPrefixBytes)
            {
                ms = PrefixBytes(ms);
            }
                try
                {
                    if (usecommobject)
                    {

                        mbase.comobj.Send(ms);
                    }
                    else
                    {
                        commPort.Write(ms, 0, ms.Length);
                    }
                }
                catch
                {

                }
            
        }

        /// <summary>
        /// Joins op code and data, and runs StrToBA so that "&lt;XX&gt;" and control-name tokens
        /// become bytes. The result is framed and sent without waiting for an ACK, and
        /// MESSAGE_FAILURE is returned when the port is closed.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType SendNoWait(string strOpCode, string strData)
        {
            scd915DLLBase.scd915ErrorType retval;

            string msg = string.Empty;
            byte[] ms = null;

            if (mbase.isPortOpen)
            {
                // create the protocol...
                msg = strOpCode + strData;

                ms = StrToBA(msg);

                retval = SendByteArrayNoWait(ms);
                return retval;
            }
            else
            {
                return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
            }
        }
        /// <summary>
        /// Frames and writes one message without waiting for a reply. Input not starting with STX
        /// becomes STX, data, ETX, LRC; input that already starts with STX is sent as given. In TCP
        /// prefix mode a two-byte length goes in front. Null input, a closed port or a write
        /// exception gives MESSAGE_FAILURE.
        /// </summary>
        internal scd915DLLBase.scd915ErrorType SendByteArrayNoWait(byte[] DataToSend)
        {
            byte ComputedLRC;
            byte[] temp; //create another temporary array to add the MSG_hdr and MSG_trl

            scd915DLLBase.scd915ErrorType retval;

            if (mbase.isPortOpen)
            {
                // create the protocol...
                foundACK = false;
                // The ACK/NAK flags and the public buffer are cleared before writing, so
                // WaitForACKNAK and readers of msgBufferPublic see only the reply to this message.
                foundNAK = false;
                mglobals.bufferCountPublic = 0;
                msgBufferPublic = null;

                if (DataToSend == null)
                {
                    return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                }
                if (DataToSend[0] != 0x02)
                {
                    // Example: data 41 42 becomes 02 41 42 03; ComputeLRCSend then XORs 41, 42 and
                    // 03 to 00, so 02 41 42 03 00 is sent.
                    temp = new byte[DataToSend.Length + 2];

                    //copy datatosend into temporary array 
                    temp[0] = 0x02;

                    System.Array.Copy(DataToSend, 0, temp, 1, DataToSend.Length);

                    temp[DataToSend.Length + 1] = 0x03;

                    // DataToSend is the method's own reference, so resizing it leaves the caller's
                    // array unchanged.
                    System.Array.Resize(ref DataToSend, DataToSend.Length + 2);
                    System.Array.Copy(temp, 0, DataToSend, 0, temp.Length);

                    // The LRC is computed after ETX is in place, so ETX is part of it.
                    ComputedLRC = ComputeLRCSend(DataToSend);

                    System.Array.Resize(ref DataToSend, DataToSend.Length + 1);

                    DataToSend[DataToSend.Length - 1] = ComputedLRC;
                }

                if (mbase.isPortTCPWithPrefixBytes)
                {
                    DataToSend = PrefixBytes(DataToSend);
                }
                if (dll.LIB_TYPE=="MX")
                {
                    Thread.Sleep(150);
                }
                else
                {
                    Thread.Sleep(500);
                }
                // send the message...
                try
                {
                    if (usecommobject)
                    {

                        mbase.comobj.Send(DataToSend);
                    }
                    else
                    {
                        commPort.Write(DataToSend, 0, DataToSend.Length);
                    }

                    retval = scd915DLLBase.scd915ErrorType.SUCCESS;
                }
                catch
                {
                    retval = scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                }

            }
            else
            {
                return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
            }
        
            return retval;

        }
        /// <summary>
        /// Polls every 100 ms until the ACK, NAK or timeout flag is set, and ACK wins if several
        /// are set. It has no limit of its own; NoDataAtPort must be enabled and subscribed first
        /// to supply the cutoff.
        /// </summary>
        private scd915DLLBase.scd915ErrorType WaitForACKNAK()
        {
            do
            {
                Thread.Sleep(100);
            } while (!foundACK && !foundNAK && !serialTimeout);

            if (foundACK)
            {
                return scd915DLLBase.scd915ErrorType.SUCCESS;
            }

            if (foundNAK)
            {
                return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
            }

            if (serialTimeout)
            {
                return scd915DLLBase.scd915ErrorType.MESSAGE_TIMEOUT;
            }

            return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
        }
        /// <summary>
        /// Reads the rest of a text frame after its header, then ACKs and stores it by header. S01
        /// frames (the first only) and unmatched frames go to the public buffer, "00;" and "81." to
        /// card, U00 to EMV, and "73.", "71x" or the entry-PIN form to PIN. Afterwards S01 and XEVT
        /// frames are passed to the form agent handler.
        /// </summary>
        private void ProcessASCIIFrame(string header)
        {
            bool messageComplete = false;
            int charCount = 4;
            bool endFlag = false;
            byte val = 0;

            String fullHeader = header;

            // wcount is never reset when a byte arrives, so about 31 empty polls of 100 ms in
            // total end the read. A frame cut off this way is neither ACKed nor stored.
            int wcount = 0;

            while (!messageComplete)
            {
                if (this.ReadByte(ref val) > 0)
                {
                    charCount++;
                    fullHeader = fullHeader + Convert.ToChar(val).ToString();
                    // endFlag was set by the ETX on the previous byte, so this byte is the LRC and
                    // completes the frame; fullHeader then holds header, body, ETX and LRC.
                    if (endFlag)
                    {
                        messageComplete = true;
                        SendACK(2);

                        if (header == "S01")
                        {
                            // Post-increment: the first S01 sees 0 and is stored, while a second
                            // one makes the count 2 and is dropped until another frame resets it.
                            if (s01Count++ == 0)
                            {
                                msgBufferPublic = StrToBA(fullHeader);
                                mglobals.bufferCountPublic = fullHeader.Length;
                            }

                        }
                        else if (header == "00;" || header == "81.")
                        {
                            s01Count = 0;
                            msgBufferPrivateCard = StrToBA(fullHeader);
                            mglobals.bufferCountPrivateCard = msgBufferPrivateCard.Length;
                        }
                        else if (header == "U00")
                        {
                            s01Count = 0;
                            mglobals.msgBufferPrivateEMV = StrToBA(fullHeader);
                            mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;

                        }
                        else if (fullHeader.StartsWith("73."))
                        {
                            s01Count = 0;

                            // A short 73. reply whose fourth character is EOT sets the PIN buffer
                            // to the single byte 0x04, like the EOT cases in the data handlers;
                            // any other 73. reply is stored whole.
                            if (fullHeader.Length >= 4 && fullHeader.Length <= 6) //verified payments <FS>
                            {
                                if (fullHeader.Substring(3, 1) == "\x04")
                                {
                                    //device reply <FS><EOT><RS> when press cancel
                                    Array.Resize<byte>(ref msgBufferPrivatePIN, 1);
                                    msgBufferPrivatePIN[0] = 0x04;
                                    mglobals.bufferCountPrivatePIN = 1;
                                }
                                else
                                {
                                    msgBufferPrivatePIN = StrToBA(fullHeader);
                                    mglobals.bufferCountPrivatePIN = msgBufferPrivatePIN.Length;
                                }
                            }
                            else
                            {
                                msgBufferPrivatePIN = StrToBA(fullHeader);
                                mglobals.bufferCountPrivatePIN = msgBufferPrivatePIN.Length;
                            }
                        }
                        else if (fullHeader.StartsWith("71.") || fullHeader.StartsWith("710") || fullHeader.StartsWith("711"))
                        {
                            //OTP PIN input.
                            s01Count = 0;
                            msgBufferPrivatePIN = StrToBA(fullHeader);
                            mglobals.bufferCountPrivatePIN = msgBufferPrivatePIN.Length;

                        }
                        else if (mbase.xactFormData.enterPINForm != null && fullHeader.Contains(mbase.xactFormData.enterPINForm))
                        {
                            s01Count = 0;
                            msgBufferPrivatePIN = StrToBA(fullHeader);
                            mglobals.bufferCountPrivatePIN = msgBufferPrivatePIN.Length;
                        }
                        else
                        {
                            s01Count = 0;
                            //<002><055><044><2118><003><005>"U"
                            if (mglobals.SwipeTapManualSent)
                            {
                                // One frame consumes the flag, and that frame is stored as UTF-8
                                // bytes without StrToBA token translation, unlike the other
                                // branches.
                                mglobals.SwipeTapManualSent = false;
                                msgBufferPrivateCard = System.Text.Encoding.UTF8.GetBytes(fullHeader);//formref = 00
                                mglobals.bufferCountPrivateCard = msgBufferPrivateCard.Length;
                            }
                            else
                            {
                                // Frames that match no header rule land in the public buffer.
                                msgBufferPublic = StrToBA(fullHeader);
                                if (msgBufferPublic == null)
                                { mglobals.bufferCountPublic = 0; }
                                else
                                { mglobals.bufferCountPublic = msgBufferPublic.Length; }
                            }
                        }
                    }
                    else if (val == 0x03)//ETX ASCII 3
                    {
                        endFlag = true;
                    }
                }
                else
                {
                    //wait for more chars
                    if (wcount++ > 30)
                        break;
                    Thread.Sleep(100);
                }
            }//while loop

            // s01Count is 1 right after the first S01 and 0 after any other frame, so repeated S01
            // frames stop being forwarded. This block also runs when the read timed out.
            if (s01Count <= 1)
            {
                //Send for satellite screen status.
                if (x.mbase._formAgentEventHandler != null)
                {
                    if (fullHeader.StartsWith("S01"))
                    {
                        x.mbase._formAgentEventHandler(StrToBA(fullHeader));
                    }
                    else if (fullHeader.StartsWith("XEVT"))
                    {
                        // msgBufferPublic holds this XEVT frame only when the frame went down the
                        // final public-buffer branch above.
                        x.mbase._formAgentEventHandler(msgBufferPublic);
                    }
                }
            }
        }
        /// <summary>
        /// Reads a length-prefixed frame after its header. charCount starts at 4 for STX plus three
        /// header characters, and bytes are read up to minHeaderSize (8, or 9 for S02). A length is
        /// then decoded, and dataLen + minHeaderSize + 2 characters are read in all. An ETX among
        /// the header bytes marks a short reply that is stored at once.
        /// </summary>
        private void ProcessBINARYFrame(string header)
        {
            bool messageComplete = false;
            int charCount = 4;
            bool endFlag = false;

            string fullHeader = header;

            int dataLen = 0, minHeaderSize = 8;
            byte val = 0;

            s01Count = 0;

            if (header == "S02")
            {
                minHeaderSize = 9;//<STX><length:4--><data><ETX><LRC>
            }

            while (!messageComplete)
            {
                if (!endFlag)
                {
                    // Header-phase reads poll ReadByte without sleeping and without a limit until
                    // the length bytes arrive.
                    if (charCount < minHeaderSize)
                    {
                        if (ReadByte(ref val) > 0)
                        {
                            charCount++;
                            fullHeader = fullHeader + Convert.ToChar(val).ToString();
                            if (val == 0x03)//ETX inside the header: short reply without length
                            {
                                messageComplete = true;

                                SendACK(9);

                                // A short S02 reply is ACKed but not stored.
                                if (header != "S02")
                                {

                                    if (header == "C31" || header == "C33" || header == "C34" || header == "C36")
                                    {
                                        mglobals.msgBufferPrivateEMV = StrToBA(fullHeader);
                                        mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;

                                        msgBufferPublic = StrToBA(fullHeader.Substring(0, 5));
                                        mglobals.bufferCountPublic = msgBufferPublic.Length;
                                    }
                                    else
                                    {
                                        if (mglobals.SwipeTapManualSent)
                                        {
                                            mglobals.SwipeTapManualSent = false;
                                            mglobals.msgBufferPrivateEMV = StrToBA(fullHeader);
                                            mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;
                                        }
                                        else
                                        {
                                            msgBufferPublic = StrToBA(fullHeader);
                                            mglobals.bufferCountPublic = msgBufferPublic.Length;
                                        }

                                    }

                                }

                            }

                        }
                    }
                    else
                    {

                        if (header == "S02")
                        {
                            // For S02 the length is four decimal digits after the fourth
                            // character: "S02X0178" gives 178, so 178 + 9 + 2 = 189 characters in
                            // all. Text that is not all digits gives 0, and then only the 2
                            // trailing characters are read.
                            if (!int.TryParse(fullHeader.Substring(4, 4), NumberStyles.None, CultureInfo.InvariantCulture, out dataLen))
                            {
                                dataLen = 0;
                            }
                        }
                        else
                        {
                            // For C3x, the characters at positions 5 and 6 are a big-endian 16-bit
                            // length: 0x01 and 0x10 give 272, read to 272 + 8 + 2 = 282
                            // characters.
                            dataLen = Convert.ToByte(Convert.ToChar(fullHeader.Substring(5, 1))) * 256;
                            dataLen = dataLen + Convert.ToByte(Convert.ToChar(fullHeader.Substring(6, 1)));
                        }
                        endFlag = true;
                    }
                }

                if (endFlag)
                {
                    int wcount = 0;
                    // wcount resets on each byte, so the read stops after about 31 empty polls of
                    // 100 ms in a row. The frame is then ACKed and stored even if it is shorter
                    // than its length.
                    while (charCount < dataLen + minHeaderSize + 2)
                    {
                        if (ReadByte(ref val) > 0)
                        {
                            charCount++;
                            fullHeader = fullHeader + Convert.ToChar(val).ToString();
                            wcount = 0;
                        }
                        else
                        {
                            //wait for more chars
                            if (wcount++ > 30)
                                break;
                            Thread.Sleep(100);
                        }
                    }
                    messageComplete = true;

                    SendACK(9);

                    if (header == "S02")
                    {

                        // Every S02 frame is appended with its header included, and
                        // bufferCountPublicSig tracks the running length.
                        sigStr += fullHeader;

                        mglobals.bufferCountPublicSig = sigStr.Length;

                        // An S02N frame closes the set: all accumulated text goes to
                        // msgBufferPublic as ASCII, and sigStr is cleared for the next signature.
                        if (fullHeader.Substring(0, 4) == "S02N")//S02X0178XL2001000000LO~...END
                        {
                            msgBufferPublic = System.Text.ASCIIEncoding.ASCII.GetBytes(sigStr);
                            mglobals.bufferCountPublic = mglobals.bufferCountPublicSig;
                            sigStr = null;
                        }

                        //Send for satellite screen status.
                        if (x.mbase._formAgentEventHandler != null)
                        {
                            // Each S02 frame is forwarded to the form agent handler, not only the
                            // last one.
                            x.mbase._formAgentEventHandler(StrToBA(fullHeader));
                        }

                    }

                    else if (header == "C31" || header == "C33" || header == "C34" || header == "C36")
                    {
                        mglobals.msgBufferPrivateEMV = StrToBA(fullHeader);
                        mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;

                        // The public buffer gets the first five characters, the header plus the
                        // two length characters, while the full frame goes to EMV.
                        msgBufferPublic = StrToBA(fullHeader.Substring(0, 5));
                        mglobals.bufferCountPublic = msgBufferPublic.Length;
                    }
                    else
                    {
                        if (mglobals.SwipeTapManualSent)
                        {
                            mglobals.SwipeTapManualSent = false;
                            mglobals.msgBufferPrivateEMV = StrToBA(fullHeader);
                            mglobals.bufferCountPrivateEMV = mglobals.msgBufferPrivateEMV.Length;
                        }
                        else
                        {
                            msgBufferPublic = StrToBA(fullHeader);
                            mglobals.bufferCountPublic = msgBufferPublic.Length;
                        }
         
                    }
                }
            }//while loop
        }

        /// <summary>
        /// Translates tokens by default; the two-argument form with false converts characters to
        /// bytes as they are.
        /// </summary>
        public byte[] StrToBA(string strCommand)
        {
            return StrToBA(strCommand, true);
        }
        /// <summary>
        /// Converts a string to one byte per character. With bolTranslate, each "&lt;XX&gt;" token
        /// with two uppercase hex digits becomes that code, "&lt;name&gt;" tokens from
        /// mastrSpecialChars2 become 0 to 31, and "&lt;DEL&gt;" becomes 127, so
        /// "&lt;02&gt;AB&lt;ETX&gt;" gives 02 41 42 03. Lowercase hex such as "&lt;0a&gt;" stays as
        /// text, and with bBackSlash set the hex form is "&lt;\XX&gt;". An empty string gives an
        /// empty array.
        /// </summary>
        public byte[] StrToBA(string strCommand, bool bolTranslate)
        {
            byte[] ret = null;
            int i = 0;
            int nLen;

            if (bolTranslate)
            {
                //'Replace any special characters...
                for (i = 0; i <= 255; i++)
                {
                    string strTmp = i.ToString("X2");
                    if (bBackSlash)
                        strCommand = strCommand.Replace("<\\" + strTmp + ">", Convert.ToChar(i).ToString());
                    else
                        strCommand = strCommand.Replace("<" + strTmp + ">", Convert.ToChar(i).ToString());
                }
                for (i = 0; i <= 31; i++)
                {
                    //'deal with the control chars...
                    strCommand = strCommand.Replace("<" + mastrSpecialChars2[i] + ">", Convert.ToChar(i).ToString());
                }
                //'deal with the 127 char...
                strCommand = strCommand.Replace("<DEL>", Convert.ToChar(127).ToString());
            }
            //'convert to byte array...
            nLen = strCommand.Length;
            Array.Resize(ref ret, nLen);

            for (i = 0; i < nLen; i++)
            {
                // The cast keeps only the low byte of a character above 255.
                ret[i] = (byte)strCommand[i];
            }
            return ret;
        }
        /// <summary>
        /// XORs every byte after the first, so STX is left out and ETX is included: 02 31 03 gives
        /// 31 ^ 03 = 32.
        /// </summary>
        private byte ComputeLRCSend(byte[] b)
        {
            int ii;
            byte rValue;
            int n;

            rValue = 0;
            n = b.Length;

            for (ii = 1; ii < n; ii++)
            {
                rValue = Convert.ToByte(rValue ^ b[ii]);
            }

            return rValue;
        }
        /// <summary>
        /// Returns the frame as text when the XOR of all its bytes is zero; otherwise it returns
        /// the enum name "MESSAGE_FAILURE" as a string in place of frame text.
        /// </summary>
        private string ParseMessageBufferASCII(byte[] b)
        {
            if (ComputeLRCReceived(b))
            {
                return BAtoStr(b);
            }
            return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE.ToString();
        }

        /// <summary>
        /// Prepends a two-byte big-endian length, so a 300-byte message gets 0x01 0x2C (1 and 44).
        /// For 255 bytes or fewer the first byte is 0 and the second is the length. A message of
        /// 65536 bytes or more makes Convert.ToByte throw OverflowException.
        /// </summary>
        private byte[] PrefixBytes(byte[] msg)
        {
            //msg length   
            int mlen = msg.Length;
            int len1 = 0;
            int len0 = mlen;
            if (mlen > 255)
            {
                len1 = Convert.ToInt32(mlen / 256);
                len0 = mlen % 256;

            }
            //byte array for lenghts
            byte[] hbytes = new byte[mlen + 2];//len1+len0
            hbytes[0] = Convert.ToByte(len1);
            hbytes[1] = Convert.ToByte(len0);

            for (int i = 2; i < mlen + 2; i++)
            {
                hbytes[i] = msg[i - 2];
            }
            return hbytes;

        }

        /// <summary>
        /// True when XORing every byte, the first included, gives zero; null gives false and an
        /// empty array gives true.
        /// </summary>
        private bool ComputeLRCReceived(byte[] buf)
        {
            int cnt;
            int ii;
            byte LRC;

            if (buf == null)
            {
                return false;
            }

            cnt = buf.Length;
            LRC = 0;

            for (ii = 0; ii < cnt; ii++)
            {
                LRC = Convert.ToByte(LRC ^ buf[ii]);
            }

            if (LRC == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region " Internal Subroutines "

        /// <summary>
        /// Maps each byte to the character with the same code, the reverse of StrToBA without
        /// translation; null gives an empty string.
        /// </summary>
        internal string BAtoStr(byte[] messageBytes)
        {
            int messageLen;
            string message;
            int ii;

            if (messageBytes == null)
            {
                return string.Empty;
            }

            messageLen = messageBytes.Length;
            message = string.Empty;

            for (ii = 0; ii <= messageLen - 1; ii++)
            {
                message += Convert.ToChar(messageBytes[ii]).ToString();
            }

            return message;
        }

        /// <summary>
        /// Writes each byte as an uppercase "&lt;XX&gt;" token, so 02 41 gives
        /// "&lt;02&gt;&lt;41&gt;", the form StrToBA turns back into bytes.
        /// </summary>
        internal string BAtoHexStr(byte[] messageBytes)
        {
            int messageLen;
            string message;
            int ii;

            if (messageBytes == null)
            {
                return string.Empty;
            }

            messageLen = messageBytes.Length;
            message = string.Empty;

            for (ii = 0; ii <= messageLen - 1; ii++)
            {
                message = message + "<" + messageBytes[ii].ToString("X2") + ">";
            }

            return message;
        }

        #endregion

    }
}
