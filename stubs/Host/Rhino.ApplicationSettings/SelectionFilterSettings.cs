// Stand-in for the CAD host's selection filter settings: values kept in memory.
namespace Rhino.ApplicationSettings
{
  public static class SelectionFilterSettings
  {
    public static bool Enabled { get; set; }
    public static bool SubObjectSelect { get; set; }
    public static Rhino.DocObjects.ObjectType GlobalGeometryFilter { get; set; } = Rhino.DocObjects.ObjectType.AnyObject;
    public static Rhino.DocObjects.ObjectType OneShotGeometryFilter { get; set; }
    public static SelectionFilterSettingsState GetCurrentState() => new SelectionFilterSettingsState { Enabled = Enabled, SubObjectSelect = SubObjectSelect, GlobalGeometryFilter = GlobalGeometryFilter, OneShotGeometryFilter = OneShotGeometryFilter };
  }
}
