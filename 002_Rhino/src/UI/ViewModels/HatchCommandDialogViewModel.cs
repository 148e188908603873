/*
 * Drives an interactive hatch-editing dialog. It reads the hatch objects and starting values from
 * a shared named-parameter bag ("rhino_hatches", "base_point", "pattern_rotation",
 * "pattern_scale", "boundary_mode"). It exposes bindable properties for pattern, scale, rotation,
 * gradient fill, colors, print widths and boundary linetype. Nearly every setter ends in
 * ConfigureHatch, which writes attributes and a modified copy of the geometry back onto each live
 * hatch object. The constructor keeps SystemSet true while it loads, so those setters do not touch
 * geometry until one final ConfigureHatch. Rhino getters and nested grip objects in the document's
 * view user interface edit the same state; the grips wake the running getter with TimeoutActiveGet
 * so its loop can react.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.Display;
using Rhino.Runtime.InteropWrappers;
using Rhino.FileIO;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.ObjectProperties;
using g_Color = System.Drawing.Color;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The nested grip classes read and write this class's private fields directly: m_display,
  /// m_grip_stops, m_remove_mode, m_edit_color_mode and the two request flags. Those fields are
  /// therefore shared between the command-line loops and the viewport interaction.
  /// </summary>
  internal class HatchCommandDialogViewModel : ViewModel
  {
    /// <summary>
    /// Non-null only while the pattern picker is open. HatchPatternPicker uses it to refocus the
    /// open picker instead of opening a second one, and clears it in a finally block.
    /// </summary>
    public HatchGridPopupDialog PickerDialog;
    /// <summary>
    /// The bag handed in by the command. Setters write their values back into it under the same
    /// keys they are read from, so the caller sees the dialog's choices in the bag.
    /// </summary>
    readonly NamedParametersEventArgs m_hatch_args;

    private ObservableCollection<HatchItem> m_hatches;
    /// <summary>
    /// Ids of the objects that were selected when the dialog opened. Match reselects them after its
    /// own object pick, which can change the selection.
    /// </summary>
    private Guid[] m_selected_hatch_curves;
    private bool m_save_base;
    private bool m_boundary;
    private bool m_enable_gradient;
    /// <summary>
    /// Index into HatchCollection. ConfigureHatch returns early while it is negative, and otherwise
    /// indexes the collection with it, so it must stay below the collection's count.
    /// </summary>
    private int m_selected_row;
    /// <summary>
    /// Index into GradientStyles: 0 is solid (no gradient), 1 and 2 are linear, 3 and 4 are radial.
    /// </summary>
    private int m_selected_style_index;
    private double m_hatch_rotation;
    private double m_hatch_scale;
    private bool m_reflected_repeat;
    private bool m_show_boundary;
    private HatchItem m_selected_hatch_item;
    private HatchBasePointGrip m_base_point_grip;
    private HatchRotationGrip m_rotation_grip;
    /// <summary>
    /// Set by a double-click on the base-point grip and consumed in the Timeout branch of
    /// SetBaseAndRotation, which then runs a typed point pick. The grips also skip drawing while it
    /// is set.
    /// </summary>
    internal bool m_base_point_getpoint_requested;
    /// <summary>
    /// Set by a double-click on the rotation grip. SetBaseAndRotation's Timeout branch consumes it
    /// by prompting for an angle.
    /// </summary>
    internal bool m_rotation_getnumber_requested;
    /// <summary>
    /// While true, ConfigureHatch still updates the hatches but does not raise GradientChanged.
    /// </summary>
    public bool Adding;
    /// <summary>
    /// One-shot mode from the RemoveStop option: the next click on an intermediate stop grip
    /// deletes that stop and clears the flag.
    /// </summary>
    private bool m_remove_mode;
    /// <summary>
    /// One-shot mode from the EditColor option: the next click on any gradient grip opens a color
    /// dialog for that stop and clears the flag.
    /// </summary>
    private bool m_edit_color_mode;

    /// <summary>
    /// Construction order matters. SystemSet is raised first so that every setter reached while
    /// loading skips ConfigureHatch. The pattern list is loaded before DisplayHatchArgs, which
    /// looks patterns up in it. The boundary linetype items exist before LoadSettings clamps its
    /// saved index into them. Only after SystemSet drops does one ConfigureHatch apply the whole
    /// state.
    /// </summary>
    public HatchCommandDialogViewModel(uint documentSerialNumber, ref NamedParametersEventArgs hatchArgs)
    {
      GradientStyles = GetGradientStyleItems();
      SystemSet = true;
      Settings = PersistentSettings.RhinoAppSettings;
      // Falls back to the active document when the serial number does not resolve.
      Document = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber) ?? RhinoDoc.ActiveDoc;
      // Reads the selection from the document resolved by serial number directly. The
      // active-document fallback of the previous line is not used here.
      SelectedHatchCurves = Rhino.RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber).Objects.GetSelectedObjects(false, false).Select(c => c.Id).ToArray();
      LoadHatchCollection();
      m_hatch_args = hatchArgs;
      // Copies pattern index, rotation, scale, boundary mode and base point from the bag into the
      // view model. It also builds the initial gradient around the hatches' bounding box.
      DisplayHatchArgs();
      PatternPrintWidthVaries = false;
      PatternPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromLayer;
      PatternPrintWidthText = Internal.PlotWidth.ByLayerString;
      BoundaryPrintWidthVaries = false;
      // Starts the boundary width at the By Object sentinel (-10), which maps to null text.
      BoundaryPlotWeightMillimeters = m_boundary_print_width_by_object_value;
      BoundaryLinetypeItems = GetBoundaryLinetypeItems();
      // Selects the By Layer entry. GetBoundaryLinetypeItems always adds it first when a document
      // exists, so the index found below is 0.
      BoundaryLinetypeItem = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromLayer);
      m_boundary_linetype_index = BoundaryLinetypeItems.IndexOf(BoundaryLinetypeItem);
      BoundaryLinetypeScale = 1.0;
      // m_startup is static, so only the first dialog in the process writes the defaults. Every
      // later dialog restores what was last saved.
      if (m_startup) LoadStartupDefaults();
      else LoadSettings();
      SystemSet = false;
      // LoadSettings wrote several color fields directly, bypassing their setters, so the color
      // pickers are notified here.
      SyncPickerPropertiesFromViewModel();
      // Applies everything loaded above to the live hatches in one pass now that SystemSet is
      // false.
      ConfigureHatch();
    }

    /// <summary>
    /// Opens the pattern picker semi-modally. Picks made in the picker are applied to the hatches
    /// immediately as a preview. Any result other than Success restores the previously selected
    /// pattern by name. onClose runs on every exit path, including the early ones.
    /// </summary>
    public void HatchPatternPicker(Control host, Action onClose = null)
    {
      // Re-entrant call while the picker is open: bring it forward and leave onClose uncalled,
      // since the open picker will call it.
      if (PickerDialog != null)
      {
        PickerDialog.Focus();
        return;
      }

      var doc = Document;
      if (doc == null || host == null)
      {
        onClose?.Invoke();
        return;
      }

      // An empty list gets one reload attempt; if it is still empty there is nothing to pick.
      if (HatchCollection == null || HatchCollection.Count == 0)
      {
        LoadHatchCollection();
        if (HatchCollection == null || HatchCollection.Count == 0)
        {
          onClose?.Invoke();
          return;
        }
      }

      // Remembered by pattern so the pick can be undone by name on cancel, even if the collection
      // was reloaded meanwhile.
      var prev_hp = SelectedHatchItem?.HatchPattern;
      var initial = SelectedHatchItem ?? HatchCollection.FirstOrDefault();
      if (initial == null)
      {
        onClose?.Invoke();
        return;
      }

      Result result;
      try
      {
        PickerDialog = new HatchGridPopupDialog(initial, doc, false, false);
        // Importing adds patterns to the document table. LoadHatchCollection then appends only the
        // new ones, keeping the existing items and the selection.
        PickerDialog.OnHatchesImported += (_, _) =>
        {
          LoadHatchCollection();
        };

        PickerDialog.OnHatchItemSelected += (_, hatchItem) =>
        {
          if (hatchItem?.HatchPattern == null) return;
          // Matched by name because the picker's item need not be the same instance as the one in
          // this collection.
          var selected = HatchCollection.FirstOrDefault(c => c != null && c.Name == hatchItem.HatchPattern.Name);
          if (selected == null) return;

          // The thumbnail resize is queued on the UI thread rather than run inside the event.
          Eto.Forms.Application.Instance.InvokeAsync(() => selected.ResizeImage());
          SelectedHatchItem = selected;

          int idx = HatchCollection.IndexOf(SelectedHatchItem);
          // Setting SelectedRow runs ConfigureHatch, which applies the picked pattern to the
          // hatches as a preview.
          if (idx >= 0 && idx < HatchCollection.Count) SelectedRow = idx;
        };

        result = PickerDialog.ShowSemiModal(doc, host);
      }
      finally
      {
        // Cleared even if showing the picker throws, so a later call does not just refocus a dead
        // dialog.
        PickerDialog = null;
      }

      // Cancel or failure: reselect the pattern that was active before the picker opened, which
      // reapplies it to the hatches through SelectedRow.
      if (result != Result.Success && prev_hp != null)
      {
        var prev_item = HatchCollection.FirstOrDefault(c => c != null && c.Name == prev_hp.Name);
        if (prev_item != null)
        {
          prev_item.ResizeImage();
          SelectedHatchItem = prev_item;

          int idx = HatchCollection.IndexOf(SelectedHatchItem);
          if (idx >= 0 && idx < HatchCollection.Count) SelectedRow = idx;
        }
      }
      onClose?.Invoke();
    }

    PersistentSettings Settings { get; set; }

    /// <summary>
    /// Holds the gradient being edited (stops, start and end points), the hatch plane, and the
    /// Enabled/Editing/ShowColorStops flags. Grips and getters mutate its ColorGradient in place.
    /// DialogClosing swaps in a fresh instance.
    /// </summary>
    private GradientHatchDisplay m_display = new GradientHatchDisplay();

    private Color m_start_color = Colors.Black;
    private Color m_end_color = Colors.White;
    /// <summary>
    /// Magnitude of the gradient repeat. ConfigureHatch negates it when ReflectedRepeat is on
    /// before storing it on the gradient.
    /// </summary>
    private double m_repeat = 1.0;

    /// <summary>
    /// Starts with an empty handler so ConfigureHatch can invoke it without a null check.
    /// </summary>
    public event EventHandler GradientChanged = (e, a) => { };

    private Color m_boundary_color_item_color = Colors.White;
    private ObjectPropertySourceItem m_boundary_color_item = new ObjectPropertySourceItem();
    private FilterCollection<ObjectPropertySourceItem> m_boundary_linetype_items;
    private ObjectPropertySourceItem m_boundary_linetype_item;
    private double m_boundary_linetype_scale = 1.0;
    /// <summary>
    /// Index into BoundaryLinetypeItems. The last index always means the "Custom..." entry, and
    /// several methods test for Count - 1 to detect custom mode.
    /// </summary>
    private int m_boundary_linetype_index;
    /// <summary>
    /// Non-null only while the boundary uses a custom linetype. ApplyColorsToAttributes writes it
    /// onto the objects in preference to the selected list item.
    /// </summary>
    private Linetype m_boundary_custom_linetype;
    /// <summary>
    /// The list index that was active before switching to Custom. ShowCustomBoundaryLinetypeDialog
    /// returns to it when the first custom edit is cancelled.
    /// </summary>
    private int m_pre_custom_linetype_index;

    // Sentinel meaning "By Object" for the boundary print width.
    private const double m_boundary_print_width_by_object_value = -10.0;

    // Sentinel meaning "No Print" for the boundary print width.
    private const double m_boundary_print_width_no_print_value = -1.0;

    // "Default" boundary print width.
    private const double m_boundary_print_width_default_value = 0.0;

    private bool m_boundary_print_width_varies;
    /// <summary>
    /// Besides real millimetre values, this holds the sentinels -10 (By Object), -1 (No Print), 0
    /// (Default) and -20. The -20 value marks a width driven by a complex custom linetype, and
    /// ApplyColorsToAttributes skips writing it.
    /// </summary>
    private double m_boundary_plot_weight_millimeters;
    private string m_boundary_print_width_text;
    private bool m_boundary_print_width_show_set_by_custom_linetype;
    private string m_boundary_print_width_set_by_custom_linetype_text;
    /// <summary>
    /// Non-null text means the chosen linetype locks the boundary width. BoundaryPrintWidthEnabled
    /// reads it.
    /// </summary>
    private string m_boundary_print_width_set_by_linetype_text;
    private string m_boundary_print_width_inherited_text;
    private bool m_pattern_print_width_varies;
    private ObjectPlotWeightSource m_pattern_plot_weight_source = ObjectPlotWeightSource.PlotWeightFromLayer;
    private double m_pattern_plot_weight_millimeters;
    private string m_pattern_print_width_text;
    private DisplayAndPrintColorSourceMode m_pattern_print_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
    private Color m_pattern_print_color = Colors.Black;
    private DisplayAndPrintColorSourceMode m_boundary_print_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
    private Color m_boundary_print_color = Colors.Black;
    private DisplayAndPrintColorSourceMode m_pattern_display_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
    private Color m_pattern_display_color = Colors.Black;
    /// <summary>
    /// None means no background fill; ApplyColorsToAttributes then writes Color.Empty.
    /// </summary>
    private DisplayAndPrintColorSourceMode m_backfill_display_source_mode = DisplayAndPrintColorSourceMode.None;
    private Color m_backfill_display_color = Colors.Black;
    private DisplayAndPrintColorSourceMode m_backfill_print_source_mode = DisplayAndPrintColorSourceMode.None;
    private Color m_backfill_print_color = Colors.Black;
    private DisplayAndPrintColorSourceMode m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
    private Color m_boundary_display_color = Colors.Black;

    public RhinoDoc Document { get; private set; }

    /// <summary>
    /// True only while the constructor loads. ConfigureHatch and ConfigureHatchPreview do nothing
    /// while it is set, and BoundaryLinetypeIndex will not reset the print width then.
    /// </summary>
    public bool SystemSet { get; private set; }

    /// <summary>
    /// Controls whether the boundary curve is drawn. It also gates whether its print width can be
    /// edited, so the enabled state and the width labels are refreshed here.
    /// </summary>
    public bool ShowBoundary
    {
      get { return m_show_boundary; }
      set
      {
        if (!this.SetProperty(value, ref m_show_boundary)) return;
        RaisePropertyChanged(nameof(BoundaryPrintWidthEnabled));
        UpdateBoundaryPrintWidthFromLinetype(false);
        ConfigureHatch();
      }
    }

    public ObservableCollection<HatchItem> HatchCollection
    {
      get { return m_hatches; }
      private set { this.SetProperty(value, ref m_hatches); }
    }

    /// <summary>
    /// Only this class reads it back (in Match). Assigning it also reconfigures the hatches.
    /// </summary>
    public Guid[] SelectedHatchCurves
    {
      private get { return m_selected_hatch_curves; }
      set
      {
        if (!this.SetProperty(value, ref m_selected_hatch_curves)) return;
        ConfigureHatch();
      }
    }

    /// <summary>
    /// Mirrored into the bag as save_base_point for the caller.
    /// </summary>
    public bool SaveBase
    {
      get { return m_save_base; }
      set
      {
        if (!this.SetProperty(value, ref m_save_base)) return;
        m_hatch_args?.Set("save_base_point", m_save_base);
        ConfigureHatch();
      }
    }

    /// <summary>
    /// Stored in the bag as boundary_mode. It is separate from ShowBoundary, which sets the
    /// objects' HatchBoundaryVisible attribute.
    /// </summary>
    public bool Boundary
    {
      get { return m_boundary; }
      set
      {
        if (!this.SetProperty(value, ref m_boundary)) return;
        m_hatch_args?.Set("boundary_mode", m_boundary);
        ConfigureHatch();
      }
    }

    /// <summary>
    /// Editable only while the boundary is shown and no linetype locks the width.
    /// BuildSetByLinetypeText returns null for linetypes without width units, and the Custom entry
    /// always clears the label.
    /// </summary>
    public bool BoundaryPrintWidthEnabled => ShowBoundary && string.IsNullOrEmpty(m_boundary_print_width_set_by_linetype_text);

    /// <summary>
    /// Recomputes the boundary print width labels after the linetype, the boundary visibility or
    /// the pattern width changes. On the Custom entry, the lock label is dropped and a complex
    /// custom linetype switches the width to the -20 sentinel. On any other entry, the custom
    /// linetype is discarded and the lock label comes from the linetype that would apply. The width
    /// resets to By Object only when asked.
    /// </summary>
    private void UpdateBoundaryPrintWidthFromLinetype(bool resetPrintWidth = false)
    {
      if (BoundaryLinetypeItems != null && BoundaryLinetypeItems.Count > 0
          && m_boundary_linetype_index == BoundaryLinetypeItems.Count - 1)
      {
        BoundaryPrintWidthSetByLinetypeText = null;
        RecomputeBoundaryPrintWidthSentinel();
      }
      else
      {
        m_boundary_custom_linetype = null;
        BoundaryPrintWidthShowSetByCustomLinetype = false;
        BoundaryPrintWidthSetByLinetypeText = BuildSetByLinetypeText(ResolveBoundaryLinetype());
        // Only BoundaryLinetypeIndex passes true: when the user leaves Custom for a normal entry
        // outside SystemSet.
        if (resetPrintWidth)
          ResetBoundaryPrintWidthToByObject();
      }
      // The By Object text depends on the pattern width settings, so it is refreshed on every
      // call.
      BoundaryPrintWidthInheritedText = BuildInheritedByObjectText();
      RaisePropertyChanged(nameof(BoundaryPrintWidthHideInheritedSource));
    }

    // A custom linetype whose width is not in millimeters or that is tapered
    // drives the boundary print width itself.
    private void RecomputeBoundaryPrintWidthSentinel()
    {
      Linetype ct = m_boundary_custom_linetype;
      bool is_custom_complex = ct != null && (ct.WidthUnits != UnitSystem.Millimeters || ct.GetTaperPoints().Length > 0);
      BoundaryPrintWidthShowSetByCustomLinetype = is_custom_complex;
      if (is_custom_complex)
        BoundaryPlotWeightMillimeters = -20.0;
    }

    // Applies a picked print width to the custom boundary linetype.
    public void OnUserPickedPrintWidth(double mm)
    {
      // No Print (-1) becomes Default (0), so a linetype width never receives a negative value.
      // Any other negative input, such as the By Object or -20 sentinels, is ignored by the next
      // check.
      if (RhinoMath.EpsilonEquals(mm, m_boundary_print_width_no_print_value, RhinoMath.SqrtEpsilon))
        mm = m_boundary_print_width_default_value;
      if (mm < 0.0) return;
      if (m_boundary_custom_linetype == null) return;
      // Applies only while the Custom entry is selected and a custom linetype exists.
      if (BoundaryLinetypeItems == null || m_boundary_linetype_index != BoundaryLinetypeItems.Count - 1) return;
      // Removing taper and forcing millimetres makes the linetype "simple", so
      // RecomputeBoundaryPrintWidthSentinel would no longer treat it as complex.
      m_boundary_custom_linetype.RemoveTaper();
      m_boundary_custom_linetype.Width = mm;
      m_boundary_custom_linetype.WidthUnits = UnitSystem.Millimeters;
      BoundaryPrintWidthShowSetByCustomLinetype = false;
      ConfigureHatch();
    }

    private void ResetBoundaryPrintWidthToByObject()
    {
      BoundaryPrintWidthInheritedText = BuildInheritedByObjectText();
      BoundaryPlotWeightMillimeters = m_boundary_print_width_by_object_value;
    }

    // Returns the linetype the boundary print width falls through to.
    private Linetype ResolveBoundaryLinetype()
    {
      // Precedence: the custom linetype, then an explicit linetype entry, then the current layer's
      // linetype. By Layer and By Parent both fall through to the current layer here.
      if (Document == null) return null;
      if (m_boundary_custom_linetype != null) return m_boundary_custom_linetype;
      var item = BoundaryLinetypeItem;
      if (item != null && item.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject)
        return Document.Linetypes.FindIndex(item.Index);
      var layer = Document.Layers.FindIndex(Document.Layers.CurrentLayerIndex);
      if (layer == null) return null;
      return Document.Linetypes.FindIndex(layer.LinetypeIndex);
    }

    private string BuildInheritedByObjectText()
    {
      // Builds the label for what a By Object boundary width inherits from the pattern. By Layer
      // uses the current layer's plot weight (0 when the layer is missing), By Parent uses 0, and
      // From Object uses the pattern's own millimetres. The value is formatted by
      // FormatPlotWeight, so 0.35 yields "0.35 mm" inside the localized text.
      if (Document == null) return null;
      double dval;
      switch (PatternPlotWeightSource)
      {
        case ObjectPlotWeightSource.PlotWeightFromLayer:
          dval = Document.Layers.FindIndex(Document.Layers.CurrentLayerIndex)?.PlotWeight ?? 0.0;
          break;
        case ObjectPlotWeightSource.PlotWeightFromParent:
          dval = 0.0;
          break;
        default:
          dval = PatternPlotWeightMillimeters;
          break;
      }
      return string.Format(Localization.LocalizeString("Pattern print width ({0})", 5647), FormatPlotWeight(dval));
    }

    // Returns the "locked by linetype" label, or null when the linetype has no width units.
    private string BuildSetByLinetypeText(Linetype linetype)
    {
      // Returns null, meaning nothing locks the width, for a missing linetype or one whose width
      // has no units.
      if (linetype == null)
        return null;
      if (linetype.WidthUnits == UnitSystem.None)
        return null;
      // Unset units fall back to the document's model units, or to millimetres without a document.
      UnitSystem effective = (linetype.WidthUnits == UnitSystem.Unset)
        ? (Document != null ? Document.ModelUnitSystem : UnitSystem.Millimeters)
        : linetype.WidthUnits;
      string unit = Localization.UnitSystemName(effective, false, true, true);
      // Invariant culture with two decimals: a width of 0.5 formats as "0.50" followed by the
      // localized unit name.
      string formatted = string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1}", linetype.Width, unit);
      return string.Format(Localization.LocalizeString("{0} (Locked by {1})", 5022), formatted, linetype.Name);
    }

    private string BuildSetByCustomLinetypeText()
    {
      // Produces the custom linetype label in priority order: tapered, then pixel widths (no
      // units) with up to two decimals, then a two-decimal width with its unit name.
      Linetype linetype = m_boundary_custom_linetype;
      if (linetype == null)
        return null;
      if (linetype.GetTaperPoints().Length > 0)
        return Localization.LocalizeString("By Custom (tapered)", 5439);
      if (linetype.WidthUnits == UnitSystem.None)
        return string.Format(Localization.LocalizeString("By Custom ({0} px)", 5440),
          linetype.Width.ToString("0.##", CultureInfo.InvariantCulture));
      UnitSystem effective = (linetype.WidthUnits == UnitSystem.Unset)
        ? (Document != null ? Document.ModelUnitSystem : UnitSystem.Millimeters)
        : linetype.WidthUnits;
      string unit = Localization.UnitSystemName(effective, false, true, true);
      return string.Format(Localization.LocalizeString("By Custom ({0} {1})", 5441),
        linetype.Width.ToString("0.00", CultureInfo.InvariantCulture), unit);
    }

    private static string FormatPlotWeight(double mm)
    {
      // Order matters. Every negative value, including the -10 and -20 sentinels, reads as No
      // Print; exactly 0 reads as Default; 0.0001 (within SqrtEpsilon) reads as Hairline. Anything
      // else prints as e.g. "0.35 mm".
      if (mm < 0) return Internal.PlotWidth.NoPrintString;
      if (mm == 0.0) return Internal.PlotWidth.DefaultString;
      if (RhinoMath.EpsilonEquals(mm, 0.0001, RhinoMath.SqrtEpsilon)) return Internal.PlotWidth.HairlineString;
      return string.Format(CultureInfo.InvariantCulture, "{0:0.00} mm", mm);
    }

    public FilterCollection<ObjectPropertySourceItem> BoundaryColorItems
    {
      get;
      set;
    }

    public ObjectPropertySourceItem BoundaryColorItem
    {
      get { return m_boundary_color_item; }
      set
      {
        if (!this.SetProperty(value, ref m_boundary_color_item)) return;
        ConfigureHatch();
      }
    }

    public FilterCollection<ObjectPropertySourceItem> BoundaryLinetypeItems { get => m_boundary_linetype_items; set => this.SetProperty(value, ref m_boundary_linetype_items); }
    /// <summary>
    /// Callers that change the selection also set m_boundary_linetype_index themselves, because
    /// this setter does not update the index.
    /// </summary>
    public ObjectPropertySourceItem BoundaryLinetypeItem
    {
      get { return m_boundary_linetype_item; }
      set
      {
        if (!this.SetProperty(value, ref m_boundary_linetype_item)) return;
        UpdateBoundaryPrintWidthFromLinetype();
        ConfigureHatch();
      }
    }
    /// <summary>
    /// Selected index in the boundary linetype list, with the last index meaning Custom.
    /// </summary>
    public int BoundaryLinetypeIndex
    {
      get => m_boundary_linetype_index;
      set
      {
        // Computed before the field changes, so it reflects the entry being left.
        bool was_custom = (m_boundary_linetype_index == BoundaryLinetypeItems.Count - 1);
        // Entering Custom remembers where it came from. Example: with 10 items, going from 3 to 9
        // stores 3 for a later cancel.
        if (value == BoundaryLinetypeItems.Count - 1 && !was_custom)
          m_pre_custom_linetype_index = m_boundary_linetype_index;
        this.SetProperty(value, ref m_boundary_linetype_index);
        // An out-of-range value is still stored above, but nothing else is updated.
        if (value < 0 || value >= BoundaryLinetypeItems.Count) return;
        if (value != BoundaryLinetypeItems.Count - 1) m_boundary_custom_linetype = null;
        // Writing the backing field skips the BoundaryLinetypeItem setter, so the label update and
        // ConfigureHatch below each run once.
        m_boundary_linetype_item = BoundaryLinetypeItems[value];
        RaisePropertyChanged(nameof(BoundaryLinetypeItem));
        // The width resets to By Object only when the user leaves Custom for another entry, not
        // while loading.
        UpdateBoundaryPrintWidthFromLinetype(was_custom && value != BoundaryLinetypeItems.Count - 1 && !SystemSet);
        ConfigureHatch();
      }
    }
    public double BoundaryLinetypeScale
    {
      get { return m_boundary_linetype_scale; }
      set
      {
        if (!SetProperty(value, ref m_boundary_linetype_scale)) return;
        ConfigureHatch();
      }
    }

    // Opens the custom linetype editor for the boundary "Custom..." item.
    public void ShowCustomBoundaryLinetypeDialog(Control owner)
    {
      if (BoundaryLinetypeIndex != BoundaryLinetypeItems.Count - 1) return;
      Linetype before = m_boundary_custom_linetype;
      // Cancel target: if a custom linetype already existed, the dialog stays on Custom; otherwise
      // it returns to the entry used before Custom was chosen.
      int prev_index = (before != null) ? m_boundary_linetype_index : m_pre_custom_linetype_index;

      var continuous = Document.Linetypes.FindName(Document.Linetypes.ContinuousLinetypeName);
      // The editor starts from the current custom linetype, else a copy of Continuous, else a
      // blank linetype.
      var base_lt = m_boundary_custom_linetype ?? (continuous != null ? new Linetype(continuous) : new Linetype());
      var dialog = new Rhino.UI.Forms.LinetypeDialogCustom(Document, base_lt);
      // Live preview: every edit in the editor is written onto the hatch objects until the
      // callback is detached after the dialog closes.
      dialog.ViewModel.OnLinetypeChanged = ConfigureHatchPreviewLinetype;
      Result result = dialog.ShowSemiModal(Document, owner);
      dialog.ViewModel.OnLinetypeChanged = null;
      // Cancel: restore the previous linetype and index, then reapply so the preview edits are
      // replaced.
      if (result != Result.Success)
      {
        m_boundary_custom_linetype = before;
        m_boundary_linetype_index = prev_index;
        RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
        if (prev_index >= 0 && prev_index < BoundaryLinetypeItems.Count)
          BoundaryLinetypeItem = BoundaryLinetypeItems[prev_index];
        ConfigureHatch();
        return;
      }

      m_boundary_custom_linetype = dialog.ViewModel.Linetype;

      // A linetype added to the document becomes an ordinary list entry. The list is rebuilt, the
      // new name is selected, and the custom linetype is dropped. If no entry with that name is
      // found, it falls through to plain custom mode.
      if (dialog.ViewModel.AddToDocument)
      {
        dialog.ViewModel.AddLinetypeToDocument();
        BoundaryLinetypeItems = GetBoundaryLinetypeItems();
        var added = BoundaryLinetypeItems.FirstOrDefault(c =>
          c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject
          && c.Text == m_boundary_custom_linetype.Name);
        if (added != null)
        {
          BoundaryLinetypeItem = added;
          m_boundary_linetype_index = BoundaryLinetypeItems.IndexOf(added);
          m_boundary_custom_linetype = null;
          RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
          ConfigureHatch();
          return;
        }
      }

      // The index is set before the item, so the item setter's label update sees the Custom entry.
      m_boundary_linetype_index = BoundaryLinetypeItems.Count - 1;
      BoundaryLinetypeItem = BoundaryLinetypeItems[m_boundary_linetype_index];
      RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
      ConfigureHatch();
      // Non-millimetre or tapered linetypes hand the width to the -20 sentinel. Otherwise the
      // linetype width, rounded to 4 decimals, becomes the boundary width, so 0.123456 becomes
      // 0.1235.
      if (m_boundary_custom_linetype != null)
      {
        bool unsupported = m_boundary_custom_linetype.WidthUnits != UnitSystem.Millimeters || m_boundary_custom_linetype.GetTaperPoints().Length > 0;
        if (unsupported)
        {
          BoundaryPrintWidthShowSetByCustomLinetype = true;
          BoundaryPlotWeightMillimeters = -20.0;
          return;
        }
        BoundaryPrintWidthShowSetByCustomLinetype = false;
        BoundaryPlotWeightMillimeters = Math.Round(m_boundary_custom_linetype.Width, 4);
      }
    }

    private void ConfigureHatchPreviewLinetype(Linetype lt)
    {
      // Only attributes are rewritten; geometry is untouched. The field is swapped just for the
      // duration of the loop, so a cancelled editor leaves no trace in the view model.
      if (lt == null) return;
      List<HatchObject> objs;
      m_hatch_args.TryGetHatchObjects("rhino_hatches", out objs);
      // Returns without doing anything when the bag holds no hatch objects.
      if (!objs.Any()) return;
      var prev = m_boundary_custom_linetype;
      m_boundary_custom_linetype = lt;
      foreach (var item in objs)
      {
        ApplyColorsToAttributes(item.Attributes);
        item.CommitChanges();
      }
      m_boundary_custom_linetype = prev;
      Document.Views.Redraw();
    }

    /// <summary>
    /// Builds the boundary linetype list in a fixed order: By Layer (named with the layer's
    /// linetype when known), By Parent, Continuous, every non-deleted non-reference linetype sorted
    /// by name, and finally "Custom...". The rest of the class relies on Custom being last. Without
    /// a document the list is empty.
    /// </summary>
    public FilterCollection<ObjectPropertySourceItem> GetBoundaryLinetypeItems()
    {
      var fcol = new FilterCollection<ObjectPropertySourceItem>();
      if (Document == null) return fcol;
      // An empty linetype table is filled with the default linetypes first.
      if (Document.Linetypes.Count == 0) Document.Linetypes.LoadDefaultLinetypes(true);

      var current_layer = Document.Layers.FindIndex(Document.Layers.CurrentLayerIndex);
      var layer_lt = (current_layer != null) ? Document.Linetypes.FindIndex(current_layer.LinetypeIndex) : null;
      fcol.Add(new ObjectPropertySourceItem
      {
        Text = layer_lt != null ? string.Format(Localization.LocalizeString("By Layer ({0})", 5020), layer_lt.Name) : Localization.LocalizeString("By Layer", 2170),
        ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromLayer
      });
      fcol.Add(new ObjectPropertySourceItem { Text = Localization.LocalizeString("By Parent", 2171), ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromParent });

      var continuous = Document.Linetypes.FindName(Document.Linetypes.ContinuousLinetypeName);
      if (continuous != null)
        fcol.Add(new ObjectPropertySourceItem { Text = continuous.Name, Index = continuous.Index, ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromObject });

      var sorted = new List<ObjectPropertySourceItem>();
      foreach (var lt in Document.Linetypes.Where(c => !c.IsDeleted && !c.IsReference))
      {
        sorted.Add(new ObjectPropertySourceItem
        {
          Text = lt.Name,
          Index = lt.Index,
          ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromObject
        });
      }
      fcol.AddRange(sorted.OrderBy(c => c.Text));

      fcol.Add(new ObjectPropertySourceItem { Text = Localization.LocalizeString("Custom...", 2162) });

      return fcol;
    }

    /// <summary>
    /// Used by Match to copy a picked hatch's boundary linetype. A custom linetype on the
    /// attributes selects Custom. Otherwise the entry with the same source (and, for explicit
    /// linetypes, the same index) is chosen. When no entry matches, only the scale changes and
    /// custom mode is cleared.
    /// </summary>
    private void SetBoundaryLinetypeFromAttributes(ObjectAttributes attributes)
    {
      if (attributes == null) return;
      BoundaryLinetypeScale = attributes.LinetypePatternScale;

      var custom = attributes.GetCustomLinetype();
      if (custom != null)
      {
        m_boundary_custom_linetype = custom;
        // The index is set before the item so the item setter's label update takes the custom
        // branch.
        m_boundary_linetype_index = BoundaryLinetypeItems.Count - 1;
        BoundaryLinetypeItem = BoundaryLinetypeItems[m_boundary_linetype_index];
        RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
        RaisePropertyChanged(nameof(BoundaryLinetypeScale));
        return;
      }

      m_boundary_custom_linetype = null;

      ObjectPropertySourceItem item;
      if (attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromLayer)
        item = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromLayer);
      else if (attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromParent)
        item = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromParent);
      else
        item = BoundaryLinetypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject && c.Index == attributes.LinetypeIndex);

      if (item == null) return;
      BoundaryLinetypeItem = item;
      m_boundary_linetype_index = BoundaryLinetypeItems.IndexOf(item);
      RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
      RaisePropertyChanged(nameof(BoundaryLinetypeScale));
    }

    // Print width bindings for boundary linetype
    public bool BoundaryPrintWidthVaries { get => m_boundary_print_width_varies; set => SetProperty(value, ref m_boundary_print_width_varies); }
    public double BoundaryPlotWeightMillimeters
    {
      get { return m_boundary_plot_weight_millimeters; }
      set
      {
        // Example: 0.35 gives text "0.35"; -10, 0, -1 and -20 all give null.
        if (!SetProperty(value, ref m_boundary_plot_weight_millimeters)) return;

        // Sentinel values have no numeric text.
        BoundaryPrintWidthText = (value == m_boundary_print_width_by_object_value
          || value == 0.0
          || value == m_boundary_print_width_no_print_value
          || value == -20.0)
            ? null
            : value.ToString(CultureInfo.InvariantCulture);
        // Every accepted value reaches the hatches, including the sentinels.
        ConfigureHatch();
      }
    }
    public string BoundaryPrintWidthText
    {
      get { return m_boundary_print_width_text; }
      set
      {
        if (!SetProperty(value, ref m_boundary_print_width_text)) return;
        // Blank text is stored but leaves the width as it was.
        if (string.IsNullOrWhiteSpace(value)) return;
        // Unparseable text is kept for display while the width stays unchanged. Negative input is
        // clamped to 0 (Default). No change notification is raised for the millimetre property
        // here.
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double mm))
        {
          // Write the backing field directly so the typed text is not rewritten.
          m_boundary_plot_weight_millimeters = Math.Max(0.0, mm);
          ConfigureHatch();
        }
      }
    }

    public bool BoundaryPrintWidthShowSetByCustomLinetype
    {
      get { return m_boundary_print_width_show_set_by_custom_linetype; }
      set
      {
        // The label is rebuilt even when the flag is unchanged, so it follows the current custom
        // linetype.
        SetProperty(value, ref m_boundary_print_width_show_set_by_custom_linetype);
        BoundaryPrintWidthSetByCustomLinetypeText = value
          ? BuildSetByCustomLinetypeText()
          : null;
      }
    }

    public string BoundaryPrintWidthSetByCustomLinetypeText
    {
      get { return m_boundary_print_width_set_by_custom_linetype_text; }
      set { SetProperty(value, ref m_boundary_print_width_set_by_custom_linetype_text); }
    }

    public string BoundaryPrintWidthSetByLinetypeText
    {
      get { return m_boundary_print_width_set_by_linetype_text; }
      set
      {
        // The enabled state depends on this text.
        if (SetProperty(value, ref m_boundary_print_width_set_by_linetype_text))
          RaisePropertyChanged(nameof(BoundaryPrintWidthEnabled));
      }
    }

    public string BoundaryPrintWidthInheritedText
    {
      get { return m_boundary_print_width_inherited_text; }
      set { SetProperty(value, ref m_boundary_print_width_inherited_text); }
    }

    /// <summary>
    /// While Custom is selected the inherited-source hint is hidden.
    /// </summary>
    public bool BoundaryPrintWidthHideInheritedSource =>
      BoundaryLinetypeItems != null && BoundaryLinetypeItems.Count > 0
      && m_boundary_linetype_index == BoundaryLinetypeItems.Count - 1;

    // pattern print width
    public bool PatternPrintWidthVaries
    {
      get => m_pattern_print_width_varies;
      set
      {
        // Only toggles the "varies" flag and reapplies.
        if (!SetProperty(value, ref m_pattern_print_width_varies)) return;
        ConfigureHatch();
      }
    }
    public ObjectPlotWeightSource PatternPlotWeightSource
    {
      get { return m_pattern_plot_weight_source; }
      set
      {
        // The boundary's By Object label depends on this source, so it is rebuilt. The combined
        // numeric binding is also refreshed.
        if (!SetProperty(value, ref m_pattern_plot_weight_source)) return;
        UpdateBoundaryPrintWidthFromLinetype();
        ConfigureHatch();
        RaisePropertyChanged(nameof(PatternPrintWidthValue));
      }
    }

    public double PatternPlotWeightMillimeters
    {
      get { return m_pattern_plot_weight_millimeters; }
      set
      {
        if (!SetProperty(value, ref m_pattern_plot_weight_millimeters)) return;
        UpdateBoundaryPrintWidthFromLinetype();
        ConfigureHatch();
        RaisePropertyChanged(nameof(PatternPrintWidthValue));
      }
    }

    public string PatternPrintWidthText
    {
      get { return m_pattern_print_width_text; }
      set
      {
        // Typed pattern width. Parsed text sets the millimetres with a change notification, unlike
        // the boundary text. It does not switch the source to From Object.
        if (!SetProperty(value, ref m_pattern_print_width_text)) return;
        if (string.IsNullOrWhiteSpace(value)) return;
        if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double mm))
        {
          m_pattern_plot_weight_millimeters = Math.Max(0.0, mm);
          RaisePropertyChanged(nameof(PatternPlotWeightMillimeters));
          ConfigureHatch();
        }
      }
    }

    /// <summary>
    /// One numeric binding that also encodes the source: -30 means By Layer, -40 means By Parent,
    /// and any other value is a From Object width in millimetres.
    /// </summary>
    public double PatternPrintWidthValue
    {
      get
      {
        switch (PatternPlotWeightSource)
        {
          case ObjectPlotWeightSource.PlotWeightFromLayer:
            return -30.0;
          case ObjectPlotWeightSource.PlotWeightFromParent:
            return -40.0;
          default:
            return m_pattern_plot_weight_millimeters;
        }
      }
      set
      {
        // Example: a value within SqrtEpsilon of -30 selects By Layer and leaves the stored
        // millimetres untouched.
        if (RhinoMath.EpsilonEquals(value, -30.0, RhinoMath.SqrtEpsilon))
        {
          PatternPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromLayer;
          return;
        }
        if (RhinoMath.EpsilonEquals(value, -40.0, RhinoMath.SqrtEpsilon))
        {
          PatternPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromParent;
          return;
        }
        // A real width forces From Object. The field is written directly and notified, and the
        // millimetre setter then reapplies the hatch.
        m_pattern_plot_weight_source = ObjectPlotWeightSource.PlotWeightFromObject;
        RaisePropertyChanged(nameof(PatternPlotWeightSource));
        PatternPlotWeightMillimeters = value;
      }
    }

    public string PatternPrintWidthByLayerText
    {
      get
      {
        // Shows the current layer's plot weight, e.g. "By Layer (0.35 mm)"; without a layer it
        // shows the plain text.
        var layer = Document?.Layers.FindIndex(Document.Layers.CurrentLayerIndex);
        return layer != null
          ? string.Format(Localization.LocalizeString("By Layer ({0})", 5023), FormatPlotWeight(layer.PlotWeight))
          : Localization.LocalizeString("By Layer", 5024);
      }
    }

    public string PatternPrintWidthByParentText
    {
      get { return Localization.LocalizeString("By Parent", 5025); }
    }

    private void SetPatternPrintWidthFromAttributes(ObjectAttributes attributes)
    {
      // Source and millimetres go through their setters, each reapplying the hatch, before the
      // display text is chosen. Example: From Object 0 shows the Default text, 0.25 shows "0.25",
      // By Parent shows the parent text. Text that parses as a number also updates the width
      // through the text setter.
      if (attributes == null) return;
      PatternPlotWeightSource = attributes.PlotWeightSource;
      PatternPlotWeightMillimeters = attributes.PlotWeight;
      string text;
      switch (PatternPlotWeightSource)
      {
        case ObjectPlotWeightSource.PlotWeightFromObject:
          text = PatternPlotWeightMillimeters <= 0.0 ? Internal.PlotWidth.DefaultString : PatternPlotWeightMillimeters.ToString(CultureInfo.InvariantCulture);
          break;
        case ObjectPlotWeightSource.PlotWeightFromParent:
          text = Internal.PlotWidth.ByParentString;
          break;
        default:
          text = Internal.PlotWidth.ByLayerString;
          break;
      }
      PatternPrintWidthText = text;
    }

    private void SetPatternPrintColorFromAttributes(ObjectAttributes attributes)
    {
      // Writes the fields directly without reconfiguring; Match raises the notifications and calls
      // ConfigureHatch afterwards. Unknown plot color sources fall back to By Layer.
      if (attributes == null) return;
      DisplayAndPrintColorSourceMode mode;
      switch (attributes.PlotColorSource)
      {
        case ObjectPlotColorSource.PlotColorFromLayer:     mode = DisplayAndPrintColorSourceMode.ByLayer; break;
        case ObjectPlotColorSource.PlotColorFromParent:    mode = DisplayAndPrintColorSourceMode.ByParent; break;
        case ObjectPlotColorSource.PlotColorFromObject:    mode = DisplayAndPrintColorSourceMode.Color; break;
        default:                                             mode = DisplayAndPrintColorSourceMode.ByLayer; break;
      }
      m_pattern_print_source_mode = mode;
      m_pattern_print_color = attributes.PlotColor.ToEto();
    }

    private void SetBoundaryPrintColorFromAttributes(ObjectAttributes attributes)
    {
      // A custom source maps to Color, but an empty or fully transparent custom color is read as
      // By Object. That matches ApplyColorsToAttributes, which writes an alpha-0 color for the
      // non-custom modes. The stored color is black except in Color mode.
      if (attributes == null) return;
      DisplayAndPrintColorSourceMode mode;
      switch (attributes.HatchBoundaryPlotColorSource)
      {
        case ItemColorSource.ColorFromLayer:     mode = DisplayAndPrintColorSourceMode.ByLayer; break;
        case ItemColorSource.ColorFromObject:    mode = DisplayAndPrintColorSourceMode.ByObject; break;
        case ItemColorSource.ColorFromParent:    mode = DisplayAndPrintColorSourceMode.ByParent; break;
        default:                                   mode = DisplayAndPrintColorSourceMode.Color; break;
      }
      m_boundary_print_source_mode = mode;
      if (m_boundary_print_source_mode == DisplayAndPrintColorSourceMode.Color)
      {
        if (attributes.HatchBoundaryPlotColor.IsEmpty ||
            attributes.HatchBoundaryPlotColor.A == 0)
        {
          m_boundary_print_source_mode = DisplayAndPrintColorSourceMode.ByObject;
        }
      }
      m_boundary_print_color = m_boundary_print_source_mode == DisplayAndPrintColorSourceMode.Color
        ? attributes.HatchBoundaryPlotColor.ToEto()
        : Colors.Black;
    }
    public DisplayAndPrintColorSourceMode PatternDisplaySourceMode
    {
      get { return m_pattern_display_source_mode; }
      set
      {
        if (!this.SetProperty(value, ref m_pattern_display_source_mode)) return;

        ConfigureHatch();
      }
    }

    public Color PatternDisplayColor
    {
      get { return m_pattern_display_color; }
      set
      {
        if (!this.SetProperty(value, ref m_pattern_display_color)) return;

        ConfigureHatch();
      }
    }

    public DisplayAndPrintColorSourceMode PatternPrintSourceMode
    {
      get { return m_pattern_print_source_mode; }
      set
      {
        if (!this.SetProperty(value, ref m_pattern_print_source_mode)) return;

        ConfigureHatch();
      }
    }

    public Color PatternPrintColor
    {
      get { return m_pattern_print_color; }
      set
      {
        if (!this.SetProperty(value, ref m_pattern_print_color)) return;

        ConfigureHatch();
      }
    }

    public DisplayAndPrintColorSourceMode BackFillDisplaySourceMode
    {
      get { return m_backfill_display_source_mode; }
      set
      {
        if (!this.SetProperty(value, ref m_backfill_display_source_mode)) return;

        ConfigureHatch();
      }
    }

    public Color BackFillDisplayColor
    {
      get { return m_backfill_display_color; }
      set
      {
        if (!this.SetProperty(value, ref m_backfill_display_color)) return;

        ConfigureHatch();
      }
    }

    public DisplayAndPrintColorSourceMode BackFillPrintSourceMode
    {
      get { return m_backfill_print_source_mode; }
      set
      {
        if (!this.SetProperty(value, ref m_backfill_print_source_mode)) return;

        ConfigureHatch();
      }
    }

    public Color BackFillPrintColor
    {
      get { return m_backfill_print_color; }
      set
      {
        if (!this.SetProperty(value, ref m_backfill_print_color)) return;

        ConfigureHatch();
      }
    }

    public DisplayAndPrintColorSourceMode BoundaryDisplaySourceMode
    {
      get { return m_boundary_display_source_mode; }
      set
      {
        // None is not valid for a boundary; it is turned into By Object before storing.
        if (value == DisplayAndPrintColorSourceMode.None)
          value = DisplayAndPrintColorSourceMode.ByObject;
        if (!this.SetProperty(value, ref m_boundary_display_source_mode)) return;

        ConfigureHatch();
      }
    }

    public Color BoundaryDisplayColor
    {
      get { return m_boundary_display_color; }
      set
      {
        if (!this.SetProperty(value, ref m_boundary_display_color)) return;

        ConfigureHatch();
      }
    }

    public DisplayAndPrintColorSourceMode BoundaryPrintSourceMode
    {
      get { return m_boundary_print_source_mode; }
      set
      {
        // Same None-to-ByObject rule as the display mode.
        if (value == DisplayAndPrintColorSourceMode.None)
          value = DisplayAndPrintColorSourceMode.ByObject;
        if (!this.SetProperty(value, ref m_boundary_print_source_mode)) return;

        ConfigureHatch();
      }
    }

    public Color BoundaryPrintColor
    {
      get { return m_boundary_print_color; }
      set
      {
        if (!this.SetProperty(value, ref m_boundary_print_color)) return;

        ConfigureHatch();
      }
    }

    /// <summary>
    /// Refreshes every color picker binding. Callers use it after writing the color fields
    /// directly, as LoadSettings and Match do.
    /// </summary>
    public void SyncPickerPropertiesFromViewModel()
    {
      RaisePropertyChanged(nameof(PatternDisplaySourceMode));
      RaisePropertyChanged(nameof(PatternDisplayColor));
      RaisePropertyChanged(nameof(PatternPrintSourceMode));
      RaisePropertyChanged(nameof(PatternPrintColor));
      RaisePropertyChanged(nameof(BackFillDisplaySourceMode));
      RaisePropertyChanged(nameof(BackFillDisplayColor));
      RaisePropertyChanged(nameof(BackFillPrintSourceMode));
      RaisePropertyChanged(nameof(BackFillPrintColor));
      RaisePropertyChanged(nameof(BoundaryDisplaySourceMode));
      RaisePropertyChanged(nameof(BoundaryDisplayColor));
      RaisePropertyChanged(nameof(BoundaryPrintSourceMode));
      RaisePropertyChanged(nameof(BoundaryPrintColor));
    }
    /// <summary>
    /// Raised with null event data whenever SelectedHatchItem changes.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler OnSelectedHatchItemChanged;

    /// <summary>
    /// Copies chosen properties from a hatch the user picks onto the hatches being edited. After
    /// the pick, a dialog returns the set of fields to copy; an empty or cancelled choice copies
    /// nothing. Most fields go through setters, each reapplying the hatch. Color fields are written
    /// directly and notified at the end. Layer, name and user text are committed straight onto each
    /// hatch object.
    /// </summary>
    public void Match()
    {
      var go_hatch = new GetObject();
      // Pre-selected objects are not accepted, so the user must pick the source hatch explicitly.
      go_hatch.EnablePreSelect(false, true);
      go_hatch.SetCommandPrompt(Localization.LocalizeString("Select hatch to match", 345));
      go_hatch.GeometryFilter = ObjectType.Hatch;
      go_hatch.Get();

      // The pick changes the document selection, so the dialog's original curves are reselected
      // whether or not a hatch was picked.
      Document.Objects.UnselectAll(true);
      if (SelectedHatchCurves.Any())
        Document.Objects.Select(SelectedHatchCurves);

      if (!(go_hatch.Object(0)?.Geometry() is Hatch pick_hatch)) return;
      if (!(go_hatch.Object(0)?.Object() is HatchObject pick_hatch_object)) return;

      var selected_fields = Rhino.UI.Internal.MatchHatchPropertiesDialog.Show();
      if (selected_fields == null || selected_fields.Count == 0) return;

      // A copy, so reading and copying user strings cannot alter the picked object's attributes.
      var pick_attributes = pick_hatch_object.Attributes.Duplicate();

      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.FillStyle))
      {
        var gradient = pick_hatch.GetGradientFill();
        if (gradient != null && gradient.GradientType != GradientType.None)
        {
          // The picked gradient object becomes the display gradient, and its start and end points
          // are copied onto it explicitly.
          m_display.ColorGradient = gradient;
          m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> hatchObjects);
          var current_hatch_object = hatchObjects.FirstOrDefault();

          if (current_hatch_object != null)
          {
            m_display.ColorGradient.StartPoint = new Point3d(gradient.StartPoint);
            m_display.ColorGradient.EndPoint = new Point3d(gradient.EndPoint);

            // A negative repeat encodes reflection, mirroring ConfigureHatch, which negates Repeat
            // when ReflectedRepeat is on. Linear positive maps to style 1 and linear negative to
            // style 2. Radial maps to style 3 with ReflectedRepeat following the sign.
            if (gradient.GradientType == GradientType.Linear && gradient.Repeat > 0)
            {
              SelectedStyleIndex = 1;
              ReflectedRepeat = false;
            }
            if (gradient.GradientType == GradientType.Linear && gradient.Repeat < 0)
            {
              SelectedStyleIndex = 2;
              ReflectedRepeat = true;
            }
            if (gradient.GradientType == GradientType.Radial && gradient.Repeat > 0)
            {
              SelectedStyleIndex = 3;
              ReflectedRepeat = false;
            }
            if (gradient.GradientType == GradientType.Radial && gradient.Repeat < 0)
            {
              SelectedStyleIndex = 3;
              ReflectedRepeat = true;
            }

            // The first and last stops supply the start and end colors.
            var stops = m_display.ColorGradient.GetColorStops();
            if (stops.Any())
            {
              var start_stop = stops.FirstOrDefault();
              StartColor = start_stop.Color.ToEto();
              var end_stop = stops.LastOrDefault();
              EndColor = end_stop.Color.ToEto();
            }
            EnableGradient = SelectedStyleIndex != 0;
          }
        }
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.Rotation))
      {
        // Stored in radians on the hatch, shown in degrees here.
        HatchRotation = RhinoMath.ToDegrees(pick_hatch.PatternRotation);
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.ShowBoundary))
      {
        ShowBoundary = pick_attributes.HatchBoundaryVisible;
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.Scale))
      {
        HatchScale = pick_hatch.PatternScale;
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.Pattern))
      {
        // A pattern index of -1 selects the Solid entry; -1 comes back if no Solid entry exists.
        if (pick_hatch.PatternIndex == -1)
        {
          SelectedRow = FindSolidHatchIndex();
        }
        else if (pick_hatch.PatternIndex >= 0)
        {
          var selected_item = HatchCollection.FirstOrDefault(c => c.HatchIndex == pick_hatch.PatternIndex);
          if (selected_item != null)
          {
            var index = HatchCollection.IndexOf(selected_item);
            if (HatchCollection.ElementAtOrDefault(index) != null)
              SelectedRow = index;
          }
        }
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.BasePoint))
      {
        // Written only into the bag; the final ConfigureHatch moves the base point of every edited
        // hatch.
        m_hatch_args.Set("base_point", pick_hatch.BasePoint);
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.PatternColor))
      {
        // Object color sources map to the display modes; an unknown source falls back to By Layer.
        DisplayAndPrintColorSourceMode display_mode;
        switch (pick_attributes.ColorSource)
        {
          case ObjectColorSource.ColorFromLayer:  display_mode = DisplayAndPrintColorSourceMode.ByLayer; break;
          case ObjectColorSource.ColorFromParent: display_mode = DisplayAndPrintColorSourceMode.ByParent; break;
          case ObjectColorSource.ColorFromObject: display_mode = DisplayAndPrintColorSourceMode.Color; break;
          default:                                 display_mode = DisplayAndPrintColorSourceMode.ByLayer; break;
        }
        m_pattern_display_source_mode = display_mode;
        m_pattern_display_color = pick_attributes.ObjectColor.ToEto();
        SetPatternPrintColorFromAttributes(pick_attributes);
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.BackgroundColor))
      {
        // A background fill with alpha 0 is read as no fill.
        var bg = pick_attributes.HatchBackgroundFillColor.ToEto();
        bool empty = bg.A == 0;
        m_backfill_display_source_mode = empty ? DisplayAndPrintColorSourceMode.None : DisplayAndPrintColorSourceMode.Color;
        m_backfill_display_color = empty ? Colors.Black : bg;
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.BoundaryColor))
      {
        switch (pick_attributes.HatchBoundaryColorSource)
        {
          case ItemColorSource.ColorFromLayer:   m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.ByLayer; break;
          case ItemColorSource.ColorFromParent:  m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.ByParent; break;
          case ItemColorSource.ColorFromObject:  m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.ByObject; break;
          default:                                m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.Color; break;
        }
        // As with the print color, an empty or transparent custom boundary color is treated as By
        // Object.
        if (m_boundary_display_source_mode == DisplayAndPrintColorSourceMode.Color)
        {
          if (pick_attributes.HatchBoundaryColor.IsEmpty ||
              pick_attributes.HatchBoundaryColor.A == 0)
          {
            m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.ByObject;
          }
        }
        m_boundary_display_color = m_boundary_display_source_mode == DisplayAndPrintColorSourceMode.Color ? pick_attributes.HatchBoundaryColor.ToEto() : Colors.Black;
        SetBoundaryPrintColorFromAttributes(pick_attributes);
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.PatternPrintWidth))
      {
        SetPatternPrintWidthFromAttributes(pick_attributes);
        PatternPrintWidthVaries = false;
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.BoundaryPrintWidth))
      {
        BoundaryPlotWeightMillimeters = pick_attributes.HatchBoundaryPlotWeightMillimeters;
        BoundaryPrintWidthVaries = false;
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.BoundaryLinetype))
      {
        SetBoundaryLinetypeFromAttributes(pick_attributes);
      }
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.BoundaryLinetypeScale))
      {
        BoundaryLinetypeScale = pick_attributes.LinetypePatternScale;
      }
      // These three fields are copied per object and committed immediately, without going through
      // the view model.
      if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.Layer) ||
          selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.Name) ||
          selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.UserText))
      {
        m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> selected_hatch_objs);
        foreach (var hatch_obj in selected_hatch_objs)
        {
          var rh_obj = (RhinoObject)hatch_obj;
          var current_attrs = rh_obj.Attributes;
          if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.Layer))
          {
            current_attrs.LayerIndex = pick_attributes.LayerIndex;
          }
          if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.Name))
          {
            current_attrs.Name = pick_attributes.Name;
          }
          if (selected_fields.Contains(Rhino.UI.Internal.MatchHatchField.UserText))
          {
            Rhino.UI.Internal.MatchHatchPropertiesDialog.CopyUserStrings(pick_attributes, current_attrs);
          }
          rh_obj.CommitChanges();
        }
      }

      // Notifies the fields written directly above, applies everything in one pass, then refreshes
      // the list selection.
      RaisePropertyChanged(nameof(PatternDisplaySourceMode));
      RaisePropertyChanged(nameof(PatternDisplayColor));
      RaisePropertyChanged(nameof(BackFillDisplaySourceMode));
      RaisePropertyChanged(nameof(BackFillDisplayColor));
      RaisePropertyChanged(nameof(BoundaryDisplaySourceMode));
      RaisePropertyChanged(nameof(BoundaryDisplayColor));
      ConfigureHatch();
      RaisePropertyChanged(nameof(SelectedRow));
    }

    private int FindSolidHatchIndex()
    {
      // Compares names case-insensitively with the default Solid pattern; returns -1 when none is
      // listed.
      var solidItem = HatchCollection?.FirstOrDefault(c =>
        string.Equals(c.HatchPattern?.Name, HatchPattern.Defaults.Solid.Name, StringComparison.OrdinalIgnoreCase));
      if (solidItem == null)
        return -1;
      return HatchCollection.IndexOf(solidItem);
    }

    /// <summary>
    /// One-shot base point pick with curve and object snaps. Cancelling clears save_base_point in
    /// the bag rather than keeping the old choice.
    /// </summary>
    public void SetBase()
    {
      var go_point = new GetPoint();
      go_point.EnableSnapToCurves(true);
      go_point.PermitObjectSnap(true);
      go_point.Get();

      if (go_point.Result() != GetResult.Point)
      {
        m_hatch_args.Set("save_base_point", false);
        return;
      }

      m_hatch_args.Set("base_point", go_point.Point());
      ConfigureHatch();
      RaisePropertyChanged(nameof(BaseLocation));
    }

    /// <summary>
    /// Runs the interactive base point and rotation session. With showBasePoint, a point is picked
    /// first, and cancelling that pick exits before any grips appear. Then both grips are added and
    /// a GetOption loop runs with Point and Degree options. Grip drags and double-clicks wake the
    /// loop through TimeoutActiveGet. Enter or cancel ends it, and the grips are removed.
    /// </summary>
    public void SetBaseAndRotation(bool showBasePoint = false)
    {
      m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> objs);
      if (!objs.Any()) return;

      var hatchObj = objs.FirstOrDefault();
      if (hatchObj == null) return;

      if (showBasePoint)
      {
        var gp = new Rhino.Input.Custom.GetPoint();
        gp.EnableSnapToCurves(true);
        gp.PermitObjectSnap(true);
        gp.SetCommandPrompt(Localization.LocalizeString("Set base point location", 583));
        gp.SetBasePoint(CurrentBasePoint, true);
        if (gp.Get() == GetResult.Point)
        {
          CurrentBasePoint = gp.Point();
          ConfigureHatch();
          RaisePropertyChanged(nameof(BaseLocation));
        }
        else return;
      }

      var go = new Rhino.Input.Custom.GetOption();
      go.AcceptEnterWhenDone(true);
      go.AcceptNothing(true);

      // The grips read CurrentBasePoint and HatchPlane from this view model, so the bag must
      // already hold the hatches.
      m_base_point_grip = new HatchBasePointGrip(this, showBasePoint);
      Document.ViewUserInterface.Add(m_base_point_grip);

      m_rotation_grip = new HatchRotationGrip(this);
      Document.ViewUserInterface.Add(m_rotation_grip);

      Document.Views.Redraw();

      while (true)
      {
        go.ClearCommandOptions();
        go.SetCommandPrompt(Localization.LocalizeString("Set Hatch Base or Rotation", 597));
        var point_option_index = go.AddOption(Localization.LocalizeString("Point", 4720));
        var degree_option_index = go.AddOption(Localization.LocalizeString("Degree", 4890));

        var res = go.Get();

        // Timeout means a grip woke the getter. Double-click flags are checked in order; otherwise
        // a drag just happened and the hatch is reapplied.
        if (res == Rhino.Input.GetResult.Timeout)
        {
          if (m_base_point_getpoint_requested)
          {
            m_base_point_getpoint_requested = false;

            // Both grips are removed and the gradient overlay is turned off while the typed point
            // is picked, then restored and repositioned.
            Document.ViewUserInterface.Remove(m_base_point_grip);
            Document.ViewUserInterface.Remove(m_rotation_grip);

            m_display.Enabled = false;
            Document.Views.Redraw();

            var gp = new Rhino.Input.Custom.GetPoint();
            gp.EnableSnapToCurves(true);
            gp.PermitObjectSnap(true);
            gp.SetCommandPrompt(Localization.LocalizeString("Set base point location", 4891));
            gp.SetBasePoint(CurrentBasePoint, true);
            if (gp.Get() == Rhino.Input.GetResult.Point)
            {
              CurrentBasePoint = gp.Point();
            }
            m_display.Enabled = true;
            Document.ViewUserInterface.Add(m_base_point_grip);
            Document.ViewUserInterface.Add(m_rotation_grip);

            m_base_point_grip.UpdateLocation();
            m_rotation_grip.UpdateGripLocation();
            ConfigureHatch();
            RaisePropertyChanged(nameof(BaseLocation));
          }
          else if (m_rotation_getnumber_requested)
          {
            m_rotation_getnumber_requested = false;

            var gn = new Rhino.Input.Custom.GetNumber();
            gn.SetCommandPrompt(Localization.LocalizeString("Rotation angle", 4892));
            gn.SetDefaultNumber(HatchRotation);
            if (gn.Get() == Rhino.Input.GetResult.Number)
            {
              // Normalized into [0, 360): -30 becomes 330 and 725 becomes 5.
              double rot_angle = gn.Number() % 360;
              if (rot_angle < 0) rot_angle += 360;
              HatchRotation = rot_angle;
              m_rotation_grip.UpdateGripLocation();
              ConfigureHatch();
            }
          }
          else
          {
            ConfigureHatch();
            RaisePropertyChanged(nameof(BaseLocation));
          }
        }
        else if (res == Rhino.Input.GetResult.Option && go.OptionIndex() == point_option_index)
        {
          var gp = new Rhino.Input.Custom.GetPoint();
          gp.EnableSnapToCurves(true);
          gp.PermitObjectSnap(true);
          gp.SetCommandPrompt(Localization.LocalizeString("Set base point location", 4893));
          gp.SetBasePoint(CurrentBasePoint, true);
          if (gp.Get() == Rhino.Input.GetResult.Point)
          {
            CurrentBasePoint = gp.Point();
            m_base_point_grip.UpdateLocation();
            m_rotation_grip.UpdateGripLocation();
            ConfigureHatch();
            RaisePropertyChanged(nameof(BaseLocation));
          }
        }
        else if (res == Rhino.Input.GetResult.Option && go.OptionIndex() == degree_option_index)
        {
          var gn = new Rhino.Input.Custom.GetNumber();
          gn.SetCommandPrompt(Localization.LocalizeString("Rotation angle", 4894));
          gn.SetDefaultNumber(HatchRotation);
          if (gn.Get() == Rhino.Input.GetResult.Number)
          {
            double rot_angle = gn.Number() % 360;
            if (rot_angle < 0) rot_angle += 360;
            HatchRotation = rot_angle;
            m_rotation_grip.UpdateGripLocation();
            ConfigureHatch();
          }
        }
        else break;
      }

      // Grips are removed on every exit from the loop.
      if (m_base_point_grip != null)
      {
        Document.ViewUserInterface.Remove(m_base_point_grip);
        m_base_point_grip = null;
      }
      if (m_rotation_grip != null)
      {
        Document.ViewUserInterface.Remove(m_rotation_grip);
        m_rotation_grip = null;
      }
      Document.Views.Redraw();
    }
    /// <summary>
    /// The base point lives only in the bag under "base_point"; ConfigureHatch reads it from there.
    /// </summary>
    private Point3d CurrentBasePoint
    {
      get
      {
        m_hatch_args.TryGetPoint("base_point", out Point3d bp);
        return bp;
      }
      set
      {
        m_hatch_args.Set("base_point", value);
      }
    }

    /// <summary>
    /// Plane of the first hatch in the bag, or world XY when there are none.
    /// </summary>
    private Plane HatchPlane
    {
      get
      {
        m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> objs);
        var hatch = objs.FirstOrDefault();
        if (hatch == null) return Plane.WorldXY;
        return hatch.HatchGeometry.Plane;
      }
    }

    /// <summary>
    /// Union of all hatch boxes; it stays Unset (invalid) with no hatches, and callers check
    /// IsValid.
    /// </summary>
    private BoundingBox HatchBoundingBox
    {
      get
      {
        m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> objs);
        var bbox = BoundingBox.Unset;
        foreach (var hatch in objs)
          bbox.Union(hatch.HatchGeometry.GetBoundingBox(true));
        return bbox;
      }
    }

    /// <summary>
    /// Changing the row reapplies the pattern and refreshes whether rotation is editable.
    /// </summary>
    public int SelectedRow
    {
      get { return m_selected_row; }
      set
      {
        if (!this.SetProperty(value, ref m_selected_row)) return;
        RaisePropertyChanged(nameof(HatchRotationEnabled));
        ConfigureHatch();
      }
    }

    /// <summary>
    /// Kept in step with SelectedRow. ConfigureHatch assigns the item at SelectedRow, and this
    /// setter finds the last item with the same name and moves SelectedRow to it. The equality
    /// check in SetProperty stops that round trip from recursing.
    /// </summary>
    public HatchItem SelectedHatchItem { get => m_selected_hatch_item;
      set
      {
        if (!SetProperty(value, ref m_selected_hatch_item)) return;
        OnSelectedHatchItemChanged?.Invoke(this, null);
        // The name is taken from the new value, so assigning null here would fail on the lookup.
        var hatch_item = HatchCollection.LastOrDefault(c => c.Name == m_selected_hatch_item.Name);
        if (hatch_item == null) return;
        var idx = HatchCollection.IndexOf(hatch_item);
        if (HatchCollection.ElementAtOrDefault(idx) == null) return;
        if (idx != SelectedRow)
        {
          SelectedRow = idx;
        }
      }
    }

    /// <summary>
    /// Shows "varies" when any hatch's base point differs from the first by more than SqrtEpsilon.
    /// Otherwise the bag's base point is shown rounded to 3 decimals, so (1.23456, 0, 2) reads
    /// "1.235, 0, 2".
    /// </summary>
    public string BaseLocation
    {
      get
      {
        m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> hatchObjs);
        var hatches = hatchObjs.ToList();
        if (hatches.Count > 1)
        {
          var first_bp = hatches[0].HatchGeometry.BasePoint;
          if (hatches.Skip(1).Any(h => !h.HatchGeometry.BasePoint.EpsilonEquals(first_bp, RhinoMath.SqrtEpsilon)))
            return Localization.LocalizeString("varies", 4929);
        }
        m_hatch_args.TryGetPoint("base_point", out Point3d bp);
        return $"{Math.Round(bp.X, 3)}, {Math.Round(bp.Y, 3)}, {Math.Round(bp.Z, 3)}";
      }
    }

    /// <summary>
    /// Degrees in the view model, radians in the bag under pattern_rotation.
    /// </summary>
    public double HatchRotation
    {
      get { return m_hatch_rotation; }
      set
      {
        if (!SetProperty(value, ref m_hatch_rotation)) return;
        m_hatch_args.Set("pattern_rotation", RhinoMath.ToRadians(m_hatch_rotation));
        ConfigureHatch();
      }
    }

    public void SetHatchRotationButton()
    {
      SetBaseAndRotation();
    }

    /// <summary>
    /// Only a Solid pattern disables rotation; an out-of-range row or missing item leaves it
    /// enabled.
    /// </summary>
    public bool HatchRotationEnabled
    {
      get
      {
        // Returns true for an out-of-range row.
        if (HatchCollection == null || SelectedRow < 0 || SelectedRow >= HatchCollection.Count) return true;

        var hatchItem = HatchCollection[SelectedRow];
        if (hatchItem == null) return true;

        return hatchItem.HatchPattern.FillType != HatchPatternFillType.Solid;
      }
    }

    public double HatchScale
    {
      get
      {
        return m_hatch_scale;
      }
      set
      {
        if (!SetProperty(value, ref m_hatch_scale)) return;
        m_hatch_args?.Set("pattern_scale", m_hatch_scale);
        ConfigureHatch();
      }
    }

    /// <summary>
    /// Raised each time EnableGradient changes.
    /// </summary>
    public event EventHandler OnRequestResize;

    // Gradient

    public bool EnableGradient
    {
      // Turns the gradient overlay on or off. ConfigureHatch then sets or clears the gradient fill
      // on each hatch.
      get { return m_enable_gradient; }
      set
      {
        if (!SetProperty(value, ref m_enable_gradient)) return;
        m_display.Enabled = m_enable_gradient;
        OnRequestResize?.Invoke(this, EventArgs.Empty);
        ConfigureHatch();
      }
    }

    public int SelectedStyleIndex
    {
      get => m_selected_style_index;
      set
      {
        // Each index sets EnableGradient, the gradient type and ReflectedRepeat as listed in its
        // case; any other index only reaches ConfigureHatch.
        if (!this.SetProperty(value, ref m_selected_style_index)) return;
        switch (m_selected_style_index)
        {
          case 0: // none
            EnableGradient = false;
            m_display.ColorGradient.GradientType = GradientType.None;
            break;
          case 1: // linear reflected
            EnableGradient = true;
            m_display.ColorGradient.GradientType = GradientType.Linear;
            ReflectedRepeat = false;
            break;
          case 2: // linear wrapped
            EnableGradient = true;
            m_display.ColorGradient.GradientType = GradientType.Linear;
            ReflectedRepeat = true;
            break;
          case 3: // radial reflected
            EnableGradient = true;
            m_display.ColorGradient.GradientType = GradientType.Radial;
            ReflectedRepeat = false;
            break;
          case 4: // radial wrapped
            EnableGradient = true;
            m_display.ColorGradient.GradientType = GradientType.Radial;
            ReflectedRepeat = true;
            break;
        }
        ConfigureHatch();
      }
    }

    public double Repeat
    {
      get { return m_repeat; }
      set
      {
        // A zero repeat falls back to 1.0.
        if (RhinoMath.EpsilonEquals(value, 0.0, RhinoMath.SqrtEpsilon))
          value = 1.0;
        // The stored value is the repeat magnitude; the sign is applied later from
        // ReflectedRepeat.
        if (!SetProperty(value, ref m_repeat)) return;
        ConfigureHatch();
      }
    }

    public bool ReflectedRepeat
    {
      get { return m_reflected_repeat; }
      set
      {
        if (!this.SetProperty(value, ref m_reflected_repeat)) return;
        ConfigureHatch();
      }
    }

    public Color StartColor
    {
      get { return m_start_color; }
      set
      {
        if (!this.SetProperty(value, ref m_start_color)) return;
        // The first stop is copied out and recolored. It is inserted at the front, and the
        // original, now at index 1, is removed, so its position is kept.
        var stops = m_display.ColorGradient.GetColorStops().ToList();
        var cs = stops.FirstOrDefault();
        cs.Color = g_Color.FromArgb(m_start_color.ToArgb());
        stops.Insert(0, cs);
        stops.RemoveAt(1);
        m_display.SetColorStops(stops.ToArray());
        ConfigureHatch();
      }
    }

    public Color EndColor
    {
      get { return m_end_color; }
      set
      {
        if (!this.SetProperty(value, ref m_end_color)) return;
        // The last stop is replaced by a new one at position 1 with the new color. Whatever
        // position the old last stop had, the end stop is back at 1 afterwards.
        var stops = m_display.ColorGradient.GetColorStops().ToList();
        stops.Remove(stops.LastOrDefault());
        stops.Add(new ColorStop(g_Color.FromArgb(m_end_color.ToArgb()), 1));
        m_display.SetColorStops(stops.ToArray());
        ConfigureHatch();
      }
    }

    /// <summary>
    /// Picks the gradient start point with a live preview: each mouse move updates the gradient and
    /// reapplies the hatch. A cancelled pick restores the original point.
    /// </summary>
    public void GetStartPoint()
    {
      Document?.Views.Redraw();
      m_display.Editing = true;
      var originalPoint = new Point3d(m_display.ColorGradient.StartPoint);

      var gp = new GetPoint { FullFrameRedrawDuringGet = true };
      gp.PermitOrthoSnap(true);
      gp.PermitObjectSnap(true);
      gp.AddSnapPoint(m_display.ColorGradient.StartPoint);
      gp.SetCommandPrompt(Localization.LocalizeString("Start point location", 580));
      // Using the end point as base point draws the rubber band from the other end of the
      // gradient.
      gp.SetBasePoint(m_display.ColorGradient.EndPoint, true);
      gp.MouseMove += (sender, args) =>
      {
        m_display.ColorGradient.StartPoint = args.Point;
        ConfigureHatch();
      };

      gp.Get();

      if (gp.Result() != GetResult.Point)
      {
        m_display.ColorGradient.StartPoint = originalPoint;
        ConfigureHatch();
      }
      RhinoApp.SetCommandPrompt(string.Empty);
      m_display.Editing = false;
    }

    public void GetEndPoint()
    {
      // Mirror of GetStartPoint for the end point, with the rubber band drawn from the start
      // point.
      m_display.Editing = true;
      var originalPoint = new Point3d(m_display.ColorGradient.EndPoint);

      var gp = new GetPoint { FullFrameRedrawDuringGet = true };
      gp.PermitOrthoSnap(true);
      gp.PermitObjectSnap(true);
      gp.AddSnapPoint(m_display.ColorGradient.EndPoint);
      gp.SetCommandPrompt(Localization.LocalizeString("End point location", 581));
      gp.SetBasePoint(m_display.ColorGradient.StartPoint, true);
      gp.MouseMove += (_, args) =>
      {
        m_display.ColorGradient.EndPoint = args.Point;
        ConfigureHatch();
      };

      gp.Get();

      if (gp.Result() != GetResult.Point)
      {
        m_display.ColorGradient.EndPoint = originalPoint;
        ConfigureHatch();
      }
      RhinoApp.SetCommandPrompt(string.Empty);
      m_display.Editing = false;
    }

    /// <summary>
    /// Adds a stop in a color the user chooses, starting the dialog at blue. Cancelling adds
    /// nothing. The new stop goes at the midpoint of the widest gap and the list is re-sorted by
    /// position.
    /// </summary>
    public void AddColorStop()
    {
      SystemSet = false;
      m_display.ColorGradient.GetColorStops();
      var col = new Color4f(g_Color.Blue);

      if (!Dialogs.ShowColorDialog(ref col, true))
        return;

      double midpoint = FindLargestGapMidpoint();

      var stops = m_display.ColorGradient.GetColorStops().ToList();
      stops.Add(new ColorStop(col.AsSystemColor(), midpoint));
      m_display.SetColorStops(
        stops.OrderBy(c => c.Position).ToArray()
        );
      ConfigureHatch();
    }

    private double FindLargestGapMidpoint()
    {
      // Returns 0.5 when there is no gradient or fewer than two stops.
      if (m_display?.ColorGradient == null)
        return 0.5;
      var sorted = m_display.ColorGradient.GetColorStops()
        .OrderBy(s => s.Position)
        .ToArray();
      if (sorted.Length < 2) return 0.5;
      // Midpoint of the largest gap between neighbouring stops.
      double best_gap = 0.0, best_mid = 0.5;
      // Example: stops at 0, 0.2 and 1 have gaps 0.2 and 0.8, so the result is 0.6. On ties the
      // first gap wins, because the comparison is strict.
      for (int i = 0; i < sorted.Length - 1; i++)
      {
        double gap = sorted[i + 1].Position - sorted[i].Position;
        if (gap > best_gap)
        {
          best_gap = gap;
          best_mid = (sorted[i].Position + sorted[i + 1].Position) * 0.5;
        }
      }
      // Clamped to [0.001, 0.999], so a new stop never lands exactly on an end.
      return Math.Max(0.001, Math.Min(0.999, best_mid));
    }

    /// <summary>
    /// Command-line session for editing stops while the grips are live. Options are rebuilt each
    /// pass because the prompt depends on the current mode. RemoveStop and EditColor only arm a
    /// one-shot mode and loop; the grip click that uses the mode times the getter out. Every other
    /// option clears both modes and reapplies the Reflected toggle.
    /// </summary>
    public void EditColorStops()
    {
      var go = new GetOption();
      go.AcceptEnterWhenDone(true);
      go.AcceptNothing(true);
      go.SetCommandPrompt(Localization.LocalizeString("Edit gradient color stops", 4897));

      // The repeat option accepts values from 1 up to int.MaxValue.
      var dblOption = new OptionDouble(Repeat, 1.0, int.MaxValue);
      var onOffOption = new OptionToggle(ReflectedRepeat,
                                         Localization.LocalizeString("Off", 589),
                                         Localization.LocalizeString("On", 590));

      m_display.Editing = true;
      Document.Views.Redraw();
      CreateGradientGrips();

      while (true)
      {
        SystemSet = false;
        go.ClearCommandOptions();
        if (m_remove_mode)
          go.SetCommandPrompt(Localization.LocalizeString("Click a stop to remove", 598));
        else if (m_edit_color_mode)
          go.SetCommandPrompt(Localization.LocalizeString("Click a stop to change its color", 596));
        else
          go.SetCommandPrompt(Localization.LocalizeString("Edit gradient color stops", 4898));

        var addStopListIdx = go.AddOption(Localization.LocalizeCommandOptionName("AddStop", 2655));
        var rmStopListIdx = go.AddOption(Localization.LocalizeCommandOptionName("RemoveStop", 2656));
        var editColorListIdx = go.AddOption(Localization.LocalizeCommandOptionName("EditColor", 2658));
        var changeRepDistListIdx = go.AddOption(Localization.LocalizeCommandOptionName("SetRepeatDistance", 2659));
        var repeatOptIdx = go.AddOptionDouble(Localization.LocalizeCommandOptionName("Repeat", 2660), ref dblOption);
        go.AddOptionToggle(Localization.LocalizeCommandOptionName("Reflected", 590), ref onOffOption);

        var res = go.Get();

        // A grip finished an action; resync the repeat option with the current value and clear any
        // armed mode.
        if (res == GetResult.Timeout)
        {
          dblOption.CurrentValue = Repeat;
          m_remove_mode = false;
          m_edit_color_mode = false;
          ConfigureHatch();
        }
        else if (res == GetResult.Option)
        {
          int opt = go.OptionIndex();
          if (opt == addStopListIdx)
          {
            AddColorStop();
          }
          else if (opt == rmStopListIdx)
          {
            m_remove_mode = true;
            continue;
          }
          else if (opt == editColorListIdx)
          {
            m_edit_color_mode = true;
            continue;
          }
          else if (opt == changeRepDistListIdx)
          {
            // SetDistanceRepeat may change Repeat, so the option is resynced afterwards.
            SetDistanceRepeat();
            dblOption.CurrentValue = Repeat;
          }
          else if (opt == repeatOptIdx)
          {
            Repeat = dblOption.CurrentValue;
          }
          m_remove_mode = false;
          m_edit_color_mode = false;
          ReflectedRepeat = onOffOption.CurrentValue;
          ConfigureHatch();
        }
        else break;
      }

      // Leaving the loop clears the modes, removes the grips and ends editing.
      RhinoApp.SetCommandPrompt(string.Empty);
      m_remove_mode = false;
      m_edit_color_mode = false;
      ClearGradientGrips();
      m_display.Editing = false;
      Document.Views.Redraw();
    }

    /// <summary>
    /// Removes the gradient grips, turns the overlay off and replaces the display object with a
    /// fresh one, then redraws.
    /// </summary>
    public void DialogClosing()
    {
      ClearGradientGrips();
      m_display.Enabled = false;
      m_display.Editing = false;
      m_display = new GradientHatchDisplay();
      Document.Views.Redraw();
    }

    /// <summary>
    /// Removes an intermediate stop picked in the viewport. The first and last stops are set aside
    /// so the ends can never be removed, and are put back around the remaining stops.
    /// </summary>
    public void RemoveColorStop()
    {
      m_display.Editing = true;
      SystemSet = false;
      var line = new Line(m_display.ColorGradient.StartPoint, m_display.ColorGradient.EndPoint);
      var stops = m_display.ColorGradient.GetColorStops().ToList();
      var firstStop = stops.FirstOrDefault();
      var lastStop = stops.LastOrDefault();
      stops.Remove(firstStop);
      stops.Remove(lastStop);

      var gp = new GetPoint();
      gp.SetCommandPrompt(Localization.LocalizeString("Select stop to remove", 598));
      gp.Get();
      RhinoApp.SetCommandPrompt(string.Empty);

      if (gp.Result() != GetResult.Point) { m_display.Editing = false; return; }

      var view = gp.View();
      if (view == null) { m_display.Editing = false; return; }

      // Hit-testing is done in screen pixels, comparing each stop's point on the gradient line
      // with the pick box radius.
      var xform = view.ActiveViewport.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
      var screenPoint = new Point2d(xform * gp.Point());
      var clickedStop = new ColorStop();
      foreach (var stop in stops)
      {
        if (screenPoint.DistanceTo(new Point2d(xform * line.PointAt(stop.Position))) <= ApplicationSettings.ModelAidSettings.MousePickboxRadius)
        {
          clickedStop = stop;
          break;
        }
      }

      // A default ColorStop has position 0, so "not greater than 0" means no stop was hit and
      // nothing changes.
      if (!(clickedStop.Position > 0.0)) return;

      stops.Remove(clickedStop);
      stops.Insert(0, firstStop);
      stops.Add(lastStop);
      m_display.SetColorStops(stops.ToArray());
      ConfigureHatch();
      m_display.Editing = false;
    }
    public List<ObjectPropertySourceItem> GradientStyles { get; set; }

    /// <summary>
    /// Five entries whose order matches SelectedStyleIndex: solid, two linear, two radial.
    /// </summary>
    private List<ObjectPropertySourceItem> GetGradientStyleItems()
    {
      var icon_size = new Size(17, 17);
      var linear = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.HatchLinearPng, icon_size);
      var linear_rev = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.HatchLinearReflectPng, icon_size);
      var radial = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.HatchRadialPng, icon_size);
      var radial_rev = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.HatchRadialWrappedPng, icon_size);

      return new List<ObjectPropertySourceItem>
      {
        new ObjectPropertySourceItem { UseDiamondSwatch = false, Text = Localization.LocalizeString("Solid", 747), ShowColors = true, Color = Colors.Black, GradientType = GradientType.None },
        new ObjectPropertySourceItem { UseDiamondSwatch = false, Text = Localization.LocalizeString("Linear reflected", 5643), Image = linear, GradientType = GradientType.Linear },
        new ObjectPropertySourceItem { UseDiamondSwatch = false, Text = Localization.LocalizeString("Linear wrapped", 5644), Image = linear_rev, GradientType = GradientType.Linear },
        new ObjectPropertySourceItem { UseDiamondSwatch = false, Text = Localization.LocalizeString("Radial reflected", 5645), Image = radial, GradientType = GradientType.Radial },
        new ObjectPropertySourceItem { UseDiamondSwatch = false, Text = Localization.LocalizeString("Radial wrapped", 5646), Image = radial_rev, GradientType = GradientType.Radial }
      };
    }

    /// <summary>
    /// Converts a distance into a repeat count. Repeat = line length / distance when the distance
    /// is shorter than the gradient line, else 1. Example: length 10 and distance 2.5 give Repeat
    /// 4; distance 12 gives 1.
    /// </summary>
    public void SetDistanceRepeat()
    {
      var line = new Line(m_display.ColorGradient.StartPoint, m_display.ColorGradient.EndPoint);
      m_display.Editing = true;
      SystemSet = false;

      double length = line.Length;
      // The default distance is the last saved one, else the current spacing (length / Repeat).
      // The minimum is the model's absolute tolerance.
      var distOption = new OptionDouble(Settings.GetDouble("Distance", length / Repeat), Document.ModelAbsoluteTolerance, double.MaxValue);

      var distPoint = new GetPoint();
      distPoint.AddOptionDouble(Localization.LocalizeString("Distance", 599), ref distOption);
      distPoint.AcceptNumber(true, false);
      distPoint.AcceptNothing(true);
      distPoint.EnableSnapToCurves(true);
      distPoint.PermitObjectSnap(true);
      distPoint.PermitOrthoSnap(true);
      distPoint.FullFrameRedrawDuringGet = true;

      while (true)
      {
        distPoint.SetCommandPrompt(Localization.LocalizeString("Select first point for repeat distance", 600));
        distPoint.Get();
        // Changing the Distance option applies it at once and saves it, then asks again; any other
        // result ends the loop.
        if (distPoint.Result() != GetResult.Option)
          break;
        Repeat = distOption.CurrentValue < length ? length / distOption.CurrentValue : 1.0;
        Settings.SetDouble("Distance", distOption.CurrentValue);
      }

      RhinoApp.SetCommandPrompt(string.Empty);
      var r = distPoint.Result();
      if (r != GetResult.Nothing && r != GetResult.Point && r != GetResult.Number && r != GetResult.Option)
        return;
      // A typed number applies directly and is saved. Enter applies the option's current value. A
      // picked point starts a two-point pick whose distance is used.
      if (r == GetResult.Number)
      {
        Repeat = distPoint.Number() < length ? length / distPoint.Number() : 1.0;
        Settings.SetDouble("Distance", distPoint.Number());
      }
      else if (r == GetResult.Nothing)
      {
        Repeat = distOption.CurrentValue < length ? length / distOption.CurrentValue : 1.0;
      }
      else if (r == GetResult.Point)
      {
        var ptFrom = distPoint.Point();
        var gp = new GetPoint();
        gp.SetBasePoint(ptFrom, true);
        gp.DrawLineFromPoint(ptFrom, true);
        gp.EnableSnapToCurves(true);
        gp.PermitObjectSnap(true);
        gp.PermitOrthoSnap(true);
        gp.FullFrameRedrawDuringGet = true;
        gp.SetCommandPrompt(Localization.LocalizeString("Select second point for repeat distance", 601));
        gp.Get();
        RhinoApp.WriteLine(string.Empty);
        if (gp.Result() != GetResult.Point)
          return;
        double newDist = ptFrom.DistanceTo(gp.Point());
        Repeat = newDist < length ? length / newDist : 1.0;
      }
    }

    private bool m_show_color_stops;
    /// <summary>
    /// Forwards the flag to the display overlay and redraws.
    /// </summary>
    public bool ShowColorStops
    {
      get => m_show_color_stops;
      set
      {
        if (!SetProperty(value, ref m_show_color_stops)) return;
        if (m_display != null)
        {
          m_display.ShowColorStops = m_show_color_stops;
          Document?.Views.Redraw();
        }
      }
    }

    public ColorStop[] GetColorStops()
    {
      // Returns an empty array when there is no gradient.
      return m_display?.ColorGradient?.GetColorStops() ?? new ColorStop[0];
    }

    public void SetColorStops(ColorStop[] colorStops)
    {
      m_display?.SetColorStops(colorStops);
      ConfigureHatch();
    }

    private g_Color GetObjectColor(RhinoObject ro)
    {
      // Color from the object's attributes, or the layer color when the source is By Layer; black
      // for a missing layer.
      var attrs = ro.Attributes;
      if (attrs.ColorSource != ObjectColorSource.ColorFromLayer)
        return attrs.ObjectColor;

      var layer = Document.Layers[attrs.LayerIndex];
      return layer != null ? layer.Color : g_Color.Black;
    }

    /// <summary>
    /// Hit-tests within twice the pick box radius in screen pixels. It returns the first stop hit,
    /// else a marker stop: position -2 near the start, -3 near the end, -1 for nothing. A stop
    /// sitting at position 0 is found before the -2 marker.
    /// </summary>
    private ColorStop ClosestStop(Point3d point, RhinoView view)
    {
      var line = new Line(m_display.ColorGradient.StartPoint, m_display.ColorGradient.EndPoint);
      var stops = m_display.ColorGradient.GetColorStops();
      var xform = view.ActiveViewport.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
      var screenPoint = new Point2d(xform * point);

      foreach (var stop in stops)
      {
        if (screenPoint.DistanceTo(new Point2d(xform * line.PointAt(stop.Position))) <= ApplicationSettings.ModelAidSettings.MousePickboxRadius * 2)
        {
          return stop;
        }
      }
      if (screenPoint.DistanceTo(new Point2d(xform * line.PointAt(0))) <= ApplicationSettings.ModelAidSettings.MousePickboxRadius * 2)
      {
        return new ColorStop { Position = -2.0 };
      }
      if (screenPoint.DistanceTo(new Point2d(xform * line.PointAt(1))) <= ApplicationSettings.ModelAidSettings.MousePickboxRadius * 2)
      {
        return new ColorStop { Position = -3.0 };
      }
      return new ColorStop { Position = -1.0 };
    }

    void DisplayHatchArgs()
    {
      // Copies the bag's values into the view model while SystemSet is still true, so no geometry
      // changes yet.
      if (m_hatch_args == null) return;

      m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> hatchObjs);
      m_hatch_args.TryGetInt("pattern_index", out int pattern_index);
      m_hatch_args.TryGetDouble("pattern_rotation", out double pattern_angle);
      m_hatch_args.TryGetBool("boundary_mode", out bool show_boundary);
      m_hatch_args.TryGetDouble("pattern_scale", out double pattern_scale);

      var selected_item = HatchCollection.FirstOrDefault(c => c.HatchPattern.Index == pattern_index);
      var idx = HatchCollection.IndexOf(selected_item);

      // Builds the initial gradient: radial, repeat 1, the default stops when available. Its start
      // is the center and its end the max corner of the hatches' combined bounding box.
      var bbox = BoundingBox.Unset;
      var layerCol = Document.Layers.CurrentLayer.Color;
      var col = g_Color.White;
      // When the layer color is white the fallback end color becomes black, so the two fallback
      // stops never match.
      if (layerCol == col)
        col = g_Color.Black;
      HatchObject referenceHatch = null;
      foreach (var hatchObj in hatchObjs)
      {
        bbox.Union(hatchObj.HatchGeometry.GetBoundingBox(true));
        // Overwritten on each pass, so the last hatch's plane is used. The first hatch supplies
        // the base point.
        m_display.HatchPlane = hatchObj.HatchGeometry.Plane;
        if (referenceHatch == null)
          referenceHatch = hatchObj;
      }
      if (referenceHatch != null)
        m_hatch_args.Set("base_point", referenceHatch.HatchGeometry.BasePoint);
      var gradient = new ColorGradient { GradientType = GradientType.Radial, Repeat = 1.0 };
      var defaultStops = Rhino.UI.Controls.Gradient.GetDefaultStops();
      if (defaultStops != null && defaultStops.Length > 0)
        gradient.SetColorStops(defaultStops);
      else
        gradient.SetColorStops(new[] { new ColorStop(layerCol, 0), new ColorStop(col, 1) });
      m_display.ColorGradient = gradient;
      m_display.ColorGradient.StartPoint = bbox.Center;
      m_display.ColorGradient.EndPoint = bbox.Max;

      // Pattern lookup falls back to the Solid entry, then to the first item. It stays -1 only
      // when the list is empty.
      int finalIdx = idx >= 0 && idx < HatchCollection.Count ? idx : FindSolidHatchIndex();
      if (finalIdx < 0 && HatchCollection.Count > 0)
        finalIdx = 0;
      SelectedRow = finalIdx;
      HatchRotation = RhinoMath.ToDegrees(pattern_angle);
      HatchScale = pattern_scale;
      // boundary_mode is routed through the Boundary setter, which writes it back to the bag.
      Boundary = Convert.ToBoolean(show_boundary);

      RaisePropertyChanged(nameof(SelectedRow));
      Document.Views.RedrawEnabled = true;
      Document.Views.Redraw();
    }

    /// <summary>
    /// Applies a given pattern to the hatches without changing the selection. Unlike
    /// ConfigureHatch, it leaves SelectedHatchItem, the document's current pattern, GradientChanged
    /// and the grips alone.
    /// </summary>
    public void ConfigureHatchPreview(Rhino.DocObjects.HatchPattern hatchPattern)
    {
      if (SystemSet || SelectedRow < 0 || hatchPattern == null) return;

      int pattern_index = hatchPattern.Index;

      m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> objs);
      if (!objs.Any()) return;

      m_hatch_args.TryGetPoint("base_point", out Point3d base_pt);
      m_hatch_args.TryGetDouble("pattern_rotation", out double rot_angle);

      // A negative repeat on the gradient encodes reflection.
      m_display.ColorGradient.Repeat = m_reflected_repeat ? Repeat * -1.0 : Repeat;

      foreach (var item in objs)
      {
        ApplyColorsToAttributes(item.Attributes);
        item.CommitChanges();
        var hatch = item?.HatchGeometry.Duplicate() as Hatch;
        if (hatch != null)
        {
          // When the document holds a pattern with the same name but a different index, that index
          // is used instead.
          var matchingHatch = Document.HatchPatterns.FirstOrDefault(c => c.Name == hatchPattern.Name);
          if (matchingHatch != null && matchingHatch.Index != hatchPattern.Index)
          {
            pattern_index = matchingHatch.Index;
          }
          hatch.PatternIndex = pattern_index;
          hatch.PatternRotation = rot_angle;
          hatch.PatternScale = HatchScale;
          hatch.BasePoint = base_pt;
          hatch.SetGradientFill(EnableGradient ? m_display.ColorGradient : null);
          SetHatchGeometry(item, hatch);
        }
      }
      Document.Views.Redraw();
    }

    /// <summary>
    /// Central apply step behind almost every setter. For each hatch in the bag: write the dialog's
    /// attributes and commit them, then push a modified duplicate of the geometry carrying the
    /// pattern, rotation, scale, base point and optional gradient. Afterwards it records the
    /// pattern as the document's current one, moves the grips and redraws. It does nothing while
    /// SystemSet is true or the row is negative.
    /// </summary>
    private void ConfigureHatch()
    {
      if (SystemSet || SelectedRow < 0) return;
      // Keeps SelectedHatchItem in step with the row; see that setter for why this does not
      // recurse.
      SelectedHatchItem = HatchCollection[SelectedRow];
      var selected_hatch = HatchCollection[SelectedRow];
      int pattern_index = selected_hatch.HatchPattern.Index;

      m_hatch_args.TryGetHatchObjects("rhino_hatches", out List<HatchObject> objs);
      if (!objs.Any()) return;

      m_hatch_args.TryGetPoint("base_point", out Point3d base_pt);
      m_hatch_args.TryGetDouble("pattern_rotation", out double rot_angle);

      m_display.ColorGradient.Repeat = m_reflected_repeat ? Repeat * -1.0 : Repeat;

      foreach (var item in objs)
      {
        ApplyColorsToAttributes(item.Attributes);
        // Attributes are committed before the geometry is replaced.
        item.CommitChanges();
        var hatch = item?.HatchGeometry.Duplicate() as Hatch;
        if (hatch != null)
        {
          var matchingHatch = Document.HatchPatterns.FirstOrDefault(c => c.Name == selected_hatch.Name);
          if (matchingHatch != null && matchingHatch.Index != pattern_index)
          {
            pattern_index = matchingHatch.Index;
          }
          hatch.PatternIndex = pattern_index;
          hatch.PatternRotation = rot_angle;
          hatch.PatternScale = HatchScale;
          hatch.BasePoint = base_pt;
          // The gradient fill is set only while a gradient is enabled; otherwise it is cleared.
          hatch.SetGradientFill(EnableGradient ? m_display.ColorGradient : null);
          SetHatchGeometry(item, hatch);
        }
      }
      // Listeners hear about each change unless a caller set Adding.
      if (!Adding)
        GradientChanged.Invoke(this, null);
      Document.HatchPatterns.CurrentHatchPatternIndex = pattern_index;
      // Grips follow the gradient after any change, including changes caused by the grips
      // themselves; UpdateGradientGrips guards against re-entry.
      UpdateGradientGrips();
      Document.Views.Redraw();
    }

    /// <summary>
    /// Maps the view model's color, width and linetype choices onto one object's attributes.
    /// Pattern display and print modes without a case here (ByObject, None) leave those attributes
    /// as they were. A boundary mode other than Color writes a fully transparent white, which the
    /// read-back code treats as "not custom".
    /// </summary>
    private void ApplyColorsToAttributes(ObjectAttributes attributes)
    {
      switch (m_pattern_display_source_mode)
      {
        case DisplayAndPrintColorSourceMode.ByLayer:
          attributes.ColorSource = ObjectColorSource.ColorFromLayer;
          attributes.ObjectColor = m_pattern_display_color.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.ByParent:
          attributes.ColorSource = ObjectColorSource.ColorFromParent;
          attributes.ObjectColor = m_pattern_display_color.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.Color:
          attributes.ColorSource = ObjectColorSource.ColorFromObject;
          attributes.ObjectColor = m_pattern_display_color.ToSystemDrawing();
          break;
      }

      switch (m_pattern_print_source_mode)
      {
        case DisplayAndPrintColorSourceMode.ByLayer:
          attributes.PlotColorSource = ObjectPlotColorSource.PlotColorFromLayer;
          attributes.PlotColor = m_pattern_print_color.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.ByParent:
          attributes.PlotColorSource = ObjectPlotColorSource.PlotColorFromParent;
          attributes.PlotColor = m_pattern_print_color.ToSystemDrawing();
          break;
        case DisplayAndPrintColorSourceMode.Color:
          attributes.PlotColorSource = ObjectPlotColorSource.PlotColorFromObject;
          attributes.PlotColor = m_pattern_print_color.ToSystemDrawing();
          break;
      }

      attributes.HatchBackgroundFillColor = m_backfill_display_source_mode == DisplayAndPrintColorSourceMode.None
        ? g_Color.Empty : m_backfill_display_color.ToSystemDrawing();
      attributes.HatchBackgroundFillPrintColor = m_backfill_print_source_mode == DisplayAndPrintColorSourceMode.None
        ? g_Color.Empty : m_backfill_print_color.ToSystemDrawing();

      switch (m_boundary_display_source_mode)
      {
        case DisplayAndPrintColorSourceMode.ByLayer:
          attributes.HatchBoundaryColorSource = ItemColorSource.ColorFromLayer;
          attributes.HatchBoundaryColor = g_Color.FromArgb(0, 255, 255, 255);
          break;
        case DisplayAndPrintColorSourceMode.ByObject:
          attributes.HatchBoundaryColorSource = ItemColorSource.ColorFromObject;
          attributes.HatchBoundaryColor = g_Color.FromArgb(0, 255, 255, 255);
          break;
        case DisplayAndPrintColorSourceMode.ByParent:
          attributes.HatchBoundaryColorSource = ItemColorSource.ColorFromParent;
          attributes.HatchBoundaryColor = g_Color.FromArgb(0, 255, 255, 255);
          break;
        case DisplayAndPrintColorSourceMode.Color:
          attributes.HatchBoundaryColorSource = ItemColorSource.ColorFromCustom;
          attributes.HatchBoundaryColor = m_boundary_display_color.ToSystemDrawing();
          break;
      }
      switch (m_boundary_print_source_mode)
      {
        case DisplayAndPrintColorSourceMode.ByLayer:
          attributes.HatchBoundaryPlotColorSource = ItemColorSource.ColorFromLayer;
          attributes.HatchBoundaryPlotColor = g_Color.FromArgb(0, 255, 255, 255);
          break;
        case DisplayAndPrintColorSourceMode.ByObject:
          attributes.HatchBoundaryPlotColorSource = ItemColorSource.ColorFromObject;
          attributes.HatchBoundaryPlotColor = g_Color.FromArgb(0, 255, 255, 255);
          break;
        case DisplayAndPrintColorSourceMode.ByParent:
          attributes.HatchBoundaryPlotColorSource = ItemColorSource.ColorFromParent;
          attributes.HatchBoundaryPlotColor = g_Color.FromArgb(0, 255, 255, 255);
          break;
        case DisplayAndPrintColorSourceMode.Color:
          attributes.HatchBoundaryPlotColorSource = ItemColorSource.ColorFromCustom;
          attributes.HatchBoundaryPlotColor = m_boundary_print_color.ToSystemDrawing();
          break;
      }
      // The -20 sentinel means the custom linetype drives the width, so the attribute is left
      // untouched.
      if (BoundaryPlotWeightMillimeters != -20.0)
        attributes.HatchBoundaryPlotWeightMillimeters = BoundaryPlotWeightMillimeters;

      // A custom linetype wins over the list entry. Otherwise any custom linetype is removed and
      // the source is set, with the index written only for explicit linetypes.
      if (m_boundary_custom_linetype != null)
      {
        attributes.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
        attributes.SetCustomLinetype(m_boundary_custom_linetype);
      }
      else if (BoundaryLinetypeItem != null)
      {
        attributes.RemoveCustomLinetype();
        attributes.LinetypeSource = BoundaryLinetypeItem.ObjectLinetypeSource;
        if (BoundaryLinetypeItem.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject)
          attributes.LinetypeIndex = BoundaryLinetypeItem.Index;
      }
      attributes.LinetypePatternScale = BoundaryLinetypeScale;

      // The plot weight value is written only for a From Object source.
      attributes.PlotWeightSource = PatternPlotWeightSource;
      if (PatternPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject)
        attributes.PlotWeight = PatternPlotWeightMillimeters;
      attributes.HatchBoundaryVisible = ShowBoundary;
    }

    private void SetHatchGeometry(HatchObject hatchObject, Hatch hatchGeometry)
    {
      // Invalid geometry or a missing object is ignored.
      if (hatchGeometry == null || hatchGeometry.IsValid == false || hatchObject == null) return;

      // Replaces the geometry of the existing document object in place through the native call, so
      // the object keeps its identity.
      global::UnsafeNativeMethods.CRhinoHatch_SetHatch(Rhino.Runtime.Interop.RhinoObjectConstPointer(hatchObject), hatchGeometry.ConstPointer());
      // Keeps the managed Hatch reachable until the native call that uses its pointer has
      // returned.
      GC.KeepAlive(hatchGeometry);
    }

    private void LoadHatchCollection()
    {
      // Two paths. If the list exists and its count equals the pattern table's count or one more,
      // only patterns whose Id is missing are appended at the end. Otherwise the list is rebuilt:
      // the default patterns are loaded into the table, then every non-deleted pattern is added,
      // sorted by name. Exceptions are reported, not rethrown. Example: 12 items against 13 table
      // entries takes the append path.
      if (Document == null) return;
      try
      {
        var n = HatchCollection?.Count;
        int vCount = Document.HatchPatterns.Count;
        if (HatchCollection != null &&
            (n == vCount || n == vCount + 1))
        {
          foreach (var hp in Document.HatchPatterns.Where(c => !c.IsDeleted).OrderBy(c => c.Name))
          {
            if (HatchCollection.All(c => c.HatchPattern?.Id != hp.Id))
            {
              var added = new HatchItem { HatchPattern = hp };
              if (added.HatchPattern != null)
                HatchCollection.Add(added);
            }
          }
          return;
        }

        HatchCollection = new ObservableCollection<HatchItem>();
        AddDefaultHatchesToHatchTable();
        foreach (var hp in Document.HatchPatterns.Where(c => !c.IsDeleted).OrderBy(c => c.Name))
        {
          var hi = new HatchItem { HatchPattern = hp, Name = hp.Name };
          if (hi.HatchPattern == null) continue;
          HatchCollection.Add(hi);
        }
      }
      catch (Exception exc)
      {
        HostUtils.DebugString("Exception caught during HatchObjectPropertiesViewModel LoadHatchCollection");
        HostUtils.ExceptionReport(exc);
      }
    }

    private void AddDefaultHatchesToHatchTable()
    {
      // Without a document, the active document is used.
      if (Document == null) Document = RhinoDoc.ActiveDoc;
      Controls.HatchGrid.LoadDefaultHatchPatterns(Document, false);
    }

    // Persistence helpers

    public void SaveSettings()
    {
      // Persists the gradient, color modes and hex colors, print widths and linetype choice.
      // Colors are stored as hex strings including alpha. Enums are stored as integers.
      Settings.SetBool("gradientHatch_enabled", EnableGradient);
      Settings.SetDouble("gradientHatch_repeat", Repeat);
      Settings.SetBool("gradientHatch_reflected", ReflectedRepeat);
      Settings.SetInteger("gradientHatch_fill", SelectedStyleIndex);
      Settings.SetColor("gradientHatch_start_color", g_Color.FromArgb(StartColor.ToArgb()));
      Settings.SetColor("gradientHatch_end_color", g_Color.FromArgb(EndColor.ToArgb()));
      Settings.SetBool("showboundary", ShowBoundary);
      Settings.SetInteger("pattern_display_source", (int)m_pattern_display_source_mode);
      Settings.SetString("pattern_display_color", m_pattern_display_color.ToHex(true));
      Settings.SetInteger("pattern_print_source", (int)m_pattern_print_source_mode);
      Settings.SetString("pattern_print_color", m_pattern_print_color.ToHex(true));
      Settings.SetInteger("backfill_display_source", (int)m_backfill_display_source_mode);
      Settings.SetString("backfill_display_color", m_backfill_display_color.ToHex(true));
      Settings.SetInteger("backfill_print_source", (int)m_backfill_print_source_mode);
      Settings.SetString("backfill_print_color", m_backfill_print_color.ToHex(true));
      Settings.SetInteger("boundary_display_source", (int)m_boundary_display_source_mode);
      Settings.SetString("boundary_display_color", m_boundary_display_color.ToHex(true));
      Settings.SetInteger("boundary_print_source", (int)m_boundary_print_source_mode);
      Settings.SetString("boundary_print_color", m_boundary_print_color.ToHex(true));
      Settings.SetInteger("pattern_print_weight_source", (int)PatternPlotWeightSource);
      // The pattern millimetres and text are stored only for From Object; the inherited sources
      // store 0 and their fixed label.
      if (PatternPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject)
      {
        Settings.SetDouble("pattern_print_weight_mm", PatternPlotWeightMillimeters);
        Settings.SetString("pattern_print_weight_text", PatternPrintWidthText ?? string.Empty);
      }
      else if (PatternPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromParent)
      {
        Settings.SetDouble("pattern_print_weight_mm", 0.0);
        Settings.SetString("pattern_print_weight_text", Internal.PlotWidth.ByParentString);
      }
      else
      {
        Settings.SetDouble("pattern_print_weight_mm", 0.0);
        Settings.SetString("pattern_print_weight_text", Internal.PlotWidth.ByLayerString);
      }
      Settings.SetDouble("boundary_print_width_mm", BoundaryPlotWeightMillimeters);
      Settings.SetString("boundary_print_width_text", BoundaryPrintWidthText ?? string.Empty);
      // A custom linetype is not persisted; Custom is saved as index 0, the By Layer entry.
      bool isCustom = m_boundary_custom_linetype != null || m_boundary_linetype_index == BoundaryLinetypeItems.Count - 1;
      Settings.SetInteger("boundary_linetype_index", isCustom ? 0 : m_boundary_linetype_index);
      Settings.SetDouble("boundary_linetype_scale", BoundaryLinetypeScale);
    }

    /// <summary>
    /// Restores the saved state; the constructor calls it while SystemSet is true.
    /// </summary>
    private void LoadSettings()
    {
      Repeat = Settings.GetDouble("gradientHatch_repeat", 1.0);
      ReflectedRepeat = Settings.GetBool("gradientHatch_reflected", false);
      // SelectedStyleIndex sets ReflectedRepeat again for indexes 1 to 4, so the value loaded just
      // above only survives for index 0.
      SelectedStyleIndex = Settings.GetInteger("gradientHatch_fill", 0);
      StartColor = Settings.GetColor("gradientHatch_start_color", g_Color.Black).ToEto();
      EndColor = Settings.GetColor("gradientHatch_end_color", g_Color.White).ToEto();
      EnableGradient = SelectedStyleIndex != 0;
      ShowBoundary = Settings.GetBool("showboundary", false);
      // Color modes and colors are written to fields directly; the constructor notifies the
      // pickers afterwards through SyncPickerPropertiesFromViewModel.
      m_pattern_display_source_mode = (DisplayAndPrintColorSourceMode)Settings.GetInteger("pattern_display_source", (int)DisplayAndPrintColorSourceMode.ByLayer);
      Eto.Drawing.Color.TryParse(Settings.GetString("pattern_display_color", Colors.Black.ToHex(true)), out m_pattern_display_color);
      m_pattern_print_source_mode = (DisplayAndPrintColorSourceMode)Settings.GetInteger("pattern_print_source", (int)DisplayAndPrintColorSourceMode.ByLayer);
      Eto.Drawing.Color.TryParse(Settings.GetString("pattern_print_color", Colors.Black.ToHex(true)), out m_pattern_print_color);
      m_backfill_display_source_mode = (DisplayAndPrintColorSourceMode)Settings.GetInteger("backfill_display_source", (int)DisplayAndPrintColorSourceMode.None);
      Eto.Drawing.Color.TryParse(Settings.GetString("backfill_display_color", Colors.Black.ToHex(true)), out m_backfill_display_color);
      m_backfill_print_source_mode = (DisplayAndPrintColorSourceMode)Settings.GetInteger("backfill_print_source", (int)DisplayAndPrintColorSourceMode.None);
      Eto.Drawing.Color.TryParse(Settings.GetString("backfill_print_color", Colors.Black.ToHex(true)), out m_backfill_print_color);
      m_boundary_display_source_mode = (DisplayAndPrintColorSourceMode)Settings.GetInteger("boundary_display_source", (int)DisplayAndPrintColorSourceMode.ByLayer);
      // A saved None is not valid for the boundary and is read as By Layer.
      if (m_boundary_display_source_mode == DisplayAndPrintColorSourceMode.None)
        m_boundary_display_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
      Eto.Drawing.Color.TryParse(Settings.GetString("boundary_display_color", Colors.Black.ToHex(true)), out m_boundary_display_color);
      m_boundary_print_source_mode = (DisplayAndPrintColorSourceMode)Settings.GetInteger("boundary_print_source", (int)DisplayAndPrintColorSourceMode.ByLayer);
      if (m_boundary_print_source_mode == DisplayAndPrintColorSourceMode.None)
        m_boundary_print_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
      Eto.Drawing.Color.TryParse(Settings.GetString("boundary_print_color", Colors.Black.ToHex(true)), out m_boundary_print_color);
      PatternPlotWeightSource = (ObjectPlotWeightSource)Settings.GetInteger("pattern_print_weight_source", (int)ObjectPlotWeightSource.PlotWeightFromLayer);
      if (PatternPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject)
      {
        PatternPlotWeightMillimeters = Settings.GetDouble("pattern_print_weight_mm", 0.0);
        PatternPrintWidthText = Settings.GetString("pattern_print_weight_text",
          Internal.PlotWidth.DefaultString);
      }
      else if (PatternPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromParent)
      {
        m_pattern_plot_weight_millimeters = 0.0;
        RaisePropertyChanged(nameof(PatternPlotWeightMillimeters));
        PatternPrintWidthText = Internal.PlotWidth.ByParentString;
      }
      else
      {
        m_pattern_plot_weight_millimeters = 0.0;
        RaisePropertyChanged(nameof(PatternPlotWeightMillimeters));
        PatternPrintWidthText = Internal.PlotWidth.ByLayerString;
      }
      PatternPrintWidthVaries = false;
      BoundaryPlotWeightMillimeters = Settings.GetDouble("boundary_print_width_mm", m_boundary_print_width_by_object_value);
      BoundaryPrintWidthText = Settings.GetString("boundary_print_width_text", string.Empty);
      BoundaryPrintWidthVaries = false;
      BoundaryLinetypeScale = Settings.GetDouble("boundary_linetype_scale", 1.0);
      int idx = Settings.GetInteger("boundary_linetype_index",
                    0);
      // Clamped to [0, Count - 2], so Custom is never restored. Example: a saved 15 with 10 items
      // becomes 8.
      int maxIdx = BoundaryLinetypeItems.Count - 2;
      idx = Math.Max(0, Math.Min(idx, maxIdx));
      BoundaryLinetypeItem = BoundaryLinetypeItems[idx];
      m_boundary_linetype_index = idx;
      RaisePropertyChanged(nameof(BoundaryLinetypeIndex));
    }

    /// <summary>
    /// Static, so it is shared by every instance; only the first construction in the process sees
    /// true.
    /// </summary>
    private static bool m_startup = true;

    /// <summary>
    /// Resets the gradient values, then saves all settings at once, so later dialogs find stored
    /// values.
    /// </summary>
    private void LoadStartupDefaults()
    {
      Repeat = 1;
      ReflectedRepeat = false;
      SelectedStyleIndex = 0;
      StartColor = g_Color.Black.ToEto();
      EndColor = g_Color.White.ToEto();
      EnableGradient = false;
      m_startup = false;
      SaveSettings();
    }

    /// <summary>
    /// Keeps every stop's position but reverses the color order. Example: (0 red, 0.3 green, 1
    /// blue) becomes (0 blue, 0.3 green, 1 red).
    /// </summary>
    public void ReverseGradient()
    {
      m_display.Editing = true;
      var stops = m_display.ColorGradient.GetColorStops().ToList();
      var reverse_cs = new List<ColorStop>(stops);
      reverse_cs.Reverse();
      var rcs = stops.Select((cs, i) => new ColorStop
      {
        Position = cs.Position,
        Color = reverse_cs[i].Color
      }).ToList();
      m_display.ColorGradient.SetColorStops(rcs);
      ConfigureHatch();
      m_display.Editing = false;
    }

    /// <summary>
    /// Moves the gradient back to its initial placement: start at the hatches' combined
    /// bounding-box center, end at its max corner.
    /// </summary>
    public void ResetGradientBoundary()
    {
      if (m_hatch_args == null) return;
      m_display.Editing = true;
      m_hatch_args.TryGetHatchObjects("rhino_hatches", out var objs);
      var bbox = BoundingBox.Unset;
      foreach (var hatch in objs)
      {
        bbox.Union(hatch.HatchGeometry.GetBoundingBox(true));
        m_display.HatchPlane = hatch.HatchGeometry.Plane;
      }
      m_display.ColorGradient.StartPoint = bbox.Center;
      m_display.ColorGradient.EndPoint = bbox.Max;
      ConfigureHatch();
      m_display.Editing = false;
    }

    #region Gradient grip anchors

    // Live grips driving the gradient start / end.
    private GradientAnchorGrip m_grip_start;
    private GradientAnchorGrip m_grip_end;

    // One grip per intermediate stop (positions strictly in (0,1)).
    private readonly List<GradientStopGrip> m_grip_stops = new List<GradientStopGrip>();

    // Guards UpdateGradientGrips against re-entry.
    private bool m_updating_grips;

    /// <summary>
    /// Clears first so repeated calls never leave duplicate grips. Nothing is created unless a
    /// gradient is enabled.
    /// </summary>
    public void CreateGradientGrips()
    {
      ClearGradientGrips();
      if (!EnableGradient || Document == null || m_display?.ColorGradient == null) return;
      m_grip_start = new GradientAnchorGrip(this, true);
      Document.ViewUserInterface.Add(m_grip_start);
      m_grip_end = new GradientAnchorGrip(this, false);
      Document.ViewUserInterface.Add(m_grip_end);
      RebuildStopGrips();
    }

    /// <summary>
    /// Called from ConfigureHatch, which the grips themselves call while dragging; the flag stops
    /// that from re-entering. Without created grips it does nothing.
    /// </summary>
    public void UpdateGradientGrips()
    {
      if (m_grip_start == null || m_updating_grips) return;
      if (Document == null || m_display?.ColorGradient == null) return;
      m_updating_grips = true;
      try
      {
        m_grip_start.UpdateLocation();
        m_grip_end.UpdateLocation();
        var mid_stops = GetMidStops();
        // While a stop grip is being dragged, no stop grip is moved or rebuilt, so the dragged
        // grip stays intact. A changed number of stops otherwise triggers a full rebuild.
        bool dragging = m_grip_stops.Any(sg => sg.IsDragging);
        if (!dragging && mid_stops.Length != m_grip_stops.Count)
        {
          RebuildStopGrips();
          return;
        }
        if (!dragging)
        {
          // Pairs grips with stops by sorted order; this relies on the grips having been created
          // from the same sorted list.
          for (int i = 0; i < mid_stops.Length; i++)
            m_grip_stops[i].UpdateLocation(mid_stops[i]);
        }
      }
      finally
      {
        m_updating_grips = false;
      }
    }

    public void ClearGradientGrips()
    {
      // Removes every gradient grip from the view; only the stop grip list itself is cleared. The
      // anchor grip fields are reset to null.
      if (Document == null) return;
      if (m_grip_start != null)
      {
        Document.ViewUserInterface.Remove(m_grip_start);
        m_grip_start = null;
      }
      if (m_grip_end != null)
      {
        Document.ViewUserInterface.Remove(m_grip_end);
        m_grip_end = null;
      }
      foreach (var grip in m_grip_stops)
        Document.ViewUserInterface.Remove(grip);
      m_grip_stops.Clear();
    }

    private ColorStop[] GetMidStops()
    {
      // The end stops at 0 and 1 are left out here because the anchor grips represent them.
      if (m_display?.ColorGradient == null)
        return Array.Empty<ColorStop>();
      return m_display.ColorGradient.GetColorStops()
        .Where(s => s.Position > 0.0 && s.Position < 1.0)
        .OrderBy(s => s.Position)
        .ToArray();
    }

    private void RebuildStopGrips()
    {
      foreach (var grip in m_grip_stops)
        Document.ViewUserInterface.Remove(grip);
      m_grip_stops.Clear();
      foreach (var stop in GetMidStops())
      {
        var grip = new GradientStopGrip(this, stop);
        Document.ViewUserInterface.Add(grip);
        m_grip_stops.Add(grip);
      }
    }

    /// <summary>
    /// Without a gradient both ends default to the origin, giving a zero-length line whose IsValid
    /// is false.
    /// </summary>
    private Line GradientLine
    {
      get
      {
        return new Line(
          m_display?.ColorGradient?.StartPoint ?? Point3d.Origin,
          m_display?.ColorGradient?.EndPoint ?? Point3d.Origin);
      }
    }

    /// <summary>
    /// Square grip at the hatch base point. Dragging projects onto the hatch plane, writes the base
    /// point into the bag, moves the rotation grip and wakes the getter. A double-click requests a
    /// typed point instead. While hovered or dragged it draws axis marks and a coordinate dot.
    /// </summary>
    private sealed class HatchBasePointGrip : GripUserInterfaceObject
    {
      private readonly HatchCommandDialogViewModel m_vm;
      private readonly bool m_show_label;
      private bool m_dragging;
      private bool m_mouse_over;

      public HatchBasePointGrip(HatchCommandDialogViewModel vm, bool showLabel = false) : base(Point3d.Origin)
      {
        m_vm = vm;
        m_show_label = showLabel;
        GripColor = Rhino.ApplicationSettings.AppearanceSettings.CrosshairColor;
        GripFillColor = Rhino.ApplicationSettings.AppearanceSettings.CrosshairColor;
        GripRadius = 4f;
        GripShape = GripUserInterfaceObjectShape.Rectangle;
        UpdateLocation();
      }

      public void UpdateLocation()
      {
        // While dragging, the drag owns the grip's location.
        if (m_dragging) return;
        GripLocation = m_vm.CurrentBasePoint;
      }

      protected override void OnDrag(Point3d newLocation, MouseState mouse)
      {
        m_dragging = true;
        var plane = m_vm.HatchPlane;
        // The dragged point is projected onto the hatch plane so the base point stays in it.
        var canvasLocation = plane.IsValid ? plane.ClosestPoint(newLocation) : newLocation;
        GripLocation = canvasLocation;
        m_vm.CurrentBasePoint = canvasLocation;
        m_vm.m_rotation_grip?.UpdateGripLocation();
        // Wakes SetBaseAndRotation's GetOption; its plain Timeout branch reapplies the hatch and
        // refreshes BaseLocation.
        m_vm.Document.TimeoutActiveGet();
        base.OnDrag(canvasLocation, mouse);
      }

      protected override void OnMouseUp(MouseState mouse)
      {
        m_dragging = false;
        UpdateLocation();
        m_vm.Document.Views.Redraw();
        base.OnMouseUp(mouse);
      }

      protected override void OnMouseDoubleClick(MouseState mouse)
      {
        m_vm.m_base_point_getpoint_requested = true;
        m_vm.Document.TimeoutActiveGet();
        base.OnMouseDoubleClick(mouse);
      }

      protected override bool IsMouseOver(MouseState mouse)
      {
        // Redraws only when the hover state changes.
        var over = base.IsMouseOver(mouse);
        if (over != m_mouse_over)
        {
          m_mouse_over = over;
          m_vm.Document.Views.Redraw();
        }
        return over;
      }

      protected override void OnDraw(DrawEventArgs args)
      {
        // Draw nothing while an inline point pick is pending.
        if (m_vm.m_base_point_getpoint_requested)
          return;

        if (m_mouse_over || m_dragging)
        {
          // Converts a pixel distance into world length: project the grip to screen, step
          // GripRadius + 4 px to the right, project back, and measure. With radius 4 the marks
          // start 8 px out and extend three-quarters of that distance further.
          var vp = args.Display.Viewport;
          var screenXform = vp.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
          var worldXform = vp.GetTransform(CoordinateSystem.Screen, CoordinateSystem.World);
          var screenCenter = new Point3d(GripLocation);
          screenCenter.Transform(screenXform);
          var screenRight = new Point3d(screenCenter.X + GripRadius + 4.0, screenCenter.Y, screenCenter.Z);
          screenRight.Transform(worldXform);
          var worldGripRadius = (screenRight - GripLocation).Length;
          var worldExtension = worldGripRadius * 0.75;
          var plane = m_vm.HatchPlane;
          foreach (var axis in new[] { plane.XAxis, plane.YAxis })
          {
            args.Display.DrawLine(
              GripLocation + axis * worldGripRadius,
              GripLocation + axis * (worldGripRadius + worldExtension),
              GripColor, 1);
            args.Display.DrawLine(
              GripLocation - axis * worldGripRadius,
              GripLocation - axis * (worldGripRadius + worldExtension),
              GripColor, 1);
          }
          var screenOffset = new Point3d(GripLocation);
          screenOffset.Transform(screenXform);
          // The coordinate dot sits 20 px above the grip on screen.
          screenOffset.Y -= 20.0;
          var dotScreen = new Point3d(screenOffset);
          dotScreen.Transform(worldXform);

          var dimStyle = m_vm.Document.DimStyles.Current;
          // Coordinates are formatted in page units in page space, model units otherwise.
          var unitSystem = m_vm.Document.ActiveSpace == ActiveSpace.PageSpace
            ? m_vm.Document.PageUnitSystem
            : m_vm.Document.ModelUnitSystem;
          var xStr = Localization.FormatDistanceAndTolerance(GripLocation.X, unitSystem, dimStyle, false);
          var yStr = Localization.FormatDistanceAndTolerance(GripLocation.Y, unitSystem, dimStyle, false);
          var zStr = Localization.FormatDistanceAndTolerance(GripLocation.Z, unitSystem, dimStyle, false);
          args.Display.DrawDot(dotScreen,
            string.Format(Localization.LocalizeString("X: {0}  Y: {1}  Z: {2}", 4895), xStr, yStr, zStr),
            g_Color.FromArgb(50, 50, 50), g_Color.White);
        }
        base.OnDraw(args);
      }
    }

    /// <summary>
    /// Grip constrained to a circle around the base point in the hatch plane. Its angle from the
    /// plane's X axis is the hatch rotation. Dragging sets HatchRotation, and Shift snaps to the
    /// current tick step. It draws a degree dial, a sweep trail while dragging, and a rotation
    /// readout.
    /// </summary>
    private sealed class HatchRotationGrip : GripUserInterfaceObject
    {
      private const double MinRadius = 1.0;
      private readonly HatchCommandDialogViewModel m_vm;

      private Point3d m_anchor;
      private Plane m_plane;
      private Circle m_circle;
      private double m_radius;
      private Vector3d m_u0;
      private Vector3d m_axis_n;
      private bool m_dragging;
      private bool m_mouse_over;
      private double m_drag_start_angle;
      private double m_drag_sweep_angle;
      private double m_drag_prev_angle;

      // Angular step for dial ticks and snapping, updated on every draw.
      private double m_tick_step = 5.0;

      // Pick the finest step (at most 15°) whose ticks stay at least 3.5 px apart in the viewport.
      private double ComputeTickStepForViewport(RhinoViewport vp)
      {
        // Without a viewport, the last step is reused (5 if none).
        if (vp == null) return m_tick_step > 0 ? m_tick_step : 5.0;
        var screenXform = vp.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
        var right = vp.CameraX;
        if (!right.Unitize()) right = Vector3d.XAxis;
        var a = new Point3d(m_anchor);
        a.Transform(screenXform);
        var b = new Point3d(m_anchor + right);
        b.Transform(screenXform);
        var screenDistPerUnit = new Point2d(a.X, a.Y).DistanceTo(new Point2d(b.X, b.Y));
        var hatchBbox = m_vm.HatchBoundingBox;
        var hatchDiameter = hatchBbox.IsValid ? hatchBbox.Diagonal.Length : (m_radius * 2.0);
        // Pixels per degree along a circle as wide as the hatch's bounding-box diagonal. The loop
        // keeps the last (finest) candidate that still spans 3.5 px. Example: 2 px per unit and a
        // 180-unit diagonal give 1 px per degree; 15° and 5° pass, 1° fails, so the step is 5.
        var pxPer15Deg = screenDistPerUnit * hatchDiameter / 360.0;
        double[] candidates = new double[] { 15, 5, 1, 0.5, 0.25, 0.1, 0.05, 0.025, 0.01 };
        double best = 15;
        for (int i = 0; i < candidates.Length; i++)
        {
          if (pxPer15Deg * candidates[i] >= 3.5) best = candidates[i];
        }
        return best;
      }

      public HatchRotationGrip(HatchCommandDialogViewModel vm) : base(Point3d.Origin)
      {
        m_vm = vm;
        GripRadius = 4f;
        GripShape = GripUserInterfaceObjectShape.Rectangle;
        UpdateGripLocation();
      }

      private static g_Color AxisColor(Vector3d axis)
      {
        // The dominant world component of the axis picks the U, V or W widget color; ties favor X,
        // then Y. A hatch in the XY plane has a Z normal and gets the W color.
        var ax = Math.Abs(axis * Vector3d.XAxis);
        var ay = Math.Abs(axis * Vector3d.YAxis);
        var az = Math.Abs(axis * Vector3d.ZAxis);
        if (ax >= ay && ax >= az) return Rhino.ApplicationSettings.AppearanceSettings.GetWidgetColor(ApplicationSettings.WidgetColor.UAxisColor);
        if (ay >= ax && ay >= az) return Rhino.ApplicationSettings.AppearanceSettings.GetWidgetColor(ApplicationSettings.WidgetColor.VAxisColor);
        return Rhino.ApplicationSettings.AppearanceSettings.GetWidgetColor(ApplicationSettings.WidgetColor.WAxisColor);
      }

      /// <summary>
      /// Rebuilds the grip's frame from the current base point and hatch plane. The radius reaches
      /// the farthest bounding-box corner (at least 1). The grip is constrained to that circle and
      /// placed at the current rotation. Example: rotation 90 in world XY puts it at anchor + Y ×
      /// radius.
      /// </summary>
      public void UpdateGripLocation()
      {
        if (m_dragging) return;
        m_anchor = m_vm.CurrentBasePoint;
        var hatchPlane = m_vm.HatchPlane;
        m_axis_n = hatchPlane.IsValid ? hatchPlane.ZAxis : Vector3d.ZAxis;
        m_u0 = hatchPlane.IsValid ? hatchPlane.XAxis : Vector3d.XAxis;
        if (!m_axis_n.Unitize()) m_axis_n = Vector3d.ZAxis;
        if (!m_u0.Unitize()) m_u0 = Vector3d.XAxis;
        var axisColor = AxisColor(m_axis_n);
        GripColor = axisColor;
        GripFillColor = axisColor;
        var v = Vector3d.CrossProduct(m_axis_n, m_u0);
        if (!v.Unitize()) v = Vector3d.YAxis;
        m_plane = new Plane(m_anchor, m_u0, v);
        var bbox = m_vm.HatchBoundingBox;
        if (bbox.IsValid)
        {
          m_radius = MinRadius;
          foreach (var corner in bbox.GetCorners())
            m_radius = Math.Max(m_radius, corner.DistanceTo(m_anchor));
        }
        else
          m_radius = MinRadius;
        m_circle = new Circle(m_plane, m_radius);
        Constrain(m_circle);
        double thetaRad = RhinoMath.ToRadians(m_vm.HatchRotation);
        var dir = m_u0;
        dir.Transform(Transform.Rotation(thetaRad, m_axis_n, Point3d.Origin));
        if (!dir.Unitize()) dir = m_u0;
        GripLocation = m_anchor + dir * m_radius;
      }

      /// <summary>
      /// The first drag event records the starting angle. Each event projects the cursor into the
      /// plane, drops any normal component, and takes atan2 against the frame's axes to get an
      /// angle in [0, 360).
      /// </summary>
      protected override void OnDrag(Point3d newLocation, MouseState mouse)
      {
        if (!m_dragging)
        {
          m_dragging = true;
          m_drag_start_angle = RhinoMath.ToRadians(m_vm.HatchRotation);
          m_drag_prev_angle = m_drag_start_angle;
          m_drag_sweep_angle = 0;
        }
        var radial = m_plane.ClosestPoint(newLocation) - m_anchor;
        radial -= radial * m_axis_n * m_axis_n;
        if (!radial.Unitize()) radial = m_u0;
        double relDeg = RhinoMath.ToDegrees(Math.Atan2(radial * m_plane.YAxis, radial * m_u0));
        relDeg %= 360.0;
        if (relDeg < 0) relDeg += 360.0;
        if ((Keyboard.Modifiers & Keys.Shift) != 0)
        {
          var snap = ComputeTickStepForViewport(mouse.View?.ActiveViewport);
          // Example: step 5 turns 37.4 into 35; 358.9 rounds to 360 and wraps to 0.
          relDeg = Math.Round(relDeg / snap) * snap % 360.0;
          if (relDeg < 0) relDeg += 360.0;
        }
        m_vm.HatchRotation = relDeg;
        double thetaRad = RhinoMath.ToRadians(relDeg);
        // The delta is wrapped into [-π, π], so crossing 359° to 1° counts as +2°, not -358°. A
        // full turn restarts the sweep from the current angle.
        double deltaAngle = thetaRad - m_drag_prev_angle;
        while (deltaAngle > Math.PI) deltaAngle -= 2.0 * Math.PI;
        while (deltaAngle < -Math.PI) deltaAngle += 2.0 * Math.PI;
        m_drag_sweep_angle += deltaAngle;
        m_drag_prev_angle = thetaRad;
        if (Math.Abs(m_drag_sweep_angle) >= 2.0 * Math.PI)
        {
          m_drag_start_angle = thetaRad;
          m_drag_sweep_angle = 0;
        }
        double thetaRadActual = RhinoMath.ToRadians(relDeg);
        var dirActual = m_u0;
        dirActual.Transform(Transform.Rotation(thetaRadActual, m_axis_n, Point3d.Origin));
        if (!dirActual.Unitize()) dirActual = m_u0;
        GripLocation = m_anchor + dirActual * m_radius;
        // Wakes the waiting getter, whose Timeout branch reapplies the hatch.
        m_vm.Document.TimeoutActiveGet();
      }

      protected override void OnMouseUp(MouseState mouse)
      {
        m_dragging = false;
        UpdateGripLocation();
        base.OnMouseUp(mouse);
      }

      protected override void OnMouseDoubleClick(MouseState mouse)
      {
        // The waiting loop then prompts for a typed angle.
        m_vm.m_rotation_getnumber_requested = true;
        m_vm.Document.TimeoutActiveGet();
        base.OnMouseDoubleClick(mouse);
      }

      protected override bool IsMouseOver(MouseState mouse)
      {
        var over = base.IsMouseOver(mouse);
        if (over != m_mouse_over)
        {
          m_mouse_over = over;
          m_vm.Document.Views.Redraw();
        }
        return over;
      }

      protected override void OnDraw(DrawEventArgs args)
      {
        // Draw nothing while an inline point pick is pending.
        if (m_vm.m_base_point_getpoint_requested)
          return;

        if (!GripLocation.IsValid)
          return;
        // Brighter lines while hovered or dragged (alpha 140 instead of 90).
        var axisBase = Rhino.ApplicationSettings.AppearanceSettings.CrosshairColor;
        int lineAlpha = m_mouse_over || m_dragging ? 140 : 90;
        var lineColor = g_Color.FromArgb(lineAlpha, axisBase.R, axisBase.G, axisBase.B);
        args.Display.DrawCircle(m_circle, lineColor, 1);
        var toScreen = args.Display.Viewport.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
        var camRight = args.Display.Viewport.CameraX;
        if (!camRight.Unitize()) camRight = Vector3d.XAxis;
        var screenA = new Point3d(m_anchor);
        screenA.Transform(toScreen);
        var screenB = new Point3d(m_anchor + camRight);
        screenB.Transform(toScreen);
        var screenDistPerUnit = new Point2d(screenA.X, screenA.Y).DistanceTo(new Point2d(screenB.X, screenB.Y));
        var hatchBbox = m_vm.HatchBoundingBox;
        var hatchDiameter = hatchBbox.IsValid ? hatchBbox.Diagonal.Length : (m_radius * 2.0);
        var pxPer15Deg = screenDistPerUnit * hatchDiameter / 360.0;
        double[] angularCandidates = new double[] { 15, 5, 1, 0.5, 0.25, 0.1, 0.05, 0.025, 0.01 };
        // Same step rule as ComputeTickStepForViewport; the result is kept for Shift snapping and
        // for the readout's decimals.
        m_tick_step = 15.0;
        foreach (var step in angularCandidates)
        {
          if (pxPer15Deg * step >= 3.5) m_tick_step = step;
        }
        double[] tickCandidates = new double[] { 15, 5, 1, 0.5, 0.25, 0.1, 0.05, 0.025, 0.01 };
        double[] tickFractions = new double[] { 0.08, 0.048, 0.029, 0.017, 0.010, 0.006, 0.0036, 0.0022, 0.0013 };
        // Each tick's length and thickness come from the coarsest candidate step dividing its
        // angle. Example with a 1° step: 30° divides by 15 and gets fraction 0.08 and thickness 2;
        // 7° first divides by 1 and gets 0.029 and thickness 1.
        for (double d = 0.0; d < 360.0; d += m_tick_step)
        {
          var vr = Math.Round(d, 9);
          double fraction = tickFractions[tickFractions.Length - 1];
          int thickness = 1;
          for (int i = 0; i < tickCandidates.Length; i++)
          {
            if (tickCandidates[i] < m_tick_step - 1e-9) break;
            // Tolerant modulo: floating point remainders can land just below the divisor.
            var rem = vr % tickCandidates[i];
            rem = Math.Min(rem, tickCandidates[i] - rem);
            if (rem < 1e-9) { fraction = tickFractions[i]; thickness = (i <= 1) ? 2 : 1; break; }
          }
          var rad = RhinoMath.ToRadians(d);
          var tickDir = m_u0 * Math.Cos(rad) + m_plane.YAxis * Math.Sin(rad);
          var inner = m_anchor + tickDir * (m_radius - fraction * m_radius);
          var outer = m_anchor + tickDir * m_radius;
          // Ticks point inward from the circle; coarser steps get longer, thicker ticks.
          args.Display.DrawLine(inner, outer, lineColor, thickness);
        }
        // Labels use the finest of 90, 45, 15 or 5 degrees that leaves at least 30 px between
        // labels.
        var labelCandidates = new double[] { 90, 45, 15, 5 };
        double labelStep = 90.0;
        foreach (var step in labelCandidates)
        {
          if (pxPer15Deg * step >= 30.0) labelStep = step;
        }
        var labelColor = g_Color.FromArgb(Math.Min(255, lineAlpha + 60), axisBase.R, axisBase.G, axisBase.B);
        for (double d = 0.0; d < 360.0; d += labelStep)
        {
          var rad = RhinoMath.ToRadians(d);
          var dirRad = m_u0 * Math.Cos(rad) + m_plane.YAxis * Math.Sin(rad);
          var ringPoint = m_anchor + dirRad * m_radius;
          var screenRing = new Point3d(ringPoint);
          screenRing.Transform(toScreen);
          var labelOffset = 5.0 / Math.Max(screenDistPerUnit, 1e-6);
          var labelWorld = m_anchor + dirRad * (m_radius + labelOffset);
          var screenLabel = new Point3d(labelWorld);
          screenLabel.Transform(toScreen);
          var labelDx = screenLabel.X - screenRing.X;
          var labelDy = screenLabel.Y - screenRing.Y;
          var labelMag = Math.Sqrt(labelDx * labelDx + labelDy * labelDy);
          if (labelMag < 1e-6) continue;
          labelDx /= labelMag;
          labelDy /= labelMag;
          // 22 px clearance from the ring along the ray.
          var textPos = new Point2d(screenRing.X + labelDx * 22.0, screenRing.Y + labelDy * 22.0);
          string lbl = string.Format(CultureInfo.InvariantCulture, "{0:0}°", d);
          args.Display.Draw2dText(lbl, labelColor, textPos, true, 14);
        }
        // A short arc from -15° to +15° through the grip marks its position on the ring.
        var axis = GripLocation - m_anchor;
        if (!axis.Unitize()) axis = m_u0;
        double epsPhi = RhinoMath.ToRadians(15.0);
        var axisMinus = axis;
        axisMinus.Rotate(-epsPhi, m_axis_n);
        var axisPlus = axis;
        axisPlus.Rotate(+epsPhi, m_axis_n);
        var arcStart = m_anchor + axisMinus * m_radius;
        var arcEnd = m_anchor + axisPlus * m_radius;
        args.Display.DrawArc(new Arc(arcStart, GripLocation, arcEnd), GripColor, 2);
        if (m_mouse_over || m_dragging)
          GripFillColor = axisBase;
        else
          GripFillColor = GripColor;
        args.Display.DrawPoint(GripLocation, PointStyle.RoundSimple, GripRadius, GripColor);
        if (m_dragging)
        {
          args.Display.DrawLine(m_anchor, GripLocation, GripColor, 1);
          args.Display.DrawPoint(m_anchor, PointStyle.RoundControlPoint, 4, GripColor);
          double thetaNow = RhinoMath.ToRadians(m_vm.HatchRotation);
          // The sweep shows the angle travelled since the drag started; it resets after a full turn.
          double cumulative = m_drag_sweep_angle;
          // Shows the swept angle within one turn; an exact full turn displays as a full circle.
          double displayedAngle = cumulative % (2.0 * Math.PI);
          if (Math.Abs(cumulative) >= 2.0 * Math.PI) displayedAngle = Math.Sign(cumulative) * (Math.PI * 2.0);
          if (Math.Abs(displayedAngle) > RhinoMath.SqrtEpsilon)
          {
            var startUnit = m_u0;
            startUnit.Transform(Transform.Rotation(m_drag_start_angle, m_axis_n, Point3d.Origin));
            if (startUnit.Unitize())
            {
              var startPoint = m_anchor + startUnit * m_radius;
              args.Display.DrawLine(m_anchor, startPoint, GripColor, 1);
              // Five concentric arcs across the swept angle, shrinking inward.
              int arcBands = 5;
              for (int k = 0; k < arcBands; k++)
              {
                var ringFade = 1.0 - (double)k / arcBands;
                var ringRadius = m_radius * ringFade;
                // Each arc passes through the bisector of the sweep, so sweeps beyond 180° curve
                // the correct way.
                var bisectAngle = m_drag_start_angle + displayedAngle * 0.5;
                var bisectUnit = m_u0;
                bisectUnit.Transform(Transform.Rotation(bisectAngle, m_axis_n, Point3d.Origin));
                var startOnRing = m_anchor + startUnit * ringRadius;
                var bisectOnRing = m_anchor + bisectUnit * ringRadius;
                var endUnit = m_u0;
                endUnit.Transform(Transform.Rotation(thetaNow, m_axis_n, Point3d.Origin));
                endUnit.Unitize();
                var endOnRing = m_anchor + endUnit * ringRadius;
                var ringArc = new Arc(startOnRing, bisectOnRing, endOnRing);
                if (ringArc.IsValid)
                {
                  var ringColor = g_Color.FromArgb(60, GripColor.R, GripColor.G, GripColor.B);
                  args.Display.DrawArc(ringArc, ringColor, 1);
                }
              }
            }
          }
          // Four arrowheads evenly spaced around the circle, pointing along the tangent.
          var arrowSize = m_radius * 0.048;
          var arrowOffsetAngle = RhinoMath.ToRadians(20.0);
          int arrowCount = 4;
          for (int k = 0; k < arrowCount; k++)
          {
            var tipAngle = thetaNow + arrowOffsetAngle + k * (2.0 * Math.PI) / arrowCount;
            var tipDir = m_u0;
            tipDir.Transform(Transform.Rotation(tipAngle, m_axis_n, Point3d.Origin));
            tipDir.Unitize();
            var tangentDir = Vector3d.CrossProduct(m_axis_n, tipDir);
            tangentDir.Unitize();
            var tip = m_anchor + tipDir * m_radius + tangentDir * arrowSize;
            var leftWing = m_anchor + tipDir * m_radius - tangentDir * arrowSize * 0.5 + tipDir * arrowSize * 0.5;
            var rightWing = m_anchor + tipDir * m_radius - tangentDir * arrowSize * 0.5 - tipDir * arrowSize * 0.5;
            var arrowColor = g_Color.FromArgb(60, GripColor.R, GripColor.G, GripColor.B);
            args.Display.DrawPolygon(new[] { tip, leftWing, rightWing }, arrowColor, true);
          }
        }
        if (m_mouse_over || m_dragging)
        {
          args.Display.DrawLine(m_anchor, GripLocation, GripColor, 1);
          args.Display.DrawPoint(m_anchor, PointStyle.RoundControlPoint, 4, GripColor);
          var toWorld = args.Display.Viewport.GetTransform(CoordinateSystem.Screen, CoordinateSystem.World);
          var sp = new Point3d(GripLocation);
          sp.Transform(toScreen);
          var wp = new Point3d(sp.X, sp.Y - 24.0, sp.Z);
          var textPoint = new Point3d(wp);
          textPoint.Transform(toWorld);
          // Readout decimals follow the tick step: 1 decimal for steps of 1° or more, up to 4 for
          // steps below 0.01°.
          var decimals = m_tick_step >= 1 ? 1
            : (m_tick_step >= 0.1 ? 2
            : (m_tick_step >= 0.01 ? 3 : 4));
          args.Display.DrawDot(textPoint,
            string.Format(Localization.LocalizeString("Rotation: {0}", 4896),
              Math.Round(m_vm.HatchRotation, decimals).ToString("F" + decimals.ToString(), CultureInfo.InvariantCulture)),
            g_Color.FromArgb(50, 50, 50), g_Color.White);
        }
        base.OnDraw(args);
      }
    }

    /// <summary>
    /// Grip at one end of the gradient line. A plain drag moves that end point. Ctrl (or the
    /// Application key) drag slides this end's color stop along the line. Alt drag drops a copy of
    /// this end's color as a new stop and drags it. In EditColor mode, on Shift-click or on
    /// double-click it opens a color dialog for this end.
    /// </summary>
    private sealed class GradientAnchorGrip : GripUserInterfaceObject
    {
      private readonly HatchCommandDialogViewModel m_vm;
      private readonly bool m_is_start;
      private bool m_dragging;
      private bool m_mouse_over;

      // State for Ctrl+drag (move the end stop) and Alt+drag (copy the end color).
      // Initialized on the first OnDrag of a drag.
      private bool m_ctrl_drag;
      /// <summary>
      /// Ctrl takes precedence; Alt only counts when Ctrl is not held.
      /// </summary>
      private bool m_alt_drag;
      private Line m_ctrl_line;
      private g_Color m_ctrl_stop_color;
      /// <summary>
      /// NaN until the Alt drag has created its copy; afterwards, the copy's last known position.
      /// </summary>
      private double m_alt_copy_pos = double.NaN;

      public GradientAnchorGrip(HatchCommandDialogViewModel vm, bool isStart) : base(Point3d.Origin)
      {
        m_vm = vm;
        m_is_start = isStart;
        GripRadius = 4f;
        UpdateLocation();
      }

      public void UpdateLocation()
      {
        // Shape and colors show whether the end stop sits exactly on its end. A square filled with
        // the stop's color means it does. A triangle means the stop was moved inward.
        if (m_dragging || m_vm.m_display?.ColorGradient == null) return;
        GripLocation = m_is_start
          ? m_vm.m_display.ColorGradient.StartPoint
          : m_vm.m_display.ColorGradient.EndPoint;

        var stops = m_vm.m_display.ColorGradient.GetColorStops();
        var atZero = m_is_start
          ? (stops.Length > 0 && stops.First().Position <= 0.0)
          : (stops.Length > 0 && stops.Last().Position >= 1.0);

        if (atZero)
        {
          var extreme = m_is_start ? stops.First() : stops.Last();
          GripColor = Rhino.ApplicationSettings.AppearanceSettings.TrackingColor;
          GripFillColor = g_Color.FromArgb(255, extreme.Color.R, extreme.Color.G, extreme.Color.B);
          GripShape = GripUserInterfaceObjectShape.Rectangle;
        }
        else
        {
          GripColor = Rhino.ApplicationSettings.AppearanceSettings.LockedObjectColor;
          GripFillColor = Rhino.ApplicationSettings.AppearanceSettings.TrackingColor;
          GripShape = GripUserInterfaceObjectShape.Triangle;
        }
      }

      protected override void OnMouseDown(MouseState mouse)
      {
        // In EditColor mode the click is used up: it opens a color dialog, clears the mode, and
        // wakes the EditColorStops loop.
        if (m_vm.m_edit_color_mode)
        {
          // Eto color components are already in 0–1, so they convert straight to Color4f.
          var col = m_is_start
            ? new Color4f((float)m_vm.StartColor.R, (float)m_vm.StartColor.G, (float)m_vm.StartColor.B, (float)m_vm.StartColor.A)
            : new Color4f((float)m_vm.EndColor.R, (float)m_vm.EndColor.G, (float)m_vm.EndColor.B, (float)m_vm.EndColor.A);
          if (Dialogs.ShowColorDialog(ref col, true))
          {
            if (m_is_start) m_vm.StartColor = Color.FromArgb(col.AsSystemColor().ToArgb());
            else m_vm.EndColor = Color.FromArgb(col.AsSystemColor().ToArgb());
            m_vm.ConfigureHatch();
          }
          m_vm.m_edit_color_mode = false;
          m_vm.Document.TimeoutActiveGet();
          return;
        }
        base.OnMouseDown(mouse);
      }

      protected override void OnDrag(Point3d newLocation, MouseState mouse)
      {
        if (!m_dragging)
        {
          m_dragging = true;
          // Lock down ctrl/alt state for this drag cycle.
          m_ctrl_drag = (Keyboard.Modifiers & (Keys.Control | Keys.Application)) != 0;
          m_alt_drag = !m_ctrl_drag && ((Keyboard.Modifiers & Keys.Alt) != 0);
          if (m_ctrl_drag || m_alt_drag)
          {
            m_ctrl_line = m_vm.GradientLine;
            // Ctrl and Alt drags are constrained to the current gradient line, captured at drag
            // start.
            Constrain(new LineCurve(m_ctrl_line));
          }
          if (m_ctrl_drag)
          {
            var stops = m_vm.m_display.ColorGradient.GetColorStops();
            // The end stop's color is remembered so the stop can be found again after the list is
            // reordered.
            m_ctrl_stop_color = (m_is_start && stops.Length > 0)
              ? stops.First().Color
              : (stops.Length > 0 ? stops.Last().Color : g_Color.Black);
          }
        }

        if (m_ctrl_drag)
        {
          // Move this end's color stop along the gradient without moving the anchor.
          if (!m_ctrl_line.IsValid) { base.OnDrag(newLocation, mouse); return; }

          // Cursor position as a parameter along the gradient line, before snapping and clamping.
          double t = m_ctrl_line.ClosestParameter(newLocation);

          // Near the anchor's own end, lock exactly to position 0 or 1.
          var snapView = mouse.View;
          // Within 20 px of its own anchor the stop snaps exactly to 0 or 1. Otherwise it is
          // clamped to [0.001, 0.999].
          bool snapToAnchor = false;
          if (snapView != null)
          {
            var xform = snapView.ActiveViewport.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
            var anchorPoint = m_is_start ? m_ctrl_line.From : m_ctrl_line.To;
            var screenPoint = new Rhino.Geometry.Point2d(xform * newLocation);
            var screenAnchor = new Rhino.Geometry.Point2d(xform * anchorPoint);
            if (screenPoint.DistanceTo(screenAnchor) <= 20)
              snapToAnchor = true;
          }

          if (snapToAnchor)
          {
            t = m_is_start ? 0.0 : 1.0;
          }
          else
          {
            t = Math.Max(0.001, Math.Min(0.999, t));
          }

          var stops = m_vm.m_display.ColorGradient.GetColorStops().ToList();
          // Leaves idx on the last stop with the remembered color; with no match it falls back to
          // the first or last stop for this end.
          int idx = -1;
          for (int i = 0; i < stops.Count; i++)
          {
            if (stops[i].Color == m_ctrl_stop_color)
            {
              idx = i;
              if (Math.Abs(stops[i].Position - t) < Math.Abs(stops[idx].Position - t))
                idx = i;
            }
          }
          if (idx < 0) idx = m_is_start ? 0 : stops.Count - 1;
          stops[idx] = new ColorStop(stops[idx].Color, t);
          m_vm.m_display.SetColorStops(stops.OrderBy(s => s.Position).ToArray());
          GripLocation = m_ctrl_line.PointAt(t);
          // The triangle marks a stop locked on its anchor; the square marks a stop moved inward.
          GripShape = snapToAnchor ? GripUserInterfaceObjectShape.Triangle : GripUserInterfaceObjectShape.Rectangle;
          m_vm.ConfigureHatch();
          m_vm.Document.TimeoutActiveGet();
          base.OnDrag(GripLocation, mouse);
        }
        else if (m_alt_drag)
        {
          // Alt: the first drag event adds a stop with the anchor's color,
          // which then follows the cursor.
          if (!m_ctrl_line.IsValid) { base.OnDrag(newLocation, mouse); return; }

          double t = m_ctrl_line.ClosestParameter(newLocation);
          t = Math.Max(0.001, Math.Min(0.999, t));

          var stops = m_vm.m_display.ColorGradient.GetColorStops().ToList();
          // The first Alt event adds the copy; later events find it by its last position, within
          // 1e-6, and move it.
          if (double.IsNaN(m_alt_copy_pos))
          {
            var refStop = m_is_start ? stops.First() : stops.Last();
            stops.Add(new ColorStop(refStop.Color, t));
            m_alt_copy_pos = t;
          }
          else
          {
            for (int i = 0; i < stops.Count; i++)
            {
              if (Math.Abs(stops[i].Position - m_alt_copy_pos) < 1e-6)
              {
                stops[i] = new ColorStop(stops[i].Color, t);
                m_alt_copy_pos = t;
                break;
              }
            }
          }

          m_vm.m_display.SetColorStops(stops.OrderBy(s => s.Position).ToArray());
          GripLocation = m_ctrl_line.PointAt(t);
          GripShape = GripUserInterfaceObjectShape.Rectangle;
          m_vm.ConfigureHatch();
          m_vm.Document.TimeoutActiveGet();
          base.OnDrag(GripLocation, mouse);
        }
        else
        {
          // Plain drag: the end point follows the cursor.
          GripLocation = newLocation;
          if (m_is_start)
            m_vm.m_display.ColorGradient.StartPoint = newLocation;
          else
            m_vm.m_display.ColorGradient.EndPoint = newLocation;

          // Re-constrain the stop grips to the moved gradient line.
          foreach (var sg in m_vm.m_grip_stops)
            sg.RefreshConstraint();

          m_vm.ConfigureHatch();
          m_vm.Document.TimeoutActiveGet();
          base.OnDrag(newLocation, mouse);
        }
      }

      protected override void OnMouseUp(MouseState mouse)
      {
        // Ends the drag: clears the modifier state and the line constraint. After a Ctrl or Alt
        // drag the hatch is reapplied once, then the grip's look is refreshed from the stops.
        bool wasCtrl = m_ctrl_drag;
        bool wasAlt = m_alt_drag;
        m_ctrl_drag = false;
        m_alt_drag = false;
        m_alt_copy_pos = double.NaN;
        m_dragging = false;
        Constrain((Curve)null);
        GripShape = GripUserInterfaceObjectShape.Rectangle;
        if (wasCtrl || wasAlt)
          m_vm.ConfigureHatch();
        UpdateLocation();
        m_vm.Document.Views.Redraw();
        base.OnMouseUp(mouse);
      }

      protected override void OnMouseClick(MouseState mouse)
      {
        // Shift-click recolors this end through StartColor or EndColor; other clicks keep the
        // default behavior.
        if ((Keyboard.Modifiers & Keys.Shift) != 0)
        {
          var col = m_is_start
            ? new Color4f((float)m_vm.StartColor.R, (float)m_vm.StartColor.G, (float)m_vm.StartColor.B, (float)m_vm.StartColor.A)
            : new Color4f((float)m_vm.EndColor.R, (float)m_vm.EndColor.G, (float)m_vm.EndColor.B, (float)m_vm.EndColor.A);
          if (Dialogs.ShowColorDialog(ref col, true))
          {
            if (m_is_start) m_vm.StartColor = Color.FromArgb(col.AsSystemColor().ToArgb());
            else m_vm.EndColor = Color.FromArgb(col.AsSystemColor().ToArgb());
            m_vm.Document.TimeoutActiveGet();
          }
        }
        else
        {
          base.OnMouseClick(mouse);
        }
      }

      protected override void OnMouseDoubleClick(MouseState mouse)
      {
        var col = m_is_start
          ? new Color4f((float)m_vm.StartColor.R, (float)m_vm.StartColor.G, (float)m_vm.StartColor.B, (float)m_vm.StartColor.A)
          : new Color4f((float)m_vm.EndColor.R, (float)m_vm.EndColor.G, (float)m_vm.EndColor.B, (float)m_vm.EndColor.A);
        if (Dialogs.ShowColorDialog(ref col, true))
        {
          if (m_is_start) m_vm.StartColor = Color.FromArgb(col.AsSystemColor().ToArgb());
          else m_vm.EndColor = Color.FromArgb(col.AsSystemColor().ToArgb());
          m_vm.Document.TimeoutActiveGet();
        }
      }

      protected override bool IsMouseOver(MouseState mouse)
      {
        var over = base.IsMouseOver(mouse);
        if (over != m_mouse_over)
        {
          m_mouse_over = over;
          m_vm.Document.Views.Redraw();
        }
        return over;
      }

      protected override void OnDraw(DrawEventArgs args)
      {
        // Anchor grips are drawn only while hovered or dragged.
        if (m_mouse_over || m_dragging)
          base.OnDraw(args);
      }
    }
    #endregion

    #region Intermediate stop grips

    /// <summary>
    /// Grip for one intermediate stop, constrained to the gradient line. Stops are plain values
    /// that get replaced, so the grip finds its stop in the list by position (within 1e-6) and
    /// refreshes m_stop after each change.
    /// </summary>
    private sealed class GradientStopGrip : GripUserInterfaceObject
    {
      private readonly HatchCommandDialogViewModel m_vm;
      private ColorStop m_stop;
      private bool m_dragging;
      private bool m_alt_drag;
      private Line m_line;
      private bool m_mouse_over;

      // Lets UpdateGradientGrips skip grips that are being dragged.
      public bool IsDragging => m_dragging;

      public GradientStopGrip(HatchCommandDialogViewModel vm, ColorStop stop) : base(Point3d.Origin)
      {
        m_vm = vm;
        m_stop = stop;
        GripColor = Rhino.ApplicationSettings.AppearanceSettings.TrackingColor;
        GripFillColor = g_Color.FromArgb(255, stop.Color.R, stop.Color.G, stop.Color.B);
        GripRadius = 4f;
        GripShape = GripUserInterfaceObjectShape.Rectangle;
        RefreshConstraint();
        // An invalid gradient line puts the grip at the origin.
        GripLocation = m_line.IsValid ? m_line.PointAt(stop.Position) : Point3d.Origin;
      }

      // Re-establish the line constraint from the current anchor positions.
      public void RefreshConstraint()
      {
        m_line = m_vm.GradientLine;
        if (m_line.IsValid) Constrain(m_line);
      }

      public void UpdateLocation(ColorStop stop)
      {
        if (m_dragging) return;
        m_stop = stop;
        var newFill = g_Color.FromArgb(255, stop.Color.R, stop.Color.G, stop.Color.B);
        // The fill is assigned only when it actually changes.
        if (GripFillColor != newFill) GripFillColor = newFill;
        RefreshConstraint();
        GripLocation = m_line.IsValid ? m_line.PointAt(stop.Position) : Point3d.Origin;
      }

      protected override void OnMouseDown(MouseState mouse)
      {
        // Remove mode: the first and last stops are kept, and every interior stop at this grip's
        // position is deleted.
        if (m_vm.m_remove_mode)
        {
          var stops = m_vm.m_display.ColorGradient.GetColorStops().ToList();
          var firstStop = stops.FirstOrDefault();
          var lastStop = stops.LastOrDefault();
          stops.Remove(firstStop);
          stops.Remove(lastStop);
          stops.RemoveAll(s => Math.Abs(s.Position - m_stop.Position) < 1e-6);
          stops.Insert(0, firstStop);
          stops.Add(lastStop);
          m_vm.m_display.SetColorStops(stops.ToArray());
          m_vm.m_remove_mode = false;
          m_vm.ConfigureHatch();
          m_vm.Document.TimeoutActiveGet();
          return;
        }
        // EditColor mode: the stop at this position gets the picked color. The mode is cleared and
        // the loop woken even when the dialog is cancelled.
        if (m_vm.m_edit_color_mode)
        {
          var col = new Color4f(m_stop.Color);
          if (Dialogs.ShowColorDialog(ref col, true))
          {
            var newColor = col.AsSystemColor();
            var stops = m_vm.m_display.ColorGradient.GetColorStops().ToList();
            for (int i = 0; i < stops.Count; i++)
            {
              if (Math.Abs(stops[i].Position - m_stop.Position) < 1e-6)
              {
                stops[i] = new ColorStop(newColor, stops[i].Position);
                m_stop = stops[i];
                break;
              }
            }
            m_vm.m_display.SetColorStops(stops.ToArray());
            GripFillColor = g_Color.FromArgb(255, newColor.R, newColor.G, newColor.B);
            m_vm.ConfigureHatch();
          }
          m_vm.m_edit_color_mode = false;
          m_vm.Document.TimeoutActiveGet();
          return;
        }
        base.OnMouseDown(mouse);
      }

      protected override void OnDrag(Point3d newLocation, MouseState mouse)
      {
        if (!m_dragging)
        {
          m_dragging = true;
          RefreshConstraint();
          if ((Keyboard.Modifiers & Keys.Alt) != 0 && !m_alt_drag)
          {
            // Alt+drag: leave the original stop in place and drag a copy
            // created just after it.
            m_alt_drag = true;
            // The copy starts just after the original: 0.4 becomes 0.401, and 0.9995 is capped to
            // 0.999.
            var newPos = Math.Min(0.999, m_stop.Position + 0.001);
            var newStop = new ColorStop(m_stop.Color, newPos);
            var withCopy = m_vm.m_display.ColorGradient.GetColorStops().ToList();
            withCopy.Add(newStop);
            m_vm.m_display.SetColorStops(
              withCopy.OrderBy(s => s.Position).ToArray());
            m_stop = newStop;
          }
        }

        // Keep the stop within (0.001, 0.999); it may snap exactly onto an end
        // only when no other stop sits there.
        double t = m_line.IsValid ? m_line.ClosestParameter(newLocation) : m_stop.Position;
        // Snapping to an end is allowed only when no other stop already sits exactly there.
        var currentStops = m_vm.m_display.ColorGradient.GetColorStops();
        bool anchorAtZero = !currentStops.Any(s => Math.Abs(s.Position) < 1e-6
          && Math.Abs(s.Position - m_stop.Position) > 1e-6);
        bool anchorAtOne = !currentStops.Any(s => Math.Abs(s.Position - 1.0) < 1e-6
          && Math.Abs(s.Position - m_stop.Position) > 1e-6);

        // Screen-space snap when dragging near an end of the gradient line
        var snapView = mouse.View;
        // Within 20 px of a free end the stop snaps to 0 or 1; otherwise it is clamped to [0.001,
        // 0.999].
        bool snapToZero = false, snapToOne = false;
        if (snapView != null && m_line.IsValid)
        {
          var xform = snapView.ActiveViewport.GetTransform(CoordinateSystem.World, CoordinateSystem.Screen);
          var screenPoint = new Rhino.Geometry.Point2d(xform * newLocation);
          if (anchorAtZero && screenPoint.DistanceTo(new Rhino.Geometry.Point2d(xform * m_line.From)) <= 20)
            snapToZero = true;
          if (anchorAtOne && screenPoint.DistanceTo(new Rhino.Geometry.Point2d(xform * m_line.To)) <= 20)
            snapToOne = true;
        }

        if (snapToZero) t = 0.0;
        else if (snapToOne) t = 1.0;
        else t = Math.Max(0.001, Math.Min(0.999, t));

        var stops = m_vm.m_display.ColorGradient.GetColorStops().ToList();
        if (snapToZero)
          stops.RemoveAll(s => Math.Abs(s.Position) < 1e-6 && Math.Abs(s.Position - m_stop.Position) > 1e-6);
        else if (snapToOne)
          stops.RemoveAll(s => Math.Abs(s.Position - 1.0) < 1e-6 && Math.Abs(s.Position - m_stop.Position) > 1e-6);

        // Moves the stop found at the grip's last position and records its new value.
        for (int i = 0; i < stops.Count; i++)
        {
          if (Math.Abs(stops[i].Position - m_stop.Position) < 1e-6)
          {
            stops[i] = new ColorStop(stops[i].Color, t);
            m_stop = stops[i];
            break;
          }
        }
        m_vm.m_display.SetColorStops(stops.OrderBy(s => s.Position).ToArray());

        // On snap: end the drag so the stop stays at 0.0/1.0 instead of following the cursor
        if (snapToZero || snapToOne)
        {
          // Snapping ends the drag, so the stop stays on the end; the grip is repositioned by the
          // next rebuild.
          m_dragging = false;
          m_vm.ConfigureHatch();
          m_vm.Document.TimeoutActiveGet();
          return;
        }
        GripLocation = m_line.IsValid ? m_line.PointAt(t) : newLocation;
        GripShape = GripUserInterfaceObjectShape.Rectangle;
        m_vm.ConfigureHatch();
        m_vm.Document.TimeoutActiveGet();
        base.OnDrag(GripLocation, mouse);
      }

      protected override void OnMouseUp(MouseState mouse)
      {
        // After an Alt copy the hatch is reapplied once more on release.
        bool wasAlt = m_alt_drag;
        m_dragging = false;
        m_alt_drag = false;
        GripShape = GripUserInterfaceObjectShape.Rectangle;
        if (wasAlt)
          m_vm.ConfigureHatch();
        m_vm.Document.Views.Redraw();
        base.OnMouseUp(mouse);
      }

      protected override void OnMouseClick(MouseState mouse)
      {
        // Shift-click recolors this stop in place; other clicks keep the default behavior.
        if ((Keyboard.Modifiers & Keys.Shift) != 0)
        {
          var col = new Color4f(m_stop.Color);
          if (Dialogs.ShowColorDialog(ref col, true))
          {
            var newColor = col.AsSystemColor();
            var stops = m_vm.m_display.ColorGradient.GetColorStops().ToList();
            for (int i = 0; i < stops.Count; i++)
            {
              if (Math.Abs(stops[i].Position - m_stop.Position) < 1e-6)
              {
                stops[i] = new ColorStop(newColor, stops[i].Position);
                m_stop = stops[i];
                break;
              }
            }
            m_vm.m_display.SetColorStops(stops.ToArray());
            GripFillColor = g_Color.FromArgb(255, newColor.R, newColor.G, newColor.B);
            m_vm.ConfigureHatch();
            m_vm.Document.TimeoutActiveGet();
          }
        }
        else
        {
          base.OnMouseClick(mouse);
        }
      }

      protected override void OnMouseDoubleClick(MouseState mouse)
      {
        // Double-click recolors this stop in place and wakes the waiting getter.
        var col = new Color4f(m_stop.Color);
        if (Dialogs.ShowColorDialog(ref col, true))
        {
          var newColor = col.AsSystemColor();
          var stops = m_vm.m_display.ColorGradient.GetColorStops().ToList();
          for (int i = 0; i < stops.Count; i++)
          {
            if (Math.Abs(stops[i].Position - m_stop.Position) < 1e-6)
            {
              stops[i] = new ColorStop(newColor, stops[i].Position);
              m_stop = stops[i];
              break;
            }
          }
          m_vm.m_display.SetColorStops(stops.ToArray());
          GripFillColor = g_Color.FromArgb(255, newColor.R, newColor.G, newColor.B);
          m_vm.ConfigureHatch();
          m_vm.Document.TimeoutActiveGet();
        }
      }

      protected override bool IsMouseOver(MouseState mouse)
      {
        var over = base.IsMouseOver(mouse);
        if (over != m_mouse_over)
        {
          m_mouse_over = over;
          m_vm.Document.Views.Redraw();
        }
        return over;
      }

      protected override void OnDraw(DrawEventArgs args)
      {
        // Intermediate stop grips are drawn only while hovered or dragged.
        if (m_mouse_over || m_dragging)
          base.OnDraw(args);
      }
    }

    #endregion
  }
}
