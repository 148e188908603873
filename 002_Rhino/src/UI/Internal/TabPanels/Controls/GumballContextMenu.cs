/*
 * Builds a gumball context menu from a set of GUMBALL_POPUP_MENU_ITEM bit flags. Its entries are
 * rebuilt each time it opens, with checked states read from application settings and from named
 * host callbacks. ShowHook, driven by named parameters, shows a menu that only records the chosen
 * entry and returns it as "result". CreateStatusBarMenu returns a menu that also forwards the
 * chosen entry to the host. Each entry's GumballCommand calls back into its owning menu, which
 * stores ExecutedItem and, if enabled, sends the entry id through the RespondToPopUpMenuItem
 * callback.
 */
using System;
using System.Drawing;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class GumballContextMenu : ContextMenu
  {
    /// <summary>
    /// Marks the request handled before reading any parameter, so when "menuItems" or "screenPoint"
    /// is missing the request still counts as handled but no "result" is written. The menu is built
    /// with executeMenuItemCommand false, so the caller learns the choice only through "result".
    /// </summary>
    internal static void ShowHook(NamedParametersEventArgs args)
    {
      args.Handled(true);
      uint menu_items;
      System.Drawing.Point screen_point;
      if (args.TryGetUnsignedInt("menuItems", out menu_items) && args.TryGetPoint2i("screenPoint", out screen_point))
      {
        // The unsigned value is read as a combination of flag bits, and each set bit enables one
        // group of entries in PopulateMenu.
        var type = (GUMBALL_POPUP_MENU_ITEM)menu_items;
        var popup = new GumballContextMenu(type, false);
        popup.Show(screen_point.ToEto());

        // The loop stops once OnClosed sets WasClosed. It also stops at once if PopulateMenu added
        // no entries, because Items.Count is then 0.
        if (HostUtils.RunningOnWindows)
        {
          // this is a total HACK, but to prevent the console from freezing,
          // we need to run our own message loop while the menu is displayed
          while (popup.Items.Count > 0 && !popup.WasClosed)
            Application.Instance.RunIteration();
        }

        // Stays gb_menu_nothing when the menu closed without a choice, because PopulateMenu resets
        // ExecutedItem on every opening.
        args.Set("result", (uint)popup.ExecutedItem);
      }
    }

    /// <summary>
    /// Passes true, so a choice here goes straight to the host callback. Because PopulateMenu tests
    /// on/off and snappy pairs together, the single autogumballon and snappyon flags already show
    /// both radio items of their pair.
    /// </summary>
    public static GumballContextMenu CreateStatusBarMenu()
    {
      return new GumballContextMenu(
        GUMBALL_POPUP_MENU_ITEM.gb_menu_relocate |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_autogumballon |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_snappyon |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_snappyoff |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_settingscmd |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_reset |
        GUMBALL_POPUP_MENU_ITEM.gb_rotate_view_around_autogumball |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_object |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_cplane |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_world |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_drag_ratio |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_autoreset |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_view |
        GUMBALL_POPUP_MENU_ITEM.gb_extrude_merge_faces |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_control_polygon,
        true
      );
    }

    /// <summary>
    /// Only the two factory paths above construct menus. The flag set and the execute mode are
    /// fixed for the menu's lifetime.
    /// </summary>
    GumballContextMenu(GUMBALL_POPUP_MENU_ITEM items, bool executeMenuItemCommand)
    {
      MenuItems = items;
      ShouldExecuteMenuItemCommand = executeMenuItemCommand;
    }

    GUMBALL_POPUP_MENU_ITEM MenuItems { get; }
    bool ShouldExecuteMenuItemCommand { get; }

    /// <summary>
    /// Written by ExecuteMenuItemCommand, and reset to gb_menu_nothing each time the menu opens.
    /// </summary>
    public GUMBALL_POPUP_MENU_ITEM ExecutedItem { get; private set; }
    /// <summary>
    /// Set only by OnClosed and never cleared, so it reports the first close.
    /// </summary>
    public bool WasClosed { get; private set; }

    /// <summary>
    /// Rebuilds every entry from scratch, so each opening reflects the current settings. Each later
    /// group adds a separator only when entries already exist, so the menu never starts with a
    /// separator.
    /// </summary>
    void PopulateMenu()
    {
      Items.Clear();
      ExecutedItem = GUMBALL_POPUP_MENU_ITEM.gb_menu_nothing;

      int gumball_alignment = UnsafeNativeMethods.CRhinoAppSettings_AutoGumballAlignment();
      // Any stored alignment that is not a defined GumballDragPlane member falls back to the
      // member with value 0. For example, 99 maps to plane 0, and only the radio item for that
      // plane is checked.
      GumballDragPlane gumball_plane = (GumballDragPlane)(Enum.IsDefined(typeof(GumballDragPlane), gumball_alignment) ? gumball_alignment : 0);
      bool autogumball_autoreset = false;
      bool rotate_view_autogumball = false;
      using (var args = new NamedParametersEventArgs())
      {
        HostUtils.ExecuteNamedCallback("CRhinoGumballPopUpMenu::GetCheckedStates", args);
        // TryGetBool writes the out variable, and the && forces false when the key is absent,
        // whatever value the out parameter received.
        autogumball_autoreset = args.TryGetBool("rhAutoGumballAutoReset", out autogumball_autoreset) && autogumball_autoreset;
        rotate_view_autogumball = args.TryGetBool("rhRotateViewAroundAutoGumball", out rotate_view_autogumball) && rotate_view_autogumball;
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_menu_repeat_command) != 0)
      {
        using (var args = new NamedParametersEventArgs())
        {
          HostUtils.ExecuteNamedCallback("CRhinoGumballPopUpMenu::ShowPopUpMenu::GetCommandLineString", args);
          // The repeat entry appears only when the host reports success and also supplies text. It
          // executes as gb_menu_enter, not as gb_menu_repeat_command.
          if (args.TryGetBool("success", out var success) && success && args.TryGetString("text", out var commandLine))
          {
            Items.Add(new ButtonMenuItem
            {
              Text = commandLine,
              Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_enter),
            });
            Items.Add(new SeparatorMenuItem());
          }
        }
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_menu_relocate) != 0)
      {
        Items.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Relocate Gumball", this, 1785),
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_relocate),
        });
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_menu_reset) != 0)
      {
        Items.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Reset Gumball", this, 1786),
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_reset),
        });
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_menu_autoreset) != 0)
      {
        Items.Add(new CheckMenuItem
        {
          Text = Localization.LocalizeString("AutoReset Gumball", this, 1787),
          Checked = autogumball_autoreset,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_autoreset)
        });
      }

      // Either flag shows both radio items, and exactly one of them is checked from
      // AutoGumballEnabled.
      if ((MenuItems & (GUMBALL_POPUP_MENU_ITEM.gb_menu_autogumballon | GUMBALL_POPUP_MENU_ITEM.gb_menu_autogumballoff)) != 0)
      {
        if (Items.Count > 0)
          Items.Add(new SeparatorMenuItem());

        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Gumball On", this, 1788),
          Checked = ApplicationSettings.ModelAidSettings.AutoGumballEnabled,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_autogumballon)
        });
        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Gumball Off", this, 1789),
          Checked = !ApplicationSettings.ModelAidSettings.AutoGumballEnabled,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_autogumballoff)
        });
      }

      // Any one alignment flag shows all five alignment entries. At most one is checked, the one
      // matching gumball_plane.
      if ((MenuItems & (GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_cplane |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_object | GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_world |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_control_polygon | GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_view)) != 0)
      {
        if (Items.Count > 0)
          Items.Add(new SeparatorMenuItem());
        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Align to CPlane", this, 1790),
          Checked = gumball_plane == GumballDragPlane.ConstructionPlane,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_cplane),
        });

        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Align to Object", this, 1791),
          Checked = gumball_plane == GumballDragPlane.UVNPlane,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_object)
        });

        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Align to World", this, 1792),
          Checked = gumball_plane == GumballDragPlane.WorldPlane,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_world)
        });

        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Align to View", this, 1795),
          Checked = gumball_plane == GumballDragPlane.ViewPlane,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_view)
        });

        // This lookup passes no context object, unlike the other labels in this menu.
        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Align to Control Polygon", 5032),
          Checked = gumball_plane == GumballDragPlane.ControlPolygon,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_align_to_control_polygon)
        });
      }

      if ((MenuItems & (GUMBALL_POPUP_MENU_ITEM.gb_menu_snappyon | GUMBALL_POPUP_MENU_ITEM.gb_menu_snappyoff)) != 0)
      {
        if (Items.Count > 0)
          Items.Add(new SeparatorMenuItem());

        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Snappy Dragging", this, 1796),
          Checked = ApplicationSettings.ModelAidSettings.SnappyGumballEnabled,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_snappyon)
        });

        Items.Add(new RadioMenuItem
        {
          Text = Localization.LocalizeString("Smooth Dragging", this, 1797),
          Checked = !ApplicationSettings.ModelAidSettings.SnappyGumballEnabled,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_snappyoff)
        });
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_extrude_merge_faces) != 0)
      {
        if (Items.Count > 0)
          Items.Add(new SeparatorMenuItem());

        Items.Add(new CheckMenuItem
        {
          Text = Localization.LocalizeString("Merge faces after extrude", 2924),
          Checked = ApplicationSettings.ModelAidSettings.GumballExtrudeMergeFaces,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_extrude_merge_faces)
        });
      }

      // One shared separator goes before the trailing group of rotate, drag-strength and settings
      // entries, added only if that group will show something and entries come before it.
      if ((MenuItems & (GUMBALL_POPUP_MENU_ITEM.gb_rotate_view_around_autogumball |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_drag_ratio |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_drag_ratio_popup |
        GUMBALL_POPUP_MENU_ITEM.gb_menu_settingscmd)) != 0)
      {
        if (Items.Count > 0)
          Items.Add(new SeparatorMenuItem());
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_rotate_view_around_autogumball) != 0)
      {
        Items.Add(new CheckMenuItem
        {
          Text = Localization.LocalizeString("Rotate View Around Gumball", this, 1799),
          Checked = rotate_view_autogumball,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_rotate_view_around_autogumball)
        });
      }
      // The same localized label serves both drag-strength variants. If both flags are set, two
      // identically named entries appear with different ids.
      var drag_strength = Localization.LocalizeString("Drag Strength", this, 1800);
      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_menu_drag_ratio) != 0)
      {
        Items.Add(new ButtonMenuItem
        {
          Text = drag_strength,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_drag_ratio)
        });
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_menu_drag_ratio_popup) != 0)
      {
        Items.Add(new ButtonMenuItem
        {
          Text = drag_strength,
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_drag_ratio_popup)
        });
      }

      if ((MenuItems & GUMBALL_POPUP_MENU_ITEM.gb_menu_settingscmd) != 0)
      {
        Items.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Settings...", this, 1803),
          Command = new GumballCommand(this, GUMBALL_POPUP_MENU_ITEM.gb_menu_settingscmd)
        });
      }
    }

    /// <summary>
    /// Records the choice first, so ShowHook can read it after the menu closes even when nothing is
    /// forwarded. The id is sent as an int under "menuItemId".
    /// </summary>
    void ExecuteMenuItemCommand(GUMBALL_POPUP_MENU_ITEM item)
    {
      ExecutedItem = item;
      if (ShouldExecuteMenuItemCommand)
      {
        using (var args = new NamedParametersEventArgs())
        {
          args.Set("menuItemId", (int)item);
          HostUtils.ExecuteNamedCallback("CRhinoGumballPopUpMenu::RespondToPopUpMenuItem", args);
        }
      }
    }

    /// <summary>
    /// Fills the menu before base.OnOpening, so the items exist by the time the base opening runs.
    /// </summary>
    protected override void OnOpening(EventArgs e)
    {
      PopulateMenu();
      base.OnOpening(e);
    }

    protected override void OnClosed(EventArgs e)
    {
      // WasClosed is set after base.OnClosed, which ends the ShowHook message loop.
      base.OnClosed(e);
      WasClosed = true;
    }

    /// <summary>
    /// Binds one menu entry id to its owning menu. When the entry runs, it routes the id back
    /// through ExecuteMenuItemCommand.
    /// </summary>
    class GumballCommand : Command
    {
      public GumballCommand(GumballContextMenu menu, GUMBALL_POPUP_MENU_ITEM item)
      {
        Item = item;
        Menu = menu;
      }

      protected override void OnExecuted(EventArgs e)
      {
        base.OnExecuted(e);
        Menu.ExecuteMenuItemCommand(Item);
      }

      GumballContextMenu Menu { get; }
      GUMBALL_POPUP_MENU_ITEM Item { get; }
    }
  }
}
