// Stand-in for the CAD host's plug-in load results.
namespace Rhino.PlugIns
{
  public enum LoadPlugInResult { Success = 0, SuccessAlreadyLoaded = 1, ErrorUnknown = 2 }
}
