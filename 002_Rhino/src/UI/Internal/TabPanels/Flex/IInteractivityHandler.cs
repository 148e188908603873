/*
 * Receives mouse, key and drag events from a FlexiContainer, each overload tagged with a name
 * string.
 */
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Flex;

interface IInteractivityHandler
{
  void Update(FlexiContainer sender, MouseEventArgs args, string name);
  void Update(FlexiContainer sender, KeyEventArgs args, string name);
  void Update(FlexiContainer sender, DragEventArgs args, string name);
}
