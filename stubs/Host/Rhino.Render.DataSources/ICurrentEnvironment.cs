// Stand-in for the CAD host's current-environment data source (environments for background, reflection and lighting).
namespace Rhino.Render.DataSources
{
  public interface ICurrentEnvironment
  {
    RenderEnvironment ForBackground { get; set; }
    RenderEnvironment ForReflectionAndRefraction { get; set; }
    RenderEnvironment ForLighting { get; set; }
  }
}
