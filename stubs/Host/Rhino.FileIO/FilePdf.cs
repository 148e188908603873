// Stand-in for the CAD host's PDF writer.
namespace Rhino.FileIO
{
  public class FilePdf
  {
    static PrintedPageDefinition[] g_custom_pages = new PrintedPageDefinition[0];
    /// <summary>The custom sheet sizes the host keeps for printing and PDF output.</summary>
    public static PrintedPageDefinition[] GetCustomPages() => (PrintedPageDefinition[])g_custom_pages.Clone();
    public static void SetCustomPages(System.Collections.Generic.IEnumerable<PrintedPageDefinition> pages) => g_custom_pages = System.Linq.Enumerable.ToArray(pages);
    public static FilePdf Create() => new FilePdf();
    /// <summary>Pages added, each with what was drawn on it; the stand-in renders nothing.</summary>
    public System.Collections.Generic.List<System.Collections.Generic.List<string>> Pages { get; } = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
    /// <summary>
    /// Adds an empty page; the host instead renders the captured view onto it.
    /// </summary>
    public int AddPage(Rhino.Display.ViewCaptureSettings settings) { Pages.Add(new System.Collections.Generic.List<string>()); return Pages.Count - 1; }
    public int AddPage(int widthInDots, int heightInDots, int dotsPerInch) { Pages.Add(new System.Collections.Generic.List<string>()); return Pages.Count - 1; }
    public void DrawBitmap(int pageNumber, System.Drawing.Bitmap bitmap, float left, float top, float width, float height, float rotationInDegrees) => Pages[pageNumber].Add("bitmap");
    public void DrawText(int pageNumber, string text, double x, double y, float heightPoints, Rhino.DocObjects.Font onfont, System.Drawing.Color fillColor, System.Drawing.Color strokeColor, float strokeWidth, float angleDegrees, Rhino.DocObjects.TextHorizontalAlignment horizontalAlignment, Rhino.DocObjects.TextVerticalAlignment verticalAlignment) => Pages[pageNumber].Add(text);
    public string WrittenPath { get; private set; }
    /// <summary>
    /// Only records the name and writes no file, unlike the host, which writes the PDF there.
    /// </summary>
    public void Write(string filename) => WrittenPath = filename;
  }
}
