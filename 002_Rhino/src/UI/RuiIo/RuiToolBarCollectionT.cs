/*
 * Shared base for id-keyed collections of RUI objects such as menus and toolbars. Parse reads the
 * element's attributes: guid becomes Id, and others are kept as strings in UserAttributes. It then
 * passes each child element to Text or to the subclass's ParseElement until an element at or above
 * the start depth appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Rhino.UI.RuiIo
{
    abstract class RuiToolBarCollectionT<ITEM_TYPE> where ITEM_TYPE : RuiSimpleObject
    {
        RuiText _text;
        internal Dictionary<Guid, ITEM_TYPE> Collection { get; } = new Dictionary<Guid, ITEM_TYPE>();
        protected Dictionary<string, object> UserAttributes { get; } = new Dictionary<string, object>();

        protected RuiToolBarCollectionT(RuiFile file)
        {
            File = file;
        }

        /// <summary>
        /// Returns true once an element at or above the starting depth is reached, and leaves the
        /// reader on that element for the caller. Reaching end of input returns false.
        /// </summary>
        internal bool Parse(XmlReader reader)
        {
            var depth = reader.Depth;
            while (reader.MoveToNextAttribute())
            {
                ParseAttribute(reader);
            }

            // Moves the reader from the attribute nodes into the element's content.
            reader.Read();
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Depth <= depth)
                        return true;
                    if (reader.Name == "text")
                        Text.Read(reader);
                    else
                        ParseElement(reader);
                }
                else
                    reader.Read();
            } while (!reader.EOF);

            return false;
        }

        protected abstract bool ParseElement(XmlReader reader);

        /// <summary>
        /// Every attribute is accepted. An unknown name is stored with its raw string value, and a
        /// repeated name keeps the last value.
        /// </summary>
        protected virtual bool ParseAttribute(XmlReader reader)
        {
            if (reader.Name == "guid")
                Id = XmlReaderExtension.ValueToGuid(reader);
            else
                UserAttributes[reader.Name] = reader.Value;
            return true;
        }

        public RuiFile File { get; }
        /// <summary>
        /// Created on first use, so a collection with no text element still has an empty RuiText.
        /// </summary>
        public RuiText Text => _text ?? (_text = new RuiText());
        public Guid Id { get; private set; }

        public abstract void Dump(StreamWriter writer);

        protected void DumpLine(StreamWriter writer)
        {
            writer.WriteLine("----------------------------------------------------------------------------------------------------");
        }
    }
}
