/*
 * Splits a raw MICR line into routing, account, check and serial numbers by reducing it to a
 * layout key and running the parser registered for that key. The key lists the marker letters and
 * the '$' and '-' marks in order, followed by marker counts and counts of adjacent "OT" and "TO"
 * pairs. This tells apart lines whose markers come in the same order, such as the two TTOO
 * layouts. Parse strips spaces and hands the line to the matched parser, which walks the string by
 * cutting off everything up to each marker in turn.
 */
namespace PribeNex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;


    public class cCheckReaderUtilities
    {
        /// <summary>
        /// Maps a FindFieldMap key to its parser; it is public, so callers can add layouts, and
        /// Dictionary.Add throws if a key is registered twice.
        /// </summary>
        public Dictionary<string, dlgMICRParser> micrParsers = new Dictionary<string, dlgMICRParser>();

        /// <summary>
        /// Each key's counts follow FindFieldMap's order O, T, D, U, '-', '$', OT, TO; for example
        /// "TTU$$:0:2:0:1:0:2:0:0" means two T, one U, two '$' and nothing else.
        /// </summary>
        public cCheckReaderUtilities()
        {
            // key is the combination of characters and counts in the string (as returned from FindFieldMap)
            // value is the function that will process the string

            // OOTT
            micrParsers.Add("OOTTO:3:2:0:0:0:0:1:0", new dlgMICRParser(this.ParseOOTTO));
            micrParsers.Add("OOTTOO:4:2:0:0:0:0:1:1", new dlgMICRParser(this.ParseOOTTOO));
            micrParsers.Add("OOTDTDDO:3:2:3:0:0:0:1:0", new dlgMICRParser(this.ParseOOTDTDDO));

            micrParsers.Add("TTO:1:2:0:0:0:0:0:0", new dlgMICRParser(this.ParseTTO));
            micrParsers.Add("TTOO:2:2:0:0:0:0:0:0", new dlgMICRParser(this.ParseTTOO));
            // Same letter order as the entry above, but one T is directly followed by an O, which
            // sends the line to ParseTTOO2.
            micrParsers.Add("TTOO:2:2:0:0:0:0:0:1", new dlgMICRParser(this.ParseTTOO2));
            micrParsers.Add("TTDO:1:2:1:0:0:0:0:0", new dlgMICRParser(this.ParseTTDO));
            micrParsers.Add("TTU:0:2:0:1:0:0:0:0", new dlgMICRParser(this.ParseTTU));
            micrParsers.Add("TTU$$:0:2:0:1:0:2:0:0", new dlgMICRParser(this.ParseTTU_DOLLARDOLLAR));
            micrParsers.Add("TTUU:0:2:0:2:0:0:0:0", new dlgMICRParser(this.ParseTTUU));

            micrParsers.Add("UUTTUU:0:2:0:4:0:0:0:0", new dlgMICRParser(this.ParseUUTTUU));
            micrParsers.Add("UUTT:0:2:0:2:0:0:0:0", new dlgMICRParser(this.ParseUUTT));
            micrParsers.Add("UUTTU:0:2:0:3:0:0:0:0", new dlgMICRParser(this.ParseUUTTU));
            micrParsers.Add("UUTTU$$:0:2:0:3:0:2:0:0", new dlgMICRParser(this.ParseUUTTU_DOLLARDOLLAR));
        }


        /// <summary>
        /// Keeps letters and the '$' and '-' marks in order and drops digits, so a '?' from a
        /// misread digit does not change the key. Example: "O000123O T123456789T 987654O" strips to
        /// "O000123OT123456789T987654O", giving letters OOTTO, three O, two T, one OT pair and no
        /// TO pair, so the key is "OOTTO:3:2:0:0:0:0:1:0".
        /// </summary>
        private string FindFieldMap(string raw_micr)
        {
            string stripped = RemoveChars(raw_micr, ' ');

            string op1 = "";

            foreach (char s in stripped)
            {
                if (s >= 'A' && s <= 'Z' || s >= 'a' && s <= 'z') op1 += s.ToString();
                if (s == '$' || s == '-') op1 += s.ToString();
            }

            // Counts are case-sensitive, so only uppercase markers are counted, even though
            // lowercase letters enter the letter string.
            int op2 = CountChars(stripped, "O");
            int op3 = CountChars(stripped, "T");
            int op4 = CountChars(stripped, "D");
            int op5 = CountChars(stripped, "U");
            int op6 = CountChars(stripped, "-");
            int op7 = CountChars(stripped, "$");
            int op8 = CountChars(stripped, "OT");
            int op9 = CountChars(stripped, "TO");

            return op1 + ":" + op2.ToString() + ":" + op3.ToString() + ":" + op4.ToString() + ":" + op5.ToString() + ":" + op6.ToString() + ":" + op7.ToString() + ":" + op8.ToString() + ":" + op9.ToString();

        }

        /// <summary>
        /// Used for spaces in keys and lines, and for stripping 'D' and '-' marks out of parsed
        /// fields.
        /// </summary>
        private string RemoveChars(string source, char char2remove)
        {
            string retone = "";
            foreach (char ch in source) if (ch != char2remove) retone += ch.ToString();
            return retone;
        }

        /// <summary>
        /// Cuts out the first match and searches again until none is left. Because the pieces are
        /// rejoined, a match formed across the cut also counts: "OOTT" holds "OT" once but counts
        /// it twice, since removing it leaves "OT".
        /// </summary>
        private int CountChars(string source, string searchedfor)
        {
            string working_string = (string)source.Clone();
            int counter = 0;

            while (working_string.Contains(searchedfor))
            {
                counter++;
                int ndx = working_string.IndexOf(searchedfor);
                if (ndx > -1)
                {
                    string pre = working_string.Substring(0, ndx);
                    string post = working_string.Substring(ndx + searchedfor.Length);
                    working_string = pre + post;
                }
                else
                {
                    working_string = "";
                }
            }

            return counter;
        }

        #region specific parsers for each check type 

        /// <summary>
        /// Each step drops the text up to and including a marker and takes the text up to the next
        /// one. An exact key match fixes the marker order, so every IndexOf finds its marker.
        /// Example: "O000123OT123456789T987654O" gives check "000123", routing "123456789" and
        /// account "987654".
        /// </summary>
        public cCheckInfo ParseOOTTO(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('O'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('O'));
            return retone;
        }

        /// <summary>
        /// The account starts after the O that directly follows the second T, as the key's single
        /// TO pair requires. For example, "O111OT222TO333O" gives check "111", routing "222" and
        /// account "333".
        /// </summary>
        public cCheckInfo ParseOOTTOO(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('O'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('O'));
            return retone;
        }

        /// <summary>
        /// The key puts one D inside the routing field and two inside the account field; they are
        /// removed after cutting, so "T12D34T" yields routing "1234".
        /// </summary>
        public cCheckInfo ParseOOTDTDDO(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('O'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('O'));

            retone.RoutingNumber = RemoveChars(retone.RoutingNumber, 'D');
            retone.AccountNumber = RemoveChars(retone.AccountNumber, 'D');

            return retone;
        }

        /// <summary>
        /// The check number is everything after the O, to the end of the line.
        /// </summary>
        public cCheckInfo ParseTTO(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('O'));
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.CheckNumber = micr;
            return retone;
        }

        /// <summary>
        /// Here the check number comes before the account: T routing T check O account O.
        /// </summary>
        public cCheckInfo ParseTTOO(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('O'));
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('O'));
            return retone;
        }

        /// <summary>
        /// The second T is directly followed by an O, so jumping from the routing field straight to
        /// the first O skips no digits. The account lies between the O marks, and the check number
        /// is the rest of the line.
        /// </summary>
        public cCheckInfo ParseTTOO2(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('O'));
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.CheckNumber = micr;
            return retone;
        }

        /// <summary>
        /// Like ParseTTO, with one D mark inside the account field that is removed after cutting.
        /// </summary>
        public cCheckInfo ParseTTDO(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('O'));
            micr = micr.Substring(micr.IndexOf('O') + 1);
            retone.CheckNumber = micr;
            retone.AccountNumber = RemoveChars(retone.AccountNumber, 'D');
            return retone;
        }

        /// <summary>
        /// Like ParseTTO with U in place of O: the account ends at the U and the check number is
        /// the rest.
        /// </summary>
        public cCheckInfo ParseTTU(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('U'));
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.CheckNumber = micr;
            return retone;
        }

        /// <summary>
        /// The check number ends at the first '$', and the serial number lies between the two '$'
        /// marks.
        /// </summary>
        public cCheckInfo ParseTTU_DOLLARDOLLAR(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('U'));
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('$'));
            micr = micr.Substring(micr.IndexOf('$') + 1);
            retone.SerialNumber = micr.Substring(0, micr.IndexOf('$'));
            return retone;
        }

        /// <summary>
        /// Text after the second U is not used.
        /// </summary>
        public cCheckInfo ParseTTUU(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('U'));
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('U'));
            return retone;
        }

        /// <summary>
        /// The check number sits between the first two U marks. The text between the second T and
        /// the third U is skipped, and the account lies between the third and fourth U.
        /// </summary>
        public cCheckInfo ParseUUTTUU(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('U'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('U'));
            return retone;
        }

        /// <summary>
        /// The account is everything after the second T; '-' is stripped from routing and account.
        /// </summary>
        public cCheckInfo ParseUUTT(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('U'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr;
            retone.RoutingNumber = RemoveChars(retone.RoutingNumber, '-');
            retone.AccountNumber = RemoveChars(retone.AccountNumber, '-');
            return retone;
        }

        public cCheckInfo ParseUUTTU(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('U'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            // The account number is the text up to the next 'U'.
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('U'));
            retone.RoutingNumber = RemoveChars(retone.RoutingNumber, '-');
            retone.AccountNumber = RemoveChars(retone.AccountNumber, '-');
            return retone;
        }

        /// <summary>
        /// Any text between the third U and the first '$' is not used.
        /// </summary>
        public cCheckInfo ParseUUTTU_DOLLARDOLLAR(string micr)
        {
            cCheckInfo retone = new cCheckInfo();
            micr = micr.Substring(micr.IndexOf('U') + 1);
            retone.CheckNumber = micr.Substring(0, micr.IndexOf('U'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.RoutingNumber = micr.Substring(0, micr.IndexOf('T'));
            micr = micr.Substring(micr.IndexOf('T') + 1);
            retone.AccountNumber = micr.Substring(0, micr.IndexOf('U'));
            // The account number was cut from a copy, so the search for '$' here starts again from
            // the text after the second 'T'. The serial number lies between the two '$' marks.
            micr = micr.Substring(micr.IndexOf('$') + 1);
            retone.SerialNumber = micr.Substring(0, micr.IndexOf('$'));
            retone.RoutingNumber = RemoveChars(retone.RoutingNumber, '-');
            retone.AccountNumber = RemoveChars(retone.AccountNumber, '-');
            return retone;
        }
        #endregion

        /// <summary>
        /// The key is computed from the raw line, and FindFieldMap drops spaces itself. With no
        /// matching key every field stays empty, which cCheckInfo.Validate reports as missing
        /// fields.
        /// </summary>
        public cCheckInfo Parse(string micr)
        {
            string key = FindFieldMap(micr);
            cCheckInfo results = new cCheckInfo();

            if (micrParsers.ContainsKey(key))
            {
                string cleaned = RemoveChars(micr, ' ');
                results = micrParsers[key].Invoke(cleaned);
            }

            return results;
        }

   }
}
