/*
 * Lets the user pick one of the given items either by typing into an autocompleting combo box or
 * by clicking in a list box that shows the same items. The two change handlers keep the controls
 * in step, and the OK button is enabled only while the combo box holds text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Forms
{
  class ComboListBoxDialog : BaseDialog
  {
    private readonly ListBox m_list_box;
    private readonly ComboBox m_combo_box;

    public object SelectedItem
    {
      // Returns the typed text as a string, not the list item itself, so text that matches no item
      // can also come back.
      get { return m_combo_box.Text; }
      set
      {
        // The value must not be null, since ToString is called on it before the list box is
        // updated.
        m_combo_box.Text = value.ToString();
        m_list_box.SelectedValue = value;
      }
    }

    public ComboListBoxDialog(string title, string message, IList items)
    {
      Title = string.IsNullOrWhiteSpace(title) ? Localization.LocalizeString("ComboListBox", 41) : title;
      Message = message ?? Localization.LocalizeString("Select item", 42);
      MinimumSize = new Size(300, 0);

      DefaultButton.Enabled = false;

      m_list_box = new ListBox {DataStore = items.OfType<object>()};
      m_list_box.SelectedIndexChanged += ListBoxSelectedIndexChanged;

      m_combo_box = new ComboBox {DataStore = items.OfType<object>()};
      m_combo_box.TextChanged += ComboBoxTextChanged;
      m_combo_box.AutoComplete = true;

      // layout the UI
      Content = new TableLayout
      {
        Rows = {m_combo_box, m_list_box, null}
      };
    }

    private void ComboBoxTextChanged(object sender, EventArgs e)
    {
      // With empty text there is nothing to accept, so OK stays disabled until something is typed
      // or picked.
      DefaultButton.Enabled = m_combo_box.Text.Length > 0;

      if (m_combo_box.Text.Length == 0)
      {
        m_list_box.SelectedIndex = -1;
      }
    }

    private void ListBoxSelectedIndexChanged(object sender, EventArgs e)
    {
      // Clicking an item copies its text into the combo box, which raises ComboBoxTextChanged and
      // so enables OK; a cleared selection (index -1) empties the text instead.
      m_combo_box.Text = m_list_box.SelectedIndex >= 0 ? m_list_box.SelectedValue.ToString() : string.Empty;
    }
  }
}
