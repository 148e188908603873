// Stand-in for the CAD host's selection filter settings snapshot.
namespace Rhino.ApplicationSettings
{
  public class SelectionFilterSettingsState
  {
    public bool Enabled { get; set; }
    public bool SubObjectSelect { get; set; }
    public Rhino.DocObjects.ObjectType GlobalGeometryFilter { get; set; }
    public Rhino.DocObjects.ObjectType OneShotGeometryFilter { get; set; }
  }
}
