/*
 * Declares a command protocol with a ManualResetEvent readiness signal, accept and reject
 * callbacks that each say whether the response is final, a reset, and an event for evaluating
 * responses.
 */
using System.Threading;

namespace DeviceFramework.CommonTypes
{
    public delegate void EvaluateResponseEventHandler(object sender, EvaluateResponseEventArgs e);

    public interface ICommandProtocol
    {
        ManualResetEvent ReadyForCommand { get; }

        void SendCommand(ICommand command);
        void OnResponseAccepted(bool isFinal);
        void OnResponseRejected(bool isFinal);
        void Reset();

        event EvaluateResponseEventHandler EvaluateResponse;
    }
}
