/*
 * Defines a from-device M16 contactless mode command; constructing it throws
 * NotImplementedException.
 */
using System;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class ContactlessMode: Command
	{
		public ContactlessMode() : base(MESSAGE_ID.M16_CONTACTLESS_MODE, false, CommandDirection.FromDevice)
		{
			throw new NotImplementedException("'ContactlessMode' [MESSAGE_ID.M16_CONTACTLESS_MODE].");
		}
	}
}
