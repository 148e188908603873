/*
 * Holds one size tier of a toolbar image strip: a single bitmap divided into a grid of equal
 * cells, plus a map from bitmap id to cell index. Parse reads the cell width and height from
 * attributes, then the bitmap_item children and the base64 PNG bitmap child. Write emits the same
 * structure back. ExtractBitmap copies one cell into a new bitmap pixel by pixel, can recolor it
 * for dark mode, and scales it when the requested size differs. RuiBitmapCollections owns three of
 * these, one per tier.
 */
using System;
using System.Collections.Generic;
using Rhino.Runtime;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.IO;

namespace Rhino.UI.RuiIo
{
    class RuiBitmapCollection : IDisposable
    {
        /// <summary>
        /// Keyed by bitmap id. The value's Index selects a cell in Bitmap, counted row by row from
        /// the top-left cell.
        /// </summary>
        public Dictionary<Guid, RuiBitmapItem> Items { get; } = new Dictionary<Guid, RuiBitmapItem>();

        internal RuiBitmapCollection(RuiBitmapCollections parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Only the strip image is released. Items and the cell size stay, and Write then emits an
        /// empty bitmap element.
        /// </summary>
        public void Dispose()
        {
            Bitmap?.Dispose();
            Bitmap = null;
        }

        /// <summary>
        /// The element named by key carries item_width and item_height attributes. It holds one
        /// bitmap_item child per id with guid and index attributes, followed by a bitmap child.
        /// </summary>
        internal void Write(XmlWriter writer, string key, int fileMajorVersion)
        {
            writer.WriteStartElement(key);
            XmlWriterExtension.WriteAttributeValue(writer, Key.Width, Width);
            XmlWriterExtension.WriteAttributeValue(writer, Key.Height, Height);
            foreach (var kv in Items)
            {
                writer.WriteStartElement(Key.Item);
                XmlWriterExtension.WriteAttributeValue(writer, "guid", kv.Key);
                XmlWriterExtension.WriteAttributeValue(writer, "index", kv.Value.Index);
                writer.WriteEndElement();
            }

            // The bitmap element is always written. It stays empty when there is no image or when
            // PNG encoding produced no bytes or failed.
            writer.WriteStartElement(Key.Bitmap);
            if (Bitmap != null)
            {
                try
                {
                    using (var stream = new MemoryStream())
                    {
                        Bitmap.Save(stream, ImageFormat.Png);
                        var bytes = stream.ToArray();
                        if (bytes != null && bytes.Length > 0)
                        {
                            // InsertLineBreaks wraps the base64 text every 76 characters.
                            // Convert.FromBase64String accepts this whitespace when the text is
                            // read back.
                            var base64Str = Convert.ToBase64String(bytes, Base64FormattingOptions.InsertLineBreaks);
                            writer.WriteString(base64Str);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An encoding failure goes to RuiFile.ExceptionHandler, and the closing tags
                    // below are still written, so the XML stays well formed.
                    RuiFile.ExceptionHandler(ex);
                }
            }
            writer.WriteEndElement(); //bitmap
            writer.WriteEndElement(); //small/medium/large
        }

        /// <summary>
        /// Expects the reader on the size element's start tag. A missing or non-positive width or
        /// height returns false before any children are read. Otherwise child elements are consumed
        /// until the reader leaves the starting depth, and a later bitmap_item with the same guid
        /// replaces the earlier one.
        /// </summary>
        internal bool Parse(XmlReader reader)
        {
            // Depth of the size element itself. The loop below ends once the reader is no longer
            // deeper than this.
            var itemsDepth = reader.Depth;
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case Key.Width:
                        Width = XmlReaderExtension.ValueToInt(reader, Width);
                        break;
                    case Key.Height:
                        Height = XmlReaderExtension.ValueToInt(reader, Width);
                        break;
                }
            }

            if (Width < 1 || Height < 1)
                return false;
            // Elements are dispatched by name. Other nodes are stepped over with Read, including
            // the attribute node that RuiBitmapItem.FromXmlReader leaves the reader on.
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case Key.Item:
                            var item = RuiBitmapItem.FromXmlReader(reader);
                            if (item != null)
                                Items[item.Id] = item;
                            break;
                        case Key.Bitmap:
                            Bitmap = BitmapFromXmlReader(reader);
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }
                else
                    reader.Read();
            } while (!reader.EOF && reader.Depth > itemsDepth);
            // True needs positive sizes and at least one item. A missing or undecodable bitmap
            // does not make the tier invalid; it only makes ExtractBitmap return null.
            return IsValid;
        }

