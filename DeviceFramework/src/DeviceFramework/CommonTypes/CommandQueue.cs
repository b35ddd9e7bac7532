/*
 * Declares a command queue that processes commands asynchronously, optionally in place of the
 * current one, exposes separate cancel begin and cancel end calls, and raises unsolicited
 * messages.
 */
using Tasks = System.Threading.Tasks;


namespace DeviceFramework.CommonTypes
{
    public delegate void ResponseMessageHandler(object sender, ResponseMessageEventArgs e);

    public interface ICommandQueue
    {
        bool IsCommandInProcess { get; }
        Tasks::Task ProcessCommandAsync(ICommand command, bool insteadOfCurrent = false);
        Tasks::Task<ResultType> CancelBeginAsync();
        Tasks::Task CancelEndAsync(Locale locale);

        event ResponseMessageHandler UnsolicitedMessage;
    }
}
