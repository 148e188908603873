/*
 * Draws a horizontal slider-like ruler: a bar split into a light part up to the current value and
 * a dark part after it, with tick lines at regular intervals. Value is kept within
 * MinValue..MaxValue, and each change repaints the control and raises ValueChanged. Resizing sets
 * MaxValue to the control's width. A primary-button press close to the current value starts a
 * drag, mouse moves update Value, and releasing the button ends the drag.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  internal class Ruler : Drawable
  {
    Color pcolor = new Color(0.6f, 0.6f, 0.6f, 1.0f);
    Color fcolor0 = new Color(0.8f, 0.8f, 0.8f, 1.0f);
    Color fcolor1 = new Color(0.4f, 0.4f, 0.4f, 1.0f);
    int m_max_value = 100;
    int m_value = 100;
    int m_min_value;
    int m_tick_frequency = 10;

    public class RulerEventArgs : EventArgs
    {
      public RulerEventArgs(int value) { Value = value; }
      public int Value { get; private set; }
    }

    public event EventHandler<EventArgs> ValueChanged;

    protected virtual void OnValueChanged(RulerEventArgs e)
    {
      if (ValueChanged != null)
        ValueChanged(this, EventArgs.Empty);
    }

    int m_default_height;
    /// <summary>
    /// Computed once and cached: 12 points converted to pixels, but never below 8. If graphics
    /// cannot be created, it falls back to 12.
    /// </summary>
    public int DefaultHeight
    {
      get
      {
        if (m_default_height == 0)
        {
          m_default_height = 12;
          if (SupportsCreateGraphics)
          {
            using (var graphics = CreateGraphics())
            {
              float pixels_per_point = graphics.PixelsPerPoint;
              m_default_height = Math.Max(8, (int)(12 * pixels_per_point));
            }
          }
        }
        return m_default_height;
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (Enabled)
      {
        if (1 >= this.Width)
          return;
        int w = MaxValue - MinValue;
        if (0 < w && 0 < TickFrequency)
        {
          // The number of ticks is the value range divided by TickFrequency. With range 200 and
          // frequency 10, that is 20 intervals and 21 lines.
          int n = w / TickFrequency;
          if (0 < n)
          {
            // Width and n are both integers, so this divides as integers. For example, 205 / 20
            // gives 10 before the result becomes a float.
            float dx = this.Width / n;
            float x = 0f;
            float h = this.Size.Height - 2;
            var r = new RectangleF(this.Size);
            var rfill = new RectangleF();
            rfill.Left = r.Left;
            rfill.Top = r.Top;
            rfill.Bottom = r.Bottom;
            // The split point is ValueFraction times the width. Left of it is filled with fcolor0,
            // right of it with fcolor1.
            rfill.Right = ValueFraction * (float)Width;
            e.Graphics.FillRectangle(fcolor0, rfill);
            rfill.Right = r.Right;
            rfill.Left = ValueFraction * (float)Width;
            e.Graphics.FillRectangle(fcolor1, rfill);

            for (int i = 0; i <= n; i++)
            {
              var p0 = new PointF(x, 1f);
              var p1 = new PointF(x, h);
              e.Graphics.DrawLine(pcolor, p0, p1);
              x += dx;
            }
          }
        }
        // The outline is drawn whenever the control is enabled, even when no ticks are drawn.
        e.Graphics.DrawRectangle(pcolor, 0f, 2f, (float)(this.Width - 1), 4f);
      }
    }

    private int ConvertControlXtoValue(float x)
    {
      // Maps a pixel x to a value offset by rounding half up. At width 200 with range 0..200, x =
      // 50.3 gives 50.3 + 0.5 = 50.8, which truncates to 50.
      return (int)(((x / Size.Width) * (MaxValue - MinValue)) + 0.5);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons == MouseButtons.Primary)
      {
        // A drag starts only when the press lands within 5 value units of the current value.
        if (Math.Abs(ConvertControlXtoValue(e.Location.X) - Value) < 5)
        {
          m_mouseDragging = true;
        }
      }
    }

    private bool m_mouseDragging;
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      int value = ConvertControlXtoValue(e.Location.X);
      if (m_mouseDragging)
      {
        Value = value;
        return;
      }
      
      // When not dragging, the cursor changes to a split cursor near the current value, which
      // shows that the handle can be grabbed.
      Cursor = (Math.Abs(value - Value) < 5) ? Cursors.VerticalSplit : Cursors.Default;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      // MaxValue follows the width, so one value unit corresponds to about one pixel when MinValue
      // is 0.
      MaxValue = Size.Width;
      base.OnSizeChanged(e);
      Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Buttons == MouseButtons.Primary && m_mouseDragging)
      {
        m_mouseDragging = false;
      }
    }

    public int MaxValue
    {
      get{ return m_max_value; }
      set
      {
        if (value == m_max_value)
          return;
        // A maximum below MinValue is ignored rather than clamped. The same applies to a minimum
        // above MaxValue.
        if (value < MinValue)
          return;
        m_max_value = value;
      }
    }
    public int MinValue
    {
      get{ return m_min_value; }
      set
      {
        if (value == m_min_value)
          return;
        if (value > MaxValue)
          return;
        m_min_value = value;
      }
    }
    public int Value
    {
      get { return m_value; }
      set
      {
        if (value < MinValue)
          value = MinValue;
        // When the range is empty, the maximum is moved up to the value instead of clamping.
        // Because the MaxValue setter ignores values below MinValue, the range only grows upward.
        if (MaxValue == MinValue)
          MaxValue = value;
        else if (value > MaxValue)
          value = MaxValue;
        if (m_value == value)
          return;

        m_value = value;
        // The ruler redraws and raises ValueChanged only when the stored value actually changes.
        Update(new Rectangle(this.Size));
        if (null != ValueChanged)
        {
          var e = new RulerEventArgs(m_value);
          ValueChanged(this, e);
        }
      }
    }

    public int TickFrequency
    {
      get{return m_tick_frequency; }
      set{m_tick_frequency = value;}
    }

    public float XPosition
    {
      get { return ValueFraction*(float)Size.Width; }
      set { ValueFraction = value / (float)Size.Width; }
    }

    public float ValueFraction
    {
      get{ return (float)(Value - MinValue) / (float)(MaxValue - MinValue); }
      // The fraction is mapped back onto the range and truncated. For example, 0.5 on 0..205 gives
      // 102.
      set{ Value = (int)(MinValue + value*(MaxValue - MinValue)); }
    }
  }
}
