/*
 * Builds the settings dialog for the Hatch command and binds every control to a
 * HatchCommandDialogViewModel created from the command's named parameters. The constructor sets
 * the view model as DataContext and then calls CreateUi, which lays the controls out in a property
 * panel grouped under Properties, Boundary, Colors and Fill. Edits flow to the view model through
 * data bindings and event handlers, and the view model reports back through
 * OnSelectedHatchItemChanged, GradientChanged and OnRequestResize. The gradient editor is kept in
 * step in both directions, and the dialog height is recomputed whenever the panel layout changes.
 * m_system_set is true until the UI is built, which keeps the boundary check box from closing the
 * dialog during construction.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.ViewModels;
using Rhino.Resources;
using Rhino.DocObjects;
using Rhino.UI;

namespace Rhino.UI.DialogPanels
{
  // the chained BindDataContext that hands back the control
  using Rhino.UI.ObjectProperties;
  /// <summary>
  /// Dialog shell for the hatch options; the view model owns the settings and this class only wires
  /// controls to it.
  /// </summary>
  sealed class HatchCommandDialog : CommandDialog
  {
    /// <summary>
    /// Assigned once in the constructor and used as the DataContext, so every BindDataContext
    /// lambda below reads and writes this instance.
    /// </summary>
    readonly HatchCommandDialogViewModel ViewModel;
    /// <summary>
    /// Gradient stop editor; it is created in CreateUi and then read by the presets popup and by
    /// both gradient-change handlers.
    /// </summary>
    Gradient m_gh_gradient;
    /// <summary>
    /// True while the constructor runs and set to false once the UI is built and the default button
    /// is focused. Chk_boundary_CheckedChanged checks it so that a check state set during setup
    /// does not close the dialog.
    /// </summary>
    readonly bool m_system_set = true;
    /// <summary>
    /// Match button; it sits in ButtonOptions next to the default button, and its Click handler is
    /// attached in CreateUi.
    /// </summary>
    readonly Button m_btn_match = new Button()
    {
      Text = Localization.LocalizeString("Match...", 339)
    };

    public HatchCommandDialog(uint documentSerialNumber, NamedParametersEventArgs hatchArgs)
    {
      // The parameters are passed by ref, so the view model can replace the caller's args
      // instance, not only read from it.
      ViewModel = new HatchCommandDialogViewModel(documentSerialNumber, ref hatchArgs);
      Resizable = false;
      // A zero minimum height leaves the height to UpdateSizeOfDialog, which fits it to the
      // content.
      MinimumSize = new Size(380, 0);
      Title = Localization.LocalizeString("Hatch", 416);
      this.SetPositionType(GetType());

      // DataContext has to be set before CreateUi so that the bindings created there resolve
      // against the view model straight away.
      DataContext = ViewModel;
      CreateUi();
      DefaultButton.Focus();
      // Only after this point can toggling the boundary check box close the dialog.
      m_system_set = false;
      Closing += HatchCommandDialog_Closing;

      // The right padding of 10 puts a gap between the Match button and the dialog's own buttons.
      var buttonLayout = new TableLayout
      {
        Padding = new Padding(0, 0, 10, 0),
        Rows =
        {
          new TableRow(m_btn_match)
        }
      };
      ButtonOptions = buttonLayout;
      DefaultButton.Click += DefaultButton_Click;
    }

    /// <summary>
    /// Settings are saved only when the default button is clicked; closing the dialog any other way
    /// skips SaveSettings.
    /// </summary>
    void DefaultButton_Click(object sender, EventArgs e)
    {
      ViewModel?.SaveSettings();
    }

    /// <summary>
    /// Runs on every close path, including Close(Result.Success) from the boundary check box, so
    /// the view model can finish its work.
    /// </summary>
    void HatchCommandDialog_Closing(object sender, CancelEventArgs e)
    {
      ViewModel?.DialogClosing();
    }

    void CreateUi()
    {
      // The scaling empty rows above and below take up the spare height, which centres a
      // single-line control vertically within a taller property row.
      Control Centered(Control control) => new TableLayout
      {
        Rows = {
          new TableRow {ScaleHeight = true},
          new TableRow(new TableCell(control,true)),
          new TableRow {ScaleHeight = true},
        }
      };

      // Sets the client height to the content's preferred height plus the button strip. For
      // example, a width of 380 with padding 10 gives an available width of 360; a preferred
      // height of 500.2 rounds up to 501, and with a 24-pixel button the extra height is 24 + 20 +
      // 10 = 54, for 555 in total.
      void UpdateSizeOfDialog()
      {
        // This can run after the dialog is disposed, because it is also queued through
        // AsyncInvoke.
        if (IsDisposed || Content == null)
          return;
        Content.UpdateLayout();
        var availableWidth = ClientSize.Width - Padding.Horizontal;
        // Before the first layout pass the width can still be zero or negative, so the preferred
        // size is then measured without a width limit.
        var preferredSize = availableWidth > 0
          ? Content.GetPreferredSize(new SizeF(availableWidth, float.MaxValue))
          : Content.GetPreferredSize();
        var extraHeight = DefaultButton.Height + Padding.Vertical + 10;
        var newHeight = (int)Math.Ceiling(preferredSize.Height) + extraHeight;
        // Resizing only when the height differs avoids triggering another layout change with the
        // same value.
        if (newHeight > 0 && ClientSize.Height != newHeight)
          ClientSize = new Size(ClientSize.Width, newHeight);
      }

      // Both icons are looked up before the ViewModel check, so they are loaded even if the method
      // returns early.
      var resetBoundaryIcon = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_HatchGradientResetBoundarySvg, new Size(20, 20));
      var reverseGradientOrderIcon = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_HatchReverseGradientColorsSvg, new Size(20, 20));

      Padding = new Padding(10);
      // Without a view model, only the padding is applied and the dialog gets no content.
      if (ViewModel == null) return;

      var basicSettingsPanel = new PropertyPanelControl(false)
      {
        ShowGridLines = false,
        ShowSplitter = false,
        HeaderFont = EtoFonts.NormalFont
      };

      var lb_hatchName = new StaticAlignedLabel(TextAlignment.Center)
        .BindDataContext(c => c.Text, (HatchCommandDialogViewModel m) => m.SelectedHatchItem.Name);

      // The None entry is turned off, so the drop-down always holds a real pattern.
      var dd_hatch_pattern = new HatchDropDownControl(ViewModel.Document, showNoneButton: false);
      dd_hatch_pattern.SetSelected(ViewModel.SelectedHatchItem);
      // Hovering over a pattern only previews it through ConfigureHatchPreview. A null hover is
      // ignored so that the current preview stays in place.
      dd_hatch_pattern.OnHatchPatternHovered += (a, pattern) =>
      {
        if (pattern == null)
        return;
        ViewModel.ConfigureHatchPreview(pattern);
      };
      // When the popup is dismissed, the preview goes back to the pattern that is actually
      // selected, which undoes any hover preview.
      dd_hatch_pattern.OnPopupCancelled += (sender, args) =>
      {
        ViewModel.ConfigureHatchPreview(dd_hatch_pattern.SelectedHatchItem?.HatchPattern);
      };
      // Copies the new selection into the view model and selects its row in HatchCollection.
      // IndexOf returns -1 for an item that is not in the list, and ElementAtOrDefault(-1) then
      // gives null, so that case falls through and the item is appended and selected as the last
      // row.
      dd_hatch_pattern.OnSelectedHatchItemChanged += (a, _) =>
      {
        var selectedHatchItem = dd_hatch_pattern.SelectedHatchItem;
        // The inequality check stops the loop with the view model's OnSelectedHatchItemChanged
        // handler below, which calls SetSelected back on this drop-down.
        if (selectedHatchItem != null && ViewModel.SelectedHatchItem != selectedHatchItem)
        {
          ViewModel.SelectedHatchItem = selectedHatchItem;
        }
        var selectedRow = ViewModel.HatchCollection.IndexOf(ViewModel.SelectedHatchItem);
        if (ViewModel.HatchCollection.ElementAtOrDefault(selectedRow) != null)
        {
          ViewModel.SelectedRow = selectedRow;
          return;
        }

        ViewModel.HatchCollection.Add(selectedHatchItem);
        ViewModel.SelectedRow = ViewModel.HatchCollection.Count - 1;
      };
      // Handles the other direction, when the view model changes the selected hatch (for example,
      // from Match).
      ViewModel.OnSelectedHatchItemChanged += (a, _) =>
      {
        dd_hatch_pattern.SetSelected(ViewModel.SelectedHatchItem);
      };

      var patternPropertiesLayout = new TableLayout
      {
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        Padding = new Padding(0, 6, 0, 6)
      };
      patternPropertiesLayout.Rows.Add(new TableRow(new TableCell(dd_hatch_pattern, false)));

      var addBasePointBtn = new Button
      {
        ToolTip = Localization.LocalizeString("Set Base", 340),
        Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_pickSvg, new Size(20, 20)),
        Width = 22
      };
      // Base point picking runs through PushPickButton with this dialog as the owner; SetBase
      // forwards to the view model.
      addBasePointBtn.Click += (a, b) => EtoExtensions.PushPickButton(this, (_, _) => SetBase());
      var baseLabel = new Label
      {
        VerticalAlignment = VerticalAlignment.Center
      }.BindDataContext(c => c.Text, (HatchCommandDialogViewModel m) => m.BaseLocation);

      var baseLayout = new TableLayout { Spacing = new Size(8, 8) };
      baseLayout.Rows.Add(new TableRow(new TableCell(baseLabel, true), new TableCell(addBasePointBtn, false)));
      // This check box is bound to SaveBase and appears under the label "Use base point every
      // time".
      var chk_use_base = new CheckBox().BindDataContext(c => c.Checked, (HatchCommandDialogViewModel m) => m.SaveBase);

      // Rotation is shown to one decimal place and accepts up to two. The "(varies)" text stands
      // in for the value and is hidden once the user changes it.
      var num_hatchRotationUpDown = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        Increment = 1.0,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Localization.LocalizeString("(varies)", 337)
      }.BindDataContext(c => c.Value, (HatchCommandDialogViewModel m) => m.HatchRotation)
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.HatchRotationEnabled);

      var hatchRotationIcon = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_RotateSmallSimpleSvg, new Size(20, 20));
      var hatchRotationBtn = new Button
      {
        ToolTip = Localization.LocalizeString("Set Rotation", 838),
        Image = hatchRotationIcon,
        Width = 22
      }.BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.HatchRotationEnabled);
      // Rotation picking is routed like base point picking; the button is enabled by the same flag
      // as the numeric field.
      hatchRotationBtn.Click += (a, b) => EtoExtensions.PushPickButton(this, (_, _) => ViewModel?.SetHatchRotationButton());

      var rotationLayout = new TableLayout { Spacing = new Size(8, 8) };
      rotationLayout.Rows.Add(new TableRow(new TableCell(Centered(num_hatchRotationUpDown), true), new TableCell(hatchRotationBtn)));

      // Scale cannot go below 0. Its Enabled state is bound to HatchRotationEnabled, the same flag
      // as rotation, so both are enabled or disabled together.
      var num_hatchScaleUpDown = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        MinValue = 0.0,
        Increment = 1.0,
        DecimalPlaces = 3,
        MaximumDecimalPlaces = 10,
        AlternateText = Localization.LocalizeString("(varies)", 338)
      }.BindDataContext(c => c.Value, (HatchCommandDialogViewModel m) => m.HatchScale)
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.HatchRotationEnabled);

      var scaleLayout = new TableLayout { Spacing = new Size(8, 8) };
      // The empty label, 22 wide, matches the rotation pick button's width so that the scale and
      // rotation fields line up.
      scaleLayout.Rows.Add(
        new TableRow(
          new TableCell(Centered(num_hatchScaleUpDown), true),
          new TableCell(new Label {Width = 22}, false)));

      // Pattern print width binds the varies state, the value, and the ByLayer and ByParent
      // display texts, with the inherited source hidden.
      var sectionPrintWidth = new SectionStylePrintWidthComboBox()
      {
        HideInheritedSource = true,
      }.BindDataContext(c => c.PlotWeightVaries, (HatchCommandDialogViewModel m) => m.PatternPrintWidthVaries)
        .BindDataContext(c => c.PlotWeight, (HatchCommandDialogViewModel m) => m.PatternPrintWidthValue)
        .BindDataContext(c => c.ByLayerText, (HatchCommandDialogViewModel m) => m.PatternPrintWidthByLayerText)
        .BindDataContext(c => c.ByParentText, (HatchCommandDialogViewModel m) => m.PatternPrintWidthByParentText);

      var chk_show_boundary = new CheckBox()
        .BindDataContext(c => c.Checked, (HatchCommandDialogViewModel m) => m.ShowBoundary);
      // Unlike the other check boxes, changing this one closes the dialog; see
      // Chk_boundary_CheckedChanged.
      var chk_boundary_copies = new CheckBox()
        .BindDataContext(c => c.Checked, (HatchCommandDialogViewModel m) => m.Boundary);
      chk_boundary_copies.CheckedChanged += Chk_boundary_CheckedChanged;

      // The boundary linetype list, its selected index and its enabled state all come from the
      // view model; it is usable only while ShowBoundary is true.
      var boundaryLinetype = new DropDown()
        .BindDataContext(c => c.DataStore, (HatchCommandDialogViewModel m) => m.BoundaryLinetypeItems)
        .BindDataContext(c => c.SelectedIndex, (HatchCommandDialogViewModel m) => m.BoundaryLinetypeIndex)
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.ShowBoundary);
      // Deferred with AsyncInvoke so the drop-down finishes closing, and SelectedIndex is written
      // back to the view model, before the view model may open its custom linetype dialog with
      // this window as the owner.
      boundaryLinetype.DropDownClosed += (sender, args) =>
        Application.Instance.AsyncInvoke(() => ViewModel?.ShowCustomBoundaryLinetypeDialog(this));

      // Linetype scale has a minimum of 0, steps by 0.1 and accepts up to ten decimal places.
      var boundaryLinetypeScale = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        MinValue = 0.0,
        Increment = 0.1,
        DecimalPlaces = 3,
        MaximumDecimalPlaces = 10
      }.BindDataContext(c => c.Value, (HatchCommandDialogViewModel m) => m.BoundaryLinetypeScale)
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.ShowBoundary);

      // Boundary print width binds separate texts for plot width, for set-by-linetype, for
      // inherited and for custom-linetype sources, and has its own enabled flag instead of
      // ShowBoundary.
      var sectionBoundaryPrintWidth = new SectionStylePrintWidthComboBox()
        .BindDataContext(c => c.PlotWeightVaries, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthVaries)
        .BindDataContext(c => c.PlotWeight, (HatchCommandDialogViewModel m) => m.BoundaryPlotWeightMillimeters)
        .BindDataContext(c => c.PlotWidthText, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthText)
        .BindDataContext(c => c.SetByLinetypeText, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthSetByLinetypeText)
        .BindDataContext(c => c.InheritedSourceText, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthInheritedText)
        .BindDataContext(c => c.HideInheritedSource, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthHideInheritedSource)
        .BindDataContext(c => c.ShowSetByCustomLinetype, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthShowSetByCustomLinetype)
        .BindDataContext(c => c.SetByCustomLinetypeText, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthSetByCustomLinetypeText)
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.BoundaryPrintWidthEnabled);

      // A width picked in the combo box is passed on in millimetres.
      sectionBoundaryPrintWidth.UserPickedPrintWidth += (a, mm) => ViewModel.OnUserPickedPrintWidth(mm);

      // The pattern color can be ByLayer or ByParent but not ByObject, and display and print
      // colors are edited side by side.
      var patternDisplayAndPrintColors = new DisplayAndPrintColorPicker
      {
        PickerMode = DisplayAndPrintColorPickerMode.Dual,
        ShowByLayer = true,
        ShowByObject = false,
        ShowByParent = true,
        ShowViewport = false,
        ShowNone = false,
        ShowSideIcons = false,
        ShowLinkButton = true,
        ShowColumnHeaders = true
      }.BindDataContext(c => c.DisplaySourceMode, (HatchCommandDialogViewModel m) => m.PatternDisplaySourceMode)
        .BindDataContext(c => c.DisplayColor, (HatchCommandDialogViewModel m) => m.PatternDisplayColor)
        .BindDataContext(c => c.PrintSourceMode, (HatchCommandDialogViewModel m) => m.PatternPrintSourceMode)
        .BindDataContext(c => c.PrintColor, (HatchCommandDialogViewModel m) => m.PatternPrintColor);

      // The background fill offers None, which the pattern and boundary pickers do not, and it has
      // no ByLayer or ByObject option.
      var backFillDisplayAndPrintColors = new DisplayAndPrintColorPicker
      {
        PickerMode = DisplayAndPrintColorPickerMode.Dual,
        ShowByLayer = false,
        ShowByObject = false,
        ShowViewport = false,
        ShowNone = true,
        ShowSideIcons = false,
        ShowLinkButton = true,
      }.BindDataContext(c => c.DisplaySourceMode, (HatchCommandDialogViewModel m) => m.BackFillDisplaySourceMode)
        .BindDataContext(c => c.DisplayColor, (HatchCommandDialogViewModel m) => m.BackFillDisplayColor)
        .BindDataContext(c => c.PrintSourceMode, (HatchCommandDialogViewModel m) => m.BackFillPrintSourceMode)
        .BindDataContext(c => c.PrintColor, (HatchCommandDialogViewModel m) => m.BackFillPrintColor);

      // Here ByObject is taken from the hatch pattern color. The picker is disabled while the
      // boundary is hidden.
      var boundaryDisplayAndPrintColors = new DisplayAndPrintColorPicker
      {
        PickerMode = DisplayAndPrintColorPickerMode.Dual,
        ShowByLayer = true,
        ShowByObject = true,
        ShowByParent = true,
        UseHatchPatternForByObject = true,
        ShowViewport = false,
        ShowNone = false,
        ShowSideIcons = false,
        ShowLinkButton = true,
      }.BindDataContext(c => c.DisplaySourceMode, (HatchCommandDialogViewModel m) => m.BoundaryDisplaySourceMode)
       .BindDataContext(c => c.DisplayColor, (HatchCommandDialogViewModel m) => m.BoundaryDisplayColor)
       .BindDataContext(c => c.PrintSourceMode, (HatchCommandDialogViewModel m) => m.BoundaryPrintSourceMode)
       .BindDataContext(c => c.PrintColor, (HatchCommandDialogViewModel m) => m.BoundaryPrintColor)
       .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.ShowBoundary);

      // The fill style list comes from GradientStyles and its index is bound two-way to
      // SelectedStyleIndex.
      var gradientStyleDropDown = new DropDown()
        .BindDataContext(c => c.DataStore, (HatchCommandDialogViewModel m) => m.GradientStyles)
        .BindDataContext(c => c.SelectedIndex, (HatchCommandDialogViewModel m) => m.SelectedStyleIndex);

      #region Fill
      // The start and end colors allow alpha and are enabled only while EnableGradient is true.
      var gradientColorStart = new Eto.Forms.ColorPicker { AllowAlpha = true }
           .BindDataContext(c => c.Value, (HatchCommandDialogViewModel m) => m.StartColor)
           .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);
      var gradientColorEnd = new Eto.Forms.ColorPicker { AllowAlpha = true }
          .BindDataContext(c => c.Value, (HatchCommandDialogViewModel m) => m.EndColor)
          .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);

      var btn_setStart = new Button { Text = Localization.LocalizeString("Set Start", 420) }
          .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);
      // Start and end point picking call the view model directly, without PushPickButton.
      btn_setStart.Click += (a, b) => ViewModel.GetStartPoint();
      var btn_setEnd = new Button { Text = Localization.LocalizeString("Set End", 421) }
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);
      btn_setEnd.Click += (a, b) => ViewModel.GetEndPoint();

      // The repeat count is at least 1 with no practical upper limit, and starts at 1 until the
      // binding supplies the view model value.
      var num_repeat = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        MinValue = 1,
        MaxValue = double.MaxValue,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 4,
        Value = 1
      }.BindDataContext(c => c.Value, (HatchCommandDialogViewModel m) => m.Repeat)
      .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);

      var repeatLabel = new Label { Text = Localization.LocalizeString("Repeat", 746) };
      var reflectedRepeatLabel = new CheckBox { Text = Localization.LocalizeString("Wrapped repeat", 748) }
        .BindDataContext(c => c.Checked, (HatchCommandDialogViewModel m) => m.ReflectedRepeat)
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);

      var btn_reverse = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Reverse Gradient Colors", 2116),
        Image = reverseGradientOrderIcon
      };
      btn_reverse.Click += (a, b) => ViewModel.ReverseGradient();
      var btn_reset_bounds = new ImageButton
      {
        Image = resetBoundaryIcon,
        ToolTip = Localization.LocalizeString("Reset Gradient Boundary", 2117)
      };
      btn_reset_bounds.Click += (a, b) => ViewModel.ResetGradientBoundary();

      var btn_presets = new Button
      {
        Text = Localization.LocalizeString("Presets", 5484),
        ToolTip = Localization.LocalizeString("Save and load gradient presets", 5485)
      };
      // The presets popup is toggled from the button and applies a chosen preset by writing its
      // stops into the gradient control.
      btn_presets.Click += (a, b) => GradientPresetPopup.Toggle(m_gh_gradient, btn_presets, stops => m_gh_gradient.SetColorStops(stops));
      

      var gradientPresetLayout = new TableLayout { Spacing = new Size(2, 2) };
      // The scaling empty label in the middle cell pushes the reverse and reset buttons to the
      // right edge.
      gradientPresetLayout.Rows.Add(new TableRow(new TableCell(btn_presets, false), new TableCell(new Label(), true), new TableCell(btn_reverse, false), new TableCell(btn_reset_bounds, false)));

      var btn_edit = new Button { Text = Localization.LocalizeString("Edit", 423) }
        .BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);
      // Stop editing goes through PushPickButton, like the other pick actions.
      btn_edit.Click += (a, b) => EtoExtensions.PushPickButton(this, (_, _) => ViewModel.EditColorStops());

      m_gh_gradient = new Gradient { Height = 45 };
      m_gh_gradient.ToolTip = Localization.LocalizeString("Right Click to Add\nShift + Left Click Edit", 425);
      // The control starts with the view model's stops. Later changes are kept in step by the
      // handlers subscribed here and by ViewModel_GradientChanged.
      m_gh_gradient.SetColorStops(ViewModel.GetColorStops());
      m_gh_gradient.BindDataContext(c => c.Enabled, (HatchCommandDialogViewModel m) => m.EnableGradient);
      m_gh_gradient.GradientChanged += Gh_gradient_GradientChanged;
      m_gh_gradient.MouseEnter += M_gh_gradient_MouseEnter;
      m_gh_gradient.MouseLeave += M_gh_gradient_MouseLeave;

      var gradientStopLocLabel = new LabelSeparator
      {
        Text = Localization.LocalizeString("Gradient Stop Locations", this, 623)
      };

      var gradientLocationRepeatLayout = new TableLayout { Spacing = new Size(8, 8) };
      gradientLocationRepeatLayout.Rows.Add(new TableRow(
        new TableCell(repeatLabel, false),
        new TableCell(num_repeat, false)));

      // The whole gradient block is shown only while EnableGradient is true.
      var gradientLayout = new TableLayout { Spacing = new Size(8, 8), Padding = new Padding(0, 6, 0, 0) }
        .BindDataContext(c => c.Visible, (HatchCommandDialogViewModel m) => m.EnableGradient);
      gradientLayout.Rows.Add(new TableRow(new TableCell(gradientStopLocLabel, false)));
      gradientLayout.Rows.Add(new TableRow(new TableCell(m_gh_gradient, true)));
      gradientLayout.Rows.Add(new TableRow(new TableCell(gradientPresetLayout, false)));
      gradientLayout.Rows.Add(new TableRow(new TableCell(gradientLocationRepeatLayout, false)));
      gradientLayout.Rows.Add(new TableRow(new TableCell(btn_edit, false)));
      gradientLayout.Visible = false;
      #endregion

      #region Basic Panel Layout

      basicSettingsPanel.AddHeaderRow(Localization.LocalizeString("Properties", 1290));
      // The pattern drop-down takes a full-width row instead of a label and value pair.
      basicSettingsPanel.AddFullRow(patternPropertiesLayout, 1, -1);
      basicSettingsPanel.AddRow(Localization.LocalizeString("Base point", 839), baseLayout);
      basicSettingsPanel.AddCheckBoxRow(Localization.LocalizeString("Use base point every time", 417), chk_use_base);
      basicSettingsPanel.AddCheckBoxRow(Localization.LocalizeString("Select boundary region", 1581), chk_boundary_copies);
      basicSettingsPanel.AddRow(Localization.LocalizeString("Rotation", 335), rotationLayout);
      basicSettingsPanel.AddRow(Localization.LocalizeString("Scale", 336), scaleLayout);
      basicSettingsPanel.AddRow(Localization.LocalizeString("Pattern print width", 1748), Centered(sectionPrintWidth));

      basicSettingsPanel.AddHeaderRow(Localization.LocalizeString("Boundary", 1752));
      basicSettingsPanel.AddCheckBoxRow(Localization.LocalizeString("Show boundary", 2512), chk_show_boundary);
      basicSettingsPanel.AddRow(Localization.LocalizeString("Linetype", 2125), Centered(boundaryLinetype));
      basicSettingsPanel.AddRow(Localization.LocalizeString("Linetype scale", 4395), Centered(boundaryLinetypeScale));
      basicSettingsPanel.AddRow(Localization.LocalizeString("Boundary print width", 5438), Centered(sectionBoundaryPrintWidth));

      basicSettingsPanel.AddHeaderRow(Localization.LocalizeString("Colors", 1751));
      basicSettingsPanel.AddRow(Localization.LocalizeString("Pattern color", 5638), patternDisplayAndPrintColors);
      basicSettingsPanel.AddRow(Localization.LocalizeString("Background color", 5639), backFillDisplayAndPrintColors);
      basicSettingsPanel.AddRow(Localization.LocalizeString("Boundary color", 5640), boundaryDisplayAndPrintColors);

      basicSettingsPanel.AddHeaderRow(Localization.LocalizeString("Fill", 1753));
      basicSettingsPanel.AddRow(Localization.LocalizeString("Fill style", 5641), Centered(gradientStyleDropDown));
      // The gradient block takes a full row, so rows appear or disappear with EnableGradient and
      // LayoutChanged follows.
      basicSettingsPanel.AddFullRow(gradientLayout, 1, 0);

      var layout = new TableLayout { Spacing = new Size(10, 10) };
      layout.Rows.Add(new TableRow(new TableCell(basicSettingsPanel, false)));

      #endregion

      m_btn_match.Click += (a, b) => EtoExtensions.PushPickButton(this, (_, _) => Match());
      // The view model can ask for a resize directly, for example when its state changes what is
      // shown.
      ViewModel.OnRequestResize += (a, b) => UpdateSizeOfDialog();
      // Layout changes are handled with AsyncInvoke so that the size is measured after the current
      // layout pass has finished.
      basicSettingsPanel.LayoutChanged += (a, b) => Application.Instance.AsyncInvoke(UpdateSizeOfDialog);
      Content = layout;
      // This layout pass happens before the first measurement, so GetPreferredSize sees the real
      // content.
      Content.UpdateLayout();

      // Subscribed last, once m_gh_gradient exists, because the handler writes into it.
      ViewModel.GradientChanged += ViewModel_GradientChanged;
    }
    /// <summary>
    /// Color stop markers are shown only while the pointer is over the gradient control; MouseEnter
    /// below turns them on.
    /// </summary>
    void M_gh_gradient_MouseLeave(object sender, MouseEventArgs e)
    {
      if (ViewModel == null) return;
      ViewModel.ShowColorStops = false;
    }

    void M_gh_gradient_MouseEnter(object sender, MouseEventArgs e)
    {
      if (ViewModel == null) return;
      ViewModel.ShowColorStops = true;
    }

    /// <summary>
    /// Pushes the view model's stops into the control, for example after reversing the gradient,
    /// resetting it or editing its stops.
    /// </summary>
    void ViewModel_GradientChanged(object sender, EventArgs e)
    {
      m_gh_gradient.SetColorStops(ViewModel.GetColorStops());
    }

    /// <summary>
    /// Adding is true only while the control's stops are passed to SetColorStops, and is cleared
    /// right after the call.
    /// </summary>
    void Gh_gradient_GradientChanged(object sender, EventArgs e)
    {
      ViewModel.Adding = true;
      ViewModel.SetColorStops(m_gh_gradient.GetColorStops());
      ViewModel.Adding = false;
    }
    /// <summary>
    /// Closes the dialog with Result.Success when the user toggles "Select boundary region". It
    /// returns early if the sender is not a CheckBox, if the view model flags the change as its own
    /// through SystemSet, or if construction is still in progress.
    /// </summary>
    void Chk_boundary_CheckedChanged(object sender, EventArgs e)
    {
      if ((sender as CheckBox) == null)
        return;
      if (ViewModel.SystemSet)
        return;
      if (m_system_set)
        return;
      Close(Result.Success);
    }
    /// <summary>
    /// Runs inside PushPickButton from the Match button; the view model does the matching and
    /// reports any change of hatch back through its events.
    /// </summary>
    void Match()
    {
      ViewModel?.Match();
    }
    /// <summary>
    /// Called from the base point pick button inside PushPickButton. The result appears through the
    /// BaseLocation binding.
    /// </summary>
    void SetBase()
    {
      ViewModel?.SetBase();
    }
  }
}
