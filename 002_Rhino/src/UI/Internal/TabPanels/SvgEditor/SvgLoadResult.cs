/*
 * SVG load outcomes: failure 0, success 1, user cancelled 2.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  enum SvgLoadResult
  {
    Failure,
    Success,
    UserCancelled
  }
}
