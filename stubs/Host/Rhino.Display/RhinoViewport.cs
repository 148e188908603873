// Stand-in for the CAD host's viewport.
namespace Rhino.Display
{
  public class RhinoViewport
  {
    public System.Guid Id { get; } = System.Guid.NewGuid();
    public string Name { get; set; } = string.Empty;
    readonly System.Collections.Specialized.NameValueCollection m_user_strings = new System.Collections.Specialized.NameValueCollection();
    public System.Collections.Specialized.NameValueCollection GetUserStrings() => new System.Collections.Specialized.NameValueCollection(m_user_strings);
    public bool SetUserString(string key, string value) { if (string.IsNullOrEmpty(key)) return false; m_user_strings[key] = value; return true; }
    public bool DeleteUserString(string key) { if (m_user_strings[key] == null) return false; m_user_strings.Remove(key); return true; }
  }
}
