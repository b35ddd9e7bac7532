/*
 * Turns payment-device requests into XML, posts them over HTTP to a device web service and maps
 * the XML replies back onto reply objects. Every network call joins VPNURL's base address with
 * "wsdevice.asmx/" and an operation name. VPNURL depends on VPNURLOverride, Test and _DllClass,
 * and most device and transaction calls refresh _DllClass from the request before reading it.
 * Synchronous transactions return the shared ProcessTransactionInternalReply. The async variants
 * post a start request, keep the returned guid in ProcessTransactionAsyncInternalReply and poll
 * CheckTransactionStatus on a background task until a final reply or the deadline, reporting
 * through callbacks. The network calls catch exceptions and put the message in a reply description
 * rather than letting it reach the caller.
 */
using TaldeTo;
using NorlaZa;
using System;
using System.Net;
using System.Collections.Generic;
using System.IO;

namespace LanbeNix    //2.0.2 required because of the new Start/Update(2)/LineItem(3)/End XMLDeviceForm Transactions which rely on the new EMV driver, also sysbedded the POSVPN library
{
    /// <summary>
    ///  This class is OBSOLETE and should not be used on any new development.
    ///  TaldeTo.POSVPNLib.POSVPN implements the same interface and should be used for all new and existing  solutions.
    /// </summary>
    /// 
    [Obsolete("Use the newer implementation - PosVpn")]
    public class ElleLio
    {
        #region Documentation
        /// <summary>
        /// <overview>
        /// TaldeTo.POSVPNLib implements a static class which provides a simple interface for common payment device
        /// management tasks such as processing transactions, voiding transactions, reporting status, and resetting or 
        /// rebooting always connected payment devices.
        /// </overview>
        /// 
        /// 
        /// <devicesupport>
        /// Current device support is exposed through the following XDevice Driver Dll classes
        /// 
        ///         Dll                         Class
        ///         xddevice_ing.dll            TaldeToAlwaysOnline.Ingenico.RBA16
        ///         xddevice_ing.dll            TaldeToAlwaysOnline.Ingenico.UPP600
        /// </devicesupport>
        /// 
        /// 
        /// <vpnurl environment="live">
        /// The live environment URL for the VPN infrastructure is held by VPNURLLive.
        ///     
        /// This is chosen if the Test member variable is set to False and the VPNURLOverride member variable is empty.
        /// </vpnurl>
        /// 
        /// 
        /// <vpnurl environment="test">
        /// The test environment URL for the VPN infrastructure is held by VPNURLTest.
        ///     
        /// This is chosen if the Test member variable is set to True and the VPNURLOverride member variable is empty.
        /// </vpnurl>
        /// 
        /// 
        /// <vpnurl environment="override">
        /// The VPNURL is set to the value held by VPNURLOverride if set to a non empty string.
        /// </vpnurl>
        /// 
        /// 
        /// <logging>
        /// For debug purposes a LogRoutine member may be defined to send some token data to the application during
        /// connected payment device processing.
        /// </logging>
        /// </summary>
        public ElleLio()
        {
        }



        /// <summary>
        /// Works out the base address on every read; each endpoint is this value with
        /// "wsdevice.asmx/&lt;operation&gt;" appended. The order of precedence is: a non-blank
        /// override wins; then a blank _DllClass picks VPNURLTest or VPNURLLive from Test;
        /// otherwise the upper-cased _DllClass is looked up in a test table or a live table, with
        /// the configurable field as the fallback. Because _DllClass is whatever the last call
        /// stored, callers set it before reading this.
        /// </summary>
        public string VPNURL
        {
            get
            {
                // IsNullOrWhiteSpace means an override of "   " counts as unset and falls through
                // to the rules below.
                if (!String.IsNullOrWhiteSpace(VPNURLOverride))
                {
                    return VPNURLOverride;
                }

                // _DllClass stays "" on a fresh instance until a method stores request.DLLclass,
                // so, for example, a CancelTransaction made first on a new object takes this
                // branch.
                if (String.IsNullOrWhiteSpace(_DllClass))
                {
                    if (!String.IsNullOrWhiteSpace(VPNURLOverride))
                    {
                        return VPNURLOverride;
                    }
                    else
                    {
                        // Worked case: Test false, no override and no device class gives
                        // VPNURLLive, so changing that public field changes the result straight
                        // away.
                        if (Test == false)
                        {
                            return VPNURLLive;
                        }
                        else
                        {
                            return VPNURLTest;
                        }
                    }
                }

                String dllClassUpper;
                // Test is checked before the live table, so a device class that matches in both
                // tables gets its test address whenever Test is true.
                if ( Test == true)
                {
                    // The class is upper-cased so that matching ignores case, for example a
                    // lower-case spelling matches the upper-case literal. Leading or trailing
                    // spaces are not trimmed, so a padded name matches nothing and falls back to
                    // VPNURLTest.
                    dllClassUpper = _DllClass.ToUpper();
                    // The plain vendor name and the vendor name with a model suffix map to the
                    // same test address; the later branches each map one further name.
                    if (String.Compare(dllClassUpper, "INGENICO") == 0 || String.Compare(dllClassUpper, "INGENICO RBA-16") == 0)
                    {
                        return "http://devices.staging.example/";
                    }
                    else if (String.Compare(dllClassUpper, "INGENICO RBA-22") == 0)
                    {
                        return "http://drivers.staging.example/device_driver_rba22/";
                    }
                    else if (string.Compare(dllClassUpper, "VERIFONE") == 0)
                    {
                        return "http://devices.staging.example/";
                    }
                    else if (string.Compare(dllClassUpper, "VERIFONE 5300") == 0)
                    {
                        return "http://drivers.staging.example/device_driver_verifone5300/";
                    }
                    else if (string.Compare(dllClassUpper, "RALTEREN") == 0 || string.Compare(dllClassUpper, "RALTEREN") == 0)
                    {
                        return "http://drivers.staging.example/device_driver_ralteren/";
                    }
                    else
                    {
                        // An unrecognised device class in test mode uses VPNURLTest. A new device
                        // class needs a branch here and a matching one in the live table below.
                        return VPNURLTest;
                    }
                }

                //
                // non-test switch
                //

                dllClassUpper = _DllClass.ToUpper();
                // The live table uses the same names in the same order as the test table above, so
                // an entry added to one table needs its counterpart in the other.
                if (String.Compare(dllClassUpper, "INGENICO") == 0 || String.Compare(dllClassUpper, "INGENICO RBA-16") == 0)
                {
                    return "https://gateway.example/device_driver/";
                }
                else if (String.Compare(dllClassUpper, "INGENICO RBA-22") == 0)
                {
                    return "https://gateway.example/device_driver_rba22/";
                }
                else if (string.Compare(dllClassUpper, "VERIFONE") == 0)
                {
                    return "https://gateway.example/device_driver/";
                }
                else if (string.Compare(dllClassUpper, "VERIFONE 5300") == 0)
                {
                    return "https://gateway.example/device_driver_verifone5300/";
                }
                else if (string.Compare(dllClassUpper, "RALTEREN") == 0 || string.Compare(dllClassUpper, "RALTEREN") == 0)
                {
                    return "https://gateway.example/device_driver_ralteren/";
                }
                else
                {
                    // An unrecognised device class outside test mode uses VPNURLLive, as does the
                    // no-class case above.
                    return VPNURLLive;
                }
            }
        }

        #endregion



        #region Variables
        public String Guid = "";


        /// <summary>
        /// The default live base. Endpoint names are appended directly with no separator, so any
        /// replacement value must end with a slash.
        /// </summary>
        public string VPNURLLive = "https://gateway.example/device_driver/";
        /// <summary>
        /// The default test base, used when Test is true and no override or matching device class
        /// applies. Like the live value it must end with a slash.
        /// </summary>
        public string VPNURLTest = "http://devices.staging.example/";
        /// <summary>
        /// A non-blank value bypasses both Test and the device-class tables for every call. It also
        /// needs a trailing slash, because operation paths are concatenated onto it.
        /// </summary>
        public string VPNURLOverride = "";




    /// <summary>
    /// This and UsePreconfigProxy are passed unchanged to every HttpPost call in this class; how
    /// the two interact is up to HTTPLib.
    /// </summary>
    public IWebProxy Proxy;
    public bool UsePreconfigProxy = false;
    /// <summary>
    /// Defaults to true. When set, every post copies its sent and received text into SendData and
    /// RcvData, overwriting the previous call's. A background polling loop also posts, so these
    /// fields can change while a caller is reading them.
    /// </summary>
    public Boolean Debug = true;
    public String SendData = "";
    public String RcvData = "";

    /// <summary>
    /// Holds the response fields and guid of the most recent async start post. The polling loops
    /// read guid from here on every iteration. Starting another async transaction on the same
    /// instance first resets it to "" and then overwrites it, which changes what a loop that is
    /// still running asks about.
    /// </summary>
    public POSVPNProcessTransactionAsyncReply ProcessTransactionAsyncInternalReply;
    /// <summary>
    /// The object returned by ProcessTransaction and ProcessKeyedTransaction. Each of those calls
    /// clears it, and the polling loops replace it with a new object. A reference returned earlier
    /// therefore either changes under the caller or stops being the current reply.
    /// </summary>
    public DeviceTransactionReply ProcessTransactionInternalReply;


    /// <summary>
    /// Passed as the last argument to every HTTPLib.optionalxml call in the request builders. What
    /// HTTPLib does with it is not visible here.
    /// </summary>
    public string IllegalCharacters = "";
    /// <summary>
    /// Selects the test or live table in VPNURL and the test or live fallback base when no override
    /// is set.
    /// </summary>
    public Boolean Test = false;
    /// <summary>
    /// Written from request.DLLclass by DeviceConnectRequest2XML and by each device and transaction
    /// method before VPNURL is read. The cancel, status, VPN ID and form calls do not write it, so
    /// they reuse whatever the last call stored.
    /// </summary>
    private string _DllClass = "";

    /// <summary>
    /// Optional sink for diagnostic lines; when it is null, Log does nothing. The polling loops
    /// call it from a background thread, so the handler must cope with being called off the
    /// caller's thread.
    /// </summary>
    public Action<String> LogRoutine;

