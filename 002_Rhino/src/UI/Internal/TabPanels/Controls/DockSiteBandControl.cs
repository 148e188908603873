/*
 * Lays out the dock bars of one dock-site band. A side band stacks the bars as rows, and a top or
 * bottom band puts them as cells in a single row, with a DockSiteResizer between neighbouring
 * bars. SetContent builds the table from the band's items and writes each bar's band position and
 * sizes back into its placement. It runs at construction and again whenever the band reports a bar
 * added or removed. RecalcLayout runs on each size change and resizes the bars from their
 * fractional item sizes. The band's events are hooked only between load completion and unload or
 * dispose.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.TabPanels;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class DockSiteBandControl : Panel
  {
    public DockSiteBandControl(DockSiteBand band, int bandIndex)
    {
      this.Controller = band;
      this.BandIndex = bandIndex;
      this.SetContent();
    }

    private void HookController()
    {
      this.Controller.DockBarAdded += new EventHandler(OnDockBarAdded);
      this.Controller.DockBarRemoved += new EventHandler(OnDockBarRemoved);
    }

    private void UnhookController()
    {
      this.Controller.DockBarAdded -= new EventHandler(OnDockBarAdded);
      this.Controller.DockBarRemoved -= new EventHandler(OnDockBarRemoved);
    }

    private void SetContent()
    {
      this.Controller.ValidateSizes();
      this.Table = new TableLayout()
      {
        Padding = new Padding(0),
        Spacing = new Size(0, 0)
      };
      if (this.Controller.IsDockedTopOrBottom)
        this.HorizontalRow = new TableRow{ ScaleHeight = true };
      bool docked_on_side = this.Controller.IsDockedOnSide;
      // A band thickness under one pixel is replaced by the band's maximum size.
      if ((double) this.Controller.Size < 1.0)
        this.Controller.Size = this.Controller.MaxDockBandSize();
      float site_size = this.SiteControlActualSize;
      // Space for the resizers (one fewer than the bars) is taken from the available length, but
      // only when it fits.
      float num = DockSiteResizer.ResizerWidth * (float) Math.Max(0, this.Controller.Count - 1);
      if ((double) site_size > (double) num)
        site_size -= num;
      uint doc = this.Controller.DockSite.DocumentRuntimeSerialNumber;
      // Item Size is a fraction of the band length: if 590 pixels remain, an item Size of 0.5
      // gives 295 pixels.
      this.Controller.Iterate((Action<int, int, DockSiteBandItem>) ((index, count, bandItem) =>
      {
        bandItem.DockBar.Collection?.State(doc).AttachDockSite(this.Controller.DockSite);
        Eto.Forms.Control control = bandItem.DockBar.Content(doc);
        TabPanelDockBarPlacement placement = bandItem.DockBar.Placement(doc);
        // Records the bar's band index and position in the band, so the placement follows the
        // rebuilt layout.
        placement.DockedPlacement = new DockSitePlacement(this.BandIndex, index);
        bool lastOne = index == count - 1;
        // Sizes are applied only when the dock site control has a length of at least about one
        // pixel and the item has a positive fraction.
        if ((double) site_size > 0.99000000953674316 && (double) bandItem.Size > 0.0)
        {
          if (docked_on_side)
            control.Height = (int) ((double) site_size * (double) bandItem.Size);
          else
            control.Width = (int) ((double) site_size * (double) bandItem.Size);
          SizeF dockBandItemSize = placement.DockBandItemSize;
          // Stores back the fraction the truncated pixel size actually represents, keeping the
          // other axis unchanged.
          placement.DockBandItemSize = new SizeF(docked_on_side ? dockBandItemSize.Width : control.Width / site_size, docked_on_side ? control.Height / site_size : dockBandItemSize.Height);
        }
        if (docked_on_side)
        {
          // Thickness is the band's own Size when set, else this panel's current width.
          placement.DockBandSize = new Size((int) ((double) this.Controller.Size > 0.99000000953674316 ? this.Controller.Size : (double) this.Width), placement.DockBandSize.Height);
          if ((double) this.Controller.Size > 0.99000000953674316)
          {
            (bandItem.DockBar.Collection?.State(doc)?.Control ?? control).Width = (int) this.Controller.Size;
          }
          this.Table.Rows.Add(new TableRow(new TableCell[1]
          {
            new TableCell(control, true)
          })
          {
            // Only the last bar's row scales, so it takes any leftover height.
            ScaleHeight = lastOne
          });
        }
        else
        {
          placement.DockBandSize = new Size(placement.DockBandSize.Width, (int) ((double) this.Controller.Size > 0.99000000953674316 ? this.Controller.Size : (double) this.Height));
          if ((double) this.Controller.Size > 0.99000000953674316)
          {
            (bandItem.DockBar.Collection?.State(doc)?.Control ?? control).Height = (int) this.Controller.Size;
          }
          this.HorizontalRow.Cells.Add(new TableCell(control, lastOne));
        }
        // A resizer follows every bar except the last.
        if (index >= count - 1)
          return;
        this.AppendResizer(-1, bandItem);
      }));
      if (this.HorizontalRow != null)
        this.Table.Rows.Add(this.HorizontalRow);
      this.Content = (Control) this.Table;
    }

    public SizeF GetPreferredSize()
    {
      // A band holding a collection control whose collection has no panel and starts with a
      // new-style toolbar is sized from the toolbar button size instead of by the base
      // measurement.
      TabPanelCollectionControl complexControl = this.FindChild<TabPanelCollectionControl>((string) null);
      if (complexControl != null)
      {
        TabPanelCollection tabPanelCollection = complexControl.DataContext as TabPanelCollection;
        if (tabPanelCollection != null && tabPanelCollection.FirstPanel == null && tabPanelCollection.FirstToolBar is NewToolBarTabPanelCollectionItem)
        {
          int totalButtonSize = ToolbarSettings.Instance.Buttons.TotalButtonSize;
          RectangleF bounds = new RectangleF(0.0f, 0.0f, (float) totalButtonSize, (float) totalButtonSize);
          // Room for a tab is added when there are several tabs, or when single tabs are not
          // hidden while docked.
          if (tabPanelCollection.Count > 1 || !ToolbarSettings.Instance.Tabs.HideSingleTabWhenDocked)
            OldCodeExtensions.AddTabToBounds(ref bounds);
          return bounds.Size;
        }
      }
      return base.GetPreferredSize();
    }

    private void OnDockBarAdded(object sender, EventArgs e) => this.SetContent();

    private void OnDockBarRemoved(object sender, EventArgs e) => this.SetContent();

    private float SiteControlActualSize
    {
      get
      {
        // Length along the band: the dock site's width for top or bottom, its height for a side; 0
        // when there is no site control.
        int? nullable = this.Controller.IsDockedTopOrBottom ? this.Controller.DockSite?.Control?.Width : this.Controller.DockSite?.Control?.Height;
        return !nullable.HasValue ? 0.0f : (float) nullable.GetValueOrDefault();
      }
    }

    private void AppendResizer(int insertAt, DockSiteBandItem bandItem)
    {
      // A negative index appends; otherwise the resizer is inserted at that row or cell index,
      // chosen by whether a horizontal row exists.
      if (insertAt < 0)
      {
        if (this.HorizontalRow == null)
          this.Table.Rows.Add(new TableRow(new TableCell[1]
          {
            new TableCell((Control) new DockSiteResizer(bandItem), true)
          })
          {
            ScaleHeight = false
          });
        else
          this.HorizontalRow.Cells.Add(new TableCell((Control) new DockSiteResizer(bandItem)));
      }
      else if (this.HorizontalRow == null)
        this.Table.Rows.Insert(insertAt, new TableRow(new TableCell[1]
        {
          new TableCell((Control) new DockSiteResizer(bandItem), true)
        })
        {
          ScaleHeight = false
        });
      else
        this.HorizontalRow.Cells.Insert(insertAt, new TableCell((Control) new DockSiteResizer(bandItem)));
    }

    internal void RecalcLayout(int bandIndex)
    {
      this.BandIndex = bandIndex;
      bool horizontal = this.Controller.IsDockedTopOrBottom;
      float band_size = horizontal ? (float) this.Width : (float) this.Height;
      // Skips layout while the band is under about one pixel long; unlike SetContent, resizer
      // widths are not subtracted here.
      if ((double) band_size <= 0.99000000953674316)
        return;
      uint doc = this.Controller.DockSite.DocumentRuntimeSerialNumber;
      this.Controller.Iterate((Action<int, int, DockSiteBandItem>) ((index, count, item) =>
      {
        TabPanelDockBarPlacement placement = item.DockBar.Placement(doc);
        placement.DockBandItemSize = new SizeF(horizontal ? item.Size : placement.DockBandItemSize.Width, horizontal ? placement.DockBandItemSize.Height : item.Size);
        placement.DockBandSize = new Size(horizontal ? placement.DockBandSize.Width : this.Width, horizontal ? this.Height : placement.DockBandSize.Height);
        // Every bar's placement is updated, but only bars before the last are resized, so a single
        // bar or the last bar fills what remains.
        if (count <= 1 || index >= count - 1)
          return;
        // For example, a band 800 pixels wide with an item Size of 0.25 gives a 200-pixel bar.
        float itemLength = band_size * item.Size;
        Eto.Forms.Control control = item.DockBar.Content(doc);
        Size size = new Size(horizontal ? (int) itemLength : this.Size.Width, horizontal ? this.Size.Height : (int) itemLength);
        // Negative dimensions are clamped to zero, and the size is assigned only when it differs.
        size = Size.Max(size, Size.Empty);
        if (control == null || !(control.Size != size))
          return;
        control.Size = size;
      }));
    }

    internal void SetBandIndex(int bandIndex) => this.BandIndex = bandIndex;

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      this.HookController();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      this.UnhookController();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Unhooks after the base disposal as well, so no band event reaches a disposed control.
      this.UnhookController();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Recalculates only once both dimensions are positive.
      if (this.Width <= 0 || this.Height <= 0)
        return;
      this.RecalcLayout(this.BandIndex);
    }

    private DockSiteBand Controller { get; }

    /// <summary>
    /// Position of this band in its dock site; stored into each bar's docked placement.
    /// </summary>
    private int BandIndex { get; set; }

    private TableLayout Table { get; set; }

    /// <summary>
    /// Created only for bands docked top or bottom; AppendResizer treats null as a vertical layout.
    /// </summary>
    private TableRow HorizontalRow { get; set; }
  }
}
