using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  /// <summary>
  /// RuiVectorImageCollection is a collection of vector images
  /// </summary>
  class RuiVectorImageCollection : RuiToolBarCollectionT<RuiVectorImage>
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="file"></param>
    internal RuiVectorImageCollection(RuiFile file) : base(file) { }

    /// <summary>
    /// Write the collection to XML data
    /// </summary>
    /// <param name="writer"></param>
    internal void Write(XmlWriter writer)
    {
      // An empty collection writes nothing at all, not even an empty bitmaps element, so a file
      // without icons keeps no trace of the table.
      if (Collection.Count < 1)
        return;

      writer.WriteStartElement("bitmaps");
      foreach (var item in Collection)
      {
        item.Value.Write(writer);
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// Parse an XML element
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    protected override bool ParseElement(XmlReader reader)
    {
      bool rc = true;
      // Only elements named by Key.Item become icons; any other node is stepped over with a plain
      // Read so parsing moves on.
      if (reader.Name == RuiVectorImageCollection.Key.Item)
      {
        RuiVectorImage icon = new RuiVectorImage(this);
        rc = icon.Parse(reader);
        // An icon that fails to parse is disposed and never stored, and a later icon with the same
        // Id replaces an earlier one.
        if (rc)
          Collection[icon.Id] = icon;
        else
          (icon as IDisposable)?.Dispose();
      }
      else
        rc = reader.Read();
      return rc;
    }

    /// <summary>
    /// Dump the collection
    /// </summary>
    /// <param name="writer"></param>
    public override void Dump(StreamWriter writer)
    {
      writer.WriteLine($"{Collection.Count} Icons");
      DumpLine(writer);

      // Numbering starts at one and counts in the dictionary's enumeration order.
      int count = 0;
      foreach (var item in Collection)
      {
        writer.WriteLine($"Icon<{++count}>({item.Value.Id})");
      }
      DumpLine(writer);
    }

    /// <summary>
    /// Collection key
    /// </summary>
    public static class Key
    {
      public const string Item = "icon";
    }
  }
}
