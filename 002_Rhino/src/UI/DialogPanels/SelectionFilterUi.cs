/*
 * Provides the selection filter panel: one toggle button or checkbox per object-type filter, all
 * bound to a single lazily created static SelectionFilterViewModel that every instance shares.
 * GetCurrentControlLayout drives the layout. It resolves the display mode, measures buttons
 * through EnsureIconMetrics and EnsureMetrics, picks a single row or a wrapping grid, decides
 * overflow, and replaces Content only when the resulting LayoutSignature differs from the last
 * one. That method does nothing until m_layout_dirty has been set by a resize, load, show,
 * sub-objects toggle or settings refresh. Register must run once before use; it hooks settings
 * saves so RefreshOpenPanels can rebuild every panel listed in g_open_panels. Status-bar popups
 * are created and driven by serial number through named-parameter callbacks, and modifier keys
 * held over the panel switch the view model into a one-shot filter state.
 */
using Font = Eto.Drawing.Font;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.ViewModels;
using Rhino.UI.Controls;
using static Rhino.PersistentSettings;
using Rhino.Runtime;
using Rhino.Resources;
using Rhino.DocObjects;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// The panel is used in two ways: as a registered dockable panel built by the public constructor,
  /// and as a status-bar popup built by the internal constructor with isStatusBarPopUp set to true.
  /// </summary>
  [Guid("918191ca-1105-43f9-a34a-dda4276883c1")]
  [RhinoPanelStyle(PanelStyles.All)]
  public sealed class SelectionFilterUi : Panel, IPanel, IHelp
  {
    /// <summary>
    /// Guards Register so that the panel registration and the SettingsSaved subscription happen at
    /// most once per process.
    /// </summary>
    private static bool _register = true;

    /// <summary>
    /// Registers the panel type with its localized title and icon, then starts watching settings
    /// saves. Later calls return at once, so a repeated call cannot subscribe OnSettingsSaved
    /// twice.
    /// </summary>
    internal static void Register()
    {
      if (!_register)
        return;

      Core.Register(typeof(SelectionFilterUi), Localization.LocalizeString("Selection Filters", 2237), ResourceIds.StatusBarSelectionFilterSvg, PanelType.System);
      // The settings snapshot is taken before subscribing, so the first save is compared against
      // the startup state rather than against a default tuple, which would always differ.
      g_last_settings = CurrentSettings();
      RhinoApp.SettingsSaved += OnSettingsSaved;
      _register = false;
    }

    /// <summary>
    /// Every live instance from either constructor. Each instance is removed in Dispose so that
    /// RefreshOpenPanels never rebuilds a disposed panel.
    /// </summary>
    private static readonly List<SelectionFilterUi> g_open_panels = new List<SelectionFilterUi>();

    /// <summary>
    /// Unregisters the panel from the refresh list and releases the flash timer before the base
    /// disposal runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      g_open_panels.Remove(this);

      // Disposing the timer also discards its Elapsed subscription, so a strobe in progress cannot
      // tick on a disposed panel.
      _flashTimer?.Dispose();
      _flashTimer = null;

      base.Dispose(disposing);
    }

    // Periodic strobe that draws attention to this panel.
    private UITimer _flashTimer;
    /// <summary>
    /// The real content saved while the strobe blanks the panel; it is non-null only between Flash
    /// and StopFlashing.
    /// </summary>
    private Control _flashContent;
    /// <summary>
    /// Counts timer ticks; odd ticks show the saved content and even ticks blank it.
    /// </summary>
    private int _flashTick;
    /// <summary>
    /// Set for the whole strobe; GetCurrentControlLayout checks it to postpone rebuilds until
    /// StopFlashing.
    /// </summary>
    private bool _flashing;
    private const int FlashTickCount = 4; // ~0.4s of strobe before settling

    /// <summary>
    /// Starts the strobe by blanking Content and ticking every 0.1 s. The timer is created lazily
    /// on the first call. A call made while the timer is already running is ignored, so overlapping
    /// flashes never restart the tick count.
    /// </summary>
    internal void Flash()
    {
      if (_flashTimer == null)
      {
        _flashTimer = new UITimer { Interval = 0.1f };
        _flashTimer.Elapsed += OnFlashTimer;
      }
      if (_flashTimer.Started)
        return;

      // Keeps the first saved content if a strobe was interrupted without being restored, so the
      // real controls are never replaced by null.
      if (_flashContent == null)
        _flashContent = Content;
      _flashTick = 0;
      _flashing = true;
      // Blanking happens immediately, so the first visible change does not wait for the first
      // tick.
      Content = null;
      _flashTimer.Start();
    }

    /// <summary>
    /// Ends the strobe: stops the timer, clears the flash state, puts the saved content back and
    /// then runs any rebuild that was postponed.
    /// </summary>
    private void StopFlashing()
    {
      _flashTimer?.Stop();
      _flashing = false;
      _flashTick = 0;

      // The field is cleared before Content is assigned, so a later Flash captures the restored
      // content afresh.
      var content = _flashContent;
      _flashContent = null;
      if (content != null)
        Content = content;

      // Apply any layout update that was deferred while flashing.
      GetCurrentControlLayout();
    }

    /// <summary>
    /// With FlashTickCount at 4, the sequence is: tick 1 shows the content, tick 2 blanks it, tick
    /// 3 shows it again, and tick 4 stops the strobe and restores the content for good.
    /// </summary>
    private void OnFlashTimer(object sender, EventArgs e)
    {
      _flashTick++;
      if (_flashTick >= FlashTickCount)
      {
        StopFlashing();
        return;
      }
      Content = (_flashTick % 2 == 1) ? _flashContent : null;
    }

    // Creates a dialog panel in stacked style for use in a popUp window.
    internal static void GetPopUpSelectionFilterUi(object sender, NamedParametersEventArgs args)
    {
      // The serial number is the key under which the popup instance is stored; without it no popup
      // is created.
      uint runtimeSerialNumber;
      if (!args.TryGetUnsignedInt("serialNumber", out runtimeSerialNumber))
        return;

      // The popup constructor attaches no SizeChanged or context-menu Opening handlers; its layout
      // is built through OnLoad, PanelShown and RefreshOpenPanels.
      var ui = new SelectionFilterUi(true);
      // Hosts the Eto panel in a native page window and returns that window's handle to the caller
      // through the "panel" parameter.
      var ptr = StackedDialogPage.Service.GetNativePageWindow(ui, false, true, out _);
      args.SetWindowHandle("panel", ptr);

      // Indexer assignment replaces any earlier popup stored under the same serial number instead
      // of throwing on a duplicate key.
      g_pop_up_dictionary[runtimeSerialNumber] = ui;
    }

    /// <summary>
    /// Routes a numeric message from the host to the popup registered under the given serial
    /// number. Calls with a missing argument, an undefined message value or an unknown serial
    /// number are ignored.
    /// </summary>
    internal static void SendPopUpSelectionFilterUiMessage(object sender, NamedParametersEventArgs args)
    {
      uint runtimeSerialNumber;
      int message;
      if (!args.TryGetUnsignedInt("serialNumber", out runtimeSerialNumber))
        return;
      if (!args.TryGetInt("message", out message))
        return;
      // The enum members are implicitly numbered 0, 1 and 2, so only those three integers get
      // through this check.
      if (!Enum.IsDefined(typeof(CoreRhinoMessage), message))
        return;
      
      SelectionFilterUi ui;
      if (g_pop_up_dictionary.TryGetValue(runtimeSerialNumber, out ui))
        ui.OnCoreRhinoMessage(runtimeSerialNumber, (CoreRhinoMessage)message);
    }

    /// <summary>
    /// Maps host lifecycle messages onto the IPanel callbacks, passing 0 as the document serial
    /// number because one popup instance serves every document.
    /// </summary>
    void OnCoreRhinoMessage(uint runtimeSerialNumber, CoreRhinoMessage message)
    {
      switch (message)
      {
      case CoreRhinoMessage.Shown:
        PanelShown(0, ShowPanelReason.SelectedTab);
        break;

      case CoreRhinoMessage.Closing:
        PanelHidden(0, ShowPanelReason.HideTab);
        PanelClosing(0, false);
        break;

      // The dictionary entry is removed before Dispose, so a later message with the same serial
      // number finds nothing instead of a disposed panel.
      case CoreRhinoMessage.Dispose:
        if (g_pop_up_dictionary.ContainsKey(runtimeSerialNumber))
          g_pop_up_dictionary.Remove(runtimeSerialNumber);
        Dispose();
        break;
      }
    }

    /// <summary>
    /// Numeric values must stay in step with the integers the host sends in the "message"
    /// parameter.
    /// </summary>
    private enum CoreRhinoMessage { Shown, Closing, Dispose }

    /// <summary>
    /// Open popups keyed by the host's runtime serial number; entries are added on creation and
    /// removed on the Dispose message.
    /// </summary>
    private static readonly Dictionary<uint, SelectionFilterUi> g_pop_up_dictionary = new Dictionary<uint, SelectionFilterUi>();

    static SelectionFilterViewModel m_view_model;
    /// <summary>
    /// One view model is created on first access and shared by every panel, popup and context menu,
    /// so a change made in any one of them shows up in all of them.
    /// </summary>
    private static SelectionFilterViewModel ViewModel => m_view_model ?? (m_view_model = new SelectionFilterViewModel());

    /// <summary>
    /// Repopulated on each Opening event, so its items always bind to the current view model.
    /// </summary>
    ContextMenu SelectionFilterContextMenu { get; } = new ContextMenu();

    /// <summary>
    /// Long labels, used for checkboxes and context-menu items; the "/..." variants replace three
    /// of them while sub-objects selection is on.
    /// </summary>
    readonly string m_points = Localization.LocalizeString("Points", 348);
    readonly string m_points_verts = Localization.LocalizeString("Points/Vertices", 455);
    readonly string m_curves = Localization.LocalizeString("Curves", 349);
    readonly string m_curves_edges = Localization.LocalizeString("Curves/Edges", 456);
    readonly string m_subd = Localization.LocalizeString("SubDs", 699);
    readonly string m_surface = Localization.LocalizeString("Surfaces", 350);
    readonly string m_surfaces_faces = Localization.LocalizeString("Surfaces/Faces", 457);
    readonly string m_polysurfaces = Localization.LocalizeString("PolySurfaces", 351);
    readonly string m_meshes = Localization.LocalizeString("Meshes", 352);
    readonly string m_annotations = Localization.LocalizeString("Annotations", 353);
    readonly string m_lights = Localization.LocalizeString("Lights", 354);
    readonly string m_blocks = Localization.LocalizeString("Blocks", 355);
    readonly string m_control_points = Localization.LocalizeString("Control Points", 356);
    readonly string m_point_clouds = Localization.LocalizeString("Point Clouds", 357);
    readonly string m_hatches = Localization.LocalizeString("Hatches", 358);
    readonly string m_others = Localization.LocalizeString("Others", 362);
    readonly string m_disable = Localization.LocalizeString("Disable", 363);
    readonly string m_sub_objects = Localization.LocalizeString("Sub-objects", 364);

    /// <summary>
    /// Abbreviated labels, used for toggle buttons; these strings are also what the button width
    /// measurements are based on.
    /// </summary>
    readonly string m_points_abbr = Localization.LocalizeString("Pt", 3493);
    readonly string m_points_verts_abbr = Localization.LocalizeString("Pt/Vert", 3494);
    readonly string m_curves_abbr = Localization.LocalizeString("Crv", 3495);
    readonly string m_curves_edges_abbr = Localization.LocalizeString("Crv/Edg", 3496);
    readonly string m_subd_abbr = Localization.LocalizeString("SubD", 3497);
    readonly string m_surface_abbr = Localization.LocalizeString("Srf", 3498);
    readonly string m_surfaces_faces_abbr = Localization.LocalizeString("Srf/Face", 3499);
    readonly string m_polysurfaces_abbr = Localization.LocalizeString("PSrf", 3500);
    readonly string m_meshes_abbr = Localization.LocalizeString("Mesh", 3501);
    readonly string m_annotations_abbr = Localization.LocalizeString("Ann", 3502);
    readonly string m_lights_abbr = Localization.LocalizeString("Light", 3503);
    readonly string m_blocks_abbr = Localization.LocalizeString("Block", 3504);
    readonly string m_control_points_abbr = Localization.LocalizeString("CtrlPt", 3505);
    readonly string m_point_clouds_abbr = Localization.LocalizeString("PtCld", 3506);
    readonly string m_hatches_abbr = Localization.LocalizeString("Hatch", 3507);
    readonly string m_others_abbr = Localization.LocalizeString("Others", 3508);
    readonly string m_sub_objects_abbr = Localization.LocalizeString("Sub-Obj", 3509);

    /// <summary>
    /// The last size handled by SelectionFilterUi_SizeChanged, so that repeated events with an
    /// unchanged size do not trigger a rebuild.
    /// </summary>
    Size m_last_size;
    /// <summary>
    /// The shared button or checkbox size from EnsureMetrics, used for grid cells and overflow
    /// arithmetic; a width of 0 means no measurement has been made yet.
    /// </summary>
    Size m_control_size;
    /// <summary>
    /// Must be true for GetCurrentControlLayout to do anything. It starts false, so the first real
    /// build happens when OnLoad or PanelShown sets it. It is cleared after every attempt.
    /// </summary>
    bool m_layout_dirty;

    /// <summary>
    /// Consumed by the next docked panel that is shown: PanelShown clears it and flashes that panel
    /// once.
    /// </summary>
    internal static bool FlashOnNextShow { get; set; }

    /// <summary>
    /// Builds the status-bar popup variant, which uses the shared view model and is listed for
    /// settings refreshes like any other instance.
    /// </summary>
    internal SelectionFilterUi(bool isStatusBarPopUp)
    {
      _isStatusBarPopUp = isStatusBarPopUp;

      g_open_panels.Add(this);

      DataContext = ViewModel;
      SelectionFilterContextMenu.DataContext = ViewModel;

      GetCurrentControlLayout();
    }

    /// <summary>
    /// True only for popup instances; PanelShown reads it to keep popups from flashing.
    /// </summary>
    readonly bool _isStatusBarPopUp;

    /// <summary>
    /// Builds the docked panel, wiring the resize rebuild and the context-menu population used by
    /// the overflow chevron.
    /// </summary>
    public SelectionFilterUi()
    {
      g_open_panels.Add(this);

      DataContext = ViewModel;
      SelectionFilterContextMenu.DataContext = ViewModel;

      SizeChanged += SelectionFilterUi_SizeChanged;
      // The menu is filled just before it appears, and the open flag keeps the mouse-leave and
      // mouse-up handlers from taking focus away while it is shown.
      SelectionFilterContextMenu.Opening += (sender, args) =>
      {
        m_context_menu_open = true;
        CreateSelectionFilterContextMenu();
      };
      SelectionFilterContextMenu.Closed += (sender, args) =>
      {
        m_context_menu_open = false;
      };
    }

    /// <summary>
    /// Marks the layout dirty and rebuilds when the size has really changed; the LayoutSignature
    /// check later decides whether the controls are replaced.
    /// </summary>
    private void SelectionFilterUi_SizeChanged(object sender, EventArgs e)
    {
      if (m_last_size == Size)
        return;
      m_last_size = Size;

      // Resizing invalidates the width-based display, the fixed button size
      // and the overflow decision, so the layout is rebuilt from scratch.
      m_layout_dirty = true;
      GetCurrentControlLayout();
    }

    bool m_mouse_over;

    /// <summary>
    /// The mouse-over flag is set before ProcessKeyStates, because that method returns at once
    /// unless the pointer is over the panel.
    /// </summary>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      m_mouse_over = true;
      ProcessKeyStates();
      base.OnMouseEnter(e);
    }

    /// <summary>
    /// Hands keyboard focus back to the main window when the pointer leaves, unless the chevron
    /// menu is open and still needs it.
    /// </summary>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      m_mouse_over = false;
      base.OnMouseLeave(e);

      if (HasFocus && !m_context_menu_open)
        RhinoApp.SetFocusToMainWindow();
    }

    /// <summary>
    /// True between the context menu's Opening and Closed events.
    /// </summary>
    bool m_context_menu_open;

    /// <summary>
    /// A click normally returns focus to the main window so typed commands keep working; while a
    /// one-shot filter is active, focus stays so the modifier-key tracking continues.
    /// </summary>
    private void SelectionFilterUi_MouseUp(object sender, MouseEventArgs e)
    {
      if (ViewModel != null && ViewModel.OneShotFilterState)
        return;

      if (!m_context_menu_open)
        RhinoApp.SetFocusToMainWindow();
    }

    // Tracks the layout branch the current visual tree was built for; layout
    // updates are skipped while the branch and relevant state are unchanged.
    LayoutSignature? m_current_signature;
    // Inputs to the layout measurements; a change rebuilds the pre-measured
    // button sizes, which also forces a rebuild.
    (bool Toggle, bool SubObjectsToggle, ButtonDisplay Display, int IconPx)? m_metrics_key;
    /// <summary>
    /// The number of filter items at the last EnsureMetrics call; ResolveOverflow uses it to count
    /// grid rows.
    /// </summary>
    int m_item_count;
    /// <summary>
    /// Sum of the measured control widths plus the gaps between them; ResolveGeometry and
    /// ResolveOverflow compare it with the panel width.
    /// </summary>
    double m_row_natural_width;

    /// <summary>
    /// Every handler is removed before it is added, so loading the same panel again does not attach
    /// duplicate handlers.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // ModifiersChanged is a static event, so it is the one subscription removed again in
      // OnUnLoad; otherwise an unloaded panel would keep reacting to keyboard changes.
      Eto.Forms.Keyboard.ModifiersChanged -= Keyboard_ModifiersChanged;
      Eto.Forms.Keyboard.ModifiersChanged += Keyboard_ModifiersChanged;

      KeyDown -= Control_KeyDown;
      KeyDown += Control_KeyDown;
      KeyUp -= Control_KeyUp;
      KeyUp += Control_KeyUp;

      MouseLeave -= SelectionFilterUi_MouseLeave;
      MouseLeave += SelectionFilterUi_MouseLeave;

      MouseUp -= SelectionFilterUi_MouseUp;
      MouseUp += SelectionFilterUi_MouseUp;

      LostFocus -= SelectionFilterUi_LostFocus;
      LostFocus += SelectionFilterUi_LostFocus;

      // A freshly loaded panel always rebuilds for its real size, even if an earlier build attempt
      // ran while it was not loaded.
      m_layout_dirty = true;
      GetCurrentControlLayout();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      Eto.Forms.Keyboard.ModifiersChanged -= Keyboard_ModifiersChanged;

      base.OnUnLoad(e);
    }

    /// <summary>
    /// Lets held modifier keys switch the one-shot filter on or off while the pointer is over the
    /// panel, even without key events.
    /// </summary>
    void Keyboard_ModifiersChanged(object sender, EventArgs e)
    {
      ProcessKeyStates();
    }

    /// <summary>Rebuilds the control layout depending on the button display
    /// setting, the panel size, and whether all filters fit.</summary>
    public void GetCurrentControlLayout()
    {
      // Reading ViewModel creates the shared view model when needed, so this check mainly guards
      // the member accesses that follow.
      if (ViewModel == null)
        return;

      // Rebuilding the layout tears down the tab page that is currently
      // flashing, stopping the flash early.
      if (_flashing)
        return;

      // A rebuild can only be needed after a resize or a settings change; once
      // the visual tree matches the current state, the layout is left alone.
      if (!m_layout_dirty)
        return;

      // Layout is suspended so that replacing Content and Padding produces a single layout pass;
      // the finally block always resumes it.
      this.SuspendLayout();
      try
      {
        // This is false only when the display setting is Checkbox, which selects CheckBox controls
        // instead of toggle buttons.
        bool toggle = UseToggleButtons();
        bool subObjects = ViewModel.SubObjects;

        // Dynamic display picks the most capable mode for the current panel
        // size; explicit settings are used as chosen.
        m_current_display = ResolveDisplay(toggle);
        // The order of the steps matters. EnsureMetrics reads m_current_display, ResolveGeometry
        // reads the m_row_natural_width that EnsureMetrics sets, and ResolveOverflow reads
        // m_control_size.
        m_current_stretch = CurrentStretchButtons();

        // Fixed sizes pin the appearance across rebuilds, and pre-measuring
        // the buttons avoids measuring the same buttons twice.
        EnsureMetrics(toggle, subObjects);

        // The geometry is decided from the current size and measurements before overflow, because
        // the space available for the filters depends on the geometry's padding.
        var geometry = ResolveGeometry();
        bool overflow = ResolveOverflow(geometry, toggle);

        // A row always puts its chevron on the right; a grid uses GridChevronOnRight, the same
        // test that WithChevron is given when the grid is built.
        bool chevronRight = overflow && (geometry == LayoutGeometry.Row || GridChevronOnRight(toggle));

        // The display mode is stored as an int so that the signature does not depend on the
        // private enum type.
        var signature = new LayoutSignature(toggle, subObjects, geometry, overflow, chevronRight, (int)m_current_display, CurrentIconSize(), m_current_stretch);
        // A matching signature means the existing controls already fit the current state; Content
        // must also be non-null, so a panel blanked by a strobe is still rebuilt.
        if (Content != null && m_current_signature.HasValue && m_current_signature.Value.Equals(signature))
          return;

        // Each access to FilterItems creates new item objects, so the new controls share no
        // bindings or handlers with the previous tree.
        var items = FilterItems;  // Fresh controls for each rebuild.
        Content = geometry == LayoutGeometry.Row ? (Control)BuildHorizontalRow(items, toggle, overflow) : BuildGrid(items, toggle, overflow);
        // Row padding is 2 at the top and bottom only; grid padding is 4 on every side, which is
        // the same value ResolveOverflow subtracted.
        Padding = GeometryPadding(geometry);

        m_current_signature = signature;
      }
      finally
      {
        // Clearing the flag in finally means a failed build is not retried until something marks
        // the layout dirty again.
        m_layout_dirty = false;
        this.ResumeLayout();
      }
    }

    /// <summary>
    /// Reads the icon size and clamps it to the range 16 to 32. An out-of-range stored value is
    /// written back, so a stored 40 becomes 32 and a stored 10 becomes 16 from then on.
    /// </summary>
    static int CurrentIconSize()
    {
      int size = RhinoAppSettings.GetInteger(IconSizeKey, DefaultIconSize);
      int clamped = Math.Max(MinIconSize, Math.Min(32, size));
      if (clamped != size)
        RhinoAppSettings.SetInteger(IconSizeKey, clamped);
      return clamped;
    }

    /// <summary>
    /// Stretching is on by default; BuildGrid passes the value to the grid as StretchItemsToWidth.
    /// </summary>
    static bool CurrentStretchButtons()
    {
      return RhinoAppSettings.GetBool(StretchButtonsKey, true);
    }

    /// <summary>A single row when the panel is short or wide enough for all
    /// filters; a wrapping grid otherwise.</summary>
    LayoutGeometry ResolveGeometry()
    {
      // Short panels, under 40 units high, always get a row, whatever their width. For example, a
      // panel 30 units high is laid out as a row even if only a few buttons fit and the rest
      // overflow to the chevron.
      if (Size.Height < RowHeightMax || Size.Width >= m_row_natural_width)
        return LayoutGeometry.Row;
      return LayoutGeometry.Grid;
    }

    /// <summary>The effective button-display mode for the current panel
    /// width; explicit settings are used as chosen.</summary>
    private ButtonDisplay ResolveDisplay(bool toggle)
    {
      // Checkbox mode measures and builds text only, so callers get Text and never an icon mode.
      if (!toggle)
        return ButtonDisplay.Text;  // Checkbox controls have no icons.

      // Explicit display choices are used as chosen.
      var setting = DisplaySetting();
      // The icon metrics are refreshed even for explicit settings, so m_icon_button_widths is
      // never null after this call.
      EnsureIconMetrics();
      if (setting != ButtonDisplay.Dynamic)
        return setting;

      // The count includes the Disable item, even when its visibility binding hides it.
      int itemCount = m_icon_button_widths.Length;

      // Everything fits: labels beat icons.
      if (Size.Width >= m_icon_row_width)
        return ButtonDisplay.IconAndText;

      if (Size.Height < RowHeightMax)
      {
        // Icon-and-text where most buttons still fit with room to grab each;
        // otherwise icon-only wins.
        int iconTextFits = IconTextButtonsThatFit(Size.Width - (CurrentIconSize() + IconTextArrow));
        // Icon-only is used when fewer than three quarters of the buttons fit. With 15 items, 11
        // fitting gives 44 < 45, so icon-only; 12 fitting gives 48, which is not below 45, so
        // icon-and-text.
        if (iconTextFits * 4 < itemCount * 3)
          return ButtonDisplay.IconOnly;
        return ButtonDisplay.IconAndText;
      }

      // A tall panel keeps labels if at least one of the widest icon-and-text buttons, plus a cell
      // gap, fits inside the grid's 8 units of horizontal padding.
      bool iconFits = Size.Width - GeometryPadding(LayoutGeometry.Grid).Horizontal >= m_icon_widest_button + CellGap;
      return iconFits ? ButtonDisplay.IconAndText : ButtonDisplay.IconOnly;
    }

    /// <summary>Counts how many icon-and-label buttons fit side by side in
    /// the given width.</summary>
    int IconTextButtonsThatFit(double availWidth)
    {
      // Counts buttons greedily in display order and stops at the first one that does not fit, so
      // later, narrower buttons are not counted. For example, with widths 50 and 60 and an
      // available width of 115, the total is 50 + 4 + 60 = 114, so both fit.
      EnsureIconMetrics();
      double width = 0;
      int count = 0;
      foreach (var w in m_icon_button_widths)
      {
        if (count > 0)
          width += CellGap;
        if (width + w > availWidth)
          break;
        width += w;
        count++;
      }
      return count;
    }

    /// <summary>A button's natural width, matching what OSnapButtonToggle
    /// paints for the given display mode.</summary>
    static int NaturalButtonWidth(FilterItem item, string label, ButtonDisplay display, int iconPx)
    {
      // Uses the same font as EnsureIconMetrics, so row widths and button sizes come from matching
      // text measurements.
      var font = OSnapButtonToggle.GetFont(true);
      bool hasIcon = display != ButtonDisplay.Text && HasIcon(item);
      // A label is hidden only when an icon exists and the mode is IconOnly; an item without an
      // icon always shows its text.
      bool showLabel = !hasIcon || display != ButtonDisplay.IconOnly;
      float labelWidth = showLabel ? font.MeasureString(label).Width : 0f;
      float margin = 8f;  // Padding on both sides.
      // Example: a 30.2-unit label with an 18-unit icon gives 30.2 + 18 + 4 + 8 = 60.2, which
      // rounds up to 61. In IconOnly mode the same item is 18 + 8 = 26.
      return (int)Math.Ceiling(labelWidth + (hasIcon ? iconPx : 0) + (hasIcon && showLabel ? IconLabelGap : 0) + margin);
    }

    (bool SubObjects, int IconPx)? m_icon_metrics_key;
    /// <summary>
    /// Width of one row of every icon-and-text button with 4-unit gaps; ResolveDisplay compares it
    /// with the panel width.
    /// </summary>
    double m_icon_row_width;
    /// <summary>
    /// The widest single icon-and-text button, used by ResolveDisplay for tall panels.
    /// </summary>
    double m_icon_widest_button;
    /// <summary>
    /// Per-item icon-and-text widths in display order, read by IconTextButtonsThatFit.
    /// </summary>
    double[] m_icon_button_widths;

    /// <summary>
    /// Measures every filter as an icon-and-text toggle button with its abbreviated label, whatever
    /// the current display mode. The results are cached until the sub-objects state or the icon
    /// size changes, because only those two alter the labels or the icon width.
    /// </summary>
    void EnsureIconMetrics()
    {
      int icon_size = CurrentIconSize();
      var key = (ViewModel.SubObjects, icon_size);
      if (m_icon_metrics_key == key && m_icon_button_widths != null)
        return;

      var font = OSnapButtonToggle.GetFont(true);
      var items = FilterItems;
      var widths = new double[items.Count];
      double widest = 0, sum = 0;
      for (int i = 0; i < items.Count; i++)
      {
        string label = LabelFor(items[i], true);
        // An item without an icon contributes only its text plus the two 4-unit margins.
        float icon = HasIcon(items[i]) ? icon_size + IconLabelGap : 0f;
        double w = font.MeasureString(label).Width + icon + (IconTextMargin * 2);
        widths[i] = w;
        sum += w;
        if (w > widest)
          widest = w;
      }
      m_icon_button_widths = widths;
      m_icon_widest_button = widest;
      // The gaps number one fewer than the buttons; Math.Max keeps an empty list at a total width
      // of 0 instead of -4.
      m_icon_row_width = sum + (CellGap * Math.Max(0, widths.Length - 1));
      m_icon_metrics_key = key;
    }

    /// <summary>Measures the filter controls for the current button style and
    /// display mode: the shared control size and the natural width of a
    /// single row holding all of them.</summary>
    void EnsureMetrics(bool toggle, bool subObjects)
    {
      // Reads the display mode that ResolveDisplay just stored, so EnsureMetrics must run after
      // it.
      var display = m_current_display;
      int icon_size = CurrentIconSize();
      var key = (toggle, subObjects, display, icon_size);
      // The zero-width check forces the first measurement even if the key happens to match the
      // tuple's default values.
      if (m_metrics_key == key && m_control_size.Width > 0)
        return;

      var items = FilterItems;
      m_item_count = items.Count;
      double widest_content = 0;
      double text_height = 0;
      double row_controls = 0;
      bool any_icon = false;

      // A local function capturing the running totals, so the toggle and checkbox branches share
      // one measuring loop while using different fonts.
      void Measure(Font font)
      {
        foreach (var item in items)
        {
          var text_size = font.MeasureString(LabelFor(item, toggle));
          if (text_size.Height > text_height)
            text_height = text_size.Height;
          bool has_icon = display != ButtonDisplay.Text && HasIcon(item);
          if (has_icon)
            any_icon = true;
          bool show_label = !has_icon || display != ButtonDisplay.IconOnly;
          float content = (show_label ? text_size.Width : 0f) + (has_icon ? icon_size : 0) + (has_icon && show_label ? IconLabelGap : 0);
          if (content > widest_content)
            widest_content = content;
          // A toggle contributes its content plus 8 units of margin; a checkbox contributes its
          // text width plus its text height plus 10.
          row_controls += toggle ? content + (IconTextMargin * 2) : text_size.Width + text_size.Height + 10f;
        }
      }

      if (toggle)
      {
        Measure(OSnapButtonToggle.GetFont(true));
        // Toggle height is at least 18, then it grows to the tallest label, or to the icon size
        // plus 2 when any icon is shown. With 24-unit icons and 15-unit text, the height is 26.
        int height = Math.Max(DefaultIconSize, (int)Math.Max(text_height, any_icon ? icon_size + 2 : 0));
        // The uniform toggle width is the widest content plus a 4-unit inset on each side.
        m_control_size = new Size((int)(widest_content + (ButtonInset * 2)), height);
      }
      else
      {
        // A temporary checkbox provides the platform checkbox font for measuring and is disposed
        // straight away.
        using (var checkBox = new CheckBox { Text = "Test" })
        {
          Measure(checkBox.Font);
          // The checkbox size adds the text height plus 10 to the widest label, the same extra
          // width each checkbox contributed to the row total.
          m_control_size = new Size((int)(widest_content + text_height + 10), (int)text_height);
        }
      }

      // Toggle rows use 4-unit gaps and checkbox rows 8-unit gaps, matching the spacing
      // BuildHorizontalRow gives its table.
      int gap = toggle ? CellGap : CheckboxRowGap;
      // Example: 15 toggles with content totalling 900 units give 900 + 4 × 14 = 956 units.
      m_row_natural_width = row_controls + gap * Math.Max(0, m_item_count - 1);
      m_metrics_key = key;
    }

    /// <summary>Whether the filters exceed the space available for the
    /// given geometry.</summary>
    bool ResolveOverflow(LayoutGeometry geometry, bool toggle)
    {
      var pad = GeometryPadding(geometry);
      int availWidth = Size.Width - pad.Horizontal;
      int availHeight = Size.Height - pad.Vertical;
      // A panel with no usable width or height counts as overflowing, so the chevron stays
      // reachable.
      if (availWidth <= 0 || availHeight <= 0)
        return true;

      if (geometry == LayoutGeometry.Row)
        return m_row_natural_width > availWidth + m_control_size.Width / 2.0;  // Half a button still shows fully.

      int cellW = m_control_size.Width + (toggle ? GridGap : 0);
      int cellH = m_control_size.Height + (toggle ? GridGap : 0);
      // Overflow is reported when not even one grid cell fits across the panel.
      if (cellW <= 0 || availWidth < cellW)
        return true;
      // Example: 200 units available and 64-unit cells give 3 items per row, so 15 items need 5
      // rows.
      int itemsPerRow = Math.Max(1, availWidth / cellW);
      int rows = (int)Math.Ceiling(m_item_count / (double)itemsPerRow);
      // Continuing the example: 5 rows of 26-unit cells need 130 units, and 120 available plus a
      // 13-unit half row is 133, so the grid does not overflow.
      return (rows * cellH) > availHeight + cellH / 2.0;  // Half a row of buttons still shows fully.
    }

    static Padding GeometryPadding(LayoutGeometry geometry)
    {
      // Eto's two-argument Padding is horizontal then vertical, so a row gets 0 horizontal padding
      // and 4 vertical padding in total, while a grid gets 8 in each direction.
      return geometry == LayoutGeometry.Row ? new Padding(0, 2) : new Padding(4);
    }

    /// <summary>Whether an overflowing grid puts its chevron on the side;
    /// shared with the build so the fit decision agrees.</summary>
    bool GridChevronOnRight(bool toggle)
    {
      var pad = GeometryPadding(LayoutGeometry.Grid);
      int cellW = m_control_size.Width + (toggle ? GridGap : 0);
      int cellH = m_control_size.Height + (toggle ? GridGap : 0);
      // Degenerate cell sizes fall back to a side chevron, as a row would use.
      if (cellW <= 0 || cellH <= 0)
        return true;
      int itemsPerRow = Math.Max(1, (Size.Width - pad.Horizontal) / cellW);
      int itemRows = Math.Max(1, (Size.Height - pad.Vertical) / cellH);
      // The chevron goes on the side when the grid is at least as wide as it is tall in cells. For
      // example, 6 columns by 2 rows puts it on the right, and 2 columns by 5 rows puts it below.
      return itemsPerRow >= itemRows;
    }

    /// <summary>
    /// Only the presence of an id is checked; whether the resource actually loads is decided later
    /// by LoadIcon.
    /// </summary>
    static bool HasIcon(FilterItem item) => !string.IsNullOrEmpty(item.IconResourceId);

    /// <summary>Loads a filter icon, or null when there is none or the
    /// resource is missing.</summary>
    static Image LoadIcon(string resourceId, int px)
    {
      return string.IsNullOrEmpty(resourceId) ? null : Assets.Rhino.Eto.Icons.TryGet(resourceId, new Size(px, px));
    }

    /// <summary>
    /// Text, IconAndText and IconOnly are used as chosen; Dynamic is resolved per panel size by
    /// ResolveDisplay; Checkbox switches the whole panel to CheckBox controls.
    /// </summary>
    private enum ButtonDisplay { Text, IconAndText, IconOnly, Dynamic, Checkbox }
    /// <summary>
    /// Keys of the persisted application settings that CurrentSettings watches for changes.
    /// </summary>
    const string ButtonDisplayKey = "SelectionFilterButtonDisplay";
    const string IconSizeKey = "SelectionFilterIconSize";
    const string StretchButtonsKey = "SelectionFilterStretchButtons";

    const int DefaultIconSize = 18;   // Also the minimum toggle button height.
    const int MinIconSize = 16;       // Smaller icons lose their design detail.

    private ButtonDisplay m_current_display;
    bool m_current_stretch;

    /// <summary>
    /// Reads the persisted display mode, defaulting to Dynamic. A stored number outside the enum is
    /// replaced with Dynamic and written back, so later reads agree.
    /// </summary>
    static ButtonDisplay DisplaySetting()
    {
      var setting = RhinoAppSettings.GetEnumValue(ButtonDisplayKey, ButtonDisplay.Dynamic);
      if (Enum.IsDefined(typeof(ButtonDisplay), setting))
        return setting;

      RhinoAppSettings.SetEnumValue(ButtonDisplayKey, ButtonDisplay.Dynamic);
      return ButtonDisplay.Dynamic;
    }

    // Selection Filter settings gathered up for a change comparison, so the
    // rebuild fires only when it has to — and exactly once when it does.
    static (ButtonDisplay Display, int IconSize, bool Stretch, bool UseSelectionFilterColor, Eto.Drawing.Color SelUnchecked, Eto.Drawing.Color SelChecked) CurrentSettings()
    {
      // Also includes the selection-filter colours, which appear in no LayoutSignature, so a
      // colour-only change still triggers a refresh.
      return (DisplaySetting(), CurrentIconSize(), CurrentStretchButtons(),
        OSnapButtonToggle.UseSelectionFilterCheckedColor(),
        OSnapButtonToggle.GetSelectionFilterCheckedColor(false),
        OSnapButtonToggle.GetSelectionFilterCheckedColor(true));
    }

    /// <summary>
    /// The settings tuple at the last refresh, shared by all panels because one SettingsSaved
    /// subscription serves them all.
    /// </summary>
    static (ButtonDisplay, int, bool, bool, Eto.Drawing.Color, Eto.Drawing.Color) g_last_settings;

    /// <summary>Applies a saved Selection Filter style change to every open
    /// Selection Filter panel. Other saves pass through without any work.</summary>
    static void OnSettingsSaved(object sender, PersistentSettingsSavedEventArgs e)
    {
      var current = CurrentSettings();
      // Value tuples compare member by member, so an unrelated save that leaves every member equal
      // returns here without touching any panel.
      if (current == g_last_settings)
        return;
      g_last_settings = current;
      // The snapshot is updated before the refresh, so a save raised during the refresh compares
      // against the new state.
      RefreshOpenPanels();
    }

    enum LayoutGeometry { Row, Grid }

    /// <summary>What the current control tree was built for; an unchanged
    /// signature skips the rebuild.</summary>
    readonly struct LayoutSignature : IEquatable<LayoutSignature>
    {
      /// <summary>
      /// Each field is an input that changes which controls are built or how they look; a
      /// difference in any of them forces a rebuild.
      /// </summary>
      readonly bool m_toggle;
      readonly bool m_sub_objects;
      readonly LayoutGeometry m_geometry;
      readonly bool m_overflow;
      readonly bool m_chevron_right;
      readonly int m_display;
      readonly int m_icon_size;
      readonly bool m_stretch;

      public LayoutSignature(bool toggle, bool subObjects, LayoutGeometry geometry, bool overflow, bool chevronRight, int display, int iconSize, bool stretch)
      {
        m_toggle = toggle;
        m_sub_objects = subObjects;
        m_geometry = geometry;
        m_overflow = overflow;
        m_chevron_right = chevronRight;
        m_display = display;
        m_icon_size = iconSize;
        m_stretch = stretch;
      }

      public bool Equals(LayoutSignature other)
      {
        return m_toggle == other.m_toggle
          && m_sub_objects == other.m_sub_objects
          && m_geometry == other.m_geometry
          && m_overflow == other.m_overflow
          && m_chevron_right == other.m_chevron_right
          && m_display == other.m_display
          && m_icon_size == other.m_icon_size
          && m_stretch == other.m_stretch;
      }

      public override bool Equals(object obj) => obj is LayoutSignature signature && Equals(signature);

      /// <summary>
      /// Packs the fields into separate bit ranges: display values 0–4 fit in bits 5–7, and icon
      /// sizes 16–32 shifted by 8 stay below bit 16. For example, an icon size of 18 contributes
      /// 4608. Equal signatures therefore always produce equal hashes.
      /// </summary>
      public override int GetHashCode()
      {
        return (m_toggle ? 1 : 0) | (m_sub_objects ? 2 : 0) | ((int)m_geometry << 2) | (m_overflow ? 1 << 4 : 0)
          | (m_display << 5) | (m_icon_size << 8) | (m_stretch ? 1 << 16 : 0) | (m_chevron_right ? 1 << 17 : 0);
      }
    }

    /// <summary>One selection filter control: labels, abbreviations, icons
    /// (by resource id), object type and view model bindings.</summary>
    sealed class FilterItem
    {
      /// <summary>
      /// Only Points, Curves and Surfaces set the sub-object variants; for every other item
      /// LabelFor falls back to Text or TextAbbr.
      /// </summary>
      public string Text;            // Normal mode label
      public string TextAbbr;        // Normal mode abbreviation
      public string SubText;         // Normal mode label, sub-objects toggled
      public string SubTextAbbr;     // Normal mode abbreviation, sub-objects toggled
      public string ToolTip;
      public string Id;
      /// <summary>
      /// Object-type flags stored on the control and passed to the view model on right-click; a
      /// null Tag, as on Disable and SubObjects, passes null.
      /// </summary>
      public ObjectType? Tag;
      /// <summary>
      /// Bound two-way, so a nullable view model value can give the control a third, indeterminate
      /// state.
      /// </summary>
      public System.Linq.Expressions.Expression<Func<SelectionFilterViewModel, bool?>> Checked;
      public System.Linq.Expressions.Expression<Func<SelectionFilterViewModel, bool>> Enabled;
      public System.Linq.Expressions.Expression<Func<SelectionFilterViewModel, bool>> Visible;
      /// <summary>
      /// Marks the item whose change alters the other items' labels and must therefore trigger a
      /// rebuild.
      /// </summary>
      public bool IsSubObjectsToggle;
      public string IconResourceId;
      public string IconResourceIdDisabled;
      /// <summary>
      /// False only for Disable, which the button then draws without the selection-filter style.
      /// </summary>
      public bool SelFilterStyle = true;
    }

    /// <summary>Every selection filter control, in display order. Fresh
    /// instances per layout rebuild ensure bindings and handlers attached
    /// earlier no longer exist.</summary>
    List<FilterItem> FilterItems => new List<FilterItem>
    {
      new FilterItem
      {
        // The type flags overlap between items: Brep and Extrusion appear under both Surfaces and
        // Polysurfaces, so a right-click on either passes those types.
        Text = m_points,
        TextAbbr = m_points_abbr,
        SubText = m_points_verts,
        SubTextAbbr = m_points_verts_abbr,
        ToolTip = Localization.LocalizeString("Select points", 451),
        Id = "Points",
        Tag = ObjectType.Point | ObjectType.BrepVertex | ObjectType.MeshVertex,
        Checked = m => m.Points,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelPtSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelPtGraySvg,
      },
      new FilterItem
      {
        Text = m_curves,
        TextAbbr = m_curves_abbr,
        SubText = m_curves_edges,
        SubTextAbbr = m_curves_edges_abbr,
        ToolTip = Localization.LocalizeString("Select curves", 434),
        Id = "Curves",
        Tag = ObjectType.Curve | ObjectType.MeshEdge,
        Checked = m => m.Curves,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.SelectCurvesSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelectCurvesGraySvg,
      },
      new FilterItem
      {
        Text = m_surface,
        TextAbbr = m_surface_abbr,
        SubText = m_surfaces_faces,
        SubTextAbbr = m_surfaces_faces_abbr,
        ToolTip = Localization.LocalizeString("Select surfaces", 454),
        Id = "Surfaces",
        Tag = ObjectType.Surface | ObjectType.Brep | ObjectType.MeshFace | ObjectType.Extrusion,
        Checked = m => m.Surfaces,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.SelectSurfacesSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelectSurfacesGraySvg,
      },
      new FilterItem
      {
        Text = m_polysurfaces,
        TextAbbr = m_polysurfaces_abbr,
        ToolTip = Localization.LocalizeString("Select polysurfaces", 453),
        Id = "Polysurfaces",
        Tag = ObjectType.Brep | ObjectType.PolysrfFilter | ObjectType.Extrusion,
        Checked = m => m.PolySurfaces,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.SelectPolysurfacesSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelectPolysurfacesGraySvg,
      },
      new FilterItem
      {
        Text = m_subd,
        TextAbbr = m_subd_abbr,
        ToolTip = Localization.LocalizeString("Select SubD objects", 698),
        Id = "SubD",
        Tag = ObjectType.SubD,
        Checked = m => m.SubD,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.SelectSubDSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelectSubDGraySvg,
      },
      new FilterItem
      {
        Text = m_meshes,
        TextAbbr = m_meshes_abbr,
        ToolTip = Localization.LocalizeString("Select meshes", 441),
        Id = "Meshes",
        Tag = ObjectType.Mesh,
        Checked = m => m.Meshes,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelMeshSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelMeshGraySvg,
      },
      new FilterItem
      {
        Text = m_annotations,
        TextAbbr = m_annotations_abbr,
        ToolTip = Localization.LocalizeString("Select annotations", 431),
        Id = "Annotations",
        Tag = ObjectType.Annotation | ObjectType.TextDot,
        Checked = m => m.Annotations,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelDotSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelDotGraySvg,
      },
      new FilterItem
      {
        Text = m_lights,
        TextAbbr = m_lights_abbr,
        ToolTip = Localization.LocalizeString("Select lights", 436),
        Id = "Lights",
        Tag = ObjectType.Light,
        Checked = m => m.Lights,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelLightSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelLightGraySvg,
      },
      new FilterItem
      {
        Text = m_blocks,
        TextAbbr = m_blocks_abbr,
        ToolTip = Localization.LocalizeString("Select blocks", 432),
        Id = "Blocks",
        Tag = ObjectType.InstanceReference,
        Checked = m => m.Blocks,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelBlockInstanceSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelBlockInstanceGraySvg,
      },
      new FilterItem
      {
        Text = m_control_points,
        TextAbbr = m_control_points_abbr,
        ToolTip = Localization.LocalizeString("Select control points", 433),
        Id = "ControlPoints",
        Tag = ObjectType.Grip,
        Checked = m => m.ControlPoints,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelControlPointSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelControlPointGraySvg,
      },
      new FilterItem
      {
        Text = m_point_clouds,
        TextAbbr = m_point_clouds_abbr,
        ToolTip = Localization.LocalizeString("Select point clouds", 452),
        Id = "PointClouds",
        Tag = ObjectType.PointSet,
        Checked = m => m.PointClouds,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelPtCloudSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelPtCloudGraySvg,
      },
      new FilterItem
      {
        Text = m_hatches,
        TextAbbr = m_hatches_abbr,
        ToolTip = Localization.LocalizeString("Select hatches", 435),
        Id = "Hatches",
        Tag = ObjectType.Hatch,
        Checked = m => m.Hatches,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelHatchSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelHatchGraySvg,
      },
      new FilterItem
      {
        Text = m_others,
        TextAbbr = m_others_abbr,
        ToolTip = Localization.LocalizeString("Select control cages, morph control objects, detail view and clipping plane objects", 442),
        Id = "Others",
        Tag = ObjectType.Detail | ObjectType.MorphControl | ObjectType.Cage | ObjectType.Phantom | ObjectType.ClipPlane,
        Checked = m => m.Others,
        Enabled = m => m.CheckBoxEnabledState,
        IconResourceId = ResourceIds.Svg_SelectOthersSvg,
        IconResourceIdDisabled = ResourceIds.Svg_SelectOthersGraySvg,
      },
      new FilterItem
      {
        Text = m_disable,
        TextAbbr = m_disable,
        ToolTip = Localization.LocalizeString("Disable selection filter", 2737),
        Id = "Disable",
        Checked = m => m.Disable,
        Enabled = m => m.DisableCheckBoxVisibilityState,
        Visible = m => m.DisableCheckBoxVisibilityState,
        SelFilterStyle = false,
        IconResourceId = ResourceIds.SelectSelectionFilterNoneSvg,
      },
      new FilterItem
      {
        Text = m_sub_objects_abbr,  // Same in both modes.
        TextAbbr = m_sub_objects_abbr,
        ToolTip = Localization.LocalizeString("Select sub-objects", 2738),
        Id = "SubObjects",
        Checked = m => m.SubObjects,
        IsSubObjectsToggle = true,
        IconResourceId = ResourceIds.SubDSelectionFilterFacesSvg,
      },
    };

    /// <summary>The label for an item in the current sub-objects state;
    /// abbreviated for toggle buttons, long for checkboxes.</summary>
    string LabelFor(FilterItem item, bool toggle)
    {
      // A sub-object label is used only for items that define one, and only while sub-objects
      // selection is on in the shared view model.
      bool sub = item.SubText != null && ViewModel.SubObjects;
      return toggle ? (sub ? item.SubTextAbbr : item.TextAbbr) : (sub ? item.SubText : item.Text);
    }

    /// <summary>Builds one filter control for either button style.
    /// uniformSize pins toggle buttons to the shared pre-measured size (the
    /// grid layouts); the single row instead lets each button size to its
    /// own width.</summary>
    Control CreateFilterControl(FilterItem item, bool toggle, bool uniformSize = true)
    {
      string label = LabelFor(item, toggle);
      Control control;

      if (toggle)
      {
        var button = new OSnapButtonToggle
        {
          IsSelFilter = item.SelFilterStyle,
          Text = label,
          ToolTip = item.ToolTip,
          ID = item.Id,
        };

        var display = m_current_display;
        int iconPx = CurrentIconSize();
        // Text mode loads no icons at all, so the button stays text-only even for items that have
        // icon resources.
        Image enabledIcon = display == ButtonDisplay.Text ? null : LoadIcon(item.IconResourceId, iconPx);
        Image disabledIcon = display == ButtonDisplay.Text ? null : LoadIcon(item.IconResourceIdDisabled, iconPx);
        button.Icon = enabledIcon;
        // A resource id is stored only for an icon that actually loaded, so the button never keeps
        // an id whose image is missing.
        button.IconResourceId = enabledIcon != null ? item.IconResourceId : null;
        button.DisabledIcon = disabledIcon;
        button.DisabledIconResourceId = disabledIcon != null ? item.IconResourceIdDisabled : null;
        button.IconSize = iconPx;
        // The label is hidden only in IconOnly mode with a loaded icon; a missing icon falls back
        // to text so the button is never blank.
        button.ShowText = enabledIcon == null || display != ButtonDisplay.IconOnly;

        // Natural width keeps the shared height, so a single row lines up vertically while each
        // button is only as wide as its own content.
        button.Size = uniformSize ? m_control_size : new Size(NaturalButtonWidth(item, label, display, iconPx), m_control_size.Height);
        // Centres the content block within each button, held to one shared
        // width so the columns stay aligned. Zero for naturally sized
        // buttons, where the block already fills the button.
        button.AlignBlockWidth = uniformSize && display != ButtonDisplay.Text ? Math.Max(0, m_control_size.Width - (ButtonInset * 2)) : 0;

        // Checked is bound both ways, so a click writes the filter back to the view model; mouse
        // handling also reports the control to the view model.
        button.BindDataContext(c => c.Checked, item.Checked, DualBindingMode.TwoWay);
        // SubObjects has no Enabled binding and Disable alone has a Visible binding; the others
        // bind enablement to the view model's shared state.
        if (item.Enabled != null)
          button.BindDataContext(c => c.Enabled, item.Enabled, DualBindingMode.OneWay);
        if (item.Visible != null)
          button.BindDataContext(c => c.Visible, item.Visible, DualBindingMode.OneWay);
        // Both branches hook this handler, so the labels are rebuilt whichever control style
        // toggles sub-objects.
        if (item.IsSubObjectsToggle)
          button.CheckedChanged += SubObjects_CheckedChanged;

        button.CanFocus = true;
        control = button;
      }
      else
      {
        var checkBox = new CheckBox
        {
          Text = label,
          ToolTip = item.ToolTip,
          ID = item.Id,
        };
        // The sub-objects checkbox is limited to checked and unchecked; the other checkboxes keep
        // their default three-state setting.
        if (item.IsSubObjectsToggle)
          checkBox.ThreeState = false;

        checkBox.BindDataContext(c => c.Checked, item.Checked, DualBindingMode.TwoWay);
        if (item.Enabled != null)
          checkBox.BindDataContext(c => c.Enabled, item.Enabled, DualBindingMode.OneWay);
        if (item.Visible != null)
          checkBox.BindDataContext(c => c.Visible, item.Visible, DualBindingMode.OneWay);
        if (item.IsSubObjectsToggle)
          checkBox.CheckedChanged += SubObjects_CheckedChanged;

        control = checkBox;
      }

      // The Tag is set on the control itself, where Control_MouseDown reads it back on
      // right-click.
      if (item.Tag != null)
        control.Tag = item.Tag.Value;
      // Each new control gets its own mouse and key handlers; because items are recreated on every
      // build, these go away with the replaced controls.
      control.MouseDown += Control_MouseDown;
      control.KeyDown += Control_KeyDown;
      control.KeyUp += Control_KeyUp;

      return control;
    }

    /// <summary>Rebuilds the layout when Sub-objects toggles, so the labels
    /// follow the new state.</summary>
    void SubObjects_CheckedChanged(object sender, EventArgs e)
    {
      // The layout is marked dirty because the label text, and with it the measured widths and
      // metrics keys, changes with the sub-objects state.
      m_layout_dirty = true;
      // The rebuild is deferred so that the control raising this event finishes its handling
      // before the rebuild replaces it.
      Application.Instance.InvokeAsync(GetCurrentControlLayout);
    }

    /// <summary>Buttons wrap into a grid of equal cells; overflow adds the
    /// chevron opener.</summary>
    TableLayout BuildGrid(List<FilterItem> items, bool toggle, bool overflow)
    {
      // An outer table holds the grid so that it can be given a scaling row and, when overflowing,
      // be wrapped by WithChevron.
      var layout = new TableLayout { Spacing = new Size(0, 0), Padding = new Padding(0) };

      // Every cell uses the pre-measured uniform size; toggles get 2 units on each side, which
      // adds up to a 4-unit gap between neighbours, plus 4 below each row.
      var grid = new ControlGridLayout
      {
        ItemSize = m_control_size,
        ItemPadding = toggle ? new Padding(GridGapHalf, 0, GridGapHalf, GridGap) : new Padding(0),
        StretchItemsToWidth = m_current_stretch,
        Style = "mac-clip-bounds",
      };
      foreach (var item in items)
        grid.Items.Add(CreateFilterControl(item, toggle));
      grid.ArrangeControls = true;  // Run AFTER all the controls are created, they get messed up if this is done before

      // The scaling row lets the grid take all the height the panel offers.
      layout.Rows.Add(new TableRow(new TableCell(grid, true)) { ScaleHeight = true });

      // The chevron side comes from the same GridChevronOnRight test that fed the signature, so
      // the built tree matches it.
      return overflow ? WithChevron(layout, GridChevronOnRight(toggle)) : layout;
    }

    /// <summary>Buttons in a single row, each sized to its own content;
    /// overflow adds the chevron opener on the right.</summary>
    TableLayout BuildHorizontalRow(List<FilterItem> items, bool toggle, bool overflow)
    {
      // The horizontal spacing equals the gap EnsureMetrics added between controls, so the
      // measured natural width matches the built row.
      var layout = new TableLayout { Spacing = new Size(toggle ? CellGap : CheckboxRowGap, toggle ? StackedGap : 0), Padding = new Padding(0) };

      var row = new TableRow();
      foreach (var item in items)
        row.Cells.Add(new TableCell(CreateFilterControl(item, toggle, false), false));
      row.Cells.Add(new TableCell(null, true));  // Trailing space keeps the columns left-aligned.

      layout.Rows.Add(row);
      // A scaling filler row beneath takes up the extra height, so the buttons stay at the top of
      // a taller panel.
      layout.Rows.Add(new TableRow(new TableCell(new Label(), false)) { ScaleHeight = true });

      // A row always puts its overflow chevron on the right.
      return overflow ? WithChevron(layout, true) : layout;
    }

    /// <summary>Wraps either layout with the overflow chevron opener.</summary>
    TableLayout WithChevron(TableLayout body, bool horizontal)
    {
      // The chevron opens the context menu, which lists every filter, so filters clipped out of
      // view stay reachable.
      var chevron = new ChevronDrawable();
      // The menu is shown anchored to this panel; it is filled by the Opening handler that the
      // public constructor attaches.
      chevron.Clicked += (sender, args) => SelectionFilterContextMenu.Show(this);

      var outer = new TableLayout { Padding = new Padding(0), Spacing = new Size(0, 0) };
      // The side variant places a chevron column to the right; otherwise the chevron sits in a row
      // under the body.
      if (horizontal)
      {
        // The body is given the clipping style so that buttons past the available width are cut
        // off rather than pushing the chevron out of view.
        body.Style = "mac-clip-bounds";
        var chevronColumn = new TableLayout { Padding = new Padding(0), Spacing = new Size(0, 0) };
        chevronColumn.Rows.Add(new TableRow(new TableCell(chevron, false)));
        chevronColumn.Rows.Add(new TableRow(new TableCell(null, false)) { ScaleHeight = true });  // Pins the chevron to the top.
        outer.Rows.Add(new TableRow(new TableCell(body, true), new TableCell(chevronColumn, false)));
      }
      else
      {
        var chevronRow = new TableLayout { Padding = new Padding(0), Spacing = new Size(0, 0) };
        // The leading scaling cell pushes the chevron to the right end of the bottom row.
        chevronRow.Rows.Add(new TableRow(new TableCell(null, true), new TableCell(chevron, false)));
        outer.Rows.Add(new TableRow(new TableCell(body, true)) { ScaleHeight = true });
        outer.Rows.Add(new TableRow(new TableCell(chevronRow, true)));
      }
      return outer;
    }

    /// <summary>Fills the context menu opened from the overflow chevron
    /// with every filter, so all of them stay reachable when they no longer
    /// fit in the panel.</summary>
    void CreateSelectionFilterContextMenu()
    {
      // The items are rebuilt on every opening, so earlier menu items and their bindings are
      // discarded.
      SelectionFilterContextMenu.Items.Clear();

      // Each menu item mirrors one toolbar filter: the same label, tooltip, id, object-type tag
      // and view model bindings.
      CheckMenuItem chk_annotations = new CheckMenuItem()
      {
        Text = m_annotations,
        ToolTip = Localization.LocalizeString("Select annotations", 431),
        ID = "Annotations"
      };
      chk_annotations.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Annotations, DualBindingMode.TwoWay);
      chk_annotations.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_annotations.Tag = ObjectType.Annotation | ObjectType.TextDot;

      CheckMenuItem chk_blocks = new CheckMenuItem()
      {
        Text = m_blocks,
        ToolTip = Localization.LocalizeString("Select blocks", 432),
        ID = "Blocks"
      };
      chk_blocks.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Blocks, DualBindingMode.TwoWay);
      chk_blocks.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_blocks.Tag = ObjectType.InstanceReference;

      CheckMenuItem chk_control_points = new CheckMenuItem()
      {
        Text = m_control_points,
        ToolTip = Localization.LocalizeString("Select control points", 433),
        ID = "ControlPoints"
      };
      chk_control_points.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.ControlPoints, DualBindingMode.TwoWay);
      chk_control_points.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_control_points.Tag = ObjectType.Grip;
      CheckMenuItem chk_curves = new CheckMenuItem()
      {
        Text = m_curves,
        ToolTip = Localization.LocalizeString("Select curves", 434),
        ID = "Curves"
      };
      chk_curves.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Curves, DualBindingMode.TwoWay);
      chk_curves.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_curves.Tag = ObjectType.Curve | ObjectType.MeshEdge;
      CheckMenuItem chk_hatches = new CheckMenuItem()
      {
        Text = m_hatches,
        ToolTip = Localization.LocalizeString("Select hatches", 435),
        ID = "Hatches"
      };
      chk_hatches.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Hatches, DualBindingMode.TwoWay);
      chk_hatches.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_hatches.Tag = ObjectType.Hatch;

      CheckMenuItem chk_lights = new CheckMenuItem()
      {
        Text = m_lights,
        ToolTip = Localization.LocalizeString("Select lights", 436),
        ID = "Lights"
      };
      chk_lights.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Lights, DualBindingMode.TwoWay);
      chk_lights.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_lights.Tag = ObjectType.Light;

      CheckMenuItem chk_meshes = new CheckMenuItem()
      {
        Text = m_meshes,
        ToolTip = Localization.LocalizeString("Select meshes", 441),
        ID = "Meshes"
      };
      chk_meshes.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Meshes, DualBindingMode.TwoWay);
      chk_meshes.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_meshes.Tag = ObjectType.Mesh;

      CheckMenuItem chk_others = new CheckMenuItem()
      {
        Text = m_others,
        ToolTip = Localization.LocalizeString("Select control cages, morph control objects, detail view and clipping plane objects", 442),
        ID = "Others"
      };
      chk_others.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Others, DualBindingMode.TwoWay);
      chk_others.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_others.Tag = ObjectType.Detail | ObjectType.MorphControl | ObjectType.Cage | ObjectType.Phantom | ObjectType.ClipPlane;

      CheckMenuItem chk_points = new CheckMenuItem()
      {
        Text = m_points,
        ToolTip = Localization.LocalizeString("Select points", 451),
        ID = "Points"
      };
      chk_points.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Points, DualBindingMode.TwoWay);
      chk_points.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_points.Tag = ObjectType.Point | ObjectType.BrepVertex | ObjectType.MeshVertex;
      CheckMenuItem chk_point_clouds = new CheckMenuItem()
      {
        Text = m_point_clouds,
        ToolTip = Localization.LocalizeString("Select point clouds", 452),
        ID = "PointClouds"
      };
      chk_point_clouds.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.PointClouds, DualBindingMode.TwoWay);
      chk_point_clouds.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_point_clouds.Tag = ObjectType.PointSet;
      CheckMenuItem chk_polysurfaces = new CheckMenuItem()
      {
        Text = m_polysurfaces,
        ToolTip = Localization.LocalizeString("Select polysurfaces", 453),
        ID = "Polysurfaces"
      };
      chk_polysurfaces.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.PolySurfaces, DualBindingMode.TwoWay);
      chk_polysurfaces.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_polysurfaces.Tag = ObjectType.Brep | ObjectType.PolysrfFilter | ObjectType.Extrusion;

      CheckMenuItem chk_subd = new CheckMenuItem()
      {
        Text = m_subd,
        ToolTip = Localization.LocalizeString("Select SubD objects", 698),
        ID = "SubD"
      };
      chk_subd.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.SubD, DualBindingMode.TwoWay);
      chk_subd.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_subd.Tag = ObjectType.SubD;

      CheckMenuItem chk_surfaces = new CheckMenuItem()
      {
        Text = m_surface,
        ToolTip = Localization.LocalizeString("Select surfaces", 454),
        ID = "Surfaces"
      };
      chk_surfaces.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Surfaces, DualBindingMode.TwoWay);
      chk_surfaces.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      chk_surfaces.Tag = ObjectType.Surface | ObjectType.Brep | ObjectType.MeshFace | ObjectType.Extrusion;

      CheckMenuItem chk_disable = new CheckMenuItem()
      {
        Text = m_disable,
        ToolTip = Localization.LocalizeString("Disable selection filter", 1867),
        ID = "Disable"
      };
      chk_disable.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.Disable, DualBindingMode.TwoWay);
      chk_disable.BindDataContext(c => c.Enabled, (SelectionFilterViewModel m) => m.DisableCheckBoxVisibilityState, DualBindingMode.OneWay);
      chk_disable.BindDataContext(c => c.Visible, (SelectionFilterViewModel m) => m.DisableCheckBoxVisibilityState, DualBindingMode.OneWay);

      CheckMenuItem chk_sub_objects = new CheckMenuItem()
      {
        Text = m_sub_objects_abbr,
        ToolTip = Localization.LocalizeString("Select sub-objects", 1868),
        ID = "SubObjects"
      };
      chk_sub_objects.BindDataContext(c => c.Checked, (SelectionFilterViewModel m) => m.SubObjects, DualBindingMode.TwoWay);
      // The menu applies the sub-object labels itself when the check changes, instead of
      // rebuilding the whole menu.
      chk_sub_objects.CheckedChanged += (sender, args) =>
      {
        if (chk_sub_objects.Checked)
        {
          chk_points.Text = m_points_verts;
          chk_curves.Text = m_curves_edges;
          chk_surfaces.Text = m_surfaces_faces;
        }
        else
        {
          chk_points.Text = m_points;
          chk_curves.Text = m_curves;
          chk_surfaces.Text = m_surface;
        }
      };

      // The items are added in the same order as FilterItems, with Disable and Sub-objects after a
      // separator.
      SelectionFilterContextMenu.Items.Add(chk_points);
      SelectionFilterContextMenu.Items.Add(chk_curves);
      SelectionFilterContextMenu.Items.Add(chk_surfaces);
      SelectionFilterContextMenu.Items.Add(chk_polysurfaces);
      SelectionFilterContextMenu.Items.Add(chk_subd);
      SelectionFilterContextMenu.Items.Add(chk_meshes);
      SelectionFilterContextMenu.Items.Add(chk_annotations);
      SelectionFilterContextMenu.Items.Add(chk_lights);
      SelectionFilterContextMenu.Items.Add(chk_blocks);
      SelectionFilterContextMenu.Items.Add(chk_control_points);
      SelectionFilterContextMenu.Items.Add(chk_point_clouds);
      SelectionFilterContextMenu.Items.Add(chk_hatches);
      SelectionFilterContextMenu.Items.Add(chk_others);
      SelectionFilterContextMenu.Items.Add(new SeparatorMenuItem());
      SelectionFilterContextMenu.Items.Add(chk_disable);
      SelectionFilterContextMenu.Items.Add(chk_sub_objects);
    }

    /// <summary>Refreshes the control bindings when the panel is shown.</summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      // Reassigning the shared view model on every show re-applies the bindings of the existing
      // controls.
      DataContext = ViewModel;
      SelectionFilterContextMenu.DataContext = ViewModel;
      // The layout is forced dirty so that a panel whose size or settings changed while hidden is
      // rebuilt.
      m_layout_dirty = true;
      GetCurrentControlLayout();
      // The view model is notified only after the layout is rebuilt.
      ViewModel.Shown();

      // Only the selection filter tab itself draws attention; a floating
      // filter popup is the user's own interaction.
      if (FlashOnNextShow && !_isStatusBarPopUp)
      {
        FlashOnNextShow = false;
        Flash();
      }
    }

    /// <summary>
    /// Both callbacks exist for IPanel and do nothing; the popup's Closing message still calls them
    /// in order.
    /// </summary>
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {

    }

    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
    }

    /// <summary>
    /// A re-entrancy guard: focus changes and view model updates made here can lead back into this
    /// method before it finishes.
    /// </summary>
    bool m_processing_states;

    /// <summary>
    /// When the popup is not the active window, we use Eto.Forms.Keyboard.Modifiers
    /// to show a "one-time" selection filter. We don't receive KeyUp and KeyDown
    /// events when the panel control is inactive.
    /// </summary>
    void ProcessKeyStates()
    {
      // Runs only while the pointer is over the panel, so modifier changes elsewhere in the
      // application do not start a one-shot filter.
      if (!m_mouse_over)
        return;

      if (ViewModel == null)
        return;

      if (m_processing_states)
        return;

      m_processing_states = true;

      var mods = Eto.Forms.Keyboard.Modifiers;
      // Control, Shift and the Application key start a one-shot filter; Alt alone does not.
      var has_key_mods = mods.HasFlag(Eto.Forms.Keys.Control) || mods.HasFlag(Eto.Forms.Keys.Shift) || mods.HasFlag(Eto.Forms.Keys.Application);
      if (has_key_mods)
      {
        // Goes through every Keys value except those with a modifier bit; any remaining value
        // overlapping the current modifiers hands focus to the main window and skips the one-shot
        // update.
        foreach (Eto.Forms.Keys key in Enum.GetValues(typeof(Eto.Forms.Keys)))
        {
          if ((key & (Eto.Forms.Keys.Application | Eto.Forms.Keys.Control | Eto.Forms.Keys.Shift | Eto.Forms.Keys.Alt)) != Eto.Forms.Keys.None)
            continue;

          if ((key != Eto.Forms.Keys.None) && ((mods & key) != Eto.Forms.Keys.None))
          {
            // Changing the keyboard focus (from the docked panel to the main window)
            // raises LostFocus and a potential restore of the previous
            // settings depending on the "Lost focus" setting.
            RhinoApp.SetFocusToMainWindow();

            // The guard must be cleared on this early return as well, or every later call would
            // return at once.
            m_processing_states = false;
            return;
          }
        }
      }

      // The pointer is over the panel, so the view model no longer treats it as having lost focus.
      ViewModel.LostFocus = false;
      // While the one-shot state is active, the view model's GetAppFilterState is called; once the
      // modifiers are released, OneShotSelectionValidateOnLostFocus is called instead.
      ViewModel.OneShotFilterState = has_key_mods;
      if (ViewModel.OneShotFilterState)
        ViewModel.GetAppFilterState();
      else
        ViewModel.OneShotSelectionValidateOnLostFocus();

      m_processing_states = false;
    }

    /// <summary>
    /// Marks the view model as unfocused and, if a one-shot filter was active, validates it and
    /// ends it.
    /// </summary>
    private void SelectionFilterUi_LostFocus(object sender, EventArgs e)
    {
      if (ViewModel == null)
        return;

      ViewModel.LostFocus = true;

      if (!ViewModel.OneShotFilterState)
        return;

      // Validation runs before the state is cleared, so it still sees the one-shot selection.
      ViewModel.OneShotSelectionValidateOnLostFocus();
      ViewModel.OneShotFilterState = false;
    }

    /// <summary>
    /// Validates an active one-shot filter when the pointer leaves, but keeps the state on; only
    /// LostFocus or a key or modifier change ends it.
    /// </summary>
    private void SelectionFilterUi_MouseLeave(object sender, MouseEventArgs e)
    {
      if (ViewModel == null)
        return;

      if (ViewModel.OneShotFilterState)
        ViewModel.OneShotSelectionValidateOnLostFocus();
    }

    /// <summary>
    /// Once a one-shot filter is active, key releases do not change it; otherwise it is switched on
    /// if Control or Shift is still held.
    /// </summary>
    private void Control_KeyUp(object sender, KeyEventArgs e)
    {
      if (ViewModel == null)
        return;

      if (ViewModel.OneShotFilterState)
        return;

      ViewModel.OneShotFilterState = e.Modifiers.HasFlag(Keys.Control) || e.Modifiers.HasFlag(Keys.Shift);
    }

    /// <summary>
    /// Handles keys pressed while a filter control has focus. Modifier keys set the one-shot state;
    /// any other key is forwarded to the main window.
    /// </summary>
    private void Control_KeyDown(object sender, KeyEventArgs e)
    {
      if (ViewModel == null)
        return;

      bool control_key = e.Key == Keys.LeftControl || e.Key == Keys.RightControl || e.Key == Keys.Control;
      bool shift_key = e.Key == Keys.LeftShift || e.Key == Keys.RightShift || e.Key == Keys.Shift;
      bool application_key = e.Key == Keys.Application;

      // Characters typed over the panel go to the command line as keystrokes and are marked
      // handled so the control does not also react to them.
      if (!(control_key || shift_key || application_key))
      {
        // To receive keystrokes, the main Rhino window must have the keyboard focus.
        RhinoApp.SetFocusToMainWindow();
        if (e.IsChar)
        {
          RhinoApp.SendKeystrokes(e.KeyChar.ToString(), false);
          e.Handled = true;
        }
        return;
      }

      // The modifiers reported with the event decide the state, so releasing a modifier inside
      // this event turns the one-shot filter off again.
      var mods = e.Modifiers;
      bool has_key_mods = mods.HasFlag(Keys.Control) || mods.HasFlag(Keys.Shift) || mods.HasFlag(Keys.Application);
      ViewModel.OneShotFilterState = has_key_mods;
      if (has_key_mods)
        ViewModel.GetAppFilterState();
      else
        ViewModel.OneShotSelectionValidateOnLostFocus();
    }

    /// <summary>
    /// Records which control was pressed, and its checked state at the time of the press, in the
    /// view model; a right-click also passes the control's object types.
    /// </summary>
    private void Control_MouseDown(object sender, MouseEventArgs e)
    {
      if (ViewModel == null)
        return;

      string id;
      bool chk_state;
      if (sender is CheckBox control_chk)
      {
        id = control_chk.ID;
        // An indeterminate (null) check state is reported as unchecked.
        chk_state = control_chk.Checked ?? false;
      }
      else if (sender is OSnapButtonToggle control_btn)
      {
        id = control_btn.ID;
        chk_state = control_btn.Checked ?? false;
      }
      else
        return;

      ViewModel.ControlId = id;
      ViewModel.ControlIdCheckState = chk_state;

      // Only the alternate (right) mouse button triggers the right-click behaviour.
      if (e.Buttons == MouseButtons.Alternate)
      {
        // The boxed ObjectType in Tag unboxes to a value; the Disable and SubObjects controls have
        // no tag and pass null.
        var obj = sender is CheckBox check_box ? check_box.Tag : ((OSnapButtonToggle)sender).Tag;
        ViewModel.PlayRightClickState(obj as ObjectType?);
      }
    }

    /// <summary>
    /// Every display setting other than Checkbox produces toggle buttons.
    /// </summary>
    bool UseToggleButtons() => DisplaySetting() != ButtonDisplay.Checkbox;

    /// <summary>Reapplies fixed sizing and rebuilds the layout for every open
    /// panel, so changes made in Rhino's preferences appear live.</summary>
    public static void RefreshOpenPanels()
    {
      // Iterates over a copy, so a panel disposed or created during a rebuild does not disturb the
      // loop.
      foreach (var panel in g_open_panels.ToArray())
      {
        panel.m_layout_dirty = true;
        panel.GetCurrentControlLayout();
        // The forced repaint shows colour changes even when the signature matched and no controls
        // were replaced.
        panel.Invalidate(true);
      }
    }

    /// <summary>
    /// The relative help page used through IHelp for this panel.
    /// </summary>
    public string HelpUrl => "commands/selectionfilter.htm";

    // Layout of the button and checkbox modes, in drawing units.
    const int GridGap = 4;        // Gap between toggle-grid cells.
    /// <summary>
    /// Two units of padding on each side of a grid cell add up to one full 4-unit gap between
    /// neighbours.
    /// </summary>
    const int GridGapHalf = GridGap / 2;  // Left/right padding that nets a full gap.
    const int CellGap = 4;        // Gap between row cells.
    const int CheckboxRowGap = 8; // Horizontal gap between the checkbox row's controls.
    const int StackedGap = 2;     // Vertical gap between the toggle row and the filler row.
    const int IconTextMargin = 4; // Toggle button horizontal padding.
    const int IconLabelGap = 4;   // Icon-to-label spacing inside toggle buttons.
    /// <summary>
    /// Subtracted from the width before counting icon-and-text buttons in a short panel, along with
    /// the icon size.
    /// </summary>
    const int IconTextArrow = 8;  // Width reserved beside the icon row.
    const int ButtonInset = 4;    // Content inset within each button.
    /// <summary>
    /// Compared against the full panel height, before padding, by ResolveGeometry and
    /// ResolveDisplay.
    /// </summary>
    const int RowHeightMax = 40;  // Panels shorter than this always use a single row.
  }
}
