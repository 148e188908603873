/*
 * A square Eto drawable that draws two left-pointing chevrons with a 2-pixel black pen. A primary
 * mouse-down raises BackButtonClicked with "OnBackButtonClicked" as the name. Hovering turns the
 * background AliceBlue, and leaving sets it to white.
 */
using Eto.Drawing;
using Eto.Forms;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Controls.BreadCrumb
{
  class BackButton : Drawable
  {
    public event System.ComponentModel.PropertyChangedEventHandler BackButtonClicked;

    public BackButton(int size)
    {
      Width = size;
      Height = size;
    }

    /// <summary>
    /// An unchanged value returns without repainting. Otherwise Invalidate redraws the control with
    /// the new state.
    /// </summary>
    public override bool Enabled
    {
      set
      {
        if (Enabled == value)
          return;

        base.Enabled = value;
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawLine(e.Graphics);
    }
    internal void DrawLine(Graphics g)
    {
      // For size 21, the first chevron runs (7,8.4)→(4.2,10.5)→(7,12.6). The second runs
      // (14,8.4)→(11,10.5)→(14,12.6).
      Pen blackPen = new Pen(Colors.Black, 2);
      g.DrawLine(blackPen, 0.33333334f * Width, 0.4f * Height, 0.2f * Width, 0.5f * Height);
      g.DrawLine(blackPen, 0.2f * Width, 0.5f * Height, 0.33333334f * Width, 0.6f * Height);
      g.DrawLine(blackPen, 0.6666667f * Width, 0.4f * Height, 0.52380955f * Width, 0.5f * Height);
      g.DrawLine(blackPen, 0.52380955f * Width, 0.5f * Height, 0.6666667f * Width, 0.6f * Height);

    }
    void OnBackButtonClicked([CallerMemberName] string memberName = null)
    {
      if (BackButtonClicked != null)
        BackButtonClicked(this, new System.ComponentModel.PropertyChangedEventArgs(memberName));
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Buttons == MouseButtons.Primary)
        OnBackButtonClicked("OnBackButtonClicked");
    }
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      BackgroundColor = Colors.AliceBlue;
    }
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      BackgroundColor = Colors.White;
    }
  }
}
