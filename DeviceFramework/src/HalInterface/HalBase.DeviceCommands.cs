/*
 * Carries out the device-level commands of the hardware layer: disconnecting, resetting,
 * rebooting, applying an XML list of passthrough commands, and uploading a file to the attached
 * device. Each synchronous entry point (Reset, Reboot, DeviceConfigure, DeviceDownload) runs its
 * async work through TaldeTo.AsyncTask.RunSync and turns the resulting IResult into a reply with
 * responsecode "0" for success or "2" for error. The commands share DeviceApi, Comm and two
 * semaphores: ConnectionSync keeps a disconnect from overlapping connection attempts, and
 * NoTransactionInProgress is probed to detect a running transaction. Before touching the device,
 * they first finalize any running form processing, then probe NoTransactionInProgress for up to
 * 1000 ms, and then terminate any transaction in progress.
 */
using System;
using System.Linq;
using NorlaZa;
using System.Threading.Tasks;
using System.Xml;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;

#pragma warning disable 1998

namespace HalInterface
{
    public abstract partial class HalBase : ITaldeToDevice, ITaldeToDeviceAsync, IDeviceFactory, ICommManager, IInteractive, IDisposable
    {
        #region ITaldeToDevice, ITaldeToDeviceAsync

        /// <summary>
        /// Runs the disconnect under ConnectionSync so it cannot overlap a connection attempt. The
        /// "Disconnecting" status goes out before the wait, so it is sent even if the wait is
        /// cancelled.
        /// </summary>
        public async Task<IResult> DeviceDisconnectAsync(System.Threading.CancellationToken ctx)
        {
            // Tracks whether the semaphore was actually acquired, so the finally block never
            // releases a slot this call does not hold, for example when WaitAsync throws on
            // cancellation.
            var connectionSyncTaken = false;
            try
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDisconnectAsync)}: Starting.", LogLevel.Hal);
                await OnStatusUpdateAsync("Disconnecting").ConfigureAwait(false);

