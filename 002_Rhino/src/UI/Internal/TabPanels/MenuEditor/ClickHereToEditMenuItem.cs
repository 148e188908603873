/*
 * Builds the menu editor's placeholder entry: it is flagged as the add-item slot and shows
 * localized "Click here to add" text with a 16×16 add icon.
 */
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  class ClickHereToEditMenuItem : EditMenuItem
  {
    public ClickHereToEditMenuItem(EditMenuItem parent, MenuEditorViewModel owner) : base(parent, owner)
    {
      IsClickHereToAddItem = true;
      _text = Localization.LocalizeString("Click here to add", this, 2668);
      Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.AddSvg, new Eto.Drawing.Size(16, 16));
    }
  }
}
