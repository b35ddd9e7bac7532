using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using NorlaZa;

namespace GalreRo
{
    /// <summary>
    /// Chip (EMV) engine of the PIN pad. The pad answers C30 (start: amount, insert or tap) with C31
    /// (card tags), C32 (cardholder verification and first cryptogram) with C33, C34 (tags by list)
    /// with C34 and C35 (host reply tags) with C36 (final cryptogram). Every C3x reply is
    /// "C3x", a two-character status, a two-byte length and BER-TLV data. A tap read by S20 may send
    /// its card tags as C31 just before the card data.
    /// </summary>
    public class EMV
    {
        public class EncryptedDataType
        {
            public scd915DLLBase.scd915ErrorType ResultCode;
            public string ErrorMessage;
            public string Blob1Hex;
            public string Tags;
            public string TrackData;
        }

        public class IiasAmountsData
        {
            public bool IsHealthCard;
            public decimal? Amount;
            public decimal? SalesTax;
            public List<KeyValuePair<string, string>> IndustrySpecificParams = new List<KeyValuePair<string, string>>();
        }

        private HALInterface.SU x;
        private msgGlobals mglobals { get { return x.mglobals; } }
        private msgBase mbase { get { return x.mbase; } }
        private serialPortHandler sph { get { return x.sph; } }
        private scd915DLLBase dll { get { return x.dll; } }
        private transaction trans { get { return x.transact; } }
        private commonCode cC { get { return x.cC; } }
        private Command command { get { return x.command; } }

        private byte[] tapData;     // EMV frame that came with the last swipe/tap
        private string c31Tags = string.Empty;

        public void setupParms(HALInterface.SU s) { x = s; }

        /// <summary>The lists are kept by commonCode; the debit AIDs decide the chip card type.</summary>
        public void setDataLists(DeviceDataLists dataLists) { cC.setDataLists(dataLists); }

        #region frames
        private static byte[] HexHToBytes(string s)
        {
            return s.Split(new[] { 'h' }, StringSplitOptions.RemoveEmptyEntries).Select(p => Convert.ToByte(p, 16)).ToArray();
        }

        private static string BytesToHexH(byte[] b)
        {
            return string.Concat(b.Select(v => v.ToString("X2") + "h"));
        }

        private string Frame(string cmd, string fields)
        {
            return command.CmdHeaderFormat(cmd) + "00h" + (fields.Replace("h", string.Empty).Length / 2).ToString("X2") + "h" + fields;
        }

        /// <summary>Sends one C-command and waits for its C3x reply; null when none came.</summary>
        private byte[] Exchange(string hexH, out scd915DLLBase.scd915ErrorType status)
        {
            mbase.PrepBufferData();
            status = sph.SendByteArrayAndWait(HexHToBytes(hexH));
            if (status != scd915DLLBase.scd915ErrorType.SUCCESS)
                return null;
            byte[] reply = mbase.GetExistingBufferPrivateEMV();
            if (reply == null)
                status = mbase.cancelled ? scd915DLLBase.scd915ErrorType.CANCELLED : scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
            return reply;
        }

        private static string ReplyStatus(byte[] reply)
        {
            return reply.Length >= 5 ? Encoding.ASCII.GetString(reply, 3, 2) : string.Empty;
        }

        private static scd915DLLBase.scd915ErrorType StatusToError(string status)
        {
            switch (status)
            {
                case "00": return scd915DLLBase.scd915ErrorType.SUCCESS;
                case "02": return scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                case "03": return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                case "FB": return scd915DLLBase.scd915ErrorType.FALLBACK_REQUIRED;
                case "90": return scd915DLLBase.scd915ErrorType.VX700_EXTERNAL_READER_NOT_AVAILABLE;
                default: return scd915DLLBase.scd915ErrorType.UNSUCCESSFUL;
            }
        }

