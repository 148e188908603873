/*
 * A defs container that carries only its name, an id string and a unique id.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes
{
  /// <summary>
  /// https://www.w3.org/TR/SVG11/struct.html#DefsElement
  /// </summary>

  internal struct SDefs : ISvgObject, IEquatable<SDefs>, ISvgNestable
  {
    public string Name => "defs";
    public int UniqueId { readonly get; set; }
    public string Id { readonly get; set; }

    /// <summary>
    /// Each new instance draws a fresh unique id from SvgElementIds.
    /// </summary>
    public SDefs()
    {
      Id = string.Empty;
      UniqueId = SvgElementIds.NewId();
    }

    public readonly bool Equals(SDefs other)
    {
      // Equality and the hash both rest on UniqueId alone.
      return UniqueId == other.UniqueId;
    }

    public override readonly bool Equals(object obj)
    {
      return obj is SDefs e && Equals(e);
    }

    public override readonly int GetHashCode()
    {
      return UniqueId;
    }

    public override readonly string ToString()
    {
      return "Defs";
    }
  }
}
