/*
 * Holds one SVG text element: the string to show, its font family and size, a position stored as
 * plain doubles, and the same fill, stroke, transform and unknown-attribute state as other
 * elements. New instances draw black text in the normal colors and white text in the dark variant,
 * with no stroke and a font size of 10. The type defines no equality or hash members of its own.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes
{
    /// <summary>
    /// It does not implement IEquatable or override Equals and GetHashCode, so comparisons fall
    /// back to the default field-by-field behavior of ValueType. It does not use the ISvgHelpers
    /// comparison that the other shapes use.
    /// </summary>
    internal struct SText : ISvgElement
    {
        public string Name => "text";

        private int _UniqueId;
        public int UniqueId
        {
            readonly get => _UniqueId;
            set => _UniqueId = value;
        }

        private string _text;
        public string Text
        {
            readonly get => _text;
            set => _text = value;
        }

        private SvgFontFamily _family;
        public SvgFontFamily Family
        {
            readonly get => _family;
            set => _family = value;
        }

        private NumericValue _fontSize;
        public NumericValue FontSize
        {
            readonly get => _fontSize;
            set => _fontSize = value;
        }

        private string _id;
        public string Id
        {
            readonly get => _id;
            set => _id = value;
        }

        /// <summary>
        /// Unlike the NumericValue positions of the other shapes, X and Y here are raw doubles.
        /// </summary>
        private double _x;
        public double X
        {
            readonly get => _x;
            set => _x = value;
        }

        private double _y;
        public double Y
        {
            readonly get => _y;
            set => _y = value;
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

        public SText() : this(string.Empty) { }

        /// <summary>
        /// Every field is assigned before any property setter runs, and the shape gets a new
        /// UniqueId. Stroke is None in both color variants, so by default only the fill paints the
        /// glyphs.
        /// </summary>
        internal SText(string text)
        {
            _family = SvgFontFamily.Monospace;
            _fontSize = (NumericValue)10;
            _id = string.Empty;
            _x = 0d;
            _y = 0d;
            _Fill = (ISFill)new ColorFill(Eto.Drawing.Colors.Black);
            _FillDark = (ISFill)new ColorFill(Eto.Drawing.Colors.White);
            _Stroke = ColorFill.None;
            _StrokeDark = ColorFill.None;
            _StrokeLineCap = SvgDefaults.StrokeLineCap;
            _StrokeLineJoin = SvgDefaults.StrokeLineJoin;
            _StrokeWidth = SvgDefaults.StrokeWidth;
            _UnknownAttributes = new List<UnknownAttribute>();
            _Transforms = new List<ISvgTransform>();

            UniqueId = SvgElementIds.NewId();
            Text = text;
            // This runs after _family was set to Monospace, so a newly built SText ends with
            // SansSerif as its family.
            Family = SvgFontFamily.SansSerif;
        }

        public override readonly string ToString()
        {
            // For X=3, Y=4 and Text "hi", this gives "Text p:3x4 t:hi".
            return string.Format("Text p:{0}x{1} t:{2}", X, Y, Text);
        }
    }
}
