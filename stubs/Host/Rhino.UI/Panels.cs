// Stand-in for the CAD host's the host's panel manager: creates registered panels by reflection, one per document (PerDoc) or one for all (System).
namespace Rhino.UI
{
  using System;
  using System.Collections.Generic;
  public static class Panels
  {
    public static bool IsPanelVisible(System.Guid panelId) => IsPanelVisible(panelId, false);
    /// <summary>Whether a panel was created in any document (the stand-in has no tabs to select).</summary>
    public static bool IsPanelVisible(System.Guid panelId, bool isSelectedTab)
    {
      foreach (var key in g_instances.Keys)
        if (key.Item1 == panelId) return true;
      return false;
    }
    static readonly Dictionary<(Guid, uint), object> g_instances = new Dictionary<(Guid, uint), object>();
    /// <summary>The host's dock bar service.</summary>
    public static PanelsService Service { get; set; } = new PanelsService();
    public static string EtoPanelStyleName => "rhino.panel";
    public static System.Drawing.Size IconSize { get; set; } = new System.Drawing.Size(24, 24);
    public static System.Drawing.Size ScaledIconSize => IconSize;
    public static System.Drawing.Size IconSizeInPixels => IconSize;
    /// <summary>The panel object for the document; created on first request like the host does when it shows a panel.</summary>
    public static object GetPanel(Guid panelId, RhinoDoc doc)
    {
      var definition = PanelSystem.Definition(panelId);
      if (definition == null) return null;
      var serial = definition.Kind == PanelType.PerDoc && doc != null ? doc.RuntimeSerialNumber : 0;
      if (g_instances.TryGetValue((panelId, serial), out var panel)) return panel;
      var type = definition.Type;
      if (doc != null && type.GetConstructor(new[] { typeof(RhinoDoc) }) != null)
        panel = Activator.CreateInstance(type, doc);
      else if (doc != null && type.GetConstructor(new[] { typeof(Guid), typeof(RhinoDoc) }) != null)
        panel = Activator.CreateInstance(type, Guid.NewGuid(), doc); // a new runtime id for each panel instance
      else if (doc != null && type.GetConstructor(new[] { typeof(uint) }) != null)
        panel = Activator.CreateInstance(type, doc.RuntimeSerialNumber);
      else
        panel = Activator.CreateInstance(type, true);
      g_instances[(panelId, serial)] = panel;
      return panel;
    }
    public static object[] GetPanels(Guid panelId, RhinoDoc doc)
    {
      var panel = GetPanel(panelId, doc);
      return panel == null ? new object[0] : new[] { panel };
    }
    public static void OpenPanel(Guid panelId) => OpenPanel(panelId, true);
    public static void OpenPanel(Guid panelId, bool makeSelectedPanel)
    {
      var doc = RhinoDoc.ActiveDoc;
      if (GetPanel(panelId, doc) is IPanel panel)
        panel.PanelShown(doc == null ? 0 : doc.RuntimeSerialNumber, makeSelectedPanel ? ShowPanelReason.ShowAndActivate : ShowPanelReason.Show);
    }
    public static void OpenPanel(Guid dockBarId, Guid panelId, bool makeSelectedPanel) => OpenPanel(panelId, makeSelectedPanel);
  }
}
