/*
 * Converts between an Eto ExtendedRichTextArea Document and a flat list of Rhino TextRuns, in both
 * directions. Going to runs, MapDocumentToTextRuns walks the element tree recursively through
 * WalkElement, which emits empty marker runs around lists, list items and paragraphs. Text
 * elements are split on tabs, then on line breaks, then on [[...]] stacked-fraction markup by
 * ConvertTextElement and ProcessTextContent. Going back, MapTextRunsToDocument seeds default
 * attributes from the first text run, then treats the runs as a stream of markers, rebuilding
 * paragraphs and list items, while CreateTextElement re-encodes formatting. Eto font sizes always
 * come from the editor font size, never from the run's text height.
 */
using Eto.ExtendedRichTextArea;
using Eto.ExtendedRichTextArea.Model;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.UI.Annotations;
using Font = Rhino.DocObjects.Font;

namespace Rhino.UI.Annotations
{
    /// <summary>
    /// Provides bidirectional conversion between Rhino TextRuns and RichTextArea Document objects.
    /// </summary>
    internal static class TextRunsToFromDocumentMapping
    {
        #region Doc -> Text Runs

        /// <summary>
        /// Maps a RichTextArea Document to a list of Rhino TextRuns.
        /// </summary>
        /// <param name="doc">The RichTextArea Document to convert</param>
        /// <param name="textHeight">The text height to use for the text runs</param>
        /// <param name="defaultFont">fallback font</param>
        /// <returns>A list of TextRuns representing the document content</returns>
        internal static List<TextRun> MapDocumentToTextRuns(Document doc, double textHeight = 1.0, Font defaultFont = null)
        {
            // The result is never null; a null document simply yields an empty list.
            var textRuns = new List<TextRun>();
            if (doc == null)
                return textRuns;

            // One running item number per list depth, indexed by depth minus one. The array is
            // shared by the whole recursive walk, so numbering carries across sibling items until
            // a list end resets its slot. Items deeper than ten levels are not counted and get
            // number 0.
            int[] itemCounters = new int[10];
            // The walk starts outside any list, so nesting depth is 0 and the list is treated as
            // unordered.
            WalkElement(doc, textRuns, false, 0, itemCounters, textHeight, defaultFont);
            return textRuns;
        }

