/*
 * Extension helpers that read values out of a parsed node tree and measure the nodes a list refers
 * to. Single lookups go through SelectSingleNode, and comma-separated id lists go through
 * SelectNodes. Only VariableNode results are kept, and then the Variable's Value or Name, the
 * node's Tag value, or its Built bytes are read. The single-value getters tell a missing node, a
 * node without a variable and a null value apart, and throw or return null depending on their
 * flags. CountBuiltSizeById gives ListNode.Build the length of the nodes named by its TargetId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;

namespace DeviceFramework.BinaryParser
{
    public static class NodeExtensions 
    {
        #region General Node Related Methods

        /// <summary>
        /// The search is depth first from baseNode and the first node with the id wins; a match
        /// that is not a VariableNode counts as not found. isRequired governs a missing node or
        /// variable, isNotNull governs a null value, and a value of the wrong reference type always
        /// throws.
        /// </summary>
        public static T GetVariableNodeValueRef<T>(this TemplateNode baseNode, string nodeId,
            bool isRequired = true, bool isNotNull = false) where T : class
        {
            var valueNode = baseNode.SelectSingleNode(nodeId) as VariableNode;
            if (valueNode == null)
            {
                if (isRequired)
                {
                    throw new ArgumentException($"The variable node with the id {nodeId.ToQuoted()} cannot be found.",
                        nameof(nodeId));
                }
                return null;
            }
            if (valueNode.Variable == null)
            {
                if (isRequired)
                {
                    throw new ArgumentException(
                        $"The variable node with the id {nodeId.ToQuoted()} is found but doesn't contain a variable.",
                        nameof(nodeId));
                }
                return null;
            }
            if (valueNode.Variable.Value == null)
            {
                if (isNotNull)
                {
                    throw new ArgumentException(
                        $"The value of the variable node with the id {nodeId.ToQuoted()} is null when it is required to contain value.",
                        nameof(nodeId));
                }
                return null;
            }
            var targetValue = valueNode.Variable.Value as T;
            if (targetValue == null)
            {
                throw new ArgumentException("The value of the variable node id " + nodeId.ToQuoted() + " has the type '" +
                                            valueNode.Variable.Value.GetType().Name + "' that cannot be converted to the target type '" +
                                            typeof(T).Name + "'.",
                    nameof(nodeId));
            }
            return targetValue;
        }

        /// <summary>
        /// Unlike the reference-type getter, isRequired here also governs a null value and a wrong
        /// type, which return null instead of throwing when it is false.
        /// </summary>
        public static T? GetVariableNodeValue<T>(this TemplateNode baseNode, string nodeId,
            bool isRequired = true) where T : struct
        {
            var valueNode = baseNode.SelectSingleNode(nodeId) as VariableNode;
            if (valueNode == null)
            {
                if (isRequired)
                {
                    throw new ArgumentException($"The variable node with the id {nodeId.ToQuoted()} cannot be found.",
                        nodeId);
                }
                return null;
            }
            if (valueNode.Variable == null)
            {
                if (isRequired)
                {
                    throw new ArgumentException(
                        $"The variable node with the id {nodeId.ToQuoted()} is found but doesn't contain a variable.",
                        nodeId);
                }
                return null;
            }
            if (valueNode.Variable.Value == null)
            {
                if (isRequired)
                {
                    throw new ArgumentException(
                        "The value of the variable node id " + nodeId.ToQuoted() + " is null for the value type.",
                        nodeId);
                }
                return null;
            }
            //Trying to cast the value data to a type such as Decimal, Int, make it work in the build mode
            if (typeof (T) == typeof (decimal) || typeof (T) == typeof (int) || typeof (T) == typeof (byte))
            {
                if (valueNode.Variable.Value is decimal || valueNode.Variable.Value is int ||
                    valueNode.Variable.Value is byte)
                {
                    return (T) Convert.ChangeType(valueNode.Variable.Value, typeof (T));
                }
            }
            if (!(valueNode.Variable.Value is T))
            {
                if (isRequired)
                {
                    throw new ArgumentException("The value of the variable node id " + nodeId.ToQuoted() +
                                                " has the type '" +
                                                valueNode.Variable.Value.GetType().Name +
                                                "' that cannot be converted to the target type '" +
                                                typeof(T).Name + "'.",
                        nodeId);
                }
                return null;
            }
            return (T) valueNode.Variable.Value;
        }

        /// <summary>
        /// Yields one entry for each matching VariableNode in tree order, with null for a missing
        /// variable or a value that is not a T; the cast runs when the result is enumerated.
        /// </summary>
        public static IEnumerable<T> GetValueList<T>(this TemplateNode baseNode, string nodeId) where T : class
        {
            return baseNode.SelectNodes(nodeId).OfType<VariableNode>()
                .Select(node => node.Variable == null ? null : node.Variable.Value as T);
        }

        /// <summary>
        /// A variable with a blank name becomes a value-only parameter from its trimmed string
        /// form, and is dropped if that string is empty. A named variable keeps its name and raw
        /// value, even a null one.
        /// </summary>
        public static List<Parameter> GetParamsList(this TemplateNode baseNode, string nodeId)
        {
            var valueNodes = baseNode.SelectNodes(nodeId).OfType<VariableNode>();
            var target = new List<Parameter>();
            foreach (var valueNode in valueNodes)
            {
                if (valueNode.Variable != null)
                {
                    if (String.IsNullOrEmpty(valueNode.Variable.Name) || valueNode.Variable.Name.Trim() == String.Empty)
                    {
                        var value = DataConverters.ObjectToString(valueNode.Variable.Value).Trim();
                        if (value != String.Empty)
                        {
                            target.Add(new Parameter(value));
                        }
                    }
                    else
                    {
                        target.Add(new Parameter(valueNode.Variable.Name, valueNode.Variable.Value));
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// Each parameter is keyed by the tag value in string form. Nodes lacking a tag, a
        /// variable, a tag value or a variable value are skipped, as is a tag that converts to an
        /// empty string.
        /// </summary>
        public static List<Parameter> GetTlvParamsList(this TemplateNode baseNode, string nodeId)
        {
            var valueNodes = baseNode.SelectNodes(nodeId).OfType<VariableNode>();
            var target = new List<Parameter>();
            foreach (var valueNode in valueNodes)
            {
                // node.Tag.Name is not used, tags are not human readable and should not be used to match responses
                if ((valueNode.Tag != null) && (valueNode.Variable != null) && (valueNode.Tag.Value != null) &&
                    (valueNode.Variable.Value != null))
                {
                    var stringTag = DataConverters.ObjectToString(valueNode.Tag.Value);
                    if (stringTag != String.Empty)
                    {
                        target.Add(new Parameter(stringTag, valueNode.Variable.Value));
                    }
                }
            }
            return target;
        }

        #endregion

        #region ListNode Related Methods

        /// <summary>
        /// For Elements the result is the number of matching variable nodes, built or not. Every
        /// other count type sums the built lengths, and HexBytes halves the total with integer
        /// division, so 7 bytes give 3. -1 means some node has not been built yet.
        /// </summary>
        public static int CountBuiltSizeById(this TemplateNode baseNode, string nodeId, CountType whatToCount)
        {
            var size = 0;
            var nodes = baseNode.SelectNodes(nodeId).OfType<VariableNode>();
            if (whatToCount == CountType.Elements)
            {
                return nodes.Count();
            }
            foreach (var node in nodes)
            {
                //Unable to compute size using size param if any node is not built
                if (node.Built == null)
                {
                    return -1;
                }
                size += node.Built.Length;
            }
            if (whatToCount == CountType.HexBytes)
            {
                return size/2;
            }
            return size;
        }

        #endregion
    }
}
