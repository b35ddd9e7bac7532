using System;
using System.Text.RegularExpressions;

namespace TaldeTo
{
    public class Validate
    {
        #region Internal methods

        /// <summary>
        /// Strip non-numeric characters from a string
        /// </summary>
        /// <param name="sSource"></param>
        /// <returns></returns>
        private string StripNonNumeric(string sSource)
        {
            string s = "";
            for (int i = 0; i < sSource.Length; i++)
            {
                // Only ASCII digits 0 to 9 are kept; other Unicode digits are dropped.
                if ("0123456789".IndexOf(sSource.Substring(i, 1)) > -1)
                {
                    s = s + sSource.Substring(i, 1);
                }

            }
            return s;
        }

        /// <summary>
        /// Returns whether ALL characters in input string are numeric
        /// </summary>
        /// <param name="sSource"></param>
        /// <returns></returns>
        private bool isAllNumeric(string sSource)
        {
            int j = sSource.Length;

            // An empty string counts as not numeric, so empty input never passes.
            if (j < 1) return false;

            for (int i = 0; i < j; i++)
            {
                if ("0123456789".IndexOf(sSource.Substring(i, 1)) < 0)
                {
                    return false;
                }

            }

            return true;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Checks that the credit card number has a valid length
        /// and passes the checksum
        /// </summary>
        /// <param name="creditCardNumber">Credit card number</param>
        /// <returns>True or False</returns>
        public bool isValidCardNumber(string creditCardNumber)
        {
            // Eliminate all non-numeric characters
            creditCardNumber = Regex.Replace(creditCardNumber, @"[^0-9]", "");
            int cardLen = creditCardNumber.Length;
            // cardLen is now an integer, because Length returns an integer
            if ((13 <= cardLen) && (cardLen <= 16))
            {
                // Some card logic checking
                // Do checksum on number
                int sum = 0;
                int alt = 0;
                char[] revCharArray = new char[cardLen];

                // The array built above is replaced here, so only this copy is used; reversing it
                // puts the check digit at index 0.
                revCharArray = creditCardNumber.ToCharArray();
                Array.Reverse(revCharArray, 0, cardLen);
                for (int i = 0; i < cardLen; i++)
                {
                    // Luhn check: even indexes from the right are added as they are, odd ones are
                    // doubled. Example "79927398713" gives 70, which is a multiple of 10.
                    if (i % 2 == 0)
                    {
                        // Subtracting 48 turns the character code of an ASCII digit into its
                        // value.
                        sum += ((int)Convert.ToInt32(revCharArray.GetValue(i)) - 48);
                    }
                    else
                    {
                        int addMe = ((int)Convert.ToInt32(revCharArray[i]) - 48) * 2;
                        // A doubled digit above 9 is reduced by its digit sum, e.g. 8*2=16 becomes
                        // 7.
                        if (addMe > 9) addMe -= 9;
                        alt += addMe;
                    }
                }
                if ((sum + alt) % 10 == 0) return true;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Checks CVV2 minimum and maximum length
        /// and if it consists of all numbers
        /// </summary>
        /// <param name="cvv2">CVV2</param>
        /// <returns>True or False</returns>
        public bool isValidCVV2(string cvv2)
        {
            if ((cvv2.Length >= 3)
                && (cvv2.Length <= 4)
                && this.isAllNumeric(cvv2)) return true;
            return false;
        }

        /// <summary>
        /// Checks US phone number minimum and maximum length
        /// </summary>
        /// <param name="phone">Phone number</param>
        /// <returns>True or False</returns>
        public bool isValidPhoneNumber(string phone)
        {
            // strip out all non-numeric characters
            phone = StripNonNumeric(phone);
            // && binds tighter than ||, so any 10 digits pass, and 11 digits pass only with a
            // leading 1.
            if ((phone.Length == 10) || (phone.Length == 11) && (phone.IndexOf("1") == 0)) return true;
            return false;
        }

        /// <summary>
        /// Checks US zip code minimum and maximum length
        /// </summary>
        /// <param name="zip">Zip Code</param>
        /// <returns>True or False</returns>
        public bool isValidZipCode(string zip)
        {
            // strip out all non-numeric characters
            zip = StripNonNumeric(zip);
            // Five digits or ZIP+4 with nine digits; separators such as the dash were stripped
            // above.
            if ((zip.Length == 5) || (zip.Length == 9)) return true;
            return false;
        }


        /// <summary>
        /// Checks that email is valid.
        /// </summary>
        /// <param name="email">Email</param>
        /// <returns>True or False</returns>
        public bool isValidEmail(string email)
        {
            if (email.Length < 1) return false;

            if (email.IndexOf("@") == -1) return false;
            if (email.IndexOf(".") == -1) return false;

            // Not at position 0 
            if ((email.IndexOf("@") == 0) || (email.IndexOf(",") == 0)) return false;

            // Not at last position 
            if ((email.Substring((email.Length - 1), 1) == "@") || (email.Substring((email.Length - 1), 1) == ",")) return false;

            return true;
        }

        /// <summary>
        /// Checks that expiration date is valid and not expired.
        /// </summary>
        /// <param name="month">Month</param>
        /// <param name="year">Year</param>
        /// <returns>True or False</returns>
        public bool isValidExpDate(int month, int year)
        {
            // Two-digit years are taken as 2000 onward, so 25 becomes 2025.
            if (year < 100) year = year + 2000;
            if ((month > 0) && (month < 13))
            {
                // Both sides are the first of the month, so a card stays valid through its whole
                // expiry month; the parse uses the current culture with a month/day/year string.
                return (System.Convert.ToDateTime(month.ToString() + "/01/" + year.ToString())
                    >= System.Convert.ToDateTime(DateTime.Now.Month.ToString() + "/01/" + DateTime.Now.Year.ToString()));
            }
            else
            {
                // month is outside range
                return false;
            }
        }

        #endregion

    }

}
