/*
 * A numeric text entry with up/down steppers keeps its value, limits, increment, prefix, suffix
 * and unit formatting in a UnitParsingMaskedTextProvider and reacts to that provider's value,
 * text, validity and alternate-text events. Values change through typing, the mouse wheel, stepper
 * clicks or dragging over the stepper strip. Each non-typing path clamps the new value to
 * MinValue..MaxValue before writing it to the provider. When ValueChanged is raised depends on
 * ValueUpdateMode: at once on each provider change, when a typing or stepping burst ends (two
 * restartable UITimers), or on Enter or losing focus. m_value_dirty records a change not yet
 * reported, and m_disable_changed_events mutes events while text is refreshed.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Runtime;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
namespace Rhino.UI.Controls
{
  public partial class NumericUpDownWithUnitParsing : MaskedTextStepper, INotifyPropertyChanged
  {
    /// <summary>
    /// Width in pixels of the stepper strip at the right edge, used by IsOverSteppers to decide
    /// whether a press starts a stepper drag or goes to the text; hosts other than Windows use the
    /// wider value.
    /// </summary>
    const int WindowsStepperWidth = 14;
    const int MacStepperWidth = 20;
    /// <summary>
    /// Set in OnGotFocus when no stepper drag is running; cleared by the next primary press in
    /// OnMouseDown and by OnLostFocus.
    /// </summary>
    bool m_didGetFocus; // When the control gets focus, we want it to hold onto that text selection even if we don't actually put focus on it.


    /// <summary>
    /// Cast of the base Provider; every member reaches the value, limits and text state through it,
    /// so a provider of another type would make this null.
    /// </summary>
    protected UnitParsingMaskedTextProvider UnitParsingProvider => Provider as UnitParsingMaskedTextProvider;

    /// <summary>
    /// Pairs the provider's previous and current value with the stepper args; typing, key and focus
    /// paths pass null for stepperEventArgs.
    /// </summary>
    NumericUpDownWithUnitParsingEventArgs NewNumericUpDownWithUnitParsingEventArgs(StepperEventArgs stepperEventArgs) =>
      new NumericUpDownWithUnitParsingEventArgs(UnitParsingProvider.PreviousValue, UnitParsingProvider.Value, stepperEventArgs);
    /// <summary>
    /// Created on the first primary press over the steppers; it calls DoDragStep while dragging,
    /// and its Stop result tells OnMouseUp whether a drag just ended.
    /// </summary>
    StepperDragBehavior m_stepperDrag;

    // For checking if Value is dirty.
    bool m_value_dirty;

    /// <summary>
    /// Mirrors the last value assigned to IsAlternateTextVisible; while true, any key reaching
    /// OnKeyDown marks the value dirty so Enter or Escape can report it.
    /// </summary>
    bool m_alternate_text_is_shown;

    #region Standard Overrides

    /// <summary>
    /// AutoSelectMode and the provider's Parent link are set before any handler is attached;
    /// alignment comes from an advanced setting read through native code, right-aligned when it is
    /// true and centered otherwise.
    /// </summary>
    public NumericUpDownWithUnitParsing(bool showStepper = true)
      : base(new UnitParsingMaskedTextProvider())
    {

      AutoSelectMode = AutoSelectMode.Always;
      UnitParsingProvider.Parent = this;
      ShowStepper = showStepper;
      ShowPlaceholderWhenEmpty = true;
      TextAlignment = UnsafeNativeMethods.CRhAdvancedSettings_GetBool(AdvancedSetting.UseRightAlignedDraggers) ? TextAlignment.Right : TextAlignment.Center;

      // Each provider value change marks the value dirty and starts or extends a typing burst. In
      // OnValueChange mode ValueChanged fires at once, carrying m_stepper_event_args, which is
      // non-null only during OnStep or DoDragStep. Otherwise only the stepper directions are
      // refreshed, and reporting waits for a burst end, Enter or focus loss.
      UnitParsingProvider.ValueChanged += (_, __) =>
      {
        m_value_dirty = true;
        StartTextChanging();

        if ((ValueUpdateMode & NumericUpDownWithUnitParsingUpdateMode.OnValueChange) != 0)
        {
          OnValueChanged(new NumericUpDownWithUnitParsingEventArgs(__.PreviousValue, __.NewValue, m_stepper_event_args));
        }
        else
        {
          UpdateValidDirection();
        }
      };
      // Each provider text change copies the text into the control and, unless alternate text is
      // showing or the host is macOS, reselects the numeric part.
      UnitParsingProvider.TextChanged += (_, __) =>
      {
        UpdateText();

        // On Mac, it select text on mouse up..
        if (!UnitParsingProvider.ShowAlternateText && !Rhino.Runtime.HostUtils.RunningOnOSX)
        {
          SelectInputText();
        }
      };
      UnitParsingProvider.TextIsValidChanged += (_, __) => UpdateTextColor();

      // Switching between alternate and numeric text changes both content and color, so both are
      // refreshed and IsAlternateTextVisible is announced for bindings.
      UnitParsingProvider.ShowAlternateTextChanged += (_, __) =>
      {
        UpdateText();
        UpdateTextColor();
        OnPropertyChanged(nameof(IsAlternateTextVisible));
      };
    }

    /// <summary>
    /// Wheel stepping requires focus, a pointer inside the control's size and a nonzero vertical
    /// delta; any positive delta is one step up whatever its size. Example: Value 5, Increment 1,
    /// MaxValue 5.5, wheel up computes 6 and clamps to 5.5.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs args)
    {
      if (!HasFocus) return;
      if (!Size.Contains(new Point(args.Location))) return;
      if (args.Delta.Height == 0) return;

      var value = UpdateValueForStepWheelOrDrag(UnitParsingProvider.Value, args.Delta.Height > 0);
      value = Math.Min(Math.Max(value, MinValue), MaxValue);

      UnitParsingProvider.Value = value;
      args.Handled = true;
    }

    /// <summary>
    /// Up is allowed only below MaxValue and Down only above MinValue; when Value equals both
    /// limits neither flag is set. DoDragStep reads the result to drop steps toward a reached
    /// limit.
    /// </summary>
    protected virtual void UpdateValidDirection()
    {
      StepperValidDirections directions = 0;

      if (Value < MaxValue)
      {
        directions |= StepperValidDirections.Up;
      }
      if (Value > MinValue)
      {
        directions |= StepperValidDirections.Down;
      }
      this.ValidDirection = directions;
    }

    /// <summary>
    /// Contains all color drawing definitions for automatic color changing based on priority.
    /// </summary>
    void UpdateTextColor()
    {
      // Colors are chosen by priority: disabled, then alternate text, then invalid text, then the
      // normal numeric color; the first match wins.
      if (!Enabled)
      {
        TextColor = DisabledTextColor;
        return;
      }

      if (UnitParsingProvider.ShowAlternateText)
      {
        TextColor = AlternateTextColor;
        return;
      }

      if (!UnitParsingProvider.TextIsValid)
      {
        TextColor = InvalidTextColor;
        return;
      }

      TextColor = NumericTextColor;
    }

    /// <summary>
    /// A Color stored under OverrideDisabledTextColor in Properties takes precedence; a missing
    /// entry or one of another type falls back to the theme's disabled entry text color.
    /// </summary>
    Color DisabledTextColor =>
       Properties.TryGetValue("OverrideDisabledTextColor", out object newcolor) && newcolor is Color color
         ? color
         : ThemeSettings.Content.Entry.Disabled.Text;

    /// <summary>
    /// Selection starts after the prefix and spans the provider text length minus one, never
    /// negative; a null text gives an empty span. Example: PrefixOfset 2 and provider text of
    /// length 6 give Range(2, 7).
    /// </summary>
    void SelectInputText()
    {
      // Select the value region, not include prefix and suffix
      var selectLimit = UnitParsingProvider.PrefixOfset;

      CaretIndex = selectLimit;
      Selection = new Range<int>(selectLimit, selectLimit + Math.Max(0, UnitParsingProvider.Text?.Length - 1 ?? 0));
    }

    /// <summary>
    /// True while the stepping timer runs, which means within StepEventsDelay of the last step.
    /// </summary>
    public bool IsStepping => m_stepper_timer?.Started == true;
    public event EventHandler<NumericUpDownWithUnitParsingEventArgs> SteppingStarted;
    public event EventHandler<NumericUpDownWithUnitParsingEventArgs> SteppingDone;

    /// <summary>
    /// One timer per control; every step restarts it, and when it elapses StopStepping closes the
    /// burst.
    /// </summary>
    UITimer m_stepper_timer;
    StepperEventArgs m_last_stepper_event_args;

    /// <summary>
    /// Ignored before the control is loaded. The first step of a burst raises SteppingStarted;
    /// later steps only stop and restart the timer, so SteppingDone fires once, StepEventsDelay
    /// after the last step. The interval is reread on each call so a changed setting applies at
    /// once.
    /// </summary>
    protected void StartStepping(StepperEventArgs stpperArgs)
    {
      if (!Loaded) return;

      if (m_stepper_timer == null)
      {
        m_stepper_timer = new UITimer { Interval = Rhino.UI.Runtime.Settings.StepEventsDelay };
        m_stepper_timer.Elapsed += (_, __) => StopStepping();
      }

      m_last_stepper_event_args = stpperArgs;
      if (m_stepper_timer.Started)
      {
        m_stepper_timer.Stop();
      }
      else
      {
        SteppingStarted?.Invoke(this, NewNumericUpDownWithUnitParsingEventArgs(stpperArgs));
      }

      m_stepper_timer.Interval = Rhino.UI.Runtime.Settings.StepEventsDelay;
      m_stepper_timer.Start();
    }

    /// <summary>
    /// Returns at once unless a burst is active, so a repeated call or a flush with no stepping has
    /// no effect. In WhenDoneChanging mode a dirty value is reported once for the whole burst,
    /// before SteppingDone.
    /// </summary>
    void StopStepping()
    {
      if (!IsStepping) return;

      m_stepper_timer?.Stop();
      var args = NewNumericUpDownWithUnitParsingEventArgs(m_last_stepper_event_args);
      m_last_stepper_event_args = null;

      if ((ValueUpdateMode & NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging) != 0 && m_value_dirty)
      {
        OnValueChanged(args);
      }

      SteppingDone?.Invoke(this, args);
    }

    public bool IsTextChanging => m_text_changing_timer?.Started == true;
    public event EventHandler<NumericUpDownWithUnitParsingEventArgs> TextChangingStarted;
    public event EventHandler<NumericUpDownWithUnitParsingEventArgs> TextChangingDone;

    UITimer m_text_changing_timer;

    /// <summary>
    /// No typing burst is started while stepping, so provider changes caused by steps are reported
    /// through StopStepping. Otherwise it works like StartStepping, using TextChangingEventsDelay
    /// and TextChangingStarted.
    /// </summary>
    protected void StartTextChanging()
    {
      if (!Loaded) return;

      if (IsStepping) return;

      if (m_text_changing_timer == null)
      {
        m_text_changing_timer = new UITimer { Interval = Rhino.UI.Runtime.Settings.TextChangingEventsDelay };
        m_text_changing_timer.Elapsed += (_, __) => StopTextChanged();
      }

      if (m_text_changing_timer.Started)
      {
        m_text_changing_timer.Stop();
      }
      else
      {
        TextChangingStarted?.Invoke(this, NewNumericUpDownWithUnitParsingEventArgs(null));
      }

      m_text_changing_timer.Interval = Rhino.UI.Runtime.Settings.TextChangingEventsDelay;
      m_text_changing_timer.Start();
    }

    /// <summary>
    /// Ends a typing burst; in WhenDoneChanging mode a dirty value is reported before
    /// TextChangingDone. The Value setter calls this, so a programmatic change closes any open
    /// burst.
    /// </summary>
    void StopTextChanged()
    {
      if (!IsTextChanging) return;

      m_text_changing_timer?.Stop();
      var args = NewNumericUpDownWithUnitParsingEventArgs(null);

      if ((ValueUpdateMode & NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging) != 0 && m_value_dirty)
      {
        OnValueChanged(args);
      }

      TextChangingDone?.Invoke(this, args);
    }

    /// <summary>
    /// Forces both pending bursts to end now, stepping first, instead of waiting for their timers.
    /// </summary>
    public void FlushPendingChangeEvents()
    {
      StopStepping();
      StopTextChanged();
    }

    #endregion

    #region Functions

    /// <summary>
    /// While true, EventsAllowed returns false, so OnValueChanged and the gated property raisers
    /// return early; key and focus handling set it around provider text refreshes.
    /// </summary>
    bool m_disable_changed_events;

    #endregion


    #region Events

    /// <summary>
    /// After loading, a control that has opted into AutoDetectPropertyPanelEmbedding and is not
    /// inside a Dialog switches to the panel update mode.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      if (InPanel && AutoDetectPropertyPanelEmbedding)
      {
        ValueUpdateMode = UpdateModeWhenInPanel;
      }
    }

    /// <summary>
    /// A control with no parent window, or whose window is not a Dialog, counts as being in a
    /// panel.
    /// </summary>
    protected bool InPanel
    {
      get
      {
        var parent = ParentWindow;
        return parent == null || !(parent is Dialog);
      }
    }

    bool m_change_edit_mode_when_in_panel_embedding;
    /// <summary>
    /// Args of the step being applied; set only around the provider write in OnStep and DoDragStep
    /// so the provider's ValueChanged handler can pass them on.
    /// </summary>
    StepperEventArgs m_stepper_event_args;

    /// <summary>
    /// The disabled color has top priority, so enabling or disabling must re-evaluate the text
    /// color.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      UpdateTextColor();
    }

    /// <summary>
    /// Focus pushes the provider's alternate text state, which OnLostFocus pops, and refreshes the
    /// text. Selection is queued with AsyncInvoke so it runs after the platform's own focus
    /// handling. It is also applied at once unless a stepper drag is running.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);

      UnitParsingProvider.PushShowAlternateText();
      UnitParsingProvider.UpdateText();

      Application.Instance.AsyncInvoke(SelectInputText);

      // If we trying to get the focus and the dragging is on-going,
      // then don't put focus but hold onto the text selection.
      if (m_stepperDrag?.IsDragging != true)
      {
        m_didGetFocus = true;
        SelectInputText();
      }
    }

    /// <summary>
    /// A document is required; its model units and the display mode derived from it become the
    /// format.
    /// </summary>
    public void SetFormatUnitSystem(RhinoDoc doc)
    {
      if (doc == null)
      {
        throw new ArgumentNullException(nameof(doc));
      }

      SetFormatLengthUnits(doc.ModelUnits, UnitParsingMaskedTextProvider.GetDistanceDisplayMode(doc));
    }

    public static void GetFormatUnitSystem(RhinoDoc doc, out UnitSystem unitSystem, out DistanceDisplayMode distanceDisplayMode)
    {
      GetFormatUnitSystem(doc, out unitSystem, out distanceDisplayMode, false);
    }


    /// <summary>
    /// The unit system of the document's model or page units, see GetFormatLengthUnits.
    /// </summary>
    public static void GetFormatUnitSystem(RhinoDoc doc, out UnitSystem unitSystem, out DistanceDisplayMode distanceDisplayMode, bool pageUnits)
    {
      // Resolves length units for model or page, then reports only their unit system.
      GetFormatLengthUnits(doc, out var lengthUnits, out distanceDisplayMode, pageUnits);
      unitSystem = lengthUnits.UnitSystem;
    }

    public static void GetFormatLengthUnits(RhinoDoc doc, out LengthUnit lengthUnits, out DistanceDisplayMode distanceDisplayMode)
    {
      GetFormatLengthUnits(doc, out lengthUnits, out distanceDisplayMode, false);
    }

    /// <summary>
    /// A null doc falls back to the active document, and with no document at all to millimeters.
    /// The display mode is fetched the same way in both branches, with the doc exactly as passed.
    /// </summary>
    public static void GetFormatLengthUnits(RhinoDoc doc, out LengthUnit lengthUnits, out DistanceDisplayMode distanceDisplayMode, bool pageUnits)
    {
      if (pageUnits)
      {
        lengthUnits = (doc ?? RhinoDoc.ActiveDoc)?.PageUnits ?? LengthUnit.Millimeters;
        distanceDisplayMode = UnitParsingMaskedTextProvider.GetDistanceDisplayMode(doc);
      }
      else
      {
        lengthUnits = (doc ?? RhinoDoc.ActiveDoc)?.ModelUnits ?? LengthUnit.Millimeters;
        distanceDisplayMode = UnitParsingMaskedTextProvider.GetDistanceDisplayMode(doc);
      }
    }

    public void SetFormatUnitSystem(UnitSystem unitSystem, DistanceDisplayMode distanceDisplayMode)
    {
      UnitParsingProvider.SetFormatUnitSystem(unitSystem, distanceDisplayMode);
    }

    public void SetFormatLengthUnits(LengthUnit lengthUnits, DistanceDisplayMode distanceDisplayMode)
    {
      UnitParsingProvider.SetFormatLengthUnits(lengthUnits, distanceDisplayMode);
    }

    /// <summary>
    /// Binds MaximumDecimalPlaces to the view model's model precision through the data context.
    /// Each ModleUnitsChanged reformats with model units and display mode, and distance formatting
    /// is turned on.
    /// </summary>
    public void UseViewModelUnits(ViewModel viewModel)
    {
      this.BindDataContext(c => c.MaximumDecimalPlaces, (ViewModel m) => m.ModelDistanceDisplayPrecision);
      viewModel.ModleUnitsChanged += (sender, e) =>
        SetFormatLengthUnits(viewModel.ModelUnits, viewModel.ModelDistanceDisplayMode);
      UseDistanceDisplayMode = true;
    }

    /// <summary>
    /// Same as UseViewModelUnits, but it uses page precision, page units and the page display mode,
    /// still refreshed on ModleUnitsChanged.
    /// </summary>
    public void UseViewPageUnits(ViewModel viewModel)
    {
      this.BindDataContext(c => c.MaximumDecimalPlaces, (ViewModel m) => m.PageDistanceDisplayPrecision);
      viewModel.ModleUnitsChanged += (sender, e) => SetFormatLengthUnits(viewModel.PageUnits, viewModel.PageDistanceDisplayMode);
      UseDistanceDisplayMode = true;
    }

    /// <summary>
    /// Example: with Width 100 on Windows, X of 86 or more is over the steppers; on other hosts the
    /// threshold is 80.
    /// </summary>
    private bool IsOverSteppers(PointF location) =>
      Rhino.Runtime.HostUtils.RunningOnWindows ? location.X >= Width - WindowsStepperWidth : location.X >= Width - MacStepperWidth;

    /// <summary>
    /// A primary double click on the text area that nothing else handled selects only the value
    /// part, leaving out the prefix and suffix.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);

      if (!e.Handled && e.Buttons == MouseButtons.Primary && !IsOverSteppers(e.Location))
      {
        // When user double click on the control,
        // then user want to select the text region.
        SelectInputText();
        e.Handled = true;
        return;
      }
    }


    /// <summary>
    /// Selection captured when a non-primary button is released; OnLostFocus restores it once and
    /// clears the flag.
    /// </summary>
    bool _alternamteMouseDown;
    Eto.Forms.Range<int> _alternamteMouseDownSelection;

    /// <summary>
    /// The greater-than test catches every button whose enum value is above Primary. When the drag
    /// behavior's Stop returns true, the value text is reselected; on Windows the control takes
    /// focus first.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Case Right Click or Middle Click.
      if (e.Buttons > MouseButtons.Primary)
      {
        _alternamteMouseDownSelection = Selection;
        _alternamteMouseDown = true;
      }

      // When mouse up after mouse drag behavior,
      // user want to select the text region.
      if (m_stepperDrag?.Stop() == true)
      {
        // Workaround to make sure it successfully re-select the input text without drag invalidation issue.
        if (Rhino.Runtime.HostUtils.RunningOnWindows)
        {
          Focus();
        }

        SelectInputText();
        return;
      }
    }

    /// <summary>
    /// Drag steps multiply Increment by the drag distance, apply ScaleIncrement and add the result
    /// to the provider's current value, ignoring current. Wheel and click steps add or subtract one
    /// Increment. Example: Increment 0.5, distance 4, down, range 20 gives -2, scaled to -0.2.
    /// </summary>
    protected virtual double UpdateValueForStepWheelOrDrag(double current, bool up, int dragDistance = -1)
    {
      // override behaviour for live drag updating.
      if (m_stepperDrag?.IsDragging == true)
      {
        var step = UnitParsingProvider.Increment * dragDistance; // this computes the value to be added on considering dragDistance as well.
        if (!up)
        {
          step = -step;
        }
        var scaledStep = step * ScaleIncrement();
        return RoundSteppedValue(UnitParsingProvider.Value + scaledStep, scaledStep);
      }

      if (up)
      {
        return RoundSteppedValue(current + UnitParsingProvider.Increment, UnitParsingProvider.Increment);
      }

      return RoundSteppedValue(current - UnitParsingProvider.Increment, UnitParsingProvider.Increment);
    }

    /// <summary>
    /// Fifteen significant digits remove floating-point noise: 0.30000000000000004 formats as 0.3.
    /// </summary>
    const string SteppedValueFormat = "G15";

    /// <summary>
    /// Rounds by formatting with G15 and parsing back in the invariant culture; zero, NaN and
    /// infinities pass through, and a failed parse keeps the input.
    /// </summary>
    static double RoundToSignificantDigits(double value)
    {
      if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
      {
        return value;
      }

      if (!double.TryParse(
        value.ToString(SteppedValueFormat, CultureInfo.InvariantCulture),
        NumberStyles.Float,
        CultureInfo.InvariantCulture,
        out var rounded))
      {
        return value;
      }

      return rounded;
    }

    /// <summary>
    /// Rounds the sum only when the increment itself survives rounding, so an increment with more
    /// than 15 significant digits keeps full precision. Example: 0.1 + 0.2 with increment 0.1
    /// returns 0.3.
    /// </summary>
    static double RoundSteppedValue(double value, double increment)
    {
      return RoundToSignificantDigits(increment) == increment
        ? RoundToSignificantDigits(value)
        : value;
    }

    /// <summary>
    /// A stepper click starts or extends the stepping burst, pushes the alternate text state,
    /// applies one clamped step and reselects the value. m_stepper_event_args is set only around
    /// the provider write.
    /// </summary>
    protected override void OnStep(StepperEventArgs e)
    {
      base.OnStep(e);
      StartStepping(e);
      m_stepper_event_args = e;

      UnitParsingProvider.PushShowAlternateText();

      var last = UpdateValueForStepWheelOrDrag(UnitParsingProvider.Value, e.Direction == StepperDirection.Up);
      last = Math.Min(Math.Max(last, MinValue), MaxValue);
      UnitParsingProvider.Value = last;

      m_stepper_event_args = null;
      UpdateText();

      SelectInputText();
    }

    /// <summary>
    /// A primary press over the steppers starts a drag, creating the behavior once, and skips text
    /// handling. Elsewhere, a press that arrives without focus, or the first one after focus was
    /// gained, is marked handled and clears m_didGetFocus; on Windows Focus is called explicitly.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (!e.Handled && e.Buttons == MouseButtons.Primary)
      {
        if (IsOverSteppers(e.Location))
        {
          if (m_stepperDrag == null)
          {
            m_stepperDrag = new StepperDragBehavior(this, DoDragStep);
          }
          m_stepperDrag.Start();
          return;
        }

        // did we mouse down when the control was focused already?
        // This tells us if we need to update the input text or not
        if (!HasFocus || m_didGetFocus)
        {
          // Fix #153120 - Clicking is not registering any changes (on Windows)
          if (Rhino.Runtime.HostUtils.RunningOnWindows)
          {
            Focus();
          }
          e.Handled = true;
          m_didGetFocus = false;
        }
      }
    }

    /// <summary>
    /// Called by the drag behavior with a direction and distance. Steps toward a limit already
    /// reached are dropped before any stepping burst starts. Otherwise it follows OnStep without
    /// the alternate text push and passes the distance on.
    /// </summary>
    private void DoDragStep(StepperEventArgs args, int distance)
    {
      // Skip step if invalid direction
      if (args.Direction == StepperDirection.Up && !ValidDirection.HasFlag(StepperValidDirections.Up))
      {
        return;
      }
      if (args.Direction == StepperDirection.Down && !ValidDirection.HasFlag(StepperValidDirections.Down))
      {
        return;
      }
      StartStepping(args);
      m_stepper_event_args = args;

      var last = UpdateValueForStepWheelOrDrag(UnitParsingProvider.Value, args.Direction == StepperDirection.Up, distance);
      last = Math.Min(Math.Max(last, MinValue), MaxValue);
      UnitParsingProvider.Value = last;

      m_stepper_event_args = null;
      UpdateText();

      SelectInputText();
    }

    /// <summary>
    /// Returns 0.1 for a narrow finite range that fewer than 100 increments span, so drags move
    /// more finely; otherwise 1. Limits beyond half of double's range count as unbounded, which
    /// also keeps MaxValue minus MinValue from overflowing. Example: 0 to 10 with Increment 1 gives
    /// 10, so 0.1; 0 to 500 gives 500, so 1.
    /// </summary>
    private double ScaleIncrement()
    {
      var isValidRange = MaxValue < double.MaxValue / 2 && MinValue > double.MinValue / 2;

      if (isValidRange)
      {
        var range = MaxValue - MinValue;

        if (range < 1000)
        {
          return !UnitParsingProvider.Increment.Equals(0d) && (range / UnitParsingProvider.Increment) < 100 ? 0.1 : 1;
        }

        return 1;
      }

      return 1;
    }

    /// <summary>
    /// Only when this is true does Escape revert the provider value.
    /// </summary>
    [DefaultValue(true)]
    internal bool EscKeyDeletesValue { get; set; }

    /// <summary>
    /// Only keys the base left unhandled are processed; eventArgs decides whether a dirty value is
    /// reported at the end.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      if (e.Handled) return;

      var eventArgs = false;
      if (m_alternate_text_is_shown)
      {
        m_value_dirty = true;
      }

      switch (e.Key)
      {
        case Keys.A:
          // Workaround for an Eto issue.
          if (e.Control)
          {
            // Ctrl+A is consumed and the provider text refreshed while change events are
            // suppressed.
            e.Handled = true;
            m_disable_changed_events = true;
            UnitParsingProvider.UpdateText();
            eventArgs = true;
            m_disable_changed_events = (ValueUpdateMode & NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus) != 0;
          }
          break;

        case Keys.Escape:
          // When enabled, Escape reverts the value and, in OnEnterOrLoseFocus mode, requests a
          // report; focus moves to the main window either way.
          if (EscKeyDeletesValue)
          {
            UnitParsingProvider.RevertValue();
            e.Handled = true;
            eventArgs = (ValueUpdateMode & NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus) != 0;
          }
          RhinoApp.SetFocusToMainWindow();
          break;

        case Keys.Enter:
          // && binds tighter than ||, so Enter is taken with Ctrl, with WantReturn, or in a panel
          // with WantReturnInPanel; otherwise it passes on. The text is refreshed with events
          // suppressed, and suppression is lifted before reporting.
          if (e.Control || WantReturn || InPanel && WantReturnInPanel)
          {
            e.Handled = true;
            m_disable_changed_events = true;
            UnitParsingProvider.UpdateText();
            eventArgs = (ValueUpdateMode & NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus) != 0;
            m_disable_changed_events = false;
          }
          break;
      }


      // A report needs both a request from the key handling and an unreported change.
      if (eventArgs && m_value_dirty)
      {
        OnValueChanged(NewNumericUpDownWithUnitParsingEventArgs(null));
      }
    }

    /// <summary>
    /// Leaving focus pops the alternate text state pushed on focus and refreshes provider and
    /// control text with events suppressed; then, in OnEnterOrLoseFocus mode, a dirty value is
    /// reported. A selection saved on a non-primary release is restored last.
    /// </summary>
    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);

      m_didGetFocus = false;
      m_disable_changed_events = true;
      UnitParsingProvider.PopShowAlternateText();
      UnitParsingProvider.UpdateText();

      UpdateText();

      m_disable_changed_events = false;

      if ((ValueUpdateMode & NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus) != 0 && m_value_dirty)
      {
        OnValueChanged(NewNumericUpDownWithUnitParsingEventArgs(null));
      }

      if (_alternamteMouseDown)
      {
        Selection = _alternamteMouseDownSelection;
        _alternamteMouseDown = false;
      }
    }

    #endregion

    #region INotifyPropertyChanged Implementation

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the PropertyChanged event.
    /// </summary>
    /// <param name="propertyName"></param>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Sets the value of a field and raises the PropertyChanged event if the new value differs from the old.
    /// </summary>
    protected bool SetProperty<T>(T value, ref T member, [CallerMemberName] string propertyName = null)
    {
      // Equals copes with null and boxed values, so nullable color fields compare correctly; true
      // means the setter's follow-up work should run.
      if (Equals(member, value))
        return false;
      member = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    #endregion

    #region Bindings

    // Default input event state
    public static NumericUpDownWithUnitParsingUpdateMode UpdateModeWhenInPanel => NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus | NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging;

    /// <summary>
    /// The default reports on every provider change.
    /// </summary>
    NumericUpDownWithUnitParsingUpdateMode m_value_update_mode = NumericUpDownWithUnitParsingUpdateMode.OnValueChange;
    public NumericUpDownWithUnitParsingUpdateMode ValueUpdateMode
    {
      get => m_value_update_mode;
      set
      {
        // Zero is rejected because every reporting path tests a flag, so none would ever fire.
        if (value == 0)
        {
          throw new Exception("ValueUpdateMode Can't be zero.");
        }

        if (m_value_update_mode == value)
        {
          return;
        }

        // Running bursts are closed under the old mode first, then a still-dirty value is
        // reported, so a pending change is not lost by the switch.
        if (m_stepper_timer?.Started == true)
        {
          StopStepping();
        }
        if (m_text_changing_timer?.Started == true)
        {
          StopTextChanged();
        }

        m_value_update_mode = value;

        if (m_value_dirty)
        {
          OnValueChanged(NewNumericUpDownWithUnitParsingEventArgs(null));
        }

        OnPropertyChanged(nameof(ValueUpdateMode));
      }
    }

    public bool AutoDetectPropertyPanelEmbedding
    {
      get => m_change_edit_mode_when_in_panel_embedding;
      set
      {
        if (SetProperty(value, ref m_change_edit_mode_when_in_panel_embedding)
          && value && Loaded)
        {
          // Outside a panel, -1 sets every bit, turning on all update mode flags; setting the same
          // value again does nothing because SetProperty returns false.
          ValueUpdateMode = InPanel ? UpdateModeWhenInPanel : unchecked((NumericUpDownWithUnitParsingUpdateMode)(-1));
        }
      }
    }

    public BindableBinding<NumericUpDownWithUnitParsing, double> ValueBinding
    {
      get
      {
        // Each get builds a new binding over Value and ValueChanged; a null source value is
        // written as 0.
        return new BindableBinding<NumericUpDownWithUnitParsing, double>(
          this,
          control => control.Value,
          (control, value) => control.Value = value,
          (control, handler) => control.ValueChanged += handler,
          (control, handler) => control.ValueChanged -= handler)
        {
          SettingNullValue = 0
        };
      }
    }

    #endregion

    #region Properties

    #region NumericUpDown

    /// <summary>
    /// Gets or sets value control for in and out values.
    /// </summary>
    [DefaultValue(0.0)]
    public double Value { get => UnitParsingProvider.Value; set { if (UnitParsingProvider.Value == value) return; UnitParsingProvider.Value = value; StopTextChanged(); } }

    /// <summary>
    /// Get or set HideAlternateTextWhenValueChanges
    /// </summary>
    [DefaultValue(true)]
    public bool HideAlternateTextWhenValueChanges
    {
      get => UnitParsingProvider.HideAlternateTextWhenValueChanges;
      set
      {
        if (value == UnitParsingProvider.HideAlternateTextWhenValueChanges) return;
        UnitParsingProvider.HideAlternateTextWhenValueChanges = value;
        OnHideLabelWhenValueChangesChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets or sets whether the alternate text is visible.
    /// </summary>
    [DefaultValue(false)]
    public bool IsAlternateTextVisible
    {
      // Visible only when the provider shows it and AlternateText has non-whitespace content.
      get => !string.IsNullOrWhiteSpace(AlternateText) && UnitParsingProvider.ShowAlternateText;
      set
      {
        // PropertyChanged for this property comes from the ShowAlternateTextChanged handler in the
        // constructor, not from this setter.
        UnitParsingProvider.ShowAlternateText = value;
        m_alternate_text_is_shown = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the text is formatted using the distance display mode.
    /// </summary>
    public bool UseDistanceDisplayMode { get => UnitParsingProvider.FormatText;
      set => UnitParsingProvider.FormatText = value; }


    Color m_invalid_text_color;
    /// <summary>
    /// Gets or sets the color for invalid text.
    /// </summary>
    public Color InvalidTextColor
    {
      get => m_invalid_text_color;
      // Color setters re-evaluate the text color only on an actual change.
      set { if (SetProperty(value, ref m_invalid_text_color)) UpdateTextColor(); }
    }

    Color? m_alternate_text_color;
    /// <summary>
    /// Gets or sets the text color for the alternate text.
    /// </summary>
    public Color AlternateTextColor
    {
      // An unset color follows the theme's enabled entry text color.
      get => m_alternate_text_color ?? ThemeSettings.Content.Entry.Enabled.Text;
      set { if (SetProperty(value, ref m_alternate_text_color)) UpdateTextColor(); }
    }

    Color? m_numeric_text_color;
    /// <summary>
    /// Gets or sets the text color for the numeric text.
    /// </summary>
    public Color NumericTextColor
    {
      get => m_numeric_text_color ?? ThemeSettings.Content.Entry.Enabled.Text;
      set { if (SetProperty(value, ref m_numeric_text_color)) UpdateTextColor(); }
    }

    /// <summary>
    /// Gets or sets a string that is used to display a hint when the TextBox has no Text.
    /// </summary>
    [DefaultValue((string)null)]
    public string AlternateText
    {
      get => UnitParsingProvider.AlternateText;
      set
      {
        if (string.Equals(value, UnitParsingProvider.AlternateText, StringComparison.Ordinal)) return;
        UnitParsingProvider.AlternateText = value;

        // The display is refreshed at once only while alternate text is showing and the control
        // lacks focus; while focused the numeric text is displayed.
        if (UnitParsingProvider.ShowAlternateText && !HasFocus)
        {
          UpdateText();
          UpdateTextColor();
          Invalidate();
        }

        OnAlternateTextChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets or sets the prefix text
    /// </summary>
    [DefaultValue("")]
    public string Prefix
    {
      get => UnitParsingProvider.Prefix;
      set
      {
        if (string.Equals(value, UnitParsingProvider.Prefix, StringComparison.Ordinal)) return;
        UnitParsingProvider.Prefix = value;
        // The control text is rewritten from the provider immediately so the new prefix shows.
        UpdateText();
        OnPrefixChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets or sets the suffix text
    /// </summary>
    [DefaultValue("")]
    public string Suffix
    {
      get => UnitParsingProvider.Suffix;
      set
      {
        if (string.Equals(value, UnitParsingProvider.Suffix, StringComparison.Ordinal)) return;
        UnitParsingProvider.Suffix = value;
        UpdateText();
        OnSuffixChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets or sets the distance which the value is adjusted when using the Up/Down arrows.
    /// </summary>
    [DefaultValue(1.0)]
    public double Increment
    {
      get => UnitParsingProvider.Increment;
      set
      {
        // Increment feeds every wheel, click and drag step as well as the ScaleIncrement ratio.
        if (UnitParsingProvider.Increment == value) return;
        UnitParsingProvider.Increment = value;
        OnIncrementChanged(EventArgs.Empty);
      }
    }

    bool m_want_return;
    /// <summary>
    /// Gets or sets whether to handle the ENTER key inside the control for other input normally passed to the default button.
    /// </summary>
    [DefaultValue(false)]
    public bool WantReturn
    {
      get => m_want_return;
      set
      {
        if (SetProperty(value, ref m_want_return))
        {
          OnWantReturnChanged(EventArgs.Empty);
        }
      }
    }

    bool m_want_return_in_panel;
    /// <summary>
    /// Gets or sets whether to handle the ENTER key inside the control for other input normally passed to the default button in panel.
    /// </summary>
    [DefaultValue(true)]
    public bool WantReturnInPanel
    {
      get => m_want_return_in_panel;
      set
      {
        if (SetProperty(value, ref m_want_return_in_panel))
        {
          OnWantReturnInPanelChanged(EventArgs.Empty);
        }
      }
    }

    #endregion

    #region INumericUpDown

    /// <summary>
    /// Minimum value for the entered in text box (default returns double.MinValue))
    /// </summary>
    public double MinValue { get => UnitParsingProvider.MinValue; set { if (UnitParsingProvider.MinValue == value) return; UnitParsingProvider.MinValue = value; OnMinValueChanged(EventArgs.Empty); } }

    /// <summary>
    /// Maximum value for the entered in text box (default returns double.MaxValue)
    /// </summary>
    public double MaxValue { get => UnitParsingProvider.MaxValue; set { if (UnitParsingProvider.MaxValue == value) return; UnitParsingProvider.MaxValue = value; OnMaxValueChanged(EventArgs.Empty); } }

    /// <summary>
    /// Gets or sets the number of decimal places to display.
    /// </summary>
    public int DecimalPlaces { get => UnitParsingProvider.DecimalPlaces; set { if (UnitParsingProvider.DecimalPlaces == value) return; UnitParsingProvider.DecimalPlaces = value; OnDecimalPlacesChanged(EventArgs.Empty); } }

    /// <summary>
    /// Gets or sets the maximum number of decimal places allowed in the UI
    /// </summary>
    public int MaximumDecimalPlaces
    {
      get => UnitParsingProvider.MaximumDecimalPlaces;
      set
      {
        if (UnitParsingProvider.MaximumDecimalPlaces == value) return;
        UnitParsingProvider.MaximumDecimalPlaces = value;
        OnMaximumDecimalPlacesChanged(EventArgs.Empty);
      }
    }

    #endregion

    #endregion

    #region Events

    /// <summary>
    /// Single gate for the change events; OnMinValueChanged, OnMaxValueChanged and both decimal
    /// place raisers do not consult it.
    /// </summary>
    bool EventsAllowed() => !m_disable_changed_events;

    /// <summary>
    /// Occurs when HideAlternateTextWhenValueChanges changes
    /// </summary>
    public event EventHandler<EventArgs> HideAlternateTextWhenValueChangesChanged;

    protected virtual void OnHideLabelWhenValueChangesChanged(EventArgs e)
    {
      if (!EventsAllowed()) return;

      HideAlternateTextWhenValueChangesChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the alternate text changes
    /// </summary>
    public event EventHandler<EventArgs> AlternateTextChanged;

    protected virtual void OnAlternateTextChanged(EventArgs e)
    {
      if (!EventsAllowed()) return;

      AlternateTextChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the prefix changes
    /// </summary>
    public event EventHandler<EventArgs> PrefixChanged;

    /// <summary>
    /// Occurs when the suffix changes
    /// </summary>
    public event EventHandler<EventArgs> SuffixChanged;

    protected virtual void OnPrefixChanged(EventArgs e)
    {
      if (!EventsAllowed()) return;

      PrefixChanged?.Invoke(this, e);
    }

    protected virtual void OnSuffixChanged(EventArgs e)
    {
      if (!EventsAllowed()) return;

      SuffixChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the increment changes
    /// </summary>
    public event EventHandler<EventArgs> IncrementChanged;

    protected virtual void OnIncrementChanged(EventArgs e)
    {
      if (!EventsAllowed()) return;

      IncrementChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when WantReturn changes
    /// </summary>
    public event EventHandler<EventArgs> WantReturnChanged;


    protected virtual void OnWantReturnChanged(EventArgs e)
    {
      if (!EventsAllowed()) return;

      WantReturnChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when WantReturnInPanel changes
    /// </summary>
    public event EventHandler<EventArgs> WantReturnInPanelChanged;

    protected virtual void OnWantReturnInPanelChanged(EventArgs e)
    {
      if (!EventsAllowed()) return;

      WantReturnInPanelChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the value changes
    /// </summary>
    public event EventHandler<EventArgs> ValueChanged;

    protected void OnValueChanged(NumericUpDownWithUnitParsingEventArgs e)
    {
      // Directions are refreshed even while events are suppressed; the dirty flag is cleared only
      // past the gate, so a suppressed report stays pending for the next commit.
      UpdateValidDirection();
      if (!EventsAllowed()) return;
      m_value_dirty = false;
      OnPropertyChanged(nameof(Value));
      ValueChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the minimum value changes.
    /// </summary>
    public event EventHandler<EventArgs> MinValueChanged;

    protected virtual void OnMinValueChanged(EventArgs e)
    {
      // A limit change can open or close a stepper direction, so directions are recomputed before
      // listeners run.
      UpdateValidDirection();
      OnPropertyChanged(nameof(MinValue));

      MinValueChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the maximum value changes.
    /// </summary>
    public event EventHandler<EventArgs> MaxValueChanged;

    protected virtual void OnMaxValueChanged(EventArgs e)
    {
      UpdateValidDirection();
      OnPropertyChanged(nameof(MaxValue));
      MaxValueChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the number of decimal places changes.
    /// </summary>
    public event EventHandler<EventArgs> DecimalPlacesChanged;

    protected virtual void OnDecimalPlacesChanged(EventArgs e)
    {
      OnPropertyChanged(nameof(DecimalPlaces));
      DecimalPlacesChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the maximum number of decimal places changes.
    /// </summary>
    public event EventHandler<EventArgs> MaximumDecimalPlacesChanged;

    protected virtual void OnMaximumDecimalPlacesChanged(EventArgs e)
    {
      OnPropertyChanged(nameof(MaximumDecimalPlaces));
      MaximumDecimalPlacesChanged?.Invoke(this, e);
    }

    #endregion
  }
}
