/*
 * Lists a node's attributes as XmlNode values, returning an empty sequence for a null node or a
 * node without attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

internal static class XmlExtensions
{
  public static IEnumerable<XmlNode> GetAttributes(this XmlNode node)
  {
    var attributes = node?.Attributes;
    if (attributes == null)
      return Array.Empty<XmlNode>();

    return attributes.OfType<XmlNode>();
  }
}
