// Stand-in for Eto.ExtendedRichTextArea's tab stop setting (not served by NuGet).
namespace Eto.ExtendedRichTextArea
{
  /// <summary>Where tabs stop; only fixed, evenly spaced stops.</summary>
  public class TabStopsType
  {
    TabStopsType(float size) => Size = size;

    /// <summary>Distance between two stops.</summary>
    public float Size { get; }

    public static TabStopsType Fixed(float size) => new TabStopsType(size);
  }
}
