// Stand-in for the CAD host's linear-workflow data source (gamma settings of previews).
namespace Rhino.Render.DataSources
{
  public class LinearWorkflow
  {
    public bool PreProcessColors { get; set; }
    public float PreProcessGamma { get; set; } = 2.2f;
  }
}
