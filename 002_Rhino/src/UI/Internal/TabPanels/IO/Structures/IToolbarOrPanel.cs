using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

/// <summary>
/// Also provides alternate naming from <see cref="IGuid.Id"/>
/// </summary>
interface IToolbarOrPanel : IPluginDerivedNode
{
  /// <summary>
  /// Falls back to a child's icon when the node has none of its own.
  /// </summary>
  Icon GetIconOrChildIcon(int size, bool darkMode);
}
