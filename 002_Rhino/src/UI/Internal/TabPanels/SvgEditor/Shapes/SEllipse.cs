using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

/// <summary>
/// SVG Ellipse Element
/// </summary>
internal struct SEllipse : ISvgElement, System.IEquatable<SEllipse>
{
  public string Name => "ellipse";
  public int UniqueId { get; set; } = -1;
  public string Id { get; set; } = string.Empty;
  public ISFill Fill { get; set; } = SvgDefaults.Fill;
  public ISFill FillDark { get; set; } = SvgDefaults.FillDark;
  public ISFill Stroke { get; set; } = SvgDefaults.Stroke;
  public ISFill StrokeDark { get; set; } = SvgDefaults.StrokeDark;
  public StrokeLineCap StrokeLineCap { get; set; } = SvgDefaults.StrokeLineCap;
  public StrokeLineJoin StrokeLineJoin { get; set; } = SvgDefaults.StrokeLineJoin;
  public NumericValue StrokeWidth { get; set; } = SvgDefaults.StrokeWidth;
  public List<UnknownAttribute> UnknownAttributes { get; set; } = new();
  public List<ISvgTransform> Transforms { get; set; } = new();

#region Shape Attributes
  /// <summary>
  /// The x-axis radius of the ellipse
  /// </summary>
  internal double RX { get; set; } = 0;

  /// <summary>
  /// The y-axis radius of the ellipse
  /// </summary>
  internal double RY { get; set; } = 0;

  /// <summary>
  /// The x-axis coordinate of the center of the ellipse.
  /// </summary>
  internal double CX { get; set; } = 0;

  /// <summary>
  /// The y-axis coordinate of the center of the ellipse.
  /// </summary>
  internal double CY { get; set; } = 0;
#endregion

  // ctors for internal use
  internal SEllipse(
    double cx = 0,
    double cy = 0,
    double rx = 0,
    double ry = 0)
  {
    // Every constructed ellipse draws a fresh id, including one made with the parameterless
    // constructor, which chains here.
    UniqueId = SvgElementIds.NewId();
    CX = cx;
    CY = cy;
    RX = rx;
    RY = ry;
  }

  public SEllipse() : this(0, 0, 0, 0)
  {
  }

  public override string ToString()
  {
    // Doubles use the current culture, so centre (1, 2) with radii 3 and 4 gives "Ellipse p:1x2
    // r:3x4".
    return $"Ellipse p:{CX}x{CY} r:{RX}x{RY}";
  }

  public bool Equals(SEllipse other)
  {
    if (!ISvgHelpers.Equals(this, other))
      return false;

    // double.Equals is an exact match with no tolerance, and unlike == it treats NaN as equal to
    // NaN, so an ellipse with a NaN radius still equals itself.
    if (!this.RX.Equals(other.RX))
      return false;

    if (!this.RY.Equals(other.RY))
      return false;

    if (!this.CX.Equals(other.CX))
      return false;

    if (!this.CY.Equals(other.CY))
      return false;

    return true;
  }

  public override bool Equals(object? obj)
  {
    if (obj is SEllipse obj2)
      return Equals(obj2);

    return false;
  }

  public override int GetHashCode()
  {
    // The shared attributes and all four geometry values go into the hash, so ellipses that
    // compare equal also hash equal.
    return ISvgHelpers.GetHashCode(this, this.CX, this.CY, this.RX, this.RY);
  }
}
