/*
 * A toolbar read from or written to a tool_bar element: its bitmap id, item display style and icon
 * attributes, plus tool_bar_item children. The collection base class parses it through
 * ParseAttribute, ChildElementName and NewChildItem. Attributes this class does not recognize fall
 * through to the base parser.
 */
using System;
using System.Xml;

namespace Rhino.UI.RuiIo
{
    class RuiToolBar : RuiObjectWithCollection<RuiToolBarItem>
    {
        public static class Key
        {
            public const string Icon = "icon";
            public const string Item = "tool_bar_item";
            public const string ItemDisplayStyle = "item_display_style";
            public const string BitmapId = "bitmap_id";
        }

        public string Icon { get; private set; }
        public Guid BitmapId { get; private set; } = Guid.Empty;
        public ItemDisplayStyle ItemDisplayStyle { get; private set; }

        internal RuiToolBar(RuiToolBarCollection collection)
        {
            ToolBarCollection = collection;
        }

        /// <summary>
        /// Used when a toolbar is built in code rather than parsed. An empty id throws, because the
        /// id is the key the toolbar is stored under in its collection.
        /// </summary>
        internal RuiToolBar(RuiToolBarCollection collection, Guid id)
        {
            if (id == Guid.Empty)
                throw new Exception("id Must no be Guid.Empty");
            ToolBarCollection = collection;
            Id = id;
        }
        internal override void WriteAttributes(XmlWriter writer)
        {
            base.WriteAttributes(writer);
            XmlWriterExtension.WriteAttributeValue(writer, Key.BitmapId, BitmapId);
            if (ItemDisplayStyle != ItemDisplayStyle.Bitmap)
                XmlWriterExtension.WriteAttributeValue(writer, Key.ItemDisplayStyle,
                    ItemDisplayStyleString.ToString(ItemDisplayStyle));
            // icon is not written because it appears to not be used
        }

        /// <summary>
        /// Attributes are written before base.Write and the items, because XmlWriter accepts
        /// attributes on an element only before any of its content.
        /// </summary>
        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement(RuiToolBarCollection.Key.ToolBar);
            WriteAttributes(writer);
            base.Write(writer);
            foreach (var item in Collection)
                item.Value.Write(writer);
            writer.WriteEndElement();
        }

        protected override string ChildElementName => Key.Item;

        protected override RuiToolBarItem NewChildItem()
        {
            return new RuiToolBarItem(this);
        }

        /// <summary>
        /// Handled attributes return true. Any other name is passed to the base implementation.
        /// </summary>
        protected override bool ParseAttribute(XmlReader reader)
        {
            switch (reader.Name)
            {
                case Key.BitmapId:
                    BitmapId = XmlReaderExtension.ValueToGuid(reader);
                    break;
                case Key.ItemDisplayStyle:
                    // An unrecognized value keeps the current style instead of failing.
                    ItemDisplayStyle = ItemDisplayStyleString.FromString(reader.Value, ItemDisplayStyle);
                    break;
                case Key.Icon:
                    Icon = reader.Value;
                    break;
                default:
                    return base.ParseAttribute(reader);
            }
            return true;
        }

        public RuiToolBarCollection ToolBarCollection { get; }
    }
}
