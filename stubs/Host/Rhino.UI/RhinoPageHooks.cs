// Stand-in for the CAD host's page hooks: the host's page collections, kept in memory by pointer.
namespace Rhino.UI
{
  using System;
  using System.Collections.Generic;
  public static class RhinoPageHooks
  {
    static readonly Dictionary<IntPtr, List<object>> g_collections = new Dictionary<IntPtr, List<object>>();
    static readonly Dictionary<IntPtr, ObjectPropertiesPage> g_page_pointers = new Dictionary<IntPtr, ObjectPropertiesPage>();
    static long g_next_pointer = 1;
    /// <summary>The pages added to a collection so far (the host reads its collection this way).</summary>
    public static IList<object> PagesInCollection(IntPtr collection)
      => g_collections.TryGetValue(collection, out var list) ? list : (IList<object>)new object[0];
    static void AddToCollection(IntPtr collection, object page)
    {
      if (!g_collections.TryGetValue(collection, out var list))
        g_collections[collection] = list = new List<object>();
      list.Add(page);
    }
    static readonly Dictionary<IntPtr, List<IntPtr>> g_collection_page_pointers = new Dictionary<IntPtr, List<IntPtr>>();
    static readonly Dictionary<IntPtr, Guid> g_page_ids = new Dictionary<IntPtr, Guid>();
    public static IntPtr AddNewIPropertiesPanelPageToCollection(IntPtr collection, uint documentRuntimeSerialNumber, ObjectPropertiesPage page)
    {
      AddToCollection(collection, page);
      var pointer = new IntPtr(g_next_pointer++);
      g_page_pointers[pointer] = page;
      g_page_ids[pointer] = Guid.NewGuid();
      if (!g_collection_page_pointers.TryGetValue(collection, out var pointers))
        g_collection_page_pointers[collection] = pointers = new List<IntPtr>();
      pointers.Add(pointer);
      return pointer;
    }
    /// <summary>The index-th properties page added to a collection, with its pointer and the id the host gave it; null past the end.</summary>
    public static ObjectPropertiesPage PropertiesPageAt(IntPtr collection, int index, out IntPtr pointer, out Guid pageId)
    {
      pointer = IntPtr.Zero;
      pageId = Guid.Empty;
      if (!g_collection_page_pointers.TryGetValue(collection, out var pointers) || index < 0 || index >= pointers.Count)
        return null;
      pointer = pointers[index];
      pageId = g_page_ids[pointer];
      return g_page_pointers[pointer];
    }
    /// <summary>The id the host gave a registered properties page (Guid.Empty for an unknown page).</summary>
    public static Guid PropertiesPageId(ObjectPropertiesPage page)
    {
      foreach (var pair in g_page_pointers)
        if (ReferenceEquals(pair.Value, page)) return g_page_ids[pair.Key];
      return Guid.Empty;
    }
    public static void AddNewIOptionsPageToCollection(IntPtr collection, OptionsDialogPage page, uint documentRuntimeSerialNumber, bool isModal)
      => AddToCollection(collection, page);
    public static ObjectPropertiesPage ObjectPropertiesPageFromPointer(IntPtr pointer)
      => g_page_pointers.TryGetValue(pointer, out var page) ? page : null;
    /// <summary>The pages of a collection that the host's properties panel shows for the document's selection: those whose ShouldDisplay accepts it; a page with AllObjectsMustBeSupported must accept each selected object on its own.</summary>
    public static ObjectPropertiesPage[] PagesShown(IntPtr collection, RhinoDoc doc)
    {
      var shown = new List<ObjectPropertiesPage>();
      foreach (var page in PagesInCollection(collection))
      {
        if (!(page is ObjectPropertiesPage p)) continue;
        var e = new ObjectPropertiesPageEventArgs(p, doc);
        if (!p.ShouldDisplay(e)) continue;
        if (p.AllObjectsMustBeSupported && !System.Array.TrueForAll(e.Objects, o => p.ShouldDisplay(new ObjectPropertiesPageEventArgs(p, doc, new[] { o })))) continue;
        shown.Add(p);
      }
      return shown.ToArray();
    }
  }
}
