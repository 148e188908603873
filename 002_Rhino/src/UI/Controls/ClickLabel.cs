/*
 * A secondary-styled label that sets a public pressed flag on mouse down and clears it when the
 * pointer leaves.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>Implements a clickable internet-like label.</summary>
  internal class ClickLabel : SecondaryLabel
  {
    public bool IsPressed;
    public ClickLabel(string text) : base(text) { }
    

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      IsPressed = true;
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      // Leaving the label cancels the press, so a press that is dragged off the label does not
      // stay marked.
      IsPressed = false;
    }
  }
}
