/*
 * Backs the options page and the command-line script for tab container settings. Each property
 * reads and writes TabPanelSettings, or the sidebar's dock bar state, directly, so an edit takes
 * effect at once and raises PropertyChanged only when the stored value actually changes. The
 * fields capture those settings when the view model is created, and OnCancel writes them back to
 * undo live edits. RunScript offers the same settings as command options and routes each chosen
 * option through the matching property setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Internal.TabPanels;
using static Rhino.UI.Internal.TabPanels.Drawing;

namespace Rhino.UI.Internal.OptionsPages
{
  class ContainersViewModel : ViewModel
  {
    /// <summary>
    /// Values captured when the view model is created; OnCancel restores them.
    /// </summary>
    private TabControlDisplayStyle _horizontalDisplayStyle = TabPanelSettings.HorizontalDisplayStyle;
    private TabControlDisplayStyle _verticalDisplayStyle = TabPanelSettings.VerticalDisplayStyle;
    private TabControlDisplayStyle _floatingDisplayStyle = TabPanelSettings.FloatingDisplayStyle;
    private bool? _hideSingleToolBarTab = TabPanelSettings.HideSingleToolBarTab;
    private int _tabIconSize = TabPanelSettings.TabIconSize;
    private int _cascadeDelay = TabPanelSettings.CascadeDelay;
    /// <summary>
    /// The constructor overwrites this with the sidebar's actual visibility for the document.
    /// </summary>
    private bool? _sideBarIsVisible = true;
    private bool? _lockDockedWindows = TabPanelSettings.LockDockedWindows;

    public ContainersViewModel(RhinoDoc doc)
    {
      Document = doc;
      // A null document maps to serial number 0, the same fallback DocumentRuntimeSerialNumber
      // uses.
      _sideBarIsVisible = TabPanelDockBars.IsVisible(doc?.RuntimeSerialNumber ?? 0, PanelIds.Sidebar);
    }
    public RhinoDoc Document { get; }
    public uint DocumentRuntimeSerialNumber => Document?.RuntimeSerialNumber ?? 0;

    public bool OnApply()
    {
      // Every setter already writes through to the settings, so there is nothing left to commit
      // here.
      return true;
    }
    public void OnCancel()
    {
      // Null captured booleans are restored as false through GetValueOrDefault.
      TabPanelSettings.HorizontalDisplayStyle = _horizontalDisplayStyle;
      TabPanelSettings.VerticalDisplayStyle = _verticalDisplayStyle;
      TabPanelSettings.FloatingDisplayStyle = _floatingDisplayStyle;
      TabPanelSettings.TabIconSize = _tabIconSize;
      TabPanelSettings.HideSingleToolBarTab = _hideSingleToolBarTab.GetValueOrDefault();
      TabPanelSettings.CascadeDelay = _cascadeDelay;
      TabPanelSettings.LockDockedWindows = _lockDockedWindows.GetValueOrDefault();
      TabPanelCollection.ShowSideBar(DocumentRuntimeSerialNumber, _sideBarIsVisible.GetValueOrDefault());
    }
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // Enter ends the prompt with Nothing, and typed strings are rejected, so only option clicks
      // keep the loop going.
      GetOption go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose toolbar option", 2933));
      go.AcceptNothing(true);
      go.AcceptString(false);

      List<LocalizeStringPair> values = new List<LocalizeStringPair>(3);
      values.Add(Localization.LocalizeCommandOptionValue("ImageOnly", 2941));
      values.Add(Localization.LocalizeCommandOptionValue("TextOnly", 2942));
      values.Add(Localization.LocalizeCommandOptionValue("BothImageAndText", 2943));

      // The current enum value is cast to the starting list index, and a chosen index is cast back
      // to the enum, so the three entries above must stay in TabControlDisplayStyle's numeric
      // order.
      int floatingListOptionIndex = go.AddOptionList(Localization.LocalizeCommandOptionName("Floating", 2935), values, (int)FloatingDisplayStyle);
      int topBottomListOptionIndex = go.AddOptionList(Localization.LocalizeCommandOptionName("DockedTopBottom", 2936), values, (int)HorizontalDisplayStyle);
      int sideListOptionIndex = go.AddOptionList(Localization.LocalizeCommandOptionName("DockedSide", 2937), values, (int)VerticalDisplayStyle);
      // The command line limits the tab image size to 16 through 64.
      OptionInteger iconWidth = new OptionInteger(TabIconSize, 16, 64);
      int tabImageSizeOptionIndex = go.AddOptionInteger(Localization.LocalizeCommandOptionName("TabImageSize", 2938), ref iconWidth, Localization.LocalizeString("Enter tab image size", 2934));
      // A null setting shows as false in the toggle.
      OptionToggle showSidebar = new OptionToggle(SideBarIsVisible.GetValueOrDefault(), AppearanceViewModel.no, AppearanceViewModel.yes);
      int showSidebarOptionIndex = go.AddOptionToggle(Localization.LocalizeCommandOptionName("SidebarVisible", 2952), ref showSidebar);
      OptionToggle lockDockedTabs = new OptionToggle(LockDockedWindows.GetValueOrDefault(), AppearanceViewModel.no, AppearanceViewModel.yes);
      int lockDockedTabsOptionIndex = go.AddOptionToggle(Localization.LocalizeCommandOptionName("LockDockedContainers", 2939), ref lockDockedTabs);
      OptionToggle hideWhenSingle = new OptionToggle(HideSingleToolBarTab.GetValueOrDefault(), AppearanceViewModel.no, AppearanceViewModel.yes);
      int hideWhenSingleTabbedOptionIndex = go.AddOptionToggle(Localization.LocalizeCommandOptionName("HideSingleTabWhenDocked", 2940), ref hideWhenSingle);

      // Starting at Option makes the loop run at least once; each option choice is applied and the
      // user is prompted again.
      GetResult result = GetResult.Option;
      while (GetResult.Option == result)
      {
        result = go.Get();
        switch (result)
        {
          case GetResult.Cancel:
            return Result.Cancel;
          case GetResult.Nothing:
            return Result.Nothing;
          case GetResult.Option:
            {
              var option = go.Option();
              if (null == option)
                return Result.Failure;

              // Each option is matched by the index returned when it was added; assigning through
              // the properties writes the setting immediately and raises change notifications.
              if (floatingListOptionIndex == option.Index)
                FloatingDisplayStyle = (TabControlDisplayStyle)option.CurrentListOptionIndex;
              else if (topBottomListOptionIndex == option.Index)
                HorizontalDisplayStyle = (TabControlDisplayStyle)option.CurrentListOptionIndex;
              else if (sideListOptionIndex == option.Index)
                VerticalDisplayStyle = (TabControlDisplayStyle)option.CurrentListOptionIndex;
              else if (tabImageSizeOptionIndex == option.Index)
                TabIconSize = iconWidth.CurrentValue;
              else if (showSidebarOptionIndex == option.Index)
                SideBarIsVisible = showSidebar.CurrentValue;
              else if (lockDockedTabsOptionIndex == option.Index)
                LockDockedWindows = lockDockedTabs.CurrentValue;
              else if (hideWhenSingleTabbedOptionIndex == option.Index)
                HideSingleToolBarTab = hideWhenSingle.CurrentValue;
              else
                RhinoApp.WriteLine(AppearanceViewModel.invalidOption);
              break;
            }
          // Any other result prints a message and ends the loop, because result is no longer
          // Option, so the method returns Success.
          default:
            RhinoApp.WriteLine(AppearanceViewModel.invalidOption);
            break;
        }
      }
      return Result.Success;
    }

    // properties
    public TabControlDisplayStyle HorizontalDisplayStyle
    {
      get { return TabPanelSettings.HorizontalDisplayStyle; }
      set
      {
        // Because this runs inside the property setter, CallerMemberName supplies
        // "HorizontalDisplayStyle" as the changed property's name.
        SetDisplayStyle(HorizontalDisplayStyle, value, v => TabPanelSettings.HorizontalDisplayStyle = v);
      }
    }

    public TabControlDisplayStyle VerticalDisplayStyle
    {
      get { return TabPanelSettings.VerticalDisplayStyle; }
      set
      {
        SetDisplayStyle(VerticalDisplayStyle, value, v => TabPanelSettings.VerticalDisplayStyle = v);
      }
    }

    public TabControlDisplayStyle FloatingDisplayStyle
    {
      get { return TabPanelSettings.FloatingDisplayStyle; }
      set
      {
        SetDisplayStyle(FloatingDisplayStyle, value, v => TabPanelSettings.FloatingDisplayStyle = v);
      }
    }

    /// <summary>
    /// Writes through the supplied delegate only when the value differs, and returns whether a
    /// write and notification happened.
    /// </summary>
    private bool SetDisplayStyle(TabControlDisplayStyle currentValue, TabControlDisplayStyle newValue, Action<TabControlDisplayStyle> setValue, [CallerMemberName] string propertyName = null)
    {
      if (currentValue == newValue)
      {
        return false;
      }

      setValue(newValue);
      this.RaisePropertyChanged(propertyName);
      return true;
    }

    public bool? HideSingleToolBarTab
    {
      get { return TabPanelSettings.HideSingleToolBarTab; }
      set
      {
        SetBoolValue(HideSingleToolBarTab, value, v => TabPanelSettings.HideSingleToolBarTab = v);
      }
    }

    public int TabIconSize
    {
      get { return TabPanelSettings.TabIconSize; }
      set
      {
        // The event fires only if the stored value ends up different. For example, if the setting
        // clamps 100 to 64 while it already holds 64, no notification is raised.
        var oldValue = TabPanelSettings.TabIconSize;
        TabPanelSettings.TabIconSize = value;
        if (oldValue != TabPanelSettings.TabIconSize)//the TabIconSize value could be clamped
          RaisePropertyChanged();
      }
    }

    public int CascadeDelay
    { 
      get { return TabPanelSettings.CascadeDelay; }
      set
      {
        // Unlike TabIconSize, this compares before writing, so a value that is clamped on write
        // could still raise an event.
        if (CascadeDelay != value)
        {
          TabPanelSettings.CascadeDelay = value;
          RaisePropertyChanged();
        }
      }
    }

    public bool? SideBarIsVisible
    {
      // Reads the dock bar's state for this document each time instead of a cached value.
      get { return TabPanelDockBars.IsVisible(DocumentRuntimeSerialNumber, PanelIds.Sidebar); }
      set
      {
        bool isVisible = TabPanelDockBars.IsVisible(DocumentRuntimeSerialNumber, PanelIds.Sidebar);
        // A bool compared with a null bool? counts as different, so assigning null always hides
        // the sidebar (GetValueOrDefault gives false) and raises the event.
        if (isVisible != value)
        {
          TabPanelCollection.ShowSideBar(DocumentRuntimeSerialNumber, value.GetValueOrDefault());
          RaisePropertyChanged();
        }
      }
    }

    public bool? LockDockedWindows
    {
      get { return TabPanelSettings.LockDockedWindows; }
      set {
        SetBoolValue(LockDockedWindows, value, v => TabPanelSettings.LockDockedWindows = v);
      }
    }

    /// <summary>
    /// The comparison is on nullable values, so null and false count as different. For example,
    /// current false and new null still writes false and raises the event.
    /// </summary>
    private bool SetBoolValue(bool? currentValue, bool? newValue, Action<bool> setValue, [CallerMemberName] string propertyName = null)
    {
      if (currentValue == newValue)
      {
        return false;
      }

      setValue(newValue.GetValueOrDefault());
      this.RaisePropertyChanged(propertyName);
      return true;
    }
  }
}
