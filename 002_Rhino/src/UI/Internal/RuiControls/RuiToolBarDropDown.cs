using Rhino.UI.Internal.TabPanels;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.RuiControls
{
  /// <summary>
  /// Drop down to select toolbar from shared toolbars.
  /// </summary>
  internal class RuiToolBarDropDown : DropDown
  {
    public void LoadToolBars(ToolBarFileController file, Guid cullToolBarId)
    {
      if (null != file) 
      {
        // Labels are collected in a list and ordered when the items are added, so two toolbars
        // with the same label are both kept.
        var tbs = new List<KeyValuePair<string, string>>();
        file.IterateToolBars(true, (key, tb) =>
        {
          if (null == tb || Guid.Empty == tb.Id || tb.Id == cullToolBarId)
            return;

          var label = tb.Text?.Text;
          if (string.IsNullOrWhiteSpace(label))
            label = $"{tb.Id}".ToLower();

          tbs.Add(new KeyValuePair<string, string>(label, $"{tb.Id}".ToLower()));
        });

        // The no-link entry is added first so it always heads the list, with the same lower-case
        // Guid format as LinkedToolBarIdString. Items are appended, never cleared, so calling this
        // twice duplicates the entries.
        this.Items.Add(LOC.STR("(No link)", this), $"{Guid.Empty}".ToLower());
        foreach (var i in tbs.OrderBy(i => i.Key))
          this.Items.Add(i.Key, i.Value);
      }
    }
  }
}
