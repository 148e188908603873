using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Collections;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI.DialogPanels;
using Rhino.UI.Internal;
using Rhino.UI.ObjectProperties;
using PlotWidth = Rhino.UI.Internal.PlotWidth;

namespace Rhino.UI.ViewModels
{
  internal partial class HatchObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// This list is used for setting the display of the Style options against the Fill.
    /// </summary>
    public List<string> StyleStrings { get; set; } = new List<string> { Localization.LocalizeString("Radial", 602), Localization.LocalizeString("Linear", 603) };
    private HatchGridPopupDialog m_picker_dialog;
    readonly GradientHatchPreviewConduit m_preview_conduit = new GradientHatchPreviewConduit();

    public RhinoDoc Document { get; set; } = RhinoDoc.ActiveDoc;

    public event EventHandler GradientChanged = (e, a) => { };

    private HatchObject[] m_selected_objects;
    private ObservableCollection<HatchItem> m_hatches = new ObservableCollection<HatchItem>();
    private IEnumerable<HatchObject> m_list_hatches = new List<HatchObject>();
    private bool m_broken_history_report_pending;

    Color m_start_color = Colors.White;
    Color m_end_color = Colors.Black;
    Display.Color4f m_edit_color = Display.Color4f.Empty;

    private double m_hatch_rotation;
    private double m_hatch_scale;
    private double m_repeat;

    private int m_selected_gradient_style_index;
    private int m_selected_row;
    private readonly List<ColorStop> m_selected_stops = new List<ColorStop>();
    private bool m_getting_point;
    private bool m_repeat_varies;
    private bool m_show_gradient_controls;
    private bool m_gradient_control_set;
    private bool? m_wrapped_repeat = false;
    private bool m_stops_enabled;
    private bool m_shift_key;
    private bool m_edit_stop;
    public bool SystemSet;

    private ColorStop[] _command_stops_cache = null;
    private bool _command_is_running = false;
    private bool _syncing_from_command = false;

    private bool? m_enable_gradient_hatch = false;
    private bool m_enable_buttons = true;

    bool m_show_gradient_stops = false;
    bool m_adding = false;

    /// <summary>
    /// Creates the view model for the given object properties page host.
    /// </summary>
    /// <param name="host"></param>
    public HatchObjectPropertiesViewModel(ObjectPropertiesPageHost host)
    {
      m_preview_conduit.HatchesChanged += PreviewConduitHatchesChanged;
      Host = host;
      EnableCommandRelays();
      Host.Hidden += Host_Hidden;
      // Each handler is removed before it is added, so building the panel again never subscribes
      // it twice. These are static events, and they are released again in OnCloseDocument.
      RhinoDoc.LayerTableEvent -= OnLayerTableEvent;
      RhinoDoc.LayerTableEvent += OnLayerTableEvent;
      RhinoDoc.LinetypeTableEvent -= OnLinetypeTableEvent;
      RhinoDoc.LinetypeTableEvent += OnLinetypeTableEvent;
      RhinoDoc.CloseDocument -= OnCloseDocument;
      RhinoDoc.CloseDocument += OnCloseDocument;
      GradientFillItems = GetGradientFillStyles(false);
      ApplyGradientVariesFilter();
      GradientStyles = GetGradientStyleItems();
      PatternPrintWidthVaries = false;
      PatternPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromLayer;
      PatternPlotWeightMillimeters = 0.0;
      PatternPrintWidthText = PlotWidth.ByLayerString;
      BoundaryLinetypeScale = 1.0;
    }

