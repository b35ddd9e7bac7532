using IDTechSDK;
using System;
using System.Collections.Generic;

namespace Augusta {
    /// <summary>
    /// Configuration data for the TaldeTo and different EMV AIDs.
    /// </summary>
    public sealed class Configurations {
        private Configurations() {}

        // https://www.paypalobjects.com/webstatic/en_US/developer/docs/pdf/pp_hc_emv_transaction_processing_201609.pdf PayPal back end
        // https://stripe.com/docs/terminal/checkout/receipts
        // https://github.com/stripe/stripe-terminal-ios/blob/master/DeveloperDocNotes.md

        private static void unsafeBase16Decode(string src, int srcPos, byte[] dst, int dstPos) {
            // Decodes from srcPos to the end of src, two hex digits per byte, so the source must
            // have an even number of characters. With an odd count, the last Substring(srcIndex +
            // 1, 1) reads past the end and throws ArgumentOutOfRangeException. A non-hex character
            // throws FormatException from Convert.ToInt32.
            int srcEnd = src.Length;

            // dst is not checked against the input length. The caller must size it so dstPos +
            // (src.Length - srcPos) / 2 fits, or the write throws IndexOutOfRangeException partway
            // through, with the earlier bytes already written.
            var dstIndex = dstPos;
            for (var srcIndex = srcPos; srcIndex < srcEnd; srcIndex += 2) {
                // The high digit is shifted left by four and ORed with the low digit. For example,
                // "9F" gives 9 << 4 | 15 = 0x9F. The result is at most 0xFF, so Convert.ToByte
                // cannot overflow here.
                dst[dstIndex] = Convert.ToByte(Convert.ToInt32(src.Substring(srcIndex, 1), 16) << 4 | Convert.ToInt32(src.Substring(srcIndex + 1, 1), 16));
                dstIndex += 1;
            }
        }

        /// <summary>
        /// This must stay declared above AUTO_AUTH_TAGS. Static fields initialize in textual order,
        /// and buildAutoAuthTags reads this array while AUTO_AUTH_TAGS is being built. If it came
        /// later, it would still be null at that point.
        /// </summary>
        private static readonly byte[] AUTO_AUTH_HEADER = new byte[] { 0xDF, 0xEE, 0x1A };
        /// <summary>
        /// Builds the auto-auth tag list as header bytes, then a one-byte length, then the raw tag
        /// bytes. For example, "4F9F02" gives DF EE 1A 03 4F 9F 02, which is 3 + 1 + 3 = 7 bytes.
        /// An empty string gives only the header and a zero length. A null string throws
        /// NullReferenceException on s.Length.
        /// </summary>
        private static byte[] buildAutoAuthTags(string s) {
            // Each tag byte needs two hex characters. This check stops the decoder from running
            // off the end of the string.
            if ((s.Length % 2) != 0) {
                throw new ArgumentException("Must be even number length");
            }

            // The length is written as one byte in the short form, where the high bit must be
            // clear. That allows at most 127 bytes (254 hex characters). Longer lists would need a
            // multi-byte length, which this method does not write.
            if ((s.Length / 2) > 127) {
                throw new ArgumentException("Long form tag lengths are unimplmented");
            }
            int tagsLength = s.Length / 2;
            // Total size is the tag bytes plus the header bytes plus one byte for the length.
            int finalLength = tagsLength + AUTO_AUTH_HEADER.Length + 1;
            var tagsBytes = new byte[finalLength];
            Array.Copy(AUTO_AUTH_HEADER, 0, tagsBytes, 0, AUTO_AUTH_HEADER.Length);
            // This equals tagsLength. It is below 128 because of the check above, so the byte cast
            // never truncates.
            tagsBytes[AUTO_AUTH_HEADER.Length] = (byte)(s.Length / 2);
            // Tags start right after the header and the length byte, at offset 4.
            unsafeBase16Decode(s, 0, tagsBytes, AUTO_AUTH_HEADER.Length + 1);
            return tagsBytes;
        }

        /// <summary>
        /// Runs during type initialization. If either argument check throws, the first use of any
        /// Configurations member fails with TypeInitializationException. Tags are concatenated
        /// without separators, so each entry must be a complete tag identifier. The order here is
        /// the order the bytes appear in the result.
        /// </summary>
        public static readonly byte[] AUTO_AUTH_TAGS = buildAutoAuthTags(
            // TaldeTo Mandatory EMV tags
              "4F" // AID - card
            + "50" // Application Label
            + "56" // Track 1 data
            + "57" // Track 2 data
            + "5A" // PAN (Primary Account Number)
            + "82" // Application Interchange Profile
            + "84" // Dedicated File Name
            + "87" // Application Priority
            + "8A" // Authorization Response Code
            + "95" // Terminal Verification Results
            + "9A" // Transaction Date
            + "9B" // Transaction Status Information
            + "9C" // Transaction Type
            + "5F24" // Application Expiration Date
            + "5F2A" // Transaction Currency Code
            + "5F30" // Service Code
            + "5F34" // PAN Sequence Number
            + "9F02" // Amount, Authorized
            + "9F03" // Amount, Other
            + "9F06" // AID - terminal
            + "9F07" // Uses Control
            + "9F08" // Application Version Number
            + "9F09" // ICC - Terminal Application Version Number
            + "9F11" // Issuer Code Table Index
            + "9F0D" // Issuer Action Code - Default
            + "9F0E" // Issuer Action Code - Denial
            + "9F0F" // Issuer Action Code - Online
            + "9F10" // Issue Application Data
            + "9F12" // Application Preferred Name
            + "9F1A" // Terminal Country Code
            + "9F1E" // Interface Device (IFD) Serial Number
            + "9F21" // Transaction Time
            + "9F26" // Application Cryptogram
            + "9F27" // Cryptogram Information Data
            + "9F33" // Terminal Capabilities
            + "9F34" // Cardholder Verification Method (CVM) Results
            + "9F35" // Terminal Type
            + "9F36" // Transaction Count
            + "9F37" // Unpredictable Number
            + "9F39" // POS Entry Mode
            + "9F3C" // Transaction Reference Currency Code
            + "9F40" // Additional Terminal Capabilities
            + "9F41" // Transaction Sequence Number
            + "9F53" // Track 2 Discretionary Data
            + "9F6E" // Form Factor Indicator (FFI)/Form Factor
            + "9F7C" // Customer Exclusive Data (CED)
            // Augusta mandatory
            + "5F20" // Cardholder Name
            + "5F28" // Issuer Country Code
            + "5F2D" // Language Preference
            + "5F56" // Issuer Country Code (alpha3 format)
            + "DFEE23"  // TaldeTo - 0x01 ARQC support
            + "DFEE26" // Cardholder Name in track 1 and track 2 data.  Configuration tag
            + "FFEE01" // Fallback behavior when chip-card inserted and no ARQC performed by the kernel
            );

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/c56t362c.aspx
        /// </summary>
        public static readonly byte[] FACTORY_DEFAULT_TERMINAL_DATA = Common.getByteArray(
            "5F3601" + "02" + // Transaction Currency Exponent (2 -> 0x02, 3 -> 0x03)
            "9F1A02" + "0840" + // Terminal Country Code
            "9F3501" + "21" + // Terminal Type (Offline with online capability, financian institution, operational)
            "9F3303" + "6028C8" + // Terminal Capabilities
            "9F4005" + "F000F0A001" + // Additional Terminal Capabilities
            "9F1E08" + "5465726D696E616C" + // Interface Device (IFD) Serial Number
            "9F1502" + "1234" + // Merchant Category Code
            "9F160F" + "303030303030303030303030303030" + // Merchant ID
            "9F1C08" + "3837363534333231" + // Terminal ID
            "9F4E22" + "31303732312057616C6B65722053742E20437970726573732C204341202C5553412E" + // Merchant name and location
            "DF2601" + "01" + // Enable Debug Mode (Debug -> 0x01, Production -> 0x00)
            "DF1008" + "656E667265737A68" + // What fallback behaviors can be permitted
            "DF1101" + "00" + // Fallback from insert to magstripe (go to magstripe -> 0x00, do not go to magstripe -> 0x02)
            "DF2701" + "00" + // Fallback from tap to insert
            "DFEE1501" + "01" + // Reset Buffer before transaction
            "DFEE1601" + "00" + // Display RKI on screen
            "DFEE1701" + "07" + // Display beeps, PIN, AVS, etc
            "DFEE1801" + "80" +
            "DFEE1E08" + "D0DC20D0C41E1600" + // 5F281E itself: Fields stored only if binary, DOL.  5F2D 5F56
            "DFEE1F01" + "80" + // Signature limit
            "DFEE1B08" + "3030303135313030" + // Max Amount for fallback behavior
            "DFEE2001" + "3C" + // Tip percentage limit
            "DFEE2101" + "0A" + // Batch upload threshold
            "DFEE2203" + "323C3C"); // Max Amount difference from Amount, Authorized and Amount when online

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/c56t362c.aspx
        /// </summary>
        public static readonly Dictionary<string, byte[]> FACTORY_DEFAULT_APPLICATION_DATA = new Dictionary<string, byte[]> {
            {"A0000000031010", Common.getByteArray(
                "9F0106" + "564953413030" + // AID specific Terminal Floor Limit
                "5F5701" + "00" + // Terminal Fallback Indicator = 0 (No Fallback)
                "5F2A02" + "0840" + // Transaction Currency Code: 0x840 -> USD
                "9F0902" + "0096" + // Terminal Application Version Number
                "5F3601" + "02" + // Transaction Currency Exponent (3 -> 0x03)
                "9F1B04" + "00003A98" + // Terminal Floor Limit
                "DF2503" + "9F3704" + // Default DDOL
                "DF2803" + "9F0802" + "DFEE15" + "01" + "01" + "DF1305" + "0000000000" + // CAPK Limit High
                "DF1405" + "0000000000" + // CAPK Limit Low
                "DF1505" + "0000000000" + // Issuer Action Code and Issuer Code Table - Default
                "DF1801" + "00" + // CAPK Threshold percentage
                "DF17" + "04" + "00002710" + // Target Percentage to Use
                "DF1901" + "00" + // AID Domestic Bin
                ""
            )},
            {"A0000000041010", Common.getByteArray(
                "5F5701" + "00" + // Terminal Fallback Indicator = 0 (No Fallback)
                "5F2A02" + "0840" + // Transaction Currency Code: 0x840 -> USD
                "9F0902" + "0002" + // Terminal Application Version Number
                "5F3601" + "02" + // Transaction Currency Exponent (3 -> 0x03)
                "9F1B04" + "00003A98" + // Terminal Floor Limit
                "DF2503" + "9F3704" + // Default DDOL
                "DF2803" + "9F0802" + "DFEE15" + "01" + "01" + "DF1305" + "0000000000" + // CAPK Limit High
                "DF1405" + "0000000000" + // CAPK Limit Low
                "DF1505" + "0000000000" + // Issuer Action Code and Issuer Code Table - Default
                "DF1801" + "00" + // CAPK Threshold percentage
                "DF17" + "04" + "00002710" + // Target Percentage to Use
                "DF1901" + "00" + // AID Domestic Bin
                ""
            )},
            {"A0000000651010", Common.getByteArray(
                "5F5701" + "00" + // Terminal Fallback Indicator = 0 (No Fallback)
                "5F2A02" + "0840" + // Transaction Currency Code: 0x840 -> USD
                "9F0902" + "0200" + // Terminal Application Version Number
                "5F3601" + "02" + // Transaction Currency Exponent (3 -> 0x03)
                "9F1B04" + "00003A98" + // Terminal Floor Limit
                "DF2503" + "9F3704" + // Default DDOL
                "DF2803" + "9F0802" + "DFEE15" + "01" + "01" + "DF1305" + "0000000000" + // CAPK Limit High
                "DF1405" + "0000000000" + // CAPK Limit Low
                "DF1505" + "0000000000" + // Issuer Action Code and Issuer Code Table - Default
                "DF1801" + "00" + // CAPK Threshold percentage
                "DF17" + "04" + "00002710" + // Target Percentage to Use
                "DF1901" + "00" + // AID Domestic Bin
                ""
            )},
            {"A000000025010501", Common.getByteArray(
                "5F5701" + "00" + // Terminal Fallback Indicator = 0 (No Fallback)
                "5F2A02" + "0840" + // Transaction Currency Code: 0x840 -> USD
                "9F0902" + "0001" + // Terminal Application Version Number
                "5F3601" + "02" + // Transaction Currency Exponent (3 -> 0x03)
                "9F1B04" + "00003A98" + // Terminal Floor Limit
                "DF2503" + "9F3704" + // Default DDOL
                "DF2803" + "9F0802" + "DFEE15" + "01" + "01" + "DF1305" + "0000000000" + // CAPK Limit High
                "DF1405" + "0000000000" + // CAPK Limit Low
                "DF1505" + "0000000000" + // Issuer Action Code and Issuer Code Table - Default
                "DF1801" + "00" + // CAPK Threshold percentage
                "DF17" + "04" + "00002710" + // Target Percentage to Use
                "DF1901" + "00" + // AID Domestic Bin
                ""
            )},
            {"A0000001523010", Common.getByteArray(
                "5F5701" + "00" + // Terminal Fallback Indicator = 0 (No Fallback)
                "5F2A02" + "0840" + // Transaction Currency Code: 0x840 -> USD
                "9F0902" + "0001" + // Terminal Application Version Number
                "5F3601" + "02" + // Transaction Currency Exponent (3 -> 0x03)
                "9F1B04" + "00003A98" + // Terminal Floor Limit
                "DF2503" + "9F3704" + // Default DDOL
                "DF2803" + "9F0802" + "DFEE15" + "01" + "01" + "DF1305" + "0000000000" + // CAPK Limit High
                "DF1405" + "0000000000" + // CAPK Limit Low
                "DF1505" + "0000000000" + // Issuer Action Code and Issuer Code Table - Default
                "DF1801" + "00" + // CAPK Threshold percentage
                "DF17" + "04" + "00002710" + // Target Percentage to Use
                "DF1901" + "00" + // AID Domestic Bin
                ""
            )},
        };
        /// <summary>
        /// The values are hex of two ASCII characters. "3030" is the bytes 0x30 0x30, which spell
        /// "00" as noted beside the name. These are strings, not byte arrays, so callers must
        /// decode them before comparing with raw response bytes.
        /// </summary>
        public static readonly String AUTH_CODE_APPROVED /* 00 */ = "3030";
        public static readonly String AUTH_CODE_REFERRAL /* 05 */ = "3035";
        public static readonly String AUTH_CODE_DECLINED /* 01 */ = "3031";

