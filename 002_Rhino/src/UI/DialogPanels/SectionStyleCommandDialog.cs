/*
 * Edits section style settings for either a set of objects (Object or GrabSectionAttributes mode)
 * or a set of layers, using a SectionStyleViewModel as the data context for every control. Each
 * constructor first records the starting state: duplicated object attributes, or each layer's
 * section style index and custom style. It passes those same lists to the view model, then calls
 * CreateUi to build the controls, bind them and wire their events. While the dialog is open, hatch
 * hovers and cancels drive viewport previews, and every close path restores the preview states.
 * After closing, the public properties expose the view model's result, and WasSectionStyleChanged
 * compares that result with the recorded starting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.DialogPanels
{
  class SectionStyleCommandDialog : CommandDialog
  {
    /// <summary>
    /// Stays null when a constructor returns early because the document serial number does not
    /// resolve, which is why the public properties use the null-conditional operator.
    /// </summary>
    readonly SectionStyleViewModel ViewModel;
    /// <summary>
    /// Object id paired with its attributes as they were when the dialog opened; filled only in
    /// Object and GrabSectionAttributes modes and empty in Layers mode.
    /// </summary>
    public List<KeyValuePair<Guid, ObjectAttributes>> OriginalSettings;
    /// <summary>
    /// Layer index paired with that layer's section style index and custom style at open time;
    /// filled only by the layer constructor.
    /// </summary>
    public List<KeyValuePair<int, LayerSectionStyleData>> OriginalLayerSectionStyleData;

    /// <summary>
    /// Menu behind the hamburger button; its items are cleared and rebuilt in the Opening handler
    /// set up by CreateStylesContextMenu.
    /// </summary>
    ContextMenu m_cm = new ContextMenu();

    /// <summary>
    /// Object SectionStyle Dialog
    /// </summary>
    /// <param name="documentSerialNumber"></param>
    /// <param name="sectionStyle"></param>
    /// <param name="originalObjects"></param>
    /// <param name="mode"></param>
    public SectionStyleCommandDialog(uint documentSerialNumber, SectionStyle sectionStyle, List<RhinoObject> originalObjects, SectionStyleDialogMode mode)
    {
      // Set before the document check, so the help link exists even when the constructor returns
      // early with no UI.
      HelpURL = "popup_moreinformation/sectionstyle.htm";

      // An unknown serial number leaves ViewModel, both lists and the content unset, and
      // DialogMode keeps its default value.
      if (Rhino.RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber) == null)
        return;

      DialogMode = mode;

      OriginalSettings = new List<KeyValuePair<Guid, ObjectAttributes>>();
      OriginalLayerSectionStyleData = new List<KeyValuePair<int, LayerSectionStyleData>>();

      // Object attributes are captured before the view model is created, so the snapshot predates
      // any preview change the view model makes.
      if (DialogMode == SectionStyleDialogMode.Object || DialogMode == SectionStyleDialogMode.GrabSectionAttributes)
      {
        foreach (var obj in originalObjects)
          OriginalSettings.Add(new KeyValuePair<Guid, ObjectAttributes>(obj.Id, obj.Attributes.Duplicate()));
      }

      Title = Rhino.UI.Localization.LocalizeString("Section Style", 2300);
      ShowHelpButton = true;
      DefaultButton.Focus();

      // The view model receives the same list instances, so it and WasSectionStyleChanged read one
      // shared snapshot. CreateUi must run after this assignment because it reads ViewModel
      // directly.
      DataContext = ViewModel = new SectionStyleViewModel(documentSerialNumber, sectionStyle, originalObjects, OriginalSettings, OriginalLayerSectionStyleData, mode);
      // With isNoneButton false, the extra button is labelled Reset and leaves the dialog open.
      CreateUi(isNoneButton: false);
    }

    /// <summary>
    /// Layer SectionStyle Dialog
    /// </summary>
    /// <param name="documentSerialNumber"></param>
    /// <param name="sectionStyle"></param>
    /// <param name="layerIndices"></param>
    public SectionStyleCommandDialog(uint documentSerialNumber, SectionStyle sectionStyle, List<int> layerIndices)
    {
      HelpURL = "popup_moreinformation/sectionstyle.htm";

      var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      if (doc == null)
        return;

      OriginalSettings = new List<KeyValuePair<Guid, ObjectAttributes>>();
      OriginalLayerSectionStyleData = new List<KeyValuePair<int, LayerSectionStyleData>>();
      DialogMode = SectionStyleDialogMode.Layers;
      // Indices with no matching layer are skipped, so the snapshot list can be shorter than
      // layerIndices or even empty.
      foreach (var index in layerIndices)
      {
        var layer = doc.Layers.FindIndex(index);
        if (layer == null)
          continue;
        var data = new LayerSectionStyleData
          {
            SectionStyleIndex = layer.SectionStyleIndex,
            SectionStyle = layer.GetCustomSectionStyle(),
          };

        OriginalLayerSectionStyleData.Add(new KeyValuePair<int, LayerSectionStyleData>(index, data));
      }

      Title = Rhino.UI.Localization.LocalizeString("Section Style", 2300);
      ShowHelpButton = true;
      DefaultButton.Focus();

      // An empty object list is passed because this mode edits layers, not objects.
      DataContext = ViewModel = new SectionStyleViewModel(documentSerialNumber, sectionStyle, new List<RhinoObject>(), OriginalSettings, OriginalLayerSectionStyleData, DialogMode);
      // With isNoneButton true, the extra button reads None; it resets the view model and closes
      // the dialog with Success.
      CreateUi(isNoneButton: true);
    }

    /// <summary>
    /// Like the next two properties, this returns null when the constructor returned before a view
    /// model existed.
    /// </summary>
    public SectionStyle SectionStyle
    {
      get { return ViewModel?.SectionStyle; }
    }

    public int? DocumentStyleIndex
    {
      get { return ViewModel?.DocumentStyleIndex; }
    }

    public bool? UseDocumentStyleIndex
    {
      get { return ViewModel?.UseDocumentStyleIndex; }
    }

    /// <summary>
    /// Selects the Layers or object branch in WasSectionStyleChanged and in the hatch preview
    /// handlers.
    /// </summary>
    public SectionStyleDialogMode DialogMode { get; set; }

    /// <summary>
    /// We want this to be called after the dialog is closed
    /// </summary>
    /// <returns></returns>
    public bool IsSectionModified
    {
      get
      {
        // Reports false when there is no view model.
        return ViewModel?.IsSectionModified() ?? false;
      }
    }

    /// <summary>
    /// Called after the dialog is closed to compare our processed UI changes against the
    /// original values.
    /// </summary>
    public bool WasSectionStyleChanged()
    {
      // Only the first layer snapshot is examined. On an empty list, FirstOrDefault yields a pair
      // whose Value is null, so the method returns false.
      if (DialogMode == SectionStyleDialogMode.Layers)
      {
        // layers can only be modified once, we can use .First()
        var data = OriginalLayerSectionStyleData.FirstOrDefault().Value;
        if (data == null)
          return false;
        // The comparison of a bool with a nullable bool is false when UseDocumentStyleIndex is
        // null. When the original and the result agree on using a document style, the result
        // depends only on the index: an original index of 2 with a DocumentStyleIndex of 3 returns
        // true.
        if (data.IsDocumentStyle == UseDocumentStyleIndex)
          return data.SectionStyleIndex != DocumentStyleIndex;

        // if this is NOT a document style, then we need to check for changes to the SectionStyle object
        ViewModel.StartingStyle = data.SectionStyle; // give viewmodel the original starting point
        return ViewModel.IsSectionModified(); // return if the viewmodel detects a change
      }

      // In the object modes, only the first object's snapshot is used as the reference.
      var d = OriginalSettings.FirstOrDefault().Value;
      var style = d.GetCustomSectionStyle();
      // A non-negative index with no custom style means the object started on a document style. An
      // original index of 1 compared with a DocumentStyleIndex of 1 gives false, and a null
      // DocumentStyleIndex gives true.
      if (style == null && d.SectionStyleIndex >= 0)
        return d.SectionStyleIndex != DocumentStyleIndex;
      if (style != null)
      {
        // if UseDocumentStyleIndex is true, it could be that the GrabAttributes mode user changed the
        // source style to ByObject.
        if (UseDocumentStyleIndex == true)
          return true;

        // The object began with a custom style and the result is not a document style, so the view
        // model diffs the current style against that original custom style.
        ViewModel.StartingStyle = style; // give viewmodel the original starting point
        return ViewModel.IsSectionModified(); // return if the viewmodel detects a change
      }

      // No custom style and a negative index: this case is always reported as changed.
      return true;
    }

    void CreateUi(bool isNoneButton)
    {
      Padding = new Padding(10);

      var dd_sectionStyles = new DropDown();
      // The style list is bound one-way, while the selected index is two-way, so choosing an entry
      // updates the view model and the view model can also move the selection.
      dd_sectionStyles.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.SectionStylesCollection);
      dd_sectionStyles.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.SelectedSectionStyleIndex, DualBindingMode.TwoWay);
      dd_sectionStyles.BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.SectionStyleModifiedColor, DualBindingMode.TwoWay);

      // NOTE: because we bind to this SectionStyle's Name property, it's important that we not replace this object.
      // This aligns with RhinoCommon where we only change this object's properties and stay agnostic of the actual source object.
      dd_sectionStyles.ItemTextBinding = Binding.Property((SectionStyle m) => m.Name); // bind to SectionStyle.Name property

      // This call only registers the Opening handler; the menu items themselves are built each
      // time the menu opens.
      CreateStylesContextMenu();
      var btn_menu = new ImageButton
      {
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_PanelsHamburgerSvg, new Eto.Drawing.Size(16, 16)),
      };
      btn_menu.Click += (_, _) => m_cm.Show(btn_menu);

      // --- Style DropDown + Button ---
      var document_styles = new TableLayout();
      // The drop-down cell scales to fill the width; the button cell keeps its natural size.
      document_styles.Rows.Add(new TableRow(new TableCell(dd_sectionStyles, true), new TableCell(btn_menu, false)));

      // --- Hatch Pattern ---

      var dd_hatch_pattern = new HatchDropDownControl(ViewModel?.Document, true);
      dd_hatch_pattern.SetSelected(ViewModel?.SelectedHatchItem);
      // Hovering over a pattern previews it live, on the layers in Layers mode and on the selected
      // objects in the other modes.
      dd_hatch_pattern.OnHatchPatternHovered += delegate(object _, HatchPattern pattern)
      {
        if (DialogMode == SectionStyleDialogMode.Layers)
          ViewModel.UpdateObjectHatchPatternPreview(pattern);
        else
          ViewModel.UpdateObjectSelectedHatchObjectPreviews(pattern);
      };
      // When the popup is dismissed, the preview returns to the selected pattern. With no
      // selection, the previews are refreshed from the current state instead.
      dd_hatch_pattern.OnPopupCancelled += (_, _) =>
      {
        var pattern = dd_hatch_pattern.SelectedHatchItem?.HatchPattern;
        if (DialogMode == SectionStyleDialogMode.Layers)
        {
          if (pattern != null)
            ViewModel.UpdateObjectHatchPatternPreview(pattern);
          else
            ViewModel.UpdateLayerPreviews();
        }
        else
        {
          if (pattern != null)
            ViewModel.UpdateObjectSelectedHatchObjectPreviews(pattern);
          else
            ViewModel.UpdateObjectPreviews();
        }
      };
      dd_hatch_pattern.OnSelectedHatchItemChanged += delegate(object _, EventArgs _)
      {
        HatchItem selectedItem = dd_hatch_pattern.SelectedHatchItem;
        // If the item is missing, IndexOf returns -1 and ElementAtOrDefault(-1) returns null, so
        // the item is appended to the collection.
        int newCollectionIndex = ViewModel.HatchCollection.IndexOf(selectedItem);
        if (ViewModel.HatchCollection.ElementAtOrDefault(newCollectionIndex) == null)
          ViewModel.HatchCollection.Add(selectedItem);

        // A null selection is ignored, and the view model is assigned only when the item differs
        // from its current selection.
        if (selectedItem != null && ViewModel.SelectedHatchItem != selectedItem)
          ViewModel.SelectedHatchItem = selectedItem;
      };
      // This wires the opposite direction: a view model selection change pushes the new item into
      // the drop-down.
      if (ViewModel != null)
        ViewModel.SelectedHatchItemChanged += delegate(object _, System.ComponentModel.PropertyChangedEventArgs _) { dd_hatch_pattern.SetSelected(ViewModel.SelectedHatchItem); };

      var hatch_pattern = new TableLayout { Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel), Padding = new Padding(0, 6, 0, 6) };
      hatch_pattern.Rows.Add(new TableRow(new TableCell(dd_hatch_pattern)));

      var hatch_table = new TableLayout { Spacing = new Eto.Drawing.Size(4, 4) };
      hatch_table.Rows.Add(new TableRow(new TableCell(hatch_pattern, true)));


      // The value updates the binding on every change, shows one decimal place but accepts up to
      // two, and hides the "(varies)" text once the value changes.
      var hatch_rotation = new NumericUpDownWithUnitParsing(true)
      {
        WantReturn = true,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        Increment = 1,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Rhino.UI.Localization.LocalizeString("(varies)", 337),
      };
      hatch_rotation.BindDataContext(c => c.Value, (SectionStyleViewModel m) => m.HatchRotation, DualBindingMode.TwoWay);
      hatch_rotation.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions, DualBindingMode.TwoWay);
      hatch_rotation.BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.HatchRotationColor, DualBindingMode.TwoWay);

      // MinValue 0 stops the scale from going negative; there is no upper bound.
      var hatch_scale = new NumericUpDownWithUnitParsing(true)
      {
        WantReturn = true,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        HideAlternateTextWhenValueChanges = true,
        MinValue = 0.0,
        Increment = 1,
        DecimalPlaces = 1,
        MaximumDecimalPlaces = 2,
        AlternateText = Rhino.UI.Localization.LocalizeString("(varies)", 338),
      };
      hatch_scale.BindDataContext(c => c.Value, (SectionStyleViewModel m) => m.HatchScale, DualBindingMode.TwoWay);
      hatch_scale.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions, DualBindingMode.TwoWay);
      hatch_scale.BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.HatchScaleColor, DualBindingMode.TwoWay);

      // --- Boundary ---

      var visibility = new CheckBox();
      visibility.BindDataContext(c => c.Checked, (SectionStyleViewModel m) => m.BoundaryVisible, DualBindingMode.TwoWay);

      var dd_linetype = new DropDown();
      dd_linetype.BindDataContext(c => c.DataStore, (SectionStyleViewModel m) => m.BoundaryLinetypeItems, DualBindingMode.TwoWay);
      dd_linetype.BindDataContext(c => c.SelectedIndex, (SectionStyleViewModel m) => m.BoundaryLinetypeSelectedIndex, DualBindingMode.TwoWay);
      dd_linetype.BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.BoundaryLinetypeTextColor, DualBindingMode.TwoWay);
      // The custom linetype dialog call is queued with AsyncInvoke, so it runs after the
      // drop-down's close event completes. The call happens on every close, whatever item was
      // picked.
      dd_linetype.DropDownClosed += (sender, args) =>
      {
        Application.Instance.AsyncInvoke(() =>
        {
          ViewModel?.ShowCustomBoundaryLinetypeDialog();
        });
      };

      // These bindings use the default mode and flow from the view model to the control. A width
      // the user picks reaches the view model only through UserPickedPrintWidth, in millimetres.
      var dd_printwidth = new SectionStylePrintWidthComboBox();
      dd_printwidth.BindDataContext(c => c.ShowSetByCustomLinetype, (SectionStyleViewModel m) => m.BoundaryPrintWidthShowSetByCustomLinetype);
      dd_printwidth.BindDataContext(c => c.PlotWeightVaries, (SectionStyleViewModel m) => m.BoundaryPrintWidthVaries);
      dd_printwidth.BindDataContext(c => c.PlotWeight, (SectionStyleViewModel m) => m.BoundaryPlotWeightMillimeters);
      dd_printwidth.BindDataContext(c => c.PlotWidthText, (SectionStyleViewModel m) => m.BoundaryPrintWidthText);
      dd_printwidth.BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.BoundaryPrintWidthTextColor);
      dd_printwidth.BindDataContext(c => c.SetByLinetypeText, (SectionStyleViewModel m) => m.BoundaryPrintWidthSetByLinetypeText);
      dd_printwidth.BindDataContext(c => c.InheritedSourceText, (SectionStyleViewModel m) => m.BoundaryPrintWidthInheritedText);
      dd_printwidth.BindDataContext(c => c.HideInheritedSource, (SectionStyleViewModel m) => m.BoundaryPrintWidthHideInheritedSource);
      dd_printwidth.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.BoundaryPrintWidthEnabled);
      dd_printwidth.UserPickedPrintWidth += delegate(object _, double mm)
      {
        ViewModel.OnUserPickedPrintWidth(mm);
      };

      // The hatch print width control is display-only here: its values come from bindings and no
      // pick handler is attached.
      var ppw_hatch = new SectionStylePrintWidthComboBox();
      ppw_hatch.BindDataContext(c => c.PlotWeightVaries, (SectionStyleViewModel m) => m.HatchPrintWidthVaries);
      ppw_hatch.BindDataContext(c => c.PlotWeight, (SectionStyleViewModel m) => m.HatchPatternPlotWeightMillimeters);
      ppw_hatch.BindDataContext(c => c.PlotWidthText, (SectionStyleViewModel m) => m.HatchPrintWidthText);
      ppw_hatch.BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.HatchPrintWidthTextColor);
      ppw_hatch.BindDataContext(c => c.InheritedSourceText, (SectionStyleViewModel m) => m.HatchPrintWidthInheritedText);
      ppw_hatch.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions);

      // --- Colors ---

      var cp_hatch = new DisplayAndPrintColorPicker();
      cp_hatch.PickerMode = DisplayAndPrintColorPickerMode.Dual;
      cp_hatch.ShowByLayer = false;
      cp_hatch.ShowByObject = true;
      cp_hatch.ShowViewport = false;
      cp_hatch.ShowNone = false;
      cp_hatch.ShowSideIcons = false;
      cp_hatch.ShowLinkButton = true;
      cp_hatch.ShowColumnHeaders = true;
      cp_hatch.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions);
      cp_hatch.BindDataContext(c => c.IsModified, (SectionStyleViewModel m) => m.PatternColorChanged);
      cp_hatch.BindDataContext(c => c.DisplaySourceMode, (SectionStyleViewModel m) => m.PatternDisplaySourceMode);
      cp_hatch.BindDataContext(c => c.DisplayColor, (SectionStyleViewModel m) => m.PatternDisplayColor);
      cp_hatch.BindDataContext(c => c.PrintSourceMode, (SectionStyleViewModel m) => m.PatternPrintSourceMode);
      cp_hatch.BindDataContext(c => c.PrintColor, (SectionStyleViewModel m) => m.PatternPrintColorValue);

      var cp_background = new DisplayAndPrintColorPicker();
      cp_background.PickerMode = DisplayAndPrintColorPickerMode.Dual;
      cp_background.ShowByLayer = false;
      cp_background.ShowByObject = false;
      cp_background.ShowViewport = true;
      cp_background.ShowNone = true;
      cp_background.ShowSideIcons = false;
      cp_background.ShowLinkButton = true;
      cp_background.BindDataContext(c => c.Enabled, (SectionStyleViewModel m) => m.EnableSectionOptions);
      cp_background.BindDataContext(c => c.IsModified, (SectionStyleViewModel m) => m.BackfillColorChanged);
      cp_background.BindDataContext(c => c.DisplaySourceMode, (SectionStyleViewModel m) => m.BackFillDisplaySourceMode);
      cp_background.BindDataContext(c => c.DisplayColor, (SectionStyleViewModel m) => m.BackFillDisplayColor);
      cp_background.BindDataContext(c => c.PrintSourceMode, (SectionStyleViewModel m) => m.BackFillPrintSourceMode);
      cp_background.BindDataContext(c => c.PrintColor, (SectionStyleViewModel m) => m.BackFillPrintColorValue);

      var cp_boundary = new DisplayAndPrintColorPicker();
      cp_boundary.PickerMode = DisplayAndPrintColorPickerMode.Dual;
      cp_boundary.ShowByLayer = false;
      cp_boundary.ShowByObject = true;
      cp_boundary.ShowViewport = false;
      cp_boundary.ShowNone = false;
      cp_boundary.ShowSideIcons = false;
      cp_boundary.ShowLinkButton = true;
      cp_boundary.BindDataContext(c => c.IsModified, (SectionStyleViewModel m) => m.BoundaryColorChanged);
      cp_boundary.BindDataContext(c => c.DisplaySourceMode, (SectionStyleViewModel m) => m.BoundaryDisplaySourceMode);
      cp_boundary.BindDataContext(c => c.DisplayColor, (SectionStyleViewModel m) => m.BoundaryDisplayColorValue);
      cp_boundary.BindDataContext(c => c.PrintSourceMode, (SectionStyleViewModel m) => m.BoundaryPrintSourceMode);
      cp_boundary.BindDataContext(c => c.PrintColor, (SectionStyleViewModel m) => m.BoundaryPrintColorValue);

      // -- AllowOpenFills --
      var label_allow_open_fills = new Label { Text = Rhino.UI.Localization.LocalizeString("Section open objects: ", 1121) };
      label_allow_open_fills.BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.AllowOpenFillsTextColor);
      var chk_allow_open_fills = new CheckBox();
      chk_allow_open_fills.BindDataContext(c => c.Checked, (SectionStyleViewModel m) => m.AllowOpenFills);

      var panel = new PropertyPanelControl(false) { ShowGridLines = false };

      panel.AddHeaderRow(Rhino.UI.Localization.LocalizeString("Document Styles", 3451));
      panel.AddFullRow(document_styles, 1, 0); // add document styles, don't need a header

      panel.AddHeaderRow(Rhino.UI.Localization.LocalizeString("Hatch Pattern", 2301));
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Pattern", 2302), hatch_table);
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Pattern Rotation", 3376), hatch_rotation);
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Pattern Scale", 3377), hatch_scale);
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Pattern Print Width", 5413), ppw_hatch);

      panel.AddHeaderRow(Rhino.UI.Localization.LocalizeString("Boundary", 2991));
      // AddRow returns the row, so the row label's text colour can be bound to the view model.
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Show", 2996), visibility).BindDataContext(c => c.TextColor, (SectionStyleViewModel m) => m.BoundaryVisibleTextColor);
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Linetype", 2094), dd_linetype);
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Print Width", 4493), dd_printwidth);


      panel.AddHeaderRow(Rhino.UI.Localization.LocalizeString("Colors", 2991));
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Pattern Color", 4494), cp_hatch);
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Background Color", 4495), cp_background);
      panel.AddRow(Rhino.UI.Localization.LocalizeString("Boundary Color", 4496), cp_boundary);

      var details = new TableLayout { Spacing = new Eto.Drawing.Size(8, 8) };
      details.Rows.Add(new TableRow(new TableCell(label_allow_open_fills), new TableCell(chk_allow_open_fills)));

      var content_layout = new TableLayout { Spacing = new Eto.Drawing.Size(8, 8) };
      content_layout.Rows.Add(new TableRow(new TableCell(panel, true)));
      content_layout.Rows.Add(new TableRow(new TableCell(details)));

      var reset_text = Rhino.UI.Localization.LocalizeString("Reset", 3083);
      if (isNoneButton)
        reset_text = Rhino.UI.Localization.LocalizeString("None", 3084);

      // Captured by the button and Closing handlers. A close that carries a Success result is
      // cancelled until this flag is set.
      bool ok_to_close = false;
      var reset_btn = new Button { Text = reset_text };

      reset_btn.Click += (_, _) =>
      {
        // In None mode, the flag is set before Close so the Closing handler lets the Success
        // result through.
        ViewModel?.Reset();       //Reset the section style to what it was when the dialog is first shown

        if (isNoneButton)
        {
          ok_to_close = true;
          Close(Result.Success);
        }
      };

      var btn_layout = new TableLayout { Padding = new Padding(0, 0, 50, 0) };
      btn_layout.Rows.Add(new TableRow(reset_btn));
      ButtonOptions = btn_layout;

      // Hook into default button
      DefaultButton.Click += delegate
      {
        // OkButtonPressed decides whether the dialog may close; when it returns false, the dialog
        // stays open and nothing else happens.
        ok_to_close = ViewModel.OkButtonPressed();
        if (ok_to_close)
          Close();
      };

      // Force the window to close properly when the X button is pressed
      this.Closing += delegate(object sender, System.ComponentModel.CancelEventArgs args)
      {
        // Preview states are restored on every close attempt, including attempts that are then
        // cancelled.
        ViewModel.RestoreStartUpPreviewStates();
        if (Result == Rhino.Commands.Result.Success && !ok_to_close)
          args.Cancel = true; //cancel any close events if the ok button hasn't been pressed.
        else if (Result == Rhino.Commands.Result.Cancel)
        {
          ViewModel.Document.Views.Redraw();
        }
      };

      // Abort restores the previews and redraws; the Closing handler will also run its own restore
      // when the dialog closes.
      this.AbortButton.Click += delegate
      {
        ViewModel.RestoreStartUpPreviewStates();
        ViewModel.Document.Views.Redraw(); //abort means we always restore the previous states.
      };

      // we have too many controls here, and we can't use a layout that we can scroll.
      // to avoid the dialog always being really large, update the client size to just fit.
      panel.LayoutChanged += delegate
      {
        // Async invoke scheduled because AsyncInvoke is queued as idle event,
        // but the Resize event from control visibility change is not necessarily 
        // processed before the idle event, creating a race condition.
        Application.Instance.AsyncInvoke(() =>
        {
          if (IsDisposed || Content == null) // can be called after the dialog is disposed.
            return;

          Content.UpdateLayout();

          // Get the preferred size for the content area, but constrain width to client width.
          // This calculates the height needed for wrapped content.
          int clientWidth = ClientSize.Width - Padding.Horizontal;
          var contentSize = clientWidth > 0 
            ? Content.GetPreferredSize(new Eto.Drawing.SizeF(clientWidth, float.MaxValue))
            : Content.GetPreferredSize();
          
          // Example: a 24-pixel button with 10 pixels of padding top and bottom gives 24 + 20 + 10
          // = 54; with a content height of 400.2, Ceiling gives 401 and the target is 455.
          int buttonHeight = DefaultButton.Height + Padding.Vertical + 10; // add some extra padding
          int targetHeight = (int)Math.Ceiling(contentSize.Height) + buttonHeight;

          // The client size is changed only when the height actually differs, which avoids a
          // resize that would lay out again for nothing.
          if (targetHeight > 0 && ClientSize.Height != targetHeight)
            ClientSize = new Eto.Drawing.Size(ClientSize.Width, targetHeight);
        });
      };

      // Content is assigned last, after all the LayoutChanged and button handlers are attached.
      Content = new HatchUiTable()
      {
        Padding = 0,
        Content = content_layout
      };

      // Cleared only after every binding and handler is in place.
      if (ViewModel != null)
        ViewModel.SetupUi = false;
    }

    void CreateStylesContextMenu()
    {
      // DropDown Context Menu
      var delete_enabled = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_namedItemDeleteHotSvg, new Eto.Drawing.Size(16, 16));
      var delete_disabled = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_namedItemDeleteGraySvg, new Eto.Drawing.Size(16, 16));

      // Items are cleared and rebuilt on each opening, so the visibility of Save changes and
      // Delete reflects the state at that moment.
      m_cm.Opening += delegate
      {
        m_cm.Items.Clear();
        var delete_icon = delete_enabled;
        var save_as_menu = new ButtonMenuItem
        {
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Resources.ResourceIds.Svg_namedItemSaveHotSvg, new Eto.Drawing.Size(16,16)),
          Text = Rhino.UI.Localization.LocalizeString("Save As...", 3452),
        };
        save_as_menu.Click += delegate
        {
          ViewModel.SavePresetMenuClick();
        };
        var save_changes_menu = new ButtonMenuItem
        {
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedPositionsUpdateHotSvg, new Eto.Drawing.Size(16, 16)),
          Text = Rhino.UI.Localization.LocalizeString("Save changes...", 3111),
        };
        save_changes_menu.Click += delegate
        {
          ViewModel.UpdatePresetMenuClick();
        };
        var delete_menu = new ButtonMenuItem
        {
          Image = delete_icon,
          Text = Rhino.UI.Localization.LocalizeString("Delete...", 3108),
        };
        delete_menu.Click += delegate
        {
          ViewModel.DeletePresetMenuClick();
        };
        var import_menu = new ButtonMenuItem
        {
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, new Eto.Drawing.Size(16, 16)),
          Text = Rhino.UI.Localization.LocalizeString("Import...", 3110),
        };
        import_menu.Click += delegate
        {
          // The dialog itself is passed to the import handler.
          ViewModel.ImportPresetsMenuClick(this);
        };

        // Save As is always offered; the other items depend on the checks below.
        m_cm.Items.Add(save_as_menu);

        // Only show the save changes menu if the document setting is not the same as on-disk version
        if (ViewModel.DocumentSectionStyleModified())
          m_cm.Items.Add(save_changes_menu);

        // Delete is offered only when the current style's index resolves in the document's section
        // style table.
        if (null != ViewModel.SectionStyle && null != ViewModel.Document.SectionStyles.FindIndex(ViewModel.SectionStyle.Index))
          m_cm.Items.Add(delete_menu);
      };
    }
  }
}
