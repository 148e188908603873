/*
 * Holds one SVG rect shape: position, size and corner radii as NumericValue fields, plus the fill,
 * stroke, transform and unknown-attribute state that every element carries. The geometry setters
 * are internal, and construction starts from SvgDefaults for paint and stroke with square corners.
 * Equality checks the shared attributes through ISvgHelpers and then each geometric value. Hashing
 * passes those same values, converted to double, to the shared helper.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes
{
    /// <summary>
    /// Being a struct with List fields, a copy keeps its own geometry values but shares the
    /// Transforms and UnknownAttributes lists with the value it was copied from.
    /// </summary>
    internal struct SRectangle : ISvgElement, IEquatable<SRectangle>
    {
        public readonly string Name => "rect";

        private int _UniqueId;
        public int UniqueId
        {
            readonly get => _UniqueId;
            set => _UniqueId = value;
        }

        private string _id;
        public string Id
        {
            readonly get => _id;
            set => _id = value;
        }

        private ISFill _Fill, _FillDark;
        public ISFill Fill
        {
            readonly get => _Fill;
            set => _Fill = value;
        }
        public ISFill FillDark
        {
            readonly get => _FillDark;
            set => _FillDark = value;
        }

        private ISFill _Stroke, _StrokeDark;
        public ISFill Stroke
        {
            readonly get => _Stroke;
            set => _Stroke = value;
        }

        public ISFill StrokeDark
        {
            readonly get => _StrokeDark;
            set => _StrokeDark = value;
        }

        private StrokeLineCap _StrokeLineCap;
        public StrokeLineCap StrokeLineCap
        {
            readonly get => _StrokeLineCap;
            set => _StrokeLineCap = value;
        }

        private StrokeLineJoin _StrokeLineJoin;
        public StrokeLineJoin StrokeLineJoin
        {
            readonly get => _StrokeLineJoin;
            set => _StrokeLineJoin = value;
        }

        private NumericValue _StrokeWidth;
        public NumericValue StrokeWidth
        {
            readonly get => _StrokeWidth;
            set => _StrokeWidth = value;
        }

        private List<UnknownAttribute> _UnknownAttributes;
        public List<UnknownAttribute> UnknownAttributes
        {
            readonly get => _UnknownAttributes;
            set => _UnknownAttributes = value;
        }

        private List<ISvgTransform> _Transforms;
        public List<ISvgTransform> Transforms
        {
            readonly get => _Transforms;
            set => _Transforms = value;
        }


        /// <summary>
        /// Width, Height and the other geometry properties can be set only inside this assembly.
        /// </summary>
        private NumericValue _Width;
        internal NumericValue Width
        {
            readonly get => _Width;
            set => _Width = value;
        }

        private NumericValue _Height;
        internal NumericValue Height
        {
            readonly get => _Height;
            set => _Height = value;
        }

        private NumericValue _RX;
        internal NumericValue RX
        {
            readonly get => _RX;
            set => _RX = value;
        }

        private NumericValue _RY;
        internal NumericValue RY
        {
            readonly get => _RY;
            set => _RY = value;
        }

        private NumericValue _X;
        internal NumericValue X
        {
            readonly get => _X;
            set => _X = value;
        }

        private NumericValue _Y;
        internal NumericValue Y
        {
            readonly get => _Y;
            set => _Y = value;
        }

        /// <summary>
        /// Corner radii always start at 0, because no parameter sets RX or RY. X and Y are first
        /// zeroed and then overwritten, so they end up equal to the x and y arguments. For example,
        /// new SRectangle(10, 5) gives a 10 by 5 rectangle at 0,0.
        /// </summary>
        internal SRectangle(double width, double height, double x = 0, double y = 0)
        {
            _id = string.Empty;

            _Fill = SvgDefaults.Fill;
            _FillDark = SvgDefaults.FillDark;
            _Stroke = SvgDefaults.Stroke;
            _StrokeDark = SvgDefaults.StrokeDark;
            _StrokeLineCap = SvgDefaults.StrokeLineCap;
            _StrokeLineJoin = SvgDefaults.StrokeLineJoin;
            _StrokeWidth = SvgDefaults.StrokeWidth;
            _UnknownAttributes = new List<UnknownAttribute>();
            _Transforms = new List<ISvgTransform>();

            _RX = (NumericValue)0;
            _RY = (NumericValue)0;
            _X = (NumericValue)0;
            _Y = (NumericValue)0;

            // Each constructed rectangle draws a new id from SvgElementIds.
            UniqueId = SvgElementIds.NewId();
            Width = (NumericValue)width;
            Height = (NumericValue)height;
            X = (NumericValue)x;
            Y = (NumericValue)y;
        }

        /// <summary>
        /// Delegates to the main constructor with all zeros, so even the parameterless form gets
        /// defaults and a new UniqueId.
        /// </summary>
        public SRectangle() : this(width: 0, height: 0, x: 0, y: 0) { }

        /// <summary>
        /// Checks stop at the first mismatch, starting with the shared attributes and then moving
        /// through Width, Height, X, Y, RX and RY. Any change to one of these values makes two
        /// rectangles unequal.
        /// </summary>
        public readonly bool Equals(SRectangle other)
        {
            if (!ISvgHelpers.Equals(this, other))
                return false;

            if (!Width.Equals(other.Width))
                return false;
            if (!Height.Equals(other.Height))
                return false;
            if (!X.Equals(other.X))
                return false;
            if (!Y.Equals(other.Y))
                return false;
            if (!RX.Equals(other.RX))
                return false;
            if (!RY.Equals(other.RY))
                return false;

            return true;
        }

        public override readonly bool Equals(object? obj)
        {
            if (obj is SRectangle other)
            {
                return this.Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Uses the same six geometric values that Equals compares, so rectangles that compare
        /// equal also get equal hashes, provided the shared helper hashes consistently.
        /// </summary>
        public override readonly int GetHashCode()
        {
            return ISvgHelpers.GetHashCode(this, (double)Width, (double)Height, (double)RX, (double)RY, (double)X, (double)Y);
        }

        public override readonly string ToString()
        {
            // The text shows position, then size, then radii, each as a pair joined by "x".
            return string.Format("Rectangle p:{0}x{1} d:{2}x{3} r:{4}x{5}", X, Y, Width, Height, RX, RY);
        }
    }
}
