/*
 * Converts a .ruix file model into a CompareNode tree. Project builds the File root, then adds one
 * node per toolbar group holding that group's toolbars, then top-level nodes for toolbars that no
 * group contains, then optional "Menus" and "Extended Menus" containers. Each Project* helper
 * turns one model object into a node, writes its settings as string properties and recurses into
 * its children. The helper receives a zero-based position that becomes the node's "Order"
 * property. Empty names fall back to the object's id or a fixed label, so every node gets a
 * display name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.RuiCompare
{
    /// <summary>
    /// Internal only. Projects a post-R9 (.ruix) <see cref="RuiFile"/>
    /// into the format-agnostic <see cref="CompareNode"/> tree.
    /// </summary>
    internal static class NewRuiProjector
    {
        public static CompareNode Project(RuiFile file)
        {
            // The display name falls back to the file-name part of FilePath; for example,
            // "tools\a.ruix" gives "a.ruix".
            var docName = file.Name.GetText();
            if (string.IsNullOrEmpty(docName))
                docName = Path.GetFileName(file.FilePath ?? string.Empty);

            var root = new CompareNode(file.Id, CompareNodeKind.File, docName);
            root.AddProperty("Source", file.FilePath ?? string.Empty);
            root.AddProperty("MajorVersion", file.Version.Major.ToString());
            root.AddProperty("MinorVersion", file.Version.Minor.ToString());

            // Ids that appear as a toolbar group member inside a group and
            // are therefore shown under that group rather than as orphans.
            var grouped = new HashSet<Guid>();
            // Materialized once because the groups are walked twice: first to collect member ids,
            // then to project them. The first pass must finish before the toolbar loop so that
            // every grouped id is known when ungrouped toolbars are filtered.
            var groups = file.Groups.ToList();
            foreach (var group in groups)
                foreach (var member in group.Toolbars)
                    grouped.Add(member.Id);

            // Groups and ungrouped toolbars each number from zero, so Order is only comparable
            // among siblings of the same kind. With two groups and one ungrouped toolbar, the
            // Orders are 0, 1 and 0.
            int order = 0;
            foreach (var group in groups)
                root.AddChild(ProjectGroup(group, order++));

            order = 0;
            foreach (var toolbar in file.Toolbars)
            {
                // A toolbar listed in any group is already projected under that group, so it is
                // skipped here to avoid appearing twice.
                if (grouped.Contains(toolbar.Id))
                    continue;
                root.AddChild(ProjectToolBar(toolbar, order++));
            }

            var menus = file.Menus.ToList();
            // The container is added only when there is at least one menu, so a file without menus
            // has no "Menus" child. It uses Guid.Empty as its id because it stands for no single
            // object in the file.
            if (menus.Count > 0)
            {
                var container = new CompareNode(Guid.Empty, CompareNodeKind.Menu, "Menus");
                int m = 0;
                foreach (var menu in menus)
                    container.AddChild(ProjectMenu(menu, m++));
                root.AddChild(container);
            }

            var extended = file.ExtendedMenus.ToList();
            if (extended.Count > 0)
            {
                var container = new CompareNode(Guid.Empty, CompareNodeKind.Menu, "Extended Menus");
                int m = 0;
                foreach (var menu in extended)
                    container.AddChild(ProjectMenu(menu, m++));
                root.AddChild(container);
            }

            return root;
        }

        /// <summary>
        /// Uses the same property keys as OldRuiProjector's group nodes. The name falls back to the
        /// group id, and the floating point is written as "X,Y", for example "10,20".
        /// </summary>
        private static CompareNode ProjectGroup(NewToolbarGroup group, int order)
        {
            var name = group.Name.GetText();
            if (string.IsNullOrEmpty(name))
                name = group.Id.ToString();

            var node = new CompareNode(group.Id, CompareNodeKind.Group, name);
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ActiveToolBar", group.SelectedId.ToString());
            node.AddProperty("Floating", group.Info.Floating.ToString());
            node.AddProperty("DockLocation", group.Info.DockLocation.ToString());
            node.AddProperty("FloatingPoint",
                string.Format("{0},{1}", group.FloatingPoint.X, group.FloatingPoint.Y));

            int child = 0;
            // These toolbars come from the group itself, not from file.Toolbars, and their Order
            // counts positions within this group only.
            foreach (var toolbar in group.Toolbars)
                node.AddChild(ProjectToolBar(toolbar, child++));

            return node;
        }

        private static CompareNode ProjectToolBar(NewToolBar toolbar, int order)
        {
            var name = toolbar.Name.GetText();
            if (string.IsNullOrEmpty(name))
                name = toolbar.Id.ToString();

            var node = new CompareNode(toolbar.Id, CompareNodeKind.ToolBar, name);
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ItemDisplayStyle", toolbar.ItemDisplayStyle.ToString());
            node.AddProperty("Icon", string.Format("{0}", toolbar.Icon.Id));
            node.AddProperty("SideBarItemId", toolbar.SideBarItemId.ToString());

            int itemOrder = 0;
            foreach (var item in toolbar.Items)
                node.AddChild(ProjectButton(item, itemOrder++));

            return node;
        }

        private static CompareNode ProjectButton(ToolbarItem item, int order)
        {
            // The separator flag chooses the fallback name "(separator)" instead of the id, and is
            // also written out as the IsSeparator property.
            bool isSeparator = item.Style == ButtonStyle.Separator;

            var name = item.Name.GetText();
            if (string.IsNullOrEmpty(name))
                name = isSeparator ? "(separator)" : item.Id.ToString();

            var node = new CompareNode(item.Id, CompareNodeKind.Button, name);
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ButtonText", item.GetButtonText());
            node.AddProperty("ButtonType", item.Style.ToString());
            node.AddProperty("IsSeparator", isSeparator.ToString());
            // Separators cannot inherit a display mode.
            if (item.IsSeparator())
                node.AddProperty("DisplayStyle", ButtonDisplayMode.Bitmap.ToString());
            else
                node.AddProperty("DisplayStyle", item.ActualDisplayStyle.ToString());
            // True only when the item's own style is Inherit; the DisplayStyle property above
            // holds the resolved ActualDisplayStyle instead, so both the effective style and its
            // source are recorded.
            node.AddProperty("DisplayFromParent", (item.DisplayStyle == ButtonDisplayMode.Inherit).ToString());
            node.AddProperty("LinkedToolBar", item.Link.Id.ToString());
            node.AddProperty("LinkedToolBarFile", item.Link.SourceFileId.ToString());
            node.AddProperty("LinkStyle", item.Link.Style.ToString());
            // Separators report Guid.Empty as their icon, whatever icon object they carry.
            node.AddProperty("Icon", item.IsSeparator() ? Guid.Empty.ToString() : string.Format("{0}", item.Icon.Id));

            // Macro children are added only for non-empty slots, so a button without macros is a
            // leaf, and the slot name tells Left and Right apart.
            if (!item.Left.IsEmpty())
                node.AddChild(ProjectMacro(item.Left, "Left"));
            if (!item.Right.IsEmpty())
                node.AddChild(ProjectMacro(item.Right, "Right"));

            return node;
        }

        private static CompareNode ProjectMacro(ToolbarMacro macro, string slot)
        {
            // The name falls back to "(macro)", while the MenuText and ToolTip properties below
            // keep the raw texts, even when those are empty.
            var name = macro.GetMenuText();
            if (string.IsNullOrEmpty(name))
                name = "(macro)";

            var node = new CompareNode(macro.Id, CompareNodeKind.Macro, name);
            node.AddProperty("Slot", slot);
            node.AddProperty("Script", macro.Script ?? string.Empty);
            node.AddProperty("MenuText", macro.MenuText.GetText());
            node.AddProperty("ToolTip", macro.TooltipText.GetText());
            return node;
        }

        private static CompareNode ProjectMenu(RhinoMenu menu, int order)
        {
            var name = menu.Name.GetText();
            if (string.IsNullOrEmpty(name))
                name = menu.Id.ToString();

            var node = new CompareNode(menu.Id, CompareNodeKind.Menu, name);
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ExtendRhinoMenu", menu.ExtendRhinoMenu ?? string.Empty);

            int childOrder = 0;
            // Elements that are neither RhinoMenu nor RhinoMenuItem are skipped and take no order
            // number, so Order counts only projected children. For the sequence submenu, other,
            // item, the Orders are 0 and 1.
            foreach (var element in menu)
            {
                var childMenu = element as RhinoMenu;
                if (childMenu != null)
                {
                    node.AddChild(ProjectMenu(childMenu, childOrder++));
                    continue;
                }

                var item = element as RhinoMenuItem;
                if (item != null)
                    node.AddChild(ProjectMenuItem(item, childOrder++));
            }

            return node;
        }

        private static CompareNode ProjectMenuItem(RhinoMenuItem item, int order)
        {
            // Separators are always named "(separator)" regardless of their own name. Other items
            // try Name, then the macro's menu text, then the id.
            bool isSeparator = item.ItemType == RhinoToolbarMenuItemType.Separator;

            string name;
            if (isSeparator)
                name = "(separator)";
            else
            {
                name = item.Name.GetText();
                if (string.IsNullOrEmpty(name) && item.Macro != null)
                    name = item.Macro.MenuText.GetText();
                if (string.IsNullOrEmpty(name))
                    name = item.Id.ToString();
            }

            var node = new CompareNode(item.Id, CompareNodeKind.MenuItem, name);
            node.AddProperty("Order", order.ToString());
            node.AddProperty("ItemType", item.ItemType.ToString());
            node.AddProperty("IsSeparator", isSeparator.ToString());
            node.AddProperty("Enabled", item.Enabled.ToString());
            node.AddProperty("Checked", item.Checked.ToString());
            // The new format inlines macros; there is no macro-library id.
            node.AddProperty("MacroId", item.Macro?.Id.ToString() ?? Guid.Empty.ToString());
            node.AddProperty("MacroLibraryId", Guid.Empty.ToString());

            // The macro child is labelled slot "Menu", which matches the slot OldRuiProjector uses
            // for menu-item macros.
            if (item.Macro != null && !item.Macro.IsEmpty())
                node.AddChild(ProjectMacro(item.Macro, "Menu"));

            return node;
        }
    }
}
