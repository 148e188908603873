// Stand-in for the CAD host's linetype table event kinds.
namespace Rhino.DocObjects.Tables
{
  public enum LinetypeTableEventType { Added = 0, Deleted = 1, Undeleted = 2, Modified = 3, Sorted = 4, Current = 5 }
}
