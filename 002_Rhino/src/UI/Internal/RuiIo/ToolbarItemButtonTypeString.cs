/*
 * Converts ToolbarItemButtonType to and from its RUI text token. The tokens differ from the enum
 * names: Bitmap is written as "normal", Separator as "spacer" and ComboBox as "combo".
 */
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class ToolbarItemButtonTypeString
  {
    private const string Normal = "normal";
    private const string Spacer = "spacer";
    private const string Sticky = "sticky";
    private const string Combo = "combo";

    public static string ToString(ToolbarItemButtonType value)
    {
      switch (value)
      {
        case ToolbarItemButtonType.Bitmap:
          return Normal;
        case ToolbarItemButtonType.ComboBox:
          return Combo;
        case ToolbarItemButtonType.Separator:
          return Spacer;
        case ToolbarItemButtonType.Sticky:
          return Sticky;
        default:
          // Only the four listed types have tokens, and any other value throws instead of
          // producing text.
          throw new InvalidOperationException("Unknown ToolbarItemButtonType type");
      }
    }

    public static ToolbarItemButtonType FromString(string str)
    {
      // Reading never fails: blank, unknown or differently cased text all become Bitmap, the same
      // result as "normal".
      if (string.IsNullOrWhiteSpace(str))
        return ToolbarItemButtonType.Bitmap;

      switch (str)
      {
        case Normal:
          return ToolbarItemButtonType.Bitmap;
        case Spacer:
          return ToolbarItemButtonType.Separator;
        case Sticky:
          return ToolbarItemButtonType.Sticky;
        case Combo:
          return ToolbarItemButtonType.ComboBox;
        default:
          return ToolbarItemButtonType.Bitmap;
      }
    }
  }
}