    void EnableCommandRelays()
    {
      MatchCommand = new RelayCommand<object>(obj => { Match(); });
      SetBaseCommand = new RelayCommand<object>(obj => { SetBase(); });
      SetStartColorCommand = new RelayCommand<object>(obj => { SetStartLocationPoint(); });
      SetEndColorCommand = new RelayCommand<object>(obj => { SetEndLocationPoint(); });
      SetAddStopCommand = new RelayCommand<object>(obj =>
      {
        // Editing is set only for the time the stop is being added, so the preview can tell edits
        // apart from normal redraws. If AddStop throws, it stays true.
        m_preview_conduit.Editing = true;
        AddStop();
        m_preview_conduit.Editing = false;
      });
      SetEditStopCommand = new RelayCommand<object>(obj => { RhinoApp.RunScript("EditHatchGradient", false); });
      SetRemoveStopCommand = new RelayCommand<object>(obj =>
      {
        m_preview_conduit.Editing = true;
        RemoveStop();
        m_preview_conduit.Editing = false;
      });

    }

    /// <summary>
    /// Shows the hatch pattern picker and selects the picked hatch item.
    /// When the picker is cancelled the previously selected pattern is restored.
    /// </summary>
    public void HatchPatternPicker()
    {
      // The pattern is captured before the dialog opens, because picks made while it is open
      // change SelectedHatchItem straight away.
      var previous_hp = SelectedHatchItem.HatchPattern;
      // Only one picker may be open at a time; a second request just brings the open one to the
      // front.
      if (m_picker_dialog != null)
      {
        m_picker_dialog.Focus();
        return;
      }

      m_picker_dialog = new HatchGridPopupDialog(SelectedHatchItem, Document, false, false);
      m_picker_dialog.OnHatchesImported += (sender, args) => { LoadHatchCollection(); };
      m_picker_dialog.OnHatchItemSelected += (sender, hatch_item) =>
      {
        if (hatch_item == null) return;

        // LastOrDefault is used here but FirstOrDefault on cancel, so when names are duplicated
        // the two paths can pick different items.
        var selected_hatch = HatchCollection.LastOrDefault(c => c.Name == hatch_item.Name);
        if (selected_hatch == null) return;

        // The image is resized asynchronously so this selection handler returns quickly.
        Application.Instance.InvokeAsync(() => { selected_hatch.ResizeImage(); });
        SelectedHatchItem = selected_hatch;
        var selected_index = HatchCollection.IndexOf(SelectedHatchItem);
        if (HatchCollection.ElementAtOrDefault(selected_index) != null)
          SelectedRow = selected_index;
      };

      var result = m_picker_dialog.ShowSemiModal(Document, RhinoEtoApp.MainWindow);
      // The field is cleared once the semi-modal call returns, which allows the picker to be
      // opened again.
      m_picker_dialog = null;
      // Any result other than Success counts as a cancel and restores the previous pattern.
      if (result == Result.Success) return;
      if (previous_hp == null) return;

      var previous_item = HatchCollection.FirstOrDefault(c => c.Name == previous_hp.Name);
      if (previous_item == null) return;

      previous_item.ResizeImage();
      SelectedHatchItem = previous_item;
      var previous_index = HatchCollection.IndexOf(SelectedHatchItem);
      if (HatchCollection.ElementAtOrDefault(previous_index) != null)
        SelectedRow = previous_index;
    }

    private List<ImageListItem> m_gradient_styles;

    bool? m_show_boundary;
    bool m_pattern_display_varies;
    bool m_pattern_print_varies;
    bool m_backfill_display_varies;
    bool m_backfill_print_varies;
    bool m_boundary_display_varies;
    bool m_boundary_print_varies;
    bool m_enable_panel = true;
    bool m_setup;
    bool m_pattern_print_width_varies;
    ObjectPlotWeightSource m_pattern_plot_weight_source;
    double m_pattern_plot_weight_millimeters;
    const double m_boundary_print_width_by_object_value = -10.0;
    const double m_boundary_print_width_no_print_value = -1.0;
    const double m_boundary_print_width_default_value = 0.0;
    bool m_boundary_print_width_varies;
    double m_boundary_plot_weight_millimeters;
    string m_boundary_print_width_text;
    bool m_boundary_print_width_show_set_by_custom_linetype;
    string m_boundary_print_width_set_by_custom_linetype_text;
    string m_boundary_print_width_set_by_linetype_text;
    string m_boundary_print_width_inherited_text;
    int m_pre_custom_linetype_index;
    private string m_pattern_print_width_text = PlotWidth.ByLayerString;

