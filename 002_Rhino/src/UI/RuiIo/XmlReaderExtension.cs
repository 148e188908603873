/*
 * Extension methods that turn the XmlReader's current value or text into typed values. When
 * parsing fails they return a caller-given default, Guid.Empty or an empty array instead of
 * throwing. Points, sizes and rectangles are read as comma-separated integer lists, the form
 * written by the matching XmlWriter extensions.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  static class XmlReaderExtension
  {
    public static int ValueToInt(this XmlReader reader, int defaultValue)
    {
      int i;
      bool rc = int.TryParse(reader.Value, out i);
      if (rc)
        return i;
      return defaultValue;
    }

    public static uint ValueToUInt(this XmlReader reader, uint defaultValue)
    {
      uint i;
      bool rc = uint.TryParse(reader.Value, out i);
      if (rc)
        return i;
      return defaultValue;
    }

    public static bool ValueToBool(this XmlReader reader, bool defaultValue)
    {
      bool b;
      bool rc = bool.TryParse(reader.Value, out b);
      if (rc)
        return b;
      return defaultValue;
    }

    public static Guid ValueToGuid(this XmlReader reader)
    {
      Guid g;
      bool rc = Guid.TryParse(reader.Value, out g);
      if (rc)
        return g;
      return Guid.Empty;
    }

    public static int[] ValueToIntArray(this XmlReader reader)
    {
      if (string.IsNullOrWhiteSpace(reader.Value))
        return Array.Empty<int>();

      var ints = new List<int>();
      // Pieces that are not integers are dropped without leaving a gap, so "3,a,4" yields [3, 4].
      // Whitespace around a number is accepted, so "1, 2" yields [1, 2].
      var items = reader.Value.Split(new char[] { ',' });
      foreach (var item in items)
      {
        int i;
        if (int.TryParse(item, out i))
          ints.Add(i);
      }
      return ints.ToArray() ?? Array.Empty<int>();
    }

    public static System.Drawing.Point ValueToSystemDrawingPoint(this XmlReader reader, System.Drawing.Point defaultValue)
    {
      var ipoint = ValueToIntArray(reader);
      if (ipoint.Length < 2)
        return defaultValue;
      // Extra values are ignored, so "5,6,7" gives (5, 6); a single "5" falls back to the default.
      return new System.Drawing.Point(ipoint[0], ipoint[1]);
    }

    public static System.Drawing.Size ValueToSystemDrawingSize(this XmlReader reader, System.Drawing.Size defaultValue)
    {
      var isize = ValueToIntArray(reader);
      if (isize.Length < 2)
        return defaultValue;
      return new System.Drawing.Size(isize[0], isize[1]);
    }

    public static System.Drawing.Rectangle ValueToSystemDrawingRectangle(this XmlReader reader, System.Drawing.Rectangle defaultValue)
    {
      var irectangle = ValueToIntArray(reader);
      if (irectangle.Length < 4)
        return defaultValue;
      // Values are read as left, top, right, bottom, so "0,0,10,20" gives a rectangle 10 wide and
      // 20 high.
      return System.Drawing.Rectangle.FromLTRB(irectangle[0], irectangle[1], irectangle[2], irectangle[3]);
    }

    public static TEnum ValueToEnum<TEnum>(this XmlReader reader, TEnum defaultValue) where TEnum : struct
    {
      TEnum result;
      // Enum.TryParse matches member names case-sensitively and also accepts numeric strings.
      bool rc = Enum.TryParse<TEnum>(reader.Value, out result);
      if (rc)
        return result;
      return defaultValue;
    }

    // used this to make case-sensitive comparisons
    public static bool NameEquals(this XmlReader reader, string s)
    {
      // A null s yields false instead of throwing.
      return (s?.Equals(reader.Name, StringComparison.Ordinal)) ?? false;
    }

    /// <summary>
    /// Helper that assumes the element contains a simple value (int, string, bool, URI, etc.)
    /// </summary>
    public static string GetTextValue(this XmlReader reader)
    {
      // Reads forward from the current node until it reaches a text node, returns that value and
      // leaves the reader on it. Reaching an end element or end of file first yields null. For
      // <id>abc</id> with the reader on the start tag, one Read reaches "abc".
      while (true)
      {
        if (reader.NodeType == XmlNodeType.Text)
          return reader.Value;
        if (reader.NodeType == XmlNodeType.EndElement)
          break;
        reader.Read();
        if (reader.EOF)
          break;
      }
      return null;
    }

    public static Guid GetGuidValue(this XmlReader reader)
    {
      var value = GetTextValue(reader);
      // Missing or unparsable text gives Guid.Empty.
      if (!Guid.TryParse(value, out Guid guid))
        guid = Guid.Empty;
      return guid;
    }
  }
}
