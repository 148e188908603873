/*
 * Models the shapes the SVG editor can create and turns each one into an SVG element string. The
 * abstract base keeps stroke colour, clamped stroke width, line cap and fill, and formats them as
 * attributes. Each shape subclass turns a pair of tracked points into its geometry through
 * TrackNewObject, reports IsValid, and appends its own attributes in CreateNewElementString after
 * CreateNewElementStart. The two shapeless subclasses return null markup and refuse tracking.
 * Float values are written with invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal abstract class SvgDrawObject : ViewModel
    {
        /// <summary>
        /// Never below 1 once set through StrokeWidth, and starts at 1.
        /// </summary>
        int _strokeWidth = 1;
        Color _stroke = Colors.Black;
        SvgStrokeLinecap _linecap = SvgStrokeLinecap.butt;
        Color _fill = Colors.Black;

        /// <summary>
        /// Assigns through the properties, so a width below 1 is clamped and reported here as well.
        /// </summary>
        protected SvgDrawObject(Color stroke, int strokeWidth, Color fill)
        {
            Stroke = stroke;
            StrokeWidth = strokeWidth;
            Fill = fill;
        }

        public int StrokeWidth
        {
            get
            {
                return ClampStrokeWidth(_strokeWidth);
            }
            // Stores the clamped value and raises an invalid-value notification when the requested
            // value differed. Example: setting 0 stores 1, and because 0 differs from the new
            // StrokeWidth of 1, RaiseInvalidPropertyValue fires.
            set
            {
                var usevalue = ClampStrokeWidth(value);
                SetProperty(usevalue, ref _strokeWidth);
                if (value != StrokeWidth)
                {
                    RaiseInvalidPropertyValue(nameof(StrokeWidth));
                }
            }
        }
        int ClampStrokeWidth(int value) => Math.Max(1, value);

        /// <summary>
        /// Parity of the stored width, used by StrokeLinecapFromWidth.
        /// </summary>
        public bool IsStrokeWidthEven => (_strokeWidth % 2) == 0;
        public bool IsStrokeWidthOdd => !IsStrokeWidthEven;

        public Color Stroke
        {
            get => _stroke;
            set => SetProperty(value, ref _stroke);
        }
        public SvgStrokeLinecap StrokeLinecap
        {
            get => _linecap;
            set => SetProperty(value, ref _linecap);
        }
        public SvgStrokeLinecap StrokeLinecapFromWidth
        {
            // Odd widths map to butt caps and even widths to square caps.
            get => IsStrokeWidthOdd ? SvgStrokeLinecap.butt : SvgStrokeLinecap.square;
        }
        public Color Fill
        {
            get => _fill;
            set => SetProperty(value, ref _fill);
        }

        public abstract string Shape { get; }
        /// <summary>
        /// Opens a tag with the shape name followed by the shared attributes; subclasses close it
        /// with "/&gt;".
        /// </summary>
        public virtual string CreateNewElementStart() => "<" + Shape + " " + GetAttriburtesString();
        public abstract string CreateNewElementString();
        public abstract bool TrackNewObject(PointF point1, PointF point2);
        public abstract bool IsValid { get; }

        public string GetAttriburtesString()
        {
            // Each attribute comes from FormatAttibuteString with a leading space, so the pieces
            // join directly. Colours are written as hex, and opacities as the float alpha.
            var text = FormatAttibuteString("stroke-width", StrokeWidth) + FormatAttibuteString("stroke", Stroke);
            // Stroke opacity is written only when its alpha is above zero.
            if (Stroke.A > 0) text += FormatAttibuteString("stroke-opacity", Stroke.A);
            if (Fill.A > 0)
            {
                text += FormatAttibuteString("fill", Fill);
                text += FormatAttibuteString("fill-opacity", Fill.A);
            }
            else
            {
                // A fully transparent fill becomes fill="none" and gets no fill-opacity.
                text += FormatAttibuteString("fill", "none");
            }
            return text;
        }

        /// <summary>
        /// Returns the bounding box of two corners given in any order; for example, (5,2) and (1,6)
        /// give min (1,2) and max (5,6).
        /// </summary>
        public void SortPoints(PointF point1, PointF point2, out float minX, out float minY, out float maxX, out float maxY)
        {
            minX = Math.Min(point1.X, point2.X);
            minY = Math.Min(point1.Y, point2.Y);
            maxX = Math.Max(point1.X, point2.X);
            maxY = Math.Max(point1.Y, point2.Y); 
        }

        /// <summary>
        /// Writes the StrokeLinecap property as its enum name, such as stroke-linecap="butt".
        /// </summary>
        public string LinecapAttributeFromStrokeWidth()
        {
            return FormatAttibuteString("stroke-linecap", $"{StrokeLinecap}");
        }

        /// <summary>
        /// Every overload yields a leading space followed by key="value"; for example, key x1 with
        /// 2.5 gives a space and then x1="2.5".
        /// </summary>
        public static string FormatAttibuteString(string key, string value) => $" {key}=\"{value}\"";
        public static string FormatAttibuteString(string key, int value) => $" {key}=\"{value}\"";
        public static string FormatAttibuteString(string key, Color value) => $" {key}=\"{value.ToHex(ColorStyles.OpacityLowerWithAlpha)}\"";
        /// <summary>
        /// Float values use invariant culture formatting.
        /// </summary>
        public static string FormatAttibuteString(string key, float value) => FormattableString.Invariant($" {key}=\"{value}\"");
    }

    /// <summary>
    /// Carries no shape: no tag name, no markup, tracking always refuses, yet it always reports
    /// valid. Stroke and fill are transparent.
    /// </summary>
    internal class SvgClearDrawObjects : SvgDrawObject
    {
        public SvgClearDrawObjects() : base(Colors.Transparent, 1, Colors.Transparent) { }
        public override string Shape => null;
        public override bool IsValid => true;

        public override string CreateNewElementString() => null;
        public override bool TrackNewObject(PointF point1, PointF point2) => false;
    }

    /// <summary>
    /// Same shapeless behaviour as SvgClearDrawObjects, plus the file name given at construction.
    /// </summary>
    internal class SvgImportDrawObjects : SvgDrawObject
    {
        public SvgImportDrawObjects(string fileName) : base(Colors.Transparent, 1, Colors.Transparent)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public override string Shape => null;
        public override bool IsValid => true;

        public override string CreateNewElementString() => null;
        public override bool TrackNewObject(PointF point1, PointF point2) => false;
    }

    internal class SvgLineObject : SvgDrawObject
    {
        PointF _startPoint;
        PointF _endPoint;

        public SvgLineObject(Color stroke, int strokeWidth, Color fill) : base(stroke, strokeWidth, fill) { }
        public override string Shape => "line";

        public override string CreateNewElementString()
        {
            // Line output includes the linecap attribute, while rect and ellipse output does not.
            string newElementString = CreateNewElementStart() + LinecapAttributeFromStrokeWidth();
            newElementString += FormatAttibuteString("x1", StartPoint.X);
            newElementString += FormatAttibuteString("y1", StartPoint.Y);
            newElementString += FormatAttibuteString("x2", EndPoint.X);
            newElementString += FormatAttibuteString("y2", EndPoint.Y);
            newElementString += "/>";
            return newElementString;
        }

        /// <summary>
        /// Each call replaces both ends, so tracking redefines the whole line; the line is valid
        /// only when the ends differ.
        /// </summary>
        public override bool TrackNewObject(PointF point1, PointF point2)
        {
            StartPoint = point1;
            EndPoint = point2;
            return IsValid;
        }

        public override bool IsValid => _startPoint.Distance(_endPoint) > 0.0f;

        public PointF StartPoint { get => _startPoint; set => SetProperty(value, ref _startPoint); }
        public PointF EndPoint { get => _endPoint; set => SetProperty(value, ref _endPoint); }
    }

    internal class SvgPolylineObject : SvgDrawObject
    {
        /// <summary>
        /// Points in the order added; a point equal to the last stored one is not appended again.
        /// </summary>
        List<PointF> Points { get; } = new List<PointF>();
        public SvgPolylineObject(Color stroke, int strokeWidth, Color fill) : base(stroke, strokeWidth, fill) { }
        public override string Shape => "polyline";
        /// <summary>
        /// A single point already counts as valid.
        /// </summary>
        public override bool IsValid => Points.Count > 0;

        public override string CreateNewElementString()
        {
            string thisPoints = null;
            // Builds space-separated x,y pairs with invariant formatting; for example, (1,2) and
            // (3.5,4) give "1,2 3.5,4". With no points the string stays null and the points
            // attribute comes out empty.
            foreach (var point in Points)
            {
                if (thisPoints == null) thisPoints = FormattableString.Invariant($"{point.X},{point.Y}");
                else thisPoints += FormattableString.Invariant($" {point.X},{point.Y}");
            }
            // Hack! For some reason webview is rendering polylines as paths and setting their "d" attribute
            // rather than the "points" attribute. The "d" attribute is only for paths, not polylines and
            // unfortunately webview ignores the "points" attribute when it does this. The only way I can force
            // webview to render polylines the correct way is to give it an extra point so that webview
            // sees it as a polygon instead. I haven't tested this much, but it seems to work so far.
            if (Points.Count == 1)
            {
                // Example: a single point at (2,3) is written as "2,3 3,3".
                thisPoints += FormattableString.Invariant($" {Points[0].X+1.0f},{Points[0].Y}");
            }
            string newElementString = CreateNewElementStart() + LinecapAttributeFromStrokeWidth() + FormatAttibuteString("points", thisPoints) + "/>";
            return newElementString;
        }

        public override bool TrackNewObject(PointF point1, PointF point2)
        {
            // The first call seeds the list with point1, plus point2 if it is distinct; later
            // calls ignore point1 and append point2 only when it differs from the last stored
            // point.
            if (Points.Count < 1)
            {
                if (point1 == point2) Points.Add(point1);
                else
                {
                    Points.Add(point1);
                    Points.Add(point2);
                }
            }
            else if (Points.Last() != point2) Points.Add(point2);
            return IsValid;
        }
    }

    internal class SvgRectObject : SvgDrawObject
    {
        PointF _origin;
        float _width;
        float _height;

        public SvgRectObject(Color stroke, int strokeWidth, Color fill) : base(stroke, strokeWidth, fill) { }
        public SvgRectObject(PointF firstCorner, PointF otherCorner, Color stroke, int strokeWidth, Color fill) : base(stroke, strokeWidth, fill)
        {
            FromCorners(firstCorner, otherCorner);
        }

        public override string Shape => "rect";

        public override string CreateNewElementString()
        {
            string newElementString = CreateNewElementStart();
            newElementString += FormatAttibuteString("x", Origin.X);
            newElementString += FormatAttibuteString("y", Origin.Y);
            newElementString += FormatAttibuteString("width", Width);
            newElementString += FormatAttibuteString("height", Height);
            newElementString += "/>";
            return newElementString;
        }

        /// <summary>
        /// Each call rebuilds the rectangle from two corners given in any order.
        /// </summary>
        public override bool TrackNewObject(PointF point1, PointF point2) => FromCorners(point1, point2);

        /// <summary>
        /// Corners that share an x or a y give zero width or height, which is invalid.
        /// </summary>
        public override bool IsValid => (Width > 0 && Height > 0);

        public PointF Origin { get => _origin; set => SetProperty(value, ref _origin); }
        public float Width { get => _width; set => SetProperty(value, ref _width); }
        public float Height { get => _height; set => SetProperty(value, ref _height); }

        private bool FromCorners(PointF firstCorner, PointF otherCorner)
        {
            SortPoints(firstCorner, otherCorner, out float minX, out float minY, out float maxX, out float maxY);
            // Example: corners (5,2) and (1,6) give origin (1,2), width 4 and height 4.
            Origin = new PointF(minX, minY);
            var width = maxX - minX;
            var height = maxY - minY;
            Width = width;
            Height = height;
            return IsValid;
        }
    }

    internal class SvgEllipseObject : SvgDrawObject
    {
        PointF _center;
        float _xRadius = 0.0f;
        float _yRadius = 0.0f;

        public SvgEllipseObject(Color stroke, int strokeWidth, Color fill) : base(stroke, strokeWidth, fill) { }
        /// <summary>
        /// If the corners are too small, the center and radii stay at zero, so IsValid is false.
        /// </summary>
        public SvgEllipseObject(PointF corner, PointF otherCorner, Color stroke, int strokeWidth, Color fill) : base(stroke, strokeWidth, fill)
        {
            FromCorners(corner, otherCorner);
        }

        public override string Shape => "ellipse";

        public override string CreateNewElementString()
        {
            string newElementString = CreateNewElementStart();
            newElementString += FormatAttibuteString("cx", Center.X);
            newElementString += FormatAttibuteString("cy", Center.Y);
            newElementString += FormatAttibuteString("rx", XRadius);
            newElementString += FormatAttibuteString("ry", YRadius);
            newElementString += "/>";
            return newElementString;
        }

        public override bool TrackNewObject(PointF point1, PointF point2) => FromCorners(point1, point2);

        public override bool IsValid => XRadius > 0 && YRadius > 0;

        public bool FromCorners(PointF corner, PointF otherCorner)
        {
            SortPoints(corner, otherCorner, out float x1, out float y1, out float x2, out float y2);
            // Sizes count both end pixels, so corners (0,0) and (4,2) span 5 by 3.
            var containingWidth = x2 - x1 + 1.0f;
            var containingHeight = y2 - y1 + 1.0f;

            // don't add too-small circles. 4x resolution of rectangle ints.
            if ((containingWidth < 3.0f) || (containingHeight < 3.0f))
                return false;

            // A rejected box returns before this point and leaves the previous center and radii
            // unchanged. Example: the 5 by 3 box from (0,0) gives center (2.5,1.5), rx 2.5 and ry
            // 1.5.
            Center = new PointF(x1 + containingWidth / 2.0f, y1 + containingHeight / 2.0f);
            XRadius = containingWidth / 2.0f;
            YRadius = containingHeight / 2.0f;
            return IsValid;
        }

        public PointF Center { get => _center; set => SetProperty(value, ref _center); }
        public float XRadius { get => _xRadius; set => SetProperty(value, ref _xRadius); }
        public float YRadius { get => _yRadius; set => SetProperty(value, ref _yRadius); }
    }
}
