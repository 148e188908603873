/*
 * Models an SVG ellipse as a mutable value type with a center, separate x and y radii, and the
 * same light and dark fill and stroke, line cap, line join, stroke width, transform and
 * unknown-attribute fields that SCircle carries. Construction sets those styles to no fill, a
 * black stroke with a white dark stroke, butt caps, miter joins, width 1 and a new Guid, and then
 * applies the geometry. Equals and GetHashCode combine ISvgHelpers' handling of the shared
 * attributes with the four geometric values.
 */
namespace SvgLib.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Eto.Drawing;
    using SvgLib.Attributes;
    using svglib.Attributes;
    using svglib.Helpers;

    /// <summary>
    /// A copy of an SEllipse gets its own geometry and style values but shares the transforms and
    /// unknown attribute lists with the original, because those fields hold references.
    /// </summary>
    internal struct SEllipse : ISvgElement, IEquatable<SEllipse>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ISvgTransform> transforms;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill fill;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill fillDark;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill stroke;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill strokeDark;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StrokeLineCap strokeLineCap;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StrokeLineJoin strokeLineJoin;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double strokeWidth;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<UnknownAttribute> unknownAttributes;

        /// <summary>
        /// rx and ry are independent. Equal values describe a circle, but such an ellipse still
        /// compares unequal to an SCircle, because Equals(object) only accepts SEllipse.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double rx;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double ry;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double cx;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double cy;

        public string Name => "ellipse";

        public Guid Id { readonly get => this.id; set => this.id = value; }

        public ISFill Fill { readonly get => this.fill; set => this.fill = value; }

        public ISFill FillDark { readonly get => this.fillDark; set => this.fillDark = value; }

        public ISFill Stroke { readonly get => this.stroke; set => this.stroke = value; }

        public ISFill StrokeDark { readonly get => this.strokeDark; set => this.strokeDark = value; }

        public List<ISvgTransform> Transforms { readonly get => this.transforms; set => this.transforms = value; }

        public StrokeLineCap StrokeLineCap { readonly get => this.strokeLineCap; set => this.strokeLineCap = value; }

        public StrokeLineJoin StrokeLineJoin { readonly get => this.strokeLineJoin; set => this.strokeLineJoin = value; }

        public double StrokeWidth { readonly get => this.strokeWidth; set => this.strokeWidth = value; }

        public List<UnknownAttribute> UnknownAttributes { readonly get => this.unknownAttributes; set => this.unknownAttributes = value; }

        /// <summary>
        ///     Gets or sets svg ellipse x radius coordinate.
        /// </summary>
        internal double RX { readonly get => this.rx; set => this.rx = value; }

        /// <summary>
        ///     Gets or sets svg ellipse y radius coordinate.
        /// </summary>
        internal double RY { readonly get => this.ry; set => this.ry = value; }

        /// <summary>
        ///     Gets or sets svg ellipse center x coordinate.
        /// </summary>
        internal double CX { readonly get => this.cx; set => this.cx = value; }

        /// <summary>
        ///     Gets or sets svg ellipse center y coordinate.
        /// </summary>
        internal double CY { readonly get => this.cy; set => this.cy = value; }

        /// <summary>
        /// Parameters run center first and then radii, which is the reverse of SCircle's
        /// radius-first order. new SEllipse(5, 5) is centred at (5, 5) with both radii 0, and new
        /// SEllipse(0, 0, 4, 2) is 8 wide and 4 tall.
        /// </summary>
        internal SEllipse(double cx = 0, double cy = 0, double rx = 0, double ry = 0)
        {
            this.fill = ColorFill.None;
            this.fillDark = ColorFill.None;
            this.stroke = new ColorFill(Colors.Black);
            this.strokeDark = new ColorFill(Colors.White);

            this.strokeLineCap = StrokeLineCap.Butt;
            this.strokeLineJoin = StrokeLineJoin.Miter;
            this.strokeWidth = 1;

            this.unknownAttributes = new List<UnknownAttribute>();
            this.transforms = new List<ISvgTransform>();

            // Geometry fields start at zero and are then set from the arguments through the
            // properties below, so the arguments decide the final values.
            this.rx = 0;
            this.ry = 0;
            this.cx = 0;
            this.cy = 0;

            this.Id = Guid.NewGuid();
            this.CX = cx;
            this.CY = cy;
            this.RX = rx;
            this.RY = ry;
        }

        /// <summary>
        /// new SEllipse() chains to the full defaults with a fresh Guid. default(SEllipse) bypasses
        /// both constructors, which leaves the fills and lists null.
        /// </summary>
        public SEllipse()
            : this(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Compares the shared attributes via ISvgHelpers, then RX, RY, CX and CY in turn with
        /// double.Equals, and returns false at the first difference. Swapping rx and ry therefore
        /// gives an unequal ellipse unless the two radii are the same.
        /// </summary>
        public bool Equals(SEllipse other)
        {
            if (!ISvgHelpers.Equals(this, other))
            {
                return false;
            }

            if (!this.RX.Equals(other.RX))
            {
                return false;
            }

            if (!this.RY.Equals(other.RY))
            {
                return false;
            }

            if (!this.CX.Equals(other.CX))
            {
                return false;
            }

            if (!this.CY.Equals(other.CY))
            {
                return false;
            }

            return true;
        }

        public override bool Equals(object? obj)
        {
            return obj is SEllipse e && this.Equals(e);
        }

        public override readonly int GetHashCode()
        {
            // All four geometric values feed the hash along with the shared attributes, matching
            // the geometric fields that Equals checks, so equal ellipses hash alike.
            return ISvgHelpers.GetHashCode(this, this.CX, this.CY, this.RX, this.RY);
        }
    }
}