        /// <summary>
        /// Walks a document element tree and emits TextRuns for lists, paragraphs, and text.
        /// </summary>
        private static void WalkElement(IElement element, List<TextRun> textRuns,
            bool currentListOrdered, int currentListDepth, int[] itemCounters,
            double textHeight, Font defaultFont)
        {
            // Null children are skipped without emitting anything.
            if (element == null)
                return;

            // Text element -> convert to TextRun (may produce multiple runs for tabs)
            if (element is TextElement textElement)
            {
                // Text elements are leaves. Returning here keeps them from getting paragraph or
                // list markers of their own.
                ConvertTextElement(textElement, textRuns, textHeight, defaultFont);
                return;
            }

            var isList = element is ListElement;
            var isListItem = element is ListItemElement;
            // List items are excluded here, so they close with a ListItemEnding run rather than a
            // Return.
            var isPlainParagraph = element is ParagraphElement && !isListItem;

            // Children inherit these values. Only a ListElement changes them, and items read the
            // ordering of their enclosing list.
            bool thisListOrdered = currentListOrdered;
            int thisListDepth = currentListDepth;

            if (isList)
            {
                // Determine list ordering from the element's Type
                var listElement = element as ListElement;
                var listType = listElement?.Type ?? ListType.Unordered;
                // A list counts as ordered only when it is a MultipleListType whose first entry is
                // numeric, alphabetical or Roman. Every other type, including a null Type, is
                // treated as unordered.
                bool ordered = listType is MultipleListType mlt
                    && mlt.Types.Count > 0
                    && (mlt.Types[0] is NumericListType || mlt.Types[0] is AlphabeticalListType || mlt.Types[0] is RomanNumeralListType);

                // Marker runs carry empty text and the fallback font. Only their RunType and list
                // fields matter to the reverse mapping.
                var listRun = new TextRun(defaultFont, textHeight, 0.5, Color.Black, false, false, false, false, "");
                listRun.RunType = TextRunType.ListBeginning;
                listRun.IsListOrdered = ordered;
                textRuns.Add(listRun);

                thisListOrdered = ordered;
                // Counts nested ListElements. It is used only to reset a counter when the list
                // ends; item depth comes from each item's own Level.
                thisListDepth = currentListDepth + 1;
            }
            else if (isListItem)
            {
                var itemElement = element as ListItemElement;
                // Level is 0-based. For example, Level 0 gives depth 1, which uses counter slot 0.
                int itemLevel = (element as ListItemElement)?.Level ?? 0;
                int depth = itemLevel + 1; // 0-based level to 1-based depth
                int itemNumber = 0;

                // Only items of ordered lists are numbered; unordered items keep number 0. For
                // example, three level-0 items in an ordered list raise slot 0 to 1, 2 and 3 in
                // turn.
                if (currentListOrdered && depth > 0 && depth <= itemCounters.Length)
                {
                    itemCounters[depth - 1]++;
                    itemNumber = itemCounters[depth - 1];
                }

                // The item marker takes the font of the first explicitly formatted text inside the
                // item, so the bullet or number matches the content.
                var itemRun = new TextRun(FindFirstItemTextFont(itemElement, defaultFont), textHeight, 0.5, Color.Black, false, false, false, false, "");
                itemRun.RunType = TextRunType.ListItemBeginning;
                itemRun.ListDepth = depth;
                itemRun.ListItemNumber = itemNumber;
                itemRun.IsListOrdered = currentListOrdered;
                textRuns.Add(itemRun);
            }

            // Block-like containers: ParagraphElement, ListElement, ListItemElement
            if (element is IBlockElement block)
            {
                // Children are emitted between this element's begin and end markers, which
                // preserves the nesting order that MapTextRunsToDocument relies on.
                foreach (IElement child in block)
                    WalkElement(child, textRuns, thisListOrdered, thisListDepth, itemCounters, textHeight, defaultFont);
            }

            // After its children, a list clears the counter slot for its own nesting count, so a
            // later list at that nesting starts again from 1. It then emits ListEnding.
            if (isList)
            {
                // Reset item counter for this depth level when list ends
                if (thisListDepth > 0 && thisListDepth <= itemCounters.Length)
                    itemCounters[thisListDepth - 1] = 0;
                var listEndRun = new TextRun(defaultFont, textHeight, 0.5, Color.Black, false, false, false, false, "");
                listEndRun.RunType = TextRunType.ListEnding;
                textRuns.Add(listEndRun);
            }
            else if (isListItem)
            {
                // The item end marker lets the reverse mapping stop appending text to this item.
                var itemEndRun = new TextRun(defaultFont, textHeight, 0.5, Color.Black, false, false, false, false, "");
                itemEndRun.RunType = TextRunType.ListItemEnding;
                textRuns.Add(itemEndRun);
            }

            // Plain paragraph — emit a Return after the paragraph (not for list items)
            if (isPlainParagraph)
            {
                // MapTextRunsToDocument treats Return as closing the current paragraph, so each
                // plain paragraph becomes its own ParagraphElement again.
                var returnRun = new TextRun(defaultFont, textHeight, 0.5, Color.Black, false, false, false, false, "");
                returnRun.RunType = TextRunType.Return;
                textRuns.Add(returnRun);
            }
        }

