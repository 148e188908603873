/*
 * Extension and helper methods that read typed values out of legacy XML nodes and attribute
 * dictionaries. Most readers return a default instead of throwing when the node, attribute or text
 * is missing or cannot be parsed. Keyed overloads look up a named attribute; some also fall back
 * to a child element or to the node's own text. Point, size and rectangle readers parse
 * comma-separated numbers. Nodes, Attribs and InOrder give null-tolerant enumeration and
 * reordering of children for the other readers and their callers.
 */
using Eto.Drawing;
using Rhino.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal static class XmlUtils
    {
        /// <summary>
        /// Prefix of child element names that carry a numeric locale key; for example, locale_12
        /// maps to key 12.
        /// </summary>
        private static string LocaleUnderscore { get; } = "locale_";
        private static int LocaleLength => LocaleUnderscore.Length;

        /// <summary>
        /// If the first child is plain text, the whole inner text becomes US English. Otherwise
        /// each child named with the prefix and an integer suffix sets the text for that locale,
        /// and other children are ignored. A null node or a node without children gives an empty
        /// LegacyLocaleText.
        /// </summary>
        public static LegacyLocaleText GetLocaleText(this XmlNode textNode)
        {
            var text = new LegacyLocaleText();
            if (textNode == null) return text;
            if (!textNode.HasChildNodes) return text;
            // only one node, no children, english text
            if (string.Equals(textNode.FirstChild!.Name, "#text", StringComparison.OrdinalIgnoreCase))
            {
                text.TryAddLocale(LegacyLocale.English_US, textNode.InnerText);
                return text;
            }

            foreach (var locale in textNode.Nodes())
            {
                // The length check keeps Substring in range. A name that is exactly the prefix
                // leaves an empty suffix, which fails to parse and is skipped. Any parsed integer
                // is cast to LegacyLocale, whether or not it names a defined member.
                if (locale.Name.Length >= LocaleLength && int.TryParse(locale.Name.Substring(LocaleLength), out int localeKey))
                {
                    text.UpdateText((LegacyLocale)localeKey, locale?.InnerText ?? string.Empty);
                }
            }

            return text;

        }


        public static Version GetVersion(Dictionary<string, string> attributes, string key)
        {
            if (!attributes.TryGetValue(key, out var value))
                return new Version(0, 0);

            if (!Version.TryParse(value, out var version))
                return new Version(0, 0);

            return version!;
        }

        /// <summary>
        /// Builds the version from separate major_ver and minor_ver entries. A missing or
        /// non-integer entry counts as 0, because a failed int.TryParse leaves 0 in its out
        /// variable.
        /// </summary>
        public static Version GetVersion(Dictionary<string, string> attributes)
        {
            int major = 0;
            int minor = 0;


            if (attributes.TryGetValue("major_ver", out var value))
                int.TryParse(value, out major);

            if (attributes.TryGetValue("minor_ver", out var versionValue))
                int.TryParse(versionValue, out minor);
            var version = new Version(major, minor);

            return version!;
        }

        public static Version GetVersion(this XmlNode node, string key)
        {
            if (node?.Attributes == null)
                return new Version(0, 0);

            Version.TryParse(node.Attributes.GetNamedItem(key)?.InnerText ?? "0.0.0.0", out Version? version);

            return version ?? new Version(0, 0);
        }

        /// <summary>
        /// Same rule as the dictionary overload, applied to the node's attributes; for example,
        /// major_ver="2" with no minor_ver gives 2.0.
        /// </summary>
        public static Version GetVersion(this XmlNode node)
        {
            if (node?.Attributes == null)
                return new Version(0, 0);

            string v = node.Attributes.GetNamedItem("major_ver")?.InnerText ?? "0";
            string b = node.Attributes.GetNamedItem("minor_ver")?.InnerText ?? "0";

            if (!int.TryParse(v, out int version))
                version = 0;

            if (!int.TryParse(b, out int bump))
                bump = 0;

            return new Version(version, bump);
        }


        private static (double, double) Get2Doubles(
            Dictionary<string, string> attribs,
            string key,
            (double, double) defaultValue)
        {
            if (!attribs.TryGetValue(key, out var value))
                return defaultValue;
            var values = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values == null || values.Length != 2) return defaultValue;

            if (!double.TryParse(values[0] ?? string.Empty, out var _a))
                return defaultValue;
            if (!double.TryParse(values[1] ?? string.Empty, out var _b))
                return defaultValue;

            return (_a, _b);
        }


        /// <summary>
        /// Parses the inner text in the invariant culture, allowing sign, exponent and thousands
        /// separators, so "1,250.5" reads as 1250.5. Empty or bad text gives the default.
        /// </summary>
        public static double GetDouble(this XmlNode node, double defaultValue = default)
        {
            if (!double.TryParse(node?.InnerText ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value))
                return defaultValue;
            return value;
        }

        /// <summary>
        /// Reads only the named attribute. When it is missing, the null node makes GetDouble return
        /// the default instead of reading the element's own text.
        /// </summary>
        public static double GetDouble(this XmlNode node, string key, double defaultValue = default)
        {
            return GetDouble(node?.Attributes?.GetNamedItem(key), defaultValue);
        }


        /// <summary>
        /// InnerText joins all descendant text, so parsing succeeds only when the node holds just
        /// the Guid.
        /// </summary>
        public static Guid GetGuid(this XmlNode node, Guid defaultValue = default)
        {
            if (!Guid.TryParse(node?.InnerText ?? string.Empty, out var value))
                return defaultValue;

            return value;
        }

        /// <summary>
        /// Treats key as an XPath for a child element, then as an attribute name, then falls back
        /// to the node itself. The first of these that exists is parsed, even if it fails, so a bad
        /// child value never leads on to the attribute.
        /// </summary>
        public static Guid GetGuid(this XmlNode node, string key, Guid defaultValue = default)
        {
            var child = node?.SelectSingleNode(key);
            child ??= node?.Attributes?.GetNamedItem(key);
            child ??= node;

            return GetGuid(child, defaultValue);
        }

        /// <summary>
        /// Compares attribute names exactly and case-sensitively. It returns the first match's
        /// parsed Guid, or Guid.Empty when nothing matches or the node is null.
        /// </summary>
        public static Guid GetGuidFromAttributes(this XmlNode? node, string name = "guid")
        {
            if (node == null)
                return Guid.Empty;
            foreach (var attrb in node.Attribs())
            {
                
                if(string.Equals(attrb.Name, name))
                    return GetGuid(attrb);
            }
            return Guid.Empty;
        }
        public static Guid GetSourceGuid(this XmlNode? node)
        {
            return GetGuidFromAttributes(node, "source_guid");
        }

        public static bool GetBool(this XmlNode node, bool defaultValue = default)
        {
            // bool.TryParse accepts "true" or "false" in any case, with surrounding whitespace;
            // text like "1" or "yes" gives the default.
            if (!bool.TryParse(node?.InnerText ?? string.Empty, out bool value))
                return defaultValue;
            return value;
        }

        public static bool GetBool(this XmlNode node, string key, bool defaultValue = default)
        {
            // When the attribute is absent, the node's own text is parsed instead.
            var child = node?.Attributes?.GetNamedItem(key);
            child ??= node;
            return GetBool(child, defaultValue);
        }

        /// <summary>
        /// The default is -1 unless one is given, so missing or non-integer text yields -1 rather
        /// than 0.
        /// </summary>
        public static int GetInt(this XmlNode node, int defaultValue = -1)
        {
            if (!int.TryParse(node?.InnerText ?? string.Empty, out int value))
                return defaultValue;
            return value;
        }

        public static int GetInt(this XmlNode node, string key, int defaultValue = -1)
        {
            // Same fallback as GetBool: with no such attribute, the node's own text is read.
            var child = node?.Attributes?.GetNamedItem(key);
            child ??= node;
            return GetInt(child, defaultValue);
        }

        public static TEnum GetEnum<TEnum>(this XmlNode node, TEnum defaultValue = default)
            where TEnum : struct
        {
            // The null check on the node is what lets the keyed overload pass a missing attribute
            // here and still get the default.
            return GetEnum<TEnum>(node?.InnerText ?? string.Empty, defaultValue);
        }

        public static TEnum GetEnum<TEnum>(this XmlNode node, string key, TEnum defaultValue = default)
            where TEnum : struct
        {
            // Unlike GetInt and GetBool, a missing attribute gives the default rather than the
            // node's own text.
            return GetEnum<TEnum>(node?.Attributes?.GetNamedItem(key), defaultValue);
        }


        /// <summary>
        /// Underscores are removed and case is ignored, so "dock_left" matches a member named
        /// DockLeft. Numeric text is also accepted by Enum.TryParse. The value must not be null,
        /// because Replace is called on it.
        /// </summary>
        public static TEnum GetEnum<TEnum>(string value, TEnum defaultValue = default) where TEnum : struct
        {
            if (!Enum.TryParse<TEnum>(value.Replace("_", ""), true, out var toolbarItemType))
                return defaultValue;

            return toolbarItemType;
        }

        /// <summary>
        /// Parses "w,h" in the invariant culture and truncates toward zero, so "24.9,16" gives
        /// 24x16. Empty parts are dropped, so "24,,16" also works, but any other count of parts
        /// gives the default.
        /// </summary>
        public static Eto.Drawing.Size GetSize(this XmlNode node, Eto.Drawing.Size defaultValue = default)
        {
            if (node == null)
                return defaultValue;

            var text = node.InnerText ?? string.Empty;
            var values = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values == null || values.Length != 2) return defaultValue;

            if (!double.TryParse(values[0] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _a))
                return defaultValue;
            if (!double.TryParse(values[1] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _b))
                return defaultValue;

            return new Eto.Drawing.Size((int)_a, (int)_b);
        }

        /// <summary>
        /// Same format and fallback as GetSize, but keeps the fractional values as floats.
        /// </summary>
        public static Eto.Drawing.PointF GetPointF(this XmlNode node, Eto.Drawing.PointF defaultValue = default)
        {
            if (node == null)
                return defaultValue;

            var text = node.InnerText ?? string.Empty;
            var values = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values == null || values.Length != 2) return defaultValue;

            if (!float.TryParse(values[0] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _a))
                return defaultValue;
            if (!float.TryParse(values[1] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _b))
                return defaultValue;

            return new Eto.Drawing.PointF(_a, _b);
        }

        /// <summary>
        /// Unlike GetSize and GetPointF, the parts are parsed as integers in the current culture,
        /// so "3.5,2" gives the default.
        /// </summary>
        public static Eto.Drawing.Point GetPoint(this XmlNode node, Eto.Drawing.Point defaultValue = default)
        {
            if (node == null)
                return defaultValue;

            var text = node.InnerText ?? string.Empty;
            var values = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values == null || values.Length != 2) return defaultValue;

            if (!int.TryParse(values[0] ?? string.Empty, out var _a))
                return defaultValue;
            if (!int.TryParse(values[1] ?? string.Empty, out var _b))
                return defaultValue;

            return new Eto.Drawing.Point(_a, _b);
        }

        /// <summary>
        /// Expects four comma-separated floats in the order x, y, width, height; any other count
        /// gives the default.
        /// </summary>
        public static Eto.Drawing.RectangleF GetRectangleF(this XmlNode node, Eto.Drawing.RectangleF defaultValue = default)
        {
            if (node == null)
                return defaultValue;

            var text = node.InnerText ?? string.Empty;
            var values = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values == null || values.Length != 4) return defaultValue;

            if (!float.TryParse(values[0] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _a))
                return defaultValue;
            if (!float.TryParse(values[1] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _b))
                return defaultValue;
            if (!float.TryParse(values[2] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _c))
                return defaultValue;
            if (!float.TryParse(values[3] ?? string.Empty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var _d))
                return defaultValue;

            return new Eto.Drawing.RectangleF(_a, _b, _c, _d);
        }

        /// <summary>
        /// Treats key as an XPath, and node must not be null. On false, childNode is null despite
        /// its non-nullable type.
        /// </summary>
        public static bool TryGet(this XmlNode node, string key, out XmlNode childNode)
        {
            childNode = node.SelectSingleNode(key)!;
            return childNode != null;
        }


        public static IEnumerable<XmlNode> Nodes(this XmlNode node)
        {
            // A null node yields an empty sequence, so callers can loop over the children without
            // a null check.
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
        /// Moves nodes whose names appear in ordered to the front, in that order, and keeps the
        /// rest after them in their original order. Walking the names in reverse and inserting each
        /// group at index 0 achieves this: for ordered "a","b", the b nodes go in first and the a
        /// nodes are then inserted ahead of them. Name matching ignores case.
        /// </summary>
        public static IEnumerable<TNode> InOrder<TNode>(this IEnumerable<TNode> nodes, params string[] ordered) where TNode : XmlNode
        {
            var list = nodes.ToList();
            foreach (var order in ordered.Reverse())
            {
                // The group is taken from the original sequence, not from list, so the removal on
                // the next line does not empty it before InsertRange reads it.
                var inorder = nodes.Where(n => n.Name.Equals(order, StringComparison.OrdinalIgnoreCase));
                list.RemoveAll(x => x.Name.Equals(order, StringComparison.OrdinalIgnoreCase));
                list.InsertRange(0, inorder);
            }
            return list;
        }


        /// <summary>
        /// Runs setter and always returns true, so an assignment can appear inside a bool
        /// expression.
        /// </summary>
        public static bool Set(Action setter)
        {
            setter();
            return true;
        }

        /// <summary>
        /// Child nodes come first, then attributes. The node must not be null, because ChildNodes
        /// is read before any null check.
        /// </summary>
        public static List<XmlNode> GetAll(this XmlNode node)
        {
            var all = node.ChildNodes.OfType<XmlNode>()!.ToList()!;
            all.AddRange(node?.Attributes?.OfType<XmlNode>() ?? Array.Empty<XmlNode>());
            return all;
        }
    }
}
