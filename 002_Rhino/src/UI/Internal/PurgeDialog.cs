/*
 * Shows a purge dialog with one check box per named category, each preset from a parallel array of
 * flags. It reports the final check states back as 0/1 flags in the same order. Right-clicking a
 * check box toggles between isolating that box and checking all the others.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  class PurgeDialog : CommandDialog
  {
#pragma warning disable 0169
    private readonly int m_length;
    private readonly string[] m_names;
    private readonly bool[] m_fields;
    private readonly CheckBox[] m_checkboxes;
    private readonly bool[] m_checked;
    private readonly bool m_created;
#pragma warning restore 0169

    /// <summary>
    /// fields must have at least as many entries as names, and any nonzero flag starts its box
    /// checked.
    /// </summary>
    public PurgeDialog(string[] names, uint[] fields)
    {
      m_names = names;
      m_length = names.Length;
      m_fields = new bool[m_length];
      for (var i = 0; i < m_length; i++)
        m_fields[i] = Convert.ToBoolean(fields[i]);

      m_checkboxes = new CheckBox[m_length];
      m_checked = Enumerable.Repeat(false, m_length).ToArray();
      CreateUI();
      m_created = true;
    }

    private void CreateUI()
    {
      Title = Localization.LocalizeString("Purge", 2663);

      var label = Localization.LocalizeString("Unused information to purge", 2988);
      var l = new Label
      {
        Text = label,
        TextAlignment = TextAlignment.Left
      };

      var main = new RhinoDialogTableLayout(false);
      main.Rows.Add(new TableRow(new TableCell(l)));
      main.Rows.Add(null);

      var checkList = new TableLayout { Spacing = new Size(0, 5) };
      for (var i = 0; i < m_length; i++)
      {
        m_checkboxes[i] = new CheckBox { Text = m_names[i], Checked = m_fields[i], ThreeState = false, Tag = i };
        m_checkboxes[i].MouseDown += OnCheckBoxMouseDown;
        checkList.Rows.Add(m_checkboxes[i]);
      }
      checkList.Rows.Add(null);

      main.Rows.Add(checkList);
      Content = main;

      KeyDown += (sender, args) =>
      {
        // Enter, or Space while no checkbox has focus, closes with success only while the default
        // button is enabled.
        if ((args.IsKeyDown(Keys.Enter) || (args.IsKeyDown(Keys.Space) && !m_checkboxes.Any(c => c.HasFocus))) && DefaultButton.Enabled)
        {
          Close(Result.Success);
        }
      };

      FocusDefaultButtonOnLoad = true;
    }

    /// <summary>
    /// Right-click toggles isolation. m_checked remembers which box was isolated last, and clearing
    /// every other entry makes each box's toggle independent. Example with three boxes: right-click
    /// box 1 and only box 1 is checked; right-click box 1 again and all three are checked;
    /// right-click box 0 after isolating box 1 and only box 0 is checked.
    /// </summary>
    void OnCheckBoxMouseDown(object sender, MouseEventArgs e)
    {
      if (e.Buttons != MouseButtons.Alternate) return;

      var selected = sender as CheckBox;
      if (selected == null) return;

      // The clicked box is left checked whichever branch runs below.
      e.Handled = true;
      selected.Checked = true;

      var index = (int)selected.Tag;
      for (var i = 0; i < m_length; i++)
      {
        if (i != index) m_checked[i] = false;
      }

      if (!m_checked[index])
      {
        m_checked[index] = true;
        for (var i = 0; i < m_length; i++)
        {
          if (i == index) continue;
          m_checkboxes[i].Checked = false;
        }
      }
      else
      {
        m_checked[index] = false;
        for (var i = 0; i < m_length; i++)
        {
          if (i == index) continue;
          m_checkboxes[i].Checked = true;
        }
      }
    }

    /// <summary>
    /// Until construction finishes the array is empty. Afterwards it has one entry per name, 1 for
    /// a checked box and 0 otherwise, including a null state.
    /// </summary>
    public uint[] Fields
    {
      get
      {
        if (!m_created) return new uint[0];

        var fields = new uint[m_length];
        for (var i = 0; i < m_length; i++)
        {
          var c = m_checkboxes[i].Checked;
          if (c != null)
          {
            fields[i] = Convert.ToUInt32((bool)c);
          }
          else
          {
            fields[i] = 0;
          }
        }
        return fields;
      }
    }
  }
}
