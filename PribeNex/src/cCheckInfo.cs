/*
 * Holds the four fields read from a check's MICR line and tests them for completeness and read
 * errors. Every field starts as an empty string through Clear, so Validate never sees a field it
 * has not set. Validate returns either "SUCCESS" or a message naming the first field that failed.
 */
namespace PribeNex
{
    using System;
    using System.Linq;

    // get micr data
    public class cCheckInfo
    {
        public string RoutingNumber;
        public string AccountNumber;
        public string CheckNumber;
        public string SerialNumber;

        /// <summary>
        /// Starts with every field empty, which Validate counts as missing.
        /// </summary>
        public cCheckInfo()
        {
            Clear();
        }

        /// <summary>
        /// The serial number may be left out; Clear runs first so every field has a known value
        /// before the arguments are stored.
        /// </summary>
        public cCheckInfo(string routingNumber, string accountNumber, string checkNumber, string serialNumber = "")
        {
            this.Clear();
            RoutingNumber = routingNumber;
            AccountNumber = accountNumber;
            CheckNumber = checkNumber;
            SerialNumber = serialNumber;
        }

        public void Clear()
        {
            RoutingNumber = "";
            AccountNumber = "";
            CheckNumber = "";
            SerialNumber = "";
        }

        /// <summary>
        /// Counts the fields that are not blank and needs at least three, so a check with an empty
        /// serial number can still pass. A '?' is then looked for in the order routing, account,
        /// check, serial, and the first field holding one is reported. Example: routing "12?4" with
        /// the other fields filled gives the routing message even if the serial number also holds a
        /// '?'.
        /// </summary>
        public string Validate()
        {
            string retone = "";
            int numParams = 0;
            if (!string.IsNullOrWhiteSpace(this.RoutingNumber)) numParams = numParams + 1;
            if (!string.IsNullOrWhiteSpace(this.AccountNumber)) numParams = numParams + 1;
            if (!string.IsNullOrWhiteSpace(this.CheckNumber)) numParams = numParams + 1;
            if (!string.IsNullOrWhiteSpace(this.SerialNumber)) numParams = numParams + 1;

            if (numParams > 2)
            {
                if (this.RoutingNumber.Contains('?') == false)
                {
                    if (this.AccountNumber.Contains('?') == false)
                    {
                        if (this.CheckNumber.Contains('?') == false)
                        {
                            if (this.SerialNumber.Contains('?') == false)
                            {
                                retone = "SUCCESS";
                            }
                            else
                            {
                                retone = "Serial Number Read Failure.  Please Try Again.";
                            }
                        }
                        else
                        {
                            retone = "Check Number Read Failure.  Please Try Again.";
                        }
                    }
                    else
                    {
                        retone = "Account Number Read Failure.  Please Try Again.";
                    }
                }
                else
                {
                    retone = "Routing Number Read Failure.  Please Try Again.";
                }
            }
            else
            {
                retone = "Missing Fields.  Please Try Again.";
            }

            return retone;
        }

    }
}
