/*
 * Maps MenuItemType to the lowercase tokens "normal", "separator", "check" and "radio" and back
 * again. Reading turns blank or unrecognized text into the caller's default, while writing rejects
 * any value outside the four.
 */
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class MenuItemTypeStyleString
  {
    private const string Normal = "normal";
    private const string Separator = "separator";
    private const string Check = "check";
    private const string Radio = "radio";

    public static MenuItemType FromString(string str, MenuItemType defaultValue)
    {
      if (string.IsNullOrWhiteSpace(str))
        return defaultValue;

      // The comparison is ordinal, so "Check", or " check" with a leading space, returns
      // defaultValue rather than Check.
      switch (str)
      {
        case Normal:
          return MenuItemType.Normal;
        case Separator:
          return MenuItemType.Separator;
        case Check:
          return MenuItemType.Check;
        case Radio:
          return MenuItemType.Radio;
        default:
          return defaultValue;
      }
    }

    public static string ToString(MenuItemType value)
    {
      switch (value)
      {
        case MenuItemType.Normal:
          return Normal;
        case MenuItemType.Separator:
          return Separator;
        case MenuItemType.Check:
          return Check;
        case MenuItemType.Radio:
          return Radio;
        default:
          throw new InvalidOperationException("Unknown MenuItemType type");
      }
    }
  }
}
