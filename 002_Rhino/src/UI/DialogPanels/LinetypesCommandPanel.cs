/*
 * Shows a document's linetypes as a dockable panel: a grid of rows with an editable name, a drawn
 * pattern preview and a usage icon, above a property list that edits the selected linetypes
 * through a per-document view model. The view model lives in the document's runtime data and is
 * bound as DataContext, and the panel hands it grid callbacks so it can commit a pending cell edit
 * and request a usage refresh. Document events mostly defer their work to RhinoApp.Idle. There
 * FindLinetypeUsage counts the layers, objects and block definitions that use each linetype, and
 * UpdateUsageGraphics marks the rows used by the current selection. Event subscriptions start in
 * PanelShown and end in PanelHidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Rhino.Runtime;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI;
using Rhino.UI.Controls;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Forms;
using Rhino.Resources;
using Rhino.Input.Custom;

namespace Rhino.UI.DialogPanels
{
    /// <summary>
    /// The panel for showing linetypes
    /// </summary>
    [Guid("DE6EF821-9355-445F-A5D5-5E19748A3B7E")]
    public class LinetypesCommandPanel : Panel, IPanel, IHelp
    {
        /// <summary>
        /// Reads the Guid attribute declared on this class, so the id always matches that
        /// attribute.
        /// </summary>
        public static Guid PanelId => typeof(LinetypesCommandPanel).GUID;
        /// <summary>
        /// Static, so one flag is shared by every panel instance. It starts true and the
        /// constructor clears it at its end, and ProcessMarkupEvents ignores table events while it
        /// is true.
        /// </summary>
        public static bool SetupMode { get; set; } = true;
        /// <summary>
        /// Linetype grid. Column 0 is the editable name, column 1 the drawn pattern and column 2
        /// the usage icon, and its DataStore is bound to the view model's LineTypeCollection.
        /// </summary>
        private GridView m_gv;
        /// <summary>
        /// Property list below the splitter, holding the name, segment, styling, width, taper,
        /// shape and scaling rows for the selected linetypes.
        /// </summary>
        private PropertyPanelControl m_list;
        private ContextMenu Menu { get; } = new ContextMenu();
        private Splitter m_splitter = new Splitter();
        private bool m_begin_edit_on_new; // for waiting to start edit on new item
        /// <summary>
        /// Set while the SelectedRowsChanged handler unselects rows itself, so the nested
        /// SelectedRowsChanged events that UnselectRow raises return early instead of re-running
        /// the filter.
        /// </summary>
        private bool m_adjusting_selection;
        /// <summary>
        /// Re-entry guard for SizePatternColumn, because setting the column width can raise another
        /// size change while the first call is still running.
        /// </summary>
        private bool m_sizing_pattern;

        /// <summary>
        /// Objects reported by select and deselect events. It grows on each of those events and is
        /// cleared only on deselect-all, so UpdateUsageGraphics checks IsSelected again before it
        /// uses an entry.
        /// </summary>
        private List<RhinoObject> m_list_selected_objects = new List<RhinoObject>();
        /// <summary>
        /// Cached result of GetMaxShapeExtent, where -1 means not computed. LineTypeChanged resets
        /// it to -1 because shapes may have changed.
        /// </summary>
        private double m_max_shape_extent = -1;
        /// <summary>
        /// Row count the cached extent belongs to. If the grid's row count differs from this value,
        /// GetMaxShapeExtent recomputes.
        /// </summary>
        private int m_max_shape_extent_count = -1;
        const int UsageWalkObjectBudget = 10000; // Bounds block-nesting definition walks for object-linetype collection.

        /// <summary>
        /// Takes the view model from the document's runtime data and creates it on first use, so
        /// every panel for the same document shares one view model. The UI is built before the
        /// callbacks are wired because those callbacks use m_gv. DataContext is set last, so the
        /// bindings made in CreateUi resolve against the finished view model.
        /// </summary>
        public LinetypesCommandPanel(RhinoDoc doc)
        {
            DocumentSerial = doc.RuntimeSerialNumber;
            ViewModel = doc.RuntimeData.GetValue(typeof(LinetypesCommandPanelViewModel), doc => new LinetypesCommandPanelViewModel(doc));
            // Both sort flags are cleared, so no name or pattern sort is active when a panel is
            // constructed, even if an earlier panel had set one on the shared view model.
            ViewModel.SortByName = false;
            ViewModel.SortByPattern = false;
            CreateUi();
            WireViewModelGridCallbacks();
            DataContext = ViewModel;
            // Clearing the static flag here lets ProcessMarkupEvents react to table events in
            // every panel from now on.
            SetupMode = false;
        }

        /// <summary>
        /// Hooks the view model commands back to the grid for commit-before-delete and async usage refresh.
        /// Called from the constructor and from PanelShown so a restored or re-shown view model follows the grid instance.
        /// </summary>
        private void WireViewModelGridCallbacks()
        {
            if (ViewModel != null)
            {
                // Commits only when a cell is actually in edit mode. When no edit is active, the
                // grid is left untouched.
                ViewModel.CommitGridEdit = () =>
                {
                    if (m_gv?.IsEditing == true)
                        m_gv.CommitEdit();
                };
                // Counts run first because UpdateUsageGraphics only upgrades rows whose UsageIndex
                // is already non-zero. Reversing the order would mark rows from stale counts.
                ViewModel.RefreshUsageGraphics = () =>
                {
                    FindLinetypeUsage();
                    UpdateUsageGraphics();
                };
            }
        }

        /// <summary>
        /// Runtime serial of the shown document. Each handler resolves the document again from this
        /// value and returns when it no longer exists.
        /// </summary>
        public uint DocumentSerial { get; set; }

        public LinetypesCommandPanelViewModel ViewModel { get; set; }

        /// <summary>
        /// Rebinds to the shown document's view model, rewires the grid callbacks and snapshots the
        /// current selection. The usage pass is queued with AsyncInvoke, so it runs after this call
        /// returns rather than during the show. A Restored show stops before the watchers and
        /// subscriptions; any other reason also starts the view model's watchers and subscribes to
        /// document events, which PanelHidden undoes.
        /// </summary>
        public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
        {
            var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
            if (doc == null)
                return;
            var viewModel = doc?.RuntimeData.GetValue(typeof(LinetypesCommandPanelViewModel), doc => new LinetypesCommandPanelViewModel(doc)) as LinetypesCommandPanelViewModel;
            ViewModel = viewModel;
            DataContext = viewModel;
            WireViewModelGridCallbacks();
            DocumentSerial = DocumentSerial = doc.RuntimeSerialNumber;
            // Seeds the selection list with what is already selected, because select events raised
            // before this point were not seen by this panel.
            m_list_selected_objects = doc.Objects.GetSelectedObjects(false, false).ToList();
            Application.Instance.AsyncInvoke(() =>
            {
                FindLinetypeUsage();
                UpdateUsageGraphics();
            });
            if (reason == ShowPanelReason.Restored)
                return;

            ViewModel.StartEventWatchers();
            SubscribePanelEvents();
        }

        /// <summary>
        /// The events are static, so the subscribed handlers keep this panel instance reachable
        /// until UnsubscribePanelEvents removes them.
        /// </summary>
        internal void SubscribePanelEvents()
        {
            RhinoDoc.SelectObjects -= RhinoDoc_Selection_Handler;
            RhinoDoc.SelectObjects += RhinoDoc_Selection_Handler;
            RhinoDoc.DeselectObjects -= RhinoDoc_Selection_Handler;
            RhinoDoc.DeselectObjects += RhinoDoc_Selection_Handler;
            RhinoDoc.DeselectAllObjects -= RhinoDoc_DeselectAllObjects;
            RhinoDoc.DeselectAllObjects += RhinoDoc_DeselectAllObjects;
            RhinoDoc.ModifyObjectAttributes -= RhinoDoc_ModifyObjectAttributes;
            RhinoDoc.ModifyObjectAttributes += RhinoDoc_ModifyObjectAttributes;
            RhinoDoc.LinetypeTableEvent -= RhinoDoc_LinetypeTableEvent;
            RhinoDoc.LinetypeTableEvent += RhinoDoc_LinetypeTableEvent;
            RhinoDoc.DeleteRhinoObject -= RhinoDoc_Object_Handler;
            RhinoDoc.DeleteRhinoObject += RhinoDoc_Object_Handler;
            RhinoDoc.AddRhinoObject -= RhinoDoc_Object_Handler;
            RhinoDoc.AddRhinoObject += RhinoDoc_Object_Handler;
            RhinoDoc.LayerTableEvent -= RhinoDoc_LayerTableEvent;
            RhinoDoc.LayerTableEvent += RhinoDoc_LayerTableEvent;
            RhinoDoc.EndOpenDocument -= RhinoDoc_EndOpenDocument;
            RhinoDoc.EndOpenDocument += RhinoDoc_EndOpenDocument;
            // Re-subscription is idempotent because every add pairs with a removal of the same handler.
            LinetypesCommandPanelViewModel.LinetypeChanged -= LineTypeChanged;
            LinetypesCommandPanelViewModel.LinetypeChanged += LineTypeChanged;
        }

        /// <summary>
        /// A Closing hide returns at once, without committing or unsubscribing. For other reasons a
        /// pending name edit is committed first, so the typed text reaches the view model before
        /// its watchers are stopped.
        /// </summary>
        public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
        {
            if (reason == ShowPanelReason.Closing)
                return;
            if (m_gv?.IsEditing == true)
                m_gv.CommitEdit();
            ViewModel.StopEventWatchers();
            UnsubscribePanelEvents();
        }

        internal void UnsubscribePanelEvents()
        {
            RhinoDoc.SelectObjects -= RhinoDoc_Selection_Handler;
            RhinoDoc.DeselectObjects -= RhinoDoc_Selection_Handler;
            RhinoDoc.DeselectAllObjects -= RhinoDoc_DeselectAllObjects;
            RhinoDoc.ModifyObjectAttributes -= RhinoDoc_ModifyObjectAttributes;
            RhinoDoc.LinetypeTableEvent -= RhinoDoc_LinetypeTableEvent;
            RhinoDoc.DeleteRhinoObject -= RhinoDoc_Object_Handler;
            RhinoDoc.AddRhinoObject -= RhinoDoc_Object_Handler;
            RhinoDoc.LayerTableEvent -= RhinoDoc_LayerTableEvent;
            RhinoDoc.EndOpenDocument -= RhinoDoc_EndOpenDocument;
            LinetypesCommandPanelViewModel.LinetypeChanged -= LineTypeChanged;
            // RhinoApp.Idle also unsubscribes itself on fire, so list them anyway in case of early-close.
            RhinoApp.Idle -= RhinoApp_Idle;
            RhinoApp.Idle -= RhinoApp_Idle_Object_Handler;
        }

        public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
        {
        }

        /// <summary>
        /// Handles the view model's static LinetypeChanged event. Nothing is reloaded while a cell
        /// is being edited. With several rows selected it only repaints, leaving the
        /// multi-selection as it is. With one selected row it reloads that row's data and selects
        /// it again, and with no selection it only repaints.
        /// </summary>
        private void LineTypeChanged(object sender, EventArgs e)
        {
            // Shapes may have changed, so the cached shape extent has to be recomputed
            m_max_shape_extent = -1;
            if (m_gv.IsEditing)
                return;
            int selectionCount = 0;
            if (DataContext is LinetypesCommandPanelViewModel viewData && viewData.SelectedRowIndices is { } indices)
                selectionCount = indices.Count;
            if (selectionCount > 1)
            {
                m_gv.Invalidate();
                return;
            }
            if (m_gv.SelectedRow >= 0)
            {
                m_gv.ReloadData(m_gv.SelectedRow);
                m_gv.SelectRow(m_gv.SelectedRow);
            }
            m_gv.Invalidate();
        }

        /// <summary>
        /// Table changes made while a point is being picked, or while the command with this fixed
        /// id is running, are mirrored into the grid at once by ProcessMarkupEvents. In every case
        /// the usage refresh is deferred to the next idle pass, after the table change has
        /// finished.
        /// </summary>
        private void RhinoDoc_LinetypeTableEvent(object sender, LinetypeTableEventArgs e)
        {
            if (e.Document.InGetPoint || e.Document.ActiveCommandId.ToString() == "617c15a6-e0be-4e7f-b4b3-ff58433b3a41")
            {
                ProcessMarkupEvents(e);
            }
            // After the document table change has settled, recompute UsageIndex on the next idle pass
            RhinoApp.Idle += RhinoApp_Idle;
        }

        /// <summary>
        /// Attribute edits can change which linetype an object uses, so the full idle pass,
        /// including the selection markers, is queued.
        /// </summary>
        private void RhinoDoc_ModifyObjectAttributes(object sender, RhinoModifyObjectAttributesEventArgs e)
        {
            RhinoApp.Idle += RhinoApp_Idle;
        }

        /// <summary>
        /// Follows a newly opened document by taking its serial, then queues a counts-only idle
        /// pass.
        /// </summary>
        void RhinoDoc_EndOpenDocument(object sender, DocumentOpenEventArgs e)
        {
            DocumentSerial = DocumentSerial = e.DocumentSerialNumber;
            RhinoApp.Idle += RhinoApp_Idle_Object_Handler;
        }
        
        /// <summary>
        /// Layer edits can change a layer's linetype and thus the layer counts, so a counts-only
        /// idle pass is queued.
        /// </summary>
        void RhinoDoc_LayerTableEvent(object sender, LayerTableEventArgs e)
        {
            RhinoApp.Idle += RhinoApp_Idle_Object_Handler;
        }

        /// <summary>
        /// Empties the selection snapshot so the next idle pass marks no row as used by the
        /// selection.
        /// </summary>
        void RhinoDoc_DeselectAllObjects(object sender, RhinoDeselectAllObjectsEventArgs e)
        {
            m_list_selected_objects.Clear();
            RhinoApp.Idle += RhinoApp_Idle;
        }

        /// <summary>
        /// Adding or deleting objects changes the object counts, so a counts-only idle pass is
        /// queued.
        /// </summary>
        void RhinoDoc_Object_Handler(object sender, RhinoObjectEventArgs e)
        {
            RhinoApp.Idle += RhinoApp_Idle_Object_Handler;
        }

        /// <summary>
        /// Entries are only appended here. Duplicates do no harm, because UpdateUsageGraphics
        /// collects indexes into a set and skips objects that are no longer selected.
        /// </summary>
        void RhinoDoc_Selection_Handler(object sender, RhinoObjectSelectionEventArgs e)
        {
            m_list_selected_objects.AddRange(e.RhinoObjects);
            RhinoApp.Idle += RhinoApp_Idle;
        }

        /// <summary>
        /// Counts-only idle pass. It refreshes usage counts and tooltips but does not touch the
        /// scroll position or the selection markers, then unsubscribes itself.
        /// </summary>
        void RhinoApp_Idle_Object_Handler(object sender, EventArgs e)
        {
            FindLinetypeUsage();
            RhinoApp.Idle -= RhinoApp_Idle_Object_Handler;
        }

        /// <summary>
        /// Full idle pass in a fixed order. The scroll runs first so a requested row is selected,
        /// then counts, then selection markers, and the handler unsubscribes itself before any
        /// editing starts.
        /// </summary>
        void RhinoApp_Idle(object sender, EventArgs e)
        {
            UpdateScrollPosition();
            FindLinetypeUsage();
            UpdateUsageGraphics();
            RhinoApp.Idle -= RhinoApp_Idle;

            // Set by the New button. It opens the name cell of whatever row is selected after this
            // pass, so a freshly added linetype can be renamed at once.
            if (m_begin_edit_on_new)
            {
                m_begin_edit_on_new = false;
                int index = m_gv.SelectedRow;
                if (index >= 0)
                {
                    m_gv.Focus();
                    m_gv.BeginEdit(index, 0);
                }
            }
        }

        /// <summary>
        /// Mirrors one linetype table event into LineTypeCollection without rebuilding the list. It
        /// returns for documents opening or closing, during a cell edit, during setup, and for
        /// Sorted events. Added appends a new item and selects it as the last row. Modified finds
        /// the row whose LineType.Index equals the old state's index and swaps in the new state.
        /// Other event types change nothing here.
        /// </summary>
        private void ProcessMarkupEvents(LinetypeTableEventArgs arg)
        {
            // Ignore events that are raised because profile or document is being opened or closed (DN 94547).
            if (arg.Document.IsOpening || arg.Document.IsClosing)
                return;

            if (m_gv.IsEditing)
                return;
            if (SetupMode)
                return;
            var eventType = arg.EventType;
            if (eventType == LinetypeTableEventType.Sorted)
                return;

            if (eventType == LinetypeTableEventType.Added)
            {
                // CreateLineTypeItem can return null, and in that case nothing is added or
                // selected.
                var item = ViewModel.CreateLineTypeItem(arg.NewState);
                if (item != null)
                {
                    ViewModel.LineTypeCollection.Add(item);
                    m_gv.ReloadData(ViewModel.LineTypeCollection.Count - 1);
                    m_gv.SelectRow(ViewModel.LineTypeCollection.Count - 1);
                    UpdateScrollPosition();
                }
            }
            if (eventType == LinetypeTableEventType.Modified)
            {
                // Matched on the table position Index, not on LinetypeIndex. A Modified event for
                // a linetype with no row is ignored.
                var item = ViewModel.LineTypeCollection.FirstOrDefault(c => c.LineType.Index == arg.OldState.Index);
                if (item == null)
                    return;

                var index = ViewModel.LineTypeCollection.IndexOf(item);
                if (ViewModel.LineTypeCollection.ElementAtOrDefault(index) == null)
                    return;

                item.LineType = arg.NewState;
                m_gv.ReloadData(index);
                m_gv.SelectRow(index);
            }
        }

        /// <summary>
        /// Runs only after the view model sets ScrollToLinetype. It matches the row by the
        /// LinetypeIndex of the view model's LinetypeEvent, then selects and scrolls to that row.
        /// </summary>
        private void UpdateScrollPosition()
        {
            if (ViewModel.ScrollToLinetype != true)
                return;

            // If the linetype was copied there isn't an entry in the list yet
            var index = ViewModel.LineTypeCollection.FirstOrDefault(c => c.LineType.LinetypeIndex == ViewModel.LinetypeEvent.LinetypeIndex);
            if (index != null)
            {
                var i = ViewModel.LineTypeCollection.IndexOf(index);
                if (ViewModel.LineTypeCollection.ElementAtOrDefault(i) != null)
                {
                    m_gv.SelectRow(i);
                    m_gv.ScrollToRow(i);
                }
            }
            // Cleared whether or not a row matched, so a missing row is not retried on later idle
            // passes.
            ViewModel.ScrollToLinetype = false;
        }

        /// <summary>
        /// Fills each row's LayerUsage, ObjectUsage, BlockUsage, UsageIndex and tooltip from the
        /// current document, then rebinds the grid. It needs the document named by DocumentSerial
        /// and returns without changes if that document is gone.
        /// </summary>
        private void FindLinetypeUsage()
        {
            // Count layers, objects, and definitions that use each linetype

            var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
            if (doc == null)
                return;
            // Layer tally keyed by each non-deleted layer's LinetypeIndex. For example, three
            // layers using indexes 3, 3 and 5 give {3: 2, 5: 1}.
            var linetypeLayersCount = new Dictionary<int, int>();
            foreach (var layer in doc.Layers)
            {
                if (layer == null || layer.IsDeleted)
                    continue;
                var layerIndex = layer.LinetypeIndex;
                if (linetypeLayersCount.TryGetValue(layerIndex, out var count))
                {
                    linetypeLayersCount[layerIndex] = count + 1;
                }
                else
                {
                    linetypeLayersCount[layerIndex] = 1;
                }
            }

            var linetypeObjectsCount = new Dictionary<int, int>();
            foreach (var obj in doc.Objects)
            {
                if (obj == null)
                    continue;
                var objAttributes = obj.Attributes;
                // Only objects that take their linetype from the object itself are tallied here,
                // keyed by the attribute LinetypeIndex. Objects that take it from their layer are
                // covered by the layer tally.
                if (objAttributes != null && objAttributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromObject)
                {
                    var objLinetype = objAttributes.LinetypeIndex;
                    if (linetypeObjectsCount.TryGetValue(objLinetype, out var value))
                    {
                        linetypeObjectsCount[objLinetype] = value + 1;
                    }
                    else
                    {
                        linetypeObjectsCount[objLinetype] = 1;
                    }
                }
            }

            //Blocks
            foreach (var linetypeItem in ViewModel.LineTypeCollection)
            {
                if (linetypeItem == null || linetypeItem.LineType == null)
                    continue;
                // All counters are reset first, so a linetype that lost its last user drops back
                // to UsageIndex 0 instead of keeping an old count.
                linetypeItem.UsageIndex = 0;
                linetypeItem.BlockUsage = 0;
                linetypeItem.ObjectUsage = 0;
                linetypeItem.LayerUsage = 0;
                var ltindex = linetypeItem.LineType.Index;
                var srindex = linetypeItem.LineType.LinetypeIndex;

                // The layer tally is read with LineType.LinetypeIndex, while the object tally
                // below is read with LineType.Index.
                if (linetypeLayersCount.TryGetValue(srindex, out var layerCount) && layerCount > 0)
                {
                    linetypeItem.LayerUsage = layerCount;
                    linetypeItem.UsageIndex = 1; 
                }

                if (linetypeObjectsCount.TryGetValue(ltindex, out var objCount) && objCount > 0)
                {
                    linetypeItem.ObjectUsage = objCount;
                    linetypeItem.UsageIndex = 1; 
                }

                int blockUsageCount = 0;
                // The definition table is scanned again for every row, so this loop costs rows
                // times definitions. For example, 20 linetypes and 50 definitions mean 1000
                // UsesLinetype calls.
                var idefTable = doc.InstanceDefinitions;
                if (idefTable != null)
                {
                    var definitions = idefTable.ToList();
                    foreach (var def in definitions)
                    {
                        if (def != null && def.UsesLinetype(srindex))
                        {
                            blockUsageCount++;
                        }
                    }
                }

                // Any one of the three counts being non-zero leaves UsageIndex at 1. For example,
                // a linetype used only by 2 layers gets LayerUsage 2 and UsageIndex 1.
                if (blockUsageCount > 0)
                {
                    linetypeItem.BlockUsage = blockUsageCount;
                    linetypeItem.UsageIndex = 1; 
                }

              // This tooltip is bound to all three grid columns.
              linetypeItem.ToolTip = string.Format(
                  Localization.LocalizeString("{0}:\n  Layers: {1}\n  Objects: {2}\n  Block Definitions: {3}",3267),
                  linetypeItem.Name,
                  linetypeItem.LayerUsage,
                  linetypeItem.ObjectUsage,
                  linetypeItem.BlockUsage);
            }
            // Rebinds the grid so the new usage icons and tooltips show, keeping the selected
            // rows.
            RefreshGridPreservingSelection();
        }

        /// <summary>
        /// Repaints the preview cells so the pattern column reflects a property change. The repaint
        /// is skipped during a cell edit.
        /// </summary>
        private void InvalidatePreview()
        {
            if (m_gv.IsEditing) return;
            m_gv.Invalidate();
        }

        // Rebinds the grid data without losing the row selection
        private void RefreshGridPreservingSelection()
        {
            if (m_gv.IsEditing)
                return;
            // Prefers the view model's multi-row selection and falls back to the grid's single
            // SelectedRow. Setting DataStore to null and back forces every row to rebind. The
            // saved indices are then selected again one by one, skipping negative ones.
            List<int> selection = null;
            if (DataContext is LinetypesCommandPanelViewModel viewData && viewData.SelectedRowIndices is { Count: > 0 })
                selection = viewData.SelectedRowIndices.ToList();
            if (selection == null || selection.Count == 0)
            {
                var row = m_gv.SelectedRow;
                if (row >= 0)
                    selection = new List<int> { row };
            }
            var ds = m_gv.DataStore;
            m_gv.DataStore = null;
            m_gv.DataStore = ds;
            if (selection != null)
            {
                foreach (var idx in selection)
                {
                    if (idx >= 0)
                        m_gv.SelectRow(idx);
                }
            }
        }

        /// <summary>
        /// Adds the linetype index that applies to one object. That is the object's own index when
        /// the source is from-object, or its layer's LinetypeIndex when the source is from-layer.
        /// Any other source adds nothing, and a layer that FindIndex cannot resolve is skipped. For
        /// example, an object on layer 4 whose layer uses linetype 7 adds 7.
        /// </summary>
        private static void AddObjectLinetypeIndex(RhinoDoc doc, RhinoObject obj, HashSet<int> indexes)
        {
            var atts = obj?.Attributes;
            if (atts == null)
                return;

            if (atts.LinetypeSource == ObjectLinetypeSource.LinetypeFromObject)
            {
                indexes.Add(atts.LinetypeIndex);
                return;
            }

            if (atts.LinetypeSource == ObjectLinetypeSource.LinetypeFromLayer)
            {
                var layer = doc.Layers.FindIndex(atts.LayerIndex);
                if (layer != null)
                    indexes.Add(layer.LinetypeIndex);
            }
        }

        /// <summary>
        /// Adds the effective linetype of every member of an instance definition, then recurses
        /// into nested instances. visitedDefinitions lets each definition be walked at most once,
        /// which also ends self-nesting. budget is a one-element array, so every recursion level
        /// decrements the same counter. For example, starting at 10000, a 3-object definition with
        /// one nested instance of a 2-object definition uses 5 units and leaves 9995.
        /// </summary>
        private static void AddDefinitionLinetypeIndexes(
            RhinoDoc doc,
            InstanceDefinition definition,
            HashSet<int> indexes,
            HashSet<int> visitedDefinitions,
            int[] budget)
        {
            // HashSet.Add returns false for a definition already walked, so a shared definition is
            // skipped.
            if (definition == null || budget[0] <= 0 || !visitedDefinitions.Add(definition.Index))
                return;

            var objects = definition.GetObjects();
            if (objects == null)
                return;

            foreach (var obj in objects)
            {
                if (budget[0] <= 0)
                    return;
                // Decremented before the null check, so null members also use budget. Once the
                // budget is spent, the walk stops in the middle of a definition.
                budget[0]--;
                if (obj == null)
                    continue;
                AddObjectLinetypeIndex(doc, obj, indexes);
                if (obj is InstanceObject nested)
                    AddDefinitionLinetypeIndexes(doc, nested.InstanceDefinition, indexes, visitedDefinitions, budget);
            }
        }

        /// <summary>
        /// Updates selection usage markers from the panel's selected objects.
        /// </summary>
        private void UpdateUsageGraphics()
        {
            // The catch is empty, so an exception anywhere inside ends the update without reaching
            // the caller, and rows not yet processed keep their old markers.
            try
            {
                var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
                if (doc == null)
                    return;

                var selectedUsageIndexes = new HashSet<int>();
                // With an empty snapshot the index set stays empty, and every used row is set to 1
                // below.
                if (m_list_selected_objects != null && m_list_selected_objects.Any())
                {
                    foreach (var selectedObj in m_list_selected_objects)
                    {
                        if (selectedObj == null)
                            continue;
                        // IsSelected(true) also considers subobjects. A non-positive result means
                        // this entry is left over from an earlier selection and is ignored.
                        if (selectedObj.IsSelected(true) <= 0)
                            continue;

                        // Skip block instances with selected subobjects; those subobjects are expanded below.
                        if (selectedObj is InstanceObject block && block.GetSelectedSubObjects() != null)
                            continue;

                        AddObjectLinetypeIndex(doc, selectedObj, selectedUsageIndexes);
                    }

                    // A HashSet, so an instance listed several times in the snapshot is walked
                    // only once.
                    var selectedInstances = new HashSet<InstanceObject>();
                    foreach (var selectedObj in m_list_selected_objects)
                    {
                        if (selectedObj != null
                            && selectedObj.ObjectType == ObjectType.InstanceReference
                            && selectedObj is InstanceObject block)
                        {
                            selectedInstances.Add(block);
                        }
                    }

                    var visitedDefinitions = new HashSet<int>();
                    // One budget spans all selected instances, so UsageWalkObjectBudget bounds the
                    // total number of members visited in one pass, not the number per instance.
                    var usageBudget = new[] { UsageWalkObjectBudget };
                    foreach (var block in selectedInstances)
                    {
                        if (block == null)
                            continue;
                        // With no selected subobjects the whole instance counts, so its full
                        // definition is walked. Otherwise only the picked subobjects add their
                        // linetypes.
                        var activeSub = block.GetSelectedSubObjects();
                        if (activeSub == null)
                        {
                            AddDefinitionLinetypeIndexes(doc, block.InstanceDefinition, selectedUsageIndexes, visitedDefinitions, usageBudget);
                            continue;
                        }

                        foreach (var ci in activeSub)
                        {
                            var sub = block.SubObjectFromComponentIndex(ci);
                            if (sub != null)
                                AddObjectLinetypeIndex(doc, sub, selectedUsageIndexes);
                        }
                    }
                }

                // Rows with no users keep UsageIndex 0. Other rows get 2 when the selection uses
                // their LinetypeIndex and 1 otherwise. For example, a selected curve whose layer
                // uses linetype 7 yields {7}, and the row with LinetypeIndex 7 turns from 1 to 2.
                foreach (var item in ViewModel.LineTypeCollection)
                {
                    if (item == null || item.LineType == null || item.UsageIndex == 0)
                        continue;

                    item.UsageIndex = selectedUsageIndexes.Contains(item.LineType.LinetypeIndex) ? 2 : 1;
                }

                RefreshGridPreservingSelection();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the top half (segment scale, button bar, search box and grid) and the bottom
        /// property list, and places them in a vertical splitter. Most property controls bind a
        /// value to a Proxy* member of the view model, and numeric fields bind a *Varies flag that
        /// shows the "(varies)" text when the selected rows differ. Each value change only repaints
        /// the preview, because writing to the document is left to the bindings. F1 help is hooked
        /// on the panel's direct children at the end.
        /// </summary>
        private void CreateUi()
        {
            var segmentScaleLabel = new Label { Text = Localization.LocalizeString("Model space segment scale", 2971), TextAlignment = TextAlignment.Right };

            var segmentScaleUpDown = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                MaxValue = double.MaxValue,
                Increment = 0.1,
                DecimalPlaces = 3,
                Value = 1
            };
            // Two-way bound, so the typed scale goes straight to LinetypeScaleValue. The range
            // starts at 0 and has no practical upper limit.
            segmentScaleUpDown.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.LinetypeScaleValue);

            m_list = new PropertyPanelControl(true) { ShowGridLines = false };
            m_list.AddHeaderRow(Localization.LocalizeString("Pattern", 2954));

            var segmentScaleLayout = new TableLayout { Spacing = new Size(8, 8) };
            segmentScaleLayout.Rows.Add(new TableRow(new TableCell(null, true)
                , new TableCell(segmentScaleLabel, false)
                , new TableCell(segmentScaleUpDown, false)));

            var searchBox = new SearchBox { PlaceholderText = Localization.LocalizeString("Search", 1855) };
            searchBox.BindDataContext(c => c.Text, (LinetypesCommandPanelViewModel m) => m.FilterText);

            // The pattern column has no bound text. Each cell is drawn by Dc_Paint2 from the row's
            // linetype.
            var ptest2 = new DrawableCell();
            ptest2.Paint += Dc_Paint2;
            // The initial height comes from the same persisted LinetypesPosition setting as the
            // splitter, with 270 when none is stored.
            m_gv = new GridView
            {
                Height = Rhino.PersistentSettings.RhinoAppSettings.GetInteger("LinetypesPosition", 270),
                ShowHeader = true,
                Border = BorderType.Line,
                GridLines = GridLines.Both,
                AllowMultipleSelection = true
            };
            m_gv.Columns.Add(new GridColumn
            {
                DataCell = new TextBoxCell { Binding = Binding.Property((LinetypeTempItem r) => r.Name) },
                Editable = true,
                HeaderText = Localization.LocalizeString("Name", 1783),
                AutoSize = true
            });
            m_gv.Columns.Add(new GridColumn
            {
                DataCell = ptest2,
                Editable = false,
                HeaderText = Localization.LocalizeString("Pattern", 1784),
                Width = 200
            });
            // The usage icon column reads the row's "Usage" property. It has a fixed 28 width that
            // SizePatternColumn subtracts.
            m_gv.Columns.Add(new GridColumn
            {
                DataCell = new ImageViewCell("Usage"),
                Editable = false,
                Width = 28,
                Resizable = false 
            });
            m_gv.Columns[0].CellToolTipBinding = Binding.Property((LinetypeTempItem r) => r.ToolTip);
            m_gv.Columns[1].CellToolTipBinding = Binding.Property((LinetypeTempItem r) => r.ToolTip);
            m_gv.Columns[2].CellToolTipBinding = Binding.Property((LinetypeTempItem r) => r.ToolTip);
            m_gv.Columns[2].Sortable = true;
            m_gv.DisableHorizontalScrollbar();
            // The pattern column is resized whenever the grid changes size and on first show, so
            // the three columns fill the width.
            m_gv.SizeChanged += (_, _) => SizePatternColumn();
            m_gv.Shown += (_, _) => SizePatternColumn();
            m_gv.RowHeight = 28;
            m_gv.ContextMenu = Menu;

            // Finally we can set the datacontext and it will bind the rows to the collection
            m_gv.BindDataContext(c => c.DataStore, (LinetypesCommandPanelViewModel m) => m.LineTypeCollection);
            // Reference linetypes draw their text in the theme's disabled color, matching the
            // preview color from Dc_Paint2.
            m_gv.CellFormatting += (_, args) =>
            {
                if (args.Item is LinetypeTempItem item)
                    args.ForegroundColor = TextColor(!item.IsReference);
            };
            // Tracks the focused row in the view model. The name column becomes editable only when
            // that row's linetype can be deleted.
            m_gv.SelectionChanged += (_, _) =>
            {
                if (DataContext is not LinetypesCommandPanelViewModel viewData)
                    return;
                viewData.SelectedGridViewIndex = m_gv.SelectedRow;

                // This could happen through an event like scrolling the gridview which shouldn't change the name controls
                if (viewData.SelectedGridViewIndex >= 0 && viewData.CurrentLineTypeItem != null)
                    m_gv.Columns[0].Editable = viewData.CurrentLineTypeItem.CanDelete;
            };
            // When a selection mixes deletable and non-deletable rows, the non-deletable ones are
            // dropped. A selection made only of non-deletable rows is kept. For example, selecting
            // rows 1, 4 and 5 where row 1 cannot be deleted unselects row 1 and stores [4, 5].
            m_gv.SelectedRowsChanged += (_, _) =>
            {
                if (DataContext is not LinetypesCommandPanelViewModel lvm)
                    return;

                if (m_adjusting_selection)
                    return;

                var rows = m_gv.SelectedRows?.ToList() ?? new List<int>();
                var restricted = rows.Where(r => lvm.LineTypeCollection.ElementAtOrDefault(r)?.CanDelete == false).ToList();
                var hasAtLeastOneDeletable = rows.Any(r => lvm.LineTypeCollection.ElementAtOrDefault(r)?.CanDelete == true);
                if (restricted.Count > 0 && hasAtLeastOneDeletable)
                {
                    m_adjusting_selection = true;
                    try
                    {
                        foreach (var r in restricted)
                            m_gv.UnselectRow(r);
                    }
                    finally
                    {
                        m_adjusting_selection = false;
                    }
                    // Read again after unselecting, so the stored indices match what the grid
                    // really shows.
                    rows = m_gv.SelectedRows?.ToList() ?? new List<int>();
                }

                lvm.SelectedRow = m_gv.SelectedRow;
                lvm.SelectedRowIndices = rows;
            };
            // Runs after a name edit. An empty name is replaced by an unused name from the
            // linetype table before RefreshProxyName syncs the name box.
            m_gv.CellEdited += (_, args) =>
            {
                var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
                if (doc == null)
                    return;

                if (DataContext is not LinetypesCommandPanelViewModel lvm)
                    return;

                // This will cause an exception if an edit happened when the list is already empty
                if (lvm.LineTypeCollection.ElementAtOrDefault(args.Row) == null)
                    return;

                // Make sure the name isn't empty
                if (string.IsNullOrEmpty(lvm.LineTypeCollection[args.Row].Name?.ToLowerInvariant()))
                    lvm.LineTypeCollection[args.Row].Name = doc.Linetypes.GetUnusedLinetypeName();

                // If the linetype name isn't anonymous then make sure it's set as the proxy name
                lvm.RefreshProxyName();
            };
            // A double-click on the name column is left to the cell editor. On other columns
            // Shift+double-click assigns the linetype to the selected objects and a plain
            // double-click selects the objects that use it. Usage counts are refreshed either way.
            m_gv.CellDoubleClick += (_, args) =>
            {
                if (args == null) return;

                if (args.Column == 0) return;

                if (args.Modifiers.HasFlag(Keys.Shift))
                    Apply_Click(null, null);
                else
                    Btn_find_Click(null, null);

                FindLinetypeUsage();
            };
            
            m_gv.ShowHeader = true;
            m_gv.Columns[0].Sortable = true;
            m_gv.Columns[1].Sortable = true;
            m_gv.ColumnHeaderClick += M_gv_ColumnHeaderClick;
            Menu.Opening += Menu_Opening;

            // The name box is enabled only for a single selection. While it has focus, the binding
            // is switched to Manual so keystrokes do not write through.
            var txt_name = new TextBox();
            var txt_binding = txt_name.BindDataContext(c => c.Text, (LinetypesCommandPanelViewModel m) => m.ProxyName);
            txt_name.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.IsSingleSelection);
            txt_name.GotFocus += (sender, args) =>
            {
                if (ViewModel.IsSingleSelection)
                    txt_binding.Mode = DualBindingMode.Manual;
            };
            // On leaving, the typed name is written to ProxyName only for a single selection. The
            // binding is then made TwoWay again and reread from the view model, so the box shows
            // the stored name.
            txt_name.LostFocus += (sender, args) =>
            {
                if (ViewModel.IsSingleSelection)
                    ViewModel.ProxyName = txt_name.Text;
                txt_binding.Mode = DualBindingMode.TwoWay;
                txt_binding.Update(BindingUpdateMode.Destination);
            };

            var txt_pattern = new TextBox();
            txt_pattern.BindDataContext(c => c.Text, (LinetypesCommandPanelViewModel m) => m.Pattern);
            txt_pattern.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.IsSingleSelection);
            // Only user edits are filtered. A change whose text holds any character other than a
            // digit, period, comma or space is cancelled.
            txt_pattern.TextChanging += (_, args) =>
            {
                // Regex that matches disallowed part of a pattern
                if (args.FromUser && !string.IsNullOrEmpty(args.Text) && Regex.IsMatch(args.Text, "[^0-9., ]"))
                    args.Cancel = true;
            };
            // PreviewKeyDown altered because it was editing the pattern but not moving the cell selection
            txt_pattern.KeyUp += (_, _) =>
            {
                if (DataContext is not LinetypesCommandPanelViewModel viewData)
                    return;

                // Datastore setter called too many times causes focus problem (DN 97865).
                if (m_gv.IsEditing)
                    return;

                m_gv.ReloadData(viewData.SelectedRow);
                InvalidatePreview();
            };
            // The typed pattern is written through CommitPattern only when the box loses focus.
            // After that the row is reloaded unless a cell edit is active.
            txt_pattern.LostFocus += (_, _) =>
            {
                if (DataContext is not LinetypesCommandPanelViewModel viewData)
                    return;

                viewData.CommitPattern();

                // Datastore setter called too many times causes focus problem (DN 97865).
                if (m_gv.IsEditing)
                    return;

                m_gv.ReloadData(viewData.SelectedRow);
                InvalidatePreview();
            };

            // Two fixed entries, so SelectedPatternUnitIndex 0 means millimeters and 1 means
            // inches.
            var ddl_seg_units = new DropDown();
            ddl_seg_units.Items.Add(Localization.LocalizeString("Millimeters", 2955));
            ddl_seg_units.Items.Add(Localization.LocalizeString("Inches", 2956));
            ddl_seg_units.BindDataContext(c => c.SelectedIndex, (LinetypesCommandPanelViewModel m) => m.SelectedPatternUnitIndex);
            ddl_seg_units.SelectedIndexChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var ddl_cap_style = new DropDown();
            ddl_cap_style.BindDataContext(c => c.DataStore, (LinetypesCommandPanelViewModel m) => m.CapStyleItems);
            ddl_cap_style.BindDataContext(c => c.SelectedIndex, (LinetypesCommandPanelViewModel m) => m.ProxySelectedCapStyleIndex);
            ddl_cap_style.SelectedIndexChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var ddl_join_style = new DropDown();
            ddl_join_style.BindDataContext(c => c.DataStore, (LinetypesCommandPanelViewModel m) => m.JoinStyleItems);
            ddl_join_style.BindDataContext(c => c.SelectedIndex, (LinetypesCommandPanelViewModel m) => m.ProxySelectedJoinStyleIndex);
            ddl_join_style.SelectedIndexChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var txt_width = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_width.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyWidth);
            txt_width.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.WidthVaries);
            txt_width.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var ddl_width_units = new DropDown();
            ddl_width_units.BindDataContext(c => c.DataStore, (LinetypesCommandPanelViewModel m) => m.WidthUnitItems);
            ddl_width_units.BindDataContext(c => c.SelectedIndex, (LinetypesCommandPanelViewModel m) => m.ProxySelectedWidthUnitIndex);

            // Three-state when the taper flag differs across the selected rows, so the box can
            // show the mixed state.
            var chk_tapered = new CheckBox();
            chk_tapered.BindDataContext(c => c.ThreeState, (LinetypesCommandPanelViewModel m) => m.TaperEnabledVaries);
            chk_tapered.BindDataContext(c => c.Checked, (LinetypesCommandPanelViewModel m) => m.ProxyTaperEnabledNullable);
            chk_tapered.CheckedChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            // The taper position is limited to 0 through 1.
            var txt_taper_pos = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                MaxValue = 1,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                Increment = 0.1,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_taper_pos.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyTaperPosition);
            txt_taper_pos.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.TaperPositionVaries);
            // The taper position, width and end width fields are enabled only while taper is on.
            txt_taper_pos.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.ProxyTaperEnabled);
            txt_taper_pos.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var txt_taper_width = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_taper_width.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyTaperWidth);
            txt_taper_width.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.TaperWidthVaries);
            txt_taper_width.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.ProxyTaperEnabled);
            txt_taper_width.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var txt_taper_end = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_taper_end.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyTaperEndWidth);
            txt_taper_end.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.TaperEndVaries);
            txt_taper_end.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.ProxyTaperEnabled);
            txt_taper_end.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var ddl_scaling_style = new DropDown();
            ddl_scaling_style.BindDataContext(c => c.DataStore, (LinetypesCommandPanelViewModel m) => m.ScalingStyleItems);
            ddl_scaling_style.BindDataContext(c => c.SelectedIndex, (LinetypesCommandPanelViewModel m) => m.ProxyScalingStyle);

            var txt_shape_spacing = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_shape_spacing.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyShapeSpacing);
            txt_shape_spacing.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.ShapeSpacingVaries);
            txt_shape_spacing.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var ddl_gap_mode = new DropDown();
            ddl_gap_mode.BindDataContext(c => c.DataStore, (LinetypesCommandPanelViewModel m) => m.ShapeGapModeItems);
            ddl_gap_mode.BindDataContext(c => c.SelectedIndex, (LinetypesCommandPanelViewModel m) => m.ProxyShapeGapMode);
            ddl_gap_mode.SelectedIndexChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            // Gap padding may be negative. The field is enabled only when some selected linetype
            // uses the manual gap mode.
            var txt_gap_padding = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = double.MinValue,
                Increment = 0.1,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_gap_padding.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyShapeGapPadding);
            txt_gap_padding.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.ShapeGapPaddingVaries);
            txt_gap_padding.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.AnySelectedIsManualGap);
            txt_gap_padding.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            // The shape offsets are unbounded in both directions.
            var txt_shape_offset_u = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = double.MinValue,
                MaxValue = double.MaxValue,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_shape_offset_u.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyShapeOffsetU);
            txt_shape_offset_u.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.ShapeOffsetUVaries);
            txt_shape_offset_u.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            var txt_shape_offset_v = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = double.MinValue,
                MaxValue = double.MaxValue,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 6,
                AlternateText = Localization.LocalizeString("(varies)", 2118)
            };
            txt_shape_offset_v.BindDataContext(c => c.Value, (LinetypesCommandPanelViewModel m) => m.ProxyShapeOffsetV);
            txt_shape_offset_v.BindDataContext(c => c.IsAlternateTextVisible, (LinetypesCommandPanelViewModel m) => m.ShapeOffsetVVaries);
            txt_shape_offset_v.ValueChanged += (_, _) =>
            {
                InvalidatePreview();
            };

            // Choosing shapes and clearing them are left to the view model, and Clear is enabled
            // only when a selected linetype has shapes.
            var btn_select_shapes = new Button { Text = Localization.LocalizeString("Select Shapes...", 4468) };
            btn_select_shapes.Click += (_, _) => ViewModel.SelectLinetypeShapes();

            var btn_clear_shapes = new Button { Text = Localization.LocalizeString("Clear Shapes", 4469) };
            btn_clear_shapes.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.AnySelectedHasShapes);
            btn_clear_shapes.Click += (_, _) => ViewModel.ClearLinetypeShapes();

            m_list.AddRow(Localization.LocalizeString("Name", 2978), txt_name);
            
            m_list.AddRow(Localization.LocalizeString("Segments", 2957), txt_pattern);
            m_list.AddRow(Localization.LocalizeString("Segment Units", 2958), ddl_seg_units);

            m_list.AddHeaderRow(Localization.LocalizeString("Styling", 2959));
            m_list.AddRow(Localization.LocalizeString("Cap Style", 2960), ddl_cap_style);
            m_list.AddRow(Localization.LocalizeString("Join Style", 2961), ddl_join_style);

            m_list.AddHeaderRow(Localization.LocalizeString("Width", 2962));
            m_list.AddRow(Localization.LocalizeString("Width", 2963), txt_width);
            m_list.AddRow(Localization.LocalizeString("Width Units", 2964), ddl_width_units);

            m_list.AddHeaderRow(Localization.LocalizeString("Taper", 2965));
            m_list.AddRow(Localization.LocalizeString("Tapered", 2966), chk_tapered);
            m_list.AddRow(Localization.LocalizeString("Taper Position", 2967), txt_taper_pos);
            m_list.AddRow(Localization.LocalizeString("Taper Width", 2968), txt_taper_width);
            m_list.AddRow(Localization.LocalizeString("Taper End Width", 2969), txt_taper_end);

            m_list.AddHeaderRow(Localization.LocalizeString("Shapes", 4470));
            m_list.AddRow(Localization.LocalizeString("Gap", 4472), ddl_gap_mode);
            m_list.AddRow(Localization.LocalizeString("Gap Spacing", 4467), txt_gap_padding);
            m_list.AddRow(Localization.LocalizeString("Spacing", 4471), txt_shape_spacing);
            m_list.AddRow(Localization.LocalizeString("Offset U", 4479), txt_shape_offset_u);
            m_list.AddRow(Localization.LocalizeString("Offset V", 5001), txt_shape_offset_v);
            m_list.AddRow(Localization.LocalizeString("Shapes", 4474), btn_select_shapes);
            m_list.AddRow(Localization.LocalizeString("Clear", 4475), btn_clear_shapes);

            m_list.AddHeaderRow(Localization.LocalizeString("Print and Display", 3163));
            m_list.AddRow(Localization.LocalizeString("Scaling Style", 3167), ddl_scaling_style);

            m_list.Padding = new Padding(0, 0, 0, 0);

            // The whole property list is disabled when any selected row cannot be deleted, the
            // same condition that enables the Delete button.
            m_list.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.AllSelectedCanDelete);

            TableLayout tl_1 = new TableLayout { Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Table) };
            tl_1.Rows.Add(new TableRow(new TableCell(segmentScaleLayout, false)));
            tl_1.Rows.Add(new TableRow(new TableCell(CreateIconButtonsStackLayout(), false)));
            tl_1.Rows.Add(new TableRow(new TableCell(searchBox, true)));
            // ScaleHeight false keeps the grid at its own height inside the top splitter pane
            // rather than stretching it.
            tl_1.Rows.Add(new TableRow(new TableCell(m_gv, true)) { ScaleHeight = false });

            TableLayout tl_2 = new TableLayout { Spacing = new Size(8, 2) };
            tl_2.Rows.Add(new TableRow(new TableCell(m_list, true)) { ScaleHeight = true });

            Panel panel1 = new Panel
            {
                Height = Rhino.PersistentSettings.RhinoAppSettings.GetInteger("LinetypesPosition", 270),
                Content = tl_1
            };

            Panel panel2 = new Panel
            {
                Padding = new Padding(0, 2, 0, 0),
                Content = tl_2
            };

            // Panel1 has a minimum of 300 on macOS and 140 elsewhere, and Panel2 keeps at least
            // 48. The start position is read from the persisted setting.
            m_splitter = new Splitter
            {
                Orientation = Orientation.Vertical,
                Panel1 = panel1,
                Panel2 = panel2,
                Panel1MinimumSize = HostUtils.RunningOnOSX ? 300 : 140,
                Panel2MinimumSize = 48,
                Position = Rhino.PersistentSettings.RhinoAppSettings.GetInteger("LinetypesPosition", 270),
            };
            // The position is saved only when a drag completes, not on every intermediate move.
            m_splitter.PositionChangeCompleted += (_, _) => { Rhino.PersistentSettings.RhinoAppSettings.SetInteger("LinetypesPosition", m_splitter.Position); };
            
            TableLayout tl_ret = new TableLayout();
            tl_ret.Rows.Add(new TableRow(new TableCell(m_splitter, true)) { ScaleHeight = true });
            Content = new RhinoPanelTableLayout { Rows = { tl_ret } };

            // Only direct children get the handler. The handler is removed before it is added, so
            // a child never receives it twice.
            foreach (var ctl in Children)
            {
                ctl.KeyDown -= Ctl_KeyDown;
                ctl.KeyDown += Ctl_KeyDown;
            }
        }

        /// <summary>
        /// Sorting is done by the view model on its collection. The grid follows through its
        /// binding.
        /// </summary>
        private void M_gv_ColumnHeaderClick(object sender, GridColumnEventArgs e)
        {
            ViewModel.SortLinetypes(e);
        }

        /// <summary>
        /// Only F1 is handled. It is marked handled so the host does not process it again.
        /// </summary>
        private void Ctl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!e.IsKeyDown(Keys.F1))
                return;
            e.Handled = true;
            RhinoHelp.Show(HelpUrl);
        }

        public string HelpUrl => "commands/linetypes.htm";

        /// <summary>
        /// Builds the button bar, where every button forwards to a view model command. New sets
        /// m_begin_edit_on_new before AddCommand, so the idle pass that follows the table event
        /// opens the new row's name cell. Copy and Delete return focus to the main window
        /// afterwards.
        /// </summary>
        private ControlGridLayout CreateIconButtonsStackLayout()
        {
            var btn_new = new ImageButton(ResourceIds.Svg_PanelLinetypesSvg, Localization.LocalizeString("New", 1304)) { UseOverlayIcon = true };
            btn_new.Click += (_, _) =>
            {
                m_begin_edit_on_new = true;
                ViewModel.AddCommand();
            };

            var btn_copy = new ImageButton(ResourceIds.DocumentsSvg, Localization.LocalizeString("Copy", 2970));
            btn_copy.Click += (_, _) =>
            {
                ViewModel.CopyCommand();
                RhinoApp.SetFocusToMainWindow();
            };

            var btn_delete = new ImageButton(ResourceIds.Svg_namedItemDeleteHotSvg, ResourceIds.Svg_namedItemDeleteGraySvg, Localization.LocalizeString("Delete", 1790));
            btn_delete.BindDataContext(c => c.Enabled, (LinetypesCommandPanelViewModel m) => m.AllSelectedCanDelete);
            btn_delete.Click += (_, _) =>
            {
                ViewModel.DeleteCommand();
                RhinoApp.SetFocusToMainWindow();
            };

            var btn_purge = new ImageButton(ResourceIds.UtilitiesPurgeUnusedBlockDefinitionsAndLayersSvg, Localization.LocalizeString("Purge Unused", 3231));
            btn_purge.Click += (sender, args) =>
            {
                ViewModel.PurgeUnusedLinetypes();
            };

            var btn_import = new ImageButton(ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, Localization.LocalizeString("Import...", 1791));
            btn_import.Click += (_, _) =>
            {
                ViewModel.ImportButtonCommand();
            };

            var btn_add_defaults = new ImageButton(ResourceIds.Svg_namedItemRestoreHotSvg, Localization.LocalizeString("Add Defaults", 2497));
            btn_add_defaults.Click += (_, _) =>
            {
                ViewModel.ReloadDeletedDefaultLinetypes();
            };

            var btn_help = new ImageButton(ResourceIds.Svg_namedItemHelpSvg, Localization.LocalizeString("Help", 3232));
            btn_help.Click += (_, _) =>
            {
                RhinoHelp.Show("documentproperties/linetypes.htm");
            };

            var tl_2 = new TopRowButtonLayout
            {
                ItemPadding = new Padding(0),
                Items = { btn_new, btn_copy, btn_delete, btn_purge, btn_import, btn_add_defaults, btn_help }
            };

            return tl_2;
        }

        private void Menu_Opening(object sender, EventArgs e)
        {
            // Right-click does not change selection in Eto, so a pattern item would act on the wrong rows (DN 98643)
            int hoveredRow = m_gv.GetCellAt(m_gv.PointFromScreen(Mouse.Position))?.RowIndex ?? -1;
            // Right-clicking a row that is already selected keeps the whole selection. A
            // right-click outside any row leaves the selection unchanged.
            if (hoveredRow >= 0)
            {
                var currentSelection = m_gv.SelectedRows?.ToList() ?? new List<int>();
                if (!currentSelection.Contains(hoveredRow))
                {
                    m_gv.UnselectAll();
                    m_gv.SelectRow(hoveredRow);
                }
            }

            // Keep SelectedRowIndices in sync with the grid before the menu is built
            if (DataContext is LinetypesCommandPanelViewModel viewData)
                viewData.SelectedRowIndices = m_gv.SelectedRows?.ToList() ?? new List<int>();

            CreateContextMenu();
        }

        /// <summary>
        /// Rebuilds the items each time the menu opens and leaves the menu empty when no row is
        /// focused. The assign items appear only for a single selection and are disabled for
        /// reference linetypes. Delete appears only when the current row can be deleted. Select
        /// objects, Copy, Purge unused and Add defaults are always added.
        /// </summary>
        private void CreateContextMenu()
        {
            Menu.Items.Clear();

            if (ViewModel.SelectedGridViewIndex < 0)
                return;

            var tempbtns = new List<MenuItem>();

            var navailable = ViewModel.IsSingleSelection;
            var isReferenceSelected = ViewModel.CurrentLineTypeItem?.IsReference ?? false;
            var assignLinetype = new ButtonMenuItem
            {
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.BoxSvg, new Size(16, 16)),
                Text = Localization.LocalizeString("Assign to selected objects", 2973),
                Enabled = !isReferenceSelected,
            };
            assignLinetype.Click += Apply_Click;

            var assignLinetypeLayers = new ButtonMenuItem
            {
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.LayerSvg, new Size(16, 16)),
                Text = Localization.LocalizeString("Assign to layer", 2974),
                Enabled = !isReferenceSelected,
            };
            assignLinetypeLayers.Click += Btn_layers_Click;

            var selectObjectsWithLinetype = new ButtonMenuItem
            {
                Text = Localization.LocalizeString("Select objects", 2975),
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_SelectAllSvg, new Size(16, 16)),
            };
            selectObjectsWithLinetype.Click += Btn_find_Click;

            var copyLinetype = new ButtonMenuItem
            {
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DocumentsSvg, new Size(16, 16)),
                Text = Localization.LocalizeString("Copy", 2976),
            };
            copyLinetype.Click += (_, _) => ViewModel.CopyCommand();

            var addDefaultLinetypes = new ButtonMenuItem
            {
                Text = Localization.LocalizeString("Add defaults", 2979),
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemRestoreHotSvg, new Size(16, 16)),
            };
            addDefaultLinetypes.Click += (_, _) => ViewModel.ReloadDeletedDefaultLinetypes();

            if (navailable)
            {
                tempbtns.Add(assignLinetype);
                tempbtns.Add(assignLinetypeLayers);
                tempbtns.Add(new SeparatorMenuItem());
            }

            tempbtns.Add(selectObjectsWithLinetype);
            tempbtns.Add(new SeparatorMenuItem());
            tempbtns.Add(copyLinetype);
            if (ViewModel.CurrentLineTypeItem.CanDelete)
            {
                var deleteLinetype = new ButtonMenuItem
                {
                    Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16)),
                    Text = Localization.LocalizeString("Delete", 2977),
                };
                deleteLinetype.Click += (_, _) => ViewModel.DeleteCommand();
                tempbtns.Add(new SeparatorMenuItem());
                tempbtns.Add(deleteLinetype);
            }
            tempbtns.Add(new SeparatorMenuItem());
            var purge_unused = new ButtonMenuItem { Text = Localization.LocalizeString("Purge unused", 3327) };
            purge_unused.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.UtilitiesPurgeUnusedBlockDefinitionsAndLayersSvg, new Size(16, 16));
            purge_unused.Click += (sender, args) =>
            {
                ViewModel.PurgeUnusedLinetypes();
            };
            tempbtns.Add(purge_unused);
            tempbtns.Add(addDefaultLinetypes);

            if (tempbtns.Count == 0) return;

            Menu.Items.AddRange(tempbtns);
        }

        /// <summary>
        /// Double quotes are stripped because the name is placed inside a quoted script argument,
        /// so a name a"b is passed as ab. The script runs without echo.
        /// </summary>
        private void Btn_find_Click(object sender, EventArgs e)
        {
            if (RhinoDoc.FromRuntimeSerialNumber(DocumentSerial) == null)
                return;

            if (ViewModel.CurrentLineTypeItem == null) return;
            var name = ViewModel.CurrentLineTypeItem.Name?.Replace("\"", string.Empty);
            RhinoApp.RunScript($"-_TestSelLinetype \"{name}\"", false);
            RhinoApp.SetFocusToMainWindow();
        }

        /// <summary>
        /// Shows a modal layer picker that does not change the current layer. On success it sets
        /// the current linetype's Index on every chosen layer inside one undo record. Reference
        /// linetypes, a missing document or a cancelled dialog change nothing.
        /// </summary>
        private void Btn_layers_Click(object sender, EventArgs e)
        {
            var selecttlayer = new SelectLayerDialog(DocumentSerial, "Select Layer", new List<int>(), true, false, false, false);
            selecttlayer.SetCurrentLayer = false;
            selecttlayer.ShowModal(RhinoEtoApp.MainWindowForOwner);
            if (selecttlayer.Result != Commands.Result.Success)
                return;
            var ids = selecttlayer.LayerIndicies;

            var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
            if (doc == null)
                return;

            var item = ViewModel?.CurrentLineTypeItem;
            var lt = item?.LineType;
            if (lt == null || item?.IsReference == true)
                return;

            using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Edit Layer", 2303)))
            {
                // Assign selected linetype to selected layers
                foreach (var id in ids)
                {
                    var layer = doc.Layers.FindIndex((int)id);
                    if (layer != null)
                    {
                        layer.LinetypeIndex = lt.Index;
                        doc.Layers.Modify(layer, layer.Id, true);
                    }
                }
            }
            RhinoApp.SetFocusToMainWindow();
        }

        /// <summary>
        /// Assigns the current linetype to every selected object inside one undo record. Each
        /// object gets a copy of its attributes with this linetype index, a from-object source and
        /// no custom linetype. The views are redrawn once at the end.
        /// </summary>
        private void Apply_Click(object sender, EventArgs e)
        {
            var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
            if (doc == null)
                return;

            var item = ViewModel?.CurrentLineTypeItem;
            var lt = item?.LineType;
            if (lt == null || item?.IsReference == true)
                return;

            using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Apply Linetype", 2304)))
            {
                var objects = doc.Objects.GetSelectedObjects(false, false);
                foreach (var obj in objects)
                {
                    if (obj?.Attributes != null)
                    {
                        var atts = obj.Attributes.Duplicate();
                        atts.LinetypeIndex = lt.Index;
                        atts.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
                        atts.SetCustomLinetype(null);
                        doc.Objects.ModifyAttributes(obj, atts, true);
                    }
                }
            }
            doc.Views.Redraw();
        }

        /// <summary>
        /// Sizes the Pattern column so Name + Pattern + Usage fill the grid viewport modulo the trailing scrollbar strip.
        /// </summary>
        private void SizePatternColumn()
        {
            if (m_sizing_pattern || m_gv == null || m_gv.Columns.Count < 3)
                return;

            // A viewport width of zero or less means it could not be read, so the grid's own width
            // is used instead.
            double viewportWidth = GridViewportWidth();
            if (viewportWidth <= 0)
                viewportWidth = m_gv.Width;

            int pattern = (int)(viewportWidth - m_gv.Columns[0].Width - m_gv.Columns[2].Width - 2);
            if (pattern < 40)
                pattern = 40;

            m_sizing_pattern = true;
            try
            {
                m_gv.Columns[1].Width = pattern;
            }
            finally
            {
                m_sizing_pattern = false;
            }
        }

        /// <summary>
        /// On non-Windows hosts it returns the grid width. On Windows it uses reflection to find
        /// the scroll viewer named DG_ScrollViewer in the native control's template and reads its
        /// ViewportWidth. A missing member, a non-positive value or any exception returns 0, which
        /// tells the caller to fall back.
        /// </summary>
        private double GridViewportWidth()
        {
            if (!HostUtils.RunningOnWindows)
                return m_gv?.Width ?? 0;

            var handler = m_gv?.ControlObject;
            if (handler == null)
                return 0;
            try
            {
                var template = handler.GetType().GetProperty("Template")?.GetValue(handler);
                var findName = template?.GetType().GetMethods().FirstOrDefault(m => m.Name == "FindName" && m.GetParameters().Length == 2);
                var scrollViewer = findName?.Invoke(template, new object[] { "DG_ScrollViewer", handler });
                if (scrollViewer?.GetType().GetProperty("ViewportWidth")?.GetValue(scrollViewer) is double vw && vw > 0)
                    return vw;
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Applies the row's taper fields to its LineType object before drawing, or removes the
        /// taper, so the preview reflects the panel values. The common max shape extent makes every
        /// row draw its shapes at one scale.
        /// </summary>
        private void Dc_Paint2(object sender, CellPaintEventArgs e)
        {
            if (!(e.Item is LinetypeTempItem item))
                return;
            var lt = item.LineType;

            if (item.TaperEnabled)
            {
                lt.SetTaper(item.Width, new Point2d(item.TaperPosition, item.TaperWidth), item.TaperEndWidth);
            }
            else
            {
                lt.RemoveTaper();
            }
            var textcolor = TextColor(!item.IsReference);

            var g = e.Graphics;
            var rect = e.ClipRectangle;
            LinetypeDialogCustom.DrawLinetypePreview(RhinoDoc.FromRuntimeSerialNumber(DocumentSerial), lt, (int)rect.Width, (int)rect.Height, g, textcolor, GetMaxShapeExtent());
        }

        /// <summary>
        /// Enabled text is used for normal rows and disabled text for reference linetypes.
        /// </summary>
        private static Color TextColor(bool enabled)
        {
            return enabled ? ThemeSettings.Content.List.Enabled.Text : ThemeSettings.Content.List.Disabled.Text;
        }

        /// <summary>
        /// Largest bounding box diagonal across every shape referenced by the linetypes currently in the grid; shared by
        /// the row thumbnails and the advanced swatch so every shape renders at the same scale.
        /// </summary>
        private double GetMaxShapeExtent()
        {
            var items = ViewModel?.LineTypeCollection;
            var count = items?.Count ?? 0;
            // The cache is used only when it was computed and the row count is unchanged. For
            // example, a value cached for 12 rows is recomputed once a 13th row appears. A shape
            // change that keeps the count depends on LineTypeChanged resetting the cache.
            if (m_max_shape_extent >= 0 && m_max_shape_extent_count == count)
                return m_max_shape_extent;

            // Stays 0 when the list is empty or no linetype has shapes. That 0 is cached like any
            // other result.
            double maxExtent = 0.0;
            if (items != null)
            {
                foreach (var item in items)
                {
                    var lt = item?.LineType;
                    if (lt == null)
                        continue;
                    var extent = DrawingUtilities.LinetypeMaxShapeExtent(lt);
                    if (extent > maxExtent)
                        maxExtent = extent;
                }
            }
            m_max_shape_extent = maxExtent;
            m_max_shape_extent_count = count;
            return maxExtent;
        }
    }
}
