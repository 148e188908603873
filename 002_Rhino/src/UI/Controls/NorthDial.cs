/*
 * Draws a round dial with x and y axis marks and a needle, and lets the user set its angle. The
 * user can drag the needle, click a point, Shift-snap to 5 degrees, double-click to type a value,
 * or right-click for display settings. Every change goes through SetAngleIntern, which keeps the
 * internal angle in [0, 360) and raises AngleChanged with type Editing. Mouse, timer and text-box
 * handlers bracket each interaction with BeginEdit and EndEdit events, tracked by
 * m_on_begin_changed_called. A single click is applied only when the half-second timer fires, so
 * that a double-click can cancel it and open the text box instead.
 */
using System;
using System.ComponentModel;
using Rhino.Collections;
using Rhino.Runtime;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  internal class NorthDial : Drawable
  {
    /// <summary>
    /// Mouse-down point during a drag; after mouse-up it holds the release point, which OnTimer
    /// applies later.
    /// </summary>
    PointF m_pt_clicked;
    bool m_mouse_is_down;
    Font m_font;
    CustomTextEditBox m_text_box;
    UITimer m_timer;
    /// <summary>
    /// Passed to the settings dialog and the text box as their increment; 0 until the settings
    /// dialog changes it.
    /// </summary>
    int m_precision;
    int m_decimals = 1;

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

    public NorthDial()
    {
      m_mouse_is_down = false;
      m_angle = 0.0;

      // Write-only through Font; DrawDial uses it both to measure and to draw the "x" and "y"
      // labels.
      m_font = Resources.EtoFonts.HeadingFont;

      m_timer = new UITimer();
      m_timer.Elapsed += OnTimer;
      // The timer delays a click's angle update by half a second so a following double-click can
      // cancel it.
      m_timer.Interval = 0.5;

      CanFocus = true;
    }

    ~NorthDial()
    {
      // Stops and detaches the timer before handing over to Dispose(false), which does the same
      // again through the bDisposed guard.
      DisposeTimer();
      Dispose(false);
    }

    void DisposeTimer()
    {
      
      if(null != m_timer)
      {
        m_timer.Stop();
        m_timer.Elapsed -= OnTimer;
        m_timer.Dispose();
        m_timer = null;
      }
    }

    private bool bDisposed = false;
    protected override void Dispose(bool disposing)
    {
      if (bDisposed)
        return;
      // Set before any release work, so a second Dispose call or the finalizer after Dispose does
      // nothing.
      bDisposed = true;
      DisposeTimer();
      base.Dispose(disposing);
      return;
    }

    public Font Font
    {
      set { m_font = value; }
    }

    internal bool ReserveLabelSpaceOnBothSides { get; set; }

    public override bool Enabled
    {
      set 
      {
        // Drawing depends on Enabled: labels, axes and needle are skipped, and hit testing fails
        // while disabled, so a real change must repaint.
        if (Enabled == value)
          return;
        base.Enabled = value;
        Invalidate();
      }
    }

    #region Angle

    /// <summary>
    /// Stored as angle * Direction + Rotation, normalised to [0, 360); with the defaults it is 90
    /// minus the public Angle.
    /// </summary>
    double m_angle;

    [DefaultValue(0.0)]
    public double Angle
    {
      // Maps the stored angle back to the public one. For example, stored 90 gives 0, and stored
      // 350 gives 90 - 350 = -260, unwound to 100. Because the stored value is in [0, 360), the
      // result is too.
      get { return Unwind(90.0 - m_angle); }
      // For example, value 100 gives 90 - 100 = -10, unwound to 350, which is then stored.
      set { SetAngleIntern(Unwind(90.0 - value)); }
    }

    /// <summary>
    /// internal setter and raises the event when changed.
    /// </summary>
    /// <param name="angle"></param>
    void SetAngleIntern(double angle)
    {
      // Both loops bring any finite value into [0, 360). A NaN fails both tests and passes through
      // unchanged.
      while (angle < 0.0)
        angle += 360.0;
      while (angle >= 360.0)
        angle -= 360.0;
      // Check for equal also checks NaNs
      if (!m_angle.Equals(angle))
      {
        m_angle = angle;
        AngleChangedEvent e = new AngleChangedEvent();
        e.Type = AngleChangedType.Editing; // support for tracking.
        OnAngleChanged(e);
        Invalidate();
      }
    }

    /// <summary>
    /// Updates the angle based in a point in client coordinates.
    /// </summary>
    /// <param name="point"></param>
    /// <param name="snap"></param>
    void UpdateAngle(PointF point, bool snap = false)
    {
      PointF center = DialRect().Center;
      SizeF delta = new SizeF(point - center);
      // The y difference is negated because screen y grows downward, giving a counterclockwise
      // angle from the positive x axis. A point straight above the centre gives 90.
      float angle = (float)RadiansToDegrees(Math.Atan2(-delta.Height, delta.Width));
      // Rounds to the nearest multiple of 5, for example 47 / 5 = 9.4, which rounds to 9 and gives
      // 45.
      if (snap)
        angle = 5 * (int)Math.Round(angle / 5.0); // Whole 5 degrees.
      // With Direction -1 and Rotation 90, a point to the right of the centre stores 90 and reads
      // back as Angle 0, and a point above it reads as Angle 90.
      SetAngleIntern(angle * Direction + Rotation);
    }

    /// <summary>
    /// Raised when the angle has been changed.
    /// This function may be called within a block of code that changes the angle a lot, the client should
    /// test if one of the Begin or End event was send.
    /// </summary>
    public event EventHandler<AngleChangedEvent> AngleChanged;

    protected virtual void OnAngleChanged(AngleChangedEvent e)
    {
      if (AngleChanged != null)
        AngleChanged(this, e);
    }

    /// <summary>
    /// Returns the rotation of the control.
    /// </summary>
    public virtual double Rotation
    {
      // Overriding Rotation or Direction changes how screen angles map to the stored angle;
      // DrawDial uses both in the inverse mapping.
      get { return 90.0; }
    }

    /// <summary>
    /// returns the rotation direction of the control.
    /// </summary>
    public virtual double Direction
    {
      get { return -1.0; }
    }
    #endregion

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawDial(e.Graphics);
    }

    internal void DrawDial(Graphics g)
    {
      var font = m_font;
      var pen_color = SystemColors.ControlText;
      if (!this.Enabled)
        pen_color = Colors.Gray;

      if (HostUtils.RunningOnWindows)
        pen_color = ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextEnabled).ToEto();

      SizeF x_width = g.MeasureString(font, "x");
      SizeF y_width = g.MeasureString(font, "y");

      var fore_color = SystemColors.ControlText;
      if (!this.Enabled)
        fore_color = SystemColors.DisabledText;
      if (HostUtils.RunningOnWindows)
      {
        fore_color = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextEnabled).ToEto();
        if (!this.Enabled)
          fore_color = ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextDisabled).ToEto();
      }


      // Shrinks the client area by the label size, doubled when labels are reserved on both sides,
      // plus 2, then takes the centred square. For example, a 100x80 client with an "x" width of 8
      // and a "y" height of 14 gives a 64x64 circle at (18, 8).
      RectangleF rect = new RectangleF(ClientSize);
      float width_factor = ReserveLabelSpaceOnBothSides ? 2 : 1;
      rect.Width -= width_factor * x_width.Width + 2.0f;
      rect.Height -= width_factor * y_width.Height + 2.0f;
      if (rect.Height > rect.Width)
        rect.Height = rect.Width;
      if (rect.Width > rect.Height)
        rect.Width = rect.Height;

      rect.Location = new PointF((ClientSize.Width - rect.Width) / 2.0f, (ClientSize.Height - rect.Height) / 2.0f);

      // Offset the rectangle to account for drawing stroking offsetts
      // (draw the rectangle on top of the pixels, not in the center of the pixel).
      var inflate = rect;
      inflate.Inflate(.5f, .5f);
      inflate.Offset(.5f, .5f);

      var pen = new Pen(fore_color, 1.0f);
      // window outer circle
      g.DrawEllipse(pen, rect);

      // tick marks
      float tick_length = rect.Size.Width / 8;
      g.DrawLine(fore_color, rect.Center.X - tick_length, rect.Center.Y, rect.Center.X + tick_length, rect.Center.Y);
      g.DrawLine(fore_color, rect.Center.X, rect.Center.Y - tick_length, rect.Center.X, rect.Center.Y + tick_length);
      g.DrawLine(fore_color, rect.Left, rect.Center.Y, rect.Left + tick_length, rect.Center.Y);
      g.DrawLine(fore_color, rect.Right, rect.Center.Y, rect.Right - tick_length, rect.Center.Y);
      g.DrawLine(fore_color, rect.Center.X, rect.Top, rect.Center.X, rect.Top + tick_length);
      g.DrawLine(fore_color, rect.Center.X, rect.Bottom, rect.Center.X, rect.Bottom - tick_length);

      // A disabled dial shows only the circle and tick marks.
      if (!this.Enabled)
        return;

      g.DrawText(font, pen_color, rect.Right + 2.0f, rect.Center.Y - x_width.Height / 2.0f, "x");
      g.DrawText(font, pen_color, rect.Center.X - y_width.Width / 2.0f, rect.Top - y_width.Height, "y");

      // x & y axes
      var x_axis_colour_sytem = Rhino.ApplicationSettings.AppearanceSettings.GridXAxisLineColor;
      var x_axis_colour = Eto.Drawing.Color.FromRgb(x_axis_colour_sytem.ToArgb());
      var x_pen = new Pen(x_axis_colour, 3.0f);
      g.DrawLine(x_pen, rect.Center.X, rect.Center.Y, rect.Right, rect.Center.Y);

      var y_axis_colour_sytem = Rhino.ApplicationSettings.AppearanceSettings.GridYAxisLineColor;
      var y_axis_colour = Eto.Drawing.Color.FromRgb(y_axis_colour_sytem.ToArgb());
      var y_pen = new Pen(y_axis_colour, 3.0f);
      g.DrawLine(y_pen, rect.Center.X, rect.Center.Y, rect.Center.X, rect.Top);
      // angle
      float radius = rect.Width / 2.0f;
      // Inverts the stored mapping, so with the defaults the radians equal the public Angle. The
      // needle is drawn counterclockwise from the x axis, with the sin term subtracted because
      // screen y points down.
      double radians = DegreesToRadians((m_angle - this.Rotation) * Direction);
      float dx = rect.Center.X + (float)(Math.Cos(radians) * radius);
      float dy = rect.Center.Y - (float)(Math.Sin(radians) * radius);
      g.DrawLine(fore_color, rect.Center.X, rect.Center.Y, dx, dy);

      // Rhino logo.
      var rhino_length = (float)(Math.Cos(radians) * radius);
      var rhino_height = (float)(-Math.Sin(radians) * radius);
      float rhino_dx = rect.Center.X + rhino_length;
      float rhino_dy = rect.Center.Y + rhino_height;

      Color rhino_line_color = SystemColors.ControlText;
      if (HostUtils.RunningOnWindows)
        rhino_line_color = ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextEnabled).ToEto();

      var thick_pen = new Pen(rhino_line_color, 2.0f);
      var thin_pen = new Pen(rhino_line_color, 2.0f);
      PointF delta = new PointF(rhino_length, rhino_height);

      // Each logo stroke starts at the needle tip and runs back toward the centre along a scaled,
      // rotated copy of the needle vector. The pairs rotated by -0.4 and +0.4 rad, and by -0.15
      // and +0.15 rad, are symmetric about the needle.
      delta *= 0.28f;
      delta.Rotate((float)RadiansToDegrees(-0.4f));
      g.DrawLine(thick_pen, rhino_dx, rhino_dy, rhino_dx - delta.X, rhino_dy - delta.Y);
      PointF temp_delta = new PointF(rhino_length, rhino_height);

      temp_delta *= 0.25f;
      temp_delta.Rotate((float)RadiansToDegrees(-0.15));
      g.DrawLine(thick_pen, rhino_dx, rhino_dy, rhino_dx - temp_delta.X, rhino_dy - temp_delta.Y);
      PointF third_delta = new PointF(rhino_length, rhino_height);

      third_delta *= .192f;
      g.DrawLine(thin_pen, rhino_dx, rhino_dy, rhino_dx - third_delta.X, rhino_dy - third_delta.Y);

      temp_delta.Rotate((float)RadiansToDegrees(0.3));
      g.DrawLine(thick_pen, rhino_dx, rhino_dy, rhino_dx - temp_delta.X, rhino_dy - temp_delta.Y);

      // delta was already rotated by -0.4 rad, so this +0.8 rad gives a net +0.4 rad.
      delta.Rotate((float)RadiansToDegrees(0.8));
      g.DrawLine(thick_pen, rhino_dx, rhino_dy, rhino_dx - delta.X, rhino_dy - delta.Y);
    }

    /// <summary>
    ///  Returns the rectangle that contains the drawing
    /// </summary>
    /// <returns></returns>
    RectangleF DialRect()
    {
      // Does not subtract label space, but it is centred like the drawn circle, so both share a
      // centre, which is all UpdateAngle needs from it.
      RectangleF rect = new RectangleF(ClientSize);
      if (rect.Height > rect.Width)
        rect.Height = rect.Width;
      if (rect.Width > rect.Height)
        rect.Width = rect.Height;
      rect.Location = new PointF((ClientSize.Width - rect.Width) / 2.0f, (ClientSize.Height - rect.Height) / 2.0f);
      return rect;
    }

    /// <summary>
    /// Returns true if the point is a part of the dial.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    bool HitTestDial(PointF point)
    {
      if (!this.Enabled)
        return false;

      RectangleF rect = DialRect();

      SizeF delta = new SizeF(point - rect.Center);
      float radius = rect.Width / 2.0f;

      // The test is strict, so a point exactly on the rim does not count as a hit.
      return (delta.Width * delta.Width + delta.Height * delta.Height < radius * radius);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      // Moves of under 2 pixels from the press point are ignored, so a plain click does not move
      // the needle before the timer applies it.
      bool dragged = m_pt_clicked.Distance(e.Location) >= 2f;
      if (m_mouse_is_down && dragged)
        UpdateAngle(e.Location, e.Modifiers == Keys.Shift);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (HitTestDial(e.Location))
      {
        if (e.Buttons == MouseButtons.Alternate)
        {
          ShowSettingsDialog();
          return;
        }

        m_pt_clicked = e.Location;
        m_mouse_is_down = true;

        // Closes an edit left open by a pending click before opening a new one, so BeginEdit and
        // EndEdit stay paired.
        if (m_on_begin_changed_called)
        {
          m_on_begin_changed_called = false;
          AngleChangedEvent changed_event1 = new AngleChangedEvent();
          changed_event1.Type = AngleChangedType.EndEdit;
          OnAngleChanged(changed_event1);
        }

        m_on_begin_changed_called = true;
        AngleChangedEvent changed_event2 = new AngleChangedEvent();
        changed_event2.Type = AngleChangedType.BeginEdit;
        OnAngleChanged(changed_event2);
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (m_mouse_is_down)
      {
        m_mouse_is_down = false;
        m_pt_clicked = e.Location;
        // The release point is applied in OnTimer rather than here, unless a double-click arrives
        // first.
        m_timer.Start();
      }
    }

    void OnTimer(object sender, EventArgs e)
    {
      m_timer.Stop();

      if (m_bDoubleClick)
      {
        m_bDoubleClick = false;
        return;
      }
      // Reads the Shift state at the time the timer fires, not at release, to decide on snapping.
      if (m_on_begin_changed_called)
      {
        UpdateAngle(m_pt_clicked, (Keyboard.Modifiers == Keys.Shift));
        m_on_begin_changed_called = false;
        AngleChangedEvent changed_event2 = new AngleChangedEvent();
        changed_event2.Type = AngleChangedType.EndEdit;
        OnAngleChanged(changed_event2);
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Applies any pending click at once, so it is not applied after the key has been handled.
      if (m_timer.Started)
      {
        m_timer.Stop();
        OnTimer(this, e);
      }

      // RH-27277:  This is a temporary solution.  Ideal would be that
      // to just never take focus.  If user right-clicks, can still get focus, but
      // that's okay, because they're never intending to keyboard manipluate.
      bool refocus = true;
      // Control alone or with Shift, and any key with Shift held, keep the focus here; all other
      // keys send it to the main window.
      if (e.Key == Keys.Control)
      {
        if (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift)
          refocus = false;
      }
      if (e.Modifiers == Keys.Shift)
        refocus = false;

      // Everything else returns focus to the main window
      if (refocus)
        RhinoApp.SetFocusToMainWindow();

      base.OnKeyDown(e);
    }

    private bool m_bDoubleClick = false;
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      e.Handled = true;
      // Tells the pending timer to skip its single-click update; the double-click opens the text
      // box instead.
      if (m_timer.Started)
      {
        m_bDoubleClick = true;
      }
      
      if (!this.Enabled)
        return;

      // Opens an edit only if none is open; GetTextBoxText closes it when the typed value is
      // applied.
      if (!m_on_begin_changed_called)
      {
        m_on_begin_changed_called = true;
        AngleChangedEvent changed_event = new AngleChangedEvent();
        changed_event.Type = AngleChangedType.BeginEdit;
        OnAngleChanged(changed_event);
      }
      ShowTextEdit();
    }

    void ShowSettingsDialog()
    {
      RotationDialSettingsDialog dlg = new RotationDialSettingsDialog(m_decimals, m_precision);
      int x = 0;
      int y = this.Height;
      dlg.Location = (Point)PointToScreen(new PointF(x, y));

      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      // Settings change only when the dialog returns true; Increment becomes the precision used by
      // the text box.
      if (result)
      {
        m_precision = dlg.Increment;
        m_decimals = dlg.Decimals;
      }
    }

    void ShowTextEdit()
    {
      int height = 20;
      int width = 60;
      // A 60x20 box is centred over the dial and starts from the public Angle with the current
      // decimals and precision.
      m_text_box = new CustomTextEditBox((float)Angle, m_decimals, m_precision, "°")
      {
        Owner = ParentWindow,
        ShowInTaskbar = false,
        Size = new Size(width, height)
      };
      int x = (Width / 2) - (width / 2);
      int y = (Height / 2) - (height / 2);
      m_text_box.Location = (Point)PointToScreen(new PointF(x, y));
      m_text_box.KeyDown += OnTextChanged;
      m_text_box.LostFocus += OnLostFocus;
      m_text_box.Closed += OnTextBoxClosed;
      m_text_box.Closing += OnTextBoxClosing;
      var default_font = SystemFonts.Default();
      if (HostUtils.RunningOnOSX)
        m_text_box.Font = new Font(default_font.Family, 12, default_font.FontStyle, default_font.FontDecoration);
      else
        m_text_box.Font = new Font(default_font.Family, 9, default_font.FontStyle, default_font.FontDecoration);

      m_text_box.Show();
      AnchoredPopup.StayWithAnchor(m_text_box, this); // RH-50501
    }

    void OnLostFocus(object sender, EventArgs e)
    {
    }

    void OnTextBoxClosing(object sender, EventArgs e)
    {
      try
      {
        // Applies the typed value when the box closes; any exception is swallowed so closing
        // always proceeds.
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
      // Return
      if (e.Key == Keys.Enter || e.Key == Keys.Escape)
      {
        try
        {
          GetTextBoxText();
          return;
        }
        catch { m_text_box.Value = 0.0f; }
      }
    }

    void GetTextBoxText()
    {
      // While the box shows its alternate text, no value is applied and the edit stays open.
      if (m_text_box.ShowAlternateText)
      {
        return;
      }

      var angle = m_text_box.Value;
      // Uses the public setter, so the typed value goes through the same mapping as the Angle
      // property.
      Angle = angle;
      if (m_on_begin_changed_called)
      {
        m_on_begin_changed_called = false;
        AngleChangedEvent changed_event = new AngleChangedEvent();
        changed_event.Type = AngleChangedType.EndEdit;
        OnAngleChanged(changed_event);
      }
      m_mouse_is_down = false;
      Invalidate();
    }
    #region private support functions
    /// <summary>
    /// Converts a degrees angle to radians.
    /// </summary>
    /// <param name="deg"></param>
    /// <returns></returns>
    static double DegreesToRadians(double deg)
    {
      return deg * Math.PI / 180.0;
    }

    /// <summary>
    /// Converts a radians angle to degrees.
    /// </summary>
    /// <param name="rad"></param>
    /// <returns></returns>
    static double RadiansToDegrees(double rad)
    {
      return rad / Math.PI * 180.0;
    }

    /// <summary>
    /// Moves a negative angle up into the non-negative range by adding whole turns.
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    static double Unwind(double f)
    {
      // Only negative values are raised; positive values above 360 are left for SetAngleIntern to
      // reduce.
      while (f < 0.0)
        f += 360.0;
      return f;
    }
    /// <summary>
    /// True from BeginEdit until the matching EndEdit has been raised.
    /// </summary>
    bool m_on_begin_changed_called = false;
    #endregion
  }


  /// <summary>
  /// Event data for a value change of a numeric up-down that parses units.
  /// </summary>
  public class NumericUpDownWithUnitParsingEventArgs : EventArgs
  {
    public double PreviousValue { get; }
    public double NewValue { get; }
    public StepperEventArgs StepperArgs { get; }

    /// <summary>
    /// Stores the three values as given for handlers of a value change.
    /// </summary>
    public NumericUpDownWithUnitParsingEventArgs(double previousValue, double newValue, StepperEventArgs stepperArgs)
    {
      PreviousValue = previousValue;
      NewValue = newValue;
      StepperArgs = stepperArgs;
    }
  }
}
