/*
 * Represents an icon entry that holds either a resource reference or a named pair of light and
 * dark SVG strings. Parsing takes the name and resource from attributes and the raw inner XML of
 * the light and dark child elements. Write emits an icon element that carries the resource when
 * one is set; otherwise it carries the file name and both SVGs written as raw markup.
 */
using System;
using System.IO;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  class RuiVectorImage: RuiSimpleObject
  {
    #region Constant

    #region Key

    public static class Key
    {
      public const string Resource = "resource";
      public const string Name = "name";
      public const string Light = "light";
      public const string Dark = "dark";
    }

    #endregion

    #endregion

    #region Ctor/Dtor

    internal RuiVectorImage(RuiVectorImageCollection parent)
    {
      Parent = parent;
    }

    #endregion

    #region Properties

    public RuiVectorImageCollection Parent { get; }
    public string Resource { get; private set; }
    public string Name { get; private set; }
    public string LightSvg { get; internal set; }
    public string DarkSvg { get; internal set; }

    #endregion
    /// <summary>
    /// Blank input returns null. Any text before the first "&lt;svg" is dropped, for example an XML
    /// declaration, and input where "&lt;svg" is at index 0 or absent comes back unchanged.
    /// </summary>
    public static string TrimSvgString(string svg)
    {
      if (string.IsNullOrWhiteSpace(svg))
        return null;
      var index = svg.IndexOf("<svg");
      if (index > 0)
      {
        return svg.Substring(index)?.TrimStart(new[] { '\n', '\r' });
      }
      return svg;
    }
    
    #region Parse & Write

    internal void Write(XmlWriter writer)
    {
      // An image with neither a name nor a light SVG writes nothing, even when it has a resource.
      if (string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(LightSvg))
        return;

      writer.WriteStartElement("icon");
      writer.WriteAttributeValue(RuiObject.ObjectKey.Id, Id);
      if (!string.IsNullOrEmpty(Resource))
      {
        writer.WriteAttributeString(Key.Resource, Resource);
      }
      else if (!string.IsNullOrWhiteSpace(Name))
      {
        // Only the file-name part is kept, so "icons/open.svg" is written as "open.svg".
        writer.WriteAttributeString(Key.Name, Path.GetFileName(Name));
        WriteSvgString(writer, Key.Light, LightSvg);
        WriteSvgString(writer, Key.Dark, DarkSvg);
      }
      writer.WriteEndElement();
    }

    private void WriteSvgString(XmlWriter writer, string key, string svgString)
    {
      if (!string.IsNullOrWhiteSpace(svgString))
      {
        writer.WriteStartElement(key);
        // The SVG goes in unescaped, so it must be well-formed XML for the written file to parse
        // again.
        writer.WriteRaw(svgString);
        writer.WriteEndElement();
      }
    }

    protected override bool ParseAttribute(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.Name:
          Name = reader.Value;
          break;
        case Key.Resource:
          Resource = reader.Value;
          break;
        default:
          return base.ParseAttribute(reader);
      }

      return true;
    }

    protected override bool ParseElement(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.Light:
          // ReadInnerXml returns the child markup and leaves the reader after the element, which
          // keeps the Parse loop moving.
          LightSvg = reader.ReadInnerXml();
          break;
        case Key.Dark:
          DarkSvg = reader.ReadInnerXml();
          break;
        default:
          return base.ParseElement(reader);
      }

      return true;
    }
    #endregion
  }
}
