// Stand-in for the CAD host's material.
namespace Rhino.DocObjects
{
  public class Material : ModelComponent
  {
    public static Material DefaultMaterial { get; } = new Material { IsDefaultMaterial = true };
    public bool IsDefaultMaterial { get; set; }
    public System.Drawing.Color PreviewColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
  }
}
