/*
 * Lists hatch patterns in a searchable, filterable grid and lets the user pick one, or several in
 * library mode, import patterns from .3dm or .pat files, export selected patterns to a .pat file,
 * or load the default set. CreateUi builds m_hatch_collection from either the built-in defaults
 * (library mode) or the document's live, non-reference patterns, wraps it in m_filter_collection
 * and hands that to a HatchGrid. Search text, the unit filter and the sort choice all go through
 * DebouncedGridUpdate, which waits 250 ms and then rebuilds m_filter_collection through
 * FilterHatchPatterns on the UI thread. Grid selections come back through OnPatternsSelected,
 * which sets m_selected_item and raises OnHatchItemSelected. Enter, double-click, a primary click
 * in popup mode, the None button and successful imports raise AcceptRequested so the host can
 * close. Import paths add or modify entries in the document's hatch table and then rebuild both
 * collections from that table.
 */
using HostUtils = Rhino.Runtime.HostUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using Rhino.Resources;
using Rhino.Runtime;

namespace Rhino.UI.DialogPanels;

/// <summary>
/// Bootom body for hatch picker UI.
/// </summary>
internal sealed class HatchGridPopupBody : Panel
{
    /// <summary>
    /// Target of every import, reload and refresh; the constructor falls back to the active
    /// document when given null, and CreateUi reads it immediately, so it must be set first.
    /// </summary>
    readonly RhinoDoc m_document;
    /// <summary>
    /// Primary selection returned by SelectedHatchItem. Grid selection, browse and import paths set
    /// it, and the debounced update reads it to reselect the same pattern by name after
    /// refiltering.
    /// </summary>
    HatchItem? m_selected_item;
    HatchGrid? m_hatch_grid;
    SearchBox m_txt_search;
    DropDown m_dd_sort_by;
    private ImageButton? m_import_button;
    private ImageButton? m_export_button;
    private ImageButton? m_reset_button;
    /// <summary>
    /// The list the grid actually shows. Filtering, reloads and imports usually swap in a new
    /// instance rather than change this one, so handlers should read the field again instead of
    /// keeping a reference to an old instance.
    /// </summary>
    FilterCollection<HatchItem> m_filter_collection;
    /// <summary>
    /// Unfiltered source for FilterHatchPatterns; a pattern missing from this list cannot be
    /// reached by search, the unit filter or sorting.
    /// </summary>
    ObservableCollection<HatchItem> m_hatch_collection;
    /// <summary>
    /// Cancelled and replaced on each DebouncedGridUpdate call, so only the last request made
    /// within 250 ms reaches the grid.
    /// </summary>
    CancellationTokenSource? m_grid_update_debounce_token;
    /// <summary>
    /// True only after OnPatternsSelected has resolved a grid pattern to an item; the double-click
    /// and popup primary-click accept paths check it before raising AcceptRequested.
    /// </summary>
    private bool m_pattern_selected;
    private SegmentedStateButton? m_filter_button;
    private readonly bool m_allow_multi_selection;
    /// <summary>
    /// Static, so the last chosen unit filter segment (0 All, 1 Layout, 2 Model) is shared by all
    /// instances for the life of the process and seeds the next panel's initial filter.
    /// </summary>
    private static int m_session_view_filter;
    private readonly bool m_is_popup_mode;
    private readonly bool m_is_library_mode;
    /// <summary>
    /// When true, CreateUi puts a "No Hatch Pattern" entry with an unset index at the top of the
    /// grid list.
    /// </summary>
    public bool ShowNoneButton { get; }
    /// <summary>
    /// Set to true only by the None button's click handler; nothing in this class resets it to
    /// false.
    /// </summary>
    public bool None { get; private set; }
    /// <summary>
    /// Computed once in CreateUi from the filter bar's preferred width and the grid's minimum
    /// width, so a host can size its window to fit both.
    /// </summary>
    public int MinimumContentWidth { get; private set; }
    public HatchItem? SelectedHatchItem => m_selected_item;
    /// <summary>
    /// Filled by OnPatternsSelected and multiple import in multi-selection mode only; in
    /// single-selection mode it keeps whatever value the host assigned.
    /// </summary>
    public List<HatchItem>? SelectedHatchItems { get; set; }
    public event EventHandler<HatchItem>? OnHatchItemSelected;
    public event EventHandler? OnHatchesImported;
    public event EventHandler? AcceptRequested;
    /// <summary>
    /// Layout that holds the None button. It is not added to this panel's own content, so the
    /// button only appears if a host places this control somewhere.
    /// </summary>
    public Control? NoneButtonHost { get; private set; }
    readonly string m_none = Localization.LocalizeString("None", 1752);
    readonly string m_no_hatch_pattern = Localization.LocalizeString("No Hatch Pattern", 1753);

    /// <summary>
    /// isPopup lets a primary click on a selected pattern accept at once and enables the filter
    /// adjustment for the preselected pattern. isLibraryMode switches the source list to the
    /// default patterns and changes the toolbar and import behaviour. allowMultiSelection is passed
    /// to the grid and chooses the multi-import path.
    /// </summary>
    public HatchGridPopupBody(HatchItem? selectedHatchItem, RhinoDoc document, bool showNoneButton, bool isPopup, bool isLibraryMode, bool allowMultiSelection)
    {
        m_is_popup_mode = isPopup;
        m_is_library_mode = isLibraryMode;
        m_allow_multi_selection = allowMultiSelection;
        m_selected_item = selectedHatchItem;
        // Resolved before CreateUi runs, because CreateUi reads the hatch table and the document's
        // serial number.
        m_document = document ?? RhinoDoc.ActiveDoc;
        ShowNoneButton = showNoneButton;
        BackgroundColor = ThemeSettings.Content.Background;
        Padding = new Padding(0, 2, 0, 0);

        // Layout
        Content = CreateUi(selectedHatchItem);
    }

    /// <summary>
    /// Builds and arranges all UI.
    /// </summary>
    TableLayout CreateUi(HatchItem? selectedHatchItem)
    {
        // Get default hatches
        List<HatchPattern> hatches;
        // Library mode lists the built-in default patterns. Otherwise only live (not deleted) and
        // non-reference patterns from the document table are shown, the same rule every later
        // rebuild uses.
        if (m_is_library_mode)
        {
            hatches = HatchPattern.GetDefaultHatchPatterns().ToList();
        }
        else
        {
            hatches = m_document.HatchPatterns
                .Where(h => !h.IsDeleted && !h.IsReference)
                .ToList();
        }

        // Create a filter collection from the default hatches
        m_hatch_collection = new ObservableCollection<HatchItem>(
            hatches.OrderBy(h => h.Name)
                .Select(h => new HatchItem { Name = h.Name, AlwaysModelDistances = h.AlwaysModelDistances, HatchPattern = h }).ToList());
        // Inserted after sorting so the None entry stays first. Its unset index and a pattern that
        // carries only the label as its name set it apart from real table entries.
        if (ShowNoneButton)
            m_hatch_collection.Insert(0, new HatchItem
            {
                Name = m_no_hatch_pattern,
                Image = HatchGrid.GetNoneBitmap(new Size(120,120)),
                HatchPattern = new HatchPattern { Name = m_no_hatch_pattern },
                HatchIndex = RhinoMath.UnsetIntIndex
            });
        // The grid is always fed from this wrapper or from lists made from it, never from
        // m_hatch_collection directly.
        m_filter_collection = new FilterCollection<HatchItem>(m_hatch_collection);

        // Create an ImageButton control to Import new Hatches
        var plusButton = new ImageButton
        {
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_AddHatchPatternSvg, new Size(20, 20)),
            UseOverlayIcon = true,
            ToolTip = Localization.LocalizeString("Browse Additional Patterns", 1754)
        };
        // The browse button is placed in the toolbar only outside library mode; in library mode
        // the toolbar holds import and export instead.
        plusButton.Click += OnBrowseForPatterns;

        // Create a TextBox for Search
        m_txt_search = new SearchBox
        {
            PlaceholderText = Localization.LocalizeString("Search", 1755)
        };

        // Each keystroke restarts the 250 ms wait instead of refiltering at once, so typing a word
        // causes one refilter.
        m_txt_search.TextChanged += (_, _) => DebouncedGridUpdate();
        // Focuses the search box when the panel is shown, so typing starts filtering right away.
        Shown += (_, _) => m_txt_search.Focus();

