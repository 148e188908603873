/*
 * Builds an object-properties page for hatches and also lets the same settings be edited from the
 * command line. CreateUi binds controls to a view model for pattern, base point, rotation, scale,
 * print widths, boundary linetype, three colour pickers and gradient fill. RunScript edits that
 * same view model through repeated GetOption prompts. Gradient stops travel both ways between the
 * Gradient control and the view model, and three flags stop each side from echoing the other's
 * update back. NewHost registers the page, and ShouldIncludePage offers it only when the selection
 * contains a hatch.
 */
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using System.Collections.Generic;
using Rhino.DocObjects;
using System.Linq;
using Rhino.UI.DialogPanels;
using Rhino.Resources;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Input;
using Rhino.Input.Custom;

namespace Rhino.UI.ObjectProperties
{
  internal class HatchObjectPropertiesPanel : Panel, IObjectPropertiesPage
  {
    /// <summary>
    /// The view model is whatever DataContext holds, cast with as. It is null when DataContext is
    /// unset or of another type, which is why several handlers check it first.
    /// </summary>
    HatchObjectPropertiesViewModel ViewModel => DataContext as HatchObjectPropertiesViewModel;
    /// <summary>
    /// Gradient strip created in CreateUi. The mouse handlers and both gradient-changed handlers
    /// read its stops or replace them.
    /// </summary>
    Gradient m_gh_gradient;
    /// <summary>
    /// True from MouseDown to MouseUp on the gradient strip. While it is set, the panel's own edits
    /// reach the view model but are not written to the document hatch, so a drag is committed once,
    /// on release.
    /// </summary>
    bool m_mouse_down;
    /// <summary>
    /// Set just before view-model stops are pushed into the gradient control. The control's next
    /// GradientChanged is then skipped once instead of being written straight back, and that
    /// handler clears the flag.
    /// </summary>
    bool m_settings_colors;
    /// <summary>
    /// True only around the SetColorStops call made while a command runs. Any GradientChanged
    /// raised during that call returns early, so command-driven stops are not reported back to the
    /// command as panel edits.
    /// </summary>
    bool m_syncing_from_command;

    /// <summary>
    /// Pattern name shown as the current value of the Pattern command-line option. RunScript fills
    /// it from the document and updates it after Pattern or Match.
    /// </summary>
    private string m_hatch_pattern = string.Empty;

    /// <summary>
    /// Private, so pages are created only through the factory lambda in NewHost. With no selected
    /// object or no document, a fresh view model is built for this host. Otherwise it is requested
    /// from the document's runtime data under the view model's type, with a factory that builds one
    /// for this host. DataContext must be assigned before CreateUi, because the bindings and the
    /// handlers wired there read ViewModel.
    /// </summary>
    private HatchObjectPropertiesPanel(ObjectPropertiesPageHost host)
    {
      var doc = host.SelectedObjects.FirstOrDefault()?.Document;
      DataContext = doc == null ? new HatchObjectPropertiesViewModel(host) : doc?.RuntimeData.GetValue(typeof(HatchObjectPropertiesViewModel), rhinoDoc => new HatchObjectPropertiesViewModel(host)) as HatchObjectPropertiesViewModel;
      CreateUi();
    }

