/*
 * Chooses and hosts the concrete command prompt implementation for one window, based on the global
 * prompt style. SetPromptStyle compares the current style with the one last built. Only on a
 * change does it create a CommandLineInterface or CommandGraphicalInterface, store it, raise
 * CommandBasePanelChanged, and make it the content. It runs from the constructor, on load, and on
 * each PromptStyleChanged event, which is subscribed only while loaded. The child receives the
 * size through a lambda, so a GetAvailableSize assigned after construction still reaches it.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using System;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  internal class CommandInterfacePanel : Panel, ICommandDockBarHost
  {
    private ICommandDockBar _impl;
    private uint _windowRuntimeSerialNumber;
    private Guid _dockBarId;
    /// <summary>
    /// Nullable so the first call always builds a panel, since null never equals a real style.
    /// </summary>
    private CommandPromptStyle? _currentPromptStyle;

    public event EventHandler CommandBasePanelChanged;

    public ICommandDockBar CommandDockBar => _impl;
    /// <summary>
    /// Null when the current implementation is not a CommandBasePanel.
    /// </summary>
    public CommandBasePanel CommandBasePanel => _impl as CommandBasePanel;
    public Func<SizeF> GetAvailableSize { get; set; }

    public CommandInterfacePanel(uint windowRuntimeSerialNumber, Guid dockBarId)
    {
      _windowRuntimeSerialNumber = windowRuntimeSerialNumber;
      _dockBarId = dockBarId;
      _impl = SetPromptStyle();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      SetPromptStyle();
      CommandPanels.PromptStyleChanged += CommandPanels_PromptStyleChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      CommandPanels.PromptStyleChanged -= CommandPanels_PromptStyleChanged;
    }

    private ICommandDockBar SetPromptStyle()
    {
      var panel = _impl;
      if (_currentPromptStyle ==  CommandPanels.PromptStyle)
        return _impl;
      _currentPromptStyle = CommandPanels.PromptStyle;
      
      switch (_currentPromptStyle)
      {
        case CommandPromptStyle.DiagnosticString:
          panel = new CommandLineInterface(_windowRuntimeSerialNumber, _dockBarId) 
          { 
            UseButtons = true, 
            GetAvailableSize = () => GetAvailableSize?.Invoke() 
          };
          break;
        case CommandPromptStyle.EtoForms:
          panel = new CommandLineInterface(_windowRuntimeSerialNumber, _dockBarId)
          {
            GetAvailableSize = () => GetAvailableSize?.Invoke()
          };
          break;
        case CommandPromptStyle.ImGui:
          panel = new CommandGraphicalInterface(_windowRuntimeSerialNumber, _dockBarId)
          {
            GetAvailableSize = () => GetAvailableSize?.Invoke()
          };
          break;
        // Any other style gets a plain CommandLineInterface with no size callback.
        default:
          panel = new CommandLineInterface(_windowRuntimeSerialNumber, _dockBarId);
          break;
      }
      _impl = panel;
      // When this runs from the constructor no handler can be attached yet, so only later style
      // changes reach subscribers.
      CommandBasePanelChanged?.Invoke(this, EventArgs.Empty);
      Content = panel as Control;
      return panel;
    }

    private void CommandPanels_PromptStyleChanged(object sender, EventArgs e)
    {
      SetPromptStyle();
    }
  }
}
