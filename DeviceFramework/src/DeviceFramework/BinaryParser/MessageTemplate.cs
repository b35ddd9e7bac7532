/*
 * Describes one protocol message: its type, its id, the command ids it answers to, and a factory
 * that produces its root node tree. The root is built only on the first read of RootNode and then
 * kept for this instance. Create returns a new instance that shares the factory and the parent
 * array, so reading its RootNode runs the factory again instead of reusing this instance's root.
 */
using System;
using DeviceFramework.CommonTypes;

namespace DeviceFramework.BinaryParser
{
    [System.Diagnostics.DebuggerDisplay("{Id,nq}: {Type,nq}")]
    public class MessageTemplate
    {
        public TemplateType Type { get; private set; }
        public String Id { get; private set; }
        public String[] ParentId { get; private set; }
        private Func<TemplateNode> TemplateNodeBuilder { get; set; }
        /// <summary>
        /// Each instance has its own Lazy, so the factory runs at most once per instance.
        /// </summary>
        private readonly Lazy<TemplateNode> _rootNode;
        public TemplateNode RootNode
        {
            get { return _rootNode.Value; }
        }

        
        public MessageTemplate Create()
        {
            var copy =
                new MessageTemplate
                {
                    Type = Type,
                    Id = Id,
                    ParentId = ParentId,
                    TemplateNodeBuilder = TemplateNodeBuilder
                };

            return copy;
        }

        /// <summary>
        /// Used only by Create, which sets TemplateNodeBuilder after this runs. The lambda reads
        /// the property when it is invoked, so it uses that later assignment.
        /// </summary>
        private MessageTemplate()
        {
            _rootNode = new Lazy<TemplateNode>(() => { return TemplateNodeBuilder.Invoke(); });
        }

        /// <summary>
        /// A null id or a null builder throws ArgumentException; type and parentId are taken as
        /// given, so parentId may be null.
        /// </summary>
        public MessageTemplate(TemplateType type, string id, string[] parentId, Func<TemplateNode> templateNodeBuilder)
        {
            if (templateNodeBuilder == null)
            {
                throw new ArgumentException($"{nameof(MessageTemplate)}.Ctor:" +
                                            $" Error. Unable to instantiate, the provided template builder is null.",
                    nameof(templateNodeBuilder));
            }
            if (id == null)
            {
                throw new ArgumentException($"{nameof(MessageTemplate)}.Ctor:" +
                                            $" Error. Unable to instantiate, the provided template id is null.",
                    nameof(id));
            }
            Type = type;
            Id = id;
            ParentId = parentId;
            TemplateNodeBuilder = templateNodeBuilder;
            _rootNode = new Lazy<TemplateNode>(() => { return TemplateNodeBuilder.Invoke(); });
        }

        /// <summary>
        /// Reading RootNode here runs the factory if no root has been built yet.
        /// </summary>
        public override string ToString()
        {
            return $"{Id}:{Type.ToString()}{Environment.NewLine}{RootNode?.ToString()}";
        }

        public string ProcessedTemplateToString()
        {
            // Labels any type other than Command as a response.
            return $"[Parsed {(Type==TemplateType.Command?$"Command":$"Response")}]:"+Environment.NewLine +
                   ToString() + Environment.NewLine;
        }
    }
}
