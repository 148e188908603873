// Stand-in for the CAD host's render content (material, environment, texture) of the render development kit: values kept in memory.
namespace Rhino.Render
{
  public class RenderContent
  {
    public System.Guid Id { get; set; } = System.Guid.NewGuid();
    public string Name { get; set; } = string.Empty;
    public RenderContent Parent { get; set; }
    /// <summary>A content with no parent is top level.</summary>
    public bool TopLevel => Parent == null;
    public RenderContent FirstChild { get; set; }
    public RenderContent NextSibling { get; set; }
    /// <summary>No renderer: no icon is drawn.</summary>
    public bool DynamicIcon(System.Drawing.Size size, out System.Drawing.Bitmap bitmap, DynamicIconUsage usage) { bitmap = null; return false; }
    public System.IntPtr CppPointer { get; } = new System.IntPtr(System.Threading.Interlocked.Increment(ref g_next_pointer));
    static long g_next_pointer;
    /// <summary>Changes whenever the content changes (set by whoever changes it).</summary>
    public uint RenderHash { get; set; }
    /// <summary>True when the document uses the content.</summary>
    public bool InUse { get; set; }
    public PreviewSceneServer NewPreviewSceneServer(SceneServerData data) => new PreviewSceneServer(data);
    /// <summary>No renderer: a blank icon of the size asked for.</summary>
    public bool Icon(System.Drawing.Size size, out System.Drawing.Bitmap bitmap) { bitmap = new System.Drawing.Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height)); return true; }
  }
}
