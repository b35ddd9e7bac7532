using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.Data;


namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// What a card read returned: the card's data, how it was read and, for chip cards, the tags.
    /// </summary>
    public class CardEntryResult
    {
        public ResultType Result { get; set; }
        public CardReadResultType CardReadResult { get; set; }
        public DateTime CardReadTime { get; set; }
        public CardEntryMode PosEntryMode { get; set; }
        public string PAN { get; set; }
        public string ServiceCode { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string Track1 { get; set; }
        public string Track2 { get; set; }
        public string Track3 { get; set; }
        public string SelectedAid { get; set; }
        public CvmMethodType? SelectedCvm { get; set; }
        public bool IsQuickChip { get; set; }
        public IReadOnlyCollection<Parameter> ResponseList { get; set; }

        /// <summary>
        /// The value of a tag the card read returned, or null.
        /// </summary>
        public byte[] GetTagValue(string tag)
        {
            return ResponseList.GetParameterValue<byte[]>(tag);
        }
    }

    public class KeyedData
    {
        public ResultType Result { get; set; }
        public string PAN { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string CVV { get; set; }
        public bool? IsCardPresent { get; set; }
    }

    public class EncryptedData
    {
        public ResultType Result { get; set; }
        public EncryptionType Encryption { get; set; }
        public bool IsBlobContainEncryptedData { get; set; }
        public string Blob1 { get; set; }
    }

    public class EncryptedPinData
    {
        public ResultType Result { get; set; }
        public string DeviceMessage { get; set; }
        public bool IsOnlinePin { get; set; }
        public bool IsPinBypassed { get; set; }
        public string PinBlock { get; set; }
        public string PinKsn { get; set; }
        public IReadOnlyCollection<Parameter> UpdatedTags { get; set; }
    }

    /// <summary>
    /// Outcome of the first GEN AC: the card's cryptogram data, the PIN result and the tags.
    /// </summary>
    public class TransactionInitiationResponse
    {
        public ResultType Result { get; set; }
        public CardReadResultType ResponseCode { get; set; }
        public byte[] CID { get; set; }
        public byte[] TVR { get; set; }
        public byte[] TSI { get; set; }
        public PinResultType PinResult { get; set; }
        public string PinBlock { get; set; }
        public string PinKsn { get; set; }
        public bool SignatureFlag { get; set; }
        public IReadOnlyCollection<Parameter> Tags { get; set; }
    }

    /// <summary>
    /// Outcome of the second GEN AC.
    /// </summary>
    public class TransactionCompletionResponse
    {
        public ResultType Result { get; set; }
        public byte[] AC { get; set; }
        public byte[] CID { get; set; }
        public byte[] TVR { get; set; }
        public byte[] TSI { get; set; }
        public byte[] ARC { get; set; }
        public byte[] ScriptResults { get; set; }
        public IReadOnlyCollection<Parameter> Tags { get; set; }

        /// <summary>
        /// The tags, with the completion values (9F26, 9F27, 95, 9B, 8A) in place of theirs.
        /// </summary>
        public IReadOnlyCollection<Parameter> ToParametersCollection()
        {
            var values = new List<Parameter>();
            if (AC != null) values.Add(new Parameter("9F26", AC));
            if (CID != null) values.Add(new Parameter("9F27", CID));
            if (TVR != null) values.Add(new Parameter("95", TVR));
            if (TSI != null) values.Add(new Parameter("9B", TSI));
            if (ARC != null) values.Add(new Parameter("8A", ARC));
            return (Tags ?? new Parameter[0]).MergeParameters(values);
        }
    }

    /// <summary>
    /// A message in two forms: for the POS and for the device display.
    /// </summary>
    public class ReplyMessageType
    {
        public string Pos { get; set; }
        public string Device { get; set; }
    }

    /// <summary>
    /// Result of a step after the host answered: completed, or an error with the text for the POS
    /// and for the device display.
    /// </summary>
    public class DeviceResponseType
    {
        public ResultType Result { get; set; }
        public string DeviceMessage { get; set; }

        public bool IsCompleted => Result.IsCompleted;
        public bool IsNotCompleted => Result.IsNotCompleted;

        public static DeviceResponseType Completed => new DeviceResponseType { Result = ResultType.Completed };

        public static DeviceResponseType Error(CommandStatusType code, string message, string deviceMessage)
        {
            return new DeviceResponseType { Result = new ResultType(code, message), DeviceMessage = deviceMessage };
        }
    }

    /// <summary>
    /// The three-digit service code of a magnetic stripe; its first digit tells whether the card
    /// has a chip (2 or 6).
    /// </summary>
    public class ServiceCodeData
    {
        public string ServiceCode { get; private set; }
        public TechnologyType Technology { get; private set; }
        public AllowedServicesType AllowedServices { get; private set; }

        public ServiceCodeData(string serviceCode)
        {
            if (serviceCode == null || serviceCode.Length != 3 || !serviceCode.All(Char.IsDigit))
                throw new ArgumentException("Invalid service code '" + serviceCode + "'", nameof(serviceCode));
            ServiceCode = serviceCode;
            Technology = serviceCode[0] == '2' || serviceCode[0] == '6' ? TechnologyType.Chip : TechnologyType.MagneticStripe;
            switch (serviceCode[2])
            {
                case '0': case '1': case '6':
                    AllowedServices = AllowedServicesType.NoRestrictions;
                    break;
                case '2': case '5': case '7':
                    AllowedServices = AllowedServicesType.GoodsAndServicesOnly;
                    break;
                case '3':
                    AllowedServices = AllowedServicesType.ATMOnly;
                    break;
                case '4':
                    AllowedServices = AllowedServicesType.CashOnly;
                    break;
                default:
                    AllowedServices = AllowedServicesType.Other;
                    break;
            }
        }
    }

    public static class CommandParameters
    {
    }
}
