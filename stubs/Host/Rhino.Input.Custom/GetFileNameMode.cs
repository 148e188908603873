// Stand-in for the CAD host's file dialog modes.
namespace Rhino.Input.Custom
{
  public enum GetFileNameMode
  {
    Open, OpenTemplate, OpenImage, OpenRhinoOnly, OpenTextFile, OpenWorksession, Import, Attach, LoadPlugIn, Save, SaveSmall, SaveTemplate, SaveImage, Export, SaveTextFile, SaveWorksession
  }
}
