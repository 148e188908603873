/*
 * Holds the in-memory forms of legacy toolbar data: a set of modified RUI files keyed by Id,
 * raster toolbar bitmaps stored by pixel size, and SVG icons with light and dark variants.
 * LegacyToolbarSvgIcon can also collect base64 PNG strings. When it has no light SVG, it wraps the
 * longest of them in an SVG image element, so a raster-only icon still ends up with SVG text.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Linq;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Xml.Schema;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal class LegacyDiffData : IEnumerable<LegacyRuiFile>
    {
        private Dictionary<Guid, LegacyRuiFile> Modifications { get; } = new Dictionary<Guid, LegacyRuiFile>();

        public bool TryAdd(LegacyRuiFile? file)
        {
            if (file == null) return false;
            // The first file added for an Id is kept and later ones are refused, so enumeration
            // yields one file per Id.
            if (Modifications.ContainsKey(file.Id)) return false;
            Modifications.Add(file.Id, file);
            return true;
        }

        public IEnumerator<LegacyRuiFile> GetEnumerator() => Modifications.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Modifications.Values.GetEnumerator();
    }

    /// <summary>
    /// One raster image of a toolbar bitmap. ToString prints Size twice, so Index 2 with Size 24
    /// shows as "2 : 24x24".
    /// </summary>
    internal class LegacyToolbarBitmapSize
    {
        public Eto.Drawing.Bitmap? Image { get; set; }
        public int Size { get; set; }
        public int Index { get; set; }

        public override string ToString()
        {
            return $"{Index} : {Size}x{Size}";
        }
    }

    internal class LegacyToolbarBitmap : ILegacyToolbarIcon, IEnumerable<LegacyToolbarBitmapSize>
    {
        public Guid Id { get; set; }
        public bool Modified { get; set; }
        public Guid SourceGuid { get; set; } = Guid.Empty;
        public Guid SourceFileGuid { get; set; }
        /// <summary>
        /// Keyed by pixel size, so each size is held at most once per bitmap.
        /// </summary>
        private Dictionary<int, LegacyToolbarBitmapSize> BitmapSizes { get; } = new Dictionary<int, LegacyToolbarBitmapSize>();


        public bool AddIcon(LegacyToolbarBitmapSize size)
        {
            // A second image of an already stored size is refused rather than replacing the first.
            if (BitmapSizes.ContainsKey(size.Size)) return false;
            BitmapSizes.Add(size.Size, size);
            return true;
        }

        public bool TryGet(int size, out LegacyToolbarBitmapSize sz)
        {
            // Reports true only when an entry exists for that pixel size and is non-null.
            return BitmapSizes.TryGetValue(size, out sz) && sz != null;
        }

        public IEnumerator<LegacyToolbarBitmapSize> GetEnumerator() => BitmapSizes.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
    internal class LegacyToolbarSvgIcon : ILegacyToolbarIcon, IEquatable<LegacyToolbarSvgIcon>
    {
        public Guid Id { get; set; } = Guid.Empty;
        public bool Modified { get; set; }

        public string LightSvg { get; set; } = string.Empty;
        public string DarkSvg { get; set; } = string.Empty;

        public Guid SourceGuid { get; set; } = Guid.Empty;
        public Guid SourceFileGuid { get; set; }

        // keep track of where we got it from.
        public Guid OriginalResourceId { get; set; } = Guid.Empty;
        public string SvgName { get; set; } = string.Empty;

        /// <summary>
        /// Base64 PNG strings in the order added. They are read only by ResolvePngBytesIntoSvg and
        /// by IsEmpty.
        /// </summary>
        private List<string> PngBytes { get; } = new List<string>();

        /// <summary>
        /// Returns a new empty icon on each read, so no caller shares the instance.
        /// </summary>
        public static LegacyToolbarSvgIcon None => new LegacyToolbarSvgIcon();
        public void AddPngBytes(string? bytes)
        {
            // Null and empty strings are dropped, so every stored entry has at least one
            // character.
            if (string.IsNullOrEmpty(bytes)) return;
            PngBytes.Add(bytes!);
        }

        internal void ResolvePngBytesIntoSvg()
        {
            if (PngBytes.Count < 1) return; // cannot even guess. there is no icon.
            // An existing light SVG always takes precedence, and the PNG strings are then left
            // unused.
            if (!string.IsNullOrEmpty(LightSvg)) return;


            // Picks the longest string as the image to embed. On a tie the earliest wins, because
            // only a strictly longer string replaces it.
            string biggest = PngBytes[0];
            for (int i = 1; i < PngBytes.Count; i++)
            {
                if (PngBytes[i].Length > biggest.Length)
                    biggest = PngBytes[i];
            }

            // guess the dimensions (as an potentially embedded SVG)
            int dimsions = PngBytes.Count switch
            {
                > 2 => 32,
                2 => 24,
                var _ => 16
            };

            // The pixel size is guessed from the PNG count: one gives 16, two give 24, and three
            // or more give 32. For example, three strings give width, height and viewBox all 32,
            // and the chosen PNG is embedded as a data URI at that size.
            LightSvg = $"<svg width=\"{dimsions}\" height=\"{dimsions}\" xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 {dimsions} {dimsions}\">\n";
            LightSvg += "<image href=\"data:image/png;base64,";
            LightSvg += biggest;
            LightSvg += $"\" width=\"{dimsions}\" height=\"{dimsions}\"/>\n</svg>";
        }

        public override string ToString()
        {
            string values = "";

            // Adds one marker for each variant that has text. With no SVG text at all, the result
            // is "Empty" even when PNG strings are held.
            if (!string.IsNullOrEmpty(LightSvg))
                values += $" ⚪\uFE0F";

            if(!string.IsNullOrEmpty(DarkSvg))
                values += $" ⚫\uFE0F";

            if (!string.IsNullOrEmpty(values))
                return $"SVG {values}";

            return "Empty";
        }

        /// <summary>
        /// Equality depends only on Id, so two icons with different SVG text but the same Id
        /// compare equal.
        /// </summary>
        public bool Equals(LegacyToolbarSvgIcon? other)
        {
            if(other == null)
                return false;

            if(other.Id != Id)
                return false;

            return true;
        }

        /// <summary>
        /// An icon holding only PNG strings counts as not empty, even before they are turned into
        /// LightSvg.
        /// </summary>
        public bool IsEmpty()
        {
            if (!string.IsNullOrEmpty(LightSvg))
                return false;

            if (!string.IsNullOrEmpty(DarkSvg))
                return false;

            if (PngBytes.Count > 0)
                return false;

            return true;

        }
    }
}