        /// <summary>
        /// Stores the BER-TLV data of a C3x reply in the tag array (a repeated tag is replaced) and
        /// returns it as hex. Two-byte tags start with a byte whose low five bits are all set.
        /// </summary>
        internal string StoreTags(byte[] reply)
        {
            if (reply == null || reply.Length < 7) return string.Empty;
            int len = Math.Min((reply[5] << 8) | reply[6], reply.Length - 7);
            int i = 7, end = 7 + len;
            var hex = new StringBuilder();
            while (i < end)
            {
                int start = i;
                string tag = reply[i].ToString("X2");
                if ((reply[i++] & 0x1F) == 0x1F)
                {
                    do { tag += reply[i].ToString("X2"); } while (i < end && (reply[i++] & 0x80) == 0x80);
                }
                if (i >= end) break;
                int vlen = reply[i++];
                if (vlen == 0x81) vlen = reply[i++];
                else if (vlen == 0x82) { vlen = (reply[i] << 8) | reply[i + 1]; i += 2; }
                if (i + vlen > end) break;
                byte[] value = new byte[vlen];
                Array.Copy(reply, i, value, 0, vlen);
                i += vlen;
                SetTag(tag, value);
                for (int k = start; k < i; k++) hex.Append(reply[k].ToString("X2"));
            }
            return hex.ToString();
        }

        private void SetTag(string tag, byte[] value)
        {
            int idx = 0;
            while (idx < mglobals.EMVTagArrayLength && mglobals.EMVTagArray[idx].TAGID != tag) idx++;
            mglobals.EMVTagArray[idx].TAGID = tag;
            mglobals.EMVTagArray[idx].TagValues = value;
            mglobals.EMVTagArray[idx].TagValue = string.Concat(value.Select(v => v.ToString("X2")));
            if (idx == mglobals.EMVTagArrayLength) mglobals.EMVTagArrayLength++;
        }

        internal string GetTag(string tag)
        {
            for (int i = 0; i < mglobals.EMVTagArrayLength; i++)
                if (mglobals.EMVTagArray[i].TAGID == tag) return mglobals.EMVTagArray[i].TagValue;
            return string.Empty;
        }

        private static string TlvHex(string tag, string valueHex)
        {
            int n = valueHex.Length / 2;
            return tag + (n > 127 ? "81" : "") + n.ToString("X2") + valueHex;
        }

        /// <summary>Copies the tag values the rest of the driver reads into its globals.</summary>
        private void ReadTagGlobals()
        {
            mglobals.TVR = GetTag("95");
            mglobals.TSI = GetTag("9B");
            mglobals.CryptoInfo = GetTag("9F27");
            mglobals.ApplicationCrypto = GetTag("9F26");
            mglobals.ATC = GetTag("9F36");
            mglobals.PINBlock = GetTag("99");
            mglobals.KSN = GetTag("DFEE12");
            string lang = GetTag("5F2D");
            mglobals.LanguageCode = lang.Length >= 4 ? Encoding.ASCII.GetString(trans.StrToBinary(lang.Substring(0, 4))) : lang;
            dll.reader9F27Response = mglobals.CryptoInfo;
            dll.reader9F26Response = mglobals.ApplicationCrypto;
            dll.reader95Response = mglobals.TVR;
        }

        /// <summary>
        /// Builds ";PAN=YYMM...?" from tag 57 (track 2 equivalent, 'D' separator) and keeps it in the
        /// card buffer in the pad's "00" track layout, where the gateway request reads chip tracks.
        /// </summary>
        private void ReadCardFromTags()
        {
            string t2 = GetTag("57").TrimEnd('F');
            if (t2 != string.Empty)
            {
                mbase.track2Flag = ";" + t2.Replace('D', '=') + "?";
                sph.msgBufferPrivateCard = sph.StrToBA("00" + mbase.track2Flag + "\x1c\x1c\x1c", false);
                mglobals.bufferCountPrivateCard = sph.msgBufferPrivateCard.Length;
                int eq = t2.IndexOf('D');
                if (eq > 0 && t2.Length >= eq + 8) trans.serviceCode = t2.Substring(eq + 5, 3);
            }
            string pan = GetTag("5A").TrimEnd('F');
            if (pan == string.Empty && t2.IndexOf('D') > 0) pan = t2.Substring(0, t2.IndexOf('D'));
            if (pan.Length >= 6) trans.first6 = pan.Substring(0, 6);
        }
        #endregion