        /// <summary>
        /// ReadInnerXml consumes the whole element, including its end tag. Empty text, bad base64
        /// or bad image data all give null instead of an exception.
        /// </summary>
        private Bitmap BitmapFromXmlReader(XmlReader reader)
        {
            try
            {
                var str = reader.ReadInnerXml();
                var bytes = Convert.FromBase64String(str);
                if (bytes != null && bytes.Length > 0)
                {
                    // The MemoryStream is not disposed here. A GDI+ Bitmap loaded from a stream
                    // needs that stream for the bitmap's whole lifetime.
                    return new Bitmap(new MemoryStream(bytes));
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        public bool IsValid => Width > 0
                               && Height > 0
                               && Items.Count > 0;

        public RuiBitmapCollections Parent { get; }
        /// <summary>
        /// Cell size in pixels, settable from outside but readable only inside this class.
        /// </summary>
        public int Width { private get; set; }
        public int Height { private get; set; }
        public Bitmap Bitmap { get; private set; }

        /// <summary>
        /// Returns the cell for guid at exactly the requested size, or null when the lookup below
        /// fails. A cell that already has the requested size is returned as is. Otherwise it is
        /// redrawn, for example from 24x24 to 16x16, and the unscaled copy is disposed. The caller
        /// owns the returned bitmap.
        /// </summary>
        public Bitmap ExtractBitmap(Guid guid, int widthInPixels, int heightInPixels, bool adjustForDarkMode)
        {
            var bmp = ExtractBitmap(guid, adjustForDarkMode, out var allBitsAreTransparent);
            if (null == bmp || bmp.Width == widthInPixels && bmp.Height == heightInPixels)
                return bmp;
            //the bitmap we wish to return is the wrong size. Scale it to meet our needs.
            var bitmapToReturn = new Bitmap(widthInPixels, heightInPixels, bmp.PixelFormat);
            using (var graphics = Graphics.FromImage(bitmapToReturn))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // SourceCopy writes source pixels, alpha included, instead of blending them over
                // the cleared background.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                //Explicitly set the empty background to Transparent so the bitmap is not washed out
                graphics.Clear(Color.Transparent);
                Rectangle srcRect = Rectangle.FromLTRB(0,0, bmp.Width, bmp.Height);
                Rectangle dstRect = Rectangle.FromLTRB(0,0, widthInPixels, heightInPixels);
                graphics.DrawImage(bmp, dstRect, srcRect, GraphicsUnit.Pixel);
                bmp.Dispose();
                return bitmapToReturn;
            }
        }

        /// <summary>
        /// Returns null for an empty or unknown id, a missing strip, an unset cell size, or an
        /// index outside the grid. Otherwise it fills a new Width x Height bitmap from the cell.
        /// allBitsAreTransparent stays true only if every copied alpha byte is zero.
        /// </summary>
        unsafe Bitmap ExtractBitmap(Guid guid, bool adjustForDarkMode, out bool allBitsAreTransparent)
        {
            allBitsAreTransparent = true;
            if (guid == Guid.Empty)
                return null;
            if (Bitmap == null)
                return null;
            if (!Items.TryGetValue(guid, out var item))
                return null;
            if (Width < 1 || Height < 1)
                return null;
            // CountFromBitmapSize counts only whole cells, so a partial column or row at the
            // strip's edge can never be addressed.
            if (item.Index < 0 || item.Index >= CountFromBitmapSize)
                return null;
            var srcBmp = Bitmap;
            // pixels are copied 4 bytes at a time, so lock both bitmaps in a 32 bit format
            var pixelFormat = Image.GetPixelFormatSize(srcBmp.PixelFormat) == BYTES_PER_PIXEL * 8
                ? srcBmp.PixelFormat
                : PixelFormat.Format32bppArgb;
            // Both bitmaps are locked in the same 32-bit format, so one BYTES_PER_PIXEL step
            // indexes pixels in either buffer.
            var dstBmp = new Bitmap(Width, Height, pixelFormat);
            // lock source bitmap data
            BitmapData srcBmpData = srcBmp.LockBits(
              new Rectangle(0, 0, srcBmp.Width, srcBmp.Height),
              ImageLockMode.ReadWrite, pixelFormat);
            // lock destination bitmap data
            BitmapData dstBmpData = dstBmp.LockBits(
              new Rectangle(0, 0, dstBmp.Width, dstBmp.Height),
              ImageLockMode.ReadWrite, pixelFormat);

            if (srcBmpData != null && dstBmpData != null)
            {
                byte* srcBmpPtr = (byte*)srcBmpData.Scan0.ToPointer();
                byte* dstBmpPtr = (byte*)dstBmpData.Scan0.ToPointer();
                // Cells are numbered row-major, using the number of whole cells per row. Example:
                // a 96-pixel-wide strip of 24-pixel cells has 4 per row, so index 6 is row 1,
                // column 2, and its top-left pixel is (48, 24).
                int rowIndex = item.Index / (Bitmap.Width / Width);
                var columnIndex = item.Index - rowIndex * (Bitmap.Width / Width);
                var columnPixel = columnIndex * Width;
                var rowPixel = rowIndex * Height;

                for (int m = 0; m < dstBmp.Height; ++m)
                {
                    var srcY = rowPixel + m;
                    // Stride is the byte length of one locked row and may be larger than width
                    // times 4, so rows are addressed through it rather than through the width.
                    var srcWidthIndex = srcY * srcBmpData.Stride;
                    var dstWidthIndex = m * dstBmpData.Stride;
                    for (Int32 n = 0; n < dstBmp.Width; ++n)
                    {
                        // Locked 32-bit pixel data is laid out as blue, green, red, alpha bytes.
                        // The source offset adds the cell's left edge, columnPixel, to the column
                        // n.
                        var dstPixelIndex = dstWidthIndex + (n * BYTES_PER_PIXEL);
                        var srcPixelIndex = srcWidthIndex + ((columnPixel + n) * BYTES_PER_PIXEL);
                        // Pixel data
                        var blue = srcBmpPtr[srcPixelIndex];
                        var green = srcBmpPtr[srcPixelIndex + 1];
                        var red = srcBmpPtr[srcPixelIndex + 2];

                        // Only the three colour channels pass through the dark-mode conversion.
                        // Alpha is copied unchanged below.
                        if (adjustForDarkMode) DrawingUtilities.DarkModeConvertPixel(ref red, ref green, ref blue);

                        dstBmpPtr[dstPixelIndex] = blue;
                        dstBmpPtr[dstPixelIndex + 1] = green;
                        dstBmpPtr[dstPixelIndex + 2] = red;
                        var alpha = srcBmpPtr[srcPixelIndex + 3];
                        dstBmpPtr[dstPixelIndex + 3] = alpha;
                        allBitsAreTransparent &= alpha == 0;
                    }
                }
            }
            // Unlocking both bitmaps before returning lets the strip be used again later. The
            // strip stays owned by this collection, and dstBmp goes to the caller.
            if(srcBmpData!=null)
              srcBmp.UnlockBits(srcBmpData);
            if(dstBmpData!=null)
              dstBmp.UnlockBits(dstBmpData);
            return dstBmp;
        }

        /// <summary>
        /// Nominal edge lengths of the three tiers. RuiBitmapCollections.ExtractBitmapForId
        /// compares the requested size with them to choose which tier to search first.
        /// </summary>
        public static Size SmallBitmapSize => new Size(16, 16);
        public static Size NormalBitmapSize => new Size(24, 24);
        public static Size LargeBitmapSize => new Size(32, 32);
        /// <summary>
        /// Attribute and element names used inside a size element.
        /// </summary>
        public static class Key
        {
            public const string Width = "item_width";
            public const string Height = "item_height";
            public const string Item = "bitmap_item";
            public const string Bitmap = "bitmap";
        }

        const int BYTES_PER_PIXEL = 4;
        const PixelFormat BITMAP_PIXEL_FORMAT = PixelFormat.Format32bppPArgb;

        /// <summary>
        /// Number of whole cells in the strip. Example: a 100x50 strip with 24x24 cells gives 4 x 2
        /// = 8. The result is 0 when there is no strip or the cell size is unset.
        /// </summary>
        int CountFromBitmapSize => Bitmap == null || Width < 1 || Height < 1 ? 0 : (Bitmap.Width / Width) * (Bitmap.Height / Height);
    }
}
