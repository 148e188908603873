// Stand-in for the CAD host's dock bar service: keeps the dock bars created through it, with their visibility and size.
namespace Rhino.UI
{
  using System;
  using System.Collections.Generic;
  public class PanelsService
  {
    /// <summary>Created dock bars by id: the options they were created with.</summary>
    public Dictionary<Guid, object> DockBars { get; } = new Dictionary<Guid, object>();
    public HashSet<Guid> VisibleDockBars { get; } = new HashSet<Guid>();
    public HashSet<Guid> FloatingDockBars { get; } = new HashSet<Guid>();
    public Dictionary<Guid, System.Drawing.Size> FloatingSizes { get; } = new Dictionary<Guid, System.Drawing.Size>();
    /// <summary>Keeps the options under the Id they carry; false when that id is taken.</summary>
    public bool CreateDockBar(object options)
    {
      var id = options?.GetType().GetProperty("Id")?.GetValue(options) is Guid g ? g : Guid.Empty;
      if (id == Guid.Empty || DockBars.ContainsKey(id)) return false;
      DockBars[id] = options;
      return true;
    }
    public bool DockBarIdInUse(Guid id) => DockBars.ContainsKey(id);
    public bool StartDraggingDockBar(Guid id, System.Drawing.Point mouseDownPoint, System.Drawing.Point startScreenPoint) => DockBars.ContainsKey(id);
    public bool ResizeFloating(Guid id, System.Drawing.Size size)
    {
      if (!DockBars.ContainsKey(id)) return false;
      FloatingSizes[id] = size;
      return true;
    }
    public bool ToggleDocking(Guid id)
    {
      if (!DockBars.ContainsKey(id)) return false;
      if (!FloatingDockBars.Remove(id)) FloatingDockBars.Add(id);
      return true;
    }
    public bool ShowDockBar(Guid id, bool show)
    {
      if (!DockBars.ContainsKey(id)) return false;
      if (show) VisibleDockBars.Add(id); else VisibleDockBars.Remove(id);
      return true;
    }
    public bool DockBarIsVisible(Guid id) => VisibleDockBars.Contains(id);
    public void UnhookDeleteAndDestroyDockBar(Guid id)
    {
      DockBars.Remove(id);
      VisibleDockBars.Remove(id);
      FloatingDockBars.Remove(id);
    }
  }
}
