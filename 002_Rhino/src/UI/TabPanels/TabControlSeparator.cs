/*
 * Draws a single edge-coloured line along the long side of the control, optionally broken by a
 * gap. The orientation follows the control's shape: it is vertical at x = 0 when the control is
 * taller than wide, otherwise horizontal at y = 0.
 */
namespace Rhino.UI.TabPanels
{
  using Eto.Drawing;
  using Eto.Forms;
  using Rhino.UI.RuiIo.Controls;

  internal class TabControlSeparator : Drawable
  {
    PointF _gap = PointF.Empty;
    /// <summary>
    /// Gap.X is where the line stops and Gap.Y where it resumes, both measured along the long axis;
    /// a zero gap draws one unbroken line. Changing the gap repaints only if the control is loaded
    /// and visible.
    /// </summary>
    public PointF Gap
    {
      get { return _gap; }
      set
      {
        if (_gap != value)
        {
          _gap = value;
          if (Loaded && Visible)
          {
            Invalidate();
          }
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var penColor = Rhino.UI.RuiIo.Controls.RuiControls.EdgeColor;
      if (Width < Height)
      {
        if (Gap.IsZero)
        {
          e.Graphics.DrawLine(penColor, new PointF(0, 0), new PointF(0, Height));
        }
        else
        {
          e.Graphics.DrawLine(penColor, new PointF(0, 0), new PointF(0, Gap.X));
          e.Graphics.DrawLine(penColor, new PointF(0, Gap.Y), new PointF(0, Height));
        }
      }
      else
      {
        if (Gap.IsZero)
        {
          e.Graphics.DrawLine(penColor, new PointF(0, 0), new PointF(Width, 0));
        }
        else
        {
          e.Graphics.DrawLine(penColor, new PointF(0, 0), new PointF(Gap.X, 0));
          e.Graphics.DrawLine(penColor, new PointF(Gap.Y, 0), new PointF(Width, 0));
        }
      }
    }
  }
}
