/*
 * Draws small Eto widgets for a thumbnail list: a plus-sign add button, a layout that re-raises
 * the button's click, edge strips drawn solid or dashed by selection state, and corner pieces that
 * fill a triangle from a colour list and print a unit label. AddButton raises AddButtonClicked on
 * mouse up while the pointer is over it. AddButtonLayout subscribes in its constructor and
 * forwards the event with itself as sender. Border and Corner state is set through properties
 * whose setters do not call Invalidate, so changes show only on the next repaint. All drawing runs
 * from OnPaint through DrawLine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Eto.Forms;
using Eto.Drawing;

using Rhino.UI.Controls.Thumbnaillist;
using Rhino.Display;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// Puts the button in the top-left cell; the null cell beside it and the null row below pad the
  /// rest of the layout.
  /// </summary>
  internal class AddButtonLayout :TableLayout
  {
    /// <summary>
    /// Read only in the AddButton constructor, so a change affects only buttons created afterwards;
    /// the default 20 gives a 24 by 24 button once 4 is added.
    /// </summary>
    public static int AddButtonSize = 20;

    private AddButton m_button;

    public event PropertyChangedEventHandler AddButtonClicked;

    public AddButtonLayout()
    {
      m_button = new AddButton();
      Rows.Add(new TableRow(m_button,null));

      Rows.Add(null);

      m_button.AddButtonClicked += ButtonClicked;
    }
    private void ButtonClicked(object sender, PropertyChangedEventArgs e)
    {
      OnAddButtonClicked("OnAddButtonClicked");
    }

    /// <summary>
    /// Callers pass the name explicitly, so the PropertyName in the event args is always
    /// "OnAddButtonClicked" rather than the caller-supplied default.
    /// </summary>
    private void OnAddButtonClicked([CallerMemberName] string memberName = null)
    {
      // Raise the changed event for the UI.
      if (AddButtonClicked != null)
      {
        AddButtonClicked(this, new PropertyChangedEventArgs(memberName));
      }
    }
  }
  internal class AddButton : Drawable
  {
    #region members
    private Color m_color;
    public event PropertyChangedEventHandler AddButtonClicked;

    private bool m_mouse_on_top = false;
    #endregion
    #region constructors
    /// <summary>
    /// Width copies Height before both grow by 4, keeping the button square.
    /// </summary>
    public AddButton()
    {
      m_color = Colors.Black;
      Height = AddButtonLayout.AddButtonSize;
      Width = Height;
      Height += 4;
      Width += 4;
    }
    /// <summary>
    /// Returns early on an unchanged value so setting the same state does not trigger a repaint.
    /// </summary>
    public override bool Enabled
    {
      set
      {
        if (Enabled == value)
        {
          return;
        }
        base.Enabled = value;
        Invalidate();
      }
    }
    #endregion
    #region handlers
    /// <summary>
    /// Fires for any button released while the pointer is inside, even if the press began
    /// elsewhere; releasing after the pointer has left does nothing because OnMouseLeave cleared
    /// the flag.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (m_mouse_on_top)
      {
        OnAddButtonClicked("OnAddButtonClicked");
      }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      m_mouse_on_top = false;
      m_color = Colors.Black;
      Invalidate();
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      m_mouse_on_top = true;
      m_color = Colors.LightBlue;
      Invalidate();

    }
    #endregion
    #region protected

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawLine(e.Graphics);
    }
    /// <summary>
    /// Draws a 1-pixel outline inset by one pixel, then a 2-pixel plus spanning the middle half of
    /// each axis. For a 24 by 24 client area the vertical stroke runs from (12,6) to (12,18) and
    /// the horizontal one from (6,12) to (18,12).
    /// </summary>
    internal void DrawLine(Graphics g)
    {
      Pen pen = new Pen(m_color, 1);
      RectangleF rect = new RectangleF(ClientSize);

      g.DrawLine(pen, 1, 1, rect.Width, 1);
      g.DrawLine(pen, 1, rect.Height - 1, rect.Width, rect.Height - 1);
      g.DrawLine(pen, 1, 1, 1, rect.Height);
      g.DrawLine(pen, rect.Width - 1, 1, rect.Width - 1, rect.Height);

      pen = new Pen(m_color, 2);
      g.DrawLine(pen, rect.Width / 2, rect.Height / 4, rect.Width / 2, rect.Height - rect.Height / 4);
      g.DrawLine(pen, rect.Width / 4, rect.Height / 2, rect.Width - rect.Width / 4, rect.Height / 2);
    }
    #endregion

    private void OnAddButtonClicked([CallerMemberName] string memberName = null)
    {
      // Raise the changed event for the UI.
      if (AddButtonClicked != null)
      {
        AddButtonClicked(this, new PropertyChangedEventArgs(memberName));
      }
    }

  }
  /// <summary>
  /// A thin strip forming one edge of a thumbnail frame; the BorderType decides which edge is drawn
  /// and the line's direction.
  /// </summary>
  internal class Border : Drawable
  {
    #region members
    private BorderType m_border_type;
    private Size m_size;
    private bool m_selected;
    private bool m_child_selected;
    public bool Selected
    {
      get
      {
        return m_selected;
      }
      set
      {
        if (value != m_selected)
        {
          m_selected = value;
        }
      }
    }

    public bool ChildSelected
    {
      get
      {
        return m_child_selected;
      }
      set
      {
        if (value != m_child_selected)
        {
          m_child_selected = value;
        }
      }
    }
    #endregion
    #region constructors
    /// <summary>
    /// MinimumSize is fixed at 2 by 2 before side strips take their height from size; top and
    /// bottom strips keep width 2 unless the layout stretches them.
    /// </summary>
    public Border(BorderType type, Size size)
    {
      Width = 2;
      Height = 2;
      MinimumSize = new Size(Width, Height);
      m_border_type = type;
      m_size = size;
      if (type == BorderType.Left || type == BorderType.Right)
      {
        Height = m_size.Height;
      }
    }
    public override bool Enabled
    {
      set
      {
        if (Enabled == value)
        {
          return;
        }
        base.Enabled = value;
        Invalidate();
      }
    }
    #endregion
    #region protected
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawLine(e.Graphics);
    }
    internal void DrawLine(Graphics g)
    {
      Pen pen;
      // Either selection flag switches to a 2-pixel blue pen; otherwise the line is 1-pixel black.
      if (!m_selected && !m_child_selected)
      {
        pen = new Pen(Colors.Black, 1);
      }
      else
      {
        pen = new Pen(Colors.Blue, 2);
      }
      RectangleF rect = new RectangleF(ClientSize);

      // A selected child gives a dashed edge with a segment starting every 20 pixels. Horizontal
      // segments run from pos+1 to pos+8, so a 50-wide top strip gets dashes at 1–8, 21–28 and
      // 41–48; vertical segments are 11 pixels long.
      if (m_child_selected)
      {
        float pos = 0;
        if (m_border_type == BorderType.Top)
        {
          while (pos < rect.Width)
          {
            g.DrawLine(pen, 1 + pos, 1, pos + 10-2, 1);
            pos += 20;
          }
        }
        pos = 0;
        if (m_border_type == BorderType.Bottom)
        {
          while (pos < rect.Width)
          {
            g.DrawLine(pen, 1 + pos, 0, pos + 10-2, 0);
            pos += 20;
          }
        }
        pos = 0;
        if (m_border_type == BorderType.Left)
        {
          while (pos < rect.Height)
          {
            g.DrawLine(pen, 1, pos, 1, pos + 10 + 1);
            pos += 20;
          }
        }
        pos = 0;
        if (m_border_type == BorderType.Right)
        {
          while (pos < rect.Height)
          {
            g.DrawLine(pen, 0, pos, 0, pos + 10 + 1);
            pos += 20;
          }
        }
      }
      else
      {
        // Solid edges: horizontal lines stop 2 pixels short of the width, while vertical lines run
        // one pixel past the height.
        if (m_border_type == BorderType.Top)
        {
          g.DrawLine(pen, 1, 1, rect.Width - 2, 1);
        }
        if (m_border_type == BorderType.Bottom)
        {
          g.DrawLine(pen, 1, 0, rect.Width - 2, 0);
        }
        if (m_border_type == BorderType.Left)
        {
          g.DrawLine(pen, 1, 0, 1, rect.Height + 1);
        }
        if (m_border_type == BorderType.Right)
        {
          g.DrawLine(pen, 0, 0, 0, rect.Height + 1);
        }
      }
    }
    #endregion
  }
  /// <summary>
  /// A corner piece beside a thumbnail that can show an in-use triangle and a units label.
  /// </summary>
  internal class Corner : Drawable
  {
    #region members
    private CornerType m_corner_type;
    private Size m_size;
    private bool m_draw_units;
    private string m_unit_text;
    private bool m_in_use;
    private int m_height;
    private List<Color4f> m_inusecolors;
    public List<Color4f> InUseColors
    {
      get
      {
        return m_inusecolors;
      }
      set
      {
        if (value != m_inusecolors)
        {
          m_inusecolors = value;
        }
      }
    }
    public bool InUse
    {
      get
      {
        return m_in_use;
      }
      set
      {
        if (value != m_in_use)
        {
          m_in_use = value;
        }
      }
    }
    public bool DrawUnits
    {
      get
      {
        return m_draw_units;
      }
      set
      {
        if (value != m_draw_units)
        {
          m_draw_units = value;
        }
      }
    }

    public string UnitText
    {
      get
      {
        return m_unit_text;
      }
      set
      {
        // CompareTo is called on the incoming value, so assigning null throws a
        // NullReferenceException.
        if (value.CompareTo(m_unit_text) != 0)
        {
          m_unit_text = value;
        }
      }
    }
    #endregion
    #region constructors
    /// <summary>
    /// The given height is divided by 4 and cached in m_height, which sets the triangle's leg
    /// length; for size.Height 100 the control is 25 high and 35 wide.
    /// </summary>
    public Corner(CornerType type, Size size, bool drawunits, string unittext, bool inuse, List<Color4f> colors)
    {
      Height = size.Height;
      m_inusecolors = colors;
      m_corner_type = type;
      m_size = size;
      m_draw_units = drawunits;
      m_in_use = inuse;
      m_unit_text = unittext;
      Height = Height / 4;
      m_height = Height;
      Width = 35;
    }
    public override bool Enabled
    {
      set
      {
        if (Enabled == value)
        {
          return;
        }
        base.Enabled = value;
        Invalidate();
      }
    }
    #endregion
    #region protected
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawLine(e.Graphics);
    }
    # endregion
    internal void DrawLine(Graphics g)
    {
      RectangleF rect = new RectangleF(ClientSize);
      if (m_in_use)
      {
        // Only the two bottom corner types draw a triangle, using entry 1 for BottomLeft and entry
        // 2 for BottomRight, so InUseColors must hold at least three colours whenever InUse is set
        // or the indexer throws.
        int index = 1;
        if (m_corner_type == CornerType.BottomLeft) index = 1;
        if (m_corner_type == CornerType.BottomRight) index = 2;
        Color fillcolor = new Color(InUseColors[index].R, InUseColors[index].G, InUseColors[index].B, InUseColors[index].A);
        // With width 35 and m_height 25 the triangle is (35,0), (35,25), (10,0); the black edge is
        // its diagonal from (35,25) to (10,0).
        if (m_corner_type == CornerType.BottomLeft)
        {
          PointF point1 = new PointF(rect.Width, 0);
          PointF point2 = new PointF(rect.Width, m_height);
          PointF point3 = new PointF(rect.Width - m_height, 0);
          PointF[] points = new PointF[] { point1, point2, point3 };
          g.FillPolygon(fillcolor, points);
          g.DrawLine(Colors.Black, point2, point3);
        }
        // Same right-edge leg but the third point sits at the bottom, (10,25), so the diagonal
        // runs from (35,0) to (10,25).
        if (m_corner_type == CornerType.BottomRight)
        {
          PointF point1 = new PointF(rect.Width, 0);
          PointF point2 = new PointF(rect.Width, m_height);
          PointF point3 = new PointF(rect.Width - m_height, m_height);
          PointF[] points = new PointF[] { point1, point2, point3 };
          g.FillPolygon(fillcolor, points);
          g.DrawLine(Colors.Black, point1, point3);
        }
      }
      // The label is drawn whether or not InUse is set, and after the triangle so it stays on top.
      if (m_corner_type == CornerType.BottomRight)
      {
        DrawUnitsText(g);
      }
    }
    /// <summary>
    /// The text is right- and bottom-aligned to the client area, on a white rectangle of the
    /// measured text size so it stays legible over the triangle.
    /// </summary>
    private void DrawUnitsText(Graphics g)
    {
      if (DrawUnits)
      {
        RectangleF rect = new RectangleF(ClientSize);
        Font font = SystemFonts.Default();
        SizeF size = g.MeasureString(font, UnitText);
        float height = size.Height;
        float width = size.Width;
        g.FillRectangle(Colors.White, rect.Width - width, rect.Height - height, width, height);
        g.DrawText(font, Colors.Black, rect.Width - width, rect.Height - height, UnitText);
      }
    }
  }
}
