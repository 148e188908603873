/*
 * Extension and static helpers that read values out of the legacy XML: localized text, versions,
 * numbers, GUIDs, bools, enums, and comma-separated sizes, points and rectangles. The getters take
 * a node's inner text or a named attribute, parse it, and fall back to a default when the node is
 * null, the key is absent or parsing fails, so missing data yields a value rather than an
 * exception. InOrder moves named sibling nodes to the front so they are processed first. Nodes,
 * Attribs and GetAll give enumerable views of children and attributes.
 */
using Eto.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Rhino.Toolbars.IO.Legacy;

internal static class XmlUtils
{
    /// <summary>
    /// Looks up the child by XPath key first; a null node or no match both lead to an empty text
    /// through the overload below.
    /// </summary>
    public static LegacyLocaleText GetLocaleText(this XmlNode node, string key) => GetLocaleText(node?.SelectSingleNode(key));
    /// <summary>
    /// A null node gives an empty text, and a leaf or plain-text node is taken as English text.
    /// Otherwise each child named like "locale_1033" adds its text under that numeric locale.
    /// </summary>
    public static LegacyLocaleText GetLocaleText(this XmlNode textNode)
    {
        var items = new LegacyLocaleText();
        if (textNode == null)
            return items;

        // Whether a node counts as plain text depends on its first child alone. If that child is
        // text, the node's whole inner text, including any nested elements' text, becomes the
        // single English entry.
        if (!textNode.HasChildNodes || textNode.FirstChild is XmlText)
        {
            items.TryAddLocale(LegacyLocale.English_US, textNode?.InnerText ?? string.Empty);
            return items;
        }

        foreach (var textsNodes in textNode.Nodes())
        {
            // Replace strips "locale_" wherever it appears, so "locale_1036" gives 1036. A name
            // with no number, such as "note", fails the parse and that child is skipped. The
            // parsed number is cast to LegacyLocale without checking that it is a defined member.
            var localeInt = textsNodes.Name.Replace("locale_", "");
            if (int.TryParse(localeInt, out var i))
                items.TryAddLocale((LegacyLocale)i, textsNodes?.InnerText ?? string.Empty);
        }
        // Runs after every child, so an English entry always exists and an English text read
        // above is kept.
        items.TryAddLocale(LegacyLocale.English_US, string.Empty);
        return items;
    }

    public static Version GetVersion(Dictionary<string, string> attributes, string key)
    {
        // version="2.1.0.0"
        if (!attributes.TryGetValue(key, out var value))
            return new Version();

        if (!Version.TryParse(value, out var ver))
            return new Version();

        return ver;
    }

    public static Version GetVersion(Dictionary<string, string> attributes)
    {
        // Both counters start at 0, and int.TryParse sets its out value to 0 on failure. So
        // major_ver="7" with minor_ver="x" gives 7.0, and absent attributes give 0.0.
        var maj = 0;
        var min = 0;

        if (attributes.TryGetValue(@"major_ver", out var majorVer))
        {
            int.TryParse(majorVer, out maj);
        }
        if (attributes.TryGetValue(@"minor_ver", out var minorVer))
        {
            int.TryParse(minorVer, out min);
        }

        return new Version(maj, min);
    }

    public static Version GetVersion(this XmlNode node, string key)
    {
        if (node?.Attributes == null)
            return new Version();

        var version = node.Attributes.GetNamedItem(key)?.InnerText ?? "0.0.0.0";
        Version.TryParse(version, out var ver);
        return ver ?? new Version(0, 0);
    }

    public static Version GetVersion(this XmlNode node)
    {
        // Uses the same two-attribute scheme as the dictionary overload above, read from the
        // node's attributes; a node without an attribute collection gives 0.0.
        if (node?.Attributes == null)
            return new Version();

        var majorVer = node.Attributes.GetNamedItem(@"major_ver")?.InnerText ?? "0";
        var minorVer = node.Attributes.GetNamedItem(@"minor_ver")?.InnerText ?? "0";

        if (!int.TryParse(majorVer, out var maj))
            maj = 0;
        if (!int.TryParse(minorVer, out var min))
            min = 0;

        return new Version(maj, min);
    }

    /// <summary>
    /// Expects exactly two comma-separated numbers. RemoveEmptyEntries makes "1,,2" count as two
    /// parts, while "1,2,3" or a single value returns defaultValue.
    /// </summary>
    private static (double x, double y) Get2Doubles(Dictionary<string, string> attribs, string key, (double x, double y) defaultValue)
    {
        if (!attribs.TryGetValue(key, out var str))
            return defaultValue;

        var strings = str.Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (strings == null || strings.Length != 2)
            return defaultValue;

        if (!double.TryParse(strings[0] ?? string.Empty, out var x))
            return defaultValue;

        if (!double.TryParse(strings[1] ?? string.Empty, out var y))
            return defaultValue;
        return new(x, y);
    }

