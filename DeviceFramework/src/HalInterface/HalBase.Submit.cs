/*
 * Builds payment requests for the host processor, sends them, and turns the replies into
 * device-level transaction replies. The main path, SubmitTransactionAsync, copies the caller's
 * request and fills the copy from several sources: device configuration, transaction amounts and
 * card-read data (entry mode, keyed data, PIN block, EMV tags, track data). It then logs a masked
 * copy, sends the request, and derives cashback, entry mode, the final result and the fees from
 * the reply. SubmitVoidAsync reuses that path with a VOID transaction type.
 * SubmitWithoutCardEntryAsync sends a request with no card read, and IsHealthCardAsync asks the
 * server whether the card read is a health card. The remaining helpers choose the EMV mode text,
 * build kernel version strings and map the host's tag 8A to a result.
 */
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace HalInterface
{
    public abstract partial class HalBase : NorlaZa.ITaldeToDevice, NorlaZa.ITaldeToDeviceAsync, DeviceFramework.IDeviceFactory, NorlaZa.ICommManager, NorlaZa.IInteractive, IDisposable
    {
        /// <summary>
        /// Sends one card transaction and returns the converted reply, the parsed host reply tags
        /// and the decided result. cardData must not be null because its fields are read at once.
        /// deviceTags and acceptPinResponse may be null, and their steps are then skipped. Throws
        /// ErrorException when the host returns no reply, or when cashback was requested and the
        /// approved amount cannot be parsed.
        /// </summary>
        private async Task<SubmitTransactionResponse> SubmitTransactionAsync(TransactionData txnData, NorlaZa.DeviceTransactionRequest request, IReadOnlyCollection<Parameter> deviceTags, EncryptedPinData acceptPinResponse, CardData cardData)
        {
            // Each configuration section is read once, so the whole method works from the same
            // instances.
            DeviceFramework.CommConfig commConfig = Config.CommConfig;
            DeviceFramework.DeviceConfig deviceConfig = Config.DeviceConfig;
            DeviceFramework.ProcessorConfig processorConfig = Config.ProcessorConfig;

            // When the fallback is anything other than None, it later overrides the entry mode
            // reported in the reply. The locale supplies the localized texts for the errors this
            // method throws.
            FallbackType fallbackType = cardData.Fallback;
            Locale locale = cardData.SelectedLocale;

            // Process the request
            var transRequest = (TaldeTo.Transact.ProcessTransactionRequest)NorlaZa.Converters.FromDictionaryToObject(NorlaZa.Converters.FromObjectToDictionary(request), new TaldeTo.Transact.ProcessTransactionRequest());
            // The request is copied by round-tripping it through a dictionary into a new object,
            // so every field set below changes the copy and not the caller's request.
            transRequest.devicemake = deviceConfig.DeviceMake;
            transRequest.devicemodel = deviceConfig.DeviceModel;
            transRequest.deviceserialno = deviceConfig.DeviceSerialNumber;
            transRequest.readerpresent = deviceConfig.IsMsrReaderPresent ? "yes" : "no";
            // The chip and contactless readers are reported as absent when EMV is disabled for
            // this transaction, even if the hardware has them.
            transRequest.chipreaderpresent = deviceConfig.IsIccReaderPresent && txnData.IsEmvEnabled ? "yes" : "no";
            transRequest.pinpadpresent = deviceConfig.IsPinPadPresent ? "yes" : "no";
            transRequest.contactlessreader = txnData.ContactlessMode == ContactlessType.None || !txnData.IsEmvEnabled ? "no" : "yes";
            transRequest.allow_partial = request.allow_partial;
            transRequest.industry_specifics["DeviceFirmware"] = deviceConfig.DeviceFirmwareVersion;
            // The result looks like "DLL=<assembly version>,FW=<full firmware>,OS=<OS
            // version>,KS=<GetKernelVersions result>".
            transRequest.dllversion = "DLL=" + GetAssembly().GetName().Version
                                        + ",FW=" + deviceConfig.DeviceFirmwareFullVersion
                                        + ",OS=" + deviceConfig.DeviceOsVersion
                                        + ",KS=" + GetKernelVersions(deviceConfig);
            // The kiosk flag is only ever set here, never cleared. For attended terminals,
            // whatever value was copied from the incoming request stays.
            if (Config.TransConfig.IsUnattended) transRequest.kiosk = "yes";

            // Contact entries report the default-brand kernel, while contactless entries report
            // the kernel chosen for the card's brand.
            transRequest.emvkernel = GetKernelVersion(cardData, deviceConfig);

            // Amounts are formatted with the invariant culture and two decimals, so 5 becomes
            // "5.00" whatever the machine's locale is.
            transRequest.cashback = txnData.CashbackAmount != null ? txnData.CashbackAmount.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "0.00";
            // The surcharge uses TotalSurcharge only when a requested or server surcharge exists,
            // and zero otherwise. It is kept in a local so that the reply can report it only on
            // approval.
            decimal surcharge = (txnData.RequestSurchargeAmount.HasValue || txnData.ServerSurchargeAmount.HasValue ? txnData.TotalSurcharge : 0m);
            transRequest.surcharge = surcharge.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            decimal convenienceFee = (txnData.RequestConvFeeAmount.HasValue||txnData.ServerConvFeeAmount.HasValue ? txnData.TotalConvFee : 0m);
            transRequest.conveniencefee = convenienceFee.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            transRequest.gratuity = txnData.RequestTipAmount != null || txnData.CustomerTipAmount != null ? txnData.TotalTip.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "0.00";
            transRequest.amount = txnData.TotalAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

            CardEntryMode cardEntryMode = cardData.PosEntryMode;
            // Captured here so that the contactless field can be set explicitly to "yes" or "no"
            // further down.
            bool isContactless = cardEntryMode.IsContactless();
            if (cardEntryMode.IsContactless())
                transRequest.contactless = "yes";
            // "E" is appended unless the upper-cased version already contains an E anywhere, so
            // "3.1" becomes "3.1E".
            if (!transRequest.version.ToUpper().Contains("E"))
                transRequest.version += "E";
            KeyedData keyedData = cardData.KeyedEntryResponse;
            // The clear PAN, CVV2 and expiry are sent only for keyed entry on a device without
            // encryption when keyed data exists. The card number can still be replaced later by
            // the PAN from GetTrackInfo.
            if (cardEntryMode == CardEntryMode.Keyed && !deviceConfig.IsDeviceEncrypted && keyedData != null)
            {
                transRequest.cardnumber = cardData.Pan;
                transRequest.cvv2 = keyedData.CVV;
                DateTime? expDate = keyedData.ExpirationDate;
                if (expDate != null)
                {
                    // The month and year are two digits each: month 3 gives "03", and a four-digit
                    // year keeps its last two digits.
                    transRequest.expmonth = expDate.Value.ToString("MM", System.Globalization.CultureInfo.InvariantCulture);
                    transRequest.expyear = expDate.Value.ToString("yy", System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            // Zip and address overwrite the copied request values only when they are not blank.
            if (!string.IsNullOrWhiteSpace(txnData.Zip))
            {
                transRequest.zip = txnData.Zip;
            }

            if (!string.IsNullOrWhiteSpace(txnData.Address))
            {
                transRequest.address = txnData.Address;
            }

            // A null mode leaves the emvmode copied from the request. An empty string, which is
            // returned for Mastercard MSR fallback, does overwrite it.
            string emvModeStr = GetTxnRequestEmvMode(cardData, txnData);
            if (emvModeStr != null)
            {
                transRequest.emvmode = emvModeStr;
            }
            // The card is reported as not present only for keyed entry with keyed data whose
            // IsCardPresent is unset or false. Every other case, including keyed entry without
            // keyed data, reports "yes".
            transRequest.cardpresent = keyedData != null && cardData.PosEntryMode == CardEntryMode.Keyed && (!keyedData.IsCardPresent.HasValue || !keyedData.IsCardPresent.Value) ? "no" : "yes";
            // This overwrites the earlier "yes" so that non-contactless entries explicitly report
            // "no".
            transRequest.contactless = isContactless ? "yes" : "no";
            transRequest.postype = "ECR";
            // When the username equals the client id written as invariant text and no clerk name
            // is given, the clerk defaults to "ADMIN".
            if (transRequest.username == transRequest.clientid.ToString(System.Globalization.CultureInfo.InvariantCulture) && string.IsNullOrWhiteSpace(transRequest.clerkname))
            {
                transRequest.clerkname = "ADMIN";
            }

            // gift-specific will be ignored for credit cards.
            if (cardData.DetectedCardType == CardType.Gift)
            {
                transRequest.cardtype = "GC"; // Gift Card
            }
            // loyalty-specific will be ignored for credit cards.
            else if (cardData.DetectedCardType == CardType.Loyalty)
            {
                transRequest.cardtype = "LC"; // Loyalty Card
            }
            else if (cardData.DetectedCardType == CardType.EbtFood)
            {
                // EBT food and EBT cash differ only in the "ebt" industry-specific value, FS
                // versus CB. Card types other than gift, loyalty and EBT leave cardtype as copied.
                transRequest.industry_specifics.Add("ebt", "FS");
            }
            else if (cardData.DetectedCardType == CardType.EbtCash)
            {
                transRequest.industry_specifics.Add("ebt", "CB");
            }

            // The PIN block and its KSN are sent only when a PIN was captured.
            if (acceptPinResponse != null)
            {
                transRequest.pinblock = acceptPinResponse.PinBlock;
                transRequest.ksn = acceptPinResponse.PinKsn;
            }

            if (deviceTags != null)
            {
                // Additions go to a copy, so the caller's tag collection is left unchanged. The
                // copy, with its additions, becomes emvtags.
                var newTags = new List<Parameter>(deviceTags);

                // DF6F is added only when the device did not supply one itself.
                if (deviceTags.All(tag => tag.Id != "DF6F"))
                {
                    // Device has not sent a CVM type so we add it here based on the Terminal CVM Type
                    CvmMethodType? cvmType = null;
                    
                    // The CVM already selected during card entry takes priority. Tag 9F34 is used
                    // only as a backup, and only its first byte, and only when the tag is exactly
                    // three bytes long.
                    if (cardData.CardEntryData.SelectedCvm.HasValue)
                    {
                        cvmType = cardData.CardEntryData.SelectedCvm.Value;
                    }
                    else
                    {
                        byte[] cvmResult = deviceTags.GetParameterValue<byte[]>("9F34");
                        if (cvmResult != null && cvmResult.Length == 3)
                        {
                            cvmType = Cvm.GetCvmMethod(cvmResult[0]);
                        }
                    }

                    if (cvmType.HasValue)
                    {
                        if (cvmType.Value == CvmMethodType.Signature && !txnData.IsSignatureEnabled)
                        {
                            // Signature is not permitted for this transaction - tell the host it needs online PIN. (But alas, the host will just ignore such overrides and return PIN needed TVR anyway.)
                            cvmType = CvmMethodType.PinOnlineEnciphered;
                        }

                        // The value is "CVMType=" followed by the CVM method byte in ToHex form.
                        // The exception is PIN verified by the chip in plain text on a contactless
                        // entry, which is sent as "81".
                        newTags.Add(new Parameter("DF6F", "CVMType=" +
                                (cvmType.Value == CvmMethodType.PinByIccPlain && cardData.PosEntryMode.IsContactless() ?
                                    "81" /* 2.3.3.2 Indicate Cardholder Verification */ : ((byte)cvmType.Value).ToHex())));
                    }
                }

                // Tag 9F03 is added only when all three conditions hold: the processor requires
                // it, the entry is not contactless MSD, and the device did not send it. The value
                // is the cashback in cents as packed BCD: 12.50 gives "1250", which becomes bytes
                // 0x12 0x50, and no cashback gives "0". A null BCD result becomes an empty array
                // before PadLeft(0, 6).
                if (cardData.PosEntryMode != CardEntryMode.ContactlessMsd && processorConfig.RequiredEmvTags.Contains(0x9F03))
                {
                    if (deviceTags.All(tag => tag.Id != "9F03"))
                    {
                        newTags.Add(new Parameter("9F03", 
                            ((byte[])(DataConverters.StringToPackedBcd((txnData.CashbackAmount.GetValueOrDefault() * 100).ToString("0", System.Globalization.CultureInfo.InvariantCulture)).Data ?? new byte[0])).PadLeft(0, 6)));
                    }
                }
                // emvtags is replaced here with the TLV text of the tag list. When deviceTags is
                // null, emvtags keeps the value copied from the request.
                transRequest.emvtags = newTags.ToTlvString();
            }


            // The track info is merged next. Its EMV tags are appended, while its track data and
            // PAN overwrite the earlier values, including a keyed PAN set above, whenever they are
            // not empty.
            DeviceFramework.CardTrackInfoType cardTrackInfo = GetTrackInfo(cardData);

            // merge any EMV tags and any track data with the tags provided by the OS (if any)
            if (cardTrackInfo.EmvTags != string.Empty)
            {
                transRequest.emvtags += cardTrackInfo.EmvTags;
            }
            if (cardTrackInfo.TrackData != string.Empty)
            {
                transRequest.trackdata = cardTrackInfo.TrackData;
            }
            if (cardTrackInfo.Pan != string.Empty)
            {
                transRequest.cardnumber = cardTrackInfo.Pan;
            }

            // IIAS entries are written through the indexer, so a key that already exists,
            // including "DeviceFirmware", is overwritten rather than rejected.
            if (txnData.IiasAmounts != null)
            {
                if (txnData.IiasAmounts.SalesTax != null)
                {
                    transRequest.salestax = txnData.IiasAmounts.SalesTax.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                }

                if (txnData.IiasAmounts.IndustrySpecificParams.Count > 0)
                {
                    foreach (var specific in txnData.IiasAmounts.IndustrySpecificParams)
                    {
                        transRequest.industry_specifics[specific.Key] = specific.Value;
                    }
                }
            }

            // Debug output is on when configured, or whenever the logger supports
            // communication-level logging.
            var txnSender = new TaldeTo.Transact
            {
                debug = Config.IsDebug || Log.Supports(DeviceFramework.Logging.LogLevel.Communication),
                transURL = commConfig.TransUrl,
                statsURL = commConfig.StatsUrl
            };
            // The proxy settings are applied only when a proxy section is configured. Otherwise
            // the sender's defaults stay.
            if (commConfig.Proxy != null)
            {
                txnSender.UsePreconfigProxy = commConfig.Proxy.UseDefaultProxy;
                txnSender.Proxy = commConfig.Proxy.Proxy;
            }
            // The logged copy is made by the same dictionary round trip. Masking the password,
            // card number, CVV2 and track data therefore changes only the copy, and the request
            // that is sent keeps the real values.
            var loggedRequest = (TaldeTo.Transact.ProcessTransactionRequest)NorlaZa.Converters.FromDictionaryToObject(NorlaZa.Converters.FromObjectToDictionary(transRequest), new TaldeTo.Transact.ProcessTransactionRequest());
            loggedRequest.password = "***";
            loggedRequest.cardnumber = "***";
            loggedRequest.cvv2 = "***";
            loggedRequest.trackdata = "***";
            Log.Write("HalInterface.SubmitTransaction: Raw request to the server: " + loggedRequest.Serialize(), DeviceFramework.Logging.LogLevel.Communication);

            // The reply is awaited with the configured send timeout. A null reply is treated as a
            // payment timeout with status NoResponse.
            TaldeTo.Transact.ProcessTransactionReply transReply = 
                await txnSender.ProcessTransactionAsync(transRequest, Config.TransConfig.SendTransactionTimeout).ConfigureAwait(false);
            if (transReply == null)
            {
                throw new ErrorException("2", "Error", "Payment Timeout.", CommandStatusType.NoResponse, locale.ConnectionTimeoutError, "U");
            }

            Log.Write(@"HalInterface.SubmitTransaction: Server response: " + Environment.NewLine + transReply.recvdata, DeviceFramework.Logging.LogLevel.Communication);
            transReply.description = transReply.description.ReplaceStart("*", "*GetReqStreamWrt_", "*GetResponse");

            // convert the reply to the transaction response
            var deviceTxnReply = transReply.ToDeviceTransactionReply();
            // first6 holds the first six characters of the PAN when it has at least six, and is
            // empty otherwise.
            deviceTxnReply.first6 = !String.IsNullOrEmpty(cardData.Pan) && cardData.Pan.Length >= 6 ? cardData.Pan.Substring(0, 6) : String.Empty;

            
            // At this point we have received host response and we can safely set the cashback
            if (txnData.CashbackAmount != null)
            {
                // Cashback is derived from the approved amount. Take a total of 60.00 that
                // includes 20.00 cashback. An empty approved amount or "60.00" gives "20.00". An
                // approved 50.00 gives 50 - 40 = "10.00". An approved 30.00 gives "0.00", because
                // 40 >= 30.
                if (string.IsNullOrEmpty(deviceTxnReply.approvedamt))
                {
                    deviceTxnReply.cashback = transRequest.cashback;
                }
                else
                {
                    decimal approvedamt;
                    // The amount is parsed with NumberStyles.Number and the invariant culture, so
                    // "1,234.50" is accepted. Text that cannot be parsed throws an InvalidResponse
                    // error.
                    if (!decimal.TryParse(deviceTxnReply.approvedamt, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out approvedamt))
                    {
                        throw new ErrorException("2", "Error", "The processor have returned an invalid approved amount of " + deviceTxnReply.approvedamt.ToQuoted() + ".", CommandStatusType.InvalidResponse, locale.TransactionError, "E");
                    }
                    
                    if (approvedamt == txnData.TotalAmount)
                    {
                        deviceTxnReply.cashback = transRequest.cashback;
                    }
                    else
                    {
                        decimal totalWithoutCashback = txnData.TotalAmount - txnData.CashbackAmount.Value;
                        deviceTxnReply.cashback = (totalWithoutCashback >= approvedamt) ? "0.00" : (approvedamt - totalWithoutCashback).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            else
            {
                deviceTxnReply.cashback = "0.00";
            }

            // keyed defaults to "No". Only keyed entry sets it to "yes", and an unrecognized entry
            // mode sets both fields to "Unknown".
            deviceTxnReply.keyed = "No";
            // Any fallback is reported as FallbackSwiped, whatever the POS entry mode is.
            if (fallbackType != FallbackType.None)
            {
                deviceTxnReply.entrymode = NorlaZa.Converters.FromEnumToString(NorlaZa.EntryMode.FallbackSwiped);
            }
            else
            {
                switch (cardData.PosEntryMode)
                {
                    case CardEntryMode.Keyed:
                        deviceTxnReply.entrymode = NorlaZa.Converters.FromEnumToString(NorlaZa.EntryMode.Keyed);
                        deviceTxnReply.keyed = "yes";
                        break;
                    case CardEntryMode.Msr:
                        deviceTxnReply.entrymode = NorlaZa.Converters.FromEnumToString(NorlaZa.EntryMode.Swiped);
                        break;
                    case CardEntryMode.ContactEmv:
                        deviceTxnReply.entrymode = NorlaZa.Converters.FromEnumToString(NorlaZa.EntryMode.ChipRead);
                        break;
                    case CardEntryMode.ContactlessEmv:
                        deviceTxnReply.entrymode = NorlaZa.Converters.FromEnumToString(NorlaZa.EntryMode.ContactlessChip);
                        break;
                    case CardEntryMode.ContactlessMsd:
                        deviceTxnReply.entrymode = NorlaZa.Converters.FromEnumToString(NorlaZa.EntryMode.ContactlessMSR);
                        break;
                    default:
                        deviceTxnReply.entrymode = "Unknown";
                        deviceTxnReply.keyed = "Unknown";
                        break;
                }
            }

            // The approval codes in tag 8A take priority. When 8A is missing or maps to a decline,
            // the response data is checked, and its result is used if it is not Undefined.
            // Otherwise a 8A decline stays Declined, and a missing 8A becomes Error.
            var replyTags = Tlv.Parse(transReply.emvreplytags);
            var hostArcResult = GetTransactionResultFromArc(replyTags);
            TransactionResult finalTxnResult;
            if (hostArcResult == TransactionResult.Undefined || hostArcResult == TransactionResult.Declined)
            {
                // Check if the processor returned an AVS/CVV descline. If so, we shall treat it as a valid decline.
                TransactionResult avsCvvVerificationResult = GetTransactionResultFromResponseData(transReply.response, transReply.description, transReply.approvedamt, txnData.TotalAmount);
                if (avsCvvVerificationResult == TransactionResult.Undefined)
                {
                    // If no discline was returned but we received an ARC then use the ARC.
                    finalTxnResult = hostArcResult == TransactionResult.Undefined ? TransactionResult.Error : hostArcResult;
                }
                else
                {
                    // Use the discline from the processor.
                    finalTxnResult = avsCvvVerificationResult;
                }
            }
            else
            {
                // Use ARC returned by the processor.
                finalTxnResult = hostArcResult;
            }
            
            // set the surcharge and convenience fee to zero if the transaction was declined
            if (finalTxnResult.IsApproved())
            {
                // Fees are reported only for approved results, using the locals computed before
                // sending.
                deviceTxnReply.surcharge = surcharge.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                deviceTxnReply.conveniencefee = convenienceFee.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                deviceTxnReply.surcharge = "0.00";
                deviceTxnReply.conveniencefee = "0.00";
            }

            // The label is set only when a charge name exists. Otherwise the reply keeps the value
            // produced by the conversion.
            if (!String.IsNullOrEmpty(txnData.ChargeName))
            {
                deviceTxnReply.conveniencefee_label = txnData.ChargeName;
            }

            // The parsed reply tags are returned alongside the reply so that callers can use the
            // host's EMV data.
            return new SubmitTransactionResponse()
            {
                DeviceTransactionReply = deviceTxnReply,
                HostTags = replyTags,
                TransactionResult = finalTxnResult
            };
        }

        /// <summary>
        /// Chooses the emvmode text by checking these in order: contactless MSD, quick chip without
        /// an offline decline, an offline chip decision on sale/auth/offline/offlineauth, then the
        /// fallback type. Returns null when none applies, so the caller keeps the request's value.
        /// For example, an MSR fallback on a Discover card with UseFallbackDiscover off gives
        /// "FallbackMSR".
        /// </summary>
        private string GetTxnRequestEmvMode(CardData cardData, TransactionData txnData)
        {
            if (cardData.PosEntryMode == CardEntryMode.ContactlessMsd) // downgraded to MSD
            {
                return "ContactlessMSD";
            }

            if (cardData.IsQuickChip && !cardData.IsOfflineChipDecline)
                return "QuickChip";

            // The transaction types are compared case-sensitively, so "Sale" does not match.
            if ((txnData.TransactionType == "sale" || txnData.TransactionType == "auth" || txnData.TransactionType == "offline" || txnData.TransactionType == "offlineauth")
                && (cardData.IsOfflineChipDecline || cardData.IsOfflineChipApproval))
            {
                return "OfflineChip";
            }

            switch (cardData.Fallback)
            {
                case FallbackType.FallbackTech:
                    return "FallbackTech";
                case FallbackType.FallbackMSR:
                    if (cardData.CardBrand == Brand.Discover || cardData.CardBrand == Brand.JCB || cardData.CardBrand == Brand.UnionPay)
                    {
                        if (Config.ProcessorConfig.UseFallbackDiscover)
                            return "FallbackDiscover";
                    }
                    if (cardData.CardBrand == Brand.Mastercard)
                    {
                        // Mastercard MSR fallback returns an empty string rather than null, which
                        // makes the caller clear emvmode.
                        return "";
                    }

                    return "FallbackMSR";
            }

            return null;
        }

        /// <summary>
        /// Non-contactless entries use the contact kernel under Brand.Default. Contactless entries
        /// use the card brand's contactless version, falling back to the contact kernel when the
        /// brand is not listed. GetRequestKernelVersion then maps the chosen brand and version.
        /// </summary>
        private static string GetKernelVersion(CardData cardData, DeviceFramework.DeviceConfig deviceConfig)
        {
            if (!cardData.PosEntryMode.IsContactless()) return deviceConfig.GetRequestKernelVersion(Brand.Default, deviceConfig.DeviceKernelVersion);

            return deviceConfig.GetRequestKernelVersion(cardData.CardBrand,
                deviceConfig.DeviceCtlsVersions.ContainsKey(cardData.CardBrand) ? deviceConfig.DeviceCtlsVersions[cardData.CardBrand] : deviceConfig.DeviceKernelVersion);
        }

        /// <summary>
        /// The result starts with "C" plus the contact kernel version. Then, for each contactless
        /// entry, it adds the brand name's first letter and the version, where a
        /// KernelVersionsMapping entry whose Item1 matches the brand supplies Item3 instead (the
        /// first match wins). For example, contact "1.0" plus Mastercard "2.0" with no mapping
        /// gives "C1.0M2.0".
        /// </summary>
        private static string GetKernelVersions(DeviceFramework.DeviceConfig deviceConfig)
        {
            var ctlsVersions = new StringBuilder("C" + deviceConfig.DeviceKernelVersion);
            foreach (var ctlsVersion in deviceConfig.DeviceCtlsVersions)
            {
                Brand brand = ctlsVersion.Key;

                string version = ctlsVersion.Value;
                foreach (var reqKernelVer in deviceConfig.KernelVersionsMapping)
                {
                    if (reqKernelVer.Item1 == ctlsVersion.Key)
                    {
                        version = reqKernelVer.Item3;
                        break;
                    }
                }
                ctlsVersions.Append(brand.ToString().Substring(0, 1));
                ctlsVersions.Append(version);
            }
            return ctlsVersions.ToString();
        }

        private async Task<NorlaZa.DeviceTransactionReply> SubmitVoidAsync(HalTransactionData txnData, CardData cardData, 
            IReadOnlyCollection<Parameter> tags, string reversalMode, int? gateId, Locale locale)
        {
            try
            {
                // The void goes through SubmitTransactionAsync with a request built from
                // txnData.Request, transtype VOID, gate id 0 when none is given, and reversalMode
                // as emvmode. No PIN data is sent. A null tag list becomes an empty array, so
                // emvtags is rebuilt from DF6F/9F03 additions only. The reversal mode can still be
                // replaced inside if GetTxnRequestEmvMode returns non-null.
                var transReply = (await SubmitTransactionAsync(txnData, new NorlaZa.DeviceTransactionRequest(txnData.Request)
                {
                    transtype = "VOID",
                    gateid = gateId ?? 0,
                    emvmode = reversalMode
                }, tags?? new Parameter[]{}, null, cardData).ConfigureAwait(false)).DeviceTransactionReply;
                // Any response code other than "0" throws Rejected using the host's description
                // and the locale passed in here.
                if (transReply.responsecode != "0")
                {
                    throw new ErrorException("2", "Error", transReply.description, CommandStatusType.Rejected, locale.TransactionError, "E");
                }

                return transReply;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Sends a request with no card read. The device fields are filled as in the main path, but
        /// contactlessreader ignores the EMV setting and emvkernel is the raw contact kernel. Card
        /// and token fields come from industry-specific entries of the caller's request. The
        /// reply's signature, PIN debit, fee, cashback and keyed fields are fixed values and are
        /// not taken from the host.
        /// </summary>
        private async Task<NorlaZa.DeviceTransactionReply> SubmitWithoutCardEntryAsync(HalTransactionData txnData)
        {
            DeviceFramework.CommConfig commConfig = Config.CommConfig;
            DeviceFramework.DeviceConfig deviceConfig = Config.DeviceConfig;

            var transRequest = (TaldeTo.Transact.ProcessTransactionRequest)NorlaZa.Converters.FromDictionaryToObject(NorlaZa.Converters.FromObjectToDictionary(txnData.Request), new TaldeTo.Transact.ProcessTransactionRequest());
            transRequest.devicemake = deviceConfig.DeviceMake;
            transRequest.devicemodel = deviceConfig.DeviceModel;
            transRequest.deviceserialno = deviceConfig.DeviceSerialNumber;
            transRequest.emvkernel = deviceConfig.DeviceKernelVersion;
            transRequest.readerpresent = deviceConfig.IsMsrReaderPresent ? "yes" : "no";
            transRequest.chipreaderpresent = deviceConfig.IsIccReaderPresent ? "yes" : "no";
            transRequest.pinpadpresent = deviceConfig.IsPinPadPresent ? "yes" : "no";
            transRequest.contactlessreader = txnData.ContactlessMode == ContactlessType.None ? "no" : "yes";

            transRequest.dllversion = "DLL=" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
                                            + ",XPI=" + deviceConfig.DeviceFirmwareFullVersion
                                            + ",OS=" + deviceConfig.DeviceOsVersion
                                            + ",KS=" + GetKernelVersions(deviceConfig);

            transRequest.industry_specifics["DeviceFirmware"] = deviceConfig.DeviceFirmwareVersion;
            transRequest.cardpresent = "yes";
            transRequest.postype = "ECR";
            // Here "E" is appended unless the upper-cased version already ends with E.
            if (!transRequest.version.ToUpper().EndsWith("E")) transRequest.version += "E";
            if (transRequest.username == transRequest.clientid.ToString(System.Globalization.CultureInfo.InvariantCulture)
                && string.IsNullOrWhiteSpace(transRequest.clerkname))
            {
                transRequest.clerkname = "ADMIN";
            }

            var industrySpecific = txnData.Request.industry_specifics;
            string value;
            // temporary_token is looked up first, and transient_token is used only when
            // temporary_token is absent. Each entry that is found overwrites the field copied from
            // the request.
            if (industrySpecific.TryGet("temporary_token", out value) || industrySpecific.TryGet("transient_token", out value)) transRequest.temporary_token = value;
            if (industrySpecific.TryGet("processor_token", out value)) transRequest.processor_token = value;
            if (industrySpecific.TryGet("trackdata", out value)) transRequest.trackdata = value;
            if (industrySpecific.TryGet("cardnumber", out value)) transRequest.cardnumber = value;
            if (industrySpecific.TryGet("expyear", out value)) transRequest.expyear = value;
            if (industrySpecific.TryGet("expmonth", out value)) transRequest.expmonth = value;
            if (industrySpecific.TryGet("send_email", out value)) transRequest.send_email = value;
            if (industrySpecific.TryGet("send_cc", out value)) transRequest.send_cc = value;
            if (industrySpecific.TryGet("cc_email", out value)) transRequest.cc_email = value;
            if (industrySpecific.TryGet("send_sms", out value)) transRequest.send_sms = value;
            if (industrySpecific.TryGet("clientip", out value)) transRequest.clientip = value;

            // Unlike the main path, debug follows only the configuration flag.
            var txnSender = new TaldeTo.Transact
            {
                debug = Config.IsDebug,
                transURL = commConfig.TransUrl,
                statsURL = commConfig.StatsUrl
            };
            if (commConfig.Proxy != null)
            {
                txnSender.UsePreconfigProxy = commConfig.Proxy.UseDefaultProxy;  
                txnSender.Proxy = commConfig.Proxy.Proxy;
            }
            
            // The synchronous send runs on a thread-pool thread so that the caller is not blocked.
            // A null reply is reported as a connection timeout.
            TaldeTo.Transact.ProcessTransactionReply transReply = await System.Threading.Tasks.Task.Run(() => txnSender.ProcessTransaction(transRequest, Config.TransConfig.SendTransactionTimeout)).ConfigureAwait(false);
            if (transReply == null)
            {
                throw new ErrorException("2", "Error", "Connection timed out.", CommandStatusType.NoResponse, txnData.SelectedLocale.ConnectionTimeoutError, "U");
            }

            var deviceTxnReply = transReply.ToDeviceTransactionReply();
            deviceTxnReply.signaturestatus = NorlaZa.Converters.FromEnumToString(NorlaZa.SignatureStatus.Needed);
            deviceTxnReply.pindebit = "No";
            deviceTxnReply.cashback = "0.00";
            deviceTxnReply.surcharge = "0.00";
            deviceTxnReply.conveniencefee = "0.00";
            deviceTxnReply.keyed = "No";
            
            return deviceTxnReply;
        }

        /// <summary>
        /// Asks the server whether the card read is a health card, using the request credentials
        /// and the track info. The request is logged with the password, card number and track data
        /// masked. Exceptions from the call are logged and rethrown as a Rejected ErrorException
        /// carrying the exception message.
        /// </summary>
        private async Task<bool> IsHealthCardAsync(HalTransactionData txnData, CardData cardData, Locale locale)
        {
            var cardTrackInfo = GetTrackInfo(cardData);
            var getHealthCardRequest = new TaldeTo.Transact.GetHealthCardRequest
            {
                username = txnData.Request.username,
                password = txnData.Request.password,
                clientid = txnData.Request.clientid,
                siteid = txnData.Request.siteid,
                cardnumber = cardTrackInfo.Pan,
                trackdata = cardTrackInfo.TrackData,
                emvtags = cardTrackInfo.EmvTags,
                gateid = txnData.Request.gateid,
                encryption_type = String.Empty
            };

            var loggedHealthCardRequest = (TaldeTo.Transact.GetHealthCardRequest)NorlaZa.Converters.FromDictionaryToObject(NorlaZa.Converters.FromObjectToDictionary(getHealthCardRequest), new TaldeTo.Transact.GetHealthCardRequest());
            loggedHealthCardRequest.password = "***";
            loggedHealthCardRequest.cardnumber = "***";
            loggedHealthCardRequest.trackdata = "***";
            Log.Write("HalInterface.IsHealthCard: Raw request to the server: " + loggedHealthCardRequest.Serialize(), DeviceFramework.Logging.LogLevel.Communication);
            
            TaldeTo.Transact.GetHealthCardReply getHealthCardReply;
            try
            {
                getHealthCardReply = await System.Threading.Tasks.Task.Run(() => Processing.GetHealthCard(getHealthCardRequest, Config.TransConfig.GetHealthCardTimeout)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.Log.Write("IsHealthCard: Error. Health card indicator check have failed with an exception. " + e.Message, DeviceFramework.Logging.LogLevel.Error);
                throw new ErrorException("2", "Error", "Unable to obtain health card indicator from the server. " + e.Message, CommandStatusType.Rejected, locale.TransactionError, "E");                
            }
            
            Log.Write(@"HalInterface.IsHealthCard: Server response: " + Environment.NewLine + getHealthCardReply.recvdata, DeviceFramework.Logging.LogLevel.Communication);

            // The response is compared case-insensitively, so "Success" passes. Any other text
            // throws Rejected with the server's description.
            if (getHealthCardReply.response.ToLower() != "success")
            {
                throw new ErrorException("2", "Error", "Unable to obtain health card indicator from the server. " + getHealthCardReply.description, CommandStatusType.Rejected, locale.TransactionError, "E");                                
            }

            return getHealthCardReply.HealthCard;
        }
        
        /// <summary>
        /// Reads tag 8A as a two-character ASCII code: "00" approved, "10" partially approved, "01"
        /// voice referral, "55" invalid PIN, "75" PIN tries exceeded, and any other code such as
        /// "05" declined. Returns Undefined when there are no tags (with a logged warning) or when
        /// 8A is absent.
        /// </summary>
        private TransactionResult GetTransactionResultFromArc(List<Parameter> hostTags)
        {
            if (hostTags == null || hostTags.Count == 0)
            {
                Log.Write("HalInterface.GetTransactionResultFromArc: No tags received from the host.", DeviceFramework.Logging.LogLevel.Warning);
                return TransactionResult.Undefined;
            }

            byte[] value = hostTags.GetParameterValue<byte[]>("8A");
            if (value == null) return TransactionResult.Undefined;

            switch (Encoding.ASCII.GetString(value))
            {
                case "00":
                    return TransactionResult.Approved;
                case "10":
                    return TransactionResult.ApprovedPartially;
                case "01":
                    return TransactionResult.VoiceReferral;
                case "55":
                    return TransactionResult.InvalidPin;
                case "75":
                    return TransactionResult.PinTryExceeded;
                default:
                    return TransactionResult.Declined;
            }
        }
    }
}
