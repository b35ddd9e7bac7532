using System;
using RBA_SDK;

namespace RaldaRio.Commands
{
	/// <summary>
	/// Building this command always throws. The message ID is listed here but sending it is not
	/// available.
	/// </summary>
	public class NotificationOfCommandExecution: Command
	{
		// Any command executed between issuing a M33_CARD_READER and M1_AUTH command will impact the contactless battery life unless preceded by a M36_CONTACTLESS_NOTIFY
		public NotificationOfCommandExecution() : base(MESSAGE_ID.M36_CONTACTLESS_NOTIFY, false, CommandDirection.ToDevice)
		{
			throw new NotImplementedException("'NotificationOfCommandExecution' [MESSAGE_ID.M36_CONTACTLESS_NOTIFY].");
		}
	}
}
