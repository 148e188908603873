/*
 * Holds a RUI file's top-level menus keyed by id, using the shared collection base for attribute
 * and text parsing. ParseElement turns each menu child into a RuiMenu, and Write emits them again
 * under a root element named by the caller. Dump writes an indented text listing and nests
 * submenus through recursion.
 */
using System;
using System.IO;
using System.Xml;

namespace Rhino.UI.RuiIo
{
    class RuiMenuCollection : RuiToolBarCollectionT<RuiMenu>
    {
        public static class Key
        {
            public const string Menu = "menu";
        }

        internal RuiMenuCollection(RuiFile file) : base(file)
        {
        }

        internal void Write(XmlWriter writer, string rootKey)
        {
            writer.WriteStartElement(rootKey);
            foreach (var kv in Collection)
                kv.Value.Write(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A menu whose Parse fails is dropped, and a repeated id replaces the earlier menu. The
        /// method returns true in every case.
        /// </summary>
        protected override bool ParseElement(XmlReader reader)
        {
            if (reader.Name == Key.Menu)
            {
                var menu = new RuiMenu(this);
                if (menu.Parse(reader))
                {
                    Collection[menu.Id] = menu;
                }
            }
            return true;
        }

        public override void Dump(StreamWriter writer)
        {
            writer.WriteLine(string.Format("{0} Menus", Collection.Count));
            DumpLine(writer);
            int menuCount = 0;
            foreach (var kv in Collection)
            {
                // Menu numbers start at 1 for each dump. Item numbers restart for each menu and do
                // not count submenus.
                writer.WriteLine(string.Format("Menu<{0}>({1}): {2}", ++menuCount, kv.Value.Id, kv.Value));
                int itemCount = 0;
                foreach (var item in kv.Value.Collection)
                {
                    if (item.Value is RuiMenu ms)
                    {
                        DumpMenu(writer, "\t", ms);
                        continue;
                    }
                    writer.WriteLine(string.Format("\tMenu item<{0}>({1}): {2}", ++itemCount, item.Value.Id, item.Value));
                }
            }
            DumpLine(writer);
        }

        /// <summary>
        /// Each nesting level adds one tab. Submenu items print their dictionary key, where
        /// top-level items print item.Value.Id.
        /// </summary>
        void DumpMenu(StreamWriter writer, string tab, RuiMenu menu)
        {
            writer.WriteLine(string.Format("{0}Sub menu<{1}: {2}> Count({3})", tab, menu.Id, menu, menu.Collection.Count));
            int itemCount = 0;
            foreach (var item in menu.Collection)
            {
                if (item.Value is RuiMenu ms)
                {
                    DumpMenu(writer, tab + "\t", ms);
                    continue;
                }
                writer.WriteLine(string.Format("{0}\tMenu item<{1}>({2}): {3}", tab, ++itemCount, item.Key, item.Value));
            }
        }
    }
}
