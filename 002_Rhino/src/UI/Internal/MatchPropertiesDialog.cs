/*
 * Shows a modal checklist of property names for a match-properties operation. Each entry's initial
 * state and enabled state arrive as parallel uint arrays, where nonzero means true. The
 * constructor converts those arrays to bools and builds the checkboxes, putting the first 14 under
 * an "Object Properties" expander and the rest under "Additional Properties". Right-clicking a
 * checkbox isolates it within its own section, and a second right-click restores the rest of that
 * section. Once the dialog is built, Fields reports each checkbox as 1 or 0 in the same order as
 * the names.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using System;
using System.Linq;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
	class MatchPropertiesDialog : CommandDialog
	{
		readonly int m_length;
		readonly string[] m_names;
		readonly bool[] m_fields;
		readonly bool[] m_enabled;
    private readonly CheckBox[] m_checkboxes;
    /// <summary>
    /// Per-checkbox flag for whether that box is currently isolated by a right-click; only
    /// OnCheckBoxMouseDown sets or clears it.
    /// </summary>
    private readonly bool[] m_checked;
    /// <summary>
    /// Index of the first checkbox in the second section; it also decides which section a
    /// right-click acts on.
    /// </summary>
    const int m_split_index = 14;
		/// <summary>
		/// Set only after CreateUi has returned, so Fields never reads the checkbox array before it
		/// is filled.
		/// </summary>
		readonly bool m_created;

		public MatchPropertiesDialog(string[] names, uint[] fields, uint[] enabled)
		{
			m_names = names;
			m_length = names.Length;
			m_fields = new bool[m_length];
			// fields and enabled are read at the same indices as names, so each needs at least
			// names.Length entries.
			for (int i = 0; i < m_length; i++)
				m_fields[i] = Convert.ToBoolean(fields[i]);
			m_enabled = new bool[m_length];
			for (int i = 0; i < m_length; i++)
				m_enabled[i] = Convert.ToBoolean(enabled[i]);
			m_checkboxes = new CheckBox[m_length];
			m_checked = Enumerable.Repeat(false, m_length).ToArray();
			CreateUi();
			m_created = true;
		}

		void CreateUi()
		{
			Title = Localization.LocalizeString("Match Properties", 1425);
      Padding = new Padding(10);
			var outer_panel = new TableLayout { Spacing = new Size(4, 4) };

			for (int i = 0; i < m_split_index; i++)
			{
        m_checkboxes[i] = new CheckBox { Text = m_names[i], Checked = m_fields[i] };
        m_checkboxes[i].Enabled = m_enabled[i];
        m_checkboxes[i].ThreeState = false;
        // The tag holds the index so the right-click handler can find the box's section and its
        // peers in m_checkboxes.
        m_checkboxes[i].Tag = i;
        m_checkboxes[i].MouseDown += OnCheckBoxMouseDown;
        outer_panel.Rows.Add(m_checkboxes[i]); // Add the check box
			}

			// vertical space between check boxes and expandable
			outer_panel.Rows.Add(null);

			var extra_panel = new TableLayout { Spacing = new Size(4, 4) };

			for (int i = m_split_index; i < m_length; i++)
			{
        m_checkboxes[i] = new CheckBox { Text = m_names[i], Checked = m_fields[i] };
        m_checkboxes[i].Enabled = m_enabled[i];
        m_checkboxes[i].ThreeState = false;
        m_checkboxes[i].Tag = i;
        m_checkboxes[i].MouseDown += OnCheckBoxMouseDown;
        extra_panel.Rows.Add(m_checkboxes[i]); // Add the check box
			}
			
			extra_panel.Rows.Add(null);

			var outer_expander = new Expander
			{
				Header = Localization.LocalizeString("Object Properties", 1426),
				Expanded = true,
				Content = outer_panel
			};
			var extra_expander = new Expander
			{
				Header = Localization.LocalizeString("Additional Properties", 1427),
				Expanded = true,
				Content = extra_panel
			};

			var layout = new TableLayout { Spacing = new Size(4, 4) };
			layout.Rows.Add(outer_expander);
			layout.Rows.Add(extra_expander);

			Content = layout;

			// Keyboard shortcuts: [G] or [B] close the dialog as if the default button were clicked.
			KeyDown += (sender, args) =>
			{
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
			{
				return;
			}
			var cb = sender as CheckBox;
			if (cb != null)
			{
				e.Handled = true;
				cb.Checked = true;
				int tag = (int)cb.Tag;
				// Section bounds: a tag of 3 covers indices 0 to 13, and a tag of 16 covers 14 to
				// m_length minus 1.
				var i_start = tag < m_split_index ? 0 : m_split_index;
				var i_stop = tag < m_split_index ? m_split_index : m_length;
				// Clearing the other boxes' flags means a right-click on a different box always
				// starts a fresh isolation instead of a restore.
				for (int i = i_start; i < i_stop; i++)
				{
					if (i != tag)
					{
						m_checked[i] = false;
					}
				}
				// The first right-click isolates: this box stays checked and the rest of its
				// section are unchecked. The next right-click on the same box checks them all
				// again.
				if (!m_checked[tag])
				{
					m_checked[tag] = true;
					for (int i = i_start; i < i_stop; i++)
					{
						if (i != tag)
						{
							m_checkboxes[i].Checked = false;
						}
					}
				}
				else
				{
					m_checked[tag] = false;
					for (int i = i_start; i < i_stop; i++)
					{
						if (i != tag)
						{
							m_checkboxes[i].Checked = true;
						}
					}
				}
			}
		}

		public uint[] Fields
		{
			get
			{
				if (m_created)
				{
					var rc = new uint[m_length];
					for (int i = 0; i < m_length; i++)
					{
						var b = m_checkboxes[i].Checked;
            // A null Checked state is reported as 0.
            if (b.HasValue)
							rc[i] = Convert.ToUInt32(b.Value);
						else
							rc[i] = 0;
					}
					return rc;
				}
				return new uint[0];
			}
		}
	}
}
