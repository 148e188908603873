/*
 * Polyline or polygon element: shared SVG styling fields plus an ordered point list. The element
 * name switches to polygon when the first and last points match, so a shape is closed by repeating
 * its start point. Equality and hashing hand the styling to ISvgHelpers and add the points on top.
 */
using svglib.Attributes;
using svglib.Helpers;
using SvgLib.Attributes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SvgLib.Shapes;
internal struct SPolyline : ISvgElement, IEquatable<SPolyline>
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

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<SPoint> _Points;

  #endregion
  #region properties

  /// <summary>
  /// Derived on each read from IsClosed, so editing Points can change the emitted tag.
  /// </summary>
  public string Name => IsClosed ? "polygon" : "polyline";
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

  public List<SPoint> Points { readonly get => _Points; internal set => _Points = value; }

  public readonly bool IsClosed
  {
    get
    {
      // A null, empty or single-point list is never closed; one point would otherwise compare with
      // itself and report a polygon.
      if (Points is null || Points.Count <= 1)
        return false;

      SPoint first = Points.First();
      SPoint last = Points.Last();

      // Uses the SPoint overload with a second argument of 1 rather than plain equality.
      return first.Equals(last, 1);
    }
  }

  #endregion
  #region constructors

  /// <summary>
  /// Defaults: no fill, black stroke in light mode and white in dark, square caps, miter joins,
  /// width 1, empty lists and a fresh Guid.
  /// </summary>
  public SPolyline()
  {
    _Fill = ColorFill.None;
    _FillDark = ColorFill.None;
    _Stroke = new ColorFill(Eto.Drawing.Colors.Black);
    _StrokeDark = new ColorFill(Eto.Drawing.Colors.White);
    _StrokeLineCap = StrokeLineCap.Square;
    _StrokeLineJoin = StrokeLineJoin.Miter;
    _StrokeWidth = 1.0;
    _UnknownAttributes = [];
    _Transforms = [];
    _Points = [];
    Id = Guid.NewGuid();
  }

  internal SPolyline(params SPoint[] points) : this()
  {
    // The parameterless constructor runs first, then the array is copied into a new list, so later
    // changes to the caller's array do not reach Points.
    Points = points.ToList();
  }
  #endregion
  #region methods

  public bool Equals(SPolyline other)
  {
    if (!ISvgHelpers.Equals(this, other))
      return false;

    if (!PointArrayHelper.Equals(Points, other.Points))
      return false;

    return true;
  }

  public override bool Equals(object? obj)
      => obj is SPolyline polyline && Equals(polyline);

  public override int GetHashCode()
  {
    // Folds every point hash into a seed of 17 in order, so the same points in another order
    // usually hash differently.
    int hash = Points.Aggregate(17, (acc, p) => HashCode.Combine(acc, p.GetHashCode()));

    return (ISvgHelpers.GetHashCode(this), hash).GetHashCode(); //base hash + points
  }
  #endregion
}
