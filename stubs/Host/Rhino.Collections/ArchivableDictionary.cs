// Stand-in for the CAD host's dictionary of named values stored with an object.
namespace Rhino.Collections
{
  public class ArchivableDictionary
  {
    readonly System.Collections.Generic.Dictionary<string, object> m_values = new System.Collections.Generic.Dictionary<string, object>();
    public int Count => m_values.Count;
    public bool ContainsKey(string key) => m_values.ContainsKey(key);
    public bool Remove(string key) => m_values.Remove(key);
    public bool Set(string key, double value) { m_values[key] = value; return true; }
    public bool Set(string key, string value) { m_values[key] = value; return true; }
    public bool Set(string key, int value) { m_values[key] = value; return true; }
    public bool Set(string key, bool value) { m_values[key] = value; return true; }
    public bool TryGetDouble(string key, out double value) { value = 0; if (!m_values.TryGetValue(key, out var o) || !(o is double d)) return false; value = d; return true; }
    public bool TryGetString(string key, out string value) { value = null; if (!m_values.TryGetValue(key, out var o) || !(o is string s)) return false; value = s; return true; }
  }
}
