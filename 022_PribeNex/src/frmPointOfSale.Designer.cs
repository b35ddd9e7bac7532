using System.ComponentModel;
namespace PribeNex
{
	public partial class frmPointOfSale
	{
		private IContainer components = null;
		private System.Windows.Forms.Button btnGiftCards;
		private System.Windows.Forms.Button btnLoyalty;
		private System.Windows.Forms.Button btnChecks;
		private System.Windows.Forms.Label lblTicket;
		private System.Windows.Forms.Label lblError;
		private System.Windows.Forms.Label lblMilitaryId;
		private System.Windows.Forms.Label lblSocialSecurity;
		private System.Windows.Forms.Label lblCOD;
		public System.Windows.Forms.TextBox txtAmount;
		public System.Windows.Forms.TextBox txtTip;
		public System.Windows.Forms.ComboBox cmbAllowDups;
		public System.Windows.Forms.TextBox txtTicket;
		public System.Windows.Forms.ComboBox cmbBusinessCheck;
		public System.Windows.Forms.TextBox txtEmail;
		public System.Windows.Forms.TextBox txtPhone;
		public System.Windows.Forms.TextBox txtZipcode;
		public System.Windows.Forms.TextBox txtStreet;
		public System.Windows.Forms.TextBox txtAccount;
		public System.Windows.Forms.TextBox txtRouting;
		public System.Windows.Forms.TextBox txtCardNumber;
		public System.Windows.Forms.TextBox txtInvoice;
		public System.Windows.Forms.TextBox txtFirstName;
		public System.Windows.Forms.TextBox txtLastName;
		public System.Windows.Forms.TextBox txtCvv2;
		public System.Windows.Forms.ComboBox cmbState;
		public System.Windows.Forms.TextBox txtCheckNumber;
		public System.Windows.Forms.TextBox txtMilitaryId;
		public System.Windows.Forms.TextBox txtDriversLicense;
		public System.Windows.Forms.TextBox txtCity;
		public System.Windows.Forms.TextBox txtSocialSecurity;
		public System.Windows.Forms.TextBox txtCOD;
		public System.Windows.Forms.TextBox txtMICR;
		public System.Windows.Forms.TextBox txtSurchargeAmount;
		public System.Windows.Forms.TextBox txtSerialNo;
		private System.Windows.Forms.Label lblSerialNo;
		public System.Windows.Forms.TextBox txtExtraTip;
		private System.Windows.Forms.Label lblTotal;
		public System.Windows.Forms.Button btnModeKeyed;
		public System.Windows.Forms.ComboBox cmbCountry;
		private System.Windows.Forms.Label lblTaxAmount;
		private System.Windows.Forms.Label lblTaxType;
		private System.Windows.Forms.Label lblPurchaseOrder;
		public System.Windows.Forms.ComboBox cmbTaxType;
		public System.Windows.Forms.TextBox txtTaxAmount;
		public System.Windows.Forms.TextBox txtPurchaseOrder;
		public System.Windows.Forms.ComboBox cmbAutoSurcharge;
		public System.Windows.Forms.TextBox txtConvenienceFeeAmount;
		public System.Windows.Forms.TextBox txtCompany;
		public System.Windows.Forms.TextBox txtComment;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
