/*
 * Holds gradient data as a list of color stops, each with an offset, a color and an opacity that
 * defaults to 1.
 */
using System.Collections.Generic;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Definitions
{
  record Gradient
  {
    internal record struct Stop(double Offset, Color StopColor, double Opacity = 1);

    internal List<Stop> Stops { get; set; } = new List<Stop>();
  }

  record LinearGradient : Gradient
  {

  }
}
