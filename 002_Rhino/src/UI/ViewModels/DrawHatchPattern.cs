/*
 * Draws a preview of a HatchPattern in a control. Each paint asks the pattern for line geometry
 * sized to the clip area and draws each line. When no lines come back it fills the area instead,
 * then outlines it.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  internal class DrawHatchPattern : Drawable
  {
    public DrawHatchPattern(HatchPattern hatchPattern)
    {
      Hp = hatchPattern;
      // Asks for a first repaint once the pattern is set.
      Invalidate();
    }

    private HatchPattern Hp { get; }

    protected override void OnPaint(PaintEventArgs e)
    {
      var graphics = e.Graphics;
      var color = SystemColors.ControlText;
      // Sets the pen to one logical pixel wide, or 1 when the control is not in a window yet.
      float pixelSize = ParentWindow?.LogicalPixelSize ?? 1f;
      var pen = new Pen(color, pixelSize);
      var bounds = graphics.ClipBounds;
      // Shrinks the area by the pen width so the outline's right and bottom edges stay inside the
      // clip.
      bounds.Width = bounds.Width - pixelSize;
      bounds.Height = bounds.Height - pixelSize;

      var lines = Hp.CreatePreviewGeometry((int)graphics.ClipBounds.Width, (int)graphics.ClipBounds.Height, 0d);
      if (lines.Any())
      {
        foreach (var line in lines)
        {
          // Y is negated to flip the geometry vertically for screen coordinates, where Y grows
          // downward.
          var start = new PointF(Convert.ToSingle(line.PointAt(0d).X), Convert.ToSingle(line.PointAt(0d).Y) * -1f);
          var end = new PointF(Convert.ToSingle(line.PointAt(1d).X), Convert.ToSingle(line.PointAt(1d).Y) * -1f);
          graphics.DrawLine(pen, start, end);
        }
      }
      else
      {
        graphics.FillRectangle(color, bounds);
      }
      graphics.DrawRectangle(pen, bounds);
    }
  }
}