        /// <summary>
        /// Runs a chip or contactless sale: C30 and the card tags, card type, total confirmation,
        /// C32 (PIN / first cryptogram) and C34 (required tags) for contact cards, the gateway
        /// request, then C35/C36 with the host reply, and the end of transaction (signature).
        /// A fallback mode in the request runs the swipe flow instead.
        /// </summary>
        public scd915DLLBase.scd915ErrorType PerformEMVTransaction(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req,
            Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback,
            Func<string, Dictionary<string, string>> iiasCallback, bool isIiasServerCheck)
        {
            statusCallback = statusCallback ?? new Action<string>((_) => { });
            trans.xactReplyToClient = new DeviceTransactionReply();
            mbase.SetTransactionCallback(replyCallback);

            string mode = (req.emvmode ?? string.Empty).ToUpper();
            if (mode == "FALLBACKTECH" || mode == "FALLBACKMSR")
                return trans.SwipeTransaction(cfg, req, replyCallback, statusCallback, iiasCallback, isIiasServerCheck);

            trans.ClearLastTransactionData();
            c31Tags = string.Empty;
            decimal amount;
            decimal.TryParse(req.amount, NumberStyles.Number, CultureInfo.InvariantCulture, out amount);
            if (amount <= 0 && req.transtype.ToUpper() != "AUTH" || amount < 0)
                return scd915DLLBase.scd915ErrorType.INVALID_AMOUNT;

            // C30: start, wait for an insert or a tap
            statusCallback("Insert/Tap Card");
            var init = new scd915DLLBase.scd915EMVInitialize
            {
                timeOut = Math.Min(mbase.scd915DLLCfg.messageTimeoutSeconds, 255).ToString("X2"),
                xactAmount = req.amount,
                xactAmountOther = "0",
                ctlessTransType = req.transtype.ToUpper() == "CREDIT" ? "CREDIT" : "SALE"
            };
            scd915DLLBase.scd915ErrorType st;
            byte[] reply = Exchange(command.CreateC30Message(init), out st);
            if (st == scd915DLLBase.scd915ErrorType.CANCELLED)
                return mbase.scd915AppTransactionSendCancelCallback();
            if (reply == null)
                return st == scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED ? mbase.RunTimeoutProcess() : st;
            st = StatusToError(ReplyStatus(reply));
            if (st == scd915DLLBase.scd915ErrorType.FALLBACK_REQUIRED)
            {
                mglobals.C30FallbackType = "TECH";
                mglobals.C30FallbackTypeReason = "CHIP READ ERROR";
                dll.scd915DisplayMessage("CHIP ERROR", "PLEASE SWIPE");
                return st;
            }
            if (st != scd915DLLBase.scd915ErrorType.SUCCESS)
                return st;
            c31Tags = StoreTags(reply);
            ReadTagGlobals();
            ReadCardFromTags();
            // 9F39: 07 a tap, 02 a card swiped at the C30 prompt (its tracks come as tags), else a chip insert
            string entry = GetTag("9F39");
            bool contact = entry != mglobals.contactlessMode && entry != mglobals.swipedMode;
            mglobals.posEntryMode = contact ? mglobals.contactMode : entry;
            mglobals.Contactcard = contact;

            // card type: a debit AID from the data lists, otherwise the prompt
            string aid = GetTag("4F") != string.Empty ? GetTag("4F") : GetTag("9F06");
            var lists = cC.dataLists;
            if (lists != null && lists.DebitAID != null && lists.DebitAID.Any(a => aid.StartsWith(a, StringComparison.OrdinalIgnoreCase)))
                trans.cardType = scd915DLLBase.scd915CardType.DEBIT;
            else
            {
                statusCallback("Credit/Debit Prompt");
                do { st = trans.MSRPaymentType(cfg); } while (st == scd915DLLBase.scd915ErrorType.INVALID_PARAMETER);
                if (st != scd915DLLBase.scd915ErrorType.SUCCESS) return st;
                if (trans.cardType == scd915DLLBase.scd915CardType.NONE)
                {
                    RemoveCardEMV();
                    return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                }
            }
            if (mbase.cancelled) return mbase.scd915AppTransactionSendCancelCallback();

            st = ConfirmTipCashbackSurcharge(cfg, req, statusCallback);
            if (st != scd915DLLBase.scd915ErrorType.SUCCESS) return st;
            if (mbase.cancelled) return mbase.scd915AppTransactionSendCancelCallback();

            if (contact)
            {
                // C32: cardholder verification (PIN) and the first cryptogram
                statusCallback("PIN Prompt");
                var ecfg = mbase.scd915EMVCfg;
                string fields = command.CmdFormat(command.HexAmount(req.amount)) + command.CmdFormat(command.HexAmount("0"))
                    + command.CmdFormat((cfg.cfg_emvMerchantDecision ?? "0").PadLeft(2, '0') + "h")
                    + command.CmdFormat((ecfg.displayCard ?? "0").PadLeft(2, '0') + "h") + command.CmdFormat((ecfg.displayPINTry ?? "0").PadLeft(2, '0') + "h")
                    + command.CmdFormat((ecfg.displayAmount ?? "0").PadLeft(2, '0') + "h") + command.CmdFormat((ecfg.displayExpired ?? "0").PadLeft(2, '0') + "h")
                    + command.CmdFormat(BytesToHexH(trans.StrToBinary(ecfg.EMVMinimumTagList ?? "")));
                reply = Exchange(Frame("C32", fields), out st);
                if (st == scd915DLLBase.scd915ErrorType.CANCELLED) return mbase.scd915AppTransactionSendCancelCallback();
                if (reply == null) return st;
                st = StatusToError(ReplyStatus(reply));
                if (st != scd915DLLBase.scd915ErrorType.SUCCESS) { RemoveCardEMV(); return st; }
                StoreTags(reply);
                ReadTagGlobals();

                // C34: the tags the processor requires
                reply = Exchange(Frame("C34", command.CmdFormat(BytesToHexH(trans.StrToBinary(ecfg.EMVRequiredTagList ?? "")))), out st);
                if (reply == null) return st == scd915DLLBase.scd915ErrorType.CANCELLED ? mbase.scd915AppTransactionSendCancelCallback() : st;
                mglobals.C34TagsList = StoreTags(reply);
                ReadTagGlobals();

                // 9F27 with the top two bits clear is an AAC: the card declined offline.
                if (mglobals.CryptoInfo.Length == 2 && (Convert.ToByte(mglobals.CryptoInfo, 16) & 0xC0) == 0)
                {
                    trans.xactReplyToClient = new DeviceTransactionReply { approved = "N", response = "Fail", responsecode = "1", description = "DECLINED BY CARD", entrymode = Converters.FromEnumToString(EntryMode.ChipRead) };
                    dll.scd915DisplayDeclined();
                    RemoveCardEMV();
                    mbase.scd915AppTransactionReplyCallback(trans.xactReplyToClient);
                    return scd915DLLBase.scd915ErrorType.SUCCESS;
                }
            }

            statusCallback("Processing...");
            dll.scd915DisplayMessage("", "PROCESSING...");
            EncryptedDataType encryptedCardData = GetEncryptedData(cfg.cfg_requireEncryption == "1");
            if (encryptedCardData != null && encryptedCardData.ResultCode != scd915DLLBase.scd915ErrorType.SUCCESS)
            {
                mbase.scd915AppTransactionReplyCallback(new DeviceTransactionReply() { responsecode = encryptedCardData.ResultCode == scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION ? "99" : "2", response = "Error", description = encryptedCardData.ErrorMessage });
                RemoveCardEMV();
                return encryptedCardData.ResultCode;
            }
            if (iiasCallback != null)
            {
                string pan = mbase.GetCardPAN(mbase.track2Flag);
                IiasAmountsData iias;
                try { iias = GetIiasAmounts(cfg, req, "", mbase.track2Flag, pan, mglobals.posEntryMode, iiasCallback, isIiasServerCheck); }
                catch (Exception)
                {
                    RemoveCardEMV();
                    return scd915DLLBase.scd915ErrorType.INVALID_FSA_CARD_USAGE;
                }
                if (iias.IsHealthCard && iias.Amount.HasValue) req.amount = iias.Amount.Value.ToString("0.00", CultureInfo.InvariantCulture);
                if (iias.SalesTax.HasValue) req.salestax = iias.SalesTax.Value.ToString("0.00", CultureInfo.InvariantCulture);
                if (iias.IndustrySpecificParams.Count > 0)
                {
                    if (req.industry_specifics == null) req.industry_specifics = new Dictionary<string, string>();
                    iias.IndustrySpecificParams.ForEach(p => req.industry_specifics[p.Key] = p.Value);
                }
            }

            mbase.outForProcessing = true;
            DeviceTransactionReply gwReply = trans.SubmitTransaction(cfg, req, encryptedCardData);
            mbase.hasProcessed = true;
            gwReply.pindebit = trans.cardType == scd915DLLBase.scd915CardType.DEBIT ? "Yes" : "No";
            if (gwReply.responsecode == "98" || gwReply.responsecode == "99" && cfg.cfg_requireEncryption == "1")
            {
                RemoveCardEMV();
                return gwReply.responsecode == "98" ? scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_WITH_DATAKEYS : scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION;
            }

            if (contact && trans.transReply != null && !string.IsNullOrEmpty(trans.transReply.emvreplytags))
            {
                // C35: hand the host reply tags (8A, 91, scripts) to the card; C36 gives the final cryptogram.
                reply = Exchange(Frame("C35", command.CmdFormat(BytesToHexH(trans.StrToBinary(trans.transReply.emvreplytags)))), out st);
                if (reply != null && StatusToError(ReplyStatus(reply)) == scd915DLLBase.scd915ErrorType.SUCCESS)
                {
                    StoreTags(reply);
                    ReadTagGlobals();
                    // An approval the card turns down (AAC) is reported as declined.
                    if (trans.xactApprovedFlag == true && mglobals.CryptoInfo.Length == 2 && (Convert.ToByte(mglobals.CryptoInfo, 16) & 0xC0) == 0)
                    {
                        trans.xactApprovedFlag = false;
                        gwReply.approved = trans.xactReplyToClient.approved = "N";
                        gwReply.response = trans.xactReplyToClient.response = "Fail";
                        gwReply.description = trans.xactReplyToClient.description = "DECLINED BY CARD";
                    }
                }
            }
            trans.xactReplyToClient.pindebit = gwReply.pindebit;
            statusCallback(trans.xactReplyToClient.response);
            cC.doEndOfTransaction(cfg, req, gwReply, scd915DLLBase.scd915ErrorType.SUCCESS, GetTag("9F34"), replyCallback, statusCallback);
            return scd915DLLBase.scd915ErrorType.SUCCESS;
        }

