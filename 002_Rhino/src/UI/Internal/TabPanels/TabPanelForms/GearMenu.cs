/*
 * Builds the gear context menu for a UI instance once, at construction. It holds a
 * Horizontal/Vertical radio pair and command items from the instance for panels, toolbars, new
 * buttons, separators and help. It also has plain items with text only, and a check item that
 * toggles the shared LockLayout setting. Letter shortcuts are assigned only when the accessibility
 * setting ShowCascadeMenuShortcuts is on when the menu is built.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal sealed class GearMenu : ContextMenu
{
  /// <summary>
  /// Every read goes to the shared ToolbarSettings instance, so this menu reads and writes settings
  /// global to all menus.
  /// </summary>
  private static ToolbarSettings TS => ToolbarSettings.Instance;

  /// <summary>
  /// Read only while InitLayout runs, so changing the setting later does not change the shortcuts
  /// of an existing menu.
  /// </summary>
  private static bool ShowShortcuts => TS.Accessibility.ShowCascadeMenuShortcuts;

  private UIInstance Instance { get; }

  #region Initialization

  public GearMenu(UIInstance instance)
  {
    Instance = instance;

    // LockCommand must exist before InitLayout, because the lock CheckMenuItem is built from it.
    LockCommand = new CheckCommand(LockDockedContainers);

    InitLayout();
    InitBindings();
  }

  private void LockDockedContainers(object? sender, EventArgs e)
  {
    // Flips the shared setting directly, without reading the menu item's check state.
    ToolbarSettings.Instance.Tabs.LockLayout = !ToolbarSettings.Instance.Tabs.LockLayout;
  }

  #endregion

  #region Bindings

  private void InitBindings()
  {
  }

  private CheckCommand LockCommand { get; }

  #endregion

  #region Layout

  private void InitLayout()
  {
    // Clearing first stops a repeated InitLayout call from duplicating every item.
    Items.Clear();
    // Horizontal starts checked, and Vertical is built with it as its controller, so the two form
    // one radio group.
    var horizontal = new RadioMenuItem
    {
      Text = "Horizontal",
      Shortcut = ShowShortcuts ? Keys.H : Keys.None,
      Checked = true,
    };
    Items.AddRange(new MenuItem[]
    {
      horizontal,
      new RadioMenuItem(horizontal)
      {
        Text = "Vertical",
        Shortcut = ShowShortcuts ? Keys.V : Keys.None
      },
      new SeparatorMenuItem(),
      new ButtonMenuItem(Instance.Commands.ShowPanels((Point)Mouse.Position, Parent as Control))
      {
        Shortcut = ShowShortcuts ? Keys.P : Keys.None
      },
      new ButtonMenuItem(Instance.Commands.ShowToolbars((Point)Mouse.Position, Parent as Control))
      {
        Shortcut = ShowShortcuts ? Keys.T : Keys.None
      },
      new SeparatorMenuItem(),
      new ButtonMenuItem
      {
        Text = "New Toolbar",
        Shortcut = ShowShortcuts ? Keys.N : Keys.None,
      },
      new ButtonMenuItem(Instance.Commands.NewButton())
      {
        Shortcut = ShowShortcuts ? Keys.B : Keys.None,
      },
      new ButtonMenuItem(Instance.Commands.NewSeparator())
      {
        Shortcut = ShowShortcuts ? Keys.S : Keys.None,
      },
      new ButtonMenuItem
      {
        Text = "Edit Button",
        Shortcut = ShowShortcuts ? Keys.E : Keys.None
      },
      new SeparatorMenuItem(),
      new ButtonMenuItem
      {
        Text = "Properties",
        Shortcut = ShowShortcuts ? Keys.I : Keys.None,
      },
      new SeparatorMenuItem(),
      new CheckMenuItem(LockCommand)
      {
        Text = "Lock Docked Containers",
        Checked = ToolbarSettings.Instance.Tabs.LockLayout,
        Shortcut = ShowShortcuts ? Keys.L : Keys.None
      },
      new ButtonMenuItem(Instance.Commands.Help())
      {
        Shortcut = ShowShortcuts ? Keys.F1 : Keys.None,
      },
      new SeparatorMenuItem(),
      new CheckMenuItem
      {
        Text = "Export Container",
        Shortcut = ShowShortcuts ? Keys.X : Keys.None
      },
      new SeparatorMenuItem(),
      new CheckMenuItem
      {
        Text = "Close",
        Shortcut = ShowShortcuts ? Keys.C : Keys.None
      }
    });
  }

  #endregion
}
