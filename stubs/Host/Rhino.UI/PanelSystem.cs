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
    /// <summary>English caption and id of every registered panel.</summary>
    public static List<Tuple<string, Guid>> GetDefinitionList(bool sorted)
    {
      var list = new List<Tuple<string, Guid>>();
      foreach (var d in g_definitions) list.Add(Tuple.Create(d.EnglishCaption, d.Id));
      if (sorted) list.Sort((a, b) => string.Compare(a.Item1, b.Item1, StringComparison.CurrentCultureIgnoreCase));
      return list;
    }
    public static bool UsingNewTabPanelSystem { get; set; } = true;
    /// <summary>
    /// A container tells the host that a panel was shown, hidden or closed (message codes of
    /// UnsafeNativeMethods.RhCmnPanelShowMessage); the host passes it on to the panel object.
    /// </summary>
    public static void OnShowPanelCallback(Guid panelId, Guid containerId, uint documentSerialNumber, uint message)
    {
      var panel = Definition(panelId)?.Containers(documentSerialNumber).Instance(containerId)?.PanelObject as IPanel;
      if (panel == null) return;
      switch ((UnsafeNativeMethods.RhCmnPanelShowMessage)message)
      {
        case UnsafeNativeMethods.RhCmnPanelShowMessage.PanelShown: panel.PanelShown(documentSerialNumber, ShowPanelReason.Show); break;
        case UnsafeNativeMethods.RhCmnPanelShowMessage.PanelHidden: panel.PanelHidden(documentSerialNumber, ShowPanelReason.Hide); break;
        case UnsafeNativeMethods.RhCmnPanelShowMessage.PanelClosingKeepUiElements:
        case UnsafeNativeMethods.RhCmnPanelShowMessage.PanelCloseAndDocCloseDeleteContents: panel.PanelClosing(documentSerialNumber, true); break;
        default: panel.PanelClosing(documentSerialNumber, false); break;
      }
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
