// Stand-in for the CAD host's shading material of the display pipeline.
namespace Rhino.Display
{
  public class DisplayMaterial
  {
    public DisplayMaterial() { }
    public DisplayMaterial(System.Drawing.Color diffuse) { Diffuse = diffuse; }
    public System.Drawing.Color Diffuse { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
  }
}
