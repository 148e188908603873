/*
 * Hosts the command history for one window in a dockable panel and rebuilds its layout whenever
 * the prompt location setting changes. When the prompt sits at the dockable bottom, the content is
 * a table with a stretching history control above a CommandInterfacePanel. Otherwise the content
 * is a bare history control and there is no prompt host. UpdateUI runs from the constructor, from
 * OnLoad, and on settings-saved and prompt-location events. It returns early when the current
 * content already fits the mode. The event handlers are attached on load and detached on unload.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Input.Custom;
using Rhino.UI.DialogPanels;
using Rhino.UI.Internal.TabPanels;
using System;
using System.Runtime.InteropServices;
using static UnsafeNativeMethods;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  [Guid("1d3d1785-2332-428b-a838-b2fe39ec50f4")]
  [RhinoPanelStyle(PanelStyles.AnimateDock | PanelStyles.DragWindow | PanelStyles.FlyOutDock | PanelStyles.Floatable
    | PanelStyles.HideForRenderPanels | PanelStyles.HideCaptionBar
    | PanelStyles.GroupFixedOrder | PanelStyles.EdgeDockable
    | PanelStyles.NameTabWithDocumentTitle |PanelStyles.DocumentDraggableOut
    | PanelStyles.VisibleFromFile | PanelStyles.CanBeAllFloating |PanelStyles.TabsCanBeFloatingFromFile)]
  internal class CommandHistoryDockBar : Panel, ICommandDockBarHost
  {
    private CommandInterfacePanel _impl;
    private CommandHistoryControl _commandHistoryControl;
    private readonly uint _windowRuntimeSerialNumber;

    internal static Guid DockBarId { get { return typeof(CommandHistoryDockBar).GUID; } }

    /// <summary>
    /// The document is looked up again on every read from the window serial number, and 0 is
    /// returned when no document maps to that window.
    /// </summary>
    private uint DocumentSerialNumber { get { return MRDocumentModelWindowControllerMap.Document(_windowRuntimeSerialNumber)?.RuntimeSerialNumber ?? 0u; } }

    public CommandHistoryDockBar(uint windowRuntimeSerialNumber)
    {
      _windowRuntimeSerialNumber = windowRuntimeSerialNumber;
      this.UseRhinoStyle();
      UpdateUI();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      UpdateUI();
      Rhino.RhinoApp.SettingsSaved += OnAppSettingsChanged;
      CommandPanels.PromptLocationChanged += OnAppSettingsChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      Rhino.RhinoApp.SettingsSaved -= OnAppSettingsChanged;
      CommandPanels.PromptLocationChanged -= OnAppSettingsChanged;
    }

    /// <summary>
    /// Null whenever the prompt is not at the dockable bottom, because UpdateUI clears _impl in
    /// that mode.
    /// </summary>
    public ICommandDockBar CommandDockBar => _impl?.CommandDockBar;

    private void UpdateUI()
    {
      if (CommandPanels.PromptLocation == CommandPromptLocation.DockableBottom)
      {
        // The content type shows which layout is already built, so the repeated calls
        // (constructor, OnLoad, settings events) do not throw away and recreate working controls.
        if (Content is TableLayout) return;
        _impl = new CommandInterfacePanel(_windowRuntimeSerialNumber, DockBarId);
        _impl.GetAvailableSize = GetAvailableSize;

        _commandHistoryControl = new CommandHistoryControl();
        // The menu gets a lambda rather than a value, so it reads the document serial number at
        // the moment it is used.
        _commandHistoryControl.ContextMenu = CommandBasePanel.CreatePopupMenu(_commandHistoryControl.HistoryText, () => DocumentSerialNumber);
        _commandHistoryControl.SetDocument(DocumentSerialNumber);
        TableLayout layout = new TableLayout();
        layout.Spacing = new Size(1, 1);
        // ScaleHeight gives the history row all spare height while the prompt row keeps its own
        // size.
        layout.Rows.Add(new TableRow(_commandHistoryControl) { ScaleHeight = true });
        layout.Rows.Add(_impl);
        Content = layout;
        CommandDockBar?.SetFocus(false);
      }
      else
      {
        if (Content is CommandHistoryControl) return;

        _impl = null;
        _commandHistoryControl = new CommandHistoryControl();
        _commandHistoryControl.SetDocument(DocumentSerialNumber);
        Content = _commandHistoryControl;
      }
    }

    private SizeF GetAvailableSize()
    {
      // Height is an integer, so a 300-pixel bar yields 200, while a 30-pixel bar yields 20 and is
      // raised to the 24 minimum.
      return new SizeF(Width, System.Math.Max(24, Height * 2 / 3));
    }

    private void OnAppSettingsChanged(object sender, EventArgs e)
    {
      UpdateUI();
    }

    public void Show()
    {
      TabPanelDockBars.Show(DocumentSerialNumber, DockBarId, true);
      TabPanelDockBars.RecalculateRhinoLayout(DocumentSerialNumber);
    }
  }
}
