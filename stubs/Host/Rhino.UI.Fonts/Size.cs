// Stand-in for the CAD host's UI font sizes (the host's platform service hands out the fonts).
namespace Rhino.UI.Fonts
{
  public enum Size
  {
    Smallest,
    ExtraSmall,
    Small,
    Medium,
    Large,
  }
}
