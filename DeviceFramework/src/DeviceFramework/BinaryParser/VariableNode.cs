using System;
using System.Text;
using DeviceFramework.Data;
using DeviceFramework.CommonTypes;
using System.Collections.Generic;

namespace DeviceFramework.BinaryParser
{
	/// <summary>
	/// Implementation of a template node that is a TLV or not. The Parse(...) and Build(...) methods are implemented differently for normal fixed and variable data nodes.
	/// </summary>
	public class VariableNode : TemplateNode
	{
		/// <summary>
		/// TLV tag, if this node is of TLC type, otherwise there is no tag and this property
		/// is Null. Node's id is not always the same as the tag, because some of the eNAP specific nodes
		/// (such as G1, G2 or GD) represent a tag as a string like "FF A0"
		/// but in eNAP is represented by an id like "G2". Those ids are predined but some of the Tag/Id pairs can be
		/// defined in the commands template file manually by 'id' and 'tag' attributes that can be used as an alternative to
		/// the usual notation as in:
		/// <variable id="B1" tag="2"/>
		/// as in EMV:
		/// <variable tag="2"/>
		/// And for eNAP, one of the predefined ids:
		/// <variable id="G2"/>
		/// <variable tag="FF A0"/>
		/// Other TLV component properties are specified in the 'TlvVariable<see cref="VariableItem">.'
		/// </summary>
		public VariableItem Tag { get; set; }
		/// <summary>
		/// Length of the node's value represented as bytes in big-endian format.
		/// Other TLV component properties are specified in the '<see cref="VariableItem">TlvVariable</see>'
		/// </summary>
		public VariableItem Length { get; set; }
		/// <summary>
		/// A '<see cref="VariableItem">TlvVariable</see>' that implements the value(s) of the node.
		/// </summary>
		public VariableItem Variable { get; set; }
		/// <summary>
		/// Gets the entire built request a set of bytes. Contains all node items TLV components and the value.
		/// This member is only used when the VariableNode is used as a command request.
		/// </summary>
		public byte[] Built { get; private set; }
		/// <summary>
		/// Gets precised size of the value that is a part of the request
		/// if the node is in the request template and the exact size is known,
		/// otherwise null.
		/// If node is in the response template, the size is realized as soon as the value is parsed.
		/// This class overrides the setter and getter of the Size property, in order to return size of the
		/// entire node if TLV or just the data. The Size of TLV components can be accessed through the
		/// components directly.
		/// </summary>
		public override int? Size
		{
			get
			{
				// The node size is the value size plus the tag and length sizes, each added only
				// once it is known, so it stays null until the value size is known.
				int? retSize = Variable.Size;

				if (Tag != null)	//If the item is a TLV the tag size must be added, but only if Parse() method was ran.
				{
					if (Tag.Size != null)
						retSize += Tag.Size.Value;
				}

				if (Length != null)	//If the item is a TLV the length size must be added, but only if Parse() method was ran.
				{
					if (Length.Size != null)
						retSize += Length.Size.Value;
				}

				return retSize;
			}
		}
		
