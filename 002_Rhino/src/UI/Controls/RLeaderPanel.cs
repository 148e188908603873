/*
 * Builds the Eto properties panel for leader annotations by adding leader-specific controls to the
 * base annotation panel's layouts, each bound to an RLeaderViewModel data context. Outside create
 * mode, arrow size and landing length edits are committed through the view model's CommitProperty.
 * On Windows this happens on focus loss, or when a command starts while one of those boxes still
 * has focus; on other platforms it happens when typing or stepping finishes. OnBeginCommand is
 * subscribed on focus gain and removed before each commit, so subscriptions do not pile up.
 * Alignment controls go into the text area layout, and the remaining leader settings go into a
 * "More properties" expander.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.ViewModels;
using System;
using Command = Rhino.Commands.Command;

namespace Rhino.UI.Controls
{
  class RLeaderPanel : AnnotationPanel
  {
    /// <summary>
    /// Kept as a field so OnBeginCommand can test its focus and commit its value.
    /// </summary>
    NumericUpDownWithUnitParsing m_size_up_down;
    EmphasizedBorderControl<NumericUpDownWithUnitParsing> m_landing_length_up_down;
    /// <summary>
    /// Emphasized whenever at least one leader property inside it is overridden.
    /// </summary>
    EmphasizedExpander leaderExpander;

    /// <summary>
    /// Runs when a command begins, so that a value still being edited is committed before the
    /// command acts on the leader. The handler unsubscribes first, and the commit methods
    /// unsubscribe again, which is a harmless no-op on a C# event. It then re-subscribes while
    /// focus remains, leaving exactly one subscription for the next command. If neither box has
    /// focus, it stays unsubscribed until the next GotFocus.
    /// </summary>
    void OnBeginCommand(object sender, CommandEventArgs e)
    {
      // remove the event
      Command.BeginCommand -= OnBeginCommand;

      // check for null
      if (!(DataContext is RLeaderViewModel))
        return;

      // focus check for size
      if (m_size_up_down.HasFocus)
      {
        OnSizeUpDownLostFocus();
        // Focus has not moved, so a later LostFocus will still commit; re-subscribing also catches
        // another command started first.
        Command.BeginCommand += OnBeginCommand;
      }
      // focus check for landing length
      else if (m_landing_length_up_down.HasFocus)
      {
        OnLandingLengthUpDownLostFocus();
        Command.BeginCommand += OnBeginCommand;
      }
    }

    /// <summary>
    /// Commits the arrow size through the view model, using EpsilonEquals as the comparison, with a
    /// localized description string. Unsubscribing here pairs each GotFocus subscription with one
    /// removal, including when the commit is triggered by LostFocus rather than by a command.
    /// </summary>
    void OnSizeUpDownLostFocus()
    {
      // remove the event
      Command.BeginCommand -= OnBeginCommand;

      // check for a null view model
      if (!(DataContext is AnnotationViewModel annotationViewModel))
        return;

      // update
      annotationViewModel.CommitProperty<Leader, double>
        (
          leader => leader.LeaderArrowSize,
          Annotations.Functions.EpsilonEquals,
          Localization.LocalizeString("Leader Arrow Size property change", 245)
        );
    }

    /// <summary>
    /// Same commit sequence as OnSizeUpDownLostFocus, applied to the leader landing length.
    /// </summary>
    void OnLandingLengthUpDownLostFocus()
    {
      // remove the event
      Command.BeginCommand -= OnBeginCommand;

      // check for a null view model
      if (!(DataContext is AnnotationViewModel annotationViewModel))
        return;

      annotationViewModel.CommitProperty<Leader, double>
        (
          leader => leader.LeaderLandingLength,
          Annotations.Functions.EpsilonEquals,
          Localization.LocalizeString("Leader Landing Length property change", 247)
        );
    }

    /// <summary>
    /// Builds and binds every control, then places them into layouts created by the base
    /// constructor, so the base layouts must exist before this body runs.
    /// </summary>
    public RLeaderPanel(bool focusOnShow, bool inPanel) : base(focusOnShow, inPanel, false, true)
    {
      // Add Point Button
      var addPointButton = new Button()
      { Text = Localization.LocalizeString("Add curve point", 2) };
      addPointButton.BindDataContext(c => c.Visible, (RLeaderViewModel m) => m.IsAddPointVisible, DualBindingMode.TwoWay);
      addPointButton.BindDataContext(c => c.Enabled, (RLeaderViewModel m) => m.IsAddPointEnabled, DualBindingMode.TwoWay);
      // The null-conditional means a click does nothing when the data context is not an
      // RLeaderViewModel; the panel itself is passed to AddCurvePoint.
      addPointButton.Click += (sender, args) => (DataContext as RLeaderViewModel)?.AddCurvePoint(this);

      if (m_in_panel)
      {
        // Inserting at Count - 1 puts the button just above the current last row (with 4 rows it
        // lands at index 3), so the layout must already hold at least one row.
        var rowCount = TextAreaLayout.Rows.Count;
        TextAreaLayout.Rows.Insert(rowCount - 1, new TableLayout(new TableRow(addPointButton, null)));
      }

      // horizontal alignment
      var horizontalAlignmentSegmentedButton = new SegmentedButton();
      // Segment order fixes the indices that SelectedIndex exchanges with
      // HorizontalAlignmentIndex: 0 left, 1 center, 2 right, 3 Auto.
      horizontalAlignmentSegmentedButton.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignLeft));
      horizontalAlignmentSegmentedButton.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignCenter));
      horizontalAlignmentSegmentedButton.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignRight));
      horizontalAlignmentSegmentedButton.Items.Add(new ButtonSegmentedItem() { Text = Localization.LocalizeString("Auto", 387) });
      horizontalAlignmentSegmentedButton.SelectionMode = SegmentedSelectionMode.Single;
      horizontalAlignmentSegmentedButton.Style = "nofocusnoborder";

      horizontalAlignmentSegmentedButton.BindDataContext(c => c.SelectedIndex, (RLeaderViewModel m) => m.HorizontalAlignmentIndex, DualBindingMode.TwoWay);

      // A click marks horizontalAlignButtonClicked only while the pointer is inside the control,
      // per the flag set on MouseEnter.
      horizontalAlignmentSegmentedButton.ItemClick += (s, e) =>
      {
        if (insideSegmentedButton) horizontalAlignButtonClicked = true;
      };

      horizontalAlignmentSegmentedButton.MouseEnter += (s, e) =>
      {
        horizontalAlignButtonClicked = true;
        insideSegmentedButton = true;
      };

      // Leaving the control clears both flags, so a selection change made without the pointer
      // inside does not count as a click.
      horizontalAlignmentSegmentedButton.MouseLeave += (s, e) =>
      {
        horizontalAlignButtonClicked = false;
        insideSegmentedButton = false;
      };

      var horizontalAlignmentBorder = new EmphasizedBorderControl<SegmentedButton>(horizontalAlignmentSegmentedButton);
      horizontalAlignmentBorder.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.HorizontalAlignmentIsOverridden, DualBindingMode.TwoWay);
      m_eto_controls.Add(horizontalAlignmentBorder);

      var verticalAlignmentDropdown = new EmphasizedBorderControl<DropDown>(new DropDown());
      verticalAlignmentDropdown.Control.BindDataContext(c => c.DataStore, (RLeaderViewModel m) => m.VerticalAlignments, DualBindingMode.TwoWay);
      verticalAlignmentDropdown.Control.SelectedValueBinding.BindDataContext((RLeaderViewModel m) => m.VerticalAlignment);

      verticalAlignmentDropdown.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.VerticalAlignmentIsOverridden, DualBindingMode.TwoWay);
      m_eto_controls.Add(verticalAlignmentDropdown);

      var alignmentTable = new TableRow();

      alignmentTable.Cells.Add(horizontalAlignmentBorder);
      // In panel mode this cell is left empty and the vertical dropdown gets its own row below.
      alignmentTable.Cells.Add(m_in_panel ? null : verticalAlignmentDropdown);


      var alignmentTableLayout = new TableLayout();
      alignmentTableLayout.Rows.Add(new TableLayout(new TableRow(alignmentTable)));

      if (m_in_panel)
      {
        alignmentTableLayout.Rows.Add(new TableLayout(new TableRow(verticalAlignmentDropdown, null)));
      }

      // Leader header
      var arrowheadStyleLabel = NewEmphasizedLabel(Localization.LocalizeString("Arrowhead:", 147));
      arrowheadStyleLabel.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.ArrowheadTypeIsOverridden, DualBindingMode.TwoWay);

      var arrowheadStyleDropDown = new DropDown();
      arrowheadStyleDropDown.BindDataContext(c => c.DataStore, (RLeaderViewModel m) => m.ArrowListItems, DualBindingMode.TwoWay);
      arrowheadStyleDropDown.SelectedKeyBinding.BindDataContext((RLeaderViewModel m) => m.ArrowheadType);

      var userArrowheadDropDown = new DropDown();
      userArrowheadDropDown.BindDataContext(c => c.DataStore, (RLeaderViewModel m) => m.ArrowBlockNames, DualBindingMode.TwoWay);
      userArrowheadDropDown.SelectedValueBinding.BindDataContext((RLeaderViewModel m) => m.UserArrow);
      userArrowheadDropDown.BindDataContext(c => c.Enabled, (RLeaderViewModel m) => m.ArrowheadTypeIsUserArrow, DualBindingMode.TwoWay);

      // Arrowhead size
      var arrowSizeLabel = NewEmphasizedLabel(Localization.LocalizeString("Arrow size:", 151));
      arrowSizeLabel.BindDataContext(c => c.Emphasize, (DimensionViewModel m) => m.ArrowSizeIsOverridden, DualBindingMode.TwoWay);
      // Size box commit wiring is skipped in create mode.
      m_size_up_down = new NumericUpDownWithUnitParsing(true);
      controlsToAlign.Add(m_size_up_down);
      // A typed or stepped value hides the alternate text shown while ArrowSizeIsInvalid is true.
      m_size_up_down.HideAlternateTextWhenValueChanges = true;
      if (!CreateMode)
      {
        // Windows commits on focus changes; other platforms commit on each finished text edit or
        // step.
        if (HostUtils.RunningOnWindows)
        {
          m_size_up_down.GotFocus += (s, e) => Command.BeginCommand += OnBeginCommand;
          m_size_up_down.LostFocus += (s, e) => OnSizeUpDownLostFocus();
        }
        else
        {
          m_size_up_down.TextChangingDone += (s, e) => OnSizeUpDownLostFocus();
          m_size_up_down.SteppingDone += (s, e) => OnSizeUpDownLostFocus();
        }
      }
      m_size_up_down.DecimalPlaces = 3;
      m_size_up_down.Increment = 0.100;
      m_size_up_down.AlternateText = AnnotationViewModel.VariesString;
      // With a minimum of 0 and an increment of 0.1, stepping down from 0.05 stops at 0.000
      // instead of going negative.
      m_size_up_down.MinValue = 0.0;
      m_size_up_down.BindDataContext(c => c.IsAlternateTextVisible, (RLeaderViewModel m) => m.ArrowSizeIsInvalid, DualBindingMode.TwoWay);
      m_size_up_down.BindDataContext(c => c.Value, (RLeaderViewModel m) => m.ArrowSize, DualBindingMode.TwoWay);

      // curve type
      var leaderCurveTypeLabel = NewEmphasizedLabel(Localization.LocalizeString("Curve type:", 152));
      leaderCurveTypeLabel.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.CurveStyleIsOverridden, DualBindingMode.TwoWay);

      var leaderCurveTypeDropDown = new DropDown();
      leaderCurveTypeDropDown.BindDataContext(c => c.DataStore, (RLeaderViewModel m) => m.CurveStyles, DualBindingMode.TwoWay);
      leaderCurveTypeDropDown.SelectedValueBinding.BindDataContext((RLeaderViewModel m) => m.CurveStyle);

      // content angle style
      var contentAngleStyleLabel = NewEmphasizedLabel(Localization.LocalizeString("Text alignment:", 331));
      contentAngleStyleLabel.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.ContentAngleStyleIsOverridden, DualBindingMode.TwoWay);

      var contentAngleStyleDropDown = new DropDown();
      contentAngleStyleDropDown.BindDataContext(c => c.DataStore, (RLeaderViewModel m) => m.ContentAngleStyles, DualBindingMode.TwoWay);
      contentAngleStyleDropDown.SelectedValueBinding.BindDataContext((RLeaderViewModel m) => m.LeaderContentAngleStyle);

      // leader landing
      var leaderLandingCheckBox = new EmphasizedCheckBox() { Text = Localization.LocalizeString("Landing:", 332) };
      leaderLandingCheckBox.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.LeaderHasLandingIsOverridden, DualBindingMode.TwoWay);
      leaderLandingCheckBox.CheckedBinding.BindDataContext((RLeaderViewModel m) => m.LeaderHasLanding);

      // The border wrapper holds the emphasis and enabled bindings; value, limits and commit
      // events live on the inner control.
      m_landing_length_up_down = new EmphasizedBorderControl<NumericUpDownWithUnitParsing>(new NumericUpDownWithUnitParsing(true));
      m_landing_length_up_down.Control.HideAlternateTextWhenValueChanges = true;
      if (!CreateMode)
      {
        if (HostUtils.RunningOnWindows)
        {
          m_landing_length_up_down.Control.GotFocus += (s, e) => Command.BeginCommand += OnBeginCommand;
          m_landing_length_up_down.Control.LostFocus += (s, e) => OnLandingLengthUpDownLostFocus();
        }
        else
        {
          m_landing_length_up_down.Control.TextChangingDone += (s, e) => OnLandingLengthUpDownLostFocus();
          m_landing_length_up_down.Control.SteppingDone += (s, e) => OnLandingLengthUpDownLostFocus();
        }
      }
      m_landing_length_up_down.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.LeaderLandingLengthIsOverridden, DualBindingMode.TwoWay);
      // The landing length can only be edited while the leader has a landing.
      m_landing_length_up_down.BindDataContext(c => c.Enabled, (RLeaderViewModel m) => m.LeaderHasLanding, DualBindingMode.TwoWay);
      m_landing_length_up_down.Control.DecimalPlaces = 3;
      m_landing_length_up_down.Control.Increment = 0.100;
      m_landing_length_up_down.Control.MinValue = 0.0;
      m_landing_length_up_down.Control.AlternateText = AnnotationViewModel.VariesString;
      m_landing_length_up_down.Control.BindDataContext(c => c.IsAlternateTextVisible, (RLeaderViewModel m) => m.LeaderLandingLengthIsInvalid, DualBindingMode.TwoWay);
      m_landing_length_up_down.Control.BindDataContext(c => c.Value, (RLeaderViewModel m) => m.LeaderLandingLength, DualBindingMode.TwoWay);

      if (HostUtils.RunningOnWindows)
      {
        // Keeps the inner box 2 units narrower than its border. A border of 120 gives a width of
        // 118. A border of 0 gives -2, which is clamped to -1, Eto's automatic size. The width is
        // assigned only when it differs.
        m_landing_length_up_down.SizeChanged += (s, e) =>
        {
          var width = m_landing_length_up_down.Width - 2;
          if (width < -1)
            width = -1;
          if (m_landing_length_up_down.Control.Width != width)
            m_landing_length_up_down.Control.Width = width;
        };
      }

      // Two-column grid of labels and controls.
      var leaderExpanderTableLayout = new TableLayout { Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage), Padding = new Padding(0) };
      leaderExpanderTableLayout.Rows.Add(new TableRow(tc(arrowheadStyleLabel), tc(arrowheadStyleDropDown)));
      // An empty label fills the first column so the user arrow dropdown sits in the control
      // column under the arrowhead style.
      leaderExpanderTableLayout.Rows.Add(new TableRow(tc(NewEmphasizedLabel("")), tc(userArrowheadDropDown)));
      leaderExpanderTableLayout.Rows.Add(new TableRow(tc(arrowSizeLabel), tc(m_size_up_down)));
      leaderExpanderTableLayout.Rows.Add(new TableRow(tc(leaderCurveTypeLabel), tc(leaderCurveTypeDropDown)));
      leaderExpanderTableLayout.Rows.Add(new TableRow(tc(contentAngleStyleLabel), tc(contentAngleStyleDropDown)));
      // The checkbox is right-aligned next to the DropDown and the NumericUpDownWithUnitParsing on platforms other than Windows
      leaderExpanderTableLayout.Rows.Add(new TableRow(HostUtils.RunningOnWindows ? tc(leaderLandingCheckBox) : new TableLayout(new TableRow(null, leaderLandingCheckBox)), tc(m_landing_length_up_down)));

      var leaderExpanderTable = leaderExpanderTableLayout;
      // In panel mode the expander is told it lives in a panel, the same flag used for the layout
      // choices above.
      leaderExpander = NewEmphasizedExpander(Localization.LocalizeString("More properties", 149), null, leaderExpanderTable, m_in_panel);
      leaderExpander.BindDataContext(c => c.Emphasize, (RLeaderViewModel m) => m.AtLeastOneIsOverridden, DualBindingMode.TwoWay);


      // Places the alignment controls just before the font style row; that row must be present in
      // TextAreaLayout, because IndexOf would otherwise return -1 and Insert would fail.
      var idx = TextAreaLayout.Rows.IndexOf(FontBoldItalicUnderlineButtonsRow);
      TextAreaLayout.Rows.Insert(idx, alignmentTableLayout);
      if (m_in_panel)
      {
        ExpanderTableLayout.Rows.Add(leaderExpander);
        // A null row in an Eto TableLayout takes up leftover height, keeping the expander at the
        // top.
        ExpanderTableLayout.Rows.Add(null);
      }
      else
      {
        // Outside panel mode there is no expander layout, so the expander is appended to the main
        // layout.
        MainLayout.Rows.Add(leaderExpander);
      }

      // make the multiline text area taller in panel mode
      if (m_in_panel) m_textarea.Height = 100;

      // The text area's alignment follows the view model's horizontal alignment, with Left as the
      // fallback value when the binding has no value.
      m_textarea.RichTextArea.BindDataContext(c => c.TextAlignment, (RLeaderViewModel m) => m.EtoHorizontalAlignment, DualBindingMode.TwoWay, Eto.Forms.TextAlignment.Left);
    }
  }
}
