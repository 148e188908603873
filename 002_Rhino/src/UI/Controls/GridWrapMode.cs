/*
 * Two wrap directions, Horizontal and Vertical, with values 0 and 1.
 */
namespace Rhino.UI.Controls
{
  public enum GridWrapMode
  {
    Horizontal,
    Vertical,
  }
}
