// Stand-in for the CAD host's linetype.
namespace Rhino.DocObjects
{
  public class Linetype : ModelComponent
  {
    readonly System.Collections.Generic.List<double> m_segments = new System.Collections.Generic.List<double>();
    readonly System.Collections.Generic.List<Rhino.Geometry.GeometryBase> m_shapes = new System.Collections.Generic.List<Rhino.Geometry.GeometryBase>();
    Rhino.Geometry.Point2d[] m_taper = new Rhino.Geometry.Point2d[0];
    public Linetype() { }
    public Linetype(Linetype other)
    {
      Name = other.Name; IsReference = other.IsReference; AlwaysModelDistances = other.AlwaysModelDistances; Width = other.Width;
      WidthUnits = other.WidthUnits; LineCapStyle = other.LineCapStyle; LineJoinStyle = other.LineJoinStyle; ShapeGap = other.ShapeGap;
      ShapeSpacing = other.ShapeSpacing; ShapeLocalOffset = other.ShapeLocalOffset; IsPatternLocked = other.IsPatternLocked;
      m_segments.AddRange(other.m_segments); m_shapes.AddRange(other.m_shapes); m_taper = (Rhino.Geometry.Point2d[])other.m_taper.Clone();
    }
    public Linetype DuplicateLinetype() => new Linetype(this) { Id = Id, Index = Index };
    public int LinetypeIndex => Index;
    public bool IsValid => m_segments.Count > 0 || m_shapes.Count > 0 || string.Equals(Name, "Continuous", System.StringComparison.OrdinalIgnoreCase);
    public bool IsSystemComponent { get; set; }
    public bool IsPatternLocked { get; set; }
    public bool AlwaysModelDistances { get; set; }
    public double Width { get; set; }
    public UnitSystem WidthUnits { get; set; } = UnitSystem.None;
    public LineCapStyle LineCapStyle { get; set; } = LineCapStyle.Round;
    public LineJoinStyle LineJoinStyle { get; set; } = LineJoinStyle.Round;
    public double ShapeGap { get; set; }
    public double ShapeSpacing { get; set; }
    public Rhino.Geometry.Vector2d ShapeLocalOffset { get; set; }
    public int SegmentCount => m_segments.Count;
    /// <summary>Even segments are dashes, odd ones gaps, as the lengths alternate.</summary>
    public void GetSegment(int index, out double length, out bool isSolid) { length = m_segments[index]; isSolid = index % 2 == 0; }
    public bool SetSegments(System.Collections.Generic.IEnumerable<double> segments) { m_segments.Clear(); m_segments.AddRange(segments); return true; }
    public bool SetSegment(int index, double length, bool isSolid) { if (index < 0 || index >= m_segments.Count) return false; m_segments[index] = length; return true; }
    public double PatternLength { get { double t = 0; foreach (var s in m_segments) t += System.Math.Abs(s); return t; } }
    /// <summary>Writes this copy back over the document's linetype of the same index.</summary>
    public bool CommitChanges()
    {
      foreach (var doc in RhinoDoc.OpenDocuments())
        if (doc.Linetypes[Index] is Linetype current && current.Id == Id) { doc.Linetypes.m_items[Index] = this; return true; }
      return false;
    }
    /// <summary>
    /// The millimeters argument is ignored in this stub and each length prints as stored, whole
    /// numbers without decimals, unlike RhinoCommon, which uses the flag to choose the units of the
    /// pattern text.
    /// </summary>
    public string PatternString(bool millimeters) => string.Join(" ", m_segments.ConvertAll(s => (s % 1 == 0 ? s.ToString("0", System.Globalization.CultureInfo.InvariantCulture) : s.ToString(System.Globalization.CultureInfo.InvariantCulture))));
    public Rhino.Geometry.Point2d[] GetTaperPoints() => (Rhino.Geometry.Point2d[])m_taper.Clone();
    public bool SetTaper(double startWidth, Rhino.Geometry.Point2d taperPoint, double endWidth)
    {
      m_taper = new[] { new Rhino.Geometry.Point2d(0, startWidth), taperPoint, new Rhino.Geometry.Point2d(1, endWidth) };
      return true;
    }
    public void RemoveTaper() => m_taper = new Rhino.Geometry.Point2d[0];
    public bool HasShapes => m_shapes.Count > 0;
    /// <summary>
    /// The offset argument is ignored in this stub, unlike RhinoCommon, which uses it to place the
    /// shape along the pattern.
    /// </summary>
    public bool AddShape(Rhino.Geometry.GeometryBase shape, double offset) { if (shape == null) return false; m_shapes.Add(shape); return true; }
    public void RemoveAllShapes() => m_shapes.Clear();
    /// <summary>
    /// Always unset in this stub, unlike RhinoCommon, which computes a box around the linetype's
    /// shapes.
    /// </summary>
    public Rhino.Geometry.BoundingBox ShapeBounds => Rhino.Geometry.BoundingBox.Unset;
    /// <summary>The stand-in reads no files.</summary>
    public static Linetype[] ReadFromFile(string path) => new Linetype[0];
  }
}
