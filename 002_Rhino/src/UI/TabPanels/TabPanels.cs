/*
 * Process-wide registries for tabbed panels: definitions keyed by factory id, and live collection
 * controls grouped by dock bar id then runtime serial number, with sidebar controls also kept in
 * their own map. Add registers a control and, the first time, hooks static document-event handlers
 * that fan out to every registered control. Remove and the core host's Dealloc message unregister
 * controls and drop a dock bar's group once it is empty. Also supplies display-scale conversions,
 * saved display options and a chevron icon rebuilt when the text color changes. It defines panel
 * definitions with shared or per-document containers, and helpers that rescale and bound persisted
 * layout sizes.
 */
#pragma warning disable 1591

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.RuiIo;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
  static class TabPanels
  {
    static ConcurrentDictionary<Guid, TabPanelDefinition> Definitions { get; } = new ConcurrentDictionary<Guid, TabPanelDefinition>();

    /// <summary>
    /// A non-empty factoryId is required. If either PanelSystem or this registry already knows the
    /// id, the call returns, so the first registration is kept along with its existing instances.
    /// </summary>
    internal static void RegisterUnmanagePanel(NamedParametersEventArgs args)
    {
      args.TryGetGuid("factoryId", out var factory_id);
      if (factory_id == Guid.Empty)
      {
        throw new System.ArgumentException( "factoryId Can't be Empty", "factoryId" );
      }
      if (PanelSystem.Definition(factory_id) != null)
      {
        return;
      }
      if (Definition(factory_id) != null) // same id dont re-register as will blow away instances
      {
        return;
      }

      args.TryGetGuid("plugInId", out var plugInId);
      args.TryGetWindowImageHandle("imageHandle", out var icon_handle);
      args.TryGetString("englishCaption", out var englishCaption);
      args.TryGetString("localizedCaption", out var localCaption);
      args.TryGetString("iconResourceId", out var iconResourceId);
      var has_context_found = args.TryGetBool("hasDocContext", out var has_context);
      // hasDocContext absent or true gives a per-document panel; only an explicit false gives a
      // System panel.
      var panel_type = (!has_context_found || has_context) ? PanelType.PerDoc : PanelType.System;
      // Each caption fills in for the other when blank; if both are blank they stay as passed.
      if (string.IsNullOrWhiteSpace(localCaption))
      {
        localCaption = englishCaption;
      }

      if (string.IsNullOrWhiteSpace(englishCaption))
      {
        englishCaption = localCaption;
      }

      var def = new TabPanelDefinition(plugInId, factory_id, englishCaption, localCaption, icon_handle, iconResourceId, panel_type);
      Definitions[factory_id] = def;
    }

    /// <summary>
    /// Dock bar id maps to a dictionary of controls keyed by their runtime serial number; an entry
    /// exists only while that dock bar has at least one control.
    /// </summary>
    static ConcurrentDictionary<Guid, ConcurrentDictionary<uint, TabPanelCollectionControl>> CollectionControls { get; } = new ConcurrentDictionary<Guid, ConcurrentDictionary<uint, TabPanelCollectionControl>>();

    /// <summary>
    /// Sidebar controls keyed by runtime serial number, used by SetSideBarGroup to reach them
    /// without scanning every dock bar.
    /// </summary>
    static ConcurrentDictionary<uint, TabPanelCollectionControl> SideBarControls { get; } = new ConcurrentDictionary<uint, TabPanelCollectionControl>();

    public static Color BackgroundColor
    {
      get { return Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.Element).ToEto(); }
    }

    public static Color FloatingCaptionColor
    {
      get { return Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.FloatingCaption).ToEto(); }
    }

    internal static TabPanelDefinition Definition(Guid id)
    {
      return Definitions.TryGetValue(id, out var definition) ? definition : null;
    }

    internal static TabPanelDefinition Definition(Type type)
    {
      if (type == null)
      {
        throw new System.ArgumentNullException(nameof(type));
      }

      return Definition(type.GUID);
    }

    /// <summary>
    /// English captions become the sorted keys, so two definitions with the same caption make
    /// SortedList.Add throw.
    /// </summary>
    internal static SortedList<string, Guid> GetSortedDefinitionList()
    {
      var list = new SortedList<string, Guid>();
      foreach (var pair in Definitions)
      {
        list.Add(pair.Value.EnglishCaption, pair.Key);
      }
      return list;
    }

    /// <summary>
    /// A null group is ignored; otherwise every sidebar controller bound to the given document
    /// receives the group, so several sidebars of one document all update.
    /// </summary>
    internal static void SetSideBarGroup(uint docRuntimeSerialNumber, RuiToolBarGroup group)
    {
      if (group != null)
      {
        foreach (var v in SideBarControls)
        {
          if (v.Value.Controller.DocumentRuntimeSerialNumber==docRuntimeSerialNumber)
          {
            v.Value.Controller.SetSideBarGroup(group);
          }
        }
      }
    }



    public static Size IconSize { get; } = new Size(16, 16);

    /// <summary>
    /// Logical 16x16 scaled by the largest screen scale and truncated, e.g. 1.5 gives 24x24 and
    /// 1.25 gives 20x20.
    /// </summary>
    public static Size IconSizeInPixels
    {
      get
      {
        float scale = RhinoDpiScale;
        return new Size((int)(IconSize.Width * scale), (int)(IconSize.Height * scale));
      }
    }

    /// <summary>
    /// A control whose controller has an empty DockBarId is not stored anywhere, not even as a
    /// sidebar, but still triggers the one-time event hookup below.
    /// </summary>
    internal static void Add(TabPanelCollectionControl control)
    {
      if (control == null)
      {
        throw new System.ArgumentNullException(nameof(control));
      }

      if (control.Controller.DockBarId != Guid.Empty)
      {
        // The per-dock-bar dictionary is created on first use and reused by later controls with
        // the same id.
        CollectionControls.TryGetValue(control.Controller.DockBarId, out var collection_controls);
        if (collection_controls == null)
        {
          CollectionControls[control.Controller.DockBarId] = collection_controls = new ConcurrentDictionary<uint, TabPanelCollectionControl>();
        }

        collection_controls[control.RuntimeSerialNumber] = control;
        if (control.Controller.IsSideBar)
        {
          SideBarControls[control.RuntimeSerialNumber] = control;
        }
      }

      // The cached delegate fields record that a handler is already attached, so repeated Add
      // calls do not subscribe it again.
      if (_onNewDocument == null)
      {
        Rhino.RhinoDoc.NewDocument += _onNewDocument = OnNewDocument;
      }
      if (_onCloseDocument == null)
      {
        Rhino.RhinoDoc.CloseDocument += _onCloseDocument = OnCloseDocument;
      }
      if (_onActiveDocumentChanged == null)
      {
        Rhino.RhinoDoc.ActiveDocumentChanged += _onActiveDocumentChanged = OnActiveDocumentChanged;
      }
    }

    /// <summary>
    /// Removing the last control of a dock bar also removes that bar's dictionary, which makes
    /// DocBarIdInUse return false for it.
    /// </summary>
    internal static void Remove(TabPanelCollectionControl control)
    {
      if (control == null)
      {
        throw new System.ArgumentNullException(nameof(control));
      }

      if (SideBarControls.ContainsKey(control.RuntimeSerialNumber))
      {
        SideBarControls.TryRemove(control.RuntimeSerialNumber, out var _);
      }
      if (control.Controller.DockBarId != Guid.Empty)
      {
        // Remove this "collection control" from the dictionary of collection controls
        CollectionControls.TryGetValue(control.Controller.DockBarId, out var collection_controls);
        if (collection_controls != null && collection_controls.ContainsKey(control.RuntimeSerialNumber))
        {
          collection_controls.TryRemove(control.RuntimeSerialNumber, out var _);
          // remove the dictionary if empty
          if (collection_controls.Count < 1)
          {
            CollectionControls.TryRemove(control.Controller.DockBarId, out var _);
          }
        }
      }
    }

    /// <summary>
    /// Forwards to every registered control across all dock bars; enumerating a
    /// ConcurrentDictionary does not throw if controls are added or removed meanwhile.
    /// </summary>
    static void OnNewDocument(object sender, Rhino.DocumentEventArgs e)
    {
      foreach (var pair in CollectionControls)
      {
        foreach (var pair2 in pair.Value)
        {
          pair2.Value.OnNewDocument(e.Document);
        }
      }
    }

    static void OnCloseDocument(object sender, Rhino.DocumentEventArgs e)
    {
      foreach (var pair in CollectionControls)
      {
        foreach (var pair2 in pair.Value)
        {
          pair2.Value.OnCloseDocument(e.Document);
        }
      }
    }

    static void OnActiveDocumentChanged(object sender, Rhino.DocumentEventArgs e)
    {
      foreach (var pair in CollectionControls)
      {
        foreach (var pair2 in pair.Value)
        {
          pair2.Value.OnActiveDocumentChanged(e.Document);
        }
      }
    }

    /// <summary>
    /// Null until the matching handler is subscribed in Add; afterwards they stop further
    /// subscriptions.
    /// </summary>
    static System.EventHandler<Rhino.DocumentEventArgs> _onNewDocument;
    static System.EventHandler<Rhino.DocumentEventArgs> _onCloseDocument;
    static System.EventHandler<Rhino.DocumentEventArgs> _onActiveDocumentChanged;

    static Icon _chevronIcon;
    /// <summary>
    /// On macOS the point is returned unchanged. Elsewhere it is multiplied by the logical pixel
    /// size of the screen containing it, or 1 if none is found, e.g. (100, 50) on a 1.5 screen
    /// gives (150, 75).
    /// </summary>
    public static PointF DpiScale(this PointF screenPoint)
    {
      if (HostUtils.RunningOnOSX)
        return screenPoint;

      float s = Screen.FromPoint(screenPoint)?.LogicalPixelSize ?? 1.0f;
      screenPoint.X *= s;
      screenPoint.Y *= s;
      return screenPoint;
    }
    public static PointF ToOSScreenPoint(this Eto.Drawing.Point screenPoint)
    {
      return ToOSScreenPoint(new PointF(screenPoint.X, screenPoint.Y));
    }
    /// <summary>
    /// On macOS Y is flipped against the height of the screen holding the point, or the primary
    /// screen, e.g. y 100 on a 900-high screen gives 800. Elsewhere it uses RhinoDpiScale, the
    /// largest scale of any screen, not the scale of the point's own screen.
    /// </summary>
    public static PointF ToOSScreenPoint(this PointF screenPoint)
    {
      if (HostUtils.RunningOnOSX)
      {
        Screen screen = Eto.Forms.Screen.FromPoint(screenPoint) ?? Screen.PrimaryScreen;
        return new PointF(screenPoint.X, screen.Bounds.Height - screenPoint.Y);
      }
      float s = RhinoDpiScale;
      return new PointF(screenPoint.X * s, screenPoint.Y * s);
    }

    public static SizeF DpiScale(this SizeF size, PointF screenPoint)
    {
      if (HostUtils.RunningOnOSX)
        return size;

      float s = Screen.FromPoint(screenPoint)?.LogicalPixelSize ?? 1.0f;
      size.Width *= s;
      size.Height *= s;
      return size;
    }

    /// <summary>
    /// Largest logical pixel size across all screens, never below 1, e.g. screens at 1.0 and 1.5
    /// give 1.5.
    /// </summary>
    public static float RhinoDpiScale
    {
      get
      {
        //On mac the screen will give the logical pixel size ( rhino works in retina) so we get 1 here
        if (HostUtils.RunningOnOSX)
          return 1f;

        float dpiScale = 1f;
        foreach (var screen in Eto.Forms.Screen.Screens)
        {
          if (screen.LogicalPixelSize > dpiScale)
          {
            dpiScale = (float)screen.LogicalPixelSize;
          }
        }
        return dpiScale;
      }
    }
    /// <summary>
    /// The icon is centred on an axis only when the rectangle is larger on that axis, e.g. width 20
    /// and icon 8 gives x = left + 6; otherwise it is pinned to the left or top edge.
    /// </summary>
    public static void DrawChevron(Graphics g, RectangleF r)
    {
      var icon = ChevronIcon;
      float x = r.Width > icon.Width ? r.Left + (r.Width - icon.Width) / 2.0f : r.Left;
      float y = r.Height > icon.Height ? r.Top + (r.Height - icon.Height) / 2.0f : r.Top;
      g.DrawImage(icon, x, y);
    }

    /// <summary>
    /// Holds the color the cached chevron was last drawn with; CreateChevronBitmap updates it and
    /// ChevronIcon compares it to the current text color.
    /// </summary>
    static Color _chevronColor = Colors.BlanchedAlmond;
    public static Icon ChevronIcon
    {
      get
      {
        // A theme or text color change makes the cached icon stale, so it is disposed and rebuilt.
        // The rebuild has frames for scales 1, 2 and 3 at 8x5, 16x10 and 24x15 pixels.
        if (_chevronIcon != null && _chevronColor != RuiControls.TextColor(true))
        {
          _chevronIcon.Dispose();
          _chevronIcon = null;
        }
        if (_chevronIcon == null)
        {
          _chevronIcon = new Icon(new[] { new IconFrame(1, CreateChevronBitmap(8, 5)), new IconFrame(2, CreateChevronBitmap(16, 10)), new IconFrame(3, CreateChevronBitmap(24, 15)) });
        }
        return _chevronIcon;
      }
    }

    /// <summary>
    /// Draws two identical strokes h = width / 2 apart, each two pixels wide, stepping right for
    /// the first half of the rows and back left for the rest. For 8x5 the row offsets are 0, 1, 2,
    /// 1, 0, giving two side-by-side arrowheads pointing right. It also records the text color it
    /// used.
    /// </summary>
    static Bitmap CreateChevronBitmap(int width, int height)
    {
      var b = new Bitmap(width, height, PixelFormat.Format32bppRgba);
      using (var g = new Graphics(b))
      {
        g.Clear(Colors.Transparent);
        _chevronColor = RuiControls.TextColor(true);
        using (var solidBrush = new SolidBrush(_chevronColor))
        {
          int h = width / 2;
          int y = height;
          int xx = 0;

          for (int yy = 0; yy < y; yy++)
          {
            g.FillRectangle(solidBrush, xx, yy, 2, 1);
            g.FillRectangle(solidBrush, xx + h, yy, 2, 1);
            xx += yy < y / 2 ? 1 : -1;
          }
        }
      }
      return b;
    }

    /// <summary>
    /// Acts only when dockBarId, message and runtimeSerialNumber are all present and message is a
    /// defined EtoPanelMessage value. Unknown dock bars or serial numbers are ignored.
    /// </summary>
    internal static void MessageFromCore(NamedParametersEventArgs args)
    {
      // Do not throw or bubble any exceptions out of this method as it is call from CoreHost
      try
      {
        if (args.TryGetGuid("dockBarId", out var dock_bar_id) &&
            args.TryGetInt("message", out var int_message) &&
            args.TryGetUnsignedInt("runtimeSerialNumber", out var runtime_serial_number) &&
            System.Enum.IsDefined(typeof(EtoPanelMessage), int_message))
        {
          CollectionControls.TryGetValue(dock_bar_id, out var collection_controls);
          if (collection_controls != null && collection_controls.TryGetValue(runtime_serial_number, out var collection_control))
          {
            var etomessage = (EtoPanelMessage)int_message;
            switch (etomessage)
            {
              // The controller is disposed only if the control is not already disposed. The
              // control is then unregistered, and the dock bar's group is dropped once empty, as
              // in Remove.
              case EtoPanelMessage.Dealloc:
                if (!collection_control.IsDisposed)       // when a dockbar is floated then Dealloc comes in when we panels are transfreed to the floating dockbar
                {
                  collection_control.Controller.Dispose();
                }
                collection_controls.TryRemove(runtime_serial_number, out var _);

                if (collection_controls.Count < 1)
                {
                  CollectionControls.TryRemove(dock_bar_id, out var _);
                }
                break;
              case EtoPanelMessage.WillShow:
              case EtoPanelMessage.DidShow:
                if (!collection_control.Visible)
                {
                  collection_control.Visible = true;
                }
                break;
              case EtoPanelMessage.Hide:
                if (collection_control.Visible)
                {
                  collection_control.Visible = false;
                }
                break;
              case EtoPanelMessage.Close:
                // Passes the controller's own document serial number, so the closing applies to
                // the document the panel is bound to.
                collection_control.Controller.PanelClosing(collection_control.Controller.DocumentRuntimeSerialNumber, false);
                break;
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Fixed plug-in id used only to look up the tool palette's persistent settings.
    /// </summary>
    public static Guid ToolBarPlugInId { get; } = new Guid("dc297053-96c0-4883-a688-8326b4e024a8");

    enum EtoPanelMessage
    {
      //server -> client
      Dealloc = 0,
      WillShow = 1,
      DidShow = 2,
      Hide = 3,
      Close = 4,
    }

    /// <summary>
    /// Resolved once and cached. If no settings exist for the plug-in id, a nested child node of
    /// the application settings is used instead.
    /// </summary>
    static Rhino.PersistentSettings Settings
    {
      get
      {
        if (_settings==null)
        {
          _settings = Rhino.PersistentSettings.FromPlugInId(ToolBarPlugInId) ?? Rhino.PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("Advanced").AddChild("ToolPaletteOptions");
        }
        return _settings;
      }
    }

    static Rhino.PersistentSettings _settings;
    /// <summary>
    /// Defaults when no value is saved: floating tabs show bitmap and text, horizontal tabs text,
    /// vertical tabs bitmap.
    /// </summary>
    public static TabControlDisplayStyle FloatingDisplayStyle => Settings?.GetEnumValue<TabControlDisplayStyle>("FloatingTabDisplayStyle", TabControlDisplayStyle.BitmapAndText) ?? TabControlDisplayStyle.BitmapAndText;

    public static TabControlDisplayStyle HorizontalDisplayStyle => Settings?.GetEnumValue<TabControlDisplayStyle>("HorizontalTabDisplayStyle", TabControlDisplayStyle.Text) ?? TabControlDisplayStyle.Text;
    public static TabControlDisplayStyle VerticalDisplayStyle => Settings?.GetEnumValue<TabControlDisplayStyle>("VerticalTabDisplayStyle", TabControlDisplayStyle.Bitmap) ?? TabControlDisplayStyle.Bitmap;

    public static bool HideSingleTab => Settings?.GetBool("HideSingleTab", true) ?? true;

    public static bool HideSingleSidebarTab => Settings?.GetBool("HideSingleSidebarTab", true) ?? true;

    /// <summary>
    /// The casts truncate toward zero, e.g. 2.7 gives 2 and -2.7 gives -2.
    /// </summary>
    public static System.Drawing.Point ToSystemDrawing(this PointF point) => new System.Drawing.Point((int)point.X, (int)point.Y);

    public static System.Drawing.Size ToSystemDrawing(this SizeF size) => new System.Drawing.Size((int)size.Width, (int)size.Height);
    public static System.Drawing.Size ToSystemDrawing(this Eto.Drawing.Size size) => new System.Drawing.Size(size.Width, size.Height);

    public static Size ChevronButtonSize { get; } = new Eto.Drawing.Size(16, 13);

    /// <summary>
    /// Always true on Windows; on other platforms it comes from a saved option that defaults to
    /// false.
    /// </summary>
    public static bool BorderlessWhenFloating
    {
      get
      {
        return (HostUtils.RunningOnWindows || Rhino.PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("Advanced").GetBool("FloatingTabPanelInFloatingForm", false));
      }
    }

    /// <summary>
    /// One entry per dock bar, named after the first control enumerated in its group, then sorted
    /// by name. ConcurrentDictionary gives no enumeration order, so which control's name is used is
    /// not fixed.
    /// </summary>
    public static List<Tuple<string, Guid>> GetCollectionControlList()
    {
      var clist = new List<Tuple<string, Guid>>();
      foreach (var pair in CollectionControls)
      {
        foreach (var pair2 in pair.Value)
        {
          clist.Add(new Tuple<string, Guid>(pair2.Value.Controller.Name, pair.Key));
          break;
        }
      }
      return clist.OrderBy((o) => o.Item1).ToList();
    }

    /// <summary>
    /// True only while the dock bar still has a group, i.e. from its first Add until its last
    /// control is removed.
    /// </summary>
    public static bool DocBarIdInUse(Guid dockBarId)
    {
      return (CollectionControls.TryGetValue(dockBarId, out var collection_controls) && collection_controls != null);
    }
  }


  /// <summary>
  /// Id and FactoryId both take the factory id. The constructor creates only the container store
  /// matching the panel type, a single shared one or one per document.
  /// </summary>
  class TabPanelDefinition
  {

    internal TabPanelDefinition(Guid plugInId, Guid factoryId, string englishCaption, string localCaption, IntPtr iconHandle, string iconResourceId, PanelType panelType)
    {
      PlugInId = plugInId;
      Id = factoryId;
      FactoryId = factoryId;
      EnglishCaption = englishCaption;
      LocalCaption = localCaption;
      _iconHandle = iconHandle;
      PanelType = panelType;
      IconResourceId = iconResourceId;
      switch (panelType)
      {
        case PanelType.PerDoc:
          _document_containers = new ConcurrentDictionary<uint, PanelContainers>();
          break;
        case PanelType.System:
          _system_containers = new PanelContainers();
          break;
      }
    }
    private IntPtr _iconHandle = IntPtr.Zero;

    private Icon _icon;
    /// <summary>
    /// Built lazily: from the resource id first, then from the native handle. Whatever is built is
    /// marked as a template image. If both sources fail it stays null and is retried on the next
    /// get.
    /// </summary>
    public Icon Icon
    {
      get
      {
        if (_icon == null)
        {
          if (!string.IsNullOrWhiteSpace(IconResourceId))
          {
            _icon = new Rhino.UI.Runtime.InternalIRhinoUiDialogService().IconFromResourceId(GetType().Assembly, IconResourceId).ToEto(false);
          }

          if (_icon == null && _iconHandle != IntPtr.Zero)
          {
            _icon = Rhino.UI.Runtime.PlatformServiceProvider.Service.ToEtoIcon(_iconHandle);
          }
          //mac icons need to be made a template to use the forground color

          if(_icon!=null)
            Rhino.UI.Runtime.PlatformServiceProvider.Service.SetImageTemplateProperty(_icon, true);
        }
        return _icon;
      }
      set
      {
        if (_icon == value)
        {
          return;
        }

        _icon = value;
      }
    }

    private string _iconResourceId;
    /// <summary>
    /// Setting a different non-blank id clears the cached icon so the next get rebuilds it from the
    /// resource; a blank id leaves the cache alone.
    /// </summary>
    internal string IconResourceId
    {
      get { return _iconResourceId; }

      set
      {
        if (String.Equals(_iconResourceId, value, StringComparison.Ordinal))
        {
          return;
        }

        _iconResourceId = value; ;
        if (!string.IsNullOrWhiteSpace(_iconResourceId))
        {
          _icon = null;                       //nuke cached icon.. will be build from resource later
        }
      }
    }

    readonly PanelContainers _system_containers;
    readonly ConcurrentDictionary<uint, PanelContainers> _document_containers;
    /// <summary>
    /// System panels always get the one shared container set and ignore the serial number.
    /// Per-document panels get a set created on first request for each document serial number and
    /// reused after that.
    /// </summary>
    public PanelContainers Containers(uint docSerialNumber)
    {
      if (PanelType == PanelType.System)
      {
        return _system_containers;
      }

      _document_containers.TryGetValue(docSerialNumber, out var panel_containers);
      if (panel_containers == null)
      {
        _document_containers[docSerialNumber] = panel_containers = new PanelContainers();
      }
      return panel_containers;
    }

    public Guid PlugInId { get; }
    public Guid Id { get; }
    public Guid FactoryId { get; }
    public string EnglishCaption { get; }
    public string LocalCaption { get; }



    public PanelType PanelType { get; }
  }

  static class RuiUtils
  {
    /// <summary>
    /// The current scale is divided by the saved percentage, with values below 100 (including 0)
    /// treated as 100. Saved 100 read at 1.5 gives 1.5; saved 150 read at 1.5 gives 1.0, so values
    /// already in that scale stay unchanged.
    /// </summary>
    internal static float DpiScaleForReading(int dpiRead)
    {
      return TabPanels.RhinoDpiScale / (Math.Max(100, dpiRead) / 100.0f);
    }

    /// <summary>
    /// Math.Round defaults to rounding halves to even, e.g. 5 * 0.5 = 2.5 gives 2 and 7 * 0.5 = 3.5
    /// gives 4.
    /// </summary>
    internal static uint ScaleValue(uint value, float scale)
    {
      return (uint)Math.Round(value * scale);
    }
    internal static int ScaleValue(int value, float scale)
    {
      return (int)Math.Round(value * scale);
    }
    internal static System.Drawing.Point ScaleValue(System.Drawing.Point value, float scale)
    {
      return new System.Drawing.Point(ScaleValue(value.X, scale), ScaleValue(value.Y, scale));
    }
    /// <summary>
    /// The four edges are scaled rather than position and size, so width is the difference of
    /// rounded edges, e.g. left 3 and right 7 at 0.5 give 2 and 4, width 2.
    /// </summary>
    internal static System.Drawing.Rectangle ScaleValue(System.Drawing.Rectangle value, float scale)
    {
      return System.Drawing.Rectangle.FromLTRB(ScaleValue(value.Left, scale), ScaleValue(value.Top, scale), ScaleValue(value.Right, scale), ScaleValue(value.Bottom, scale));
    }

    static System.Drawing.Size _totalVirtualSceenSize = System.Drawing.Size.Empty;
    /// <summary>
    /// Bounding box of all working areas, seeded at the origin so (0,0) is always inside, e.g. two
    /// 1920x1080 areas side by side give 3840x1080. It is computed on first access and then kept
    /// for the process.
    /// </summary>
    internal static System.Drawing.Size TotalVirtualScreenSize
    {
      get
      {
        if (_totalVirtualSceenSize.IsEmpty)
        {
          float total_left = 0, total_top = 0, total_right = 0, total_bottom = 0;
          foreach (var screen in Eto.Forms.Screen.Screens)
          {
            total_left = Math.Min(screen.WorkingArea.Left, total_left);
            total_top = Math.Min(screen.WorkingArea.Top, total_top);
            total_right = Math.Max(screen.WorkingArea.Right, total_right);
            total_bottom = Math.Max(screen.WorkingArea.Bottom, total_bottom);
          }
          _totalVirtualSceenSize.Width = (int)(total_right - total_left);
          _totalVirtualSceenSize.Height = (int)(total_bottom - total_top);
        }
        return _totalVirtualSceenSize;
      }
    }

    static System.Drawing.Size _largestScreenSize = System.Drawing.Size.Empty;
    /// <summary>
    /// Width and height are maxima taken independently, so they may come from different screens;
    /// like the virtual size, the result is cached after it is first computed non-empty.
    /// </summary>
    internal static System.Drawing.Size LargestScreenSize
    {
      get
      {
        if (_largestScreenSize.IsEmpty)
        {
          _largestScreenSize.Width = _largestScreenSize.Height = 0;
          foreach (var screen in Eto.Forms.Screen.Screens)
          {
            _largestScreenSize.Width = (int)Math.Max(_largestScreenSize.Width, screen.WorkingArea.Width);
            _largestScreenSize.Height = (int)Math.Max(_largestScreenSize.Height, screen.WorkingArea.Height);
          }
        }
        return _largestScreenSize;
      }
    }

    //on windows we dont stpre floating from a floating form, in this case the size of the floating form is garbage (2 million rows)
    internal static System.Drawing.Size ValidateMruFloatingSize(System.Drawing.Size value)
    {
      // Values more than twice the virtual screen size count as invalid and become a quarter of
      // the largest screen, e.g. 1920x1080 gives 480x270. Anything else is capped to the virtual
      // size.
      var total_virtual_screen_size = TotalVirtualScreenSize;
      if (value.Width > total_virtual_screen_size.Width * 2 || value.Height > total_virtual_screen_size.Height * 2)
      {
        var largest_screen_size = LargestScreenSize;
        return new System.Drawing.Size(largest_screen_size.Width / 4, largest_screen_size.Height / 4);
      }
      else
      {
        return ClampToVirtualScreenSize(value);
      }
    }

    /// <summary>
    /// Each dimension is capped separately with no lower bound, so zero or negative values pass
    /// through unchanged.
    /// </summary>
    public static System.Drawing.Size ClampToVirtualScreenSize(System.Drawing.Size value)
    {
      var total_virtual_screen_size = TotalVirtualScreenSize;
      return new System.Drawing.Size(Math.Min(total_virtual_screen_size.Width, value.Width), Math.Min(total_virtual_screen_size.Height, value.Height));
    }
  }
}

#pragma warning restore 1591
