/*
 * Converts ToolbarItemLinkStyle to and from RUI text. Unlinked is written as an empty string and
 * read back from blank text, so all three values round-trip.
 */
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class ToolbarItemLinkStyleString
  {
    private const string FloatToTop = "float_to_top";
    private const string Normal = "normal";

    public static string ToString(ToolbarItemLinkStyle value)
    {
      switch (value)
      {
        case ToolbarItemLinkStyle.FloatToTop:
          return FloatToTop;
        case ToolbarItemLinkStyle.Normal:
          return Normal;
        case ToolbarItemLinkStyle.Unlinked:
          return "";
        default:
          throw new InvalidOperationException("Unknown ToolbarItemLinkStyle type");
      }
    }

    public static ToolbarItemLinkStyle FromString(string s)
    {
      if (string.IsNullOrWhiteSpace(s))
        return ToolbarItemLinkStyle.Unlinked;

      switch (s)
      {
        case FloatToTop:
          return ToolbarItemLinkStyle.FloatToTop;
        case Normal:
          return ToolbarItemLinkStyle.Normal;
        // Unrecognized text that is not blank is treated as Normal, not Unlinked, so
        // "Float_To_Top" reads as Normal.
        default:
          return ToolbarItemLinkStyle.Normal;
      }
    }
  }
}
