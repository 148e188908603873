/*
 * Models an SVG line as two endpoints plus the shared styling attributes. Value equality and
 * hashing combine the ISvgHelpers attribute checks with the four coordinates.
 */
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

/// <summary>
/// SVG Line Element
/// </summary>
internal struct SLine : ISvgElement, System.IEquatable<SLine>
{
  public string Name => "line";
  public int UniqueId { get; set; } = -1;
  public string Id { get; set; } = string.Empty;
  /// <summary>
  /// Unlike the ellipse and the group, a line defaults to NoFill in both themes, because an SVG
  /// line has no interior to fill.
  /// </summary>
  public ISFill Fill { get; set; } = new NoFill();
  public ISFill FillDark { get; set; } = new NoFill();
  public ISFill Stroke { get; set; } = SvgDefaults.Stroke;
  public ISFill StrokeDark { get; set; } = SvgDefaults.StrokeDark;
  public StrokeLineCap StrokeLineCap { get; set; } = SvgDefaults.StrokeLineCap;
  public StrokeLineJoin StrokeLineJoin { get; set; } = SvgDefaults.StrokeLineJoin;
  public NumericValue StrokeWidth { get; set; } = SvgDefaults.StrokeWidth;
  public List<UnknownAttribute> UnknownAttributes { get; set; } = new();
  public List<ISvgTransform> Transforms { get; set; } = new();

#region Shape Attributes
  /// <summary>
  /// The x1 start coordinate
  /// </summary>
  internal double X1 { get; set; } = 0;

  /// <summary>
  /// The y1 start coordinate
  /// </summary>
  internal double Y1 { get; set; } = 0;

  /// <summary>
  /// The x2 end coordinate
  /// </summary>
  internal double X2 { get; set; } = 0;

  /// <summary>
  /// The y2 end coordinate
  /// </summary>
  internal double Y2 { get; set; } = 0;
#endregion

  // ctors for internal use
  internal SLine(
    double x1,
    double y1,
    double x2,
    double y2)
  {
    // Each constructed line gets a new id, including through the parameterless constructor below.
    // default(SLine) runs no constructor, so neither this id nor the property initializers apply
    // to it.
    UniqueId = SvgElementIds.NewId();
    X1 = x1;
    Y1 = y1;
    X2 = x2;
    Y2 = y2;
  }

  public SLine() : this(0, 0, 0, 0)
  {
  }

  public readonly bool Equals(SLine other)
  {
    if (!ISvgHelpers.Equals(this, other))
      return false;

    // Endpoint order matters: a line from 0,0 to 1,1 is not equal to one from 1,1 to 0,0.
    if (!this.X1.Equals(other.X1))
      return false;

    if (!this.Y1.Equals(other.Y1))
      return false;

    if (!this.X2.Equals(other.X2))
      return false;

    if (!this.Y2.Equals(other.Y2))
      return false;

    return true;
  }

  public override bool Equals(object? obj)
  {
    if (obj is SLine obj2)
      return Equals(obj2);

    return false;
  }

  /// <summary>
  /// Both operators go through Equals, so they follow the same attribute-then-coordinate
  /// comparison.
  /// </summary>
  public static bool operator ==(SLine left, SLine right) => left.Equals(right);
  public static bool operator !=(SLine left, SLine right) => !(left == right);

  public override int GetHashCode()
  {
    // Hashes the same four coordinates that Equals compares, so equal lines give equal hashes.
    return ISvgHelpers.GetHashCode(this, this.X1, this.Y1, this.X2, this.Y2);
  }

  public override string ToString()
  {
    // For SLine(1, 2, 3, 4) this gives "Line s:1x2 e:3x4".
    return $"Line s:{X1}x{Y1} e:{X2}x{Y2}";
  }
}
