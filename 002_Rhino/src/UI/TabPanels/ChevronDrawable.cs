using System;

using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
  class ChevronDrawable : Drawable
  {
    bool _isHot;
    public ChevronDrawable()
    {
      // The hit area is twice the icon width and three times its height, so the button is easier
      // to click than the icon.
      Width = TabPanels.ChevronIcon.Width * 2;
      Height = TabPanels.ChevronIcon.Height * 3;
      CanFocus = true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (_isHot)
      {
        e.Graphics.Clear(RuiControls.HotBackgroundColor);
      }
      TabPanels.DrawChevron(e.Graphics, RectangleF.FromSides(0, 0, Width, Height));
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      _isHot = true;
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      _isHot = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Clears the hover highlight before the menu opens, because the mouse-leave event may never
      // arrive.
      if (e.Buttons == MouseButtons.Primary && Clicked != null)
      {
        _isHot = false;
        Invalidate();

        // Send these off into the ether, doing this to avoid crash found when popping up menu,
        // by doing this we pretty much trade crash for an unresponsive UI that's momentarily unresponsive.
        Eto.Forms.Application.Instance.AsyncInvoke(() => Clicked(this, e));
      }
    }

    public event EventHandler<MouseEventArgs> Clicked;
  }
}
