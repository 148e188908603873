// Stand-in for the CAD host's object of a model file.
namespace Rhino.FileIO
{
  public class File3dmObject
  {
    public Rhino.Geometry.GeometryBase Geometry { get; set; }
    public Rhino.DocObjects.ObjectAttributes Attributes { get; set; } = new Rhino.DocObjects.ObjectAttributes();
  }
}