    bool m_boundary_linetype_varies;
    // When true, the boundary linetype items must be brought back in sync
    // with the current document state.
    bool m_boundary_linetype_items_stale;
    bool m_boundary_linetype_scale_varies;
    FilterCollection<ObjectPropertySourceItem> m_boundary_linetype_items;
    ObjectPropertySourceItem m_boundary_linetype_item;
    private ObservableCollection<ObjectPropertySourceItem> m_hatch_patterns = new DataStoreCollection<ObjectPropertySourceItem>();
    int m_boundary_linetype_index;
    double m_boundary_linetype_scale = 1.0;
    Rhino.DocObjects.Linetype m_boundary_custom_linetype;
    Rhino.UI.Controls.DisplayAndPrintColorSourceMode m_pattern_display_source_mode = Rhino.UI.Controls.DisplayAndPrintColorSourceMode.ByLayer;
    Color m_pattern_display_color = Colors.Black;
    Rhino.UI.Controls.DisplayAndPrintColorSourceMode m_pattern_print_source_mode = Rhino.UI.Controls.DisplayAndPrintColorSourceMode.ByLayer;
    Color m_pattern_print_color = Colors.Black;

    Rhino.UI.Controls.DisplayAndPrintColorSourceMode m_backfill_display_source_mode = Rhino.UI.Controls.DisplayAndPrintColorSourceMode.None;
    Color m_backfill_display_color = Colors.Black;
    Rhino.UI.Controls.DisplayAndPrintColorSourceMode m_backfill_print_source_mode = Rhino.UI.Controls.DisplayAndPrintColorSourceMode.None;
    Color m_backfill_print_color = Colors.Black;

    Rhino.UI.Controls.DisplayAndPrintColorSourceMode m_boundary_display_source_mode = Rhino.UI.Controls.DisplayAndPrintColorSourceMode.ByLayer;
    Color m_boundary_display_color = Colors.Black;
    Rhino.UI.Controls.DisplayAndPrintColorSourceMode m_boundary_print_source_mode = Rhino.UI.Controls.DisplayAndPrintColorSourceMode.ByLayer;
    Color m_boundary_print_color = Colors.Black;

    int m_gradient_fill_selected_index;
    Rhino.UI.ObjectProperties.ObjectPropertySourceItem m_gradient_fill_item;
    HatchItem m_selected_hatch_item;
    bool m_gradient_style_varies;

    readonly string m_varies = Localization.LocalizeString("(varies)", 2205);
    readonly string m_solid = Localization.LocalizeString("Solid", 2414);
    readonly string m_linear_reflected = Localization.LocalizeString("Linear reflected", 5643);
    readonly string m_linear_wrapped = Localization.LocalizeString("Linear wrapped", 5644);
    readonly string m_radial_reflected = Localization.LocalizeString("Radial reflected", 5645);
    readonly string m_radial_wrapped = Localization.LocalizeString("Radial wrapped", 5646);

    /// <summary>
    /// Gets/Sets the gradient fill items shown in the Fill menu.
    /// </summary>
    public FilterCollection<ObjectPropertySourceItem> GradientFillItems { get; set; }

