/*
 * Maps toolbar button types to the strings stored in the file and back, naming Bitmap "normal" and
 * Separator "spacer".
 */
namespace Rhino.UI.RuiIo
{
    static class ToolbarItemButtonTypeString
    {
        private const string Normal = "normal";
        private const string Spacer = "spacer";
        private const string Sticky = "sticky";
        private const string Combo = "combo";

        public static string ToString(ToolbarItemButtonType value)
        {
            switch (value)
            {
                case ToolbarItemButtonType.Bitmap: return Normal;
                case ToolbarItemButtonType.ComboBox: return Combo;
                case ToolbarItemButtonType.Separator: return Spacer;
                case ToolbarItemButtonType.Sticky: return Sticky;
                // Any other enum value throws, so only these four types can be written.
                default: throw new System.InvalidOperationException("Unknown ToolbarItemButtonType type");
            }
        }

        public static ToolbarItemButtonType FromString(string str)
        {
            // Null, blank, unmatched or differently cased text all give Bitmap: for example,
            // "Spacer" returns Bitmap, while "spacer" returns Separator.
            if (string.IsNullOrWhiteSpace(str))
                return ToolbarItemButtonType.Bitmap;
            switch (str)
            {
                case Normal: return ToolbarItemButtonType.Bitmap;
                case Spacer: return ToolbarItemButtonType.Separator;
                case Sticky: return ToolbarItemButtonType.Sticky;
                case Combo: return ToolbarItemButtonType.ComboBox;
                default: return ToolbarItemButtonType.Bitmap;
            }
        }
    }
}
