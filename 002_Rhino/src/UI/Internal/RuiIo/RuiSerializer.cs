/*
 * Turns an in-memory RuiFile into an XML document whose root element "RhinoUI" holds, in fixed
 * order, extend menus, menus, toolbar groups, toolbars, macros, icons and bitmaps. Write(string)
 * opens a file, Write(Stream) wraps the stream in a UTF-8 XmlWriter and adds the document start
 * and end, and Write(XmlWriter) emits the root and each section. Failures come back as a
 * WriteResult, and the messages of caught exceptions are kept in InnerExceptions. Many writers
 * leave out attributes that hold their default value, such as enabled items, Text display style or
 * empty GUIDs, so a reader must supply those defaults. The Dump methods write plain-text listings
 * of the same collections to a StreamWriter.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Text;
using System.Xml;
using Rhino.UI.Internal.TabPanels;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiIo
{

    // Serialize the ruiFile class to XML.

    internal class RuiSerializer
    {
        /// <summary>
        /// Outcome of a Write call. UnableToOpenFileForWriting covers an
        /// UnauthorizedAccessException either when the file is opened or while the stream is
        /// written. ExceptionCaught covers any other exception caught inside Write(Stream).
        /// </summary>
        internal enum WriteResult
        {
            Success,
            NullOutputStream,
            UnableToOpenFileForWriting,
            ExceptionCaught,
        }

        // ---------------------------------------------------------------------------------------------------------------------------------------

        // Private persistent data.

        private RuiFile File { get; }
        /// <summary>
        /// Holds only the Message of each exception passed to ExceptionHandler. Nothing here clears
        /// it, so messages build up across repeated writes on the same instance.
        /// </summary>
        private List<string> InnerExceptions { get; } = new List<string>();

        // ---------------------------------------------------------------------------------------------------------------------------------------

        public RuiSerializer(RuiFile file)
        {
            // Stored without a null check, and every section writer dereferences File, so a null
            // file surfaces as an exception during writing.
            File = file;
        }

        /// <summary>
        /// Only UnauthorizedAccessException from opening the file is mapped to a result. Any other
        /// exception thrown by the FileStream constructor, such as a missing directory, propagates
        /// to the caller.
        /// </summary>
        public WriteResult Write(string fileName)
        {
            FileStream outputStream;
            try
            {
                // FileMode.Create truncates an existing file or creates a new one, so a failed
                // write afterwards can leave a partial or empty file behind.
                outputStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            }
            catch (UnauthorizedAccessException)
            {
                return WriteResult.UnableToOpenFileForWriting;
            }

            // Disposes the file stream after Write(Stream) returns, whichever result it gives.
            using (outputStream)
            {
                return Write(outputStream);
            }
        }

        public WriteResult Write(Stream outputStream)
        {
            // Checked before the try block because the finally clause calls Flush on the stream
            // and would throw on null.
            if (outputStream == null)
            {
                return WriteResult.NullOutputStream;
            }

            try
            {
                using (XmlWriter writer = XmlWriterExtension.Create(outputStream, Encoding.UTF8))
                {
                    writer.WriteStartDocument();

                    // As shown, Write(XmlWriter) either returns Success or throws, so this result
                    // is Success unless one of the catch blocks below runs.
                    WriteResult result = Write(writer);

                    // WriteEndDocument closes any elements still open, so the document stays well
                    // formed even if a section writer left one unclosed.
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();

                    return result;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // An access failure during writing is reported the same way as a failure to open
                // the file.
                return WriteResult.UnableToOpenFileForWriting;
            }
            catch (Exception e)
            {
                // Records the message and reports ExceptionCaught. Whatever XML was already
                // flushed stays in the stream.
                ExceptionHandler(e);
                return WriteResult.ExceptionCaught;
            }
            finally
            {
                // Runs on every path, including after an exception. It only flushes; closing the
                // stream is left to whoever opened it, which is Write(string) when a file name was
                // given.
                outputStream.Flush();
            }
        }

        /// <summary>
        /// Does not call WriteStartDocument, so it can write into an XmlWriter the caller already
        /// started. It opens the root element through WriteRootElement and closes it at the end, so
        /// the section calls must stay between those two steps.
        /// </summary>
        public WriteResult Write(XmlWriter writer)
        {
            WriteRootElement(writer, RuiFile.CurrentMajorVersion);
            // An alternate menu table, when non-null, replaces the file's own table in the output.
            // Each menu section is skipped entirely when its collection is empty.
            WriteMenuCollection(writer, File.AlternateExtendMenuTableToWrite ?? File.ExtendMenus, "extend_rhino_menus");
            WriteMenuCollection(writer, File.AlternateMenuTableToWrite ?? File.Menus, "menus");
            WriteToolBarGroupCollection(writer);
            WriteToolbarCollection(writer);
            WriteMacroCollection(writer);
            WriteIconCollection(writer);
            WriteBitmapCollection(writer);
            writer.WriteEndElement();

            return WriteResult.Success;
        }

        /// <summary>
        /// Only versions 4 through CurrentMajorVersion are accepted. Write always passes the
        /// current version, so the check passes on that path. If it did throw, Write(Stream) would
        /// turn the InvalidDataException into ExceptionCaught.
        /// </summary>
        private void WriteRootElement(XmlWriter writer, int majorVersion)
        {
            if (majorVersion < 4 ||
                majorVersion > RuiFile.CurrentMajorVersion)
            {
                throw new InvalidDataException(string.Format("Invalid file version: {0}", majorVersion));
            }

            writer.WriteStartElement("RhinoUI");

            // Root attributes must be written before any section adds child content, because an
            // XmlWriter cannot add attributes to an element after its content has started.
            writer.WriteAttributeValue("major_ver", majorVersion);
            writer.WriteAttributeValue("minor_ver", 0);                      // Reserved for future use

            writer.WriteAttributeValue("guid", File.Id);
            writer.WriteAttributeValue("plug_in_guid", File.PlugInId);

            WriteSideBarAttribute(writer);
        }

        private void WriteSideBarAttribute(XmlWriter writer)
        {
            // An empty SideBar GUID means no sidebar_one attribute is written on the root.
            if (File.SideBar == Guid.Empty)
            {
                return;
            }

            File.ToolBarGroups.GetItem(File.SideBar);

            writer.WriteAttributeValue("sidebar_one", File.SideBar);
        }

        // ---------------------------------------------------------------------------------------------------------------------------------------

        private void WriteMenuCollection(XmlWriter writer, RuiMenuCollection collection, string key)
        {
            // An empty collection writes nothing, not even an empty element. By contrast,
            // tool_bar_groups, tool_bars, macros and bitmaps are always written.
            if (collection.Count <= 0)
            {
                return;
            }

            writer.WriteStartElement(key);
            foreach (RuiMenu menu in collection)
            {
                WriteMenu(writer, menu);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Recurses through WriteMenuObject, so nested menus become nested menu elements.
        /// Attributes come before WriteObjectProperties because that call starts child content.
        /// </summary>
        private void WriteMenu(XmlWriter writer, RuiMenu menu)
        {
            writer.WriteStartElement("menu");
            WriteObjectAttributes(writer, menu);

            // A null value is written as an empty string. Backspace characters are replaced with
            // '~', so "A\bB" is stored as "A~B".
            writer.WriteAttributeValue("ExtendRhinoMenu", menu.ExtendRhinoMenu?.Replace('\b', '~') ?? "");

            WriteObjectProperties(writer, menu);

            foreach (RuiMenuObject menuObject in menu)
            {
                WriteMenuObject(writer, menuObject);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Menus are tested first and handled recursively. An object that is neither a RuiMenu nor
        /// a RuiMenuItem is skipped without output.
        /// </summary>
        private void WriteMenuObject(XmlWriter writer, RuiMenuObject menuObject)
        {
            RuiMenu menu = menuObject as RuiMenu;
            if (menu != null)
            {
                WriteMenu(writer, menu);
                return;
            }

            RuiMenuItem menuItem = menuObject as RuiMenuItem;
            if (menuItem != null)
            {
                WriteMenuItem(writer, menuItem);
            }
        }

        private void WriteMenuItem(XmlWriter writer, RuiMenuItem item)
        {
            writer.WriteStartElement("menu_item");
            WriteObjectAttributes(writer, item);

            if (item.ItemType != MenuItemType.Normal)
            {
                // Written only for non-Normal types, as the enum name in lower case, so Normal is
                // the default a reader must assume when the attribute is absent.
                writer.WriteAttributeString("item_type", item.ItemType.ToString().ToLowerInvariant());
            }

            // enabled, checked and DemandLoadUpdatePlugIn are each written only when they differ
            // from their defaults of true, false and false.
            if (item.Enabled == false)
            {
                writer.WriteAttributeValue("enabled", item.Enabled);
            }

            if (item.Checked == true)
            {
                writer.WriteAttributeValue("checked", item.Checked);
            }

            if (item.DemandLoadUpdatePlugIn == true)
            {
                writer.WriteAttributeValue("DemandLoadUpdatePlugIn", item.DemandLoadUpdatePlugIn);
            }

            // Unlike the menu version, this value is written unconditionally and without the '\b'
            // to '~' replacement.
            writer.WriteAttributeValue("ExtendRhinoMenu", item.ExtendRhinoMenu);

            WriteObjectProperties(writer, item);

            writer.WriteValue("macro_id", item.MacroId);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Plain-text listing of menus using the same alternate-table precedence as Write, but
        /// without the extend-menus table. The item counter numbers only leaf items; submenus are
        /// handed to DumpMenuItem with one tab of indent.
        /// </summary>
        private void DumpMenu(StreamWriter writer)
        {
            RuiMenuCollection menuCollection = File.AlternateMenuTableToWrite ?? File.Menus;

            writer.WriteLine(string.Format("{0} Menus", (menuCollection).Count));
            DumpLine(writer);

            int menuCounter = 0;
            foreach (RuiMenu menu in menuCollection)
            {
                writer.WriteLine(string.Format("Menu<{0}>({1}): {2}", ++menuCounter, menu.Id, menu));

                int menuItemCounter = 0;
                foreach (KeyValuePair<Guid, RuiMenuObject> pair in menu.Collection)
                {
                    RuiMenu subMenu = pair.Value as RuiMenu;
                    if (subMenu != null)
                    {
                        DumpMenuItem(writer, "\t", subMenu);
                    }
                    else
                    {
                        writer.WriteLine(string.Format("\tMenu item<{0}>({1}): {2}", ++menuItemCounter, pair.Value.Id, pair.Value));
                    }
                }
            }

            DumpLine(writer);
        }

        /// <summary>
        /// Recurses with one more tab per nesting level. Each level restarts its own item counter
        /// at zero, so numbering is local to each submenu.
        /// </summary>
        private void DumpMenuItem(StreamWriter writer, string tab, RuiMenu menu)
        {
            writer.WriteLine(string.Format("{0}Sub menu<{1}: {2}> Count({3})", tab, menu.Id, menu, menu.Collection.Count));

            int menuItemCounter = 0;
            foreach (KeyValuePair<Guid, RuiMenuObject> pair in menu.Collection)
            {
                RuiMenu subMenu = pair.Value as RuiMenu;
                if (subMenu != null)
                {
                    DumpMenuItem(writer, tab + "\t", subMenu);
                }
                else
                {
                    writer.WriteLine(string.Format("{0}\tMenu item<{1}>({2}): {3}", tab, ++menuItemCounter, pair.Key, pair.Value));
                }
            }
        }

        // ---------------------------------------------------------------------------------------------------------------------------------------

        private void WriteToolBarGroupCollection(XmlWriter writer)
        {
            // Always writes the tool_bar_groups element, even when there are no groups.
            writer.WriteStartElement("tool_bar_groups");
            foreach (RuiToolBarGroup group in File.ToolBarGroups)
            {
                WriteToolBarGroupCollection(writer, group);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// For each group, writes its attributes, then text, then one element per item. The
        /// dock_bar_info element comes last and is skipped when DockBarInfo is null.
        /// </summary>
        private void WriteToolBarGroupCollection(XmlWriter writer, RuiToolBarGroup group)
        {
            writer.WriteStartElement("tool_bar_group");
            WriteObjectAttributes(writer, group);

            writer.WriteAttributeValue("dock_bar_guid64", group.DockBarId);
            writer.WriteAttributeValue("active_tool_bar_group", group.ActiveToolBarId);
            writer.WriteAttributeValue("single_file", group.SingleFile);
            writer.WriteAttributeValue("hide_single_tab", group.HideSingleTab);
            writer.WriteAttributeValue("point_floating", group.PointFloating);

            WriteObjectProperties(writer, group);

            foreach (RuiToolBarGroupItem item in group)
            {
                WriteToolBarGroupItem(writer, item);
            }

            WriteDockBarInfo(writer, group.DockBarInfo);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Attributes first, then text, then an optional sidebar element, then the tool_bar_id
        /// value. The attributes have to come first because everything after them is child content.
        /// </summary>
        private void WriteToolBarGroupItem(XmlWriter writer, RuiToolBarGroupItem item)
        {
            writer.WriteStartElement("tool_bar_group_item");
            WriteToolBarGroupItemAttributes(writer, item);
            WriteObjectProperties(writer, item);

            WriteSidebarItem(writer, item.SideBarId);

            writer.WriteValue("tool_bar_id", item.ToolBarId);

            writer.WriteEndElement();
        }

        private void WriteToolBarGroupItemAttributes(XmlWriter writer, RuiToolBarGroupItem item)
        {
            WriteObjectAttributes(writer, item);

            // Every item carries the same constant 1.1 version pair, whatever the item holds.
            writer.WriteAttributeValue("major_version", 1);
            writer.WriteAttributeValue("minor_version", 1);

            // as_menu appears only when true.
            if (item.AsMenu)
            {
                writer.WriteAttributeValue("as_menu", item.AsMenu);
            }
        }

        // if there is a sidebar associated with the item this will write a sidebar element
        private static void WriteSidebarItem(XmlWriter writer, Guid guidGroup)
        {
            // Writes a sidebar element only for a non-empty group GUID. Its guid attribute is
            // always PanelIds.Sidebar, and the item's SideBarId becomes the element text.
            if (guidGroup != Guid.Empty)
            {
                writer.WriteStartElement("sidebar");
                writer.WriteAttributeValue("guid", PanelIds.Sidebar);
                writer.WriteString(guidGroup);
                writer.WriteEndElement();
            }
        }

        private void WriteDockBarInfo(XmlWriter writer, RuiDockBarInfo info)
        {
            if (info == null)
            {
                return;
            }

            writer.WriteStartElement("dock_bar_info");
            WriteDockBarInfoAttributes(writer, info);
            WriteObjectProperties(writer, info);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Starts with the common object attributes, then writes the dock state attributes.
        /// </summary>
        private void WriteDockBarInfoAttributes(XmlWriter writer, RuiDockBarInfo info)
        {
            WriteObjectAttributes(writer, info);

            writer.WriteAttributeValue("dpi_scale", 150);    // Currently only 150
            writer.WriteAttributeValue("dock_bar", info.DockBar);
            writer.WriteAttributeValue("docking", info.Docking);
            writer.WriteAttributeValue("horz", info.Horz);
            writer.WriteAttributeValue("visible", info.Visible);
            writer.WriteAttributeValue("floating", info.Floating);
            // The casts to double make these values go through whichever WriteAttributeValue
            // overload takes a double.
            writer.WriteAttributeValue("mru_float_style", (double)info.MruFloatStyle);
            writer.WriteAttributeValue("bar_id", (double)info.BarId);
            writer.WriteAttributeValue("mru_width", (double)info.MruWidth);
            writer.WriteAttributeValue("point_pos", info.Position);
            writer.WriteAttributeValue("float_point", info.MruFloatPos);
            writer.WriteAttributeValue("rect_mru_dock_pos", info.MruDockPos);
            // The raw MruDockId is stored numerically in dock_location_u, and its converted
            // DockLocation is stored by enum name in dock_location.
            writer.WriteAttributeValue("dock_location_u", (double)info.MruDockId);
            writer.WriteAttributeValue("dock_location", RuiDockBarInfo.DockBarDockLocationToDockLocation(info.MruDockId).ToString());
            // The stored float_size is the value returned by
            // TabPanelUtilities.ClampToVirtualScreenSize, not the raw SizeFloating.
            writer.WriteAttributeValue("float_size", TabPanelUtilities.ClampToVirtualScreenSize(info.SizeFloating));
        }

        /// <summary>
        /// The anonymous delegate captures itemCounter, so items are numbered 1, 2, 3 within each
        /// group, and the counter resets for the next group.
        /// </summary>
        private void DumpToolBarGroupCollection(StreamWriter writer)
        {
            writer.WriteLine(string.Format("{0} ToolBarGroups", File.ToolBarGroups.Count));
            DumpLine(writer);

            int groupCounter = 0;
            foreach (RuiToolBarGroup group in File.ToolBarGroups)
            {
                writer.WriteLine(string.Format("ToolBarGroup<{0}>({1}): {2}", ++groupCounter, group.Id, group));

                int itemCounter = 0;
                group.Iterate(delegate (Guid key, RuiToolBarGroupItem item)
                {
                    writer.WriteLine(string.Format("\tToolBarGroupItem<{0}>({1}): {2}", ++itemCounter, item.Id, item));
                });
            }

            DumpLine(writer);
        }

        // ---------------------------------------------------------------------------------------------------------------------------------------

        private void WriteToolbarCollection(XmlWriter writer)
        {
            // Always writes the tool_bars element, even when the file has no toolbars.
            writer.WriteStartElement("tool_bars");
            foreach (RuiToolBar toolbar in File.ToolBars)
            {
                WriteToolbar(writer, toolbar);
            }
            writer.WriteEndElement();
        }

        private void WriteToolbarAttributes(XmlWriter writer, RuiToolBar toolbar)
        {
            WriteObjectAttributes(writer, toolbar);
            writer.WriteAttributeValue("bitmap_id", toolbar.BitmapId);

            // item_display_style is omitted for Text, so Text is the default a reader must assume.
            if (toolbar.ItemDisplayStyle != ItemDisplayStyle.Text)
            {
                writer.WriteAttributeValue("item_display_style", ItemDisplayStyleString.ToString(toolbar.ItemDisplayStyle));
            }
        }

        private void WriteToolbar(XmlWriter writer, RuiToolBar toolbar)
        {
            writer.WriteStartElement("tool_bar");
            WriteToolbarAttributes(writer, toolbar);
            WriteObjectProperties(writer, toolbar);

            foreach (RuiToolBarItem item in toolbar)
            {
                WriteToolBarItem(writer, item);
            }


            writer.WriteEndElement();
        }

        private void WriteToolBarItemAttributes(XmlWriter writer, RuiToolBarItem item)
        {
            WriteObjectAttributes(writer, item);

            writer.WriteAttributeValue("bitmap_id", item.BitmapId);

            if (item.DisplayStyle != ItemDisplayStyle.Text)
            {
                writer.WriteAttributeString("button_display_mode", ItemDisplayStyleString.ToString(item.DisplayStyle));
            }

            // display_style_from_parent appears only when false. Likewise, button_display_mode is
            // written only when not Text and button_style only when not Bitmap.
            if (!item.DisplayModeFromParent)
            {
                writer.WriteAttributeValue("display_style_from_parent", item.DisplayModeFromParent);
            }

            if (item.ButtonType != ToolbarItemButtonType.Bitmap)
            {
                writer.WriteAttributeValue("button_style", ToolbarItemButtonTypeString.ToString(item.ButtonType));
            }

            // enabled appears only when false.
            if (item.Enabled == false)
            {
                writer.WriteAttributeValue("enabled", item.Enabled);
            }
        }

        /// <summary>
        /// True only for a non-empty id that differs from this file's Id. For example, with File.Id
        /// = A, a reference id of A or Guid.Empty gives false and no source_file_guid attribute,
        /// while an id of B gives true.
        /// </summary>
        private bool ShouldWriteSourceFileId(Guid id)
        {
            return id != Guid.Empty && File.Id != id;
        }

        private void WriteToolBarItem(XmlWriter writer, RuiToolBarItem item)
        {
            writer.WriteStartElement("tool_bar_item");
            WriteToolBarItemAttributes(writer, item);
            WriteObjectProperties(writer, item);

            // The left_macro_id element appears only for a non-empty id. The library macro id is
            // passed to WriteValue either way.
            if (item.LeftMacroId != Guid.Empty)
            {
                writer.WriteStartElement("left_macro_id");

                if (ShouldWriteSourceFileId(item.LeftMacroFileId))
                {
                    writer.WriteAttributeValue("source_file_guid", item.LeftMacroFileId);
                }

                writer.WriteString(item.LeftMacroId);
                writer.WriteEndElement();
            }
            writer.WriteValue("left_macro_lib_id", item.LeftLibMacroId);

            if (item.RightMacroId != Guid.Empty)
            {
                writer.WriteStartElement("right_macro_id");

                if (ShouldWriteSourceFileId(item.RightMacroFileId))
                {
                    writer.WriteAttributeValue("source_file_guid", item.RightMacroFileId);
                }

                writer.WriteString(item.RightMacroId);
                writer.WriteEndElement();
            }
            writer.WriteValue("right_macro_lib_id", item.RightLibMacroId);

            // Skipped when ButtonText is null or holds no strings.
            WriteText(writer, item.ButtonText, "button_text");

            // The link element is written only when a linked toolbar is set. The style attribute
            // has to be written before WriteString, since attributes cannot follow element text.
            if (item.LinkedToolBarId != Guid.Empty)
            {
                writer.WriteStartElement("link");

                if (ShouldWriteSourceFileId(item.LinkedToolBarFileId))
                {
                    writer.WriteAttributeValue("source_file_guid", item.LinkedToolBarFileId);
                }

                writer.WriteAttributeString("style", ToolbarItemLinkStyleString.ToString(item.ItemLinkStyle));

                // set our link id
                writer.WriteString(item.LinkedToolBarId);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        // write out a sorted text element
        public static void WriteText(XmlWriter writer, RuiText text, string key)
        {
            if (text == null || text.Strings.Count < 1)
            {
                return;
            }

            writer.WriteStartElement(key);

            // sort strings by locale ids
            foreach (var pair in text.Strings.OrderBy(s => s.Key))
            {
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    writer.WriteElementString(string.Format("locale_{0}", pair.Key), pair.Value);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Like the toolbar-group dump, the closure-captured counter numbers the items within each
        /// toolbar and restarts for every toolbar.
        /// </summary>
        private void DumpToolbarCollection(StreamWriter writer)
        {
            writer.WriteLine(string.Format("{0} ToolBars", File.ToolBars.Count));
            DumpLine(writer);

            int toolBarCounter = 0;
            foreach (RuiToolBar toolbar in File.ToolBars)
            {
                writer.WriteLine(string.Format("ToolBar<{0}>({1}): {2}", ++toolBarCounter, toolbar.Id, toolbar));

                int itemCounter = 0;
                toolbar.Iterate(delegate (Guid key, RuiToolBarItem item)
                {
                    writer.WriteLine(string.Format("\tToolBarItem<{0}>({1}): {2}", ++itemCounter, item.Id, item));
                });
            }

            DumpLine(writer);
        }

        // ----------------------------------------------------------------------------------------------------------------------------------

        private void WriteMacroCollection(XmlWriter writer)
        {
            // Always writes the macros element, even when there are no macros.
            writer.WriteStartElement("macros");
            foreach (RuiMacro macro in File.Macros)
            {
                WriteMacro(writer, macro);
            }
            writer.WriteEndElement();
        }

        private void DumpMacroCollection(StreamWriter writer)
        {
            writer.WriteLine(string.Format("{0} Macros", File.Macros.Count));
            DumpLine(writer);

            int macroCounter = 0;
            foreach (RuiMacro macro in File.Macros)
            {
                writer.WriteLine(string.Format("Macro<{0}>({1}): {2}", ++macroCounter, macro.Id, macro));
            }

            DumpLine(writer);
        }

        private void WriteMacroAttributes(XmlWriter writer, RuiMacro macro)
        {
            WriteObjectAttributes(writer, macro);
            writer.WriteAttributeValue("bitmap_id", macro.BitmapId);

            // private appears only when true.
            if (macro.PrivateMacro)
            {
                writer.WriteAttributeValue("private", macro.PrivateMacro);
            }
        }

        private void WriteMacro(XmlWriter writer, RuiMacro macro)
        {
            writer.WriteStartElement("macro_item");
            WriteMacroAttributes(writer, macro);
            WriteObjectProperties(writer, macro);

            // Each localized text is written only when it is non-null and Equals reports it
            // different from macro.Text. Text that duplicates the main text is therefore left out,
            // and a reader must fall back to Text.
            if (macro.ToolTip != null && !macro.ToolTip.Equals(macro.Text))
            {
                WriteText(writer, macro.ToolTip, "tooltip");
            }

            if (macro.HelpText != null && !macro.HelpText.Equals(macro.Text))
            {
                WriteText(writer, macro.HelpText, "help_text");
            }

            if (macro.ButtonText != null && !macro.ButtonText.Equals(macro.Text))
            {
                WriteText(writer, macro.ButtonText, "button_text");
            }

            if (macro.MenuText != null && !macro.MenuText.Equals(macro.Text))
            {
                WriteText(writer, macro.MenuText, "menu_text");
            }

            // The script element is omitted when Script is null or empty.
            if (!string.IsNullOrEmpty(macro.Script))
            {
                writer.WriteElementString("script", macro.Script);
            }

            writer.WriteEndElement();
        }

        // ----------------------------------------------------------------------------------------------------------------------------------

        private void WriteIconCollection(XmlWriter writer)
        {
            // An empty icon table writes no icons element at all.
            if (File.Icons.Count < 1)
            {
                return;
            }

            writer.WriteStartElement("icons");
            foreach (RuiVectorImage vectorImage in File.Icons)
            {
                WriteRuiVectorImage(writer, vectorImage);
            }
            writer.WriteEndElement();
        }

        private void DumpIconCollection(StreamWriter writer)
        {
            writer.WriteLine(string.Format("{0} Icons", File.Icons.Count));
            DumpLine(writer);

            int iconCounter = 0;
            foreach (RuiVectorImage vectorImage in File.Icons)
            {
                writer.WriteLine(string.Format("Icon<{0}>({1})", ++iconCounter, vectorImage.Id));
            }

            DumpLine(writer);
        }

        /// <summary>
        /// Drops everything before the first "&lt;svg", such as an XML declaration or comments. For
        /// example, "&lt;?xml version='1.0'?&gt;\n&lt;svg ...&gt;" becomes "&lt;svg ...&gt;".
        /// Returns an empty string for null, whitespace, or text with no "&lt;svg".
        /// </summary>
        public static string TrimSvgString(string svg)
        {
            if (string.IsNullOrWhiteSpace(svg))
            {
                return string.Empty;
            }

            int start = svg.IndexOf("<svg");
            if (start < 0)
            {
                return string.Empty;
            }

            return svg.Substring(start)?.TrimStart('\n', '\r') ?? string.Empty;
        }

        /// <summary>
        /// Returns false and writes nothing for a null image, or when both Name and LightSvg are
        /// empty. It returns true once an icon element has been written.
        /// </summary>
        private bool WriteRuiVectorImage(XmlWriter writer, RuiVectorImage image)
        {
            if (image == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(image.Name) &&
                string.IsNullOrEmpty(image.LightSvg))
            {
                return false;
            }

            writer.WriteStartElement("icon");
            writer.WriteAttributeValue("guid", image.Id);
            // A resource takes precedence: the element then carries only guid and resource, with
            // no svg or png children. If there is no resource and Name is blank but LightSvg is
            // set, only the guid attribute is written.
            if (!string.IsNullOrEmpty(image.Resource))
            {
                writer.WriteAttributeString("resource", image.Resource);
            }
            else if (!string.IsNullOrWhiteSpace(image.Name))
            {
                // Only the file-name part of Name is kept, so "icons/Box.svg" is stored as
                // "Box.svg".
                writer.WriteAttributeString("name", Path.GetFileName(image.Name));
                WriteSvgString(writer, "light", image.LightSvg);
                WriteSvgString(writer, "dark", image.DarkSvg);

                // Blank or whitespace variants are skipped, and each remaining string becomes its
                // own png element.
                if (image.Bitmaps != null && image.Bitmaps.Length > 0)
                {
                    foreach (var variant in image.Bitmaps ?? Array.Empty<string>())
                    {
                        if (string.IsNullOrWhiteSpace(variant))
                        {
                            continue;
                        }

                        writer.WriteElementString("png", variant);
                    }
                }
            }
            writer.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Nothing is written when trimming leaves only whitespace, so an image with no dark SVG
        /// simply has no dark element.
        /// </summary>
        private void WriteSvgString(XmlWriter writer, string key, string svgString)
        {
            var trimmedSvgString = TrimSvgString(svgString);
            if (!string.IsNullOrWhiteSpace(trimmedSvgString))
            {
                writer.WriteStartElement(key);
                // WriteRaw inserts the SVG markup unescaped, so it becomes child elements rather
                // than text. The writer does not check it, so malformed SVG yields malformed XML.
                writer.WriteRaw(trimmedSvgString);
                writer.WriteEndElement();
            }
        }

        // ----------------------------------------------------------------------------------------------------------------------------------

        internal void WriteBitmapCollection(XmlWriter writer)
        {
            // An alternate bitmap table, when non-null, replaces the file's own bitmaps in the
            // output.
            RuiBitmapCollections collections = File.AlternateBitmapTableToWrite ?? File.Bitmaps;

            writer.WriteStartElement("bitmaps");
            WriteBitmapCollection(writer, collections.SmallBitmaps, "small_bitmap");
            // MediumBitmaps is stored under the element name normal_bitmap.
            WriteBitmapCollection(writer, collections.MediumBitmaps, "normal_bitmap");
            WriteBitmapCollection(writer, collections.LargeBitmaps, "large_bitmap");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Static so it can be called without a serializer instance. It writes the cell size, one
        /// bitmap_item per entry mapping a GUID to its index, and then the whole bitmap as PNG.
        /// </summary>
        internal static void WriteBitmapCollection(XmlWriter writer, RuiBitmapCollection collection, string key)
        {
            writer.WriteStartElement(key);
            writer.WriteAttributeValue("item_width", collection.Width);
            writer.WriteAttributeValue("item_height", collection.Height);

            // Write all our items
            foreach (var pair in collection.Items)
            {
                writer.WriteStartElement("bitmap_item");

                writer.WriteAttributeValue("guid", pair.Key);
                writer.WriteAttributeValue("index", pair.Value.Index);

                writer.WriteEndElement();
            }

            // Write out the bitmap so we don't have to rebuild it at runtime
            if (collection.Bitmap != null)
            {
                writer.WriteStartElement("bitmap");

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        collection.Bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        var data = stream.ToArray();
                        if (data != null && data.Length != 0)
                        {
                            // Encoded as Base64 with InsertLineBreaks, which breaks the text every
                            // 76 characters. An empty PNG buffer leaves the bitmap element empty.
                            writer.WriteString(Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks));
                        }
                    }
                }
                catch (Exception e)
                {
                    // Reported to RuiFile.ExceptionHandler rather than this instance's list,
                    // because the method is static. The bitmap element is still closed below, so
                    // the document stays well formed.
                    RuiFile.ExceptionHandler(e);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        // ---------------------------------------------------------------------------------------------------------------------------------------

        private void WriteObjectProperties(XmlWriter writer, IRuiObject obj)
        {
            // The text element is written first. WriteSimpleProperties currently writes nothing,
            // so text is the only child this adds.
            WriteText(writer, obj.Text, "text");
            WriteSimpleProperties(writer, obj);
        }

        /// <summary>
        /// Must run straight after WriteStartElement and before any child content, because it only
        /// adds attributes. It writes guid, platforms and user attributes, then the two import
        /// GUIDs, skipping any GUID that is empty.
        /// </summary>
        private void WriteObjectAttributes(XmlWriter writer, IRuiObject obj)
        {
            WriteSimpleAttribute(writer, obj);
            WriteGuidAttribute(writer, "ImportedFromFileGuid", obj.ImportedFromFileId);
            WriteGuidAttribute(writer, "ImportedFromItemGuid", obj.ImportedFromItemId);
        }

        private static void WriteSimpleProperties(XmlWriter writer, IRuiSimpleObject simple)
        {
            // No-op
        }

        private static void WriteSimpleAttribute(XmlWriter writer, IRuiSimpleObject simple)
        {
            WriteGuidAttribute(writer, "guid", simple.Id);

            // platforms is omitted for Both and otherwise holds the enum's ToString text.
            if (simple.SupportedPlatforms != RuiSupportedPlatform.Both)
            {
                writer.WriteAttributeString("platforms", string.Format("{0}", simple.SupportedPlatforms));
            }

            // Keys become attribute names verbatim, so each must be a valid XML name not already
            // used on the same element. Entries whose value is null are skipped.
            foreach (var attribute in simple.UserAttributes)
            {
                if (attribute.Value != null)
                {
                    writer.WriteAttributeString(attribute.Key, attribute.Value.ToString());
                }
            }
        }

        private static void WriteGuidAttribute(XmlWriter writer, string key, Guid id)
        {
            // An empty GUID writes no attribute, so a reader must treat a missing GUID attribute
            // as Guid.Empty.
            if (id == Guid.Empty)
            {
                return;
            }

            writer.WriteAttributeValue(key, id);
        }

        // ---------------------------------------------------------------------------------------------------------------------------------------

        private void DumpLine(StreamWriter writer)
        {
            writer.WriteLine("----------------------------------------------------------------------------------------------------");
        }

        /// <summary>
        /// Keeps only the message text. The exception object and its stack trace are not retained.
        /// </summary>
        internal void ExceptionHandler(Exception exception)
        {
            InnerExceptions.Add(exception.Message);
        }
    }
}
