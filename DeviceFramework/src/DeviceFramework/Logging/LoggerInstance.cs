/*
 * Queues log messages from callers and writes them in batches from one background task to the
 * single target chosen in the config. EnqueueMessage adds to a blocking collection.
 * MessageProcessor drains it, grouping messages that arrive close together, and hands each batch
 * to OutputMessages. OutputMessages formats the lines and splits them by local day before WriteLog
 * sends them out. For a file target the processor first waits for SetIdentity or Stop, because the
 * identity names the file. File chunks are encrypted and appended under a named mutex. Stop and
 * Dispose cancel the task, which still flushes whatever is left in the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TaldeTo;

// ReSharper disable ArrangeRedundantParentheses

namespace DeviceFramework.Logging
{
	/// <summary>
	///  Actual logger of messages of all log levels to all configured output targets.
	/// </summary>
	internal class LoggerInstance : IDisposable
	{
		/// <summary>
		///  Configuration of this log instance.
		/// </summary>
		public LoggerConfig Config { get; private set; }

		private int InstanceId { get; set; }

		/// <summary>
		///  Stop logging.
		/// </summary>
		public bool Stopped
		{
			get
			{
				// True once the processor task has ended in any final state.
				TaskStatus processorTaskStatus = MessageProcessorTask.Status;
				return processorTaskStatus == TaskStatus.RanToCompletion
					|| processorTaskStatus == TaskStatus.Canceled
					|| processorTaskStatus == TaskStatus.Faulted;
			}
		}

		private BlockingCollection<LogMessage> Messages { get; set; }
		private CancellationTokenSource MessageProcessorCancellation { get; set; }
		private ManualResetEventSlim IdentityObtained { get; set; }
		private Task MessageProcessorTask { get; set; }
		private LoggerTcpIp TcpIpLog { get; set; }

		public LoggerInstance(int instanceId, LoggerConfig config)
		{
			InstanceId = instanceId;
			Config = config;
			Messages = new BlockingCollection<LogMessage>();

			// Only the file target waits for an identity; for every other target the event starts
			// set, so processing begins at once.
			IdentityObtained = new ManualResetEventSlim(initialState: false);
			if (Config.OutputTarget != OutputTarget.File) {
				IdentityObtained.Set();
			}

			// Without a server address no TCP sender is made, and TcpIp output is then silently
			// dropped.
			if (Config.OutputTarget == OutputTarget.TcpIp && config.LogServerAddress != null) {
				TcpIpLog = new LoggerTcpIp(config.LogServerAddress);
			}

			MessageProcessorCancellation = new CancellationTokenSource();
			CancellationToken ctx = MessageProcessorCancellation.Token;
			MessageProcessorTask = Task.Run(() => MessageProcessor(ctx), ctx);
		}

		/// <summary>
		///  Stop logging.
		/// </summary>
		public void Stop()
		{
			// Copied to a local first, because Dispose may null the property before the background
			// Set runs. Errors from Set, such as on a disposed event, are ignored.
			ManualResetEventSlim identityObtained = IdentityObtained;
			MessageProcessorCancellation.Cancel();
			if (identityObtained != null) {
				Task.Run(() => {
					try {
						identityObtained.Set();
					}
					catch {
					}
				});
			}
		}

		public void Dispose()
		{
			if (!MessageProcessorCancellation.IsCancellationRequested) {
				MessageProcessorCancellation.Cancel();
			}

			try {
				Task messageProcessorTask = MessageProcessorTask;
				// Gives the processor up to 3000 ms to flush the queue before its resources are
				// disposed below.
				AsyncTask.RunSync(() => Task.Run(() => messageProcessorTask.Wait(3000)));
			}
			catch {
			}

			try {
				MessageProcessorTask.Dispose();
			}
			catch {
			}

			try {
				MessageProcessorCancellation.Dispose();
			}
			catch {
			}

			try {
				Messages.Dispose();
			}
			catch {
			}

			try {
				TcpIpLog.Dispose();
			}
			catch {
			}

			Config.Dispose();

			TcpIpLog = null;
			Messages = null;
			MessageProcessorCancellation = null;
			IdentityObtained = null;
			MessageProcessorTask = null;
			Config = null;
		}

		/// <summary>
		///  Copies logging identity into config.
		/// </summary>
		public void SetIdentity(string identity)
		{
			Config.Identity = identity;
			// Releases the processor when it is waiting in IdentityObtained.Wait, so file output
			// can start.
			IdentityObtained.Set();
		}

		/// <summary>
		///  Message processing thread.
		/// </summary>
		private void MessageProcessor(CancellationToken ctx)
		{
			try {
				var msgs = new List<LogMessage>();
				LogMessage msg;

				try {
					// Messages enqueued before the identity arrives are kept in the queue, not
					// lost.
					IdentityObtained.Wait(ctx);

					while (!ctx.IsCancellationRequested) {
						// Blocks until a message arrives. Cancellation throws here and is caught
						// below.
						if (!Messages.TryTake(out msg, Timeout.Infinite, ctx)) {
							break;
						}
						msgs.Add(msg);

						// get messages in bulk and wait for a specified amount of time:
						var dtStart = DateTime.UtcNow;
						// Keeps taking messages while each one arrives within OutputDelay, up to
						// MaxOutputDelay from the batch start. With 1000 and 10000, messages
						// arriving every 500 ms are grouped for about 10 s, and a 1 s gap ends the
						// batch early.
						while ((DateTime.UtcNow - dtStart).TotalMilliseconds < Config.MaxOutputDelay
							&& Messages.TryTake(out msg, Config.OutputDelay, ctx)) {
							msgs.Add(msg);
						}
						OutputMessages(msgs);
						msgs.Clear();
					}
				}
				catch (Exception) {
					// waiting for messages is interrupted on cancellation
				}

				// output all remaining messages:
				while (Messages.TryTake(out msg)) {
					// Taken without the token, so the final drain still works after cancellation.
					msgs.Add(msg);
				}
				if (msgs.Count != 0) {
					OutputMessages(msgs);
				}
			}
			finally {
			}
		}

		/// <summary>
		///  Output the specified log messages.
		/// </summary>
		private void OutputMessages(IReadOnlyList<LogMessage> messages)
		{
			var sb = new StringBuilder(256);

			DateTime aggregationDateTime = default(DateTime);
			for (int i = 0; i < messages.Count; ++i) {
				LogMessage m = messages[i];
				DateTime timestamp = m.TimeStampUtc.ToLocalTime();

				if (i == 0) {
					aggregationDateTime = timestamp;
				}
				else if (timestamp.Day != aggregationDateTime.Day) {
					WriteLog(sb.ToString(), aggregationDateTime);
					aggregationDateTime = timestamp;
					sb.Clear();
				}

				// Line form, e.g. "14:03:07.125 0123:0045:0002: text", with process, thread and
				// instance ids padded to four digits.
				sb.Append(m.TimeStampUtc.ToLocalTime().ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture));
				sb.Append(' ');
				sb.Append(m.ProcessId.ToString("D4", CultureInfo.InvariantCulture));
				sb.Append(':');
				sb.Append(m.ThreadId.ToString("D4", CultureInfo.InvariantCulture));
				sb.Append(':');
				sb.Append(m.InstanceId.ToString("D4", CultureInfo.InvariantCulture));
				sb.Append(": ");
				sb.AppendLine(m.Text);
			}

			if (sb.Length != 0) {
				WriteLog(sb.ToString(), aggregationDateTime);
			}
		}

		/// <summary>
		///  Output the log string to all configured output targets.
		/// </summary>
		private void WriteLog(string messageChunk, DateTime messageChunkDate)
		{
			if (string.IsNullOrEmpty(messageChunk)) {
				return;
			}
			switch (Config.OutputTarget) {
				case OutputTarget.File:
					SaveToFile(messageChunk, messageChunkDate);
					break;

				case OutputTarget.Debug:
					break;

				case OutputTarget.TcpIp:
					TcpIpLog?.Send(messageChunk);
					break;

				case OutputTarget.Console:
					Console.Write(messageChunk);
					break;

				case OutputTarget.Callback:
					var callback = Config.Callback;
					if (callback == null) {
						break;
					}
					// Callback exceptions are swallowed so the processor loop keeps running.
					try {
						callback(messageChunk);
					}
					catch {
					}
					break;
			}
		}

		/// <summary>
		///  Save log messages to a file.
		/// </summary>
		/// <remarks>
		///  This method is called many times, each time in
		///  a different application process. So, we need to
		///  interprocess-synchronize file writing.
		/// </remarks>
		private void SaveToFile(string text, DateTime messageDateTime)
		{
			try {
				string logsPath = Config.LogPath;
				string publicKeyWithLength = LoggerService.PublicKey;
				// Without a log path or key, the chunk is dropped silently.
				if (string.IsNullOrEmpty(logsPath) || string.IsNullOrEmpty(publicKeyWithLength)) {
					return;
				}

				// With no identity, e.g. instance 7, the file name uses "Unknown0007".
				var identity = !string.IsNullOrEmpty(Config.Identity)
						? Config.Identity
						: "Unknown" + InstanceId.ToString("D4", CultureInfo.InvariantCulture);

				// File name form is "yyyy-MM-dd-identity.enc". Each chunk is encrypted on its own
				// and appended to the file.
				var filename = messageDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "-" + identity + ".enc";

				var fullpath = Path.Combine(logsPath, filename);
				var encryptedChunk = Encryption.EncryptData(Encoding.UTF8.GetBytes(text), publicKeyWithLength);
				AppendEncryptedBytes(fullpath, encryptedChunk);
			}
			catch (Exception) {
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void AppendEncryptedBytes(string path, byte[] bytes)
		{
			try {
				// The mutex name is built from the file path, so every process writing the same
				// file shares one mutex. Backslashes are replaced because Windows reads a
				// backslash in a mutex name as a namespace separator.
				var mtxName = "RalteRen:Log:" + path.Replace('\\', '/');
				using (var mtx = new Mutex(false, mtxName)) {
					// An AbandonedMutexException thrown by a crashed holder still grants ownership,
					// so the chunk is written and the mutex released.
					bool acquired;
					try {
						acquired = mtx.WaitOne();
					}
					catch (AbandonedMutexException) {
						acquired = true;
					}
					if (!acquired) {
						return;
					}
					try {
						// FileMode.Append creates the file if it does not exist.
						using (var fs = new FileStream(path, FileMode.Append)) {
							fs.Write(bytes, 0, bytes.Length);
						}
					}
					finally {
						try {
							mtx.ReleaseMutex();
						}
						catch {
						}
					}
				}
			}
			catch {
			}
		}

		/// <summary>
		///  Writes new log record.
		/// </summary>
		public void EnqueueMessage(LogMessage message)
		{
			// File messages are refused up front when they could never be written, rather than
			// queued.
			if ((Config.OutputTarget == OutputTarget.File)
				&& (string.IsNullOrEmpty(Config.LogPath) || !LoggerService.EncryptionKeyPresent)) {
				return;
			}

			Messages.Add(message);
		}
	}
}