		/// <summary>
		/// Parsing a response/message or a fragment of it. In case of for example an eFT printer status byte response, there can be
		/// multiple status bytes in the response so parsing will be started on each next byte of the response.<para></para>
		/// This method overrides the TemplateNode's <see cref="TemplateNode.Parse(byte[],int,LengthCounters)"> abstract method.</see><para></para>
		/// </summary>
		/// <param name="data">A byte array received from the target or an application (TCP or COM).</param>
		/// <param name="offset">Offset from which the parser starts to parse the data</param>
		/// <param name="lengths">Shared storage between all nodes and the template itself that collects the lengths of comprised fragments.
		/// This shared storage is very important when node lengths are dependent from each other, for examole
		/// when length of one node sets the length of another node.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an int type that represents the total number of bytes parsed fromt the source (index).</returns>
		public override ParsingResults Parse(byte[] data, int offset, LengthCounters lengths)
		{
			// Parts are read in wire order, tag then length then value, and each one starts where
			// the last one ended.
			if (Variable == null)
				return ParsingResults.Invalid("The the required node parameter 'Variable' is not specified in the template for the template id " + Id.ToQuoted() + ".");
			
			var parsedBytes = 0;

			if (Tag != null)
			{
				var tagParseResult = Tag.ParseAndSet(data, offset, lengths);
				if (tagParseResult.IsError)
					return tagParseResult.PrependMessage("Parsing of the tag variable, node Id " + Id.ToQuoted() + ".");
				parsedBytes += (int)tagParseResult.Data;
			}

			if (Length != null)
			{
				var lengthParseResult = Length.ParseAndSet(data, offset + parsedBytes, lengths);
				if (lengthParseResult.IsError)
					return lengthParseResult.PrependMessage("Parsing of the length variable, node Id " + Id.ToQuoted() + ".");
				parsedBytes += (int)lengthParseResult.Data;

				//The Length is set in the Variable if it was null
				if (DataConverters.TryObjectToInt(Length.Value, out var length))
				{
					if (Variable.Size != null)
						if (Variable.Size != length)
							return ParsingResults.Failed("Data size mismatch. The data size specified in the template '" + Variable.Size.Value + "' doesn't match the size received in the response or specified in the length variable of the template " + Length.Value.ToQuoted());
				
					if (Variable.Size == null)
						Variable.Size = length;
				}
			}

			//Then the size of the variable
			if (Variable.Size == 0)
				return ParsingResults.Complete(parsedBytes);

			//Calculate and set the actual size if the size is dynamic by setting the MaxSize or by StopBytes only.
			//In case of a dynamic size this is a shared length (any subsequent nodes parsing till the part of the
			//	sequence is num of bytes specified by this length)
			if (Variable.Size == null)
				Variable.Size = lengths.GetByteCounter(LengthId, Id);
			
			//Parsing the main variable data
			var valueParseResult = Variable.ParseAndSet(data, offset + parsedBytes, lengths);
			if (valueParseResult.IsError)
				return valueParseResult.PrependMessage("Parsing of the variable, node Id " + Id.ToQuoted() + ".");
			parsedBytes += (int)valueParseResult.Data;
			
			return ParsingResults.Complete(parsedBytes);
		}

		/// <summary>
		/// Overrides the TemplateNode's <see cref="TemplateNode.Build(CommandParams, int)"> abstract method</see>. Builds the entire
		/// request bytewise and all variables inside including the TLV components, the dynamic variables etc.
		/// </summary>
		/// <param name="cmdParams">The parameters set by the developer in the command notatation inside round braces.</param>
		/// <param name="valueIndex">The index of the variable in the the parameters. This needs to be used when the same parameter is used
		/// multiple times in the node notation in the command template file in place of the value.</param>
		/// <returns>ParsingResults, see <see cref="ParsingResults"></see> Method implements core logic of the parser so the Data member(Data property) of ParsingResults
		/// is always of an byte[]. Inside the byte[] are all the bytes of the node built</returns>
		public override ParsingResults Build(CommandParams cmdParams, int valueIndex = 0)
		{
			// Building runs tag, value, then length, because the length is the byte count of the
			// built value; the bytes are still joined in wire order.
			var allByteSize = 0;

			if (Tag != null)
			{
				var tagBuildResult = Tag.BuildAndSet(null);
				if (tagBuildResult.IsError)
					return tagBuildResult.PrependMessage("Building Tag of the node Id " + Id.ToQuoted() + ".");
				allByteSize = (int)tagBuildResult.Data;
			}

			var varSize = 0;
			if (Variable != null)
			{
				var valueBuildResult = Variable.BuildAndSet(cmdParams.GetParamValue(Id, valueIndex));
				if (valueBuildResult.IsError)
					return valueBuildResult.PrependMessage("Building Variable of the node Id " + Id.ToQuoted() + ".");
				varSize = (int)valueBuildResult.Data;			   
			}

			var lengthSize = 0;
			if (Length != null)
			{
				var lengthBuildResult = Length.BuildAndSet(varSize);
				if (lengthBuildResult.IsError)
					return lengthBuildResult.PrependMessage("Building Length of the node Id " + Id.ToQuoted() + ".");
				lengthSize = (int)lengthBuildResult.Data;
			}

			// Parts of zero size are left out, so a node with an empty value gets no value bytes.
			var flow = new List<byte>(allByteSize + lengthSize + varSize);

			if (allByteSize != 0)
				if (Tag != null) flow.AddRange((byte[])Tag.Value);

			if (lengthSize != 0)
				if (Length != null) flow.AddRange((byte[])Length.Value);

			if (varSize != 0)
				if (Variable != null)
					flow.AddRange((byte[])Variable.Value);

			//Ready

			var ret = flow.ToArray();

			// Built is kept so ToString dumps the exact bytes that are sent.
			Built = ret;

			return ParsingResults.Complete(ret);
		}

