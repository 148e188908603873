/*
 * Keeps the per-window state of one tab panel collection: the selected and previous item ids, the
 * dock location, an attached dock site and a collection control created on first use. Selection
 * changes go through SelectedItemId, which checks the id against the collection, records the
 * previous id, tells the selected item about its dock site and raises SelectionChanged. The
 * document is found from the Mac window serial number, or else the active document. Dispose clears
 * the selection, removes and disposes the control, then raises WasDisposed.
 */
#pragma warning disable CA1416
using System;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// Central state for a <see cref="TabPanelCollection"/>.
/// </summary>
internal sealed class TabPanelCollectionState : ViewModel, IDisposable
{
  /// <summary>
  /// EventArgs for <see cref="SelectionChanged"/>.
  /// </summary>
  public class SelectionChangedEventArgs : EventArgs
  {
    /// <summary>
    /// A null item gives Guid.Empty for its id, so handlers can compare ids without checking items
    /// for null.
    /// </summary>
    internal SelectionChangedEventArgs(TabPanelCollectionItem prev, TabPanelCollectionItem selected)
    {
      PreviousId = prev != null ? prev.Id : Guid.Empty;
      Previous = prev;

      SelectedId = selected != null ? selected.Id : Guid.Empty;
      Selected = selected;
    }

    /// <summary>
    /// Id of the previously selected item.
    /// </summary>
    public Guid PreviousId { get; }

    /// <summary>
    /// The previously selected item.
    /// </summary>
    public TabPanelCollectionItem Previous { get; }

    /// <summary>
    /// Id of the selected item.
    /// </summary>
    public Guid SelectedId { get; }

    /// <summary>
    /// The selected item.
    /// </summary>
    public TabPanelCollectionItem Selected { get; }
  }

  private bool _disposed;
  private readonly static bool RunningOnWindows = HostUtils.RunningOnWindows;
  private TabPanelCollectionControl _collectionControl;
  private TabPanelDockSite _dockSite;
  /// <summary>
  /// A new state starts floating until AttachDockSite or the DockLocation setter changes it.
  /// </summary>
  private ControlBarDockLocation _dockLocation = ControlBarDockLocation.Floating;
  private Guid _previousSelectionId = Guid.Empty;
  private Guid _selectedId = Guid.Empty;

  public TabPanelCollectionState(TabPanelCollection collection, uint macWindowRuntimeSerialNumber)
  {
    Collection = collection;
    MacWindowRuntimeSerialNumber = macWindowRuntimeSerialNumber;
  }

  public void Dispose()
  {
    _disposed = true;

    // With both ids cleared, SelectedItemId reads as empty after disposal.
    _selectedId = _previousSelectionId = Guid.Empty;

    DisposeOfControl(_collectionControl);
    _collectionControl = null;

    WasDisposed?.Invoke(this, EventArgs.Empty);
  }

  public bool IsDisposed
    => _disposed;

  public event EventHandler WasDisposed;

  private void DisposeOfControl(Control control)
  {
    if (control != null && !control.IsDisposed)
    {
      // The control is taken out of its parent Panel or Window content before disposal, so the
      // parent does not keep showing a disposed control.
      if (control.Parent is Panel panel)
        panel.Content = null;
      else if (control.Parent is Window window)
        window.Content = null;

      control.Dispose();
    }
  }

  /// <summary>
  /// Only the dock location and selection ids are copied, with no events raised; the copy builds
  /// its own control on first use of Control and needs its own dock site.
  /// </summary>
  public TabPanelCollectionState Duplicate(uint macWindowRuntimeSerialNumber)
  {
    var state =
      new TabPanelCollectionState(Collection, macWindowRuntimeSerialNumber)
      {
        _dockLocation = _dockLocation,
        _previousSelectionId = _previousSelectionId,
        _selectedId = _selectedId
      };

    return state;
  }

  public TabPanelCollection Collection { get; }

  public uint MacWindowRuntimeSerialNumber { get; }

  /// <summary>
  /// Document's runtime serial number.
  /// </summary>
  public uint DocumentRuntimeSerialNumber
  {
    get
    {
      // A document mapped to the Mac window comes first; otherwise the active document is used, or
      // 0 when there is none.
      if (MRDocumentModelWindowControllerMap.TryGetDocumentRuntimeSerialNumber(MacWindowRuntimeSerialNumber, out var sn))
        return sn;

      return RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
    }
  }

