/*
 * Builds the property panel for text annotations on top of AnnotationPanel. The constructor
 * creates Eto controls, binds each one to an RTextViewModel property through the data context, and
 * inserts them into the base TextAreaLayout rows at positions that depend on whether the panel is
 * embedded (m_in_panel) and whether it serves a text-object command (m_runningTextObject). In the
 * text-object case an extra output-options block is added to MainLayout.
 * EnableDisableAppropriateTextObjectControls then recomputes which of those options are enabled
 * whenever the font, the output type or a related checkbox changes. A flag stops that method from
 * re-entering itself, because the values it sets can raise the same change events that call it.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;
using Rhino.UI.ObjectProperties;
using HtmlColor = System.Drawing.Color;

namespace Rhino.UI.Controls
{
  class RTextPanel : AnnotationPanel
  {
    /// <summary>
    /// Stored in a field, unlike most controls here, so that EnableTextOrientationUI can show or
    /// hide it after construction.
    /// </summary>
    readonly EmphasizedCheckBox m_horizontal_to_view;

    /// <summary>
    /// Sets both Enabled and Visible, so passing false removes the checkbox from view instead of
    /// only greying it out. The null check covers any call made before the constructor has assigned
    /// the checkbox.
    /// </summary>
    public void EnableTextOrientationUI(bool bEnable)
    {
      if (m_horizontal_to_view != null)
      {
        m_horizontal_to_view.Enabled = bEnable;
        m_horizontal_to_view.Visible = bEnable;
      }
    }

    public RTextPanel(bool focusOnShow, bool inPanel, bool runningTextObject)
    : base(focusOnShow, inPanel, runningTextObject, true)
    {
      var alignmentButtons = new SegmentedButton
      {
        Items = { CreateButtonSegmentedItem(ToggleButtonType.AlignLeft),
                  CreateButtonSegmentedItem(ToggleButtonType.AlignCenter),
                  CreateButtonSegmentedItem(ToggleButtonType.AlignRight) },
        SelectionMode = SegmentedSelectionMode.Single,
        Style = "nofocusnoborder"
      }
      .BindDataContext(c => c.SelectedIndex, (RTextViewModel m) => m.HorizontalAlignmentIndex);
      // A click counts only while the pointer is inside the control, according to the
      // insideSegmentedButton flag kept by the MouseEnter and MouseLeave handlers below.
      alignmentButtons.ItemClick += (s, e) => { if (insideSegmentedButton) { horizontalAlignButtonClicked = true; } };
      // Entering the control raises both flags, so the horizontal-alignment click flag is already
      // true before any ItemClick arrives.
      alignmentButtons.MouseEnter += (s, e) => { horizontalAlignButtonClicked = true; insideSegmentedButton = true; };
      // Leaving clears both flags, so a selection change that does not come from the pointer over
      // these buttons is not treated as a button click.
      alignmentButtons.MouseLeave += (s, e) => { horizontalAlignButtonClicked = false; insideSegmentedButton = false; };
      // The border is emphasized when the view model reports that the horizontal alignment is
      // overridden.
      var horizontalAlignmentContainer = new EmphasizedBorderControl<SegmentedButton>(alignmentButtons)
        .BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.HorizontalAlignmentIsOverridden);
      m_eto_controls.Add(horizontalAlignmentContainer);
      var vertical_alignment_buttons = new SegmentedButton
      {
        Items = { CreateButtonSegmentedItem(ToggleButtonType.AlignTop), CreateButtonSegmentedItem(ToggleButtonType.AlignMiddle), CreateButtonSegmentedItem(ToggleButtonType.AlignBottom) },
        SelectionMode = SegmentedSelectionMode.Single,
        Style = "nofocusnoborder"
      }
      .BindDataContext(c => c.SelectedIndex, (RTextViewModel m) => m.VerticalAlignmentIndex);
      var verticalAlignmentContainer = new EmphasizedBorderControl<SegmentedButton>(vertical_alignment_buttons)
        .BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.VerticalAlignmentIsOverridden);
      m_eto_controls.Add(verticalAlignmentContainer);
      var b = new TableRow();
      b.Cells.Add(horizontalAlignmentContainer);
      b.Cells.Add(verticalAlignmentContainer);
      // The trailing empty cell takes up the spare width, so the two alignment groups stay packed
      // to the left.
      b.Cells.Add(null);
      var chunk = new TableLayout { Rows = { b } };
      // The alignment row is inserted at the index of the bold/italic/underline row, which pushes
      // that row down one place so alignment appears directly above it.
      var i = TextAreaLayout.Rows.IndexOf(FontBoldItalicUnderlineButtonsRow);
      TextAreaLayout.Rows.Insert(i, chunk);

      // do the "horizontal to view" checkbox
      m_horizontal_to_view = new EmphasizedCheckBox(null) { Text = Localization.LocalizeString("Horizontal to view", 86) }
        .BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.TextHorizontalToViewIsOverridden)
        .BindDataContext(c => c.Checked, (RTextViewModel m) => m.TextHorizontalToView);
      {
      var table_layout = new TableLayout {Rows = { new TableRow {Cells = {m_horizontal_to_view}}}};
      // When embedded, the row goes in front of the current last row; otherwise it is appended.
      // For example, rows [A, Last] become [A, X, Last], and a later insert at Count - 1 gives [A,
      // X, Y, Last], so added rows keep their order ahead of the final row.
      TextAreaLayout.Rows.Insert(m_in_panel ? TextAreaLayout.Rows.Count - 1 : TextAreaLayout.Rows.Count, table_layout);
      }

      #region Text Rotation

      // Rotation is offered only in the non-embedded layout.
      if (!m_in_panel)
      {
        var rotation_label = new Label
        {
          Text = Localization.LocalizeString("Rotation:", 54),
          VerticalAlignment = VerticalAlignment.Center
        };
        var rotation = new NumericUpDownWithUnitParsing(true)
        {
          DecimalPlaces = 2, Increment = 45, HideAlternateTextWhenValueChanges = true
        };
        controlsToAlign.Add(rotation);
        // The value is committed only when the field loses focus. EpsilonEquals is passed as the
        // comparer for the double value, and the localized string is passed as the description of
        // the change.
        rotation.LostFocus += (s, e) =>
        {
          (DataContext as AnnotationViewModel)?.CommitProperty<Rhino.Geometry.TextEntity, double>(
            a => a.TextRotationDegrees,
            Annotations.Functions.EpsilonEquals,
            Localization.LocalizeString("Text Rotation property change", 249));
        };
        rotation.ValueBinding.BindDataContext((RTextViewModel m) => m.TextRotationDegrees);
        m_eto_controls.Add(rotation);
        // Count - 2 places rotation in front of the last two rows. Because horizontal-to-view was
        // just appended, [..., P, H] becomes [..., R, P, H].
        TextAreaLayout.Rows.Insert(TextAreaLayout.Rows.Count - 2,
          new TableLayout(new TableRow(null, rotation_label, rotation)));
      }

      #endregion

      // This local kerning box is separate from the m_apply_kerning field, which is bound to
      // TextObjectUseKerning in the text-object options.
      EmphasizedCheckBox apply_kerning;
      // The general kerning option appears only when the panel does not serve a text-object
      // command.
      if (!m_runningTextObject)
      {
        apply_kerning = new EmphasizedCheckBox(null) {Text = Localization.LocalizeString("Kerning", 419) }
          .BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.KerningIsOverridden)
          .BindDataContext(c => c.Checked, (RTextViewModel m) => m.Kerning);
        {
        var table_layout = new TableLayout {Rows = { new TableRow {Cells = {apply_kerning}}}};
        TextAreaLayout.Rows.Insert(m_in_panel ? TextAreaLayout.Rows.Count - 1 : TextAreaLayout.Rows.Count, table_layout);
        }
      }
      #region Line spacing

      var line_spacing_label = NewEmphasizedLabel(Localization.LocalizeString("Line space scale:", 422))
        .BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.LineSpaceScaleIsOverridden);
      // The minimum of zero keeps the scale from going negative. The alternate text is shown in
      // place of the number while LineSpaceScaleIsInvalid is true.
      var line_spacing = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 2,
        Increment = 0.1,
        MinValue = 0.000,
        AlternateText = AnnotationViewModel.VariesString,
        HideAlternateTextWhenValueChanges = true
      }
      .BindDataContext(c => c.IsAlternateTextVisible, (RTextViewModel m) => m.LineSpaceScaleIsInvalid);
      line_spacing.ValueBinding.BindDataContext((RTextViewModel m) => m.LineSpaceScale);
      {
      var table_layout = new TableLayout
      {
        Rows = { new TableRow { Cells = { line_spacing_label, line_spacing } } }
      };
      TextAreaLayout.Rows.Insert(m_in_panel ? TextAreaLayout.Rows.Count - 1 : TextAreaLayout.Rows.Count, table_layout);
      }

      #endregion

      #region TextObject options
      // The item order fixes the index values that EnableDisableAppropriateTextObjectControls
      // switches on: 0 is Curves, 1 is Surfaces and 2 is Solids.
      text_object_type = new RadioButtonList
      {
        Spacing = new Size(12, 1),
        Items =
        {
          Localization.LocalizeString("Curves", 122),
          Localization.LocalizeString("Surfaces", 123),
          Localization.LocalizeString("Solids", 124)
        },
        Orientation = Orientation.Vertical
      };
      text_object_type.SelectedIndexBinding.BindDataContext((RTextViewModel m) => m.TextObjectType);
      // Changing the output type re-runs the enable pass, which turns the thickness field on only
      // for Solids.
      text_object_type.SelectedIndexChanged += (sender, e) => { EnableDisableAppropriateTextObjectControls(); };
      
      m_solid_thickness = new NumericUpDownWithUnitParsing(true)
      {
        Width = 70, ShowStepper = false, DecimalPlaces = 3, MaximumDecimalPlaces = 6
      };
      controlsToAlign.Add(m_solid_thickness);
      m_solid_thickness.ValueBinding.BindDataContext((RTextViewModel m) => m.TextObjectThickness);

      var grouping = new RadioButtonList
      {
        Spacing = new Size(12, 1),
        Items =
        {
          Localization.LocalizeString("None", 424),
          Localization.LocalizeString("By String", 465),
          Localization.LocalizeString("By Character", 467),
          Localization.LocalizeString("Both", 468)
        },
        Orientation = Orientation.Vertical
      };
      // Grouping indices follow the item order: 0 is None, 1 is By String, 2 is By Character and 3
      // is Both.
      grouping.SelectedIndexBinding.BindDataContext((RTextViewModel m) => m.TextObjectGroupingRadioIndex);
      var output_options = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Spacing = new Size(0, 10),
        Rows =
        {
          new Label { Text = Localization.LocalizeString("Group output:", 125), TextAlignment = TextAlignment.Left },
          new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              grouping
            }
          }
        }
      };

      m_text_object_allow_singlestroke = new CheckBox { Text = Localization.LocalizeString("Engraving font", 388) };
      m_text_object_allow_singlestroke.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectAllowSingleStroke);
      // Passes the "allowsinglestroke" sender so that the enable pass knows to force the output
      // type to Curves when this box becomes checked.
      m_text_object_allow_singlestroke.CheckedChanged += (s, e) =>
      {
        EnableDisableAppropriateTextObjectControls("allowsinglestroke");
      };
      m_lower_case_as_small_caps = new CheckBox
      {
        Text = Localization.LocalizeString("Lower case as scaled caps", 182)
      };
      m_lower_case_as_small_caps.CheckedChanged += (sender, e) => { EnableDisableAppropriateTextObjectControls(); };
      m_lower_case_as_small_caps.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectMakeSmallCaps);
      // A minimum of 1 keeps the small-caps percentage above zero.
      m_small_caps_percent = new NumericStepper {Increment = 1, MinValue = 1, Width = 50 };
      m_small_caps_percent.ValueBinding.BindDataContext((RTextViewModel m) => m.TextObjectSmallCapsScale);
      m_add_extra_space = new CheckBox
      {
        Text = Localization.LocalizeString("Add spacing", 192)
      };
      m_add_extra_space.CheckedChanged += (sender, e) => { EnableDisableAppropriateTextObjectControls(); };
      m_add_extra_space.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectAddSpacing);
      m_extra_space = new NumericUpDownWithUnitParsing(true) { Width = 70, ShowStepper = false, DecimalPlaces = 6 };
      controlsToAlign.Add(m_extra_space);
      m_extra_space.ValueBinding.BindDataContext((RTextViewModel m) => m.TextObjectSpacing);
      m_use_text_center_to_position = new CheckBox
      {
        Text = Localization.LocalizeString("Use text center to position", 194)
      };
      m_use_text_center_to_position.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectUseTextCenterToPosition);
      m_apply_kerning = new CheckBox
      {
        Text = Localization.LocalizeString( "Kerning", 469) ,
      };
      m_apply_kerning.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectUseKerning);

      // Built in every case, but added to MainLayout only when running as a text-object command
      // (see below).
      var gbox = new TableLayout
      {
        Spacing = new Size(5, 10),
        Rows =
        {
          new Label
          {
            Text = Localization.LocalizeString("Output:", 132), TextAlignment = TextAlignment.Left
          },
          new TableLayout
          {
            Padding = new Padding(10, 0, 0, 0), Spacing = new Size(10, 0),
            Rows =
            {
              new TableRow
              {
                Cells =
                {
                  text_object_type,
                  new TableLayout
                  {
                    Spacing = new Size(5, 5),
                    Rows =
                    {
                      null,
                      new TableRow
                      {
                        Cells =
                        {
                          new Label
                          {
                            Text = Localization.LocalizeString("Thickness:", 131), VerticalAlignment = VerticalAlignment.Center
                          },
                          m_solid_thickness,
                          null
                        }
                      }
                    }
                  }
                }
              }
            }
          },
          new TableRow { Cells = { output_options } },
          new TableRow { Cells = { m_text_object_allow_singlestroke } },
          new TableRow
          {
            Cells =
            {
              new TableLayout
              {
                Spacing = new Size(5, -1),
                Rows =
                {
                  new TableRow
                  {
                    Cells =
                    {
                      m_lower_case_as_small_caps,
                      new TableLayout(
                        new TableRow(m_small_caps_percent,
                        new Label { Text = Localization.LocalizeString("%", 193), TextAlignment = TextAlignment.Left }))
                      {
                        Spacing = new Size(5, -1)
                      }
                    }
                  }
                }
              }
            }
          },
          new TableRow
          {
            Cells =
            {
              new TableLayout
              {
                Spacing = new Size(5, 5),
                Rows =
                {
                  new TableRow { Cells = { m_add_extra_space, m_extra_space, null } }
                }
              }
            }
          },
          new TableRow { Cells = { m_use_text_center_to_position } },
          new TableRow { Cells = { m_apply_kerning } }
        }
      };

      // The text-object options and their enable logic are attached only for the text-object
      // command. Running the pass at LoadComplete sets the initial enabled state once the data
      // context is available.
      if (m_runningTextObject)
      {
        MainLayout.Rows.Add(gbox);
        LoadComplete += (sender, args) => { EnableDisableAppropriateTextObjectControls(); };
      }
      if (m_in_panel)
      {
        m_textarea.Height = 200;
      }
      // The rich text area's own alignment follows the view model, so the edited text mirrors the
      // chosen horizontal alignment.
      m_textarea.RichTextArea
        .BindDataContext(c => c.TextAlignment, (RTextViewModel m) => m.EtoHorizontalAlignment);
      // A font change can switch the first character to or from an engraving font, so the enable
      // pass has to run again.
      rt_font_drop_down.SelectedIndexChanged += (s, e) => { EnableDisableAppropriateTextObjectControls(); };

      #endregion


    }

    private readonly RadioButtonList text_object_type;
    private readonly NumericUpDownWithUnitParsing m_solid_thickness;
    private readonly NumericStepper m_small_caps_percent;
    private readonly CheckBox m_text_object_allow_singlestroke;
    private readonly CheckBox m_lower_case_as_small_caps;
    private readonly CheckBox m_add_extra_space;
    private readonly NumericUpDownWithUnitParsing m_extra_space;
    private readonly CheckBox m_use_text_center_to_position;
    private readonly CheckBox m_apply_kerning;

    /// <summary>
    /// Reentrancy guard for EnableDisableAppropriateTextObjectControls. Assignments made inside
    /// that method can raise change events that call it again.
    /// </summary>
    private bool _inEnableDisableAppropriateTextObjectControls;

    /// <summary>
    /// The sender is null for ordinary calls and "allowsinglestroke" when the call comes from the
    /// engraving-font checkbox.
    /// </summary>
    private void EnableDisableAppropriateTextObjectControls(string sender = null)
    {
      // Outside the text-object command the option controls are not in any layout, so there is
      // nothing to update.
      if (!m_runningTextObject)
        return;
      if (_inEnableDisableAppropriateTextObjectControls)
        return;
      _inEnableDisableAppropriateTextObjectControls = true;
      // In text-object mode the orientation, model-space scale, mask, field, annotation-style and
      // underline controls are disabled on every pass.
      EnableTextOrientationUI(false);
      EnableModelSpaceScaleUI(false);
      EnableMaskUI(false);
      EnableTextFieldUI(false);
      EnableAnnotationStyleUI(false);
      EnableUnderlineUI(false);

      // The guard must be cleared on this early exit as well, or every later call would return
      // immediately.
      if (!(DataContext is RTextViewModel model)) {
        _inEnableDisableAppropriateTextObjectControls = false;
        return;
      }
      var music_font = model.FirstCharFontIsEngravingFont;
      // An engraving font in the first character forces the engraving option on. The guard is
      // cleared before Checked is set, so a CheckedChanged callback can run a nested pass with the
      // "allowsinglestroke" sender, and that nested pass selects Curves.
      if (music_font && m_text_object_allow_singlestroke.Checked == false)
      {
        _inEnableDisableAppropriateTextObjectControls = false;
        m_text_object_allow_singlestroke.Checked = true;
      }
      // With an engraving font the box stays checked and locked. Otherwise the user can toggle it,
      // subject to the type switch below.
      m_text_object_allow_singlestroke.Enabled = !music_font;
      // Checking the engraving option moves the output type to index 0 (Curves).
      if (sender == "allowsinglestroke")
      {
        if (m_text_object_allow_singlestroke.Checked == true)
          text_object_type.SelectedIndex = 0;
      }
      // An engraving font also locks the output type.
      text_object_type.Enabled = !music_font;
      // Each dependent value field is enabled only while its own checkbox is checked. A null
      // (indeterminate) Checked state counts as unchecked.
      m_small_caps_percent.Enabled = m_lower_case_as_small_caps.Checked == true;
      m_extra_space.Enabled = m_add_extra_space.Checked == true;
      switch (model.TextObjectType)
      {
        // Curves is the only type that leaves the engraving option under user control, and only
        // when the font is not an engraving font.
        case 0:
          m_solid_thickness.Enabled = false;
          if (!music_font)
            m_text_object_allow_singlestroke.Enabled = true;
          break;
        // For Surfaces, as for Solids below, the view model's engraving flag is switched off.
        case 1:
          m_solid_thickness.Enabled = false;
          model.TextObjectAllowSingleStroke = false;
          break;
        // Only Solids uses the thickness field.
        case 2:
          m_solid_thickness.Enabled = true;
          model.TextObjectAllowSingleStroke = false;
          break;
      }
      // Clears the guard so that the next change event can run a fresh pass.
      _inEnableDisableAppropriateTextObjectControls = false;
    }
  }
}
