// Stand-in for the remote-pinpad relay: the wsdevice.asmx service that LanbeNix.ElleLio and ObviRio.PosVpnApi post
// their XML requests to (every path containing "wsdevice.asmx" comes here). Its VPN boxes and the pinpads behind
// them are the <relay> section of gateway-data.xml; a box's users sign in to it with their gateway username and
// password. A pinpad is a plain stand-in: a transaction started on it answers STATUS to the first two status polls
// (waiting for the card, then processing); the next poll completes it by running it through this gateway stand-in
// with the card that pinpad holds in the data file, so the final reply carries the gateway's gateid and approval for
// the request's amount. A cancelled transaction ends with the reply ERROR "TRANSACTION CANCELLED".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace GatewayServer
{
    public static class Relay
    {
        public static string Handle(string path, string body, Gateway gateway)
        {
            return gateway.RelayCall(path, body);
        }
    }

    public partial class Gateway
    {
        private class RelayTransaction
        {
            public XElement Pinpad;
            public XElement TransRequest;
            public bool Keyed;
            public int Polls;
            public bool Cancelled;
            public string Final;
        }

        private readonly Dictionary<string, RelayTransaction> relayTransactions = new Dictionary<string, RelayTransaction>();

        internal string RelayCall(string path, string body)
        {
            XElement request;
            try
            {
                request = XElement.Parse(body);
            }
            catch (Exception ex)
            {
                return RelayReply("Error", "2", "INVALID REQUEST XML: " + ex.Message);
            }
            string call = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
            lock (this)
            {
                switch (call)
                {
                    case "connecttest":
                    case "reset":
                    case "reboot":
                        return RelayConnect(request, call);
                    case "getclientvpnids":
                        return RelayVpnIds(request);
                    case "getclientvpnpinpads":
                        return RelayPinpads(request);
                    case "processtransactionasync":
                        return RelayStart(request, false);
                    case "processkeyedtransactionasync":
                        return RelayStart(request, true);
                    case "checktransactionstatus":
                        return RelayStatus(request);
                    case "canceltransaction":
                        return RelayCancel(request);
                    default:
                        return RelayReply("Error", "2", "UNKNOWN CALL " + call);
                }
            }
        }

        private string RelayConnect(XElement request, string call)
        {
            string error;
            XElement pinpad = RelayPinpad(request.Element("connectReq"), out error);
            if (pinpad == null)
                return RelayReply("Error", "2", error);
            // The device class names make and model, e.g. "Ingenico RBA-22".
            string dllclass = Attr(pinpad, "DLLclass"), make = dllclass.Split(' ')[0];
            string description = call == "connecttest" ? (RelayBusy(pinpad) ? "DEVICE ALREADY IN USE" : "OK") : call == "reset" ? "RESET OK" : "REBOOT OK";
            return RelayReply("Success", "0", description, new XElement("deviceMake", make), new XElement("deviceModel", dllclass.Substring(make.Length).Trim()));
        }

        private string RelayVpnIds(XElement request)
        {
            XElement user = User(RelayValue(request, "username"), RelayValue(request, "password"));
            if (user == null)
                return RelayReply("Error", "2", "INVALID LOGIN");
            int k = 0;
            var list = new XElement("VPNIDs", RelayVpns(user).Select(vpn => new XElement("VPN" + ++k,
                new XElement("vpnclientcn", Attr(vpn, "id")), new XElement("alias", Attr(vpn, "alias")), new XElement("alive", Attr(vpn, "alive")))));
            return RelayReply("Success", "0", "OK", new XElement("datablock", list));
        }

        private string RelayPinpads(XElement request)
        {
            string vpnid = RelayValue(request, "vpn_id");
            var pinpads = RelayData().Elements("vpn").Where(vpn => Attr(vpn, "id") == vpnid).Elements("pinpad").ToList();
            if (pinpads.Count == 0)
                return RelayReply("Fail", "1", "NO PINPADS FOUND");
            int k = 0;
            // Every attribute of a pinpad but the card it holds is listed, with the box's id as vpn_id.
            var list = new XElement("VPNPinPads", pinpads.Select(pinpad => new XElement("VPNPinPad" + ++k, new XElement("vpn_id", vpnid),
                pinpad.Attributes().Where(a => a.Name != "card" && a.Name != "exp").Select(a => new XElement(a.Name.LocalName, a.Value)))));
            return RelayReply("Success", "0", "OK", new XElement("datablock", list));
        }

        private string RelayStart(XElement request, bool keyed)
        {
            string error;
            XElement pinpad = RelayPinpad(request.Element("connectReq"), out error);
            if (pinpad == null)
                return RelayReply("Error", "2", error);
            if (RelayBusy(pinpad))
                return RelayReply("Error", "2", "DEVICE ALREADY IN USE");
            XElement transRequest = request.Element("transRequest");
            if (transRequest == null)
                return RelayReply("Error", "2", "NO transRequest");
            string guid = Guid.NewGuid().ToString();
            relayTransactions[guid] = new RelayTransaction { Pinpad = pinpad, TransRequest = transRequest, Keyed = keyed };
            return RelayReply("Success", "0", "TRANSACTION STARTED", new XElement("guid", guid));
        }

        private string RelayStatus(XElement request)
        {
            RelayTransaction txn;
            if (!relayTransactions.TryGetValue(RelayValue(request, "guid"), out txn))
                return RelayReply("Error", "2", "TRANSACTION NOT FOUND");
            if (txn.Final != null)
                return txn.Final;
            if (txn.Cancelled)
                return txn.Final = RelayReply("Error", "2", "TRANSACTION CANCELLED");
            switch (++txn.Polls)
            {
                case 1:
                    return RelayReply("Status", "0", txn.Keyed ? "ENTER CARD NUMBER" : "INSERT, SWIPE OR TAP CARD");
                case 2:
                    return RelayReply("Status", "0", "PROCESSING");
                default:
                    return txn.Final = RelayComplete(txn);
            }
        }

        private string RelayCancel(XElement request)
        {
            RelayTransaction txn;
            if (!relayTransactions.TryGetValue(RelayValue(request, "guid"), out txn))
                return RelayReply("Error", "2", "TRANSACTION NOT FOUND");
            if (txn.Final != null)
                return RelayReply("Error", "2", "TRANSACTION ALREADY COMPLETED");
            txn.Cancelled = true;
            return RelayReply("Success", "0", "CANCEL REQUESTED");
        }

        /// <summary>
        /// Runs the transaction through the gateway with the pinpad's card, and flattens the gateway's reply and
        /// datablock into the relay's final reply.
        /// </summary>
        private string RelayComplete(RelayTransaction txn)
        {
            var renames = new Dictionary<string, string> { { "version", "ver" }, { "firstname", "first_name" }, { "lastname", "last_name" }, { "clienttransref", "client_transref" } };
            // Unset ids come as 0 and are left out, so the gateway takes the user's default site.
            var fields = txn.TransRequest.Elements()
                .Where(e => e.Name != "username" && e.Name != "password" && !(e.Value == "0" && e.Name.LocalName.EndsWith("id")))
                .Select(e => new XElement(renames.ContainsKey(e.Name.LocalName) ? renames[e.Name.LocalName] : e.Name.LocalName, e.Value)).ToList();
            string exp = Attr(txn.Pinpad, "exp");
            fields.Add(new XElement("cardnumber", Attr(txn.Pinpad, "card")));
            fields.Add(new XElement("expmonth", exp.Length == 4 ? exp.Substring(0, 2) : ""));
            fields.Add(new XElement("expyear", exp.Length == 4 ? exp.Substring(2) : ""));
            fields.Add(new XElement("pinpadpresent", "yes"));
            fields.Add(new XElement("cardpresent", txn.Keyed ? "no" : "yes"));
            var form = new NameValueCollection
            {
                { "username", RelayValue(txn.TransRequest, "username") },
                { "password", RelayValue(txn.TransRequest, "password") },
                { "XMLData", new XElement("request", fields).ToString(SaveOptions.DisableFormatting) }
            };
            XElement reply = XElement.Parse(ProcessTransaction("/wswebservices/transact.asmx/ProcessTransaction", form));
            return RelayReply((string)reply.Element("response"), (string)reply.Element("responsecode"), (string)reply.Element("description"),
                reply.Element("datablock").Elements(), new XElement("keyed", txn.Keyed ? "1" : "0"));
        }

        private XElement RelayData()
        {
            return data.Element("relay") ?? new XElement("relay");
        }

        /// <summary>The VPN boxes the user signs in to.</summary>
        private IEnumerable<XElement> RelayVpns(XElement user)
        {
            return RelayData().Elements("vpn").Where(vpn => Attr(vpn, "users").Split(',').Contains(Attr(user, "username"), StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The live pinpad behind the request's vpn_id for its VPN sign-in (and device class or make, when one is given).
        /// </summary>
        private XElement RelayPinpad(XElement connectReq, out string error)
        {
            error = null;
            XElement user = connectReq == null ? null : User(RelayValue(connectReq, "vpn_username"), RelayValue(connectReq, "vpn_password"));
            if (user == null)
            {
                error = "INVALID VPN CREDENTIALS";
                return null;
            }
            string vpnid = RelayValue(connectReq, "vpn_id"), dllclass = RelayValue(connectReq, "DLLclass");
            XElement vpn = RelayVpns(user).FirstOrDefault(v => Attr(v, "id") == vpnid);
            if (vpn == null)
            {
                error = "VPN ID NOT FOUND";
                return null;
            }
            XElement pinpad = vpn.Elements("pinpad").FirstOrDefault(p => Attr(p, "alive") == "1"
                && (dllclass == "" || string.Equals(Attr(p, "DLLclass"), dllclass, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Attr(p, "DLLclass").Split(' ')[0], dllclass, StringComparison.OrdinalIgnoreCase)));
            if (pinpad == null || Attr(vpn, "alive") != "1")
            {
                error = "PINPAD NOT CONNECTED";
                return null;
            }
            return pinpad;
        }

        private bool RelayBusy(XElement pinpad)
        {
            return relayTransactions.Values.Any(t => t.Pinpad == pinpad && t.Final == null && !t.Cancelled);
        }

        private static string RelayValue(XElement element, string name)
        {
            XElement child = element.Elements().FirstOrDefault(e => e.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase));
            return child == null ? "" : child.Value;
        }

        /// <summary>
        /// The relay's replies carry their fields as children of the root: the newer client reads only those.
        /// </summary>
        private static string RelayReply(string response, string responsecode, string description, params object[] content)
        {
            return new XElement("reply", new XElement("response", response), new XElement("responsecode", responsecode),
                new XElement("description", description), content).ToString(SaveOptions.DisableFormatting);
        }
    }
}
