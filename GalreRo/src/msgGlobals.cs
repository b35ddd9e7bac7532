/*
 * Holds the shared state and protocol vocabulary for one PIN pad control. The instance fields
 * track message buffer counts, collected EMV tags, how the card was entered and the response
 * values read back. The internal constants give ASCII control bytes and the string codes of
 * commands, responses, status reasons, form control types and track requests. The class has no
 * methods, so every change to its fields comes from other code that can reach internal members.
 * Several constants share one string value, so a comparison against one also matches the other.
 */
using System;

namespace GalreRo
{
    /// <summary>
    /// Class containing provate initializations for this PINPad control
    /// </summary>
    public class msgGlobals
    {
        /// <summary>
        /// Being instance fields, these five counters are separate for each msgGlobals object and
        /// begin again at 0 whenever a new one is created.
        /// </summary>
        internal int bufferCountPrivateCard = 0;  //bufferCountPrivateCard Must be initialized to 0
        internal int bufferCountPrivatePIN = 0;   //bufferCountPrivatePIN Must be initialized to 0
        internal int bufferCountPublic = 0;   //bufferCountPublic Must be initialized to 0
        internal int bufferCountPrivateEMV = 0;   //bufferCountPrivateEMV Must be initialized to 0
        internal int bufferCountPublicSig = 0;   //bufferCountPublicSig Must be initialized to 0

        /// <summary>
        /// Stays null until assigned, so any read before an EMV buffer is stored must expect null.
        /// </summary>
        internal byte[] msgBufferPrivateEMV;
        /// <summary>
        /// Starts at 0 and is a separate value from the fixed length of EMVTagArray; nothing in
        /// this class keeps the two in step.
        /// </summary>
        internal int EMVTagArrayLength = 0;

        /// <summary>
        /// These four entry flags and SwipeTapManualSent all default to false, and the class does
        /// nothing to keep only one of them set at a time.
        /// </summary>
        internal bool MSDcard = false;
        internal bool SwipeTapcard = false;
        internal bool SwipeManualcard = false;
        internal bool Contactcard = false;

        internal bool SwipeTapManualSent = false;

        /// <summary>
        /// SignatureFlag, LanguageCode and the EMV result strings below have no initializer and so
        /// are null, unlike posEntryMode and the C30, C34 and C25 fields, which begin as
        /// String.Empty.
        /// </summary>
        internal string SignatureFlag;

        internal string LanguageCode;

        internal string TVR;
        internal string TSI;
        internal string CryptoInfo;
        internal string ResponseCode;
        internal string ApplicationCrypto;
        internal string ATC;
        internal string KSN;
        internal string PINBlock;
        internal string ObjRequirements;
        internal string PINStatus;

        /// <summary>
        /// Because TagArray is a struct, reading an element of EMVTagArray into a local gives a
        /// copy, so field writes only stick when made through the array index, as in
        /// EMVTagArray[i].TAGID. TagValues and TagValue let one tag carry its value both as bytes
        /// and as text.
        /// </summary>
        internal struct TagArray
        {
            internal string TAGID;
            internal Byte[] TagValues;
            internal string TagValue;
        };
        /// <summary>
        /// Allocated with 200 slots per instance, each starting with null TAGID, TagValues and
        /// TagValue; index 200 or higher throws IndexOutOfRangeException rather than growing the
        /// array.
        /// </summary>
        internal TagArray[] EMVTagArray = new TagArray[200];
        internal string posEntryMode = String.Empty;

        /// <summary>
        /// As a const, DEBUG is substituted at compile time, so checks on it cost nothing at run
        /// time and changing it needs a rebuild.
        /// </summary>
        internal const bool DEBUG = true;

        internal const string COMMAND_OPTION_HEADER = "C1h";

