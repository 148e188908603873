/*
 * Status bar pane that turns selection filters on or off. A click flips
 * SelectionFilterSettings.Enabled and resyncs the pane. The right-click menu offers on, off, and
 * opening the Selection Filters panel. Two static hooks take named-parameter events. One records
 * whether the panel may open on its own. The other, on a settings change, may open the panel and
 * always resyncs this pane. FlashSelectionFilterControls makes the panel flash now if it is
 * visible, or when it is next shown.
 */
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.DialogPanels;
using System;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class SelectionFilterPane : StatusBarPane
  {
    public SelectionFilterPane(StatusBar statusBar) : base(statusBar, Rhino.UI.Localization.LocalizeString("Filter", TabPanelUtilities.Assembly, 1881), AutoSizeFixedWidth)
    {
      var menu = new ContextMenu();
      
      // The two radio items write the setting directly. OnContextMenuOpening sets their check
      // state, so exactly one of them appears checked.
      OnMenuItem = new RadioMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("Enable Selection Filters", this, 1906),
        Command = new Command((s, e) => { SelectionFilterSettings.Enabled = true; })
      };
      menu.Items.Add(OnMenuItem);

      OffMenuItem = new RadioMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("Disable Selection Filters", this, 1907),
        Command = new Command((s, e) => { SelectionFilterSettings.Enabled = false; })
      };
      menu.Items.Add(OffMenuItem);

      menu.Items.Add(new SeparatorMenuItem());

      // Unlike the settings hook, which opens the panel without activating it, this item opens the
      // panel and makes it active.
      menu.Items.Add(new ButtonMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("Show Selection Filters Panel", this, 1921),
        Command = new Command((object s, EventArgs e) => { ShowPanel(true); })
      });

      ContextMenu = menu;
      ContextMenu.Opening += OnContextMenuOpening;
    }

    public override string ResourceIdString => ResourceIds.StatusBarSelectionFilterSvg;

    void OnContextMenuOpening(object sender, EventArgs e)
    {
      var currentState = SelectionFilterSettings.Enabled;
      OnMenuItem.Checked = currentState;
      OffMenuItem.Checked = !currentState;
    }

    RadioMenuItem OnMenuItem { get; }
    RadioMenuItem OffMenuItem { get; }

    /// <summary>
    /// If the panel is visible, every SelectionFilterUi panel for the active document flashes now.
    /// If not, the panel is opened without activating it, and FlashOnNextShow is set first so it
    /// flashes once it appears.
    /// </summary>
    internal static void FlashSelectionFilterControls()
    {
      if (Panels.IsPanelVisible(PanelIds.SelectionFilter))
      {
        var selectionFilters = Panels.GetPanels(PanelIds.SelectionFilter, RhinoDoc.ActiveDoc);
        foreach (var panel in selectionFilters.OfType<SelectionFilterUi>())
          panel.Flash();

      }
      else
      {
        SelectionFilterUi.FlashOnNextShow = true;
        Panels.OpenPanel(PanelIds.SelectionFilter, false);
      }
    }

    /// <summary>
    /// Gate checked by SelectionFilterSettingsChangedHook before it opens the panel by itself.
    /// ShowSelectionFilterPanelHook overwrites it, and it starts true.
    /// </summary>
    static bool m_should_show_dialog = true;
    internal static void SelectionFilterSettingsChangedHook(NamedParametersEventArgs args)
    {
      // All seven named values must be present, or the auto-open check is skipped. The pane sync
      // and Handled call below still run either way.
      if(args.TryGetBool("plainClickSubObjectSelect", out var plainClickSubObjectSelect) &&
          args.TryGetBool("cachedPlainClickSubObjectSelect", out var cachedPlainClickSubObjectSelect) &&
          args.TryGetBool("enableGlobalGeometryFilter", out var enableGlobalGeometryFilter) &&
          args.TryGetBool("cachedEnableGlobalGeometryFilter", out var cachedEnableGlobalGeometryFilter) &&
          args.TryGetUnsignedInt("globalGeometryFilter", out var globalGeometryFilter) &&
          args.TryGetUnsignedInt("cachedGlobalGeometryFilter", out var cachedGlobalGeometryFilter) &&
          args.TryGetUnsignedInt("oneShotGeometryFilter", out var oneShotGeometryFilter))
      {
        // Opens the panel only when the global geometry filter has just switched from off (the
        // cached value) to on. Auto-showing must also be allowed, and the panel must not already
        // be visible. Example: enabled true with cached false opens it; enabled true with cached
        // true does not.
        if (enableGlobalGeometryFilter && !cachedEnableGlobalGeometryFilter && m_should_show_dialog && !Panels.IsPanelVisible(PanelIds.SelectionFilter))
          SelectionFilterPane.ShowPanel(false);
      }
      StatusBar.SyncStatusBarPane(StatusBarPaneType.SelectionFilter);
      args.Handled(true);
    }

    static void ShowPanel(bool makeActive)
    {
      Panels.OpenPanel(PanelIds.SelectionFilter, makeActive);
    }

    protected override void Toggle()
    {
      var settings = SelectionFilterSettings.GetCurrentState();
      SelectionFilterSettings.Enabled = !settings.Enabled;
      // Resyncing the pane after the flip lets UpdateUI set Pushed from the new Enabled value.
      StatusBar.SyncStatusBarPane(StatusBarPaneType.SelectionFilter);
    }

    public override void UpdateUI()
    {
      Pushed = SelectionFilterSettings.Enabled;
    }

    /// <summary>
    /// Stores the ShowSelectionFilterPanel value as the auto-open gate used by
    /// SelectionFilterSettingsChangedHook.
    /// </summary>
    public static void ShowSelectionFilterPanelHook(NamedParametersEventArgs args)
    {
      bool showSelectionFilterPanel;
      args.TryGetBool("ShowSelectionFilterPanel", out showSelectionFilterPanel);
      m_should_show_dialog = showSelectionFilterPanel;
    }
  }
}
