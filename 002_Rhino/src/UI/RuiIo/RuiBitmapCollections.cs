/*
 * Groups the small, normal and large bitmap tiers of a RUI file. Parse and Write handle the
 * bitmaps element by passing each size element to its tier. ExtractBitmapForId searches the tiers
 * starting with the one nearest the requested size. ParseIdMap separately reads comma-separated
 * text that maps a guid to one or two strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Rhino.Runtime;

namespace Rhino.UI.RuiIo
{
  class RuiBitmapCollections
  {
    public static class Key
    {
      public const string Small = "small_bitmap";
      public const string Medium = "normal_bitmap";
      public const string Large = "large_bitmap";
    }

    internal RuiBitmapCollections(RuiFile file)
    {
      File = file;
      SmallBitmaps = new RuiBitmapCollection(this);
      MeidumBitmaps = new RuiBitmapCollection(this);
      LargeBitmaps = new RuiBitmapCollection(this);
    }

    internal void Write(XmlWriter writer, int fileMajorVersion)
    {
      writer.WriteStartElement("bitmaps");
      SmallBitmaps.Write(writer, Key.Small, fileMajorVersion);
      MeidumBitmaps.Write(writer, Key.Medium, fileMajorVersion);
      LargeBitmaps.Write(writer, Key.Large, fileMajorVersion);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Expects the reader on the bitmaps start tag and moves past it. Each size element goes to its
    /// tier, and parsing stops when the reader leaves that depth. The result is true only if all
    /// three tiers are valid, but tiers that parsed keep their data either way.
    /// </summary>
    internal bool Parse(XmlReader reader)
    {
      var depth = reader.Depth;
      reader.Read();
      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.Name)
          {
            case Key.Small:
              SmallBitmaps.Parse(reader);
              break;
            case Key.Medium:
              MeidumBitmaps.Parse(reader);
              break;
            case Key.Large:
              LargeBitmaps.Parse(reader);
              break;
            default:
              reader.Read();
              break;
          }
        }
        else
          reader.Read();
      } while (!reader.EOF && reader.Depth > depth);

      return SmallBitmaps.IsValid
             && MeidumBitmaps.IsValid
             && LargeBitmaps.IsValid;
    }
    /// <summary>
    /// Each line is split on commas. Lines with fewer than two fields or a first field that is not
    /// a guid are skipped. Example: "guid,Name" maps to (Name, null), and "guid,Name,Extra,More"
    /// keeps only Name and Extra. A later line with the same guid wins, and a null reader gives an
    /// empty map.
    /// </summary>
    internal static Dictionary<Guid, Tuple<string,string>> ParseIdMap(TextReader stream, bool ignoreEmpyItems)
    {
      if (stream == null)
        return new Dictionary<Guid, Tuple<string, string>>();
      // Splitting on LF and then trimming CR handles both LF and CRLF line endings.
      var lines = stream.ReadToEnd().Split('\n');
      var map = new Dictionary<Guid, Tuple<string, string>>(lines.Length);
      foreach (var rawLine in lines)
      {
        var items = rawLine.TrimEnd('\r', '\n').Split(',');
        if (items?.Length >= 2 && Guid.TryParse(items[0], out var guid))
        {
          if (ignoreEmpyItems && string.IsNullOrWhiteSpace(items[1]))
            continue;
          map[guid] = new Tuple<string, string>(items[1], items.Length > 2 ? items[2] : null);
        }
      }
      return map;
    }
    public RuiFile File { get; }
    public RuiBitmapCollection SmallBitmaps { get; }
    public RuiBitmapCollection MeidumBitmaps { get; }
    public RuiBitmapCollection LargeBitmaps { get; }

    /// <summary>
    /// Scans the RuiBitmapCollection objects in LargeBitmaps, MeidumBitmaps, and SmallBitmaps
    /// for a bitmap element that contains the requested bitmapId.
    /// </summary>
    internal System.Drawing.Bitmap ExtractBitmapForId(Guid bitmapId, int widthInPixels, int heightInPixels, bool adjustForDarkMode)
    {
      // The smaller requested side picks the first tier. A side of 16 or less tries small first,
      // up to 24 tries normal first, and anything larger tries large first; for example, 20x32
      // gives 20 and starts with normal. The first tier that holds the id is then scaled to the
      // full requested size.
      var dimension = Math.Min(widthInPixels, heightInPixels);
      RuiBitmapCollection[] bitmaps;
      if (dimension <= RuiBitmapCollection.SmallBitmapSize.Width)
        bitmaps = new[] { SmallBitmaps, MeidumBitmaps, LargeBitmaps };
      else if (dimension <= RuiBitmapCollection.NormalBitmapSize.Width)
        bitmaps = new[] { MeidumBitmaps, LargeBitmaps, SmallBitmaps };
      else
        bitmaps = new[] { LargeBitmaps, MeidumBitmaps, SmallBitmaps };

      foreach (var bmp in bitmaps)
      {
        var bitmap = bmp.ExtractBitmap(bitmapId, widthInPixels, heightInPixels, adjustForDarkMode);
        if (bitmap != null)
          return bitmap;
      }
      return null;
    }
  }
}
