using System;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Represents a CashBack configuration.
    /// </summary>
    public class CashBack : DeviceConfiguration
    {
        private string _cashBackLimit;
        /// <summary>
        /// Absolute limit of the cashback amount set by the merchant.
        /// </summary>
        public string CashBackLimit
        {
            get
            {
                return _cashBackLimit;
            }
            set
            {
                // Null clears the setting and skips validation, so it is then left out of the
                // values sent to the device.
                if (value != null)
                {
                    // Digits are checked before length, so "ABCDEFG" reports the digit error
                    // first. Up to five digits, so "12345" is accepted and "123456" rejected.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "CashBackLimit");
                    else if (value.Length > 5) throw new ArgumentException("Must have 5 or less digits.", "CashBackLimit");
                }

                _cashBackLimit = value;
            }
        }

        private string _initialCashBackScreen;
        /// <summary>
        /// Allows the checkout clerk to skip certain prompts within the cashback transaction flow.
        /// 
        /// 0 - No.
        /// 1 - Yes.
        /// </summary>
        public string InitialCashBackScreen
        {
            get
            {
                return _initialCashBackScreen;
            }
            set
            {
                if (value != null)
                {
                    // Only the exact strings "0" and "1" pass; " 1" or "01" are rejected.
                    if (!value.Equals("0") && !value.Equals("1")) throw new ArgumentException("Must be either \'0\' or \'1\'.", "InitialCashBackScreen");
                }
                _initialCashBackScreen = value;
            }
        }

        private string _amountKey1;
        /// <summary>
        /// Cashback amount to be assigned to cashback amount key 1.
        /// </summary>
        public string AmountKey1
        {
            get
            {
                return _amountKey1;
            }
            set
            {
                if (value != null)
                {
                    // Same rule as the other amount keys: digits only, one to five characters, or
                    // empty.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "AmountKey1");
                    else if (value.Length > 5) throw new ArgumentException("Must have 5 or less digits.", "AmountKey1");
                }

                _amountKey1 = value;
            }
        }

        private string _amountKey2;
        /// <summary>
        /// Cashback amount to be assigned to cashback amount key 2.
        /// </summary>
        public string AmountKey2
        {
            get
            {
                return _amountKey2;
            }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "AmountKey2");
                    else if (value.Length > 5) throw new ArgumentException("Must have 5 or less digits.", "AmountKey2");
                }

                _amountKey2 = value;
            }
        }

        private string _amountKey3;
        /// <summary>
        /// Cashback amount to be assigned to cashback amount key 3.
        /// </summary>
        public string AmountKey3
        {
            get
            {
                return _amountKey3;
            }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "AmountKey3");
                    else if (value.Length > 5) throw new ArgumentException("Must have 5 or less digits.", "AmountKey3");
                }

                _amountKey3 = value;
            }
        }

        private string _amountKey4;
        /// <summary>
        /// Cashback amount to be assigned to cashback amount key 4.
        /// </summary>
        public string AmountKey4
        {
            get
            {
                return _amountKey4;
            }
            set
            {
                if (value != null)
                {
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "AmountKey4");
                    else if (value.Length > 5) throw new ArgumentException("Must have 5 or less digits.", "AmountKey4");
                }

                _amountKey4 = value;
            }
        }

        private string _useCashBackIncrement;
        /// <summary>
        /// Activates dollar value prompt for the customer.
        /// 
        /// 0 - No.
        /// 1 - Yes.
        /// </summary>
        public string UseCashBackIncrement
        {
            get
            {
                return _useCashBackIncrement;
            }
            set
            {
                if (value != null)
                {
                    if (!value.Equals("0") && !value.Equals("1")) throw new ArgumentException("Must be either \'0\' or \'1\'.", "UseCashBackIncrement");
                }
                _useCashBackIncrement = value;
            }
        }

        private string _cashBackIncrementAmount;
        /// <summary>
        /// Amount that will be used if the cashback amount prompt is activated.
        /// Determines the amount the customer can select from with the up
        /// and down arrow keys.
        /// </summary>
        public string CashBackIncrementAmount
        {
            get
            {
                return _cashBackIncrementAmount;
            }
            set
            {
                if (value != null)
                {
                    // Digits only and at most five characters, the same limit as the cashback
                    // amounts.
                    if (!IsAllDigits(value)) throw new ArgumentException("Must contain only digits.", "CashBackIncrementAmount");
                    else if (value.Length > 5) throw new ArgumentException("Must have 5 or less digits.", "CashBackIncrementAmount");
                }

                _cashBackIncrementAmount = value;
            }
        }

        private string _cashBackFlow;
        /// <summary>
        /// Allows the processor to determine if the terminal will seek credit callback approval.
        /// 
        /// 0 - Self-Approve. (Do Not Contact Issuer Bank to verify cashback amount.)
        /// 1 - Verify.       (Terminal will attempt to verify the cashback amount with the customer’s issuing bank.)
        /// 2 - After Credit. (Will check to see that you’re requesting cashback on a credit account before it attempts to verify the amount with the customer’s issuing bank.)
        /// </summary>
        public string CashBackFlow
        {
            get
            {
                return _cashBackFlow;
            }
            set
            {
                if (value != null)
                {
                    // Only "0", "1" or "2" are accepted; any other string throws before the field
                    // changes.
                    if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2")) throw new ArgumentException("Must be either \'0\', \'1\', or \'2\'.", "CashBackFlow");
                }
                _cashBackFlow = value;
            }
        }

        private string _cancelDestination;
        /// <summary>
        /// Allows you to declare where the transaction will end up if the checkout clerk presses the “Cancel” Key.
        /// 
        /// 0 - Terminate the transaction and restart with Ready Message and Swipe Card.
        /// 1 - Move to the Cashback Amount Screen.
        /// 2 - Move to the Cashback Menu Screen.
        /// </summary>
        public string CancelDestination
        {
            get
            {
                return _cancelDestination;
            }
            set
            {
                if (value != null)
                {
                    // Accepts "0", "1" or "2"; the value is checked before it is stored, so a bad
                    // value leaves the previous one in place.
                    if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2")) throw new ArgumentException("Must be either \'0\', \'1\', or \'2\'.", "CancelDestination");
                }
                _cancelDestination = value;
            }
        }

        private string _onCashBackIncorrect;
        /// <summary>
        /// Allows you to declare where the transaction will move if the sales amount, debit account amount check, and cash back amount are incorrect.
        /// 
        /// 0 - Terminate the transaction and restart at the ready to swipe card point.
        /// 1 - Go to the last credit amount screen for the correction to be made followed by the debit account amount check screen and the cashback screen.
        /// 2 - Go to the debit account amount check screen for correction followed by the cashback screen.
        /// 3 - Go to the cash back screen.
        /// </summary>
        public string OnCashBackIncorrect
        {
            get
            {
                return _onCashBackIncorrect;
            }
            set
            {
                if (value != null)
                {
                    // Four destinations, "0" to "3"; anything else throws and leaves the previous
                    // value.
                    if (!value.Equals("0") && !value.Equals("1") && !value.Equals("2") && !value.Equals("3")) throw new ArgumentException("Must be either \'0\', \'1\', \'2\', or \'3\'.", "OnCashBackIncorrect");
                }
                _onCashBackIncorrect = value;
            }
        }

        private string _cashBackOtherAmt;
        /// <summary>
        /// Allows the user to specify an "other amount" at the screen when choosing a cash back amount.
        /// 
        /// 0 - No.
        /// 1 - Yes.
        /// </summary>
        public string CashBackOtherAmt
        {
            get
            {
                return _cashBackOtherAmt;
            }
            set
            {
                if (value != null)
                {
                    if (!value.Equals("0") && !value.Equals("1")) throw new ArgumentException("Must be either \'0\' or \'1\'.", "CashBackOtherAmt");
                }
                _cashBackOtherAmt = value;
            }
        }

        /// <summary>
        /// All cashback settings belong to group "2". Each entry below ties a device index to one
        /// property.
        /// </summary>
        public CashBack() : base("2")
        {
            Properties.Add(new Property
            {
                Index = "1",
                Name = PropertyName(() => CashBackLimit),
                Getter = BuildGetter(() => CashBackLimit),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("CashBackLimit")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "2",
                Name = PropertyName(() => InitialCashBackScreen),
                Getter = BuildGetter(() => InitialCashBackScreen),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("InitialCashBackScreen")).SetMethod)
            });

            // Index "3" is not registered, so SetPropertyValue with "3" finds nothing on this
            // configuration.
            Properties.Add(new Property
            {
                Index = "4",
                Name = PropertyName(() => AmountKey1),
                Getter = BuildGetter(() => AmountKey1),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("AmountKey1")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "5",
                Name = PropertyName(() => AmountKey2),
                Getter = BuildGetter(() => AmountKey2),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("AmountKey2")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "6",
                Name = PropertyName(() => AmountKey3),
                Getter = BuildGetter(() => AmountKey3),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("AmountKey3")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "7",
                Name = PropertyName(() => AmountKey4),
                Getter = BuildGetter(() => AmountKey4),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("AmountKey4")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "8",
                Name = PropertyName(() => UseCashBackIncrement),
                Getter = BuildGetter(() => UseCashBackIncrement),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("UseCashBackIncrement")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "9",
                Name = PropertyName(() => CashBackIncrementAmount),
                Getter = BuildGetter(() => CashBackIncrementAmount),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("CashBackIncrementAmount")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "10",
                Name = PropertyName(() => CashBackFlow),
                Getter = BuildGetter(() => CashBackFlow),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("CashBackFlow")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "11",
                Name = PropertyName(() => CancelDestination),
                Getter = BuildGetter(() => CancelDestination),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("CancelDestination")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "12",
                Name = PropertyName(() => OnCashBackIncorrect),
                Getter = BuildGetter(() => OnCashBackIncorrect),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("OnCashBackIncorrect")).SetMethod)
            });
            Properties.Add(new Property
            {
                Index = "13",
                Name = PropertyName(() => CashBackOtherAmt),
                Getter = BuildGetter(() => CashBackOtherAmt),
                Setter = BuildSetter<DeviceConfiguration, string>((GetType().GetProperty("CashBackOtherAmt")).SetMethod)
            });
        }
    }
}
