// Stand-in for the CAD host's appearance (geometry, background, lighting) of a content preview.
namespace Rhino.Render
{
  public class PreviewAppearance
  {
    double m_rotation_x, m_rotation_y;
    public PreviewAppearance() { }
    public PreviewAppearance(System.IntPtr pRenderContent) { }
    public double RotationX() => m_rotation_x;
    public double RotationY() => m_rotation_y;
    public void SetRotationX(double d) { m_rotation_x = d; }
    public void SetRotationY(double d) { m_rotation_y = d; }
    public int RotationType() => 0;
    public object Geometry() => null;
    public object Background() => null;
    public object Lighting() => null;
    /// <summary>The metadata last written by ToMetaData.</summary>
    public MetaData MetaData { get; private set; }
    public void ToMetaData() { MetaData = new MetaData { RotationX = m_rotation_x, RotationY = m_rotation_y }; }
    public void FromMetaData(MetaData md) { if (md != null) { m_rotation_x = md.RotationX; m_rotation_y = md.RotationY; } }
  }
}
