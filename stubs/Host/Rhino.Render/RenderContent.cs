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
  }
}
