/*
 * Reads typed values from the current XmlReader node using the culture and number style from
 * Rhino.SettingValue, which the writer extensions also use. Malformed text never throws. Each
 * converter falls back to a default, Guid.Empty or an empty array. The point, size and rectangle
 * readers build on the comma-separated integer parser. GetTextValue moves the reader forward until
 * it reaches text or an end element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class XmlReaderExtension
  {
    public static CultureInfo ParseCulture
    {
      get
      {
        return Rhino.SettingValue.ParseCulture;
      }
    }
    public static NumberStyles ParseNumberStyle
    {
      get
      {
        return Rhino.SettingValue.ParseNumberStyle;
      }
    }
    public static NumberFormatInfo ParseNumberFormat
    {
      get
      {
        return ParseCulture.NumberFormat;
      }
    }

    public static int ValueToInt(this XmlReader reader, int defaultValue = 0)
    {
      // On an element node Value is empty, so this returns defaultValue; call it while positioned
      // on an attribute or text node.
      return Int32.TryParse(reader.Value, ParseNumberStyle, ParseNumberFormat, out int v) ? v : defaultValue;
    }
    public static uint ValueToUInt(this XmlReader reader, uint defaultValue)
    {
      return UInt32.TryParse(reader.Value, ParseNumberStyle, ParseNumberFormat, out uint v) ? v : defaultValue;
    }
    public static float ValueToFloat(this XmlReader reader, float defaultValue)
    {
      return Single.TryParse(reader.Value, ParseNumberStyle, ParseNumberFormat, out float v) ? v : defaultValue;
    }
    public static bool ValueToBool(this XmlReader reader, bool defaultValue = false)
    {
      // Boolean.TryParse accepts only "True" or "False" in any case, not 1 or 0.
      return Boolean.TryParse(reader.Value, out bool v) ? v : defaultValue;
    }
    public static Guid ValueToGuid(this XmlReader reader)
    {
      return Guid.TryParse(reader.Value, out Guid guid) ? guid : Guid.Empty;
    }

    public static int[] ValueToIntArray(this XmlReader reader)
    {
      // Blank input yields an empty array, never null.
      if (string.IsNullOrWhiteSpace(reader.Value)) return new int[] { };
      var segments = reader.Value.Split(',');
      var vals = new List<int>();
      foreach (var s in segments)
      {
        // Segments that fail to parse are dropped, so "1,x,3" yields {1,3} and later values shift
        // to lower indices.
        if (Int32.TryParse(s, ParseNumberStyle, ParseNumberFormat, out int code))
          vals.Add(code);
      }
      return vals.ToArray() ?? new int[0];
    }
    public static float[] ValueToFloatArray(this XmlReader reader)
    {
      if (string.IsNullOrWhiteSpace(reader.Value)) return new float[] { };
      var segments = reader.Value.Split(',');
      var vals = new List<float>();
      foreach (var s in segments)
      {
        if (Single.TryParse(s, ParseNumberStyle, ParseNumberFormat, out float code))
          vals.Add(code);
      }
      return vals.ToArray() ?? new float[0];
    }

    public static System.Drawing.Point ValueToSystemDrawingPoint(this XmlReader reader, System.Drawing.Point defaultValue)
    {
      var vals = ValueToIntArray(reader);
      // Only the first two parsed values are used: "5,7,9" gives Point(5,7), while a single value
      // gives the default.
      if (vals.Length < 2)
        return defaultValue;
      return new System.Drawing.Point(vals[0], vals[1]);
    }

    public static System.Drawing.Size ValueToSystemDrawingSize(this XmlReader reader, System.Drawing.Size defaultValue)
    {
      var vals = ValueToIntArray(reader);
      if (vals.Length < 2)
        return defaultValue;
      return new System.Drawing.Size(vals[0], vals[1]);
    }

    public static System.Drawing.Rectangle ValueToSystemDrawingRectangle(this XmlReader reader, System.Drawing.Rectangle defaultValue)
    {
      var vals = ValueToIntArray(reader);
      if (vals.Length < 4)
        return defaultValue;
      // Values are left, top, right and bottom, not a width and height: "10,20,30,50" gives a 20
      // by 30 rectangle at (10,20).
      return System.Drawing.Rectangle.FromLTRB(vals[0], vals[1], vals[2], vals[3]);
    }

    public static TEnum ValueToEnum<TEnum>(this XmlReader reader, TEnum defaultValue) where TEnum : struct
    {
      // This overload is case-sensitive and also accepts numeric strings, so "3" yields the value
      // 3 even if no member has it.
      return Enum.TryParse<TEnum>(reader.Value, out TEnum val) ? val : defaultValue;
    }


    // Helpers

    public static bool NameEquals(this XmlReader reader, string s)
    {
      // A null s gives false; the comparison is ordinal, so case must match.
      return s?.Equals(reader.Name, StringComparison.Ordinal) ?? false;
    }

    public static string GetTextValue(this XmlReader reader)
    {
      return GetTextValue(reader, false);
    }
    public static string GetTextValue(this XmlReader reader, bool makeNullIfEmpty)
    {
      // Any other node, including whitespace or a nested start element, is read past until text
      // appears; an end element means no text, and EOF ends the loop.
      while (true)
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Text:
            var s = reader.Value;
            // With makeNullIfEmpty an empty text value becomes null; in both cases the reader
            // stays on the text node.
            if (!makeNullIfEmpty || !string.IsNullOrEmpty(s))
              return s;
            return null;
          case XmlNodeType.EndElement:
            return null;
          default:
            reader.Read();
            break;
        }
        if (reader.EOF)
          break;
      }

      return null;
    }

    public static Guid GetGuidValue(this XmlReader reader)
    {
      return Guid.TryParse(reader.GetTextValue(), out Guid g) ? g : Guid.Empty;
    }

    public static Guid GetGuidAttribute(this XmlReader reader, string key)
    {
      var attr = reader.GetAttribute(key);
      // A missing, empty or unparseable attribute maps to Guid.Empty.
      return (!string.IsNullOrEmpty(attr) && Guid.TryParse(attr, out Guid g)) ? g : Guid.Empty;
    }
  }
}
