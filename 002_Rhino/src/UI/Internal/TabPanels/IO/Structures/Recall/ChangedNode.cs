/*
 * Holds one toolbar node in a recall tree, along with its parent and child recall nodes, and only
 * hands out copies of that node.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures.Recall
{
    internal sealed class ChangedNode : IRecallNode
    {
        public Guid Id => Node?.Id ?? Guid.Empty;

        public IRecallNode Parent { get; }

        public List<IRecallNode> Children { get; }

        private IToolbarNode Node { get; }

        public bool TryGetCopyOfNode(out IToolbarNode copy)
        {
            // A missing node, or a copy that comes back null, becomes a NonExistantNode, and the
            // result then reports false.
            copy = Node?.ReturnCopy(false) ?? new NonExistantNode();
            return !(copy is NonExistantNode);
        }

        public ChangedNode(IToolbarNode node, IRecallNode parent)
        {
            Node = node;
            Parent = parent;
            Children = new List<IRecallNode>();
        }
    }
}
