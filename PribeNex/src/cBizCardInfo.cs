/*
 * Carries a sales tax type, a sales tax value and a purchase order number, together with a
 * Continue flag that always starts out false.
 */
namespace PribeNex
{
    using System.Windows.Forms;

    public class cBizCardInfo
    {
        public bool Continue;
        public int SalesTaxType;
        public double SalesTax;
        public string PurchaseOrderNo;

        public cBizCardInfo(int salestaxtype, double salestax, string purchaseorderno)
        {
            Continue = false;
            SalesTaxType = salestaxtype;
            SalesTax = salestax;
            PurchaseOrderNo = purchaseorderno;
        }
    }
}
