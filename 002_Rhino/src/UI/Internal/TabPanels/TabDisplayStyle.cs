namespace Rhino.UI.Internal.TabPanels;

/// <summary>
/// Tab display: image only, text only, or both together.
/// </summary>
enum TabDisplayStyle
{
  ImageOnly,
  TextOnly,
  ImageAndText
}