        /// <summary>
        /// Converts a single TextElement into one or more TextRuns, handling tabs, newlines, and formatting.
        /// </summary>
        private static void ConvertTextElement(TextElement textElement, List<TextRun> textRuns,
            double textHeight, Font defaultFont)
        {
            // Null text becomes empty, which produces no runs at all.
            var text = textElement.Text ?? "";
            var attrs = textElement.Attributes;

            // The font is resolved once per element. Bold and italic are then read from the
            // resolved Rhino font, not from the attributes, and default to false if no font could
            // be found.
            var rhinoFont = EtoFontToRhinoFont(attrs?.Font, defaultFont);
            var bold = rhinoFont?.Bold ?? false;
            var italic = rhinoFont?.Italic ?? false;
            var underline = attrs?.Underline ?? false;
            var strikethrough = attrs?.Strikethrough ?? false;

            // Bundles the per-element formatting for ProcessTextContent. The runs list inside is
            // the caller's list, so runs appended there land directly in the result.
            var state = new ProcessTextContentState
            {
                rhinoFont = rhinoFont,
                textHeight = textHeight,
                bold = bold,
                italic = italic,
                underline = underline,
                strikethrough = strikethrough,
                attrs = attrs,
                textRuns = textRuns
            };

            // For example, "a\tb" gives ("a", plain), (tab), ("b", plain).
            var segments = SplitTextByTabs(text);
            foreach (var segment in segments)
            {
                var (segText, isTab) = segment;
                if (isTab)
                {
                    // A tab becomes its own empty-text Tab run that carries the element's
                    // formatting.
                    var tabRun = new TextRun(rhinoFont, textHeight, 0.5, Color.Black, bold, italic, underline, strikethrough, "");
                    tabRun.RunType = TextRunType.Tab;
                    textRuns.Add(tabRun);
                    continue;
                }

                if (string.IsNullOrEmpty(segText))
                    continue;

                // "\r\n" is listed first so a CRLF pair counts as one break. Empty pieces are
                // kept, so "a\n\nb" gives three lines and therefore two Return runs.
                var lines = segText.Split(new[] { "\r\n", "\n", "\r", "\u2028", "\u2029" }, StringSplitOptions.None);
                for (int i = 0; i < lines.Length; i++)
                {
                    // A Return goes before every line except the first. A trailing newline
                    // therefore yields a final Return with no text after it.
                    if (i > 0)
                    {
                        var returnRun = new TextRun(rhinoFont, textHeight, 0.5, Color.Black, bold, italic, underline, strikethrough, "");
                        returnRun.RunType = TextRunType.Return;
                        textRuns.Add(returnRun);
                    }

                    // Empty lines add nothing here; only the preceding Return records them.
                    ProcessTextContent(lines[i], ref state);
                }
            }
        }

        /// <summary>
        /// Splits plain text by [[num/denom]] stacked fraction constructs.
        /// Returns segments with a flag indicating whether the segment is a stacked fraction.
        /// </summary>
        private static List<(string text, bool isStacked, char separator)> SplitTextByStackedFractions(string text)
        {
            // Each segment records whether it came from [[...]] and which separator it uses. The
            // separator matters only for stacked segments.
            var segments = new List<(string text, bool isStacked, char separator)>();
            if (string.IsNullOrEmpty(text)) return segments;

            int i = 0;
            while (i < text.Length)
            {
                // Searches for the next opener from the current position.
                int start = text.IndexOf("[[", i);
                // With no opener left, the rest of the text is one plain segment.
                if (start == -1)
                {
                    if (i < text.Length)
                        segments.Add((text.Substring(i), false, '/'));
                    break;
                }

                // The closer is searched for only after the opener. An input like "1 [[2/3" has no
                // closer, so the whole remainder stays plain text, brackets included.
                int end = text.IndexOf("]]", start + 2);
                if (end == -1)
                {
                    if (i < text.Length)
                        segments.Add((text.Substring(i), false, '/'));
                    break;
                }

                // Text before the construct
                if (start > i)
                    segments.Add((text.Substring(i, start - i), false, '/'));

                // The construct itself — detect separator char
                string inner = text.Substring(start + 2, end - start - 2);
                // '|' is chosen only when the inner text has a '|' and no '/'. For example, "1|2"
                // uses '|', while "1/2|3" uses '/'. The separator stays inside the stored text.
                char sep = '/';
                if (inner.Contains('|') && !inner.Contains('/'))
                    sep = '|';
                // An empty construct "[[]]" still adds an empty stacked segment, which
                // ProcessTextContent then skips.
                segments.Add((inner, true, sep));

                // Resumes after the closer. For example, "a[[1/2]]b" gives ("a", plain), ("1/2",
                // stacked, '/'), ("b", plain).
                i = end + 2;
            }

            return segments;
        }

