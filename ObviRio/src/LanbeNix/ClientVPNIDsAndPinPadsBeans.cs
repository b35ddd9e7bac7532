/*
 * Turns reply text into objects for a client's VPN IDs and their pin pads, and builds the text of
 * a pin pad request from a VPN ID. Each reply class reads response, responsecode and description.
 * It then takes the datablock text and probes numbered tags in it one by one, builds an item from
 * each non-empty one, and keeps the item only when its key field is filled. Every FromXML calls
 * Clear first, so reading a reply into an object that is already filled replaces the old items
 * instead of adding to them.
 */
using System;
using System.Collections.Generic;

namespace LanbeNix
{
    public class POSVPNGetClientVPNIDsReply
    {
        public String response;
        public String responsecode;
        public String description;

        /// <summary>
        /// Filled only by FromXML, and only with entries whose vpnclientcn is not blank.
        /// </summary>
        public List<POSVPNID> VPNIDs;

        public POSVPNGetClientVPNIDsReply()
        {
            // The list is created before Clear because Clear empties it and would fail on a null
            // list.
            VPNIDs = new List<POSVPNID>();
            Clear();
        }

        public POSVPNGetClientVPNIDsReply(string xml)
        {
            // Created here because FromXML calls Clear(true), which empties this list. The root
            // fields are still null at this point and are passed as they are to XMLExtract.
            VPNIDs = new List<POSVPNID>();
            FromXML(xml);
        }

        /// <summary>
        /// With keep_root_fields true, response, responsecode and description are left alone so
        /// FromXML can hand their current values to XMLExtract as the third argument. The list is
        /// emptied in both cases.
        /// </summary>
        public void Clear(bool keep_root_fields = false)
        {
            if (!keep_root_fields)
            {
                response = "";
                responsecode = "";
                description = "";
            }

            VPNIDs.Clear();
        }

        public void FromXML(String xml)
        {
            Clear(true);
            response = HTTPLib.XMLExtract(xml, "response", response);
            responsecode = HTTPLib.XMLExtract(xml, "responsecode", responsecode);
            description = HTTPLib.XMLExtract(xml, "description", description);

            // The numbered entries are looked up only within the text extracted for datablock, not
            // in the whole reply.
            String datablock = HTTPLib.XMLExtract(xml, "datablock", "");
            // Probes VPN1 through VPN99 in turn and does not stop at a gap. With VPN1 and VPN3
            // present, k=2 yields an empty string and is skipped, and both present entries are
            // added in index order. A tag numbered 100 or higher is never read.
            for (int k = 1; k < 100; k++)
            {
                string VPNid = HTTPLib.XMLExtract(datablock, "VPN" + k.ToString(), "");
                if (!String.IsNullOrEmpty(VPNid))
                {
                    var posvpnid = new POSVPNID(VPNid);
                    // An entry whose vpnclientcn comes back blank or whitespace is dropped, even
                    // though its tag was present.
                    if (!String.IsNullOrWhiteSpace(posvpnid.vpnclientcn))
                    {
                        VPNIDs.Add(posvpnid);
                    }
                }
            }
        }
    }

    public class POSVPNID
    {
        public string vpnclientcn;
        public string alias;
        public Boolean alive;

        public POSVPNID()
        {
            Clear();
        }

        public POSVPNID(string xml)
        {
            Clear();
            FromXML(xml);
        }

        public void Clear()
        {
            vpnclientcn = "";
            alias = "";
            alive = false;
        }

        public void FromXML(String xml)
        {
            Clear();
            vpnclientcn = HTTPLib.XMLExtract(xml, "vpnclientcn", "");
            alias = HTTPLib.XMLExtract(xml, "alias", "");
            // A blank or whitespace alias is replaced by vpnclientcn, so alias is blank only when
            // vpnclientcn is too.
            if (String.IsNullOrWhiteSpace(alias))
            {
                alias = vpnclientcn;
            }
            // alive is true only when the extracted text is exactly "1", with "0" passed as the
            // third argument. Any other text, such as "true" or "01", gives false.
            alive = HTTPLib.XMLExtract(xml, "alive", "0") == "1";
        }
    }

