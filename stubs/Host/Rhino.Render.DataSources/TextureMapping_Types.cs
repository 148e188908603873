// Stand-in for the CAD host's texture mapping types of the texture-mapping data source.
namespace Rhino.Render.DataSources
{
  public enum TextureMapping_Types
  {
    NONE,
    PLANE,
    CYLINDER,
    SPHERE,
    BOX,
    BOX_FACES,
    CAPPED_CYLINDER,
    SURFACE,
    OCS,
    PLANE_UVW,
    CUSTOM,
  }
}
