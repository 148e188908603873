/*
 * A circle element stored as a value type, holding a centre, a radius, shared style attributes and
 * ids. The constructor takes its styles from SvgDefaults and a fresh unique id. Equality checks
 * the shared attributes through ISvgHelpers, then the radius and centre.
 */
using System;
using System.Collections.Generic;

using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes
{
  internal struct SCircle : ISvgElement, IEquatable<SCircle>
  {
    public string Name => "circle";
    /// <summary>
    /// The getters are readonly so the readonly members below can read properties without copying
    /// the struct.
    /// </summary>
    public int UniqueId { readonly get; set; }
    public string Id { readonly get; set; }
    public ISFill Fill { readonly get; set; }
    public ISFill FillDark { readonly get; set; }
    public ISFill Stroke { readonly get; set; }
    public ISFill StrokeDark { readonly get; set; }
    public StrokeLineCap StrokeLineCap { readonly get; set; }
    public StrokeLineJoin StrokeLineJoin { readonly get; set; }
    public NumericValue StrokeWidth { readonly get; set; }
    /// <summary>
    /// Copies of the struct share these list instances, so a change to a list through one copy
    /// shows in every copy.
    /// </summary>
    public List<UnknownAttribute> UnknownAttributes { readonly get; set; }
    public List<ISvgTransform> Transforms { readonly get; set; }
    internal double Radius { readonly get; set; }
    internal double CX { readonly get; set; }
    internal double CY { readonly get; set; }
    /// <summary>
    /// Changing a copy of the struct, such as an item taken from a list, leaves the original
    /// unchanged.
    /// </summary>
    internal SCircle(double radius, double cx = 0, double cy = 0)
    {
      Id = string.Empty;
      Fill = SvgDefaults.Fill;
      FillDark = SvgDefaults.FillDark;
      Stroke = SvgDefaults.Stroke;
      StrokeDark = SvgDefaults.StrokeDark;
      StrokeLineCap = SvgDefaults.StrokeLineCap;
      StrokeLineJoin = SvgDefaults.StrokeLineJoin;
      StrokeWidth = SvgDefaults.StrokeWidth;
      UnknownAttributes = [];
      Transforms = [];
      CX = 0;
      CY = 0;
      UniqueId = SvgElementIds.NewId();
      Radius = radius;
      CX = cx;
      CY = cy;
    }

    /// <summary>
    /// Chaining to the main constructor means new SCircle() gets default styles and a fresh id
    /// instead of zeroed fields.
    /// </summary>
    public SCircle() : this(0, 0, 0)
    {
    }

    public readonly bool Equals(SCircle other)
    {
      if (!ISvgHelpers.Equals(this, other))
        return false;

      if (!Radius.Equals(other.Radius))
        return false;

      if (!CX.Equals(other.CX))
        return false;

      if (!CY.Equals(other.CY))
        return false;

      return true;
    }

    public override readonly bool Equals(object obj)
    {
      return obj is SCircle e && Equals(e);
    }

    public override readonly int GetHashCode()
    {
      return ISvgHelpers.GetHashCode(this, CX, CY);
    }

    public override readonly string ToString()
    {
      return $"Circle p:{CX}x{CY} r:{Radius}";
    }
  }
}
