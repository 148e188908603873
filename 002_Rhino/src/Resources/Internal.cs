/*
 * Maps embedded resource names to ResourceFile entries keyed by their plain name. A name can carry
 * markers before its extension: an OS or dark-mode suffix such as _win, _mac or _darkmode, and a
 * scale tag such as @2x. TryGetScale and TryGetOs strip these markers and use a caller-supplied
 * lookup to check that the plain name exists. ScanEmbeddedResources then files each variant under
 * that plain name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rhino.Resources
{
  internal static class Internal
  {
    public static string[] SupportedFileExtensions
    {
      get
      {
        // A new array is returned on every call, and callers match these extensions ignoring case.
        return new string[] { ".ico", ".png", ".bmp", ".pdf", ".cur", ".svg" };
      }
    }

    public enum OsStringType
    {
      /// <summary>
      /// The numeric values match the positions in OsExtensions; None marks a name without a
      /// suffix.
      /// </summary>
      None = -1,
      Win = 0,
      Mac = 1,
      DarkMode = 2
    }

    public static string[] OsExtensions
    {
      get { return new[] { "_win", "_mac", "_darkmode" }; }
    }

    public static string ScaleIdentifier
    {
      get { return "@"; }
    }

    public static string ScaleTerminator
    {
      get { return "x"; }
    }

    public static bool HasResrouceFileExtension(string name)
    {
      return SupportedFileExtensions.Any(extension => name.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
    }

    private static OsStringType FromExtensionString(string str)
    {
      if (OsExtensions[0].Equals(str, StringComparison.OrdinalIgnoreCase)) return OsStringType.Win;
      if (OsExtensions[1].Equals(str, StringComparison.OrdinalIgnoreCase)) return OsStringType.Mac;
      if (OsExtensions[2].Equals(str, StringComparison.OrdinalIgnoreCase)) return OsStringType.DarkMode;
      return OsStringType.None;
    }

    /// <summary>
    /// When several suffixes occur, the one found furthest right wins. For example,
    /// icon_win_darkmode.png has _darkmode at 8, beyond _win at 4, so it is DarkMode with key
    /// icon_win.png. If the lookup reports that key missing, key falls back to the full name and
    /// false is returned, while osType keeps the suffix that was detected.
    /// </summary>
    public static bool TryGetOs(string fileName, out string key, out OsStringType osType, Func<string, bool> existsFunc)
    {
      // determines if fileName is an OS specific string
      osType = OsStringType.None;
      var index = -1;
      foreach (var possibleString in OsExtensions)
      {
        // find the file idenfiers
        var idx = fileName.LastIndexOf(possibleString, StringComparison.OrdinalIgnoreCase);
        if (idx < 0 || idx <= index)
          continue;
        index = idx;
        osType = FromExtensionString(possibleString);
      }
      if (index < 0)
      {
        key = fileName;
        return false;
      }
      key = fileName.Substring(0, index) + Path.GetExtension(fileName);
      var found = existsFunc(key);
      if (!found)
        key = fileName;
      return found;
    }

    public static bool TryGetScale(string fileName, out string key, bool applyOsKey, Func<string, bool> existsFunc)
    {
      // determines if fileName is a scale specific string
      var index = fileName.IndexOf(ScaleIdentifier, StringComparison.Ordinal);

      key = fileName;

      if (index <= 0)
        return false;

      var scaleString = fileName.Substring(index);

      var terminator = scaleString.IndexOf(ScaleTerminator, StringComparison.OrdinalIgnoreCase);

      double parsedScale;
      if (terminator <= 0 || !double.TryParse(scaleString.Substring(1, terminator - 1), out parsedScale))
        return false;
      if (!(parsedScale > 0.0))
        return false;

      scaleString = fileName.Substring(0, index) + Path.GetExtension(fileName);

      OsStringType osType;
      if (!applyOsKey || !TryGetOs(scaleString, out key, out osType, existsFunc))
        key = scaleString;
      var found = existsFunc(key);
      if (!found)
        key = fileName;
      return found;
    }

    /// <summary>
    /// Lists the assembly's embedded image resources by key. A name with an OS or dark-mode
    /// suffix is recorded on the entry of its plain name, and a scaled name ("@2x") is added to
    /// the ScalePropertyNames of its plain name, when that plain name exists.
    /// </summary>
    public static Dictionary<string, ResourceFile> ScanEmbeddedResources(System.Reflection.Assembly assembly)
    {
      var dictionary = new Dictionary<string, ResourceFile>();
      if (assembly == null)
        return dictionary;

      var names = assembly.GetManifestResourceNames().Where(HasResrouceFileExtension).ToArray();
      // Existence checks are case-sensitive, so a variant joins a plain name only when it is
      // spelled exactly the same.
      var existing = new HashSet<string>(names, StringComparer.Ordinal);
      foreach (var name in names)
      {
        if (TryGetScale(name, out var scaledKey, true, existing.Contains))
        {
          GetResourceFile(scaledKey, ref dictionary).ScalePropertyNames.Add(name);
          continue;
        }

        if (TryGetOs(name, out var osKey, out var osType, existing.Contains))
        {
          var file = GetResourceFile(osKey, ref dictionary);
          switch (osType)
          {
            case OsStringType.Win:
              file.WindowsResourceName = name;
              break;
            case OsStringType.Mac:
              file.MacResourceName = name;
              break;
            case OsStringType.DarkMode:
              file.DarkModeResourceName = name;
              break;
          }
          continue;
        }

        // A name with no recognized marker, or whose plain name is missing, gets its own entry,
        // and a later variant of it reuses that entry.
        GetResourceFile(name, ref dictionary);
      }
      return dictionary;
    }

    private static ResourceFile GetResourceFile(string dictionaryKey, ref Dictionary<string, ResourceFile> dictionary)
    {
      ResourceFile file;
      dictionary.TryGetValue(dictionaryKey, out file);
      if (file == null)
        dictionary[dictionaryKey] = file = new ResourceFile(dictionaryKey);
      return file;
    }

  }
}
