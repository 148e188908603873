#pragma warning disable CA1416 // Validate platform compatibility

using System;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using Eto.Forms;
using Eto.Drawing;
using static Rhino.UI.Internal.TabPanels.Flex.FlexExtensions;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  /// <summary>
  /// Represents a row of tabs.
  /// </summary>
  class TabRow : InteractiveFlexControl
  {
    /// <summary>
    /// The side of the tabs.
    /// </summary>
    public TabRenderSide TabSide
    {
      get;
      set;
    }

    /// <summary>
    /// The model for the tabs.
    /// </summary>
    public ContainerViewModel Model => DataModel as ContainerViewModel;

    /// <summary>
    /// The container for the tabs.
    /// </summary>
    public IToolbarContainer Container => this.Model?.Container;

    /// <summary>
    /// Creates a new instance of the <see cref="TabRow"/> class.
    /// </summary>
    public TabRow(IToolbarContainer data, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      this.CanBeSelected = false;
      this.DataModel = new ContainerViewModel(data);
      this.TabSide = data.ResolveTabSide();
      this.Sizing = this.TabSide switch
      {
        TabRenderSide.Left or TabRenderSide.Right => new FSize(FDimension.Fixed(Settings.Tabs.TabHeight), FDimension.Percentage(100)),
        _ => new FSize(FDimension.Percentage(100), FDimension.Fixed(Settings.Tabs.TabHeight))
      };
      this.Wrapping = WrapStyle.Hide;
    }

    #region Events

    /// <inheritdoc />
    public override bool OnClick(MouseEventArgs e)
    {
      return false;
    }

    #endregion

    #region Layout

    /// <inheritdoc />
    protected override bool CreateChildren()
    {
      // Children are built once; a rebuild needs the existing children removed first.
      if (this.Children.Count > 0)
      {
        // if children already exist, let's skip this for now
        return false;
      }

      if (this.Container == null)
      {
        return false;
      }

      // Only a row whose parent has its own parent counts as hosted in a panel, and only then is a
      // gear button added.
      var host_in_panel = this.Parent?.Parent != null;

      var tab_nodes = this.Container.Children.OfType<IToolbarOrPanel>().ToList();

      // Top shows prefix space.
      if (this.TabSide == TabRenderSide.Top && !Settings.Tabs.LockLayout)
      {
        var prefix_space = new SpaceControl(this, new FSize(FDimension.Fixed(20), FDimension.Fixed(Settings.Tabs.TabHeight)), flexi: this.Host);
        this.Add(prefix_space);
      }

      // Left/right always sits the gear now.
      else if (this.TabSide is TabRenderSide.Left or TabRenderSide.Right)
      {
        if (host_in_panel)
        {
          if (this.Container is ContainerData data)
          {
            var gear = new GearSettingsButton(this, data, flexi: this.Host);
            this.Add(gear);
          }
        }
      }

      // The 16 and the Grow(80) swap axes with the side, so the strip always grows along the row.
      var tabs = new GenericContainer(this, flexi: this.Host)
      {
        Sizing = this.TabSide switch
        {
          TabRenderSide.Top or TabRenderSide.Bottom => new FSize(FDimension.Grow(80), FDimension.Fixed(16)),
          _ => new FSize(FDimension.Fixed(16), FDimension.Grow(80)),
        },
        Wrapping = WrapStyle.Hide,
        ID = "tabs",
      };

      // Stays 0 when no node matches SelectedId, so the first tab is layered on top.
      var visual_tab_index = 0;

      for (int i = 0; i < tab_nodes.Count; i++)
      {
        if (tab_nodes[i].Id == this.Container.SelectedId)
        {
          visual_tab_index = i;
          break;
        }
      }

      for (int i = 0; i < tab_nodes.Count; i++)
      {
        var node = tab_nodes[i];
        // Selected tab gets 1000 so it draws above every neighbour; the others get minus their
        // distance from it, so nearer tabs overlap farther ones. With the selection at index 2,
        // index 0 gets -2, index 1 gets -1, index 3 gets -1.
        var z_index = i == visual_tab_index ? 1000 : -Math.Abs(i - visual_tab_index);

        var tab_control = new TabIcon(node, this.Container, tabs, flexi: Host)
        {
          ZIndex = z_index // alter the z-index so the current tab is always on top
        };
        tabs.Add(tab_control);
      }

      this.Add(tabs);

      if (Options.AllowMenus)
      {
        var hidden = new HiddenTabs(this, flexi: this.Host);
        this.Add(hidden);
      }

      // Top always sits the gear last now.
      if (this.TabSide == TabRenderSide.Top)
      {
        if (host_in_panel)
        {
          if (this.Container is ContainerData data)
          {
            var gear = new GearSettingsButton(this, data, flexi: this.Host);
            this.Add(gear);
          }
        }
      }

      return true; // something was changed
    }

    /// <inheritdoc />
    protected override void OnPaint(PaintEventArgs e)
    {
      if (this.Container == null)
      {
        return;
      }

      if (this.Container.Children.Count < 1)
      {
        return;
      }

      var x = (float)0;
      var y = (float)0;

      // Bounds start at the origin and take their size from Sizing, so the lines below are drawn
      // in this control's local space.
      var bounds = new RectangleF(x, y, this.Sizing.WidthValue, this.Sizing.HeightValue);
      
      var hit = new RectangleF(0, 0, 0, 0);
      var id = Guid.Empty;

      if (this.Data is IToolbarContainer node)
      { 
        id = node.SelectedId;
      }

      foreach (var child in this.Children)
      {
        // Matches the "tabs" ID set in CreateChildren; renaming either one means no selected tab
        // is found, hit stays empty at the origin and the border runs unbroken.
        if (child.ID == "tabs")
        {
          foreach (var tab in ((GenericContainer)child).Children)
          {
            if (tab is TabIcon toolbar_tab)
            {
              if (toolbar_tab.Data?.Id == id)
              {
                hit = tab.Bounds;
                break;
              }
            }
          }

          break;
        }
      }

      // Widening the hit box along the row leaves a gap in the border, so the selected tab looks
      // joined to the content. The top/bottom case uses one unit less.
      switch (this.TabSide)
      {
        case TabRenderSide.Top or TabRenderSide.Bottom:
          hit.Inflate(new SizeF(Settings.Tabs.TabRadius / 2 - 1, 0f));
          break;
        case TabRenderSide.Left or TabRenderSide.Right:
          hit.Inflate(new SizeF(0f, Settings.Tabs.TabRadius / 2));
          break;
      }

      if (this.TabSide == TabRenderSide.Top && !Settings.Tabs.LockLayout)
      {
        // Tab bounds are relative to the tab strip, which sits after the prefix space, so they are
        // moved into row coordinates here.
        hit.Location += new PointF(20f, 0f);
      }

      var pen = Settings.Style.Border.GetPen();

      // Each side draws two segments, one on either side of the selected tab, leaving the gap
      // where the tab opens.
      if (this.TabSide == TabRenderSide.Left)
      {
        DrawLine(e.Graphics, pen, bounds.TopRight, hit.TopRight);
        DrawLine(e.Graphics, pen, hit.BottomRight, bounds.BottomRight);
      }
      else if (this.TabSide == TabRenderSide.Right)
      {
        DrawLine(e.Graphics, pen, bounds.TopLeft, hit.TopLeft);
        DrawLine(e.Graphics, pen, hit.BottomLeft, bounds.BottomLeft);
      }
      else
      {
        DrawLine(e.Graphics, pen, bounds.BottomLeft, hit.BottomLeft);
        DrawLine(e.Graphics, pen, hit.BottomRight, bounds.BottomRight);
      }
    }

    /// <summary>
    /// Attempts to draw a line between two points, so long as length within range.
    /// </summary>
    private static void DrawLine(Graphics graphics, Pen pen, PointF start, PointF end)
    {
      // Segments shorter than one unit are skipped, for example when the selected tab touches the
      // row's edge.
      if (start.Distance(end) < 1f)
      {
        return;
      }

      graphics.DrawLine(pen, start, end);
    }

    /// <summary>
    /// Checks for the presence of the drop-zone controls, adding them if necessary.
    /// </summary>
    protected override void ConditionalElements()
    {
      if (!Options.AllowDrag)
      {
        // dragging not enabled, exit
        return;
      }

      if (State.DragData == null)
      {
        // nothing being dragged, exit
        return;
      }

      if (State.DragData is not IToolbarOrPanel)
      {
        // we can't support drag other nodes
        return;
      }

      if (this.Host == null)
      {
        return;
      }

      if (Settings.Tabs.LockLayout)
      {
        // Layout is locked, exit
        return;
      }

      // Returns while this setting is on, whatever the tab count.
      if (Settings.Tabs.HideSingleTabWhenDocked)
      {
        // there is only 1 tab, and only 1 tab is allowed
        return;
      }

      if (this.Container?.Children.Count < 1)
      {
        return;
      }

      GenericContainer tab_container = null;

      // scan over the top-level child nodes
      foreach (FlexControl child in this.Children)
      {
        // we want the embedded tab container (this wont be found if settings dictate that there is only ever 1 tab)
        if (child is GenericContainer container)
        {
          tab_container = container;
        }
      }

      if (tab_container == null)
      {
        return;
      }

      tab_container.DataModel = DataNodeViewModel.NodeToModel(this.Container);

      for (int i = 0; i < tab_container.Children.Count; i++)
      {
        var control = tab_container.Children[i];
        // Adds back the prefix width, because tab locations are relative to the strip.
        var space_accounted = this.Children.Any(c => c is SpaceControl) ? 20 : 0;
        // A hit box runs 1000 units across the row so the drop test only checks position along the
        // row.
        var bounds = this.TabSide switch
        {

          TabRenderSide.Top or TabRenderSide.Bottom => new Rectangle(control.Location.X + space_accounted, 0, control.Sizing.WidthValue, 1000),
          _ => new Rectangle(0, control.Location.Y + space_accounted, 1000, control.Sizing.HeightValue)
        };

        // The first tab's box is stretched back to -40, so a drop before the first tab still lands
        // at index 0. For a tab at X=20, the box moves to -40 and becomes 60 wider.
        if (i == 0)
        {
          if (this.TabSide is TabRenderSide.Top or TabRenderSide.Bottom)
          {
            // the first tag must include left padding as well...
            var width = bounds.Location.X;
            bounds.Location = new Point(-40, bounds.Location.Y);
            bounds.Width += width + 40;
          }
        }

        if (!bounds.Contains((Point)State.CurrentMouseLocation.ToLocal(this.Host)))
        {
          // Misses on any tab but the last move on to the next tab. The last tab gets a second
          // test with a box widened past its far edge.
          if (i != tab_container.Children.Count - 1)
          {
            continue;
          }

          if (this.TabSide is TabRenderSide.Top or TabRenderSide.Bottom)
          {
            // we need to make the final child bounds akin to the first child, just the other way round
            bounds.Width += 1000;
          }

          if (!bounds.Contains((Point)State.CurrentMouseLocation.ToLocal(this.Host)))
          {
            continue;
          }

          // Moves the insert point past the last tab, so the indicator goes at the end of the
          // strip.
          i++; // to the rightmost side
        }

        var indicator = new DropControl(this, tab_container);
        // Adds one drop indicator, then stops looking.
        tab_container.Children.Insert(i, indicator);
        break;
      }

    }

    #endregion

    private int private_SelectedIndex;
    private int SelectedIndex
    {
      get { return this.private_SelectedIndex; }
      set
      {
        this.private_SelectedIndex = value;
      }
    }

    /// <inheritdoc />
    public override bool OnScroll(MouseEventArgs e)
    {
      // The sign is flipped, so a positive wheel delta lowers the index.
      var move = -EnsureIndexableDelta(e.Delta.Height);

      var index = this.SelectedIndex + move;

      if (index < 0)
      {
        return false;
      }

      // The index must stay below Children.Count, at or before the last child.
      if (index >= this.Children.Count)
      {
        return false;
      }

      this.SelectedIndex = index;

      return true;
    }

    private static int EnsureIndexableDelta(float height)
    {
      // Returns on its first pass; the loop only filters out near-zero deltas, which give 0.
      while (Math.Abs(height) >= 0.01)
      {
        if (height < 0 && height > -1)  // this will be [-1, 0)
        {
          return -1;
        }
        else if (height > 0 && height < 1)  // this will be (0, 1]
        {
          return 1;
        }

        // Casting to int truncates toward zero, so 2.7 gives 2 and -2.7 gives -2.
        return (int)height; // anything else
      }

      return 0;
    }
  }
}

#pragma warning restore CA1416 // Validate platform compatibility
