/*
 * Builds a status bar from typed panes kept in a dictionary keyed by StatusBarPaneType, and shows
 * them either as a full row of panes or as a single message row. Native code reaches it in two
 * ways. Delegates registered in the constructor push cursor coordinates and distance text for a
 * document serial number. Static handlers taking NamedParametersEventArgs find the bar from a
 * window or document serial number and forward the request to one pane or to every loaded bar.
 * Each loaded bar adds itself to a locked static list and subscribes to application and document
 * events that only set dirty flags, and the Idle handler later reads those flags to refresh panes.
 * On macOS, command status text is buffered and shown in a popup near the bottom-left corner of
 * the views.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Runtime;
using HostUtils = Rhino.Runtime.HostUtils;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Each instance is tied to the TabPanelDockSites given to its constructor. The static members
  /// let native callbacks and broadcast handlers reach every instance that has finished loading.
  /// </summary>
  class StatusBar : BasePanel
  {
    /// <summary>
    /// Native code calls this to push the current point for a document; a nonzero inGetPoint makes
    /// InternalSetDirtyPane refresh the coordinate panes at once instead of waiting for idle.
    /// </summary>
    internal delegate void SetDirtyPaneCallback(uint docSerialNumber, double x, double y, double z, int displayPrecision, int displayMode, int inGetPoint, int unitSystem);
    /// <summary>
    /// messageString is a native string pointer that InternalSetDistancePane converts through
    /// StringWrapper before showing it.
    /// </summary>
    internal delegate void SetDistancePaneCallback(uint docSerialNumber, IntPtr messageString);

    /// <summary>
    /// Every read or change of Bars happens inside a lock on this object, so the static broadcast
    /// handlers can iterate while bars load or unload.
    /// </summary>
    static object BarsLock { get; } = new object();
    /// <summary>
    /// Holds the bars between OnLoadComplete and OnUnLoad; the Contains checks keep each bar listed
    /// at most once.
    /// </summary>
    static List<StatusBar> Bars { get; } = new List<StatusBar>();
    static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

    /// <summary>
    /// Raised by OnPushStatusBarButton with a null sender, once per PushStatusBarButton call, after
    /// every loaded bar's pane has received the push.
    /// </summary>
    public static event EventHandler<PushStatusBarButtonEventArgs> PushStatusBarButtonHookCalled;

    public class PushStatusBarButtonEventArgs : EventArgs
    {
      public PushStatusBarButtonEventArgs(StatusBarPaneType pane, bool pushed, bool altKeyDown)
      {
        Pane = pane;
        Pushed = pushed;
        AltKeyDown = altKeyDown;
      }

      public StatusBarPaneType Pane { get; }
      public bool Pushed { get; }
      public bool AltKeyDown { get; }
    }

    /// <summary>
    /// These fields hold the same objects stored in Panes, so the idle handler and native callbacks
    /// can reach them without a dictionary lookup.
    /// </summary>
    private HelpTextBarPane _helpTextBarPane;
    private PointModePane _pointModePane;
    private CoordinatePane _coordinatePane;
    private DistancePane _distancePane;
    private StatusBarLayerPane _statusBarLayerPane;
    private GridSnapPane _gridSnapPane;
    private OrthoPane _orthoPane;
    private PlanarPane _planarPane;
    private OSnapPane _osnapPane;
    private SmartTrackPane _smartTrackPane;
    private GumballPane _gumballPane;
    private AutoCPlanePane _autoCPlanePane;
    private RecordHistoryPane _recordHistoryPane;
    private SelectionFilterPane _selectionFilterPane;
    private StatusBarInfoPane _statusBarInfoPane;
    private UpgradePane _upgradePane;
    private MissingAssetsPane _missingAssetsPane;
    private SidebarPin _rightPin;
    private SidebarPin _leftPin;

    public StatusBar(TabPanelDockSites dockSites) : base(true)
    {
      // Save the callbacks (prevent GC)
      _setDirtyPaneCallback = InternalSetDirtyPane;
      _setDistancePaneCallback = InternalSetDistancePane;

      // This runs again for each new bar, but both callbacks are static methods that find their
      // bar from the document serial number, so they do not depend on which instance registered
      // them.
      Rhino.UI.Interop.UnsafeNativeMethods.CRhinoUiHooks_SetStatusBarHooks(_setDirtyPaneCallback, _setDistancePaneCallback);

      DockSites = dockSites;

      Coordinates = new StatusBarPointCoordinates(this);

      // InitializeAllPanes lays panes out in the order the dictionary enumerates them, so the
      // order of the Add calls below matters.
      Panes = new Dictionary<StatusBarPaneType, StatusBarPane>();

      Panes.Add(StatusBarPaneType.Message, _helpTextBarPane = new HelpTextBarPane(this));
      Panes.Add(StatusBarPaneType.MissingAssets, _missingAssetsPane = new MissingAssetsPane(this));
      Panes.Add(StatusBarPaneType.PointMode, _pointModePane = new PointModePane(this));

      int coordPaneW = HostUtils.RunningOnWindows ? 120 : 100;
      // The width is doubled and rounded up, which gives 240 on Windows and 200 elsewhere.
      Panes.Add(StatusBarPaneType.XCoordinate, _coordinatePane = new CoordinatePane(this, (int)Math.Ceiling(coordPaneW * 2f)));

      int distPaneW = 80;
      Panes.Add(StatusBarPaneType.Distance, _distancePane = new DistancePane(this, distPaneW));

      // The setting is clamped to at least 1 before scaling: a setting of 3 gives 240, and 0 or a
      // negative value gives 80.
      int statusBarLayerMinWidth = 80 * Math.Max(1, UnsafeNativeMethods.CRhinoAppSettings_StatusBarLayerPaneWidth());
      Panes.Add(StatusBarPaneType.Layer, _statusBarLayerPane = new StatusBarLayerPane(this, statusBarLayerMinWidth));

      Panes.Add(StatusBarPaneType.GridSnap, _gridSnapPane = new GridSnapPane(this));
      Panes.Add(StatusBarPaneType.Ortho, _orthoPane = new OrthoPane(this));
      Panes.Add(StatusBarPaneType.Planar, _planarPane = new PlanarPane(this));
      Panes.Add(StatusBarPaneType.OSnap, _osnapPane = new OSnapPane(this));
      Panes.Add(StatusBarPaneType.SmartTrack, _smartTrackPane = new SmartTrackPane(this));
      Panes.Add(StatusBarPaneType.Gumball, _gumballPane = new GumballPane(this));
      Panes.Add(StatusBarPaneType.AutoCplane, _autoCPlanePane = new AutoCPlanePane(this));

      Panes.Add(StatusBarPaneType.RecordHistory, _recordHistoryPane = new RecordHistoryPane(this));
      Panes.Add(StatusBarPaneType.SelectionFilter, _selectionFilterPane = new SelectionFilterPane(this));
      Panes.Add(StatusBarPaneType.Info, _statusBarInfoPane = new StatusBarInfoPane(this));
      Panes.Add(StatusBarPaneType.Upgrade, _upgradePane = new UpgradePane(this));

      int w = DockSiteResizer.ResizerWidth;
      // The left, right and bottom edges get the resizer width, and the top edge gets 1.
      Padding = new Padding(w, 1, w, w);

      if (RunningOnOSX)
      {
        Height = 28;
      }

      ContentPanel = new BasePanel(false);
      // The outer panel always holds ContentPanel, and layout changes only swap what sits inside
      // it, so this padding survives a switch between single-pane and all-pane modes.
      base.Content = ContentPanel;

      // The bar starts in all-pane mode; CreateSingleMessagePane can switch it later.
      InitializeAllPanes();
    }

    /// <summary>
    /// Hides the base Content, so InitializeAllPanes and InitializeSinglePane replace only
    /// ContentPanel's child.
    /// </summary>
    public Control Content
    {
      get => ContentPanel.Content;
      set => ContentPanel.Content = value;
    }

    Panel ContentPanel { get; }

    public TabPanelDockSites DockSites { get; }
    internal StatusBarPointCoordinates Coordinates { get; }

    public bool InSinglePaneMode { get; private set; }

    /// <summary>
    /// Rebuilds the all-pane layout. It is called from the constructor and from
    /// CreateSingleMessagePane when singlePane is false or missing.
    /// </summary>
    void InitializeAllPanes()
    {
      InSinglePaneMode = false;

      TableRow mainRow = new TableRow() { ScaleHeight = true };
      foreach (var panePair in Panes)
      {
        var paneType = panePair.Key;
        var pane = panePair.Value;

        // The Message pane is shown only by InitializeSinglePane.
        if (paneType == StatusBarPaneType.Message)
          continue;

        // The InfoPane gets the remaining space
        if (paneType == StatusBarPaneType.Info)
        {
          // Only this cell scales, so a wider window widens the Info pane while the other panes
          // keep their calculated widths.
          mainRow.Cells.Add(new TableCell(pane, scaleWidth: true));
        }
        else
        {
          // The width is calculated before the pane is added, so the fixed cell is sized from it.
          pane.CalculateWidth();
          mainRow.Cells.Add(pane);
        }
      }

      TableLayout mainPanes = new TableLayout()
      {
        Padding = RunningOnOSX ? new Padding(0, 2) : new Padding(0),
        Spacing = ConentSpacing,
        Rows = { mainRow }
      };

      // Left pin (and history button on Mac) at the left, the main panes in the middle
      // then the right pin at the right
      Content = new TableLayout()
      {
        Padding = ContentPadding,
        Spacing = Size.Empty,
        Rows =
        {
          new TableRow(LeftPanesControls, new TableCell(mainPanes, true), RightPin)
        }
      };
    }

    /// <summary>
    /// The pins are created once and reused on each rebuild. Each SidebarPin subscribes to its dock
    /// site's HiddenChanged, so creating new pins would add new handlers.
    /// </summary>
    SidebarPin RightPin => _rightPin ?? (_rightPin = new SidebarPin(this, ControlBarDockLocation.Right));
    SidebarPin LeftPin => _leftPin ?? (_leftPin = new SidebarPin(this, ControlBarDockLocation.Left));

    /// <summary>
    /// Returns the bare left pin except on macOS. On macOS each read builds a new table that pairs
    /// the cached left pin with the cached history button.
    /// </summary>
    TableLayout LeftPanesControls
    {
      get
      {
        if (!RunningOnOSX)
        {
          return LeftPin;
        }
        else
        {
          return new TableLayout()
          {
            Padding = Padding.Empty,
            Spacing = new Size(2, 0),
            Rows = { new TableRow(LeftPin, HistoryButton) }
          };
        }
      }
    }

    private ImageButtonTableLayout _historyButtonTable; 

    /// <summary>
    /// Wraps an ImageResourceButton in a table so it can be centred vertically and pushed to one
    /// side. The button is square: 18 on macOS, otherwise the initial pane height.
    /// </summary>
    class ImageButtonTableLayout : TableLayout
    {
      public ImageButtonTableLayout (string imageResourceId, bool rightJustify)
      {
        int height = RunningOnOSX ? 18 : StatusBarPane.InitialPaneHeight;

        if (imageResourceId == null)
        {
          // With no resource id, the size-and-flag constructor is used, and the flag is the
          // opposite of rightJustify.
          Button = new ImageResourceButton(new Size(height, height), !rightJustify);
        }
        else
        {
          Button = new ImageResourceButton(imageResourceId, new Size(height, height));
        }

        if (Button.Image != null)
        {
          // Skipped when the button has no image; the platform service may also be absent.
          PlatformServiceProvider.Service?.SetImageTemplateProperty(Button.Image, true);
        }

        Height = Button.Height;

        Padding = Padding.Empty;
        Spacing = Size.Empty;


        // This vertically centers the button
        Rows.Add(null);
        // rightJustify decides which side of the button gets the empty cell.
        if (rightJustify)
        {
          Rows.Add(new TableRow(Button, null));
        }
        else
        {
          Rows.Add(new TableRow(null, Button));
        }
        Rows.Add(null);
      }

      public ImageResourceButton Button { get; }
    }

    class SidebarPin : ImageButtonTableLayout
    {
      /// <summary>
      /// No resource id is passed, and only the right pin is right-justified.
      /// </summary>
      public SidebarPin(StatusBar owner, ControlBarDockLocation location) : base(null, location == ControlBarDockLocation.Right)
      {
        DockSite = owner.DockSites.FromControlBarDockLocation(location);

        // IsExpanded mirrors !AutoHide at start and again whenever HiddenChanged fires; the click
        // handler only flips AutoHide.
        Button.IsExpanded = !DockSite.AutoHide;

        DockSite.HiddenChanged += (s, e) =>
        {
          Button.IsExpanded = !DockSite.AutoHide;
        };

        Button.Click += (s, e) =>
        {
          DockSite.AutoHide = !DockSite.AutoHide;
        };

        // The 2-pixel padding goes on the outer side of each pin, which is the right edge for the
        // right pin and the left edge for the left pin.
        int padding = 2;
        if (location == ControlBarDockLocation.Right)
        {
          Padding = new Padding(0, 0, padding, 0);
          ToolTip = Localization.LocalizeString("Toggle the right sidebar visibility", this, 2927);
        }
        else if (location == ControlBarDockLocation.Left)
        {
          Padding = new Padding(padding, 0, 0, 0);
          ToolTip = Localization.LocalizeString("Toggle the left sidebar visibility", this, 2928);
        }
      }

      public TabPanelDockSite DockSite { get; }
    }

    /// <summary>
    /// This is only reached through LeftPanesControls on macOS. It is created once, and its click
    /// passes the window serial number, the document serial number and the button's native window
    /// under "handle" to a named host callback.
    /// </summary>
    TableLayout HistoryButton
    {
      get
      {
        if (_historyButtonTable == null)
        {
          _historyButtonTable = new ImageButtonTableLayout(ResourceIds.MacStatusBarHistorySvg, false);

          _historyButtonTable.Button.Click +=
            (s, e) =>
            {
              using (var namedParams = new NamedParametersEventArgs())
              {
                namedParams.SetWindowRuntimeSerialNumber(DockSites.MacRuntimeSerialNumber);
                namedParams.SetDocument(DocumentRuntimeSerialNumber);
                namedParams.SetWindowHandle("handle", StackedDialogPage.Service.GetNativePageWindow(_historyButtonTable.Button, false, false, out object nsView));

                HostUtils.ExecuteNamedCallback("MRDocumentViewStatusController.showHistoryPopover:", namedParams);
              }
            };
        }

        return _historyButtonTable;
      }
    }
    /// <summary>
    /// Both of these return a new value on each read.
    /// </summary>
    Padding ContentPadding => new Padding(0, 1, 0, 0);
    Size ConentSpacing => new Size(2, 0);

    /// <summary>
    /// Shows only the Message pane, which takes the spare width, followed by the Upgrade pane at
    /// its natural size. The other panes stay in Panes and keep receiving updates, but they are not
    /// laid out.
    /// </summary>
    void InitializeSinglePane()
    {
      InSinglePaneMode = true;

      Content = new TableLayout
      {
        Padding = ContentPadding,
        Spacing = ConentSpacing,
        Rows =
        {
          new TableRow(new TableCell(GetPane(StatusBarPaneType.Message), true), GetPane(StatusBarPaneType.Upgrade)){ ScaleHeight = true }
        }
      };
    }

    Dictionary<StatusBarPaneType, StatusBarPane> Panes { get; }


    
    /// <summary>
    /// Always unsubscribes first, so calling SetHooks(true) twice never adds a handler twice. With
    /// false, no handler from this bar remains.
    /// </summary>
    void SetHooks(bool set)
    {
      Rhino.RhinoApp.Idle -= OnRhinoAppIdle;
      Rhino.RhinoApp.SettingsSaved -= OnRhinoAppSettingsSaved;
      Rhino.RhinoApp.AppSettingsChanged -= OnRhinoAppSettingsChanged;
      Rhino.RhinoDoc.DocumentPropertiesChanged -= OnRhinoDocPropertiesChanged;
      Rhino.RhinoDoc.EndOpenDocument -= OnRhinoDocEndOpen;
      Rhino.RhinoDoc.NewDocument -= OnRhinoDocNew;

      if (set)
      {
        Rhino.RhinoApp.Idle += OnRhinoAppIdle;
        Rhino.RhinoApp.SettingsSaved += OnRhinoAppSettingsSaved;
        Rhino.RhinoApp.AppSettingsChanged += OnRhinoAppSettingsChanged;
        Rhino.RhinoDoc.DocumentPropertiesChanged += OnRhinoDocPropertiesChanged;
        Rhino.RhinoDoc.EndOpenDocument += OnRhinoDocEndOpen;
        Rhino.RhinoDoc.NewDocument += OnRhinoDocNew;
      }

    }

    protected override void Dispose(bool disposing)
    {
      // These are static events that hold the bar, so unhooking here as well as in OnUnLoad means
      // a disposed bar is not kept reachable or called.
      SetHooks(false);
      base.Dispose(disposing);
    }

    /// <summary>
    /// Subscribes to events and registers the bar so the static broadcast handlers can reach it.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      SetHooks(true);

      lock (BarsLock)
      {
        if (!Bars.Contains(this))
          Bars.Add(this);
      }

      base.OnLoadComplete(e);
    }

    protected override void OnUnLoad(EventArgs e)
    {
      SetHooks(false);

      lock (BarsLock)
      {
        if (Bars.Contains(this))
          Bars.Remove(this);
      }

      base.OnUnLoad(e);
    }

    /// <summary>
    /// The dirty flags start true so the first idle pass refreshes every pane group. _useIcons is
    /// the last icon setting applied, which OnRhinoAppSettingsSaved compares against.
    /// </summary>
    bool _updateAppSettingsPanes = true,
         _updateDocumentPropertiesPanes = true,
         _updateDocumentNewOrOpenPanes = true,
         _useIcons = TabPanelSettings.UseIconsInStatusBar;

    /// <summary>
    /// These delegates are static, so each new bar overwrites them with delegates to the same
    /// static methods.
    /// </summary>
    private static SetDirtyPaneCallback _setDirtyPaneCallback;
    private static SetDistancePaneCallback _setDistancePaneCallback;
    private static int _debugCounter;
    /// <summary>
    /// Non-null only during OnRhinoAppIdle, so that Document returns one document for the whole
    /// idle pass and is resolved fresh at other times.
    /// </summary>
    private Rhino.RhinoDoc _tempDocDuringOnIdle = null;

    /// <summary>
    /// Coordinates, layer and AutoCPlane panes update on every idle pass. The distance, point-mode
    /// and gumball panes update only after their dirty flag was set by an event handler. The
    /// missing-assets pane is forced on once after a new or opened document and is checked on every
    /// other pass.
    /// </summary>
    void OnRhinoAppIdle(object sender, EventArgs e)
    {
      _tempDocDuringOnIdle = null;
      _tempDocDuringOnIdle = Document;

      Coordinates.UpdatePointXYZPanes();

      _statusBarLayerPane?.UpdateUI();

      // The active space is compared only when the properties flag is still clear. Switching
      // spaces therefore sets the flag, so the distance pane refreshes in the same pass.
      if (!_updateDocumentPropertiesPanes && _tempDocDuringOnIdle != null)
      {
        ActiveSpace activeSpace = _tempDocDuringOnIdle.ActiveSpace;
        if (activeSpace != _activeSpace)
        {
          _activeSpace = activeSpace;
          _updateDocumentPropertiesPanes = true;
        }
      }

      if (_updateDocumentPropertiesPanes)
      {
        _updateDocumentPropertiesPanes = false;

        _distancePane.UpdateUI();
      }

      if (_updateAppSettingsPanes)
      {
        _updateAppSettingsPanes = false;

        _pointModePane?.UpdateUI();
        _gumballPane?.UpdateUI();
      }

      _autoCPlanePane?.UpdateUI();

      if (_updateDocumentNewOrOpenPanes)
      {
        _updateDocumentNewOrOpenPanes = false;

        // This is the first idle pass after OnRhinoDocNew or OnRhinoDocEndOpen; later passes use
        // Check.
        _missingAssetsPane?.Activate(MissingAssetsPane.ActivateParam.On);
      }
      else
      {
        _missingAssetsPane?.Activate(MissingAssetsPane.ActivateParam.Check);
      }

      _tempDocDuringOnIdle = null;
    }
    /// <summary>
    /// Does nothing unless UseIconsInStatusBar changed since the last save; if it changed, every
    /// pane is told the new value.
    /// </summary>
    private void OnRhinoAppSettingsSaved(object sender, PersistentSettingsSavedEventArgs e)
    {
      bool useIcons = TabPanelSettings.UseIconsInStatusBar;
      if (useIcons != _useIcons)
      {
        _useIcons = useIcons;
        foreach (var p in Panes)
        {
          p.Value.UseIconsChaged(useIcons);
        }
      }
    }

    /// <summary>
    /// This handler and the three below only set flags; the pane work is deferred to
    /// OnRhinoAppIdle.
    /// </summary>
    void OnRhinoAppSettingsChanged(object sender, EventArgs e)
    {
      _updateAppSettingsPanes = true;
    }

    void OnRhinoDocPropertiesChanged(object sender, DocumentEventArgs e)
    {
      _updateDocumentPropertiesPanes = true;
    }
    void OnRhinoDocNew(object sender, DocumentEventArgs e)
    {
      _updateDocumentPropertiesPanes = true;
      _updateDocumentNewOrOpenPanes = true;
    }

    void OnRhinoDocEndOpen(object sender, DocumentOpenEventArgs e)
    {
      _updateDocumentPropertiesPanes = true;
      _updateDocumentNewOrOpenPanes = true;
    }

    /// <summary>
    /// Returns null both when the pane is missing and when it is not of type T.
    /// </summary>
    public T GetPane<T>(StatusBarPaneType paneType) where T : StatusBarPane
    {
      return Panes.TryGetValue(paneType, out StatusBarPane pane) ? pane as T : default(T);
    }

    public StatusBarPane GetPane(StatusBarPaneType paneType)
    {
      return Panes.TryGetValue(paneType, out StatusBarPane pane) ? pane : null;
    }

    /// <summary>
    /// Checks the idle-pass document first, then the dock sites' document, then the active
    /// document.
    /// </summary>
    public RhinoDoc Document
    {
      get
      {
        if (_tempDocDuringOnIdle != null)
          return _tempDocDuringOnIdle;

        return DockSites?.Document ?? RhinoDoc.ActiveDoc;
      }
    }

    /// <summary>
    /// Falls back from the dock sites' serial number to the document's, and then to 0.
    /// </summary>
    public uint DocumentRuntimeSerialNumber => DockSites?.DocumentRuntimeSerialNumber ?? Document?.RuntimeSerialNumber ?? 0;

    public uint WindowControllerRuntimeSerialNumber => DockSites?.MacRuntimeSerialNumber ?? 0;

    /// <summary>
    /// With no document, the number is formatted with default string interpolation instead of
    /// document settings.
    /// </summary>
    public string FormatNumber(double value) => Document?.FormatNumber(value) ?? $"{value}";

    /// <summary>
    /// Marks args as handled before any other work, so the host sees them handled even after an
    /// early return or a caught exception. On macOS a window serial number of 0 returns without a
    /// handle. Otherwise the dock sites are found or created, and their status bar handle and
    /// preferred height are written back.
    /// </summary>
    internal static void CreateStatusBar(NamedParametersEventArgs args)
    {
      try
      {
        args.Handled(true);

        uint windowRuntimeSerialNumber = args.WindowRuntimeSerialNumber();

        if (RunningOnOSX && windowRuntimeSerialNumber < 1)
          return;

        TabPanelDockSites tabPanelDockSites = TabPanelDockSites.FindOrCreate(args.WindowRuntimeSerialNumber(), args.DocumentRuntimeSerialNumber());

        // The status bar is UI, so must be applied sync.
        args.SetWindowHandle("handle", tabPanelDockSites.StatusBarHandle);
        args.Set("height", (int)tabPanelDockSites.StatusBar.GetPreferredSize().Height);
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// A missing singlePane key reads as false and rebuilds the full layout.
    /// </summary>
    internal static void CreateSingleMessagePane(NamedParametersEventArgs args)
    {
      try
      {
        StatusBar statusBar = StatusBarFromArgs(args);

        if (statusBar != null)
        {
          args.TryGetBool("singlePane", out bool singlePane);

          if (singlePane)
            statusBar.InitializeSinglePane();
          else
            statusBar.InitializeAllPanes();
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Needs lowerLimit, upperLimit and label. If any is missing or no bar is found, "result" is
    /// still written as 0. Missing embedLabel or showPercentComplete read as false.
    /// </summary>
    internal static void ShowProgressMeter(NamedParametersEventArgs args)
    {
      try
      {
        int result = 0;
        StatusBar statusBar = StatusBarFromArgs(args);
        if (statusBar != null && args.TryGetInt("lowerLimit", out int lower) && args.TryGetInt("upperLimit", out int upper) && args.TryGetString("label", out string label))
        {
          args.TryGetBool("embedLabel", out bool embedLabel);
          args.TryGetBool("showPercentComplete", out bool showPercentComplete);
          result = statusBar.GetPane<StatusBarInfoPane>(StatusBarPaneType.Info).ShowProgressMeter(lower, upper, label, embedLabel, showPercentComplete);
        }

        args.Set("result", result);
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Needs position and absolute; the "result" written back here is always 0.
    /// </summary>
    internal static void UpdateProgressMeter(NamedParametersEventArgs args)
    {
      try
      {
        int result = 0;
        StatusBar statusBar = StatusBarFromArgs(args);
        if (statusBar != null && args.TryGetInt("position", out int pos) && args.TryGetBool("absolute", out bool absolute))
        {
          statusBar.GetPane<StatusBarInfoPane>(StatusBarPaneType.Info).UpdateProgressMeter(pos, absolute);
        }

        args.Set("result", result);
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    internal static void UpdateProgressMeterLabel(NamedParametersEventArgs args)
    {
      try
      {
        int result = 0;
        StatusBar statusBar = StatusBarFromArgs(args);
        if (statusBar != null && args.TryGetString("label", out string label) && args.TryGetInt("position", out int pos) && args.TryGetBool("absolute", out bool absolute))
        {
          statusBar.GetPane<StatusBarInfoPane>(StatusBarPaneType.Info).UpdateProgressMeterLabel(label, pos, absolute);
        }

        args.Set("result", result);
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// The bar is found on the calling thread, but the hide is run through Application.Invoke on
    /// the UI thread. A missing bar or Info pane makes it do nothing.
    /// </summary>
    internal static void HideProgressMeter(NamedParametersEventArgs args)
    {
      try
      {
        StatusBar bar = StatusBarFromArgs(args);

        Eto.Forms.Application.Instance.Invoke(() =>
        {
          bar?.GetPane<StatusBarInfoPane>(StatusBarPaneType.Info)?.HideProgressMeter();
        });
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

    }

    /// <summary>
    /// A missing "text" key clears the Message pane to an empty string.
    /// </summary>
    internal static void SetMenuHelpText(NamedParametersEventArgs args)
    {
      try
      {
        StatusBar statusBar = StatusBarFromArgs(args);
        if (statusBar != null)
        {
          args.TryGetString("text", out string text);

          StatusBarPane messagePane = statusBar.GetPane(StatusBarPaneType.Message);
          if (messagePane != null)
          {
            messagePane.Text = text ?? string.Empty;
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    internal static void ActivateMissingAssetsPane(NamedParametersEventArgs args)
    {
      try
      {
        if (args.TryGetString("activateParam", out string param))
        {
          // The string is parsed with Enum.TryParse against the enum names; text that does not
          // parse is ignored.
          if (Enum.TryParse(param, out MissingAssetsPane.ActivateParam activateParams))
          {
            StatusBar bar = StatusBarFromArgs(args);

            Eto.Forms.Application.Instance.Invoke(() =>
            {
              bar?.GetPane<MissingAssetsPane>(StatusBarPaneType.MissingAssets)?.Activate(activateParams);
            });
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    private static StatusBar StatusBarFromDocumentSerialNumber(uint documentSerialNumber)
    {
      return TabPanelDockSites.FromDocumentRuntimeSerialNumber(documentSerialNumber)?.StatusBar;
    }

    /// <summary>
    /// On macOS with no window serial number, the bar is found through the document, and a serial
    /// number of 0 or an unknown document gives null. In every other case the window serial number
    /// is used directly.
    /// </summary>
    private static StatusBar StatusBarFromArgs(NamedParametersEventArgs args)
    {
      uint winRsn = args.WindowRuntimeSerialNumber();

      if (RunningOnOSX && winRsn < 1)
      {
        uint docRsn = args.DocumentRuntimeSerialNumber();
        if (docRsn < 1)
          return null;

        var doc = RhinoDoc.FromRuntimeSerialNumber(docRsn);
        if (doc == null)
          return null;

        return TabPanelDockSites.FromDocument(doc)?.StatusBar;
      }
      else
      {
        return TabPanelDockSites.FromRuntimeSerialNumber(winRsn)?.StatusBar;
      }
    }

    /// <summary>
    /// The point is always stored. The panes are refreshed here only while a point is being picked;
    /// otherwise the next idle pass shows it through UpdatePointXYZPanes.
    /// </summary>
    [MonoPInvokeCallback(typeof(SetDirtyPaneCallback))]
    static void InternalSetDirtyPane(uint docSerialNumber, double x, double y, double z, int displayPrecision, int displayMode, int inGetPoint, int unitSystem)
    {
      StatusBar statusBar = StatusBarFromDocumentSerialNumber(docSerialNumber);
      if (statusBar != null)
      {
        // Update the coordinates
        statusBar.Coordinates.SetPoint(x, y, z, displayPrecision, displayMode, unitSystem);

        if (inGetPoint != 0)
        {
          statusBar.Coordinates.UpdatePointXYZPanes();
        }
      }
    }

    /// <summary>
    /// Writes the converted text straight to the distance pane of the bar that owns the document.
    /// </summary>
    [MonoPInvokeCallback(typeof(SetDistancePaneCallback))]
    static void InternalSetDistancePane(uint docSerialNumber, IntPtr messageString)
    {
      StatusBar statusBar = StatusBarFromDocumentSerialNumber(docSerialNumber);
      if (statusBar != null && statusBar._distancePane != null)
      {
        // Update the distance pane
        string message = StringWrapper.GetStringFromPointer(messageString);
        statusBar._distancePane.Text = message;
      }
    }

    /// <summary>
    /// The active space seen on the last idle pass; OnRhinoAppIdle compares against it to spot
    /// space switches.
    /// </summary>
    private DocObjects.ActiveSpace _activeSpace;

    /// <summary>
    /// The text goes to the Info pane, not the Message pane. On macOS blank text is ignored, and a
    /// missing "text" key is ignored everywhere.
    /// </summary>
    internal static void SetStatusBarMessagePane(NamedParametersEventArgs args)
    {
      try
      {
        StatusBar statusBar = StatusBarFromArgs(args);
        if (statusBar != null && args.TryGetString("text", out string text))
        {
          if (RunningOnOSX && string.IsNullOrWhiteSpace(text))
            return; // Do not clear the message pane on mac.

          StatusBarInfoPane pane = statusBar.GetPane<StatusBarInfoPane>(StatusBarPaneType.Info);
          if (pane != null)
          {
            pane.Text = text;
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// The pane id is read from the "buttonId" key and used only if it names a defined
    /// StatusBarPaneType.
    /// </summary>
    internal static void SyncStatusBarPane(NamedParametersEventArgs args)
    {
      if (args.TryGetUnsignedInt("buttonId", out uint paneId) && Enum.IsDefined(typeof(StatusBarPaneType), paneId))
      {
        SyncStatusBarPane((StatusBarPaneType)paneId);
      }
    }

    /// <summary>
    /// Refreshes the given pane on every loaded bar, holding BarsLock for the whole loop.
    /// </summary>
    internal static void SyncStatusBarPane(StatusBarPaneType paneId)
    {
      try
      {
        lock (BarsLock)
        {
          foreach (StatusBar bar in Bars)
          {
            bar.GetPane(paneId)?.UpdateUI();
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }
    /// <summary>
    /// Applies the highlight flag to the Upgrade pane of every loaded bar; a missing "highlight"
    /// key does nothing.
    /// </summary>
    internal static void SetHighlightUpgradePane(NamedParametersEventArgs args)
    {
      try
      {
        if (args.TryGetBool("highlight", out bool highlight))
        {
          lock (BarsLock)
          {
            foreach (var bar in Bars)
            {
              bar.GetPane<UpgradePane>(StatusBarPaneType.Upgrade)?.SetHightlight(highlight);
            }
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Needs a defined "buttonId" and a "pushed" flag. altKeyDown becomes true if any bar's window
    /// reports point picking with Alt held. Every bar's pane gets the push, and the event is raised
    /// once after the lock is released.
    /// </summary>
    internal static void PushStatusBarButton(NamedParametersEventArgs args)
    {
      try
      {
        if (args.TryGetUnsignedInt("buttonId", out uint paneId) && Enum.IsDefined(typeof(StatusBarPaneType), paneId) && args.TryGetBool("pushed", out bool pushed))
        {
          bool altKeyDown = false;

          lock (BarsLock)
          {
            foreach (StatusBar bar in Bars)
            {
              if (UnsafeNativeMethods.RHC_InGetPointAndAltDown(bar.WindowControllerRuntimeSerialNumber))
              {
                altKeyDown = true;
              }
              bar.GetPane((StatusBarPaneType)paneId)?.OnPushButton(pushed);
            }
          }

          OnPushStatusBarButton((StatusBarPaneType)paneId, pushed, altKeyDown);
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    internal static void OnPushStatusBarButton(StatusBarPaneType pane, bool pushed, bool altKeyDown)
    {
      PushStatusBarButtonHookCalled?.Invoke(null, new PushStatusBarButtonEventArgs(pane, pushed, altKeyDown));
    }

    /// <summary>
    /// Copies the GridSnap, Ortho and Planar states from ModelAidSettings into each bar's pushed
    /// state, then refreshes the PointMode and OSnap panes.
    /// </summary>
    internal static void ModelAidSettingsChangedHook(NamedParametersEventArgs args)
    {
      try
      {
        lock (BarsLock)
        {
          foreach (var bar in Bars)
          {
            bar.PushButton(StatusBarPaneType.GridSnap, ModelAidSettings.GridSnap);
            bar.PushButton(StatusBarPaneType.Ortho, ModelAidSettings.Ortho);
            bar.PushButton(StatusBarPaneType.Planar, ModelAidSettings.Planar);
            bar.GetPane<PointModePane>(StatusBarPaneType.PointMode)?.UpdateUI();
            bar.GetPane(StatusBarPaneType.OSnap)?.UpdateUI();
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Does nothing when the bar has no pane of that type.
    /// </summary>
    void PushButton(StatusBarPaneType type, bool pushed)
    {
      StatusBarPane pane = GetPane(type);
      if (pane != null)
      {
        pane.Pushed = pushed;
      }
    }

    #region Mac Status Text

    object _lockMacStatusText = new object();
    /// <summary>
    /// The popup is created on first use and dropped by ClearMacStatusText when it closes.
    /// </summary>
    MacStatusText _macStatusText;
    /// <summary>
    /// Pending text. A null value means no popup is scheduled, so a burst of SetMacStatusText calls
    /// schedules one popup that shows the latest text.
    /// </summary>
    string _macStatusString;

    /// <summary>
    /// Ignored unless the bar is loaded, visible, not disposed and has a document. It also returns
    /// early while a command history panel is visible.
    /// </summary>
    internal void SetMacStatusText(int arrayLength, string text)
    {
      if (this.Loaded && this.Visible && !IsDisposed && (Document != null))
      {
        lock (_lockMacStatusText)
        {
          if (Rhino.UI.CommandPanels.UseEtoCommandUI && TabPanelDockBars.IsVisible(Document.RuntimeSerialNumber, PanelIds.CommandHistory))
            return;

          if (TabPanelCollections.DockBarPanelIsVisible(Document.RuntimeSerialNumber, PanelIds.CommandHistory, true))
            return;

          // Leading and trailing newlines are removed. Null text schedules nothing, while blank
          // text is stored and later discarded by ShowStatusTextPopup.
          text = text?.Trim('\n');

          if (text != null)
          {
            if (_macStatusString == null)
            {
              Application.Instance.AsyncInvoke(ShowStatusTextPopup);
            }

            _macStatusString = text;
          }
        }
      }
    }

    /// <summary>
    /// Without an active view, the point 44 pixels in from the left at the bar's height is
    /// converted to screen coordinates. Otherwise it uses the active view's bottom-left corner,
    /// widened to the leftmost X and lowest Y of all docked views when the view is not maximized.
    /// For example, corners (10,500) and (300,800) give (10,800).
    /// </summary>
    Point GetStatusTextLocation()
    {
      var p = new PointF(44f, Height);

      // Place the text at the bottom left corner of the view.
      RhinoView view = Document?.Views.ActiveView;
      if (view == null)
        return PointToScreen(p).ToEtoPoint();

      var screen = this.ParentWindow?.Screen ?? Screen.PrimaryScreen;
      Point viewBottomLeft = ViewBottomLeft(view, screen);

      if (!view.Maximized)
      {
        foreach (var otherView in Document.Views)
        {
          if (otherView.Floating)
            continue;

          var otherViewBottomLeft = ViewBottomLeft(otherView, screen);
          viewBottomLeft = new Point(
            Math.Min(otherViewBottomLeft.X, viewBottomLeft.X),
            Math.Max(otherViewBottomLeft.Y, viewBottomLeft.Y));
        }
      }

      return viewBottomLeft;
    }

    /// <summary>
    /// On macOS the screen rectangle is divided by the logical pixel size. For example, with size
    /// 2, a rectangle at (200,100) of size 800x600 becomes (100,50) at 400x300, and its rounded
    /// bottom-left is (100,350).
    /// </summary>
    private static Point ViewBottomLeft(RhinoView view, Screen screen)
    {
      RectangleF rect = view.ScreenRectangle.ToEtoScreen(screen);

      if (RunningOnOSX && screen != null)
      {
        rect = new RectangleF(rect.Location / screen.LogicalPixelSize,
          rect.Size / screen.LogicalPixelSize);
      }

      return Point.Round(rect.BottomLeft);
    }

    /// <summary>
    /// Runs through AsyncInvoke. It hides any current popup, then takes and clears the pending text
    /// so that the next SetMacStatusText schedules a new call. Blank text leaves the popup hidden.
    /// The popup is created once, and its Closed event clears it so the next call builds a fresh
    /// one.
    /// </summary>
    void ShowStatusTextPopup()
    {
      if (!Loaded || !Visible || IsDisposed)
        return;

      lock (_lockMacStatusText)
      {
        RhinoDoc doc = Document;
        if (doc == null)
          return;

        if (_macStatusText != null)
        {
          _macStatusText.Visible = false;
        }

        string text = _macStatusString;
        _macStatusString = null;

        if (string.IsNullOrWhiteSpace(text))
          return;

        if (_macStatusText == null)
        {
          _macStatusText = new MacStatusText();
          _macStatusText.Closed += (s, e) =>
          {
            ClearMacStatusText();
          };
        }

        _macStatusText.SetText(doc, text);

        _macStatusText.Location = GetStatusTextLocation();

        _macStatusText.PopUp(doc);
      }
    }

    /// <summary>
    /// Closes the popup form and forgets it under the same lock that SetMacStatusText and
    /// ShowStatusTextPopup use.
    /// </summary>
    void ClearMacStatusText()
    {
      lock (_lockMacStatusText)
      {
        _macStatusText?.CloseStatusForm();
        _macStatusText = null;
      }
    }

    #endregion Mac Status Text
  }
}
