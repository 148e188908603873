// Stand-in for the CAD host's text run of an annotation.
namespace Rhino.Geometry
{
  public class TextRun
  {
    public bool IsListOrdered { get; set; }
    public bool IsNewLine { get; set; }
    public bool IsStacked() => m_stacked;
    bool m_stacked;
    public bool IsSubscript() => m_script == 1;
    int m_script;
    public bool IsSuperscript() => m_script == 2;
    public bool IsText => RunType == Rhino.Geometry.TextRunType.Text;
    public int ListDepth { get; set; }
    public int ListItemNumber { get; set; }
    public Rhino.Geometry.TextRunType RunType { get; set; }
    public void SetStacked(char separator) { m_stacked = true; }
    public void SetSubscript() { m_script = 1; }
    public void SetSuperscript() { m_script = 2; }
    public string Text { get; set; }
    public bool TryGetFont(out Rhino.DocObjects.Font font) { font = Font; return font != null; }
    public Rhino.DocObjects.Font Font { get; set; }
    public TextRun() { }
    public TextRun(Rhino.DocObjects.Font font, double textHeight, double stackScale, System.Drawing.Color color, bool bold, bool italic, bool underline, bool strikethrough, string text) { Font = font; TextHeight = textHeight; StackScale = stackScale; Color = color; Bold = bold; Italic = italic; Underline = underline; Strikethrough = strikethrough; Text = text; RunType = Rhino.Geometry.TextRunType.Text; }
    public double TextHeight { get; set; }
    public double StackScale { get; set; }
    public System.Drawing.Color Color { get; set; }
    public bool Bold { get; set; }
    public bool Italic { get; set; }
    public bool Underline { get; set; }
    public bool Strikethrough { get; set; }
  }
}
