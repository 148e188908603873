/*
 * Keeps a process-wide, thread-safe registry of panel definitions announced from native code,
 * keyed by panel id. Native callbacks pass NamedParametersEventArgs to register a panel, toggle
 * whether it is enabled, or ask for the registered ids. Definitions can be looked up by Guid or by
 * a type's GUID. The list builders return (English caption, id) pairs, optionally sorted by
 * caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI;
 
using TabPanel = Rhino.UI.Internal.TabPanels.TabPanelDefinition;

namespace Rhino.UI.Internal.TabPanels
{
  static class TabPanels
  {
    // Maps panel ids to definitions.
    static System.Collections.Concurrent.ConcurrentDictionary<Guid, TabPanel> Definitions { get; } = new System.Collections.Concurrent.ConcurrentDictionary<Guid, TabPanel>();

    internal static void RegisterUnmanagedPanel(NamedParametersEventArgs args)
    {
      // The success flag is ignored, so a missing factoryId leaves panelId as Guid.Empty and the
      // check below throws.
      args.TryGetGuid("factoryId", out Guid panelId);
      if (panelId.IsEmpty())
        throw new ArgumentException("factoryId Can't be Empty", "factoryId");

      //Return if the panel has been already registered.
      if (PanelSystem.Definition(panelId) != null)
        return;

      // Ids already known to PanelSystem or to this registry are skipped, so the first
      // registration of an id wins.
      if (null != Definition(panelId))
        return;

      args.TryGetGuid("plugInId", out var plugInId);
      args.TryGetWindowImageHandle("imageHandle", out var imageHandle);
      args.TryGetString("englishCaption", out var englishCaption);
      args.TryGetString("localizedCaption", out var localizedCaption);
      args.TryGetString("iconResourceId", out var iconResourceId);
      // hasDocContext defaults to per-document when it is absent; only an explicit false makes the
      // panel a System panel.
      PanelType panelType = !args.TryGetBool("hasDocContext", out bool hasDocContext) || hasDocContext
        ? PanelType.PerDoc
        : PanelType.System;

      // Each caption falls back to the other one. If only "Layers" is given as the English
      // caption, both captions become "Layers".
      if (String.IsNullOrWhiteSpace(localizedCaption))
      {
        localizedCaption = englishCaption;
      }
      if (String.IsNullOrWhiteSpace(englishCaption))
      {
        englishCaption = localizedCaption;
      }


      TabPanel panel = new TabPanel(plugInId, panelId, englishCaption, localizedCaption, imageHandle, iconResourceId, panelType);
      // A panel is enabled unless "enabled" is present and explicitly false.
      panel.Enabled = args.TryGetBool("enabled", out bool enabled) == false || enabled;
      Definitions[panelId] = panel;
    }

    internal static void SetUnmanagedPanelEnabled(NamedParametersEventArgs args)
    {
      try
      {
        // Both keys must be present. An unknown id is silently ignored.
        if (args.TryGetGuid("factoryId", out var panelId) && args.TryGetBool("enabled", out var enabled))
        {
          var panel = Definition(panelId);
          if (null != panel)
            panel.Enabled = enabled;
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
      // The call is marked handled even when nothing changed or an exception was logged.
      args.Handled(true);
    }

    internal static TabPanel Definition(Guid id)
    {
      // Returns null for an unregistered id.
      return Definitions.TryGetValue(id, out TabPanel definition) ? definition : null;
    }

    internal static TabPanel Definition(System.Type type)
    {
      if (type == null)
        throw new ArgumentNullException(nameof(type));

      // The type's GUID is used as the panel id.
      return Definition(type.GUID);
    }

    internal static List<Tuple<String, Guid>> GetDefinitionList(bool sorted)
    {
      List<Tuple<String, Guid>> rc = new List<Tuple<String, Guid>>();

      foreach (var panel in Definitions)
      {
        rc.Add(new Tuple<String, Guid>(panel.Value.EnglishCaption, panel.Key));
      }
      if (!sorted)
        return rc;

      // The sort is stable and orders by English caption.
      return rc.OrderBy(o => o.Item1).ToList();
    }

    internal static List<Tuple<String, Guid>> GetListOfAllDefinitions(bool sorted)
    {
      List<Tuple<String, Guid>> rc = new List<Tuple<String, Guid>>();
      foreach (var panel in Definitions)
      {
        // Unlike GetDefinitionList, this skips disabled panels and analysis or core panel ids,
        // then appends the PanelSystem entries before the optional sort over the combined list.
        if (panel.Value.Enabled && !TabPanelUtilities.IsAnalysisOrCorePanelId(panel.Key))
          rc.Add(new Tuple<string, Guid>(panel.Value.EnglishCaption, panel.Key));
      }
      rc.AddRange(PanelSystem.GetDefinitionList(sorted: false));
      if (!sorted)
        return rc;

      return rc.OrderBy(o => o.Item1).ToList();
    }

    internal static void RegisteredDockBarTabs(NamedParametersEventArgs args)
    {
      try
      {
        // Reports every registered id, including disabled ones.
        args.SetGuidList("ids", GetDefinitionList(sorted: false));
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
      // handled is set even when building the list threw.
      args.Set("handled", true);
    }



  }
}
