/*
 * Represents one bitmap_item entry: a guid paired with the index of the cell it occupies in a
 * tier's image strip.
 */
using System;
using System.Xml;

namespace Rhino.UI.RuiIo
{
    class RuiBitmapItem : RuiSimpleObject
    {
        public static class Key
        {
            public const string Index = "index";
        }

        public int Index { get; } = -1;

        /// <summary>
        /// Reads only the attributes of the current element and leaves the reader on the last one.
        /// An entry without a guid, or with a missing or negative index, yields null, and the
        /// caller then ignores it.
        /// </summary>
        internal static RuiBitmapItem FromXmlReader(XmlReader reader)
        {
            var index = -1;
            var guid = Guid.Empty;
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "guid":
                        guid = XmlReaderExtension.ValueToGuid(reader);
                        break;
                    case Key.Index:
                        index = XmlReaderExtension.ValueToInt(reader, index);
                        break;
                }
            }
            if (guid == Guid.Empty || index < 0)
                return null;
            return new RuiBitmapItem(guid, index);
        }

        private RuiBitmapItem(Guid id, int index)
        {
            Id = id;
            Index = index;
        }
    }
}
