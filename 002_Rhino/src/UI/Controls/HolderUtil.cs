/*
 * Stores and reads whether a collapsible section is expanded, keyed by the plug-in whose assembly
 * defines the section's type. Both methods find that plug-in the same way, and fall back to the
 * commands plug-in when none is found. When no plug-in is found, a native section instead keeps
 * its state in a static dictionary keyed by its Id. Other states live under a hidden
 * "section-expanded" settings child, with one node per section.
 */
using System;
using System.Collections.Generic;

using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Controls
{
  class HolderUtil
  {
    
    /// <summary>
    /// Used to maintain expansion state in case PlugIn is not found
    /// </summary>
    static readonly System.Collections.Generic.Dictionary<Guid, bool> m_expansion_states = new System.Collections.Generic.Dictionary<Guid, bool>();

    /// <summary>
    /// Sets the expanded state of a section in Plug-In settings
    /// </summary>
    public static void SetIsExpanded(ICollapsibleSection sec, bool expanded)
    {
      var sec_type = sec.GetType();
      var pi = Rhino.PlugIns.PlugIn.Find(sec_type.Assembly);
      if (pi == null && sec_type.Assembly == System.Reflection.Assembly.GetExecutingAssembly())
        pi = UI.EtoExtensions.CommandsPlugIn;

      if(pi == null)
      {
        if (sec is NativeCollapsibleSection)
        {
          // store locally for later use
          m_expansion_states[sec.Id] = expanded;
          return;
        }
        // A non-native section with no plug-in uses the commands plug-in's settings. If that is
        // also null, nothing is stored.
        pi = UI.EtoExtensions.CommandsPlugIn;
      }

      if (pi != null)
      {
        var s = pi.Settings.AddChild("section-expanded");
        if (s == null)
          return;

        s.HiddenFromUserInterface = true;

        // Sections with the same SettingsTag, or the same type and no tag, share one stored state.
        var name = string.IsNullOrEmpty(sec.SettingsTag) ? sec_type.FullName : sec.SettingsTag;
        var sec_node = s.AddChild(name);
        if (sec_node != null)
        {
          sec_node.HiddenFromUserInterface = true;
          sec_node.SetBool("expanded", expanded);
        }
      }
    }

    /// <summary>
    /// Returns true if the section is expanded
    /// </summary>
    public static bool IsExpanded(ICollapsibleSection sec)
    {
      var sec_type = sec.GetType();
      var pi = Rhino.PlugIns.PlugIn.Find(sec_type.Assembly);
      if (pi == null && sec_type.Assembly == System.Reflection.Assembly.GetExecutingAssembly())
        pi = UI.EtoExtensions.CommandsPlugIn;

      if(pi == null)
      {
        // A native section that has no stored state here is looked up in the commands plug-in's
        // settings instead.
        if (sec is NativeCollapsibleSection && m_expansion_states.TryGetValue(sec.Id, out bool value))
        {
          return value;
        }
        pi = UI.EtoExtensions.CommandsPlugIn;
      }

      if (pi != null)
      {
        var s = pi.Settings.AddChild("section-expanded");
        if (s == null)
          return false;

        s.HiddenFromUserInterface = true;

        var name = string.IsNullOrEmpty(sec.SettingsTag) ? sec_type.FullName : sec.SettingsTag;
        var sec_node = s.AddChild(name);
        if (sec_node != null)
        {
          sec_node.HiddenFromUserInterface = true;
          // If no "expanded" value has been saved yet, the section's InitiallyExpanded value is
          // returned.
          return sec_node.GetBool("expanded", sec.InitiallyExpanded);
        }
      }

      // This is reached only when no plug-in settings are available, and the section then counts
      // as expanded.
      return true;
    }
  }
}
