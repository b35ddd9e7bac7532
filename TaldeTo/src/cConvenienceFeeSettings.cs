/*
 * Splits a seven-character flag string into one single-character field per payment type, where
 * each field is then read as whether that type carries a convenience fee; the constructor runs the
 * same parsing, so every field is overwritten on creation.
 */
namespace TaldeTo
{
    public class cConvenienceFeeSettings
    {
        public string CreditCard = "N";
        public string ElectronicCheck = "N";
        public string PaperCheck = "N";
        public string PINDebit = "N";
        public string Gift = "N";
        public string Cash = "N";

        public string Crypto = "N";
        /// <summary>
        /// convenience_fee_flags format: For each, A Y indicates that fee is charged,  N indicates free
        /// position:
        ///  1: credit card
        ///  2: Electronic Check
        ///  3: Paper check
        ///  4: PIN Debit
        ///  5. Gift card
        ///  6. Cash
        ///  7. crypto
        /// </summary>

        public cConvenienceFeeSettings(string settings = "")
        {
            Update_Flags(settings);
        }
        public void Update_Flags(string settings)
        {
            // A six-character string gets "N" appended so crypto reads as free, while null, empty
            // or any other short length falls back to all seven flags being "N"; for example,
            // "YYNNNN" becomes "YYNNNNN".
            if (string.IsNullOrEmpty(settings) || settings.Length < 7)
            {
                if(settings != null && settings.Length == 6)
                {
                    settings += "N";
                }
                else
                { 
                    settings = "NNNNNNN";
                }
            }
            // Characters past the seventh are ignored, and each character is copied as-is, with no
            // check that it is Y or N.
            CreditCard     = settings.Substring(0, 1);
            ElectronicCheck = settings.Substring(1, 1);
            PaperCheck      = settings.Substring(2, 1);
            PINDebit        = settings.Substring(3, 1);
            Gift            = settings.Substring(4, 1);
            Cash            = settings.Substring(5, 1);
            this.Crypto            = settings.Substring(6, 1);

        }
    }
}
