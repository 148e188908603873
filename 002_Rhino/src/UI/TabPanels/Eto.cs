/*
 * Connects host-side named callbacks to Eto-based tab panel collections that hold tool bars and
 * panels and can sit in dock bars. The host calls string-named handlers, which read and write
 * values in NamedParametersEventArgs. They build TabPanelCollection view models and
 * TabPanelCollectionControl views, return native window handles, and record the controls in a
 * serial-number dictionary and with TabPanels. Each TabPanelCollection keeps an ordered item list,
 * one selected item id, the dock location and the document serial number it currently follows.
 * Changes to the selection, to items, to dock location and to display style are reported through
 * events.
 */
#pragma warning disable 1591 // supress "Missing XML comment for publicly visible type or member"

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Collections.Concurrent;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI;
using Rhino.Runtime;

using Rhino.UI.RuiIo;
using Rhino.UI.Controls;
using Rhino.UI.RuiIo.Controls;
using Rhino.UI.Runtime;
using HostUtils = Rhino.Runtime.HostUtils;

namespace Rhino.UI.TabPanels
{
  /// <summary>
  /// Handlers are private and reachable only through the names registered in SetNamedCallbacks.
  /// </summary>
  static class NamedCallbacks
  {
    /// <summary>
    /// Each string must match, character for character, the name the host uses to invoke the
    /// handler. Unless this method runs, none of these handlers can be reached.
    /// </summary>
    public static void SetNamedCallbacks()
    {
      HostUtils.RegisterNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.RegisterPanel", RegisterPanel);
      HostUtils.RegisterNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.GetAnalysisDisplayPage", GetAnalysisDisplayPage);
      HostUtils.RegisterNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.AnalysisDisplayPageEvent", AnalysisDisplayPageEvent);
      HostUtils.RegisterNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.GetRhinoUITabPanel", GetRhinoUITabPanel);
      HostUtils.RegisterNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.MessageFromCore", MessageFromCore);
      HostUtils.RegisterNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.MRDocumentCommandViewController", MRDocumentCommandViewController);
    }

    static void RegisterPanel(object sender, NamedParametersEventArgs args)
    {
      TabPanels.RegisterUnmanagePanel(args);
    }

    static void MessageFromCore(object sender, NamedParametersEventArgs args)
    {
      TabPanels.MessageFromCore(args);
    }

    /// <summary>
    /// Read on every call, so a change to the setting takes effect the next time a panel is
    /// requested. An absent setting means false.
    /// </summary>
    static bool UseEtoRibbonBar
    {
      get
      {
        return PersistentSettings.RhinoAppSettings.AddChild("Options")
          .AddChild("Advanced")
          .GetBool("UseEtoRibbonBar", false);
      }
    }
    /// <summary>
    /// The host sends these as integers. The numeric order must match what the host sends in
    /// "tabPanelToGet".
    /// </summary>
    enum RhinoUIPanelToGet
    {
      StandardToolBar,
      SideBar
    }

