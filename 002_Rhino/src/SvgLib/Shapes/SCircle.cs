/*
 * Represents an SVG circle as a mutable value type that holds a center, a radius, and the styling
 * it shares with the other shapes here: light and dark fill and stroke, line cap, line join,
 * stroke width, transforms and a list of unknown attributes. The constructors start every new
 * circle with no fill, a black stroke with a white dark stroke, butt caps, miter joins, width 1
 * and a fresh Guid. Equality and hashing hand the shared attributes to ISvgHelpers and then add
 * the circle's own geometry.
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
    /// Assigning or passing an SCircle copies its fields, but the transforms and unknown attribute
    /// lists are references, so copies share and mutate the same list instances.
    /// </summary>
    internal struct SCircle : ISvgElement, IEquatable<SCircle>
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

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double radius;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double cx;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double cy;

        public string Name => "circle";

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
        ///     Gets or sets svg circle radius coordinate.
        /// </summary>
        internal double Radius { readonly get => this.radius; set => this.radius = value; }

        /// <summary>
        ///     Gets or sets svg circle center x coordinate.
        /// </summary>
        internal double CX { readonly get => this.cx; set => this.cx = value; }

        /// <summary>
        ///     Gets or sets svg circle center y coordinate.
        /// </summary>
        internal double CY { readonly get => this.cy; set => this.cy = value; }

        /// <summary>
        /// Arguments run radius first, then center: new SCircle(3, 10, 20) is a circle of radius 3
        /// centred at (10, 20), while new SCircle(3) sits at the origin. Each call draws a new
        /// Guid, so two circles built from the same arguments still get different Ids.
        /// </summary>
        internal SCircle(double radius, double cx = 0, double cy = 0)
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

            // The center fields are zeroed here and then overwritten from the arguments below, so
            // the final center always comes from cx and cy.
            this.cx = 0;
            this.cy = 0;

            this.Id = Guid.NewGuid();
            this.Radius = radius;
            this.CX = cx;
            this.CY = cy;
        }

        /// <summary>
        /// Chaining gives new SCircle() the same defaults as the main constructor. default(SCircle)
        /// and fresh array slots skip every constructor, which leaves the fills and lists null and
        /// the Id at the default Guid.
        /// </summary>
        public SCircle()
            : this(0, 0, 0)
        {
        }

        /// <summary>
        /// Checks the shared attributes through ISvgHelpers first, then radius, CX and CY, and
        /// returns false at the first mismatch. double.Equals is used, so NaN matches NaN here,
        /// unlike the == operator.
        /// </summary>
        public readonly bool Equals(SCircle other)
        {
            if (!ISvgHelpers.Equals(this, other))
            {
                return false;
            }

            if (!this.Radius.Equals(other.Radius))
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
            return obj is SCircle c && this.Equals(c);
        }

        /// <summary>
        /// Only the center is mixed in beside the shared attributes, so circles that differ only in
        /// radius hash alike. Equals still separates them, and equal circles still produce equal
        /// hashes.
        /// </summary>
        public override readonly int GetHashCode()
        {
            return ISvgHelpers.GetHashCode(this, this.CX, this.CY);
        }
    }
}
