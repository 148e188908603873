namespace Rhino.UI.Internal.TabPanels
{
  internal class ToolBarItemViewModel
  {
  }
}
