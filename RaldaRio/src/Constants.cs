/*
 * Holds shared fixed values: accepted device version strings, control characters and their hex
 * forms, and negative message and parameter IDs cast into the RBA_SDK enum types. It also holds
 * step-letter lists, delay and retry counts, and three prebuilt TerminalCapabilities profiles.
 * Every member is const or static readonly, so the values are fixed for the life of the process.
 */
using System.Globalization;
using RBA_SDK;

namespace RaldaRio
{
    public static class Constants
    {
        // Supported versions of the Ingenico RBA
        public static readonly string[] SupportedRBAVersion = {
            "22.02",
            "23.0O",
            "23.2S",  // iPP750 / iWL221 / iWL225 / iSC250 / iSK280 / iUP250
            "23.0o",  // iSC480 / iSK480 / iPP480
            "23.2e"   // AP30 / SENTRY
        };

        // Encryption related
        public const string TDES_ENCRYPTION = "TDES";
        public const string TDES_ENCRYPTION_VALUE = "11";

        // EMV Related
        public const string NON_EMV_COMPLIANT_TAGS_TAGID = "DF7F";
        /// <summary>
        /// ASCII control characters 0x02, 0x03, 0x1B, 0x1D and 0x1C; the *_STRING fields below wrap
        /// four of them as one-character strings, and ESC has no string form.
        /// </summary>
        public const char STX = (char)0x02;
        public const char ETX = (char)0x03;
        public const char ESC = (char)0x1B;
        public const char GS = (char)0x1D;
        public const char FS = (char)0x1C;
        public static readonly string STX_STRING = new string(Constants.STX, 1);
        public static readonly string ETX_STRING = new string(Constants.ETX, 1);
        public static readonly string GS_STRING = new string(Constants.GS, 1);
        public static readonly string FS_STRING = new string(Constants.FS, 1);
        public const byte EQUALS = (byte)0x3D;
        public const byte PIPE = (byte)0x7C;
        /// <summary>
        /// X2 with the invariant culture gives two uppercase hex digits, so EQUALS_HEXSTRING is
        /// "3D" and PIPE_HEXSTRING is "7C" under any locale.
        /// </summary>
        public static readonly string EQUALS_HEXSTRING = EQUALS.ToString("X2", CultureInfo.InvariantCulture);
        public static readonly string PIPE_HEXSTRING = PIPE.ToString("X2", CultureInfo.InvariantCulture);

        // SCID Message IDs
        public const MESSAGE_ID DeviceKeyData = (MESSAGE_ID)(-1);
        /// <summary>
        /// Each ID is a distinct negative value cast into an SDK enum type. ServiceResultData is
        /// cast to PARAMETER_ID rather than MESSAGE_ID.
        /// </summary>
        public const MESSAGE_ID ServiceCode = (MESSAGE_ID)(-2);
        public const MESSAGE_ID MSRPrimaryAccountNumber = (MESSAGE_ID)(-3);
        public const MESSAGE_ID MSRCashbackAmount = (MESSAGE_ID)(-4);
        public const MESSAGE_ID MSRPaymentType = (MESSAGE_ID)(-5);
        public const MESSAGE_ID SignatureData = (MESSAGE_ID)(-6);
        public const MESSAGE_ID CLESSMagstripeAID = (MESSAGE_ID)(-7);
        public const MESSAGE_ID CLESSMagstripeDeviceType = (MESSAGE_ID)(-8);
        public const MESSAGE_ID ServiceRequest = (MESSAGE_ID)(-10);
        public const MESSAGE_ID GetSurchargeSvcResult = (MESSAGE_ID)(-11);
        public const MESSAGE_ID IsHealthCardSvcResult = (MESSAGE_ID)(-12);
        public const MESSAGE_ID MSRAuthorizationSvcResult = (MESSAGE_ID)(-13);
        public const MESSAGE_ID EMVAuthorizationSvcResult = (MESSAGE_ID)(-14);
        public const MESSAGE_ID EMVReverseAuthorizationSvcResult = (MESSAGE_ID)(-15);
        public const MESSAGE_ID EMVOfflineChipDeclinedSvcResult = (MESSAGE_ID)(-16);
        public const MESSAGE_ID EMVCompletionTagsSvcResult = (MESSAGE_ID)(-17);
        public const MESSAGE_ID SignatureUploadSvcResult = (MESSAGE_ID)(-18);
        public const MESSAGE_ID LogMessage = (MESSAGE_ID)(-98);
        public const MESSAGE_ID ExceptionThrown = (MESSAGE_ID)(-99);
        public const PARAMETER_ID ServiceResultData = (PARAMETER_ID)(-100);

