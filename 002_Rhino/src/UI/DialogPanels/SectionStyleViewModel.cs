/*
 * Backs the section style dialog. It holds the SectionStyle being edited and a SelectedPreset copy
 * that is taken each time a style is loaded. Many bindable properties write into SectionStyle and
 * set a matching *Changed flag by comparing with SelectedPreset. The constructor fills the hatch
 * list, colour palettes, linetype dropdown, starting style and preset list in that order, because
 * the SectionStyle setter pushes its values into each of those lists. While m_setup is true,
 * preview pushes and colour-source writes are held back; outside it, most edits call
 * UpdateLayerPreviews in layer mode or UpdateObjectPreviews otherwise, which hand the style to
 * native code and redraw. RestoreStartUpPreviewStates undoes those previews, OkButtonPressed
 * decides whether a document style is overwritten, reused or detached as a custom copy, and the
 * preset menu methods add, modify or delete document styles under undo records.
 */
using HostUtils = Rhino.Runtime.HostUtils;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Render;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.ObjectProperties;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

#pragma warning disable CS1591


namespace Rhino.UI.DialogPanels
{
  class SectionStyleViewModel : ViewModel
  {
    /// <summary>
    /// Builds the dialog state from a document serial number, an optional starting style, the
    /// selected objects and the original object or layer settings. Null lists become empty lists
    /// and a null style becomes a default SectionStyle. The body starts with m_setup true so that
    /// the setters it drives fill lists without pushing previews. The native state of the affected
    /// layers is saved before the first preview so RestoreStartUpPreviewStates can return to it.
    /// </summary>
    public SectionStyleViewModel(uint documentSerialNumber, SectionStyle sectionStyle, List<RhinoObject> selectedObjects,
    List<KeyValuePair<Guid, ObjectAttributes>> originalSettings, List<KeyValuePair<int, LayerSectionStyleData>> originalLayerSettings, SectionStyleDialogMode mode)
    {
      m_setup = true;
      Document = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      DialogMode = mode;

      if (originalSettings == null)
        originalSettings = new List<KeyValuePair<Guid, ObjectAttributes>>();

      m_original_settings = originalSettings;

      if (originalLayerSettings == null)
        originalLayerSettings = new List<KeyValuePair<int, LayerSectionStyleData>>();
      m_original_layer_data = originalLayerSettings;

      if (selectedObjects == null)
        selectedObjects = new List<RhinoObject>();
      m_selected_objects = selectedObjects;

      // Only a style outside the document table (negative Index) becomes StartingStyle, as a new
      // SectionStyle built from it; otherwise StartingStyle keeps its field initializer, a default
      // SectionStyle, which IsSectionModified then compares against.
      if (sectionStyle != null && sectionStyle.Index < 0)
        StartingStyle = new SectionStyle(sectionStyle);

      if (sectionStyle == null)
        sectionStyle = new SectionStyle();

      // The hatch list and the colour palettes must exist before GetStartUpSectionStyle assigns
      // SectionStyle, because that setter looks up the hatch pattern and every colour in them.
      LoadHatchCollection();
      // Each palette's Other entry is seeded with the style's current colour; the pattern and
      // boundary lists lead with By Object, and the fill lists lead with Viewport and None (see
      // GetColorOptions).
      PatternColorItems = GetColorOptions(sectionStyle.HatchPatternColor.ToEto(), false, true);
      BackFillColorItems = GetColorOptions(sectionStyle.BackgroundFillColor.ToEto(), true, false);
      BoundaryColorItems = GetColorOptions(sectionStyle.BoundaryColor.ToEto(), false, true);

      PatternPrintColorItems = GetColorOptions(sectionStyle.HatchPatternPrintColor.ToEto(), false, true);
      BackFillPrintColorItems = GetColorOptions(sectionStyle.BackgroundFillPrintColor.ToEto(), true, false);
      BoundaryPrintColorItems = GetColorOptions(sectionStyle.BoundaryPrintColor.ToEto(), false, true);

      // Builds the boundary linetype dropdown from the passed style before SectionStyle is set;
      // the linetype index setter stops early at this point because SetupUi is still true.
      GetBoundaryLineType(sectionStyle);
      // Chooses the style to edit: the document style used by the first original layer or object,
      // or else the passed style.
      GetStartUpSectionStyle(sectionStyle);
      // Fills the preset dropdown and selects the entry whose Id matches the edited style.
      LoadSectionStyles();
      // Both inherited texts are built from the same selection, so hatch and boundary start with
      // identical text.
      BoundaryPrintWidthInheritedText = BuildInheritedPrintWidthText();
      HatchPrintWidthInheritedText = BuildInheritedPrintWidthText();
      m_setup = false;

      //Save the section style state of the affected layers so previews can be restored
      var indices = m_original_layer_data.Select(c => c.Key).ToArray();
      using (var settings = new Rhino.Runtime.InteropWrappers.SimpleArrayInt(indices))
      {
        IntPtr pints = settings.ConstPointer();
        // The saved state is what CRhinoLayerUtilities_RestoreSectionStyleState later returns the
        // layers to in RestoreStartUpPreviewStates.
        UnsafeNativeMethods.CRhinoLayerUtilities_SaveSectionStyleState(Document.RuntimeSerialNumber, pints);
      }
      // Only one of these two acts: UpdateLayerPreviews works in layer mode, UpdateObjectPreviews
      // in every other mode.
      UpdateLayerPreviews();
      UpdateObjectPreviews();
    }

    /// <summary>
    /// True while values are being loaded. Setters check it to skip native previews and
    /// colour-source writes, and the fill colour setter uses it to move the SelectedPreset baseline
    /// along with the loaded value.
    /// </summary>
    private bool m_setup;
    /// <summary>
    /// Attribute snapshots of the selected objects keyed by object Id, used to choose the starting
    /// document style and to restore each object's section settings.
    /// </summary>
    private readonly List<KeyValuePair<Guid, ObjectAttributes>> m_original_settings;
    /// <summary>
    /// Section style data of the affected layers keyed by layer index; its keys are the layer set
    /// for every layer preview, save and restore.
    /// </summary>
    private readonly List<KeyValuePair<int, LayerSectionStyleData>> m_original_layer_data;
    private readonly List<RhinoObject> m_selected_objects;

    /// <summary>
    /// Starts true; while true, the boundary linetype index setter only stores the index, raises
    /// its notification and queues a linetype comparison.
    /// </summary>
    public bool SetupUi = true;

    /// <summary>
    /// Text colours for unchanged and changed values; each *TextColor or *Color property picks
    /// DefaultControlColor or ChangedValueColor from its flag.
    /// </summary>
    public Color DefaultControlColor { get; set; } = ThemeSettings.Content.Text.Enabled;
    public Color LabelDefaultColor { get; set; } = ThemeSettings.Content.Text.Enabled;
    public Color ChangedValueColor { get; set; } = ThemeSettings.Content.Highlight;

    /// <summary>
    /// Name for unnamed styles. LoadSectionStyles uses it for the first dropdown entry, and
    /// SavePresetMenuClick replaces it with a generic base before suggesting a name.
    /// </summary>
    public string DefaultName = Localization.LocalizeString("Custom: Unnamed", 3454);

    /// <summary>
    /// Linetype shown for the boundary, either the custom linetype or the document linetype at the
    /// style's index, as resolved by EffectiveBoundaryLinetype.
    /// </summary>
    public Rhino.DocObjects.Linetype BoundaryLinetype { get; set; }
    /// <summary>
    /// Localized labels for the dropdown entries built by GetBoundaryLineType, GetColorOptions and
    /// LoadHatchCollection.
    /// </summary>
    private readonly string m_by_object = Localization.LocalizeString("By Object", 1117);
    private readonly string m_by_layer = Localization.LocalizeString("By Layer", 3132);
    private readonly string m_custom = Localization.LocalizeString("Custom...", 3134);
    private readonly string m_none = Localization.LocalizeString("None", 1229);
    private readonly string m_no_hatch_pattern = Localization.LocalizeString("No Hatch Pattern", 3453);
    private readonly string m_viewport = Localization.LocalizeString("Viewport", 3003);
    private readonly string m_black = Localization.LocalizeString("Black", 1230);
    private readonly string m_white = Localization.LocalizeString("White", 1231);
    private readonly string m_red = Localization.LocalizeString("Red", 1232);
    private readonly string m_yellow = Localization.LocalizeString("Yellow", 1233);
    private readonly string m_green = Localization.LocalizeString("Green", 1234);
    private readonly string m_cyan = Localization.LocalizeString("Cyan", 1235);
    private readonly string m_blue = Localization.LocalizeString("Blue", 1236);
    private readonly string m_magenta = Localization.LocalizeString("Magenta", 1237);
    private readonly string m_other = Localization.LocalizeString("Other", 1238);




    /// <summary>
    /// Dropdown entries: By Layer first, then Continuous if the document has it, then the other
    /// non-deleted, non-reference linetypes sorted by name, and Custom... last.
    /// BoundaryLinetypeSelectedIndex and CustomLinetypeIndex are positions in this list.
    /// </summary>
    public FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> BoundaryLinetypeItems
    {
      get { return m_boundary_linetype_items; }
      set { SetProperty(value, ref m_boundary_linetype_items); }
    }
    FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> m_boundary_linetype_items = new FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem>();

    /// <summary>
    /// Picking Custom... opens no dialog here; it clears the lock text and lets
    /// RecomputeBoundaryPrintWidthSentinel take the print width from the custom linetype. Any other
    /// position goes through ApplyBoundaryLinetypeSelection.
    /// </summary>
    public int BoundaryLinetypeSelectedIndex
    {
      get { return m_boundary_linetype_selected_index; }
      set
      {
        // Read before the store so that leaving Custom... can reset the print width to By Layer in
        // ApplyBoundaryLinetypeSelection.
        bool wasCustom = m_boundary_linetype_selected_index == CustomLinetypeIndex;
        SetProperty(value, ref m_boundary_linetype_selected_index);
        RaisePropertyChanged(nameof(BoundaryPrintWidthHideInheritedSource));

        // Queued with AsyncInvoke, so the comparison runs after this setter returns; during
        // construction SectionStyle is still null when this line is reached.
        Application.Instance.AsyncInvoke(LinetypesMatch);
        // SetupUi, m_setup, a cleared selection (-1) or an empty list stop here, leaving only the
        // notification and the queued comparison.
        if (SetupUi || m_setup || value < 0 || !BoundaryLinetypeItems.Any()) return;
        if (value != CustomLinetypeIndex)
        {
          ApplyBoundaryLinetypeSelection(wasCustom);
          return;
        }
        else
        {
          // With Custom... chosen no linetype locks the width, which also re-enables the print
          // width control through BoundaryPrintWidthEnabled.
          BoundaryPrintWidthSetByLinetypeText = null;
        }
        RecomputeBoundaryPrintWidthSentinel();
      }
    }
    int m_boundary_linetype_selected_index;

