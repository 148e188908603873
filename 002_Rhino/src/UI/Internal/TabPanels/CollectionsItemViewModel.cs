/*
 * Pairs a display text with the tab panel collection found for a runtime id, so that list controls
 * can show the text. If no collection is found, the lookup result is only logged and Collection
 * stays null.
 */
using Eto.Drawing;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels;

class CollectionsItemViewModel : ViewModel
{
  public CollectionsItemViewModel(string text, uint runtimeId)
  {
    Text = text;
    Collection = TabPanelCollections.FromRuntimeId(runtimeId);
    if (Collection is null)
      Log.Debug($"No ToolTabCollection found for runtimeId {runtimeId}");
  }

  public override string ToString() => Text;

  public string Text { get; }
  public TabPanelCollection Collection { get; }
}
