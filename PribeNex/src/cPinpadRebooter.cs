/*
 * Decides whether a pinpad reboot should run now and, if it should, sends it and waits for the
 * device to come back. RebootPinpadIfNeeded works through a chain of early exits: no pinpad,
 * reboot type disabled, file-processing timing, a transaction in progress, outside the scheduled
 * window, or interval not yet elapsed. It then calls RebootPinpad, which goes through the POSVPN
 * service or the local hardware object depending on the connection setting. A countdown dialog
 * takes the UpdateDisplay, UpdateDisplayResults and PerformTest delegates. State is shared through
 * cConfiguration.LastPinpadReboot and the cGlobal hardware, hardwareConnected, DeviceMake and
 * DeviceModel members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using TaldeTo;
using NorlaZa;
using LanbeNix;
namespace PribeNex
{
    public static class cPinpadRebooter
    {
        /// <summary>
        /// Floors for the countdown delay handed to the dialog after a successful reboot request.
        /// RebootPinpadIfNeeded raises the configured delay to the floor for the device make and
        /// model.
        /// </summary>
        public const int verifone_minimum = 120;
        public const int ingenico_250_minimum = 60;
        public const int ingenico_320_minimum = 45;
        public const int ingenico_350_minimum = 60;
        public const int ingenico_480_minimum = 60;
        public const int default_minimum = 60;
        /// <summary>
        /// The aftertrx and isFileProcessing flags only matter for a startup reboot. During file
        /// processing it goes ahead only on the after-transaction call with a rule other than NONE.
        /// Outside file processing it goes ahead only on the before-transaction call. A scheduled
        /// reboot ignores both flags.
        /// </summary>
        public static void RebootPinpadIfNeeded(PinpadRebootType pinpadreboottype, cGlobal global, bool aftertrx=false, bool isFileProcessing=false)
        {
            // if no pinpad is defined, forget rebooting it!
            if (cConfiguration.pinpad_type.ToUpper() == "NONE" || cConfiguration.pinpad_device.ToUpper() == "NONE" || cConfiguration.pinpad_connection.ToUpper() == "NONE")
            {
                // Any one of type, device or connection equal to NONE, in any letter case, is
                // enough to skip the reboot.
                cUtilities.Log("Exiting from RebootPinpadIfNeeded because there is no pinpad defined.");
                return;
            }

            // if we don't want to reboot on startup, we obviously don't have to reboot during startup
            if (!cConfiguration.PinpadStartupReboot && pinpadreboottype == PinpadRebootType.startup)
            {
                cUtilities.Log("Exiting from RebootPinpadIfNeeded because PinpadStartupReboot is false");
                return;
            }

            // if we don't want to reboot on schedule, we obviously don't have to reboot during scheduled processing
            if (!cConfiguration.PinpadScheduledReboot && pinpadreboottype == PinpadRebootType.scheduled)
            {
                cUtilities.Log("Exiting from RebootPinpadIfNeeded because PinpadScheduledReboot is false");
                return;
            }

            // if this is a startup, we must check to see if we are rebooting during fileprocessing
            if (pinpadreboottype == PinpadRebootType.startup && isFileProcessing)
            {
                // if rebooting during fileprocessing is "NONE"
                // or 
                // if rebooting during fileprocessing is "Before Transaction"
                // or
                // if rebooting during fileprocessing is "After Transaction" 
                //       and we just got here before fileprocessing
                // we should leave
                if (cConfiguration.PinpadStartupRebootFileProcessingRule == "NONE" || !aftertrx)
                {
                    // Reached during file processing on the before-transaction call, or on the
                    // after-transaction call when the rule is NONE; the log text records which
                    // call it was.
                    cUtilities.Log("Exiting from RebootPinpadIfNeeded because Fileprocessing " + (aftertrx ? "after Transaction" : "before Transaction"));
                    return;
                }
            }

            // A startup reboot outside file processing is handled on the before-transaction call
            // only, so the matching after-transaction call leaves here.
            if (pinpadreboottype == PinpadRebootType.startup && !isFileProcessing && aftertrx)
            {
                // if this is not a startup, or this is not fileprocessing
                // and 
                // if we just got here AFTER fileprocessing
                // we should leave
                cUtilities.Log("Exiting from RebootPinpadIfNeeded because not Fileprocessing " + (aftertrx ? "after transaction" : "before Transaction"));
                return;
            }

            // if we are in the middle of a POS transaction, we can't perform maintenance here
            if (global.Transaction_In_Process)
            {
                cUtilities.Log("Exiting from RebootPinpadIfNeeded because a POS Transaction is in process.");
                return;
            }

            // it is important to tell whether this is a "scheduled" or a "startup" reboot
            if (pinpadreboottype == PinpadRebootType.scheduled)
            {
                // The second argument, 0, is the fallback passed to safe_str_to_int for the hour
                // and minute settings.
                int initialstarthr  = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootHour, 0);
                int initialstartmin = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootMinute, 0);
                // This turns a 12-hour setting into 24-hour form. For example, 3 PM gives 15. 12
                // PM stays 12, and 12 AM becomes 0 (midnight).
                if (cConfiguration.PinpadScheduledRebootAMPM.ToUpper() == "PM" && initialstarthr < 12) initialstarthr += 12;
                else if (cConfiguration.PinpadScheduledRebootAMPM.ToUpper() == "AM" && initialstarthr == 12) initialstarthr = 0;

                // With a 2:00 AM setting the reboot can go ahead only from 02:00:00 through
                // 02:05:00 today. A call at 02:06 returns at the else branch without logging
                // anything.
                try
                {
                    // create an initial datetime based on the time of the first scheduled reboot time
                    DateTime postdatedstartDateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, initialstarthr, initialstartmin, 0);

                    // if we are here after the initial scheduled maintenance time
                    // and we are no later than 5 minutes after the initial scheduled reboot time
                    // then we can reboot
                    // otherwise, we should leave.
                    if (DateTime.Compare(DateTime.Now, postdatedstartDateTime) >= 0 && DateTime.Compare(DateTime.Now, postdatedstartDateTime.AddMinutes(5)) <= 0)
                    {

                        // the scheduled reboot time is okay, so do nothing  but continue
                    }
                    else
                    {
                        // its either before the initial scheduled reboot time,
                        // or its too late to reboot
                        // so exit gracefully
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // The DateTime constructor throws for an hour above 23 or a minute above 59,
                    // for example a configured hour of 24. The error is logged and no reboot
                    // happens.
                    cUtilities.Log("Exception during evaluation of scheduled pinpad reboot : " + ex.Message);
                    return;
                }
            }

            // get settings to use for either scheduled or startup
            int rebootpollinginterval = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootPeriod, 0);
            // Startup settings are read first. The interval is the hours value plus the minutes
            // value, and the last two values are passed both to RebootPinpad and to the countdown
            // dialog.
            int rebootpollinginterval_minutes = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootPeriodMinute, 0);
            int rebootdelay = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootDelay, 0);
            bool rebooting_test_connection = cConfiguration.PinpadStartupRebootTest;
            int count_succesful_tests = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootTestCount, 0);
            int count_attempted_tests = cUtilities.safe_str_to_int(cConfiguration.PinpadStartupRebootTestDelay, 0);

            // Every one of the six values is overwritten from the scheduled settings, so no
            // startup value carries over into a scheduled reboot.
            if (pinpadreboottype == PinpadRebootType.scheduled)
            {
                // using scheduled reboot settings
                rebootpollinginterval = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootPeriod, 0);
                rebootpollinginterval_minutes = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootPeriodMinute, 0);
                rebootdelay = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootDelay, 0);
                rebooting_test_connection = cConfiguration.PinpadScheduledRebootTest;
                count_succesful_tests = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootTestCount, 0);
                count_attempted_tests = cUtilities.safe_str_to_int(cConfiguration.PinpadScheduledRebootTestDelay, 0);
            }
            else
            {
                // using startup reboot settings
                cUtilities.Log("Using Startup Reboot Settings");
            }


            // are we eligible to reboot?
            if (cConfiguration.LastPinpadReboot == DateTime.MinValue || DateTime.Compare(cConfiguration.LastPinpadReboot.AddHours(rebootpollinginterval).AddMinutes(rebootpollinginterval_minutes), DateTime.Now) <= 0)
            {
                // yes we are - reboot the pinpad

                // Important!  Always save the start time before loop.  If a user tells the pinpad to reschedule,
                // we will reset the last reboot to this time.
                DateTime    startofloop_lastpinpadreboot = cConfiguration.LastPinpadReboot;
                // Eligibility above is last reboot plus interval hours plus interval minutes at or
                // before now. For example, a last reboot at 01:00 with 24 and 30 becomes eligible
                // at 01:30 the next day; MinValue means eligible at once.
                bool        reschedule = false;

                // Each pass sends one reboot request and, on a failed request or failed reconnect,
                // asks the user. Picking the first option restores the pre-loop timestamp and runs
                // another pass straight away, unless the runtime has begun shutting down.
                do
                {
                    // Prior to beginning loop, the reschedule flag is cleared
                    // It will be set by user input in loop
                    reschedule = false;

                    // make sure we don't start constantly rebooting if there is a LastPinpadReboot issue!
                    cConfiguration.LastPinpadReboot = DateTime.Now;
                    // The timestamp is written before the request. A pass that fails and is
                    // answered with Continue still starts a fresh interval.
                    cUtilities.Log("Rebooting Pinpad");

                    // Result is true only when the device reply was SUCCESS. Description carries
                    // the reply or error text used in the log below.
                    rebootresult rebootres = cPinpadRebooter.RebootPinpad(
                        global, 
                        rebootdelay, 
                        rebooting_test_connection, 
                        count_succesful_tests, 
                        count_attempted_tests);

                    // check for reboot request being sent ok
                    if (rebootres.Result)
                    {
                        // make sure the delay is not too low for the device manufacturers expected reboot length
                        if (global.DeviceMake.ToUpper().Contains("VERIFONE"))
                        {
                            // DeviceMake was just refreshed by RebootPinpad, so the floor follows
                            // the device reached. For example, a configured 30 on a Verifone make
                            // becomes 120, while 150 is kept.
                            if (rebootdelay < verifone_minimum)
                                rebootdelay = verifone_minimum;
                        }
                        else if (global.DeviceMake.ToUpper().Contains("INGNAR"))
                        {
                            // Models are compared upper-cased. IPP320 is floored at
                            // ingenico_320_minimum, while every other model, listed or not, is
                            // floored at 60. So a configured 50 stays 50 on IPP320 but becomes 60
                            // on ISC250.
                            switch (global.DeviceModel.ToUpper())
                            {
                                case "IUP250":
                                    if (rebootdelay < 60)
                                        rebootdelay = 60;
                                    break;
                                case "IPP320":
                                    if (rebootdelay < ingenico_320_minimum)
                                        rebootdelay = ingenico_320_minimum;
                                    break;
                                case "IPP350":
                                    if (rebootdelay < 60)
                                        rebootdelay = 60;
                                    break;
                                case "ISC250":
                                    if (rebootdelay < 60)
                                        rebootdelay = 60;
                                    break;
                                case "ISC350":
                                    if (rebootdelay < 60)
                                        rebootdelay = 60;
                                    break;
                                case "ISC480":
                                    if (rebootdelay < 60)
                                        rebootdelay = 60;
                                    break;
                                default:
                                    if (rebootdelay < 60)
                                        rebootdelay = 60;
                                    break;
                            }
                        }
                        else
                        {
                            // Any make matching neither branch gets the same floor of 60.
                            if (rebootdelay < 60)
                                rebootdelay = 60;
                        }

                        cUtilities.Log("Reboot Request Succeeded.  Waiting for reboot to complete.");

                        // The dialog receives the delay, the test settings and the three
                        // delegates. UpdateDisplay, UpdateDisplayResults and PerformTest are
                        // private and referenced only here, so they run only through this dialog.
                        frmDialogCountdown f = new frmDialogCountdown(
                                global,
                                "Rebooting Pinpad",
                                rebootdelay,
                                rebooting_test_connection,
                                count_succesful_tests,
                                count_attempted_tests,
                                new dlgUpdateDisplay(UpdateDisplay),
                                new dlgUpdateDisplayResults(UpdateDisplayResults),
                                new dlgPerformTest(PerformTest));

                        // Only DialogResult.No is handled as a failed reconnect. Any other result
                        // ends the pass with the new LastPinpadReboot kept and reschedule still
                        // false.
                        if (f.ShowDialog() == DialogResult.No)
                        {
                            List<string> options = new List<string>();
                            options.Add("Reschedule Reboot");
                            options.Add("Continue");
                            // A result of 0 matches the first option, Reschedule Reboot. Restoring
                            // the pre-loop timestamp keeps the failed pass from counting as a
                            // reboot.
                            if (FlatDialog.Choice("Reconnect failed following Pinpad Reboot.", options, "Error") == 0)
                            {
                                reschedule = true;
                                cConfiguration.LastPinpadReboot = startofloop_lastpinpadreboot;
                            }
                        }

                    }
                    else
                    {
                        cUtilities.Log("Reboot Request Failed.  " + rebootres.Description + "Consulting with User.");

                        // These are the same two choices as after a failed reconnect. Here
                        // Continue keeps the timestamp set at the start of the pass, so the next
                        // attempt waits a full interval.
                        List<string> options = new List<string>();
                        options.Add("Reschedule Reboot");
                        options.Add("Continue");
                        if (FlatDialog.Choice("Pinpad Not Responding To Reboot Request.", options, "Error") == 0)
                        {
                            reschedule = true;
                            cConfiguration.LastPinpadReboot = startofloop_lastpinpadreboot;
                            cUtilities.Log("User chose to retry the reboot process");
                        }
                        else
                        {
                            cUtilities.Log("User chose to continue without reboot");
                        }
                    }
                }
                while (reschedule && !Environment.HasShutdownStarted);


                // Save is called once after the loop. The value logged is the time of the final
                // pass, or the pre-loop value when that pass was rescheduled and shutdown ended
                // the loop.
                cUtilities.Log("Saving Updated Last Pinpad Reboot Timestamp of " + cConfiguration.LastPinpadReboot.ToShortDateString() + " " + cConfiguration.LastPinpadReboot.ToShortTimeString());
                cUtilities.Save();
            }
            // When the interval has not yet elapsed, the method returns without logging or saving.
            return;
        }

        /// <summary>
        /// Builds the countdown text. For example, (5, true, 2) gives "Pinpad Connection Test#2
        /// Failed.  Time till next Test : (5)", and with testing false only the seconds are shown.
        /// </summary>
        private static string UpdateDisplay(int secondsremaining, bool testing, int testnumber)
        {
            if (testing)
                return "Pinpad Connection Test#" + testnumber.ToString() + " Failed.  Time till next Test : (" + secondsremaining.ToString() + ")";
            else
                return "Pinpad Reboot Requested.  Waiting for it to complete : (" + secondsremaining.ToString() + ")";

        }

        /// <summary>
        /// Builds a two-line result message, with the outcome on the first line and the given
        /// description on the second.
        /// </summary>
        private static string UpdateDisplayResults(bool success, string description)
        {
            if (success)
                return "Pinpad Rebooted Successfully" + Environment.NewLine + description;
            else
                return "Pinpad Reboot Failed" + Environment.NewLine + description;
        }


        /// <summary>
        /// Returns true only when the connect reply is "SUCCESS". Through POSVPN the pinpad
        /// definition is read as "vpnid|pinpadid", built from the saved VPN id and definition.
        /// </summary>
        private static bool PerformTest(cGlobal global)
        {


            // Both branches repeat RebootPinpad's connection setup but stop at a connect test, so
            // no reboot is sent from here.
            if (cConfiguration.pinpad_connection.ToUpper().Contains("POSVPN"))
            {
                cPOSVPNCredentials posvpncreds = global.GetPOSVPNCredentialsPlus(cConfiguration.posvpn_username, cConfiguration.posvpn_password);

                ElleLio posvpn = new ElleLio();
                posvpn.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;

                DeviceConnectRequest request = new DeviceConnectRequest();

                request.vpn_username = posvpncreds.Username;
                request.vpn_password = posvpncreds.Password;
                // Test is set when the transaction URL, lower-cased, contains either of the two
                // test gateway host names.
                posvpn.Test = (cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.gateway.example") || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.gateway.example"));
                posvpn.VPNURLOverride = cConfiguration.posvpn_url;

                // Only contents[0], the VPN id, goes into the request. DLLclass and port are
                // derived from pinpad_type through global, with 0 as the port fallback passed to
                // safe_str_to_int.
                string posVPNPinpadDefinition = cConfiguration.posvpn_vpnid + "|" + cConfiguration.posvpn_pinpaddefinition;

                if (posVPNPinpadDefinition.Contains("|"))
                {

                    string[] contents = posVPNPinpadDefinition.Split('|');

                    if (contents.Length > 1)
                    {

                        request.vpn_id = contents[0];
                        request.DLLclass = global.PinPadType2DLLClass(cConfiguration.pinpad_type);
                        request.port = cUtilities.safe_str_to_int(global.PinPadType2Port(cConfiguration.pinpad_type), 0);
 
                        DeviceConnectTestReply reply = posvpn.ConnectTest(request, 0);

                        // The reply's response is upper-cased before comparing, so any letter case
                        // of SUCCESS passes.
                        return (reply.response.ToUpper() == "SUCCESS");

                    }
                    else
                        return false;
 
                }
                else
                    return false;



            }
            else
            {

                // Any exception in the local branch, such as one from reading the reply, is
                // reported as a failed test.
                try
                {
                    global.PinpadDLLsActive = true;

                    // CreateNewHardwareClass closes any open hardware connection and connects
                    // again with the configured settings, so each test is a new connect.
                    DeviceConnectReply reply = cPinpadRebooter.CreateNewHardwareClass(global);


                    return (reply.response.ToUpper() == "SUCCESS");


                }
                catch (Exception)
                {
                    return false;
                }
            }


        }


        /// <summary>
        /// Sends one reboot request and wraps the outcome in a rebootresult. After a SUCCESS reply,
        /// hardwareConnected is cleared so the flag no longer claims a live link to the rebooting
        /// device.
        /// </summary>
        private static rebootresult RebootPinpad(cGlobal global, int delay, bool test, int testcount, int testdelay)
        {

            if (cConfiguration.pinpad_connection.ToUpper().Contains("POSVPN"))
            {
                cUtilities.Log("Using POSVPN for Pinpad Reboot");

                cPOSVPNCredentials posvpncreds = global.GetPOSVPNCredentialsPlus(cConfiguration.posvpn_username, cConfiguration.posvpn_password);

                ElleLio posvpn = new ElleLio();
                posvpn.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;

                DeviceConnectRequest request = new DeviceConnectRequest();

                request.vpn_username = posvpncreds.Username;
                request.vpn_password = posvpncreds.Password;
                posvpn.Test = (cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.gateway.example") || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.gateway.example"));
                posvpn.VPNURLOverride = cConfiguration.posvpn_url;

                // The VPN id and pinpad definition are joined with a bar and split again. As in
                // PerformTest, only element 0 is placed in the request.
                string posVPNPinpadDefinition = cConfiguration.posvpn_vpnid + "|" + cConfiguration.posvpn_pinpaddefinition;

                if (posVPNPinpadDefinition.Contains("|"))
                {

                    string[] contents = posVPNPinpadDefinition.Split('|');

                    if (contents.Length > 1)
                    {

                        request.vpn_id = contents[0];
                        request.DLLclass = global.PinPadType2DLLClass(cConfiguration.pinpad_type);
                        request.port = cUtilities.safe_str_to_int(global.PinPadType2Port(cConfiguration.pinpad_type), 0);
        
                        DeviceConnectReply reply = posvpn.Reboot(request, 0);

                        // on successful connection, create the new class for use in file processor        
                        if (reply.response.ToUpper() == "SUCCESS")
                        {
                            // In the POSVPN branch make and model are updated only on SUCCESS. A
                            // failed reply leaves the previous values, which the delay floors in
                            // the caller then use.
                            if (global.hardwareConnected)
                            {
                                cUtilities.Log("Clearing hardwareConnected Flag");
                                global.hardwareConnected = false;
                            }
                            global.DeviceMake = reply.deviceMake;
                            global.DeviceModel = reply.deviceModel;
                        }

                        // The reply text and response code are joined with " : " for both the log
                        // and the result.
                        string description = reply.description + " : " + reply.response;

                        cUtilities.Log("Reboot Request Returned " + description);

                        return new rebootresult(reply.response.ToUpper() == "SUCCESS", description);
                    }
                    else
                    {
                        string description = "Error : Selected Pinpad Device is Undefined";
                        cUtilities.Log(description);

                        return new rebootresult(false, description);
                    }

                }
                else
                {
                    string description = "Error : Selected Pinpad Device is Invalid";
                    cUtilities.Log(description);

                    return new rebootresult(false, description);
                }

            }
            else 
            {
                cUtilities.Log("Using Hardware class for Pinpad Reboot");

                try
                {
                    // The hardware object must be freshly connected before Reboot can be sent. A
                    // non-SUCCESS connect returns at once without trying the reboot.
                    global.PinpadDLLsActive = true;

                    DeviceConnectReply connectreply = cPinpadRebooter.CreateNewHardwareClass(global);

                    if (connectreply.response.ToUpper() != "SUCCESS")
                    {
                        string description = "Error : " + connectreply.description + " : Pinpad Failed To Connection";
                        cUtilities.Log(description);

                        return new rebootresult(false, description);
                    }
                    else
                    {
                        // Here make and model come from the connect reply, before the reboot, so
                        // they are set even when the reboot request itself fails.
                        global.DeviceMake = connectreply.deviceMake;
                        global.DeviceModel = connectreply.deviceModel;

                        DeviceRebootReply reply = global.hardware.Reboot();

                        // on successful reboot, disconnect
                        if (reply.response.ToUpper() == "SUCCESS" && global.hardwareConnected)
                        {
                            cUtilities.Log("Clearing hardwareConnected Flag");
                            global.hardwareConnected = false;
                        }

                        string description = reply.description + " : " + reply.response;
                        cUtilities.Log("Reboot Request Returned " + description);

                        return new rebootresult(reply.response.ToUpper() == "SUCCESS", description);
                    }



                }
                catch (Exception ex)
                {
                    // Any exception from connecting or rebooting becomes a failed result carrying
                    // the exception message.
                    string description = "Exception During Reboot : " + ex.Message;
                    cUtilities.Log(description);
                    return new rebootresult(false, description);
                }
            }
        }

        /// <summary>
        /// Builds a connect request from the pinpad_connection setting and connects
        /// global.hardware. hardwareConnected is left matching whether that connect returned
        /// SUCCESS.
        /// </summary>
        private static DeviceConnectReply CreateNewHardwareClass(cGlobal global)
        {
            DeviceConnectRequest request = new DeviceConnectRequest();
            DeviceConnectReply reply = new DeviceConnectReply();

            try
            {
                // Set first so a reply that never reaches Connect still has a response the callers
                // can compare.
                reply.response = "UNKNOWN";

                global.disconnect_emv_device(false, true, false);

                request.configfile = cConfiguration.emv_device_ini_filename;

                // ini_connection_type = let ini file choose connect type
                switch (cConfiguration.pinpad_connection.ToUpper())
                {
                    // Blank strings and -1 leave every connection detail to the ini file named in
                    // configfile, with autodetect on.
                    case "INI":
                        request.connectiontype = "";
                        request.commport = "";
                        request.baudrate = -1;
                        request.databits = -1;
                        request.stopbits = -1;
                        request.parity = "";
                        request.ip = "";
                        request.port = -1;
                        request.autodetect = "Y";
                        request.productid = "";
                        request.vendorid = "";
                        break;
                    case "SERIAL":
                        request.connectiontype = cConfiguration.pinpad_connection.ToUpper();
                        request.commport = cConfiguration.emv_device_comport;
                        // Baud rate falls back to 115200 through safe_str_to_int, while data bits,
                        // stop bits and parity are taken from configuration as they are.
                        request.baudrate = cUtilities.safe_str_to_int(cConfiguration.pinpad_baud, 115200);
                        request.databits = cConfiguration.pinpad_databits;
                        request.stopbits = cConfiguration.pinpad_stopbits;
                        request.parity = cConfiguration.pinpad_parity.ToString();
                        request.ip = "";
                        request.port = -1;
                        request.autodetect = "Y";
                        request.productid = "";
                        request.vendorid = "";
                        break;
                    case "USB":
                        request.connectiontype = cConfiguration.pinpad_connection.ToUpper();
                        request.commport = "";
                        request.baudrate = -1;
                        request.databits = -1;
                        request.stopbits = -1;
                        request.parity = "";
                        request.ip = "";
                        request.port = -1;
                        // USB is the only case where autodetect follows a setting and product and
                        // vendor ids are filled in.
                        request.autodetect = cConfiguration.usb_autodetect ? "Y" : "N";
                        request.productid = cConfiguration.usb_productid;
                        request.vendorid = cConfiguration.usb_vendorid;
                        break;
                    case "TCPIP":
                        request.connectiontype = cConfiguration.pinpad_connection.ToUpper();
                        request.commport = "";
                        request.baudrate = -1;
                        request.databits = -1;
                        request.stopbits = -1;
                        request.parity = "";
                        request.ip = cConfiguration.pinpad_ipaddress;
                        // The IP port falls back to -1, the same value the other cases use for
                        // port.
                        request.port = cUtilities.safe_str_to_int(cConfiguration.pinpad_ipport, -1);
                        request.autodetect = "Y";
                        request.productid = "";
                        request.vendorid = "";
                        break;
                    // Any other connection value leaves these fields as the new request had them,
                    // with only configfile filled in.
                    default:
                        break;
                }

                // An open hardware connection is closed before connecting again, and the flag is
                // cleared in case Connect throws.
                if (global.hardwareConnected)
                {
                    global.hardware.Disconnect();
                    global.hardwareConnected = false;
                }

                reply = global.hardware.Connect(request);
                global.hardwareConnected = (reply.response.ToUpper() == "SUCCESS");


            }
            catch (Exception)
            {
                // Any exception sets response to ERROR on whichever reply object was current when
                // the throw happened.
                reply.response = "ERROR";
            }

            return reply;
        }



    }

    /// <summary>
    /// Result and description pair returned by RebootPinpad. Result is true only for a SUCCESS
    /// reply, and Description is the text RebootPinpadIfNeeded logs on failure.
    /// </summary>
    public class rebootresult
    {
        public bool Result;
        public string Description;
        public rebootresult(bool result, string description)
        {
            Result = result;
            Description = description;
        }
    }
}
