/*
 * Turns ToolbarCommand lists into context menus and tidies their separators. CreateContextMenu
 * over commands builds one menu item per command. It then wraps them in a ContextMenu with no
 * system items that validates every item each time it opens. That validation is what fires the
 * Validate, visibility and name handlers added by CreateMenuItem and HandleName. Trim drops one
 * separator from each end, then hides any visible separator that lacks a visible non-separator
 * item on either side before another visible separator.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels;

internal static class ToolbarCommandExtensions {
    public static void HandleName(this ButtonMenuItem item) {
        var c = item.Command;
        if (c is not ToolbarCommand cmd) {
            return;
        }

        if (cmd.NameFunc is null) {
            return;
        }

        // Only commands built with a NameFunc get this handler; each validation re-reads the name
        // and writes it to the item text, MenuText and ToolBarText so menu and toolbar show the
        // same label.
        item.Validate += (_, _) => {
            var newName = cmd.NameFunc();
            item.Text = newName;
            cmd.MenuText = newName;
            cmd.ToolBarText = newName;
        };
    }

    public static ContextMenu CreateContextMenu(this IEnumerable<MenuItem> items) {
        var menu = new ContextMenu(items) { IncludeSystemItems = ContextMenuSystemItems.None };
        // The handler keeps a reference to items and enumerates it again on each opening,
        // validating the items in the order given.
        menu.Opening += (_, _) => {
            foreach (var item in items) {
                item.PerformValidate();
            }
        };
        return menu;
    }

    public static ContextMenu CreateContextMenu(params ToolbarCommand[] commands) {
        return CreateContextMenu((IEnumerable<ToolbarCommand>)commands);
    }

    public static ContextMenu CreateContextMenu(this IEnumerable<ToolbarCommand> commands) {
        // Count() walks commands once to size the list, and the loop walks them a second time.
        var menuItems = new List<MenuItem>(commands.Count());
        foreach (var cmd in commands) {
            // Separators are matched by type here, so a SeparatorCommand always yields a bare
            // SeparatorMenuItem without its Validate hookup.
            if (cmd is ToolbarCommand.SeparatorCommand) {
                menuItems.Add(new SeparatorMenuItem());
            }
            else {
                menuItems.Add(cmd.CreateMenuItem());
            }
        }

        return CreateContextMenu(menuItems);
    }

    public static void Trim(this ISubmenu menu) {
        // Only one separator is removed from each end; further leading or trailing separators are
        // left for the visibility pass below.
        if (menu.Items.Count > 0 && menu.Items[0] is SeparatorMenuItem) {
            menu.Items.RemoveAt(0);
        }

        if (menu.Items.Count > 0 && menu.Items[menu.Items.Count - 1] is SeparatorMenuItem) {
            menu.Items.RemoveAt(menu.Items.Count - 1);
        }

        // A visible separator stays visible only if, both backward and forward, a visible
        // non-separator is reached before a visible separator. Hidden items are skipped, and
        // hidden separators neither qualify nor disqualify. Hidden separators are never shown
        // again, since only visible ones are checked. Example [A, sep1, hidden B, sep2, C]: sep1
        // looks forward, skips B, meets visible sep2 and is hidden. sep2 then looks back, skips B,
        // passes the now hidden sep1, reaches A and stays visible.
        for (int i = 0; i < menu.Items.Count; i++) {
            if (menu.Items[i] is SeparatorMenuItem viableSeparator && viableSeparator.Visible) {
                var isQualified = false;
                for (int j = i - 1; j >= 0; j--) {
                    if (IsQualifier(menu.Items[j])) {
                        isQualified = true;
                        break;
                    }

                    if (IgnoreItem(menu.Items[j])) {
                        continue;
                    }

                    if (IsDisqualifier(menu.Items[j])) {
                        isQualified = false;
                        break;
                    }
                }

                var isQualifiedFoward = false;
                for (int j = i + 1; j < menu.Items.Count; j++) {
                    if (IsQualifier(menu.Items[j])) {
                        isQualifiedFoward = true;
                        break;
                    }

                    if (IgnoreItem(menu.Items[j])) {
                        continue;
                    }

                    if (IsDisqualifier(menu.Items[j])) {
                        isQualifiedFoward = false;
                        break;
                    }
                }

                viableSeparator.Visible = isQualified && isQualifiedFoward;
            }
        }

        static bool IsQualifier(MenuItem menuItem) {
            return menuItem is not SeparatorMenuItem && menuItem.Visible;
        }

        static bool IgnoreItem(MenuItem menuItem) {
            return menuItem is not SeparatorMenuItem && !menuItem.Visible;
        }

        static bool IsDisqualifier(MenuItem menuItem) {
            return menuItem is SeparatorMenuItem && menuItem.Visible;
        }
    }
}
