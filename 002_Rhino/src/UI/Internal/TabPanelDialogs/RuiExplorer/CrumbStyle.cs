namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

enum CrumbStyle
{
  Root,
  Normal,
  Inactive,
  Ghost
}
