// Stand-in for the CAD host's data source holding how the new-content control assigns a material.
namespace Rhino.Render.DataSources
{
  public class NewContentControlAssignBy
  {
    public AssignBys Value { get; private set; }
    public void Set(AssignBys assign) { Value = assign; }
  }
}
