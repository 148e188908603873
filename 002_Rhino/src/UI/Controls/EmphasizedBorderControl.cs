/*
 * Wraps one control, or a list of controls laid out in a single table row, in a drawable panel
 * with 1 pixel of padding, and draws an outline while Emphasize is true. The Emphasize setter
 * repaints only on a real change. OnPaint then draws a rounded rectangle on macOS and a plain
 * rectangle elsewhere. The border color falls back to the helper's default emphasis color.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class EmphasizedBorderControl<T> : Drawable where T : Control
  {
    private Color m_border_color;

    private void init(Color? borderColor)
    {
      m_border_color = borderColor ?? EmphasizedTextControlHelper.DefaultEmphasizeColor();
      // The 1 pixel of padding keeps the content from covering the outline drawn at the edge.
      Padding = 1;
    }

    public EmphasizedBorderControl(T control, Color? borderColor = null)
    {
      init(borderColor);
      Content = control;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (_emphasize)
      {
        var g = e.Graphics;

        var outline = new RectangleF(Size);
        outline.Size -= 1; // need to subtract width so the rectangle is within bounds

        if (Rhino.Runtime.HostUtils.RunningOnOSX)
        {
          // mac draws rounded rectangle
          var p = GraphicsPath.GetRoundRect(outline, 5);
          g.DrawPath(m_border_color, p);
        }
        else
        {
          g.DrawRectangle(m_border_color, outline);
        }
      }
    }

    public EmphasizedBorderControl(List<T> controls, Color? borderColor = null)
    {
      init(borderColor);

      var layout = new TableLayout { Rows = { new TableRow() } };

      foreach (var control in controls)
      {
        // Each control becomes another cell of the one row, so the controls sit side by side.
        layout.Rows[0].Cells.Add(control);
      }

      Content = layout;
    }

    /// <summary>
    /// Built from a list, Content is the TableLayout rather than a T, so this returns null.
    /// </summary>
    public T Control => Content as T;

    private bool _emphasize = false;

    public bool Emphasize
    {
      get { return _emphasize; }
      set
      {
        if (value == _emphasize)
          return;

        _emphasize = value;

        // Invalidate makes OnPaint run again, which draws or clears the outline for the new state.
        Invalidate();
      }
    }
  }
}
