/*
 * Defines the terminal's messages as MessageTemplate objects for DeviceFramework's binary parser.
 * Each template carries a delegate that builds its node tree. Commands, responses (linked by
 * parent id to the command they answer) and unsolicited messages are built by three helpers that
 * all use Message. Message lays out the fixed id prefix followed by text fields that end at the
 * next FS. The passthrough pair instead carries the whole message as one binary value.
 */
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.BinaryParser;
using DeviceFramework.Data;

namespace RalteRen
{
    /// <summary>
    /// The terminal's message catalogue: the commands RalteRenApi sends, their responses and the
    /// messages the terminal sends on its own. A message is its id ("23.", "33.02.") followed by
    /// ASCII fields separated by FS (0x1C); a field marked '*' repeats to the end of the message.
    /// </summary>
    internal static class ProtocolMessages
    {
        /// <summary>
        /// The stop byte of every field; the same byte as the text Separator writes.
        /// </summary>
        private const byte FieldSeparator = 0x1C;

        /// <summary>
        /// Ids can repeat across types: M20_SIGNATURE, M31_PIN_ENTRY and M34_STATE_SAVE_RESTORE
        /// name both a command and its response, and M10_HARD_RESET is both a command and
        /// unsolicited, so the template type keeps them apart. StatusFields is a computed property,
        /// not a field, so it already has its value while this static initializer runs.
        /// </summary>
        public static List<MessageTemplate> Templates { get; } = new List<MessageTemplate>
        {
            Command("M00_OFFLINE", "00.0000"),
            Command("M01_ONLINE", "01.00000000"),
            Command("M07_UNIT_DATA", "07."),
            Command("M10_HARD_RESET", "10."),
            Command("M11_STATUS", "11."),
            Command("M13_AMOUNT", "13.", "P13_REQ_AMOUNT", "P13_REQ_CASHBACK"),
            Command("M15_SOFT_RESET", "15.", "P15_REQ_TYPE"),
            Command("M20_SIGNATURE", "20.", "P20_REQ_PROMPT_INDEX", "P20_REQ_FORM_NAME"),
            Command("M21_NUMERIC_INPUT", "21.", "P21_REQ_FORM_NAME", "P21_REQ_PROMPT"),
            Command("M23_CARD_READ", "23.", "P23_REQ_PROMPT", "P23_REQ_FORM_NAME", "P23_REQ_ENTRY_MODES"),
            Command("M24_FORM_ENTRY_REQUEST", "24.", "P24_REQ_FORM_NAME", "*P24_REQ_TEXT"),
            Command("M27_ALPHA_INPUT", "27.", "P27_REQ_FORM_NAME", "P27_REQ_PROMPT"),
            Command("M29_GET_VARIABLE", "29.", "P29_REQ_VARIABLE_ID"),
            Command("M31_PIN_ENTRY", "31.", "P31_REQ_PROMPT_INDEX_NUMBER", "P31_REQ_CUSTOMER_ACC_NUM", "P31_REQ_FORM_NAME"),
            Command("M33_01_EMV_STATUS", "33.01."),
            Command("M33_02_EMV_TRANSACTION_PREPARATION", "33.02.", "P33_02_REQ_FORCE_ONLINE", "P33_02_REQ_MODE", "P33_02_REQ_TAGS"),
            Command("M33_04_EMV_AUTHORIZATION_RESPONSE", "33.04.", "P33_04_REQ_COMMAND", "P33_04_REQ_FALLBACK", "*P33_04_REQ_TAG"),
            Command("M34_STATE_SAVE_RESTORE", "34.", "P34_REQ_ACTION"),
            Command("M50_PRINT", "50.", "P50_REQ_TEXT"),
            Command("M62_FILE_WRITE", "62.", "P62_REQ_FILE_NAME", "P62_REQ_BLOCK", "P62_REQ_DATA"),
            Command("M90_TONE", "90.", "P90_REQ_TONE"),
            Command("M97_REBOOT", "97."),
            Raw(TemplateType.Command, "PASSTHROUGH", null),

            Response("M00_OFFLINE_RESPONSE", "M00_OFFLINE", "00.", "P00_RES_REASON_CODE"),
            Response("M01_ONLINE_RESPONSE", "M01_ONLINE", "01.", "P01_RES_DATA"),
            Response("M07_UNIT_DATA_RESPONSE", "M07_UNIT_DATA", "07.", "P07_RES_MANUFACTURER", "P07_RES_DEVICE", "P07_RES_SERIAL_NUMBER", "P07_RES_OS_VERSION", "P07_RES_APPLICATION_VERSION"),
            Response("M11_STATUS_RESPONSE", "M11_STATUS", "11.", "P11_RES_STATUS"),
            Response("M15_SOFT_RESET_RESPONSE", "M15_SOFT_RESET", "15.", "P15_RES_STATUS"),
            Response("M20_SIGNATURE", "M20_SIGNATURE", "20.", "P20_RES_STATUS", "P20_RES_DATA"),
            Response("M21_NUMERIC_INPUT_RESPONSE", "M21_NUMERIC_INPUT", "21.", "P21_RES_EXIT_TYPE", "P21_RES_INPUT"),
            Response("M23_CARD_READ_RESPONSE", "M23_CARD_READ", "23.", "P23_RES_EXIT_TYPE", "P23_RES_CARD_SOURCE", "P23_RES_TRACK1", "P23_RES_TRACK2", "P23_RES_TRACK3"),
            Response("M27_ALPHA_INPUT_RESPONSE", "M27_ALPHA_INPUT", "27.", "P27_RES_EXIT_TYPE", "P27_RES_INPUT"),
            Response("M29_GET_VARIABLE_RESPONSE", "M29_GET_VARIABLE", "29.", "P29_RES_STATUS", "P29_RES_VARIABLE_ID", "P29_RES_VARIABLE_DATA"),
            Response("M31_PIN_ENTRY", "M31_PIN_ENTRY", "31.", "P31_REQ_SET_KEY_TYPE", "P31_RES_PIN_DATA"),
            Response("M33_01_EMV_STATUS_RESPONSE", "M33_01_EMV_STATUS", "33.01.", StatusFields),
            Response("M34_STATE_SAVE_RESTORE", "M34_STATE_SAVE_RESTORE", "34.", "P34_RES_RESULT"),
            Response("M62_FILE_WRITE_RESPONSE", "M62_FILE_WRITE", "62.", "P62_RES_STATUS"),
            Raw(TemplateType.Response, "PASSTHROUGH_RESPONSE", "PASSTHROUGH"),

            Unsolicited("M09_RES_CARD_STATUS", "09.", "P09_RES_CARD_STATUS", "P09_RES_CARD_TYPE", "P09_RES_TRANSACTION_TYPE"),
            Unsolicited("M10_HARD_RESET", "10."),
            Unsolicited("M24_FORM_ENTRY", "24.", "P24_RES_KEY", "P24_RES_CONTROL_TYPE", "P24_RES_DATA"),
            Unsolicited("M33_01_EMV_STATUS_RES", "33.01.", StatusFields),
            Unsolicited("M33_02_EMV_TRANSACTION_PREPARATION_RESPONSE", "33.02.", "P33_02_RES_STATUS", "*P33_02_RES_EMV_TAG"),
            Unsolicited("M33_03_EMV_AUTHORIZATION_REQUEST", "33.03.", "P33_03_REQ_STATUS", "*P33_03_REQ_EMV_TAG"),
            Unsolicited("M33_05_EMV_AUTHORIZATION_CONFIRMATION", "33.05.", "P33_05_RES_STATUS", "*P33_05_RES_EMV_TAG"),
        };