        /// <summary>
        /// Splits text by tab characters, returning segments with a flag indicating tabs.
        /// </summary>
        private static List<(string text, bool isTab)> SplitTextByTabs(string text)
        {
            // Empty pieces between tabs are dropped, but every tab is kept. For example, "\t\tx"
            // gives tab, tab, "x".
            var segments = new List<(string, bool)>();
            if (string.IsNullOrEmpty(text))
                return segments;

            var parts = text.Split('\t');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                    segments.Add(("", true)); // tab

                if (!string.IsNullOrEmpty(parts[i]))
                    segments.Add((parts[i], false));
            }
            return segments;
        }

        /// <summary>
        /// Finds the text content font within a list item (the content after the bullet/number).
        /// </summary>
        private static Font FindFirstItemTextFont(IElement listItem, Font fallback)
        {
            // Anything that is not a block has no children to search, so it gets the fallback.
            var block = listItem as IBlockElement;
            if (block == null)
                return fallback;

            foreach (var child in block)
            {
                // Nested lists are skipped so that a sub-list's font is never used for this item's
                // marker.
                if (child is ListElement) continue;
                if (child is TextElement textElem)
                {
                    // Text without an explicit font is skipped, and the search moves on to later
                    // children.
                    if (textElem.Attributes?.Font == null)
                        continue;
                    return EtoFontToRhinoFont(textElem.Attributes.Font, fallback);
                }

                if (child is IBlockElement subBlock)
                {
                    // A null fallback makes a miss inside the sub-block return null, so the loop
                    // keeps searching later children instead of stopping early.
                    var font = FindFirstItemTextFont(subBlock, null);
                    if (font != null)
                        return font;
                }
            }
            return fallback;
        }
        #region ERTA Model -> Rhino OBJECTS (with document-level attributes support)

        /// <summary>
        /// Converts Eto.Drawing.Font to Rhino.DocObjects.Font by FamilyName and Typeface.
        /// </summary>
        private static Font EtoFontToRhinoFont(Eto.Drawing.Font etoFont, Font defaultFont = null)
        {
            // Without an Eto font, the caller's default wins, then the default Rhino font.
            if (etoFont == null)
                return defaultFont ?? GetDefaultRhinoFont();

            string familyName = etoFont.FamilyName;
            string faceName = etoFont.Typeface?.Name;

            // Try exact match by FaceName
            if (!string.IsNullOrEmpty(familyName) && !string.IsNullOrEmpty(faceName))
            {
                // Looks for an exact face match among the installed faces of the family. The match
                // is case-sensitive and accepts either the localized or the English face name.
                var fonts = Rhino.DocObjects.Font.InstalledFonts(familyName);
                if (fonts != null)
                {
                    var match = fonts.FirstOrDefault(f => string.Equals(f.FaceName, faceName, StringComparison.Ordinal)
                        || string.Equals(f.EnglishFaceName, faceName, StringComparison.Ordinal));
                    if (match != null)
                        return match;
                }
            }

            // Fuzzy fallback: by family name with bold/italic
            if (!string.IsNullOrEmpty(familyName))
            {
                // If there is no exact face, the family is chosen by its bold and italic flags
                // instead.
                bool bold = etoFont.Typeface?.Bold ?? false;
                bool italic = etoFont.Typeface?.Italic ?? false;
                var font = Font.FromQuartetProperties(familyName, bold, italic);
                if (font != null)
                    return font;
            }

            // May still return null if no fonts are installed at all.
            return GetDefaultRhinoFont();
        }

        /// <summary>
        /// Returns a default Rhino Font, preferring Arial, then falling back to
        /// the first installed font, then finally null if none are installed.
        /// </summary>
        private static Font GetDefaultRhinoFont()
        {
            // Tries regular Arial first, then falls back to the first installed font.
            var arial = Font.FromQuartetProperties("Arial", false, false);
            if (arial != null)
                return arial;

            var installedFonts = Rhino.DocObjects.Font.InstalledFonts();
            if (installedFonts != null && installedFonts.Length > 0)
                return installedFonts[0];

            return null;
        }

