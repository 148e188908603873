/*
 * Turns a toolbar's items into a context menu for either the left or the right mouse button.
 * Spacers become separators, and items with a script for that button become buttons that run it.
 * Items linked to another toolbar become submenus, filled by searching the cache's files and
 * containers for that toolbar and converting its items recursively. OpenLinks holds the toolbars
 * being expanded on the current path, so a cycle of links ends instead of recursing forever.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal class ToolbarContextMenu : ContextMenu
{
  private UIInstance Instance { get; }

  /// <summary>
  /// Chooses the right-button macro when true and the left-button macro when false, for filtering,
  /// naming and running.
  /// </summary>
  private bool RightClick { get; set; }

  /// <summary>
  /// Ids of linked toolbars on the current expansion path; an id is added before recursing and
  /// removed afterwards.
  /// </summary>
  private HashSet<Guid> OpenLinks { get; } = new();

  private ToolbarContextMenu(UIInstance instance, NewToolBar toolbar, bool rightClick)
  {
    Instance = instance;
    RightClick = rightClick;

    InitLayout(toolbar);

    // Shortcuts are assigned after InitLayout, so they cover every item already added.
    this.SetShortcuts();
  }

  public static ToolbarContextMenu CreateLeftClickMenu(UIInstance instance, NewToolBar toolbar) => new ToolbarContextMenu(instance, toolbar, false);

  public static ToolbarContextMenu CreateRightClickMenu(UIInstance instance, NewToolBar toolbar) => new ToolbarContextMenu(instance, toolbar, true);

  private void InitLayout(NewToolBar toolbar)
  {
    // Items that TryConvert rejects are left out of the menu.
    foreach (var item in toolbar.Children.OfType<ToolbarItem>())
    {
      if (!TryConvert(item, out var menuItem))
        continue;

      Items.Add(menuItem);
    }
  }

  private bool TryConvert(ToolbarItem? item, out MenuItem? menuItem)
  {
    menuItem = null;

    if (item == null) return false;

    // A spacer becomes a separator even when it has no script.
    if (item.Style == ButtonStyle.Spacer) {

      menuItem = new SeparatorMenuItem();
      return true;
    }

    // An item with no script for the chosen button is dropped, link items included, so a submenu
    // appears only when the link item has a script.
    bool isEmpty = RightClick ? string.IsNullOrEmpty(item?.Icon?.Right?.Script) : string.IsNullOrEmpty(item?.Icon?.Left?.Script);

    if (isEmpty) return false;

    // The label falls back from the macro's name to the item's name, then to "Unnamed" in US
    // English.
    var localeText = RightClick ? item?.Icon?.Right?.Name ?? item?.Name ?? new LocaleText("Unnamed", Locale.English_US) : item?.Icon?.Left?.Name ?? item?.Name ?? new LocaleText("Unnamed", Locale.English_US);

    var text = localeText.GetText();

    // This command is used only for plain buttons; link items return a submenu instead.
    var command = new Command(RunScript)
    {
      CommandParameter = item?.Icon
    };

    // The search covers every file, container and toolbar in the cache, and the first toolbar with
    // a matching id is used.
    if (item.Link != Guid.Empty)
    {
      // Find the subMenu container
      foreach (var file in Instance.State.Cache.Files)
      {
        foreach (var container in file.Containers)
        {
          foreach (var toolbarChild in container.Toolbars)
          {
            if (toolbarChild.Id != item.Link) continue;
            
            // found our toolbar
            var currentMenu = new List<MenuItem>();

            // Add fails when this toolbar is already on the path. For example, if A links B and B
            // links A, expanding A adds A, then B adds B, and B's link back to A fails here, so
            // that entry is dropped from B's submenu.
            if (!OpenLinks.Add(toolbarChild.Id)) return false;

            foreach (var child in toolbarChild.Items)
            {
              if (child == null) continue;

              // Recurses into the linked toolbar; a toolbar already being expanded is skipped.
              if (!TryConvert(child, out var item2))
              {
                continue;
              }
              currentMenu.Add(item2);
            }
            // Removing the id afterwards lets the same toolbar be expanded again in a sibling
            // branch.
            OpenLinks.Remove(toolbarChild.Id);
            // The submenu can be empty when none of the linked toolbar's items convert.
            menuItem = new SubMenuItem(currentMenu.ToArray()) { Text = text };
            return true;
          }
        }
      }
      // A link that matches no toolbar in the cache drops the item.
      return false;
    }
    // The icon is also stored on the command, and RunScript reads it from there through the
    // sender.
    menuItem = new ButtonMenuItem(command)
    {
      Text = text,
      CommandParameter = item.Icon,
    };
    return true;
  }

  private void RunScript(object? sender, EventArgs e)
  {
    // Returns unless the sender is a Command whose parameter is a ToolbarIcon.
    if (sender is not Command { CommandParameter: ToolbarIcon toolbarIcon })
      return;

    var macro = RightClick ? toolbarIcon.Right : toolbarIcon.Left;

    if (macro is null) return;

    if (string.IsNullOrEmpty(macro.Script)) return;

    // The second argument echoes the script to the command line as it runs.
    RhinoApp.RunScript(macro.Script, true);
  }
}