    /// <summary>
    /// Incremented before use, so the first control gets serial 1 and 0 is never handed out.
    /// </summary>
    static uint _nextGroupControlRuntimeSerialNumber = 0;
    /// <summary>
    /// Keeps each created control together with the owner object returned by GetNativePageWindow,
    /// keyed by the serial passed back to the host.
    /// </summary>
    static ConcurrentDictionary<uint, Tuple<TabPanelCollectionControl, object>> _groupControlDictionary =
      new ConcurrentDictionary<uint, Tuple<TabPanelCollectionControl, object>>();
    /// <summary>
    /// Produces no output at all when the Eto ribbon setting is off, when neither the given nor the
    /// active document exists, when "tabPanelToGet" is missing, or when the needed tool bar group
    /// is absent.
    /// </summary>
    static void GetRhinoUITabPanel(object sender, NamedParametersEventArgs args)
    {
      if (!UseEtoRibbonBar)
        return;

      // A missing key leaves docSerialNumber at 0, in which case the lookup below falls back to
      // the active document.
      args.TryGetUnsignedInt("documentRuntimeSerialNumber", out var docSerialNumber);
      if ((RhinoDoc.FromRuntimeSerialNumber(docSerialNumber) ?? RhinoDoc.ActiveDoc) == null)
        return;

      if (!args.TryGetInt("tabPanelToGet", out int tabPanelToGet))
        return;

      // A value that is present but not an enum member throws, whereas a missing key returns
      // quietly.
      if (!Enum.IsDefined(typeof(RhinoUIPanelToGet), tabPanelToGet))
        throw new System.ArgumentOutOfRangeException("tabPanelToGet", "Unknown RhinoUIPanelToGet value");

      bool sideBar = false;
      RuiToolBarGroup rtbg = null;
      string title = LOC.STR("Tool pallette");

      switch ((RhinoUIPanelToGet)tabPanelToGet)
      {
        case RhinoUIPanelToGet.StandardToolBar:
          title = LOC.STR("Ribbon Bar - Standard tool pallete group");
          RuiDefaultRui.File?.ToolBarGroups.Collection.TryGetValue(RuiDefaultRui.StandardToolBarGroupId, out rtbg);
          break;
        case RhinoUIPanelToGet.SideBar:
          title = LOC.STR("Siedbar");
          sideBar = true;
          RuiDefaultRui.File?.ToolBarGroups.Collection.TryGetValue(RuiDefaultRui.MainToolBarGroupId, out rtbg);
          break;
        default:
          throw new System.ArgumentOutOfRangeException("tabPanelToGet", "Un-handled RhinoUIPanelToGet value");
      }

      // Happens when no default RUI file is loaded or the file has no group with that id.
      if (rtbg == null)
        return;

      // The dock bar id comes from the group, so the host can tie the returned view to the group's
      // saved dock bar.
      var viewModel = new TabPanelCollection(docSerialNumber, sideBar ? TabPanelCollecitonType.SideBar : TabPanelCollecitonType.ToolBar)
      {
        Name = title,
        DockBarId = rtbg.DockBarId64,
        DockLocation = sideBar ? ControlBarDockLocation.Left : ControlBarDockLocation.Top,
        DisplayStyleFromParent = false,
        DisplayStyle = TabControlDisplayStyle.Text
      };

      viewModel.AddToolBarGroup(rtbg);

      // A side bar is created even when it has no items. A standard tool bar with no tool bars is
      // skipped, and the host then gets no "view" handle.
      if (sideBar || viewModel.Items.Count > 0)
      {
        var control = new TabPanelCollectionControl(viewModel);
        IntPtr hwnd = StackedDialogPage.Service.GetNativePageWindow(control, false, false, out object owner);

        // The pre-incremented serial is stored here and then returned to the host as
        // "runtimeSerialNumber".
        _groupControlDictionary[++_nextGroupControlRuntimeSerialNumber] = new Tuple<TabPanelCollectionControl, object>(control, owner);

        args.Set("runtimeSerialNumber", _nextGroupControlRuntimeSerialNumber);
        args.SetWindowHandle("view", hwnd);
        args.Set("dockBarId", viewModel.DockBarId);
        TabPanels.Add(control);
      }
    }

    /// <summary>
    /// Reads an int property by reflection and returns -1 when the host is null, the property or
    /// its getter is missing, or the value is not an int. For example, a host whose Width getter
    /// returns 250 yields 250, and a null host yields -1.
    /// </summary>
    static int SizeFromHost(object host, string propertyName)
    {
      if (host?.GetType()?.GetProperty(propertyName)?.GetGetMethod()?.Invoke(host, new object[0]) is int width)
        return width;
      return -1;
    }

    static void GetAnalysisDisplayPage(object sender, NamedParametersEventArgs args)
    {
      // Missing keys leave Guid.Empty and 0, and whatever NewPanelInstance does with those decides
      // the result.
      args.TryGetGuid("dockBarId", out var dockBarId);
      args.TryGetUnsignedInt("docSerialNumber", out var docSerialNumber);
      var page = AnalysisDisplayPanels.NewPanelInstance(RhinoDoc.FromRuntimeSerialNumber(docSerialNumber), dockBarId);
      // If no page is created, the args are left untouched and the host gets no handle.
      if (page != null)
      {
        args.Set("width", SizeFromHost(page.Host, "Width"));
        args.Set("height", SizeFromHost(page.Host, "Height"));
        args.SetWindowHandle("hwnd", page.Hwnd);
        args.Set("runtimeSerialNumber", page.RuntimeSerailNumber);
      }
      return;
    }

