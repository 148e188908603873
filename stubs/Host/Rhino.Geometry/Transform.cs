// Stand-in for the CAD host's 4x4 transformation.
namespace Rhino.Geometry
{
  public struct Transform
  {
    public double M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33;
    public static Transform Identity => new Transform { M00 = 1, M11 = 1, M22 = 1, M33 = 1 };
    public static Transform Translation(double dx, double dy, double dz) { var t = Identity; t.M03 = dx; t.M13 = dy; t.M23 = dz; return t; }
    public static Transform Translation(Vector3d v) => Translation(v.X, v.Y, v.Z);
    public static Transform Scale(Point3d anchor, double s)
    {
      var t = Identity; t.M00 = s; t.M11 = s; t.M22 = s;
      t.M03 = anchor.X * (1 - s); t.M13 = anchor.Y * (1 - s); t.M23 = anchor.Z * (1 - s); return t;
    }
    public static Transform operator *(Transform a, Transform b)
    {
      double[,] x = a.ToArray(), y = b.ToArray(), r = new double[4, 4];
      for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) for (int k = 0; k < 4; k++) r[i, j] += x[i, k] * y[k, j];
      return FromArray(r);
    }
    public static Point3d operator *(Transform t, Point3d p)
    {
      var w = t.M30 * p.X + t.M31 * p.Y + t.M32 * p.Z + t.M33; if (w == 0) w = 1;
      return new Point3d((t.M00 * p.X + t.M01 * p.Y + t.M02 * p.Z + t.M03) / w, (t.M10 * p.X + t.M11 * p.Y + t.M12 * p.Z + t.M13) / w, (t.M20 * p.X + t.M21 * p.Y + t.M22 * p.Z + t.M23) / w);
    }
    double[,] ToArray() => new double[4, 4] { { M00, M01, M02, M03 }, { M10, M11, M12, M13 }, { M20, M21, M22, M23 }, { M30, M31, M32, M33 } };
    static Transform FromArray(double[,] r) => new Transform { M00 = r[0, 0], M01 = r[0, 1], M02 = r[0, 2], M03 = r[0, 3], M10 = r[1, 0], M11 = r[1, 1], M12 = r[1, 2], M13 = r[1, 3], M20 = r[2, 0], M21 = r[2, 1], M22 = r[2, 2], M23 = r[2, 3], M30 = r[3, 0], M31 = r[3, 1], M32 = r[3, 2], M33 = r[3, 3] };
  }
}
