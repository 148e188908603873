// Stand-in for the CAD host's DWG/DXF export options: plain values.
namespace Rhino.FileIO
{
  public class FileDwgWriteOptions
  {
    // Both spellings of the versions are accepted (R12 and Acad12 name the same version).
    public enum AutocadVersion
    {
      R12 = 0, R13 = 1, R14 = 2, R2000 = 3, R2004 = 4, R2007 = 5, R2010 = 6, R2013 = 7, R2018 = 8,
      Acad12 = R12, Acad13 = R13, Acad14 = R14, Acad2000 = R2000, Acad2004 = R2004, Acad2007 = R2007, Acad2010 = R2010, Acad2013 = R2013, Acad2018 = R2018
    }
    public enum ExportLineMode { Lines = 0, Polylines = 1, Splines = 2, ThreedPolylines = 3 }
    public enum ExportArcMode { Arcs = 0, Lines = 1, Polylines = 2, Splines = 3, ThreedPolylines = 4, Polybulges = 5 }
    public enum ExportSplineMode { Lines = 0, Polylines = 1, Splines = 2, ThreedPolylines = 3 }
    public enum ExportPolylineMode { Lines = 0, Polylines = 1, Splines = 2, ThreedPolylines = 3 }
    public enum ExportPolycurveMode { Curves = 0, Polylines = 1, Splines = 2, ThreedPolylines = 3, Polybulges = 4 }
    public enum ExportSurfaceMode { Mesh = 0, Solids = 1, Curves = 2 }
    public enum ExportMeshMode { Mesh = 0, ThreedFace = 1 }
    public enum FlattenMode { None = 0, View = 1, CPlane = 2 }
    public enum ColorMethodType { ACI = 0, RGB = 1 }
    public enum UseColorType { Display = 0, Print = 1 }

    public FileDwgWriteOptions() { }
    public FileDwgWriteOptions(FileDwgWriteOptions other)
    {
      foreach (var p in typeof(FileDwgWriteOptions).GetProperties())
        if (p.CanWrite && p.CanRead) p.SetValue(this, p.GetValue(other));
    }

    public string Name { get; set; } = string.Empty;
    public bool IsDefault { get; set; }
    public AutocadVersion Version { get; set; } = AutocadVersion.R2018;
    public bool NoDxfHeader { get; set; }
    public bool WriteThickCurves { get; set; }
    public ExportLineMode ExportLinesAs { get; set; } = ExportLineMode.Lines;
    public ExportArcMode ExportArcsAs { get; set; } = ExportArcMode.Arcs;
    public ExportSplineMode ExportSplinesAs { get; set; } = ExportSplineMode.Splines;
    public ExportPolylineMode ExportPolylinesAs { get; set; } = ExportPolylineMode.Polylines;
    public ExportPolycurveMode ExportPolycurvesAs { get; set; } = ExportPolycurveMode.Polylines;
    public ExportSurfaceMode ExportSurfacesAs { get; set; } = ExportSurfaceMode.Mesh;
    public ExportMeshMode ExportMeshesAs { get; set; } = ExportMeshMode.Mesh;
    public bool UseLWPolylines { get; set; } = true;
    public bool PreserveArcNormals { get; set; }
    public bool Simplify { get; set; }
    public double SimplifyTolerance { get; set; }
    public bool SplitPolycurves { get; set; }
    public bool SplitSplines { get; set; }
    public FlattenMode Flatten { get; set; } = FlattenMode.None;
    public ColorMethodType ColorMethod { get; set; } = ColorMethodType.RGB;
    public UseColorType UseColor { get; set; } = UseColorType.Display;
    public bool CurveUseChordHeight { get; set; }
    public double CurveChordHeight { get; set; }
    public bool CurveUseMaxAngle { get; set; }
    public double CurveMaxAngleDegrees { get; set; }
    public bool CurveUseSegmentLength { get; set; }
    public double CurveSegmentLength { get; set; }
    public double MinPointDistance { get; set; }
    public bool FullLayerPath { get; set; }
    public bool ExplodeHatches { get; set; }
    public bool SavePreviewImage { get; set; }

    // Hands the options back to the caller of the export hook, one named value per option.
    public void SetNamedParameters(Rhino.Runtime.NamedParametersEventArgs args)
    {
      foreach (var p in typeof(FileDwgWriteOptions).GetProperties())
      {
        var v = p.GetValue(this);
        if (v is bool b) args.Set(p.Name, b);
        else if (v is double d) args.Set(p.Name, d);
        else if (v is string s) args.Set(p.Name, s);
        else if (v is System.Enum) args.Set(p.Name, System.Convert.ToInt32(v));
      }
    }
  }
}
