using System.Runtime.InteropServices;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  [RhinoPanelStyle(PanelStyles.CommandIcon | PanelStyles.CommandName | PanelStyles.CommandHistory | PanelStyles.SearchString | PanelStyles.CommandPrompt | PanelStyles.AutoCompleteList | PanelStyles.OptionsList)]
  [Guid("a8c4db47-6990-41cc-a16a-f4c6bb1ffb01")]
  class CommandOptionsDockBar : CommandGraphicalInterface
  {
    public override Guid DockBarId => typeof(CommandOptionsDockBar).GUID;

    public CommandOptionsDockBar(uint windowRuntimeSerialNumber)
      : base(windowRuntimeSerialNumber)
    {
      this.UseRhinoStyle();
    }

    /// <summary>
    /// Options panel for the running command. It shows only while a command is active and, when
    /// floating, fits its height to its content.
    /// </summary>
    protected override bool IsSideBar => false;

    public override void Show()
    {
      if (!IsActiveCommand)
        return; // Don't show if we don't have a command

      base.Show();
    }

    protected override bool ShowActiveCommand => !IsFloating;

    protected override void BuildUI()
    {
      base.BuildUI();

      // If we are still in a command then size to preferred size (only if we are shown)
      if (ParentWindow is TabPanelDockBarFloatingForm form)
      {
        // The command ended while the floating form was up, so the panel goes away instead of
        // showing stale options.
        if (!IsActiveCommand)
        {
          HidePanel();
          return;
        }

        // Resizing from inside a sizing pass or before load would fight the layout in progress.
        if (!IsSizing && Loaded)
        {
          var commandTitle = form.FindChild<DockBarCaptionLabel>(null);
          if (commandTitle is object)
          {
            commandTitle.Text = GetActiveCommandName();
          }
          UpdateHeight(form);
        }
      }
      else if (!IsActiveCommand)
      {
        HidePanel();
        return;
      }
    }

    /// <summary>
    /// The flag stops form_VisibleChanged from calling DoCancel when the panel hides itself.
    /// </summary>
    protected override void HidePanel()
    {
      _isCanceling = true;
      base.HidePanel();
      _isCanceling = false;
    }

    private void UpdateHeight(TabPanelDockBarFloatingForm form)
    {
      if (form.IsDisposed || IsDisposed || !form.Loaded) return;
      // Width stays fixed and height is unbounded, so the preferred height is what the content
      // needs at the current width.
      var prefSize = (int)(form.Content.GetPreferredSize(new Eto.Drawing.SizeF(form.Content.Width, float.PositiveInfinity)).Height);
      if (prefSize != form.Height)
      {
        form.Size = new Eto.Drawing.Size(form.Width, prefSize);
      }
    }

    private TabPanelDockBarFloatingForm? _parentForm;
    private bool _isCanceling;
    private bool _isLoaded;
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (ParentWindow is TabPanelDockBarFloatingForm form)
      {
        _parentForm = form;
        form.VisibleChanged += form_VisibleChanged;

        // Revert ControlBar control height adjustments
        foreach (var control in Parents.OfType<Eto.Forms.Control>())
        {
          if (control is Eto.Forms.Window)
            break;
          control.Height = -1;
        }
      }
    }

    /// <summary>
    /// Hiding the floating form cancels the command. The flag keeps DoCancel from
    /// re-entering if it changes visibility again.
    /// </summary>
    private void form_VisibleChanged(object? sender, EventArgs e)
    {
      if (_isCanceling || (sender is Eto.Forms.Control visibleControl && visibleControl.Visible))
        return;
      _isCanceling = true;
      DoCancel();
      _isCanceling = false;
    }

    /// <summary>
    /// Unhooks from the form kept at load, so a later form of the same panel is not left attached
    /// to this one.
    /// </summary>
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      if (_parentForm is object)
      {
        _parentForm.VisibleChanged -= form_VisibleChanged;
        _parentForm = null;
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      // If we are still in a command then size to preferred size (only if we are shown)
      if (ParentWindow is TabPanelDockBarFloatingForm form)
      {
        // Gtk/Mac need it to be the custom command option size, but Eto WPF needs it to wait until it is loaded
        // NOTE: This circumvents the on load bug in Eto CustomPanel - which loads our content before actually
        // loading the CustomPanel Handler.
        if (!_isLoaded && Platform.IsWpf)
        {
          _isLoaded = true;
          Eto.Forms.Application.Instance.AsyncInvoke(() => UpdateHeight(form));
        }
        else
          UpdateHeight(form);
      }
    }
  }
}
