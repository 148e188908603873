/*
 * Converts ItemDisplayStyle values to and from the text tokens stored in RUI data. Reading falls
 * back to a value the caller supplies, and writing throws for any value that is not listed.
 */
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal static class ItemDisplayStyleString
  {
    private const string Bitmap = "control_only";
    private const string Text = "text_only";
    private const string BitmapAndText = "control_and_text";

    public static ItemDisplayStyle FromString(string str, ItemDisplayStyle defaultValue)
    {
      if (string.IsNullOrWhiteSpace(str))
        return defaultValue;

      // The string switch matches exactly and is case-sensitive, so "Text_Only" falls through to
      // defaultValue.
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
        // Any value outside the three listed, such as a cast integer, has no token.
        default:
          throw new InvalidOperationException("Unknown ItemDisplayStyle type");
      }
    }
  }
}
