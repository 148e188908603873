namespace Rhino.UI.Internal.RuiIo;

/// <summary>
/// Nine origins an RUI file can come from, with None as 0.
/// </summary>
enum RuiFileSource
{
  None,
  Assembly,
  File,
  PlugInFolder,
  PlugInAssembly,
  MacCustom,
  PlugIn,
  Startup,
  Rhino
}
