/*
 * Shows the active command prompt as a dockable panel and sends user input back to native code as
 * token events. Register creates the dock bar once, and each dock bar gets a new CommandLine.
 * After load, a native callback delivers each prompt, its default and its options; OnCommandPrompt
 * converts them and BuildUi rebuilds the layout from them. Typing, Enter, Escape and option
 * controls post tokens or escape events through the native prompt watcher. The layout switches
 * between stacked rows and a single row when the panel's aspect ratio changes, and command begin
 * and end events update the command label or reset to the idle layout.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Rhino.UI.Internal.DockBars
{
  using Runtime = Rhino.Runtime;
  using Command = Rhino.Commands.Command;
  [Guid("b46c0d79-80c8-4eb1-9a07-654919fdc6c7")]
  [RhinoPanelStyle(PanelStyles.All)]
  class CommandLine : Panel
  {
    /// <summary>
    /// Set only when TabPanelDockBars.Create succeeds, so a failed creation is tried again on the
    /// next Register call.
    /// </summary>
    private static bool _registerd;

    /// <summary>
    /// Registers the <see cref="CommandLine"/> dock tab.
    /// </summary>
    internal static void Register()
    {
      if (_registerd) return;
      // The dock bar starts hidden and floating at 100x500, and the factory ignores the window
      // serial number, building a new panel each time.
      _registerd = TabPanelDockBars.Create(
        DockBarId,
        "Command", "Command",
        new TabPanelDockBarPlacement()
        {
          Visible = false,
          DockLocation = ControlBarDockLocation.Floating,
          MostRecentDockLocation = ControlBarDockLocation.Left,
          FloatSize = new Size(100, 500),
          DockBandSize = new Size(30, 1),
          DockBandItemSize = new Size(60, 60)
        },
        windowRuntimeSerialnumber => new CommandLine()
        );
    }

    /// <summary>
    /// Remembered so OnSizeChanged rebuilds the layout only when the orientation actually flips,
    /// not on every resize.
    /// </summary>
    private Orientation _activeOrientation;
    private SearchBox _commandLineInput;
    private Label _activeCommand;
    private Label _commandPrompt;

    internal static Guid DockBarId => typeof(CommandLine).GUID;

    /// <summary>
    /// Installs the native prompt callback; OnUnLoad passes null to remove it again.
    /// </summary>
    [DllImport("rhcommon_c", EntryPoint = "CRhCommandPromptWatcher_SetCallback", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CRhCommandPromptWatcher_SetCallback(CommandPromptCallback callback);

    public CommandLine()
    {
      // A 150x250 starting size is taller than wide, which matches the vertical orientation set
      // next.
      Size = new Size(150, 250);

      _activeOrientation = Orientation.Vertical;

      _commandLineInput = new SearchBox();
      _commandLineInput.KeyDown += CommandLineInputKeyDown;
      _commandLineInput.TextChanged += CommandLineInputTextChanged;

      _activeCommand = new StaticAlignedLabel();
      _activeCommand.Font = Rhino.Resources.EtoFonts.NormalBoldFont;
      _activeCommand.Text = "Command:";

      _commandPrompt = new StaticAlignedLabel();
      _commandPrompt.Text = "CommandPrompt";

      // Null arguments produce an empty option list and no prompt, so BuildUiHelper shows the idle
      // layout with only the input box.
      BuildUi(null, null, null);

      // The bold label shows the running command's local name; when the command ends the panel
      // returns to the idle layout.
      Command.BeginCommand += (s, e) => _activeCommand.Text = e.CommandLocalName;
      Command.EndCommand += (s, e) => BuildUi(null, null, null);
    }

    /// <summary>
    /// Inside a command, text is posted on every change, but only while a point is being picked,
    /// with both flags true. Outside a command, text is posted only once it ends in a space, and it
    /// is trimmed first: typing "Line " posts "Line", while "Line" alone posts nothing.
    /// Whitespace-only text is never posted.
    /// </summary>
    private void CommandLineInputTextChanged(object sender, EventArgs e)
    {
      string token = _commandLineInput.Text;
      if (string.IsNullOrEmpty(token))
        return;

      if (Command.InCommand())
      {
        var doc = RhinoDoc.ActiveDoc;
        if (doc != null && RhinoGet.InGetPoint(doc))
        {
          UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(
            token,
            true, true);
        }
      }
      // only send a token event if a space was just input
      else if (token.EndsWith(" "))
      {
        token = token.Trim();
        if (!string.IsNullOrWhiteSpace(token))
          UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(token, false, false);
      }
    }

    /// <summary>
    /// Enter posts the whole text as typed, even when it is empty, and Escape posts an escape
    /// event; both then clear the box. The two key checks are independent.
    /// </summary>
    private void CommandLineInputKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Keys.Enter)
      {
        var token = _commandLineInput.Text;
        UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(token, false, false);
        _commandLineInput.Text = "";
      }

      if (e.Key == Keys.Escape)
      {
        UnsafeNativeMethods.CRhCommandPromptWatcher_PostEnterEscapeEvent(false);
        _commandLineInput.Text = "";
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      // The delegate is kept in a field so it stays reachable while native code holds the function
      // pointer; the garbage collector does not track that pointer.
      m_CommandPrompt = OnCommandPrompt;
      CRhCommandPromptWatcher_SetCallback(m_CommandPrompt);
      base.OnLoadComplete(e);
    }

    protected override void OnUnLoad(EventArgs e)
    {
      CRhCommandPromptWatcher_SetCallback(null);
      base.OnUnLoad(e);
    }

    /// <summary>
    /// The native option count sizes the array, and each native option at index 0 to count-1 is
    /// copied into a managed CommandLineOption before the layout is rebuilt from them.
    /// </summary>
    private void OnCommandPrompt(IntPtr ptrPrompt, IntPtr ptrPromptDefault, IntPtr commandOptions)
    {
      string prompt = StringWrapper.GetStringFromPointer(ptrPrompt);
      string promptDefault = StringWrapper.GetStringFromPointer(ptrPromptDefault);

      var optionCount = UnsafeNativeMethods.CRhCommandOptionArray_Count(commandOptions);
      var options = new CommandLineOption[optionCount];
      for (int i = 0; i < optionCount; i++)
      {
        var option = UnsafeNativeMethods.CRhCommandOptionArray_Get(commandOptions, i);
        options[i] = Runtime.Interop.CommandLineOptionFromNativePointer(option);
      }

      BuildUi(prompt, promptDefault, options);
    }

    private delegate void CommandPromptCallback(IntPtr prompt, IntPtr promptDefault, IntPtr commandOptions);
    private CommandPromptCallback m_CommandPrompt;

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Only need to do the additional layout if the orientation changes
      var newOrientation = Width > Height ? Orientation.Horizontal : Orientation.Vertical;
      if (newOrientation == _activeOrientation)
        return;
      _activeOrientation = newOrientation;
      BuildUiHelper();
    }

    /// <summary>
    /// Stores the prompt for later rebuilds, sizes the input box, and keeps holders only for
    /// non-String options. In vertical mode the input fills the width minus 8, so a 150-wide panel
    /// gets 142; a width of 8 or less leaves the input's width unchanged. In horizontal mode the
    /// input is fixed at 100.
    /// </summary>
    private void BuildUi(string prompt, string promptDefault, CommandLineOption[] commandLineOptions)
    {
      _commandLineInput.Focus();
      _activePrompt = prompt;
      _activePromptDefault = promptDefault;

      var max = Width - 8;
      if (_activeOrientation == Orientation.Vertical && max > 0)
        _commandLineInput.Width = max;
      if (_activeOrientation == Orientation.Horizontal)
        _commandLineInput.Width = 100;

      // A new list replaces the previous prompt's options each time, so stale options never carry
      // over.
      _activeOptions = new List<OptionHolder>();
      if (commandLineOptions != null)
      {
        foreach (var option in commandLineOptions)
        {
          if (option.OptionType == CommandLineOptionType.String)
            continue;

          _activeOptions.Add(new OptionHolder(option));
        }
      }

      BuildUiHelper();
    }

    private void BuildUiHelper()
    {
      // Guards rebuilds that arrive before BuildUi has created the option list.
      if (_activeOptions == null)
        return;

      // With no prompt and no options, only the input box is shown, and the trailing null row
      // absorbs the leftover height.
      if (string.IsNullOrWhiteSpace(_activePrompt) && _activeOptions.Count == 0)
      {
        _commandLineInput.PlaceholderText = "Command:";
        Content = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Panel) {
          Rows = { NewFullRow(_commandLineInput), null }
        };
      }
      else
      {
        string dockPrompt = _activePrompt;
        if (!string.IsNullOrWhiteSpace(_activePromptDefault))
        {
          // A prompt "Radius" with default "5" displays as "Radius<5>".
          dockPrompt += "<" + _activePromptDefault + ">";
        }
        _commandLineInput.PlaceholderText = "";
        _commandPrompt.Text = dockPrompt;
        _commandLineInput.Text = "";

        var rootLayout = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Panel);
        rootLayout.SuspendLayout();

        // The row exists only in horizontal mode. Vertical mode stacks prompt, input, a 5-pixel
        // spacer and the command label as separate rows, while horizontal mode places them as
        // cells of one row.
        var horizontalRow = _activeOrientation == Orientation.Horizontal ? new TableRow() : null;
        if (horizontalRow != null)
          rootLayout.Rows.Add(horizontalRow);

        if (horizontalRow == null)
        {
          rootLayout.Rows.Add(NewFullRow(_commandPrompt));
          rootLayout.Rows.Add(NewFullRow(_commandLineInput));
          rootLayout.Rows.Add(new Label() { Text = "", Height = 5 });
          rootLayout.Rows.Add(NewFullRow(_activeCommand));
        }
        else
        {
          horizontalRow.Cells.Add(_commandPrompt);
          horizontalRow.Cells.Add(_commandLineInput);
          horizontalRow.Cells.Add(new Label() { Text = " " });
          horizontalRow.Cells.Add(_activeCommand);
        }

        var commandOptionTableLayout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Panel);
        commandOptionTableLayout.SuspendLayout();

        // In vertical mode the option table gets its own full-width row with one centered control
        // per row; in horizontal mode the controls become cells of a single option row.
        var optionRow = horizontalRow == null ? null : new TableRow();
        if (optionRow == null)
        {
          rootLayout.Rows.Add(NewFullRow(commandOptionTableLayout));
        }
        else
        {
          horizontalRow.Cells.Add(commandOptionTableLayout);
        }

        List<Control> optionControls = new List<Control>();

        foreach (var opt in _activeOptions)
        {
          // Special option types do not have buttons
          switch (opt.OptionType)
          {
            case CommandLineOptionType.String:
              continue;
          }

          var text = opt.LocalName;
          Button button;
          switch (opt.OptionType)
          {
            // A toggle becomes a check box only when its values are off/no and on/yes, ignoring
            // case. For example, "Off"/"On" gives a check box, while "Left"/"Right" gives a
            // drop-down with "Name: Left" and "Name: Right". The check box posts just the option
            // name; the drop-down posts the name and then the chosen value.
            case CommandLineOptionType.Toggle:
              var current = opt.CurrentToggleValue;
              // OptionValues is filled only for toggle holders and is ordered off, then on.
              var offValue = opt.OptionValues[0];
              var onValue = opt.OptionValues[1];
              var isOnOffToggle = string.Equals(offValue, "off", StringComparison.OrdinalIgnoreCase) || string.Equals(offValue, "no", StringComparison.OrdinalIgnoreCase);
              isOnOffToggle = isOnOffToggle && (string.Equals(onValue, "on", StringComparison.OrdinalIgnoreCase) || string.Equals(onValue, "yes", StringComparison.OrdinalIgnoreCase));
              if (isOnOffToggle)
              {
                var optionToggle = new CheckBox();
                optionToggle.Text = text;
                optionToggle.Checked = current;
                optionToggle.CheckedChanged += (s, e) => UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(text, false, false);
                optionControls.Add(optionToggle);
              }
              else
              {
                var optionList = new DropDown();
                optionList.Items.Add(text + ": " + offValue);
                optionList.Items.Add(text + ": " + onValue);
                optionList.SelectedIndex = current ? 1 : 0;
                optionList.SelectedIndexChanged += (s, e) =>
                {
                  UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(text, false, false);
                  if (optionList.SelectedIndex == 0)
                    UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(offValue, false, false);
                  else
                    UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(onValue, false, false);
                };
                optionControls.Add(optionList);
              }
              break;
            // Each list item is prefixed with "name: ", and the handler removes that prefix by
            // length: with text "Mode", the item "Mode: Fast" yields Substring(6), which is
            // "Fast". The handler posts the option name and then that value.
            case CommandLineOptionType.List:
              var optionList2 = new DropDown();
              foreach (var value in opt.ListValues)
              {
                optionList2.Items.Add(text + ": " + value);
              }
              optionList2.SelectedIndex = opt.CurrentListOptionIndex;
              optionList2.SelectedIndexChanged += (s, e) =>
              {
                UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(text, false, false);
                var selectedItem = optionList2.SelectedValue.ToString();
                selectedItem = selectedItem.Substring(text.Length + ": ".Length);
                UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(selectedItem, false, false);
              };
              optionControls.Add(optionList2);
              break;
            default:
              // Options with a numeric value other than RhinoMath.UnsetValue show a label and a
              // stepper holding the current value; all others become a button that posts the
              // option name.
              if (opt.CurrentNumericValue != RhinoMath.UnsetValue)
              {
                var layout = new StackLayout()
                {
                  Orientation = Orientation.Horizontal,
                  Items = {
                    new StaticAlignedLabel(){
                      Text = text,
                      TextAlignment = TextAlignment.Left,
                      VerticalAlignment = VerticalAlignment.Top
                    },
                    new NumericStepper(){
                      Value = opt.CurrentNumericValue
                    }
                  }
                };
                optionControls.Add(layout);
              }
              else
              {
                button = new Button();
                button.Text = text;
                button.Click += (s, e) => UnsafeNativeMethods.CRhCommandPromptWatcher_PostTokenEvent(text, false, false);
                optionControls.Add(button);
              }
              break;
          }
        }

        // Put stuff in the table
        foreach (var control in optionControls)
          if (optionRow == null) commandOptionTableLayout.Rows.Add(NewCenteredItem(control));
          else optionRow.Cells.Add(control);
        // The trailing null cell takes up the leftover width, so the option controls stay packed
        // to the left.
        optionRow?.Cells.Add(null);
        
        if (optionRow != null) commandOptionTableLayout.Rows.Add(optionRow);
        // The final null row absorbs leftover height in the root layout.
        rootLayout.Rows.Add(null);
        
        // Layout resumes only after every row and cell is added, and the new tree replaces Content
        // last.
        commandOptionTableLayout.ResumeLayout();
        rootLayout.ResumeLayout();
        Content = rootLayout;
      }

    }

    /// <summary>
    /// The cell is created with scaling on, so the control stretches across the panel width.
    /// </summary>
    private static TableRow NewFullRow(Control control) => new TableRow(new TableCell(control, true));

    /// <summary>
    /// Empty cells on both sides of the control center it horizontally, with no padding or spacing
    /// of its own.
    /// </summary>
    private static TableLayout NewCenteredItem(Control control)
    {
      var layout = new TableLayout();
      layout.Padding = 0;
      layout.Spacing = Size.Empty;
      layout.Rows.Add(new TableRow(new TableCell[]
      {
        null,
        control,
        null
      }));

      return layout;
    }

    private string _activePrompt;
    private string _activePromptDefault;
    private List<OptionHolder> _activeOptions;

    /// <summary>
    /// Copies what the layout needs from a CommandLineOption when the holder is created. A missing
    /// toggle value counts as false; OptionValues is set only for toggles and ListValues only for
    /// lists, while the numeric value is read for every type.
    /// </summary>
    private class OptionHolder
    {
      public OptionHolder(CommandLineOption option)
      {
        OptionType = option.OptionType;
        LocalName = option.LocalName;
        if (OptionType == CommandLineOptionType.Toggle)
        {
          CurrentToggleValue = false;

          if (option.CurrentToggleValue.HasValue && option.CurrentToggleValue.Value)
            CurrentToggleValue = true;
          string offValue, onValue;
          option.ToggleValues(false, out offValue, out onValue);
          OptionValues = new string[] { offValue, onValue };
        }
        if (OptionType == CommandLineOptionType.List)
        {
          ListValues = option.ListOptions(false);
          CurrentListOptionIndex = option.CurrentListOptionIndex;
        }
        CurrentNumericValue = option.CurrentNumericValue;
      }

      public CommandLineOptionType OptionType { get; private set; }
      public string LocalName { get; private set; }
      public bool CurrentToggleValue { get; private set; }
      public string[] OptionValues { get; private set; }
      public string[] ListValues { get; private set; }
      public double CurrentNumericValue { get; private set; }
      public int CurrentListOptionIndex { get; private set; }
    }
  }
}
