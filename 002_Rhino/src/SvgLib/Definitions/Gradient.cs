/*
 * Base gradient: an ordered, initially empty list of stops, each an offset, color and opacity that
 * defaults to fully opaque 1.0.
 */
using Eto.Drawing;
using System.Collections.Generic;
using System.Diagnostics;

namespace SvgLib.Definitions;
internal record Gradient
{
  internal record struct Stop(double Offset, Color StopColor, double Opacity = 1.0);
  #region members
  [DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<Stop> _Stops = [];
  #endregion
  #region properties

  internal List<Stop> Stops { get => _Stops; set => _Stops = value; }

  #endregion
}
