/*
 * Caches images loaded from an assembly's embedded resources: one entry per resolved resource
 * name, each with a per-size table of resized copies. Subclasses supply loading, resizing and size
 * parsing for one image type. Get and TryGet resolve a name to an OS or dark-mode variant through
 * the assembly's resource dictionary, load it once, and return either the loaded image or a
 * resized copy. Every lookup, load and resize runs under one lock, so subclass code runs one call
 * at a time per cache instance.
 */
using System;
using System.Collections.Generic;

namespace Rhino.Resources
{
  public abstract class ResourceCache<TImage, TSize> where TImage : class
  {
    private readonly object _lock = new object();

    protected abstract TImage TryLoadImage(string fullPathToResource, TSize size, bool autoConvertWhenInDarkMode, out int width, out int height);
    protected abstract TImage ResizeImage(string fullPathToResource, TImage image, TSize size);
    protected abstract void ParseSize(TSize size, out int width, out int height);
    protected abstract void ParseSize(TImage image, out int width, out int height);
    protected abstract TSize EmptySize { get; }

    /// <summary>
    /// Holds the image as first loaded, with the width and height the loader reported, plus resized
    /// copies keyed by the requested size.
    /// </summary>
    class CachedImage
    {
      Dictionary<TSize, TImage> Cache { get; } = new Dictionary<TSize, TImage>();
      public CachedImage(TImage image, int width, int height)
      {
        Image = image;
        Width = width;
        Height = height;
      }
      TImage Image { get; }

      int Width { get; }
      int Height { get; }

      public TImage GetImage(string fullPathToResource, TSize size, int width, int height, Func<string, TImage, TSize, TImage> resizeFunc)
      {
        // Example: for a loaded 32 x 32 image, a request for 32 x 32 or 0 x 0 returns that image,
        // while 16 x 16 is resized once and the copy is reused afterwards. A null resize result is
        // returned but not stored, so it is tried again on the next call.
        if (width < 1 || height < 1 || Width == width && Height == height)
          return Image;

        TImage scaled;
        Cache.TryGetValue(size, out scaled);
        if (scaled != null) return scaled;
        scaled = resizeFunc(fullPathToResource, Image, size);
        if (scaled != null)
          Cache[size] = scaled;
        return scaled;
      }
    }

    Dictionary<string, CachedImage> Cache { get; } = new Dictionary<string, CachedImage>();

    protected ResourceCache(System.Reflection.Assembly assembly)
    {
      Assembly = assembly;

      var commaPos = assembly.FullName.IndexOf(',');
    }


    protected System.Reflection.Assembly Assembly { get; }

    /// <summary>
    /// Throws ArgumentNullException for a blank id and InvalidOperationException when nothing
    /// loads; TryGet returns null in both cases.
    /// </summary>
    public TImage Get(string resourceId, TSize size, bool? darkMode)
    {
      if (String.IsNullOrWhiteSpace(resourceId))
        throw new ArgumentNullException(nameof(resourceId));

      var image = TryGetOrLoadImage(resourceId, size, darkMode);
      if (image == null)
        throw new InvalidOperationException("Invalid resource Id: " + resourceId);
      return image;
    }

    public TImage Get(string resourceId, TSize size) => Get(resourceId, size, null);

    public TImage Get(string resourceId) => Get(resourceId, EmptySize, null);

    public TImage TryGet(string resourceId, TSize size, bool? darkMode)
    {
      if (String.IsNullOrWhiteSpace(resourceId))
        return null;

      return TryGetOrLoadImage(resourceId, size, darkMode);
    }

    public TImage TryGet(string resourceId, TSize size) => TryGet(resourceId, size, null);

    public TImage TryGet(string resourceId) => TryGet(resourceId, EmptySize, null);

    TImage TryGetOrLoadImage(string fullPathToResource, TSize size, bool? darkMode)
    {
      // Resources without a dictionary entry skip the variant lookup, and a null darkMode follows
      // the host's current mode.
      AssetExtensions.ResourceDictionaryAssets(Assembly).TryGetValue(fullPathToResource, out var resourceFile);

      var osKey = resourceFile?.GetOsKey(darkMode ?? Runtime.HostUtils.RunningInDarkMode);
      var resourcePath = osKey ?? fullPathToResource;
      // Images auto-converted on Windows are keyed by the host mode they were converted for.
      var cacheKey = osKey ?? (Runtime.HostUtils.RunningOnWindows && Runtime.HostUtils.RunningInDarkMode ? fullPathToResource + "|dark" : fullPathToResource);

      CachedImage cachedImage;
      lock (_lock)
      {
        Cache.TryGetValue(cacheKey, out cachedImage);

        if (cachedImage == null)
        {
          TImage image = default(TImage);
          var width = 0;
          var height = 0;
          // A variant is loaded without dark-mode conversion. If it is missing or fails, the
          // requested name is loaded instead, with conversion turned on when running on Windows.
          if (!String.IsNullOrEmpty(osKey))
          {
            image = TryLoadImage(osKey, size, false, out width, out height);
          }

          if (image == null)
          {
            image = TryLoadImage(fullPathToResource, size, Runtime.HostUtils.RunningOnWindows, out width, out height);
          }

          // Failed loads are not cached, so every later call for the same key tries loading again.
          if (image != null)
          {
            Cache[cacheKey] = cachedImage = new CachedImage(image, width, height);
          }
        }

        if (cachedImage == null)
        {
          return null;
        }

        ParseSize(size, out var widthInDoubles, out var heightInDoubles);
        // The variant path, not the requested name, is passed as the path, so resizing works from the
        // same variant that was loaded.
        return cachedImage.GetImage(resourcePath, size, widthInDoubles, heightInDoubles, ResizeImage);
      }
    }
  }
}
