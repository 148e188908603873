// Stand-in for the CAD host's texture-coordinate ranges of render meshes.
namespace Rhino.Geometry
{
  public enum MeshingParameterTextureRange { Unset = 0, UnpackedUnscaledNormalized = 1, PackedScaledNormalized = 2 }
}