    static void AnalysisDisplayPageEvent(object sender, NamedParametersEventArgs args)
    {
      // The event is forwarded only when both the serial and the event id are present.
      if (args.TryGetUnsignedInt("runtimeSerialNumber", out var runtimeSerialNumber) && args.TryGetInt("eventId", out int eventId))
      {
        AnalysisDisplayPanels.AnalysisDisplayPageEvent(runtimeSerialNumber, eventId);
      }
    }

    /// <summary>
    /// Only does anything on macOS and only when a non-zero native view handle is supplied. It
    /// wraps that view as an Eto control, places it between two marker labels and returns the
    /// native window of the resulting panel.
    /// </summary>
    static void MRDocumentCommandViewController(object sender, NamedParametersEventArgs args)
    {
      if (HostUtils.RunningOnOSX)
      {
        args.TryGetWindowHandle("commandViewControllerView", out IntPtr hwnd);
        if (hwnd != IntPtr.Zero)
        {
          var cp = Rhino.UI.Runtime.PlatformServiceProvider.Service.ToEtoControl(hwnd);
          var commandPanelView = new Panel
          {
            Content = new TableLayout()
            {
              Rows =
                {
                  new StaticAlignedLabel()
                  {
                    Text = "vvvv Eto host vvvv",
                    VerticalAlignment = VerticalAlignment.Top,
                    TextAlignment = Eto.Forms.TextAlignment.Center,
                  },
                  new TableRow(new TableCell(cp, true))
                  {
                    ScaleHeight = true
                  },
                  new StaticAlignedLabel()
                  {
                    Text = "^^^^ Eto host ^^^^",
                    VerticalAlignment = VerticalAlignment.Top,
                    TextAlignment = Eto.Forms.TextAlignment.Center
                  }
                }
            }
          };
          IntPtr etoView = StackedDialogPage.Service.GetNativePageWindow(commandPanelView, true, false, out var ownerObject);
          // "etoView" is set only for a non-zero handle, so the caller must treat a missing key as
          // failure.
          if (etoView != IntPtr.Zero)
            args.SetWindowHandle("etoView", etoView);
        }
      }
    }
  }

  /// <summary>
  /// View model for one dock bar's tab strip. Items are either tool bars or panels, depending on
  /// CollectionType, and exactly one item id (or Guid.Empty) is selected. Its view,
  /// CollectionControl, and the styled Control are created lazily, on first access.
  /// </summary>
  sealed class TabPanelCollection : ViewModel, IDisposable, IPanel
  {
    string _name;

    /// <summary>
    /// A new collection is treated as floating until someone assigns a dock location.
    /// </summary>
    ControlBarDockLocation _dockLocation = ControlBarDockLocation.Floating;

    bool _displayStyleFromParent = true;

    /// <summary>
    /// Set only by Create. Once true, later Create calls return true without making another dock
    /// bar.
    /// </summary>
    bool _created;

    TabControlDisplayStyle _displayStyle;

    internal Collection<ITabPanelCollectionItem> Items { get; } = new Collection<ITabPanelCollectionItem>();

    Control _control;

    TabPanelCollectionControl _collectionControl;

    public TabPanelCollection(uint docSerialNumber, TabPanelCollecitonType collectionType = TabPanelCollecitonType.Anything)
    {
      CollectionType = collectionType;
      _documentRuntimeSerialNumber = docSerialNumber;
    }

    public string Name
    {
      get => _name ?? LOC.STR("Panel Collection");
      set => SetProperty(value, ref _name);
    }

    /// <summary>
    /// Floats at the current mouse position in OS screen coordinates with a default 400 by 500
    /// size.
    /// </summary>
    public bool Float(uint docSerialNumber)
    {
      return Float(docSerialNumber, TabPanels.ToOSScreenPoint(Eto.Forms.Mouse.Position), new Size(400, 500));
    }

    public bool Float(uint docSerialNumber, Eto.Drawing.PointF point, Eto.Drawing.Size size)
    {
      // An empty Eto size is passed on as System.Drawing.Size.Empty rather than converted.
      return Float(docSerialNumber, TabPanels.ToSystemDrawing(point), size.IsEmpty ? System.Drawing.Size.Empty : TabPanels.ToSystemDrawing(size));
    }

    public bool Float(uint docSerialNumber, System.Drawing.Point point, System.Drawing.Size size)
    {
      var options = MakeCreateOptions(docSerialNumber);
      options.FloatPoint = point;
      options.FloatSize = size;
      return Create(options);
    }

