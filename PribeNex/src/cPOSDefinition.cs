/*
 * Decides what the point-of-sale screen offers: which payment methods are available, which
 * transaction types each method lists, and which form fields are visible or read-only for each
 * transaction. PaymentMethods reads the current site's routes and the cConfiguration switches.
 * Each method's TransTypes list filters its captions by the user's permissions in
 * cGlobal.UserSettings. Each transaction method starts from a Base builder, which fills a
 * cPOSFieldList with those types and a standard field list. The builder then adds fields that
 * depend on site flags. The static name lists at the end group the screen's field, input, panel
 * and button names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeNex
{
    /// <summary>
    /// Every member is static and keeps no state of its own; results depend on the cGlobal passed
    /// in and on cConfiguration at call time, and each transaction method builds a fresh
    /// cPOSFieldList.
    /// </summary>
    public static class cPOSDefinition
    {
        // Payment Types Captions
        public const string PaymentMethodCaption_CreditCard = "Credit Cards";
        public const string PaymentMethodCaption_Check = "Checks";
        public const string PaymentMethodCaption_Loyalty = "Loyalty";
        public const string PaymentMethodCaption_GiftCard = "Gift Cards";
        public const string PaymentMethodCaption_EBT = "EBT";

        /// <summary>
        /// Returns captions in a fixed order: credit card, check, loyalty, gift card, EBT. With no
        /// current site nothing is added. Site routes decide credit, check and gift; cConfiguration
        /// switches decide check, loyalty and EBT.
        /// </summary>
        public static List<string> PaymentMethods(cGlobal global)
        {
            List<string> result = new List<string>();

            if (global.Current_Site != null)
            {
                bool ischecktrx = false;
                bool iscreditcardtrx = false;
                bool backupprocessor = false; bool nogiftcardprocessing = false; bool noebtprocessing = false;
                // A file-processing transaction with an XML request withholds loyalty, gift card
                // and EBT, and its payment type narrows cards versus checks. Example: paymenttype
                // "check" upper-cases to "CHECK", so the credit card entry is dropped and at most
                // Checks remains of those two.
                if (global.Current_Trx_Is_FileProcessing && global.XMLRequest != null)
                {
                    backupprocessor = true; nogiftcardprocessing = true; noebtprocessing = true;

                    ischecktrx = ( global.XMLRequest.paymenttype.ToUpper() == "CHECK");
                    iscreditcardtrx = (global.XMLRequest.paymenttype.ToUpper() == "CREDIT");
                }

                if (global.Current_Site != null)
                {
                    if (!string.IsNullOrEmpty(global.Current_Site.creditroute) && !ischecktrx)
                        result.Add(PaymentMethodCaption_CreditCard);
                    // Checks need the configuration switch, a non-empty check route that is not
                    // ECC in any letter case, and a request that is not a credit one. Outside file
                    // processing iscreditcardtrx stays false, so only the first three conditions
                    // matter.
                    if (cConfiguration.allow_checks && !string.IsNullOrEmpty(global.Current_Site.checkroute) && global.Current_Site.checkroute.ToUpper() != "ECC" && !iscreditcardtrx)
                        result.Add(PaymentMethodCaption_Check);
                }

                if (cConfiguration.allow_loyalty && !backupprocessor)
                    result.Add(PaymentMethodCaption_Loyalty);
                // Gift cards depend only on the site's gift route and file processing; unlike
                // loyalty and EBT there is no configuration switch for them here.
                if (global.Current_Site != null && !string.IsNullOrEmpty(global.Current_Site.giftroute) && !nogiftcardprocessing)
                    result.Add(PaymentMethodCaption_GiftCard);
                if (cConfiguration.allow_ebt && !noebtprocessing)
                    result.Add(PaymentMethodCaption_EBT);
            }

            return result;
        }

        // TransType Captions
        public const string TransTypeCaption_CreditCardSale = "Sale";
        public const string TransTypeCaption_CreditCardAuth = "Auth";
        public const string TransTypeCaption_CreditCardForce = "Force";
        public const string TransTypeCaption_CreditCardVoid = "Void";
        public const string TransTypeCaption_CreditCardCredit = "Credit";
        public const string TransTypeCaption_CreditCardTipEdit = "TipEdit";
        public const string TransTypeCaption_CreditCardCashAdvance = "CashAdvance";

        // Captions as the screen compares them, whatever the payment method.
        public const string PaymentTypeCaption_Checks = PaymentMethodCaption_Check;
        public const string TransTypeCaption_Sale = TransTypeCaption_CreditCardSale;
        public const string TransTypeCaption_Auth = TransTypeCaption_CreditCardAuth;
        public const string TransTypeCaption_Force = TransTypeCaption_CreditCardForce;
        public const string TransTypeCaption_Void = TransTypeCaption_CreditCardVoid;
        public const string TransTypeCaption_Credit = TransTypeCaption_CreditCardCredit;
        public const string TransTypeCaption_TipEdit = TransTypeCaption_CreditCardTipEdit;
        public const string TransTypeCaption_CashAdvance = TransTypeCaption_CreditCardCashAdvance;
        /// <summary>The gift card "Add" button, sent as a credit.</summary>
        public const string TransTypeCaption_CreditAdd = "Add";
        // Pinpad-side transaction types.
        public const string TransTypeCaption_SignaturePOS = "SignaturePOS";
        public const string TransTypeCaption_QuickChip = "QuickChip";
        public const string TransTypeCaption_ForcePOS = "ForcePOS";
        public const string TransTypeCaption_VoidPOS = "VoidPOS";
        public const string TransTypeCaption_VoidReversalPOS = "VoidReversalPOS";

        /// <summary>
        /// Each permission adds its captions in a fixed order. allowsale brings both Sale and
        /// CashAdvance, so cash advance has no permission of its own here.
        /// </summary>
        public static List<string> CreditCardTransTypes(cGlobal global)
        {
            List<string> result = new List<string>();

            if (global.UserSettings.allowsale)
            {
                result.Add(TransTypeCaption_CreditCardSale);
                result.Add(TransTypeCaption_CreditCardCashAdvance);
            }
            if (global.UserSettings.allowauth)
                result.Add(TransTypeCaption_CreditCardAuth);
            if (global.UserSettings.allowforce)
                result.Add(TransTypeCaption_CreditCardForce);
            if (global.UserSettings.allowvoid)
                result.Add(TransTypeCaption_CreditCardVoid);
            if (global.UserSettings.allowcredit)
                result.Add(TransTypeCaption_CreditCardCredit);
            // Tip edit is offered only when the site's businesstype is the string "3" and the
            // current transaction has a non-zero GateId; with no site or no current transaction it
            // is left out.
            if (global != null && global.Current_Site != null && global.Current_Trx != null && (global.Current_Site.businesstype == "3" && global.Current_Trx.GateId != 0))
                result.Add(TransTypeCaption_CreditCardTipEdit);

            return result;
        }

        /// <summary>
        /// Field set shared by card sale, auth, force, void, credit and tip edit: transaction types
        /// first, then the full keyed-entry field list, then optional surcharge fields.
        /// </summary>
        private static cPOSFieldList CreditCardBase(cGlobal global)
        {
            cPOSFieldList result = new cPOSFieldList();
            // Types are computed before the site selection below, so the tip-edit test in
            // CreditCardTransTypes sees Current_Site as it was on entry.
            result.TransTypes.AddRange(CreditCardTransTypes(global));
            result.VisibleFields.AddRange(new List<string>()
            {
                "lblAmount", "txtAmount", "lblTip", "txtTip", "lblInvoice", "txtInvoice", 
                "lblCardNumber", "txtCardNumber",
                "lblExpireDate", "pnlExpireDateCvv2", "cmbExpMonth", "cmbExpYear", "lblCvv2", "txtCvv2", 
                "pnlName", "lblName", "txtFirstName", "txtLastName", "lblCompany", "txtCompany", "lblStreet", "txtStreet", "lblCity", "txtCity",
                "lblState", "cmbState", "lblZipcode", "lblCountry", "cmbCountry",
                "txtZipcode", "lblPhone", "txtPhone", "lblEmail", "txtEmail", 
                "lblTicket", "txtTicket", 
                "lblAllowDuplicates", "cmbAllowDups", 
                "lblCardPresent", "cmbCardPresent", 
                "lblComment", "txtComment"
            });

            if (global != null)
            {
                // When no site is current but one was used most recently, that site is selected
                // through the main form; the surcharge test that follows reads Current_Site again
                // afterwards.
                if (global.Current_Site == null && !string.IsNullOrWhiteSpace(global.MostRecentSiteId) && global.MainForm != null)
                    global.MainForm.SelectSite(global.MostRecentSiteId);
               
                // Surcharge fields appear only when surcharging is active but not forced. Example:
                // surcharge_active true and force_surcharge false adds the six surcharge names;
                // both true adds none.
                if (global.Current_Site != null && global.Current_Site.surcharge_active && !global.Current_Site.force_surcharge)
                {
                    result.VisibleFields.Add("lblAutoSurcharge");
                    result.VisibleFields.Add("cmbAutoSurcharge");
                    result.VisibleFields.Add("pnlSurcharge");
                    result.VisibleFields.Add("lblSurcharge");
                    result.VisibleFields.Add("txtSurchargeAmount");
                    result.VisibleFields.Add("lblSurchargeLimit");
                }
            }

            return result;
        }

        /// <summary>
        /// Same transaction types, field list and most-recent-site selection as CreditCardBase, but
        /// no surcharge fields are ever added, whatever the site settings.
        /// </summary>
        private static cPOSFieldList CreditCardCashAdvanceBase(cGlobal global)
        {
            cPOSFieldList result = new cPOSFieldList();
            result.TransTypes.AddRange(CreditCardTransTypes(global));
            result.VisibleFields.AddRange(new List<string>()
            {
                "lblAmount", "txtAmount", "lblTip", "txtTip", "lblInvoice", "txtInvoice", 
                "lblCardNumber", "txtCardNumber",
                "lblExpireDate", "pnlExpireDateCvv2", "cmbExpMonth", "cmbExpYear", "lblCvv2", "txtCvv2", 
                "pnlName", "lblName", "txtFirstName", "txtLastName", "lblCompany", "txtCompany", "lblStreet", "txtStreet", "lblCity", "txtCity",
                "lblState", "cmbState", "lblZipcode", "lblCountry", "cmbCountry",
                "txtZipcode", "lblPhone", "txtPhone", "lblEmail", "txtEmail", 
                "lblTicket", "txtTicket", 
                "lblAllowDuplicates", "cmbAllowDups", 
                "lblCardPresent", "cmbCardPresent", 
                "lblComment", "txtComment"
            });

            if (global != null && global.Current_Site == null && !string.IsNullOrWhiteSpace(global.MostRecentSiteId) && global.MainForm != null)
                global.MainForm.SelectSite(global.MostRecentSiteId);

            return result;
        }

        /// <summary>
        /// Detail fields that OptionallyRemoveDetailFields strips. Amount, tip, invoice, card
        /// number, ticket, company, comment, allow-duplicates, surcharge and level 3 fields are not
        /// listed, so they always survive stripping.
        /// </summary>
        public static List<string> CreditCardComplex(cGlobal global)
        {
            return new List<string>()
            {
                "lblExpireDate", "pnlExpireDateCvv2", "cmbExpMonth", "cmbExpYear", "lblCvv2", "txtCvv2", 
                "pnlName", "lblName", "txtFirstName", "txtLastName", "lblStreet", "txtStreet", "lblCity", "txtCity",
                "lblState", "cmbState", "lblZipcode", "txtZipcode", "lblCountry", "cmbCountry",
                "lblPhone", "txtPhone", "lblEmail", "txtEmail",
                "lblCardPresent", "cmbCardPresent"
            };
        }

        /// <summary>
        /// Changes the given list in place and returns that same instance. Reads the card number
        /// and ticket inputs of the point-of-sale form, looked up under the upper-cased form name;
        /// each missing value counts as empty, and each is trimmed before joining.
        /// </summary>
        public static cPOSFieldList OptionallyRemoveDetailFields(cGlobal global, cPOSFieldList result, bool keyed_mode)
        {
            string cardnumberandaccount = 
                (global.GetInputValueFrom("frmPointOfSale".ToUpper(), "txtCardNumber") ?? "").Trim() +
                (global.GetInputValueFrom("frmPointOfSale".ToUpper(), "txtTicket") ?? "").Trim();
            // Stripping happens only outside keyed mode and only when both inputs are blank.
            // Example: keyed_mode false, card number "" and ticket "  " give "", so the fields go;
            // card number "1234" keeps them; keyed_mode true always keeps them.
            if (!keyed_mode && string.IsNullOrWhiteSpace(cardnumberandaccount))
            {
                foreach (string str in cPOSDefinition.CreditCardComplex(global))
                {
                    // Each Remove is guarded by Contains; List.Remove drops only the first match,
                    // so a name listed twice would leave one copy behind.
                    if (result.VisibleFields.Contains(str))
                        result.VisibleFields.Remove(str);
                    if (result.ReadOnlyFields.Contains(str))
                        result.ReadOnlyFields.Remove(str);
                }
            }

            return result;
        }

        /// <summary>
        /// Detail fields are stripped first and level 3 tax and purchase order fields are added
        /// afterwards; those names are not in CreditCardComplex, so this order does not change
        /// which fields remain.
        /// </summary>
        public static cPOSFieldList CreditCard_Sale(cGlobal global, bool keyed_mode)
        {
            cPOSFieldList result = OptionallyRemoveDetailFields(global, CreditCardBase(global), keyed_mode);
            
            if (global.Current_Site != null && global.Current_Site.level3indicator)
            {
                result.VisibleFields.AddRange(new List<string>()
                {
                    "lblTaxType", "cmbTaxType",
                    "lblTaxAmount", "txtTaxAmount",
                    "lblPurchaseOrder", "txtPurchaseOrder"
                });
            }
            return result;
        }

        /// <summary>
        /// Cash advance follows the sale path but gets neither surcharge nor level 3 fields.
        /// </summary>
        public static cPOSFieldList CreditCard_CashAdvance(cGlobal global, bool keyed_mode)
        {
            return OptionallyRemoveDetailFields(global, CreditCardCashAdvanceBase(global), keyed_mode);
        }

        /// <summary>
        /// Built exactly as CreditCard_Sale: the stripped base plus level 3 fields when the site
        /// has level3indicator.
        /// </summary>
        public static cPOSFieldList CreditCard_Auth(cGlobal global, bool keyed_mode)
        {
            cPOSFieldList result = OptionallyRemoveDetailFields(global, CreditCardBase(global), keyed_mode);
            if (global.Current_Site != null && global.Current_Site.level3indicator)
            {
                result.VisibleFields.AddRange(new List<string>()
                {
                    "lblTaxType", "cmbTaxType",
                    "lblTaxAmount", "txtTaxAmount",
                    "lblPurchaseOrder", "txtPurchaseOrder"
                });
            }
            return result;
        }

        /// <summary>
        /// Unlike sale, auth and credit, force skips OptionallyRemoveDetailFields, so the full
        /// detail set stays visible whatever the inputs or keyed mode. Level 3 and convenience fee
        /// fields each depend on their own site flag.
        /// </summary>
        public static cPOSFieldList CreditCard_Force(cGlobal global)
        {
            cPOSFieldList result = CreditCardBase(global);
            if (global.Current_Site != null)
            {
                if (global.Current_Site.level3indicator)
                {
                    result.VisibleFields.AddRange(new List<string>()
                    {
                        "lblTaxType", "cmbTaxType",
                        "lblTaxAmount", "txtTaxAmount",
                        "lblPurchaseOrder", "txtPurchaseOrder"
                    });
                }
                if (global.Current_Site.conveniencefee_enabled)
                {
                    result.VisibleFields.Add("lblConvenienceFeePrompt");
                    result.VisibleFields.Add("txtConvenienceFeeAmount");
                }
            }
            return result;
        }

        /// <summary>
        /// Void also keeps every detail field. It adds only the convenience fee prompt and amount
        /// when the site enables the fee; level 3 fields are not added.
        /// </summary>
        public static cPOSFieldList CreditCard_Void(cGlobal global)
        {
            cPOSFieldList result = CreditCardBase(global);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        /// <summary>
        /// Credit strips detail fields like sale, then adds level 3 and convenience fee fields,
        /// each under its own site flag.
        /// </summary>
        public static cPOSFieldList CreditCard_Credit(cGlobal global, bool keyed_mode)
        {
            cPOSFieldList result = OptionallyRemoveDetailFields(global, CreditCardBase(global), keyed_mode);
            
            if (global.Current_Site != null)
            {
                if (global.Current_Site.level3indicator)
                {
                    result.VisibleFields.AddRange(new List<string>()
                    {
                        "lblTaxType", "cmbTaxType",
                        "lblTaxAmount", "txtTaxAmount",
                        "lblPurchaseOrder", "txtPurchaseOrder"
                    });
                }
                if (global.Current_Site.conveniencefee_enabled)
                {
                    result.VisibleFields.Add("lblConvenienceFeePrompt");
                    result.VisibleFields.Add("txtConvenienceFeeAmount");
                }
            }
            return result;
        }

        /// <summary>
        /// Tip edit keeps the full unstripped base and adds the total amount field, plus
        /// convenience fee fields when enabled.
        /// </summary>
        public static cPOSFieldList CreditCard_TipEdit(cGlobal global)
        {
            cPOSFieldList result = CreditCardBase(global);
            result.VisibleFields.Add("lblTotalAmount");
            result.VisibleFields.Add("txtTotal");
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }


        // Check Definition
        public const string TransTypeCaption_CheckSale = "Sale";
        /// <summary>
        /// Check captions reuse the same strings as the card captions, such as "Sale" and "Void",
        /// so a caption alone does not tell which payment method it belongs to.
        /// </summary>
        public const string TransTypeCaption_CheckAuth = "Auth";
        public const string TransTypeCaption_CheckForce = "Force";
        public const string TransTypeCaption_CheckVoid = "Void";
        public const string TransTypeCaption_CheckCredit = "Credit";
        public const string TransTypeCaption_CheckCheckVer = "CheckVer";
        public const string TransTypeCaption_CheckBalance = "Balance";
        public const string TransTypeCaption_CheckOffline = "OffLine";

        /// <summary>
        /// Returns an empty list when there are no user settings. Otherwise the site's check route
        /// picks which transaction types exist and the user's permissions pick which of them are
        /// listed; with no site the route stays empty and takes the default branch.
        /// </summary>
        public static List<string> CheckTransTypes(cGlobal global, string seccodes)
        {
            List<string> result = new List<string>();
            string ussr = "";

            if (global.UserSettings == null)
                return result;

            if (global.Current_Site != null)
                ussr = global.Current_Site.checkroute;

            // Matching is exact and case-sensitive; any route not named below, including null or
            // empty, gets the default set of sale, auth, void and credit by permission.
            switch (ussr)
            {
                case "CER":
                    if (global.UserSettings.allowauth)
                        result.Add(TransTypeCaption_CheckAuth);
                    break;
                case "ECC":
                    if (global.UserSettings.allowsale)
                        result.Add(TransTypeCaption_CheckSale);
                    if (global.UserSettings.allowvoid)
                        result.Add(TransTypeCaption_CheckVoid);
                    // For ECC the auth permission gives Balance. It also gives Auth when the
                    // site's ECC auth_only_enabled string converts to true, with false passed as
                    // the fallback.
                    if (global.UserSettings.allowauth)
                    {
                        result.Add(TransTypeCaption_CheckBalance);
                        if (global.Current_Site != null && cUtilities.safe_str_to_bool(global.Current_Site.ecc.auth_only_enabled, false))
                            result.Add(TransTypeCaption_CheckAuth);
                    }
                    break;
                case "GMS":
                    if (global.UserSettings.allowsale)
                        result.Add(TransTypeCaption_CheckSale);
                    if (global.UserSettings.allowcredit)
                        result.Add(TransTypeCaption_CheckCredit);
                    break;
                case "GTI":
                    if (global.UserSettings.allowsale)
                        result.Add(TransTypeCaption_CheckSale);
                    if (global.UserSettings.allowvoid)
                        result.Add(TransTypeCaption_CheckVoid);
                    if (global.UserSettings.allowcredit)
                        result.Add(TransTypeCaption_CheckCredit);
                    if (global.UserSettings.allowauth)
                        result.Add(TransTypeCaption_CheckAuth);
                    break;
                case "VER":
                    if (global.UserSettings.allowsale)
                        result.Add(TransTypeCaption_CheckSale);
                    if (global.UserSettings.allowcredit)
                        result.Add(TransTypeCaption_CheckCredit);
                    if (global.UserSettings.allowvoid)
                        result.Add(TransTypeCaption_CheckVoid);
                    break;
                // CPC pairs OffLine with Sale under the same permission, so a user who may sell
                // also gets offline entry.
                case "CPC":
                    if (global.UserSettings.allowsale) 
                    {
                        result.Add(TransTypeCaption_CheckSale);
                        result.Add(TransTypeCaption_CheckOffline);
                    }
                    if (global.UserSettings.allowauth)
                        result.Add(TransTypeCaption_CheckAuth);
                    if (global.UserSettings.allowvoid)
                        result.Add(TransTypeCaption_CheckVoid);
                    if (global.UserSettings.allowcredit)
                        result.Add(TransTypeCaption_CheckCredit);
                    break;
                default:
                    if (global.UserSettings.allowsale)
                        result.Add(TransTypeCaption_CheckSale);
                    if (global.UserSettings.allowauth)
                        result.Add(TransTypeCaption_CheckAuth);
                    if (global.UserSettings.allowvoid)
                        result.Add(TransTypeCaption_CheckVoid);
                    if (global.UserSettings.allowcredit)
                        result.Add(TransTypeCaption_CheckCredit);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds the check form for any check transaction: base fields, optional MICR and
        /// convenience fee fields, types from CheckTransTypes, then fields driven by the site's
        /// check mask. TransType matters only when it equals Balance in any letter case, which
        /// replaces the visible fields.
        /// </summary>
        private static cPOSFieldList CheckBase(cGlobal global, string TransType)
        {
            cPOSFieldList result = new cPOSFieldList();
            result.VisibleFields.AddRange(new List<string>()
            {
                "lblAmount", "txtAmount", "lblInvoice", "txtInvoice", "lblEmail", "txtEmail", "lblBusinessCheck", "cmbBusinessCheck", 
                "lblTicket", "txtTicket", 
                "lblAllowDuplicates", "cmbAllowDups", 
                "lblCompany", "txtCompany", 
                "lblComment", "txtComment"
            });

            // The MICR entry field shows only when the configured reader type is exactly
            // "Keyboard".
            if (cConfiguration.checkreader_type == "Keyboard")
            {
                result.VisibleFields.Add("lblMICR");
                result.VisibleFields.Add("txtMICR");
            }
			if (global != null && global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
			{
				result.VisibleFields.Add("lblConvenienceFeePrompt");
				result.VisibleFields.Add("txtConvenienceFeeAmount");
			}

            // The route picks which sub-configuration supplies the SEC codes handed to
            // CheckTransTypes; routes other than GTI, CGW, GMS and VER pass an empty string.
            string ussr = "";
            if (global.Current_Site != null)
                ussr = global.Current_Site.checkroute;
            string seccodes = "";

            if (ussr == "GTI")
            {
                if (global.Current_Site != null)
                {
                    seccodes = global.Current_Site.gti.seccodes;
                    string temp = global.Current_Site.gti.defaultseccode;
                }
            }
            else if (ussr == "CGW")
            {
                if (global.Current_Site != null)
                {
                    seccodes = global.Current_Site.cgw.seccodes;
                    string temp = global.Current_Site.cgw.defaultseccode;
                }
            }
            else if (ussr == "GMS")
            {
                if (global.Current_Site != null)
                {
                    seccodes = global.Current_Site.gms.seccodes;
                    string temp = global.Current_Site.gms.defaultseccode;
                }
            }
            else if (ussr == "VER")
            {
                if (global.Current_Site != null)
                {
                    seccodes = global.Current_Site.ver.seccodes;
                    string temp = global.Current_Site.ver.defaultseccode;
                }
            }

            result.TransTypes.AddRange(CheckTransTypes(global, seccodes));

            string checkmask = "";
            if (global.Current_Site != null)
                checkmask = (String.IsNullOrWhiteSpace(global.Current_Site.checkmask) ? "11111111" : global.Current_Site.checkmask).PadRight(8, '0');
            // enable/disable fields based on settings
            if (checkmask.Substring(1,1) == "1")
            {
                result.VisibleFields.Add("lblAccount");
                result.VisibleFields.Add("txtAccount");
            }
            
            if (checkmask.Substring(2, 1) == "1")
            {
                result.VisibleFields.Add("lblCheckNumber");
                result.VisibleFields.Add("txtCheckNumber");
            }
           
            if (checkmask.Substring(3, 1) == "1")
            {
                result.VisibleFields.Add("lblRouting");
                result.VisibleFields.Add("txtRouting");
            }

            if (checkmask.Substring(4, 1) == "1")
            {
                result.VisibleFields.Add("lblState");
                result.VisibleFields.Add("cmbState");
            }
            
            if (checkmask.Substring(5, 1) == "1")
            {
                result.VisibleFields.Add("lblDriversLicense");
                result.VisibleFields.Add("txtDriversLicense");
            }
                       
            // Date of birth is never shown on the ECC route, even when the mask asks for it.
            if (checkmask.Substring(6, 1) == "1" && ussr != "ECC")
            {
                result.VisibleFields.Add("pnlDOB");
                result.VisibleFields.Add("lblDOB");
                result.VisibleFields.Add("txtDOBmm");
                result.VisibleFields.Add("txtDOBdd");
                result.VisibleFields.Add("txtDOByyyy");
            }

            // ECC can show the phone field through its own phone10_enabled flag, which must be
            // exactly "T".
            if (global.Current_Site != null && ussr == "ECC" && global.Current_Site.ecc.phone10_enabled == "T")
            {
                result.VisibleFields.Add("lblPhone");
                result.VisibleFields.Add("txtPhone");
            }
            
            // Position 7 switches the whole name, address and phone group together.
            if (checkmask.Substring(7, 1) == "1")
            {
                result.VisibleFields.Add("pnlName");
                result.VisibleFields.Add("lblName");
                result.VisibleFields.Add("txtFirstName");
                result.VisibleFields.Add("txtLastName");
                result.VisibleFields.Add("lblStreet");
                result.VisibleFields.Add("txtStreet");
                result.VisibleFields.Add("lblCity");
                result.VisibleFields.Add("txtCity");
                result.VisibleFields.Add("lblZipcode");
                result.VisibleFields.Add("txtZipcode");
                result.VisibleFields.Add("lblCountry");
                result.VisibleFields.Add("cmbCountry");
                result.VisibleFields.Add("lblPhone");
                result.VisibleFields.Add("txtPhone");
            }

            // Balance clears everything added above, including MICR and convenience fee fields,
            // and leaves only the report date; the read-only step below still runs.
            if (TransType.ToUpper() == "BALANCE")
            {
                result.VisibleFields.Clear();
                result.VisibleFields.Add("lblReportDate");
                result.VisibleFields.Add("txtReportDate");
            }

            // On ECC conversion-only sites, routing, account and check number become read-only;
            // the names are added to ReadOnlyFields whether or not the mask made them visible.
            if (global.Current_Site != null && global.Current_Site.checkroute == "ECC" && cUtilities.safe_str_to_bool(global.Current_Site.ecc.conversion_only, false))
            {
                result.ReadOnlyFields.Add("lblRouting");
                result.ReadOnlyFields.Add("txtRouting");
                result.ReadOnlyFields.Add("lblAccount");
                result.ReadOnlyFields.Add("txtAccount");
                result.ReadOnlyFields.Add("lblCheckNumber");
                result.ReadOnlyFields.Add("txtCheckNumber");
            }

            return result;
        }

        /// <summary>
        /// CheckBase reacts only to Balance, so sale, offline and auth get identical fields and
        /// differ only in the caption passed.
        /// </summary>
        public static cPOSFieldList Check_Sale(cGlobal global)
        {
            return CheckBase(global, TransTypeCaption_CheckSale);
        }

        public static cPOSFieldList Check_Offline(cGlobal global)
        {
            return CheckBase(global, TransTypeCaption_CheckOffline);
        }

        /// <summary>
        /// Void, force and credit call CheckBase and then add the convenience fee fields when the
        /// site enables the fee.
        /// </summary>
        public static cPOSFieldList Check_Void(cGlobal global)
        {
            cPOSFieldList result = CheckBase(global, TransTypeCaption_CheckVoid);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        public static cPOSFieldList Check_Balance(cGlobal global)
        {
            return CheckBase(global, TransTypeCaption_CheckBalance);
        }

        public static cPOSFieldList Check_Auth(cGlobal global)
        {
            return CheckBase(global, TransTypeCaption_CheckAuth);
        }

        public static cPOSFieldList Check_Force(cGlobal global)
        {
            cPOSFieldList result = CheckBase(global, TransTypeCaption_CheckForce);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        public static cPOSFieldList Check_Credit(cGlobal global)
        {
            cPOSFieldList result = CheckBase(global, TransTypeCaption_CheckCredit);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        /// <summary>
        /// Check verification passes the Auth caption, so its form matches Check_Auth.
        /// </summary>
        public static cPOSFieldList Check_CheckVer(cGlobal global)
        {
            return CheckBase(global, TransTypeCaption_CheckAuth);
        }

        // Loyalty Definition
        public const string TransTypeCaption_LoyaltySale = "Sale";
        public const string TransTypeCaption_LoyaltyAdd = "Add";
        public const string TransTypeCaption_LoyaltyVoid = "Void";
        public const string TransTypeCaption_LoyaltyActivate = "Activate";
        public const string TransTypeCaption_LoyaltyDeactivate = "Deactivate";
        public const string TransTypeCaption_LoyaltyRedeem = "Redeem";
        public const string TransTypeCaption_LoyaltyBalance = "Balance";
        public const string TransTypeCaption_LoyaltyReplace = "Replace";

        /// <summary>
        /// Only Sale and Void depend on permissions; activate, add, balance, deactivate, redeem and
        /// replace are always listed, in this order.
        /// </summary>
        public static List<string> LoyaltyTransTypes(cGlobal global)
        {
            List<string> result = new List<string>();
            if (global.UserSettings.allowsale)
                result.Add(TransTypeCaption_LoyaltySale);
            result.Add(TransTypeCaption_LoyaltyActivate);
            result.Add(TransTypeCaption_LoyaltyAdd);
            result.Add(TransTypeCaption_LoyaltyBalance);
            result.Add(TransTypeCaption_LoyaltyDeactivate);
            result.Add(TransTypeCaption_LoyaltyRedeem);
            result.Add(TransTypeCaption_LoyaltyReplace);
            if (global.UserSettings.allowvoid)
                result.Add(TransTypeCaption_LoyaltyVoid);
            return result;
        }

        /// <summary>
        /// One field set serves every loyalty transaction, and only replace and void extend it. The
        /// points pair is named lblPoints and txtPoint, matching the names in All and Inputs.
        /// </summary>
        private static cPOSFieldList LoyaltyBase(cGlobal global)
        {
            cPOSFieldList result = new cPOSFieldList();
            result.TransTypes.AddRange(LoyaltyTransTypes(global));
            result.VisibleFields.AddRange(new List<string>()
            {
                "lblPoints", "txtPoint", "lblInvoice", "txtInvoice",
                "lblCardNumber", "txtCardNumber",
                "lblTicket", "txtTicket",
                "lblAllowDuplicates", "cmbAllowDups"
            });
            return result;
        }

        public static cPOSFieldList Loyalty_Sale(cGlobal global)
        {
            return LoyaltyBase(global);
        }

        public static cPOSFieldList Loyalty_Activate(cGlobal global)
        {
            return LoyaltyBase(global);
        }

        public static cPOSFieldList Loyalty_Add(cGlobal global)
        {
            return LoyaltyBase(global);
        }

        public static cPOSFieldList Loyalty_Balance(cGlobal global)
        {
            return LoyaltyBase(global);
        }

        public static cPOSFieldList Loyalty_Deactivate(cGlobal global)
        {
            return LoyaltyBase(global);
        }

        public static cPOSFieldList Loyalty_Redeem(cGlobal global)
        {
            return LoyaltyBase(global);
        }

        /// <summary>
        /// Replace adds the old card number field alongside the current one.
        /// </summary>
        public static cPOSFieldList Loyalty_Replace(cGlobal global)
        {
            cPOSFieldList result = LoyaltyBase(global);
            result.VisibleFields.Add("lblOldCardNumber");
            result.VisibleFields.Add("txtOldCardNumber");
            return result;
        }

        public static cPOSFieldList Loyalty_Void(cGlobal global)
        {
            cPOSFieldList result = LoyaltyBase(global);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        // GiftCard Definition
        public const string TransTypeCaption_GiftCardSale = "Sale";
        public const string TransTypeCaption_GiftCardAuth = "Auth";
        public const string TransTypeCaption_GiftCardForce = "Force";
        public const string TransTypeCaption_GiftCardVoid = "Void";
        /// <summary>
        /// The gift card add caption is "Credit/Add", unlike the plain "Add" of loyalty and of
        /// TransTypeCaption_CreditAdd.
        /// </summary>
        public const string TransTypeCaption_GiftCardAdd = "Credit/Add";
        public const string TransTypeCaption_GiftCardActivate = "Activate";
        public const string TransTypeCaption_GiftCardDeactivate = "Deactivate";
        public const string TransTypeCaption_GiftCardRedeem = "Redeem";
        public const string TransTypeCaption_GiftCardBalance = "Balance";

        /// <summary>
        /// Activate, add, balance, deactivate and redeem are always offered; sale, void, auth and
        /// force each follow the matching user permission.
        /// </summary>
        public static List<string> GiftCardTransTypes(cGlobal global)
        {
            List<string> result = new List<string>();
            if (global.UserSettings.allowsale)
                result.Add(TransTypeCaption_GiftCardSale);
            result.Add(TransTypeCaption_GiftCardActivate);
            result.Add(TransTypeCaption_GiftCardAdd);
            result.Add(TransTypeCaption_GiftCardBalance);
            result.Add(TransTypeCaption_GiftCardDeactivate);
            result.Add(TransTypeCaption_GiftCardRedeem);
            if (global.UserSettings.allowvoid)
                result.Add(TransTypeCaption_GiftCardVoid);
            if (global.UserSettings.allowauth)
                result.Add(TransTypeCaption_GiftCardAuth);
            if (global.UserSettings.allowforce)
                result.Add(TransTypeCaption_GiftCardForce);
            return result;
        }

        /// <summary>
        /// Gift card field set with amount, card number and security code; it has no expiry or name
        /// fields.
        /// </summary>
        private static cPOSFieldList GiftCardBase(cGlobal global)
        {
            cPOSFieldList result = new cPOSFieldList();
            result.TransTypes.AddRange(GiftCardTransTypes(global));
            result.VisibleFields.AddRange(new List<string>()
            {
                "lblAmount", "txtAmount", "lblInvoice", "txtInvoice",
                "lblCardNumber", "txtCardNumber",
                "lblTicket", "txtTicket",
                "lblSecCode", "txtSecCode",
                "lblAllowDuplicates", "cmbAllowDups",
                
            });
            return result;
        }

        /// <summary>
        /// Sale is the only gift card transaction that adds tip and CVV2.
        /// </summary>
        public static cPOSFieldList GiftCard_Sale(cGlobal global)
        {
            cPOSFieldList result = GiftCardBase(global);
            result.VisibleFields.Add("lblTip");
            result.VisibleFields.Add("txtTip");
            result.VisibleFields.Add("lblCvv2");
            result.VisibleFields.Add("txtCvv2");

            return result;
        }

        public static cPOSFieldList GiftCard_Activate(cGlobal global)
        {
            return GiftCardBase(global);
        }

        public static cPOSFieldList GiftCard_Add(cGlobal global)
        {
            return GiftCardBase(global);
        }

        public static cPOSFieldList GiftCard_Balance(cGlobal global)
        {
            return GiftCardBase(global);
        }

        public static cPOSFieldList GiftCard_Deactivate(cGlobal global)
        {
            return GiftCardBase(global);
        }

        public static cPOSFieldList GiftCard_Redeem(cGlobal global)
        {
            return GiftCardBase(global);
        }

        /// <summary>
        /// Void and force add the convenience fee fields when the site enables the fee; the other
        /// gift card transactions use the base set unchanged.
        /// </summary>
        public static cPOSFieldList GiftCard_Void(cGlobal global)
        {
            cPOSFieldList result = GiftCardBase(global);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        public static cPOSFieldList GiftCard_Auth(cGlobal global)
        {
            return GiftCardBase(global);
        }

        public static cPOSFieldList GiftCard_Force(cGlobal global)
        {
            cPOSFieldList result = GiftCardBase(global);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        // EBT Captions
        public static string TransTypeCaption_EBTSale = "Sale";
        public static string TransTypeCaption_EBTCredit = "Credit";

        /// <summary>
        /// Sale and credit are each listed only with the matching permission, so a user with
        /// neither gets an empty list.
        /// </summary>
        public static List<string> EBTTransTypes(cGlobal global)
        {
            List<string> result = new List<string>();
            if (global.UserSettings.allowsale)
                result.Add(TransTypeCaption_EBTSale);
            if (global.UserSettings.allowcredit)
                result.Add(TransTypeCaption_EBTCredit);
            return result;
        }

        /// <summary>
        /// EBT forms include the EBT type selector, expiry month and year and an authorization
        /// code, but no CVV2 or name fields.
        /// </summary>
        private static cPOSFieldList EBTBase(cGlobal global)
        {
            cPOSFieldList result = new cPOSFieldList();
            result.TransTypes.AddRange(EBTTransTypes(global));
            result.VisibleFields.AddRange(new List<string>()
            {
                "lblAmount", "txtAmount", "lblInvoice", "txtInvoice",
                "lblCardNumber", "txtCardNumber",
                "lblTicket", "txtTicket",
                "lblEBTType", "cmbEBTType",
                "lblExpireDate", "pnlExpireDateCvv2", "cmbExpMonth", "cmbExpYear",
                "lblAuthCode", "txtAuthCode",
                "lblAllowDuplicates", "cmbAllowDups",
            });
            return result;
        }

        public static cPOSFieldList EBT_Sale(cGlobal global)
        {
            return EBTBase(global);
        }

        /// <summary>
        /// Only EBT credit adds the convenience fee fields, and only when the site enables the fee.
        /// </summary>
        public static cPOSFieldList EBT_Credit(cGlobal global)
        {
            cPOSFieldList result = EBTBase(global);
            if (global.Current_Site != null && global.Current_Site.conveniencefee_enabled)
            {
                result.VisibleFields.Add("lblConvenienceFeePrompt");
                result.VisibleFields.Add("txtConvenienceFeeAmount");
            }
            return result;
        }

        /// <summary>
        /// Master list of switchable field names. The names the definitions above add appear here,
        /// along with some that none of them adds, such as lblExtraTip, lblSerialNo, lblMilitaryId,
        /// lblCOD, lblSocialSecurity and lblMICRShort.
        /// </summary>
        public static List<string> All = new List<string>() {
            "lblAmount", "txtAmount", "lblTip", "txtTip", "lblPoints", "txtPoint", "lblExtraTip", "txtExtraTip", "lblTotalAmount", "txtTotal",
                "lblInvoice", "txtInvoice", "lblCardNumber", "txtCardNumber", "lblOldCardNumber", "txtOldCardNumber", "lblRouting", "txtRouting",
                "lblAccount", "txtAccount", "lblExpireDate", "pnlExpireDateCvv2", "cmbExpMonth", "cmbExpYear", "lblCvv2", "txtCvv2",
                "lblCheckNumber", "txtCheckNumber", "lblEBTType", "cmbEBTType", "lblSerialNo", "txtSerialNo", "lblSecCode", "txtSecCode",
                "lblDriversLicense", "txtDriversLicense", "lblMilitaryId", "txtMilitaryId", "lblMICR", "txtMICR", "lblCOD",
                "txtCOD", "lblSocialSecurity", "txtSocialSecurity", "lblMICRShort", "txtMICRShort", "pnlDOB", "lblDOB", "txtDOBmm", "txtDOBdd",
                "txtDOByyyy", "lblAuthCode", "txtAuthCode", "lblReportDate", "txtReportDate",
                "pnlName", "lblName", "txtFirstName", "txtLastName", "lblCompany", "txtCompany", "lblStreet", "txtStreet", "lblCity",
                "txtCity", "lblState", "cmbState", "lblZipcode", "txtZipcode", "lblCountry", "cmbCountry",
                "lblPhone", "txtPhone", "lblEmail", "txtEmail", "lblBusinessCheck", "cmbBusinessCheck", "lblTicket", "txtTicket", "lblAllowDuplicates", "cmbAllowDups", 
                "lblCardPresent", "cmbCardPresent", 
                "lblAutoSurcharge", "cmbAutoSurcharge", "pnlSurcharge", "lblSurcharge", "txtSurchargeAmount", "lblSurchargeLimit", 
                "lblConvenienceFeePrompt", "txtConvenienceFeeAmount",
                "lblTaxType", "cmbTaxType", "lblTaxAmount", "txtTaxAmount", "lblPurchaseOrder", "txtPurchaseOrder",
                "lblComment", "txtComment"
        };
        /// <summary>
        /// Controls kept out of All: the error label, the button panels, and the cancel, clear and
        /// submit buttons.
        /// </summary>
        public static List<string> Permanent = new List<string>()
        {
            "lblError", "pnlButtonZone", "pnlButtons", "btnCancel", "btnClear", "btnSubmit"
        };
        /// <summary>
        /// Data-entry control names. This list includes names absent from All, such as
        /// txtGiftCardNumber, txtSurchargePerc, cmbSecCode and txtSwipedLicense, and it has
        /// cmbSecCode where All has txtSecCode.
        /// </summary>
        public static List<string> Inputs = new List<string>()
        {
            "txtAmount", "txtTip", "txtPoint", "txtExtraTip", "txtTotal", "txtInvoice", "txtCardNumber", "txtGiftCardNumber",
            "txtRouting", "txtAccount", "txtSurchargePerc", "cmbAutoSurcharge", "txtSurchargeAmount", "txtConvenienceFeeAmount", "cmbExpMonth", "cmbExpYear", "txtCvv2", 
            "txtFirstName", "txtLastName", "txtCompany", "txtStreet", "txtCity", "txtZipcode", "txtPhone", "txtEmail", "cmbBusinessCheck",
            "txtCheckNumber", "cmbEBTType", "cmbState", "cmbCountry", "cmbSecCode", "txtSerialNo", "txtDriversLicense", "txtMilitaryId",
            "txtMICR", "txtCOD", "txtSwipedLicense", "txtMICRShort", "txtDOBmm", "txtDOBdd", "txtDOByyyy", "txtAuthCode", "txtReportDate", "txtTicket", "cmbAllowDups", "cmbCardPresent", "cmbTaxType", "txtTaxAmount", "txtPurchaseOrder", "txtComment"
        };
        /// <summary>
        /// The four container panels; each of them also appears in All.
        /// </summary>
        public static List<string> Panels = new List<string>()
        {
            "pnlExpireDateCvv2", "pnlName", "pnlDOB", "pnlSurcharge"
        };
    }
}
