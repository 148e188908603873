/*
 * Groups the raster images of one toolbar icon by pixel size. Each LegacyToolbarBitmapSize holds
 * an image with its width, height and index, and LegacyToolbarBitmap keeps at most one of them per
 * width and height pair.
 */
using Eto.Drawing;
using System;
using System.Collections.Generic;

using System.Collections;

namespace Rhino.Toolbars.IO.Legacy;

internal class LegacyToolbarBitmapSize
{
    public Bitmap Image { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public Size Size => new(Width, Height);
    public int Index { get; set; }

    public override string ToString() => $"{Index} : {Width}x{Height}";
}

internal class LegacyToolbarBitmap : ILegacyToolbarIcon, IEnumerable<LegacyToolbarBitmapSize>
{
    public Guid Id { get; set; }

    /// <summary>
    /// Keyed by Size as it is when AddIcon runs; changing Width or Height afterwards does not move
    /// the entry, so it is still found only under the old size.
    /// </summary>
    private Dictionary<Size, LegacyToolbarBitmapSize> BitmapSizes { get; } = new();

    /// <summary>
    /// Gets whether the image has been marked as modified.
    /// </summary>
    public bool Modified { get; set; } = false;

    public Guid SourceGuid { get; set; } = Guid.Empty;

    public bool AddIcon(LegacyToolbarBitmapSize size)
    {
        if (BitmapSizes.ContainsKey(size.Size))
            return false;

        BitmapSizes.Add(size.Size, size);
        return true;
    }

    public bool TryGet(Size size, out LegacyToolbarBitmapSize sz)
    {
        return BitmapSizes.TryGetValue(size, out sz) && sz != null;
    }

    public IEnumerator<LegacyToolbarBitmapSize> GetEnumerator() => BitmapSizes.Values.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
