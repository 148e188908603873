// Stand-in for the CAD host's modelling aid settings (osnaps, ortho, grid snap ...).
namespace Rhino.ApplicationSettings
{
  public static class ModelAidSettings
  {
  }
}
