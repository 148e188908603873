// Stand-in for the CAD host's axis-aligned bounding box.
namespace Rhino.Geometry
{
  public struct BoundingBox
  {
    public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
    public Point3d Min { get; set; }
    public Point3d Max { get; set; }
    public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
    public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);
    public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
    public Point3d Center => new Point3d((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);
    public void Union(Point3d p)
    {
      if (!IsValid) { Min = p; Max = p; return; }
      Min = new Point3d(System.Math.Min(Min.X, p.X), System.Math.Min(Min.Y, p.Y), System.Math.Min(Min.Z, p.Z));
      Max = new Point3d(System.Math.Max(Max.X, p.X), System.Math.Max(Max.Y, p.Y), System.Math.Max(Max.Z, p.Z));
    }
    public void Union(BoundingBox other) { if (!other.IsValid) return; Union(other.Min); Union(other.Max); }
    public Vector3d Diagonal => Max - Min;
    public Point3d[] GetCorners() => new[] { new Point3d(Min.X, Min.Y, Min.Z), new Point3d(Max.X, Min.Y, Min.Z), new Point3d(Max.X, Max.Y, Min.Z), new Point3d(Min.X, Max.Y, Min.Z), new Point3d(Min.X, Min.Y, Max.Z), new Point3d(Max.X, Min.Y, Max.Z), new Point3d(Max.X, Max.Y, Max.Z), new Point3d(Min.X, Max.Y, Max.Z) };
    public void Inflate(double amount) { Min = new Point3d(Min.X - amount, Min.Y - amount, Min.Z - amount); Max = new Point3d(Max.X + amount, Max.Y + amount, Max.Z + amount); }
    public void MakeValid() { var min = new Point3d(System.Math.Min(Min.X, Max.X), System.Math.Min(Min.Y, Max.Y), System.Math.Min(Min.Z, Max.Z)); var max = new Point3d(System.Math.Max(Min.X, Max.X), System.Math.Max(Min.Y, Max.Y), System.Math.Max(Min.Z, Max.Z)); Min = min; Max = max; }
    /// <summary>The box around the transformed corners; false for an invalid box.</summary>
    public bool Transform(Transform xform)
    {
      if (!IsValid) return false;
      var box = Empty;
      foreach (var c in GetCorners()) box.Union(xform * c);
      Min = box.Min; Max = box.Max;
      return true;
    }
  }
}
