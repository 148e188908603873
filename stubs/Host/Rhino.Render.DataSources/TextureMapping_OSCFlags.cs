// Stand-in for the CAD host's flags saying what the texture-mapping object selection contains.
namespace Rhino.Render.DataSources
{
  [System.Flags]
  public enum TextureMapping_OSCFlags
  {
    None = 0,
    IsOnlyObject = 1,
    IsMappingWidget = 2,
    IsEnvironment = 4,
    IsScreen = 8,
    WcsOrOcs = 16,
  }
}