    /// <summary>
    /// Set only by LinetypesMatch; like the other *Changed flags it raises notifications for its
    /// own text colour and for SectionStyleModifiedColor.
    /// </summary>
    public bool BoundaryLinetypeChanged
    {
      get { return m_boundary_linetype_changed; }
      set
      {
        SetProperty(value, ref m_boundary_linetype_changed);
        RaisePropertyChanged(nameof(BoundaryLinetypeChanged));
        RaisePropertyChanged(nameof(BoundaryLinetypeTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_boundary_linetype_changed;

    public Color BoundaryLinetypeTextColor
    {
      get { return BoundaryLinetypeChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Loads a style after a real change to a non-null value. SelectedPreset becomes a fresh copy
    /// that serves as the baseline, then each bindable property is set from the style so the UI,
    /// palettes and linetype dropdown follow it. The change flags computed along the way compare
    /// against that same baseline. IsDirty is cleared last.
    /// </summary>
    public SectionStyle SectionStyle
    {
      get { return m_section_style; }
      set
      {
        if (!SetProperty(value, ref m_section_style))
          return;

        if (value == null)
          return;

        SelectedPreset = new SectionStyle(SectionStyle);
        // The boundary linetype and the fill and print colours are copied into the baseline
        // explicitly after the copy construction.
        SelectedPreset.SetBoundaryLinetype(value.GetBoundaryLinetype());
        SelectedPreset.BackgroundFillMode = SectionStyle.BackgroundFillMode;
        SelectedPreset.BackgroundFillColor = SectionStyle.BackgroundFillColor;
        SelectedPreset.BackgroundFillPrintColor = SectionStyle.BackgroundFillPrintColor;
        SelectedPreset.HatchPatternPrintColor = SectionStyle.HatchPatternPrintColor;
        SelectedPreset.BoundaryPrintColor = SectionStyle.BoundaryPrintColor;
        // The print width goes through BoundaryPlotWeightMillimeters and then its text mirror;
        // both Varies flags are cleared because a single style is shown.
        var bpw = SectionStyle.BoundaryPlotWeightMillimeters;
        BoundaryPlotWeightMillimeters = bpw;
        BoundaryPrintWidthText = bpw.ToString(System.Globalization.CultureInfo.InvariantCulture);
        BoundaryPrintWidthVaries = false;
        var hpw = SectionStyle.HatchPatternPlotWeightMillimeters;
        HatchPatternPlotWeightMillimeters = hpw;
        HatchPrintWidthText = hpw.ToString(System.Globalization.CultureInfo.InvariantCulture);
        HatchPrintWidthVaries = false;
        SelectedPreset.HatchPatternPlotWeightMillimeters = SectionStyle.HatchPatternPlotWeightMillimeters;
        RaisePropertyChanged(nameof(BoundaryPrintWidthVaries));
        RaisePropertyChanged(nameof(HatchPrintWidthVaries));

        // If no hatch item has the style's HatchIndex, entry 0, the No Hatch Pattern item, is
        // selected, and SelectedHatchItem falls back to the first item in the same way.
        var hatch = HatchCollection.FirstOrDefault(c => c.HatchIndex == SectionStyle.HatchIndex);
        HatchPatternSelectedIndex = hatch == null ? 0 : HatchCollection.IndexOf(hatch);
        // Rotation is stored in radians and shown in degrees; for example 0.5236 rad shows as
        // about 30.
        HatchRotation = RhinoMath.ToDegrees(value.HatchRotationRadians);
        HatchScale = value.HatchScale;
        SelectedHatchItem = hatch ?? HatchCollection.FirstOrDefault();
        BoundaryWidthScale = value.BoundaryWidthScale;
        BoundaryVisible = value.BoundaryVisible;

        // Each Find* call selects the matching palette entry, or writes the colour into the Other
        // entry when none matches.
        FindPatternColor(SectionStyle.HatchPatternColor.ToEto());
        FindPatternPrintColor(SectionStyle.HatchPatternPrintColor.ToEto());
        FindBackFillColor(SectionStyle.BackgroundFillColor);
        FindBackFillPrintColor(SectionStyle.BackgroundFillPrintColor.ToEto());
        FindBoundaryFillColor(SectionStyle.BoundaryColor.ToEto());
        FindBoundaryPrintColor(SectionStyle.BoundaryPrintColor.ToEto());

        // Resolved before the dropdown index because the sentinel and lock-text steps below read
        // BoundaryLinetype.
        BoundaryLinetype = EffectiveBoundaryLinetype(value);
        var index = GetBoundaryLinetypeSelectedIndex(value);
        BoundaryLinetypeSelectedIndex = index;
        // Sentinel first, lock text second: with Custom... selected the width may become -20, and
        // the lock text then decides whether later width writes reach the style.
        RecomputeBoundaryPrintWidthSentinel();
        UpdateBoundaryPrintWidthSetByLinetypeText();
        // Re-syncs the baseline's print width with what the style holds after those steps, so the
        // projection done while loading does not show as a change.
        SelectedPreset.BoundaryPlotWeightMillimeters = SectionStyle.BoundaryPlotWeightMillimeters;
        // The checkbox maps ClosedCurves to true and SolidObjects to false.
        AllowOpenFills = (SectionStyle.SectionFillRule == ObjectSectionFillRule.ClosedCurves);

        // Picker backing fields are filled last, once the palettes reflect the loaded colours they
        // are matched against.
        SyncPickerPropertiesFromSectionStyle();
        IsDirty = false;
      }
    }
    SectionStyle m_section_style;

    /// <summary>
    /// Writes the fill rule only on a real change, and flags the change when the rule differs from
    /// the baseline's.
    /// </summary>
    public bool AllowOpenFills
    {
      get { return m_allow_open_fills; }
      set
      {
        if (!SetProperty(value, ref m_allow_open_fills))
          return;

        SectionStyle.SectionFillRule =
            value ? ObjectSectionFillRule.ClosedCurves : ObjectSectionFillRule.SolidObjects;
        AllowOpenFillsChanged = (SectionStyle.SectionFillRule != SelectedPreset.SectionFillRule);
      }
    }
    bool m_allow_open_fills;

    public bool AllowOpenFillsChanged
    {
      get { return m_allow_open_fills_changed; }
      set
      {
        SetProperty(value, ref m_allow_open_fills_changed);
        RaisePropertyChanged(nameof(AllowOpenFillsChanged));
        RaisePropertyChanged(nameof(AllowOpenFillsTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    private bool m_allow_open_fills_changed;

    public Color AllowOpenFillsTextColor
    {
      get
      {
        return AllowOpenFillsChanged ? ChangedValueColor : DefaultControlColor;
      }
    }

    /// <summary>
    /// True when a real hatch pattern (position above 0) is selected; set by
    /// HatchPatternSelectedIndex.
    /// </summary>
    public bool EnableSectionOptions
    {
      get { return m_enable_section_options; }
      set { SetProperty(value, ref m_enable_section_options); }
    }
    private bool m_enable_section_options;

    public bool EnableBackFillControls
    {
      get { return m_enable_back_fill_controls; }
      set { SetProperty(value, ref m_enable_back_fill_controls); }
    }
    private bool m_enable_back_fill_controls;

    /// <summary>
    /// Preset dropdown source: position 0 is the unnamed custom entry and the rest are document
    /// styles sorted by name; rebuilt by LoadSectionStyles.
    /// </summary>
    public FilterCollection<SectionStyle> SectionStylesCollection { get; set; }

    /// <summary>
    /// Choosing a preset loads two separate copies of it, one as the edited SectionStyle and one as
    /// the baseline, so edits never reach the list entry. The assignment runs with m_setup true, so
    /// the layer preview call inside the block returns at once and the object preview is pushed
    /// after m_setup is cleared.
    /// </summary>
    public int SelectedSectionStyleIndex
    {
      get { return m_selected_section_style_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_section_style_index))
          return;

        // Out-of-range positions, including -1, give null and leave the current style in place.
        var selected_preset = SectionStylesCollection.ElementAtOrDefault(value);
        if (selected_preset != null)
        {
          m_setup = true;
          SectionStyle = new SectionStyle(selected_preset);
          SelectedPreset = new SectionStyle(selected_preset);
          UpdateLayerPreviews();
          // m_setup is left false here whatever it was on entry.
          m_setup = false;
          UpdateObjectPreviews();
        }
      }
    }
    int m_selected_section_style_index;

    /// <summary>
    /// Baseline for every *Changed flag. It is replaced by a copy whenever SectionStyle or the
    /// preset selection changes, and during setup its fill colour and print width are kept equal to
    /// the edited style.
    /// </summary>
    public SectionStyle SelectedPreset
    {
      get { return m_selected_preset; }
      set { SetProperty(value, ref m_selected_preset); }
    }
    private SectionStyle m_selected_preset;

    private bool IsDirty { get; set; }

    /// <summary>
    /// Reading this calls SectionStyleModified, which in layer mode also pushes the layer preview
    /// and redraws the views.
    /// </summary>
    public Color SectionStyleModifiedColor
    {
      get
      {
        return SectionStyleModified() ? ChangedValueColor : DefaultControlColor;
      }
    }

    /// <summary>
    /// Set by OkButtonPressed: true with DocumentStyleIndex naming the document style to use, false
    /// with an unset index for a custom style.
    /// </summary>
    public bool UseDocumentStyleIndex { get; set; }
    /// <summary>
    /// Table index of the document style in use. UpdateLayerPreviews and
    /// UpdateObjectHatchPatternPreview skip the native call while it is -1. It defaults to 0 until
    /// GetStartUpSectionStyle or OkButtonPressed sets it.
    /// </summary>
    public int DocumentStyleIndex { get; set; }

    /// <summary>
    /// Restores the starting previews before assigning a default style. That assignment runs the
    /// SectionStyle setter, whose property updates can push previews again outside setup, and the
    /// views are then redrawn.
    /// </summary>
    public void Reset()
    {
      RestoreStartUpPreviewStates();
      SectionStyle = new SectionStyle();
      Document.Views.Redraw();
    }

    /// <summary>
    /// Consults only the first entry of the layer data in layer mode, or of the object settings
    /// otherwise; for example, with three layers using styles 2, 5 and 2, style 2 is loaded. If
    /// that index names no document style, the passed style is used and DocumentStyleIndex keeps
    /// its value.
    /// </summary>
    private void GetStartUpSectionStyle(SectionStyle sectionStyle)
    {
      int documentStyleIndex = -1;

      if (DialogMode == SectionStyleDialogMode.Layer)
      {
        if (m_original_layer_data.Any())
        {
          documentStyleIndex = m_original_layer_data.FirstOrDefault().Value.SectionStyleIndex;
        }
      }
      else if (DialogMode != SectionStyleDialogMode.Layer)
      {
        if (m_original_settings.Any())
        {
          documentStyleIndex = m_original_settings.FirstOrDefault().Value.SectionStyleIndex;
        }
      }

      // ElementAtOrDefault gives null for any index outside the table, so a stale index falls back
      // to the passed style.
      var documentStyle = documentStyleIndex != -1 ? Document.SectionStyles.ElementAtOrDefault(documentStyleIndex) : null;

      if (documentStyle != null)
      {
        DocumentStyleIndex = documentStyleIndex;
        // The SectionStyle setter loads every bound property from the chosen style and takes its
        // baseline copy.
        SectionStyle = documentStyle;
      }
      else
        SectionStyle = sectionStyle;
    }

    /// <summary>
    /// Applies the dropdown choice to SectionStyle. Position 0 (By Layer) removes any custom
    /// linetype and unsets the index; other positions store the document linetype's index. Either
    /// way the lock text is rebuilt, and the print width is reset to the inherited value or re-read
    /// from the style, depending on resetPrintWidth.
    /// </summary>
    private void ApplyBoundaryLinetypeSelection(bool resetPrintWidth = false)
    {
      var selectedIndex = BoundaryLinetypeSelectedIndex;
      // Position 0 is By Layer; the lock text then comes from the affected layers' linetypes, for
      // example '0.25 mm (Locked by Hidden)' when they all share one.
      if (selectedIndex <= 0)
      {
        SectionStyle.RemoveBoundaryLinetype();
        SectionStyle.BoundaryLinetypeIndex = RhinoMath.UnsetIntIndex;
        BoundaryLinetype = null;
        BoundaryPrintWidthShowSetByCustomLinetype = false;
        var setByByLayer = BuildByLayerLockText();
        BoundaryPrintWidthSetByLinetypeText = setByByLayer;
        if (resetPrintWidth)
        {
          ResetBoundaryPrintWidthToByLayer();
        }
        else
        {
          // Re-assigning the stored width refreshes the change flag and the text mirror; with lock
          // text set, the setter does not write it back to the style.
          BoundaryPlotWeightMillimeters = SectionStyle.BoundaryPlotWeightMillimeters;
        }
        // This branch returns without pushing previews; only the comparison is queued.
        Application.Instance.AsyncInvoke(LinetypesMatch);
        return;
      }
      var item = BoundaryLinetypeItems.ElementAtOrDefault(selectedIndex);
      // An entry whose index no longer resolves to a document linetype leaves the style unchanged.
      var lineType = item != null ? Document?.Linetypes.FindIndex(item.Index) : null;
      if (lineType == null) return;

      SectionStyle.BoundaryLinetypeIndex = item.Index;
      BoundaryLinetype = lineType;
      BoundaryPrintWidthShowSetByCustomLinetype = false;
      // Null lock text, from a linetype without width units, leaves the print width editable.
      var text = BuildSetByLinetypeText(lineType);
      BoundaryPrintWidthSetByLinetypeText = text;
      if (resetPrintWidth)
      {
        ResetBoundaryPrintWidthToByLayer();
      }
      else
      {
        BoundaryPlotWeightMillimeters = SectionStyle.BoundaryPlotWeightMillimeters;
      }
      UpdateLayerPreviews();
      UpdateObjectPreviews();
      Application.Instance.AsyncInvoke(LinetypesMatch);
    }

    /// <summary>
    /// Sets the print width to -10, the inherited By Layer value, which the setter gives no text
    /// mirror, and refreshes the inherited text shown in its place.
    /// </summary>
    private void ResetBoundaryPrintWidthToByLayer()
    {
      BoundaryPrintWidthInheritedText = BuildInheritedPrintWidthText();
      BoundaryPlotWeightMillimeters = -10.0;
    }

    /// <summary>
    /// Edits the custom boundary linetype in a modal dialog and does nothing unless Custom... is
    /// selected. The previous custom linetype and index are captured first so that a cancelled
    /// dialog can restore one of them. While the dialog is open, its live changes are written into
    /// SectionStyle and previewed.
    /// </summary>
    public void ShowCustomBoundaryLinetypeDialog()
    {
      var selectedIndex = CustomLinetypeIndex;
      if (BoundaryLinetypeSelectedIndex != selectedIndex) return;
      var previousLinetype = SectionStyle.GetBoundaryLinetype();
      var previousIndex = SectionStyle.BoundaryLinetypeIndex;
      // Clearing the lock text first lets the width set by RecomputeBoundaryPrintWidthSentinel
      // reach the style.
      BoundaryPrintWidthSetByLinetypeText = null;
      var display = EffectiveBoundaryLinetype(SectionStyle);
      BoundaryLinetype = display;
      RecomputeBoundaryPrintWidthSentinel();
      // The dialog is seeded with a new Linetype built from the displayed one, so the displayed
      // linetype is not the object the dialog edits.
      var seed = display != null ? new Linetype(display) : null;
      var dialog = new Rhino.UI.Forms.LinetypeDialogCustom(Document, seed);
      // Each live change replaces the custom linetype in SectionStyle and pushes previews; on
      // cancel the block below puts the earlier state back.
      dialog.ViewModel.OnLinetypeChanged = (lt) =>
      {
        SectionStyle.SetBoundaryLinetype(lt);
        UpdateLayerPreviews();
        UpdateObjectPreviews();
      };
      dialog.ShowModal(RhinoEtoApp.MainWindow);
      if (dialog.Result != Result.Success)
      {
        // Restore order: the previous custom linetype, else the previous document index, else no
        // linetype at all.
        if (previousLinetype != null)
          SectionStyle.SetBoundaryLinetype(previousLinetype);
        else if (previousIndex != RhinoMath.UnsetIntIndex)
          SectionStyle.BoundaryLinetypeIndex = previousIndex;
        else
        {
          SectionStyle.RemoveBoundaryLinetype();
          SectionStyle.BoundaryLinetypeIndex = RhinoMath.UnsetIntIndex;
        }
        BoundaryLinetype = EffectiveBoundaryLinetype(SectionStyle);
        // The Custom... entry's swatch follows the restored style.
        BoundaryLinetypeItems[selectedIndex].Linetype = SectionStyle.GetBoundaryLinetype();
        RecomputeBoundaryPrintWidthSentinel();
        UpdateLayerPreviews();
        UpdateObjectPreviews();
        return;
      }
      BoundaryLinetype = dialog.ViewModel.Linetype;
      BoundaryLinetypeItems[selectedIndex].Linetype = BoundaryLinetype;
      SectionStyle.SetBoundaryLinetype(BoundaryLinetype);
      // A custom linetype without a millimeter width, or with tapers, puts Print Width into its custom state.
      if (BoundaryLinetype.WidthUnits != Rhino.UnitSystem.Millimeters
            || BoundaryLinetype.GetTaperPoints().Length > 0)
      {
        BoundaryPrintWidthShowSetByCustomLinetype = true;
        // -20 is the custom-linetype sentinel, which BoundaryPlotWeightMillimeters stores without
        // writing to the style.
        BoundaryPlotWeightMillimeters = -20.0;
      }
      else
      {
        BoundaryPrintWidthShowSetByCustomLinetype = false;
        // A plain millimetre width becomes the print width, rounded to four places; for example
        // 0.123456 gives 0.1235.
        BoundaryPlotWeightMillimeters = System.Math.Round(BoundaryLinetype.Width, 4);
      }
      UpdateLayerPreviews();
      UpdateObjectPreviews();
      Application.Instance.AsyncInvoke(LinetypesMatch);
    }

    /// <summary>
    /// Sets BoundaryLinetypeChanged when the linetype index or the linetype content differs from
    /// the baseline. DocumentSectionStyleModified calls it directly; other callers queue it with
    /// AsyncInvoke. Both linetypes are disposed once compared.
    /// </summary>
    private void LinetypesMatch()
    {
      bool type_different = SectionStyle.BoundaryLinetypeIndex != SelectedPreset.BoundaryLinetypeIndex;

      using (var lt1 = SectionStyle.GetBoundaryLinetype())
      using (var lt2 = SelectedPreset.GetBoundaryLinetype())
        BoundaryLinetypeChanged = type_different || !AreLinetypesEqual(lt1, lt2);
        return;
    }

    // Content comparison tolerant of reference-identity asymmetry between
    // SectionStyle.GetBoundaryLinetype() and SelectedPreset.GetBoundaryLinetype().
    // Avoids a spurious "(Changed)" marker on first load.
    public bool AreLinetypesEqual(Linetype lt1, Linetype lt2)
    {
      // Two nulls count as equal through the reference test, and a single null counts as
      // different.
      if (ReferenceEquals(lt1, lt2)) return true;
      if (lt1 is null || lt2 is null) return false;

      // Ids, then names compared case-insensitively, must agree before the pattern and width
      // details are compared.
      if (lt1.Id != lt2.Id) return false;
      if (!string.Equals(lt1.Name, lt2.Name, StringComparison.OrdinalIgnoreCase)) return false;

      // PatternString bakes in WidthUnits and every segment's LengthUnits, so
      // one comparison here covers per-segment unit mismatches.
      if (!string.Equals(lt1.PatternString(true), lt2.PatternString(true), StringComparison.Ordinal)) return false;

      // Widths compare within ZeroTolerance; units, cap style and join style must match exactly.
      if (!RhinoMath.EpsilonEquals(lt1.Width, lt2.Width, RhinoMath.ZeroTolerance)) return false;
      if (lt1.WidthUnits != lt2.WidthUnits) return false;

      if (lt1.LineCapStyle != lt2.LineCapStyle) return false;
      if (lt1.LineJoinStyle != lt2.LineJoinStyle) return false;

      var tp1 = lt1.GetTaperPoints();
      var tp2 = lt2.GetTaperPoints();
      // Taper points compare pairwise in order, and a different count is already a difference.
      if (tp1.Length != tp2.Length) return false;
      for (int i = 0; i < tp1.Length; i++)
      {
        if (!RhinoMath.EpsilonEquals(tp1[i].X, tp2[i].X, RhinoMath.ZeroTolerance)) return false;
        if (!RhinoMath.EpsilonEquals(tp1[i].Y, tp2[i].Y, RhinoMath.ZeroTolerance)) return false;
      }

      return true;
    }

    /// <summary>
    /// Rebuilds BoundaryLinetypeItems from scratch and selects the entry for the given style.
    /// Example: with Continuous, Dashed and Border in the table, the list is By Layer, Continuous,
    /// Border, Dashed, Custom..., so CustomLinetypeIndex is 4.
    /// </summary>
    private void GetBoundaryLineType(SectionStyle sectionStyle)
    {
      BoundaryLinetype = EffectiveBoundaryLinetype(sectionStyle);
      BoundaryLinetypeItems.Clear();
      BoundaryLinetypeItems.Add(new ObjectPropertySourceItem() { Text = m_by_layer, ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromLayer });
      
      if (Document != null)
      {
        // An empty linetype table is filled with the defaults so the dropdown offers more than By
        // Layer and Custom....
        if (Document.Linetypes.Count == 0)
          Document.Linetypes.LoadDefaultLinetypes(true);

        var continuous_linetype = Document.Linetypes.FindName(Document.Linetypes.ContinuousLinetypeName);
        if (continuous_linetype != null)
          BoundaryLinetypeItems.Add(new ObjectPropertySourceItem() { Text = continuous_linetype.Name, Index = continuous_linetype.Index, ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromObject});

        var standard_linetypes = new List<ObjectPropertySourceItem>();

        // Continuous is skipped here because it was already added in second place.
        foreach (var c in Document.Linetypes.Where(c => !c.IsDeleted && !c.IsReference))
        {
          if (continuous_linetype != null && c.Index == continuous_linetype.Index) continue;
          standard_linetypes.Add(new ObjectPropertySourceItem() { Text = c.Name, Index = c.Index, ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromObject});
        }
        // Sorted by displayed name with the default string comparer.
        BoundaryLinetypeItems.AddRange(standard_linetypes.OrderBy(c => c.Text));
      }

      // Custom... is always the last entry and carries the style's custom linetype, which may be
      // null, for its swatch.
      BoundaryLinetypeItems.Add(new ObjectPropertySourceItem() { Text = m_custom, ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromObject, Linetype = sectionStyle.GetBoundaryLinetype() });

      var index = GetBoundaryLinetypeSelectedIndex(sectionStyle);
      BoundaryLinetypeSelectedIndex = index;
      RaisePropertyChanged(nameof(BoundaryLinetypeItems));
    }

    // ---- Custom linetype slot + effective-linetype helpers -----------------

    /// <summary>Dropdown index of the Custom... entry (last entry). Computed, not
    /// a cached field, so it tracks BoundaryLinetypeItems.Count.</summary>
    private int CustomLinetypeIndex => System.Math.Max(0, BoundaryLinetypeItems.Count - 1);

    /// <summary>The linetype in effect: the custom boundary linetype if set,
    /// otherwise the document linetype at the boundary linetype index.</summary>
    private Linetype EffectiveBoundaryLinetype(SectionStyle style)
    {
      // A null style gives null, and so does a style with no custom linetype and an unset index.
      if (style == null) return null;
      // A custom linetype takes priority over the document index even when both are set.
      var custom = style.GetBoundaryLinetype();
      if (custom != null) return custom;
      var index = style.BoundaryLinetypeIndex;
      if (index == RhinoMath.UnsetIntIndex) return null;
      return Document?.Linetypes.FindIndex(index);
    }

    /// <summary>Position of the style's linetype index in BoundaryLinetypeItems;
    /// falls back to CustomLinetypeIndex when a custom linetype is set;
    /// otherwise By Layer (0).</summary>
    private int GetBoundaryLinetypeSelectedIndex(SectionStyle style)
    {
      // The search skips position 0 (By Layer) and the Custom... slot, so it covers only document
      // linetype entries.
      var index = style?.BoundaryLinetypeIndex ?? RhinoMath.UnsetIntIndex;
      if (index != RhinoMath.UnsetIntIndex)
      {
        for (int i = 1; i < CustomLinetypeIndex; i++)
        {
          if (BoundaryLinetypeItems[i].Index == index) return i;
        }
      }
      // Example: index 7 found at position 3 gives 3; index 7 not found but a custom linetype set
      // gives CustomLinetypeIndex; neither gives 0.
      return style?.GetBoundaryLinetype() != null ? CustomLinetypeIndex : 0;
    }

    // ---- Locked cell + sentinel projection ---------------------------------

    /// <summary>Refreshes the "(Locked by ...)" text for the current dropdown
    /// state: By Layer uses the layers' linetypes, Custom... clears it, other
    /// entries use the selected linetype.</summary>
    private void UpdateBoundaryPrintWidthSetByLinetypeText()
    {
      var selectedIndex = BoundaryLinetypeSelectedIndex;
      if (selectedIndex <= 0)
      {
        BoundaryPrintWidthSetByLinetypeText = BuildByLayerLockText();
        return;
      }
      // Any document linetype entry locks the width to that linetype's width, or leaves it
      // unlocked when the linetype has no width units.
      if (selectedIndex != CustomLinetypeIndex)
      {
        BoundaryPrintWidthSetByLinetypeText = BuildSetByLinetypeText(BoundaryLinetype);
        return;
      }
      BoundaryPrintWidthSetByLinetypeText = null;
    }

    /// <summary>
    /// Builds the By Layer lock text from the linetypes of the affected layers: the layer keys in
    /// layer mode, the objects' layers otherwise. Returns null, leaving the width editable, when no
    /// linetype is found or any has no width units. One shared label is returned as is, and
    /// differing labels give the localized varies text. Example: two layers both using a 0.25 mm
    /// Hidden linetype give one label; Hidden and Dashed give the varies text.
    /// </summary>
    private string BuildByLayerLockText()
    {
      if (Document == null) return null;
      var linetypes = (DialogMode == SectionStyleDialogMode.Layer
          ? m_original_layer_data.Select(c => c.Key)
          : m_selected_objects.Where(o => o != null).Select(o => o.Attributes.LayerIndex))
          .Distinct()
          .Select(i => Document.Layers.FindIndex(i))
          .Where(l => l != null)
          .Select(l => Document.Linetypes.FindIndex(l.LinetypeIndex))
          .Where(lt => lt != null)
          .ToList();
      if (linetypes.Count == 0 || linetypes.Any(lt => lt.WidthUnits == Rhino.UnitSystem.None)) return null;

      var labels = linetypes
          .Select(BuildSetByLinetypeText)
          .ToList();
      // True when every label equals the first one.
      if (!labels.Any(l => l != labels[0])) return labels[0];
      return Localization.LocalizeString("(varies) (Locked by Varies)", 4997);
    }

    /// <summary>True when the current style differs from the starting style,
    /// or when there is no starting style.</summary>
    public bool IsSectionModified()
    {
      // Compares each field the dialog edits, plus Index, with StartingStyle. Floating-point
      // values use ZeroTolerance, and the custom linetypes go through AreLinetypesEqual, so two
      // missing linetypes match.
      var starting = StartingStyle;
      if (StartingStyle == null) return true;
      Linetype startingLinetype = starting.GetBoundaryLinetype();
      Linetype current = SectionStyle.GetBoundaryLinetype();
      return
          SectionStyle.HatchIndex != starting.HatchIndex ||
          SectionStyle.HatchPatternColor != starting.HatchPatternColor ||
          SectionStyle.HatchPatternPrintColor != starting.HatchPatternPrintColor ||
          SectionStyle.BackgroundFillMode != starting.BackgroundFillMode ||
          SectionStyle.BackgroundFillColor != starting.BackgroundFillColor ||
          SectionStyle.BackgroundFillPrintColor != starting.BackgroundFillPrintColor ||
          SectionStyle.BoundaryColor != starting.BoundaryColor ||
          SectionStyle.BoundaryPrintColor != starting.BoundaryPrintColor ||
          SectionStyle.BoundaryVisible != starting.BoundaryVisible ||
          !RhinoMath.EpsilonEquals(SectionStyle.BoundaryWidthScale, starting.BoundaryWidthScale, RhinoMath.ZeroTolerance) ||
          !RhinoMath.EpsilonEquals(SectionStyle.BoundaryPlotWeightMillimeters, starting.BoundaryPlotWeightMillimeters, RhinoMath.ZeroTolerance) ||
          !RhinoMath.EpsilonEquals(SectionStyle.HatchPatternPlotWeightMillimeters, starting.HatchPatternPlotWeightMillimeters, RhinoMath.ZeroTolerance) ||
          !RhinoMath.EpsilonEquals(SectionStyle.HatchRotationRadians, starting.HatchRotationRadians, RhinoMath.ZeroTolerance) ||
          !RhinoMath.EpsilonEquals(SectionStyle.HatchScale, starting.HatchScale, RhinoMath.ZeroTolerance) ||
          SectionStyle.SectionFillRule != starting.SectionFillRule ||
          SectionStyle.BoundaryLinetypeIndex != starting.BoundaryLinetypeIndex ||
          !AreLinetypesEqual(startingLinetype, current) ||
          SectionStyle.Index != starting.Index;
    }

    /// <summary>
    /// Recomputes every change flag except BoundaryLinetypeChanged against SelectedPreset, then
    /// queues LinetypesMatch for that one. Setters call it after an edit, so all flags are
    /// refreshed, not just the edited one.
    /// </summary>
    public void ComputeChanges()
    {
      // Hatch indices are integers, so the epsilon comparison acts as an exact comparison.
      HatchIndexChanged = !RhinoMath.EpsilonEquals(SectionStyle.HatchIndex, SelectedPreset.HatchIndex, RhinoMath.ZeroTolerance);
      HatchRotationChanged = !RhinoMath.EpsilonEquals(SectionStyle.HatchRotationRadians, SelectedPreset.HatchRotationRadians, RhinoMath.ZeroTolerance);
      HatchScaleChanged = !RhinoMath.EpsilonEquals(SectionStyle.HatchScale, SelectedPreset.HatchScale, RhinoMath.ZeroTolerance);

      PatternColorChanged = SectionStyle.HatchPatternColor != SelectedPreset.HatchPatternColor;
      PatternPrintColorChanged = SectionStyle.HatchPatternPrintColor != SelectedPreset.HatchPatternPrintColor;

      // The fill counts as changed when either its colour or its mode differs, so switching
      // between None and Viewport with the same stored colour still shows.
      BackfillColorChanged = SectionStyle.BackgroundFillColor != SelectedPreset.BackgroundFillColor || SectionStyle.BackgroundFillMode != SelectedPreset.BackgroundFillMode;
      BackFillPrintColorChanged = SectionStyle.BackgroundFillPrintColor != SelectedPreset.BackgroundFillPrintColor;

      BoundaryColorChanged = SectionStyle.BoundaryColor != SelectedPreset.BoundaryColor;
      BoundaryPrintColorChanged = SectionStyle.BoundaryPrintColor != SelectedPreset.BoundaryPrintColor;

      BoundaryVisibleChanged = SectionStyle.BoundaryVisible != SelectedPreset.BoundaryVisible;
      BoundaryWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.BoundaryWidthScale, SelectedPreset.BoundaryWidthScale, RhinoMath.ZeroTolerance);
      BoundaryPrintWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.BoundaryPlotWeightMillimeters, SelectedPreset.BoundaryPlotWeightMillimeters, RhinoMath.ZeroTolerance);
      HatchPrintWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.HatchPatternPlotWeightMillimeters, SelectedPreset.HatchPatternPlotWeightMillimeters, RhinoMath.ZeroTolerance);
      AllowOpenFillsChanged = SectionStyle.SectionFillRule != SelectedPreset.SectionFillRule;
      Application.Instance.AsyncInvoke(LinetypesMatch);
    }

    /// <summary>
    /// Saves the edited style as a new document style. The suggested name comes from
    /// GetNextAvailableName over the preset names, with the unnamed label first replaced by a
    /// generic base. The typed name must be a valid component name and must not match an existing
    /// style case-insensitively. The style is added inside one undo record, reloaded from the
    /// table, and the preset list is rebuilt.
    /// </summary>
    public void SavePresetMenuClick()
    {
      if (Document == null)
        return;

      var style_name = SectionStyle.Name;

      if (style_name == DefaultName)
      {
        style_name = Localization.LocalizeString("Section Style", 3457);
      }

      // Example: with 'Section Style' and 'Section Style 02' in the list, this suggests 'Section
      // Style 03'.
      style_name = GetNextAvailableName(SectionStylesCollection.Select(c => c.Name).ToList(), style_name);
      var save_dlg = new SaveStyleDialog(style_name);
      if (save_dlg.ShowModal(RhinoEtoApp.MainWindow) != Result.Success)
        return;


      // validate new name
      if (!DocObjects.ModelComponent.IsValidComponentName(save_dlg.StyleName))
      {
        Dialogs.ShowMessage(string.Format(Localization.LocalizeString("{0} is not a valid name.", 3458), save_dlg.StyleName),
            Localization.LocalizeString("Error", 3459), ShowMessageButton.OK, ShowMessageIcon.Error);
        return;
      }
      if (Document.SectionStyles.Any(c => string.Equals(c.Name, save_dlg.StyleName, StringComparison.InvariantCultureIgnoreCase)))
      {
        MessageBox.Show(string.Format(Localization.LocalizeString("Section style name \"{0}\" already exists", 3460), save_dlg.StyleName));
        return;
      }

      SectionStyle.Name = save_dlg.StyleName;
      using (var undo = new RhinoDocUndoRecord(Document, Localization.LocalizeString("Update Section Styles", 3461)))
      {
        // Add returns -1 on failure; the error is shown and the style keeps its new name but is
        // not reloaded.
        int idx = Document.SectionStyles.Add(SectionStyle);
        if (idx == -1)
        {
          Dialogs.ShowMessage(Localization.LocalizeString("Failed to save style changes", 3462),
            Localization.LocalizeString("Error", 3463), ShowMessageButton.OK, ShowMessageIcon.Error);
          return;
        }
        var sectionStyle = Document.SectionStyles.ElementAtOrDefault(idx);
        if (sectionStyle == null)
          return;

        // Loads the stored entry through the setter, which also resets the baseline so nothing
        // shows as changed after saving.
        SectionStyle = sectionStyle;
      }
      // Rebuilt after the undo record closes; LoadSectionStyles selects the entry whose Id
      // matches.
      LoadSectionStyles();
    }

    /// <summary>
    /// Deletes the selected preset from the document table under an undo record, and removes it
    /// from the list only when the table delete succeeds. Afterwards the same position is
    /// reselected (now the next style), or the last position if the deleted one was last, or -1
    /// when the list is empty; the two non-empty reselections are posted with InvokeAsync.
    /// </summary>
    public void DeletePresetMenuClick()
    {
      int original_style = m_selected_section_style_index;
      var styleToDelete = SectionStylesCollection.ElementAtOrDefault(SelectedSectionStyleIndex);
      if (styleToDelete == null) return;
      // A list entry whose Index no longer resolves in the table stops here without changes.
      var docStyle = Document.SectionStyles.FindIndex(styleToDelete.Index);
      if (docStyle == null) return;
      using (var undo = new RhinoDocUndoRecord(Document, Localization.LocalizeString("Delete Section Style", 3464)))
      {
        if (Document.SectionStyles.Delete(docStyle.Index, false))
        {
          SectionStylesCollection.RemoveAt(SelectedSectionStyleIndex);
        }
      }
      if (SectionStylesCollection.Count == 0)
        SelectedSectionStyleIndex = -1;
      else if (original_style < SectionStylesCollection.Count)
        Application.Instance.InvokeAsync(() => SelectedSectionStyleIndex = original_style);
      else
        Application.Instance.InvokeAsync(() => SelectedSectionStyleIndex = SectionStylesCollection.Count - 1);

      SectionStylesCollection.Refresh();
    }

    public void ImportPresetsMenuClick(SectionStyleCommandDialog sectionStyleCommandDialog)
    {
    }

    /// <summary>
    /// Overwrites the document style whose Id matches the edited style; see ModifyCurrentStyle.
    /// </summary>
    public void UpdatePresetMenuClick()
    {
      ModifyCurrentStyle();
    }

    /// <summary>
    /// If SectionStyle already exists in doc, then update it
    /// </summary>
    private bool ModifyCurrentStyle()
    {
      // Looks the style up by Id, resolves its table index and calls Modify between
      // BeginUndoRecord and EndUndoRecord. On success the preset list is rebuilt and the updated
      // entry is selected again, which reloads it through SelectedSectionStyleIndex. Returns true
      // only when the updated entry is found in the rebuilt list.
      var existing_style = Document.SectionStyles.FirstOrDefault(c => c.Id == SectionStyle.Id);
      if (existing_style != null)
      {
        int ss_index = Document.SectionStyles.Find(existing_style.Id, true);
        if (ss_index != -1)
        {
          var undo_id = Document.BeginUndoRecord(Localization.LocalizeString("Modify Section Style", 3465));
          // undo_enabled holds the result of Modify.
          var undo_enabled = Document.SectionStyles.Modify(SectionStyle, ss_index, false);
          Document.EndUndoRecord(undo_id);
          if (undo_enabled)
          {
            LoadSectionStyles();
            var updated = SectionStylesCollection.FirstOrDefault(c => c.Id == existing_style.Id);
            if (updated != null)
            {
              int current_index = SectionStylesCollection.IndexOf(updated);
              if (SectionStylesCollection.ElementAtOrDefault(current_index) != null)
              {
                SelectedSectionStyleIndex = current_index;
                return true;
              }
            }
          }
        }
      }
      return false;
    }

    public bool DocumentSectionStyleModified()
    {
      // A style with an empty Id is not a document style, so it never counts as modified here.
      if (SectionStyle == null)
        return false;

      if (SectionStyle.Id == Guid.Empty)
        return false;

      if (SelectedPreset == null)
        return false;

      // Refresh per-color and width flags before evaluating the aggregate.
      ComputeChanges();
      // Run synchronously because ComputeChanges only queues it, and BoundaryLinetypeChanged must
      // be current for the result below.
      LinetypesMatch();

      // Unlike SectionStyleModified, this aggregate includes the two print width flags.
      bool section_style_modified =
          HatchIndexChanged || PatternColorChanged || PatternPrintColorChanged ||
          HatchRotationChanged || HatchScaleChanged || BackfillColorChanged ||
          BackFillPrintColorChanged || BoundaryColorChanged || BoundaryPrintColorChanged ||
          BoundaryLinetypeChanged || BoundaryVisibleChanged || BoundaryWidthChanged ||
          BoundaryPrintWidthChanged || HatchPrintWidthChanged || AllowOpenFillsChanged;

      return section_style_modified;
    }

    /// <summary>
    /// Aggregates the change flags without recomputing them and leaves out the print width flags.
    /// SectionStyleModifiedColor reads it, and in layer mode each call also pushes the layer
    /// preview.
    /// </summary>
    public bool SectionStyleModified()
    {
      UpdateLayerPreviews();

      bool section_style_modified =
          HatchIndexChanged || HatchRotationChanged || HatchScaleChanged ||
          PatternColorChanged || PatternPrintColorChanged || BackfillColorChanged ||
          BackFillPrintColorChanged || BoundaryColorChanged || BoundaryPrintColorChanged ||
          BoundaryLinetypeChanged || BoundaryVisibleChanged || BoundaryWidthChanged ||
          AllowOpenFillsChanged;

      return section_style_modified;
    }

    /// <summary>
    /// Decides how the dialog's result is used, and returns false only when the overwrite prompt is
    /// cancelled. An edited document style is written back to the table or detached as a custom
    /// copy; an unedited document style is used by index; a custom style is kept, with its name and
    /// Id cleared when it differs from StartingStyle.
    /// </summary>
    public bool OkButtonPressed()
    {
      if (DocumentSectionStyleModified())
      {
        var dlg = new OverwriteDocumentSectionStyle(SectionStyle.Name);
        if (dlg.ShowModal(RhinoEtoApp.MainWindow) != Result.Success) return false;
        if (dlg.OverwriteStyle)
        {
          if (!ModifyCurrentStyle())
          {
            Dialogs.ShowMessage(Localization.LocalizeString("Failed to update the current style.", 3466),
              string.Empty, ShowMessageButton.OK, ShowMessageIcon.Error);
            // A failed update is reported but still returns true, with UseDocumentStyleIndex and
            // DocumentStyleIndex left as they were.
            return true;
          }
          else //<-make sure we are using the updated style
          {
            // The index is looked up again by Id after the modify.
            DocumentStyleIndex = Document.SectionStyles.Find(SectionStyle.Id, true);
            UseDocumentStyleIndex = true;
          }
        }
        else
        {
          // Declining the overwrite keeps the edits as a custom style: the copy has no name, an
          // empty Id and Index -1, and assigning it runs the SectionStyle setter so the baseline
          // matches.
          var ss = new SectionStyle(SectionStyle);
          ss.Name = string.Empty;
          ss.Id = Guid.Empty;
          ss.Index = -1;
          UseDocumentStyleIndex = false;
          DocumentStyleIndex = RhinoMath.UnsetIntIndex;
          SectionStyle = ss;
        }
      }
      else
      {
        // An unedited document style is used by its table index, looked up by Id.
        if (SectionStyle.Id != Guid.Empty)
        {
          DocumentStyleIndex = Document.SectionStyles.Find(SectionStyle.Id, true);
          UseDocumentStyleIndex = true;
          return true;
        }
        else
        {
          UseDocumentStyleIndex = false;
          DocumentStyleIndex = RhinoMath.UnsetIntIndex;
          // A custom style that differs from StartingStyle is replaced by a copy with an empty
          // Name and Id.
          if (IsSectionModified())
          {
            var ss = new SectionStyle(SectionStyle);
            ss.Name = string.Empty;
            ss.Id = Guid.Empty;
            SectionStyle = ss;
          }
          if (SectionStyle == null)
            SectionStyle = StartingStyle;
        }
      }
      return true;
    }

    /// <summary>
    /// Pushes the edited style onto the affected layers through native code and redraws. It runs
    /// only in layer mode and outside setup; the native call is skipped while DocumentStyleIndex is
    /// -1, but the redraw still happens.
    /// </summary>
    public void UpdateLayerPreviews()
    {
      if (m_setup)
        return;

      if (DialogMode != SectionStyleDialogMode.Layer)
        return;

      var indices = m_original_layer_data.Select(c => c.Key).ToArray();

      using (var settings = new Rhino.Runtime.InteropWrappers.SimpleArrayInt(indices))
      {
        IntPtr pints = settings.ConstPointer();
        // SectionStyle is dereferenced here, so it must not be null when a layer preview runs.
        IntPtr currents = SectionStyle.ConstPointer();

        if (DocumentStyleIndex != -1)
          UnsafeNativeMethods.CRhinoLayerUtilities_SetSectionStyle(Document.RuntimeSerialNumber, pints, currents, -1);
      }

      Document.Views.Redraw();
    }

    /// <summary>
    /// Previews a candidate hatch pattern on the layers without writing it to SectionStyle: a
    /// temporary copy gets the pattern's index and is disposed after the native call. Ignored for a
    /// null pattern, during setup, outside layer mode, or while DocumentStyleIndex is -1.
    /// </summary>
    public void UpdateObjectHatchPatternPreview(HatchPattern hatchPattern)
    {
      if (hatchPattern == null || m_setup || DialogMode != SectionStyleDialogMode.Layer || DocumentStyleIndex == -1)
        return;

      var indices = m_original_layer_data.Select(c => c.Key).ToArray();

      using (var settings = new Rhino.Runtime.InteropWrappers.SimpleArrayInt(indices))
      {
        IntPtr pints = settings.ConstPointer();
        using (var section_style = new SectionStyle(SectionStyle))
        {
          section_style.HatchIndex = hatchPattern.Index;
          IntPtr currents = section_style.ConstPointer();
          UnsafeNativeMethods.CRhinoLayerUtilities_SetSectionStyle(Document.RuntimeSerialNumber, pints, currents, -1);
        }
      }
      Document.Views.Redraw();
    }

    /// <summary>
    /// Pushes the edited style onto the selected objects through native code and redraws; runs only
    /// outside layer mode and outside setup. The fourth argument is the integer section-attributes
    /// source, the same parameter RestoreStartUpPreviewStates fills from each object's snapshot,
    /// and the last is the selected preset position.
    /// </summary>
    public void UpdateObjectPreviews()
    {
      if (m_setup)
        return;

      if (DialogMode == SectionStyleDialogMode.Layer)
        return;

      using (var object_settings = new Rhino.Runtime.InternalRhinoObjectArray(m_selected_objects))
      {
        // A null SectionStyle is passed as a zero pointer.
        var currents = SectionStyle != null ? SectionStyle.ConstPointer() : IntPtr.Zero;
        UnsafeNativeMethods.CRhinoObjectAttributes_SetSectionStyle(Document.RuntimeSerialNumber, object_settings.NonConstPointer(), currents, 1, m_selected_section_style_index);
      }
      Document.Views.Redraw();
    }

    /// <summary>
    /// Object-mode counterpart of UpdateObjectHatchPatternPreview: a copy carrying the pattern's
    /// index is sent so SectionStyle keeps its own hatch, and the pattern index is passed as the
    /// last argument.
    /// </summary>
    public void UpdateObjectSelectedHatchObjectPreviews(HatchPattern hatchPattern)
    {
      if (hatchPattern == null || m_setup || DialogMode == SectionStyleDialogMode.Layer)
        return;

      using (var object_settings = new Rhino.Runtime.InternalRhinoObjectArray(m_selected_objects))
      {
        var section_style = new SectionStyle(SectionStyle);
        section_style.HatchIndex = hatchPattern.Index;
        var currents = SectionStyle != null ? section_style.ConstPointer() : IntPtr.Zero;
        UnsafeNativeMethods.CRhinoObjectAttributes_SetSectionStyle(Document.RuntimeSerialNumber, object_settings.NonConstPointer(), currents, 1, hatchPattern.Index);
      }
      Document.Views.Redraw();
    }

    /// <summary>
    /// Undoes previews; skipped during setup. In layer mode the native state saved by the
    /// constructor is restored. Otherwise each selected object gets back the section source, style
    /// index and custom style from its snapshot in m_original_settings, matched by Id.
    /// </summary>
    public void RestoreStartUpPreviewStates()
    {
      if (m_setup)
        return;

      if (DialogMode == SectionStyleDialogMode.Layer)
      {
        UnsafeNativeMethods.CRhinoLayerUtilities_RestoreSectionStyleState(Document.RuntimeSerialNumber);
      }
      if (DialogMode != SectionStyleDialogMode.Layer)
      {
        for (int i = 0; i < m_selected_objects.Count(); i++)
        {
          RhinoObject rhino_object = m_selected_objects.ElementAtOrDefault(i);
          {
            if (rhino_object == null) continue;
              var value = m_original_settings.FirstOrDefault(c => c.Key == rhino_object.Id).Value;
              var style_source = value.SectionAttributesSource;
              var style_index = value.SectionStyleIndex;
              var custom_style = value.GetCustomSectionStyle();
              // Source values outside 0 to 3 are passed as 0.
              int source_int = (int)style_source;
              if (source_int < 0 || source_int > 3)
                source_int = 0;
              using (var object_settings = new Rhino.Runtime.InternalRhinoObjectArray(new RhinoObject[] { rhino_object }))
              {
                // An object without a custom style gets a zero pointer.
                var currents = custom_style != null ? custom_style.ConstPointer() : IntPtr.Zero;

                UnsafeNativeMethods.CRhinoObjectAttributes_SetSectionStyle(Document.RuntimeSerialNumber, object_settings.NonConstPointer(), currents, source_int, style_index);
              } 
          }
        }
      }
    }

    /// <summary>
    /// Strips a trailing space and number from the input to get a base name. It finds the highest
    /// suffix among existing names of the form base or base N, where a bare base counts as 1, and
    /// returns the base with the next number padded to two digits. Examples: 'Wall 7' with 'Wall'
    /// and 'Wall 03' existing gives 'Wall 04'; 'Wall' with no matches gives 'Wall 01'. A suffix is
    /// added even when the input itself is unused.
    /// </summary>
    public static string GetNextAvailableName(List<string> existingNames, string inputName)
    {
      Regex regex = new Regex(@"^(.*?)(?: (\d+))?$");
      Match match = regex.Match(inputName);

      string baseName = match.Success ? match.Groups[1].Value : inputName;

      int maxSuffix = 0;

      // The base is escaped so characters such as '(' or '.' in a name match literally.
      Regex existingRegex = new Regex(@"^" + Regex.Escape(baseName) + @"(?: (\d+))?$");

      foreach (string name in existingNames)
      {
        Match existingMatch = existingRegex.Match(name);
        if (existingMatch.Success)
        {
          // A numeric suffix too large for int fails TryParse and counts as 1.
          if (existingMatch.Groups[1].Success && int.TryParse(existingMatch.Groups[1].Value, out int suffix))
          {
            maxSuffix = System.Math.Max(maxSuffix, suffix);
          }
          else
          {
            maxSuffix = System.Math.Max(maxSuffix, 1);
          }
        }
      }
      // D2 pads to two digits only; suffixes of 100 and above print in full.
      return $"{baseName} {maxSuffix + 1:D2}";
    }

    /// <summary>
    /// Set from the runtime serial number in the constructor; AddDefaultHatchesToHatchTable falls
    /// back to the active document if it is null.
    /// </summary>
    public RhinoDoc Document { get; set; }
    public SectionStyleDialogMode DialogMode { get; set; }

    /// <summary>
    /// Hatch dropdown items: position 0 is the No Hatch Pattern entry with an unset HatchIndex,
    /// followed by one item per non-deleted document pattern.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<Rhino.UI.ViewModels.HatchItem> HatchCollection
    {
      get { return m_hatches; }
      private set { SetProperty(value, ref m_hatches); }
    }
    System.Collections.ObjectModel.ObservableCollection<Rhino.UI.ViewModels.HatchItem> m_hatches;

    /// <summary>
    /// Writes the chosen pattern's HatchIndex into the style and keeps SelectedHatchItem on the
    /// same item. It enables the section options for any real pattern and refreshes flags and
    /// previews; -1, a cleared selection, changes nothing else.
    /// </summary>
    public int HatchPatternSelectedIndex
    {
      get { return m_hatch_pattern_selected_index; }
      set
      {
        if (!SetProperty(value, ref m_hatch_pattern_selected_index))
          return;

        if (value == -1)
          return;

        // When SelectedHatchItem caused this change, it is assigned the same item again, which
        // SetProperty treats as no change, so the two setters stop after one round.
        SelectedHatchItem = HatchCollection[HatchPatternSelectedIndex];
        SectionStyle.HatchIndex = HatchCollection[HatchPatternSelectedIndex].HatchIndex;
        EnableSectionOptions = HatchPatternSelectedIndex > 0;
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    int m_hatch_pattern_selected_index;

    public bool HatchIndexChanged
    {
      get { return m_hatch_index_changed; }
      set
      {
        SetProperty(value, ref m_hatch_index_changed);
        RaisePropertyChanged(nameof(HatchIndexChanged));
        RaisePropertyChanged(nameof(HatchIndexColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_hatch_index_changed;


    public Color HatchIndexColor
    {
      get { return HatchIndexChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// The UI value is in degrees and the style stores radians; for example 90 is stored as about
    /// 1.5708.
    /// </summary>
    public double HatchRotation
    {
      get { return m_hatch_rotation; }
      set
      {
        if (!SetProperty(value, ref m_hatch_rotation))
          return;

        SectionStyle.HatchRotationRadians = RhinoMath.ToRadians(value);
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    double m_hatch_rotation;

    public bool HatchRotationChanged
    {
      get { return m_hatch_rotation_changed; }
      set
      {
        SetProperty(value, ref m_hatch_rotation_changed);
        RaisePropertyChanged(nameof(HatchRotationChanged));
        RaisePropertyChanged(nameof(HatchRotationColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_hatch_rotation_changed;


    public Color HatchRotationColor
    {
      get { return HatchRotationChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Stored unchanged in the style; only a real change triggers the write, the flags and the
    /// preview.
    /// </summary>
    public double HatchScale
    {
      get { return m_hatch_scale; }
      set
      {
        if (!SetProperty(value, ref m_hatch_scale))
          return;

        SectionStyle.HatchScale = value;
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    double m_hatch_scale;

    public bool HatchScaleChanged
    {
      get { return m_hatch_scale_changed; }
      set
      {
        SetProperty(value, ref m_hatch_scale_changed);
        RaisePropertyChanged(nameof(HatchScaleChanged));
        RaisePropertyChanged(nameof(HatchScaleColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_hatch_scale_changed;

    public Color HatchScaleColor
    {
      get { return HatchScaleChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Raised with null event arguments each time SelectedHatchItem actually changes, before the
    /// index is synchronized.
    /// </summary>
    public event PropertyChangedEventHandler SelectedHatchItemChanged;
    /// <summary>
    /// Selects an item by name: the last item with that name wins, and HatchPatternSelectedIndex
    /// moves to it only if it is not already there.
    /// </summary>
    public Rhino.UI.ViewModels.HatchItem SelectedHatchItem
    {
      get { return m_selected_hatch_item; }
      set
      {
        if (!SetProperty(value, ref m_selected_hatch_item))
          return;

        SelectedHatchItemChanged?.Invoke(this, null);

        var selected_hatch = HatchCollection.LastOrDefault(c => c.Name == m_selected_hatch_item.Name);
        if (selected_hatch == null)
          return;

        var index = HatchCollection.IndexOf(selected_hatch);
        var element = HatchCollection.ElementAtOrDefault(index);
        if (element == null)
          return;

        if (index != HatchPatternSelectedIndex)
          HatchPatternSelectedIndex = index;
      }
    }
    Rhino.UI.ViewModels.HatchItem m_selected_hatch_item;

    /// <summary>
    /// Non-null while the hatch picker is open; HatchPatternPicker uses it to focus the open picker
    /// instead of opening a second one.
    /// </summary>
    public HatchGridPopupDialog PickerDialog;
    /// <summary>
    /// Opens the hatch grid picker for host. Each pick selects the item with that name at once. If
    /// the picker closes without success, the item selected before it opened is selected again.
    /// onClose runs unless an already open picker was only focused.
    /// </summary>
    public void HatchPatternPicker(Control host, Action onClose = null)
    {
      if (PickerDialog != null)
      {
        PickerDialog.Focus();
        return;
      }
      var previous_hp = SelectedHatchItem;
      PickerDialog = new HatchGridPopupDialog(SelectedHatchItem, Document, true, false);
      PickerDialog.OnHatchItemSelected += (_, hatchItem) =>
      {
        var selected_hatch = HatchCollection.FirstOrDefault(c => c.Name == hatchItem.Name);
        if (selected_hatch == null) return;
        Application.Instance.InvokeAsync(() => selected_hatch.ResizeImage());

        SelectedHatchItem = selected_hatch;

        var index = HatchCollection.IndexOf(SelectedHatchItem);
        if (HatchCollection.ElementAtOrDefault(index) != null) HatchPatternSelectedIndex = index;
      };
      // PickerDialog is cleared only after ShowSemiModal returns.
      var result = PickerDialog.ShowSemiModal(Document, host);
      PickerDialog = null;

      if (result != Result.Success && previous_hp != null)
      {
        var previous_hatch = HatchCollection.FirstOrDefault(c => c.Name == previous_hp.Name);
        if (previous_hatch != null)
        {
          previous_hatch.ResizeImage();
          SelectedHatchItem = previous_hatch;
          var index = HatchCollection.IndexOf(SelectedHatchItem);
          if (HatchCollection.ElementAtOrDefault(index) != null) HatchPatternSelectedIndex = index;
        }
      }
      onClose?.Invoke();
    }


    /// <summary>
    /// Display colour palette for the pattern: By Object first, then the eight fixed colours, then
    /// Other last; built by GetColorOptions.
    /// </summary>
    public FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> PatternColorItems
    {
      get { return m_pattern_color_items; }
      set { SetProperty(value, ref m_pattern_color_items); }
    }
    FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> m_pattern_color_items;

    /// <summary>
    /// Assigning an item writes its colour into the style and compares it with the baseline; the
    /// item must not be null, since its Color is read.
    /// </summary>
    public Rhino.UI.ObjectProperties.ObjectPropertySourceItem PatternColorItem
    {
      get { return m_pattern_color_item; }
      set
      {
        SetProperty(value, ref m_pattern_color_item);
        SectionStyle.HatchPatternColor = PatternColorItem.Color.ToSystemDrawing();
        PatternColorChanged = value.Color.ToSystemDrawing() != SelectedPreset.HatchPatternColor;
      }
    }
    Rhino.UI.ObjectProperties.ObjectPropertySourceItem m_pattern_color_item;

    /// <summary>
    /// Writes the colour into the style and recomputes all flags; FindPatternColor sets it while
    /// loading.
    /// </summary>
    public Color PatternColor
    {
      get { return m_pattern_color; }
      set
      {
        SetProperty(value, ref m_pattern_color);
        SectionStyle.HatchPatternColor = value.ToSystemDrawing();
        ComputeChanges();
      }
    }
    private Color m_pattern_color;

    /// <summary>
    /// Applies the palette entry at the index; -1 only stores the index, which the Other-colour
    /// handlers use to force a reselection.
    /// </summary>
    public int PatternColorSelectedIndex
    {
      get { return m_pattern_color_selected_index; }
      set
      {
        SetProperty(value, ref m_pattern_color_selected_index);
        if (value == -1)
          return;
        PatternColorItem = PatternColorItems[PatternColorSelectedIndex];
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
        UpdateObjectPreviews();
      }
    }
    int m_pattern_color_selected_index;

    /// <summary>
    /// Handles the Other entry, which is always last. It asks for a colour starting from Other's
    /// current colour, showing the none colour as white and allowing alpha. A colour already in the
    /// palette selects that entry instead; otherwise Other takes the colour and is reselected.
    /// </summary>
    private void SetPatternOtherColor()
    {
      if (PatternColorSelectedIndex != PatternColorItems.Count - 1)
        return;

      var start_color = PatternColorItems.LastOrDefault()?.Color ?? Colors.White;
      var none_colour = Color.FromArgb(255, 255, 255, 0);
      if (start_color == none_colour) start_color = Colors.White;
      var color_dlg = new ColorDialog
      {
        Color = start_color,
        AllowAlpha = true
      };

      if (color_dlg.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok) return;

      var selected_color = color_dlg.Color;
      // Palette entries match only on an exact colour, alpha included.
      var color_item = PatternColorItems.FirstOrDefault(c => c.Color == selected_color);

      if (color_item != null)
      {
        PatternColorSelectedIndex = PatternColorItems.IndexOf(color_item);
        PatternColorItem = PatternColorItems[PatternColorSelectedIndex];
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
        RaisePropertyChanged(nameof(PatternColorItem));

        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(PatternColorSelectedIndex));
        });
        return;
      }

      PatternColorItems[PatternColorItems.Count - 1].Color = selected_color;
      PatternColorItems.Refresh();

      // On macOS the index is not reassigned; only a deferred change notification for it is
      // raised.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(PatternColorSelectedIndex));
        });
      }
      else
      {
        // Going through -1 makes the second assignment a real change, and -1 itself returns from
        // the setter before the style is touched.
        PatternColorSelectedIndex = -1;
        PatternColorSelectedIndex = PatternColorItems.Count - 1;
        PatternColorItem = PatternColorItems[PatternColorItems.Count - 1];
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }

    public bool PatternColorChanged
    {
      get { return m_pattern_color_changed; }
      set
      {
        SetProperty(value, ref m_pattern_color_changed);
        RaisePropertyChanged(nameof(PatternColorChanged));
        RaisePropertyChanged(nameof(PatternTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_pattern_color_changed;

    public Color PatternTextColor
    {
      get { return PatternColorChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Fill palette: Viewport, None, the eight fixed colours and Other, in that order; the Tag
    /// strings 'Viewport' and 'None' select fill modes rather than colours.
    /// </summary>
    public FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> BackFillColorItems { get; set; }

    /// <summary>
    /// Maps the entry's Tag to a fill mode. 'None' and 'Viewport' set that mode and store the none
    /// colour; any other Tag sets SolidColor with the entry's colour. During setup the baseline
    /// receives the same mode, so a loaded fill is not flagged.
    /// </summary>
    public int BackFillColorSelectedIndex
    {
      get { return m_back_fill_color_selected_index; }
      set
      {
        SetProperty(value, ref m_back_fill_color_selected_index);
        if (value == -1)
          return;

        BackFillColorItem = BackFillColorItems[value];

        Color none_colour = Color.FromArgb(255, 255, 255, 0);
        switch (BackFillColorItem.Tag?.ToString())
        {
          case "None":
            SectionStyle.BackgroundFillMode = SectionBackgroundFillMode.None;
            SectionStyle.BackgroundFillColor = none_colour.ToSystemDrawing();
            if (m_setup)
            {
              SelectedPreset.BackgroundFillMode = SectionBackgroundFillMode.None;
              SelectedPreset.BackgroundFillColor = none_colour.ToSystemDrawing();
            }
            break;
          case "Viewport":
            SectionStyle.BackgroundFillMode = SectionBackgroundFillMode.Viewport;
            SectionStyle.BackgroundFillColor = none_colour.ToSystemDrawing();
            if (m_setup)
            {
              SelectedPreset.BackgroundFillMode = SectionBackgroundFillMode.Viewport;
              SelectedPreset.BackgroundFillColor = none_colour.ToSystemDrawing();
            }
            break;
          default:
            SectionStyle.BackgroundFillMode = SectionBackgroundFillMode.SolidColor;
            SectionStyle.BackgroundFillColor = BackFillColorItem.Color.ToSystemDrawing();

            if (m_setup)
            {
              SelectedPreset.BackgroundFillMode = SectionBackgroundFillMode.SolidColor;
              SelectedPreset.BackgroundFillColor = none_colour.ToSystemDrawing();
            }
            break;
        }
        // During setup the baseline's colour ends up equal to the style's, overriding whatever the
        // switch put there.
        if (m_setup)
          SelectedPreset.BackgroundFillColor = SectionStyle.BackgroundFillColor;

        BackfillColorChanged = SectionStyle.BackgroundFillColor != SelectedPreset.BackgroundFillColor || SectionStyle.BackgroundFillMode != SelectedPreset.BackgroundFillMode;
        UpdateObjectPreviews();
      }
    }
    int m_back_fill_color_selected_index;

    /// <summary>
    /// Mirrors the item's colour into BackFillColor only; BackFillColorSelectedIndex is what writes
    /// the style.
    /// </summary>
    public Rhino.UI.ObjectProperties.ObjectPropertySourceItem BackFillColorItem
    {
      get { return m_back_fill_color_item; }
      set
      {
        SetProperty(value, ref m_back_fill_color_item);
        BackFillColor = value.Color;
      }
    }
    Rhino.UI.ObjectProperties.ObjectPropertySourceItem m_back_fill_color_item;

    public Color BackFillColor
    {
      get { return m_back_fill_color; }
      set
      {
        SetProperty(value, ref m_back_fill_color);
      }
    }
    private Color m_back_fill_color;

    public bool BackfillColorChanged
    {
      get { return m_backfill_color_changed; }
      set
      {
        SetProperty(value, ref m_backfill_color_changed);
        RaisePropertyChanged(nameof(BackfillColorChanged));
        RaisePropertyChanged(nameof(BackfillTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_backfill_color_changed;

    public Color BackfillTextColor
    {
      get { return BackfillColorChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Other-colour handler for the fill palette; it acts only when Other, the last entry, is
    /// selected.
    /// </summary>
    public void BackFillOtherColorPicker()
    {
      if (BackFillColorSelectedIndex != BackFillColorItems.Count - 1)
        return;

      var start_color = BackFillColorItems.LastOrDefault()?.Color ?? Colors.White;
      var none_colour = Color.FromArgb(255, 255, 255, 0);
      if (start_color == none_colour) start_color = Colors.White;
      var color_dlg = new ColorDialog
      {
        Color = start_color,
        AllowAlpha = true
      };

      if (color_dlg.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok) return;

      var selected_color = color_dlg.Color;
      var color_item = BackFillColorItems.FirstOrDefault(c => c.Color == selected_color);

      if (color_item != null)
      {
        BackFillColorSelectedIndex = BackFillColorItems.IndexOf(color_item);
        BackFillColorItem = BackFillColorItems[BackFillColorSelectedIndex];
        RaisePropertyChanged(nameof(BackFillColorItem));

        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BackFillColorSelectedIndex));
        });
        return;
      }

      BackFillColorItems[BackFillColorItems.Count - 1].Color = selected_color;
      BackFillColorItems.Refresh();

      // Same macOS split as the pattern handler: macOS gets only a deferred index notification,
      // other platforms reselect through -1.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BackFillColorSelectedIndex));
        });
      }
      else
      {
        BackFillColorSelectedIndex = -1;
        BackFillColorSelectedIndex = BackFillColorItems.Count - 1;
      }
    }
    /// <summary>
    /// Selects the fill entry for a loaded colour and fill mode. When the colour is in the palette,
    /// Viewport and None modes select their own entries and any other mode selects the colour's
    /// entry; when it is not, the colour goes into Other. Example: a Viewport-mode style whose
    /// colour equals a palette entry selects Viewport, not that colour.
    /// </summary>
    private void FindBackFillColor(System.Drawing.Color color)
    {
      var color_item = BackFillColorItems.FirstOrDefault(c => c.Color == color.ToEto());

      if (color_item != null)
      {
        if (SectionStyle.BackgroundFillMode == SectionBackgroundFillMode.Viewport)
        {
          var viewport = BackFillColorItems.FirstOrDefault(c => c.Tag.Equals("Viewport"));
          if (viewport != null)
            BackFillColorSelectedIndex = BackFillColorItems.IndexOf(viewport);
        }
        else if (SectionStyle.BackgroundFillMode == SectionBackgroundFillMode.None)
        {
          var none = BackFillColorItems.FirstOrDefault(c => c.Tag.Equals("None"));
          if (none != null)
            BackFillColorSelectedIndex = BackFillColorItems.IndexOf(none);
        }
        else
          BackFillColorSelectedIndex = BackFillColorItems.IndexOf(color_item);

        BackFillColorItem = BackFillColorItems[BackFillColorSelectedIndex];
        BackFillColor = BackFillColorItem.Color;
        if (BoundaryColorSelectedIndex > 1)
          SectionStyle.BackgroundFillColor = BackFillColor.ToSystemDrawing();
        RaisePropertyChanged(nameof(BackFillColorItem));
        return;
      }

      // A colour missing from the palette is written into Other. Index 1, the None entry, is
      // applied briefly first, and the following assignment to the last position then sets
      // SolidColor with the Other colour.
      BackFillColorItems[BackFillColorItems.Count - 1].Color = color.ToEto();
      BackFillColor = color.ToEto();
      SectionStyle.BackgroundFillColor = BackFillColor.ToSystemDrawing();
      BackFillColorItems.Refresh();
      BackFillColorSelectedIndex = 1;
      BackFillColorSelectedIndex = BackFillColorItems.Count - 1;

      RaisePropertyChanged(nameof(BackFillColorSelectedIndex));
    }


    public bool BoundaryVisible
    {
      get { return m_boundary_visible; }
      set
      {
        if (!SetProperty(value, ref m_boundary_visible))
          return;

        // The flag compares the visibility against the baseline's after the write.
        SectionStyle.BoundaryVisible = value;
        BoundaryVisibleChanged = SectionStyle.BoundaryVisible != SelectedPreset.BoundaryVisible;
        UpdateObjectPreviews();
      }
    }
    bool m_boundary_visible;

    public bool BoundaryVisibleChanged
    {
      get { return m_boundary_visible_changed; }
      set
      {
        SetProperty(value, ref m_boundary_visible_changed);
        RaisePropertyChanged(nameof(BoundaryVisibleChanged));
        RaisePropertyChanged(nameof(BoundaryVisibleTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_boundary_visible_changed;

    public Color BoundaryVisibleTextColor
    {
      get { return BoundaryVisibleChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Stored unchanged; flagged when it differs from the baseline by more than ZeroTolerance.
    /// </summary>
    public double BoundaryWidthScale
    {
      get { return m_boundary_width_scale; }
      set
      {
        if (!SetProperty(value, ref m_boundary_width_scale))
          return;

        SectionStyle.BoundaryWidthScale = value;
        BoundaryWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.BoundaryWidthScale, SelectedPreset.BoundaryWidthScale, RhinoMath.ZeroTolerance);
        UpdateObjectPreviews();
      }
    }
    double m_boundary_width_scale;

    public bool BoundaryWidthChanged
    {
      get { return m_boundary_width_changed; }
      set
      {
        SetProperty(value, ref m_boundary_width_changed);
        RaisePropertyChanged(nameof(BoundaryWidthChanged));
        RaisePropertyChanged(nameof(BoundaryWidthTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_boundary_width_changed;

    public Color BoundaryWidthTextColor
    {
      get { return BoundaryWidthChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Boundary display palette, built like the pattern palette with By Object first and Other
    /// last.
    /// </summary>
    public FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> BoundaryColorItems { get; set; }

    public int BoundaryColorSelectedIndex
    {
      get { return m_boundary_color_selected_index; }
      set
      {
        SetProperty(value, ref m_boundary_color_selected_index);
        if (value == -1)
          return;

        // The item setter computes the flag from the item; it is computed again here after the
        // style is written.
        BoundaryColorItem = BoundaryColorItems[value];
        SectionStyle.BoundaryColor = BoundaryColorItem.Color.ToSystemDrawing();
        BoundaryColorChanged = SectionStyle.BoundaryColor != SelectedPreset.BoundaryColor;
        UpdateObjectPreviews();
      }
    }
    int m_boundary_color_selected_index;

    /// <summary>
    /// Only recomputes the flag; BoundaryColorSelectedIndex and FindBoundaryFillColor write the
    /// style colour.
    /// </summary>
    public Rhino.UI.ObjectProperties.ObjectPropertySourceItem BoundaryColorItem
    {
      get { return m_boundary_color_item; }
      set
      {
        SetProperty(value, ref m_boundary_color_item);
        BoundaryColorChanged = value.Color.ToSystemDrawing() != SelectedPreset.BoundaryColor;
      }
    }
    Rhino.UI.ObjectProperties.ObjectPropertySourceItem m_boundary_color_item;

    /// <summary>
    /// Mirror of the selected boundary colour set by FindBoundaryFillColor; its setter writes
    /// nothing to the style.
    /// </summary>
    public Color BoundaryColor
    {
      get { return m_boundary_color; }
      set
      {
        SetProperty(value, ref m_boundary_color);
      }
    }
    Color m_boundary_color = Colors.White;

    public bool BoundaryColorChanged
    {
      get { return m_boundary_color_changed; }
      set
      {
        SetProperty(value, ref m_boundary_color_changed);
        RaisePropertyChanged(nameof(BoundaryColorChanged));
        RaisePropertyChanged(nameof(BoundaryColorTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_boundary_color_changed;

    public Color BoundaryColorTextColor
    {
      get { return BoundaryColorChanged ? ChangedValueColor : DefaultControlColor; }
    }


    /// <summary>
    /// Other-colour handler for the boundary palette, following the same steps as
    /// SetPatternOtherColor.
    /// </summary>
    private void SetBoundaryOtherColor()
    {
      if (BoundaryColorSelectedIndex != BoundaryColorItems.Count - 1)
        return;

      var start_color = BoundaryColorItems.LastOrDefault()?.Color ?? Colors.White;
      var none_colour = Color.FromArgb(255, 255, 255, 0);
      if (start_color == none_colour) start_color = Colors.White;
      var color_dlg = new ColorDialog
      {
        Color = start_color,
        AllowAlpha = true
      };

      if (color_dlg.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok) return;

      var selected_color = color_dlg.Color;
      var color_item = BoundaryColorItems.FirstOrDefault(c => c.Color == selected_color);

      if (color_item != null)
      {
        BoundaryColorSelectedIndex = BoundaryColorItems.IndexOf(color_item);
        BoundaryColorItem = BoundaryColorItems[BoundaryColorSelectedIndex];
        RaisePropertyChanged(nameof(BoundaryColorItem));

        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BoundaryColorSelectedIndex));
        });
        return;
      }

      BoundaryColorItems[BoundaryColorItems.Count - 1].Color = selected_color;
      BoundaryColorItems.Refresh();

      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BoundaryColorSelectedIndex));
        });
      }
      else
      {
        BoundaryColorSelectedIndex = -1;
        BoundaryColorSelectedIndex = BoundaryColorItems.Count - 1;
      }

      // Queued so the flag is computed after the reassignments above have taken effect, including
      // the deferred macOS notification.
      Application.Instance.AsyncInvoke(() =>
      {
        BoundaryColorChanged = SectionStyle.BoundaryColor != SelectedPreset.BoundaryColor;
      });
    }


    public bool BoundaryPrintWidthChanged
    {
      get { return m_boundary_print_width_changed; }
      set
      {
        SetProperty(value, ref m_boundary_print_width_changed);
        RaisePropertyChanged(nameof(BoundaryPrintWidthChanged));
        RaisePropertyChanged(nameof(BoundaryPrintWidthTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_boundary_print_width_changed;

    public Color BoundaryPrintWidthTextColor
    {
      get { return BoundaryPrintWidthChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Selects the palette entry equal to the colour and mirrors it into BoundaryColor and the
    /// style; an unknown colour goes into Other.
    /// </summary>
    private void FindBoundaryFillColor(Color color)
    {
      var color_item = BoundaryColorItems.FirstOrDefault(c => c.Color == color);

      if (color_item != null)
      {
        BoundaryColorSelectedIndex = BoundaryColorItems.IndexOf(color_item);
        BoundaryColorItem = BoundaryColorItems[BoundaryColorSelectedIndex];
        BoundaryColor = BoundaryColorItem.Color;
        SectionStyle.BoundaryColor = BoundaryColor.ToSystemDrawing();
        RaisePropertyChanged(nameof(BoundaryColorItem));
        return;
      }

      BoundaryColorItems[BoundaryColorItems.Count - 1].Color = color;
      BoundaryColor = color;
      SectionStyle.BoundaryColor = BoundaryColor.ToSystemDrawing();
      BoundaryColorItems.Refresh();
      // Index 1 is applied briefly before the last position, so the final assignment is always a
      // real change.
      BoundaryColorSelectedIndex = 1;
      BoundaryColorSelectedIndex = BoundaryColorItems.Count - 1;
      RaisePropertyChanged(nameof(BoundaryColorSelectedIndex));
    }

    /// <summary>
    /// Same selection-or-Other scheme as FindBoundaryFillColor for the pattern display colour;
    /// setting PatternColor also recomputes all change flags.
    /// </summary>
    private void FindPatternColor(Color color)
    {
      var color_item = PatternColorItems.FirstOrDefault(c => c.Color == color);

      if (color_item != null)
      {
        PatternColorSelectedIndex = PatternColorItems.IndexOf(color_item);
        PatternColorItem = PatternColorItems[PatternColorSelectedIndex];
        PatternColor = PatternColorItem.Color;
        SectionStyle.HatchPatternColor = PatternColor.ToSystemDrawing();
        RaisePropertyChanged(nameof(PatternColorItem));
        return;
      }

      PatternColorItems[PatternColorItems.Count - 1].Color = color;
      PatternColor = color;
      SectionStyle.HatchPatternColor = PatternColor.ToSystemDrawing();
      PatternColorItems.Refresh();
      PatternColorSelectedIndex = 1;
      PatternColorSelectedIndex = PatternColorItems.Count - 1;
      RaisePropertyChanged(nameof(PatternColorSelectedIndex));
    }

    public bool BoundaryPrintWidthVaries
    {
      get { return m_boundary_print_width_varies; }
      set { SetProperty(value, ref m_boundary_print_width_varies); }
    }
    bool m_boundary_print_width_varies;

    /// <summary>
    /// Boundary print width in millimetres with four special values: -10 inherited (By Layer), 0
    /// default, -1 no print and -20 the custom-linetype sentinel. A real change writes the style
    /// unless the value is the sentinel or a linetype lock is active. It then sets the change flag,
    /// updates the text mirror and pushes previews.
    /// </summary>
    public double BoundaryPlotWeightMillimeters
    {
      get { return m_boundary_plot_weight_millimeters; }
      set
      {
        if (SetProperty(value, ref m_boundary_plot_weight_millimeters))
        {

          // Skip the style write for the custom-linetype sentinel or while a
          // linetype locks the print width.
          if (!(value == -20.0 || !string.IsNullOrEmpty(BoundaryPrintWidthSetByLinetypeText)))
          {
            SectionStyle.BoundaryPlotWeightMillimeters = value;
          }
          // Compared through the style's stored value, so a sentinel or locked value that was not
          // written does not by itself mark a change.
          BoundaryPrintWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.BoundaryPlotWeightMillimeters, SelectedPreset.BoundaryPlotWeightMillimeters, RhinoMath.ZeroTolerance);

          // Inherited, default, no-print and sentinel values have no text mirror.
          if (value != -10.0 && value != 0.0 && value != -1.0 && value != -20.0)
          {
            BoundaryPrintWidthText = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
          }
          else
          {
            BoundaryPrintWidthText = null;
          }

          // Notifies bindings of SectionStyle itself, since its stored width may have changed.
          RaisePropertyChanged(nameof(SectionStyle));
          UpdateLayerPreviews();
          UpdateObjectPreviews();
        }
      }
    }
    double m_boundary_plot_weight_millimeters;

    /// <summary>
    /// True while a non-millimetre or tapered custom linetype drives the width, shown with the -20
    /// sentinel.
    /// </summary>
    public bool BoundaryPrintWidthShowSetByCustomLinetype
    {
      get { return m_boundary_print_width_show_set_by_custom_linetype; }
      set
      {
        SetProperty(value, ref m_boundary_print_width_show_set_by_custom_linetype);
      }
    }
    private bool m_boundary_print_width_show_set_by_custom_linetype;

    /// <summary>
    /// Lock text such as '0.25 mm (Locked by Hidden)'. While it is non-empty, a linetype fixes the
    /// width: the width control is disabled and BoundaryPlotWeightMillimeters no longer writes to
    /// the style.
    /// </summary>
    public string BoundaryPrintWidthSetByLinetypeText
    {
      get { return m_boundary_print_width_set_by_linetype_text; }
      set
      {
        if (SetProperty(value, ref m_boundary_print_width_set_by_linetype_text))
          RaisePropertyChanged(nameof(BoundaryPrintWidthEnabled));
      }
    }
    private string m_boundary_print_width_set_by_linetype_text;

    public bool BoundaryPrintWidthEnabled
    {
      get { return string.IsNullOrEmpty(m_boundary_print_width_set_by_linetype_text); }
    }

    /// <summary>Hide the inherited source while the Custom... entry is selected.</summary>
    public bool BoundaryPrintWidthHideInheritedSource
    {
      get { return BoundaryLinetypeSelectedIndex == CustomLinetypeIndex; }
    }

    /// <summary>
    /// Formats the linetype's width in millimetres with two decimals inside the localized lock
    /// text; a null linetype or one with no width units gives null. Unset units mean model units,
    /// or millimetres without a document. Example: width 0.01 in inches is 0.254 mm, shown as '0.25
    /// mm (Locked by …)' with the linetype name.
    /// </summary>
    private string BuildSetByLinetypeText(Linetype linetype)
    {
      if (linetype == null || linetype.WidthUnits == Rhino.UnitSystem.None)
        return null;
      var lengthUnits = (linetype.WidthUnits == Rhino.UnitSystem.Unset)
          ? (Document?.ModelUnitSystem ?? Rhino.UnitSystem.Millimeters)
          : linetype.WidthUnits;
      double factor = RhinoMath.UnitScale(lengthUnits, Rhino.UnitSystem.Millimeters);
      double widthMm = linetype.Width * factor;
      var widthText = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00} mm", widthMm);
      return string.Format(Localization.LocalizeString("{0} (Locked by {1})", 4998), widthText, linetype.Name);
    }

    public string BoundaryPrintWidthInheritedText
    {
      get { return m_boundary_print_width_inherited_text; }
      set { SetProperty(value, ref m_boundary_print_width_inherited_text); }
    }
    private string m_boundary_print_width_inherited_text;

    /// <summary>
    /// Builds the inherited-width text. In layer mode it is always labelled By Layer with the
    /// layers' own plot weights. In object mode it uses each object's plot weight source and
    /// computed plot weight. Returns null without a document or with nothing selected.
    /// </summary>
    private string BuildInheritedPrintWidthText()
    {
      if (Document == null) return null;

      // Layers report their own print width; objects report their computed print width.
      if (DialogMode == SectionStyleDialogMode.Layer)
      {
        var layers = m_original_layer_data.Select(c => c.Key).Distinct()
          .Select(i => Document.Layers.FindIndex(i))
          .Where(l => l != null)
          .ToList();
        if (layers.Count == 0) return null;
        var sourceText = PlotWeightSourceText(ObjectPlotWeightSource.PlotWeightFromLayer);
        // Distinct formatted widths decide the text: one value gives, for example, 'By Layer (0.35
        // mm)', and several give 'By Layer (varies)'.
        var widths = layers.Select(l => FormatPlotWeight(l.PlotWeight)).Distinct().ToList();
        return widths.Count > 1
          ? string.Format(Localization.LocalizeString("{0} (varies)", 5000), sourceText)
          : string.Format(Localization.LocalizeString("{0} ({1})", 5017), sourceText, widths[0]);
      }

      var selected = m_selected_objects.Where(o => o != null).ToList();
      if (selected.Count == 0) return null;
      var sources = selected.Select(o => PlotWeightSourceText(o.Attributes.PlotWeightSource)).Distinct().ToList();
      // Objects with mixed sources give the bare '(varies)'.
      if (sources.Count > 1) return Localization.LocalizeString("(varies)", 2173);
      var widthsObj = selected.Select(o => FormatPlotWeight(o.Attributes.ComputedPlotWeight(Document))).Distinct().ToList();
      return widthsObj.Count > 1
        ? string.Format(Localization.LocalizeString("{0} (varies)", 5000), sources[0])
        : string.Format(Localization.LocalizeString("{0} ({1})", 5017), sources[0], widthsObj[0]);
    }

    /// <summary>
    /// Any source other than object or parent, including layer, is labelled By Layer.
    /// </summary>
    private static string PlotWeightSourceText(ObjectPlotWeightSource source)
    {
      switch (source)
      {
        case ObjectPlotWeightSource.PlotWeightFromObject:
          return Localization.LocalizeString("By Object", 1117);
        case ObjectPlotWeightSource.PlotWeightFromParent:
          return Localization.LocalizeString("By Parent", 2149);
        default:
          return Localization.LocalizeString("By Layer", 4999);
      }
    }

    /// <summary>
    /// Negative widths read as no-print and exactly 0 as default; a value within ZeroTolerance of
    /// 0.0001 is hairline, and anything else prints with two decimals, for example 0.35 as '0.35
    /// mm'.
    /// </summary>
    private static string FormatPlotWeight(double mm)
    {
      if (mm < 0.0)
        return Rhino.UI.Internal.PlotWidth.NoPrintString;
      if (mm == 0.0)
        return Rhino.UI.Internal.PlotWidth.DefaultString;
      if (RhinoMath.EpsilonEquals(mm, 0.0001, RhinoMath.ZeroTolerance))
        return Rhino.UI.Internal.PlotWidth.HairlineString;
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00} mm", mm);
    }

    /// <summary>Applies a picked print width to the custom boundary linetype;
    /// ignored unless the Custom... entry is selected.</summary>
    public void OnUserPickedPrintWidth(double mm)
    {
      // A picked -1 becomes 0 before the checks below.
      if (RhinoMath.EpsilonEquals(mm, -1.0, RhinoMath.ZeroTolerance))
        mm = 0.0;
      // Negative values, and any entry other than Custom..., are ignored.
      if (mm < 0.0 || BoundaryLinetypeSelectedIndex != CustomLinetypeIndex)
      {
        return;
      }
      var lt = SectionStyle.GetBoundaryLinetype();
      if (lt == null) return;
      // Removing tapers and storing the width in millimetres means
      // RecomputeBoundaryPrintWidthSentinel no longer puts this linetype into the -20 sentinel.
      lt.RemoveTaper();
      lt.Width = mm;
      lt.WidthUnits = Rhino.UnitSystem.Millimeters;
      SectionStyle.SetBoundaryLinetype(lt);
      // BoundaryLinetype and the Custom... swatch take the linetype as read back from the style.
      BoundaryLinetype = SectionStyle.GetBoundaryLinetype();
      BoundaryLinetypeItems[CustomLinetypeIndex].Linetype = BoundaryLinetype;
      BoundaryPrintWidthShowSetByCustomLinetype = false;
      UpdateLayerPreviews();
      UpdateObjectPreviews();
    }

    /// <summary>
    /// With Custom... selected, a linetype whose width is not in millimetres, or that has tapers,
    /// puts the print width into the -20 sentinel and shows the custom text. A plain millimetre
    /// linetype instead sets BoundaryPlotWeightMillimeters to its width, rounded to four places.
    /// Other entries leave the print width untouched.
    /// </summary>
    private void RecomputeBoundaryPrintWidthSentinel()
    {
      bool customWidth = null != BoundaryLinetype
          && (BoundaryLinetype.WidthUnits != Rhino.UnitSystem.Millimeters || BoundaryLinetype.GetTaperPoints().Length > 0);
      bool showCustomText = BoundaryLinetypeSelectedIndex == CustomLinetypeIndex && customWidth;
      BoundaryPrintWidthShowSetByCustomLinetype = showCustomText;
      if (showCustomText)
      {
        BoundaryPlotWeightMillimeters = -20.0;
        return;
      }

      // Typed widths must survive the Custom reopen: re-project
      // BoundaryPlotWeightMillimeters from the custom linetype.
      if (BoundaryLinetypeSelectedIndex == CustomLinetypeIndex && null != BoundaryLinetype)
      {
        BoundaryPlotWeightMillimeters = System.Math.Round(BoundaryLinetype.Width, 4);
      }
    }

    /// <summary>
    /// Text mirror of the boundary print width. Text that parses as an invariant-culture number is
    /// stored as the width; other text, including null, leaves the width alone.
    /// </summary>
    public string BoundaryPrintWidthText
    {
      get { return m_boundary_print_width_text; }
      set
      {
        if (!SetProperty(value, ref m_boundary_print_width_text))
          return;
        double mm;
        if (double.TryParse(value, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out mm))
        {
          // Writes the backing field directly, bypassing the lock and sentinel checks, the text
          // update and the previews of BoundaryPlotWeightMillimeters.
          m_boundary_plot_weight_millimeters = mm;
          SectionStyle.BoundaryPlotWeightMillimeters = mm;
          BoundaryPrintWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.BoundaryPlotWeightMillimeters, SelectedPreset.BoundaryPlotWeightMillimeters, RhinoMath.ZeroTolerance);
        }
      }
    }
    string m_boundary_print_width_text;

    public bool HatchPrintWidthVaries
    {
      get { return m_hatch_print_width_varies; }
      set { SetProperty(value, ref m_hatch_print_width_varies); }
    }
    bool m_hatch_print_width_varies = false;

    public bool HatchPrintWidthChanged
    {
      get { return m_hatch_print_width_changed; }
      set
      {
        SetProperty(value, ref m_hatch_print_width_changed);
        RaisePropertyChanged(nameof(HatchPrintWidthChanged));
        RaisePropertyChanged(nameof(HatchPrintWidthTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_hatch_print_width_changed;

    public Color HatchPrintWidthTextColor
    {
      get { return HatchPrintWidthChanged ? ChangedValueColor : DefaultControlColor; }
    }
    /// <summary>
    /// Hatch counterpart of BoundaryPlotWeightMillimeters without the sentinel or the lock: every
    /// real change is written to the style.
    /// </summary>
    public double HatchPatternPlotWeightMillimeters
    {
      get { return m_hatch_plot_weight_millimeters; }
      set
      {
        if (SetProperty(value, ref m_hatch_plot_weight_millimeters))
        {
          SectionStyle.HatchPatternPlotWeightMillimeters = value;
          HatchPrintWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.HatchPatternPlotWeightMillimeters, SelectedPreset.HatchPatternPlotWeightMillimeters, RhinoMath.ZeroTolerance);

          // Inherited, default and no-print values have no text mirror.
          if (value != -10.0 && value != 0.0 && value != -1.0)
          {
            HatchPrintWidthText = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
          }
          else
          {
            HatchPrintWidthText = null;
          }

          RaisePropertyChanged(nameof(SectionStyle));
          UpdateLayerPreviews();
          UpdateObjectPreviews();
        }
      }
    }
    double m_hatch_plot_weight_millimeters;

    /// <summary>
    /// Parsed the same way as BoundaryPrintWidthText; a number goes straight into the backing field
    /// and the style without pushing previews.
    /// </summary>
    public string HatchPrintWidthText
    {
      get { return m_hatch_print_width_text; }
      set
      {
        if (!SetProperty(value, ref m_hatch_print_width_text))
          return;
        double mm;
        if (double.TryParse(value, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out mm))
        {
          m_hatch_plot_weight_millimeters = mm;
          SectionStyle.HatchPatternPlotWeightMillimeters = mm;
          HatchPrintWidthChanged = !RhinoMath.EpsilonEquals(SectionStyle.HatchPatternPlotWeightMillimeters, SelectedPreset.HatchPatternPlotWeightMillimeters, RhinoMath.ZeroTolerance);
        }
      }
    }
    string m_hatch_print_width_text;

    public string HatchPrintWidthInheritedText
    {
      get { return m_hatch_print_width_inherited_text; }
      set { SetProperty(value, ref m_hatch_print_width_inherited_text); }
    }
    string m_hatch_print_width_inherited_text;

    /// <summary>
    /// Pattern print palette, built like the display palette with By Object first and Other last.
    /// </summary>
    public FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> PatternPrintColorItems
    {
      get { return m_pattern_print_color_items; }
      set { SetProperty(value, ref m_pattern_print_color_items); }
    }
    FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> m_pattern_print_color_items;

    public bool PatternPrintColorChanged
    {
      get { return m_pattern_print_color_changed; }
      set
      {
        SetProperty(value, ref m_pattern_print_color_changed);
        RaisePropertyChanged(nameof(PatternPrintColorChanged));
        RaisePropertyChanged(nameof(PatternPrintColorTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_pattern_print_color_changed;

    public Color PatternPrintColorTextColor
    {
      get { return PatternPrintColorChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Stores the item only; PatternPrintColorSelectedIndex and FindPatternPrintColor write the
    /// style.
    /// </summary>
    public Rhino.UI.ObjectProperties.ObjectPropertySourceItem PatternPrintColorItem
    {
      get { return m_pattern_print_color_item; }
      set
      {
        SetProperty(value, ref m_pattern_print_color_item);
      }
    }
    Rhino.UI.ObjectProperties.ObjectPropertySourceItem m_pattern_print_color_item;

    public int PatternPrintColorSelectedIndex
    {
      get { return m_pattern_print_color_idx; }
      set
      {
        SetProperty(value, ref m_pattern_print_color_idx);
        if (value == -1)
          return;

        // The entry's colour becomes the print colour whatever its Tag, and the flag compares it
        // with the baseline.
        PatternPrintColorItem = PatternPrintColorItems[value];
        SectionStyle.HatchPatternPrintColor = PatternPrintColorItem.Color.ToSystemDrawing();
        PatternPrintColorChanged = SectionStyle.HatchPatternPrintColor != SelectedPreset.HatchPatternPrintColor;
        UpdateObjectPreviews();
      }
    }
    int m_pattern_print_color_idx;

    /// <summary>
    /// Other-colour handler for the pattern print palette; the non-macOS path also reassigns
    /// PatternPrintColorItem after reselecting.
    /// </summary>
    private void SetPatternPrintOtherColor()
    {
      if (PatternPrintColorSelectedIndex != PatternPrintColorItems.Count - 1)
        return;

      var start_color = PatternPrintColorItems.LastOrDefault()?.Color ?? Colors.White;
      var none_colour = Color.FromArgb(255, 255, 255, 0);
      if (start_color == none_colour) start_color = Colors.White;
      var color_dlg = new ColorDialog
      {
        Color = start_color,
        AllowAlpha = true
      };

      if (color_dlg.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok) return;

      var selected_color = color_dlg.Color;
      var color_item = PatternPrintColorItems.FirstOrDefault(c => c.Color == selected_color);

      if (color_item != null)
      {
        PatternPrintColorSelectedIndex = PatternPrintColorItems.IndexOf(color_item);
        PatternPrintColorItem = PatternPrintColorItems[PatternPrintColorSelectedIndex];
        RaisePropertyChanged(nameof(PatternPrintColorItem));

        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(PatternPrintColorSelectedIndex));
        });
        return;
      }

      PatternPrintColorItems[PatternPrintColorItems.Count - 1].Color = selected_color;
      PatternPrintColorItems.Refresh();

      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(PatternPrintColorSelectedIndex));
        });
      }
      else
      {
        PatternPrintColorSelectedIndex = -1;
        PatternPrintColorSelectedIndex = PatternPrintColorItems.Count - 1;
        PatternPrintColorItem = PatternPrintColorItems[PatternPrintColorSelectedIndex];
        RaisePropertyChanged(nameof(PatternPrintColorItem));
      }

      // The flag is recomputed after the reassignments above have taken effect.
      Application.Instance.AsyncInvoke(() =>
      {
        PatternPrintColorChanged = SectionStyle.HatchPatternPrintColor != SelectedPreset.HatchPatternPrintColor;
      });
    }

    /// <summary>
    /// Selects the matching print palette entry and writes the colour to the style; an unknown
    /// colour goes into Other.
    /// </summary>
    public void FindPatternPrintColor(Color color)
    {
      var color_item = PatternPrintColorItems.FirstOrDefault(c => c.Color == color);

      if (color_item != null)
      {
        PatternPrintColorSelectedIndex = PatternPrintColorItems.IndexOf(color_item);
        PatternPrintColorItem = PatternPrintColorItems[PatternPrintColorSelectedIndex];
        SectionStyle.HatchPatternPrintColor = color.ToSystemDrawing();
        RaisePropertyChanged(nameof(PatternPrintColorItem));
        return;
      }

      PatternPrintColorItems[PatternPrintColorItems.Count - 1].Color = color;
      PatternPrintColorItems.Refresh();
      // Index 1 is applied briefly before the Other position, so the final assignment is always a
      // real change.
      PatternPrintColorSelectedIndex = 1;
      PatternPrintColorSelectedIndex = PatternPrintColorItems.Count - 1;

      PatternPrintColorItem = PatternPrintColorItems[PatternPrintColorSelectedIndex];
      SectionStyle.HatchPatternPrintColor = color.ToSystemDrawing();
      RaisePropertyChanged(nameof(PatternPrintColorSelectedIndex));
      RaisePropertyChanged(nameof(PatternPrintColorItem));
    }

    public Color BackFillPrintColorTextColor
    {
      get { return BackFillPrintColorChanged ? ChangedValueColor : DefaultControlColor; }
    }

    public bool BackFillPrintColorChanged
    {
      get { return m_backfill_print_color_changed; }
      set
      {
        SetProperty(value, ref m_backfill_print_color_changed);
        RaisePropertyChanged(nameof(BackFillPrintColorChanged));
        RaisePropertyChanged(nameof(BackFillPrintColorTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_backfill_print_color_changed;

    public FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> BackFillPrintColorItems
    {
      get { return m_backfill_print_color_items; }
      set { SetProperty(value, ref m_backfill_print_color_items); }
    }
    FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> m_backfill_print_color_items;

    public Rhino.UI.ObjectProperties.ObjectPropertySourceItem BackFillPrintColorItem
    {
      get { return m_backfill_print_color_item; }
      set
      {
        SetProperty(value, ref m_backfill_print_color_item);
      }
    }
    Rhino.UI.ObjectProperties.ObjectPropertySourceItem m_backfill_print_color_item;

    /// <summary>
    /// Writes the entry's colour as the print fill colour whatever its Tag, so the Viewport and
    /// None entries store their swatch colour.
    /// </summary>
    public int BackFillPrintColorSelectedIndex
    {
      get { return m_backfill_print_color_idx; }
      set
      {
        SetProperty(value, ref m_backfill_print_color_idx);
        if (value == -1)
          return;

        BackFillPrintColorItem = BackFillPrintColorItems[value];
        SectionStyle.BackgroundFillPrintColor = BackFillPrintColorItem.Color.ToSystemDrawing();
        BackFillPrintColorChanged = SectionStyle.BackgroundFillPrintColor != SelectedPreset.BackgroundFillPrintColor;
        UpdateObjectPreviews();
      }
    }
    int m_backfill_print_color_idx;

    /// <summary>
    /// Other-colour handler for the fill print palette, with the same -1 reselection and queued
    /// flag update as the boundary handler.
    /// </summary>
    private void SetBackFillPrintOtherColor()
    {
      if (BackFillPrintColorSelectedIndex != BackFillPrintColorItems.Count - 1)
        return;

      var start_color = BackFillPrintColorItems.LastOrDefault()?.Color ?? Colors.White;
      var none_colour = Color.FromArgb(255, 255, 255, 0);
      if (start_color == none_colour) start_color = Colors.White;
      var color_dlg = new ColorDialog
      {
        Color = start_color,
        AllowAlpha = true
      };

      if (color_dlg.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok) return;

      var selected_color = color_dlg.Color;
      var color_item = BackFillPrintColorItems.FirstOrDefault(c => c.Color == selected_color);

      if (color_item != null)
      {
        BackFillPrintColorSelectedIndex = BackFillPrintColorItems.IndexOf(color_item);
        BackFillPrintColorItem = BackFillPrintColorItems[BackFillPrintColorSelectedIndex];
        RaisePropertyChanged(nameof(BackFillPrintColorItem));

        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BackFillPrintColorSelectedIndex));
        });
        return;
      }

      BackFillPrintColorItems[BackFillPrintColorItems.Count - 1].Color = selected_color;
      BackFillPrintColorItems.Refresh();

      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BackFillPrintColorSelectedIndex));
        });
      }
      else
      {
        BackFillPrintColorSelectedIndex = -1;
        BackFillPrintColorSelectedIndex = BackFillPrintColorItems.Count - 1;

        BackFillPrintColorItem = BackFillPrintColorItems[BackFillPrintColorSelectedIndex];
        RaisePropertyChanged(nameof(BackFillPrintColorItem));
      }
      Application.Instance.AsyncInvoke(() =>
      {
        BackFillPrintColorChanged = SectionStyle.BackgroundFillPrintColor != SelectedPreset.BackgroundFillPrintColor;
      });

    }
    /// <summary>
    /// Selects the matching fill print entry, or writes the colour into Other, and stores it as the
    /// print fill colour.
    /// </summary>
    public void FindBackFillPrintColor(Color color)
    {
      var color_item = BackFillPrintColorItems.FirstOrDefault(c => c.Color == color);

      if (color_item != null)
      {
        BackFillPrintColorSelectedIndex = BackFillPrintColorItems.IndexOf(color_item);
        BackFillPrintColorItem = BackFillPrintColorItems[BackFillPrintColorSelectedIndex];
        SectionStyle.BackgroundFillPrintColor = color.ToSystemDrawing();
        RaisePropertyChanged(nameof(BackFillPrintColorItem));
        return;
      }

      BackFillPrintColorItems[BackFillPrintColorItems.Count - 1].Color = color;
      BackFillPrintColorItems.Refresh();
      BackFillPrintColorSelectedIndex = 1;
      BackFillPrintColorSelectedIndex = BackFillPrintColorItems.Count - 1;

      BackFillPrintColorItem = BackFillPrintColorItems[BackFillPrintColorSelectedIndex];
      SectionStyle.BackgroundFillPrintColor = color.ToSystemDrawing();
      RaisePropertyChanged(nameof(BackFillPrintColorSelectedIndex));
      RaisePropertyChanged(nameof(BackFillPrintColorItem));
    }

    public FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> BoundaryPrintColorItems
    {
      get { return m_boundary_print_color_items; }
      set { SetProperty(value, ref m_boundary_print_color_items); }
    }
    FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> m_boundary_print_color_items;


    public bool BoundaryPrintColorChanged
    {
      get { return m_boundary_print_color_changed; }
      set
      {
        SetProperty(value, ref m_boundary_print_color_changed);
        RaisePropertyChanged(nameof(BoundaryPrintColorChanged));
        RaisePropertyChanged(nameof(BoundaryPrintColorTextColor));
        RaisePropertyChanged(nameof(SectionStyleModifiedColor));
      }
    }
    bool m_boundary_print_color_changed;

    public Color BoundaryPrintColorTextColor
    {
      get { return BoundaryPrintColorChanged ? ChangedValueColor : DefaultControlColor; }
    }

    /// <summary>
    /// Recomputes the flag from the item's colour; the index setter writes the style.
    /// </summary>
    public Rhino.UI.ObjectProperties.ObjectPropertySourceItem BoundaryPrintColorItem
    {
      get { return m_boundary_print_color_item; }
      set
      {
        SetProperty(value, ref m_boundary_print_color_item);
        BoundaryPrintColorChanged = value.Color.ToSystemDrawing() != SelectedPreset.BoundaryPrintColor;
      }
    }
    Rhino.UI.ObjectProperties.ObjectPropertySourceItem m_boundary_print_color_item;

    public int BoundaryPrintColorSelectedIndex
    {
      get { return m_boundary_print_color_idx; }
      set
      {
        SetProperty(value, ref m_boundary_print_color_idx);
        if (value == -1)
          return;

        BoundaryPrintColorItem = BoundaryPrintColorItems[value];
        SectionStyle.BoundaryPrintColor = BoundaryPrintColorItem.Color.ToSystemDrawing();
        BoundaryPrintColorChanged = SectionStyle.BoundaryPrintColor != SelectedPreset.BoundaryPrintColor;
        UpdateObjectPreviews();
      }
    }
    int m_boundary_print_color_idx;

    /// <summary>
    /// Other-colour handler for the boundary print palette.
    /// </summary>
    private void SetBoundaryPrintOtherColor()
    {
      if (BoundaryPrintColorSelectedIndex != BoundaryPrintColorItems.Count - 1)
        return;

      var start_color = BoundaryPrintColorItems.LastOrDefault()?.Color ?? Colors.White;
      var none_colour = Color.FromArgb(255, 255, 255, 0);
      if (start_color == none_colour) start_color = Colors.White;
      var color_dlg = new ColorDialog()
      {
        Color = start_color,
        AllowAlpha = true
      };

      if (color_dlg.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok) return;

      var selected_color = color_dlg.Color;
      var color_item = BoundaryPrintColorItems.FirstOrDefault(c => c.Color == selected_color);

      if (color_item != null)
      {
        BoundaryPrintColorSelectedIndex = BoundaryPrintColorItems.IndexOf(color_item);
        BoundaryPrintColorItem = BoundaryPrintColorItems[BoundaryPrintColorSelectedIndex];
        RaisePropertyChanged(nameof(BoundaryPrintColorItem));

        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BoundaryPrintColorSelectedIndex));
        });
        return;
      }

      BoundaryPrintColorItems[BoundaryPrintColorItems.Count - 1].Color = selected_color;
      BoundaryPrintColorItems.Refresh();

      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        Application.Instance.AsyncInvoke(() =>
        {
          RaisePropertyChanged(nameof(BoundaryPrintColorSelectedIndex));
        });
      }
      else
      {
        BoundaryPrintColorSelectedIndex = -1;
        BoundaryPrintColorSelectedIndex = BoundaryPrintColorItems.Count - 1;
      }

      Application.Instance.AsyncInvoke(() =>
      {
        BoundaryPrintColorChanged = SectionStyle.BoundaryPrintColor != SelectedPreset.BoundaryPrintColor;
      });
    }
    /// <summary>
    /// Selects the matching boundary print entry, or writes the colour into Other, and stores it as
    /// the boundary print colour.
    /// </summary>
    public void FindBoundaryPrintColor(Color color)
    {
      var color_item = BoundaryPrintColorItems.FirstOrDefault(c => c.Color == color);

      if (color_item != null)
      {
        BoundaryPrintColorSelectedIndex = BoundaryPrintColorItems.IndexOf(color_item);
        BoundaryPrintColorItem = BoundaryPrintColorItems[BoundaryPrintColorSelectedIndex];
        SectionStyle.BoundaryPrintColor = color.ToSystemDrawing();
        RaisePropertyChanged(nameof(BoundaryPrintColorItem));
        return;
      }

      BoundaryPrintColorItems[BoundaryPrintColorItems.Count - 1].Color = color;
      BoundaryPrintColorItems.Refresh();
      BoundaryPrintColorSelectedIndex = 1;
      BoundaryPrintColorSelectedIndex = BoundaryPrintColorItems.Count - 1;

      BoundaryPrintColorItem = BoundaryPrintColorItems[BoundaryPrintColorSelectedIndex];
      SectionStyle.BoundaryPrintColor = color.ToSystemDrawing();
      RaisePropertyChanged(nameof(BoundaryPrintColorSelectedIndex));
      RaisePropertyChanged(nameof(BoundaryPrintColorItem));
    }


    /// <summary>
    /// Source mode for the pattern display colour in the picker. Outside setup, a real change
    /// rewrites the style colour through ApplyPatternDisplaySource; all flags are then recomputed
    /// and previews pushed.
    /// </summary>
    public DisplayAndPrintColorSourceMode PatternDisplaySourceMode
    {
      get { return m_pattern_display_source_mode; }
      set
      {
        if (!SetProperty(value, ref m_pattern_display_source_mode))
          return;
        if (!m_setup)
          ApplyPatternDisplaySource();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private DisplayAndPrintColorSourceMode m_pattern_display_source_mode = DisplayAndPrintColorSourceMode.ByLayer;

    /// <summary>
    /// Written to the style only in Color mode and outside setup; in other modes the colour is kept
    /// for a later switch to Color.
    /// </summary>
    public Color PatternDisplayColor
    {
      get { return m_pattern_display_color; }
      set
      {
        if (!SetProperty(value, ref m_pattern_display_color))
          return;
        if (!m_setup && m_pattern_display_source_mode == DisplayAndPrintColorSourceMode.Color)
          SectionStyle.HatchPatternColor = value.ToSystemDrawing();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private Color m_pattern_display_color;

    /// <summary>
    /// Print counterpart of PatternDisplaySourceMode, applied through ApplyPatternPrintSource.
    /// </summary>
    public DisplayAndPrintColorSourceMode PatternPrintSourceMode
    {
      get { return m_pattern_print_source_mode; }
      set
      {
        if (!SetProperty(value, ref m_pattern_print_source_mode))
          return;
        if (!m_setup)
          ApplyPatternPrintSource();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private DisplayAndPrintColorSourceMode m_pattern_print_source_mode = DisplayAndPrintColorSourceMode.ByLayer;

    public Color PatternPrintColorValue
    {
      get { return m_pattern_print_color_value; }
      set
      {
        if (!SetProperty(value, ref m_pattern_print_color_value))
          return;
        if (!m_setup && m_pattern_print_source_mode == DisplayAndPrintColorSourceMode.Color)
          SectionStyle.HatchPatternPrintColor = value.ToSystemDrawing();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private Color m_pattern_print_color_value;

    /// <summary>
    /// Starts as Viewport; outside setup a change sets the fill mode through
    /// ApplyBackFillDisplaySource.
    /// </summary>
    public DisplayAndPrintColorSourceMode BackFillDisplaySourceMode
    {
      get { return m_backfill_display_source_mode; }
      set
      {
        if (!SetProperty(value, ref m_backfill_display_source_mode))
          return;
        if (!m_setup)
          ApplyBackFillDisplaySource();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private DisplayAndPrintColorSourceMode m_backfill_display_source_mode = DisplayAndPrintColorSourceMode.Viewport;

    /// <summary>
    /// In Color mode a fill colour also forces the SolidColor fill mode.
    /// </summary>
    public Color BackFillDisplayColor
    {
      get { return m_backfill_display_color; }
      set
      {
        if (!SetProperty(value, ref m_backfill_display_color))
          return;
        if (!m_setup && m_backfill_display_source_mode == DisplayAndPrintColorSourceMode.Color)
        {
          SectionStyle.BackgroundFillMode = SectionBackgroundFillMode.SolidColor;
          SectionStyle.BackgroundFillColor = value.ToSystemDrawing();
        }
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private Color m_backfill_display_color;

    public DisplayAndPrintColorSourceMode BackFillPrintSourceMode
    {
      get { return m_backfill_print_source_mode; }
      set
      {
        if (!SetProperty(value, ref m_backfill_print_source_mode))
          return;
        if (!m_setup)
          ApplyBackFillPrintSource();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private DisplayAndPrintColorSourceMode m_backfill_print_source_mode = DisplayAndPrintColorSourceMode.Viewport;

    /// <summary>
    /// Written to the style only in Color mode and outside setup.
    /// </summary>
    public Color BackFillPrintColorValue
    {
      get { return m_backfill_print_color_value; }
      set
      {
        if (!SetProperty(value, ref m_backfill_print_color_value))
          return;
        if (!m_setup && m_backfill_print_source_mode == DisplayAndPrintColorSourceMode.Color)
          SectionStyle.BackgroundFillPrintColor = value.ToSystemDrawing();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private Color m_backfill_print_color_value;

    /// <summary>
    /// Boundary display source; outside setup it is applied through ApplyBoundaryDisplaySource.
    /// </summary>
    public DisplayAndPrintColorSourceMode BoundaryDisplaySourceMode
    {
      get { return m_boundary_display_source_mode; }
      set
      {
        if (!SetProperty(value, ref m_boundary_display_source_mode))
          return;
        if (!m_setup)
          ApplyBoundaryDisplaySource();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private DisplayAndPrintColorSourceMode m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.ByLayer;

    public Color BoundaryDisplayColorValue
    {
      get { return m_boundary_display_color_value; }
      set
      {
        if (!SetProperty(value, ref m_boundary_display_color_value))
          return;
        if (!m_setup && m_boundary_display_source_mode == DisplayAndPrintColorSourceMode.Color)
          SectionStyle.BoundaryColor = value.ToSystemDrawing();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private Color m_boundary_display_color_value;

    public DisplayAndPrintColorSourceMode BoundaryPrintSourceMode
    {
      get { return m_boundary_print_source_mode; }
      set
      {
        if (!SetProperty(value, ref m_boundary_print_source_mode))
          return;
        if (!m_setup)
          ApplyBoundaryPrintSource();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private DisplayAndPrintColorSourceMode m_boundary_print_source_mode = DisplayAndPrintColorSourceMode.ByLayer;

    public Color BoundaryPrintColorValue
    {
      get { return m_boundary_print_color_value; }
      set
      {
        if (!SetProperty(value, ref m_boundary_print_color_value))
          return;
        if (!m_setup && m_boundary_print_source_mode == DisplayAndPrintColorSourceMode.Color)
          SectionStyle.BoundaryPrintColor = value.ToSystemDrawing();
        ComputeChanges();
        UpdateObjectPreviews();
      }
    }
    private Color m_boundary_print_color_value;

    /// <summary>
    /// Color writes the kept colour. ByLayer and ByObject both write white with zero alpha, which
    /// SyncPickerPropertiesFromSectionStyle reads back as ByLayer unless the colour equals the
    /// palette's By Object entry. Other modes leave the colour as it is.
    /// </summary>
    private void ApplyPatternDisplaySource()
    {
      switch (m_pattern_display_source_mode)
      {
        case DisplayAndPrintColorSourceMode.Color:
          SectionStyle.HatchPatternColor = m_pattern_display_color.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.ByLayer:
        case DisplayAndPrintColorSourceMode.ByObject:
          var clear = Colors.White;
          clear.A = 0;
          SectionStyle.HatchPatternColor = clear.ToSystemDrawing();
          break;
      }
    }

    private void ApplyPatternPrintSource()
    {
      switch (m_pattern_print_source_mode)
      {
        case DisplayAndPrintColorSourceMode.Color:
          SectionStyle.HatchPatternPrintColor = m_pattern_print_color_value.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.ByLayer:
        case DisplayAndPrintColorSourceMode.ByObject:
          var clear = Colors.White;
          clear.A = 0;
          SectionStyle.HatchPatternPrintColor = clear.ToSystemDrawing();
          break;
      }
    }

    /// <summary>
    /// None and Viewport change only the fill mode and keep the stored colour; Color sets
    /// SolidColor and the kept colour; other modes do nothing.
    /// </summary>
    private void ApplyBackFillDisplaySource()
    {
      switch (m_backfill_display_source_mode)
      {
        case DisplayAndPrintColorSourceMode.None:
          SectionStyle.BackgroundFillMode = SectionBackgroundFillMode.None;
          break;
        case DisplayAndPrintColorSourceMode.Viewport:
          SectionStyle.BackgroundFillMode = SectionBackgroundFillMode.Viewport;
          break;
        case DisplayAndPrintColorSourceMode.Color:
          SectionStyle.BackgroundFillMode = SectionBackgroundFillMode.SolidColor;
          SectionStyle.BackgroundFillColor = m_backfill_display_color.ToSystemDrawing();
          break;
      }
    }

    /// <summary>
    /// Every mode except Color stores a zero-alpha white print fill colour.
    /// </summary>
    private void ApplyBackFillPrintSource()
    {
      switch (m_backfill_print_source_mode)
      {
        case DisplayAndPrintColorSourceMode.Color:
          SectionStyle.BackgroundFillPrintColor = m_backfill_print_color_value.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.ByLayer:
        case DisplayAndPrintColorSourceMode.ByObject:
        case DisplayAndPrintColorSourceMode.Viewport:
        case DisplayAndPrintColorSourceMode.None:
          var clear = Colors.White;
          clear.A = 0;
          SectionStyle.BackgroundFillPrintColor = clear.ToSystemDrawing();
          break;
      }
    }

    private void ApplyBoundaryDisplaySource()
    {
      switch (m_boundary_display_source_mode)
      {
        case DisplayAndPrintColorSourceMode.Color:
          SectionStyle.BoundaryColor = m_boundary_display_color_value.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.ByLayer:
        case DisplayAndPrintColorSourceMode.ByObject:
          var clear = Colors.White;
          clear.A = 0;
          SectionStyle.BoundaryColor = clear.ToSystemDrawing();
          break;
      }
    }

    private void ApplyBoundaryPrintSource()
    {
      switch (m_boundary_print_source_mode)
      {
        case DisplayAndPrintColorSourceMode.Color:
          SectionStyle.BoundaryPrintColor = m_boundary_print_color_value.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.ByLayer:
        case DisplayAndPrintColorSourceMode.ByObject:
          var clear = Colors.White;
          clear.A = 0;
          SectionStyle.BoundaryPrintColor = clear.ToSystemDrawing();
          break;
      }
    }

    /// <summary>
    /// Maps layer to ByLayer and parent to ByObject; every other source becomes Color.
    /// </summary>
    public static DisplayAndPrintColorSourceMode FromObjectColorSource(ObjectColorSource src)
    {
      switch (src)
      {
        case ObjectColorSource.ColorFromLayer: return DisplayAndPrintColorSourceMode.ByLayer;
        case ObjectColorSource.ColorFromParent: return DisplayAndPrintColorSourceMode.ByObject;
        default: return DisplayAndPrintColorSourceMode.Color;
      }
    }

    public static DisplayAndPrintColorSourceMode FromPlotColorSource(ObjectPlotColorSource src)
    {
      switch (src)
      {
        case ObjectPlotColorSource.PlotColorFromLayer: return DisplayAndPrintColorSourceMode.ByLayer;
        case ObjectPlotColorSource.PlotColorFromParent: return DisplayAndPrintColorSourceMode.ByObject;
        default: return DisplayAndPrintColorSourceMode.Color;
      }
    }

    /// <summary>
    /// An unrecognised fill mode is treated as Viewport.
    /// </summary>
    public static DisplayAndPrintColorSourceMode FromBackFillMode(SectionBackgroundFillMode mode)
    {
      switch (mode)
      {
        case SectionBackgroundFillMode.None: return DisplayAndPrintColorSourceMode.None;
        case SectionBackgroundFillMode.Viewport: return DisplayAndPrintColorSourceMode.Viewport;
        case SectionBackgroundFillMode.SolidColor: return DisplayAndPrintColorSourceMode.Color;
        default: return DisplayAndPrintColorSourceMode.Viewport;
      }
    }

    /// <summary>
    /// Derives each picker's mode and colour from SectionStyle and the palettes. It writes the
    /// backing fields directly, so no Apply* call, flag recomputation or preview runs, then raises
    /// notifications. For pattern and boundary colours, an exact match with the By Object entry
    /// gives ByObject, zero alpha gives ByLayer and anything else gives Color. The kept colour is
    /// the style's in Color mode and black otherwise.
    /// </summary>
    public void SyncPickerPropertiesFromSectionStyle()
    {
      var activePattern = PatternColorItems.FirstOrDefault(c => c.Color == SectionStyle.HatchPatternColor.ToEto());
      m_pattern_display_source_mode = (activePattern?.Tag?.ToString() == "ByObject")
        ? DisplayAndPrintColorSourceMode.ByObject
        : SectionStyle.HatchPatternColor.A == 0 ? DisplayAndPrintColorSourceMode.ByLayer : DisplayAndPrintColorSourceMode.Color;
      m_pattern_display_color = m_pattern_display_source_mode == DisplayAndPrintColorSourceMode.Color
        ? SectionStyle.HatchPatternColor.ToEto() : Colors.Black;
      RaisePropertyChanged(nameof(PatternDisplaySourceMode));
      RaisePropertyChanged(nameof(PatternDisplayColor));

      var activePrintPattern = PatternPrintColorItems.FirstOrDefault(c => c.Color == SectionStyle.HatchPatternPrintColor.ToEto());
      m_pattern_print_source_mode = (activePrintPattern?.Tag?.ToString() == "ByObject")
        ? DisplayAndPrintColorSourceMode.ByObject
        : SectionStyle.HatchPatternPrintColor.A == 0 ? DisplayAndPrintColorSourceMode.ByLayer : DisplayAndPrintColorSourceMode.Color;
      m_pattern_print_color_value = m_pattern_print_source_mode == DisplayAndPrintColorSourceMode.Color
        ? SectionStyle.HatchPatternPrintColor.ToEto() : Colors.Black;
      RaisePropertyChanged(nameof(PatternPrintSourceMode));
      RaisePropertyChanged(nameof(PatternPrintColorValue));

      m_backfill_display_source_mode = FromBackFillMode(SectionStyle.BackgroundFillMode);
      m_backfill_display_color = m_backfill_display_source_mode == DisplayAndPrintColorSourceMode.Color
        ? SectionStyle.BackgroundFillColor.ToEto() : Colors.Black;
      RaisePropertyChanged(nameof(BackFillDisplaySourceMode));
      RaisePropertyChanged(nameof(BackFillDisplayColor));

      var activeBackFillPrint = BackFillPrintColorItems.FirstOrDefault(c => c.Color == SectionStyle.BackgroundFillPrintColor.ToEto());
      var backfillPrintTag = activeBackFillPrint?.Tag?.ToString();
      // A fill mode of None makes the print mode ByParent; a print colour matching the None or
      // Viewport entry gives Viewport; anything else, including no match, gives Color.
      m_backfill_print_source_mode =
        SectionStyle.BackgroundFillMode == SectionBackgroundFillMode.None
          ? DisplayAndPrintColorSourceMode.ByParent
          : (backfillPrintTag == "None" || backfillPrintTag == "Viewport")
              ? DisplayAndPrintColorSourceMode.Viewport
              : DisplayAndPrintColorSourceMode.Color;
      m_backfill_print_color_value = m_backfill_print_source_mode == DisplayAndPrintColorSourceMode.Color
        ? SectionStyle.BackgroundFillPrintColor.ToEto() : Colors.Black;
      RaisePropertyChanged(nameof(BackFillPrintSourceMode));
      RaisePropertyChanged(nameof(BackFillPrintColorValue));

      var activeBoundary = BoundaryColorItems.FirstOrDefault(c => c.Color == SectionStyle.BoundaryColor.ToEto());
      m_boundary_display_source_mode = (activeBoundary?.Tag?.ToString() == "ByObject")
        ? DisplayAndPrintColorSourceMode.ByObject
        : SectionStyle.BoundaryColor.A == 0 ? DisplayAndPrintColorSourceMode.ByLayer : DisplayAndPrintColorSourceMode.Color;
      m_boundary_display_color_value = m_boundary_display_source_mode == DisplayAndPrintColorSourceMode.Color
        ? SectionStyle.BoundaryColor.ToEto() : Colors.Black;
      RaisePropertyChanged(nameof(BoundaryDisplaySourceMode));
      RaisePropertyChanged(nameof(BoundaryDisplayColorValue));

      var activeBoundaryPrint = BoundaryPrintColorItems.FirstOrDefault(c => c.Color == SectionStyle.BoundaryPrintColor.ToEto());
      m_boundary_print_source_mode = (activeBoundaryPrint?.Tag?.ToString() == "ByObject")
        ? DisplayAndPrintColorSourceMode.ByObject
        : SectionStyle.BoundaryPrintColor.A == 0 ? DisplayAndPrintColorSourceMode.ByLayer : DisplayAndPrintColorSourceMode.Color;
      m_boundary_print_color_value = m_boundary_print_source_mode == DisplayAndPrintColorSourceMode.Color
        ? SectionStyle.BoundaryPrintColor.ToEto() : Colors.Black;
      RaisePropertyChanged(nameof(BoundaryPrintSourceMode));
      RaisePropertyChanged(nameof(BoundaryPrintColorValue));
    }

    /// <summary>
    /// Builds HatchCollection: first the No Hatch Pattern entry with a 64 by 20 outline bitmap and
    /// an unset index. Then the default patterns are loaded into the document and each non-deleted
    /// document pattern is appended. An exception is reported through HostUtils and keeps whatever
    /// was added so far.
    /// </summary>
    private void LoadHatchCollection()
    {
      try
      {
        HatchCollection = new System.Collections.ObjectModel.ObservableCollection<Rhino.UI.ViewModels.HatchItem>();

        var image_size = new Size(64, 20);

        var bitmap = GetNoneBitmap(image_size, System.Drawing.SystemColors.ControlText.ToEto(), System.Drawing.SystemColors.ControlText.ToEto());
        HatchCollection.Add(new Rhino.UI.ViewModels.HatchItem() { Name = m_no_hatch_pattern, Image = bitmap, HatchIndex = RhinoMath.UnsetIntIndex });

        AddDefaultHatchesToHatchTable();

        foreach (var c in Document.HatchPatterns.Where(c => !c.IsDeleted))
        {
          HatchCollection.Add(new Rhino.UI.ViewModels.HatchItem() { HatchPattern = c });
        }
      }
      catch (Exception ex)
      {
        Rhino.Runtime.HostUtils.DebugString("Exception caught during HatchObjectPropertiesViewModel LoadHatchCollection");
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Builds a colour palette whose last entry is always Other, holding otherColor, with the none
    /// colour turned into white. useByObject puts By Object first, otherwise None goes first;
    /// includeViewport adds Viewport, second after By Object or first before None. Example:
    /// Viewport without By Object gives Viewport, None, eight colours, Other. The special entries
    /// use the default style's boundary colour as their swatch.
    /// </summary>
    private FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem> GetColorOptions(Color otherColor, bool includeViewport, bool useByObject, bool useDiamond = false)
    {
      if (otherColor == Color.FromArgb(255, 255, 255, 0))
        otherColor = Colors.White;

      var palette = new FilterCollection<Rhino.UI.ObjectProperties.ObjectPropertySourceItem>()
        {
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_black, Color = Colors.Black, Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_white, Color = Colors.White, Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_red, Color = Colors.Red, Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_yellow, Color = Colors.Yellow, Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_green, Color = Color.FromArgb(0, 255, 0, 255), Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_cyan, Color = Colors.Cyan, Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_blue, Color = Colors.Blue, Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_magenta, Color = Colors.Magenta, Tag = "SolidColor" },
          new Rhino.UI.ObjectProperties.ObjectPropertySourceItem(){ UseDiamondSwatch = useDiamond, Text = m_other, Color = otherColor, Tag = "SolidColor" },
        };

      var appended_color = new SectionStyle().BoundaryColor.ToEto();

      if (useByObject)
      {
        // By Object leads the list when useByObject is true, otherwise None does.
        palette.Insert(0, new Rhino.UI.ObjectProperties.ObjectPropertySourceItem() { UseDiamondSwatch = useDiamond, Text = m_by_object, Tag = "ByObject", Color = appended_color, ObjectColorSource = ObjectColorSource.ColorFromParent });
      }
      else
      {
        palette.Insert(0, new Rhino.UI.ObjectProperties.ObjectPropertySourceItem() { UseDiamondSwatch = useDiamond, Text = m_none, Tag = "None", Color = appended_color, ObjectColorSource = ObjectColorSource.ColorFromParent });
      }

      if (includeViewport && useByObject)
      {
        palette.Insert(1, new Rhino.UI.ObjectProperties.ObjectPropertySourceItem() { Text = m_viewport, Color = appended_color, Tag = "Viewport", ObjectColorSource = ObjectColorSource.ColorFromParent });
      }
      else if (includeViewport)
      {
        palette.Insert(0, new Rhino.UI.ObjectProperties.ObjectPropertySourceItem() { Text = m_viewport, Color = appended_color, Tag = "Viewport", ObjectColorSource = ObjectColorSource.ColorFromParent });
      }

      return palette;
    }

    /// <summary>
    /// Draws the No Hatch Pattern swatch: a control-background fill and a one-pixel outline, with
    /// width and height reduced by one so the right and bottom edges fall inside the bitmap.
    /// </summary>
    private Bitmap GetNoneBitmap(Size size, Color drawColor, Color outlineColor)
    {
      Bitmap bitmap = new Bitmap(size, PixelFormat.Format32bppRgb);
      using (Graphics graphics = new Graphics(bitmap))
      {
        Pen outlinePen = new Pen(SystemColors.ControlText, 1.0f);

        RectangleF clipRectangle = graphics.ClipBounds;
        graphics.FillRectangle(SystemColors.ControlBackground, clipRectangle);

        clipRectangle.Width = clipRectangle.Width - 1.0f;
        clipRectangle.Height = clipRectangle.Height - 1.0f;

        graphics.DrawRectangle(outlinePen, clipRectangle);
      }
      return bitmap;
    }

    /// <summary>
    /// Rebuilds the preset list from the document's non-deleted, named styles, sorted
    /// case-insensitively, with a custom slot at position 0, then selects the entry for the edited
    /// style. Exceptions are swallowed, leaving whatever was built.
    /// </summary>
    public void LoadSectionStyles()
    {
      try
      {
        if (Document?.SectionStyles == null)
          return;

        SectionStylesCollection = new FilterCollection<SectionStyle>();
        foreach (var style in Document.SectionStyles.Where(c => !c.IsDeleted && c.Name != null).OrderBy(c => c.Name.ToLowerInvariant()).ToList())
        {
          SectionStylesCollection.Add(style);
        }

        RaisePropertyChanged(nameof(SectionStylesCollection));

        // An unnamed style is given DefaultName, which the check below relies on.
        if (string.IsNullOrEmpty(SectionStyle.Name))
          SectionStyle.Name = DefaultName;

        // Slot 0 holds the edited style itself when it is an unsaved style with the default name,
        // and otherwise a fresh placeholder named DefaultName.
        if ((SectionStyle.Index < 0 && SectionStyle.Name == DefaultName))
          SectionStylesCollection.Insert(0, SectionStyle);
        else
          SectionStylesCollection.Insert(0, new SectionStyle() { Name = DefaultName });


        // Selecting by Id reloads the style through SelectedSectionStyleIndex when the position
        // changes; no match selects slot 0.
        var selected_preset = SectionStylesCollection.FirstOrDefault(c => c.Id == SectionStyle.Id);
        if (selected_preset != null)
        {
          SelectedSectionStyleIndex = SectionStylesCollection.IndexOf(selected_preset);
        }
        else
        {
          SelectedSectionStyleIndex = 0;
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Falls back to the active document when Document is null, then loads the default hatch
    /// patterns into it.
    /// </summary>
    private void AddDefaultHatchesToHatchTable()
    {
      if (Document == null)
        Document = RhinoDoc.ActiveDoc;
      HatchGrid.LoadDefaultHatchPatterns(Document, false);
    }

    /// <summary>
    /// Reference for IsSectionModified; the constructor replaces it with a copy of an unsaved
    /// starting style.
    /// </summary>
    public SectionStyle StartingStyle = new SectionStyle();

    /// <summary>
    /// Asks the user to pick an object and copies the hatch pattern, rotation and scale of its
    /// custom section style into the edited style. An object without a custom style, or whose
    /// pattern is not in HatchCollection, resets to No Hatch Pattern, 0 degrees and scale 1. Any
    /// result other than an object returns without changes.
    /// </summary>
    public void Match()
    {
      using (GetObject go = new GetObject())
      {
        go.SetCommandPrompt(Localization.LocalizeString("Select objects to copy section hatches", 1228));
        go.Get();

        if (go.Result() != Rhino.Input.GetResult.Object)
          return;

        var selected_section_style = go.Object(0).Object().Attributes.GetCustomSectionStyle();
        int hatch_index = selected_section_style?.HatchIndex ?? RhinoMath.UnsetIntIndex;

        var hatch = HatchCollection.FirstOrDefault(c => c.HatchPattern?.Index == hatch_index);
        if (hatch == null)
        {
          HatchPatternSelectedIndex = 0;
          HatchRotation = 0.0;
          // Scale goes straight into the style, bypassing the HatchScale property and so its
          // change flag and preview.
          SectionStyle.HatchScale = 1.0;
        }
        else
        {
          HatchPatternSelectedIndex = HatchCollection.IndexOf(hatch);
          HatchRotation = RhinoMath.ToDegrees(selected_section_style?.HatchRotationRadians ?? 0.0);
          SectionStyle.HatchScale = selected_section_style?.HatchScale ?? 1.0;
        }
      }
    }

    /// <summary>
    /// Asks whether to replace the document style with the same name, compared case-insensitively.
    /// On Yes it overwrites that style under an undo record, reloads the list and reselects the
    /// style, returning true when the reselection is reached. On No the edited style's name is
    /// cleared and false is returned.
    /// </summary>
    private bool ModifyExistingDocumentSectionStyle()
    {
      if (Dialogs.ShowMessage(string.Format(Localization.LocalizeString("{0} already exists.\n Would you like to replace it?", 3455), SectionStyle.Name),
            string.Empty, ShowMessageButton.YesNo, ShowMessageIcon.Question) == ShowMessageResult.Yes)
      {
        var existing_style = Document.SectionStyles.FirstOrDefault(c => string.Equals(c.Name, SectionStyle.Name, StringComparison.InvariantCultureIgnoreCase));
        if (existing_style != null)
        {
          int ss_index = Document.SectionStyles.Find(existing_style.Id, true);
          if (ss_index != -1)
          {
            using (var undo = new RhinoDocUndoRecord(Document, Localization.LocalizeString("Modify Section Style", 3456)))
            {
              if (Document.SectionStyles.Modify(SectionStyle, ss_index, false))
              {
                LoadSectionStyles();
                var updated = SectionStylesCollection.FirstOrDefault(c => c.Id == existing_style.Id);
                if (updated != null)
                {
                  int current_index = SectionStylesCollection.IndexOf(updated);
                  if (SectionStylesCollection.ElementAtOrDefault(current_index) != null)
                  {
                    SelectedSectionStyleIndex = current_index;
                    return true;
                  }
                }
              }
            }
          }
        }
      }
      else
      {
        SectionStyle.Name = string.Empty;
        return false;
      }
      return false;
    }
  }
}
