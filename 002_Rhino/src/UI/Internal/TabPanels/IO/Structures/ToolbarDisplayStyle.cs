namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  /// <summary>
  /// Defines how a toolbar button is displayed.
  /// </summary>
  public enum ToolbarDisplayStyle
  {
    /// <summary>
    /// Button displays without image or text.
    /// </summary>
    None = 0,
    /// <summary>
    /// Button displays with image only.
    /// </summary>
    Bitmap = 1,
    /// <summary>
    /// Button displays with text only.
    /// </summary>
    Text = 2,
    /// <summary>
    /// Button displays with image on top of text.
    /// </summary>
    BitmapAndText = 3
  }
}