    /// <summary>
    /// Builds a dock bar for every visible tool bar group in the file, then one side bar
    /// collection. For the side bar it uses the file's SideBar group, or the default main group
    /// when that id is not in the file. Returns false only when the file is null or there is no
    /// document.
    /// </summary>
    static public bool CollectionsFromVisibleGroups(RhinoDoc doc, RuiFile file)
    {
      if (file == null)
        return false;
      doc = doc ?? RhinoDoc.ActiveDoc;
      if (doc == null)
        return false;

      foreach (var kvp in file.ToolBarGroups.Collection)
      {
        if (kvp.Value.DockBarInfo.Visible)
        {
          var collection = new TabPanelCollection(doc.RuntimeSerialNumber, TabPanelCollecitonType.Anything);
          collection.CreateDockBar(doc, kvp.Value);
        }
      }
      _ = file.SideBar;
      file.ToolBarGroups.Collection.TryGetValue(file.SideBar, out RuiToolBarGroup sbGroup);
      if (sbGroup == null)
        file.ToolBarGroups.Collection.TryGetValue(RuiDefaultRui.MainToolBarGroupId, out sbGroup);
      if (sbGroup != null)
      {
        var collection = new TabPanelCollection(doc.RuntimeSerialNumber, TabPanelCollecitonType.SideBar);
        collection.CreateDockBar(doc, sbGroup);
      }
      return true;
    }

    /// <summary>
    /// Assigns a fresh DockBarId when none is set. Reading CollectionControl and Control here
    /// creates the view if it does not exist yet, so options always carry real content. The options
    /// default to a floating dock bar, which callers may override.
    /// </summary>
    private ControlBarCreateOptions MakeCreateOptions(uint docSerialNumber)
    {
      if (DockBarId == Guid.Empty)
        DockBarId = Guid.NewGuid();
      string caption = LOC.STR("Rhinoceros Panel");
      var options = new ControlBarCreateOptions()
      {
        Id = DockBarId,
        DocumentRuntimeSerialNumber = docSerialNumber,
        RuntimeSerialNumber = CollectionControl.RuntimeSerialNumber,
        PlugInId = RhinoApp.CurrentRhinoId,
        EnglishCaption = caption,
        LocalizedCaption = caption,
        ControlLocation = ControlBarDockLocation.Floating,
        ControlStyle = ControlBarDockStyle.Any,
        Visible = true,
        Content = Control
      };
      return options;
    }

    public bool Created
    {
      get => _created;
      private set => SetProperty(value, ref _created);
    }

    /// <summary>
    /// Registers the view with TabPanels before creating the dock bar and removes it again when
    /// creation fails. Exceptions are swallowed. If TabPanelDockBar.Create throws,
    /// addedCollectionControl is still true, so the check after the catch performs the removal.
    /// Returns the resulting Created state.
    /// </summary>
    private bool Create(ControlBarCreateOptions options)
    {
      if (Created)
        return true;

      bool addedCollectionControl = false;
      try
      {
        // Any id already used by a panel dock bar or another tab panel collection is replaced, and
        // the collection's DockBarId is kept in step with it.
        if (Panels.Service.DockBarIdInUse(options.Id) || TabPanels.DocBarIdInUse(options.Id))
          options.Id = DockBarId = Guid.NewGuid();
        TabPanels.Add(CollectionControl);
        addedCollectionControl = true;
        Created = TabPanelDockBar.Create(options);
        if (!Created)
        {
          addedCollectionControl = false;
          TabPanels.Remove(CollectionControl);
        }
      }
      catch (Exception)
      {
      }
      if (addedCollectionControl && !Created)
        TabPanels.Remove(CollectionControl);
      return Created;
    }

    public TabPanelCollecitonType CollectionType { get; }

    public bool IsSideBar => CollectionType == TabPanelCollecitonType.SideBar;

