/*
 * Builds the property panel for dimension annotations and ties each control to a
 * DimensionViewModel through its DataContext. The constructor creates all controls, binds their
 * values, enabled states and emphasis flags to named view-model properties, and groups them into
 * expanders that are added according to its flags. The numeric fields do not write their value
 * through the binding alone: each one is made by NewNumericUpDownWithUnitParsing with its own
 * commit method, which calls CommitProperty on the view model. On Windows the commit runs on focus
 * loss, and OnBeginCommand also runs it when a command starts while a field still has focus. On
 * other platforms it runs when typing or stepping finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Annotations;
using Rhino.UI.Runtime;
using Rhino.UI.ViewModels;
using static Rhino.UI.Localization;
using Functions = Rhino.UI.Annotations.Functions;
using NumericUpDownWithUnitParsing = Rhino.UI.Controls.NumericUpDownWithUnitParsing;
using NumericUpDownWithUnitParsingEventArgs = Rhino.UI.Controls.NumericUpDownWithUnitParsingEventArgs;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Panel whose controls are built once in the constructor and re-read from whatever
  /// DimensionViewModel is set as DataContext; only the fields below outlive the constructor,
  /// because OnBeginCommand and the commit methods need to reach them.
  /// </summary>
  internal class DimensionPanel : AnnotationPanel
  {
    /// <summary>
    /// Centermark style picker, bound to the CentermarkStyles list and the CentermarkStyle value;
    /// it is not part of the focus and commit path used by the numeric fields.
    /// </summary>
    private DropDown m_cm_style_control;
    /// <summary>
    /// Each numeric field from here down is tested for focus in OnBeginCommand and has a matching
    /// commit method that names the Dimension property it writes.
    /// </summary>
    private NumericUpDownWithUnitParsing m_dimension_extend;
    private NumericUpDownWithUnitParsing m_extension_extend;
    private NumericUpDownWithUnitParsing m_extension_offset;
    private NumericUpDownWithUnitParsing m_fixed_extension_length_up_down;
    private NumericUpDownWithUnitParsing m_cm_size_up_down;
    private NumericUpDownWithUnitParsing m_size_up_down;
    private NumericUpDownWithUnitParsing m_lin_length_factor;
    private NumericUpDownWithUnitParsing m_lin_round_edit;
    private NumericUpDownWithUnitParsing m_alt_lin_length_factor;
    private NumericUpDownWithUnitParsing m_alt_lin_round_edit;
    private NumericUpDownWithUnitParsing m_tol_upper_edit;
    private NumericUpDownWithUnitParsing m_tol_lower_edit;
    private NumericUpDownWithUnitParsing m_tol_heightscale_edit;

    /// <summary>
    /// Handler for Command.BeginCommand, subscribed when a numeric field gains focus on Windows. It
    /// commits the value of whichever field still has focus, so that a command started from the
    /// keyboard or a toolbar sees the edited value even though the field has not yet lost focus.
    /// </summary>
    void OnBeginCommand(object sender, CommandEventArgs e)
    {
      // Removes itself first, so the handler stays unsubscribed on the early return below and on
      // the path where no field has focus; a later GotFocus subscribes it again.
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;

      // With a DataContext of any other type there is no view model to commit to, and the handler
      // returns already unsubscribed.
      if (DataContext is not DimensionViewModel)
        return;

      // Only one control can hold focus, so at most one branch runs; each commit method removes
      // the handler once more, and the line after it adds it back so a further command started
      // while focus stays in the same field is handled too.
      if (m_dimension_extend.HasFocus)
      {
        OnDimensionExtendLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_extension_extend.HasFocus)
      {
        OnExtensionExtendLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_extension_offset.HasFocus)
      {
        OnExtensionOffsetLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_fixed_extension_length_up_down.HasFocus)
      {
        OnFixedExtensionLengthLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_cm_size_up_down.HasFocus)
      {
        OnCmSizeLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_size_up_down.HasFocus)
      {
        OnSizeLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_lin_length_factor.HasFocus)
      {
        OnLinLengthFactorLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_lin_round_edit.HasFocus)
      {
        OnLinRoundEditLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_alt_lin_length_factor.HasFocus)
      {
        OnAltLinLengthLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_alt_lin_round_edit.HasFocus)
      {
        OnAltLinRoundLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_tol_upper_edit.HasFocus)
      {
        // OnTolUpperEditHasFocus is the commit method for the upper tolerance value, despite the
        // name; it is paired with m_tol_upper_edit in the same way the LostFocus methods are
        // paired with their fields.
        OnTolUpperEditHasFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_tol_lower_edit.HasFocus)
      {
        OnTolLowerEditLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
      if (m_tol_heightscale_edit.HasFocus)
      {
        OnTolHeightScaleEditLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;//Reinstate event for next time
        return;
      }
    }

    /// <summary>
    /// Pattern shared by every commit method below: remove the BeginCommand handler, then ask the
    /// view model to commit one Dimension property, using Functions.EpsilonEquals as the equality
    /// test and a localized description of the change. The null-conditional call makes this a no-op
    /// when DataContext is not a DimensionViewModel.
    /// </summary>
    void OnDimensionExtendLostFocus()
    {
      // Removing the handler here pairs with the subscription added on GotFocus, so a field that
      // has been committed no longer reacts to later commands.
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.DimensionLineExtension, Functions.EpsilonEquals, LocalizeString("Dimension Line Extension property change", 219));
    }

    void OnExtensionExtendLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.ExtensionLineExtension, Functions.EpsilonEquals, LocalizeString("Extension Line Extension property change", 221));
    }

    void OnExtensionOffsetLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.ExtensionLineOffset, Functions.EpsilonEquals, LocalizeString("Extension Line Offset property change", 222));
    }

    void OnFixedExtensionLengthLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.FixedExtensionLength, Functions.EpsilonEquals, LocalizeString("Fixed Length Extension property change", 223));
    }

    void OnCmSizeLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.CentermarkSize, Functions.EpsilonEquals, LocalizeString("Centermark Size property change", 224));
    }

    void OnSizeLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.ArrowSize, Functions.EpsilonEquals, LocalizeString("Arrow Size property change", 225));
    }

    void OnLinLengthFactorLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.LengthFactor, Functions.EpsilonEquals, LocalizeString("Length factor property change", 226));
    }

    void OnLinRoundEditLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.LengthRoundoff, Functions.EpsilonEquals, LocalizeString("Length Roundoff property change", 227));
    }

    void OnAltLinLengthLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.AltLengthFactor, Functions.EpsilonEquals, LocalizeString("Alternate Length factor property change", 234));
    }

    void OnAltLinRoundLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.AltLengthRoundoff, Functions.EpsilonEquals, LocalizeString("Alternate Length Roundoff property change", 235));
    }
      
    /// <summary>
    /// Writes ToleranceUpperValue; called from LostFocus or the platform done events like the other
    /// commit methods, and from OnBeginCommand.
    /// </summary>
    void OnTolUpperEditHasFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.ToleranceUpperValue, Functions.EpsilonEquals, LocalizeString("Tolerance Upper Value property change", 236));
    }

    void OnTolLowerEditLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.ToleranceLowerValue, Functions.EpsilonEquals, LocalizeString("Tolerance Lower Value property change", 237));
    }

    /// <summary>
    /// Writes ToleranceHeightScale, which holds the fraction behind the percentage shown in
    /// m_tol_heightscale_edit.
    /// </summary>
    void OnTolHeightScaleEditLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as DimensionViewModel)?.CommitProperty((Dimension d) => d.ToleranceHeightScale, Functions.EpsilonEquals, LocalizeString("Text Height Scale property change", 238));
    }

    /// <summary>
    /// Each add flag decides whether one expander, or in the first flag's case three (length units,
    /// alternate units and tolerance), is added to ExpanderTableLayout; all controls are created
    /// and bound either way. addForceArrowText adds the read-only text preview and the fit-text
    /// row, and inPanel is passed on to the base class and selects the text-area height or the
    /// scrolling layout at the end.
    /// </summary>
    public DimensionPanel(bool addLinearUnitsAndTolerance = true,
      bool addCentermark = true, bool addDimensionLines = true, bool addArrows = true, bool addForceArrowText = false, bool inPanel = false, bool addText = true) :
      base(false, inPanel, false, addText)
    {
      // The preview and the fit-text row exist only when this flag is set; the preview is further
      // limited to when CreateMode is false.
      if (addForceArrowText)
      {
        if (!CreateMode)
        {
          // This local shadows the m_textarea member; the height assignment near the end of the
          // constructor uses the member, not this control.
          var m_textarea = new RichTextArea { ReadOnly = true };
          RhinoLayout.DisablePanelColorStyling(m_textarea, RhinoLayout.DisablePanelColorStylingProperty.Background);
          m_textarea.BackgroundColor = BackgroundColor;
          // load state:
          m_textarea.BindDataContext(
            Binding.Delegate<RichTextArea, string>(
              ctrl => null,
              (ctrl, str) =>
              {
                // A null or empty formula clears the preview and returns before any stream is
                // built.
                if (string.IsNullOrEmpty(str))
                {
                  ctrl.Buffer.Clear();
                  return;
                }

                using(var ms = new MemoryStream())
                {
                  // The text is loaded as RTF only when it begins with the RTF header; for example
                  // a formula of plain digits and units is loaded as plain text.
                  var inputFormat = str.StartsWith(@"{\rtf") ? RichTextAreaFormat.Rtf : RichTextAreaFormat.PlainText;
                  // editing inline property strings
                  var dimensionviewmodel = (DataContext as DimensionViewModel);
                  // Both font checks read FirstCharFont through null-conditionals, so a missing
                  // font counts as neither engraving nor single stroke and the RTF path is kept.
                  if ((dimensionviewmodel.FirstCharFont?.IsEngravingFont ?? false) || (dimensionviewmodel.FirstCharFont?.IsSingleStrokeFont ?? false))
                  {
                    // apply default font so rtf string does not override it
                    var defaultfont = Functions.DefaultRhinoFont;
                    // Keeps the control's current font size and only swaps the face to the default
                    // Rhino font.
                    ctrl.Font = defaultfont.ToEto(ctrl.Font.Size);
                    inputFormat = RichTextAreaFormat.PlainText; //do not use RTF when single stroke or engraving font
                    // The RTF formula is replaced by the view model's rendered plain text, or an
                    // empty string when that is null, since plain text is the format being loaded.
                    str = dimensionviewmodel?.RenderedPlainText ?? "";
                  }
                  // Buffer.Load reads from a stream, so the string is written as UTF-8 bytes into
                  // a memory stream first.
                  var inputData = Encoding.UTF8.GetBytes(str);
                  ms.Write(inputData, 0, inputData.Length);
                  // Rewinds the stream after writing, otherwise the load would start at the end
                  // and read nothing.
                  ms.Position = 0;

                  // Change events are suppressed only around the load, so filling the preview from
                  // the model is not treated as a user edit; the flag is a static on
                  // AnnotationViewModel and is cleared right after.
                  AnnotationViewModel.SuppressChangeEvent = true;
                  ctrl.Buffer.Load(ms, inputFormat);
                  AnnotationViewModel.SuppressChangeEvent = false;
                }
              },
              (ctrl, handler) => ctrl.TextChanged += handler,
              (ctrl, handler) => ctrl.TextChanged -= handler),
            Binding.Property((DimensionViewModel m) => m.RenderedTextFormula),
            DualBindingMode.OneWay);

          // Inside a panel the preview goes just above the last existing row of TextAreaLayout;
          // otherwise it is appended at the bottom.
          if (m_in_panel)
            TextAreaLayout.Rows.Insert(TextAreaLayout.Rows.Count - 1, m_textarea);
          else
            TextAreaLayout.Rows.Add(m_textarea);
        }

        //Force Text Position/FIT TEXT
        var force_text_label = NewEmphasizedLabel(LocalizeString("Fit text", 117));
        // The label is emphasized while the view model reports that the fit-text position is
        // overridden; the same Emphasize pattern is used for every label, check box and expander
        // below.
        force_text_label.BindDataContext<bool>("Emphasize", "IsForceTextPositionOverridden");
        var force_textpos_control = new DropDown();
        // The dropdown's choices come from ForceTextPositions and its selection is bound to
        // ForceTextPosition by value.
        force_textpos_control.BindDataContext<IEnumerable<object>>("DataStore", "ForceTextPositions");
        force_textpos_control.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.ForceTextPosition);

        // Label, dropdown and a trailing null cell share one row of their own table with 5 pixel
        // spacing.
        TextAreaLayout.Rows.Add(new TableLayout
        {
          Rows =
          {
            new TableRow
            {
              Cells =
              {
                force_text_label, force_textpos_control, null
              }
            }
          },
          Spacing = new Size(5, 5)
        });
      }

      // Heading for the text placement controls; emphasized by DimensionTextIsOverridden.
      var dimtext_label = NewEmphasizedLabel(LocalizeString("Dimension text", 11));
      dimtext_label.BindDataContext<bool>("Emphasize", "DimensionTextIsOverridden");
      var horz_to_view_control = new EmphasizedCheckBox { Text = LocalizeString("Horizontal to view", 73) };
      horz_to_view_control.BindDataContext<bool>("Emphasize", "HorizontalToViewIsOverridden");
      horz_to_view_control.BindDataContext<bool?>("Checked", "HorizontalToView");
      // Text location and text angle dropdowns are both enabled only while
      // TextLocationAndTextAngleTypeTakeEffect is true.
      var dimtextloc_control = new DropDown();
      dimtextloc_control.BindDataContext<IEnumerable<object>>("DataStore", "TextLocations");
      dimtextloc_control.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.TextLocation);
      dimtextloc_control.BindDataContext<bool>("Enabled", "TextLocationAndTextAngleTypeTakeEffect");
      var dimangletype_control = new DropDown();
      dimangletype_control.BindDataContext<IEnumerable<object>>("DataStore", "TextAngleTypes");
      dimangletype_control.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.TextAngleType);
      dimangletype_control.BindDataContext<bool>("Enabled", "TextLocationAndTextAngleTypeTakeEffect");

      var ext_extend_label = NewEmphasizedLabel(LocalizeString("Dimension line extension:", 220));
      ext_extend_label.BindDataContext<bool>("Emphasize", "DimensionLineExtensionIsOverridden");

      // Three decimals and a 0.1 step, with no minimum or maximum; OnDimensionExtendLostFocus is
      // the commit action wired in by the factory method.
      m_dimension_extend = NewNumericUpDownWithUnitParsing(3, 0.1, OnDimensionExtendLostFocus);
      m_dimension_extend.BindDataContext<double>("Value", "DimensionLineExtension");
      // When DimensionLineExtensionIsInvalid is true the field shows
      // AnnotationViewModel.VariesString instead of a number; the factory makes that text
      // disappear once the value is changed.
      m_dimension_extend.BindDataContext<bool>("IsAlternateTextVisible", "DimensionLineExtensionIsInvalid");

      var ext_extend2_label = NewEmphasizedLabel(LocalizeString("Extension line extension:", 228));
      ext_extend2_label.BindDataContext<bool>("Emphasize", "ExtensionLineExtensionIsOverridden");

      m_extension_extend = NewNumericUpDownWithUnitParsing(3, 0.1, OnExtensionExtendLostFocus);
      m_extension_extend.BindDataContext<double>("Value", "ExtensionLineExtension");
      m_extension_extend.BindDataContext<bool>("IsAlternateTextVisible", "ExtensionLineExtensionIsInvalid");

      var ext_offset_label = NewEmphasizedLabel(LocalizeString("Extension line offset:", 229));
      ext_offset_label.BindDataContext<bool>("Emphasize", "ExtensionLineOffsetIsOverridden");

      m_extension_offset = NewNumericUpDownWithUnitParsing(3, 0.1, OnExtensionOffsetLostFocus);
      m_extension_offset.BindDataContext<double>("Value", "ExtensionLineOffset");
      // Enabled is computed by a delegate as the opposite of FixedLengthExtension, so the offset
      // and the fixed length field are never enabled together.
      m_extension_offset.BindDataContext(Binding.Property<bool>("Enabled"), Binding.Delegate<DimensionViewModel, bool>(m => !m.FixedLengthExtension));
      m_extension_offset.BindDataContext<bool>("IsAlternateTextVisible", "ExtensionLineOffsetIsInvalid");

      m_fixed_extension_length_up_down = NewNumericUpDownWithUnitParsing(3, 0.1, OnFixedExtensionLengthLostFocus);
      m_fixed_extension_length_up_down.BindDataContext<double>("Value", "FixedExtensionLength");
      // The fixed length field is enabled exactly when FixedLengthExtension is true.
      m_fixed_extension_length_up_down.BindDataContext<bool>("Enabled", "FixedLengthExtension");
      m_fixed_extension_length_up_down.BindDataContext<bool>("IsAlternateTextVisible", "FixedLengthExtensionIsInvalid");
      var fixed_extension_length_cb = new EmphasizedCheckBox { Text = LocalizeString("Fixed length extension", 3) };
      fixed_extension_length_cb.BindDataContext<bool>("Emphasize", "FixedLengthExtensionIsOverridden");
      fixed_extension_length_cb.CheckedBinding.BindDataContext((DimensionViewModel m) => m.FixedLengthExtension);
      // Toggling the check box re-reads both fields from the model so their Enabled states follow
      // the new FixedLengthExtension value; the delegate binding on the offset field has no change
      // event to do this by itself.
      fixed_extension_length_cb.CheckedChanged += (_, _) =>
      {
        m_extension_offset.UpdateBindings(BindingUpdateMode.Destination);
        m_fixed_extension_length_up_down.UpdateBindings(BindingUpdateMode.Destination);
      };

      var cm_size_label = NewEmphasizedLabel(LocalizeString("Centermark size:", 230));
      cm_size_label.BindDataContext<bool>("Emphasize", "CentermarkSizeIsOverridden");
      m_cm_size_up_down = NewNumericUpDownWithUnitParsing(3, 0.1, OnCmSizeLostFocus);
      m_cm_size_up_down.BindDataContext<double>("Value", "CentermarkSize");
      m_cm_size_up_down.BindDataContext<bool>("IsAlternateTextVisible", "CentermarkSizeIsInvalid");
      var cm_style_label = NewEmphasizedLabel(LocalizeString("Centermark style:", 231));
      cm_style_label.BindDataContext<bool>("Emphasize", "CentermarkStyleIsOverridden");
      // Stored in a field, unlike the other dropdowns, but only configured here.
      m_cm_style_control = new DropDown();
      m_cm_style_control.BindDataContext<IEnumerable<object>>("DataStore", "CentermarkStyles");
      m_cm_style_control.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.CentermarkStyle);

      var suppress_ext1_cb = new EmphasizedCheckBox { Text = LocalizeString("Suppress extension 1:", 232) };
      suppress_ext1_cb.BindDataContext<bool>("Emphasize", "SuppressExtension1IsOverridden");
      suppress_ext1_cb.BindDataContext<bool?>("Checked", "SuppressExtension1");
      var suppress_ext2_cb = new EmphasizedCheckBox { Text = LocalizeString("Suppress extension 2:", 233) };
      suppress_ext2_cb.BindDataContext<bool>("Emphasize", "SuppressExtension2IsOverridden");
      suppress_ext2_cb.BindDataContext<bool?>("Checked", "SuppressExtension2");

      var lines_table = new TableLayout
      {
        Rows = {
          new TableRow(tc(dimtext_label), tc(horz_to_view_control)),
          new TableRow(tc(dimtextloc_control), tc(dimangletype_control)),
          new TableRow(tc(ext_extend_label), tc(m_dimension_extend)),
          new TableRow(tc(ext_extend2_label), tc(m_extension_extend)),
          new TableRow(tc(ext_offset_label), tc(m_extension_offset)),
          new TableRow(tc(fixed_extension_length_cb), tc(m_fixed_extension_length_up_down)),
          new TableRow(tc(suppress_ext1_cb), tc(suppress_ext2_cb)),
          null
        },
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };
      // Collects the text placement, line extension, offset and suppression rows into the
      // Dimension lines expander.
      var dimlines = NewEmphasizedExpander(LocalizeString("Dimension lines", 118), LocalizeString("Dimension lines and text placement.", 211), lines_table);
      dimlines.BindDataContext<bool>("Emphasize", "DimensionLinesIsOverridden");

      var cm_table = new TableLayout
      {
        Rows = {
          new TableRow(tc(cm_size_label), tc(m_cm_size_up_down)),
          new TableRow(tc(cm_style_label), tc(m_cm_style_control)),
          null
        },
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };
      // The centermark expander gets no Emphasize binding, unlike the other expanders.
      var cm = NewEmphasizedExpander(LocalizeString("Centermark", 135), LocalizeString("Dimension centermark.", 212), cm_table);

      var arrow_size_label = NewEmphasizedLabel(LocalizeString("Arrow size:", this, 1008));
      arrow_size_label.BindDataContext<bool>("Emphasize", "ArrowSizeIsOverridden");
      // Same three decimals and 0.1 step as the line settings; committed through OnSizeLostFocus.
      m_size_up_down = NewNumericUpDownWithUnitParsing(3, 0.1, OnSizeLostFocus);
      m_size_up_down.BindDataContext<bool>("IsAlternateTextVisible", "ArrowSizeIsInvalid");
      m_size_up_down.BindDataContext<double>("Value", "ArrowSize");

      var arrow2_label = NewEmphasizedLabel(LocalizeString("Arrowhead 2", 119));
      arrow2_label.BindDataContext<bool>("Emphasize", "ArrowheadType2IsOverridden");
      var arrow2_control = new DropDown();
      arrow2_control.BindDataContext<IEnumerable<object>>("DataStore", "Arrow2ListItems");
      // Arrowhead 2 is bound by item key, not by value, to the view model's ArrowheadType2
      // property.
      arrow2_control.SelectedKeyBinding.BindDataContext("ArrowheadType2");
      var arrow_block_dropdown2 = new DropDown();
      arrow_block_dropdown2.BindDataContext<IEnumerable<object>>("DataStore", "ArrowBlockNames2");
      arrow_block_dropdown2.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.UserArrow2);
      // The block name list for arrowhead 2 is enabled only while ArrowheadType2IsUserArrow is
      // true.
      arrow_block_dropdown2.BindDataContext<bool>("Enabled", "ArrowheadType2IsUserArrow");

      var arrow1_label = NewEmphasizedLabel(LocalizeString("Arrowhead 1", 126));
      arrow1_label.BindDataContext<bool>("Emphasize", "ArrowheadType1IsOverridden");
      var arrow1_control = new DropDown();
      arrow1_control.BindDataContext<IEnumerable<object>>("DataStore", "Arrow1ListItems");
      arrow1_control.SelectedKeyBinding.BindDataContext("ArrowheadType1");
      // Clears UserChangedArrowhead1 when the list closes, except on macOS where the handler
      // returns at once and the flag set on opening stays true.
      arrow1_control.DropDownClosed += (s, e) =>
      {
        if (Rhino.Runtime.HostUtils.RunningOnOSX)
          return;

        if (DataContext is DimensionViewModel dim)
          dim.UserChangedArrowhead1 = false;
      };
      // Marks that the user is choosing arrowhead 1; this flag is set on every platform.
      arrow1_control.DropDownOpening += (s, e) =>
      {
        if (DataContext is DimensionViewModel dim)
          dim.UserChangedArrowhead1 = true;
        
      };
      var arrow_block_dropdown1 = new DropDown();
      arrow_block_dropdown1.BindDataContext<IEnumerable<object>>("DataStore", "ArrowBlockNames1");
      arrow_block_dropdown1.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.UserArrow1);
      arrow_block_dropdown1.BindDataContext<bool>("Enabled", "ArrowheadType1IsUserArrow");
      // Copies the selected index, not the name, to the second block list, so both lists show the
      // same position; this matches names only when the two lists hold the same entries in the
      // same order.
      arrow_block_dropdown1.SelectedIndexChanged += (sender, args) =>
      {
        arrow_block_dropdown2.SelectedIndex = arrow_block_dropdown1.SelectedIndex;
      };

      var force_arrow_label = NewEmphasizedLabel(LocalizeString("Fit arrow", 116));
      force_arrow_label.BindDataContext<bool>("Emphasize", "IsForceArrowPositionOverridden");
      var force_arrowpos_control = new DropDown();
      force_arrowpos_control.BindDataContext<IEnumerable<object>>("DataStore", "ForceArrowPositions");
      force_arrowpos_control.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.ForceArrowPosition);

      // The check box has no caption; the wrapping label beside it carries the text so long
      // wording can wrap.
      var force_dimline_control = new EmphasizedCheckBox { Text = "" };
      force_dimline_control.BindDataContext<bool>("Emphasize", "IsForceDimensionLineBetweenExtensionLinesOverridden");
      force_dimline_control.BindDataContext<bool>("Checked", "ForceDimensionLineBetweenExtensionLines");

      var force_dimline_label = new StaticAlignedLabel { Wrap = WrapMode.Word, Text = LocalizeString("Draw dimension line between extension lines if arrows are outside", 370), TextAlignment = Eto.Forms.TextAlignment.Left };
      // Clicking the label flips ForceDimensionLineBetweenExtensionLines directly on the model,
      // giving the caption the same effect as clicking the check box.
      force_dimline_label.MouseUp += (sender, args) =>
      {
        if (DataContext is DimensionViewModel model)
          model.ForceDimensionLineBetweenExtensionLines = !model.ForceDimensionLineBetweenExtensionLines;
      };

      // Two stacked tables: the first holds the label and control pairs, the second the check box
      // with its wrapping caption.
      var arrows_table = new TableLayout
      {
        Rows =
        {
          new TableLayout
          {
            Rows =
            {
              new TableRow(tc(arrow1_label), tc(arrow1_control)),
              new TableRow(tc(new Label { Text = "" }), tc(arrow_block_dropdown1)),
              new TableRow(tc(arrow2_label), tc(arrow2_control)),
              new TableRow(tc(new Label { Text = "" }), tc(arrow_block_dropdown2)),
              new TableRow(tc(arrow_size_label), tc(m_size_up_down)),
              new TableRow(tc(force_arrow_label), tc(force_arrowpos_control))
            },
            Spacing = new Size(5, 5),
            Padding = new Padding(0)
          },
          new TableLayout
          {
            Rows =
            {
              new TableRow(
               force_dimline_control, force_dimline_label
              )
            },
            Spacing = new Size(5, 5),
            Padding = new Padding(0)
          }
        },
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };
      var arrow = NewEmphasizedExpander(LocalizeString("Arrows", 127), LocalizeString("Dimension arrows.", 213), arrows_table);
      arrow.BindDataContext<bool>("Emphasize", "ArrowsIsOverridden");

      EmphasizedExpander dimlin = null, dimalt = null;

      var m_lin_dim_factor_label = NewEmphasizedLabel(LocalizeString("Length factor:", 244));
      m_lin_dim_factor_label.BindDataContext<bool>("Emphasize", "LengthFactorIsOverridden");
      // Five decimals, 0.1 step and a minimum of 0, so a negative length factor cannot be entered.
      m_lin_length_factor = NewNumericUpDownWithUnitParsing(5, 0.1, OnLinLengthFactorLostFocus, 0.0);
      m_lin_length_factor.ValueBinding.BindDataContext("LengthFactor");
      m_lin_length_factor.BindDataContext<bool>("IsAlternateTextVisible", "LengthFactorIsInvalid");

      var m_lin_res_label = NewEmphasizedLabel(LocalizeString("Linear resolution:", this, 1018));
      m_lin_res_label.BindDataContext<bool>("Emphasize", "DimensionPrimaryResolutionIsOverridden");
      var m_lin_res_control = new DropDown();
      m_lin_res_control.BindDataContext<IEnumerable<object>>("DataStore", "PrimaryLinearResolutions");
      // Linear resolution choices come from PrimaryLinearResolutions and the selection binds to
      // DimensionPrimaryResolution by value.
      m_lin_res_control.SelectedValueBinding.BindDataContext("DimensionPrimaryResolution");

      var m_lin_round_label = NewEmphasizedLabel(LocalizeString("Round off:", this, 1019));
      m_lin_round_label.BindDataContext<bool>("Emphasize", "LengthRoundoffIsOverridden");
      // Round off uses the same five decimals and zero minimum as the length factor.
      m_lin_round_edit = NewNumericUpDownWithUnitParsing(5, 0.1, OnLinRoundEditLostFocus, 0.0);
      m_lin_round_edit.ValueBinding.BindDataContext("LengthRoundoff");
      m_lin_round_edit.BindDataContext<bool>("IsAlternateTextVisible", "LengthRoundoffIsInvalid");

      var prefix_label = NewEmphasizedLabel(LocalizeString("Prefix:", this, 1020));
      prefix_label.BindDataContext<bool>("Emphasize", "PrefixIsOverridden");
      TextBox m_prefix_edit = new TextBox();
      controlsToAlign.Add(m_prefix_edit);
      // The text box pushes Prefix to the model only after the delay in
      // Settings.TextChangingEventsDelay rather than on every keystroke; the suffix and alternate
      // prefix and suffix boxes below follow the same rule.
      m_prefix_edit.BindDataContext(
        Binding.Property<string>("Text").AfterDelay(Settings.TextChangingEventsDelay, true), Binding.Property<string>("Prefix"));

      var suffix_label = NewEmphasizedLabel(LocalizeString("Suffix:", this, 1021));
      suffix_label.BindDataContext<bool>("Emphasize", "SuffixIsOverridden");
      TextBox m_suffix_edit = new TextBox();
      controlsToAlign.Add(m_suffix_edit);
      m_suffix_edit.BindDataContext(
        Binding.Property<string>("Text").AfterDelay(Settings.TextChangingEventsDelay, true), Binding.Property<string>("Suffix"));

      var m_lin_zero_label = NewEmphasizedLabel(LocalizeString("Zero suppression:", this, 1022));
      m_lin_zero_label.BindDataContext<bool>("Emphasize", "ZeroSuppressionOptionIsOverridden");
      // Label and dropdown are both enabled only when the primary display can be zero suppressed.
      m_lin_zero_label.BindDataContext<bool>("Enabled", "PrimaryDimensionStyleDisplayCanBeZeroSuppressed");
      var m_lin_zero_suppression_control = new DropDown();
      m_lin_zero_suppression_control.BindDataContext<bool>("Enabled", "PrimaryDimensionStyleDisplayCanBeZeroSuppressed");
      m_lin_zero_suppression_control.BindDataContext<IEnumerable<object>>("DataStore", "ZeroSuppressionOptions");
      m_lin_zero_suppression_control.SelectedValueBinding.BindDataContext("ZeroSuppressionOption");

      // Declared before the alternate-units check box so its CheckedChanged handler can capture
      // them; they are assigned further down, before any check change can run the handler.
      EmphasizedLabel m_alt_lin_zero_label = null;
      DropDown m_alt_lin_zero_suppression_control = null;
      var m_alt_below_line = new EmphasizedCheckBox()
      {
        Text = LocalizeString("Alternate units below", this, 171)
      };

      EmphasizedCheckBox m_enable_alt = new EmphasizedCheckBox { Text = LocalizeString("Use alternate units:", this, 1024) };
      m_enable_alt.BindDataContext<bool>("Emphasize", "AltUnitsDisplayIsOverridden");
      m_enable_alt.CheckedBinding.BindDataContext("AltUnitsDisplay");
      // Toggling alternate units re-reads the three controls whose Enabled state depends on it
      // through a combined property or a delegate binding, which would otherwise not refresh.
      m_enable_alt.CheckedChanged += (o, ea) =>
      {
        m_alt_lin_zero_label.UpdateBindings(BindingUpdateMode.Destination);
        m_alt_lin_zero_suppression_control.UpdateBindings(BindingUpdateMode.Destination);
        m_alt_below_line.UpdateBindings(BindingUpdateMode.Destination);
      };
      var m_alt_unit_label = NewEmphasizedLabel(LocalizeString("Unit - Format", 196));
      m_alt_unit_label.BindDataContext<bool>("Emphasize", "AltDimensionLengthDisplayIsOverridden");
      m_alt_unit_label.BindDataContext<bool>("Enabled", "AltUnitsDisplay");
      var m_alt_unit_control = new DropDown();
      // Items are keyed by DimensionLengthDisplayName and shown by LocalizedDescription; the
      // selected key is bound to AltDimensionLengthDisplay, so that property carries the name, not
      // the description.
      m_alt_unit_control.ItemKeyBinding = Binding.Delegate<DimensionLengthDisplayInfo, string>(lu => lu.DimensionLengthDisplayName);
      m_alt_unit_control.ItemTextBinding = Binding.Delegate<DimensionLengthDisplayInfo, string>(lu => lu.LocalizedDescription);
      m_alt_unit_control.BindDataContext<IEnumerable<object>>("DataStore", "AltDimensionLengthDisplayInfos");
      m_alt_unit_control.SelectedKeyBinding.BindDataContext((DimensionViewModel m) => m.AltDimensionLengthDisplay);
      // Every alternate-unit control below is enabled only while AltUnitsDisplay is true.
      m_alt_unit_control.BindDataContext<bool>("Enabled", "AltUnitsDisplay");

      var m_alt_lin_dim_factor_label = NewEmphasizedLabel(LocalizeString("Length factor:", 246));
      m_alt_lin_dim_factor_label.BindDataContext<bool>("Emphasize", "AltLengthFactorIsOverridden");
      m_alt_lin_dim_factor_label.BindDataContext<bool>("Enabled", "AltUnitsDisplay");
      // Same five decimals and zero minimum as the primary length factor, committed through
      // OnAltLinLengthLostFocus.
      m_alt_lin_length_factor = NewNumericUpDownWithUnitParsing(5, 0.1, OnAltLinLengthLostFocus, 0.0);
      m_alt_lin_length_factor.ValueBinding.BindDataContext("AltLengthFactor");
      m_alt_lin_length_factor.BindDataContext<bool>("IsAlternateTextVisible", "AltLengthFactorIsInvalid");

      var m_alt_lin_res_label = NewEmphasizedLabel(LocalizeString("Linear resolution:", this, 1029));
      m_alt_lin_res_label.BindDataContext<bool>("Emphasize", "DimensionAlternateResolutionIsOverridden");
      m_alt_lin_res_label.BindDataContext<bool>("Enabled", "AltUnitsDisplay");
      var m_alt_lin_res_control = new DropDown();
      m_alt_lin_res_control.BindDataContext<bool>("Enabled", "AltUnitsDisplay");
      m_alt_lin_res_control.BindDataContext<IEnumerable<object>>("DataStore", "AltLinearResolutions");
      m_alt_lin_res_control.SelectedValueBinding.BindDataContext("DimensionAlternateResolution");

      var m_alt_lin_round_label = NewEmphasizedLabel(LocalizeString("Round off:", this, 1030));
      m_alt_lin_round_label.BindDataContext<bool>("Emphasize", "AltLengthRoundoffIsOverridden");
      m_alt_lin_round_label.BindDataContext<bool>("Enabled", "AltUnitsDisplay");
      m_alt_lin_round_edit = NewNumericUpDownWithUnitParsing(5, 0.1, OnAltLinRoundLostFocus, 0.0);
      m_alt_lin_round_edit.ValueBinding.BindDataContext("AltLengthRoundoff");
      m_alt_lin_round_edit.BindDataContext<bool>("IsAlternateTextVisible", "AltLengthRoundoffIsInvalid");
      m_alt_lin_round_edit.BindDataContext<bool>("Enabled", "AltUnitsDisplay");

      var m_alt_prefix_label = NewEmphasizedLabel(LocalizeString("Prefix:", this, 1031));
      m_alt_prefix_label.BindDataContext<bool>("Emphasize", "AltPrefixIsOverridden");
      m_alt_prefix_label.BindDataContext<bool>("Enabled", "AltUnitsDisplay");
      TextBox m_alt_prefix_edit = new TextBox();
      controlsToAlign.Add(m_alt_prefix_edit);
      m_alt_prefix_edit.BindDataContext(
        Binding.Property<string>("Text").AfterDelay(Settings.TextChangingEventsDelay, true), Binding.Property<string>("AltPrefix"));
      m_alt_prefix_edit.BindDataContext<bool>("Enabled", "AltUnitsDisplay");

      var m_alt_suffix_label = NewEmphasizedLabel(LocalizeString("Suffix:", this, 1032));
      m_alt_suffix_label.BindDataContext<bool>("Emphasize", "AltSuffixIsOverridden");
      m_alt_suffix_label.BindDataContext<bool>("Enabled", "AltUnitsDisplay");
      TextBox m_alt_suffix_edit = new TextBox();
      controlsToAlign.Add(m_alt_suffix_edit);
      m_alt_suffix_edit.BindDataContext(
        Binding.Property<string>("Text").AfterDelay(Settings.TextChangingEventsDelay, true), Binding.Property<string>("AltSuffix"));
      m_alt_suffix_edit.BindDataContext<bool>("Enabled", "AltUnitsDisplay");

      m_alt_lin_zero_label = NewEmphasizedLabel(LocalizeString("Zero suppression:", this, 1023));
      m_alt_lin_zero_label.BindDataContext<bool>("Emphasize", "AltZeroSuppressionOptionIsOverridden");
      // Requires both alternate units and a display that can be zero suppressed, matching the
      // primary zero suppression rule above.
      m_alt_lin_zero_label.BindDataContext<bool>("Enabled", "AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed");
      m_alt_lin_zero_suppression_control = new DropDown();
      m_alt_lin_zero_suppression_control.BindDataContext<bool>("Enabled", "AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed");
      m_alt_lin_zero_suppression_control.BindDataContext<IEnumerable<object>>("DataStore", "AltZeroSuppressionOptions");
      m_alt_lin_zero_suppression_control.SelectedValueBinding.BindDataContext("AltZeroSuppressionOption");

      m_alt_below_line.CheckedBinding.BindDataContext("AlternateBelowLine");
      // Enabled follows AltUnitsDisplay through a delegate, which is why the alternate-units check
      // box refreshes this control by hand.
      m_alt_below_line.BindDataContext(Binding.Property<bool>("Enabled"), Binding.Delegate<DimensionViewModel, bool>(m => m.AltUnitsDisplay));

      // Primary length-unit rows in display order: units, resolution, factor, round off, prefix,
      // suffix and zero suppression.
      var m_dimstyle_len_units_table = new TableLayout
      {
        Rows = {
          new TableRow(tc(m_dimstyle_len_units_label), tc(m_dimstyle_len_units_control)),
          new TableRow(tc(m_lin_res_label), tc(m_lin_res_control)),
          new TableRow(tc(m_lin_dim_factor_label), tc(m_lin_length_factor)),
          new TableRow(tc(m_lin_round_label), tc(m_lin_round_edit)),
          new TableRow(tc(prefix_label), tc(m_prefix_edit)),
          new TableRow(tc(suffix_label), tc(m_suffix_edit)),
          new TableRow(tc(m_lin_zero_label), tc(m_lin_zero_suppression_control))
        },
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };

      // The alternate table starts with its enabling check box and ends with the below-line
      // option, each paired with an empty second cell.
      var m_alt_units_table = new TableLayout
      {
        Rows =
        {
          new TableRow(m_enable_alt, ""),
          new TableRow(tc(m_alt_unit_label), tc(m_alt_unit_control)),
          new TableRow(tc(m_alt_lin_res_label), tc(m_alt_lin_res_control)),
          new TableRow(tc(m_alt_lin_dim_factor_label), tc(m_alt_lin_length_factor)),
          new TableRow(tc(m_alt_lin_round_label), tc(m_alt_lin_round_edit)),
          new TableRow(tc(m_alt_prefix_label), tc(m_alt_prefix_edit)),
          new TableRow(tc(m_alt_suffix_label), tc(m_alt_suffix_edit)),
          new TableRow(tc(m_alt_lin_zero_label), tc(m_alt_lin_zero_suppression_control)),
          new TableRow(m_alt_below_line, "")
        },
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };
      // Both unit expanders are created here but added to the layout only when
      // addLinearUnitsAndTolerance is set.
      dimlin = NewEmphasizedExpander(LocalizeString("Length units", 120), LocalizeString("Dimension linear units.", 214), m_dimstyle_len_units_table);
      dimlin.BindDataContext<bool>("Emphasize", "LengthUnitsIsOverridden");
      dimalt = NewEmphasizedExpander(LocalizeString("Alternate units", 215), LocalizeString("Dimension alternate units.", 216), m_alt_units_table);
      dimalt.BindDataContext<bool>("Emphasize", "AltLengthUnitsIsOverridden");

      var tol_style_label = NewEmphasizedLabel(LocalizeString("Tolerance style:", this, 1060));
      tol_style_label.BindDataContext<bool>("Emphasize", "ToleranceFormatIsOverridden");
      // The tolerance style controls are enabled only while the primary length display is decimal.
      tol_style_label.BindDataContext<bool>("Enabled", "PrimaryDimensionLengthDisplayIsDecimal");
      var tol_style_control = new DropDown();
      tol_style_control.BindDataContext<IEnumerable<object>>("DataStore", "ToleranceFormatNames");
      tol_style_control.BindDataContext<bool>("Enabled", "PrimaryDimensionLengthDisplayIsDecimal");
      tol_style_control.SelectedValueBinding.BindDataContext((DimensionViewModel m) => m.ToleranceFormat);

      var tol_res_label = NewEmphasizedLabel(LocalizeString("Resolution:", this, 1061));
      tol_res_label.BindDataContext<bool>("Emphasize", "ToleranceResolutionIsOverridden");
      tol_res_label.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      var tol_res_control = new DropDown();
      tol_res_control.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      tol_res_control.BindDataContext<IEnumerable<object>>("DataStore", "ToleranceLinearResolutions");
      tol_res_control.SelectedValueBinding.BindDataContext("ToleranceResolution");
      // After the tolerance resolution changes, the upper and lower value fields re-read their
      // values from the view model, so they show whatever the model now reports.
      tol_res_control.SelectedKeyChanged += (o, _) =>
      {
        m_tol_upper_edit.UpdateBindings(BindingUpdateMode.Destination);
        m_tol_lower_edit.UpdateBindings(BindingUpdateMode.Destination);
      };

      var tol_res_alt_label = NewEmphasizedLabel(LocalizeString("Alt resolution:", 197));
      tol_res_alt_label.BindDataContext<bool>("Emphasize", "AltToleranceResolutionIsOverridden");
      tol_res_alt_label.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      var tol_res_alt_control = new DropDown();
      tol_res_alt_control.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      tol_res_alt_control.BindDataContext<IEnumerable<object>>("DataStore", "AltToleranceLinearResolutions");
      tol_res_alt_control.SelectedValueBinding.BindDataContext("AltToleranceResolution");

      var m_tol_upper_label = NewEmphasizedLabel(LocalizeString("Upper value:", this, 1062));
      m_tol_upper_label.BindDataContext<bool>("Emphasize", "ToleranceUpperValueIsOverridden");
      m_tol_upper_label.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      // Upper value uses three decimals and a 0.1 step, enabled while IsToleranceDefined is true.
      m_tol_upper_edit = NewNumericUpDownWithUnitParsing(3, 0.1, OnTolUpperEditHasFocus);
      m_tol_upper_edit.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      m_tol_upper_edit.ValueBinding.BindDataContext("ToleranceUpperValue");
      m_tol_upper_edit.BindDataContext<bool>("IsAlternateTextVisible", "ToleranceUpperValueIsInvalid");

      var m_tol_lower_label = NewEmphasizedLabel(LocalizeString("Lower value:", this, 1063));
      m_tol_lower_label.BindDataContext<bool>("Emphasize", "ToleranceLowerValueIsOverridden");
      // The lower value is enabled only for a defined tolerance that is not symmetrical.
      m_tol_lower_label.BindDataContext<bool>("Enabled", "IsToleranceDefinedAndIsNotSymmetrical");
      m_tol_lower_edit = NewNumericUpDownWithUnitParsing(3, 0.1, OnTolLowerEditLostFocus);
      m_tol_lower_edit.BindDataContext<bool>("Enabled", "IsToleranceDefinedAndIsNotSymmetrical");
      m_tol_lower_edit.ValueBinding.BindDataContext("ToleranceLowerValue");
      m_tol_lower_edit.BindDataContext<bool>("IsAlternateTextVisible", "ToleranceLowerValueIsInvalid");

      var m_tol_heightscale_label = NewEmphasizedLabel(LocalizeString("Text height scale:", 145));
      m_tol_heightscale_label.BindDataContext<bool>("Emphasize", "ToleranceHeightScaleIsOverridden");
      m_tol_heightscale_label.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      // No decimals, a step of 10 and a range of 1 to 100 on the displayed percentage.
      m_tol_heightscale_edit = NewNumericUpDownWithUnitParsing(0, 10, OnTolHeightScaleEditLostFocus,1.0,100);
      m_tol_heightscale_edit.BindDataContext<bool>("Enabled", "IsToleranceDefined");
      // The field shows a percentage while the model holds a fraction: a model value of 0.75 is
      // shown as 75, and typing 40 stores 0.4, so the 1 to 100 range maps to 0.01 to 1.
      m_tol_heightscale_edit.ValueBinding.Convert(d => d/100, d => d*100).BindDataContext("ToleranceHeightScale");
      m_tol_heightscale_edit.BindDataContext<bool>("IsAlternateTextVisible", "ToleranceHeightScaleIsInvalid");

      var tol_table = new TableLayout
      {
        Rows =
        {
          new TableRow(tc(tol_style_label), tc(tol_style_control)),
          new TableRow(tc(tol_res_label), tc(tol_res_control)),
          new TableRow(tc(tol_res_alt_label), tc(tol_res_alt_control)),
          new TableRow(tc(m_tol_upper_label), tc(m_tol_upper_edit)),
          new TableRow(tc(m_tol_lower_label), tc(m_tol_lower_edit)),
          new TableRow(tc(m_tol_heightscale_label),tc(new TableLayout(){Rows =
          {new TableRow(){
            // The up-down takes the scaled cell and the percent sign sits after it, with a leading
            // space added only on Windows.
            Cells = {
            new TableCell(m_tol_heightscale_edit, true),
            new Label(){Text = (Rhino.Runtime.HostUtils.RunningOnWindows ? " " : "") + LocalizeString("%", 146),VerticalAlignment = VerticalAlignment.Center}}
             }}})),
          null

        },
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };
      var tol = NewEmphasizedExpander(LocalizeString("Tolerance", 121), LocalizeString("Dimension tolerance format.", 217), tol_table);
      tol.BindDataContext<bool>("Emphasize", "ToleranceIsOverridden");

      // Expanders are added in a fixed order: dimension lines, arrows, centermark, then length
      // units, alternate units and tolerance.
      if (addDimensionLines)
        ExpanderTableLayout.Rows.Add(dimlines);

      if (addArrows)
        ExpanderTableLayout.Rows.Add(arrow);

      if (addCentermark)
        ExpanderTableLayout.Rows.Add(cm);

      // The three unit and tolerance expanders are added or left out together.
      if (addLinearUnitsAndTolerance)
      {
        ExpanderTableLayout.Rows.Add(dimlin);
        ExpanderTableLayout.Rows.Add(dimalt);
        ExpanderTableLayout.Rows.Add(tol);
      }

      // dynamically set the height
      if (m_in_panel)
        m_textarea.Height = 104;
      else
      {
        // scroll
        MainLayout.Rows[1].ScaleHeight = false;
        // Outside a panel the expanders are wrapped in a borderless Scrollable added as a new row
        // of MainLayout, with row 1 no longer scaling in height.
        var scrolltablelayout = new Scrollable { Content = ExpanderTableLayout, Border = BorderType.None };
        MainLayout.Rows.Add(scrolltablelayout);
      }
    }

    /// <summary>
    /// Creates one numeric field with the panel's shared settings and wires action a as its commit
    /// step; minValue and maxValue are applied only when given.
    /// </summary>
    internal NumericUpDownWithUnitParsing NewNumericUpDownWithUnitParsing(int decimalPlaces, double increment, Action a, double? minValue = null, double? maxValue = null)
    {
      // Every field shows AnnotationViewModel.VariesString as its alternate text and hides it once
      // the value changes.
      var res = new NumericUpDownWithUnitParsing(true)
      {
        HideAlternateTextWhenValueChanges = true,
        DecimalPlaces = decimalPlaces,
        MaximumDecimalPlaces = 12,
        Increment = increment,
        AlternateText = AnnotationViewModel.VariesString
      };
      // Without a minimum or maximum the control keeps its own default limits.
      if (minValue.HasValue)
        res.MinValue = minValue.Value;
      if (maxValue.HasValue)
        res.MaxValue = maxValue.Value;

      // The commit timing differs by platform: focus events on Windows, done events elsewhere.
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        // Gaining focus subscribes OnBeginCommand, so a command that starts before the field loses
        // focus still commits it; the commit action removes the subscription again.
        res.GotFocus += (s, e) =>
        {
          Rhino.Commands.Command.BeginCommand += OnBeginCommand;
        };
        // Losing focus runs the commit action, which writes the value to the view model.
        res.LostFocus += (s, e) =>
        {
          a();
        };
      }
      else
      {
        // On other platforms the commit runs when typing ends and again when stepping ends, and
        // OnBeginCommand is never subscribed.
        res.TextChangingDone += (s, e) =>
        {
          a();
        };
        res.SteppingDone += (s, e) =>
        {
          a();
        };
      }
      // Every field built here is registered in controlsToAlign.
      controlsToAlign.Add(res);
      return res;
    }
  }
}
