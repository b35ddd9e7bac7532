/*
 * Parses and builds a list node in a binary message template: an optional tag, an optional length
 * field and a set of child nodes that may repeat. Parse reads the tag, then the length, then
 * repeats the children until the repeat limit, the end of data, a reached byte count or a stop
 * sequence ends it. It records the length in the shared LengthCounters and checks it against the
 * counted nodes. Build clones the child templates for each repetition, joins their bytes with an
 * optional separator, computes the length from bytes, element count or a target id, and emits tag,
 * length and items in that order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;

namespace DeviceFramework.BinaryParser
{
    public class ListNode : TemplateNode
    {
        /// <summary>
        /// Tag and Length are parsed and built before the children and placed in front of them;
        /// either may be null.
        /// </summary>
        public VariableItem Tag { get; set; }
        public VariableItem Length { get; set; }

        /// <summary>
        /// Unit of the length value: bytes, hex bytes (half the byte count) or the number of
        /// elements.
        /// </summary>
        public CountType WhatToCount { get; set; }

        /// <summary>
        /// When set, the length counts the nodes with these comma-separated ids instead of this
        /// list's own items; during parsing this also turns off the in-loop byte counting.
        /// </summary>
        public string TargetId { get; set; }

        /// <summary>
        /// Null or 0 means the children are used once, and -1 means as many times as the data
        /// (parse) or parameters (build) allow. Any other value is the maximum number of
        /// repetitions.
        /// </summary>
        public Nullable<int> RepeatContent { get; set; }

        //Find unsolcited messages
        public byte[] StopBytes { get; set; }

        /// <summary>
        /// Written between repetitions when building; Parse does not look for it.
        /// </summary>
        public byte[] ElementsSeparator { get; set; }

        /// <summary>
        /// Set only when Build succeeds; it is empty when an optional list had no items.
        /// </summary>
        public byte[] Built { get; private set; }

        /// <summary>
        /// Sums the children's known sizes and skips children whose size is unknown. The result is
        /// null when no child has a size, including an empty child list. The tag and length sizes
        /// are not included.
        /// </summary>
        public override Nullable<int> Size
        {
            get
            {
                Nullable<int> size = null;
                foreach (var node in TemplateNodes)
                {
                    var s = node.Size;
                    if (s != null)
                    {
                        size = size.GetValueOrDefault() + s.Value;
                    }
                }
                return size;
            }
        }

        /// <summary>
        /// Because this is true, Build never skips a nested list as a missing parameter and always
        /// tries to build it.
        /// </summary>
        public override bool IsValueSet
        {
            get
            {
                //Not a variable node 
                return true;
            }
        }
        
        /// <summary>
        /// Returns Complete with the number of bytes consumed from offset, or the first error
        /// result. Parsing changes TemplateNodes: it is cleared for an empty optional list and
        /// extended with the nodes from later repetitions.
        /// </summary>
        public override ParsingResults Parse(byte[] data, int offset, LengthCounters lengths)
        {
            if (!HasChildNodes)
            {
                return ParsingResults.Invalid("List node does not contain any child nodes, node Id: " + Id.ToQuoted() +
                                              ".");
            }
            // Running count of bytes consumed from offset; each part is parsed at offset +
            // parsedLength.
            var parsedLength = 0;
            if (Tag != null)
            {
                var tagParsingResult = Tag.ParseAndSet(data, offset, lengths);
                if (tagParsingResult.IsError)
                {
                    return tagParsingResult.PrependMessage("Tag of the list, node Id " + Id + ".");
                }
                // An error result of the tag ends parsing, so Data is cast to int only after
                // a successful parse.
                parsedLength += (int)tagParsingResult.Data;
            }
            //Length
            var parsedListLength = 0;
            if (Length != null)
            {
                var lenParsingResult = Length.ParseAndSet(data, offset + parsedLength, lengths);
                if (lenParsingResult.IsError)
                {
                    return lenParsingResult.PrependMessage("Length of the list, node Id " + Id.ToQuoted() + ".");
                }
                parsedLength += (int)lenParsingResult.Data;
                // The Data of the length result is the number of bytes the length field took,
                // while Length.Value holds the numeric length it encodes.
                if (!DataConverters.TryObjectToInt(Length.Value, out parsedListLength))
                {
                    return ParsingResults.Failed(
                        $"Length of the list, node Id {Id.ToQuoted()}, the response value '{DataConverters.ObjectToString(Length.Value)}' of the parameter 'Length.Value' for the template id {Id.ToQuoted()} cannot be parsed to an integer.");
                }
                //Adding the length node to the lengths counter
                lengths.Add(Id, TargetId, WhatToCount, parsedListLength);
            }
            
            int repeatMaxCount;
            // Example: a Length field that parses as 0 gives no repetitions. RepeatContent 3
            // allows up to three repetitions. RepeatContent -1 becomes Int32.MaxValue, so only the
            // end of data, the byte count or StopBytes can end the loop.
            if ((Length != null) && (parsedListLength == 0))
            {
                //Length = < current node > / <current node>Len is 0, empty repeatable container
                repeatMaxCount = 0;
            }
            else if (RepeatContent != null)
            {
                if (RepeatContent.Value == 0)
                {
                    repeatMaxCount = 1;
                }
                else
                {
                    //-1 means repeat until end, max i32 value means the same
                    repeatMaxCount = RepeatContent.Value == -1 ? Int32.MaxValue : RepeatContent.Value;
                }
            }
            else
            {
                //No repetition specified for the repeatable node repeat zero or single time
                repeatMaxCount = 1;
            }

            // For an optional list, starting at the end of data, or finding StopBytes right after
            // the tag and length, clears the child templates and skips repetition. The list then
            // parses as present but empty.
            if (Optional != null)
            {
                // This is for unsolctited messages where the counter is optional
                // If there is no more message, return with spaces allowed
                if (offset == data.Length)
                {
                    TemplateNodes.Clear();
                    repeatMaxCount = 0;
                }
                else if (StopBytes != null && (data.Skip(offset + parsedLength).Take(StopBytes.Length).SequenceEqual(StopBytes)))
                {
                    TemplateNodes.Clear();
                    repeatMaxCount = 0;
                }
            }
            //listSize - the count of the bytes in nodes within the given list
            //listCount - the count of the nodes withing the given list
            var thanks = new List<TemplateNode>();
            // thanks keeps unparsed clones of the templates taken during the first repetition.
            // frag collects the nodes parsed in later repetitions, which are appended to
            // TemplateNodes after the loop so the tree holds every repetition.
            var frag = new List<TemplateNode>();
            // Bytes are counted inside the loop only when the length covers this list's own items,
            // that is, when there is a Length and no TargetId.
            var lenRelated = ((TargetId == null) && (Length != null));
            var byteCounter = 0;
            // Each pass is one repetition of all the children; the loop also stops once the data
            // is used up.
            for (var counter = 0; counter < repeatMaxCount && offset + parsedLength < data.Length; counter++)
            {
                for (var i = 0; i < TemplateNodes.Count; i++)
                {
                    TemplateNode member;
                    if (repeatMaxCount > 1)
                    {
                        if (counter == 0)
                        {
                            member = TemplateNodes[i];
                            thanks.Add((TemplateNode)member.Clone());
                        }
                        else
                        {
                            // Later repetitions parse a fresh clone of the first repetition's
                            // unparsed template, so parsed values from earlier rounds do not carry
                            // over.
                            member = (TemplateNode)thanks[i].Clone();
                        }
                    }
                    else
                    {
                        member = TemplateNodes[i];
                    }
                    // When data runs out partway through a repetition, optional children are
                    // skipped and a required one makes the result Incomplete rather than Failed.
                    if (offset + parsedLength >= data.Length)
                    {
                        if (member.Optional == null)
                        {
                            return ParsingResults.Incomplete(
                                $"List node Id {Id.ToQuoted()}, the last template node was parsed successfully and the response data, but there is still a child node Id {member.Id.ToQuoted()} that is required to be present in the response.");
                        }
                    }
                    else
                    {
                        var memberParsingResult = member.Parse(data, offset + parsedLength, lengths);
                        if (memberParsingResult.IsError)
                        {
                            return memberParsingResult.PrependMessage(!String.IsNullOrEmpty(Id)
                                ? "List node Id " + Id.ToQuoted() + "." :
                                "List node.");
                        }
                        // Data is the number of bytes the child consumed.
                        var parsedMemberData = (int)memberParsingResult.Data;
                        parsedLength += parsedMemberData;
                        //Counting bytes defined size
                        if (lenRelated)
                        {
                            // Example: with HexBytes, a child that consumed 6 bytes adds 3. With
                            // Elements, each parsed child adds 1 whatever its size, so a
                            // repetition with two children adds 2.
                            switch (WhatToCount)
                            {
                                case CountType.Bytes:
                                    byteCounter += parsedMemberData;
                                    break;
                                case CountType.HexBytes:
                                    byteCounter += parsedMemberData / 2;
                                    break;
                                case CountType.Elements:
                                    byteCounter++;
                                    break;
                                default:
                                    return ParsingResults.Invalid(
                                        $"List node Id {Id.ToQuoted()}, Child node Id {member.Id.ToQuoted()}, the counting to the end of the list for the type '{WhatToCount.ToString()}' is not implemented.");

                            }
                        }
                        if (repeatMaxCount>1)
                        {
                            if (counter > 0) frag.Add(member);
                        }
                    }
                }
                //When list length in bytes reached then the items counting is over
                if ((lenRelated && (byteCounter >= parsedListLength)) ||
                ((StopBytes !=null) && (data.Skip(offset + parsedLength).Take(StopBytes.Length).SequenceEqual(StopBytes)))
                )
                {
                    // This check runs after each full repetition. Example: a Bytes length of 4
                    // stops after two 2-byte items. Matching StopBytes also stops the loop, and
                    // those bytes are not consumed.
                    break;
                }
            }
            // This is added only after the loop, because the inner loop bounds its index by
            // TemplateNodes.Count and reads thanks[i]. Adding earlier would run that index past
            // the template count.
            if (frag.Count > 0) TemplateNodes.AddRange(frag);

            //parsedListLength = 0 meaning that the usage of this list node only to parse data into a list object bypass this check
            if (Length != null)
            {
                //Total the size of the bytes inside this list iteration 
                //Also if this tag id has nested child templates then parse size from them recursevely
                //Only if the node has a parent id to count to (not empty)
                var validatteNodes = GetCountedNodes(this, this.Id);
                // GetCountedNodes collects nodes whose LengthId names this list. Their summed Size
                // (halved for HexBytes) or their number (for Elements) must equal the parsed
                // length.
                var countedSize = WhatToCount == CountType.Bytes ? 
                    validatteNodes.Aggregate(0, (totalSize, node) => totalSize + node.Size.GetValueOrDefault()) :
                    WhatToCount == CountType.HexBytes ?
                    validatteNodes.Aggregate(0, (totalSize, node) => totalSize + node.Size.GetValueOrDefault()) / 2 :
                    validatteNodes.Count;
                // The check is skipped when no node names this list. Example: a Bytes length of 10
                // passes with counted sizes 4 and 6, and fails with 4 and 5, which total 9.
                if ((validatteNodes.Count!= 0) && (parsedListLength !=  countedSize))
                {
                        return
                            ParsingResults.Failed(
                                $"List node Id {Id.ToQuoted()}, the Length value does not match the response data count {countedSize.ToQuoted()}.");
                }
            }
            return ParsingResults.Complete(parsedLength);
        }

        /// <summary>
        /// Builds the tag first, then the children for each repetition, then the length, because
        /// the length value depends on the built items. TemplateNodes is replaced by the built
        /// clones; after an error partway, it holds only the clones built so far.
        /// </summary>
        public override ParsingResults Build(CommandParams cmdParams, int valueIndex = 0)
        {
            //Node without child nodes cannot be parsed
            if (!HasChildNodes)
            {
                return
                    ParsingResults.Invalid(
                        "The list node that doesn't contain any child nodes, Node id: " + Id.ToQuoted() + ".");
            }
            var tagSize = 0;
            if (Tag != null)
            {
                // The tag is built with a null argument, and its Data gives the tag's byte count;
                // a size of zero leaves the tag out of the output.
                var tagBuildingResult = Tag.BuildAndSet(null);
                if (tagBuildingResult.IsError)
                {
                    return tagBuildingResult.PrependMessage("Building Tag of the node Id " + Id.ToQuoted() + ".");
                }
                tagSize = (int)tagBuildingResult.Data;
            }

            var templateNodeIdList = TemplateNodes.Select(tempNode => tempNode.Id).ToArray();
            int repeatMaxCount;
            // Null or 0 builds the children once. -1 asks cmdParams for the largest parameter
            // count among the child ids. Any other value is used as the repetition count directly.
            if ((RepeatContent == null) || (RepeatContent.Value == 0))
            {
                repeatMaxCount = 1;
            }
            else if (RepeatContent.Value == -1)
            {
                //This will calculate the max repeatable nodes
                repeatMaxCount = cmdParams.GetMaxParamsCount(templateNodeIdList);
            }
            else
            {
                repeatMaxCount = RepeatContent.Value;
            }
            var itemsBytes = new byte[0];
            //When passed template nodes instances are not a copies of each other which are required for multiple elements - a copy will be made in the loop below
            var templateNodesToClone = TemplateNodes;
            //Clear the list in the node so we can add built child nodes
            TemplateNodes = new List<TemplateNode>();
            // Counts every child built across all repetitions and is the value used for an
            // Elements length.
            var listNodeCounter = 0;
            //Multiple nodes loop
            for (var index = 0; index < repeatMaxCount; index++)
            {
                // Stays true only if every child in this repetition was skipped as an absent
                // optional.
                var repeatParamIsMissing = true;
                foreach (var templateNodeToClone in templateNodesToClone)
                {
                    //Make an instance copy when building a repeatable list
                    var templateNodeToBuild = (TemplateNode)templateNodeToClone.Clone();
                    // A child with no fixed value and no parameter at this index is skipped if
                    // optional; otherwise the build fails.
                    if (!templateNodeToBuild.IsValueSet && !cmdParams.IsParamExists(templateNodeToBuild.Id, index))
                    {
                        if (templateNodeToBuild.Optional != null)
                        {
                            continue;
                        }

                        return
                            ParsingResults.Failed(
                                $"Building List node Id {templateNodeToBuild.Id.ToQuoted()}, the required child parameter {Id.ToQuoted()} is missing in the build call. Add it or make it optional.");
                    }
                    // index selects which of the repeated parameter values this child uses.
                    var build = templateNodeToBuild.Build(cmdParams, index);
                    if (build.IsError)
                    {
                        return build.PrependMessage("Building List node Id " + Id.ToQuoted() + ".");
                    }
                    var buildResult = (byte[])build.Data;
                    // An empty build result is handled like a missing parameter: skipped if
                    // optional, an error otherwise.
                    if (buildResult.Length == 0)
                    {
                        if (templateNodeToBuild.Optional != null)
                        {
                            continue;
                        }
                        return
                            ParsingResults.Failed(
                                $"Building child nodes for the List node Id {templateNodeToBuild.Id.ToQuoted()}, the required child parameter {Id.ToQuoted()} is missing in the build call. Add it or make it optional.");
                    }
                    itemsBytes = itemsBytes.ConcatArrays(buildResult);
                    TemplateNodes.Add(templateNodeToBuild);
                    repeatParamIsMissing = false;
                    listNodeCounter++;
                }
                // The separator goes between repeats only, never after the last planned one. If a
                // repeat then finds no parameters, the loop breaks and a separator already written
                // is removed.
                if (!repeatParamIsMissing && ElementsSeparator != null && ElementsSeparator.Length != 0 && (index + 1) != repeatMaxCount)
                {
                    //appending the list elements separator
                    itemsBytes = itemsBytes.ConcatArrays(ElementsSeparator);
                }
                //if all the child nodes are missing, then break from the loop
                if (repeatParamIsMissing)
                {
                    //dropping the separator written after the previous element
                    if (index > 0 && ElementsSeparator != null && ElementsSeparator.Length != 0)
                    {
                        // Example: with a one-byte separator S and items A and B planned for three
                        // repeats, "A S B S" is written. The third repeat finds nothing, so the
                        // trailing S is removed, leaving "A S B".
                        itemsBytes = itemsBytes.Take(itemsBytes.Length - ElementsSeparator.Length).ToArray();
                    }
                    break;
                }
            }
            var visibleLen = 0;
            if (Length != null)
            {
                int countValue;
                // Here the length covers itemsBytes, separators included. Example: two 3-byte
                // items with a 1-byte separator give 7 for Bytes and 3 for HexBytes. Elements uses
                // the number of built children.
                if (TargetId == null)
                {
                    //count type bytes, len, dol
                    switch (WhatToCount)
                    {
                        case CountType.Bytes:
                            countValue = itemsBytes.Length;
                            break;
                        case CountType.HexBytes:
                            countValue = itemsBytes.Length/2;
                            break;
                        case CountType.Elements:
                            countValue = listNodeCounter;
                            break;
                        default:
                            return
                                ParsingResults.Invalid(
                                    $"Building Length of the List node Id '{WhatToCount.ToString()}', counting for the count type {Id.ToQuoted()} is not implemented.");
                    }
                }
                else
                {
                    // The nodes named by TargetId are searched only under this list and must
                    // already be built; -1 means at least one is not.
                    countValue = this.CountBuiltSizeById(TargetId, WhatToCount);
                    if (countValue == -1)
                    {
                        return
                            ParsingResults.Invalid(
                                $"Building Length of the List node Id {Id.ToQuoted()}. Encountered a node that wasn't built while trying to determine the list length value with the TargetId specified.");
                    }
                }
                // Data is the size of the encoded length field; a size of zero keeps the length
                // bytes out of the output.
                var buildLengthResult = Length.BuildAndSet(countValue);
                if (buildLengthResult.IsError)
                {
                    return buildLengthResult.PrependMessage("Building Length of the List node Id " + Id.ToQuoted()+ ".");
                }
                visibleLen = (int)buildLengthResult.Data;
                if (visibleLen == -1)
                {
                    return
                        ParsingResults.Invalid(
                            $"Building Length of the List node Id {Id.ToQuoted()}. Encountered a node that wasn't built while trying to determine the list length value with the TargetId specified.");
                }
            }
            var result = new byte[0];
            
            // An optional list with no items yields empty bytes, and its tag and length are
            // dropped as well.
            if ((itemsBytes.Length == 0) && (this.Optional != null))
            {
                Built = result;
                return ParsingResults.Complete(result);
            }
            
            // Output order is the tag, then the length, then the items, each written from the
            // Value left by its BuildAndSet call.
            if (tagSize != 0)
            {
                result = result.ConcatArrays((byte[])Tag.Value);
            }
            if (visibleLen != 0)
            {
                //For BER-TLV counting the length placeholder 0x00 within list length
                result = result.ConcatArrays((byte[])Length.Value);
            }
            result = result.ConcatArrays(itemsBytes);

            Built = result;
            return ParsingResults.Complete(result);
        }

        /// <summary>
        /// Used to traverse child nodes in rest in order to calculate the container node length 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="lengthId"></param>
        /// <returns>A list of TemplateNode instances with length size provided</returns>
        private static List<TemplateNode> GetCountedNodes(TemplateNode node, string lengthId)
        {
            var counted = new List<TemplateNode>();
            // A node whose LengthId matches is returned on its own, without searching below it.
            // Otherwise only children that have their own children are searched, so leaf nodes are
            // never collected.
            if (node.LengthId == lengthId)
            {               
                //Found target length counter
                counted.Add(node);
                return counted;
            }

            //Traversing further if has child nodes
            if (!node.HasChildNodes)
            {
                return counted;
            }
            foreach (var child in node.TemplateNodes)
            {
                if (child.HasChildNodes)
                {
                    counted.AddRange(GetCountedNodes(child, lengthId));
                }
            }
            return counted;
        }

        /// <summary>
        /// Tag, Length and the children are cloned, but the StopBytes and ElementsSeparator arrays
        /// are shared with the copy. Built is not carried over.
        /// </summary>
        public override object Clone()
        {
            return new ListNode()
            {
                Id = Id,
                Description = Description,
                Optional = Optional,
                LengthId = LengthId,
                WhatToCount = WhatToCount,
                TargetId = TargetId,
                RepeatContent = RepeatContent,
                StopBytes = StopBytes,
                ElementsSeparator = ElementsSeparator,
                Tag = Tag != null ? (VariableItem)Tag.Clone() : null,
                Length = Length != null ? (VariableItem)Length.Clone() : null,
                TemplateNodes = CloneChildNodes()
            };
        }

        /// <summary>
        /// Renders the node as a text tree: a heading with the id (or "*"), the child count and the
        /// description, then the tag, the length and each child indented under a branch.
        /// </summary>
        public override string ToString()
        {
            var treeText = !String.IsNullOrWhiteSpace(Id) ? Id : "*";
            if (HasChildNodes)
            {
                treeText += $": {TemplateNodes.Count.ToString("N0",CultureInfo.InvariantCulture)} node(s).";
            }
            // For a TLV tag with a string value, the name and description from EmvTags replace
            // Description when that lookup finds the tag.
            var tagInfo = Tag is TlvTagVariable && Tag.Value is string
                ? EmvTags.GetTagInfo((string) Tag.Value)
                : null;
            var description = tagInfo != null
                ? tagInfo.Name + ". " + tagInfo.Description
                : Description;
            //Formatting the text
            treeText += $" {description}{Environment.NewLine}";
            var text = new StringBuilder(treeText);
            //Adding child nodes
            var treeNodes = new List<string>();
            if (Tag != null)
            {
                treeNodes.Add($"Tag: {Tag?.ToString()}");
            }
            if (Length != null)
            {
                treeNodes.Add($"Len: {Length?.ToString()}. Counting: {WhatToCount.ToString()}");
            }
            if (HasChildNodes)
            {
                foreach (var child in TemplateNodes)
                {
                    treeNodes.Add(child.ToString());
                }
            }
            //Drawing the tree
            for (var childIndex = 0; childIndex < treeNodes.Count; childIndex++)
            {
                // Non-last entries use "├──" with a "│  " indent, and the last entry uses "└──"
                // with spaces. The final line of the last entry gets no newline, so the text does
                // not end with one when there are entries.
                var last = (childIndex + 1) == treeNodes.Count;
                var childNodesText = Regex.Split(treeNodes[childIndex], "\r\n|\r|\n");
                string lastChar;
                string indentChar;
                if (last)
                {
                    lastChar = "└──";
                    indentChar = "   ";
                }
                else
                {
                    lastChar = "├──";
                    indentChar = "│  ";
                }
                for (var childlineIndex = 0; childlineIndex < childNodesText.Length; childlineIndex++)
                {
                    var hasNext = (childlineIndex + 1) < childNodesText.Length;

                    if (!last || hasNext)
                    {
                        text.AppendLine((childlineIndex == 0 ? lastChar : indentChar) + childNodesText[childlineIndex]);
                    }
                    else
                    {
                        text.Append((childlineIndex == 0 ? lastChar : indentChar) + childNodesText[childlineIndex]);
                    }
                }
            }
            return text.ToString();
        }
    }
}
