/*
 * Declares delegate signatures for request, queue, transaction-status and message callbacks.
 */
namespace VeldaTo
{
    public delegate void delOnRequest(string filename, cXMLLogon logon, cXMLRequest request);
    public delegate void delOnQueue();

    public delegate bool delPOSTransactionInProcess();
    public delegate void delShowMessage(string message);
}
