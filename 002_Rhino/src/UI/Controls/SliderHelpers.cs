/*
 * Holds the helper types behind a slider control. SliderCurvePoint stores a position as a 0–100
 * percentage of its min–max span, converts it to a value and formats it as text. TextEditBox is a
 * borderless floating editor for typing a value; it closes itself on Enter key-up or on focus
 * loss, and records whether Escape was pressed and the decimal count last typed. RangeDialog edits
 * min, max, precision and decimals, and copies them into public fields as the user edits.
 * StepperDragBehavior polls the mouse on a timer while the primary button is held and turns
 * vertical drag distance into step counts, which it passes to a callback.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using Eto.Drawing;
using Eto.Forms;
using System.Xml.Linq;
using System.ComponentModel;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Keeps m_X as a percentage of the min–max span, so the value can be read back for any range
  /// through Value or ToString.
  /// </summary>
  class SliderCurvePoint
  {
    /// <summary>
    /// min and max are public fields. Writing them directly changes Value while m_X stays the same;
    /// SetMinMaxKeepValue rescales m_X so the value stays the same.
    /// </summary>
    public double min = 0.0;
    public double max = 100.0;
    public Color DrawColor = Colors.White;
    public Color BaseColor = Colors.White;
    public string Id = "";
    public bool Update = true;

    private int m_decimals = 0;
    private bool m_use_percentage = false;

    public bool UsePercentage
    {
      get { return m_use_percentage; }
      set { m_use_percentage = value; }
    }
    public int Decimals
    {
      get { return m_decimals; }
      set { m_decimals = value; }
    }
    
    /// <summary>
    /// X is a percentage, where 0 maps to min and 100 maps to max. The setter applies no clamping.
    /// </summary>
    private double m_X;

    /// <summary>
    /// Get the internal value.
    /// </summary>
    public double Value
    {
      get 
      {
        // Linear interpolation. For example, with min 0, max 200 and X 25, the result is 200 *
        // 0.25 + 0 = 50.
        return (max - min) * (m_X / 100.0) + min;
      }
    }
    /// <summary>
    /// Get the internal X position.
    /// </summary>
    public double X
    {
      get { return m_X; }
      set 
      {
        m_X = value;
      }
    }

    /// <summary>
    /// Sets the minimum and maximum values of the control point.
    /// The value is guaranteed to stay the same despite the other changes.
    /// </summary>
    public void SetMinMaxKeepValue(double minimum, double maximum)
    {
      // Exact equality returns early and leaves m_X untouched. Worked example: with min 0, max 100
      // and X 50, the value is 50. Calling with 0 and 200 gives X = (50 - 0) / 200 * 100 = 25, and
      // Value still reads 50.
      if (minimum.Equals(min) && maximum.Equals(max))
      {
        return;
      }

      // Identifying the value of the control point
      double value = (max - min) * (m_X / 100.0) + min;

      // Calculating the proportional value's range relative to the new min and max values
      m_X = (value - minimum) / (maximum - minimum) * 100.0;

      // Assigning the new minimum and maximum values to the control point
      max = maximum;
      min = minimum;
    }

    /// <summary>
    /// Recomputes the value in the same way as Value, then formats it with the invariant culture,
    /// so the decimal separator is always a dot. When UsePercentage is set, a "%" suffix is
    /// appended.
    /// </summary>
    public override string ToString()
    {
      try
      {
        double value = (max - min) * (m_X / 100.0) + min;

        string s = "";
        if (Decimals.Equals(0))
        {
          // Convert.ToInt64 rounds half to even, so 2.5 becomes "2" and 3.5 becomes "4". A value
          // outside the Int64 range throws, which falls into the catch below.
          s = Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
        }
        else if (Decimals.Equals(1))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.0}", value);
        }
        else if (Decimals.Equals(2))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value);
        }
        else if (Decimals.Equals(3))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.000}", value);
        }
        else if (Decimals.Equals(4))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.0000}", value);
        }
        else if (Decimals.Equals(5))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", value);
        }
        else if (Decimals.Equals(6))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.000000}", value);
        }
        else if (Decimals.Equals(7))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.0000000}", value);
        }
        else if (Decimals.Equals(8))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.00000000}", value);
        }
        else if (Decimals.Equals(9))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.000000000}", value);
        }
        else if (Decimals.Equals(10))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.0000000000}", value);
        }
        else if (Decimals.Equals(11))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.00000000000}", value);
        }
        else if (Decimals.Equals(12))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.000000000000}", value);
        }
        else if (Decimals.Equals(13))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.0000000000000}", value);
        }
        else if (Decimals.Equals(14))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.00000000000000}", value);
        }
        else if (Decimals.Equals(15))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.000000000000000}", value);
        }
        else if (Decimals.Equals(16))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.0000000000000000}", value);
        }
        else if (Decimals.Equals(17))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.00000000000000000}", value);
        }
        else if (Decimals.Equals(18))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.000000000000000000}", value);
        }
        else if (Decimals.Equals(19))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.0000000000000000000}", value);
        }
        else if (Decimals.Equals(29))
        {
          s = string.Format(CultureInfo.InvariantCulture, "{0:0.00000000000000000000}", value);
        }
        else
        {
          // Any Decimals value not matched by a branch above, including negative values, falls
          // back to whole-number rounding.
          s = Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
        }

        if (m_use_percentage)
        {
          s += "%";
        }

        return s;
      }
      catch (Exception)
      {
      }

      // Reached only when formatting threw. The exception is discarded and "0" is returned without
      // the percentage suffix.
      return "0";
    }
  }

  /// <summary>
  /// Its caller reads Value, EscPressed, Decimals and NewDecimalsValue after the form closes.
  /// Keyboard handlers are attached in OnLoadComplete and detached in OnUnLoad.
  /// </summary>
  class TextEditBox : FloatingForm
  {
    private readonly TableLayout m_layout;
    private readonly NumericUpDownWithUnitParsing m_text_box;
    /// <summary>
    /// Set before every Close. The Enter key-up and lost-focus handlers check it, so the form is
    /// asked to close only once.
    /// </summary>
    private bool m_closing;
    public bool EscPressed => m_esc_pressed;
    public int Decimals => decimals;

    public double NewDecimalsValue => newDecimalsValue;
    /// <summary>
    /// The setter writes only when the value differs, and then hides the alternate "varies" text so
    /// the number is shown instead.
    /// </summary>
    public double Value
    {
      get => m_text_box.Value;
      set
      {
        if (!value.Equals(m_text_box.Value))
        {
          m_text_box.Value = value;
          m_text_box.IsAlternateTextVisible = false;
        }
      }
    }
    public bool ShowAlternateText
    {
      get => m_text_box.IsAlternateTextVisible;
      set => m_text_box.IsAlternateTextVisible = value;
    }

    /// <summary>
    /// decimals sets the displayed decimal places. increment picks the step size, and -1 means "use
    /// decimals".
    /// </summary>
    public TextEditBox(double value, int decimals, int increment)
    {
      m_closing = false;

      WindowStyle = WindowStyle.None;
      Maximizable = false;
      Resizable = false;

      double inc = 1.0;

      // Example: with increment -1 and decimals 2, increment becomes 2, and the step below is
      // 0.01.
      if (increment.Equals(-1))
      {
        increment = decimals;
      }

      // Maps 0–4 to a step of 10^-n, so 3 gives 0.001. Any other count keeps the initial step of
      // 1.0.
      if (increment.Equals(0))
      {
        inc = 1.0;
      }
      else if (increment.Equals(1))
      {
        inc = 0.1;
      }
      else if (increment.Equals(2))
      {
        inc = 0.01;
      }
      else if (increment.Equals(3))
      {
        inc = 0.001;
      }
      else if (increment.Equals(4))
      {
        inc = 0.0001;
      }

      m_text_box = new NumericUpDownWithUnitParsing(true) {
        AlternateText = Localization.LocalizeString("varies", 770),
        DecimalPlaces = decimals,
        Increment = inc,
        Value = value,
        ShowStepper = false,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always,
        EscKeyDeletesValue = false,
        TextAlignment = TextAlignment.Center
      };

      var layout = new TableLayout();
      layout.Rows.Add(new TableRow(m_text_box));
      layout.Rows.Add(null);
      m_layout = layout;

      Content = m_layout;
    }


    /// <summary>
    /// Focuses the box and selects its text, so typing replaces the value. On macOS the caret index
    /// is then also set to the end of the text.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      if (Visible)
      {
        m_text_box.Focus();
        m_text_box.SelectAll();

        if (Rhino.Runtime.HostUtils.RunningOnOSX)
        {
          m_text_box.CaretIndex = m_text_box.Text.Length;
        }
      }
    }

    /// <summary>
    /// Marks the form as closing before calling Close, so the lost-focus handler does not try to
    /// close it again. Exceptions from Close are ignored.
    /// </summary>
    public void Terminate()
    {
      try
      {
        m_closing = true;
        Close();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Registered in OnLoadComplete and removed in OnUnLoad with the same handler set. Keep the two
    /// lists matched.
    /// </summary>
    void RegisterControlEvents()
    {
      m_text_box.KeyUp += OnTextKeyUp;
      m_text_box.KeyDown += OnTextKeyDown;
      m_text_box.ValueChanged += ValueChanged;
      m_text_box.TextChanging += TextChanging;
      m_text_box.TextChangingStarted += TextChangingStarted;
      m_text_box.TextChangingDone += TextChangingDone;
    }

    void UnRegisterControlEvents()
    {
      m_text_box.KeyUp -= OnTextKeyUp;
      m_text_box.KeyDown -= OnTextKeyDown;
      m_text_box.ValueChanged -= ValueChanged;
      m_text_box.TextChanging -= TextChanging;
      m_text_box.TextChangingStarted -= TextChangingStarted;
      m_text_box.TextChangingDone -= TextChangingDone;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      RegisterControlEvents();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      UnRegisterControlEvents();
    }

    private void TextChangingDone(object sender, NumericUpDownWithUnitParsingEventArgs e)
    {
    }

    private void TextChangingStarted(object sender, NumericUpDownWithUnitParsingEventArgs e)
    {
    }

    /// <summary>
    /// Tracks how many decimal places the user types, until Enter goes down. Text that fails to
    /// parse is ignored.
    /// </summary>
    private void TextChanging(object sender, TextChangingEventArgs e)
    {
      if (!EnterPressed)
      {
        try
        {
          var num = decimal.Parse(e.NewText, CultureInfo.InvariantCulture);
          // A decimal's scale is held in bits 16–23 of its fourth int. On little-endian platforms
          // that is byte 2. Parsing "1.250" gives scale 3, so decimals becomes 3 and
          // newDecimalsValue becomes 1.25. Whole numbers have scale 0 and leave the earlier values
          // in place.
          int decimals = System.BitConverter.GetBytes(decimal.GetBits(num)[3])[2];

          if (decimals > 0)
          {
            this.decimals = decimals;
            newDecimalsValue = (double)num;
          }
        }
        catch (Exception)
        {
        }
      }
    }

    private void ValueChanged(object sender, System.EventArgs e)
    {
      m_text_box.IsAlternateTextVisible = false;
    }

    /// <summary>
    /// Enter is only recorded here; the form closes on key-up. Escape is recorded but does not
    /// close the form.
    /// </summary>
    private void OnTextKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Keys.Enter)
      {
        EnterPressed = true;
        return;
      }

      if (e.Key == Keys.Escape)
      {
        m_esc_pressed = true;
      }
    }

    /// <summary>
    /// Closing on key-up rather than key-down keeps the Enter release away from whatever window
    /// gets focus next.
    /// </summary>
    private void OnTextKeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Keys.Enter)
      {
        if (!m_closing)
        {
          m_closing = true;
          Close();
        }
      }
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      m_closing = true;
      base.OnClosing(e);
    }

    /// <summary>
    /// Clicking elsewhere closes the editor. The base OnLostFocus is not called.
    /// </summary>
    protected override void OnLostFocus(EventArgs e)
    {
      if (!m_closing)
      {
        m_closing = true;
        Close();
      }
    }

    /// <summary>
    /// These fields are written by the key and text handlers and are exposed read-only through
    /// EscPressed, Decimals and NewDecimalsValue.
    /// </summary>
    bool m_esc_pressed = false;
    private bool EnterPressed = false;
    private int decimals = 0;
    private double newDecimalsValue = 0.0;
  }

  /// <summary>
  /// The public fields Min, Max, Increment and Decimals are filled in the constructor and updated
  /// on every edit. The caller reads them when ShowModal returns true.
  /// </summary>
  public class RangeDialog : Dialog<bool>
  {
    Size m_default_size = Size.Empty;
    public Size DefaultSize
    {
      get { return m_default_size; }
      set { m_default_size = value; }
    }
    /// <summary>
    /// These fields hold the latest edits even after Cancel. Only the dialog result tells whether
    /// to apply them.
    /// </summary>
    public double Min;
    public double Max;
    public int Increment;
    public int Decimals;

    NumericUpDownWithUnitParsing m_min_ud;
    NumericUpDownWithUnitParsing m_max_ud;
    NumericUpDownWithUnitParsing m_increment_ud;
    NumericUpDownWithUnitParsing m_decimals_ud;

    public RangeDialog(double min, double max, int decimals, int increment, bool min_range, bool max_range)
    {
      this.Title = Localization.LocalizeString("Slider settings", 2724);
      Topmost = true;
      Size = new Size(250, 200);
      Resizable = true;
      this.UseRhinoStyle();

      m_min_ud = new NumericUpDownWithUnitParsing(true);
      m_min_ud.DecimalPlaces = decimals;
      m_min_ud.Value = min;
      m_min_ud.ShowStepper = false;
      m_min_ud.Enabled = min_range;

      m_max_ud = new NumericUpDownWithUnitParsing(true);
      m_max_ud.DecimalPlaces = decimals;
      m_max_ud.Value = max;
      m_max_ud.ShowStepper = false;
      m_max_ud.Enabled = max_range;

      // Precision is a count of decimal places for the step, and -1 means "same as decimals". For
      // example, decimals 3 with increment -1 starts the field at 3.
      int decimalIncrement = decimals;
      if (!increment.Equals(-1))
      {
        decimalIncrement = increment;
      }

      m_increment_ud = new NumericUpDownWithUnitParsing(true);
      m_increment_ud.DecimalPlaces = 0;
      m_increment_ud.Value = decimalIncrement;
      m_increment_ud.ShowStepper = false;
      m_increment_ud.MinValue = 0;

      m_decimals_ud = new NumericUpDownWithUnitParsing(true);
      m_decimals_ud.DecimalPlaces = 0;
      m_decimals_ud.Value = decimals;
      m_decimals_ud.ShowStepper = false;
      m_decimals_ud.MinValue = 0;

      DefaultButton = new Button() { Text = Rhino.Runtime.HostUtils.RunningOnWindows ?
                                                Localization.LocalizeString("OK", 2728) :
                                                Localization.LocalizeString("Apply", 2729)
                                   };

      AbortButton = new Button() { Text = Localization.LocalizeString("Cancel", 2730) };

      var button_layout = new TableLayout()
      {
        Spacing = new Size(5, 5)
      };

      // On Windows the order is OK then Cancel. Other platforms put Cancel first and label the
      // default button "Apply".
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        button_layout.Rows.Add(new TableRow(
          new TableCell(null, true),
          DefaultButton,
          AbortButton));
      }
      else
      {
        button_layout.Rows.Add(new TableRow(
          new TableCell(null, true),
          AbortButton,
          DefaultButton));
      }

      var closing_group = new TableLayout
      {
        Spacing = new Size(5, 5),
        Rows =
      {
        new TableRow(new TableCell("Min", true), m_min_ud),
        new TableRow(new TableCell("Max", true), m_max_ud),
        new TableRow(new TableCell("Precision", true), m_increment_ud),
        new TableRow(new TableCell("Decimals", true), m_decimals_ud)
      }
      };

      var main_layout = new TableLayout()
      {
        Padding = new Padding(10, 10, 10, 10),
        Spacing = new Size(5, 5),
        Rows =
      {
        new TableRow(closing_group),
        new TableRow(" ") { ScaleHeight = true },
        new TableRow(button_layout)
      }
      };

      Content = main_layout;

      // Setting handler events
      this.AbortButton.Click += OnCancelClick;
      this.DefaultButton.Click += OnOkClick;
      m_min_ud.ValueChanged += OnMinChanged;
      m_max_ud.ValueChanged += OnMaxChanged;
      m_increment_ud.ValueChanged += OnIncrementChanged;
      m_decimals_ud.ValueChanged += OnDecimalsChanged;

      // Setting base values
      Min = m_min_ud.Value;
      // Reading back from the controls picks up any adjustment the controls made to the passed min
      // and max.
      Max = m_max_ud.Value;
      Increment = decimalIncrement;
      Decimals = decimals;
    }

    void OnOkClick(object sender, System.EventArgs e)
    {
      Close(true);
    }
    void OnCancelClick(object sender, System.EventArgs e)
    {
      Close(false);
    }

    /// <summary>
    /// Lowering the decimals also lowers precision when precision would exceed it. Setting
    /// m_increment_ud.Value raises OnIncrementChanged, which then updates Increment.
    /// </summary>
    void OnDecimalsChanged(object sender, System.EventArgs e)
    {
      Decimals = (int)m_decimals_ud.Value;
      m_min_ud.DecimalPlaces = Decimals;
      m_max_ud.DecimalPlaces = Decimals;
      if ((int)m_increment_ud.Value > (int)m_decimals_ud.Value)
      {
        m_increment_ud.Value = m_decimals_ud.Value;
      }
    }

    void OnIncrementChanged(object sender, System.EventArgs e)
    {
      // Detaches itself while it writes to m_increment_ud below, so the correction does not run
      // this handler again.
      m_increment_ud.ValueChanged -= OnIncrementChanged;

      // Clamps first to 15, then to the decimals count. Example: with decimals 4 and 20 entered,
      // the value becomes 15 and then 4, Increment becomes 4, and a message explains the limit.
      if ((int)m_increment_ud.Value > 15 || (int)m_increment_ud.Value > (int)m_decimals_ud.Value)
      {
        if ((int)m_increment_ud.Value > 15)
        {
          m_increment_ud.Value = 15.0;
          m_increment_ud.Text = "15";
        }

        if ((int)m_increment_ud.Value > (int)m_decimals_ud.Value)
        {
          m_increment_ud.Value = (double)((int)m_decimals_ud.Value);
          m_increment_ud.Text = ((int)m_decimals_ud.Value).ToString();
        }

        Increment = (int)m_increment_ud.Value;
        MessageBox.Show(Localization.LocalizeString("The precision cannot be greater than 15 or greater than the decimal number.", 475), MessageBoxType.Information);
      }
      else
      {
        Increment = (int)m_increment_ud.Value;
      }

      // Reattached on every path, because both branches fall through to this line.
      m_increment_ud.ValueChanged += OnIncrementChanged;
    }

    void OnMinChanged(object sender, System.EventArgs e)
    {
      Min = m_min_ud.Value;
    }
    void OnMaxChanged(object sender, System.EventArgs e)
    {
      Max = m_max_ud.Value;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
    }
  }

  /// <summary>
  /// Helper class used to allow for continuous incrementing/decrementing of a Stepper control.
  /// </summary>
  class StepperDragBehavior
  {
    /// <summary>
    /// Used as a divisor for the step count. Each additional 64 units of drag raises the multiplier
    /// by one, up to MaxExponentialIncrement.
    /// </summary>
    const int DragStepExponentialIncrementDistance = 64;

    private bool _isDraggingStepper;
    private PointF _lastStepperDragLocation;
    private System.Timers.Timer _mouseMove;
    private Control _host;
    private bool _isMoving;
    private readonly Action<StepperEventArgs, int> _step;

    public bool IsDragging
    {
      get { return _isDraggingStepper; }
    }

    /// <summary>
    /// With the defaults, each 2 pixels of vertical movement is one step, and no stepping starts
    /// until 6 steps, which is 12 pixels, have been reached from the press point.
    /// </summary>
    public int DistanceBeforeStepperDrag { get; set; } = 6;
    public float DragSetepDistance { get; set; } = 2;
    public bool UseExponentialIncrement { get; set; } = true;
		public int MaxExponentialIncrement { get; set; } = 2;
    public int MaxIncrement { get; set; } = 500;
    public bool EnableMouseWrap { get; set; } = true;

    public StepperDragBehavior(Control host, Action<StepperEventArgs, int> step)
    {
      _step = step ?? throw new ArgumentNullException(nameof(step));
      _host = host ?? throw new ArgumentNullException(nameof(host));
    }

    /// <summary>
    /// Stops any running drag, takes the current mouse position as the reference point and starts a
    /// 50 ms poll. The timer is created once and reused across drags.
    /// </summary>
    public void Start()
    {
      Stop();
      _lastStepperDragLocation = Mouse.Position;
      _isDraggingStepper = false;

      if (_mouseMove == null)
      {
        _mouseMove = new System.Timers.Timer(50);
        _mouseMove.Elapsed += MouseMove_Elapsed;
      }
      _mouseMove.Start();
    }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the work is passed to the UI
    /// thread through Application.Invoke.
    /// </summary>
    private void MouseMove_Elapsed(object sender, EventArgs e)
    {
      Application.Instance.Invoke(MouseMove_Elapsed);
    }

    /// <summary>
    /// Polling continues only while the primary button is the pressed button. Otherwise the timer
    /// stops and any active drag ends.
    /// </summary>
    private void MouseMove_Elapsed()
    {
      if (Mouse.Buttons == MouseButtons.Primary)
      {
        Move();
      }
      else
      {
        StopDrag();
      }
    }

    public bool Move()
    {
      OnStepperDrag();
      return _isDraggingStepper;
    }

    /// <summary>
    /// Stops the drag incrementing.
    /// Call this method when the mouse button is released.
    /// </summary>
    /// <returns><b>True</b> if a drag operation was stopped.</returns>
		public bool Stop()
    {
      // Captures the drag state before StopDrag clears it, so the caller learns whether a drag was
      // in progress.
      bool stopped = _isDraggingStepper;
      StopDrag();
      return stopped;
    }

    private void StopDrag()
    {
      _mouseMove?.Stop();
      if (_isDraggingStepper)
      {
        // Restores the style set when the drag began. It runs only if a drag had actually started.
        _host.Style = "mac-autorepeat-enable";
        _isDraggingStepper = false;
      }
    }

    private void OnStepperDrag()
    {
      // Guard against reentrant calls. The finally block clears it on every exit, including the
      // early returns.
      if (_isMoving) return;
      _isMoving = true;
      try
      {
        var mouseLocation = Mouse.Position;

        var delta = mouseLocation - _lastStepperDragLocation;

        // The distance is measured from the last reference point, which moves only when a step is
        // taken or the mouse wraps. Small moves therefore add up across ticks.
        int unitInc = (int)(System.Math.Abs(delta.Y) / DragSetepDistance);

        // Ignore small drags... most likely a mouse down with a shaky hand.
        if (!_isDraggingStepper && unitInc >= DistanceBeforeStepperDrag)
        {
          // Sets a host style while stepping. StopDrag restores the other style when the drag
          // ends.
          _isDraggingStepper = true;
          _host.Style = "mac-autorepeat-disable";
        }

        // Only process once we've determined it's a valid drag, not just a shaky hand.
        if (!_isDraggingStepper)
          return;

        // Once dragging has started, the step is applied on the same tick. Example: a 14-pixel
        // move gives unitInc 7 and starts a drag, and 7 steps are sent at once.
        if (unitInc >= 1)
        {
          // Screen Y grows downward, so dragging down steps down.
          var direction = delta.Y > 0 ? StepperDirection.Down : StepperDirection.Up;

          if (UseExponentialIncrement)
          {
            // Exponential increment based on distance dragged
            unitInc *= Math.Min(MaxExponentialIncrement, 1 + (unitInc / DragStepExponentialIncrementDistance));
          }

          // Example: a 140-pixel drag gives unitInc 70 and a multiplier of min(2, 1 + 70/64) = 2,
          // so 140 steps are sent. The result is then capped at MaxIncrement, which is 500 by
          // default.
          unitInc = Math.Min(MaxIncrement, unitInc);

          var stepCount = new StepperEventArgs(direction);
          _step?.Invoke(stepCount, unitInc);

          // Update the last mouse location depending on how far we dragged
          _lastStepperDragLocation = mouseLocation;
        }

        //If the mouse if beyond the bounds of the screen...
        if (EnableMouseWrap)
        {
          // No wrap is possible without a parent window's screen. The step above has already been
          // sent at this point.
          var screen = _host.ParentWindow?.Screen;
          if (screen == null)
            return;

          var newMouseLocation = Mouse.Position;
          var screenBounds = screen.Bounds;
          // Moving down at the bottom edge teleports the pointer to just below the top edge. The
          // reference point is reset so the jump is not counted as a drag.
          if (delta.Y > 0 && newMouseLocation.Y >= screenBounds.Bottom - 1)
          {
            newMouseLocation.Y = screen.Bounds.Top + 1;
            Mouse.Position = newMouseLocation;
            _lastStepperDragLocation = newMouseLocation;
            return;
          }

          // Moving up at the top edge teleports the pointer to near the bottom, again resetting
          // the reference point.
          if (delta.Y < 0)
          {
            if (newMouseLocation.Y <= screen.Bounds.Top)
            {
              newMouseLocation.Y = screen.Bounds.Bottom - 2;
              Mouse.Position = newMouseLocation;
              _lastStepperDragLocation = newMouseLocation;
            }
          }
        }
      }
      finally
      {
        _isMoving = false;
      }
    }

  }

}
