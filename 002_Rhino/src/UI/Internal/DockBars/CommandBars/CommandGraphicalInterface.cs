/*
 * Builds the contents of a command bar panel. When no command is active it shows only the command
 * line input; when one is active it shows the prompt, an optional second prompt, the input, one
 * control per command-line option, and Cancel/Done buttons. Dock location and current size choose
 * a vertical stacked layout or a horizontal one whose options wrap into rows beside a header.
 * Changing an option control posts a token event with the option name and value; steppers and text
 * boxes wait for Enter, focus loss, a timer or the mouse leaving the panel. With the expand
 * feature, a top or bottom dock band grows to fit the options and is restored afterwards.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using System;
using System.Collections.Generic;
using Rhino.Resources;
using Keys = Eto.Forms.Keys;
using ToggleButton = Eto.Forms.ToggleButton;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  /// <summary>
  /// BuildUI is the single entry point that picks the prompt-only view or the options view.
  /// _activeOrientation and the size cached in _size drive every layout decision made below it.
  /// </summary>
  class CommandGraphicalInterface : CommandBasePanel
  {
    #region Structures

    /// <summary>
    /// State threaded through LayoutOptions, LayoutRun and AddOptionPair. items gathers the output
    /// controls in order, and run holds the pending entries of the current group. availableWidth is
    /// the limit a label/control pair must fit. groupIndex numbers same-size label groups. Being a
    /// struct, it must be passed by ref so that groupIndex increments survive the recursive
    /// LayoutRun calls.
    /// </summary>
    struct LayoutOptionResult
    {
      public List<Control> items;
      public CommandGraphicalInterface cmdhGraphicalInterface;
      public List<OptionItem> run;
      public float availableWidth;
      public int groupIndex;
    }

    /// <summary>
    /// One entry produced by BuildOptions: either a lone control or a label/control pair. LayoutRun
    /// uses the widths measured in the constructor to decide fitting without measuring again, so
    /// they reflect the controls as they were when the item was created.
    /// </summary>
    sealed class OptionItem
    {
      /// <summary>
      /// Use for simple option with no label, such as a button
      /// </summary>
      public OptionItem(Control control)
      {
        Control = control;
      }

      /// <summary>
      /// Use for option that is a control with a label, such as a combobox 
      /// or a checkbox with text
      /// </summary>
      public OptionItem(Label label, Control control, bool allowSideBySide)
      {
        Label = label;
        Control = control;
        AllowSideBySide = allowSideBySide;
        LabelWidth = label.GetPreferredSize().Width;
        ControlWidth = control.GetPreferredSize().Width;
      }

      /// <summary>
      /// Use for simple option with no label, such as a button
      /// </summary>
      public static implicit operator OptionItem(Control control) => new (control);

      public Label Label { get; }
      public Control Control { get; }
      public bool AllowSideBySide { get; }
      /// <summary>
      /// True only for items made by the two-argument constructor, which always receives a label.
      /// </summary>
      public bool IsPair => Label != null;
      public float LabelWidth { get; }
      public float ControlWidth { get; }
    }

    #endregion

    #region Private members

    /// <summary>
    /// Widths at or below this drop side padding. It is also the fixed width of the command line
    /// input in horizontal mode.
    /// </summary>
    const int CompactWidth = 100;
    /// <summary>
    /// Used as the layout width of vertical layouts and as the height above which prompt-only
    /// padding is added.
    /// </summary>
    const int CompactHeight = 30;
    /// <summary>
    /// Below this width a bar docked top or bottom switches to the vertical layout.
    /// </summary>
    const int MinHorizontalWidth = 500;
    /// <summary>
    /// Vertical options layouts at least this tall are placed directly; shorter ones go into the
    /// overflow panel.
    /// </summary>
    const int MinHeightForOverflow = 200;

    const string ControlStyle = "rhino-panel-style-control";
    /// <summary>
    /// Seconds the stepper timer waits after a mouse step is released before posting the value.
    /// </summary>
    const double StepperApplyDelay = 0.4;

    /// <summary>
    /// Starts vertical and is changed only by UpdateVisualState.
    /// </summary>
    Orientation _activeOrientation;
    OverflowPanel _overflowPanel;
    /// <summary>
    /// Set by BuildOptionsUI when the prompt contains a second sentence. It is read by both
    /// layouts, UpdatePromptOnly and the Done-button rule.
    /// </summary>
    bool _hasAuxPrompt;

    /// <summary>
    /// Size recorded by the last BuildUI. Layouts measure against it, and UpdateVisualState
    /// compares it with the live size to decide whether a resize needs a rebuild.
    /// </summary>
    Size _size;

    readonly StaticAlignedLabel _activeCommand = new StaticAlignedLabel();
    readonly StaticAlignedLabel _commandPrompt = new StaticAlignedLabel();
    readonly StaticAlignedLabel _auxPrompt = new StaticAlignedLabel();
    readonly Button _cancelButton = new Button();
    readonly Button _doneButton = new Button();
    /// <summary>
    /// Measured once in InitializeControls and reused as width and height budgets by both layouts.
    /// </summary>
    SizeF _doneButtonPreferredSize;
    SizeF _cancelButtonPreferredSize;
    // The height of the dockbar when docked top or bottom, and a command 
    // with options is running (and thus showing its options). This is
    // used to reset back to the correct size when the command finishes.
    float? _lastBarHeight;
    /// <summary>
    /// Pending commit of an edited stepper or text box value. It runs once when the mouse leaves
    /// the panel and is cleared by rebuilds and by the commit itself.
    /// </summary>
    Action _mouseLeaveAction;
    /// <summary>
    /// Orientation of the last options view built for a command with no options; null otherwise.
    /// UpdatePromptOnly only takes its fast path while this matches the current orientation.
    /// </summary>
    Orientation? _promptOnlyOrientation;

    #endregion

    #region Properties

    internal override Label CommandPrompt => _commandPrompt;

    /// <summary>
    /// Must be set to a Func{SizeF} that returns the size of the panel within 
    /// the command dialog (if there is one), null if there is no constraint.
    /// </summary>
    public Func<SizeF?> GetAvailableSize { get; set; }

    #endregion

    public CommandGraphicalInterface(uint windowRuntimeSerialNumber, Guid dockBarId)
      : base(windowRuntimeSerialNumber, dockBarId)
    {
      MinimumSize = new Size(0, 22);
      _activeOrientation = Orientation.Vertical;
      // The prompt font is chosen on load: normal bold on Windows, small bold elsewhere.
      _commandPrompt.Load += (_, _) =>
      {
        _commandPrompt.Font = HostUtils.RunningOnWindows ? EtoFonts.NormalBoldFont : EtoFonts.SmallBoldFont;
      };
      InitializeControls();
    }

    /// <summary>
    /// Text and style are set before measuring, because the preferred sizes cached here must match
    /// what the layouts later display.
    /// </summary>
    void InitializeControls()
    {
      _cancelButton.Text = Localization.LocalizeString("Cancel", 3704);
      _cancelButton.Style = ControlStyle;
      _cancelButton.Click += (s, e) => DoCancel();
      _cancelButtonPreferredSize = _cancelButton.GetPreferredSize();

      _doneButton.Text = Localization.LocalizeString("Done", 3705);
      _doneButton.Style = ControlStyle;
      _doneButton.Click += (s, e) => DoExecute();
      _doneButtonPreferredSize = _doneButton.GetPreferredSize();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Orientation is computed from the real size before the first build. The return value is
      // ignored because BuildUI runs here regardless.
      UpdateVisualState();
      BuildUI();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      // IsSizing stays true across the rebuild so BuildPromptUI leaves the typed text and
      // placeholder alone during a resize.
      IsSizing = true;
      base.OnSizeChanged(e);
      if (UpdateVisualState())
        BuildUI();
      IsSizing = false;
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      _mouseLeaveAction?.Invoke();
      _mouseLeaveAction = null;
    }

    /// <summary>
    /// Returns whether BuildUI must run, and returns false before load. A bar docked top at width
    /// 640 is horizontal; shrinking it to 480 flips it to vertical and returns true. Without an
    /// orientation change, a horizontal floating bar rebuilds on any size change, while every other
    /// case rebuilds only when the width changes.
    /// </summary>
    bool UpdateVisualState()
    {
      if (!Loaded)
        return false;

      Size s = Size;
      Orientation orientation;

      switch (DockLocation)
      {
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
          orientation = s.Width >= MinHorizontalWidth ? Orientation.Horizontal : Orientation.Vertical;
          break;
        case ControlBarDockLocation.Left:
        case ControlBarDockLocation.Right:
          orientation = Orientation.Vertical;
          break;
        default:
          // Floating or other locations go horizontal only when wider than tall and at least 500
          // wide. For example, 600x200 is horizontal and 600x700 is vertical.
          orientation = s.Width > s.Height && s.Width >= MinHorizontalWidth ? Orientation.Horizontal : Orientation.Vertical;
          break;
      }

      if (orientation != _activeOrientation)
      {
        _activeOrientation = orientation;
        return true;
      }

      if (orientation == Orientation.Horizontal && IsFloating)
        return _size != s;

      return _size.Width != s.Width;
    }

    /// <summary>
    /// Reads as (vertical and docked) or simple controls off, so without the SimpleControls feature
    /// the command name is always shown.
    /// </summary>
    protected virtual bool ShowActiveCommand =>
      _activeOrientation == Orientation.Vertical && !IsFloating ||
      !CommandUI.Features.HasFlag(CommandUIFeatures.SimpleControls);

    protected override void BuildUI()
    {
      if (!Loaded)
        return;

      _mouseLeaveAction = null;

      // Focus is captured before Content is replaced, because rebuilding can drop it; it is
      // restored at the end.
      bool focused = CommandLineInput.HasFocus || HasFocus;

      _activeCommand.Text = GetActiveCommandName();

      // Vertical layouts stretch the input to the panel width less 8 when that is positive.
      int available = Width - 8;
      if (_activeOrientation == Orientation.Vertical && available > 0)
        CommandLineInput.Width = available;

      if (_activeOrientation == Orientation.Horizontal)
        CommandLineInput.Width = CompactWidth;

      // The size is cached before building so the layout code and later UpdateVisualState checks
      // use this same size.
      _size = Size;

      if (!IsActiveCommand)
        BuildPromptUI();
      else
        BuildOptionsUI();

      if (focused)
        SetFocusToCommandLine();

      // Clears the native floating-point exception status after the layout work.
      UnsafeNativeMethods.RHC_ON_FPU_ClearExceptionStatus();
    }

    (string Prompt, string AuxPrompt) GetPromptText()
    {
      var prompt = ActiveCommand?.Prompt;
      string auxPrompt = null;

      int? pieces = prompt?.IndexOf(". ");
      if (pieces > 0)
      {
        auxPrompt = prompt?[(pieces.Value + 2)..];
        prompt = prompt?[..pieces.Value];
      }
      if (!string.IsNullOrEmpty(prompt))
        prompt += ":";

      return (prompt, auxPrompt);
    }

    /// <summary>
    /// Updates prompt texts in place and returns true only when the current layout can be kept. It
    /// returns false to force a full rebuild when the last build had options or was the prompt UI
    /// (recorded orientation null), or when the size changed. It also forces one when a vertical
    /// view sits in the overflow panel, when the second prompt appears or disappears, or when the
    /// command name becomes empty or non-empty.
    /// </summary>
    protected override bool UpdatePromptOnly()
    {
      if (_promptOnlyOrientation != _activeOrientation || Size != _size)
        return false;

      if (_activeOrientation == Orientation.Vertical && Content == _overflowPanel)
        return false;

      var (prompt, auxPrompt) = GetPromptText();

      // Equivalent to (auxPrompt is null) != (!_hasAuxPrompt): it is true whenever second-prompt
      // presence differs from the last build.
      if (auxPrompt is null != !_hasAuxPrompt)
        return false;

      var activeCommandName = GetActiveCommandName();

      if (string.IsNullOrEmpty(activeCommandName) != string.IsNullOrEmpty(_activeCommand.Text))
        return false;

      _mouseLeaveAction = null;
      _activeCommand.Text = activeCommandName;
      _commandPrompt.Text = prompt;

      if (auxPrompt is { })
        _auxPrompt.Text = auxPrompt;

      // Clearing the input and then calling OnCommandTextChanged recomputes whether Done is
      // enabled.
      CommandLineInput.Text = string.Empty;
      OnCommandTextChanged();

      if (Content == _overflowPanel)
        _overflowPanel?.Refresh();

      UnsafeNativeMethods.RHC_ON_FPU_ClearExceptionStatus();

      return true;
    }

    protected virtual void BuildOptionsUI()
    {
      AutoCompleteEnabled = false;

      var (prompt, auxPrompt) = GetPromptText();
      if (auxPrompt is { })
      {
        // These labels are reused across rebuilds, so they are detached from their previous layout
        // before the new one adds them.
        _auxPrompt.Detach();
        _auxPrompt.Text = auxPrompt;
        _hasAuxPrompt = true;
      }
      else
        _hasAuxPrompt = false;

      _commandPrompt.Detach();
      _commandPrompt.Text = prompt;

      var activeCommand = ActiveCommand;
      // A non-empty default is shown as the placeholder with the hint as tooltip; otherwise the
      // hint itself is the placeholder.
      if (activeCommand?.DefaultDisplayString is { Length: > 0 } defaultDisplay)
      {
        CommandLineInput.PlaceholderText = defaultDisplay;
        CommandLineInput.ToolTip = GetHintText();
      }
      else
      {
        CommandLineInput.PlaceholderText = GetHintText();
        CommandLineInput.ToolTip = string.Empty;
      }

      CommandLineInput.Text = string.Empty;
      OnCommandTextChanged();

      DynamicLayout layout = _activeOrientation == Orientation.Vertical ? BuildVerticalLayout() : BuildHorizontalLayout();

      // Recorded only when the command has no options, so option views always take the full
      // rebuild path.
      _promptOnlyOrientation = ActiveCommand?.Options?.Count > 0 ? null : _activeOrientation;

      // Grouped as (vertical and at least 200 tall) or sidebar or floating or ExpandDockbar. Those
      // cases use the layout directly; for example, a docked-top 1000x40 bar without ExpandDockbar
      // gets the overflow panel.
      if (_activeOrientation == Orientation.Vertical &&
          _size.Height >= MinHeightForOverflow ||
        IsSideBar || IsFloating || CommandUI.Features.HasFlag(CommandUIFeatures.ExpandDockbar))
      {
        if (_overflowPanel != null)
          _overflowPanel.Content = null;

        Content = layout;
        return;
      }

      if (_overflowPanel == null)
      {
        // Created lazily once and reused. Key events are forwarded to the command line handlers so
        // typing still reaches the command while the panel has focus.
        _overflowPanel = new OverflowPanel
        {
          GetAvailableSize = () => GetAvailableSize?.Invoke(),
          GetContainer = () => OverflowContainer,
        };
        _overflowPanel.KeyDown += (sender, e) => CommandLineKeyDown(sender, e);
        _overflowPanel.KeyUp += (sender, e) => CommandLineKeyUp(sender, e);
      }

      _overflowPanel.Content = layout;

      Content = _overflowPanel;
    }

    DynamicLayout BuildVerticalLayout()
    {
      Size sp = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);
      Padding pad = RhinoLayout.Padding(RhinoLayout.PaddingType.RhinoPanel);

      // At 100 pixels wide or less the side padding is dropped to leave room for the controls.
      if (_size.Width <= CompactWidth)
        pad.Left = pad.Right = 0;

      DynamicLayout options = BuildVerticalOptions(true);

      var result = new DynamicLayout
      {
        Spacing = sp,
        Padding = pad,
        Width = CompactHeight
      };

      if (ShowActiveCommand)
        result.Add(_activeCommand);

      result.Add(_commandPrompt);
      result.Add(CommandLineInput);

      if (_hasAuxPrompt)
      {
        result.Add(_auxPrompt);
        // Add spacing
        result.Add(new Panel { Height = DefaultSpacing.Height });
      }

      // Options sit in a borderless Scrollable whose row has ScaleHeight, so it takes the
      // remaining height and scrolls when the options are taller.
      result.Add(
        new TableRow
        {
          Cells = {
            new Scrollable
            {
              Border = BorderType.None,
              Content = options,
            }
          },
          ScaleHeight = true
        }
      );

      MakeChildrenSameSize(result);

      return result;
    }

    protected DynamicLayout BuildVerticalOptions(bool addButtons = true)
    {
      var layout = new DynamicLayout
      {
        DefaultSpacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        Width = CompactHeight
      };

      List<Control> items = BuildOptions();
      foreach (Control item in items)
      {
        // Option buttons are centered and tagged with the "button" same-size group.
        if (item is Button)
          layout.Add(NewCenteredItem(item, "button"));
        else
          layout.Add(item);
      }

      if (addButtons)
      {
        // Width needed to show Cancel and Done side by side: both button widths plus panel padding
        // and one spacing. A wider panel gets them in one centered row; otherwise they are stacked
        // and share the "button" group with the option buttons.
        float width = _cancelButtonPreferredSize.Width + _doneButtonPreferredSize.Width +
                      RhinoLayout.Padding(RhinoLayout.PaddingType.RhinoPanel).Horizontal +
                      DefaultSpacing.Width;

        if (_size.Width > width)
        {
          _cancelButton.Properties[SameSizeProperty] = "cbtn";
          _doneButton.Properties[SameSizeProperty] = "cbtn";

          layout.Add(new Panel { Height = DefaultSpacing.Height });
          layout.Add(new TableLayout(
            new TableRow(null, _cancelButton, _doneButton,
              null))
          {
            Spacing = DefaultSpacing
          });
        }
        else
        {
          _cancelButton.Properties[SameSizeProperty] = "button";
          _doneButton.Properties[SameSizeProperty] = "button";

          layout.Add(new Panel { Height = DefaultSpacing.Height });
          layout.Add(NewCenteredItem(_cancelButton, "button"));
          layout.Add(NewCenteredItem(_doneButton, "button"));
        }
      }

      // Trailing space keeps the options packed at the top.
      layout.AddSpace();

      return layout;
    }

    DynamicLayout BuildHorizontalLayout()
    {
      Size spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      Control Spacer()
      {
        return new Panel { Size = spacing };
      }

      Padding padding = _activeOrientation == Orientation.Vertical && _size.Height > CompactHeight
        ? new Padding(0, 4)
        : Padding.Empty;

      var layout = new DynamicLayout
      {
        Spacing = spacing,
        Padding = padding
      };

      // Buttons can stack when the height exceeds both button heights plus spacing and padding.
      // For example, 24-pixel buttons with spacing 6 and no padding need a height above 54.
      bool twolines = _size.Height > _cancelButtonPreferredSize.Height + _doneButtonPreferredSize.Height + spacing.Height + padding.Vertical;

      // Header
      {
        layout.BeginHorizontal();
        layout.BeginVertical(null, new Size(spacing.Width, 0));
        layout.AddSpace();
        layout.BeginHorizontal();
        if (ShowActiveCommand && !string.IsNullOrEmpty(_activeCommand.Text))
          layout.Add(_activeCommand);
        layout.Add(_commandPrompt);
        if (_hasAuxPrompt)
          layout.Add(_auxPrompt);
        layout.Add(CommandLineInput);
        layout.EndHorizontal();
        layout.AddSpace();
        layout.EndVertical();
      }

      // Do a measure pass first so we can divide the available size between
      // the header part and the options part.
      // Result: wrapped option items
      List<Control> items;
      SizeF optionsAvailableSize;
      bool fit;
      DynamicLayout measureLayout;
      int rows;
      // Runs at most twice. If the options wrap to two or more rows while the buttons sit side by
      // side, it retries with the buttons stacked, which narrows the header and frees width for
      // the options. The second pass always breaks because twolines is then true.
      while (true)
      {
        // Header size
        float headerWidth = _commandPrompt.GetPreferredSize().Width + spacing.Width +
                            CommandLineInput.GetPreferredSize().Width + padding.Horizontal + spacing.Width * 3;

        if (ShowActiveCommand && !string.IsNullOrEmpty(_activeCommand.Text))
          headerWidth += _activeCommand.GetPreferredSize().Width + spacing.Width;

        if (_hasAuxPrompt)
          headerWidth += _auxPrompt.GetPreferredSize().Width + spacing.Width;

        // Okay & cancel
        if (twolines)
          headerWidth += Math.Max(_cancelButtonPreferredSize.Width, _doneButtonPreferredSize.Width) + spacing.Width;
        else
          headerWidth += _cancelButtonPreferredSize.Width + _doneButtonPreferredSize.Width + spacing.Width * 2;

        // Options are built on each pass, so measureLayout ends up holding the controls from the
        // final pass.
        items = BuildOptions();

        // Subtract header width from available width and account for padding
        optionsAvailableSize = new SizeF(_size.Width - headerWidth, _size.Height);
        optionsAvailableSize -= Padding.Size;
        optionsAvailableSize -= padding.Size;

        fit = false;

        // Measure and layout the options
        measureLayout = new DynamicLayout();
        measureLayout.AddSpace();
        measureLayout.BeginVertical(null, spacing);
        measureLayout.BeginHorizontal();
        // AddWrappedOptions leaves the last row open; it is closed after the loop.
        rows = AddWrappedOptions(measureLayout, items, optionsAvailableSize.Width, spacing);
        if (rows < 2 || twolines)
          break;

        twolines = true;
      }

      measureLayout.AddSpace();
      measureLayout.EndHorizontal();
      measureLayout.EndVertical();
      measureLayout.AddSpace();

      layout.Add(measureLayout);

      if (CommandUI.Features.HasFlag(CommandUIFeatures.ExpandDockbar))
      {
        // Uses the same wrapping rule as AddWrappedOptions to compute the options height, then
        // grows the dock band to fit.
        var height = GetOptionsHeight(items, optionsAvailableSize, spacing) + padding.Vertical;
        ResizeDockBar(height);
      }

      // Okay/cancel
      _cancelButton.Properties[SameSizeProperty] = "cbtn";
      _doneButton.Properties[SameSizeProperty] = "cbtn";

      if (!fit)
        layout.AddSpace();

      layout.BeginVertical(null, new Size(spacing.Width, 0));
      layout.AddSpace();
      // Buttons stack when stacking was chosen or the options wrapped; otherwise they share one
      // row.
      if (twolines || rows >= 2)
      {
        layout.Add(_cancelButton);
        layout.Add(Spacer());
        layout.Add(_doneButton);
      }
      else
      {
        layout.BeginHorizontal();
        layout.Add(_cancelButton);
        layout.Add(_doneButton);
        layout.EndHorizontal();
      }
      layout.AddSpace();
      layout.EndVertical();

      return layout;
    }

    protected bool IsDockedTopOrBottom
    {
      get
      {
        // False when the bar is not found in any dock band.
        var dockSiteBand = FindDockSiteBand(out _);
        return dockSiteBand?.IsDockedTopOrBottom ?? false;
      }
    }

    /// <summary>
    /// Grows the band unless reset is true. The first growth remembers the original band size for
    /// ResetDockBarSize. For example, with a band of 40 and options needing 90, it stores 40 and
    /// resizes by 50; a later reset resizes by 40 minus the current size. Floating bars, a missing
    /// band, and sites not docked top or bottom are left unchanged.
    /// </summary>
    void ResizeDockBar(float totalHeight, bool reset = false)
    {
      if (IsFloating)
        return;

      DockSiteBand band = FindDockSiteBand(out DockSiteBandItem item);

      if (band is null || item is null || !band.DockSite.IsDockedTopOrBottom)
        return;

      float barHeight = totalHeight;

      // A band already tall enough is left as is, and no original height is saved.
      if (!reset && band.Size >= barHeight)
        return;

      if (!reset && _lastBarHeight == null)
        _lastBarHeight = band.Size;

      band.ResizeBand(barHeight - band.Size);
    }

    /// <summary>
    /// Looks up the dock bar by id, its placement for this window, the dock site at that placement,
    /// and the first band holding the bar. It returns null with item null when any step fails.
    /// </summary>
    DockSiteBand FindDockSiteBand(out DockSiteBandItem item)
    {
      item = null;
      TabPanelDockBar dockBar = TabPanelDockBars.FromDockBarId(DockBarId);
      TabPanelDockBarPlacement placement = dockBar?.PlacementFromSerialNumber(WindowRuntimeSerialNumber);
      if (dockBar is null || placement is null)
        return null;

      TabPanelDockSite dockSite = TabPanelDockSites.FromRuntimeSerialNumber(WindowRuntimeSerialNumber)?.FromControlBarDockLocation(placement.DockLocation);
      if (dockSite is null)
        return null;

      DockSiteBand found = null;
      DockSiteBandItem foundItem = null;
      dockSite.Iterate((_, band) =>
      {
        // Iterate visits every band, so this guard keeps the first match.
        if (found != null) return;
        var bandItem = band.FromDockBar(dockBar);
        if (bandItem != null)
        {
          found = band;
          foundItem = bandItem;
        }
      });
      item = foundItem;
      return found;
    }

    /// <summary>
    /// Sums the tallest control of each simulated row. With available width 300, spacing 6 and
    /// items 100 wide and 20, 24 and 22 high, the first two fit (212) and the third (318) wraps,
    /// giving 24 + 22 = 46. An empty sequence gives 0.
    /// </summary>
    static float GetOptionsHeight(IEnumerable<Control> items, SizeF availableSize, Size spacing)
    {
      float width = 0f;
      float total = 0f;
      float rowHeight = 0f;

      foreach (var item in items)
      {
        var preferredSize = item.GetPreferredSize();

        if (width > 0 && width + preferredSize.Width + spacing.Width > availableSize.Width)
        {
          total += rowHeight;
          width = 0;
          rowHeight = 0;
        }

        width += preferredSize.Width + spacing.Width;
        rowHeight = Math.Max(rowHeight, preferredSize.Height);
      }

      total += rowHeight;

      return total;
    }

    /// <summary>
    /// The caller must already have begun a vertical and a horizontal section, and closes the last
    /// row itself. The count starts at 1 even when items is empty. The first item on a row never
    /// wraps, even if it is wider than availableWidth.
    /// </summary>
    protected static int AddWrappedOptions(DynamicLayout layout, IEnumerable<Control> items, float availableWidth, Size spacing)
    {
      float width = 0;
      var rows = 1;
      foreach (var item in items)
      {
        var preferredSize = item.GetPreferredSize();

        if (width > 0 && width + preferredSize.Width + spacing.Width > availableWidth)
        {
          layout.AddSpace();
          layout.EndHorizontal();
          layout.EndBeginVertical(null, spacing);
          layout.BeginHorizontal();
          width = 0;
          rows++;
        }

        layout.Add(item);
        width += preferredSize.Width + spacing.Width;
      }

      return rows;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
    }

    /// <summary>
    /// Clears the recorded orientation and restores any band height saved while options were shown.
    /// </summary>
    protected virtual void BuildPromptUI()
    {
      _promptOnlyOrientation = null;
      ResetDockBarSize();

      if (!IsSizing)
      {
        // Skipped during a resize so text the user is typing survives the rebuild.
        AutoCompleteEnabled = true;
        CommandLineInput.Text = string.Empty;
        CommandLineInput.PlaceholderText = Localization.LocalizeString("Command", 3706);
        CommandLineInput.ToolTip = string.Empty;
      }

      // Floating bars get 8 on every side. Docked bars get horizontal 4 only when wider than 100,
      // and vertical 4 when in a sidebar or taller than 30.
      var padding = IsFloating ? new Padding(8) :
        new Padding(_size.Width > CompactWidth ? 4 : 0,
          IsSideBar || _size.Height > CompactHeight ? 4 : 0);

      Content = new Panel
      {
        Padding = padding,
        Content = new TableLayout(
          null,
          CommandLineInput,
          null)
      };
    }

    /// <summary>
    /// Restores the band height saved by ResizeDockBar and forgets it; it does nothing when no
    /// height was saved.
    /// </summary>
    protected void ResetDockBarSize()
    {
      if (_lastBarHeight is null)
        return;

      ResizeDockBar(_lastBarHeight.Value, true);
      _lastBarHeight = null;
    }

    /// <summary>
    /// Tags the control with a same-size group key; a null or empty key leaves it untagged.
    /// </summary>
    protected virtual T SameSize<T>(T control, string sameSize) where T : Control
    {
      if (string.IsNullOrEmpty(sameSize))
        return control;

      control.Properties[SameSizeProperty] = sameSize;
      return control;
    }

    /// <summary>
    /// Walks the entries, gathering runs of items that may share a group: plain controls and pairs
    /// that allow side by side. A pair that disallows it flushes the current run and is emitted as
    /// label and control separately. Side padding is ignored at 100 pixels or narrower. Returns the
    /// flat control list.
    /// </summary>
    List<Control> LayoutOptions(List<OptionItem> entries)
    {
      var value = new LayoutOptionResult
      {
        cmdhGraphicalInterface = this,
        items = [],
        run = []
      };

      int padding = _size.Width <= CompactWidth ? 0 : RhinoLayout.Padding(RhinoLayout.PaddingType.RhinoPanel).Horizontal;
      value.availableWidth = _size.Width - padding;
      value.groupIndex = 0;

      foreach (var item in entries)
      {
        if (!item.IsPair || item.AllowSideBySide)
        {
          value.run.Add(item);
        }
        else
        {
          LayoutRun(0, value.run.Count, ref value);
          value.run.Clear();
          AddOptionPair(item, ref value);
        }
      }

      LayoutRun(0, value.run.Count, ref value);

      return value.items;
    }

    /// <summary>
    /// Creates one control per option of the active command; orientation overrides the one used for
    /// radio lists and horizontal label pairing. Returns an empty list when there are no options,
    /// and skips null options and those of type None. Each handler is attached after the initial
    /// value is set, so setting up a control posts no token.
    /// </summary>
    protected List<Control> BuildOptions(Orientation? orientation = null)
    {
      // Clicking an option label posts the option name, the same as typing it.
      Label CreateLabel(string label, string optionName)
      {
        return new StaticAlignedLabel
        {
          Style = ControlStyle,
          Text = label,
          TextAlignment = TextAlignment.Left,
          VerticalAlignment = VerticalAlignment.Center,
          AlwaysShowMnemonic = true
        }
        .With(p => p.MouseDown += (ca, cb) =>
        {
          PostTokenEvent(optionName, false, false);
        });
      }

      var entries = new List<OptionItem>();
      var options = ActiveCommand?.Options;

      if (options is null)
        return new List<Control>();

      var currentOrientation = orientation ?? _activeOrientation;
      // Under 100 pixels wide, pairs are marked as not allowed side by side so label and control
      // stack.
      bool narrow = _size.Width < CompactWidth;

      foreach (var commandLineOption in options)
      {
        if (commandLineOption == null)
          continue;

        var t = commandLineOption.OptionType;

        if (t == CommandLineOptionType.None)
          continue;

        var localName = commandLineOption.LocalNiceName;

        if (t == CommandLineOptionType.Toggle)
        {
          // Toggles with exactly two values and CanUseToggleButton become a toggle button or
          // checkbox. Other toggles with at least two values become a segmented or radio list, and
          // toggles with fewer values add nothing.
          var on = commandLineOption.CurrentToggleValue;

          if (commandLineOption.OptionValues is { Length: >= 2 })
          {
            if (commandLineOption.OptionValues.Length == 2)
            {
              var offValue = commandLineOption.OptionValues[0];
              var onValue = commandLineOption.OptionValues[1];

              if (commandLineOption.CanUseToggleButton)
              {
                if (_activeOrientation == Orientation.Horizontal && CommandUI.Features.HasFlag(CommandUIFeatures.SimpleControls))
                {
                  // Shows text such as "Name: value", using the varies text when values differ; it
                  // is checked only when on and not varying.
                  var val = commandLineOption.Varies ? OptionInfo.VariesText : on ? onValue : offValue;
                  var optionToggle = new ToggleButton
                  {
                    AlwaysShowMnemonic = true,
                    Style = ControlStyle,
                    Text = localName + ": " + val,
                    Checked = on && !commandLineOption.Varies
                  };

                  optionToggle.CheckedChanged += (s, e) =>
                  {
                    // Posts the opposite of the state captured when the control was built, as
                    // "Name=value", or just the name when that value is empty. The captured state
                    // does not change until the next rebuild.
                    string value = on ? offValue : onValue;

                    if (!string.IsNullOrEmpty(value))
                      PostTokenEvent(commandLineOption.LocalName + "=" + value, false, false);
                    else
                      PostTokenEvent(commandLineOption.LocalName, false, false);
                  };
                  entries.Add(optionToggle);
                }
                else
                {
                  var optionToggle = new CheckBox
                  {
                    AlwaysShowMnemonic = true,
                    Style = ControlStyle,
                    Text = localName,
                  };

                  if (commandLineOption.Varies)
                  {
                    // Varying values show the indeterminate checkbox state.
                    optionToggle.ThreeState = true;
                    optionToggle.Checked = null;
                  }
                  else
                    optionToggle.Checked = on;

                  optionToggle.CheckedChanged += (s, e) =>
                  {
                    string value = on ? offValue : onValue;

                    if (!string.IsNullOrEmpty(value))
                      PostTokenEvent(commandLineOption.LocalName + "=" + value, false, false);
                    else
                      PostTokenEvent(commandLineOption.LocalName, false, false);
                  };

                  entries.Add(optionToggle);
                }
                continue;
              }
            }

            if (CommandUI.Features.HasFlag(CommandUIFeatures.SimpleControls) && _activeOrientation == Orientation.Horizontal)
            {
              var optionList = new SegmentedButton
              {
                SelectionMode = SegmentedSelectionMode.Single,
                Style = ControlStyle,
              };

              foreach (var value in commandLineOption.OptionValues)
                optionList.Items.Add(new ButtonSegmentedItem { Text = CommandUI.GetNiceName(value) });

              // On selects index 1, off index 0, and varying values select nothing.
              optionList.SelectedIndex = commandLineOption.Varies ? -1 : on ? 1 : 0;
              optionList.SelectedIndexChanged += (_, _) =>
              {
                // Posts "Name=value" for the value at the selected index.
                var value = commandLineOption.OptionValues?[optionList.SelectedIndex];
                PostTokenEvent(commandLineOption.LocalName + "=" + value, false, false);
              };
              entries.Add(CreateLabel(localName, commandLineOption.LocalName));
              entries.Add(optionList);
            }
            else
            {
              var optionList = new RadioButtonList()
              {
                Orientation = currentOrientation,
                Style = ControlStyle,
              };

              foreach (var value in commandLineOption.OptionValues)
                optionList.Items.Add(CommandUI.GetNiceName(value));

              optionList.SelectedIndex = commandLineOption.Varies ? -1 : on ? 1 : 0;
              optionList.SelectedIndexChanged += (_, _) =>
              {
                var value = commandLineOption.OptionValues?[optionList.SelectedIndex];
                PostTokenEvent(commandLineOption.LocalName + "=" + value, false, false);
              };
              // Side by side is disallowed, so radio lists always stack the label above the list.
              entries.Add(new OptionItem(
                label: CreateLabel(localName, commandLineOption.LocalName),
                control: optionList,
                allowSideBySide: false
              ));
            }
          }
        }
        else if (t == CommandLineOptionType.List)
        {
          var optionList = new DropDown
          {
            Style = ControlStyle,
          };

          if (commandLineOption.ListValues != null)
          {
            foreach (var value in commandLineOption.ListValues)
            {
              var niceName = CommandUI.GetNiceName(value);
              // Each item shows the nice name and is keyed by the raw value, which is what gets
              // posted.
              optionList.Items.Add(niceName, value);
            }

            optionList.SelectedIndex = commandLineOption.CurrentListOptionIndex;
          }

          if (commandLineOption.Varies)
          {
            // For varying values, a keyless varies item is inserted at the top and selected;
            // choosing it posts nothing because its key is empty.
            var item = new ListItem { Text = OptionInfo.VariesText };

            optionList.Items.Insert(0, item);
            optionList.SelectedIndex = 0;
          }

          optionList.SelectedIndexChanged += (_, _) =>
          {
            var value = optionList.SelectedKey?.ToString();

            if (string.IsNullOrEmpty(value))
              return;

            PostTokenEvent(commandLineOption.LocalName + "=" + value, false, false);
          };

          var label = CreateLabel(localName, commandLineOption.LocalName);
          // Horizontal mode wraps the label, with a colon, and the list in a one-row table that
          // counts as a plain control; vertical mode creates a pair.
          if (currentOrientation == Orientation.Horizontal)
          {
            label.Text += ":";
            entries.Add(new TableLayout(
              new TableRow(label, optionList))
            {
              Spacing = DefaultSpacing
            });
          }
          else
            entries.Add(new(label, optionList, !narrow));
        }
        else if (t == CommandLineOptionType.Color)
        {
          ColorPicker colorPicker = new ColorPicker
          {
            AllowAlpha = commandLineOption.AllowAlpha,
            Style = ControlStyle
          };
          // White is shown when the option has no color value.
          if (commandLineOption.ColorOptionValue.HasValue)
            colorPicker.Value = commandLineOption.ColorOptionValue.Value;
          else
            colorPicker.Value = Colors.White;
          colorPicker.ValueChanged += (s, e) =>
          {
            Color c = colorPicker.Value;
            // Posts "Name=R,G,B", adding alpha only when allowed and not 255. For example,
            // 255,128,0 at alpha 128 gives "Name=255,128,0,128".
            string strValue = string.Format("{0},{1},{2}", c.Rb, c.Gb, c.Bb);
            if (colorPicker.AllowAlpha && c.Ab != 255)
              strValue += string.Format(",{0}", c.Ab);
            PostTokenEvent(commandLineOption.LocalName + "=" + strValue, false, false);
          };

          Label label = CreateLabel(localName, commandLineOption.LocalName);
          if (commandLineOption.Varies)
          {
            label.Text = label.Text + " (" + OptionInfo.VariesText + ")";
            colorPicker.ToolTip = OptionInfo.VariesText;
          }
          if (currentOrientation == Orientation.Horizontal)
          {
            TableLayout tl = new TableLayout(
              new TableRow(label, colorPicker))
            {
              Spacing = DefaultSpacing
            };
            entries.Add(tl);
          }
          else
          {
            entries.Add(new OptionItem(
              label: label,
              control: colorPicker,
              allowSideBySide: !narrow
            ));
          }
        }
        else if (t == CommandLineOptionType.Number)
        {
          // Integer options get 0 decimal places; others get up to 10.
          var stepper = new NumericUpDownWithUnitParsing(true)
          {
            Width = 80,
            MaximumDecimalPlaces = commandLineOption.IsIntegerNumberValue ? 0 : 10,
            Style = ControlStyle
          };

          if (commandLineOption.CurrentNumericValue != RhinoMath.UnsetValue)
            stepper.Value = commandLineOption.CurrentNumericValue;

          // When the value is unset or varies, empty alternate text is shown until the value
          // changes, so no number appears.
          if (commandLineOption.CurrentNumericValue == RhinoMath.UnsetValue || commandLineOption.Varies)
          {
            if (commandLineOption.Varies)
              stepper.PlaceholderText = OptionInfo.VariesText;
            stepper.AlternateText = string.Empty;

            stepper.HideAlternateTextWhenValueChanges = true;
            stepper.IsAlternateTextVisible = true;
          }

          if (commandLineOption.NumericLowerLimit != RhinoMath.UnsetValue)
            stepper.MinValue = commandLineOption.NumericLowerLimit;

          if (commandLineOption.NumericUpperLimit != RhinoMath.UnsetValue)
            stepper.MaxValue = commandLineOption.NumericUpperLimit;

          // Integers step by 1; others step by 0.1 when the stepper's range spans at most 10.
          if (commandLineOption.IsIntegerNumberValue)
            stepper.Increment = 1;
          else if (Math.Abs(stepper.MaxValue - stepper.MinValue) <= 10)
            stepper.Increment = 0.1;

          if (commandLineOption.NumericFormat == 1)
          {
            stepper.SetFormatUnitSystem(Document);
          }

          // StepperDone stops the timer, clears the pending mouse-leave commit and posts
          // "Name=value" if the stepper is still loaded. It runs on Enter, on focus loss, on the
          // mouse leaving the panel, or 0.4 seconds after a mouse step is released.
          bool steppedWithMouse = false;
          UITimer stepDelay = new() { Interval = StepperApplyDelay };
          void StepperDone()
          {
            stepDelay.Stop();
            _mouseLeaveAction = null;
            steppedWithMouse = false;
            if (!stepper.Loaded) return;
            PostTokenEvent(string.Format("{0}={1}", commandLineOption.LocalName, stepper.Value), false, false);
          }
          stepDelay.Elapsed += delegate
          {
            StepperDone();
          };
          stepper.ValueChanged += (s, e) =>
          {
            _mouseLeaveAction = StepperDone;
            // Marks changes made by the stepper arrows while a mouse button is down, so release
            // starts the delay timer.
            if (e is NumericUpDownWithUnitParsingEventArgs { StepperArgs: not null } && Mouse.Buttons != MouseButtons.None)
              steppedWithMouse = true;
            // Focusing the stepper on change ensures a later focus loss commits the value.
            if (!stepper.HasFocus)
              stepper.Focus();
          };
          stepper.MouseUp += (_, _) =>
          {
            if (steppedWithMouse)
            {
              // Stop then Start restarts the delay, so rapid clicks post once, 0.4 seconds after
              // the last release.
              stepDelay.Stop();
              stepDelay.Start();
            }
          };
          stepper.UnLoad += delegate
          {
            // Stopping on unload keeps the timer from firing after the stepper leaves the layout.
            stepDelay.Stop();
          };
          stepper.LostFocus += (_, _) =>
          {
            StepperDone();
          };
          stepper.KeyDown += (_, e) =>
          {
            if (e.KeyData == Keys.Enter)
              StepperDone();
          };
          Label lbl = CreateLabel(localName, commandLineOption.LocalName);
          if (currentOrientation == Orientation.Horizontal)
          {
            TableLayout tl = new TableLayout(
              new TableRow(lbl, stepper))
            {
              Spacing = DefaultSpacing
            };
            entries.Add(tl);
          }
          else
          {
            entries.Add(new OptionItem(
              label: lbl,
              control: stepper,
              allowSideBySide: !narrow
            ));
          }
        }
        else
        {
          // Every other option type becomes a button posting the option name. With a simple value,
          // simple-controls mode shows "Name: value" on the button; otherwise a text box follows
          // that posts the name and then its text.
          var button = new Button
          {
            AlwaysShowMnemonic = true,
            Style = ControlStyle,
            Text = localName,
          };
          button.Click += (s, e) => PostTokenEvent(commandLineOption.LocalName, false, false);
          entries.Add(button);

          if (!string.IsNullOrEmpty(commandLineOption.SimpleOptionValue))
          {
            if (CommandUI.Features.HasFlag(CommandUIFeatures.SimpleControls))
            {
              button.Text = localName + ": " + commandLineOption.Value;
            }
            else
            {
              var optionValue = new TextBox { Style = ControlStyle };
              void OptionValueChanged()
              {
                _mouseLeaveAction = null;
                if (!optionValue.Loaded) return;
                // For varying options, empty text posts nothing, so an untouched placeholder does
                // not overwrite the values.
                if (commandLineOption.Varies && string.IsNullOrEmpty(optionValue.Text)) return;
                PostTokenEvent(commandLineOption.LocalName, false, false);
                if (!string.IsNullOrEmpty(optionValue.Text))
                  PostTokenEvent(optionValue.Text, false, false);
              }
              if (commandLineOption.Varies)
                optionValue.PlaceholderText = OptionInfo.VariesText;
              else
                optionValue.Text = commandLineOption.SimpleOptionValue;
              optionValue.TextChanged += (_, _) =>
              {
                // Typing only arms the mouse-leave commit; focus loss and Enter commit directly.
                _mouseLeaveAction = OptionValueChanged;
              };
              optionValue.LostFocus += (_, _) => OptionValueChanged();
              optionValue.KeyDown += (_, e) =>
              {
                if (e.KeyData == Keys.Enter)
                  OptionValueChanged();
              };
              entries.Add(optionValue);
            }
          }
        }
      }
      return LayoutOptions(entries);
    }

    #region Private Helpers

    /// <summary>
    /// Label and control are added as separate items, so the vertical layout stacks them on
    /// separate rows.
    /// </summary>
    void AddOptionPair(OptionItem item, ref LayoutOptionResult value)
    {
      value.items.Add(item.Label);
      value.items.Add(item.Control);
    }

    /// <summary>
    /// A one-row table whose label carries the group key, so labels in the same run get the same
    /// width; a null key leaves it untagged.
    /// </summary>
    void AddOptionPair(OptionItem item, string sameSize, ref LayoutOptionResult value)
    {
      value.items.Add(new TableLayout(
          new TableRow(
            SameSize(item.Label, sameSize),
            item.Control
          )
        )
        { Spacing = DefaultSpacing }
      );
    }

    /// <summary>
    /// Handles run[start..start+count). A pair too wide on its own splits the run into the part
    /// before, that pair stacked, and the rest. If the widest label plus any control exceeds the
    /// width, the widest-label pair goes alone and the run splits around it. Otherwise, with more
    /// than one pair, all share group "labelN". For example, with width 200, spacing 6, labels 60
    /// and 120, and controls 80 and 70, 120+6+80 = 206 exceeds 200, so the 120 pair is separated.
    /// </summary>
    private void LayoutRun(int start, int count, ref LayoutOptionResult value)
    {
      if (count <= 0) return;

      int end = start + count;

      float maxLabelwidth = 0;
      int maxLabelindex = start;
      int pairs = 0;

      for (int i = start; i < end; i++)
      {
        if (!value.run[i].IsPair)
          continue;

        if (value.run[i].LabelWidth + DefaultSpacing.Width + value.run[i].ControlWidth > value.availableWidth)
        {
          LayoutRun(start, i - start, ref value);
          AddOptionPair(value.run[i], ref value);
          LayoutRun(i + 1, end - i - 1, ref value);
          return;
        }
        pairs++;
        if (value.run[i].LabelWidth > maxLabelwidth)
        {
          maxLabelwidth = value.run[i].LabelWidth;
          maxLabelindex = i;
        }
      }
      for (int i = start; i < end; i++)
      {
        if (!value.run[i].IsPair)
          continue;

        if (maxLabelwidth + DefaultSpacing.Width + value.run[i].ControlWidth > value.availableWidth)
        {
          LayoutRun(start, maxLabelindex - start, ref value);
          AddOptionPair(value.run[maxLabelindex], null, ref value);
          LayoutRun(maxLabelindex + 1, end - maxLabelindex - 1, ref value);
          return;
        }
      }
      // A single pair gets no group key, since it has nothing to align with.
      string sameSize = pairs > 1 ? "label" + value.groupIndex++ : null;
      for (int i = start; i < end; i++)
      {
        if (value.run[i].IsPair)
          AddOptionPair(value.run[i], sameSize, ref value);
        else
          value.items.Add(value.run[i].Control);
      }
    }

    #endregion

    protected override void OnCommandTextChanged()
    {
      base.OnCommandTextChanged();

      var types = GetAcceptedCommandTypes();
      // Done is enabled when text is typed, a second prompt is shown, points or vectors are
      // accepted, or the command has a default.
      _doneButton.Enabled = !string.IsNullOrEmpty(CommandLineInput.Text) || _hasAuxPrompt ||
        types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.SnapPoint)
        || types.HasFlag(UnsafeNativeMethods.AcceptedCommandValue.Vector)
        || !string.IsNullOrEmpty(ActiveCommand?.Default);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The overflow panel is created here and may not be current Content when disposal happens,
        // so it is disposed explicitly.
        _overflowPanel?.Dispose();
        _overflowPanel = null;
      }

      base.Dispose(disposing);
    }
  }
}