        #endregion			


        #region ConversionRoutines
        /// <summary>
        /// Builds the serializer from the object's runtime type, so a derived instance is written
        /// with its own members. The XML declaration is left out, and the empty namespace mapping
        /// keeps the xsi and xsd namespace attributes off the root element. A null argument makes
        /// GetType throw a NullReferenceException, which each form method catches into the reply
        /// description.
        /// </summary>
        private string XmlSerializeObject(Object obj)
        {
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.OmitXmlDeclaration = true;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The writer fills the StringBuilder, and sb.ToString is read only after the using
            // block has closed and flushed the writer; reading it inside the block could return
            // partial text.
            using (var sw = System.Xml.XmlWriter.Create(sb, settings))
            {
                System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();

                //Add an empty namespace and empty value
                ns.Add("", "");

                xmlSerializer.Serialize(sw, obj, ns); // without namespaces
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reads the whole string as the given type and returns it as Object, leaving the cast to
        /// the caller. Malformed XML or an unexpected root element makes Deserialize throw an
        /// InvalidOperationException, which the calling form method catches.
        /// </summary>
        private Object XmlDeserializeObject(String sXml, Type type)
        {
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(type);
            Object obj = null;
            using (System.IO.TextReader reader = new System.IO.StringReader(sXml))
            {
                obj = xmlSerializer.Deserialize(reader);
            }
            return obj;
        }
        #region DeviceConnectRequestRoutines
        /// <summary>
        /// Records request.DLLclass in _DllClass as a side effect, so simply building this XML
        /// changes what VPNURL resolves to afterwards. The fields are nested under connectReq.
        /// includeRequest true adds the outer request wrapper for standalone posts such as
        /// ConnectTest, Reset and Reboot. The transaction builders pass false because they combine
        /// this section with transConfig and transRequest under a single request element of their
        /// own.
        /// </summary>
        public String DeviceConnectRequest2XML(DeviceConnectRequest request, Boolean includeRequest = true)
        {
            _DllClass = request.DLLclass;
            // Each element goes through HTTPLib.optionalxml with a third argument that is that
            // field's default, such as "-1" for baudrate or "0" for port. autodetect is a string
            // read by safe_str_to_bool with false as the fallback, and ssl is compared to true;
            // both are sent as the text "true" or "false". Elements appear in concatenation order.
            String msg = HTTPLib.optionalxml("autodetect", (HTTPLib.safe_str_to_bool(request.autodetect, false) ? "true" : "false"), "false", true, IllegalCharacters) +
                         HTTPLib.optionalxml("baudrate", request.baudrate.ToString(), "-1", true, IllegalCharacters) +
                         HTTPLib.optionalxml("configfile", request.configfile, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("DLLclass", request.DLLclass, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("databits", request.databits.ToString(), "-1", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("parity", request.parity, " ", true, IllegalCharacters) +
                         HTTPLib.optionalxml("port", request.port.ToString(), "0", true, IllegalCharacters) +
                         HTTPLib.optionalxml("ssl", (request.ssl == true ? "true" : "false"), "false", true, IllegalCharacters) +
                         HTTPLib.optionalxml("stopbits", request.stopbits.ToString(), "-1", true, IllegalCharacters) +
                         HTTPLib.optionalxml("configfile", request.configfile, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("connectiontype", request.connectiontype, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("commport", request.commport, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("flowcontrol", request.flowcontrol, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("productid", request.productid, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("vendorid", request.vendorid, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("ip", request.ip, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("mac_address", request.mac_address, "", true, IllegalCharacters) + 
                         HTTPLib.optionalxml("profile", request.profile, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("vpn_id",  request.vpn_id,  "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("vpn_password", request.vpn_password, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("vpn_username", request.vpn_username, "", true, IllegalCharacters);



            // Wraps the fields under connectReq before any outer request wrapper is added.
            msg = HTTPLib.xml("connectReq", msg, false);

            if (includeRequest)
            {
                msg = HTTPLib.xml("request", msg, false);
            }
            return (msg);
        }
        #endregion

        #region DeviceCancelTransactionRequestRoutines
        /// <summary>
        /// The cancel body carries only the transaction guid and the VPN credentials and always has
        /// the request wrapper. Unlike the connect builder, it does not touch _DllClass.
        /// </summary>
        public String DeviceCancelTransactionRequest2XML(DeviceCancelTransactionRequest request)
        {
            String msg = HTTPLib.optionalxml("guid", request.guid, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("vpn_password", request.vpn_password,"",true, IllegalCharacters) +
                         HTTPLib.optionalxml("vpn_username", request.vpn_username, "", true, IllegalCharacters);

            return(HTTPLib.xml("request", msg, false));
        }

        #endregion

        #region DeviceTransactionStatusRequestRoutines
        /// <summary>
        /// Used only by CheckTransactionStatus. vpn_password is written with HTTPLib.xml and a true
        /// third argument rather than optionalxml, so IllegalCharacters is not passed for that
        /// field.
        /// </summary>
        private String DeviceTransactionStatusRequest2XML(DeviceTransactionStatusRequest request)
        {
            String msg = HTTPLib.optionalxml("guid", request.guid, "", true, IllegalCharacters) +
                         HTTPLib.xml("vpn_password", request.vpn_password,true) +
                         HTTPLib.optionalxml("vpn_username", request.vpn_username, "", true, IllegalCharacters);
            return (HTTPLib.xml("request", msg, false));
        }
        #endregion


        #region DeviceTransactionRequestRoutines
        /// <summary>
        /// Builds the card-present transaction body: the connect section without its wrapper, then
        /// transConfig, then transRequest, all under one request element. Calling
        /// DeviceConnectRequest2XML also updates _DllClass. Configuration flags are sent as "1" or
        /// "0", unlike the "true" or "false" text used in the connect section. The two thresholds
        /// and the later cfg_ fields are sent as given.
        /// </summary>
        private String ProcessTransactionRequests2XML(DeviceConnectRequest connectrequest, DeviceTransactionConfig transactionconfig, DeviceTransactionRequest transactionrequest)
        {
            String connectmsg = DeviceConnectRequest2XML(connectrequest, false);


            // Worked case: cfg_PINdebit "true" is read as true and sent as "1". A value that
            // safe_str_to_bool does not read as true, with false as its fallback, is sent as "0".
            String transconfigmsg = HTTPLib.optionalxml("cfg_PINdebit", HTTPLib.safe_str_to_bool(transactionconfig.cfg_PINdebit, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                               HTTPLib.optionalxml("cfg_contactlessMode", transactionconfig.cfg_contactlessMode, "", true, IllegalCharacters) +
							  //2.0.2 started
							  HTTPLib.optionalxml("cfg_credit", HTTPLib.safe_str_to_bool(transactionconfig.cfg_credit, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_emvConnectivityStatus", HTTPLib.safe_str_to_bool(transactionconfig.cfg_emvConnectivityStatus, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_emvEnabled", HTTPLib.safe_str_to_bool(transactionconfig.cfg_emvEnabled, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_emvMerchantDecision", HTTPLib.safe_str_to_bool(transactionconfig.cfg_emvMerchantDecision, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_gift", HTTPLib.safe_str_to_bool(transactionconfig.cfg_gift, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_receipt", HTTPLib.safe_str_to_bool(transactionconfig.cfg_receipt, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_signature", HTTPLib.safe_str_to_bool(transactionconfig.cfg_signature, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_surcharge", HTTPLib.safe_str_to_bool(transactionconfig.cfg_surcharge, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_convenienceFee", HTTPLib.safe_str_to_bool(transactionconfig.cfg_convenienceFee, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_swipeEnabled", HTTPLib.safe_str_to_bool(transactionconfig.cfg_swipeEnabled, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_tip", HTTPLib.safe_str_to_bool(transactionconfig.cfg_tip, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_totals", HTTPLib.safe_str_to_bool(transactionconfig.cfg_totals, false) == true ? "1" : "0", "", true, IllegalCharacters) +
							  HTTPLib.optionalxml("cfg_swipeReceiptThreshold", transactionconfig.cfg_swipeReceiptThreshold, "0.00", true, IllegalCharacters)  +
							  HTTPLib.optionalxml("cfg_requireEncryption", (HTTPLib.safe_str_to_bool(transactionconfig.cfg_requireEncryption, false) == true ? "1" : "0"), "", true, IllegalCharacters)  +
							  HTTPLib.optionalxml("cfg_NOCVM_SignatureThreshold", transactionconfig.cfg_NOCVM_SignatureThreshold, "50.00", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_loyalty", transactionconfig.cfg_loyalty, "", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_cashback", transactionconfig.cfg_cashback, "", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_swipeEnabled", transactionconfig.cfg_swipeEnabled, "", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_quickchip", transactionconfig.cfg_quickchip, "", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_deferredAmount", transactionconfig.cfg_deferredAmount, "", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_EBT", transactionconfig.cfg_EBT, "", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_foodstammps", transactionconfig.cfg_FoodStamps, "", true, IllegalCharacters) +
          HTTPLib.optionalxml("cfg_WIC", transactionconfig.cfg_WIC, "", true, IllegalCharacters);

			//IngenicoLib 2.0.2 ended


			transconfigmsg = HTTPLib.xml("transConfig", transconfigmsg, false);



            // transtype is upper-cased before sending, so "sale" goes out as "SALE"; a null
            // transtype throws here, and the caller's try block records the message. The numeric
            // IDs are converted with ToString. allow_duplicates is sent as given in this builder.
            String transrequestmsg = HTTPLib.optionalxml("allow_duplicates", transactionrequest.allow_duplicates, "", true, IllegalCharacters) +
                                     HTTPLib.optionalxml("amount", transactionrequest.amount, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("clientid", transactionrequest.clientid.ToString(), "", true, IllegalCharacters) +
                                     HTTPLib.optionalxml("gateid", transactionrequest.gateid.ToString(), "", true, IllegalCharacters) +
                                     HTTPLib.optionalxml("key", transactionrequest.key, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("password", transactionrequest.password, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("postype", transactionrequest.postype, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("priceid", transactionrequest.priceid.ToString(), "", true, IllegalCharacters) +
                                     HTTPLib.optionalxml("product", transactionrequest.product, "", true, IllegalCharacters) +
                                     HTTPLib.optionalxml("siteid", transactionrequest.siteid.ToString(), "", true, IllegalCharacters) +
                                     HTTPLib.optionalxml("transtype", transactionrequest.transtype.ToUpper(), "", true, IllegalCharacters) +
                                     HTTPLib.optionalxml("username", transactionrequest.username, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("version", transactionrequest.version, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("authcode", transactionrequest.authcode, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("clienttransref", transactionrequest.clienttransref, "", true, IllegalCharacters) + 
                                     HTTPLib.optionalxml("gratuity", transactionrequest.gratuity, "", true, IllegalCharacters) + 
							         HTTPLib.optionalxml("surcharge", transactionrequest.surcharge, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("conveniencefee", transactionrequest.conveniencefee, "", true, IllegalCharacters) + 
									 HTTPLib.optionalxml("allow_partial", transactionrequest.allow_partial, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("emvmode", transactionrequest.emvmode, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("company", transactionrequest.company, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("firstname", transactionrequest.firstname, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("lastname", transactionrequest.lastname, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("address", transactionrequest.address, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("city", transactionrequest.city, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("state", transactionrequest.state, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("zip", transactionrequest.zip, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("country", transactionrequest.country, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("phone", transactionrequest.phone, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("email", transactionrequest.email, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("corporatecard", transactionrequest.corporatecard, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("po", transactionrequest.po, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("salestax", transactionrequest.salestax, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("salestaxtype", transactionrequest.salestaxtype, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("clerkname", transactionrequest.clerkname, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("deviceid", transactionrequest.deviceid, "", true, IllegalCharacters) +
									 HTTPLib.optionalxml("comment", transactionrequest.comment, "", true, IllegalCharacters);

            // Each industry-specific pair becomes an extra element named after its key, appended
            // after the fixed fields in the collection's enumeration order. A null collection
            // throws in the foreach.
            foreach (KeyValuePair<String, String> request in transactionrequest.industry_specifics)
            {
                transrequestmsg += HTTPLib.optionalxml(request.Key, request.Value, "", true, IllegalCharacters);
            }
            // transRequest is closed only after the extra elements have been appended, so they
            // land inside it rather than after it.
            transrequestmsg = HTTPLib.xml("transRequest", transrequestmsg, false);


            // The order connectReq, transConfig, transRequest is the order the service receives.
            // Only this outer wrapper is added here, because the connect section was built without
            // its own.
            String msg = connectmsg + transconfigmsg + transrequestmsg;
            return(HTTPLib.xml("request", msg, false));
        }

        /// <summary>
        /// The keyed overload, chosen at compile time by the DeviceKeyedTransactionConfig argument.
        /// Its configuration has CVV2, ZIP and address prompt flags. Here cfg_loyalty is normalised
        /// to "1" or "0", whereas the card-present builder sends it as given. The transRequest
        /// section has no company or comment elements.
        /// </summary>
        private String ProcessTransactionRequests2XML(DeviceConnectRequest connectrequest, DeviceKeyedTransactionConfig transactionkeyedconfig, DeviceTransactionRequest transactionrequest)
        {
            String connectmsg = DeviceConnectRequest2XML(connectrequest, false);


            String transconfigmsg = HTTPLib.optionalxml("cfg_tip", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_tip, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_credit", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_credit, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_gift", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_gift, false) == true ? "1" : "0", "", true, IllegalCharacters) + 
                                    HTTPLib.optionalxml("cfg_loyalty", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_loyalty, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_surcharge", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_surcharge, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_convenienceFee", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_convenienceFee, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_totals", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_totals, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_signature", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_signature, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_receipt", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_receipt, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_cvv2prompt", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_cvv2prompt, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_zipprompt", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_zipprompt, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_addressprompt", HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_addressprompt, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_swipeReceiptThreshold", transactionkeyedconfig.cfg_swipeReceiptThreshold, "0.00", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_requireEncryption", (HTTPLib.safe_str_to_bool(transactionkeyedconfig.cfg_requireEncryption, false) == true ? "1" : "0"), "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_NOCVM_SignatureThreshold", transactionkeyedconfig.cfg_NOCVM_SignatureThreshold, "50.00", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_EBT", transactionkeyedconfig.cfg_EBT, "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_foodstammps", transactionkeyedconfig.cfg_FoodStamps, "", true, IllegalCharacters) +
                                    HTTPLib.optionalxml("cfg_WIC", transactionkeyedconfig.cfg_WIC, "", true, IllegalCharacters);


            transconfigmsg = HTTPLib.xml("transConfig", transconfigmsg, false);

            // In this builder allow_duplicates is normalised, so "true" is sent as "1", whereas
            // the card-present builder passes the caller's text through.
            String transrequestmsg = HTTPLib.optionalxml("allow_duplicates", HTTPLib.safe_str_to_bool(transactionrequest.allow_duplicates, false) == true ? "1" : "0", "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("amount", transactionrequest.amount, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("clientid", transactionrequest.clientid.ToString(), "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("gateid", transactionrequest.gateid.ToString(), "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("key", transactionrequest.key, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("password", transactionrequest.password, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("postype", transactionrequest.postype, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("priceid", transactionrequest.priceid.ToString(), "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("product", transactionrequest.product, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("siteid", transactionrequest.siteid.ToString(), "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("transtype", transactionrequest.transtype.ToUpper(), "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("username", transactionrequest.username, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("version", transactionrequest.version, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("authcode", transactionrequest.authcode, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("clienttransref", transactionrequest.clienttransref, "", true, IllegalCharacters) +
                         HTTPLib.optionalxml("gratuity", transactionrequest.gratuity, "", true, IllegalCharacters) +
               HTTPLib.optionalxml("surcharge", transactionrequest.surcharge, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("conveniencefee", transactionrequest.conveniencefee, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("allow_partial", transactionrequest.allow_partial, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("emvmode", transactionrequest.emvmode, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("firstname", transactionrequest.firstname, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("lastname", transactionrequest.lastname, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("address", transactionrequest.address, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("city", transactionrequest.city, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("state", transactionrequest.state, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("zip", transactionrequest.zip, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("country", transactionrequest.country, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("phone", transactionrequest.phone, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("email", transactionrequest.email, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("corporatecard", transactionrequest.corporatecard, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("po", transactionrequest.po, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("salestax", transactionrequest.salestax, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("salestaxtype", transactionrequest.salestaxtype, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("clerkname", transactionrequest.clerkname, "", true, IllegalCharacters) +
         HTTPLib.optionalxml("deviceid", transactionrequest.deviceid, "", true, IllegalCharacters);

            // The industry-specific pairs are appended in the same way as in the card-present
            // builder, after the fixed fields.
            foreach (KeyValuePair<String, String> request in transactionrequest.industry_specifics)
            {
                transrequestmsg += HTTPLib.optionalxml(request.Key, request.Value, "", true, IllegalCharacters);
            }

            transrequestmsg = HTTPLib.xml("transRequest", transrequestmsg, false);
            String msg = connectmsg + transconfigmsg + transrequestmsg;
            return (HTTPLib.xml("request", msg, false));
        }
        #endregion

        #region DeviceTransactionReply
        /// <summary>
        /// Copies the status reply field by field into a new DeviceTransactionReply, which the
        /// polling loops use to replace ProcessTransactionInternalReply. Fields not listed keep the
        /// defaults of a new DeviceTransactionReply. Because a new object is returned, changes made
        /// later to the status reply do not reach it.
        /// </summary>
        private DeviceTransactionReply DeviceTransactionStatusReply2POSVPNTransactionStatusReply(DeviceTransactionStatusReply statusreply)
        {
            DeviceTransactionReply reply = new DeviceTransactionReply()
            {
                response = statusreply.response,
                responsecode = statusreply.responsecode,
                description = statusreply.description,
                responseurl = statusreply.responseurl,
                approved = statusreply.approved,
                authcode = statusreply.authcode,
                cvv2reply = statusreply.cvv2reply,
                avsreply = statusreply.avsreply,
                gateid = statusreply.gateid,
                bankid = statusreply.bankid,
                corporatecardindicator = statusreply.corporatecardindicator,
                invoiceno = statusreply.invoiceno,
                firstname = statusreply.firstname,
                lastname = statusreply.lastname,
                cardtype = statusreply.cardtype,
                first6 = statusreply.first6,
                last4= statusreply.last4,
                expmonth= statusreply.expmonth,
                expyear= statusreply.expyear,
                processor_token = statusreply.processor_token,
                approvedhsaamt = statusreply.approvedhsaamt,
                approvedamt = statusreply.approvedamt,
                bal= statusreply.bal,
                keyed= statusreply.keyed,
                pindebit = statusreply.pindebit,
                tip = statusreply.tip,
                cashback = statusreply.cashback,
                surcharge = statusreply.surcharge,
                conveniencefee = statusreply.conveniencefee,
                conveniencefee_label = statusreply.conveniencefee_label,
                entrymode = statusreply.entrymode,
                signaturestatus = statusreply.signaturestatus,
                receiptstatus = statusreply.receiptstatus,
            };
            return (reply);
        }
        /// <summary>
        /// Resets the card-result fields: approved becomes "E", the convenience fee label becomes
        /// "Convenience Fee:" and the rest become "". response, responsecode, description and
        /// responseurl are left alone, so the HTTP-level outcome copied in earlier survives a
        /// clear.
        /// </summary>
        public void DeviceTransactionStatusReplyClear(DeviceTransactionStatusReply reply)
        {
            reply.approved = "E";
            reply.authcode = "";
            reply.cvv2reply = "";
            reply.avsreply = "";
            reply.gateid = "";
            reply.bankid = "";
            reply.corporatecardindicator = "";
            reply.invoiceno = "";
            reply.firstname = "";
            reply.lastname = "";
            reply.cardtype = "";
            reply.first6 = "";
            reply.last4 = "";
            reply.expmonth = "";
            reply.expyear = "";
            reply.processor_token = "";
            reply.approvedhsaamt = "";
            reply.approvedamt = "";
            reply.bal = "";
            reply.keyed = "";
            reply.pindebit = "";
            reply.tip = "";
            reply.cashback = "";
            reply.entrymode = "";
            reply.signaturestatus = "";
            reply.receiptstatus = "";
			//2.0.2 started
			reply.surcharge = "";
			reply.conveniencefee = "";
			reply.conveniencefee_label = "Convenience Fee:";
			//IngenicoLib 2.0.2 ended
        }
        /// <summary>
        /// Clears the reply, then overwrites each card field with HTTPLib.XMLExtract of the tag of
        /// the same name. Each extract result is assigned unconditionally, so whatever the helper
        /// returns for a missing tag replaces the cleared defaults, including approved "E" and the
        /// fee label.
        /// </summary>
        public void XML2DeviceTransactionStatusReply(String xml, DeviceTransactionStatusReply reply)
        {
            DeviceTransactionStatusReplyClear(reply);
            reply.approved = HTTPLib.XMLExtract(xml, "approved");
            reply.authcode = HTTPLib.XMLExtract(xml, "authcode");
            reply.cvv2reply = HTTPLib.XMLExtract(xml, "cvv2reply");
            reply.avsreply = HTTPLib.XMLExtract(xml, "avsreply");
            reply.gateid = HTTPLib.XMLExtract(xml, "gateid");
            reply.bankid = HTTPLib.XMLExtract(xml, "bankid");
            reply.corporatecardindicator = HTTPLib.XMLExtract(xml, "corporatecardindicator");
            reply.invoiceno = HTTPLib.XMLExtract(xml, "invoiceno");
            reply.firstname = HTTPLib.XMLExtract(xml, "firstname");
            reply.lastname = HTTPLib.XMLExtract(xml, "lastname");
            reply.cardtype = HTTPLib.XMLExtract(xml, "cardtype");
            reply.first6 = HTTPLib.XMLExtract(xml, "first6");
            reply.last4 = HTTPLib.XMLExtract(xml, "last4");
            reply.expmonth = HTTPLib.XMLExtract(xml, "expmonth");
            reply.expyear = HTTPLib.XMLExtract(xml, "expyear");
            reply.processor_token = HTTPLib.XMLExtract(xml, "processor_token");
            reply.approvedhsaamt = HTTPLib.XMLExtract(xml, "approvedhsaamt");
            reply.approvedamt = HTTPLib.XMLExtract(xml, "approvedamt");
            reply.bal = HTTPLib.XMLExtract(xml, "bal");
            reply.keyed = HTTPLib.XMLExtract(xml, "keyed");
            reply.pindebit = HTTPLib.XMLExtract(xml, "pindebit");
            reply.tip = HTTPLib.XMLExtract(xml, "tip");
            reply.cashback = HTTPLib.XMLExtract(xml, "cashback");
            reply.entrymode = HTTPLib.XMLExtract(xml, "entrymode");
            reply.signaturestatus = HTTPLib.XMLExtract(xml, "signaturestatus");
            reply.receiptstatus = HTTPLib.XMLExtract(xml, "receiptstatus");
			//2.0.2 started
			reply.surcharge = HTTPLib.XMLExtract(xml, "surcharge");
			reply.conveniencefee = HTTPLib.XMLExtract(xml, "conveniencefee");
            reply.conveniencefee_label = HTTPLib.XMLExtract(xml, "conveniencefee_label");
            //IngenicoLib 2.0.2 ended
        }

        /// <summary>
        /// The same reset for DeviceTransactionReply: approved "E", the default fee label and empty
        /// strings, leaving the four HTTP-level fields untouched.
        /// </summary>
        public void DeviceTransactionReplyClear(DeviceTransactionReply reply)
        {
            reply.approved = "E";
            reply.authcode = "";
            reply.cvv2reply = "";
            reply.avsreply = "";
            reply.gateid = "";
            reply.bankid = "";
            reply.corporatecardindicator = "";
            reply.invoiceno = "";
            reply.firstname = "";
            reply.lastname = "";
            reply.cardtype = "";
            reply.first6 = "";
            reply.last4 = "";
            reply.expmonth = "";
            reply.expyear = "";
            reply.processor_token = "";
            reply.approvedhsaamt = "";
            reply.approvedamt = "";
            reply.bal = "";
            reply.keyed = "";
            reply.pindebit = "";
            reply.tip = "";
            reply.cashback = "";
			//2.0.2 started
			reply.surcharge = "";
            reply.conveniencefee = "";
            reply.conveniencefee_label = "Convenience Fee:";
            //IngenicoLib 2.0.2 ended
			reply.entrymode = "";
            reply.signaturestatus = "";
            reply.receiptstatus = "";

        }
        /// <summary>
        /// Called by the synchronous transaction methods after they have copied the HTTP response
        /// fields. Its clear does not reset those fields, so that order keeps them, while every
        /// card field comes from the received XML.
        /// </summary>
        public void XML2DeviceTransactionReply(String xml, DeviceTransactionReply reply)
        {
            DeviceTransactionReplyClear(reply);
            reply.approved = HTTPLib.XMLExtract(xml, "approved");
            reply.authcode = HTTPLib.XMLExtract(xml, "authcode");
            reply.cvv2reply = HTTPLib.XMLExtract(xml, "cvv2reply");
            reply.avsreply = HTTPLib.XMLExtract(xml, "avsreply");
            reply.gateid = HTTPLib.XMLExtract(xml, "gateid");
            reply.bankid = HTTPLib.XMLExtract(xml, "bankid");
            reply.corporatecardindicator = HTTPLib.XMLExtract(xml, "corporatecardindicator");
            reply.invoiceno = HTTPLib.XMLExtract(xml, "invoiceno");
            reply.firstname = HTTPLib.XMLExtract(xml, "firstname");
            reply.lastname = HTTPLib.XMLExtract(xml, "lastname");
            reply.cardtype = HTTPLib.XMLExtract(xml, "cardtype");
            reply.first6 = HTTPLib.XMLExtract(xml, "first6");
            reply.last4 = HTTPLib.XMLExtract(xml, "last4");
            reply.expmonth = HTTPLib.XMLExtract(xml, "expmonth");
            reply.expyear = HTTPLib.XMLExtract(xml, "expyear");
            reply.processor_token = HTTPLib.XMLExtract(xml, "processor_token");
            reply.approvedhsaamt = HTTPLib.XMLExtract(xml, "approvedhsaamt");
            reply.approvedamt = HTTPLib.XMLExtract(xml, "approvedamt");
            reply.bal = HTTPLib.XMLExtract(xml, "bal");
            reply.keyed = HTTPLib.XMLExtract(xml, "keyed");
            reply.pindebit = HTTPLib.XMLExtract(xml, "pindebit");
            reply.tip = HTTPLib.XMLExtract(xml, "tip");
            reply.cashback = HTTPLib.XMLExtract(xml, "cashback");
			//2.0.2 started
			reply.surcharge = HTTPLib.XMLExtract(xml, "surcharge");
			reply.conveniencefee = HTTPLib.XMLExtract(xml, "conveniencefee");
            reply.conveniencefee_label = HTTPLib.XMLExtract(xml, "conveniencefee_label");
            //IngenicoLib 2.0.2 ended
			reply.entrymode = HTTPLib.XMLExtract(xml, "entrymode");
            reply.signaturestatus = HTTPLib.XMLExtract(xml, "signaturestatus");
            reply.receiptstatus = HTTPLib.XMLExtract(xml, "receiptstatus");
        }
        #endregion


        #region POSVPNProcessTransactionAsyncReply
        /// <summary>
        /// Clears the start reply, then reads response, responsecode, description and guid, passing
        /// the just-cleared "" as XMLExtract's third argument. For empty or null XML every field
        /// stays "", and a polling loop started afterwards then sends an empty guid.
        /// </summary>
        public void XML2POSVPNProcessTransactionAsyncReply(String xml, POSVPNProcessTransactionAsyncReply reply)
        {
            POSVPNProcessTransactionAsyncReplyClear(reply);
            if (!String.IsNullOrEmpty(xml))
            {
                reply.response = HTTPLib.XMLExtract(xml, "response", reply.response);
                reply.responsecode = HTTPLib.XMLExtract(xml, "responsecode", reply.responsecode);
                reply.description = HTTPLib.XMLExtract(xml, "description", reply.description);
                reply.guid = HTTPLib.XMLExtract(xml, "guid", reply.guid);
            }
        }
        /// <summary>
        /// Sets all four fields to "". This runs before each async start reply is filled, so a guid
        /// from an earlier transaction cannot carry over.
        /// </summary>
        public void POSVPNProcessTransactionAsyncReplyClear(POSVPNProcessTransactionAsyncReply reply)
        {
            reply.response = "";
            reply.responsecode = "";
            reply.description = "";
            reply.guid = "";
        }
    #endregion ConversionRoutines

#endregion

        #region POSVPNLibRoutines

        #region Logging
        /// <summary>
        /// Forwards a line to LogRoutine when one is set. An exception thrown by the handler
        /// propagates; calls made before a method's try block, such as the first line of
        /// ConnectTest, are not caught.
        /// </summary>
        public void Log(String status)
        {
            if (LogRoutine != null)
            {
                LogRoutine.Invoke(status);
            }
        }
        #endregion



        #region CheckConnection
        /// <summary>
        /// Records DLLclass, posts the wrapped connect request to ConnectTest and copies the four
        /// HTTP fields. Device make and model are extracted only when the response is not ERROR. On
        /// an exception only the description is set, and the other fields keep their new-object
        /// defaults.
        /// </summary>
        public DeviceConnectTestReply ConnectTest(DeviceConnectRequest request, Int32 timeout = 0)
        {
            Log("TaldeTo.POSVPNLib.ConnectTest");
            DeviceConnectTestReply reply = new DeviceConnectTestReply();
            try
            {
                _DllClass = request.DLLclass;
                String url = VPNURL + "wsdevice.asmx/ConnectTest";
                String msg = DeviceConnectRequest2XML(request, true);
                // Zero selects a 60-second default; any other value, including a negative one, is
                // passed to HttpPost unchanged.
                if (timeout == 0)
                {
                    timeout = 60;
                }
                Log("Posting to " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, timeout, Proxy, UsePreconfigProxy, "xml");
                if(Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                    
                }
                reply.response = httppostreply.response;
                reply.responsecode = httppostreply.responsecode;
                reply.description = httppostreply.description;
                reply.responseurl = httppostreply.responseurl;
                // Trim and ToUpper make "Error" and " error " count as failure. Any other
                // response, including an empty one, leads to parsing the received text.
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    String xml = httppostreply.recvdata;
                    reply.devicemake = HTTPLib.XMLExtract(xml, "deviceMake");
                    reply.devicemodel = HTTPLib.XMLExtract(xml, "deviceModel");
                }
                Log("Reply = " + reply.response + " : " + reply.description + " : " + reply.devicemake + " : " + reply.devicemodel);
            }
            catch(Exception ex)
            {
                reply.description = ex.Message;
                Log("Exception : " + reply.description);
            }
            return (reply);
        }
        #endregion

        #region Reset
        /// <summary>
        /// Has the same flow as ConnectTest, but posts to Reset and fills a DeviceConnectReply
        /// whose make and model members are capitalised differently. responseurl is not copied
        /// here.
        /// </summary>
        public DeviceConnectReply Reset(DeviceConnectRequest request, Int32 timeout = 0)
        {
            Log("TaldeTo.POSVPNLib.Reset");
            DeviceConnectReply reply = new DeviceConnectReply();
            try
            {
                _DllClass = request.DLLclass;
                String url = VPNURL + "wsdevice.asmx/Reset";
                String msg = DeviceConnectRequest2XML(request, true);
                if (timeout == 0)
                {
                    timeout = 60;
                }
                Log("Posting to " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                }
                reply.response = httppostreply.response;
                reply.responsecode = httppostreply.responsecode;
                reply.description = httppostreply.description;
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    String xml = httppostreply.recvdata;
                    reply.deviceMake = HTTPLib.XMLExtract(xml, "deviceMake");
                    reply.deviceModel = HTTPLib.XMLExtract(xml, "deviceModel");
                }
                Log("Reply = " + reply.response + " : " + reply.description + " : " + reply.deviceMake + " : " + reply.deviceModel);
            }
            catch (Exception ex)
            {
                reply.description = ex.Message;
                Log("Exception : " + reply.description);
            }
            return (reply);
        }
        #endregion


        #region Reboot
        /// <summary>
        /// Identical to Reset apart from the Reboot endpoint; the device make and model come back
        /// in the same way.
        /// </summary>
        public DeviceConnectReply Reboot(DeviceConnectRequest request, Int32 timeout = 0)
        {
            Log("TaldeTo.POSVPNLib.Reboot");
            DeviceConnectReply reply = new DeviceConnectReply();
            try
            {
                _DllClass = request.DLLclass;
                String url = VPNURL + "wsdevice.asmx/Reboot";
                String msg = DeviceConnectRequest2XML(request, true);
                if (timeout == 0)
                {
                    timeout = 60;
                }
                Log("Posting to " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                }
                reply.response = httppostreply.response;
                reply.responsecode = httppostreply.responsecode;
                reply.description = httppostreply.description;
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    String xml = httppostreply.recvdata;
                    reply.deviceMake = HTTPLib.XMLExtract(xml, "deviceMake");
                    reply.deviceModel = HTTPLib.XMLExtract(xml, "deviceModel");
                }
                Log("Reply = " + reply.response + " : " + reply.description + " : " + reply.deviceMake + " : " + reply.deviceModel);
            }
            catch (Exception ex)
            {
                reply.description = ex.Message;
                Log("Exception : " + reply.description);
            }
            return (reply);
        }
        #endregion



        #region ProcessTransaction
        /// <summary>
        /// A blocking card-present transaction. The shared reply is created if needed and cleared,
        /// the body is built and posted with a 600-second default timeout, and the reply is filled
        /// from the HTTP result and XML. The returned object is the shared field, so the next
        /// transaction call or a polling loop on this instance changes or replaces it.
        /// </summary>
        public DeviceTransactionReply ProcessTransaction(DeviceConnectRequest connectrequest, DeviceTransactionConfig transactionconfig, DeviceTransactionRequest transactionrequest, Int32 Timeout = 0)
        {
            Log("TaldeTo.POSVPNLib.ProcessTransaction");

          

            // The shared reply starts out null and is created on first use here or in the async
            // start methods.
            if (ProcessTransactionInternalReply == null)
            {
                ProcessTransactionInternalReply = new DeviceTransactionReply();
            }
            // Clearing before the post means a failed call cannot return card data from the
            // previous transaction; approved reads "E" unless parsing fills it.
            DeviceTransactionReplyClear(ProcessTransactionInternalReply);


            try
            {
                // _DllClass must be set before VPNURL is read on the next line, because the
                // endpoint depends on the device class.
                _DllClass = connectrequest.DLLclass;
                String url = VPNURL + "wsdevice.asmx/ProcessTransaction";
                if (Timeout == 0)
                {
                    Timeout = 600;
                }
                String msg = ProcessTransactionRequests2XML(connectrequest, transactionconfig, transactionrequest);
                Log("Posting to " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                }

                // The HTTP fields are copied before parsing because XML2DeviceTransactionReply
                // does not touch them; the received XML can only add card fields.
                ProcessTransactionInternalReply.response = httppostreply.response;
                ProcessTransactionInternalReply.responsecode = httppostreply.responsecode;
                ProcessTransactionInternalReply.description = httppostreply.description;
                ProcessTransactionInternalReply.responseurl = httppostreply.responseurl;
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    String xml = httppostreply.recvdata;
                    XML2DeviceTransactionReply(xml, ProcessTransactionInternalReply);
                }
                Log("Reply = " + ProcessTransactionInternalReply.response + " : " + ProcessTransactionInternalReply.description);
            }
            catch (Exception ex)
            {
                // On an exception only description changes; approved stays "E" from the earlier
                // clear unless parsing had already replaced it.
                ProcessTransactionInternalReply.description = ex.Message;
                Log("Exception : " + ProcessTransactionInternalReply.description);
            }
            return (ProcessTransactionInternalReply);
        }
        #endregion
        /// <summary>
        /// Same flow as ProcessTransaction, but it builds the keyed body with the keyed
        /// configuration and posts to ProcessKeyedTransaction; the shared reply rules are the same.
        /// </summary>
        public DeviceTransactionReply ProcessKeyedTransaction(DeviceConnectRequest connectrequest, DeviceKeyedTransactionConfig transactionkeyedconfig, DeviceTransactionRequest transactionrequest, Int32 Timeout = 0)
        {
            Log("TaldeTo.POSVPNLib.ProcessKeyedTransaction");

            if (ProcessTransactionInternalReply == null)
            {
                ProcessTransactionInternalReply = new DeviceTransactionReply();
            }
            DeviceTransactionReplyClear(ProcessTransactionInternalReply);


            try
            {
                _DllClass = connectrequest.DLLclass;
                String url = VPNURL + "wsdevice.asmx/ProcessKeyedTransaction";
                if (Timeout == 0)
                {
                    Timeout = 600;
                }
                String msg = ProcessTransactionRequests2XML(connectrequest, transactionkeyedconfig, transactionrequest);
                Log("Posting to " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                }

                ProcessTransactionInternalReply.response = httppostreply.response;
                ProcessTransactionInternalReply.responsecode = httppostreply.responsecode;
                ProcessTransactionInternalReply.description = httppostreply.description;
                ProcessTransactionInternalReply.responseurl = httppostreply.responseurl;
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    String xml = httppostreply.recvdata;
                    XML2DeviceTransactionReply(xml, ProcessTransactionInternalReply);
                }
                Log("Reply = " + ProcessTransactionInternalReply.response + " : " + ProcessTransactionInternalReply.description);
            }
            catch (Exception ex)
            {
                ProcessTransactionInternalReply.description = ex.Message;
                Log("Exception : " + ProcessTransactionInternalReply.description);
            }
            return (ProcessTransactionInternalReply);
        }

        #region ProcessTransactionAsync
        /// <summary>
        /// Runs on a thread-pool task. Each pass sends a status request for the stored guid. An
        /// interim reply triggers the status callback and a 500 ms sleep. A final reply replaces
        /// the shared reply, is handed to replyCallback and ends the loop. The deadline is checked
        /// after each pass, so at least one poll happens even when endTime has already passed.
        /// replyCallback must be non-null, which ProcessTransactionInternal ensures by starting
        /// this loop only when it has one.
        /// </summary>
        private void CheckTransactionStatusInternal(DeviceConnectRequest connectRequest, DateTime endTime, Action<NorlaZa.DeviceTransactionReply> replyCallback, Action<String> statusCallback)
        {
            Log("TaldeTo.POSVPNLib.CheckTransactionStatusInternal");
            try
            {
                _DllClass = connectRequest.DLLclass;
                // An empty response marks "no final reply yet"; the timeout check after the loop
                // relies on it.
                ProcessTransactionInternalReply.response = String.Empty;
                Log("Entering CheckTransactionStatus Loop : until " + endTime.ToLongTimeString());
                do
                {
                    DeviceTransactionStatusRequest request = new DeviceTransactionStatusRequest()
                    {
                        guid = ProcessTransactionAsyncInternalReply.guid,
                        vpn_username = connectRequest.vpn_username,
                        vpn_password = connectRequest.vpn_password
                    };
                    // Each poll is a blocking post with CheckTransactionStatus's own 60-second
                    // default, so a single slow poll can carry the loop past endTime.
                    DeviceTransactionStatusReply checkreply = CheckTransactionStatus(request);
                    // Interim examples: response "Status", or response "Fail" with a description
                    // containing "Cancel" such as "Cancel pending", both keep polling. Final
                    // examples: response "Fail" with "Customer cancelled", since the upper-cased
                    // text contains "CUSTOMER CANCELLED", or any response mentioning neither
                    // STATUS nor FAIL.
                    if (checkreply.response.ToUpper().Contains("STATUS") || (checkreply.response.ToUpper().Contains("FAIL") && checkreply.description.ToUpper().Contains("CANCEL") && !checkreply.description.ToUpper().Contains("CUSTOMER CANCELLED")))
                    {
                        if (statusCallback != null)
                        {
                            Log("Executing StatusCallback(" + checkreply.description + ")");
                            statusCallback(checkreply.description);
                        }
                        // The half-second pause applies only after interim replies, so about two
                        // polls per second at most while the device is busy.
                        System.Threading.Thread.Sleep(500);
                    }
                    else
                    {
                        Log("CheckTransactionStatus returned " + checkreply.response + " : " + checkreply.description);
                        Log("Handling reply as either a Transaction Response or a Successful Transaction Cancellation");
                        Log("This will end the CheckTransactionStatus Loop");
                        // A new object replaces the shared field, so a reference obtained earlier
                        // from ProcessTransaction does not see this result.
                        ProcessTransactionInternalReply = DeviceTransactionStatusReply2POSVPNTransactionStatusReply(checkreply);
                        Log("Executing ReplyCallBack(" + ProcessTransactionInternalReply.response + " : " + ProcessTransactionInternalReply.description);
                        // The callback runs on the background thread; any UI work in it has to be
                        // marshalled by the caller.
                        replyCallback(ProcessTransactionInternalReply);                        
                        break;
                    }
                }
                while (DateTime.Now <= endTime);
                Log("Exiting CheckTransactionStatus Loop");
                // Reached only when the deadline passed without a final reply. The shared reply
                // then holds response "Error", responsecode "2" and approved "U", and
                // replyCallback is not called, so the caller sees the timeout only by reading
                // ProcessTransactionInternalReply.
                if (ProcessTransactionInternalReply.response == String.Empty)
                {
                    ProcessTransactionInternalReply.response = "Error";
                    ProcessTransactionInternalReply.responsecode = "2";
                    ProcessTransactionInternalReply.description = "Timeout waiting for transaction to complete";
                    ProcessTransactionInternalReply.approved = "U";
                    Log("CheckTransactionStatus Loop Timed Out");
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown by the callbacks, go into the start reply's
                // description and the log; no callback hears of them.
                ProcessTransactionAsyncInternalReply.description = "Exception in CheckTransactionStatusInternal : " + ex.Message;
                Log("Exception : " + ProcessTransactionAsyncInternalReply.description);
            }
        }

        /// <summary>
        /// The keyed polling loop, started by Task.Factory.StartNew with an object array as its
        /// state. It reads slot 0 as the connect request, 3 as the deadline, 4 as the result
        /// callback and 5 as the status callback. Unlike the card-present loop, it checks both
        /// callbacks for null and ends through its while condition rather than a break.
        /// </summary>
        private void CheckKeyedTransactionStatusInternal(Object state)
        {
            Log("TaldeTo.POSVPNLib.CheckKeyedTransactionStatusInternal");
            try
            {
                // "as" gives null for a state that is not an object array, and the first index
                // then throws; the catch records that in the start reply.
                Object[] paramArray = state as Object[];
                DeviceConnectRequest request = (DeviceConnectRequest)paramArray[0];
                _DllClass = request.DLLclass;
                DateTime endTime = (DateTime)paramArray[3];
                Action<NorlaZa.DeviceTransactionReply> replyCallback = (Action<NorlaZa.DeviceTransactionReply>)paramArray[4];
                Action<String> statusCallback = (Action<String>)paramArray[5];

                // The empty response is the loop's continue signal: the while condition keeps
                // polling while it is still "" and time remains, so a final reply whose response
                // is itself empty would be polled again.
                ProcessTransactionInternalReply.response = "";
                do
                {
                    DeviceTransactionStatusRequest checkrequest = new DeviceTransactionStatusRequest();
                    checkrequest.guid = ProcessTransactionAsyncInternalReply.guid;
                    checkrequest.vpn_username = request.vpn_username;
                    checkrequest.vpn_password = request.vpn_password;
                    DeviceTransactionStatusReply checkreply = CheckTransactionStatus(checkrequest);
                    // As in the card-present loop, a FAIL reply whose description mentions a
                    // cancel counts as progress here and keeps the loop polling, except a
                    // customer cancellation, which ends the loop.
                    if (checkreply.response.ToUpper().Contains("STATUS") || (checkreply.response.ToUpper().Contains("FAIL") && checkreply.description.ToUpper().Contains("CANCEL") && !checkreply.description.ToUpper().Contains("CUSTOMER CANCELLED")))
                    {
                        Log("CheckTransactionStatus returned STATUS");
                        if (statusCallback != null)
                        {
                            Log("Executing StatusCallback");
                            statusCallback(checkreply.description);
                        }
                        else
                        {
                            Log("StatusCallback not defined");
                        }
                        System.Threading.Thread.Sleep(500);
                    }
                    else
                    {
                        Log("CheckTransactionStatus returned " + checkreply.response + " : " + checkreply.description);
                        ProcessTransactionInternalReply = DeviceTransactionStatusReply2POSVPNTransactionStatusReply(checkreply);
                        if (replyCallback != null)
                        {
                            Log("Executing ReplyCallBack");
                            replyCallback(ProcessTransactionInternalReply);
                        }
                        else
                        {
                            Log("ReplyCallBack not defined");
                        }
                    }
                }
                while (ProcessTransactionInternalReply.response == "" && DateTime.Now <= endTime);
                // The deadline passed with no final reply, so the same timeout values as the
                // card-present loop are written: "Error", "2" and approved "U". No callback is
                // invoked.
                if (ProcessTransactionInternalReply.response == "")
                {
                    ProcessTransactionInternalReply.response = "Error";
                    ProcessTransactionInternalReply.responsecode = "2";
                    ProcessTransactionInternalReply.description = "Timeout waiting for transaction to complete";
                    ProcessTransactionInternalReply.approved = "U";
                }
            }
            catch (Exception ex)
            {
                // As in the card-present loop, the failure is recorded only in the start reply's
                // description.
                ProcessTransactionAsyncInternalReply.description = "Exception in CheckTransactionStatusInternal : " + ex.Message;
                Log("Exception : " + ProcessTransactionAsyncInternalReply.description);
            }
        }

        /// <summary>
        /// The shared start path for async card-present transactions. Everything up to and
        /// including the start post runs on the caller's thread. On an ERROR reply the status
        /// callback gets the description and no polling starts. Otherwise the guid is parsed and,
        /// only if resultcallback is non-null, a Task.Run loop is started and left unawaited.
        /// Without a result callback nothing polls; the caller would have to call
        /// CheckTransactionStatus with the stored guid.
        /// </summary>
        private void ProcessTransactionInternal(DeviceConnectRequest connectionrequest, DeviceTransactionConfig transactionconfig, DeviceTransactionRequest transactionrequest, Int32 Timeout, Action<DeviceTransactionReply> resultcallback, Action<String> statuscallback)
        {
            try
            {
                Log("TaldeTo.POSVPNLib.ProcessTransactionInternal");
                _DllClass = connectionrequest.DLLclass;
                if (ProcessTransactionAsyncInternalReply == null)
                {
                    ProcessTransactionAsyncInternalReply = new POSVPNProcessTransactionAsyncReply();
                }
                // Resetting guid before the post means a failed start leaves "" rather than the
                // previous transaction's guid.
                ProcessTransactionAsyncInternalReply.guid = String.Empty;
                if (statuscallback != null)
                {
                    // This first status notice is delivered synchronously on the caller's thread;
                    // later notices come from the background loop.
                    statuscallback("Starting Transaction");
                }
                String url = VPNURL + "wsdevice.asmx/ProcessTransactionAsync";
                if (Timeout == 0)
                {
                    Timeout = 600;
                }
                // The deadline is fixed before the start post, so the post's own time counts
                // against it. Worked case: Timeout 0 becomes 600 seconds; if the post takes 5
                // seconds, polling has about 595 seconds left.
                DateTime endTime = DateTime.Now.AddSeconds(Timeout);
                String msg = ProcessTransactionRequests2XML(connectionrequest, transactionconfig, transactionrequest);
                Log("Post To " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                }
                // Ensures the shared transaction reply exists before the background loop writes
                // its response field.
                if (ProcessTransactionInternalReply == null)
                {
                    ProcessTransactionInternalReply = new DeviceTransactionReply();
                }
                // Clearing and then copying the HTTP fields gives the start reply a known state
                // even on the ERROR branch; on success the parse below clears again and fills it
                // from the XML.
                POSVPNProcessTransactionAsyncReplyClear(ProcessTransactionAsyncInternalReply);
                ProcessTransactionAsyncInternalReply.response = httppostreply.response;
                ProcessTransactionAsyncInternalReply.responsecode = httppostreply.responsecode;
                ProcessTransactionAsyncInternalReply.description = httppostreply.description;
                // A trimmed, case-insensitive comparison, equivalent to the ToUpper checks used in
                // the synchronous methods.
                if (httppostreply.response.Trim().Equals("Error", StringComparison.OrdinalIgnoreCase))
                {
                    if (statuscallback != null)
                    {
                        Log("Executing StatusCallBack");
                        statuscallback(httppostreply.description);
                    }
                    else
                    {
                        Log("StatusCallBack not defined");
                    }
                }
                else
                {
                    XML2POSVPNProcessTransactionAsyncReply(httppostreply.recvdata, ProcessTransactionAsyncInternalReply);
                    if (resultcallback != null)
                    {
                        Log("Starting CheckTransactionStatusInternal loop");
                        // The lambda captures the request, deadline and callbacks; the task is
                        // kept only in a local, so the method returns as soon as the loop is
                        // scheduled.
                        System.Threading.Tasks.Task checktask = System.Threading.Tasks.Task.Run(() => 
                            CheckTransactionStatusInternal(connectionrequest, endTime, resultcallback, statuscallback));
                    }
                    else
                    {
                        Log("ResultCallBack not defined, status check loop is not started");
                    }
                }
            }
            catch (Exception ex)
            {
                ProcessTransactionAsyncInternalReply.description = "Exception in ProcessTransactionInternal : " + ex.Message;
                Log("Exception : " + ProcessTransactionAsyncInternalReply.description);
                if (statuscallback != null)
                {
                    statuscallback(ProcessTransactionAsyncInternalReply.description);
                }
            }
        }

        /// <summary>
        /// Same start sequence for keyed transactions, posting to ProcessKeyedTransactionAsync with
        /// the keyed body. The loop is started through Task.Factory.StartNew with an object array.
        /// In the ERROR branch there is no log line when statuscallback is null, and the catch
        /// writes only if the start reply exists.
        /// </summary>
        private void ProcessKeyedTransactionInternal(DeviceConnectRequest connectionrequest, DeviceKeyedTransactionConfig transactionkeyedconfig, DeviceTransactionRequest transactionrequest, Int32 Timeout, Action<DeviceTransactionReply> resultcallback, Action<String> statuscallback)
        {
            try
            {
                Log("TaldeTo.POSVPNLib.ProcessKeyedTransactionInternal");
                _DllClass = connectionrequest.DLLclass;
                if (ProcessTransactionAsyncInternalReply == null)
                {
                    ProcessTransactionAsyncInternalReply = new POSVPNProcessTransactionAsyncReply();
                }
                ProcessTransactionAsyncInternalReply.guid = String.Empty;
                if (statuscallback != null)
                {
                    statuscallback("Starting Transaction");
                }
                String url = VPNURL + "wsdevice.asmx/ProcessKeyedTransactionAsync";
                if (Timeout == 0)
                {
                    Timeout = 600;
                }
                DateTime endTime = DateTime.Now.AddSeconds(Timeout);
                String msg = ProcessTransactionRequests2XML(connectionrequest, transactionkeyedconfig, transactionrequest);
                Log("Post To " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                }
                if (ProcessTransactionInternalReply == null)
                {
                    ProcessTransactionInternalReply = new DeviceTransactionReply();
                }
                POSVPNProcessTransactionAsyncReplyClear(ProcessTransactionAsyncInternalReply);
                ProcessTransactionAsyncInternalReply.response = httppostreply.response;
                ProcessTransactionAsyncInternalReply.responsecode = httppostreply.responsecode;
                ProcessTransactionAsyncInternalReply.description = httppostreply.description;
                if (httppostreply.response.Trim().Equals("Error",StringComparison.OrdinalIgnoreCase))
                {
                    if (statuscallback != null)
                    {
                        Log("Executing StatusCallBack");
                        statuscallback(httppostreply.description);
                    }
                    return;
                }
                else
                {
                    XML2POSVPNProcessTransactionAsyncReply(httppostreply.recvdata, ProcessTransactionAsyncInternalReply);
                    if (resultcallback != null)
                    {
                        Log("Executing ResultCallBack");
                        // The slot order must match the casts in
                        // CheckKeyedTransactionStatusInternal; slots 1 and 2 carry the keyed
                        // config and transaction request.
                        Object[] paramArray = new Object[6];
                        paramArray[0] = connectionrequest;
                        paramArray[1] = transactionkeyedconfig;
                        paramArray[2] = transactionrequest;
                        paramArray[3] = endTime;
                        paramArray[4] = resultcallback;
                        paramArray[5] = statuscallback;
                        // Task.Factory.StartNew schedules on TaskScheduler.Current, whereas the
                        // card-present path's Task.Run always uses the default thread-pool
                        // scheduler.
                        System.Threading.Tasks.Task checktask = System.Threading.Tasks.Task.Factory.StartNew(this.CheckKeyedTransactionStatusInternal, paramArray);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ProcessTransactionAsyncInternalReply != null)
                {
                    ProcessTransactionAsyncInternalReply.description = "Exception in ProcessTransactionInternal : " + ex.Message;
                    Log("Exception : " + ProcessTransactionAsyncInternalReply.description);
                    if (statuscallback != null)
                    {
                        statuscallback(ProcessTransactionAsyncInternalReply.description);
                    }
                }
            }
        }

        /// <summary>
        /// Public async entry for card-present transactions. It returns nothing; outcomes arrive
        /// through the optional callbacks and the two shared reply fields. The start post runs
        /// before this method returns, so the caller blocks for up to the post's timeout.
        /// </summary>
        public void ProcessTransactionAsync(DeviceConnectRequest connectrequest, DeviceTransactionConfig transactionconfig, DeviceTransactionRequest transactionrequest, Int32 timeout = 0,
                    Action<DeviceTransactionReply> resultcallback = null, Action<String> statuscallback = null)
        {
            Log("TaldeTo.POSVPNLib.ProcessTransactionAsync");
            Log(" - TransactionCancelled Flag Cleared");
            ProcessTransactionInternal(connectrequest, transactionconfig, transactionrequest, timeout, resultcallback, statuscallback);
        }

        /// <summary>
        /// Public async entry for keyed transactions, passing straight through to
        /// ProcessKeyedTransactionInternal with the same callback rules.
        /// </summary>
        public void ProcessKeyedTransactionAsync(DeviceConnectRequest connectrequest, DeviceKeyedTransactionConfig transactionkeyedconfig, DeviceTransactionRequest transactionrequest, Int32 timeout = 0,
                                                 Action<DeviceTransactionReply> resultcallback = null, Action<String> statuscallback = null)
        {
            Log("TaldeTo.POSVPNLib.ProcessKeyedTransactionAsync");
            Log(" - TransactionCancelled Flag Cleared");
            ProcessKeyedTransactionInternal(connectrequest, transactionkeyedconfig, transactionrequest, timeout, resultcallback, statuscallback);
        }
        #endregion

        #region CancelTransaction
        /// <summary>
        /// Posts the cancel body built from the caller's guid, for example
        /// ProcessTransactionAsyncInternalReply.guid, and copies the four HTTP fields without
        /// parsing any XML. It does not set _DllClass. While a polling loop runs, a FAIL reply
        /// mentioning a cancel keeps that loop polling until the service sends a different reply.
        /// </summary>
        public DeviceCancelTransactionReply CancelTransaction(DeviceCancelTransactionRequest request, Int32 timeout = 0)
        {
            Log("TaldeTo.POSVPNLib.CancelTransaction");
            DeviceCancelTransactionReply reply = new DeviceCancelTransactionReply();
            try
            {
                String url = VPNURL + "wsdevice.asmx/CancelTransaction";
                String msg = DeviceCancelTransactionRequest2XML(request);
                if (timeout == 0)
                {
                    timeout = 60;
                }
                Log("Post to " + url);
                Log(" - TransactionCancelled Flag Set");
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                    Log("Received : " + RcvData);
                }
                reply.response = httppostreply.response;
                reply.responsecode = httppostreply.responsecode;
                reply.description = httppostreply.description;
                reply.responseurl = httppostreply.responseurl;
                Log("Response : " + httppostreply.response);
            }
            catch (Exception ex)
            {
                reply.description = ex.Message;
            }
            return (reply);
        }
        #endregion

        #region CheckTransactionStatus
        /// <summary>
        /// Also called by both polling loops. It posts the status body with a 60-second default and
        /// copies the HTTP fields. On ERROR the card fields are cleared (approved "E") while the
        /// HTTP fields stay; otherwise every card field comes from the received XML. Unlike
        /// ConnectTest, it does not log the received text when Debug is on.
        /// </summary>
        public DeviceTransactionStatusReply CheckTransactionStatus(DeviceTransactionStatusRequest request, Int32 timeout = 0)
        {
            Log("TaldeTo.POSVPNLib.CheckTransactionStatus");
            DeviceTransactionStatusReply reply = new DeviceTransactionStatusReply();
            try
            {
                String url = VPNURL + "wsdevice.asmx/CheckTransactionStatus";
                String msg = DeviceTransactionStatusRequest2XML(request);
                if (timeout == 0)
                {
                    timeout = 60;
                }
                Log("Post to " + url);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                reply.response = httppostreply.response;
                reply.responsecode = httppostreply.responsecode;
                reply.description = httppostreply.description;
                reply.responseurl = httppostreply.responseurl;
                Log("Reply = " + reply.response + " : " + reply.description);
                // The ERROR check follows the field copy, so the clear keeps the server's response
                // and description for the polling loop to classify.
                if (httppostreply.response.Trim().ToUpper() == "ERROR")
                {
                    DeviceTransactionStatusReplyClear(reply);
                }
                else
                {
                    String xml = httppostreply.recvdata;
                    XML2DeviceTransactionStatusReply(xml, reply);
                }
            }
            catch (Exception ex)
            {
                reply.description = ex.Message;
                Log("Exception : " + reply.description);
            }
            return (reply);
        }
        #endregion


     


        #region Transaction

        #region GetClientVPNIDs

        /// <summary>
        /// Posts the request's own AsXML text and, unless the response is ERROR, passes the
        /// received text through TaldeTo.Utility.XMLDecode before reply.FromXML parses it. This
        /// call and the form calls below write no log lines.
        /// </summary>
        public POSVPNGetClientVPNIDsReply GetClientVPNIDs(POSVPNGetClientVPNIDsRequest request, Int32 timeout = 0)
        {
            POSVPNGetClientVPNIDsReply reply = new POSVPNGetClientVPNIDsReply();
            try
            {

                String url = VPNURL + "wsdevice.asmx/GetClientVPNIDs";
                String msg = request.AsXML();
                if (timeout == 0)
                {
                    timeout = 60;
                }
               
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                reply.response = httppostreply.response;
                reply.responsecode = httppostreply.responsecode;
                reply.description = httppostreply.description;
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    String xml = TaldeTo.Utility.XMLDecode(httppostreply.recvdata);
                    reply.FromXML(xml);
                }
                
            }
            catch (Exception ex)
            {
                reply.description = ex.Message;
            }

            return (reply);
        
        }
        #endregion

        #region GetClientVPNPinPads
        /// <summary>
        /// Same pattern as GetClientVPNIDs against the GetClientVPNPinpads endpoint, with the
        /// decoded reply parsed by reply.FromXML.
        /// </summary>
        public POSVPNGetClientVPNPinPadsReply GetClientVPNPinPads(POSVPNGetClientVPNPinPadsRequest request, Int32 timeout = 0)
        {
            POSVPNGetClientVPNPinPadsReply reply = new POSVPNGetClientVPNPinPadsReply();
            try
            {

                String url = VPNURL + "wsdevice.asmx/GetClientVPNPinpads";
                String msg = request.AsXML();
                if (timeout == 0)
                {
                    timeout = 60;
                }

                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                reply.response = httppostreply.response;
                reply.responsecode = httppostreply.responsecode;
                reply.description = httppostreply.description;
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    String xml = TaldeTo.Utility.XMLDecode(httppostreply.recvdata);
                    reply.FromXML(xml);
                }

            }
            catch (Exception ex)
            {
                reply.description = ex.Message;
            }

            return (reply);

        }
        #endregion

        #region GetClientVPNIDsAndPinPads

        /// <summary>
        /// Combines the two lookups: one VPN ID query, then one pin pad query per live VPN ID, each
        /// with the same timeout argument. The response fields come from the first query only, so a
        /// failing pin pad query does not change them.
        /// </summary>
        public GetClientVPNIDsAndPinPadsReply GetClientVPNIDsAndPinPads(POSVPNGetClientVPNIDsRequest request, Int32 timeout = 0)
        {
            GetClientVPNIDsAndPinPadsReply reply = new GetClientVPNIDsAndPinPadsReply();
            try
            {
                POSVPNGetClientVPNIDsReply reply1 = GetClientVPNIDs(request, timeout);
                reply.response = reply1.response;
                reply.responsecode = reply1.responsecode;
                reply.description = reply1.description;
                // Only a trimmed, case-insensitive "SUCCESS" goes on to the per-ID queries; any
                // other response returns with empty collections and the copied response fields.
                if (reply1.response.Trim().ToUpper() == "SUCCESS")
                {
                    foreach (POSVPNID vpnid in reply1.VPNIDs)
                    {
                        // VPN ID liveness is a bool on the ID, whereas pin pad liveness below is a
                        // string read through safe_str_to_bool with false as the fallback.
                        if (vpnid.alive == true)
                        {
                            // A fresh list for each VPN ID, so pin pads never carry over from one
                            // ID to the next.
                            List<VPNPinpad> vpnpinpadslist = new List<VPNPinpad>();
                            POSVPNGetClientVPNPinPadsReply reply2 = GetClientVPNPinPads(new POSVPNGetClientVPNPinPadsRequest(vpnid.vpnclientcn), timeout);
                            if (reply2.response.Trim().ToUpper() == "SUCCESS")
                            {
                                if (reply2.Pinpads.Count > 0)
                                {
                                    Boolean found = false;
                                    foreach (VPNPinpad pinpad in reply2.Pinpads)
                                    {
                                        if (HTTPLib.safe_str_to_bool(pinpad.alive, false) == true)
                                        {
                                            vpnpinpadslist.Add(pinpad);
                                            found = true;
                                        }
                                    }
                                    // Worked case: two live IDs, the first with pin pads [alive,
                                    // not alive] and the second with none. vpnids gets only the
                                    // first ID's vpnclientcn, while vpnids_pinpads gets both
                                    // aliases with lists of one and zero entries. The two
                                    // collections are keyed by different identifiers.
                                    if (found == true)
                                    {
                                        reply.vpnids.Add(vpnid.vpnclientcn);
                                    }
                                }
                            }
                            //Always add the sub entry since we have a VPNID live, regardless if we have pinpad information in the sub-entry
                            reply.vpnids_pinpads.Add(vpnid.alias, vpnpinpadslist);
                        }
                    }
                }

            }
            catch (Exception)
            {
                // Any exception from either lookup or the loop is handled by reply.Clear(false);
                // unlike the other methods, the exception message is not recorded.
                reply.Clear(false);
            }

            return (reply);

        }
        #endregion

        #region ProcessForm
        /// <summary>
        /// Serializes the form request object itself as the body. On a non-ERROR response the whole
        /// received text is deserialized into a new reply that replaces this one. On ERROR the HTTP
        /// response and description are not copied, so the caller gets a reply holding only its
        /// constructor defaults.
        /// </summary>
        public ProcessFormStartReply ProcessFormStart(NorlaZa.formRequest fReq, int Timeout = 0)
        {
            ProcessFormStartReply reply = new ProcessFormStartReply();

            try
            {
                String url = VPNURL + "wsdevice.asmx/ProcessFormStart";
              
                if (Timeout == 0)
                {
                    Timeout = 60;
                }
                String msg = XmlSerializeObject(fReq);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    // If deserialization throws, the assignment never happens and the catch writes
                    // the message onto the original reply object.
                    reply = (ProcessFormStartReply)XmlDeserializeObject(httppostreply.recvdata, typeof(ProcessFormStartReply));
                }

            }
            catch (Exception ex)
            {
                ((DeviceFormReplyBase)reply).description = ex.Message;
            }

            return (reply);
        }

        /// <summary>
        /// Posts to the same ProcessFormStart endpoint with a formRequestGUID. The serializer names
        /// the root element after the runtime type, which is how the two overloads' bodies differ.
        /// </summary>
        public ProcessFormStartReply ProcessFormStart(NorlaZa.formRequestGUID fReqGUID, int Timeout = 0)
        {
            ProcessFormStartReply reply = new ProcessFormStartReply();

            try
            {
                String url = VPNURL + "wsdevice.asmx/ProcessFormStart";

                if (Timeout == 0)
                {
                    Timeout = 60;
                }
                String msg = XmlSerializeObject(fReqGUID);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    reply = (ProcessFormStartReply)XmlDeserializeObject(httppostreply.recvdata, typeof(ProcessFormStartReply));
                }

            }
            catch (Exception ex)
            {
                ((DeviceFormReplyBase)reply).description = ex.Message;
            }

            return (reply);
        }

        /// <summary>
        /// The form update step: it serializes a formRequestGUID, posts to ProcessFormUpdate and
        /// deserializes the reply the same way, with the same ERROR and exception handling as
        /// ProcessFormStart.
        /// </summary>
        public ProcessFormUpdateReply ProcessFormUpdate(NorlaZa.formRequestGUID fReqGUID, int Timeout = 0)
        {
            ProcessFormUpdateReply reply = new ProcessFormUpdateReply();

            try
            {
                String url = VPNURL + "wsdevice.asmx/ProcessFormUpdate";

                if (Timeout == 0)
                {
                    Timeout = 60;
                }
                String msg = XmlSerializeObject(fReqGUID);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    reply = (ProcessFormUpdateReply)XmlDeserializeObject(httppostreply.recvdata, typeof(ProcessFormUpdateReply));
                }

            }
            catch (Exception ex)
            {
                ((DeviceFormReplyBase)reply).description = ex.Message;
            }

            return (reply);
        }

        /// <summary>
        /// Sends one line-item request to ProcessFormLineItem and deserializes a
        /// ProcessFormLineItemReply, with the same 60-second default and failure handling as the
        /// other form calls.
        /// </summary>
        public ProcessFormLineItemReply ProcessFormLineItem(NorlaZa.formLineItemRequest fLineItemReq, int Timeout = 0)
        {
            ProcessFormLineItemReply reply = new ProcessFormLineItemReply();

            try
            {
                String url = VPNURL + "wsdevice.asmx/ProcessFormLineItem";

                if (Timeout == 0)
                {
                    Timeout = 60;
                }
                String msg = XmlSerializeObject(fLineItemReq);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    reply = (ProcessFormLineItemReply)XmlDeserializeObject(httppostreply.recvdata, typeof(ProcessFormLineItemReply));
                }

            }
            catch (Exception ex)
            {
                ((DeviceFormReplyBase)reply).description = ex.Message;
            }

            return (reply);
        }

        /// <summary>
        /// Closes a form exchange by posting a transReqGUID to ProcessFormEnd and deserializing a
        /// ProcessFormEndReply; an ERROR response again yields the constructor defaults.
        /// </summary>
        public ProcessFormEndReply ProcessFormEnd(NorlaZa.transReqGUID tReqGUID, int Timeout = 0)
        {
            ProcessFormEndReply reply = new ProcessFormEndReply();

            try
            {
                String url = VPNURL + "wsdevice.asmx/ProcessFormEnd";

                if (Timeout == 0)
                {
                    Timeout = 60;
                }
                String msg = XmlSerializeObject(tReqGUID);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    reply = (ProcessFormEndReply)XmlDeserializeObject(httppostreply.recvdata, typeof(ProcessFormEndReply));
                }

            }
            catch (Exception ex)
            {
                ((DeviceFormReplyBase)reply).description = ex.Message;
            }

            return (reply);
        }

        /// <summary>
        /// Fetches the collected form replies for a transReqGUID. The whole received text becomes a
        /// GetFormRepliesReply, and exceptions are recorded in its description through the
        /// DeviceFormReplyBase cast.
        /// </summary>
        public GetFormRepliesReply GetFormReplies(NorlaZa.transReqGUID tReqGUID, int Timeout = 0)
        {
            GetFormRepliesReply reply = new GetFormRepliesReply();

            try
            {
                String url = VPNURL + "wsdevice.asmx/GetFormReplies";

                if (Timeout == 0)
                {
                    Timeout = 60;
                }
                String msg = XmlSerializeObject(tReqGUID);
                HttpPostReply httppostreply = HTTPLib.HttpPost(url, msg, Timeout, Proxy, UsePreconfigProxy, "xml");
                if (Debug == true)
                {
                    SendData = httppostreply.senddata;
                    RcvData = httppostreply.recvdata;
                }
                if (httppostreply.response.Trim().ToUpper() != "ERROR")
                {
                    reply = (GetFormRepliesReply)XmlDeserializeObject(httppostreply.recvdata, typeof(GetFormRepliesReply));
                }

            }
            catch (Exception ex)
            {
                ((DeviceFormReplyBase)reply).description = ex.Message;
            }

            return (reply);
        }
        #endregion
        #endregion Transaction



        #endregion POSVPNLibRoutines


    }
}
