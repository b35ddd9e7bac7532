/*
 * Holds a payment device's identity, capability flags and receipt signature settings, and
 * translates device kernel versions into the versions used in requests. The IniConfig constructor
 * reads the "Device" section into the properties, falling back to the same defaults the backing
 * fields start with. A kernel mapping string is split into brand, device-kernel and request-kernel
 * tuples that GetRequestKernelVersion searches. StandardResponse pairs a result with a response
 * code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DeviceFramework.CommonTypes;

namespace DeviceFramework
{
    public class DeviceConfig
    {
        private IniConfig Ini { get; set; }


        private bool _isMsrReaderPresent = true;
        private bool _isIccReaderPresent = true;
        private bool _isScreenPresent = true;
        private bool _isPinPadPresent = true;
        /// <summary>
        /// Starts null and stays null until SupportedFirmware is first assigned, so
        /// IsDeviceFirmwareSupported must not be read before then.
        /// </summary>
        private string[] _supportedFirmware;
        private bool _isDeviceSupportSignature = true;
        private bool _isInvalidPinRequiresCardEntry = true;
        private int _receiptSignaturePenSize = 4;
        private int _receiptSignatureWidth = 380;
        private string _receiptSignatureImageFormat = "BMP";
        private string _deviceProcessorName;

        private Dictionary<Brand, string> _deviceCtlsVersions = new Dictionary<Brand, string>();
        /// <summary>
        /// Readonly so the same list instance is cleared and refilled in place, and callers holding
        /// KernelVersionsMapping always see the current entries.
        /// </summary>
        private readonly List<Tuple<Brand, string, string>> _kernelVersionsMapping = new List<Tuple<Brand, string, string>>();

        #region device attributes


        public string DeviceMake { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DeviceKernelVersion { get; set; }
        public string DeviceFirmwareFullVersion { get; set; }
        public string DeviceOsVersion { get; set; }

        public Dictionary<Brand, string> DeviceCtlsVersions
        {
            get
            {
                return _deviceCtlsVersions;
            }
            set
            {
                _deviceCtlsVersions = value;
            }
        }

        public string DeviceProcessorName
        {
            get
            {
                return _deviceProcessorName;
            }
            set
            {
                // A null, empty or whitespace value is ignored and the previous name is kept,
                // which is null for a new instance.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                _deviceProcessorName = value;
            }
        }

        public bool IsDeviceEncrypted { get; set; } = false;

        public EncryptionType DeviceEncryptionType { get; set; }

        public bool IsMsrReaderPresent
        {
            get
            {
                return _isMsrReaderPresent;
            }
            set
            {
                _isMsrReaderPresent = value;
            }
        }

        public bool IsIccReaderPresent
        {
            get
            {
                return _isIccReaderPresent;
            }
            set
            {
                _isIccReaderPresent = value;
            }
        }

        public bool IsScreenPresent
        {
            get
            {
                return _isScreenPresent;
            }
            set
            {
                _isScreenPresent = value;
            }
        }
        public bool IsPinPadPresent
        {
            get
            {
                return _isPinPadPresent;
            }
            set
            {
                _isPinPadPresent = value;
            }
        }
        public bool IsInvalidPinRequiresCardEntry
        {
            get
            {
                return _isInvalidPinRequiresCardEntry;
            }
            set
            {
                _isInvalidPinRequiresCardEntry = value;
            }
        }

        public string[] SupportedFirmware
        {
            get
            {
                return _supportedFirmware;
            }
            // Appends rather than replaces once an array exists: with {"1.0"} already held,
            // assigning {"2.0"} leaves {"1.0","2.0"}. The first assignment stores the given array
            // as is.
            set
            {
                _supportedFirmware = _supportedFirmware != null
                    ? _supportedFirmware.Concat(value).ToArray()
                    : value;
            }
        }

        public List<Tuple<Brand, string, string>> KernelVersionsMapping
        {
            get
            {
                return _kernelVersionsMapping;
            }
        }

        public bool IsDeviceSupportSignature
        {
            get
            {
                return _isDeviceSupportSignature;
            }
            set
            {
                _isDeviceSupportSignature = value;
            }
        }

        /// <summary>
        /// A "*" entry accepts any firmware, so {"*"} is supported even when DeviceFirmwareVersion
        /// is null; otherwise the version must match an entry exactly, including case.
        /// </summary>
        public bool IsDeviceFirmwareSupported => SupportedFirmware.Contains(DeviceFirmwareVersion) || SupportedFirmware.Contains("*");

        public bool PreferForms { get; set; }

        

        public bool DisableEmvEntry { get; set; }

        public bool EnablePassthrough { get; set; }

        public bool UseFirstLineForSingleLineMsg { get; set; }

        public bool IsDeviceConfigured { get; set; }

        public bool DeviceCanPrint { get; set; }

        public int ReceiptSignaturePenSize
        {
            get
            {
                return _receiptSignaturePenSize;
            }
            set
            {
                _receiptSignaturePenSize = value;
            }
        }

        public int ReceiptSignatureWidth
        {
            get
            {
                return _receiptSignatureWidth;
            }
            set
            {
                _receiptSignatureWidth = value;
            }
        }

        public string ReceiptSignatureImageFormat
        {
            get
            {
                return _receiptSignatureImageFormat;
            }
            set
            {
                _receiptSignatureImageFormat = value;
            }
        }

        public bool SkipStartupForm { get; set; }
        #endregion

        /// <summary>
        /// Every setting read here comes from the "Device" section, and each default mirrors the
        /// matching field initializer, so a missing key leaves the same value the parameterless
        /// constructor would.
        /// </summary>
        public DeviceConfig(IniConfig ini)
        {
            Ini = ini;
            // This is the first assignment for a new instance, so the setter stores the array
            // directly instead of concatenating.
            SupportedFirmware = Ini.GetStringArray("Device", "SupportedFirmware", new string[0], ',').ToArray();
            // A null default makes UpdateKernelVersionMappings return early, leaving the mapping
            // list empty when the key is absent.
            UpdateKernelVersionMappings(Ini.GetString("Device", "KernelVersionsMapping", null));
            DeviceProcessorName = Ini.GetString("Device", "Processor", "FirstData");
            #region Device Specific Config
            PreferForms = Ini.GetBoolean("Device", "PreferForms", true);
            DisableEmvEntry = Ini.GetBoolean("Device", "DisableEmvEntry", false);
            EnablePassthrough = Ini.GetBoolean("Device", "EnablePassthrough", false);
            UseFirstLineForSingleLineMsg = Ini.GetBoolean("Device", "UseFirstLineForSingleLineMsg", true);
            IsInvalidPinRequiresCardEntry = Ini.GetBoolean("Device", "InvalidPinRequiresCardEntry", true);
            IsDeviceConfigured = Ini.GetBoolean("Device", "IsDeviceConfigured", false);
            IsDeviceSupportSignature = Ini.GetBoolean("Device", "IsDeviceSupportSignature", true);
            ReceiptSignaturePenSize = Ini.GetInt("Device", "ReceiptSignaturePenSize", 4);
            ReceiptSignatureWidth = Ini.GetInt("Device", "ReceiptSignatureWidth", 380);
            ReceiptSignatureImageFormat = Ini.GetString("Device", "ReceiptSignatureImageFormat", "BMP");
            SkipStartupForm = Ini.GetBoolean("Device", "IsSkipStartupForm", false);
            #endregion

        }

        /// <summary>
        /// Leaves Ini null and keeps only the field initializers, so SupportedFirmware and the
        /// kernel mappings start unset or empty.
        /// </summary>
        public DeviceConfig()
        {

        }

        /// <summary>
        /// Expects entries like "BrandName, 0411:0412" separated by semicolons. Blank input returns
        /// before Clear, so existing mappings survive; otherwise all old entries are dropped first.
        /// Malformed entries are skipped silently by AddBrandMapping, so the result may hold fewer
        /// tuples than entries.
        /// </summary>
        public void UpdateKernelVersionMappings(string mappings)
        {
            if (string.IsNullOrWhiteSpace(mappings))
            {
                return;
            }

            KernelVersionsMapping.Clear();
            var mapps = mappings.Split(';');
            foreach (var mapp in mapps)
            {
                AddBrandMapping(mapp.Trim());
            }
        }

        /// <summary>
        /// The first tuple matching both brand and kernel wins, so a later duplicate for the same
        /// pair is never used. With a mapping (brand, "0411", "0412"), asking for "0411" returns
        /// "0412"; any unmapped version comes back unchanged.
        /// </summary>
        public string GetRequestKernelVersion(Brand brand, string deviceKernelVersion)
        {
            foreach (var version in KernelVersionsMapping)
            {
                if (version.Item1 == brand && version.Item2 == deviceKernelVersion)
                {
                    return version.Item3;
                }
            }

            return deviceKernelVersion;
        }

        /// <summary>
        /// "BrandName, 0411:0412" splits into "BrandName" and " 0411:0412", then into "0411" and
        /// "0412" after trimming. An entry with other than exactly one comma or one colon adds
        /// nothing.
        /// </summary>
        private void AddBrandMapping(string brandMapping)
        {
            var parts = brandMapping.Split(',');
            if (parts.Length != 2)
            {
                return;
            }

            // Resolved before the kernel part is validated, so the brand lookup runs even for
            // entries that are then dropped.
            var brand = TransConfig.GetBrandByName(parts[0].Trim());
            var kernels = parts[1].Split(':');
            if (kernels.Length != 2)
            {
                return;
            }

            var deviceK = kernels[0].Trim();
            var requestK = kernels[1].Trim();

            KernelVersionsMapping.Add(new Tuple<Brand, string, string>(brand, deviceK, requestK));
        }
    }

    /// <summary>
    /// The nq specifiers show Result and ResponseCode without surrounding quotes in the debugger.
    /// </summary>
    [DebuggerDisplay("{Result,nq}; ResponseCode: {ResponseCode,nq}")]
    public class StandardResponse
    {
        public ResultType Result { get; set; }
        public string ResponseCode { get; set; }
    }

}
