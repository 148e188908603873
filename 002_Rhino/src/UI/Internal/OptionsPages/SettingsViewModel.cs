/*
 * Exposes toolbar and tab settings as bindable properties for an options page. Most properties
 * read and write straight through to the shared ToolbarSettings.Instance, so every view model sees
 * the same values, while SideBarIsVisible works per document through the document's runtime serial
 * number. Each setter except CascadeAsMenu stores the value first and then calls
 * RaisePropertyChanged, which notifies listeners and then refreshes toolbar icons.
 */
using System.ComponentModel;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.OptionsPages
{
  class SettingsViewModel : INotifyPropertyChanged
  {
    public Rhino.RhinoDoc Document { get; }

    /// <summary>
    /// The document is needed only by SideBarIsVisible, which uses its runtime serial number to
    /// find that document's sidebar.
    /// </summary>
    public SettingsViewModel(Rhino.RhinoDoc doc) => Document = doc;

    public int ButtonSize
    {
      get => ToolbarSettings.Instance.Buttons.ButtonSize;
      set
      {
        ToolbarSettings.Instance.Buttons.ButtonSize = value;
        RaisePropertyChanged(nameof(ButtonSize));
      }
    }
    public int TabIconSize
    {
      get => ToolbarSettings.Instance.Tabs.TabIconSize;
      set
      {
        ToolbarSettings.Instance.Tabs.TabIconSize = value;
        RaisePropertyChanged(nameof(TabIconSize));
      }
    }
    public int CascadeDelay
    {
      get => ToolbarSettings.Instance.Buttons.CascadeDelay;
      set
      {
        ToolbarSettings.Instance.Buttons.CascadeDelay = value;
        RaisePropertyChanged(nameof(CascadeDelay));
      }
    }
    public int MaxMruItems
    {
      get => ToolbarSettings.Instance.Buttons.MaxMruItems;
      set
      {
        ToolbarSettings.Instance.Buttons.MaxMruItems = value;
        RaisePropertyChanged(nameof(MaxMruItems));
      }
    }
    public TabDisplayStyle HorizontalDisplayStyle
    {
      get => ToolbarSettings.Instance.Tabs.DockedTopBottomTabStyle;
      set
      {
        ToolbarSettings.Instance.Tabs.DockedTopBottomTabStyle = value;
        RaisePropertyChanged(nameof(HorizontalDisplayStyle));
      }
    }
    public TabDisplayStyle VerticalDisplayStyle
    {
      get => ToolbarSettings.Instance.Tabs.DockedSideTabStyle;
      set
      {
        ToolbarSettings.Instance.Tabs.DockedSideTabStyle = value;
        RaisePropertyChanged(nameof(VerticalDisplayStyle));
      }
    }
    public TabDisplayStyle FloatingDisplayStyle
    {
      get => ToolbarSettings.Instance.Tabs.FloatingTabStyle;
      set
      {
        ToolbarSettings.Instance.Tabs.FloatingTabStyle = value;
        RaisePropertyChanged(nameof(FloatingDisplayStyle));
      }
    }

    /// <summary>
    /// Reads the live dock bar state, not a stored setting, so it reflects the sidebar as it is
    /// shown at the moment.
    /// </summary>
    public bool SideBarIsVisible
    {
      get => TabPanelDockBars.IsVisible(Document.RuntimeSerialNumber, PanelIds.Sidebar);
      set
      {
        // Shows or hides the sidebar only when the requested state differs from the current one;
        // the change notification is raised either way.
        if (TabPanelDockBars.IsVisible(Document.RuntimeSerialNumber, PanelIds.Sidebar) != value)
          TabPanelCollection.ShowSideBar(Document.RuntimeSerialNumber, value);
        RaisePropertyChanged(nameof(SideBarIsVisible));
      }
    }
    public bool LockDockedWindows
    {
      get => ToolbarSettings.Instance.Tabs.LockLayout;
      set
      {
        ToolbarSettings.Instance.Tabs.LockLayout = value;
        RaisePropertyChanged(nameof(LockDockedWindows));
      }
    }
    public bool HideSingleToolBarTab
    {
      get => ToolbarSettings.Instance.Tabs.HideSingleTabWhenDocked;
      set
      {
        ToolbarSettings.Instance.Tabs.HideSingleTabWhenDocked = value;
        RaisePropertyChanged(nameof(HideSingleToolBarTab));
      }
    }
    /// <summary>
    /// Maps the two-valued CascadeStyle onto a check box: true means AsMenu, and false stores
    /// AsPanel.
    /// </summary>
    public bool CascadeAsMenu
    {
      get => ToolbarSettings.Instance.Buttons.Cascade == CascadeStyle.AsMenu;
      set => ToolbarSettings.Instance.Buttons.Cascade = value ? CascadeStyle.AsMenu : CascadeStyle.AsPanel;
    }

    /// <summary>
    /// Notifies listeners about one property and then refreshes icons so size and style changes
    /// appear on screen; a null or empty name does neither.
    /// </summary>
    public void RaisePropertyChanged(string name)
    {
      if (string.IsNullOrEmpty(name)) return;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
      OldCodeExtensions.RefreshIcons();
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
