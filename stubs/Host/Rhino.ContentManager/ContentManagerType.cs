// Stand-in for the CAD host's kinds of default content that it restores.
namespace Rhino.ContentManager
{
  public enum ContentManagerType { Templates, Studio, Blocks, HatchPatterns, Materials, Environment, Lights, BazaarMaterials }
}
