// Stand-in for the CAD host's section style.
namespace Rhino.DocObjects
{
  public class SectionStyle : ModelComponent
  {
    System.Runtime.InteropServices.GCHandle m_handle;
    public SectionStyle() { }
    public SectionStyle(SectionStyle other)
    {
      Id = other.Id; Index = other.Index; Name = other.Name; IsDeleted = other.IsDeleted; IsReference = other.IsReference;
      BackgroundFillMode = other.BackgroundFillMode; BackgroundFillColor = other.BackgroundFillColor; BackgroundFillPrintColor = other.BackgroundFillPrintColor;
      BoundaryVisible = other.BoundaryVisible; BoundaryColor = other.BoundaryColor; BoundaryPrintColor = other.BoundaryPrintColor;
      BoundaryWidthScale = other.BoundaryWidthScale; BoundaryPlotWeightMillimeters = other.BoundaryPlotWeightMillimeters;
      BoundaryLinetypeIndex = other.BoundaryLinetypeIndex; m_boundary_linetype = other.m_boundary_linetype;
      SectionFillRule = other.SectionFillRule; HatchIndex = other.HatchIndex; HatchScale = other.HatchScale; HatchRotationRadians = other.HatchRotationRadians;
      HatchPatternColor = other.HatchPatternColor; HatchPatternPrintColor = other.HatchPatternPrintColor;
      HatchPatternPlotWeightMillimeters = other.HatchPatternPlotWeightMillimeters;
    }
    public SectionBackgroundFillMode BackgroundFillMode { get; set; } = SectionBackgroundFillMode.Viewport;
    public System.Drawing.Color BackgroundFillColor { get; set; } = System.Drawing.Color.Empty;
    public System.Drawing.Color BackgroundFillPrintColor { get; set; } = System.Drawing.Color.Empty;
    public bool BoundaryVisible { get; set; } = true;
    public System.Drawing.Color BoundaryColor { get; set; } = System.Drawing.Color.Empty;
    public System.Drawing.Color BoundaryPrintColor { get; set; } = System.Drawing.Color.Empty;
    public double BoundaryWidthScale { get; set; } = 3.0;
    public double BoundaryPlotWeightMillimeters { get; set; }
    public int BoundaryLinetypeIndex { get; set; } = -1;
    Linetype m_boundary_linetype;
    public Linetype GetBoundaryLinetype() => m_boundary_linetype;
    public void SetBoundaryLinetype(Linetype linetype) { m_boundary_linetype = linetype; BoundaryLinetypeIndex = linetype?.Index ?? -1; }
    public void RemoveBoundaryLinetype() { m_boundary_linetype = null; BoundaryLinetypeIndex = -1; }
    public ObjectSectionFillRule SectionFillRule { get; set; } = ObjectSectionFillRule.ClosedCurves;
    public int HatchIndex { get; set; } = -1;
    public double HatchScale { get; set; } = 1.0;
    public double HatchRotationRadians { get; set; }
    public System.Drawing.Color HatchPatternColor { get; set; } = System.Drawing.Color.Empty;
    public System.Drawing.Color HatchPatternPrintColor { get; set; } = System.Drawing.Color.Empty;
    public double HatchPatternPlotWeightMillimeters { get; set; }
    /// <summary>True while no setting differs from a new section style.</summary>
    public bool IsUnset => HatchIndex < 0 && BoundaryLinetypeIndex < 0 && BackgroundFillMode == SectionBackgroundFillMode.Viewport && BackgroundFillColor.IsEmpty && BoundaryColor.IsEmpty && HatchPatternColor.IsEmpty;
    public System.IntPtr ConstPointer()
    {
      // A GC handle to this managed object stands in for RhinoCommon's native pointer. It is
      // allocated on the first call and the same handle is returned after that.
      if (!m_handle.IsAllocated) m_handle = System.Runtime.InteropServices.GCHandle.Alloc(this);
      return System.Runtime.InteropServices.GCHandle.ToIntPtr(m_handle);
    }
    /// <summary>The stand-in reads no files: nothing is read.</summary>
    public static bool ReadFromFile(string filename, ref SectionStyle[] sectionStyles, ref HatchPattern[] hatchPatterns) => false;
  }
}