        /// <summary>
        /// Unlike the byte-array tables, this maps a tag to its value as hex strings, with no
        /// length bytes. Any length prefix has to be added by whatever encodes it.
        /// </summary>
        public static readonly Dictionary<string, string> TALDETO_TERMINAL_DATA_2c = new Dictionary<string, string> {
            {"5F2A", "0840"}, // Transaction Currency Code: 0x840 -> USD
            {"5F36", "02"}, // Transaction Currency Exponent (3 -> 0x03)
            {"9F1A", "0840"}, // Terminal Country Code
            {"9F35", "21"}, // Terminal Type (Offline with online capability, financian institution, operational)
            {"9F33", "6028C8"}, // Terminal Capabilities
            {"9F40", "F000F0A001"}, // Additional Terminal Capabilities
            {"9F15", "1234"}, // Merchant Category Code
            {"9F16", "303030303030303030303030303030"}, // Merchant ID
            {"9F1B", "00000000"}, // Terminal Floor Limit
            {"9F1C", "3837363534333231"}, // Terminal ID
            {"9F4E", "31303732312057616C6B65722053742E20437970726573732C204341202C5553412E"}, // Merchant name and location
            {"DF26", "01"}, // Enable Debug Mode (Debug -> 0x01, Production -> 0x00)
            {"DF10", "656E667265737A68"}, // What fallback behaviors can be permitted
            {"DF11", "00"}, // Fallback from insert to magstripe (go to magstripe -> 0x00, do not go to magstripe -> 0x02)
            {"DF27", "00"}, // Fallback from tap to insert
            {"DFEE15", "01"}, // Reset Buffer before transaction
            {"DFEE16", "00"}, // Display RKI on screen
            {"DFEE17", "07"}, // Display beeps, PIN, AVS, etc
            {"DFEE18", "80"},
            {"DFEE1E", "D0DC20D0C41E1600"}, // 5F281E itself: DOL changes, Fields not supported,  Fields always from SRED
            {"DFEE1F", "80"}, // Signature limit
            {"DFEE1B", "3030303135313030"}, // Max Amount for fallback behavior
            {"DFEE20", "3C"}, // Tip percentage limit
            {"DFEE21", "0A"}, // Batch upload threshold
            {"DFEE22", "323C3C"}, // Max Amount difference from Amount, Authorized and Amount when onlin
            {"DFEF52", "03"}, // CAPK management
            {"DFEF5A", "4F5056575A050B8BC73E66287067858E009054F944CC4C975DDB2281CBAF06D50792CC7076BE632BD1880149A53F2124E1747A74D9344FEA55A66D55979003A37D0E64C4182178316C7EBE967672BB79C434417663A5AFB1577FBC365694A73D"}, // Tags to autoauth
            {"DFEF62", "01"} // Let the kernel decide what to do when ARQC added
        };

        /// <summary>
        /// This differs from TALDETO_TERMINAL_DATA_2c in several ways. It sets 9F02, DFEF7D and
        /// DFEF7E. It uses different DFEE17 and DFEE1E values. Its DFEF5A tag list has no 8A entry.
        /// </summary>
        public static readonly Dictionary<string, string> TALDETO_TERMINAL_DATA_5c = new Dictionary<string, string> {
            {"5F2A", "0840"}, // Transaction Currency Code: 0x840 -> USD
            {"5F36", "02"}, // Transaction Currency Exponent (3 -> 0x03)
            {"9F02", "000000000100"},
            {"9F1A", "0840"}, // Terminal Country Code
            {"9F35", "21"}, // Terminal Type (Offline with online capability, financian institution, operational)
            {"9F33", "6028C8"}, // Terminal Capabilities
            {"9F40", "F000F0A001"}, // Additional Terminal Capabilities
            {"9F15", "1234"}, // Merchant Category Code
            {"9F16", "303030303030303030303030303030"}, // Merchant ID
            {"9F1B", "00000000"}, // Terminal Floor Limit
            {"9F1C", "3837363534333231"}, // Terminal ID
            {"9F4E", "31303732312057616C6B65722053742E20437970726573732C204341202C5553412E"}, // Merchant name and location
            {"DF26", "01"}, // Enable Debug Mode (Debug -> 0x01, Production -> 0x00)
            {"DF10", "656E667265737A68"}, // What fallback behaviors can be permitted
            {"DF11", "00"}, // Fallback from insert to magstripe (go to magstripe -> 0x00, do not go to magstripe -> 0x02)
            {"DF27", "00"}, // Fallback from tap to insert
            {"DFEE15", "01"}, // Reset Buffer before transaction
            {"DFEE16", "00"}, // Display RKI on screen
            {"DFEE17", "05"}, // Display beeps, PIN, AVS, etc
            {"DFEE18", "80"},
            {"DFEE1E", "D08C20D0C41E1400"}, // 5F281E itself: DOL changes, Fields not supported,  Fields always from SRED
            {"DFEE1F", "80"}, // Signature limit
            {"DFEE1B", "3030303135313030"}, // Max Amount for fallback behavior
            {"DFEE20", "3C"}, // Tip percentage limit
            {"DFEE21", "0A"}, // Batch upload threshold
            {"DFEE22", "323C3C"}, // Max Amount difference from Amount, Authorized and Amount when onlin
            {"DFEF52", "03"}, // CAPK management
            {"DFEF62", "01"}, // Let the kernel decide what to do when ARQC added
            {"DFEF7D", "03"},
            {"DFEF7E", "5005FFFFFFFF"}, // Tags to autoauth
            {"DFEF5A", "4F5056575A828487959A9B9C5F245F2A5F305F349F029F039F069F079F089F099F119F0D9F0E9F0F9F109F129F1A9F1E9F219F269F279F339F349F359F369F379F399F3C9F409F419F539F6E9F7C5F205F285F2D5F56DFEE23DFEE26FFEE01"}
        };

        /// <summary>
        /// This matches TALDETO_TERMINAL_DATA_5c and also adds DFED20, DFED21, DFED22 and DFEF65.
        /// Its DFEF5A list ends with those same three DFED tags, so values stored under them here
        /// are also requested back.
        /// </summary>
        public static readonly Dictionary<string, string> TALDETO_TERMINAL_DATA_5c_New = new Dictionary<string, string> {
            {"5F2A", "0840"}, // Transaction Currency Code: 0x840 -> USD
            {"5F36", "02"}, // Transaction Currency Exponent (3 -> 0x03)
            {"9F02", "000000000100"},
            {"9F1A", "0840"}, // Terminal Country Code
            {"9F35", "21"}, // Terminal Type (Offline with online capability, financian institution, operational)
            {"9F33", "6028C8"}, // Terminal Capabilities
            {"9F40", "F000F0A001"}, // Additional Terminal Capabilities
            {"9F15", "1234"}, // Merchant Category Code
            {"9F16", "303030303030303030303030303030"}, // Merchant ID
            {"9F1B", "00000000"}, // Terminal Floor Limit
            {"9F1C", "3837363534333231"}, // Terminal ID
            {"9F4E", "31303732312057616C6B65722053742E20437970726573732C204341202C5553412E"}, // Merchant name and location
            {"DF26", "01"}, // Enable Debug Mode (Debug -> 0x01, Production -> 0x00)
            {"DF10", "656E667265737A68"}, // What fallback behaviors can be permitted
            {"DF11", "00"}, // Fallback from insert to magstripe (go to magstripe -> 0x00, do not go to magstripe -> 0x02)
            {"DF27", "00"}, // Fallback from tap to insert
            {"DFED20", "69647465636874657374313233343536"},
            {"DFED21", "171218"},
            {"DFED22", "313232333435363738397C706F73706F7274616C7C393837363534333231302A"},
            {"DFEE15", "01"}, // Reset Buffer before transaction
            {"DFEE16", "00"}, // Display RKI on screen
            {"DFEE17", "05"}, // Display beeps, PIN, AVS, etc
            {"DFEE18", "80"},
            {"DFEE1E", "D08C20D0C41E1400"}, // 5F281E itself: DOL changes, Fields not supported,  Fields always from SRED
            {"DFEE1F", "80"}, // Signature limit
            {"DFEE1B", "3030303135313030"}, // Max Amount for fallback behavior
            {"DFEE20", "3C"}, // Tip percentage limit
            {"DFEE21", "0A"}, // Batch upload threshold
            {"DFEE22", "323C3C"}, // Max Amount difference from Amount, Authorized and Amount when onlin
            {"DFEF52", "03"}, // CAPK management
            {"DFEF62", "01"}, // Let the kernel decide what to do when ARQC added
            {"DFEF65", "01"}, // 1 offline sale state, 2 offline refund state
            {"DFEF7D", "03"},
            {"DFEF7E", "5005FFFFFFFF"}, // Tags to autoauth
            {"DFEF5A", "4F5056575A828487959A9B9C5F245F2A5F305F349F029F039F069F079F089F099F119F0D9F0E9F0F9F109F129F1A9F1E9F219F269F279F339F349F359F369F379F399F3C9F409F419F539F6E9F7C5F205F285F2D5F56DFEE23DFEE26FFEE01DFED20DFED21DFED22"}
        };

