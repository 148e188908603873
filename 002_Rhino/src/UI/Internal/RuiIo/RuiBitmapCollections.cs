/*
 * Holds a RUI file's small, medium and large bitmap collections and reads images from them by id.
 * An image can come back as PNG base64 text for each size that has one, or as a single bitmap
 * chosen by the requested pixel size. A static helper also parses comma-separated id map text into
 * a dictionary keyed by guid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiBitmapCollections
  {
    public RuiFile File { get; }
    public RuiBitmapCollection SmallBitmaps { get; }
    public RuiBitmapCollection MediumBitmaps { get; }
    public RuiBitmapCollection LargeBitmaps { get; }

    internal RuiBitmapCollections(RuiFile file)
    {
      File = file;

      SmallBitmaps = new RuiBitmapCollection();
      MediumBitmaps = new RuiBitmapCollection();
      LargeBitmaps = new RuiBitmapCollection();
    }

    /// <summary>
    /// Each line has the form "guid,key[,command]". Lines with fewer than two fields or a guid that
    /// does not parse are skipped, and a repeated guid keeps the values from its last line. For
    /// "guid,open,_Open" the entry is ("open", "_Open"), and for "guid,open" the command is null.
    /// Fields after the third are ignored.
    /// </summary>
    internal static Dictionary<Guid, Tuple<string, string>> ParseIdMap(TextReader stream, bool ignoreEmpyItems)
    {
      if (stream == null)
        return new Dictionary<Guid, Tuple<string, string>>();

      var lines = stream.ReadToEnd().Split('\n');
      var map = new Dictionary<Guid, Tuple<string, string>>(lines.Length);
      foreach (var line in lines)
      {
        // The trailing '\r' is trimmed so that CRLF line endings don't leave it in the last field.
        var split = line.TrimEnd('\r', '\n').Split(',');
        if (split != null && split.Length >= 2 && Guid.TryParse(split[0], out var id) && (!ignoreEmpyItems || !string.IsNullOrWhiteSpace(split[1])))
          map[id] =
            new Tuple<string, string>(
              split[1], // id key
              split.Length > 2 ? split[2] : null); // command
      }

      return map;
    }

    public string[] GetBase64Bitmaps(Guid bitmapId)
    {
      var base64Bitmaps = new List<string>();
      var collections = new[] { SmallBitmaps, MediumBitmaps, LargeBitmaps };

      // Results come out in small, medium, large order, and a size with no image is skipped, so
      // the array holds zero to three strings.
      for (int i = 0; i < 3; ++i)
      {
        var image = collections[i].ExtractBitmap(bitmapId, false, out bool iconSetContainsBitmapID);
        if (image != null)
        {
          // Images whose id is flagged as present in an icon set are not encoded, but they are
          // still disposed below.
          if (!iconSetContainsBitmapID)
          {
            using (var memory = new MemoryStream())
            {
              image.Save(memory, ImageFormat.Png);
              // ToArray returns only the bytes written, so just the PNG data is encoded.
              var buffer = memory.ToArray();
              if (buffer != null && buffer.Length != 0)
              {
                var base64 = Convert.ToBase64String(buffer, Base64FormattingOptions.InsertLineBreaks);
                base64Bitmaps.Add(base64);
              }
            }
          }

          image.Dispose();
        }
      }

      return base64Bitmaps.ToArray();
    }

    internal Bitmap ExtractBitmapForId(Guid bitmapId, int widthInPixels, int heightInPixels, bool adjustForDarkMode)
    {
      // The smaller side picks which collection is tried first, and the other two follow as
      // fallbacks. The first bitmap that is not null wins; if every collection returns null, the
      // result is null.
      var size = Math.Min(widthInPixels, heightInPixels);
      RuiBitmapCollection[] collections;
      if (size <= RuiBitmapCollection.SmallBitmapSize.Width)
        collections = new[] { SmallBitmaps, MediumBitmaps, LargeBitmaps };
      else if (size <= RuiBitmapCollection.NormalBitmapSize.Width)
        collections = new[] { MediumBitmaps, LargeBitmaps, SmallBitmaps };
      else
        collections = new[] { LargeBitmaps, MediumBitmaps, SmallBitmaps };

      foreach (var collection in collections)
      {
        var bitmap = collection.ExtractBitmap(bitmapId, widthInPixels, heightInPixels, adjustForDarkMode);
        if (bitmap != null)
          return bitmap;
      }

      return null;
    }
  }
}
