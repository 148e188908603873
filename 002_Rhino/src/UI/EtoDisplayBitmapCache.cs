/*
 * Converts Eto images into mirrored GDI bitmaps and display bitmaps, and keeps them in one static
 * dictionary keyed by image reference, pixel size and mirror flags. All dictionary access goes
 * through a single lock. GetDisplay first reuses a cached display bitmap. Otherwise it calls
 * GetSource, which converts and flips outside the lock and then hands the result to StoreSource.
 * StoreSource inserts it after evicting the entries with the lowest clock stamps. EndFrame drops
 * everything unless images are cached across frames.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Rhino.Display;

namespace Rhino.UI
{
    /// <summary>
    /// Converts Eto bitmaps to GDI sources and display bitmaps for reuse.
    /// Keeps a small LRU cache of display bitmaps shared across callers,
    /// disposing the least-recently-used entry when a miss would exceed
    /// the capacity.
    /// </summary>
    internal static class EtoDisplayBitmapCache
    {
        /// <summary>
        /// Eviction runs only before a new key is added, so the dictionary never holds more than
        /// this many entries.
        /// </summary>
        const int Capacity = 24;
        static readonly object _lock = new object();
        static readonly Dictionary<Key, Entry> _entries =
            new Dictionary<Key, Entry>(Capacity);
        /// <summary>
        /// A logical clock that is read and written only under _lock. Each hit or store stamps an
        /// entry with ++_clock, so the smallest LastUsed marks the least recently used entry.
        /// </summary>
        static long _clock;

        sealed class Entry
        {
            /// <summary>
            /// GDI source of the display bitmap. Disposed on Clear() or
            /// when the entry is evicted.
            /// </summary>
            public System.Drawing.Bitmap Source;
            /// <summary>
            /// Built lazily from Source by GetDisplay, so an entry can hold a Source while Display
            /// is still null.
            /// </summary>
            public DisplayBitmap Display;
            public long LastUsed;

            /// <summary>
            /// The display bitmap is released before the GDI source it was built from. Errors are
            /// swallowed so that Clear and Evict keep going through the remaining entries.
            /// </summary>
            public void Dispose()
            {
                try { Display?.Dispose(); } catch (Exception) { }
                try { Source?.Dispose(); } catch (Exception) { }
                Display = null;
                Source = null;
            }
        }

        /// <summary>
        /// Identity is the image reference, not its pixels. Two distinct Image objects with equal
        /// content get separate entries, and a size read at lookup time that differs yields a new
        /// key.
        /// </summary>
        readonly struct Key : IEquatable<Key>
        {
            public readonly Image Image;
            public readonly int Width;
            public readonly int Height;
            public readonly bool MirrorX;
            public readonly bool MirrorY;

            public Key(Image image, int width, int height, bool mirrorX, bool mirrorY)
            {
                Image = image;
                Width = width;
                Height = height;
                MirrorX = mirrorX;
                MirrorY = mirrorY;
            }

            public bool Equals(Key other)
            {
                return ReferenceEquals(Image, other.Image)
                    && Width == other.Width
                    && Height == other.Height
                    && MirrorX == other.MirrorX
                    && MirrorY == other.MirrorY;
            }

            public override bool Equals(object obj)
            {
                return obj is Key && Equals((Key)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // The identity hash matches the ReferenceEquals test in Equals and ignores any
                    // GetHashCode override on Image.
                    int h = (Image == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Image));
                    h = h * 397 ^ Width;
                    h = h * 397 ^ Height;
                    h = h * 397 ^ (MirrorX ? 1 : 0);
                    h = h * 397 ^ (MirrorY ? 2 : 0);
                    return h;
                }
            }
        }

        static Key MakeKey(Image image, bool mirrorX, bool mirrorY)
        {
            var size = image.Size;
            return new Key(image, size.Width, size.Height, mirrorX, mirrorY);
        }

        internal static System.Drawing.Bitmap GetSource(
            Image image,
            Bitmap bitmap,
            bool mirrorX,
            bool mirrorY,
            Func<Bitmap, System.Drawing.Bitmap> convert)
        {
            if (image == null || bitmap == null || convert == null)
                return null;
            var key = MakeKey(image, mirrorX, mirrorY);
            // The lock covers only the lookup, and conversion happens outside it. Two threads
            // missing on the same key may both convert, and StoreSource keeps only one result.
            lock (_lock)
            {
                if (_entries.TryGetValue(key, out var hit0) && hit0.Source != null)
                {
                    EtoDisplayPipelineProfiler.Count(EtoProfileEvent.SourceCache_Hit);
                    hit0.LastUsed = ++_clock;
                    return hit0.Source;
                }
            }

            EtoDisplayPipelineProfiler.Count(EtoProfileEvent.SourceCache_Miss);
            var converted = convert(bitmap);
            if (converted == null)
                return null;
            // The flip is done in place before storing, so the cached source is already mirrored.
            // For example, mirrorX true and mirrorY false selects RotateNoneFlipX.
            if (mirrorX || mirrorY)
                converted.RotateFlip(mirrorX && mirrorY
                    ? System.Drawing.RotateFlipType.RotateNoneFlipXY
                    : mirrorX
                        ? System.Drawing.RotateFlipType.RotateNoneFlipX
                        : System.Drawing.RotateFlipType.RotateNoneFlipY);

            return StoreSource(key, converted);
        }

        static System.Drawing.Bitmap StoreSource(Key key, System.Drawing.Bitmap converted)
        {
            lock (_lock)
            {
                // If another thread stored a source for this key first, that one is kept and this
                // conversion is disposed, leaving one bitmap per key.
                if (_entries.TryGetValue(key, out var existing))
                {
                    if (existing.Source != null)
                    {
                        try { converted.Dispose(); }
                        catch (Exception) { }
                        existing.LastUsed = ++_clock;
                        return existing.Source;
                    }
                    existing.Source = converted;
                    existing.LastUsed = ++_clock;
                    return converted;
                }

                // Evict must run before the insert. It leaves at most Capacity minus one entries,
                // so after adding there are at most Capacity.
                Evict();
                _entries[key] = new Entry
                {
                    Source = converted,
                    LastUsed = ++_clock
                };
                return converted;
            }
        }

        internal static DisplayBitmap GetDisplay(
            Image image,
            Bitmap bitmap,
            bool mirrorX,
            bool mirrorY,
            Func<Bitmap, System.Drawing.Bitmap> convert)
        {
            if (image == null || bitmap == null || convert == null)
                return null;
            var key = MakeKey(image, mirrorX, mirrorY);
            lock (_lock)
            {
                if (_entries.TryGetValue(key, out var hit)
                    && hit.Display != null)
                {
                    EtoDisplayPipelineProfiler.Count(EtoProfileEvent.ImageCache_Hit);
                    hit.LastUsed = ++_clock;
                    return hit.Display;
                }
            }

            EtoDisplayPipelineProfiler.Count(EtoProfileEvent.ImageCache_Miss);
            // The source may come straight from the cache or be freshly converted and stored.
            var source = GetSource(image, bitmap, mirrorX, mirrorY, convert);
            if (source == null)
                return null;

            DisplayBitmap created;
            lock (_lock)
            {
                // The entry may have been evicted or cleared since GetSource returned, which
                // disposes its source. In that case the lookup starts again.
                if (!_entries.TryGetValue(key, out var existing)
                    || !ReferenceEquals(existing.Source, source))
                    return GetDisplay(image, bitmap, mirrorX, mirrorY, convert);
                // Another thread may have created the display bitmap between the two locked
                // sections.
                if (existing.Display != null)
                {
                    existing.LastUsed = ++_clock;
                    return existing.Display;
                }
                using (EtoDisplayPipelineProfiler.Stage(
                    EtoProfileStage.Image_DisplayBitmapCreate))
                {
                    // The display bitmap is created under the lock, so at most one is built per
                    // entry, and the entry owns it until eviction or Clear.
                    created = new DisplayBitmap(source);
                }
                existing.Display = created;
                existing.LastUsed = ++_clock;
                return created;
            }
        }

        static void Evict()
        {
            // The scan is linear over all entries on each pass. With Capacity 24 and 24 entries
            // held, one pass removes the oldest, leaving 23.
            while (_entries.Count >= Capacity)
            {
                Key oldestKey = default;
                Entry oldest = null;
                foreach (var pair in _entries)
                {
                    if (oldest == null || pair.Value.LastUsed < oldest.LastUsed)
                    {
                        oldest = pair.Value;
                        oldestKey = pair.Key;
                    }
                }

                // Only reachable with an empty dictionary, which the loop condition already
                // excludes while Capacity is positive.
                if (oldest == null)
                    return;
                _entries.Remove(oldestKey);
                oldest.Dispose();
                EtoDisplayPipelineProfiler.Count(EtoProfileEvent.ImageCache_Evicted);
            }
        }

        /// <summary>Clears the cache at the end of a frame unless images are cached across frames.</summary>
        internal static void EndFrame()
        {
            if (EtoExtensions.CacheImagesAcrossFrames)
                return;

            Clear();
        }

        /// <summary>
        /// Bitmaps that callers obtained earlier are disposed here too, so they must not be used
        /// after Clear or EndFrame.
        /// </summary>
        internal static void Clear()
        {
            lock (_lock)
            {
                foreach (var pair in _entries)
                    pair.Value.Dispose();
                _entries.Clear();
            }
        }

    }
}
