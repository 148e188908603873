/*
 * Draws a circular dial whose pointer shows an angle in degrees, with 0° at the top and values
 * growing clockwise. The user sets the angle by dragging, by clicking, or by double-clicking and
 * typing a value. Mouse handlers pass pointer positions to UpdateAngle, which converts a screen
 * position to dial degrees and hands the result to SetAngleIntern. SetAngleIntern normalizes the
 * value and raises Editing notifications. Each interaction is bracketed by BeginEdit and EndEdit
 * notifications, tracked by m_on_begin_changed_called. A plain click is applied only after a
 * half-second timer, so a double-click can cancel it and open a floating text box; right-clicking
 * opens a dialog for the decimals and precision that text box uses.
 */
using Eto.Drawing;
using Eto.Forms;

using System;
using System.ComponentModel;

#pragma warning disable 1591

namespace Rhino.UI.Controls
{
  class RotationDial : Drawable
  {
    #region Members

    /// <summary>
    /// Number of decimals given to the typed-value box; starts at 1 and is replaced by the settings
    /// dialog.
    /// </summary>
    int m_decimals = 1;
    /// <summary>
    /// Press location, overwritten with the release location on mouse up; the click timer later
    /// aims the pointer at this point.
    /// </summary>
    private PointF m_pt_clicked;
    private bool m_mouse_is_down;
    /// <summary>
    /// Co-angle in degrees stored by SetCoAngle; a negative value makes DecoratorRadiusScale return
    /// -1.
    /// </summary>
    private float m_radius_scale;
    private Font m_font;
    UITimer m_timer;
    CustomTextEditBox m_text_box;
    /// <summary>
    /// When true, the numeric value is drawn under the dial instead of the four compass labels,
    /// which changes both the preferred size and DialRect.
    /// </summary>
    bool m_draw_value;
    /// <summary>
    /// Precision passed to the typed-value box and to the settings dialog; starts at 0.
    /// </summary>
    private int m_precision;
    bool bDisposed = false;
    #endregion

    #region Properties

    public int Decimals
    {
      get { return m_decimals; }
      set { m_decimals = value; }
    }

    public int Precision
    {
      get { return m_precision; }
      set { m_precision = value; }
    }

    #endregion

    #region Constructor
    public RotationDial()
    {
      m_mouse_is_down = false;
      m_angle = 0.0f;
      m_radius_scale = 0.0f;

      // Sets a pointer cursor, creates the single-click delay timer with a 0.5 second interval,
      // and makes the control focusable so OnKeyDown can run.
      this.Cursor = new Cursor(CursorType.Pointer);

      m_font = SystemFonts.Default();
      UpdatePreferredSize();
      m_timer = new UITimer();
      m_timer.Elapsed += OnTimer;
      m_timer.Interval = .5;
      CanFocus = true;
    }
    #endregion

    ~RotationDial()
    {
      // The timer is released here as well as in Dispose, because the bDisposed guard makes
      // Dispose a no-op after its first call.
      DisposeTimer();
      Dispose(false);
    }

