// Stand-in for the CAD host's per-document runtime data kept by key.
namespace Rhino.DocObjects.Tables
{
  using System;
  using System.Collections.Generic;
  public sealed class RuntimeDocumentDataTable : Dictionary<object, object>
  {
    readonly RhinoDoc m_doc;
    internal RuntimeDocumentDataTable(RhinoDoc doc) { m_doc = doc; }
    public T GetValue<T>(object key, Func<RhinoDoc, T> newT) where T : class
    {
      if (TryGetValue(key, out var value) && value is T t) return t;
      var created = newT?.Invoke(m_doc);
      if (created != null) this[key] = created;
      return created;
    }
    public T TryGetValue<T>(object key) where T : class => TryGetValue(key, out var value) ? value as T : null;
  }
}