    public Rhino.UI.ObjectProperties.ObjectPropertySourceItem GradientFillItem
    {
      get { return m_gradient_fill_item; }
      set
      {
        // Setting the same item again returns here, so the controls and style index are only
        // recalculated on a real change.
        if (!SetProperty(value, ref m_gradient_fill_item)) return;
        if (value == null) return;

        // "(varies)" hides the gradient controls, because no single style can be edited across
        // hatches whose styles differ.
        if (value.Text == m_varies)
          ShowGradientControls = false;
        else
          ShowGradientControls = value.GradientType == GradientType.Linear || value.GradientType == GradientType.Radial;

        if (ShowGradientControls)
        {
          // The style indexes follow the order used by GradientFillStyleKey: 1 to 4 for the four
          // gradient entries, 0 for Solid.
          if (value.Text == m_linear_reflected)
            SelectedGradientStyleIndex = 1;
          else if (value.Text == m_linear_wrapped)
            SelectedGradientStyleIndex = 2;
          else if (value.Text == m_radial_reflected)
            SelectedGradientStyleIndex = 3;
          else if (value.Text == m_radial_wrapped)
            SelectedGradientStyleIndex = 4;

          Document?.Views.Redraw();
        }
        else if (value.Text == m_solid)
          SelectedGradientStyleIndex = 0;
      }
    }
    public bool GradientStyleVaries
    {
      get { return m_gradient_style_varies; }
      set
      {
        if (!SetProperty(value, ref m_gradient_style_varies)) return;
        // Update hatch filter so "(varies)" is visible in menu
        ApplyGradientVariesFilter();
        if (value)
          GradientFillSelectedIndex = GradientFillItems.Count - 1;
      }
    }

    /// <summary>
    /// Shows the "(varies)" fill item only while the gradient style varies.
    /// </summary>
    void ApplyGradientVariesFilter()
    {
      var varies = m_gradient_style_varies;
      // The flag is copied into a local so the filter keeps the value it had when it was built.
      // While the style varies, every entry with non-empty text is shown, "(varies)" included;
      // otherwise only "(varies)" is hidden.
      GradientFillItems.Filter = filter => varies ? filter.Text != string.Empty : filter.Text != m_varies;
      // Refresh re-applies the filter, so Count and the indexes used afterwards match the visible
      // items.
      GradientFillItems.Refresh();
    }

    /// <summary>
    /// Called when this panel is first populated when selection changes.
    /// </summary>
    /// <param name="e"></param>
    public void UpdateSelections(ObjectPropertiesPageEventArgs e)
    {
      EnablePanel = true;
      // SystemSet stays true while the panel is being filled, so property setters can tell this
      // from a user edit. It is reset only at the end, and the early returns above leave it set.
      SystemSet = true;

      // Match the doc 
      var doc = e.Document;
      // Documents are compared by runtime serial number, so switching to another open document
      // rebinds the view model and registers it in that document's RuntimeData.
      if (Document?.RuntimeSerialNumber != doc?.RuntimeSerialNumber)
      {
        Document = doc;
        if (doc != null) doc.RuntimeData[typeof(HatchObjectPropertiesViewModel)] = this;
      }
      // With no document the selection is cleared and the preview is switched off; nothing further
      // below can run without one.
      if (Document == null)
      {
        SelectedObjects = Array.Empty<HatchObject>();
        m_list_hatches = new List<HatchObject>();
        // Turn off preview as we are not in a file.
        m_preview_conduit.Enabled = false;
        return;
      }

      // If the list of hatches is not yet populated then populate it,
      // this list is used in the hatch pattern picker (HatchGridPopUpDialog).
      LoadHatchCollection();

      // Keep the boundary dropdown in sync with the current document state.
      if (BoundaryLinetypeItems == null || BoundaryLinetypeItems.Count == 0)
      {
        BoundaryLinetypeItems = GetBoundaryLinetypeItems();
        m_boundary_linetype_items_stale = false;
      }
      SyncBoundaryLinetypeItems();

      // Get only the hatches we are panel is showing props for.
      var hatches = e.Objects.OfType<HatchObject>().OrderBy(c => c.Id).ToArray();
      if (!hatches.Any())
      {
        m_preview_conduit.Enabled = false;
        return;
      }
      SelectedObjects = hatches;
      // The panel stays editable only when at least one selected hatch is not a reference;
      // reference hatches are skipped when edits are written.
      EnablePanel = hatches.Any(c => !c.IsReference);

      m_list_hatches = SelectedObjects.ToList();

      // preview the gradient even when more than one hatch are selected
      m_preview_conduit.SetHatches(SelectedObjects);

      // Derive Start/End point markers from the first selected hatch's
      // stored gradient.
      var gradient_fill = m_list_hatches.FirstOrDefault()
        ?.HatchGeometry.GetGradientFill();
      if (gradient_fill != null)
        UpdateConduitStartStopLocations(gradient_fill);

      // Only start the preview conduit if gradient is enabled.
      if (!CommandIsRunning)
      {
        if (EnableGradientHatch == true || EnableGradientHatch is null)
          m_preview_conduit.Enabled = true;
      }

      // Run this once so changes can be compared.
      HatchesVary();
      UpdateGradientControlVariesSettings();

      RaisePropertyChanged(nameof(HatchRotationAndScaleEnabled));

      // Update the viewport
      Document.Views.Redraw();

      // This runs only when hatches were found; the early returns above skip it.
      SystemSet = false;
    }

