/*
 * Shortens a long path for display by keeping its root, marking the elided middle with .., and
 * keeping the tail.
 */
using System.IO;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  static class SvgStringUtils
  {
    public static string GetShorterPath(string path, int maxLength = 50)
    {
      if (string.IsNullOrEmpty(path))
      {
        return string.Empty;
      }

      if (path.Length < maxLength)
      {
        return path;
      }

      char sep = Path.DirectorySeparatorChar;
      // The search starts at index 2, so separators in the first two characters are ignored; if no
      // separator follows, the path is returned whole.
      if (path.IndexOf(sep, 2) < 0)
      {
        return path;
      }

      // With \ as the separator and maxLength 10, C:\aa\bbbbbb\cc.svg keeps bb\cc.svg and returns
      // C:\..\..bb\cc.svg.
      string shorter = path.Substring(path.Length - maxLength + 1);
      int last = path.Length - path.LastIndexOf(sep);
      // A file name longer than maxLength is kept whole.
      if (last > maxLength)
      {
        shorter = path.Substring(path.LastIndexOf(sep));
      }

      string rootDir = path.Substring(0, path.IndexOf(sep, 2));
      string root = $"{rootDir}{sep}..";
      if (shorter[0] == sep)
      {
        return root + shorter;
      }

      return $"{root}{sep}..{shorter}";
    }
  }
}