        /// <summary>Asks the pad to have the card taken out (I02).</summary>
        public scd915DLLBase.scd915ErrorType RemoveCardEMV()
        {
            return sph.SendByteArrayAndWait(HexHToBytes(command.CreateRemoveMessage()));
        }

        /// <summary>
        /// S20: swipe or tap. The card data lands in the card buffer; a contactless chip tap also
        /// sends its tags (C31) first, handed back in emvData. clearEMV empties the EMV buffer first.
        /// </summary>
        public scd915DLLBase.scd915ErrorType GetSwipeOrTap(DeviceTransactionRequest req, out byte[] emvData, bool clearEMV)
        {
            emvData = null;
            tapData = null;
            if (clearEMV) mbase.PrepPrivateEMV();
            byte[] buf;
            var r = command.GetSwipeOrTap_S20(req, out buf);
            if (r.responsecode != "0")
            {
                dll.errorVerbage = r.description;
                switch (r.description)
                {
                    case "User Cancelled": return scd915DLLBase.scd915ErrorType.USER_CANCEL;
                    case "User Timeout":
                    case "Message Timeout": return scd915DLLBase.scd915ErrorType.TIMEOUT_OCCURRED;
                    case "Transaction Cancelled":
                    case "Transaction cancelled": return scd915DLLBase.scd915ErrorType.CANCELLED;
                    case "Reader not found": return scd915DLLBase.scd915ErrorType.VX700_EXTERNAL_READER_NOT_AVAILABLE;
                    case "Unsuccessful": return scd915DLLBase.scd915ErrorType.UNSUCCESSFUL;
                    default: return scd915DLLBase.scd915ErrorType.MESSAGE_FAILURE;
                }
            }
            if (mglobals.bufferCountPrivateEMV > 0 && mglobals.msgBufferPrivateEMV != null && mglobals.msgBufferPrivateEMV.Length > 3
                && Encoding.ASCII.GetString(mglobals.msgBufferPrivateEMV, 0, 3) == "C31")
                emvData = tapData = mglobals.msgBufferPrivateEMV;
            return scd915DLLBase.scd915ErrorType.SWIPE_TAP_SUCCESS;
        }

