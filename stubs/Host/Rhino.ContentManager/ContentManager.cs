// Stand-in for the CAD host's default-content restorer: it copies nothing, it only records what it was asked to restore.
namespace Rhino.ContentManager
{
  using System.Collections.Generic;
  using System.Threading;
  public class ContentManager
  {
    /// <summary>The content types restored so far, oldest first (with whether they were localized).</summary>
    public static List<KeyValuePair<ContentManagerType, bool>> Restored { get; } = new List<KeyValuePair<ContentManagerType, bool>>();
    public bool ShouldLocalize { get; set; }
    public ContentManagerType Type { get; set; }
    public CancellationToken Token { get; set; }
    public void RestoreContent()
    {
      if (Token.IsCancellationRequested)
        return;
      lock (Restored)
        Restored.Add(new KeyValuePair<ContentManagerType, bool>(Type, ShouldLocalize));
    }
  }
}