        /// <summary>
        /// The EMV status message: its status, the transaction code and the status flags.
        /// </summary>
        private static string[] StatusFields => new[]
        {
            "P33_01_RES_STATUS", "P33_01_RES_TRANSACTION_CODE",
            "P33_01_RES_F1_CHIP_CARD", "P33_01_RES_F2_EMV_STARTED", "P33_01_RES_F3_EMV_COMPLETED", "P33_01_RES_F4_LANGUAGE_SELECTED",
            "P33_01_RES_F5_APP_SELECTED", "P33_01_RES_F6_APP_CONFIRMED", "P33_01_RES_F7_REWARD_REQ_RECEIVED", "P33_01_RES_F8_PAYMENT_TYPE_RECEIVED",
            "P33_01_RES_F9_AMOUNT_CONFIRMED", "P33_01_RES_F10_LAST_PIN_TRY", "P33_01_RES_F11_OFFLINE_PIN_ENTERED", "P33_01_RES_F12_ACCOUNT_TYPE_SELECTED",
            "P33_01_RES_F13_AUTH_REQ_SENT", "P33_01_RES_F14_AUTH_RES_RECEIVED", "P33_01_RES_F15_CONFIRMATION_RES_SENT", "P33_01_RES_F16_TRANSACTION_CANCELLED",
            "P33_01_RES_F17_CARD_CANNOT_READ", "P33_01_RES_F18_CARD_OR_APP_BLOCKED", "P33_01_RES_F19_ERROR_DETECTED", "P33_01_RES_F20_PREMATURE_CARD_REMOVAL",
            "P33_01_RES_F21_CARD_NOT_SUPPORTED", "P33_01_RES_F22_MAC_VERIFICATION", "P33_01_RES_F23_POST_CONFIRM_START_TO_WAIT", "P33_01_RES_F24_SIGNATURE_REQUEST",
            "P33_01_RES_F25_TRANSACTION_PREPARATION_SENT", "P33_01_RES_F26_EMV_FLOW_SUSPENDED", "P33_01_RES_F27_ONLINE_PIN_REQUESTED", "P33_01_RES_F28_CURRENT_EMV_STEP",
            "P33_01_RES_F31_EMV_CASHBACK", "P33_01_RES_F32_CONTACTLESS_STATUS", "P33_01_RES_F33_CONTACTLESS_ERROR"
        };