    void DisposeTimer()
    {
      // Stops and unhooks the timer before disposing it, so a pending tick cannot call OnTimer
      // afterwards; m_timer is null from then on.
      if (m_timer != null)
      {
        m_timer.Stop();
        m_timer.Elapsed -= OnTimer;
        m_timer.Dispose();
        m_timer = null;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // The guard means repeated Dispose calls release the timer and the base control only once.
      if (bDisposed)
      {
        return;
      }

      bDisposed = true;
      DisposeTimer();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Write-only replacement for the base Font; setting it also recomputes Size, because all
    /// layout is measured with m_font.
    /// </summary>
    public new Font Font
    {
      set
      {
        m_font = value;
        UpdatePreferredSize();
      }
    }

    void UpdatePreferredSize()
    {
      // Base unit is the height of "180°", and the dial area is three of those heights. With the
      // value shown, width is the larger of that area + 2 and the width of "-180°" + 4, and height
      // adds one value line + 4.
      SizeF size = m_font.MeasureString("180°");
      float measured_height = size.Height;

      float label_height = measured_height * 3;

      if (m_draw_value)
      {
        SizeF value_size = m_font.MeasureString("-180°");
        float label_column_width = Math.Max(label_height + 2, value_size.Width + 4);
        int total_width = (int)Math.Ceiling(label_column_width);
        int total_height = (int)Math.Ceiling(label_height + value_size.Height + 4);
        Size = new Size(total_width, total_height);
        return;
      }

      size = m_font.MeasureString("90°");
      float width_90 = size.Width;
      size = m_font.MeasureString("270°");
      float width_270 = size.Width;

      // Without the value, room is added on both sides for "90°" and "270°", and above and below
      // for one text line each, plus small gaps.
      Size = new Size((int)Math.Ceiling(label_height + width_90 + width_270 + 6), (int)Math.Ceiling(label_height + 2 * measured_height + 2));
    }

    public bool DrawValue
    {
      set
      {
        m_draw_value = value;
        UpdatePreferredSize();
      }
    }

    /// <summary>
    /// Ignores unchanged values; otherwise it repaints, because a disabled dial is drawn gray with
    /// no labels or pointer.
    /// </summary>
    public override bool Enabled
    {
      set
      {
        if (base.Enabled == value)
        {
          return;
        }
        base.Enabled = value;
        Invalidate();
      }
    }

    public void SetCoAngle(float fAngle)
    {
      m_radius_scale = fAngle;
      Invalidate();
    }

    /// <summary>
    /// Returns the cosine of the stored co-angle, for example 60 → 0.5, or -1 when the co-angle is
    /// negative.
    /// </summary>
    float DecoratorRadiusScale()
    {
      if (m_radius_scale < 0.0)
      {
        return -1.0f;
      }
      return (float)Math.Cos(DegreesToRadians(m_radius_scale));
    }

    [DefaultValue(0f)]
    public float Angle
    {
      get => m_angle;
      set => SetAngleIntern(value);
    }

    float m_angle;

    bool bDragging;

    /// <summary>
    /// Wraps the angle into [0, 360): -90 becomes 270 and 725 becomes 5. Editing is raised only
    /// when the wrapped value differs exactly from the stored one, but the control is always
    /// repainted.
    /// </summary>
    void SetAngleIntern(float angle)
    {
      for (; angle < 0; angle += 360.0f)
      {
      }

      for (; angle >= 360.0; angle -= 360.0f)
      {
      }

      if (!m_angle.Equals(angle))
      {
        m_angle = angle;
        AngleChangedEvent e = new AngleChangedEvent();
        e.Type = AngleChangedType.Editing;
        OnAngleChanged(e);
      }
      Invalidate();
    }

    void UpdateAngle(PointF point, bool snap = false)
    {
      // Atan2 with the y offset negated gives the math angle, counterclockwise from the right,
      // because screen y grows downward. Angle * Direction + Rotation (that is, 90 - a) then turns
      // it into dial degrees: a point to the right gives 90, a point below gives 180 and a point
      // to the left gives -90, which is wrapped to 270.
      PointF rc = DialRect().Center;
      SizeF v = new SizeF(point - rc);
      float angle = (float)RadiansToDegrees(Math.Atan2(-v.Height, v.Width));
      if (snap)
      {
        // Shift snaps to the nearest multiple of 5 before mapping, for example 47.4 → 45 → dial
        // 45; the 90 - a mapping keeps multiples of 5.
        angle = 5 * (int)Math.Round(angle / 5);
      }
      SetAngleIntern(angle * Direction + Rotation);
    }

    /// <summary>
    /// True between a BeginEdit and its matching EndEdit; each handler checks it so that every
    /// BeginEdit is followed by exactly one EndEdit.
    /// </summary>
    bool m_on_begin_changed_called;

    public event EventHandler<AngleChangedEvent> AngleChanged;

    protected virtual void OnAngleChanged(AngleChangedEvent e)
    {
      AngleChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Rotation (90) and Direction (-1) map the math angle to dial degrees in UpdateAngle and back
    /// again in DrawDial. They are virtual, so a derived class can move 0° or reverse the
    /// direction.
    /// </summary>
    public virtual float Rotation
    {
      get => 90.0F;
    }

    public virtual float Direction
    {
      get => -1.0F;
    }

    /// <summary>
    /// Raises the <see cref="E:Eto.Forms.Drawable.Paint" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:Eto.Forms.PaintEventArgs" /> that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawDial(e.Graphics);
    }

    internal void DrawDial(Graphics g)
    {
      Font fnt = m_font;
      // The highlight color is set to the label color further down, so labels, value text and
      // pointer share one color: ControlText, gray when disabled, and the Rhino text paint color
      // when enabled on Windows.
      Color highlight_color = this.Enabled ? Colors.Gray : Colors.LightGrey;

      SizeF size_0 = g.MeasureString(fnt, "0");
      SizeF size_90 = g.MeasureString(fnt, "90°");
      SizeF size_180 = g.MeasureString(fnt, "180°");
      SizeF size_270 = g.MeasureString(fnt, "270°");

      Color label_color = SystemColors.ControlText;
      if (!this.Enabled)
      {
        label_color = Colors.Gray;
      }

      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        if (this.Enabled)
        {
          label_color = ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextEnabled).ToEto();
        }
      }
      highlight_color = label_color;

      RectangleF dial = DialRect();

      // background
      RectangleF bkgrnd = dial;
      // The face fill is grown and shifted by half a pixel, so it sits under the 1-pixel outline
      // that is drawn next.
      bkgrnd.Inflate(0.5f, 0.5f);
      bkgrnd.Offset(0.5f, 0.5f);
      Color dial_face_bgcolor = Colors.Snow;
      if (Rhino.Runtime.HostUtils.RunningInDarkMode)
      {
        dial_face_bgcolor = Colors.Gray;
      }
      g.FillEllipse(dial_face_bgcolor, bkgrnd);

      Pen pen = new Pen(label_color, 1.0f);
      g.DrawEllipse(pen, dial);
      // Draws a small cross at the center and a tick inward from each of the four edges; every
      // stroke is one eighth of the dial width long.
      float x1 = dial.Size.Width / 8;
      g.DrawLine(label_color, dial.Center.X - x1, dial.Center.Y, dial.Center.X + x1, dial.Center.Y);
      g.DrawLine(label_color, dial.Center.X, dial.Center.Y - x1, dial.Center.X, dial.Center.Y + x1);
      g.DrawLine(label_color, dial.Left, dial.Center.Y, dial.Left + x1, dial.Center.Y);
      g.DrawLine(label_color, dial.Right, dial.Center.Y, dial.Right - x1, dial.Center.Y);
      g.DrawLine(label_color, dial.Center.X, dial.Top, dial.Center.X, dial.Top + x1);
      g.DrawLine(label_color, dial.Center.X, dial.Bottom, dial.Center.X, dial.Bottom - x1);

      // A disabled dial stops here, showing only the face, outline and ticks.
      if (!Enabled)
        return;

      if (!m_draw_value)
      {
        // Labels sit outside the circle: 90° on the right, 0° on top, 270° on the left and 180°
        // below, matching the UpdateAngle mapping.
        g.DrawText(fnt, highlight_color, dial.Right + 2, dial.Center.Y - size_90.Height / 2, "90°");
        g.DrawText(fnt, highlight_color, dial.Center.X - size_0.Width / 2, dial.Top - size_0.Height, "0°");
        g.DrawText(fnt, highlight_color, dial.Left - size_270.Width, dial.Center.Y - size_270.Height / 2, "270°");
        g.DrawText(fnt, highlight_color, dial.Center.X - size_180.Width / 2, dial.Bottom + 2, "180°");
      }

      // Draw the pointer.
      float radius = dial.Width / 2;
      // Inverts the UpdateAngle mapping: dial 90 gives (90 - 90) * -1 = 0 radians, so the pointer
      // goes to the right. The y term is subtracted because screen y grows downward.
      double angle = DegreesToRadians((m_angle - Rotation) * Direction);
      float shoulder_x = dial.Center.X + (float)(Math.Cos(angle) * radius);
      float shoulder_y = dial.Center.Y - (float)(Math.Sin(angle) * radius);
      g.DrawLine(label_color, dial.Center.X, dial.Center.Y, shoulder_x, shoulder_y);
      if (m_draw_value)
      {
        // The value is truncated rather than rounded, so 359.7 shows as "359°"; it is centered
        // under the dial.
        string value = ((int)m_angle).ToString() + "°";
        SizeF sizeVal = g.MeasureString(fnt, value);
        g.DrawText(fnt, highlight_color, (ClientSize.Width - sizeVal.Width) / 2, dial.Bottom + 2, value);
      }
    }

