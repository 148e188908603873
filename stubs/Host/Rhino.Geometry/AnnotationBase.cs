// Stand-in for the CAD host's annotation geometry base.
namespace Rhino.Geometry
{
  public class AnnotationBase : GeometryBase
  {
    public void ClearPropertyOverrides() { m_overrides.Clear(); m_text_height = null; }
    readonly System.Collections.Generic.HashSet<Rhino.DocObjects.DimensionStyle.Field> m_overrides = new System.Collections.Generic.HashSet<Rhino.DocObjects.DimensionStyle.Field>();
    double? m_text_height;
    public Rhino.DocObjects.DimensionStyle.LengthDisplay DimensionLengthDisplay { get; set; }
    public double DimensionScale { get; set; }
    public Rhino.DocObjects.DimensionStyle DimensionStyle { get; set; }
    public System.Guid DimensionStyleId { get; set; }
    public Rhino.DocObjects.Font FirstCharFont { get; set; }
    public Rhino.DocObjects.Font Font { get; set; }
    public Rhino.Geometry.TextRun[] GetTextRuns() => m_runs.ToArray();
    public bool HasPropertyOverrides => m_overrides.Count > 0;
    public bool IsPropertyOverridden(Rhino.DocObjects.DimensionStyle.Field field) => m_overrides.Contains(field);
    public System.Drawing.Color MaskColor { get; set; }
    public Rhino.DocObjects.DimensionStyle.MaskType MaskColorSource { get; set; }
    public bool MaskEnabled { get; set; }
    public Rhino.DocObjects.DimensionStyle.MaskFrame MaskFrame { get; set; }
    public double MaskOffset { get; set; }
    public Rhino.DocObjects.DimensionStyle ParentDimensionStyle { get; set; }
    public string PlainText { get; set; }
    public string PlainTextFromTextRuns { get; set; }
    /// <summary>The text as a plain rich text document (backslashes and braces escaped, line breaks as paragraphs).</summary>
    public static string PlainTextToRtf(string a0)
      => "{\\rtf1 " + (a0 ?? string.Empty).Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}").Replace("\r\n", "\n").Replace("\n", "\\par ") + "}";
    /// <summary>The text of a rich text document: tables dropped, paragraphs as line breaks, other control words removed; plain text is returned as it is.</summary>
    static string RtfToPlainText(string rtf)
    {
      if (rtf == null || !rtf.StartsWith("{\\rtf")) return rtf ?? string.Empty;
      var s = System.Text.RegularExpressions.Regex.Replace(rtf, @"\{\\(fonttbl|colortbl|stylesheet)[^{}]*(\{[^{}]*\}[^{}]*)*\}", "");
      return System.Text.RegularExpressions.Regex.Replace(s, @"\\([\\{}])|\\'([0-9a-fA-F]{2})|\\([a-zA-Z]+)-?\d* ?|[{}]", m =>
        m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? ((char)System.Convert.ToInt32(m.Groups[2].Value, 16)).ToString() : m.Groups[3].Value == "par" ? "\n" : "");
    }
    public string PlainTextWithFields { get; set; }
    public string RichText { get; set; }
    /// <summary>One text run holding the text of the rich text, in the style's font and text height.</summary>
    public static System.Collections.Generic.IList<Rhino.Geometry.TextRun> RtfToTextRuns(string a0, Rhino.DocObjects.DimensionStyle a1)
      => new[] { new TextRun { Text = RtfToPlainText(a0), RunType = TextRunType.Text, Font = a1?.Font, TextHeight = a1?.TextHeight ?? 1.0 } };
    public void SetBold(bool bold) { if (Font != null) Font.Bold = bold; }
    /// <summary>With a0, the text and its runs take the font face named a1 (bold, italic and underline kept).</summary>
    public void SetFacename(bool a0, string a1)
    {
      if (!a0 || string.IsNullOrEmpty(a1)) return;
      Rhino.DocObjects.Font Face(Rhino.DocObjects.Font f) => new Rhino.DocObjects.Font(a1) { Bold = f?.Bold ?? false, Italic = f?.Italic ?? false, Underlined = f?.Underlined ?? false };
      Font = Face(Font);
      foreach (var run in m_runs) run.Font = Face(run.Font);
    }
    public void SetFontDirect(Rhino.DocObjects.Font font, bool a1) { Font = font; }
    public void SetFontDirect(Rhino.DocObjects.Font font, bool a1, bool a2) { Font = font; }
    public void SetItalic(bool italic) { if (Font != null) Font.Italic = italic; }
    public void SetRichText(string richText, Rhino.DocObjects.DimensionStyle dimstyle) { RichText = richText; }
    /// <summary>Sets bold (a0 0), italic (1) or underline (2) on the text and on each of its runs.</summary>
    public void SetRunsFontAttribute(int a0, bool a1)
    {
      foreach (var run in m_runs) { if (a0 == 0) run.Bold = a1; else if (a0 == 1) run.Italic = a1; else if (a0 == 2) run.Underline = a1; }
      if (a0 == 0) SetBold(a1); else if (a0 == 1) SetItalic(a1); else if (a0 == 2) SetUnderline(a1);
    }
    public void SetTextRuns(System.Collections.Generic.IEnumerable<Rhino.Geometry.TextRun> runs) { m_runs = new System.Collections.Generic.List<TextRun>(runs); WasCreatedWithTextRuns = true; }
    System.Collections.Generic.List<TextRun> m_runs = new System.Collections.Generic.List<TextRun>();
    public void SetUnderline(bool underline) { if (Font != null) Font.Underlined = underline; }
    public bool TextHasRtfFormatting { get; set; }
    /// <summary>Reads the parent style's height until set; setting it overrides the style.</summary>
    public double TextHeight { get => m_text_height ?? ParentDimensionStyle?.TextHeight ?? 1.0; set { m_text_height = value; m_overrides.Add(Rhino.DocObjects.DimensionStyle.Field.TextHeight); } }
    public bool TextIsNullOrWhiteSpace => string.IsNullOrWhiteSpace(PlainText);
    public double TextRotationRadians { get; set; }
    public bool UseKerning { get; set; }
    public bool WasCreatedWithTextRuns { get; set; }
    public bool TextIsWrapped { get; set; }
    public void WrapText() { TextIsWrapped = true; }
    public bool Disposed { get; set; }
  }
}
