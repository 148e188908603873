// Stand-in for the CAD host's 3-D vector.
namespace Rhino.Geometry
{
  public struct Vector3d
  {
    public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
    public override bool Equals(object obj) => obj is Vector3d v && v == this;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
    public Vector3d(Vector3d vector) { X = vector.X; Y = vector.Y; Z = vector.Z; }
    /// <summary>The coordinates' storage, which the UI library reaches directly (friend assembly).</summary>
    internal double m_x, m_y, m_z;
    public double X { get => m_x; set => m_x = value; }
    public double Y { get => m_y; set => m_y = value; }
    public double Z { get => m_z; set => m_z = value; }
    public static Vector3d XAxis => new Vector3d(1, 0, 0);
    public static Vector3d YAxis => new Vector3d(0, 1, 0);
    public static Vector3d ZAxis => new Vector3d(0, 0, 1);
    public static Vector3d Zero => new Vector3d(0, 0, 0);
    public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
    public double Length => System.Math.Sqrt(X * X + Y * Y + Z * Z);
    public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);
    public bool IsZero => X == 0 && Y == 0 && Z == 0;
    public bool Unitize() { var l = Length; if (l <= 0) return false; X /= l; Y /= l; Z /= l; return true; }
    public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
    public static Vector3d operator *(double t, Vector3d a) => a * t;
    public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
    public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    public static implicit operator Point3d(Vector3d v) => new Point3d(v.X, v.Y, v.Z);
    public static explicit operator Vector3d(Point3d p) => new Vector3d(p.X, p.Y, p.Z);
    /// <summary>
    /// Any index other than 0 or 1 reads and writes Z here, unlike RhinoCommon, which throws
    /// IndexOutOfRangeException for an index outside 0 to 2.
    /// </summary>
    public double this[int index] { get => index == 0 ? m_x : index == 1 ? m_y : m_z; set { if (index == 0) m_x = value; else if (index == 1) m_y = value; else m_z = value; } }
    public void Transform(Transform transformation) { var p = transformation * new Point3d(X, Y, Z) - transformation * Point3d.Origin; X = p.X; Y = p.Y; Z = p.Z; }
    public bool Rotate(double angleRadians, Vector3d rotationAxis) { Transform(Rhino.Geometry.Transform.Rotation(angleRadians, rotationAxis, Point3d.Origin)); return true; }
  }
}
