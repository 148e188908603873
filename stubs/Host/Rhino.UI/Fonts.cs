// Stand-in for the CAD host's UI fonts: the style and size names the host's platform service hands fonts out by.
namespace Rhino.UI
{
  public static class Fonts
  {
    public enum Style
    {
      Normal,
      Bold,
      Italic,
    }

    public enum Size
    {
      Smallest,
      ExtraSmall,
      Small,
      Medium,
      Large,
    }
    /// <summary>The interface's normal font (the system's default font here).</summary>
    public static System.Drawing.Font NormalFont => System.Drawing.SystemFonts.DefaultFont;
    /// <summary>The interface's small font (one point below the normal font here).</summary>
    public static System.Drawing.Font SmallFont => new System.Drawing.Font(NormalFont.FontFamily, NormalFont.Size - 1);
    /// <summary>The font families the platform offers.</summary>
    public static System.Collections.Generic.IEnumerable<Eto.Drawing.FontFamily> AvailableFontFamilies => Eto.Drawing.Fonts.AvailableFontFamilies;
  }
}
