/*
 * Shows a modal dialog prefilled with a sales tax type, rate and purchase order number, and copies
 * the edited values into the returned cBizCardInfo, setting Continue, only when OK is pressed.
 */
using System.Windows.Forms;
using NorlaZa;

namespace PribeNex
{
    public static class BizCard
    {
        public static cBizCardInfo GetExtraFields(int SalesTaxType, double SalesTax, string PurchaseOrderNo)
        {
            cBizCardInfo result = new cBizCardInfo(SalesTaxType, SalesTax, PurchaseOrderNo);
            frmDialogBizCardFields frm = new frmDialogBizCardFields(0, 0, cConfiguration.Font_Size);
            frm.cmbSalesTax.SelectedIndex = SalesTaxType;
            // The rate box is visible only for index 1, the only index whose rate is read back.
            frm.txtSalesTax.Visible = frm.cmbSalesTax.SelectedIndex == 1;
            // Zero shows as an empty box; 7.5 shows as "7.50" in any culture.
            frm.txtSalesTax.Text = SalesTax == 0.0 ? "" : SalesTax.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            frm.txtPurchaseOrder.Text = PurchaseOrderNo;
            if (frm.ShowDialog() == DialogResult.OK) {
                result.Continue = true;
                result.SalesTaxType = frm.cmbSalesTax.SelectedIndex;
                // Any other index stores a rate of 0, whatever the box holds.
                result.SalesTax = frm.cmbSalesTax.SelectedIndex == 1 ? cUtilities.safe_str_to_double(frm.txtSalesTax.Text, 0.0, 2) : 0;
                result.PurchaseOrderNo = frm.txtPurchaseOrder.Text;
            }
            return result;
        }
    }
}
