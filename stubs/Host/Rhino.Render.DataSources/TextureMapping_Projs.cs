// Stand-in for the CAD host's texture mapping projections of the texture-mapping data source.
namespace Rhino.Render.DataSources
{
  public enum TextureMapping_Projs
  {
    PROJ_NONE,
    CLOSEST_POINT,
    RAY,
    CYLINDER_SEAM,
  }
}
