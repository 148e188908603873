// Stand-in for the CAD host's render material.
namespace Rhino.Render
{
  public class RenderMaterial
  {
    public System.Guid Id { get; set; } = System.Guid.NewGuid();
    public string Name { get; set; } = string.Empty;
    public bool DynamicIcon(System.Drawing.Size size, out System.Drawing.Bitmap bitmap, DynamicIconUsage usage) { bitmap = null; return false; }
  }
}
