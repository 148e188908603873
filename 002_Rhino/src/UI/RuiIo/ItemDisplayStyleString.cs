/*
 * Maps ItemDisplayStyle values to and from the three attribute strings used in RUI XML. RuiToolBar
 * calls it when it reads and writes its item_display_style attribute.
 */
using Rhino.Runtime;

namespace Rhino.UI.RuiIo
{
    internal static class ItemDisplayStyleString
    {
        const string Bitmap = "control_only";
        const string Text = "text_only";
        const string BitmapAndText = "control_and_text";

        /// <summary>
        /// A null, blank or unrecognized string returns defaultValue. Matching is exact and
        /// case-sensitive, so "Text_Only" falls back to the default.
        /// </summary>
        public static ItemDisplayStyle FromString(string str, ItemDisplayStyle defaultValue)
        {
            if (string.IsNullOrWhiteSpace(str))
                return defaultValue;
            switch (str)
            {
                case Bitmap:
                    return ItemDisplayStyle.Bitmap;
                case Text:
                    return ItemDisplayStyle.Text;
                case BitmapAndText:
                    return ItemDisplayStyle.BitmapAndText;
                default:
                    return defaultValue;
            }
        }

        public static string ToString(ItemDisplayStyle value)
        {
            switch (value)
            {
                case ItemDisplayStyle.Bitmap:
                    return Bitmap;
                case ItemDisplayStyle.Text:
                    return Text;
                case ItemDisplayStyle.BitmapAndText:
                    return BitmapAndText;
            }

            // Any enum value other than the three known ones ends here, so writing an unchecked
            // value throws instead of producing an empty attribute.
            throw new System.InvalidOperationException("Unknown ItemDisplayStyle type");
        }
    }
}
