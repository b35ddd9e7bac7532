/*
 * Gathers the settings for a device connection (port, line, USB id, network, SSL and VPN fields)
 * in one mutable object. A fresh instance marks unset strings as empty and unset numbers as -1.
 * The copy constructor yields an independent instance whose later edits leave the source
 * untouched.
 */
namespace NorlaZa
{
    public class DeviceConnectRequest
    {
        public string configfile { get; set; }
        public string connectiontype { get; set; }
        public string commport { get; set; }
        public string autodetect { get; set; }
        public int baudrate { get; set; }
        public int databits { get; set; }
        public string parity { get; set; }
        public int stopbits { get; set; }
        public string flowcontrol { get; set; }
        public string productid { get; set; }
        public string vendorid { get; set; }
        public string ip { get; set; }
        public int port { get; set; }
        public bool? ssl { get; set; }
        public string mac_address { get; set; }

        public string profile { get; set; }

        public string DLLclass { get; set; }

        public string vpn_id { get; set; }

        public string vpn_username { get; set; }

        public string vpn_password { get; set; }

        public DeviceConnectRequest()
        {
            // DLLclass and mac_address are not assigned in this constructor, so they stay null
            // rather than empty in a fresh instance.
            this.configfile = "";
            this.commport = "";
            this.connectiontype = "";
            this.autodetect = "";
            // -1 is the unset marker for baudrate, databits, stopbits and port, letting a caller
            // tell a given value from a default.
            this.baudrate = -1;
            this.databits = -1;
            this.parity = "";
            this.stopbits = -1;
            this.flowcontrol = "";
            this.productid = "";
            this.vendorid = "";
            this.ip = "";
            this.port = -1;
            // Null rather than false leaves SSL undecided, so an explicit false stays
            // distinguishable from no choice.
            this.ssl = null;
            this.profile = "";
            this.vpn_id = "";
            this.vpn_username = "";
            this.vpn_password = "";
        }

        // Copy Constructor
        public DeviceConnectRequest(DeviceConnectRequest source)
        {
            // A null source throws NullReferenceException here. Strings are immutable and the rest
            // are value types, so the copy shares no mutable state with the source.
            this.configfile = source.configfile;
            this.commport = source.commport;
            this.connectiontype = source.connectiontype;
            this.DLLclass = source.DLLclass;
            this.autodetect = source.autodetect;
            this.baudrate = source.baudrate;
            this.databits = source.databits;
            this.parity = source.parity;
            this.stopbits = source.stopbits;
            this.flowcontrol = source.flowcontrol;
            this.productid = source.productid;
            this.vendorid = source.vendorid;
            this.ip = source.ip;
            this.port = source.port;
            this.ssl = source.ssl;
            this.mac_address = source.mac_address;
            this.profile = source.profile;
            this.vpn_id = source.vpn_id;
            this.vpn_username = source.vpn_username;
            this.vpn_password = source.vpn_password;
        }
    }
}
