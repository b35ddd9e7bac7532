/*
 * Holds per-sale option values, hotel stay details and text/value pairs for list controls in plain
 * public fields. The settings and hotel classes each have a default constructor that calls Clear,
 * so a new instance and a cleared one start in the same state. Each also has a copy constructor
 * that duplicates another instance field by field. Hotel defaults are read from the current date
 * and clock, so instances cleared at different moments hold different dates and times.
 */
using Augusta;
using System;

namespace PribeNex
{
    //SEC-5028 Record variables that are set by hidden field in the inifile so they can be cleared between sales session
	public class cHiddenFields
	{
		public String country = "";
		public String shippingzip = "";
		public String allow_partial = "";
		public String emv_enabled = "";
		public String contactless_mode = "";
		public String offer_cashback = "";
		public String pin_debit = "";
		public String confirm_totals = "";
		public String signature = "";
		public String printcopies = "";
		public String print_popup = "";
		public String blind_credit = "";
		public String businesscard = "";
		public String salestax = "";
		public String salestaxtype = "";
		public String po = "";
		public String requireEncryption = "";
        /// <summary>
        /// Has no initializer, but both the default constructor and Clear set it to "", so it is
        /// null only in a copy made from a source whose value is null.
        /// </summary>
        public String quickchip;

		public cHiddenFields()
		{
			Clear();
		}

		/// <summary>
		/// The source must not be null, because every field is read from it without a check. Copied
		/// strings share references, which is harmless since strings are immutable.
		/// </summary>
		public cHiddenFields(cHiddenFields source)
		{
			country = source.country;
			shippingzip = source.shippingzip;
			allow_partial = source.allow_partial;
			emv_enabled = source.emv_enabled;
			contactless_mode = source.contactless_mode;
			offer_cashback = source.offer_cashback;
			pin_debit = source.pin_debit;
			confirm_totals = source.confirm_totals;
			signature = source.signature;
			printcopies = source.printcopies;
			print_popup = source.print_popup;
			blind_credit = source.blind_credit;
			businesscard = source.businesscard;
			salestax = source.salestax;
			salestaxtype = source.salestaxtype;
			po = source.po;
			requireEncryption = source.requireEncryption;
			quickchip = source.quickchip;
		}

		//Clear the hidden fields
		public void Clear()
		{
			country = "";
			shippingzip = "";
			allow_partial = "";
			emv_enabled = "";
			contactless_mode = "";
			offer_cashback = "";
			pin_debit = "";
			confirm_totals = "";
			signature = "";
			printcopies = "";
			print_popup = "";
			blind_credit = "";
			businesscard = "";
			salestax = "";
			salestaxtype = "";
			po = "";
			requireEncryption = "";
			quickchip = "";
		}
	}

	// info needed specifically for hotel transactions
	public class cHotelInfo
	{
		public bool Continue;
		public string FolioNumber;
		public string CheckInYear;
		public string CheckInMonth;
		public string CheckInDay;
		public string CheckInHour;
		public string CheckInMinute;
		public string CheckInAMPM;
		public string RoomRate;
		public string RoomNumber;
		public string CheckOutYear;
		public string CheckOutMonth;
		public string CheckOutDay;
		public string CheckOutHour;
		public string CheckOutMinute;
		public string CheckOutAMPM;
		public string RoomTaxRate;
		public string RoomTax;
		public string ChargeType;
		public string SpecialProgramCode;
		public string NonRoomCharge;
		public string RoomAmount;
		public string CustomerCode;
		public string Days;
		public bool ExtraRestaurant;
		public bool ExtraMiniBar;
		public bool ExtraOther;
		public bool ExtraGiftShop;
		public bool ExtraTelephone;
		public bool ExtraLaundry;
		public string PrestigiousIndicator;

		public cHotelInfo()
		{
			Clear();
		}

