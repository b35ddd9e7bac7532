/*
 * Result structs that pair a ResultType with one payload each, such as a device config, ZIP text,
 * an amount, raw passthrough bytes, tag parameters or a card type. DebuggerDisplay shows the
 * result and main value in the debugger.
 */
using System.Collections.Generic;
using System.Diagnostics;
using DeviceFramework.CommonTypes;

namespace DeviceFramework
{
	[DebuggerDisplay("{Result,nq}")]
	public struct InitDeviceResponse
	{
		public ResultType Result { get; set; }
		public DeviceConfig DeviceConfig { get; set; }
	}

	[DebuggerDisplay("{Result,nq}; Zip: {Zip,nq}")]
	public struct ZipResponse
	{
		public ResultType Result { get; set; }
		public string Zip { get; set; }
	}

	[DebuggerDisplay("{Result,nq}; Amount: {Amount,nq}")]
	public struct AmountResponse
	{
		public ResultType Result { get; set; }
		public decimal Amount { get; set; }
		public string Name { get; set; }
		public string Message { get; set; }
	}

	[DebuggerDisplay("{Result,nq}")]
	public struct PassthroughResponse
	{
		public ResultType Result { get; set; }
		public byte[] Response { get; set; }
	}

	[DebuggerDisplay("{Result,nq}")]
	public struct TagsResponse
	{
		public ResultType Result { get; set; }
		public List<Parameter> Tags { get; set; }
	}

	[DebuggerDisplay("{Result,nq}; CardType: {CardType,nq}")]
	public struct CardTypeResponse
	{
		public ResultType Result { get; set; }
		public CardType CardType { get; set; }
	}


	/// <summary>
	/// The only reference type here, so an unset EntryResponse is null rather than a default value.
	/// </summary>
	[DebuggerDisplay("{Result,nq}; Data: '{Data,nq}'")]
	public class EntryResponse
	{
		public ResultType Result { get; set; }
		public string Data { get; set; }
	 }
}
