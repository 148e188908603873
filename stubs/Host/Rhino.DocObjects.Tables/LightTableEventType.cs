// Stand-in for the CAD host's light table event kinds.
namespace Rhino.DocObjects.Tables
{
  public enum LightTableEventType
  {
    Added = 0, Deleted = 1, Undeleted = 2, Modified = 3, Sorted = 4
  }
}
