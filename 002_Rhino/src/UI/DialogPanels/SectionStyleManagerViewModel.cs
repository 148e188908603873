/*
 * Builds a bindable list of grid items from a document's section styles, and can also fill new
 * section styles with random names and settings. The constructor stores the document and loads at
 * once. LoadSectionStyles reads Doc.SectionStyles, wraps each non-null style and raises a change
 * notice so bound controls refresh. GenerateRandomStyles is static, ignores Doc and adds to the
 * active document. Its numeric, color and boolean helpers share one static Random.
 */
using System;
using System.Linq;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino;
using Eto.Drawing;

namespace Rhino.UI.DialogPanels
{
  internal class SectionStyleManagerViewModel : ViewModel
  {
    public RhinoDoc Doc { get; set; }
    /// <summary>
    /// Replacing the collection goes through SetProperty, whereas LoadSectionStyles adds to the
    /// existing collection and raises the change notice itself.
    /// </summary>
    public FilterCollection<SectionStyleGridItem> SectionStyleCollection { get => m_section_style_collection; set => SetProperty(value, ref m_section_style_collection); }
    FilterCollection<SectionStyleGridItem> m_section_style_collection = new FilterCollection<SectionStyleGridItem>();
    public string FilterText { get; set; }

    public SectionStyleManagerViewModel(RhinoDoc doc)
    {
      Doc = doc;

      LoadSectionStyles();
    }

    /// <summary>
    /// Items are appended to whatever the collection already holds, so a second call lists each
    /// style again. A missing document or style table returns before anything is added, and any
    /// exception ends the load quietly, keeping the items added so far.
    /// </summary>
    public void LoadSectionStyles()
    {
      try
      {
        if (Doc == null)
          return;
        if (Doc.SectionStyles == null)
          return;

        var styles = Doc.SectionStyles.ToList();
        foreach (var style in styles)
        {
          if (style == null)
            continue;
          SectionStyleGridItem item = new SectionStyleGridItem(style);
          SectionStyleCollection.Add(item);
        }
        RaisePropertyChanged(nameof(SectionStyleCollection));
      }
      catch (Exception)
      {
      }
    }

    private static Random random = new Random();
    public static void GenerateRandomStyles(int count, bool addToDoc)
    {
      try
      {
        var nameRandom = new Random();

        // Define style name components
        string[] baseNames = { "Default", "Standard", "Architectural", "Structural", "Detailed", "Simple", "Modern", "Classic", "Industrial" };
        string[] subPatterns = { "Section", "Profile", "Cut", "Boundary", "View", "Outline", "Plan" };
        string[] suffixes = { "Style", "Type", "Format", "Template" };
        string[] versions = { "1", "2", "A", "B", "Main", "Alt", "Custom" };

        for (int i = 0; i < count; i++)
        {
          string randomBaseName = baseNames[nameRandom.Next(baseNames.Length)];
          string randomSubPattern = subPatterns[nameRandom.Next(subPatterns.Length)];
          string randomSuffix = suffixes[nameRandom.Next(suffixes.Length)];
          string randomVersion = versions[nameRandom.Next(versions.Length)];

          // Four independent picks joined by spaces, e.g. "Modern Cut Style A", so names can
          // repeat within one run.
          string name = $"{randomBaseName} {randomSubPattern} {randomSuffix} {randomVersion}";

          SectionStyle style = new SectionStyle();
          style.Name = name;
          // Random.Next excludes its upper bound, so the hatch index is 0–5, rotation 0–359
          // degrees (90 becomes π/2 radians), fill mode 0–2, hatch scale 0–9 and boundary width
          // 1–4.
          style.HatchIndex = GenerateRandomInt(0, 6);
          style.HatchRotationRadians = RhinoMath.ToRadians(GenerateRandomInt(0, 360));
          style.BackgroundFillMode = (SectionBackgroundFillMode)GenerateRandomInt(0, 3);
          style.BoundaryColor = GetRandomColor().ToSystemDrawing();
          style.BoundaryVisible = GetRandomBool();
          style.HatchPatternColor = GetRandomColor().ToSystemDrawing();
          style.HatchScale = GenerateRandomInt(0, 10);
          style.BoundaryWidthScale = GenerateRandomInt(1, 5);

          // Styles go to RhinoDoc.ActiveDoc rather than Doc, and only when addToDoc is true. Any
          // exception is printed to the command line and stops the loop.
          if (addToDoc)
            RhinoDoc.ActiveDoc.SectionStyles.Add(style);
        }
      }
      catch (Exception ex)
      {
        RhinoApp.WriteLine(ex.Message);
      }
    }

    static int GenerateRandomInt(int min, int max)
    {
      return random.Next(min, max);
    }

    private static Color GetRandomColor()
    {
      int r = random.Next(0, 256);
      int g = random.Next(0, 256);
      int b = random.Next(0, 256);
      // Each channel is drawn from 0 to 255 with a fixed alpha of 255.
      return Color.FromArgb(r, g, b, 255);
    }

    private static bool GetRandomBool()
    {
      return random.Next(2) == 1;
    }
  }
}
