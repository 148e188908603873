/*
 * Converts menu item types to and from the lowercase strings stored in the file, and both
 * directions share one set of constants so they stay in step.
 */
namespace Rhino.UI.RuiIo
{
    static class MenuItemTypeStyleString
    {
        private const string Normal = "normal";
        private const string Separator = "separator";
        private const string Check = "check";
        private const string Radio = "radio";

        public static MenuItemType FromString(string str, MenuItemType defaultValue)
        {
            // Matching is exact and case-sensitive, so "Check" or " check" falls through to
            // defaultValue, as do null, empty and whitespace-only input.
            if (string.IsNullOrWhiteSpace(str))
                return defaultValue;
            switch (str)
            {
                case Normal: return MenuItemType.Normal;
                case Separator: return MenuItemType.Separator;
                case Check: return MenuItemType.Check;
                case Radio: return MenuItemType.Radio;
                default: return defaultValue;
            }
        }

        public static string ToString(MenuItemType value)
        {
            switch (value)
            {
                case MenuItemType.Normal: return Normal;
                case MenuItemType.Separator: return Separator;
                case MenuItemType.Check: return Check;
                case MenuItemType.Radio: return Radio;
                // Any value outside the four named members throws rather than writing a name the
                // reader would not recognise.
                default: throw new System.InvalidOperationException("Unknown MenuItemType type");
            }
        }
    }
}
