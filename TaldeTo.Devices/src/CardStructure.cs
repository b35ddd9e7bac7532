/*
 * Holds one card entry from a fixed-column text record as twenty string fields, read in the
 * constructor and written back in the same column layout by ToString. The constructor cuts each
 * field out of the record at a fixed offset and stores it straight into the backing field. Each
 * public setter checks a later assignment against that field's allowed values and throws
 * ArgumentException when the check fails. Values stay strings throughout, so digit fields keep any
 * padding they arrived with. IsAllDigits is the shared digit test several setters rely on.
 */
using System;

namespace TaldeTo.Devices
{
    public class CardStructure
    {
        private string _enable;
        public string Enable
        {
            get { return _enable; }
            set
            {
                // Equals compares ordinally and case-sensitively, so only the exact strings "0"
                // and "1" pass, not " 1" or "01". A null value throws NullReferenceException from
                // the Equals call rather than ArgumentException, and every setter here behaves the
                // same way on null.
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "Enable");
                }
                _enable = value;
            }
        }

        private string _cardType;
        public string CardType
        {
            get { return _cardType; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "CardType");
                }
                _cardType = value;
            }
        }

        private string _requiredTrack;
        public string RequiredTrack
        {
            get { return _requiredTrack; }
            set
            {
                // Accepts one of the five single-digit strings "1" to "5", so "0" and "6" are
                // rejected.
                if (!value.Equals("1") && !value.Equals("2") && !value.Equals("3") && !value.Equals("4") && !value.Equals("5"))
                {
                    throw new ArgumentException("Must be either '1', '2', '3', '4' or '5'.", "RequiredTrack");
                }
                _requiredTrack = value;
            }
        }

        private string _displayShowCardToCashierTimeout;
        public string DisplayShowCardToCashierTimeout
        {
            get { return _displayShowCardToCashierTimeout; }
            set
            {
                // Digits are tested before length, so an empty string passes IsAllDigits and is
                // then caught by the length test. Both "5" and "05" are accepted and stored as
                // given, without padding.
                if (!IsAllDigits(value))
                {
                    throw new ArgumentException("Must contain only digits.", "DisplayShowCardToCashierTimeout");
                }
                if (value.Length < 1 || value.Length > 2)
                {
                    throw new ArgumentException("Must have 1 or 2 digits.", "DisplayShowCardToCashierTimeout");
                }
                _displayShowCardToCashierTimeout = value;
            }
        }

        private string _pinPromptIndex;
        public string PINPromptIndex
        {
            get { return _pinPromptIndex; }
            set
            {
                if (!IsAllDigits(value))
                {
                    throw new ArgumentException("Must contain only digits.", "PINPromptIndex");
                }
                // One to three digits, matching the three columns the constructor reads for this
                // field.
                if (value.Length < 1 || value.Length > 3)
                {
                    throw new ArgumentException("Must have 1 to 3 digits.", "PINPromptIndex");
                }
                _pinPromptIndex = value;
            }
        }

        private string _cashbackLimit;
        public string CashbackLimit
        {
            get { return _cashbackLimit; }
            set
            {
                // TrimStart with an empty array removes leading whitespace, so the digit test
                // ignores space padding while the length test below still counts it. For example,
                // "  250" passes with length 5, but "   250" fails the length test with 6.
                if (!IsAllDigits(value.TrimStart(new char[0])))
                {
                    throw new ArgumentException("Must contain only digits.", "CashbackLimit");
                }
                if (value.Length < 1 || value.Length > 5)
                {
                    throw new ArgumentException("Must have 1 to 5 digits.", "CashbackLimit");
                }
                _cashbackLimit = value;
            }
        }

        private string _verifyCashback;
        public string VerifyCashback
        {
            get { return _verifyCashback; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "VerifyCashback");
                }
                _verifyCashback = value;
            }
        }

        private string _amountIndex;
        public string AmountIndex
        {
            get { return _amountIndex; }
            set
            {
                if (!IsAllDigits(value))
                {
                    throw new ArgumentException("Must contain only digits.", "AmountIndex");
                }
                // Exactly one digit, so "10" is rejected even though it is all digits.
                if (value.Length != 1)
                {
                    throw new ArgumentException("Must have 1 digit.", "AmountIndex");
                }
                _amountIndex = value;
            }
        }

        private string _verifyAmount;
        public string VerifyAmount
        {
            get { return _verifyAmount; }
            set
            {
                // This is a three-valued setting taking "0", "1" or "2", and SignatureCapture
                // below follows the same rule.
                if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                {
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "VerifyAmount");
                }
                _verifyAmount = value;
            }
        }

        private string _signatureCapture;
        public string SignatureCapture
        {
            get { return _signatureCapture; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2"))
                {
                    throw new ArgumentException("Must be either '0', '1' or '2'.", "SignatureCapture");
                }
                _signatureCapture = value;
            }
        }

        private string _signatureThreshold;
        public string SignatureThreshold
        {
            get { return _signatureThreshold; }
            set
            {
                // Same padding rule as CashbackLimit, with a width of six: "  1500" passes, and
                // any seventh character fails.
                if (!IsAllDigits(value.TrimStart(new char[0])))
                {
                    throw new ArgumentException("Must contain only digits.", "SignatureThreshold");
                }
                if (value.Length < 1 || value.Length > 6)
                {
                    throw new ArgumentException("Must have 1 to 6 digits.", "SignatureThreshold");
                }
                _signatureThreshold = value;
            }
        }

        private string _cardDescriptionIndex;
        public string CardDescriptionIndex
        {
            get { return _cardDescriptionIndex; }
            set
            {
                if (!IsAllDigits(value))
                {
                    throw new ArgumentException("Must contain only digits.", "CardDescriptionIndex");
                }
                if (value.Length < 1 || value.Length > 3)
                {
                    throw new ArgumentException("Must have 1 to 3 digits.", "CardDescriptionIndex");
                }
                _cardDescriptionIndex = value;
            }
        }

        private string _checkExpirationDate;
        public string CheckExpirationDate
        {
            get { return _checkExpirationDate; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "CheckExpirationDate");
                }
                _checkExpirationDate = value;
            }
        }

        private string _onPINEntryCancel;
        public string OnPINEntryCancel
        {
            get { return _onPINEntryCancel; }
            set
            {
                // The length is checked before value[0] is indexed, so an empty string throws
                // ArgumentException rather than IndexOutOfRangeException.
                if (value.Length != 1)
                {
                    throw new ArgumentException("Must have 1 character.", "OnPINEntryCancel");
                }
                // Because && binds tighter than ||, this rejects anything below '0' except '-',
                // anything from ':' to '@' between '9' and 'A', and anything above 'P'. So 'G' and
                // '-' pass, while 'Q' and lowercase 'a' fail.
                if ((value[0] < '0' && value[0] != '-') || (value[0] > '9' && value[0] < 'A' || value[0] > 'P'))
                {
                    throw new ArgumentException("Must be either '0 - 9', 'A - P' or '-'.", "OnPINEntryCancel");
                }
                _onPINEntryCancel = value;
            }
        }

        private string _amountVerifyScreenPartialPaymentButton;
        public string AmountVerifyScreenPartialPaymentButton
        {
            get { return _amountVerifyScreenPartialPaymentButton; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "AmountVerifyScreenPartialPaymentButton");
                }
                _amountVerifyScreenPartialPaymentButton = value;
            }
        }

        private string _encriptionKeyIndex;
        public string EncriptionKeyIndex
        {
            get { return _encriptionKeyIndex; }
            set
            {
                // Only the length is checked, so any single character, whether letter, digit or
                // symbol, is accepted.
                if (value.Length != 1)
                {
                    throw new ArgumentException("Must have 1 character.", "EncriptionKeyIndex");
                }
                _encriptionKeyIndex = value;
            }
        }

        private string _manualEntryPromptForExpirationDate;
        public string ManualEntryPromptForExpirationDate
        {
            get { return _manualEntryPromptForExpirationDate; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "ManualEntryPromptForExpirationDate");
                }
                _manualEntryPromptForExpirationDate = value;
            }
        }

        private string _manualEntryPromptForCVV;
        public string ManualEntryPromptForCVV
        {
            get { return _manualEntryPromptForCVV; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "ManualEntryPromptForCVV");
                }
                _manualEntryPromptForCVV = value;
            }
        }

        private string _allowedCardSources;
        public string AllowedCardSources
        {
            get { return _allowedCardSources; }
            set
            {
                // The length is tested on the trimmed value, but the parse below uses the
                // untrimmed one. AllowHexSpecifier on its own permits no whitespace, so "1F3 "
                // passes this test and then fails the parse.
                if (value.Trim().Length != 3)
                {
                    throw new ArgumentException("Must have 3 hex digits.", "AllowedCardSources");
                }
                int number = 0;
                // The parse serves only as a hex check: the parsed number is discarded and the
                // string is stored as given, so "1ff" passes and stays lowercase. A "0x" prefix is
                // not accepted.
                if (!Int32.TryParse(value, System.Globalization.NumberStyles.AllowHexSpecifier, null, out number))
                {
                    throw new ArgumentException("Must be hex digits.", "AllowedCardSources");
                }
                _allowedCardSources = value;
            }
        }

        private string _emvRefundOption;
        public string EMVRefundOption
        {
            get { return _emvRefundOption; }
            set
            {
                if (!value.Equals("0") && !value.Equals("1"))
                {
                    throw new ArgumentException("Must be either '0' or '1'.", "EMVRefundOption");
                }
                _emvRefundOption = value;
            }
        }

        /// <summary>
        /// Reads fields from fixed columns, each followed by one separator column. Single
        /// characters sit at 0, 2, 4, 19, 21, 23, 25, 38, 40, 42, 44, 46, 48 and 54; wider fields
        /// start at 6 (width 2), 9 (3), 13 (5), 27 (6), 34 (3) and 50 (3). The record must be at
        /// least 55 characters long, or Substring throws ArgumentOutOfRangeException. Separator
        /// columns are skipped, not checked.
        /// </summary>
        public CardStructure(string dfsCardEntry)
        {
            // Values go into the backing fields directly, so no setter check runs here. A value a
            // setter would reject, such as "X" for Enable, is stored as it stands, and only later
            // assignments through the properties are validated.
            _enable = dfsCardEntry.Substring(0, 1);
            _cardType = dfsCardEntry.Substring(2, 1);
            _requiredTrack = dfsCardEntry.Substring(4, 1);
            _displayShowCardToCashierTimeout = dfsCardEntry.Substring(6, 2);
            _pinPromptIndex = dfsCardEntry.Substring(9, 3);
            _cashbackLimit = dfsCardEntry.Substring(13, 5);
            _verifyCashback = dfsCardEntry.Substring(19, 1);
            _amountIndex = dfsCardEntry.Substring(21, 1);
            _verifyAmount = dfsCardEntry.Substring(23, 1);
            _signatureCapture = dfsCardEntry.Substring(25, 1);
            _signatureThreshold = dfsCardEntry.Substring(27, 6);
            _cardDescriptionIndex = dfsCardEntry.Substring(34, 3);
            _checkExpirationDate = dfsCardEntry.Substring(38, 1);
            _onPINEntryCancel = dfsCardEntry.Substring(40, 1);
            _amountVerifyScreenPartialPaymentButton = dfsCardEntry.Substring(42, 1);
            _encriptionKeyIndex = dfsCardEntry.Substring(44, 1);
            _manualEntryPromptForExpirationDate = dfsCardEntry.Substring(46, 1);
            _manualEntryPromptForCVV = dfsCardEntry.Substring(48, 1);
            _allowedCardSources = dfsCardEntry.Substring(50, 3);
            _emvRefundOption = dfsCardEntry.Substring(54, 1);
        }

        /// <summary>
        /// Writes the fields separated by single spaces, right-aligning the wider ones to their
        /// column widths. A record read by the constructor with spaces in its separator columns
        /// therefore prints back in the same layout.
        /// </summary>
        public override string ToString()
        {
            // Alignment such as {4,3} pads a shorter value with leading spaces, so a
            // PINPromptIndex of "7" prints as "  7" and keeps later fields in their columns.
            return string.Format("{0} {1} {2} {3,2} {4,3} {5,5} {6} {7} {8} {9} {10,6} {11,3} {12} {13} {14} {15} {16} {17} {18,3} {19}",
                Enable,
                CardType,
                RequiredTrack,
                DisplayShowCardToCashierTimeout,
                PINPromptIndex,
                CashbackLimit,
                VerifyCashback,
                AmountIndex,
                VerifyAmount,
                SignatureCapture,
                SignatureThreshold,
                CardDescriptionIndex,
                CheckExpirationDate,
                OnPINEntryCancel,
                AmountVerifyScreenPartialPaymentButton,
                EncriptionKeyIndex,
                ManualEntryPromptForExpirationDate,
                ManualEntryPromptForCVV,
                AllowedCardSources,
                EMVRefundOption);
        }
        
        /// <summary>
        /// Returns false at the first non-digit character and true otherwise, including for an
        /// empty string, so callers pair it with a length check.
        /// </summary>
        internal static bool IsAllDigits(string value)
        {
            foreach (char c in value)
            {
                // Char.IsDigit accepts any Unicode decimal digit, not only '0' to '9', so digits
                // from other scripts also pass.
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
