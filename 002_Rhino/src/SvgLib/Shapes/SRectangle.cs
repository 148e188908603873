/*
 * Rectangle element: shared SVG styling fields plus position, size and corner radii. One
 * constructor sets every field, and the parameterless one chains to it with zero size at the
 * origin, so each instance gets a fresh Guid. Equality and hashing take the styling part from
 * ISvgHelpers and add the six geometry values.
 */
using svglib.Attributes;
using svglib.Helpers;
using SvgLib.Attributes;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SvgLib.Shapes;
internal struct SRectangle : ISvgElement, IEquatable<SRectangle>
{
  #region members

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Guid _Id;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ISFill _Fill;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ISFill _FillDark;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ISFill _Stroke;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ISFill _StrokeDark;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private StrokeLineCap _StrokeLineCap;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private StrokeLineJoin _StrokeLineJoin;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private double _StrokeWidth;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<UnknownAttribute> _UnknownAttributes;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<ISvgTransform> _Transforms;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private double _Width;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private double _Height;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private double _RX;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private double _RY;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private double _X;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private double _Y;
  #endregion
  #region properties

  public string Name => "rect";
  public Guid Id { readonly get => _Id; set => _Id = value; }
  public ISFill Fill { readonly get => _Fill; set => _Fill = value; }
  public ISFill FillDark { readonly get => _FillDark; set => _FillDark = value; }
  public ISFill Stroke { readonly get => _Stroke; set => _Stroke = value; }
  public ISFill StrokeDark { readonly get => _StrokeDark; set => _StrokeDark = value; }
  public StrokeLineCap StrokeLineCap { readonly get => _StrokeLineCap; set => _StrokeLineCap = value; }
  public StrokeLineJoin StrokeLineJoin { readonly get => _StrokeLineJoin; set => _StrokeLineJoin = value; }
  public double StrokeWidth { readonly get => _StrokeWidth; set => _StrokeWidth = value; }
  public List<UnknownAttribute> UnknownAttributes { readonly get => _UnknownAttributes; set => _UnknownAttributes = value; }
  public List<ISvgTransform> Transforms { readonly get => _Transforms; set => _Transforms = value; }

  internal double Width { readonly get => _Width; set => _Width = value; }
  internal double Height { readonly get => _Height; set => _Height = value; }
  internal double RX { readonly get => _RX; set => _RX = value; }
  internal double RY { readonly get => _RY; set => _RY = value; }
  internal double X { readonly get => _X; set => _X = value; }
  internal double Y { readonly get => _Y; set => _Y = value; }
  #endregion
  #region constructors

  /// <summary>
  /// Defaults match the polyline except for butt line caps; radii start at zero, so the rectangle
  /// has sharp corners until RX or RY is set.
  /// </summary>
  internal SRectangle(double width, double height, double x = 0, double y = 0)
  {
    _Fill = ColorFill.None;
    _FillDark = ColorFill.None;
    _Stroke = new ColorFill(Eto.Drawing.Colors.Black);
    _StrokeDark = new ColorFill(Eto.Drawing.Colors.White);
    _StrokeLineCap = StrokeLineCap.Butt;
    _StrokeLineJoin = StrokeLineJoin.Miter;
    _StrokeWidth = 1.0;
    _UnknownAttributes = new List<UnknownAttribute>();
    _Transforms = new List<ISvgTransform>();
    // Every field is assigned before the Id setter runs, since under older C# rules a struct
    // constructor may call its own members only after all fields are definitely assigned.
    _RX = 0;
    _RY = 0;
    // X and Y are zeroed here and then overwritten from the arguments below.
    _X = 0;
    _Y = 0;

    Id = Guid.NewGuid();

    Width = width;
    Height = height;
    X = x;
    Y = y;
  }

  /// <summary>
  /// Zero width and height at the origin; a new Guid is still generated.
  /// </summary>
  public SRectangle() : this(0, 0, 0, 0) { }
  #endregion
  #region methods

  public bool Equals(SRectangle other)
  {
    // Shared styling is compared first, and a mismatch returns before any geometry is checked.
    if (!ISvgHelpers.Equals(this, other))
      return false;

    // Exact double comparison: 10.0 and 10.0000001 differ, while NaN equals NaN under
    // double.Equals.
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

  public override bool Equals(object? obj)
      => obj is SRectangle rectangle && Equals(rectangle);

  public override int GetHashCode()
      => ISvgHelpers.GetHashCode(this, Width, Height, RX, RY, X, Y);
  #endregion
}
