global using VeldaTo;
global using cSite = TaldeTo.Login.Site;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PribeNex
{
    // Handlers a transaction-type button carries (see cTransTypeButton).
    public delegate void dlgOnSelect();
    public delegate void dlgOnSubmit();
    public delegate void dlgOnClear();
    public delegate void dlgOnCancel();
    /// <summary>Tells the embedded form that the host window switched to another site.</summary>
    public delegate void dlgOnSiteChanged(string SiteId);
    /// <summary>Splits one MICR line into its check fields; a layout that does not fit returns null.</summary>
    public delegate cCheckInfo dlgMICRParser(string micr);
    // The countdown dialog's text, result text and reconnect test (cPinpadRebooter).
    public delegate string dlgUpdateDisplay(int secondsremaining, bool testing, int testnumber);
    public delegate string dlgUpdateDisplayResults(bool success, string description);
    public delegate bool dlgPerformTest(cGlobal global);

    /// <summary>The order matches the payment-method set keys: 0 credit, 1 checks, 2 loyalty, 3 gift cards.</summary>
    public enum ePaymentMethod { CreditCard = 0, Check = 1, Loyalty = 2, GiftCard = 3 }

    public enum eWindowStates { normal = 0, minimized = 1, maximized = 2 }

    public enum eSmartCoordinateOrigin { upperleft, upperright, lowerleft, lowerright }

    public enum PinpadRebootType { startup, scheduled }

    /// <summary>Check processors as the site's checkroute names them.</summary>
    public static class cCheckRoute
    {
        public const string ECC = "ECC";
        public const string CER = "CER";
        public const string CGW = "CGW";
        public const string GTI = "GTI";
        public const string GMS = "GMS";
        public const string VER = "VER";
    }

    // Caller ids handed to cGlobal.ShowForm; they only name the caller in the log.
    public static class SCD_FORM
    {
        public const int GEST_SAVE = 53;
        public const int GEST_CANCEL = 54;
    }

    public static class cForms
    {
        public const int frmWorkSpaceName = 40;
    }

    /// <summary>
    /// The payment-method buttons (credit cards, checks, loyalty, gift cards), each with its set of
    /// transaction-type buttons, keyed as the point-of-sale screen adds them.
    /// </summary>
    public class cPaymentMethodButtonSet
    {
        public const string PMBText_Checks = "Checks";

        public Dictionary<int, cTransTypeButtonSet> TransTypeButtonSets = new Dictionary<int, cTransTypeButtonSet>();
        public cTransTypeButtonSet Current;

        public void Add(int key, cTransTypeButtonSet set)
        {
            set.Parent = this;
            TransTypeButtonSets.Add(key, set);
        }

        /// <summary>An unknown key leaves the current set as it is.</summary>
        public void Select(int key)
        {
            if (!TransTypeButtonSets.ContainsKey(key)) return;
            Current = TransTypeButtonSets[key];
            Current.Select();
            UpdateButtons();
        }

        /// <summary>Paints every payment-method button: the current one selected, enabled ones unselected, the rest disabled.</summary>
        public void UpdateButtons()
        {
            foreach (cTransTypeButtonSet set in TransTypeButtonSets.Values)
            {
                if (set.PaymentMethodButton == null) continue;
                set.PaymentMethodButton.Text = set.ButtonText;
                if (!set.PaymentMethodButtonEnabled) set.Disabled_Paint();
                else if (set == Current) set.Selected_Paint();
                else set.UnSelected_Paint();
            }
        }
    }

    /// <summary>One row of the recent-transactions grid: the gateway's transaction plus the values the grid shows.</summary>
    public class cSearchResult : TaldeTo.Reports.Transaction
    {
        public string siteName { get; set; }

        public DateTime transDateTime
        {
            get { DateTime d; return DateTime.TryParse(transactiondate, out d) ? d : DateTime.MinValue; }
        }

        public decimal amountValue
        {
            get { return (decimal)cUtilities.safe_str_to_double(amount, 0, 2); }
        }
    }

    /// <summary>Counts and totals of the approved rows of a search.</summary>
    public class cSearchSummary
    {
        public int numberOfSales;
        public decimal salesTotal;
        public int numberOfForces;
        public decimal forcesTotal;
        public int numberOfVoids;
        public decimal voidsTotal;
        public int numberOfCredits;
        public decimal creditsTotal;
        public int numberOfTips;
        public decimal tipsTotal;
    }
}

namespace PribeNex
{
    [Riok.Mapperly.Abstractions.Mapper]
    public static partial class cSearchResultMapper
    {
        /// <summary>Copies the gateway transaction's like-named properties onto a grid row.</summary>
        public static partial cSearchResult ToSearchResult(this TaldeTo.Reports.Transaction transaction);
    }
}
