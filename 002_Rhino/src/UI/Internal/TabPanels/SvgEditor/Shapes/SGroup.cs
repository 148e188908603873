/*
 * Represents an SVG group element that has the shared fill, stroke, line-style, transform and
 * unknown-attribute properties but no geometry of its own, and it also implements ISvgNestable.
 * Construction assigns a fresh UniqueId, and equality and hashing rest wholly on the
 * shared-attribute helpers in ISvgHelpers.
 */
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

/// <summary>
/// SVG group element
/// </summary>
internal struct SGroup : ISvgElement, ISvgNestable, System.IEquatable<SGroup>
{
  public string Name => "g";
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

  /// <summary>
  /// The parameterless constructor replaces the -1 initializer with a newly issued id from
  /// SvgElementIds.
  /// </summary>
  public SGroup()
  {
    UniqueId = SvgElementIds.NewId();
  }
  /// <summary>
  /// A group has no fields of its own to compare, so the ISvgHelpers comparison alone decides the
  /// result.
  /// </summary>
  public readonly bool Equals(SGroup other)
  {
    if (!ISvgHelpers.Equals(this, other))
      return false;

    return true;
  }

  public override bool Equals(object? obj)
  {
    if (obj is SGroup obj2)
      return Equals(obj2);

    return false;
  }

  public override int GetHashCode()
  {
    var obj = ISvgHelpers.GetHashCode(this);
    return obj.GetHashCode();
  }

  public override string ToString() => "Group";
}
