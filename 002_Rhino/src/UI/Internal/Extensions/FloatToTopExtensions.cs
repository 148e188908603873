/*
 * A ToolbarItem is clicked. In the toolbar that owns the link, the code replaces the float-to-top
 * link button that points at the clicked item's toolbar with a copy of the clicked item. The copy
 * keeps the same link. Inside a CascadePanel, the toolbar to change is found through the panel's
 * PseudoOwner, and the swap runs later on the UI thread through AsyncInvoke.
 */
using System;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Eto.Forms;

namespace Rhino.UI.Internal.Extensions
{
  internal static class FloatToTopExtensions
  {
    public static void HandleFloatToTop(this ToolbarItem clickedItem, FlexiContainer host)
    {
      FlexiContainer sourceFlexi = host;
      CascadePanel? cascadeWindow = host?.ParentWindow as CascadePanel;
      // Inside a cascade window, the pseudo-owner's container is used rather than the host's; a
      // Window or null owner leaves no toolbar, and the check below returns.
      if (cascadeWindow is { })
      {
        Panel? pseudoOwner = cascadeWindow.PseudoOwner;
        sourceFlexi = pseudoOwner switch
        {
          FlexiContainer flexi => flexi,
          CascadePanel cascade => cascade.FindChild<FlexiContainer>(),
          Window win => null,
          null => null,
          _ => pseudoOwner.FindChild<FlexiContainer>()
        };
      }

      if (sourceFlexi?.Child?.Data is not NewToolBar sourceToolbar)
        return;

      Application.Instance.AsyncInvoke(() =>
      {
        for (int i = 0; i < sourceToolbar.Items.Count; i++)
        {
          ToolbarItem item = sourceToolbar.Items[i];
          // Only a FloatToTop link whose target is the clicked item's parent toolbar qualifies;
          // the first one that is removed is replaced at the same index, and the loop stops.
          if (item.Link.Id == Guid.Empty || item.Link.Id != clickedItem.Parent.Id || item.Link.Style != LinkStyle.FloatToTop)
            continue;

          ToolBarLink link = item.Link;
          if (link.TryGetToolbar(out NewToolBar? linkToolbar) && sourceToolbar.TryRemove(item))
          {
            // The copy takes over the old link, so the button still opens the same toolbar.
            ToolbarItem newItem = (ToolbarItem)clickedItem.ReturnCopy(true, false);
            newItem.Link = link;
            sourceToolbar.TryInsertAt(newItem, i);
            sourceFlexi.Invalidate(true, true);
            break;
          }
        }
      });
    }
  }
}
