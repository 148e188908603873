/*
 * Defines a value type for one SVG attribute given as a name and value pair, as kept in an
 * element's UnknownAttributes list. The type has value equality, hashing, deconstruction and a
 * readable ToString. It also declares the interface for an SVG element: an Id, fill and stroke
 * paints each with a dark variant, stroke width, cap and join, the unknown attributes and a list
 * of transforms. Each transform exposes a Key and writes itself out through ToSvgString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using svglib.Attributes;
using SvgLib.Attributes;

namespace SvgLib.Attributes
{
    /// <summary>
    /// As a struct it is copied on assignment, so changing Name or Value on a copy leaves the list
    /// entry unchanged.
    /// </summary>
    internal struct UnknownAttribute : IEquatable<UnknownAttribute>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string
            attributeName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string
            attributeValue;
        public string Name
        {
            readonly get => attributeName;
            set => attributeName = value;
        }
        public string Value
        {
            readonly get => attributeValue;
            set => attributeValue = value;
        }
        public UnknownAttribute(string Name, string Value) => (attributeName, attributeValue) = (Name, Value);
        /// <summary>
        /// For Name "x" and Value "1" this yields "UnknownAttribute { Name = x, Value = 1 }".
        /// PrintMembers always returns true, so the space before the closing brace is always added.
        /// </summary>
        public override readonly string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("UnknownAttribute");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }
        private readonly bool PrintMembers(StringBuilder builder)
        {
            builder.Append("Name = ");
            builder.Append((object)Name);
            builder.Append(", Value = ");
            builder.Append((object)Value);
            return true;
        }

        public static bool operator !=(UnknownAttribute left, UnknownAttribute right) => !(left == right);
        public static bool operator ==(UnknownAttribute left, UnknownAttribute right) => left.Equals(right);
        /// <summary>
        /// The default comparer hashes a null string as 0, so a pair with both fields null hashes
        /// to 0.
        /// </summary>
        public override readonly int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(attributeName) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(attributeValue);
        /// <summary>
        /// Returns false for null or for any object that is not an UnknownAttribute.
        /// </summary>
        public override readonly bool Equals(object obj) => obj is UnknownAttribute && Equals((UnknownAttribute)obj);
        /// <summary>
        /// String equality here is ordinal and case-sensitive, so "fill" and "Fill" are different
        /// names.
        /// </summary>
        public readonly bool Equals(UnknownAttribute other) => EqualityComparer<string>.Default.Equals(attributeName, other.attributeName) && EqualityComparer<string>.Default.Equals(attributeValue, other.attributeValue);
        public readonly void Deconstruct(out string Name, out string Value)
        {
            Name = this.Name;
            Value = this.Value;
        }
    }
}

namespace SvgLib.Shapes
{
    internal interface IDefinedBy
    {
        internal enum DefinedBy
        {
            Self,
            Document
        }
    }
    internal interface ISvgElement
    {
        string
            Name
        { get; }
        Guid Id { get; set; }
        ISFill Fill { get; set; }
        ISFill FillDark { get; set; }
        ISFill Stroke { get; set; }
        ISFill StrokeDark { get; set; }
        double StrokeWidth { get; set; }
        svglib.Attributes.StrokeLineCap StrokeLineCap { get; set; }
        svglib.Attributes.StrokeLineJoin StrokeLineJoin { get; set; }
        List<UnknownAttribute>
            UnknownAttributes
        { get; set; }
        List<ISvgTransform>
            Transforms
        { get; set; }
    }
}

namespace svglib.Attributes {
    internal interface ISvgTransform {
        string Key { get; }
        string ToSvgString();
    }

    /// <summary>
    /// Square is the first member, so default(StrokeLineCap) is Square.
    /// </summary>
    internal enum StrokeLineCap {
        Square,
        Butt,
        Round
    }

    /// <summary>
    /// Miter is the first member, so default(StrokeLineJoin) is Miter.
    /// </summary>
    internal enum StrokeLineJoin {
        Miter,
        Round,
        Bevel
    }
}