    public class POSVPNGetClientVPNPinPadsRequest
    {
        public String vpnid;

        public POSVPNGetClientVPNPinPadsRequest()
        {
            Clear();
        }

        public POSVPNGetClientVPNPinPadsRequest(String VPNId)
        {
            Clear();
            // Stores the argument as given, so a null VPNId replaces the empty string set by
            // Clear.
            vpnid = VPNId;
        }

        public void Clear()
        {
            vpnid = "";
        }


        public String AsXML()
        {
            // Passes vpnid to HTTPLib.xml under the name vpn_id, then passes that result to it
            // again under request, so the vpn_id piece sits inside the request piece.
            return HTTPLib.xml("request", HTTPLib.xml("vpn_id", vpnid, false), false);
        }

    }

    public class POSVPNGetClientVPNPinPadsReply
    {
        public String response;
        public String responsecode;
        public String description;

        /// <summary>
        /// Holds only pin pads that pass VPNPinpad.Valid, that is, ones with a non-empty vpn_id.
        /// </summary>
        public List<VPNPinpad> Pinpads;

        public POSVPNGetClientVPNPinPadsReply()
        {
            Pinpads = new List<VPNPinpad>();
            Clear();
        }

        public POSVPNGetClientVPNPinPadsReply(string xml)
        {
            // Created before FromXML for the same reason as in the VPN ID reply: Clear(true)
            // empties this list.
            Pinpads = new List<VPNPinpad>();
            FromXML(xml);
        }

        public void Clear(bool keep_root_fields = false)
        {
            if (!keep_root_fields)
            {
                response = "";
                responsecode = "";
                description = "";
            }

            Pinpads.Clear();
        }

        public void FromXML(String xml)
        {
            Clear(true);
            response = HTTPLib.XMLExtract(xml, "response", response);
            responsecode = HTTPLib.XMLExtract(xml, "responsecode", responsecode);
            description = HTTPLib.XMLExtract(xml, "description", description);

            String datablock = HTTPLib.XMLExtract(xml, "datablock", "");
            for (int k = 1; k < 100; k++)
            {
                // Same scan as in the VPN ID reply, but over VPNPinPad1 to VPNPinPad99. Gaps are
                // skipped and higher numbers are never read.
                string pinpadid = HTTPLib.XMLExtract(datablock, "VPNPinPad" + k.ToString(), "");
                if (!String.IsNullOrEmpty(pinpadid))
                {
                    var posvpnid = new VPNPinpad(pinpadid);
                    // Entries without a vpn_id are dropped. No other field is checked here.
                    if (posvpnid.Valid())
                    {
                        Pinpads.Add(posvpnid);
                    }
                }
            }
        }
    }

    public class GetClientVPNIDsAndPinPadsReply
    {
        public String response;
        public String responsecode;
        public String description;

        public List<string> vpnids;
        /// <summary>
        /// Maps a VPN ID string to its pin pads. Clear empties it together with vpnids, and nothing
        /// in this class fills either one.
        /// </summary>
        public Dictionary<string, List<VPNPinpad>> vpnids_pinpads;


        public GetClientVPNIDsAndPinPadsReply()
        {
            vpnids = new List<string>();
            vpnids_pinpads = new Dictionary<string, List<VPNPinpad>>();
            Clear();
        }

        public void Clear(bool keep_root_fields = false)
        {
            if (!keep_root_fields)
            {
                // Unlike the other reply classes, response starts as "Unknown" rather than an
                // empty string.
                response = "Unknown";
                responsecode = "";
                description = "";
            }

            vpnids.Clear();
            vpnids_pinpads.Clear();
        }
    }


