/*
 * Two event payloads that each wrap one untyped object, a response to evaluate and a response
 * message, both fixed at construction.
 */
using System;

namespace DeviceFramework.CommonTypes
{
    public class EvaluateResponseEventArgs : EventArgs
    {
        public object Response { get; private set; }

        public EvaluateResponseEventArgs(object response)
        {
            Response = response;
        }
    }

    public class ResponseMessageEventArgs : EventArgs
    {
        public object ResponseMessage { get; private set; }

        public ResponseMessageEventArgs(object responseMessage)
        {
            ResponseMessage = responseMessage;
        }
    }
}
