// Stand-in for the CAD host's plug-in load times.
namespace Rhino.PlugIns
{
  public enum PlugInLoadTime
  {
    Disabled = 0, AtStartup = 1, WhenNeeded = 2, WhenNeededIgnoreDockingBars = 6, WhenNeededOrOptionsDialog = 10, WhenNeededOrTabbedDockBar = 18
  }
}
