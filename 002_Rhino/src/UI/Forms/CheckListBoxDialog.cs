/*
 * Shows one checkbox per item, labelled with the item's ToString and checked from the matching
 * checkState entry. Each toggle is written straight back into the caller's checkState list, so the
 * caller reads the choices from that list after the dialog closes.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591 // disable warning about no xml comments

namespace Rhino.UI.Forms
{
  class CheckListBoxDialog : BaseDialog
  {
    public CheckListBoxDialog(string title, string message, IList items, IList<bool> checkState)
    {
      Title = string.IsNullOrWhiteSpace(title) ? Localization.LocalizeString("CheckListBox", 39) : title;
      Message = message ?? Localization.LocalizeString("Select item(s)", 40);
      MinimumSize = new Size(300, 150);

      var layout = new TableLayout { Padding = new Padding(5), Spacing = new Size(5, 5) };

      // Pads the caller's list with false until every item has an entry; a longer list keeps its
      // extra entries.
      while(checkState.Count < items.Count)
      {
        checkState.Add(false);
      }

      for (var i = 0; i < items.Count; i++)
      {
        var item = items[i];
        var cb = new CheckBox
        {
          Text = item.ToString(),
          Checked = checkState[i]
        };
        // Copies the loop index so each handler writes to its own entry.
        var index = i;
        cb.CheckedChanged += (sender, e) => checkState[index] = cb.Checked.GetValueOrDefault();
        layout.Rows.Add(cb);
      }

      layout.Rows.Add(null);

      Content = new Scrollable { Content = layout };
    }
  }
}
