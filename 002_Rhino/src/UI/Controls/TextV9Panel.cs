/*
 * Builds the Eto editing UI for text annotations on top of the shared annotation panel: alignment
 * button groups, a horizontal-to-view checkbox, kerning, line space scale and, outside the panel,
 * a rotation field. Each control binds two-way to a property of the DataContext view model, so
 * edits flow through the view model and not through this class. The inPanel and runningTextObject
 * flags passed to the base constructor decide which controls exist and which layout rows they are
 * inserted into. When running as a text object, an Output section and an Options section are
 * added, and EnableDisableAppropriateTextObjectControls keeps them consistent. That method runs on
 * load, when the type, font or option checkboxes change, and is guarded against re-entry by a
 * shared flag.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Annotations;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
    /// <summary>
    /// Adds text-specific rows to the layouts it inherits (TextAreaLayout, DialogFieldsLayout,
    /// MainLayout), so its constructor must run after the base constructor has built those layouts.
    /// </summary>
    internal class TextV9Panel : AnnotationV9Panel
    {
        /// <summary>
        /// Selected index 0, 1 or 2 means Curves, Surfaces or Solids, and is bound to
        /// TextObjectType, which the enable logic reads back from the view model.
        /// </summary>
        readonly SegmentedButton text_object_type;
        /// <summary>
        /// Enabled only while the output type is Solids (index 2).
        /// </summary>
        readonly NumericUpDownWithUnitParsing m_solid_thickness;
        /// <summary>
        /// Enabled only while m_lower_case_as_small_caps is checked; the minimum is 1 and no
        /// maximum is set.
        /// </summary>
        readonly NumericStepper m_small_caps_percent;
        /// <summary>
        /// Forced on and disabled whenever the first character's font is an engraving font.
        /// </summary>
        readonly CheckBox m_text_object_allow_singlestroke;
        readonly CheckBox m_lower_case_as_small_caps;

        readonly CheckBox m_add_extra_space;
        /// <summary>
        /// Enabled only while m_add_extra_space is checked.
        /// </summary>
        readonly NumericUpDownWithUnitParsing m_extra_space;

        readonly CheckBox m_use_text_center_to_position;
        readonly CheckBox m_apply_kerning;

        /// <summary>
        /// Kept as a field, unlike the kerning checkbox, so EnableTextOrientationUI can hide it
        /// after construction.
        /// </summary>
        readonly EmphasizedCheckBox m_horizontal_to_view;

        /// <summary>
        /// Re-entry guard: setting Checked or SelectedIndex inside
        /// EnableDisableAppropriateTextObjectControls raises change events whose handlers call that
        /// method again.
        /// </summary>
        bool _inEnableDisableAppropriateTextObjectControls;

        protected override bool ShowPickHeightButton => true;
        /// <summary>
        /// In text-object mode the list buttons and the superscript/subscript buttons are not
        /// shown.
        /// </summary>
        protected override bool ShowListButtons => !m_runningTextObject;
        protected override bool ShowSuperSubButtons => !m_runningTextObject;

        // If in panel, align the text dialog's font incl underline, italic to the left of the editor. 
        // If in dialog, put the underline, italic like that of other annotation objects (legacy behavior)
        protected override bool DialogFontNextToEditor => !m_in_panel;

        /// <summary>
        /// Sets both Enabled and Visible, so passing false removes the checkbox from view rather
        /// than only greying it out.
        /// </summary>
        public void EnableTextOrientationUI(bool bEnable)
        {
            // The null check makes a call harmless before the constructor has assigned the
            // checkbox.
            if (m_horizontal_to_view != null)
            {
                m_horizontal_to_view.Enabled = bEnable;
                m_horizontal_to_view.Visible = bEnable;
            }
        }
        // ctor
        public TextV9Panel(bool focusOnShow, bool inPanel, bool runningTextObject) : base(focusOnShow, inPanel, runningTextObject)
        {
            // Left, Center and Right take indices 0 to 2; Justify is appended as index 3 only
            // outside text-object mode.
            var text_alignment_param = new SegmentedButton();
            text_alignment_param.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignLeft));
            text_alignment_param.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignCenter));
            text_alignment_param.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignRight));

            text_alignment_param.SelectionMode = SegmentedSelectionMode.Single;

            // In addition to "Style = nofocus", we need "noborder" because nofocus doesn't work with a segmented panel whose
            // index is -1
            text_alignment_param.Style = "nofocusnoborder";

            // horIcons is the same instance as text_alignment_param, not a copy.
            SegmentedButton horIcons = text_alignment_param;
            if (!m_runningTextObject)
            {
                // justify not initially implemented for text objects
                horIcons.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignJustify));
            }
            horIcons.BindDataContext(c => c.SelectedIndex, (RTextViewModel m) => m.HorizontalAlignmentIndex, DualBindingMode.TwoWay);

            // insideSegmentedButton tracks whether the pointer is over the buttons. MouseEnter
            // sets both flags, ItemClick while inside sets horizontalAlignButtonClicked again, and
            // MouseLeave clears both, so that flag is true only while the pointer is over the
            // horizontal buttons.
            bool insideSegmentedButton = false;
            ///////////////// work around SelectedIndex of -1 not being properly set on SegmentedButton ////////////

            horIcons.ItemClick += (s, e) =>
            {
                if (insideSegmentedButton)
                    horizontalAlignButtonClicked = true;
            };
            horIcons.MouseEnter += (s, e) =>
            {
                horizontalAlignButtonClicked = true;
                insideSegmentedButton = true;
            };
            horIcons.MouseLeave += (s, e) =>
            {
                horizontalAlignButtonClicked = false;
                insideSegmentedButton = false;
            };

            // The wrapper shows emphasis while HorizontalAlignmentIsOverridden is true.
            var horIconsBorder = new EmphasizedBorderControl<SegmentedButton>(horIcons);
            horIconsBorder.BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.HorizontalAlignmentIsOverridden, DualBindingMode.TwoWay);

            m_eto_controls.Add(horIconsBorder);

            // Top, Middle and Bottom take indices 0 to 2, bound to VerticalAlignmentIndex; unlike
            // the horizontal group, no mouse workaround is attached.
            var vertical_text_alignment_param = new SegmentedButton();
            vertical_text_alignment_param.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignTop));
            vertical_text_alignment_param.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignMiddle));
            vertical_text_alignment_param.Items.Add(CreateButtonSegmentedItem(ToggleButtonType.AlignBottom));


            vertical_text_alignment_param.SelectionMode = SegmentedSelectionMode.Single;

            // In addition to "Style = nofocus", we need "noborder" because nofocus doesn't work with a segmented panel whose
            // index is -1
            vertical_text_alignment_param.Style = "nofocusnoborder";

            SegmentedButton verIcons = vertical_text_alignment_param;
            verIcons.BindDataContext(c => c.SelectedIndex, (RTextViewModel m) => m.VerticalAlignmentIndex, DualBindingMode.TwoWay);

            var verIconsBorder = new EmphasizedBorderControl<SegmentedButton>(verIcons);
            verIconsBorder.BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.VerticalAlignmentIsOverridden, DualBindingMode.TwoWay);

            m_eto_controls.Add(verIconsBorder);

            // The trailing null cell takes up the extra width, so both button groups stay packed
            // to the left. The same row object is placed by one of the two DialogFontNextToEditor
            // branches below.
            var borderRow = new TableRow() { Cells = { horIconsBorder, verIconsBorder, null } };

            // The alignment row is inserted at this index, which puts it just above the
            // bold/italic/underline row.
            var _textRowIndex = TextAreaLayout.Rows.IndexOf(FontBoldItalicUnderlineButtonsRow);

            // DialogFontNextToEditor is !m_in_panel, so this branch runs only when m_in_panel is
            // true, and the Spacing expression then evaluates to Size.Empty.
            if (!DialogFontNextToEditor)
            {
                // If reached here, then we are running the dialog version of text, and want to add text alignment buttons here to the right
                TextAreaLayout.Rows.Insert(_textRowIndex, new TableLayout
                {
                    Spacing = m_in_panel ? Size.Empty : new Size(5, 0),
                    Rows = { borderRow }
                });
            }

            m_horizontal_to_view = new EmphasizedCheckBox();
            m_horizontal_to_view.Text = Localization.LocalizeString("Horizontal to view", 86);
            m_horizontal_to_view.BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.TextHorizontalToViewIsOverridden, DualBindingMode.TwoWay);
            m_horizontal_to_view.BindDataContext(c => c.Checked, (RTextViewModel m) => m.TextHorizontalToView, DualBindingMode.TwoWay);
            // In the panel the row goes before the current last row of TextAreaLayout; in the
            // dialog it is appended at the end. The kerning and line space rows below follow the
            // same rule.
            TextAreaLayout.Rows.Insert(m_in_panel ? TextAreaLayout.Rows.Count - 1 : TextAreaLayout.Rows.Count, new TableLayout()
            {
                Rows = { new TableRow() { Cells = { m_horizontal_to_view } } }
            });

            Label rotation_label;
            NumericUpDownWithUnitParsing rotation_degrees;

            // Rotation appears only outside the panel. Typed values reach TextRotationDegrees
            // through the binding, and losing focus also calls CommitProperty, which compares
            // values with EpsilonEquals and passes a localized description.
            if (!m_in_panel)
            {
                rotation_label = new Label
                {
                    Text = LabelText(Localization.LocalizeString("Rotation:", 54)),
                    VerticalAlignment = VerticalAlignment.Center,
                };
                rotation_degrees = new NumericUpDownWithUnitParsing(true)
                {
                    Width = 100,
                    DecimalPlaces = 2,
                    Increment = 45,
                    HideAlternateTextWhenValueChanges = true,
                };
                rotation_degrees.LostFocus += (s, e) =>
                    (DataContext as AnnotationViewModel)?.CommitProperty<TextEntity, double>(a => a.TextRotationDegrees, Functions.EpsilonEquals, Localization.LocalizeString("Text Rotation property change", 249));
                rotation_degrees.ValueBinding.BindDataContext((RTextViewModel m) => m.TextRotationDegrees, DualBindingMode.TwoWay);

                m_eto_controls.Add(rotation_degrees);
                DialogFieldsLayout.Rows.Add(new TableRow(rotation_label, DialogNumericCell(rotation_degrees)));
            }

            // Text-object mode skips this checkbox and uses m_apply_kerning, bound to
            // TextObjectUseKerning, in the Options section instead.
            EmphasizedCheckBox kerning_checkbox;
            if (!m_runningTextObject)
            {
                kerning_checkbox = new EmphasizedCheckBox
                {
                    Text = Localization.LocalizeString("Kerning", 419),
                };
                kerning_checkbox.BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.KerningIsOverridden, DualBindingMode.TwoWay);
                kerning_checkbox.BindDataContext(c => c.Checked, (RTextViewModel m) => m.Kerning, DualBindingMode.TwoWay);
                TextAreaLayout.Rows.Insert(m_in_panel ? TextAreaLayout.Rows.Count - 1 : TextAreaLayout.Rows.Count, new TableLayout()
                {
                    Rows = { new TableRow() { Cells = { kerning_checkbox } } }
                });
            }

            var line_space_scale_label = NewEmphasizedLabel(Localization.LocalizeString("Line space scale:", 422));
            line_space_scale_label.BindDataContext(c => c.Emphasize, (RTextViewModel m) => m.LineSpaceScaleIsOverridden, DualBindingMode.TwoWay);

            // The alternate "varies" text shows while LineSpaceScaleIsInvalid is true and is
            // hidden once the user changes the value; negative scales are blocked by MinValue 0.
            var line_space_scale = new NumericUpDownWithUnitParsing(true)
            {
                DecimalPlaces = 2,
                Increment = 0.1,
                MinValue = 0,
                AlternateText = AnnotationViewModel.VariesString,
                HideAlternateTextWhenValueChanges = true,
            };

            line_space_scale.BindDataContext(c => c.IsAlternateTextVisible, (RTextViewModel m) => m.LineSpaceScaleIsInvalid, DualBindingMode.TwoWay); ;
            line_space_scale.ValueBinding.BindDataContext((RTextViewModel m) => m.LineSpaceScale, DualBindingMode.TwoWay);
            if (!m_in_panel)
                line_space_scale.Width = DialogNumericWidth;

            // In the panel the label and field share a nested row above the last TextAreaLayout
            // row; in the dialog they become a label/field row of DialogFieldsLayout.
            if (m_in_panel)
            {
                TextAreaLayout.Rows.Insert(TextAreaLayout.Rows.Count - 1, new TableLayout()
                {
                    Rows = { new TableRow() { Cells = { line_space_scale_label, line_space_scale } } },
                });
            }
            else
            {
                DialogFieldsLayout.Rows.Add(new TableRow(
                    line_space_scale_label,
                    DialogNumericCell(line_space_scale)
                ));
            }

            // Runs only outside the panel. These rows are appended after the rotation and line
            // space rows, so the dialog ends with case buttons, then alignment, then the font row.
            if (DialogFontNextToEditor)
            {
                // In this edge case, If reached here, then we are running the dialog version of text, and want to put well
                // the text alignment underline italic buttons in their original position. It needs to be placed after text scale
                DialogFieldsLayout.Rows.Add(DialogCaseButtonsRow);

                var alignLabel = new Label()
                {
                    Text = Localization.LocalizeString("Alignment", 736),
                    VerticalAlignment = VerticalAlignment.Center
                };
                DialogFieldsLayout.Rows.Add(new TableRow(alignLabel, new TableLayout { Spacing = new Size(5, 0), Rows = { borderRow } }));
                // Now finally add the font to the bottom
                DialogFieldsLayout.Rows.Add(DialogFontRow);
            }



            text_object_type = new SegmentedButton
            {
                Items =
                    {
                        new ButtonSegmentedItem{ Text = Localization.LocalizeString("Curves", 122) },
                        new ButtonSegmentedItem { Text = Localization.LocalizeString("Surfaces", 123) },
                        new ButtonSegmentedItem { Text = Localization.LocalizeString("Solids", 124) },
                    },
                SelectionMode = SegmentedSelectionMode.Single
            };
            text_object_type.BindDataContext(c => c.SelectedIndex, (RTextViewModel m) => m.TextObjectType, DualBindingMode.TwoWay);
            // Changing the output type re-evaluates which options apply, for example enabling
            // thickness only for Solids.
            text_object_type.SelectedIndexChanged += (object sender, EventArgs e) =>
            {
                EnableDisableAppropriateTextObjectControls();
            };

            // Added to controlsToAlign alongside m_extra_space; there is no stepper, so values are
            // typed.
            m_solid_thickness = new NumericUpDownWithUnitParsing(true) { Width = 100, ShowStepper = false, DecimalPlaces = 3, MaximumDecimalPlaces = 6 };
            controlsToAlign.Add(m_solid_thickness);
            m_solid_thickness.ValueBinding.BindDataContext((RTextViewModel m) => m.TextObjectThickness, DualBindingMode.TwoWay);

            // Indices 0 to 3 (None, By string, By character, Both) bind to
            // TextObjectGroupingRadioIndex.
            DropDown use_grouping = new DropDown
            {
                Items =
                {
                    Localization.LocalizeString("None", 424),
                    Localization.LocalizeString("By string", 5585),
                    Localization.LocalizeString("By character", 5586),
                    Localization.LocalizeString("Both", 468)
                }
            };
            use_grouping.SelectedIndexBinding.BindDataContext((RTextViewModel m) => m.TextObjectGroupingRadioIndex, DualBindingMode.TwoWay);

            m_text_object_allow_singlestroke = new CheckBox { Text = Localization.LocalizeString("Engraving font", 388) };
            m_text_object_allow_singlestroke.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectAllowSingleStroke);
            // Passes "allowsinglestroke" as the sender so that checking this box also selects
            // Curves.
            m_text_object_allow_singlestroke.CheckedChanged += (s, e) =>
            {
                EnableDisableAppropriateTextObjectControls("allowsinglestroke");
            };

            m_lower_case_as_small_caps = new CheckBox { Text = Localization.LocalizeString("Lower case as scaled caps", 182) };
            // Toggling this box re-runs the enable logic, which enables the percent stepper only
            // while the box is checked.
            m_lower_case_as_small_caps.CheckedChanged += (object sender, EventArgs e) =>
            {
                EnableDisableAppropriateTextObjectControls();
            };
            m_lower_case_as_small_caps.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectMakeSmallCaps);

            m_small_caps_percent = new NumericStepper
            {
                Increment = 1,
                MinValue = 1,
                Width = 100,
            };

            m_small_caps_percent.ValueBinding.BindDataContext((RTextViewModel m) => m.TextObjectSmallCapsScale);

            m_add_extra_space = new CheckBox { Text = Localization.LocalizeString("Add spacing", 192) };

            // Toggling this box re-runs the enable logic, which enables the spacing field only
            // while the box is checked.
            m_add_extra_space.CheckedChanged += (object sender, EventArgs e) =>
            {
                EnableDisableAppropriateTextObjectControls();
            };
            m_add_extra_space.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectAddSpacing);

            m_extra_space = new NumericUpDownWithUnitParsing(true)
            {
                Width = 100,
                ShowStepper = false,
                DecimalPlaces = 6
            };
            controlsToAlign.Add(m_extra_space);
            m_extra_space.ValueBinding.BindDataContext((RTextViewModel m) => m.TextObjectSpacing);

            m_use_text_center_to_position = new CheckBox { Text = Localization.LocalizeString("Use text center to position", 194) };

            m_use_text_center_to_position.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectUseTextCenterToPosition);

            m_apply_kerning = new CheckBox { Text = Localization.LocalizeString("Kerning", 469) };
            m_apply_kerning.CheckedBinding.BindDataContext((RTextViewModel m) => m.TextObjectUseKerning);

            // Builds the Output and Options sections used only in text-object mode.
            if (m_runningTextObject)
            {
                var rhlayout_spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);

                var thickness_label = new Label
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = LabelText(Localization.LocalizeString("Thickness:", 131))
                };
                var thickness_units = new Label
                {
                    VerticalAlignment = VerticalAlignment.Center
                };
                // The unit label text comes from TextHeightUnitSystem through a binding by
                // property name.
                thickness_units.BindDataContext<string>("Text", "TextHeightUnitSystem");
                // Keeps the label and unit text greyed out together with the thickness field.
                m_solid_thickness.EnabledChanged += (object sender, EventArgs e) =>
                {
                    thickness_label.Enabled = thickness_units.Enabled = m_solid_thickness.Enabled;
                };

                TableLayout type_table = new TableLayout
                {
                    Spacing = rhlayout_spacing,
                    Rows =
                    {
                        new TableRow(
                            new Label{VerticalAlignment = VerticalAlignment.Center, Text = Localization.LocalizeString("Type", 744) },
                            new TableLayout(new TableRow(text_object_type, null))
                        ),
                        new TableRow(
                            thickness_label,
                            DialogNumericCell(m_solid_thickness, thickness_units)
                        ),
                        new TableRow(
                            new Label{VerticalAlignment = VerticalAlignment.Center, Text = Localization.LocalizeString("Group", 745) },
                            new TableLayout(new TableRow(use_grouping, null))
                        )
                    }
                };

                TableLayout options_table = new TableLayout
                {
                    Spacing = rhlayout_spacing,
                    Rows =
                    {
                        new TableRow(m_text_object_allow_singlestroke),
                        new TableRow(
                            m_lower_case_as_small_caps,
                            m_small_caps_percent,
                            new Label{VerticalAlignment = VerticalAlignment.Center, Text = Localization.LocalizeString("%", 193) },
                            null
                        ),
                        new TableRow(
                            m_add_extra_space,
                            m_extra_space,
                            new TableCell(),
                            null
                        ),
                        new TableRow(m_use_text_center_to_position),
                        new TableRow(m_apply_kerning)
                    }
                };

                // The Text header goes in at row 0, above the existing content; empty rows then
                // separate the appended Output and Options sections.
                MainLayout.Rows.Insert(0, new LabelSeparator { Text = Localization.LocalizeString("Text", 5587) });
                MainLayout.Rows.Add(new TableRow(""));
                MainLayout.Rows.Add(new LabelSeparator { Text = Localization.LocalizeString("Output", 5588) });
                MainLayout.Rows.Add(type_table);
                MainLayout.Rows.Add(new TableRow(""));
                MainLayout.Rows.Add(new LabelSeparator { Text = Localization.LocalizeString("Options", 5589) });
                MainLayout.Rows.Add(options_table);

                // Deferred to LoadComplete so the initial enabled states reflect the bound view
                // model values.
                LoadComplete += (sender, args) => EnableDisableAppropriateTextObjectControls();
            }

            if (m_in_panel)
            {
                m_textarea.Height = 200;
            }

            // Keeps the editor's own text alignment in step with the view model's
            // EtoHorizontalAlignment.
            BindEditorTextAlignment((TextV9ViewModel m) => m.EtoHorizontalAlignment);

            // The font choice decides FirstCharFontIsEngravingFont, so changing it re-runs the
            // enable logic.
            rt_font_drop_down.SelectedIndexChanged += (s, e) => EnableDisableAppropriateTextObjectControls();
        }



        // Certain options don't make sense depending on the style of the selected 
        // text font... this method twiddles the UI to try to ensure that the user
        // doesn't try to enter nonsensical options.
        void EnableDisableAppropriateTextObjectControls(string sender = null)
        {
            // Outside text-object mode the method does nothing, so the handlers that call it are
            // harmless there.
            if (!m_runningTextObject)
            {
                return;
            }

            if (_inEnableDisableAppropriateTextObjectControls)
            {
                return;
            }

            _inEnableDisableAppropriateTextObjectControls = true;

            // These annotation-only sections are hidden on every call in text-object mode, even
            // when the DataContext is not a TextV9ViewModel.
            EnableTextOrientationUI(false);
            EnableModelSpaceScaleUI(false);
            EnableMaskUI(false);
            EnableTextFieldUI(false);
            EnableAnnotationStyleUI(false);
            EnableUnderlineUI(false);

            // With any other DataContext, only the hiding above happens and the guard is cleared
            // at the end.
            if (this.DataContext is TextV9ViewModel dc)
            {
                bool single_stroke = dc.FirstCharFontIsEngravingFont;
                if (single_stroke)
                {
                    if (m_text_object_allow_singlestroke.Checked == false)
                    {
                        // The guard is cleared first so the CheckedChanged handler's nested call
                        // runs fully. It sees the box checked with the "allowsinglestroke" sender,
                        // selects Curves, and clears the guard again on exit.
                        _inEnableDisableAppropriateTextObjectControls = false;

                        m_text_object_allow_singlestroke.Checked = true;
                    }
                }
                // With an engraving font the box stays checked and the user cannot uncheck it.
                m_text_object_allow_singlestroke.Enabled = !single_stroke;

                if (sender == "allowsinglestroke")
                {
                    if (m_text_object_allow_singlestroke.Checked == true)
                    {
                        text_object_type.SelectedIndex = 0; // 0 is curves, since single stroke text objects make curves
                    }
                }

                // An engraving font locks the output type; together with the forced checkbox this
                // holds it at Curves.
                text_object_type.Enabled = !single_stroke;

                // Checked is nullable, so comparing with true treats an indeterminate state as
                // unchecked.
                m_small_caps_percent.Enabled = m_lower_case_as_small_caps.Checked == true;
                m_extra_space.Enabled = m_add_extra_space.Checked == true;

                // Reads the type from the view model; a value other than 0, 1 or 2 leaves the
                // thickness field's enabled state unchanged.
                switch (dc.TextObjectType)
                {
                    case 0: // if type is 0, enable appropriate options
                        m_solid_thickness.Enabled = false;
                        if (!single_stroke)
                        {
                            m_text_object_allow_singlestroke.Enabled = true;
                        }
                        break;
                    case 1:
                        m_solid_thickness.Enabled = false;
                        // Surfaces and Solids clear TextObjectAllowSingleStroke in the view model
                        // directly rather than through the checkbox.
                        dc.TextObjectAllowSingleStroke = false;
                        break;
                    case 2:
                        // Thickness applies only to Solids.
                        m_solid_thickness.Enabled = true;
                        dc.TextObjectAllowSingleStroke = false;
                        break;
                }
            }

            // Cleared on every path that reaches here, so the next event-driven call is not
            // blocked.
            _inEnableDisableAppropriateTextObjectControls = false;
        }
    }
}
