/*
 * Defines a to-device M17 merchant data write command; constructing it throws
 * NotImplementedException.
 */
using System;
using RBA_SDK;

namespace RaldaRio.Commands
{
	public class MerchantDataWrite: Command
	{
		public MerchantDataWrite() : base(MESSAGE_ID.M17_MERCHANT_DATA_WRITE, false, CommandDirection.ToDevice)
		{
			throw new NotImplementedException("'MerchantDataWrite' [MESSAGE_ID.M17_MERCHANT_DATA_WRITE].");
		}
	}
}