		public cHotelInfo(cHotelInfo source)
		{
			// Clear runs first so a null source gives a fully defaulted instance rather than null
			// fields. Continue is never copied, so every copy starts with Continue false.
			Clear();

			if (source != null)
			{
				FolioNumber = source.FolioNumber;
				CheckInYear = source.CheckInYear;
				CheckInMonth = source.CheckInMonth;
				CheckInDay = source.CheckInDay;
				CheckInHour = source.CheckInHour;
				CheckInMinute = source.CheckInMinute;
				CheckInAMPM = source.CheckInAMPM;
				RoomRate = source.RoomRate;
				RoomNumber = source.RoomNumber;
				CheckOutYear = source.CheckOutYear;
				CheckOutMonth = source.CheckOutMonth;
				CheckOutDay = source.CheckOutDay;
				CheckOutHour = source.CheckOutHour;
				CheckOutMinute = source.CheckOutMinute;
				CheckOutAMPM = source.CheckOutAMPM;
				RoomTaxRate = source.RoomTaxRate;
				RoomTax = source.RoomTax;
				ChargeType = source.ChargeType;
				SpecialProgramCode = source.SpecialProgramCode;
				NonRoomCharge = source.NonRoomCharge;
				RoomAmount = source.RoomAmount;
				CustomerCode = source.CustomerCode;
				Days = source.Days;
				ExtraRestaurant = source.ExtraRestaurant;
				ExtraMiniBar = source.ExtraMiniBar;
				ExtraOther = source.ExtraOther;
				ExtraGiftShop = source.ExtraGiftShop;
				ExtraTelephone = source.ExtraTelephone;
				ExtraLaundry = source.ExtraLaundry;
				PrestigiousIndicator = source.PrestigiousIndicator;
			}
		}

		public void Clear()
		{
			Continue = false;
			FolioNumber = "";
			// Check-in defaults to today's date with a fixed time of 12:00 AM, while check-out
			// takes today's date and the current time.
			CheckInYear = DateTime.Today.Year.ToString("0000");
			CheckInMonth = DateTime.Today.Month.ToString("00");
			CheckInDay = DateTime.Today.Day.ToString("00");
			CheckInHour = "12";
			CheckInMinute = "00";
			CheckInAMPM = "AM";
			RoomRate = "0.00";
			RoomNumber = "";
			CheckOutYear = DateTime.Today.Year.ToString("0000");
			CheckOutMonth = DateTime.Today.Month.ToString("00");
			CheckOutDay = DateTime.Today.Day.ToString("00");
			// Converts the 24-hour clock to 12-hour form. For example, 13:05 becomes hour 1 PM
			// ("01", "05", "PM"), 00:40 becomes 12 AM and 12:30 becomes 12 PM, because hour 0
			// after subtraction is mapped to 12.
			int hour = DateTime.Now.Hour;
			string ampm = "AM";
			if (hour > 11)
			{
				hour -= 12;
				ampm = "PM";
			}
			if (hour == 0)
			{
				hour = 12;
			}
			CheckOutHour = hour.ToString("00");
			CheckOutMinute = DateTime.Now.Minute.ToString("00");
			CheckOutAMPM = ampm;
			RoomTaxRate = "0.00";
			RoomTax = "0.00";
			// Numeric values are kept as strings, with amounts and rates preformatted as "0.00".
			ChargeType = "1";
			SpecialProgramCode = "0";
			NonRoomCharge = "0.00";
			RoomAmount = "0.00";
			CustomerCode = ""; // " " is meaningless & what SAQBal is anyway, which also happens to be the False value.
			Days = "1";
			ExtraRestaurant = false;
			ExtraMiniBar = false;
			ExtraOther = false;
			ExtraGiftShop = false;
			ExtraTelephone = false;
			ExtraLaundry = false;
			// Defaults to a single space rather than an empty string, unlike the other text
			// fields.
			PrestigiousIndicator = " ";
		}
	}

    //SCD-233 combobox items
    public class cComboboxItem
    {
        public string Text { get; set; }
        public string Value { get; set;  }

        public cComboboxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        /// <summary>
        /// Returning only Text means a list control that shows items through ToString displays the
        /// label, while Value stays available on the selected item.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

    //SCD-252 2nd combobox items
    public class cComboboxItem2
    {
        public string Text { get; set; }
        public string Value { get; set; }

        public cComboboxItem2(string text, string value)
        {
            Text = text;
            Value = value;
        }

        /// <summary>
        /// Shows both parts separated by a space, so an item built as ("Rate", "2") displays as
        /// "Rate 2"; a null part shows as nothing next to the space.
        /// </summary>
        public override string ToString()
        {
            return Text + " " + Value;
        }
    }

}
