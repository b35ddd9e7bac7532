// Stand-in for the Ingenico RBA payment terminal behind the vendor's RBA_SDK: a plain in-process
// terminal that answers the SDK messages and plays the customer's side of a payment (card, amount
// confirmation, signature, form input) so the driver's code can run end to end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RBA_SDK
{
    /// <summary>
    /// What the stand-in customer does when the terminal waits for a card: "swipe", "chip",
    /// "keyed" or "none". Taken from RBA_STANDIN_CARD, default "swipe".
    /// </summary>
    public static class StandInCustomer
    {
        /// <summary>
        /// The customer's behaviour is fixed once, from an environment variable read when the type
        /// is first used; a real terminal instead waits for whatever a person does with a card.
        /// </summary>
        public static string Card = Environment.GetEnvironmentVariable("RBA_STANDIN_CARD") ?? "swipe";
    }

    internal class StandInTerminal
    {
        private const string APPLICATION_VERSION = "16.02";
        private const string PAN = "4111111111111111";
        private const string EXPIRY = "3012";   // YYMM
        private const string NAME = "TEST/CARDHOLDER";
        private const int CARD_DELAY = 300;      // ms before the customer presents the card
        private const char FS = '\u001c';

        // Terminal memory that outlives a link: DFS settings, downloaded files, variables.
        internal static readonly Dictionary<string, string> Config = new Dictionary<string, string>();
        internal static readonly Dictionary<string, string> Files = new Dictionary<string, string>();
        private static readonly Dictionary<int, string> Variables = new Dictionary<int, string>();
        private static readonly object Memory = new object();

        private readonly RBA_API.RBA_INSTANCE _link;
        private readonly string _port;
        private readonly object _sync = new object();
        private int _generation;          // bumped by a reset: pending customer actions are dropped
        private bool _online;
        private string _form = "";
        private string _amount = "0";     // cents
        private string _paymentType = "B";
        private bool _suspendAtAmount;
        private bool _waitingAmount;
        private int _atc;
        private StringBuilder _download = new StringBuilder();

        internal StandInTerminal(RBA_API.RBA_INSTANCE link, string port) { _link = link; _port = port; }

        internal static string PortName(SETTINGS_COMMUNICATION s)
        {
            switch (s == null ? uint.MaxValue : s.interface_id)
            {
                case 0:
                    int port;
                    return s.ip_config != null && !string.IsNullOrWhiteSpace(s.ip_config.IP) && int.TryParse(s.ip_config.Port, out port)
                        ? s.ip_config.IP + ":" + port : null;
                case 1:
                    return s.rs232_config != null && (s.rs232_config.AutoDetect != 0 || !string.IsNullOrWhiteSpace(s.rs232_config.ComPort))
                        ? (s.rs232_config.ComPort ?? "auto") : null;
                case 2:
                    return s.usbhid_config != null && (s.usbhid_config.autoDetect != 0 || s.usbhid_config.product_id != 0)
                        ? "USB " + s.usbhid_config.vendor_id.ToString("X4") + ":" + s.usbhid_config.product_id.ToString("X4") : null;
            }
            return null;
        }

        private static string First(Dictionary<int, List<string>> req, PARAMETER_ID id, string otherwise = "")
        {
            List<string> v;
            return req.TryGetValue((int)id, out v) && v.Count > 0 && v[0] != null ? v[0] : otherwise;
        }

        private static List<string> All(Dictionary<int, List<string>> req, PARAMETER_ID id)
        {
            List<string> v;
            return req.TryGetValue((int)id, out v) ? v : new List<string>();
        }

        private static void SetVariable(int id, string value) { lock (Memory) Variables[id] = value; }

        internal string Custom(string message)
        {
            // "11." asks the status: reply with the message number, online flag and current form.
            string number = message.Split('.')[0];
            return number + "." + (_online ? "1" : "0") + FS + _form;
        }

        internal ERROR_ID Process(MESSAGE_ID id, Dictionary<int, List<string>> req, List<KeyValuePair<int, byte[]>> tags, Frame reply)
        {
            lock (_sync)
            {
                switch (id)
                {
                    case MESSAGE_ID.ONLINE:
                        _online = true;
                        break;
                    case MESSAGE_ID.OFFLINE:
                        _online = false;
                        _waitingAmount = false;
                        _generation++;
                        _link.Raise(MESSAGE_ID.OFFLINE, new Frame().Put(PARAMETER_ID.OFFLINE_RES_REASON_CODE, "0000"), 0);
                        break;
                    case MESSAGE_ID.UNIT_DATA:
                        // Every unit-data field is a fixed value here, while a real terminal
                        // reports its own model, serial number, memory and software versions.
                        string[] unit = { "INGENICO", "iSC250", "12345678", "64MB", "128MB", "1.0", "1.0", "1.0", APPLICATION_VERSION,
                                          "0000", "0000", "N/A", "N/A", "1234567", "0001", "0001" };
                        for (int i = 0; i < unit.Length; i++)
                            reply.Put((int)PARAMETER_ID.UNIT_DATA_RES_MANUFACTURER + i, unit[i]);
                        for (int i = 30; i <= 36; i++)
                            reply.Put(i, "NONE");
                        reply.Put(37, "NO");
                        break;
                    case MESSAGE_ID.HEALTH_STAT:
                        reply.Put(PARAMETER_ID.HEALTH_STAT_RES_MANUFACTURE_DATE, "2014-03-05");
                        break;
                    case MESSAGE_ID.APPLICATION_ID:
                        reply.Put(PARAMETER_ID.APPLICATION_ID_RES_APPLICATION_NAME, "RBA").Put(PARAMETER_ID.APPLICATION_ID_RES_APPLICATION_VERSION, APPLICATION_VERSION);
                        break;
                    case MESSAGE_ID.STATUS:
                        reply.Put(PARAMETER_ID.STATUS_RES_STATUS_INDICATOR, _online ? "1" : "0")
                             .Put(PARAMETER_ID.STATUS_RES_CURRENT_DISPLAY_TEXT, "").Put(PARAMETER_ID.STATUS_RES_CURRENT_FORM_NAME, _form);
                        break;
                    case MESSAGE_ID.HARD_RESET:
                    case MESSAGE_ID.REBOOT:
                        _generation++;
                        _waitingAmount = false;
                        _form = "";
                        if (id == MESSAGE_ID.HARD_RESET)
                            _link.Raise(MESSAGE_ID.HARD_RESET, new Frame().Put(75, "0"), 0);
                        break;
                    case MESSAGE_ID.SOFT_RESET:
                        if (First(req, (PARAMETER_ID)89) == "8")
                            lock (Memory) for (int v = 0x6F; v <= 0x78; v++) Variables.Remove(v);
                        break;
                    case MESSAGE_ID.PAYMENT_TYPE:
                        _paymentType = First(req, (PARAMETER_ID)9, _paymentType);
                        break;
                    case MESSAGE_ID.AMOUNT:
                        _amount = First(req, PARAMETER_ID.AMOUNT_REQ_AMOUNT, _amount);
                        if (_waitingAmount)
                        {
                            _waitingAmount = false;
                            int generation = _generation;
                            _link.Raise(60, () => { if (generation == _generation) ChipAuthorizationRequest(); });
                        }
                        break;
                    case MESSAGE_ID.EMV_TRANSACTION_INITIATION:
                        _suspendAtAmount = First(req, (PARAMETER_ID)391).Contains("H");
                        break;
                    case MESSAGE_ID.CARD_READ:
                        WaitForCard(First(req, PARAMETER_ID.CARD_READ_REQ_MSR_FLAG) == "1", First(req, PARAMETER_ID.CARD_READ_REQ_SMC_FLAG) == "1");
                        break;
                    case MESSAGE_ID.SET_VARIABLE:
                        SetVariable(int.Parse(First(req, PARAMETER_ID.SET_VARIABLE_REQ_VARIABLE_ID, "0")), First(req, PARAMETER_ID.SET_VARIABLE_REQ_VARIABLE_DATA));
                        break;
                    case MESSAGE_ID.GET_VARIABLE:
                        string variableId = First(req, PARAMETER_ID.GET_VARIABLE_REQ_VARIABLE_ID, "0");
                        string data;
                        bool found;
                        lock (Memory) found = Variables.TryGetValue(int.Parse(variableId), out data);
                        reply.Put(PARAMETER_ID.GET_VARIABLE_RES_STATUS, found ? "2" : "5")
                             .Put(PARAMETER_ID.GET_VARIABLE_RES_VARIABLE_ID, variableId).Put(PARAMETER_ID.GET_VARIABLE_RES_VARIABLE_DATA, data ?? "");
                        // The reply also arrives as the terminal's 29 message.
                        _link.Raise(MESSAGE_ID.GET_VARIABLE, new Frame().Put(PARAMETER_ID.GET_VARIABLE_RES_STATUS, found ? "2" : "5")
                             .Put(PARAMETER_ID.GET_VARIABLE_RES_VARIABLE_ID, variableId).Put(PARAMETER_ID.GET_VARIABLE_RES_VARIABLE_DATA, data ?? ""), 0);
                        break;
                    case MESSAGE_ID.FORM_ENTRY:
                        _form = First(req, PARAMETER_ID.FORM_ENTRY_REQ_FORM_NUMBER);
                        // A form with buttons waits for the customer, who presses the first one.
                        List<string> buttons = All(req, PARAMETER_ID.FORM_ENTRY_REQ_BUTTON_ID);
                        if (buttons.Count > 0 || _form.StartsWith("amtv", StringComparison.OrdinalIgnoreCase))
                            _link.Raise(MESSAGE_ID.FORM_ENTRY, new Frame().Put(PARAMETER_ID.FORM_ENTRY_RES_EXIT_TYPE, "0")
                                .Put(PARAMETER_ID.FORM_ENTRY_RES_KEY_ID, buttons.Count > 0 ? buttons[0] : "Y"), CARD_DELAY);
                        break;
                    case MESSAGE_ID.UPDATE_FORM_ELEMENT:
                        // Buttons are shown ("S") by updating the form; the customer presses the
                        // first one shown.
                        List<string> types = All(req, (PARAMETER_ID)284), ids = All(req, (PARAMETER_ID)285), shown = All(req, (PARAMETER_ID)286);
                        for (int i = 0; i < types.Count && i < ids.Count && i < shown.Count; i++)
                            if (types[i] == "B" && shown[i] == "S")
                            {
                                _link.Raise(MESSAGE_ID.FORM_ENTRY, new Frame().Put(PARAMETER_ID.FORM_ENTRY_RES_EXIT_TYPE, "0").Put(PARAMETER_ID.FORM_ENTRY_RES_KEY_ID, ids[i]), CARD_DELAY);
                                break;
                            }
                        break;
                    case MESSAGE_ID.NUMERIC_INPUT:
                    case MESSAGE_ID.ALPHA_INPUT:
                        // The customer keys the shortest entry the prompt accepts, "1" repeated.
                        bool numeric = id == MESSAGE_ID.NUMERIC_INPUT;
                        int min;
                        int.TryParse(First(req, numeric ? PARAMETER_ID.NUMERIC_INPUT_REQ_MIN_INPUT_LENGTH : PARAMETER_ID.ALPHA_INPUT_REQ_MIN_INPUT_LENGTH), out min);
                        _link.Raise(id, new Frame().Put(numeric ? PARAMETER_ID.NUMERIC_INPUT_RES_EXIT_TYPE : PARAMETER_ID.ALPHA_INPUT_RES_EXIT_TYPE, "0")
                            .Put(numeric ? PARAMETER_ID.NUMERIC_INPUT_RES_INPUT_DATA : PARAMETER_ID.ALPHA_INPUT_RES_INPUT_DATA, new string('1', Math.Max(1, min))), CARD_DELAY);
                        break;
                    case MESSAGE_ID.TERMS_AND_CONDITIONS:
                        _link.Raise(id, new Frame().Put(PARAMETER_ID.TERMS_AND_CONDITIONS_RES_SIGNATURE_ON_ACCEPT, "0")
                            .Put(PARAMETER_ID.TERMS_AND_CONDITIONS_RES_KEY_PRESSED, "1"), CARD_DELAY);
                        break;
                    case MESSAGE_ID.SIGNATURE:
                        CaptureSignature();
                        break;
                    case MESSAGE_ID.AUTHORIZATION:
                        // The POS answers the authorization: 'A' approves, and an approved sale asks
                        // for the customer's signature.
                        if (First(req, PARAMETER_ID.AUTHORIZATION_RES_RESPONSE_CODE).StartsWith("A"))
                            CaptureSignature();
                        break;
                    case MESSAGE_ID.EMV_AUTHORIZATION_RESPONSE:
                        ChipConfirmation(tags);
                        break;
                    case MESSAGE_ID.EMV_GET_TAG_DATA:
                        if (First(req, PARAMETER_ID.EMV_GET_TAG_DATA_REQ_TAG_LIST).Equals("9F02", StringComparison.OrdinalIgnoreCase))
                        {
                            reply.Put(PARAMETER_ID.EMV_GET_TAG_DATA_RES_STATUS, "0").Put(495, "01").Put(496, "0")
                                 .Put(PARAMETER_ID.EMV_GET_TAG_DATA_RES_EMV_TAG, "T9F02:06:h" + Bcd(_amount));
                        }
                        else
                            reply.Put(PARAMETER_ID.EMV_GET_TAG_DATA_RES_STATUS, "1");
                        break;
                    case MESSAGE_ID.CONFIG_WRITE_REQ:
                        List<string> groups = All(req, PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_GROUP_NUMBER);
                        List<string> indexes = All(req, PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_INDEX_NUMBER);
                        List<string> values = All(req, PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_DATA);
                        if (groups.Count == 0 || groups.Count != indexes.Count || groups.Count != values.Count)
                        {
                            reply.Put(PARAMETER_ID.CONFIG_WRITE_RES_STATUS, "5");
                            break;
                        }
                        lock (Memory)
                            for (int i = 0; i < groups.Count; i++)
                                Config[groups[i] + "." + indexes[i]] = values[i];
                        reply.Put(PARAMETER_ID.CONFIG_WRITE_RES_STATUS, "2");
                        break;
                    case MESSAGE_ID.CONFIG_READ_REQ:
                        List<string> readGroups = All(req, PARAMETER_ID.CONFIG_READ_REQ_SETTING_GROUP_NUMBER);
                        List<string> readIndexes = All(req, PARAMETER_ID.CONFIG_READ_REQ_SETTING_INDEX_NUMBER);
                        reply.Put(PARAMETER_ID.CONFIG_READ_RES_STATUS, "2");
                        for (int i = 0; i < readGroups.Count && i < readIndexes.Count; i++)
                        {
                            string value;
                            lock (Memory) Config.TryGetValue(readGroups[i] + "." + readIndexes[i], out value);
                            reply.Put(PARAMETER_ID.CONFIG_READ_RES_SETTING_GROUP_NUMBER, readGroups[i])
                                 .Put(PARAMETER_ID.CONFIG_READ_RES_SETTING_INDEX_NUMBER, readIndexes[i])
                                 .Put(PARAMETER_ID.CONFIG_READ_RES_SETTING_DATA, value ?? "0");
                        }
                        break;
                    case MESSAGE_ID.FILE_WRITE:
                        // Segments: 0 whole file, 1 first, 2 middle, 3 last.
                        string segment = First(req, PARAMETER_ID.FILE_WRITE_REQ_SEGMENT_NUMBER, "0");
                        if (segment == "0" || segment == "1")
                            _download = new StringBuilder();
                        _download.Append(First(req, PARAMETER_ID.FILE_WRITE_REQ_FILE_DATA));
                        if (segment == "0" || segment == "3")
                        {
                            // Downloaded files are kept only in this process's memory, in Files,
                            // and are lost when it exits. A real terminal stores them on the
                            // device.
                            lock (Memory) Files[First(req, PARAMETER_ID.FILE_WRITE_REQ_FILE_NAME)] = _download.ToString();
                            reply.Put(PARAMETER_ID.FILE_WRITE_RES_STATUS, "0").Put(PARAMETER_ID.FILE_WRITE_RES_FILE_LENGTH, _download.Length.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                }
                return ERROR_ID.SUCCESS;
            }
        }

        private void WaitForCard(bool msr, bool smc)
        {
            int generation = _generation;
            string card = StandInCustomer.Card;
            // The card is presented on a timer after CARD_DELAY milliseconds with one fixed card
            // number, expiry and name, rather than read from a reader. The captured generation
            // drops the action if a reset, reboot or offline message came first. For example, a
            // card read followed by an offline message within 300 ms produces nothing.
            _link.Raise(CARD_DELAY, () =>
            {
                lock (_sync)
                {
                    if (generation != _generation || card == "none")
                        return;
                    if ((!msr && !smc) || card == "keyed")
                        CardAuthorizationRequest("R", "" + FS + PAN + "=" + EXPIRY + "=123", "");
                    else if (card == "chip" && smc)
                        ChipPreparation();
                    else if (msr)
                        CardAuthorizationRequest("D", PAN + "=" + EXPIRY + "1011000000000000", "101");
                }
            });
        }

        /// <summary>
        /// The card was swiped or keyed: the terminal asks the POS to authorize (message 50).
        /// </summary>
        private void CardAuthorizationRequest(string source, string swipeInfo, string serviceCode)
        {
            SetVariable(0x191, PAN);
            SetVariable(0x194, _paymentType);
            SetVariable(0x19D, serviceCode);
            SetVariable(0x131, "0");
            Frame f = new Frame();
            string[] fields = { "00", "000000000001", "0001", "01", "000", "840", "00000", "000", "01", "12345678", "0001", source, swipeInfo, "", "", "", "", "" };
            if (_paymentType == "A")
            {
                // Debit: the customer enters a PIN, sent as an encrypted block with its key serial
                // number (key set, device id, counter).
                _atc++;
                // The PIN block is this stub's hash of a fixed label, the card number, the amount
                // and the counter. No PIN is entered, and nothing is encrypted as a real terminal
                // would do.
                string block = BitConverter.ToString(Cryptogram("PIN")).Replace("-", "");
                Array.Copy(new[] { "04", block, "FFFF987654", "3210E0", _atc.ToString("X5") }, 0, fields, 13, 5);
            }
            for (int i = 0; i < fields.Length; i++)
                f.Put((int)PARAMETER_ID.AUTHORIZATION_REQ_ACQUIRING_BANK + i, fields[i]);
            f.Put(PARAMETER_ID.AUTHORIZATION_REQ_TRANSACTION_AMOUNT, _amount);
            _link.Raise(MESSAGE_ID.AUTHORIZATION, f, 0);
        }

        private Frame ChipTags(Frame f)
        {
            return f.Tag(0x4F, Hex("A0000000031010")).Tag(0x50, Encoding.ASCII.GetBytes("VISA CREDIT"))
                    .Tag(0x57, Hex(PAN + "D" + EXPIRY + "2011000000000000F")).Tag(0x5A, Hex(PAN))
                    .Tag(0x5F20, Encoding.ASCII.GetBytes(NAME)).Tag(0x5F24, Hex(EXPIRY + "31"))
                    .Tag(0x9F02, Hex(Bcd(_amount))).Tag(0x9F36, Hex(_atc.ToString("X4")));
        }

        /// <summary>
        /// The chip card is inserted: the application is selected and read; the terminal then
        /// waits for the amount when step H is suspended, else asks for authorization at once.
        /// </summary>
        private void ChipPreparation()
        {
            _atc++;
            SetVariable(0x191, PAN);
            SetVariable(0x194, _paymentType);
            SetVariable(0x19D, "201");
            _link.Raise(MESSAGE_ID.EMV_TRANSACTION_PREP_RSP, ChipTags(new Frame().Put(440, "0").Put(441, "01").Put(442, "0")), 0);
            if (_suspendAtAmount)
            {
                _waitingAmount = true;
                Frame status = new Frame().Put(PARAMETER_ID.EMV_STATUS_RES_STATUS, "0");
                for (int p = 404; p <= 439; p++)
                    status.Put(p, p == (int)PARAMETER_ID.EMV_STATUS_RES_F26_EMV_FLOW_SUSPENDED ? "1" : p == (int)PARAMETER_ID.EMV_STATUS_RES_F28_CURRENT_EMV_STEP ? "H" : "0");
                _link.Raise(MESSAGE_ID.EMV_STATUS, status, 0);
            }
            else
                ChipAuthorizationRequest();
        }

        private void ChipAuthorizationRequest()
        {
            Frame f = ChipTags(new Frame().Put(PARAMETER_ID.EMV_AUTHORIZATION_REQUEST_STATUS, "0").Put(445, "01").Put(446, "0"))
                .Tag(0x95, Hex("0000008000")).Tag(0x9F10, Hex("06010A03A00000")).Tag(0x9F26, Cryptogram("ARQC"))
                .Tag(0x9F27, new byte[] { 0x80 }).Tag(0x1005, Encoding.ASCII.GetBytes("00"));
            _link.Raise(MESSAGE_ID.EMV_AUTHORIZATION_REQUEST, f, 0);
        }

        /// <summary>
        /// The host's answer reaches the card: an authorization response code (8A) of "00" gets a
        /// TC (9F27 = 40), anything else an AAC (9F27 = 00). An approved chip sale then asks for a
        /// signature.
        /// </summary>
        private void ChipConfirmation(List<KeyValuePair<int, byte[]>> tags)
        {
            byte[] arc = tags.Where(t => t.Key == 0x8A).Select(t => t.Value).FirstOrDefault() ?? Encoding.ASCII.GetBytes("Z3");
            bool approved = Encoding.ASCII.GetString(arc) == "00";
            Frame f = ChipTags(new Frame().Put(PARAMETER_ID.EMV_AUTHORIZATION_CONFIRMATION_STATUS, "0").Put(456, "01").Put(457, "0"))
                .Tag(0x8A, arc).Tag(0x95, Hex("0000008000")).Tag(0x9F26, Cryptogram(approved ? "TC" : "AAC"))
                .Tag(0x9F27, new byte[] { (byte)(approved ? 0x40 : 0x00) });
            // The confirmation is raised after CARD_DELAY / 2, which is 150 ms, before the
            // signature request that CaptureSignature raises with CARD_DELAY. The delays alone set
            // the order in which the two messages arrive.
            _link.Raise(MESSAGE_ID.EMV_AUTHORIZATION_CONFIRMATION, f, CARD_DELAY / 2);   // the card computes its cryptogram
            if (approved)
                CaptureSignature();
        }

        /// <summary>
        /// The customer signs: the image goes into the signature block variables (700 on), with
        /// the block count (712) and total size (713), and the terminal reports message 20.
        /// </summary>
        private void CaptureSignature()
        {
            // The "image" is Base64 text built from the name, the amount and the clock ticks, not
            // strokes captured from a signature pad. It differs on each call, and it is split into
            // 100-character blocks. For example, 250 characters give three blocks of 100, 100 and
            // 50.
            string image = Convert.ToBase64String(Encoding.ASCII.GetBytes("SIGNATURE " + NAME + " " + _amount + " " + DateTime.Now.Ticks));
            int blocks = 0;
            for (int i = 0; i < image.Length; i += 100, blocks++)
                SetVariable(0x2BC + blocks, image.Substring(i, Math.Min(100, image.Length - i)));
            SetVariable(0x2C8, blocks.ToString(CultureInfo.InvariantCulture));
            SetVariable(0x2C9, image.Length.ToString(CultureInfo.InvariantCulture));
            _link.Raise(MESSAGE_ID.SIGNATURE, new Frame().Put(PARAMETER_ID.SIGNATURE_RES_STATUS, "0").Put(PARAMETER_ID.SIGNATURE_RES_KEY, ""), CARD_DELAY);
        }

        private byte[] Cryptogram(string kind)
        {
            // The cryptogram is a plain hash of the kind, the card number, the amount and the
            // counter, widened to eight bytes. A real card computes it with its own secret key, so
            // a host cannot verify these values.
            int h = (kind + PAN + _amount + _atc).Aggregate(17, (a, c) => a * 31 + c);
            return BitConverter.GetBytes(h * 2654435761L);
        }

        private static string Bcd(string cents)
        {
            long value;
            long.TryParse(cents, out value);
            return value.ToString("D12", CultureInfo.InvariantCulture);
        }

        private static byte[] Hex(string hex)
        {
            if (hex.Length % 2 == 1) hex += "F";
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
            return bytes;
        }
    }
}
