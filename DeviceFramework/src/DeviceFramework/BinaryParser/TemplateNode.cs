using System;
using System.Collections.Generic;
using DeviceFramework.CommonTypes;

namespace DeviceFramework.BinaryParser
{
    /// <summary>
    /// Base of the template tree. Clone must give a deep copy, because list nodes clone children to
    /// parse or build each repeat.
    /// </summary>
    public abstract class TemplateNode : ICloneable
    {
        public string Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Null means the size is not fixed or not yet known.
        /// </summary>
        public abstract Nullable<int> Size { get; }
        public string Optional { get; set; }
        public string LengthId { get; set; }
        public List<TemplateNode> TemplateNodes { get; set; }

        public bool HasChildNodes
        {
            get { return (TemplateNodes != null) && (TemplateNodes.Count > 0); }
        }

        public virtual bool IsValueSet
        {
            get { return false; }
        }

        /// <summary>
        /// Used to clone the current global list.
        /// </summary>
        /// <returns></returns>
        protected List<TemplateNode> CloneChildNodes()
        {
            if (TemplateNodes == null) return null;
            // Each child is cloned with Clone, so the copy shares no nodes with the original.
            var members = new List<TemplateNode>(TemplateNodes.Capacity);
            foreach (var child in TemplateNodes)
            {
                members.Add((TemplateNode)(child.Clone()));
            }
            return members;
        }

        /// <summary>
        /// Depth-first, current node first, and returns the first match, so with duplicate ids only
        /// the earliest in tree order is found.
        /// </summary>
        public TemplateNode SelectSingleNode(string id)
        {
            //Current node check
            if (Id == id)
            {
                return this;
            }
            if (!HasChildNodes)
            {
                return null;
            }
            foreach (var childNode in TemplateNodes)
            {
                var node = childNode.SelectSingleNode(id);
                if (node != null)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// id may be a comma separated list. It is split and trimmed once at the top and the array
        /// is passed down, so children do not split it again. A node matching more than one id is
        /// added only once, and children are still searched after a match.
        /// </summary>
        public List<TemplateNode> SelectNodes(string id, string[] targetIds = null)
        {
            //List of target ids isn't defined, splitting the current id's by commas to search for multiple nodes
            if (targetIds == null)
            {
                targetIds = id.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
                for (var index = 0; index < targetIds.Length; index++)
                {
                    targetIds[index] = targetIds[index].Trim();
                }
            }
            var selectedNodes = new List<TemplateNode>();
            //Checking if the current node is a part of the list we search for
            foreach (var targetId in targetIds)
            {
                if (targetId == Id) //Current node check
                {
                    selectedNodes.Add(this);
                    break; //The node is already added, no need to continue
                }
            }
            if (!HasChildNodes)
            {
                return selectedNodes;
            }
            //Adding items from the childs
            foreach (var childNode in TemplateNodes)
            {
                var childSelection = childNode.SelectNodes(id, targetIds);
                if (childSelection.Count > 0)
                {
                    selectedNodes.AddRange(childSelection);
                }
            }

            return selectedNodes;
        }

        /// <summary>
        /// Check and build the node
        /// </summary>
        /// <returns></returns>
        public abstract ParsingResults Build(CommandParams cmdParams, int valueIndex = 0);

        public abstract object Clone();

        public abstract ParsingResults Parse(byte[] data, int offset, LengthCounters lengths);
    }
}
