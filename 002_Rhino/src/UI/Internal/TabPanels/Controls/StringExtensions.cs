/*
 * Shortens a path to a character budget by keeping its last segment and replacing the removed part
 * with three dots. Left, Right and Mid clamp their index and count to the string's length.
 */
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  static class StringExtensions
  {
    public static string CompactPath(this string path, int maxLength)
    {
      return path.CompactPath(System.IO.Path.DirectorySeparatorChar.ToString(), maxLength);
    }

    public static string CompactPath(this string path, string separator, int maxLength)
    {
      // A null or empty path or separator gives null. A budget below 2 gives an empty string, and
      // a path shorter than the budget comes back unchanged.
      if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(separator))
        return null;

      if (maxLength < 2)
        return string.Empty;

      if (path.Length < maxLength)
        return path;

      var arBuff = path.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
      // The last non-empty segment is kept, or the whole path if splitting gives nothing.
      var filename = arBuff != null && arBuff.Length != 0 ? arBuff.Last() : path;
      string result = null;
      // No separator is found, so the text is cut and dots are added. Example: "layername" with
      // budget 6 becomes "lay...". A budget of 3 or less gives only that many dots.
      if (filename.Length == path.Length)
      {
        // No path
        if (maxLength <= "...".Length)
        {
          while (maxLength-- > 0)
            result += ".";
          return result;
        }
        maxLength -= "...".Length;

        result = Left(filename, maxLength);
        result += "...";
        return result;
      }

      // If even the separator plus last segment and dots overflow, the segment itself is cut after
      // a leading "..." and separator. Example: "a/verylongname" with budget 10 gives
      // ".../ver...".
      filename = separator + filename;
      if (filename.Length + "...".Length > maxLength)
      {
        if (maxLength <= "...".Length)
        {
          while (maxLength-- > 0)
            result += ".";
          return result;
        }

        result = "..." + separator;
        maxLength -= result.Length; // Subtract the "...\" length so we know how much total length we can use

        if (maxLength <= "...".Length)
        {
          while (maxLength-- > 0)
            result += ".";
          return result;
        }
        maxLength -= "...".Length;

        // Copy file name
        result += Mid(filename, separator.Length, maxLength);
        result += "...";
        return result;
      }

      // Only copy what will fit
      var fit = maxLength - filename.Length - "...".Length;
      // The head keeps as many leading characters as fit. Example: "a/b/c/layer" with budget 10
      // gives fit = 10 − 6 − 3 = 1, so the result is "a.../layer".
      result = Left(path, fit);
      result += "...";
      result += filename;
      return result;
    }
    public static string Left(this string input, int count)
    {
      return input.Substring(0, Math.Min(input.Length, count));
    }

    public static string Right(this string input, int count)
    {
      return input.Substring(Math.Max(input.Length - count, 0), Math.Min(count, input.Length));
    }

    public static string Mid(this string input, int start)
    {
      return input.Substring(Math.Min(start, input.Length));
    }

    public static string Mid(this string input, int start, int count)
    {
      return input.Substring(Math.Min(start, input.Length), Math.Min(count, Math.Max(input.Length - start, 0)));
    }
  }
}
