/*
 * Six choices for where a display or print color comes from, with an explicit Color first and None
 * last.
 */
namespace Rhino.UI.Controls
{
  public enum DisplayAndPrintColorSourceMode
  {
    Color,
    ByLayer,
    ByObject,
    ByParent,
    Viewport,
    None
  }
}
