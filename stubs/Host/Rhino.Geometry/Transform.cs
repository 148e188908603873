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
    public double this[int row, int column] { get => ToArray()[row, column]; set { var a = ToArray(); a[row, column] = value; this = FromArray(a); } }
    public bool IsValid { get { foreach (var v in ToArray()) if (double.IsNaN(v) || double.IsInfinity(v)) return false; return true; } }
    public bool IsZero { get { foreach (var v in ToArray()) if (v != 0) return false; return true; } }
    public int CompareTo(Transform other) { var a = ToArray(); var b = other.ToArray(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) { var c = a[i, j].CompareTo(b[i, j]); if (c != 0) return c; } return 0; }
    public Transform Transpose() { var a = ToArray(); var r = new double[4, 4]; for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = a[j, i]; return FromArray(r); }
    /// <summary>Gauss-Jordan inverse; false when the matrix is singular.</summary>
    public bool TryGetInverse(out Transform inverseTransform)
    {
      var a = ToArray(); var r = Identity.ToArray(); inverseTransform = Identity;
      for (int c = 0; c < 4; c++)
      {
        int p = c; for (int i = c + 1; i < 4; i++) if (System.Math.Abs(a[i, c]) > System.Math.Abs(a[p, c])) p = i;
        if (System.Math.Abs(a[p, c]) < 1e-14) return false;
        for (int j = 0; j < 4; j++) { var t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; t = r[c, j]; r[c, j] = r[p, j]; r[p, j] = t; }
        var d = a[c, c]; for (int j = 0; j < 4; j++) { a[c, j] /= d; r[c, j] /= d; }
        for (int i = 0; i < 4; i++) if (i != c) { var f = a[i, c]; for (int j = 0; j < 4; j++) { a[i, j] -= f * a[c, j]; r[i, j] -= f * r[c, j]; } }
      }
      inverseTransform = FromArray(r); return true;
    }
    /// <summary>Rotation by the angle (radians) about the axis through the center.</summary>
    public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
    {
      var l = rotationAxis.Length; double x = rotationAxis.X / l, y = rotationAxis.Y / l, z = rotationAxis.Z / l;
      double c = System.Math.Cos(angleRadians), s = System.Math.Sin(angleRadians), t = 1 - c;
      var r = new Transform { M00 = t * x * x + c, M01 = t * x * y - s * z, M02 = t * x * z + s * y, M10 = t * x * y + s * z, M11 = t * y * y + c, M12 = t * y * z - s * x, M20 = t * x * z - s * y, M21 = t * y * z + s * x, M22 = t * z * z + c, M33 = 1 };
      return Translation(rotationCenter.X, rotationCenter.Y, rotationCenter.Z) * r * Translation(-rotationCenter.X, -rotationCenter.Y, -rotationCenter.Z);
    }
    /// <summary>Scale by different factors along the plane's axes, about its origin.</summary>
    public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
    {
      var toWorld = new Transform { M00 = plane.XAxis.X, M10 = plane.XAxis.Y, M20 = plane.XAxis.Z, M01 = plane.YAxis.X, M11 = plane.YAxis.Y, M21 = plane.YAxis.Z, M02 = plane.ZAxis.X, M12 = plane.ZAxis.Y, M22 = plane.ZAxis.Z, M03 = plane.Origin.X, M13 = plane.Origin.Y, M23 = plane.Origin.Z, M33 = 1 };
      toWorld.TryGetInverse(out var toPlane);
      return toWorld * new Transform { M00 = xScaleFactor, M11 = yScaleFactor, M22 = zScaleFactor, M33 = 1 } * toPlane;
    }
  }
}