    /// <summary>
    /// Flat record of one pin pad's identity, connection details and feature settings, all held as
    /// strings. The cfg_ fields hold texts such as "0"/"1", "None", amounts like "50.00", or enum
    /// numbers.
    /// </summary>
    public class VPNPinpad
    {

        public string id;
        public string alive;
        public string pinpad_aliasname;
        public string clientid;
        public string siteid;
        public string owners_username;
        public string vpn_id;
        public string DLLclass;
        public string port;
        public string ssl;
        public string cfg_tip;
        public string cfg_PINdebit;
        public string cfg_credit;
        public string cfg_gift;
        public string cfg_loyalty;
        public string cfg_cashback;
        public string cfg_surcharge;
        public string cfg_convenienceFee;
        public string cfg_totals;
        public string cfg_signature;
        public string cfg_receipt;
        public string cfg_emvEnabled;
        public string cfg_emvRefundEnabled;
        public string cfg_swipeEnabled;
        public string cfg_contactlessMode;
        public string cfg_emvMerchantDecision;
        public string cfg_emvConnectivityStatus;
        public string cfg_swipeReceiptThreshold;
        public string cfg_NOCVM_SignatureThreshold;
        public string cfg_cvv2prompt;
        public string cfg_zipprompt;
        public string cfg_addressprompt;
        public string cfg_requireEncryption;
        public string cfg_quickchip;
        public string cfg_ebt;
        public string cfg_foodstamps;
        public string cfg_wic;

        public VPNPinpad()
        {
            Clear();
        }

        /// <summary>
        /// Does not call Clear itself. FromXML calls it first, so every field is still set.
        /// </summary>
        public VPNPinpad(string xml)
        {
            FromXML(xml);
        }

        public void Clear()
        {
            id = "";
            alive = "";
            pinpad_aliasname = "";
            clientid = "";
            siteid = "";
            owners_username = "";
            vpn_id = "";
            DLLclass = "";
            port = "";
            ssl = "";
            // Starting settings: most features are off ("0", one field each), credit and swipe are
            // on, and the CVV2 prompt and encryption are required ("1"). Contactless and EBT start
            // as "None".
            cfg_tip = "0";
            cfg_PINdebit = "0";
            cfg_credit = "1";
            cfg_gift = "0";
            cfg_loyalty = "0";
            cfg_cashback = "0";
            cfg_surcharge = "0";
            cfg_convenienceFee = "0";
            cfg_totals = "0";
            cfg_signature = "0";
            cfg_receipt = "0";
            cfg_emvEnabled = "0";
            cfg_emvRefundEnabled = "0";
            cfg_swipeEnabled = "1";
            cfg_contactlessMode = "None";
            // The two EMV settings store the integer value of the NorlaZa enum member as text, not
            // its name.
            cfg_emvMerchantDecision = ((int)NorlaZa.MerchantDecision.RequestChipApproval).ToString();
            cfg_emvConnectivityStatus = ((int)NorlaZa.ProcessingConnectivityStatus.OnlineProcessingAvailable).ToString();
            // Thresholds are amounts written as text with two decimal places.
            cfg_swipeReceiptThreshold = "0.00";
            cfg_NOCVM_SignatureThreshold = "50.00";
            cfg_cvv2prompt = "1";
            cfg_zipprompt = "0";
            cfg_addressprompt = "0";
            cfg_requireEncryption = "1";
            cfg_quickchip = "0";
            cfg_ebt = "None";
            cfg_foodstamps = "0";
            cfg_wic = "0";
        }

        public bool Valid()
        {
            // Only vpn_id decides validity, so a pin pad with an empty id still counts as valid
            // when vpn_id is set.
            return !String.IsNullOrEmpty(this.vpn_id);
        }