    /// <summary>
    /// Reserves margins for the labels or the value line, then takes the smaller of the remaining
    /// width and height as the dial diameter, with a minimum of 2.5 text heights. For a 100×80
    /// client area with label widths 20 and 25 and text height 12, the diameter is min(49, 54) =
    /// 49, left is 25.5 and top is 15.5.
    /// </summary>
    RectangleF DialRect()
    {
      SizeF size_0 = m_font.MeasureString("0");
      SizeF size_90 = m_font.MeasureString("90°");
      SizeF size_180 = m_font.MeasureString("180°");
      SizeF size_270 = m_font.MeasureString("270°");

      float value_height = 0;

      float total_x, total_y;
      if (m_draw_value)
      {
        SizeF size_180m = m_font.MeasureString("-180°");

        value_height = size_180m.Height;
        total_x = 2;
        total_y = value_height + 4;
      }
      else
      {
        total_x = size_90.Width + size_270.Width + 6;
        total_y = (size_0.Height + size_180.Height + 2);
      }

      float dial_size = Math.Min(ClientSize.Width - total_x, ClientSize.Height - total_y);
      float min_size = size_180.Height * 2.5f;
      if (dial_size < min_size)
      {
        dial_size = min_size;
      }

      float yOffset = m_draw_value ? value_height + 2 : 0;

      // Vertical centering leaves out the value line below the dial, and the top is clamped at 0
      // when the client area is shorter than the dial.
      float x = (ClientSize.Height - yOffset - dial_size) / 2;
      if (x < 0)
      {
        x = 0;
      }

      return new RectangleF((ClientSize.Width - dial_size) / 2, x, dial_size, dial_size);
    }

