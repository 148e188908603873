/*
 * Status bar pane for history recording. A click arms recording for the next command only. A
 * right-click menu runs `_History` script options, and its check marks are refreshed from
 * HistorySettings each time the menu opens. UpdateUI shows the pane pushed while recording is on
 * in either form.
 */
using Eto.Forms;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class RecordHistoryPane : StatusBarPane
  {
    public RecordHistoryPane(StatusBar statusBar)
      : base(statusBar, Rhino.UI.Localization.LocalizeString("Record History", TabPanelUtilities.Assembly, 1880), AutoSizeFixedWidth)
    {
      // Each item's command runs a `_History` script instead of writing the setting itself. This
      // is why the check marks are re-read when the menu opens, not when an item is clicked.
      var menu = new ContextMenu();

      AlwaysRecordMenuItem = new CheckMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("Always Record History", this, 1908),
        Command = new Command((s, e) => { RunScript($"'_History _Record _Enter", Text); })
      };
      menu.Items.Add(AlwaysRecordMenuItem);

      UpdateMenuItem = new CheckMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("Update Children", this, 1909),
        Command = new Command((s, e) => { RunScript($"'_History _Update _Enter", Text); })
      };
      menu.Items.Add(UpdateMenuItem);

      LockChildrenMenuItem = new CheckMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("Lock Children", this, 1910),
        Command = new Command((s, e) => { RunScript($"'_History _Lock _Enter", Text); })
      };
      menu.Items.Add(LockChildrenMenuItem);

      BreakWarningMenuItem = new CheckMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("History Break Warning", this, 1911),
        Command = new Command((s, e) => { RunScript($"'_History _BrokenHistoryWarning _Enter", Text); })
      };
      menu.Items.Add(BreakWarningMenuItem);

      ContextMenu = menu;
      // Refreshing on Opening means the check marks also show changes made by typing the
      // `_History` command, not only changes made through this menu.
      ContextMenu.Opening += OnContextMenuOpening;
    }

    public override string ResourceIdString => Resources.ResourceIds.StatusBarRecordHistorySvg;

    /// <summary>
    /// Copies the four HistorySettings flags onto their matching check items, one to one, just
    /// before the menu is shown.
    /// </summary>
    void OnContextMenuOpening(object sender, System.EventArgs e)
    {
      AlwaysRecordMenuItem.Checked = HistorySettings.RecordingEnabled;
      UpdateMenuItem.Checked = HistorySettings.UpdateEnabled;
      LockChildrenMenuItem.Checked = HistorySettings.ObjectLockingEnabled;
      BreakWarningMenuItem.Checked = HistorySettings.BrokenRecordWarningEnabled;
    }
    CheckMenuItem AlwaysRecordMenuItem { get; }
    CheckMenuItem UpdateMenuItem { get; }
    CheckMenuItem LockChildrenMenuItem { get; }
    CheckMenuItem BreakWarningMenuItem { get; }

    protected override void Toggle()
    {
      // A click toggles recording for the next command only, while UpdateUI later shows the
      // always-record setting or the pending next-command recording.
      var val = !HistorySettings.RecordNextCommand;
      HistorySettings.RecordNextCommand = val;
      // Setting Pushed here shows the new state at once, without waiting for the next UpdateUI
      // pass.
      Pushed = val;
    }

    public override void UpdateUI()
    {
      // Example: always-record off and next-command armed gives pushed; both off gives released.
      Pushed = HistorySettings.RecordingEnabled || HistorySettings.RecordNextCommand;
    }
  }
}
