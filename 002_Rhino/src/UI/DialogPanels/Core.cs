/*
 * Registers this assembly's dialog panels with the panel system, at most once per process. The
 * static Register runs each panel's own registration hook, plus two panels that are registered
 * directly through the Register overload. That overload skips any type already in a shared list
 * and tags each registration with the assembly Guid that AssemblyId reads.
 */
using CommandBars = Rhino.UI.Internal.DockBars.CommandBars;
using Rhino.Runtime;
using Rhino.UI.Internal.DockBars;
using Rhino.UI.ObjectProperties;
using System;
using System.Collections.Generic;

namespace Rhino.UI.DialogPanels
{
  internal class Core
  {
    private static readonly List<Type> g_registered_dictionary = new List<Type>();
    private static bool g_registered = false;
    public static void Register()
    {
      // The flag is set before any panel registers, so a later call returns at once even if an
      // earlier registration threw partway.
      if (g_registered)
        return;
      g_registered = true;

      NavigationController.SetHooks();

      PropertiesEditorPanel.Register();
      // PlotWidth and LinetypePanel register only when running on macOS.
      if (HostUtils.RunningOnOSX)
      {
        PlotWidth.Register();
        LinetypePanel.Register();
      }
      TutorialsPanel.Register();
      NotesPanel.Register();
      CommandHelpPanel.Register();
      OSnapPanel.Register();
      SelectionFilterUi.Register();
      LayersPanel.Register();
      Register(typeof(LayoutsPanel), Localization.LocalizeString("Layouts", 1493), Rhino.Resources.ResourceIds.Tabs_TabLayoutsSvg, PanelType.PerDoc);
      Register(typeof(LinetypesCommandPanel), Localization.LocalizeString("Linetypes", 1803), Rhino.Resources.ResourceIds.Svg_PanelLinetypesSvg, PanelType.PerDoc);
      CommandHistoryPanel.Register();
      CommandBars.CommandUI.Register();
      DisplayPropertiesPanel.Register();
      MarkupsPanel.Register();
      WorksessionsManagerDlg.Register();

      WebBrowserPanel.Register();
    }

    internal static void Register(Type classType, string caption, string imageResourceId, PanelType panelType)
    {
      // Guards against registering the same panel type twice.
      if (g_registered_dictionary.Contains(classType))
        return;

      PanelSystem.Register(AssemblyId, classType, caption, typeof(Core).Assembly, imageResourceId, panelType);
      g_registered_dictionary.Add(classType);
    }

    static System.Guid g_assembly_id = System.Guid.Empty;
    public static Guid AssemblyId
    {
      get
      {
        try
        {
          // Guid.Empty means the attribute has not been read yet, so a failed read is retried on
          // the next call, and the catch returns Guid.Empty until a read succeeds.
          if (g_assembly_id == System.Guid.Empty)
            g_assembly_id = new Guid(((System.Runtime.InteropServices.GuidAttribute)typeof(Core).Assembly.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), true)[0]).Value);
          return g_assembly_id;
        }
        catch
        {
          return g_assembly_id;
        }
      }
    }
  }
}