        #region INTERNAL COMMANDS
        /// <summary>
        /// Names follow the ASCII table, except that 0x1a is called SB here rather than SUB.
        /// </summary>
        internal const byte NUL = 0x00;        // ASCII standard control codes
        internal const byte SOH = 0x01;
        internal const byte STX = 0x02;
        internal const byte ETX = 0x03;
        internal const byte EOT = 0x04;
        internal const byte ENQ = 0x05;
        internal const byte ACK = 0x06;
        internal const byte BEL = 0x07;
        internal const byte BS = 0x08;
        internal const byte HT = 0x09;
        internal const byte LF = 0x0a;
        internal const byte VT = 0x0b;
        internal const byte FF = 0x0c;
        internal const byte CR = 0x0d;
        internal const byte SO = 0x0e;
        internal const byte SI = 0x0f;
        internal const byte DLE = 0x10;
        internal const byte DC1 = 0x11;
        internal const byte DC2 = 0x12;
        internal const byte DC3 = 0x13;
        internal const byte DC4 = 0x14;
        internal const byte NAK = 0x15;
        internal const byte SYN = 0x16;
        internal const byte ETB = 0x17;
        internal const byte CAN = 0x18;
        internal const byte EM = 0x19;
        internal const byte SB = 0x1a;
        internal const byte ESC = 0x1b;
        internal const byte FS = 0x1c;
        internal const byte GS = 0x1d;
        internal const byte RS = 0x1e;
        internal const byte US = 0x1f;
        internal const byte DEL = 0x7f;           // End of ASCII Standard Control Codes
        #region NFC commands
        /// <summary>
        /// Same text as EMV_STM_SUCCESS and EMV_SM_SUCCESS, including the trailing semicolon.
        /// </summary>
        internal const string CONTACTLESS_MSR = "00;";
        #endregion

        #region READ PIN/CARD COMMANDS
        /// <summary>
        /// Each response prefix is three characters, and the trailing dot or digit is part of the
        /// value.
        /// </summary>
        internal const string PIN_DATA_MSG_RESPONSE = "73.";
        internal const string EXTENDED_PIN_DATA_MSG_RESPONSE = "71.";
        internal const string EXTENDED_PIN_DATA_MSG_RESPONSE2 = "710";
        internal const string EXTENDED_PIN_DATA_MSG_RESPONSE3 = "711";
        internal const string CARD_DATA_MSG_RESPONSE = "81.";
        #endregion

        #region EMV COMMANDS
        internal const string EMV_C31_MSG_COMMAND = "C31";
        internal const string EMV_C33_MSG_COMMAND = "C33";
        internal const string EMV_C34_MSG_COMMAND = "C34";

        internal const string EMV_C36_MSG_COMMAND = "C36";

        /// <summary>
        /// Same values as SIGNATURE_DATA and SIGNATURE_PACKET further down.
        /// </summary>
        internal const string SIG_GETSIG_DATA_RESPONSE = "S01";
        internal const string SIG_GETSIG_PACKET_RESPONSE = "S02";

        #endregion

        internal const string CLEAR_SCREEN_MSG_RESPONSE = "XCL";
        internal const string INIT_FORM_RESPONSE = "XIF";
        internal const string SHOW_FORM_RESPONSE = "XSF";
        internal const string RX_EVENT_RESPONSE = "XEV";
        internal const string MANUAL_CARD_RESPONSE = "XGC";       
        internal const string DISPLAY_TEXT_RESPONSE = "XDT";
        internal const string DATA_RECORD_RESPONSE = "XDA";
        internal const string PDOL_PROCESSING_RESPONSE = "U00"; 
        internal const string EMV_C30_MSG_COMMAND = "C30";
        internal const string EMV_C32_MSG_COMMAND = "C32";
        internal const string EMV_C35_MSG_COMMAND = "C35";

        /// <summary>
        /// Same string as TRANSACTION_RESET.
        /// </summary>
        internal const string EMV_ABORT_MSG_COMMAND = "S0020";
        internal const string EMV_REMOVE_CARD_MSG_COMMAND = "I02";

        #region Status Reason Codes

        /// <summary>
        /// The STM and SM groups reuse the codes 00 to 03, so a reply string alone does not tell
        /// the two groups apart; among those four, only the success code carries a semicolon.
        /// </summary>
        internal const string EMV_STM_SUCCESS = "00;";
        internal const string EMV_STM_UNSUCCESSFUL = "01";
        internal const string EMV_STM_TIMEOUT = "02";
        internal const string EMV_STM_CANCEL = "03";
        internal const string EMV_STM_NO_READER = "90";
        /// <summary>
        /// EMV_STM__SWIPED is the two characters 0; and EMV_STM_TAPED a single 1, both shorter than
        /// the other codes here.
        /// </summary>
        internal const string EMV_STM__SWIPED = "0;";
        internal const string EMV_STM_TAPED = "1";

