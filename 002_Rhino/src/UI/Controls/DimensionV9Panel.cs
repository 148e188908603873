/*
 * Builds the dimension part of the annotation property UI. It creates collapsible expanders for
 * dimension lines and text placement, arrows, centermark, primary and alternate length units, and
 * tolerance, and binds every control through Eto data binding to properties of the panel's
 * DataContext view models. The constructor always builds the controls of all six expanders, then
 * adds only the expanders its flags ask for, and arranges them differently for a docked panel and
 * a dialog. One factory creates every numeric field and wires its commit action. On Windows a
 * focused field subscribes to Rhino's BeginCommand, so starting a command mid-edit first commits
 * the pending value through OnBeginCommand; elsewhere commits follow finished typing or stepping.
 * Each commit handler writes one Dimension property through CommitProperty, passing an epsilon
 * comparison and a localized change description.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Annotations;
using Rhino.UI.ViewModels;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Passes false, inPanel and false to the AnnotationV9Panel constructor. Layout members such as
  /// m_in_panel, CreateMode, FieldsLayout, TextAreaLayout, ExpanderTableLayout, MainLayout,
  /// controlsToAlign and tc are used here without being declared in this class.
  /// </summary>
  class DimensionV9Panel : AnnotationV9Panel
  {
    /// <summary>
    /// Centermark style dropdown. The constructor binds its items to CentermarkStyles and its
    /// selection to CentermarkStyle.
    /// </summary>
    private DropDown m_cm_style_control;

    /// <summary>
    /// The thirteen numeric fields below are all created by NewNumericUpDownWithUnitParsing in the
    /// constructor, whatever flags it gets. They are kept as fields so OnBeginCommand can find the
    /// one that has focus, and no field is null once construction finishes.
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
    /// Arrow rows table. It is kept as a field because in dialog mode its SizeChanged event resizes
    /// the wrapping check box caption, and it joins the label column alignment.
    /// </summary>
    private TableLayout m_arrows_fields;

    /// <summary>
    /// Tables whose label columns are aligned with the dialog fields. It is filled only in dialog
    /// mode, near the end of the constructor, and stays empty in a panel.
    /// </summary>
    protected readonly List<TableLayout> DialogSectionTables = new List<TableLayout>();

    protected override bool ShowListButtons
    {
      get
      {
        // Whether list buttons appear is read from a V9Functions setting on each access, not
        // stored on this panel.
        return V9Functions.GetShowListsInDimensions();
      }
    }

    /// <summary>
    /// Spell checking never applies to dimension panels.
    /// </summary>
    protected override bool SpellCheckApplies => false;

    /// <summary>
    /// Runs when a Rhino command starts. It commits whichever numeric field has focus, so a value
    /// typed but not yet committed is written before the command runs.
    /// </summary>
    private void OnBeginCommand(object sender, Commands.CommandEventArgs e)
    {
      // The handler unsubscribes first, so each command start runs it once. A branch below
      // subscribes it again only when a field still has focus.
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;

      // Without a dimension view model nothing is committed, and the handler stays detached until
      // a field gains focus again.
      if (!(DataContext is DimensionV9ViewModel))
        return;

      // The chain stops at the first focused field. The commit method it calls also detaches
      // OnBeginCommand, so the += that follows is what keeps the handler listening for the next
      // command while the field keeps focus. When no field has focus, no branch runs and the
      // handler stays detached.
      if (m_dimension_extend.HasFocus)
      {
        // Commits DimensionLineExtension, then subscribes again because m_dimension_extend is
        // still focused.
        OnDimensionExtendLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_extension_extend.HasFocus)
      {
        OnExtensionExtendLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_extension_offset.HasFocus)
      {
        OnExtensionOffsetLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_fixed_extension_length_up_down.HasFocus)
      {
        OnFixedExtensionLengthLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_cm_size_up_down.HasFocus)
      {
        OnCmSizeLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_size_up_down.HasFocus)
      {
        OnSizeLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_lin_length_factor.HasFocus)
      {
        // The primary length factor and roundoff commits follow the same pattern as the length
        // fields above.
        OnLinLengthFactorLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_lin_round_edit.HasFocus)
      {
        OnLinRoundEditLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_alt_lin_length_factor.HasFocus)
      {
        // The alternate unit fields commit AltLengthFactor and AltLengthRoundoff.
        OnAltLinLengthLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_alt_lin_round_edit.HasFocus)
      {
        OnAltLinRoundLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_tol_upper_edit.HasFocus)
      {
        // Commits the upper tolerance value; the last three branches cover the tolerance fields.
        OnTolUpperEditHasFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_tol_lower_edit.HasFocus)
      {
        OnTolLowerEditLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_tol_heightscale_edit.HasFocus)
      {
        OnTolHeightScaleEditLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
    }

    /// <summary>
    /// Commit action for m_dimension_extend. It detaches OnBeginCommand, then asks the view model
    /// to commit Dimension.DimensionLineExtension. It passes Annotations.Functions.EpsilonEquals as
    /// the equality test and a localized description for the change. If DataContext is not an
    /// AnnotationV9ViewModel, the null-conditional call does nothing.
    /// </summary>
    private void OnDimensionExtendLostFocus()
    {
      // The handler is removed whether this runs from LostFocus or from OnBeginCommand.
      // OnBeginCommand adds it back itself when the field keeps focus.
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.DimensionLineExtension, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Dimension Line Extension property change", 219));
    }

    /// <summary>
    /// Same detach-and-commit pattern for ExtensionLineExtension.
    /// </summary>
    private void OnExtensionExtendLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.ExtensionLineExtension, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Extension Line Extension property change", 221));
    }

    /// <summary>
    /// Same pattern for ExtensionLineOffset. Its field is enabled only while fixed length extension
    /// is off.
    /// </summary>
    private void OnExtensionOffsetLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.ExtensionLineOffset, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Extension Line Offset property change", 222));
    }

    /// <summary>
    /// Same pattern for FixedExtensionLength. Its field is enabled only while fixed length
    /// extension is on.
    /// </summary>
    private void OnFixedExtensionLengthLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.FixedExtensionLength, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Fixed Length Extension property change", 223));
    }

    /// <summary>
    /// Same pattern for CentermarkSize.
    /// </summary>
    private void OnCmSizeLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.CentermarkSize, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Centermark Size property change", 224));
    }

    /// <summary>
    /// Same pattern for ArrowSize.
    /// </summary>
    private void OnSizeLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.ArrowSize, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Arrow Size property change", 225));
    }

    /// <summary>
    /// Commits the primary LengthFactor. Its field has a minimum of 0.0 and 5 decimal places.
    /// </summary>
    private void OnLinLengthFactorLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.LengthFactor, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Length factor property change", 226));
    }

    /// <summary>
    /// Commits the primary LengthRoundoff. Its field has a minimum of 0.0 and 5 decimal places.
    /// </summary>
    private void OnLinRoundEditLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.LengthRoundoff, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Length Roundoff property change", 227));
    }

    /// <summary>
    /// Commits AltLengthFactor, the alternate units length factor.
    /// </summary>
    private void OnAltLinLengthLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.AltLengthFactor, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Alternate Length factor property change", 234));
    }

    /// <summary>
    /// Commits AltLengthRoundoff, the alternate units round off.
    /// </summary>
    private void OnAltLinRoundLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.AltLengthRoundoff, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Alternate Length Roundoff property change", 235));
    }

    /// <summary>
    /// Commit action for m_tol_upper_edit. It is wired through the factory like the others, so it
    /// runs on lost focus or when editing ends.
    /// </summary>
    private void OnTolUpperEditHasFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.ToleranceUpperValue, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Tolerance Upper Value property change", 236));
    }

    /// <summary>
    /// Commits ToleranceLowerValue. Its field is enabled only for a defined tolerance that is not
    /// symmetrical.
    /// </summary>
    private void OnTolLowerEditLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.ToleranceLowerValue, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Tolerance Lower Value property change", 237));
    }

    /// <summary>
    /// Commits ToleranceHeightScale. The view model holds it as a fraction, while the field shows a
    /// percentage through the converter set up in the constructor.
    /// </summary>
    private void OnTolHeightScaleEditLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= new EventHandler<Commands.CommandEventArgs>(OnBeginCommand);
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Dimension, double>
        (d => d.ToleranceHeightScale, Annotations.Functions.EpsilonEquals, Rhino.UI.Localization.LocalizeString("Text Height Scale property change", 238));
    }

    /// <summary>
    /// The four add flags for dimension lines, arrows, centermark, and linear units with tolerance
    /// only decide which expanders join ExpanderTableLayout; their controls are built either way.
    /// addForceArrowText adds the formula preview and the Fit text row. inPanel chooses panel or
    /// dialog layout, which changes cell types, widths, row positions and scrolling.
    /// </summary>
    public DimensionV9Panel(
      bool addLinearUnitsAndTolerance = true,
      bool addCentermark = true,
      bool addDimensionLines = true,
      bool addArrows = true,
      bool addForceArrowText = false,
      bool inPanel = false
    ): base(false, inPanel, false)
    {
      // Adds a read-only preview of the rendered text formula, outside create mode only, and a Fit
      // text dropdown that is always added when this flag is set.
      if (addForceArrowText)
      {
        #region force text text area readonly
        // In create mode only the preview is skipped; the Fit text row below is still added.
        if (!CreateMode)
        {
          // A read-only rich text area. Panel background styling is turned off for it, and it
          // takes this panel's background colour instead.
          var formula_textarea = new RichTextArea
          {
            ReadOnly = true
          };
          RhinoLayout.DisablePanelColorStyling(formula_textarea, RhinoLayout.DisablePanelColorStylingProperty.Background);
          formula_textarea.BackgroundColor = this.BackgroundColor;

          // One-way binding from RenderedTextFormula. The getter returns null because the control
          // never writes back, and the setter reloads the whole buffer each time the formula
          // changes.
          formula_textarea.BindDataContext(
           Binding.Delegate<RichTextArea, string>
            (ctrl => null,
             (ctrl, str) =>
             {
               // A null or empty formula clears the buffer instead of loading an empty stream.
               if (string.IsNullOrEmpty(str))
                 ctrl.Buffer.Clear();
               else
               {

                 using (MemoryStream mem_stream = new MemoryStream())
                 {
                   // Text that starts with {\rtf loads as RTF and anything else as plain text; for
                   // example, a plain value like 12.50 loads as plain text.
                   RichTextAreaFormat format = (str.StartsWith(@"{\rtf")) ? RichTextAreaFormat.Rtf : RichTextAreaFormat.PlainText;

                   DimensionV9ViewModel dvm = DataContext as DimensionV9ViewModel;
                   // For engraving or single-stroke fonts, the preview switches to the default
                   // Rhino font at size 10. It then loads the view model's RenderedPlainText as
                   // plain text, replacing the formula passed to the setter.
                   if (dvm.FirstCharFont?.IsEngravingFont == true || dvm.FirstCharFont?.IsSingleStrokeFont == true)
                   {

                     Rhino.DocObjects.Font rhfont = Functions.DefaultRhinoFont;
                     ctrl.Font = rhfont.ToEto(10, FontDecoration.None);
                     format = RichTextAreaFormat.PlainText;
                     str = dvm?.RenderedPlainText ?? "";
                   }

                   // The text is written as UTF-8 bytes, and the stream is rewound to position 0
                   // so Load reads from the start rather than from the end just written.
                   byte[] bufr = Encoding.UTF8.GetBytes(str);
                   mem_stream.Write(bufr, 0, bufr.Length);
                   mem_stream.Position = 0;
                   // SuppressChangeEvent is a static flag on AnnotationV9ViewModel. It is raised
                   // only for the duration of Buffer.Load, so handlers that check it can ignore
                   // the text change the load itself causes.
                   AnnotationV9ViewModel.SuppressChangeEvent = true;
                   ctrl.Buffer.Load(mem_stream, format);
                   AnnotationV9ViewModel.SuppressChangeEvent = false;
                 }
               }
             },
             (ctrl, ehandler) => ctrl.TextChanged += ehandler,
             (ctrl, ehandler) => ctrl.TextChanged -= ehandler),
            Binding.Property((DimensionV9ViewModel m) => m.RenderedTextFormula),
            DualBindingMode.OneWay
          );


          // In a panel the preview goes just before the last row of TextAreaLayout; in a dialog it
          // is added at the end.
          if (m_in_panel)
          {
            TextAreaLayout.Rows.Insert(TextAreaLayout.Rows.Count - 1, formula_textarea);
          }
          else
          {
            TextAreaLayout.Rows.Add(formula_textarea);
          }
        }
        #endregion force text text area readonly

        // Fit text row: the label is emphasized while IsForceTextPositionOverridden is true, the
        // items come from ForceTextPositions, and the selection binds to ForceTextPosition.
        var forcetextpos_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Fit text", 117));
        forcetextpos_label.BindDataContext("Emphasize", nameof(ForceTextPositionsViewModel.IsForceTextPositionOverridden));

        var forcetextpos_control = new DropDown();
        forcetextpos_control.BindDataContext(c => c.DataStore, (ForceTextPositionsViewModel m) => m.ForceTextPositions);
        forcetextpos_control.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.ForceTextPosition);

        var row = new TableRow(tc(forcetextpos_label), tc(forcetextpos_control));
        // A panel appends the row at the end of FieldsLayout, and a dialog puts it before the last
        // row. With 4 rows, a panel inserts at index 4 and a dialog at index 3.
        FieldsLayout.Rows.Insert(m_in_panel ? FieldsLayout.Rows.Count : FieldsLayout.Rows.Count - 1, row);
      }

      // Dimension lines section. Here and below, each label or check box binds Emphasize to a
      // matching IsOverridden property, so it is emphasized while that property is true.
      var dimension_text_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Dimension text", 11));
      dimension_text_label.BindDataContext("Emphasize", nameof(DimensionStylesViewModel.DimensionTextIsOverridden));

      // Horizontal to view check box: Checked binds to HorizontalToView, and emphasis to
      // HorizontalToViewIsOverridden.
      var m_haturn_control = new EmphasizedCheckBox {Text = Rhino.UI.Localization.LocalizeString("Horizontal to view", 73)};
      m_haturn_control.BindDataContext("Emphasize", (DimensionStylesViewModel m) => m.HorizontalToViewIsOverridden);
      m_haturn_control.BindDataContext(c => c.Checked, (DimensionV9ViewModel m) => m.HorizontalToView);

      // The text location and text angle dropdowns are enabled only while
      // TextLocationAndTextAngleTypeTakeEffect is true.
      var m_textloc_control = new DropDown();
      m_textloc_control.BindDataContext(c => c.DataStore, (DimensionV9ViewModel m) => m.TextLocations);
      m_textloc_control.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.TextLocation);
      m_textloc_control.BindDataContext(v => v.Enabled, (DimensionV9ViewModel m) => m.TextLocationAndTextAngleTypeTakeEffect);

      var m_textangle_control = new DropDown();
      m_textangle_control.BindDataContext(v => v.DataStore, (DimensionV9ViewModel m) => m.TextAngleTypes);
      m_textangle_control.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.TextAngleType);
      m_textangle_control.BindDataContext(v => v.Enabled, (DimensionV9ViewModel m) => m.TextLocationAndTextAngleTypeTakeEffect);

      var dimext_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Dimension line extension:", 220));
      dimext_label.BindDataContext("Emphasize", nameof(ExtensionStylesViewModel.DimensionLineExtensionIsOverridden));

      // Length fields use 3 decimal places, a 0.1 step and no bounds. While
      // DimensionLineExtensionIsInvalid is true, the field shows its alternate text, the view
      // model's VariesString, instead of a number.
      m_dimension_extend = NewNumericUpDownWithUnitParsing(3, 0.1, OnDimensionExtendLostFocus);
      m_dimension_extend.BindDataContext((NumericUpDownWithUnitParsing m) => m.Value, (DimensionV9ViewModel m) => m.DimensionLineExtension);
      m_dimension_extend.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ExtensionStylesViewModel m) => m.DimensionLineExtensionIsInvalid);

      var extext_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Extension line extension:", 228));
      extext_label.BindDataContext("Emphasize", nameof(ExtensionStylesViewModel.ExtensionLineExtensionIsOverridden));

      // The extension line extension field follows the same setup with its own Invalid flag.
      m_extension_extend = NewNumericUpDownWithUnitParsing(3, 0.1, OnExtensionExtendLostFocus);
      m_extension_extend.BindDataContext((NumericUpDownWithUnitParsing m) => m.Value, (DimensionV9ViewModel m) => m.ExtensionLineExtension);
      m_extension_extend.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ExtensionStylesViewModel m) => m.ExtensionLineExtensionIsInvalid);

      var extoffset_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Extension line offset:", 229));
      extoffset_label.BindDataContext("Emphasize", nameof(ExtensionStylesViewModel.ExtensionLineOffsetIsOverridden));

      m_extension_offset = NewNumericUpDownWithUnitParsing(3, 0.1, OnExtensionOffsetLostFocus);
      m_extension_offset.BindDataContext((NumericUpDownWithUnitParsing m) => m.Value, (DimensionV9ViewModel m) => m.ExtensionLineOffset);
      // The extension line offset is enabled only while FixedLengthExtension is false. The fixed
      // length field below is enabled only while it is true, so one of the two is editable at a
      // time.
      m_extension_offset.BindDataContext(Binding.Property<bool>("Enabled"), Binding.Delegate((DimensionV9ViewModel m) => !m.FixedLengthExtension));
      m_extension_offset.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ExtensionStylesViewModel m) => m.ExtensionLineOffsetIsInvalid);

      m_fixed_extension_length_up_down = NewNumericUpDownWithUnitParsing(3, 0.1, OnFixedExtensionLengthLostFocus);
      m_fixed_extension_length_up_down.BindDataContext((NumericUpDownWithUnitParsing m) => m.Value, (DimensionV9ViewModel m) => m.FixedExtensionLength);
      m_fixed_extension_length_up_down.BindDataContext((NumericUpDownWithUnitParsing m) => m.Enabled, (DimensionV9ViewModel m) => m.FixedLengthExtension);
      m_fixed_extension_length_up_down.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ExtensionStylesViewModel m) => m.FixedLengthExtensionIsInvalid);

      // The fixed length check box binds Checked to FixedLengthExtension, the property that
      // switches between the offset and fixed length fields.
      var fixedlength_checkbox = new EmphasizedCheckBox { Text = Rhino.UI.Localization.LocalizeString("Fixed length extension", 3) };
      fixedlength_checkbox.BindDataContext("Emphasize", nameof(ExtensionStylesViewModel.FixedLengthExtensionIsOverridden));
      fixedlength_checkbox.CheckedBinding.BindDataContext((DimensionV9ViewModel m) => m.FixedLengthExtension);
      // The offset's Enabled binding is a delegate with no change event of its own. After the
      // check box flips, both fields therefore refresh their bound values from the view model,
      // which updates which one is enabled.
      fixedlength_checkbox.CheckedChanged += delegate
      {
        m_extension_offset.UpdateBindings(BindingUpdateMode.Destination);
        m_fixed_extension_length_up_down.UpdateBindings(BindingUpdateMode.Destination);
      };

      var cmksize_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Centermark size:", 230));
      cmksize_label.BindDataContext("Emphasize", nameof(CentermarkStylesViewModel.CentermarkSizeIsOverridden));

      // The centermark size field uses the same 3-decimal, 0.1-step setup as the line lengths.
      m_cm_size_up_down = NewNumericUpDownWithUnitParsing(3, 0.1, OnCmSizeLostFocus);
      m_cm_size_up_down.BindDataContext((NumericUpDownWithUnitParsing m) => m.Value, (DimensionV9ViewModel m) => m.CentermarkSize);
      m_cm_size_up_down.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (CentermarkStylesViewModel m) => m.CentermarkSizeIsInvalid);

      var cmkstyle_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Centermark style:", 231));
      cmkstyle_label.BindDataContext("Emphasize", nameof(CentermarkStylesViewModel.CentermarkStyleIsOverridden));

      m_cm_style_control = new DropDown();
      m_cm_style_control.BindDataContext(c => c.DataStore, (DimensionV9ViewModel m) => m.CentermarkStyles);
      m_cm_style_control.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.CentermarkStyle);

      // The four suppress check boxes bind Checked to DimensionStylesViewModel properties. Their
      // emphasis comes from LinearDimensionStylesViewModel for the dimension lines and from
      // ExtensionStylesViewModel for the extension lines.
      var supressdimline1_checkbox = new EmphasizedCheckBox { Text = Rhino.UI.Localization.LocalizeString("Dimension line 1", 472) };
      supressdimline1_checkbox.BindDataContext("Emphasize", (LinearDimensionStylesViewModel m) => m.SuppressDimLine1IsOverridden);
      supressdimline1_checkbox.BindDataContext(c => c.Checked, (DimensionStylesViewModel m) => m.SuppressDimLine1);

      var supressdimline2_checkbox = new EmphasizedCheckBox { Text = Rhino.UI.Localization.LocalizeString("Dimension line 2", 479) };
      supressdimline2_checkbox.BindDataContext("Emphasize", (LinearDimensionStylesViewModel m) => m.SuppressDimLine2IsOverridden);
      supressdimline2_checkbox.BindDataContext(c => c.Checked, (DimensionStylesViewModel m) => m.SuppressDimLine2);

      var supressextline1_checkbox = new EmphasizedCheckBox { Text = Rhino.UI.Localization.LocalizeString("Extension line 1", 578) };
      supressextline1_checkbox.BindDataContext("Emphasize", (ExtensionStylesViewModel m) => m.SuppressExtension1IsOverridden);
      supressextline1_checkbox.BindDataContext(c => c.Checked, (DimensionStylesViewModel m) => m.SuppressExtension1);

      var supressextline2_checkbox = new EmphasizedCheckBox { Text = Rhino.UI.Localization.LocalizeString("Extension line 2", 579) };
      supressextline2_checkbox.BindDataContext("Emphasize", (ExtensionStylesViewModel m) => m.SuppressExtension2IsOverridden);
      supressextline2_checkbox.BindDataContext(c => c.Checked, (DimensionStylesViewModel m) => m.SuppressExtension2);

      // The Suppress label has no emphasis binding; it only heads the first suppress row.
      var suppresslabel = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Suppress", 582));

      // Two-column table of labels and controls. Rows with no caption of their own get an empty
      // Label so the control stays in the second column, and the null entry ends the table with an
      // empty row.
      var dimlinetable = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows = {
          new TableRow(tc(dimension_text_label), tc(m_textloc_control)),             // tb
          new TableRow(tc(new Eto.Forms.Label()), tc(m_textangle_control)),   // tb
          new TableRow(tc(new Eto.Forms.Label()), tc(m_haturn_control)),      // tb
          new TableRow(tc(dimext_label), NumericCell(m_dimension_extend)),            // tb
          new TableRow(tc(extext_label), NumericCell(m_extension_extend)),            // tb
          new TableRow(tc(extoffset_label), NumericCell(m_extension_offset)),         // tb
          new TableRow(tc(fixedlength_checkbox), NumericCell(m_fixed_extension_length_up_down)), // tb
          new TableRow(tc(suppresslabel), tc(supressdimline1_checkbox)),               // tb
          new TableRow(tc(new Eto.Forms.Label()), tc(supressdimline2_checkbox)),    // tb
          new TableRow(tc(new Eto.Forms.Label()), tc(supressextline1_checkbox)),    // tb
          new TableRow(tc(new Eto.Forms.Label()), tc(supressextline2_checkbox)),    // tb
          null //empty row
        }
      };
      // The expander takes a title, a description and the table. Its emphasis follows
      // DimensionLinesIsOverridden.
      var diml_expander = NewEmphasizedExpander(Rhino.UI.Localization.LocalizeString("Dimension lines", 118), Rhino.UI.Localization.LocalizeString("Dimension lines and text placement.", 211), dimlinetable);
      diml_expander.BindDataContext("Emphasize", (ExtensionStylesViewModel m) => m.DimensionLinesIsOverridden);

      // Centermark table, also ending with an empty row.
      var cmktable = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows =
        {
          new TableRow(tc(cmksize_label), NumericCell(m_cm_size_up_down)), //tb
          new TableRow(tc(cmkstyle_label), tc(m_cm_style_control)),        // tb
          null //empty row
        }
      };
      // Unlike the other expanders, the centermark expander gets no Emphasize binding.
      var cm_expander = NewEmphasizedExpander(Rhino.UI.Localization.LocalizeString("Centermark", 135), Rhino.UI.Localization.LocalizeString("Dimension centermark.", 212), cmktable);

      var arrow_size_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Arrow size:", this, 1008));
      arrow_size_label.BindDataContext("Emphasize", nameof(ArrowStylesViewModel.ArrowSizeIsOverridden));

      // Arrow size field. Its invalid flag is bound before its value, and it uses the same
      // 3-decimal, 0.1-step setup.
      m_size_up_down = NewNumericUpDownWithUnitParsing(3, 0.1, OnSizeLostFocus);
      m_size_up_down.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ArrowStylesViewModel m) => m.ArrowSizeIsInvalid);
      m_size_up_down.BindDataContext((NumericUpDownWithUnitParsing m) => m.Value, (DimensionV9ViewModel m) => m.ArrowSize);

      var arrow2_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Arrowhead 2", 119));
      arrow2_label.BindDataContext("Emphasize", nameof(ArrowStylesViewModel.ArrowheadType2IsOverridden));

      // Arrowhead type dropdowns select by key, bound by property name to ArrowheadType2 and
      // ArrowheadType1. The block dropdown beside each one is enabled only while
      // ArrowheadTypeNIsUserArrow is true, and ArrowheadRow also hides it otherwise.
      var grips_arrow2 = new DropDown();
      grips_arrow2.BindDataContext("DataStore", (DimensionV9ViewModel m) => m.Arrow2ListItems);
      grips_arrow2.SelectedKeyBinding.BindDataContext("ArrowheadType2");

      var arrow2_block_dropdown = new DropDown();
      arrow2_block_dropdown.BindDataContext(v => v.DataStore, (DimensionV9ViewModel m) => m.ArrowBlockNames2);
      arrow2_block_dropdown.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.UserArrow2);
      arrow2_block_dropdown.BindDataContext("Enabled", nameof(DimensionV9ViewModel.ArrowheadType2IsUserArrow));

      var arrow1_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Arrowhead 1", 126));
      arrow1_label.BindDataContext("Emphasize", nameof(ArrowStylesViewModel.ArrowheadType1IsOverridden));

      var grips_arrow1 = new DropDown();
      grips_arrow1.BindDataContext("DataStore", (DimensionV9ViewModel m) => m.Arrow1ListItems);
      grips_arrow1.SelectedKeyBinding.BindDataContext("ArrowheadType1");
      // Opening the arrowhead 1 dropdown sets UserChangedArrowhead1, and closing it clears the
      // flag except on macOS, as the note below explains. Arrowhead 2 has no such tracking.
      grips_arrow1.DropDownClosed += delegate {
        // On OSX using arrows keys to select new value fires a DropDownClosed event after value is already updated in the ViewModel.
        // If we set UserChangedArrowhead= false here, then we would disable block item drawing even when a user does press arrows key.
        // In this case empty (White) user block is drawn instead, which appears as if dimension arrow is not drawn at all.
        if (Rhino.Runtime.HostUtils.RunningOnOSX)
          return;

        if (DataContext is DimensionV9ViewModel d)
          d.UserChangedArrowhead1 = false;
      };
      // The flag is set before the list opens, so a choice made while it is open counts as a user
      // change.
      grips_arrow1.DropDownOpening += delegate {
        if (DataContext is DimensionV9ViewModel d)
          d.UserChangedArrowhead1 = true;
      };

      var arrow1_block_dropdown = new DropDown();
      arrow1_block_dropdown.BindDataContext(c => c.DataStore, (DimensionV9ViewModel m) => m.ArrowBlockNames1);
      arrow1_block_dropdown.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.UserArrow1);
      arrow1_block_dropdown.BindDataContext("Enabled", nameof(DimensionV9ViewModel.ArrowheadType1IsUserArrow));
      // Choosing a block for arrowhead 1 copies its index into the arrowhead 2 block dropdown. The
      // copy goes by position, not by name: picking index 2 in the first list selects index 2 in
      // the second, which is the same block only when both lists share their order.
      arrow1_block_dropdown.SelectedIndexChanged += (object sender, EventArgs args) =>
      {
        arrow2_block_dropdown.SelectedIndex = arrow1_block_dropdown.SelectedIndex;
      };

      // Fit arrow row: items from ForceArrowPositions, selection bound to ForceArrowPosition.
      var force_arrow_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Fit arrow", 116));
      force_arrow_label.BindDataContext("Emphasize", nameof(ArrowStylesViewModel.IsForceArrowPositionOverridden));

      var forcearrowpos_control = new DropDown();
      forcearrowpos_control.BindDataContext(c => c.DataStore, (DimensionV9ViewModel m) => m.ForceArrowPositions);
      forcearrowpos_control.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.ForceArrowPosition);

      // The check box has no text of its own. The separate word-wrapping label beside it carries
      // the long caption so it can wrap over several lines.
      var draw_dimline_btwn_ext_checkbox = new EmphasizedCheckBox()
      {
        Text = ""
      };
      draw_dimline_btwn_ext_checkbox.BindDataContext("Emphasize", (DimensionV9ViewModel m) => m.IsForceDimensionLineBetweenExtensionLinesOverridden);
      draw_dimline_btwn_ext_checkbox.BindDataContext("Checked", (DimensionV9ViewModel m) => m.ForceDimensionLineBetweenExtensionLines);


      var draw_dimline_btwn_ext_label = new StaticAlignedLabel
      {
        Wrap = WrapMode.Word,
        Text = Rhino.UI.Localization.LocalizeString("Draw dimension line between extension lines if arrows are outside", 370),
        TextAlignment = TextAlignment.Left
      };
      // Clicking the caption label toggles ForceDimensionLineBetweenExtensionLines in the view
      // model directly, so the label acts as the check box's caption.
      draw_dimline_btwn_ext_label.MouseUp += delegate
      {
        if (DataContext is DimensionV9ViewModel d)
        {
          d.ForceDimensionLineBetweenExtensionLines = !d.ForceDimensionLineBetweenExtensionLines;
        }
      };

      // Arrow rows: both arrowhead rows come from ArrowheadRow, followed by the arrow size and Fit
      // arrow rows. There is no trailing empty row here.
      var arrowtable = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows =
        {
          ArrowheadRow(arrow1_label, grips_arrow1, arrow1_block_dropdown, "ArrowheadType1IsUserArrow"), // tb : row
          ArrowheadRow(arrow2_label, grips_arrow2, arrow2_block_dropdown, "ArrowheadType2IsUserArrow"), // tb : row

          new TableRow(tc(arrow_size_label), NumericCell(m_size_up_down)),    // tb : row
          new TableRow(tc(force_arrow_label), tc(forcearrowpos_control)) // tb : row
        }
      };
      m_arrows_fields = arrowtable;

      // Outer arrow table. The check box and its caption are added below it, in a different
      // arrangement for each mode.
      var arrows_table = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows = { m_arrows_fields }
      };

      // Panel mode puts the check box and its caption side by side in one row.
      if (m_in_panel)
      {
        arrows_table.Rows.Add(new TableLayout { Spacing = new Size(5, 5), Padding = new Padding(0), Rows =
        {
          new TableRow(draw_dimline_btwn_ext_checkbox, draw_dimline_btwn_ext_label),
        } });
      }
      else
      {
        // Dialog mode places the check box above a scaling empty row so it stays at the top. The
        // caption fills a scaling cell beside it and is top-aligned so the two line up.
        draw_dimline_btwn_ext_label.VerticalAlignment = VerticalAlignment.Top;
        var control = new TableLayout(new[] {
          new TableRow(draw_dimline_btwn_ext_checkbox),
          new TableRow { ScaleHeight = true },
        });
        arrows_table.Rows.Add(new TableLayout { Spacing = new Size(5, 0), Rows = { new TableRow(control, new TableCell(draw_dimline_btwn_ext_label, true)) } });

        // A wrapping label needs a definite width. It starts at 100 and then follows the width of
        // the arrow rows table.
        draw_dimline_btwn_ext_label.Width = 100;
        m_arrows_fields.SizeChanged += (s, e) =>
        {
          // The width left for the label is the table width minus the check box width and 5 pixels
          // of spacing, but never less than 100. A 320-pixel table with a 16-pixel check box gives
          // 299, while a 90-pixel table gives 100. The width is set only when it changes.
          int availableWidth = Math.Max(100, m_arrows_fields.Width - draw_dimline_btwn_ext_checkbox.Width - 5);
          if (draw_dimline_btwn_ext_label.Width != availableWidth)
          {
            draw_dimline_btwn_ext_label.Width = availableWidth;
          }
        };
      }
      var arrow_expander = NewEmphasizedExpander(Rhino.UI.Localization.LocalizeString("Arrows", 127), Rhino.UI.Localization.LocalizeString("Dimension arrows.", 213), arrows_table);
      arrow_expander.BindDataContext("Emphasize", (ArrowStylesViewModel m) => m.ArrowsIsOverridden);

      // The unit expanders and tables are declared outside the block below so that later code can
      // add them to the layout and align them.
      Expander m_fp_lengthunits_expander = null;
      Expander m_fp_altdistance_expander = null;
      TableLayout lenunit = null;
      TableLayout altlenunit = null;
      {
        var lenfactor_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Length factor:", 244));
        lenfactor_label.BindDataContext("Emphasize", (LinearDimensionStylesViewModel m) => m.LengthFactorIsOverridden);

        // The length factor and round off fields use 5 decimal places, a 0.1 step and a minimum of
        // 0.0. Their values bind by property name.
        m_lin_length_factor = NewNumericUpDownWithUnitParsing(5, 0.1, OnLinLengthFactorLostFocus, 0.0);
        m_lin_length_factor.ValueBinding.BindDataContext("LengthFactor");
        m_lin_length_factor.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (LinearDimensionStylesViewModel m) => m.LengthFactorIsInvalid);

        var resolution_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Linear resolution:", this, 1018));
        resolution_label.BindDataContext("Emphasize", nameof(PrimaryDimensionStylesViewModel.DimensionPrimaryResolutionIsOverridden));

        // Linear resolution dropdown: items from PrimaryLinearResolutions, selection bound by name
        // to DimensionPrimaryResolution.
        var res_control = new DropDown();
        res_control.BindDataContext(c => c.DataStore, (PrimaryDimensionStylesViewModel m) => m.PrimaryLinearResolutions);
        res_control.SelectedValueBinding.BindDataContext("DimensionPrimaryResolution");

        var round_edit_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Round off:", this, 1019));
        round_edit_label.BindDataContext("Emphasize", (LinearDimensionStylesViewModel m) => m.LengthRoundoffIsOverridden);

        m_lin_round_edit = NewNumericUpDownWithUnitParsing(5, 0.1, OnLinRoundEditLostFocus, 0.0);
        m_lin_round_edit.ValueBinding.BindDataContext("LengthRoundoff");
        m_lin_round_edit.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (LinearDimensionStylesViewModel m) => m.LengthRoundoffIsInvalid);

        var prefix_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Prefix:", this, 1020));
        prefix_label.BindDataContext("Emphasize", nameof(PrimaryDimensionStylesViewModel.PrefixIsOverridden));

        var prefix_text = new TextBox();
        // The prefix and suffix boxes join controlsToAlign. Their text reaches the view model only
        // after a pause of Runtime.Settings.TextChangingEventsDelay, and each keystroke restarts
        // that delay.
        controlsToAlign.Add(prefix_text);
        prefix_text.BindDataContext(Binding.Property<string>("Text").AfterDelay(Runtime.Settings.TextChangingEventsDelay, true), Binding.Property<string>(nameof(PrimaryDimensionStylesViewModel.Prefix)));

        var suffix_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Suffix:", this, 1021));
        suffix_label.BindDataContext("Emphasize", nameof(PrimaryDimensionStylesViewModel.SuffixIsOverridden));

        var suffix_text = new TextBox();
        controlsToAlign.Add(suffix_text);
        suffix_text.BindDataContext(Binding.Property<string>("Text").AfterDelay(Runtime.Settings.TextChangingEventsDelay, true), Binding.Property<string>(nameof(PrimaryDimensionStylesViewModel.Suffix)));

        var zero_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Zero suppression:", this, 1022));
        zero_label.BindDataContext("Emphasize", (PrimaryDimensionStylesViewModel m) => m.ZeroSuppressionOptionIsOverridden);
        // The zero suppression label and dropdown are enabled only while
        // PrimaryDimensionStyleDisplayCanBeZeroSuppressed is true.
        zero_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.PrimaryDimensionStyleDisplayCanBeZeroSuppressed);

        var zero_control = new DropDown();
        zero_control.BindDataContext(v => v.Enabled, (PrimaryDimensionStylesViewModel m) => m.PrimaryDimensionStyleDisplayCanBeZeroSuppressed);
        zero_control.BindDataContext(c => c.DataStore, (PrimaryDimensionStylesViewModel m) => m.ZeroSuppressionOptions);
        zero_control.SelectedValueBinding.BindDataContext((PrimaryDimensionStylesViewModel m) => m.ZeroSuppressionOption);

        // Primary length units table. It starts with the length units label and control used from
        // m_dimstyle_len_units_label and m_dimstyle_len_units_control, and it has no trailing
        // empty row.
        lenunit = new TableLayout
        {
          Spacing = new Size(5, 5),
          Padding = new Padding(0),
          Rows = {
            new TableRow(tc(m_dimstyle_len_units_label), tc(m_dimstyle_len_units_control)), // tb
            new TableRow(tc(resolution_label), tc(res_control)),         // tb
            new TableRow(tc(lenfactor_label), NumericCell(m_lin_length_factor)),  // tb
            new TableRow(tc(round_edit_label), NumericCell(m_lin_round_edit)),   // tb
            new TableRow(tc(prefix_label), tc(prefix_text)),      // tb
            new TableRow(tc(suffix_label), tc(suffix_text)),      // tb
            new TableRow(tc(zero_label), tc(zero_control)),       // tb
          }
        };

        // These start as null because the Use alternate units handler below names them before they
        // are built. The lambda captures the variables themselves, so when it runs it sees the
        // controls assigned further down.
        EmphasizedLabel m_alt_lin_zero_label = null;
        DropDown m_alt_lin_zero_suppression_control = null;
        var m_alt_below_line = new EmphasizedCheckBox { Text = Rhino.UI.Localization.LocalizeString("Alternate units below", this, 171) };
        var showalt_checkbox = new EmphasizedCheckBox { Text = Rhino.UI.Localization.LocalizeString("Use alternate units", 595) };
        showalt_checkbox.BindDataContext("Emphasize", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplayIsOverridden);
        showalt_checkbox.CheckedBinding.BindDataContext((PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);
        // Toggling alternate units makes the zero suppression label and dropdown, and the
        // Alternate units below check box, refresh their bindings from the view model. The check
        // box's Enabled comes from a delegate binding, and the zero suppression pair depends on a
        // combined AltUnitsDisplay property.
        showalt_checkbox.CheckedChanged += (object o, EventArgs ea) =>
        {
          m_alt_lin_zero_label.UpdateBindings(BindingUpdateMode.Destination);
          m_alt_lin_zero_suppression_control.UpdateBindings(BindingUpdateMode.Destination);
          m_alt_below_line.UpdateBindings(BindingUpdateMode.Destination);
        };

        var altpreffixunitfmt_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Unit - Format", 196));
        altpreffixunitfmt_label.BindDataContext("Emphasize", (PrimaryDimensionStylesViewModel m) => m.AltDimensionLengthDisplayIsOverridden);
        altpreffixunitfmt_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        var altpreffixunitfmt_control = new DropDown();
        // Display items are keyed by DimensionLengthDisplayName and shown by LocalizedDescription.
        // The selected key binds to AltDimensionLengthDisplay on the dimension view model.
        altpreffixunitfmt_control.ItemKeyBinding = Binding.Delegate<DimensionLengthDisplayInfo, string>(lu => lu.DimensionLengthDisplayName);
        altpreffixunitfmt_control.ItemTextBinding = Binding.Delegate<DimensionLengthDisplayInfo, string>(lu => lu.LocalizedDescription);
        altpreffixunitfmt_control.BindDataContext(c => c.DataStore, (PrimaryDimensionStylesViewModel m) => m.AltDimensionLengthDisplayInfos);
        altpreffixunitfmt_control.SelectedKeyBinding.BindDataContext((DimensionV9ViewModel m) => m.AltDimensionLengthDisplay);
        altpreffixunitfmt_control.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        // Each alternate unit label and control is enabled only while AltUnitsDisplay is true. The
        // round off, prefix and suffix controls bind Enabled themselves; the length factor field
        // and resolution rely on the same flag elsewhere.
        var altlenfactor_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Length factor:", 246));
        altlenfactor_label.BindDataContext("Emphasize", (AltLinearDimensionStylesViewModel m) => m.AltLengthFactorIsOverridden);
        altlenfactor_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        // The alternate length factor and round off use the same 5-decimal, 0.1-step, minimum-0.0
        // setup as the primary ones.
        m_alt_lin_length_factor = NewNumericUpDownWithUnitParsing(5, 0.1, OnAltLinLengthLostFocus, 0.0);
        m_alt_lin_length_factor.ValueBinding.BindDataContext("AltLengthFactor");
        m_alt_lin_length_factor.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (AltLinearDimensionStylesViewModel m) => m.AltLengthFactorIsInvalid);

        var altres_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Linear resolution:", this, 1029));
        altres_label.BindDataContext("Emphasize", nameof(PrimaryDimensionStylesViewModel.DimensionAlternateResolutionIsOverridden));
        altres_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        var altres_control = new DropDown();
        altres_control.BindDataContext(v => v.Enabled, (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);
        altres_control.BindDataContext(c => c.DataStore, (PrimaryDimensionStylesViewModel m) => m.AltLinearResolutions);
        altres_control.SelectedValueBinding.BindDataContext("DimensionAlternateResolution");

        var altround_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Round off:", this, 1030));
        altround_label.BindDataContext("Emphasize", nameof(AltLinearDimensionStylesViewModel.AltLengthRoundoffIsOverridden));
        altround_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        m_alt_lin_round_edit = NewNumericUpDownWithUnitParsing(5, 0.1, OnAltLinRoundLostFocus, 0.0);
        m_alt_lin_round_edit.ValueBinding.BindDataContext("AltLengthRoundoff");
        m_alt_lin_round_edit.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (AltLinearDimensionStylesViewModel m) => m.AltLengthRoundoffIsInvalid);
        m_alt_lin_round_edit.BindDataContext((NumericUpDownWithUnitParsing m) => m.Enabled, (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        var altprefix_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Prefix:", this, 1031));
        altprefix_label.BindDataContext("Emphasize", (AltLinearDimensionStylesViewModel m) => m.AltPrefixIsOverridden);
        altprefix_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        var altprefix_text = new TextBox();
        controlsToAlign.Add(altprefix_text);
        altprefix_text.BindDataContext(Binding.Property<string>("Text").AfterDelay(Runtime.Settings.TextChangingEventsDelay, true), Binding.Property<string>(nameof(AltLinearDimensionStylesViewModel.AltPrefix)));
        altprefix_text.BindDataContext(v => v.Enabled, (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        var altsuffix_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Suffix:", this, 1032));
        altsuffix_label.BindDataContext("Emphasize", nameof(AltLinearDimensionStylesViewModel.AltSuffixIsOverridden));
        altsuffix_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        var altsuffix_text = new TextBox();
        controlsToAlign.Add(altsuffix_text);
        altsuffix_text.BindDataContext(Binding.Property<string>("Text").AfterDelay(Runtime.Settings.TextChangingEventsDelay, true), Binding.Property<string>(nameof(AltLinearDimensionStylesViewModel.AltSuffix)));
        altsuffix_text.BindDataContext(v => v.Enabled, (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplay);

        // Alternate zero suppression needs both conditions: alternate units are on, and the
        // alternate length display can be zero suppressed.
        m_alt_lin_zero_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Zero suppression:", this, 1023));
        m_alt_lin_zero_label.BindDataContext("Emphasize", (AltLinearDimensionStylesViewModel m) => m.AltZeroSuppressionOptionIsOverridden);
        m_alt_lin_zero_label.BindDataContext("Enabled", (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed);

        m_alt_lin_zero_suppression_control = new DropDown();
        m_alt_lin_zero_suppression_control.BindDataContext(v => v.Enabled, (PrimaryDimensionStylesViewModel m) => m.AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed);
        m_alt_lin_zero_suppression_control.BindDataContext(v => v.DataStore, (PrimaryDimensionStylesViewModel m) => m.AltZeroSuppressionOptions);
        m_alt_lin_zero_suppression_control.SelectedValueBinding.BindDataContext((PrimaryDimensionStylesViewModel m) => m.AltZeroSuppressionOption);

        // Alternate units below binds Checked to AlternateBelowLine. Its Enabled is a delegate on
        // AltUnitsDisplay with no change event, which is why the Use alternate units handler
        // refreshes it.
        m_alt_below_line.CheckedBinding.BindDataContext((PrimaryDimensionStylesViewModel m) => m.AlternateBelowLine);
        m_alt_below_line.BindDataContext(Binding.Property<bool>("Enabled"), Binding.Delegate((DimensionV9ViewModel m) => m.AltUnitsDisplay));

        // In a panel the two check boxes sit in the second column after an empty label; in a
        // dialog each takes a row of its own.
        altlenunit = new TableLayout
        {
          Spacing = new Size(5, 5),
          Padding = new Padding(0),
          Rows =
          {
            m_in_panel ? new TableRow(tc(new Eto.Forms.Label()),tc(showalt_checkbox)) : new TableRow(showalt_checkbox),
            new TableRow(tc(altpreffixunitfmt_label), tc(altpreffixunitfmt_control)),// tb
            new TableRow(tc(altres_label), tc(altres_control)),            // tb
            new TableRow(tc(altlenfactor_label), NumericCell(m_alt_lin_length_factor)),     // tb
            new TableRow(tc(altround_label), NumericCell(m_alt_lin_round_edit)),      // tb
            new TableRow(tc(altprefix_label), tc(altprefix_text)),// tb
            new TableRow(tc(altsuffix_label), tc(altsuffix_text)),// tb
            new TableRow(tc(m_alt_lin_zero_label), tc(m_alt_lin_zero_suppression_control)), // tb
            m_in_panel ? new TableRow(tc(new Eto.Forms.Label()),tc(m_alt_below_line)) : new TableRow(m_alt_below_line),
          }
        };

        // Length units expander, emphasized by LengthUnitsIsOverridden, and alternate units
        // expander, emphasized by AltLengthUnitsIsOverridden.
        m_fp_lengthunits_expander = NewEmphasizedExpander(Rhino.UI.Localization.LocalizeString("Length units", 120), Rhino.UI.Localization.LocalizeString("Dimension linear units.", 214), lenunit);
        m_fp_lengthunits_expander.BindDataContext("Emphasize", nameof(PrimaryDimensionStylesViewModel.LengthUnitsIsOverridden));

        m_fp_altdistance_expander = NewEmphasizedExpander(Rhino.UI.Localization.LocalizeString("Alternate units", 215), Rhino.UI.Localization.LocalizeString("Dimension alternate units.", 216), altlenunit);
        m_fp_altdistance_expander.BindDataContext("Emphasize", (AltLinearDimensionStylesViewModel m) => m.AltLengthUnitsIsOverridden);
      }

      // Tolerance section. Apart from the style dropdown, every tolerance control is enabled only
      // while IsToleranceDefined is true; the lower value also needs a tolerance that is not
      // symmetrical.
      var tolformat_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Tolerance style:", this, 1060));
      tolformat_label.BindDataContext("Emphasize", (ToleranceStylesViewModel m) => m.ToleranceFormatIsOverridden);

      var tolformat_control = new DropDown();
      tolformat_control.BindDataContext(c => c.DataStore, (ToleranceStylesViewModel m) => m.ToleranceFormatNames);
      tolformat_control.SelectedValueBinding.BindDataContext((DimensionV9ViewModel m) => m.ToleranceFormat);

      var tolres_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Resolution:", this, 1061));
      tolres_label.BindDataContext("Emphasize", (ToleranceStylesViewModel m) => m.ToleranceResolutionIsOverridden);
      tolres_label.BindDataContext("Enabled", (ToleranceStylesViewModel m) => m.IsToleranceDefined);

      var tolres_control = new DropDown();
      tolres_control.BindDataContext(v => v.Enabled, (ToleranceStylesViewModel m) => m.IsToleranceDefined);
      tolres_control.BindDataContext(c => c.DataStore, (ToleranceStylesViewModel m) => m.ToleranceLinearResolutions);
      tolres_control.SelectedValueBinding.BindDataContext((ToleranceStylesViewModel m) => m.ToleranceResolution);
      // When the tolerance resolution key changes, the upper and lower fields refresh their bound
      // values from the view model.
      tolres_control.SelectedKeyChanged += (object o, EventArgs ea) =>
      {
        m_tol_upper_edit.UpdateBindings(BindingUpdateMode.Destination);
        m_tol_lower_edit.UpdateBindings(BindingUpdateMode.Destination);
      };

      var alttolres_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Alternate resolution", 3161));
      alttolres_label.BindDataContext("Emphasize", (ToleranceStylesViewModel m) => m.AltToleranceResolutionIsOverridden);
      alttolres_label.BindDataContext("Enabled", (ToleranceStylesViewModel m) => m.IsToleranceDefined);

      var alttolres_control = new DropDown();
      alttolres_control.BindDataContext(v => v.Enabled, (ToleranceStylesViewModel m) => m.IsToleranceDefined);
      alttolres_control.BindDataContext(c => c.DataStore, (ToleranceStylesViewModel m) => m.AltToleranceLinearResolutions);
      alttolres_control.SelectedValueBinding.BindDataContext((ToleranceStylesViewModel m) => m.AltToleranceResolution);

      var uppervalue_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Upper value:", this, 1062));
      uppervalue_label.BindDataContext("Emphasize", nameof(ToleranceStylesViewModel.ToleranceUpperValueIsOverridden));
      uppervalue_label.BindDataContext("Enabled", (ToleranceStylesViewModel m) => m.IsToleranceDefined);

      // The upper and lower value fields use 3 decimal places and a 0.1 step, and their values
      // bind to ToleranceStylesViewModel properties.
      m_tol_upper_edit = NewNumericUpDownWithUnitParsing(3, 0.1, OnTolUpperEditHasFocus);
      m_tol_upper_edit.BindDataContext(v => v.Enabled, (ToleranceStylesViewModel m) => m.IsToleranceDefined);
      m_tol_upper_edit.ValueBinding.BindDataContext((ToleranceStylesViewModel m) => m.ToleranceUpperValue);
      m_tol_upper_edit.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ToleranceStylesViewModel m) => m.ToleranceUpperValueIsInvalid);

      var lowervalue_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Lower value:", this, 1063));
      lowervalue_label.BindDataContext("Emphasize", nameof(ToleranceStylesViewModel.ToleranceLowerValueIsOverridden));
      // The lower value is enabled only for a defined tolerance that is not symmetrical, so a
      // symmetrical tolerance leaves only the upper value editable.
      lowervalue_label.BindDataContext("Enabled", (ToleranceStylesViewModel m) => m.IsToleranceDefinedAndIsNotSymmetrical);

      m_tol_lower_edit = NewNumericUpDownWithUnitParsing(3, 0.1, OnTolLowerEditLostFocus);
      m_tol_lower_edit.BindDataContext(v => v.Enabled, (ToleranceStylesViewModel m) => m.IsToleranceDefinedAndIsNotSymmetrical);
      m_tol_lower_edit.ValueBinding.BindDataContext((ToleranceStylesViewModel m) => m.ToleranceLowerValue);
      m_tol_lower_edit.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ToleranceStylesViewModel m) => m.ToleranceLowerValueIsInvalid);

      var tolhscale_label = NewEmphasizedLabel(Rhino.UI.Localization.LocalizeString("Text height scale:", 145));
      tolhscale_label.BindDataContext("Emphasize", nameof(ToleranceStylesViewModel.ToleranceHeightScaleIsOverridden));
      tolhscale_label.BindDataContext("Enabled", (ToleranceStylesViewModel m) => m.IsToleranceDefined);

      // Height scale field: no decimals, a step of 10 and a range of 1 to 100, read as a
      // percentage.
      m_tol_heightscale_edit = NewNumericUpDownWithUnitParsing(0, 10.0, OnTolHeightScaleEditLostFocus, 1.0, 100.0);
      // The converter on the value binding maps the field's percentage to the view model's
      // fraction and back. A ToleranceHeightScale of 0.7 shows as 70, typing 50 stores 0.5, and
      // the 1 to 100 range allows 0.01 to 1.0.
      m_tol_heightscale_edit.BindDataContext(v => v.Enabled, (ToleranceStylesViewModel m) => m.IsToleranceDefined);
      (m_tol_heightscale_edit.ValueBinding.Convert(d => d / 100.0, d => d * 100.0)).BindDataContext((ToleranceStylesViewModel m) => m.ToleranceHeightScale);
      m_tol_heightscale_edit.BindDataContext((NumericUpDownWithUnitParsing m) => m.IsAlternateTextVisible, (ToleranceStylesViewModel m) => m.ToleranceHeightScaleIsInvalid);

      // In a panel, the height scale row wraps the field in a nested table followed by a % label,
      // with a leading space on Windows only. In a dialog, DialogNumericCell places the field next
      // to the % label.
      var toltable = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0),
        Rows =
        {
          new TableRow(tc(tolformat_label), tc(tolformat_control)),       // tb
          new TableRow(tc(tolres_label), tc(tolres_control)),             // tb
          new TableRow(tc(alttolres_label), tc(alttolres_control)),       // tb
          new TableRow(tc(uppervalue_label), NumericCell(m_tol_upper_edit)),  // tb
          new TableRow(tc(lowervalue_label), NumericCell(m_tol_lower_edit)),  // tb
          new TableRow(tc(tolhscale_label), m_in_panel ? tc(new TableLayout {Rows = { new TableRow {Cells = {
            new TableCell(m_tol_heightscale_edit, true), new Eto.Forms.Label {Text = (Rhino.Runtime.HostUtils.RunningOnWindows ? " " : "")  + Rhino.UI.Localization.LocalizeString("%", 146), VerticalAlignment = VerticalAlignment.Center} }} } }) : new TableCell(DialogNumericCell(m_tol_heightscale_edit, new Eto.Forms.Label {Text = Rhino.UI.Localization.LocalizeString("%", 146), VerticalAlignment = VerticalAlignment.Center}), false)),             // tb
          null //empty row
        }
      };
      // Tolerance expander, emphasized by ToleranceIsOverridden.
      var m_fp_tolerance_expander = NewEmphasizedExpander(Rhino.UI.Localization.LocalizeString("Tolerance", 121), Rhino.UI.Localization.LocalizeString("Dimension tolerance format.", 217), toltable);
      m_fp_tolerance_expander.BindDataContext("Emphasize", (ToleranceStylesViewModel m) => m.ToleranceIsOverridden);

      // Expanders are added in a fixed order: dimension lines, arrows, centermark, then length
      // units, alternate units and tolerance together under one flag.
      if (addDimensionLines)
        ExpanderTableLayout.Rows.Add(diml_expander);
      if (addArrows)
        ExpanderTableLayout.Rows.Add(arrow_expander);
      if (addCentermark)
        ExpanderTableLayout.Rows.Add(cm_expander);
      if (addLinearUnitsAndTolerance)
      {
        ExpanderTableLayout.Rows.Add(m_fp_lengthunits_expander);
        ExpanderTableLayout.Rows.Add(m_fp_altdistance_expander);
        ExpanderTableLayout.Rows.Add(m_fp_tolerance_expander);
      }

      // Panel mode sets the text area height and returns early, skipping the dialog scrolling and
      // label alignment.
      if (m_in_panel)
      {
        // Call this after we know if we are a panel or dialog.
        m_textarea.Height = 104;
        return;
      }
      else
      {
        // Allow the expanders to scroll in dialog
        MainLayout.Rows[1].ScaleHeight = false;
        // The expanders go into a borderless Scrollable appended to MainLayout, and row 1 no
        // longer scales.
        MainLayout.Rows.Add(new Scrollable { Content = ExpanderTableLayout, Border = BorderType.None });
        // All six section tables are collected, even those whose expanders the flags left out, so
        // alignment covers each of them.
        DialogSectionTables.AddRange(new[] { dimlinetable, cmktable, m_arrows_fields, lenunit, altlenunit, toltable });
      }

      // Aligns the label column of DialogFieldsLayout with the label columns of the collected
      // section tables.
      AlignDialogLabelColumns(new[] { DialogFieldsLayout }, DialogSectionTables);
    }

    /// <summary>
    /// A panel uses a plain cell. A dialog wraps the field with DialogNumericCell in a cell that
    /// does not scale, so it keeps the DialogNumericWidth set by the factory.
    /// </summary>
    protected Eto.Forms.TableCell NumericCell(NumericUpDownWithUnitParsing input)
    {
      return m_in_panel ? tc(input) : new TableCell(DialogNumericCell(input), false);
    }

    /// <summary>
    /// Builds one arrowhead row: the label on the left, and on the right the type dropdown above
    /// the block dropdown.
    /// </summary>
    private TableRow ArrowheadRow(EmphasizedLabel label, DropDown arrowhead, DropDown block, string isUserArrow)
    {
      // The block dropdown sits in a Panel with 5 pixels of top padding. The Panel's Visible binds
      // to the view model property named by isUserArrow, so the block choice shows only for user
      // arrows.
      var p = new Eto.Forms.Panel { Content = block, Padding = new Eto.Drawing.Padding(0, 5, 0, 0) };
      p.BindDataContext("Visible", isUserArrow);

      // The scaling empty row keeps the label at the top of the left column.
      var left_col = new TableLayout(
          new TableRow(new TableCell(label)),
          new TableRow { ScaleHeight = true }
      );
      // The label height follows the dropdown height, so the label text lines up with the
      // arrowhead dropdown.
      arrowhead.SizeChanged += (s, e) =>
      {
        label.Height = arrowhead.Height;
      };
      var right_col = new TableLayout(
          new TableRow(new TableCell(arrowhead)),
          new TableRow(new TableCell(p))
      );
      return new TableRow(tc(left_col), tc(right_col));
    }

    /// <summary>
    /// Factory for every numeric field in this panel. The caller supplies the decimal places, the
    /// step, optional bounds, and the commit action a, which runs when editing ends.
    /// </summary>
    internal NumericUpDownWithUnitParsing NewNumericUpDownWithUnitParsing(int decimalPlaces, double increment, Action a, double? minValue = null, double? maxValue = null)
    {
      // Each field shows VariesString as alternate text while its Invalid binding says so, and
      // hides it once the value changes. MaximumDecimalPlaces is 12 whatever decimalPlaces is.
      var input = new NumericUpDownWithUnitParsing(true)
      {
        HideAlternateTextWhenValueChanges = true,
        DecimalPlaces = decimalPlaces,
        MaximumDecimalPlaces = 12,
        Increment = increment,
        AlternateText = AnnotationV9ViewModel.VariesString
      };

      // A null bound leaves the control's own limit unchanged. Only the length fields and the
      // height scale pass bounds.
      if (minValue != null)
        input.MinValue = minValue.Value;

      if (maxValue != null)
        input.MaxValue = maxValue.Value;

      // On Windows, gaining focus subscribes OnBeginCommand, so a command started mid-edit commits
      // the value first. Losing focus runs the commit action, which also detaches that handler.
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        input.GotFocus += delegate
        {
          Rhino.Commands.Command.BeginCommand += OnBeginCommand;
        };

        input.LostFocus += delegate
        {
          a();
        };
      }
      else
      {
        // On other platforms there is no BeginCommand hook. The commit runs when text entry is
        // done or when a step finishes.
        input.TextChangingDone += delegate { a(); };
        input.SteppingDone += delegate { a(); };
      }

      // Each field joins controlsToAlign. In a dialog it also gets the fixed DialogNumericWidth.
      controlsToAlign.Add(input);
      if (!m_in_panel)
        input.Width = DialogNumericWidth;

      return input;
    }
  }
}
