// Stand-in for the CAD host's UI font styles (the host's platform service hands out the fonts).
namespace Rhino.UI.Fonts
{
  public enum Style
  {
    Normal,
    Bold,
    Italic,
  }
}