    public ControlBarDockLocation DockLocation
    {
      get => _dockLocation;
      set
      {
        // The event fires only on an actual change, so assigning the same location is silent.
        if (_dockLocation != value)
        {
          _dockLocation = value;
          DockLocationChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }
    public event EventHandler DockLocationChanged;

    public bool DisplayStyleFromParent
    {
      get => _displayStyleFromParent;
      set
      {
        if (_displayStyleFromParent != value)
        {
          _displayStyleFromParent = value;
          DisplayStyleChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// When the style comes from the parent, it is derived from the dock location: Left or Right
    /// gives VerticalDisplayStyle, Floating gives FloatingDisplayStyle, and Top, Bottom or any
    /// other value gives HorizontalDisplayStyle. The setter always stores into _displayStyle, but
    /// that value is only returned once DisplayStyleFromParent is false.
    /// </summary>
    public TabControlDisplayStyle DisplayStyle
    {
      get
      {
        if (DisplayStyleFromParent)
        {
          switch (DockLocation)
          {
            case ControlBarDockLocation.Left:
            case ControlBarDockLocation.Right:
              return TabPanels.VerticalDisplayStyle;
            case ControlBarDockLocation.Floating:
              return TabPanels.FloatingDisplayStyle;
            default:
              return TabPanels.HorizontalDisplayStyle;
          }
        }
        else
          return _displayStyle;
      }
      set
      {
        if (_displayStyle != value)
        {
          _displayStyle = value;
          DisplayStyleChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }
    public event EventHandler DisplayStyleChanged;

    public bool IsDocked => !IsFloating;
    public bool IsFloating => DockLocation == ControlBarDockLocation.Floating;
    public bool IsDockedOnSide => DockLocation == ControlBarDockLocation.Left || DockLocation == ControlBarDockLocation.Right;
    public bool IsDockedTopOrBottom => DockLocation == ControlBarDockLocation.Top || DockLocation == ControlBarDockLocation.Bottom;

    /// <summary>
    /// Tabs can be hidden only for a single docked item. Floating collections and collections with
    /// zero or several items always show tabs. The side bar and other collections read separate
    /// global settings.
    /// </summary>
    public bool HideTabs
    {
      get
      {
        if (Items.Count != 1)
          return false;
        if (IsFloating)
          return false;

        if (IsSideBar)
          return TabPanels.HideSingleSidebarTab;
        return TabPanels.HideSingleTab;
      }
    }

    /// <summary>
    /// Starts from the horizontal, icon-only layout used for Top and Bottom. Left and Right switch
    /// to vertical, and Left also sets left. showIcon and showText keep their defaults for every
    /// dock location.
    /// </summary>
    public void LayoutSettings(out bool horizontal, out bool left, out bool floating, out bool showIcon, out bool showText)
    {
      horizontal = true;
      left = false;
      floating = false;
      showIcon = true;
      showText = false;
      switch (DockLocation)
      {
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
          return;
        case ControlBarDockLocation.Left:
          left = true;
          horizontal = false;
          return;
        case ControlBarDockLocation.Right:
          horizontal = false;
          return;
        case ControlBarDockLocation.Floating:
          floating = true;
          return;
      }
    }

    #region IDisposable
    /// <summary>
    /// Disposes only the items that implement IDisposable, empties the list, and disposes the view
    /// unless it is already disposed. A later CollectionControl access would create a new view.
    /// </summary>
    public void Dispose()
    {
      foreach (var item in Items)
        (item as IDisposable)?.Dispose();
      Items.Clear();
      if (_collectionControl != null && !_collectionControl.IsDisposed)
        _collectionControl?.Dispose();
      _collectionControl = null;
    }
    #endregion

    #region void IPanel

    #region PanelClosing
    /// <summary>
    /// Closing, hiding and showing are passed only to the selected item. Items that are not
    /// selected get no notification.
    /// </summary>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      SelectedItem?.PanelClosing(documentSerialNumber, onCloseDocument);
    }
    #endregion

    #region PanelHidden
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      SelectedItem?.PanelHidden(documentSerialNumber, reason);
    }
    #endregion

    #region PanelShown
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      SelectedItem?.PanelShown(documentSerialNumber, reason);
    }
    #endregion

    #endregion

    /// <summary>
    /// Replaces DockBarId with the group's id and adds every tool bar in the group that exists in
    /// the group's file. Tool bars missing from the file are skipped. The group's active tool bar
    /// is selected, or the first item if none matched. With no items, the selection becomes
    /// Guid.Empty.
    /// </summary>
    public void AddToolBarGroup(RuiToolBarGroup group)
    {
      if (group == null)
        throw new ArgumentNullException(nameof(group));
      DockBarId = group.DockBarId64;

      Guid firstId = Guid.Empty;
      var file = group.GroupCollection.File;
      foreach (var kvp in group.Collection)
      {
        if (file.ToolBars.Collection.TryGetValue(kvp.Value.ToolBarId, out RuiToolBar toolBar))
        {
          AddToolBar(toolBar, file.Id, kvp.Value.SideBarId);
          if (kvp.Key == group.ActiveToolBarId)
            firstId = toolBar.Id;
        }
      }
      if (firstId == Guid.Empty && Items.Count > 0)
        firstId = Items[0].Id;
      SelectedItemId = firstId;
    }

    public bool CreateDockBar(RhinoDoc doc, RuiToolBarGroup group)
    {
      if (doc == null)
        throw new ArgumentNullException(nameof(doc));
      if (group == null)
        throw new ArgumentNullException(nameof(group));
      AddToolBarGroup(group);
      var options = MakeCreateOptions(doc.RuntimeSerialNumber);
      if (IsSideBar)
      {
        options.ControlLocation = ControlBarDockLocation.Left;
        options.Visible = true;
      }
      else
        options.PlacementInfo = group.DockBarInfo;
      return Create(options);
    }

    /// <summary>
    /// Duplicate tool bar ids are ignored. Tool bars are refused only in TabPanel collections, so
    /// Anything, ToolBar and SideBar collections all accept them.
    /// </summary>
    public void AddToolBar(RuiToolBar toolBar, Guid sidebarFile, Guid sidebarId)
    {
      if (toolBar == null)
        throw new ArgumentNullException(nameof(toolBar));
      if (CollectionType == TabPanelCollecitonType.TabPanel)
        throw new System.Exception(@"Can't add tool-bar to a TabPanelCollection with type of TabPanel");
      if (ContainsItemId(toolBar.Id))
        return; // Already contains item

      var item = new ToolBarTabPanel(this, toolBar, sidebarFile, sidebarId);
      Items.Add(item);
      OnItemAdded(item);
    }

    public void AddTabPanel(Type type)
    {
      AddTabPanel(type.GUID);
    }

    /// <summary>
    /// A managed panel definition takes precedence over an unmanaged one. If neither exists,
    /// nothing is added and nothing is reported.
    /// </summary>
    public void AddTabPanel(Guid panelId)
    {
      // Empty ids are rejected because ItemFromId treats Guid.Empty as "no item".
      if (panelId == Guid.Empty)
        throw new System.ArgumentException("panelId Can't be empty", nameof(Panel));
      if (CollectionType == TabPanelCollecitonType.ToolBar || CollectionType == TabPanelCollecitonType.SideBar)
        throw new System.Exception(@"Can't add tab panel to ToolBar/SideBar only TabPanelCollection");
      if (ContainsItemId(panelId))
        return; // Already contains item

      PanelDefinition definition;
      if ((definition = PanelSystem.Definition(panelId)) != null)
      {
        var item = new ManageTabPanel(this, definition);
        Items.Add(item);
        OnItemAdded(item);
      }
      else if (TabPanels.Definition(panelId) is TabPanelDefinition tpdefinition)
      {
        var item = new UnmanageTabPanel(this, tpdefinition);
        Items.Add(item);
        OnItemAdded(item);
      }
    }

    /// <summary>
    /// Unknown ids are ignored. When the selected item is removed, selection moves first to the
    /// first remaining item. That step is skipped while SetSideBarGroup rebuilds the list, which
    /// sets the selection itself afterwards.
    /// </summary>
    public void RemoveTabPanel(Guid id)
    {
      var item = ItemFromId(id);
      if (item != null)
      {
        if (!_settingSideBar && item == SelectedItem)
        {
          var enumerator = Items.GetEnumerator();
          while (enumerator.MoveNext() && enumerator.Current == item)
            continue;
          // Covers the case where the removed item was the only one, so no other item is available
          // to select.
          if (enumerator.Current != null)
            SelectedItem = enumerator.Current;
          else
            SelectedItem = null;
        }
        Items.Remove(item);
        OnItemRemoved(item);
        item?.Dispose();
      }
    }

    public bool ContainsItemId(Guid id)
    {
      return ItemFromId(id) != null;
    }

    /// <summary>
    /// Linear search in item order. Guid.Empty always yields null, so an empty selection id maps to
    /// no item.
    /// </summary>
    public ITabPanelCollectionItem ItemFromId(Guid id)
    {
      if (id == Guid.Empty)
        return null;

      foreach (var item in Items)
      {
        if (item.Id == id)
          return item;
      }
      return null;
    }

    public Guid DockBarId { get; internal set; } = Guid.Empty;

    public Guid ControlId { get; private set; } = Guid.Empty;

    /// <summary>
    /// Styled wrapper around CollectionControl, created once and reused. It is what
    /// MakeCreateOptions places in the dock bar.
    /// </summary>
    public Eto.Forms.Control Control
    {
      get
      {
        return _control ?? (_control = RuiControls.StyleEtoControls(CollectionControl));
      }
    }

    public TabPanelCollectionControl CollectionControl
    {
      get
      {
        return _collectionControl ?? (_collectionControl = new TabPanelCollectionControl(this));
      }
    }

    /// <summary>
    /// The initializer runs before the constructor body, so the serial number passed to the
    /// constructor replaces this active-document default.
    /// </summary>
    uint _documentRuntimeSerialNumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
    public Rhino.RhinoDoc Document
    {
      get
      {
        return RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber);
      }
    }

    public uint DocumentRuntimeSerialNumber => _documentRuntimeSerialNumber;

    uint _previousDocumentRuntimeSerialNumber = 0;
    public uint PreviousDocumentRuntimeSerialNumber => _previousDocumentRuntimeSerialNumber;

    /// <summary>
    /// On macOS, a docked collection that already follows a document keeps it. Otherwise the new
    /// document becomes current. If the selected item is per-document, it is hidden for the old
    /// document and SelectionChanged is raised again so listeners can refresh for the new one.
    /// </summary>
    internal void OnNewDocument(RhinoDoc doc)
    {
      if (!IsFloating && _documentRuntimeSerialNumber > 0 && HostUtils.RunningOnOSX)
        return;
      uint oldSerial = _documentRuntimeSerialNumber;
      _documentRuntimeSerialNumber = doc?.RuntimeSerialNumber ?? 0;
      if (oldSerial != _documentRuntimeSerialNumber)
      {
        _previousDocumentRuntimeSerialNumber = oldSerial;
        if (SelectedItem?.IsPerDocPanel ?? false)
        {
          SelectedItem?.PanelHidden(oldSerial, ShowPanelReason.DocumentChange);
          OnSelectionChanged();
        }
      }
    }

    /// <summary>
    /// Forgets the document only when it is the one being followed. Every item is notified in
    /// either case, including for a null document.
    /// </summary>
    internal void OnCloseDocument(RhinoDoc doc)
    {
      if (doc != null && doc.RuntimeSerialNumber == _documentRuntimeSerialNumber)
      {
        _previousDocumentRuntimeSerialNumber = _documentRuntimeSerialNumber;
        _documentRuntimeSerialNumber = 0;
      }
      foreach (var item in Items)
        item.OnCloseDocuement(doc);
    }

    /// <summary>
    /// Unlike OnNewDocument, this switches documents without any platform or docking check and
    /// without notifying items.
    /// </summary>
    internal void OnActiveDocumentChanged(RhinoDoc doc)
    {
      uint docSerialNumber = doc?.RuntimeSerialNumber ?? 0;
      if (docSerialNumber != _documentRuntimeSerialNumber)
      {
        _previousDocumentRuntimeSerialNumber = _documentRuntimeSerialNumber;
        _documentRuntimeSerialNumber = docSerialNumber;
      }
    }

    public event EventHandler ItemAdded;
    void OnItemAdded(ITabPanelCollectionItem item)
    {
      if (ItemAdded != null)
        ItemAdded(item, EventArgs.Empty);
    }
    public event EventHandler ItemRemoved;
    void OnItemRemoved(ITabPanelCollectionItem item)
    {
      if (ItemRemoved != null)
        ItemRemoved(item, EventArgs.Empty);
    }

    /// <summary>
    /// While true, RemoveTabPanel does not choose a replacement selection during a rebuild.
    /// </summary>
    bool _settingSideBar = false;
    /// <summary>
    /// Rebuilds the items from the group only when its tool bars differ from the current ones. For
    /// example, existing tool bars A and B against a group holding A and C have equal counts, but C
    /// is missing, so the list is rebuilt. The same counts and ids leave the collection untouched
    /// and raise no event.
    /// </summary>
    internal void SetSideBarGroup(RuiToolBarGroup group)
    {
      if (group == null)
        return;

      List<Guid> existingToolBarList = new List<Guid>();
      List<Guid> existingIdList = new List<Guid>();
      foreach (var item in Items)
      {
        existingIdList.Add(item.Id);
        if (item is ToolBarTabPanel tbtp)
        {
          if (tbtp.ToolBar.Id != Guid.Empty)
            existingToolBarList.Add(tbtp.ToolBar.Id);
        }
      }

      bool change = !(existingToolBarList.Count == group.Collection.Count);
      if (!change)
      {
        foreach (var kvp in group.Collection)
        {
          if (kvp.Value.ToolBarId != Guid.Empty && !existingToolBarList.Contains(kvp.Value.ToolBarId))
          {
            change = true;
            break;
          }
        }
      }

      if (change)
      {
        _settingSideBar = true;
        // Clearing the selection first means the removals below never see a selected item, so no
        // intermediate selection events fire for items about to go.
        SelectedItemId = Guid.Empty;
        foreach (var id in existingIdList)
          RemoveTabPanel(id);
        // AddToolBarGroup overwrites DockBarId with the group's id, and this collection must keep
        // its own dock bar id.
        var dockBarId = DockBarId;
        AddToolBarGroup(group);
        DockBarId = dockBarId;
        _settingSideBar = false;
        SelectedItemId = Items.Count > 0 ? Items[0].Id : Guid.Empty;

        SideBarGroupSet?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler SideBarGroupSet;

    Guid _previousSelectionId = Guid.Empty;
    Guid _selectedId = Guid.Empty;
    /// <summary>
    /// An id that is not in Items is coerced to Guid.Empty. Re-assigning the current id does
    /// nothing. When a tool bar item becomes selected, its side bar group is pushed to TabPanels
    /// for this collection's document.
    /// </summary>
    public Guid SelectedItemId
    {
      get => _selectedId;
      set
      {
        if (value != Guid.Empty && !ContainsItemId(value))
          value = Guid.Empty;

        if (value == _selectedId)
          return;
        _previousSelectionId = _selectedId;
        _selectedId = value;
        OnSelectionChanged();

        var toolBarItem = ItemFromId(_selectedId) as ToolBarTabPanel;
        if (toolBarItem != null)
          TabPanels.SetSideBarGroup(DocumentRuntimeSerialNumber, toolBarItem.SideBarGroup);
      }
    }

    /// <summary>
    /// Public so callers can force listeners to re-read the selection. Ids that no longer resolve
    /// to an item reach listeners as null with Guid.Empty.
    /// </summary>
    public void OnSelectionChanged()
    {
      SelectionChanged?.Invoke(this,
        new SelectionChangedEventArgs(ItemFromId(_previousSelectionId), ItemFromId(_selectedId)));
    }

    /// <summary>
    /// The setter matches by reference, so an item that is not in Items clears the selection
    /// instead of selecting anything.
    /// </summary>
    public ITabPanelCollectionItem SelectedItem
    {
      get
      {
        return ItemFromId(_selectedId);
      }
      set
      {
        if (value == SelectedItem)
          return;

        if (value == null)
        {
          SelectedItemId = Guid.Empty;
          return;
        }

        bool found = false;
        foreach (var item in Items)
        {
          if (item == value)
          {
            SelectedItemId = item.Id;
            found = true;
            break;
          }
        }
        if (!found)
          SelectedItemId = Guid.Empty;
      }
    }

    public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

    /// <since> 8.0 </since>
    public class SelectionChangedEventArgs : EventArgs
    {
      /// <since> 8.0 </since>
      internal SelectionChangedEventArgs(ITabPanelCollectionItem prev, ITabPanelCollectionItem selected)
      {
        // Ids fall back to Guid.Empty when the corresponding item is null, for example on the
        // first selection or when the selection is cleared.
        PreviousId = prev != null ? prev.Id : Guid.Empty;
        Previous = prev;
        SelectedId = selected != null ? selected.Id : Guid.Empty;
        Selected = selected;
      }
      /// <since> 8.0 </since>
      public Guid PreviousId { get; }

      /// <since> 8.0 </since>
      public ITabPanelCollectionItem Previous { get; }

      /// <since> 8.0 </since>
      public Guid SelectedId { get; }
      /// <since> 8.0 </since>
      public ITabPanelCollectionItem Selected { get; }
    }
  }
}
