/*
 * Carries the caller's settings and hooks into a transaction: callbacks, endpoints, proxy choice,
 * AID and brand tables, and the device request and configuration that State's constructor copies
 * and reads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using NorlaZa;

namespace TalroRia
{
    public class Context
    {
        #region Public Instance Fields

        public List<string> DebitAID;
        public List<string> DualAID;
        public Dictionary<string, string> RIDBrand;

        #endregion

        #region Public Instance Properties

        public Action<string> StatusCallback { get; set; }

        /// <summary>
        /// State turns DoIIAS on when either this callback or IIASBINLookupCallback is non-null.
        /// </summary>
        public Func<string, Dictionary<string, string>> IIASCallback { get; set; }

        public Func<Dictionary<string, string>> IIASBINLookupCallback { get; set; }

        public bool IsDebug { get; set; }

        public Action<DeviceTransactionReply> ReplyCallback { get; set; }

        public string StatsURL { get; set; }

        public string TransURL { get; set; }

        /// <summary>
        /// State's constructor calls Equals on the cfg_ strings it reads, so each of them must be
        /// non-null before a State is built.
        /// </summary>
        public InternalDeviceTransactionConfig TransactionConfiguration { get; set; }

        public DeviceTransactionRequest TransactionRequest { get; set; }

        public bool UsePreconfiguredProxy { get; set; }

        public IWebProxy WebProxy { get; set; }

        #endregion

        #region Public Constructors

        public Context()
        {
        }

        #endregion
    }
}
