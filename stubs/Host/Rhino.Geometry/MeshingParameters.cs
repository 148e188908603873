// Stand-in for the CAD host's meshing parameters.
namespace Rhino.Geometry
{
  /// <summary>
  /// Unlike the host's class, which wraps a native object, this stub keeps the settings as managed
  /// values. Copying, equality and hashing all go through the 21 numbers that Values lists, so a
  /// new setting must be added to Values and to FromEncodedValues at the same position.
  /// </summary>
  public class MeshingParameters : System.IEquatable<MeshingParameters>, System.IDisposable
  {
    public MeshingParameters() { }

    /// <summary>Density 0 gives the coarse (fast) mesh, 1 the fine one; values in between are interpolated.</summary>
    public MeshingParameters(double density) : this(density, RhinoMath.UnsetValue) { }
    public MeshingParameters(double density, double minimumEdgeLength)
    {
      density = System.Math.Max(0.0, System.Math.Min(1.0, density));
      GridAspectRatio = 0.0;
      GridMinCount = 16;
      RefineAngle = (1.0 - density) * System.Math.PI / 6.0 + density * System.Math.PI / 36.0;
      GridAngle = RefineAngle;
      RelativeTolerance = (1.0 - density) * 0.1 + density * 0.01;
      if (minimumEdgeLength != RhinoMath.UnsetValue) MinimumEdgeLength = minimumEdgeLength;
      Density = density;
    }
    public MeshingParameters(MeshingParameters other) => CopyFrom(other);

    public static MeshingParameters Default => new MeshingParameters();
    public static MeshingParameters FastRenderMesh => new MeshingParameters { GridAmplification = 1.0, GridAngle = 0.0, GridAspectRatio = 6.0, GridMinCount = 16, RefineAngle = 0.0, RelativeTolerance = 0.65, JaggedSeams = false, RefineGrid = true, SimplePlanes = true, MinimumEdgeLength = 0.0001 };
    public static MeshingParameters QualityRenderMesh => new MeshingParameters { GridAmplification = 1.0, GridAngle = System.Math.PI / 9.0, GridAspectRatio = 0.0, GridMinCount = 16, RefineAngle = System.Math.PI / 9.0, RelativeTolerance = 0.8, JaggedSeams = false, RefineGrid = true, SimplePlanes = false, MinimumEdgeLength = 0.0001 };

    public double Density { get; private set; } = -1.0;
    public double Tolerance { get; set; }
    public double RelativeTolerance { get; set; }
    public double MinimumTolerance { get; set; }
    public double MinimumEdgeLength { get; set; } = 0.0001;
    public double MaximumEdgeLength { get; set; }
    public double GridAspectRatio { get; set; } = 6.0;
    public int GridMinCount { get; set; }
    public int GridMaxCount { get; set; }
    public double GridAngle { get; set; }
    public double GridAmplification { get; set; } = 1.0;
    public double RefineAngle { get; set; }
    public double RefineAngleInDegrees { get => RefineAngle * 180.0 / System.Math.PI; set => RefineAngle = value * System.Math.PI / 180.0; }
    public bool RefineGrid { get; set; } = true;
    public bool SimplePlanes { get; set; }
    public bool JaggedSeams { get; set; }
    public bool ComputeCurvature { get; set; }
    public bool ClosedObjectPostProcess { get; set; }
    public bool DoublePrecision { get; set; }
    public MeshingParameterTextureRange TextureRange { get; set; } = MeshingParameterTextureRange.PackedScaledNormalized;

    SubDDisplayParameters m_subd = Rhino.Geometry.SubDDisplayParameters.Default;
    public SubDDisplayParameters SubDDisplayParameters() => m_subd;
    public void SetSubDDisplayParameters(SubDDisplayParameters parameters) => m_subd = parameters ?? Rhino.Geometry.SubDDisplayParameters.Default;

    public void CopyFrom(MeshingParameters source)
    {
      if (source == null) return;
      FromEncodedValues(source.ToEncodedString(), this);
    }

    double[] Values() => new[]
    {
      Density, Tolerance, RelativeTolerance, MinimumTolerance, MinimumEdgeLength, MaximumEdgeLength, GridAspectRatio,
      GridMinCount, GridMaxCount, GridAngle, GridAmplification, RefineAngle, RefineGrid ? 1 : 0, SimplePlanes ? 1 : 0,
      JaggedSeams ? 1 : 0, ComputeCurvature ? 1 : 0, ClosedObjectPostProcess ? 1 : 0, DoublePrecision ? 1 : 0,
      (int)TextureRange, m_subd.DisplayDensityValue, m_subd.DisplayDensityIsAbsolute ? 1 : 0
    };

    /// <summary>The values as one plain text line (the stand-in's own format).</summary>
    public string ToEncodedString() => string.Join(";", System.Linq.Enumerable.Select(Values(), v => v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)));

    /// <summary>
    /// Parses only the 21 semicolon-separated numbers that ToEncodedString writes; any other count,
    /// or a part that is not a number, gives null.
    /// </summary>
    public static MeshingParameters FromEncodedString(string value)
    {
      var mp = new MeshingParameters();
      return FromEncodedValues(value, mp) ? mp : null;
    }

    static bool FromEncodedValues(string value, MeshingParameters mp)
    {
      if (string.IsNullOrEmpty(value)) return false;
      var parts = value.Split(';');
      if (parts.Length != 21) return false;
      var v = new double[parts.Length];
      for (int i = 0; i < parts.Length; i++)
        if (!double.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v[i])) return false;
      mp.Density = v[0]; mp.Tolerance = v[1]; mp.RelativeTolerance = v[2]; mp.MinimumTolerance = v[3];
      mp.MinimumEdgeLength = v[4]; mp.MaximumEdgeLength = v[5]; mp.GridAspectRatio = v[6]; mp.GridMinCount = (int)v[7];
      mp.GridMaxCount = (int)v[8]; mp.GridAngle = v[9]; mp.GridAmplification = v[10]; mp.RefineAngle = v[11];
      mp.RefineGrid = v[12] != 0; mp.SimplePlanes = v[13] != 0; mp.JaggedSeams = v[14] != 0; mp.ComputeCurvature = v[15] != 0;
      mp.ClosedObjectPostProcess = v[16] != 0; mp.DoublePrecision = v[17] != 0; mp.TextureRange = (MeshingParameterTextureRange)(int)v[18];
      mp.m_subd = v[20] != 0 ? Rhino.Geometry.SubDDisplayParameters.CreateFromAbsoluteDisplayDensity((uint)v[19]) : Rhino.Geometry.SubDDisplayParameters.CreateFromDisplayDensity((uint)v[19]);
      return true;
    }

    public bool Equals(MeshingParameters other) => other is not null && System.Linq.Enumerable.SequenceEqual(Values(), other.Values());
    public override bool Equals(object obj) => Equals(obj as MeshingParameters);
    public override int GetHashCode() => ToEncodedString().GetHashCode();
    public static bool operator ==(MeshingParameters a, MeshingParameters b) => a is null ? b is null : a.Equals(b);
    public static bool operator !=(MeshingParameters a, MeshingParameters b) => !(a == b);
    /// <summary>
    /// Empty here, since this stub holds nothing native; the host's Dispose frees its native
    /// object.
    /// </summary>
    public void Dispose() { }
  }
}
