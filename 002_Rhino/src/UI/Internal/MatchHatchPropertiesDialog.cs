using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  /// <summary>
  /// Lets the user choose which hatch and object properties to match.
  /// Right-clicking a checkbox checks it and unchecks the other checkboxes in
  /// its group; right-clicking it again checks all the other checkboxes in the
  /// group.
  /// </summary>
  internal class MatchHatchPropertiesDialog : CommandDialog
  {
    /// <summary>
    /// Defines the visual groups and the fields they contain.
    /// Groups are rendered as collapsible expanders; each row within a group is a
    /// separate checkbox.
    /// </summary>
    private static GroupDef[] BuildGroups()
    {
      return new[]
    {
      new GroupDef(
        Localization.LocalizeString("Hatch Properties", 2100),
        new FieldDef(MatchHatchField.Pattern, Localization.LocalizeString("Pattern", 776)),
        new FieldDef(MatchHatchField.BasePoint, Localization.LocalizeString("Base point", 473)),
        new FieldDef(MatchHatchField.Rotation, Localization.LocalizeString("Rotation", 335)),
        new FieldDef(MatchHatchField.Scale, Localization.LocalizeString("Scale", 336)),
        new FieldDef(MatchHatchField.PatternPrintWidth, Localization.LocalizeString("Pattern Print Width", 4430))
      ),
      new GroupDef(
        Localization.LocalizeString("Boundary", 1752),
        new FieldDef(MatchHatchField.ShowBoundary, Localization.LocalizeString("Show Boundary", 2103)),
        new FieldDef(MatchHatchField.BoundaryLinetype, Localization.LocalizeString("Linetype", 2125)),
        new FieldDef(MatchHatchField.BoundaryLinetypeScale, Localization.LocalizeString("Linetype Scale", 2126)),
        new FieldDef(MatchHatchField.BoundaryPrintWidth, Localization.LocalizeString("Boundary Print Width", 4432))
      ),
      new GroupDef(
        Localization.LocalizeString("Colors", 2112),
        new FieldDef(MatchHatchField.PatternColor, Localization.LocalizeString("Pattern Color", 4425)),
        new FieldDef(MatchHatchField.BackgroundColor, Localization.LocalizeString("Background Color", 4426)),
        new FieldDef(MatchHatchField.BoundaryColor, Localization.LocalizeString("Boundary Color", 4427)),
        new FieldDef(MatchHatchField.FillStyle, Localization.LocalizeString("Fill Style", 2413))
      ),
      new GroupDef(
        Localization.LocalizeString("Object Properties", 1426),
        new FieldDef(MatchHatchField.Layer, Localization.LocalizeString("Layer", 2122)),
        new FieldDef(MatchHatchField.Name, Localization.LocalizeString("Name", 2121)),
        new FieldDef(MatchHatchField.UserText, Localization.LocalizeString("Attribute User Text", 1266))
      ),
    };
    }

    /// <summary>
    /// Keyed by field so SelectedFields can read state back without walking the layout; each field
    /// gets exactly one checkbox.
    /// </summary>
    readonly Dictionary<MatchHatchField, CheckBox> m_checkboxes = new Dictionary<MatchHatchField, CheckBox>();
    /// <summary>
    /// Every checkbox in a group maps to the same shared list, so a lookup from any member yields
    /// the whole group including itself.
    /// </summary>
    readonly Dictionary<CheckBox, List<CheckBox>> m_group_peers = new Dictionary<CheckBox, List<CheckBox>>();
    /// <summary>
    /// Per-checkbox toggle state for right-click isolation: true means the last right-click on it
    /// unchecked its peers, so the next one restores them.
    /// </summary>
    readonly Dictionary<CheckBox, bool> m_isolated     = new Dictionary<CheckBox, bool>();

    MatchHatchPropertiesDialog(ISet<MatchHatchField> initiallyChecked)
    {
      Title = Localization.LocalizeString("Match Hatch Properties", 3407);
      Padding = new Padding(10);

      var outer = new TableLayout { Spacing = new Size(4, 4) };

      foreach (var group in BuildGroups())
      {
        var groupLayout = new TableLayout { Spacing = new Size(4, 4) };

        List<CheckBox> groupCheckBoxes = new List<CheckBox>();
        foreach (var field in group.Fields)
        {
          var cb = new CheckBox
          {
            Text = field.Label,
            Checked = initiallyChecked.Contains(field.Field),
            ThreeState = false,
          };
          cb.Tag = field.Field;
          cb.MouseDown += OnCheckBoxMouseDown;
          m_checkboxes[field.Field] = cb;
          // Every checkbox starts not isolated, so the first right-click always isolates rather
          // than restores.
          m_isolated[cb] = false;
          groupCheckBoxes.Add(cb);
          groupLayout.Rows.Add(cb);
        }


        // A null row is a spacer that soaks up extra height, keeping the checkboxes packed at the
        // top of the expander.
        groupLayout.Rows.Add(null);

        // The peer list is assigned only after the group is complete, so each entry sees every
        // member of its group.
        foreach (var cb in groupCheckBoxes)
        {
          m_group_peers[cb] = groupCheckBoxes;
        }

        outer.Rows.Add(new Expander
        {
          Header = group.Header,
          Expanded = true,
          Content = groupLayout,
        });
      }

      Content = outer;

      // Keyboard shortcuts: [G] or [B] close the dialog as if the default button were clicked.
      KeyDown += (sender, args) =>
      {
        // Only fires while the default button is enabled, so the shortcut cannot accept a state
        // the dialog itself would refuse.
        if (args.IsKeyDown(Keys.G) || args.IsKeyDown(Keys.B))
        {
          if (DefaultButton.Enabled)
          {
            Close(Result.Success);
          }
        }
      };
      FocusDefaultButtonOnLoad = true;
    }

    void OnCheckBoxMouseDown(object sender, MouseEventArgs e)
    {
      if (e.Buttons != MouseButtons.Alternate)
        return;

      var right_clicked = sender as CheckBox;
      if (right_clicked == null)
        return;

      // Marked handled so the platform does not also treat the right-click as a normal toggle of
      // the box.
      e.Handled = true;
      right_clicked.Checked = true;

      var group = m_group_peers[right_clicked];

      // Clearing the peers' flags first means isolation belongs to one box at a time;
      // right-clicking a different box in the group always isolates it fresh.
      foreach (var checkbox in group)
      {
        if (checkbox != right_clicked)
        {
          m_isolated[checkbox] = false;
        }
      }

      // First right-click isolates: this box checked, peers unchecked. A second right-click on the
      // same box keeps it checked and re-checks all peers.
      if (!m_isolated[right_clicked])
      {
        m_isolated[right_clicked] = true;

        foreach (var checkbox in group)
        {
          if (checkbox != right_clicked)
          {
            checkbox.Checked = false;
          }
        }
      }
      else
      {
        m_isolated[right_clicked] = false;

        foreach (var checkbox in group)
        {
          if (checkbox != right_clicked)
          {
            checkbox.Checked = true;
          }
        }
      }
    }

    /// <summary>The set of fields the user has checked.</summary>
    HashSet<MatchHatchField> SelectedFields
    {
      get
      {
        var result = new HashSet<MatchHatchField>();
        foreach (var kv in m_checkboxes)
        {
          // Checked is nullable; only an explicit true counts, so an unset state is treated as
          // unchecked.
          if (kv.Value.Checked == true)
            result.Add(kv.Key);
        }
        return result;
      }
    }

    /// <summary>By default every field is checked.</summary>
    static HashSet<MatchHatchField> DefaultFields()
    {
      // Every enum value is included, so a new MatchHatchField member is checked by default but
      // has no checkbox unless added to BuildGroups.
      return new HashSet<MatchHatchField>((MatchHatchField[])Enum.GetValues(typeof(MatchHatchField)));
    }


    /// <summary>
    /// Copies ALL user strings from <paramref name="source"/> to <paramref name="target"/>,
    /// overwriting any that already exist in the target.
    /// </summary>
    internal static void CopyUserStrings(ObjectAttributes source, ObjectAttributes target)
    {
      // remove existing
      foreach (var key in target.GetUserStrings().AllKeys)
        target.SetUserString(key, null);

      // add from source
      var dict = source.GetUserStrings();
      // Runs after every target key was cleared, so the target ends with exactly the source's
      // keys; an empty source leaves the target with no user strings.
      foreach (string key in dict.AllKeys)
        target.SetUserString(key, dict[key]);
    }

    /// <summary>Shows the dialog modally. Returns checked fields, or null if cancelled.</summary>
    public static HashSet<MatchHatchField> Show()
    {
      var dlg    = new MatchHatchPropertiesDialog(DefaultFields());
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      // Anything other than Success, including closing the window, returns null rather than an
      // empty set.
      return result == Result.Success ? dlg.SelectedFields : null;
    }


    /// <summary>A single checkbox field: its stable identity (used for logic) and its display label.</summary>
    class FieldDef
    {
      public MatchHatchField Field { get; }
      public string Label { get; }
      public FieldDef(MatchHatchField field, string label) { Field = field; Label = label; }
    }

    /// <summary>A visual group: a collapsible expander with its fields as checkboxes beneath.</summary>
    class GroupDef
    {
      public string Header { get; }
      public FieldDef[] Fields { get; }
      public GroupDef(string header, params FieldDef[] fields) { Header = header; Fields = fields; }
    }
  }
}
