using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// One edge (left, top, right or bottom) of a window where dock bars dock. It keeps the bands
  /// (rows or columns of dock bars) in order from the window edge inwards, can be collapsed to a
  /// strip (AutoHide), and owns the Eto control that shows it (TabPanelDockSiteControl).
  /// </summary>
  internal class TabPanelDockSite : IDisposable
  {
    object BandsLock { get; } = new object();
    List<DockSiteBand> Bands { get; } = new List<DockSiteBand>();

    internal TabPanelDockSite(TabPanelDockSites dockSites, ControlBarDockLocation dockLocation)
    {
      DockSites = dockSites;
      DockLocation = dockLocation;
    }

    internal static class Key
    {
      public const string DockSite = "dock_site";
      public const string Location = "location";
      public const string AutoHide = "auto_hide";
    }

    // Fixed ids that name each edge to the host.
    static readonly Guid LeftId = new Guid("4c8b0b61-6e0f-4b8e-9a1e-6f3c1b7a0a01");
    static readonly Guid TopId = new Guid("4c8b0b61-6e0f-4b8e-9a1e-6f3c1b7a0a02");
    static readonly Guid RightId = new Guid("4c8b0b61-6e0f-4b8e-9a1e-6f3c1b7a0a03");
    static readonly Guid BottomId = new Guid("4c8b0b61-6e0f-4b8e-9a1e-6f3c1b7a0a04");

    /// <summary>
    /// The id that names an edge to the host; empty for anything but the four edges.
    /// </summary>
    internal static Guid IdFromControlBarDockLocation(ControlBarDockLocation location)
    {
      switch (location)
      {
        case ControlBarDockLocation.Left: return LeftId;
        case ControlBarDockLocation.Top: return TopId;
        case ControlBarDockLocation.Right: return RightId;
        case ControlBarDockLocation.Bottom: return BottomId;
        default: return Guid.Empty;
      }
    }

    public TabPanelDockSites DockSites { get; }

    public ControlBarDockLocation DockLocation { get; }

    public Guid Id => IdFromControlBarDockLocation(DockLocation);

    public RhinoDoc Document => DockSites.Document;

    public uint DocumentRuntimeSerialNumber => DockSites.DocumentRuntimeSerialNumber;

    public bool IsDockedOnSide => TabPanelDockBars.IsDockedOnSide(DockLocation);

    public bool IsDockedTopOrBottom => TabPanelDockBars.IsDockedTopOrBottom(DockLocation);

    TabPanelDockSiteControl _control;
    /// <summary>
    /// The control showing this site, created on first use.
    /// </summary>
    internal TabPanelDockSiteControl Control => _control ?? (_control = new TabPanelDockSiteControl(this));

    /// <summary>
    /// The control when it was made already, otherwise null.
    /// </summary>
    internal TabPanelDockSiteControl HasControl => _control;

    bool _autoHide;
    /// <summary>
    /// A collapsed site shows only a strip; changing it raises HiddenChanged.
    /// </summary>
    public bool AutoHide
    {
      get => _autoHide;
      set
      {
        if (_autoHide == value)
          return;
        _autoHide = value;
        HiddenChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler HiddenChanged;
    /// <summary>Raised with the band as sender.</summary>
    public event EventHandler BandAdded;
    /// <summary>Raised with the band as sender.</summary>
    public event EventHandler BandRemoved;

    public int BandCount
    {
      get
      {
        lock (BandsLock)
          return Bands.Count;
      }
    }

    public int IndexOf(DockSiteBand band)
    {
      lock (BandsLock)
        return Bands.IndexOf(band);
    }

    public void Iterate(Action<int, DockSiteBand> hook)
    {
      DockSiteBand[] bands;
      lock (BandsLock)
        bands = Bands.ToArray();
      for (var i = 0; i < bands.Length; i++)
        hook(i, bands[i]);
    }

    public bool Iterate(Func<int, DockSiteBand, bool> hook)
    {
      DockSiteBand[] bands;
      lock (BandsLock)
        bands = Bands.ToArray();
      for (var i = 0; i < bands.Length; i++)
      {
        if (!hook(i, bands[i]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Puts a band before or after the band at index; an index out of range appends it.
    /// </summary>
    internal void InsertBand(DockSiteBand band, int index, bool before)
    {
      if (band == null)
        return;
      if (!before)
        index++;
      lock (BandsLock)
      {
        if (index >= 0 && index < Bands.Count)
          Bands.Insert(index, band);
        else
          Bands.Add(band);
      }
      BandAdded?.Invoke(band, EventArgs.Empty);
    }

    /// <summary>
    /// Puts a dock bar into the band at bandIndex, before or after the item at itemIndex; with no
    /// such band a new band is added.
    /// </summary>
    internal void InsertBarItem(TabPanelDockBar dockBar, int bandIndex, int itemIndex, bool before)
    {
      if (dockBar == null)
        return;
      RemoveDockBar(dockBar);
      DockSiteBand band;
      lock (BandsLock)
        band = bandIndex >= 0 && bandIndex < Bands.Count ? Bands[bandIndex] : null;
      if (band == null)
      {
        band = new DockSiteBand(this);
        band.Add(new DockSiteBandItem(band, dockBar));
        InsertBand(band, int.MaxValue, true);
        return;
      }
      band.Insert(dockBar, itemIndex, before);
      Control.RecalcLayout();
    }

    /// <summary>
    /// Docks the bar at its docked placement (band and item index); a band index past the last
    /// band makes a new band of bandSize.
    /// </summary>
    internal DockSiteBandItem AddDockBar(TabPanelDockBar dockBar, TabPanelDockBarState state, DockSitePlacement placement, float bandSize)
    {
      if (dockBar == null)
        return null;
      var existing = BandFromDockBar(dockBar)?.FromDockBar(dockBar);
      if (existing != null)
        return existing;

      DockSiteBand band;
      lock (BandsLock)
        band = !placement.IsUnset && placement.BandIndex >= 0 && placement.BandIndex < Bands.Count ? Bands[placement.BandIndex] : null;
      if (band == null)
      {
        band = new DockSiteBand(this) { Size = bandSize };
        var item = band.AddDockBar(dockBar, state);
        InsertBand(band, int.MaxValue, true);
        return item;
      }
      var bandItem = band.AddDockBar(dockBar, state);
      Control.RecalcLayout();
      return bandItem;
    }

    /// <summary>
    /// Takes the bar out of its band; an emptied band is removed.
    /// </summary>
    internal void RemoveDockBar(TabPanelDockBar dockBar)
    {
      var band = BandFromDockBar(dockBar);
      if (band == null)
        return;
      if (band.RemoveDockBar(dockBar) == 0)
      {
        lock (BandsLock)
          Bands.Remove(band);
        BandRemoved?.Invoke(band, EventArgs.Empty);
        band.Dispose();
      }
      else
        Control.RecalcLayout();
    }

    /// <summary>
    /// The band holding the dock bar, or null.
    /// </summary>
    internal DockSiteBand BandFromDockBar(TabPanelDockBar dockBar)
    {
      if (dockBar == null)
        return null;
      lock (BandsLock)
        return Bands.FirstOrDefault(b => b.FromDockBar(dockBar) != null);
    }

    /// <summary>
    /// The screen rectangles of the bars in each band, band by band.
    /// </summary>
    internal List<List<RectangleF>> GetBandScreenRectangles(bool includeOldStyleDockBars)
    {
      var list = new List<List<RectangleF>>();
      Iterate((index, band) => list.Add(band.GetItemControlScreenRects(includeOldStyleDockBars)));
      return list;
    }

    internal void MouseEnteredGripper(TabPanelDockBar dockBar) => _control?.MouseEnteredGripper(dockBar);

    internal void MouseLeftGripper(TabPanelDockBar dockBar, bool clearTrackingFlags) => _control?.MouseLeftGripper(dockBar, clearTrackingFlags);

    /// <summary>
    /// Rebuilds the bands from a saved layout; bands with no bar left are dropped.
    /// </summary>
    internal void Restore(WindowLayoutFileDockSite placement)
    {
      ClearBands();
      if (placement == null)
        return;
      foreach (var placementBand in placement.Bands)
      {
        var band = DockSiteBand.FromPlacement(this, placementBand);
        if (band != null)
          InsertBand(band, int.MaxValue, true);
      }
      AutoHide = placement.Hidden;
    }

    void ClearBands()
    {
      DockSiteBand[] bands;
      lock (BandsLock)
      {
        bands = Bands.ToArray();
        Bands.Clear();
      }
      foreach (var band in bands)
      {
        BandRemoved?.Invoke(band, EventArgs.Empty);
        band.Dispose();
      }
    }

    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement(Key.DockSite);
      writer.WriteAttributeString(Key.Location, DockLocation.ToString());
      if (AutoHide)
        writer.WriteAttributeValue(Key.AutoHide, AutoHide);
      Iterate((index, band) => band.Write(writer));
      writer.WriteEndElement();
    }

    public void Dispose()
    {
      lock (BandsLock)
      {
        foreach (var band in Bands)
          band.Dispose();
        Bands.Clear();
      }
    }
  }
}
