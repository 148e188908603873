/*
 * Holds one large image made of equal tiles, each Width by Height pixels, numbered left to right
 * and then top to bottom. It also holds a map from Guid to an item whose Index picks one of those
 * tiles. Extraction looks up the item, checks the index against the number of whole tiles that
 * fit, and copies that tile's pixels into a new tile-sized bitmap, noting whether every pixel is
 * fully transparent. The sized overload builds on that copy: it drops fully transparent tiles and
 * rescales the rest when the requested size differs. Width, Height and Bitmap must be set before
 * extracting, and Dispose releases the shared image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System;

namespace Rhino.UI.Internal.RuiIo
{
    class RuiBitmapCollection : IDisposable
    {
        const int BYTES_PER_PIXEL = 4;
        const PixelFormat BITMAP_PIXEL_FORMAT = PixelFormat.Format32bppPArgb;

        public RuiBitmapCollection()
        { }

        public Dictionary<Guid, RuiBitmapItem> Items { get; } = new Dictionary<Guid, RuiBitmapItem>();

        /// <summary>
        /// Releases the shared tile image and clears the reference, so later extraction calls
        /// return null instead of touching a disposed image.
        /// </summary>
        public void Dispose()
        {
            Bitmap?.Dispose();
            Bitmap = null;
        }

        /// <summary>
        /// Checks the tile size and that at least one item is registered. It does not look at
        /// Bitmap; extraction checks that separately.
        /// </summary>
        public bool IsValid => Width > 0 && Height > 0 && Items.Count > 0;

        public int Width { get; set; }
        public int Height { get; set; }
        public Bitmap Bitmap { get; set; }

        /// <summary>
        /// Returns a new bitmap of the requested size, which the caller must dispose. Returns null
        /// when the tile cannot be found or is fully transparent. A tile already at the requested
        /// size is returned as extracted; otherwise it is drawn scaled into a new bitmap and the
        /// unscaled copy is disposed.
        /// </summary>
        public Bitmap ExtractBitmap(Guid guid, int widthInPixels, int heightInPixels, bool adjustForDarkMode)
        {
            var bitmap = ExtractBitmap(guid, adjustForDarkMode, out bool allBitsAreTransparent);
            // A tile whose every alpha byte is zero would draw nothing, so it is released here and
            // reported as missing.
            if (allBitsAreTransparent && bitmap != null)
            {
                bitmap.Dispose();
                return null;
            }
            if (bitmap == null)
            {
                return null;
            }
            if (bitmap.Width == widthInPixels && bitmap.Height == heightInPixels)
            {
                return bitmap;
            }
            // Both src and dest should share the same pixel format, otherwise DrawImage throw.
            var newBitmap = new Bitmap(widthInPixels, heightInPixels, bitmap.PixelFormat);
            using (var g = Graphics.FromImage(newBitmap))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // SourceCopy writes the scaled pixels, alpha included, over the cleared background
                // instead of blending them with it.
                g.CompositingMode = CompositingMode.SourceCopy;
                g.Clear(Color.Transparent);
                var rcSrc = Rectangle.FromLTRB(0, 0, bitmap.Width, bitmap.Height);
                var rcDest = Rectangle.FromLTRB(0, 0, widthInPixels, heightInPixels);
                g.DrawImage(bitmap, rcDest, rcSrc, GraphicsUnit.Pixel);
                bitmap.Dispose();
                return newBitmap;
            }
        }

        /// <summary>
        /// Copies one tile into a new bitmap with the source's pixel format. Returns null for an
        /// empty guid, no image, an unknown guid, or an index outside the grid; in those cases
        /// allBitsAreTransparent is left true.
        /// </summary>
        public unsafe Bitmap ExtractBitmap(Guid guid, bool adjustForDarkMode, out bool allBitsAreTransparent)
        {
            allBitsAreTransparent = true;
            if (Guid.Empty == guid)
                return null;
            if (null == Bitmap)
                return null;
            if (false == Items.TryGetValue(guid, out RuiBitmapItem rec))
                return null;
            // The index must address a whole tile. For example, a 96 by 48 image with 24 by 24
            // tiles holds 4 times 2 = 8 tiles, so only indexes 0 through 7 pass.
            if (rec.Index < 0 || rec.Index >= CountFromBitmapSize)
                return null;

            var rc = new Bitmap(Width, Height, Bitmap.PixelFormat);
            var rcBits = Bitmap.LockBits(new Rectangle(0, 0, Bitmap.Width, Bitmap.Height), ImageLockMode.ReadWrite, Bitmap.PixelFormat);
            var rcBits2 = rc.LockBits(new Rectangle(0, 0, rc.Width, rc.Height), ImageLockMode.ReadWrite, rc.PixelFormat);
            if (null != rcBits && null != rcBits2)
            {
                var src = (byte*)rcBits.Scan0.ToPointer();
                var dst = (byte*)rcBits2.Scan0.ToPointer();
                // Tiles are numbered row by row, with Bitmap.Width / Width tiles to a row. With 4
                // per row and Index 5, row = 1 and col = 1, so for 24 pixel tiles the copy starts
                // at pixel (24, 24).
                var row = rec.Index / (Bitmap.Width / Width);
                var col = rec.Index - row * (Bitmap.Width / Width);
                var x = col * Width;
                var y = row * Height;
                for (int r = 0; r < rc.Height; r++)
                {
                    // Stride is the byte length of one locked row and can exceed width times four,
                    // so row offsets are computed from it rather than from the pixel width.
                    var offset_src = (y + r) * rcBits.Stride;
                    var offset_dst = r * rcBits2.Stride;
                    for (int c = 0; c < rc.Width; c++)
                    {
                        // Each pixel is four bytes in blue, green, red, alpha order, so this copy
                        // relies on a 32 bit per pixel source.
                        var pos_dst = offset_dst + (c * BYTES_PER_PIXEL);
                        var pos_src = offset_src + ((x + c) * BYTES_PER_PIXEL);
                        var b = src[pos_src + 0];
                        var g = src[pos_src + 1];
                        var r_ = src[pos_src + 2];

                        dst[pos_dst + 0] = b;
                        dst[pos_dst + 1] = g;
                        dst[pos_dst + 2] = r_;
                        var a = src[pos_src + 3];
                        dst[pos_dst + 3] = a;
                        // Stays true only while every alpha byte seen so far is zero; a single
                        // visible pixel turns it false for the rest of the copy.
                        allBitsAreTransparent = allBitsAreTransparent && (0 == a);
                    }
                }
            }
            // Both images are unlocked before returning, so the shared image can serve later
            // extractions and the returned bitmap can be drawn.
            if (null != rcBits)
                Bitmap.UnlockBits(rcBits);
            if (null != rcBits2)
                rc.UnlockBits(rcBits2);
            return rc;
        }

        /// <summary>
        /// Edge sizes of the small, normal and large square tiles: 16, 24 and 32 pixels.
        /// </summary>
        public static Size SmallBitmapSize => new Size(16, 16);

        public static Size NormalBitmapSize => new Size(24, 24);

        public static Size LargeBitmapSize => new Size(32, 32);

        /// <summary>
        /// Counts whole tiles as columns times rows; any partial tile at the right or bottom edge
        /// is not counted.
        /// </summary>
        int CountFromBitmapSize
        {
            get
            {
                if (null == Bitmap)
                    return 0;
                return (Bitmap.Width / Width) * (Bitmap.Height / Height);
            }
        }
    }
}
