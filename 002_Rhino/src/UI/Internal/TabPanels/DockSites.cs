/*
 * Models the docked-window layout: each dock site holds bands, and each band holds items that each
 * wrap one dock bar. An item's Size is its fraction of the band's length, and a band's Size is its
 * thickness. DockSiteBand builds its items from a saved placement or from live add, insert and
 * remove calls. It keeps the item fractions summing to roughly one and raises events when dock
 * bars come or go. DockBarDragInfo turns the band screen rectangles of all four sites into
 * tracking bands during a drag. Its Track method picks the band under the pointer, and
 * DropOnSelectedNode inserts the dragged dock bar as a new band or into an existing one.
 * DockSitePlacement is a band and item index pair with a text form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;
using static System.Math;
using static UnsafeNativeMethods;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// ItemsLock guards Items in every member that touches the list.
  /// </summary>
  internal class DockSiteBand : ViewModel, IDisposable
  {
    object ItemsLock { get; } = new object();
    List<DockSiteBandItem> Items { get; } = new List<DockSiteBandItem>();

    internal DockSiteBand(TabPanelDockSite dockSite)
    {
      DockSite = dockSite;
    }

    public bool IsDockedOnSide => DockSite.IsDockedOnSide;
    public bool IsDockedTopOrBottom => DockSite.IsDockedTopOrBottom;

    public void Dispose()
    {
      lock (ItemsLock)
      {
        foreach (var bandItem in Items)
          bandItem.Dispose();
        Items.Clear();
      }
    }

    internal static class Key
    {
      public const string Band = "band";
      public const string Size = "size";
    }

    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement(Key.Band);
      writer.WriteAttributeValue(Key.Size, (double)Size);
      lock (ItemsLock)
      {
        foreach (var bandItem in Items)
          bandItem.Write(writer);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Builds a band from saved data, keeping only entries whose dock bar resolves and whose dock
    /// location matches this site. Returns null when nothing survives, and raises DockBarAdded only
    /// after the lock is released.
    /// </summary>
    internal static DockSiteBand FromPlacement(TabPanelDockSite dockSite, WindowLayoutFileDockSiteBand placementBand)
    {
      var dockBand = new DockSiteBand(dockSite);
      var commandHistoryAdjustSize = 0f;
      // When the command prompt entry is present under these settings, its share is spread over
      // the other entries. With 3 entries and a prompt size of 0.3, each other entry gains 0.3 / 2
      // = 0.15. Both the prompt and command history entries are then skipped.
      if (!CommandPanels.UseEtoCommandUI &&
        MRAppGeneralSettings_useCommandOptionsDialog() &&
        placementBand.Items.FirstOrDefault((b) => b.Item1 == PanelIds.MacCommandPrompt) is Tuple<Guid, float> commandHistory)
      {
        // A band made up of only the prompt entry cannot be redistributed, so no band is produced.
        if (placementBand.Items.Count < 2)
          return null;
        commandHistoryAdjustSize = commandHistory.Item2 / (placementBand.Items.Count - 1);
      }


      var itemsToOpen = new List<DockSiteBandItem>();

      lock (dockBand.ItemsLock)
      {
        dockBand._size = placementBand.Size;
        foreach (var item in placementBand.Items)
        {
          if (commandHistoryAdjustSize > 0 &&
            (item.Item1 == PanelIds.MacCommandPrompt || item.Item1 == PanelIds.CommandHistory))
            continue;
          var dockBar = TabPanelDockBars.FromDockBarId(item.Item1);
          if (dockBar != null && dockBar.DockLocation(dockSite.Document) == dockBand.DockSite.DockLocation)
          {
            var bandItem = new DockSiteBandItem(dockBand, dockBar)
            {
              Size = item.Item2 + commandHistoryAdjustSize
            };
            bandItem.DockBar.Visible(dockSite.DocumentRuntimeSerialNumber, true);
            itemsToOpen.Add(bandItem);
            dockBand.Items.Add(bandItem);
          }
        }
      }

      if (itemsToOpen.Count < 1)
      {
        // There is nothing to show with this placement
        dockBand.Dispose();
        return null;
      }

      foreach (var item in itemsToOpen)
        dockBand.OnDockBarAdded(item);

      dockBand.ValidateSizes();
      return dockBand;
    }

    DockSiteBandControl _control;
    internal DockSiteBandControl CreateBandControl(int bandIndex)
    {
      // Created lazily and reused until ResetBandControl or ResizeBand clears it.
      return _control ?? (_control = new DockSiteBandControl(this, bandIndex));
    }

    float _size = 0;
    internal void ResizeBand(float growAmount)
    {
      // Changes smaller than one pixel either way are ignored, so a zero or tiny drag does
      // nothing.
      if (growAmount < -0.99f || growAmount > 0.99f)
      {
        // The band never shrinks below 2, while the dock site's size still changes by the full
        // requested amount.
        Size = Max(2f, Size + growAmount);
        DockSite.Control.DockSiteSize += growAmount;

        TabPanelDockBars.RecalculateRhinoLayout(DockSite.Document);

        // Reset the band control to force the redock site to recalc
        // and correctly size and position all the band controls
        var control = _control;
        // Clearing the cached control before RecalcLayout lets CreateBandControl build a fresh one
        // during the recalculation, and the old one is disposed only afterwards.
        _control = null;
        DockSite.Control.RecalcLayout();
        if (control != null && !control.IsDisposed)
          control.Dispose();
      }
    }

    internal void ResetBandControl()
    {
      _control = null;
    }

    /// <summary>
    /// Moves space from the item to the next one after it, so the total stays the same. Pixel
    /// growth is turned into a fraction of the control length. If the item cannot give up that
    /// much, it drops to 0 and the neighbour gains only what it gave up. The last item has no next
    /// neighbour and is never a source.
    /// </summary>
    public void ResizeBandItem(DockSiteBandItem item, float growAmount)
    {
      if (growAmount > 0.99f || growAmount < -0.99f)
      {
        lock (ItemsLock)
        {
          var bandIndex = DockSite.IndexOf(item.Band);
          for (int i = 0; i < Items.Count - 1; i++)
          {
            if (ReferenceEquals(item, Items[i]))
            {
              // Items lie along the band's length, which is the width for top and bottom sites and
              // the height for side sites. For example, 40 px on a 400 px wide band moves 0.1 of
              // the length from the item to its next neighbour.
              var controlSize = IsDockedTopOrBottom ? Control.Width : Control.Height;
              var growth = growAmount / controlSize;
              if (growth > 0 && item.Size < growth)
              {
                growth = item.Size;
                item.Size = 0;
              }
              else
              {
                item.Size -= growth;
              }
              Items[i + 1].Size += growth;
              _control?.RecalcLayout(bandIndex);
            }
          }
        }
      }
    }

    public List<RectangleF> GetItemControlScreenRects(bool includeOldStyleDockBars = true)
    {
      var rects = new List<RectangleF>();
      lock (ItemsLock)
      {
        foreach (var item in Items)
        {
          // Include all the visible ones or only the ones with grip collections
          if (!includeOldStyleDockBars && item.DockBar.Collection == null)
            continue;
          // Every item is measured through the control returned by HasContent for this document.
          var control = item.DockBar.HasContent(DockSite.DocumentRuntimeSerialNumber);
          rects.Add(TabPanelUtilities.ControlRectangleToScreen(control));
        }
      }
      return rects;
    }

    public void GetBandItemResizeRects(DockSiteBandItem item, out RectangleF before, out RectangleF itemRect, out RectangleF after)
    {
      // before and after stay Empty when the item is first, last or not in this band.
      var sn = item.DocumentRuntimeSerialNumber;
      itemRect = TabPanelUtilities.ControlRectangleToScreen(item.DockBar.Content(sn));
      before = after = RectangleF.Empty;
      lock (ItemsLock)
      {
        for (int i = 0; i < Items.Count; i++)
        {
          if (ReferenceEquals(Items[i], item))
          {
            if (i > 0)
              before = TabPanelUtilities.ControlRectangleToScreen(Items[i - 1].DockBar.Content(sn));
            if (i < Items.Count - 1)
              after = TabPanelUtilities.ControlRectangleToScreen(Items[i + 1].DockBar.Content(sn));
            break;
          }
        }
      }
    }

    internal DockSiteBandControl Control => _control;

    internal void Add(DockSiteBandItem item)
    {
      lock (ItemsLock)
      {
        // A dock bar already in the band is not added a second time. A new item starts at 1 /
        // existing count: with 2 items it gets 0.5, which makes the total 1.5, so ValidateSizes
        // then resets all three items to 1/3.
        if (Items.FirstOrDefault((i) => ReferenceEquals(i.DockBar, item.DockBar)) == null)
        {
          item.Size = 1f / Max(1, Items.Count);
          Items.Add(item);
        }
      }

      OnDockBarAdded(item);
      ValidateSizes();
    }

    internal event EventHandler DockBarAdded;
    protected virtual void OnDockBarAdded(DockSiteBandItem bandItem)
    {
      if (bandItem != null)
        DockBarAdded?.Invoke(bandItem, EventArgs.Empty);
    }

    /// <summary>
    /// Returns the existing item, with no event, when the dock bar is already in the band.
    /// Otherwise it records this site's location on the dock bar before wrapping it.
    /// </summary>
    public DockSiteBandItem AddDockBar(TabPanelDockBar dockBar, TabPanelDockBarState state)
    {
      DockSiteBandItem rectorBar = null;
      lock (ItemsLock)
      {
        var found = Items.FirstOrDefault((i) => ReferenceEquals(i.DockBar, dockBar));
        if (found != null)
          return found;
        dockBar.SetDockLocation(DockSite.DocumentRuntimeSerialNumber, DockSite.DockLocation);
        Items.Add(rectorBar = new DockSiteBandItem(this, dockBar));
      }
      if (rectorBar != null)
      {
        ValidateSizes();
        OnDockBarAdded(rectorBar);
      }
      return rectorBar;
    }

    internal void Insert(TabPanelDockBar dockBar, int index, bool before)
    {
      if (dockBar == null)
        return;

      // Inserting after position i means inserting before i + 1. With index 2, before false and 3
      // items, the index becomes 3 and the item is appended.
      if (!before)
        index++;

      var bandItem = new DockSiteBandItem(this, dockBar);
      lock (ItemsLock)
      {
        if (index >= 0 && index < Items.Count)
          Items.Insert(index, bandItem);
        else
          Items.Add(bandItem);
      }
      ValidateSizes();
      OnDockBarAdded(bandItem);
    }

    /// <summary>
    /// Returns the number of items left after the removal, or -1 when the dock bar is not in this
    /// band. DockBarRemoved fires while ItemsLock is still held.
    /// </summary>
    public int RemoveDockBar(TabPanelDockBar dockBar)
    {
      lock (ItemsLock)
      {
        for (int i = 0, len = Items.Count; i < len; i++)
        {
          var item = Items[i];
          if (ReferenceEquals(item.DockBar, dockBar))
          {
            Items.RemoveAt(i);
            OnDockBarRemoved(item);
            return Items.Count();
          }
        }
      }
      return -1;
    }

    internal void ValidateSizes()
    {
      lock (ItemsLock)
      {
        if (Items.Count > 0)
        {
          var total = Items.Sum((i) => i.Size);
          // Totals between 0.91 and 1.01 are left alone; anything else, such as three items
          // summing to 0.8, resets every item to an equal share.
          if (total > 1.01f || total < 0.91f)
          {
            var size = 1f / Items.Count;
            foreach (var item in Items)
              item.Size = size;
          }
        }
      }
    }

    internal DockSiteBandItem FromDockBar(TabPanelDockBar dockBar)
    {
      if (dockBar == null)
        return null;
      lock (ItemsLock)
      {
        return Items.FirstOrDefault((i) => ReferenceEquals(i.DockBar, dockBar));
      }
    }

    internal void Iterate(Action<int, int, DockSiteBandItem> hook)
    {
      lock (ItemsLock)
      {
        // The count passed to the hook is captured before the loop starts.
        var count = Items.Count;
        for (int i = 0; i < Items.Count; i++)
          hook(i, count, Items[i]);
      }
    }

    internal bool Iterate(Func<int, int, DockSiteBandItem, bool> hook)
    {
      lock (ItemsLock)
      {
        var count = Items.Count;
        for (int i = 0; i < Items.Count; i++)
        {
          if (!hook(i, count, Items[i]))
            return false;
        }
      }
      return true;
    }

    internal int Count
    {
      get
      {
        lock (ItemsLock)
        {
          return Items.Count;
        }
      }
    }

    /// <summary>
    /// Uses the saved width for side sites and the saved height for top and bottom sites. The band
    /// must have at least one item, since Max over an empty sequence throws.
    /// </summary>
    internal float MaxDockBandSize()
    {
      lock (ItemsLock)
      {
        if (IsDockedOnSide)
          return Items.Max((i) => i.DockBar.Placement(DockSite.DocumentRuntimeSerialNumber).DockBandSize.Width);
        return Items.Max((i) => i.DockBar.Placement(DockSite.DocumentRuntimeSerialNumber).DockBandSize.Height);
      }
    }

    internal event EventHandler DockBarRemoved;
    protected virtual void OnDockBarRemoved(DockSiteBandItem bandItem)
    {
      if (bandItem != null)
        DockBarRemoved?.Invoke(bandItem, EventArgs.Empty);
    }

    internal TabPanelDockSite DockSite { get; }

    public float Size
    {
      get => _size;
      set => SetProperty(value, ref _size);
    }

  }

  internal class DockSiteBandItem : ViewModel, IDisposable
  {
    /// <summary>
    /// -1 marks a size that has not been set. The constructor replaces it with the saved item size
    /// along the band's axis when that size is positive.
    /// </summary>
    public float Size { get; set; } = -1;

    internal static class Key
    {
      public const string Size = "size";
    }

    internal DockSiteBandItem(DockSiteBand band, TabPanelDockBar dockBar)
    {
      Band = band;
      DockBar = dockBar;
      var dockPlacement = dockBar.Placement(DocumentRuntimeSerialNumber);
      if (Band.IsDockedTopOrBottom)
      {
        if (dockPlacement.DockBandItemSize.Width > 0)
          Size = dockPlacement.DockBandItemSize.Width;
      }
      else if (band.IsDockedOnSide)
      {
        if (dockPlacement.DockBandItemSize.Height > 0)
          Size = dockPlacement.DockBandItemSize.Height;
      }
    }

    public uint DocumentRuntimeSerialNumber => Band.DockSite.DocumentRuntimeSerialNumber;

    public DockSiteBand Band { get; }
    public TabPanelDockBar DockBar { get; }

    public void Dispose()
    {

    }

    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement("dock_bar");
      writer.WriteAttributeValue("guid", DockBar.Id);
      // Only a true fraction strictly between 0 and 1 is saved, so -1, 0 and 1 are left out.
      if (Size > 0 && Size < 1)
        writer.WriteAttributeValue("size", (double)Size);
      writer.WriteEndElement();
    }
  }

  internal struct DockSitePlacement : IEquatable<DockSitePlacement>
  {
    public int BandIndex;
    public int BandItemIndex;

    public DockSitePlacement(int bandIndex, int bandItemIndex)
    {
      BandIndex = bandIndex;
      BandItemIndex = bandItemIndex;
    }

    public override string ToString()
    {
      return $"{BandIndex},{BandItemIndex}";
    }

    /// <summary>
    /// Reads "band,item" using the shared setting number format. For example, "3,1" gives band 3,
    /// item 1 and true, and "1,2,9" ignores the third part. Text that fails to parse, or that
    /// parses as "-1,-1", yields Unset and false.
    /// </summary>
    public static bool TryParse(string s, out DockSitePlacement value)
    {
      value = Unset;
      var split = s?.Split(',');
      if (split != null && split.Length > 1 &&
        int.TryParse(split[0], SettingValue.ParseNumberStyle, SettingValue.ParseNumberFormat, out var index1) &&
        int.TryParse(split[1], SettingValue.ParseNumberStyle, SettingValue.ParseNumberFormat, out var index2))
      {
        value.BandIndex = index1;
        value.BandItemIndex = index2;
      }
      return !value.IsUnset;
    }

    public void Set(int bandIndex, int bandItemIndex)
    {
      BandIndex = bandIndex;
      BandItemIndex = bandItemIndex;
    }

    /// <summary>
    /// Unset is the pair (-1, -1) and equality compares both indices.
    /// </summary>
    public bool IsUnset => Equals(Unset);

    public static DockSitePlacement Unset => new DockSitePlacement(-1, -1);

    public bool Equals(DockSitePlacement other)
    {
      return BandIndex == other.BandIndex && BandItemIndex == other.BandItemIndex;
    }
  }

  internal class DockBarDragInfo : IDisposable
  {
    List<DockSiteTrackingBand> Bands { get; } = new List<DockSiteTrackingBand>();
    public int SelectedBandItemIndex { get; set; } = -1;

    /// <summary>
    /// Tracking bands are gathered from the left, top, right and bottom sites in that order, and
    /// BandFromScreenPoint returns the first one containing the point.
    /// </summary>
    public DockBarDragInfo(TabPanelDockSites dockSites)
    {
      DockSites = dockSites;
      BandsFromDockSite(DockSites.Left);
      BandsFromDockSite(DockSites.Top);
      BandsFromDockSite(DockSites.Right);
      BandsFromDockSite(DockSites.Bottom);
    }

    public void Dispose()
    {
      foreach (var band in Bands)
        band.Dispose();
      Bands.Clear();
    }

    private void BandsFromDockSite(TabPanelDockSite dockSite)
    {
      // With docked windows locked, no tracking bands are created, so nothing can be targeted.
      if (!TabPanelSettings.LockDockedWindows)
      {
        var bandBandControls = dockSite.GetBandScreenRectangles(true);
        var bandIndex = 0;
        foreach (var bandControls in bandBandControls)
          Bands.Add(new DockSiteTrackingBand(dockSite.Control, bandIndex++, bandBandControls.Count, bandControls));

        // There are no bands
        if (bandBandControls.Count < 1)
        {
          var rect = RectangleF.Empty;
          switch (dockSite.DockLocation)
          {
            case ControlBarDockLocation.Top:
            case ControlBarDockLocation.Bottom:
              rect = dockSite.Control.RectangleToScreen(RectangleF.FromSides(0, 0, dockSite.Control.Width, 24));
              if (dockSite.DockLocation == ControlBarDockLocation.Bottom)
                rect.Offset(0, -rect.Height);
              break;
            case ControlBarDockLocation.Left:
            case ControlBarDockLocation.Right:
              rect = dockSite.Control.RectangleToScreen(RectangleF.FromSides(0, 0, 24, dockSite.Control.Height));
              if (dockSite.DockLocation == ControlBarDockLocation.Right)
                rect.Offset(-rect.Width, 0);
              break;
          }
          Bands.Add(new DockSiteTrackingBand(dockSite.Control, rect));
        }
      }
    }

    private DockSiteTrackingBand BandFromScreenPoint(PointF screenPoint)
    {
      return Bands.FirstOrDefault((b) => b.BandRectangle.Contains(screenPoint));
    }

    DockSiteTrackingBand _trackingBand;
    /// <summary>
    /// Moving to a different band, or off all bands, stops tracking on the previous one.
    /// SelectedBandItemIndex becomes -1 when no band is under the point.
    /// </summary>
    public void Track(PointF screenPoint)
    {
      var newBand = BandFromScreenPoint(screenPoint);
      if (!ReferenceEquals(newBand, _trackingBand))
      {
        _trackingBand?.StopTracking();
      }
      _trackingBand = newBand;
      SelectedBandItemIndex = (_trackingBand?.Track(screenPoint)).GetValueOrDefault(-1);
    }

    public void DropOnSelectedNode(TabPanelDockBar instance)
    {
      if (instance == null)
        return;

      var node = SelectedNode;
      if (node == null)
        return;

      var band = SelectedBand;
      var dockSite = band?.DockSiteControl.Controller;
      if (dockSite != null)
      {
        // A new band is created when the site has none, or when the node lies across the band
        // direction: Left or Right on a side site, Top or Bottom on a top or bottom site.
        var createNewBand = dockSite.BandCount < 1;
        if (!createNewBand)
        {
          createNewBand =
            (TabPanelDockBars.IsDockedOnSide(dockSite.DockLocation) && (node.NodeLocation == DockSiteTrackingNodeLocation.Left || node.NodeLocation == DockSiteTrackingNodeLocation.Right)) ||
            (TabPanelDockBars.IsDockedTopOrBottom(dockSite.DockLocation) && (node.NodeLocation == DockSiteTrackingNodeLocation.Top || node.NodeLocation == DockSiteTrackingNodeLocation.Bottom));
        }

        var sn = band.DockSiteControl.Controller.DocumentRuntimeSerialNumber;

        if (createNewBand)
        {
          // Insert a new band using the instance
          instance.SetDockLocation(sn, dockSite.DockLocation);
          var newBand = new DockSiteBand(dockSite);
          newBand.Add(new DockSiteBandItem(newBand, instance));
          // Left and Top nodes place the new band before the tracked band; any other node places
          // it after.
          dockSite.InsertBand(newBand, band.BandIndex, node.NodeLocation == DockSiteTrackingNodeLocation.Left || node.NodeLocation == DockSiteTrackingNodeLocation.Top);
        }
        else
        {
          // Insert a new dock bar control into a band
          instance.SetDockLocation(sn, dockSite.DockLocation);
          // Side sites index items by the node's row and top or bottom sites by its column. Top
          // and Left nodes insert before that position.
          dockSite.InsertBarItem(instance, band.BandIndex, band.IsDockedOnSide ? node.Row : node.Column, node.NodeLocation == DockSiteTrackingNodeLocation.Top || node.NodeLocation == DockSiteTrackingNodeLocation.Left);
        }

        // This will resize and relocate all the visible dock bars based on the 
        // new Rhino Main frame extents
        TabPanelDockBars.RecalculateRhinoLayout(sn);
      }

      // Hide any floating dockbar form
      var form = instance.HasFloatingForm(DockSites.DocumentRuntimeSerialNumber);
      if (form != null)
        form.Visible = false;
    }

    public DockSiteTrackingBand SelectedBand => _trackingBand;
    public DockSiteTrackingNodeControl SelectedNode => SelectedBand?.Node(SelectedBandItemIndex);

    public void StopTracking()
    {
      _trackingBand?.StopTracking();
      _trackingBand = null;
    }

    public TabPanelDockSites DockSites { get; }
  }

  internal class DockSiteTrackingNodeControl : Eto.Forms.Form
  {
    RectangleF Rectangle { get; } = RectangleF.Empty;
    RectangleF HotRectangle { get; } = RectangleF.Empty;

    /// <summary>
    /// A borderless, topmost, non-activating form owned by the main window that marks one drop
    /// position. It starts at Rectangle and swaps to HotRectangle while the pointer is inside
    /// Rectangle.
    /// </summary>
    public DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation nodeLocation, int row, int column, RectangleF rectangle, RectangleF hotRectangle)
    {
      NodeLocation = nodeLocation;
      Row = row;
      Column = column;
      Rectangle = rectangle;
      HotRectangle = hotRectangle;
      WindowStyle = Eto.Forms.WindowStyle.None;
      ShowActivated = false;
      Resizable = false;
      ShowInTaskbar = false;
      BackgroundColor = ColorForBackground();
      Topmost = true;
      Opacity = OpacityForBackground();
      Owner = RhinoEtoApp.MainWindow;
      Location = new Eto.Drawing.Point((int)Rectangle.Left, (int)Rectangle.Top);
      Size = new Eto.Drawing.Size((int)Rectangle.Width, (int)Rectangle.Height);
    }

    private Eto.Drawing.Color ColorForBackground()
    {
      return Eto.Drawing.Color.FromArgb(133, 159, 238, 255);
    }

    private float OpacityForBackground()
    {
      return 0.85f;
    }

    public void Track(PointF screenPoint)
    {
      // The form is shown on the first Track call rather than on construction.
      if (!Visible)
        Show();
      IsHot = Rectangle.Contains(screenPoint);
    }

    public DockSiteTrackingNodeLocation NodeLocation { get; }
    public int Row { get; }
    public int Column { get; }

    bool _isHot;
    public bool IsHot
    {
      get => _isHot;
      set
      {
        // Geometry is only reapplied when the hot state actually changes.
        if (_isHot != value)
        {
          _isHot = value;
          var rect = _isHot ? HotRectangle : Rectangle;
          Location = new Eto.Drawing.Point((int)rect.Left, (int)rect.Top);
          Size = new Eto.Drawing.Size((int)rect.Width, (int)rect.Height);
        }
      }
    }
  }
}
