/*
 * Stores one icon's raster images keyed by pixel size (16 to 32) and builds multi-scale Eto icons
 * from them, caching each built icon by requested size. For each screen scale in
 * ImageCache.ScreenScales, taken in ascending order, GetIcon computes a scaled pixel size, picks a
 * stored bitmap through TryGetBestOriginalBitmap, resamples it in TryGetBestBitmap and adds it as
 * a frame. Equality and hashing use Id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO;

internal class BitmapIcon : IIcon, IEquatable<BitmapIcon>
{
    public Guid Id { get; set; }

    public Icon GetIcon(int size, bool darkMode)
    {
        // A cached null entry is dropped and rebuilt rather than returned.
        if (Icons.TryGetValue(size, out var cached))
        {
            if (cached != null)
            {
                return cached;
            }
            Icons.Remove(size);
        }

        var frames = new List<IconFrame>(ImageCache.ScreenScales.Count);
        foreach (var scale in ImageCache.ScreenScales.OrderBy(s => s))
        {
            // Example: size 24 at scale 1.5 gives 36, which falls in the 32 bucket.
            var scaledSize = (int)Math.Round((double)(size * scale));
            if (TryGetBestBitmap(scaledSize, out var bitmap))
            {
                frames.Add(new IconFrame(scale, bitmap));
            }
        }

        // With no stored bitmap, a blank 32-bit RGBA bitmap is returned and not cached, so a later
        // call tries again.
        if (frames.Count == 0)
        {
            return new Icon(1f, new Bitmap(size, size, PixelFormat.Format32bppRgba));
        }

        return Icons[size] = new Icon(frames);
    }

    public bool TryGetBestOriginalBitmap(int scaledSize, out Bitmap bitmap)
    {
        // Buckets the request, then walks down to 16 and takes the first stored bitmap; with only
        // 16 and 32 stored, a request of 20 starts at 24 and ends on 16.
        var start = scaledSize switch
        {
            <= 16 => 16,
            <= 24 => 24,
            _ => 32,
        };

        for (var size = start; size >= 16; size--)
        {
            if (Bitmaps.TryGetValue(size, out var candidate) && candidate != null)
            {
                bitmap = candidate;
                return true;
            }
        }

        bitmap = null;
        return bitmap != null;
    }

    public bool TryGetBestBitmap(int scaledSize, out Bitmap bitmap)
    {
        bitmap = null;
        if (!TryGetBestOriginalBitmap(scaledSize, out var original))
        {
            return false;
        }
        // Resamples to the exact scaled size, which may enlarge a smaller original.
        bitmap = new Bitmap(original, scaledSize, scaledSize, ImageInterpolation.High);
        return bitmap != null;
    }

    public Bitmap GetBitmap(int size)
    {
        if (!Bitmaps.TryGetValue(size, out var bitmap))
        {
            return null;
        }
        return bitmap;
    }

    public bool TryAddBitmap(int size, Bitmap bitmap)
    {
        // Sizes outside 16..32 and null bitmaps are refused, and the first bitmap for a size is
        // kept rather than overwritten.
        if (size is < 16 or > 32)
        {
            return false;
        }
        if (bitmap == null)
        {
            return false;
        }
        if (Bitmaps.ContainsKey(size))
        {
            return false;
        }
        Bitmaps[size] = bitmap;
        return true;
    }

    private Dictionary<int, Bitmap> Bitmaps { get; } = new Dictionary<int, Bitmap>();

    /// <summary>
    /// Built icons keyed by logical size; adding a bitmap does not clear entries built earlier.
    /// </summary>
    private Dictionary<int, Icon> Icons { get; } = new Dictionary<int, Icon>();

    public BitmapIcon(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// A default newId keeps this Id; the copy gets the same Bitmap references and an empty icon
    /// cache.
    /// </summary>
    public BitmapIcon ReturnCopy(Guid newId = default)
    {
        var copy = new BitmapIcon(newId == default ? Id : newId);
        foreach (var pair in Bitmaps)
        {
            copy.TryAddBitmap(pair.Key, pair.Value);
        }
        return copy;
    }

    public int Count => Bitmaps.Count;

    public bool Equals(BitmapIcon icon)
    {
        return icon != null && Id == icon.Id;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }
}
