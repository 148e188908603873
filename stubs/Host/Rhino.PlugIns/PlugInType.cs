// Stand-in for the CAD host's plug-in kinds.
namespace Rhino.PlugIns
{
  [System.Flags]
  public enum PlugInType
  {
    None = 0, Render = 1, FileImport = 2, FileExport = 4, Digitizer = 8, Utility = 16, DisplayPipeline = 32, DisplayEngine = 64,
    Any = Render | FileImport | FileExport | Digitizer | Utility | DisplayPipeline | DisplayEngine
  }
}
