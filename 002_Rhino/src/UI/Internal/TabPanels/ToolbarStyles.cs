/*
 * Caches Eto fonts, measured text sizes and FormattedText objects in static dictionaries, so
 * repeated toolbar drawing reuses them instead of recreating them. Each lookup builds a
 * value-equal record struct key from its arguments. On a hit it returns the cached entry; on a
 * miss it creates one and stores it. Entries stay for the life of the process, except in the
 * formatted text cache, which is flushed when it grows large.
 */
using System.Collections.Generic;

using Eto.Drawing;

using Rhino.UI.Internal.Extensions;
namespace Rhino.UI.Internal.TabPanels;
internal static class ToolbarStyles
{
    private record struct FontKey(float Size, FontStyle Style);
    private static Dictionary<FontKey, Font> FontCache { get; } = new Dictionary<FontKey, Font>();
    private record struct TextMeasureKey(string Text, float FontSize, bool Bold);
    private static Dictionary<TextMeasureKey, SizeF> TextCache { get; } = new Dictionary<TextMeasureKey, SizeF>();
    /// <summary>
    /// Record struct equality compares every field, so a change to color, wrapping, alignment or
    /// maximum size gives a separate entry.
    /// </summary>
    private record struct FormattedTextKey(string Text, float FontSize, bool Bold, Color Color, FormattedTextWrapMode Wrap, FormattedTextAlignment Alignment, SizeF MaximumSize);
    private static Dictionary<FormattedTextKey, FormattedText> FormattedTextCache { get; } = new Dictionary<FormattedTextKey, FormattedText>();
    /// <summary>
    /// Defaults to 8-point regular sans. The key is size plus style, so Font(8) and Font(8,
    /// FontStyle.Bold) are cached separately.
    /// </summary>
    public static Font Font(float size = 8, FontStyle style = FontStyle.None)
    {
        var key = new FontKey(size, style);
        if (!FontCache.TryGetValue(key, out var font))
        {
            font = Eto.Drawing.Fonts.Sans(size, style);
            FontCache.Add(key, font);
        }
        return font;
    }
    public static SizeF MeasureText(Font font, string text, float fontSize, bool bold)
    {
        var key = new TextMeasureKey(text, fontSize, bold);
        if (!TextCache.TryGetValue(key, out var size))
        {
            size = font.MeasureString(text);
            TextCache.Add(key, size);
        }
        return size;
    }
    public static FormattedText GetFormattedText(string text, Font font, float fontSize, bool bold, Color color, FormattedTextWrapMode wrap, FormattedTextAlignment alignment, SizeF maximumSize)
    {
        var key = new FormattedTextKey(text, fontSize, bold, color, wrap, alignment, maximumSize);
        if (!FormattedTextCache.TryGetValue(key, out var formattedText))
        {
            // Once more than 4096 entries are held, every cached instance is disposed and the
            // cache is emptied before the new one is added. A FormattedText returned earlier is
            // therefore usable only until such a flush.
            if (FormattedTextCache.Count > 4096)
            {
                foreach (var value in FormattedTextCache.Values)
                    value.Dispose();
                FormattedTextCache.Clear();
            }
            // Text that overflows MaximumSize is cut at a character and ends with an ellipsis.
            formattedText = new FormattedText
            {
                Text = text,
                Font = font,
                Wrap = wrap,
                Alignment = alignment,
                MaximumSize = maximumSize,
                Trimming = FormattedTextTrimming.CharacterEllipsis,
                ForegroundBrush = color.GetBrush()
            };
            FormattedTextCache.Add(key, formattedText);
        }
        return formattedText;
    }
}
