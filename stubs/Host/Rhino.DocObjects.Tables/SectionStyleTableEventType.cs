// Stand-in for the CAD host's section style table event kinds.
namespace Rhino.DocObjects.Tables
{
  public enum SectionStyleTableEventType { Added = 0, Deleted = 1, Undeleted = 2, Modified = 3, Sorted = 4, Current = 5 }
}
