/*
 * Builds the Eto property editor for Rhino leader annotations and binds each control to a
 * LeaderV9ViewModel taken from the DataContext. The constructor places its controls in one of two
 * layouts: a side panel, or a dialog that grows to fit. On Windows, edits to the arrow size and
 * landing length boxes are committed when focus is lost, and also just before a Rhino command
 * begins. On other platforms they are committed when text entry or stepping finishes.
 * GrowDialogToFitContent raises the dialog's minimum height whenever the expander, the arrowhead
 * choice or the first load can change the content height.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using System;
using System.Linq;
using Command = Rhino.Commands.Command;

namespace Rhino.UI.Controls
{
  class LeaderV9Panel : AnnotationV9Panel
  {
    /// <summary>
    /// Arrow size box, kept as a field so OnBeginCommand can check whether it has focus.
    /// </summary>
    NumericUpDownWithUnitParsing m_size_up_down;
    /// <summary>
    /// Landing length box inside an emphasis border, kept as a field for the same focus check.
    /// </summary>
    EmphasizedBorderControl<NumericUpDownWithUnitParsing> m_landing_length_up_down;
    EmphasizedExpander leaderExpander;
    /// <summary>
    /// Null until GrowDialogToFitContent first runs. It then holds the window's original minimum
    /// size, so each later resize is measured from that value and not from a minimum this class
    /// already raised.
    /// </summary>
    Size? m_dialog_minimum_size;

    protected override bool ShowPickHeightButton => true;
    /// <summary>
    /// This is true exactly when the panel is shown in a dialog, so the constructor's dialog-layout
    /// branch and its not-in-panel branch cover the same case.
    /// </summary>
    protected override bool DialogFontNextToEditor => !m_in_panel;

    /// <summary>
    /// Handler for Command.BeginCommand, subscribed while one of the numeric boxes has focus on
    /// Windows. It removes itself first, so one subscription leads to one run. If a box still has
    /// focus, the pending value is committed before the command starts and the handler is
    /// subscribed again, because the commit call has just unsubscribed it.
    /// </summary>
    private void OnBeginCommand(object sender, CommandEventArgs e)
    {
      Command.BeginCommand -= OnBeginCommand;

      // With any other view model, the handler stays unsubscribed and nothing is committed.
      if (!(DataContext is ViewModels.LeaderV9ViewModel))
      {
        return;
      }

      if (m_size_up_down.HasFocus)
      {
        OnSizeUpDownLostFocus();
        Command.BeginCommand += OnBeginCommand;
        return;
      }
      else if (m_landing_length_up_down.HasFocus)
      {
        OnLandingLengthUpDownLostFocus();
        Command.BeginCommand += OnBeginCommand;
        return;
      }
    }

    /// <summary>
    /// Commits the arrow size through the view model's CommitProperty, passing the leader property,
    /// an epsilon comparison and a localized description. It also drops the BeginCommand
    /// subscription, so a later command does not commit again.
    /// </summary>
    private void OnSizeUpDownLostFocus()
    {
      Command.BeginCommand -= OnBeginCommand;
      (DataContext as ViewModels.AnnotationV9ViewModel)?
        .CommitProperty<Geometry.Leader, double>
        (obj => obj.LeaderArrowSize,
          Annotations.Functions.EpsilonEquals, 
          Localization.LocalizeString("Leader Arrow Size property change",245)
        );
    }

    /// <summary>
    /// Same pattern as OnSizeUpDownLostFocus, applied to the leader landing length.
    /// </summary>
    private void OnLandingLengthUpDownLostFocus()
    {
      Command.BeginCommand -= OnBeginCommand;
      (DataContext as ViewModels.AnnotationV9ViewModel)?.CommitProperty<Geometry.Leader, double>
        (obj => obj.LeaderLandingLength, 
          Annotations.Functions.EpsilonEquals,
          Localization.LocalizeString("Leader Landing Length property change",247)
        );
    }

    /// <summary>
    /// The in-panel and create-mode flags passed to the base decide which layout is built and
    /// whether the numeric boxes commit their edits themselves.
    /// </summary>
    public LeaderV9Panel(bool focusOnShow, bool inPanel) : base(focusOnShow, inPanel, false)
    {
      // "add curve point" button
      {
        Button addCurvePointButton = new Button
        {
          Text = Localization.LocalizeString("Add curve point", 2)
        };
        addCurvePointButton.BindDataContext((Button c) => c.Visible, (ViewModels.LeaderV9ViewModel m) => m.IsAddPointVisible);
        addCurvePointButton.BindDataContext((Button c) => c.Enabled, (ViewModels.LeaderV9ViewModel m) => m.IsAddPointEnabled);
        addCurvePointButton.Click += (object sender, EventArgs args) =>
        {
          (DataContext as ViewModels.LeaderV9ViewModel)?.AddCurvePoint(this);
        };

        // In the side panel, the button goes just before the last row of TextAreaLayout. That
        // layout must already have at least one row, or the insert index would be -1.
        if (m_in_panel)
        {
          int loc = TextAreaLayout.Rows.Count;
          TextAreaLayout.Rows.Insert(loc - 1, new TableLayout(new TableRow(addCurvePointButton, null)));
        }
      }

      // horizontal and vertical text alignment
      // ---------------------------------------

      // horizontal alignment buttons
      SegmentedButton horizonalAlignButtons = new SegmentedButton();
      {
        // Segment order sets the bound index: 0 left, 1 center, 2 right, 3 justify, 4 Auto.
        horizonalAlignButtons.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignLeft));
        horizonalAlignButtons.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignCenter));
        horizonalAlignButtons.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignRight));
        horizonalAlignButtons.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignJustify));
        horizonalAlignButtons.Items.Add(new ButtonSegmentedItem
        {
          Text = Localization.LocalizeString("Auto", 387),
          ToolTip = Localization.LocalizeString("Align to leader direction", 5316)
        });
        horizonalAlignButtons.SelectionMode = SegmentedSelectionMode.Single;
        horizonalAlignButtons.Style = "nofocusnoborder";

        horizonalAlignButtons.BindDataContext
          ((SegmentedButton c) => c.SelectedIndex,
          (ViewModels.LeaderV9ViewModel m) => m.HorizontalAlignmentIndex);

        // A click counts only while the pointer is inside the control, which the mouse handlers
        // below track.
        horizonalAlignButtons.ItemClick += (s, e) =>
        {
          if (insideSegmentedButton)
            horizontalAlignButtonClicked = true;
        };

        // Entering the control sets both shared flags. Leaving clears both, so a selection change
        // made from outside the pointer area is not treated as a button click.
        horizonalAlignButtons.MouseEnter += (s, e) =>
        {
          horizontalAlignButtonClicked = true;
          insideSegmentedButton = true;
        };

        horizonalAlignButtons.MouseLeave += (s, e) =>
        {
          horizontalAlignButtonClicked = false;
          insideSegmentedButton = false;
        };
      }

      // add emphasis
      EmphasizedBorderControl<SegmentedButton> borderedHorizonalAlignButtons = new EmphasizedBorderControl<SegmentedButton>(horizonalAlignButtons);

      borderedHorizonalAlignButtons.BindDataContext
        ((EmphasizedBorderControl<SegmentedButton> e) => e.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.HorizontalAlignmentIsOverridden);

      m_eto_controls.Add(borderedHorizonalAlignButtons);

      // vertical alignment drop down
      EmphasizedBorderControl<DropDown> verticalAlignCombo = new EmphasizedBorderControl<DropDown>(new DropDown());

      verticalAlignCombo.Control.BindDataContext
        ((DropDown c) => c.DataStore,
        (ViewModels.LeaderV9ViewModel m) => m.VerticalAlignments);

      verticalAlignCombo.Control.SelectedValueBinding.BindDataContext
        ((ViewModels.LeaderV9ViewModel m) => m.VerticalAlignment,
        DualBindingMode.TwoWay);

      verticalAlignCombo.BindDataContext
        ((EmphasizedBorderControl<DropDown> c) =>
        c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.VerticalAlignmentIsOverridden);

      m_eto_controls.Add(verticalAlignCombo);

      var horizontalVerticalAlignmentRow = new TableRow();
      horizontalVerticalAlignmentRow.Cells.Add(borderedHorizonalAlignButtons);
      horizontalVerticalAlignmentRow.Cells.Add(null);

      // other properties
      // ----------------

      var arrowheadLabel = NewEmphasizedLabel(Localization.LocalizeString("Arrowhead:", 147));

      // The label is emphasized when the arrowhead type is overridden. The combo beside it has no
      // emphasis of its own.
      arrowheadLabel.BindDataContext
        ((EmphasizedLabel c) => c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.ArrowheadTypeIsOverridden);

      DropDown arrowheadCombo = new DropDown();

      arrowheadCombo.BindDataContext
        ((DropDown c) => c.DataStore,
        (ViewModels.LeaderV9ViewModel m) => m.ArrowListItems);

      arrowheadCombo.SelectedKeyBinding.BindDataContext
        ((ViewModels.LeaderV9ViewModel m) => m.ArrowheadType);

      DropDown arrowBlockCombo = new DropDown();

      arrowBlockCombo.BindDataContext
        ((DropDown c) => c.DataStore,
        (ViewModels.LeaderV9ViewModel m) => m.ArrowBlockNames);

      arrowBlockCombo.SelectedValueBinding.BindDataContext
        ((ViewModels.LeaderV9ViewModel m) => m.UserArrow,
        DualBindingMode.TwoWay);

      // The block-name combo gets top padding equal to the properties-page row spacing, and it is
      // shown only when the arrowhead type is a user arrow.
      var arrowBlockComboPanel = new Panel
      {
        Content = arrowBlockCombo,
        Padding = new Padding(0, RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Height, 0, 0)
      };

      arrowBlockComboPanel.BindDataContext
        ((Panel c) => c.Visible,
        (ViewModels.LeaderV9ViewModel m) => m.ArrowheadTypeIsUserArrow);

      var m_first_column_1 = new TableLayout(
        new TableRow(arrowheadCombo),
        new TableRow(arrowBlockComboPanel)
      );

      // The empty scaling row keeps the label at the top when the block combo below the arrowhead
      // combo becomes visible.
      var m_first_column_0 = new TableLayout(
        new TableRow(arrowheadLabel),
        new TableRow { ScaleHeight = true }
      );

      // Matching heights keeps the label text level with the arrowhead combo.
      arrowheadCombo.SizeChanged += (s, e) =>
      {
        arrowheadLabel.Height = arrowheadCombo.Height;
      };

      var arrowSizeLabel = NewEmphasizedLabel(Localization.LocalizeString("Arrow size:", 151));

      arrowSizeLabel.BindDataContext
        ((EmphasizedLabel c) => c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.ArrowSizeIsOverridden);

      // The box is added to the shared alignment list. Its edit hooks are attached only outside
      // create mode.
      m_size_up_down = new NumericUpDownWithUnitParsing(true);
      controlsToAlign.Add(m_size_up_down);
      m_size_up_down.HideAlternateTextWhenValueChanges = true;
      if (!CreateMode)
      {
        if (HostUtils.RunningOnWindows)
        {
          // Subscribing on focus lets a command started while typing still commit the value, via
          // OnBeginCommand.
          m_size_up_down.GotFocus += (s, e) =>
          {
            Command.BeginCommand += OnBeginCommand;
          };

          m_size_up_down.LostFocus += (s, e) =>
          {
            OnSizeUpDownLostFocus();
          };
        }
        else
        {
          // Off Windows there is no focus hook. Finishing text entry or an arrow-step commits the
          // value.
          m_size_up_down.TextChangingDone += (s, e) =>
          {
            OnSizeUpDownLostFocus();
          };

          m_size_up_down.SteppingDone += (s, e) =>
          {
            OnSizeUpDownLostFocus();
          };
        }
      }
      m_size_up_down.DecimalPlaces = 3;
      m_size_up_down.Increment = 0.1;
      // When ArrowSizeIsInvalid is true, the shared "varies" text replaces the number. It is
      // hidden again once the value changes.
      m_size_up_down.AlternateText = ViewModels.AnnotationViewModel.VariesString;
      m_size_up_down.MinValue = 0;

      m_size_up_down.BindDataContext
        ((NumericUpDownWithUnitParsing c) => c.IsAlternateTextVisible,
        (ViewModels.LeaderV9ViewModel m) => m.ArrowSizeIsInvalid);

      m_size_up_down.BindDataContext
        ((NumericUpDownWithUnitParsing c) => c.Value,
        (ViewModels.LeaderV9ViewModel m) => m.ArrowSize);

      var curveLabel = NewEmphasizedLabel(Localization.LocalizeString("Curve type:", 152));

      curveLabel.BindDataContext
        ((EmphasizedLabel c) => c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.CurveStyleIsOverridden);

      var curveCombo = new DropDown();

      curveCombo.BindDataContext
        ((DropDown c) => c.DataStore,
        (ViewModels.LeaderV9ViewModel m) => m.CurveStyles);

      curveCombo.SelectedValueBinding.BindDataContext
        ((ViewModels.LeaderV9ViewModel m) => m.CurveStyle,
        DualBindingMode.TwoWay);

      var textAlignLabel = NewEmphasizedLabel(Localization.LocalizeString("Text alignment:", 331));

      textAlignLabel.BindDataContext
        ((EmphasizedLabel c) => c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.ContentAngleStyleIsOverridden);

      var textAlignCombo = new DropDown();

      textAlignCombo.BindDataContext
        ((DropDown c) => c.DataStore,
        (ViewModels.LeaderV9ViewModel m) => m.ContentAngleStyles);

      textAlignCombo.SelectedValueBinding.BindDataContext
        ((ViewModels.LeaderV9ViewModel m) => m.LeaderContentAngleStyle,
        DualBindingMode.TwoWay);

      var hasLandingCheckBox = new EmphasizedCheckBox
      {
        Text = LabelText(Localization.LocalizeString("Landing:", 332))
      };

      hasLandingCheckBox.BindDataContext
        ((EmphasizedCheckBox c) => c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.LeaderHasLandingIsOverridden);

      hasLandingCheckBox.CheckedBinding.BindDataContext
        ((ViewModels.LeaderV9ViewModel m) => m.LeaderHasLanding,
        DualBindingMode.TwoWay);

      // Landing length box, wired like the arrow size box. It adds an emphasis border, and it is
      // enabled only while the leader has a landing.
      m_landing_length_up_down = new EmphasizedBorderControl<NumericUpDownWithUnitParsing>(new NumericUpDownWithUnitParsing(true));
      m_landing_length_up_down.Control.HideAlternateTextWhenValueChanges = true;
      if (!CreateMode)
      {
        if (HostUtils.RunningOnWindows)
        {
          m_landing_length_up_down.Control.GotFocus += (s, e) =>
          {
            Command.BeginCommand += OnBeginCommand;
          };

          m_landing_length_up_down.Control.LostFocus += (s, e) =>
          {
            OnLandingLengthUpDownLostFocus();
          };
        }
        else
        {
          m_landing_length_up_down.Control.TextChangingDone += (s, e) =>
          {
            OnLandingLengthUpDownLostFocus();
          };

          m_landing_length_up_down.Control.SteppingDone += (s, e) =>
          {
            OnLandingLengthUpDownLostFocus();
          };
        }
      }

      m_landing_length_up_down.BindDataContext
        ((EmphasizedBorderControl<NumericUpDownWithUnitParsing> c) => c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.LeaderLandingLengthIsOverridden);

      m_landing_length_up_down.BindDataContext
        ((EmphasizedBorderControl<NumericUpDownWithUnitParsing> c) => c.Enabled,
        (ViewModels.LeaderV9ViewModel m) => m.LeaderHasLanding);

      m_landing_length_up_down.Control.DecimalPlaces = 3;
      m_landing_length_up_down.Control.Increment = 0.1;
      m_landing_length_up_down.Control.MinValue = 0;
      m_landing_length_up_down.Control.AlternateText = ViewModels.AnnotationViewModel.VariesString;

      m_landing_length_up_down.Control.BindDataContext
        ((NumericUpDownWithUnitParsing c) => c.IsAlternateTextVisible,
        (ViewModels.LeaderV9ViewModel m) => m.LeaderLandingLengthIsInvalid);

      m_landing_length_up_down.Control.BindDataContext
        ((NumericUpDownWithUnitParsing c) => c.Value,
        (ViewModels.LeaderV9ViewModel m) => m.LeaderLandingLength);

      // On Windows the inner box is kept two pixels narrower than its border. A border 120 wide
      // gives 118. Results below -1 are clamped to -1, which Eto treats as automatic sizing.
      if (HostUtils.RunningOnWindows)
      {
        m_landing_length_up_down.SizeChanged += (s, e) =>
        {
          int eraseWidth = m_landing_length_up_down.Width - 2;
          if (eraseWidth < -1)
            eraseWidth = -1;
          if (m_landing_length_up_down.Control.Width != eraseWidth)
            m_landing_length_up_down.Control.Width = eraseWidth;
        };
      }

      // The rows pair each label with its editor in the "More properties" expander. On non-Windows
      // platforms the landing checkbox sits after an empty cell.
      var second_column = new TableLayout
      {
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage),
        Padding = new Padding(0),
        Rows =
        {
          new TableRow(tc(m_first_column_0), tc(m_first_column_1)),
          new TableRow(tc(arrowSizeLabel), tc(m_size_up_down)),
          new TableRow(tc(curveLabel), tc(curveCombo)),
          new TableRow(tc(textAlignLabel), tc(textAlignCombo)),
          new TableRow(HostUtils.RunningOnWindows ? 
            tc(hasLandingCheckBox) : new TableCell(new TableLayout(new TableRow(null, hasLandingCheckBox))),
            tc(m_landing_length_up_down))
        }
      };

      leaderExpander = NewEmphasizedExpander(Localization.LocalizeString("More properties", 149), null, second_column, m_in_panel);

      leaderExpander.BindDataContext
        ((EmphasizedExpander c) => c.Emphasize,
        (ViewModels.LeaderV9ViewModel m) => m.AtLeastOneIsOverridden);

      // The dialog puts the case buttons, the alignment rows and the font row into
      // DialogFieldsLayout. The alignment label is top-aligned so it lines up with the segmented
      // buttons.
      if (DialogFontNextToEditor)
      {
        // Show everything in the dialog (not m_in_panel)
        DialogFieldsLayout.Rows.Add(DialogCaseButtonsRow);

        // Row for alignment
        Label alignmentLabel = new Label
        {
          Text = Localization.LocalizeString("Alignment", 471),
          VerticalAlignment = VerticalAlignment.Top
        };

        DialogFieldsLayout.Rows.Add(new TableRow(alignmentLabel, new TableLayout(horizontalVerticalAlignmentRow)));

        // Row for blank in label column and vertical align combo in the other column
        DialogFieldsLayout.Rows.Add(new TableRow(new TableCell(), new TableLayout
          (new TableRow(verticalAlignCombo, null))));

        DialogFieldsLayout.Rows.Add(DialogFontRow);
      }
      else
      {
        // Show some things in the dialog and some things in the properties panel in the side panel
        TableLayout first = new TableLayout();

        // In the panel, the alignment controls go just above the bold/italic/underline row. That
        // row must be in TextAreaLayout, or IndexOf returns -1 and the insert fails.
        first.Rows.Add(new TableLayout(new TableRow(horizontalVerticalAlignmentRow)));

        first.Rows.Add(new TableLayout(new TableRow(verticalAlignCombo, null)));

        int idx = TextAreaLayout.Rows.IndexOf(FontBoldItalicUnderlineButtonsRow);
        TextAreaLayout.Rows.Insert(idx, first);
      }

      if (m_in_panel)
      {
        ExpanderTableLayout.Rows.Add(leaderExpander);
        // The trailing null row takes the spare height, so the expander stays at the top.
        ExpanderTableLayout.Rows.Add(null); // Vertical expander
      }
      else
      {
        MainLayout.Rows.Add(leaderExpander);
        // Aligns the label columns of the dialog fields with those of the expander's grid.
        AlignDialogLabelColumns(new[] { DialogFieldsLayout }, new[] { second_column });
        m_textarea.Height = 80;

        leaderExpander.ExpandedChanged += (s, e) =>
        {
          GrowDialogToFitContent();
        };

        // Changing the arrowhead can show or hide the block combo, which changes the content
        // height.
        arrowheadCombo.SelectedIndexChanged += (s, e) =>
        {
          GrowDialogToFitContent();
        };

        LoadComplete += (s, e) =>
        {
          // Expand to fit more contents if any arrow specific fields are visible at dialog show..
          GrowDialogToFitContent();
        };
      }
      
      if (m_in_panel)
      {
        // The panel uses a taller text area than the dialog, which sets 80 above.
        m_textarea.Height = 100;
      }

      // horizontal and vertical text alignment pull-down menu
      this.BindEditorTextAlignment((ViewModels.LeaderV9ViewModel m) => m.EtoHorizontalAlignment);
    } // constructor

    /// <summary>
    /// Queued with AsyncInvoke so it runs after the current event and layout work. It measures
    /// MainLayout's preferred height at the current width with unbounded height. The window's
    /// height is shifted by the gap between that measure and this control's height, and the result
    /// becomes the new minimum, never below the original minimum. Example: window 500, control 400,
    /// preferred 460.3 gives 500 + ceil(60.3) = 561. With an original minimum of 300, the minimum
    /// becomes 561 and the window grows to 561.
    /// </summary>
    private void GrowDialogToFitContent()
    {
      Application.Instance.AsyncInvoke(() =>
      {
        var dlg = ParentWindow;
        // Without a parent window or a laid-out size there is nothing to measure yet.
        if (dlg is null || Width <= 0 || Height <= 0)
          return;
        if (!m_dialog_minimum_size.HasValue)
          m_dialog_minimum_size = dlg.MinimumSize;
        var orig_min_size = m_dialog_minimum_size.Value;
        var min_content_height = MainLayout.GetPreferredSize(new SizeF(Width, float.PositiveInfinity)).Height;
        var clamped_height = dlg.Height + (int)System.Math.Ceiling(min_content_height - Height);
        // Content smaller than the control lowers the minimum back toward the original. The window
        // itself is only ever enlarged, never shrunk.
        var window_height = System.Math.Max(orig_min_size.Height, clamped_height);
        dlg.MinimumSize = new Size(orig_min_size.Width, window_height);
        if (dlg.Height < window_height)
          dlg.Height = window_height;
      });
    }
  }
}