		/// <summary>
		/// Detects if the item has been used in a template or not. Detects if any part of the node has been touched by a template.
		/// </summary>
		public override bool IsValueSet => Variable != null && Variable.Value != null;

		/// <summary>
		/// Overriden method for creating a copy of the object.
		/// </summary>
		/// <returns><see cref="Object" /></returns>
		public override object Clone()
		{
			return new VariableNode
			{
				Id = Id,
				Description = Description,
				Optional = Optional,
				LengthId = LengthId,
				Tag = (Tag != null) ? (VariableItem)Tag.Clone() : null,
				Length = (Length != null) ? (VariableItem)Length.Clone() : null,
				Variable = (Variable != null) ? (VariableItem)Variable.Clone() : null,
			};
		}

		/// <summary>
		/// Overriden method that returns the byte[] which is source by parsing or building.
		/// If class object is build it returns the exact bytes that can be sent to the target,
		/// otherwise a result of parsing of the response.
		/// </summary>
		/// <returns><see cref="string"/></returns>
		public override string ToString()
		{
			//Create a list of toStrings of it's comprised variables and print it in the multi-line format (if applicable for TLV)
			var resList = new List<string>();

			var nodeId = !String.IsNullOrWhiteSpace(Id) ? Id : "*";

			string description;

			//Show the definition of the tag
			if (Tag is TlvTagVariable && Tag.Value is string)
			{
				var tagInfo = EmvTags.GetTagInfo((string)Tag.Value);
				description = tagInfo != null ? tagInfo.Name + ". " + tagInfo.Description : Description;
			}
			else
				description = Description;

			//Hex represenation of the response bytes
			string hexStr;
			// Built bytes take priority, otherwise the parsed Source of tag, length and value are
			// joined in wire order.
			if (Built != null)
				hexStr = Built.ToHex(' ');
			else
			{
				var source = new List<byte>();
				
				if (Tag != null && Tag.Source != null)
					source.AddRange(Tag.Source);
				
				if (Length != null && Length.Source != null)
					source.AddRange(Length.Source);
				
				if (Variable != null && Variable.Source != null)
					source.AddRange(Variable.Source);

				hexStr = source.ToArray().ToHex(' ');
			}

			// A node without TLV parts is printed on one line.
			if (Tag == null && Length == null)
				return nodeId + ": " + Variable?.ToString() + ". " + description;
			
			if (Tag != null)
				resList.Add("Tag: " + Tag?.ToString());

			if (Length != null)
				resList.Add("Len: " + Length?.ToString());

			if (Variable != null && Variable.Value != null)
			{
				var varValueStr = Variable.ToString();
				if (varValueStr != String.Empty)
				{
					//The value can contain other TLV fields in it so some parsing needs to be done
					var valStr = new StringBuilder("Var: " + varValueStr);

					// The value is parsed again by tag, or by node id when there is no tag, so
					// nested TLV items show as a tree under the value.
					if (Variable.Source != null)
						if ((Tag != null && Tag.Value != null) || !String.IsNullOrWhiteSpace(Id))
						{
							string tag;
							if (Tag != null && Tag.Value != null)
							{
								var hexRes = DataConverters.ObjectToHexString(Tag.Value);
								if (hexRes.IsError)
									return "ToString Error. " + hexRes;
								tag = (string)hexRes.Data;
							}
							else
								tag = Id;

							var els = Emv.ParseByTagOrId(tag, Variable.Source);
							// A single nested item is printed inline; several are printed as
							// branches, the last one with the closing branch mark.
							if (els.Count > 1)
								for (var ix = 0; ix < els.Count; ix++)
								{
									if (ix == 0)
										valStr.Append(Environment.NewLine);

									if (ix + 1 < els.Count)
										valStr.AppendLine("   ├──"+ els[ix]);
									else
										valStr.Append("   └──" + els[ix]);
								}
							else if (els.Count == 1)
								valStr.Append(" - " + els[0]);						
						}

					resList.Add(valStr.ToString());
				}
			}


			// With no bytes built or parsed, only the id and description are printed.
			if (hexStr.Length == 0)
				return nodeId + ": [No Data]. " + description;

			var sb = new StringBuilder(nodeId + ": " + "[" + hexStr + "]. " + description + Environment.NewLine);

			for (var i = 0; i < resList.Count; i++)
				if (i + 1 < resList.Count)
					sb.AppendLine("├──" + resList[i]);
				else
					sb.Append("└──" + resList[i]);

			return sb.ToString();
		}
	}
}