  /// <summary>
  /// Gets the Rhino document.
  /// </summary>
  public RhinoDoc Document
    => RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber);

  /// <summary>
  /// Built on first access and reused until DetachControl or Dispose clears the field;
  /// GetCollectionControl and HasCollectionControl never create it.
  /// </summary>
  public TabPanelCollectionControl Control
    => _collectionControl ??= new TabPanelCollectionControl(Collection, this, false);

  public TabPanelCollectionControl GetCollectionControl()
    => _collectionControl;

  public bool HasCollectionControl
    => _collectionControl != null;

  public void DetachControl(Control control)
  {
    // Only the control this state owns is forgotten; it is not disposed here.
    if (control != null && control == _collectionControl)
      _collectionControl = null;
  }

  /// <summary>
  /// Gets the collection's dockbar, if one was created.
  /// </summary>
  public TabPanelDockBar DockBar
    => TabPanelDockBars.GetInstance(Collection);

  /// <summary>
  /// Has a dockbar been created for this tab panel collection, i.e. <see cref="DockBar"/> is not <b>null</b>.
  /// </summary>
  public bool DockBarCreated
    => DockBar != null;

  public bool ForceVerticalToTop
  {
    get
    {
      // Left and Right read separate settings; Top, Bottom and Floating never force it.
      return DockLocation switch
      {
        ControlBarDockLocation.Left => TabPanelSettings.ForceVerticalToTopOnLeft,
        ControlBarDockLocation.Right => TabPanelSettings.ForceVerticalToTop,
        _ => false
      };
    }
  }

  public ControlBarDockLocation DockLocation
  {
    get
    {
      // A collection hosted in the sidebar view takes its location from the Mac sidebar dockbar
      // for this document; the stored field is used only when that dockbar is not found.
      if (Collection.IsHostedSidebarView)
      {
        if (TabPanelDockBars.FromDockBarId(PanelIds.MacSidebar) is { } sidebar)
        {
          return sidebar.DockLocation(DocumentRuntimeSerialNumber);
        }
      }

      return _dockLocation;
    }
    set
    {
      // Setting the current value does nothing and raises no event.
      if (_dockLocation != value)
      {
        _dockLocation = value;

        if (_dockLocation == ControlBarDockLocation.Floating && _dockSite != null)
          DetatchDockSite();

        // The selected item is told of the change before DockLocationChanged handlers run.
        SelectedItem?.DockSiteChanged(DocumentRuntimeSerialNumber);
        DockLocationChanged?.Invoke(this, EventArgs.Empty);
      }
    }
  }

  public event EventHandler DockLocationChanged;

  internal void AttachDockSite(TabPanelDockSite dockSite)
  {
    if (dockSite == null)
      throw new ArgumentNullException(nameof(dockSite));

    _dockSite = dockSite;

    // The site is stored first, so if it reports Floating while this state is docked, the setter
    // detaches the site just stored.
    DockLocation = dockSite.DockLocation;
  }

  internal TabPanelDockSite DetatchDockSite()
  {
    var site = _dockSite;
    _dockSite = null;

    return site;
  }

  internal TabPanelDockSite DockSite
    => _dockSite;

  public bool IsDocked
    => !IsFloating;

  public bool IsFloating
    => DockLocation == ControlBarDockLocation.Floating;

  public bool IsDockedOnSide
    => DockLocation == ControlBarDockLocation.Left || DockLocation == ControlBarDockLocation.Right;

  public bool IsDockedTopOrBottom
    => DockLocation == ControlBarDockLocation.Top || DockLocation == ControlBarDockLocation.Bottom;

  public bool IsVisible
    => Collection != null && TabPanelDockBars.IsVisible(DocumentRuntimeSerialNumber, Collection.DockBarId);

  public Guid SelectedItemId
  {
    get
    {
      return _selectedId;
    }
    set
    {
      // An id not in the collection becomes Guid.Empty, so selecting an unknown id clears the
      // selection.
      if (value != Guid.Empty)
      {
        if (!Collection.ContainsItemId(value))
        {
          value = Guid.Empty;
        }
      }

      // After that step, selecting an id that is already selected leaves the previous id unchanged
      // and raises no event.
      if (value == _selectedId)
      {
        return;
      }

      _previousSelectionId = _selectedId;
      _selectedId = value;

      OnSelectionChanged();

      // When a collection that is not the sidebar is visible and the new item is a toolbar item,
      // it becomes the document's sidebar owner and that item's sidebar item is shown.
      if (!Collection.IsSideBar)
      {
        if (Collection.ItemFromId(_selectedId) is IToolBarTabPanelCollectionItem toolBarItem && IsVisible)
        {
          var dockSites = TabPanelDockSites.FromDocument(DocumentRuntimeSerialNumber);

          if (dockSites != null)
            dockSites.SideBarOwnerDockBarId = Collection.DockBarId;

          TabPanelCollections.SetSideBar(DocumentRuntimeSerialNumber, toolBarItem.SideBarItem);
        }
      }
    }
  }

  /// <summary>
  /// Can also be called to announce the current selection again without changing either id.
  /// </summary>
  public void OnSelectionChanged()
  {
    SelectedItem?.DockSiteChanged(DocumentRuntimeSerialNumber);

    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Collection.ItemFromId(_previousSelectionId), Collection.ItemFromId(_selectedId)));
  }

  public TabPanelCollectionItem SelectedItem
  {
    get
    {
      return Collection.ItemFromId(_selectedId);
    }
    set
    {
      if (value == SelectedItem)
      {
        return;
      }

      if (value == null)
      {
        SelectedItemId = Guid.Empty;
        return;
      }

      // A new toolbar item is marked shown before the search, even if it is then not found.
      if (value is NewToolBarTabPanelCollectionItem item)
      {
        item.Shown = true;
      }

      bool set = false;

      // The item is matched with == against Collection.Items; an item not in the collection clears
      // the selection.
      foreach (var i in Collection.Items)
      {
        if (i == value)
        {
          SelectedItemId = i.Id;
          set = true;
          break;
        }
      }

      if (!set)
      {
        SelectedItemId = Guid.Empty;
      }
    }
  }

  public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
}
#pragma warning restore CA1416
