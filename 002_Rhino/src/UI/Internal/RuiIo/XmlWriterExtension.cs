/*
 * Writes typed values as XML attributes or elements, formatting numbers with the same culture the
 * reader extensions parse with. Most overloads write nothing for a default-looking value: blank
 * strings, empty points, sizes and rectangles, Guid.Empty, or a nullable bool that is null or
 * equal to its default. Readers then fall back to their own defaults. Guids are written in lower
 * case.
 */
using System.Text;
using System.IO;
using System;
using System.Xml;
using System.Globalization;
using System.Drawing;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class XmlWriterExtension
  {
    /// <summary>
    /// Builds a new settings object on each call; CloseOutput = false leaves the caller's stream
    /// open when the writer is disposed.
    /// </summary>
    public static XmlWriterSettings WriterSettings(Encoding encoding) => new XmlWriterSettings
    {
      Encoding = encoding,
      Indent = true,
      IndentChars = "  ",
      OmitXmlDeclaration = false,
      NewLineOnAttributes = false,
      CloseOutput = false
    };

    public static CultureInfo ParseCulture
    {
      get
      {
        return XmlReaderExtension.ParseCulture;
      }
    }

    public static XmlWriter Create(Stream stream, Encoding encoding)
    {
      return XmlWriter.Create(stream, WriterSettings(encoding));
    }

    public static void WriteAttributeVersion(this XmlWriter writer, int major, int minor_ver)
    {
      WriteAttributeValue(writer, "major_ver", major);
      WriteAttributeValue(writer, "minor_ver", minor_ver);
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, string value)
    {
      // Whitespace-only values are skipped too, unlike WriteAttributeStringIfNotEmpty, which still
      // writes a value such as "  ".
      if (!string.IsNullOrWhiteSpace(value))
        writer.WriteAttributeString(name, value);
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, double value)
    {
      writer.WriteAttributeString(name, value.ToString(ParseCulture));
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, int value)
    {
      writer.WriteAttributeString(name, value.ToString(ParseCulture));
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, bool? value, bool defaultValue)
    {
      // Writes only when the value differs from the default; a bool formats as "True" or "False",
      // which ValueToBool parses back.
      if (value != null && value.Value != defaultValue)
        writer.WriteAttributeString(name, value.Value.ToString(ParseCulture));
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, bool value)
    {
      writer.WriteAttributeString(name, value.ToString(ParseCulture));
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, System.Drawing.Point value)
    {
      // Point.IsEmpty is true only for (0,0), so an origin point is not written and reads back as
      // the reader's default.
      if (!value.IsEmpty)
      {
        writer.WriteAttributeString(name, $"{value.X.ToString(ParseCulture)},{value.Y.ToString(ParseCulture)}");
      }
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, System.Drawing.Size value)
    {
      if (!value.IsEmpty)
      {
        writer.WriteAttributeString(name, $"{value.Width.ToString(ParseCulture)},{value.Height.ToString(ParseCulture)}");
      }
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, System.Drawing.Rectangle value)
    {
      if (!value.IsEmpty)
      {
        // Written in the left,top,right,bottom order that ValueToSystemDrawingRectangle expects: a
        // 20 by 30 rectangle at (10,20) writes "10,20,30,50".
        writer.WriteAttributeString(name, $"{value.Left.ToString(ParseCulture)},{value.Top.ToString(ParseCulture)},{value.Right.ToString(ParseCulture)},{value.Bottom.ToString(ParseCulture)}");
      }
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, Guid? value)
    {
      if (null != value && value != Guid.Empty)
        writer.WriteAttributeString(name, value.Value.ToString().ToLower());
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, Guid value)
    {
      if (value != Guid.Empty)
        writer.WriteAttributeString(name, value.ToString().ToLower());
    }

    public static void WriteAttributeStringIfNotEmpty(this XmlWriter writer, string name, string value)
    {
      if (!string.IsNullOrEmpty(value))
      {
        writer.WriteAttributeString(name, value);
      }
    }


    public static void WriteValue(this XmlWriter writer, string name, Guid? value)
    {
      // Writes a whole element with the Guid as its text, which GetGuidValue reads back.
      if (null != value && value != Guid.Empty)
        writer.WriteElementString(name, value.Value.ToString().ToLower());
    }
    public static void WriteValue(this XmlWriter writer, string name, Guid value)
    {
      if (value != Guid.Empty)
        writer.WriteElementString(name, value.ToString().ToLower());
    }
    public static void WriteString(this XmlWriter writer, Guid value)
    {
      // Writes only text content into an element the caller has already opened.
      if (value != Guid.Empty)
        writer.WriteValue(value.ToString().ToLower());
    }
  }
}