    private ObjectPropertiesPageHost Host { get; }

    /// <summary>
    /// Gets/Sets the collection of hatches to show up in the HatchPropertyPicker.
    /// </summary>
    public ObservableCollection<HatchItem> HatchCollection
    {
      get { return m_hatches; }
      set { SetProperty(value, ref m_hatches); }
    }

    /// <summary>
    /// When background task is finished or panel is hiding hide 
    /// conduit and update viewport.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void Host_Hidden(object sender, EventArgs e)
    {
      // While a point is being picked the panel may be hidden, but the preview must stay visible.
      if (m_getting_point || Document == null) return;

      if (m_preview_conduit != null)
        m_preview_conduit.Enabled = false;

      Document.Views.Redraw();
    }

    /// <summary>
    /// Refresh the derived labels when a layer is modified. The work is
    /// deferred until idle.
    /// </summary>
    void OnLayerTableEvent(object sender, Rhino.DocObjects.Tables.LayerTableEventArgs e)
    {
      // Only changes to a layer's properties can change the By Layer labels; additions and
      // deletions are ignored.
      if (e.EventType != LayerTableEventType.Modified) return;

      // The RuntimeData handler is global; only react when the event belongs
      // to this hatch's document.
      if (Document == null || e.Document?.RuntimeSerialNumber != Document.RuntimeSerialNumber) return;

      // Removing before adding ensures that many layer events before the next idle pass still
      // cause only one refresh.
      RhinoApp.Idle -= RefreshDerivedLabelsOnIdle;
      RhinoApp.Idle += RefreshDerivedLabelsOnIdle;
    }

    /// <summary>
    /// Mark the linetype-items dropdown as stale when the linetype table
    /// changes, and defer the work of bringing the dropdown back in sync
    /// to the next idle pass.
    /// </summary>
    void OnLinetypeTableEvent(object sender, Rhino.DocObjects.Tables.LinetypeTableEventArgs e)
    {
      // A change of the current linetype does not alter the list of linetypes, so it is ignored.
      if (e.EventType == LinetypeTableEventType.Current) return;

      // The RuntimeData handler is global; only react when the event belongs
      // to this hatch's document.
      if (Document == null || e.Document?.RuntimeSerialNumber != Document.RuntimeSerialNumber) return;

      // Mark the dropdown stale and let the idle callback do the work.
      m_boundary_linetype_items_stale = true;

      RhinoApp.Idle -= SyncBoundaryLinetypeItemsOnIdle;
      RhinoApp.Idle += SyncBoundaryLinetypeItemsOnIdle;
    }

    void SyncBoundaryLinetypeItemsOnIdle(object sender, EventArgs e)
    {
      // The handler removes itself, so it runs once for each pending batch of table changes.
      RhinoApp.Idle -= SyncBoundaryLinetypeItemsOnIdle;
      SyncBoundaryLinetypeItems();
    }

    void RefreshDerivedLabelsOnIdle(object sender, EventArgs e)
    {
      RhinoApp.Idle -= RefreshDerivedLabelsOnIdle;

      if (Document == null || SelectedObjects == null || SelectedObjects.Length == 0)
        return;

      // Re-seed the derived print width and linetype labels from the document.
      var saved_setup = SystemSet;
      SystemSet = true;
      try
      {
        RaisePropertyChanged(nameof(PatternPrintWidthByLayerText));
        UpdateBoundaryPrintWidthFromLinetype();
        UpdateByLayerLinetypeLabel();
      }
      finally
      {
        SystemSet = saved_setup;
      }
    }

