using System;
using System.Linq;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Signature capture settings for device parameter group "9". Same pattern as the contactless
    /// settings: string values, null clears, setters check format and limits.
    /// </summary>
    public class Signature : DeviceConfiguration
    {
        /// <summary>
        /// "9" selects the device parameter group for these indexes.
        /// </summary>
        public Signature(): base("9")
        {
            // Indexes skip 3 and 9 to 11; each Index names a fixed position in the group.
            // Properties are found by name through reflection, so a rename must update the string
            // too or construction fails.
            Properties.Add(new Property() { Index = "1", Name = PropertyName(() => MaxTimeAllowedForSignature), Getter = BuildGetter(() => MaxTimeAllowedForSignature), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MaxTimeAllowedForSignature").SetMethod) });
            Properties.Add(new Property() { Index = "2", Name = PropertyName(() => SendMessageWhenSignatureReady), Getter = BuildGetter(() => SendMessageWhenSignatureReady), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("SendMessageWhenSignatureReady").SetMethod) });
            Properties.Add(new Property() { Index = "4", Name = PropertyName(() => MaxTimeToAllowBeforeSigning), Getter = BuildGetter(() => MaxTimeToAllowBeforeSigning), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MaxTimeToAllowBeforeSigning").SetMethod) });
            Properties.Add(new Property() { Index = "5", Name = PropertyName(() => SignatureEncodingFormat), Getter = BuildGetter(() => SignatureEncodingFormat), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("SignatureEncodingFormat").SetMethod) });
            Properties.Add(new Property() { Index = "6", Name = PropertyName(() => SaveStateOnSignatureCaptureRequest), Getter = BuildGetter(() => SaveStateOnSignatureCaptureRequest), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("SaveStateOnSignatureCaptureRequest").SetMethod) });
            Properties.Add(new Property() { Index = "7", Name = PropertyName(() => MinimumAcceptableSignatureSize), Getter = BuildGetter(() => MinimumAcceptableSignatureSize), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MinimumAcceptableSignatureSize").SetMethod) });
            Properties.Add(new Property() { Index = "8", Name = PropertyName(() => DisplaySignatureUntilDownload), Getter = BuildGetter(() => DisplaySignatureUntilDownload), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("DisplaySignatureUntilDownload").SetMethod) });
            Properties.Add(new Property() { Index = "12", Name = PropertyName(() => NumberOfBytesInSignaturBlock), Getter = BuildGetter(() => NumberOfBytesInSignaturBlock), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("NumberOfBytesInSignaturBlock").SetMethod) });
            Properties.Add(new Property() { Index = "13", Name = PropertyName(() => AutomaticSignatureAcceptanceTimeout), Getter = BuildGetter(() => AutomaticSignatureAcceptanceTimeout), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("AutomaticSignatureAcceptanceTimeout").SetMethod) });
            Properties.Add(new Property() { Index = "14", Name = PropertyName(() => MaximumAllowableSignatureSize), Getter = BuildGetter(() => MaximumAllowableSignatureSize), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MaximumAllowableSignatureSize").SetMethod) });
            Properties.Add(new Property() { Index = "15", Name = PropertyName(() => MessageResponseType), Getter = BuildGetter(() => MessageResponseType), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("MessageResponseType").SetMethod) });
            Properties.Add(new Property() { Index = "16", Name = PropertyName(() => ScalingSignatureFactor), Getter = BuildGetter(() => ScalingSignatureFactor), Setter = BuildSetter<DeviceConfiguration, string>(GetType().GetProperty("ScalingSignatureFactor").SetMethod) });
        }
        private string _maxTimeAllowedForSignature;        
        private string _sendMessageWhenSignatureReady;        
        private string _maxTimeToAllowBeforeSigning;        
        private string _signatureEncodingFormat;        
        private string _saveStateOnSignatureCaptureRequest;        
        private string _minimumAcceptableSignatureSize;        
        private string _displaySignatureUntilDownload;         
        private string _numberOfBytesInSignaturBlock;        
        private string _automaticSignatureAcceptanceTimeout;        
        private string _maximumAllowableSignatureSize;        
        private string _messageResponseType;        
        private string _scalingSignatureFactor;        

        /// <summary>
        /// DE88 TAG – MaxTimeAllowedForSignature.
        /// This parameter sets the maximum number of seconds a signature prompt will remain active when the device requests the guest to sign the device.
        /// </summary>Digits 1-5
        public string MaxTimeAllowedForSignature
        {
            get { return _maxTimeAllowedForSignature; }
            set
            {
                // Null bypasses both checks and clears the setting.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "MaxTimeAllowedForSignature");
                    }  

                    // Int32.Parse runs only after the digit check, so it never sees a sign or
                    // letters. A digit string longer than ten characters, or above Int32.MaxValue,
                    // makes Int32.Parse throw OverflowException instead of the ArgumentException
                    // below. An empty string reaching here would make Int32.Parse throw
                    // FormatException. Example: "65000" is accepted, "65001" is rejected.
                    if (Int32.Parse(value) > 65000)
                    {
                        throw new ArgumentException("Value must be between 0 and 65000, inclusive.", "MaxTimeAllowedForSignature");
                    }
                }
                _maxTimeAllowedForSignature = value;
            }
        }

        /// <summary>
        /// DE88 TAG – SendMessageWhenSignatureReady.
        /// Flag to send to application the message SignatureCaptureEvent:responses=0x01 when the signature capture is completed and signature data is available. (0=Application will not be informed, 1 = Application will be informed)
        /// </summary>Digit 2
        public string SendMessageWhenSignatureReady
        {
            get { return _sendMessageWhenSignatureReady; }
            set
            {
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "SendMessageWhenSignatureReady");
                }
                _sendMessageWhenSignatureReady = value;
            }
        }

        /// <summary>
        /// DE88 TAG – MaxTimeToAllowBeforeSigning.
        /// This parameter sets the amount of time ( if extra time is needed to acknowledge the signature prompt on the device) before the signature prompt and capture process are initiated.
        /// </summary>Digit 4-8
        public string MaxTimeToAllowBeforeSigning
        {
            get { return _maxTimeToAllowBeforeSigning; }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "MaxTimeToAllowBeforeSigning");
                    } 

                    // Same bound and same parse order as MaxTimeAllowedForSignature: digits first,
                    // then the 65000 ceiling, with overflow on very long strings surfacing from
                    // Int32.Parse.
                    if (Int32.Parse(value) > 65000)
                    {
                        throw new ArgumentException("Value must be between 0 and 65000, inclusive.", "MaxTimeToAllowBeforeSigning");
                    }
                }
                _maxTimeToAllowBeforeSigning = value;
            }
        }
        /// <summary>
        /// DE88 TAG – SignatureEncodingFormat.
        /// This parameter sets how the signature data will be returned.
        /// </summary>Digits 9-12
        public string SignatureEncodingFormat
        {
            get { return _signatureEncodingFormat; }
            set
            {
                // Exact match against "9" or "11" only; "10" and "09" are rejected.
                if (value != null && !value.Equals("9") && !value.Equals("11"))
                {
                    throw new ArgumentException("Must be either '9' or '11'.", "SignatureEncodingFormat");
                }
                _signatureEncodingFormat = value;
            }
        }

        /// <summary>
        /// DE88 TAG – SaveStateOnSignatureCaptureRequest.
        /// This parameter sets if the voice message and/or display prompt should be saved on the device until the signature capture process is initiated.
        /// </summary>Digit 6
        public string SaveStateOnSignatureCaptureRequest
        {
            get { return _saveStateOnSignatureCaptureRequest; }
            set
            {
                // Exact flag check; only "0", "1" or null are stored.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "SaveStateOnSignatureCaptureRequest");
                }
                _saveStateOnSignatureCaptureRequest = value;
            }
        }
        /// <summary>
        /// DE88 TAG – MinimumAcceptableSignatureSize.
        /// This parameter sets number of bytes requited for a valid signature. from 1 to 1000
        /// </summary>Digit 7
        public string MinimumAcceptableSignatureSize
        {
            get { return _minimumAcceptableSignatureSize; }
            set
            {
                // Digits only; no numeric range is enforced in this setter.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "MinimumAcceptableSignatureSize");
                    } 
                }
                _minimumAcceptableSignatureSize = value;
            }
        }
        /// <summary>
        /// DE88 TAG – DisplaySignatureUntilDownload.
        /// This indicator is used to tell the device to display the signature until the signature is downloaded by the application.
        /// </summary>Digit 8
        public string DisplaySignatureUntilDownload
        {
            get { return _displaySignatureUntilDownload; }
            set
            {
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "DisplaySignatureUntilDownload");
                }
                _displaySignatureUntilDownload = value;
            }
        }

        /// <summary>
        /// DE88 TAG – NumberOfBytesInSignaturBlock.
        /// This parameter sets the number of bytes that will be returned in each signature message. The signature data will be sent in multiple messages until all data are sent. The range is 1 to 1000.
        /// </summary>Digit 12 to 16
        public string NumberOfBytesInSignaturBlock
        {
            get { return _numberOfBytesInSignaturBlock; }
            set
            {
                // Checks digits, then parses with Int32.Parse; strings too long for an Int32 throw
                // OverflowException from the parse rather than ArgumentException.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "NumberOfBytesInSignaturBlock");
                    } 

                    // The limit applied matches the error message: 1 to 1000, inclusive.
                    int blockSize = Int32.Parse(value);
                    if (blockSize < 1 || blockSize > 1000)
                    {
                        throw new ArgumentException("Value must be between 1 and 1000, inclusive.", "NumberOfBytesInSignaturBlock");
                    }
                }
                _numberOfBytesInSignaturBlock = value;
            }
        }

        /// <summary>
        /// DE88 TAG – AutomaticSignatureAcceptanceTimeout.
        /// This parameter sets the maximum to wait (in seconds) to confirm the automatic acceptance of the signature, unless the host wants to save the signature. If timeout occurs, then Signature Capture Response Message shall be sent to the host. To disable: set to zero.
        /// </summary>Digit 13
        public string AutomaticSignatureAcceptanceTimeout
        {
            get { return _automaticSignatureAcceptanceTimeout; }
            set
            {
                // Null clears the setting; "0" is stored like any other value in range.
                if (value != null)
                {
                    if (!IsAllDigits(value))
                    {
                        throw new ArgumentException("Must contain only digits.", "AutomaticSignatureAcceptanceTimeout");
                    }  

                    // Upper bound is 65000 inclusive; any digit string at or below it passes,
                    // including leading zeros such as "00030", which is stored as given.
                    if (Int32.Parse(value) > 65000)
                    {
                        throw new ArgumentException("Value must be between 0 and 65000, inclusive.", "AutomaticSignatureAcceptanceTimeout");
                    }
                }
                _automaticSignatureAcceptanceTimeout = value;
            }
        }
        /// <summary>
        /// DE88 TAG – MaximumAllowableSignatureSize.
        /// This parameter sets the maximum allowable signature capture size (Maximum 65000). If value is zero then any size signature greater than MinimumAcceptableSignatureSize is allowable.
        /// </summary>Digits  17-21
        public string MaximumAllowableSignatureSize
        {
            get { return _maximumAllowableSignatureSize; }
            set
            {
                // Stored with no digit or range check, so non-numeric text reaches the device
                // unchanged.
                _maximumAllowableSignatureSize = value;
            }
        }
        /// <summary>
        /// DE88 TAG – MessageResponseType.
        /// This indicator is used to tell if the response message should mirror the requested message content as described on this manual or if it should follow the released ALPS documentation .
        /// </summary>Digit 15
        public string MessageResponseType
        {
            get { return _messageResponseType; }
            set
            {
                // Exact flag check; only "0", "1" or null pass.
                if (value != null && !value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "MessageResponseType");
                }
                _messageResponseType = value;
            }
        }
        /// <summary>
        /// DE88 TAG – ScalingSignatureFactor.
        /// This indicator is used to tell if the response messages need to scale signature data and get the size as parameter MaximumAllowableSignatureSize. 0 means no scaling.
        /// </summary>Digit 16
        public string ScalingSignatureFactor
        {
            get { return _scalingSignatureFactor; }
            set
            {
                // Accepts exactly one of the strings "0" to "5"; multi-character forms such as
                // "05" are rejected because each comparison is an exact match.
                if (value != null && !value.Equals("0") && !value.Equals("1") && !value.Equals("2") && !value.Equals("3") && !value.Equals("4") && !value.Equals("5"))
                {
                    throw new ArgumentException("Must be one of ('0', '1', '2', '3', '4', '5').", "ScalingSignatureFactor");
                }
                _scalingSignatureFactor = value;
            }
        }
    }
}
