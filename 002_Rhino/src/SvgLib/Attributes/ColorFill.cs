/*
 * Solid color fill: a record struct around one Eto color, so two fills compare equal when their
 * colors match.
 */
using svglib.Attributes;
using Eto.Drawing;
using System.Diagnostics;

namespace SvgLib.Attributes;
internal record struct ColorFill : ISFill
{
  #region members

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Color _Color;
  #endregion
  #region properties

  public Color Color { readonly get => _Color; set => _Color = value; }

  /// <summary>
  /// Each read builds a new value rather than returning a cached one.
  /// </summary>
  internal static ColorFill None => new(Colors.Transparent);
  internal static ColorFill CurrentColor => new(Colors.Black);
  #endregion
  #region constructors

  public ColorFill(Color Color)
      => _Color = Color;

  #endregion
}
