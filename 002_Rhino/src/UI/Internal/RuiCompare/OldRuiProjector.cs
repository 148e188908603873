/*
 * Converts a pre-R9 .rui file model into the same kind of CompareNode tree that NewRuiProjector
 * builds, with the same node kinds and mostly the same property keys. Project first walks the
 * toolbar groups once to learn which toolbars they reference and to copy each group item's
 * SideBarId onto its toolbar. It then projects the groups with their toolbars, the unreferenced
 * toolbars, and the optional menu containers. Macros in this format are referenced by id and may
 * be missing or stored in another file, so ProjectMacroSlot and ProjectMenuItem emit placeholder
 * nodes for those cases. NonEmpty picks the first usable name from a list of candidates.
 */
using System;
using System.Collections.Generic;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.RuiCompare
{
    /// <summary>
    /// Internal only. Projects a pre-R9 (.rui) <see cref="RuiFile"/>
    /// into the format-agnostic <see cref="CompareNode"/> tree.
    /// </summary>
    internal static class OldRuiProjector
    {
        public static CompareNode Project(RuiFile file)
        {
            if (file == null)
                throw new ArgumentNullException("file");

            // The name is the first non-empty value of alias, source path, then id.
            string docName = NonEmpty(file.Alias, file.Source, file.Id.ToString());
            var root = new CompareNode(file.Id, CompareNodeKind.File, docName);
            root.AddProperty("Source", file.Source ?? string.Empty);
            root.AddProperty("MajorVersion", file.MajorVersion.ToString());
            root.AddProperty("MinorVersion", file.MinorVersion.ToString());

            // Toolbars referenced by a group are projected under that group;
            // any toolbar not referenced by any group is an orphan and is
            // projected at the end.
            var referenced = new HashSet<Guid>();
            var groups = new List<RuiToolBarGroup>();
            // This pass changes the input file: each referenced toolbar's SideBarId is overwritten
            // with the group item's value. It must run before any ProjectToolBar call, because
            // that method reads SideBarId into "SideBarItemId". An id is marked referenced even
            // when no toolbar with that id exists, and group items with Guid.Empty are ignored.
            file.ToolBarGroups.Iterate((id, group) =>
            {
                groups.Add(group);
                group.Iterate((itemId, groupItem) =>
                {
                    if (groupItem.ToolBarId == Guid.Empty)
                        return;
                    referenced.Add(groupItem.ToolBarId);
                    var toolBar = file.ToolBars.GetItem(groupItem.ToolBarId);
                    if (toolBar == null)
                        return;
                    toolBar.SideBarId = groupItem.SideBarId;
                });
            });

            // Groups number from zero, and orphan toolbars restart at zero below, so Order is only
            // comparable among siblings of the same kind.
            int order = 0;
            foreach (var group in groups)
                root.AddChild(ProjectGroup(file, group, order++));

            int orphanOrder = 0;
            // Orphan Order follows the iteration order of file.ToolBars.
            file.ToolBars.Iterate((id, toolBar) =>
            {
                if (!referenced.Contains(toolBar.Id))
                    root.AddChild(ProjectToolBar(toolBar, orphanOrder++));
            });

            // Each container is added only when it has at least one menu, as in NewRuiProjector.
            var menus = CollectMenus(file.Menus);
            if (menus.Count > 0)
                root.AddChild(ProjectMenuContainer("Menus", menus));

            var extended = CollectMenus(file.ExtendMenus);
            if (extended.Count > 0)
                root.AddChild(ProjectMenuContainer("Extended Menus", extended));

            return root;
        }

        private static CompareNode ProjectGroup(RuiFile file, RuiToolBarGroup group, int order)
        {
            var node = new CompareNode(group.Id, CompareNodeKind.Group,
                NonEmpty(group.Text?.Text, group.Id.ToString()));
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ActiveToolBar", group.ActiveToolBarId.ToString());
            // When DockBarInfo is null, Floating and DockLocation are written as empty strings
            // rather than left out, so the node keeps the same set of keys.
            node.AddProperty("Floating", group.DockBarInfo?.Floating.ToString() ?? string.Empty);
            node.AddProperty("DockLocation", group.DockBarInfo?.DockLocation.ToString() ?? string.Empty);
            node.AddProperty("FloatingPoint",
                string.Format("{0},{1}", group.PointFloating.X, group.PointFloating.Y));

            int childOrder = 0;
            group.Iterate((itemId, groupItem) =>
            {
                // The counter advances even when the toolbar id is not found, so Order keeps the
                // item's position in the group. For items A, missing, C, the Orders are 0 and 2.
                var toolBar = file.ToolBars.GetItem(groupItem.ToolBarId);
                if (toolBar != null)
                    node.AddChild(ProjectToolBar(toolBar, childOrder));
                childOrder++;
            });

            return node;
        }

        private static CompareNode ProjectToolBar(RuiToolBar toolBar, int order)
        {
            var node = new CompareNode(toolBar.Id, CompareNodeKind.ToolBar,
                NonEmpty(toolBar.Text?.Text, toolBar.Id.ToString()));
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ItemDisplayStyle", toolBar.ItemDisplayStyle.ToString());
            // The toolbar icon is reported as its BitmapId.
            node.AddProperty("Icon", string.Format("{0}", toolBar.BitmapId));
            node.AddProperty("SideBarItemId", toolBar.SideBarId.ToString());

            int itemOrder = 0;
            toolBar.Iterate((itemId, item) =>
            {
                node.AddChild(ProjectButton(item, itemOrder));
                itemOrder++;
            });

            return node;
        }

        private static CompareNode ProjectButton(RuiToolBarItem item, int order)
        {
            string name = NonEmpty(item.Text?.Text,
                item.IsSeparator ? "(separator)" : item.Id.ToString());
            var node = new CompareNode(item.Id, CompareNodeKind.Button, name);
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ButtonText", item.ButtonTextString);
            node.AddProperty("ButtonType", item.ButtonType.ToString());
            node.AddProperty("IsSeparator", item.IsSeparator.ToString());
            // When the mode comes from the parent, the parent toolbar's ItemDisplayStyle is
            // reported, so DisplayStyle is always the effective style and DisplayFromParent
            // records its source.
            node.AddProperty("DisplayStyle",
                (item.DisplayModeFromParent ? item.ToolBar.ItemDisplayStyle : item.DisplayStyle).ToString());
            node.AddProperty("DisplayFromParent", item.DisplayModeFromParent.ToString());
            node.AddProperty("LinkedToolBar", item.LinkedToolBarId.ToString());
            // An empty link-file id is reported as the owning file's id, so a link into the same
            // file shows that file's id rather than Guid.Empty.
            node.AddProperty("LinkedToolBarFile",
                item.LinkedToolBarFileId != Guid.Empty ? item.LinkedToolBarFileId.ToString() : item.File.Id.ToString());

            string linkStyle;
            // The link style is written as a fixed word; any value other than FloatToTop or Normal
            // reports "None".
            switch (item.ItemLinkStyle)
            {
                case ToolbarItemLinkStyle.FloatToTop:
                    linkStyle = "FloatToTop";
                    break;
                case ToolbarItemLinkStyle.Normal:
                    linkStyle = "Normal";
                    break;
                default:
                    linkStyle = "None";
                    break;
            }
            node.AddProperty("LinkStyle", linkStyle);
            // The button icon comes from the left macro's bitmap, or Guid.Empty when there is no
            // left macro object.
            node.AddProperty("Icon", item.LeftMacro?.BitmapId.ToString() ?? Guid.Empty.ToString());

            // A slot child is added when either id is set, even if the macro cannot be resolved;
            // ProjectMacroSlot decides which kind of node it becomes.
            if (item.LeftMacroId != Guid.Empty || item.LeftMacroFileId != Guid.Empty)
                node.AddChild(ProjectMacroSlot(item, "Left", item.LeftMacro, item.LeftMacroId, item.LeftMacroFileId));

            if (item.RightMacroId != Guid.Empty || item.RightMacroFileId != Guid.Empty)
                node.AddChild(ProjectMacroSlot(item, "Right", item.RightMacro, item.RightMacroId, item.RightMacroFileId));

            return node;
        }

        /// <summary>
        /// The cross-file test comes first, so a non-empty macroFileId yields the cross-file
        /// placeholder even when a macro object is present. Both placeholders carry Slot and ids
        /// but no Script, MenuText or ToolTip.
        /// </summary>
        private static CompareNode ProjectMacroSlot(RuiToolBarItem item, string slot,
            RuiMacro macro, Guid macroId, Guid macroFileId)
        {
            // A macro that lives in another .rui is not resolved here; it is
            // represented by a placeholder node carrying its ids.
            if (macroFileId != Guid.Empty)
            {
                var unresolved = new CompareNode(macroId, CompareNodeKind.Macro, "(cross-file macro)");
                unresolved.AddProperty("Slot", slot);
                unresolved.AddProperty("MacroFileId", macroFileId.ToString());
                unresolved.AddProperty("MacroId", macroId.ToString());
                return unresolved;
            }

            // A macro id that cannot be resolved gets a placeholder node carrying its id.
            if (macro == null)
            {
                var missing = new CompareNode(macroId, CompareNodeKind.Macro, "(unresolved macro)");
                missing.AddProperty("Slot", slot);
                missing.AddProperty("MacroId", macroId.ToString());
                return missing;
            }
            return ProjectMacro(macro, macroId, slot);
        }

        private static CompareNode ProjectMacro(RuiMacro macro, Guid key, string slot)
        {
            // Returns null for a null macro; the callers here only pass a non-null macro.
            if (macro == null)
                return null;

            // The name is the first non-empty value of MenuTextString, the general Text, then
            // "(macro)".
            var node = new CompareNode(macro.Id, CompareNodeKind.Macro,
                NonEmpty(macro.MenuTextString, macro.Text?.Text, "(macro)"));
            node.AddProperty("Slot", slot);
            node.AddProperty("Script", macro.Script ?? string.Empty);
            // MenuText and ToolTip each fall back to the macro's general Text when their own text
            // object is null, then to an empty string.
            node.AddProperty("MenuText", macro.MenuText?.Text ?? macro.Text?.Text ?? string.Empty);
            node.AddProperty("ToolTip", macro.ToolTip?.Text ?? macro.Text?.Text ?? string.Empty);
            return node;
        }

        private static CompareNode ProjectMenuContainer(string title, List<RuiMenu> menus)
        {
            // Guid.Empty marks the container as standing for no object in the file, as in
            // NewRuiProjector.
            var container = new CompareNode(Guid.Empty, CompareNodeKind.Menu, title);
            int order = 0;
            foreach (var menu in menus)
                container.AddChild(ProjectMenu(menu, order++));
            return container;
        }

        private static CompareNode ProjectMenu(RuiMenu menu, int order)
        {
            var node = new CompareNode(menu.Id, CompareNodeKind.Menu,
                NonEmpty(menu.Text?.Text, menu.Id.ToString()));
            node.AddProperty("Order", order.ToString());
            // Always empty, so that menu nodes carry the same keys as NewRuiProjector's menu
            // nodes.
            node.AddProperty("ExtendRhinoMenu", string.Empty);

            int childOrder = 0;
            foreach (var child in menu.Collection.Values)
            {
                var childMenu = child as RuiMenu;
                if (childMenu != null)
                {
                    node.AddChild(ProjectMenu(childMenu, childOrder));
                }
                else
                {
                    var childItem = child as RuiMenuItem;
                    if (childItem != null)
                        node.AddChild(ProjectMenuItem(childItem, childOrder));
                }
                // The counter advances for every value, including children that are neither
                // RuiMenu nor RuiMenuItem, so Order is the position in Collection.Values, with
                // gaps where entries are skipped.
                childOrder++;
            }

            return node;
        }

        private static CompareNode ProjectMenuItem(RuiMenuItem item, int order)
        {
            // Separators are always named "(separator)"; other items try the macro's menu text,
            // then their own text, then the id.
            string name = item.IsSeparator
                ? "(separator)"
                : NonEmpty(item.Macro?.MenuTextString, item.Text?.Text, item.Id.ToString());
            var node = new CompareNode(item.Id, CompareNodeKind.MenuItem, name);
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ItemType", item.ItemType.ToString());
            node.AddProperty("IsSeparator", item.IsSeparator.ToString());
            node.AddProperty("Enabled", item.Enabled.ToString());
            node.AddProperty("Checked", item.Checked.ToString());
            node.AddProperty("MacroId", item.MacroId.ToString());
            node.AddProperty("MacroLibraryId", item.MacroLibraryId.ToString());

            // A macro child is added only when MacroId is set. If the id does not resolve to a
            // macro, an "(unresolved macro)" placeholder in slot "Menu" takes its place.
            if (item.MacroId != Guid.Empty)
            {
                var macro = item.Macro;
                if (macro == null)
                {
                    var unresolved = new CompareNode(item.MacroId, CompareNodeKind.Macro, "(unresolved macro)");
                    unresolved.AddProperty("Slot", "Menu");
                    unresolved.AddProperty("MacroId", item.MacroId.ToString());
                    node.AddChild(unresolved);
                }
                else
                {
                    node.AddChild(ProjectMacro(macro, macro.Id, "Menu"));
                }
            }

            return node;
        }

        private static List<RuiMenu> CollectMenus(RuiMenuCollection collection)
        {
            var list = new List<RuiMenu>();
            // Copies the Iterate callbacks into a list so the caller can test Count before
            // building a container, and the projection keeps the iteration order.
            collection.Iterate((id, menu) => list.Add(menu));
            return list;
        }

        /// <summary>
        /// Returns the first candidate that is neither null nor empty; for example, NonEmpty(null,
        /// "", "Edit") gives "Edit". When every candidate is null or empty, it returns string.Empty
        /// rather than null.
        /// </summary>
        private static string NonEmpty(params string[] candidates)
        {
            foreach (var candidate in candidates)
            {
                if (!string.IsNullOrEmpty(candidate))
                    return candidate;
            }
            return string.Empty;
        }
    }
}
