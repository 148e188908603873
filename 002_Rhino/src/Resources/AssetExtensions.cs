/*
 * Extension methods on Assembly that forward to that assembly's Assets instance, which Assets.Get
 * creates on first use and returns again on later calls.
 */
using System.Collections.Generic;
using System.Reflection;
using Rhino.Resources;

namespace Rhino.Resources
{
  public static class AssetExtensions
  {
    public static string RuntimeResourceId(this Assembly assembly, string resourceIdString)
    {
      // A null assembly returns the id unchanged instead of looking it up.
      if (assembly == null)
        return resourceIdString;

      return Assets.Get(assembly).RuntimeResourceId(resourceIdString);
    }
    public static EtoAssets EtoAssets(this Assembly assembly)
    {
      return Assets.Get(assembly).Eto;
    }
    public static SystemDrawingAssets SystemDrawingAssets(this Assembly assembly)
    {
      return Assets.Get(assembly).SystemDrawing;
    }
    internal static Dictionary<string, ResourceFile> ResourceDictionaryAssets(this Assembly assembly)
    {
      return Assets.Get(assembly).ResourceDictionary;
    }

  }
}
