/*
 * Holds the object manager preview options (size, display mode, block origin visibility and view
 * projection) and stores them under ObjectManager then Preview in the current Rhino settings.
 * ReadFromSettings obtains that branch and loads the values, and SaveToSettings writes them back.
 * ContextMenu builds a menu whose items change one option and save at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Rhino.Display;
using Rhino.Geometry;
using System.Linq;
using Eto.Forms;

namespace Rhino.UI.ObjectManager
{
  internal class ObjectManagerPersistentSettings
  {
    DefinedViewportProjection m_viewProjection = DefinedViewportProjection.Perspective;

    public int Size { get; set; } = 100;
    public Guid DisplayModeId { get; set; } = DisplayModeDescription.WireframeId;
    public bool ShowBlockOrigin { get; set; } = true;
    public Dictionary<Guid, string> DisplayModes { get; private set; } = new Dictionary<Guid, string>();

    /// <summary>
    /// Keeps only display modes whose RealtimeDisplayId is Guid.Empty. A mode with no
    /// DisplayAttributes yields null, which does not equal Guid.Empty, so it is left out. A
    /// repeated id keeps its first name.
    /// </summary>
    public ObjectManagerPersistentSettings()
    {
      var list = DisplayModeDescription.GetDisplayModes();
      foreach (var dm in list)
      {
        var realtimeId = dm.DisplayAttributes?.RealtimeDisplayId;
        if (realtimeId == Guid.Empty && !DisplayModes.ContainsKey(dm.Id))
          DisplayModes.Add(dm.Id, dm.LocalName);
      }
    }

    PersistentSettings Settings
    {
      get
      {
        var persistent = PersistentSettings.FromPlugInId(RhinoApp.CurrentRhinoId);
        if (persistent == null)
          return null;
        return persistent;
      }
    }

    public void ReadFromSettings()
    {
      var operatingSystemSettings = Settings;
      if (operatingSystemSettings != null)
      {
        operatingSystemSettings.HiddenFromUserInterface = true;
        var settings = operatingSystemSettings.AddChild("ObjectManager");
        settings.HiddenFromUserInterface = true;
        settings = settings.AddChild("Preview");
        settings.HiddenFromUserInterface = true;
        // Size is read with a default of 100 and bounds of 0 and 1000.
        Size = settings.GetInteger("Size", 100, 0, 1000);
        ViewProjection = settings.GetEnumValue<DefinedViewportProjection>("ViewProjection", DefinedViewportProjection.Perspective);
        DisplayModeId = settings.GetGuid("DisplayModeId", DisplayModeDescription.WireframeId);
        ShowBlockOrigin = settings.GetBool("ShowBlockOrigin", true);
      }
    }

    /// <summary>
    /// Looks up the branch with GetChild, not AddChild, and returns without writing if either level
    /// is null. Nothing is saved until that branch is present, such as the one ReadFromSettings
    /// obtains through AddChild.
    /// </summary>
    public void SaveToSettings()
    {
      if (Settings == null)
        return;
      
      var settings = Settings.GetChild("ObjectManager");
      if (settings == null)
        return;

      settings = settings.GetChild("Preview");
      if (settings == null)
        return;

      settings.SetInteger("Size", Size);
      settings.SetEnumValue("ViewProjection", ViewProjection);
      settings.SetGuid("DisplayModeId", DisplayModeId);
      settings.SetBool("ShowBlockOrigin", ShowBlockOrigin);
    }

    public DefinedViewportProjection ViewProjection
    {
      get { return m_viewProjection; }
      set { m_viewProjection = value; }
    }

    public ContextMenu ContextMenu()
    {
      // Maps each projection's integer value to its name. With more than two entries, the first
      // and last keys in enumeration order are removed from the menu.
      var projections = Enum.GetValues(typeof(DefinedViewportProjection)).Cast<DefinedViewportProjection>().ToDictionary(t => (int)t, t => t.ToString());
      if (projections.Count > 2)
      {
        projections.Remove(projections.Keys.Last());
        projections.Remove(projections.Keys.First());
      }
      var menu = new ContextMenu();
      var menuItem1 = new CheckMenuItem { Text = Localization.LocalizeString("Show Block Origin", 2890), Checked = ShowBlockOrigin};
      menuItem1.Click += (s, e) =>
      {
        ShowBlockOrigin = !ShowBlockOrigin;
        SaveToSettings();
      };
      menu.Items.Add(menuItem1);
      menu.Items.AddSeparator();

      // menuItem is declared inside the loop body, so each click handler reads its own item's Tag.
      foreach (var p in DisplayModes)
      {
        var menuItem = new CheckMenuItem { Text = p.Value, Tag = p.Key };
        menuItem.Checked = object.Equals(p.Key, DisplayModeId);
        menuItem.Click += (s, e) =>
        {
          DisplayModeId = (Guid)menuItem.Tag;
          SaveToSettings();
        };
        menu.Items.Add(menuItem);
      }

      menu.Items.AddSeparator();

      foreach (var p in projections)
      {
        var menuItem = new CheckMenuItem { Text = p.Value, Tag = p.Key };
        // Compares names ordinally, so only the item whose name equals the current projection's
        // name is checked.
        menuItem.Checked = string.CompareOrdinal(p.Value, ViewProjection.ToString()) == 0;
        menuItem.Click += (s, e) =>
        {
          // The item text is parsed back into the enum. If parsing fails, the integer stored in
          // Tag is cast instead.
          if (!Enum.TryParse(menuItem.Text, out DefinedViewportProjection viewProjection))
            viewProjection = (DefinedViewportProjection)(int)menuItem.Tag;
          ViewProjection = viewProjection;
          SaveToSettings();
        };
        menu.Items.Add(menuItem);
      }

      return menu;
    }
  }
}
