namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

enum CrumbStyle
{
  Root,
  Normal,
  Inactive,
  Ghost,
  NotSupported,

  // Names the navigation reads the same values under.
  Selected = Root,
  Selectable = Normal,
  Unselectable = Inactive,
  // and the names BreadCrumb reads them under
  Current = Root,
  Disabled = NotSupported,
}