        /// <summary>
        /// Reads the S20 card reply "00" T2 FS T1 FS T3 FS flag, where the flag is "0" for a swipe and
        /// "1" for a tap. A tap that came with chip tags is contactless EMV, one without is MSD.
        /// </summary>
        public void parseSwipeTapCard(ref string posEntryMode)
        {
            mbase.track1Flag = mbase.ParseCardBytes("T1");
            mbase.track2Flag = mbase.ParseCardBytes("T2");
            mbase.track3Flag = mbase.ParseCardBytes("T3");
            string card = sph.BAtoStr(sph.msgBufferPrivateCard);
            int etx = card.IndexOf('\x03');
            if (etx >= 0) card = card.Substring(0, etx);
            string[] fields = card.Split('\x1c');
            bool tapped = fields.Length > 3 && fields[3].StartsWith(msgGlobals.EMV_STM_TAPED);
            mglobals.SwipeTapcard = true;
            trans.serviceCode = mbase.track2Flag != string.Empty ? mbase.getMSRServiceCode() : string.Empty;
            if (!tapped)
                posEntryMode = mglobals.swipedMode;
            else if (tapData != null)
            {
                c31Tags = StoreTags(tapData);
                ReadTagGlobals();
                posEntryMode = mglobals.contactlessMode;
            }
            else
            {
                mglobals.MSDcard = true;
                posEntryMode = mglobals.contactlessMSDMode;
            }
        }

