// Stand-in for the CAD host's widget colour ids.
namespace Rhino.ApplicationSettings
{
  public enum WidgetColor
  {
    UAxisColor = 0,
    VAxisColor = 1,
    WAxisColor = 2,
  }
}