        public void FromXML(String xml)
        {
            Clear();
            id = HTTPLib.XMLExtract(xml, "id", "");
            alive = HTTPLib.XMLExtract(xml, "alive", "");
            pinpad_aliasname = HTTPLib.XMLExtract(xml, "pinpad_aliasname", "");
            clientid = HTTPLib.XMLExtract(xml, "clientid", "");
            siteid = HTTPLib.XMLExtract(xml, "siteid", "");
            owners_username = HTTPLib.XMLExtract(xml, "owners_username", "");
            vpn_id = HTTPLib.XMLExtract(xml, "vpn_id", "");
            DLLclass = HTTPLib.XMLExtract(xml, "DLLclass", "");
            port = HTTPLib.XMLExtract(xml, "port", "");
            ssl = HTTPLib.XMLExtract(xml, "ssl", "");
            // Every field from here down to cfg_swipeReceiptThreshold is overwritten with whatever
            // XMLExtract returns for an empty third argument. Clear's defaults therefore carry
            // over only for the last six settings, where the same values are passed again.
            // cfg_credit, for instance, ends up with exactly what XMLExtract returns, not Clear's
            // "1".
            cfg_tip = HTTPLib.XMLExtract(xml, "cfg_tip", "");
            cfg_PINdebit = HTTPLib.XMLExtract(xml, "cfg_PINdebit", "");
            cfg_credit = HTTPLib.XMLExtract(xml, "cfg_credit", "");
            cfg_gift = HTTPLib.XMLExtract(xml, "cfg_gift", "");
            cfg_loyalty = HTTPLib.XMLExtract(xml, "cfg_loyalty", "");
            cfg_cashback = HTTPLib.XMLExtract(xml, "cfg_cashback", "");
            cfg_surcharge = HTTPLib.XMLExtract(xml, "cfg_surcharge", "");
            cfg_convenienceFee = HTTPLib.XMLExtract(xml, "cfg_convenienceFee", "");
            cfg_totals = HTTPLib.XMLExtract(xml, "cfg_totals", "");
            cfg_signature = HTTPLib.XMLExtract(xml, "cfg_signature", "");
            cfg_receipt = HTTPLib.XMLExtract(xml, "cfg_receipt", "");
            cfg_emvEnabled = HTTPLib.XMLExtract(xml, "cfg_emvEnabled", "");
            cfg_emvRefundEnabled = HTTPLib.XMLExtract(xml, "cfg_emvRefundEnabled", "");
            cfg_swipeEnabled = HTTPLib.XMLExtract(xml, "cfg_swipeEnabled", "");
            cfg_contactlessMode = HTTPLib.XMLExtract(xml, "cfg_contactlessMode", "");
            cfg_emvMerchantDecision = HTTPLib.XMLExtract(xml, "cfg_emvMerchantDecision", "");
            cfg_emvConnectivityStatus = HTTPLib.XMLExtract(xml, "cfg_emvConnectivityStatus", "");
            cfg_swipeReceiptThreshold = HTTPLib.XMLExtract(xml, "cfg_swipeReceiptThreshold", "");
            cfg_NOCVM_SignatureThreshold = HTTPLib.XMLExtract(xml, "cfg_NOCVM_SignatureThreshold", "50.00");
            cfg_cvv2prompt = HTTPLib.XMLExtract(xml, "cfg_cvv2prompt", "");
            cfg_zipprompt = HTTPLib.XMLExtract(xml, "cfg_zipprompt", "");
            cfg_addressprompt = HTTPLib.XMLExtract(xml, "cfg_addressprompt", "");
            cfg_requireEncryption = HTTPLib.XMLExtract(xml, "cfg_requireEncryption", "1");
            cfg_quickchip = HTTPLib.XMLExtract(xml, "cfg_quickchip", "0");
            cfg_ebt = HTTPLib.XMLExtract(xml, "cfg_ebt", "None");
            cfg_foodstamps = HTTPLib.XMLExtract(xml, "cfg_foodstamps", "0");
            cfg_wic = HTTPLib.XMLExtract(xml, "cfg_wic", "0");
        }
    }

}
