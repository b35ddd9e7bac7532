/*
 * Wraps a card terminal's status, signature, state save/restore and PIN entry messages in async
 * calls, and handles the end of each transaction step. Each public method sends one named command
 * through ProcessCommandAsync with a response handler. The handler unboxes the command from the
 * sender, reads fields from the last response template, stores a typed response with AddResponse
 * and finalizes the command with a status code. After the await, the public method builds its
 * return value from command.Result and the last stored response, falling back to a response that
 * wraps command.Result when none fits. Three status methods send the same status command and
 * differ only in how much of the reply they parse. OnTransactionResultAsync dispatches on the
 * finished step, resets the reader and welcome display, and in its finally block calls
 * DisposeOnStatusUpdate on the transaction context under a static lock.
 */
namespace RalteRen
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using DeviceFramework;
	using DeviceFramework.BinaryParser;
	using DeviceFramework.CommandProcessing;
	using DeviceFramework.CommonTypes;
	using DeviceFramework.Data;
	using DeviceFramework.Logging;

	using HalInterface;

	public partial class RalteRenApi : DeviceBase
	{
		#region Public API: Status

		/// <summary>Gets the card status.</summary>
		/// <returns>
		/// A Task with a GetCardStatusResponse value indicating the processing result and card status:
		/// CardInReader = the card is in the card reader,
		/// CardNotInReader = the card is not in the card reader.
		/// </returns>
		/// <remarks>
		/// This method can be called at any time during a transaction.
		/// This method can be used to detect card removal after a magnetic stripe transaction has completed.
		/// This method does not interrupt the current transaction.
		/// </remarks>
		public async Task<GetCardStatusResponse> GetCardStatusAsync()
		{
			ExecutionTime commandExecutionTime = new ExecutionTime();
			try
			{
				// Sends the status command and waits until the handler below finalizes it;
				// ConfigureAwait(false) means the rest of the method does not resume on the
				// caller's synchronization context.
				ICommand command = await this.ProcessCommandAsync(
					methodName: nameof(this.GetCardStatusAsync),
					commandName: "M33_01_EMV_STATUS",
					responseHandler: this.OnGetCardStatusResponse).ConfigureAwait(continueOnCapturedContext: false);

				// On success the card status is the raw string the handler stored, not a parsed
				// enum; on any other outcome only Result is set and CardStatus keeps its default.
				return command.Result.IsCompleted ?
					new GetCardStatusResponse
					{
						Result = ResultType.Completed,
						CardStatus = command.GetLastResponse<string>()
					} :
					new GetCardStatusResponse { Result = command.Result };
			}
			finally
			{
			}
		}

		private void OnGetCardStatusResponse(object sender, EventArgs eventArgs)
		{
			ICommand command = null;
			try
			{
				// If unboxing throws, command stays null, so the catch block can only log the
				// error instead of finalizing a command.
				command = CommandUtility.UnboxCommand(sender);

				MessageTemplate response = CommandUtility.GetLastResponseMessageTemplate(command);
				// A reply with a different id is ignored: this call returns without finalizing the
				// command or storing a response.
				if (response.Id != "M33_01_EMV_STATUS_RESPONSE")
				{
					return;
				}

				// Check the status and throw an exception if it is not o.k.
				StatusCode statusCode = GetStatusCode(response, "P33_01_RES_STATUS");
				if (statusCode != StatusCode.Ok)
				{
					throw new ResultException(CommandStatusType.Rejected, $"Failed to obtain the status. Code: {statusCode}");
				}

				// The chip card field must be present but may be null, and it is stored unparsed
				// as the response that GetCardStatusAsync reads back.
				string responseValue = response.RootNode.GetVariableNodeValueRef<string>("P33_01_RES_F1_CHIP_CARD", isRequired: true, isNotNull: false);
				command.AddResponse(responseValue, noEvent: true);
				command.SetFinalized(CommandStatusType.Completed);
			}
			catch (Exception exception)
			{
				// Any exception that is not already a ResultException is reported as
				// InternalFailure with its message, while a Rejected status thrown above keeps its
				// own code.
				ResultException resultException = exception as ResultException ?? new ResultException(CommandStatusType.InternalFailure, exception.Message);
				if (command != null)
				{
					command.SetFinalized(resultException.Code, resultException.Message);
				}
				else
				{
					this.Log.Write("RalteRen.OnGetCardStatusResponse: Error. " + resultException, LogLevel.Error);
				}
			}
			finally
			{
			}
		}

		/// <summary>Gets the transaction and card status.</summary>
		/// <returns>
		/// A Task with a GetTxnAndCardStatusResponse value indicating the processing result and EMV details.
		/// </returns>
		public async Task<GetTxnAndCardStatusResponse> GetTxnAndCardStatusAsync()
		{
			ExecutionTime commandExecutionTime = new ExecutionTime();
			try
			{
				// Sends the same status command as GetCardStatusAsync; only the handler differs,
				// so the caller gets two parsed fields instead of the raw card string.
				ICommand command = await this.ProcessCommandAsync(
					methodName: nameof(this.GetTxnAndCardStatusAsync),
					commandName: "M33_01_EMV_STATUS",
					responseHandler: this.OnGetTxnAndCardStatusResponse).ConfigureAwait(continueOnCapturedContext: false);

				GetTxnAndCardStatusResponse response;
				if (!command.Result.IsCompleted)
				{
					response = new GetTxnAndCardStatusResponse();
					response.Result = command.Result;
				}
				else
				{
					// The handler stores a fully built response whose Result is already Completed,
					// so it is returned unchanged.
					response = command.GetLastResponse<GetTxnAndCardStatusResponse>();
				}

				return response;
			}
			finally
			{
			}
		}

		private void OnGetTxnAndCardStatusResponse(object sender, EventArgs eventArgs)
		{
			ICommand command = null;
			try
			{
				command = CommandUtility.UnboxCommand(sender);

				MessageTemplate response = CommandUtility.GetLastResponseMessageTemplate(command);
				if (response.Id != "M33_01_EMV_STATUS_RESPONSE")
				{
					return;
				}

				// Check the status and throw an exception if it is not o.k.
				StatusCode statusCode = GetStatusCode(response, "P33_01_RES_STATUS");
				if (statusCode != StatusCode.Ok)
				{
					throw new ResultException(CommandStatusType.Rejected, $"Failed to obtain the status. Code: {statusCode}");
				}

				// Only two fields of the status reply are parsed here: the chip card state and the
				// current EMV step, each through ParseEnum.
				TemplateNode statusSummary = response.RootNode;
				command.AddResponse(new GetTxnAndCardStatusResponse
				{
					Result = ResultType.Completed,
					CardStatus = ParseEnum<CardStatusType>(statusSummary, "P33_01_RES_F1_CHIP_CARD"),
					TransactionStep = ParseEnum<IngenicoTransactionStep>(statusSummary, "P33_01_RES_F28_CURRENT_EMV_STEP")
				}, noEvent: true);
				command.SetFinalized(CommandStatusType.Completed);
			}
			catch (Exception exception)
			{
				ResultException resultException = exception as ResultException ?? new ResultException(CommandStatusType.InternalFailure, exception.Message);
				if (command != null)
				{
					command.SetFinalized(resultException.Code, resultException.Message);
				}
				else
				{
					this.Log.Write("RalteRen.OnGetTxnAndCardStatusResponse: Error. " + resultException, LogLevel.Error);
				}
			}
			finally
			{
			}
		}

		/// <summary>Gets the terminal state.</summary>
		/// <returns>
		/// A Task returning the terminal state.
		/// It May be null, if the command failed, or the response was invalid.
		/// </returns>
		public async Task<TerminalState> GetTerminalStateAsync()
		{
			ExecutionTime commandExecutionTime = new ExecutionTime();
			try
			{
				ICommand command = await this.ProcessCommandAsync(
					methodName: nameof(this.GetTerminalStateAsync),
					commandName: "M33_01_EMV_STATUS",
					responseHandler: this.OnGetTerminalStateResponse).ConfigureAwait(continueOnCapturedContext: false);

				// Returns null whenever the command did not complete, so callers must check for
				// null before using the state.
				return command.Result.IsCompleted ? command.GetLastResponse<TerminalState>() : null;
			}
			finally
			{
			}
		}

		private void OnGetTerminalStateResponse(object sender, EventArgs eventArgs)
		{
			ICommand command = null;
			try
			{
				command = CommandUtility.UnboxCommand(sender);

				MessageTemplate response = CommandUtility.GetLastResponseMessageTemplate(command);
				if (response.Id != "M33_01_EMV_STATUS_RESPONSE")
				{
					return;
				}

				// Check the status and throw an exception if it is not o.k.
				StatusCode statusCode = GetStatusCode(response, "P33_01_RES_STATUS");
				if (statusCode != StatusCode.Ok)
				{
					throw new ResultException(CommandStatusType.Rejected, $"Failed to obtain the status. Code: {statusCode}");
				}

				// The parsed TerminalState is stored as the response; ParseTerminalStateMessage
				// checks the status code again and returns null rather than throwing when it is
				// not Ok.
				command.AddResponse(this.ParseTerminalStateMessage(response), noEvent: true);
				command.SetFinalized(CommandStatusType.Completed);
			}
			catch (Exception exception)
			{
				ResultException resultException = exception as ResultException ?? new ResultException(CommandStatusType.InternalFailure, exception.Message);
				if (command != null)
				{
					command.SetFinalized(resultException.Code, resultException.Message);
				}
				else
				{
					this.Log.Write("RalteRen.OnGetTerminalStateResponse: Error. " + resultException, LogLevel.Error);
				}
			}
			finally
			{
			}
		}

		/// <summary>
		/// Maps the status reply's root node onto a TerminalState. Enum fields go through
		/// ParseEnum, the transaction code goes through GetTransactionCode, and single-letter flags
		/// become booleans. Each boolean is true only when its field equals exactly the letter it
		/// is compared with; null or any other value, lower case included, gives false. Unlike the
		/// handlers, a status code other than Ok is logged and yields null instead of an exception.
		/// </summary>
		private TerminalState ParseTerminalStateMessage(MessageTemplate response)
		{
			TemplateNode statusSummary = response.RootNode;

			StatusCode statusCode = GetStatusCode(response, "P33_01_RES_STATUS");
			if (statusCode != StatusCode.Ok)
			{
				this.Log.Write($"Error. The device returned a status update message with the status code '{statusCode}' indicating an error. The message will be ignored.", LogLevel.Error);
				return null;
			}

			// Parse the update.
			return new TerminalState
			{
				TransactionCode = GetTransactionCode(statusSummary, "P33_01_RES_TRANSACTION_CODE"),
				CardStatus = ParseEnum<CardStatusType>(statusSummary, "P33_01_RES_F1_CHIP_CARD"),
				IsEmvStarted = statusSummary.GetVariableNodeValueRef<string>("P33_01_RES_F2_EMV_STARTED", isRequired: true, isNotNull: false) == "S",
				EmvCompletion = ParseEnum<EmvCompletionType>(statusSummary, "P33_01_RES_F3_EMV_COMPLETED"),
				LanguageSelectionType = ParseEnum<SelectionType>(statusSummary, "P33_01_RES_F4_LANGUAGE_SELECTED"),
				AppSelectionType = ParseEnum<SelectionType>(statusSummary, "P33_01_RES_F5_APP_SELECTED"),
				AppConfirmation = ParseEnum<ConfirmationType>(statusSummary, "P33_01_RES_F6_APP_CONFIRMED"),
				RewardsMessage = ParseEnum<MessageStatusType>(statusSummary, "P33_01_RES_F7_REWARD_REQ_RECEIVED"),
				PaymentTypeMessage = ParseEnum<MessageStatusType>(statusSummary, "P33_01_RES_F8_PAYMENT_TYPE_RECEIVED"),
				AmountConfirmation = ParseEnum<ConfirmationType>(statusSummary, "P33_01_RES_F9_AMOUNT_CONFIRMED"),
				IsLastPinTry = statusSummary.GetVariableNodeValueRef<string>("P33_01_RES_F10_LAST_PIN_TRY", isRequired: true, isNotNull: false) == "L",
				OfflinePinEntry = ParseEnum<PinEntryStatusType>(statusSummary, "P33_01_RES_F11_OFFLINE_PIN_ENTERED"),
				AccountType = ParseEnum<AccountType>(statusSummary, "P33_01_RES_F12_ACCOUNT_TYPE_SELECTED"),
				AuthRequest = ParseEnum<SendStatusType>(statusSummary, "P33_01_RES_F13_AUTH_REQ_SENT"),
				AuthResponse = ParseEnum<AuthResponseType>(statusSummary, "P33_01_RES_F14_AUTH_RES_RECEIVED"),
				ConfirmationResponse = ParseEnum<SendStatusType>(statusSummary, "P33_01_RES_F15_CONFIRMATION_RES_SENT"),
				IsTransactionCancelled = statusSummary.GetVariableNodeValueRef<string>("P33_01_RES_F16_TRANSACTION_CANCELLED", isRequired: true, isNotNull: false) == "C",
				CardData = ParseEnum<CardDataType>(statusSummary, "P33_01_RES_F17_CARD_CANNOT_READ"),
				CardBlock = ParseEnum<CardBlockType>(statusSummary, "P33_01_RES_F18_CARD_OR_APP_BLOCKED"),
				DetectedError = ParseEnum<DetectedErrorType>(statusSummary, "P33_01_RES_F19_ERROR_DETECTED"),
				IsPrematureCardRemoval = statusSummary.GetVariableNodeValueRef<string>("P33_01_RES_F20_PREMATURE_CARD_REMOVAL", isRequired: true, isNotNull: false) == "R",
				IsCardNotSupported = statusSummary.GetVariableNodeValueRef<string>("P33_01_RES_F21_CARD_NOT_SUPPORTED", isRequired: true, isNotNull: false) == "N",
				MacVerification = ParseEnum<MacVerificationType>(statusSummary, "P33_01_RES_F22_MAC_VERIFICATION"),
				IsPostConfirmationWaitStarted = statusSummary.GetVariableNodeValueRef<string>("P33_01_RES_F23_POST_CONFIRM_START_TO_WAIT", isRequired: true, isNotNull: false) == "S",
				SignatureRequestStatus = ParseEnum<SignatureRequestStatus>(statusSummary, "P33_01_RES_F24_SIGNATURE_REQUEST"),
				TransactionPreparationResponse = ParseEnum<SendStatusType>(statusSummary, "P33_01_RES_F25_TRANSACTION_PREPARATION_SENT"),
				SuspendStatus = ParseEnum<SuspendType>(statusSummary, "P33_01_RES_F26_EMV_FLOW_SUSPENDED"),
				OnlinePinStatus = ParseEnum<OnlinePinStatus>(statusSummary, "P33_01_RES_F27_ONLINE_PIN_REQUESTED"),
				IngenicoTransactionStep = ParseEnum<IngenicoTransactionStep>(statusSummary, "P33_01_RES_F28_CURRENT_EMV_STEP"),
				CashbackStatus = ParseEnum<CashbackStatus>(statusSummary, "P33_01_RES_F31_EMV_CASHBACK"),
				ContactlessStatus = ParseEnum<ContactlessStatus>(statusSummary, "P33_01_RES_F32_CONTACTLESS_STATUS"),
				ContactlessError = ParseEnum<ContactlessErrorType>(statusSummary, "P33_01_RES_F33_CONTACTLESS_ERROR")
			};
		}

		#endregion

		#region Public API: Signature

		/// <summary>Captures the signature.</summary>
		/// <param name="formName">The form name.</param>
		/// <param name="prompt">The prompt.</param>
		/// <param name="ctx">A reference to the CancellationToken instance indicating whether the operation should be canceled.</param>
		/// <returns>A Task with a GetSignatureBlocksResponse value indicating the processing result and signature blocks data details.</returns>
		public async Task<GetSignatureBlocksResponse> GetSignatureBlocksAsync(string formName, string prompt, CancellationToken ctx)
		{
			try
			{
				// The prompt and form name are passed unchanged as string parameters, and the
				// caller's cancellation token is handed to ProcessCommandAsync.
				ICommand command = await this.ProcessCommandAsync(
					methodName: "GetSignatureAsync",
					commandName: "M20_SIGNATURE",
					responseHandler: this.OnGetSignatureResponse,
					cancellationToken: ctx,
					arguments: new[]
					{
						new Parameter("P20_REQ_PROMPT_INDEX", prompt),
						new Parameter("P20_REQ_FORM_NAME", formName)
					}).ConfigureAwait(continueOnCapturedContext: false);

				GetSignatureBlocksResponse response;
				// The assignment inside the condition runs only when the command completed. If it
				// did not complete, or no response was stored, a new response carrying
				// command.Result is returned, so a rejection reaches the caller through
				// command.Result rather than through the object the handler stored.
				return command.Result.IsNotCompleted || (response = command.GetLastResponse<GetSignatureBlocksResponse>()) == null
						? new GetSignatureBlocksResponse() { Result = command.Result }
						: response;
			}
			finally
			{
			}
		}

		private void OnGetSignatureResponse(object sender, EventArgs ea)
		{
			ICommand command = null;
			try
			{
				command = CommandUtility.UnboxCommand(sender);

				MessageTemplate rsp = CommandUtility.GetLastResponseMessageTemplate(command);
				// Unlike the status handlers, a reply whose id differs from the command name
				// counts as an error and finalizes the command as InvalidResponse.
				if (rsp.Id != command.Name)
				{
					throw new ResultException(CommandStatusType.InvalidResponse, "The id of the response " + rsp.Id.ToQuoted() + " does not match the name of the command " + command.Name.ToQuoted() + ".");
				}

				string responseCode = rsp.RootNode.GetVariableNodeValueRef<string>("P20_RES_STATUS", isRequired: true, isNotNull: false);

				// Success needs both a status of "0" and a block count that parses as an
				// invariant-culture integer. For example, status "0" with data "3" yields
				// SignatureBlocksCount 3, while status "0" with data "abc" goes to the else
				// branch.
				if (responseCode == "0" && int.TryParse(rsp.RootNode.GetVariableNodeValueRef<string>("P20_RES_DATA", isRequired: true, isNotNull: false), NumberStyles.Integer, CultureInfo.InvariantCulture, out int numBlocksSii))
				{
					GetSignatureBlocksResponse response = new GetSignatureBlocksResponse
					{
						Result = ResultType.Completed,
						SignatureBlocksCount = numBlocksSii
					};

					command.AddResponse(response, noEvent: true);
					command.SetFinalized(CommandStatusType.Completed);
				}
				else
				{
					// With status "0" but unparsable data, GetSignatureResultErrorMessage receives
					// "0", which is not a listed code, so the message reads "Unknown error".
					ResultType result = new ResultType
					{
						Code = CommandStatusType.Rejected,
						Message = GetSignatureResultErrorMessage(responseCode)
					};

					command.AddResponse(new GetSignatureBlocksResponse() { Result = result }, noEvent: true);
					// The command is finalized with the Rejected code and message, so the awaiting
					// method sees a result that is not completed.
					command.SetFinalized(result.Code, result.Message);
				}
			}
			catch (Exception exception)
			{
				ResultException resultException = exception as ResultException ?? new ResultException(CommandStatusType.InternalFailure, exception.Message);
				if (command != null)
				{
					command.SetFinalized(resultException.Code, resultException.Message);
				}
				else
				{
					this.Log.Write("RalteRen.OnGetSignatureResponse: Error. " + resultException, LogLevel.Error);
				}
			}
			finally
			{
			}
		}

		/// <summary>
		/// Maps the signature status code to text. Only "1", "6" and "9" have specific messages;
		/// every other code, null included, gets the default.
		/// </summary>
		private static string GetSignatureResultErrorMessage(string resultCode)
		{
			switch (resultCode)
			{
				case "1":
					return "Signature interrupted by a button pressed";
				case "6":
					return "Invalid prompt";
				case "9":
					return "State save error";
				default:
					return "Unknown error";
			}
		}

		#endregion

		#region Public API: State Control

		/// <summary>Performs the action specified in parameter stateAction - save the terminal state or restore it.</summary>
		/// <param name="stateAction">Indicates terminal state action.</param>
		/// <returns>A ResultType value indicating the processing result.</returns>
		public async Task<ResultType> StateAsync(StateAction stateAction)
		{
			try
			{
				// Waits at most 1000 ms for the reply and returns only the command's Result,
				// because the handler stores no response object. The action is sent as a
				// one-character string built from the enum's value cast to byte and then to char;
				// for example, an underlying value of 65 becomes "A".
				return (await this.ProcessCommandAsync(
					methodName: nameof(this.StateAsync),
					commandName: "M34_STATE_SAVE_RESTORE",
					responseHandler: this.OnStateResponse,
					responseTimeoutMs: 1000,
					arguments: new Parameter("P34_REQ_ACTION", new String((char)(byte)stateAction, 1))
					).ConfigureAwait(continueOnCapturedContext: false)).Result;
			}
			finally
			{
			}
		}

		private void OnStateResponse(object sender, EventArgs ea)
		{
			ICommand command = null;
			try
			{
				command = CommandUtility.UnboxCommand(sender);

				MessageTemplate rsp = CommandUtility.GetLastResponseMessageTemplate(command);
				if (rsp.Id != command.Name)
				{
					throw new ResultException(CommandStatusType.InvalidResponse, "The id of the response " + rsp.Id.ToQuoted() + " does not match the name of the command " + command.Name.ToQuoted() + ".");
				}

				// The result field must be present and non-null, and its first character decides
				// the outcome; an empty string throws here and is reported as InternalFailure by
				// the catch block.
				char result = rsp.RootNode.GetVariableNodeValueRef<string>("P34_RES_RESULT", isRequired: true, isNotNull: true)[0];
				// Codes '0' and '1' both count as success; any other character rejects the command
				// and is echoed in the message.
				if (result == '0' || result == '1')
				{
					command.SetFinalized(CommandStatusType.Completed);
				}
				else
				{
					command.SetFinalized(CommandStatusType.Rejected, $"Status action failed, code {result}");
				}
			}
			catch (Exception exception)
			{
				ResultException resultException = exception as ResultException ?? new ResultException(CommandStatusType.InternalFailure, exception.Message);
				if (command != null)
				{
					command.SetFinalized(resultException.Code, resultException.Message);
				}
				else
				{
					this.Log.Write("RalteRen.OnStateResponse: Error. " + resultException, LogLevel.Error);
				}
			}
			finally
			{
			}
		}

		#endregion

		#region Public API: Pin

		/// <summary>Gets the PIN for a given PAN.</summary>
		/// <param name="pan">The pan.</param>
		/// <param name="prompt">The prompt.</param>
		/// <param name="formName">The form name.</param>
		/// <returns>
		/// A Task with the EncryptedPinData value indicating the processing result and PIN details:
		///		result = Completed if the command was successful, or Failed.
		///		PinKsn = if the command was successful, and the POS has requested ksn.   .
		///		PinBlock = if the command was successful, the encrypted PinBlock.
		/// </returns>
		public async Task<EncryptedPinData> GetPinAsync(string pan, string prompt, string formName = null)
		{
			try
			{
				// Prompt and PAN are always sent. The form name is appended only when it is not
				// null, so an empty string is still sent.
				List<Parameter> parameters = new List<Parameter>() {
					new Parameter("P31_REQ_PROMPT_INDEX_NUMBER", prompt),
					new Parameter("P31_REQ_CUSTOMER_ACC_NUM", pan),
				};

				if (formName != null)
				{
					parameters.Add(new Parameter("P31_REQ_FORM_NAME", formName));
				}

				ICommand command = await this.ProcessCommandAsync(
					methodName: nameof(this.GetPinAsync),
					commandName: "M31_PIN_ENTRY",
					responseHandler: this.OnGetPinResponse,
					prerequisites: new ICommand[0],
					arguments: parameters.ToArray()).ConfigureAwait(continueOnCapturedContext: false);
				// The handler stores an EncryptedPinData even for cancelled or rejected entry,
				// carrying the outcome in its Result. This fallback covers only the case where
				// nothing was stored, such as a mismatched response id or an exception in the
				// handler.
				EncryptedPinData response = command.GetLastResponse<EncryptedPinData>();
				if (response == null)
				{
					response = new EncryptedPinData() { Result = command.Result };
				}

				return response;
			}
			finally
			{
			}
		}

		private void OnGetPinResponse(object sender, EventArgs ea)
		{
			ICommand command = null;
			try
			{
				command = CommandUtility.UnboxCommand(sender);

				MessageTemplate rsp = CommandUtility.GetLastResponseMessageTemplate(command);
				if (rsp.Id != command.Name)
				{
					throw new ResultException(CommandStatusType.InvalidResponse, "The id of the response " + rsp.Id.ToQuoted() + " does not match the name of the command " + command.Name.ToQuoted() + ".");
				}

				// The entry outcome is read from the field named P31_REQ_SET_KEY_TYPE, which must
				// be present and non-null, and is mapped by GetPinEntryResult.
				PinEntryResult pinEntryResult = GetPinEntryResult(rsp.RootNode.GetVariableNodeValueRef<string>("P31_REQ_SET_KEY_TYPE", isRequired: true, isNotNull: true));

				ResultType result;
				// Both values start empty, so every branch that extracts no PIN data still returns
				// empty strings rather than null.
				string pinKsn = string.Empty;
				string pinBlock = string.Empty;
				switch (pinEntryResult)
				{
					case PinEntryResult.PinEntered:
						string pinData = rsp.RootNode.GetVariableNodeValueRef<string>("P31_RES_PIN_DATA", isRequired: true, isNotNull: true);
						// PIN data shorter than 16 characters cannot hold the block, so it is
						// reported as InvalidResponse inside the stored response.
						if (pinData.Length < 16)
						{
							result = new ResultType
							{
								Code = CommandStatusType.InvalidResponse,
								Message = "Device returned invalid PIN data"
							};
						}
						else
						{
							// The first 16 characters are the PIN block and the rest is the KSN.
							// For example, 36 characters give a 16-character block and a
							// 20-character KSN, and exactly 16 give an empty KSN.
							pinBlock = pinData.Substring(0, 16);
							pinKsn = pinData.Substring(16);
							result = ResultType.Completed;
						}
						break;
					case PinEntryResult.CancelledOrBadForm:
						result = new ResultType
						{
							Code = CommandStatusType.Cancelled,
							Message = "PIN entry cancelled or timed out",
						};
						break;
					// A PIN key press is reported as Completed with an empty block and KSN.
					case PinEntryResult.PinKeyPressed:
						result = ResultType.Completed;
						break;
					default:
						// Every other mapped outcome, such as InvalidLength or PanMismatch, is
						// rejected with its text from GetPinEntryResponseMessage.
						result = new ResultType
						{
							Code = CommandStatusType.Rejected,
							Message = GetPinEntryResponseMessage(pinEntryResult)
						};
						break;
				}

				command.AddResponse(new EncryptedPinData() { Result = result, PinKsn = pinKsn, PinBlock = pinBlock }, noEvent: true);
				// The command itself is finalized as Completed on every branch of the switch. The
				// PIN entry outcome, including cancellation or rejection, travels only in the
				// stored response's Result.
				command.SetFinalized(CommandStatusType.Completed);
			}
			catch (Exception exception)
			{
				ResultException resultException = exception as ResultException ?? new ResultException(CommandStatusType.InternalFailure, exception.Message);
				if (command != null)
				{
					command.SetFinalized(resultException.Code, resultException.Message);
				}
				else
				{
					this.Log.Write("RalteRen.OnGetPinResponse: Error. " + resultException, LogLevel.Error);
				}
			}
			finally
			{
			}
		}

		/// <summary>
		/// Maps the device's result code to PinEntryResult. Codes "5" and "8", null, and any other
		/// unlisted value become UnknownError.
		/// </summary>
		private static PinEntryResult GetPinEntryResult(string resultCode)
		{
			switch (resultCode)
			{
				case "0":
					return PinEntryResult.PinEntered;
				case "1":
					return PinEntryResult.CancelledOrBadForm;
				case "2":
					return PinEntryResult.InvalidLength;
				case "3":
					return PinEntryResult.InvalidIndex;
				case "4":
					return PinEntryResult.PinKeyPressed;
				case "6":
					return PinEntryResult.InvalidPrompt;
				case "7":
					return PinEntryResult.PanMismatch;
				case "9":
					return PinEntryResult.RequestDeclined;
				default:
					return PinEntryResult.UnknownError;
			}
		}

		/// <summary>
		/// Gives the text for each PinEntryResult. OnGetPinResponse reaches it only from its
		/// default branch, so PinEntered, CancelledOrBadForm and PinKeyPressed never arrive from
		/// there.
		/// </summary>
		private static string GetPinEntryResponseMessage(PinEntryResult responseCode)
		{
			switch (responseCode)
			{
				case PinEntryResult.PinEntered:
					return "PIN Entered";
				case PinEntryResult.CancelledOrBadForm:
					return "Cancelled or invalid form";
				case PinEntryResult.InvalidLength:
					return "Invalid length";
				case PinEntryResult.InvalidIndex:
					return "Invalid index";
				case PinEntryResult.PinKeyPressed:
					return "PIN key pressed (key value is return in the PIN data)";
				case PinEntryResult.InvalidPrompt:
					return "Invalid prompt";
				case PinEntryResult.PanMismatch:
					return "PAN in the 31.x request does not match the PAN in the 23.x, 41.x, or 87.x messages";
				case PinEntryResult.RequestDeclined:
					return "Request declined";
				case PinEntryResult.UnknownError:
					return "Unknown error";
				default:
					return "Unknown status";
			}
		}

		#endregion

		#region Transaction results

		public override async Task<ResultType> OnTransactionResultAsync(TransactionStep step, ResultType txnResult, string deviceMessage, HalInterface.TransactionData txnData, HalInterface.CardData cardData = null)
		{
			// Logged at Information level before any handling, so every call is recorded even when
			// it returns early.
			this.Log.Write($"OnTransactionResult: Step: {step}; Result: {txnResult}; Device Message: { deviceMessage }", LogLevel.Information);

			try
			{
				// Processing, Cancelled and InvalidRequest results are returned as they are, with
				// no reset; the finally block still runs for them.
				switch (txnResult.Code)
				{
					case CommandStatusType.Processing:
					case CommandStatusType.Cancelled:
					case CommandStatusType.InvalidRequest:
						// Transection is cancelled or already running - nothing to do.
						return txnResult;
				}

				// The locale is read before dispatch because every reset path uses it. A null
				// txnData throws here and propagates, since there is no catch block.
				Locale locale = txnData.SelectedLocale;
				ResultType result;

				// Steps not listed in this switch go straight to the shared reset below.
				switch (step)
				{
					// For confirm total, read card end, invalid PIN and sequence end, a handler
					// result that is not completed is returned at once and skips the reset. A
					// completed result falls through to the shared reset.
					case TransactionStep.ConfirmTotal:
						result = await this.OnConfirmTotalResultAsync(txnData, cardData, txnResult).ConfigureAwait(false);
						if (result.IsNotCompleted)
						{
							return result;
						}
						break;

					case TransactionStep.ReadCardEnd:
						result = await this.OnReadCardEndResultAsync(txnData, cardData, txnResult, deviceMessage).ConfigureAwait(false);
						if (result.IsNotCompleted)
						{
							return result;
						}
						break;

					case TransactionStep.AddressEnd:
					case TransactionStep.GetTipEnd:
					case TransactionStep.GetCashbackEnd:
					case TransactionStep.ConfirmSurcharge:
					case TransactionStep.ConfirmConvenienceFee:
					case TransactionStep.ZipEnd:
						// Entry-type steps run their own reset and return early, so they never
						// reach the shared reset below. The caller gets txnResult unless the reset
						// did not complete.
						result = await this.OnEntryResultAsync(txnData, cardData, txnResult, deviceMessage).ConfigureAwait(false);
						if (result.IsNotCompleted)
						{
							return result;
						}

						result = await this.ResetRemoveCardAndDisplayWelcomeAsync(cardData, locale).ConfigureAwait(false);
						return result.IsNotCompleted ? result : txnResult;

					case TransactionStep.InvalidPin:
						result = await this.OnInvalidPinEventAsync(txnData, cardData, deviceMessage, false, true).ConfigureAwait(false);
						if (result.IsNotCompleted)
						{
							return result;
						}
						break;

					case TransactionStep.TransactionSequenceEnd:
						result = await this.OnTransactionSequenceEndAsync(txnData, cardData, deviceMessage).ConfigureAwait(false);
						if (result.IsNotCompleted)
						{
							return result;
						}
						break;
				}

				// The original txnResult is returned only when the reset completed; otherwise the
				// reset's result replaces it.
				result = await this.ResetRemoveCardAndDisplayWelcomeAsync(cardData, locale).ConfigureAwait(false);
				return result.IsCompleted ? txnResult : result;
			}
			finally
			{
				// The status updates are not relevant for this kind of device.
				lock (RalteRenApi.TransactionContextLock)
				{
					// Runs on every exit, including early returns and exceptions, while holding
					// the class-wide static TransactionContextLock.
					this.TransactionContext.DisposeOnStatusUpdate();
				}
			}
		}

		#endregion
	}
}
