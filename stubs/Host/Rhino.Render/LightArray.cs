// Stand-in for the CAD host's native array of lights (kept in memory).
namespace Rhino.Render
{
  public class LightArray
  {
    readonly System.Collections.Generic.List<Rhino.Geometry.Light> m_lights = new System.Collections.Generic.List<Rhino.Geometry.Light>();
    public System.IntPtr CppPointer => System.IntPtr.Zero;
    public void Append(Rhino.Geometry.Light light) => m_lights.Add(light);
    public int Count() => m_lights.Count;
    public Rhino.Geometry.Light ElementAt(int index) => m_lights[index];
  }
}
