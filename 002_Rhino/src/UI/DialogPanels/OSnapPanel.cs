/*
 * Builds a dockable object snap panel whose toggle buttons or check boxes bind to one view model
 * shared by every panel instance, and lays them out again as the panel size, the held modifier
 * keys and three saved settings change. Size changes, loads, shows and modifier or mouse events
 * mark the shared view model's layout dirty and call GetCurrentControlLayout. That pass picks the
 * item set for the current mode (Normal, Shift for one-shot snaps, Persistent for Control or
 * Application), resolves the display style and measures the controls. It then chooses a single row
 * or a grid and decides whether a chevron is needed. A LayoutSignature of those choices lets the
 * pass skip rebuilding when nothing changed. The chevron opens a context menu listing snaps for
 * the current mode, and closing it clears the one-shot flags; a static list of live panels lets
 * saved-settings changes refresh all of them and keeps the view model watching while any panel
 * still watches.
 */
using Font = Eto.Drawing.Font;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Rhino.Resources;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// The Guid attribute gives the panel its identity; PanelId reads it back through
  /// typeof(OSnapPanel).GUID, and Register hands the type to Core.Register. IPanel supplies the
  /// shown, hidden and closing callbacks, and IHelp supplies the help path.
  /// </summary>
  [System.Runtime.InteropServices.Guid("d3c4a392-88de-4c4f-88a4-ba5636ef7f38")]
  [RhinoPanelStyle(PanelStyles.All)]
  public class OSnapPanel : Panel, IPanel, IHelp
  {
    // Every OSnapPanel instance that exists, shown or not.
    // RefreshOpenPanels refreshes all of them.
    private static readonly List<OSnapPanel> g_open_panels
      = new List<OSnapPanel>();

    // Layout geometry of one pass.
    private enum LayoutGeometry
    {
      /// <summary>
      /// Chosen when the panel is under 40 high or wide enough for the natural one-row width;
      /// controls keep their own natural widths.
      /// </summary>
      Row, // long, flat : a one-row strip
      /// <summary>
      /// Every other size: each control gets the uniform m_control_size, and a grid layout wraps
      /// them into rows.
      /// </summary>
      Grid // N x M cells
    }
    /// <summary>
    /// Size at the last SizeChanged that was acted on; repeated events with the same size are
    /// ignored.
    /// </summary>
    Size m_last_size;
    /// <summary>
    /// One view model for every panel, created lazily by ViewModel; its UiLayoutIsDirty flag is the
    /// shared signal that a layout pass is needed.
    /// </summary>
    static OSnapViewModel m_view_model;
    private static OSnapViewModel ViewModel => m_view_model ?? (m_view_model = new OSnapViewModel());
    /// <summary>
    /// True until Register has run once; later calls return at once, so the panel is not registered
    /// twice and SettingsSaved gets one subscription.
    /// </summary>
    static bool m_register = true;

    // Everything the control set depends on.
    private readonly struct LayoutSignature : IEquatable<LayoutSignature>
    {
      /// <summary>
      /// False in Checkbox display, where plain check boxes replace toggle buttons.
      /// </summary>
      private readonly bool m_toggle;
      private readonly OSnapPanel.LayoutMode m_mode;
      private readonly OSnapPanel.LayoutGeometry m_geometry;
      /// <summary>
      /// Whether the controls do not fit and the chevron is added next to them.
      /// </summary>
      private readonly bool m_overflow;
      private readonly bool m_chevron_right; // where the chevron sits when cramped
      private readonly int m_display;        // OSnapButtonDisplay is int-backed
      private readonly int m_icon_size;      // 'OSnapIconSize'
      private readonly bool m_stretch;       // 'OSnapStretchButtons'

      public LayoutSignature(bool toggle, LayoutMode mode,
                             LayoutGeometry geometry, bool overflow,
                             bool chevronRight, int display, int iconSize,
                             bool stretch)
      {
        m_toggle = toggle;
        m_mode = mode;
        m_geometry = geometry;
        m_overflow = overflow;
        m_chevron_right = chevronRight;
        m_display = display;
        m_icon_size = iconSize;
        m_stretch = stretch;
      }

      /// <summary>
      /// Field-by-field comparison; GetCurrentControlLayout skips the rebuild only when this is
      /// true, a Content exists and the chevron-only state also matches.
      /// </summary>
      public bool Equals(LayoutSignature other)
      {
        return m_toggle == other.m_toggle
            && m_mode == other.m_mode
            && m_geometry == other.m_geometry
            && m_overflow == other.m_overflow
            && m_chevron_right == other.m_chevron_right
            && m_display == other.m_display
            && m_icon_size == other.m_icon_size
            && m_stretch == other.m_stretch;
      }

      public override bool Equals(object obj)
      {
        return obj is LayoutSignature other && Equals(other);
      }

      /// <summary>
      /// Packs the fields into bit ranges of one int, so equal signatures always give equal hashes.
      /// Example: toggle, Normal, Grid, no overflow, IconAndText, icon 18, stretch on gives 1 + 8 +
      /// 64 + 4608 + 65536 = 70217.
      /// </summary>
      public override int GetHashCode()
      {
        return (m_toggle ? 1 : 0) | (int)m_mode << 1
            | (int)m_geometry << 3
            | (m_overflow ? 1 << 5 : 0)
            | (m_display << 6) | (m_icon_size << 8)
            | (m_stretch ? 1 << 16 : 0)
            | (m_chevron_right ? 1 << 17 : 0);
      }
    }

    /// <summary>
    /// Which item set is shown; CurrentMode picks Persistent first, then Shift, then Normal, from
    /// the view model's one-shot flags.
    /// </summary>
    enum LayoutMode
    {
      Normal = 0,
      Shift,
      Persistent
    }

    /// <summary>
    /// Description of one snap control: caption, tooltip, the view model expressions its Checked
    /// and Enabled states bind to, and icon data used only by toggle buttons. New item objects are
    /// built on every read of NormalItems, ShiftItems or PersistentItems.
    /// </summary>
    private sealed class OSnapItem
    {
      public string Text;
      public string ToolTip;
      /// <summary>
      /// Copied to the control's OSnapMode; items that do not set it keep the enum's default value.
      /// </summary>
      public OsnapModes Mode;
      /// <summary>
      /// When set, becomes the control's ID.
      /// </summary>
      public string Id;
      /// <summary>
      /// The bindings are expressions so BindDataContext can bind them to the view model.
      /// </summary>
      public Expression<Func<OSnapViewModel, bool?>> Checked;
      /// <summary>
      /// Null for the Disable item, which then gets no Enabled binding.
      /// </summary>
      public Expression<Func<OSnapViewModel, bool>> Enabled;
      /// <summary>
      /// Makes CreateSnapControl attach Disable_MouseDown to the control's MouseDown.
      /// </summary>
      public bool HandlesDisableRightClick;
      /// <summary>
      /// Set on the Shift items: Ctrl_MouseLeave unchecks the control when the pointer leaves, and
      /// through the two-way binding the view model flag too.
      /// </summary>
      public bool UncheckOnMouseLeave;
      /// <summary>
      /// Looked up by LoadOSnapIcon at the current icon size; the disabled variant goes to the
      /// button's DisabledIcon, and items without one get null there.
      /// </summary>
      public string IconResourceId;
      public string IconResourceIdDisabled;
      /// <summary>
      /// Fraction of the icon size used as the icon's horizontal offset: 0.11 at 18 px gives 1.98.
      /// </summary>
      public float IconNudge;
      /// <summary>
      /// Text drawn in place of an icon when no image loads; HasIcon counts it as an icon when
      /// measuring.
      /// </summary>
      public string IconGlyph;
    }

    /// <summary>
    /// Keys in the application's persistent settings for the three user options; OnSettingsSaved
    /// compares all three.
    /// </summary>
    const string OSnapButtonDisplayKey = "OSnapButtonDisplay";
    const string OSnapIconSizeKey = "OSnapIconSize";
    // Whether toggle buttons stretch to fill the grid width or stay
    // control-size. Default true.
    const string OSnapStretchButtonsKey = "OSnapStretchButtons";
    /// <summary>
    /// Default and lower bound of the icon size; CurrentIconSize clamps stored values to 16..32,
    /// and EnsureMetrics uses 18 as the minimum control height.
    /// </summary>
    const int DefaultIconSize = 18;
    const int MinIconSize = 16;

    /// <summary>
    /// How a toggle OSnap button looks. Checkbox uses plain check boxes
    /// instead of toggle buttons; Dynamic picks icon and text or icon only
    /// from the panel size.
    /// </summary>
    private enum OSnapButtonDisplay
    {
      Text,
      IconAndText,
      IconOnly,
      Dynamic,
      Checkbox
    }

    /// <summary>
    /// A single chevron instance, placed into each newly built layout; its Clicked shows the
    /// context menu for this panel.
    /// </summary>
    readonly ChevronDrawable Chevron = new ChevronDrawable( );

    // Settings at the last refresh; compared in OnSettingsSaved.
    private static (OSnapButtonDisplay, int, bool) g_last_settings;
    /// <summary>
    /// Its items are cleared and rebuilt on every opening for the current mode; its DataContext is
    /// the shared view model, so the menu items' bindings resolve against it.
    /// </summary>
    ContextMenu OsnapContextMenu { get; } = new ContextMenu( );

    // Cached per mode and icon size: each button's width with icon and
    // text, the widest of them and the natural row width.
    private (LayoutMode, int)? m_icon_metrics_key;
    private double m_icon_row_width;
    private double m_icon_widest_button;
    /// <summary>
    /// Null until EnsureIconMetrics first runs; its length is the item count of the measured mode.
    /// </summary>
    private double[] m_icon_button_widths;

    // This panel's controls and layout. Layout work is marked through
    // ViewModel.UiLayoutIsDirty and resolved in GetCurrentControlLayout.
    private Size m_control_size;
    /// <summary>
    /// Number of items in the mode last measured; ResolveOverflow divides it into grid rows.
    /// </summary>
    int m_item_count;
    // Content width to hold every control in ONE row, SPACING INCLUDED.
    double m_row_natural_width;
    /// <summary>
    /// True after the pointer enters the panel or a Shift control, false after it leaves the panel;
    /// ProcessKeyStates reads modifier keys only while it is set.
    /// </summary>
    private bool m_mouse_over;
    /// <summary>
    /// True from Opening to Closed; while set, leaving or clicking the panel does not send focus
    /// back to the main window.
    /// </summary>
    private bool m_context_menu_open;
    /// <summary>
    /// Set when ProcessKeyStates runs with the pointer outside; it then blocks key processing until
    /// the panel's MouseEnter clears it.
    /// </summary>
    private bool m_panel_out_of_focus;
    /// <summary>
    /// Re-entry guard for ProcessKeyStates.
    /// </summary>
    private bool m_processing_keys;
    /// <summary>
    /// Null until the first GetCurrentControlLayout, so the first pass always rebuilds even though
    /// the constructor already set a Content.
    /// </summary>
    private LayoutSignature? m_current_signature;
    // Whether the last built Content was the chevron alone (panel below 30 by 30).
    private bool m_current_chevron_only;
    /// <summary>
    /// Whether this panel's mouse handlers are attached; AnyPanelWatching reads it across all
    /// panels.
    /// </summary>
    private bool m_watching;
    /// <summary>
    /// Key of the last EnsureMetrics run: mode, toggle style, display and icon size; a match skips
    /// remeasuring.
    /// </summary>
    private (LayoutMode, bool, OSnapButtonDisplay, int)? m_metrics_key;
    // The panel's own display/stretch, from settings at the last layout pass.
    private OSnapButtonDisplay m_current_display;
    private bool m_current_stretch;

    /// <summary>
    /// Localized captions and tooltips, resolved once per panel instance; the _tt fields are
    /// tooltips, and the one-shot items reuse the normal captions with their own one-shot tooltips.
    /// </summary>
    private readonly string m_end = Localization.LocalizeString("End", 1124);
    private readonly string m_end_tt = Localization.LocalizeString("Endpoint object snap", 1125);
    private readonly string m_near = Localization.LocalizeString("Near", 1127);
    private readonly string m_near_tt = Localization.LocalizeString("Near to object snap", 1128);
    private readonly string m_os_end_tt = Localization.LocalizeString("One shot endpoint object snap", 1126);
    private readonly string m_os_near_tt = Localization.LocalizeString("One shot near to object snap", 1129);
    private readonly string m_point = Localization.LocalizeString("Point", 1130);
    private readonly string m_point_tt = Localization.LocalizeString("Point object snap", 1131);
    private readonly string m_cen = Localization.LocalizeString("Cen", 1136);
    private readonly string m_cen_tt = Localization.LocalizeString("Center object snap", 1137);
    private readonly string m_disable = Localization.LocalizeString("Disable", 1161);
    private readonly string m_disable_tt = Localization.LocalizeString("Disable object snaps", 1162);
    private readonly string m_int = Localization.LocalizeString("Int", 1139);
    private readonly string m_int_tt = Localization.LocalizeString("Intersection object snap", 1140);
    private readonly string m_knot = Localization.LocalizeString("Knot", 1151);
    private readonly string m_knot_tt = Localization.LocalizeString("Knot object snap", 1152);
    private readonly string m_mid = Localization.LocalizeString("Mid", 1133);
    private readonly string m_mid_tt = Localization.LocalizeString("Midpoint object snap", 1134);
    private readonly string m_os_along_l = Localization.LocalizeString("AlongL", 1171);
    private readonly string m_os_along_l_tt = Localization.LocalizeString("One shot along line", 1172);
    private readonly string m_os_along_p = Localization.LocalizeString("AlongP", 1173);
    private readonly string m_os_along_p_tt = Localization.LocalizeString("One shot along parallel", 1174);
    private readonly string m_os_between = Localization.LocalizeString("Between", 1159);
    private readonly string m_os_between_tt = Localization.LocalizeString("One shot between", 1160);
    private readonly string m_os_cen_tt = Localization.LocalizeString("One shot center object snap", 1138);
    private readonly string m_os_from_point = Localization.LocalizeString("From", 1165);
    private readonly string m_os_from_point_tt = Localization.LocalizeString("One shot from point", 1166);
    private readonly string m_os_int_tt = Localization.LocalizeString("One shot intersection object snap", 1141);
    private readonly string m_os_knot_tt = Localization.LocalizeString("One shot knot object snap", 1153);
    private readonly string m_os_mid_tt = Localization.LocalizeString("One shot midpoint object snap", 1135);
    private readonly string m_os_on_crv = Localization.LocalizeString("OnCrv", 1175);
    private readonly string m_os_on_crv_tt = Localization.LocalizeString("One shot on curve", 1176);
    private readonly string m_os_on_mesh = Localization.LocalizeString("OnMesh", 1181);
    private readonly string m_os_on_mesh_tt = Localization.LocalizeString("One shot on mesh", 1182);
    private readonly string m_os_on_poly_srf = Localization.LocalizeString("OnPSrf", 1179);
    private readonly string m_os_on_poly_srf_tt = Localization.LocalizeString("One shot on polysurface", 1180);
    private readonly string m_os_on_srf = Localization.LocalizeString("OnSrf", 1177);
    private readonly string m_os_on_srf_tt = Localization.LocalizeString("One shot on surface", 1178);
    private readonly string m_os_percent = Localization.LocalizeString("Percent", 1163);
    private readonly string m_os_percent_tt = Localization.LocalizeString("Percentage along curve", 1164);
    private readonly string m_os_perp_from = Localization.LocalizeString("PerpFrom", 1167);
    private readonly string m_os_perp_from_tt = Localization.LocalizeString("One shot perpendicular from", 1168);
    private readonly string m_os_perp_tt = Localization.LocalizeString("One shot perpendicular object snap", 1144);
    private readonly string m_os_persistent_on_crv = Localization.LocalizeString("POnCrv", 1183);
    private readonly string m_os_persistent_on_crv_tt = Localization.LocalizeString("Persistent on curve", 1184);
    private readonly string m_os_persistent_on_mesh = Localization.LocalizeString("POnMesh", 1189);
    private readonly string m_os_persistent_on_mesh_tt = Localization.LocalizeString("Persistent on mesh", 1190);
    private readonly string m_os_persistent_on_poly_srf = Localization.LocalizeString("POnPSrf", 1187);
    private readonly string m_os_persistent_on_poly_srf_tt = Localization.LocalizeString("Persistent on polysurface", 1188);
    private readonly string m_os_persistent_on_srf = Localization.LocalizeString("POnSrf", 1185);
    private readonly string m_os_persistent_on_srf_tt = Localization.LocalizeString("Persistent on surface", 1186);
    private readonly string m_os_point_tt = Localization.LocalizeString("One shot point object snap", 1132);
    private readonly string m_os_quad_tt = Localization.LocalizeString("One shot quadrant object snap", 1150);
    private readonly string m_os_tan_from = Localization.LocalizeString("TanFrom", 1169);
    private readonly string m_os_tan_from_tt = Localization.LocalizeString("One shot tangent from", 1170);
    private readonly string m_os_tan_tt = Localization.LocalizeString("One shot tangent object snap", 1147);
    private readonly string m_os_vertex_tt = Localization.LocalizeString("One shot polygon on mesh vertex object snap", 1156);
    private readonly string m_perp = Localization.LocalizeString("Perp", 1142);
    private readonly string m_perp_tt = Localization.LocalizeString("Perpendicular object snap", 1143);
    private readonly string m_project = Localization.LocalizeString("Project", 1157);
    private readonly string m_project_tt = Localization.LocalizeString("Project object snaps", 1158);
    private readonly string m_quad = Localization.LocalizeString("Quad", 1148);
    private readonly string m_quad_tt = Localization.LocalizeString("Quadrant object snap", 1149);
    private readonly string m_tan = Localization.LocalizeString("Tan", 1145);
    private readonly string m_tan_tt = Localization.LocalizeString("Tangent object snap", 1146);
    private readonly string m_vertex = Localization.LocalizeString("Vertex", 1154);
    private readonly string m_vertex_tt = Localization.LocalizeString("Polygon mesh vertex object snap", 1155);

    /// <summary>
    /// Order matters here: ResolveDisplay runs before EnsureMetrics, whose cache key and
    /// measurements use m_current_display, and both run before BuildGrid, which reads
    /// m_control_size and m_current_stretch. The first Content is a Normal grid without a chevron;
    /// the first layout pass replaces it because m_current_signature is still null.
    /// </summary>
    public OSnapPanel()
    {
      // Added here and removed in Dispose; RefreshOpenPanels and AnyPanelWatching walk this list.
      g_open_panels.Add(this);
      DataContext = ViewModel;
      SizeChanged += OSnapPanel_SizeChanged;
      // Grid padding to match the initial grid Content.
      Padding = GeometryPadding(LayoutGeometry.Grid);
      OsnapContextMenu.DataContext = DataContext;
      // Rebuilds the menu on every opening: the Shift flag is tested first, then the Persistent
      // flag, and otherwise the normal snaps are listed.
      OsnapContextMenu.Opening += (sender, e) =>
      {
        m_context_menu_open = true;
        if (ViewModel.OneShotFilterActive)
        {
          CreateOneShotContextMenu( );
          return;
        }
        if (ViewModel.OneShotPersistentActive)
        {
          CreateOneShotPersistentContextMenu( );
          return;
        }
        CreateNormalOSnapContextMenu( );
      };
      // Closing clears both one-shot flags and resets the view model's checks, then runs a layout
      // pass, which rebuilds only if the view model marked the layout dirty.
      OsnapContextMenu.Closed += (sender, e) =>
      {
        m_context_menu_open = false;
        if (ViewModel == null)
          return;
        ViewModel.OneShotFilterActive = false;
        ViewModel.OneShotPersistentActive = false;
        ViewModel.ResetChecks( );
        GetCurrentControlLayout( );
      };
      Chevron.Clicked += (sender, e) => OsnapContextMenu.Show(this);

      bool use_toggle = UseToggleButtons( );
      m_current_display = ResolveDisplay(LayoutMode.Normal, use_toggle);
      m_current_stretch = CurrentStretchButtons( );
      EnsureMetrics(LayoutMode.Normal, use_toggle);
      Content = BuildGrid(NormalItems, use_toggle, false);
      EnableEventWatchers( );
    }

    /// <summary>
    /// Removes the panel from g_open_panels so static refreshes and watcher counts no longer see
    /// it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      g_open_panels.Remove(this);
      base.Dispose(disposing);
    }

    public static Guid PanelId => typeof(OSnapPanel).GUID;

    /// <summary>
    /// Runs only once because of m_register: it records the current settings as the baseline for
    /// OnSettingsSaved, then subscribes to SettingsSaved.
    /// </summary>
    internal static void Register()
    {
      if (!m_register)
        return;
      Core.Register(typeof(OSnapPanel), Localization.LocalizeString("Osnap", 1192),
                    ResourceIds.StatusBarObjectSnapSvg, PanelType.System);
      g_last_settings = CurrentSettings( );
      RhinoApp.SettingsSaved += OnSettingsSaved;
      m_register = false;
    }

    /// <summary>
    /// Relative help path returned through IHelp.
    /// </summary>
    public string HelpUrl => "commands/osnap.htm";

    /// <summary>
    /// Keyboard.ModifiersChanged is static, so the handler is removed before it is added, which
    /// keeps one subscription per panel across repeated loads; OnUnLoad removes it. The dirty flag
    /// is set so the layout pass does not return early.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      Keyboard.ModifiersChanged -= Keyboard_ModifiersChanged;
      Keyboard.ModifiersChanged += Keyboard_ModifiersChanged;
      ViewModel.UiLayoutIsDirty = true;
      GetCurrentControlLayout( );
    }

    protected override void OnUnLoad(EventArgs e)
    {
      Keyboard.ModifiersChanged -= Keyboard_ModifiersChanged;
      base.OnUnLoad(e);
    }

    /// <summary>
    /// Reattaches the mouse handlers and marks the layout dirty; while the width is negative the
    /// pass is left for a later SizeChanged or other event.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      EnableEventWatchers( );
      ViewModel.UiLayoutIsDirty = true;
      if (Size.Width < 0)
        return;
      GetCurrentControlLayout( );
    }

    /// <summary>
    /// Only a plain Hide detaches the watchers; other hide reasons keep them.
    /// </summary>
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (reason == ShowPanelReason.Hide)
        DisableEventWatchers( );
    }

    /// <summary>
    /// Closing because a document closes keeps the watchers; any other close detaches them.
    /// </summary>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      if (!onCloseDocument)
        DisableEventWatchers( );
    }

    void Ctrl_MouseEnter(object sender, MouseEventArgs e)
    {
      m_mouse_over = true;
    }

    /// <summary>
    /// Same-size events return early; otherwise the shared dirty flag is set so
    /// GetCurrentControlLayout does not skip.
    /// </summary>
    void OSnapPanel_SizeChanged(object sender, EventArgs e)
    {
      if (m_last_size == Size)
        return;
      m_last_size = Size;
      ViewModel.UiLayoutIsDirty = true;
      GetCurrentControlLayout();
    }

    /// <summary>
    /// Attached only to Shift items: leaving the control unchecks it, and the two-way Checked
    /// binding writes that back to the view model.
    /// </summary>
    void Ctrl_MouseLeave(object sender, MouseEventArgs e)
    {
      if (sender is CheckBox cbx1)
        cbx1.Checked = false;
      if (sender is OSnapButtonToggle cbx2)
        cbx2.Checked = false;
    }

    /// <summary>
    /// Entering clears the out-of-focus block so ProcessKeyStates can run again, then syncs the
    /// mode with the modifiers held right now.
    /// </summary>
    void OSnapPanel_MouseEnter(object sender, MouseEventArgs e)
    {
      m_panel_out_of_focus = false;
      m_mouse_over = true;
      ProcessKeyStates( );
    }

    /// <summary>
    /// Leaving makes ProcessKeyStates clear the one-shot flags and set the out-of-focus block;
    /// keyboard focus then returns to the main window unless the context menu is open.
    /// </summary>
    void OSnapPanel_MouseLeave(object sender, MouseEventArgs e)
    {
      m_mouse_over = false;
      ProcessKeyStates( );

      if (HasFocus && !m_context_menu_open)
        RhinoApp.SetFocusToMainWindow( );
    }

    /// <summary>
    /// A click inside the panel hands focus back to the main window unless the context menu is
    /// open.
    /// </summary>
    void OSnapPanel_MouseUp(object sender, MouseEventArgs e)
    {
      if (!m_context_menu_open)
        RhinoApp.SetFocusToMainWindow( );
    }

    /// <summary>
    /// Fires on any modifier change while the panel is loaded; ProcessKeyStates decides whether it
    /// changes anything.
    /// </summary>
    void Keyboard_ModifiersChanged(object sender, EventArgs e)
    {
      ProcessKeyStates( );
    }

    void Disable_MouseDown(object sender, MouseEventArgs e)
    {
    }

    // Syncs the view model with the modifier keys and the mouse position,
    // and relayouts only when a view model change marked the panel dirty.
    private void ProcessKeyStates()
    {
      // Returns at once after the pointer has left (until MouseEnter) or while a call is already
      // running.
      if (m_panel_out_of_focus || m_processing_keys)
        return;
      m_processing_keys = true;

      // InGetPoint follows the active document and is forced false with no document; each view
      // model property here is written only when it differs from its current value.
      RhinoDoc rhino_doc = RhinoDoc.ActiveDoc;
      Keys keys = Keyboard.Modifiers;

      if (rhino_doc != null)
      {
        bool in_get_point = rhino_doc.InGetPoint;
        if (ViewModel.InGetPoint != in_get_point)
          ViewModel.InGetPoint = in_get_point;
      }
      else if (ViewModel.InGetPoint)
        ViewModel.InGetPoint = false;

      // With the pointer over the panel, one-shot controls are enabled only during a point pick,
      // Shift turns on the Shift set and Control or Application the Persistent set; both can be
      // on, and CurrentMode then chooses Persistent.
      if (m_mouse_over)
      {
        if (ViewModel.InCommandOneShotEnabled != ViewModel.InGetPoint)
          ViewModel.InCommandOneShotEnabled = ViewModel.InGetPoint;
        bool shift_active = (keys & Keys.Shift) != Keys.None
                         || (keys & Keys.LeftShift) != Keys.None
                         || (keys & Keys.RightShift) != Keys.None;
        bool persist_active = (keys & Keys.Control) != Keys.None
                           || (keys & Keys.Application) != Keys.None;
        if (ViewModel.OneShotFilterActive != shift_active)
          ViewModel.OneShotFilterActive = shift_active;
        if (ViewModel.OneShotPersistentActive != persist_active)
          ViewModel.OneShotPersistentActive = persist_active;

        if (persist_active || shift_active)
        {
          // Walks the Keys enum, skipping values with any bit in 0xF000 and None; the first
          // remaining value that shares a bit with the held modifiers sends focus to the main
          // window and ends the walk.
          foreach (Keys key in Enum.GetValues(typeof(Keys)))
          {
            int key_mask = (int)key;
            if ((key_mask & 0xF000) != 0)
              continue; // platform modifier groups
            if (key_mask == 0)
              continue; // Keys.None
            if ((keys & key) == 0)
              continue;

            RhinoApp.SetFocusToMainWindow( );
            m_processing_keys = false; // no more keys after a focus switch
            break;
          }
        }
      }
      else
      {
        // Pointer outside: every one-shot flag is cleared, and further calls are blocked until the
        // panel's MouseEnter.
        if (ViewModel.OneShotFilterActive)
          ViewModel.OneShotFilterActive = false;
        if (ViewModel.OneShotPersistentActive)
          ViewModel.OneShotPersistentActive = false;
        if (ViewModel.InCommandOneShotEnabled)
          ViewModel.InCommandOneShotEnabled = false;
        m_panel_out_of_focus = true;
      }

      // Only a view model change that set the dirty flag leads to a layout pass here.
      if (ViewModel.UiLayoutIsDirty)
        GetCurrentControlLayout( );

      m_processing_keys = false;
    }

    /// <summary>
    /// Removing before adding means repeated calls from the constructor and PanelShown never attach
    /// a handler twice; the shared view model is then asked to watch as well.
    /// </summary>
    private void EnableEventWatchers()
    {
      MouseEnter -= OSnapPanel_MouseEnter;
      MouseEnter += OSnapPanel_MouseEnter;
      MouseLeave -= OSnapPanel_MouseLeave;
      MouseLeave += OSnapPanel_MouseLeave;
      MouseUp -= OSnapPanel_MouseUp;
      MouseUp += OSnapPanel_MouseUp;
      m_watching = true;
      ViewModel.EnableEventWatchers( );
    }

    // The view model stops watching only when no open panel watches.
    private void DisableEventWatchers()
    {
      MouseEnter -= OSnapPanel_MouseEnter;
      MouseLeave -= OSnapPanel_MouseLeave;
      MouseUp -= OSnapPanel_MouseUp;
      // Cleared before AnyPanelWatching runs so this panel does not count itself.
      m_watching = false;
      if (!AnyPanelWatching( ))
        ViewModel.DisableEventWatchers( );
    }

    // True when any open panel still watches the view model.
    private static bool AnyPanelWatching()
    {
      foreach (OSnapPanel panel in g_open_panels)
        if (panel.m_watching)
          return true;
      return false;
    }

    /// <summary>
    /// The single layout pass. It returns while the shared dirty flag is clear; otherwise it
    /// resolves mode, display, stretch, metrics, geometry, overflow and chevron side in that order,
    /// because each later step reads what the earlier ones computed. Content is rebuilt only when
    /// the signature or chevron-only state differs from the last build, and the dirty flag is
    /// cleared on both paths.
    /// </summary>
    private void GetCurrentControlLayout()
    {
      if (!ViewModel.UiLayoutIsDirty)
        return;

      bool use_toggle = UseToggleButtons( );
      LayoutMode mode = CurrentMode( );
      m_current_display = ResolveDisplay(mode, use_toggle);
      m_current_stretch = CurrentStretchButtons( );
      EnsureMetrics(mode, use_toggle); // tells us what the control widths are.
      LayoutGeometry geometry = ResolveGeometry( );
      bool overflow = ResolveOverflow(geometry, use_toggle);
      // Placement matters only when overflowing: a row always puts the chevron on the right, and a
      // grid asks GridChevronOnRight.
      bool chevron_right = overflow
                        && (geometry == LayoutGeometry.Row
                            || GridChevronOnRight(use_toggle));

      LayoutSignature signature = new LayoutSignature(use_toggle, mode,
                          geometry, overflow, chevron_right,
                          (int)m_current_display,
                          CurrentIconSize( ),
                          m_current_stretch);
      // Below 30 by 30 both builders return only the chevron; this state is compared as well
      // because the signature does not hold the size.
      bool chevron_only = Size.Width < 30 && Size.Height < 30;
      if (Content != null
        && m_current_signature.HasValue
        && m_current_signature.Value.Equals(signature)
        && m_current_chevron_only == chevron_only)
      {
        ViewModel.UiLayoutIsDirty = false;
        return; // Nothing to change. We display nicely already.
      }

      // ItemsForMode builds fresh item lists, so every rebuild creates new controls and new
      // bindings.
      List<OSnapItem> items = ItemsForMode(mode);
      Content = geometry == LayoutGeometry.Row
        ? (Control)BuildHorizontalRow(items, use_toggle, overflow)
        : BuildGrid(items, use_toggle, overflow);
      // Row padding is 2 above and below with none at the sides; grid padding is 4 all round.
      Padding = GeometryPadding(geometry);
      m_current_signature = signature;
      m_current_chevron_only = chevron_only;
      ViewModel.UiLayoutIsDirty = false;
    }

    /// <summary>
    /// Persistent wins when both flags are set.
    /// </summary>
    private LayoutMode CurrentMode()
    {
      if (ViewModel.OneShotPersistentActive)
        return LayoutMode.Persistent;
      if (ViewModel.OneShotFilterActive)
        return LayoutMode.Shift;
      return LayoutMode.Normal;
    }

    // Called when the panel's settings are saved.
    public static void RefreshOpenPanels()
    {
      foreach (OSnapPanel panel in g_open_panels.ToArray())
      {
        ViewModel.UiLayoutIsDirty = true;
        panel.GetCurrentControlLayout( );
        panel.Invalidate(true);
      }
    }

    /// <summary>
    /// Every display other than Checkbox uses toggle buttons.
    /// </summary>
    private bool UseToggleButtons() => DisplaySetting( ) != OSnapButtonDisplay.Checkbox;

    // Clamped to [MinIconSize, 32]; an out-of-range stored value is rewritten.
    private static int CurrentIconSize()
    {
      // Example: a stored 40 becomes 32 and a stored 10 becomes 16, each written back; 18 is kept
      // as is, and with nothing stored the default 18 is returned.
      int stored = PersistentSettings.RhinoAppSettings.GetInteger(OSnapIconSizeKey, DefaultIconSize);
      int icon_size = Math.Max(MinIconSize, Math.Min(32, stored));
      if (icon_size != stored)
        PersistentSettings.RhinoAppSettings.SetInteger(OSnapIconSizeKey, icon_size);
      return icon_size;
    }

    /// <summary>
    /// Defaults to true when nothing is stored.
    /// </summary>
    private static bool CurrentStretchButtons()
      => PersistentSettings.RhinoAppSettings.GetBool(OSnapStretchButtonsKey, true);

    // An undefined stored value is reset to Dynamic.
    private static OSnapButtonDisplay DisplaySetting()
    {
      OSnapButtonDisplay display = PersistentSettings.RhinoAppSettings.GetEnumValue(OSnapButtonDisplayKey, OSnapButtonDisplay.Dynamic);
      // A value that is not one of the five members is replaced by Dynamic in storage and returned
      // as Dynamic.
      if (Enum.IsDefined(typeof(OSnapButtonDisplay), display))
        return display;
      PersistentSettings.RhinoAppSettings.SetEnumValue(OSnapButtonDisplayKey, OSnapButtonDisplay.Dynamic);
      return OSnapButtonDisplay.Dynamic;
    }

    /// <summary>
    /// The tuple OnSettingsSaved compares; only these three settings lead to a refresh.
    /// </summary>
    private static (OSnapButtonDisplay, int, bool) CurrentSettings()
      => (DisplaySetting( ), CurrentIconSize( ), CurrentStretchButtons( ));

    /// <summary>
    /// Runs on every settings save; tuple equality filters out saves that did not change display,
    /// icon size or stretch, so panels rebuild only on a real change.
    /// </summary>
    private static void OnSettingsSaved(object sender, PersistentSettingsSavedEventArgs e)
    {
      (OSnapButtonDisplay, int, bool) settings = CurrentSettings( );
      if (settings == g_last_settings)
        return;
      g_last_settings = settings;
      RefreshOpenPanels( );
    }

    /// <summary>
    /// Check boxes always use Text, and a stored display other than Dynamic is returned as is.
    /// Dynamic gives IconAndText when the natural icon-and-text row fits the width. Otherwise a
    /// strip under 40 high needs three quarters of the buttons to fit in one row, and a taller
    /// panel needs the widest button plus 4 to fit inside the grid padding: at 200 wide, 192
    /// remain, so the widest button may be at most 188.
    /// </summary>
    OSnapButtonDisplay ResolveDisplay(LayoutMode mode, bool toggle)
    {
      if (!toggle)
        return OSnapButtonDisplay.Text; // Only Toggle style buttons use other displays...
      OSnapButtonDisplay stored = DisplaySetting( );
      if (stored != OSnapButtonDisplay.Dynamic)
        return stored; // forced display wins, no measuring needed.

      EnsureIconMetrics(mode);
      int count = m_icon_button_widths.Length;

      // Everything fits in one row with icon and text.
      if (Size.Width >= m_icon_row_width)
        return OSnapButtonDisplay.IconAndText;

      // A flat strip: count the icon and text buttons that fit in one row.
      if (Size.Height < 40)
      {
        // The icon size plus 8 is held back from the width before counting. Example with 13 items
        // and icon 18: 26 px are subtracted, then 9 fitting buttons give 36 < 39, so IconOnly,
        // while 10 give 40, so IconAndText.
        int fits = IconTextButtonsThatFit(mode,
                                          Size.Width - (CurrentIconSize( ) + 8));
        if (fits * 4 < count * 3)
          return OSnapButtonDisplay.IconOnly; // Less than 75% caption fit means we go icon_only.
        return OSnapButtonDisplay.IconAndText;
      }
      // A grid: the widest button must fit the panel width.
      else if (Size.Width - GeometryPadding(LayoutGeometry.Grid).Horizontal
               >= m_icon_widest_button + 4)
        return OSnapButtonDisplay.IconAndText;
      // The widest caption does not fit: icon-only.
      return OSnapButtonDisplay.IconOnly;
    }

    // Cached per mode and icon size: MeasureString runs for every item.
    private void EnsureIconMetrics(LayoutMode mode)
    {
      // Every button is measured as it would look with icon and text, whatever the current
      // display: text width, plus icon size and 4 when the item has an icon or glyph, plus 8.
      // Example: text 30 and icon 18 give 30 + 22 + 8 = 60; with 13 items the row adds 12 gaps of
      // 4, so 48.
      int icon_size = CurrentIconSize( );
      (LayoutMode, int) key = (mode, icon_size);
      if (m_icon_metrics_key.HasValue
        && m_icon_metrics_key.Value == key
        && m_icon_button_widths != null)
        return;

      // Uses the toggle-button font, since only toggle buttons reach the Dynamic measuring in
      // ResolveDisplay.
      Font font = OSnapButtonToggle.GetFont(true);
      List<OSnapItem> items = ItemsForMode(mode);
      double[] widths = new double[items.Count];
      double widest = 0;
      double total = 0;
      for (int idx = 0; idx < items.Count; idx++)
      {
        double natural = font.MeasureString(items[idx].Text).Width
                       + (HasIcon(items[idx]) ? icon_size + 4 : 0) + 8;
        widths[idx] = natural;
        total += natural;
        if (natural > widest)
          widest = natural;
      }
      m_icon_button_widths = widths;
      m_icon_widest_button = widest;
      // Natural total: button widths plus 4 px between buttons.
      m_icon_row_width = total + 4 * Math.Max(0, widths.Length - 1);
      // The key is stored together with the three results, so the next call with the same mode and
      // icon size returns early.
      m_icon_metrics_key = key;
    }

    // How many icon and text buttons fit in one row of the given width.
    private int IconTextButtonsThatFit(LayoutMode mode, double availWidth)
    {
      // Greedy from the first item in list order: a button counts only if it and every button
      // before it fit. Example: widths 60, 50, 70 in 120 px give 60, then 60 + 4 + 50 = 114, then
      // 188 > 120, so 2.
      EnsureIconMetrics(mode);
      int fits = 0;
      double used = 0;
      foreach (double width in m_icon_button_widths)
      {
        double next = used + (fits == 0 ? 0 : 4) + width;
        if (next > availWidth)
          break;
        used = next;
        fits++;
      }
      return fits;
    }

    // Natural width of a single button for the given display.
    private static int NaturalButtonWidth(OSnapItem item,
                                          OSnapButtonDisplay display,
                                          int iconPx)
    {
      // The content width EnsureMetrics uses, plus 8 and rounded up: IconOnly with an 18 px icon
      // gives 26, and Text gives the caption width plus 8. A glyph-only item counts as having an
      // icon here.
      Font font = OSnapButtonToggle.GetFont(true);
      bool hasIcon = display != OSnapButtonDisplay.Text && HasIcon(item);
      bool showText = !hasIcon || display != OSnapButtonDisplay.IconOnly;
      float width = (showText ? font.MeasureString(item.Text).Width : 0)
                  + (hasIcon ? iconPx : 0)
                  + (hasIcon && showText ? 4 : 0) + 8;
      return (int)Math.Ceiling(width);
    }

    /// <summary>
    /// Null for a null or empty id; otherwise the icon set is asked for a square image px by px.
    /// </summary>
    private static Image LoadOSnapIcon(string resourceId, int px)
      => string.IsNullOrEmpty(resourceId)
      ? null : Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resourceId, new Size(px, px));

    /// <summary>
    /// Measures one mode's items once per key of mode, toggle style, display and icon size, and
    /// stores the uniform control size, item count and natural one-row width that ResolveGeometry,
    /// ResolveOverflow and the builders read. It uses m_current_display, so ResolveDisplay must run
    /// first. A zero control width forces a remeasure even when the key matches.
    /// </summary>
    void EnsureMetrics(LayoutMode mode, bool toggle)
    {
      OSnapButtonDisplay display = m_current_display;
      int icon_size = CurrentIconSize( );
      (LayoutMode, bool, OSnapButtonDisplay, int) key
        = (mode, toggle, display, icon_size);
      if (m_metrics_key.HasValue && m_metrics_key.Value == key
        && m_control_size.Width > 0)
        return;

      List<OSnapItem> items = ItemsForMode(mode);
      m_item_count = items.Count;
      double widest_content = 0, text_height = 0, row_controls = 0;
      bool any_icon = false;

      // Local function so toggle and check box mode share one loop with their own font. Content
      // width is the caption, the icon, or both with 4 between them; a toggle adds 8 to the row
      // total, a check box adds its text height plus 10.
      void Measure(Font font)
      {
        foreach (OSnapItem item in items)
        {
          SizeF text = font.MeasureString(item.Text);
          if (text.Height > text_height) text_height = text.Height;
          bool hasIcon = display != OSnapButtonDisplay.Text
                      && HasIcon(item);
          if (hasIcon) any_icon = true;
          bool showText = !hasIcon || display != OSnapButtonDisplay.IconOnly;
          float width = (showText ? text.Width : 0)
                      + (hasIcon ? icon_size : 0)
                      + (hasIcon && showText ? 4 : 0); // content width: icon + text + 4 between them
          if (width > widest_content) widest_content = width;
          row_controls += toggle
                        ? width + 8
                        : width + text.Height + 10;
        }
      }

      // A throwaway check box supplies the check box font and is disposed after measuring.
      if (toggle)
        Measure(OSnapButtonToggle.GetFont(true));
      else using (var sample = new OSnapCheckBox { Text = "Test" })
        Measure(sample.Font);

      // Height is at least 18 and at least the tallest caption, and with any icon shown at least
      // icon + 2. Example: text 15 high and icon 18 give 20, and a toggle with widest content 60
      // measures 64 by 20.
      int height = Math.Max(DefaultIconSize, (int)Math.Max(text_height,
                     any_icon ? icon_size + 2 : 0));
      m_control_size = toggle
        ? new Size((int)(widest_content + 4), height)
        : new Size((int)(widest_content + text_height + 10), (int)text_height);

      // The gaps match the TableLayout spacing in BuildHorizontalRow. Example: 13 toggle buttons
      // add 12 × 4 = 48 to the summed widths.
      int gap = toggle ? 4 : 8;
      m_row_natural_width = row_controls + gap * Math.Max(0, m_item_count - 1);

      m_metrics_key = key;
    }

    /// <summary>
    /// A glyph alone counts as an icon.
    /// </summary>
    private static bool HasIcon(OSnapItem item)
    {
      return !string.IsNullOrEmpty(item.IconResourceId)
          || !string.IsNullOrEmpty(item.IconGlyph);
    }

    /// <summary>
    /// Each call returns a newly built list, because the item properties construct theirs on every
    /// read.
    /// </summary>
    private List<OSnapItem> ItemsForMode(LayoutMode mode)
    {
      switch (mode)
      {
        case LayoutMode.Shift:
          return ShiftItems;
        case LayoutMode.Persistent:
          return PersistentItems;
        default:
          return NormalItems;
      }
    }

    /// <summary>
    /// Thirteen items for Normal mode; every one but Disable takes Enabled from
    /// CheckBoxEnabledState, only Project and Disable carry an Id, and Vertex nudges its icon by
    /// 0.11 of the icon size.
    /// </summary>
    List<OSnapItem> NormalItems
    {
      get
      {
        List<OSnapItem> items = new List<OSnapItem>
        {
          new OSnapItem { Text = m_end, ToolTip = m_end_tt, Mode = OsnapModes.End,
            Checked = m => m.End, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_EndSnapSvg, IconResourceIdDisabled = ResourceIds.Svg_EndSnapGraySvg },
          new OSnapItem { Text = m_near, ToolTip = m_near_tt, Mode = OsnapModes.Near,
            Checked = m => m.Near, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OSnapNearSvg, IconResourceIdDisabled = ResourceIds.Svg_OSnapNearGraySvg },
          new OSnapItem { Text = m_point, ToolTip = m_point_tt, Mode = OsnapModes.Point,
              Checked = m => m.Point, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OsnapPointSnapSvg, IconResourceIdDisabled = ResourceIds.Svg_OsnapPointSnapGraySvg },
          new OSnapItem { Text = m_mid, ToolTip = m_mid_tt, Mode = OsnapModes.Midpoint,
              Checked = m => m.Mid, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OsnapMidpointSvg, IconResourceIdDisabled = ResourceIds.Svg_OsnapMidpointGraySvg },
          new OSnapItem { Text = m_cen, ToolTip = m_cen_tt, Mode = OsnapModes.Center,
              Checked = m => m.Cen, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_CenterSnapSvg, IconResourceIdDisabled = ResourceIds.Svg_CenterSnapGraySvg },
          new OSnapItem { Text = m_int, ToolTip = m_int_tt, Mode = OsnapModes.Intersection,
              Checked = m => m.Intersect, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_IntersectionSnapSvg, IconResourceIdDisabled = ResourceIds.Svg_IntersectionSnapGraySvg },
          new OSnapItem { Text = m_perp, ToolTip = m_perp_tt, Mode = OsnapModes.Perpendicular,
              Checked = m => m.Perp, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OsnapPerpendicularToSvg, IconResourceIdDisabled = ResourceIds.Svg_OsnapPerpendicularToGraySvg },
          new OSnapItem { Text = m_tan, ToolTip = m_tan_tt, Mode = OsnapModes.Tangent,
              Checked = m => m.Tan, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OsnapTangentToSvg, IconResourceIdDisabled = ResourceIds.Svg_OsnapTangentToGraySvg },
          new OSnapItem { Text = m_quad, ToolTip = m_quad_tt, Mode = OsnapModes.Quadrant,
              Checked = m => m.Quad, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OsnapQuadrantSvg, IconResourceIdDisabled = ResourceIds.Svg_OsnapQuadrantGraySvg },
          new OSnapItem { Text = m_knot, ToolTip = m_knot_tt, Mode = OsnapModes.Knot,
              Checked = m => m.Knot, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OSnapKnotSvg, IconResourceIdDisabled = ResourceIds.Svg_OSnapKnotGraySvg },
          new OSnapItem { Text = m_vertex, ToolTip = m_vertex_tt, Mode = OsnapModes.Vertex,
              Checked = m => m.Vertex, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_OSnapVertexSvg, IconResourceIdDisabled = ResourceIds.Svg_OSnapVertexGraySvg, IconNudge = 0.11f },
          new OSnapItem { Text = m_project, ToolTip = m_project_tt, Id = "project",
              Checked = m => m.Project, Enabled = m => m.CheckBoxEnabledState,
            IconResourceId = ResourceIds.Svg_ToggleProjectToCPlaneSvg, IconResourceIdDisabled = ResourceIds.Svg_ToggleProjectToCPlaneGraySvg },
          new OSnapItem { Text = m_disable, ToolTip = m_disable_tt, Id = "disable",
              Checked = m => m.Disable, HandlesDisableRightClick = true,
              IconResourceId = ResourceIds.ObjectSnapDisableEnableObjectSnapSvg }
        };

        return items;
      }
    }

    // Items shown while Ctrl (Cmd) is held.
    List<OSnapItem> PersistentItems
    {
      // Thirteen items, all enabled by InCommandOneShotEnabled and none with a Mode, Id or
      // disabled icon; each On item and its POn counterpart share one icon.
      get
      {
        List<OSnapItem> items = new List<OSnapItem>
        {
          new OSnapItem { Text = m_os_from_point, ToolTip = m_os_from_point_tt,
            Checked = m => m.From, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.ObjectSnapOSnapFromSvg },
          new OSnapItem { Text = m_os_perp_from, ToolTip = m_os_perp_from_tt,
            Checked = m => m.PerpFrom, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OsnapPerpendicularFromSvg },
          new OSnapItem { Text = m_os_tan_from, ToolTip = m_os_tan_from_tt,
            Checked = m => m.TanFrom, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OsnapTangentFromSvg },
          new OSnapItem { Text = m_os_along_l, ToolTip = m_os_along_l_tt,
            Checked = m => m.AlongL, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OsnapAlongLineSvg },
          new OSnapItem { Text = m_os_along_p, ToolTip = m_os_along_p_tt,
            Checked = m => m.AlongP, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OSnapAlongParallelSvg },
          new OSnapItem { Text = m_os_on_crv, ToolTip = m_os_on_crv_tt,
            Checked = m => m.OnCrv, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OSnapOnCurveSvg },
          new OSnapItem { Text = m_os_on_srf, ToolTip = m_os_on_srf_tt,
            Checked = m => m.OnSrf, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OSnapOnSurfaceSvg },
          new OSnapItem { Text = m_os_on_poly_srf, ToolTip = m_os_on_poly_srf_tt,
            Checked = m => m.OnPSrf, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OSnapOnPOlySurfaceSvg },
          new OSnapItem { Text = m_os_on_mesh, ToolTip = m_os_on_mesh_tt,
            Checked = m => m.OnMesh, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_SnapToMeshObjectSvg },
          new OSnapItem { Text = m_os_persistent_on_crv, ToolTip = m_os_persistent_on_crv_tt,
            Checked = m => m.POnCrv, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OSnapOnCurveSvg },
          new OSnapItem { Text = m_os_persistent_on_srf, ToolTip = m_os_persistent_on_srf_tt,
            Checked = m => m.POnSrf, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OSnapOnSurfaceSvg },
          new OSnapItem { Text = m_os_persistent_on_poly_srf, ToolTip = m_os_persistent_on_poly_srf_tt,
            Checked = m => m.POnPSrf, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_OSnapOnPOlySurfaceSvg },
          new OSnapItem { Text = m_os_persistent_on_mesh, ToolTip = m_os_persistent_on_mesh_tt,
            Checked = m => m.POnMesh, Enabled = m => m.InCommandOneShotEnabled,
            IconResourceId = ResourceIds.Svg_SnapToMeshObjectSvg }
        };
        return items;
      }
    }

    // Items shown while Shift is held: one-shot snaps.
    List<OSnapItem> ShiftItems
    {
      // Thirteen one-shot items, all unchecked on mouse leave and enabled by
      // InCommandOneShotEnabled; Percent has no icon resource and draws the % glyph instead.
      get
      {
        List<OSnapItem> items = new List<OSnapItem>
        {
          new OSnapItem { Text = m_end, ToolTip = m_os_end_tt, Checked = m => m.EndShift, Enabled = m => m.InCommandOneShotEnabled,
            UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_EndSnapSvg },
          new OSnapItem { Text = m_near, ToolTip = m_os_near_tt, Checked = m => m.NearShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_OSnapNearSvg },
          new OSnapItem { Text = m_point, ToolTip = m_os_point_tt, Checked = m => m.PointShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_OsnapPointSnapSvg },
          new OSnapItem { Text = m_mid, ToolTip = m_os_mid_tt, Checked = m => m.MidShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_OsnapMidpointSvg },
          new OSnapItem { Text = m_cen, ToolTip = m_os_cen_tt, Checked = m => m.CenShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_CenterSnapSvg },
          new OSnapItem { Text = m_int, ToolTip = m_os_int_tt, Checked = m => m.IntersectShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_IntersectionSnapSvg },
          new OSnapItem { Text = m_perp, ToolTip = m_os_perp_tt, Checked = m => m.PerpShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_OsnapPerpendicularToSvg },
          new OSnapItem { Text = m_tan, ToolTip = m_os_tan_tt, Checked = m => m.TanShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_OsnapTangentToSvg },
          new OSnapItem { Text = m_quad, ToolTip = m_os_quad_tt, Checked = m => m.QuadShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_OsnapQuadrantSvg },
          new OSnapItem { Text = m_knot, ToolTip = m_os_knot_tt, Checked = m => m.KnotShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconResourceId = ResourceIds.Svg_OSnapKnotSvg },
          new OSnapItem { Text = m_vertex, ToolTip = m_os_vertex_tt,
              Checked = m => m.VertexShift, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true,
              IconResourceId = ResourceIds.Svg_OSnapVertexSvg, IconNudge = 0.11f },
          new OSnapItem { Text = m_os_between, ToolTip = m_os_between_tt,
              Checked = m => m.Between, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true,
              IconResourceId = ResourceIds.Svg_OsnapBetweenSvg },
          new OSnapItem { Text = m_os_percent, ToolTip = m_os_percent_tt,
              Checked = m => m.Percent, Enabled = m => m.InCommandOneShotEnabled,
              UncheckOnMouseLeave = true, IconGlyph = "%" }
        };
        return items;
      }
    }

    // Creates the toggle button or check box for one snap item.
    private Control CreateSnapControl(OSnapItem item, bool toggle, bool uniformSize = true)
    {
      // Toggle buttons get icons, size and alignment from the current display, while check boxes
      // get only caption, tooltip and bindings; either way the item's Id, mouse handlers and
      // keystroke forwarding are applied afterwards.
      Control control;
      if (toggle)
      {
        var btn = new OSnapButtonToggle
        {
          Text = item.Text,
          ToolTip = item.ToolTip,
          OSnapMode = item.Mode
        };
        OSnapButtonDisplay display = m_current_display;
        int iconPx = CurrentIconSize( );

        // In Text display no image is loaded; otherwise a missing image lets the glyph take its
        // place.
        Image icon = display != OSnapButtonDisplay.Text
          ? LoadOSnapIcon(item.IconResourceId, iconPx) : null;
        Image disabledIcon = display != OSnapButtonDisplay.Text
          ? LoadOSnapIcon(item.IconResourceIdDisabled, iconPx) : null;
        // IconGlyph stands in for an absent icon.
        string glyph = display != OSnapButtonDisplay.Text && icon == null
          ? item.IconGlyph : null;
        btn.Icon = icon;
        btn.IconResourceId = icon != null ? item.IconResourceId : null;
        btn.DisabledIcon = disabledIcon;
        btn.DisabledIconResourceId = disabledIcon != null
                                   ? item.IconResourceIdDisabled : null;
        btn.IconGlyph = glyph;
        // The nudge applies only to a loaded image, never to a glyph.
        btn.IconOffsetX = icon != null ? item.IconNudge * iconPx : 0;
        btn.IconSize = iconPx;
        // IconOnly hides the caption only when an image or glyph is actually shown, so an item
        // with neither still shows its text.
        bool hasIcon = icon != null || !string.IsNullOrEmpty(glyph);
        btn.ShowText = !hasIcon || display != OSnapButtonDisplay.IconOnly;

        // In one row the control is its own natural width; in the grid
        // every control has the uniform control size.
        btn.Size = uniformSize
          ? m_control_size
          : new Size(NaturalButtonWidth(item, display, iconPx),
                     m_control_size.Height);
        // Grid buttons with icons get a value 4 narrower than the control, never below 0; Text
        // buttons and row buttons get 0.
        btn.AlignBlockWidth = uniformSize && display != OSnapButtonDisplay.Text
          ? Math.Max(0,m_control_size.Width -4)
          : 0;

        // Checked is bound both ways, so a click writes the snap back to the view model.
        btn.BindDataContext(c => c.Checked, item.Checked, DualBindingMode.TwoWay);
        // Disable has no Enabled expression and stays unbound.
        if (item.Enabled != null)
          btn.BindDataContext(c => c.Enabled, item.Enabled, DualBindingMode.OneWay);
        btn.CanFocus = true;
        control = btn;
      }
      else
      {
        var cb = new OSnapCheckBox
        {
          Text = item.Text,
          ToolTip = item.ToolTip,
          OSnapMode = item.Mode
        };
        cb.BindDataContext(c => c.Checked, item.Checked, DualBindingMode.TwoWay);
        if (item.Enabled != null)
          cb.BindDataContext(c => c.Enabled, item.Enabled, DualBindingMode.OneWay);
        control = cb;
      }

      if (!string.IsNullOrEmpty(item.Id))
        control.ID = item.Id;
      if (item.HandlesDisableRightClick)
        control.MouseDown += Disable_MouseDown;
      // Removing before adding keeps one handler per control even if this runs twice on the same
      // control.
      if (item.UncheckOnMouseLeave)
      {
        control.MouseLeave -= Ctrl_MouseLeave;
        control.MouseLeave += Ctrl_MouseLeave;

        control.MouseEnter -= Ctrl_MouseEnter;
        control.MouseEnter += Ctrl_MouseEnter;
      }
      ForwardKeystrokesToCommandLine(control);
      return control;
    }

    // Keys typed while a snap control has focus go back to the main window
    // and its command line.
    private static void ForwardKeystrokesToCommandLine(Control control)
    {
      // Modifier presses return early so they stay with the panel, where ModifiersChanged switches
      // the mode. Any other key sends focus to the main window, and a character key is also sent
      // on as a keystroke and marked handled; a non-character key only moves focus.
      control.KeyDown += (sender, e) =>
      {
        switch (e.Key)
        {
          // Modifier keys alone only switch the panel's mode.
          case Keys.LeftShift:
          case Keys.RightShift:
          case Keys.LeftControl:
          case Keys.RightControl:
          case Keys.Shift:
          case Keys.Control:
          case Keys.Application:
            return;
        }
        RhinoApp.SetFocusToMainWindow( );

        if (e.IsChar)
        {
          RhinoApp.SendKeystrokes(e.KeyChar.ToString( ), false);
          e.Handled = true;
        }
      };
    }

    // One row of natural-width controls, the chevron on the right when it overflows.
    private TableLayout BuildHorizontalRow(List<OSnapItem> items, bool toggle, bool overflow)
    {
      // Spacing 4 between toggles and 8 between check boxes, the same gaps EnsureMetrics adds to
      // the natural row width.
      var layout = new TableLayout { Spacing = new Size(toggle ? 4 : 8, 0), Padding = new Padding(0) };
      var row = new TableRow( );
      // Row controls take their natural widths rather than the uniform size.
      foreach (OSnapItem item in items)
        row.Cells.Add(new TableCell(CreateSnapControl(item, toggle, false), false));
      // A trailing width-scaling cell takes spare width, and the second row with an empty label
      // takes spare height, so the controls stay at the top left.
      row.Cells.Add(new TableCell { ScaleWidth = true });
      layout.Rows.Add(row);
      layout.Rows.Add(new TableRow(new TableCell(new Label( ), false)) { ScaleHeight = true });
      // The controls above are built but dropped when the panel is under 30 by 30.
      if (Size.Width < 30 && Size.Height < 30)
        return ChevronOnly( );
      if (!overflow)
        return layout;
      // An overflowing row always puts the chevron on the right.
      return WithChevron(layout, true);
    }

    // A grid of uniform controls.
    private TableLayout BuildGrid(List<OSnapItem> items, bool toggle, bool overflow)
    {
      var layout = new TableLayout { Spacing = new Size(0, 0), Padding = new Padding(0) };
      // Every item gets m_control_size, and stretching follows the saved setting. For toggles the
      // item padding adds 2 at each side and 4 below, the same 4 that ResolveOverflow and
      // GridChevronOnRight add to each cell's width and height.
      var grid = new Rhino.UI.Controls.ControlGridLayout
      {
        ItemSize = m_control_size,
        ItemPadding = toggle ? new Padding(2, 0, 2, 4) : new Padding(0),
        StretchItemsToWidth = m_current_stretch,
        Style = "mac-clip-bounds"
      };
      foreach (OSnapItem item in items)
        grid.Items.Add(CreateSnapControl(item, toggle, true));
      layout.Rows.Add(new TableRow(new TableCell(grid, true)) { ScaleHeight = true });
      if (Size.Width < 30 && Size.Height < 30)
        return ChevronOnly( );
      if (!overflow)
        return layout;
      return WithChevron(layout, GridChevronOnRight(toggle));
    }

    // Too small for any control: only the chevron in the top right corner.
    private TableLayout ChevronOnly()
    {
      // An empty width-scaling cell pushes the chevron to the right of the first row, and a
      // height-scaling second row keeps it at the top.
      var layout = new TableLayout( );
      layout.Rows.Add(new TableRow(new TableCell { ScaleWidth = true }, new TableCell(Chevron, false)));
      layout.Rows.Add(new TableRow(new TableCell( ), new TableCell( )) { ScaleHeight = true });
      return layout;
    }

    // The chevron right of the body (top aligned) or below it (right aligned).
    private TableLayout WithChevron(TableLayout body, bool horizontal)
    {
      // With horizontal true the body fills the left cell and the chevron heads a right column
      // with a filler below; with false the body takes the height and a bottom row pushes the
      // chevron to the right.
      var layout = new TableLayout { Padding = new Padding(0), Spacing = new Size(0, 0) };
      if (horizontal)
      {
        body.Style = "mac-clip-bounds";
        var column = new TableLayout { Padding = new Padding(0), Spacing = new Size(0, 0) };
        column.Rows.Add(new TableRow(new TableCell(Chevron, false)));
        column.Rows.Add(new TableRow(new TableCell( )) { ScaleHeight = true });
        layout.Rows.Add(new TableRow(new TableCell(body, true), new TableCell(column, false)));
      }
      else
      {
        var row = new TableLayout { Padding = new Padding(0), Spacing = new Size(0, 0) };
        row.Rows.Add(new TableRow(new TableCell { ScaleWidth = true }, new TableCell(Chevron, false)));
        layout.Rows.Add(new TableRow(new TableCell(body, true)) { ScaleHeight = true });
        layout.Rows.Add(new TableRow(new TableCell(row, true)));
      }
      return layout;
    }

    /// <summary>
    /// Clears and refills the menu with check items bound two-way to the same view model properties
    /// as the Normal buttons; Disable alone has no Enabled binding, and a separator sets Project
    /// and Disable apart from the snaps.
    /// </summary>
    void CreateNormalOSnapContextMenu()
    {
      OsnapContextMenu.Items.Clear( );

      var chkEnd = new CheckMenuItem { Text = m_end, ToolTip = m_end_tt };
      chkEnd.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.End, DualBindingMode.TwoWay);
      chkEnd.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkNear = new CheckMenuItem { Text = m_near, ToolTip = m_near_tt };
      chkNear.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Near, DualBindingMode.TwoWay);
      chkNear.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPoint = new CheckMenuItem { Text = m_point, ToolTip = m_point_tt };
      chkPoint.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Point, DualBindingMode.TwoWay);
      chkPoint.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkMid = new CheckMenuItem { Text = m_mid, ToolTip = m_mid_tt };
      chkMid.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Mid, DualBindingMode.TwoWay);
      chkMid.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkCen = new CheckMenuItem { Text = m_cen, ToolTip = m_cen_tt };
      chkCen.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Cen, DualBindingMode.TwoWay);
      chkCen.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkInt = new CheckMenuItem { Text = m_int, ToolTip = m_int_tt };
      chkInt.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Intersect, DualBindingMode.TwoWay);
      chkInt.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPerp = new CheckMenuItem { Text = m_perp, ToolTip = m_perp_tt };
      chkPerp.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Perp, DualBindingMode.TwoWay);
      chkPerp.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkTan = new CheckMenuItem { Text = m_tan, ToolTip = m_tan_tt };
      chkTan.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Tan, DualBindingMode.TwoWay);
      chkTan.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkQuad = new CheckMenuItem { Text = m_quad, ToolTip = m_quad_tt };
      chkQuad.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Quad, DualBindingMode.TwoWay);
      chkQuad.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkKnot = new CheckMenuItem { Text = m_knot, ToolTip = m_knot_tt };
      chkKnot.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Knot, DualBindingMode.TwoWay);
      chkKnot.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkVertex = new CheckMenuItem { Text = m_vertex, ToolTip = m_vertex_tt };
      chkVertex.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Vertex, DualBindingMode.TwoWay);
      chkVertex.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);

      var chkProject = new CheckMenuItem { Text = m_project, ToolTip = m_project_tt };
      chkProject.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Project, DualBindingMode.TwoWay);
      chkProject.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);

      var chkDisable = new CheckMenuItem { Text = m_disable, ToolTip = m_disable_tt };
      chkDisable.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Disable, DualBindingMode.TwoWay);

      OsnapContextMenu.Items.Add(chkEnd);
      OsnapContextMenu.Items.Add(chkNear);
      OsnapContextMenu.Items.Add(chkPoint);
      OsnapContextMenu.Items.Add(chkMid);
      OsnapContextMenu.Items.Add(chkCen);
      OsnapContextMenu.Items.Add(chkInt);
      OsnapContextMenu.Items.Add(chkPerp);
      OsnapContextMenu.Items.Add(chkTan);
      OsnapContextMenu.Items.Add(chkQuad);
      OsnapContextMenu.Items.Add(chkKnot);
      OsnapContextMenu.Items.Add(chkVertex);
      OsnapContextMenu.Items.Add(new SeparatorMenuItem());
      OsnapContextMenu.Items.Add(chkProject);
      OsnapContextMenu.Items.Add(chkDisable);
    }

    /// <summary>
    /// The Shift snaps as menu items: eleven one-shot snaps, a separator, then Between and Percent,
    /// each bound two-way and taking Enabled from CheckBoxEnabledState.
    /// </summary>
    void CreateOneShotContextMenu()
    {
      OsnapContextMenu.Items.Clear( );

      var chkEndShift = new CheckMenuItem { Text = m_end, ToolTip = m_os_end_tt };
      chkEndShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.EndShift, DualBindingMode.TwoWay);
      chkEndShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkNearShift = new CheckMenuItem { Text = m_near, ToolTip = m_os_near_tt };
      chkNearShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.NearShift, DualBindingMode.TwoWay);
      chkNearShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPointShift = new CheckMenuItem { Text = m_point, ToolTip = m_os_point_tt };
      chkPointShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.PointShift, DualBindingMode.TwoWay);
      chkPointShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkMidShift = new CheckMenuItem { Text = m_mid, ToolTip = m_os_mid_tt };
      chkMidShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.MidShift, DualBindingMode.TwoWay);
      chkMidShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkCenShift = new CheckMenuItem { Text = m_cen, ToolTip = m_os_cen_tt };
      chkCenShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.CenShift, DualBindingMode.TwoWay);
      chkCenShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkIntShift = new CheckMenuItem { Text = m_int, ToolTip = m_os_int_tt };
      chkIntShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.IntersectShift, DualBindingMode.TwoWay);
      chkIntShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPerpShift = new CheckMenuItem { Text = m_perp, ToolTip = m_os_perp_tt };
      chkPerpShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.PerpShift, DualBindingMode.TwoWay);
      chkPerpShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkTanShift = new CheckMenuItem { Text = m_tan, ToolTip = m_os_tan_tt };
      chkTanShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.TanShift, DualBindingMode.TwoWay);
      chkTanShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkQuadShift = new CheckMenuItem { Text = m_quad, ToolTip = m_os_quad_tt };
      chkQuadShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.QuadShift, DualBindingMode.TwoWay);
      chkQuadShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkKnotShift = new CheckMenuItem { Text = m_knot, ToolTip = m_os_knot_tt };
      chkKnotShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.KnotShift, DualBindingMode.TwoWay);
      chkKnotShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkVertexShift = new CheckMenuItem { Text = m_vertex, ToolTip = m_os_vertex_tt };
      chkVertexShift.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.VertexShift, DualBindingMode.TwoWay);
      chkVertexShift.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);

      var chkBetween = new CheckMenuItem { Text = m_os_between, ToolTip = m_os_between_tt };
      chkBetween.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Between, DualBindingMode.TwoWay);
      chkBetween.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPercent = new CheckMenuItem { Text = m_os_percent, ToolTip = m_os_percent_tt };
      chkPercent.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.Percent, DualBindingMode.TwoWay);
      chkPercent.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);

      OsnapContextMenu.Items.Add(chkEndShift);
      OsnapContextMenu.Items.Add(chkNearShift);
      OsnapContextMenu.Items.Add(chkPointShift);
      OsnapContextMenu.Items.Add(chkMidShift);
      OsnapContextMenu.Items.Add(chkCenShift);
      OsnapContextMenu.Items.Add(chkIntShift);
      OsnapContextMenu.Items.Add(chkPerpShift);
      OsnapContextMenu.Items.Add(chkTanShift);
      OsnapContextMenu.Items.Add(chkQuadShift);
      OsnapContextMenu.Items.Add(chkKnotShift);
      OsnapContextMenu.Items.Add(chkVertexShift);
      OsnapContextMenu.Items.Add(new SeparatorMenuItem());
      OsnapContextMenu.Items.Add(chkBetween);
      OsnapContextMenu.Items.Add(chkPercent);
    }

    /// <summary>
    /// Persistent-mode snaps as menu items, bound two-way to the same view model properties as the
    /// buttons and enabled by CheckBoxEnabledState; the menu holds twelve items and no separator.
    /// </summary>
    void CreateOneShotPersistentContextMenu()
    {
      OsnapContextMenu.Items.Clear( );

      var chkFrom = new CheckMenuItem { Text = m_os_from_point, ToolTip = m_os_from_point_tt };
      chkFrom.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.From, DualBindingMode.TwoWay);
      chkFrom.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPerpFrom = new CheckMenuItem { Text = m_os_perp_from, ToolTip = m_os_perp_from_tt };
      chkPerpFrom.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.PerpFrom, DualBindingMode.TwoWay);
      chkPerpFrom.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkTanFrom = new CheckMenuItem { Text = m_os_tan_from, ToolTip = m_os_tan_from_tt };
      chkTanFrom.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.TanFrom, DualBindingMode.TwoWay);
      chkTanFrom.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkAlongP = new CheckMenuItem { Text = m_os_along_p, ToolTip = m_os_along_p_tt };
      chkAlongP.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.AlongP, DualBindingMode.TwoWay);
      chkAlongP.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);

      var chkOnCrv = new CheckMenuItem { Text = m_os_on_crv, ToolTip = m_os_on_crv_tt };
      chkOnCrv.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.OnCrv, DualBindingMode.TwoWay);
      chkOnCrv.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkOnSrf = new CheckMenuItem { Text = m_os_on_srf, ToolTip = m_os_on_srf_tt };
      chkOnSrf.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.OnSrf, DualBindingMode.TwoWay);
      chkOnSrf.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkOnPSrf = new CheckMenuItem { Text = m_os_on_poly_srf, ToolTip = m_os_on_poly_srf_tt };
      chkOnPSrf.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.OnPSrf, DualBindingMode.TwoWay);
      chkOnPSrf.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkOnMesh = new CheckMenuItem { Text = m_os_on_mesh, ToolTip = m_os_on_mesh_tt };
      chkOnMesh.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.OnMesh, DualBindingMode.TwoWay);
      chkOnMesh.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);

      var chkPOnCrv = new CheckMenuItem { Text = m_os_persistent_on_crv, ToolTip = m_os_persistent_on_crv_tt };
      chkPOnCrv.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.POnCrv, DualBindingMode.TwoWay);
      chkPOnCrv.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPOnSrf = new CheckMenuItem { Text = m_os_persistent_on_srf, ToolTip = m_os_persistent_on_srf_tt };
      chkPOnSrf.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.POnSrf, DualBindingMode.TwoWay);
      chkPOnSrf.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPOnPSrf = new CheckMenuItem { Text = m_os_persistent_on_poly_srf, ToolTip = m_os_persistent_on_poly_srf_tt };
      chkPOnPSrf.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.POnPSrf, DualBindingMode.TwoWay);
      chkPOnPSrf.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);
      var chkPOnMesh = new CheckMenuItem { Text = m_os_persistent_on_mesh, ToolTip = m_os_persistent_on_mesh_tt };
      chkPOnMesh.BindDataContext(c => c.Checked, (OSnapViewModel m) => m.POnMesh, DualBindingMode.TwoWay);
      chkPOnMesh.BindDataContext(c => c.Enabled, (OSnapViewModel m) => m.CheckBoxEnabledState, DualBindingMode.OneWay);

      OsnapContextMenu.Items.Add(chkFrom);
      OsnapContextMenu.Items.Add(chkPerpFrom);
      OsnapContextMenu.Items.Add(chkTanFrom);
      OsnapContextMenu.Items.Add(chkAlongP);
      OsnapContextMenu.Items.Add(chkOnCrv);
      OsnapContextMenu.Items.Add(chkOnSrf);
      OsnapContextMenu.Items.Add(chkOnPSrf);
      OsnapContextMenu.Items.Add(chkOnMesh);
      OsnapContextMenu.Items.Add(chkPOnCrv);
      OsnapContextMenu.Items.Add(chkPOnSrf);
      OsnapContextMenu.Items.Add(chkPOnPSrf);
      OsnapContextMenu.Items.Add(chkPOnMesh);
    }

    /// <summary>
    /// A flat strip, or a panel wide enough for every control in one row,
    /// gets a row; everything else a grid.
    /// </summary>
    private LayoutGeometry ResolveGeometry()
    {
      // m_row_natural_width must already be measured for the current mode, so EnsureMetrics runs
      // first. Example: a 700 by 35 strip is a row whatever its natural width; a 700 by 200 panel
      // is a row only when the natural width is at most 700.
      if (Size.Height < 40 || Size.Width >= m_row_natural_width)
        return LayoutGeometry.Row;
      return LayoutGeometry.Grid;
    }

    // Whether the controls do not fit the panel and the chevron is needed.
    // A row overflows when its natural width exceeds the available width by
    // more than half a control; a grid when its rows exceed the available
    // height by more than half a control.
    private bool ResolveOverflow(LayoutGeometry geometry, bool toggle)
    {
      // A panel with no room left after padding always overflows.
      Padding padding = GeometryPadding(geometry);
      int availWidth = Size.Width - padding.Horizontal;
      int availHeight = Size.Height - padding.Vertical;
      if (availWidth <= 0 || availHeight <= 0)
        return true;

      // Half a control of slack: natural 700, available 600 and a control 64 wide give 700 > 632,
      // so overflow; at natural 630 it does not.
      if (geometry == LayoutGeometry.Row)
        return m_row_natural_width > availWidth + m_control_size.Width * 0.5;

      // Toggles add the 4 px of grid item padding to each cell, and a panel narrower than one cell
      // overflows. Example: 200 by 100 available, cells 68 by 24, 13 items: 2 columns, 7 rows, 168
      // > 112, so overflow.
      int controlW = m_control_size.Width + (toggle ? 4 : 0);
      int controlH = m_control_size.Height + (toggle ? 4 : 0);
      if (controlW <= 0 || availWidth < controlW)
        return true;

      int cols = Math.Max(1, availWidth / controlW);
      int rows = (int)Math.Ceiling(m_item_count / (double)cols);
      return rows * controlH > availHeight + controlH * 0.5;
    }

    private static Padding GeometryPadding(LayoutGeometry geometry)
    {
      return geometry == LayoutGeometry.Row
        ? new Padding(0, 2)
        : new Padding(4);
    }

    // In a grid the chevron sits right of the body when the panel holds at
    // least as many columns as rows, else below it.
    private bool GridChevronOnRight(bool toggle)
    {
      // Counts whole columns and rows that fit, each at least 1. Example: a 200 by 100 panel
      // leaves 192 by 92 inside the padding; cells 68 by 24 give 2 columns and 3 rows, so the
      // chevron goes below.
      Padding padding = GeometryPadding(LayoutGeometry.Grid);
      int controlW = m_control_size.Width + (toggle ? 4 : 0);
      int controlH = m_control_size.Height + (toggle ? 4 : 0);
      if (controlW <= 0 || controlH <= 0)
        return true;
      int cols = Math.Max(1, (Size.Width - padding.Horizontal) / controlW);
      int rows = Math.Max(1, (Size.Height - padding.Vertical) / controlH);
      return cols >= rows;
    }
  }
}
