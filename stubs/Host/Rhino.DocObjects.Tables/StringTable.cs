// Stand-in for the CAD host's document user text table: keys and values kept in memory ("section\entry" for the two-part keys).
namespace Rhino.DocObjects.Tables
{
  using System.Collections.Generic;
  public sealed class StringTable
  {
    readonly List<KeyValuePair<string, string>> m_strings = new List<KeyValuePair<string, string>>();
    internal StringTable(RhinoDoc doc) { Document = doc; }
    public RhinoDoc Document { get; }
    public int Count => m_strings.Count;
    public string GetKey(int i) => i >= 0 && i < m_strings.Count ? m_strings[i].Key : null;
    public string GetValue(int i) => i >= 0 && i < m_strings.Count ? m_strings[i].Value : null;
    public string GetValue(string key) { var i = m_strings.FindIndex(p => p.Key == key); return i < 0 ? null : m_strings[i].Value; }
    public string GetValue(string section, string entry) => GetValue(section + "\\" + entry);
    public string SetString(string key, string value)
    {
      var i = m_strings.FindIndex(p => p.Key == key);
      var old = i < 0 ? null : m_strings[i].Value;
      if (i < 0) m_strings.Add(new KeyValuePair<string, string>(key, value));
      else m_strings[i] = new KeyValuePair<string, string>(key, value);
      return old;
    }
    public string SetString(string section, string entry, string value) => SetString(section + "\\" + entry, value);
    public bool Delete(string key) => m_strings.RemoveAll(p => p.Key == key) > 0;
    public void Delete(string section, string entry) => Delete(section + "\\" + entry);
  }
}
