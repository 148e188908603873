// Stand-in for the CAD host's point-getter mouse event data.
namespace Rhino.Input.Custom
{
  public class GetPointMouseEventArgs
  {
    public Rhino.Geometry.Point3d Point { get; set; }
    public bool ShiftKeyDown { get; set; }
  }
}