    bool HitTestDial(PointF point)
    {
      if (!this.Enabled)
      {
        return false;
      }
      RectangleF rc = DialRect();
      SizeF size = new SizeF(point - rc.Center);
      // Hit radius is half the smaller client dimension around the dial center, so it can reach
      // beyond the drawn circle.
      float rad = (Math.Min(ClientSize.Width, ClientSize.Height) / 2);
      return (size.Width * size.Width + size.Height * size.Height) < rad * rad;
    }

    /// <summary>
    /// Raises the <see cref="E:Eto.Forms.Control.MouseMove" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:Eto.Forms.MouseEventArgs" /> that contains the event data.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      // Movement under 2 pixels from the press point is ignored, so a slightly shaky click still
      // counts as a click rather than a drag.
      bool bDrag = this.m_pt_clicked.Distance(e.Location) >= 2.0;
      if (this.m_mouse_is_down && bDrag)
      {
        this.UpdateAngle(e.Location, (e.Modifiers == Keys.Shift));
        bDragging = true;
      }
    }

    /// <summary>
    /// Raises the <see cref="E:Eto.Forms.Control.MouseDown" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:Eto.Forms.MouseEventArgs" /> that contains the event data.</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      bDragging = false;
      if (HitTestDial(e.Location))
      {
        // The right (alternate) button opens the settings dialog and starts no edit.
        if (e.Buttons == MouseButtons.Alternate)
        {
          ShowSettingsDialog();
          return;
        }
        m_pt_clicked = e.Location;
        m_mouse_is_down = true;
        // If an earlier edit was never closed, its EndEdit is sent now, before the new BeginEdit,
        // keeping the notifications paired.
        if (m_on_begin_changed_called)
        {
          m_on_begin_changed_called = false;
          AngleChangedEvent e1 = new AngleChangedEvent();
          e1.Type = AngleChangedType.EndEdit;
          OnAngleChanged(e1);
        }


        m_on_begin_changed_called = true;
        AngleChangedEvent e2 = new AngleChangedEvent();
        e2.Type = AngleChangedType.BeginEdit;
        OnAngleChanged(e2);
      }
    }

    /// <summary>
    /// Set when a double-click arrives while the single-click timer is pending, so the timer or the
    /// next drag release skips applying that click.
    /// </summary>
    bool _bDoubleClick;

    /// <summary>
    /// Raises the <see cref="E:Eto.Forms.Control.MouseUp" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:Eto.Forms.MouseEventArgs" /> that contains the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (this.m_mouse_is_down)
      {
        this.m_mouse_is_down = false;
        // The release point replaces the press point, so both the final drag update and the
        // delayed click use where the mouse was released.
        this.m_pt_clicked = e.Location;

        // Dragged
        if (bDragging)
        {
          if (_bDoubleClick)
          {
            _bDoubleClick = false;
            return;
          }

          // A drag ends with one last update from the release point, using the current Shift
          // state, then sends EndEdit.
          UpdateAngle(m_pt_clicked, (Keyboard.Modifiers == Keys.Shift));
          if (m_on_begin_changed_called)
          {
            m_on_begin_changed_called = false;
            AngleChangedEvent e1 = new AngleChangedEvent();
            e1.Type = AngleChangedType.EndEdit;
            OnAngleChanged(e1);
          }
        }
        else
        {
          // A click without a drag is not applied yet. OnTimer applies it after 0.5 s unless a
          // double-click intervenes.
          m_timer.Start();
        }
      }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      // Leaving with no button held applies a pending click at once instead of waiting for the
      // timer.
      if (m_timer.Started && (e.Buttons == MouseButtons.None))
      {
        m_timer.Stop();
        OnTimer(this, e);
      }
    }

    /// <summary>
    /// Raises the <see cref="E:Eto.Forms.Control.MouseDoubleClick" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:Eto.Forms.MouseEventArgs" /> that contains the event data.</param>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      e.Handled = true;

      // Marks the pending single click so it is dropped; the double-click opens the text box
      // instead of moving the pointer.
      if (m_timer.Started)
      {
        _bDoubleClick = true;
      }

      if (!Enabled)
        return;

      // If this is the first time, tell the owner the user is beginning to make changes
      // to the Angle property.

      if (!m_on_begin_changed_called)
      {
        // BeginEdit is sent only if no edit is open; the matching EndEdit comes from
        // GetTextBoxText when the box commits.
        m_on_begin_changed_called = true;

        AngleChangedEvent e1 = new AngleChangedEvent();
        e1.Type = AngleChangedType.BeginEdit;
        OnAngleChanged(e1);
      }

      ShowTextEdit();

      return;
    }

    private void ShowTextEdit()
    {
      // Creates a 60×20 popup centered over the control in screen coordinates, seeded with the
      // current Angle and the decimals and precision settings.
      int height = 20;
      int width = 60;
      m_text_box = new CustomTextEditBox(Angle, m_decimals, m_precision, "°")
      {
        Owner = ParentWindow,
        ShowInTaskbar = false,
        Size = new Size(width, height)
      };

      int x = (Width / 2) - (width / 2);
      int y = (Height / 2) - (height / 2);

      m_text_box.Location = (Point)PointToScreen(new PointF(x, y));

      // Enter or Escape commits the value through OnTextChanged. Closing commits it otherwise, and
      // Closed drops the reference.
      m_text_box.KeyDown += OnTextChanged;
      m_text_box.LostFocus += OnLostFocus;
      m_text_box.Closed += OnTextBoxClosed;
      m_text_box.Closing += OnTextBoxClosing;

      Font df = SystemFonts.Default();

      // The box uses the default system font family at 12 points on macOS and 9 points elsewhere.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        m_text_box.Font = new Font(df.Family, 12, df.FontStyle, df.FontDecoration);
      else
        m_text_box.Font = new Font(df.Family, 9, df.FontStyle, df.FontDecoration);

      m_text_box.Show();
      AnchoredPopup.StayWithAnchor(m_text_box, this);
    }

    void OnLostFocus(object sender, EventArgs e)
    {
    }

    void OnTextBoxClosing(object sender, EventArgs e)
    {
      try
      {
        // A failure while reading the value is swallowed, so the box still closes.
        GetTextBoxText();
      }
      catch { }
    }

    void OnTextBoxClosed(object sender, EventArgs e)
    {
      m_text_box = null;
    }

    void OnTextChanged(object sender, KeyEventArgs e)
    {
      // Both Enter and Escape apply the typed value. The Closing handler is then removed, so the
      // value is not applied a second time when the box closes.
      if (e.Key == Keys.Enter || e.Key == Keys.Escape)
      {
        try
        {
          GetTextBoxText();
        }
        catch { }
        finally
        {
          m_text_box.Closing -= OnTextBoxClosing;
          m_text_box.Value = 0;
        }
      }
    }

    private void GetTextBoxText()
    {
      // When the box is showing alternate text, nothing is applied and the edit stays open.
      if (m_text_box.ShowAlternateText)
        return;

      float value = m_text_box.Value;
      // The typed value goes through SetAngleIntern, so 400 is stored as 40, and an open edit is
      // closed with EndEdit.
      SetAngleIntern(value);

      if (m_on_begin_changed_called)
      {
        m_on_begin_changed_called = false;
        AngleChangedEvent e1 = new AngleChangedEvent();
        e1.Type = AngleChangedType.EndEdit;
        OnAngleChanged(e1);
      }
      Invalidate();
    }

    /// <summary>
    /// Raises the <see cref="E:Eto.Forms.Control.KeyDown" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:Eto.Forms.KeyEventArgs" /> that contains the event data.</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // A pending click is applied before the key is handled.
      if (m_timer.Started)
      {
        m_timer.Stop();
        OnTimer(this, e);
      }

      // Focus returns to the main window for every key except plain A and any Shift combination,
      // which keep focus on the dial.
      bool focus_to_main = true;
      if (e.Key == Keys.A)
      {
        if (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift)
        {
          focus_to_main = false;
        }
      }

      if (e.Modifiers == Keys.Shift)
      {
        focus_to_main = false;
      }

      if (focus_to_main)
      {
        RhinoApp.SetFocusToMainWindow();
      }
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Raises the timer event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void OnTimer(object sender, EventArgs e)
    {
      // The timer is one-shot: it stops on its first tick, and a double-click flag only cancels
      // this click.
      m_timer.Stop();

      if (_bDoubleClick)
      {
        _bDoubleClick = false;
        return;
      }

      // The pointer jumps to the clicked point only while an edit is open, and the click then ends
      // with EndEdit.
      if (m_on_begin_changed_called)
      {
        this.UpdateAngle(m_pt_clicked, (Keyboard.Modifiers == Keys.Shift));
        m_on_begin_changed_called = false;

        AngleChangedEvent e1 = new AngleChangedEvent();
        e1.Type = AngleChangedType.EndEdit;
        OnAngleChanged(e1);
      }
    }

    /// <summary>
    /// Converts from degrees to radians.
    /// </summary>
    /// <param name="deg">The degrees.</param>
    /// <returns></returns>
    static double DegreesToRadians(float deg)
    {
      return deg * Math.PI / 180.0;
    }

    /// <summary>
    /// Converts from radians to degrees.
    /// </summary>
    /// <param name="rad">The rad.</param>
    /// <returns></returns>
    static double RadiansToDegrees(double rad)
    {
      return rad / Math.PI * 180.0;
    }

    void ShowSettingsDialog()
    {
      // Opens the dialog just below the control, modal over the main window. Only a true result
      // copies the new precision and decimals back; Cancel keeps the old values.
      RotationDialSettingsDialog dlg = new RotationDialSettingsDialog(m_decimals, m_precision);
      int x = 0;
      int y = Height;

      dlg.Location = (Point)PointToScreen(new PointF(x, y));

      if(dlg.ShowModal(RhinoEtoApp.MainWindow))
      {
        m_precision = dlg.Increment;
        m_decimals = dlg.Decimals;
      }
    }
  }
}
#pragma warning restore 1591
