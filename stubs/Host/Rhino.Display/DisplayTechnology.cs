// Stand-in for the CAD host's display technologies.
namespace Rhino.Display
{
  public enum DisplayTechnology
  {
  }
}
