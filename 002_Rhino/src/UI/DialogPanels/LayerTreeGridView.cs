/*
 * Shows the document's layers in an Eto tree grid whose data store and selection are bound two-way
 * to a LayersPanelViewModel. It turns mouse, keyboard, drag-and-drop and context-menu input into
 * calls on that view model. Two column groups hold the column layout: one is applied when the
 * active viewport type is Model and the other for every other type. The grid swaps between them
 * when the view model reports a viewport change, and it persists them under the LayersPanel
 * settings node. A property-column click acts on mouse-up, and only when the release lands on the
 * same cell that mouse-down recorded. Many view-model operations are posted with AsyncInvoke so
 * they run after the current UI event returns.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Eto.Forms;
using Eto.Drawing;

using Rhino.UI.Controls;
using Rhino.Runtime;

using Rhino;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;
using Rhino.UI;
using Rhino.Commands;
using Rhino.FileIO;
using Rhino.Display;
using Rhino.Render;

using System.Linq.Expressions;

namespace Rhino.UI.DialogPanels
{
    /// <summary>
    /// IsConstructing and IsColumning guard the column-changed overrides. While code is creating or
    /// rearranging columns those events are ignored, so only the user's own reordering and resizing
    /// is copied into a column group and saved.
    /// </summary>
    class LayerTreeGridView : TreeGridView
    {
        /// <summary>
        /// Column group applied when the active viewport type is Model. It is filled from the grid
        /// after user reorders or resizes and is saved under the LayersPanel node; its partner
        /// below serves every other viewport type.
        /// </summary>
        private LayerColumnGroup m_model_columns;
        private LayerColumnGroup m_viewport_columns;

        /// <summary>
        /// Starts true. LoadSettings overrides it only when a stored "ColumnSorting" value exists,
        /// and ToggleAndSaveColumnSorting flips it. Each change is pushed to the Sortable flag of
        /// every column at that moment.
        /// </summary>
        public bool ColumnSorting { get; private set; } = true;

        /// <summary>
        /// Internal drags put this class's full name into the data object under a format of the
        /// same name. The presence of that format is how every drag handler tells a layer drag
        /// started in this grid from data dragged in from elsewhere.
        /// </summary>
        private readonly string DataObjectType = typeof(LayerTreeGridView).FullName;
        /// <summary>
        /// Data format that marks a drag carrying a render content id. OnDragDrop reads its string
        /// payload and assigns a material only when that payload parses as a Guid.
        /// </summary>
        private readonly string MaterialObjectType = "content_editor_content_id_drag_drop_data";

        /// <summary>
        /// Minimum pointer travel from the press point before a Name-column press turns into a
        /// drag. For example, a move from (10,10) to (12,10) covers 2 and starts nothing, while a
        /// move to (13,10) covers 3 and starts the drag.
        /// </summary>
        private static int DragThreshold { get; } = 3;

        /// <summary>
        /// Viewport type whose column group is currently applied, and the type that decides which
        /// group is read back and saved. SetColumnStyle returns early when asked for this same
        /// type. The constructor applies the model group itself first, so the grid always has a
        /// layout even if that early return is taken.
        /// </summary>
        private Rhino.Display.ViewportType CurrentViewportType { get; set; }
        /// <summary>
        /// Cell under the pointer at the last mouse-down or double-click. Mouse-up compares the
        /// release cell against it. A non-null data cell also switches OnMouseMove from tooltip
        /// handling to drag tracking. It is cleared by mouse-up, drag leave, drop and drag end.
        /// </summary>
        private TreeGridCell MouseDownCell { get; set; }
        /// <summary>
        /// Press location used to measure the drag threshold. It is null when no press is being
        /// tracked, and the drag test then never fires.
        /// </summary>
        private PointF? MouseDownPoint { get; set; }
        /// <summary>
        /// Set just before DoDragDrop starts an internal drag. While it is true OnMouseMove returns
        /// at once, so neither tooltips nor a second drag start during the drag. ResetDragHelpers
        /// clears it.
        /// </summary>
        private bool IsDragging { get; set; }

        /// <summary>
        /// Cached drag-over state. Repeated OnDragOver calls at the same point, or with drag info
        /// equal to the last, reuse LastDragEffects instead of asking the view model again. (-1,-1)
        /// is the reset value, meaning no position has been seen yet.
        /// </summary>
        private PointF LastDragOverLocation = new PointF(-1, -1);
        private DragInfoHelper LastDragInfo = new DragInfoHelper();
        private DragEffects LastDragEffects = DragEffects.Move;

        /// <summary>
        /// Source of the rows and the selection, and the target of every layer operation. It is set
        /// once in the constructor.
        /// </summary>
        private LayersPanelViewModel ViewModel { get; }
        /// <summary>
        /// True while a layer or empty-area context menu is being built or is open. OnCellEditing
        /// cancels any edit that begins during that time. It is raised by OnContextMenu and the
        /// menu's Opening handler and lowered by Closing.
        /// </summary>
        public bool IsMenuing { get; set; }
        /// <summary>
        /// Raised around the mouse-up calls that open a property picker (color, material, linetype,
        /// print, section and viewport settings) and lowered as soon as each call returns. Simple
        /// toggles such as Current, Visible and Locked do not set it.
        /// </summary>
        public bool IsDialoging { get; set; }
        /// <summary>
        /// True while code applies a column group. The order and width overrides then return
        /// without calling their base handlers, so programmatic layout changes are neither saved
        /// nor mark a resize.
        /// </summary>
        private bool IsColumning { get; set; }
        private bool IsConstructing { get; set; }
        /// <summary>
        /// Set by a user width change after construction. Because width events repeat while a
        /// header edge is dragged, saving is deferred: the next mouse-up sees this flag, copies the
        /// grid into the current group, saves it and refreshes header text once.
        /// </summary>
        private bool IsColumnHeaderResizing { get; set; }

        /// <summary>
        /// Created lazily on the first tooltip update. It reads its text through a callback that
        /// returns m_toolTipControlString, so changing that field changes what the control shows.
        /// </summary>
        private Rhino.UI.Controls.ToolTipControl m_toolTipControl;
        private string m_toolTipControlString;
        /// <summary>
        /// Layer index and column index of the cell whose text is in m_toolTipControlString; -1 for
        /// both means none. While the pointer stays in that same cell, only the tooltip bounds are
        /// moved and the text is not rebuilt.
        /// </summary>
        private  int m_toolTipLayerIndex = -1;
        private  int m_toolTipColumnIndex = -1;

        /// <summary>
        /// The order of construction matters. Both guards go up first, so column events fired while
        /// columns are created, loaded and applied are ignored. Create must add the columns before
        /// LoadSettings can set their Sortable flags and before any group can be applied to them.
        /// The model group is applied first and then, when a view model exists, the group for its
        /// active viewport type. Headers are titled afterwards, and view-model event hooks are
        /// attached last, once the grid is fully built.
        /// </summary>
        public LayerTreeGridView(LayersPanelViewModel viewModel)
        {
            IsConstructing = IsColumning = true;

            m_model_columns   = new LayerColumnGroup(LayerColumnGroup.Style.Model);
            m_viewport_columns = new LayerColumnGroup(LayerColumnGroup.Style.Viewport);

            this.ViewModel = viewModel;
            Create();
            LoadSettings();
            m_model_columns.SetValuesToGrid(this);
            if (this.ViewModel != null)
            {
                SetColumnStyle(viewModel.ActiveViewportType);
            }
            UpdateColumnHeaderText();
            UseDeleteKey();
            UseDoubleClickRename();

            IsConstructing = IsColumning = false;

            Style = "wpf-no-auto-scroll forward-keypress-events";

            SetHooks(true);
        }

        /// <summary>
        /// Every handler is always removed first, so calling this repeatedly with true never
        /// subscribes twice. Calling it with false only detaches. Removing a handler that was never
        /// attached is a no-op for C# events.
        /// </summary>
        public void SetHooks(bool subscribe)
        {
            ViewModel.ActiveViewportChanged -= OnActiveViewportChanged;
            ViewModel.SelectedRowsChanged -= OnSelectedRowsChanged;
            ViewModel.ReloadDataRequired -= OnReloadDataRequired;
            ViewModel.ReloadItemRequired -= OnReloadItemRequired;

            if (subscribe)
            {
                ViewModel.ActiveViewportChanged += OnActiveViewportChanged;
                ViewModel.SelectedRowsChanged += OnSelectedRowsChanged;
                ViewModel.ReloadDataRequired += OnReloadDataRequired;
                ViewModel.ReloadItemRequired += OnReloadItemRequired;
            }
        }

        /// <summary>
        /// Reads the General option that decides whether Delete removes the selected layers (true)
        /// or the objects on them (false). It returns false when the value is absent or any
        /// settings call throws. OnKeyDown reads it on every key press, so a change to the option
        /// takes effect at once.
        /// </summary>
        public bool UseDeleteKey()
        {
            bool rc = false;
            try
            {
                // AddChild returns the named child node, so this reaches Options then General.
                var settings = PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("General");
                rc = settings.GetBool("EnableLayersPanelDeleteKey", false);
            }
            catch (Exception)
            {
            }
            return rc;
        }

        /// <summary>
        /// Reads the General option that lets a double-click on a Name cell start a rename. It
        /// returns false when the value is absent or on any error. OnMouseDoubleClick reads it on
        /// each double-click; when it is false, a double-click on Name makes the layer current
        /// instead.
        /// </summary>
        public bool UseDoubleClickRename()
        {
            bool rc = false;
            try
            {
                var settings = PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("General");
                rc = settings.GetBool("EnableLayersPanelDoubleClickRename", false);
            }
            catch (Exception)
            {
            }
            return rc;
        }

        /// <summary>
        /// A null argument is ignored. Otherwise the grid switches to the column group for the new
        /// viewport type, which SetColumnStyle skips when the type has not changed.
        /// </summary>
        void OnActiveViewportChanged(LayersPanelViewModel.ViewportEventArgs args)
        {
            if (args != null)
            {
                SetColumnStyle(args.ActiveViewportType);
            }
        }

        void OnReloadDataRequired(LayersPanelViewModel.ReloadDataEventArgs args)
        {
            ReloadData();
        }

        /// <summary>
        /// Reloads one tree item on the view model's request, including its children when asked. A
        /// request that carries no item is dropped.
        /// </summary>
        void OnReloadItemRequired(LayersPanelViewModel.ReloadItemEventArgs args)
        {
            if (args.LayerItem == null)
            {
                return;
            }

            ReloadItem(args.LayerItem, args.ReloadChildren);
        }

        //
        // Column Style
        //
        public void LoadSettings()
        {
            try
            {
                var settings = PersistentSettings.RhinoAppSettings.AddChild("LayersPanel") as PersistentSettings;
                if (settings == null)
                {
                    return;
                }

                // Set on every load and save, so the node stays hidden even if it was created by
                // this call.
                settings.HiddenFromUserInterface = true;
                m_model_columns.LoadSettings(settings);
                m_viewport_columns.LoadSettings(settings);

                bool column_sorting;
                if (settings.TryGetBool("ColumnSorting", out column_sorting))
                {
                    ColumnSorting = column_sorting;
                    foreach (var c in Columns)
                    {
                        c.Sortable = ColumnSorting;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes both groups and the sorting flag, swallowing any exception. It does not copy the
        /// grid into the groups first. Only widths or order already captured by
        /// UpdateCurrentColumnStyle are written.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                var settings = PersistentSettings.RhinoAppSettings.AddChild("LayersPanel") as PersistentSettings;
                if (settings == null)
                {
                    return;
                }

                settings.HiddenFromUserInterface = true;
                m_model_columns.SaveSettings(settings);
                m_viewport_columns.SaveSettings(settings);
                settings.SetBool("ColumnSorting", ColumnSorting);
            }
            catch { }
        }

        /// <summary>
        /// ViewportType.Model applies the model group and any other type applies the viewport
        /// group. Header text is then recomputed, because titles depend on the view model's active
        /// viewport type. IsColumning is raised so the order and width events caused by the swap
        /// are not treated as user edits. Repeated notifications for the same type return early and
        /// leave the layout alone.
        /// </summary>
        public void SetColumnStyle(Rhino.Display.ViewportType viewportType)
        {
            if (CurrentViewportType == viewportType)
            {
                return;
            }
            IsColumning = true;
            if (viewportType == ViewportType.Model)
            {
                m_model_columns.SetValuesToGrid(this);
            }
            else
            {
                m_viewport_columns.SetValuesToGrid(this);
            }
            UpdateColumnHeaderText();

            // Recorded only after the group is applied, so the type tracks what the grid is really
            // showing.
            CurrentViewportType = viewportType;
            IsColumning = false;
        }

        /// <summary>
        /// Copies the grid's present column state into the group for the current viewport type,
        /// recreating that group if it is null. It is the first half of the pair update-then-save
        /// used after user reorders and resizes.
        /// </summary>
        public void UpdateCurrentColumnStyle()
        {
            if (CurrentViewportType == ViewportType.Model)
            {
                if (m_model_columns == null)
                {
                    m_model_columns = new LayerColumnGroup(LayerColumnGroup.Style.Model);
                }
                m_model_columns.GetValuesFromGrid(this);
            }
            else
            {
                if (m_viewport_columns == null)
                {
                    m_viewport_columns = new LayerColumnGroup(LayerColumnGroup.Style.Viewport);
                }
                m_viewport_columns.GetValuesFromGrid(this);
            }
        }

        /// <summary>
        /// Persists only the group for the current viewport type, so the stored values of the other
        /// group stay as they were.
        /// </summary>
        public void SaveCurrentColumnStyle()
        {
            try
            {
                var settings = PersistentSettings.RhinoAppSettings.AddChild("LayersPanel") as PersistentSettings;
                if (settings != null)
                {
                    settings.HiddenFromUserInterface = true;
                    if (CurrentViewportType == Rhino.Display.ViewportType.Model)
                    {
                        m_model_columns.SaveSettings(settings);
                    }
                    else
                    {
                        m_viewport_columns.SaveSettings(settings);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The flag is flipped and pushed to every column before the settings write. A failed save
        /// still leaves the toggle applied for this session, and only the "ColumnSorting" key is
        /// written.
        /// </summary>
        public void ToggleAndSaveColumnSorting()
        {
            ColumnSorting = !ColumnSorting;
            foreach (var c in Columns)
            {
                c.Sortable = ColumnSorting;
            }
            try
            {
                var settings = PersistentSettings.RhinoAppSettings.AddChild("LayersPanel") as PersistentSettings;
                if (settings != null)
                {
                    settings.HiddenFromUserInterface = true;
                    settings.SetBool("ColumnSorting", ColumnSorting);
                }
            }
            catch { }
        }

        #region Create
        /// <summary>
        /// Sets up selection and drag behaviour and binds DataStore, SelectedRows and SelectedItems
        /// two-way through the data context. A selection made in the grid or in the view model
        /// therefore shows up in the other. SelectedRows falls back to an empty sequence when the
        /// bound value is null. Columns are added last.
        /// </summary>
        public void Create()
        {
            this.AllowColumnReordering = true;
            this.AllowDrop = true;
            this.AllowEmptySelection = true;
            this.AllowMultipleSelection = true;

            this.Border = BorderType.None;
            this.GridLines = GridLines.Horizontal;
            this.ShowHeader = true;

            this.BindDataContext(c => c.DataStore, (LayersPanelViewModel m) => m.LayerItemCollection, DualBindingMode.TwoWay);
            this.BindDataContext(c => c.SelectedRows, (LayersPanelViewModel m) => m.SelectedRows, DualBindingMode.TwoWay, Enumerable.Empty<int>());
            this.BindDataContext(c => c.SelectedItems, (LayersPanelViewModel m) => m.SelectedItems, DualBindingMode.TwoWay);

            // Columns.
            AddColumns();
        }

        /// <summary>
        /// Adds one column per layer property in a fixed order, each with the cell type that suits
        /// its data: image cells for the image properties of LayerItem, custom color and material
        /// cells, and text cells bound to string properties. Name is added first, at index 0.
        /// BeginEdit(row, 0) elsewhere therefore always edits the name, the context menus toggle
        /// Columns[0].Editable, and the column chooser starts at index 1 so Name is never offered
        /// for hiding.
        /// </summary>
        void AddColumns()
        {
            var col_name = LayerColumns.NameColumn();
            col_name.DataCell = new TextBoxCell { Binding = Binding.Property((LayerItem m) => m.DisplayName), TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            Columns.Add(col_name);

            var col_current = LayerColumns.CurrentColumn();
            col_current.DataCell = new ImageViewCell { Binding = Binding.Property((LayerItem m) => m.CurrentImage) };
            Columns.Add(col_current);

            var col_visible = LayerColumns.VisibleColumn();
            col_visible.DataCell = new ImageViewCell { Binding = Binding.Property((LayerItem m) => m.VisibleImage) };
            Columns.Add(col_visible);

            var col_locked = LayerColumns.LockedColumn();
            col_locked.DataCell = new ImageViewCell { Binding = Binding.Property((LayerItem m) => m.LockedImage) };
            Columns.Add(col_locked);

            var col_color = LayerColumns.ColorColumn();
            col_color.DataCell = new LayerColorCell(LayerColorCell.ColorStyle.Color);
            Columns.Add(col_color);

            var col_material = LayerColumns.MaterialColumn();
            col_material.DataCell = new LayerMaterialCell();
            Columns.Add(col_material);

            var col_linetype = LayerColumns.LinetypeColumn();
            col_linetype.DataCell = new TextBoxCell { Binding = Binding.Property((LayerItem m) => m.LinetypeName), TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top };

            Columns.Add(col_linetype);

            var col_print_color = LayerColumns.PrintColorColumn();
            col_print_color.DataCell = new LayerColorCell(LayerColorCell.ColorStyle.PrintColor);
            Columns.Add(col_print_color);

            var col_print_width = LayerColumns.PrintWidthColumn();
            col_print_width.DataCell = new TextBoxCell { Binding = Binding.Property((LayerItem m) => m.PrintWidth), TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            Columns.Add(col_print_width);

            var col_section = LayerColumns.SectionColumn();
            col_section.DataCell = new TextBoxCell { Binding = Binding.Property((LayerItem m) => m.SectionStyle), TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            Columns.Add(col_section);

            var col_new_detail_on = LayerColumns.NewDetailOnColumn();
            col_new_detail_on.DataCell = new ImageViewCell { Binding = Binding.Property((LayerItem m) => m.NewDetailOnImage) };
            Columns.Add(col_new_detail_on);

            var col_viewport_visible = LayerColumns.ViewportVisibleColumn();
            col_viewport_visible.DataCell = new ImageViewCell { Binding = Binding.Property((LayerItem m) => m.ViewportVisibleImage) };
            Columns.Add(col_viewport_visible);
            var col_viewport_color = LayerColumns.ViewportColorColumn();
            col_viewport_color.DataCell = new LayerColorCell(LayerColorCell.ColorStyle.ViewportColor);
            Columns.Add(col_viewport_color);

            var col_viewport_print_color = LayerColumns.ViewportPrintColorColumn();
            col_viewport_print_color.DataCell = new LayerColorCell(LayerColorCell.ColorStyle.ViewportPrintColor);
            Columns.Add(col_viewport_print_color);

            var col_viewport_print_width = LayerColumns.ViewportPrintWidthColumn();
            col_viewport_print_width.DataCell = new TextBoxCell { Binding = Binding.Property((LayerItem m) => m.ViewportPrintWidth), TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            Columns.Add(col_viewport_print_width);

            var col_description = LayerColumns.DescriptionColumn();
            col_description.DataCell = new TextBoxCell { Binding = Binding.Property((LayerItem m) => m.DisplayDescription), TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            Columns.Add(col_description);

            // DisplayIndex is set equal to the collection index, so the on-screen order starts as
            // the insertion order until a column group rearranges it.
            var current_columns = Columns;
            for (int i = 0; i < current_columns.Count; i++)
            {
                current_columns[i].DisplayIndex = i;
            }
        }

        #endregion

        /// <summary>
        /// Maps a column to the sort the view model should use when that column's header is
        /// clicked. Column types without a case here, Current among them, give SortType.None. For
        /// example, the Print Width header gives PlotWeight and the Visible header gives On.
        /// </summary>
        static LayerFilter.SortType SortTypeFromColumnType(LayerColumns.ColumnType columnType)
        {
            var sort_type = LayerFilter.SortType.None;
            switch (columnType)
            {
                case LayerColumns.ColumnType.Name:                  sort_type = LayerFilter.SortType.Name;                break;
                case LayerColumns.ColumnType.Visible:               sort_type = LayerFilter.SortType.On;                  break;
                case LayerColumns.ColumnType.Locked:                sort_type = LayerFilter.SortType.Lock;                break;
                case LayerColumns.ColumnType.Color:                 sort_type = LayerFilter.SortType.Color;               break;
                case LayerColumns.ColumnType.Material:              sort_type = LayerFilter.SortType.Material;            break;
                case LayerColumns.ColumnType.Linetype:              sort_type = LayerFilter.SortType.Linetype;            break;

                case LayerColumns.ColumnType.PrintColor:            sort_type = LayerFilter.SortType.PlotColor;           break;
                case LayerColumns.ColumnType.PrintWidth:            sort_type = LayerFilter.SortType.PlotWeight;          break;
                case LayerColumns.ColumnType.Section:               sort_type = LayerFilter.SortType.SectionStyle;        break;
                case LayerColumns.ColumnType.NewDetailOn:           sort_type = LayerFilter.SortType.NewDetailOn;         break;

                case LayerColumns.ColumnType.ViewportVisible:       sort_type = LayerFilter.SortType.ViewportVisible;     break;
                case LayerColumns.ColumnType.ViewportColor:         sort_type = LayerFilter.SortType.ViewportColor;       break;
                case LayerColumns.ColumnType.ViewportPrintColor:    sort_type = LayerFilter.SortType.ViewportPrintColor;  break;
                case LayerColumns.ColumnType.ViewportPrintWidth:    sort_type = LayerFilter.SortType.ViewportPrintWidth;  break;
                case LayerColumns.ColumnType.Description:           sort_type = LayerFilter.SortType.Description;         break;
            }
            return sort_type;
        }

        /// <summary>
        /// After the view model changes selection, the grid scrolls to the highest selected row.
        /// Sorting first makes Last the largest index; for example, rows {7,2,5} become {2,5,7} and
        /// row 7 is scrolled to. An empty selection scrolls nothing.
        /// </summary>
        protected void OnSelectedRowsChanged(LayersPanelViewModel.SelectedRowsChangedEventArgs e)
        {
            var vm = ViewModel;
            if (vm != null)
            {
                var selected_rows = SelectedRows.ToList();
                if (selected_rows != null && selected_rows.Count > 0)
                {
                    selected_rows.Sort();
                    // Fix up nodding issues when row out of visible range.
                    ScrollToRow(selected_rows.Last());
                }
            }
        }


        /// <summary>
        /// A reorder made by code returns before the base handler runs. A user reorder after
        /// construction is copied into the current group and saved at once, because a reorder ends
        /// in a single event, unlike a resize.
        /// </summary>
        protected override void OnColumnOrderChanged(GridColumnEventArgs args)
        {
            if (IsColumning)
            {
                return;
            }
            base.OnColumnOrderChanged(args);
            if (!IsConstructing)
            {
                UpdateCurrentColumnStyle();
                SaveCurrentColumnStyle();
            }
        }
        /// <summary>
        /// Width changes arrive repeatedly during a header drag, so this only marks the resize.
        /// OnMouseUp saves it on release. Code-driven changes return before the base handler runs.
        /// </summary>
        protected override void OnColumnWidthChanged(GridColumnEventArgs args)
        {
            if (IsColumning)
            {
                return;
            }
            base.OnColumnWidthChanged(args);
            if (!IsConstructing)
            {
                IsColumnHeaderResizing = true;
            }
        }

        void UpdateColumnHeaderText()
        {
            foreach (var column in Columns)
            {
                UpdateColumnHeaderText(column);
            }
        }

        /// <summary>
        /// Titles come from the column type together with the view model's active viewport type.
        /// The full title always goes into the header tooltip. The visible title is blanked when
        /// the column is within 2 units of its minimum width; for example, with MinWidth 20, Width
        /// 22 shows no text and Width 23 shows the title. Without a view model nothing changes.
        /// </summary>
        void UpdateColumnHeaderText(GridColumn column)
        {
            var vm = ViewModel;
            if (column != null && vm != null)
            {
                var header = LayerColumns.HeaderText(LayerColumns.FindGridColumn(column), vm.ActiveViewportType);
                column.HeaderToolTip = header;
                if (column.Width <= column.MinWidth + 2)
                {
                    column.HeaderText = string.Empty;
                }
                else
                {
                    column.HeaderText = header;
                }
            }
        }

        /// <summary>
        /// Bold marks the current layer, and also a collapsed parent of it, so the current layer
        /// stays findable while its branch is closed. macOS uses the small font pair and other
        /// platforms the normal pair. Reference layers get the disabled text color, and only
        /// LayerItem rows are styled.
        /// </summary>
        protected override void OnCellFormatting(GridCellFormatEventArgs args)
        {
            base.OnCellFormatting(args);

            var layer_item = args.Item as LayerItem;
            if (layer_item != null)
            {
                if (HostUtils.RunningOnOSX)
                {
                    if (layer_item.IsCurrentLayer)
                    {
                        args.Font = Rhino.Resources.EtoFonts.SmallBoldFont;
                    }
                    else if (!layer_item.IsExpanded && layer_item.IsParentOfCurrentLayer)
                    {
                        args.Font = Rhino.Resources.EtoFonts.SmallBoldFont;
                    }
                    else
                    {
                        args.Font = Rhino.Resources.EtoFonts.SmallFont;
                    }
                }
                else
                {
                    if (layer_item.IsCurrentLayer)
                    {
                        args.Font = Rhino.Resources.EtoFonts.NormalBoldFont;
                    }
                    else if (!layer_item.IsExpanded && layer_item.IsParentOfCurrentLayer)
                    {
                        args.Font = Rhino.Resources.EtoFonts.NormalBoldFont;
                    }
                    else
                    {
                        args.Font = Rhino.Resources.EtoFonts.NormalFont;
                    }
                }
                args.ForegroundColor = TextColor(!layer_item.IsReferenceLayer);
            }
        }

        /// <summary>
        /// On macOS this uses the system control or disabled text color. Elsewhere it uses the
        /// application's TextEnabled or TextDisabled paint color, converted to an Eto color.
        /// </summary>
        private static Color TextColor(bool enabled)
        {
            if (HostUtils.RunningOnOSX)
            {
                return enabled ? SystemColors.ControlText : SystemColors.DisabledText;
            }
            else
            {
                return AppearanceSettings.GetPaintColor(enabled ?
                    PaintColor.TextEnabled :
                    PaintColor.TextDisabled).ToEto();
            }
        }

        /// <summary>
        /// Cancels an edit that begins while a context menu is up. It also cancels any edit on a
        /// row whose layer is missing or is a reference layer, so those rows cannot be renamed or
        /// re-described from the grid. The base handler runs first in either case.
        /// </summary>
        protected override void OnCellEditing(GridViewCellEventArgs args)
        {
            base.OnCellEditing(args);

            if (IsMenuing)
            {
                CancelEdit();
            }

            var layer_item = args.Item as LayerItem;
            if (layer_item != null)
            {
                var layer = layer_item.RhinoLayer;
                if (null == layer || layer.IsReference)
                {
                    CancelEdit();
                }
            }
        }
        /// <summary>
        /// Only Name and Description edits are forwarded. The view model is handed the whole layer
        /// item and applies the newly edited value to its layer. Commits in any other column, and
        /// rows that are not layer items, are ignored.
        /// </summary>
        protected override void OnCellEdited(GridViewCellEventArgs args)
        {
            base.OnCellEdited(args);

            var layer_item = args.Item as LayerItem;
            if (layer_item != null)
            {
                var vm = ViewModel;
                if (vm != null)
                {
                    var column_type = LayerColumns.FindGridColumn(args.GridColumn);
                    if (column_type == LayerColumns.ColumnType.Name)
                    {
                        vm.ChangeLayerName(layer_item);
                    }
                    else if (column_type == LayerColumns.ColumnType.Description)
                    {
                        vm.ChangeLayerDescription(layer_item);
                    }
                }
            }
        }

        protected override void OnLostFocus(EventArgs args)
        {
            base.OnLostFocus(args);
        }

        protected override void OnKeyDown(KeyEventArgs args)
        {
            // While a cell is being edited, only a few keys get special treatment and the method
            // always returns from this branch. Tab or Insert commit the edit and create a new
            // layer, passing the selected layer when there is one. Escape, Up and Down cancel the
            // edit but leave the key unhandled, so the grid can still move the selection. Every
            // other key goes to the base handler for the text editor.
            if (IsEditing)
            {
                if (args.IsKeyDown(Keys.Tab) || args.IsKeyDown(Keys.Insert))
                {
                    // Handle these keys so TreeGridView.OnKeyDown() is not entered when in-place editing; commit and add a new layer
                    args.Handled = true;
                    CommitEdit();

                    var vm = ViewModel;
                    if (vm != null)
                    {
                        // Commit edit before getting the selected layer item.
                        var layer_item = SelectedItem as LayerItem;
                        // The view model returns the new layer's row. A negative row means nothing
                        // was created; otherwise focus comes back to the grid and editing starts
                        // in column 0, so the user names the layer straight away.
                        var new_layer_index = (layer_item == null) ? vm.CreateNewLayer() : vm.CreateNewLayer(layer_item.RhinoLayer);
                        if (new_layer_index >= 0)
                        {
                            Focus();
                            BeginEdit(new_layer_index, 0);
                        }
                    }
                }
                else if (args.IsKeyDown(Keys.Escape) || args.IsKeyDown(Keys.Up) || args.IsKeyDown(Keys.Down))
                {
                    // Cancel the in-place edit on these keys
                    args.Handled = false;
                    CancelEdit();
                }
                else
                {
                    // NOTE: Leave this block last so we don't break out and try anything
                    //       else in the fall through.
                    base.OnKeyDown(args);
                }
                return;
            }

            // Outside edit mode, keys map to view-model commands. Each matched key is marked
            // handled, except F2/Enter with no selection and End on an empty list.
            var vm0 = ViewModel;
            if (vm0 != null)
            {
                // Backspace counts as Delete only on macOS.
                if (args.IsKeyDown(Keys.Delete) || (HostUtils.RunningOnOSX && args.IsKeyDown(Keys.Backspace)))
                {
                    // Delete layers or objects, depending on the setting.
                    args.Handled = true;
                    // The grid's selection is handed to the view model before deleting layers, so
                    // the command acts on the rows shown selected. The object-deleting path relies
                    // on the view model's own state.
                    if (UseDeleteKey())
                    {
                        vm0.SetSelectedItem(SelectedItem);
                        vm0.SetSelectedItems(SelectedItems);
                        vm0.DeleteLayer();
                    }
                    else
                    {
                        vm0.DeleteObjects();
                    }
                }
                else if (args.IsKeyDown(Keys.Insert))
                {
                    args.Handled = true;

                    var layer_item = SelectedItem as LayerItem;
                    var new_layer_index = (layer_item == null) ? vm0.CreateNewLayer() : vm0.CreateNewLayer(layer_item.RhinoLayer);
                    if (new_layer_index >= 0)
                    {
                        Focus();
                        BeginEdit(new_layer_index, 0);
                    }
                }
                else if (args.IsKeyDown(Keys.Minus) || args.IsKeyDown(Keys.Subtract))
                {
                    // Minus or keypad Subtract collapses the selected layers, after the selection
                    // has been pushed to the view model.
                    args.Handled = true;
                    vm0.SetSelectedItem(SelectedItem);
                    vm0.SetSelectedItems(SelectedItems);
                    vm0.ExpandCollapseLayers(false);
                }
                else if (args.IsKeyDown(Keys.Equal, Keys.Shift) || args.IsKeyDown(Keys.Add))
                {
                    // Shift with the Equal key, or keypad Add, expands the selected layers.
                    args.Handled = true;
                    vm0.SetSelectedItem(SelectedItem);
                    vm0.SetSelectedItems(SelectedItems);
                    vm0.ExpandCollapseLayers(true);
                }
                else if (args.IsKeyDown(Keys.F1))
                {
                    args.Handled = true;
                    RhinoHelp.Show("commands/layer.htm");
                }
                else if (args.IsKeyDown(Keys.F2) || args.IsKeyDown(Keys.Enter))
                {
                    // F2 or Enter starts a rename of the selected row. With no selection the row
                    // is -1, and the key is left unhandled for the base handler.
                    var index = SelectedRow;
                    if (index >= 0)
                    {
                        args.Handled = true;

                        Focus();
                        BeginEdit(index, 0);
                    }
                }
                else if (args.IsKeyDown(Keys.F5))
                {
                    // F5 asks the view model to refill its layer collection.
                    args.Handled = true;
                    vm0.FillCollection();
                }
                else if (args.IsKeyDown(Keys.Home))
                {
                    // Home always selects and scrolls to row 0.
                    args.Handled = true;
                    Focus();
                    UnselectAll();
                    SelectRow(0);
                    ScrollToRow(0);
                }
                else if (args.IsKeyDown(Keys.End))
                {
                    // End uses the item count minus one, so an empty list gives -1 and the key is
                    // left unhandled. For 12 items it selects row 11. Exceptions from select and
                    // scroll are swallowed.
                    var last_index = vm0.LayerItemCollection.LayerItemCount() - 1;
                    if (last_index >= 0)
                    {
                        args.Handled = true;
                        Focus();
                        UnselectAll();
                        try
                        {
                            SelectRow(last_index);
                            ScrollToRow(last_index);
                        }
                        catch
                        {
                        }
                    }
                }
                else if (HostUtils.RunningOnWindows && args.IsKeyDown(Keys.Z, Keys.Control))
                {
                    // Ctrl+Z on Windows and Command+Z (Keys.Application) on macOS both post the
                    // Undo command instead of running it inside this handler.
                    args.Handled = true;
                    // CRhinoApp::RunScript from UI thread causes a deadlock situation.
                    Eto.Forms.Application.Instance.AsyncInvoke(() => { RhinoApp.RunScript("_Undo", false); });
                }
                else if (HostUtils.RunningOnOSX && args.IsKeyDown(Keys.Z, Keys.Application))
                {
                    args.Handled = true;
                    // CRhinoApp::RunScript from UI thread causes a deadlock situation.
                    Eto.Forms.Application.Instance.AsyncInvoke(() => { RhinoApp.RunScript("_Undo", false); });
                }
            }

            // The base handler is called for every key outside edit mode, including keys marked
            // handled above.
            base.OnKeyDown(args);
        }


        /// <summary>
        /// Any edit is committed before the base handler runs. Afterward the expanded state is
        /// written back to the view model asynchronously; with Shift held, all layers are expanded
        /// instead. The posted call reads ViewModel when it runs, so it does nothing if the view
        /// model is null then.
        /// </summary>
        protected override void OnExpanded(TreeGridViewItemEventArgs args)
        {
            if (IsEditing)
            {
                // Commit before handling expanded as TreeGridView.ReloadItem is called on Windows
                CommitEdit();
            }

            base.OnExpanded(args);

            if (Keyboard.Modifiers.HasFlag(Keys.Shift))
            {
                Eto.Forms.Application.Instance.AsyncInvoke(() => { ViewModel?.ExpandCollapseAllLayers(true); });
            }
            else if (args.Item is LayerItem layerItem)
            {
                Eto.Forms.Application.Instance.AsyncInvoke(() => { ViewModel?.ChangeLayerExpanded(layerItem.RhinoLayer, true); });
            }
        }
        /// <summary>
        /// Mirrors OnExpanded: the edit is committed, and then the collapsed state of this layer,
        /// or with Shift held of all layers, is posted to the view model.
        /// </summary>
        protected override void OnCollapsed(TreeGridViewItemEventArgs args)
        {
            if (IsEditing)
            {
                // Commit before handling collapsed as TreeGridView.ReloadItem is called on Windows
                CommitEdit();
            }

            base.OnCollapsed(args);

            if (Keyboard.Modifiers.HasFlag(Keys.Shift))
            {
                Eto.Forms.Application.Instance.AsyncInvoke(() => { ViewModel?.ExpandCollapseAllLayers(false); });
            }
            else if (args.Item is LayerItem layerItem)
            {
                Eto.Forms.Application.Instance.AsyncInvoke(() => { ViewModel?.ChangeLayerExpanded(layerItem.RhinoLayer, false); });
            }
        }

        /// <summary>
        /// True only while an edit is in progress and the cell is a data cell in the Name or
        /// Description column of the selected item, meaning the click landed in an editable text
        /// column of the row being edited. The mouse handlers then leave the edit alone instead of
        /// committing it.
        /// </summary>
        bool IsMouseOneEditingCell(TreeGridCell cell)
        {
            bool rc = false;
            if (IsEditing && cell != null)
            {
                var column = cell.Column;
                if (column != null && cell.Type == GridCellType.Data)
                {
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Name) ||
                        LayerColumns.IsColumn(column, LayerColumns.ColumnType.Description))
                    {
                        if (cell.Item == SelectedItem)
                        {
                            rc = true; // Edit operation
                        }
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// Records the pressed cell for mouse-up and drag tracking. A press outside the cell being
        /// edited commits the edit and selects the clicked layer. A right-press adjusts the
        /// selection by hand. Drag helpers are then reset and the press point is stored, and a
        /// left-press on a property column of an already selected row is marked handled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs args)
        {
            // Cleared before the base call, so a press outside any cell leaves no stale cell for
            // the next mouse-up.
            MouseDownCell = null;

            base.OnMouseDown(args);

            var cell = GetCellAt(args.Location);
            if (cell == null)
            {
                return;
            }

            MouseDownCell = cell;

            var column = cell.Column;
            if (column == null)
            {
                return;
            }

            if (IsEditing)
            {
                if (IsMouseOneEditingCell(cell))
                {
                    return;
                }
                CommitEdit();
                var layer_item = cell.Item as LayerItem;
                if (layer_item != null)
                {
                    SelectedItem = layer_item;
                }
            }

            // RMouse clicks are not setting the selection on DataContext
            if (args.Buttons == MouseButtons.Alternate && cell.Type == GridCellType.Data)
            {
                // Only a right-press on a layer that is not already selected changes the
                // selection; right-pressing inside the selection keeps it, so the menu acts on all
                // selected layers.
                var layer_item = cell.Item as LayerItem;
                if (layer_item != null)
                {
                    // Not in selection
                    bool bInSelection = false;
                    foreach (var si in SelectedItems)
                    {
                        if (si == layer_item)
                        {
                            bInSelection = true;
                            break;
                        }
                    }

                    if (!bInSelection)
                    {
                        var vm = ViewModel;
                        if (vm != null)
                        {
                            // With Ctrl, the clicked layer is added to the current items, and
                            // SelectedRows is rebuilt from the view model's row lookup for that
                            // list.
                            if ((args.Modifiers & Keys.Control) != 0)
                            {
                                // Add to existing selection
                                var selected_items = SelectedItems.ToList();
                                selected_items.Add(layer_item);

                                var selected_rows = vm.GetItemRows(selected_items);
                                SelectedRows = selected_rows;
                            }
                            else if ((args.Modifiers & Keys.Shift) != 0)
                            {
                                // Range select from existing selection
                                var selected_items = SelectedItems.ToList();
                                selected_items.Add(layer_item);

                                var selected_rows = vm.GetItemRows(selected_items);
                                var row_selected_rows = new List<int>();
                                // With Shift, the whole contiguous range from the lowest to the
                                // highest row is selected. For example, rows {3,5} plus a click on
                                // row 9 select 3 through 9, which also picks up the unselected
                                // rows 4, 6, 7 and 8.
                                var row_start = selected_rows.Min();
                                var row_end = selected_rows.Max();
                                for (int row = row_start; row <= row_end; row++)
                                {
                                    row_selected_rows.Add(row);
                                }
                                SelectedRows = row_selected_rows;
                            }
                            else
                            {
                                // Replace selection
                                SelectedItem = layer_item;
                            }
                        }
                    }
                }
            }

            // Reset on every press, so cached state from an earlier drag cannot affect this one.
            ResetDragHelpers();
            MouseDownPoint = args.Location;

            // A left-press on a property column of a row that is already selected is marked
            // handled and returns; the toggle or picker runs at mouse-up. Name and Description are
            // not in this list, so presses there keep the grid's normal behaviour, and presses on
            // unselected rows fall through as well.
            if (args.Buttons == MouseButtons.Primary)
            {
                if (SelectedItems.Contains(cell.Item))
                {
                    // Skip toggling item elements on primary button down
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Current))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Visible))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Locked))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Color))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Material))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Linetype))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.PrintColor))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.PrintWidth))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Section))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.NewDetailOn))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportVisible))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportColor))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportPrintColor))
                    {
                        args.Handled = true;
                        return;
                    }
                    if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportPrintWidth))
                    {
                        args.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True when the pointer is over any cell of the Name column. It is false for null args or
        /// when no cell is there.
        /// </summary>
        bool IsMouseOverNameColumn(MouseEventArgs args)
        {
            bool rc = false;
            if (args != null)
            {
                var cell = GetCellAt(args.Location);
                if (cell != null)
                {
                    var column = cell.Column;
                    if (column != null)
                    {
                        rc = LayerColumns.IsColumn(column, LayerColumns.ColumnType.Name);
                    }
                }
            }
            return rc;
        }

        protected override void OnMouseMove(MouseEventArgs args)
        {
            // Does nothing while a cell is edited or a drag is already running.
            if (IsEditing || IsDragging)
            {
                return;
            }

            base.OnMouseMove(args);

            // When MouseDownCell NULL, allow ToolTipControl item display.
            // MouseDownCell will be set to NULL after the mouse down/up
            // cycle but (IsEditing||IsDragging) false.

            if (MouseDownCell == null || MouseDownCell.Type != GridCellType.Data)
            {
                // Handle tooltips
                var cell = GetCellAt(args.Location);
                // With no pressed data cell the method only updates tooltips: a cell without an
                // item clears the tooltip, and any other cell passes its layer item, location and
                // column.
                if (cell.Item == null)
                {
                    UpdateToolTipString(null, PointF.Empty, -1, null);
                }
                else
                {
                    var layer_item = cell.Item as LayerItem;
                    UpdateToolTipString(layer_item, args.Location, cell.ColumnIndex, cell.Column);
                }
                return;
            }

            // NOTE: Leave!
            args.Handled = true;

            // Drag test: the primary button is down, the press started on Name, the pointer is
            // still over Name, and it has travelled at least DragThreshold from the press point.
            if (!IsDragging && args.Buttons == MouseButtons.Primary)
            {
                if (LayerColumns.IsColumn(MouseDownCell.Column, LayerColumns.ColumnType.Name))
                {
                    if (IsMouseOverNameColumn(args))
                    {
                        if (MouseDownPoint.HasValue)
                        {
                            // Uses the straight-line distance, so a move of 2 across and 2 down
                            // covers about 2.83 and reaches the threshold of 3 only on the next
                            // step.
                            if (MouseDownPoint.Value.Distance(args.Location) >= DragThreshold)
                            {
                                var cell = GetCellAt(args.Location);
                                if (cell.Item != null)
                                {
                                    var vm = ViewModel;
                                    if (vm != null)
                                    {
                                        vm.SetSelectedItem(SelectedItem);
                                        vm.SetSelectedItems(SelectedItems);
                                        if (vm.CanDragSelectedLayers())
                                        {
                                            // The grid's selection is pushed first, so the view
                                            // model decides on the exact rows shown selected. The
                                            // drag starts only if the view model allows it,
                                            // offering Move with the internal data object.
                                            IsDragging = true;
                                            DoDragDrop(CreateDataObject(), DragEffects.Move);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one tooltip control and updates its text and hover area. A new cell rebuilds the
        /// text from the layer item and the column title for the active viewport type. An empty
        /// result clears the tooltip, and a cell already shown only has its bounds moved.
        /// </summary>
        void UpdateToolTipString(LayerItem layerItem, PointF location, int columnIndex, GridColumn gridColumn)
        {
            if (m_toolTipControl == null)
            {
                m_toolTipControl = new Rhino.UI.Controls.ToolTipControl(this, () => { return m_toolTipControlString; }, () => { return ""; });
                m_toolTipControl.ShowIcon = false;
            }

            // A null item, an all-zero location or a missing column clears the text, the bounds
            // and both cached indexes.
            if (layerItem == null || location.IsZero || gridColumn == null)
            {
                m_toolTipControlString = null;
                m_toolTipControl.ItemBounds = null;
                m_toolTipLayerIndex = -1;
                m_toolTipColumnIndex = -1;
                return;
            }

            if (layerItem.Index == m_toolTipLayerIndex && columnIndex == m_toolTipColumnIndex)
            {
                // The 8x8 hover area starts 2 units up and left of the pointer. For example, a
                // pointer at (100,40) gives an area from (98,38) to (106,46) in control space,
                // which is then converted to screen space.
                var bounds = new RectangleF(location - 2, new SizeF(8, 8));
                bounds = RectangleToScreen(bounds);
                m_toolTipControl.ItemBounds = bounds;
                return;
            }

            var column_style = LayerColumns.FindGridColumn(gridColumn);
            // With no view model the title is built as for a Model viewport.
            var element_style = this.ViewModel == null ? ViewportType.Model : this.ViewModel.ActiveViewportType;
            var header_text = LayerColumns.HeaderText(column_style, element_style);

            var tooltip = layerItem.FancyTooltip(column_style, header_text);
            if (string.IsNullOrEmpty(tooltip))
            {
                m_toolTipControlString = null;
                m_toolTipControl.ItemBounds = null;
                m_toolTipLayerIndex = -1;
                m_toolTipColumnIndex = -1;
                return;
            }

            m_toolTipControlString = tooltip;
            var item_bounds = new RectangleF(location - 2, new SizeF(8, 8));
            item_bounds = RectangleToScreen(item_bounds);
            m_toolTipControl.ItemBounds = item_bounds;
            m_toolTipLayerIndex = layerItem.Index;
            m_toolTipColumnIndex = columnIndex;
        }

        /// <summary>
        /// A release outside any cell, or during an edit, does nothing. A pending header resize is
        /// saved first and ends the handling. After that the release must hit the same item, cell
        /// type and column as the press. Right-release then opens the column chooser on a header or
        /// the context menu on a cell; left-release on a layer's property column runs that column's
        /// action.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);

            var cell = GetCellAt(args.Location);
            if (cell == null)
            {
                return;
            }

            if (IsEditing)
            {
                return;
            }

            ResetDragHelpers();

            // Returning right after saving means the release that ends a header resize never also
            // counts as a click.
            if (IsColumnHeaderResizing)
            {
                IsColumnHeaderResizing = false;
                UpdateCurrentColumnStyle();
                SaveCurrentColumnStyle();
                UpdateColumnHeaderText();
                return;
            }

            // Skip if mouse location has changed.
            bool valid_item = MouseDownCell == null ? false : 
                              MouseDownCell.Item == cell.Item &&
                              MouseDownCell.Type == cell.Type &&
                              MouseDownCell.ColumnIndex == cell.ColumnIndex;
            // Cleared after the comparison above, so each press counts for at most one release.
            // For example, pressing on row A's Color cell and releasing on row B's Color cell
            // toggles nothing, because the items differ.
            MouseDownCell = null;
            if (!valid_item)
            {
                return;
            }

            // Any edit is committed before a menu or popup is shown, so the edited text is not
            // lost when focus moves.
            if (cell.Type == GridCellType.ColumnHeader && args.Buttons == MouseButtons.Alternate)
            {
                CommitEdit();
                OnColumnHeaderMouseUp(args);
                return;
            }

            if (args.Buttons == MouseButtons.Alternate)
            {
                CommitEdit();
                OnContextMenu(cell, args.Location);
                return;
            }

            var layer_item = cell.Item as LayerItem;
            if (layer_item == null)
            {
                return;
            }

            var column = cell.Column;
            if (column == null)
            {
                return;
            }

            var vm = ViewModel;
            if (vm == null)
            {
                return;
            }

            // The view model is given the clicked item and the grid's current multi-selection
            // before each action, so the change acts on what is shown selected.
            vm.SetSelectedItem(cell.Item);
            vm.SetSelectedItems(SelectedItems);

            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Current))
            {
                vm.ChangeCurrentLayer(layer_item.RhinoLayer);
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Visible))
            {
                vm.ChangeLayerVisible(layer_item.RhinoLayer);
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Locked))
            {
                vm.ChangeLayerLock(layer_item.RhinoLayer);
                args.Handled = true;
                return;
            }
            // Actions that open a picker are bracketed by IsDialoging, so the flag is true only
            // while the view model's picker call runs.
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Color))
            {
                IsDialoging = true;
                vm.ChangeLayerColor(this, layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Material))
            {
                IsDialoging = true;
                vm.ChangeLayerMaterial(layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Linetype))
            {
                IsDialoging = true;
                vm.ChangeLayerLinetype(layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.PrintColor))
            {
                IsDialoging = true;
                vm.ChangeLayerPlotColor(this, layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.PrintWidth))
            {
                IsDialoging = true;
                vm.ChangeLayerPlotWeight(layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.Section))
            {
                IsDialoging = true;
                vm.ChangeLayerSectionStyle(layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.NewDetailOn))
            {
                vm.ChangeLayerNewDetailOn(layer_item.RhinoLayer);
                args.Handled = true;
                return;
            }
            // The same column changes model visibility while the model is active and per-viewport
            // visibility otherwise.
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportVisible))
            {
                if (vm.IsModelActive)
                {
                    vm.ChangeLayerModelVisible(layer_item.RhinoLayer);
                }
                else
                {
                    vm.ChangeLayerViewportVisible(layer_item.RhinoLayer);
                }
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportColor))
            {
                IsDialoging = true;
                vm.ChangeLayerViewportColor(this, layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportPrintColor))
            {
                IsDialoging = true;
                vm.ChangeLayerViewportPrintColor(this, layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
            if (LayerColumns.IsColumn(column, LayerColumns.ColumnType.ViewportPrintWidth))
            {
                IsDialoging = true;
                vm.ChangeLayerViewportPrintWidth(layer_item.RhinoLayer);
                IsDialoging = false;
                args.Handled = true;
                return;
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);

            var cell = GetCellAt(args.Location);
            // Storing the cell also puts OnMouseMove into drag-tracking mode until the next
            // release clears it.
            MouseDownCell = cell;
            if (cell == null || cell.Type != GridCellType.Data)
            {
                return;
            }

            var layer_item = cell.Item as LayerItem;
            if (layer_item == null || args.Buttons != MouseButtons.Primary)
            {
                return;
            }

            // A double-click outside the cell being edited commits that edit and selects the
            // double-clicked layer.
            if (IsEditing)
            {
                if (IsMouseOneEditingCell(cell))
                {
                    return;
                }
                CommitEdit();
                SelectedItem = layer_item;
            }

            var column = cell.Column;
            if (column != null)
            {
                var is_name_column = LayerColumns.IsColumn(column, LayerColumns.ColumnType.Name);
                var is_current_column = LayerColumns.IsColumn(column, LayerColumns.ColumnType.Current);
                // Only the Name and Current columns react to a double-click; any other column is
                // left to the base handler.
                if (is_name_column | is_current_column)
                {
                    // With double-click rename enabled, a double-click on Name renames the
                    // selected row. Marking the event handled keeps the tree from toggling the row
                    // as well. The Current column always makes the layer current instead.
                    if (UseDoubleClickRename() && !is_current_column)
                    {
                        // Mouse clicked on a name cell...

                        // Item cell editing mode on...
                        var cell_row = SelectedRow;
                        if (cell_row >= 0)
                        {
                            // Handled, do not expand/collapse tree element.
                            args.Handled = true;
                            Focus();
                            BeginEdit(cell_row, 0);
                        }
                    }
                    else
                    {
                        // ...and tree item editing off.
                        args.Handled = true;
                        ViewModel?.ChangeCurrentLayer(layer_item?.RhinoLayer);
                    }
                }
            }
        }

        protected override void OnColumnHeaderClick(GridColumnEventArgs args)
        {
            base.OnColumnHeaderClick(args);
            var vm = ViewModel;
            if (vm != null)
            {
                if (args.Column != null)
                {
                    // The clicked column's sort type is sent to the view model; a column without a
                    // mapping sends SortType.None.
                    var sort_type = SortTypeFromColumnType(LayerColumns.FindGridColumn(args.Column));
                    vm.SetLayerSortType(sort_type);
                }
            }
        }

        void OnColumnHeaderMouseUp(MouseEventArgs args)
        {
            args.Handled = true;
            // The click point is converted to screen coordinates because the popup form is placed
            // in screen space.
            var point = new Eto.Drawing.Point(PointToScreen(args.Location));
            ShowColumnHeaderPopUpForm(point);
        }

        /// <summary>
        /// Shows the filter popup, bound to the same view model, at the given screen point.
        /// </summary>
        public void ShowLayerFiltersPopUpForm(Eto.Drawing.Point point)
        {
            var popup = new LayerFiltersPopUpForm(ViewModel);
            popup.Location = point;
            popup.Show();
        }

        /// <summary>
        /// Builds one checkbox for each column that the current group allows in the menu. The loop
        /// starts at index 1, so the Name column is never offered. Each box's Tag holds its column
        /// index, and toggling the box flips that column's Visible flag. The index is range-checked
        /// because the column count is read again when the box changes. Nothing is shown if the
        /// group is null.
        /// </summary>
        public void ShowColumnHeaderPopUpForm(Eto.Drawing.Point point)
        {
            LayerColumnGroup column_group = null;
            if (CurrentViewportType == ViewportType.Model)
            {
                column_group = m_model_columns;
            }
            else
            {
                column_group = m_viewport_columns;
            }
            if (column_group == null)
            {
                return;
            }

            var check_boxes = new List<CheckBox>();
            for (int index = 1; index < Columns.Count; index++)
            {
                if (!column_group.CanShowInMenu(index))
                {
                    continue;
                }
                // The label comes from HeaderToolTip because header text is blank for narrow
                // columns, while the tooltip always holds the full title.
                var check_box = new CheckBox { Text = Columns[index].HeaderToolTip, Checked = Columns[index].Visible, Tag = index, ThreeState = false };
                check_box.CheckedChanged += (s, e) =>
                {
                    var check = s as CheckBox;
                    if (check != null)
                    {
                        var column_index = (int)check.Tag;
                        if (column_index >= 1 && column_index < Columns.Count)
                        {
                            Columns[column_index].Visible = !Columns[column_index].Visible;
                        }
                    }
                };
                check_boxes.Add(check_box);
            }

            var popup = new ColumnHeaderPopUpForm(this, check_boxes);
            popup.Location = point;
            popup.Show();
        }

        protected override void OnCellClick(GridCellMouseEventArgs args)
        {
            base.OnCellClick(args);
        }

        #region Drag and Drop

        /// <summary>
        /// Singular text for zero or one selected row, plural for two or more.
        /// </summary>
        private string DropDescription
        {
            get
            {
                if (SelectedRows.Count() <= 1)
                {
                    return Localization.LocalizeString("Move Layer", 866);
                }
                return Localization.LocalizeString("Move Layers", 865);
            }
        }

        /// <summary>
        /// The data object only marks the drag as internal. Drops read which layers move from the
        /// view model's selection, not from this payload.
        /// </summary>
        private DataObject CreateDataObject()
        {
            var data = new DataObject();
            data.SetString(DataObjectType, DataObjectType);
            return data;
        }

        /// <summary>
        /// Returns drag tracking to idle: no press point, not dragging, no cached location or info,
        /// and Move as the assumed effect.
        /// </summary>
        private void ResetDragHelpers()
        {
            MouseDownPoint = null;
            IsDragging = false;
            LastDragOverLocation = new PointF(-1, -1);
            LastDragInfo = new DragInfoHelper();
            LastDragEffects = DragEffects.Move;
        }

        protected override void OnDragEnter(DragEventArgs args)
        {
            base.OnDragEnter(args);

            var vm = ViewModel;
            if (vm != null)
            {
                // An internal drag needs no setup on entry; OnDragOver evaluates it.
                if (args.Data.Contains(DataObjectType))
                {
                    // Dragging location.
                }
                else
                {
                    // Dragging from outside LayersPanel.

                    // On OSX, when drag not dropped, we have to default panel viewmodel layer index.
                    vm.ForeignDropLayerIndex = -2147483647;

                    // Foreign drag info is narrowed with RestrictToOver before any effect is
                    // offered.
                    var drag_info = GetDragInfo(args);
                    if (drag_info != null)
                    {
                        drag_info.RestrictToOver();
                    }

                    // Copy is offered on entry for every foreign drag. A drag that carries a
                    // material id also shows the "Assign" description where the platform supports
                    // one, and any other data clears the description.
                    args.Effects = DragEffects.Copy;

                    if (args.Data.Contains(MaterialObjectType))
                    {
                        // Set the current operation text if the platform supports it
                        if (args.SupportsDropDescription)
                        {
                            args.SetDropDescription(Localization.LocalizeString("Assign", 1113), null);
                        }
                    }
                    else
                    {
                        // Set the current operation text if the platform supports it
                        if (args.SupportsDropDescription)
                        {
                            args.SetDropDescription(null, null);
                        }
                    }
                }
            }
        }

        protected override void OnDragOver(DragEventArgs args)
        {
            base.OnDragOver(args);

            var vm = ViewModel;
            if (vm != null)
            {
                // Foreign drags are judged on every call without caching. A material gets Copy
                // only where the view model accepts it, and None otherwise. Any other data always
                // gets Copy, and the final decision is left to DropForeignObject.
                if (!args.Data.Contains(DataObjectType))
                {
                    vm.ForeignDropLayerIndex = -2147483647;

                    // Dragging from outside LayersPanel.
                    var drag_info = GetDragInfo(args);
                    if (drag_info != null)
                    {
                        drag_info.RestrictToOver();
                    }

                    if (args.Data.Contains(MaterialObjectType))
                    {
                        var can_drop = vm.CanDropMaterial(drag_info);
                        if (can_drop)
                        {
                            // Allow drop
                            args.Effects = DragEffects.Copy;
                            if (args.SupportsDropDescription)
                            {
                                args.SetDropDescription(Localization.LocalizeString("Assign", 1114), null);
                            }
                        }
                        else
                        {
                            args.Effects = DragEffects.None;
                            if (args.SupportsDropDescription)
                            {
                                args.SetDropDescription(null, null);
                            }
                        }
                    }
                    else
                    {
                        args.Effects = DragEffects.Copy;
                        if (args.SupportsDropDescription)
                        {
                            args.SetDropDescription(null, null);
                        }
                    }
                    return;
                }

                // An internal drag at the same location as the last call reuses the cached effect
                // without consulting the view model.
                if (LastDragOverLocation == args.Location)
                {
                    // Survey says... no change if calling SetDragDescription...
                    args.Effects = LastDragEffects;
                    return;
                }

                LastDragOverLocation = args.Location;
                var layers_drag_info = GetDragInfo(args);
                // Drag info equal to the last one also reuses the cached effect, so moving within
                // the same target position does not repeat the drop check.
                if (layers_drag_info == null || LastDragInfo.CompareTo(layers_drag_info))
                {
                    args.Effects = LastDragEffects;
                    return;
                }

                // The new info is stored before the check, so a refused position is cached too and
                // is not asked about again until the info changes.
                LastDragInfo = (DragInfoHelper)layers_drag_info;

                // Move is allowed only when the view model can drop the current selection at this
                // position, and the singular or plural "Move Layer" text is shown.
                if (args.Data.Contains(DataObjectType) && vm.CanDropSelectedLayers(layers_drag_info))
                {
                    args.Effects = LastDragEffects = DragEffects.Move;
                    // Set the current operation text if the platform supports it
                    if (args.SupportsDropDescription)
                    {
                        args.SetDropDescription(DropDescription, null);
                    }
                    return;
                }
            }

            // Reached when there is no view model or the view model refuses the internal drop. The
            // None effect is cached as well.
            args.Effects = LastDragEffects = DragEffects.None;
            // Set the current operation text if the platform supports it
            if (args.SupportsDropDescription)
            {
                args.SetDropDescription(null, null);
            }
        }

        protected override void OnDragLeave(DragEventArgs args)
        {
            base.OnDragLeave(args);

            MouseDownCell = null;
        }

        /// <summary>
        /// Sends the drop to the view model according to its data format. Internal layer data moves
        /// the selected layers; a material id that parses as a Guid assigns that material; anything
        /// else goes to the view model as a foreign object, along with the full event args. Nothing
        /// is dropped when there is no view model or no drag info, and any exception is swallowed.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);

            try
            {
                var vm = ViewModel;
                var drag_info = GetDragInfo(args);
                if (vm != null && drag_info != null)
                {
                    if (args.Data.Contains(DataObjectType))
                    {
                        vm.DropSelectedLayers(drag_info);
                    }
                    else if (args.Data.Contains(MaterialObjectType))
                    {
                        // Dragged from Render Content panel.
                        System.Guid id;
                        // A payload that is not a valid Guid is ignored without notice.
                        if (Guid.TryParse(args.Data.GetString(MaterialObjectType), out id))
                        {
                            vm.DropRenderMaterial(id, drag_info);
                        }
                    }
                    else
                    {
                        vm.DropForeignObject(args, drag_info);
                    }
                }

                MouseDownCell = null;
            }
            catch
            {
            }

            // Focus returns to the grid after every drop, including a failed one.
            Focus();
        }

        /// <summary>
        /// Clears all drag state and the pressed cell when a drag ends, so the next press starts
        /// clean.
        /// </summary>
        protected override void OnDragEnd(DragEventArgs args)
        {
            base.OnDragEnd(args);

            ResetDragHelpers();
            MouseDownCell = null;
        }

        #endregion

        #region Context Menu

        /// <summary>
        /// Entry point for a cell-click argument. Empty space, or a cell that is not a layer, shows
        /// the new-layer menu; a layer cell goes to the cell overload, which the mouse-up path
        /// calls directly.
        /// </summary>
        protected void OnContextMenu(GridCellMouseEventArgs args)
        {
            args.Handled = true;
            var cell = GetCellAt(args.Location);
            if (cell == null)
            {
                ShowNewLayerContextMenu(args.Location);
                return;
            }

            var layer_item = cell.Item as LayerItem;
            if (layer_item == null)
            {
                ShowNewLayerContextMenu(args.Location);
                return;
            }

            OnContextMenu(cell, args.Location);
        }

        /// <summary>
        /// Builds the layer context menu. The selection is pushed to the view model and selection
        /// facts are read once, so each item's Enabled state is fixed when the menu is built. A
        /// group for the clicked column comes first, then a Properties submenu, then fixed groups.
        /// Most actions are posted with AsyncInvoke, so they run after the click handler returns.
        /// Any exception is swallowed, so a failure simply shows no menu.
        /// </summary>
        protected void OnContextMenu(TreeGridCell cell, PointF location)
        {
            try
            {
                if (cell == null)
                {
                    ShowNewLayerContextMenu(location);
                    return;
                }

                var layer_item = cell.Item as LayerItem;
                if (layer_item == null)
                {
                    ShowNewLayerContextMenu(location);
                    return;
                }

                var column = cell.Column;
                if (column == null)
                {
                    return;
                }

                var vm = ViewModel;
                if (vm == null)
                {
                    return;
                }

                // Raised before the menu exists, so an edit that starts while the menu is being
                // built is cancelled.
                IsMenuing = true;
                vm.SetSelectedItem(cell.Item);
                vm.SetSelectedItems(SelectedItems);

                // Commands that change objects or layers are disabled while a command is running.
                bool command_active = vm.IsCommandRunning;
                bool has_objects = vm.GetSelectedObjectInfo(out bool has_full_path_objects, out bool has_component_objects);
                // Returns the number of selected layers, plus counts of reference, worksession and
                // block definition layers among them. These counts gate the items below.
                int total_item_count = vm.GetSelectedLayerInfo(out int reference_count, out int worksession_count, out int block_def_count);
                bool has_layers = total_item_count > 0;
                bool has_reference_layers = reference_count > 0;

                bool doc_has_sub_layers = vm.DocumentHasSubLayers;

                var context_menu = new ContextMenu();
                // While the menu is open the Name column is not editable, so no rename can begin
                // behind it. Closing restores editing.
                context_menu.Opening += (s, e) =>
                {
                    this.Columns[0].Editable = false;
                    IsMenuing = true;
                };
                context_menu.Closing += (s, e) =>
                {
                    this.Columns[0].Editable = true;
                    IsMenuing = false;
                };

                string restore_string = Localization.LocalizeString("Restore Default", 2471);

                var submItems = new List<MenuItem>();

                // The first group depends on the clicked column. Most columns get a single
                // "Restore Default" item; Name, Color and ViewportVisible get more.
                var element_type = LayerColumns.FindGridColumn(column);
                switch (element_type)
                {
                    // Name
                    case LayerColumns.ColumnType.Name:
                        // Worksession items appear only on Windows, and only when the worksession
                        // count equals the total count, for example three selected layers that are
                        // all worksession layers. "Set Active Model" further needs exactly one.
                        // This submenu is added to the menu directly rather than through
                        // submItems.
                        if (HostUtils.RunningOnWindows && worksession_count == total_item_count)
                        {
                            var sub_menu_1 = context_menu.Items.GetSubmenu(Localization.LocalizeString("Worksession Reference", 867), 0, true, true);

                            var ws_ref_set_as_current = new ButtonMenuItem() { Text = Localization.LocalizeString("Set Active Model", 868), Enabled = worksession_count == 1 };
                            ws_ref_set_as_current.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.WorksessionSetActiveModel(); });
                            sub_menu_1.Items.Add(ws_ref_set_as_current);

                            sub_menu_1.Items.Add(new SeparatorMenuItem());

                            var ws_ref_detach = new ButtonMenuItem() { Text = Localization.LocalizeString("Detach Model", 869) };
                            ws_ref_detach.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.WorksessionDetachModel(); });
                            sub_menu_1.Items.Add(ws_ref_detach);

                            var ws_ref_update = new ButtonMenuItem() { Text = Localization.LocalizeString("Update Model", 870), Enabled = vm.WorksessionModelUpdateIsAvailable() };
                            ws_ref_update.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.WorksessionUpdateModel(); });
                            sub_menu_1.Items.Add(ws_ref_update);

                            sub_menu_1.Items.Add(new SeparatorMenuItem());

                            var ws_ref_attach = new ButtonMenuItem() { Text = Localization.LocalizeString("Attach Model...", 871) };
                            ws_ref_attach.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.WorksessionAttachModel(); });
                            sub_menu_1.Items.Add(ws_ref_attach);
                        }
                        else if (block_def_count == total_item_count)
                        {
                            // Offered when the block definition count equals the total count, that
                            // is, when every selected layer comes from a block definition.
                            var rest_block_layer_props = new ButtonMenuItem() { Text = Localization.LocalizeString("Reset Linked Block Layer Properties", 2469), Enabled = has_layers };
                            rest_block_layer_props.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLinkedBlockLayerProperties(); });
                            submItems.Add(rest_block_layer_props);
                        }
                        break;
                    // Color
                    case LayerColumns.ColumnType.Color:
                        {
                            var reset_color = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerColor(); });
                            submItems.Add(reset_color);

                            var random_color = new ButtonMenuItem() { Text = Localization.LocalizeString("Random Color", 2474), Enabled = has_layers };
                            random_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.RandomLayerColor(); });
                            submItems.Add(random_color);

                            // Blending needs more than two selected layers; two is not enough,
                            // three is.
                            var blend_color = new ButtonMenuItem() { Text = Localization.LocalizeString("Blend Colors", 5116), Enabled = total_item_count > 2 };
                            blend_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.BlendLayerColors(); });
                            submItems.Add(blend_color);
                        }
                        break;
                    // Material
                    case LayerColumns.ColumnType.Material:
                        {
                            // Restore is disabled when any reference layer is selected for
                            // material, linetype, section and description, but not for color,
                            // print and viewport settings.
                            var reset_material = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers && !has_reference_layers };
                            reset_material.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerMaterial(); });
                            submItems.Add(reset_material);
                        }
                        break;
                    // Linetype
                    case LayerColumns.ColumnType.Linetype:
                        {
                            var reset_Linetype = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers && !has_reference_layers };
                            reset_Linetype.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerLinetype(); });
                            submItems.Add(reset_Linetype);
                        }
                        break;
                    // PrintColor
                    case LayerColumns.ColumnType.PrintColor:
                        {
                            var reset_print_color = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_print_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerPlotColor(); });
                            submItems.Add(reset_print_color);
                        }
                        break;
                    // PrintWidth
                    case LayerColumns.ColumnType.PrintWidth:
                        {
                            var reset_print_width = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_print_width.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerPlotWeight(); });
                            submItems.Add(reset_print_width);
                        }
                        break;
                    // Section
                    case LayerColumns.ColumnType.Section:
                        {
                            var reset_section = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers && !has_reference_layers };
                            reset_section.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerSectionStyle(); });
                            submItems.Add(reset_section);
                        }
                        break;
                    // NewDetailOn
                    case LayerColumns.ColumnType.NewDetailOn:
                        {
                            var reset_new_detail = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_new_detail.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerNewDetailOn(); });
                            submItems.Add(reset_new_detail);
                        }
                        break;
                    // VIEWPORT
                    case LayerColumns.ColumnType.ViewportVisible:
                        {
                            var reset_viewport_visible = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_viewport_visible.Click += (s, e) => 
                            {
                                // The choice between model and per-viewport visibility is made
                                // when the item is clicked, not when it is built, matching the
                                // click behaviour of this column.
                                if (vm.IsModelActive)
                                {
                                    Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerModelVisible(); });
                                }
                                else
                                {
                                    Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerViewportVisible(); });
                                }
                            };
                            submItems.Add(reset_viewport_visible);

                            // In Model or Detail only
                            if (vm.ActiveViewportType == ViewportType.DetailViewport)
                            {
                                // A detail viewport adds two submenus, for turning layers off or
                                // on in this detail only. Each offers "This Layout" (second
                                // argument true) and "All Layouts" (second argument false), and
                                // each needs at least one selected layer.
                                submItems.Add(new SeparatorMenuItem());

                                var inDetailSubMenu = new SubMenuItem { Text = Localization.LocalizeString("Layer Off in this Detail Only", 1264) };

                                var removeAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("This Layout", 1992),
                                };
                                removeAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInDetailOnly(false, true); });
                                removeAll.Enabled = has_layers;
                                inDetailSubMenu.Items.Add(removeAll);

                                var removeAllAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("All Layouts", 1993),
                                };
                                removeAllAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInDetailOnly(false, false); });
                                removeAllAll.Enabled = has_layers;
                                inDetailSubMenu.Items.Add(removeAllAll);

                                submItems.Add(inDetailSubMenu);

                                var inDetailOnly = new SubMenuItem { Text = Localization.LocalizeString("Layer On in this Detail Only", 881) };
                                var showAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("This Layout", 2470),
                                };
                                showAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInDetailOnly(true, true); });
                                showAll.Enabled = has_layers;
                                inDetailOnly.Items.Add(showAll);

                                var showAllAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("All Layouts", 2491),
                                };
                                showAllAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInDetailOnly(true, false); });
                                showAllAll.Enabled = has_layers;
                                inDetailOnly.Items.Add(showAllAll);

                                submItems.Add(inDetailOnly);
                            }
                            else if (vm.ActiveViewportType == ViewportType.PageViewMainViewport)
                            {
                                submItems.Add(new SeparatorMenuItem());

                                // On a layout page the same pair acts on the selected details
                                // instead, so its items need at least one selected detail rather
                                // than selected layers.
                                var any_details_selected = vm.SelectedDetails().Length != 0;
                                var inDetailSubMenu = new SubMenuItem { Text = Localization.LocalizeString("Layer Off in Selected Detail Only", 2525) };

                                var removeAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("This Layout", 2526),
                                };
                                removeAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInSelectedDetailOnly(false, true); });
                                removeAll.Enabled = any_details_selected;
                                inDetailSubMenu.Items.Add(removeAll);

                                var removeAllAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("All Layouts", 2527),
                                };
                                removeAllAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInSelectedDetailOnly(false, false); });
                                removeAllAll.Enabled = any_details_selected;
                                inDetailSubMenu.Items.Add(removeAllAll);

                                submItems.Add(inDetailSubMenu);

                                var inDetailOnly = new SubMenuItem { Text = Localization.LocalizeString("Layer On in Selected Detail Only", 2528) };
                                var showAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("This Layout", 2529),
                                };
                                showAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInSelectedDetailOnly(true, true); });
                                showAll.Enabled = any_details_selected;
                                inDetailOnly.Items.Add(showAll);

                                var showAllAll = new ButtonMenuItem
                                {
                                    Text = Localization.LocalizeString("All Layouts", 2530),
                                };
                                showAllAll.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.LayerVisibleInSelectedDetailOnly(true, false); });
                                showAllAll.Enabled = any_details_selected;
                                inDetailOnly.Items.Add(showAllAll);

                                submItems.Add(inDetailOnly);
                            }
                        }
                        break;
                    // ViewportColor
                    case LayerColumns.ColumnType.ViewportColor:
                        {
                            var reset_viewport_color = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_viewport_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerViewportColor(); });
                            submItems.Add(reset_viewport_color);
                        }
                        break;
                    // ViewportPrintColor
                    case LayerColumns.ColumnType.ViewportPrintColor:
                        {
                            var reset_viewport_print_color = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_viewport_print_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerViewportPrintColor(); });
                            submItems.Add(reset_viewport_print_color);
                        }
                        break;
                    // ViewportPrintWidth
                    case LayerColumns.ColumnType.ViewportPrintWidth:
                        {
                            var reset_viewport_print_width = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers };
                            reset_viewport_print_width.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerViewportPrintWidth(); });
                            submItems.Add(reset_viewport_print_width);
                        }
                        break;
                    // Description
                    case LayerColumns.ColumnType.Description:
                        {
                            var reset_description = new ButtonMenuItem() { Text = restore_string, Enabled = has_layers && !has_reference_layers };
                            reset_description.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ResetLayerDescription(); });
                            submItems.Add(reset_description);
                        }
                        break;
                }

                // Null when the clicked item has no layer, and then no Properties group is added.
                var properties_menu_item = GetPropertiesSubMenu(vm, layer_item, vm.ActiveViewportType);

                var select_objects = new ButtonMenuItem() { Text = Localization.LocalizeString("Select Objects", 916), Enabled = has_layers }; select_objects.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.SelectLayerObjects(); });
                var select_sub_objects = new ButtonMenuItem() { Text = Localization.LocalizeString("Select Sublayer Objects", 917), Enabled = (has_layers && doc_has_sub_layers) }; select_sub_objects.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.SelectSubLayerObjects(); });
                // Change Object Layer also requires that none of the selected objects are
                // full-path objects; Copy Objects to Layer does not check that.
                var change_object_layer = new ButtonMenuItem() { Text = Localization.LocalizeString("Change Object Layer", 918), Enabled = has_layers && !has_reference_layers && has_objects && !has_full_path_objects && !command_active }; change_object_layer.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ChangeObjectLayer(); });
                var copy_object_layer = new ButtonMenuItem() { Text = Localization.LocalizeString("Copy Objects to Layer", 919), Enabled = has_layers && !has_reference_layers && has_objects && !command_active }; copy_object_layer.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.CopyObjectsToLayer(); });
                // Copy Full Path and One Layer On need exactly one selected layer. They act on the
                // clicked item's layer directly and run synchronously, without AsyncInvoke.
                var copy_full_path = new ButtonMenuItem() { Text = Localization.LocalizeString("Copy Full Path", 5364), Enabled = total_item_count == 1 }; copy_full_path.Click += (s, e) => {var layer = layer_item?.RhinoLayer; if (null != layer) { var clipboard = new Clipboard(); clipboard.Text = layer.FullPath; } };
                var one_layer_on = new ButtonMenuItem() { Text = Localization.LocalizeString("One Layer On", 920), Enabled = total_item_count == 1 }; one_layer_on.Click += (s, e) => vm.OneLayerOn(layer_item?.RhinoLayer);
                var match_properties = new ButtonMenuItem() { Text = Localization.LocalizeString("Match Properties...", 921), Enabled = has_layers }; match_properties.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.MatchProperties(); });

                // New Layer and New Sublayer run synchronously, so BeginEdit can put the returned
                // row straight into name editing. A negative row means nothing was created. The
                // sublayer variant passes true as the second argument.
                var new_layer = new ButtonMenuItem() { Enabled = true, Text = Localization.LocalizeString("New Layer", 1979) }; new_layer.Click += (s, e) => 
                {
                    var new_layer_index = vm.CreateNewLayer(layer_item?.RhinoLayer);
                    if (new_layer_index >= 0)
                    {
                        Focus();
                        BeginEdit(new_layer_index, 0);
                    }
                };

                var new_child = new ButtonMenuItem() { Enabled = true, Text = Localization.LocalizeString("New Sublayer", 2579) }; new_child.Click += (s, e) =>
                {
                    var new_child_index = vm.CreateNewLayer(layer_item?.RhinoLayer, true);
                    if (new_child_index >= 0)
                    {
                        Focus();
                        BeginEdit(new_child_index, 0);
                    }
                };

                // Duplicating also returns a row to rename; the true argument of the second item
                // copies the layer's objects too.
                var duplicate_layers = new ButtonMenuItem() { Text = Localization.LocalizeString("Duplicate Layer", 922), Enabled = has_layers && !has_reference_layers }; duplicate_layers.Click += (s, e) => 
                {
                    var copy_index = vm.DuplicateLayers(false);
                    if (copy_index >= 0)
                    {
                        Focus();
                        BeginEdit(copy_index, 0);
                    }
                };
                var duplicate_layer_objects = new ButtonMenuItem() { Text = Localization.LocalizeString("Duplicate Layer and Objects", 923), Enabled = has_layers && !has_reference_layers }; duplicate_layer_objects.Click += (s, e) => 
                {
                    var copy_index = vm.DuplicateLayers(true);
                    if (copy_index >= 0)
                    {
                        Focus();
                        BeginEdit(copy_index, 0);
                    }
                };

                var delete_layer = new ButtonMenuItem() { Text = Localization.LocalizeString("Delete", 925), Enabled = has_layers && !has_reference_layers && !command_active }; delete_layer.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.DeleteLayer(); });
                // Rename edits column 0 of SelectedRow directly. It needs exactly one
                // non-reference layer and no running command.
                var rename_layer = new ButtonMenuItem() { Text = Localization.LocalizeString("Rename", 926), Enabled = total_item_count == 1 && !has_reference_layers && !command_active }; rename_layer.Click += (s, e) =>
                {
                    Focus();
                    BeginEdit(SelectedRow, 0);
                };

                var expand_all_layers = new ButtonMenuItem() { Text = Localization.LocalizeString("Expand Sublayers", 927), Enabled = doc_has_sub_layers }; expand_all_layers.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ExpandCollapseSublayers(true); });
                var collapse_all_layers = new ButtonMenuItem() { Text = Localization.LocalizeString("Collapse Sublayers", 928), Enabled = doc_has_sub_layers }; collapse_all_layers.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ExpandCollapseSublayers(false); });

                // The column-specific and Properties groups, each followed by a separator, are
                // added only when present, so the fixed groups always start the menu otherwise.
                if (submItems.Count > 0)
                {
                    foreach (var item in submItems) context_menu.Items.Add(item);
                    context_menu.Items.Add(new SeparatorMenuItem());
                }

                if (properties_menu_item != null)
                {
                    context_menu.Items.Add(properties_menu_item);
                    context_menu.Items.Add(new SeparatorMenuItem());
                }

                context_menu.Items.Add(select_objects);
                context_menu.Items.Add(select_sub_objects);
                context_menu.Items.Add(new SeparatorMenuItem());

                context_menu.Items.Add(change_object_layer);
                context_menu.Items.Add(copy_object_layer);
                context_menu.Items.Add(new SeparatorMenuItem());

                context_menu.Items.Add(new_layer);
                context_menu.Items.Add(new_child);
                context_menu.Items.Add(new SeparatorMenuItem());

                context_menu.Items.Add(duplicate_layers);
                context_menu.Items.Add(duplicate_layer_objects);
                context_menu.Items.Add(new SeparatorMenuItem());

                context_menu.Items.Add(copy_full_path);
                context_menu.Items.Add(one_layer_on);
                context_menu.Items.Add(match_properties);
                context_menu.Items.Add(new SeparatorMenuItem());

                context_menu.Items.Add(delete_layer);
                context_menu.Items.Add(rename_layer);
                context_menu.Items.Add(new SeparatorMenuItem());

                context_menu.Items.Add(expand_all_layers);
                context_menu.Items.Add(collapse_all_layers);

                context_menu.Show(this, location);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the Properties submenu for the clicked item's layer. Check items show the layer's
        /// persistent state at build time, and clicking any entry posts the matching view-model
        /// change for this layer. Unlike the column-specific items, nothing here is disabled. It
        /// returns null when the view model, the item or its layer is null.
        /// </summary>
        private SubMenuItem GetPropertiesSubMenu(LayersPanelViewModel vm, LayerItem layerItem, Rhino.Display.ViewportType viewportType)
        {
            if (vm == null || layerItem == null)
            {
                return null;
            }

            var layer = layerItem.RhinoLayer;
            if (null == layer)
            {
                return null;
            }

            var properties_menu = new SubMenuItem() { Text = Localization.LocalizeString("Properties", 2297) };

            // "On" and "Lock" read the layer's persistent visibility and locking, not the current
            // view's state.
            var layer_on = new CheckMenuItem { Text = Localization.LocalizeString("On", 2906), Checked = layer.GetPersistentVisibility() };
            layer_on.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerVisible(layer));
            properties_menu.Items.Add(layer_on);

            var layer_locked = new CheckMenuItem { Text = Localization.LocalizeString("Lock", 2907), Checked = layer.GetPersistentLocking() };
            layer_locked.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerLock(layer));
            properties_menu.Items.Add(layer_locked);

            properties_menu.Items.Add(new SeparatorMenuItem());

            var layer_color = new ButtonMenuItem { Text = Localization.LocalizeString("Color...", 2908) };
            layer_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerColor(this, layer));
            properties_menu.Items.Add(layer_color);

            var layer_material = new ButtonMenuItem { Text = Localization.LocalizeString("Material...", 2909) };
            layer_material.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerMaterial(layer));
            properties_menu.Items.Add(layer_material);

            var layer_linetype = new ButtonMenuItem { Text = Localization.LocalizeString("Linetype...", 2910) };
            layer_linetype.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerLinetype(layer));
            properties_menu.Items.Add(layer_linetype);

            var layer_print_color = new ButtonMenuItem { Text = Localization.LocalizeString("Print Color...", 2911) };
            layer_print_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerPlotColor(this, layer));
            properties_menu.Items.Add(layer_print_color);

            var layer_print_width = new ButtonMenuItem { Text = Localization.LocalizeString("Print Width...", 2912) };
            layer_print_width.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerPlotWeight(layer));
            properties_menu.Items.Add(layer_print_width);

            var layer_section_style = new ButtonMenuItem { Text = Localization.LocalizeString("Section Style...", 2914) };
            layer_section_style.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerSectionStyle(layer));
            properties_menu.Items.Add(layer_section_style);

            var layer_new_detail_on = new CheckMenuItem { Text = Localization.LocalizeString("New Detail On", 2261), Checked = layer.PerViewportIsVisibleInNewDetails };
            layer_new_detail_on.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerNewDetailOn(layer));
            properties_menu.Items.Add(layer_new_detail_on);
            properties_menu.Items.Add(new SeparatorMenuItem());

            // A Model viewport shows only "Model On". Other types show per-viewport visibility,
            // color, print color and print width, labelled "Layout" on a page's main viewport and
            // "Detail" otherwise.
            if (viewportType == ViewportType.Model)
            {
                var layer_model_on = new CheckMenuItem { Text = Localization.LocalizeString("Model On", 2915), Checked = layer.ModelPersistentVisibility };
                layer_model_on.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerModelVisible(layer));
                properties_menu.Items.Add(layer_model_on);
            }
            else
            {
                bool is_layout = viewportType == ViewportType.PageViewMainViewport;

                string layer_viewport_visible_str = is_layout ? Localization.LocalizeString("Layout On", 2916) : Localization.LocalizeString("Detail On", 2917);
                // Per-viewport visibility is read from the layer item, whereas the other check
                // states here come from the layer itself.
                var layer_viewport_visible = new CheckMenuItem { Text = layer_viewport_visible_str, Checked = layerItem.ViewportPersistentVisibility };
                layer_viewport_visible.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerViewportVisible(layer));
                properties_menu.Items.Add(layer_viewport_visible);

                string layer_viewport_color_str = is_layout ? Localization.LocalizeString("Layout Color...", 2918) : Localization.LocalizeString("Detail Color...", 2919);
                var layer_viewport_color = new ButtonMenuItem { Text = layer_viewport_color_str };
                layer_viewport_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerViewportColor(this, layer));
                properties_menu.Items.Add(layer_viewport_color);

                string layer_viewport_print_color_str = is_layout ? Localization.LocalizeString("Layout Print Color...", 2920) : Localization.LocalizeString("Detail Print Color...", 2921);
                var layer_viewport_print_color = new ButtonMenuItem { Text = layer_viewport_print_color_str };
                // The viewport print items call the per-viewport print color and width methods,
                // like the viewport columns.
                layer_viewport_print_color.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerViewportPrintColor(this, layer));
                properties_menu.Items.Add(layer_viewport_print_color);

                string layer_viewport_print_width_str = is_layout ? Localization.LocalizeString("Layout Print Width...", 2078) : Localization.LocalizeString("Detail Print Width...", 2922); ;
                var layer_viewport_print_width = new ButtonMenuItem { Text = layer_viewport_print_width_str };
                layer_viewport_print_width.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => vm.ChangeLayerViewportPrintWidth(layer));
                properties_menu.Items.Add(layer_viewport_print_width);
            }

            return properties_menu;
        }

        /// <summary>
        /// Menu for clicks outside any layer row. It creates a layer with the no-argument overload
        /// and starts naming it, offers attaching a worksession model on Windows, and expands or
        /// collapses all layers when the document has sublayers. Like the layer menu, it disables
        /// Name editing while open and swallows any exception.
        /// </summary>
        protected void ShowNewLayerContextMenu(PointF location)
        {
            try
            {
                var vm = ViewModel;
                if (vm == null)
                {
                    return;
                }

                bool doc_has_sub_layers = vm.DocumentHasSubLayers;

                var new_layer = new ButtonMenuItem() { Text = Localization.LocalizeString("New Layer", 929), Enabled = true };
                new_layer.Click += (s, e) =>
                {
                    // The returned row goes straight into name editing; a negative row means no
                    // layer was created.
                    var new_layer_index = vm.CreateNewLayer();
                    if (new_layer_index >= 0)
                    {
                        Focus();
                        BeginEdit(new_layer_index, 0);
                    }
                };

                // The item is created only on Windows, and the same platform test guards adding it
                // below, so it is never added as null.
                ButtonMenuItem attach_ws_menu_item = null;
                if (HostUtils.RunningOnWindows)
                {
                    attach_ws_menu_item = new ButtonMenuItem() { Text = Localization.LocalizeString("Attach Model...", 930) };
                    attach_ws_menu_item.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke( () => { vm.WorksessionAttachModel(); });
                }

                var expand_all_layers = new ButtonMenuItem() { Text = Localization.LocalizeString("Expand All", 931), Enabled = doc_has_sub_layers };
                expand_all_layers.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ExpandCollapseAllLayers(true); });

                var collapse_all_layers = new ButtonMenuItem() { Text = Localization.LocalizeString("Collapse All", 932), Enabled = doc_has_sub_layers };
                collapse_all_layers.Click += (s, e) => Eto.Forms.Application.Instance.AsyncInvoke(() => { vm.ExpandCollapseAllLayers(false); });

                var context_menu = new ContextMenu();
                context_menu.Opening += (s, e) => 
                {
                    this.Columns[0].Editable = false;
                    IsMenuing = true;
                };
                context_menu.Closing += (s, e) => 
                {
                    this.Columns[0].Editable = true;
                    IsMenuing = false;
                };
                context_menu.Items.Add(new_layer);
                context_menu.Items.Add(new SeparatorMenuItem());
                if (HostUtils.RunningOnWindows)
                {
                    context_menu.Items.Add(attach_ws_menu_item);
                    context_menu.Items.Add(new SeparatorMenuItem());
                }
                context_menu.Items.Add(expand_all_layers);
                context_menu.Items.Add(collapse_all_layers);

                context_menu.Show(this, location);
            }
            catch
            {
            }
        }

            #endregion
        }
}