        /// <summary>
        /// The AID strings and data arrays must stay declared above ALL_APPLICATION_DATA and
        /// GLOBAL_APPLICATION_DATA. Static initialization follows textual order, and a null AID
        /// used as a Dictionary key throws ArgumentNullException during type initialization.
        /// </summary>
        private static readonly string VSDC_AID = "A0000000031010";
        /// <summary>
        /// The values are hex strings with no length bytes. Encoding them into the byte form is
        /// done by Common.encodeTags2Byte.
        /// </summary>
        private static readonly byte[] VSDC_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "564953410000" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "584000A800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "584004F800" }, // must match kernels so hat we never successfully offline auth
                { "9F09", "0096" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        /// <summary>
        /// This has the same parameter values as VSDC_DATA and differs only in the AID.
        /// </summary>
        private static readonly string VSEL_AID = "A0000000032010";
        private static readonly byte[] VSEL_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "564953410000" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "584000A800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "584004F800" }, // must match kernels so hat we never successfully offline auth
                { "9F09", "0096" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        private static readonly string MASTERCARD_AID = "A0000000041010";
        private static readonly byte[] MASTERCARD_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "4D6173746572" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "FC50808800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0000000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "FC50808800" }, // must match kernels hat we never successfully offline auth
                { "9F09", "0002" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        private static readonly string DISCOVER_AID = "A0000001523010";
        private static readonly byte[] DISCOVER_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "446973636F76" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "DC00002000" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "FCE09CF800" }, // must match kernels hat we never successfully offline auth
                { "9F09", "0001" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        /// <summary>
        /// This AID is shorter than the other keys here. Whatever looks up these tables must use
        /// exactly this string as the key.
        /// </summary>
        private static readonly string AMEX_AID = "A00000002501";
        private static readonly byte[] AMEX_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "414D45580000" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "DC50FC9800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "DE00FC9800" }, // must match kernels hat we never successfully offline auth
                { "9F09", "0001" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        private static readonly string JCB_AID = "A0000000651010";
        private static readonly byte[] JCB_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "4A4342000000" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "FC6024A800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "FC60ACF800" }, // must match kernels hat we never successfully offline auth
                { "9F09", "0200" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        /// <summary>
        /// The three CUP AIDs share identical data. They appear only in GLOBAL_APPLICATION_DATA,
        /// not in ALL_APPLICATION_DATA.
        /// </summary>
        private static readonly string CUP01_AID = "A000000333010101";
        private static readonly byte[] CUP01_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "564953410000" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "D84000A800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "D84004F800" }, // must match kernels hat we never successfully offline auth
                { "9F09", "0030" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        private static readonly string CUP02_AID = "A000000333010102";
        private static readonly byte[] CUP02_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "564953410000" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "D84000A800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "D84004F800" }, // must match kernels hat we never successfully offline auth
                { "9F09", "0030" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        private static readonly string CUP08_AID = "A000000333010108";
        private static readonly byte[] CUP08_DATA = Common.encodeTags2Byte(
            new Dictionary<string, string> {
                { "9F01", "564953410000" }, // Acquirer Identifier
                { "9F1A", "0840" }, // Terminal Country Code
                { "5F2A", "0840" }, // Transaction Currency Code
                { "5F36", "02" }, // Transaction Currency Exponent (3 -> 0x03)
                { "DF17", "00000000" }, // Delete any chip/fallback TAC not AID specific
                { "DF25", "9F3704" }, // Default - TDOL
                { "DF28", "9F020695055F2A029A039C019F3704" }, // DDOL changed
                { "DF19", "00" }, // CAPK Lifetime in months since download   CAPK_REVOCATION_DATE + CAPK_LIFETIME_MONTHS
                { "DF18", "00" }, // CAPK distribution percentage so that we exercise revocation at this percentage of terminals  MODULO 100 is 0
                { "DF13", "D84000A800" }, // must match kernels so that we never successfully offline auth
                { "DF14", "0010000000" }, // must match kernels so that we never successfully offline auth
                { "DF15", "D84004F800" }, // must match kernels hat we never successfully offline auth
                { "9F09", "0030" }, // App version number
                { "9F1B", "00000000" }, // Floor limit
                { "DFEE15", "01" }, // Reset Buffer before transaction
            }
        );

        /// <summary>
        /// This field is public and not readonly. Any caller can replace or modify the dictionary,
        /// and the change is seen by all later readers. A duplicate AID key in the initializer
        /// throws ArgumentException during type initialization.
        /// </summary>
        public static Dictionary<string, byte[]> ALL_APPLICATION_DATA = new Dictionary<string, byte[]> {
            { VSDC_AID, VSDC_DATA },
            { VSEL_AID, VSEL_DATA },
            { MASTERCARD_AID, MASTERCARD_DATA },
            { AMEX_AID, AMEX_DATA },
            { DISCOVER_AID, DISCOVER_DATA },
            { JCB_AID, JCB_DATA }
        };

        /// <summary>
        /// This is the same set as ALL_APPLICATION_DATA plus the three CUP AIDs. Both dictionaries
        /// share the same byte-array instances, so changing an array through one is visible through
        /// the other.
        /// </summary>
        public static Dictionary<string, byte[]> GLOBAL_APPLICATION_DATA = new Dictionary<string, byte[]> {
            { VSDC_AID, VSDC_DATA },
            { VSEL_AID, VSEL_DATA },
            { MASTERCARD_AID, MASTERCARD_DATA },
            { AMEX_AID, AMEX_DATA },
            { DISCOVER_AID, DISCOVER_DATA },
            { JCB_AID, JCB_DATA },
            { CUP01_AID, CUP01_DATA },
            { CUP02_AID, CUP02_DATA },
            { CUP08_AID, CUP08_DATA },
        };

        /// <summary>
        /// Builds one CA public key record with this fixed layout:
        /// </summary>
        private static byte[] buildCAPK(string aid, string index, string hash, string exponent, string modulus) {
            if ((modulus.Length % 2) != 0) {
                throw new ArgumentException("modulus length must be evenly divisble by 2");
            }
            // This is the modulus byte count. For example, 256 hex characters give 128 bytes, so
            // the record is 34 + 128 = 162 bytes.
            var modBytes = modulus.Length / 2;
            var capkBytes = new byte[34 + modBytes];
            unsafeBase16Decode(aid, 0, capkBytes, 0);
            unsafeBase16Decode(index, 0, capkBytes, 5);
            capkBytes[6] = 0x01; // RSA Checksum Key Algorithm http://www.emvco.com/download_agreement.aspx?id=980
            capkBytes[7] = 0x01; // RSA Public Key Algorithm
            unsafeBase16Decode(hash, 0, capkBytes, 8);
            unsafeBase16Decode(exponent, 0, capkBytes, 28);
            // The length is written low byte first. For example, 128 bytes gives 0x80 at byte 32
            // and 0x00 at byte 33, and 248 bytes gives 0xF8 and 0x00.
            capkBytes[32] = (byte)(modBytes & 0xFF);
            capkBytes[33] = (byte)((modBytes >> 8) & 0xFF);
            // This runs last and fills the record exactly to its end, because the array was sized
            // as 34 + modBytes.
            unsafeBase16Decode(modulus, 0, capkBytes, 34);
            return capkBytes;
        }
        /// <summary>
        /// Each entry is built while the type initializes. A malformed hex string here throws
        /// inside buildCAPK and surfaces as TypeInitializationException on first use of any
        /// Configurations member. The list is public and not readonly, so callers can change it.
        /// </summary>
        public static List<byte[]> TEST_CAPK_LIST = new List<byte[]> {
            // Visa India 0x92
            buildCAPK("A000000003", "92", "429C954A3859CEF91295F663C963E582ED6EB253",
                "00000003",
                 "996AF56F569187D09293C14810450ED8EE3357397B18A2458EFAA92DA3B6DF65" +
                 "14EC060195318FD43BE9B8F0CC669E3F844057CBDDF8BDA191BB64473BC8DC9A" +
                 "730DB8F6B4EDE3924186FFD9B8C7735789C23A36BA0B8AF65372EB57EA5D89E7" +
                 "D14E9C7B6B557460F10885DA16AC923F15AF3758F0F03EBD3C5C2C949CBA306D" +
                 "B44E6A2C076C5F67E281D7EF56785DC4D75945E491F01918800A9E2DC66F6008" +
                 "0566CE0DAF8D17EAD46AD8E30A247C9F"
                 ),

            // Visa 0x94
            buildCAPK("A000000003", "94", "C4A3C43CCF87327D136B804160E47D43B60E6E0F",
                "00000003",
                 "ACD2B12302EE644F3F835ABD1FC7A6F62CCE48FFEC622AA8EF062BEF6FB8BA8B" +
                 "C68BBF6AB5870EED579BC3973E121303D34841A796D6DCBC41DBF9E52C460979" +
                 "5C0CCF7EE86FA1D5CB041071ED2C51D2202F63F1156C58A92D38BC60BDF424E1" +
                 "776E2BC9648078A03B36FB554375FC53D57C73F5160EA59F3AFC5398EC7B6775" +
                 "8D65C9BFF7828B6B82D4BE124A416AB7301914311EA462C19F771F31B3B57336" +
                 "000DFF732D3B83DE07052D730354D297BEC72871DCCF0E193F171ABA27EE464C" +
                 "6A97690943D59BDABB2A27EB71CEEBDAFA1176046478FD62FEC452D5CA393296" +
                 "530AA3F41927ADFE434A2DF2AE3054F8840657A26E0FC617"
                 ),

            // Visa 0x95
            buildCAPK("A000000003", "95", "EE1511CEC71020A9B90443B37B1D5F6E703030F6",
                "00000003",
                 "BE9E1FA5E9A803852999C4AB432DB28600DCD9DAB76DFAAA47355A0FE37B1508" +
                 "AC6BF38860D3C6C2E5B12A3CAAF2A7005A7241EBAA7771112C74CF9A0634652F" +
                 "BCA0E5980C54A64761EA101A114E0F0B5572ADD57D010B7C9C887E104CA4EE12" +
                 "72DA66D997B9A90B5A6D624AB6C57E73C8F919000EB5F684898EF8C3DBEFB330" +
                 "C62660BED88EA78E909AFF05F6DA627B"
                 ),

            // Visa 0x99
            buildCAPK("A000000003", "99", "4ABFFD6B1C51212D05552E431C5B17007D2F5E6D",
                "00000003",
                 "AB79FCC9520896967E776E64444E5DCDD6E13611874F3985722520425295EEA4" +
                 "BD0C2781DE7F31CD3D041F565F747306EED62954B17EDABA3A6C5B85A1DE1BEB" +
                 "9A34141AF38FCF8279C9DEA0D5A6710D08DB4124F041945587E20359BAB47B75" +
                 "75AD94262D4B25F264AF33DEDCF28E09615E937DE32EDC03C54445FE7E382777"
                 ),

            // MasterCard 0xEF
            buildCAPK("A000000004", "EF", "21766EBB0EE122AFB65D7845B73DB46BAB65427A",
                "00000003",
                 "A191CB87473F29349B5D60A88B3EAEE0973AA6F1A082F358D849FDDFF9C091F8" +
                 "99EDA9792CAF09EF28F5D22404B88A2293EEBBC1949C43BEA4D60CFD879A1539" +
                 "544E09E0F09F60F065B2BF2A13ECC705F3D468B9D33AE77AD9D3F19CA40F23DC" +
                 "F5EB7C04DC8F69EBA565B1EBCB4686CD274785530FF6F6E9EE43AA43FDB02CE0" +
                 "0DAEC15C7B8FD6A9B394BABA419D3F6DC85E16569BE8E76989688EFEA2DF22FF" +
                 "7D35C043338DEAA982A02B866DE5328519EBBCD6F03CDD686673847F84DB651A" +
                 "B86C28CF1462562C577B853564A290C8556D818531268D25CC98A4CC6A0BDFFF" +
                 "DA2DCCA3A94C998559E307FDDF915006D9A987B07DDAEB3B"
                 ),

            // MasterCard 0xF1
            buildCAPK("A000000004", "F1", "D8E68DA167AB5A85D8C3D55ECB9B0517A1A5B4BB",
                "00000003",
                 "A0DCF4BDE19C3546B4B6F0414D174DDE294AABBB828C5A834D73AAE27C99B0B0" +
                 "53A90278007239B6459FF0BBCD7B4B9C6C50AC02CE91368DA1BD21AAEADBC653" +
                 "47337D89B68F5C99A09D05BE02DD1F8C5BA20E2F13FB2A27C41D3F85CAD5CF66" +
                 "68E75851EC66EDBF98851FD4E42C44C1D59F5984703B27D5B9F21B8FA0D93279" +
                 "FBBF69E090642909C9EA27F898959541AA6757F5F624104F6E1D3A9532F2A6E5" +
                 "1515AEAD1B43B3D7835088A2FAFA7BE7"
                 ),

            // MasterCard 0xFA
            buildCAPK("A000000004", "FA", "5BED4068D96EA16D2D77E03D6036FC7A160EA99C",
                "00000003",
                 "A90FCD55AA2D5D9963E35ED0F440177699832F49C6BAB15CDAE5794BE93F934D" +
                 "4462D5D12762E48C38BA83D8445DEAA74195A301A102B2F114EADA0D180EE5E7" +
                 "A5C73E0C4E11F67A43DDAB5D55683B1474CC0627F44B8D3088A492FFAADAD4F4" +
                 "2422D0E7013536C3C49AD3D0FAE96459B0F6B1B6056538A3D6D44640F94467B1" +
                 "08867DEC40FAAECD740C00E2B7A8852D"
                 ),

            // AmEx c8
            buildCAPK("A000000025", "C8", "33BD7A059FAB094939B90A8F35845C9DC779BD50",
                "00000003",
                "BF0CFCED708FB6B048E3014336EA24AA007D7967B8AA4E613D26D015C4FE7805" +
                "D9DB131CED0D2A8ED504C3B5CCD48C33199E5A5BF644DA043B54DBF60276F05B" +
                "1750FAB39098C7511D04BABC649482DDCF7CC42C8C435BAB8DD0EB1A620C3111" +
                "1D1AAAF9AF6571EEBD4CF5A08496D57E7ABDBB5180E0A42DA869AB95FB620EFF" +
                "2641C3702AF3BE0B0C138EAEF202E21D"
                ),

            // AmEx c9
            buildCAPK("A000000025", "C9", "8E8DFF443D78CD91DE88821D70C98F0638E51E49",
                "00000003",
                "B362DB5733C15B8797B8ECEE55CB1A371F760E0BEDD3715BB270424FD4EA2606" +
                "2C38C3F4AAA3732A83D36EA8E9602F6683EECC6BAFF63DD2D49014BDE4D6D603" +
                "CD744206B05B4BAD0C64C63AB3976B5C8CAAF8539549F5921C0B700D5B0F83C4" +
                "E7E946068BAAAB5463544DB18C63801118F2182EFCC8A1E85E53C2A7AE839A5C" +
                "6A3CABE73762B70D170AB64AFC6CA482944902611FB0061E09A67ACB77E493D9" +
                "98A0CCF93D81A4F6C0DC6B7DF22E62DB"
                ),

            // AmEx ca
            buildCAPK("A000000025", "CA", "6BDA32B1AA171444C7E8F88075A74FBFE845765F",
                "00000003",
                "C23ECBD7119F479C2EE546C123A585D697A7D10B55C2D28BEF0D299C01DC6542" +
                "0A03FE5227ECDECB8025FBC86EEBC1935298C1753AB849936749719591758C31" +
                "5FA150400789BB14FADD6EAE2AD617DA38163199D1BAD5D3F8F6A7A20AEF420A" +
                "DFE2404D30B219359C6A4952565CCCA6F11EC5BE564B49B0EA5BF5B3DC8C5C64" +
                "01208D0029C3957A8C5922CBDE39D3A564C6DEBB6BD2AEF91FC27BB3D3892BEB" +
                "9646DCE2E1EF8581EFFA712158AAEC541C0BBB4B3E279D7DA54E45A0ACC3570E" +
                "712C9F7CDF985CFAFD382AE13A3B214A9E8E1E71AB1EA707895112ABC3A97D0F" +
                "CB0AE2EE5C85492B6CFD54885CDD6337E895CC70FB3255E3"
                ),

            // JCB 0x11
            buildCAPK("A000000065", "11", "D9FD62C9DD4E6DE7741E9A17FB1FF2C5DB948BCB",
                "00000003",
                "A2583AA40746E3A63C22478F576D1EFC5FB046135A6FC739E82B55035F71B09B" +
                "EB566EDB9968DD649B94B6DEDC033899884E908C27BE1CD291E5436F76255329" +
                "7763DAA3B890D778C0F01E3344CECDFB3BA70D7E055B8C760D0179A403D6B55F" +
                "2B3B083912B183ADB7927441BED3395A199EEFE0DEBD1F5FC3264033DA856F4A" +
                "8B93916885BD42F9C1F456AAB8CFA83AC574833EB5E87BB9D4C006A4B5346BD9" +
                "E17E139AB6552D9C58BC041195336485"
                ),

            // JCB 0x13
            buildCAPK("A000000065", "13", "54CFAE617150DFA09D3F901C9123524523EBEDF3",
                "00000003",
                "A3270868367E6E29349FC2743EE545AC53BD3029782488997650108524FD051E" +
                "3B6EACA6A9A6C1441D28889A5F46413C8F62F3645AAEB30A1521EEF41FD4F344" +
                "5BFA1AB29F9AC1A74D9A16B93293296CB09162B149BAC22F88AD8F322D684D6B" +
                "49A12413FC1B6AC70EDEDB18EC1585519A89B50B3D03E14063C2CA58B7C2BA7F" +
                "B22799A33BCDE6AFCBEB4A7D64911D08D18C47F9BD14A9FAD8805A15DE5A3894" +
                "5A97919B7AB88EFA11A88C0CD92C6EE7DC352AB0746ABF13585913C8A4E04464" +
                "B77909C6BD94341A8976C4769EA6C0D30A60F4EE8FA19E767B170DF4FA80312D" +
                "BA61DB645D5D1560873E2674E1F620083F30180BD96CA589"
            ),

            // Discover 0x5B
            buildCAPK("A000000152", "5B", "4DC5C6CAB6AE96974D9DC8B2435E21F526BC7A60",
                "00000003",
                "D3F45D065D4D900F68B2129AFA38F549AB9AE4619E5545814E468F382049A0B9" +
                "776620DA60D62537F0705A2C926DBEAD4CA7CB43F0F0DD809584E9F7EFBDA377" +
                "8747BC9E25C5606526FAB5E491646D4DD28278691C25956C8FED5E452F2442E2" +
                "5EDC6B0C1AA4B2E9EC4AD9B25A1B836295B823EDDC5EB6E1E0A3F41B28DB8C3B" +
                "7E3E9B5979CD7E079EF024095A1D19DD"
                ),

            // Discover 0x5C
            buildCAPK("A000000152", "5C", "60154098CBBA350F5F486CA31083D1FC474E31F8",
                "00000003",
                "833F275FCF5CA4CB6F1BF880E54DCFEB721A316692CAFEB28B698CAECAFA2B2D" +
                "2AD8517B1EFB59DDEFC39F9C3B33DDEE40E7A63C03E90A4DD261BC0F28B42EA6" +
                "E7A1F307178E2D63FA1649155C3A5F926B4C7D7C258BCA98EF90C7F4117C205E" +
                "8E32C45D10E3D494059D2F2933891B979CE4A831B301B0550CDAE9B67064B31D" +
                "8B481B85A5B046BE8FFA7BDB58DC0D7032525297F26FF619AF7F15BCEC0C92BC" +
                "DCBC4FB207D115AA65CD04C1CF982191"
                ),

            // Discover 0x5D
            buildCAPK("A000000152", "5D", "B51EC5F7DE9BB6D8BCE8FB5F69BA57A04221F39B",
                "00000003",
                "AD938EA9888E5155F8CD272749172B3A8C504C17460EFA0BED7CBC5FD32C4A80" +
                "FD810312281B5A35562800CDC325358A9639C501A537B7AE43DF263E6D232B81" +
                "1ACDB6DDE979D55D6C911173483993A423A0A5B1E1A70237885A241B8EEBB557" +
                "1E2D32B41F9CC5514DF83F0D69270E109AF1422F985A52CCE04F3DF269B79515" +
                "5A68AD2D6B660DDCD759F0A5DA7B64104D22C2771ECE7A5FFD40C774E441379D" +
                "1132FAF04CDF55B9504C6DCE9F61776D81C7C45F19B9EFB3749AC7D486A5AD2E" +
                "781FA9D082FB2677665B99FA5F1553135A1FD2A2A9FBF625CA84A7D736521431" +
                "178F13100A2516F9A43CE095B032B886C7A6AB126E203BE7"
                )
        };

        /// <summary>
        /// This holds the production keys. Its RIDs and indexes differ from the test list, so keys
        /// from one list do not replace keys from the other.
        /// </summary>
        public static List<byte[]> PROD_CAPK_LIST = new List<byte[]> {
            // Visa 0x07
            buildCAPK("A000000003", "07", "B4BC56CC4E88324932CBC643D6898F6FE593B172",
                "00000003",
                 "A89F25A56FA6DA258C8CA8B40427D927B4A1EB4D7EA326BBB12F97DED70AE5E4" +
                 "480FC9C5E8A972177110A1CC318D06D2F8F5C4844AC5FA79A4DC470BB11ED635" +
                 "699C17081B90F1B984F12E92C1C529276D8AF8EC7F28492097D8CD5BECEA16FE" +
                 "4088F6CFAB4A1B42328A1B996F9278B0B7E3311CA5EF856C2F888474B83612A8" +
                 "2E4E00D0CD4069A6783140433D50725F"
                 ),

            // Visa 0x08
            buildCAPK("A000000003", "08", "20D213126955DE205ADC2FD2822BD22DE21CF9A8",
                "00000003",
                 "D9FD6ED75D51D0E30664BD157023EAA1FFA871E4DA65672B863D255E81E137A5" +
                 "1DE4F72BCC9E44ACE12127F87E263D3AF9DD9CF35CA4A7B01E907000BA85D249" +
                 "54C2FCA3074825DDD4C0C8F186CB020F683E02F2DEAD3969133F06F7845166AC" +
                 "EB57CA0FC2603445469811D293BFEFBAFAB57631B3DD91E796BF850A25012F1A" +
                 "E38F05AA5C4D6D03B1DC2E568612785938BBC9B3CD3A910C1DA55A5A9218ACE0" +
                 "F7A21287752682F15832A678D6E1ED0B"
                 ),

            // Visa 0x09
            buildCAPK("A000000003", "09", "1FF80A40173F52D7D27E0F26A146A1C8CCB29046",
                "00000003",
                 "9D912248DE0A4E39C1A7DDE3F6D2588992C1A4095AFBD1824D1BA74847F2BC49" +
                 "26D2EFD904B4B54954CD189A54C5D1179654F8F9B0D2AB5F0357EB642FEDA95D" +
                 "3912C6576945FAB897E7062CAA44A4AA06B8FE6E3DBA18AF6AE3738E30429EE9" +
                 "BE03427C9D64F695FA8CAB4BFE376853EA34AD1D76BFCAD15908C077FFE6DC55" +
                 "21ECEF5D278A96E26F57359FFAEDA19434B937F1AD999DC5C41EB11935B44C18" +
                 "100E857F431A4A5A6BB65114F174C2D7B59FDF237D6BB1DD0916E644D709DED5" +
                 "6481477C75D95CDD68254615F7740EC07F330AC5D67BCD75BF23D28A140826C0" +
                 "26DBDE971A37CD3EF9B8DF644AC385010501EFC6509D7A41"
                 ),

            // MasterCard 04
            buildCAPK("A000000004", "04", "381A035DA58B482EE2AF75F4C3F2CA469BA4AA6C",
                "00000003",
                 "A6DA428387A502D7DDFB7A74D3F412BE762627197B25435B7A81716A700157DD" +
                 "D06F7CC99D6CA28C2470527E2C03616B9C59217357C2674F583B3BA5C7DCF283" +
                 "8692D023E3562420B4615C439CA97C44DC9A249CFCE7B3BFB22F68228C3AF133" +
                 "29AA4A613CF8DD853502373D62E49AB256D2BC17120E54AEDCED6D96A4287ACC" +
                 "5C04677D4A5A320DB8BEE2F775E5FEC5"
                 ),

            // MasterCard 05
            buildCAPK("A000000004", "05", "EBFA0D5D06D8CE702DA3EAE890701D45E274C845",
                "00000003",
                 "B8048ABC30C90D976336543E3FD7091C8FE4800DF820ED55E7E94813ED00555B" +
                 "573FECA3D84AF6131A651D66CFF4284FB13B635EDD0EE40176D8BF04B7FD1C7B" +
                 "ACF9AC7327DFAA8AA72D10DB3B8E70B2DDD811CB4196525EA386ACC33C0D9D45" +
                 "75916469C4E4F53E8E1C912CC618CB22DDE7C3568E90022E6BBA770202E4522A" +
                 "2DD623D180E215BD1D1507FE3DC90CA310D27B3EFCCD8F83DE3052CAD1E48938" +
                 "C68D095AAC91B5F37E28BB49EC7ED597"
                 ),

            // MasterCard 06
            buildCAPK("A000000004", "06", "F910A1504D5FFB793D94F3B500765E1ABCAD72D9",
                "00000003",
                 "CB26FC830B43785B2BCE37C81ED334622F9622F4C89AAE641046B2353433883F" +
                 "307FB7C974162DA72F7A4EC75D9D657336865B8D3023D3D645667625C9A07A6B" +
                 "7A137CF0C64198AE38FC238006FB2603F41F4F3BB9DA1347270F2F5D8C606E42" +
                 "0958C5F7D50A71DE30142F70DE468889B5E3A08695B938A50FC980393A9CBCE4" +
                 "4AD2D64F630BB33AD3F5F5FD495D31F37818C1D94071342E07F1BEC2194F6035" +
                 "BA5DED3936500EB82DFDA6E8AFB655B1EF3D0D7EBF86B66DD9F29F6B1D324FE8" +
                 "B26CE38AB2013DD13F611E7A594D675C4432350EA244CC34F3873CBA06592987" +
                 "A1D7E852ADC22EF5A2EE28132031E48F74037E3B34AB747F"
                 ),

            // AmEx 0E
            buildCAPK("A000000025", "0E", "A7266ABAE64B42A3668851191D49856E17F8FBCD",
                "00000003",
                 "AA94A8C6DAD24F9BA56A27C09B01020819568B81A026BE9FD0A3416CA9A71166" +
                 "ED5084ED91CED47DD457DB7E6CBCD53E560BC5DF48ABC380993B6D549F5196CF" +
                 "A77DFB20A0296188E969A2772E8C4141665F8BB2516BA2C7B5FC91F8DA04E8D5" +
                 "12EB0F6411516FB86FC021CE7E969DA94D33937909A53A57F907C40C22009DA7" +
                 "532CB3BE509AE173B39AD6A01BA5BB85"
                 ),

            // AmEx 0F
            buildCAPK("A000000025", "0F", "A73472B3AB557493A9BC2179CC8014053B12BAB4",
                "00000003",
                 "C8D5AC27A5E1FB89978C7C6479AF993AB3800EB243996FBB2AE26B67B23AC482" +
                 "C4B746005A51AFA7D2D83E894F591A2357B30F85B85627FF15DA12290F70F057" +
                 "66552BA11AD34B7109FA49DE29DCB0109670875A17EA95549E92347B948AA1F0" +
                 "45756DE56B707E3863E59A6CBE99C1272EF65FB66CBB4CFF070F36029DD76218" +
                 "B21242645B51CA752AF37E70BE1A84FF31079DC0048E928883EC4FADD497A719" +
                 "385C2BBBEBC5A66AA5E5655D18034EC5"
                 ),

            // AmEx 10
            buildCAPK("A000000025", "10", "C729CF2FD262394ABC4CC173506502446AA9B9FD",
                "00000003",
                 "CF98DFEDB3D3727965EE7797723355E0751C81D2D3DF4D18EBAB9FB9D49F38C8" +
                 "C4A826B99DC9DEA3F01043D4BF22AC3550E2962A59639B1332156422F788B9C1" +
                 "6D40135EFD1BA94147750575E636B6EBC618734C91C1D1BF3EDC2A46A4390166" +
                 "8E0FFC136774080E888044F6A1E65DC9AAA8928DACBEB0DB55EA3514686C6A73" +
                 "2CEF55EE27CF877F110652694A0E3484C855D882AE191674E25C296205BBB599" +
                 "455176FDD7BBC549F27BA5FE35336F7E29E68D783973199436633C67EE5A680F" +
                 "05160ED12D1665EC83D1997F10FD05BBDBF9433E8F797AEE3E9F02A34228ACE9" +
                 "27ABE62B8B9281AD08D3DF5C7379685045D7BA5FCDE58637"
                 ),

            // JCB 10
            buildCAPK("A000000065", "10", "C75E5210CBE6E8F0594A0F1911B07418CADB5BAB",
                "00000003",
                 "99B63464EE0B4957E4FD23BF923D12B61469B8FFF8814346B2ED6A780F8988EA" +
                 "9CF0433BC1E655F05EFA66D0C98098F25B659D7A25B8478A36E489760D071F54" +
                 "CDF7416948ED733D816349DA2AADDA227EE45936203CBF628CD033AABA5E5A6E" +
                 "4AE37FBACB4611B4113ED427529C636F6C3304F8ABDD6D9AD660516AE87F7F2D" +
                 "DF1D2FA44C164727E56BBC9BA23C0285"
                 ),

            // JCB 12
            buildCAPK("A000000065", "12", "874B379B7F607DC1CAF87A19E400B6A9E25163E8",
                "00000003",
                 "ADF05CD4C5B490B087C3467B0F3043750438848461288BFEFD6198DD576DC3AD" +
                 "7A7CFA07DBA128C247A8EAB30DC3A30B02FCD7F1C8167965463626FEFF8AB1AA" +
                 "61A4B9AEF09EE12B009842A1ABA01ADB4A2B170668781EC92B60F605FD12B2B2" +
                 "A6F1FE734BE510F60DC5D189E401451B62B4E06851EC20EBFF4522AACC2E9CDC" +
                 "89BC5D8CDE5D633CFD77220FF6BBD4A9B441473CC3C6FEFC8D13E57C3DE97E12" +
                 "69FA19F655215B23563ED1D1860D8681"
                 ),

            // JCB 14
            buildCAPK("A000000065", "14", "C0D15F6CD957E491DB56DCDD1CA87A03EBE06B7B",
                "00000003",
                 "AEED55B9EE00E1ECEB045F61D2DA9A66AB637B43FB5CDBDB22A2FBB25BE061E9" +
                 "37E38244EE5132F530144A3F268907D8FD648863F5A96FED7E42089E93457ADC" +
                 "0E1BC89C58A0DB72675FBC47FEE9FF33C16ADE6D341936B06B6A6F5EF6F66A4E" +
                 "DD981DF75DA8399C3053F430ECA342437C23AF423A211AC9F58EAF09B0F837DE" +
                 "9D86C7109DB1646561AA5AF0289AF5514AC64BC2D9D36A179BB8A7971E2BFA03" +
                 "A9E4B847FD3D63524D43A0E8003547B94A8A75E519DF3177D0A60BC0B4BAB1EA" +
                 "59A2CBB4D2D62354E926E9C7D3BE4181E81BA60F8285A896D17DA8C3242481B6" +
                 "C405769A39D547C74ED9FF95A70A796046B5EFF36682DC29"
                 ),

            // Discover 03
            buildCAPK("A000000152", "03", "CA1E9099327F0B786D8583EC2F27E57189503A57",
                "00000003",
                 "BF321241BDBF3585FFF2ACB89772EBD18F2C872159EAA4BC179FB03A1B850A1A" +
                 "758FA2C6849F48D4C4FF47E02A575FC13E8EB77AC37135030C5600369B5567D3" +
                 "A7AAF02015115E987E6BE566B4B4CC03A4E2B16CD9051667C2CD0EEF4D76D27A" +
                 "6F745E8BBEB45498ED8C30E2616DB4DBDA4BAF8D71990CDC22A8A387ACB21DD8" +
                 "8E2CC27962B31FBD786BBB55F9E0B041"
                 ),

            // Discover 04
            buildCAPK("A000000152", "04", "17F971CAF6B708E5B9165331FBA91593D0C0BF66",
                "00000003",
                 "8EEEC0D6D3857FD558285E49B623B109E6774E06E9476FE1B2FB273685B5A235" +
                 "E955810ADDB5CDCC2CB6E1A97A07089D7FDE0A548BDC622145CA2DE3C73D6B14" +
                 "F284B3DC1FA056FC0FB2818BCD7C852F0C97963169F01483CE1A63F0BF899D41" +
                 "2AB67C5BBDC8B4F6FB9ABB57E95125363DBD8F5EBAA9B74ADB93202050341833" +
                 "DEE8E38D28BD175C83A6EA720C262682BEABEA8E955FE67BD9C2EFF7CB9A9F45" +
                 "DD5BDA4A1EEFB148BC44FFF68D9329FD"
                 ),

            // Discover 05
            buildCAPK("A000000152", "05", "12BCD407B6E627A750FDF629EE8C2C9CC7BA636A",
                "00000003",
                 "E1200E9F4428EB71A526D6BB44C957F18F27B20BACE978061CCEF23532DBEBFA" +
                 "F654A149701C14E6A2A7C2ECAC4C92135BE3E9258331DDB0967C3D1D375B996F" +
                 "25B77811CCCC06A153B4CE6990A51A0258EA8437EDBEB701CB1F335993E3F484" +
                 "58BC1194BAD29BF683D5F3ECB984E31B7B9D2F6D947B39DEDE0279EE45B47F2F" +
                 "3D4EEEF93F9261F8F5A571AFBFB569C150370A78F6683D687CB677777B2E7ABE" +
                 "FCFC8F5F93501736997E8310EE0FD87AFAC5DA772BA277F88B44459FCA563555" +
                 "017CD0D66771437F8B6608AA1A665F88D846403E4C41AFEEDB9729C2B2511CFE" +
                 "228B50C1B152B2A60BBF61D8913E086210023A3AA499E423"
                 )
        };

        /// <summary>
        /// This is the same set as TEST_CAPK_LIST plus the China Union Pay test keys. Entries are
        /// built separately, so their arrays are not shared with TEST_CAPK_LIST.
        /// </summary>
        public static List<byte[]> GLOBAL_TEST_CAPK_LIST = new List<byte[]> {
            // Visa India 0x92
            buildCAPK("A000000003", "92", "429C954A3859CEF91295F663C963E582ED6EB253",
                "00000003",
                 "996AF56F569187D09293C14810450ED8EE3357397B18A2458EFAA92DA3B6DF65" +
                 "14EC060195318FD43BE9B8F0CC669E3F844057CBDDF8BDA191BB64473BC8DC9A" +
                 "730DB8F6B4EDE3924186FFD9B8C7735789C23A36BA0B8AF65372EB57EA5D89E7" +
                 "D14E9C7B6B557460F10885DA16AC923F15AF3758F0F03EBD3C5C2C949CBA306D" +
                 "B44E6A2C076C5F67E281D7EF56785DC4D75945E491F01918800A9E2DC66F6008" +
                 "0566CE0DAF8D17EAD46AD8E30A247C9F"
                 ),

            // Visa 0x94
            buildCAPK("A000000003", "94", "C4A3C43CCF87327D136B804160E47D43B60E6E0F",
                "00000003",
                 "ACD2B12302EE644F3F835ABD1FC7A6F62CCE48FFEC622AA8EF062BEF6FB8BA8B" +
                 "C68BBF6AB5870EED579BC3973E121303D34841A796D6DCBC41DBF9E52C460979" +
                 "5C0CCF7EE86FA1D5CB041071ED2C51D2202F63F1156C58A92D38BC60BDF424E1" +
                 "776E2BC9648078A03B36FB554375FC53D57C73F5160EA59F3AFC5398EC7B6775" +
                 "8D65C9BFF7828B6B82D4BE124A416AB7301914311EA462C19F771F31B3B57336" +
                 "000DFF732D3B83DE07052D730354D297BEC72871DCCF0E193F171ABA27EE464C" +
                 "6A97690943D59BDABB2A27EB71CEEBDAFA1176046478FD62FEC452D5CA393296" +
                 "530AA3F41927ADFE434A2DF2AE3054F8840657A26E0FC617"
                 ),

            // Visa 0x95
            buildCAPK("A000000003", "95", "EE1511CEC71020A9B90443B37B1D5F6E703030F6",
                "00000003",
                 "BE9E1FA5E9A803852999C4AB432DB28600DCD9DAB76DFAAA47355A0FE37B1508" +
                 "AC6BF38860D3C6C2E5B12A3CAAF2A7005A7241EBAA7771112C74CF9A0634652F" +
                 "BCA0E5980C54A64761EA101A114E0F0B5572ADD57D010B7C9C887E104CA4EE12" +
                 "72DA66D997B9A90B5A6D624AB6C57E73C8F919000EB5F684898EF8C3DBEFB330" +
                 "C62660BED88EA78E909AFF05F6DA627B"
                 ),

            // Visa 0x99
            buildCAPK("A000000003", "99", "4ABFFD6B1C51212D05552E431C5B17007D2F5E6D",
                "00000003",
                 "AB79FCC9520896967E776E64444E5DCDD6E13611874F3985722520425295EEA4" +
                 "BD0C2781DE7F31CD3D041F565F747306EED62954B17EDABA3A6C5B85A1DE1BEB" +
                 "9A34141AF38FCF8279C9DEA0D5A6710D08DB4124F041945587E20359BAB47B75" +
                 "75AD94262D4B25F264AF33DEDCF28E09615E937DE32EDC03C54445FE7E382777"
                 ),

            // MasterCard 0xEF
            buildCAPK("A000000004", "EF", "21766EBB0EE122AFB65D7845B73DB46BAB65427A",
                "00000003",
                 "A191CB87473F29349B5D60A88B3EAEE0973AA6F1A082F358D849FDDFF9C091F8" +
                 "99EDA9792CAF09EF28F5D22404B88A2293EEBBC1949C43BEA4D60CFD879A1539" +
                 "544E09E0F09F60F065B2BF2A13ECC705F3D468B9D33AE77AD9D3F19CA40F23DC" +
                 "F5EB7C04DC8F69EBA565B1EBCB4686CD274785530FF6F6E9EE43AA43FDB02CE0" +
                 "0DAEC15C7B8FD6A9B394BABA419D3F6DC85E16569BE8E76989688EFEA2DF22FF" +
                 "7D35C043338DEAA982A02B866DE5328519EBBCD6F03CDD686673847F84DB651A" +
                 "B86C28CF1462562C577B853564A290C8556D818531268D25CC98A4CC6A0BDFFF" +
                 "DA2DCCA3A94C998559E307FDDF915006D9A987B07DDAEB3B"
                 ),

            // MasterCard 0xF1
            buildCAPK("A000000004", "F1", "D8E68DA167AB5A85D8C3D55ECB9B0517A1A5B4BB",
                "00000003",
                 "A0DCF4BDE19C3546B4B6F0414D174DDE294AABBB828C5A834D73AAE27C99B0B0" +
                 "53A90278007239B6459FF0BBCD7B4B9C6C50AC02CE91368DA1BD21AAEADBC653" +
                 "47337D89B68F5C99A09D05BE02DD1F8C5BA20E2F13FB2A27C41D3F85CAD5CF66" +
                 "68E75851EC66EDBF98851FD4E42C44C1D59F5984703B27D5B9F21B8FA0D93279" +
                 "FBBF69E090642909C9EA27F898959541AA6757F5F624104F6E1D3A9532F2A6E5" +
                 "1515AEAD1B43B3D7835088A2FAFA7BE7"
                 ),

            // MasterCard 0xFA
            buildCAPK("A000000004", "FA", "5BED4068D96EA16D2D77E03D6036FC7A160EA99C",
                "00000003",
                 "A90FCD55AA2D5D9963E35ED0F440177699832F49C6BAB15CDAE5794BE93F934D" +
                 "4462D5D12762E48C38BA83D8445DEAA74195A301A102B2F114EADA0D180EE5E7" +
                 "A5C73E0C4E11F67A43DDAB5D55683B1474CC0627F44B8D3088A492FFAADAD4F4" +
                 "2422D0E7013536C3C49AD3D0FAE96459B0F6B1B6056538A3D6D44640F94467B1" +
                 "08867DEC40FAAECD740C00E2B7A8852D"
                 ),

            // AmEx c8
            buildCAPK("A000000025", "C8", "33BD7A059FAB094939B90A8F35845C9DC779BD50",
                "00000003",
                "BF0CFCED708FB6B048E3014336EA24AA007D7967B8AA4E613D26D015C4FE7805" +
                "D9DB131CED0D2A8ED504C3B5CCD48C33199E5A5BF644DA043B54DBF60276F05B" +
                "1750FAB39098C7511D04BABC649482DDCF7CC42C8C435BAB8DD0EB1A620C3111" +
                "1D1AAAF9AF6571EEBD4CF5A08496D57E7ABDBB5180E0A42DA869AB95FB620EFF" +
                "2641C3702AF3BE0B0C138EAEF202E21D"
                ),

            // AmEx c9
            buildCAPK("A000000025", "C9", "8E8DFF443D78CD91DE88821D70C98F0638E51E49",
                "00000003",
                "B362DB5733C15B8797B8ECEE55CB1A371F760E0BEDD3715BB270424FD4EA2606" +
                "2C38C3F4AAA3732A83D36EA8E9602F6683EECC6BAFF63DD2D49014BDE4D6D603" +
                "CD744206B05B4BAD0C64C63AB3976B5C8CAAF8539549F5921C0B700D5B0F83C4" +
                "E7E946068BAAAB5463544DB18C63801118F2182EFCC8A1E85E53C2A7AE839A5C" +
                "6A3CABE73762B70D170AB64AFC6CA482944902611FB0061E09A67ACB77E493D9" +
                "98A0CCF93D81A4F6C0DC6B7DF22E62DB"
                ),

            // AmEx ca
            buildCAPK("A000000025", "CA", "6BDA32B1AA171444C7E8F88075A74FBFE845765F",
                "00000003",
                "C23ECBD7119F479C2EE546C123A585D697A7D10B55C2D28BEF0D299C01DC6542" +
                "0A03FE5227ECDECB8025FBC86EEBC1935298C1753AB849936749719591758C31" +
                "5FA150400789BB14FADD6EAE2AD617DA38163199D1BAD5D3F8F6A7A20AEF420A" +
                "DFE2404D30B219359C6A4952565CCCA6F11EC5BE564B49B0EA5BF5B3DC8C5C64" +
                "01208D0029C3957A8C5922CBDE39D3A564C6DEBB6BD2AEF91FC27BB3D3892BEB" +
                "9646DCE2E1EF8581EFFA712158AAEC541C0BBB4B3E279D7DA54E45A0ACC3570E" +
                "712C9F7CDF985CFAFD382AE13A3B214A9E8E1E71AB1EA707895112ABC3A97D0F" +
                "CB0AE2EE5C85492B6CFD54885CDD6337E895CC70FB3255E3"
                ),

            // JCB 0x11
            buildCAPK("A000000065", "11", "D9FD62C9DD4E6DE7741E9A17FB1FF2C5DB948BCB",
                "00000003",
                "A2583AA40746E3A63C22478F576D1EFC5FB046135A6FC739E82B55035F71B09B" +
                "EB566EDB9968DD649B94B6DEDC033899884E908C27BE1CD291E5436F76255329" +
                "7763DAA3B890D778C0F01E3344CECDFB3BA70D7E055B8C760D0179A403D6B55F" +
                "2B3B083912B183ADB7927441BED3395A199EEFE0DEBD1F5FC3264033DA856F4A" +
                "8B93916885BD42F9C1F456AAB8CFA83AC574833EB5E87BB9D4C006A4B5346BD9" +
                "E17E139AB6552D9C58BC041195336485"
                ),

            // JCB 0x13
            buildCAPK("A000000065", "13", "54CFAE617150DFA09D3F901C9123524523EBEDF3",
                "00000003",
                "A3270868367E6E29349FC2743EE545AC53BD3029782488997650108524FD051E" +
                "3B6EACA6A9A6C1441D28889A5F46413C8F62F3645AAEB30A1521EEF41FD4F344" +
                "5BFA1AB29F9AC1A74D9A16B93293296CB09162B149BAC22F88AD8F322D684D6B" +
                "49A12413FC1B6AC70EDEDB18EC1585519A89B50B3D03E14063C2CA58B7C2BA7F" +
                "B22799A33BCDE6AFCBEB4A7D64911D08D18C47F9BD14A9FAD8805A15DE5A3894" +
                "5A97919B7AB88EFA11A88C0CD92C6EE7DC352AB0746ABF13585913C8A4E04464" +
                "B77909C6BD94341A8976C4769EA6C0D30A60F4EE8FA19E767B170DF4FA80312D" +
                "BA61DB645D5D1560873E2674E1F620083F30180BD96CA589"
            ),

            // Discover 0x5B
            buildCAPK("A000000152", "5B", "4DC5C6CAB6AE96974D9DC8B2435E21F526BC7A60",
                "00000003",
                "D3F45D065D4D900F68B2129AFA38F549AB9AE4619E5545814E468F382049A0B9" +
                "776620DA60D62537F0705A2C926DBEAD4CA7CB43F0F0DD809584E9F7EFBDA377" +
                "8747BC9E25C5606526FAB5E491646D4DD28278691C25956C8FED5E452F2442E2" +
                "5EDC6B0C1AA4B2E9EC4AD9B25A1B836295B823EDDC5EB6E1E0A3F41B28DB8C3B" +
                "7E3E9B5979CD7E079EF024095A1D19DD"
                ),

            // Discover 0x5C
            buildCAPK("A000000152", "5C", "60154098CBBA350F5F486CA31083D1FC474E31F8",
                "00000003",
                "833F275FCF5CA4CB6F1BF880E54DCFEB721A316692CAFEB28B698CAECAFA2B2D" +
                "2AD8517B1EFB59DDEFC39F9C3B33DDEE40E7A63C03E90A4DD261BC0F28B42EA6" +
                "E7A1F307178E2D63FA1649155C3A5F926B4C7D7C258BCA98EF90C7F4117C205E" +
                "8E32C45D10E3D494059D2F2933891B979CE4A831B301B0550CDAE9B67064B31D" +
                "8B481B85A5B046BE8FFA7BDB58DC0D7032525297F26FF619AF7F15BCEC0C92BC" +
                "DCBC4FB207D115AA65CD04C1CF982191"
                ),

            // Discover 0x5D
            buildCAPK("A000000152", "5D", "B51EC5F7DE9BB6D8BCE8FB5F69BA57A04221F39B",
                "00000003",
                "AD938EA9888E5155F8CD272749172B3A8C504C17460EFA0BED7CBC5FD32C4A80" +
                "FD810312281B5A35562800CDC325358A9639C501A537B7AE43DF263E6D232B81" +
                "1ACDB6DDE979D55D6C911173483993A423A0A5B1E1A70237885A241B8EEBB557" +
                "1E2D32B41F9CC5514DF83F0D69270E109AF1422F985A52CCE04F3DF269B79515" +
                "5A68AD2D6B660DDCD759F0A5DA7B64104D22C2771ECE7A5FFD40C774E441379D" +
                "1132FAF04CDF55B9504C6DCE9F61776D81C7C45F19B9EFB3749AC7D486A5AD2E" +
                "781FA9D082FB2677665B99FA5F1553135A1FD2A2A9FBF625CA84A7D736521431" +
                "178F13100A2516F9A43CE095B032B886C7A6AB126E203BE7"
                ),

            //China Union Pay 0x08
            buildCAPK("A000000333", "08", "EE23B616C95C02652AD18860E48787C079E8E85A", "00000003",
                "B61645EDFD5498FB246444037A0FA18C0F101EBD8EFA54573CE6E6A7FBF63ED2"+
                "1D66340852B0211CF5EEF6A1CD989F66AF21A8EB19DBD8DBC3706D135363A0D6"+
                "83D046304F5A836BC1BC632821AFE7A2F75DA3C50AC74C545A754562204137169"+
                "663CFCC0B06E67E2109EBA41BC67FF20CC8AC80D7B6EE1A95465B3B2657533EA"+
                "56D92D539E5064360EA4850FED2D1BF"
                ),

            //China Union Pay 0x09
            buildCAPK("A000000333", "09", "A075306EAB0045BAF72CDD33B3B678779DE1F527", "00000003", 
                "EB374DFC5A96B71D2863875EDA2EAFB96B1B439D3ECE0B1826A2672EEEFA7990"+
                "286776F8BD989A15141A75C384DFC14FEF9243AAB32707659BE9E4797A247C2F"+
                "0B6D99372F384AF62FE23BC54BCDC57A9ACD1D5585C303F201EF4E8B806AFB809"+
                "DB1A3DB1CD112AC884F164A67B99C7D6E5A8A6DF1D3CAE6D7ED3D5BE725B2DE4"+
                "ADE23FA679BF4EB15A93D8A6E29C7FFA1A70DE2E54F593D908A3BF9EBBD760BB"+
                "FDC8DB8B54497E6C5BE0E4A4DAC29E5"
                ),

            //China Union Pay 0x0A
            buildCAPK("A000000333", "0A", "C88BE6B2417C4F941C9371EA35A377158767E4E3", "00000003", 
               "B2AB1B6E9AC55A75ADFD5BBC34490E53C4C3381F34E60E7FAC21CC2B26DD3446"+
               "2B64A6FAE2495ED1DD383B8138BEA100FF9B7A111817E7B9869A9742B19E5C9D"+
               "AC56F8B8827F11B05A08ECCF9E8D5E85B0F7CFA644EFF3E9B796688F38E006DEB"+
               "21E101C01028903A06023AC5AAB8635F8E307A53AC742BDCE6A283F585F48EF"
               ),

            //China Union Pay 0x0B
            buildCAPK("A000000333", "0B", "BD331F9996A490B33C13441066A09AD3FEB5F66C", "00000003", 
               "CF9FDF46B356378E9AF311B0F981B21A1F22F250FB11F55C958709E3C72419182"+
               "93483289EAE688A094C02C344E2999F315A72841F489E24B1BA0056CFAB3B479D"+
               "0E826452375DCDBB67E97EC2AA66F4601D774FEAEF775ACCC621BFEB65FB0053FC5"+
               "F392AA5E1D4C41A4DE9FFDFDF1327C4BB874F1F63A599EE3902FE95E729FD78D4"+
               "234DC7E6CF1ABABAA3F6DB29B7F05D1D901D2E76A606A8CBFFFFECBD918FA2D27"+
               "8BDB43B0434F5D45134BE1C2781D157D501FF43E5F1C470967CD57CE53B64D829"+
               "74C8275937C5D8502A1252A8A5D6088A259B694F98648D9AF2CB0EFD9D943C69F"+
               "896D49FA39702162ACB5AF29B90BADE005BC157"
               )
        };

        /// <summary>
        /// This is the same set as PROD_CAPK_LIST plus the China Union Pay production keys. As with
        /// the other key lists, it is public, mutable, and built during type initialization.
        /// </summary>
        public static List<byte[]> GLOBAL_PROD_CAPK_LIST = new List<byte[]> {
            // Visa 0x07
            buildCAPK("A000000003", "07", "B4BC56CC4E88324932CBC643D6898F6FE593B172",
                "00000003",
                 "A89F25A56FA6DA258C8CA8B40427D927B4A1EB4D7EA326BBB12F97DED70AE5E4" +
                 "480FC9C5E8A972177110A1CC318D06D2F8F5C4844AC5FA79A4DC470BB11ED635" +
                 "699C17081B90F1B984F12E92C1C529276D8AF8EC7F28492097D8CD5BECEA16FE" +
                 "4088F6CFAB4A1B42328A1B996F9278B0B7E3311CA5EF856C2F888474B83612A8" +
                 "2E4E00D0CD4069A6783140433D50725F"
                 ),

            // Visa 0x08
            buildCAPK("A000000003", "08", "20D213126955DE205ADC2FD2822BD22DE21CF9A8",
                "00000003",
                 "D9FD6ED75D51D0E30664BD157023EAA1FFA871E4DA65672B863D255E81E137A5" +
                 "1DE4F72BCC9E44ACE12127F87E263D3AF9DD9CF35CA4A7B01E907000BA85D249" +
                 "54C2FCA3074825DDD4C0C8F186CB020F683E02F2DEAD3969133F06F7845166AC" +
                 "EB57CA0FC2603445469811D293BFEFBAFAB57631B3DD91E796BF850A25012F1A" +
                 "E38F05AA5C4D6D03B1DC2E568612785938BBC9B3CD3A910C1DA55A5A9218ACE0" +
                 "F7A21287752682F15832A678D6E1ED0B"
                 ),

            // Visa 0x09
            buildCAPK("A000000003", "09", "1FF80A40173F52D7D27E0F26A146A1C8CCB29046",
                "00000003",
                 "9D912248DE0A4E39C1A7DDE3F6D2588992C1A4095AFBD1824D1BA74847F2BC49" +
                 "26D2EFD904B4B54954CD189A54C5D1179654F8F9B0D2AB5F0357EB642FEDA95D" +
                 "3912C6576945FAB897E7062CAA44A4AA06B8FE6E3DBA18AF6AE3738E30429EE9" +
                 "BE03427C9D64F695FA8CAB4BFE376853EA34AD1D76BFCAD15908C077FFE6DC55" +
                 "21ECEF5D278A96E26F57359FFAEDA19434B937F1AD999DC5C41EB11935B44C18" +
                 "100E857F431A4A5A6BB65114F174C2D7B59FDF237D6BB1DD0916E644D709DED5" +
                 "6481477C75D95CDD68254615F7740EC07F330AC5D67BCD75BF23D28A140826C0" +
                 "26DBDE971A37CD3EF9B8DF644AC385010501EFC6509D7A41"
                 ),

            // MasterCard 04
            buildCAPK("A000000004", "04", "381A035DA58B482EE2AF75F4C3F2CA469BA4AA6C",
                "00000003",
                 "A6DA428387A502D7DDFB7A74D3F412BE762627197B25435B7A81716A700157DD" +
                 "D06F7CC99D6CA28C2470527E2C03616B9C59217357C2674F583B3BA5C7DCF283" +
                 "8692D023E3562420B4615C439CA97C44DC9A249CFCE7B3BFB22F68228C3AF133" +
                 "29AA4A613CF8DD853502373D62E49AB256D2BC17120E54AEDCED6D96A4287ACC" +
                 "5C04677D4A5A320DB8BEE2F775E5FEC5"
                 ),

            // MasterCard 05
            buildCAPK("A000000004", "05", "EBFA0D5D06D8CE702DA3EAE890701D45E274C845",
                "00000003",
                 "B8048ABC30C90D976336543E3FD7091C8FE4800DF820ED55E7E94813ED00555B" +
                 "573FECA3D84AF6131A651D66CFF4284FB13B635EDD0EE40176D8BF04B7FD1C7B" +
                 "ACF9AC7327DFAA8AA72D10DB3B8E70B2DDD811CB4196525EA386ACC33C0D9D45" +
                 "75916469C4E4F53E8E1C912CC618CB22DDE7C3568E90022E6BBA770202E4522A" +
                 "2DD623D180E215BD1D1507FE3DC90CA310D27B3EFCCD8F83DE3052CAD1E48938" +
                 "C68D095AAC91B5F37E28BB49EC7ED597"
                 ),

            // MasterCard 06
            buildCAPK("A000000004", "06", "F910A1504D5FFB793D94F3B500765E1ABCAD72D9",
                "00000003",
                 "CB26FC830B43785B2BCE37C81ED334622F9622F4C89AAE641046B2353433883F" +
                 "307FB7C974162DA72F7A4EC75D9D657336865B8D3023D3D645667625C9A07A6B" +
                 "7A137CF0C64198AE38FC238006FB2603F41F4F3BB9DA1347270F2F5D8C606E42" +
                 "0958C5F7D50A71DE30142F70DE468889B5E3A08695B938A50FC980393A9CBCE4" +
                 "4AD2D64F630BB33AD3F5F5FD495D31F37818C1D94071342E07F1BEC2194F6035" +
                 "BA5DED3936500EB82DFDA6E8AFB655B1EF3D0D7EBF86B66DD9F29F6B1D324FE8" +
                 "B26CE38AB2013DD13F611E7A594D675C4432350EA244CC34F3873CBA06592987" +
                 "A1D7E852ADC22EF5A2EE28132031E48F74037E3B34AB747F"
                 ),

            // AmEx 0E
            buildCAPK("A000000025", "0E", "A7266ABAE64B42A3668851191D49856E17F8FBCD",
                "00000003",
                 "AA94A8C6DAD24F9BA56A27C09B01020819568B81A026BE9FD0A3416CA9A71166" +
                 "ED5084ED91CED47DD457DB7E6CBCD53E560BC5DF48ABC380993B6D549F5196CF" +
                 "A77DFB20A0296188E969A2772E8C4141665F8BB2516BA2C7B5FC91F8DA04E8D5" +
                 "12EB0F6411516FB86FC021CE7E969DA94D33937909A53A57F907C40C22009DA7" +
                 "532CB3BE509AE173B39AD6A01BA5BB85"
                 ),

            // AmEx 0F
            buildCAPK("A000000025", "0F", "A73472B3AB557493A9BC2179CC8014053B12BAB4",
                "00000003",
                 "C8D5AC27A5E1FB89978C7C6479AF993AB3800EB243996FBB2AE26B67B23AC482" +
                 "C4B746005A51AFA7D2D83E894F591A2357B30F85B85627FF15DA12290F70F057" +
                 "66552BA11AD34B7109FA49DE29DCB0109670875A17EA95549E92347B948AA1F0" +
                 "45756DE56B707E3863E59A6CBE99C1272EF65FB66CBB4CFF070F36029DD76218" +
                 "B21242645B51CA752AF37E70BE1A84FF31079DC0048E928883EC4FADD497A719" +
                 "385C2BBBEBC5A66AA5E5655D18034EC5"
                 ),

            // AmEx 10
            buildCAPK("A000000025", "10", "C729CF2FD262394ABC4CC173506502446AA9B9FD",
                "00000003",
                 "CF98DFEDB3D3727965EE7797723355E0751C81D2D3DF4D18EBAB9FB9D49F38C8" +
                 "C4A826B99DC9DEA3F01043D4BF22AC3550E2962A59639B1332156422F788B9C1" +
                 "6D40135EFD1BA94147750575E636B6EBC618734C91C1D1BF3EDC2A46A4390166" +
                 "8E0FFC136774080E888044F6A1E65DC9AAA8928DACBEB0DB55EA3514686C6A73" +
                 "2CEF55EE27CF877F110652694A0E3484C855D882AE191674E25C296205BBB599" +
                 "455176FDD7BBC549F27BA5FE35336F7E29E68D783973199436633C67EE5A680F" +
                 "05160ED12D1665EC83D1997F10FD05BBDBF9433E8F797AEE3E9F02A34228ACE9" +
                 "27ABE62B8B9281AD08D3DF5C7379685045D7BA5FCDE58637"
                 ),

            // JCB 10
            buildCAPK("A000000065", "10", "C75E5210CBE6E8F0594A0F1911B07418CADB5BAB",
                "00000003",
                 "99B63464EE0B4957E4FD23BF923D12B61469B8FFF8814346B2ED6A780F8988EA" +
                 "9CF0433BC1E655F05EFA66D0C98098F25B659D7A25B8478A36E489760D071F54" +
                 "CDF7416948ED733D816349DA2AADDA227EE45936203CBF628CD033AABA5E5A6E" +
                 "4AE37FBACB4611B4113ED427529C636F6C3304F8ABDD6D9AD660516AE87F7F2D" +
                 "DF1D2FA44C164727E56BBC9BA23C0285"
                 ),

            // JCB 12
            buildCAPK("A000000065", "12", "874B379B7F607DC1CAF87A19E400B6A9E25163E8",
                "00000003",
                 "ADF05CD4C5B490B087C3467B0F3043750438848461288BFEFD6198DD576DC3AD" +
                 "7A7CFA07DBA128C247A8EAB30DC3A30B02FCD7F1C8167965463626FEFF8AB1AA" +
                 "61A4B9AEF09EE12B009842A1ABA01ADB4A2B170668781EC92B60F605FD12B2B2" +
                 "A6F1FE734BE510F60DC5D189E401451B62B4E06851EC20EBFF4522AACC2E9CDC" +
                 "89BC5D8CDE5D633CFD77220FF6BBD4A9B441473CC3C6FEFC8D13E57C3DE97E12" +
                 "69FA19F655215B23563ED1D1860D8681"
                 ),

            // JCB 14
            buildCAPK("A000000065", "14", "C0D15F6CD957E491DB56DCDD1CA87A03EBE06B7B",
                "00000003",
                 "AEED55B9EE00E1ECEB045F61D2DA9A66AB637B43FB5CDBDB22A2FBB25BE061E9" +
                 "37E38244EE5132F530144A3F268907D8FD648863F5A96FED7E42089E93457ADC" +
                 "0E1BC89C58A0DB72675FBC47FEE9FF33C16ADE6D341936B06B6A6F5EF6F66A4E" +
                 "DD981DF75DA8399C3053F430ECA342437C23AF423A211AC9F58EAF09B0F837DE" +
                 "9D86C7109DB1646561AA5AF0289AF5514AC64BC2D9D36A179BB8A7971E2BFA03" +
                 "A9E4B847FD3D63524D43A0E8003547B94A8A75E519DF3177D0A60BC0B4BAB1EA" +
                 "59A2CBB4D2D62354E926E9C7D3BE4181E81BA60F8285A896D17DA8C3242481B6" +
                 "C405769A39D547C74ED9FF95A70A796046B5EFF36682DC29"
                 ),

            // Discover 03
            buildCAPK("A000000152", "03", "CA1E9099327F0B786D8583EC2F27E57189503A57",
                "00000003",
                 "BF321241BDBF3585FFF2ACB89772EBD18F2C872159EAA4BC179FB03A1B850A1A" +
                 "758FA2C6849F48D4C4FF47E02A575FC13E8EB77AC37135030C5600369B5567D3" +
                 "A7AAF02015115E987E6BE566B4B4CC03A4E2B16CD9051667C2CD0EEF4D76D27A" +
                 "6F745E8BBEB45498ED8C30E2616DB4DBDA4BAF8D71990CDC22A8A387ACB21DD8" +
                 "8E2CC27962B31FBD786BBB55F9E0B041"
                 ),

            // Discover 04
            buildCAPK("A000000152", "04", "17F971CAF6B708E5B9165331FBA91593D0C0BF66",
                "00000003",
                 "8EEEC0D6D3857FD558285E49B623B109E6774E06E9476FE1B2FB273685B5A235" +
                 "E955810ADDB5CDCC2CB6E1A97A07089D7FDE0A548BDC622145CA2DE3C73D6B14" +
                 "F284B3DC1FA056FC0FB2818BCD7C852F0C97963169F01483CE1A63F0BF899D41" +
                 "2AB67C5BBDC8B4F6FB9ABB57E95125363DBD8F5EBAA9B74ADB93202050341833" +
                 "DEE8E38D28BD175C83A6EA720C262682BEABEA8E955FE67BD9C2EFF7CB9A9F45" +
                 "DD5BDA4A1EEFB148BC44FFF68D9329FD"
                 ),

            // Discover 05
            buildCAPK("A000000152", "05", "12BCD407B6E627A750FDF629EE8C2C9CC7BA636A",
                "00000003",
                 "E1200E9F4428EB71A526D6BB44C957F18F27B20BACE978061CCEF23532DBEBFA" +
                 "F654A149701C14E6A2A7C2ECAC4C92135BE3E9258331DDB0967C3D1D375B996F" +
                 "25B77811CCCC06A153B4CE6990A51A0258EA8437EDBEB701CB1F335993E3F484" +
                 "58BC1194BAD29BF683D5F3ECB984E31B7B9D2F6D947B39DEDE0279EE45B47F2F" +
                 "3D4EEEF93F9261F8F5A571AFBFB569C150370A78F6683D687CB677777B2E7ABE" +
                 "FCFC8F5F93501736997E8310EE0FD87AFAC5DA772BA277F88B44459FCA563555" +
                 "017CD0D66771437F8B6608AA1A665F88D846403E4C41AFEEDB9729C2B2511CFE" +
                 "228B50C1B152B2A60BBF61D8913E086210023A3AA499E423"
                 ),

            // China Union Pay 02
            buildCAPK("A000000333", "02", "03BB335A8549A03B87AB089D006F60852E4B8060", "00000003",
                "A3767ABD1B6AA69D7F3FBF28C092DE9ED1E658BA5F0909AF7A1CCD907373B721"+
                "0FDEB16287BA8E78E1529F443976FD27F991EC67D95E5F4E96B127CAB2396A94"+
                "D6E45CDA44CA4C4867570D6B07542F8D4BF9FF97975DB9891515E66F525D2B3C"+
                "BEB6D662BFB6C3F338E93B02142BFC44173A3764C56AADD202075B26DC2F9F7D"+
                "7AE74BD7D00FD05EE430032663D27A57"
                ),

            // China Union Pay 03
            buildCAPK("A000000333", "03", "87F0CD7C0E86F38F89A66F8C47071A8B88586F26", "00000003",
               "B0627DEE87864F9C18C13B9A1F025448BF13C58380C91F4CEBA9F9BCB214FF84"+
               "14E9B59D6ABA10F941C7331768F47B2127907D857FA39AAF8CE02045DD01619D"+
               "689EE731C551159BE7EB2D51A372FF56B556E5CB2FDE36E23073A44CA215D6C2"+
               "6CA68847B388E39520E0026E62294B557D6470440CA0AEFC9438C923AEC9B209"+
               "8D6D3A1AF5E8B1DE36F4B53040109D89B77CAFAF70C26C601ABDF59EEC0FDC8A"+
               "99089140CD2E817E335175B03B7AA33D"
               ),

            // China Union Pay 04
            buildCAPK("A000000333", "04", "F527081CF371DD7E1FD4FA414A665036E0F5E6E5", "00000003",
               "BC853E6B5365E89E7EE9317C94B02D0ABB0DBD91C05A224A2554AA29ED9FCB9D"+
               "86EB9CCBB322A57811F86188AAC7351C72BD9EF196C5A01ACEF7A4EB0D2AD63D"+
               "9E6AC2E7836547CB1595C68BCBAFD0F6728760F3A7CA7B97301B7E0220184EFC"+
               "4F653008D93CE098C0D93B45201096D1ADFF4CF1F9FC02AF759DA27CD6DFD6D7"+
               "89B099F16F378B6100334E63F3D35F3251A5EC78693731F5233519CDB380F5AB"+
               "8C0F02728E91D469ABD0EAE0D93B1CC66CE127B29C7D77441A49D09FCA5D6D97"+
               "62FC74C31BB506C8BAE3C79AD6C2578775B95956B5370D1D0519E37906B38473"+
               "6233251E8F09AD79DFBE2C6ABFADAC8E4D8624318C27DAF1"
               )
        };
    }
}
