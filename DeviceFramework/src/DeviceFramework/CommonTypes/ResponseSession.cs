/*
 * Base for handlers of unsolicited device messages. The constructor subscribes to the queue's
 * event. Each message goes through the subclass's ProcessMessage, and a non-null result goes to
 * ProcessResponse. Dispose unsubscribes, and one lock serializes all three steps.
 */
using System;
using DeviceFramework.BinaryParser;
using DeviceFramework.Logging;

namespace DeviceFramework.CommonTypes
{
    public abstract class ResponseSession : IDisposable
    {
        /// <summary>
        /// Held for a message's whole handling, so Dispose waits for an in-progress message to
        /// finish.
        /// </summary>
        readonly object _eventLock = new object();

        protected Logging.ILogger Log { get; set; }
        private bool IsSubscribedToEvent { get; set; }
        private ICommandQueue CmdQueue { get; set; }

        protected ResponseSession(ICommandQueue cmdQueue, Logging.ILogger log)
        {
            Log = log ?? Loggers.Void;
            this.CmdQueue = cmdQueue;

            lock (_eventLock)
            {
                CmdQueue.UnsolicitedMessage += new ResponseMessageHandler(this.OnUnsolicitedMessage);
                IsSubscribedToEvent = true;
            }
        }

        protected abstract object ProcessMessage(MessageTemplate respData);

        protected abstract void ProcessResponse(Object respData);

        private void OnUnsolicitedMessage(object sender, ResponseMessageEventArgs ea)
        {
            lock (_eventLock)
            {
                // An invocation already dispatched when Dispose ran can enter the lock afterwards;
                // this check drops it.
                if (!IsSubscribedToEvent)
                    return;

                MessageTemplate respData = ea.ResponseMessage as MessageTemplate;
                if (respData == null)
                    return;

                object requestData = ProcessMessage(respData);

                if (requestData != null)
                    ProcessResponse(requestData); // send request to device
            }
        }

        public void Dispose()
        {
            lock (_eventLock)
            {
                // A new delegate over the same target and method compares equal, so this removes
                // the constructor's handler.
                CmdQueue.UnsolicitedMessage -= new ResponseMessageHandler(this.OnUnsolicitedMessage);
                IsSubscribedToEvent = false;
            }
        }
    }
}
