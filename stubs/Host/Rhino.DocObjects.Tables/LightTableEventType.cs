// Stand-in for the CAD host's light table event kinds.
namespace Rhino.DocObjects.Tables
{
  public enum LightTableEventType
  {
  }
}
