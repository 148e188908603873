using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    /// <summary>
    /// Names the XML element that holds an array and the element of each entry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    internal sealed class XmlArrayAttribute : Attribute
    {
        public XmlArrayAttribute(string elementName)
        {
        }

        public string ChildName { get; set; } = string.Empty;
    }
}
