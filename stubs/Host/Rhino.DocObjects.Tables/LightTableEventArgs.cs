// Stand-in for the CAD host's light table event data.
namespace Rhino.DocObjects.Tables
{
  public class LightTableEventArgs
  {
    public LightTableEventType EventType { get; set; }
    public Rhino.DocObjects.LightObject NewState { get; set; }
    public Rhino.Geometry.Light OldState { get; set; }
  }
}