                // Ensure that no device connections are happening
                await ConnectionSync.WaitAsync(ctx).ConfigureAwait(false);
                connectionSyncTaken = true;
                // The implementation turns every failure except cancellation into a Failure
                // result, so only OperationCanceledException escapes from here, and the finally
                // still releases ConnectionSync.
                return await DeviceDisconnectImplAsync(ctx).ConfigureAwait(false);
            }
            finally 
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDisconnectAsync)}: Finished.", LogLevel.Hal);
                // Release for any other connection attempts
                if (connectionSyncTaken)
                {
                    ConnectionSync.Release();
                }
            }
        }

        /// <summary>
        /// Tears the device down in this order: finish form processing, deal with any transaction,
        /// notify and dispose DeviceApi, then dispose Comm. The connected state is captured first
        /// so that status messages go out only when a device was actually connected.
        /// </summary>
        private async Task<IResult> DeviceDisconnectImplAsync(System.Threading.CancellationToken ctx)
        {
            var deviceWasConnected = DeviceConnected;
            try
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDisconnectAsync)}: Starting.", LogLevel.Hal);
                if (deviceWasConnected)
                {
                    await OnStatusUpdateAsync("Disconnecting").ConfigureAwait(false);
                }
                // Make sure we are not processing anything
                await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);
                // Cancellation is checked only once form processing has finished; it is rethrown
                // below rather than reported as a failure.
                ctx.ThrowIfCancellationRequested();

                // We make a limited attempt, coming back after 1 second if we still cannot take the lock, then we move on and try to kill the transaction
                if (await NoTransactionInProgress.WaitAsync(1000, ctx).ConfigureAwait(false))
                {
                    // The wait is only a probe, so the slot is handed back at once and the
                    // semaphore is not held during teardown.
                    NoTransactionInProgress.Release();
                }
                // Unlike Reset, Reboot and DeviceDownload, this calls termination whether or not
                // the probe succeeded.
                await TerminateTransactionInProcessAsync().ConfigureAwait(false);

                // Reads DeviceApi into a local so the null check, the event and the disposal all
                // use the same instance.
                var deviceApi = DeviceApi;
                if (deviceApi != null)
                {
                    // The device API receives the Disconnect transaction step before it is
                    // disposed.
                    await deviceApi.OnTransactionEventAsync(TransactionStep.Disconnect, null, null).ConfigureAwait(false);
                    try
                    {
                        // Exceptions from disposal are swallowed so that teardown still reaches
                        // the Comm cleanup.
                        deviceApi.Dispose();
                    }
                    catch
                    {
                        // Do nothing
                    }
                }

                // Cleared even when disposal threw, so later commands see the device as not
                // connected.
                DeviceApi = null;

                // Dispose comm
                var disposableComm = Comm as IDisposable;
                if (disposableComm != null)
                {
                    try
                    {
                        disposableComm.Dispose();
                    }
                    catch
                    {
                        // Do nothing
                    }
                }

                // Comm is dropped after its disposal attempt, whatever that attempt's outcome.
                Comm = null;

                Log.Write($"{nameof(DeviceDisconnectAsync)}: Disconnected.", LogLevel.Information);

                if (deviceWasConnected)
                {
                    await OnStatusUpdateAsync("Disconnected").ConfigureAwait(false);
                }
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDisconnectAsync)}: Returning success.", LogLevel.Hal);
                return Result.Success();
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that DeviceDisconnectAsync passes cancellation to its caller instead
                // of a Failure result.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a Failure. If it happened before DeviceApi or Comm
                // were cleared, those fields keep their previous values.
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDisconnectAsync)}: Exception: {ex}", LogLevel.Error);
                if (deviceWasConnected)
                {
                    await OnStatusUpdateAsync("Disconnection failed").ConfigureAwait(false);
                }
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDisconnectAsync)}: Returning error: {ex.Message}", LogLevel.Error);
                return Result.Failure(ex.Message);
            }
        }

        /// <summary>
        /// Synchronous wrapper over ResetAsync for callers that expect a DeviceResetReply.
        /// Exceptions thrown by RunSync are turned into a Failure, so every path returns a reply.
        /// </summary>
        public DeviceResetReply Reset()
        {
            try
            {
                IResult result;
                try
                {
                    // Blocks the calling thread until ResetAsync completes.
                    result = TaldeTo.AsyncTask.RunSync(ResetAsync);
                }
                catch (Exception ex)
                {
                    result = Result.Failure(ex.Message);
                }
                // A failure yields responsecode "2" and carries the result message as the
                // description; success yields "0" with a fixed description.
                if (result.IsFailure)
                {
                    var propsFailure = new DeviceResetReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = result.Message
                    };
                    Log.Write($"{nameof(HalInterface)}.{nameof(Reset)}: Returning error: {propsFailure.ParsePropsToString()}", LogLevel.Hal);
                    return propsFailure;
                }
                var props = new DeviceResetReply
                {
                    responsecode = "0",
                    response = "Success",
                    description = "Restarting."
                };
                Log.Write($"{nameof(HalInterface)}.{nameof(Reset)}: Returning success: {props.ParsePropsToString()}", LogLevel.Hal);
                return props;
            }
            finally
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(Reset)}: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Quiesces the device, asks it to restart, then drops the communication link. A missing
        /// DeviceApi is reported as a failure only after the transaction handling has already run.
        /// </summary>
        public async Task<IResult> ResetAsync()
        {
            try
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(ResetAsync)}: Starting.", LogLevel.Hal);

                // Wait for the current file processing, if exists
                await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);

                // We make a limited attempt, coming back after 1 second if we still cannot take the lock, then we move on and try to kill the transaction
                if (await NoTransactionInProgress.WaitAsync(1000).ConfigureAwait(false))
                {
                    // The probe acquired the slot within 1000 ms, so no transaction was running;
                    // the slot is released immediately.
                    NoTransactionInProgress.Release();
                }
                else
                {
                    // Termination runs only when the probe timed out, meaning a transaction still
                    // holds the semaphore.
                    await TerminateTransactionInProcessAsync().ConfigureAwait(false);
                }

                if (DeviceApi == null)
                {
                    Log.Write($"{nameof(HalInterface)}.{nameof(ResetAsync)}: Returning error: Cannot reset device, the device is not connected", LogLevel.Hal);
                    return Result.Failure("Cannot reset device, the device is not connected");
                }

                try
                {
                    // An incomplete restart result is rethrown so the catch below reports it with
                    // the "Cannot reset." prefix.
                    var result = await DeviceApi.RestartAsync().ConfigureAwait(false);
                    if (result.IsNotCompleted)
                        throw new ApplicationException(result.Message);

                    // Make sure we disconnect if the device does not do it on its own
                    await Comm.DisconnectAsync(System.Threading.CancellationToken.None).ConfigureAwait(false);

                    // Reached only after both the restart request and the Comm disconnect
                    // completed without throwing.
                    Log.Write($"{nameof(ResetAsync)}: Disconnected. Restarting the device.", LogLevel.Information);
                    Log.Write($"{nameof(HalInterface)}.{nameof(ResetAsync)}: Return success.", LogLevel.Hal);
                    return Result.Success();
                }
                catch (Exception ex)
                {
                    Log.Write($"{nameof(HalInterface)}.{nameof(ResetAsync)}: Exception: {ex}", LogLevel.Error);
                    // Builds the failure message. For example, a restart message "Timeout" becomes
                    // "Cannot reset. Timeout".
                    var _ = $"Cannot reset. {ex.Message}";
                    Log.Write($"{nameof(HalInterface)}.{nameof(ResetAsync)}: Returning error: {_}", LogLevel.Hal);
                    return Result.Failure(_);
                }
            }
            finally
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(ResetAsync)}: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Synchronous wrapper over RebootAsync with the same reply mapping as Reset: "2" plus the
        /// result message on failure, "0" and "Rebooting." on success.
        /// </summary>
        public DeviceRebootReply Reboot()
        {
            try
            {
                IResult result;
                try
                {
                    // Exceptions escaping RunSync are folded into a Failure so the reply is always
                    // built.
                    result = TaldeTo.AsyncTask.RunSync(RebootAsync);
                }
                catch (Exception ex)
                {
                    result = Result.Failure(ex.Message);
                }
                if (result.IsFailure)
                {
                    var propsFailure = new DeviceRebootReply
                    {
                        response = "Error",
                        responsecode = "2",
                        description = result.Message
                    };
                    Log.Write($"{nameof(HalInterface)}.{nameof(Reboot)}: Returning error: {propsFailure.ParsePropsToString()}", LogLevel.Hal);
                    return propsFailure;
                }
                var props = new DeviceRebootReply
                {
                    responsecode = "0",
                    response = "Success",
                    description = "Rebooting."
                };
                Log.Write($"{nameof(HalInterface)}.{nameof(Reboot)}: Returning success: {props.ParsePropsToString()}", LogLevel.Hal);
                return props;
            }
            finally
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(Reboot)}: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Same sequence as ResetAsync, but it asks the device to reboot instead of restart.
        /// </summary>
        public async Task<IResult> RebootAsync()
        {
            try
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(RebootAsync)}: Starting.", LogLevel.Hal);

                // Wait for the current file processing, if exists
                await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);

                // We make a limited attempt, coming back after 1 second if we still cannot take the lock, then we move on and try to kill the transaction
                if (await NoTransactionInProgress.WaitAsync(1000).ConfigureAwait(false))
                {
                    // The probe succeeded, so there is no transaction to kill; the slot is given
                    // back straight away.
                    NoTransactionInProgress.Release();
                }
                else
                {
                    // Called only when the 1000 ms probe timed out.
                    await TerminateTransactionInProcessAsync().ConfigureAwait(false);
                }

                if (DeviceApi == null)
                {
                    Log.Write($"{nameof(HalInterface)}.{nameof(RebootAsync)}: Returning error: " +
                                 "Cannot reboot device, the device is not connected.", LogLevel.Hal);
                    return Result.Failure("Cannot reboot device, the device is not connected.");
                }

                try
                {
                    // An incomplete reboot is thrown and then converted below into a failure with
                    // the "Cannot reboot device." prefix.
                    var result = await DeviceApi.RebootAsync().ConfigureAwait(false);
                    if (result.IsNotCompleted)
                        throw new ApplicationException(result.Message);

                    // Make sure we disconnect if the device does not do it on its own
                    await Comm.DisconnectAsync(System.Threading.CancellationToken.None).ConfigureAwait(false);

                    Log.Write($"{nameof(HalInterface)}.{nameof(RebootAsync)}: Disconnected. Rebooting device.", LogLevel.Information);
                    Log.Write($"{nameof(HalInterface)}.{nameof(RebootAsync)}: Returning success.", LogLevel.Hal);
                    return Result.Success();
                }
                catch (Exception ex)
                {
                    Log.Write($"{nameof(HalInterface)}.{nameof(RebootAsync)}: Exception: {ex}", LogLevel.Error);
                    // Prefixes the exception message. For example, "Busy" becomes "Cannot reboot
                    // device. Busy".
                    var _ = $"Cannot reboot device. {ex.Message}";
                    Log.Write($"{nameof(HalInterface)}.{nameof(RebootAsync)}: Returning error: {_}", LogLevel.Hal);
                    return Result.Failure(_);
                }
            }
            finally
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(RebootAsync)}: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Synchronous wrapper over DeviceConfigureAsync. It adapts the Action status callback into
        /// the Func returned-Task form and delivers the final reply through the response callback
        /// instead of a return value.
        /// </summary>
        public void DeviceConfigure(string xml, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            try
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigure)}: Starting.", LogLevel.Hal);
                IResult result;
                try
                {
                    // Each status message is wrapped in Task.Run, so the plain Action callback
                    // runs on a thread-pool thread and fits the Task-returning signature.
                    result = TaldeTo.AsyncTask.RunSync(() => DeviceConfigureAsync(xml, status =>
                    {
                        return Task.Run(() =>
                        {
                            // The null-conditional call lets a null status callback be ignored.
                            statusCallback?.Invoke(status);
                        });
                    }));
                }
                catch (Exception ex)
                {
                    result = Result.Failure(ex.Message);
                }
                // With no response callback, the configuration still runs in full; only the reply
                // is skipped, and the finally block still logs.
                if (responseCallback == null)
                    return;

                try
                {
                    DeviceDataReply response;
                    // Success maps to responsecode "0" with "OK"; failure maps to "2" with the
                    // failure message.
                    if (result.IsSuccess)
                    {
                        response = new DeviceDataReply {responsecode = "0", response = "Success", description = "OK"};
                    }
                    else
                    {
                        response = new DeviceDataReply { responsecode = "2", response = "Error", description = result.Message };
                    }

                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigure)}: Response callback: {response.ParsePropsToString()}", LogLevel.Hal);

                    try
                    {
                        // The callback runs on the thread pool and this call blocks until it
                        // returns; its exceptions are swallowed so they never reach the caller.
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => responseCallback(response)));
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigure)}: Response callback exception: {ex}", LogLevel.Error);
                }
            }
            catch (Exception ex)
            {
                // The outer catch only logs, so DeviceConfigure itself never throws.
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigure)}: Exception: {ex}", LogLevel.Error);
            }
            finally
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigure)}: Finished.", LogLevel.Hal);
            }
        }

        /// <summary>
        /// Applies an XML document shaped like Configuration/Device/Commands/Command, where each
        /// Command has an action of "Send" (hex bytes as its inner text) or "Reboot". It runs the
        /// commands in document order and reports progress through the status callback.
        /// </summary>
        public async Task<IResult> DeviceConfigureAsync(string xml, Func<string, Task> statusCallback)
        {
            // One-based number of the command being processed. It advances only after a command
            // succeeds, so error messages name the command that failed.
            int cmdCounter = 1;
            // This is a fail safe if for some reason this is called without a statusCallback
            var statusUpdate = statusCallback ?? (status => Task.FromResult(0));

            try
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Starting.", LogLevel.Hal);
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: {nameof(xml)}: {xml.ToLinear().ToQuoted()}", LogLevel.Hal);
                // Logs a hash of the caller's original callback, not of the no-op substitute.
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: {nameof(statusCallback)}: {statusCallback.ToHash()}", LogLevel.Hal);

                // When passthrough is disabled, the request is refused before any XML is read.
                if (!Config.DeviceConfig.EnablePassthrough)
                {
                    await statusUpdate("Error. Passthrough commands that is used in to configure the device is not allowed").ConfigureAwait(false);
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Returning error: Passthrough commands that is used in to configure the device is not allowed", LogLevel.Hal);
                    return Result.Failure($"Passthrough commands that is used in to configure the device is not allowed");
                }

                // A missing device is also rejected before parsing, so malformed XML goes
                // unreported while the device is disconnected.
                if (DeviceApi == null)
                {
                    await statusUpdate("Error. The device is not connected").ConfigureAwait(false);
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Returning error: The device is not connected", LogLevel.Hal);
                    return Result.Failure($"The device is not connected");
                }

                await statusUpdate("Validating XML").ConfigureAwait(false);

                var doc = new XmlDocument();
                string errorMessage;
                try
                {
                    // LoadXml throws on malformed input. The exception is rethrown as an
                    // ApplicationException, and the outer catch turns it into a failure reading
                    // "Command #1 exception:...".
                    doc.LoadXml(xml);
                }
                catch (Exception ex)
                {
                    errorMessage ="Failed to load configuration XML. " + ex.Message;
                    await statusUpdate($"Error. {errorMessage}").ConfigureAwait(false);
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Throwing ApplicationException {errorMessage}", LogLevel.Error);
                    throw new ApplicationException(errorMessage);
                }
                // Absolute XPath, so the document element must be Configuration with a direct
                // Device child.
                var deviceNode = doc.SelectSingleNode("/Configuration/Device");
                if (deviceNode == null)
                {
                    await statusUpdate($"Error. No 'Configuration/Device' section found in the configuration XML.").ConfigureAwait(false);
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Throwing ApplicationException No 'Configuration/Device' section found in the configuration XML.", LogLevel.Error);
                    throw new ApplicationException("No 'Configuration/Device' section found in the configuration XML.");
                }

                // Relative XPath: Commands must be a direct child of Device.
                var cmdsNode = deviceNode.SelectSingleNode("Commands");
                if (cmdsNode == null)
                {
                    await statusUpdate($"Error. No 'Configuration/Device/Commands' section found in the configuration XML.").ConfigureAwait(false);
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Throwing ApplicationException No 'Configuration/Device/Commands' section found in the configuration XML.", LogLevel.Error);
                    throw new ApplicationException("No 'Configuration/Device/Commands' section found in the configuration XML.");
                }

                // Only direct Command children of Commands are selected; nested or differently
                // named elements are ignored.
                var commandList = cmdsNode.SelectNodes("Command");
                // An empty command list counts as an error, not as a successful no-op.
                if (commandList == null || commandList.Count == 0)
                {
                    await statusUpdate($"Error. No 'Configuration/Device/Commands/Command' nodes found in the configuration XML.").ConfigureAwait(false);
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Throwing ApplicationException No 'Configuration/Device/Commands/Command' nodes found in the configuration XML.", LogLevel.Error);
                    throw new ApplicationException("No 'Configuration/Device/Commands/Command' nodes found in the configuration XML.");
                }

                await statusUpdate("Processing configuration").ConfigureAwait(false);
                // The first failing command stops the loop, and commands already sent to the
                // device are not undone. Thrown errors here produce two error status messages: one
                // just before the throw and one from the outer catch.
                foreach (XmlNode command in commandList)
                {
                    if (command.Attributes == null)
                    {
                        await statusUpdate($"Error. 'Command' node has no attributes, 'action' attribute must be present.").ConfigureAwait(false);
                        Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Throwing ApplicationException 'Command' node has no attributes, 'action' attribute must be present.", LogLevel.Error);
                        throw new ApplicationException("'Command' node has no attributes, 'action' attribute must be present.");
                    }

                    var actionAttribute = command.Attributes["action"];
                    if (actionAttribute == null)
                    {
                        await statusUpdate($"Error. 'Command' node has no 'action' attribute.").ConfigureAwait(false);
                        Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Throwing ApplicationException 'Command' node has no 'action' attribute.", LogLevel.Error);
                        throw new ApplicationException("'Command' node has no 'action' attribute.");
                    }
                    // The value is compared case-sensitively, so "send" falls through to the
                    // unsupported-action branch.
                    var action = actionAttribute.Value;

                    switch (actionAttribute.Value)
                    {
                        case "Send":
                            await statusUpdate("Sending command #" + cmdCounter).ConfigureAwait(false);

                            // The inner text must be accepted by TryParseHex; otherwise the
                            // command fails with its number. For example, the second Send failing
                            // to parse reports "command #2".
                            if (!command.InnerText.TryParseHex(out var cmd))
                            {
                                var message = $"Command data parsing failed for the command #{cmdCounter}";
                                await statusUpdate($"Error. {message}").ConfigureAwait(false);
                                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Throwing ApplicationException {message}", LogLevel.Error);
                                throw new ApplicationException(message);
                            }

                            // The passthrough result's Result must be completed; anything else
                            // ends processing with its message as the failure.
                            var cmdResult = await DeviceApi.PassthroughAsync(cmd, true, true, 1000).ConfigureAwait(false);

                            if (cmdResult.Result.IsNotCompleted)
                            {
                                await statusUpdate($"Error. {cmdResult.Result.Message}").ConfigureAwait(false);
                                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Returning error: {cmdResult.Result.Message}", LogLevel.Hal);
                                return Result.Failure(cmdResult.Result.Message);
                            }
                            // Postfix increment: the message shows the current number, then the
                            // counter moves to the next command.
                            await statusUpdate("Command #" + cmdCounter++ + ". Success").ConfigureAwait(false);
                            break;
                        // Reboot ends processing. Any Command nodes after it never run, and
                        // success returns without the "Done. Success" status.
                        case "Reboot":
                            var rebootResult = await DeviceApi.RebootAsync().ConfigureAwait(false);
                            if (rebootResult.IsCompleted)
                            {
                                await statusUpdate("Command #" + cmdCounter++ + ". Success").ConfigureAwait(false);
                                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Returning success.", LogLevel.Hal);
                                return Result.Success();
                            }
                            await statusUpdate("Error. Rebooting device failed").ConfigureAwait(false);
                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Returning error: Rebooting device failed", LogLevel.Hal);
                            return Result.Failure("Rebooting device failed");
                        // An unknown action returns a failure without throwing, so the outer catch
                        // does not add a "Command #" prefix.
                        default:
                            errorMessage = $"The action {action.ToQuoted()} is not supported.";
                            await statusUpdate($"Error. {errorMessage}").ConfigureAwait(false);
                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Returning error: {errorMessage}", LogLevel.Hal);
                            return Result.Failure(errorMessage);
                    }
                }

                // Reached only when every command was a Send that succeeded.
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Commands executed. Commands count #{commandList.Count}", LogLevel.Information);
                await statusUpdate("Done. Success").ConfigureAwait(false);
                return Result.Success();
            }
            catch (Exception ex)
            {
                // Catches the ApplicationExceptions thrown above as well as unexpected errors. For
                // example, a parse failure on the third command becomes "Command #3
                // exception:Command data parsing failed for the command #3".
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Exception. Command #{cmdCounter}: {ex}", LogLevel.Error);
                var errorMessage = $"Command #{cmdCounter} exception:" + ex.Message;
                await statusUpdate($"Error. {errorMessage}").ConfigureAwait(false);
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Returning error: ", LogLevel.Hal);
                return Result.Failure(errorMessage);
            }
            finally
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceConfigureAsync)}: Finished.", LogLevel.Hal);
            }
        }


        /// <summary>
        /// The api call for uploading from the machine to the attached device.
        /// </summary>
        public void DeviceDownload(byte[] data, Action<DeviceDataReply> responseCallback, Action<string> statusCallback)
        {
            // The payload is a 2-byte big-endian length N, then N bytes of UTF-8 file name, then
            // the file contents. For example, 00 05 followed by "a.txt" and then the content bytes
            // gives a name of "a.txt" and contents starting at index 7.
            try
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Starting.", LogLevel.Hal);
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Data: {data.ToHex().ToQuoted()}", LogLevel.Hal);
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Response callback: {responseCallback.ToHash()}", LogLevel.Hal);
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Status callback: {statusCallback.ToHash()}", LogLevel.Hal);

                // A null status callback is replaced with a no-op so the status calls below need
                // no null checks.
                var statusUpdate = statusCallback ?? (msg => { });

                // At least the 2-byte length prefix is required. A payload of exactly 00 00 passes
                // every check and uploads empty contents under an empty name.
                if (data == null || data.Length < 2)
                {
                    try
                    {
                        // Status and reply callbacks run on the thread pool and are awaited
                        // synchronously; any exception from them is ignored.
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => statusUpdate("Error. Upload data is null or empty")));
                    }
                    catch
                    {
                    }
                    var replyData = new DeviceDataReply { response = "Error", responsecode = "2", description = "Upload data is null or empty" };
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Returning response: {replyData.ParsePropsToString()}", LogLevel.Hal);
                    try
                    {
                        // A failure while delivering the reply still ends the method without
                        // throwing.
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => responseCallback(replyData)));
                        return;
                    }
                    catch
                    {
                        return;
                    }
                }

                ushort pathSize;
                try
                {
                    // The two prefix bytes are reversed before BitConverter, which reads in
                    // machine byte order, so on a little-endian host the prefix is treated as
                    // big-endian. For example, bytes 01 02 become 02 01, which reads as 0x0102 =
                    // 258.
                    pathSize = BitConverter.ToUInt16(data.SubArray(0, 2).Reverse().ToArray(), 0);
                }
                catch (Exception ex)
                {
                    var errorMessage = "Failed to convert the file path size to ushort. " + ex.Message;
                    try
                    {
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => statusUpdate($"Error. {errorMessage}")));
                    }
                    catch
                    {
                    }
                    var replyData = new DeviceDataReply { response = "Error", responsecode = "2", description = errorMessage };
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Returning response: {replyData.ParsePropsToString()}", LogLevel.Hal);
                    try
                    {
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => responseCallback(replyData)));
                        return;
                    }
                    catch
                    {
                        return;
                    }
                }

                // pathSize is promoted to int here, so pathSize + 2 cannot wrap. For example, a
                // length of 10 with only 8 bytes present gives 12 > 8, which is an error.
                if (data.Length < pathSize + 2)
                {
                    try
                    {
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => statusUpdate("Error. The size of the file name is greater than the data provided.")));
                    }
                    catch
                    {
                    }
                    var replyData = new DeviceDataReply { response = "Error", responsecode = "2", description = "The size of the file name is greater than the data provided." };
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Returning response: {replyData.ParsePropsToString()}", LogLevel.Hal);
                    try
                    {
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => responseCallback(replyData)));
                        return;
                    }
                    catch
                    {
                        return;
                    }
                }
                // Decodes exactly pathSize bytes after the prefix as UTF-8.
                var fileName = System.Text.Encoding.UTF8.GetString(data.SubArray(2, pathSize));

                IResult result;
                try
                {
                    // Runs the usual quiesce sequence before transferring, blocking the calling
                    // thread until the upload finishes.
                    result = TaldeTo.AsyncTask.RunSync(async () =>
                    {
                        Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Uploading to {fileName} starting.", LogLevel.Hal);
                        // Wait for the current file processing, if exists
                        await FinalizeFormProcessIfRunningAsync().ConfigureAwait(false);

                        // We make a limited attempt, coming back after 1 second if we still cannot take the lock, then we move on and try to kill the transaction
                        if (await NoTransactionInProgress.WaitAsync(1000).ConfigureAwait(false))
                        {
                            // The probe succeeded, so no transaction is active; the slot is
                            // returned immediately.
                            NoTransactionInProgress.Release();
                        }
                        else
                        {
                            // Called only when the probe timed out after 1000 ms.
                            await TerminateTransactionInProcessAsync().ConfigureAwait(false);
                        }

                        // This throw is outside the inner try, so the catch around RunSync turns
                        // it into a Failure.
                        if (DeviceApi == null)
                        {
                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Cannot upload. Device disconnected.", LogLevel.Hal);
                            throw new ApplicationException("Cannot upload, the device is not connected");
                        }

                        try
                        {
                            // The device must answer a poll before any bytes are sent; a failed
                            // poll aborts the upload.
                            var apiResult = await DeviceApi.DevicePollingAsync().ConfigureAwait(false);
                            if (apiResult.IsNotCompleted)
                            {
                                var message = "Device polling failed. " + apiResult.Message;
                                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Throwing ApplicationException {message}", LogLevel.Error);
                                throw new ApplicationException(message);
                            }
                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Device Responded yes", LogLevel.Hal);

                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: {nameof(fileName)} '{fileName}'", LogLevel.Information);
                            // Everything after the prefix and the name is file content, which may
                            // be empty.
                            var fileData = data.SubArray(pathSize + 2);
                            // Passes a default CancellationToken, so this upload cannot be
                            // cancelled from here.
                            apiResult = await DeviceApi.DownloadBytesAsync(fileName, fileData, 1, new System.Threading.CancellationToken()).ConfigureAwait(false);
                            if (apiResult.IsNotCompleted)
                                throw new ApplicationException(apiResult.Message);
                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Upload finished for {fileName}", LogLevel.Hal);
                            return Result.Success();
                        }
                        catch (Exception ex)
                        {
                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Exception: {ex}", LogLevel.Error);
                            return Result.Failure(ex.Message);
                        }
                        finally
                        {
                            Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Uploading to {fileName} finished.", LogLevel.Hal);
                        }
                    });
                }
                catch (Exception ex)
                {
                    result = Result.Failure(ex.Message);
                }

                try
                {
                    // Success reports "File uploaded."; failure reports the result message with
                    // responsecode "2".
                    var replyResult = new DeviceDataReply
                    {
                        responsecode = result.IsSuccess ? "0" : "2",
                        response = result.IsSuccess ? "Success" : "Error",
                        description = result.IsSuccess ? "File uploaded." : result.Message
                    };

                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Returning response: {replyResult.ParsePropsToString()}", LogLevel.Hal);

                    try
                    {
                        // Reply delivery failures are swallowed, so DeviceDownload never throws to
                        // its caller.
                        TaldeTo.AsyncTask.RunSync(() => Task.Run(() => responseCallback(replyResult)));
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Exception: {ex}", LogLevel.Error);
                }
            }
            finally
            {
                Log.Write($"{nameof(HalInterface)}.{nameof(DeviceDownload)}: Finished.", LogLevel.Hal);
            }
        }

        #endregion
    }
}
