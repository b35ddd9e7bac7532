/*
 * Holds one payment request as plain string fields, fills them from XML text or a request file,
 * and writes them back as XML. Load records the filename and clears every field. It then reads the
 * file in two retry loops, first with File.ReadAllText and then, only if those attempts all
 * failed, with cUtilities.ReadLockedFileAllText, and hands any non-empty text to FromXML. FromXML
 * pulls each field by tag name through cUtilities.XMLExtract, normalising a few of them. ToXML and
 * Save emit the same fields under an XMLVPOS root, with the hotel fields nested in a hotel
 * element.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;

namespace VeldaTo
{
    /// <summary>
    /// The optional clear flag defaults to false; every call made through Log in this class passes
    /// only the message.
    /// </summary>
    public delegate void delLog(string msg, bool clear = false);

    /// <summary>
    /// Each field keeps the raw text of its tag, with no conversion to numbers, dates or booleans.
    /// The only changes made on read are hyphen stripping in amount, the integer check on gateid,
    /// and the mapping of contactless_mode.
    /// </summary>
    public class cXMLRequest
    {
        /// <summary>
        /// Most fields share their tag name. Some do not: printcopies is read from and written to
        /// print_copies, and the cfg_ settings further down use their cfg_ tag names in both
        /// FromXML and ToXML.
        /// </summary>
        public string cardnumber;
        public string amount;
        public string expyear;
        public string expmonth;
        public string first_name;
        public string last_name;
        public string paymenttype;
        public string transtype;
        public string address;
        public string city;
        public string state;
        public string zip;
        public string country;
        public string phone;
        public string email;
        public string authcode;
        public string client_transref;
        public string cardpresent;
        public string allow_duplicates;
        public string allow_partial;
        public string businesscard;
        public string salestax;
        public string salestaxtype;
        public string surcharge;
        public string surchargeamount;
        public string po;
        public string shippingzip;
        public string gateid;
        public string printcopies;
        public string print_popup;
        public string siteid;
        public string blind_credit;
        public string chargetype;
        public string checkindate;
        public string checkintime;
        public string checkoutdate;
        public string checkouttime;
        public string folionumber;
        public string roomamount;
        public string roomrate;
        public string roomtax;
        public string roomratetax;
        public string roomnumber;
        public string noshow;
        public string days;
        public string extraChargeRestaurant;
        public string extraChargeGiftShop;
        public string extraChargeMiniBar;
        public string extraChargeTelephone;
        public string extraChargeLaundry;
        public string extraChargeOther;
        public string prestigiousindicator;
        public string customercode;
        public string nonroomcharge;
        public string emv_enabled;
        public string contactless_mode;
        public string offer_cashback;
        public string pin_debit;
        public string confirm_totals;
        public string signature;
        public string autosubmit;
        public string requireEncryption;
        public string quickchip;
        public string productid;

        /// <summary>
        /// This can be null; all logging goes through Log, which checks it first.
        /// </summary>
        public delLog _Log;
        /// <summary>
        /// Load sets this on every failed read attempt and on an outer exception, and resets it to
        /// "" as soon as a read succeeds, so after Load it describes the last failure or is empty.
        /// </summary>
        public string last_load_exception = ""; //allows upper software layer to see why Load failed.

        /// <summary>
        /// Allows the caller to set a default, indicating a less likely condition of write-lock
        /// </summary>
        public int ReadAttemptMax = 3;
        /// <summary>
        /// This is in seconds, and Load multiplies it by 1000 for Thread.Sleep, so the default 2
        /// waits 2000 ms after each failed normal read. Both constructors overwrite these defaults
        /// with their arguments.
        /// </summary>
        public int ReadAttemptDelayInSeconds = 2;
        //2019-09-25, no-lock attempts are much faster, but still failable, use a different number and delay
        public int ReadHundredthSecondsAttemptMax = 4;
        /// <summary>
        /// This is in hundredths of a second, and Load multiplies it by 10 to get milliseconds, so
        /// the default 50 waits 500 ms between lock-bypass read attempts.
        /// </summary>
        public int ReadHundredthSecondsAttemptDelay = 50;

        /// <summary>
        /// Load sets this before checking that the file exists. Description therefore shows the
        /// name even when the load failed, and Clear does not reset it.
        /// </summary>
        public string XMLRequestFileName = "";

        /// <summary>
        /// Copies the four retry settings and the log delegate, logs them, then clears the request
        /// fields. Without the Clear the string fields would stay null, and ToXML and Description
        /// would concatenate nulls.
        /// </summary>
        public cXMLRequest(delLog OnLog,
            int readAttemptMax, int readAttemptDelay, 
            int readAttemptMax100, int readAttemptDelay100)
        {
            ReadAttemptMax = readAttemptMax;
            ReadAttemptDelayInSeconds = readAttemptDelay;
            ReadHundredthSecondsAttemptMax = readAttemptMax100;
            ReadHundredthSecondsAttemptDelay = readAttemptDelay100;
            _Log = OnLog;
            Log("Request File Reading Configuration : max=" 
                + readAttemptMax.ToString() 
                + " delay=" 
                + readAttemptDelay.ToString()
                + " nl_max=" 
                + readAttemptMax100.ToString() 
                + " nl_delay=" 
                + readAttemptDelay100.ToString()
            );
            // This sets every request field to "" so the object is usable before any Load or
            // FromXML.
            Clear();
        }

        /// <summary>
        /// Parses xml straight away. FromXML calls Clear itself, so no separate Clear is needed
        /// here, and this constructor does not log the retry configuration.
        /// </summary>
        public cXMLRequest(string xml, 
            delLog OnLog,
            int readAttemptMax, int readAttemptDelay,
            int readAttemptMax100, int readAttemptDelay100
            )
        {
            ReadAttemptMax = readAttemptMax;
            ReadAttemptDelayInSeconds = readAttemptDelay;
            ReadHundredthSecondsAttemptMax = readAttemptMax100;
            ReadHundredthSecondsAttemptDelay = readAttemptDelay100;
            _Log = OnLog;
            this.FromXML(xml);
        }

        /// <summary>
        /// Forwards to _Log only when one was supplied, leaving its clear flag at its default.
        /// </summary>
        public void Log(string message)
        {
            if (_Log != null)
            {
                _Log(message);
            }
        }
        /// <summary>
        /// Resets only the request fields. XMLRequestFileName, last_load_exception and the retry
        /// settings are left as they are.
        /// </summary>
        public void Clear()
        {
            Log("Calling XMLRequest.Clear()");
            cardnumber = "";
            amount = "";
            expyear = "";
            expmonth = "";
            first_name = "";
            last_name = "";
            paymenttype = "";
            transtype = "";
            address = "";
            city = "";
            state = "";
            zip = "";
            country = "";
            phone = "";
            email = "";
            authcode = "";
            client_transref = "";
            cardpresent = "";
            allow_duplicates = "";
            allow_partial = "";
            businesscard = "";
            salestax = "";
            salestaxtype = "";
            surcharge = "";
            surchargeamount = "";
            po = "";
            shippingzip = "";
            gateid = "";
            printcopies = "";
            print_popup = "";
            siteid = "";
            blind_credit = "";
            chargetype = "";
            checkindate = "";
            checkintime = "";
            checkoutdate = "";
            checkouttime = "";
            folionumber = "";
            roomamount = "";
            roomrate = "";
            roomtax = "";
            roomratetax = "";
            roomnumber = "";
            noshow = "";
            days = "";
            extraChargeRestaurant = "";
            extraChargeGiftShop = "";
            extraChargeMiniBar = "";
            extraChargeTelephone = "";
            extraChargeLaundry = "";
            extraChargeOther = "";
            prestigiousindicator = "";
            customercode = "";
            nonroomcharge = "";
            emv_enabled = "";
            contactless_mode = "";
            offer_cashback = "";
            pin_debit = "";
            confirm_totals = "";
            signature = "";
            autosubmit = "";
            requireEncryption = "";
            quickchip = "";
            productid = "";
        }

        //gets all the request request fields, hotel fields, standard + extended + surcharge fields.
        public void FromXML(string xml)
        {
            Log("Calling XMLRequest.FromXML()");
            // Every field is reassigned from its own tag below, so nothing from an earlier request
            // survives a second FromXML call.
            Clear();
            cardnumber = cUtilities.XMLExtract(xml, "cardnumber");
            // Every hyphen is removed, not only a leading one. For example "-12.50" becomes
            // "12.50", so the stored amount carries no sign.
            amount = cUtilities.XMLExtract(xml, "amount").Replace("-", ""); //Strip out any "-"
            expyear = cUtilities.XMLExtract(xml, "expyear");
            expmonth = cUtilities.XMLExtract(xml, "expmonth");
            first_name = cUtilities.XMLExtract(xml, "first_name");
            last_name = cUtilities.XMLExtract(xml, "last_name");
            paymenttype = cUtilities.XMLExtract(xml, "paymenttype");
            transtype = cUtilities.XMLExtract(xml, "transtype");
            address = cUtilities.XMLExtract(xml, "address");
            city = cUtilities.XMLExtract(xml, "city");
            state = cUtilities.XMLExtract(xml, "state");
            zip = cUtilities.XMLExtract(xml, "zip");
            country = cUtilities.XMLExtract(xml, "country");
            phone = cUtilities.XMLExtract(xml, "phone");
            email = cUtilities.XMLExtract(xml, "email");
            authcode = cUtilities.XMLExtract(xml, "authcode");
            client_transref = cUtilities.XMLExtract(xml, "client_transref");
            cardpresent = cUtilities.XMLExtract(xml, "cardpresent");
            allow_duplicates = cUtilities.XMLExtract(xml, "allow_duplicates");
            allow_partial = cUtilities.XMLExtract(xml, "allow_partial");
            businesscard = cUtilities.XMLExtract(xml, "businesscard");
            salestax = cUtilities.XMLExtract(xml, "salestax");
            salestaxtype = cUtilities.XMLExtract(xml, "salestaxtype");
            surcharge = cUtilities.XMLExtract(xml, "surcharge");
            surchargeamount = cUtilities.XMLExtract(xml, "surchargeamount");
            po = cUtilities.XMLExtract(xml, "po");
            shippingzip = cUtilities.XMLExtract(xml, "shippingzip");
            gateid = cUtilities.XMLExtract(xml, "gateid");
            int n = 0;
            // Only text that Int32.TryParse accepts survives. For example "12" stays "12", while
            // "A1", a blank value, or "3000000000" (too large for Int32) becomes "". The parsed
            // number n itself is not used.
            if (!Int32.TryParse(gateid, out n)) gateid = "";  //2019-03-29 It has to be an integer or they will be empty string
            //print_copies
            printcopies = cUtilities.XMLExtract(xml, "print_copies");
            // The print_copies tag wins. The printcopies tag is read only when print_copies is
            // empty or whitespace, and ToXML always writes the value back as print_copies.
            if (String.IsNullOrWhiteSpace(printcopies))
            {
                printcopies = cUtilities.XMLExtract(xml, "printcopies"); //test variant
            }
            //2019-03-29, suppress popup window
            print_popup = cUtilities.XMLExtract(xml, "print_popup");
            siteid = cUtilities.XMLExtract(xml, "siteid");
            //2019-03-29 , Blind Credit
            blind_credit = cUtilities.XMLExtract(xml, "blind_credit");
            chargetype = cUtilities.XMLExtract(xml, "chargetype");
            checkindate = cUtilities.XMLExtract(xml, "checkindate");
            checkintime = cUtilities.XMLExtract(xml, "checkintime");
            checkoutdate = cUtilities.XMLExtract(xml, "checkoutdate");
            checkouttime = cUtilities.XMLExtract(xml, "checkouttime");
            folionumber = cUtilities.XMLExtract(xml, "folionumber");
            roomamount = cUtilities.XMLExtract(xml, "roomamount");
            roomrate = cUtilities.XMLExtract(xml, "roomrate");
            roomtax = cUtilities.XMLExtract(xml, "roomtax");
            roomratetax = cUtilities.XMLExtract(xml, "roomratetax");
            roomnumber = cUtilities.XMLExtract(xml, "roomnumber");
            noshow = cUtilities.XMLExtract(xml, "noshow");
            days = cUtilities.XMLExtract(xml, "days");
            // productid is read here among the hotel fields, but ToXML writes it at the top level,
            // not inside the hotel element.
            productid = cUtilities.XMLExtract(xml, "productid");
            extraChargeRestaurant = cUtilities.XMLExtract(xml, "extraChargeRestaurant");
            extraChargeGiftShop = cUtilities.XMLExtract(xml, "extraChargeGiftShop");
            extraChargeMiniBar = cUtilities.XMLExtract(xml, "extraChargeMiniBar");
            extraChargeTelephone = cUtilities.XMLExtract(xml, "extraChargeTelephone");
            extraChargeLaundry = cUtilities.XMLExtract(xml, "extraChargeLaundry");
            extraChargeOther = cUtilities.XMLExtract(xml, "extraChargeOther");
            prestigiousindicator = cUtilities.XMLExtract(xml, "prestigiousindicator");
            customercode = cUtilities.XMLExtract(xml, "customercode");
            nonroomcharge = cUtilities.XMLExtract(xml, "nonroomcharge");
            //2019-03-05 Features
            emv_enabled = cUtilities.XMLExtract(xml, "cfg_emvEnabled");
            contactless_mode = cUtilities.XMLExtract(xml, "cfg_contactlessMode"); //hard "Yes", "No", or "EMV"
            // The comparison ignores case. "No" becomes "", and "YES" becomes "EMV"; any other
            // value, such as "EMV", is kept exactly as read.
            if (contactless_mode.ToLower() == "no") contactless_mode = "";
            else if (contactless_mode.ToLower() == "yes") contactless_mode = "EMV";
            offer_cashback = cUtilities.XMLExtract(xml, "cfg_cashback");
            pin_debit = cUtilities.XMLExtract(xml, "cfg_PINdebit");
            // The fallback tag name ends in a colon and is tried only when cfg_PINdebit gave
            // exactly "". A whitespace-only value does not trigger it.
            if (pin_debit == "") pin_debit = cUtilities.XMLExtract(xml, "cfg_PINdebit:");   //Colon version bug in early VFP9
            confirm_totals = cUtilities.XMLExtract(xml, "cfg_totals");
            signature = cUtilities.XMLExtract(xml, "cfg_signature");
            autosubmit = cUtilities.XMLExtract(xml, "autosubmit");
            // Whenever the autosubmit value is not read as true by safe_str_to_bool, it is
            // replaced by the auto_submit tag's value, even if that is empty. An explicit
            // false-like autosubmit is therefore overwritten by whatever auto_submit holds.
            if (!cUtilities.safe_str_to_bool(autosubmit))
            {
                autosubmit = cUtilities.XMLExtract(xml, "auto_submit"); //test variant
            }
            //2019-08-27
            requireEncryption = cUtilities.XMLExtract(xml, "cfg_requireEncryption");
            quickchip = cUtilities.XMLExtract(xml, "cfg_quickchip");
        }

        //Outputs the XML for the Request, when writing XML not need for encoding values
        //because we are writing normal text.
        public string ToXML(bool encode = true)
        {
            // Builds the XMLVPOS document: each field becomes one element on its own line,
            // preceded by "\r\n". The hotel-specific fields are wrapped in a nested hotel element
            // placed after the cfg_ settings.
            Log("Calling XMLRequest.ToXML()");
            // Every leaf element is built with false as its last argument; encode reaches only the
            // hotel wrapper and the XMLVPOS root. Top-level fields pass 1 and hotel fields pass 2
            // as their third argument.
            return cUtilities.xml("XMLVPOS",
                    "\r\n" + cUtilities.xml("cardnumber", cardnumber, 1, 0, false) +
                "\r\n" + cUtilities.xml("amount", amount, 1, 0, false) +
                "\r\n" + cUtilities.xml("expyear", expyear, 1, 0, false) +
                "\r\n" + cUtilities.xml("expmonth", expmonth, 1, 0, false) +
                "\r\n" + cUtilities.xml("first_name", first_name, 1, 0, false) +
                "\r\n" + cUtilities.xml("last_name", last_name, 1, 0, false) +
                "\r\n" + cUtilities.xml("paymenttype", paymenttype, 1, 0, false) +
                "\r\n" + cUtilities.xml("transtype", transtype, 1, 0, false) +
                "\r\n" + cUtilities.xml("address", address, 1, 0, false) +
                "\r\n" + cUtilities.xml("city", city, 1, 0, false) +
                "\r\n" + cUtilities.xml("state", state, 1, 0, false) +
                "\r\n" + cUtilities.xml("zip", zip, 1, 0, false) +
                "\r\n" + cUtilities.xml("country", country, 1, 0, false) +
                "\r\n" + cUtilities.xml("phone", phone, 1, 0, false) +
                "\r\n" + cUtilities.xml("email", email, 1, 0, false) +
                "\r\n" + cUtilities.xml("authcode", authcode, 1, 0, false) +
                "\r\n" + cUtilities.xml("client_transref", client_transref, 1, 0, false) +
                "\r\n" + cUtilities.xml("cardpresent", cardpresent, 1, 0, false) +
                "\r\n" + cUtilities.xml("allow_duplicates", allow_duplicates, 1, 0, false) +
                "\r\n" + cUtilities.xml("allow_partial", allow_partial, 1, 0, false) +
                "\r\n" + cUtilities.xml("businesscard", businesscard, 1, 0, false) +
                "\r\n" + cUtilities.xml("salestax", salestax, 1, 0, false) +
                "\r\n" + cUtilities.xml("salestaxtype", salestaxtype, 1, 0, false) +
                "\r\n" + cUtilities.xml("surcharge", surcharge, 1, 0, false) +
                "\r\n" + cUtilities.xml("surchargeamount", surchargeamount, 1, 0, false) +
                "\r\n" + cUtilities.xml("po", po, 1, 0, false) +
                "\r\n" + cUtilities.xml("shippingzip", shippingzip, 1, 0, false) +
                "\r\n" + cUtilities.xml("gateid", gateid, 1, 0, false) +
                "\r\n" + cUtilities.xml("print_copies", printcopies, 1, 0, false) +
                "\r\n" + cUtilities.xml("print_popup", print_popup, 1, 0, false) +
                "\r\n" + cUtilities.xml("siteid", siteid, 1, 0, false) +
                "\r\n" + cUtilities.xml("blind_credit", blind_credit, 1, 0, false) +
                "\r\n" + cUtilities.xml("autosubmit", autosubmit, 1, 0, false) +
                "\r\n" + cUtilities.xml("productid", productid, 1, 0, false) +
                //2019-03-05 Features
                "\r\n" + cUtilities.xml("cfg_emvEnabled", emv_enabled, 1, 0, false) +
                "\r\n" + cUtilities.xml("cfg_contactlessMode", contactless_mode, 1, 0, false) +
                "\r\n" + cUtilities.xml("cfg_cashback", offer_cashback, 1, 0, false) +
                "\r\n" + cUtilities.xml("cfg_PINdebit", pin_debit, 1, 0, false) +
                "\r\n" + cUtilities.xml("cfg_totals", confirm_totals, 1, 0, false) +
                "\r\n" + cUtilities.xml("cfg_signature", signature, 1, 0, false) +
                "\r\n" + cUtilities.xml("cfg_requireEncryption", requireEncryption, 1, 0, false) +
                "\r\n" + cUtilities.xml("cfg_quickchip", quickchip, 1, 0, false) +
                "\r\n" + cUtilities.xml("hotel",
                "\r\n" + cUtilities.xml("chargetype", chargetype, 2, 0, false) +
                    "\r\n" + cUtilities.xml("checkindate", checkindate, 2, 0, false) +
                    "\r\n" + cUtilities.xml("checkintime", checkintime, 2, 0, false) +
                    "\r\n" + cUtilities.xml("checkoutdate", checkoutdate, 2, 0, false) +
                    "\r\n" + cUtilities.xml("checkouttime", checkouttime, 2, 0, false) +
                    "\r\n" + cUtilities.xml("folionumber", folionumber, 2, 0, false) +
                    "\r\n" + cUtilities.xml("roomamount", roomamount, 2, 0, false) +
                    "\r\n" + cUtilities.xml("roomrate", roomrate, 2, 0, false) +
                    "\r\n" + cUtilities.xml("roomtax", roomtax, 2, 0, false) +
                    "\r\n" + cUtilities.xml("roomratetax", roomratetax, 2, 0, false) +
                    "\r\n" + cUtilities.xml("roomnumber", roomnumber, 2, 0, false) +
                    "\r\n" + cUtilities.xml("noshow", noshow, 2, 0, false) +
                    "\r\n" + cUtilities.xml("days", days, 2, 0, false) +
                    "\r\n" + cUtilities.xml("extraChargeRestaurant", extraChargeRestaurant, 2, 0, false) +
                    "\r\n" + cUtilities.xml("extraChargeGiftShop", extraChargeGiftShop, 2, 0, false) +
                    "\r\n" + cUtilities.xml("extraChargeMiniBar", extraChargeMiniBar, 2, 0, false) +
                    "\r\n" + cUtilities.xml("extraChargeTelephone", extraChargeTelephone, 2, 0, false) +
                    "\r\n" + cUtilities.xml("extraChargeLaundry", extraChargeLaundry, 2, 0, false) +
                    "\r\n" + cUtilities.xml("extraChargeOther", extraChargeOther, 2, 0, false) +
                    "\r\n" + cUtilities.xml("prestigiousindicator", prestigiousindicator, 2, 0, false) +
                    "\r\n" + cUtilities.xml("customercode", customercode, 2, 0, false) +
                    "\r\n" + cUtilities.xml("nonroomcharge", nonroomcharge, 2, 0, false) +
                    "\r\n"
                , 1, 0, encode), 0, 0, encode);
        }

        public string Description()

        {
            // One-line summary for logs. For example, file r1.req, paymenttype CREDIT, transtype
            // SALE, amount 10.00, gateid 3 and client_transref A7 give "XMLRequest (r1.req,
            // CREDIT, SALE, 10.00, 3, A7)".
            return "XMLRequest (" + this.XMLRequestFileName + ", " + paymenttype + ", " + transtype + ", " + amount + ", " + gateid + ", " + client_transref + ")";
        }

        /// <summary>
        /// Loads a file and parses the information.
        /// Returns "" if no error, otherwise a reason
        /// </summary>
        public string Load(string filename)
        {
            // The return value is "" for success; any other text is the failure reason.
            string error_reason = "";
            this.XMLRequestFileName = filename;
            Log("Calling XMLRequest.Load(" + filename + ")");
            // Clearing before reading means a failed load leaves blank fields, not the previous
            // request's values.
            Clear();
            string filecontent = "";
            int cnt = 0;
            bool success = false;

            try
            {
                // A missing file skips both read loops. filecontent stays "", so the result is
                // "Xml Contents Are Blank ()".
                if (System.IO.File.Exists(filename))
                {
                    Log("File Exists");
                    // The do-while makes at least one attempt even if ReadAttemptMax is 0 or less.
                    // With max 3 and delay 2, three failures mean three reads and 6 s of sleep,
                    // since it also sleeps after the last failure.
                    do
                    {
                        Log("REQ Read Attempt #" + (cnt + 1).ToString());
                        try
                        {
                            filecontent = System.IO.File.ReadAllText(filename);
                            Log("Read complete without Exception");
                            success = true;
                            this.last_load_exception = "";
                            // A successful read wipes the error text left by earlier failed
                            // attempts.
                            error_reason = "";
                        }
                        catch (Exception ex)
                        {
                            filecontent = "";
                            error_reason = ex.Message + " (1)";
                            last_load_exception = "Exception During XmlRequest Load : " + ex.Message;
                            Log(last_load_exception);
                            // cnt counts failures only, and it is what the loop condition compares
                            // with ReadAttemptMax.
                            cnt += 1;
                            
                            // A delay of 0 or less retries immediately without sleeping.
                            if (this.ReadAttemptDelayInSeconds > 0)
                            {
                                Log("Sleeping for " + ReadAttemptDelayInSeconds.ToString() + " seconds before next attempt");
                                System.Threading.Thread.Sleep(this.ReadAttemptDelayInSeconds * 1000);
                            }
                        }
                    }
                    while (!success && cnt < this.ReadAttemptMax); //spec'ed repetitions
                    
                    //last ditch effort to read the file (2019-09-25)
                    if (!success)
                    {
                        // This second loop runs only after every normal read failed. It restarts
                        // cnt at 0 and allows up to ReadHundredthSecondsAttemptMax lock-bypass
                        // reads, with at least one attempt.
                        Log("No-Lock Req Read Failed " + cnt.ToString() + " Times.  Attempting To Bypass Other Process's File Lock");
                        cnt = 0;
                        do
                        {
                            Log("REQ Read Attempt #" + (cnt + 1).ToString());
                            try
                            {
                                filecontent = cUtilities.ReadLockedFileAllText(filename);
                                Log("No-Lock Read complete without Exception");
                                success = true;
                                this.last_load_exception = "";
                                error_reason = "";
                            }
                            catch (Exception ex)
                            {
                                filecontent = "";
                                error_reason = ex.Message + " (1b)";
                                last_load_exception = "Exception During Req Load (NoLock) : " + ex.Message;
                                Log(last_load_exception);
                                cnt += 1;
                                if (this.ReadHundredthSecondsAttemptDelay > 0)
                                {
                                    Log("Sleeping for " + 
                                        ReadAttemptDelayInSeconds.ToString() + " seconds before next attempt");
                                    // With the default 50, this sleeps 500 ms.
                                    System.Threading.Thread.Sleep(this.ReadHundredthSecondsAttemptDelay * 10);
                                }
                            }
                        }
                        while(!success && cnt < this.ReadHundredthSecondsAttemptMax); //spec'ed repetitions
                    }

                    // After both loops fail, the last exception text gains this suffix. For
                    // example, "Access denied (1b)" becomes "Access denied (1b) File cannot be
                    // read".
                    if (!success)
                    {
                        error_reason += " File cannot be read";
                    }
                }
                // Failure leaves filecontent as "", so the reason is wrapped again, as in "Xml
                // Contents Are Blank (Access denied (1b) File cannot be read)". A file that exists
                // but is empty reads without error, yet still returns this blank message.
                if (filecontent.Length > 0)
                {
                    // Any exception thrown while parsing falls to the outer catch below.
                    this.FromXML(filecontent);
                }
                else
                {
                    error_reason = "Xml Contents Are Blank (" + error_reason + ")";
                }
            }
            catch (Exception ex0)
            {
                // This replaces whatever reason was built so far with the outer exception's
                // message and the " (2)" suffix.
                error_reason = ex0.Message + " (2)";
                last_load_exception = "Exception During Request.Load(x) : " + ex0.Message;
            }
            // Whitespace-only reasons count as success in this log line, although the method still
            // returns them unchanged.
            Log("XMLRequest.Load() returning " +
                (String.IsNullOrWhiteSpace(error_reason) ?
                "True" :
                "False : " + error_reason ));
            return error_reason;
        }

        //XMLRequest a.k.a. VPOS saver (to help out the terminal folks)
        public void Save(string filename)
        {
            // Writes the ToXML(encode: false) text with File.WriteAllText, which replaces any
            // existing file. Exceptions are not caught here and reach the caller.
            Log("XMLRequest.Save() called.");
            Log("Writing XML Contents to " + filename);
            // With encode false, the hotel wrapper and the XMLVPOS root are built unencoded as
            // well, so the file holds the field values as plain text.
            string tosave = this.ToXML(encode: false);
            System.IO.File.WriteAllText(filename, tosave);
            Log("XML Contents Written");
        }

    }
}
