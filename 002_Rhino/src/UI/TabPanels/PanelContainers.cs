namespace Rhino.UI.TabPanels
{
  /// <summary>
  /// The containers that show one panel definition: one set for all documents (System panels) or
  /// one set per document, as handed out by TabPanelDefinition.Containers.
  /// </summary>
  internal class PanelContainers
  {
  }
}