        // EMV Related
        public const string EMVClessFileName = @"\HOST\EMVCLESS.XML";
        /// <summary>
        /// Each letter stands for one step; both suspend lists use letters found in EMVStepList: H
        /// alone, and H plus U.
        /// </summary>
        public const string EMVStepList = "ABCDEFGHIJKLMNOPQRSU";
        public const string EMVSuspendList = "H";
        public const string QuickChipSuspendList = "HU";
        /// <summary>
        /// The decimal(lo, mid, hi, isNegative, scale) constructor with 100 and scale 2 gives 1.00.
        /// </summary>
        public static readonly decimal QuickChipPlaceholderAmount = new decimal(100, 0, 0, false, 2);

        // Delays
        public const int MessageScreenDelay = 3000;
        public const int MessageScreenDelayShort = 1500;
        public const int UpdateFormDelay = 1500;
        public const int InterCommandDelay = 500;
        public const int PollingDelay = 100;

        // EMV
        public const int EMVMaxBadReadCount = 3;
        /// <summary>
        /// The contact and contactless bad-read limits and the bad-PIN limit all equal 3 but are
        /// separate constants, so each can change alone.
        /// </summary>
        public const int CLESSMaxBadReadCount = 3;
        public const int EMVMaxBadPINCount = 3;

        // Terminal Capabilities
        public static readonly TerminalCapabilities TerminalCapabilities = new TerminalCapabilities(
            new TerminalCapabilities.CardDataInput[] {
                TerminalCapabilities.CardDataInput.ManualKeyEntry,
                TerminalCapabilities.CardDataInput.MagneticStripe,
                TerminalCapabilities.CardDataInput.ICWithContacts
            },
            new TerminalCapabilities.CVMCapability[] {
                TerminalCapabilities.CVMCapability.OfflinePlaintextPIN,
                TerminalCapabilities.CVMCapability.OnlineEncipheredPIN,
                TerminalCapabilities.CVMCapability.Signature,
                TerminalCapabilities.CVMCapability.OfflineEncipheredPIN,
                TerminalCapabilities.CVMCapability.NoCVM
            },
            new TerminalCapabilities.SecurityCapability[] {
                TerminalCapabilities.SecurityCapability.SDA,
                TerminalCapabilities.SecurityCapability.DDA,
                TerminalCapabilities.SecurityCapability.CDA
            }
        );

        /// <summary>
        /// Built through the enum-array constructor, so ToString gives the hex bytes: the attended
        /// profile above yields "E0F8C8", and this one drops manual entry and signature to give
        /// "60D8C8".
        /// </summary>
        public static readonly TerminalCapabilities TerminalCapabilitiesUnattended = new TerminalCapabilities(
            new TerminalCapabilities.CardDataInput[] {
                TerminalCapabilities.CardDataInput.MagneticStripe,
                TerminalCapabilities.CardDataInput.ICWithContacts
            },
            new TerminalCapabilities.CVMCapability[] {
                TerminalCapabilities.CVMCapability.OfflinePlaintextPIN,
                TerminalCapabilities.CVMCapability.OnlineEncipheredPIN,
                TerminalCapabilities.CVMCapability.OfflineEncipheredPIN,
                TerminalCapabilities.CVMCapability.NoCVM
            },
            new TerminalCapabilities.SecurityCapability[] {
                TerminalCapabilities.SecurityCapability.SDA,
                TerminalCapabilities.SecurityCapability.DDA,
                TerminalCapabilities.SecurityCapability.CDA
            }
        );

        /// <summary>
        /// Same card input and security as the attended profile but only the NoCVM method, so
        /// ToString gives "E008C8". An RFU member in any of these arrays would throw from the
        /// constructor during static initialization, surfacing as a TypeInitializationException.
        /// </summary>
        public static readonly TerminalCapabilities TerminalCapabilitiesNOCVM = new TerminalCapabilities(
            new TerminalCapabilities.CardDataInput[] {
                TerminalCapabilities.CardDataInput.ManualKeyEntry,
                TerminalCapabilities.CardDataInput.MagneticStripe,
                TerminalCapabilities.CardDataInput.ICWithContacts
            },
            new TerminalCapabilities.CVMCapability[] {
                TerminalCapabilities.CVMCapability.NoCVM
            },
            new TerminalCapabilities.SecurityCapability[] {
                TerminalCapabilities.SecurityCapability.SDA,
                TerminalCapabilities.SecurityCapability.DDA,
                TerminalCapabilities.SecurityCapability.CDA
            }
        );
    }
}
