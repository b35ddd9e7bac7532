/*
 * Shows the hotel detail dialog as a modal window over a caller's form, fills it in and returns
 * what the user entered. A one-character mode picks which inputs are shown. An invoice string
 * seeds the folio number, and an optional earlier cHotelInfo refills the fields, so passing back a
 * previous result reopens the dialog with those values. Only an OK close copies the controls back;
 * any other close returns a new, unfilled cHotelInfo.
 */
using System;
using System.Linq;


namespace PribeNex
{
    public static class Hotel
    {
        /// <summary>
        /// Mode '0' is in every visibility set below, so it shows all the inputs toggled here. A
        /// character found in none of the sets, such as '8', hides all of them. Inputs not toggled
        /// here, like the check-in date and time combos, room amount and the extra-charge check
        /// boxes, keep the visibility the dialog gives them.
        /// </summary>
        public static cHotelInfo GetExtraFields(System.Windows.Forms.Form parent, cGlobal global, char mode = '0', string invoice = "", cHotelInfo hotelinfo = null)
        {
            cHotelInfo result = new cHotelInfo();

            frmDialogHotel oResult = new frmDialogHotel(global, 0, 0, cConfiguration.Font_Size);

            // Centers the dialog on the parent by hand: with parent Top 100, Height 600 and dialog
            // Height 400, Top becomes 100 + (600 - 400) / 2 = 200, and integer division drops any
            // odd pixel.
            oResult.Top = parent.Top + (parent.Height - oResult.Height) / 2;
            oResult.Left = parent.Left + (parent.Width - oResult.Width) / 2;

            // Each line tests whether the mode character occurs in the string and sets a field and
            // its label together; for mode '3' the folio number is hidden here, while the room
            // number, room rate tax and room tax below are shown.
            oResult.txtFolioNumber.Visible = oResult.lblFolioNumber.Visible = "012467".Contains(mode);

            oResult.txtRoomNumber.Visible = oResult.lblRoomNumber.Visible = "013".Contains(mode);

            oResult.lblCheckOutDate.Visible = oResult.pnlCheckOutDate.Visible = "0123456".Contains(mode);

            oResult.lblCheckOutTime.Visible = oResult.pnlCheckOutTime.Visible = "0123456".Contains(mode);

            oResult.txtRoomRate.Visible = oResult.lblRoomRate.Visible = "012346".Contains(mode);

            oResult.txtRoomRateTax.Visible = oResult.lblRoomRateTax.Visible = "013".Contains(mode);

            oResult.txtRoomTax.Visible = oResult.lblRoomTax.Visible = "013".Contains(mode);

            oResult.cmbChargeType.Visible = oResult.lblChargeType.Visible = "01356".Contains(mode);

            oResult.cmbSpecialProgramCode.Visible = oResult.lblSpecialProgramCode.Visible = "0123567".Contains(mode);

            oResult.txtNonRoomCharge.Visible = oResult.lblNonRoomCharge.Visible = "0135".Contains(mode);

            oResult.txtDays.Visible = oResult.lblDays.Visible = "0123456".Contains(mode);

            oResult.txtCustomerCode.Visible = oResult.lblCustomerCode.Visible = "036".Contains(mode);

            oResult.cmbPrestigiousIndicator.Visible = oResult.lblPrestigiousIndicator.Visible = "016".Contains(mode);


            // The invoice is the folio number unless hotelinfo carries a non-empty one, which
            // replaces it at the next step.
            oResult.txtFolioNumber.Text = invoice;

            if (hotelinfo != null)
            {
                oResult.txtFolioNumber.Text = !string.IsNullOrEmpty(hotelinfo.FolioNumber) ? hotelinfo.FolioNumber : invoice;

                // Date and time combos are matched on their shown text, while charge type, special
                // program code and prestigious indicator further down are matched on their item
                // value, because those three are read back through cComboboxItem.Value.
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckInMonth, hotelinfo.CheckInMonth, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckInDay, hotelinfo.CheckInDay, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckInYear, hotelinfo.CheckInYear, -1);

                oResult.txtRoomRate.Text = hotelinfo.RoomRate;
                oResult.txtRoomNumber.Text = hotelinfo.RoomNumber;

                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckOutMonth, hotelinfo.CheckOutMonth, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckOutDay, hotelinfo.CheckOutDay, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckOutYear, hotelinfo.CheckOutYear, -1);

                oResult.txtRoomRateTax.Text = hotelinfo.RoomTaxRate;
                oResult.txtRoomTax.Text = hotelinfo.RoomTax;

