/*
 * Sends the M30 advertising request with mumberOfAds written as plain invariant-culture digits, so
 * 3 becomes "3" with no zero padding.
 */
using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class AdvertisingRequest: Command
	{
		public AdvertisingRequest(int mumberOfAds) : base(MESSAGE_ID.M30_ADVERTISING_REQUEST, false, CommandDirection.ToDevice)
		{
			RequestParameterList = new List<CommandParameter> ();
			RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P191_NUMBER_OF_AD, Value = mumberOfAds.ToString(CultureInfo.InvariantCulture) });
		}
	}
}
