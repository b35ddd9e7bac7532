/*
 * Declares the nested enums, response types and configuration parsers used by the RalteRenApi
 * partial class. Most response types pair a ResultType with the fields parsed from a reply. The
 * file-transfer responses hide their constructors, so they can only be built through Success or
 * Error factories. The two static parsers read a string value from a TemplateNode and map it to an
 * enum, throwing ArgumentOutOfRangeException when the value is unknown. A static lock object is
 * declared here for the whole class.
 */
using DeviceFramework;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;
using static DeviceFramework.Configuration;
using DeviceFramework.Data;
using static DeviceFramework.TransConfig;
using NorlaZa;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace RalteRen
{
    public partial class RalteRenApi : DeviceBase,
                                                        IDisposable
    {
        /// <summary>
        /// Being static, this one lock object is shared by every RalteRenApi instance in the
        /// process, so any code that locks on it is serialized across all instances, not just
        /// within one.
        /// </summary>
        private static readonly object TransactionContextLock = new object();

        /// <summary>
        /// Small value pair of the command result and the confirm status; "nq" drops the quotes in
        /// the debugger view.
        /// </summary>
        [DebuggerDisplay("{Result,nq}; {ConfirmStatus,nq}")]
        internal struct ConfirmResponse
        {
            public ResultType Result { get; set; }
            public ConfirmStatus ConfirmStatus { get; set; }
        }

        /// <summary>
        /// Byte-sized codes for where card data came from; Unknown is the catch-all member.
        /// </summary>
        public enum CardSource : byte
        {
            ContactlessMsd = 0x43,

            ContactlessEmv = 0x45,

            Keyed = 0x48,

            Msr = 0x4D,

            ContactQuickChip = 0x51,

            ContactlessQuickChip = 0x71,

            ContactEmv = 0x53,

            Wic = 0x57,

            CouponOrKeyCard = 0x63,

            Unknown = 0x3F
        }

        /// <summary>
        /// Each member shares its numeric value with a CardSource member, so a cast between the two
        /// enums maps Contactless to ContactlessMsd and Chip to ContactEmv.
        /// </summary>
        public enum EntryModeType : byte
        {
            Msr = 0x4D,

            Contactless = 0x43,

            Chip = 0x53,

            Keyed = 0x48
        }

        /// <summary>
        /// Members take the implicit values 0 to 3 in declaration order, so reordering them changes
        /// their numbers.
        /// </summary>
        private enum FilePacketType
        {
            First,
            Data,
            Last,
            Single
        }

        public enum ForcePaymentType : byte
        {
            Unconditional = 0x30,

            Conditional = 0x31
        }

        /// <summary>
        /// Implicit values 0 to 3, so default(FormElementType) is Text.
        /// </summary>
        public enum FormElementType
        {
            Text,
            Button,
            Image,
            Timeout
        }

        /// <summary>
        /// Numbering starts at 1, so default(IngenicoTransactionType) is 0, which matches no named
        /// member.
        /// </summary>
        public enum IngenicoTransactionType
        {
            Sale = 1,

            Void = 2,

            Return = 3,

            VoidReturn = 4,

            AccountVerify = 5
        }

        /// <summary>
        /// Unknown is 0, so an unset value of this type reads as Unknown rather than as a success.
        /// </summary>
        public enum OfflineReasonCode
        {
            Unknown = 0,

            NoErrorsPresent = 1,

            RequestNotValid = 2,

            MissingParameterFile = 3,

            MsrEncryptionError = 4
        }

        /// <summary>
        /// Unknown is 0, so an unset result is never mistaken for PinEntered.
        /// </summary>
        private enum PinEntryResult
        {
            Unknown                       = 0,
            PinEntered                    = 1,
            CancelledOrBadForm            = 2,
            InvalidLength                 = 3,
            InvalidIndex                  = 4,
            PinKeyPressed                 = 5,
            InvalidPrompt                 = 6,
            PanMismatch                   = 7,
            RequestDeclined               = 8,
            UnknownError                  = 9,
        }

        /// <summary>
        /// No member has value 0, so default(StateAction) is not one of the named actions.
        /// </summary>
        public enum StateAction : byte
        {
            Save     = 0x53,

            Restore  = 0x52, 

            Clear    = 0x43
        }

        public enum PaymentType : byte
        {
            Debit           = 0x41,

            Credit          = 0x42, 

            EbtCash         = 0x43,

            EbtFoodStamps   = 0x44,

            StoreCharge     = 0x45,

            Loyalty         = 0x46,

            PayPal          = 0x47,

            Emv             = 0x48
        }

        /// <summary>
        /// Values are sparse (6, 8, 9); other numbers cast to this enum have no name, and default
        /// is 0.
        /// </summary>
        public enum SoftResetType
        {
            StopAction                            = 6, 
            ClearLineItem                         = 8, 
            StopActionDoNotDisplayOffline         = 9, 
        }

        /// <summary>
        /// Value 2 has no member, so a raw 2 cast to StatusCode shows as the bare number.
        /// </summary>
        public enum StatusCode
        {
            Ok               = 0,
            Fail             = 1,
            InvalidMsgHeader = 3,
            UpdateListFail   = 4,
            SuspendListFail  = 5,
            UpdateTimerFail  = 6,
            TagListFail      = 7,
            InvalidTarget    = 8,
            InvalidLoadSrc   = 9,
            InvalidFilename  = 10,
            FileNotFound     = 11,
            InvalidCmdType   = 12
        }

        public enum TagDataCommandType : byte
        {
            TagDataOnly                    = 0x54,

            ResumeAndSkipBuiltInScreen     = 0x4A,

            ResumeAndRunBuiltInScreen      = 0x52,

            ClearSuspendListAndResume      = 0x47,

            CancelTransaction              = 0x43,

            RequestAac                     = 0x41,

            Fallback                       = 0x46
        }

        public enum TagDataFallbackType : byte
        {
            /// <summary>
            /// None is 0, so default(TagDataFallbackType) means no fallback.
            /// </summary>
            None         = 0x00,

            Chip         = 0x53,

            Contactless  = 0x43,

            Msr          = 0x4D
        }

        /// <summary>
        /// Implicit values 0 to 3 follow declaration order; the duration is only in the name, so
        /// Click150Ms is the default.
        /// </summary>
        public enum ToneDuration
        {
            Click150Ms,

            Short500Ms,

            Long1000Ms,

            Error500Ms
        }

        /// <summary>
        /// As with ToneDuration, values are implicit 0 to 3 and the frequency appears only in the
        /// member name.
        /// </summary>
        public enum ToneFrequency
        {
            LowTone4200Hz,

            MidTone6000Hz,

            HighTone9000Hz,

            ErrorTone3800Hz
        }

        /// <summary>
        /// Immutable after construction; the raw reason string is converted once and is not kept.
        /// </summary>
        public class OfflineResponse
        {
            public OfflineResponse(ResultType result, string reasonCode)
            {
                Result = result;
                ReasonCode = ConvertToReasonCode(reasonCode);
            }

            /// <summary>
            /// The mapping is exact string matching on four codes; any other string, including
            /// null, falls to Unknown. For example, "2000" gives RequestNotValid, while "2001"
            /// gives Unknown.
            /// </summary>
            private static OfflineReasonCode ConvertToReasonCode(string reasonCode)
            {
                switch (reasonCode)
                {
                    case "0000":
                        return OfflineReasonCode.NoErrorsPresent;

                    case "2000":
                        return OfflineReasonCode.RequestNotValid;

                    case "4000":
                        return OfflineReasonCode.MissingParameterFile;

                    case "9000":
                        return OfflineReasonCode.MsrEncryptionError;

                    default:
                        return OfflineReasonCode.Unknown;
                }
            }

            public ResultType Result { get; private set; }

            public OfflineReasonCode ReasonCode { get; private set; }
        }

        /// <summary>
        /// Every field is kept as the string it arrived as; nothing here parses sizes or versions
        /// into numbers.
        /// </summary>
        public class UnitDataResponse
        {
            public ResultType Result { get; set; }

            public string Manufacture { get; set; }

            public string Device { get; set; }

            public string UnitSerialNumber { get; set; }

            public string RamSize { get; set; }

            public string FlashSize { get; set; }

            public string DigitizerVersion { get; set; }

            public string SecurityModuleVersion { get; set; }

            public string OsVersion { get; set; }

            public string ApplicationVersion { get; set; }

            public string EftlVersion { get; set; }

            public string EftpVersion { get; set; }

            public string MobDevBatteryLevel { get; set; }

            public string MobDevBatteryChrgStat { get; set; }

            public string ManufacturingSerialNumber { get; set; }

            public string EmvDcKernelType { get; set; }

            public string EmvEngineKernelType { get; set; }

            public string ClessDiscoverKernelType { get; set; }

            public string ClessExpresspayV3KernelType { get; set; }

            public string ClessExpresspayV2KernelType { get; set; }

            public string ClessPaypassV3KernelType { get; set; }

            public string ClessPaypassV3AppType { get; set; }

            public string ClessVisaPaywaveKernelType { get; set; }

            public string ClessInteracKernelType { get; set; }

            public string ClessInterfaceIsSupported { get; set; }

            public string PciVersion { get; set; }

            public string ClessJspeedyKernelType { get; set; }

            public string ClessUpiKernelType { get; set; }

            public string ClessDpasKernelType { get; set; }
        }

        /// <summary>
        /// Counters and versions are held as strings, so a caller must parse values such as
        /// CountMsrSwipes before doing arithmetic.
        /// </summary>
        public class HealthStatsResponse
        {
            public ResultType Result { get; set; }

            public string CountMsrSwipes { get; set; }

            public string CountBadTrack1Reads { get; set; }

            public string CountBadTrack2Reads { get; set; }

            public string CountBadTrack3Reads { get; set; }

            public string CountSignatures { get; set; }

            public string CountReboot { get; set; }

            public string DeviceName { get; set; }

            public string SerialNumber { get; set; }

            public string OsVersion { get; set; }

            public string AppVersion { get; set; }

            public string SecurityLibVersion { get; set; }

            public string TdaVersion { get; set; }

            public string EftlVersion { get; set; }

            public string EftpVersion { get; set; }

            public string RamSize { get; set; }

            public string FlashSize { get; set; }

            public string ManufactureDate { get; set; }

            public string CpemType { get; set; }

            public string PenStatus { get; set; }

            public string AppName { get; set; }

            public string ManufactureId { get; set; }

            public string DigitizerVersion { get; set; }

            public string ManufacturingSerialNumber { get; set; }

            public string PciVersion { get; set; }
        }

        public class ApplicationIdResponse
        {
            public ResultType Result { get; set; }

            public string ApplicationName { get; set; }

            public string ApplicationVersion { get; set; }
        }

        public class ConfigurationReadResponse
        {
            public ResultType Result { get; set; }
            /// <summary>
            /// Not initialised here, so the list is null until a caller assigns it.
            /// </summary>
            public List<ConfigParameter> ConfigParams { get; set; }
        }

        /// <summary>
        /// The debugger shows group and index joined by an underscore, for example 3_12, followed
        /// by the value.
        /// </summary>
        [DebuggerDisplay("{Group,nq}_{Index,nq}: {Value}")]
        public class ConfigParameter
        {

            /// <summary>
            /// Group and index arrive as text and must parse as integers, or construction fails;
            /// value may stay null.
            /// </summary>
            public ConfigParameter(string group, string index, string value = null)
            {
                int groupInt;
                // NumberStyles.Integer accepts surrounding whitespace and a leading sign, so " 5"
                // and "-1" pass, while "5.0", "" and null fail. The invariant culture keeps
                // parsing independent of the machine locale.
                bool isGroupCorrect = int.TryParse(group, NumberStyles.Integer, CultureInfo.InvariantCulture, out groupInt);
                if (!isGroupCorrect)
                {
                    throw new ApplicationException("Configuration parameter group number is not a valid integer number");
                }

                int indexInt;
                bool isIndexCorrect = int.TryParse(index, NumberStyles.Integer, CultureInfo.InvariantCulture, out indexInt);
                if (!isIndexCorrect)
                {
                    throw new ApplicationException("Configuration parameter index number is not a valid integer number");
                }

                // Assignment happens only after both checks pass, so a ConfigParameter never holds
                // a half-parsed group or index.
                Group = groupInt;
                Index = indexInt;
                Value = value;
            }

            public int Group { get; private set; }

            public int Index { get; private set; }

            public string Value { get; private set; }
        }

        /// <summary>
        /// The private constructor forces use of the Success and Error factories, so Result is set
        /// on every instance.
        /// </summary>
        public class FindFileResponse
        {
            private FindFileResponse()
            {

            }

            /// <summary>
            /// On success Result is ResultType.Completed. On the Error paths FileLength and
            /// FileCrc32 stay 0, so Result must be checked before they are read.
            /// </summary>
            public static FindFileResponse Success(int fileLength, int crc32)
            {
                return new FindFileResponse {Result = ResultType.Completed, FileLength = fileLength, FileCrc32 = crc32};
            }

            /// <summary>
            /// Builds a fresh ResultType from the code and message, instead of reusing an existing
            /// result as the other overload does.
            /// </summary>
            public static FindFileResponse Error(CommandStatusType code, string message)
            {
                return new FindFileResponse { Result = new ResultType { Code = code, Message = message } };
            }

            public static FindFileResponse Error(ResultType result)
            {
                return new FindFileResponse {Result = result};
            }

            public ResultType Result { get; private set; }

            public int FileLength { get; private set; }

            public int FileCrc32 { get; private set; }
        }

        public class RetrieveFileResponse
        {
            private RetrieveFileResponse()
            {

            }

            public static RetrieveFileResponse Success(byte[] fileContent)
            {
                return new RetrieveFileResponse {Result = ResultType.Completed, FileContent = fileContent};
            }

            public static RetrieveFileResponse Error(CommandStatusType code, string message)
            {
                return new RetrieveFileResponse { Result = new ResultType { Code = code, Message = message } };
            }

            public static RetrieveFileResponse Error(ResultType result)
            {
                return new RetrieveFileResponse {Result = result};
            }

            public ResultType Result { get; private set; }

            public byte[] FileContent { get; private set; }
        }

        /// <summary>
        /// Same factory pattern as RetrieveFileResponse, with block position and CRC added for
        /// transfers done in pieces.
        /// </summary>
        public class RetrieveFileBlockResponse
        {
            private RetrieveFileBlockResponse()
            {

            }


            /// <summary>
            /// Only this factory sets the block fields; the Error factories leave BlockNumber,
            /// TotalBlocks and Crc32 at 0.
            /// </summary>
            public static RetrieveFileBlockResponse Success(byte[] fileContent, int blockNumber, int totalBlocks, uint crc32)
            {
                return new RetrieveFileBlockResponse
                {
                    Result = ResultType.Completed,
                    FileContent = fileContent,
                    BlockNumber = blockNumber,
                    TotalBlocks = totalBlocks,
                    Crc32 = crc32
                };
            }

            public static RetrieveFileBlockResponse Error(CommandStatusType code, string message)
            {
                return new RetrieveFileBlockResponse { Result = new ResultType { Code = code, Message = message } };
            }

            public static RetrieveFileBlockResponse Error(ResultType result)
            {
                return new RetrieveFileBlockResponse { Result = result };
            }

            public ResultType Result { get; private set; }

            public int BlockNumber { get; private set; }

            public int TotalBlocks { get; private set; }

            public uint Crc32 { get; private set; }

            /// <summary>
            /// Compares the current block with the total: block 4 of 5 gives true, block 5 of 5
            /// gives false. Error responses have both values at 0, so they report false.
            /// </summary>
            public bool IsMoreBlocksPending
            {
                get
                {
                    return BlockNumber < TotalBlocks;
                }
            }

            public byte[] FileContent { get; private set; }
        }

        public class GetVariableResponse
        {
            public GetVariableResponse(ResultType result, string id, string value)
            {
                Result = result;
                Id = id;
                Value = value;
            }

            /// <summary>
            /// A failed result prints as the result itself; only a completed one prints the id and
            /// the quoted value.
            /// </summary>
            public override string ToString()
            {
                if (!Result.IsCompleted)
                {
                    return Result.ToString();
                }

                // For example, id "X" with value "abc" prints as X: followed by the value in the
                // form ToQuoted gives.
                return $"{Id}: {Value.ToQuoted()}";
            }

            public ResultType Result { get; private set; }

            public string Value { get; private set; }

            public string Id { get; private set; }
        }

        [DebuggerDisplay("{Type,nq}, Id: {Id,nq}, Content: {Content}.")]
        public class FormElement
        {
            public FormElement(FormElementType type, string id, string content)
            {
                Type = type;
                Id = id;
                Content = content;
            }

            public FormElementType Type { get; private set; }

            public string Id { get; private set; }

            public string Content { get; private set; }
        }

        /// <summary>
        /// ButtonsStates stays null unless the caller passes button states, so null means none were
        /// supplied.
        /// </summary>
        public class DisplayFormResponse
        {
            public DisplayFormResponse(ResultType result, Parameter[] buttonsStates = null)
            {
                Result = result;
                ButtonsStates = buttonsStates;
            }

            public ResultType Result { get; private set; }

            public Parameter[] ButtonsStates { get; private set; }
        }

        /// <summary>
        /// Number is only meaningful when Result reports success.
        /// </summary>
        public class NumericInputResponse
        {
            public NumericInputResponse(ResultType result, decimal number)
            {
                Result = result;
                Number = number;
            }

            /// <summary>
            /// Leaves Number at 0m, which looks the same as an entered zero, so Result must be
            /// checked first.
            /// </summary>
            public NumericInputResponse(ResultType result)
            {
                Result = result;
            }

            public ResultType Result { get; private set; }

            public decimal Number { get; private set; }
        }

        /// <summary>
        /// A left and right text pair, for example a description and an amount on one line.
        /// </summary>
        [DebuggerDisplay("{Left}, {Right}")]
        private class LineItem
        {
            public string Left
            {
                get { return _left; }
                set { _left = value; }
            }

            public string Right
            {
                get { return _right; }
                set { _right = value; }
            }

            public int Length
            {
                // Null parts count as 0, because the setters accept null even though both fields
                // start empty. For example, Left "Milk" and Right "2.99" give 8, and Left null
                // with Right "2.99" gives 4.
                get { return (_left != null ? _left.Length : 0) + (_right != null ? _right.Length : 0); }
            }

            #region Private

            private string _left = String.Empty, _right = String.Empty;

            #endregion
        }

        /// <summary>
        /// ExpiryDate is nullable, so a missing or unparsed date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        private class TrackParameters
        {
            public string Pan { get; set; }

            public string ServiceCode { get; set; }

            public DateTime? ExpiryDate { get; set; }
        }

        /// <summary>
        /// ResponseTime has a private setter and is set only in the constructor, so it records when
        /// the object was created, in UTC.
        /// </summary>
        public class ReadCardResponse
        {
            public ReadCardResponse()
            {
                ResponseTime = DateTime.UtcNow;
            }

            public ResultType Result { get; set; }

            public DateTime ResponseTime { get; private set; }

            public ReadCardExitType ExitType { get; set; }

            public CardSource CardSource { get; set; }

            public String Track1 { get; set; }

            public String Track2 { get; set; }

            public String Track3 { get; set; }
        }

        public class TagDataResponse
        {
            public ResultType Result { get; set; }

            public Parameter[] Tags { get; set; }
        }

        /// <summary>
        /// Being a struct, this response is copied on assignment, and its default has an unset
        /// Result and a null CardStatus.
        /// </summary>
        public struct GetCardStatusResponse
        {
            public ResultType Result { get; set; }

            public string CardStatus { get; set; }
        }

        /// <summary>
        /// Unlike GetCardStatusResponse, the card status here is a typed CardStatusType instead of
        /// a raw string.
        /// </summary>
        public class GetTxnAndCardStatusResponse
        {
            public ResultType Result { get; set; }
            public CardStatusType CardStatus { get; set; }
            public IngenicoTransactionStep TransactionStep { get; set; }
        }

        public class GetSignatureBlocksResponse
        {
            public ResultType Result { get; set; }

            public int SignatureBlocksCount { get; set; }
        }

        #region Config parsers

        /// <summary>
        /// Maps the node's two-character string to a physical card kind. Both "03" and "98" give
        /// NonEmvCard, and anything else, including null, throws ArgumentOutOfRangeException naming
        /// rootNode.
        /// </summary>
        private static CardPhysicalType GetCardPhysicalType(TemplateNode rootNode, string nodeName)
        {
            var value = rootNode.GetVariableNodeValueRef<string>(nodeName);

            switch (value)
            {
                case "00":
                    return CardPhysicalType.GenericSmartCard;

                case "01":
                    return CardPhysicalType.WicSmartCard;

                case "02":
                    return CardPhysicalType.EmvSmartCard;

                case "03":
                case "98":
                    return CardPhysicalType.NonEmvCard;

                case "99":
                    return CardPhysicalType.DamagedAndInvalidCard;

                default:
                    throw new ArgumentOutOfRangeException("rootNode", String.Format("The value of the parameter {0} is {1} is unknown.", nodeName.ToQuoted(), value.ToQuoted()));
            }
        }

        /// <summary>
        /// Maps a node value to a member of T by the code point of its first character. T must be
        /// an enum, or Enum.GetValues throws. Null or empty values throw before any lookup.
        /// </summary>
        private static T ParseEnum<T>(TemplateNode rootNode, string nodeName) where T : struct
        {
            var value = rootNode.GetVariableNodeValueRef<string>(nodeName);

            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentOutOfRangeException("rootNode", String.Format("The value {0} of the parameter {1} is unknown.", value.ToQuoted(), nodeName.ToQuoted()));
            }

            // Only the first character is used; for "ab", just 'a' (code 97) is compared, and the
            // rest of the string is ignored.
            var memberValue = value[0];

            // Members are converted to int and compared with the character code, so any enum used
            // here must carry character codes as member values. The first matching member in
            // Enum.GetValues order is returned.
            foreach (object enumValue in Enum.GetValues(typeof(T)))
            {
                if (Convert.ToInt32(enumValue, CultureInfo.InvariantCulture) == memberValue)
                {
                    return (T) Enum.ToObject(typeof(T), enumValue);
                }
            }

            // Reached when no member's value equals the first character, so an unknown letter
            // fails loudly instead of giving a default member.
            throw new ArgumentOutOfRangeException("rootNode", String.Format("The value {0} of the parameter {1} is unknown.", value.ToQuoted(), nodeName.ToQuoted()));
        }

        #endregion
    }
}