        /// <summary>
        /// Shows the total (amount plus any surcharge) for the customer to accept when totals are on.
        /// Cash back is asked for in the debit PIN step.
        /// </summary>
        public scd915DLLBase.scd915ErrorType ConfirmTipCashbackSurcharge(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<string> statusCallback)
        {
            if (!(cfg.cfg_totals == "1" || (cfg.cfg_totals ?? "").ToLower() == "yes"))
                return scd915DLLBase.scd915ErrorType.SUCCESS;
            double amount, surcharge = 0;
            double.TryParse(req.amount, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out amount);
            if (cfg.cfg_surcharge == "1" || (cfg.cfg_surcharge ?? "").ToLower() == "yes")
                double.TryParse(req.surcharge, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out surcharge);
            statusCallback?.Invoke("Confirm Total");
            scd915DLLBase.scd915ErrorType st;
            do { st = trans.MSRAcceptTotal(amount + surcharge, cfg, req); } while (st == scd915DLLBase.scd915ErrorType.INVALID_PARAMETER);
            return st;
        }

        /// <summary>
        /// With encryption required, asks the pad its encryption type (D50); type "0" means none and
        /// fails with DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION. The pad's card data is then passed on as
        /// its encrypted track. Without the requirement nothing is returned and clear data is sent.
        /// </summary>
        public EncryptedDataType GetEncryptedData(bool requireEncryption)
        {
            if (!requireEncryption) return null;
            byte[] buf;
            var st = mbase.SendAndWaitForData("D50", string.Empty, out buf);
            string r = sph.BAtoStr(buf);
            int fs = r.IndexOf('\x1c');
            if (st != scd915DLLBase.scd915ErrorType.SUCCESS || fs < 0 || fs + 1 >= r.Length)
                return new EncryptedDataType { ResultCode = scd915DLLBase.scd915ErrorType.UNKNOWN_ENCRYPTION_ERROR, ErrorMessage = "Encryption type unknown" };
            mbase.scd915hardwareCfg.encryptType = r.Substring(fs + 1, 1);
            if (mbase.scd915hardwareCfg.encryptType == "0")
                return new EncryptedDataType { ResultCode = scd915DLLBase.scd915ErrorType.DEVICE_NOT_CONFIGURED_FOR_ENCRYPTION, ErrorMessage = "Device not configured for encryption" };
            return new EncryptedDataType
            {
                ResultCode = scd915DLLBase.scd915ErrorType.SUCCESS,
                TrackData = mbase.track2Flag != string.Empty ? mbase.track2Flag : null
            };
        }

