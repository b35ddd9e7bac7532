using System;
using RBA_SDK;

namespace RaldaRio.Commands
{
	/// <summary>
	/// Building this command always throws.
	/// </summary>
	public class Menu: Command
	{
		// Present a menu to the consumer
		public Menu() : base(MESSAGE_ID.M35_MENU, false, CommandDirection.ToDevice)
		{
			throw new NotImplementedException("'Menu' [MESSAGE_ID.M35_MENU].");
		}
	}
}
