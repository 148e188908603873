/*
 * Backs the Rhino Layers panel: it mirrors one document's layer table as a LayerItemCollection for
 * a tree grid, exposes button states, images and status text as bindable properties, and turns
 * panel actions into undoable layer-table edits. Document, command, selection, view and settings
 * events are hooked once through static handler fields. Each handler finds the document's view
 * model in RuntimeData and either updates it directly or sets EventType flags and waits for the
 * next Idle event, so a burst of changes costs one rebuild or reload. Edit methods set
 * ProcessRhinoEvents to false around their own table changes so the handlers skip the rebuild
 * those changes would cause, then refresh only the affected rows. Selection is held as items and
 * rows and is recomputed from layer indices after each refill. The LayerFilter decides which
 * layers are listed, and sort indices are written back to the document only while the All filter
 * is active.
 */
using Command = Rhino.Commands.Command;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Render;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.ApplicationSettings;
using Rhino.Resources;
using Rhino.PlugIns;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// One instance exists per document and is found through that document's RuntimeData, keyed by
  /// this type. It inherits SetProperty and RaisePropertyChanged from ViewModel; the properties
  /// below call these after their values or inputs change.
  /// </summary>
  internal class LayersPanelViewModel : ViewModel
  {
    #region Events

    /// <summary>
    /// Carries the viewport type that just became active to ActiveViewportChanged subscribers.
    /// OnSetActiveView and OnPageViewSpaceChange fill it in.
    /// </summary>
    internal class ViewportEventArgs : EventArgs
    {
      public Display.ViewportType ActiveViewportType;
    }

    internal delegate void ActiveViewportChangedEventHandler(ViewportEventArgs args);

    /// <summary>
    /// Carries no data. Only SelectRowsByLayerIndex raises it, after the stored selected rows have
    /// been replaced.
    /// </summary>
    internal class SelectedRowsChangedEventArgs : EventArgs
    {
    }

    internal delegate void SelectedRowsChangedEventHandler(SelectedRowsChangedEventArgs args);

    /// <summary>
    /// Carries no data. ReloadLayerData raises it to ask the view to redraw every row from the
    /// current collection.
    /// </summary>
    internal class ReloadDataEventArgs : EventArgs
    {
    }

    internal delegate void ReloadDataRequiredEventHandler(ReloadDataEventArgs args);

    /// <summary>
    /// Names one row to redraw. ReloadChildren is set to true only by ChangeLayerExpandedLite;
    /// every other sender leaves it false and walks the children itself when it needs them.
    /// </summary>
    internal class ReloadItemEventArgs : EventArgs
    {
      public LayerItem LayerItem;
      public bool ReloadChildren;
    }
    
    internal delegate void ReloadItemRequiredEventHandler(ReloadItemEventArgs args);

    /// <summary>
    /// These are public delegate fields, not events, so the panel assigns its handlers directly.
    /// Each is invoked with ?.Invoke, so leaving one unassigned just skips that notification.
    /// </summary>
    public ActiveViewportChangedEventHandler ActiveViewportChanged;
    public SelectedRowsChangedEventHandler SelectedRowsChanged;
    public ReloadDataRequiredEventHandler ReloadDataRequired;
    public ReloadItemRequiredEventHandler ReloadItemRequired;
    #endregion

    #region event handlers
    /// <summary>
    /// Work to be done on the next Idle pass. HookRhinoIdle ORs flags into m_event_type, and
    /// OnRhinoIdle reads and clears them. Because the values are distinct bits, several kinds of
    /// pending work can be recorded at once, for example SelectObjects | RebuildLayers = 5.
    /// </summary>
    [Flags]
    private enum EventType
    {
      None = 0,
      SelectObjects = 1,
      AppSettingsChanged = 1 << 1,
      RebuildLayers = 1 << 2,
      ReloadLayers = 1 << 3
    }

    /// <summary>
    /// Each static field holds the delegate subscribed to one Rhino event. A non-null field means
    /// the subscription already exists, so HookRhinoEvents subscribes each event at most once per
    /// process, however many view models are built. The static handlers then pick the right view
    /// model per document.
    /// </summary>
    private static EventHandler<DocumentOpenEventArgs> g_end_open_document;
    private static EventHandler<DocumentSaveEventArgs> g_begin_save_document;
    private static EventHandler<DocumentSaveEventArgs> g_end_save_document;
    private static EventHandler<LayerTableEventArgs> g_layer_table_event;
    private static EventHandler<MaterialTableEventArgs> g_material_table_event;
    private static EventHandler<LinetypeTableEventArgs> g_linetype_table_event;
    private static EventHandler<CommandEventArgs> g_begin_command;
    private static EventHandler<CommandEventArgs> g_end_command;
    private static EventHandler g_app_settings_changed;
    private static EventHandler g_theme_changed;
    private static EventHandler<ViewEventArgs> g_set_active_view;
    private static EventHandler<PageViewSpaceChangeEventArgs> g_pageview_space_change;
    private static EventHandler<RhinoObjectSelectionEventArgs> g_select_objects;
    private static EventHandler<RhinoObjectSelectionEventArgs> g_deselect_objects;
    private static EventHandler<RhinoDeselectAllObjectsEventArgs> g_deselect_all_objects;
    /// <summary>
    /// OnSectionStyleTableEvent is an instance method, so this stored delegate is bound to the
    /// instance that hooked it first. That handler compares incoming documents with that instance's
    /// Document.
    /// </summary>
    private static EventHandler<SectionStyleTableEventArgs> g_the_section_style_table_changed_handler;

    /// <summary>
    /// Holds the Idle subscription for this instance while work is pending, and is null otherwise.
    /// HookRhinoIdle uses it to subscribe at most once, and UnhookRhinoIdle uses it to remove that
    /// same delegate.
    /// </summary>
    private EventHandler m_rhino_idle;
    /// <summary>
    /// The dark-mode state last seen, shared by all instances. RaiseAppSettingsChanged compares it
    /// with the current state and acts only when the two differ.
    /// </summary>
    private static bool g_runningInDarkMode = HostUtils.RunningInDarkMode;
    #endregion

    #region members

    /// <summary>
    /// Use this to avoid complete rebuild of treegrid's collection on every layer table event
    /// </summary>
    private LayerItemCollection m_tree_grid_collection = new LayerItemCollection();
    /// <summary>
    /// Directly assigning to a TreeGridView's SelectedItems collection doesn't cause a refresh, so instead
    /// we just save the data here and then feed the results into the collection in OnDataStoreChanged
    /// </summary>
    private IEnumerable<int> m_selected_rows = Enumerable.Empty<int>();
    /// <summary>
    /// Directly assigning to a TreeGridView's SelectedItem collection doesn't cause a refresh, so instead
    /// we just save the data here and then feed the results into the collection in OnDataStoreChanged
    /// </summary>
    private object m_selected_item;
    /// <summary>
    /// Directly assigning to a TreeGridView's SelectedItems collection doesn't cause a refresh, so instead
    /// we just save the data here and then feed the results into the collection in OnDataStoreChanged
    /// </summary>
    private IEnumerable<object> m_selected_items = Enumerable.Empty<object>();
    /// <summary>
    /// Created in the constructor after the first fill. The worksession methods dispose it and
    /// create a new one whenever DocumentSerialNumber changes. Several methods use m_filter
    /// directly rather than going through the lazy LayerFilter property.
    /// </summary>
    private LayerFilter m_filter;
    /// <summary>
    /// Pending Idle work as EventType flags. It is cleared in OnRhinoIdle, and ReloadLayerData
    /// removes the ReloadLayers bit.
    /// </summary>
    private EventType m_event_type;
    /// <summary>
    /// Maps each layer index to its IsExpanded value, captured when text filtering begins. It is
    /// null when no snapshot is held; RestoreLayerExpandedState replays it and then drops it.
    /// </summary>
    private Dictionary<int, bool> m_expanded_map;
    #endregion

    /// <summary>
    /// Hooks the shared handlers first, then fills the collection from the document, and creates
    /// the filter last. A document serial number that resolves to no document leaves the collection
    /// empty.
    /// </summary>
    public LayersPanelViewModel(uint documentSerialNumber)
    {
      DocumentSerialNumber = documentSerialNumber;
      HookRhinoEvents();
      FillCollection();
      m_filter = new LayerFilter(documentSerialNumber);
    }

    #region properties
    /// <summary>
    /// When false, the layer, material, linetype and section-style handlers return before
    /// scheduling any rebuild. The save handlers turn it off for the duration of a save, and edit
    /// methods turn it off around their own table changes.
    /// </summary>
    public bool ProcessRhinoEvents { get; set; } = true;
    /// <summary>
    /// DropForeignObject sets this to the target layer's index. It starts at, and is reset to,
    /// -2147483647, which is what remains when no layer item was under the drop.
    /// </summary>
    public int ForeignDropLayerIndex { get; set; } = -2147483647;
    /// <summary>
    /// Each image getter builds a fresh image at the current panel button size through
    /// SvgImageFromResource. Raising PropertyChanged for these names therefore makes bindings fetch
    /// images for the new theme or size.
    /// </summary>
    public Image NewImage => SvgImageFromResource(ResourceIds.Tabs_TabLayersSvg);

    public Image NewSubLayerImage => SvgImageFromResource(ResourceIds.LayerSubLayerSvg);

    public Image NewSubLayerDisabledImage => SvgImageFromResource(ResourceIds.LayerSubLayerGraySvg);

    public Image DeleteImage => SvgImageFromResource(ResourceIds.Svg_namedItemDeleteHotSvg);

    public Image DeleteDisabledImage => SvgImageFromResource(ResourceIds.Svg_namedItemDeleteGraySvg);
    public Image PurgeImage => SvgImageFromResource(ResourceIds.UtilitiesPurgeUnusedBlockDefinitionsAndLayersSvg);

    public Image ChangeObjectImage => SvgImageFromResource(ResourceIds.LayerChangeToCurrentSvg);

    public Image ChangeObjectDisabledImage =>
      SvgImageFromResource(ResourceIds.LayerChangeToCurrentGraySvg);

    public Image MoveUpImage => SvgImageFromResource(ResourceIds.Svg_namedItemUpHotSvg);

    public Image MoveUpDisabledImage => SvgImageFromResource(ResourceIds.Svg_namedItemUpGraySvg);

    public Image MoveDownImage => SvgImageFromResource(ResourceIds.Svg_namedItemDownHotSvg);

    public Image MoveDownDisabledImage =>
      SvgImageFromResource(ResourceIds.Svg_namedItemDownGraySvg);

    public Image MoveParentImage => SvgImageFromResource(ResourceIds.LeftSvg);

    public Image MoveParentDisabledImage => SvgImageFromResource(ResourceIds.LeftGraySvg);

    public Image ColumnsImage => SvgImageFromResource(ResourceIds.LayoutMenuSvg);

    public Image ToolsImage => SvgImageFromResource(ResourceIds.Svg_PanelsHamburgerSvg);
    public Image HelpImage => SvgImageFromResource(ResourceIds.Svg_namedItemHelpSvg);
    /// <summary>
    /// True while a modal dialog started here is open. The color, material, linetype, print color,
    /// print width, section style and match-properties methods return at once while it is set, so a
    /// second click cannot open a second dialog.
    /// </summary>
    public bool IsDialogOpen { get; set; }
    /// <summary>
    /// The setter is private; only the worksession methods reassign it, after native code reports a
    /// new serial number for the document.
    /// </summary>
    public uint DocumentSerialNumber { get; private set; }
    /// <summary>
    /// Looked up on every access and null when no document has this serial number. Methods copy it
    /// into a local once and test that copy.
    /// </summary>
    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
    public bool DocumentIsAvailable
    {
      get
      {
        var document = Document;
        return document?.IsAvailable == true;
      }
    }

    /// <summary>
    /// Counts the non-deleted layers in the table and the stored selected rows, not SelectedItems.
    /// With no document it returns an empty string.
    /// </summary>
    public string StatusBarMessage
    {
      get
      {
        string rc = string.Empty;
        var document = Document;
        if( null != document)
        {
          // Enumerates the whole layer table on every read, so each StatusBarMessage notification
          // costs a full pass.
          int layerCount = document.Layers.Where(r => !r.IsDeleted).Count();
          var selectedRows = SelectedRows;
          int selectedCount = null != selectedRows ? selectedRows.Count() : 0;
          // Chooses between singular and plural wording. For example, 1 layer with 0 rows gives "1
          // layer, 0 layers selected.", and 12 layers with 1 row gives "12 layers, 1 layer
          // selected.".
          if (1 == layerCount)
          {
            if (1 == selectedCount)
              rc = string.Format(Localization.LocalizeString("1 layer, 1 layer selected.", 4335));
            else 
              rc = string.Format(Localization.LocalizeString("1 layer, {0} layers selected.", 4336), selectedCount);
          }
          else
          {
            if (1 == selectedCount)
              rc = string.Format(Localization.LocalizeString("{0} layers, 1 layer selected.", 4337), layerCount);
            else
              rc = string.Format(Localization.LocalizeString("{0} layers, {1} layers selected.", 4338), layerCount, selectedCount);
          }
        }
        return rc;
      }
    }

    public bool DocumentHasSubLayers
    {
      get
      {
        return LayerUtilities.DocumentHasSubLayers(Document);
      }
    }

    /// <summary>
    /// Queries the live active view each time and falls back to Model when there is no document or
    /// no active view. This differs from CurrentViewportType, which is a value stored by
    /// OnSetActiveView.
    /// </summary>
    public ViewportType ActiveViewportType
    {
      get
      {
        RhinoDoc doc = Document;
        if (null != doc)
        {
          RhinoView view = doc.Views.ActiveView;
          if (null != view)
            return view.ActiveViewport.ViewportType;
        }
        return ViewportType.Model;
      }
    }

    /// <summary>
    /// The viewport type last recorded by OnSetActiveView. That handler uses it to skip switches
    /// between two model viewports.
    /// </summary>
    public ViewportType CurrentViewportType { get; set; }

    public bool IsLayoutOrDetailActive => ViewportType.Model != ActiveViewportType;

    public bool IsModelActive => ActiveViewportType == ViewportType.Model;

    /// <summary>
    /// InCommand(false) returns the command nesting depth, and -1 stands in when there is no
    /// document. Example: one command is running and OnEndCommand has set InEndCommand, so rc goes
    /// from 1 to 0 and the result is false.
    /// </summary>
    public bool IsCommandRunning
    {
      get
      {
        var document = Document;
        var rc = null != document ? document.InCommand(false) : -1;
        // InCommand is still 1 while EndCommand events are called, so apps don't know how to respond
        if (1 == rc && InEndCommand)
          rc = 0;
        return rc > 0;
      }
    }

    /// <summary>
    /// Set to true only by OnEndCommand, and only while it raises its two notifications.
    /// </summary>
    public bool InEndCommand { get; set; }
    public bool NewSubLayerEnabled
    {
      get
      {
        // _NewSubLayer runs OK when
        //  1. exactly one layer selected
        //  2. no references layers are selected
        int selCount, refCount, loadedCount, linkedCount;
        // Only the total and the reference count matter here; the other two out values are
        // discarded. Example: one selected layer that IsReference gives selCount 1 and refCount 1,
        // so the button is disabled.
        selCount = GetSelectedLayerInfo(out refCount, out loadedCount, out linkedCount);
        
        return (1 == selCount && 0 == refCount);
      }
    }

    // The Delete button calls _DeleteLayer.
    //
    // The _DeleteLayer command requires:
    // 1) At least one non-referenced layer is selected.
    // 2) A non-referenced layer is selected that is not the current layer.
    //
    // If these conditions are not met this function will return false.
    public bool DeleteEnabled
    {
      get
      {
        var document = Document;
        if (Document != null)
        {
          int refCount, loadedCount, linkedCount;
          var selCount = GetSelectedLayerInfo(out refCount, out loadedCount, out linkedCount);
          // A table whose ActiveCount is 1 has a single layer left, so deleting is disabled even
          // when that layer is selected.
          bool onlyLayerInThisDocument = document.Layers.ActiveCount == 1;
          return (selCount > 0 && 0 == refCount && !IsCommandRunning && !onlyLayerInThisDocument);
        }
        return false;
      }
    }
    
    // Change Object Layer only works when one un-referenced layer is selected
    // and there are one or more un-reference objects are selected.
    public bool ChangeObjectLayerEnabled
    {
      get
      {
        bool hasSelection;
        bool referenceObjectsSelected, referenceBlockInstanceSelected;
        // AnySelectedObjects fills both flags by ref. Only referenceObjectsSelected takes part in
        // the result below; the block flag is read and ignored.
        hasSelection = GetSelectedObjectInfo(out referenceObjectsSelected, out referenceBlockInstanceSelected);

        int refCount, loadedCount, linkedCount;
        int selectedLayerCount = GetSelectedLayerInfo(out refCount, out loadedCount, out linkedCount);
        // if exactly one layer is selected and it is not a referenc elayer
        return selectedLayerCount == 1 && refCount == 0 && hasSelection && !referenceObjectsSelected && !IsCommandRunning;
      }
    }

    public bool MoveUpEnabled
    {
      get
      {
        int refCount, loadedCount, linkedCount;
        // Runs MoveLayerUpDown in test mode, which walks the tree collection on every read. The &&
        // order means that walk happens only when something is selected and no reference layer is
        // among the selection.
        return GetSelectedLayerInfo(out refCount, out loadedCount, out linkedCount) > 0 && 0==refCount && MoveLayerUpDown(true, true);
      }
    }

    public bool MoveDownEnabled
    {
      get
      {
        int refCount, loadedCount, linkedCount;
        // Same gating as MoveUpEnabled, but for the downward test.
        var enable = GetSelectedLayerInfo(out refCount, out loadedCount, out linkedCount) > 0 && 0 == refCount;
        return enable && MoveLayerUpDown(false, true);
      }
    }

    public bool MoveParentEnabled
    {
      get
      {
        int refCount, loadedCount, linkedCount;
        // MoveLayerParent(true) checks every selected top-level layer without changing anything.
        return GetSelectedLayerInfo(out refCount, out loadedCount, out linkedCount) > 0 && 0 == refCount && MoveLayerParent(true);
      }
    }

    public LayerFilter LayerFilter
    {
      get
      {
        // m_filter is normally set by the constructor. If it is null, this getter creates a filter
        // and runs SortAndCull(false) so the new filter has sorted lists before first use.
        if (m_filter == null)
        {
          m_filter = new LayerFilter(DocumentSerialNumber);
          m_filter.SortAndCull(false);
        }
        return m_filter;
      }
    }
    #endregion

    public void SetFocusToRhinoMainWindow()
    {
      RhinoApp.SetFocusToMainWindow(Document);
    }

    #region accessors
    /// <summary>
    /// Enumerates selected objects that are normal, active, unlocked, not hidden, not references
    /// and not lights. If any of them is not a detail, the result is empty. Example: two selected
    /// details give their two viewport ids, but one detail plus one curve gives an empty array.
    /// </summary>
    public Guid[] SelectedDetails()
    {
      List<Guid> rc = new List<Guid>();
      RhinoDoc document = Document;
      if (document != null)
      {
        ObjectEnumeratorSettings oes = new ObjectEnumeratorSettings
        {
          NormalObjects = true,
          LockedObjects = false,
          HiddenObjects = false,
          ActiveObjects = true,
          ReferenceObjects = false,
          SelectedObjectsFilter = true,
          IncludeLights = false
        };
        // Limit the search to detail objects
        var rhinoObjects = document.Objects.FindByFilter(oes);
        if (rhinoObjects != null && rhinoObjects.Length > 0)
          foreach (var rhino_object in rhinoObjects)
          {
            // One non-detail object discards the whole result, so a mixed selection never yields a
            // partial list.
            if (rhino_object is DetailViewObject det)
              rc.Add(det.Viewport.Id);
            else
              return new Guid[0];
          }
      }
      if (rc.Count != 0)
        return rc.ToArray();
      return new Guid[0];
    }


    public bool GetSelectedObjectInfo(out bool selectedReferenceObject, out bool selectedReferenceBlock)
    {
      // Both out flags are cleared first, so callers see false when there is no document.
      selectedReferenceObject = selectedReferenceBlock = false;
      var document = Document;
      if (document == null)
        return false;
      return document.Objects.AnySelectedObjects(ref selectedReferenceObject, ref selectedReferenceBlock);
    }

    /// <summary>
    /// Returns the number of selected layers and tallies three subsets, which may overlap. The
    /// first counts IsReference layers. The second counts reference parent layers whose
    /// ReferenceModelSerialNumber exceeds 1000. The third counts non-reference-parent layers whose
    /// InstanceDefinitionModelSerialNumber exceeds 1000. Example: three selected layers, one of
    /// them a reference layer, return 3 with selectReferenceLayers = 1.
    /// </summary>
    public int GetSelectedLayerInfo(out int selectReferenceLayers, out int selectedWorkessionLayers, out int selectedLinkedBlockLayers)
    {
      int rc = 0;
      selectReferenceLayers = selectedWorkessionLayers = selectedLinkedBlockLayers = 0;
      Layer[] layers = SelectedLayers();
      if( layers!=null && layers.Length>0 )
      {
        rc = layers.Length;
        foreach( var layer in layers )
        {
          if (layer.IsReference)
            selectReferenceLayers++;
          if (layer.IsReferenceParentLayer && layer.ReferenceModelSerialNumber > 1000)
            selectedWorkessionLayers++;
          if (!layer.IsReferenceParentLayer && layer.InstanceDefinitionModelSerialNumber > 1000)
            selectedLinkedBlockLayers++;
        }
      }
      return rc;
    }
    #endregion

    #region methods
    /// <summary>
    /// Shared by every instance and created on the first call to GetRandomColor, so successive
    /// colors come from one helper even across documents.
    /// </summary>
    private static LayerColorHelper g_layerColorHelper;
    public System.Drawing.Color GetRandomColor()
    {
      if (null == g_layerColorHelper )
        g_layerColorHelper = new LayerColorHelper();
      return g_layerColorHelper.GetRandomColor();
    }

    /// <summary>
    /// Each line of the form "event += field = handler" stores the delegate and subscribes it in
    /// one expression. The null test makes repeated construction of view models leave exactly one
    /// subscription per event.
    /// </summary>
    private void HookRhinoEvents()
    {
      if (null == g_end_open_document)
        RhinoDoc.EndOpenDocument += g_end_open_document = OnEndOpenDocument;
      if (null == g_begin_save_document)
        RhinoDoc.BeginSaveDocument += g_begin_save_document = OnBeginSaveDocument;
      if (null == g_end_save_document)
        RhinoDoc.EndSaveDocument += g_end_save_document = OnEndSaveDocument;

      if (null == g_layer_table_event)
        RhinoDoc.LayerTableEvent += g_layer_table_event = OnLayerTableEvent;
      if (null == g_material_table_event)
        RhinoDoc.MaterialTableEvent += g_material_table_event = OnMaterialTableEvent;
      if (null == g_linetype_table_event)
        RhinoDoc.LinetypeTableEvent += g_linetype_table_event = OnLinetypeTableEvent;
      if (null == g_begin_command)
        Command.BeginCommand += g_begin_command = OnBeginCommand;
      if (null == g_end_command)
        Command.EndCommand += g_end_command = OnEndCommand;
      if (null == g_app_settings_changed)
        RhinoApp.AppSettingsChanged += g_app_settings_changed = OnAppSettingsChanged;

      if (null == g_theme_changed)
        ThemeSettings.ThemeChanged += g_theme_changed = OnThemeChanged;

      if (null == g_set_active_view)
        RhinoView.SetActive += g_set_active_view = OnSetActiveView;
      if (null == g_pageview_space_change)
        RhinoPageView.PageViewSpaceChange += g_pageview_space_change = OnPageViewSpaceChange;
      if (null == g_select_objects)
        RhinoDoc.SelectObjects += g_select_objects = OnSelectObjects;
      if (null == g_deselect_objects)
        RhinoDoc.DeselectObjects += g_deselect_objects = OnDeselectObjects;
      if (null == g_deselect_all_objects)
        RhinoDoc.DeselectAllObjects += g_deselect_all_objects = OnDeselectAllObjects;
      if (null == g_the_section_style_table_changed_handler)
        RhinoDoc.SectionStyleTableEvent += g_the_section_style_table_changed_handler = OnSectionStyleTableEvent;
    }

    /// <summary>
    /// Many Rhino events will come in bursts, so we use the Rhino application Idle event
    /// to limit this to one screen redraw.
    /// </summary>
    /// <param name="eventType"></param>
    private void HookRhinoIdle(EventType eventType)
    {
      // Accumulate flags while event handler is hooked up
      m_event_type |= eventType;
      // A second call made before Idle fires only adds flags; the existing subscription covers
      // both. Example: a selection event followed by a layer add leaves flags SelectObjects |
      // RebuildLayers and produces a single Idle pass.
      if (null == m_rhino_idle)
        RhinoApp.Idle += m_rhino_idle = OnRhinoIdle;
    }
    /// <summary>
    /// Called at the start of OnRhinoIdle, so the handler runs once per burst and the next event
    /// subscribes again.
    /// </summary>
    private void UnhookRhinoIdle()
    {
      if( null!=m_rhino_idle)
      {
        RhinoApp.Idle -= m_rhino_idle;
        m_rhino_idle = null;
      }
    }

    #region ApplicationEvent

    /// <summary>
    /// Fills and writes sort indices only when the collection is still empty, so a panel that was
    /// already populated is not rebuilt. Exceptions are swallowed here, as in every Rhino event
    /// handler in this class.
    /// </summary>
    public static void OnEndOpenDocument(object sender, DocumentOpenEventArgs args)
    {
      try
      {
        var viewModel = TryGetFromDocument(args.Document);
        if ((null != viewModel) && (viewModel.LayerItemCollection.Count == 0))
        {
          viewModel.FillCollection();
          viewModel.UpdateLayerSortIndices();
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Turns event processing off for the document being saved; OnEndSaveDocument turns it back on.
    /// Layer-table events raised during the save therefore schedule no rebuild.
    /// </summary>
    private static void OnBeginSaveDocument(object sender, DocumentSaveEventArgs args)
    {
      try
      {
        var viewModel = TryGetFromDocument(args.Document);
        if (null != viewModel)
          viewModel.ProcessRhinoEvents = false;
      }
      catch
      {
      }
    }
    private static void OnEndSaveDocument(object sender, DocumentSaveEventArgs args)
    {
      try
      {
        var viewModel = TryGetFromDocument(args.Document);
        if (null != viewModel)
          viewModel.ProcessRhinoEvents = true;
      }
      catch
      {
      }
    }

    // Each layer property change, new layer, delete layer generates an event.
    // We need to update the layer data grid when the user modifies layer data
    // in Rhino. This keeps data displayed in our UI in sync with Rhino's layer table.
    private static void OnLayerTableEvent(object sender, LayerTableEventArgs args)
    {
      // EnsureUIThread throws when called off the UI thread. The catch then reposts this same
      // handler through InvokeOnUiThread and returns, so the body below runs on the UI thread
      // whenever an Eto application exists.
      try
      {
        Application.Instance?.EnsureUIThread();
      }
      catch
      {
        RhinoApp.InvokeOnUiThread(new Action(() =>
        { OnLayerTableEvent(sender, args); }));
        return;
      }

      try
      {
        var viewModel = TryGetFromDocument(args.Document);
        if (viewModel == null)
          return;

        // The filter check runs before ProcessRhinoEvents is tested, so it also runs during the
        // panel's own edits. A layer that stops matching the active filter is handled even when no
        // rebuild follows.
        if (viewModel.LayerFilter.Filter != LayerFilter.FilterType.All)
        {
          if (args.EventType == LayerTableEventType.Added || args.EventType == LayerTableEventType.Modified || args.EventType == LayerTableEventType.Deleted || args.EventType == LayerTableEventType.Undeleted)
          {
            // A changed layer that no longer passes the filter switches the filter to None without
            // refilling. The rebuild or reload that is scheduled later then shows the new list.
            if (!viewModel.LayerFilter.PassesFilter(args.NewState))
              viewModel.SetLayerFilterType(LayerFilter.FilterType.None, false);
            viewModel.RaisePropertyChanged("StatusBarMessage");
          }
        }
        if (!viewModel.ProcessRhinoEvents)
          return;
        // Nothing is scheduled while the document's views have redraw disabled.
        if (!viewModel.Document.Views.RedrawEnabled)
          return;
        // If neither the parent nor the expanded state changed, the visible layer list is unchanged,
        // so only the displayed name and description need refreshing
        if (args.EventType == LayerTableEventType.Modified && args.OldState.ParentLayerId == args.NewState.ParentLayerId && args.OldState.IsExpanded == args.NewState.IsExpanded )
        {
          // The visible list is unchanged, so the row's name and description text are reset from
          // the layer at once. Only a reload, not a rebuild, is queued for Idle.
          var li = viewModel.LayerItemCollection.FindLayerItem(args.LayerIndex);
          if( null!=li )
          {
            viewModel.ResetLayerItemDisplayName(li, false);
            viewModel.ResetLayerItemDisplayDescription(li, false);
          }
          viewModel.HookRhinoIdle(EventType.ReloadLayers);
          return;
        }

        // A change of the current layer alters only how rows are drawn, so a reload is enough.
        if(args.EventType==LayerTableEventType.Current)
        {
          viewModel.HookRhinoIdle(EventType.ReloadLayers);
          return;
        }
        // Every other case (added, deleted, undeleted, reparented, expanded or collapsed, and so
        // on) queues a full rebuild of the collection.
        viewModel.HookRhinoIdle(EventType.RebuildLayers);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Same UI-thread reposting as OnLayerTableEvent. Added materials are ignored because no layer
    /// can use them yet.
    /// </summary>
    private static void OnMaterialTableEvent(object sender, MaterialTableEventArgs args)
    {
      try
      {
        Application.Instance?.EnsureUIThread();
      }
      catch
      {
        RhinoApp.InvokeOnUiThread(new Action(() =>
        { OnMaterialTableEvent(sender, args); }));
        return;
      }

      try
      {
        RhinoDoc document = args.Document;
        if (document == null)
          return;
        var viewModel = TryGetFromDocument(document);
        if (viewModel == null)
          return;
        if (!viewModel.ProcessRhinoEvents)
          return;
        
        var eventType = args.EventType;
        // For modified, deleted or undeleted materials, every non-deleted layer whose render
        // material index equals args.Index gets its swatch cache cleared and its row reloaded. The
        // index-to-item dictionary is built only when the first matching layer is found.
        if( eventType==MaterialTableEventType.Modified ||
          eventType==MaterialTableEventType.Deleted ||
          eventType==MaterialTableEventType.Undeleted )
        {
          Dictionary<int, LayerItem> layer_items = null;
          foreach (var layer in document.Layers)
          {
            if (layer.RenderMaterialIndex == args.Index && !layer.IsDeleted)
            {
              if (null == layer_items)
                layer_items = viewModel.LayerItemCollection.GetLayerItemsByIndex();
              if (layer_items.TryGetValue(layer.Index, out var item))
              {
                item.ClearMaterialCache();
                viewModel.ReloadLayerItem(item, false);
              }
            }
          }
        }
      }
      catch
      {
      }
    }
    private void OnSectionStyleTableEvent(object sender, SectionStyleTableEventArgs args)
    {
      try
      {
        Application.Instance?.EnsureUIThread();
      }
      catch
      {
        RhinoApp.InvokeOnUiThread(new Action(() =>
        { OnSectionStyleTableEvent(sender, args); }));
        return;
      }

      try
      {
        // A document with a different serial number from this bound instance's Document is ignored
        // by the check that follows.
        RhinoDoc document = args.Document;
        if (document == null)
          return;

        // only listen to event from the active document
        if (args.Document.RuntimeSerialNumber != Document?.RuntimeSerialNumber)
          return;

        var viewModel = TryGetFromDocument(document);
        if (viewModel == null)
          return;
        if (!viewModel.ProcessRhinoEvents)
          return;

        // Only Modified events matter. Layers are matched by SectionStyleIndex against the index
        // of the style's new state, and each match has its row reloaded.
        if( args.EventType == SectionStyleTableEventType.Modified )
        {
          Dictionary<int, LayerItem> layer_items = null;
          foreach (var layer in document.Layers)
          {
            if (layer.SectionStyleIndex == args.NewState.Index && !layer.IsDeleted)
            {
              if (null == layer_items)
                layer_items = viewModel.LayerItemCollection.GetLayerItemsByIndex();
              if (layer_items.TryGetValue(layer.Index, out var item))
              {
                viewModel.ReloadLayerItem(item, false);
              }
            }
          }
        }
      }
      catch
      {
      }
    }
    private static void OnLinetypeTableEvent(object sender, LinetypeTableEventArgs args)
    {
      try
      {
        Application.Instance?.EnsureUIThread();
      }
      catch
      {
        RhinoApp.InvokeOnUiThread(new Action(() =>
        { OnLinetypeTableEvent(sender, args); }));
        return;
      }

      try
      {
        RhinoDoc document = args.Document;
        if (document == null)
          return;
        var viewModel = TryGetFromDocument(document);
        if (viewModel == null)
          return;
        if (!viewModel.ProcessRhinoEvents)
          return;

        // update names in the Linetype column when a linetype is renamed
        var eventType = args.EventType;
        // Only a rename changes what the Linetype column shows. The ordinal comparison means a
        // rename that changes only letter case also counts.
        bool name_changed = (eventType == LinetypeTableEventType.Modified) &&
                            (0 != string.Compare(args.NewState.Name, args.OldState.Name, StringComparison.Ordinal));

        if (name_changed)
        {
          Dictionary<int, LayerItem> layer_items = null;
          foreach (var layer in document.Layers)
          {
            if (layer.LinetypeIndex == args.LinetypeIndex && !layer.IsDeleted)
            {
              if (null == layer_items)
                layer_items = viewModel.LayerItemCollection.GetLayerItemsByIndex();
              if (layer_items.TryGetValue(layer.Index, out var item))
              {
                viewModel.ReloadLayerItem(item, false);
              }
            }
          }
        }
      }
      catch
      {
      }
    }

    #endregion

    #region CommandEvents
    private static void OnBeginCommand(object sender, CommandEventArgs args)
    {
      try
      {
        // A depth of 1 means the outermost command. Nested commands do not raise these
        // notifications again.
        if (1 == args.Document.InCommand(false))
        {
          var viewModel = TryGetFromDocument(args.Document);
          if (viewModel != null)
          {
            viewModel.RaisePropertyChanged(nameof(DeleteEnabled));
            viewModel.RaisePropertyChanged(nameof(ChangeObjectLayerEnabled));
          }
        }
      }
      catch
      {
      }
    }

    private static void OnEndCommand(object sender, CommandEventArgs args)
    {
      try
      {
        if (1 == args.Document.InCommand(false))
        {
          var viewModel = TryGetFromDocument(args.Document);

          if (viewModel != null)
          {
            // InEndCommand makes IsCommandRunning report false while the two notifications are
            // raised, even though InCommand still returns 1 during EndCommand.
            viewModel.InEndCommand = true;
            viewModel.RaisePropertyChanged(nameof(DeleteEnabled));
            viewModel.RaisePropertyChanged(nameof(ChangeObjectLayerEnabled));
            viewModel.InEndCommand = false;
          }
        }
      }
      catch
      {
      }
    }
    #endregion

    #region settings events

    private static void OnAppSettingsChanged(object sender, EventArgs args)
    {
      try
      {
        // Uses the view model of the active document, not necessarily the document that changed.
        // The work is deferred to Idle through the AppSettingsChanged flag.
        var viewModel = TryGetFromDocument(RhinoDoc.ActiveDoc);
        if (null != viewModel)
          viewModel.HookRhinoIdle(EventType.AppSettingsChanged);
      }
      catch
      {
      }
    }

    private void RaiseAppSettingsChanged()
    {
      var running_in_dark_mode = HostUtils.RunningInDarkMode;
      // Acts only when the dark-mode state has flipped since the last check. Other settings
      // changes pass through without reloading anything.
      if (g_runningInDarkMode != running_in_dark_mode)
      {
        g_runningInDarkMode = running_in_dark_mode;
        var viewModel = TryGetFromDocument(RhinoDoc.ActiveDoc);
        if (null != viewModel)
        {
          // Clears the LayerImage store before ReloadLayerData, then re-raises every toolbar image
          // so each is rebuilt for the new mode. Note that the view model acted on is the active
          // document's, found again here rather than this instance.
          LayerImage.Clear();
          viewModel.ReloadLayerData();
          viewModel.RaisePropertyChanged(nameof(NewImage));
          viewModel.RaisePropertyChanged(nameof(NewSubLayerImage));
          viewModel.RaisePropertyChanged(nameof(NewSubLayerDisabledImage));
          viewModel.RaisePropertyChanged(nameof(DeleteImage));
          viewModel.RaisePropertyChanged(nameof(DeleteDisabledImage));
          viewModel.RaisePropertyChanged(nameof(ChangeObjectImage));
          viewModel.RaisePropertyChanged(nameof(ChangeObjectDisabledImage));
          viewModel.RaisePropertyChanged(nameof(MoveUpImage));
          viewModel.RaisePropertyChanged(nameof(MoveUpDisabledImage));
          viewModel.RaisePropertyChanged(nameof(MoveDownImage));
          viewModel.RaisePropertyChanged(nameof(MoveDownDisabledImage));
          viewModel.RaisePropertyChanged(nameof(MoveParentImage));
          viewModel.RaisePropertyChanged(nameof(MoveParentDisabledImage));
          viewModel.RaisePropertyChanged(nameof(ColumnsImage));
          viewModel.RaisePropertyChanged(nameof(ToolsImage));
          viewModel.RaisePropertyChanged(nameof(HelpImage));
        }
        
      }
    }

    private static void OnThemeChanged(object sender, EventArgs e)
    {
      try
      {
        var viewModel = TryGetFromDocument(RhinoDoc.ActiveDoc);
        // Raises all button images, including PurgeImage and FilterImage, which the dark-mode path
        // does not raise.
        viewModel?.RaiseButtonImagesChanged();
      }
      catch
      {
      }
    }

    private void RaiseButtonImagesChanged()
    {
      RaisePropertyChanged(() => NewImage);
      RaisePropertyChanged(() => NewSubLayerImage);
      RaisePropertyChanged(() => NewSubLayerDisabledImage);
      RaisePropertyChanged(() => DeleteImage);
      RaisePropertyChanged(() => DeleteDisabledImage);
      RaisePropertyChanged(() => PurgeImage);
      RaisePropertyChanged(() => ChangeObjectImage);
      RaisePropertyChanged(() => ChangeObjectDisabledImage);
      RaisePropertyChanged(() => MoveUpImage);
      RaisePropertyChanged(() => MoveUpDisabledImage);
      RaisePropertyChanged(() => MoveDownImage);
      RaisePropertyChanged(() => MoveDownDisabledImage);
      RaisePropertyChanged(() => MoveParentImage);
      RaisePropertyChanged(() => MoveParentDisabledImage);
      RaisePropertyChanged(() => ColumnsImage);
      RaisePropertyChanged(() => ToolsImage);
      RaisePropertyChanged(() => HelpImage);
      RaisePropertyChanged(() => FilterImage);
    }

    #endregion

    #region ViewEvents

    private static void OnSetActiveView(object sender, ViewEventArgs args)
    {
      try
      {
        RhinoView view = args?.View;
        if (view != null)
        {
          LayersPanelViewModel viewModel = TryGetFromDocument(view.Document);
          if (viewModel != null)
          {
            // Switching from one model viewport to another changes nothing the panel shows, so it
            // returns without reloading.
            if ((viewModel.CurrentViewportType == Display.ViewportType.Model) &&
                (view.ActiveViewport.ViewportType == Display.ViewportType.Model))
              return;
            // Records the new type, tells the view, and reloads every row, because
            // viewport-dependent columns read the active viewport.
            viewModel.CurrentViewportType = view.ActiveViewport.ViewportType;
            viewModel.ActiveViewportChanged?.Invoke(new ViewportEventArgs {ActiveViewportType = viewModel.CurrentViewportType});
            viewModel.ReloadLayerData();
            viewModel.RaisePropertyChanged(nameof(IsModelActive));
            viewModel.RaisePropertyChanged(nameof(FilterImage));
            viewModel.RaisePropertyChanged(nameof(IsLayoutOrDetailActive));
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// When the user double clicks on a detail to edit it,
    /// the viewport type changes to Model. 
    ///
    /// When the user clicks on the detail edge to return to layout view,
    /// the viewport type changes to Layout.
    ///
    /// We need to update the status bar and checkbox column based on the new
    /// active viewport type.
    /// </summary>
    private static void OnPageViewSpaceChange(object sender, PageViewSpaceChangeEventArgs args)
    {
      // Fires when the user enters or leaves a detail on a layout. Unlike OnSetActiveView, it does
      // not update CurrentViewportType; it only notifies the view and reloads.
      try
      {
        RhinoPageView view = args.PageView;
        if (view != null)
        {
          LayersPanelViewModel viewModel = TryGetFromDocument(view.Document);
          if (viewModel != null)
          {
            viewModel.ActiveViewportChanged?.Invoke(new ViewportEventArgs {ActiveViewportType = view.ActiveViewport.ViewportType});
            viewModel.ReloadLayerData();
            viewModel.RaisePropertyChanged(nameof(IsModelActive));
            viewModel.RaisePropertyChanged(nameof(FilterImage));
            viewModel.RaisePropertyChanged(nameof(IsLayoutOrDetailActive));
          }
        }
      }
      catch
      {
      }
    }
    #endregion

    #region SelectionEvents

    private static void OnSelectObjects(object sender, RhinoObjectSelectionEventArgs args)
    {
      try
      {
        var viewModel = TryGetFromDocument(args.Document);
        // If we don't check for "InCommand==false", then when objects are added to the selection,
        // this creates a new selection event that recursively causes the dialog to want to be
        // closed and reopened. The old layers dialog does a similar check to avoid this problem
        // with the old exclusive command line dialog.
        if (viewModel != null && !viewModel.IsCommandRunning)
        {
          // Only ChangeObjectLayerEnabled depends on the object selection, and it is re-raised on
          // the next Idle pass. Any number of selection events in one burst cost one notification.
          viewModel.HookRhinoIdle(EventType.SelectObjects);
        }
      }
      catch
      {
      }
    }


    public static void OnDeselectObjects(object sender, RhinoObjectSelectionEventArgs args)
    {
      try
      {
        var viewModel = TryGetFromDocument(args.Document);
        // If we don't check for "InCommand==false", then when objects are added to the selection,
        // this creates a new selection event that recursively causes the dialog to want to be
        // closed and reopened. The old layers dialog does a similar check to avoid this problem
        // with the old exclusive command line dialog.
        if (viewModel != null && !viewModel.IsCommandRunning)
        {
          // Same deferral as OnSelectObjects, for objects leaving the selection.
          viewModel.HookRhinoIdle(EventType.SelectObjects);
        }
      }
      catch
      {
      }
    }

    public static void OnDeselectAllObjects(object sender, RhinoDeselectAllObjectsEventArgs args)
    {
      try
      {
        var viewModel = TryGetFromDocument(args.Document);
        // If we don't check for "InCommand==false", then when objects are added to the selection,
        // this creates a new selection event that recursively causes the dialog to want to be
        // closed and reopened. The old layers dialog does a similar check to avoid this problem
        // with the old exclusive command line dialog.
        if (viewModel != null && !viewModel.IsCommandRunning)
        {
          // Same deferral, for a deselect-all.
          viewModel.HookRhinoIdle(EventType.SelectObjects);
        }
      }
      catch
      {
      }
    }

    #endregion

    #region IdleEvents

    private void OnRhinoIdle(object sender, EventArgs e)
    {
      try
      {
        UnhookRhinoIdle();

        // The flags are copied and cleared before any work runs. A handler that fires during this
        // work therefore starts a new Idle pass instead of having its flag wiped.
        var hook_event = m_event_type;
        m_event_type = EventType.None;

        // Flags are tested independently. Example: flags 5 (SelectObjects | RebuildLayers) raise
        // ChangeObjectLayerEnabled and then rebuild the collection.
        if (hook_event.HasFlag(EventType.SelectObjects))
          RaisePropertyChanged(nameof(ChangeObjectLayerEnabled));
        if (hook_event.HasFlag(EventType.AppSettingsChanged))
        {
          RaiseAppSettingsChanged();
        }
        // A rebuild refills the whole collection, so a pending ReloadLayers is skipped when both
        // flags are set.
        if (hook_event.HasFlag(EventType.RebuildLayers))
        {
          FillCollection();
          UpdateLayerSortIndices();
          
        }
        else if (hook_event.HasFlag(EventType.ReloadLayers))
        {
          ReloadLayerData();
        }
      }
      catch
      {
      }
    }
    #endregion

    public static LayersPanelViewModel TryGetFromDocument(RhinoDoc document)
    {
      object rc = null;
      // A null document yields null. A stored value of another type also yields null, through the
      // as cast.
      document?.RuntimeData.TryGetValue(typeof(LayersPanelViewModel), out rc);
      return rc as LayersPanelViewModel;
    }

    public void FillCollection()
    {
      // Layer indices are read before Clear so the selection can be restored by index after the
      // rows are rebuilt. Example: selected layers 7 and 3 that land on rows 5 and 2 become
      // SelectedRows [2, 5].
      int[] selectedLayerIndices = SelectedLayerIndices();
      var collection = LayerItemCollection;
      collection.Clear();
      var document = Document;
      if (document == null)
        return;

      collection.AddLayerItems(document);
      // Raised after AddLayerItems and before the selection is reapplied, so the view has the new
      // rows when the row numbers arrive.
      RaisePropertyChanged(nameof(LayerItemCollection));
      // Layers that are now filtered out or under a collapsed parent return row -1 and drop out of
      // the selection.
      if (selectedLayerIndices.Length != 0)
      {
        List<int> newRows = new List<int>();
        foreach (int index in selectedLayerIndices)
        {
          var row = collection.FindLayerItemRow(index);
          if (row >= 0)
            newRows.Add(row);
        }
        if (newRows.Count > 0)
        {
          newRows.Sort();
          SelectedRows = newRows;
          RaisePropertyChanged(nameof(SelectedRows));
        }
      }
      RaisePropertyChanged(nameof(StatusBarMessage));
    }

    public int SelectRowsByLayerIndex(IEnumerable<uint> layerIndices, bool deselect)
    {
      var collection = LayerItemCollection;
      // When deselect is true the current rows are discarded and only the found rows remain;
      // otherwise the found rows are added to the existing ones.
      List<int> newRows = deselect ? new List<int>() : SelectedRows.ToList();
      int countItemsFound = 0;
      foreach (var i in layerIndices)
      {
        var row = collection.FindLayerItemRow((int)i);
        if (row >= 0)
        {
          newRows.Add(row);
          countItemsFound++;
        }
      }

      // Distinct removes rows that were already selected. The return value still counts every
      // index found, duplicates included. Example: existing rows [2] plus layers mapping to rows 4
      // and -1 give rows [2, 4] and return 1.
      var newSelectedRows = newRows.Distinct().ToList();
      if (newSelectedRows.Count > 0)
      {
        newSelectedRows.Sort();
        SelectedRows = newSelectedRows;
      }
      else
        SelectedRows = Enumerable.Empty<int>();
      
      RaisePropertyChanged(nameof(SelectedRows));
      SelectedRowsChanged?.Invoke(new SelectedRowsChangedEventArgs());
      return countItemsFound;
    }

    #region Properties

    public LayerItemCollection LayerItemCollection
    {
      get
      {
        // Recreated if it was set to null, so callers never see a null collection.
        if (m_tree_grid_collection == null)
          m_tree_grid_collection = new LayerItemCollection();
        return m_tree_grid_collection;
      }
      set => SetProperty(value, ref m_tree_grid_collection);
    }

    private void RaiseSelectedItemPropertyChanged()
    {
      // The button-enabled properties all derive from the selection, so they are re-raised
      // together after it changes.
      RaisePropertyChanged(nameof(SelectedItems));
      RaisePropertyChanged(nameof(NewSubLayerEnabled));
      RaisePropertyChanged(nameof(DeleteEnabled));
      RaisePropertyChanged(nameof(ChangeObjectLayerEnabled));
      RaisePropertyChanged(nameof(MoveUpEnabled));
      RaisePropertyChanged(nameof(MoveDownEnabled));
      RaisePropertyChanged(nameof(MoveParentEnabled));
    }
    /// <summary>
    /// Redrawns all the layer items. Useful if active viewport changes.
    /// </summary>
    private void ReloadLayerData()
    {
      // Removes the ReloadLayers bit so a pending Idle pass does not reload a second time. A
      // pending RebuildLayers bit is kept.
      m_event_type &= ~EventType.ReloadLayers;
      
      // Workaround for TreeGridView code not playing nicely after it draws a 
      // selection (mouse up or whatever) and the app code reloading the data.

      if (HostUtils.RunningOnOSX)
      {
        // Saving selected and reloading after appears to result in better behavior
        // TreeView rendering is straight white (for all themes) if using GetSelectedLayerIndices()
        // here. GetItemRows won't return rows that are currently scrolled off visible area
        // Select LayerItems referenced by selected index instead
        var selected_layer_indices = SelectedLayerIndices();
        // On macOS the selected layer indices are captured before the reload and mapped back to
        // rows afterwards, then stored as SelectedRows.
        ReloadDataRequired?.Invoke(new ReloadDataEventArgs());

        if (selected_layer_indices.Length != 0)
        {
          List<int> newRows = new List<int>();
          var collection = LayerItemCollection;
          foreach (int index in selected_layer_indices)
          {
            var row = collection.FindLayerItemRow(index);
            if (row >= 0)
              newRows.Add(row);
          }
          if (newRows.Count > 0)
          {
            newRows.Sort();
            SelectedRows = newRows;
            RaisePropertyChanged(nameof(SelectedRows));
          }
        }
      }
      else
      {
        // Elsewhere the reload alone is raised, and the tree grid keeps its own selection.
        ReloadDataRequired?.Invoke(new ReloadDataEventArgs());
      }
    }

    private void ReloadLayerItemHelper(LayerItem layerItem)
    {
      if (null != layerItem)
      {
        ReloadItemRequired?.Invoke(new ReloadItemEventArgs { LayerItem = layerItem });
        // Recurses through Children, so one call redraws a whole subtree, one ReloadItemRequired
        // per item.
        if (0 != layerItem.Count)
        {
          foreach (var item in layerItem.Children)
            ReloadLayerItemHelper(item as LayerItem);
        }
      }
    }

    private void ReloadSelectedLayerItems(bool reloadChildren)
    {
      if(null!= SelectedItems)
      {
        // Rows are computed from layer indices before any row is redrawn, then stored as the
        // selection again at the end.
        List<int> newRows = new List<int>();
        foreach (var index in SelectedLayerIndices())
        {
          var row = LayerItemCollection.FindLayerItemRow(index);
          if (row >= 0)
            newRows.Add(row);
        }
        // The selected items are copied into a list first, so redraw callbacks that change
        // SelectedItems do not disturb this loop.
        List<object> newlySelectedItems = new List<object>();
        newlySelectedItems.AddRange(SelectedItems);
        for( int i=0; i<newlySelectedItems.Count; i++)
        {
          var newSelectedItem = newlySelectedItems[i];
          if (null != newSelectedItem)
          {
            if (newSelectedItem is LayerItem layerItem)
              ReloadLayerItem(layerItem, reloadChildren);
          }
        }
        // Directly assigning to a TreeGridView's SelectedItems collection doesn't cause
        // a refresh, so instead we just save the data and then feed the results 
        // into the collection in OnDataStoreChanged
        if (newRows.Count > 0)
        {
          try
          {
            SelectedRows = newRows;
          }
          catch
          {}
        }
      }
    }

    private void ReloadLayerItem(LayerItem layerItem, bool reloadChildren)
    {
      // this is faster than the default behavior of 
      // reloading all treegrid data after unhiding all layers
      if( null!=layerItem )
      {
        // With reloadChildren and at least one child, the whole subtree is redrawn one item at a
        // time. Otherwise only this row is redrawn.
        if (reloadChildren && 0!=layerItem.Count)
          ReloadLayerItemHelper(layerItem);
        else
        {
          ReloadItemRequired?.Invoke(new ReloadItemEventArgs {LayerItem = layerItem});
        }
      }
    }

    public IEnumerable<int> SelectedRows
    {
      get => m_selected_rows;
      set
      {
        // The setter stores and notifies. SetSelectedRows below stores without notifying.
        m_selected_rows = value;
        RaisePropertyChanged(nameof(SelectedRows));
      }
    }

    public void SetSelectedRows(IEnumerable<int> rows)
    {
      // Stores rows without raising PropertyChanged. The view can use this to record the grid's
      // own selection without echoing it back.
      m_selected_rows = rows;
    }

    /// <summary>
    /// Sets the entire SelectedItems collection at once, which will properly
    /// trigger update logic (i.e. no need to set property more than once).
    /// </summary>
    public IEnumerable<object> SelectedItems
    {
      get
      {
        IEnumerable<object> e = m_selected_items;
        // A stored null is returned as null; DeleteLayer sets it to null for a moment. Otherwise
        // null entries are filtered out on each read.
        return e?.Where(r => r != null);
      }
      set
      {
        // Assigning any value, including null, re-raises every button-state property and the
        // status bar text.
        m_selected_items = value;
        RaiseSelectedItemPropertyChanged();
        RaisePropertyChanged(nameof(StatusBarMessage));
      }
    }

    // SetSelectedItems sets the m_selected_items without letting the treeview know.
    // Valid that the caller sets SelectedItems also, otherwise treeview
    // pointer to selected collection likely will be discarded
    public void SetSelectedItems(IEnumerable<object> items)
    {
      // Stores items without any notification.
      m_selected_items = items;
    }

    public object SelectedItem
    {
      get => m_selected_item;
      set
      {
        // SetProperty stores the value; the explicit raise that follows notifies again even when
        // the value did not change.
        SetProperty(value, ref m_selected_item);
        RaisePropertyChanged(nameof(SelectedItem));
      }
    }

    public void SetSelectedItem(object item)
    {
      m_selected_item = item;
    }

    public int[] GetItemRows(IEnumerable<object> items)
    {
      // Items that are not LayerItem, or whose layer has no row, are skipped. The returned rows
      // follow the input order.
      var rows = new List<int>();
      var collection = LayerItemCollection;
      foreach (var item in items)
      {
        if (item is LayerItem layerItem)
        {
          var row = collection.FindLayerItemRow(layerItem.Index);
          if (row >= 0)
            rows.Add(row);
        }
      }
      return rows.ToArray();
    }

    private void SaveLayerExpandedState()
    {
      // Save off the expanded state for each layer in the document before
      // modifying the layer filter
      RhinoDoc document = Document;
      if (document != null)
      {
        // The map is reused across filter sessions. Deleted layers are left out, so only live
        // layers are restored.
        if (m_expanded_map == null)
          m_expanded_map = new Dictionary<int, bool>(document.Layers.Count);
        else
          m_expanded_map.Clear();
        foreach (var layer in document.Layers)
        {
          if (layer.IsDeleted)
            continue;
          m_expanded_map.Add(layer.Index, layer.IsExpanded);
        }
      }
    }

    private void RestoreLayerExpandedState()
    {
      RhinoDoc document = Document;
      // Restore any changes to the IsExpanded property (more of a hack to
      // get around the fact that changes to the IsExpanded property are
      // undoable
      if (document != null && m_expanded_map != null)
      {
        foreach (var kvp in m_expanded_map)
        {
          // Each saved layer whose IsExpanded now differs is written back through Modify with an
          // attribute copy. Layers that were deleted since the snapshot are skipped.
          Layer layer = document.Layers[kvp.Key];
          if (null != layer && !layer.IsDeleted)
          {
            if (layer.IsExpanded != kvp.Value)
            {
              Layer reset_layer = new Layer();
              reset_layer.CopyAttributesFrom(layer);
              reset_layer.IsExpanded = kvp.Value;
              document.Layers.Modify(reset_layer, layer.Id, true);
            }
          }
        }
      }
      // The snapshot is dropped even when there was no document, so the next filter session starts
      // with a fresh capture.
      m_expanded_map = null;
    }
    #endregion

    #region Filter
    public string FilterText
    {
      get => LayerFilter.FilterString;
      set
      {
        string current_value = LayerFilter.FilterString;
        // The state passed to FilterByText is 0 when filtering starts from an empty string, 1 when
        // the new text is empty, and -1 for any other edit. Example: "" to "wall" gives 0, "wall"
        // to "walls" gives -1, and "walls" to "" gives 1. Going from "" to "" also gives 0,
        // because the current value is tested first.
        int beginOrEndFilterState = -1;
        if (string.IsNullOrEmpty(current_value))
          beginOrEndFilterState = 0; // beginning filter
        else if (string.IsNullOrEmpty(value))
          beginOrEndFilterState = 1; // done filtering
        LayerFilter.FilterString = value;
        FilterByText(beginOrEndFilterState);
      }
    }
    /// <summary>
    /// Need to keep track of the first and last time the search string filter
    /// is used so we can save and restore the expanded state of layer items
    /// </summary>
    /// <param name="filterState">-1 for normal string modification, 0 for first time, 1 for back to empty</param>
    public void FilterByText(int filterState)
    {
      // Events are paused while the filter re-sorts and, on the first or last edit, while expanded
      // states are saved or restored. The panel's own Modify calls therefore schedule no rebuild.
      ProcessRhinoEvents = false;

      m_filter.SortAndCull(false);
      int[] previousLayerIndices;
      // When filtering ends, expanded states are restored and the user's current selection is
      // kept. Otherwise ExpandUiVisibleParents returns the layer indices to reselect.
      if (filterState > 0)
      {
        // restore expanded state and show select layers as long as the filter allows it
        RestoreLayerExpandedState();
        previousLayerIndices = SelectedLayerIndices();
      }
      else
      {
        if (filterState == 0)
          SaveLayerExpandedState();        
        previousLayerIndices = m_filter.ExpandUiVisibleParents();
      }

      ProcessRhinoEvents = true;
      // Clearing SelectedItems makes FillCollection find no selection of its own. Reselection then
      // uses previousLayerIndices instead.
      SelectedItems = new List<object>();
      FillCollection();
      // try to select the same layers that were selected before
      if (previousLayerIndices.Length!=0)
      {
        // Layer indices are mapped to rows in the new collection and sorted. Layers hidden by the
        // filter get row -1 and are dropped.
        List<int> newRows = new List<int>();
        var collection = LayerItemCollection;
        foreach (int index in previousLayerIndices)
        {
          var row = collection.FindLayerItemRow(index);
          if (row >= 0)
            newRows.Add(row);
        }
        if (newRows.Count > 0)
        {
          newRows.Sort();
          // Directly assigning to a TreeGridView's SelectedItems collection doesn't cause
          // a refresh, so instead we just save the data and then feed the results 
          // into the collection in OnDataStoreChanged
          SelectedRows = newRows;
          RaisePropertyChanged(nameof(SelectedRows));
        }
      }
      RaisePropertyChanged(nameof(FilterText));
    }
    #endregion
    /// <summary>
    /// Get all Layers corresponding to the items that are currently selected in the UI list.
    /// Note that the parent layer of any child layers that are selected in the UI will also
    /// be automatically selected as well.
    /// </summary>
    /// <returns>Array of layers that the UI has currently selected by the user.</returns>
    private Layer[] SelectedLayers()
    {
      // Items are copied into a list first. Entries that are not LayerItem, or that have no
      // RhinoLayer, are skipped. The result is ordered by SortIndex, lowest first, which
      // BlendLayerColors relies on for its end colors. An empty array, never null, is returned
      // when nothing is selected.
      if( null != SelectedItems )
      {
        var items = new List<object>();
        items.AddRange(SelectedItems);
        if (items.Count > 0)
        {
          var layers = new List<Layer>(items.Count);
          foreach (var selectedItem in items)
          {
            if( selectedItem is LayerItem item )
            {
              var layer = item.RhinoLayer;
              if( null!=layer )
                layers.Add(layer);
            }
          }
          return layers.OrderBy(o => o.SortIndex).ToArray();
        }
      }
      return new Layer[0];
    }

    private Layer[] SelectedParentLayers()
    {
      var rc = new Layer[0];
      RhinoDoc doc = Document;
      if (null == doc)
        return rc;

      var layers = SelectedLayers();
      if (null == layers || layers.Length == 0)
        return rc;

      // CullChildLayers removes selected layers whose ancestors are also selected, so moves and
      // drags act on each subtree once.
      return LayerUtilities.CullChildLayers(doc, layers);
    }
    /// <summary>
    /// Get the UI's currently selected layer indices.
    ///
    /// Note, the UI will automatically select any child layers (if expanded) when the parent
    /// layer is manually selected.
    /// </summary>
    /// <returns>Indices of the layer that are currently selected in the UI.</returns>
    public int[] SelectedLayerIndices()
    {
      // Indices come back in the order the items are stored, not sorted. An empty array, never
      // null, is returned when nothing is selected.
      if( null!= SelectedItems)
      { 
        var selected_items = new List<object>();
        selected_items.AddRange(SelectedItems);
        if (selected_items.Count > 0)
        {
          var indices = new List<int>(selected_items.Count);
          foreach (var selectedItem in selected_items)
          {
            if( selectedItem is LayerItem item )
            {
              indices.Add(item.Index);
            }
          }
          return indices.ToArray();
        }
      }
      return new int[0];
    }

    /// <summary>
    /// Update a single row to match the non-edited value in the cell.
    /// </summary>
    private void ResetLayerItemDisplayName(LayerItem item, bool reload = true)
    {
      if( null!=item )
      {
        item.SetDisplayName();
        // With reload false, the caller handles the redraw; OnLayerTableEvent passes false because
        // it queues its own reload.
        if (reload)
        {
          // On macOS the row is redrawn at once. Elsewhere a ReloadLayers flag is queued for Idle,
          // so several edits cost one reload.
          if (HostUtils.RunningOnOSX)
            ReloadLayerItem(item, false);
          else
          {
            HookRhinoIdle(EventType.ReloadLayers);
          }
        }
      }
    }

    private void ResetLayerItemDisplayDescription(LayerItem item, bool reload = true)
    {
      if (null != item)
      {
        // Resets the item's description text from its layer, with the same platform split for the
        // redraw as the name.
        item.SetDisplayDescription();
        if (reload)
        {
          if (HostUtils.RunningOnOSX)
            ReloadLayerItem(item, false);
          else
          {
            HookRhinoIdle(EventType.ReloadLayers);
          }
        }
      }
    }
    #region Modify

    /// <summary>
    /// Runs after an in-place edit of the name cell. Each rejection resets the cell to the layer's
    /// real name, and invalid or duplicate names also show an error box. Reference and deleted
    /// layers are refused without any reset.
    /// </summary>
    public bool ChangeLayerName(LayerItem item)
    {
      var document = Document;
      if (document == null || item == null)
        return false;

      Layer layer = item.RhinoLayer;
      if (null == layer || layer.IsDeleted || layer.IsReference)
        return false;

      // When a layer name is changed, we need to check that the new layer name
      // is valid and unique.
      string newName = item.DisplayName?.Trim();
      // it is not allowed for the display name to be empty
      if (String.IsNullOrEmpty(newName))
      {
        ResetLayerItemDisplayName(item);
        return false;
      }
      // An unchanged name, compared with case taken into account, is not a rename. The cell is
      // only reset.
      if (String.Equals(layer.Name, newName, StringComparison.Ordinal))
      {
        ResetLayerItemDisplayName(item);
        return false;
      }

      // check for valid
      if (!ModelComponent.IsValidComponentName(newName))
      {
        ResetLayerItemDisplayName(item);
        string message = Localization.LocalizeString("A layer name you specified is not valid. Specify a different layer name.", 948);
        string title = Localization.LocalizeString("Rename Layer", 949);
        MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
        return false;
      }

      // check for uniqueness among sibling layers
      int index = document.Layers.Find(layer.ParentLayerId, newName, -( int.MaxValue ));
      // A sibling with the new name gives an index other than this layer's, and the rename is
      // refused. Finding the layer itself passes.
      if (index >= 0 && index != layer.Index)
      {
        ResetLayerItemDisplayName(item);
        string message = Localization.LocalizeString("A layer with the name you specified already exists. Specify a different layer name.", 950);
        string title = Localization.LocalizeString("Rename Layer", 951);
        MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
        return false;
      }

      bool rc = false;
      ProcessRhinoEvents = false;
      // The rename is one undo step. Events are paused so the table event it raises schedules no
      // rebuild; the cell is reset afterwards from the renamed layer.
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - rename layer", 952)))
      {
        Layer src = new Layer();
        src.CopyAttributesFrom(layer);
        src.Name = newName;
        rc = document.Layers.Modify(src, layer.Id, true);
      }
      ProcessRhinoEvents = true;
      ResetLayerItemDisplayName(item);
      return rc;
    }

    public bool ChangeLayerDescription(LayerItem item)
    {
      var document = Document;
      if (document == null || item == null)
        return false;

      var layer = item.RhinoLayer;
      if (null == layer || layer.IsDeleted || layer.IsReference)
        return false;

      // When user modifies description, we need to update the layer description
      string newDescription = item.DisplayDescription?.Trim() ?? string.Empty;
      // The trimmed text is compared with case taken into account. An empty description is allowed
      // and is written like any other value.
      if (string.Equals(layer.Description, newDescription, StringComparison.Ordinal))
      {
        ResetLayerItemDisplayDescription(item);
        return false;
      }

      bool rc = false;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change description", 2506)))
      {
        var src = new Layer();
        src.CopyAttributesFrom(layer);
        src.Description = newDescription;
        rc = document.Layers.Modify(src, layer.Id, true);
      }
      ProcessRhinoEvents = true;
      ResetLayerItemDisplayDescription(item);
      return rc;
    }

    /// <summary>
    /// Writes IsExpanded inside an undo record with events paused. Only on macOS is the item's row
    /// redrawn, together with its children when expanding.
    /// </summary>
    public void ChangeLayerExpanded(Layer src, bool setExpanded)
    {
      var document = Document;
      if (document == null || null == src)
        return;
      string cmd = setExpanded
        ? Localization.LocalizeString("Layer - expanded", 953)
        : Localization.LocalizeString("Layer - collapsed", 954);

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, cmd))
      {
        var srcLayer = new Layer();
        srcLayer.CopyAttributesFrom(src);
        srcLayer.IsExpanded = setExpanded;
        document.Layers.Modify(srcLayer, src.Id, true);
      }
      ProcessRhinoEvents = true;

      if (HostUtils.RunningOnOSX)
      {
        var layer_item = LayerItemCollection.FindLayerItem(src.Index);
        if (null != layer_item)
          ReloadLayerItem(layer_item, setExpanded);
      }
    }

    /// <summary>
    /// Same undoable change as ChangeLayerExpanded. On every platform it asks the view to redraw
    /// the item with ReloadChildren set.
    /// </summary>
    public void ChangeLayerExpandedLite(Layer src, bool setExpanded)
    {
      var document = Document;
      if (document == null || null == src)
        return;
      string cmd = setExpanded
        ? Localization.LocalizeString("Layer - expanded", 3336)
        : Localization.LocalizeString("Layer - collapsed", 3337);

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, cmd))
      {
        var srcLayer = new Layer();
        srcLayer.CopyAttributesFrom(src);
        srcLayer.IsExpanded = setExpanded;
        document.Layers.Modify(srcLayer, src.Id, true);
      }
      ProcessRhinoEvents = true;

      var layer_item = LayerItemCollection.FindLayerItem(src.Index);
      if (null != layer_item)
        ReloadItemRequired?.Invoke(new ReloadItemEventArgs {LayerItem = layer_item, ReloadChildren = true});
    }

    public void ChangeCurrentLayer(Layer src)
    {
      var document = Document;
      if (document == null || null == src)
        return;

      int current_index = document.Layers.CurrentLayerIndex;
      int new_index = src.Index;
      // Choosing the layer that is already current does nothing and adds no undo record.
      if (new_index == current_index)
        return;

      // Reference parent layers are skipped silently. Plain reference layers get an error box.
      if (src.IsReferenceParentLayer)
        return;

      if( src.IsReference )
      {
        string message = Localization.LocalizeString("Reference layers cannot be used as the current layer.", 955);
        string title = Localization.LocalizeString("Set Current Layer", 956);
        MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
        return;
      }

      ProcessRhinoEvents = false;
      using(new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change current layer", 957)))
      {
        // The change is one undo step. Events are paused, so the full reload below is the only
        // refresh.
        document.Layers.SetCurrentLayerIndex(new_index, true);
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadLayerData();
    }

    public void ChangeCurrentLayerLite(LayerItem layerItem)
    {
      var document = Document;
      if (document == null || null == layerItem )
        return;

      var layer = layerItem.RhinoLayer;
      if (null == layer)
        return;

      int current_index = document.Layers.CurrentLayerIndex;
      int new_index = layer.Index;
      if (new_index == current_index)
        return;

      // Unlike ChangeCurrentLayer, reference layers are refused here without any message.
      if (layer.IsReferenceParentLayer)
        return;

      if (layer.IsReference)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change current layer", 1571)))
      {
        document.Layers.SetCurrentLayerIndex(new_index, true);
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadLayerData();
    }

    /// <summary>
    /// Changes the layer's PersistentVisible and IsVisible property
    /// </summary>
    public void ChangeLayerVisible(Layer src)
    {
      // The new state is the opposite of the clicked layer's persistent visibility, applied to
      // every selected layer. Example: clicking a shown layer hides it and the other selected
      // layers, even ones that were already hidden.
      var document = Document;
      if (document == null || null == src)
        return;
      var setVisible = !src.GetPersistentVisibility();
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change visibility", 958)))
      {
        bool showed_alert = false;
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          // Hiding a layer that the current layer sits under is refused for that layer only. The
          // error box appears once per call, however many such layers are selected.
          if (!setVisible && document.Layers.CurrentLayer.IsChildOf(layer.Index))
          {
            string message = Localization.LocalizeString("Cannot turn off parent of current layer.", 959);
            string title = Localization.LocalizeString("Change Layer Visibility", 960);
            if (!showed_alert)
              MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
            showed_alert = true;
          }
          else
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.IsVisible = setVisible;
            newLayer.SetPersistentVisibility(setVisible);
            // Hiding a layer also removes any model-visibility override it has.
            if (!setVisible && newLayer.ModelIsVisible)
              newLayer.DeleteModelVisible();
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      // Reloads the selected rows together with their children, since visibility shows on
      // sublayers too.
      ReloadSelectedLayerItems(true);
    }

    /// <summary>
    /// Changes the layer's PersistentVisible and IsVisible property
    /// </summary>
    public void ChangeLayerVisibleLite(LayerItem layerItem)
    {
      // The single-row variant: it toggles only the clicked layer, with no current-layer check,
      // and redraws that row and its children.
      var document = Document;
      if (document == null || null == layerItem)
        return;
      var layer = layerItem.RhinoLayer;
      if (null == layer)
        return;
      var setVisible = !layer.GetPersistentVisibility();
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change visibility", 958)))
      {
        Layer newLayer = new Layer();
        newLayer.CopyAttributesFrom(layer);
        newLayer.IsVisible = setVisible;
        newLayer.SetPersistentVisibility(setVisible);
        if (!setVisible && newLayer.ModelIsVisible)
          newLayer.DeleteModelVisible();
        document.Layers.Modify(newLayer, layer.Id, true);
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadLayerItem(layerItem, true);
    }

    /// <summary>
    /// Changes the layer's ModelIsVisible and PersistentModelVisible
    /// </summary>
    public void ChangeLayerModelVisible(Layer src)
    {
      // Toggles the clicked layer's persistent model visibility for every selected layer. The
      // current layer cannot be hidden this way. The parent state is read once from the clicked
      // layer's parent and used for every selected layer.
      var document = Document;
      if (document == null || null == src)
        return;
      var setVisible = !src.ModelPersistentVisibility;
      // Hiding the current layer in model space is refused without a message.
      if (src.IsCurrent && !setVisible)
        return;

      bool haveParent = src.ParentLayerId != Guid.Empty;
      bool parentVisible = true;
      if (haveParent)
      {
        Layer parent = document.Layers.FindId(src.ParentLayerId);
        if (null != parent)
          parentVisible = parent.ModelIsVisible;
      }

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change model visibility", 2479)))
      {
        bool showed_alert = false;
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!setVisible && document.Layers.CurrentLayer.IsChildOf(layer.Index))
          {
            string message = Localization.LocalizeString("Cannot turn off parent of current layer.", 2480);
            string title = Localization.LocalizeString("Change Layer Model Visibility", 2481);
            if (!showed_alert)
              MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
            showed_alert = true;
          }
          else if (!layer.IsVisible)
          {
            // when layer is not visible, model visibility is OFF
            if (layer.ModelIsVisible)
            {
              // A layer that is off has model visibility off already. Any override it still
              // carries is removed rather than changed.
              var newLayer = new Layer();
              newLayer.CopyAttributesFrom(layer);
              newLayer.DeleteModelVisible();
              document.Layers.Modify(newLayer, layer.Id, true);
            }
          }
          else
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // Example: showing a layer whose parent is hidden in model space sets
            // ModelPersistentVisibility to true so the layer returns when the parent does. With a
            // visible parent, or no parent, the override is just removed.
            if (haveParent)
            {
              if (setVisible)
              {
                if (parentVisible)
                  newLayer.DeleteModelVisible();
                else
                  newLayer.ModelPersistentVisibility = true;
              }
              else
              {
                // Hiding sets both the current and the persistent model flags to false, so the
                // layer stays off.
                newLayer.ModelIsVisible = false;
                newLayer.ModelPersistentVisibility = false;
              }
            }
            else
            {
              if (setVisible)
                newLayer.DeleteModelVisible();
              else
              {
                newLayer.ModelIsVisible = false;
                newLayer.ModelPersistentVisibility = false;
              }
            }
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }

      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(true);
    }

    /// <summary>
    /// Changes the layer's ModelIsVisible and PersistentModelVisibility
    /// </summary>
    public void ResetLayerModelVisible()
    {
      var document = Document;
      if (document == null)
        return;
      // Works only in model views. A layout (RhinoPageView) or no active view does nothing.
      var view = document.Views.ActiveView;
      if (view == null || view is RhinoPageView)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset model visibility", 852)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          Layer newLayer = new Layer();
          newLayer.CopyAttributesFrom(layer);
          newLayer.DeleteModelVisible();
          document.Layers.Modify(newLayer, layer.Id, true);
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(true);
    }

    /// <summary>
    /// Changes the layer's IsLocked and GetPersistentLocking properties
    /// </summary>
    public void ChangeLayerLock(Layer src)
    {
      // The new lock state is the opposite of the clicked layer's persistent locking, applied to
      // every selected layer.
      var document = Document;
      if (document == null || null == src)
        return;
      var setLocked = !src.GetPersistentLocking();
      // The current layer cannot be locked, so locking it is refused.
      if (src.IsCurrent && setLocked)
        return;

      // Locking the current layer is refused before anything else. Locking a layer that the
      // current layer sits under is refused per layer, with one error box.
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change locked", 964)))
      {
        bool showed_alert = false;
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (setLocked && document.Layers.CurrentLayer.IsChildOf(layer.Index))
          {
            string message = Localization.LocalizeString("Cannot lock parent of current layer.", 965);
            string title = Localization.LocalizeString("Change Layer Lock", 966);
            if (!showed_alert)
              MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
            showed_alert = true;
          }
          else
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.IsLocked = setLocked;
            newLayer.SetPersistentLocking(setLocked);
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(true);
    }

    /// <summary>
    /// Changes the layer's IsLocked and GetPersistentLocking properties
    /// </summary>
    public void ChangeLayerLockLite(LayerItem layerItem)
    {
      // The single-row variant: it toggles only the clicked layer with no current-layer checks,
      // then redraws that row and its children.
      var document = Document;
      if (document == null || null == layerItem)
        return;
      var layer = layerItem.RhinoLayer;
      if (null == layer )
        return;

      var setLocked = !layer.GetPersistentLocking();
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change locked", 2282)))
      {
        Layer newLayer = new Layer();
        newLayer.CopyAttributesFrom(layer);
        newLayer.IsLocked = setLocked;
        newLayer.SetPersistentLocking(setLocked);
        document.Layers.Modify(newLayer, layer.Id, true);
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadLayerItem(layerItem, true);
    }

    /// <summary>
    /// Update the main- and print-color of the layer with PersistentId of 'uuid'. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerColor(object parent, Layer src)
    {
      // Reference parent layers cannot change color. While the dialog is open, IsDialogOpen blocks
      // other dialog methods.
      RhinoDoc document = Document;
      if (IsDialogOpen || document == null || null == src)
        return;

      if (src.IsReferenceParentLayer)
        return;

      var c = new Color4f(src.Color);
      IsDialogOpen = true;
      // The color map receives the dialog's change callback, so the selected layers preview each
      // color as it is picked. Restore puts the original colors back before any real edit.
      var layerColorMap = new LayerColorMap(document, Guid.Empty, SelectedLayers());
      bool rc = Dialogs.ShowColorDialog(null, ref c, true, layerColorMap.OnColorChangeEvent);
      // Restore runs whether the dialog was accepted or not. On cancel, the redraw below clears
      // the preview.
      layerColorMap.Restore();
      IsDialogOpen = false;

      if (!rc)
      {
        document.Views.Redraw();
        return;
      }
      var color = c.AsSystemColor();
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change color", 967)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          // Only layers whose color actually differs are modified, so reapplying the same color
          // adds no layer changes.
          if (!layer.IsReferenceParentLayer && color != layer.Color)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.Color = color;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    /// <summary>
    /// Update the main- and print-color of the layer with PersistentId of 'uuid'. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerColorLite(object parent, LayerItem layerItem)
    {
      var document = Document;
      if (IsDialogOpen || document == null || null == layerItem)
        return;

      var layer = layerItem.RhinoLayer;
      if (null == layer || layer.IsReferenceParentLayer)
        return;

      var activeview = document.Views.ActiveView;
      if (null == activeview)
        return;

      var viewportGuid = activeview.ActiveViewportID; // if pageview active then this should give the page view and not any contained detail geometry
      bool modelSpaceEditOnly = true;
      var pageView = activeview as RhinoPageView;
      if (null != pageView)
      {
        // In a layout, the main viewport is used while the page itself is active, and the active
        // detail's viewport otherwise. The color is then stored per viewport instead of on the
        // layer.
        viewportGuid = pageView.PageIsActive ? pageView.MainViewport.Id : pageView.ActiveViewportID;
        modelSpaceEditOnly = false;
      }

      var c = new Color4f(modelSpaceEditOnly ? layer.Color : layer.PerViewportColor(viewportGuid));

      IsDialogOpen = true;

      var layerColorMap = new LayerColorMap(document, modelSpaceEditOnly ? Guid.Empty : viewportGuid, new [] {layer});
      // No change callback is passed here, so this dialog shows no live preview on the layer.
      bool rc = Dialogs.ShowColorDialog(null, ref c, true);
      layerColorMap.Restore();
      IsDialogOpen = false;

      if (!rc)
      {
        document.Views.Redraw();
        return;
      }

      var color = c.AsSystemColor();
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change color", 2299)))
      {
        Layer newLayer = new Layer();
        newLayer.CopyAttributesFrom(layer);
        if (modelSpaceEditOnly)
          newLayer.Color = color;
        else
          newLayer.SetPerViewportColor(viewportGuid, color);
        document.Layers.Modify(newLayer, layer.Id, true);
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadLayerItem(layerItem, false);
    }

    public void ResetLinkedBlockLayerProperties()
    {
      var document = Document;
      if (document == null)
        return;

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset linked block layer properties", 2507)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          // Each selected layer is reset through LayerUtilities by document serial number and
          // layer index, all inside one undo record.
          LayerUtilities.ResetLinkedBlockLayerProperties(document.RuntimeSerialNumber, layer.Index);
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    public void ResetLayerColor()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset color", 968)))
      {
        // The default layer color from the appearance settings; layers that already have it are
        // not touched.
        var color = ApplicationSettings.AppearanceSettings.DefaultLayerColor;
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer && color != layer.Color)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.Color = color;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }
    public void RandomLayerColor()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - random color", 969)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // Each layer draws its own random color from the shared helper, so several selected
            // layers get different colors.
            newLayer.Color = GetRandomColor();
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    public void BlendLayerColors()
    {
      var document = Document;
      if (document == null)
        return;

      var layers = SelectedLayers();
      // Blending needs two ends and at least one layer between them. With fewer than three
      // selected layers nothing happens.
      if (layers.Length < 3)
        return;

      var startColor = layers[0].Color;
      var endColor = layers[layers.Length - 1].Color;

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - blend colors", 5208)))
      {
        for (int i = 1; i < layers.Length - 1; ++i)
        {
          var layer = layers[i];
          if (!layer.IsReferenceParentLayer)
          {
            // The ends come from the layers with the lowest and highest SortIndex and keep their
            // colors. Example: with 5 layers, layers 1 to 3 get t = 0.25, 0.5 and 0.75.
            double t = i / (double) (layers.Length - 1);
            var color = LayerColorHelper.InterpolateColor(startColor, endColor, t);
            if (layer.Color != color)
            {
              Layer newLayer = new Layer();
              newLayer.CopyAttributesFrom(layer);
              newLayer.Color = color;
              document.Layers.Modify(newLayer, layer.Id, true);
            }
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    /// <summary>
    /// Update the Material Index of the layer with PersistentId of 'uuid'. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerMaterial(Layer src)
    {
      var doc = Document;
      if (IsDialogOpen || doc == null || null == src)
        return;
      if (src.IsReferenceParentLayer)
        return;

      var layers = SelectedLayers();
      foreach (var layer in layers)
      {
        if (layer.IsReference)
        {
          string message = Localization.LocalizeString("Cannot change material properties of referenced layers.", 970);
          string title = Localization.LocalizeString("Change Layer Material", 971);
          MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
          return;
        }
      }

      // Events are paused only while the dialog is open, and no undo record is opened here. The
      // dialog receives the layer indices and applies its own changes.
      ProcessRhinoEvents = false;
      // Indices go to the dialog, while ids are kept to find the same layers again afterwards.
      var layerIndices = layers.Select(r => r.Index).ToArray();
      var layerIds = layers.Select(r => r.Id).ToArray();
      IsDialogOpen = true;
      var rc = Dialogs.ShowLayerMaterialDialog(doc, layerIndices);
      IsDialogOpen = false;
      ProcessRhinoEvents = true;

      if (rc)
      {
        doc.Views.Redraw();
        // Decides between redrawing only the selected rows and a full reload. Example: two
        // selected layers set to no material are counted in the first pass, so 2 of 2 means only
        // the selected rows reload on Windows. Two layers given material M while a third layer
        // also uses M count 3 against 2, which forces a full reload.
        int layers_found = layers.Length;
        int items_updated = 0;

        Dictionary<int, LayerItem> layer_items = null;

        // Collects the ids of the materials now on the selected layers. The second pass then
        // clears the swatch cache of every layer sharing any of them.
        var used_lookup_table = new HashSet<Guid>();
        // quick process for the usually common condition of just one or few materials changed
        foreach (var layer_id in layerIds)
        {
          var layer = doc.Layers.FindId(layer_id);
          if (null == layer)
            continue;

          var m = layer.RenderMaterial;
          if (null != m)
          {
            // use lookup table of changed material IDs
            used_lookup_table.Add(m.Id);
          }
          else
          {
            // material was changed to null
            if (null == layer_items)
              layer_items = LayerItemCollection.GetLayerItemsByIndex();
            if (layer_items.TryGetValue(layer.Index, out var item))
            {
              item.ClearMaterialCache();
              items_updated++;
            }
          }
        }
        // much slower process of going through the document looking for anything
        // using one of the used materials
        foreach (var layer in doc.Layers)
        {
          // Deleted and reference layers are skipped. Selected layers that now use one of the
          // collected materials are counted again here.
          if (layer.IsDeleted || layer.IsReference)
            continue;

          var m = layer.RenderMaterial;
          if (null != m && used_lookup_table.Contains(m.Id))
          {
            if (null == layer_items)
              layer_items = LayerItemCollection.GetLayerItemsByIndex();
            if (layer_items.TryGetValue(layer.Index, out var item))
            {
              item.ClearMaterialCache();
              items_updated++;
            }
          }
        }

        // Workaround for issues with the color of the material swatch not updating on Mac 
        if (HostUtils.RunningOnWindows && layers_found == items_updated)
        {
          // Calling ReloadLayerData causes problems on Windows (e.g. highlighted layer color
          // changing for some reason)
          ReloadSelectedLayerItems(false);
        }
        else
          ReloadLayerData();
      }
    }

    /// <summary>
    /// Update the Material Index of the layer with PersistentId of 'uuid'. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ResetLayerMaterial()
    {
      // Any reference layer in the selection stops the whole reset with an error box before
      // anything changes.
      var document = Document;
      if (document == null)
        return;

      var layers = SelectedLayers();
      foreach (var layer in layers)
      {
        if (layer.IsReference)
        {
          string message = Localization.LocalizeString("Cannot reset material from referenced layers.", 972);
          string title = Localization.LocalizeString("Reset Layer Material", 979);
          MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
          return;
        }
      }

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset material", 980)))
      {
        foreach (var layer in SelectedLayers())
        {
          // Only layers that have a material (index 0 or above) are set to -1, so layers without
          // one add no changes to the undo step.
          if (!layer.IsReferenceParentLayer && layer.RenderMaterialIndex >= 0)
          {
            Layer reset_layer = new Layer();
            reset_layer.CopyAttributesFrom(layer);
            reset_layer.RenderMaterialIndex = -1;
            document.Layers.Modify(reset_layer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      // Swatch caches are cleared for every selected item, not just changed ones, before the rows
      // are redrawn.
      if (null != SelectedItems)
      {
        var selectedItems = new List<object>();
        selectedItems.AddRange(SelectedItems);
        foreach (var item2 in selectedItems)
        {
          if (item2 is LayerItem layerItem)
            layerItem.ClearMaterialCache();
        }
      }
      // Workaround for issues with the color of the material swatch not updating on Mac 
      if (HostUtils.RunningOnWindows)
      {
        ReloadSelectedLayerItems(false);
      }
      else
        ReloadLayerData();
    }

    /// <summary>
    /// Update the Linetype Index of the layer with PersistentId of 'uuid'. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerLinetype(Layer src)
    {
      // Reference layers in the selection stop the change with an error box. Reference parent
      // layers are skipped silently.
      var document = Document;
      if (IsDialogOpen || document == null || null == src)
        return;

      if (src.IsReferenceParentLayer)
        return;

      var layers = SelectedLayers();
      foreach (var layer in layers)
      {
        if (layer.IsReference)
        {
          string message = Localization.LocalizeString("Cannot change linetype of referenced layers.", 981);
          string title = Localization.LocalizeString("Change Layer Linetype", 982);
          MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
          return;
        }
      }

      // The dialog opens on the clicked layer's linetype. If its index finds no linetype, the
      // method ends before any dialog is shown.
      var ltype = document.Linetypes.FindIndex(src.LinetypeIndex);
      if (null == ltype)
        return;
      var layerIds = layers.Select(r => r.Id).ToArray();

      IsDialogOpen = true;
      Guid id = Dialogs.ShowLineTypes(Localization.LocalizeString("Select Linetype", 983)
        , Localization.LocalizeString("Available Linetypes:", 984), document, ltype.Id);
      IsDialogOpen = false;
      // Guid.Empty from the dialog means it was cancelled.
      if (id == Guid.Empty)
        return;

      ltype = document.Linetypes.FindId(id);
      if (null == ltype)
        return;

      int ltype_index = ltype.Index;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change linetype", 985)))
      {
        foreach (var layer_id in layerIds)
        {
          // Layers are found again by id after the dialog. Missing layers and those already using
          // the chosen linetype are skipped.
          Layer layer = document.Layers.FindId(layer_id);
          if (null == layer)
            continue;
          // make sure we are not trying to set the same ltype again
          if (ltype_index == layer.LinetypeIndex)
            continue;
          Layer newLayer = new Layer();
          newLayer.CopyAttributesFrom(layer);
          newLayer.LinetypeIndex = ltype_index;
          document.Layers.Modify(newLayer, layer.Id, true);
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
      return;
    }

    /// <summary>
    /// Reset the Linetype Index of the layer to ByLayer. 
    /// </summary>
    public void ResetLayerLinetype()
    {
      var document = Document;
      if (document == null)
        return;
      var layers = SelectedLayers();
      foreach (var layer in layers)
      {
        if (layer.IsReference)
        {
          string message = Localization.LocalizeString("Cannot reset linetype of referenced layers.", 986);
          string title = Localization.LocalizeString("Reset Layer Linetype", 987);
          MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
          return;
        }
      }
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset linetype", 988)))
      {
        foreach (var layer in layers)
        {
          // Only layers whose linetype index is not already -1 are written.
          if (-1 != layer.LinetypeIndex)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.LinetypeIndex = -1;// set "linetype by layer" mode
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
      return;
    }


    /// <summary>
    /// Update the print color of the layer. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerPlotColor(object parent, Layer src)
    {
      // The dialog opens on the clicked layer's print color. The chosen color goes to every
      // selected layer whose print color differs, except reference parent layers.
      var document = Document;
      if (IsDialogOpen || document == null || null == src)
        return;

      if (src.IsReferenceParentLayer)
        return;

      var c = new Color4f(src.PlotColor);
      IsDialogOpen = true;
      bool rc = Dialogs.ShowColorDialog(null, ref c, true);
      IsDialogOpen = false;

      if (!rc)
        return;

      var color = c.AsSystemColor();
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change print color", 989)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer && color != layer.PlotColor)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.PlotColor = color;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }
    public void ResetLayerPlotColor()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset print color", 990)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          // A layer whose print color already matches its display color is left alone. Otherwise
          // DeletePlotColor removes the separate print color.
          if (!layer.IsReferenceParentLayer && layer.Color != layer.PlotColor)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.DeletePlotColor();
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    /// <summary>
    /// Update the print width of the layer. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerPlotWeight(Layer src)
    {
      // The width dialog opens on the clicked layer's print width. RhinoMath.UnsetValue back from
      // it means cancel.
      var document = Document;
      if (IsDialogOpen || document == null || null == src)
        return;

      if (src.IsReferenceParentLayer)
        return;

      IsDialogOpen = true;
      var scale = Dialogs.ShowPrintWidths(Localization.LocalizeString("Select Print Width", 993)
        , Localization.LocalizeString("Available Print Widths:", 994), src.PlotWeight);
      IsDialogOpen = false;

      if (scale==RhinoMath.UnsetValue)
        return;

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change print width", 995)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer && scale != layer.PlotWeight)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.PlotWeight = scale;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    public void ResetLayerPlotWeight()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset print width", 998)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          // Resetting means writing 0.0 to any selected layer whose print width is not already
          // 0.0.
          if (!layer.IsReferenceParentLayer && 0.0 != layer.PlotWeight)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.PlotWeight = 0.0;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    public void ChangeLayerSectionStyle(Layer src)
    {
      var doc = Document;
      if (IsDialogOpen || doc == null || null == src)
        return;

      if (src.IsReferenceParentLayer)
        return;

      var layers = SelectedLayers();
      foreach (var layer in layers)
      {
        if (layer.IsReference)
        {
          string message = Localization.LocalizeString("Cannot change section style of referenced layers.", 1005);
          string title = Localization.LocalizeString("Change Layer Section Style", 1006);
          MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
          return;
        }
      }

      // The dialog starts from the clicked layer's custom section style when it has one, and from
      // a new SectionStyle otherwise.
      var layerSectionStyle = src.GetCustomSectionStyle();
      SectionStyle sectionStyle = new SectionStyle();
      if (null != layerSectionStyle )
        sectionStyle = layerSectionStyle;
      var currentIndex = src.SectionStyleIndex;

      var rhinoSelectedLayers = SelectedLayers();
      var layerIndices = rhinoSelectedLayers.Select(c => c.Index).ToList();
      var layerIds = layers.Select(r => r.Id).ToArray();

      IsDialogOpen = true;
      var dlg = new SectionStyleCommandDialog(DocumentSerialNumber, sectionStyle, layerIndices );
      Result rc = dlg.ShowSemiModal(doc, RhinoEtoApp.MainWindow);
      IsDialogOpen = false;
      if (rc != Result.Success)
        return;

      // recalculate layers after section style dialog
      layers = layerIds.Select(id=>doc.Layers.FindId(id)).Where(r=>null!=r).ToArray();

      // Set when two or more selected layers had mixed styles: different style indices, or any
      // custom style. Example: two layers with index 3 and no custom style leave it false, so an
      // unchanged dialog result writes nothing.
      bool accumilatedModifications = false;
      if( layers.Length>1 )
      {
        // Check if the used selection had mixed section styles
        var firstLayer = layers.FirstOrDefault();
        if (firstLayer == null)
          return;
        int expectedIndex = firstLayer.SectionStyleIndex;
        foreach (var layer in layers)
        {
          if (accumilatedModifications)
            break;
          if( layer.SectionStyleIndex!=expectedIndex )
            accumilatedModifications = true;
          else if (null != layer.GetCustomSectionStyle())
            accumilatedModifications = true;
        }
      }
      
      // Nothing is written when the dialog made no change and the layers already agree.
      if (!dlg.WasSectionStyleChanged() && !accumilatedModifications)
        return;

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Layer - change section style", 1007)))
      {
        foreach (var layer in layers)
        {
          if (!layer.IsDeleted && !layer.IsReference)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // With a document style chosen, layers using another index drop any custom style and
            // take that index, then skip the later branches.
            if( dlg.UseDocumentStyleIndex==true && dlg.DocumentStyleIndex != -1)
            {
              // just update the document style index, nothing else
              if (layer.SectionStyleIndex != dlg.DocumentStyleIndex)
              {
                newLayer.RemoveCustomSectionStyle();
                newLayer.SectionStyleIndex = Convert.ToInt16(dlg.DocumentStyleIndex);
                doc.Layers.Modify(newLayer, layer.Id, true);
                continue;
              }
            }
            // A modified custom style from the dialog is stored on the layer, and its index is set
            // to -1.
            if (dlg.IsSectionModified && dlg.SectionStyle != null && dlg.UseDocumentStyleIndex == false)
            {
              newLayer.SetCustomSectionStyle(dlg.SectionStyle);
              newLayer.SectionStyleIndex = -1;
              doc.Layers.Modify(newLayer, layer.Id, true);
              continue;
            }
            // A null or unset style, with no document style in use, clears both the index and any
            // custom style.
            if( null == dlg.SectionStyle || (dlg.SectionStyle.IsUnset && dlg.UseDocumentStyleIndex == false))
            { 
              newLayer.SectionStyleIndex = -1;
              newLayer.RemoveCustomSectionStyle();
              doc.Layers.Modify(newLayer, layer.Id, true);
            }
          }
        }
      }
      ProcessRhinoEvents = true;
      doc.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    public void ResetLayerSectionStyle()
    {
      var doc = Document;
      if (doc == null)
        return;

      var layers = SelectedLayers();
      foreach (var layer in layers)
      {
        if (layer.IsReference)
        {
          string message = Localization.LocalizeString("Cannot reset section style of referenced layers.", 1009);
          string title = Localization.LocalizeString("Reset Layer Section Style", 1010);
          MessageBox.Show(RhinoEtoApp.MainWindow, message, title, MessageBoxType.Error);
          return;
        }
      }

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Layer - reset section style", 1011)))
      {
        foreach (var layer in layers)
        {
          // Every selected layer is written, even those without a custom style. Reference parents
          // are not excluded here.
          Layer newLayer = new Layer();
          newLayer.CopyAttributesFrom(layer);
          newLayer.RemoveCustomSectionStyle();
          doc.Layers.Modify(newLayer, layer.Id, true);
        }
      }
      ProcessRhinoEvents = true;
      doc.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    /// <summary>
    /// Toggles whether the selected layers are visible in newly created details.
    /// </summary>
    public void ChangeLayerNewDetailOn(Layer src)
    {
      var doc = Document;
      if (doc == null || null == src)
        return;

      if (src.IsReferenceParentLayer)
        return;

      // The new setting is the opposite of the clicked layer's value, written to every selected
      // layer that differs. No redraw follows, because no existing view changes.
      bool setOn = !src.PerViewportIsVisibleInNewDetails;

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Layer - new detail on", 2263)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer && setOn != layer.PerViewportIsVisibleInNewDetails)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.PerViewportIsVisibleInNewDetails = setOn;
            doc.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      ReloadSelectedLayerItems(false);
    }

    public void ResetLayerNewDetailOn()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset new detail on", 2264)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          // Resetting turns the setting on for layers where it is off.
          if (!layer.PerViewportIsVisibleInNewDetails && !layer.IsReferenceParentLayer)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.PerViewportIsVisibleInNewDetails = true;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      ReloadSelectedLayerItems(false);
    }
    /// <summary>
    /// Toggles the visibility of the selected layers in the active layout or detail viewport.
    /// </summary>
    public void ChangeLayerViewportVisible(Layer src)
    {
      // Needs a layout view. ActiveViewportID is the page's own viewport, or the active detail's
      // when a detail is being edited. The new state is the opposite of the clicked layer's
      // persistent visibility in that viewport.
      var document = Document;
      if (document == null || null == src)
        return;

      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;
      var viewportGuid = view.ActiveViewportID;

      var setVisible = !src.PerViewportPersistentVisibility(viewportGuid);
      // when the layer is hidden at the parent level all the child values are ignored
      bool haveParent = src.ParentLayerId != Guid.Empty;
      // The parent is read once from the clicked layer and used for every selected layer.
      bool parentVisible = true;
      if (haveParent)
      {
        Layer parent = document.Layers.FindId(src.ParentLayerId);
        if (null != parent)
          parentVisible = parent.PerViewportIsVisible(viewportGuid);
      }
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - change layout visibility", 1012)
        : Localization.LocalizeString("Layer - change detail visibility", 1013);

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          // A layer that is off everywhere has any override for this viewport removed instead of
          // set.
          if (!layer.IsVisible)
          {
            // per viewport visible is false if the layer itself is not visible
            if (layer.PerViewportIsVisible(viewportGuid))
            {
              var newLayer = new Layer();
              newLayer.CopyAttributesFrom(layer);
              newLayer.DeletePerViewportVisible(viewportGuid);
              document.Layers.Modify(newLayer, layer.Id, true);
            }
          }
          else
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            if (haveParent)
            {
              // Example: showing a layer under a parent hidden in this viewport stores persistent
              // visibility true; with a visible parent, or no parent, the override is removed.
              // Hiding stores false in both the current and persistent values.
              if (setVisible)
              {
                if (parentVisible)
                  newLayer.DeletePerViewportVisible(viewportGuid);
                else
                  newLayer.SetPerViewportPersistentVisibility(viewportGuid, true);
              }
              else
              {
                newLayer.SetPerViewportVisible(viewportGuid, false);
                newLayer.SetPerViewportPersistentVisibility(viewportGuid, false);
              }
            }
            else
            {
              if (setVisible)
                newLayer.DeletePerViewportVisible(viewportGuid);
              else
              {
                newLayer.SetPerViewportVisible(viewportGuid, false);
                newLayer.SetPerViewportPersistentVisibility(viewportGuid, false);
              }
            }
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }

      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(true);
    }

    /// <summary>
    /// Removes the per viewport visibility of the selected layers in the active layout or detail viewport.
    /// </summary>
    public void ResetLayerViewportVisible()
    {
      // Removes the visibility override for the active layout or detail viewport from every
      // selected layer, reference parents included.
      var document = Document;
      if (document == null)
        return;
      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;
      var viewportGuid = view.ActiveViewportID;
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - reset layout visibility", 1014)
        : Localization.LocalizeString("Layer - reset detail visibility", 1015);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          Layer newLayer = new Layer();
          newLayer.CopyAttributesFrom(layer);
          newLayer.DeletePerViewportVisible(viewportGuid);
          document.Layers.Modify(newLayer, layer.Id, true);
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(true);
    }

    /// <summary>
    /// Update the PerViewportColor property.
    /// </summary>
    public void ChangeLayerViewportColor(object parent, Layer src)
    {
      // Layout-only. The dialog previews on the selected layers in this viewport through the color
      // map, and Restore runs before the real edit.
      var document = Document;
      if (IsDialogOpen || document == null || null == src)
        return;

      if (src.IsReferenceParentLayer)
        return;

      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;
      var viewportGuid = view.ActiveViewportID;
      var layers = SelectedLayers();
      var layerIds = layers.Select(r => r.Id).ToArray();
      var c = new Color4f(src.PerViewportColor(viewportGuid));

      IsDialogOpen = true;

      var layerColorMap = new LayerColorMap(document, viewportGuid, SelectedLayers());
      bool rc = Dialogs.ShowColorDialog(null, ref c, true, layerColorMap.OnColorChangeEvent);
      layerColorMap.Restore();
      IsDialogOpen = false;

      if (!rc)
      {
        document.Views.Redraw();
        return;
      }
      var color = c.AsSystemColor();
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - change layout color", 1027)
        : Localization.LocalizeString("Layer - change detail color", 1028);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        foreach (var layer_id in layerIds)
        {
          Layer layer = document.Layers.FindId(layer_id);
          if (null == layer || layer.IsReferenceParentLayer)
            continue;
          if (color == layer.PerViewportColor(viewportGuid))
            continue;
          Layer newLayer = new Layer();
          newLayer.CopyAttributesFrom(layer);
          // A chosen color equal to the layer's own color removes the override rather than storing
          // a duplicate. A color equal to the current per-viewport color is skipped just before.
          if (color == layer.Color)
            newLayer.DeletePerViewportColor(viewportGuid);
          else
            newLayer.SetPerViewportColor(viewportGuid, color);
          document.Layers.Modify(newLayer, layer.Id, true);
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    public void ResetLayerViewportColor()
    {
      var document = Document;
      if (document == null)
        return;
      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;

      var viewportGuid = view.ActiveViewportID;
      var layers = SelectedLayers();
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - reset layout color", 1041)
        : Localization.LocalizeString("Layer - reset detail color", 1042);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // Removes the per-viewport color override in the active layout or detail from every
            // selected non-reference-parent layer.
            newLayer.DeletePerViewportColor(viewportGuid);
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    /// <summary>
    /// Update the configured print color of the layer with PersistentId of 'uuid'. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerViewportPrintColor(object parent, Layer src)
    {
      // Layout-only. The dialog opens on the clicked layer's print color for this viewport, with
      // no preview.
      var document = Document;
      if (IsDialogOpen || document == null || null == src)
        return;
      if (src.IsReferenceParentLayer)
        return;

      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;
      var viewportGuid = view.ActiveViewportID;
      var c = new Color4f(src.PerViewportPlotColor(viewportGuid));

      IsDialogOpen = true;
      bool rc = Dialogs.ShowColorDialog(null, ref c, true);
      IsDialogOpen = false;

      if (!rc)
        return;

      var color = c.AsSystemColor();
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - change layout print color", 1047)
        : Localization.LocalizeString("Layer - change detail print color", 1048);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
            if (!layer.IsReferenceParentLayer && color != layer.PerViewportPlotColor(viewportGuid))
            {
              Layer newLayer = new Layer();
              newLayer.CopyAttributesFrom(layer);
              // A color equal to the layer's print color removes the override; any other color is
              // stored for this viewport.
              if (color == layer.PlotColor)
                newLayer.DeletePerViewportPlotColor(viewportGuid);
              else
                newLayer.SetPerViewportPlotColor(viewportGuid, color);
              document.Layers.Modify(newLayer, layer.Id, true);
            }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }
    public void ResetLayerViewportPrintColor()
    {
      var document = Document;
      if (document == null)
        return;
      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;
      var viewportGuid = view.ActiveViewportID;
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - reset layout print color", 1053)
        : Localization.LocalizeString("Layer - reset detail print color", 1054);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // Removes the per-viewport print color override from every selected
            // non-reference-parent layer.
            newLayer.DeletePerViewportPlotColor(viewportGuid);
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }
    /// <summary>
    /// Update the printing width the layer with PersistentId of 'uuid'. The layer must exists.
    /// All references (index) to this layer-property will remain unchanged.
    /// </summary>
    public void ChangeLayerViewportPrintWidth(Layer src)
    {
      // Layout-only. The dialog opens on the clicked layer's print width for this viewport, and
      // UnsetValue means cancel.
      var document = Document;
      if (IsDialogOpen || document == null || null == src)
        return;
      if (src.IsReferenceParentLayer)
        return;

      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;
      var viewportGuid = view.ActiveViewportID;
      IsDialogOpen = true;
      var scale = Dialogs.ShowPrintWidths(Localization.LocalizeString("Select Print Width", 1059)
        , Localization.LocalizeString("Available Print Widths:", 1064)
        , src.PerViewportPlotWeight(viewportGuid));
      IsDialogOpen = false;

      if (scale == RhinoMath.UnsetValue)
        return;
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - change layout print width", 1065)
        : Localization.LocalizeString("Layer - change detail print width", 1066);

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer && scale != layer.PerViewportPlotWeight(viewportGuid))
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // A width equal to the layer's own print width removes the override; any other width
            // is stored for this viewport.
            if (scale == layer.PlotWeight)
              newLayer.DeletePerViewportPlotWeight(viewportGuid);
            else
              newLayer.SetPerViewportPlotWeight(viewportGuid, scale);
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }
    public void ResetLayerViewportPrintWidth()
    {
      var document = Document;
      if (document == null)
        return;
      var view = document.Views.ActiveView;
      if (view == null)
        return;
      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;
      var viewportGuid = view.ActiveViewportID;
      string msg = detailView.PageIsActive
        ? Localization.LocalizeString("Layer - reset layout print width", 1071)
        : Localization.LocalizeString("Layer - reset detail print width", 1072);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, msg))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!layer.IsReferenceParentLayer)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // Removes the per-viewport print width override from every selected
            // non-reference-parent layer.
            newLayer.DeletePerViewportPlotWeight(viewportGuid);
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(false);
    }

    public void ResetLayerDescription()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - reset description", 2508)))
      {
        var layers = SelectedLayers();
        foreach (var layer in layers)
        {
          if (!String.IsNullOrEmpty(layer.Description))
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            // Only layers with a non-empty description are written.
            newLayer.Description = null; // setting Description to null is interpreted as delete from model
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;

      // hack to get viewmodel to update descriptions
      if (null != SelectedItems)
      {
        // Each selected item's description text is set again from its layer, so the cells show the
        // cleared value before the rows redraw.
        var selectedItems = new List<object>();
        selectedItems.AddRange(SelectedItems);
        foreach (var selectedItem in selectedItems)
        {
          if (selectedItem is LayerItem item)
          {
            item.SetDisplayDescription();
          }
        }
      }
      ReloadSelectedLayerItems(false);
    }

    public int CreateNewLayer(Layer src = null, bool createSublayer = false, bool randomColor = true)
    {
      int rc = -1; // row in <m_tree_grid_collection> where the new layer appears
      RhinoDoc document = Document;
      if (document == null)
        return rc;

      int current = null != src ? src.Index : -1;
      // Stays at -(int.MaxValue) if the native call fails to write an index; only an index of 0 or
      // above is used below.
      int newLayer = -( int.MaxValue );
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - new", 1073)))
      {
        var color = randomColor ? GetRandomColor() : ApplicationSettings.AppearanceSettings.DefaultLayerColor;
        // Native code creates the layer at the position given by current: -1 when there is no
        // source layer, or as a sublayer when createSublayer is set. The color is passed as an
        // ARGB integer.
        newLayer = UnsafeNativeMethods.CRhinoLayerUtilities_NewLayerAt(DocumentSerialNumber, current, createSublayer, color.ToArgb());
      }
      ProcessRhinoEvents = true;

      // Instead of rebuilding layer list, just add newly created layer to tree grid collection
      if (newLayer >= 0)
      {
        // The new item is inserted next to the source item instead of rebuilding the whole
        // collection. Sort indices are then rewritten from the new tree order, and the new row
        // becomes the only selected row.
        var layer = document.Layers[newLayer];

        // Always insert newly created layer below current layer
        if (createSublayer)
          rc = LayerItemCollection.InsertSubLayerItem(layer, src);
        else
          rc = LayerItemCollection.InsertLayerItem(layer, src);
        UpdateLayerSortIndices();
        ReloadLayerData();
        SelectedRows = new[] { rc };
      }
      return rc;
    }


    public void OneLayerOn(Layer src)
    {
      var document = Document;
      if (document == null || null == src)
        return;

      ProcessRhinoEvents = false;
      using( new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - one layer on", 1074)))
      {
        // The native call leaves only the given layer on, as one undo step; the full reload then
        // shows every row's new state.
        UnsafeNativeMethods.CRhinoLayerUtilities_OneLayerOn(DocumentSerialNumber, src.Index);
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadLayerData();
    }

    public void MatchProperties()
    {
      var document = Document;
      if (IsDialogOpen || document == null)
        return;

      var layers = SelectedLayers();
      // The dialog starts on the current layer. The layer chosen in it (held in destination) is
      // passed to native code together with the selected indices, and a negative result ends the
      // method.
      int destination = document.Layers.CurrentLayerIndex;
      string prompt = Localization.LocalizeString("Select Source Layer", 1077);
      bool changeCurrentLayer = false;
      IsDialogOpen = true;
      bool rc = Dialogs.ShowSelectLayerDialog(ref destination, prompt, false, false, ref changeCurrentLayer);
      IsDialogOpen = false;

      if (!rc || destination < 0)
        return;

      var layerIndices = layers.Select(r => r.Index).ToList();

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - match properties", 1078)))
      {
        using (var array = new SimpleArrayInt(layerIndices))
        {
          IntPtr ptrArray = array.NonConstPointer();
          UnsafeNativeMethods.CRhinoLayerUtilities_CopyLayerProperties(DocumentSerialNumber, destination, ptrArray);
        }
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
      ReloadSelectedLayerItems(true);
    }

    public void LayerVisibleInDetailOnly(bool visible, bool activeLayout)
    {
      var document = Document;
      if (document == null)
        return;

      var view = document.Views.ActiveView;
      if (view == null)
        return;

      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;

      // This variant needs a detail being edited inside a layout, and it uses that detail's id.
      if (detailView.PageIsActive)
        return; // this should never happen since the layer panel crontols are only available when a model view is active

      // An empty id means no detail is active, so nothing changes.
      var viewportGuid = detailView.ActiveDetailId;
      if (Guid.Empty == viewportGuid)
        return;

      // Get the selected layers from the layer panel and create an integer array of their indices.
      var selectedLayerIndices = SelectedLayerIndices();
      if (null==selectedLayerIndices || selectedLayerIndices.Length==0)
        return;

      string desc;
      if (activeLayout)
        desc = visible ? Localization.LocalizeString("Layer - on in this detail only - this layout", 2531) : Localization.LocalizeString("Layer - off in this detail only - this layout", 2532);
      else
        desc = visible ? Localization.LocalizeString("Layer - on in this detail only - all layouts", 1079) : Localization.LocalizeString("Layer - off in this detail only - all layouts", 2533);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, desc))
      {
        using( var array = new SimpleArrayInt(selectedLayerIndices))
        using( var guidArray = new SimpleArrayGuid(new []{ viewportGuid }))
        {
          var ptrLayers = array.ConstPointer();
          var ptrGuids = guidArray.ConstPointer();
          // The this-layout native call also receives the view's runtime serial number, and the
          // all-layouts call does not.
          if( activeLayout )
            UnsafeNativeMethods.CRhinoLayerUtilities_LayerVisibleInDetailThisLayout(DocumentSerialNumber, visible, ptrLayers, ptrGuids, view.RuntimeSerialNumber );
          else
            UnsafeNativeMethods.CRhinoLayerUtilities_LayerVisibleInDetailAllLayouts(DocumentSerialNumber, visible, ptrLayers, ptrGuids);
        }
      }
      ProcessRhinoEvents = true;

      document.Views.Redraw();
      ReloadLayerData();
    }

    public void LayerVisibleInSelectedDetailOnly(bool visible, bool activeLayout)
    {
      var document = Document;
      if (document == null)
        return;

      var view = document.Views.ActiveView;
      if (view == null)
        return;

      var detailView = view as RhinoPageView;
      if (null == detailView)
        return;

      if (!detailView.PageIsActive)
        return; // not applicable since we are not editing a detail

      // This variant needs the page itself active. Its targets are the selected detail objects; if
      // any non-detail object is selected, SelectedDetails returns nothing and the method ends.
      var detailViewportIds = SelectedDetails();
      if (detailViewportIds.Length == 0)
        return;

      // Get the selected layers from the layer panel and create an integer array of their indices.
      var selectedLayerIndices = SelectedLayerIndices();
      if (null == selectedLayerIndices || selectedLayerIndices.Length == 0)
        return;

      string desc;
      if (activeLayout)
        desc = visible ? Localization.LocalizeString("Layer - on in selected detail only - this layout", 2534) : Localization.LocalizeString("Layer - off in selected detail only - this layout", 2535);
      else
        desc = visible ? Localization.LocalizeString("Layer - on in selected detail only - all layouts", 1079) : Localization.LocalizeString("Layer - off in selected detail only - all layouts", 2536);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, desc))
      {
        using (var array = new SimpleArrayInt(selectedLayerIndices))
        using( var guidArray = new SimpleArrayGuid(detailViewportIds))
        {
          var ptrLayers = array.ConstPointer();
          var ptrGuids = guidArray.ConstPointer();
          if( activeLayout )
            UnsafeNativeMethods.CRhinoLayerUtilities_LayerVisibleInDetailThisLayout(DocumentSerialNumber, visible, ptrLayers, ptrGuids, view.RuntimeSerialNumber );
          else
            UnsafeNativeMethods.CRhinoLayerUtilities_LayerVisibleInDetailAllLayouts(DocumentSerialNumber, visible, ptrLayers, ptrGuids);
        }
      }
      ProcessRhinoEvents = true;

      document.Views.Redraw();
      ReloadLayerData();
    }

    // whenever we duplicate layers, just do complete rebuild of layer items  
    // otherwise keep track of parents and sublayers and resolving that
    // mess would be costly. Also, duplicating layers altogether is
    // probably rare, so not worth the trouble
    public int DuplicateLayers(bool bDuplicateSubLayers)
    {
      var rc = -( int.MaxValue );
      RhinoDoc document = Document;
      if (document == null)
        return rc;
      // Get the selected layers from the layer panel and create an integer array of their indices.
      var selectedLayerIndices = SelectedLayerIndices();
      if (null == selectedLayerIndices || 0 == selectedLayerIndices.Length)
        return rc;

      ProcessRhinoEvents = false;
      var newRows = new List<int>();

      using (var array = new SimpleArrayInt(selectedLayerIndices))
      using (var arr = new SimpleArray2dex())
      {
        nint ptrLayers = array.ConstPointer();
        nint ptrNewLayers = arr.NonConstPointer();
        if (UnsafeNativeMethods.CRhinoLayerUtilities_DuplicateLayersUi(DocumentSerialNumber, ptrLayers, bDuplicateSubLayers, ptrNewLayers) > 0)
        {
          foreach (IndexPair ip in arr.ToArray())
          {
            // Pairs are used only when both indices are inside the table, and each new item is
            // placed relative to its source item. rc keeps the first row added.
            if (ip.I >= 0 && ip.I < document.Layers.Count && ip.J >= 0 && ip.J < document.Layers.Count)
            {
              Layer srcLayer = document.Layers[ip.I];
              Layer newLayer = document.Layers[ip.J];
              int row = LayerItemCollection.AddLayerItem(document, newLayer, srcLayer);
              if (row >= 0)
              {
                newRows.Add(row);
                if (rc== -( int.MaxValue ) )
                  rc = row;
              }
            }
          }
        }
      }
      UpdateLayerSortIndices();
      ProcessRhinoEvents = true;
      // Instead of rebuilding layer list, just add newly created layer to tree grid collection
      ReloadLayerData();
      // All new rows become the selection. A row is returned only when exactly one layer was
      // added; otherwise the sentinel is returned.
      if (newRows.Count!=0)
        SelectedRows = newRows;
      if (newRows.Count == 1)
        return rc;
      return -( int.MaxValue );
    }

    #region WorkSessionMethods
    public bool WorksessionModelUpdateIsAvailable()
    {
      // return false if unable to get any information about active viewport
      var document = Document;
      if (document == null)
        return false;
      // Native model information is refreshed before the availability check, so the answer
      // reflects the current active model.
      UnsafeNativeMethods.RHC_RhWorksessionUpdateActiveModelInformation(document.RuntimeSerialNumber);
      int[] selectedLayerIndices = SelectedLayerIndices();
      if (null == selectedLayerIndices || selectedLayerIndices.Length == 0)
        return false;
      using (var array = new SimpleArrayInt(selectedLayerIndices))
      {
        var ptrLayerIndicies = array.ConstPointer();
        return UnsafeNativeMethods.RHC_RhWorksessionModelUpdateIsAvailable(document.RuntimeSerialNumber, ptrLayerIndicies);
      }
    }

    public void WorksessionSetActiveModel()
    {
      var document = Document;
      if (document == null)
        return;

      var layers = SelectedLayers();
      if (null == layers || 1 != layers.Length)
        return;

      var layer = layers[0];
      if (null == layer || !layer.IsReferenceParentLayer)
        return;

      // Needs exactly one selected layer that is a reference parent. A serial number of 0 is
      // ignored.
      uint serialNumber = layer.ReferenceModelSerialNumber;
      if (serialNumber > 0)
        UnsafeNativeMethods.RHC_RhWorksessionSetActiveModel(document.RuntimeSerialNumber, serialNumber);
    }

    public void WorksessionDetachModel()
    {
      var document = Document;
      if (document == null)
        return;

      var serialNumbers = new List<uint>();
      foreach(var layer in SelectedLayers())
      {
        if (null != layer && layer.IsReferenceParentLayer)
        {
          uint serialNumber = layer.ReferenceModelSerialNumber;
          if (serialNumber > 0)
            serialNumbers.Add(serialNumber);
        }
      }
      if (serialNumbers.Count == 0)
        return;

      ProcessRhinoEvents = false;
      using (var array = new SimpleArrayUint(serialNumbers))
      {
        IntPtr ptrArray = array.ConstPointer();
        UnsafeNativeMethods.RHC_RhWorksessionDetachModel(document.RuntimeSerialNumber, ptrArray);
      }
      ProcessRhinoEvents = true;
      // Native code reports the document serial number to use after the detach. The collection is
      // refilled and the filter rebuilt for that number.
      DocumentSerialNumber = UnsafeNativeMethods.RHC_RhWorksessionChangeUpdateDocSerialNumber(document.RuntimeSerialNumber);
      FillCollection();
      m_filter?.Dispose();
      m_filter = new LayerFilter(DocumentSerialNumber);
      ReloadLayerData();
    }

    public void WorksessionUpdateModel()
    {
      var document = Document;
      if (document == null)
        return;

      var serialNumbers = new List<uint>();
      foreach (var layer in SelectedLayers())
      {
        if (null != layer && layer.IsReferenceParentLayer)
        {
          uint serialNumber = layer.ReferenceModelSerialNumber;
          if (serialNumber > 0)
            serialNumbers.Add(serialNumber);
        }
      }
      if (serialNumbers.Count == 0)
        return;

      ProcessRhinoEvents = false;
      using (var array = new SimpleArrayUint(serialNumbers))
      {
        IntPtr ptrArray = array.ConstPointer();
        UnsafeNativeMethods.RHC_RhWorksessionRefreshModel(document.RuntimeSerialNumber, ptrArray);
      }
      ProcessRhinoEvents = true;
      // Same follow-up as WorksessionDetachModel, after the selected models are refreshed.
      DocumentSerialNumber = UnsafeNativeMethods.RHC_RhWorksessionChangeUpdateDocSerialNumber(document.RuntimeSerialNumber);
      FillCollection();
      m_filter?.Dispose();
      m_filter = new LayerFilter(DocumentSerialNumber);
      ReloadLayerData();
    }

    /// <summary>
    /// Call if SelectedLayerIndices containst the linked block parent layer
    /// </summary>
    public void WorksessionAttachModel()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      // After the attach, the same serial number refresh, refill and filter rebuild follow as for
      // detach and update.
      UnsafeNativeMethods.RHC_RhWorksessionAttachModel(document.RuntimeSerialNumber, 1);
      ProcessRhinoEvents = true;
      DocumentSerialNumber = UnsafeNativeMethods.RHC_RhWorksessionChangeUpdateDocSerialNumber(document.RuntimeSerialNumber);
      FillCollection();
      m_filter?.Dispose();
      m_filter = new LayerFilter(DocumentSerialNumber);
      ReloadLayerData();
    }
    #endregion
    /// <summary>
    /// Helper function for <see cref="UpdateLayerSortIndices"/> that collects layer indices from specified collection
    /// to be used in call to LayerUtilities.UpdateSortIndices
    /// </summary>
    /// <param name="collection">TreeGridView collection containing all layer items</param>
    /// <param name="layerIndices">List of layer indices in TreeGridView</param>
    private void GetLayerIndices(TreeGridItemCollection collection, List<int> layerIndices)
    {
      // Collects indices depth-first in display order, each parent before its children. Example: A
      // with children B and C, followed by D, gives A, B, C, D.
      foreach (var item in collection)
      {
        if (item is LayerItem layerItem)
        {
          layerIndices.Add(layerItem.Index);

          if (layerItem.Count > 0)
          {
            GetLayerIndices(layerItem.Children, layerIndices);
          }
        }
      }
    }

    /// <summary>
    /// At one point it seemed like a good idea to change the layer's sort index every
    /// time a layer drag took place. Since then, it's become clear that changing the
    /// layer sort index is too confusing, so now we just use the sort index for
    /// sorting layers when using autosort sorting.
    /// </summary>
    private void UpdateLayerSortIndices()
    {
      // Only guaranteed correctness if we know we're in sorted mode
      if (m_filter.IsFiltering(LayerFilter.FilterType.All))
      {
        // Reached only while the All filter is active, where the collection holds every layer. The
        // order is written without an undo record.
        var document = Document;
        if (document != null)
        {
          var layerIndices = new List<int>();
          GetLayerIndices(LayerItemCollection, layerIndices);
          if (layerIndices.Count > 0)
            LayerUtilities.UpdateSortIndices(document, layerIndices, false);
        }
      }
    }

    private void UpdateLayerSortIndicesUndo()
    {
      // Writes the current tree order as sort indices on every call, regardless of the filter,
      // passing true where UpdateLayerSortIndices passes false. Drag and sort changes call it
      // inside their undo records.
      var document = Document;
      if (document != null)
      {
        var layerIndices = new List<int>();
        GetLayerIndices(LayerItemCollection, layerIndices);
        if (layerIndices.Count > 0)
          LayerUtilities.UpdateSortIndices(document, layerIndices, true);
      }
    }

    /// <summary>
    /// Equivalent to performing _Delete command on selected object.
    /// </summary>
    public void DeleteObjects()
    {
      // Runs the _Delete command by script. It acts on the current object selection, not on the
      // selected layers.
      const string delete_command = "_Delete";
      RhinoApp.RunScript(delete_command, false);
    }

    /// <summary>
    /// This code performs the following steps:
    /// 1) Delete the selected layers inside an undo record, which allows for normal undo/redo logic.
    /// 2) Remove the deleted items from the UI list
    /// 3) Reload the layer data
    /// 4) Select a layer below the deleted layer, or a layer above if there is no layer below
    /// </summary>
    public void DeleteLayer()
    {
      // Returns early when SelectedItems is null or resolves to no layer indices. An empty result
      // from DeleteLayers changes nothing in the panel.
      var document = Document;
      if (document == null || SelectedItems == null)
        return;
      int[] selectedLayerIndices = SelectedLayerIndices();
      if (selectedLayerIndices == null || selectedLayerIndices.Length == 0)
        return;
      int[] deleted = null;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - delete layers", 1080)))
      {
        deleted = LayerUtilities.DeleteLayers(document, selectedLayerIndices);
      }
      ProcessRhinoEvents = true;
      if (deleted == null || deleted.Length == 0)
        return;

      // The layer to select next is found while the deleted items are still in the collection.
      var indexToSelectAfter = LayerItemCollection.FindLayerIndexToSelectAfterDelete(deleted);

      document.Views.Redraw();

      // Clears the selection, which also re-raises the button states, before the deleted items are
      // removed from the collection.
      SelectedItems = null;
      foreach (var layerIndex in deleted)
        LayerItemCollection.RemoveLayerItem(layerIndex);

      // Instead of reloading the entire layer collection, we keep existing row information
      // and just remove the deleted items.
      var newSelectedItem = indexToSelectAfter >= 0 ? LayerItemCollection.FindLayerItem(indexToSelectAfter) : null ;
      // The chosen layer becomes the selected item, and its row is looked up again after the
      // reload.
      SelectedItems = newSelectedItem == null ? new List<object>() : new List<object> {newSelectedItem};
      ReloadLayerData();
      if (null != newSelectedItem)
      {
        var row = LayerItemCollection.FindLayerItemRow(indexToSelectAfter);
        SelectedRows = row < 0 ? new List<int>() : new List<int> {row};
      }
      else
        SelectedRows = new List<int>();
      RaisePropertyChanged(nameof(StatusBarMessage));
    }

    public void PurgeLayers()
    {
      var document = Document;
      if (document == null)
        return;
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - purge unused layers", 2509)))
      {
        // Unused layers are purged as one undo step. The collection is then refilled from scratch,
        // because any layer may have gone.
        document.Layers.PurgeUnused();
      }
      ProcessRhinoEvents = true;
      FillCollection();
    }

    /// <summary>
    /// Change the parent of the layer with PersistentId of 'uuid'. The layer and the target parent layer must exist.
    /// </summary>
    public bool MoveLayerParent(bool justTest)
    {
      // Every selected top-level layer must have a parent that still exists and whose name differs
      // from its own, ignoring case. Otherwise the move is refused, both in test mode and for
      // real.
      var document = Document;
      if (document == null || SelectedItems == null)
        return false;

      Layer[] layers = SelectedParentLayers();
      if (layers == null || layers.Length == 0)
        return false;

      // verify that we aren't already sitting at the top of the tree
      foreach(var layer in layers)
      {
        if (layer.ParentLayerId == Guid.Empty)
          return false;
        var parentLayer = document.Layers.FindId(layer.ParentLayerId);
        if (null == parentLayer)
          return false;
        if (0 == string.Compare(layer.Name, parentLayer.Name, StringComparison.OrdinalIgnoreCase))
          return false;
      }
      if (justTest)
        return true;

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - change parent layer", 1081)))
      {
        // Unlike the checks above, the move uses all selected layers, including selected children.
        // Each one takes its parent's parent as its new parent.
        var selectedLayers = SelectedLayers(); // includes child layers of selected parent layers
        foreach (var layer in selectedLayers)
        {
          var parentLayer = document.Layers.FindId(layer.ParentLayerId);
          if (null != parentLayer)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.ParentLayerId = parentLayer.ParentLayerId;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
      }
      ProcessRhinoEvents = true;
        
      // A parent change reshapes the tree, so the collection is rebuilt and sort indices
      // rewritten.
      FillCollection();
      UpdateLayerSortIndices();
      RaisePropertyChanged(nameof(MoveParentEnabled));
      return true;
    }

    /// <summary>
    /// Move the selected layers one slot up (true) or one slot down (false) among their siblings.
    /// </summary>
    public bool MoveLayerUpDown(bool up, bool justTest)
    {
      // Moves are made in the tree collection among siblings, and then the whole order is written
      // back as sort indices. In test mode nothing moves: each layer is checked at its present
      // position, and the first one that cannot move returns false.
      var document = Document;
      if (document == null)
        return false;

      // Since layers can be manually sorted, we need to go through TreeGridView collection
      // to move the selected layers. Same strategy as is used with computing drag position etc.

      Layer[] layers = SelectedParentLayers();
      if (layers == null || layers.Length == 0)
        return false;

      var indices = layers.Select(x => x.Index).ToArray();

      // sort ascending for Move Up
      // sort descending for Move Down to change the move order
      if (!up)
        Array.Reverse(indices);

      // A downward move takes the reversed order, so a layer moves before the one above it in the
      // selection. Example: siblings A, B, C with A and B selected moving down: B goes first to
      // give A, C, B, then A gives C, A, B.
      foreach (var index in indices)
      {
        var layerItem = LayerItemCollection.FindLayerItem(index);
        if (null != layerItem)
        {
          TreeGridItemCollection parentCollection = null;
          if (layerItem.Parent is LayerItem parent)
            parentCollection = parent.Children;
          else
            parentCollection = LayerItemCollection;
          if (null != parentCollection)
          {
            int curPos = parentCollection.IndexOf(layerItem);

            if (up)
            {
              // At the top of its sibling list (position 0), or when not found (-1), a layer
              // cannot move up and the whole call returns false.
              if (curPos > 0 && curPos <= (parentCollection.Count - 1))
              {
                if (!justTest)
                  parentCollection.Move(curPos, curPos - 1);
              }
              else
                return false;
            }
            else
            {
              // At the last position, or when not found, a layer cannot move down.
              if (curPos >= 0 && curPos < (parentCollection.Count - 1))
              {
                if (!justTest)
                  parentCollection.Move(curPos, curPos + 1);
              }
              else
                return false;
            }
          }
        }
      }
      if (justTest)
        return true;

      // The new order is read from the whole collection and written as undoable sort indices, with
      // event handlers paused.
      var newSortOrder = LayerItemCollection.GetSortedLayerIndices();
      using (new PauseRhinoEventHandlers(this))
      {
        // now apply this order to the current layers
        LayerUtilities.UpdateSortIndices(document, newSortOrder, true);
      }
      ReloadLayerData();
      RaisePropertyChanged(nameof(MoveUpEnabled));
      RaisePropertyChanged(nameof(MoveDownEnabled));
      return true;
    }

    public bool CanDragSelectedLayers()
    {
      // return false if unable to get any information about active viewport
      var document = Document;
      if (document == null || SelectedItems == null)
        return false;
      // Dragging is refused when any selected top-level layer is a reference layer.
      foreach( var layer in SelectedParentLayers() )
      {
        if (layer.IsReference)
          return false;
      }
      return true;
    }
    private bool CanDropSelectedLayersRoot(IEnumerable<Layer> selectedLayers)
    {
      // return false if unable to get any information about active viewport
      var document = Document;
      // Layers dropped at root level must not share a name with any root layer, ignoring case.
      if (document == null || selectedLayers.Count()==0)
        return false;
      // names of layers must be unique among all root layers
      var rootLayers = LayerUtilities.GetRootLayers(document);
      foreach (var layerD in selectedLayers)
      {
        foreach( var layerR in rootLayers )
        {
          // This compares against every root layer, including the dragged layer itself when it is
          // already at root level.
          if (0 == string.Compare(layerD.Name, layerR.Name, StringComparison.OrdinalIgnoreCase) )
            return false;
        }
      }
      return true;
    }

    private bool CanDropSelectedLayersOver(IEnumerable<Layer> selectedLayers, Layer dropLayer)
    {
      var document = Document;
      if (document == null || selectedLayers.Count() == 0 || null==dropLayer || dropLayer.IsReference )
        return false;

      // selected layers cannot be self, a parent, or contain a child with same name
      foreach (var selectedLayer in selectedLayers)
      {
        // A layer cannot be dropped onto itself, onto its current parent, or onto one of its own
        // descendants.
        if (selectedLayer.Index == dropLayer.Index)
          return false;

        // The current layer may only be dropped under a layer that is visible and unlocked.
        if (selectedLayer.Index == document.Layers.CurrentLayerIndex)
        {
          // current layer can only be dropped over a visible and unlocked layer
          if (!dropLayer.IsVisible || dropLayer.IsLocked)
            return false;
        }
        if (dropLayer.Id == selectedLayer.ParentLayerId)
          return false;
        if (selectedLayer.IsParentOf(dropLayer))
          return false;

        // Dropping onto a layer that already has a child with the same name, ignoring case, is
        // refused.
        var dropChildren = dropLayer.GetChildren();
        if (null != dropChildren && dropChildren.Length>0)
        {
          foreach (var dropChild in dropChildren)
          {
            if (0 == string.Compare(selectedLayer.Name, dropChild.Name, StringComparison.OrdinalIgnoreCase))
              return false;
          }
        }
      }
      return true;
    }

    private bool CanDropSelectedLayersInsert(IEnumerable<Layer> selectedLayers, Layer dropLayer)
    {
      var document = Document;
      if (document == null || selectedLayers.Count() == 0 || null == dropLayer || dropLayer.IsReference )
        return false;

      // selected layers cannot be self, a parent, same name any of the drop layer siblings
      foreach (var selectedLayer in selectedLayers)
      {
        if (selectedLayer.Index == dropLayer.Index)
          return false;
        if (selectedLayer.Index == document.Layers.CurrentLayerIndex)
        {
          // current layer can only be dropped over a visible and unlocked layer
          if (!dropLayer.IsVisible || dropLayer.IsLocked)
            return false;
        }
        if (dropLayer.Id == selectedLayer.ParentLayerId)
          return false;
        if (selectedLayer.IsParentOf(dropLayer))
          return false;
        // Inserting beside a layer makes the dragged layer its sibling. It is refused if the name
        // matches the target or any of the target's siblings, ignoring case.
        if (0 == string.Compare(selectedLayer.Name, dropLayer.Name, StringComparison.OrdinalIgnoreCase))
          return false;

        var siblingLayers = LayerUtilities.GetSiblingLayers(document, dropLayer);
        if (null != siblingLayers && siblingLayers.Length > 0)
        {
          foreach (var siblingLayer in siblingLayers)
          {
            if (0 == string.Compare(selectedLayer.Name, siblingLayer.Name, StringComparison.OrdinalIgnoreCase))
              return false;
          }
        }
      }
      return true;
    }

    public bool CanDropMaterial(TreeGridViewDragInfo info)
    {
      if (SelectedItems == null || null == info || null == info.Item)
        return false;

      // It's an error to allow dropping over a position other than GridDragPosition.Over
      if (info.Position==GridDragPosition.Over)
      {
        // Materials may be dropped only directly over a layer row that is not a reference layer.
        var target = info.Item as LayerItem;
        if (null != target)
           return !target.IsReferenceLayer;
      }
      return false;
    }

    public bool CanDropSelectedLayers(TreeGridViewDragInfo info)
    {
      if (SelectedItems==null || null==info )
        return false;

      // With neither an item nor a parent under the cursor, the drop is at root level.
      if (null == info.Item && null == info.Parent)
        return CanDropSelectedLayersRoot(SelectedParentLayers());

      // Dropping directly over a row makes the dragged layers its children.
      if ( info.Position == GridDragPosition.Over && null != info.Item )
      {
        if( info.Item is LayerItem item )
          return CanDropSelectedLayersOver(SelectedParentLayers(), item.RhinoLayer);
      }

      if (info.Position == GridDragPosition.After &&
        null != info.Parent && null == info.Item && null != info.Parent )
      {
        if (info.Item is LayerItem item )
          return CanDropSelectedLayersOver(SelectedParentLayers(), item.RhinoLayer);
      }

      if( null != info.Item )
      {
        var targetLayerItem = info.Item as LayerItem;
        if( null!=targetLayerItem && null!=targetLayerItem.RhinoLayer )
        { 
          // Any other position with an item inserts beside the target under the target's parent.
          // Layers that already have that parent are left out of the checks.
          Guid dropParentId = targetLayerItem.RhinoLayer.ParentLayerId;
          var selectedParentLayers = SelectedParentLayers().Where(r => r.ParentLayerId != dropParentId).ToList();
          if( null!=selectedParentLayers && selectedParentLayers.Count>0)
          { 
            if( dropParentId == Guid.Empty)
              return CanDropSelectedLayersRoot(selectedParentLayers);
            return CanDropSelectedLayersInsert(selectedParentLayers, targetLayerItem.RhinoLayer);
          }
          // When every dragged layer already has the target's parent, the drop only reorders and
          // is allowed.
          return true; // dragging all of the layers over itself - do nothing is OK
        }
      }
      return false;
    }

    public void DropSelectedLayers(TreeGridViewDragInfo info )
    {
      var document = Document;
      if (document == null || SelectedItems == null || null==info )
        return;

      // A drop with no item and no parent moves the layers to root level through the helper.
      if (null == info.Item && null == info.Parent)
      {
        DropSelectedLayersOverNone();
        return;
      }
      Layer[] layers = SelectedParentLayers();
      if (layers == null || layers.Length == 0)
        return;

      // capture the data from the client side of the drag and drop operation
      var selectedItems = new List<LayerItem>();
      // Tree items are gathered for the top-level dragged layers only; their children move with
      // them in the tree.
      foreach (var l in layers)
      {
        var li = m_tree_grid_collection.FindLayerItem(l.Index);
        if( null!=li )
          selectedItems.Add(li);
      }

      // The tree collection is rearranged first, returning how many items moved and the new
      // parent's id.
      int rc = m_tree_grid_collection.DragLayerItems(selectedItems, info, out var target_id);
      // When nothing moved, the collection is rebuilt from scratch and no document change or undo
      // record is made.
      if (rc == 0)
      {
        // nothing was moved, just rebuild layer collection from scratch
        // Note: By clearing the entire collection, the TreeGridView forgets all its internal
        // selected item information. Assigning to SelectedItems or SelectedRows doesn't always
        // appear to cause a TreeGridView redraw or recalculation, so we don't bother here.
        FillCollection();
        ReloadLayerData();
        RaiseSelectedItemPropertyChanged();
        return;
      }

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - drag layers", 1082)))
      {
        // The new parent is expanded so the dropped layers stay visible under it.
        if (target_id != Guid.Empty)
        {
          Layer src = document.Layers.FindId(target_id);
          if (null != src)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(src);
            newLayer.IsExpanded = true;
            document.Layers.Modify(newLayer, target_id, true);
          }
        }

        // Only layers whose parent actually changes are modified. target_id is Guid.Empty for a
        // root-level drop.
        foreach (var layer in layers)
        {
          if (layer.ParentLayerId != target_id)
          {
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.ParentLayerId = target_id;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }

        // The rearranged tree order is written as sort indices inside the same undo record as the
        // parent changes.
        UpdateLayerSortIndicesUndo();
      }
      ProcessRhinoEvents = true;
      ReloadLayerData();
      RaiseSelectedItemPropertyChanged();
      document.Views.Redraw();
    }

    /// <summary>
    /// Helper function for DropSelectedLayers that performs logic for the specified case.
    /// </summary>
    public void DropSelectedLayersOverNone()
    {
      // Every selected layer that has a parent, children included, is moved to root level.
      var document = Document;
      if (document == null || SelectedItems == null)
        return;
      Layer[] layers = SelectedLayers();
      if (layers == null || layers.Length == 0)
        return;

      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - drag layers", 1083)))
      {
        foreach (var layer in layers)
        {
          if (layer.ParentLayerId != Guid.Empty)
          {
            // Preserve visibility and locked status.
            bool visible = layer.GetPersistentVisibility();
            // Visibility and locking are set from the persistent values, so the move to root does
            // not carry over the states those layers inherited from their old parent.
            bool locked = layer.GetPersistentLocking();
            Layer newLayer = new Layer();
            newLayer.CopyAttributesFrom(layer);
            newLayer.ParentLayerId = Guid.Empty;
            newLayer.IsVisible = visible;
            newLayer.IsLocked = locked;
            document.Layers.Modify(newLayer, layer.Id, true);
          }
        }
        // The collection is refilled inside the undo record, so the sort indices written next
        // match the new tree.
        FillCollection();
        UpdateLayerSortIndicesUndo();
      }
      ProcessRhinoEvents = true;
      document.Views.Redraw();
    }

    public void DropRenderMaterial(Guid renderMaterialId, TreeGridViewDragInfo info)
    {
      var document = Document;
      if (document == null || null == info || null == info.Item)
        return;
      var material = document.RenderMaterials.Find(renderMaterialId);
      if (null == material)
        return;
      var item = info.Item as LayerItem;
      if (null != item)
      {
        var layer = item.RhinoLayer;
        if (null != layer)
        {
          ProcessRhinoEvents = false;
          using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - assign render material", 1120)))
          {
            // The material is assigned to the layer by native code as one undo step. Afterwards
            // the item's swatch cache is cleared; Windows redraws only that row, and other
            // platforms reload all rows.
            UnsafeNativeMethods.Rdk_RenderContent_SetLayerMaterialInstanceId(DocumentSerialNumber, layer.Index, material.Id);
          }
          ProcessRhinoEvents = true;
          document.Views.Redraw();
          item.ClearMaterialCache();
          // Workaround for issues with the color of the material swatch not updating on Mac + Linux
          if (HostUtils.RunningOnWindows)
          {
            ReloadLayerItem(item, false);
          }
          else
            ReloadLayerData();
        }
      }
    }

    public bool DropForeignObject(DragEventArgs args, TreeGridViewDragInfo info)
    {
      // Reset on every call, so a failed or null-target drop leaves no stale index.
      ForeignDropLayerIndex = -2147483647;
      var document = Document;
      if (document == null || null == args || null == args.Data || null == info || null == info.Item)
        return false;
      var item = info.Item as LayerItem;
      if (null != item)
      {
        ForeignDropLayerIndex = item.Index;
        // The drop data's native handle, effects and location go to native code, which decides
        // whether the drop succeeds.
        return UnsafeNativeMethods.RHC_TriggerDropOnLayerPanel(ForeignDropLayerIndex, args.Data.NativeHandle, (int)args.Effects, (int)args.Location.X, (int)args.Location.Y);
      }
      return false;
    }

    public void SetLayerSortType(LayerFilter.SortType newSort)
    {
      var document = Document;
      if (document == null || IsCommandRunning)
        return;
      m_filter.Sort = newSort;
      // Every call flips the direction, whether the sort type changed or not. Example: choosing
      // the same sort twice gives ascending and then descending, or the reverse.
      m_filter.SortAscending = !m_filter.SortAscending;
      using (new PauseRhinoEventHandlers(this))
      {
        // The old tree order is recorded as undoable sort indices before the filter re-sorts, with
        // handlers paused during both steps.
        UpdateLayerSortIndicesUndo();
        m_filter.SortAndCull(true);
      }
      // After the refill, sort indices are written again from the new order, but only while the
      // All filter is active.
      FillCollection();

      // Whenever sort type changes, need to ensure layer indices get updated as well
      UpdateLayerSortIndices();
    }

    /// <summary>
    /// Callback for when user presses one of the filter states. The filter is first reset
    /// to "all" and then the specified filter is applied.
    /// </summary>
    /// <param name="newFilter">
    /// The filter type implied by the buttonIndex in the currently supported buttons. This
    /// may need to be changed in the future to accommodate other filters like by group.
    /// </param>
    public void SetLayerFilterTypeEx(LayerFilter.FilterType newFilter)
    {
      // Resetting to All first means SetLayerFilterType takes the replace branch, so the chosen
      // filter stands alone instead of being combined.
      m_filter.Filter = LayerFilter.FilterType.All;
      SetLayerFilterType(newFilter, true);
    }

    public void SetLayerFilterType(LayerFilter.FilterType newFilter, bool fillCollection)
    {

      var document = Document;
      if (document == null)
        return;

      // From All or None the new type replaces the filter. From any other filter, types are
      // toggled on and off in combination.
      var currentFilter = m_filter.Filter;
      if (currentFilter == LayerFilter.FilterType.All || currentFilter == LayerFilter.FilterType.None)
      {
        // After an "all" or "none" filter is chosen, the layers panel will ignore
        // the existing filter and assume the desired filter type.
        m_filter.Filter = newFilter;
        // Only the lists that the new filter needs are rebuilt. All needs none, and Selected is
        // built from the panel's current selection.
        switch (newFilter)
        {
          case LayerFilter.FilterType.None:
            m_filter.BuildVisibleList();
            break;
          case LayerFilter.FilterType.Occupied:
          case LayerFilter.FilterType.Empty:
            m_filter.BuildContainsGeometryList();
            break;
          case LayerFilter.FilterType.Selected:
            m_filter.BuildSelectedList(SelectedLayerIndices());
            break;
        }
      }
      else
      {
        // "All" supersedes any other filter type, so check for this first.
        if (newFilter == LayerFilter.FilterType.All || newFilter == LayerFilter.FilterType.None)
          m_filter.Filter = newFilter;
        else
        {
          // Toggling combines flags. Example: with Occupied active, choosing Selected gives
          // Occupied | Selected, and choosing Occupied again leaves Selected alone.
          if (m_filter.IsFiltering(newFilter))
          {
            // Turn off the filter type
            currentFilter &= ~newFilter;
          }
          else
          {
            // Turn on the filter type
            currentFilter |= newFilter;
          }
          m_filter.Filter = currentFilter;
        }

        // Only needs to be rebuilt if "none" or "empty" is activated
        if (m_filter.IsFiltering(LayerFilter.FilterType.None))
          m_filter.BuildVisibleList();
        // After a combined change, every active type's list is rebuilt.
        if (m_filter.IsFiltering(LayerFilter.FilterType.Occupied) || m_filter.IsFiltering(LayerFilter.FilterType.Empty))
          m_filter.BuildContainsGeometryList();
        if (m_filter.IsFiltering(LayerFilter.FilterType.Selected))
          m_filter.BuildSelectedList(SelectedLayerIndices());
      }

      if (fillCollection)
      {
        // Minor optimization - we can assume that anything that updates the UiVisibleIndices
        // will make it into the list.
        ProcessRhinoEvents = false;
        // Events are paused while the filter re-sorts and culls. When fillCollection is false, the
        // caller refills later, as OnLayerTableEvent relies on.
        m_filter.SortAndCull(false);
        ProcessRhinoEvents = true;
        FillCollection();
      }
      RaisePropertyChanged(nameof(FilterImage));
      RaisePropertyChanged(nameof(FilterText));
    }

    public void ShowLayerStatesPanel()
    {
      const string command = "_LayerStateManager";
      // Opens the layer state manager by running its command for this document.
      RhinoApp.RunScript(DocumentSerialNumber, command, false);
    }

    /// <summary>
    /// Make all layers visible in model space.
    /// </summary>
    public void ShowAllLayers()
    {
      // Runs the scripted Layer command for this document with "On *", turning every layer on in
      // model space.
      const string command = "_-Layer _On * _Enter";
      RhinoApp.RunScript(DocumentSerialNumber, command, false);
    }

    /// <summary>
    /// Given the indices of the layers that are in the document, follow the logic of the
    /// "Select layer of selected objects" button on the layer panel, and return the layer
    /// indices that should be expanded based on that logic.
    /// </summary>
    /// <returns>
    /// Layers that must be expanded to select layers according to the parental structure
    /// of the selected objects.
    /// </returns>
    public int[] SelectLayersOfSelectedObjects()
    {
      var rc = new int[0];
      RhinoDoc document = Document;
      if (document == null)
        return rc;
      ProcessRhinoEvents = false;
      int[] updatedIndices;
      using (new RhinoDocUndoRecord(document, Localization.LocalizeString("Layer - expanded", 1084)))
      {
        // The expansion needed to reach the layers of the selected objects is one undo step.
        // Native utilities return the layer indices to select.
        updatedIndices = LayerUtilities.ExpandSelectedObjectLayers(document);
      }
      ProcessRhinoEvents = true;
      if (updatedIndices == null || updatedIndices.Length == 0)
        return rc;

      // Instead of manipulating individual layer items that are expanded, we repopulate
      // the collection so the TreeGridView does not maintain any stale expanded information.
      FillCollection();
      UpdateLayerSortIndices();
      var newRows = new List<int>();
      // Rows are taken from the rebuilt collection and sorted for the caller to apply. Indices
      // without a row are dropped.
      foreach (var updatedIndex in updatedIndices)
      {
        var row = m_tree_grid_collection.FindLayerItemRow(updatedIndex);
        if (row >= 0)
          newRows.Add(row);
      }

      if (newRows.Count > 0)
      {
        newRows.Sort();
        rc = newRows.ToArray();
      }

      return rc;
    }

    /// <summary>
    /// Select all geometry that is on the currently selected layers.
    /// </summary>
    public void SelectLayerObjects()
    {
      // Native code selects the objects on the selected layers, using the indices exactly as the
      // panel holds them.
      var document = Document;
      if (document == null || SelectedItems == null)
        return;
      int[] selectedLayerIndices = SelectedLayerIndices();
      if (selectedLayerIndices == null || selectedLayerIndices.Length == 0)
        return;
      using (var array = new SimpleArrayInt(selectedLayerIndices))
      {
        IntPtr ptrLayerIndices = array.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerUtilities_LayerManagerSelLayerCommand(document.RuntimeSerialNumber,ptrLayerIndices);
      }
    }

    public void SelectLayerObjectsLite(LayerItem layerItem)
    {
      var document = Document;
      if (document == null || null == layerItem)
        return;
      // Single-row variant: selects objects on this one layer only.
      using (var array = new SimpleArrayInt(new[] { layerItem.Index }))
      {
        IntPtr ptrLayerIndices = array.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerUtilities_LayerManagerSelLayerCommand(document.RuntimeSerialNumber, ptrLayerIndices);
      }
    }

    /// <summary>
    /// Since we can't run commands in Idle during drag drop due to exclusive UI,
    /// we can run commands as well as handle post drag drop layer selection here.
    /// 
    /// Note the logic should be the same as what SelectLayerObjects() does
    /// since ChangeObjectLayer() relies on this being true when the call to
    /// _ChangeLayer is made.
    /// </summary>
    public void SelectSubLayerObjects()
    {
      var document = Document;
      if (document == null || SelectedItems == null)
        return;
      Layer[] layers = SelectedParentLayers();
      if (layers == null || layers.Length == 0)
        return;
      // Each selected top-level layer is sent together with every layer returned by
      // GetChildren(true) for it.
      var layerIndices = layers.Select(r => r.Index).ToList();
      foreach (var layer in layers)
      {
        Layer[] children = layer.GetChildren(true);
        if (children!=null && children.Length>0 )
          layerIndices.AddRange(children.Select(r => r.Index));
      }
      using (var arr = new SimpleArrayInt(layerIndices))
      {
        IntPtr ptrLayerIndices = arr.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerUtilities_LayerManagerSelLayerCommand(document.RuntimeSerialNumber,ptrLayerIndices);
      }
    }

    public void ChangeObjectLayer()
    {
      var document = Document;
      if (document == null || SelectedItems == null)
        return;
      // Needs exactly one selected layer that is not a reference layer, and at least one selected
      // object. Native code then moves those objects to that layer.
      Layer[] layers = SelectedLayers();
      if (layers == null || 1 != layers.Length)
        return;
      Layer layer = layers[0];
      if (null == layer || layer.IsReference)
        return;
      Guid[] guids = LayerUtilities.GetSelectedObjects(document);
      if (guids == null || guids.Length == 0)
        return;
      using (var arr = new SimpleArrayGuid(guids))
      {
        IntPtr ptrLayerIndices = arr.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerUtilities_LayerManagerChangeLayerCommand(document.RuntimeSerialNumber,layer.Index, ptrLayerIndices);
      }
    }

    public void ChangeObjectLayerLite(LayerItem layerItem )
    {
      var document = Document;
      if (document == null || null == layerItem || layerItem.IsReferenceLayer )
        return;
      // With no objects selected, clicking the row makes its layer current instead.
      Guid[] guids = LayerUtilities.GetSelectedObjects(document);
      if (guids == null || guids.Length == 0)
      {
        ChangeCurrentLayerLite(layerItem);
        return;
      }
      using (var arr = new SimpleArrayGuid(guids))
      {
        IntPtr ptrLayerIndices = arr.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerUtilities_LayerManagerChangeLayerCommand(document.RuntimeSerialNumber, layerItem.Index, ptrLayerIndices);
      }
    }

    public void CopyObjectsToLayer()
    {
      var document = Document;
      if (document == null || SelectedItems == null)
        return;
      Layer[] layers = SelectedLayers();
      if (layers == null || 0 == layers.Length)
        return;
      // Any reference layer in the selection ends the copy without a message.
      foreach( var layer in layers )
      {
        if (layer.IsReference)
          return;
      }
      var layerIndices = layers.Select(r => r.Index).ToList();
      bool foundReference;
      // Objects from attached files are left out. A message reports whether they made up the whole
      // selection (nothing copied) or just part of it.
      Guid[] guids = LayerUtilities.GetSelectedObjectsIncludingReferences(document, out foundReference);
      if (guids == null || guids.Length == 0)
      {
        if( foundReference )
          Rhino.RhinoApp.WriteLine(Localization.LocalizeString("Blocks in attached files cannot be copied to a layer.", 4526));
        return;
      }
      // Don't allow user to copy objects from referenced files - since their layer info is only cached
      if ( foundReference )
        Rhino.RhinoApp.WriteLine(Localization.LocalizeString("Blocks in attached files were not copied to a layer.", 4776));
      // Every selected layer receives a copy of the selected objects through native code.
      using (var arrayLayers = new SimpleArrayInt(layerIndices))
      using (var arrayGuids = new SimpleArrayGuid(guids))
      {
        IntPtr ptrLayerIndices = arrayLayers.ConstPointer();
        IntPtr ptrGuids = arrayGuids.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerUtilities_LayerManagerCopyToLayerCommand(document.RuntimeSerialNumber, ptrLayerIndices, ptrGuids);
      }
    }

    public void CopyObjectsToLayerLite(LayerItem layerItem)
    {
      var document = Document;
      if (document == null || null == layerItem || layerItem.IsReferenceLayer )
        return;

      // Don't allow user to copy objects from referenced files - since their layer info is only cached
      bool foundReference;
      // Single-row variant with the same handling of referenced objects, copying only to this
      // layer.
      Guid[] guids = LayerUtilities.GetSelectedObjectsIncludingReferences(document, out foundReference);
      if (guids == null || guids.Length == 0)
      {
        if (foundReference)
          Rhino.RhinoApp.WriteLine(Localization.LocalizeString("Blocks in attached files cannot be copied to a layer.", 4777));
        return;
      }
      if (foundReference)
        Rhino.RhinoApp.WriteLine(Localization.LocalizeString("Blocks in attached files were not copied to a layer.", 4837));

      using (var arrayLayers = new SimpleArrayInt(new[] {layerItem.Index}))
      using (var arrayGuids = new SimpleArrayGuid(guids))
      {
        IntPtr ptrLayerIndices = arrayLayers.ConstPointer();
        IntPtr ptrGuids = arrayGuids.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerUtilities_LayerManagerCopyToLayerCommand(document.RuntimeSerialNumber, ptrLayerIndices, ptrGuids);
      }
    }

    /// <summary>
    /// Expand/collapse all of the layers. Used for layer right-click menu.
    /// 
    /// We can only expand from parent to child, not vice versa, due to how
    /// layer info is stored. For instance, LayerA->{LayerB, LayerC}.
    /// 
    /// If LayerB and LayerC have true for their ExpandedUiValue, but we have
    /// false for IsExpanded in LayerA, we won't be able to see LayerB or LayerC under LayerA.
    /// </summary>
    public void ExpandCollapseAllLayers(bool setExpanded)
    {
      var document = Document;
      if (document == null)
        return;
      string desc = setExpanded
        ? Localization.LocalizeString("Layer - expand all layers", 1085)
        : Localization.LocalizeString("Layer - collapse all layers", 1086);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, desc))
      {
        // No need to repopulate collection with this approach
        Dictionary<int, LayerItem> layer_items = null;
        foreach (var layer in document.Layers)
        {
          // Only layers whose state would change are written, and each tree item's Expanded flag
          // is set directly, so the collection is not rebuilt.
          if (layer.IsDeleted || layer.IsExpanded == setExpanded)
            continue;
          Layer src = new Layer();
          src.CopyAttributesFrom(layer);
          src.IsExpanded = setExpanded;
          document.Layers.Modify(src, layer.Id, true);

          // The index-to-item dictionary is built once, at the first layer that changes.
          if (null == layer_items)
            layer_items = LayerItemCollection.GetLayerItemsByIndex();
          if( layer_items.TryGetValue(layer.Index,out var item))
            item.Expanded = setExpanded;
        }
      }
      ProcessRhinoEvents = true;
      ReloadLayerData();
    }
    /// <summary>
    /// Expand/collapse all selected layers. Used for layer right-click menu.
    /// </summary>
    public void ExpandCollapseLayers(bool setExpanded)
    {
      var document = Document;
      if (document == null)
        return;
      string desc = setExpanded
        ? Localization.LocalizeString("Layer - expand layers", 1087)
        : Localization.LocalizeString("Layer - collapse layers", 1088);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, desc))
      {
        // No need to repopulate collection with this approach
        Dictionary<int, LayerItem> layer_items = null;
        foreach (var layer in SelectedLayers())
        {
          // Same direct update as ExpandCollapseAllLayers, limited to the selected layers,
          // children included.
          if (layer.IsDeleted || layer.IsExpanded == setExpanded)
            continue;
          Layer src = new Layer();
          src.CopyAttributesFrom(layer);
          src.IsExpanded = setExpanded;
          document.Layers.Modify(src, layer.Id, true);

          if (null == layer_items)
            layer_items = LayerItemCollection.GetLayerItemsByIndex();
          if( layer_items.TryGetValue(layer.Index, out var item))
            item.Expanded = setExpanded;
        }
      }
      ProcessRhinoEvents = true;
      ReloadLayerData();
    }
    /// <summary>
    /// Expand/collapse all sub-layers of selected layers. Used for layer right-click menu.
    /// 
    /// We can only expand from parent to child, not vice versa, due to how
    /// layer info is stored. For instance, LayerA->{LayerB, LayerC}.
    /// 
    /// If LayerB and LayerC have true for their ExpandedUiValue, but we have
    /// false for IsExpanded in LayerA, we won't be able to see LayerB or LayerC under LayerA.
    /// </summary>
    public void ExpandCollapseSublayers(bool setExpanded)
    {
      var document = Document;
      if (document == null)
        return;
      string desc = setExpanded
        ? Localization.LocalizeString("Layer - expand sublayers", 1607)
        : Localization.LocalizeString("Layer - collapse sublayers", 2174);
      ProcessRhinoEvents = false;
      using (new RhinoDocUndoRecord(document, desc))
      {
        // No need to repopulate collection with this approach
        Dictionary<int, LayerItem> layer_items = null;
        foreach (var parent in SelectedParentLayers())
        {
          // Each selected top-level layer is set first, then every layer GetChildren(true) returns
          // for it, all in one undo record.
          if (!parent.IsDeleted && parent.IsExpanded != setExpanded)
          {
            Layer src = new Layer();
            src.CopyAttributesFrom(parent);
            src.IsExpanded = setExpanded;
            document.Layers.Modify(src, parent.Id, true);

            if (null == layer_items)
              layer_items = LayerItemCollection.GetLayerItemsByIndex();
            if( layer_items.TryGetValue(parent.Index, out var item))
              item.Expanded = setExpanded;
          }

          var layers = parent.GetChildren(true);
          if (null != layers)
          {
            foreach (var layer in layers)
            {
              if (layer.IsDeleted || layer.IsExpanded == setExpanded)
                continue;
              Layer src = new Layer();
              src.CopyAttributesFrom(layer);
              src.IsExpanded = setExpanded;
              document.Layers.Modify(src, layer.Id, true);

              if (null == layer_items)
                layer_items = LayerItemCollection.GetLayerItemsByIndex();
              if( layer_items.TryGetValue(layer.Index, out var item))
                item.Expanded = setExpanded;
            }
          }
        }
      }
      ProcessRhinoEvents = true;
      ReloadLayerData();
    }

    #endregion

    #endregion

    #region Icon helpers

    /// <summary>
    /// Read from the toolbar settings on every use, so a change in button size shows up the next
    /// time an image is requested.
    /// </summary>
    private int iconSize => Rhino.UI.Internal.TabPanels.ToolbarSettings.Instance.Buttons.PanelButtonSize;

    private Size m_button_size => new Size(iconSize, iconSize);

    #endregion

    public Image FilterImage
    {
      get
      {
        // The blue icon shows when the All filter is active, red when None is, and green for any
        // other filter.
        if (m_filter.IsFiltering(LayerFilter.FilterType.All))
            return SvgImageFromResource(ResourceIds.FilterMenuBlueSvg);
        if (m_filter.IsFiltering(LayerFilter.FilterType.None))
          return SvgImageFromResource(ResourceIds.FilterMenuRedSvg);
        return SvgImageFromResource(ResourceIds.FilterMenuGreenSvg);
      }
    }

    private Image SvgImageFromResource(string resource)
    {
      // Looks up the resource at the current button size on every call. An image property change
      // therefore yields a new image rather than a cached one.
      return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resource, m_button_size);
    }

    // Layer Panel
    public string Title => Localization.LocalizeString("Layers", 1089);
    /// <summary>
    /// Localized tooltip and title strings, read fresh on each get.
    /// </summary>
    public string DeleteTooltip => Localization.LocalizeString("Delete", 1092);
    public string PurgeTooltip => Localization.LocalizeString("Purge Unused Layers", 2510);
    public string MoveUpTooltip => Localization.LocalizeString("Move Up", 1094);
    public string MoveDownTooltip => Localization.LocalizeString("Move Down", 1095);
    public string MoveParentTooltip => Localization.LocalizeString("Move Up One Parent", 1096);
    public string ColumnsToolip => Localization.LocalizeString("Columns", 1093);
    public string ToolsTooltip => Localization.LocalizeString("Tools", 1109);
    public string HelpTooltip => Localization.LocalizeString("Help", 1110);
    public string SearchPlaceholder => Localization.LocalizeString("Search", 1111);
  }
}
