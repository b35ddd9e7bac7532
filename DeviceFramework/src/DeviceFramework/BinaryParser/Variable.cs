using System;
using System.Text;
using DeviceFramework.Data;
using DeviceFramework.CommonTypes;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace DeviceFramework.BinaryParser
{
	//=========================================================================================================
	//                          VariableItem class
	//=========================================================================================================

	/// <summary>
	/// A class that carries a variable item, it's used as an parameter of the data node or the BER-TLV item.
	/// It has methods that implement parsing of a fragment of data into the variable. And methods that build a byte array of data of a value of the item,
	/// though build is used only for commands however.
	/// </summary>
	public class VariableItem : ICloneable
	{
		/// <summary>
		/// Gets or sets the name of the item that is used to transfer named parameters of commands-responses.
		/// If this item is used as a TLC Length then the name has to contain the id of the node whose length is set by this item.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Gets or sets the value of the item. Can be of any type. If it is byte[] and the Encoding is RLE then the
		/// value can be expanded or truncated to set the minimum or maximum length of the value. 
		/// </summary>
		public object Value { get; set; }
		/// <summary>
		/// Gets or sets the encoding of the value. Used by both Tlv and RawBinary Formats.
		/// </summary>
		public DataEncodingType Encoding { get; set; }  //Only for Binary
		/// <summary>
		/// Gets or sets the value's format. Used by both Tlv and RawBinary Formats.
		/// </summary>
		public string Format { get; set; } //Binary and Json
		/// <summary>
		/// Gets or sets the exact size of the variable. If set to null then the variable will acquire the size of a fragment of bytes
		/// on which parsing is done, so parsing is performed upto the value equal or less then the variable size, if the size is not known at compile time.
		/// </summary>
		public int? Size { get; set; }
		/// <summary>
		/// Gets or sets the maximum size the variable can take. If the value is not null and parsing is performed on a fragment beyond what was known
		/// at compile time then the parsing will be performed upto the value equal or less then the variable size. The variable then will take all of
		/// the fragment if it's size is less or equal to it's maximum size. If the length of the fragment exceeds the maximum size then an error will be thrown.
		/// </summary>
		public int? MaxSize { get; set; } //Variable
		/// <summary>
		/// Gets or sets the side the value is aligned at in case of it being shorter than the variable size. <see cref="Align" />
		/// </summary>
		public Align AlignValue { get; set; } //Binary and Json
		/// <summary>
		/// Gets or sets the value of padding byte used for alignment. If set to null then the padding is not used.
		/// If set then then it can be expanded or truncated to acquire the exact size when it's used in TLV or expanded to the maximum size.
		/// </summary>
		public byte? PaddingByte { get; set; } //Binary and Json
		/// <summary>
		/// The value of a item that has dynamic size is parsed byte-wise upto a "Stop" byte which means that the size of the variable node is unknown at compile time.
		/// This array contains the variations of bytes the item can be ended with. Each variation consists of one or more bytes.
		/// </summary>
		public byte[][] StopBytes { get; set; } //Variable
		/// <summary>
		/// Gets the source of the variable that is b byte[] fragment of the response on which parsing was performed.
		/// This byte[] can be set for the Response protocol type but not for the Command.
		/// </summary>
		public byte[] Source { get; set; }

		/// <summary>
		/// Creates and returns a string that represents the current object.
		/// </summary>
		/// <returns><see cref="string"></see> Converts the name and the value of the item to string, single or multi line.</returns>
		public override string ToString()
		{
			// A parsed item prints its raw bytes first, while an item that was only built or
			// templated prints its value and, for byte[] values, the decoded form.
			var sb = new StringBuilder();
			if (Source != null)
			{
				if (Source.Length == 0)
					return sb.Append("[No Data]").ToString();
				
				sb.Append("[" + Source.ToHex(' ') + "]");

				// Binary items are shown as hex only, since decoding them as text would add
				// nothing readable.
				if (Encoding == DataEncodingType.Binary)
					return sb.ToString();

				if (Name == null)
				{
					// Datetime values are printed with the format part of the Format string so the
					// log shows the same layout as the wire.
					if (Format != null && Format.StartsWith("datetime", StringComparison.InvariantCultureIgnoreCase) && Value is DateTime)
						sb.Append(" - " + ((DateTime)Value).ToString(DataFormatters.GetSplitParameter(Format).Format).ToQuoted());
					else
						sb.Append(" - " + DataConverters.ObjectToString(Value).ToQuoted());
				}
				else
					sb.Append(", Parameter Name: " + Name.ToQuoted() + ", Value: " + DataConverters.ObjectToString(Value).ToQuoted());

				return sb.ToString();
			}
			else
				sb.Append("[" + DataConverters.ObjectToString(Value) + "]");
			
			var data = Value as byte[];

			if (data == null)
				return sb.ToString();

			// Padding is removed before decoding, so a padded ASCII value such as "12"
			// right-aligned in four bytes prints as "12" and not with the pad bytes.
			var decoded = DataEncoding.GetDecodedValue(data.RemovePadding(PaddingByte, AlignValue), Encoding);
			if (decoded.IsError)
				return "ToString, Value decoding failed. " + decoded;

			var val = decoded.Data;

			// Datetime formats are skipped here because the decoded text is already the readable
			// form; any other format is turned back into its value first.
			if (Format == null || !Format.StartsWith("datetime", StringComparison.InvariantCultureIgnoreCase))
			{
				var parVal = DataFormatters.GetValueFromFormatted(val, Format);
				if (parVal.IsError)
					return  "ToString, Obtaining value from the formatted data failed. " + parVal;
				
				val = parVal.Data;
			}

			sb.Append(" - " + DataConverters.ObjectToString(val).ToQuoted());

			return sb.ToString();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VariableItem"></see> class
		/// with Encoding property set to Ascii and the AlignValue property set to Right.
		/// </summary>
		public VariableItem()
		{
			Encoding = DataEncodingType.Ascii;
			AlignValue = Align.Right;
		}
		
		/// <summary>
		/// Method that parses a fragment of data and updates the value and the size of the variable when parsing is complete.
		/// </summary>
		/// <param name="data">Entire response data being parsed</param>
		/// <param name="offset">Offset at which the fragment to be parsed is located.</param>
		/// <param name="lengths">Shared storage that collects the lengths of comprised fragments.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an int type that represents the total number of bytes parsed (index).</returns>
		public virtual ParsingResults ParseAndSet(byte[] data, int offset, LengthCounters lengths)
		{
			// The order matters: size first, then the raw slice, then padding removal, decoding,
			// formatting and validation, and Value and Size are only written once all steps
			// succeed, so a failed parse leaves them as they were.
			var sizeResults = CalcRespVarSize(data, offset);
			if (sizeResults.IsError)
				return sizeResults.PrependMessage("Calculating Variable size.");
			
			var size = (int)sizeResults.Data;

			//Store the entire source as is
			var srcRaw = data.SubArray(offset, size);
				
			// Source keeps the bytes with their padding so dumps and nested TLV parsing see
			// exactly what was received.
			Source = data.SubArray(offset, size);
					
			//And the decode
			var decPaddRemovedResult = DataEncoding.GetDecodedValue(srcRaw.RemovePadding(PaddingByte, AlignValue), Encoding);
			if (decPaddRemovedResult.IsError)
				return decPaddRemovedResult.PrependMessage("Decoding encoded " + "Variable data.");

			var parVaL = DataFormatters.GetValueFromFormatted(decPaddRemovedResult.Data, Format);
			if (parVaL.IsError)
				return parVaL.PrependMessage("Getting Variable value from the formatted data.");

			var value = parVaL.Data;

			//If the node is response then the variable value can be a Parameter, then Name and Value of the Variable are replaced by the values of the Parameter
			if (value is Parameter)
			{
				// A formatter may return a Parameter, in which case this item takes the
				// parameter's id as its Name so named response values can be looked up.
				Name = ((Parameter)value).Id;
				value = ((Parameter)value).Value;
			}

			// Validation runs against the template Value and Size before they are overwritten, so
			// the template acts as the expected value.
			var valResults = ValidateValue(value, size);
			if (valResults.IsError)
				return valResults.PrependMessage("Validating Variable value.");
			
			// From here the item holds the response value and no longer the template value, so a
			// template node must be cloned before each parse.
			Value = value;

			//Size is updated always because for TLV variables(Tag, Length) the actual size has to be stored for further building the request.
			Size = size;

			return ParsingResults.Complete(size);
		}

		/// <summary>
		/// This method is used only when the VariableItem is a part of a command VariableNode to build a request.
		/// If the exact size of the item is unknown at compile time then it cannot be built. The variable's value can be set as a parameter
		/// if the request is send as a command method and not a string hex sequence.
		/// </summary>
		/// <param name="newValue">Used when the variable is a part of a command because can be specified as a parameter of a command
		/// method by the user.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an int type that represents the total number of bytes in the built fragment.</returns>
		public virtual ParsingResults BuildAndSet(object newValue)
		{
			// With no value passed in, the template value is built; with neither, an empty value
			// is built and then padded to the fixed size, if any.
			if (newValue == null && Value != null)
				newValue = Value; //load from template, Value could be set, then the Value is not null by default, if set in the template.

			byte[] builtValue;

			if (newValue != null)
			{
				//If the variable is a parameter then the value is extracted from the parameter and the Name of the variable
				// is also replaced because the name of the variable then should be the same as the name of the parameter.
				if (newValue is Parameter)
				{
					Name = ((Parameter)newValue).Id;

					newValue = ((Parameter)newValue).Value; //Then use the Value from the parameter.
				}

				//The value can be formatted first or encoded first.
				//  a String formatted to a datetime first then string encoded into ASCII makes sense.
				//  a datetime encoded into a BCD then formatted back to a string is a weird mix so make no sence.
				//The current version handles only the first one
				
				var formatResults = DataFormatters.GetFormattedFromValue(newValue, Name, Format);
				if (formatResults.IsError)
					return formatResults.PrependMessage("Formatting value Name: " + Name.ToQuoted() + ", Format: " + Format.ToQuoted() + ".");

				newValue = formatResults.Data;

				//Then encode if any decoding is required(not binary mode) and convert into bytes
				var encResults = DataEncoding.GetEncodedValue(newValue, Encoding);

				if (encResults.IsError)
					return encResults.PrependMessage("Encoding value Name: " + Name.ToQuoted() + ", Format: " + Encoding.ToQuoted() + ".");

				builtValue = (byte[])encResults.Data;
			}
			else
				builtValue = new byte[0];
			
			//By this moment the value has to be as what will be sent to the target (bytes format)

			//Now procees the value and sze
			//Calculate the exact size of the variable based on the node options (MaxSize, size and variable data)
			var sizeResults = CalcCmdVarSize(builtValue);
			if (sizeResults.IsError)
				return sizeResults.PrependMessage("Building byte[] representation of the variable.");
			
			var actSize = (int)sizeResults.Data;
			
			//Now when we know the actual size we can add padding if required.
			var paddResults = builtValue.AddPadding(PaddingByte, AlignValue, actSize, Encoding);
			if (paddResults.IsError)
				return paddResults.PrependMessage("Adding the variable padding.");

			// Value now holds the wire bytes, which VariableNode.Build casts to byte[] when it
			// concatenates the node.
			Value = (byte[])paddResults.Data;

			return ParsingResults.Complete(actSize);
		}

		/// <summary>
		/// Method that is only called when building the request since on the response the size of the variable is always known
		/// since the response has to be complete for parsing.
		/// This method calculates the actual size of the variable value (not the formatted) that is being built.
		/// </summary>
		/// <param name="data">The fragment of bytes that is computed by value assignment.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an int type that represents the total number of bytes in the built fragment.</returns>
		protected ParsingResults CalcCmdVarSize(byte[] data)
		{

			// MaxSize is checked first so an oversized value is rejected even when Size is null.
			if (MaxSize != null)
				if (data.Length > MaxSize.Value)
					return ParsingResults.Invalid("The data length '" + data.Length + "' exceeds the maximum allowed size of " + MaxSize.Value.ToQuoted() + ".");
			
			//No size specified, the size is taken from the data
			if (Size == null)
				return ParsingResults.Complete(data.Length);

			//If max size is specified then the size has to be variable between the specified size and max size,
			// so it has to be changed.
			if (MaxSize != null)
				return ParsingResults.Complete(data.Length <= Size.Value ? Size.Value : data.Length);
			
			//If max size is not specified then the size has to be fixed, check it and return invalid if it exceeds.
			//Fixed lengh size in the request

			if (data.Length > Size.Value)
				return ParsingResults.Failed("The data length '" + data.Length + "' exceeds the fixed size of " + Size.Value.ToQuoted() + ".");
			
			return ParsingResults.Complete(Size.Value);
		}

		/// <summary>
		/// Calculates the actual size of the variable of a fragment of response on which parsing is performed
		/// </summary>
		/// <param name="data">The Entire response.</param>
		/// <param name="offset">The offset of a fragment on which parsing is performed.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an int type that represents the total number of bytes of the fragment.</returns>
		protected ParsingResults CalcRespVarSize(byte[] data, int offset)
		{
			//Die to the first condition it is obviously that the variable is optional when the size is 0,
			//	therefore if the size variable cannot be find in the response parsing will be skipped.
			//	Thus no need to strictly specify "optional variables" in the template but still can do.
			//The variable is of a fixed size
			if (Size != null)
			{
				// A fixed size that runs past the end of the data reports Incomplete, not Failed,
				// so the caller can treat the message as not fully received yet.
				if (Size.Value > data.Length - offset)
					return ParsingResults.Incomplete("Not enough source data to reconstruct the variable value. "
						+ "Data size: " + data.Length + " bytes, Offset: " + offset + ", Variable size: " + Size + " bytes.");
				// A size of zero consumes no bytes, which lets a zero-sized item act as optional.
				if (Size.Value == 0)
					return ParsingResults.Complete(0);

				return ParsingResults.Complete(Size.Value);
			}
			//The variable is of a dynamic size specified by the stop bytes
			
			var varSize = -1;

			if (StopBytes != null)
			{
				// The scan starts at offset, and the stop sequence itself is not counted in the
				// size, e.g. stop bytes found three bytes past offset give size 3.
				for (var i = offset; i < data.Length; i++)
				{
					var found = false;
					foreach (var stop in StopBytes)
						if (data.BytesEquals(i, stop))
						{
							found = true;
							break;
						}

					if (found)
					{
						varSize = i - offset;
						break;
					}
				}
			}

			//Variable size is still not calculated because Stop Bytes is not specified or no stop bytes found,
			//then use the entire size to the end of data block
			if (varSize == -1)
				varSize = data.Length - offset;	//still patch from 0

			return ParsingResults.Complete(varSize);
		}

		/// <summary>
		/// If the variable value is not part of the response (then it was not retrieved) then it has nothing to be validated.
		/// On the other hand, if the value has been retrieved then the value has to be checked, and in all cases the
		/// size has to be validated.
		/// </summary>
		/// <param name="respValue">The value parsed from the response</param>
		/// <param name="size">The actual size of the variable in the response.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always null type. The actual status and other information can be obtained from the ParsingResults property.</returns>
		protected ParsingResults ValidateValue(object respValue, int size)
		{
			//Requested size of the value doesn't match the acquired size from the response
			if (Size != null)
				if (Size.Value != size)
					return ParsingResults.Failed("Variable size mismatch, the size specified in the template is '" + Size.Value + "' and the size read from the response is '" + size + "'.");

			if (Value == null)
				return ParsingResults.Complete(null);

			var valType = Value.GetType();

			Type respType;

			//If a parameter is null in the response then it is still accepted if it is nullable type
			if (respValue == null)
			{
				// A null response value is only accepted when the template value has a type that
				// can be compared as null; decimal and int cannot.
				if (Value is decimal || Value is int) //Extend to additional types here
					return ParsingResults.Failed("Variable value is null, but the receiving type " + valType.Name.ToQuoted() + " is not nullable.");

				respType = valType;
			}
			else
				respType = respValue.GetType();
			
			// A decimal and an int are treated as compatible with each other; any other type
			// difference fails.
			if (valType != respType)
				if ((valType != typeof(decimal) && valType != typeof(int)) || (respType != typeof(decimal) && respType != typeof(int)))
					return ParsingResults.Failed("Variable value set in the template " + DataConverters.ObjectToString(Value).ToQuoted() + " does not match the value received in the response "
						+ DataConverters.ObjectToString(respValue).ToQuoted() + ", the types of the variable is different, template - '" + Value.GetType().Name + "', response - '" + ((respValue == null) ? "null" : respValue.GetType().Name) + "'.");

			//Variable decoded value match against the template variable value
			if (Value is byte[])
			{
				// Byte arrays are compared by content, since reference equality would never match
				// a freshly parsed array.
				if (respValue == null || !((byte[])Value).BytesEquals((byte[])respValue))
					return ParsingResults.Failed("Byte[] variable content doesn't match, the value set in the template " + DataConverters.ObjectToString(Value).ToQuoted()
						+ " does not match the value received in the response " + DataConverters.ObjectToString(respValue).ToQuoted() + ".");
			}
			else if (Value is string)
			{
				if (!(((string)Value) == (string)respValue))
					return ParsingResults.Failed("String variable content doesn't match, the value set in the template " + DataConverters.ObjectToString(Value).ToQuoted()
						+ " does not match the value received in the response " + DataConverters.ObjectToString(respValue).ToQuoted() + ".");
			}
			else if (Value is decimal)
			{
				// Decimals are compared rounded to 6 places, so 1.0000001 matches 1.
				if (((respValue is decimal && Math.Round((decimal)Value, 6) == Math.Round((decimal)respValue, 6)) ||
					((respValue is int && Math.Round((decimal)Value, 6) == Math.Round((decimal)((int)respValue), 6)))))
					return ParsingResults.Complete(null);
				
				var valHexRes = DataConverters.ObjectToHexString(Value);
				var respHexRes = DataConverters.ObjectToHexString(respValue);

				if (valHexRes.IsComplete && respHexRes.IsComplete)
					return ParsingResults.Failed("Decimal variable content doesn't match, the value set in the template " + (DataConverters.ObjectToHexString(Value).Data as string).ToQuoted()
						+ " does not match the value received in the response " + (DataConverters.ObjectToHexString(respValue).Data as string).ToQuoted() + ".");

				return ParsingResults.Failed("Decimal variable content doesn't match, the value set in the template does not match the value received in the response." +
					" Also failed to parse the values fo the output to the log.");
			}
			else if (Value is int)
			{
				// A decimal response is cast to int, which drops the fraction, so 5.9 matches a
				// template value of 5.
				if (((respValue is int && (int)Value == (int)respValue) ||
					((respValue is decimal && (int)Value == (int)(decimal)respValue))))
					return ParsingResults.Complete(null);

				var valHexRes = DataConverters.ObjectToHexString(Value);
				var respHexRes = DataConverters.ObjectToHexString(respValue);

				if (valHexRes.IsComplete && respHexRes.IsComplete)
					return ParsingResults.Failed("Integer variable content doesn't match, the value set in the template " + (DataConverters.ObjectToHexString(Value).Data as string).ToQuoted()
						+ " does not match the value received in the response " + (DataConverters.ObjectToHexString(respValue).Data as string).ToQuoted() + ".");

				return ParsingResults.Failed("Integer variable content doesn't match, the value set in the template does not match the value received in the response." +
					" Also failed to parse the values fo the output to the log.");
			}
			
			return ParsingResults.Complete(null);
		}
		
		/// <summary>
		/// Preventing from possible side-effects when attaching or detaching the Source object from the Value object in the VariableNode class all references need to be cloned.
		/// </summary>
		/// <returns>Object <see cref="Object"></see> a cloned object. Cast the returned value into the required type</returns>
		public virtual object Clone()
		{
			// StopBytes is copied one array at a time so the clone shares no byte arrays with the
			// original.
			byte[][] cStopBytes = null;
			if (StopBytes != null)
			{
				cStopBytes = new byte[StopBytes.Length][];
				for (var i = 0; i < StopBytes.Length; i++)
					cStopBytes[i] = (byte[])StopBytes[i].Clone();
			}

			return new VariableItem
			{
				Name = Name,
				Value = DataConverters.CloneValue(Value),
				Encoding = Encoding,
				Format = Format,
				Size = Size,
				MaxSize = MaxSize,
				AlignValue = AlignValue,
				PaddingByte = PaddingByte,
				StopBytes = cStopBytes,
				Source = (Source != null) ? (byte[])Source.Clone() : null
			};
		}
	}
	
	/// <summary>
	/// Class of that implements an EMV TLV Tag. This type of TLV Variable extends the standard
	/// <see cref="VariableItem">VariableItem</see> by additional methods that implement parsing and building the EMV TLV tag.
	/// </summary>
	public class TlvTagVariable : VariableItem
	{
		/// <summary>
		/// Overriden constructor, it just sets the Encoding property by default to
		/// <see cref="DataEncodingType">DataEncodingType.IntegerBigEnd</see>.
		/// </summary>
		public TlvTagVariable()
		{
			// Tags default to big-endian integer encoding, unlike the base class default of ASCII.
			Encoding = DataEncodingType.IntegerBigEnd;
		}
		
		/// <summary>
		/// Parse for TLV option, when the Tag is parsed directly from the TLV data from the response, and not from a value set by the developer.
		/// </summary>
		/// <param name="data">The data being parsed.</param>
		/// <param name="offset">The offset of the current parsing.</param>
		/// <param name="lengths">Unifien lengths counter to collect the sizes to in case of different depedencies in the message.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an int type that represents the total number of bytes parsed (index).</returns>
		public override ParsingResults ParseAndSet(byte[] data, int offset, LengthCounters lengths)
		{
			if (offset < 0 || offset >= data.Length)
				return ParsingResults.Incomplete("The data unexpectedly ended before reading the TLV tag.");

			var tag = new List<byte>() { data[offset] };

			//Multi-byte tag, more than one byte needs to be read
			if ((data[offset] & 0x1F) == 0x1F)
			{
				var tagEnded = false; //only 4 bytes max are allowed
				for (var i = 1; offset + i < data.Length; i++)
				{
					// At most 4 tag bytes are read; reaching a fifth without an end byte fails
					// rather than reading further.
					if (i == 4)
						return ParsingResults.Failed("The TLV tag length exceeds the allowed length of 4 bytes, probably the data is invalid.");

					var b = data[offset + i];
					tag.Add(b);
					if ((b & 0x80) == 0)
					{
						tagEnded = true;
						break;
					}
				}

				if (!tagEnded)
					return ParsingResults.Incomplete("Was unable to calculate the TLV tag size, the data unexpectedly ended before reading the entire tag.");
			}

			// The tag is kept as its raw bytes and its value is the hex string, e.g. bytes 9F 02
			// give "9F02".
			Source = tag.ToArray();

			//A TLV tag has an alphanumeric value
			var val = Source.ToHex();
			
			// The size passed here is the tag byte count, the same unit that Size is stored in.
			var result = ValidateValue(val, tag.Count);
			if (result.IsError)
				return result.PrependMessage("Tag Variable validation.");

			Value = val;

			//Size is updated always because for TLV variables(Tag, Length) the actual size has to be stored for further building the request.
			Size = tag.Count;

			return ParsingResults.Complete(tag.Count);
		}

		/// <summary>
		/// Returns a clone of the object.
		/// </summary>
		/// <returns>object</returns>
		public override object Clone()
		{
			return new TlvTagVariable
			{
				Name = Name,
				Value = DataConverters.CloneValue(Value),
				Encoding = Encoding,
				Format = Format,
				Size = Size,
				MaxSize = MaxSize,
				AlignValue = AlignValue,
				PaddingByte = PaddingByte,
				StopBytes = StopBytes.CloneArray(),
				Source = (Source != null) ? (byte[])Source.Clone() : null
			};
		}
	}
	
	/// <summary>
	/// Class of that implements an EMV TLV Length. This type of TLV Variable extends the standard
	/// <see cref="VariableItem">VariableItem</see> by additional methods that implement parsing and building the EMV TLV length.
	/// </summary>
	public class TlvLengthVariable : VariableItem
	{
		/// <summary>
		/// Parsing for a response for EMV TLV Length. Unusual feature of this implementation is that the length is not
		/// converted into int, it remains to be the source byte[] and it is copied to the Source property.
		/// </summary>
		/// <param name="data">The current response telegram data that the variable is to be parsed.</param>
		/// <param name="offset">The offset of the current parsing task.</param>
		/// <param name="lengths">The unified lengths calculator that is used for each variable of the nodes normally.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an int type that represents the total number of bytes parsed (index).</returns>
		public override ParsingResults ParseAndSet(byte[] data, int offset, LengthCounters lengths)
		{
			int length;
			int lengthByteSize;
			
			if (offset < 0 || offset >= data.Length)
				return ParsingResults.Incomplete("The data unexpectedly ended before reading the TLV length parameter.");

			//Single byte length, bit 8 (MSB) shows that multi-byte if set to 1
			if ((data[offset] & 0x80) == 0)
			{
				length = data[offset] & 0x7F;
				lengthByteSize = 1;
			}
			//Multi-byte length
			else
			{
				//Lower 7 bits show the length of length
				lengthByteSize = data[offset] & 0x7F;
				if (lengthByteSize == 0)
					return ParsingResults.Failed("The specified TLV tag length is in the indefinite form the support for which"
						+ " is not implemented since it is not used in EMV.");
				// More than 4 length bytes could not fit an int, so they are rejected.
				if (lengthByteSize > 4)
					return ParsingResults.Failed("The TLV length parameter size exceeds permitted maximum size of 4 bytes, probably the data is invalid. Offset: " + offset.ToString("N0", CultureInfo.InvariantCulture) + ".");
				
				//Big endian format
				length = 0;
				var remaining = lengthByteSize;
				for (var by = 1; (remaining != 0) && (offset + by < data.Length); by++, remaining--)
					length = (length << 8) + data[offset + by];

				if (remaining != 0)
					return ParsingResults.Incomplete("The data unexpectedly ended while reading for the TLV length parameter.");

				// Four bytes with the top bit set overflow into a negative int, and that is caught
				// here.
				if (length < 0)
					return ParsingResults.Failed("The TLV length parameter value is out of the supported range, probably the data is invalid. Offset: " + offset.ToString("N0", CultureInfo.InvariantCulture) + ".");

				//Add the length byte itelf
				lengthByteSize++;
			}

			Source = new byte[lengthByteSize];
			//Store the original Length as is
			Array.Copy(data, offset, Source, 0, lengthByteSize);
			
			// The length value is validated against the template but the size check uses the byte
			// count of the length field.
			var result = ValidateValue(length, lengthByteSize);
			if (result.IsError)
				return result.PrependMessage("Length Variable validation.");

			Value = length;

			//Size is updated always because for TLV variables(Tag, Length) the actual size has to be stored for further building the request.
			Size = lengthByteSize;

			return ParsingResults.Complete(lengthByteSize);
		}

		/// <summary>
		/// Method for building the EMV TLV Length <see cref="VariableItem">VariableItem</see> which was not yet assigned a value.
		/// Note that the size is updated here as well as the standard method overrides dynamic size check and this is a different type of variable.
		/// </summary>
		/// <param name="newValue">A new value of the variable, typically int that represents the actual data length of another <see cref="VariableNode"/> to be built.</param>
		/// <returns><see cref="ParsingResults"/></returns>
		public override ParsingResults BuildAndSet(object newValue)
		{
			if (newValue == null)
				return ParsingResults.Invalid("Invalid 'null' length for the TLV length parameter.");
			if (!(newValue is int))
				return ParsingResults.Invalid("Invalid type '" + newValue.GetType().Name + "' of the length parameter for TLV length, the type must be int.");
			
			var length = (int)newValue;

			// Lengths 0 to 126 use the short single-byte form; 127 and above use the long form.
			if (length < 127)
			{
				Value = new byte[] { (byte)length };	//length
				Size = 1;
			}
			else
			{
				var res = DataConverters.IntToBytes(length, true);
				if (res.IsError)
					return res.PrependMessage("Building TVL Length Variable.");

				var dataSize = (byte[])res.Data;
				// The first byte carries bit 8 and the count of length bytes, e.g. 300 becomes 82
				// 01 2C if IntToBytes gives two big-endian bytes.
				var len = new byte[] { (byte)(dataSize.Length | 0x80) }; //length of length
				len = len.Concat(dataSize).ToArray();
				Value = len;
				Size = len.Length;
			}
			
			return ParsingResults.Complete((int)Size);
		}

		/// <summary>
		/// Overriden method for cloning.
		/// </summary>
		/// <returns>object <see cref="VariableItem.Clone"></see></returns>
		public override object Clone()
		{
			return new TlvLengthVariable
			{
				Name = Name,
				Value = DataConverters.CloneValue(Value),
				Encoding = Encoding,
				Format = Format,
				Size = Size,
				MaxSize = MaxSize,
				AlignValue = AlignValue,
				PaddingByte = PaddingByte,
				StopBytes = StopBytes.CloneArray(),
				Source = (Source != null) ? (byte[])Source.Clone() : null
			};
		}
	}
}
