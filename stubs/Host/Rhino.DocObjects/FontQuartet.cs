// Stand-in for the CAD host's font quartet (regular/bold/italic/bold-italic).
namespace Rhino.DocObjects
{
  public class FontQuartet
  {
    public FontQuartet() { }
    public FontQuartet(string name, bool supportsRegular, bool supportsBold, bool supportsItalic, bool supportsBoldItalic) { QuartetName = name; HasRegularFont = supportsRegular; HasBoldFont = supportsBold; HasItalicFont = supportsItalic; HasBoldItalicFont = supportsBoldItalic; }
    public bool HasBoldItalicFont { get; set; }
    public bool HasBoldFont { get; set; }
    public bool HasItalicFont { get; set; }
    public bool HasRegularFont { get; set; }
    public string QuartetName { get; set; }
  }
}
