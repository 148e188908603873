// Stand-in for the CAD host's hatch geometry.
namespace Rhino.Geometry
{
  public class Hatch : GeometryBase
  {
    public int PatternIndex { get; set; } = -1;
    public Point3d BasePoint { get; set; }
    public double PatternRotation { get; set; }
    public double PatternScale { get; set; } = 1.0;
    public Plane Plane { get; set; }
    public bool IsValid => true;
    // a hatch without a gradient reports one of type None (the library reads its type unchecked)
    Rhino.Display.ColorGradient m_gradient = new Rhino.Display.ColorGradient { GradientType = Rhino.Display.GradientType.None };
    public Rhino.Display.ColorGradient GetGradientFill() => m_gradient;
    public void SetGradientFill(Rhino.Display.ColorGradient fill) { m_gradient = fill; }
    public BoundingBox GetBoundingBox(bool accurate) => BoundingBox.Empty;
    System.Runtime.InteropServices.GCHandle m_handle;
    /// <summary>A handle of this hatch stands as its native pointer (a copy made by Duplicate gets its own).</summary>
    public System.IntPtr ConstPointer()
    {
      if (!m_handle.IsAllocated || m_handle.Target != this) m_handle = System.Runtime.InteropServices.GCHandle.Alloc(this, System.Runtime.InteropServices.GCHandleType.Weak);
      return System.Runtime.InteropServices.GCHandle.ToIntPtr(m_handle);
    }
  }
}
