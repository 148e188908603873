/*
 * Fill that points to a gradient by string Id instead of holding a color.
 */
using svglib.Attributes;
using System.Diagnostics;

namespace SvgLib.Attributes;
internal record GradientFill : ISFill
{
  #region members

  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string _Id;
  #endregion
  #region properties

  internal string Id { get => _Id; set => _Id = value; }
  #endregion
}
