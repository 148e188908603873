/*
 * Keeps one process-wide map of library cache folders: the first activation fixes a folder under
 * the runtime's caches directory and indexes its subfolders by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  static class CPythonLibraryCache
  {
    private static string s_libraryCacheDir;
    private static Dictionary<string, string> s_libraryCache;
    
    public static void ActivateLibraryCache(CPythonRuntime runtime)
    {
      // Only the first call does any work; later calls keep the earlier directory, even when they
      // pass a different runtime.
      if (string.IsNullOrEmpty(s_libraryCacheDir))
      {
        s_libraryCacheDir = $@"{Path.Combine(runtime.CachesDirectory, "libraries")}";
        s_libraryCacheDir.EnsureDirectory();
        // Keys are subfolder names and values their full paths, e.g. ".../libraries/numpy" is
        // stored under "numpy".
        s_libraryCache = Directory.GetDirectories(s_libraryCacheDir).ToDictionary(d => Path.GetFileName(d));
      }
    }
  }
}
