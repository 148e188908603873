/*
 * Keeps one dock bar's placement, meaning where it is docked, whether it floats, whether it is
 * visible and its sizes, and moves it between dock sites and a floating form. On Windows a single
 * TabPanelDockBarState serves every document. On macOS states are kept per window runtime serial
 * number in a concurrent dictionary; they are created on first lookup and dropped when a document
 * closes or its dock sites are disposed. Each constructor seeds the placement from a source
 * placement and then lets the window layout file's entry for this Id override it. Show,
 * ToggleFloating, Float and Dock update the placement and the dock sites, and Write saves the bar
 * as XML.
 */
using Rhino;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Internal;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels
{
  class TabPanelDockBar : ViewModel
  {
    /// <summary>
    /// Attribute names of the dock_bar XML element. Write spells the same strings out as literals,
    /// so a change here must also be made there.
    /// </summary>
    internal static class Key
    {
      public const string Id = "guid";
      public const string Name = "name";
      public const string Text = "text";
      public const string PlugInId = "plug_in";
      public const string UnmanagedDockBar = "unmanaged";
      public const string DockStyle = "dock_style";
      public const string SourceGroupFile = "source_group_file";
      public const string SourceGroup = "source_group";
    }

    /// <summary>
    /// Only set on macOS by the managed constructor. StateFromSerialNumber copies it into each
    /// per-window state it creates.
    /// </summary>
    TabPanelDockBarPlacement _sourcePlacement;
    string _text;
    IPanel _panelNotifications;
    IControlBarNotifictions _controlBarNotifications;
    /// <summary>
    /// Holds the CloseDocument subscription. The null check in StateFromSerialNumber uses it so the
    /// handler is subscribed at most once.
    /// </summary>
    EventHandler<DocumentEventArgs> _documentClosedHook;
    /// <summary>
    /// Cache for GetImage. Once built, later changes to Text do not alter it.
    /// </summary>
    Icon _icon;
    static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;
    public bool UnmanagedDrawGripperWhenDockedHorz { get; } = true;
    public bool UnmanagedDrawGripperWhenDockedVert { get; set; } = true;
    public bool UnmanagedShowNameWhenDockedVert { get; set; } = true;
    public bool UnmanagedForwardMouseWheelToCursorWnd { get; set; } = true;
    public Guid PlugInId { get; } = Guid.Empty;
    /// <summary>
    /// Builds a bar for an existing collection. On macOS the dictionary must exist before any State
    /// call. Id is assigned before PlacementFromFile because the layout file lookup is keyed by Id.
    /// Values from the file replace the source values. An empty float size then becomes 200x200,
    /// and a zero or unset float point becomes the current mouse position.
    /// </summary>
    internal TabPanelDockBar(TabPanelCollection collection, TabPanelDockBarPlacement sourcePlacement)
    {
      if (RunningOnOSX)
      {
        States = new ConcurrentDictionary<uint, TabPanelDockBarState>();
      }
      else
      {
        WinDockBarState = new TabPanelDockBarState(this, collection.DocumentRuntimeSerialNumber);
      }
      Id = collection.DockBarId;
      Collection = collection;

      // On macOS this goes through the document-to-window map and can be null, which skips all
      // placement setup below except SetDockLocation, which returns early itself.
      var placement = Placement(collection.DocumentRuntimeSerialNumber);
      placement?.CopyFrom(sourcePlacement);
      SetDockLocation(Collection.DocumentRuntimeSerialNumber, sourcePlacement.DockLocation);

      if (placement != null)
      {
        PlacementFromFile(collection.DocumentRuntimeSerialNumber, placement);
        if (placement.FloatSize.IsEmpty)
          placement.FloatSize = new Size(200, 200);
        if (placement.FloatPoint.IsZero || placement.FloatPoint.IsUnset())
          placement.FloatPoint = Mouse.Position.ToEtoPoint();
      }
    }

    /// <summary>
    /// Builds a managed (Eto) bar; the createControl factory is what makes IsDotNetDockBar true.
    /// docSerialNumber is the active document's, or 0 when there is none.
    /// </summary>
    internal TabPanelDockBar(Guid id, string englishText, string localizedText, TabPanelDockBarPlacement sourcePlacement, Func<uint, Control> createControl)
    {
      uint docSerialNumber = DocumentRuntimeSerialNumber;

      _text = localizedText;
      Id = id;
      CreateManagedControlFunc = createControl;

      // On macOS no state exists yet, so the source placement is stored and applied per window in
      // StateFromSerialNumber. On Windows it is applied at once to the single state and then
      // overridden from the layout file.
      if (RunningOnOSX)
      {
        States = new ConcurrentDictionary<uint, TabPanelDockBarState>();
        _sourcePlacement = sourcePlacement;
      }
      else
      {
        WinDockBarState = new TabPanelDockBarState(this, docSerialNumber);
        SetSourcePlacement(sourcePlacement, docSerialNumber, WinDockBarState.Placement);
        PlacementFromFile(docSerialNumber, WinDockBarState.Placement);
      }
    }

    /// <summary>
    /// Copies the source placement into the target and records a non-floating location as
    /// MostRecentDockLocation, which Dock later returns to. It then syncs the collection state's
    /// location, when a collection is set, and raises DockLocationChanged. A missing float size
    /// defaults to 200x200.
    /// </summary>
    void SetSourcePlacement(TabPanelDockBarPlacement sourcePlacement, uint docRuntimeSerialNumber, TabPanelDockBarPlacement placement)
    {
      placement.CopyFrom(sourcePlacement);
      placement.DockLocation = sourcePlacement.DockLocation;

      if (sourcePlacement.DockLocation != ControlBarDockLocation.Floating)
        placement.MostRecentDockLocation = sourcePlacement.DockLocation;

      // Collection is not assigned by the managed constructor, so from there this sync is skipped.
      var state = Collection?.State(docRuntimeSerialNumber);
      if (state != null && state.DockLocation != sourcePlacement.DockLocation)
        state.DockLocation = sourcePlacement.DockLocation;

      DockLocationChanged?.Invoke(this, EventArgs.Empty);
      if (placement.FloatSize.IsEmpty)
        placement.FloatSize = new Size(200, 200);
    }

    internal bool IsDotNetDockBar => CreateManagedControlFunc != null;

    /// <summary>
    /// Runs the factory for the given serial number. If the control's runtime type carries a
    /// RhinoPanelStyle attribute (inherited attributes are not searched), the first one found sets
    /// PanelStyle. A null factory or a null control returns null and leaves PanelStyle unchanged.
    /// </summary>
    internal Control CreateManagedControl(uint runtimeSerialNumber)
    {
      var control = CreateManagedControlFunc?.Invoke(runtimeSerialNumber);
      var attributes = control?.GetType().GetCustomAttributes(typeof(RhinoPanelStyle), false);
      if (attributes?.Length > 0)
      {
        foreach (var attribute in attributes)
        {
          if (attribute is RhinoPanelStyle rhinoAttribute)
          {
            PanelStyle = rhinoAttribute.PanelStyle;
            break;
          }
        }
      }
      return control;
    }
    protected Func<uint, Control> CreateManagedControlFunc { get; }
    /// <summary>
    /// Builds a bar that wraps a native window. Its Hwnd is stored on the state, which is what
    /// IsUnmanaged and UnmanagedPointer report. A DocumentRuntimeSerialNumber of 0 in the options
    /// falls back to the active document.
    /// </summary>
    internal TabPanelDockBar(UnmanagedDockBarCreateOptions options)
    {
      if (RunningOnOSX)
      {
        States = new ConcurrentDictionary<uint, TabPanelDockBarState>();
      }
      else
      {
        WinDockBarState = new TabPanelDockBarState(this, DocumentRuntimeSerialNumber);
      }

      uint docSerialNumber = options.DocumentRuntimeSerialNumber;
      if (docSerialNumber < 1)
        docSerialNumber = DocumentRuntimeSerialNumber;
      var state = State(docSerialNumber);
      if (state != null)
      {
        state.UnmanagedPointer = options.Hwnd;
      }
      Id = options.DockBarId;
      PlugInId = options.PlugInId;
      Text = options.DockBarCaption;
      UnmanagedDrawGripperWhenDockedHorz = options.DrawGripperWhenDockedHorz;
      UnmanagedDrawGripperWhenDockedVert = options.DrawGripperWhenDockedVert;
      UnmanagedShowNameWhenDockedVert = options.ShowNameWhenDockedVert;
      UnmanagedForwardMouseWheelToCursorWnd = options.ForwardMouseWheelToCursorWnd;

      if (!options.ShowNameWhenDockedVert)
        PanelStyle |= PanelStyles.DrawName;
      if (!options.DrawGripperWhenDockedHorz)
        PanelStyle |= PanelStyles.DrawGripper;

      // The dock location is set before the placement fields so the collection state and
      // DockLocationChanged listeners see it. The placement's DockLocation is then assigned again
      // from the options.
      SetDockLocation(docSerialNumber, options.DockLocation);
      var placement = Placement(docSerialNumber);
      if (placement != null)
      {
        placement.DockLocation = options.DockLocation;
        placement.DockStyle = options.DockStyle;
        placement.FloatPoint = options.FloatPoint;
        placement.FloatSize = options.FloatingSize;
        // The band size takes its width from VerticalSize and its height from HorizontalSize.
        // AddToDockSite uses the width for side sites and the height for top or bottom sites. For
        // example, VerticalSize 250x0 and HorizontalSize 0x120 give 250x120.
        placement.DockBandSize = new Size(options.VerticalSize.Width, options.HorizontalSize.Height);
        placement.Visible = options.Show;

        // When the layout file has an entry, its placement wins. Any band dimension below 1 falls
        // back to the option value, so a file size of 0x150 with a vertical width of 250 becomes
        // 250x150.
        if (PlacementFromFile(docSerialNumber, placement))
        {
          if (placement.DockBandSize.Width < 1 || placement.DockBandSize.Height < 1)
          {
            placement.DockBandSize = new Size(placement.DockBandSize.Width < 1 ? options.VerticalSize.Width : placement.DockBandSize.Width,
              placement.DockBandSize.Height < 1 ? options.HorizontalSize.Height : placement.DockBandSize.Height);
          }
        }
      }
    }
    internal PanelStyles PanelStyle { get; private set; }

    /// <summary>
    /// Only has an effect on macOS, where States is keyed by window serial number. The removed
    /// state is disposed. On Windows States is null and nothing happens.
    /// </summary>
    internal void DockSitesDisposed(uint windowRuntimeSerialNumber)
    {
      if (States != null && States.ContainsKey(windowRuntimeSerialNumber))
      {
        if (States.TryRemove(windowRuntimeSerialNumber, out var state))
          state.Dispose();
      }
    }
    /// <summary>
    /// Copies the placement stored for this Id in the document's window layout file into the given
    /// placement. It returns true only when such an entry exists; otherwise the placement is left
    /// untouched.
    /// </summary>
    bool PlacementFromFile(uint docRuntimeSerialNumber, TabPanelDockBarPlacement placement)
    {
      bool success = false;
      var windowLayoutFile = WindowLayoutFile.Instance(docRuntimeSerialNumber);
      if (windowLayoutFile != null && windowLayoutFile.DockBarsTryGetValue(Id, out var dockbar) && dockbar != null)
      {
        placement.CopyFrom(dockbar.Placement);
        success = true;
      }
      return success;
    }

    /// <summary>
    /// Writes one dock_bar element holding attributes, the placement and the collection's own
    /// content, in that order. Nothing is written for a hosted sidebar view when the Eto command UI
    /// is off.
    /// </summary>
    internal void Write(RhinoDoc doc, Guid barId, XmlWriter writer)
    {
      // If mac and this is sidebar, make sure the window layout file has the side bar panel grouping in it.
      if (HostUtils.RunningOnOSX && barId == PanelIds.MacSidebar)
      {
        // Runs before the early return and the writing so that Collection.Write includes the
        // current sidebar toolbar.
        if (TabPanelDockSites.FromDocument(doc)?.SideBarCollection?.FirstToolBar is IToolBarTabPanelCollectionItem toolBar)
        {
          Collection?.SetSideBar(toolBar);
        }
      }

      // no UI for these
      if (!CommandPanels.UseEtoCommandUI && Collection != null && Collection.IsHostedSidebarView)
        return;

      writer.WriteStartElement("dock_bar");

      writer.WriteAttributeValue("guid", barId);
      if (UnmanagedPointer(doc) != IntPtr.Zero) // NB. don't use a value() method here as there could be mixed values across layouts
        writer.WriteAttributeValue("unmanaged", true);
      writer.WriteAttributeStringIfNotEmpty("text", Text);
      var dockStyle = DockStyle(doc);
      // Any is left out of the attribute list.
      if (dockStyle != ControlBarDockStyle.Any)
        writer.WriteAttributeString("dock_style", dockStyle.ToString());
      writer.WriteAttributeValue("plug_in", PlugInId, true);

      if (Collection != null)
      {
        writer.WriteAttributeValue("source_group_file", Collection.SourceToolBarGroupFile);
        writer.WriteAttributeValue("source_group", Collection.SourceToolBarGroup);
      }

      // Placement and collection content are nested inside the dock_bar element, before it is
      // closed.
      Placement(doc)?.Write(writer);
      Collection?.Write(doc, writer);
      writer.WriteEndElement();
    }

    internal bool IsCommandDockBar => Id == PanelIds.CommandPrompt;

    /// <summary>
    /// Returns null when no state exists for the document, which on macOS happens when the document
    /// has no mapped window.
    /// </summary>
    public TabPanelDockBarFloatingForm HasFloatingForm(uint docRuntimeSerialNumber)
    {
      return State(docRuntimeSerialNumber)?.HasFloatingForm;
    }

    /// <summary>
    /// A null document means the active document.
    /// </summary>
    public void Show(RhinoDoc doc, bool show) => Show(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber, show);
    /// <summary>
    /// Shows or hides the bar according to its current DockLocation. Showing a docked bar hides a
    /// visible floating form, adds the bar to its dock site and expands it if that site auto-hides.
    /// Showing a floating bar shows its form, which on macOS is first tied to the document or the
    /// active one. Hiding removes the bar from the dock site or hides the form. Notifications
    /// follow, and then placement.Visible is stored. Any exception is caught, and debug builds
    /// report it through Debug.Fail.
    /// </summary>
    public void Show(uint docRuntimeSerailNumber, bool show)
    {
      try
      {
        var state = State(docRuntimeSerailNumber);
        var placement = Placement(docRuntimeSerailNumber);
        // Without a placement nothing changes, not even Visible.
        if (placement == null)
          return;
        var rhinoDoc = RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerailNumber);
        if (show)
        {
          switch (placement.DockLocation)
          {
            case ControlBarDockLocation.Left:
            case ControlBarDockLocation.Right:
            case ControlBarDockLocation.Top:
            case ControlBarDockLocation.Bottom:
              var floatingForm = state?.HasFloatingForm;
              if (floatingForm?.Visible == true)
              {
                floatingForm.Visible = false;
              }
              AddToDockSite(docRuntimeSerailNumber);
              Expand(docRuntimeSerailNumber);
              break;
            case ControlBarDockLocation.Floating:
              {
                TabPanelDockBarFloatingForm frm = state?.FloatingForm;
                if (frm != null)
                {
                  if (RunningOnOSX)
                  {
                    rhinoDoc ??= RhinoDoc.ActiveDoc;

                    if (rhinoDoc != null)
                    {
                      frm.MakePerDocForm(rhinoDoc);
                    }
                  }

                  frm.Show();
                }
              }
              break;
            default:
              break;
          }
          // OnShowDockBar receives 1 for show and 0 for hide.
          ControlBarNotifications?.OnShowDockBar(1);
          PanelNotifications?.PanelShown(docRuntimeSerailNumber, ShowPanelReason.Show);
        }
        else
        {
          switch (placement.DockLocation)
          {
            case ControlBarDockLocation.Left:
            case ControlBarDockLocation.Right:
            case ControlBarDockLocation.Top:
            case ControlBarDockLocation.Bottom:
              HideFromDockSite(docRuntimeSerailNumber);
              break;
            case ControlBarDockLocation.Floating:
              {
                var floatingForm = state?.HasFloatingForm;
                if (floatingForm != null)
                {
                  floatingForm.Visible = false;
                }
              }
              break;
            default:
              break;
          }
          ControlBarNotifications?.OnShowDockBar(0);

          bool usingNewFramework = false;
          if (Collection != null)
          {
            // ToList takes a snapshot, so the loop is not disturbed if a callback changes Items.
            foreach (var item in Collection.Items.OfType<ManagedTabPanelCollectionItem>().ToList())
            {
              usingNewFramework = true;
              PanelSystem.OnShowPanelCallback(item.Id, item.RuntimeId, docRuntimeSerailNumber, 71); // hide panels
            }
          }

          // PanelHidden is sent only when the collection had no managed items, since those items
          // were already notified one by one above.
          if (!usingNewFramework)
            PanelNotifications?.PanelHidden(docRuntimeSerailNumber, ShowPanelReason.Hide);
        }
        // Stored for every location, including ones handled by the default branches.
        placement.Visible = show;

        CallUnmanagedOnShowHook(show);

        // Tearing off a single-item collection still calls OnShowDockBar(0) on callbacks.
        // The test for Collection.StillTornOff is required to handle a single-item torn off collection correctly.
        // Note: that test will fail if selecting a subsequent tab's found in ItemShown().
        // Favoring this implementation because it covers other use cases like closing a group
        // in the Panels dialog.
        if (!show && Collection?.StillTornOff == true)
        {
          // For a single-item torn-off collection, the float size is saved as the toolbar's last
          // torn-off size before the collection is removed. For new-style toolbars the tab strip
          // height is subtracted: a 300x400 float size with a tab height of 24 saves 300x376.
          if (Collection.Count == 1)
          {
            if (Collection.FirstToolBar is ToolBarTabPanelCollectionItem tbItem)
            {
              var controller = tbItem.ToolBar;
              if (controller != null)
              {
                controller.LastTornOffSize = placement.FloatSize;
              }
            }
            else
            if (Collection.FirstToolBar is NewToolBarTabPanelCollectionItem newItem)
            {
              ToolBarFileController.FromFileId(newItem.FileId).ToolBars.Iterate((id, tbc) =>
              {
                if (id == newItem.ToolBarId)
                {
                  int tabHeight = BaseTabControl.CalculateTabHeight(Collection.GetDisplayStyle(DocumentRuntimeSerialNumber));
                  var floatingSize = placement.FloatSize with { Height = placement.FloatSize.Height - tabHeight };
                  tbc.LastTornOffSize = floatingSize;
                  newItem.ToolBar.LastTornOffSize = floatingSize;
                }
              });
            }
          }
          TabPanelCollections.Remove(Collection);
        }

      }
      catch
      {
        Debug.Fail("Show(...) Exception");
      }
    }

    /// <summary>
    /// Only on Windows, and only when the active document's state holds a native window. It passes
    /// this bar's Id and the show flag to the named native callback.
    /// </summary>
    void CallUnmanagedOnShowHook(bool show)
    {
      if (IsUnmanaged(DocumentRuntimeSerialNumber) && !RunningOnOSX)
      {
        using (var args = new NamedParametersEventArgs())
        {
          args.Set("dockBarId", Id);
          args.Set("show", show);
          HostUtils.ExecuteNamedCallback("CRhUiDockBar::SendOnShownMessage", args);
        }
      }
    }

    public void ToggleFloating(uint docSerailNumber) => ToggleFloating(docSerailNumber, TabPanelDockBarPlacement.UnsetPointF);
    public void ToggleFloating(RhinoDoc doc) => ToggleFloating(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber);
    public void ToggleFloating(RhinoDoc doc, PointF screenFloatPoint) => ToggleFloating(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber, screenFloatPoint);
    /// <summary>
    /// Does nothing while docked windows are locked. A floating bar is docked. A docked bar floats
    /// at the given screen point truncated to integers, so (120.7, 40.2) becomes (120, 40). If that
    /// point is zero or unset, the stored float point is used, and if that is also zero or unset,
    /// the mouse position is used. In every case the bar is shown and the layout recalculated.
    /// </summary>
    public void ToggleFloating(uint docSerialNumber, PointF screenFloatPoint)
    {
      if (!TabPanelSettings.LockDockedWindows)
      {
        var placement = Placement(docSerialNumber);
        if (placement == null)
          return;
        if (placement.DockLocation == ControlBarDockLocation.Floating) // floating to docked
        {
          Dock(docSerialNumber);
        }
        else // docked to floating
        {
          if (!screenFloatPoint.IsZero && !screenFloatPoint.IsUnset())
            placement.FloatPoint = new Point((int)screenFloatPoint.X,(int)screenFloatPoint.Y);

          if (placement.FloatPoint.IsZero || placement.FloatPoint.IsUnset())
          {
            var p = Mouse.Position;
            placement.FloatPoint = new Point((int)p.X, (int)p.Y);
          }
          Float(docSerialNumber, placement.FloatPoint);
        }
        Show(docSerialNumber, true);

        TabPanelDockBars.RecalculateRhinoLayout(Collection?.Document);
      }
    }

    public void Float(uint docSerailNumber, PointF point) => Float(docSerailNumber, new Point((int)point.X, (int)point.Y));
    public void Float(RhinoDoc doc, PointF point) => Float(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber, point);
    /// <summary>
    /// Remembers the current dock location and leaves the dock site before switching to Floating.
    /// This order matters: RemoveFromDockSite and TryGetDockSite read the current location, so
    /// setting Floating first would skip the removal. A zero or unset point keeps the existing
    /// position.
    /// </summary>
    public void Float(uint docRuntimeSerialNumber, Point point)
    {
      var state = State(docRuntimeSerialNumber);
      if (state == null)
        return;
      if (state.Placement.DockLocation != ControlBarDockLocation.Floating)
      {
        state.Placement.MostRecentDockLocation = state.Placement.DockLocation;
        RemoveFromDockSite(docRuntimeSerialNumber);
        SetDockLocation(docRuntimeSerialNumber, ControlBarDockLocation.Floating);
      }

      if (!point.IsZero && !point.IsUnset())
      {
        var floatingForm = state.HasFloatingForm;
        if (floatingForm != null)
          floatingForm.Location = point;
        state.Placement.FloatPoint = point;
      }
    }

    public void Float(RhinoDoc doc, Point point) => Float(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber, point);
    /// <summary>
    /// Same switch as the other Float, but it also applies a size when that size is set. Here only
    /// an unset point is ignored, so (0,0) is accepted as a position.
    /// </summary>
    public void Float(uint docRuntimeSerialNumber, Point point, Size size)
    {
      var current = DockLocation(docRuntimeSerialNumber);
      if (current != ControlBarDockLocation.Floating)
      {
        PreviousDockLocation(docRuntimeSerialNumber, current);
        RemoveFromDockSite(docRuntimeSerialNumber);
        SetDockLocation(docRuntimeSerialNumber, ControlBarDockLocation.Floating);
      }

      var state = State(docRuntimeSerialNumber);
      if (state == null)
        return;

      if (!point.IsUnset())
      {
        var floatingForm = state.HasFloatingForm;
        if (floatingForm != null)
          floatingForm.Location = point;
        state.Placement.FloatPoint = point;
      }
      if (size.IsSet())
      {
        var floatingForm = state.HasFloatingForm;
        if (floatingForm != null)
          floatingForm.Size = size;
        state.Placement.FloatSize = size;
      }
    }

    /// <summary>
    /// Restores the most recent non-floating location. A hidden bar gets the location but is not
    /// added to a dock site.
    /// </summary>
    public void Dock(uint docRuntimeSerialNumber)
    {
      var state = State(docRuntimeSerialNumber);
      if (state == null)
        return;
      if (state.Placement.DockLocation == ControlBarDockLocation.Floating)
        SetDockLocation(docRuntimeSerialNumber, PreviousDockLocation(docRuntimeSerialNumber));
      if (state.Placement.Visible) // don't show bar if hidden!
        AddToDockSite(docRuntimeSerialNumber);
    }

    /// <summary>
    /// The site is chosen from the current DockLocation, so that location must be set before this
    /// is called. Side sites get the band width, and top or bottom sites get the band height.
    /// </summary>
    void AddToDockSite(uint docRuntimeSerialNumber)
    {
      var dockSite = TryGetDockSite(docRuntimeSerialNumber);
      if (dockSite != null)
      {
        var placement = Placement(docRuntimeSerialNumber);
        var state = State(docRuntimeSerialNumber);
        if (placement != null)
          dockSite.AddDockBar(this, state, placement.DockedPlacement, dockSite.IsDockedOnSide ? placement.DockBandSize.Width : placement.DockBandSize.Height);
      }
    }

    /// <summary>
    /// Only acts on auto-hide sites, and only when both the collection state and the placement
    /// exist.
    /// </summary>
    void Expand(uint docRuntimeSerialNumber)
    {
      var dockSite = TryGetDockSite(docRuntimeSerialNumber);
      if (dockSite?.AutoHide == true)
      {
        var placement = Placement(docRuntimeSerialNumber);
        var state = Collection?.State(docRuntimeSerialNumber);
        if (state != null && placement != null)
          dockSite.Control?.Expand(this, dockSite.IsDockedOnSide ? placement.DockBandSize.Width : placement.DockBandSize.Height, Guid.Empty);
      }
    }

    /// <summary>
    /// Skips floating bars. HideFromDockSite removes the bar unconditionally.
    /// </summary>
    void RemoveFromDockSite(uint docRuntimeSerialNumber)
    {
      if (DockLocation(docRuntimeSerialNumber) != ControlBarDockLocation.Floating)
      {
        TryGetDockSite(docRuntimeSerialNumber)?.RemoveDockBar(this);
      }
    }

    void HideFromDockSite(uint docRuntimeSerialNumber)
    {
      TryGetDockSite(docRuntimeSerialNumber)?.RemoveDockBar(this);
    }

    /// <summary>
    /// Looks up the site for the current dock location in the document's dock sites, creating them
    /// if needed. Any exception yields null.
    /// </summary>
    TabPanelDockSite TryGetDockSite(uint docRuntimeSerialNumber)
    {
      try
      {
        return TabPanelDockSites.FindOrCreate(0, docRuntimeSerialNumber)?.FromControlBarDockLocation(DockLocation(docRuntimeSerialNumber));
      }
      catch
      {
        Debug.Fail("FromControlBarDockLocation(DockLocation) exception");
        return null;
      }
    }

    /// <summary>
    /// 0 when no document is active.
    /// </summary>
    uint DocumentRuntimeSerialNumber => RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;

    public string Text
    {
      get => _text;
      set => SetProperty(value, ref _text);
    }
    /// <summary>
    /// Takes a window serial number directly, which on macOS is the dictionary key, and creates a
    /// state if none exists yet.
    /// </summary>
    internal TabPanelDockBarPlacement PlacementFromSerialNumber(uint runtimeSerialNumber) => StateFromSerialNumber(runtimeSerialNumber)?.Placement;
    internal TabPanelDockBarPlacement Placement(RhinoDoc doc) => State(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber)?.Placement;
    internal TabPanelDockBarPlacement Placement(uint docRuntimeSerialNumber) => State(docRuntimeSerialNumber)?.Placement;
    /// <summary>
    /// A null document maps to 0 here and in UnmanagedPointer, rather than to the active document
    /// as in the other overloads.
    /// </summary>
    public bool IsUnmanaged(RhinoDoc doc) => IsUnmanaged(doc?.RuntimeSerialNumber ?? 0);
    public bool IsUnmanaged(uint docRuntimeSerialNumber) => State(docRuntimeSerialNumber)?.IsUnmanaged ?? false;

    public IntPtr UnmanagedPointer(RhinoDoc doc) => UnmanagedPointer(doc?.RuntimeSerialNumber ?? 0);
    public IntPtr UnmanagedPointer(uint docRuntimeSerialNumber)
    {
      var state = State(docRuntimeSerialNumber);
      if (state == null)
        return IntPtr.Zero;
      return state.UnmanagedPointer;
    }
    public Guid Id { get; }
    /// <summary>
    /// Resolved once against the active document and then cached. The search order is the
    /// collection state's control, then the wrapped managed control of a managed bar, then the
    /// native content itself.
    /// </summary>
    public IPanel PanelNotifications
    {
      get
      {
        var docSerialNumber = DocumentRuntimeSerialNumber;
        if (_panelNotifications == null)
        {
          var etoPanelControl = Collection?.State(docSerialNumber)?.Control;
          _panelNotifications = etoPanelControl as IPanel;
          if (_panelNotifications == null)
          {
            var state = State(docSerialNumber);
            if (state != null)
            {
              if (state.UnmanagedPointer == IntPtr.Zero)
              {
                if (Content(docSerialNumber) is ManagedDockBarControl managedControl)
                  _panelNotifications = managedControl.ManagedControl as IPanel;
              }
              else
              {
                _panelNotifications = Content(docSerialNumber) as IPanel;
              }
            }
          }
        }
        return _panelNotifications;
      }
    }
    /// <summary>
    /// Cached the same way. It falls back to the content only for bars with a native window.
    /// </summary>
    public IControlBarNotifictions ControlBarNotifications
    {
      get
      {
        if (_controlBarNotifications == null)
        {
          _controlBarNotifications = Collection?.State(DocumentRuntimeSerialNumber)?.Control;
          if (_controlBarNotifications == null)
          {
            if (UnmanagedPointer(DocumentRuntimeSerialNumber) != IntPtr.Zero)
            {
              _controlBarNotifications = Content(DocumentRuntimeSerialNumber) as IControlBarNotifictions;
            }
          }
        }
        return _controlBarNotifications;
      }
    }
    public TabPanelCollection Collection { get; private set; }
    public Control Content(uint documentRuntimeSerialNumber) => State(documentRuntimeSerialNumber)?.Content;
    public Control UnmanagedContent(uint documentRuntimeSerialNumber) => State(documentRuntimeSerialNumber)?.UnmanagedContent;
    public Control HasContent(uint documentRuntimeSerialNumber) => State(documentRuntimeSerialNumber)?.HasContent;
    public TabPanelGripperControl Gripper(uint documentRuntimeSerialNumber) => (HasContent(documentRuntimeSerialNumber) as UnmanagedDockBarControl)?.Gripper;

    /// <summary>
    /// Exactly one of these is set per platform: WinDockBarState on Windows, States on macOS.
    /// </summary>
    TabPanelDockBarState WinDockBarState { get; }
    ConcurrentDictionary<uint, TabPanelDockBarState> States { get; }

    internal TabPanelDockBarState State(RhinoDoc doc) => State(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber);
    /// <summary>
    /// On Windows every serial number returns the single shared state. On macOS the document serial
    /// number is mapped to its window serial number, and the result is null when no window is
    /// mapped.
    /// </summary>
    internal TabPanelDockBarState State(uint docRuntimeSerialNumber)
    {
      if (WinDockBarState != null)
        return WinDockBarState;

      if (MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(docRuntimeSerialNumber, out var windowRuntimeSerialNumber))
      {
        return StateFromSerialNumber(windowRuntimeSerialNumber);
      }
      return null;
    }

    /// <summary>
    /// On macOS a missing state is created and stored, seeded from the source placement and then
    /// from the layout file of the document that owns the window. Creating the first one also
    /// subscribes to document close.
    /// </summary>
    internal TabPanelDockBarState StateFromSerialNumber(uint runtimeSerialNumber)
    {
      var state = WinDockBarState;

      if (state == null)
      {
        States?.TryGetValue(runtimeSerialNumber, out state);
        if (state == null)
        {
          state = new TabPanelDockBarState(this, runtimeSerialNumber);
          States?.TryAdd(runtimeSerialNumber, state); // this can fail if >= 2 threads get here!

          MRDocumentModelWindowControllerMap.TryGetDocumentRuntimeSerialNumber(runtimeSerialNumber, out var docRuntimeSerialNumber);

          if (_sourcePlacement != null)
            SetSourcePlacement(_sourcePlacement, docRuntimeSerialNumber, state.Placement);

          PlacementFromFile(docRuntimeSerialNumber, state.Placement);
          if (_documentClosedHook == null)
            RhinoDoc.CloseDocument += _documentClosedHook = OnRhinoCloseDocument;
        }
      }
      return state;
    }

    /// <summary>
    /// Drops the macOS state of the closing document's window. On macOS, closes that happen during
    /// a revert are ignored.
    /// </summary>
    void OnRhinoCloseDocument(object sender, DocumentEventArgs e)
    {
      if (RunningOnOSX)
      {
        if (e.Document?.IsReverting ?? false)
          return; // * RH-55917 CRhUiDockSite::OnRhinoRevertStarting gets called twice per revert operation
      }

      if (MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(e.DocumentSerialNumber, out var windowRuntimeSerialNumber))
      {
        if (States?.ContainsKey(windowRuntimeSerialNumber) == true)
        {
          States.TryRemove(windowRuntimeSerialNumber, out _);
        }
      }
    }

    /// <summary>
    /// Floating is reported when no placement exists.
    /// </summary>
    public ControlBarDockLocation DockLocation(RhinoDoc doc) => Placement(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber)?.DockLocation ?? ControlBarDockLocation.Floating;
    public ControlBarDockLocation DockLocation(uint documentRuntimeSerialNumber) => Placement(documentRuntimeSerialNumber)?.DockLocation ?? ControlBarDockLocation.Floating;

    public void SetDockLocation(RhinoDoc doc, ControlBarDockLocation value) => SetDockLocation(doc?.RuntimeSerialNumber ?? 0, value);
    /// <summary>
    /// Sets the location, keeps MostRecentDockLocation as the last non-floating value and syncs the
    /// collection state. DockLocationChanged is raised whenever a placement exists, even if the
    /// value is unchanged.
    /// </summary>
    public void SetDockLocation(uint documentRuntimeSerialNumber, ControlBarDockLocation value)
    {
      var placement = Placement(documentRuntimeSerialNumber);
      if (placement == null)
        return;
      placement.DockLocation = value;
      if (value != ControlBarDockLocation.Floating)
        placement.MostRecentDockLocation = value;

      var state = Collection?.State(documentRuntimeSerialNumber);
      if (state != null && state.DockLocation != value)
        state.DockLocation = value;

      DockLocationChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler DockLocationChanged;

    /// <summary>
    /// Floating when no placement exists.
    /// </summary>
    public ControlBarDockLocation PreviousDockLocation(uint docRuntimeSerialNumber) => Placement(docRuntimeSerialNumber)?.MostRecentDockLocation ?? ControlBarDockLocation.Floating;
    public void PreviousDockLocation(uint docRuntimeSerialNumber, ControlBarDockLocation value)
    {
      var placement = Placement(docRuntimeSerialNumber);
      if (placement != null)
        placement.MostRecentDockLocation = value;
    }

    public bool Visible(RhinoDoc doc) => Visible(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber);
    public bool Visible(uint docRuntimeSerialNumber) => State(docRuntimeSerialNumber)?.Placement?.Visible == true;
    public void Visible(uint docRuntimeSerialNumber, bool value)
    {
      var placement = Placement(docRuntimeSerialNumber);
      if (placement != null)
        placement.Visible = value;
    }

    public ControlBarDockStyle DockStyle(RhinoDoc doc) => DockStyle(doc?.RuntimeSerialNumber ?? DocumentRuntimeSerialNumber);
    /// <summary>
    /// Any when no placement exists.
    /// </summary>
    public ControlBarDockStyle DockStyle(uint docRuntimeSerialNumber) => Placement(docRuntimeSerialNumber)?.DockStyle ?? ControlBarDockStyle.Any;

    /// <summary>
    /// Builds the icon once from up to the first two characters of Text, centred on a transparent
    /// bitmap; for example, "Layers" gives "La". If the text is wider or taller than the image, the
    /// offset is clamped to 0.
    /// </summary>
    public Icon GetImage()
    {
      if (_icon == null)
      {
        string sFirstTwo = Text?.Substring(0, Math.Min(Text.Length, 2));
        var bitmap = new Bitmap(BaseTabControl.ImageSize, PixelFormat.Format32bppRgba);
        using (var graphics = new Graphics(bitmap))
        {
          graphics.Clear(TabPanelColors.BackgroundColor);
          // b/w compat w earlier impl, fill a transparent bitmap with "gray" then set to transparent before drawing new content
          graphics.Clear(Brushes.Transparent);// clear the background for "clean" transparency
          var textSize = BaseTabControl.LabelFont.TextSize(sFirstTwo);
          graphics.DrawText(BaseTabControl.LabelFont, TabPanelColors.TextColor(true),
            Math.Max(0, (bitmap.Width - textSize.Width) * 0.5f),
            Math.Max(0, (bitmap.Height - textSize.Height) * 0.5f),
            sFirstTwo);
        }
        _icon = new Icon(new IconFrame(1, bitmap));
      }
      return _icon;
    }

    /// <summary>
    /// The managed constructor leaves Collection unset, so this is how such a bar gets one.
    /// </summary>
    internal void SetCollection(TabPanelCollection tabPanelCollection)
    {
      Collection = tabPanelCollection;
    }
  }
}
