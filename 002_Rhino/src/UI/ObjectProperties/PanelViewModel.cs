/*
 * Keeps one properties panel in step with the native properties editor through callbacks
 * registered with native code. Load callbacks fill ViewPages and ObjectPages with PageInstance
 * objects; display callbacks split page ids into VisiblePages and HiddenPages and set Current;
 * remove callbacks drop an id; set-active callbacks change Current. Instance hooks are registered
 * with a false flag in the constructor and bound to this object. Static hooks are registered with
 * a true flag and shared, and they route each call through PropertiesEditorPanel by document
 * serial number and panel id. FunctionPointerHook keeps each delegate alive while native code
 * holds its pointer.
 */
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Rhino.UI.ObjectProperties
{
  class PanelViewModel : ViewModel, IDisposable
  {
    /// <summary>
    /// Keyed by page id and filled by LoadPagesCallbackProc; Add throws on a repeated id, and that
    /// exception is swallowed by the method's catch, so items after it in that call are not added.
    /// </summary>
    public Dictionary<Guid, PageInstance> ViewPages { get; } = new Dictionary<Guid, PageInstance>();
    public Dictionary<Guid, PageInstance> ObjectPages { get; } = new Dictionary<Guid, PageInstance>();

    /// <summary>
    /// Holds the ids from the last display call in native order; HiddenPages holds the ids in the
    /// displayed dictionary that were not in that list.
    /// </summary>
    public List<Guid> VisiblePages { get; } = new List<Guid>();
    public List<Guid> HiddenPages { get; } = new List<Guid>();

    public PanelViewModel(Guid runtimeId, RhinoDoc doc)
    {
      RuntimeId = runtimeId;
      // A null document stores serial number 0.
      DocumentRuntimeSerialNumber = doc?.RuntimeSerialNumber ?? 0u;
      SetInteropHooks();
    }

    public uint DocumentRuntimeSerialNumber { get; }

    /// <summary>
    /// Looked up on every read, so it can be null once the document is gone.
    /// </summary>
    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber);

    public Guid RuntimeId { get; }

    PageInstance m_current;

    public PageInstance Current
    {
      get => m_current;
      set => SetProperty(value, ref m_current);
    }

    string m_current_caption;

    public string CurrentCaption
    {
      // Callers never see null; an unset caption reads as empty.
      get => m_current_caption ?? string.Empty;
      set => SetProperty(value, ref m_current_caption);
    }

    public void Dispose()
    {
      ClearInteropHooks();
      // Hooks are cleared first so native code stops calling into this instance before its pages
      // are disposed.
      ClearPagesDictionaries();
    }
    private void ClearPagesDictionaries()
    {
      ClearPagesDictionary(ViewPages);
      ClearPagesDictionary(ObjectPages);
    }
    private void ClearPagesDictionary(Dictionary<Guid, PageInstance> dictionary)
    {
      // Each page disposes its Eto control before the dictionary is emptied.
      foreach (var keyValuePair in dictionary)
        keyValuePair.Value.Dispose();
      dictionary.Clear();
    }

    /// <summary>
    /// Shared by all instances: created once, reused on later SetStaticHooks calls, and freed only
    /// when no panels remain.
    /// </summary>
    static FunctionPointerHook _load_pages_hook;
    static FunctionPointerHook _display_page_hook;
    static FunctionPointerHook _remove_page_hook;
    static FunctionPointerHook _set_active_page_hook;
    /// <summary>
    /// Per-instance hooks whose delegates call this object's methods directly.
    /// </summary>
    FunctionPointerHook m_load_pages_hook;
    FunctionPointerHook m_display_page_hook;
    FunctionPointerHook m_remove_page_hook;
    FunctionPointerHook m_set_active_page_hook;

    /// <summary>
    /// The ?? reuses existing hook objects, but their pointers are re-registered under this
    /// instance's RuntimeId on every call; true marks the static registration.
    /// </summary>
    internal void SetStaticHooks()
    {
      _load_pages_hook = _load_pages_hook ?? new FunctionPointerHook(new PropertiesPanelLoadPagesCallbackHandler(sLoadPagesCallbackProc));
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPagesHook(DocumentRuntimeSerialNumber, RuntimeId, true, _load_pages_hook.Pointer);
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPlugInPagesHook(RuntimeId, true, _load_pages_hook.Pointer);

      _display_page_hook = _display_page_hook ?? new FunctionPointerHook(new PropertiesPanelDisplayPageCallbackHandler(sOnPropertiesPanelDisplayPage));
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetDisplayPageHook(RuntimeId, true, _display_page_hook.Pointer);

      _remove_page_hook = _remove_page_hook ?? new FunctionPointerHook(new SetActivePageCallbackHandler(sOnRemovePageCallback));
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetRemovePageHook(RuntimeId, true, _remove_page_hook.Pointer);

      _set_active_page_hook = _set_active_page_hook ?? new FunctionPointerHook(new SetActivePageCallbackHandler(sOnSetActivePageCallback));
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetActivePageHook(RuntimeId, true, _set_active_page_hook.Pointer);
    }

    internal void ClearStaticInteropHooks()
    {
      // Does nothing while any panel is still listed; the last one unregisters and frees the
      // shared hooks.
      if (PropertiesEditorPanel.PanelList.Count < 1)
      {
        UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPagesHook(DocumentRuntimeSerialNumber, RuntimeId, true, IntPtr.Zero);
        UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPlugInPagesHook(RuntimeId, true, IntPtr.Zero);
        UnsafeNativeMethods.RhCmn_PropertiesEditor_SetDisplayPageHook(RuntimeId, true, IntPtr.Zero);
        UnsafeNativeMethods.RhCmn_PropertiesEditor_SetRemovePageHook(RuntimeId, true, IntPtr.Zero);
        UnsafeNativeMethods.RhCmn_PropertiesEditor_SetActivePageHook(RuntimeId, true, IntPtr.Zero);

        _load_pages_hook?.Dispose();
        _load_pages_hook = null;

        _display_page_hook?.Dispose();
        _display_page_hook = null;

        _remove_page_hook?.Dispose();
        _remove_page_hook = null;

        _set_active_page_hook?.Dispose();
        _set_active_page_hook = null;
      }
    }

    private void SetInteropHooks()
    {
      // The load hook is created only if absent, while the other three hooks are replaced on each
      // call.
      if (null == m_load_pages_hook)
      {
        m_load_pages_hook = new FunctionPointerHook(new PropertiesPanelLoadPagesCallbackHandler(LoadPagesCallbackProc));
        UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPagesHook(DocumentRuntimeSerialNumber, RuntimeId, false, m_load_pages_hook.Pointer);
        UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPlugInPagesHook(RuntimeId, false, m_load_pages_hook.Pointer);
      }

      m_display_page_hook = new FunctionPointerHook(new PropertiesPanelDisplayPageCallbackHandler(OnPropertiesPanelDisplayPage));
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetDisplayPageHook(RuntimeId, false, m_display_page_hook.Pointer);

      m_remove_page_hook = new FunctionPointerHook(new SetActivePageCallbackHandler(OnRemovePageCallback));
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetRemovePageHook(RuntimeId, false, m_remove_page_hook.Pointer);

      m_set_active_page_hook = new FunctionPointerHook(new SetActivePageCallbackHandler(OnSetActivePageCallback));
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetActivePageHook(RuntimeId, false, m_set_active_page_hook.Pointer);
    }

    internal void ClearInteropHooks()
    {
      // Unregistering before disposing means native code never keeps a pointer to a freed
      // delegate.
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPagesHook(DocumentRuntimeSerialNumber, RuntimeId, false, IntPtr.Zero);
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetLoadPlugInPagesHook(RuntimeId, false, IntPtr.Zero);
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetDisplayPageHook(RuntimeId, false, IntPtr.Zero);
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetRemovePageHook(RuntimeId, false, IntPtr.Zero);
      UnsafeNativeMethods.RhCmn_PropertiesEditor_SetActivePageHook(RuntimeId, false, IntPtr.Zero);

      m_load_pages_hook?.Dispose();
      m_load_pages_hook = null;

      m_display_page_hook?.Dispose();
      m_display_page_hook = null;

      m_remove_page_hook?.Dispose();
      m_remove_page_hook = null;

      m_set_active_page_hook?.Dispose();
      m_set_active_page_hook = null;
    }

    /// <summary>
    /// These signatures define the native callback layouts that the function pointers are built
    /// from.
    /// </summary>
    internal delegate void PropertiesPanelLoadPagesCallbackHandler(Guid plugInId, uint documentSerialNumber, Guid panelId, IntPtr viewPages, IntPtr objectPages);

    internal delegate void PropertiesPanelDisplayPageCallbackHandler(uint documentSerialNumber, Guid panelId, int pageToDisplay, Guid currentPage, IntPtr uuidListOfPagesToInclude);

    internal delegate void SetActivePageCallbackHandler(uint documentSerialNumber, Guid panelId, Guid pageId);

    static void sLoadPagesCallbackProc(Guid plugInId, uint documentSerialNumber, Guid panelId, IntPtr viewPages, IntPtr objectPages)
    {
      // The static callbacks resolve the target panel by document serial and panel id; if none is
      // found, nothing happens.
      PropertiesEditorPanel.TryGetPropertiesEditorPanel(documentSerialNumber, panelId, out var theObject);
      theObject?.ViewModel?.LoadPagesCallbackProc(plugInId, documentSerialNumber, panelId, viewPages, objectPages);
    }

    void LoadPagesCallbackProc(Guid plugInId, uint documentSerialNumber, Guid panelId, IntPtr viewPages, IntPtr objectPages)
    {
      try
      {
        // An empty plug-in id marks a core load, which resets Current and replaces both
        // dictionaries; plug-in loads only append.
        var isCoreCall = plugInId == Guid.Empty;
        if (isCoreCall)
        {
          Current = null;
        }

        // The two string buffers are reused for every item; ToString copies each name out before
        // the next native call overwrites it.
        using (var pageName = new StringWrapper())
        using (var pageEnglishName = new StringWrapper())
        {
          var namePtr = pageName.NonConstPointer;
          var englishPtr = pageEnglishName.NonConstPointer;
          Guid pageId = Guid.Empty;
          var isSystemPage = false;
          var isCorePage = false;
          var isDotNet = false;
          var isStaticPage = false;
          int i = 0;
          IntPtr pointer = IntPtr.Zero;
          var relatedPage = Guid.Empty;
          if (isCoreCall)
          {
            ClearPagesDictionaries();
          }

          var pageType = PropertyPageType.Custom;

          // Native code returns IntPtr.Zero past the end: with three view pages, indices 0, 1 and
          // 2 give pointers and index 3 stops the loop.
          while ((pointer = UnsafeNativeMethods.RhCmn_PropertiesEditor_GetLoadPageItem(viewPages, i++, ref pageId, ref isSystemPage, ref isCorePage, ref isDotNet, ref isStaticPage, namePtr, englishPtr, ref pageType, ref relatedPage)) != IntPtr.Zero)
          {
            ViewPages.Add(pageId, new PageInstance(pageId, pointer, pageName.ToString(), pageEnglishName.ToString(),
              true, isSystemPage, isCorePage, isDotNet, isStaticPage, pageType, relatedPage));
          }
          // The index restarts for the object page list.
          i = 0;
          while ((pointer = UnsafeNativeMethods.RhCmn_PropertiesEditor_GetLoadPageItem(objectPages, i++, ref pageId, ref isSystemPage, ref isCorePage, ref isDotNet, ref isStaticPage, namePtr, englishPtr, ref pageType, ref relatedPage)) != IntPtr.Zero)
          {
            ObjectPages.Add(pageId, new PageInstance(pageId, pointer, pageName.ToString(), pageEnglishName.ToString(),
                false, isSystemPage, isCorePage, isDotNet, isStaticPage, pageType, relatedPage));
          }
        }
      }
      catch (System.Exception)
      {
      }
    }

    public PageInstance GetPageInstance(Guid pageId)
    {
      // ViewPages is searched first, so an id found in both returns the view page; null if found
      // in neither.
      if (!ViewPages.TryGetValue(pageId, out var flyweight))
        ObjectPages.TryGetValue(pageId, out flyweight);
      return flyweight;
    }

    public event EventHandler CurrentCollectionChanged;

    static void sOnPropertiesPanelDisplayPage(uint documentSerialNumber, Guid panelId, int pageToDisplay, Guid currentPage, IntPtr uuidListOfPagesToInclude)
    {
      PropertiesEditorPanel.TryGetPropertiesEditorPanel(documentSerialNumber, panelId, out var theObject);
      theObject?.ViewModel?.OnPropertiesPanelDisplayPage(documentSerialNumber, panelId, pageToDisplay, currentPage, uuidListOfPagesToInclude);
    }

    void OnPropertiesPanelDisplayPage(uint documentSerialNumber, Guid panelId, int pageToDisplay, Guid currentPage, IntPtr uuidListOfPagesToInclude)
    {
      var uuidList = new SimpleArrayGuid(uuidListOfPagesToInclude);

      // 0 selects the view pages; any other value selects the object pages.
      var pages = (pageToDisplay == 0) ? ViewPages : ObjectPages;

      VisiblePages.Clear();
      VisiblePages.AddRange(uuidList.ToArray());
      HiddenPages.Clear();
      // Only pages in the selected dictionary have Visible updated; pages in the other dictionary
      // keep their previous flag.
      foreach (var kvp in pages)
      {
        if (VisiblePages.Contains(kvp.Key))
        {
          kvp.Value.Visible = true;
        }
        else
        {
          HiddenPages.Add(kvp.Key);
          kvp.Value.Visible = false;
        }
      }

      // The sender passed to PagesDisplayed is the displayed dictionary, not this view model.
      PagesDisplayed?.Invoke(pages, EventArgs.Empty);

      var current = GetPageInstance(currentPage);
      // The comparison is made before assigning, so CurrentCollectionChanged fires only when the
      // instance actually changes, while the caption is refreshed every time.
      var changed = current != Current;
      Current = current;
      UpdateCurrentCaption();
      if (changed)
        CurrentCollectionChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler PagesDisplayed;
    
    /// <summary>
    /// Updates the current caption and the panel gripper text.
    /// </summary>
    private void UpdateCurrentCaption()
    {
      // A null Current gives a null caption, which CurrentCaption reads back as empty, and the
      // gripper text then shows just the formatted prefix.
      var caption = Current?.Text;
      CurrentCaption = caption;
      PropertiesEditorPanel.UpdateGripperText(RuntimeId, string.Format(Localization.LocalizeString("Properties: {0}", this, 463), caption));
    }

    static void sOnRemovePageCallback(uint documentSerialNumber, Guid panelId, Guid pageId)
    {
      PropertiesEditorPanel.TryGetPropertiesEditorPanel(documentSerialNumber, panelId, out var theObject);
      theObject?.ViewModel?.OnRemovePageCallback(documentSerialNumber, panelId, pageId);
    }

    void OnRemovePageCallback(uint documentSerialNumber, Guid panelId, Guid pageId)
    {
      {
        // The id is dropped from all four collections; the PageInstance is not disposed here and
        // Current is left unchanged.
        if (ObjectPages.ContainsKey(pageId))
          ObjectPages.Remove(pageId);
        if (ViewPages.ContainsKey(pageId))
          ViewPages.Remove(pageId);
        if (VisiblePages.Contains(pageId))
          VisiblePages.Remove(pageId);
        if (HiddenPages.Contains(pageId))
          HiddenPages.Remove(pageId);
      }
    }

    static void sOnSetActivePageCallback(uint documentSerialNumber, Guid panelId, Guid pageId)
    {
      PropertiesEditorPanel.TryGetPropertiesEditorPanel(documentSerialNumber, panelId, out var theObject);
      theObject?.ViewModel?.OnSetActivePageCallback(documentSerialNumber, panelId, pageId);
    }

    void OnSetActivePageCallback(uint documentSerialNumber, Guid panelId, Guid pageId)
    {
      // An unknown id sets Current to null, and unlike the display path this raises no
      // CurrentCollectionChanged.
      Current = GetPageInstance(pageId);
      UpdateCurrentCaption();
    }
  }

  /// <summary>
  /// Pins a delegate with a GCHandle so the function pointer handed to native code stays valid
  /// until the hook is cleared.
  /// </summary>
  class FunctionPointerHook : IDisposable
  {
    public FunctionPointerHook(System.Delegate callback)
    {
      Handle = GCHandle.Alloc(callback);
      Pointer = Marshal.GetFunctionPointerForDelegate(callback);
    }

    ~FunctionPointerHook()
    {
      // Frees the handle if Dispose was never called.
      ClearHook();
    }

    public void Dispose()
    {
      ClearHook();
    }

    private GCHandle Handle { get; }
    public IntPtr Pointer { get; private set; }

    /// <summary>
    /// Clearing frees the GCHandle allocated in the constructor once and resets Pointer.
    /// </summary>
    private void ClearHook()
    {
      // Pointer becomes zero after the first clear, so a later Dispose or the finalizer does not
      // free the handle twice.
      if (Pointer != IntPtr.Zero && Handle.IsAllocated)
        Handle.Free();
      Pointer = IntPtr.Zero;
    }
  }
}
