/*
 * Exposes the icon of the selected toolbar node, either an item or a toolbar, to IconGroup.
 * Setting Current or Icon raises an "Icon" change, which IconGroup handles by refreshing its
 * buttons. Mode is derived from the icon: Separate only when the dark variant is a custom SvgIcon.
 */
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  internal class IconGroupViewModel : SimpleViewModel
  {
    public IToolbarNode PrivateCurrent { get; set; }

    public IToolbarNode Current
    {
      get => PrivateCurrent;
      set
      {
        PrivateCurrent = value;
        RaisePropertyChanged("Icon"); // Not the property name on purpose, because we want extended stuff too
      }
    }

    public ToolbarIcon Icon
    {
      get =>
        Current switch
        {
          ToolbarItem toolbarItem => toolbarItem.Icon,
          NewToolBar newToolBar => newToolBar.Icon,
          _ => null
        };
      set
      {
        // A null value is ignored and raises no change.
        if (value == null)
          return;
        // For any other node kind nothing is stored, but "Icon" is still raised.
        switch (Current)
        {
          case ToolbarItem toolbarItem:
            toolbarItem.Icon = value;
            break;
          case NewToolBar newToolBar:
            newToolBar.Icon = value;
            break;
        }

        RaisePropertyChanged("Icon");
      }
    }

    public IconEditMode Mode => Icon?.Dark is SvgIcon ? IconEditMode.Separate : IconEditMode.Unified;

    public enum IconEditMode
    {
      Unified,
      Separate
    }
  }
}