        /// <summary>
        /// Commands have no parent; passing true makes their separators required.
        /// </summary>
        private static MessageTemplate Command(string id, string prefix, params string[] fields)
        {
            return new MessageTemplate(TemplateType.Command, id, null, () => Message(id, prefix, fields, true));
        }

        /// <summary>
        /// A response names its one parent command, whose reply it parses.
        /// </summary>
        private static MessageTemplate Response(string id, string parentId, string prefix, params string[] fields)
        {
            return new MessageTemplate(TemplateType.Response, id, new[] { parentId }, () => Message(id, prefix, fields, false));
        }

        /// <summary>
        /// Unsolicited messages have no parent and parse like responses, with optional separators.
        /// </summary>
        private static MessageTemplate Unsolicited(string id, string prefix, params string[] fields)
        {
            return new MessageTemplate(TemplateType.Unsolicited, id, null, () => Message(id, prefix, fields, false));
        }

        /// <summary>
        /// A message carried as it is: the whole message is the P_DATA bytes.
        /// </summary>
        private static MessageTemplate Raw(TemplateType type, string id, string parentId)
        {
            // No prefix or separators: a single binary P_DATA variable holds the whole message.
            return new MessageTemplate(type, id, parentId == null ? null : new[] { parentId }, () => new ListNode
            {
                Id = id,
                TemplateNodes = new List<TemplateNode>
                {
                    new VariableNode { Id = "P_DATA", Variable = new VariableItem { Name = "P_DATA", Encoding = DataEncodingType.Binary } }
                }
            });
        }

        /// <summary>
        /// The id, then each field after a separator. Command fields left out are sent empty;
        /// response fields missing at the end of a message are left unset.
        /// </summary>
        private static TemplateNode Message(string id, string prefix, string[] fields, bool isCommand)
        {
            // The id node has the prefix's exact length, e.g. "33.02." takes six characters before
            // the first field.
            var nodes = new List<TemplateNode> { Fixed("ID", prefix) };
            for (var i = 0; i < fields.Length; i++)
            {
                // The '*' only marks a repeating field and is not part of the field name.
                var name = fields[i].TrimStart('*');
                if (fields[i].StartsWith("*"))
                {
                    // A repeating field becomes an optional list whose items are each a separator
                    // followed by a value, repeated with no fixed count. For example, 33.02 parses
                    // as its status, then any number of FS-and-tag pairs.
                    nodes.Add(new ListNode
                    {
                        Id = name + "_LIST",
                        Optional = "1",
                        RepeatContent = -1,
                        TemplateNodes = new List<TemplateNode> { Separator(isCommand), Field(name, isCommand, false) }
                    });
                    // The list carries its own separators, so none is added before it.
                    continue;
                }
                // The first field follows the prefix with no separator, e.g. M13 is "13." + amount
                // + FS + cashback.
                if (i > 0)
                    nodes.Add(Separator(isCommand));
                // Plain fields are optional, so a message that ends early still parses with the
                // remaining fields unset.
                nodes.Add(Field(name, isCommand, true));
            }
            return new ListNode { Id = id, TemplateNodes = nodes };
        }

        private static VariableNode Fixed(string id, string text)
        {
            // Size fixes the node to the text's length, so the parser matches exactly that text.
            return new VariableNode { Id = id, Variable = new VariableItem { Name = id, Value = text, Size = text.Length } };
        }

        private static VariableNode Separator(bool isCommand)
        {
            var separator = Fixed("FS", "\x1C");
            // Command separators are always written, while response separators may be missing when
            // a reply stops after an earlier field.
            separator.Optional = isCommand ? null : "1";
            return separator;
        }

        private static VariableNode Field(string id, bool isCommand, bool isOptional)
        {
            // A value runs until the next FS byte.
            return new VariableNode
            {
                Id = id,
                Optional = isOptional ? "1" : null,
                Variable = new VariableItem { Name = id, StopBytes = new[] { new[] { FieldSeparator } } }
            };
        }
    }
}
