// Stand-in for the CAD host's the host's panel registry: keeps each registered panel type in memory.
namespace Rhino.UI
{
  using System;
  using System.Collections.Generic;
  public static class PanelSystem
  {
    static readonly List<PanelDefinition> g_definitions = new List<PanelDefinition>();
    public static event EventHandler PanelIconChanged;
    public static IReadOnlyList<PanelDefinition> Definitions => g_definitions;
    public static void Register(Guid assemblyId, Type panelType, string caption, System.Reflection.Assembly iconAssembly, string iconResourceId, PanelType panelKind)
    {
      if (Definition(panelType.GUID) != null) return;
      g_definitions.Add(new PanelDefinition(assemblyId, panelType, caption, iconAssembly, iconResourceId, panelKind));
    }
    /// <summary>English caption to id, sorted by caption.</summary>
    public static SortedList<string, Guid> GetSortedDefinitionList()
    {
      var list = new SortedList<string, Guid>();
      foreach (var d in g_definitions) list.Add(d.EnglishCaption, d.Id);
      return list;
    }
    public static PanelDefinition Definition(Guid panelId) => g_definitions.Find(d => d.Id == panelId);
    public static void ChangePanelIcon(Guid panelId, System.Drawing.Icon icon)
    {
      var d = Definition(panelId);
      if (d == null) return;
      d.Icon = icon;
      PanelIconChanged?.Invoke(d, EventArgs.Empty);
    }
  }
}