    void OnCloseDocument(object sender, Rhino.DocumentEventArgs e)
    {
      // With no bound document every close unhooks the handlers. Otherwise only closing the bound
      // document does, and other documents are ignored.
      if (Document != null && e.DocumentSerialNumber != Document.RuntimeSerialNumber)
        return;
      RhinoApp.Idle -= RefreshDerivedLabelsOnIdle;
      RhinoApp.Idle -= SyncBoundaryLinetypeItemsOnIdle;
      RhinoDoc.LayerTableEvent -= OnLayerTableEvent;
      RhinoDoc.LinetypeTableEvent -= OnLinetypeTableEvent;
      RhinoDoc.CloseDocument -= OnCloseDocument;
    }

    /// <summary>
    /// Gets/Sets a value indicating if the boundary should be shown for the selected hatches.
    /// </summary>
    public bool? ShowBoundary
    {
      get { return m_show_boundary; }
      set
      {
        if (!SetProperty(value, ref m_show_boundary))
          return;

        RaisePropertyChanged(nameof(ShowBoundaryEnabled));
        RaisePropertyChanged(nameof(BoundaryPrintWidthEnabled));
        UpdateShowBoundary();
      }
    }

    /// <summary>
    /// Virtual property to enable/disable show boundary checkbox.
    /// </summary>
    public bool ShowBoundaryEnabled => m_show_boundary.GetValueOrDefault();

