/*
 * Shows a collection of hatch patterns as a resizable grid or list of preview thumbnails inside an
 * Eto panel, with a size slider and a grid/list toggle; each item is either a plain HatchPattern
 * or a HatchItem view model. PopulateThumbs turns items into Thumb objects, and GetHatchPreviewBmp
 * draws their preview bitmaps. Thumbs and bitmaps live in static caches keyed by name, shared by
 * every instance and guarded by one static lock. Bitmaps are rendered off the UI thread, cached,
 * and then assigned to thumbs on the UI thread. The thumb view is rebuilt once in OnLoadComplete
 * and takes over the items set during construction. Selection, rename, delete and hover changes go
 * out through events, and view sizes and modes persist in application settings.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ResourceIds = Rhino.Resources.ResourceIds;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Filterable and searchable list view for drawing Hatch previews
  /// </summary>
  internal class HatchGrid : Panel
  {
    /// <summary>
    /// When several thumbs end up selected in single-select mode, the thumb stored here wins over
    /// the last one in list order.
    /// </summary>
    Thumb m_last_clicked_thumb; // Track the last clicked thumb separately.
    List<object> m_hatch_items;
    private HatchPattern m_selected_pattern;
    /// <summary>
    /// These static sizes start from the grid preview setting when the type is initialized.
    /// InitializeThumbView, the slider and the mode toggle overwrite them, and every instance sees
    /// the latest value.
    /// </summary>
    private static int ThumbWidth = PatternPreviewSizeGrid;
    private static int ThumbHeight = PatternPreviewSizeGrid;
    /// <summary>
    /// Both caches are static and keyed by item name, so all grids share them. They are cleared
    /// when the document serial, the collection hash or the tracked theme colors change. A rename
    /// must move each entry to its new key.
    /// </summary>
    private static readonly Dictionary<string, Thumb> SThumbCache = new Dictionary<string, Thumb>();
    private static readonly Dictionary<string, Bitmap> SCachedThumbnails = new Dictionary<string, Bitmap>();
    /// <summary>
    /// Holds the hash of the collection the caches were last built for. A different hash in the
    /// constructor or the HatchItems setter clears both caches.
    /// </summary>
    private static string m_s_last_hatch_collection_hash = "";
    public event ThumbView.ItemRenamedEventHandler OnItemRenamedEvent;
    /// <summary>
    /// Set through SearchFilterString, which debounces the value before passing it to
    /// FilterThumbnails.
    /// </summary>
    string m_search_filter_string; // If not empty, highlight items containing this string in their name.
    public event EventHandler OnDeleteKey;
    public bool IsLibraryMode { get; set; }
    /// <summary>
    /// Makes sure the document holds the built-in hatch patterns. Undo recording is switched off
    /// during the additions and switched back on only if it was on before. Without a reset, the
    /// nine defaults are added only when no pattern named "Solid" exists, and the method returns
    /// false. With a reset, each default whose name is not yet in the table is added, and the
    /// result says whether the table holds any pattern. A null document returns false.
    /// </summary>
    public static bool LoadDefaultHatchPatterns(RhinoDoc doc, bool resetDefaults)
    {
      if (null == doc)
        return false;

      var default_hatches = HatchPattern.GetDefaultHatchPatterns();
      if (!resetDefaults)
      {
        bool ur_recording_enabled = false;
        if (doc.UndoRecordingEnabled)
        {
          ur_recording_enabled = true;
          doc.UndoRecordingEnabled = false;
        }

        // Not Resetting.
        // Just make sure the default hatches are in the document.
        if (null == doc.HatchPatterns.FindName("Solid"))
        {
          // Only the Solid lookup decides here, so a document that has Solid but lacks Grid gets
          // nothing added.
          doc.HatchPatterns.Add(HatchPattern.Defaults.Solid);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Grid);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Dash);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Grid60);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Hatch1);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Hatch2);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Hatch3);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Plus);
          doc.HatchPatterns.Add(HatchPattern.Defaults.Squares);
        }

        if (ur_recording_enabled)
          doc.UndoRecordingEnabled = true;

        return false;

      }

      // Default Hatches should be re-added to the document.
      bool ok_resetting_hatches = false;
      bool ur_recording_enabled2 = false;
      if (doc.UndoRecordingEnabled)
      {
        ur_recording_enabled2 = true;
        doc.UndoRecordingEnabled = false;
      }

      // Only add the default hatches whose names are not present in the document yet.
      foreach (var default_hatch in default_hatches.Where(x => null == doc.HatchPatterns.FindName(x.Name)))
      {
        doc.HatchPatterns.Add(default_hatch);
      }

      if (ur_recording_enabled2)
        doc.UndoRecordingEnabled = true;

      return (doc.HatchPatterns.Count > 0);
    }

    /// <summary>
    /// Delegates to the main constructor with an empty item list and a document serial of zero.
    /// </summary>
    public HatchGrid() : this(new List<object>(), 0u)
    {
    }

    /// <summary>
    /// When false, the selection handler trims every selection to one thumb. When true,
    /// InitializeThumbView reads sizes and mode from the PatternViewMode settings.
    /// </summary>
    public bool AllowMultiSelection { get; set; }
    public bool AllowRename { get; set; }
    /// <summary>
    /// When no mapper is set, PopulateThumbs and FilterThumbnails build default thumbs titled with
    /// the pattern or item name.
    /// </summary>
    public Func<object, Thumb> ThumbMapper { get; set; } // Inject this for mapping collection objects to thumb objects.
    /// <summary>
    /// Before load, this first instance only receives Items from PopulateThumbs.
    /// InitializeThumbView then replaces it with a configured view that takes those Items over.
    /// </summary>
    ThumbView m_thumb_view = new ThumbView();
    public event EventHandler<List<HatchPattern>> OnPatternsSelected;
    /// <summary>
    /// The event is static, so a handler attached through any grid hears hovers from every grid.
    /// </summary>
    public static event EventHandler<HatchPattern> OnPatternsHovered;
    /// <summary>
    /// Guards both static caches and the item snapshot taken in PreloadAllThumbnails, which runs on
    /// a thread-pool thread.
    /// </summary>
    static readonly object m_lock = new object(); // Lock for thread safety
    private static readonly Bitmap GridLayout = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.Svg_LibrariesGridSvg, new Size(13, 13));
    private static readonly Bitmap ListLayout = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.Svg_LibrariesListSvg, new Size(13, 13));
    StackLayout m_sl = new StackLayout();
    TableLayout m_tbl_layout = new TableLayout();

    /// <summary>
    /// A grid view for a collection of hatch patterns
    /// </summary>
    /// <param name="hatchItems">Collection of hatches to display</param>
    /// <param name="documentSerialNumber">Serial number of the document view for which hatch preview images are drawn</param>
    /// <param name="selectedPattern">Optional hatch pattern to select in the grid</param>
    public HatchGrid(List<object> hatchItems, uint documentSerialNumber, HatchPattern selectedPattern = null)
    {
      // A null collection becomes an empty list, so later loops and hashing need no null checks.
      m_hatch_items = hatchItems ?? new List<object>();
      m_selected_pattern = selectedPattern;

      // Check if colors have changed or collection has been updated
      bool pre_colors_changed = HaveUiColorsChanged();
      // HaveUiColorsChanged also records the current colors, so this call uses up a pending change
      // for every later call in any instance.
      string new_hash = ComputeHatchCollectionHash(m_hatch_items);
      // The serial and hash are static, so a grid for another document or another collection
      // invalidates the thumbs built by any earlier grid.
      if ((m_document_serial != documentSerialNumber) || new_hash != m_s_last_hatch_collection_hash || pre_colors_changed)
      {
        // Clear cache if document changed, colors changed, or collection hash differs
        lock (m_lock)
        {
          SThumbCache.Clear();
          SCachedThumbnails.Clear();
        }
        m_s_last_hatch_collection_hash = new_hash;
        m_document_serial = documentSerialNumber;
      }

      // The order matters: thumbs must exist before LoadVisiblePreviewsAsync walks them. The
      // background preload only fills the bitmap cache and never touches thumbs.
      PopulateThumbs();
      LoadVisiblePreviewsAsync(); // Load previews before UI is fully initialized
      Task.Run(PreloadAllThumbnails); // Preload all thumbnails in background
    }
    /// <summary>
    /// Checked before and after asynchronous work so that nothing is drawn or updated once the
    /// control is disposed or the application is shutting down.
    /// </summary>
    private bool IsTearingDown => IsDisposed || RhinoApp.IsClosing || RhinoApp.IsExiting;

    /// <summary>
    /// Handles both app-setting and theme changes. Previews are redrawn only when the tracked
    /// colors differ from those recorded by the previous check.
    /// </summary>
    private void ThemeSettings_Changed(object sender, EventArgs e)
    {
      // NOTE--Because of the way Rhino plugins are handled, and also the nature of this event, we need a safeguard
      // here just to be sure that RhinoApp.IsClosing is checked so I don't try to do anything here after the App
      // has been requested to exit.
      if (RhinoApp.IsClosing || RhinoApp.IsExiting)
        return;

      if (HaveUiColorsChanged())
      {
        RefreshPreviewImages();
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Subscribed on load and removed on unload, so the static events hold no reference to an
      // unloaded grid.
      RhinoApp.AppSettingsChanged += ThemeSettings_Changed;
      ThemeSettings.ThemeChanged += ThemeSettings_Changed;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      RhinoApp.AppSettingsChanged -= ThemeSettings_Changed;
      ThemeSettings.ThemeChanged -= ThemeSettings_Changed;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      // Runs before the base call so the real thumb view and layout exist when loading completes.
      // A flag inside makes repeat calls do nothing.
      InitializeThumbView();
      base.OnLoadComplete(e);
    }

    /// <summary>
    /// When the colors changed since the last check and there are items, both caches are cleared
    /// and the thumbs rebuilt so previews are regenerated in the new colors. Otherwise the method
    /// returns before the base call.
    /// </summary>
    protected override void OnPreLoad(EventArgs e)
    {
      if (!HaveUiColorsChanged())
        return;

      if (!HatchItems.Any())
        return;

      string new_hash = ComputeHatchCollectionHash(m_hatch_items);

      lock (m_lock)
      {
        SThumbCache.Clear();
        SCachedThumbnails.Clear();
      }

      m_s_last_hatch_collection_hash = new_hash;
      PopulateThumbs();
      base.OnPreLoad(e);
    }

    /// <summary>
    /// Compares the current button text, the button background and the two outline colors with the
    /// static values stored by the previous call, stores the current ones, and reports whether any
    /// differed. With outlines off, both outline slots take the text color, so turning outlines on
    /// with red and blue reports a change. It also copies the thumb view background to the panel
    /// and both layouts.
    /// </summary>
    private bool HaveUiColorsChanged()
    {
      var button_text = ThemeSettings.Content.Button.Enabled.Text;
      var button_bg = ThemeSettings.Content.Button.Enabled.Background;

      var drawing_colors_1 = button_text;
      var drawing_colors_2 = button_text;
      if (DrawColorOutline)
      {
        drawing_colors_1 = LayoutSpaceOutlineColor;
        drawing_colors_2 = ModelSpaceOutlineColor;
      }

      bool colors_changed = button_text != m_draw_color ||
                            button_bg != m_back_color ||
                            drawing_colors_1 != m_layout_scale_color ||
                            drawing_colors_2 != m_model_scale_color;

      m_draw_color = button_text;
      m_back_color = button_bg;
      m_layout_scale_color = drawing_colors_1;
      m_model_scale_color = drawing_colors_2;

      BackgroundColor = m_sl.BackgroundColor = m_tbl_layout.BackgroundColor = m_thumb_view.BackgroundColor;

      return colors_changed;
    }

    public string SearchFilterString
    {
      get => m_search_filter_string;
      set
      {
        // An equal value is ignored, so repeated assignments don't restart the debounce timer.
        if (m_search_filter_string == value)
          return;

        m_search_filter_string = value;
        // Just update the previews.
        DebounceFilter(m_search_filter_string);
      }
    }

    /// <summary>
    /// Setting this replaces the collection and clears the caches when its hash or the theme colors
    /// changed. It then rebuilds thumbs, queues a scroll to the selection and starts loading
    /// previews.
    /// </summary>
    public List<object> HatchItems
    {
      get => m_hatch_items;
      set
      {
        m_hatch_items = value ?? new List<object>();

        // Check if colors have changed or collection has been updated
        bool colors_changed = HaveUiColorsChanged();
        string new_hash = ComputeHatchCollectionHash(m_hatch_items);
        if (new_hash != m_s_last_hatch_collection_hash || colors_changed)
        {
          // Update cache key if collection changed
          lock (m_lock)
          {
            SThumbCache.Clear();
            SCachedThumbnails.Clear();
          }
          m_s_last_hatch_collection_hash = new_hash;
        }

        PopulateThumbs();
        ScrollToSelectedPattern(center: false);
        LoadVisiblePreviewsAsync(); // Load previews before UI is fully initialized
        Task.Run(PreloadAllThumbnails); // Preload all thumbnails in background
      }
    }

    /// <summary>
    /// Regenerates cached preview images and updates the visual grid to reflect current settings.
    /// </summary>
    public void RefreshPreviewImages()
    {
      // Regenerates each named HatchItem bitmap one after another while holding the lock, so other
      // threads wait for the whole pass. Plain HatchPattern items are not redrawn here.
      lock (m_lock)
      {
        foreach (var item in m_hatch_items)
        {
          if (item is Rhino.UI.ViewModels.HatchItem hatch_item && hatch_item.HatchPattern is HatchPattern pattern)
          {
            string name = hatch_item.Name;
            if (!string.IsNullOrEmpty(name))
            {
              Bitmap preview = GetHatchPreviewBmp(pattern, DrawSpaceOverlayGlyph);
              SCachedThumbnails[name] = preview;

              // Update corresponding Thumb if it exists
              if (SThumbCache.TryGetValue(name, out var thumb))
              {
                thumb.Image = preview;
                m_thumb_view.UpdateThumb(thumb);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Marks the thumbs whose pattern name matches, ignoring case, and scrolls toward them. It then
    /// raises OnPatternsSelected with a one-element list, or an empty list for null. Assigning the
    /// current value does nothing.
    /// </summary>
    public Rhino.DocObjects.HatchPattern SelectedPattern
    {
      get
      {
        return m_selected_pattern;
      }
      set
      {
        if (m_selected_pattern == value)
          return;

        m_selected_pattern = value;

        // Update thumbnail selection state
        foreach (var thumb in m_thumb_view.Items?.OfType<Thumb>() ?? Enumerable.Empty<Thumb>())
        {
          // Thumb data may hold either a view model or a bare pattern; any other data counts as
          // unselected.
          var pattern = thumb.Data switch
          {
            Rhino.UI.ViewModels.HatchItem hatch_item => hatch_item.HatchPattern,
            Rhino.DocObjects.HatchPattern hp => hp,
            _ => null
          };
          thumb.Selected = pattern != null && m_selected_pattern != null && pattern.Name.Equals(m_selected_pattern.Name, StringComparison.OrdinalIgnoreCase);
        }

        var selected_patterns = m_selected_pattern == null ? new List<HatchPattern>() : new List<HatchPattern> { m_selected_pattern };

        ScrollToSelectedPattern(center: false);

        // Raise event
        OnPatternsSelected?.Invoke(this, selected_patterns);
      }
    }

    /// <summary>
    /// Built from the thumbs' Selected flags rather than from m_selected_pattern, so it reflects a
    /// multi-selection. Distinct drops a pattern that is reached through both kinds of data.
    /// </summary>
    public List<Rhino.DocObjects.HatchPattern> SelectedPatterns
    {
      get
      {
        if (m_thumb_view == null || m_thumb_view.Items == null)
          return new List<HatchPattern>();

        var selected_thumbs = m_thumb_view.Items
          .OfType<Thumb>()
          .Where(t => t.Selected)
          .ToList();

        // Patterns of hatch items first, then plain hatch patterns, without duplicates
        return selected_thumbs
          .Select(t => t.Data)
          .OfType<Rhino.UI.ViewModels.HatchItem>()
          .Select(item => item.HatchPattern)
          .Concat(selected_thumbs.Select(t => t.Data).OfType<HatchPattern>())
          .Distinct()
          .ToList();
      }
    }

    /// <summary>
    /// Cancels the rename when renaming is disabled, or when the item is a solid-fill pattern named
    /// "solid" in any letter case. Both checks can only set cancel, so neither one undoes the
    /// other.
    /// </summary>
    private void ThumbView_OnItemRenaming(object sender, ThumbView.ItemRenamedEventArgs e)
    {
      if (!AllowRename)
        e.cancel = true;

      // Don't allow editing of the Solid hatch
      if (e.thumb.Data is Rhino.UI.ViewModels.HatchItem hatchItem)
      {
        if (hatchItem.HatchPattern.FillType == HatchPatternFillType.Solid && hatchItem.HatchPattern.Name.ToLowerInvariant().Equals("solid"))
        {
          e.cancel = true;
        }
      }
    }

    /// <summary>
    /// Moves the thumb and bitmap cache entries from the old name to the new one so later lookups
    /// by name still find them. If either name is empty, the caches stay as they are. The HatchItem
    /// then gets the new name, Items is reassigned to force a redraw, and OnItemRenamedEvent is
    /// raised last.
    /// </summary>
    private void ThumbView_OnItemRenamed(object sender, ThumbView.ItemRenamedEventArgs e)
    {
      // Update cache keys
      if (!string.IsNullOrEmpty(e.old_name) && !string.IsNullOrEmpty(e.new_name))
      {
        lock (m_lock)
        {
          if (SThumbCache.ContainsKey(e.old_name))
          {
            var thumb = SThumbCache[e.old_name];
            SThumbCache.Remove(e.old_name);
            thumb.Title = e.new_name;
            SThumbCache[e.new_name] = thumb;
          }

          if (SCachedThumbnails.ContainsKey(e.old_name))
          {
            var bmp = SCachedThumbnails[e.old_name];
            SCachedThumbnails.Remove(e.old_name);
            SCachedThumbnails[e.new_name] = bmp;
          }
        }
      }

      // Update HatchItem data
      if (e.thumb is Thumb thumb_data && thumb_data.Data is Rhino.UI.ViewModels.HatchItem hatch_item)
      {
        if (hatch_item.Name != e.new_name)
          hatch_item.Name = e.new_name;
      }

      // Force UI refresh by reassigning Items
      m_thumb_view.Items = m_thumb_view.Items;

      // Raise the event
      OnItemRenamedEvent?.Invoke(this, e);
    }

    private void ThumbView_OnDeleteKey(object sender, EventArgs e)
    {
      OnDeleteKey?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Reads as no border while the thumb view is missing, and a value set at that time is ignored.
    /// </summary>
    public BorderType ScrollableBorder
    {
      get
      {
        return m_thumb_view?.ScrollableBorder ?? BorderType.None;
      }
      set
      {
        if (m_thumb_view != null)
        {
          m_thumb_view.ScrollableBorder = value;
        }
      }
    }

    /// <summary>
    /// Set on the first call so the view and layout are built only once, even if loading completes
    /// again.
    /// </summary>
    bool m_thumb_view_initialized;
    /// <summary>
    /// Builds the working thumb view with its event handlers, plus the size slider and the
    /// grid/list toggle, and lays them out as the panel content. When multi-selection or library
    /// mode is on, sizes and mode come from the PatternViewMode settings; otherwise they come from
    /// the Library settings.
    /// </summary>
    private void InitializeThumbView()
    {
      if (m_thumb_view_initialized)
        return;

      m_thumb_view_initialized = true;

      // is_popup is true when AllowMultiSelection is true or, failing that, when IsLibraryMode is
      // true.
      bool is_popup = AllowMultiSelection;
      if (!AllowMultiSelection)
        is_popup = IsLibraryMode;
      if (is_popup)
      {
        int grid_size = PatternViewMode == 0 ? PatternPreviewSizeGridSlider : PatternPreviewSizeListSlider;
        ThumbWidth = grid_size;
        ThumbHeight = grid_size;
      }
      else
      {
        int size = PatternViewModeLibrary == 0 ? PatternPreviewSizeGridSliderLibrary : PatternPreviewSizeListSliderLibrary;
        ThumbWidth = size;
        ThumbHeight = size;
      }

      // Items comes from the old view, which PopulateThumbs filled during construction; without
      // this the new view would start empty.
      m_thumb_view = new ThumbView
      {
        ThumbSize = new Size(ThumbWidth, ThumbHeight),
        Items = m_thumb_view.Items,
      };
      m_thumb_view.DisplayImage = true;
      m_thumb_view.TitleRowAmount = 1;
      if (is_popup)
      {
        // Grid mode uses spacing 10 without borders, and list mode uses spacing 0 with borders.
        // Mode 0 means grid and any other value means list.
        m_thumb_view.Spacing = PatternViewMode == 0 ? 10 : 0;
        m_thumb_view.ShowThumbnailBorders = PatternViewMode == 1;
        m_thumb_view.Mode = PatternViewMode == 0 ? ThumbView.ViewMode.Grid : ThumbView.ViewMode.List;
      }
      else
      {
        m_thumb_view.Spacing = PatternViewModeLibrary == 0 ? 10 : 0;
        m_thumb_view.ShowThumbnailBorders = PatternViewModeLibrary == 1;
        m_thumb_view.Mode = PatternViewModeLibrary == 0 ? ThumbView.ViewMode.Grid : ThumbView.ViewMode.List;
      }
      m_thumb_view.ScrollableBorder = BorderType.None;

      // The thumb view asks for images as thumbs need them. The exception is caught so a pattern
      // whose document object is gone simply leaves its thumb without a preview.
      m_thumb_view.OnThumbImageEvent += async (_, e) =>
      {
        try
        {
          await LoadThumbnailAsync(e.Thumb);
        }
        catch(Rhino.Runtime.DocumentCollectedException)
        {
          // Handle special case of the thumb is a CommonObject, but its been deleted (IsDisposed).
        }
      };

      m_thumb_view.OnItemRenamingEvent += ThumbView_OnItemRenaming;
      m_thumb_view.OnItemRenamedEvent += ThumbView_OnItemRenamed;

      m_thumb_view.OnThumbClickEvent += (_, e) =>
      {
        m_last_clicked_thumb = e.Thumb; // Record which thumb was actually clicked
      };

      // Reacts to selection changes in the view. In single-select mode, extra selected thumbs are
      // cleared, keeping the clicked one, or the last one if the click did not land on a selected
      // thumb. Example: with A and C selected after clicking A, C is deselected and only A's
      // pattern is reported. An empty selection raises nothing.
      m_thumb_view.OnSelectionChangedEvent += (_, _) =>
      {
        var selected_thumbs = m_thumb_view.Items?.OfType<Thumb>().Where(t => t.Selected).ToList() ?? new List<Thumb>();

        if (selected_thumbs.Count == 0)
          return;

        if (!AllowMultiSelection)
        {
          if (selected_thumbs.Count > 1)
          {
            var clicked_thumb = selected_thumbs.Contains(m_last_clicked_thumb) ? m_last_clicked_thumb : selected_thumbs.Last();
            foreach (var thumb in selected_thumbs)
              thumb.Selected = (thumb == clicked_thumb);

            selected_thumbs = [clicked_thumb];
          }
        }

        // Here bare patterns come before view-model patterns, the reverse of SelectedPatterns. The
        // last entry becomes m_selected_pattern.
        var selected_patterns = selected_thumbs
            .Select(t => t.Data)
            .OfType<HatchPattern>()
            .Concat(selected_thumbs.Select(t => t.Data)
            .OfType<Rhino.UI.ViewModels.HatchItem>()
            .Select(h => h.HatchPattern))
            .Distinct()
            .ToList();

        // Update last selected pattern
        m_selected_pattern = selected_patterns.LastOrDefault();

        // Notify listeners
        OnPatternsSelected?.Invoke(this, selected_patterns);
      };

      // Drag Copy support - ctrl+drag from any location on a hatch to copy hatches to a target document
      m_thumb_view.MouseDown += (_, e) =>
      {
        // Each press records its start point and arms one drag. The move handler disarms it once a
        // drag begins.
        m_drag_copy_start = e.Location;
        m_drag_copy_valid = true;
      };

      // Update preview pattern on grid in real time when hovering over thumbs in the grid.
      var current_name = string.Empty;
      // current_name is captured once per view and never reset when the pointer leaves the thumbs,
      // so returning to the same thumb raises no new hover event.
      m_thumb_view.MouseMove += (_, e) =>
      {
        var thumb = m_thumb_view.GetThumbOnLocation(e.Location);
        // Early return if no valid thumb item is under the cursor
        if (thumb?.Data is not Rhino.UI.ViewModels.HatchItem item)
        {
          return;
        }

        // Only call OnPatternsHovered if the name has changed
        if (!current_name.Equals(item.Name))
        {
          current_name = item.Name;
          OnPatternsHovered?.Invoke(this, item.HatchPattern);
        }
      };

      // Allow ctrl+drag (Windows) / cmd+drag (Mac) to initiate the drag, since the drag location will not be selected hatch
      m_thumb_view.MouseMove += (_, e) =>
      {
        // A drag needs an armed press, the primary button, at least 5 pixels of horizontal plus
        // vertical travel, and the platform modifier. Example: dx 3 and dy 1 sum to 4 and are
        // ignored; dx 3 and dy 2 sum to 5 and pass.
        if (!m_drag_copy_valid)
          return;

        // Only Primary button activates drag
        if ((e.Buttons & MouseButtons.Primary) == 0)
          return;

        // Check for meaningful distance threshold
        var dx = e.Location.X - m_drag_copy_start.X;
        var dy = e.Location.Y - m_drag_copy_start.Y;
        if (Math.Abs(dx) + Math.Abs(dy) < 5)
          return;

        // Check modifier for hatch drag-copy
        var mods = Eto.Forms.Keyboard.Modifiers;
        // Windows checks Control; other platforms check the key Eto reports as Application.
        bool is_mod_held = Rhino.Runtime.HostUtils.RunningOnWindows
            ? mods.HasFlag(Keys.Control)
            : mods.HasFlag(Keys.Application);   // Command on Mac is Eto Application

        if (!is_mod_held)
          return;

        // Disarmed before the selection check, so one press starts at most one drag even when
        // nothing is selected.
        m_drag_copy_valid = false;

        // Gather selected hatch patterns
        var patterns = SelectedPatterns;
        if (patterns == null || patterns.Count == 0)
          return;

        // Copy a string so DoDragDrop always has a data payload
        var data = new DataObject();
        data.SetString("text", "copy");   // safe dummy payload

        DoDragDrop(data, DragEffects.Copy);
      };

      m_thumb_view.OnDeleteKey += ThumbView_OnDeleteKey;

      BackgroundColor = m_thumb_view.BackgroundColor;
      // Fresh layouts replace the field instances, which HaveUiColorsChanged may already have
      // colored.
      m_sl = new StackLayout();
      m_sl.BackgroundColor = ThemeSettings.Content.List.Enabled.Background;
      m_tbl_layout = new TableLayout();
      m_tbl_layout.BackgroundColor = ThemeSettings.Content.List.Enabled.Background;

      // CreateSlider
      var slider = new Slider(m_sl);
      // The slider covers preview sizes from 32 to 256 pixels in whole-number steps.
      slider.SetMinMax(32, 256);
      slider.Decimals = 0;
      slider.DrawNumberUnderPoint = false;
      slider.ToolTip = Rhino.UI.Localization.LocalizeString("Preview size", 4333);
      slider.Height = 12;
      slider.DrawBarColor = false;
      slider.NewUIStyle = true;
      slider.BallMarker = true;
      // Works out the same size as at the start of this method, reading the settings again before
      // the slider is synced to it.
      if (is_popup)
      {
        if (PatternViewMode == 0)
          ThumbWidth = ThumbHeight = PatternPreviewSizeGridSlider;
        else
          ThumbWidth = ThumbHeight = PatternPreviewSizeListSlider;
      }
      else
      {
        if (PatternViewModeLibrary == 0)
          ThumbWidth = ThumbHeight = PatternPreviewSizeGridSliderLibrary;
        else
          ThumbWidth = ThumbHeight = PatternPreviewSizeListSliderLibrary;
      }

      slider.Value1 = ThumbWidth;
      // Baseline for OnEndChanged, so a drag that ends at its starting value does nothing.
      var stored_value1 = Convert.ToInt16(slider.Value1);

      // While dragging, each Value1 change resizes the thumbs live and saves the size for the
      // current mode. When a drag ends at a new value, the bitmap render size becomes 160 for
      // values up to 50 and 256 above. Both caches are then cleared and visible previews reloaded.
      // Example: ending at 48 renders at 160; ending at 120 renders at 256.
      slider.PropertyChanged += (s, e) =>
      {
        if (s is not Slider slider)
          return;

        if (e.PropertyName.Equals("Value1"))
        {
          if (slider.Value1.HasValue)
          {
            ThumbHeight = ThumbWidth = (int)slider.Value1.Value;
            if (is_popup)
            {
              if (PatternViewMode == 0)
                PatternPreviewSizeGridSlider = ThumbHeight;
              else
                PatternPreviewSizeListSlider = ThumbHeight;
            }
            else
            {
              if (PatternViewModeLibrary == 0)
                PatternPreviewSizeGridSliderLibrary = ThumbHeight;
              else
                PatternPreviewSizeListSliderLibrary = ThumbHeight;
            }

            m_thumb_view.ThumbSize = new Size(ThumbWidth, ThumbHeight);
            m_thumb_view.Height = m_tbl_layout.Height - slider.Height;
          }
        }

        if (e.PropertyName.Equals("OnEndChanged"))
        {
          var value1 = Convert.ToInt16(slider.Value1);
          if (stored_value1 != value1)
          {
            if (value1 <= 50)
            {
              if (is_popup)
              {
                if (PatternViewMode == 0)
                  PatternPreviewSizeGrid = 160;
                else
                  PatternPreviewSizeList = 160;
              }
              else
              {
                if (PatternViewModeLibrary == 0)
                  PatternPreviewSizeGridLibrary = 160;
                else
                  PatternPreviewSizeListLibrary = 160;
              }

              lock (m_lock)
              {
                SCachedThumbnails.Clear();
                SThumbCache.Clear();
              }

              LoadVisiblePreviewsAsync(); // Reload visible previews
              ScrollToSelectedPattern(center: false);
            }
            else
            {
              if (is_popup)
              {
                if (PatternViewMode == 0)
                  PatternPreviewSizeGrid = 256;
                else
                  PatternPreviewSizeList = 256;
              }
              else
              {
                if (PatternViewModeLibrary == 0)
                  PatternPreviewSizeGridLibrary = 256;
                else
                  PatternPreviewSizeListLibrary = 256;
              }

              lock (m_lock)
              {
                SCachedThumbnails.Clear();
                SThumbCache.Clear();
              }

              LoadVisiblePreviewsAsync(); // Reload visible previews
              ScrollToSelectedPattern(center: false);
            }
            // Stored only after a real change, so the next drag end is compared with the value the
            // caches were rebuilt for.
            stored_value1 = Convert.ToInt16(slider.Value1);

          }
        }
      };

      var grid_button = new ButtonSegmentedItem
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("Grid Layout", 3833),
        Image = GridLayout,
      };
      // These click handlers change only the view. The persisted mode and the slider sync come
      // from SelectedIndexChanged.
      grid_button.Click += (_, _) =>
      {
        m_thumb_view.Spacing = 10;
        m_thumb_view.Mode = ThumbView.ViewMode.Grid;
        m_thumb_view.ShowThumbnailBorders = false;
      };

      var list_button = new ButtonSegmentedItem
      {
        ToolTip = Rhino.UI.Localization.LocalizeString("List Layout", 3834),
        Image = ListLayout,
      };
      list_button.Click += (_, _) =>
      {
        m_thumb_view.Spacing = 0;
        m_thumb_view.Mode = ThumbView.ViewMode.List;
        m_thumb_view.ShowThumbnailBorders = true;
      };

      var seg_button = new SegmentedButton { SelectionMode = SegmentedSelectionMode.Single };
      seg_button.BackgroundColor = ThemeSettings.Content.Background;
      seg_button.Items.Add(grid_button);
      seg_button.Items.Add(list_button);
      if (is_popup)
        seg_button.SelectedIndex = PatternViewMode;
      else
        seg_button.SelectedIndex = PatternViewModeLibrary;
      // Index -1, meaning no segment selected, is ignored. Otherwise the chosen mode is saved,
      // spacing and borders are applied, and that mode's slider size is loaded into the thumbs and
      // the slider. Both caches are then cleared and previews reloaded.
      seg_button.SelectedIndexChanged += (_, _) =>
      {
        if (seg_button.SelectedIndex == 0 || seg_button.SelectedIndex == 1)
        {
          // update the user config.
          if (is_popup)
          {
            PatternViewMode = seg_button.SelectedIndex;

            m_thumb_view.Spacing = PatternViewMode == 0 ? 10 : 0;
            m_thumb_view.ShowThumbnailBorders = PatternViewMode == 1;
            if (PatternViewMode == 0)
            {
              m_thumb_view.Mode = ThumbView.ViewMode.Grid;
              ThumbWidth = ThumbHeight = PatternPreviewSizeGridSlider;
              // Setting Value1 raises the slider's PropertyChanged, which resizes the thumbs and
              // writes the same size back to the settings.
              slider.Value1 = ThumbWidth; // Sync the slider.
            }
            else if (PatternViewMode == 1)
            {
              ThumbWidth = ThumbHeight = PatternPreviewSizeListSlider;
              m_thumb_view.Mode = ThumbView.ViewMode.List;
              slider.Value1 = ThumbWidth; // Sync the slider.
            }
          }
          else
          {
            PatternViewModeLibrary = seg_button.SelectedIndex;
            m_thumb_view.Spacing = PatternViewModeLibrary == 0 ? 10 : 0;
            m_thumb_view.ShowThumbnailBorders = PatternViewModeLibrary == 1;
            if (PatternViewModeLibrary == 0)
            {
              m_thumb_view.Mode = ThumbView.ViewMode.Grid;
              ThumbWidth = ThumbHeight = PatternPreviewSizeGridSliderLibrary;
              slider.Value1 = ThumbWidth; // Sync the slider.
            }
            else if (PatternViewModeLibrary == 1)
            {
              ThumbWidth = ThumbHeight = PatternPreviewSizeListSliderLibrary;
              m_thumb_view.Mode = ThumbView.ViewMode.List;
              slider.Value1 = ThumbWidth; // Sync the slider.
            }
          }

          // Changing this will clear the list.
          lock (m_lock)
          {
            SCachedThumbnails.Clear();
            SThumbCache.Clear();
          }

          LoadVisiblePreviewsAsync(); // Reload visible previews
          ScrollToSelectedPattern(center: false);
        }
      };

      m_sl.Items.Add(slider);
      m_sl.VerticalContentAlignment = VerticalAlignment.Center;
      m_sl.HorizontalContentAlignment = HorizontalAlignment.Center;
      m_sl.Orientation = Orientation.Horizontal;

      // The thumb view row scales with the panel, while the slider and toggle row below keeps its
      // natural height.
      m_tbl_layout.Rows.Add(new TableRow(new TableCell(m_thumb_view, true)) { ScaleHeight = true });
      var slider_button_layout = new TableLayout() { Spacing = new Size(2, 0) };
      slider_button_layout.Rows.Add(new TableRow(
        new TableCell(m_sl, true),
        new TableCell(seg_button, false)));

      m_tbl_layout.Rows.Add(new TableRow(
        new TableCell(slider_button_layout, false)));
      m_tbl_layout.SizeChanged += (_, _) =>
      {
        // The slider fills the width left beside the toggle, minus the 2-pixel column spacing of
        // slider_button_layout.
        m_sl.Width = m_tbl_layout.Width - seg_button.Width - 2;
        slider.Width = m_sl.Width;
      };
      m_tbl_layout.BackgroundColor = ThemeSettings.Content.List.Enabled.Background;
      m_sl.BackgroundColor = ThemeSettings.Content.List.Enabled.Background;

      Content = m_tbl_layout;
    }

    /// <summary>
    /// Defers the scroll to the UI message loop so that layout and scroll sizes can settle first.
    /// </summary>
    public void ScrollToSelectedPattern(bool center = false)
    {
      if (IsTearingDown || m_thumb_view is null)
        return;

      if (m_thumb_view.Items == null)
        return;

      // Scroll once the layout had a chance to update
      Application.Instance.AsyncInvoke(() => TryScrollToSelectedPattern(center, 0));
    }

    /// <summary>
    /// Scrolls the first selected thumb into view. While the column count or scroll sizes are not
    /// known yet, it retries through the message loop; attempts 0 to 8 allow at most nine tries.
    /// </summary>
    private void TryScrollToSelectedPattern(bool center, int attempt)
    {
      if (IsTearingDown || m_thumb_view is null)
        return;

      // Give up after a few retries
      if (attempt > 8)
        return;

      if (m_thumb_view.Items == null)
        return;

      var selected_thumb = m_thumb_view.Items.Cast<Thumb>().FirstOrDefault(t => t.Selected);

      if (selected_thumb == null)
        return;
      
      // Scrolling works only when the thumb view's content is a Scrollable; otherwise the method
      // stops.
      var scrollable = m_thumb_view.Content as Scrollable;
      if (scrollable == null)
        return;

      scrollable.UpdateScrollSizes();

      // List mode always counts as one column.
      int columns = m_thumb_view.Mode == ThumbView.ViewMode.Grid ? m_thumb_view.Columns : 1;
      if (columns == 0)
      {
        // columns not yet computed; re-try on the next message-loop turn
        Application.Instance.AsyncInvoke(() => TryScrollToSelectedPattern(center, attempt + 1));
        return;
      }

      int index = m_thumb_view.Items.IndexOf(selected_thumb);
      if (index < 0)
        return;

      // Compute target Y
      double row_height;
      if (m_thumb_view.Mode == ThumbView.ViewMode.Grid)
      {
        // In grid mode each row also holds a title label, except when thumbs are narrower than the
        // no-label threshold.
        int labelHeight = ThumbDrawable.OneNameLabelHeigthInGridMode();
        if (m_thumb_view.ThumbSize.Width < ThumbGridDrawable.NoLabelHeight)
          labelHeight = 0;
        row_height = m_thumb_view.ThumbSize.Height + labelHeight + m_thumb_view.Spacing;
      }
      else
      {
        row_height = m_thumb_view.ThumbSize.Height + m_thumb_view.Spacing;
      }

      int safe_columns = Math.Max(1, columns);
      // Example: index 7 with 3 columns falls in row 2. With 80-pixel thumbs, a 20-pixel label and
      // spacing 10, row_height is 110, so target_y is 220 plus the padding. Centering then adds
      // half a row and subtracts half the viewport height.
      int row = index / safe_columns;

      int total_row_height = m_thumb_view.ThumbViewPadding;
      double target_y = row * row_height + total_row_height;

      // Optional centering: shift target so the row (not just top) is vertically centered
      if (center)
      {
        // approximate center by adding half a row
        target_y += row_height / 2.0 - scrollable.Height / 2.0;
      }

      // Clamp and apply
      int max_scroll = Math.Max(0, scrollable.ScrollSize.Height - scrollable.Height);
      // When the scrollable reports nothing to scroll, the method retries only if the estimated
      // content is taller than the viewport. Example: 20 items in 4 columns make 5 rows, 5 × 110
      // plus padding. If the content fits, there is nothing to scroll.
      if (max_scroll == 0)
      {
        // Content height not propagated yet; try again shortly
        if ((int)Math.Ceiling((double)m_thumb_view.Items.Count / (double)safe_columns) * row_height + total_row_height > scrollable.Height)
        {
          Application.Instance.AsyncInvoke(() => TryScrollToSelectedPattern(center, attempt + 1));
        }
        return;
      }

      // Clamps the target between 0 and max_scroll; centering near the top can push it negative,
      // which becomes 0. The horizontal position is kept.
      int y = (int)Math.Max(0, Math.Min(max_scroll, target_y));
      scrollable.ScrollPosition = new Eto.Drawing.Point(scrollable.ScrollPosition.X, y);
    }

    /// <summary>
    /// Turns each item into a Thumb, reusing the cached thumb of the same name so existing thumbs
    /// and their images survive rebuilds. Items whose name is null are skipped, and two items with
    /// the same name share one thumb. New thumbs come from ThumbMapper when it is set. Cached
    /// bitmaps are attached at once. Selection is then recomputed by name, ignoring case, because
    /// reused thumbs may carry old flags.
    /// </summary>
    private void PopulateThumbs()
    {
      var items = new ArrayList();
      foreach (var item in m_hatch_items)
      {
        // Names are looked up in order: the view-model name, then the pattern name, then ToString
        // for any other object.
        string name = (item is Rhino.UI.ViewModels.HatchItem hatch_item) ? hatch_item.Name :
           item is HatchPattern pattern ? pattern.Name : item.ToString();

        if (name == null)
          continue;

        // Use cached Thumb if available
        if (!SThumbCache.TryGetValue(name, out var thumb))
        {
          // Create Thumb only if not cached
          if (ThumbMapper != null)
          {
            thumb = ThumbMapper(item);
          }
          else if (item is HatchPattern hatchPattern)
          {
            thumb = new Thumb
            {
              Title = hatchPattern.Name,
              Data = hatchPattern,
              Selected = m_selected_pattern != null && hatchPattern.Name.Equals(m_selected_pattern.Name, StringComparison.OrdinalIgnoreCase)
            };
          }
          else if (item is Rhino.UI.ViewModels.HatchItem hi)
          {
            thumb = new Thumb
            {
              Title = hi.Name,
              Data = hi,
              Selected = m_selected_pattern != null && hi.Name.Equals(m_selected_pattern.Name, StringComparison.OrdinalIgnoreCase)
            };
          }

          SThumbCache[name] = thumb;
        }

        // Set initial preview image from cache (or null if not yet loaded)
        lock (m_lock)
        {
          if (SCachedThumbnails.TryGetValue(name, out var cachedImage) && thumb != null)
          {
            thumb.Image = cachedImage;
          }
        }

        items.Add(thumb);
      }

      m_thumb_view.Items = items;

      // Update Selected state
      foreach (Thumb thumb in m_thumb_view.Items)
      {
        if (thumb.Data is HatchPattern pattern)
        {
          thumb.Selected = m_selected_pattern != null && pattern.Name.Equals(m_selected_pattern.Name, StringComparison.OrdinalIgnoreCase);
        }
        else if (thumb.Data is Rhino.UI.ViewModels.HatchItem hatchItem)
        {
          thumb.Selected = m_selected_pattern != null && hatchItem.Name.Equals(m_selected_pattern.Name, StringComparison.OrdinalIgnoreCase);
        }
      }
    }

    /// <summary>
    /// Resolves the thumb's pattern and returns a cached bitmap if the lock-guarded cache has one.
    /// Otherwise it renders on a thread-pool thread, caches the result under the pattern name and
    /// assigns the image on the UI thread. Teardown is checked again after the await because the
    /// control may be disposed while rendering. Patterns without a name are never drawn or cached.
    /// </summary>
    async Task LoadThumbnailAsync(Thumb thumb)
    {
      if (IsTearingDown)
        return;

      HatchPattern pattern = null;
      if (thumb.Data is HatchPattern tdhp)
        pattern = tdhp;
      else if (thumb.Data is Rhino.UI.ViewModels.HatchItem hatchItem)
        pattern = hatchItem.HatchPattern;

      if (pattern == null)
        return;

      if (string.IsNullOrEmpty(pattern.Name))
        return;

      // Check cache first
      lock (m_lock)
      {
        if (SCachedThumbnails.TryGetValue(pattern.Name, out var cached))
        {
          thumb.Image = cached;
          return;
        }
      }

      // Run preview generation off UI thread
      Bitmap thumb_image = await Task.Run(() => GetHatchPreviewBmp(pattern, DrawSpaceOverlayGlyph));

      // Check teardown again
      if (IsTearingDown)
        return;

      // Cache result
      lock (m_lock)
      {
        SCachedThumbnails[pattern.Name] = thumb_image;
      }

      // Update UI thread
      Application.Instance.Invoke(() =>
      {
        if (IsTearingDown || m_thumb_view is null)
          return;

        thumb.Image = thumb_image;
        m_thumb_view.UpdateThumb(thumb);
      });
    }

    /// <summary>
    /// Drops both caches and regenerates bitmaps for the thumbs now shown; the thumbs stay in the
    /// view.
    /// </summary>
    public void ReloadPatternPreviews()
    {
      lock (m_lock)
      {
        SCachedThumbnails.Clear();
        SThumbCache.Clear();
      }

      LoadVisiblePreviewsAsync(); // Reload visible previews
    }

    /// <summary>
    /// An async void method, so callers never see its exceptions, and the outer catch swallows
    /// them. Thumbs load one at a time in list order. A second pass then covers every thumb whose
    /// name still has no cached bitmap after the first pass.
    /// </summary>
    private async void LoadVisiblePreviewsAsync()
    {
      try
      {
        if (IsTearingDown)
          return;

        if (m_thumb_view.Items == null)
          return;

        // Load thumbnails for all items (UpdateThumb in LoadThumbnailAsync triggers rendering of visible ones)
        var items = m_thumb_view.Items.Cast<Thumb>().ToList();
        foreach (var thumb in items)
        {
          await LoadThumbnailAsync(thumb);
        }

        // Ensure uncached items are loaded
        var uncached_items = m_thumb_view.Items.OfType<Thumb>()
        .Where(t => t.Data != null)
        .Where(t =>
        {
          string name = t.Data is Rhino.UI.ViewModels.HatchItem item ? item.Name :
          t.Data is HatchPattern pattern ? pattern.Name : "";
          lock (m_lock)
          {
            return !SCachedThumbnails.ContainsKey(name);
          }
        })
        .ToList();

        foreach (var thumb in uncached_items)
        {
          await LoadThumbnailAsync(thumb);
        }
      }
      catch { }
    }

    /// <summary>
    /// Runs on a thread-pool thread and fills the bitmap cache for every item, so later thumb
    /// requests hit the cache; thumbs are not updated here. The list is copied under the lock so
    /// the loop works on a fixed set of items. Items whose document object is gone are skipped.
    /// </summary>
    private void PreloadAllThumbnails()
    {
      if (IsTearingDown)
        return;

      // Snapshot thread-safe copy of the collection
      List<object> items;
      lock (m_lock)
      {
        items = m_hatch_items.ToList();
      }

      foreach (var item in items)
      {
        if (IsTearingDown)
          return;

        string name = null;
        HatchPattern pattern = null;

        try
        {
          if (item is Rhino.UI.ViewModels.HatchItem hatchItem)
          {
            name = hatchItem.Name;
            pattern = hatchItem.HatchPattern;
          }
          else if (item is HatchPattern hp)
          {
            name = hp.Name;
            pattern = hp;
          }
        }
        catch (Rhino.Runtime.DocumentCollectedException)
        {
          continue;
        }

        if (pattern == null || name == null)
          continue;

        // SKIP if already cached
        lock (m_lock)
        {
          // Continuing from inside the lock releases it normally.
          if (SCachedThumbnails.ContainsKey(name))
            continue;
        }

        // Generate bitmap only if missing
        var bmp = GetHatchPreviewBmp(pattern, DrawSpaceOverlayGlyph);

        lock (m_lock)
        {
          SCachedThumbnails[name] = bmp;
        }
      }
    }

    /// <summary>
    /// Persisted flag for drawing the model or layout units glyph in the preview corner; it is off
    /// by default.
    /// </summary>
    public static bool DrawSpaceOverlayGlyph
    {
      get
      {
        return PersistentSettings.RhinoAppSettings.GetBool("HatchDrawSpaceOverlays", false);
      }
      set
      {
        PersistentSettings.RhinoAppSettings.SetBool("HatchDrawSpaceOverlays", value);
      }
    }

    /// <summary>
    /// Persisted flag. When on, previews and the color tracking use the layout and model outline
    /// colors instead of the text color.
    /// </summary>
    public static bool DrawColorOutline
    {
      get
      {
        return PersistentSettings.RhinoAppSettings.GetBool("HatchDrawSpaceOutlines", false);
      }
      set
      {
        PersistentSettings.RhinoAppSettings.SetBool("HatchDrawSpaceOutlines", value);
      }
    }

    /// <summary>
    /// Stored in app settings as a System.Drawing color and converted to Eto on each read; the
    /// default is red.
    /// </summary>
    public static Color ModelSpaceOutlineColor
    {
      get
      {
        var system_drawing_default_color = Colors.Red.ToSystemDrawing();
        var system_drawing_color = PersistentSettings.RhinoAppSettings.GetColor("HatchModelSpaceOutlineColor", system_drawing_default_color);
        return system_drawing_color.ToEto();
      }
      set
      {
        PersistentSettings.RhinoAppSettings.SetColor("HatchModelSpaceOutlineColor", value.ToSystemDrawing());
      }
    }

    /// <summary>
    /// Stored the same way as the model color; the default is blue.
    /// </summary>
    public static Color LayoutSpaceOutlineColor
    {
      get
      {
        var system_drawing_default_color = Colors.Blue.ToSystemDrawing();
        var system_drawing_color = PersistentSettings.RhinoAppSettings.GetColor("HatchLayoutSpaceOutlineColor", system_drawing_default_color);
        return system_drawing_color.ToEto();
      }
      set
      {
        PersistentSettings.RhinoAppSettings.SetColor("HatchLayoutSpaceOutlineColor", value.ToSystemDrawing());
      }
    }

    // User Config for list view
    public static int PatternPreviewSizeList
    {
      // Each size setting reads its own persisted key, with a default of 80 pixels. The Slider
      // variants hold the on-screen thumb size. PatternPreviewSizeGrid and PatternPreviewSizeList
      // set the bitmap size that GetHatchPreviewBmp renders.
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternSwatchSizeList", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternSwatchSizeList", value); }
    }
    public static int PatternPreviewSizeListSlider
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternSwatchSizeListSlider", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternSwatchSizeListSlider", value); }
    }
    // User config for grid view
    public static int PatternPreviewSizeGrid
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternSwatchSizeGrid", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternSwatchSizeGrid", value); }
    }
    public static int PatternPreviewSizeGridSlider
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternSwatchSizeGridSlider", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternSwatchSizeGridSlider", value); }
    }

    public static int PatternPreviewSizeListLibrary
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternLibrarySwatchSizeList", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternLibrarySwatchSizeList", value); }
    }
    public static int PatternPreviewSizeListSliderLibrary
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternLibrarySwatchSizeListSlider", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternLibrarySwatchSizeListSlider", value); }
    }
    // User config for grid view
    public static int PatternPreviewSizeGridLibrary
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternLibrarySwatchSizeGrid", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternLibrarySwatchSizeGrid", value); }
    }
    public static int PatternPreviewSizeGridSliderLibrary
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternLibrarySwatchSizeGridSlider", 80); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternLibrarySwatchSizeGridSlider", value); }
    }

    public static int PatternViewModeLibrary
    {
      // 0 means grid and any other value means list. This Library value is used when neither
      // multi-selection nor library mode is set; PatternViewMode is used otherwise.
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternLibraryViewMode", 0); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternLibraryViewMode", value); }
    }
    public static int PatternViewMode
    {
      get { return PersistentSettings.RhinoAppSettings.GetInteger("HatchPatternViewMode", 0); }
      set { PersistentSettings.RhinoAppSettings.SetInteger("HatchPatternViewMode", value); }
    }

    /// <summary>
    /// Draws the pattern's preview lines on the theme background, sized by customSize or else by
    /// the persisted grid or list render size. A null or invalid pattern gets an empty framed
    /// square. On any exception the partial bitmap is disposed and null is returned, so callers and
    /// the caches may receive null.
    /// </summary>
    public static Bitmap GetHatchPreviewBmp(HatchPattern hatchPattern, bool drawOverlay, Size? customSize = null, bool isMouseOver = false)
    {
      Bitmap bitmap = null;

      try
      {
        // The render size follows PatternViewMode only, so grids using the Library settings also
        // render at the grid or list size chosen here.
        int requested_image_size = PatternViewMode == 0 ? PatternPreviewSizeGrid : PatternPreviewSizeList;
        int div = 6;
        // The glyph is one sixth of the image size, and results under 20 become 18. Example: 80 /
        // 6 = 13 becomes 18; 120 / 6 = 20 stays 20; 256 / 6 = 42 stays 42. A custom size always
        // uses 18.
        int overlay_glyph_size = requested_image_size / div;
        if (overlay_glyph_size < 20)
          overlay_glyph_size = 18;

        if (customSize != null)
          overlay_glyph_size = 18;

        var layoutIcon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_layoutUnitsSvg, new Size(overlay_glyph_size, overlay_glyph_size));
        var modelIcon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_modelUnitsSvg, new Size(overlay_glyph_size, overlay_glyph_size));

        var image_size = customSize ?? new Size(requested_image_size, requested_image_size);
        bitmap = new Bitmap(image_size, PixelFormat.Format32bppRgba);

        var text_color = ThemeSettings.Content.Button.Enabled.Text;
        var back_color = ThemeSettings.Content.Button.Enabled.Background;

        var drawing_color_1 = text_color;
        var drawing_color_2 = text_color;
        if (DrawColorOutline)
        {
          drawing_color_1 = LayoutSpaceOutlineColor;
          drawing_color_2 = ModelSpaceOutlineColor;
        }
        var highlight_color = ThemeSettings.Content.Button.DefaultHover.Border;

        using (Graphics graphics = new Graphics(bitmap))
        {
          // Fill the entire background first
          graphics.FillRectangle(back_color, 0, 0, image_size.Width, image_size.Height);

          using (var pen = new Pen(text_color, 1f))
          using (var brush = new SolidBrush(text_color))
          {
            // Reducing width and height by one keeps the right and bottom strokes inside the
            // bitmap.
            var rect = new RectangleF(0, 0, image_size.Width - 1, image_size.Height - 1);

            // The frame takes the model outline color for patterns in model distances and the
            // layout color otherwise; hovering overrides both.
            var highlight_rect_color = text_color;
            if (hatchPattern != null)
              highlight_rect_color = hatchPattern.AlwaysModelDistances ? drawing_color_2 : drawing_color_1;
            if (isMouseOver)
              highlight_rect_color = highlight_color;

            if (hatchPattern == null || !hatchPattern.IsValid)
            {
              graphics.FillRectangle(back_color, rect);
              graphics.DrawRectangle(highlight_rect_color, rect);
              return bitmap;
            }

            // Solid patterns get no frame, so their fill reaches the edges.
            if (hatchPattern.FillType != HatchPatternFillType.Solid)
            {
              using (var highlight_pen = new Pen(highlight_rect_color, 2f))
              {
                graphics.DrawRectangle(highlight_pen, rect);
              }
            }

            var lines = hatchPattern.CreatePreviewGeometry(image_size.Width, image_size.Height, 0);

            // A null line set, or an empty one for a pattern that has a table index, is drawn as a
            // full fill in the text color; solid patterns render this way. An empty set for a
            // pattern without an index falls through and gets only the frame and the glyph.
            if (lines == null || (!lines.Any() && hatchPattern.Index != RhinoMath.UnsetIntIndex))
            {
              graphics.FillRectangle(brush, rect);

              if (isMouseOver)
                graphics.DrawRectangle(highlight_rect_color, rect);

              return bitmap;
            }

            foreach (Line line in lines)
            {
              // Y is negated because the geometry's Y axis points up while bitmap rows grow
              // downward. Coordinates are rounded to whole pixels.
              var p1 = new PointF((float)Math.Round(line.PointAt(0).X), (float)Math.Round((-line.PointAt(0).Y)));
              var p2 = new PointF((float)Math.Round(line.PointAt(1).X), (float)Math.Round((-line.PointAt(1).Y)));
              graphics.DrawLine(pen, p1, p2);
            }

            if (drawOverlay)
            {
              // Overlay the units swatch.
              int iconSize = overlay_glyph_size;
              // Example: an 80-pixel image with an 18-pixel glyph draws the glyph at (58, 58).
              int xLocation = image_size.Width - iconSize - 4; // -4 is a border, so we can smooth the drawing.
              int yLocation = image_size.Height - iconSize - 4;

              if (hatchPattern.AlwaysModelDistances)
                graphics.DrawImage(modelIcon, new Eto.Drawing.Point(xLocation, yLocation));
              else
                graphics.DrawImage(layoutIcon, new Eto.Drawing.Point(xLocation, yLocation));
            }
          }
        }

        return bitmap;
      }
      catch
      {
        bitmap?.Dispose();
        return null;
      }
    }

    /// <summary>
    /// Builds a dropdown row: a 48-pixel swatch followed by the item name, with the width sized to
    /// the measured text. Example: text 60.3 pixels wide rounds up to 61, so the width is 2 + 48 +
    /// 8 + 61 + 8 = 127 and the height 49. A null item gives an empty name and an empty framed
    /// swatch.
    /// </summary>
    public static Bitmap GetHatchPreviewForDropDown(Rhino.UI.ViewModels.HatchItem hatchItem)
    {
      int swatchSize = 48;
      int padding_left = 2;
      int padding_between = 8;
      int padding_right = 8;

      var text_to_draw = hatchItem?.Name ?? string.Empty;

      SizeF textSize;
      // This 1×1 bitmap exists only to provide a Graphics for measuring the text.
      using (var tempBitmap = new Bitmap(1, 1, PixelFormat.Format32bppRgb))
      using (var tempGraphics = new Graphics(tempBitmap))
      {
        textSize = tempGraphics.MeasureString(Fonts.NormalFont.ToEto(), text_to_draw);
      }

      int totalWidth = padding_left + swatchSize + padding_between + (int)Math.Ceiling(textSize.Width) + padding_right;
      int bitmapHeight = swatchSize + 1; // add a pixel below swatch for better vertical alignment.

      Bitmap bitmap = new Bitmap(totalWidth, bitmapHeight, PixelFormat.Format32bppRgb);
      using (Graphics graphics = new Graphics(bitmap))
      {
        // Fill background
        graphics.FillRectangle(Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.HighlightBackground).ToEto(), new RectangleF(0, 0, totalWidth, bitmapHeight));

        // Draw swatch
        var swatch_rect = new RectangleF(padding_left, 0, swatchSize, swatchSize - 1);

        // The inner area starts one pixel inside the frame so the fill and lines leave the outline
        // visible. For the outer (2, 0, 48, 47) it is (3, 1, 47, 46).
        var swatch_rect_inner = new RectangleF(swatch_rect.X + 1, swatch_rect.Y + 1, swatch_rect.Width - 1, swatch_rect.Height - 1);

        graphics.FillRectangle(ThemeSettings.Content.Button.Enabled.Background, swatch_rect_inner);

        var text_color = ThemeSettings.Content.Button.Enabled.Text;

        if (hatchItem is not null &&
            hatchItem.HatchPattern is HatchPattern hatch_pattern &&
            hatch_pattern.IsValid)
        {
          // Only line-type patterns are drawn as lines; every other fill type gets a solid block.
          if(hatchItem.HatchPattern.FillType == HatchPatternFillType.Lines)
          {
            var lines = hatchItem.HatchPattern.CreatePreviewGeometry((int)swatch_rect_inner.Width, (int)swatch_rect_inner.Height, 0d);
            using (var pen = new Pen(text_color, 1f))
            {
              float x0 = swatch_rect_inner.Left;
              float y0 = swatch_rect_inner.Top;

              foreach (var line in lines)
              {
                var p1 = line.PointAt(0);
                var p2 = line.PointAt(1);
                // Points are shifted by the inner rectangle's corner, and Y is flipped as in
                // GetHatchPreviewBmp.
                var pt0 = new PointF(x0 + (float)Math.Round(p1.X), y0 + (float)Math.Round(-p1.Y));
                var pt1 = new PointF(x0 + (float)Math.Round(p2.X), y0 + (float)Math.Round(-p2.Y));
                graphics.DrawLine(pen, pt0, pt1);
              }
            }
          }
          else
          {
            // Solid fill.
            using (var brush = new SolidBrush(text_color))
            {
              graphics.FillRectangle(brush, swatch_rect_inner);
            }
          }
        }

        using (var pen_outline = new Pen(text_color, 1f))
        {
          graphics.DrawRectangle(pen_outline, swatch_rect);
        }

        // Draw text
        float textX = swatch_rect.Right + padding_between;
        // Centers the text vertically in the row.
        float textY = (bitmapHeight - textSize.Height) * 0.5f;
        graphics.DrawText(Fonts.NormalFont.ToEto(), ThemeSettings.Content.List.Enabled.Text, new PointF(textX, textY), text_to_draw);
      }

      return bitmap;
    }

    /// <summary>
    /// Produces a plain framed square in the theme colors with no pattern drawn. The outline
    /// rectangle shrinks by one so its right and bottom edges fall inside the bitmap.
    /// </summary>
    public static Bitmap GetNoneBitmap(Size size)
    {
      Color drawColor = ThemeSettings.Content.Button.Enabled.Text;
      Bitmap drawingBitmap = new Bitmap(size, PixelFormat.Format32bppRgb);
      using (Graphics g = new Graphics(drawingBitmap))
      {
        var clipRect = g.ClipBounds;
        g.FillRectangle(ThemeSettings.Content.Button.Enabled.Background, clipRect);
        clipRect.Width -= 1;
        clipRect.Height -= 1;
        g.DrawRectangle(drawColor, clipRect);
        return drawingBitmap;
      }
    }

    /// <summary>
    /// Folds each item's pattern id, or ToString for other objects, into a running hash with
    /// multiplier 31. Unless overflow checking is enabled, overflow wraps around. Example: an empty
    /// list gives "17"; one item whose id string hashes to h gives 527 + h. A HatchItem without a
    /// pattern adds 0.
    /// </summary>
    private static string ComputeHatchCollectionHash(List<object> items)
    {
      // Simple hash based on IDs of HatchPattern or names of items
      int hash = 17;
      foreach (var item in items)
      {
        string id = item is Rhino.UI.ViewModels.HatchItem hatchItem ? hatchItem.HatchPattern?.Id.ToString() :
                    item is HatchPattern hp ? hp.Id.ToString() : item.ToString();
        hash = hash * 31 + (id != null ? id.GetHashCode() : 0);
      }
      return hash.ToString();
    }

    /// <summary>
    /// Each call cancels the pending one and waits 300 ms; only a call not replaced within that
    /// time runs FilterThumbnails, on the context captured at the await. Example: typing "g", "r",
    /// "i" within 300 ms filters once, for "gri". The method is async void, so the outer catch
    /// keeps exceptions away from the caller.
    /// </summary>
    private async void DebounceFilter(string searchTerm)
    {
      try
      // Handle debounce: cancel previous timer, start new delay
      {
        m_debounce_token_source?.Cancel();
        m_debounce_token_source = new CancellationTokenSource();
        var token = m_debounce_token_source.Token;

        try
        {
          await Task.Delay(300, token); // debounce period
          if (!token.IsCancellationRequested)
          {
            FilterThumbnails(searchTerm);
          }
        }
        catch (TaskCanceledException)
        {
          // Task was cancelled, do nothing
        }
      }
      catch { }
    }

    /// <summary>
    /// Source of the pending debounce; cancelling it ends the wait of the previous DebounceFilter
    /// call.
    /// </summary>
    private CancellationTokenSource m_debounce_token_source;
    /// <summary>
    /// Static serial of the document the caches were last built for, compared in the constructor.
    /// </summary>
    private static uint m_document_serial;
    /// <summary>
    /// Colors recorded by the last HaveUiColorsChanged call, shared by every instance.
    /// </summary>
    private static Color m_draw_color;
    private static Color m_back_color;
    private static Color m_layout_scale_color;
    private static Color m_model_scale_color;

    /// <summary>
    /// Press position and armed flag for the modifier-drag copy.
    /// </summary>
    private Eto.Drawing.PointF m_drag_copy_start;
    private bool m_drag_copy_valid;

    /// <summary>
    /// Finds the item by reference and refreshes it in place; an item not in the collection is
    /// ignored.
    /// </summary>
    public void UpdateHatchItem(Rhino.UI.ViewModels.HatchItem hatchItem)
    {
      int idx = m_hatch_items.IndexOf(hatchItem);
      if (idx == -1)
        return;

      UpdateHatchItem(idx, hatchItem, false);
    }

    // Handles the modification of the hatch pattern that was loaded in the HatchProperties panel.
    // On PropertiesChanged event, we replace the stored old Hatch Pattern in the list with
    // this panels instance copy, and we update the ListView and the PreviewGrid.
    public void UpdateHatchItem(int collectionIndex, object updatedItem, bool useCache = true)
    {
      // Get the original item using collectionIndex
      var originalItem = m_hatch_items.ElementAtOrDefault(collectionIndex);

      // An index out of range yields null from ElementAtOrDefault and ends the update.
      if (originalItem == null)
        return;

      // Extract original name
      string originalName = string.Empty;
      if (originalItem is HatchPattern originalHatchPattern)
      {
        originalName = originalHatchPattern.Name;
      }
      else if (originalItem is Rhino.UI.ViewModels.HatchItem originalHatchItemModel)
      {
        originalName = originalHatchItemModel.HatchPattern.Name;
      }

      if (string.IsNullOrEmpty(originalName))
        return;

      // The collection changes before the updated pattern is checked. An updated item without a
      // named pattern still replaces the original but leaves the thumb untouched.
      m_hatch_items[collectionIndex] = updatedItem;

      HatchPattern updatedHatchPattern = null;
      if (updatedItem is HatchPattern hatchPattern)
      {
        updatedHatchPattern = hatchPattern;
      }
      else if (updatedItem is Rhino.UI.ViewModels.HatchItem hatchItemModel)
      {
        updatedHatchPattern = hatchItemModel.HatchPattern;
      }

      if (updatedHatchPattern == null)
        return;

      if (string.IsNullOrEmpty(updatedHatchPattern.Name))
        return;

      // Find existing thumb
      Thumb existingThumb = null;
      foreach (var thumb in m_thumb_view.Items?.Cast<Thumb>() ?? Enumerable.Empty<Thumb>())
      {
        // Thumbs are matched by the original name, and the first match wins.
        string thumbName = thumb.Data is HatchPattern hp ? hp.Name : (thumb.Data is Rhino.UI.ViewModels.HatchItem item ? item.Name : null);
        if (thumbName == originalName)
        {
          existingThumb = thumb;
          break;
        }
      }

      if (existingThumb == null)
        return;

      // Update thumb
      existingThumb.Data = updatedItem;
      existingThumb.Title = updatedHatchPattern.Name;

      // Renders synchronously on the calling thread.
      Bitmap previewBitmap = GetHatchPreviewBmp(updatedHatchPattern, DrawSpaceOverlayGlyph);

      // Re-keys both caches: the old name's entries are removed, and the new name maps to the
      // fresh bitmap and the same thumb. A changed pattern name thus keeps lookups working.
      lock (m_lock)
      {
        if (SCachedThumbnails.ContainsKey(originalName))
          SCachedThumbnails.Remove(originalName);

        SCachedThumbnails[updatedHatchPattern.Name] = previewBitmap;
      }

      existingThumb.Image = previewBitmap;

      // UI refresh
      m_thumb_view.UpdateThumb(existingThumb);

      lock (m_lock)
      {
        if (SThumbCache.ContainsKey(originalName))
          SThumbCache.Remove(originalName);

        SThumbCache[updatedHatchPattern.Name] = existingThumb;
      }
    }

    /// <summary>
    /// Rebuilds the shown thumbs from the items whose name contains the term, ignoring case; an
    /// empty or null term shows all items. Example: "gr" keeps "Grid" and "Grid60" but drops
    /// "Dash". m_hatch_items stays unchanged, so clearing the term brings back the full list.
    /// </summary>
    public void FilterThumbnails(string searchTerm)
    {
      // Filter hatches based on search term
      List<object> filtered_hatches =
        string.IsNullOrEmpty(searchTerm)
            ? m_hatch_items
            : m_hatch_items.Where(item =>
            {
              string name = item is Rhino.UI.ViewModels.HatchItem hatchItem ? hatchItem.Name :
                  item is HatchPattern hp ? hp.Name : item.ToString();
              return name.IndexOf(searchTerm, StringComparison.OrdinalIgnoreCase) >= 0;
            }).ToList();

      // Update thumbnails using cache
      var items = new ArrayList();
      foreach (var item in filtered_hatches)
      {
        string name = item is Rhino.UI.ViewModels.HatchItem hatchItem ? hatchItem.Name :
          item is HatchPattern hp ? hp.Name : item.ToString();
        // Reuse cached Thumb if available
        if (!SThumbCache.TryGetValue(name, out var thumb))
        {
          // Same fallbacks as PopulateThumbs for HatchPattern and HatchItem data without a mapper.
          if (ThumbMapper != null)
          {
            thumb = ThumbMapper(item);
          }
          else if (item is HatchPattern hatchPattern)
          {
            thumb = new Thumb
            {
              Title = hatchPattern.Name,
              Data = hatchPattern,
              Selected = m_selected_pattern != null && hatchPattern.Name.Equals(m_selected_pattern.Name, StringComparison.OrdinalIgnoreCase)
            };
          }
          else if (item is Rhino.UI.ViewModels.HatchItem hi)
          {
            thumb = new Thumb
            {
              Title = hi.Name,
              Data = hi,
              Selected = m_selected_pattern != null && hi.Name.Equals(m_selected_pattern.Name, StringComparison.OrdinalIgnoreCase)
            };
          }
          SThumbCache[name] = thumb;
        }

        // Ensure cached preview is assigned immediately
        lock (m_lock)
        {
          if (SCachedThumbnails.TryGetValue(name, out var cached) && thumb != null)
          {
            thumb.Image = cached;
          }
        }
        items.Add(thumb);
      }

      m_thumb_view.Items = items;
    }

    /// <summary>
    /// Unlike FilterThumbnails, this replaces m_hatch_items with the given items, so later inserts,
    /// removals and index-based updates work on this list. New thumbs without a mapper wrap any
    /// item type, titled with its name and unselected. Missing bitmaps are then loaded.
    /// </summary>
    public void SetVisibleHatchItems(IEnumerable<object> visibleItems)
    {
      // Update the hatch collection to the filtered list
      m_hatch_items = visibleItems?.ToList() ?? new List<object>();

      // Rebuild thumbnails for visible items
      var items = new ArrayList();
      foreach (var item in m_hatch_items)
      {
        string name = item is Rhino.UI.ViewModels.HatchItem hatchItem ? hatchItem.Name :
          item is HatchPattern hp ? hp.Name : item.ToString();
        // Use cached thumb or create new
        if (!SThumbCache.TryGetValue(name, out var thumb))
        {
          thumb = ThumbMapper?.Invoke(item) ?? new Thumb
          {
            Title = name,
            Data = item,
            Selected = false
          };
          SThumbCache[name] = thumb;
        }

        // Set cached preview immediately
        lock (m_lock)
        {
          if (SCachedThumbnails.TryGetValue(name, out var cached))
          {
            thumb.Image = cached;
          }
        }
        items.Add(thumb);
      }

      m_thumb_view.Items = items;

      // Load missing previews if needed
      LoadVisiblePreviewsAsync();
    }

    /// <summary>
    /// Marks the thumbs whose pattern name is in the list, ignoring case, clears all others, then
    /// reports the selection. A null or empty list, or a view without items, changes nothing, so
    /// this cannot clear the selection.
    /// </summary>
    public void SetSelectedPatterns(List<HatchPattern> patterns)
    {
      if (patterns == null || patterns.Count == 0 || m_thumb_view.Items == null)
        return;

      var selectedNames = new HashSet<string>(
        patterns.Where(p => p != null).Select(p => p.Name),
        StringComparer.OrdinalIgnoreCase);

      foreach (Thumb thumb in m_thumb_view.Items.OfType<Thumb>())
      {
        if (thumb.Data is HatchPattern pattern)
        {
          thumb.Selected = selectedNames.Contains(pattern.Name);
        }
        else if (thumb.Data is Rhino.UI.ViewModels.HatchItem hatchItem)
        {
          thumb.Selected = selectedNames.Contains(hatchItem.HatchPattern.Name);
        }
        else
        {
          thumb.Selected = false;
        }
      }

      OnThumbSelectionChanged();
    }

    /// <summary>
    /// Takes the last clicked thumb if it is still selected, else the last selected one in list
    /// order, as m_selected_pattern. It then raises OnPatternsSelected with all selected patterns,
    /// bare patterns first. With nothing selected, it raises nothing.
    /// </summary>
    private void OnThumbSelectionChanged()
    {
      var selectedThumbs = m_thumb_view.Items.OfType<Thumb>().Where(t => t.Selected).ToList();
      if (selectedThumbs.Count == 0)
        return;

      var lastSelectedThumb = selectedThumbs.Contains(m_last_clicked_thumb) ? m_last_clicked_thumb : selectedThumbs.Last();
      m_selected_pattern = lastSelectedThumb.Data switch
      {
        HatchPattern p => p,
        Rhino.UI.ViewModels.HatchItem h => h.HatchPattern,
        _ => null
      };

      var selectedPatterns = selectedThumbs
        .Select(t => t.Data)
        .OfType<HatchPattern>()
        .Concat(selectedThumbs.Select(t => t.Data).OfType<Rhino.UI.ViewModels.HatchItem>().Select(h => h.HatchPattern))
        .Distinct()
        .ToList();

      OnPatternsSelected?.Invoke(this, selectedPatterns);
    }

    /// <summary>
    /// Inserts a view-model item at a clamped position in both the collection and the thumb view.
    /// Its bitmap is rendered first and cached under the item name. Example: index -3 becomes 0,
    /// and index 9 with 5 items becomes 5. A cached thumb of the same name is reused with the new
    /// data and image. With makeSelectedPattern set, the item becomes the selected pattern and its
    /// thumb the only marked one.
    /// </summary>
    public void InsertHatchItem(Rhino.UI.ViewModels.HatchItem hatchItem, int index, bool makeSelectedPattern)
    {
      if (hatchItem == null)
        return;

      // Validate index
      if (index < 0)
        index = 0;
      else if (index > m_hatch_items.Count)
        index = m_hatch_items.Count;

      var previewBitmap = GetHatchPreviewBmp(hatchItem.HatchPattern, DrawSpaceOverlayGlyph);

      // Insert into the hatch items collection
      m_hatch_items.Insert(index, hatchItem);

      // Cache thumbnail
      string name = hatchItem.Name;

      // Ensure cached Thumb exists or update it
      lock (m_lock)
      {
        if (SThumbCache.TryGetValue(name, out var cachedThumb))
        {
          // Update existing Thumb
          cachedThumb.Title = hatchItem.Name;
          cachedThumb.Data = hatchItem;
          cachedThumb.Image = previewBitmap;
        }
        else
        {
          var thumb = ThumbMapper == null
            ? new Thumb
            {
              Title = hatchItem.Name,
              Data = hatchItem,
              Selected = false,
              Image = previewBitmap
            }
            : ThumbMapper(hatchItem);
          SThumbCache.Add(name, thumb);
        }

        SCachedThumbnails[name] = previewBitmap;
      }

      // Ensure cached Thumb exists
      if (!SThumbCache.TryGetValue(name, out var thumb2))
      {
        // Normally the thumb placed in the cache just above is found; a new one is created here
        // only if the cache lacks it.
        thumb2 = ThumbMapper == null
          ? new Thumb
          {
            Title = hatchItem.Name,
            Data = hatchItem,
            Selected = false,
            Image = previewBitmap
          }
          : ThumbMapper(hatchItem);

        lock (m_lock)
        {
          SThumbCache.Add(name, thumb2);
        }
      }

      // Insert into thumb view and set up bindings
      m_thumb_view.Items ??= new ArrayList();
      m_thumb_view.Items.Insert(index, thumb2);

      // Update last selected pattern
      if (makeSelectedPattern)
      {
        // Goes through the property, so matching thumbs are marked, a scroll is queued and
        // OnPatternsSelected is raised.
        SelectedPattern = hatchItem.HatchPattern;

        // Mark the inserted item as selected
        foreach (Thumb thumb in m_thumb_view.Items)
        {
          if (thumb.Data is Rhino.UI.ViewModels.HatchItem item)
            thumb.Selected = item.HatchPattern.Name.Equals(hatchItem.HatchPattern.Name, StringComparison.OrdinalIgnoreCase);
          else if (thumb.Data is HatchPattern pattern)
            thumb.Selected = pattern.Name.Equals(hatchItem.HatchPattern.Name, StringComparison.OrdinalIgnoreCase);
        }
      }

      // Update cache hash atomically
      m_s_last_hatch_collection_hash = ComputeHatchCollectionHash([.. m_thumb_view.Items.Cast<object>()]);

      // Refresh UI at the end
      m_thumb_view.Items = m_thumb_view.Items;
    }

    /// <summary>
    /// Removes the item with the same name from the collection, both caches and the thumb view,
    /// then optionally selects the item that moved into its slot. Example: removing position 2 of 5
    /// selects the item that was at 3. Removing the last item leaves the selection as it was, and
    /// removing the only item sets it to null.
    /// </summary>
    public void RemoveHatchItem(Rhino.UI.ViewModels.HatchItem hatchItem, bool updateSelection)
    {
      if (hatchItem == null)
        return;

      // Locate the HatchItem in the collection.
      int index = -1;
      int iter = 0;
      foreach (var item in m_hatch_items.OfType<Rhino.UI.ViewModels.HatchItem>())
      {
        if (item.Name == hatchItem.Name)
        {
          index = iter;
          break;
        }
        iter++;
      }

      if (index < 0)
        return;

      var hatchName = hatchItem.Name;

      // Remove from the collection
      m_hatch_items.RemoveAt(index);

      // Remove cache
      lock (m_lock)
      {
        SThumbCache.Remove(hatchName);
        SCachedThumbnails.Remove(hatchName);
      }

      if (m_thumb_view.Items != null)
      {
        for (int i = 0; i < m_thumb_view.Items.Count; i++)
        {
          // Removes the first thumb whose title matches, ignoring case.
          if (m_thumb_view.Items[i] is Thumb cachedThumb &&
              cachedThumb.Title.Equals(hatchName, StringComparison.OrdinalIgnoreCase))
          {
            m_thumb_view.Items.RemoveAt(i);
            break;
          }
        }
      }

      // Refresh only once at the end
      m_thumb_view.Items = m_thumb_view.Items;

      // Update the selection
      if (updateSelection)
      {
        if (m_hatch_items.Count > 0)
        {
          var next_item_to_select = m_hatch_items.ElementAtOrDefault(index) as Rhino.UI.ViewModels.HatchItem;
          if (next_item_to_select != null)
          {
            SelectedPattern = next_item_to_select.HatchPattern;
          }
        }
        else
        {
          SelectedPattern = null;
        }
      }
    }
  }
}