        /// <summary>   
        /// Applies the first text run's font properties as the document's default
        /// attributes, returning the effective Eto font for use by tab stop calculation.
        /// </summary>
        internal static Eto.Drawing.Font SeedDefaultAttributes(Document doc, List<TextRun> textRuns, Font defaultFont)
        {
            // Only the first run with IsText set is used. Marker runs are ignored.
            var referenceRun = textRuns?.FirstOrDefault(r => r != null && r.IsText);
            // That run's font overrides the caller's default.
            if (referenceRun != null && referenceRun.TryGetFont(out var refFont) && refFont != null)
                defaultFont = refFont;

            Eto.Drawing.Font etoFont = null;
            if (defaultFont != null)
                etoFont = RhinoFontToEtoFont(defaultFont);

            if (etoFont != null)
            {
                // The size comes from the editor font size applied inside RhinoFontToEtoFont, not
                // from any run's text height.
                doc.DefaultAttributes.Typeface = etoFont.Typeface;
                doc.DefaultAttributes.Size = etoFont.Size;
                bool underline = etoFont.Underline;
                // Underline follows the reference run's Rhino font when there is one, otherwise
                // the Eto font's decoration.
                if (referenceRun != null && referenceRun.TryGetFont(out var runFont) && runFont != null)
                    underline = runFont.Underlined;
                doc.DefaultAttributes.Underline = underline;
            }
            else
            {
                // With no usable font, only the size is seeded, and the typeface stays at the
                // document's own default.
                doc.DefaultAttributes.Size = GetEditorFontSize();
            }

            // May return null. Callers then fall back to the document's default font.
            return etoFont;
        }

        /// <summary>
        /// Maps a Rhino TextRun list to a RichTextArea Document (reverse of MapDocumentToTextRuns).
        /// </summary>
        /// <param name="textRuns">The Rhino TextRun list to convert</param>
        /// <param name="defaultFont"></param>
        /// <returns>A RichTextArea Document containing the converted content</returns>
        internal static Document MapTextRunsToDocument(List<TextRun> textRuns, Font defaultFont = null)
        {
            var doc = V9Functions.CreateErtaDocument();

            // Must run before the tab stops are computed, because the tab size uses the font
            // returned here.
            var rs7EffectiveFont = SeedDefaultAttributes(doc, textRuns, defaultFont);

            doc.DefaultForeground = new Eto.Drawing.SolidBrush(ThemeSettings.Content.Text.Enabled);

            // Fixed tab stops at 3× the effective font size, scaled by 4/3 except on macOS
            float tabSize = 3.0f * (rs7EffectiveFont?.Size ?? GetEditorFontSize());
            if (!Rhino.Runtime.HostUtils.RunningOnOSX)
                tabSize *= (4.0f / 3.0f);
            // For example, an editor size of 12 gives 36 points, which becomes 48 when not running
            // on macOS.
            doc.TabStops = Eto.ExtendedRichTextArea.TabStopsType.Fixed(tabSize);

            // Empty input still yields a document with defaults and tab stops set.
            if (textRuns == null || textRuns.Count == 0)
                return doc;

            // currentBlock is the element that receives text; null means the next text must open a
            // new one. currentList is the open outermost list, and listNesting counts list begins
            // minus list ends.
            IBlockElement currentBlock = null;
            ListElement currentList = null;
            int listNesting = 0;

            for (int i = 0; i < textRuns.Count; i++)
            {
                var run = textRuns[i];
                switch (run.RunType)
                {
                    case TextRunType.Unknown:
                        break;

                    case TextRunType.ListBeginning:
                        // Only the ordered or unordered choice survives the round trip. The
                        // specific numbering style is not stored in the run.
                        // A nested list keeps adding to the open list; its items carry their own level.
                        if (currentList == null)
                        {
                            currentList = new ListElement();
                            currentList.Type = run.IsListOrdered ? ListType.Ordered : ListType.Unordered;
                            doc.Add(currentList);
                        }
                        // Counting nesting lets the list close only at the ListEnding that matches
                        // the outermost ListBeginning.
                        listNesting++;
                        currentBlock = null;
                        break;

                    case TextRunType.ListEnding:
                        // The guard keeps the count from going negative on an unmatched
                        // ListEnding.
                        if (listNesting > 0)
                            listNesting--;
                        if (listNesting == 0)
                            currentList = null;
                        currentBlock = null;
                        break;

                    case TextRunType.ListItemBeginning:
                        // An item marker outside any list is ignored. Its text then falls into a
                        // plain paragraph.
                        if (currentList != null)
                        {
                            var listItem = new ListItemElement();
                            // For example, depth 1 gives Level 0. This is the inverse of the
                            // forward mapping.
                            listItem.Level = run.ListDepth - 1; // 1-based depth to 0-based level
                            currentList.Add(listItem);
                            currentBlock = listItem;
                        }
                        break;

                    case TextRunType.ListItemEnding:
                        currentBlock = null;
                        break;

                    case TextRunType.Text:
                    case TextRunType.Tab:
                        // Consecutive text and tab runs share one paragraph until a Return. Text
                        // inside a list but outside any item has no block to go to and is dropped.
                        if (currentBlock == null && currentList == null)
                        {
                            var para = new ParagraphElement();
                            doc.Add(para);
                            currentBlock = para;
                        }
                        if (currentBlock != null)
                        {
                            // The effective seeded font is preferred over the document default for
                            // runs without their own font.
                            var textElement = CreateTextElement(run, rs7EffectiveFont ?? doc.DefaultFont);
                            ((System.Collections.IList)currentBlock).Add(textElement);
                        }
                        break;

                    case TextRunType.EndOfParagraph:
                    case TextRunType.Return:
                        // An empty line outside any block becomes an empty paragraph
                        if (currentBlock == null && currentList == null)
                            doc.Add(new ParagraphElement());
                        // A Return inside a block just closes it. For example, Text "a", Return,
                        // Return gives paragraph "a" and then an empty paragraph, which mirrors
                        // the forward mapping of "a\n\nb".
                        currentBlock = null;
                        break;

                    // Unknown and any other run types add nothing.
                    default:
                        break;
                }
            }

            return doc;
        }

