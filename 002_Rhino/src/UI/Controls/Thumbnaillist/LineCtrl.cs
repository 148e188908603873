using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.Thumbnaillist
{
  #region Horiz Line
  /// <summary>
  /// A Horiz line control used for thumbnail drag and drop highlight
  /// </summary>
  class LineCtrl : Drawable
  {
    #region constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public LineCtrl()
    {

    }
    #endregion

    #region Properties

    /// <summary>
    /// Overrides to redraw the control when its enabled state changes.
    /// </summary>
    public override bool Enabled
    {
      // Redraws only when the enabled state actually changes, so setting the same value costs no
      // repaint.
      set
      {
        if (value == Enabled)
          return;
        base.Enabled = value;
        Invalidate();
      }

    }
    #endregion

    #region OnPaint override
    /// <summary>
    /// Handles the Paint method. 
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // The base paint runs first so the line is drawn on top of it.
      DrawLine(e.Graphics);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Draws a Horizontal line
    /// </summary>
    internal void DrawLine(Eto.Drawing.Graphics g)
    {
      // Horizontal gray line drawn through the vertical middle of the client area; for example, a
      // 200 by 4 control gets a line from (0, 2) to (200, 2).
      var color = Colors.Gray;
      var rect = new Eto.Drawing.RectangleF(ClientSize);
      g.DrawLine(color, 0.0f, rect.Height / 2f, rect.Width, rect.Height / 2f);

    }
    #endregion
  }
  #endregion
}
