/*
 * Base class for editor shapes that can be drawn and manipulated on the canvas. Subclasses supply
 * grips, drawing, selection overlays, bounds, translation and scaling. The base forwards style
 * properties such as fill, stroke, line cap and transforms to the wrapped ISvgElement held in
 * InternalObject. Grips are created lazily on first read and cached until they are replaced.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    /// <summary>
    /// InteractiveSvg adds Forms-Driven Logic to each Element in prep for a WYSIWG Editor
    /// </summary>
    internal abstract class InteractiveSvgElement : InteractiveSvgObject, ISvgElement, IEquatable<InteractiveSvgElement>
    {
        internal abstract List<InteractiveSvgGrip> GenerateGrips();
        internal abstract void Render(Graphics g, Pen pen, Brush brush, float scale = 1);
        internal abstract void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect);
        internal abstract RectangleF GetBoundingBox();
        internal abstract void Translate(PointF from, PointF to);
        internal abstract void Scale(PointF origin, Size oldSize, Size newSize);
        private List<InteractiveSvgGrip>? InternalGrips { get; set; }
        internal List<InteractiveSvgGrip> Grips
        {
            // The first read calls the subclass's GenerateGrips and caches the list; setting the
            // property replaces the cache, as the shapes' Scale methods do.
            get { return InternalGrips ?? (InternalGrips = GenerateGrips()); }
            set { InternalGrips = value; }
        }
        internal ISvgElement Element
        {
            // Yields null when InternalObject is not an ISvgElement; the setter stores the value
            // as the new InternalObject.
            get { return (InternalObject as ISvgElement) ?? null ; }
            set { InternalObject = value; }
        }

        #region Interface Inheritance Wrappers

        public virtual ISFill Fill { 
            get { return Element.Fill; } 
            set { Element.Fill = value; } 
        }

        public virtual ISFill FillDark { 
            get { return Element.FillDark; } 
            set { Element.FillDark = value; } 
        }

        public ISFill Stroke {
            get { return Element.Stroke; } 
            set { Element.Stroke = value; } 
        }

        public ISFill StrokeDark {
            get { return Element.StrokeDark; } 
            set { Element.StrokeDark = value; } 
        }

        public NumericValue StrokeWidth { 
            get {return Element.StrokeWidth;} 
            set { Element.StrokeWidth = value; } 
        }

        public virtual StrokeLineCap StrokeLineCap
        {
            get { return Element.StrokeLineCap;}
            set { Element.StrokeLineCap = value; }
        }

        public virtual StrokeLineJoin StrokeLineJoin
        {
            get { return Element.StrokeLineJoin;}
            set { Element.StrokeLineJoin = value; }
        }

        public List<UnknownAttribute> UnknownAttributes { 
            get { return Element.UnknownAttributes;}
            set { Element.UnknownAttributes = value; }
        }

        public List<ISvgTransform> Transforms { 
            get { return Element.Transforms;}
            set { Element.Transforms = value; }
        }
        #endregion
        internal InteractiveSvgElement(ISvgObject element) : base(element)
        {
        }
        internal InteractiveSvgElement(ISvgObject element, List<InteractiveSvgGrip> grips) : base(element)
        {
            Grips = grips;
        }

        /// <summary>
        /// Half the stroke width, used to widen the selection pen: a stroke of 3 gives 1.5, and
        /// zero or negative widths give 0.5 so the highlight stays visible.
        /// </summary>
        protected float GetRelativeSelectionStroke()
        {
            float outline = (float)(double)(StrokeWidth / (NumericValue)2d);
            return outline <= 0 ? 0.5f : outline;
        }
        public override string ToString()
        {
            return Element?.ToString() ?? "SvgElement";
        }

        #region Interface Overrides
        /// <inheritdoc />
        public bool Equals(InteractiveSvgElement? other)
        {
            // Equal only when both the base object comparison and the wrapped elements match.
            if (!base.Equals(other)) { return false; }
            else if (!Element.Equals(other.Element)) { return false; }

            return true;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Uses only the base object's hash and ignores Element.
            return base.GetHashCode();
        }
        #endregion

    }
}