    public static double GetDouble(this XmlNode node, double defaultValue = 0.0)
    {
        var str = node?.InnerText ?? string.Empty;
        return double.TryParse(str, out var x) ? x : defaultValue;
    }
    /// <summary>
    /// Reads only the named attribute, never a child element or the node itself, so a missing
    /// attribute yields defaultValue.
    /// </summary>
    public static double GetDouble(this XmlNode node, string key, double defaultValue = 0.0) =>
        node?.Attributes?.GetNamedItem(key)?.GetDouble(defaultValue) ?? defaultValue;

    public static Guid GetGuid(this XmlNode node, Guid defaultValue = default)
    {
        var str = node?.InnerText ?? string.Empty;
        return Guid.TryParse(str, out var x) ? x : defaultValue;
    }
    public static Guid GetGuid(this XmlNode node, string key, Guid defaultValue = default)
    {
        // Tries a child element matched by the XPath key, then an attribute of that name, then the
        // node itself. With neither present, the node's whole inner text is parsed; for an element
        // with children that usually fails and yields defaultValue.
        var childNode = node?.SelectSingleNode(key)
                        ?? node?.Attributes?.GetNamedItem(key)
                        ?? node;

        return GetGuid(childNode, defaultValue);
    }

    public static bool GetBool(this XmlNode node, bool defaultValue = false)
    {
        var str = node?.InnerText ?? string.Empty;
        return bool.TryParse(str, out var x) ? x : defaultValue;
    }
    /// <summary>
    /// Falls back to the node itself when the attribute is missing. bool.TryParse accepts only true
    /// or false in any letter case, so "1" gives defaultValue.
    /// </summary>
    public static bool GetBool(this XmlNode node, string key, bool defaultValue = default)
    {
        var childNode = node?.Attributes?.GetNamedItem(key) ?? node;
        return GetBool(childNode, defaultValue);
    }

    /// <summary>
    /// The default of -1 marks a missing or non-numeric value; the keyed overload below falls back
    /// to the node's own text, as GetBool does.
    /// </summary>
    public static int GetInt(this XmlNode node, int defaultValue = -1)
    {
        var str = node?.InnerText ?? string.Empty;
        return int.TryParse(str, out var x) ? x : defaultValue;
    }
    public static int GetInt(this XmlNode node, string key, int defaultValue = -1)
    {
        var childNode = node?.Attributes?.GetNamedItem(key) ?? node;
        return GetInt(childNode, defaultValue);
    }

    public static TEnum GetEnum<TEnum>(this XmlNode node, TEnum defaultValue = default) where TEnum : struct
    {
        var str = node?.InnerText ?? string.Empty;
        return GetEnum(str, defaultValue);
    }
    /// <summary>
    /// Unlike GetBool and GetInt, there is no fallback to the node itself: a missing attribute
    /// parses an empty string and returns defaultValue.
    /// </summary>
    public static TEnum GetEnum<TEnum>(this XmlNode node, string key, TEnum defaultValue = default) where TEnum : struct
    {
        var childNode = node?.Attributes?.GetNamedItem(key);
        return GetEnum<TEnum>(childNode, defaultValue);
    }
    public static TEnum GetEnum<TEnum>(string value, TEnum defaultValue = default) where TEnum : struct
    {
        // Underscores are removed and case is ignored, so "dock_left" matches a member named
        // DockLeft. Enum.TryParse also accepts numeric text, so "5" gives (TEnum)5 whether or not
        // such a member exists.
        return Enum.TryParse<TEnum>(value.Replace("_", ""), true, out var x) ? x : defaultValue;
    }

    public static Size GetSize(this XmlNode node, Size defaultValue = default)
    {
        if (node == null)
            return defaultValue;

        var r = node.InnerText ?? string.Empty;
        var strings = r.Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (strings == null || strings.Length != 2)
            return defaultValue;

        if (!double.TryParse(strings[0] ?? string.Empty, out var width))
            return defaultValue;

        if (!double.TryParse(strings[1] ?? string.Empty, out var height))
            return defaultValue;

        // Parts are parsed as double and then truncated toward zero by the cast, so "32.7,16.2"
        // gives 32x16.
        return new((int)width, (int)height);
    }

    public static PointF GetPointF(this XmlNode node, PointF defaultValue = default)
    {
        if (node == null)
            return defaultValue;

        var r = node.InnerText ?? string.Empty;
        var strings = r.Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (strings == null || strings.Length != 2)
            return defaultValue;

        if (!float.TryParse(strings[0] ?? string.Empty, out var x))
            return defaultValue;

        if (!float.TryParse(strings[1] ?? string.Empty, out var y))
            return defaultValue;

        return new(x, y);
    }