                oResult.txtNonRoomCharge.Text = hotelinfo.NonRoomCharge;
                oResult.txtRoomAmount.Text = hotelinfo.RoomAmount;
                oResult.txtCustomerCode.Text = hotelinfo.CustomerCode;
                oResult.txtDays.Text = hotelinfo.Days;

                oResult.chkRestaurant.Checked = hotelinfo.ExtraRestaurant;
                oResult.chkMiniBar.Checked = hotelinfo.ExtraMiniBar;
                oResult.chkOther.Checked = hotelinfo.ExtraOther;
                oResult.chkGiftShop.Checked = hotelinfo.ExtraGiftShop;
                oResult.chkTelephone.Checked = hotelinfo.ExtraTelephone;
                oResult.chkLaundry.Checked = hotelinfo.ExtraLaundry;


                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckInHour, hotelinfo.CheckInHour, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckInMinute, hotelinfo.CheckInMinute, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckInAMPM, hotelinfo.CheckInAMPM, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckOutHour, hotelinfo.CheckOutHour, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckOutMinute, hotelinfo.CheckOutMinute, -1);
                cUtilities.ComboBox_Select_By_DisplayText(oResult.cmbCheckOutAMPM, hotelinfo.CheckOutAMPM, -1);

                cUtilities.ComboBox_Select_By_Value(oResult.cmbChargeType, hotelinfo.ChargeType, -1);
                cUtilities.ComboBox_Select_By_Value(oResult.cmbSpecialProgramCode, hotelinfo.SpecialProgramCode, -1);
                cUtilities.ComboBox_Select_By_Value(oResult.cmbPrestigiousIndicator, hotelinfo.PrestigiousIndicator, -1);
            }

            // Hidden inputs are still copied back, so they return whatever hotelinfo loaded into
            // them or the dialog's own defaults.
            if (oResult.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                result.Continue = true;
                result.FolioNumber = oResult.txtFolioNumber.Text;
                result.CheckInMonth = oResult.cmbCheckInMonth.Text;
                result.CheckInDay = oResult.cmbCheckInDay.Text;
                result.CheckInYear = oResult.cmbCheckInYear.Text;
                result.CheckInHour = oResult.cmbCheckInHour.Text;
                result.CheckInMinute = oResult.cmbCheckInMinute.Text;
                result.CheckInAMPM = oResult.cmbCheckInAMPM.Text;
                result.RoomRate = oResult.txtRoomRate.Text;
                result.RoomNumber = oResult.txtRoomNumber.Text;

                result.CheckOutMonth = oResult.cmbCheckOutMonth.Text;
                result.CheckOutDay = oResult.cmbCheckOutDay.Text;
                result.CheckOutYear = oResult.cmbCheckOutYear.Text;
                result.CheckOutHour = oResult.cmbCheckOutHour.Text;
                result.CheckOutMinute = oResult.cmbCheckOutMinute.Text;
                result.CheckOutAMPM = oResult.cmbCheckOutAMPM.Text;

                result.RoomTaxRate = oResult.txtRoomRateTax.Text;
                result.RoomTax = oResult.txtRoomTax.Text;
                // Each of the three code combos needs a selected cComboboxItem when OK is pressed,
                // because its value is read straight from SelectedItem through a cast.
                result.ChargeType = ((cComboboxItem)oResult.cmbChargeType.SelectedItem).Value;
                result.SpecialProgramCode = ((cComboboxItem)oResult.cmbSpecialProgramCode.SelectedItem).Value;
                result.NonRoomCharge = oResult.txtNonRoomCharge.Text;
                result.RoomAmount = oResult.txtRoomAmount.Text;
                result.CustomerCode = oResult.txtCustomerCode.Text;
                result.Days = oResult.txtDays.Text;


                result.ExtraRestaurant = oResult.chkRestaurant.Checked;
                result.ExtraMiniBar = oResult.chkMiniBar.Checked;
                result.ExtraOther = oResult.chkOther.Checked;
                result.ExtraGiftShop = oResult.chkGiftShop.Checked;
                result.ExtraTelephone = oResult.chkTelephone.Checked;
                result.ExtraLaundry = oResult.chkLaundry.Checked;

                result.PrestigiousIndicator = ((cComboboxItem)oResult.cmbPrestigiousIndicator.SelectedItem).Value;
            }

            // Every entry is returned as typed text; nothing here parses or checks the amounts,
            // dates or days.
            return result;
        }
    }
}
