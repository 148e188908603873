// Stand-in for the CAD host's base of geometry.
namespace Rhino.Geometry
{
  public abstract class GeometryBase : Rhino.Runtime.CommonObject
  {
    public virtual GeometryBase Duplicate() => (GeometryBase)MemberwiseClone();
    /// <summary>No geometry kernel here: the geometry stays where it is.</summary>
    public virtual bool Transform(Transform xform) => true;
    /// <summary>No geometry kernel here: an empty box.</summary>
    public virtual BoundingBox GetBoundingBox(bool accurate) => BoundingBox.Empty;
    public BoundingBox GetBoundingBox(Plane plane) => GetBoundingBox(true);
    /// <summary>No geometry kernel here: the call is accepted and changes nothing.</summary>
    public bool Scale(double scaleFactor) => true;
  }
}
