/*
 * Fills the side dock bar with either the command prompt or the side bar panel collection,
 * depending on CommandPanels.PromptLocation. When the location is SideBar it creates a
 * CommandInterfacePanel. During an active command that panel fills the bar alone; otherwise it
 * sits above the side bar content in a two-row layout. When the location is anything else, the
 * panel is dropped and the side bar collection control becomes the content. UpdateUI runs at
 * construction, on load, and whenever settings are saved or the prompt location changes.
 */
using System;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  [RhinoPanelStyle(PanelStyles.Default)]
  [Guid("7491FFAC-EBF2-4214-BF42-D3D1E4E0F0E1")]
  internal class CommandSideDockBar : Panel, ICommandDockBar
  {
    private CommandInterfacePanel _impl;
    private readonly uint _windowRuntimeSerialNumber;
    /// <summary>
    /// Cached side bar collection control, looked up once and then resized on each reuse.
    /// </summary>
    private Control _sideBarContent;

    internal static System.Guid DockBarId => typeof(CommandSideDockBar).GUID;

    /// <summary>
    /// Zero when the window has no document.
    /// </summary>
    private uint DocumentSerialNumber =>
      MRDocumentModelWindowControllerMap.Document(_windowRuntimeSerialNumber)?.RuntimeSerialNumber ?? 0;

    public CommandSideDockBar(uint windowRuntimeSerialNumber)
    {
      _windowRuntimeSerialNumber = windowRuntimeSerialNumber;
      this.UseRhinoStyle();
      UpdateUI();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      UpdateUI();
      RhinoApp.SettingsSaved += OnAppSettingsChanged;
      CommandPanels.PromptLocationChanged += OnAppSettingsChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      RhinoApp.SettingsSaved -= OnAppSettingsChanged;
      CommandPanels.PromptLocationChanged -= OnAppSettingsChanged;
    }

    private ICommandDockBar CommandDockBar => _impl?.CommandDockBar;

    private void UpdateUI()
    {
      if (CommandPanels.PromptLocation == CommandPromptLocation.SideBar)
      {
        // Already built for the side bar, so the existing panel and its layout are kept.
        if (_impl != null)
          return;

        _impl = new CommandInterfacePanel(_windowRuntimeSerialNumber, DockBarId);
        // A null command counts as not active, so this builds the stacked layout with the side bar
        // content below the prompt.
        BuildUI(null);
        _impl.CommandDockBar?.SetFocus(false); // fixes - not having keyboard focus after switching promptLocation in different dockbar
      }
      else
      {
        // Already showing the collection control, so there is nothing to swap.
        if (Content is TabPanelCollectionControl)
          return;

        _impl = null;
        // Any null step in this lookup chain leaves the bar with no content.
        Content = TabPanelDockSites.FromRuntimeSerialNumber(_windowRuntimeSerialNumber)?.SideBarCollection?.StateFromWindowSerialNumber(_windowRuntimeSerialNumber)?.Control;
      }
    }

    private void OnAppSettingsChanged(object sender, EventArgs e)
    {
      UpdateUI();
    }

    public void Show()
    {
      TabPanelDockBars.Show(DocumentSerialNumber, DockBarId);
      TabPanelDockBars.RecalculateRhinoLayout(DocumentSerialNumber);
    }

    private Control CreateSideBarContent()
    {
      if (_sideBarContent is not null)
      {
        // Later calls reuse the cached control, resized to this bar's current size.
        _sideBarContent.Size = Size;
        return _sideBarContent;
      }

      return _sideBarContent ??= TabPanelDockSites.FromRuntimeSerialNumber(_windowRuntimeSerialNumber)?.SideBarCollection?.StateFromWindowSerialNumber(_windowRuntimeSerialNumber)?.Control;
    }

    public void Append(string text)
    {
      CommandDockBar?.Append(text);
    }

    public void EndCommand()
    {
      CommandDockBar?.EndCommand();
    }

    public void BuildUI(CommandInfo command)
    {
      // Forwarded first; with no panel, CommandDockBar is null and this does nothing.
      CommandDockBar?.BuildUI(command);
      if (_impl == null)
        return;
      if (command?.IsActiveCommand == true)
      {
        // Skip reassigning when the panel is already the content, to avoid a needless relayout.
        if (!ReferenceEquals(Content, _impl))
        {
          Content = _impl;
        }
      }
      else
      {
        var sideBar = CreateSideBarContent();
        // Rebuilt on each inactive call: the prompt row takes its natural height and the side bar
        // row, with ScaleHeight, takes the rest.
        var layout = new TableLayout();
        layout.Spacing = new Size(1, 1);
        layout.Rows.Add(_impl);
        layout.Rows.Add(new TableRow(sideBar) { ScaleHeight = true });
        Content = layout;
      }
    }

    public string GetPrompt()
    {
      return CommandDockBar?.GetPrompt()??string.Empty;
    }

    public bool SetFocus(bool activatingMainWindow)
    {
      return CommandDockBar?.SetFocus(activatingMainWindow) ?? false;
    }

    public IntPtr PrepareForKeyInput()
    {
      var dockBar = CommandDockBar;
      if (dockBar == null)
        return IntPtr.Zero;
      return dockBar.PrepareForKeyInput();
    }

    public bool EditKey(CommandLineEditKey key)
    {
      return CommandDockBar?.EditKey(key) ?? false;
    }
  }
}
