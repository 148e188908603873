/*
 * Builds a tab container as a tab row plus a content row, and lets the mouse wheel step
 * SelectedIndex. Children are created once: the tab row comes before the content row for top and
 * left tabs and after it for bottom and right tabs. The content row holds an optional gripper or
 * handle followed by the view for the selected item. If nothing is selected, the first toolbar or
 * panel child becomes the selection and is written back to the container.
 */
using System;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal class TabbedControl : InteractiveFlexControl
  {
    private FlexExtensions.TabRenderSide TabSide { get; set; }
    public ContainerViewModel Model => DataModel as ContainerViewModel;
    public Option<IToolbarContainer> Container => Option.Maybe(Model?.Container);
    public int SelectedIndex { get; set; }
    public TabbedControl(IToolbarContainer data, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      DataModel = new ContainerViewModel(data);
      TabSide = data.ResolveTabSide();
      Wrapping = WrapStyle.NewLine;

      Sizing = new FSize(
        FDimension.Grow(20),
        FDimension.Grow(20));
    }

    public override bool OnClick(Eto.Forms.MouseEventArgs e)
    {
      return false;
    }

    protected override bool CreateChildren()
    {
      if (Children.Count > 0)
      {
        return false;
      }

      if (Container is not Some<IToolbarContainer> tabContainer)
      {
        return false;
      }

      if (Data == null)
      {
        return false;
      }

      // Adding order decides placement, so the tab row lands on the side named by TabSide.
      if (TabSide is FlexExtensions.TabRenderSide.Top or FlexExtensions.TabRenderSide.Left)
      {
        AddTabRow(tabContainer.Value);
      }

      // Side tabs give the content full height and let it grow in width; otherwise it gets full
      // width and grows in height.
      var cont = new GenericContainer(this, Host)
      {
        ID = "content-row",
        Sizing = TabSide switch
          {
            FlexExtensions.TabRenderSide.Left or
              FlexExtensions.TabRenderSide.Right => new FSize(
              FDimension.Grow(20),
              FDimension.Percentage(100)),

            _ => new FSize(
              FDimension.Percentage(100),
              FDimension.Grow(20))
          }
      };

      var workspacePosition = Data.GetWorkspacePosition();

      // Top and bottom docks get a gripper; side docks get a handle only when the tabs are on the
      // side as well, and the row then wraps to a new line.
      if (workspacePosition is RhinoWorkspacePosition.Top or RhinoWorkspacePosition.Bottom)
      {
        cont.Add(new Gripper(Model, cont, Host) { ZIndex = 1 });
      }
      else if (workspacePosition is RhinoWorkspacePosition.Left or RhinoWorkspacePosition.Right &&
               TabSide is FlexExtensions.TabRenderSide.Left or FlexExtensions.TabRenderSide.Right)
      {
        cont.Add(new ContainerHandle(cont, tabContainer.Value, Host));
        cont.Wrapping = WrapStyle.NewLine;
      }

      // Try to find the selected item

      var theItem = tabContainer.Value.SelectedItem;

      // Picks the first child that is a toolbar or panel; with none, theItem stays empty and
      // unresolved contents are shown.
      if (theItem.IsNone())
      {
        foreach (var child in tabContainer.Value.Children)
        {
          if (child is IToolbarOrPanel innerToolbarOrPanel)
          {
            tabContainer.Value.SelectedId = innerToolbarOrPanel.Id;
            theItem = tabContainer.Value.SelectedItem;
            break;
          }
        }
      }

      switch (theItem)
      {
        case Some<IToolbarOrPanel> selected:
          switch (selected.Value)
          {
            // Own toolbars must be available on this platform; otherwise they fall to the default
            // case and show as unresolved.
            case NewToolBar tabToolbar when tabToolbar.IsAvailableOnPlatform():
              cont.Add(new ToolbarTabContents(tabToolbar, cont, Host));
              break;
            case PanelItem panelTabPanelContents:
              cont.Add(new PanelTabContents(panelTabPanelContents, cont, Host));
              break;
            case ReferencedToolbar referencedToolbarTabContents:
              cont.Add(new ToolbarTabContents(referencedToolbarTabContents, cont, Host));
              break;
            case ReferencedPanel tabPanelContents:
              cont.Add(new PanelTabContents(tabPanelContents, cont, Host));
              break;
            default:
              cont.Add(new UnresolvedContents(cont, Host));
              break;
          }

          break;
        default:
          cont.Add(new UnresolvedContents(cont, Host));
          break;
      }

      Add(cont);

      if (TabSide is FlexExtensions.TabRenderSide.Bottom or FlexExtensions.TabRenderSide.Right)
      {
        AddTabRow(tabContainer.Value);
      }

      return true;
    }

    private void AddTabRow(IToolbarContainer container)
    {
      if (Data == null)
      {
        return;
      }

      // With HideSingleTabWhenDocked and exactly one child, no tab row is added at all.
      if (Settings.Tabs.HideSingleTabWhenDocked && Data.Children.Count == 1)
      {
        // This control will just be empty, which is what we want.
      }
      else
      {
        var row = new TabRow(container, this, Host) {ZIndex = 3};
        Add(row);
      }
    }

    protected override void OnPaint(Eto.Forms.PaintEventArgs e)
    {
    }

    public override bool OnScroll(Eto.Forms.MouseEventArgs e)
    {
      // Wheel direction is inverted: a height of 3 steps back 3 and a height of -0.5 steps forward
      // 1. Out-of-range moves return false and leave SelectedIndex unchanged.
      var delta = -EnsureIndexableDelta(e.Delta.Height);
      var newIndex = SelectedIndex + delta;
      if (newIndex < 0)
      {
        return false;
      }

      // The index must stay below Children.Count, at or before the last child.
      if (newIndex >= Children.Count)
      {
        return false;
      }

      SelectedIndex = newIndex;
      return true;
    }

    private static int EnsureIndexableDelta(float height)
    {
      // Values under 0.01 in size become 0, other fractions round away from zero to 1 or -1, and
      // larger values truncate toward zero, e.g. 2.7 to 2 and -1.5 to -1.
      return
        Math.Abs(height) < 0.01 ? 0 : // We sometimes get very small values - we need to round them away to prevent oscillation
        height < 0 && height > -1 ? -1 : // We also need to make sure as we round the value does not round to 0
        height > 0 && height < 1 ? 1 : // otherwise we get no movement while we should get some
        (int)height;
    }
  }
}
