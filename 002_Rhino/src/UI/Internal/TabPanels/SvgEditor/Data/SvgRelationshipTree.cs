using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Data
{
    /// <summary>
    /// Contains a <see cref="SvgNode"/> root tree structure for efficient tree traversals with storage for
    /// the <see cref="ISvgObject"/> objects cahced as a hashtable for quick retrieval based on their Id.
    /// </summary>
    internal sealed record SvgRelationshipTree
    {
        /// <summary>
        /// A basic version without the <see cref="ISvgObject"/> root.
        /// </summary>
        public static SvgRelationshipTree None { get => new SvgRelationshipTree(SvgNode.None); }
        /// <summary>
        /// Root of the node tree.
        /// </summary>
        public SvgNode Root { get; }


        /// <summary>
        /// Keyed by UniqueId. The document that roots the tree is stored here too, so Count
        /// includes it and a tree holding only its document has a Count of 1.
        /// </summary>
        private Dictionary<int, ISvgObject> Elements { get; } = new Dictionary<int, ISvgObject>();

        /// <summary>
        /// Gets how many items there are in the tree.
        /// </summary>
        public int Count => Elements.Count;

        /// <summary>
        /// Whether or not the tree is empty (only contains a root.
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty() => Elements.Count <= 1;// there's only root


        /// <summary>
        /// Leaves Elements empty. Used for None and for copies, which fill Elements afterwards.
        /// </summary>
        private SvgRelationshipTree(SvgNode root)
        {
            Root = root;
        }
        /// <summary>
        /// The document is registered both as the root node and as an element, so lookups of the
        /// root id succeed in both places.
        /// </summary>
        private SvgRelationshipTree(ISvgDocument root)
        {
            Root = new SvgNode(root.UniqueId, nameof(Root));
            Elements.Add(root.UniqueId, root);
        }

        /// <summary>
        /// Creates a new copy of the target tree.
        /// </summary>
        /// <param name="oldTree"></param>
        /// <returns></returns>
        public static SvgRelationshipTree CreateTree(SvgRelationshipTree oldTree)
        {
            // A null source gives a fresh empty tree, not a shared instance, because None builds a
            // new tree on each access.
            if (oldTree == null)
            {
                return None;
            }

            // Nodes are rebuilt, so moving nodes in the copy leaves the old tree's structure
            // alone. Elements entries are carried over key by key rather than rebuilt.
            var newCopy = new SvgRelationshipTree(CopyRecursive(oldTree.Root, SvgNode.None));

            foreach (var keypair in oldTree.Elements)
            {
                newCopy.Elements.Add(keypair.Key, keypair.Value);
            }

            return newCopy;
        }

        /// <summary>
        /// Sets the root tree to be the current <see cref="ISvgObject"/> id
        /// </summary>
        public static SvgRelationshipTree CreateTree (ISvgDocument doc)
        {
            // A document that already owns a tree is copied, so its existing structure is kept
            // instead of restarting from an empty root.
            if(doc?.Tree is not null)
            {
                return CreateTree(doc.Tree);
            }

            return doc is not null ? new SvgRelationshipTree(doc) : None;
        }

        /// <summary>
        /// Creates a shallow copy of the stucture starting at the root and with a slot already made for the <paramref name="nodeParent"/> parent.
        /// </summary>
        private static SvgNode CopyRecursive(SvgNode node, SvgNode nodeParent)
        {
            // Each copied child is linked to its new parent, so Parent links in the copy never
            // point back into the old tree. The root is given SvgNode.None as its parent.
            var newNode = new SvgNode(node.Id, nodeParent, node.Tag);

            foreach (var child in node.Children)
            {
                var childCopy = CopyRecursive(child, newNode);
                newNode.Children.Add(childCopy);
            }

            return newNode;
        }

        /// <summary>
        /// Attempts to add an object to the current <paramref name="parent"/> node.
        /// </summary>
        /// <param name="object"></param>
        /// <returns></returns>
        public bool TryAdd(ISvgNestable parent, ISvgObject @object)
        {
            if (parent == null)
            {
                return false;
            }
            if (@object == null)
            {
                return false;
            }

            // Duplicate ids are rejected by searching the node tree, not Elements, so an id
            // present only in Elements can still be linked.
            if (TryGetNodeFromId(Root, @object.UniqueId, out _))
            {
                return false;
            }

            if (!Elements.ContainsKey(parent.UniqueId))
            {
                Elements.Add(parent.UniqueId, parent);
            }
            if (!Elements.ContainsKey(@object.UniqueId))
            {
                Elements.Add(@object.UniqueId, @object);
            }

            // The object is linked only if the parent already has a node in this tree.
            if (!TryGetNodeFromId(Root, parent.UniqueId, out var parentNode))
            {
                return false;
            }

            // The tag records the runtime type name of the object.
            return parentNode.Add(new SvgNode(@object.UniqueId, parentNode, @object.GetType().Name));
        }

        /// <summary>
        /// Attempts to add an object to the current <paramref name="parent"/> node.
        /// </summary>
        /// <param name="object"></param>
        /// <returns></returns>
        public bool TryAddFromOtherTree(SvgNode root, int id, SvgRelationshipTree tree)
        {
            // get root of tree to be added
            if (id < 0)
            {
                return false;
            }
            if (tree == null)
            {
                return false;
            }
            // The search starts at the other tree's root, so id must exist there; root is a node
            // of this tree chosen by the caller.
            if (!TryGetNodeFromId(tree.Root, id, out var found))
            {
                return false;
            }

            // then add the rest of the tree to it respectively
            var copy = found.Copy();
            root.Add(copy);
            // Registers the element for every copied node. A node whose id is missing from the
            // other tree's Elements stops the descent, so its descendants are not registered.
            AddNodeRecursive(copy, tree);

            return true;
        }

        /// <summary>
        /// Entries already present here are kept; the other tree's object is used only for ids this
        /// tree lacks.
        /// </summary>
        private void AddNodeRecursive(SvgNode node, SvgRelationshipTree tree)
        {
            // two separate when needing to keep everything possible from both
            if (!tree.TryGetElementById<ISvgObject>(node.Id, out var otherObject))
            {
                return;
            }

            if (!Elements.ContainsKey(otherObject.UniqueId))
            {
                Elements.Add(otherObject.UniqueId, otherObject);
            }

            foreach (var child in node.Children)
            {
                AddNodeRecursive(child, tree);
            }
        }

        /// <summary>
        /// Attempts to add all contents of the tree excluding root (since there should be only one root per tree), and adding its children to
        /// the root of this.
        /// </summary>
        /// <param name="tree"></param>
        public void TryAddWithoutRoot(SvgRelationshipTree tree)
        {
            // Skips the other tree's root element, since this tree keeps its own root. Ids already
            // present here keep their existing entries.
            foreach (var element in tree.Elements.Values)
            {
                if (!Elements.ContainsKey(element.UniqueId))
                {
                    if (!tree.Root.Id.Equals(element.UniqueId))
                    {
                        Elements.Add(element.UniqueId, element);
                    }
                }
            }
            // Copies of the other root's children are appended after this root's current children,
            // in their original order.
            foreach (var childOfRoot in tree.Root.Children)
            {
                Root.Add(childOfRoot.Copy());
            }
        }

        /// <summary>
        /// Attempts to get the found note given an id, with <paramref name="found"/> being null if not found.
        /// </summary>
        public bool TryGetNodeFromId(int id, out SvgNode found)
        {
            return TryGetNodeFromId(Root, id, out found);
        }
        /// <summary>
        /// Attempts to get the found note given an id, with <paramref name="found"/> being null if not found.
        /// </summary>
        public bool TryGetNodeFromIdWithRoot(SvgNode start, int id, out SvgNode found)
        {
            return TryGetNodeFromId(start, id, out found);
        }
        /// <summary>
        /// Callers only test the bool conversion of the result.
        /// </summary>
        static RecurseResult TryGetNodeFromId(SvgNode start, int id, out SvgNode found)
        {
            return TryGetNodeFromId(start, id, new(), out found);
        }
        static RecurseResult TryGetNodeFromId(SvgNode start, int id, RecurseResult result, out SvgNode found)
        {
            // The start node itself can match, so searching for the root's own id succeeds.
            if (start.Id == id)
            {
                found = start;
                return result with { Result = found != null };
            }

            foreach (var child in start.Children)
            {
                // Depth-first in child order: each child and its whole subtree are searched before
                // the next sibling. If an id appears twice, the first one reached wins.
                if (child.Id == id)
                {
                    found = child;
                    return result with { Depth = result.Depth + 1, Result = found != null };
                }
                else if (TryGetNodeFromId(child, id, result, out var childFound))
                {
                    found = childFound;
                    return result with { Depth = result.Depth + 1, Result = found != null };
                }
            }

            // On a miss, found is SvgNode.None rather than null.
            found = SvgNode.None;
            result.Result = false;
            return result; // this means recursion went deep, and returns false.
        }


        private record struct RecurseResult
        {
            public int Depth { readonly get; set; }

            public bool Result { readonly get; set; }

            public RecurseResult(int Depth = -1, bool Result = false)
            {
                this.Depth = Depth;
                this.Result = Result;
            }


            public readonly void Deconstruct(out System.Int32 Depth, out System.Boolean Result)
            {
                Depth = this.Depth;
                Result = this.Result;
            }

            /// <summary>
            /// Lets the search result be used directly in if conditions.
            /// </summary>
            public static implicit operator bool(RecurseResult result)
            {
                return result.Result;
            }

            public static RecurseResult operator ++(RecurseResult result)
            {
                return result with { Depth = result.Depth + 1 };
            }
        }

        /// <summary>
        /// Gets all <see cref="ISvgObject"/> items in the tree.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<ISvgObject> GetAllElements()
        {
            // Returns a new list, so later changes to the tree are not reflected in it.
            return Elements.Values.ToList() ?? new List<ISvgObject>();
        }

        /// <summary>
        /// Gets all <see cref="ISvgObject"/> items in the tree of the specific <see cref="ISvgObject"/> type.
        /// </summary>
        /// <typeparam name="TElement"></typeparam>
        public List<TElement> GetAllElements<TElement>() where TElement : ISvgObject
        {
            return Elements.Values.OfType<TElement>().ToList();
        }

        /// <summary>
        /// Removes the specific <see cref="ISvgNestable"/> element from the tree.
        /// </summary>
        public bool Remove(ISvgObject @object, SvgRemoval removal)
        {
            if (@object == null) return false;
            if (removal is SvgRemoval.None) return false;

            // find node
            if (!TryGetNodeFromId(Root, @object.UniqueId, out var foundNode))
            {
                return false;
            }
            // The root has no parent node and is never removed.
            if (foundNode.Parent == null || foundNode.Parent.Equals(SvgNode.None))
            {
                return false;
            }

            // either remove entirely, or place children at the created index.
            if (removal is SvgRemoval.RemoveWithChildren)
            {
                // Detaches the subtree and drops every id in it from Elements.
                foundNode.Parent.Children.Remove(foundNode);
                RemoveEntirely(foundNode);
            }
            else if (removal is SvgRemoval.InsertChildrenAtIndex)
            {
                // The children take the removed node's slot in order. Example: parent [a, X, b], X
                // holds [c, d], result [a, c, d, b].
                var index = foundNode.Parent.Children.IndexOf(foundNode);
                if (index < 0) return false;

                foundNode.Parent.Children.RemoveAt(index);
                // Add links each copy to the new parent, so the moved children no longer point at
                // the removed node.
                for (var i = 0; i < foundNode.Children.Count; i++)
                {
                    foundNode.Parent.Add(foundNode.Children[i], index + i);
                }

                // Only the removed node's own entry is dropped; its children stay registered.
                Elements.Remove(foundNode.Id);
            }

            return true;
        }

        /// <summary>
        /// Removes the ids of the node and all its descendants from Elements; the nodes themselves
        /// are not unlinked from each other.
        /// </summary>
        void RemoveEntirely(SvgNode foundNode)
        {
            Elements.Remove(foundNode.Id);

            foreach (var child in foundNode.Children)
            {
                RemoveEntirely(child);
            }
        }

        /// <summary>
        /// Replaces the stored element in the tree.
        /// </summary>
        /// <returns></returns>
        internal bool Replace(ISvgObject @object)
        {
            if (@object == null)
            {
                return false;
            }

            // Remove then Add overwrites an existing entry or adds a new one. The node tree is not
            // touched.
            Elements.Remove(@object.UniqueId);
            Elements.Add(@object.UniqueId, @object);
            return true;
        }

        /// <summary>
        /// Adds a new child element into the tree using the index, and placing it at that location.
        /// </summary>
        /// <returns></returns>
        internal bool InsertAt(int index, ISvgObject parent, ISvgObject child)
        {
            if (parent == null)
            {
                return false;
            }
            if (child == null)
            {
                return false;
            }

            if (!TryGetNodeFromId(Root, parent.UniqueId, out var foundNode))
            {
                return false;
            }

            // The index is clamped to the range 0 to Count. Example: with 4 children, -3 inserts
            // first and 10 appends at 4.
            if (index < 0)
            {
                index = 0;
            }
            if (index > foundNode.Children.Count)
            {
                index = foundNode.Children.Count;
            }

            var newSvgNode = new SvgNode(child.UniqueId, foundNode, child.GetType().Name);
            foundNode.Children.Insert(index, newSvgNode);
            // Registers the child, or overwrites an existing entry with the same id.
            Replace(child);

            return true;
        }

        /// <summary>
        /// Tries to get the parent of the element if found.
        /// </summary>
        internal bool TryGetParent<TElement>(ISvgObject element, out TElement parent) where TElement : ISvgObject
        {
            parent = default;

            if (!TryGetNodeFromId(Root, element.UniqueId, out var found))
            {
                return false;
            }

            var foundParent = found.Parent;
            // The parent must be registered in Elements and be of type TElement; otherwise parent
            // stays default.
            if (!Elements.TryGetValue(foundParent.Id, out var foundParentObject))
            {
                return false;
            }
            if (foundParentObject is not TElement foundParentCasted)
            {
                return false;
            }

            parent = foundParentCasted;
            return parent != null;
        }
        public bool TryGetChildren<TElement>(ISvgObject element, out List<TElement> children) where TElement : ISvgObject
        {
            return TryGetChildren(Root, element, out children);
        }
        public bool TryGetChildren<TElement>(SvgNode root, ISvgObject element, out List<TElement> children) where TElement : ISvgObject
        {
            // On failure, children is an empty list, never null.
            children = new();

            if (!TryGetNodeFromId(root, element.UniqueId, out var found))
            {
                return false;
            }

            // Child nodes whose ids are missing from Elements or not of type TElement are skipped,
            // so the list can be shorter than the node's children. Order is kept.
            foreach (var childNode in found.Children)
            {
                if (TryGetElementById<TElement>(childNode.Id, out var foundChild))
                {
                    children.Add(foundChild);
                }
            }
            return true;
        }

        /// <summary>
        /// Shifts the element forwards to the front (in the order specified in the Svg). May attempt up too.  (3,2,1,0 driection of shifting)
        /// </summary>
        public void ShiftForwards(ISvgObject element)
        {
            if (!TryGetNodeFromId(element.UniqueId, out var foundNode))
            {
                return;
            }
            var parentNode = foundNode.Parent;
            var index = parentNode.Children.IndexOf(foundNode);
            if (index < 0)
            {
                return; //element internall has been spoofed, udner backend breaching usage.
            }

            // Moves one step toward the end. Example: [a, X, b, c] becomes [a, b, X, c]; after the
            // remove, index + 1 is one place past the old slot.
            if (index < parentNode.Children.Count - 1)
            {
                parentNode.Children.Remove(foundNode);
                parentNode.Add(foundNode, index + 1);
            }
            else
            {
                // we are at last item, so shouldn't move. shift parent back instead and merge.
                if (parentNode.Id == Root.Id) return; // don't shift root around.

                var parentIndex = parentNode.Parent.Children.IndexOf(parentNode);
                if (parentIndex < 0) return; // unneeded but paranoid check

                if (!parentNode.Children.Remove(foundNode)) return; // found parent object didn't have the node in its siblings
                parentNode.Parent.Add(foundNode, parentIndex + 1);
            }
        }
        /// <summary>
        /// Shifts the element forwards to the end (in the order specified in the Svg, or currently just down the tree). May attempt up too.  (0,1,2,3 drecion of shifting)
        /// </summary>
        public void ShiftBackwards(ISvgObject element)
        {
            if (!TryGetNodeFromId(element.UniqueId, out var foundNode))
            {
                return;
            }
            var parentNode = foundNode.Parent;
            var index = parentNode.Children.IndexOf(foundNode);
            if (index < 0)
            {
                return; //element internall has been spoofed, udner backend breaching usage.
            }

            // Moves one step toward the start, only within the same parent. Example: [a, b, X]
            // becomes [a, X, b]. A first child stays put.
            if (index > 0)
            {
                parentNode.Children.Remove(foundNode);
                parentNode.Children.Insert(index - 1, foundNode);
            }
        }

        public override string ToString()
        {
            return $"{nameof(SvgRelationshipTree)}";
        }

        /// <summary>
        /// Tries to get an element based on its numeric id.
        /// </summary>
        /// <typeparam name="TElement"></typeparam>
        /// <param name="id"></param>
        /// <param name="tElement"></param>
        /// <returns></returns>
        internal bool TryGetElementById<TElement>(int id, out TElement tElement) where TElement : ISvgObject
        {
            tElement = default;

            if (!Elements.TryGetValue(id, out var foundElement))
            {
                return false;
            }

            // An id that exists but holds another type still returns false with a default value.
            if (foundElement is not TElement tFoundElement)
            {
                return false;
            }

            tElement = tFoundElement;
            return tElement != null; //else false
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares only the element count, the root node and the root's child count. Deeper
        /// structure and the stored objects are not compared.
        /// </summary>
        public bool Equals(SvgRelationshipTree x)
        {
            if (x == null) return false;

            if (Elements?.Count != x.Elements?.Count) return false;

            if (!Root.Equals(x.Root)) return false;


            if (Root.Children.Count != x.Root.Children.Count) return false;


            return true;
        }

        private bool PrintMembers(StringBuilder builder)
        {
            builder.Append($"Root = ");
            builder.Append($"{Root}");
            builder.Append($", Count = ");
            builder.Append($"{Count}");
            return true;
        }
        /// <summary>
        /// Creates a tree sharing the root and element storage of another tree.
        /// </summary>
        /// <param name="original"></param>
        private SvgRelationshipTree(SvgRelationshipTree original)
        {
            Root = original.Root;
            Elements = original.Elements;
        }
    }
}
