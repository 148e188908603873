/*
 * Wraps an SvgDocument as the root of the editor and exposes its relationship tree for lookup,
 * insertion, removal, reordering and predicate searches. Nearly every query delegates to Tree,
 * while Document, Width and Height reach through to the wrapped SvgDocument. TryUpgradeDocument
 * turns a plain parsed document into this wrapper: it converts each element to its interactive
 * form, rescales it to the canvas when the size differs, and swaps it into the tree. As the root,
 * the document draws nothing, has no grips and ignores translate and scale.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal class InteractiveSvgDocumentElement : InteractiveSvgElement, ISvgDocument
    {
        public SvgRelationshipTree Tree => Document.Tree;

        public SvgNode TreeRoot => Document.TreeRoot;

        public double Width { get => Document.Width; set => Document.Width = value; }
        public double Height { get => Document.Height; set => Document.Height = value; }

        /// <summary>
        /// When InternalObject is not an SvgDocument, a new empty SvgDocument is built on each such
        /// access.
        /// </summary>
        public SvgDocument Document => InternalObject as SvgDocument ?? new SvgDocument();

        internal InteractiveSvgDocumentElement(SvgDocument doc) : base(doc ?? new SvgDocument())
        {
            // Passes this wrapper to Tree.Replace, the same call ReplaceElement uses, so the tree
            // refers to the interactive document.
            Tree.Replace(this);
        }

        public InteractiveSvgDocumentElement(double width, double height) : this(new SvgDocument(width, height, "1.1"))
        {

        }

        #region Document Modifications
        public bool RemoveElement(InteractiveSvgObject element)
        {
            // Removal takes the element's whole subtree with it.
            return Tree.Remove(element, SvgRemoval.RemoveWithChildren);
        }

        public void ReplaceElement(InteractiveSvgObject element)
        {
            Tree.Replace(element);
        }

        public bool TryGetParent<TElement>(ISvgObject element, out TElement parent) where TElement : ISvgObject
        {
            return Tree.TryGetParent<TElement>(element, out parent);
        }

        public bool TryGetElementById(int id, out InteractiveSvgObject @object)
        {
            return Tree.TryGetElementById<InteractiveSvgObject>(id, out @object);
        }

        public bool TryGetChildren(InteractiveSvgObject element, out List<InteractiveSvgObject> children)
        {
            return Tree.TryGetChildren<InteractiveSvgObject>(element, out children);
        }

        public List<InteractiveSvgObject> Select(Func<ISvgObject, bool> predicate)
        {
            // Walks the tree depth first from the root, so parents come before their children in
            // the result.
            return SelectChildren(Tree.Root, predicate).ToList();
        }

        private IEnumerable<InteractiveSvgObject> SelectChildren(SvgNode node, Func<ISvgObject, bool> predicate)
        {
            // A node whose id the tree cannot resolve yields nothing, and its subtree is skipped
            // as well.
            if (!Tree.TryGetElementById(node.Id, out ISvgObject element))
            {
                return Array.Empty<InteractiveSvgObject>();
            }
            List<InteractiveSvgObject> SelectedChildren = new List<InteractiveSvgObject>();
            // Only interactive objects matching the predicate are collected, but the children of
            // every resolved node are still searched.
            if (element is InteractiveSvgObject InteractiveObj && predicate(element))
            {
                SelectedChildren.Add(InteractiveObj);
            }

            foreach (var child in node.Children)
            {
                SelectedChildren.AddRange(SelectChildren(child, predicate));
            }

            return SelectedChildren;
        }

        #endregion

        #region Document Unique

        public bool AddDocument(ISvgDocument svgDocument)
        {
            // An incoming document with no children under its root is refused. Otherwise its tree
            // is merged without its root, and true is returned whatever TryAddWithoutRoot reports.
            if (svgDocument.TreeRoot.Children.Count < 1)
            {
                return false;
            }

            Tree.TryAddWithoutRoot(svgDocument.Tree);
            return true;
        }

        public bool AddElement(ISvgNestable parent, ISvgObject child)
        {
            // Both parent and child must be interactive objects before the tree is asked to nest
            // them.
            if (parent is not InteractiveSvgObject item)
            {
                return false;
            }
            else if (child is not InteractiveSvgObject childItem)
            {
                return false;
            }
            return Tree.TryAdd(parent, child);
        }


        #endregion

        public IReadOnlyList<ISvgObject> GetAllElements()
        {
            return Tree.GetAllElements();
        }

        public List<TElement> GetElementsWithoutDocument<TElement>() where TElement : ISvgObject
        {
            // Excludes this document by UniqueId, then keeps only elements of the requested type.
            var elements = (from i in Tree.GetAllElements()
                            where i.UniqueId != this.UniqueId
                            select i).OfType<TElement>();

            return elements?.ToList() ?? new List<TElement>();

        }

        public List<TElement> GetAllElements<TElement>() where TElement : ISvgObject
        {
            return Tree.GetAllElements<TElement>();
        }

        public bool TryGetDefinition(string definitionId, [NotNullWhen(true)] out ISvgObject? definition)
        {
            definition = null;
            // Collects, in depth-first order, every element for which TryGetParent finds an
            // InteractiveSvgDefsElement parent.
            var elements = SelectChildren(TreeRoot, o =>
            {
                return TryGetParent(o, out InteractiveSvgDefsElement _);
            });

            if (elements == null || !elements.Any())
            {
                return false;
            }

            foreach (var element in elements)
            {
                // Returns the first match, and the Id comparison is case-sensitive.
                if (string.Equals(element.Id, definitionId, StringComparison.InvariantCulture))
                {
                    definition = element;
                    return true;
                }
            }

            return false;

        }

        public static bool TryUpgradeDocument(SvgDocument? basic, SvgViewOptions options, Size canvasSize, out InteractiveSvgDocumentElement interactiveDoc)
        {
            // The out value is set even on failure, so callers always receive an empty document
            // rather than null.
            interactiveDoc = new InteractiveSvgDocumentElement(new SvgDocument());
            if (basic == null)
            {
                return false;
            }

            interactiveDoc = new InteractiveSvgDocumentElement(basic);
            interactiveDoc.ReplaceElement(interactiveDoc);
            // Rescales only when both width and height differ from the canvas. A 100 by 50
            // document on a 200 by 100 canvas rescales; 100 by 100 on the same canvas does not.
            bool rescale = basic.Width != canvasSize.Width && basic.Height != canvasSize.Height;
            // Read before the document size is overwritten below. Sizes are truncated to whole
            // numbers, and a zero side makes the canvas size stand in as the old size.
            Size oldSize = new Size((int)basic.Width, (int)basic.Height);
            if (oldSize.Width == 0 || oldSize.Height == 0)
            {
                oldSize = canvasSize;
            }

            if (rescale)
            {
                basic.Width = canvasSize.Width;
                basic.Height = canvasSize.Height;
            }

            var elements = basic.GetAllElements();
            foreach (var element in elements)
            {
                // Elements that cannot be converted are left as they are. Converted drawable
                // elements are scaled about (0,0) by canvas width over old width, which is 2 in
                // the example above, and then swapped into the tree; objects that are not
                // InteractiveSvgElement are swapped in unscaled.
                if (InteractivityHandler.TryGetInteractiveSvgElement(element, options, out InteractiveSvgObject newElement))
                {
                    if (rescale)
                    {
                        if (newElement is InteractiveSvgElement element2)
                        {
                            element2?.Scale(new PointF(0f, 0f), oldSize, canvasSize);
                        }
                    }

                    interactiveDoc.ReplaceElement(newElement);
                }
            }

            return true;
        }

        public override string ToString()
        {
            return "InteractiveSvgDocument";
        }

        #region Transformations
        internal void ShiftElementsForwards(List<InteractiveSvgObject> selected)
        {
            // Descendants of other selected elements are dropped first, so each subtree is shifted
            // once, through its topmost selected member.
            var elements = RemoveDescendents(selected);
            foreach (var element in elements)
            {
                Tree.ShiftForwards(element);
            }
        }

        internal void ShiftElementsBackwards(List<InteractiveSvgObject> selected)
        {
            var elements = RemoveDescendents(selected);
            foreach (var element in elements)
            {
                Tree.ShiftBackwards(element);
            }
        }

        /// <summary>
        /// Removes all elements that will also reorder if their parent is selected
        /// </summary>
        /// <param name="elements">The original collection of InteractiveSvgObjects</param>
        /// <returns>a new list where none of the elements share a parent-child relationship</returns>
        private List<InteractiveSvgObject> RemoveDescendents(List<InteractiveSvgObject> elements)
        {
            List<InteractiveSvgObject> slimmedCopy = new List<InteractiveSvgObject>(elements);
            foreach (var element in elements)
            {
                // Every child the tree reports for this element is taken out of the copy. Repeated
                // entries in the input are collapsed at the end through the hash set.
                if (Tree.TryGetNodeFromId(element.UniqueId, out SvgNode treeRoot))
                {
                    if (Tree.TryGetChildren(treeRoot, element, out List<InteractiveSvgObject> children))
                    {
                        foreach (var child in children)
                        {
                            slimmedCopy.Remove(child);
                        }
                    }
                }
            }

            return slimmedCopy.ToHashSet().ToList();
        }
        #endregion

        #region Abstract Overrides
        /// <summary>
        /// The document root has no grips, draws nothing and ignores translate and scale; its
        /// bounds are the page from (0,0) to Width by Height.
        /// </summary>
        internal override List<InteractiveSvgGrip> GenerateGrips()
        {
            return new List<InteractiveSvgGrip>();
        }

        internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
        {

        }

        internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
        {

        }

        internal override RectangleF GetBoundingBox()
        {
            return new RectangleF(0, 0, (float)Width, (float)Height);
        }

        internal override void Translate(PointF from, PointF to)
        {

        }

        internal override void Scale(PointF origin, Size oldSize, Size newSize)
        {

        }
        #endregion
    }
}
