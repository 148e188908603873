/*
 * Turns plain SVG model objects into interactive editor wrappers, and copies those wrappers.
 * TryGetInteractiveSvgElement picks a wrapper by the runtime type of the element. If the element
 * is already interactive, it hands off to the generic Copy. Copy rebuilds a wrapper around the
 * same InternalObject and, through WithSelection and CopyGrips, carries over selection, transform,
 * visibility, grip-selection and id state. SvgFillSet takes a snapshot of an element's four fill
 * and stroke values and can write them back later.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using System.Collections.Generic;
using System;
using System.Linq;
using Eto;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal static class InteractivityHandler
    {
        /// <summary>
        /// Switch arms are tested top to bottom and the first match wins. That is why
        /// LinearGradientFill and RadialGradientFill sit before the general ISvgGradient arm, and
        /// why the catch-all InteractiveSvgElement arm comes after every specific interactive type.
        /// An element that matches no arm is wrapped as an unknown element instead of being left
        /// null.
        /// </summary>
        internal static bool TryGetInteractiveSvgElement(ISvgObject element, SvgViewOptions options, out InteractiveSvgObject interactive)
        {
            interactive = element switch
            {
                SLine sLine => new InteractiveSvgLineElement(sLine),
                InteractiveSvgLineElement line => Copy(line),
                SRectangle rectangle => new InteractiveSvgRectangleElement(rectangle),
                InteractiveSvgRectangleElement rect => Copy(rect),
                SCircle cir => new InteractiveSvgCircleElement(cir),
                InteractiveSvgCircleElement circle => Copy(circle),
                SEllipse el => new InteractiveSvgEllipseElement(el),
                InteractiveSvgEllipseElement ellipse => Copy(ellipse),
                SPolyline poly => new InteractiveSvgPolylineElement(poly),
                InteractiveSvgPolylineElement polyline => Copy(polyline),
                SPath path => new InteractiveSvgPathElement(path),
                InteractiveSvgPathElement el => Copy(el),
                SvgImage img => new InteractiveSvgImageElement(img),
                InteractiveSvgImageElement image => Copy(image),
                EmbeddedSvgElement embedded => Copy(embedded),
                SvgDocument block => block.IsEmbeddedDoc()
                    ? new EmbeddedSvgElement(block)
                    : new InteractiveSvgDocumentElement(block.Copy(false)),
                SText sText => new InteractiveSvgTextElement(sText),
                InteractiveSvgTextElement text => Copy(text),
                SDefs defs => new InteractiveSvgDefsElement(defs),
                InteractiveSvgDefsElement def => Copy(def),
                SGroup group => new InteractiveSvgGroupElement(group),
                InteractiveSvgGroupElement id => id.Copy(),
                LinearGradientFill lin => new InteractiveSvgGradientElement(lin),
                RadialGradientFill rad => new InteractiveSvgGradientElement(rad),
                ISvgGradient gradient => new InteractiveSvgGradientElement(gradient),
                InteractiveSvgGradientElement grad => Copy(grad),
                UnknownElement unk => new InteractiveSvgUnknownElement(unk),
                InteractiveSvgElement inter => Copy(inter),
                _ => new InteractiveSvgUnknownElement(element)
            };
            return interactive is not null;
        }
        /// <summary>
        /// An existing interactive document is returned as the same instance, not a copy. A plain
        /// SvgDocument gets wrapped. Any other ISvgDocument is replaced by a new empty document, so
        /// its content is not carried over.
        /// </summary>
        public static InteractiveSvgDocumentElement GetInteractiveDocument(ISvgDocument document)
        {
            return document switch
            {
                InteractiveSvgDocumentElement element => element,
                SvgDocument doc => new InteractiveSvgDocumentElement(doc),
                _ => new InteractiveSvgDocumentElement(new SvgDocument())
            };
        }
        public static InteractiveSvgDocumentElement Copy(this InteractiveSvgDocumentElement doc, bool newGuid)
        {
            // The copy keeps the source's UniqueId. Its relationship tree is rebuilt from the
            // source tree with SvgRelationshipTree.CreateTree.
            var copy = new SvgDocument(doc.Width, doc.Height, doc.Document.Version)
            {
                Fill = doc.Document.Fill,
                FillDark = doc.Document.FillDark,
                Stroke = doc.Document.Stroke,
                StrokeDark = doc.Document.StrokeDark,
                StrokeWidth = doc.Document.StrokeWidth,
                UnknownAttributes = new(doc.Document.UnknownAttributes),
                SourceSvg = doc.Document.SourceSvg,
                Tree = SvgRelationshipTree.CreateTree(doc.Tree),
                UniqueId = doc.UniqueId
            };
            // Each interactive object found in the copied document is swapped for a fresh copy of
            // itself with its original id kept, so the new document refers to new wrapper objects.
            foreach (var el in copy.GetElementsWithoutDocument<InteractiveSvgObject>())
            {
                var newEl = el.Copy(false);
                copy.ReplaceElement(newEl);
            }
            return new InteractiveSvgDocumentElement(copy);
        }
        public static TInteractive Copy<TInteractive>(this TInteractive interactive, bool newGuid = false)
            where TInteractive : InteractiveSvgObject
        {
            // The new wrapper is built around this same InternalObject, with a cast to the shape
            // type that matches the wrapper's kind.
            var el = interactive.InternalObject;
            InteractiveSvgObject obj = interactive switch
            {
                InteractiveSvgDocumentElement doc => Copy(doc, false),
                InteractiveSvgElement ia => WithSelection(ia, ia switch
                {
                    InteractiveSvgLineElement => new InteractiveSvgLineElement((SLine)el),
                    InteractiveSvgRectangleElement => new InteractiveSvgRectangleElement((SRectangle)el),
                    InteractiveSvgCircleElement => new InteractiveSvgCircleElement((SCircle)el),
                    InteractiveSvgEllipseElement => new InteractiveSvgEllipseElement((SEllipse)el),
                    InteractiveSvgPolylineElement => new InteractiveSvgPolylineElement((SPolyline)el),
                    InteractiveSvgPathElement => new InteractiveSvgPathElement((SPath)el),
                    InteractiveSvgImageElement => new InteractiveSvgImageElement((SvgImage)el),
                    EmbeddedSvgElement e => new EmbeddedSvgElement(e.Svg, e.Width),
                    InteractiveSvgGroupElement => new InteractiveSvgGroupElement((SGroup)el),
                    InteractiveSvgTextElement => new InteractiveSvgTextElement((SText)el),
                    _ => new InteractiveSvgUnknownElement(el)
                }, newGuid),
                InteractiveSvgDefsElement @defs => new InteractiveSvgDefsElement((SDefs)el),
                InteractiveSvgGradientElement @grad => new InteractiveSvgGradientElement((ISvgGradient)el),
                _ => new InteractiveSvgUnknownElement(el)
            };
            // Casts back to the caller's type parameter. This only succeeds when the rebuilt
            // wrapper is of that type or derives from it.
            return (TInteractive)obj;

        }
        /// <summary>
        /// Copies selection, transform mode and visibility onto the new wrapper. The wrapper is
        /// given a fresh id only when newGuid is true.
        /// </summary>
        private static InteractiveSvgElement WithSelection(InteractiveSvgElement from, InteractiveSvgElement to, bool newGuid)
        {
            to.Selected = from.Selected;
            to.IsTransformActive = from.IsTransformActive;
            to.Visible = from.Visible;
            to.Grips = CopyGrips(from, to);
            to.UniqueId = newGuid ? SvgElementIds.NewId() : from.UniqueId;
            return to;
        }
        public static List<InteractiveSvgGrip> CopyGrips(InteractiveSvgElement from, InteractiveSvgElement to)
        {
            // Grips are generated fresh for the new wrapper. Only their selection flags are taken
            // from the source, matched by index.
            var copy = to.GenerateGrips();
            // We expect both sets of grips to be the same amount, but the new grips may skip useless points like curve control.
            for (int i = 0; i < from.Grips.Count; i++)
            {
                {
                    // Guards against the new set having fewer grips. For example, if the source
                    // has 5 grips and the new set has 3, only grips 0 to 2 get their selection
                    // copied and the other two source flags are dropped.
                    if (copy.Count > i)
                    {
                        copy[i].Selected = from.Grips[i].Selected;
                    }

                }
            }
            return copy;
        }
    }
    /// <summary>
    /// Holds the four fill and stroke values of an element, light and dark, so they can be stored
    /// and later restored together.
    /// </summary>
    internal record SvgFillSet(ISFill Fill, ISFill Stroke, ISFill DarkFill, ISFill DarkStroke)
    {
        internal static SvgFillSet Create(ISvgElement element)
        {
            return new SvgFillSet(element.Fill, element.Stroke, element.FillDark, element.StrokeDark);
        }
        /// <summary>
        /// Writes the set onto the element. DarkFill maps to FillDark and DarkStroke maps to
        /// StrokeDark. The same instance is returned so the call can be chained.
        /// </summary>
        internal static InteractiveSvgElement Update(InteractiveSvgElement element, SvgFillSet newSet)
        {
            element.Fill = newSet.Fill;
            element.Stroke = newSet.Stroke;
            element.FillDark = newSet.DarkFill;
            element.StrokeDark = newSet.DarkStroke; 
            return element;
        }
    }
}
