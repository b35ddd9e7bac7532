using System;
using System.Collections.Generic;
using System.Net;

namespace RaldaRio.Commands
{
    /// <summary>
    /// A line for the log only. hasLogHeader is true when the text already carries its own header.
    /// </summary>
    public class LogMessage : Command
    {
        public string Message { get; private set; }

        public LogMessage(string message, bool hasLogHeader) : base(Constants.LogMessage, false, CommandDirection.LogOnly)
        {
            Message = message;
            HasLogHeader = hasLogHeader;
        }
    }

    /// <summary>
    /// An exception to log, with the command that was running when it was thrown (or null).
    /// </summary>
    public class ExceptionThrown : Command
    {
        public Exception Ex { get; private set; }
        public Command Cmd { get; private set; }

        public ExceptionThrown(Exception ex, Command cmd) : base(Constants.ExceptionThrown, false, CommandDirection.LogOnly)
        {
            Ex = ex;
            Cmd = cmd;
        }
    }

    /// <summary>
    /// A gateway call run on its own task. Parameters is the object array the Post methods read:
    /// debug flag, transaction URL, stats URL, preconfigured-proxy flag, proxy, command manager,
    /// request.
    /// </summary>
    public class ServiceRequest : Command
    {
        public Action<object> InvocationMethod { get; private set; }
        public object[] Parameters { get; private set; }

        public ServiceRequest(Action<object> invocationMethod, bool isDebug, string transURL, string statsURL, bool usePreconfiguredProxy,
                              IWebProxy webProxy, CommandManager commandManager, object request)
            : base(Constants.ServiceRequest, false, CommandDirection.ToService)
        {
            InvocationMethod = invocationMethod;
            Parameters = new object[] { isDebug, transURL, statsURL, usePreconfiguredProxy, webProxy, commandManager, request };
        }
    }
}