        /// <summary>
        /// Creates a TextElement from a TextRun with appropriate attributes.
        /// </summary>
        private static TextElement CreateTextElement(TextRun run, Eto.Drawing.Font defaultFont)
        {
            var textElement = new TextElement();
            // Tab runs become a literal tab character, which the document's fixed tab stops then
            // lay out.
            textElement.Text = (run.RunType == TextRunType.Tab) ? "\t" : (run.Text ?? "");

            textElement.Attributes = new Attributes();

            if (run.TryGetFont(out var rhinoFont))
            {
                // The run's own text height is not used. The size comes from the editor font size,
                // and the default font is used if conversion fails.
                var etoFont = RhinoFontToEtoFont(rhinoFont) ?? defaultFont;
                textElement.Attributes.Typeface = etoFont?.Typeface;
                textElement.Attributes.Size = etoFont?.Size;
                textElement.Attributes.Underline = etoFont?.Underline ?? false;
                if (etoFont?.Strikethrough == true)
                    textElement.Attributes.Strikethrough = true;
            }
            else
            {
                // Apply document default attributes when no per-run font is available
                textElement.Attributes.Typeface = defaultFont?.Typeface;
                textElement.Attributes.Size = defaultFont?.Size;
                textElement.Attributes.Underline = false;
            }

            // Clear stale attributes so they don't override per-run flags
            textElement.Attributes.Superscript = false;
            textElement.Attributes.Subscript = false;

            // Preserve formatting metadata via native attributes, falling back to literals
            if (run.IsSuperscript())
            {
                textElement.Attributes.Superscript = true;
            }
            else if (run.IsSubscript())
            {
                textElement.Attributes.Subscript = true;
            }
            else if (run.IsStacked() && !textElement.Text.Contains("%<") && !string.IsNullOrEmpty(textElement.Text))
            {
                // Re-encode stacked text as [[num/denom]] inside the text
                if (textElement.Text.EndsWith("/_"))
                {
                    textElement.Text = textElement.Text.Substring(0, textElement.Text.Length - 2);
                    textElement.Attributes.Superscript = true;
                }
                else if (textElement.Text.StartsWith("_/"))
                {
                    textElement.Text = textElement.Text.Substring(2);
                    textElement.Attributes.Subscript = true;
                }
                else
                {
                    // Any other stacked text is wrapped, so "1/2" becomes "[[1/2]]". The forward
                    // mapping splits this back into a stacked run with '/'. Text containing "%<"
                    // is left unwrapped.
                    textElement.Text = $"[[{textElement.Text}]]";
                }
            }

            return textElement;
        }

