using System.Collections.Generic;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The forced text position settings that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface ForceTextPositionsViewModel
  {
    IEnumerable<string> ForceTextPositions { get; }
    bool IsForceTextPositionOverridden { get; }
  }
}
