/*
 * Builds indented XML writers and adds overloads that write attributes and element values in the
 * forms XmlReaderExtension reads back. Numbers use the invariant culture, points, sizes and
 * rectangles become comma-separated integers, and Guids are lowercased. Several overloads write
 * nothing for empty values, so when reading, the attribute is absent and the caller's default
 * applies.
 */
using Rhino.Geometry;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  static class XmlWriterExtension
  {
    public static XmlWriterSettings
      WriterSettings(Encoding encoding)
    {
      // CloseOutput false leaves the stream open after the writer is disposed, so the caller still
      // owns and closes it.
      XmlWriterSettings xml_settings = new XmlWriterSettings
      {
        Encoding = encoding,
        Indent = true,
        IndentChars = "  ",
        OmitXmlDeclaration = false,
        NewLineOnAttributes = false,
        CloseOutput = false
      };
      return xml_settings;
    }

    public static XmlWriter Create(Stream stream, Encoding encoding)
    {
      var settings = WriterSettings(encoding);
      return XmlWriter.Create(stream, settings);
    }

    #region AttributeValue Extensions

    public static void WriteAttributeValue(this XmlWriter writer, string name, string value)
    {
      // Null, empty or whitespace-only strings produce no attribute at all.
      if (!string.IsNullOrWhiteSpace(value))
        writer.WriteAttributeString(name, value);
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name, double value)
    {
      writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name, int value)
    {
      writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name, bool value)
    {
      // Writes "True" or "False", which bool.TryParse accepts on reading.
      writer.WriteAttributeString(name, value.ToString());
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name, System.Drawing.Point value)
    {
      // Point.IsEmpty is true only at (0, 0), so the origin is never written, and reading then
      // returns the caller's default.
      if (!value.IsEmpty)
      {
        string s = $"{value.X.ToString(CultureInfo.InvariantCulture)},{value.Y.ToString(CultureInfo.InvariantCulture)}";
        writer.WriteAttributeString(name, s);
      }
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name, System.Drawing.Size value)
    {
      if (!value.IsEmpty)
      {
        string s = $"{value.Width.ToString(CultureInfo.InvariantCulture)},{value.Height.ToString(CultureInfo.InvariantCulture)}";
        writer.WriteAttributeString(name, s);
      }
    }
    public static void WriteAttributeValue(this XmlWriter writer, string name, System.Drawing.Rectangle value)
    {
      if (!value.IsEmpty)
      {
        // Right and Bottom are X + Width and Y + Height, so (1, 2, 10, 20) is written as
        // "1,2,11,22", matching FromLTRB on read.
        string s = $"{value.Left.ToString(CultureInfo.InvariantCulture)},{value.Top.ToString(CultureInfo.InvariantCulture)},{value.Right.ToString(CultureInfo.InvariantCulture)},{value.Bottom.ToString(CultureInfo.InvariantCulture)}";
        writer.WriteAttributeString(name, s);
      }
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name, Guid value)
    {
      // Guid.Empty writes no attribute.
      if (value != Guid.Empty)
      {
        string s = value.ToString().ToLower();
        writer.WriteAttributeString(name, s);
      }
    }
    #endregion AttributeValue Extensions

    #region Element Extensions

    public static void WriteValue(this XmlWriter writer, string name, Guid value)
    {
      if (value != Guid.Empty)
        writer.WriteElementString(name, value.ToString().ToLower());
    }

    /// <summary>
    /// Writes the Guid as text inside the element already open, whereas WriteValue writes a
    /// complete element.
    /// </summary>
    public static void WriteString(this XmlWriter writer, Guid value)
    {
      if (value != Guid.Empty)
        writer.WriteValue(value.ToString().ToLower());
    }

    #endregion
  }
}