        m_reset_button = new ImageButton
        {
            ToolTip = Localization.LocalizeString("Add Default Hatch Patterns", 2497),
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemRestoreHotSvg, new Size(16, 16))
        };
        // After a Yes confirmation, loads Rhino's default patterns into the document and rebuilds
        // the grid from the table.
        m_reset_button.Click += OnReloadHatchesClick;

        m_import_button = new ImageButton
        {
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, new Size(20, 20)),
            ToolTip = Localization.LocalizeString("Import...", 2102)
        };

        // Library mode only returns picked patterns to listeners, one or many depending on the
        // selection mode, without writing them to the document. The other mode runs ImportHatches,
        // which adds or modifies entries in the document's hatch table.
        if (m_is_library_mode)
        {
            if (m_allow_multi_selection)
            {
                m_import_button.Click += OnImportMultipleHatchesClick;
            }
            else
            {
                m_import_button.Click += OnImportSingleHatchClick;
            }
        }
        else
        {
            m_import_button.Click += OnImportHatchesClick;
        }

        m_export_button = new ImageButton
        {
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemSaveHotSvg, new Size(20, 20)),
            ToolTip = Localization.LocalizeString("Export...", 1271)
        };
        // Exports the grid's current selection to a .pat file.
        m_export_button.Click += OnExportHatchesClick;

        // Index 0 sorts by name; index 1 lists model-distance patterns first and then sorts by
        // name. FilterHatchPatterns reads SelectedIndex directly, and the context menu toggles it.
        m_dd_sort_by = new DropDown();
        m_dd_sort_by.Items.Add(Localization.LocalizeString("Name A-Z", 2107));
        m_dd_sort_by.Items.Add(Localization.LocalizeString("Scaling Type > Name", 2108));
        m_dd_sort_by.SelectedIndex = 0;
        m_dd_sort_by.SelectedIndexChanged += (_, _) => DebouncedGridUpdate();

        // Enter accepts only when a pattern is selected and the search box does not have focus, so
        // Enter inside the search box is left to the box. Any other key moves focus to the search
        // box so typing filters the list.
        KeyDown += (_, e) =>
        {
            // Enter accepts the selected pattern unless the search box has focus.
            if (e.Key == Keys.Enter)
            {
                if (m_txt_search != null && m_txt_search.HasFocus)
                    return;
                if (m_hatch_grid != null && m_hatch_grid.SelectedPattern != null)
                {
                    e.Handled = true;
                    AcceptRequested?.Invoke(this, EventArgs.Empty);
                }
                return;
            }
            if (!m_txt_search.HasFocus)
                m_txt_search.Focus();
        };

        // Create the HatchGrid control
        m_hatch_grid = new HatchGrid(m_filter_collection.Cast<object>().ToList(), m_document.RuntimeSerialNumber, selectedHatchItem?.HatchPattern)
        {
            MinimumSize = new Size(160, 120),
        };
        // Set after construction. The grid was built from a snapshot list of the current filter
        // items and from the preselected pattern.
        m_hatch_grid.AllowMultiSelection = m_allow_multi_selection;
        m_hatch_grid.IsLibraryMode = m_is_library_mode;
        m_hatch_grid.AllowRename = false;
        // Single route by which grid selection changes reach m_selected_item, SelectedHatchItems
        // and OnHatchItemSelected.
        m_hatch_grid.OnPatternsSelected += OnPatternsSelected;
        
        // Double-click accepts only once OnPatternsSelected has resolved a selection, so
        // double-clicking before anything is resolved does nothing.
        m_hatch_grid.MouseDoubleClick += (_, _) =>
        {
            if (m_pattern_selected)
                AcceptRequested?.Invoke(this, EventArgs.Empty);
        };

        // Mouse.Position is in screen coordinates, so it is converted to grid coordinates before
        // the context menu is positioned on the grid.
        m_hatch_grid.MouseDown += (_, e) =>
        {
            if (e.Buttons == MouseButtons.Alternate)
            {
                var screenPos = Mouse.Position;
                var hatchGridPos = m_hatch_grid.PointFromScreen(screenPos);
                ShowContextMenu(hatchGridPos);
            }
            else if (m_is_popup_mode && e.Buttons == MouseButtons.Primary && m_pattern_selected == true)
            {
                // In popup mode a primary click accepts whenever a selection has already been
                // resolved, so one click both picks and closes.
                AcceptRequested?.Invoke(this, EventArgs.Empty);
            }
        };

        // Enter accepts when the grid has a selection. Any other key, or Enter with nothing
        // selected, moves focus to the search box so the keystroke feeds the filter.
        m_hatch_grid.KeyDown += (_, e) =>
        {
            // Enter accepts the selected pattern
            if (e.Key == Keys.Enter)
            {
                if (m_hatch_grid.SelectedPattern != null)
                {
                    e.Handled = true;
                    AcceptRequested?.Invoke(this, EventArgs.Empty);
                    return;
                }
            }
            m_txt_search.Focus();
        };

        // Small bitmap for the None item that this button sends to listeners.
        var size = new Size(64, 20);
        var none_bmp = HatchGrid.GetNoneBitmap(size);
        var noneButton = new Button { Text = " " + m_no_hatch_pattern + " " };
        // Sends a made-up item with no HatchPattern and an unset index, then accepts. Listeners
        // can tell it from a real pattern by the None flag or by that index.
        noneButton.Click += (_, _) =>
        {
            None = true;
            OnHatchItemSelected?.Invoke(this, new HatchItem
            {
                GeneratePreview = true,
                Name = m_none,
                Image = none_bmp,
                HatchIndex = RhinoMath.UnsetIntIndex
            });
            AcceptRequested?.Invoke(this, EventArgs.Empty);
        };

        var noneButtonLayout = new TableLayout
        {
            Spacing = new Size(8, 0),
            Padding = new Padding(0, 0, 10, 0),
            Rows = { new TableRow(new TableCell(noneButton)) }
        };
        // Exposed to the host rather than added to mainLayout, so the host decides where the None
        // button sits.
        NoneButtonHost = noneButtonLayout;

        // Load plane icon bitmaps for segmented control
        var layoutBitmap = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.Svg_layoutUnitsSvg, new Size(18, 18));
        // Both icons are requested at 18 by 18, the size CreateAllUnitsIcon uses for its canvas
        // height.
        var modelBitmap  = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.Svg_modelUnitsSvg, new Size(18, 18));
        
        // Create combined icon with model icon overlaid on top of layout icon
        var allIcon = CreateAllUnitsIcon(layoutBitmap, modelBitmap);

        // Create a FilterButton control, that filters the HatchGrid by Two States (Model_Space and Layout_Space)
        m_filter_button = new SegmentedStateButton();
        // The labels differ by mode, but both modes add the segments in the same order, All,
        // Layout, Model, matching the indices 0, 1 and 2 that FilterHatchPatterns checks.
        if (m_is_library_mode)
        {
            m_filter_button.AddSegment(Localization.LocalizeString("All Hatches", 3033), allIcon);
            m_filter_button.AddSegment(Localization.LocalizeString("Layout Units (Drafting)", 3032), layoutBitmap);
            m_filter_button.AddSegment(Localization.LocalizeString("Model Units", 5405), modelBitmap);
        }
        else
        {
            m_filter_button.AddSegment(Localization.LocalizeString("All", 3839), allIcon);
            m_filter_button.AddSegment(Localization.LocalizeString("Layout", 2074), layoutBitmap);
            m_filter_button.AddSegment(Localization.LocalizeString("Model", 3838), modelBitmap);
        }
        
        // Initialize filter state from session memory or selected pattern
        int initialFilterIndex = m_session_view_filter is >= 0 and <= 2 ? m_session_view_filter : 0;
        // With no preselected item the session value is used. With a preselected pattern and a
        // session value other than All, the pattern's units choose the index: model-distance
        // patterns give 0 (All), others give 1 (Layout). For example, session 2 with a layout
        // pattern gives 1, and session 1 with a model pattern gives 0. A session value of 0 keeps
        // All.
        int defaultFilterIndex;
        if (selectedHatchItem == null)
        {
            defaultFilterIndex = initialFilterIndex is >= 0 and <= 2 ? initialFilterIndex : 0;
        }
        else
        {
            var hatchPattern = selectedHatchItem.HatchPattern;
            if (hatchPattern != null && initialFilterIndex != 0)
            {
                defaultFilterIndex = hatchPattern.AlwaysModelDistances ? 0 : 1;
            }
            else
            {
                defaultFilterIndex = initialFilterIndex;
            }
        }

        // Only apply selected-pattern/session override in picker mode, not library mode
        if (m_is_popup_mode)
        {
            // Corrects only Layout or Model mismatches: a model pattern under Layout moves to
            // Model (2), and a layout pattern under Model moves to Layout (1). All (0) is left
            // unchanged.
            if (selectedHatchItem?.HatchPattern is HatchPattern defaultHatch)
            {
                if (defaultHatch.AlwaysModelDistances && defaultFilterIndex == 1)
                    defaultFilterIndex = 2;
                else if (!defaultHatch.AlwaysModelDistances && defaultFilterIndex == 2)
                    defaultFilterIndex = 1;
            }
        }

        // Applied before the change handler below is attached, so this initial choice does not
        // overwrite the session value.
        m_filter_button.SetSelectedIndex(defaultFilterIndex, false);
        // Stores the user's choice in the static session field before refiltering, so the next
        // panel opens on the same segment.
        m_filter_button.SelectedIndexChanged += (_, _) =>
        {
            // Remember user's choice for this session
            m_session_view_filter = m_filter_button.SelectedIndex;
            DebouncedGridUpdate();
        };

        // Top toolbar row. Its contents depend on the mode, and the search box takes the remaining
        // width in both modes.
        var layout= new TableLayout
        {
            Spacing = new Size(2, 2),
            Padding = new Padding(2, 2, 2, 0)
        };

        // Library mode shows import, export and search; the other mode shows the browse button and
        // search.
        if (m_is_library_mode)
        {
            var toolRow = new TableRow(
                new TableCell(m_import_button, false),
                new TableCell(m_export_button, false),
                new TableCell(m_txt_search, true));
            layout.Rows.Add(toolRow);
        }
        else
        {
            var toolRow = new TableRow(
                new TableCell(plusButton, false),
                new TableCell(m_txt_search, true));
            layout.Rows.Add(toolRow);
        }

        // Wraps the grid to give it the list background colour.
        var gridPanel = new Panel
        {
            BackgroundColor = ThemeSettings.Content.List.Enabled.Background,
            Content = m_hatch_grid
        };

        // Row 3 - Footer (TableCell-based)
        var footerLayout = new TableLayout
        {
            Spacing = new Size(0, 0)
        };
        // The filter bar keeps its preferred width on the left, and the empty scaled cell takes
        // the rest of the row.
        footerLayout.Rows.Add(new TableRow(
            new TableCell(m_filter_button, false),          // left-aligned, fixed width
            new TableCell(null, true)                        // spacer to push right
        ));

        // Padding is (0,2,0,0), so Padding.Horizontal is 0. If the filter bar prefers 150 px, this
        // gives max(154, 160) = 160, the grid's minimum width.
        MinimumContentWidth = Math.Max(m_filter_button.PreferredWidth + Padding.Horizontal + 4, m_hatch_grid.MinimumSize.Width);

        var mainLayout = new TableLayout
        {
            Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
            Padding = new Padding(0, 0, 0, 0)
        };
        // Rows from top to bottom: toolbar, grid, footer. Only the grid row scales height, so
        // extra height goes to the grid.
        mainLayout.Rows.Add(new TableRow(new TableCell(layout, true)));
        mainLayout.Rows.Add(new TableRow(new TableCell(gridPanel))
        {
            ScaleHeight = true
        });
        mainLayout.Rows.Add(new TableRow(new TableCell(footerLayout, false)));
        // Library mode uses 8 px of vertical spacing between rows instead of the panel default.
        if (m_is_library_mode)
        {
            mainLayout.Spacing = new Size(2, 8);
        }

        // Shows the preselected pattern at once. The debounced update then restores it by name
        // from m_selected_item, which the constructor set to the same item.
        m_hatch_grid.SelectedPattern = selectedHatchItem?.HatchPattern;

        // Create initial preview images (ONCE, after the grid is fully initialized)
        DebouncedGridUpdate();

        // The first refilter is already scheduled and runs 250 ms later, after the layout has been
        // returned and assigned.
        return mainLayout;
    }

    /// <summary>
    /// Library mode only. The picked pattern is not added to the document or to the grid's
    /// collections; it is only passed to listeners, and then the host is asked to accept.
    /// </summary>
    private void OnImportSingleHatchClick(object? sender, EventArgs e)
    {
        // Guard for direct calls; CreateUi wires this handler only in library single-selection
        // mode.
        if (!m_is_library_mode)
            return;

        // Returns null when the user cancels, the file has no patterns or an exception is
        // reported, and in all these cases nothing is raised.
        var hatchItem = ImportSingleHatch();
        if (hatchItem == null)
            return;

        // Update grid so the new pattern is highlighted and scrolled into view
        m_selected_item = hatchItem;
        OnHatchItemSelected?.Invoke(this, hatchItem);

        // Close dialog if this is a picker/modal usage
        AcceptRequested?.Invoke(this, EventArgs.Empty);
    }

    private void OnImportMultipleHatchesClick(object? sender, EventArgs e)
    {
        // Library multi-selection only, matching how CreateUi and the context menu wire it.
        if (!m_is_library_mode || !m_allow_multi_selection)
            return;

        var hatchItems = ImportMultipleHatches();
        // An empty list means the user confirmed the import list with nothing checked; that is
        // treated the same as cancelling.
        if (hatchItems == null || hatchItems.Count == 0)
            return;

        // Update grid so the new pattern(s) are highlighted and scrolled into view
        m_selected_item = hatchItems.Last();
        // The last checked pattern becomes the primary item, and the whole list goes to
        // SelectedHatchItems for the host to read after AcceptRequested.
        SelectedHatchItems = hatchItems;
        OnHatchItemSelected?.Invoke(this, m_selected_item);

        // Close dialog if this is a picker/modal usage
        AcceptRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Skips a borderless popup and uses that popup's owner instead, so modal dialogs are not
    /// parented to a window that is closing. Then falls back to MainWindowForOwner and finally
    /// MainWindow.
    /// </summary>
    private Window ResolveOwner()
    {
        var owner = ParentWindow;
        if (owner is HatchGridPopupBorderless)
            owner = owner.Owner;
        if (owner is null)
            owner = RhinoEtoApp.MainWindowForOwner;
        return owner ?? RhinoEtoApp.MainWindow;
    }

    /// <summary>
    /// Opens the picker UI to let users browse/select additional hatch patterns from SDK/document sources.
    /// Returns the selected pattern as a <see cref="HatchItem"/> so it can be embedded in the current grid.
    /// </summary>
    private HatchItem? BrowseForPattern()
    {
        // For popup content, close the popup and use the popup's owner as the modal owner.
        var popup = ParentWindow as HatchGridPopupBorderless;
        // Resolved before the popup closes, because ResolveOwner reads ParentWindow, which is the
        // popup itself.
        var ownerForModal = ResolveOwner();
        // Closes the popup first so the modal picker is not layered under it.
        popup?.CloseWithoutCancel();

        // A separate picker dialog, opened with no preselected item, on the same document.
        var dlg = new HatchGridPopupDialog(null, m_document, false, false);

        if (dlg.ShowModal(ownerForModal) != Result.Success)
            return null;

        // The None item built here matches the one CreateUi inserts when ShowNoneButton is set,
        // and it is returned without touching the document.
        if (dlg.None)
        {
            var none_bmp = HatchGrid.GetNoneBitmap(new Size(120,120));
            return new HatchItem
            {
                Name = m_no_hatch_pattern,
                Image = none_bmp,
                HatchPattern = new HatchPattern { Name = m_no_hatch_pattern },
                HatchIndex = RhinoMath.UnsetIntIndex
            };
        }

        var picked = dlg.SelectedHatchItem;
        // A missing or invalid pattern ends the browse with no selection.
        if (picked?.HatchPattern == null || !picked.HatchPattern.IsValid)
            return null;

        // Ensure it exists in the doc so grid rendering + modification works reliably.
        var ensured = EnsurePatternExists(picked.HatchPattern);
        // Collections are rebuilt only when the pattern now has a table entry; a null result
        // leaves the grid unchanged.
        if (ensured != null)
            RefreshHatchCollectionsAfterAdd(); // appends to collections (doesn't rebuild dropdown)

        return ensured;
    }

    /// <summary>
    /// Replaces both collections with every live, non-reference document pattern sorted by name.
    /// Any None entry is dropped, and the search and unit filter no longer apply until the next
    /// debounced update. In library mode the list also switches from the defaults to the document
    /// table.
    /// </summary>
    private void RefreshHatchCollectionsAfterAdd()
    {
        // Recompute SDK + Document lists, keep current grid/ dropdown
        m_hatch_collection = new ObservableCollection<HatchItem>(
            m_document.HatchPatterns
                .Where(h => !h.IsDeleted && !h.IsReference)
                .OrderBy(h => h.Name)
                .Select(h => new HatchItem
                {
                    Name = h.Name,
                    HatchPattern = h,
                    AlwaysModelDistances = h.AlwaysModelDistances
                }).ToList());

        // New wrapper over the rebuilt list; older references to m_filter_collection keep pointing
        // at the previous list.
        m_filter_collection = new FilterCollection<HatchItem>(m_hatch_collection);
        m_filter_collection.Refresh();

        // Update grid items
        if (m_hatch_grid != null)
        {
            // The grid gets a fresh snapshot list, and previews are regenerated for the new items.
            m_hatch_grid.HatchItems = m_filter_collection.Cast<object>().ToList();
            m_hatch_grid.RefreshPreviewImages();
        }
    }

    /// <summary>
    /// Looks up the pattern by name first so an existing table entry is reused instead of being
    /// added twice; otherwise adds src. The returned item wraps the table's own instance at that
    /// index, not src, so later edits affect the document. A negative index from Add returns null.
    /// </summary>
    private HatchItem? EnsurePatternExists(HatchPattern src)
    {
        if (src == null || !src.IsValid)
            return null;

        // 1) Prefer existing doc pattern by name (safe editing of SDK copies)
        var existing = m_document.HatchPatterns.FindName(src.Name);
        int index = -1;

        if (existing != null)
        {
            // Use the existing doc pattern as the target of edits
            index = existing.Index;
        }
        else
        {
            // 2) This IS the most reliable way to make SDK patterns editable:
            index = m_document.HatchPatterns.Add(src);
        }

        if (index < 0)
            return null;

        // Reads the pattern back from the table so the item points at the document's instance even
        // when src was a copy from a file or the defaults.
        var doc_pattern = m_document.HatchPatterns[index];

        // Return a VM that always targets the document pattern instance.
        return new HatchItem
        {
            Name = doc_pattern.Name,
            HatchPattern = doc_pattern,
            AlwaysModelDistances = doc_pattern.AlwaysModelDistances
        };
    }

    /// <summary>
    /// Only Yes goes on; both No and Cancel return without changes.
    /// </summary>
    void OnReloadHatchesClick(object? sender, EventArgs e)
    {
        var result = Dialogs.ShowMessage(
            Localization.LocalizeString("Would you like to add Rhino's default Hatch Patterns?", 1756),
            string.Empty, ShowMessageButton.YesNoCancel, ShowMessageIcon.Question);

        if (result != ShowMessageResult.Yes)
            return;

        // previousIndex stays 0 when nothing is selected or when the selection is the first item.
        // In both cases the code below selects the last item instead of restoring the old one.
        string? selected_pattern_name = null;
        int previousIndex = 0;

        // Capture previous selection index and name
        if (m_hatch_grid != null && m_hatch_grid.SelectedPattern != null)
        {
            var selectedPattern = m_hatch_grid.SelectedPattern;
            selected_pattern_name = selectedPattern.Name;

            if (selected_pattern_name != null)
            {
                // Find index of previous selection in pre-import list
                var previousItem = m_hatch_grid.HatchItems
                    .OfType<HatchItem>()
                    .FirstOrDefault(c => c.HatchPattern.Name.Equals(selected_pattern_name));
                if (previousItem != null)
                {
                    previousIndex = m_hatch_grid.HatchItems.OfType<HatchItem>().ToList().IndexOf(previousItem);
                }
            }
        }

        // Writes the default patterns into the document table; everything after this rebuilds the
        // UI from that table.
        HatchGrid.LoadDefaultHatchPatterns(m_document, true);

        // ResetFiltersAndReload shows the unfiltered list and schedules a refilter.
        // GetDocumentHatches refills m_hatch_collection in place with items that lack
        // AlwaysModelDistances, which is why the next line builds it again with that flag set.
        ResetFiltersAndReload();
        GetDocumentHatches();

        // Final source list: live, non-reference patterns sorted by name, each carrying its
        // AlwaysModelDistances value for the unit filter.
        m_hatch_collection = new ObservableCollection<HatchItem>(m_document.HatchPatterns.Where(h => !h.IsDeleted && !h.IsReference).OrderBy(h => h.Name).Select(h => new HatchItem { Name = h.Name, AlwaysModelDistances = h.AlwaysModelDistances, HatchPattern = h }).ToList());

        m_filter_collection = new FilterCollection<HatchItem>(m_hatch_collection);
        // Refreshed so the new wrapper reflects the list before the grid copies it.
        m_filter_collection.Refresh();

        if (m_hatch_grid != null)
        {
            m_hatch_grid.HatchItems = m_filter_collection.Cast<object>().ToList();
            m_hatch_grid.RefreshPreviewImages();
        }
        // Raised with null arguments; listeners should rely only on the sender.
        OnHatchesImported?.Invoke(this, null!);

        // Restore the same selected pattern by name and scroll/center
        if (previousIndex > 0 && m_hatch_grid != null)
        {
            // Matched by name because the table's pattern instances may differ from those captured
            // before the reload.
            var restoreItem = m_hatch_grid.HatchItems
                .OfType<HatchItem>()
                .ToList()
                .FirstOrDefault(c => c.HatchPattern.Name.Equals(selected_pattern_name));

            if (restoreItem != null)
            {
                // Include any existing preselected pattern
                m_hatch_grid.SetSelectedPatterns(new List<HatchPattern> { restoreItem.HatchPattern! });
                // Scrolls the restored selection into view.
                m_hatch_grid.ScrollToSelectedPattern(false);
            }
        }
        else if (m_hatch_grid != null && m_filter_collection.Count > 0)
        {
            // If feels better to land on the last(e.g., most recently loaded) pattern when searching SDK/Document
            var lastItem = m_filter_collection.LastOrDefault();
            if (lastItem != null)
                m_hatch_grid.SetSelectedPatterns(new List<HatchPattern> { lastItem.HatchPattern! });
        }

        // Redraws the views so objects that use the reloaded patterns update.
        m_document.Views.Redraw();
    }

    /// <summary>
    /// Same capture, rebuild and restore steps as the reload handler, with ImportHatches as the
    /// middle step.
    /// </summary>
    void OnImportHatchesClick(object? sender, EventArgs e)
    {
        string? selected_pattern_name = null;
        // Zero means no restore below: either nothing was selected or it was the first item.
        int previousIndex = 0;

        // Capture previous selection index and name
        if (m_hatch_grid != null && m_hatch_grid.SelectedPattern != null)
        {
            var selectedPattern = m_hatch_grid.SelectedPattern;
            selected_pattern_name = selectedPattern.Name;

            if (selected_pattern_name != null)
            {
                // Find index of previous selection in pre-import list
                var previousItem = m_hatch_grid.HatchItems
                    .OfType<HatchItem>()
                    .FirstOrDefault(c => c.HatchPattern.Name.Equals(selected_pattern_name));
                if (previousItem != null)
                {
                    previousIndex = m_hatch_grid.HatchItems.OfType<HatchItem>().ToList().IndexOf(previousItem);
                }
            }
        }

        // Clears any search or unit filter and refills from the table so the import works against
        // the full current list.
        ResetFiltersAndReload();
        GetDocumentHatches();

        // Before opening the dialog, ensure the previous selection is preserved so that
        // after import/close the code can restore selection via SelectedPattern.
        var previouslySelected = m_hatch_grid != null
            ? m_hatch_grid.HatchItems.OfType<HatchItem>().ToList().FirstOrDefault(c => c.HatchPattern.Name.Equals(selected_pattern_name))
            : null;
        // Puts the prior selection back on the grid before the file dialog opens, because the
        // reset above replaced the grid's items.
        if (previouslySelected != null && m_hatch_grid != null)
        {
            m_hatch_grid.SelectedPattern = previouslySelected.HatchPattern;
        }

        // Shows the file dialog, resolves name conflicts and writes to the document; a cancel at
        // any point leaves the table unchanged.
        ImportHatches();

        // Rebuilt from the table after the import so items added or modified by ImportHatches
        // appear with their unit flag.
        m_hatch_collection = new ObservableCollection<HatchItem>(m_document.HatchPatterns.Where(h => !h.IsDeleted && !h.IsReference).OrderBy(h => h.Name).Select(h => new HatchItem { Name = h.Name, AlwaysModelDistances = h.AlwaysModelDistances, HatchPattern = h }).ToList());

        m_filter_collection = new FilterCollection<HatchItem>(m_hatch_collection);
        m_filter_collection.Refresh();

        if (m_hatch_grid != null)
        {
            m_hatch_grid.HatchItems = m_filter_collection.Cast<object>().ToList();
            m_hatch_grid.RefreshPreviewImages();
        }
        // Raised with null arguments even when the user cancelled the import.
        OnHatchesImported?.Invoke(this, null!);

        // Restore the same selected pattern by name and scroll/center
        if (previousIndex > 0 && m_hatch_grid != null)
        {
            // Matched by name because a replaced pattern can have a new instance under the same
            // name.
            var restoreItem = m_hatch_grid.HatchItems
                .OfType<HatchItem>()
                .ToList()
                .FirstOrDefault(c => c.HatchPattern.Name.Equals(selected_pattern_name));

            if (restoreItem != null)
            {
                // Keep the selection list initialized so handlers won't NullRef if they UpdateGrid()
                m_hatch_grid.SetSelectedPatterns(new List<HatchPattern> { restoreItem.HatchPattern! });
                m_hatch_grid.ScrollToSelectedPattern(false);
                // Returns after restoring, so the fallback to the last item does not override the
                // restored selection.
                return;
            }
        }
        else if (m_hatch_grid != null && m_filter_collection.Count > 0)
        {
            // If feels better to land on the last(e.g., most recently loaded) pattern when searching SDK/Document
            var lastItem = m_filter_collection.LastOrDefault();
            if (lastItem != null)
                m_hatch_grid.SetSelectedPatterns(new List<HatchPattern> { lastItem.HatchPattern! });
        }
    }

    void OnExportHatchesClick(object? sender, EventArgs e)
    {
        // Button entry point; the context menu calls ExportSelectedHatches directly.
        ExportSelectedHatches();
    }

    private void ExportSelectedHatches()
    {
        // Exports whatever the grid has selected, which can be several patterns in multi-selection
        // mode.
        var selectedPatterns = m_hatch_grid?.SelectedPatterns;
        if (selectedPatterns == null || selectedPatterns.Count == 0)
            return;

        // Copies each live selected pattern before the window closes, so the export does not
        // depend on the grid's instances.
        var patterns = selectedPatterns
            .Where(p => p != null && !p.Disposed)
            .Select(p => new HatchPattern(p))
            .ToList();
        if (patterns.Count == 0)
            return;

        // Closes the hosting window first, then opens the save dialog through AsyncInvoke so it
        // appears only after the close has been handled.
        ParentWindow?.Close();

        Application.Instance.AsyncInvoke(() => ExportPatternsToFile(patterns));
    }

    private void ExportPatternsToFile(List<HatchPattern> patterns)
    {
        if (patterns == null || patterns.Count == 0)
            return;

        try
        {
            // One pattern suggests its own name as the file name; several suggest "HatchPatterns".
            var saveFileDialog = new SaveFileDialog
            {
                Title = Localization.LocalizeString("Export Hatch Pattern", 5457),
                FileName = patterns.Count == 1 ? patterns[0]?.Name : "HatchPatterns"
            };
            saveFileDialog.Filters.Add(new FileFilter
            {
                Name = Localization.LocalizeString("Hatch Pattern Files (*.pat)", 1826),
                Extensions = new[] { Localization.LocalizeString("*.pat", 1827) }
            });

            // Parented to the main window, because the window that held this panel has already
            // been closed.
            var result = saveFileDialog.ShowDialog(RhinoEtoApp.MainWindow);
            if (result != DialogResult.Ok)
                return;

            // On success the path is written to the command line; a false result shows an error
            // box. Exceptions are reported instead of being passed to the caller.
            if (HatchPattern.WriteToFile(saveFileDialog.FileName, patterns))
            {
                RhinoApp.WriteLine(patterns.Count == 1
                    ? string.Format(Localization.LocalizeString("Exported hatch pattern to {0}", 5458), saveFileDialog.FileName)
                    : string.Format(Localization.LocalizeString("Exported {0} hatch patterns to {1}", 5459), patterns.Count, saveFileDialog.FileName));
            }
            else
            {
                Dialogs.ShowMessage(
                    string.Format(Localization.LocalizeString("Unable to write the hatch pattern file \"{0}\".", 5460), saveFileDialog.FileName),
                    Localization.LocalizeString("Export Hatch Pattern", 5461),
                    ShowMessageButton.OK,
                    ShowMessageIcon.Error);
            }
        }
        catch (Exception ex)
        {
            // Any exception during the dialog or the write ends up here; nothing is re-thrown.
            HostUtils.DebugString("Exception caught during hatch export");
            Rhino.Runtime.HostUtils.ExceptionReport(ex);
        }
    }

    /// <summary>
    /// Draws both 18 px icons on a 32 by 18 canvas, with layout at x 0 and model at x 10. The model
    /// icon therefore covers pixels 10 to 17 of the layout icon, an 8 px overlap, and ends at x 28.
    /// Returns null when either source is missing.
    /// </summary>
    private Bitmap CreateAllUnitsIcon(Bitmap layoutSvg, Bitmap modelSvg)
    {
        if (layoutSvg == null || modelSvg == null)
            return null;

        int width = 32;  // Slightly wider than both icons combined
        int height = 18; // Height of the icons

        // 32-bit RGBA keeps transparency, so the layout icon stays visible where the model icon is
        // clear.
        var bmp = new Bitmap(new Size(width, height), PixelFormat.Format32bppRgba);

        using (var gfx = new Graphics(bmp))
        {
            int modelOffsetX = 10;
            int modelOffsetY = 0;

            // Draw Layout SVG first
            gfx.DrawImage(layoutSvg, 0, modelOffsetY);

            // Then overlay Model SVG
            gfx.DrawImage(modelSvg, modelOffsetX, modelOffsetY);

            // Returning inside the using block disposes the Graphics object but keeps the bitmap.
            return bmp;
        }
    }

    /// <summary>
    /// In single-selection mode the item is found by name among the visible items, using the last
    /// match. In multi-selection mode each pattern is found by reference equality, and patterns not
    /// in the visible list are dropped. Either way m_pattern_selected is reset first, so any early
    /// return leaves accept disabled.
    /// </summary>
    void OnPatternsSelected(object? sender, List<HatchPattern> patterns)
    {
        // Single-select: grid already returns the single pattern in `patterns`.
        if (!m_allow_multi_selection)
        {
            // Cleared first so each early return below leaves the double-click and popup-click
            // accept paths disabled.
            m_pattern_selected = false;

            if (patterns == null || patterns.Count == 0)
                return;

            // Use the last one we were asked to show (typically the initial preselect).
            var primary = patterns.LastOrDefault();
            if (primary == null || primary.Disposed)
                return;

            // Resolve the UI item (robust against race conditions when library is still loading).
            var item = m_filter_collection.LastOrDefault(h => h.Name == primary.Name);
            // A pattern filtered out of the visible list, or with a name no visible item has, ends
            // here without raising an event.
            if (item == null)
                return;

            m_selected_item = item;
            m_pattern_selected = true;

            OnHatchItemSelected?.Invoke(this, m_selected_item);
            return;
        }

        // --- Multi-select mode (library) ---
        m_pattern_selected = false;

        if (patterns == null || patterns.Count == 0)
            return;

        // Matched by reference against the visible items, so patterns hidden by the current filter
        // are not counted.
        var selectedItems = patterns
            .Select(p => m_filter_collection.FirstOrDefault(h => h.HatchPattern == p))
            .Where(x => x != null)
            .ToList();

        if (selectedItems.Count == 0)
            return;

        // Keep “primary” selection as the most recently added (last from update).
        m_selected_item = selectedItems.Last();
        // Set only after at least one pattern has matched, so accept needs a real item.
        m_pattern_selected = true;

        // Always true on this path, because single-selection mode returned above.
        if (m_allow_multi_selection)
            SelectedHatchItems = selectedItems;
    
        OnHatchItemSelected?.Invoke(this, m_selected_item);
    }

    /// <summary>
    /// Debounced update that waits for user to stop toggling before refreshing the grid.
    /// </summary>
    private void DebouncedGridUpdate()
    {
        // Cancelling the previous source makes its pending Task.Delay throw TaskCanceledException,
        // which the catch below absorbs. For example, three keystrokes 100 ms apart produce one
        // refilter, 250 ms after the last keystroke.
        m_grid_update_debounce_token?.Cancel();
        m_grid_update_debounce_token = new CancellationTokenSource();
        var token = m_grid_update_debounce_token.Token;

        // Wait 250ms, then update if not cancelled
        _ = Task.Run(async () =>
        {
            try
            {
                // The delay runs on a worker thread; only the work inside Invoke below touches
                // controls.
                await Task.Delay(250, token);
                if (!token.IsCancellationRequested)
                {
                    // Marshal back to UI thread for Eto controls
                    Eto.Forms.Application.Instance.Invoke(() =>
                    {
                        // The panel may close during the delay, so a disposed grid ends the
                        // update.
                        if (m_hatch_grid.IsDisposed)
                            return;
                        // Preserve current selection by name while filtering/sorting
                        string? selected_name = this.SelectedHatchItem?.HatchPattern?.Name;

                        // FilterHatchPatterns already pushes the new list to the grid; the next
                        // line passes the collection itself again.
                        FilterHatchPatterns();
                        m_hatch_grid.SetVisibleHatchItems(m_filter_collection);

                        // With an empty search box the previous item is reselected by name if it
                        // is still visible. With search text, or with no previous item, the first
                        // visible match is selected so Enter picks the top result. If the previous
                        // item has been filtered out, the selection is left as it is.
                        if (!string.IsNullOrEmpty(selected_name) && string.IsNullOrEmpty(m_txt_search.Text))
                        {
                            var match = m_hatch_grid.HatchItems
                                .OfType<HatchItem>()
                                .ToList()
                                .FirstOrDefault(c => c.HatchPattern.Name.Equals(selected_name));
                            if (match != null)
                                m_hatch_grid.SelectedPattern = match.HatchPattern;
                        }
                        else
                        {
                            m_hatch_grid.SelectedPattern = m_filter_collection.FirstOrDefault()?.HatchPattern;
                        }
                        // Keeps the selection in view after the item list changes.
                        m_hatch_grid.ScrollToSelectedPattern(false);
                    });
                }
            }
            catch (TaskCanceledException)
            {
                // Expected when user continues clicking
            }
        });
    }

    /// <summary>
    /// Menu contents depend on mode and filter state. Browse appears only outside library mode; the
    /// sort option appears only when the Model filter (index 2) is active. The preview toggles
    /// change static HatchGrid settings, so they affect every grid.
    /// </summary>
    private void ShowContextMenu(PointF location)
    {
        var contextMenu = new ContextMenu();

        var browseItem = new ButtonMenuItem
        {
            Text = Localization.LocalizeString("Browse Additional Patterns", 4375),
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_AddHatchPatternSvg, new Size(16, 16))
        };
        browseItem.Click += OnBrowseForPatterns;

        var importItem = new ButtonMenuItem
        {
            Text = Localization.LocalizeString("Import...", 2102),
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, new Size(16, 16))
        };
        // Matches the toolbar wiring in library multi-selection mode; all other cases use the menu
        // import, which writes to the document and accepts.
        if (m_is_library_mode && m_allow_multi_selection)
        {
            importItem.Click += OnImportMultipleHatchesClick;
        }
        else
        {
            // The returned item is discarded here; ImportHatchFromMenu raises the events itself.
            importItem.Click += (sender, args) => ImportHatchFromMenu();
        }

        var exportItem = new ButtonMenuItem
        {
            Text = Localization.LocalizeString("Export...", 1271),
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemSaveHotSvg, new Size(16, 16))
        };
        // Same export path as the toolbar button, including closing the hosting window.
        exportItem.Click += (sender, args) => ExportSelectedHatches();

        // Pattern unit icon toggle
        var overlayItem = new Eto.Forms.CheckMenuItem
        {
            Text = Localization.LocalizeString("Previews Show Pattern Unit Icon", 2104),
            Checked = HatchGrid.DrawSpaceOverlayGlyph
        };
        // Flips a static setting shared by all grids, then regenerates only this grid's previews.
        overlayItem.Click += (_, _) =>
        {
            HatchGrid.DrawSpaceOverlayGlyph = !HatchGrid.DrawSpaceOverlayGlyph;
            m_hatch_grid.ReloadPatternPreviews();
        };

        var colorOutlineItem = new Eto.Forms.CheckMenuItem
        {
            Text = Localization.LocalizeString("Previews Show Pattern Unit Outline Color", 2105),
            Checked = HatchGrid.DrawColorOutline
        };
        colorOutlineItem.Click += (_, _) =>
        {
            HatchGrid.DrawColorOutline = !HatchGrid.DrawColorOutline;
            m_hatch_grid.ReloadPatternPreviews();
        };

        var sortModelFirstItem = new Eto.Forms.CheckMenuItem
        {
            Text = Localization.LocalizeString("Sort By Pattern Scaling Units", 2106),
            Checked = m_dd_sort_by.SelectedIndex == 1
        };
        // Toggles between name order (0) and model-first order (1), then refilters so the new
        // order takes effect.
        sortModelFirstItem.Click += (_, _) =>
        {
            m_dd_sort_by.SelectedIndex = (m_dd_sort_by.SelectedIndex == 0) ? 1 : 0;
            DebouncedGridUpdate();
        };

        if (!m_is_library_mode)
            contextMenu.Items.Add(browseItem);
        contextMenu.Items.Add(importItem);
        contextMenu.Items.Add(exportItem);
        contextMenu.Items.AddSeparator(0);
        // The sort option is shown only while the Model segment is selected, with its own
        // separator below it.
        if (m_filter_button != null && m_filter_button.SelectedIndex == 2)
        {
            contextMenu.Items.Add(sortModelFirstItem);
            contextMenu.Items.AddSeparator(0);
        }
        contextMenu.Items.Add(colorOutlineItem);
        contextMenu.Items.Add(overlayItem);
        // Shown at the grid-relative point converted in the MouseDown handler.
        contextMenu.Show(m_hatch_grid, location);
    }

    void OnBrowseForPatterns(object? sender, EventArgs e)
    {
        // Null when the browse is cancelled or the pattern could not be added, and in that case
        // nothing is raised.
        var item = BrowseForPattern();
        if (item != null)
        {
            // The popup was already closed inside BrowseForPattern; AcceptRequested tells the host
            // the pick is final.
            m_selected_item = item;
            OnHatchItemSelected?.Invoke(this, item);
            AcceptRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Filters the hatch collection based on the search text, the unit type filter and the sort order.
    /// </summary>
    public void FilterHatchPatterns()
    {
        // Starts from m_hatch_collection each time, so filters never stack. A blank or
        // whitespace-only search disables the text test. Otherwise matching is a lower-case
        // substring test in the current culture: "brick" matches "Brick Wall" and "Cross Brick".
        try
        {
            string? filterText = string.IsNullOrWhiteSpace(m_txt_search.Text)
                ? null
                : m_txt_search.Text.ToLower(CultureInfo.CurrentCulture);

            // Get current filter index from FilterButton: All=0, Non-Model=1, Model-only=2
            int typeIndex = m_filter_button?.SelectedIndex ?? 0;

            // Build combined filter predicate
            var filtered = m_hatch_collection.Where(h => 
            {
                // Null entries are dropped. The unit test runs first, then the name test, and an
                // item must pass both.
                if (h == null) return false;
                bool alwaysModel = h.AlwaysModelDistances;
                // Index 1 keeps patterns without model distances, index 2 keeps only those with
                // them, and any other value keeps all.
                bool typeMatch = typeIndex switch
                {
                    1 => !alwaysModel, // Non-Model
                    2 => alwaysModel, // Model-only
                    _ => true
                };
                if (!typeMatch) return false;
                if (filterText != null)
                {
                    // A null name is treated as empty, so it fails any non-empty search.
                    string name = h.Name ?? string.Empty;
                    if (!name.ToLower(CultureInfo.CurrentCulture).Contains(filterText))
                        return false;
                }
                return true;
            });

            // OrderByDescending on the bool puts true, meaning model distances, first. Ties and
            // the plain order compare names case-insensitively in the current culture.
            var ordered = (m_dd_sort_by.SelectedIndex == 1)
                ? filtered.OrderByDescending(h => h.AlwaysModelDistances).ThenBy(h => h.Name, StringComparer.CurrentCultureIgnoreCase)
                : filtered.OrderBy(h => h.Name, StringComparer.CurrentCultureIgnoreCase);

            // A new wrapper each time; the grid below gets a list copied from it.
            m_filter_collection = new FilterCollection<HatchItem>(ordered.ToList());
            m_filter_collection.Refresh();
            m_hatch_grid.SetVisibleHatchItems(m_filter_collection.Cast<object>().ToList());
            
        }
        catch
        {
            // If filter fails (e.g., invalid pattern), show all items
            m_filter_collection = new FilterCollection<HatchItem>(m_hatch_collection);
            // Fallback shows every source item in its stored order, with no search or unit filter.
            m_filter_collection.Refresh();
            m_hatch_grid.HatchItems = m_filter_collection.Cast<object>().ToList();
        }
    }
    /// <summary>
    /// Shows the full unfiltered list at once, then schedules a refilter that brings the search
    /// text, unit filter and sort order back after 250 ms.
    /// </summary>
    void ResetFiltersAndReload()
    {
        // reset the filter controller
        m_filter_collection.Filter = null;

        // refresh the FilterCollection
        m_filter_collection = new FilterCollection<HatchItem>(m_hatch_collection);

        // update the grid
        m_hatch_grid.HatchItems = m_filter_collection.Cast<object>().ToList();

        // The refilter reads the controls as they are at that time, so the search box and filter
        // segment are not cleared.
        DebouncedGridUpdate();
    }

    /// <summary>
    /// Loads all document hatch patterns and adds them to the collections
    /// </summary>
    private void GetDocumentHatches()
    {
        // Cleared in place, so the new items land in the same ObservableCollection instance.
        m_hatch_collection.Clear();

        // loop thru doc hatches
        foreach (var o in m_document.HatchPatterns.Where(h => !h.IsDeleted && !h.IsReference).OrderBy(h => h.Name))
        {
            // add them to the hatch collection
            m_hatch_collection.Add(new HatchItem { Name = o.Name, HatchPattern = o });
        }

        // Items added here carry only Name and HatchPattern, so until a rebuild sets
        // AlwaysModelDistances the unit filter treats them as layout patterns.
        FilterHatchPatterns();
    }

    /// <summary>
    /// Turns off the popup's AutoClose while the file picker and the import list are open. The
    /// finally block restores it on every exit, including early returns and exceptions. On success
    /// the chosen pattern is written to the document, the grid is rebuilt and the pattern selected,
    /// then the events are raised.
    /// </summary>
    public HatchItem? ImportHatchFromMenu()
    {
        HatchGridPopupBorderless popup = null;
        // Default used by the finally block when no popup was found; it is then left unused.
        bool prevAutoClose = true;

        try
        {
            // If we're currently in a popup/borderless container, keep it open while the file picker is shown.
            popup = ParentWindow as HatchGridPopupBorderless;
            if (popup is not null)
            {
                prevAutoClose = popup.AutoClose;
                // Without this, moving focus to the file picker could close the popup and dispose
                // this panel while the dialog is open.
                popup.AutoClose = false; // don't auto-close while OS file picker is open
            }

            // Index 2 opens on the combined .pat and .3dm filter. Only the file in FileName is
            // read below.
            var dialog = new Eto.Forms.OpenFileDialog
            {
                MultiSelect = true,
                Title = Localization.LocalizeString("Import Hatch Pattern", 1825),
                Filters =
                {
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Rhino 3D Models (*.3dm)", 1793),
                        Extensions = new[] { Localization.LocalizeString("*.3dm", 1794) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Hatch Pattern Files (*.pat)", 1826),
                        Extensions = new[] { Localization.LocalizeString("*.pat", 1827) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Supported Files (*.*)", 1798),
                        Extensions = new[]
                        {
                            Localization.LocalizeString("*.pat", 1828),
                            Localization.LocalizeString("*.3dm", 1801)
                        }
                    }
                },
                CurrentFilterIndex = 2 // Supported Files
            };

            // Owner resolved after the popup's AutoClose has been turned off, so it does not go
            // through a popup that is closing.
            var owner = ResolveOwner();
            var result = dialog.ShowDialog(owner);
            if (result != DialogResult.Ok)
                return null;

            if (!File.Exists(dialog.FileName))
                return null;

            // Read patterns from selected files
            var patterns = HatchPattern.ReadFromFile(dialog.FileName, true);
            if (patterns is null || patterns.Length == 0)
            {
                string str_caption = string.Format(Localization.LocalizeString("Rhino {0} Hatch patterns", 114), RhinoApp.Version.Major);
                _ = Dialogs.ShowMessage(
                    string.Format(Localization.LocalizeString("No hatch patterns found in \"{0}\"", 1859), dialog.FileName),
                    str_caption,
                    ShowMessageButton.OK,
                    ShowMessageIcon.Warning);
                return null;
            }

            // Show import UI (single-select version)
            var importUi = new HatchImportSingleUi(patterns);

            // After the OS dialog is done, parent to the real app window if we came from a popup.
            // If library mode, parent the import UI to the library dialog (ParentWindow), not the OS dialog window
            Window eto_parent_window = RhinoEtoApp.MainWindow;
            // Library mode parents the list to this panel's window; otherwise it uses the owner
            // resolved for the file dialog.
            if (this.m_is_library_mode == true)
            {
                eto_parent_window = this.ParentWindow ?? RhinoEtoApp.MainWindow;
            }
            else
            {
                eto_parent_window = owner;
            }

            // HatchImportSingleUi lets the user choose one pattern from those read from the file.
            var result2 = importUi.ShowModal(eto_parent_window);

            if (result2 != Result.Success)
                return null;

            if (importUi.SelectedPattern is null)
                return null;

            // Turn selected HatchPattern into HatchItem
            var hatchItem = new HatchItem
            {
                Name = importUi.SelectedPattern.Name,
                AlwaysModelDistances = importUi.SelectedPattern.AlwaysModelDistances,
                HatchPattern = importUi.SelectedPattern
            };

            // An invalid pattern returns null before the document is changed.
            if (hatchItem.HatchPattern == null || !hatchItem.HatchPattern.IsValid)
                return null;

            // Reuses a table entry with the same name if there is one, rather than adding a second
            // one.
            var ensured = EnsurePatternExists(hatchItem.HatchPattern);
            if (ensured == null)
                return null;

            // Rebuilds from the table so the new entry shows up, replacing any active filter until
            // the next update.
            RefreshHatchCollectionsAfterAdd();

            // Found by name in the rebuilt list so the grid selection uses the collection's item
            // and not the ensured copy.
            var matchInCollection = m_filter_collection?
                .FirstOrDefault(h => h != null
                    && h.HatchPattern != null
                    && h.HatchPattern.Name == ensured.HatchPattern.Name);

            if (matchInCollection != null)
            {
                m_selected_item = matchInCollection;

                if (m_hatch_grid != null)
                {
                    m_hatch_grid.SetSelectedPatterns(new List<HatchPattern>{ matchInCollection.HatchPattern! });
                    m_hatch_grid.ScrollToSelectedPattern(false);
                }
            }
            else
            {
                // Fallback when the name is not in the rebuilt list, for example for reference
                // patterns that the rebuild leaves out.
                m_selected_item = ensured;
            }

            // Notify any listeners (e.g., popup/picker/library)
            this.OnHatchItemSelected?.Invoke(this, m_selected_item);
            // Raised after selection so the host reads the final item when it closes.
            this.AcceptRequested?.Invoke(this, EventArgs.Empty);

            // Same item that was passed to listeners.
            return m_selected_item;
        }
        catch (Exception ex)
        {
            Rhino.Runtime.HostUtils.DebugString("Exception during single hatch import");
            Rhino.Runtime.HostUtils.ExceptionReport(ex);
            return null;
        }
        finally
        {
            if (popup is not null)
            {
                popup.AutoClose = prevAutoClose;
            }
        }
    }

    /// <summary>
    /// Library-mode import: reads the first selected file, lets the user choose one pattern and
    /// returns it as read from the file, without touching the document or the collections.
    /// Cancellation, an empty file or an exception returns null.
    /// </summary>
    public HatchItem? ImportSingleHatch()
    {
        try
        {
            // Open dialog to select a hatch pattern file
            var dialog = new OpenFileDialog()
            {
                MultiSelect = true,
                Title = Localization.LocalizeString("Import Hatch Pattern", 1825),
                Filters =
                {
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Rhino 3D Models (*.3dm)", 1793),
                        Extensions = new[] { Localization.LocalizeString("*.3dm", 1794) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Hatch Pattern Files (*.pat)", 1826),
                        Extensions = new[] { Localization.LocalizeString("*.pat", 1827) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Supported Files (*.*)", 1798),
                        Extensions = new[]
                        {
                            Localization.LocalizeString("*.pat", 1828),
                            Localization.LocalizeString("*.3dm", 1801)
                        }
                    }
                },
                CurrentFilterIndex = 2  // automatically use "supported files" filter on OpenFileDialog
            };

            // Always parented to the main window, unlike ImportHatchFromMenu.
            var dialog_result = dialog.ShowDialog(RhinoEtoApp.MainWindow);
            
            if (dialog_result != DialogResult.Ok)
                return null;

            if (!File.Exists(dialog.FileName))
                return null;

            // Only FileName is read, even though the dialog allows several files.
            var patterns = HatchPattern.ReadFromFile(dialog.FileName, true);
            if (patterns == null || patterns.Length == 0)
            {
                var caption = string.Format(Localization.LocalizeString("Rhino {0} Hatch patterns", 320), RhinoApp.Version.Major);
                var message = string.Format(Localization.LocalizeString("No hatch patterns found in \"{0}\"", 1859), dialog.FileName);
                Dialogs.ShowMessage(message, caption, ShowMessageButton.OK, ShowMessageIcon.Warning);
                return null;
            }

            // Let the user choose one of the patterns found
            var import_ui = new HatchImportSingleUi(patterns);

            // Library mode parents the choice list to this panel's window and falls back to the
            // main window.
            var parent_window = RhinoEtoApp.MainWindow;
            if (this.m_is_library_mode == true)
            {
                parent_window = this.ParentWindow ?? RhinoEtoApp.MainWindow;
            }
            else
            {
                parent_window = RhinoEtoApp.MainWindow;
            }

            var result = import_ui.ShowModal(parent_window);

            if (result != Result.Success)
                return null;

            if (import_ui.SelectedPattern == null)
                return null;

            // The item wraps the pattern instance read from the file, not a document table entry.
            return new HatchItem
            {
                Name = import_ui.SelectedPattern.Name,
                AlwaysModelDistances = import_ui.SelectedPattern.AlwaysModelDistances,
                HatchPattern = import_ui.SelectedPattern
            };
        }
        catch (Exception ex)
        {
            Rhino.Runtime.HostUtils.DebugString("Exception during single hatch import");
            Rhino.Runtime.HostUtils.ExceptionReport(ex);
            return null;
        }
    }

    /// <summary>
    /// Reads every selected file that exists, joins their patterns into one list and lets the user
    /// check which ones to keep. Returns the checked ones as items without writing them to the
    /// document, or null on cancel, when there are no patterns, or on an exception.
    /// </summary>
    public List<HatchItem>? ImportMultipleHatches()
    {
        try
        {
            // Open dialog to select hatch pattern files
            var dialog = new OpenFileDialog()
            {
                MultiSelect = true,
                Title = Localization.LocalizeString("Import Hatch Pattern", 1825),
                Filters =
                {
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Rhino 3D Models (*.3dm)", 1793),
                        Extensions = new[] { Localization.LocalizeString("*.3dm", 1794) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Hatch Pattern Files (*.pat)", 1826),
                        Extensions = new[] { Localization.LocalizeString("*.pat", 1827) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Supported Files (*.*)", 1798),
                        Extensions = new[]
                        {
                            Localization.LocalizeString("*.pat", 1828),
                            Localization.LocalizeString("*.3dm", 1801)
                        }
                    }
                },
                CurrentFilterIndex = 2  // automatically use "supported files" filter on OpenFileDialog
            };

            // Parented to the main window; the choice list below uses this panel's window instead.
            var dialog_result = dialog.ShowDialog(RhinoEtoApp.MainWindow);
            
            if (dialog_result != DialogResult.Ok)
                return null;

            // Read patterns from selected file
            var patterns_collection = new List<HatchPattern>();
            // Missing files are skipped and files with no patterns add nothing, so only a fully
            // empty result shows the warning.
            foreach (var file in dialog.Filenames)
            {
                if (File.Exists(file))
                {
                    var patterns = HatchPattern.ReadFromFile(file, true);
                    if (patterns != null && patterns.Any())
                    {
                        patterns_collection.AddRange(patterns);
                    }
                }
            }
            
            if (!patterns_collection.Any())
            {
                var caption = string.Format(Localization.LocalizeString("Rhino {0} Hatch patterns", 320), RhinoApp.Version.Major);
                // The message names only FileName, even when several files were chosen.
                var message = string.Format(Localization.LocalizeString("No hatch patterns found in \"{0}\"", 1859), dialog.FileName);
                Dialogs.ShowMessage(message, caption, ShowMessageButton.OK, ShowMessageIcon.Warning);
                return null;
            }

            // Let the user choose which patterns to import
            var import_ui = new HatchImportUi(patterns_collection);

            // Keeps the list in front of the library window that holds this panel.
            var parent_window = this.ParentWindow ?? RhinoEtoApp.MainWindow;

            var result = import_ui.ShowModal(parent_window);

            if (result != Result.Success)
                return null;

            // Return all checked patterns as HatchItems
            return import_ui.HatchCollection
                .Where(h => h.Checked && h.HatchPattern != null)
                .Select(h => new HatchItem
                {
                    Name = h.HatchPattern.Name,
                    AlwaysModelDistances = h.HatchPattern.AlwaysModelDistances,
                    HatchPattern = h.HatchPattern
                })
                .ToList();
        }
        catch (Exception ex)
        {
            Rhino.Runtime.HostUtils.DebugString("Exception during multiple hatch import");
            Rhino.Runtime.HostUtils.ExceptionReport(ex);
            return null;
        }
    }

    /// <summary>
    /// Writes chosen patterns into the document table. Every checked pattern is tested for a
    /// case-insensitive name clash with m_hatch_collection. Clashes go through the conflict dialog
    /// unless an earlier "to all" answer applies. Replacements of non-system patterns modify the
    /// existing table entry; clashes with system patterns are added under a numbered name. A Cancel
    /// in the conflict dialog stops before any table change.
    /// </summary>
    public void ImportHatches()
    {
        try
        {
            // open dialog to select a hatch pattern file
            var dialog = new Eto.Forms.OpenFileDialog()
            {
                MultiSelect = true,
                Title = Localization.LocalizeString("Import Hatch Pattern", 1825),
                Filters =
                {
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Rhino 3D Models (*.3dm)", 1793),
                        Extensions = new[] { Localization.LocalizeString("*.3dm", 1794) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Hatch Pattern Files (*.pat)", 1826),
                        Extensions = new[] { Localization.LocalizeString("*.pat", 1827) }
                    },
                    new FileFilter
                    {
                        Name = Localization.LocalizeString("Supported Files (*.*)", 1798),
                        Extensions = new[]
                        {
                            Localization.LocalizeString("*.pat", 1828),
                            Localization.LocalizeString("*.3dm", 1801)
                        }
                    }
                },
                CurrentFilterIndex = 2
            }; //automatically use "supported files" filter on OpenFileDialog

            // Cancelling here ends the import with no changes.
            var dialog_result = dialog.ShowDialog(RhinoEtoApp.MainWindow);
            // if canceling out of dialog user wont be able to continue
            if (dialog_result != DialogResult.Ok)
                return;

            // abort if no file selected
            if (!dialog.Filenames.Any())
                return;

            // abort if file doesn't exist
            if (!File.Exists(dialog.FileName))
                return;

            // read patterns from selected file
            var patterns_collection = new List<HatchPattern>();
            // Every chosen file is read and its patterns joined in order, so duplicate names
            // across files are all offered in the list.
            foreach (var file in dialog.Filenames)
            {
                var patterns = HatchPattern.ReadFromFile(file, true);
                if (patterns != null && patterns.Any())
                    patterns_collection.AddRange(patterns);
            }

            // if there were no patterns found in the existing file
            // the file didn't contain any compatible hatch pattern formats
            if (!patterns_collection.Any())
            {
                // Shown when none of the files yielded a pattern.
                var caption = string.Format(Localization.LocalizeString("Rhino {0} Hatch patterns", 321), RhinoApp.Version.Major);
                var message = string.Format(Localization.LocalizeString("No hatch patterns found in \"{0}\"", 1859), dialog.FileName);
                Dialogs.ShowMessage(message, caption, ShowMessageButton.OK, ShowMessageIcon.Warning);
                return;
            }

            // Let the user choose which patterns to import
            var import_ui = new HatchImportUi(patterns_collection);

            // Parented to the main window whatever the mode.
            var result = import_ui.ShowModal(RhinoEtoApp.MainWindow);

            if (result != Result.Success)
                return;

            // Changes are collected first and applied after the loop, so a Cancel halfway through
            // leaves the table untouched.
            var hatch_items_to_add = new List<HatchItem>();
            var hatch_items_to_remove = new List<HatchItem>();
            // replace_existing is set by "Yes to All" and skip_existing by "No to All"; both hold
            // for the rest of the loop, so later clashes skip the dialog.
            bool replace_existing = false;
            bool skip_existing = false;

            // loop thru hatch import collection
            foreach(var import in import_ui.HatchCollection)
            {
                // ok we are importing, let's do it!
                if (import.Checked)
                {
                    // The new item gets only Name and HatchPattern; the unit flag is picked up
                    // when the collections are rebuilt from the table.
                    var import_item = CreateHatchItem(import.HatchPattern);
                    int imp_btn_selection = 0;
                    // Name comparison ignores case with invariant rules, so "GRID" clashes with
                    // "Grid".
                    var hatch = m_hatch_collection.FirstOrDefault(c => string.Equals(c.HatchPattern.Name, import.HatchPattern.Name, StringComparison.InvariantCultureIgnoreCase));
                    // Asks only when no "Yes to All" is in force and a clashing name exists.
                    if (!replace_existing && m_hatch_collection.Any(c => string.Equals(c.HatchPattern.Name, import.HatchPattern.Name, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        if (skip_existing)
                            continue;
                        // Results are 0 Cancel, 1 Yes, 2 Yes to All, 3 No, 4 No to All. Cancel
                        // ends the whole import without changes. No (3) leaves the selection at 3
                        // while hatch is non-null, so the condition below fails and this pattern
                        // is not imported.
                        imp_btn_selection = ImportHatchNameConflictDialog(import_item, hatch);
                        if (imp_btn_selection == 0)
                            return;
                        if (imp_btn_selection == 2)
                            replace_existing = true;
                        if (imp_btn_selection == 4)
                        {
                            skip_existing = true;
                            continue;
                        }    

                    }
                    // Goes on for "to all" replacement, a single Yes, or a name with no clash.
                    if (replace_existing || imp_btn_selection == 1 || hatch == null)
                    {
                        // A non-system pattern is replaced: the old item is queued for removal
                        // from the list, and the new definition later modifies the table entry
                        // with the same name.
                        if (hatch != null && !hatch.HatchPattern.IsSystemComponent)
                        {
                            hatch_items_to_add.Add(import_item);
                            hatch_items_to_remove.Add(hatch);
                        }
                        else
                        {
                            // A system pattern keeps its entry, and the import is renamed instead.
                            // The counter is the number of list names containing the old name,
                            // plus one, padded to two digits. With "Grid" and "Grid 02" present it
                            // gives "Grid 03".
                            if (hatch != null)
                            {
                                string str_name = hatch.Name;
                                int duplicate_name_counter = m_hatch_collection.Count(c => c.Name.Contains(str_name)) + 1;
                                string str_new_name = str_name + " " + duplicate_name_counter.ToString().PadLeft(2, '0');
                                import_item.Name = str_new_name;
                                // The pattern itself is renamed too, because the table lookup
                                // below goes by the pattern's name.
                                import_item.HatchPattern.Name = str_new_name;
                            }
                            hatch_items_to_add.Add(import_item);
                        }
                    }
                }
            }
            
            // Replaced items are taken out of the in-memory list before the table is updated.
            foreach (var olt in hatch_items_to_remove)
            {
                m_hatch_collection.Remove(olt);
                var item_to_remove = m_hatch_collection.FirstOrDefault(c => c.Text == olt.Name);
                if (item_to_remove != null)
                {
                    var index = m_hatch_collection.IndexOf(item_to_remove);
                    m_hatch_collection.RemoveAt(index);
                }
            }

            // A name already in the table is modified at its index, except for the default Solid
            // pattern's name, which is left as it is. Otherwise the pattern is added as a new
            // entry.
            foreach (var nlt in hatch_items_to_add)
            {
                var hatch = m_document.HatchPatterns.FindName(nlt.HatchPattern.Name);
                if (hatch != null)
                {
                    if (nlt.HatchPattern.Name != HatchPattern.Defaults.Solid.Name)
                    {
                        m_document.HatchPatterns.Modify(nlt.HatchPattern, hatch.Index, true);
                    }
                }
                else
                {
                    m_document.HatchPatterns.Add(nlt.HatchPattern);
                }
            }

            // Appends new table entries to m_hatch_collection, then redraws so objects using the
            // changed patterns update.
            LoadHatchCollection();
            m_document.Views.Redraw();
        }
        catch (Exception ex)
        {
            HostUtils.DebugString("Exception caught during hatch import");
            Rhino.Runtime.HostUtils.ExceptionReport(ex);
        }
    }

    /// <summary>
    /// Sets only Name and HatchPattern; the unit flag stays at its default until a rebuild from the
    /// table.
    /// </summary>
    HatchItem CreateHatchItem(HatchPattern h) => new HatchItem
    {
        Name = h.Name,
        HatchPattern = h
    };

    /// <summary>
    /// Don't Call this directly in an EtoForm Shown or Load! Use Eto.Forms.Application.Instance.AsyncInvoke(()=>LoadHatchCollection()); instead!
    /// Causes visual artifacting in the gtk.Widget because it invokes UI modifications without letting Eto manage it.
    /// </summary>
    private void LoadHatchCollection()
    {
        // When the list count equals the table count, or is one more (room for a None entry), only
        // patterns whose Id is not yet in the list are appended. Otherwise the default patterns
        // are loaded into the table and every live pattern is appended without clearing the list.
        // For example, a table of 10 with a list of 11 takes the first path.
        try
        {
            if (m_document == null)
                return;

            if (m_hatch_collection?.Count == m_document.HatchPatterns.Count || m_hatch_collection?.Count == (m_document.HatchPatterns.Count + 1))
            {
                // This filter keeps only non-deleted patterns and does not check IsReference,
                // unlike the other list builders in this class.
                foreach (var hp in m_document.HatchPatterns.Where(c => !c.IsDeleted).OrderBy(c => c.Name))
                {
                    if (!m_hatch_collection.Where(c => c.HatchPattern?.Id == hp.Id).Any())
                    {
                        // Items added here carry only the pattern, with no Name or unit flag.
                        var li = new HatchItem { HatchPattern = hp };
                        if (li.HatchPattern != null)
                            m_hatch_collection.Add(li);
                    }
                }
            }
            else
            {
                // Writes the defaults into the table before listing it, so the list built below
                // includes them.
                AddDefaultHatchesToHatchTable();
                foreach (var c in m_document.HatchPatterns.Where(c => !c.IsDeleted).OrderBy(c => c.Name))
                {
                    var li = new HatchItem { HatchPattern = c, Name = c.Name };
                    if (li.HatchPattern != null)
                        m_hatch_collection?.Add(li);
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are reported and absorbed, so the import that called this still redraws.
            HostUtils.DebugString("Exception caught during Hatch Grid LoadHatchCollection");
            Rhino.Runtime.HostUtils.ExceptionReport(ex);
        }
    }

    /// <summary>
    /// for environments that previously relied on Rhino having an Active viewport at Eto Form Shown or Load
    /// i.e. Grasshopper and C# Script, this function replicates Rhino getting fully inited before
    /// triggering hatch grid manager population. 
    /// </summary>
    public void AddDefaultHatchesToHatchTable()
    {
        // Without a document there is no table to fill.
        if (m_document == null)
            return;

        // Add Defaults
        HatchGrid.LoadDefaultHatchPatterns(m_document, false);
    }

    /// <summary>
    /// Shows both patterns' previews with five buttons and returns the choice. The value is 0 for
    /// Cancel and also when the dialog is closed without a button; 1 Yes, 2 Yes to All, 3 No, 4 No
    /// to All. ImportHatches reads these exact numbers.
    /// </summary>
    int ImportHatchNameConflictDialog(HatchItem newHatch, HatchItem oldHatch)
    {
        // set up modal dialog
        var dlg = new Rhino.UI.Forms.BaseDialog { Padding = new Padding(2, 2), Title = Localization.LocalizeString("Import Hatch Patterns",1814) };
        
        // hide unnecessary buttons from base dialog
        foreach (var btn in dlg.Children.OfType<Button>())
            btn.Visible = false;

        // dialog string building
        string str_existing_hatch = Localization.LocalizeString("Document Hatch Pattern", 1815);
        // Label text for the two preview rows; each row shows the label followed by the pattern's
        // name.
        string str_new_hatch = Localization.LocalizeString("Imported Hatch Pattern", 1816);

        // header warning message
        string warning = string.Format(Localization.LocalizeString("A hatch pattern named {0} already exists.\nDo you want to replace it with a new definition?", 1488), oldHatch.Name);

        // warning message layout
        var labelRow = new StackLayout() { Orientation = Orientation.Vertical };
        labelRow.Items.Add(new StackLayoutItem(new Label() { Text = warning }, false));
        var lblLayout = new StackLayout() { Orientation = Orientation.Vertical, HorizontalContentAlignment = HorizontalAlignment.Left };
        lblLayout.Items.Add(labelRow);
        lblLayout.Padding = new Padding(6, 4, 0, 6);

        // hatch compare layout
        var hatchLayout = new StackLayout() { Orientation = Orientation.Vertical, HorizontalContentAlignment = HorizontalAlignment.Center, Spacing = 4, Padding = new Padding(4, 4, 4, 0) };

        // hatch previews
        Size sz = new Size(406, 70);
        // Both previews are drawn at 406 by 70 with the theme's text colour, so they are directly
        // comparable.
        var doc_hatch_panel = new Panel { Size = sz };
        var doc_hatch_bmp = Rhino.UI.Internal.BitmapHelpers.GetHatchPreviewBmp(sz, ThemeSettings.Content.Text.Enabled, ThemeSettings.Content.Text.Enabled, oldHatch.HatchPattern);
        doc_hatch_panel.Content = doc_hatch_bmp;

        var new_hatch_panel = new Panel { Size = sz };
        var new_hatch_bmp = Rhino.UI.Internal.BitmapHelpers.GetHatchPreviewBmp(sz, ThemeSettings.Content.Text.Enabled, ThemeSettings.Content.Text.Enabled, newHatch.HatchPattern);
        new_hatch_panel.Content = new_hatch_bmp;

        // compare layout
        hatchLayout.Items.Add(str_existing_hatch + " " + oldHatch.Name);
        hatchLayout.Items.Add(doc_hatch_panel);
        hatchLayout.Items.Add(str_new_hatch + " " + newHatch.Name);
        hatchLayout.Items.Add(new_hatch_panel);
        

        // button actions
        int btn_selection = 0;
        var yes_btn = new Button { Text = Localization.LocalizeString("Yes", 1820) };
        // Each button stores its code in the captured local before closing, so the value is set
        // when ShowModal returns.
        yes_btn.Click += (_, __) => { btn_selection = 1; dlg.Close(); };

        var yes_all_btn = new Button { Text = Localization.LocalizeString("Yes to All", 1821) };
        yes_all_btn.Click += (_, __) => { btn_selection = 2; dlg.Close(); };

        var no_btn = new Button { Text = Localization.LocalizeString("No", 1822) };
        no_btn.Click += (_, __) => { btn_selection = 3; dlg.Close(); };

        var no_all_btn = new Button { Text = Localization.LocalizeString("No to All", 1823) };
        no_all_btn.Click += (_, __) => { btn_selection = 4; dlg.Close(); };

        var cancel_btn = new Button { Text = Localization.LocalizeString("Cancel", 1824) };
        // Cancel sets 0 explicitly, the same value as closing the dialog without a button.
        cancel_btn.Click += (_, __) => { btn_selection = 0; dlg.Close(); };

        // button layout
        var buttons = new StackLayout() { Orientation = Orientation.Horizontal, Spacing = 4 };
        buttons.Items.Add(yes_btn);
        buttons.Items.Add(yes_all_btn);
        buttons.Items.Add(no_btn);
        buttons.Items.Add(no_all_btn);
        buttons.Items.Add(cancel_btn);

        // The buttons sit under the previews, inside the compare layout.
        hatchLayout.Items.Add(buttons);

        // main dialog layout
        var content = new StackLayout() { Orientation = Orientation.Vertical };
        content.Items.Add(lblLayout);
        content.Items.Add(hatchLayout);
        content.Spacing = 4;
        content.Padding = new Padding(4, 4);

        // add layout to dialog
        dlg.Content = content;

        // show dialog and return user selection
        dlg.ShowModal(RhinoEtoApp.MainWindow);

        // Read after ShowModal returns; it stays 0 unless a button's handler ran.
        return btn_selection;
    }

    
}
