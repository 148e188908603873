/*
 * Hosts a CommandInterfacePanel in a dock bar that can float in its own form, and remembers two
 * floating-window rectangles: one for while a command is active and one for the idle prompt. On
 * load it attaches to the floating parent form's size and location events, and each user move or
 * resize is written to the appearance settings under the key for the current state. BuildUI
 * applies the saved rectangle for the incoming command before the inner panel rebuilds. A counter
 * keeps the save handler from recording that programmatic change. The other ICommandDockBar calls
 * forward to the inner panel and return an empty string, false or a zero handle when it has no
 * command base panel.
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
  [Guid("60488dd9-fbc1-4941-aa07-baab0d3b19cc")]
  internal class CommandSeparateDockBar : Panel, ICommandDockBar
  {
    private CommandInterfacePanel _impl;
    private TabPanelDockBarFloatingForm _parentForm;
    /// <summary>
    /// Null means no saved bounds, because ToEto maps an empty stored rectangle to null; BuildUI
    /// then leaves the form where it is.
    /// </summary>
    private Rectangle? _promptBounds;
    private Rectangle? _optionsBounds;
    /// <summary>
    /// Greater than zero while BuildUI sets the form bounds itself, so OnFormBoundsChanged does not
    /// store those bounds as a user choice; a counter rather than a flag tolerates nested calls.
    /// </summary>
    private int _settingBounds;
    /// <summary>
    /// Resolves the Options/Appearance child of the app settings on every access rather than
    /// caching it.
    /// </summary>
    private static PersistentSettings Settings => PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("Appearance");

    public CommandSeparateDockBar(uint windowRuntimeSerialNumber)
    {
      this.UseRhinoStyle();
      _impl = new CommandInterfacePanel(windowRuntimeSerialNumber, GetType().GUID);
      _impl.CommandBasePanelChanged += OnCommandBasePanelChanged;
      Content = _impl;
      // Run the handler once by hand so the panel that already exists gets its flags and padding;
      // the event only covers later replacements.
      OnCommandBasePanelChanged(this, EventArgs.Empty);

      _promptBounds = ToEto(Settings.GetRectangle("CommandPromptBounds", System.Drawing.Rectangle.Empty));
      _optionsBounds = ToEto(Settings.GetRectangle("CommandPromptOptionsBounds", System.Drawing.Rectangle.Empty));
    }

    private void OnCommandBasePanelChanged(object sender, EventArgs e)
    {
      var commandBase = _impl.CommandBasePanel;
      if (commandBase is null)
        return;
      commandBase.HideWhenInactive = true;
      commandBase.AutosizeWhenFloating = true;
      // A floating panel gets an 8 by 4 pixel inset and a docked one gets none; OnLoad repeats
      // this choice based on the actual parent window.
      commandBase.Padding = commandBase.IsFloating ? new Padding(8, 4) : Padding.Empty;
    }

    public ICommandDockBar CommandDockBar => _impl.CommandDockBar;

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      RhinoApp.SettingsSaved += OnAppSettingsChanged;
      CommandPanels.PromptLocationChanged += OnAppSettingsChanged;
      var commandBase = _impl.CommandBasePanel;
      // ParentWindow is only known once loaded; the remove-then-add pairs keep a repeated OnLoad
      // from attaching the handler twice.
      if (ParentWindow is TabPanelDockBarFloatingForm parent)
      {
        _parentForm = parent;
        _parentForm.SizeChanged -= OnFormBoundsChanged;
        _parentForm.SizeChanged += OnFormBoundsChanged;
        _parentForm.LocationChanged -= OnFormBoundsChanged;
        _parentForm.LocationChanged += OnFormBoundsChanged;
        if (commandBase is not null)
          commandBase.Padding = new Padding(8, 4);
      }
      else
      {
        if (commandBase is not null)
          commandBase.Padding = Padding.Empty;
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
    }

    private static System.Drawing.Rectangle ToSD(Rectangle r) => new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);
    /// <summary>
    /// Example: a stored (0,0,0,0) is empty and becomes null, while (10,20,300,60) becomes an Eto
    /// rectangle with the same values.
    /// </summary>
    private static Rectangle? ToEto(System.Drawing.Rectangle r) => r.IsEmpty ? null : new Rectangle(r.X, r.Y, r.Width, r.Height);

    private void OnFormBoundsChanged(object sender, EventArgs e)
    {
      // Ignore events from a hidden form, from an unloaded bar, or from bounds set inside BuildUI.
      if (_parentForm is null || !_parentForm.Visible || _settingBounds > 0)
        return;
      // An active command means the form is showing options, so its bounds go to the options key;
      // otherwise they go to the prompt key.
      if (_impl?.CommandBasePanel?.IsActiveCommand == true)
      {
        _optionsBounds = _parentForm.Bounds;
        Settings.SetRectangle("CommandPromptOptionsBounds", ToSD(_optionsBounds.Value));
      }
      else
      {
        _promptBounds = _parentForm.Bounds;
        Settings.SetRectangle("CommandPromptBounds", ToSD(_promptBounds.Value));
      }
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      RhinoApp.SettingsSaved -= OnAppSettingsChanged;
      CommandPanels.PromptLocationChanged -= OnAppSettingsChanged;
      // Detach from the form captured in OnLoad and drop the reference so a later load starts
      // fresh.
      if (_parentForm is not null)
      {
        _parentForm.SizeChanged -= OnFormBoundsChanged;
        _parentForm.LocationChanged -= OnFormBoundsChanged;
        _parentForm = null;
      }
    }

    private void OnAppSettingsChanged(object sender, EventArgs e)
    {
      var commandBase = _impl?.CommandBasePanel;
      // Only reacts when the prompt is not at the top; it calls TabPanelDockBars.Show for this
      // dock bar's id and then recalculates the layout of the panel's document.
      if (commandBase is not null && CommandPanels.PromptLocation != CommandPromptLocation.Top)
      {
        TabPanelDockBars.Show(commandBase.DocumentSerialNumber, GetType().GUID, false);
        TabPanelDockBars.RecalculateRhinoLayout(commandBase.DocumentSerialNumber);
      }
    }

    public void Append(string text)
    {
      _impl.CommandBasePanel?.Append(text);
    }

    public void EndCommand()
    {
      CommandDockBar?.EndCommand();
    }

    public void BuildUI(CommandInfo command)
    {
      // Raised before the bounds change so the size and location handlers skip it, and lowered
      // only after BuildUI.
      _settingBounds++;
      // Picks the options rectangle for an active command and the prompt rectangle otherwise; if
      // the picked one is null, for example no options size saved yet, the form keeps its current
      // bounds.
      if (_parentForm is not null && ((command?.IsActiveCommand == true ? _optionsBounds : _promptBounds) is { } rect))
      {
        _parentForm.Bounds = rect;
      }
      // The panel is rebuilt after resizing so it lays out in the final form size.
      _impl.CommandBasePanel?.BuildUI(command);
      _settingBounds--;
    }

    public string GetPrompt()
    {
      return _impl.CommandBasePanel?.GetPrompt() ?? string.Empty;
    }

    public bool SetFocus(bool activatingMainWindow)
    {
      return _impl.CommandBasePanel?.SetFocus(activatingMainWindow) ?? false;
    }

    public IntPtr PrepareForKeyInput()
    {
      var commandBase = _impl.CommandBasePanel;
      if (commandBase is null)
        return IntPtr.Zero;
      return commandBase.PrepareForKeyInput();
    }

    public bool EditKey(CommandLineEditKey key)
    {
      return _impl.CommandBasePanel?.EditKey(key) ?? false;
    }
  }
}
