/*
 * Control that may use the frame color and can refresh its background.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  interface IBaseControl
  {
    bool UseFrameColor { get; }
    void UpdateBackgroundColor();
  }
}
