using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Eto.Drawing;

namespace Rhino.Resources
{
  /// <summary>
  /// Provides access to the runtime bytes of all resources that are embedded in a .NET assembly.
  /// </summary>
  public class Assets
  {
    static readonly object _lock = new object();

    static Dictionary<Assembly, Assets> AssetDictionary { get; } = new Dictionary<Assembly, Assets>();

    Dictionary<string, ResourceFile> _resourceDictionary;


    /// <summary>
    /// Gets the singleton Assets instance for the given assembly.
    /// </summary>
    public static Assets Get(Assembly assembly)
    {
      // The lock keeps concurrent callers from creating two Assets for the same assembly.
      lock (_lock)
      {
        AssetDictionary.TryGetValue(assembly, out Assets assetHolder);
        if (assetHolder == null)
        {
          AssetDictionary[assembly] = assetHolder = new Assets(assembly);
        }
        return assetHolder;
      }
    }

    /// <summary>
    /// Gets the instance of Assets for the Rhino main application.
    /// </summary>
    public static Assets Rhino => Get(typeof(Assets).Assembly);

    private Assets(Assembly assembly)
    {
      Assembly = assembly;
      Eto = new EtoAssets(assembly);
      SystemDrawing = new SystemDrawingAssets(assembly);
    }
    /// <summary>
    /// The assembly this Assets instance was initialized with.
    /// </summary>
    public Assembly Assembly { get; }

    /// <summary>
    /// Attempts to retrieve the string contents of an SVG resource embedded in the assembly.
    /// 
    /// This method is internal because we don't want to expose SVG resource content publicly.
    /// </summary>
    /// <param name="fullPathToResource">
    /// The full resource path of the SVG content to return as text.
    /// </param>
    /// <returns>
    /// Returns the contents of the resource as a string if it exists and is an SVG.
    /// Returns null if the resource doesn't exist, or the file extension does not end with .svg.
    /// </returns>
    internal string TryGetSvgContent(string fullPathToResource)
    {
      // Anything not ending in ".svg" (case-insensitive), including null, returns null before any
      // stream is opened.
      if (fullPathToResource?.EndsWith(".svg", StringComparison.OrdinalIgnoreCase) != true)
        return null;

      // The stream and reader are disposed when the method returns, so the text is read in full
      // first.
      using var stream = TryGetRsourceStream(fullPathToResource);
      if (stream == null)
        return null;
      using var streamReader = new StreamReader(stream);
      return streamReader.ReadToEnd();
    }

    /// <summary>
    /// Given a path, returns a stream for the resource located at that path.
    /// 
    /// The OS-specific key registered for the path is tried first, then the
    /// literal path itself.
    /// </summary>
    private Stream TryGetRsourceStream(string fullPathToResource)
    {
      // A missing entry leaves resource null, so OsKey becomes null and the lookup below returns
      // null.
      Assembly.ResourceDictionaryAssets().TryGetValue(fullPathToResource, out var resource);
      var res = StreamFromFullPath(resource?.OsKey);
      if (res != null)
        return res;

      // Falls back to the literal path when there is no OS-specific key or it does not resolve.
      res = StreamFromFullPath(fullPathToResource);
      if (res != null)
        return res;

      return null;
    }

    /// <summary>
    /// Safely attempts to locate and stream a resource of a given path.
    /// </summary>
    /// <param name="fullPathToResource">
    /// The full, literal path to the resource, including namespacing (with dots) for embedded resources.
    /// </param>
    /// <returns>
    /// Returns a valid, open stream on success, or null if fails to find the specified stream.
    /// </returns>
    private Stream StreamFromFullPath(string fullPathToResource)
    {
      try
      {
        // Blank names are rejected here because GetManifestResourceStream throws on null or empty
        // names.
        if (string.IsNullOrWhiteSpace(fullPathToResource))
          return null;
        return Assembly.GetManifestResourceStream(fullPathToResource);
      }
      catch
      {
        return null;
      }
    }
    
    
    /// <summary>
    /// Asset utilities for Eto-specific resource tasks.
    /// </summary>
    public EtoAssets Eto { get; }

    /// <summary>
    /// Asset utilities specific to System.Drawing based content that is unlikely
    /// to work properly on non-Windows platforms.
    /// </summary>
    public SystemDrawingAssets SystemDrawing { get; }


    /// <summary>
    /// Given an unknown string, attempts to resolve a resource from it that works
    /// in the current running environment. Useful when references to resources are
    /// stored in data structures, but those structures can be produced or hydrated
    /// from another operating system.
    /// </summary>
    /// <param name="resourceIdString">
    /// A string hopefully derived from a call to GetResourceId operating on the current
    /// running system. If that is not true, this method will attempt to discern the purpose
    /// of the string in a cross-platform manner.
    /// </param>
    /// <returns>
    /// The Os-specific key as a string, if available, or the original string otherwise.
    /// </returns>
    public string RuntimeResourceId(string resourceIdString)
    {
      // Null or blank ids are returned as they are.
      if (string.IsNullOrWhiteSpace(resourceIdString))
        return resourceIdString;

      ResourceDictionary.TryGetValue(resourceIdString, out ResourceFile resFile);

      var osKey = resFile?.OsKey;

      // A blank OsKey counts as missing, so the caller's original id is returned.
      if (!string.IsNullOrWhiteSpace(osKey))
        return osKey;

      return resourceIdString;
    }


    /// <summary>
    /// The scan runs on first use only, outside the lock, so two threads may each scan once; the
    /// result is kept either way.
    /// </summary>
    internal Dictionary<string, ResourceFile> ResourceDictionary => _resourceDictionary ?? (_resourceDictionary = Internal.ScanEmbeddedResources(Assembly));
  }

}