        internal const string EMV_SM_SUCCESS = "00;";
        internal const string EMV_SM_UNSUCCESSFUL = "01";
        internal const string EMV_SM_TIMEOUT = "02";
        internal const string EMV_SM_CANCEL = "03";
        internal const string EMV_SM_CORR = "04";



        #endregion

        internal const string INITIALIZE_FORM = "XIFM";
        internal const string SHOW_FORM = "XSFM";
        internal const string RESET = "72";
        internal const string LCD_CLEAR_SCREEN = "XCLS";
        internal const string GET_SIGNATURE = "S00";
        internal const string SET_PROPERTY_VALUE = "XSPV";
        internal const string IS_FORM_LOADED = "XIFL";
        internal const string WHAT_FORM_LOADED = "XGLF";
        internal const string RESTART = "XRST";
        internal const string CONTROL_LED = "XLED";
        internal const string SET_VOLUME = "XSETVOL";
        internal const string GET_VOLUME = "XGETVOL";
        /// <summary>
        /// Holds the literal characters &lt;FS&gt; as text, not the FS byte 0x1c defined above.
        /// </summary>
        internal const string VERIFY_XPI_95 = "S95<FS>01";
        internal const string VERIFY_XPI_97 = "S97";
        internal const string DOWNLOAD_FILE = "XDLD";
        internal const string SOUND_BELL = "XBEL";
        internal const string TRANSACTION_RESET = "S0020";
        /// <summary>
        /// Control type codes are strings of one or two digits, so they compare as text; for
        /// example, 14 and 014 do not match.
        /// </summary>
        internal const string CONTROL_TYPE_KEYPAD = "0";
        internal const string CONTROL_TYPE_BUTTON = "2";
        internal const string CONTROL_TYPE_IMAGE = "3";
        internal const string CONTROL_TYPE_CHECKBOX = "6";
        internal const string CONTROL_TYPE_LISTBOX = "7";
        internal const string CONTROL_TYPE_ANNIMATION = "8";
        internal const string CONTROL_TYPE_RADIOBUTTON = "14";
        internal const string CONTROL_TYPE_VIDEO = "17";
        internal const string CONTROL_TYPE_SMARTCARD = "50";
        internal const string CONTROL_TYPE_NFC = "60";
        internal const string CONTROL_TYPE_WIC = "70";

        #region PROPERTY VALUES
        /// <summary>
        /// Both values keep their h suffixes as literal characters in the string.
        /// </summary>
        internal const string ENGLISH = "31h";
        internal const string USD = "08h40h";
        #endregion

        internal const string TRACK_1 = "Q11";
        internal const string TRACK_2 = "Q12";
        internal const string TRACK_1_TRACK_2 = "Q13";
        internal const string TRACK_1_TRACK_2_TRACK_3 = "Q14";
        internal const string TRACK_1_TRACK_3 = "Q15";
        internal const string TRACK_2_TRACK_3 = "Q16";
        internal const string REQUEST_PIN_DATA = "Z60.";

        internal const string SIGNATURE_DATA = "S01";
        internal const string SIGNATURE_PACKET = "S02";
        internal const string SIGNATURE_FORMAT = "S03";
        internal const string SIGNATURE_LOCATION = "S04";

        /// <summary>
        /// Instance strings rather than consts, so each object can change its own entry-mode codes;
        /// posEntryMode is a separate field and starts empty.
        /// </summary>
        internal string contactlessMSDMode = "91";
        internal string contactlessMode = "07";
        internal string contactMode = "05";
        internal string swipedMode = "02";
        internal string manualMode = "01";

        /// <summary>
        /// These start as String.Empty rather than null, so length checks or comparisons on them
        /// work before any value is set.
        /// </summary>
        internal string C30FallbackType = string.Empty;
        internal string C30FallbackTypeReason = string.Empty;

        internal string C34TagsList = string.Empty;
        internal string C25ScriptList = string.Empty;
        internal string C25Type = string.Empty;
        #endregion
    }
}
