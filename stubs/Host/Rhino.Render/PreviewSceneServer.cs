// Stand-in for the CAD host's preview scene of a content (no renderer: keeps its rotation).
namespace Rhino.Render
{
  public class PreviewSceneServer
  {
    public PreviewSceneServer(SceneServerData data) { Data = data; }
    public SceneServerData Data { get; }
    public double RotationX { get; private set; }
    public double RotationY { get; private set; }
    public void ApplyRotation(double x, double y, int rotationType) { RotationX = x; RotationY = y; }
  }
}
