using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes
{
    /// <summary>
    /// (https://www.w3.org/TR/2003/REC-SVG11-20030114/painting.html#ColorProperty)
    /// </summary>
    internal struct ColorFill : ISFill, IEquatable<ColorFill>
    {
        /// <summary>
        /// Color to fill.
        /// </summary>
        public Color Color { readonly get; set; }

        /// <summary>
        /// Creates a new color fill for svg.
        /// </summary>
        /// <param name="Color"></param>
        public ColorFill(Color Color)
        {
            // A fill is a single colour; transparent is used as the empty fill.
            this.Color = Color;
        }

        public override string ToString()
        {
            // Written as hex with the alpha channel included.
            return Color.ToHex(true);
        }

        /// <summary>
        /// Implictly converts a color to a fill.
        /// </summary>
        /// <param name="color"></param>
        public static implicit operator ColorFill(Color color)
        {
            return new(color);
        }

        /// <summary>
        /// Any transparent colour compares equal to None, because equality looks only at Color.
        /// </summary>
        internal static ColorFill None => new(Colors.Transparent);

        private readonly bool PrintMembers(StringBuilder builder)
        {
            builder.Append($"Color = ");
            builder.Append($"{Color}");
            return true;
        }

        /// <inheritdoc/>
        public static bool operator !=(ColorFill left, ColorFill right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public static bool operator ==(ColorFill left, ColorFill right)
        {
            return left.Equals(right);
        }
        /// <inheritdoc/>
        public override readonly int GetHashCode()
        {
            return EqualityComparer<Color>.Default.GetHashCode(Color);
        }

        /// <inheritdoc/>
        public override readonly bool Equals(object obj)
        {
            return obj is ColorFill fill && Equals(fill);
        }
        /// <inheritdoc/>
        public readonly bool Equals(ColorFill other)
        {
            // Equality looks only at Color, using Eto's Color equality.
            return EqualityComparer<Color>.Default.Equals(Color, other.Color);
        }

        /// <inheritdoc/>
        public readonly void Deconstruct(out Color Color)
        {
            Color = this.Color;
        }
    }

    /// <summary>
    /// (https://www.w3.org/TR/2003/REC-SVG11-20030114/pservers.html#GradientStops)
    /// </summary>
    internal struct GradientFill : ISFill, IEquatable<GradientFill>
    {
        /// <summary>
        /// The <see cref="IGradient.UniqueId"/> of the gradient to look at.
        /// </summary>
        public string Id { readonly get; set; }

        /// <summary>
        /// Creates a new fill using the <paramref name="Id"/> id of the gradient.
        /// </summary>
        /// <param name="Id"></param>
        public GradientFill(string Id)
        {
            // Id refers to a gradient by its UniqueId; a default instance has a null Id.
            this.Id = Id;
        }

        public override string ToString()
        {
            return $"Gradient : {Id}";
        }

        private readonly bool PrintMembers(StringBuilder builder)
        {
            builder.Append($"Id = ");
            builder.Append($"{Id}");
            return true;
        }

        /// <inheritdoc/>
        public static bool operator !=(GradientFill left, GradientFill right)
        {
            return !(left == right);
        }

        /// <inheritdoc/>
        public static bool operator ==(GradientFill left, GradientFill right)
        {
            return left.Equals(right);
        }
        /// <inheritdoc/>
        public override readonly int GetHashCode()
        {
            // A null Id hashes to 0, so default instances share a hash and compare equal.
            return EqualityComparer<string>.Default.GetHashCode(Id);
        }

        /// <inheritdoc/>
        public override readonly bool Equals(object obj)
        {
            return obj is GradientFill fill && Equals(fill);
        }
        /// <inheritdoc/>
        public readonly bool Equals(GradientFill other)
        {
            // Ordinal, case-sensitive comparison of the gradient ids.
            return EqualityComparer<string>.Default.Equals(Id, other.Id);
        }

        /// <inheritdoc/>
        public readonly void Deconstruct(out string Id)
        {
            Id = this.Id;
        }
    }

    /// <summary>
    /// Helper class for determining an elements true fill/stroke given the properties of <see cref="SvgDefaults"/> or
    /// a dark mode flag.
    /// </summary>
    internal static class Inheritance
    {
        /// <summary>
        /// Recursively tests the value of the element against the initial value given, and continues down the tree cehcking the value
        /// for its parent if the current value is null/transparency against a default.
        /// </summary>
        public static TValue GetTrueValue<TValue>(
            ISvgDocument doc,
            ISvgElement element,
            Func<ISvgElement, TValue> getValue,
            TValue defaultValue)
        {
            // A value equal to the default counts as unset and is looked up on the parent.
            // Example: a child whose Fill equals SvgDefaults.Fill, under a red parent, resolves to
            // red. A value explicitly set to the default therefore still inherits.
            var value = getValue(element);
            if (value == null)
            {
                // A null value counts as unset and is looked up on the parent.
                return doc.TryGetParent<ISvgElement>(element, out var nullParent)
                    ? GetTrueValue(doc, nullParent, getValue, defaultValue)
                    : defaultValue;
            }
            if (!value.Equals(defaultValue))
            {
                return value;
            }

            // The walk ends with the default when there is no parent of type ISvgElement.
            if (!doc.TryGetParent<ISvgElement>(element, out var parent))
            {
                return defaultValue;
            }
            return GetTrueValue(doc, parent, getValue, defaultValue);
        }

        /// <summary>
        /// Returns the true value as dictated by the dark mode setting and the current settings in place.
        /// </summary>
        public static ISFill GetCurrentTrueFill(ISvgDocument doc, ISvgElement element, bool darkMode)
        {
            // Dark and light values are resolved separately; the dark walk never falls back to
            // light values.
            return darkMode ? GetTrueValue(doc, element, e => e.FillDark, SvgDefaults.FillDark) : GetTrueValue(doc, element, e => e.Fill, SvgDefaults.Fill);
        }

        /// <summary>
        /// Returns the true value as dictated by the dark mode setting and the current settings in place.
        /// </summary>
        public static ISFill GetCurrentTrueStroke(ISvgDocument doc, ISvgElement element, bool darkMode)
        {
            return darkMode ? GetTrueValue(doc, element, e => e.StrokeDark, SvgDefaults.StrokeDark) : GetTrueValue(doc, element, e => e.Stroke, SvgDefaults.Stroke);
        }
    }
}