        /// <summary>
        /// Returns the editor's native font size (native value / 2),
        /// falling back to 12.0 when it is unavailable or not positive.
        /// </summary>
        private static float GetEditorFontSize()
        {
            float result = 12f;
            try
            {
                // The native value is halved. For example, a native 24 gives 12.
                float editorFontSize = global::UnsafeNativeMethods.RHC_TextEditFontSize() / 2f;
                if (editorFontSize > 0)
                    result = editorFontSize;
            }
            catch { }
            // Any exception, or a non-positive size, leaves the value at 12.
            return result;
        }

        /// <summary>
        /// Converts Rhino Font to Eto.Drawing.Font.
        /// </summary>
        private static Eto.Drawing.Font RhinoFontToEtoFont(Font rhinoFont)
        {
            if (rhinoFont == null)
                return null;

            // Every converted font gets the same editor size, whatever the Rhino font is.
            float size = GetEditorFontSize();

            try
            {
                var decorations = Eto.Drawing.FontDecoration.None;
                if (rhinoFont.Underlined)
                    decorations |= Eto.Drawing.FontDecoration.Underline;
                if (rhinoFont.Strikeout)
                    decorations |= Eto.Drawing.FontDecoration.Strikethrough;

                // Underline and strikeout are carried over as Eto decorations.
                return rhinoFont.ToEto(size, decorations);
            }
            catch
            {
                // If conversion throws, the system default font is used at the same size, so the
                // typeface is lost.
                return new Eto.Drawing.Font(Eto.Drawing.SystemFont.Default, size);
            }
        }
        #endregion
        #endregion


        #region Text content helpers

        /// <summary>
        /// State struct for ProcessTextContent calls to reduce parameter count.
        /// </summary>
        private struct ProcessTextContentState
        {
            /// <summary>
            /// Set once per text element and passed by reference to ProcessTextContent for each
            /// line.
            /// </summary>
            public Font rhinoFont;
            public double textHeight;
            public bool bold;
            public bool italic;
            public bool underline;
            public bool strikethrough;
            public Eto.ExtendedRichTextArea.Model.Attributes attrs;
            public List<TextRun> textRuns;
        }

        private static void ProcessTextContent(string segmentText,
            ref ProcessTextContentState state)
        {
            if (string.IsNullOrEmpty(segmentText))
                return;

            // Fraction splitting only happens when an opener is present; otherwise the whole line
            // is a single run.
            if (segmentText.Contains("[["))
            {
                // Split by [[num/denom]] constructs and emit stacked runs
                var parts = SplitTextByStackedFractions(segmentText);
                foreach (var (stackedText, flag, separatorChar) in parts)
                {
                    if (string.IsNullOrEmpty(stackedText))
                        continue;

                    var run = new TextRun(state.rhinoFont, state.textHeight, 0.5, Color.Black, state.bold, state.italic, state.underline, state.strikethrough, stackedText);
                    // Stacked pieces ignore the superscript and subscript attributes. Only
                    // non-stacked pieces take them, with superscript winning over subscript.
                    if (flag)
                        run.SetStacked(separatorChar);
                    else if (state.attrs?.Superscript == true)
                        run.SetSuperscript();
                    else if (state.attrs?.Subscript == true)
                        run.SetSubscript();
                    state.textRuns.Add(run);
                }
                return;
            }

            // A plain line becomes a single run that carries the element's formatting.
            var textRun = new TextRun(state.rhinoFont, state.textHeight, 0.5, Color.Black, state.bold, state.italic, state.underline, state.strikethrough, segmentText);
            if (state.attrs?.Superscript == true)
                textRun.SetSuperscript();
            else if (state.attrs?.Subscript == true)
                textRun.SetSubscript();
            state.textRuns.Add(textRun);
        }
        #endregion
    }
}
