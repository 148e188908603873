namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  /// <summary>
  /// Used to populate, and resolve position (as saved as <see cref="IOrientatedDockSite.Position"/>
  /// </summary>
  enum RhinoWorkspacePosition
  {
    None,
    Top,
    Left,
    Right,
    Bottom,
    Floating
  }
}
