/*
 * Wraps a payment terminal device object so callers can drive it with one method per command, and
 * builds the parameter lists each command needs. Most methods follow the same path: put one
 * command id in a list, put the request values under key 0, put empty response placeholders under
 * key 0, and hand all of it to Execute on the shared device object. The _online flag is set after
 * Online succeeds and cleared only when the device callback reports Offline, and most transaction
 * commands refuse to run unless it is set. Device events arrive through PinPadCallback and are
 * then passed on to the client callback. Helpers also turn EMV reply hex strings into tags, XML
 * into configuration entries, and file bytes into chunked FileWrite records.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using TaldeTo.Devices;
using TaldeTo.Devices.Ingenico;
using System.Xml.Linq;
using System.IO;
using System.Collections;
using System.Security.Cryptography;

namespace IngenicoCommands
{
    /// <summary>
    /// Holds one device object from construction until Disconnect or Dispose. After that the field
    /// is null, so a new Commands instance is needed.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Set to true only after Online's Execute returns, and set back to false only in
        /// PinPadCallback when an Offline event arrives. Configure needs it false, and the
        /// transaction commands need it true.
        /// </summary>
        private bool _online = false;
        /// <summary>
        /// Public step letters and suspend-step value for callers; this class only passes step
        /// strings through to the EMV initiation and status requests as they are given.
        /// </summary>
        public const string STEP_LIST = "ABCDEFGHIJKLMNOPQRST";
        public const string SUSPEND_STEP_H = "H";

        #region Fields
        private Ingenico _ingenico;
        /// <summary>
        /// Receives every event from PinPadCallback after local state is updated. It stays null
        /// until ClientCallback is set, and while null, events are simply not forwarded.
        /// </summary>
        private Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> _clientCallback;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Write-only, so it can be assigned or replaced at any time, even while the device is
        /// connected. PinPadCallback reads the field each time an event arrives.
        /// </summary>
        public Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> ClientCallback
        {
            set
            {
                _clientCallback = value;
            }
        }

        /// <summary>
        /// False both when the device object reports no connection and when it has already been
        /// disposed and set to null.
        /// </summary>
        public bool Connected
        {
            get
            {
                return _ingenico != null && _ingenico.Connected;
            }
        }

        /// <summary>
        /// Returns an empty string once the device object has been disposed, rather than throwing.
        /// </summary>
        public string NotConnectedMessage
        {
            get
            {
                return _ingenico != null ? _ingenico.NotConnectedMessage : "";
            }
        }
        #endregion Properties

        #region Construction and Destruction

        /// <summary>
        /// PinPadCallback is passed to the device object here, so device events reach this instance
        /// from the moment of construction, before Connect is called.
        /// </summary>
        public Commands()
        {
            _ingenico = new Ingenico(PinPadCallback);
        }
        #endregion

        #region Device management
        /// <summary>
        /// Forwards the settings as they are; no online or offline state is changed by connecting.
        /// </summary>
        public void Connect(CommSettings commSettings)
        {
            _ingenico.Connect(commSettings);
        }

        /// <summary>
        /// Sends Offline first, while the link is still open, then closes the link and releases the
        /// device object. The _online flag is not cleared here directly; that only happens if the
        /// device answers with an Offline event through PinPadCallback.
        /// </summary>
        public void Disconnect()
        {
            Offline();
            _ingenico.Disconnect();
            Dispose();
        }

        /// <summary>
        /// Nulls the field after disposing it, which is what makes Connected report false. Every
        /// other command method uses _ingenico without a null check.
        /// </summary>
        public void Dispose()
        {
            _ingenico.Dispose();
            _ingenico = null;
        }
        #endregion Device management

        /// <summary>
        /// Needs no online state. It sends an empty request and expects no response fields, like
        /// most commands here.
        /// </summary>
        public void Reboot()
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Reboot);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>());
            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());
            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Passes the group and index strings through and returns whatever list the device object
        /// produces.
        /// </summary>
        public List<ValueParameter> GetConfiguration(string dfsGroup, string dfsIndex)
        {
            return _ingenico.GetConfiguration(dfsGroup, dfsIndex);

        }
        public void GetConfiguration(DeviceConfiguration config)
        {
            _ingenico.GetConfiguration(config);
        }

        /// <summary>
        /// Configuration is refused while _online is true. Call Offline and wait for its callback
        /// first, because only that callback clears the flag.
        /// </summary>
        public void Configure(DeviceConfiguration config)
        {
           if (_online)
            throw new ApplicationException("Device must be OFFLINE.");
            _ingenico.Configure(config);
        }

        /// <summary>
        /// Unlike the other overload, this one does not check the _online flag. BuildIngenicoConfig
        /// produces the list form it accepts.
        /// </summary>
        public void Configure(List<DFSParameter> listConfig)
        {
            _ingenico.Configure(listConfig);
        }

        /// <summary>
        /// Each reader flag is tri-state: true sends "1", false sends "0", and null sends "2". For
        /// example, CardReader(true, null, false) sends MSR "1", contactless "2", SMC "0", with the
        /// parse flag always "1".
        /// </summary>
        public void CardReader(bool? msr, bool? contactless, bool? smc)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.CardRead);

            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>() 
            { 
                new ValueParameter{ ParameterId = ParameterId.CardReadREQParseFlag, Value = "1"},
                new ValueParameter{ ParameterId = ParameterId.CardReadREQMSRFlag, Value = msr.HasValue ? (msr.Value ? "1" : "0") : "2"},
                new ValueParameter{ ParameterId = ParameterId.CardReadREQContactlessFlag, Value = contactless.HasValue ? (contactless.Value ? "1" : "0") : "2"},
                new ValueParameter{ ParameterId = ParameterId.CardReadREQSMCFlag, Value = smc.HasValue ? (smc.Value ? "1" : "0") : "2"} 
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Turns the booleans into a digit string in argument order. For example, (true, false,
        /// true) becomes "101". With no arguments the string is never appended to, so the value
        /// sent stays null.
        /// </summary>
        public void SetAllowedPayments(params bool[] allowedPayments)
        {
            String allowedPaymentsString = null;

            foreach (bool j in allowedPayments)
            {
                // Appending to a null string starts from empty, so the first flag alone forms the
                // first character.
                allowedPaymentsString += (j == false) ? "0" : "1";
            }

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.CardStatus);

            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter() { ParameterId = ParameterId.CardStatusREQEnablePaymentArray, Value = allowedPaymentsString});
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Both request ids are fixed at "0000". The response list holds placeholders for the
        /// returned app and parameter ids, but they are not read back here.
        /// </summary>
        public void Online()
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Online);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>()
            {
                new ValueParameter{ ParameterId = ParameterId.OnlineREQAppId, Value = "0000"},
                new ValueParameter{ ParameterId = ParameterId.OnlineREQParamId, Value = "0000"}
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { new ValueParameter { ParameterId = ParameterId.OnlineRESAppId
                        }, new ValueParameter {
                            ParameterId = ParameterId.OnlineRESParamId
                        } });

            _ingenico.Execute(cmd_ids, request, null, response);
            // The flag is set only after Execute returns; if Execute throws, the instance stays
            // offline.
            _online = true;
        }

        /// <summary>
        /// Sends a fixed reason code "0000". It does not touch _online; the flag drops only when
        /// the device reports Offline through PinPadCallback.
        /// </summary>
        public void Offline()
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Offline);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>()
            {
                new ValueParameter{ ParameterId = ParameterId.OfflineREQReasonCode, Value = "0000"}
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Asks the device to include the current form name ("01") and lists three status fields to
        /// be filled. This method returns nothing, so callers see the status only through other
        /// channels, such as the callback.
        /// </summary>
        public void Status()
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Status);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>()
            {
                new ValueParameter{ ParameterId = ParameterId.StatusREQGetCurrentFormName, Value = "01"}
            });
            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>()   { new ValueParameter { ParameterId = ParameterId.StatusRESStatusIndicator
                        }, new ValueParameter {
                            ParameterId = ParameterId.StatusRESCurrentDisplayText
                        }, new ValueParameter {
                            ParameterId = ParameterId.StatusRESCurrentFormName
                        }
                    });
            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Needs the online state and always asks the device to clear the line display.
        /// </summary>
        public void HardReset()
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.HardReset);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>()
            {
                new ValueParameter{ ParameterId = ParameterId.HardResetREQClearLineDisplay, Value = "1"}
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Sends the enum's numeric value as plain decimal text, with no padding. For example, a
        /// member with value 2 is sent as "2".
        /// </summary>
        public void SoftReset(ResetType resetType)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.SoftReset);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>()
            {
                new ValueParameter{ ParameterId = ParameterId.SoftResetREQResetType, Value =( (int)resetType).ToString()}
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// Starts an EMV flow as a single packet: status "00", packet number "0", packet type "0".
        /// Both step strings are forwarded as given, with no checking, so their format rules belong
        /// to the caller.
        /// </summary>
        public void EMVTransactionInitiation(string emvStatusSteps, string emvSuspendSteps)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.EMVTransactionInitiation);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>()
            {
                new ValueParameter{ ParameterId = ParameterId.EMVInitiationREQStatus, Value = "00"},
                new ValueParameter{ ParameterId = ParameterId.EMVInitiationREQCurrentPacketNbr, Value = "0"},
                new ValueParameter{ ParameterId = ParameterId.EMVInitiationREQPacketType, Value = "0"},
                new ValueParameter{ ParameterId = ParameterId.EMVInitiationREQUpdateStepList, Value = emvStatusSteps},
                new ValueParameter{ ParameterId = ParameterId.EMVInitiationREQSuspendStepList, Value = emvSuspendSteps}
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { new ValueParameter { ParameterId = ParameterId.EMVInitiationRESStatus
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVInitiationRESCurrentPacketNbr
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVInitiationRESPacketType
                        } });
            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// Uses the same single-packet header and step-list pass-through as
        /// EMVTransactionInitiation. The long response list only names the status fields to be
        /// filled; none of them is read back in this method.
        /// </summary>
        public void EMVStatus(string emvStatusSteps, string emvSuspendSteps)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.EMVStatus);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>()
            {
                new ValueParameter{ ParameterId = ParameterId.EMVStatusREQStatus, Value = "00"},
                new ValueParameter{ ParameterId = ParameterId.EMVStatusREQCurrentPacketNbr, Value = "0"},
                new ValueParameter{ ParameterId = ParameterId.EMVStatusREQPacketType, Value = "0"},
                new ValueParameter{ ParameterId = ParameterId.EMVStatusREQUpdateStepList, Value = emvStatusSteps},
                new ValueParameter{ ParameterId = ParameterId.EMVStatusREQSuspendStepList, Value = emvSuspendSteps}
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { new ValueParameter { ParameterId = ParameterId.EMVStatusRESStatus
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESCurrentPacketNbr
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESPacketType
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESTransactionCode
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF1ChipCard
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF2EMVStarted
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF3EMVCompleted
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF4LanguageSelected
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF5AppSelected
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF6AppConfirmed
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF7RewardReqReceived
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF8PaymentTypeReceived
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF9AmountConfirmed
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF10LastPinTry
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF11OfflinePinEntered
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF12AccountTypeSelected
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF13AuthReqSent
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF14AuthResReceived
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF15ConfirmationResSent
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF16TransactionCancelled
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF17CardCannotRead
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF18CardOrAppBlocked
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF19ErrorDetected
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF20PrematureCardRemoval
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF21CardNotSupported
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF22MACVerification
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF23PostConfirmStartToWait
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF24SignatureRequest
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF25TransactionPreparationSent
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF26EMVFlowSuspended
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF27OnlinePinRequested
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF28CurrentEMVStep
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF29Reserved
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF30Reserved
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF31EMVCashback
                        }, new ValueParameter {
                            ParameterId = ParameterId.EMVStatusRESF32ContactlessStaus
                        }
                    });

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// The force-type flag is always "0". The amount is optional: when it is null, no amount
        /// parameter is added at all, and the device receives only the two type fields.
        /// </summary>
        public void SetPaymentType(char paymentType, string amount)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.PaymentType);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.PaymentTypeREQForceType, Value = 0.ToString() });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.PaymentTypeREQType, Value = paymentType.ToString() });
            // The character three places from the end is removed, which assumes exactly two
            // decimals after a single separator. For example, "12.34" (length 5) loses index 2 and
            // becomes "1234". An input shorter than three characters makes Remove throw.
            if (amount != null)
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.PaymentTypeREQAmount, Value = amount.Remove(amount.Length - 3, 1) });//Amounts must be sent without dot or comma.
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { new ValueParameter { ParameterId = ParameterId.PaymentTypeRESForceType
                        }, new ValueParameter {
                            ParameterId = ParameterId.PaymentTypeRESType
                        }, new ValueParameter {
                            ParameterId = ParameterId.PaymentTypeRESAmount
                        } });

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// The transaction type string is sent as given. Only online state is checked.
        /// </summary>
        public void SetTransactionType(string transactionType)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.TransactionType);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>() { new ValueParameter { ParameterId = ParameterId.TransactionTypeREQTransactionType, Value = transactionType } });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Uses the same two-decimal rule as SetPaymentType: "100,00" becomes "10000". Unlike
        /// SetPaymentType, a null amount is not allowed here and will throw when Remove is called.
        /// </summary>
        public void Amount(string amount)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Amount);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>() { new ValueParameter { ParameterId = ParameterId.AmountREQAmount, Value = amount.Remove(amount.Length - 3, 1) } });//Amounts must be sent without dot or comma.

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// Convenience overload with a fixed prompt index and form name. It needs no online state,
        /// like the overload it calls.
        /// </summary>
        public void SignatureRequest()
        {
            SignatureRequest("165", "SIGN.K3Z");
        }
        /// <summary>
        /// Both strings are sent as given. No response fields are requested.
        /// </summary>
        public void SignatureRequest(string promptIndex, string formName)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Signature);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>() 
            {
                new ValueParameter{ ParameterId = ParameterId.SignatureREQPromptIndex, Value = promptIndex},
                new ValueParameter{ ParameterId = ParameterId.SignatureREQFormName, Value = formName}
            });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// The only request besides EMVAuthorizationResponse that passes tags. The caller's list
        /// goes in under key 0 of the additional-request dictionary, so the tags travel with the
        /// single-packet header values.
        /// </summary>
        public void EMVTerminalCapabilities(List<Tag> tags)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.EMVTerminalCapabilities);

            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>() 
            {
                new ValueParameter{ ParameterId = ParameterId.EMVTerminalCapabilitiesREQStatus, Value = "00"},
                new ValueParameter{ ParameterId = ParameterId.EMVTerminalCapabilitiesREQCurrentPacketNbr, Value = "0"},
                new ValueParameter{ ParameterId = ParameterId.EMVTerminalCapabilitiesREQPacketType, Value = "0"}
            });

            Dictionary<int, List<Tag>> add_request = new Dictionary<int, List<Tag>>();
            add_request.Add(0, tags);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, add_request, response);
        }

        /// <summary>
        /// Sends an empty request and lists name and version placeholders for the device to fill.
        /// The values are not returned from this method.
        /// </summary>
        public void ApplicationId()
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.ApplicationId);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            request.Add(0, new List<ValueParameter>() { });

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>()
            {
                new ValueParameter() {ParameterId = ParameterId.ApplicationIdRESApplicationName}, 
                new ValueParameter() {ParameterId = ParameterId.ApplicationIdRESApplicationVersion}
            });

            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// The parameter order is fixed: account number, a single 0x1C separator character, expiry
        /// date, then discretionary data only when it is non-empty, and finally the CVV. A null or
        /// empty discretionary value leaves that parameter out rather than sending an empty field.
        /// </summary>
        public void Account(string account, string expirationDate, string cvv, string discretionaryData)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Account);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AccountREQAccountNumber, Value = account });
            // The separator is built as a one-character string from the control code so it is sent
            // as a separate parameter between the account and expiry fields.
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AccountREQCVVSeparator, Value = new string((char)0x1C, 1) });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AccountREQExpDate, Value = expirationDate });
            if (discretionaryData != null && discretionaryData.Length > 0)
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AccountREQDiscretionaryData, Value = discretionaryData });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AccountREQCVVNumber, Value = cvv });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>()
            { 
                new ValueParameter{ ParameterId = ParameterId.AccountRESStatus}
            });

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// Each tag id becomes its own TagList parameter, in array order, after the four header
        /// values. An empty array sends only the header, and a null array throws in the foreach.
        /// </summary>
        public void SetTagData(string[] tagIds, string commandType)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.EMVSetTagData);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVSetTagDAtaREQStatus, Value = "00" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVSetTagDAtaREQCurrentPacketNbr, Value = "0" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVSetTagDAtaREQPacketType, Value = "0" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVSetTagDAtaREQCommandType, Value = commandType});
            foreach (string tagId in tagIds)
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVSetTagDAtaREQTagList, Value = tagId });
            request.Add(0, ValueParameters);
            
            {
            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { 
                new ValueParameter {ParameterId = ParameterId.EMVSetTagDAtaRESStatus},
                new ValueParameter {ParameterId = ParameterId.EMVSetTagDAtaRESCurrentPacketNbr},
                new ValueParameter {ParameterId = ParameterId.EMVSetTagDAtaRESPacketType}
            });
            _ingenico.Execute(cmd_ids, request, null, response);
            }
       }

        /// <summary>
        /// Requests one tag id and returns the Value of the EMVTag placeholder. This relies on
        /// Execute filling the placeholder objects in response[0] in place, since that same object
        /// is read afterwards.
        /// </summary>
        public string GetTagData(string tagId, string commandType)
        {
            if (!_online)
                throw new ApplicationException("Device must be ONLINE.");

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.EMVGetTagData);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVGetTagDAtaREQStatus, Value = "00" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVGetTagDAtaREQCurrentPacketNbr, Value = "0" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVGetTagDAtaREQPacketType, Value = "0" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVGetTagDAtaREQCommandType, Value = commandType });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.EMVGetTagDAtaREQTagList, Value = tagId });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() {
                new ValueParameter {ParameterId = ParameterId.EMVGetTagDAtaRESStatus},
                new ValueParameter {ParameterId = ParameterId.EMVGetTagDAtaRESCurrentPacketNbr},
                new ValueParameter {ParameterId = ParameterId.EMVGetTagDAtaRESPacketType},
                new ValueParameter {ParameterId = ParameterId.EMVGetTagDAtaRESEMVTag}
            });
            _ingenico.Execute(cmd_ids, request, null, response);

            // FirstOrDefault finds the placeholder added above, so the lookup only comes back
            // empty if Execute removes it from the list.
            return response[0].FirstOrDefault(x => x.ParameterId == ParameterId.EMVGetTagDAtaRESEMVTag).Value;
        }

        /// <summary>
        /// Lengths are formatted with "D2", which pads to at least two digits: 5 becomes "05",
        /// while 123 stays "123". The format specifier is left out when it is null, empty or
        /// whitespace. No online check is made.
        /// </summary>
        public void NumericInputRequest(string dispayCharacter, int minInputLength, int maxInputLength, string prompt,string formatSpecifier, string formName)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.NumericInput);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.NumericInputREQDisplayChar, Value = dispayCharacter });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.NumericInputREQMinInputLength, Value = minInputLength.ToString("D2") });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.NumericInputREQMaxInputLength, Value = maxInputLength.ToString("D2") });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.NumericInputREQPromptIndex, Value = prompt });
            if (!String.IsNullOrWhiteSpace(formatSpecifier))
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.NumericInputREQFormatSpecifier, Value = formatSpecifier });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.NumericInputREQFormSpecificIndex, Value = formName });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// Sends only the form number unless both textElement and prompt are non-null. In that case
        /// it adds one text element, typed "T", with its id and prompt. If only one of the two is
        /// given, both are dropped.
        /// </summary>
        public void FormEntryRequest(string formName, string textElement, string prompt)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.FormEntry);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQFormNumber, Value = formName });
            if (textElement != null && prompt != null)
            {
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQTypeOfElement, Value = "T" });
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQTextElementId, Value = textElement });
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQPromptIdx, Value = prompt });
            }
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());

            _ingenico.Execute(cmd_ids, request, null, response);

        }
        /// <summary>
        /// elementType, elementId and value are read as parallel arrays driven by elementType's
        /// length, and buttonId and buttonState are parallel arrays driven by buttonId's length.
        /// Shorter companion arrays throw IndexOutOfRangeException, and extra entries are ignored.
        /// All element triples are written before any button pairs.
        /// </summary>
        public void FormEntryRequest(string formName, FormElementType[] elementType, string[] elementId, string[] value, string[] buttonId, string[] buttonState)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.FormEntry);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQFormNumber, Value = formName });
            for (int i = 0; i < elementType.Length; i++)
            {
                // The enum's numeric value is cast to a char, so each element type is sent as a
                // single character whose code is that value.
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQTypeOfElement, Value = new string((char)(int)elementType[i], 1) });
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQTextElementId, Value = elementId[i] });
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQPromptIdx, Value = value[i] });
            }
            for (int i = 0; i < buttonId.Length; i++)
            {
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQButtonId, Value = buttonId[i] });
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FormEntryREQButtonState, Value = buttonState[i] });
            }
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());

            _ingenico.Execute(cmd_ids, request, null, response);

        }
        /// <summary>
        /// The signature prompt index is sent only when signatureOnRequest is true; otherwise
        /// signaturePromptIdx is ignored. Both numbers are sent as plain decimal text with no
        /// padding.
        /// </summary>
        public void TermsAndConditions(bool signatureOnRequest, int textNumber, int signaturePromptIdx, string formName)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.TermsAndConditions);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.TermsAndConditionsREQSignatureOnAccept, Value = signatureOnRequest ? "1" : "0" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.TermsAndConditionsREQTextNumber, Value = textNumber.ToString() });
            if (signatureOnRequest)
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.TermsAndConditionsREQSignaturePromptIdx, Value = signaturePromptIdx.ToString() });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.TermsAndConditionsREQFormInfo, Value = formName });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());

            _ingenico.Execute(cmd_ids, request, null, response);

        }
        /// <summary>
        /// Uses the same layout and rules as NumericInputRequest, but with the alpha input
        /// parameter ids: lengths padded to two digits and the format specifier left out when
        /// blank.
        /// </summary>
        public void AlphaInputRequest(string dispayCharacter, int minInputLength, int maxInputLength, string prompt, string formatSpecifier, string formName)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.AlphaInput);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AlphaInputREQDisplayChar, Value = dispayCharacter });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AlphaInputREQMinInputLength, Value = minInputLength.ToString("D2") });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AlphaInputREQMaxInputLength, Value = maxInputLength.ToString("D2") });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AlphaInputREQPromptIndex, Value = prompt });
            if (!String.IsNullOrWhiteSpace(formatSpecifier))
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AlphaInputREQFormatSpecifier, Value = formatSpecifier });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.AlphaInputREQFormSpecificId, Value = formName });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// The three arrays are parallel and driven by formElementType's length, sending one
        /// type/id/data triple per element in order. The element type is sent as a single character
        /// from its enum value, as in FormEntryRequest.
        /// </summary>
        public void UpdateFormElement(FormElementType[] formElementType, string[] elementId, string[] elementData)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.UpdateFormElement);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            for (int i = 0; i < formElementType.Length; i++)
            {
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.UpdateFormElementREQElementTypeToChange, Value = new string((char)(int)formElementType[i], 1) });
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.UpdateFormElementREQIdOfFieldToChange, Value = elementId[i] });
                ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.UpdateFormElementREQNewFieldData, Value = elementData[i] });

            }
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>());

            _ingenico.Execute(cmd_ids, request, null, response);

        }

        /// <summary>
        /// Called by the device object for each event. Offline is the only command that changes
        /// local state, and it clears _online before the client sees the event, so a client handler
        /// that checks state after Offline already sees the instance as offline.
        /// </summary>
        public void PinPadCallback(CommandId c, List<KeyValuePair<string, string>> parameters, List<Tag> tags, bool isDeviceBound)
        {
            switch (c)
            {
                case CommandId.Offline:
                    this._online = false;
                    break;

                default:
                    break;
            }

            // The event is forwarded unchanged, including the isDeviceBound flag. With no client
            // callback set, it is dropped after the state update.
            if (_clientCallback != null)
                _clientCallback(c, parameters, tags, isDeviceBound);
        }

        /// <summary>
        /// Builds the Authorization reply from the device's own request and the host's response,
        /// both given as key/value lists. The serial number and POS transaction number are echoed
        /// back from the request keys, so each key must be present or First throws
        /// InvalidOperationException.
        /// </summary>
        public void AuthorizationResponse(Disposition disposition, string dispositionText, List<KeyValuePair<string, string>> request, List<KeyValuePair<string, string>> response)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.Authorization);
            Dictionary<int, List<ValueParameter>> request_values = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();

            ValueParameters.Add(new ValueParameter()
            {
                ParameterId = ParameterId.AuthorizationRESPinPadSerialNumber,
                Value = request.Where(x => x.Key.Equals("AuthorizationREQPinPadSerialNumber")).First().Value
            });
            ValueParameters.Add(new ValueParameter()
            {
                ParameterId = ParameterId.AuthorizationRESPOSTransactionNumber,
                Value = request.Where(x => x.Key.Equals("AuthorizationREQPOSTransactionNumber")).First().Value
            });
            // Only Approved produces "A?". Every other disposition, including Verified, Online and
            // Offline, produces "E?".
            ValueParameters.Add(new ValueParameter()
            {
                ParameterId = ParameterId.AuthorizationRESResponseCode,
                Value = disposition == Disposition.Approved ? "A?" : "E?"
            });
            // The approval code falls back to six spaces when the host response has no AuthCode
            // key or has an empty AuthCode value. Otherwise the value is sent as given, with no
            // padding or trimming.
            var auth_merchCus = response.Where(x => x.Key.Equals("AuthCode"));
            if (auth_merchCus.Count() == 0)
                ValueParameters.Add(new ValueParameter()
                {
                    ParameterId = ParameterId.AuthorizationRESApprovalCode,
                    Value = "      "
                });
            else
            {
                string auth = response.Where(x => x.Key.Equals("AuthCode")).First().Value;
                ValueParameters.Add(new ValueParameter()
                {
                    ParameterId = ParameterId.AuthorizationRESApprovalCode,
                    Value = auth.Length == 0 ? "      " : auth
                });
            }
            // The date uses the local clock in two-digit year, month, day order, so it follows the
            // machine's time zone.
            DateTime now = DateTime.Now;
            ValueParameters.Add(new ValueParameter()
            {
                ParameterId = ParameterId.AuthorizationRESTodaysDate,
                Value = now.ToString("yyMMdd")
            });
            // The disposition text is sent as the prompt index field without being formatted.
            ValueParameters.Add(new ValueParameter()
            {
                ParameterId = ParameterId.AuthorizationRESPromptIndexNumber,
                Value = dispositionText
            });

            request_values.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response_values = new Dictionary<int, List<ValueParameter>>();
            response_values.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request_values, null, response_values);

        }

        /// <summary>
        /// Sends the EMV authorization reply: a single-packet header plus a tag list made from the
        /// host's EMV reply tags, with extra tags added according to the disposition. The request
        /// list is not read here; only the response list feeds GetTagList.
        /// </summary>
        public void EMVAuthorizationResponse(Disposition disposition, bool isPartial, List<KeyValuePair<string, string>> request, List<KeyValuePair<string, string>> response)
        {

            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.EMVAuthorizationResponse);
            Dictionary<int, List<ValueParameter>> request_values = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();

            ValueParameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationResponseRESStatus, Value = "00" });
            ValueParameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationResponseRESCurrentPacketNbr, Value = "0" });
            ValueParameters.Add(new ValueParameter() { ParameterId = ParameterId.EMVAuthorizationResponseRESPacketType, Value = "0" });

            request_values.Add(0, ValueParameters);

            Dictionary<int, List<Tag>> tag_request = new Dictionary<int, List<Tag>>();
            List<Tag> TagParmeters = GetTagList(disposition, response);

            // Declined and Error both add tag 4100. This check is separate from the chain below,
            // so a declined partial reply carries both tags.
            if (disposition == Disposition.Declined || disposition == Disposition.Error)
            {
                byte[] actionCode = new byte[] { 48 };
                TagParmeters.Add(new Tag(4100, actionCode));
            }
            // isPartial is checked first and overrides the disposition for tag 4113. Without it,
            // Verified, Online and Offline each get their own two-byte value. Approved, Declined
            // and Error add no 4113 tag here.
            if (isPartial)
            {
                byte[] approvalStatus = new byte[] { 0x31, 0x30 };
                TagParmeters.Add(new Tag(4113, approvalStatus));
            }
            else if (disposition == Disposition.Verified)
            {
                byte[] approvalStatus = new byte[] { 0x30, 0x31 };
                TagParmeters.Add(new Tag(4113, approvalStatus));
            }
            else if (disposition == Disposition.Online)
            {
                byte[] approvalStatus = new byte[] { 0x35, 0x35 };
                TagParmeters.Add(new Tag(4113, approvalStatus));
            }
            else if (disposition == Disposition.Offline)
            {
                byte[] approvalStatus = new byte[] { 0x30, 0x35 };
                TagParmeters.Add(new Tag(4113, approvalStatus));
            }

            tag_request.Add(0, TagParmeters);

            Dictionary<int, List<ValueParameter>> response_values = new Dictionary<int, List<ValueParameter>>();
            response_values.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request_values, tag_request, response_values);
        }

        /// <summary>
        /// Parses the host's "EMVReplyTags" hex string into tags and makes sure tag 138 is
        /// included. Only the first entry with that key is used. When the key is missing or null,
        /// the list holds only the default 138 tag chosen by disposition.
        /// </summary>
        public static List<Tag> GetTagList(Disposition disposition, List<KeyValuePair<string, string>> response)
        {
            List<Tag> TagParmeters = new List<Tag>();
            IEnumerable<KeyValuePair<string, string>> replyTags = response.Where(x => x.Key.Equals("EMVReplyTags"));
            string emvReplyTags = null;
            if (replyTags.Count() > 0)
                emvReplyTags = replyTags.First().Value;
            bool cardTypeFound = false;
            if (emvReplyTags != null)
            {
                int tagId = 0;
                int i = 0;
                // Each record is read as tag id, a one-byte length, then the value, all as hex
                // text. For example, "8A023030" gives id "8A", then length "02", which means 4 hex
                // characters, then value "3030", which becomes the bytes 0x30 0x30. The index then
                // moves to 8, which ends the loop.
                while (i < emvReplyTags.Length)
                {
                    bool found = false;
                    string tagIdStr = null;
                    int length = 2;
                    // The tag id grows two hex characters at a time until Tag.IsEMVTag accepts it.
                    // This lets ids of one, two or more bytes be read without a length prefix. If
                    // no prefix is ever accepted, Substring eventually runs past the end of the
                    // string and throws.
                    while (!found)
                    {
                        tagIdStr = emvReplyTags.Substring(i, length);
                        tagId = Int32.Parse(tagIdStr, System.Globalization.NumberStyles.AllowHexSpecifier);
                        if (Tag.IsEMVTag(tagId))
                        {
                            found = true;
                        }
                        else
                        {
                            length += 2;
                        }
                    }
                    // Remembers whether the host already sent tag 8A, compared ignoring case, so
                    // the default below is not added a second time.
                    if (!cardTypeFound)
                        cardTypeFound = tagIdStr.Equals("8A", StringComparison.InvariantCultureIgnoreCase);
                    i += length;
                    string tagLengthStr = emvReplyTags.Substring(i, 2);
                    i += 2;
                    // The length field is one byte counting value bytes, so it is doubled to get
                    // hex characters. That caps a single value at 255 bytes, which is 510
                    // characters.
                    length = 2 * Int32.Parse(tagLengthStr, System.Globalization.NumberStyles.AllowHexSpecifier);
                    string tagValue = emvReplyTags.Substring(i, length);
                    byte[] tagBytes = new byte[length / 2];
                    int j = 0;
                    int k = 0;
                    // Converts each pair of hex characters into one byte. An odd or non-hex value
                    // makes Byte.Parse throw FormatException.
                    while (j < tagValue.Length)
                    {
                        tagBytes[k] = Byte.Parse(tagValue.Substring(j, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        j += 2;
                        k++;
                    }
                    TagParmeters.Add(new Tag(tagId, tagBytes));
                    i += length;
                }
            }
            // 138 is 0x8A, the same id the parse loop looks for. It is added only when the host
            // sent none. Approved, Declined and every other disposition each get a fixed two-byte
            // value.
            if (!cardTypeFound)
            {
                byte[] tagValue = new byte[2];
                if (disposition == Disposition.Approved)
                    tagValue = new byte[] { 0x30, 0x30 };
                else if (disposition == Disposition.Declined)
                    tagValue = new byte[] { 0x5a, 0x33 };
                else
                    tagValue = new byte[] { 0x30, 0x35 };
                TagParmeters.Add(new Tag(138, tagValue));
            }
            return TagParmeters;
        }

        /// <summary>
        /// Returns the device object's dictionary directly, not a copy made here. The other two
        /// getters below do the same.
        /// </summary>
        public  Dictionary<string, EnvironmentVersion> GetEnvironment()
        {
            return _ingenico.Environment;
        }
        public  Dictionary<string, string> GetCaracteristics()
        {
            return _ingenico.Caracteristics;
        }
        public Dictionary<string, string> GetCapabilities()
        {
            return _ingenico.Capabilities;
        }

        /// <summary>
        /// Reads one variable, with its id padded to six digits (for example, 42 becomes "000042").
        /// It returns the three response placeholders keyed by their ParameterId enum names, so the
        /// keys are the enum names, not the device's field names.
        /// </summary>
        public Dictionary<string, string> GetKeys(VariableId variableId)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.GetVariable);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.GetVariableREQVariableId, Value = ((int)variableId).ToString("D6") });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { 
                new ValueParameter{ ParameterId = ParameterId.GetVariableRESStatus},
                new ValueParameter{ ParameterId = ParameterId.GetVariableRESVariableId},
                new ValueParameter{ ParameterId = ParameterId.GetVariableRESVariableData} ,
            });
            _ingenico.Execute(cmd_ids, request, null, response);

            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (ValueParameter valueParameter in response[0])
            {
                values.Add(valueParameter.ParameterId.ToString(), valueParameter.Value);
            }

            return values;
        }

        /// <summary>
        /// Rebuilds the signature from several variable reads. The total byte count only sets the
        /// builder's starting capacity. The block count then decides how many SIGNATURE_BLOCK_n
        /// variables are read and joined in order. values[2] is the VariableData placeholder,
        /// because GetVariable always lists status, id and data in that order.
        /// </summary>
        public Dictionary<string, string> GetSignature()
        {
            List<ValueParameter> values = GetVariable(VariableId.SIGNATURE_BYTES);
            StringBuilder signature = new StringBuilder(int.Parse(values[2].Value));

            values = GetVariable(VariableId.SIGNATURE_BLOCKS);
            int count = int.Parse(values[2].Value);
            for (int i = 0; i < count; i++)
            {
                // Block names are built from a 1-based counter. A count of 3 reads
                // SIGNATURE_BLOCK_1, _2 and _3. A count higher than the number of such enum
                // members makes Enum.Parse throw ArgumentException.
                VariableId variableId = (VariableId)Enum.Parse(typeof(VariableId), "SIGNATURE_BLOCK_" + (i+1));
                values = GetVariable(variableId);
                signature.Append(values[2].Value);
            }
            return new Dictionary<string, string>() { { "Signature", signature.ToString() } };
        }

        /// <summary>
        /// The response type is always "1", and the id is padded to six digits. The data string is
        /// sent as given. No response fields are requested.
        /// </summary>
        public void SetVariable(int variableId, string data)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.SetVariable);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.SetVariableREQResponseType, Value = "1" });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.SetVariableREQVariableId, Value = variableId.ToString("D6") });
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.SetVariableREQVariableData, Value = data });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { });

            _ingenico.Execute(cmd_ids, request, null, response);
        }

        /// <summary>
        /// Typed wrapper that sends the enum's numeric value through the integer overload.
        /// </summary>
        public List<ValueParameter> GetVariable(VariableId variableId)
        {
            return GetVariable((int)variableId);
        }

        /// <summary>
        /// Returns the live response list after Execute, in a fixed order: status, variable id,
        /// then data. GetSignature depends on that order.
        /// </summary>
        public List<ValueParameter> GetVariable(int variableId)
        {
            List<CommandId> cmd_ids = new List<CommandId>();
            cmd_ids.Add(CommandId.GetVariable);
            Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
            List<ValueParameter> ValueParameters = new List<ValueParameter>();
            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.GetVariableREQVariableId, Value = variableId.ToString("D6") });
            request.Add(0, ValueParameters);

            Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
            response.Add(0, new List<ValueParameter>() { 
                new ValueParameter{ ParameterId = ParameterId.GetVariableRESStatus},
                new ValueParameter{ ParameterId = ParameterId.GetVariableRESVariableId},
                new ValueParameter{ ParameterId = ParameterId.GetVariableRESVariableData} ,
            });
            _ingenico.Execute(cmd_ids, request, null, response);
            return response[0];
        }

        /// <summary>
        /// Expects a root element whose direct "dfs" children carry an "index" attribute for the
        /// group, and whose own children each carry an "index" attribute for the entry. For
        /// example, &lt;dfs index="0001"&gt;&lt;p index="0002"&gt;X&lt;/p&gt;&lt;/dfs&gt; gives
        /// Group "0001", Index "0002", Value "X". Child element names are ignored.
        /// </summary>
        public List<DFSParameter> BuildIngenicoConfig(string ingConfigXml)
        {
            List<DFSParameter> parameters = new List<DFSParameter>();
            // Whitespace is preserved so leading or trailing spaces inside values reach the device
            // unchanged.
            XElement root = XElement.Parse(ingConfigXml, LoadOptions.PreserveWhitespace);
            IEnumerable<XElement> groupElements = root.Elements("dfs");

            foreach (XElement groupElement in groupElements)
            {
                // A "dfs" element or child without an "index" attribute makes .Value throw
                // NullReferenceException, so every level must carry it.
                string group = groupElement.Attribute("index").Value;
                IEnumerable<XElement> indexElements = groupElement.Elements();
                foreach (XElement indexElement in indexElements)
                {
                    parameters.Add(new DFSParameter
                    {
                        Group = group,
                        Index = indexElement.Attribute("index").Value,
                        Value = indexElement.Value
                    });
                }
            }

            return parameters;
        }

        /// <summary>
        /// Escapes bytes so that no control bytes appear in the output. Each byte 0 to 31 becomes
        /// 0xFF followed by the byte plus 32: 0x0A becomes 0xFF, 0x2A. A literal 0xFF is doubled so
        /// it cannot be read as an escape. Every other byte is passed through as a char with the
        /// same code.
        /// </summary>
        public string EncodeFileContents(byte[] unencoded)
        {
            StringBuilder builder = new StringBuilder();

            foreach (byte b in unencoded)
            {
                if (b <= 31)
                {
                    byte bb = (byte)(b + 32);
                    builder.Append((char)0xFF);
                    builder.Append((char)bb);
                }
                else if (b == 0xFF)
                {
                    builder.Append((char)0xFF);
                    builder.Append((char)0xFF);
                }
                else
                {
                    builder.Append((char)b);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Sends the encoded file as FileWrite records of at most 200 characters. The segment
        /// number tells the device where each record sits. It is 0 for a file that fits in one
        /// record, 1 for the first of several, 2 for middle records, and 3 for the last.
        /// </summary>
        public void Download(string fileName, string encodedFile, bool asIs)
        {
            String appId = "8" as string;
            String asIsToString = "" as string;
            if (asIs)
            {
                asIsToString = "1";
            }
            else
            {
                asIsToString = "0";
            }

            String location = "0" as string;
            int length = 200;

            // Sets the segment number of the first record only. Later values are chosen near the
            // end of each pass, after the current record's request has already been built.
            int index = encodedFile.Length <= length ? 0 : 1;
            int idx = 0;
            int read = 0;
            int total = 0;
            char[] buffer = new char[length];
            String toDownload = null;
            using (StringReader reader = new StringReader(encodedFile))
            {
                do
                {
                    // The rolling record counter runs 1 to 99 and then wraps back to 1.
                    if (++idx == 100)
                        idx = 1;

                    // ReadBlock fills up to 200 characters and returns fewer only for the last
                    // piece. An empty file still sends one record with empty data, because the
                    // do-loop always runs once.
                    read = reader.ReadBlock(buffer, 0, length);
                    toDownload = new String(buffer, 0, read);

                    total += read;

                    List<CommandId> cmd_ids = new List<CommandId>();
                    cmd_ids.Add(CommandId.FileWrite);
                    Dictionary<int, List<ValueParameter>> request = new Dictionary<int, List<ValueParameter>>();
                    List<ValueParameter> ValueParameters = new List<ValueParameter>();
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQSegmentNumber, Value = index.ToString("D") });
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQRecordType, Value = appId });
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQReserved, Value = idx.ToString("D2") });
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQEncodingFormat, Value = "0000" });
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQUnpackFlag, Value = asIsToString });
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQFastDownload, Value = location });
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQFileName, Value = fileName });
                    ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteREQFileData, Value = toDownload });

                    request.Add(0, ValueParameters);

                    Dictionary<int, List<ValueParameter>> response = new Dictionary<int, List<ValueParameter>>();
                    ValueParameters = new List<ValueParameter>();
                    // This picks the segment number for the next record and response fields for
                    // this one. For a 450-character file: the first pass sends 1 with 200 sent,
                    // and 400 < 450 makes the next 2. The second pass sends 2 with 400 sent, 600
                    // >= 450 while 400 < 450 makes the next 3. The third sends 3 with 450 sent,
                    // the final record.
                    if (total + length >= encodedFile.Length)
                    {
                        if (total < encodedFile.Length)
                        {
                            index = 3; //in order to send all remaining block in just one load
                        }
                        else
                        {
                            // Status and file-length placeholders are added only on the record
                            // that completes the file, where total equals the length. Earlier
                            // records expect no response fields.
                            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteRESStatus });
                            ValueParameters.Add(new ValueParameter { ParameterId = ParameterId.FileWriteRESFileLength });
                        }
                        
                    }
                    else
                    {
                        index = 2;
                    }
                    response.Add(0, ValueParameters);

                    _ingenico.Execute(cmd_ids, request, null, response);
                } while (total < encodedFile.Length);
            }
        }
    }
}
