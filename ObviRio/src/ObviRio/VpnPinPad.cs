/*
 * Holds one pin pad's record from a VPN box listing, with every field kept as a string, and
 * formats it for display as its id with an optional alias.
 */
using System.Diagnostics;

namespace ObviRio
{
    /// <summary>
    /// The nq specifiers show the values without quotes in the debugger.
    /// </summary>
    [DebuggerDisplay("Id: {id,nq}; DllClass: {DLLclass,nq}; ClientId: {clientid,nq}; VpnId: {vpn_id,nq}")]
    public class VpnPinPad
    {
            /// <summary>
            /// Names are used as written, and every value, including the cfg_ settings, stays a
            /// string; this class neither parses nor checks any of them.
            /// </summary>
            public string id { get; set; }
            public string alive { get; set; }
            public string pinpad_aliasname { get; set; }
            public string clientid { get; set; }
            public string siteid { get; set; }
            public string owners_username { get; set; }
            public string vpn_id { get; set; }
            public string DLLclass { get; set; }
            public string port { get; set; }
            public string ssl { get; set; }
            public string cfg_tip { get; set; }
            public string cfg_PINdebit { get; set; }
            public string cfg_credit { get; set; }
            public string cfg_gift { get; set; }
            public string cfg_loyalty { get; set; }
            public string cfg_cashback { get; set; }
            public string cfg_surcharge { get; set; }
            public string cfg_convenienceFee { get; set; }
            public string cfg_totals { get; set; }
            public string cfg_signature { get; set; }
            public string cfg_receipt { get; set; }
            public string cfg_emvEnabled { get; set; }
            public string cfg_swipeEnabled { get; set; }
            public string cfg_contactlessMode { get; set; }
            public string cfg_emvMerchantDecision { get; set; }
            public string cfg_emvConnectivityStatus { get; set; }
            public string cfg_swipeReceiptThreshold { get; set; }
            public string cfg_cvv2prompt { get; set; }
            public string cfg_zipprompt { get; set; }
            public string cfg_addressprompt { get; set; }
            public string cfg_requireEncryption { get; set; }
            public string cfg_emvRefundEnabled { get; set; }
            public string cfg_NOCVM_SignatureThreshold { get; set; }
            public string cfg_EBT { get; set; }
            public string cfg_FoodStamps { get; set; }
            public string cfg_WIC { get; set; }
            public string cfg_quickchip { get; set; }

        /// <summary>
        /// Returns "id: alias" when the alias has any non-whitespace character, otherwise just id.
        /// For example, id "7" with alias "Front" gives "7: Front", while alias "  " gives "7".
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(this.pinpad_aliasname))
            {
                return string.Format("{0}: {1}", this.id, this.pinpad_aliasname);
            }
            else
            {
                return this.id;
            }
        }
    }
}
