/*
 * Appends to a drop-down a "(No link)" entry keyed by the empty Guid, then the file's toolbars
 * sorted by title and keyed by lower-case id text. Toolbars with an empty id or the culled id are
 * left out, and nothing is added for a null file.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;

namespace Rhino.UI.RuiIo.Controls
{
  class RuiToolBarDropDown : DropDown
  {
    public void LoadToolBars(RuiFile file, Guid cullToolBarId)
    {
      if (null != file)
      {
        var sortedToolBarTitles = new List<KeyValuePair<string, string>>();

        foreach (KeyValuePair<Guid, RuiToolBar> itemKvp in file.ToolBars.Collection)
        {
          RuiToolBar item = itemKvp.Value;
          if (null != item && Guid.Empty != item.Id && cullToolBarId != item.Id)
          {
            string title = item.Text?.Text;
            // An untitled toolbar is listed under its id text.
            if (string.IsNullOrWhiteSpace(title)) { title = $"{item.Id}".ToLower(); }
            // Titles are sorted when the items are added, so two toolbars with the same title are
            // both listed.
            sortedToolBarTitles.Add(new KeyValuePair<string, string>(title, $"{item.Id}".ToLower()));
          }
        }

        Items.Add(LOC.STR("(No link)", this), $"{Guid.Empty}".ToLower());
        foreach (KeyValuePair<string, string> titlePair in sortedToolBarTitles.OrderBy(t => t.Key))
        {
          Items.Add(titlePair.Key, titlePair.Value);
        }
      }
    }
  }
}