    /// <summary>
    /// Any exception while building is written to the debug output and reported, then swallowed.
    /// The host keeps running, but the panel may be left without content.
    /// </summary>
    void CreateUi()
    {
      try
      {
        Padding = new Padding(0);
        var rh_spacing = new Size(4, 4);
        var dd_hatch_pattern = new HatchDropDownControl(ViewModel?.Document, false);
        dd_hatch_pattern.SetSelected(ViewModel?.SelectedHatchItem);
        // Hovering a pattern in the popup sends it to the view model's preview update. Cancelling
        // the popup sends the drop-down's still-selected pattern instead, so the last hovered
        // pattern does not stay previewed.
        dd_hatch_pattern.OnHatchPatternHovered += (sender, pattern) =>
        {
          ViewModel.UpdateDocumentHatchPatternPreview(pattern);
        };
        dd_hatch_pattern.OnPopupCancelled += (sender, args) =>
        {
          ViewModel.UpdateDocumentHatchPatternPreview(dd_hatch_pattern.SelectedHatchItem.HatchPattern);
        };
        // Copies the drop-down's choice into the view model only when it is non-null and differs
        // from the current one. Then it makes sure that item has a row.
        dd_hatch_pattern.OnSelectedHatchItemChanged += (_, __) =>
        {
          var hatch_item = dd_hatch_pattern.SelectedHatchItem;
          if (hatch_item != null)
          {
            if (ViewModel.SelectedHatchItem != hatch_item)
            {
              ViewModel.SelectedHatchItem = hatch_item;
            }
          }

          // IndexOf returns -1 for an item not in the collection, and ElementAtOrDefault(-1)
          // returns null, so such an item is appended and selected as the last row. For example,
          // with 5 rows and a new pattern, the item is added at index 5 and SelectedRow becomes 5.
          var idx = ViewModel.HatchCollection.IndexOf(ViewModel.SelectedHatchItem);

          if (ViewModel.HatchCollection.ElementAtOrDefault(idx) != null)
          {
            ViewModel.SelectedRow = idx;
          }
          else
          {
            ViewModel.HatchCollection.Add(hatch_item);
            ViewModel.SelectedRow = ViewModel.HatchCollection.Count - 1;
          }
        };
        if(ViewModel != null)
        {
          // Reverse direction: when the view model's selected item changes, the drop-down is moved
          // to match it.
          ViewModel.SelectedHatchItemChanged += (_, _) =>
          {
            dd_hatch_pattern.SetSelected(ViewModel.SelectedHatchItem);
          };
        }
        
        var tbl_pattern = new TableLayout { Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel), Padding = new Padding(0, 6, 0, 6) };
        tbl_pattern.Rows.Add(new TableRow(new TableCell(dd_hatch_pattern)));

        var tabl = new TableLayout { Spacing = rh_spacing };
        tabl.Rows.Add(new TableRow(new TableCell(tbl_pattern, true)));

        // Local helper that puts the control between two rows that take up the spare height, so
        // the control sits vertically centred in a taller property row.
        Control Centered(Control control)
        {
          var centered = new TableLayout();
          centered.Rows.Add(new TableRow {ScaleHeight = true});
          centered.Rows.Add(new TableRow(new TableCell(control, true)));
          centered.Rows.Add(new TableRow {ScaleHeight = true});
          return centered;
        }

        // The base point is shown read-only as label text. The pick button beside it runs the view
        // model's SetBaseCommand and is enabled through EnableButtons.
        var base_txtbox = new Label { VerticalAlignment = VerticalAlignment.Center }
          .BindDataContext(c => c.Text, (HatchObjectPropertiesViewModel m) => m.BaseLocation);

        var gadget = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_pickSvg, new Size(20, 20));
        var gadget_bttn = new Button { ToolTip = Localization.LocalizeString("Set Base", 340), Command = ViewModel.SetBaseCommand, Width = 22,  Image = gadget };
        // The theme callback loads the icon again, so the button image follows theme changes. The
        // other icon buttons below use the same pattern.
        this.ApplyTheme(gadget_bttn, c =>
        {
          c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_pickSvg, new Size(20, 20));
        });
        gadget_bttn.BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.EnableButtons);

        var tblbase = new TableLayout { Spacing = rh_spacing };
        tblbase.Rows.Add(new TableRow(new TableCell(base_txtbox, true), new TableCell(gadget_bttn)));

        // The rotation value is committed only when editing finishes. It shows the localized
        // "(varies)" text when RotationVaries is true and hides that text once a new value is
        // entered. Its enabled state is shared with the scale box and the set-rotation button.
        var numupdown_rotation = new NumericUpDownWithUnitParsing(true)
        {
          ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging,
          HideAlternateTextWhenValueChanges = true, Increment = 1d,
          DecimalPlaces = 1, MaximumDecimalPlaces = 2,
          AlternateText = Localization.LocalizeString("(varies)", 337)
        }.BindDataContext(c => c.Value, (HatchObjectPropertiesViewModel m) => m.HatchRotation)
         .BindDataContext(c => c.IsAlternateTextVisible, (HatchObjectPropertiesViewModel m) => m.RotationVaries)
         .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.HatchRotationAndScaleEnabled);

        var gadget_rr = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_RotateSmallSimpleSvg, new Size(20, 20));
        var set_rotation = new Button { ToolTip = Localization.LocalizeString("Set Rotation", 838), Image = gadget_rr, Width = 22};
        this.ApplyTheme(set_rotation, c =>
        {
          c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_RotateSmallSimpleSvg, new Size(20, 20));
        });
        // Runs through a view-model method rather than a bound command. The null-conditional call
        // makes the click do nothing when there is no view model.
        set_rotation.Click += (_, _) =>
        {
          ViewModel?.SetHatchRotationButton();
        };
        set_rotation.BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.HatchRotationAndScaleEnabled);


        var tbl_rotation = new TableLayout { Spacing = rh_spacing };
        tbl_rotation.Rows.Add(new TableRow(new TableCell(Centered(numupdown_rotation), true), new TableCell(set_rotation)));

        // Same behaviour as the rotation box, but the minimum is 0 and up to 10 decimal places are
        // kept.
        var numupdown_scale = new NumericUpDownWithUnitParsing(true)
        {
          ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging, HideAlternateTextWhenValueChanges = true,
          MinValue = 0.0d, Increment = 1d, DecimalPlaces = 1,
          MaximumDecimalPlaces = 10, AlternateText = Localization.LocalizeString("(varies)", 338)
        }.BindDataContext(c => c.Value, (HatchObjectPropertiesViewModel m) => m.HatchScale)
         .BindDataContext(c => c.IsAlternateTextVisible, (HatchObjectPropertiesViewModel m) => m.ScaleVaries)
         .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.HatchRotationAndScaleEnabled);

        var tbl_scale = new TableLayout { Spacing = rh_spacing };
        // Fills the 22-pixel column that holds the set-rotation button in the row above, so the
        // rotation and scale boxes line up at the same width.
        var empty_panel = new Panel { MinimumSize = new Size(22, 8)};
        tbl_scale.Rows.Add(new TableRow(new TableCell(Centered(numupdown_scale), true), new TableCell(empty_panel)));

        // Pattern print width: the inherited-source entry is hidden, and the varies state, value,
        // by-layer text and by-parent text all come from the view model.
        var print_width_1 = new SectionStylePrintWidthComboBox
        {
          HideInheritedSource = true
        }
          .BindDataContext(c => c.PlotWeightVaries, (HatchObjectPropertiesViewModel m) => m.PatternPrintWidthVaries)
          .BindDataContext(c => c.PlotWeight, (HatchObjectPropertiesViewModel m) => m.PatternPrintWidthValue)
          .BindDataContext(c => c.ByLayerText, (HatchObjectPropertiesViewModel m) => m.PatternPrintWidthByLayerText)
          .BindDataContext(c => c.ByParentText, (HatchObjectPropertiesViewModel m) => m.PatternPrintWidthByParentText);

        var boundary_checkbox = new CheckBox()
          .BindDataContext(c => c.Checked, (HatchObjectPropertiesViewModel m) => m.ShowBoundary);

        var boundary_dropd_1 = new DropDown()
          .BindDataContext(c => c.DataStore, (HatchObjectPropertiesViewModel m) => m.BoundaryLinetypeItems)
          .BindDataContext(c => c.SelectedIndex, (HatchObjectPropertiesViewModel m) => m.BoundaryLinetypeIndex)
          .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.ShowBoundaryEnabled);
        // When the boundary linetype drop-down closes, the view model's custom linetype dialog
        // handler is queued with AsyncInvoke. It therefore runs after the close event has
        // finished, not inside it.
        boundary_dropd_1.DropDownClosed += (_, _) =>
        {
          Application.Instance.AsyncInvoke(() =>
          {
            ViewModel?.ShowCustomBoundaryLinetypeDialog(this);
          });
        };

        // Minimum 0, three decimals, step 0.1. No ValueUpdateMode is set here, unlike rotation and
        // scale, so this box uses the control's default update mode. It is enabled together with
        // the boundary linetype.
        var ltscale = new NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0.0d,
          DecimalPlaces = 3,
          Increment = 0.1,
          AlternateText = Localization.LocalizeString("(varies)", 337)
        }.BindDataContext(c => c.Value, (HatchObjectPropertiesViewModel m) => m.BoundaryLinetypeScale)
         .BindDataContext(c => c.IsAlternateTextVisible, (HatchObjectPropertiesViewModel m) => m.BoundaryLinetypeScaleVaries)
         .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.ShowBoundaryEnabled);

        // Boundary print width binds more state than the pattern one: plot width text,
        // set-by-linetype text, inherited text and custom-linetype text.
        var print_width_2 = new SectionStylePrintWidthComboBox()
          .BindDataContext(c => c.PlotWeightVaries, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthVaries)
          .BindDataContext(c => c.PlotWeight, (HatchObjectPropertiesViewModel m) => m.BoundaryPlotWeightMillimeters)
          .BindDataContext(c => c.PlotWidthText, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthText)
          .BindDataContext(c => c.SetByLinetypeText, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthSetByLinetypeText)
          .BindDataContext(c => c.InheritedSourceText, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthInheritedText)
          .BindDataContext(c => c.HideInheritedSource, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthHideInheritedSource)
          .BindDataContext(c => c.ShowSetByCustomLinetype, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthShowSetByCustomLinetype)
          .BindDataContext(c => c.SetByCustomLinetypeText, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthSetByCustomLinetypeText)
          .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintWidthEnabled);
        // In addition to the binding, a width the user picks is forwarded to
        // OnUserPickedPrintWidth.
        print_width_2.UserPickedPrintWidth += (_, mm) => ViewModel?.OnUserPickedPrintWidth(mm);

        // Pattern colour picker: by-layer and by-parent sources are offered, with column headers.
        // Display and print each bind their own source mode, colour and varies flag.
        var x1 = new DisplayAndPrintColorPicker
        {
          ShowByLayer = true,
          ShowByParent = true,
          ShowColumnHeaders = true,
          ShowSideIcons = false,
          ShowLinkButton = true
        }
         .BindDataContext(c => c.DisplaySourceMode, (HatchObjectPropertiesViewModel m) => m.PatternDisplaySourceMode)
         .BindDataContext(c => c.DisplayColor, (HatchObjectPropertiesViewModel m) => m.PatternDisplayColor)
         .BindDataContext(c => c.PrintSourceMode, (HatchObjectPropertiesViewModel m) => m.PatternPrintSourceMode)
         .BindDataContext(c => c.PrintColor, (HatchObjectPropertiesViewModel m) => m.PatternPrintColor)
         .BindDataContext(c => c.DisplayVaries, (HatchObjectPropertiesViewModel m) => m.PatternDisplayVaries)
         .BindDataContext(c => c.PrintVaries, (HatchObjectPropertiesViewModel m) => m.PatternPrintVaries);

        // Background colour picker, which offers a None source.
        var x2 = new DisplayAndPrintColorPicker
        {
          ShowNone = true,
          ShowSideIcons = false,
          ShowLinkButton = true
        }
         .BindDataContext(c => c.DisplaySourceMode, (HatchObjectPropertiesViewModel m) => m.BackFillDisplaySourceMode)
         .BindDataContext(c => c.DisplayColor, (HatchObjectPropertiesViewModel m) => m.BackFillDisplayColor)
         .BindDataContext(c => c.PrintSourceMode, (HatchObjectPropertiesViewModel m) => m.BackFillPrintSourceMode)
         .BindDataContext(c => c.PrintColor, (HatchObjectPropertiesViewModel m) => m.BackFillPrintColor)
         .BindDataContext(c => c.DisplayVaries, (HatchObjectPropertiesViewModel m) => m.BackFillDisplayVaries)
         .BindDataContext(c => c.PrintVaries, (HatchObjectPropertiesViewModel m) => m.BackFillPrintVaries);

        // Boundary colour picker: layer, object and parent sources, with by-object taken from the
        // hatch pattern, and None hidden. It is disabled together with the other boundary controls
        // through ShowBoundaryEnabled.
        var x3 = new DisplayAndPrintColorPicker
        {
          ShowByLayer = true,
          ShowByObject = true,
          ShowByParent = true,
          UseHatchPatternForByObject = true,
          ShowNone = false,
          ShowSideIcons = false,
          ShowLinkButton = true
        }
         .BindDataContext(c => c.DisplaySourceMode, (HatchObjectPropertiesViewModel m) => m.BoundaryDisplaySourceMode)
         .BindDataContext(c => c.DisplayColor, (HatchObjectPropertiesViewModel m) => m.BoundaryDisplayColor)
         .BindDataContext(c => c.PrintSourceMode, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintSourceMode)
         .BindDataContext(c => c.PrintColor, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintColor)
         .BindDataContext(c => c.DisplayVaries, (HatchObjectPropertiesViewModel m) => m.BoundaryDisplayVaries)
         .BindDataContext(c => c.PrintVaries, (HatchObjectPropertiesViewModel m) => m.BoundaryPrintVaries)
         .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.ShowBoundaryEnabled);

        // The fill-style drop-down is visible only while StopsEnabled is false. The gradient
        // controls below are enabled only while it is true.
        var fill_dropdown = new DropDown()
          .BindDataContext(c => c.DataStore, (HatchObjectPropertiesViewModel m) => m.GradientFillItems)
          .BindDataContext(c => c.SelectedIndex, (HatchObjectPropertiesViewModel m) => m.GradientFillSelectedIndex)
          .BindDataContext(c => c.Visible, (HatchObjectPropertiesViewModel m) => !m.StopsEnabled);

        var varies_text = Localization.LocalizeString("(varies)", 470);
        var repeat_label = new Label { Text = Localization.LocalizeString("Repeat", 746), VerticalAlignment = VerticalAlignment.Center }.BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.StopsEnabled);
        // Repeat has a minimum of 1 and no upper limit, and it commits only when editing finishes.
        var repeat_val = new NumericUpDownWithUnitParsing(true)
        {
          AlternateText = varies_text,
          ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging,
          MinValue = 1.0d, MaxValue = double.MaxValue, DecimalPlaces = 2, MaximumDecimalPlaces = 4
        }.BindDataContext(c => c.Value, (HatchObjectPropertiesViewModel m) => m.Repeat)
         .BindDataContext(c => c.IsAlternateTextVisible, (HatchObjectPropertiesViewModel m) => m.RepeatVaries)
         .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.StopsEnabled);
        var edit_bttn = new Button { Text = Localization.LocalizeString("Edit", 477), Command = ViewModel.SetEditStopCommand}.BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.StopsEnabled);
        // The stops are loaded from the view model once here. After that they are kept in step by
        // ViewModel_GradientChanged and the control's own handlers.
        m_gh_gradient = new Gradient { Height = 45 };
        m_gh_gradient.ToolTip = Localization.LocalizeString("Right Click to Add\nShift + Left Click Edit", 478);
        m_gh_gradient.SetColorStops(ViewModel.GetColorStops());

        m_gh_gradient.GradientChanged += M_gh_gradient_GradientChanged;
        m_gh_gradient.MouseUp += M_gh_gradient_MouseUp;
        m_gh_gradient.MouseDown += M_gh_gradient_MouseDown;
        m_gh_gradient.MouseEnter += M_gh_gradient_MouseEnter;
        m_gh_gradient.MouseLeave += M_gh_gradient_MouseLeave;
        m_gh_gradient.BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.StopsEnabled);

        var associated_string_for_stop = new LabelSeparator()
          .BindDataContext(c => c.Text, (HatchObjectPropertiesViewModel m) => m.GradientStopStringForVariesLabel);

        // The "..." button asks the view model to set the repeat from a distance.
        var repeat_distcalc = new Button { Text = "...", Width = 16, ToolTip = Localization.LocalizeString("Set repeat by distance", 2115) }
          .BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.StopsEnabled);
        repeat_distcalc.Click += (_, _) => { ViewModel.SetDistanceRepeat();  };

        var tblextr2 = new TableLayout { Spacing = new Size(8, 8) };
        tblextr2.Rows.Add(new TableRow(new TableCell(repeat_label, false), new TableCell(repeat_val, true), new TableCell(repeat_distcalc)));

        var gadget_gr1 = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_HatchReverseGradientColorsSvg, new Size(20, 20));
        var revery_bttn = new ImageButton { ToolTip = Localization.LocalizeString("Reverse Gradient Colors", 2116), Image = gadget_gr1 };
        this.ApplyTheme(revery_bttn, c =>
        {
          c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_HatchReverseGradientColorsSvg, new Size(20, 20));
        });
        revery_bttn.Click += (_, _) => { ViewModel.ReverseGradient(); };

        var gadget_gr2 = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_HatchGradientResetBoundarySvg, new Size(20, 20));
        var resetbdry_bttn = new ImageButton { Image = gadget_gr2, ToolTip = Localization.LocalizeString("Reset Gradient Boundary", 2117) };
        this.ApplyTheme(resetbdry_bttn, c =>
        {
          c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_HatchGradientResetBoundarySvg, new Size(20, 20));
        });
        resetbdry_bttn.Click += (_, _) => { ViewModel.ResetGradientBoundary();};

        var btn_presets = new Button { Text = Localization.LocalizeString("Presets", 5486), ToolTip = Localization.LocalizeString("Save and load gradient presets", 5487) };
        // Toggles the presets popup anchored to the gradient strip. While a command is running, a
        // chosen preset is only placed on the strip. Otherwise it goes to the view model's
        // ApplyGradientPreset.
        btn_presets.Click += (_, _) =>
        {
          GradientPresetPopup.Toggle(m_gh_gradient, btn_presets, stops =>
          {
            if (ViewModel.CommandIsRunning)
            {
              m_gh_gradient.SetColorStops(stops);
            }
            else
            {
              ViewModel.ApplyGradientPreset(stops);
            }
          });
        };

        var tbl_secs = new TableLayout { Spacing = new Size(2, 2) };
        tbl_secs.Rows.Add(new TableRow(new TableCell(btn_presets, false), new TableCell(new Label(), true), new TableCell(revery_bttn), new TableCell(resetbdry_bttn)));

        var tbl_match = new TableLayout { Spacing = new Size(4, 4) };
        tbl_match.Rows.Add(new TableRow(new TableCell(edit_bttn, true)));

        // Holds the stop label, gradient strip, preset and reverse/reset buttons, repeat row and
        // Edit button. All of them are hidden together through ShowGradientControls.
        var tbl_gradi = new TableLayout {Spacing = new Size(4, 4), Padding = new Padding(0, 6, 0, 0)};
        tbl_gradi.Rows.Add(associated_string_for_stop);
        tbl_gradi.Rows.Add(new TableRow(new TableCell(m_gh_gradient, true)));
        tbl_gradi.Rows.Add(tbl_secs);
        tbl_gradi.Rows.Add(tblextr2);
        tbl_gradi.Rows.Add(tbl_match);
        tbl_gradi.BindDataContext(c => c.Visible, (HatchObjectPropertiesViewModel m) => m.ShowGradientControls);

        // Subscribed after m_gh_gradient exists, because the handler writes stops into it.
        ViewModel.GradientChanged += ViewModel_GradientChanged;

        // Sections are added in display order: hatch properties, boundary, colours and fill, with
        // the Match button in the footer.
        var ui_props = new PropertyPanelControl(true) { ShowGridLines = false, AllowHorizontalScroll = false};
        ui_props.AddHeaderRow(Localization.LocalizeString("Hatch Properties", 2100));
        ui_props.AddFullRow(tabl);
        ui_props.AddRow(Localization.LocalizeString("Base point", 473), tblbase); 
        ui_props.AddRow(Localization.LocalizeString("Rotation", 335), tbl_rotation);
        ui_props.AddRow(Localization.LocalizeString("Scale", 336), tbl_scale);
        ui_props.AddRow(Localization.LocalizeString("Pattern print width", 1748), Centered(print_width_1));

        ui_props.AddHeaderRow(Localization.LocalizeString("Boundary", 1752));
        ui_props.AddCheckBoxRow(Localization.LocalizeString("Show boundary", 2512), boundary_checkbox);
        ui_props.AddRow(Localization.LocalizeString("Linetype", 2125), Centered(boundary_dropd_1));
        ui_props.AddRow(Localization.LocalizeString("Linetype scale", 4395), Centered(ltscale));
        ui_props.AddRow(Localization.LocalizeString("Boundary print width", 5438), Centered(print_width_2));

        ui_props.AddHeaderRow(Localization.LocalizeString("Colors", 2112));
        ui_props.AddRow(Localization.LocalizeString("Pattern color", 5638), x1);
        ui_props.AddRow(Localization.LocalizeString("Background color", 5639), x2);
        ui_props.AddRow(Localization.LocalizeString("Boundary color", 5640), x3);

        ui_props.AddHeaderRow(Localization.LocalizeString("Fill", 1753));
        ui_props.AddRow(Localization.LocalizeString("Fill style", 5641), Centered(fill_dropdown));
        ui_props.AddFullRow(tbl_gradi);

        // Runs the view model's MatchCommand, enabled through EnableButtons like the base-point
        // pick button.
        var bttn_match = new Button { Text = Localization.LocalizeString("Match", 339), Command = ViewModel.MatchCommand}.BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.EnableButtons);
        ui_props.AddFooterRow(bttn_match);

        var layout = new RhinoPropertiesPageTableLayout();
        layout.Spacing = new Size(0,0);
        layout.Rows.Add(new TableRow(new TableCell(ui_props)) { ScaleHeight = true});
        Content = layout;

        // Enables or disables the whole panel from EnablePanel.
        this.BindDataContext(c => c.Enabled, (HatchObjectPropertiesViewModel m) => m.EnablePanel);

      }
      catch (System.Exception ex)
      {
        Rhino.Runtime.HostUtils.DebugString("Exception caught during CreateUI in HatchObjectPropertiesPanel");
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// The stop handles are shown only while the pointer is over the gradient strip. Entering sets
    /// ShowGradientStops, leaving clears it.
    /// </summary>
    private void M_gh_gradient_MouseLeave(object sender, MouseEventArgs e)
    {
      if (ViewModel == null)
      {
        return;
      }
      ViewModel.ShowGradientStops = false;
    }

    private void M_gh_gradient_MouseEnter(object sender, MouseEventArgs e)
    {
      if (ViewModel == null)
      {
        return;
      }
      ViewModel.ShowGradientStops = true;
    }
    
    private void M_gh_gradient_MouseDown(object sender, MouseEventArgs e)
    {
      m_mouse_down = true;
    }

    /// <summary>
    /// The drag flag is cleared first, ending the drag. While a command runs, the final stops are
    /// raised with the drag flag false. Otherwise the document hatch is updated unless Adding is
    /// set.
    /// </summary>
    private void M_gh_gradient_MouseUp(object sender, MouseEventArgs e)
    {
      m_mouse_down = false;

      if (ViewModel.CommandIsRunning)
      {
        ViewModel.RaisePanelStopsChanged(m_gh_gradient.GetColorStops(), false);
      }
      else if (!ViewModel.Adding)
      {
        ViewModel.UpdateDocumentHatchGradientHatchStops();
      }
    }

    /// <summary>
    /// View model to control. Nothing is done while Adding is set, because that means this panel is
    /// itself pushing stops into the view model. While a command runs, m_syncing_from_command
    /// brackets the update. Otherwise m_settings_colors stays set until the control's handler
    /// consumes it.
    /// </summary>
    private void ViewModel_GradientChanged(object sender, System.EventArgs e)
    {
      if (ViewModel.Adding)
      {
        return;
      }
      if (ViewModel.CommandIsRunning)
      {
        m_syncing_from_command = true;
        m_gh_gradient.SetColorStops(ViewModel.GetColorStops());
        m_syncing_from_command = false;
      }
      else
      {
        m_settings_colors = true;
        m_gh_gradient.SetColorStops(ViewModel.GetColorStops());
      }
    }

    /// <summary>
    /// Control to view model. First, changes made while syncing from a command are ignored. While a
    /// command runs, stops go to RaisePanelStopsChanged along with whether the mouse is still down.
    /// Otherwise, a change caused by ViewModel_GradientChanged is skipped once, and only a genuine
    /// user edit is applied.
    /// </summary>
    private void M_gh_gradient_GradientChanged(object sender, System.EventArgs e)
    {
      if (m_syncing_from_command)
      {
        return;
      }
      if (ViewModel.CommandIsRunning)
      {
        ViewModel.RaisePanelStopsChanged(m_gh_gradient.GetColorStops(), m_mouse_down);
      }
      else
      {
        if (m_settings_colors)
        {
          m_settings_colors = false;
          return;
        }

        // Adding makes ViewModel_GradientChanged ignore any change that SetColorStops raises. The
        // document hatch is written only when no drag is in progress, and MouseUp writes it at the
        // end of a drag.
        ViewModel.Adding = true;
        ViewModel.SetColorStops(m_gh_gradient.GetColorStops());
        if (!m_mouse_down)
        {
          ViewModel.UpdateDocumentHatchGradientHatchStops();
        }
        ViewModel.Adding = false;
      }
    }

    /// <summary>
    /// Builds the host with a localized title, an English name, the hatch icon, the geometry page
    /// type, the inclusion check and a factory that creates this panel. The host's own scrollbar is
    /// turned off.
    /// </summary>
    public static ObjectPropertiesPageHost NewHost()
    {
      var host = new ObjectPropertiesPageHost(Localization.LocalizeString("Hatch Properties", 343),
                                              "Hatch Properties",
                                              ResourceIds.Svg_HatchSvg,
                                              PropertyPageType.Geometry,
                                              547,
                                              ShouldIncludePage,
                                              host => new HatchObjectPropertiesPanel(host))
      {
        UseHostScrollbar = false
      };
      return host;
    }

    /// <summary>
    /// Command-line form of the page. It returns Success when there is no view model, and Cancel
    /// when there is no hatch collection or no pattern index. The prompt loop ends on any result
    /// other than an option and then returns Success. Cancelling the pattern-name prompt returns
    /// Cancel at once.
    /// </summary>
    public Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      if (ViewModel == null)
      {
        return Result.Success;
      }
      ViewModel.UpdateSelections(e);

      if (ViewModel.HatchCollection == null)
      {
        return Result.Cancel;
      }

      var hatch_objects = ViewModel.SelectedObjects;
      // Reads the pattern index of the first selected hatch. The index is null only when
      // SelectedObjects itself is null.
      var first_hatch_index = hatch_objects?.First().HatchGeometry.PatternIndex;
      if (!first_hatch_index.HasValue)
      {
        return Result.Cancel;
      }

      // Looks up the document pattern with that index. m_hatch_pattern stays null when no pattern
      // has the index.
      m_hatch_pattern = e.Document.HatchPatterns.FirstOrDefault(c => c.Index == first_hatch_index.GetValueOrDefault() && first_hatch_index.HasValue)?.Name;

      var hatchOnOption = Localization.LocalizeString("On", 3255);
      var hatchOffOption = Localization.LocalizeString("Off", 3256);
      // Rotation starts at 0 and scale at 1 whatever the selection holds, with no limits. These
      // options are loaded from the view model only after Match.
      var rotation_option  = new OptionDouble(0, double.MinValue, double.MaxValue);
      var scale_option = new OptionDouble(1, double.MinValue, double.MaxValue);
      // The false state is labelled "Off" and the true state "On", starting at Off.
      var boundary_option = new OptionToggle(false, hatchOffOption, hatchOnOption);
      // A list position is assigned directly as GradientFillSelectedIndex. For example, picking
      // RadialReflected sets index 3, so the list order must match the view model's fill order.
      var gradientOptionList = new List<string> {
        Localization.LocalizeString("Solid", 3257),
        Localization.LocalizeString("LinearReflected", 3258),
        Localization.LocalizeString("LinearWrapped", 3259),
        Localization.LocalizeString("RadialReflected", 3260),
        Localization.LocalizeString("RadialWrapped", 3261)
      };

      GetOption go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose option", 771));
      go.AcceptNothing(false);
      while (true)
      {
        // Options are cleared and added again on every pass, so each prompt shows the current
        // pattern name and fill index and returns fresh option indices.
        go.ClearCommandOptions();

        int pattern_option_index = go.AddOption(Localization.LocalizeCommandOptionName("Pattern", 1552), m_hatch_pattern);
        int rotation_option_index = go.AddOptionDouble(Localization.LocalizeCommandOptionName("Rotation", 2228), ref rotation_option);
        int scale_option_index = go.AddOptionDouble(Localization.LocalizeCommandOptionName("Scale", 2628), ref scale_option);
        int boundary_option_index = go.AddOptionToggle(Localization.LocalizeString("Boundary", 3262), ref boundary_option);
        int fillstyle_option_index = go.AddOptionList(Localization.LocalizeString("FillStyle", 3264), gradientOptionList, ViewModel.SelectedGradientStyleIndex);
        int match_index = go.AddOption(Localization.LocalizeCommandOptionName("Match", 2629));

        go.Get();
        if (go.Result() != GetResult.Option)
        {
          break;
        }

        if (go.OptionIndex() == pattern_option_index)
        {
          GetString gs = new GetString();
          gs.SetCommandPrompt(Localization.LocalizeString("Pattern", 776));
          gs.Get();
          if (gs.Result() != GetResult.String)
          {
            return Result.Cancel;
          }
          var pattern_input_string = gs.StringResult();
          // Names are compared after ToLowerInvariant, so typing "grid" selects a pattern named
          // "Grid". An unknown name prints a message, and the loop prompts again.
          var hatch_item = ViewModel.HatchCollection.FirstOrDefault(c => c.Name.ToLowerInvariant() == pattern_input_string.ToLowerInvariant());
          if (hatch_item == null)
          {
            var hatch_pattern_str = Localization.LocalizeString("Hatch pattern", 777);
            var not_found_str = Localization.LocalizeString("not found.", 778);
            RhinoApp.WriteLine(hatch_pattern_str + " \"" + pattern_input_string + "\" " + not_found_str);
          }
          else
          {
            // Selects the pattern by row and updates the name shown by the next prompt.
            var idx = ViewModel.HatchCollection.IndexOf(hatch_item);
            ViewModel.SelectedRow = idx;
            m_hatch_pattern = hatch_item.Name;
          }
        }
        else if (go.OptionIndex() == rotation_option_index)
        {
          ViewModel.HatchRotation = rotation_option.CurrentValue;
        }
        else if (go.OptionIndex() == scale_option_index)
        {
          ViewModel.HatchScale = scale_option.CurrentValue;
        }
        else if (go.OptionIndex() == match_index)
        {
          // After Match, the selection is read again, so the pattern name and the scale and
          // rotation options show the matched values on the next prompt.
          ViewModel.Match();
          ViewModel.UpdateSelections(e);
          var p = ViewModel.HatchCollection[ViewModel.SelectedRow];
          m_hatch_pattern = p?.Name;
          scale_option.CurrentValue = ViewModel.HatchScale;
          rotation_option.CurrentValue = ViewModel.HatchRotation;
        }
        else if (go.OptionIndex() == boundary_option_index)
        {
          ViewModel.ShowBoundary = boundary_option.CurrentValue;
        }
        else if (go.OptionIndex() == fillstyle_option_index)
        {
          // A list index of -1 is ignored, so the fill style changes only when a real entry was
          // chosen.
          var index_change = go.Option().CurrentListOptionIndex;
          if (index_change != -1)
          {
            ViewModel.GradientFillSelectedIndex = index_change;
          }
        }
      }

      return Result.Success;
    }

    /// <summary>
    /// Refreshes the view model from the new selection. There is no effect when there is no view
    /// model.
    /// </summary>
    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      ViewModel?.UpdateSelections(e);
    }

    /// <summary>
    /// The page is offered when the selection contains at least one hatch.
    /// </summary>
    static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      return e.IncludesObjectsType(Rhino.DocObjects.ObjectType.Hatch);
    }
  }
}
