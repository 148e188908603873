// Stand-in for the CAD host's current environments of a document (kept in memory).
namespace Rhino.Render.DataSources
{
  public class CurrentEnvironment : ICurrentEnvironment
  {
    public RenderEnvironment ForBackground { get; set; }
    public RenderEnvironment ForReflectionAndRefraction { get; set; }
    public RenderEnvironment ForLighting { get; set; }
  }
}
