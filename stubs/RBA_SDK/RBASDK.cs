// Stand-in for the instance class of the vendor's RBA_SDK (Ingenico RBA terminal SDK) as the
// LorviRo chain (RaldaRio.CommandManager) calls it. It drives the same in-process stand-in
// terminal as RBA_INSTANCE and maps the chain's parameter names onto the terminal's parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RBA_SDK
{
    public delegate void PinPadMessageHandler(MESSAGE_ID msgId);

    public static partial class RBA_API
    {
        public class RBASDK : IDisposable
        {
            private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
            private readonly string _name;
            private readonly RBA_INSTANCE _link;
            private NotifyHandler _connected;
            public NotifyHandler disconnectHandler;
            public PinPadMessageHandler pinpadHandler;

            public RBASDK(string name)
            {
                _name = name;
                _link = new RBA_INSTANCE(name);
                _link.pinpadHandler = id => { if (pinpadHandler != null) pinpadHandler(id); };
            }

            public int GetInstanceId() { return int.Parse(_name, CultureInfo.InvariantCulture); }
            public string GetInstanceName() { return _name; }
            public void SetNotifyRbaConnected(NotifyHandler handler) { _connected = handler; }
            public ERROR_ID SetCommTimeouts(SETTINGS_COMM_TIMEOUTS timeouts) { return _link.SetCommTimeouts(timeouts); }
            public CONNECTION_STATUS GetConnectionStatus() { return _link.GetConnectionStatus(); }

            /// <summary>
            /// Unlike the RBA SDK, which opens the serial, USB or TCP link to a terminal, this stub
            /// opens no port: it builds the in-process terminal and calls the SetNotifyRbaConnected
            /// handler on this thread only when that succeeds.
            /// </summary>
            public ERROR_ID Connect(SETTINGS_COMMUNICATION settings)
            {
                ERROR_ID e = _link.Connect(settings);
                if (e == ERROR_ID.SUCCESS && _connected != null) _connected();
                return e;
            }

            public ERROR_ID Disconnect()
            {
                ERROR_ID e = _link.Disconnect();
                if (e == ERROR_ID.SUCCESS && disconnectHandler != null) disconnectHandler();
                return e;
            }

            public void Dispose() { _link.Shutdown(); }

            public ERROR_ID SetParam(PARAMETER_ID id, string value) { return IsFormElement(id) ? FormElement(id, value) : _link.SetParam(Wire(id), value); }
            public ERROR_ID SetParam(PARAMETER_ID id, byte[] value) { return SetParam(id, Latin1.GetString(value)); }
            public ERROR_ID AddParam(PARAMETER_ID id, string value) { return IsFormElement(id) ? FormElement(id, value) : _link.AddParam(Wire(id), value); }

            /// <summary>
            /// A form's elements come as type, identifier, value; the terminal takes the button
            /// identifiers as the buttons the customer can press.
            /// </summary>
            private readonly System.Threading.ThreadLocal<string> _elementType = new System.Threading.ThreadLocal<string>();

            private static bool IsFormElement(PARAMETER_ID id)
            {
                return id == PARAMETER_ID.P156_ELEMENT_TYPE || id == PARAMETER_ID.P157_ELEMENT_IDENTIFIER;
            }

            private ERROR_ID FormElement(PARAMETER_ID id, string value)
            {
                if (id == PARAMETER_ID.P156_ELEMENT_TYPE)
                    _elementType.Value = value;
                else if (_elementType.Value == "B")
                    return _link.AddParam(PARAMETER_ID.FORM_ENTRY_REQ_BUTTON_ID, value);
                return ERROR_ID.SUCCESS;
            }
            public ERROR_ID AddParam(PARAMETER_ID id, byte[] value) { return AddParam(id, Latin1.GetString(value)); }
            public ERROR_ID AddTagParam(MESSAGE_ID msgId, int tagId, byte[] data) { return _link.AddTagParam(msgId, tagId, data); }
            public ERROR_ID AddTagParam(MESSAGE_ID msgId, int tagId, string data) { return _link.AddTagParam(msgId, tagId, Latin1.GetBytes(data ?? "")); }
            public ERROR_ID ProcessMessage(MESSAGE_ID msgId) { return _link.ProcessMessage(msgId); }
            public string GetParam(PARAMETER_ID id, out ERROR_ID eRC)
            {
                string value = _link.GetParam(Wire(id), out eRC);
                // On a successful read of the application version, this stub always returns the
                // fixed 23.2S, whatever the terminal holds. The RBA SDK returns the version string
                // the terminal sent.
                return id == PARAMETER_ID.P143_APPLICATION_VERSION_NUMBER && eRC == ERROR_ID.SUCCESS ? ApplicationVersion : value;
            }
            public int GetTagParamLen(MESSAGE_ID msgId) { return _link.GetTagParamLen(msgId); }
            public int GetTagParam(MESSAGE_ID msgId, out byte[] data) { return _link.GetTagParam(msgId, out data); }

            /// <summary>
            /// The chain's parameter as the terminal numbers it: 20000 + n is parameter n, a name
            /// listed in Terminal is that parameter, any other keeps its own number.
            /// </summary>
            private static PARAMETER_ID Wire(PARAMETER_ID id)
            {
                int v = (int)id;
                PARAMETER_ID mapped;
                if (Terminal.TryGetValue(id, out mapped)) return mapped;
                return v >= 20000 && v < 20090 ? (PARAMETER_ID)(v - 20000) : id;
            }

            private static readonly Dictionary<PARAMETER_ID, PARAMETER_ID> Terminal = new Dictionary<PARAMETER_ID, PARAMETER_ID>
            {
                { PARAMETER_ID.P131_SUPPLEMENTARY_DATA, PARAMETER_ID.SIGNATURE_RES_STATUS },
                { PARAMETER_ID.P132_SIGNATURE_IMAGE, PARAMETER_ID.SIGNATURE_RES_KEY },
                { PARAMETER_ID.P142_APPLICATION_ID, PARAMETER_ID.APPLICATION_ID_RES_APPLICATION_NAME },
                { PARAMETER_ID.P143_APPLICATION_VERSION_NUMBER, PARAMETER_ID.APPLICATION_ID_RES_APPLICATION_VERSION },
                { PARAMETER_ID.P183_VARIABLE_INDEX, PARAMETER_ID.SET_VARIABLE_REQ_VARIABLE_ID },
                { PARAMETER_ID.P184_VARIABLE_DATA, PARAMETER_ID.SET_VARIABLE_REQ_VARIABLE_DATA },
                { PARAMETER_ID.P187_VARIABLE_INDEX, PARAMETER_ID.GET_VARIABLE_REQ_VARIABLE_ID },
                { PARAMETER_ID.P188_VARIABLE_DATA_LENGTH, PARAMETER_ID.GET_VARIABLE_RES_STATUS },
                { PARAMETER_ID.VARIABLE_ID, PARAMETER_ID.GET_VARIABLE_RES_VARIABLE_ID },
                { PARAMETER_ID.P190_DATA_BLOCK, PARAMETER_ID.GET_VARIABLE_RES_VARIABLE_DATA },
                { PARAMETER_ID.E_VARIABLE_VALUE, PARAMETER_ID.GET_VARIABLE_RES_VARIABLE_DATA },
                { PARAMETER_ID.P222_MSR_ENABLE, PARAMETER_ID.CARD_READ_REQ_MSR_FLAG },
                { PARAMETER_ID.P223_CONTACTLESS_ENABLE, PARAMETER_ID.CARD_READ_REQ_CONTACTLESS_FLAG },
                { PARAMETER_ID.P224_SMC_ENABLE, PARAMETER_ID.CARD_READ_REQ_SMC_FLAG },
                { PARAMETER_ID.P239_AUTH_RESPONSE_CODE, PARAMETER_ID.AUTHORIZATION_RES_RESPONSE_CODE },
                { PARAMETER_ID.P240_AUTH_CODE, PARAMETER_ID.AUTHORIZATION_RES_APPROVAL_CODE },
                { PARAMETER_ID.P253_CARD_TYPE, PARAMETER_ID.AUTHORIZATION_REQ_ACCOUNT_DATA_SOURCE },
                { PARAMETER_ID.P247_TRACK2_DATA, PARAMETER_ID.AUTHORIZATION_REQ_MAG_SWIPE_INFO },
                { PARAMETER_ID.P255_AMOUNT, PARAMETER_ID.AUTHORIZATION_REQ_TRANSACTION_AMOUNT },
                { PARAMETER_ID.emvSuspendSteps, (PARAMETER_ID)391 },
                { PARAMETER_ID.currentEMVStep, PARAMETER_ID.EMV_STATUS_RES_F28_CURRENT_EMV_STEP },
                { PARAMETER_ID.P155_FORM_NAME, PARAMETER_ID.FORM_ENTRY_REQ_FORM_NUMBER },
                { PARAMETER_ID.P161_ACTION, PARAMETER_ID.FORM_ENTRY_RES_EXIT_TYPE },
                { PARAMETER_ID.P164_FORM_ACTION_BUTTON_IDENTIFIER, PARAMETER_ID.FORM_ENTRY_RES_KEY_ID },
                { PARAMETER_ID.P135_ENTER_MIN_LENGTH, PARAMETER_ID.NUMERIC_INPUT_REQ_MIN_INPUT_LENGTH },
                { PARAMETER_ID.P140_SUPPLEMENTARY_DATA, PARAMETER_ID.NUMERIC_INPUT_RES_EXIT_TYPE },
                { PARAMETER_ID.P141_NUMERIC_INPUT, PARAMETER_ID.NUMERIC_INPUT_RES_INPUT_DATA },
                { PARAMETER_ID.P175_ENTRY_MIN_LENGTH, PARAMETER_ID.ALPHA_INPUT_REQ_MIN_INPUT_LENGTH },
                { PARAMETER_ID.P180_SUPPLEMENTARY_DATA, PARAMETER_ID.ALPHA_INPUT_RES_EXIT_TYPE },
                { PARAMETER_ID.P181_ALPHA_INPUT, PARAMETER_ID.ALPHA_INPUT_RES_INPUT_DATA },
                { PARAMETER_ID.P169_SIGNATURE_BLOCK_NUMBER, PARAMETER_ID.TERMS_AND_CONDITIONS_RES_SIGNATURE_ON_ACCEPT },
                { PARAMETER_ID.P170_SIGNATURE_DATA_BLOCK, PARAMETER_ID.TERMS_AND_CONDITIONS_RES_KEY_PRESSED },
            };

            /// <summary>
            /// The terminal as this SDK drives it runs RBA 23.2S, and leaves the factory with the
            /// settings the newer RBA reads: tip keys, the attended flag and the card table
            /// (debit and credit on).
            /// </summary>
            private const string ApplicationVersion = "23.2S";

            /// <summary>
            /// This stub writes defaults into the shared terminal configuration, setting a key only
            /// if it is not already present: 0014.0001 to 0014.0003, and 0011.0001 to 0011.0016,
            /// whose first field is 1 only for the first two. The RBA SDK keeps no such table;
            /// these settings live on the device.
            /// </summary>
            static RBASDK()
            {
                lock (StandInTerminal.Config)
                {
                    Default("0014.0001", "%|15|18|20");
                    Default("0014.0002", "");
                    Default("0014.0003", "0");
                    for (int card = 1; card <= 16; card++)
                        Default("0011." + card.ToString("D4", CultureInfo.InvariantCulture),
                                (card <= 2 ? "1" : "0") + ",0,1,30,000,00000,0,0,0,1,     0,000,1,0,0,0,1,1,111,0");
                }
            }

            private static void Default(string key, string value)
            {
                if (!StandInTerminal.Config.ContainsKey(key)) StandInTerminal.Config[key] = value;
            }
        }
    }
}
