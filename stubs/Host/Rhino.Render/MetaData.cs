// Stand-in for the CAD host's preview metadata of a content (its preview appearance, kept as values).
namespace Rhino.Render
{
  public class MetaData
  {
    public System.Guid ContentId { get; set; }
    public double RotationX { get; set; }
    public double RotationY { get; set; }
  }
}
