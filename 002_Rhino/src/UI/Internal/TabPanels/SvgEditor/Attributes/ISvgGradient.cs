/*
 * A gradient usable as a fill, with its transform, units and stops kept in a list.
 */
using System.Collections.Generic;
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;


interface ISvgGradient : ISvgObject, ISFill
{
  SvgMatrix Transforms { get; set; }

  void AddStop(SvgStop stop);
  List<SvgStop> GetStops();

  SvgGradientUnits Units { get; set; }
}
