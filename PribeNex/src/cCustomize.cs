/*
 * Sets up the program's identity and its form registry on the shared cGlobal object it is given.
 * The constructor stores the name, version and description, then registers each form type under an
 * upper-cased key. It then refreshes the main window title and names the login form as the first
 * form to show. A private handler disconnects the EMV device before exiting the application.
 */
using System;
using System.Windows.Forms;

namespace PribeNex
{
	public class cCustomize
	{
		private cGlobal Global;

		public cCustomize (cGlobal global)
		{
			Global = global;
			Global.ProgramName = "TaldeTo for PC";
			// Takes the text between the first '=' and the next ',' of the assembly full name,
			// which is its Version field; a full name without '=' would throw here.
			string modVer = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split("=".ToCharArray())[1].Split(",".ToCharArray())[0];
			Global.ProgramVersion = "Version "+modVer;
			Global.ProgramDescription = "This program is a complete credit card management system for your Merchant Account on the TaldeTo Payment Gateway.";

			// Generic forms
			// Keys are upper-cased, so lookups must upper-case the name too; adding the same key
			// twice throws.
			Global.Available_Forms.Add("frmLogin".ToUpper(),typeof(frmLogin));
			Global.Available_Forms.Add("frmRecentTrx".ToUpper(),typeof(frmRecentTrx));

			// forms specific to program being customized
			Global.Available_Forms.Add("frmPointOfSale".ToUpper(),typeof(frmPointOfSale));
			Global.Available_Forms.Add("frmReceipt".ToUpper(),typeof(frmReceipt));
			// The key and the registered type differ here, so a request for this key opens that
			// type.
			Global.Available_Forms.Add("frmSetupGeneral".ToUpper(),typeof(frmDepricatedSetup));
			Global.Available_Forms.Add("frmSetupTransaction".ToUpper(),typeof(frmSetupTransaction));
			Global.Available_Forms.Add("frmSetupReaders".ToUpper(),typeof(frmSetupReaders));
			Global.Available_Forms.Add("frmSetupPinpad".ToUpper(),typeof(frmSetupPinpad2));
            Global.Available_Forms.Add("frmSetupPOSVPN".ToUpper(),typeof(frmSetupPOSVPN));
			Global.Available_Forms.Add("frmSetupFileProc".ToUpper(),typeof(frmSetupFileProc));
			Global.Available_Forms.Add("frmSecurity".ToUpper(),typeof(frmSecurity));
			Global.Available_Forms.Add("frmRecurTrans".ToUpper(), typeof(frmRecurTrans));


            // pinpad reboot
            Global.Available_Forms.Add("frmSetupPinpadReboot".ToUpper(), typeof(frmSetupPinpadReboot));

            // dev
            Global.Available_Forms.Add("frmSelectConfigFile".ToUpper(), typeof(frmSelectConfigFile));

            // Called after the name and version are stored on the Global it receives.
            Global.MainForm.UpdateTitle(Global, cUpdatesXML.VersionUpdateStatus.NotNeeded);
			Global.FirstForm = "frmLogin";
		}

		private void perform_close_app (object sender, EventArgs e)
		{
			Global.disconnect_emv_device(true,false,false);
	    	Application.Exit();
		}
	}
}