        /// <summary>
        /// Asks the POS (or, for a server check, the BIN lookup) for the health-card amounts of the
        /// card's BIN. No data means not a health card. Amount and SalesTax are returned apart, the
        /// other keys are passed on; an itemized sum above the total or a tax above the sale throws.
        /// </summary>
        public IiasAmountsData GetIiasAmounts(InternalDeviceTransactionConfig cfg, DeviceTransactionRequest req, string blob1, string trackData,
            string trackPan, string posEntryMode, Func<string, Dictionary<string, string>> iiasCallback, bool isIiasServerCheck)
        {
            mbase.iiascalled = isIiasServerCheck;
            var data = iiasCallback(trackPan.Substring(0, 6));
            var result = new IiasAmountsData();
            if (data == null || data.Count == 0) return result;
            decimal itemized = 0, total;
            decimal.TryParse(req.amount, NumberStyles.Number, CultureInfo.InvariantCulture, out total);
            decimal? healthTotal = null;
            foreach (var kv in data)
            {
                string key = kv.Key.ToUpper();
                decimal value = 0;
                if (key.StartsWith("AMT") || key == "AMOUNT" || key == "SALESTAX")
                    value = decimal.Parse(kv.Value, NumberStyles.Number, CultureInfo.InvariantCulture);
                if (key == "AMOUNT") { result.Amount = value; continue; }
                if (key == "SALESTAX") { result.SalesTax = value; continue; }
                if (key == "AMTHEALTH4S") healthTotal = value;
                else if (key.StartsWith("AMT")) itemized += value;
                result.IndustrySpecificParams.Add(kv);
            }
            result.IsHealthCard = true;
            result.Amount = result.Amount ?? healthTotal ?? total;
            if (result.Amount < itemized)
                throw new InvalidOperationException("Invalid FSA card usage, itemized sum is greater than the total.");
            if (result.SalesTax > result.Amount)
                throw new InvalidOperationException("Sales tax is greater than the sales.");
            return result;
        }

        /// <summary>The card tags of the C31 reply (insert or contactless tap), as hex.</summary>
        public string GetC31Tags()
        {
            return c31Tags;
        }

        /// <summary>
        /// The collected tags as hex TLV, in the order of the INI's EMVRequiredTagList (all tags
        /// when the list is empty); tags the card did not give are left out.
        /// </summary>
        public string GetC36TagsFromArray()
        {
            string list = mbase.scd915EMVCfg.EMVRequiredTagList ?? string.Empty;
            var sb = new StringBuilder();
            if (list == string.Empty)
            {
                for (int i = 0; i < mglobals.EMVTagArrayLength; i++)
                    sb.Append(TlvHex(mglobals.EMVTagArray[i].TAGID, mglobals.EMVTagArray[i].TagValue));
                return sb.ToString();
            }
            int p = 0;
            while (p + 2 <= list.Length)
            {
                string tag = list.Substring(p, 2);
                p += 2;
                if ((Convert.ToByte(tag, 16) & 0x1F) == 0x1F && p + 2 <= list.Length) { tag += list.Substring(p, 2); p += 2; }
                string v = GetTag(tag);
                if (v != string.Empty) sb.Append(TlvHex(tag, v));
            }
            return sb.ToString();
        }
    }
}
