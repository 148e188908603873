/*
 * Builds a new toolbar group from a list of toolbar controllers and registers it in this
 * collection, which belongs to a file. When the caller gives no usable name, the name is derived
 * from the file's alias, adding a counter until no group in the file's ToolBarGroups has that
 * name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.RuiIo
{
  class RuiToolBarGroupCollection : RuiToolBarCollectionT<RuiToolBarGroup>
  {
    public RuiToolBarGroupCollection(RuiFile file)
      : base(file)
    {
    }

    public RuiToolBarGroup AddNewToolBarGroup(List<ToolBarController> toolbars, string newGroupName)
    {
      // Returns null and adds nothing if the list is null or empty, its first entry is null, or
      // the collection has no file.
      if (toolbars == null || toolbars.Count < 1)
      {
        return null;
      }
      var firstToolbar = toolbars[0];
      if (firstToolbar == null)
      {
        return null;
      }
      var ruiFile = File;
      if (ruiFile == null)
      {
        return null;
      }

      if (string.IsNullOrWhiteSpace(newGroupName))
      {
        newGroupName = ruiFile.Alias;

        // The loop has no fixed bound and ends at the first free name. For example, with alias
        // "Default" and groups "Default" and "Default 1" already present, it tries "Default", then
        // "Default 1", then settles on "Default 2".
        for (var i = 1; true; i++)
        {
          bool found = false;
          ruiFile.ToolBarGroups.Iterate((id, group) =>
          {
            if (string.Equals(newGroupName, group.Text.Text, StringComparison.OrdinalIgnoreCase))
              found = true;
          });

          if (!found)
            break;

          newGroupName = ruiFile.Alias + string.Format(" {0}", i);
        }
      }

      var newGroup = new RuiToolBarGroup(File, Guid.NewGuid());
      newGroup.Text.Text = newGroupName;

      foreach (var toolbar in toolbars)
      {
        // Each toolbar becomes an item with a fresh id, the toolbar's text and id, and an empty
        // side bar id.
        var item = new RuiToolBarGroupItem(newGroup, Guid.NewGuid(), toolbar.TextString, toolbar.Id, Guid.Empty);
        newGroup.AddItem(item.Id, item);
      }

      AddItem(newGroup.Id, newGroup);

      // The group is fetched back by its id after being added.
      return GetItem(newGroup.Id);
    }
  }
}
