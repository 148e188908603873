/*
 * Compares toolbar nodes by Id alone, so nodes that share an Id count as one in sets and lookups.
 */
#nullable enable

using Rhino.UI.Internal.TabPanels.IO.Structures;
using System.Collections.Generic;

namespace Rhino.UI.Internal.Extensions
{
    sealed class NodeComparer<TNode> : IEqualityComparer<TNode> where TNode : IToolbarNode
    {
        public bool Equals(TNode? x, TNode? y)
        {
            // A null never equals anything, not even another null; it hashes to -1.
            if (x is null) return false;
            if (y is null) return false;

            return x.Id == y.Id;
        }

        public int GetHashCode(TNode? obj)
        {
            if (obj is null) return -1;

            return obj.Id.GetHashCode();
        }
    }
}
