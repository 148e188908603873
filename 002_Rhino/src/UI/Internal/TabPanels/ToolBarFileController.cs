namespace Rhino.UI.Internal.TabPanels
{
  internal class ToolBarFileController
  {
  }
}
