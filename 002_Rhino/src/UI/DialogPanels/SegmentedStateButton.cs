/*
 * Draws a row of side-by-side segments, each with an optional icon and text, and keeps one of them
 * selected. AddSegment appends a segment and calls Recalculate, which lays the segments out left
 * to right and sizes the control. HitTest maps a mouse x position back to a segment for hover and
 * clicks. OnPaint uses the same layout to draw fills, then borders, then centred content. Every
 * selection change goes through SetSelectedIndex, which clamps the index and raises
 * SelectedIndexChanged only on a real change when asked.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.DialogPanels
{
  // Custom segmented button control.
  internal sealed class SegmentedStateButton : Drawable
  {
    private int m_selected_index;
    private readonly List<Segment> m_segments = new List<Segment>();
    /// <summary>
    /// -1 means no segment is hovered.
    /// </summary>
    private int m_hover_index = -1;

    private const float SegmentPadX = 10f;   // horizontal padding inside each segment
    private const float IconTextGap = 5f;    // gap between icon and text
    private const int ControlHeight = 26;    // standard compact toolbar height

    public int PreferredWidth { get; private set; }

    public event EventHandler SelectedIndexChanged;

    public SegmentedStateButton()
    {
      this.Height = ControlHeight;
      this.MouseMove += OnMouseMoveInternal;
      this.MouseLeave += OnMouseLeaveInternal;
      this.MouseDown += OnMouseDownInternal;
    }

    public int SelectedIndex
    {
      get => m_selected_index;
      set => SetSelectedIndex(value, raiseEvent: true);
    }

    /// <summary>
    /// Clamps into range, so with three segments a value of 5 selects 2 and -1 selects 0. An
    /// unchanged index neither repaints nor raises the event, and with no segments the index is
    /// reset to 0 without an event. Passing raiseEvent false sets the index without notifying
    /// listeners.
    /// </summary>
    public void SetSelectedIndex(int value, bool raiseEvent)
    {
      if (m_segments.Count == 0)
      {
        m_selected_index = 0;
        return;
      }
      int clamped = Math.Max(0, Math.Min(value, m_segments.Count - 1));
      if (clamped == m_selected_index) return;
      m_selected_index = clamped;
      Invalidate();
      if (raiseEvent)
      {
        SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public void AddSegment(string text, Bitmap image = null)
    {
      m_segments.Add(new Segment { Text = text ?? string.Empty, Image = image });
      Recalculate();
      Invalidate();
    }

    /// <summary>
    /// Measures with the same font OnPaint uses. For example, padding of 10 on each side, a 16
    /// pixel icon plus the 5 gap, and text 30.4 wide give 71.4, rounded up to 72. The next segment
    /// starts at that running total.
    /// </summary>
    private void Recalculate()
    {
      Font font = Fonts.NormalFont.ToEto();
      float totalWidth = 0f;
      foreach (var segment in m_segments)
      {
        // Width = pad + icon + gap + text + pad
        float contentWidth = 2f * SegmentPadX;
        if (segment.Image != null)
          contentWidth += segment.Image.Width + IconTextGap;
        if (!string.IsNullOrEmpty(segment.Text))
          contentWidth += font.MeasureString(segment.Text).Width;

        segment.Left = totalWidth;
        segment.Width = (float)Math.Ceiling(contentWidth);
        totalWidth += segment.Width;
      }
      PreferredWidth = (int)Math.Ceiling(totalWidth) + 1; // +1 for outer border
      // Setting Width here resizes the control to fit its segments each time one is added.
      Width = PreferredWidth;
    }

    private int HitTest(PointF p)
    {
      for (int i = 0; i < m_segments.Count; i++)
      {
        var segment = m_segments[i];
        // Intervals are half-open, so an x exactly on a divider belongs to the right-hand segment.
        // Points past the last segment, such as the extra border pixel, return -1.
        if (p.X >= segment.Left && p.X < segment.Left + segment.Width)
          return i;
      }
      return -1;
    }

    private void OnMouseMoveInternal(object sender, MouseEventArgs e)
    {
      int hover = HitTest(e.Location);
      // Repaints only when the hovered segment changes, not on every mouse move.
      if (hover != m_hover_index)
      {
        m_hover_index = hover;
        Invalidate();
      }
    }

    private void OnMouseLeaveInternal(object sender, MouseEventArgs e)
    {
      if (m_hover_index != -1)
      {
        m_hover_index = -1;
        Invalidate();
      }
    }

    private void OnMouseDownInternal(object sender, MouseEventArgs e)
    {
      // Only a primary-button press on a segment changes the selection.
      if (e.Buttons != MouseButtons.Primary)
      {
        return;
      }
      int hit = HitTest(e.Location);
      if (hit >= 0)
      {
        SetSelectedIndex(hit, raiseEvent: true);
      }
    }

    private void OnThemeChanged(object sender, EventArgs e)
    {
      Invalidate();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Subscribing on load and unsubscribing on unload keeps the static ThemeChanged event from
      // holding the control while it is unloaded.
      ThemeSettings.ThemeChanged += OnThemeChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      ThemeSettings.ThemeChanged -= OnThemeChanged;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var graphics = e.Graphics;
      Color edgeColor = ThemeSettings.Frame.Edge;
      Color fgColor = ThemeSettings.Content.List.Enabled.Text;
      Color hoverFillColor = ThemeSettings.Content.HighlightHover;
      Color selectedFillColor = SystemColors.Highlight;
      Color selectedTextColor = SystemColors.HighlightText;
      Font font = Fonts.NormalFont.ToEto();

      // One pixel less than the height, so the bottom border line falls inside the control.
      float height = Height - 1f;

      // Crisp 1px edges and dividers.
      graphics.AntiAlias = false;
      for (int i = 0; i < m_segments.Count; i++)
      {
        var segment = m_segments[i];
        var rect = new RectangleF(segment.Left, 0f, segment.Width, height);

        // The selected fill takes precedence over the hover fill.
        if (i == m_selected_index)
        {
          graphics.FillRectangle(selectedFillColor, rect);
        }
        else if (i == m_hover_index)
        {
          graphics.FillRectangle(hoverFillColor, rect);
        }

      }

      using (var outlinePen = new Pen(edgeColor, 1f))
      {
        for (int i = 1; i < m_segments.Count; i++)
        {
          float divider = m_segments[i].Left;
          graphics.DrawLine(outlinePen, divider, 0f, divider, height);
        }
        graphics.DrawRectangle(outlinePen, 0f, 0f, Width - 1f, height);
      }

      graphics.AntiAlias = true;

      // Content text and Icons.
      float centerY = height / 2f;
      for (int i = 0; i < m_segments.Count; i++)
      {
        var segment = m_segments[i];
        var color = i == m_selected_index ? selectedTextColor : fgColor;
        var textSize = string.IsNullOrEmpty(segment.Text)
          ? SizeF.Empty
          : font.MeasureString(segment.Text);
        float contentWidth = textSize.Width
                            + (segment.Image != null ? segment.Image.Width + IconTextGap : 0f);
        // Centres the icon and text inside the segment. With a width of 72 and content 51.4 wide,
        // drawing starts 10.3 in from the left edge.
        float x = segment.Left + (segment.Width - contentWidth) / 2f;
        if (segment.Image != null)
        {
          graphics.DrawImage(segment.Image, x, centerY - segment.Image.Height / 2f);
          x += segment.Image.Width + IconTextGap;
        }
        if (!string.IsNullOrEmpty(segment.Text))
        {
          graphics.DrawText(font, color, x, centerY - textSize.Height / 2f, segment.Text);
        }
      }
    }

    private sealed class Segment
    {
      /// <summary>
      /// Left and Width are filled in by Recalculate and used by HitTest and OnPaint.
      /// </summary>
      public string Text = string.Empty;
      public Bitmap Image;
      public float Left;
      public float Width;
    }
  }
}
