// Stand-in for the gateway's sign-in services (login.asmx): users, clients and sites come from
// gateway-data.xml; any other username or password is refused. A site's child elements (its check
// processor's gti, cgw, gms, ver, ecc or cer) go out as nested blocks of their attributes.
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace GatewayServer
{
    public partial class Gateway
    {
        private static string Attrs(XElement e, params string[] skip) =>
            string.Concat(e.Attributes().Where(a => !skip.Contains(a.Name.LocalName)).Select(a => Xml(a.Name.LocalName, a.Value)));

        private string UserSettings(string path, NameValueCollection form)
        {
            XElement user = User(form);
            return user == null ? Error(path, "Invalid username or password") : Ok(path, Attrs(user, "username", "password", "clients"));
        }

        private string UserClients(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            return Ok(path, "<ClientList>" + string.Concat(Clients(user).Select(c => "<Client>" + Attrs(c) + "</Client>")) + "</ClientList>");
        }

        private string UserClientSite(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            int clientid = ToInt(Field(form, "clientid")), siteid = ToInt(Field(form, "siteid"));
            var sites = Sites(user).Where(s => (clientid == 0 || (int)s.Parent.Attribute("clientid") == clientid) && (siteid == 0 || (int)s.Attribute("siteid") == siteid)).ToList();
            if (sites.Count == 0) return Error(path, "No site " + siteid + " of client " + clientid + " for this user");
            return Ok(path, "<sitelist>" + string.Concat(sites.Select(s =>
                "<Site>" + Xml("clientid", Attr(s.Parent, "clientid")) + Xml("clientname", Attr(s.Parent, "company")) + Attrs(s) +
                string.Concat(s.Elements().Select(b => "<" + b.Name.LocalName + ">" + Attrs(b) + "</" + b.Name.LocalName + ">")) + "</Site>")) + "</sitelist>");
        }
    }
}