    /// <summary>
    /// Sets whether the hatch should show the boundary for all selected hatches.
    /// </summary>
    public void UpdateShowBoundary()
    {
      // Nothing is written while m_setup is set, with no document, or when the checkbox is
      // indeterminate (null), which means it varies across hatches.
      if (m_setup || Document == null || !ShowBoundary.HasValue) return;

      Host?.ModifyPage((e) =>
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Show Boundary Change", 3403)))
        {
          foreach (var o in SelectedObjects)
          {
            // Reference objects cannot be modified, so they are skipped.
            if (o.IsReference) continue;

            // The attributes are duplicated so the object's live attributes are not changed
            // outside ModifyAttributes and the undo record.
            var a = o.Attributes.Duplicate();
            a.HatchBoundaryVisible = ShowBoundary.GetValueOrDefault();
            Document.Objects.ModifyAttributes(o.Id, a, true);
          }
        }
        // This runs after the undo record is closed, so the panel reloads from the values that
        // were committed.
        UpdateHatchSelections();
      });
    }

    /// <summary>
    /// Sets the gradient fill properties, these are the options
    /// that show up when fill 'Gradient' is selected.
    /// </summary>
    /// <param name="gradient"></param>
    /// <param name="gradientFillVaries"></param>
    void SetGradientFillProperties(ColorGradient gradient, bool gradientFillVaries)
    {
      // This is assigned before the early return so that the "(varies)" filter and selection are
      // applied even when no gradient is mapped.
      GradientStyleVaries = gradientFillVaries;
      if (GradientStyleVaries) return;

      // Repeating gradient types have no entry of their own in the Fill menu, so they are shown as
      // Solid, just like a missing gradient.
      if (gradient == null || gradient.GradientType == GradientType.LinearRepeating || gradient.GradientType == GradientType.RadialRepeating)
      {
        GradientFillItem = GradientFillItems.FirstOrDefault(c => c.Text == m_solid);
        GradientFillSelectedIndex = GradientFillItems.IndexOf(GradientFillItem);
        return;
      }

      switch (gradient.GradientType)
      {
        case GradientType.None:
          GradientFillItem = GradientFillItems.FirstOrDefault(c => c.Text == m_solid);
          GradientFillSelectedIndex = GradientFillItems.IndexOf(GradientFillItem);
          break;
        case GradientType.Linear:
          // Repeat is either zero or more or below zero, so exactly one of these branches runs;
          // the sign tells reflected from wrapped.
          if (gradient.Repeat >= 0)
          {
            GradientFillItem = GradientFillItems.FirstOrDefault(c => c.Text == m_linear_reflected);
            GradientFillSelectedIndex = GradientFillItems.IndexOf(GradientFillItem);
          }
          else if (gradient.Repeat < 0)
          {
            GradientFillItem = GradientFillItems.FirstOrDefault(c => c.Text == m_linear_wrapped);
            GradientFillSelectedIndex = GradientFillItems.IndexOf(GradientFillItem);
          }
          break;
        case GradientType.Radial:
          if (gradient.Repeat >= 0)
          {
            GradientFillItem = GradientFillItems.FirstOrDefault(c => c.Text == m_radial_reflected);
            GradientFillSelectedIndex = GradientFillItems.IndexOf(GradientFillItem);
          }
          else if (gradient.Repeat < 0)
          {
            GradientFillItem = GradientFillItems.FirstOrDefault(c => c.Text == m_radial_wrapped);
            GradientFillSelectedIndex = GradientFillItems.IndexOf(GradientFillItem);
          }
          break;
      }
    }

    /// <summary>
    /// Maps a gradient to the display index (0=Solid, 1=Linear reflected,
    /// 2=Linear wrapped, 3=Radial reflected, 4=Radial wrapped). Uses the same
    /// Repeat-sign disambiguation as SetGradientFillProperties.
    /// </summary>
    static int GradientFillStyleKey(ColorGradient g)
    {
      if (g == null) return 0;
      switch (g.GradientType)
      {
        // A Repeat of zero or more maps to the reflected entry and a negative Repeat maps to the
        // wrapped entry; for example Linear with Repeat -2 gives 2.
        case GradientType.Linear: return g.Repeat >= 0 ? 1 : 2;
        case GradientType.Radial: return g.Repeat >= 0 ? 3 : 4;
        // Null, None and the repeating gradient types all map to 0, the Solid entry.
        default: return 0;
      }
    }

    /// <summary>
    /// True if two gradients have the same color stops. Compares stop
    /// count + per-stop position + ARGB; null-vs-null matches.
    /// </summary>
    static bool GradientStopsMatch(ColorGradient a, ColorGradient b)
    {
      // Either side null: they match only when both are null; one null and one set never match.
      if (a == null || b == null) return a == null == (b == null);
      // Stops are sorted by position before comparing, so two gradients holding the same stops in
      // a different order still match.
      var as_ = a.GetColorStops().OrderBy(s => s.Position).ToArray();
      var bs_ = b.GetColorStops().OrderBy(s => s.Position).ToArray();
      if (as_.Length != bs_.Length) return false;
      for (int i = 0; i < as_.Length; i++)
      {
        // Positions within 1e-6 count as equal; for example 0.5 and 0.5000004 match, while 0.5 and
        // 0.50001 do not.
        if (Math.Abs(as_[i].Position - bs_[i].Position) > 1e-6) return false;
        // Colors are compared as packed ARGB integers, so a difference in alpha alone makes the
        // stops differ.
        if (as_[i].Color.ToArgb() != bs_[i].Color.ToArgb()) return false;
      }
      return true;
    }

    public int GradientFillSelectedIndex
    {
      get { return m_gradient_fill_selected_index; }
      set
      {
        if (!SetProperty(value, ref m_gradient_fill_selected_index)) return;
        // -1 means no selection; indexing GradientFillItems with it would throw.
        if (value == -1) return;

        // The index refers to the filtered GradientFillItems, so it must be in range of what is
        // visible right now.
        GradientFillItem = GradientFillItems[value];

        // In command mode, propagate the fill style; skip while syncing
        // from the command.
        if (CommandIsRunning && !_syncing_from_command)
          RaisePanelFillStyleChanged(value);
      }
    }
  }
}
