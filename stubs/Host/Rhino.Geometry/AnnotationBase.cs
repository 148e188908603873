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
    public static string PlainTextToRtf(string a0) {  return default; }
    public string PlainTextWithFields { get; set; }
    public string RichText { get; set; }
    public static System.Collections.Generic.IList<Rhino.Geometry.TextRun> RtfToTextRuns(string a0, Rhino.DocObjects.DimensionStyle a1) {  return default; }
    public void SetBold(bool bold) { if (Font != null) Font.Bold = bold; }
    public void SetFacename(bool a0, string a1) {   }
    public void SetFontDirect(Rhino.DocObjects.Font font, bool a1) { Font = font; }
    public void SetFontDirect(Rhino.DocObjects.Font font, bool a1, bool a2) { Font = font; }
    public void SetItalic(bool italic) { if (Font != null) Font.Italic = italic; }
    public void SetRichText(string richText, Rhino.DocObjects.DimensionStyle dimstyle) { RichText = richText; }
    public void SetRunsFontAttribute(int a0, bool a1) {   }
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
