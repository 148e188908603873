using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

/// <summary>
/// ISFillHelper is a helper class for the ISFill class
/// </summary>
internal class ISFillHelper
{
  /// <summary>
  /// Adds a stop to the gradient. Inserts it in the list by offset.
  /// </summary>
  /// <returns>The stops ordered by offset</returns>
  public static System.Collections.Generic.List<SvgStop> AddStop(System.Collections.Generic.List<SvgStop> stops, SvgStop newStop)
  {
    // A null list yields a new empty list, and newStop is dropped.
    if (stops == null) return new System.Collections.Generic.List<SvgStop>();
    // Offsets outside 0..1 are ignored and the same list is returned.
    if (newStop.Offset < 0) return stops;
    if (newStop.Offset > 1) return stops;

    // Keyed by offset so a stop at an existing offset replaces the old one. Adding 0.25 to stops
    // at 0, 0.5, 1 gives 0, 0.25, 0.5, 1.
    var s = stops.ToDictionary(s => s.Offset.Value, s => s);

    // stops should never have the same offset
    // but if they do, the new stop is updated
    if (s.ContainsKey(newStop.Offset.Value)) s.Remove(newStop.Offset.Value);
    s.Add(newStop.Offset.Value, newStop);

    // Returns a new list; the input list is not modified.
    return s.Values.OrderBy(s => s.Offset.Value).ToList();
  }
}
