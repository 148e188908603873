/*
 * Backs a layouts panel for one Rhino document. It keeps a tree of group, page and detail items,
 * rebuilds that tree from the document, and turns panel actions into document changes: selecting,
 * renaming, reordering, drag and drop, creating, copying, deleting and printing. Static Rhino
 * event handlers find the view model stored in a document's RuntimeData under this type. They then
 * either refresh at once or set flags and leave the work to the next Idle pass, and they skip
 * refreshes while ProcessRhinoEvents is false. Most edits run inside a
 * PauseRhinoEventHandlersLayouts scope and end with FillCollection, which rebuilds the tree, or
 * ReloadData, which only asks the view to redraw through ReloadDataRequired or ReloadItemRequired.
 * Reordering is recorded as custom undo events that register their own redo.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Forms.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// The document is held only as a runtime serial number, so each Document read looks it up again
  /// and can return null once the document is gone; nearly every method checks for that first.
  /// </summary>
  internal class LayoutsPanelViewModel : ViewModel
  {
    /// <summary>
    /// The single root collection of the tree. Being readonly, it is never replaced, only cleared
    /// and refilled by FillCollection, so anything bound to LayoutItemCollection keeps seeing the
    /// same instance.
    /// </summary>
    private readonly LayoutItemCollection m_collection = new LayoutItemCollection();

    /// <summary>
    /// Order matters here: the static handlers are hooked first, then the tree is filled. If the
    /// document is not yet available, the OpenDocument flag is queued so OnRhinoIdle fills the tree
    /// again once the document can be read.
    /// </summary>
    public LayoutsPanelViewModel(uint documentSerialNumber)
    {
      DocumentSerialNumber = documentSerialNumber;
      HookRhinoEvents();
      FillCollection();
      if (!DocumentIsAvailable)
      {
        // OnRhinoIdle keeps returning early while the document exists but is neither available nor
        // closing, so this deferred fill waits as many idle ticks as needed.
        HookRhinoIdle(RhinoEventType.OpenDocument);
      }
      // The highlight conduit starts disabled; SetHightlightDetail and the activation methods
      // drive it later.
      HightlightConduit = new DetailHightlightConduit(documentSerialNumber) { Enabled = false };
    }

    /// <summary>
    /// Every static handler checks this flag before refreshing. While it is false, OnCreateView
    /// instead applies PageNumberBeingCopied to the new layout.
    /// </summary>
    public bool ProcessRhinoEvents { get; set; } = true;
    /// <summary>
    /// A value of -1 means no copy is pending. CreateNewPageView and CopyPageLayout store the
    /// source page number here. When OnCreateView sees a new page view while events are not
    /// processed, it gives that view the page number plus one and resets this to -1. For example,
    /// copying page 3 gives the new layout page number 4.
    /// </summary>
    public int PageNumberBeingCopied { get; set; } = -1;

    #region events
    internal delegate void ReloadDataRequiredEventHandler(ReloadDataEventArgs args);
    internal delegate void ReloadItemRequiredEventHandler(ReloadItemEventArgs args);
    /// <summary>
    /// These are public delegate fields rather than events, so a listener is assigned, not added.
    /// Every call site invokes them with ?. and does nothing when no listener is set.
    /// </summary>
    public ReloadDataRequiredEventHandler ReloadDataRequired;
    public ReloadItemRequiredEventHandler ReloadItemRequired;
    /// <summary>
    /// Carries no data; the receiver reloads the whole tree.
    /// </summary>
    internal class ReloadDataEventArgs : EventArgs
    {
    }
    /// <summary>
    /// Names one tree item to redraw. The callers in this class set only Item.
    /// </summary>
    internal class ReloadItemEventArgs : EventArgs
    {
      public TreeGridItem Item;
      public bool ReloadChildren;
    }
    #endregion

    #region properties
    public uint DocumentSerialNumber { get; private set; }

    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);

    /// <summary>
    /// True only when the serial number still resolves to a document and that document reports
    /// IsAvailable.
    /// </summary>
    public bool DocumentIsAvailable => Document is RhinoDoc doc && doc.IsAvailable;

    public DetailHightlightConduit HightlightConduit { get; private set; }


    #endregion

    #region rhino events
    /// <summary>
    /// Flags, so several pending event kinds can be combined in m_event_type between two idle
    /// ticks.
    /// </summary>
    [Flags]
    public enum RhinoEventType : int
    {
      None = 0,
      NewDocument = 1,
      OpenDocument = 2,
      DestroyView = 4,
      SelectObjects = 8,
      DeselectObjects = 16,
      DeselectAllObjects = 32
    }
    /// <summary>
    /// Non-null exactly while OnRhinoIdle is subscribed to RhinoApp.Idle; the null check in
    /// HookRhinoIdle keeps the subscription single.
    /// </summary>
    private EventHandler m_rhino_idle = null;
    /// <summary>
    /// Event kinds queued since the last idle pass. OnRhinoIdle copies and clears it before acting.
    /// </summary>
    private RhinoEventType m_event_type = RhinoEventType.None;

    /// <summary>
    /// These static fields hold the subscribed delegates. A non-null field means that event is
    /// already hooked, so the subscription happens once per process no matter how many view models
    /// are created. Because the handlers are static, they reach the right instance through
    /// TryGetFromDocument.
    /// </summary>
    private static EventHandler<DocumentEventArgs> g_new_document;
    private static EventHandler<DocumentOpenEventArgs> g_open_document;
    private static EventHandler<ViewEventArgs> g_create_view;
    private static EventHandler<ViewEventArgs> g_rename_view;
    private static EventHandler<ViewEventArgs> g_setactive_view;
    private static EventHandler<ViewEventArgs> g_destroy_view;
    private static EventHandler<PageViewPropertiesChangeEventArgs> g_pageview_properties;
    private static EventHandler<PageViewSpaceChangeEventArgs> g_pageview_space_change;
    private static EventHandler<PageViewGroupTableEventArgs> g_pageview_group_table_event;
    private static EventHandler<RhinoObjectEventArgs> g_add_rhino_object;
    private static EventHandler<RhinoReplaceObjectEventArgs> g_replace_rhino_object;
    private static EventHandler<RhinoObjectEventArgs> g_delete_rhino_object;
    private static EventHandler<RhinoObjectEventArgs> g_undelete_rhino_object;

    /// <summary>
    /// Each line assigns the delegate to its static field and subscribes it in one expression. The
    /// null test in front means a second view model adds no duplicate subscriptions.
    /// </summary>
    private void HookRhinoEvents()
    {

      if (null == g_new_document)
        RhinoDoc.NewDocument += g_new_document = OnNewDocument;
      if (null == g_open_document)
        RhinoDoc.EndOpenDocument += g_open_document = OnOpenDocument;

      if (null == g_create_view)
        RhinoView.Create += g_create_view = OnCreateView;
      if (null == g_rename_view)
        RhinoView.Rename += g_rename_view = OnRenameView;
      if (null == g_setactive_view)
        RhinoView.SetActive += g_setactive_view = OnSetActiveView;
      if (null == g_destroy_view)
        RhinoView.Destroy += g_destroy_view = OnDestroyView;

      if (null == g_pageview_space_change)
        RhinoPageView.PageViewSpaceChange += g_pageview_space_change = OnPageViewSpaceChange;
      if (null == g_pageview_properties)
        RhinoPageView.PageViewPropertiesChange += g_pageview_properties = OnPageViewPropertiesChange;

      if (null == g_pageview_group_table_event)
        RhinoDoc.PageViewGroupTableEvent += g_pageview_group_table_event = OnPageViewGroupTableEvent;

      if (null == g_add_rhino_object)
        RhinoDoc.AddRhinoObject += g_add_rhino_object = OnAddRhinoObject;
      if (null == g_replace_rhino_object)
        RhinoDoc.ReplaceRhinoObject += g_replace_rhino_object = OnReplaceRhinoObject;
      if (null == g_delete_rhino_object)
        RhinoDoc.DeleteRhinoObject += g_delete_rhino_object = OnDeleteRhinoObject;
      if (null == g_undelete_rhino_object)
        RhinoDoc.UndeleteRhinoObject += g_undelete_rhino_object = OnUndeleteRhinoObject;
    }

    /// <summary>
    /// Flags are ORed in, and Idle is subscribed only when not already hooked, so a burst of events
    /// collapses into one idle pass. For example, NewDocument and then DestroyView leave
    /// m_event_type at 5 and cause one FillCollection.
    /// </summary>
    public void HookRhinoIdle(RhinoEventType eventType)
    {
      m_event_type |= eventType;
      if (m_rhino_idle == null)
        RhinoApp.Idle += m_rhino_idle = OnRhinoIdle;
    }

    /// <summary>
    /// Safe to call when not subscribed; the field is reset so the next HookRhinoIdle subscribes
    /// again.
    /// </summary>
    private void UnhookRhinoIdle()
    {
      if (m_rhino_idle != null)
      {
        RhinoApp.Idle -= m_rhino_idle;
        m_rhino_idle = null;
      }
    }

    /// <summary>
    /// Returns null for a null document, when the RuntimeData has no entry for this type, or when
    /// the entry is some other type. Every static handler uses this to reach its instance.
    /// </summary>
    private static LayoutsPanelViewModel TryGetFromDocument(RhinoDoc document)
    {
      object panel = null;
      document?.RuntimeData.TryGetValue(typeof(LayoutsPanelViewModel), out panel);
      return panel as LayoutsPanelViewModel;
    }

    /// <summary>
    /// Only queues the flag; the tree is rebuilt on the next idle pass, not inside the document
    /// event.
    /// </summary>
    private static void OnNewDocument(object sender, DocumentEventArgs args)
    {
      TryGetFromDocument(args?.Document)?.HookRhinoIdle(RhinoEventType.NewDocument);
    }

    private static void OnOpenDocument(object sender, DocumentOpenEventArgs args)
    {
      TryGetFromDocument(args?.Document)?.HookRhinoIdle(RhinoEventType.OpenDocument);
    }

    /// <summary>
    /// Reacts only to page views whose document has an available view model. With events enabled it
    /// refreshes the tree. With events paused it applies a pending copy page number, which
    /// CreateNewPageView and CopyPageLayout arm before running their commands.
    /// </summary>
    private static void OnCreateView(object sender, ViewEventArgs args)
    {
      try
      {
        if (args.View != null)
        {
          RhinoPageView pageView = args.View as RhinoPageView;
          if (pageView != null)
          {
            var viewmodel = TryGetFromDocument(args.View.Document);
            if (viewmodel != null && viewmodel.DocumentIsAvailable)
            {
              if (viewmodel.ProcessRhinoEvents)
              {
                // Clearing FilterText already refills the tree through its setter, so the new
                // layout is listed even if an earlier search would hide it; the next line fills
                // again.
                viewmodel.FilterText = string.Empty;
                viewmodel.FillCollection();
              }
              else if (viewmodel.PageNumberBeingCopied >= 0)
              {
                pageView.PageNumber = viewmodel.PageNumberBeingCopied + 1;
                viewmodel.PageNumberBeingCopied = -1;
              }
            }
          }
        }
      }
      catch { }
    }

    private static void OnRenameView(object sender, ViewEventArgs args)
    {
      try
      {
        if (args.View != null && args.View is RhinoPageView)
        {
          var viewmodel = TryGetFromDocument(args.View.Document);
          if (viewmodel != null && viewmodel.DocumentIsAvailable && viewmodel.ProcessRhinoEvents)
          {
            // The FilterText setter rebuilds the items, so they carry the new name before
            // ReloadData asks the view to redraw.
            viewmodel.FilterText = string.Empty;
            viewmodel.ReloadData();
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Unlike most handlers, this one does not check DocumentIsAvailable. It runs for any view
    /// type, because switching between a model view and a layout changes PageViewIsActiveView,
    /// which the New Detail command depends on.
    /// </summary>
    private static void OnSetActiveView(object sender, ViewEventArgs args)
    {
      try
      {
        if (args?.View is RhinoView view)
        {
          var viewmodel = TryGetFromDocument(view.Document);
          if (viewmodel != null && viewmodel.ProcessRhinoEvents)
          {
            viewmodel.ReloadData();
            viewmodel.RaisePropertyChanged("PageViewIsActiveView");
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Only queues a DestroyView flag; OnRhinoIdle rebuilds the tree on the next idle tick instead
    /// of during the destroy event.
    /// </summary>
    private static void OnDestroyView(object sender, ViewEventArgs args)
    {
      try
      {
        if (args.View != null && args.View is RhinoPageView)
        {
          var viewmodel = TryGetFromDocument(args.View.Document);
          if (viewmodel != null && viewmodel.DocumentIsAvailable && viewmodel.ProcessRhinoEvents)
          {
            viewmodel.HookRhinoIdle(RhinoEventType.DestroyView);
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Switching between page space and a detail changes which item reads as active, so the tree is
    /// redrawn, but not rebuilt, and the active-view flag is re-raised.
    /// </summary>
    private static void OnPageViewSpaceChange(object sender, PageViewSpaceChangeEventArgs args)
    {
      try
      {
        if (args?.PageView is RhinoPageView pageView)
        {
          var viewmodel = TryGetFromDocument(pageView.Document);
          if (viewmodel != null && viewmodel.ProcessRhinoEvents)
          {
            viewmodel.ReloadData();
            viewmodel.RaisePropertyChanged("PageViewIsActiveView");
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Page view property changes, such as name, size or number, can change order and text, so the
    /// tree is rebuilt from scratch with the filter cleared.
    /// </summary>
    private static void OnPageViewPropertiesChange(object sender, PageViewPropertiesChangeEventArgs args)
    {
      try
      {
        if (args != null && args.PageView != null)
        {
          var viewmodel = TryGetFromDocument(args.Document);
          if (viewmodel != null && viewmodel.DocumentIsAvailable && viewmodel.ProcessRhinoEvents)
          {
            viewmodel.FilterText = string.Empty;
            viewmodel.FillCollection();
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Group table events can arrive off the UI thread. Eto's EnsureUIThread throws there, and the
    /// catch re-posts this same handler to the UI thread and returns; the re-posted call passes the
    /// check and continues. When Application.Instance is null the check is skipped.
    /// </summary>
    private static void OnPageViewGroupTableEvent(object sender, PageViewGroupTableEventArgs args)
    {
      try
      {
        Application.Instance?.EnsureUIThread();
      }
      catch
      {
        RhinoApp.InvokeOnUiThread(new Action(() => OnPageViewGroupTableEvent(sender, args)));
        return;
      }
      try
      {
        var viewmodel = TryGetFromDocument(args.Document);
        if (viewmodel != null && viewmodel.DocumentIsAvailable && viewmodel.ProcessRhinoEvents)
        {
          viewmodel.FilterText = string.Empty;
          viewmodel.FillCollection();
        }
      }
      catch { }
    }

    /// <summary>
    /// Handles detail objects only. A pending replace is consumed here: the flag set by
    /// OnReplaceRhinoObject makes this add a no-op and clears the flag. OnDeleteRhinoObject only
    /// reads the flag, so the add is what ends the replace. Otherwise the detail is added to the
    /// tree and the view redrawn.
    /// </summary>
    public static void OnAddRhinoObject(object sender, RhinoObjectEventArgs args)
    {
      try
      {
        if (args != null)
        {
          DetailViewObject detailObject = args.TheObject as DetailViewObject;
          if (detailObject != null)
          {
            var viewmodel = TryGetFromDocument(args.TheObject.Document);
            if (viewmodel != null && viewmodel.DocumentIsAvailable)
            {
              if(viewmodel.InReplaceObject)
              {
                viewmodel.InReplaceObject = false;
                return;
              }
              if (viewmodel.ProcessRhinoEvents)
              { 
                viewmodel.LayoutItemCollection.AddDetailObject(detailObject);
                viewmodel.ReloadData();
              }
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Set by OnReplaceRhinoObject and cleared by the next detail add, so a replace leaves the
    /// tree's detail items untouched.
    /// </summary>
    public bool InReplaceObject { get; set; } = false;

    /// <summary>
    /// Marks a detail replace in progress, but not during undo or redo. Replaces done by undo or
    /// redo therefore go through the normal delete and add handling and update the tree.
    /// </summary>
    public static void OnReplaceRhinoObject(object sender, RhinoReplaceObjectEventArgs args)
    {
      try
      {
        if(args != null && args.OldRhinoObject is DetailViewObject)
        {
          var doc = args.OldRhinoObject.Document;
          if (doc != null && !doc.UndoActive && !doc.RedoActive)
          {
            var viewmodel = TryGetFromDocument(doc);
            if (viewmodel != null && viewmodel.DocumentIsAvailable)
            {
              viewmodel.InReplaceObject = true;
            }
          }
        }
      }
      catch { ; }
    }

    /// <summary>
    /// Removes the detail by Id unless a replace is pending, in which case the matching add will
    /// clear the flag.
    /// </summary>
    public static void OnDeleteRhinoObject(object sender, RhinoObjectEventArgs args)
    {
      try
      {
        if (args != null)
        {
          DetailViewObject detailObject = args.TheObject as DetailViewObject;
          if (detailObject != null)
          {
            var viewmodel = TryGetFromDocument(args.TheObject.Document);
            if (viewmodel != null && viewmodel.DocumentIsAvailable)
            {
              if (viewmodel.InReplaceObject)
                return;
              if (viewmodel.ProcessRhinoEvents)
              {
                viewmodel.LayoutItemCollection.DeleteDetailObject(detailObject.Id);
                viewmodel.ReloadData();
              }
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Undelete ignores InReplaceObject and always re-adds the detail when events are enabled.
    /// </summary>
    public static void OnUndeleteRhinoObject(object sender, RhinoObjectEventArgs args)
    {
      try
      {
        if (args != null)
        {
          DetailViewObject detailObject = args.TheObject as DetailViewObject;
          if (detailObject != null)
          {
            var viewmodel = TryGetFromDocument(args.TheObject.Document);
            if (viewmodel != null && viewmodel.DocumentIsAvailable && viewmodel.ProcessRhinoEvents)
            {
              viewmodel.LayoutItemCollection.AddDetailObject(detailObject);
              viewmodel.ReloadData();
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Acts only when a layout is the active view, no command is running (InCommand(false) is 0),
    /// and the selection includes at least one detail; otherwise selecting ordinary objects would
    /// queue idle work for nothing.
    /// </summary>
    private static void OnSelectObjects(object sender, RhinoObjectSelectionEventArgs args)
    {
      try
      {
        var doc = args?.Document;
        if (doc != null && doc.Views.ActiveView is RhinoPageView && doc.InCommand(false) == 0)
        {
          if (args.RhinoObjects != null && args.RhinoObjects.OfType<DetailViewObject>().Any())
          {
            var viewmodel = TryGetFromDocument(doc);
            viewmodel?.HookRhinoIdle(RhinoEventType.SelectObjects);
          }
        }
      }
      catch { ; }
    }

    public static void OnDeselectObjects(object sender, RhinoObjectSelectionEventArgs args)
    {
      try
      {
        var doc = args?.Document;
        if (doc != null && doc.Views.ActiveView is RhinoPageView && doc.InCommand(false) == 0)
        {
          if (args.RhinoObjects != null && args.RhinoObjects.OfType<DetailViewObject>().Any())
          {
            var viewmodel = TryGetFromDocument(doc);
            viewmodel?.HookRhinoIdle(RhinoEventType.DeselectObjects);
          }
        }
      }
      catch { ; }
    }

    /// <summary>
    /// The deselect-all arguments carry no object list, so there is no detail test; only the
    /// page-view and no-command conditions apply.
    /// </summary>
    public static void OnDeselectAllObjects(object sender, RhinoDeselectAllObjectsEventArgs args)
    {
      try
      {
        var doc = args?.Document;
        if (doc != null && doc.Views.ActiveView is RhinoPageView && doc.InCommand(false) == 0)
        {
          var viewmodel = TryGetFromDocument(doc);
          viewmodel?.HookRhinoIdle(RhinoEventType.DeselectAllObjects);
        }
      }
      catch { ; }
    }

    /// <summary>
    /// Runs once per queued batch. While the document exists but is unavailable and not closing, it
    /// returns and stays subscribed to retry on the next tick. Otherwise it unhooks first, so a
    /// HookRhinoIdle call made during the fill subscribes again and starts a new batch. It copies
    /// the flags and clears them, and refills only for NewDocument, OpenDocument or DestroyView;
    /// other flags are cleared along with them.
    /// </summary>
    private void OnRhinoIdle(object sender, EventArgs e)
    {
      try
      {
        var doc = Document;
        if (doc != null && !doc.IsAvailable && !doc.IsClosing)
          return;
        UnhookRhinoIdle();
        RhinoEventType eventType = m_event_type;
        m_event_type = RhinoEventType.None;

        if (eventType.HasFlag(RhinoEventType.NewDocument) ||
            eventType.HasFlag(RhinoEventType.OpenDocument) ||
            eventType.HasFlag(RhinoEventType.DestroyView))
        {
          FillCollection();
        }
       }
      catch { } 
    }

    /// <summary>
    /// A non-null item highlights its detail object. Null clears the highlight only if the conduit
    /// is enabled. The views are redrawn in both cases so the change shows at once.
    /// </summary>
    public void SetHightlightDetail(DetailItem detailItem)
    {
      if (detailItem != null)
      {
        HightlightConduit.SetHighlightDetail(detailItem.DetailObject);
      }
      else if (HightlightConduit.Enabled)
      {
        HightlightConduit.SetHighlightDetail(null);
      }
      Document?.Views.Redraw();
    }
    #endregion

    #region properties
    /// <summary>
    /// The collection that FillCollection rebuilds and that the drag, move and delete methods edit
    /// in place.
    /// </summary>
    public LayoutItemCollection LayoutItemCollection => m_collection;

    private FilteredViews m_filtered_views = null;
    /// <summary>
    /// Created on first read for this document's serial number and kept afterwards; FilterText
    /// reads and writes through it.
    /// </summary>
    public FilteredViews FilteredViews
    {
      get
      {
        if (m_filtered_views == null)
        {
          m_filtered_views = new FilteredViews(DocumentSerialNumber);
        }
        return m_filtered_views;
      }
    }

    private string m_filter_text = string.Empty;
    /// <summary>
    /// The getter and setter both go through FilteredViews. Every assignment, including an
    /// unchanged value or null as CopyPageLayout passes, raises the change and rebuilds the whole
    /// tree.
    /// </summary>
    public string FilterText
    {
      get => FilteredViews.FilterText;
      set
      {
        FilteredViews.FilterText = value;
        RaisePropertyChanged(nameof(FilterText));
        FillCollection();
      }
    }

    public bool IsFiltering => !string.IsNullOrEmpty(m_filter_text);

    /// <summary>
    /// Row indices into the displayed tree. The SelectedPageView setter raises notifications;
    /// SetSelectedRows stores rows without any notification.
    /// </summary>
    IEnumerable<int> m_selected_rows = new List<int>();
    public IEnumerable<int> SelectedPageView
    {
      get { return m_selected_rows; }
      set
      {
        m_selected_rows = value;
        RaisePropertyChanged(nameof(SelectedPageView));
        RaiseControlPropertyChanged();
      }
    }

    public void SetSelectedRows(IEnumerable<int> rows)
    {
      m_selected_rows = rows;
    }

    IEnumerable<object> m_selected_items = Array.Empty<object>();
    /// <summary>
    /// Before storing the new items, the setter snapshots the details currently selected in the
    /// document. It then selects the details now chosen in the panel and deselects the old ones.
    /// Example: details A and B are selected in the document, and the panel now holds details B and
    /// C; then B and C are selected and A is deselected. If any chosen item is not a detail, the
    /// wanted set is empty and all previously selected details are deselected.
    /// </summary>
    public IEnumerable<object> SelectedItems
    {
      get { return m_selected_items; }
      set
      {
        Guid[] existingDetailIds = GetSelectedDetailViewObjects();
        m_selected_items = value;
        RaisePropertyChanged(nameof(SelectedItems));
        RaiseControlPropertyChanged();
        Guid[] selectDetailIds = GetOnlySelectedDetailItems();
        if ((selectDetailIds.Length > 0) || (existingDetailIds.Length > 0))
          SelectDetailViewObjects(selectDetailIds, existingDetailIds);
      }
    }

    /// <summary>
    /// Stores the items only: no notifications and no syncing of document selection, unlike the
    /// SelectedItems setter.
    /// </summary>
    public void SetSelectedItems(IEnumerable<object> items)
    {
      m_selected_items = items;
    }

    object m_selected_item = null;
    /// <summary>
    /// After storing through SetProperty, it notifies SelectedItems, not SelectedItem, along with
    /// the control state properties.
    /// </summary>
    public object SelectedItem
    {
      get { return m_selected_item; }
      set
      {
        SetProperty(value, ref m_selected_item);
        RaisePropertyChanged(nameof(SelectedItems));
        RaiseControlPropertyChanged();
      }
    }

    public void SetSelectedItem(object item)
    {
      m_selected_item = item;
    }

    /// <summary>
    /// Walks every detail on every layout and collects those with a non-zero IsSelected(false).
    /// Returns an empty array when the document is gone.
    /// </summary>
    private Guid[] GetSelectedDetailViewObjects()
    {
      RhinoDoc doc = Document;
      if (doc is not null)
      {
        List<Guid> rc = new List<Guid>();
        foreach (RhinoPageView pageView in doc.Views.GetPageViews())
        {
          foreach (DetailViewObject detailObject in pageView.GetDetailViews())
          {
            if (detailObject.IsSelected(false) != 0)
            {
              rc.Add(detailObject.Id);
            }
          }
        }
        return rc.ToArray();
      }
      return Array.Empty<Guid>();
    }

    /// <summary>
    /// All or nothing: the first selected item that is not a detail makes the result empty, so
    /// mixed selections never drive document selection. The HashSet collapses duplicate detail ids.
    /// </summary>
    private Guid[] GetOnlySelectedDetailItems()
    {
      LayoutTreeGridItem[] selectedItems = GetSelectedLayoutItems();
      if (selectedItems.Length > 0)
      {
        HashSet<Guid> rc = new HashSet<Guid>();
        foreach (LayoutTreeGridItem item in selectedItems)
        {
          if (item is DetailItem detailItem)
          {
            rc.Add(detailItem.DetailId);
            continue;
          }
          return Array.Empty<Guid>();
        }
        return rc.ToArray();
      }
      return Array.Empty<Guid>();
    }

    /// <summary>
    /// Any id in both lists is dropped from the unselect list, so a detail that stays selected is
    /// not toggled off and on. A detail is selected only if its parent layout reports PageIsActive.
    /// Ids that no longer resolve are skipped on both passes. The redraw is inside the pause scope
    /// with the selection changes.
    /// </summary>
    private void SelectDetailViewObjects(IEnumerable<Guid> selectIds, IEnumerable<Guid> unselectIds)
    {
      RhinoDoc doc = Document;
      if (doc is not null)
      {
        List<Guid> selectList = new List<Guid>(selectIds);
        List<Guid> unselectList = new List<Guid>(unselectIds);
        unselectList.RemoveAll((item)=> 
        {
          return selectList.Contains(item);
        });
        if (selectList.Count > 0 || unselectList.Count > 0)
        {
          using (new PauseRhinoEventHandlersLayouts(this))
          {
            foreach (Guid id in selectList)
            {
              DetailViewObject detailObject = doc.Objects.FindId(id) as DetailViewObject;
              if (detailObject != null)
              {
                RhinoPageView pageView = detailObject.ParentPageView;
                if (pageView != null && pageView.PageIsActive)
                {
                  detailObject.Select(true);
                }
              }
            }
            foreach (Guid id in unselectList)
            {
              RhinoObject obj = doc.Objects.FindId(id);
              obj?.Select(false);
            }
            doc.Views.Redraw();
          }
        }
      }
    }

    /// <summary>
    /// Copies SelectedItems once and keeps only LayoutTreeGridItem entries, in their original
    /// order. Returns an empty array for null or empty selections.
    /// </summary>
    private LayoutTreeGridItem[] GetSelectedLayoutItems()
    {
      if (SelectedItems != null)
      {
        List<object> list = new List<object>(SelectedItems);
        if (list.Count > 0)
        {
          List<LayoutTreeGridItem> items = new List<LayoutTreeGridItem>(list.Count);
          foreach (object element in list)
          {
            LayoutTreeGridItem layoutItemm = element as LayoutTreeGridItem;
            if (layoutItemm != null)
            {
              items.Add(layoutItemm);
            }
          }
          return items.ToArray();
        }
      }
      return Array.Empty<LayoutTreeGridItem>();
    }

    /// <summary>
    /// One SelectionState per selected item, taken before a rebuild so FillCollection can find the
    /// same items again by group id and page serial.
    /// </summary>
    private SelectionState[] GetSelectedState()
    {
      LayoutTreeGridItem[] selectedItems = GetSelectedLayoutItems();
      if (selectedItems.Length > 0)
      {
        List<SelectionState> states = new List<SelectionState>();
        foreach(LayoutTreeGridItem selectedItem in selectedItems)
        {
          SelectionState state = new SelectionState(selectedItem);
          states.Add(state);
        }
        return states.ToArray();
      }
      return Array.Empty<SelectionState>();
    }

    /// <summary>
    /// Captured for every page item, selected or not, so FillCollection can restore expansion after
    /// Clear.
    /// </summary>
    private PageViewExpandedState[] GetPageViewExpandedState()
    {
      PageItem[] pageItems = LayoutItemCollection.AllPageItems();

      if (pageItems.Length > 0)
      {
        List<PageViewExpandedState> states = new List<PageViewExpandedState>();
        foreach (PageItem pageItem in pageItems)
        {
          PageViewExpandedState state = new PageViewExpandedState(pageItem);
          states.Add(state);
        }
        return states.ToArray();
      }
      return Array.Empty<PageViewExpandedState>();
    }

    private DetailItem[] GetSelectedDetailItems()
    {
      LayoutTreeGridItem[] selectedItems = GetSelectedLayoutItems();

      if (selectedItems.Length > 0)
      {
        List<DetailItem> items = new List<DetailItem>();
        foreach (LayoutTreeGridItem item in selectedItems)
        {
          DetailItem detailItem = item as DetailItem;
          if (detailItem != null)
          {
            items.Add(detailItem);
          }
        }
        return items.ToArray();
      }
      return Array.Empty<DetailItem>();
    }

    /// <summary>
    /// Page items only, sorted ascending by PageNumber, so callers such as CopyPageLayout and
    /// StatusBarMessage see them in layout order.
    /// </summary>
    private PageItem[] GetSelectedPageItems()
    {
      LayoutTreeGridItem[] selectedItems = GetSelectedLayoutItems();
      if (selectedItems.Length > 0)
      {
        List<PageItem> items = new List<PageItem>();
        foreach (LayoutTreeGridItem item in selectedItems)
        {
          PageItem pageItem = item as PageItem;
          if (pageItem != null)
          {
            items.Add(pageItem);
          }
        }
        if (items.Count > 1)
        {
          items.Sort((x, y) =>
          {
            return x.PageNumber.CompareTo(y.PageNumber);
          });
        }
        return items.ToArray();
      }
      return Array.Empty<PageItem>();
    }

    /// <summary>
    /// Skips items without a live page view and sorts by PageNumber. When there is more than one,
    /// it keeps the first view for each runtime serial, because one layout can be listed under
    /// several groups. Example: page 2 selected under both the system group and group A gives a
    /// single view.
    /// </summary>
    private static RhinoPageView[] GetPageViews(IEnumerable<PageItem> pageItems)
    {
      if (pageItems.Count() > 0)
      {
        List<RhinoPageView> serialNumbers = new List<RhinoPageView>();
        foreach (PageItem pageItem in pageItems)
        {
          RhinoPageView pv = pageItem.PageView;
          if (pv != null)
          {
            serialNumbers.Add(pv);
          }
        }
        if (serialNumbers.Count > 1)
        {
          serialNumbers.Sort((x, y) =>
          {
            return x.PageNumber.CompareTo(y.PageNumber);
          });
          return serialNumbers
                 .GroupBy(x => x.RuntimeSerialNumber)
                 .Select(x => x.First())
                 .ToList()
                 .ToArray();
        }
        return serialNumbers.ToArray();
      }
      return Array.Empty<RhinoPageView>();
    }

    private RhinoPageView[] GetSelectedPageViews()
    {
      PageItem[] pageItems = GetSelectedPageItems();
      return GetPageViews(pageItems);
    }

    /// <summary>
    /// Unlike GetPageViews, the result is ordered by serial number, not page number, and duplicates
    /// from several groups are removed.
    /// </summary>
    public uint[] GetSelectedPageViewSerialNumbers()
    {
      PageItem[] pageItems = GetSelectedPageItems();
      if (pageItems.Length > 0)
      {
        List<uint> serialNumbers = pageItems.Select(x => x.PageViewSerialNumber).ToList();
        serialNumbers.Sort();
        return serialNumbers.Distinct().ToArray();
      }
      return Array.Empty<uint>();
    }

    /// <summary>
    /// Group items only, ordered by SortIndex, for ChangePageGroupExpanded.
    /// </summary>
    private GroupItem[] GetSelectedGroupItems()
    {
      if (SelectedItems != null)
      {
        List<object> list = new List<object>(SelectedItems);
        if (list.Count > 0)
        {
          List<GroupItem> items = new List<GroupItem>();
          foreach (object element in list)
          {
            GroupItem groupItem = element as GroupItem;
            if (groupItem != null)
            {
              items.Add(groupItem);
            }
          }

          if (items.Count > 1)
          {
            items.Sort((x, y) =>
            {
              return x.SortIndex.CompareTo(y.SortIndex);
            });
          }
          return items.ToArray();
        }
      }
      return Array.Empty<GroupItem>();
    }

    /// <summary>
    /// Accepts two selection shapes. The first is one or more groups, none of them the system
    /// group. The second is one or more pages that all share the same parent group. Any detail, any
    /// mix of groups and pages, or pages from two parents returns false. Lists come back sorted by
    /// SortIndex or PageNumber. Example: pages 1 and 3 of group G give true with parentGroup G.
    /// </summary>
    private bool GetSelectedDragDropItems(out List<GroupItem> selectedGroups, out List<PageItem> selectedPages, out GroupItem parentGroup)
    {
      selectedGroups = new List<GroupItem>();
      selectedPages = new List<PageItem>();
      parentGroup = null;
      LayoutTreeGridItem[] selectedItems = GetSelectedLayoutItems();

      if (selectedItems.Length == 0)
      {
        return false;
      }

      foreach(LayoutTreeGridItem item in selectedItems)
      {
        GroupItem groupItem = item as GroupItem;
        if (groupItem != null)
        {
          if (groupItem.IsSystemGroupItem)
          {
            return false;
          }
          if (selectedPages.Count > 0)
          {
            return false;
          }
          selectedGroups.Add(groupItem);
          continue;
        }

        PageItem pageItem = item as PageItem;
        if (pageItem != null)
        {
          if (selectedGroups.Count > 0)
          {
            return false;
          }
          // The parent is fixed by the first page; a later page under a different GroupItem fails
          // the drag shape.
          if (parentGroup is not null && (parentGroup != pageItem.GroupItem))
          {
            return false;
          } 
          selectedPages.Add(pageItem);
          parentGroup = pageItem.GroupItem;
          continue;
        }

        DetailItem detailItem = item as DetailItem;
        if (detailItem != null)
        {
          return false;
        }
      }

      if (selectedGroups.Count > 1)
      {
        selectedGroups.Sort((x, y) =>
        {
          return x.SortIndex.CompareTo(y.SortIndex);
        });
      }

      if (selectedPages.Count > 1)
      {
        selectedPages.Sort((x, y) =>
        {
          return x.PageNumber.CompareTo(y.PageNumber);
        });
      }

      // The final test also rejects pages whose GroupItem is null, since parentGroup then stays
      // null.
      if ((selectedGroups.Count != 0 && selectedPages.Count == 0 && parentGroup == null) ||
          (selectedGroups.Count == 0 && selectedPages.Count != 0 && parentGroup != null))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// On macOS the selected items are captured before the reload, mapped to their rows afterwards
    /// and assigned back as sorted rows. Elsewhere only ReloadDataRequired is raised and selection
    /// is left to the view.
    /// </summary>
    private void ReloadData()
    {
      if (HostUtils.RunningOnOSX)
      {
        LayoutTreeGridItem[] selectedItems = GetSelectedLayoutItems();
        ReloadDataRequired?.Invoke(new ReloadDataEventArgs());
        if (selectedItems.Length > 0)
        {
          int[] selectedRows = LayoutItemCollection.LayoutItemRows(selectedItems);
          if (selectedRows.Length > 0)
          {
            Array.Sort(selectedRows);
            SelectedPageView = selectedRows;
            RaisePropertyChanged(nameof(SelectedPageView));
            return;
          }
        }
      }
      else
      {
        ReloadDataRequired?.Invoke(new ReloadDataEventArgs());
      }
    }

    /// <summary>
    /// Depth first, each item before its children. A child that is not a TreeGridItem becomes null
    /// through the cast and is skipped.
    /// </summary>
    private void ReloadItemHelper(TreeGridItem item)
    {
      if (item is not null)
      {
        ReloadItemRequired?.Invoke(new ReloadItemEventArgs()
        {
          Item = item
        });
        if (item.Count > 0)
        {
          foreach (ITreeGridItem childItem in item.Children)
          {
            ReloadItemHelper(childItem as TreeGridItem);            
          }
        }
      }
    }

    /// <summary>
    /// With reloadChildren and at least one child, the whole subtree is reloaded; otherwise only
    /// this item.
    /// </summary>
    private void ReloadItem(TreeGridItem item, bool reloadChildren)
    {
      if (item is not null)
      {
        if (reloadChildren && (item.Count > 0))
        {
          ReloadItemHelper(item);
          return;
        }
        ReloadItemRequired?.Invoke(new ReloadItemEventArgs()
        {
          Item = item
        });
      }
    }

    /// <summary>
    /// Counts every page view in the document against the selected page items; selected groups and
    /// details are not counted. There are four message forms, picked by whether each count is
    /// exactly 1. Example: 5 layouts with 2 selected uses the form with both numbers. Zero selected
    /// also uses the plural form. With no document the message is empty.
    /// </summary>
    public string StatusBarMessage
    {
      get
      {
        string rc = string.Empty;
        var doc = Document;
        if (doc != null)
        {
          int numPageViews = doc.Views.PageViewCount;
          int numSelected = GetSelectedPageItems().Length;
          if (1 == numPageViews)
          {
            if (1 == numSelected)
            {
              rc = Localization.LocalizeString("1 layout, 1 layout selected.", 3401);
            }
            else
            {
              rc = string.Format(Localization.LocalizeString("1 layout, {0} layouts selected.", 3402), numSelected);
            }
          }
          else
          {
            if (1 == numSelected)
            {
              rc = string.Format(Localization.LocalizeString("{0} layouts, 1 layout selected.", 3403), numPageViews);
            }
            else
            {
              rc = string.Format(Localization.LocalizeString("{0} layouts, {1} layouts selected.", 3404), numPageViews, numSelected);
            }
          }
        }
        return rc;
      }
    }

    /// <summary>
    /// The handler for both undo and redo. It first captures the current order and registers it
    /// with this same handler, so the next undo or redo swaps back. Page numbers are restored only
    /// when the layout count still matches the record. Each group's members then get sort indices
    /// 0, 1, 2… in recorded order, skipping views that are gone or no longer in that group. The
    /// tree is redrawn and rebuilt at the end.
    /// </summary>
    public void OnLayoutOrderUndo(object sender, CustomUndoEventArgs args)
    {
      if (args.Document != null && args.Tag is LayoutOrderUndoRecord undo)
      {
        // Add an undo record for redo
        LayoutOrderUndoRecord redo = CreateLayoutOrderUndoRecord();
        if (redo != null)
        {
          args.Document.AddCustomUndoEvent(args.ActionDescription, OnLayoutOrderUndo, redo);
        }

        using (new PauseRhinoEventHandlersLayouts(this))
        {
          RhinoPageView[] allPageViews = LayoutItemCollection.AllPageViews();
          // A count mismatch means layouts were added or removed since the record, so page numbers
          // are left unchanged while group orders are still restored.
          if (allPageViews.Length == undo.Count)
          {
            foreach (RhinoPageView pageView in allPageViews)
            {
              if (undo.PageNumbers.TryGetValue(pageView.RuntimeSerialNumber, out int pageNumber))
              {
                pageView.PageNumber = pageNumber;
              }
            }
          }
          
          foreach (var pair in undo.GroupOrders)
          {
            int groupIndex = pair.Key;
            int sortIndex = 0;
            
            foreach (uint pageViewSerialNumber in pair.Value)
            {
              if (RhinoView.FromRuntimeSerialNumber(pageViewSerialNumber) is RhinoPageView pageView 
                  && pageView.IsInPageViewGroup(groupIndex))
              {
                pageView.SetPageViewGroupSortIndex(groupIndex, sortIndex++);
              }
            }  
          }
          
          ReloadData();
          FillCollection();
        }
      }
    }

    /// <summary>
    /// Returns null when there are fewer than two layouts; with one or none there is no order to
    /// restore, and callers record nothing. Otherwise it maps each layout's runtime serial to its
    /// page number, and each live group's index to its members in current order.
    /// </summary>
    private LayoutOrderUndoRecord CreateLayoutOrderUndoRecord()
    {
      RhinoPageView[] pageViews = LayoutItemCollection.AllPageViews();
      if (pageViews.Length > 1)
      {
        LayoutOrderUndoRecord undo = new LayoutOrderUndoRecord();
        foreach (RhinoPageView pageView in pageViews)
        {
          undo.PageNumbers[pageView.RuntimeSerialNumber] = pageView.PageNumber;
        }

        RhinoDoc doc = Document;
        if (doc != null)
        {
          foreach (PageViewGroup group in doc.PageViewGroups)
          {
            if (group != null && !group.IsDeleted)
            {
              RhinoPageView[] pageViewGroup = group.GetMembers();
              List<uint> groupOrder = new List<uint>(pageViewGroup.Length);
              foreach (RhinoPageView pageView in pageViewGroup)
              {
                groupOrder.Add(pageView.RuntimeSerialNumber);
              }
              undo.GroupOrders[group.Index] = groupOrder;
            }
          }
        }

        return undo;
      }
      return null;
    }

    /// <summary>
    /// Must run before the order changes, since the record captures the current state. The
    /// RhinoDocUndoRecord scope makes the custom event a single named undo step.
    /// </summary>
    private void RecordLayoutOrderUndo(RhinoDoc doc)
    {
      if (doc != null)
      {
        LayoutOrderUndoRecord undo = CreateLayoutOrderUndoRecord();
        if (undo != null)
        {
          string description = Localization.LocalizeString("Layouts - sort", 733);
          using (new RhinoDocUndoRecord(doc, description))
          {
            doc.AddCustomUndoEvent(description, OnLayoutOrderUndo, undo);
          }
        }
      }
    }

    /// <summary>
    /// Returns 0 when there is no document or the active view is not a layout; 0 serves as "none"
    /// in the comparisons against it.
    /// </summary>
    public uint ActivePageViewSerialNumber
    {
      get
      {
        var view = Document?.Views.ActiveView;
        if (view != null)
        {
          if (view is RhinoPageView pageView)
          {
            return pageView.RuntimeSerialNumber;
          }
        }
        return 0;
      }
    }

    /// <summary>
    /// Apply the filter text and fill the item collection
    /// </summary>
    public void FillCollection()
    {
      // Save off the expanded state of the pageviews
      var saved_pageview_states = GetPageViewExpandedState();

      // Save off the selected state of the items
      var saved_selection_states = GetSelectedState();

      // Fill the collection
      LayoutItemCollection.Clear();
      // Expansion and selection were captured above, before Clear discarded the items they are
      // read from. With no document the tree is left empty.
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      // FilteredViews limits which layouts are added, so a filtered-out layout simply has no item
      // afterwards.
      LayoutItemCollection.Fill(doc, FilteredViews);

      // Apply the saved expanded states
      if (saved_pageview_states.Length > 0)
      {
        foreach (var state in saved_pageview_states)
        {
          // Items are matched by group id and page serial together, because the same layout can
          // appear under several groups with different expanded states.
          var pvi = LayoutItemCollection.FindPageItem(state.PageGroupId, state.PageViewSerialNumber);
          if (pvi != null)
          {
            if (pvi.Expanded != state.Expanded)
              pvi.Expanded = state.Expanded;
          }
        }
      }

      // Raised after expansion is restored and before selection, so the view rebinds to the final
      // tree shape before rows are chosen.
      RaisePropertyChanged(nameof(LayoutItemCollection));

      // Apply the saved selections
      if (saved_selection_states.Length > 0)
      {
        // Rows are looked up in the rebuilt tree. Items that vanished, for example filtered out or
        // deleted, return -1 and are dropped.
        List<int> rows = new List<int>();
        foreach (var state in saved_selection_states)
        {
          if (state.IsGroupItem)
          {
            int row = LayoutItemCollection.FindGroupItemRow(state.PageGroupId);
            if (row >= 0)
            {
              rows.Add(row);
            }
          }
          else
          {
            int row = LayoutItemCollection.FindPageItemRow(state.PageGroupId, state.PageViewSerialNumber);
            if (row >= 0)
            {
              rows.Add(row);
            }
          }
        }
        if (rows.Count > 0)
        {
          rows.Sort();
          // Assigned only when at least one row survives. If none do, SelectedPageView keeps its
          // previous value.
          SelectedPageView = rows;
        }
      }
      RaiseControlPropertyChanged();
    }

    /// <summary>
    /// Does nothing when the item has no row, for example when the filter hides it. Otherwise it
    /// selects just that row and redraws.
    /// </summary>
    public void SelectPageItem(PageItem pageItem)
    {
      if (pageItem != null)
      {
        var row = LayoutItemCollection.PageItemRow(pageItem);
        if (row >= 0)
        {
          SelectedPageView = new int[] { row };
          ReloadData();
          RaiseControlPropertyChanged();
        }
      }
    }

    public void SelectActivePageView()
    {
      // Matches the first PageItem yielded by the collection's enumeration whose serial equals the
      // active layout's.
      var pageItem = LayoutItemCollection.OfType<PageItem>().FirstOrDefault(s=> s.PageViewSerialNumber == ActivePageViewSerialNumber);
      if (pageItem != null)
      {
        SelectPageItem(pageItem);
      }
    }

    /// <summary>
    /// Clears any detail highlight before switching. Returns true once the layout becomes the
    /// active view, and false if the serial does not name a layout or the layout has no document.
    /// </summary>
    public bool SetActivePageView(uint serialNumber)
    {
      bool rc = false;
      var view = RhinoView.FromRuntimeSerialNumber(serialNumber);
      if (view != null)
      {
        RhinoPageView pageView = view as RhinoPageView;
        if (pageView != null)
        {
          RhinoDoc doc = pageView.Document;
          if (doc != null)
          {
            using (new PauseRhinoEventHandlersLayouts(this))
            {
              HightlightConduit.SetHighlightDetail(null);
              doc.Views.ActiveView = pageView;
              
              rc = true;
            }
          }
        }
      }
      return rc;
    }

    /// <summary>
    /// Guid.Empty activates the layout's page space; any other id makes that detail active inside
    /// the layout.
    /// </summary>
    public bool SetActiveDetail(uint serialNumber, Guid detailId)
    {
      bool rc = false;
      var view = RhinoView.FromRuntimeSerialNumber(serialNumber);
      if (view != null)
      {
        RhinoPageView pageView = view as RhinoPageView;
        if (pageView != null)
        {
          RhinoDoc doc = pageView.Document;
          if (doc != null)
          {
            using (new PauseRhinoEventHandlersLayouts(this))
            {
              HightlightConduit.SetHighlightDetail(null);
              doc.Views.ActiveView = pageView;
              if (detailId == Guid.Empty)
              {
                pageView.SetPageAsActive();
              }
              else
              {
                pageView.SetActiveDetail(detailId);
              }
              rc = true;
            }
          }
        }
      }
      return rc;
    }

    /// <summary>
    /// For a page item, a layout that is already active is switched to page space; otherwise it is
    /// activated. For a detail item, the detail is activated only when its layout's page space is
    /// active; otherwise the click only activates the page. For example, clicking a detail while
    /// another detail is active first returns to page space. On success the item becomes the sole
    /// selection.
    /// </summary>
    public bool SetActivePageView(LayoutTreeGridItem layoutItem)
    {
      bool rc = false;
      if (layoutItem != null)
      {
        PageItem pageItem = layoutItem as PageItem;
        if (pageItem != null)
        {
          if (pageItem.IsActiveLayout)
          {
            rc = SetActiveDetail(pageItem.PageViewSerialNumber, Guid.Empty);
          }
          else
          {
            rc = SetActivePageView(pageItem.PageViewSerialNumber);
          }
          if (rc)
          {
            SelectedItems = new LayoutTreeGridItem[] { layoutItem };
            ReloadData();
          }
        }
        else
        {
          DetailItem detailItem = layoutItem as DetailItem;
          if (detailItem != null)
          {
            RhinoPageView pageView = detailItem.PageView;
            if (pageView != null)
            {
              if (pageView.PageIsActive)
              {
                rc = SetActiveDetail(pageView.RuntimeSerialNumber, detailItem.DetailId);
              }
              else
              {
                rc = SetActiveDetail(pageView.RuntimeSerialNumber, Guid.Empty);
              }
              if (rc)
              {
                SelectedItems = new LayoutTreeGridItem[] { layoutItem };
                ReloadData();
              }
            }
          }
        }
      }
      return rc;
    }

    /// <summary>
    /// Works only with exactly one selected item; the &amp;&amp; keeps the overload from being
    /// called otherwise.
    /// </summary>
    public bool SetActivePageView()
    {
      LayoutTreeGridItem[] layoutItems = GetSelectedLayoutItems();
      return 1 == layoutItems.Length && SetActivePageView(layoutItems[0]);
    }

    /// <summary>
    /// A single selected page or non-system group decides where the new layout goes. The _Layout
    /// command runs under a pause, and new layouts are found by comparing runtime serials before
    /// and after; none means the dialog was cancelled. Each new layout is added to the system
    /// group's children, and to the selected group if there is one. It is placed right after the
    /// page with the reference page number, or appended.
    /// </summary>
    public void CreateNewPageView()
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      // get selected group, if any
      int selectedPageNumber = -1;
      Guid selectedGroupId = Guid.Empty;
      LayoutTreeGridItem[] selectedItems = GetSelectedLayoutItems();
      if (1 == selectedItems.Length)
      {
        LayoutTreeGridItem selectedItem = selectedItems[0];
        if (selectedItem != null)
        {
          PageItem page = selectedItem as PageItem;
          if (page != null)
          {
            // Activates the source layout and arms PageNumberBeingCopied, so OnCreateView can
            // number the new layout right after it while events are paused.
            SetActivePageView(page.PageViewSerialNumber);
            PageNumberBeingCopied = selectedPageNumber = page.PageNumber;
            if (page.InGroup)
            {
              selectedGroupId = page.GroupItem.Id;
            }
          }
          else
          {
            GroupItem group = selectedItem as GroupItem;
            if (group != null && !group.IsSystemGroupItem)
            {
              selectedGroupId = group.Id;
            }
          }
        }
      }

      // Compared by runtime serial instead of reference, since GetPageViews can return new wrapper
      // objects.
      List<RhinoPageView> beforeList = new List<RhinoPageView>(doc.Views.GetPageViews());
      using (new PauseRhinoEventHandlersLayouts(this))
      {
        RhinoApp.RunScript("! _NoEcho _Layout", false);

        List<RhinoPageView> newPageViews = doc.Views
                                              .GetPageViews()
                                              .ToList()
                                              .Where(a => !beforeList.Any(b => b.RuntimeSerialNumber == a.RuntimeSerialNumber))
                                              .ToList();

        if (newPageViews.Count == 0)  // user cancelled dialog
          return;

        PageItem pageItem = null;
        // The first pass targets the system group and the second the group chosen before the
        // command. With no group selected, the id stays Guid.Empty and that lookup is tried as-is.
        for (int i = 0; i < 2; i++)
        {
          GroupItem groupItem = null;
          if (i == 0)
          {
            groupItem = LayoutItemCollection.GetOrAddSystemGroup(doc);
          }
          else
          {
            groupItem = LayoutItemCollection.FindGroupItem(selectedGroupId);
          }

          if (groupItem != null)
          {
            foreach (RhinoPageView pageView in newPageViews)
            {
              // Document membership is added only for groups with a non-negative Index; the tree
              // item is added either way.
              if (groupItem.Index >= 0)
              {
                pageView.AddToPageViewGroup(groupItem.Index);
              }
              pageItem = PageItem.Create(pageView);

              // see if an item exists with a page number one page less than the new pageview
              bool found = false;
              PageItem refPageItem = groupItem.Children.OfType<PageItem>().FirstOrDefault(x => x.PageNumber == selectedPageNumber);
              if (refPageItem != null)
              {
                int index = groupItem.Children.IndexOf(refPageItem);
                // The new item goes right after the reference page. When the reference is the last
                // child, or no page has selectedPageNumber (-1 when nothing was selected), the
                // item is appended instead. Example: reference at index 2 of 5 children inserts at
                // index 3.
                if (index >= 0 && index < groupItem.Count - 1)
                {
                  groupItem.Children.Insert(index + 1, pageItem);
                  found = true;
                }
              }
              if (!found)
              {
                groupItem.Children.Add(pageItem);
              }

              if (!groupItem.Expanded)
              {
                // The system group is expanded only when no group or the system group was
                // selected. The selected group is expanded when it is not the system group.
                if (i == 0 && (selectedGroupId == Guid.Empty || selectedGroupId == SystemGroupItem.SystemGroupId))
                {
                  groupItem.Expanded = true;
                }
                else if (i == 1 && selectedGroupId != SystemGroupItem.SystemGroupId)
                {
                  groupItem.Expanded = true;
                }
              }
            }
          }
        }

        ReloadData();
        if (pageItem != null)
        {
          var row = LayoutItemCollection.PageItemRow(pageItem);
          // Only a row above 0 is selected and announced here.
          if (row > 0)
          {
            SelectedPageView = new int[] { row };
            RaisePropertyChanged(nameof(SelectedPageView));
          }
        }
      }
    }

    /// <summary>
    /// Returns the row of the new layout, or -1 when there is no document, no selected page, or the
    /// copy was cancelled. The lowest-numbered selected page is the source; it is activated and its
    /// number armed in PageNumberBeingCopied before _CopyLayout runs. Only the first new layout
    /// found is placed in the tree.
    /// </summary>
    public int CopyPageLayout()
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return -1;

      PageItem[] pageItems = GetSelectedPageItems();
      if (pageItems.Length == 0)
        return -1;

      PageItem pageItem = pageItems[0];
      if (pageItem == null)
        return -1;

      // get selected group, if any
      int selectedPageNumber = -1;
      Guid selectedGroupId = Guid.Empty;
      SetActivePageView(pageItem.PageViewSerialNumber);
      PageNumberBeingCopied = selectedPageNumber = pageItem.PageNumber;
      if (pageItem.InGroup)
      {
        selectedGroupId = pageItem.GroupItem.Id;
      }

      List<RhinoPageView> beforeList = new List<RhinoPageView>(doc.Views.GetPageViews());
      using (new PauseRhinoEventHandlersLayouts(this))
      {
        RhinoApp.RunScript("! _NoEcho _CopyLayout", false);

        List<RhinoPageView> newPageViews = doc.Views
                                              .GetPageViews()
                                              .ToList()
                                              .Where(a => !beforeList.Any(b => b.RuntimeSerialNumber == a.RuntimeSerialNumber))
                                              .ToList();

        if (newPageViews.Count == 0)  // user cancelled dialog
          return -1;

        RhinoPageView newPageView = newPageViews.First();
        if (newPageView is null)
        {
          FillCollection();
          return -1;
        }

        PageItem newPageItem = null;
        for (int i = 0; i < 2; i++)
        {
          GroupItem groupItem = null;
          if (i == 0)
          {
            // Uses the existing system group item, unlike CreateNewPageView, which adds one if
            // missing.
            groupItem = LayoutItemCollection.SystemGroup;
          }
          else
          {
            groupItem = LayoutItemCollection.FindGroupItem(selectedGroupId);
          }

          if (groupItem != null)
          {
            if (groupItem.Index >= 0)
            {
              newPageView.AddToPageViewGroup(groupItem.Index);
            }

            // The copy keeps the source item's expanded state.
            newPageItem = PageItem.Create(newPageView, pageItem.Expanded);
            
            // see if an item exists with a page number one page less than the new pageview
            bool found = false;
            PageItem refPageItem = groupItem.Children.OfType<PageItem>().FirstOrDefault(x => x.PageNumber == selectedPageNumber);
            if (refPageItem != null)
            {
              int index = groupItem.Children.IndexOf(refPageItem);
              if (index >= 0 && index < groupItem.Count - 1)
              {
                groupItem.Children.Insert(index + 1, newPageItem);
                found = true;
              }
            }
            if (!found)
            {
              groupItem.Children.Add(newPageItem);
            }

            // Unlike CreateNewPageView, both target groups are always expanded so the copy is
            // visible.
            if (!groupItem.Expanded)
            {
              groupItem.Expanded = true;
            }
          }
        }
        ReloadData();
        int newRow = -1;
        if (newPageItem != null)
        {
          newRow = LayoutItemCollection.PageItemRow(newPageItem);
          if (newRow > 0)
          {
            SetSelectedRows(new int[] { newRow });
            RaisePropertyChanged(nameof(SelectedPageView));
          }
        }
        // Assigning FilterText clears the filter and rebuilds the tree through its setter.
        FilterText = null;
        return newRow;
      }
    }

    /// <summary>
    /// Makes sure the system group exists, then adds a document group under an unused name built
    /// from the localized label. When pages are selected, they are added to the new group as
    /// deduplicated views and their items are copied under the new group item; they stay in their
    /// old groups. Returns the row from InsertGroupItem, placed relative to src, or -1 when there
    /// is no document or the add fails.
    /// </summary>
    public int CreateNewPageViewGroup(PageViewGroup src)
    {
      int rc = -1;

      RhinoDoc doc = Document;
      if (doc == null)
        return rc;

      LayoutItemCollection.GetOrAddSystemGroup(doc);

      int groupIndex = -1;
      string groupLabel = Localization.LocalizeString("Group", 1499);
      string groupName = doc.PageViewGroups.GetUnusedName(groupLabel);

      PageViewGroup group = new PageViewGroup { Name = groupName };

      PageItem[] pageItems = GetSelectedPageItems();
      using (new PauseRhinoEventHandlersLayouts(this))
      {
        using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Layout group - new", 2051)))
        {
          if (pageItems.Length != 0)
          {
            RhinoPageView[] selectedPages = GetPageViews(pageItems);
            groupIndex = doc.PageViewGroups.Add(group, selectedPages);
          }
          else
          {
            groupIndex = doc.PageViewGroups.Add(group);
          }
          if (groupIndex >= 0)
          {
            PageViewGroup newGroup = doc.PageViewGroups[groupIndex];
            rc = LayoutItemCollection.InsertGroupItem(newGroup, src);
            if (pageItems.Length > 0)
            {
              GroupItem groupItem = LayoutItemCollection.FindGroupItem(newGroup.Id);
              foreach (PageItem pageItem in pageItems)
              {
                PageItem newPageItem = PageItem.Create(pageItem.PageView, pageItem.Expanded);
                if (newPageItem != null)
                {
                  groupItem.Children.Add(newPageItem);
                }
              }
            }
            // Writes the tree's group order back to the document with recordUndo false, inside
            // this method's own undo record.
            UpdatePageGroupSortIndices(false);
            ReloadData();
            SelectedPageView = new int[] { rc };
          }
          return rc;
        }
      }
    }

    /// <summary>
    /// Sorts the selection into four buckets. Non-system groups are deleted. Pages in the system
    /// group are layouts to close for good. Pages in other groups whose group is not being deleted
    /// are only removed from that group. Details are deleted unless their layout is being closed,
    /// and each detail id is taken once. Only closing layouts asks for confirmation.
    /// </summary>
    public void DeleteLayoutItems()
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      LayoutTreeGridItem[] items = GetSelectedLayoutItems();
      if (items.Length == 0)
        return;

      List<PageItem> systemPageItems = new List<PageItem>();
      List<GroupItem> groupItems = new List<GroupItem>();
      List<PageItem> normalPageItems = new List<PageItem>();
      List<DetailItem> detailItems = new List<DetailItem>();
      foreach (var item in items)
      {
        GroupItem groupItem = item as GroupItem;
        if (groupItem != null && !groupItem.IsSystemGroupItem)
        {
          groupItems.Add(groupItem);
          continue;
        }
      }
      foreach (var item in items)
      {
        PageItem pageItem = item as PageItem;
        if (pageItem != null)
        {
          if (pageItem.InSystemGroup)
          {
            systemPageItems.Add(pageItem);
          }
          else
          {
            // A page whose group is itself being deleted needs no separate membership removal.
            if (!groupItems.Contains(pageItem.GroupItem))
            {
              normalPageItems.Add(pageItem);
            }
          }
          continue;
        }
      }
      foreach (var item in items)
      {
        DetailItem detailItem = item as DetailItem;
        if (detailItem != null && systemPageItems.FindIndex(x => x.PageViewSerialNumber == detailItem.PageViewSerialNumber) < 0 && detailItems.FindIndex(x => x.DetailId == detailItem.DetailId) < 0)
        {
          detailItems.Add(detailItem);
        }
      }
      
      int systemPageItemsCount = systemPageItems.Count;
      if (systemPageItemsCount > 0)
      {
        string question = (1 == systemPageItemsCount) ? Localization.LocalizeString("Permanently delete the selected layout?", 1494) :
                                         Localization.LocalizeString("Permanently delete the selected layouts?", 1495);
        string title = (1 == systemPageItemsCount) ? Localization.LocalizeString("Delete Layout", 1497) :
                                         Localization.LocalizeString("Delete Layouts", 1498);
        // Any answer other than Yes cancels the whole delete, including group, detail and
        // membership changes.
        if (Dialogs.ShowMessage(question, title, ShowMessageButton.YesNo, ShowMessageIcon.Warning) != ShowMessageResult.Yes)
        {
          return;
        }
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        if (systemPageItemsCount > 0)
        {
          RhinoPageView[] systemPageViews = systemPageItems.Select(x => x.PageView).ToArray();

          // close the selected pageViews
          if (HostUtils.RunningOnWindows)
          {
            foreach (RhinoPageView pageView in systemPageViews)
            {
              pageView?.Close();
            }
          }
          else
          {
            // Outside Windows, layouts that are not active are closed directly. The active one is
            // made current and closed through _-CloseViewport, with its serial passed to
            // _-SetActiveLayout.
            RhinoView activeView = doc.Views.ActiveView;
            uint activeViewSerialNumber = (uint)(activeView?.RuntimeSerialNumber ?? 0);
            RhinoPageView activePageView = null;
            foreach (RhinoPageView pageView in systemPageViews)
            {
              if (pageView is not null)
              {
                if (pageView.RuntimeSerialNumber == activeViewSerialNumber)
                {
                  activePageView = pageView;
                }
                else
                {
                  pageView.Close();
                }
              }
            }
            if (activePageView != null)
            {
              RhinoApp.RunScript($"! _NoEcho _-SetActiveLayout {activePageView.RuntimeSerialNumber}", false);
              RhinoApp.RunScript("! _NoEcho _-CloseViewport _Yes", false);
            }
          }
        }
        if (groupItems.Count>0 || detailItems.Count>0)
        {
          string description = Localization.LocalizeString("Layout panel - deleted", 3373);
          // Group and detail deletes share one undo step; layout closing and membership removals
          // run outside it.
          using (new RhinoDocUndoRecord(doc, description))
          {
            PageViewGroup[] pageViewGroups = groupItems.Select(x => x.PageGroup).ToArray();
            foreach (var pageViewGroup in pageViewGroups)
            {
              doc.PageViewGroups.Delete(pageViewGroup);
            }

            DetailViewObject[] detailObjects = detailItems.Select(x => x.DetailObject).ToArray(); 
            foreach (var detailObject in detailObjects)
            {
              doc.Objects.Delete(detailObject);
            }

            doc.Views.Redraw();
          }
        }
        if (normalPageItems.Count>0)
        {
          foreach (var pageItem in normalPageItems)
          {
            pageItem.PageView?.RemoveFromPageViewGroup(pageItem.GroupItem.Index);
          }
        }
        // The selection is cleared before the rebuild, so FillCollection has nothing stale to
        // restore.
        SelectedItems = Enumerable.Empty<object>();
        SelectedPageView = Enumerable.Empty<int>();
        FillCollection();
      }
    }

    /// <summary>
    /// Runs _Detail _Add only when a layout is the active view.
    /// </summary>
    public void CreateNewDetail()
    {
      if (PageViewIsActiveView)
      {
        RhinoApp.RunScript("! _NoEcho _Detail _Add", false);
      }
    }

    /// <summary>
    /// With justTest set, this only reports whether a move is possible; MoveUpEnabled and
    /// MoveDownEnabled use that mode. Groups move as groups, and pages move within their shared
    /// parent.
    /// </summary>
    public bool MoveLayoutItemsUpDown(bool moveUp, bool justTest)
    {
      if (!GetSelectedDragDropItems(out List<GroupItem> selectedGroups,
                                    out List<PageItem> selectedPages,
                                    out GroupItem parentGroup))
      {
        return false;
      }

      if (selectedGroups.Count > 0)
      {
        return MoveGroupItemsUpDown(selectedGroups.ToArray(), moveUp, justTest);
      }

      return selectedPages.Count > 0 && parentGroup != null && MovePageItemsUpDown(selectedPages.ToArray(), parentGroup, moveUp, justTest);
    }

    /// <summary>
    /// The system group is ordered by page number, so moving renumbers layouts. Other groups are
    /// ordered by per-group sort indices.
    /// </summary>
    private bool MovePageItemsUpDown(PageItem[] selectedPageItems, GroupItem parentGroup, bool moveUp, bool justTest)
    {
      RhinoDoc doc = Document;
      if (doc == null || selectedPageItems == null || selectedPageItems.Length == 0 || parentGroup == null || parentGroup.Count == 0)
        return false;

      if (parentGroup.IsSystemGroupItem)
      {
        return MovePageItemsUpDownByPageNumber(selectedPageItems, parentGroup, moveUp, justTest);
      }
      return MovePageItemsUpDownInGroup(selectedPageItems, parentGroup, moveUp, justTest);
    }

    /// <summary>
    /// Each page gets its list position as its sort index in this group. A missing view is skipped,
    /// but its index is still used. Example: [P3, P1, P2] gives P3 index 0, P1 index 1, P2 index 2.
    /// </summary>
    private void ApplyGroupOrder(GroupItem groupItem, IList<PageItem> orderedItems)
    {
      int groupIndex = groupItem.Index;
      for (int sortIndex = 0; sortIndex < orderedItems.Count; sortIndex++)
      {
        RhinoPageView pageView = orderedItems[sortIndex].PageView;
        if (pageView != null)
        {
          pageView.SetPageViewGroupSortIndex(groupIndex, sortIndex);
        }
      }
    }

    /// <summary>
    /// The selection moves as a block: it is refused when the topmost selected page is already
    /// first (up) or the bottommost already last (down). Each selected page then swaps one step,
    /// top to bottom when moving up and bottom to top when moving down, so neighbours keep their
    /// order. Example: [A, B, C, D] with B and D selected, moving up, gives [B, A, D, C]. Undo is
    /// recorded before the new order is written.
    /// </summary>
    private bool MovePageItemsUpDownInGroup(PageItem[] selectedPageItems, GroupItem parentGroup, bool moveUp, bool justTest)
    {
      List<PageItem> allPages = parentGroup.Children.OfType<PageItem>().ToList();
      if (allPages.Count == 0)
      {
        return false;
      }

      HashSet<PageItem> selectedSet = new HashSet<PageItem>(selectedPageItems);
      List<PageItem> orderedSelected = allPages.Where(x => selectedSet.Contains(x)).ToList();
      if (orderedSelected.Count == 0)
      {
        return false;
      }

      if (moveUp)
      {
        if (allPages.First() == orderedSelected.First())
          return false;
      }
      else if (allPages.Last() == orderedSelected.Last())
      {
        return false;
      }

      if (justTest)
      {
        return true;
      }

      if (moveUp)
      {
        foreach (PageItem pageItem in orderedSelected)
        {
          int index = allPages.IndexOf(pageItem);
          if (index > 0)
          {
            allPages.RemoveAt(index);
            allPages.Insert(index - 1, pageItem);
          }
        }
      }
      else
      {
        for (int i = orderedSelected.Count - 1; i >= 0; i--)
        {
          PageItem pageItem = orderedSelected[i];
          int index = allPages.IndexOf(pageItem);
          if (index < allPages.Count - 1)
          {
            allPages.RemoveAt(index);
            allPages.Insert(index + 1, pageItem);
          }
        }
      }

      RecordLayoutOrderUndo(Document);
      using (new PauseRhinoEventHandlersLayouts(this))
      {
        ApplyGroupOrder(parentGroup, allPages);
        FillCollection();
        return true;
      }
    }

    /// <summary>
    /// Refused when the first or last child already is the lowest or highest selected page. Old
    /// page numbers are read before any assignment, so each selected page gets its own original
    /// number minus or plus one. Example: pages 2 and 3 moving up are assigned 1 and then 2. Moving
    /// down assigns from the highest page first.
    /// </summary>
    private bool MovePageItemsUpDownByPageNumber(PageItem[] selectedPageItems, GroupItem parentGroup, bool moveUp, bool justTest)
    {
      PageItem[] orderedItems = selectedPageItems.OrderBy(x => x.PageNumber).ToArray();

      if (moveUp)
      {
        PageItem firstItem = parentGroup.Children.First() as PageItem;
        if (firstItem == null || firstItem == orderedItems.First())
          return false;
      }
      else
      {
        PageItem lastItem = parentGroup.Children.Last() as PageItem;
        if (lastItem == null || lastItem == orderedItems.Last())
          return false;
      }

      if (justTest)
      {
        return true;
      }

      List<RhinoPageView> pageViews = orderedItems.Select(x => x.PageView).ToList();
      List<int> pageNumbers = pageViews.Select(x => x.PageNumber).ToList();

      RecordLayoutOrderUndo(Document);
      using (new PauseRhinoEventHandlersLayouts(this))
      {
        if (moveUp)
        {
          for (int i = 0; i < pageViews.Count; i++)
          {
            RhinoPageView pageView = pageViews[i];
            if (pageView != null)
            {
              pageView.PageNumber = pageNumbers[i] - 1;
            }
          }
        }
        else
        {
          for (int i = pageNumbers.Count - 1; i >= 0; i--)
          {
            RhinoPageView pageView = pageViews[i];
            if (pageView != null)
            {
              pageView.PageNumber = pageNumbers[i] + 1;
            }
          }
        }
        FillCollection();
        return true;
      }
    }

    /// <summary>
    /// The first root item is skipped when finding the top, so a group can move up only as far as
    /// index 1; moving down stops at the last root item. Groups move one slot each, in SortIndex
    /// order for up and reversed for down. The tree order is then written to the document with
    /// undo.
    /// </summary>
    private bool MoveGroupItemsUpDown(GroupItem[] selectedGroupItems, bool moveUp, bool justTest)
    {
      RhinoDoc doc = Document;
      if (doc == null || selectedGroupItems == null || selectedGroupItems.Length == 0)
        return false;

      GroupItem[] orderedGroups = selectedGroupItems.OrderBy(x => x.PageGroup.SortIndex).ToArray();

      if (moveUp)
      {
        GroupItem firstGroup = LayoutItemCollection.Skip(1).First() as GroupItem;
        if (firstGroup == null || firstGroup == orderedGroups.First())
          return false;
      }
      else
      {
        GroupItem lastGroup = LayoutItemCollection.Last() as GroupItem;
        if (lastGroup == null || lastGroup == orderedGroups.Last())
          return false;
      }

      if (justTest)
      {
        return true;
      }

      if (moveUp)
      {
        for (int i = 0; i < orderedGroups.Length; i++)
        {
          GroupItem groupItem = orderedGroups[i];
          if (groupItem != null)
          {
            int index = LayoutItemCollection.IndexOf(groupItem);
            LayoutItemCollection.Move(index, index - 1);
          }
        }
      }
      else
      {
        for (int i = orderedGroups.Length - 1; i >= 0; i--)
        {
          GroupItem groupItem = orderedGroups[i];
          if (groupItem != null)
          {
            int index = LayoutItemCollection.IndexOf(groupItem);
            LayoutItemCollection.Move(index, index + 1);
          }
        }
      }

      ReloadData();
      UpdatePageGroupSortIndices(true);
      return true;
    }

    #region layout item drag and drop
    public bool CanDragSelectedItems()
    {
      return GetSelectedDragDropItems(out List<GroupItem> selectedGroups,
                                      out List<PageItem> selectedPages,
                                      out GroupItem parentGroup);
    }

    /// <summary>
    /// Returns the drag effect and a localized description. Over a non-system group, pages are
    /// copied or moved into it. Otherwise, if the target item suits an insert, the drag info is
    /// switched to insert mode and checked as an insert; when that also yields None, Position is
    /// put back to Over. Same-group page inserts and group inserts are moves. Inserts into another
    /// non-system group copy or move unless a selected page is already a member.
    /// </summary>
    public DragEffects CanDropSelectedItems(TreeGridViewDragInfo info, bool copyItems, out string description)
    {
      description = null;
      DragEffects rc = DragEffects.None;

      if ((info == null) || ((info.Item == null) && (info.Parent == null)))
      {
        return rc;
      }

      if (!GetSelectedDragDropItems(out List<GroupItem> selectedGroups, 
                                    out List<PageItem> selectedPages, 
                                    out GroupItem parentGroup))
      {
        return rc;
      }

      bool restrictToInsert = false;

      if (info.Position == GridDragPosition.Over)
      {
        rc = CanDropOverGroup(info, copyItems, selectedPages, parentGroup, out description);
        if (rc != DragEffects.None)
          return rc;

        if (!CanInsertAtItem(info, selectedGroups, selectedPages))
        {
          return rc;
        }

        info.RestrictToInsert();
        restrictToInsert = true;
      }

      if ((selectedPages.Count > 0) && (parentGroup != null))
      {
        if (info.Item is PageItem infoPageItem)
        {
          if (infoPageItem.GroupItem is GroupItem infoParentGroup)
          {
            if (infoParentGroup == parentGroup)
            {
              description = (selectedPages.Count > 1) ? Localization.LocalizeString("Move Layouts", 2055) :
                                                        Localization.LocalizeString("Move Layout", 2056);
              rc = DragEffects.Move;
            }
            else if (!infoParentGroup.IsSystemGroupItem)
            {
              bool pageExists = false;
              foreach (PageItem pageItem in selectedPages)
              {
                if (infoParentGroup.IsMember(pageItem.PageViewSerialNumber))
                {
                  pageExists = true;
                  break;
                }
              }
              if (!pageExists)
              {
                // Pages from the system group are always copied, because layouts cannot leave it;
                // the copy modifier also forces a copy.
                if (parentGroup.IsSystemGroupItem || copyItems)
                {
                  description = Localization.LocalizeString("Copy to Group", 3607);
                  rc = DragEffects.Copy;
                }
                else
                {
                  description = Localization.LocalizeString("Move to Group", 3608);
                  rc = DragEffects.Move;
                }
              }
            }
          }
        }
      }    
      else if (selectedGroups.Count > 0 && info.Item is GroupItem)
      {
        // A group insert is refused only for After at InsertIndex 0.
        if (info.Position != GridDragPosition.After || info.InsertIndex != 0)
        {
          description = (selectedGroups.Count > 1) ? Localization.LocalizeString("Move Groups", 2057) :
                                                    Localization.LocalizeString("Move Group", 2058);
          rc = DragEffects.Move;
        }
      }

      if (((rc == DragEffects.None)) && restrictToInsert)
      {
        info.Position = GridDragPosition.Over;
      }   
      return rc;
    }

    /// <summary>
    /// Gives a copy or move only for pages dropped onto a non-system group where none of the pages
    /// is already a member.
    /// </summary>
    private static DragEffects CanDropOverGroup(TreeGridViewDragInfo info, bool copyItems, List<PageItem> selectedPages, GroupItem parentGroup, out string description)
    {
      description = null;

      if (info.Item is not null)
      {
        GroupItem infoGroupItem = info.Item as GroupItem;
        if (infoGroupItem != null && !infoGroupItem.IsSystemGroupItem && (selectedPages.Count > 0) && (parentGroup != null))
        {
          foreach (PageItem pageItem in selectedPages)
          {
            if (infoGroupItem.IsMember(pageItem.PageViewSerialNumber))
            {
              return DragEffects.None;
            }
          }
          if (parentGroup.IsSystemGroupItem || copyItems)
          {
            description = Localization.LocalizeString("Copy to Group", 3607);
            return DragEffects.Copy;
          }
          description = Localization.LocalizeString("Move to Group", 3608);
          return DragEffects.Move;
        }

      }
      return DragEffects.None;
    }

    /// <summary>
    /// Pages may be inserted only among pages, and groups only among groups.
    /// </summary>
    private static bool CanInsertAtItem(TreeGridViewDragInfo info, List<GroupItem> selectedGroups, List<PageItem> selectedPages)
    {
      if (selectedPages.Count > 0)
      {
        return (info.Item is PageItem);
      }

      if (selectedGroups.Count > 0)
      {
        return (info.Item is GroupItem);
      }

      return false;
    }

    /// <summary>
    /// CanDropSelectedItems may call info.RestrictToInsert or reset info.Position, so the branch
    /// below reads Position after that check.
    /// </summary>
    public void DropSelectedItems(TreeGridViewDragInfo info, bool copyItems)
    {
      if (info == null)
        return;

      if (CanDropSelectedItems(info, copyItems, out string description) == DragEffects.None)
        return;

      if (info.Position == GridDragPosition.Over)
      {
        DropSelectedItemsOver(info, copyItems);
      }
      else
      {
        DropSelectedItemsInsert(info, copyItems);
      }
    }

    /// <summary>
    /// Expands the target group in both the tree and the document, then adds the pages in the order
    /// they appear in the source group. For a move out of a non-system group it also removes them
    /// from the source. After the rebuild, the moved pages are selected under the target group.
    /// </summary>
    private void DropSelectedItemsOver(TreeGridViewDragInfo info, bool copyItems)
    {
      if (CanDropSelectedItems(info, copyItems, out string description) == DragEffects.None)
        return;

      RhinoDoc doc = Document;
      if (doc == null)
        return;

      if (!GetSelectedDragDropItems(out List<GroupItem> selectedGroups,
                                    out List<PageItem> selectedPages,
                                    out GroupItem parentGroup))
      {
        return;
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        if (info.Item != null)
        {
          GroupItem groupItem = info.Item as GroupItem;
          if (groupItem is not null && !groupItem.IsSystemGroupItem && selectedPages.Count > 0 && parentGroup != null)
          {
            if (!groupItem.Expanded)
            {
              groupItem.Expanded = true;
              groupItem.PageGroup.IsExpanded = true;
            }

            List<uint> insertedSerialNumbers = new List<uint>();
            int groupIndex = groupItem.Index;
            foreach(PageItem pageItem in OrderBySourceDisplay(selectedPages, parentGroup))
            {
              RhinoPageView pageView = pageItem.PageView;
              if (pageView != null)
              {
                pageView.AddToPageViewGroup(groupIndex);
                insertedSerialNumbers.Add(pageView.RuntimeSerialNumber);
                if (!copyItems && !parentGroup.IsSystemGroupItem)
                {
                  pageView.RemoveFromPageViewGroup(parentGroup.Index);
                }
              }
            }

            FillCollection();
            SelectMovedPageRows(groupItem.Id, insertedSerialNumbers);
          }
        }
      }
    }

    /// <summary>
    /// Pages not found under the group are left out; an empty result clears the row selection.
    /// </summary>
    private void SelectMovedPageRows(Guid groupId, IEnumerable<uint> serialNumbers)
    {
      List<int> rows = new List<int>();
      foreach (uint pageViewSerialNumber in serialNumbers)
      {
        int row = LayoutItemCollection.FindPageItemRow(groupId, pageViewSerialNumber);
        if (row >= 0)
        {
          rows.Add(row);
        }
      }
      SelectedPageView = rows.Count > 0 ? rows : Array.Empty<int>();
    }

    /// <summary>
    /// Three page cases, then groups. A page dropped into another non-system group is inserted
    /// there at the drop index. A page reordered in the system group is renumbered. A page
    /// reordered in any other group gets new sort indices. Selected groups are moved in the root
    /// collection and their order written back. Only a cross-group page insert reselects rows
    /// afterwards.
    /// </summary>
    private void DropSelectedItemsInsert(TreeGridViewDragInfo info, bool copyItems)
    {
      if (CanDropSelectedItems(info, copyItems, out string description) == DragEffects.None)
        return;

      RhinoDoc doc = Document;
      if (doc == null)
        return;

      if (!GetSelectedDragDropItems(out List<GroupItem> selectedGroups,
                                    out List<PageItem> selectedPages,
                                    out GroupItem parentGroup))
      {
        return;
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        Guid targetGroupId = Guid.Empty;
        List<uint> movedSerialNumbers = null;
        if (selectedPages.Count > 0 && parentGroup != null)
        {
          GroupItem infoParentGroup = (info.Item as PageItem)?.GroupItem;
          if (infoParentGroup is not null && !infoParentGroup.IsSystemGroupItem && (infoParentGroup != parentGroup))
          {
            movedSerialNumbers = InsertPagesIntoGroup(infoParentGroup, selectedPages, parentGroup, info.InsertIndex, copyItems);
            targetGroupId = infoParentGroup.Id;
          } 
          else if (parentGroup.IsSystemGroupItem)
          {
            RecordLayoutOrderUndo(Document);
            // The index is clamped to a real child, and insertAtEnd marks a drop past the last
            // one. Example: with 5 children and InsertIndex 5, the index becomes 4, insertAtEnd is
            // true, and the first page goes after the last child's number.
            int insertIndex = Rhino.RhinoMath.Clamp(info.InsertIndex, 0, parentGroup.Count -1);
            bool insertAtEnd = info.InsertIndex >= parentGroup.Count;
            if (parentGroup.Children[insertIndex] is PageItem insertPage)
            {
              RhinoPageView insertPageView = insertPage.PageView;
              if (insertPageView is not null)
              {
                int pageNumber = insertPageView.PageNumber;
                if (insertAtEnd)
                {
                  pageNumber++;
                }
                foreach (PageItem pageItem in selectedPages)
                {
                  RhinoPageView pageView = pageItem.PageView;
                  if (pageView is not null)
                  {
                    // A page that moves to a higher number first leaves a gap above the target, so
                    // the target number drops by one. Example: page 2 dropped before page 5 is
                    // given 4, and the next selected page gets 5.
                    if (pageNumber > pageView.PageNumber)
                    {
                      pageNumber--;
                    }
                    pageView.PageNumber = pageNumber;
                    pageNumber++;
                  }
                }
              }
            }
          }
          else
          {
            RecordLayoutOrderUndo(Document);
            ReorderGroupByInsert(parentGroup, selectedPages, info.InsertIndex);
          }
        }
        else if (selectedGroups.Count > 0)
        {
          // Index 0 is excluded by the clamp, so groups are never inserted before the first root
          // item. Incrementing insertIndex keeps several dropped groups in their original order.
          int insertIndex = Rhino.RhinoMath.Clamp(info.InsertIndex, 1, LayoutItemCollection.Count-1);
          bool insertAtEnd = info.InsertIndex >= LayoutItemCollection.Count;
          foreach (GroupItem groupItem in selectedGroups)
          {
            int groupIndex = LayoutItemCollection.IndexOf(groupItem);
            if (insertAtEnd)
            {
              // doing this work around due to problem in mac version of Eto.Form.GridView that has problem shifting to bottom
              LayoutItemCollection.Remove(groupItem);
              LayoutItemCollection.Add(groupItem);
            }
            else
            {
              LayoutItemCollection.Move(groupIndex, insertIndex++);
            }
          }

          UpdatePageGroupSortIndices(true);
        }
        FillCollection();
        if (movedSerialNumbers is not null)
        {
          SelectMovedPageRows(targetGroupId, movedSerialNumbers);
        }
      }
    }

    /// <summary>
    /// The anchor is the first unselected page at or after insertIndex. Selected pages are removed
    /// and reinserted before the anchor, or at the end when there is none, including for a negative
    /// index. Example: [A, B, C, D], A selected, insertIndex 3: the anchor is D, which gives [B, C,
    /// A, D].
    /// </summary>
    private void ReorderGroupByInsert(GroupItem parentGroup,
                                      List<PageItem> selectedPages, 
                                      int insertIndex)
    {
      List<PageItem> allPages = parentGroup.Children.OfType<PageItem>().ToList();
      if (allPages.Count == 0)
      {
        return;
      }

      HashSet<PageItem> selectedSet = new HashSet<PageItem>(selectedPages);

      PageItem insertAnchor = null;
      for (int i = insertIndex; i >= 0 && i < allPages.Count; i++)
      {
        if (!selectedSet.Contains(allPages[i]))
        {
          insertAnchor = allPages[i];
          break;
        }
      }

      List<PageItem> orderedSelected = allPages.Where(x => selectedSet.Contains(x)).ToList();
      allPages.RemoveAll(x => selectedSet.Contains(x));

      int targetIndex = (insertAnchor is not null) ? allPages.IndexOf(insertAnchor) : allPages.Count;
      if (targetIndex < 0)
      {
        targetIndex = allPages.Count;
      }

      allPages.InsertRange(targetIndex, orderedSelected);
      ApplyGroupOrder(parentGroup, allPages);
    }

    /// <summary>
    /// Returns the selected pages in the order they appear in the source group's children; selected
    /// items that are not children of that group are dropped.
    /// </summary>
    private static List<PageItem> OrderBySourceDisplay(List<PageItem> selectedPages, GroupItem sourceGroup)
    {
      if (sourceGroup is null)
      {
        return selectedPages;
      }
      HashSet<PageItem> selectedSet = new HashSet<PageItem>(selectedPages);
      return sourceGroup.Children.OfType<PageItem>().Where(x => selectedSet.Contains(x)).ToList();
    }

    /// <summary>
    /// The target order is kept as page serials. The insert point is the serial at insertIndex, or
    /// the end, using 0 to mean "no anchor". Pages already in the target, and repeats, are skipped.
    /// Each new page joins the target group and, for a move out of a non-system group, leaves the
    /// source. Sort indices 0..n-1 are then rewritten for the whole target. Example: [s1, s2, s3]
    /// with s7 at index 1 gives [s1, s7, s2, s3]. Returns the serials actually inserted.
    /// </summary>
    private List<uint> InsertPagesIntoGroup(GroupItem targetGroup,
                                            List<PageItem> selectedPages,
                                            GroupItem sourceGroup,
                                            int insertIndex,
                                            bool copyItems)
    {
      int targetGroupIndex = targetGroup.Index;
      if (targetGroupIndex < 0)
      {
        return new List<uint>();
      }

      if (!targetGroup.Expanded)
      {
        targetGroup.Expanded = true;
        targetGroup.PageGroup.IsExpanded = true;
      }

      List<uint> targetOrder = targetGroup.Children.OfType<PageItem>().Select(x => x.PageViewSerialNumber).ToList();
      uint insertSerialNumber = (insertIndex >= 0 && insertIndex < targetOrder.Count) ? targetOrder[insertIndex] : 0;

      List<uint> insertedSerialNumbers = new List<uint>();
      foreach (PageItem pageItem in OrderBySourceDisplay(selectedPages, sourceGroup))
      {
        uint serial = pageItem.PageViewSerialNumber;
        if (!targetOrder.Contains(serial) && !insertedSerialNumbers.Contains(serial))
        {
          insertedSerialNumbers.Add(serial);
        }
      }

      if (insertedSerialNumbers.Count == 0)
      {
        return insertedSerialNumbers;
      }

      foreach (uint serial in insertedSerialNumbers)
      {
        if (RhinoView.FromRuntimeSerialNumber(serial) is RhinoPageView pageView)
        {
          pageView.AddToPageViewGroup(targetGroupIndex);
          if (!copyItems && !sourceGroup.IsSystemGroupItem)
          {
            pageView.RemoveFromPageViewGroup(sourceGroup.Index);
          }
        }
      }

      int insertAt = insertSerialNumber != 0 ? targetOrder.IndexOf(insertSerialNumber) : targetOrder.Count;
      if (insertAt < 0)
      {
        insertAt = targetOrder.Count;
      }
      targetOrder.InsertRange(insertAt, insertedSerialNumbers);

      for (int sortIndex = 0; sortIndex < targetOrder.Count; sortIndex++)
      {
        if (RhinoView.FromRuntimeSerialNumber(targetOrder[sortIndex]) is RhinoPageView pageView)
        {
          pageView.SetPageViewGroupSortIndex(targetGroupIndex, sortIndex);
        }
      }

      return insertedSerialNumbers;
    }

    #endregion

    /// <summary>
    /// Only the document group's IsExpanded is written, inside an undo record; the system group has
    /// no document group and is only redrawn. The redraw happens in every case.
    /// </summary>
    public void ChangePageGroupExpanded(GroupItem groupItem, bool setExpanded)
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      if (groupItem is null)
        return;

      string description = setExpanded ? Localization.LocalizeString("Layout group - expanded", 2059) : Localization.LocalizeString("Layout group - collapsed", 2060) ;

      if (!groupItem.IsSystemGroupItem)
      {
        using (new PauseRhinoEventHandlersLayouts(this))
        {
          using (new RhinoDocUndoRecord(doc, description))
          {
            PageViewGroup group = groupItem.PageGroup;
            if (group != null && !group.IsDeleted)
            {
              if (group.IsExpanded != setExpanded)
              {
                group.IsExpanded = setExpanded;
              }
            }
          }
        }
      }

      ReloadData();
    }

    /// <summary>
    /// Uses all groups or the selected ones. A non-system group's item flag is set only when the
    /// document flag actually changes; the system group only has its item flag set. All changes
    /// share one undo step.
    /// </summary>
    public void ChangePageGroupExpanded(bool setExpanded, bool allGroups)
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      GroupItem[] selectedGroups = allGroups ? LayoutItemCollection.AllGroupItems() : GetSelectedGroupItems();

      string description = setExpanded ? Localization.LocalizeString("Layout group - expanded", 2061) : Localization.LocalizeString("Layout group - collapsed", 2062) ;

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        using (new RhinoDocUndoRecord(doc, description))
        {
          foreach (var groupItem in selectedGroups)
          {
            if (!groupItem.IsSystemGroupItem)
            {
              var pgroup = groupItem.PageGroup;
              if (pgroup != null && !pgroup.IsDeleted)
              {
                if (pgroup.IsExpanded != setExpanded)
                {
                  pgroup.IsExpanded = setExpanded;
                  groupItem.Expanded = setExpanded;
                }
              }
            }
            else
            {
              groupItem.Expanded = setExpanded;
            }
          }

          ReloadData();
        }
      }
    }

    /// <summary>
    /// Blank, unchanged or invalid names restore the item's displayed name; an invalid name also
    /// shows a warning. Otherwise an undo event holding the old name and description is added
    /// before the rename. Every item for that layout is then refreshed, since it can appear in
    /// several groups.
    /// </summary>
    public void ChangePageViewName(PageItem pageItem)
    {
      if (pageItem is null)
      {
        return;
      }

      RhinoPageView pageView = pageItem.PageView;
      if (pageView is null)
      {
        return;
      }

      string name = pageItem.DisplayName?.Trim();
      if (string.IsNullOrEmpty(name))
      {
        ResetItemDisplayName(pageItem);
        return;
      }

      if (string.Equals(pageView.PageName, name, StringComparison.Ordinal))
      {
        ResetItemDisplayName(pageItem);
        return;
      }

      if (!ModelComponent.IsValidComponentName(name))
      {
        ResetItemDisplayName(pageItem);
        string msg = Localization.LocalizeString("The layout name you specified is not valid.\nSpecify a different layout name.", 2063);
        string title = Localization.LocalizeString("Rename Layout", 2361);
        MessageBox.Show(RhinoEtoApp.MainWindow, msg, title, MessageBoxType.Warning);
        return;
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        RhinoDoc doc = pageView.Document;
        
        string description = Localization.LocalizeString("Layout - change name", 5630);
        using (new RhinoDocUndoRecord(doc, description))
        {
          AddPageViewUndoEvent(doc, pageView, description);
          
          pageView.PageName = name;
          
          foreach (var item in LayoutItemCollection.PageItems(pageView.RuntimeSerialNumber))
          {
            ResetItemDisplayName(item);
          }
        }
      }
    }

    /// <summary>
    /// Deleted or reference groups are not renamed. A name already used by another group is
    /// refused, while the group's own current name is not a conflict. The change is made by copying
    /// the group, changing the name and passing the copy to Modify.
    /// </summary>
    public void ChangePageGroupName(GroupItem groupItem)
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      PageViewGroup group = groupItem?.PageGroup;
      if (group == null || group.IsDeleted || group.IsReference)
        return;

      string name = groupItem.DisplayName?.Trim();

      if (string.IsNullOrEmpty(name))
      {
        ResetItemDisplayName(groupItem);
        return;
      }
      if (string.Equals(group.Name, name, StringComparison.Ordinal))
      {
        ResetItemDisplayName(groupItem);
        return;
      }

      if (!ModelComponent.IsValidComponentName(name))
      {
        ResetItemDisplayName(groupItem);
        string msg = Localization.LocalizeString("The layout group name you specified is not valid.\nSpecify a different layout group name.", 2362);
        string title = Localization.LocalizeString("Rename Layout Group", 2831);
        MessageBox.Show(RhinoEtoApp.MainWindow, msg, title, MessageBoxType.Warning);
        return;
      }

      var found_group = doc.PageViewGroups.FindName(name);
      if (found_group is not null && found_group.Id != group.Id)
      {
        ResetItemDisplayName(groupItem);
        string msg = Localization.LocalizeString("A layout group with the name you specified already exists.\nSpecify a different layout group name.", 2832);
        string title = Localization.LocalizeString("Rename Layout Group", 3271);
        MessageBox.Show(RhinoEtoApp.MainWindow, msg, title, MessageBoxType.Warning);
        return;
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Layout group - change name", 3283)))
        {
          PageViewGroup newgroup = new PageViewGroup();
          newgroup.CopyAttributesFrom(group);
          newgroup.Name = name;
          doc.PageViewGroups.Modify(newgroup, group.Id, true);

          ResetItemDisplayName(groupItem);
        }
      }
    }

    /// <summary>
    /// A null description becomes empty, and an empty description is allowed, unlike names. Only an
    /// unchanged value is refused.
    /// </summary>
    public void ChangePageViewDescription(PageItem pageItem)
    {
      if (pageItem is null)
      {
        return;
      }

      RhinoPageView pageView = pageItem.PageView;
      if (pageView is null)
      {
        return;
      }

      string description = pageItem.DisplayDescription != null ? pageItem.DisplayDescription.Trim() : string.Empty;
      if (string.Equals(pageView.Description, description, StringComparison.Ordinal))
      {
        ResetItemDisplayDescription(pageItem);
        return;
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        RhinoDoc doc = pageView.Document;
        
        string undoDescription = Localization.LocalizeString("Layout - change description", 5631);
        using (new RhinoDocUndoRecord(doc, undoDescription))
        {
          AddPageViewUndoEvent(doc, pageView, undoDescription);
          
          pageView.Description = description;
          
          foreach (var item in LayoutItemCollection.PageItems(pageView.RuntimeSerialNumber))
          {
            ResetItemDisplayDescription(item);
          }
        }
      }
    }

    /// <summary>
    /// Captures the layout's current name and description. Callers must call it before changing
    /// them, or the undo would hold the new values.
    /// </summary>
    private void AddPageViewUndoEvent(RhinoDoc doc, RhinoPageView pageView, string description)
    {
      if (doc is null || pageView is null)
      {
        return;
      }

      PageViewUndoRecord undo = new PageViewUndoRecord(pageView.RuntimeSerialNumber, pageView.PageName, pageView.Description);
      doc.AddCustomUndoEvent(description, OnPageViewUndo, undo);
    }

    /// <summary>
    /// Registers the current values as the redo step first, then restores both name and description
    /// from the record and refreshes every item for that layout. Does nothing if the layout no
    /// longer exists.
    /// </summary>
    private void OnPageViewUndo(object sender, CustomUndoEventArgs args)
    {
      if (args.Document is null || (args.Tag is not PageViewUndoRecord undo))
      {
        return;
      }

      RhinoPageView pageView = RhinoView.FromRuntimeSerialNumber(undo.SerialNumber) as RhinoPageView;
      if (pageView is null)
      {
        return;
      }

      // Add an undo record for redo
      AddPageViewUndoEvent(args.Document, pageView, args.ActionDescription);

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        pageView.PageName = undo.PageName;
        pageView.Description = undo.Description;
        foreach (var item in LayoutItemCollection.PageItems(pageView.RuntimeSerialNumber))
        {
          item.SetDisplayName();
          item.SetDisplayDescription();
        }
        ReloadData();
      }   
    }

    /// <summary>
    /// A null description becomes empty; the group is updated through a modified copy, as in
    /// ChangePageGroupName.
    /// </summary>
    public void ChangePageGroupDescription(GroupItem groupItem)
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      PageViewGroup group = groupItem?.PageGroup;
      if (group == null)
        return;

      string description = groupItem.DisplayDescription != null ? groupItem.DisplayDescription.Trim() : string.Empty;

      if (string.Equals(group.Description, description, StringComparison.Ordinal))
      {
        ResetItemDisplayDescription(groupItem);
        return;
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Layout group - change description", 3382)))
        {
          PageViewGroup newgroup = new PageViewGroup();
          newgroup.CopyAttributesFrom(group);
          newgroup.Description = description;
          doc.PageViewGroups.Modify(newgroup, group.Id, true);

          ResetItemDisplayDescription(groupItem);
        }
      }
    }

    /// <summary>
    /// Invalid or blank names silently restore the displayed name, with no message. A valid name is
    /// written to the detail's viewport and committed with CommitViewportChanges; no undo record is
    /// opened.
    /// </summary>
    public void ChangeDetailName(DetailItem detailItem)
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      DetailViewObject detailObject = detailItem?.DetailObject;
      if (detailObject == null)
      {
        ResetItemDisplayName(detailItem);
        return;
      }

      string name = detailItem.DisplayName?.Trim();
      if (string.IsNullOrEmpty(name))
      {
        ResetItemDisplayName(detailItem);
        return;
      }

      if (!ModelComponent.IsValidComponentName(name))
      {
        ResetItemDisplayName(detailItem);
        return;
      }

      using (new PauseRhinoEventHandlersLayouts(this))
      {
        detailObject.Viewport.Name = name;
        detailObject.CommitViewportChanges();
        doc.Views.Redraw();
        ResetItemDisplayName(detailItem);
      }
    }

    /// <summary>
    /// With reload set, macOS redraws just this item and other platforms redraw the whole tree.
    /// </summary>
    private void ResetItemDisplayName(LayoutTreeGridItem layoutItem, bool reload = true)
    {
      if (layoutItem is not null)
      {
        layoutItem.SetDisplayName();
        if (reload)
        {
          if (HostUtils.RunningOnOSX)
          {
            ReloadItem(layoutItem, false);
          }
          else
          {
            ReloadData();
          }
        }
      }
    }

    private void ResetItemDisplayDescription(LayoutTreeGridItem layoutItem, bool reload = true)
    {
      if (layoutItem is not null)
      {
        layoutItem.SetDisplayDescription();
        if (reload)
        {
          if (HostUtils.RunningOnOSX)
          {
            ReloadItem(layoutItem, false);
          }
          else
          {
            ReloadData();
          }
        }
      }
    }

    /// <summary>
    /// Works only with exactly one selected layout. If it is not active it is activated, and
    /// RhinoApp.Wait lets pending work finish before _LayoutProperties runs against it.
    /// </summary>
    public void ChangePageViewProperties()
    {
      PageItem[] pageItems = GetSelectedPageItems();
      if (1 == pageItems.Length)
      {
        PageItem pageItem = pageItems.FirstOrDefault();
        if (pageItem != null)
        {
          if (!pageItem.IsActiveLayout)
          {
            SetActivePageView(pageItem.PageViewSerialNumber);
            RhinoApp.Wait();
          }
          RhinoApp.RunScript("! _NoEcho _LayoutProperties", false);
        }
      }
    }

    /// <summary>
    /// Layout counts are compared before and after _ImportLayout; the tree is rebuilt only when the
    /// count changed.
    /// </summary>
    public void ImportPageViews()
    {
      RhinoDoc doc = Document;
      if (doc == null)
        return;

      RhinoPageView[] currentPageViews = doc.Views.GetPageViews();
      using (new PauseRhinoEventHandlersLayouts(this))
      {
        RhinoApp.RunScript("! _NoEcho _ImportLayout", false);

        RhinoPageView[] newPageViews = doc.Views.GetPageViews();
        if (currentPageViews.Length != newPageViews.Length)
        {
          FillCollection();
        }
      }
    }

    /// <summary>
    /// Passes the panel selection to printing through the static LayoutsPanelSelections, which is
    /// cleared before, set during, and cleared after the _Print script. Items are ordered by tree
    /// row, and items without a row are dropped. A page whose parent group is also selected is
    /// skipped, since the group covers it, and details are ignored. With nothing selected, _Print
    /// runs with the empty list.
    /// </summary>
    public void PrintPageViews()
    {
      Rhino.UI.Forms.ViewModels.PrintOptionsViewModel.LayoutsPanelSelections = new List<SelectionState>();

      LayoutTreeGridItem[] items = GetSelectedLayoutItems();

      if (items.Length == 0)
      {
        RhinoApp.RunScript("! _Print", false);
        return;
      }

      LayoutTreeGridItem[] sortedItems = items
        .Select(x => new { Item = x, Row = LayoutItemCollection.LayoutItemRow(x) })
        .Where(x => x.Row >= 0)
        .OrderBy(x => x.Row)
        .Select(x => x.Item)
        .ToArray();

      List<SelectionState> filteredStates = new List<SelectionState>();
      HashSet<Guid> includedGroupIds = new HashSet<Guid>();

      foreach (var item in sortedItems)
      {
        if (item is GroupItem groupItem)
        {
          if (includedGroupIds.Add(groupItem.Id))
          {
            filteredStates.Add(new SelectionState(groupItem));
          }
          continue;
        }

        if (item is PageItem pageItem)
        {
          GroupItem parentGroup = pageItem.GroupItem;
          if (parentGroup is null || !includedGroupIds.Contains(parentGroup.Id))
          {
            filteredStates.Add(new SelectionState(pageItem));
          }
        }
      }

      Rhino.UI.Forms.ViewModels.PrintOptionsViewModel.LayoutsPanelSelections = filteredStates;
      RhinoApp.RunScript("! _Print", false);

      Rhino.UI.Forms.ViewModels.PrintOptionsViewModel.LayoutsPanelSelections = new List<SelectionState>();
    }

    public void Help()
    {
      RhinoHelp.Show("Commands/Layouts.htm");
    }

    /// <summary>
    /// Sends the tree's group order to the document as a native int array. recordUndo chooses
    /// whether that update is undoable. Nothing happens when there are no indices.
    /// </summary>
    private void UpdatePageGroupSortIndices(bool recordUndo)
    {
      // Need to update the CRhinoPageView group indexes
      RhinoDoc doc = Document;
      if (doc != null)
      {
        int[] indices = LayoutItemCollection.GroupItemIndices;
        if (indices.Length > 0)
        {
          using (SimpleArrayInt sai = new SimpleArrayInt(indices))
          {
            IntPtr ptr_indices = sai.ConstPointer();
            UnsafeNativeMethods.CRhinoPageViewGroupTable_UpdateSortIndices(doc.RuntimeSerialNumber, ptr_indices, recordUndo);
          }
        }
      }
    }
    #endregion

    #region control enabling

    /// <summary>
    /// Re-raises every property that drives buttons and the status bar; call after any selection or
    /// tree change.
    /// </summary>
    void RaiseControlPropertyChanged()
    {
      RaisePropertyChanged(nameof(ItemsSelected));
      RaisePropertyChanged(nameof(OneItemSelected));
      RaisePropertyChanged(nameof(OnePageItemSelected));
      RaisePropertyChanged(nameof(DeletedEnabled));
      RaisePropertyChanged(nameof(RenameEnabled));
      RaisePropertyChanged(nameof(MoveUpEnabled));
      RaisePropertyChanged(nameof(MoveDownEnabled));
      RaisePropertyChanged(nameof(PageViewIsActiveView));
      RaisePropertyChanged(nameof(HaveLayoutItems));
      RaisePropertyChanged(nameof(StatusBarMessage));
    }

    public bool ItemsSelected
    {
      get
      {
        return GetSelectedLayoutItems().Length > 0;
      }
    }

    public bool OneItemSelected
    {
      get
      {
        return GetSelectedLayoutItems().Length == 1;
      }
    }

    public bool OnePageItemSelected
    {
      get
      {
        return OneItemSelected && GetSelectedPageItems().Length == 1;
      }
    }

    public bool OneDetailItemSelected
    {
      get
      {
        return OneItemSelected && GetSelectedDetailItems().Length == 1;
      }
    }

    /// <summary>
    /// Any selected system group disables delete, even when other items are selected too.
    /// </summary>
    public bool DeletedEnabled
    {
      get
      {
        return ItemsSelected && !SystemGroupItemSelected;
      }
    }

    public bool RenameEnabled
    {
      get
      {
        return OneItemSelected && !SystemGroupItemSelected;
      }
    }

    /// <summary>
    /// Every read runs the full drag-shape and move test in test-only mode; no order is changed.
    /// </summary>
    public bool MoveUpEnabled
    {
      get
      {
        return MoveLayoutItemsUpDown(true, true);
      }
    }

    public bool MoveDownEnabled
    {
      get
      {
        return MoveLayoutItemsUpDown(false, true);
      }
    }

    public bool HaveLayoutItems
    {
      get
      {
        return LayoutItemCollection.Count > 0;
      }
    }

    /// <summary>
    /// True when any selected item is the system group item.
    /// </summary>
    public bool SystemGroupItemSelected
    {
      get
      {
        LayoutTreeGridItem[] items = GetSelectedLayoutItems();
        foreach (LayoutTreeGridItem item in items)
        {
          if ((item != null) && (item is SystemGroupItem))
          {
            return true;
          }
        }
        return false;
      } 
    }

    /// <summary>
    /// True only when a document exists and its active view is a layout.
    /// </summary>
    public bool PageViewIsActiveView
    {
      get
      {
        RhinoDoc doc = Document;
        if (doc != null)
        {
          RhinoView activeView = doc.Views.ActiveView;
          if (activeView != null)
          {
            if (activeView is RhinoPageView)
            {
              return true;
            }
          }
        }
        return false;
      }
    }
    #endregion

    #region language (cached)
    /// <summary>
    /// Each of these getters looks the text up again on every read; no value is stored in this
    /// class.
    /// </summary>
    static public string Title
    {
      get
      {
        return Localization.LocalizeString("Layouts", 1493);
      }
    }

    static public string NewTooltip
    {
      get
      {
        return Localization.LocalizeString("New Layout...", 1500);
      }
    }

    static public string CopyTooltip
    {
      get
      {
        return Localization.LocalizeString("Duplicate Layout", 1543);
      }
    }

    static public string NewDetailTooltip
    {
      get
      {
        return Localization.LocalizeString("New Detail", 2865);
      }
    }

    static public string NewLayoutGroupTooltip
    {
      get
      {
        return Localization.LocalizeString("New Group", 3383);
      }
    }

    static public string DeleteTooltip
    {
      get
      {
        return Localization.LocalizeString("Delete", 1544);
      }
    }

    static public string MoveUpTooltip
    {
      get
      {
        return Localization.LocalizeString("Move Up", 1585);
      }
    }

    static public string MoveDownTooltip
    {
      get
      {
        return Localization.LocalizeString("Move Down", 1749);
      }
    }

    static public string PropertiesTooltip
    {
      get
      {
        return Localization.LocalizeString("Properties...", 1750);
      }
    }

    static public string ImportTooltip
    {
      get
      {
        return Localization.LocalizeString("Import...", 1751);
      }
    }

    static public string ExportTooltip
    {
      get
      {
        return Localization.LocalizeString("Export...", 4463);
      }
    }

    static public string HelpTooltip
    {
      get
      {
        return Localization.LocalizeString("Help", 1752);
      }
    }

    static public string PrintTooltip
    {
      get
      {
        return Localization.LocalizeString("Print", 725);
      }
    }

    static public string SearchPlaceholder
    {
      get
      {
        return Localization.LocalizeString("Search", 1753);
      }
    }

    static public string SetCurrentMenu
    {
      get
      {
        return Localization.LocalizeString("Set Current", 1754);
      }
    }

    static public string CopyMenu
    {
      get
      {
        return Localization.LocalizeString("Duplicate Layout", 1996);
      }
    }

    static public string DeleteMenu
    {
      get
      {
        return Localization.LocalizeString("Delete", 1756);
      }
    }

    static public string RenameMenu
    {
      get
      {
        return Localization.LocalizeString("Rename", 1757);
      }
    }

    static public string NewDetailMenu
    {
      get
      {
        return Localization.LocalizeString("New Detail", 2347);
      }
    }

    static public string PrintMenu
    {
      get
      {
        return Localization.LocalizeString("Print...", 2348);
      }
    }

    static public string PropertiesMenu
    {
      get
      {
        return Localization.LocalizeString("Properties...", 1758);
      }
    }

    static public string CreateMenu
    {
      get
      {
        return Localization.LocalizeString("New Layout...", 1759);
      }
    }

    static public string ListViewMenu
    {
      get
      {
        return Localization.LocalizeString("List", 1898);
      }
    }

    static public string ThumbViewMenu
    {
      get
      {
        return Localization.LocalizeString("Thumbnail", 1899);
      }
    }

    static public string NameColumnHeaderText
    {
      get
      {
        return Localization.LocalizeString("Layout", 1900);
      }
    }

    static public string SizeColumnHeaderText
    {
      get
      {
        return Localization.LocalizeString("Size", 1901);
      }
    }

    static public string DescriptionColumnHeaderText
    {
      get
      {
        return Localization.LocalizeString("Description", 3384);
      }
    }
    #endregion

    /// <summary>
    /// Redraws only the detail items whose ids are given, after refreshing their display names. It
    /// walks groups, then pages, then details, and other root items are skipped. Null or empty
    /// input does nothing. The saved selection lists are put back and announced after all items are
    /// reloaded.
    /// </summary>
    internal void ReloadDetailItemsByIds(IEnumerable<Guid> detailIds)
    {
      if (detailIds == null)
      {
        return;
      }

      HashSet<Guid> changedIds = new HashSet<Guid>(detailIds);
      if (changedIds.Count == 0)
      {
        return;
      }

      // preserve selection rows to avoid selection jumping while detail display names refresh
      List<object> savedSelectedItems = m_selected_items?.ToList();
      List<int> savedSelectedRows = m_selected_rows?.ToList();

      foreach (var rootItem in LayoutItemCollection)
      {
        if (rootItem is not GroupItem groupItem)
        {
          continue;
        }

        foreach (var childItem in groupItem.Children)
        {
          if (childItem is not PageItem pageItem)
          {
            continue;
          }

          foreach (var detailChild in pageItem.Children)
          {
            if (detailChild is not DetailItem detailItem)
            {
              continue;
            }

            if (!changedIds.Contains(detailItem.DetailId))
            {
              continue;
            }

            detailItem.SetDisplayName();
            ReloadItemRequired?.Invoke(new ReloadItemEventArgs()
            {
              Item = detailItem
            });
          }
        }
      }

      if (savedSelectedItems != null)
      {
        m_selected_items = savedSelectedItems;
        RaisePropertyChanged(nameof(SelectedItems));
      }

      if (savedSelectedRows != null)
      {
        m_selected_rows = savedSelectedRows;
        RaisePropertyChanged(nameof(SelectedPageView));
      }
    }
  }
}
