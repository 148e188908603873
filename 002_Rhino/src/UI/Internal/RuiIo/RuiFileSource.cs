namespace Rhino.UI.Internal.RuiIo;

enum RuiFileSource
{
  Assembly,
  File,
  PlugInFolder,
  PlugInAssembly,
  MacCustom
}
