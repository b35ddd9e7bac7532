using System;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Group 11
    /// </summary>
    public class Cards: DeviceConfiguration
    {
        private string _debit;
        private string _credit;
        private string _ebtCash;
        private string _ebtFoodstamps;
        private string _storeCharge;
        private string _loyalty;
        private string _payPal;
        private string _gift;
        private string _cardConfig_I;
        private string _cardConfig_J;
        private string _cardConfig_K;
        private string _cardConfig_L;
        private string _cardConfig_M;
        private string _cardConfig_N;
        private string _cardConfig_O;
        private string _cardConfig_P;

        /// <summary>
        /// Group index "11" is passed to the base and identifies this whole settings group; each
        /// property below is registered under its own index within that group.
        /// </summary>
        public Cards(): base("11")
        {
            // Each registration ties a terminal index to a property. The name and getter come from
            // lambdas, but the setter is looked up by a string name, so renaming a property
            // without updating that string makes GetProperty return null and the constructor
            // throw.
            this.Properties.Add(new Property
                {
                    Index = "1",
                    Name = PropertyName<string>(() => this.Debit),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.Debit),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("Debit").SetMethod)
                }
                );
            // Indices here run from "1" to "16" with no gaps, in the same order as the card
            // definitions 1 to 16 in the property summaries.
            this.Properties.Add(new Property
                {
                    Index = "2",
                    Name = PropertyName<string>(() => this.Credit),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.Credit),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("Credit").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "3",
                    Name = PropertyName<string>(() => this.EBTCash),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.EBTCash),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("EBTCash").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "4",
                    Name = PropertyName<string>(() => this.EBTFoodstamps),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.EBTFoodstamps),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("EBTFoodstamps").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "5",
                    Name = PropertyName<string>(() => this.StoreCharge),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.StoreCharge),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("StoreCharge").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "6",
                    Name = PropertyName<string>(() => this.Loyalty),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.Loyalty),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("Loyalty").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "7",
                    Name = PropertyName<string>(() => this.PayPal),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.PayPal),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("PayPal").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "8",
                    Name = PropertyName<string>(() => this.Gift),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.Gift),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("Gift").SetMethod)
                }
                );
            // From index "9" onward the properties carry the generic CardConfig_I to CardConfig_P
            // names. Index "9" maps to I, and so on up to "16" for P.
            this.Properties.Add(new Property
                {
                    Index = "9",
                    Name = PropertyName<string>(() => this.CardConfig_I),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_I),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_I").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "10",
                    Name = PropertyName<string>(() => this.CardConfig_J),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_J),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_J").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "11",
                    Name = PropertyName<string>(() => this.CardConfig_K),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_K),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_K").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "12",
                    Name = PropertyName<string>(() => this.CardConfig_L),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_L),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_L").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "13",
                    Name = PropertyName<string>(() => this.CardConfig_M),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_M),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_M").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "14",
                    Name = PropertyName<string>(() => this.CardConfig_N),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_N),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_N").SetMethod)
                }
                );
            this.Properties.Add(new Property
                {
                    Index = "15",
                    Name = PropertyName<string>(() => this.CardConfig_O),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_O),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_O").SetMethod)
                }
                );
            // This is the last entry, so this group registers exactly sixteen properties. A new
            // card definition needs both a new property and a new registration here.
            this.Properties.Add(new Property
                {
                    Index = "16",
                    Name = PropertyName<string>(() => this.CardConfig_P),
                    Getter = DeviceConfiguration.BuildGetter<string>(() => this.CardConfig_P),
                    Setter = DeviceConfiguration.BuildSetter<DeviceConfiguration, string>(this.GetType().GetProperty("CardConfig_P").SetMethod)
                }
                );
        }

        /// <summary>
        /// Main Debit card prompted or unprompted.
        /// <para />Card Definition 1 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string Debit
        {
            get { return this._debit; }
            // None of the card setters validates its value. Any string, including null or a string
            // longer than the six flag positions, is stored as it is, unlike the checked setters
            // in CompatibilityFlags.
            set
            {
                // The value is stored without trimming or copying, so the getter returns exactly
                // what was assigned.
                this._debit = value;
            }
        }

        /// <summary>
        /// Main Credit card prompted or unprompted.
        /// <para />Card Definition 2 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string Credit
        {
            get { return this._credit; }
            set
            {
                this._credit = value;
            }
        }

        /// <summary>
        /// (Optional) prompted or unprompted.
        /// <para />Card Definition 3 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string EBTCash
        {
            get { return this._ebtCash; }
            set
            {
                this._ebtCash = value;
            }
        }

        /// <summary>
        /// (Optional) prompted or unprompted.
        /// <para />Card Definition 4 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string EBTFoodstamps
        {
            get { return this._ebtFoodstamps; }
            set
            {
                this._ebtFoodstamps = value;
            }
        }

        /// <summary>
        /// (Optional) prompted or unprompted.
        /// <para />Card Definition 5 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string StoreCharge
        {
            get { return this._storeCharge; }
            set
            {
                this._storeCharge = value;
            }
        }

        /// <summary>
        /// (Optional) prompted or unprompted.
        /// <para />Card Definition 6 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string Loyalty
        {
            get { return this._loyalty; }
            set
            {
                this._loyalty = value;
            }
        }

        /// <summary>
        /// Card Definition 7 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string PayPal
        {
            get { return this._payPal; }
            set
            {
                this._payPal = value;
            }
        }

        /// <summary>
        /// Card Definition 8 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string Gift
        {
            get { return this._gift; }
            set
            {
                this._gift = value;
            }
        }

        /// <summary>
        /// Card Definition 9 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_I
        {
            get { return this._cardConfig_I; }
            set
            {
                // The generic card slots behave exactly like the named ones: there is no
                // validation, and the value is stored unchanged.
                this._cardConfig_I = value;
            }
        }

        /// <summary>
        /// Card Definition 10 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_J
        {
            get { return this._cardConfig_J; }
            set
            {
                this._cardConfig_J = value;
            }
        }

        /// <summary>
        /// Card Definition 11 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_K
        {
            get { return this._cardConfig_K; }
            set
            {
                this._cardConfig_K = value;
            }
        }

        /// <summary>
        /// Card Definition 12 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_L
        {
            get { return this._cardConfig_L; }
            set
            {
                this._cardConfig_L = value;
            }
        }

        /// <summary>
        /// Card Definition 13 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_M
        {
            get { return this._cardConfig_M; }
            set
            {
                this._cardConfig_M = value;
            }
        }

        /// <summary>
        /// Card Definition 14 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_N
        {
            get { return this._cardConfig_N; }
            set
            {
                this._cardConfig_N = value;
            }
        }

        /// <summary>
        /// Card Definition 15 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_O
        {
            get { return this._cardConfig_O; }
            set
            {
                this._cardConfig_O = value;
            }
        }

        /// <summary>
        /// Card Definition 16 [1~6 Card Definition Flags]: Set True [1] or False [0] Flag Options
        /// </summary>
        public string CardConfig_P
        {
            get { return this._cardConfig_P; }
            set
            {
                this._cardConfig_P = value;
            }
        }

    }
}
