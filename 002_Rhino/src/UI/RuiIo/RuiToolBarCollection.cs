/*
 * Holds a RUI file's toolbars keyed by id and reads and writes the tool_bars element. ParseElement
 * builds a RuiToolBar from each tool_bar child and skips any other element with its whole subtree.
 * Dump lists each toolbar followed by its items.
 */
using System;
using System.IO;
using System.Xml;

namespace Rhino.UI.RuiIo
{
    class RuiToolBarCollection : RuiToolBarCollectionT<RuiToolBar>
    {
        public static class Key
        {
            public const string ToolBar = "tool_bar";
        }

        internal RuiToolBarCollection(RuiFile file) : base(file)
        {
        }

        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement("tool_bars");
            foreach (var kv in Collection)
                kv.Value.Write(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A toolbar whose Parse fails is discarded, and a repeated id replaces the earlier one.
        /// Skip moves past the unknown element's whole subtree, so the base loop does not see that
        /// element again.
        /// </summary>
        protected override bool ParseElement(XmlReader reader)
        {
            if (reader.Name == Key.ToolBar)
            {
                var toolBar = new RuiToolBar(this);
                if (toolBar.Parse(reader))
                {
                    Collection[toolBar.Id] = toolBar;
                }
            }
            else
            {
                reader.Skip();
            }
            return true;
        }

        public override void Dump(StreamWriter writer)
        {
            writer.WriteLine(string.Format("{0} ToolBars", Collection.Count));
            DumpLine(writer);
            int toolBarCount = 0;
            foreach (var kv in Collection)
            {
                // The toolbar number restarts at 1 for each dump, and the item number restarts for
                // each toolbar.
                writer.WriteLine(string.Format("ToolBar<{0}>({1}): {2}", ++toolBarCount, kv.Value.Id, kv.Value));
                int itemCount = 0;
                foreach (var item in kv.Value.Collection)
                {
                    writer.WriteLine(string.Format("\tToolBarItem<{0}>({1}): {2}", ++itemCount, item.Value.Id, item.Value));
                }
            }
            DumpLine(writer);
        }
    }
}
