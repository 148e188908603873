// Stand-in for the CAD host's texture spaces of the texture-mapping data source.
namespace Rhino.Render.DataSources
{
  public enum TextureMapping_TexSpaces
  {
    SingleTile,
    DividedTile,
    RepeatingTile,
    InfinitedRepeatTile,
  }
}
