/*
 * A value-type SVG line element that holds two endpoints plus shared styling, with equality that
 * joins a common element comparison from ISvgHelpers to exact coordinate checks. The main
 * constructor sets black and white strokes for light and dark, no fill, square caps, miter joins,
 * width 1 and a fresh Guid. The parameterless constructor chains to it with every coordinate at
 * zero. Equals(object), == and != all route through Equals(SLine).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SvgLib.Attributes;
using svglib.Attributes;

namespace SvgLib.Shapes
{
    /// <summary>
    /// As a struct, assignment copies coordinates and styles, but the Transforms and
    /// UnknownAttributes lists stay shared between copies.
    /// </summary>
    internal struct SLine : ISvgElement, IEquatable<SLine>
    {
        public string Name { get { return "line"; } }

        public Guid Id { get; set; }
        public ISFill Fill { get; set; }
        public ISFill FillDark { get; set; }
        public ISFill Stroke { get; set; }
        public ISFill StrokeDark { get; set; }
        public StrokeLineCap StrokeLineCap { get; set; }
        public StrokeLineJoin StrokeLineJoin { get; set; }
        public double StrokeWidth { get; set; }
        public List<UnknownAttribute> UnknownAttributes { get; set; }
        public List<ISvgTransform> Transforms { get; set; }

        internal double X1 { get; set; }
        internal double Y1 { get; set; }
        internal double X2 { get; set; }
        internal double Y2 { get; set; }

        internal SLine(double x1, double y1, double x2, double y2)
        {
            Fill = ColorFill.None;
            FillDark = ColorFill.None;
            Stroke = new ColorFill(Eto.Drawing.Colors.Black);
            StrokeDark = new ColorFill(Eto.Drawing.Colors.White);
            StrokeLineCap = StrokeLineCap.Square;
            StrokeLineJoin = StrokeLineJoin.Miter;
            StrokeWidth = 1.0;
            UnknownAttributes = new List<UnknownAttribute>();
            Transforms = new List<ISvgTransform>();

            Id = Guid.NewGuid();
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        /// <summary>
        /// This runs only for an explicit new SLine(); default(SLine) skips it, leaving the lists
        /// null and Id empty.
        /// </summary>
        public SLine() : this(0.0, 0.0, 0.0, 0.0)
        {
        }

        public readonly bool Equals(SLine other)
        {
            if (!svglib.Helpers.ISvgHelpers.Equals(this, other)) return false;

            // double.Equals is exact and treats NaN as equal to NaN, so 0.1 + 0.2 and 0.3 compare
            // unequal.
            if (!X1.Equals(other.X1)) return false;
            if (!Y1.Equals(other.Y1)) return false;
            if (!X2.Equals(other.X2)) return false;
            if (!Y2.Equals(other.Y2)) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is SLine element)
            {
                return Equals(element);
            }

            return false;
        }

        public static bool operator ==(SLine left, SLine right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SLine left, SLine right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Hashes the same coordinates that Equals compares, keeping equal lines on equal
            // hashes.
            return svglib.Helpers.ISvgHelpers.GetHashCode(this, X1, Y1, X2, Y2);
        }
    }
}