    public static Point GetPoint(this XmlNode node, Point defaultValue = default)
    {
        if (node == null)
            return defaultValue;

        var r = node.InnerText ?? string.Empty;
        var strings = r.Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (strings == null || strings.Length != 2)
            return defaultValue;

        // Integer parsing here means "1.5,2" falls back to defaultValue, whereas GetPointF would
        // accept it.
        if (!int.TryParse(strings[0] ?? string.Empty, out var x))
            return defaultValue;

        if (!int.TryParse(strings[1] ?? string.Empty, out var y))
            return defaultValue;

        return new(x, y);
    }

    public static RectangleF GetRectangleF(this XmlNode node, RectangleF defaultValue = default)
    {
        if (node == null)
            return defaultValue;

        var r = node.InnerText ?? string.Empty;
        var strings = r.Split(',', StringSplitOptions.RemoveEmptyEntries);
        // Requires exactly four parts in x, y, width, height order, such as "0,0,100,50".
        if (strings == null || strings.Length != 4)
            return defaultValue;

        if (!float.TryParse(strings[0] ?? string.Empty, out var x))
            return defaultValue;

        if (!float.TryParse(strings[1] ?? string.Empty, out var y))
            return defaultValue;

        if (!float.TryParse(strings[2] ?? string.Empty, out var width))
            return defaultValue;

        if (!float.TryParse(strings[3] ?? string.Empty, out var height))
            return defaultValue;

        return new(x, y, width, height);
    }

    /// <summary>
    /// node must be non-null, since SelectSingleNode is called on it directly; key is an XPath
    /// expression relative to node.
    /// </summary>
    public static bool TryGet(this XmlNode node, string key, out XmlNode childNode)
    {
        childNode = node.SelectSingleNode(key);
        return childNode != null;
    }

    public static IEnumerable<XmlNode> Nodes(this XmlNode node)
    {
        // Yields every kind of child node, including text and comment nodes, not only elements; a
        // null node gives an empty sequence.
        if (node?.ChildNodes == null)
            return Array.Empty<XmlNode>();

        return node.ChildNodes.OfType<XmlNode>();
    }

    public static IEnumerable<XmlAttribute> Attribs(this XmlNode node)
    {
        if (node?.Attributes == null)
            return Array.Empty<XmlAttribute>();

        return node.Attributes.OfType<XmlAttribute>();
    }

    /// <summary>
    /// A bit of an awkward auxiliary method for re-ordering nodes
    /// and guaranteeing order of node processing.
    /// </summary>
    /// <typeparam name="TNode">The node type (typically through inference)</typeparam>
    /// <param name="nodes">A list of nodes</param>
    /// <param name="ordered">
    /// A list of node names, to be processed in order.
    /// Do note that if any nodes of this type are in the list that wasn't specified in
    /// <paramref name="ordered"/>, it's order relative to all other nodes in general
    /// isn't guaranteed.
    /// </param>
    /// <returns>
    /// An enumerable of nodes, where any given node name listed in
    /// <paramref name="ordered"/> will get bubbled to the start of the enumeration
    /// in the order given.
    /// </returns>
    public static IEnumerable<TNode> InOrder<TNode>(this IEnumerable<TNode> nodes, params string[] ordered)
        where TNode : XmlNode
    {
        // Trace: names [a, B, c, b] with ordered ("b", "c") handle "c" first to give [c, a, B, b],
        // then "b" to give [B, b, c, a]. Names match case-insensitively, matches keep their
        // original order, and unlisted nodes keep their relative order behind the listed ones.
        // nodes is enumerated here and again for each listed name, so it must yield the same items
        // each time.
        var reordered = nodes.ToList();

        // When processing things that go into dictionaries rather than lists,
        // we have to process higher priority items first to bias which one
        // goes into the dictionary first. Lowest priority items get into
        // the dictionary, but get overwritten by higher priority ones.
        foreach (var order in ordered.Reverse())
        {
            var current = nodes.Where
                (n => n.Name.Equals (order, StringComparison.OrdinalIgnoreCase));

            reordered.RemoveAll(x => x.Name.Equals(order, StringComparison.OrdinalIgnoreCase));
            reordered.InsertRange(0, current);
        }
        return reordered;
    }

    /// <summary>
    /// Invokes the action and always returns true, so an assignment can sit where a bool is
    /// expected.
    /// </summary>
    public static bool Set(Action setter) { setter.Invoke(); return true; }

    public static List<XmlNode> GetAll(this XmlNode node)
    {
        // Child nodes come first, then attributes. node must be non-null because ChildNodes is
        // read before any null check.
        var attributes = node.ChildNodes.OfType<XmlNode>().ToList();
        attributes.AddRange(node?.Attributes?.OfType<XmlNode>() ?? Array.Empty<XmlNode>());
        return attributes;
    }

    /// <summary>
    /// Pairs a name with setter actions keyed by string, each acting on a TClass instance.
    /// </summary>
    private record struct NodeDeserializer<TClass>(string Name, Dictionary<string, Action<TClass>> Setter);
}
