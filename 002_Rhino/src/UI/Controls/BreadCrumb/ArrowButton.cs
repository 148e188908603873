/*
 * A square Eto drawable that paints a filled black triangle pointing right. On mouse down it
 * raises ArrowButtonClicked, sending one name for the primary button and another for the alternate
 * button. The name travels in the PropertyName of a PropertyChangedEventArgs.
 */
using Eto.Drawing;
using Eto.Forms;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Controls.BreadCrumb
{
  class ArrowButton : Drawable
  {
    public event System.ComponentModel.PropertyChangedEventHandler ArrowButtonClicked;

    public ArrowButton(int size)
    {
      Width = size;
      Height = size;
    }

    /// <summary>
    /// Only the setter is overridden. It returns early when the value is unchanged, so no needless
    /// repaint happens, and otherwise calls Invalidate so OnPaint draws again.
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
      // For size 24 the points are (9.6,8), (9.6,16) and (20,12). The first point is repeated to
      // close the polygon.
      PointF[] points = new PointF[]
          {
                  new PointF(0.4f * Width, 0.33333334f * Height),
                  new PointF(0.4f * Width, 0.6666667f * Height),
                  new PointF(0.8333334f * Width, 0.5f * Height),
                  new PointF(0.4f * Width, 0.33333334f * Height)
          };
      g.FillPolygon(Colors.Black, points);
    }

    /// <summary>
    /// Both callers pass an explicit string, so that string is used instead of the caller's member
    /// name.
    /// </summary>
    void OnArrowButton([CallerMemberName] string memberName = null)
    {
      if (ArrowButtonClicked != null)
        ArrowButtonClicked(this, new System.ComponentModel.PropertyChangedEventArgs(memberName));
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons == MouseButtons.Primary)

        OnArrowButton("OnItemArrowClick");
      if (e.Buttons == MouseButtons.Alternate)
      {
        OnArrowButton("OnItemClickContextMenu");
      }

    }
  }
}
