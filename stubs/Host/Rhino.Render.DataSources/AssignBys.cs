// Stand-in for the CAD host's ways a new material is assigned to objects.
namespace Rhino.Render.DataSources
{
  public enum AssignBys { Assign_Querry, Assign_Layer, Assign_Object }
}
