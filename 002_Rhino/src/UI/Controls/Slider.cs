/*
 * Wraps a custom-drawn slider control in a one-row Eto table layout and re-exposes its look,
 * values and range as properties, raising PropertyChanged for value changes and for the
 * interaction events the inner control reports. Most setters store a flag locally, push it to the
 * inner GenericSliderDraw and then redraw or resize. When a settings name is given, precision and
 * decimals are read from and written to plug-in persistent settings, and so are min and max where
 * range crossing is allowed; -1 means nothing is stored. Assigned values can widen the range
 * through SetMinMax, which remembers the first range it sees as the initial range and only lets
 * the bounds move beyond it in the allowed directions. A range dialog, opened through a
 * notification from the inner control, lets the user edit the range, increment and decimals and
 * saves them.
 */
namespace Rhino.UI.Controls
{
    using Eto.Drawing;
    using Eto.Forms;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class Slider : TableLayout, INotifyPropertyChanged
    {
        /// <summary>
        /// Plug-in id passed to PersistentSettings.FromPlugInId in Settings, so every stored slider
        /// value lives under that plug-in's settings tree.
        /// </summary>
        private Guid m_rhino_ui_plugin_uuid = new Guid("a6f26df9-1ffd-4cf3-b1ec-a11a28a40892");
        private bool m_bNewUIStyle = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Chains to the two-argument constructor first, so m_slider already exists when the stored
        /// precision is applied to its Increment. A null settings name is treated as empty, and an
        /// empty name turns off all persistence in this class.
        /// </summary>
        public Slider(string settingsName, Control parent, bool usePercentageSign)
            : this(parent, usePercentageSign)
        {
            m_setting_name = settingsName ?? string.Empty;

            if (!m_setting_name.Equals(string.Empty))
            {
                int precision = GetPrecisionSettings(m_setting_name);
                // GetPrecisionSettings returns -1 when nothing is stored, and in that case the
                // inner control keeps its own increment.
                if (precision != -1)
                {
                    m_slider.Increment = precision;
                }
            }
        }

        /// <summary>
        /// When true, OnPropertyChanged drops every event. It is only set through
        /// NotificationSuppressor, which restores the previous value on dispose.
        /// </summary>
        private bool bStopListeners;

        private readonly GenericSliderDraw m_slider;

        /// <summary>
        /// Current range as last applied by SetMinMax; it starts at 0..100 in the main constructor.
        /// </summary>
        double m_min;
        double m_max;
        /// <summary>
        /// False until SetMinMax first runs, or again after code clears it on purpose; the next
        /// SetMinMax then records its bounds as m_initial_min and m_initial_max.
        /// </summary>
        bool m_bInitialRangeSet;
        double m_initial_min;
        double m_initial_max;
        bool m_bDrawArrows;
        bool m_bDrawTextLabels;
        bool m_bDrawTextOnTop;
        bool m_bDrawEndLines;
        /// <summary>
        /// Checked by the value setters before they change the range. The inner control switches it
        /// through the "UpdateRange" and "DoNotUpdateRange" notifications handled in ValueChanged.
        /// </summary>
        bool m_bUpdateRange;
        /// <summary>
        /// These flags mirror what was pushed to m_slider, and the matching getters read them back
        /// from here rather than from the inner control.
        /// </summary>
        bool m_bMultipleValues = false;
        bool m_bDrawNumberUnderPoint;
        bool m_bAllowValuesToCross = true;
        bool m_bAllowValuesToCrossRange = false;
        bool m_bAllowValuesToCrossMaxRange = false;
        bool m_bAllowValuesToCrossMinRange = false;
        bool m_bDrawEndLinesUp;

        /// <summary>
        /// Main constructor: it sets the default flags, creates the inner control with this wrapper
        /// as its owner, copies the flags into it, sizes it and places it in the first table row.
        /// The handler is attached last, so the setup assignments are not routed through
        /// ValueChanged.
        /// </summary>
        public Slider(Control parent, bool usePercentageSign)
        {
            m_bInitialRangeSet = false;
            m_bUpdateRange = true;
            m_bDrawArrows = true;
            m_bDrawNumberUnderPoint = true;
            m_bDrawTextOnTop = false;
            m_bDrawEndLines = false;
            m_bDrawTextLabels = false;
            m_min = 0;
            m_max = 100;

            m_slider = new GenericSliderDraw(parent, this, usePercentageSign);
            {
                m_slider.MultipleValues = m_bMultipleValues;
                m_slider.AllowValuesToCross = m_bAllowValuesToCross;
                m_slider.DrawArrows = m_bDrawArrows;
                m_slider.DrawNumberUnderPoint = m_bDrawNumberUnderPoint;
                m_slider.DrawTextOnTop = m_bDrawTextOnTop;
                // The inner control uses inverted "Dont" flags, so each local flag is negated when
                // copied.
                m_slider.DontDrawEndLines = !m_bDrawEndLines;
                m_slider.DontDrawTextLabels = !m_bDrawTextLabels;
                SetSize();
            };
            TableRow row1 = new TableRow(m_slider);
            Rows.Add(row1);
            // Adds an empty row after the slider row.
            Rows.Add(null);
            m_slider.PropertyChanged += new PropertyChangedEventHandler(ValueChanged);
        }

        public Slider(Control parent)
            : this(parent, true)
        {
        }

        public Slider(Control parent, bool usePercentageSign, string text1, string text2)
            : this(parent, usePercentageSign)
        {
            m_slider.Text1 = text1;
            m_slider.Text2 = text2;
        }

        public Slider(string settingsName, Control parent, bool usePercentageSign, string text1, string text2)
            : this(settingsName, parent, usePercentageSign)
        {
            m_slider.Text1 = text1;
            m_slider.Text2 = text2;
        }

        private string m_title = "";
        private string m_setting_name = "";
        private TextAlignment m_title_text_alignement = TextAlignment.Center;
        private Font m_title_font = SystemFonts.Default();

        private bool m_show_settings = true;

        #region Eto

        /// <summary>
        /// The requested height goes to the inner control first, and the base height is then copied
        /// back from it, so the layout and the control report the same height.
        /// </summary>
        public override int Height
        {
            get => base.Height;
            set
            {
                m_slider.Height = value;
                base.Height = m_slider.Height;
            }
        }
        /// <summary>
        /// Only the setter is overridden, so the getter is the inherited one; the value is applied
        /// to both the layout and the inner control.
        /// </summary>
        public override bool Enabled
        {
            set 
            { 
              base.Enabled = value;
              m_slider.Enabled = value;
            }
        }

        public string AlternateText
        {
            get { return m_slider.AlternateText; } 
            set { m_slider.AlternateText = value; }
        }

        public Color MarkerPointColor1 
        {
            get { return m_slider.MarkerPointColor1; }
            set 
            { 
                m_slider.MarkerPointColor1 = value;
                m_slider.Invalidate();
            }
             
        }

        public Color MarkerPointColor2 
        {
            get { return m_slider.MarkerPointColor2; }
            set
            {
                m_slider.MarkerPointColor2 = value;
                m_slider.Invalidate();
            }
        }

        public bool DrawNumberUnderPoint
        {
            get { return m_bDrawNumberUnderPoint; }
            set 
            {
                m_bDrawNumberUnderPoint = value;
                m_slider.DrawNumberUnderPoint = value;
            }
        }
        public bool DrawArrows
        {
            get { return m_bDrawArrows; }
            set 
            {
                m_bDrawArrows = value;
                m_slider.DrawArrows = value;
                SetSize();
            }
        }
        public bool DrawTextOnTop
        {
            get { return m_bDrawTextOnTop; }
            set 
            {
                m_bDrawTextOnTop = value;
                m_slider.DrawTextOnTop = value;
                SetSize();
            }
        }
        public bool DrawTextLabels
        {
            get { return m_bDrawTextLabels; }
            set 
            {
                m_bDrawTextLabels = value;
                m_slider.DontDrawTextLabels = !value;
                SetSize();
            }
        }

        /// <summary>
        /// Turning end lines on or off also turns arrows off through the DrawArrows property, which
        /// recalculates the size as well.
        /// </summary>
        public bool DrawEndLines
        {
            get { return m_bDrawEndLines; }
            set 
            {
                m_bDrawEndLines = value;
                m_slider.DontDrawEndLines = !value;
                DrawArrows = false;
            }
        }

        public bool MultipleValues
        {
            get { return m_bMultipleValues; }
            set
            {
                m_bMultipleValues = value;
                m_slider.MultipleValues = value;
            }
        }

        /// <summary>
        /// Sets the combined flag and both directional flags together, on this wrapper and on the
        /// inner control. The directional setters below change only their own flag and leave this
        /// combined getter unchanged.
        /// </summary>
        public bool AllowValuesToCrossRange
        {
            get { return m_bAllowValuesToCrossRange; }
            set
            {
                m_bAllowValuesToCrossRange = value;
                m_bAllowValuesToCrossMaxRange = value;
                m_bAllowValuesToCrossMinRange = value;

                m_slider.AllowValuesToCrossRange = value;
                m_slider.AllowValuesToCrossMaxRange = value;
                m_slider.AllowValuesToCrossMinRange = value;

                // Crossing flags affect the height chosen by SetSize, so the size is recomputed
                // here.
                SetSize();
            }
        }

        public bool AllowValuesToCrossMaxRange
        {
            get { return m_bAllowValuesToCrossMaxRange; }
            set
            {
                m_bAllowValuesToCrossMaxRange = value;
                m_slider.AllowValuesToCrossMaxRange = value;
                SetSize();
            }
        }

        public bool AllowValuesToCrossMinRange
        {
            get { return m_bAllowValuesToCrossMinRange; }
            set
            {
                m_bAllowValuesToCrossMinRange = value;
                m_slider.AllowValuesToCrossMinRange = value;
                SetSize();
            }
        }
        public bool AllowValuesToCross
        {
            get { return m_bAllowValuesToCross; }
            set
            {
                m_bAllowValuesToCross = value;
                m_slider.AllowValuesToCross = value;
            }
        }

        /// <summary>
        /// Last value resolved by ResolveDecimals, clamped to 15. The Decimals getter reads the
        /// inner control instead, which receives this value.
        /// </summary>
        private int m_decimals = 2;
        /// <summary>
        /// The setter only records the requested value; ResolveDecimals decides the effective one,
        /// which can differ when FixedDecimals is off and a settings name has a stored value.
        /// </summary>
        public int Decimals
        {
            get { return m_slider.Decimals; }
            set
            {
                m_requested_decimals = value;
                ResolveDecimals();
            }
        }

        /// <summary>
        /// Computes the effective decimals from the requested value, FixedDecimals and the store,
        /// and pushes it to the inner control. It is called again whenever FixedDecimals or
        /// ShowSettings changes, so the result follows the latest mode.
        /// </summary>
        private void ResolveDecimals()
        {
            // Nothing to resolve until a decimals value has been requested.
            if (!m_requested_decimals.HasValue)
            {
                return;
            }

            // Example: a request of 4 with a settings name whose stored Decimals is 2 gives 2.
            // With nothing stored (-1), 4 is saved and used. With FixedDecimals on, 4 is used and
            // the store is not touched.
            int value = m_requested_decimals.Value;

            if (FixedDecimals)
            {
                // Fixed decimals bypass the settings store.
                m_slider.InitialDecimalsSet = false;
            }
            else if (!m_setting_name.Equals(string.Empty))
            {
                // Default mode with a settings key: persisted decimals.
                int stored = GetDecimalSettings(m_setting_name);
                if (stored == -1)
                {
                    stored = value;
                    SetDecimalSettings(m_setting_name, stored);
                }
                value = stored;
            }

            m_decimals = value;
            // 15 is the most digits Math.Round accepts, and the Value1 and Value2 getters round
            // with this value through Decimals.
            if (m_decimals > 15) { m_decimals = 15; }
            m_slider.Decimals = m_decimals;
        }

        /// <summary>
        /// The getter rounds the inner control's value to the current Decimals, so it never returns
        /// null. The setter treats null as "varies": the value is left as it is and no
        /// PropertyChanged is raised.
        /// </summary>
        public double? Value1
        {
            get
            {
                return Math.Round(m_slider.Value1, Decimals);
            }
            set
            {

                if (value.HasValue)
                {
                    // With two values that may not cross, a Value1 above Value2 is rejected.
                    // Listeners are still notified, and reading Value1 returns the unchanged
                    // value.
                    if ((!AllowValuesToCross) && MultipleValues && (m_slider.Value2 < value.Value))
                    {
                        OnPropertyChanged(nameof(Value1));
                        return;
                    }

                    // Only the first non-null assignment can grow the range here. Clearing
                    // m_bInitialRangeSet makes SetMinMax record the new bounds as the initial
                    // range. Example: with a range of 0..100 and a first value of 300,
                    // SetMinMax(0, 600) runs and the range becomes 0..600.
                    if (!m_value_set_first_time)
                    {
                        if ((value.Value > m_max) && (value.HasValue))
                        {
                            m_bInitialRangeSet = false;
                            SetMinMax(m_min, ((double)value) * 2.0);
                        }
                        else
                        {
                            // Example: with m_min at 0 and a first value of -10, the requested
                            // minimum is -20.
                            if ((value.Value < m_min) && (value.HasValue))
                            {
                                m_bInitialRangeSet = false;
                                SetMinMax(((double)value) * 2.0, m_max);
                            }
                        }
                        m_value_set_first_time = true;
                    }

                    if (MultipleValues)
                    {
                        if (AllowValuesToCrossRange)
                        {
                            // In two-value mode the range is set to Value1..Value2 itself;
                            // SetMinMax ignores the call unless Value2 is greater.
                            if (m_bUpdateRange)
                            {
                                SetMinMax(value.Value, Value2.Value);
                            }
                        }
                    }
                    else
                    {
                        if (AllowValuesToCrossRange)
                        {
                            if (m_bUpdateRange)
                            {
                                // In single-value mode the range may grow or shrink around the new
                                // value; see CheckMinMaxRangesAndAdjust.
                                CheckMinMaxRangesAndAdjust(value);
                            }
                        }
                    }

                    double d = value.Value;

                    if (DynamicDecimals)
                    {
                        // On a little-endian machine, byte 2 of the flags word from
                        // decimal.GetBits is the decimal scale, that is the number of digits after
                        // the point as the decimal holds them. Example: 2.5 becomes 25 with scale
                        // 1, so the curve point shows 1 decimal.
                        int bits = BitConverter.GetBytes(decimal.GetBits((decimal)d)[3])[2];
                        m_slider.SetCurvePointDecimals(bits);
                    }

                    m_slider.Value1 = d;
                    // Marks the control as holding a single known value, replacing any earlier
                    // "varies" state.
                    SetVaries(false, d);

                    OnPropertyChanged(nameof(Value1));
                }
                else
                {
                    SetVaries(true);
                }
            }
        }

        /// <summary>
        /// Mirrors Value1 for the second marker. The getter is rounded in the same way, and null
        /// only sets the "varies" state.
        /// </summary>
        public double? Value2
        {
            get
            {
                return Math.Round(m_slider.Value2, Decimals);
            }
            set
            {
                if (value.HasValue)
                {
                    // A Value2 below Value1 is rejected when values may not cross, with the same
                    // notification as in the Value1 setter.
                    if ((!AllowValuesToCross) && MultipleValues && (m_slider.Value1 > value.Value))
                    {
                        OnPropertyChanged(nameof(Value2));
                        return;
                    }

                    if ((MultipleValues) && (AllowValuesToCrossRange))
                    {
                        if (m_bUpdateRange)
                        {
                            // Requests the range Value1..2×Value2. Example: with Value1 at 10 and
                            // a new Value2 of 40, the request is 10..80, and SetMinMax then limits
                            // it to what the crossing flags allow.
                            SetMinMax(Value1.Value, ((double)value) * 2.0);
                        }
                    }

                    m_slider.Value2 = (double)value;
                    SetVaries(false, (double)value);

                    OnPropertyChanged(nameof(Value2));
                }
                else
                {
                    SetVaries(true);
                }
            }
        }

        /// <summary>
        /// Applies a range with these rules: stored min and max replace the arguments only for
        /// directions whose crossing is allowed, and -1.0 means nothing is stored. Bounds may only
        /// move outward past the initial range, in allowed directions, and otherwise fall back to
        /// it. A request with max not greater than min changes nothing, although the first such
        /// call still records it as the initial range.
        /// </summary>
        public void SetMinMax(double min, double max)
        {
            double newmin = -1.0;
            if (m_bAllowValuesToCrossMinRange)
            {
               newmin = GetMinSettings(m_setting_name);
            }
            if (newmin != -1.0)
            {
                min = newmin;
            }

            double newmax = -1.0;
            if (m_bAllowValuesToCrossMaxRange)
            {
                newmax = GetMaxSettings(m_setting_name);
            }
            if (newmax != -1.0)
            {
                max = newmax;
            }

            // The first range seen after a reset becomes the fallback for every later call.
            if (!m_bInitialRangeSet)
            {
                m_initial_max = max;
                m_initial_min = min;
                m_bInitialRangeSet = true;
            }

            // Example: with an initial range of 0..100 and max crossing allowed, SetMinMax(0, 250)
            // gives 0..250 and SetMinMax(0, 50) gives 0..100, since 50 is below the initial max.
            // With max crossing off, both give 0..100.
            if (max > min)
            {
                if ((min <= m_initial_min) && (m_bAllowValuesToCrossMinRange))
                {
                    m_min = min;
                }
                else
                {
                    m_min = m_initial_min;
                }

                if ((max >= m_initial_max) && (m_bAllowValuesToCrossMaxRange))
                {
                    m_max = max;
                }
                else
                {
                    m_max = m_initial_max;
                }


                m_slider.SetMinMax(m_min, m_max);
                m_slider.Invalidate();
            }
        }

        /// <summary>
        /// Forwards to the inner control, which shows either the given value or a "varies" state.
        /// The one-argument overload passes 0.0 as the value.
        /// </summary>
        public void SetVaries(bool varies, double value)
        {
            m_slider.SetVaries(varies, value);
        }

        public void SetVaries(bool varies)
        {
            m_slider.SetVaries(varies, 0.0);
        }

        #endregion

        #region Style and Colors

        /// <summary>
        /// Each style property below reads through to the inner control and redraws it after a
        /// change; nothing is cached in this wrapper.
        /// </summary>
        public bool DrawBarColor
        {
            get { return m_slider.DrawBarColor; }
            set
            {
                m_slider.DrawBarColor = value;
                m_slider.Invalidate();
            }
        }

        public double? CornerRadius 
        {
            get { return m_slider.CornerRadius; }
            set
            {
                m_slider.CornerRadius = value;
                m_slider.Invalidate();
            }
        }

        public double? BorderWidth
        {
            get { return m_slider.BorderWidth; }
            set
            {
                m_slider.BorderWidth = value;
                m_slider.Invalidate();
            }
        }

        public double? BarHeight
        {
            get { return m_slider.BarHeight; }
            set
            {
                m_slider.BarHeight = value;
                m_slider.Invalidate();
            }
        }

        public double? MarkerMinWidth
        {
            get { return m_slider.MarkerMinWidth; }
            set
            {
                m_slider.MarkerMinWidth = value;
                m_slider.Invalidate();
            }
        }

        public Font ValueFont
        {
            get { return m_slider.ValueFont; }
            set
            {
                m_slider.ValueFont = value;
                m_slider.Invalidate();
            }
        }

        public Font LabelFont
        {
            get { return m_slider.LabelFont; }
            set
            {
                m_slider.LabelFont = value;
                m_slider.Invalidate();
            }
        }

        public Color? BarColor
        {
            get { return m_slider.BarColor;}
            set
            {
                m_slider.BarColor = value;
                m_slider.Invalidate();
            }
        }

        public Color? MarkerColor
        {
            get { return m_slider.MarkerColor; }
            set
            {
                m_slider.MarkerColor = value;
                m_slider.Invalidate();
            }
        }

        public Color? MarkerBorderColor
        {
            get { return m_slider.MarkerBorderColor; }
            set
            {
                m_slider.MarkerBorderColor = value;
                m_slider.Invalidate();
            }
        }

        public Color? BorderColor
        {
            get { return m_slider.BorderColor; }
            set
            {
                m_slider.BorderColor = value;
                m_slider.Invalidate();
            }
        }

        public Color? BorderHoverColor
        {
            get { return m_slider.BorderHoverColor; }
            set
            {
                m_slider.BorderHoverColor = value;
                m_slider.Invalidate();
            }
        }

        public Color? TextColor
        {
            get { return m_slider.TextColor; }
            set
            {
                m_slider.TextColor = value;
                m_slider.Invalidate();
            }
        }

        #endregion

        #region Internal

        // Set value1 without raising PropertyChanged.
        internal void SetValue1Silently(double? value)
        {
            // The Value1 setter still runs its range and varies logic in full; only this wrapper's
            // PropertyChanged events are dropped.
            using (SuppressNotifications())
            {
                Value1 = value;
            }
        }

        // Set value2 without raising PropertyChanged.
        internal void SetValue2Silently(double? value)
        {
            using (SuppressNotifications())
            {
                Value2 = value;
            }
        }

        // Disposable guard that sets bStopListeners = true on entry and
        // restores the prior value on dispose, so nested suppressions
        // compose without an inner block re-enabling notifies for an
        // outer block that is still active.
        internal IDisposable SuppressNotifications()
        {
            return new NotificationSuppressor(this);
        }

        private sealed class NotificationSuppressor : IDisposable
        {
            private Slider m_owner;
            private readonly bool m_was_stopped;

            public NotificationSuppressor(Slider owner)
            {
                m_owner = owner;
                m_was_stopped = owner.bStopListeners;
                owner.bStopListeners = true;
            }

            /// <summary>
            /// After the first call the owner reference is cleared, so a second Dispose does
            /// nothing and cannot restore the flag again.
            /// </summary>
            public void Dispose()
            {
                if (m_owner == null) { return; }
                m_owner.bStopListeners = m_was_stopped;
                m_owner = null;
            }
        }

        internal double Max
        {
            get { return m_slider.Max; }
        }

        internal double Min
        {
            get { return m_slider.Min; }
        }

        /// <summary>
        /// A stored precision for the settings name wins over the assigned value. When nothing is
        /// stored, the assigned value is saved and used, so later loads get it from the store.
        /// </summary>
        internal int Increment
        {
            set
            {
                int val = value;

                if (!m_setting_name.Equals(string.Empty))
                {
                    val = GetPrecisionSettings(m_setting_name);
                    if (val == -1)
                    {
                        val = value;
                        SetPrecisionSettings(m_setting_name, value);
                    }
                }

                m_slider.Increment = val;
            }
        }

        /// <summary>
        /// Showing the range labels needs the taller size, so SetSize runs after the flag changes.
        /// </summary>
        private bool m_display_range = false;
        internal bool DisplayRange
        {
            set 
            {
                m_display_range = value;
                m_slider.DisplayRange = value;
                SetSize();
            }
        }

        private bool m_bAllowValuesToCrossMaxRangeWhenManuallyEntered;
        internal bool AllowValuesToCrossMaxRangeWhenManuallyEntered
        {
            get { return m_bAllowValuesToCrossMaxRangeWhenManuallyEntered; }
            set
            {
                m_bAllowValuesToCrossMaxRangeWhenManuallyEntered = value;
                m_slider.AllowValuesToCrossMaxRangeWhenManuallyEntered = value;
            }
        }

        private bool m_bAllowValuesToCrossMinRangeWhenManuallyEntered;
        internal bool AllowValuesToCrossMinRangeWhenManuallyEntered
        {
            get { return m_bAllowValuesToCrossMinRangeWhenManuallyEntered; }
            set
            {
                m_bAllowValuesToCrossMinRangeWhenManuallyEntered = value;
                m_slider.AllowValuesToCrossMinRangeWhenManuallyEntered = value;
            }
        }

        /// <summary>
        /// Clearing m_bInitialRangeSet makes these bounds the new initial range. Value1 is then
        /// assigned through its full setter, with this wrapper's notifications suppressed for the
        /// whole block.
        /// </summary>
        internal void ResetMinMax(double min, double max, double value)
        {
            using (SuppressNotifications())
            {
                m_bInitialRangeSet = false;
                SetMinMax(min, max);
                Value1 = value;
            }
        }

        internal void ResetMinMax(double min, double max)
        {
            // Suppress notifications for the whole cascade; the values are
            // announced once below.
            using (SuppressNotifications())
            {
                // Values are read from the inner control directly, so the unrounded values are
                // clamped and no Value1 or Value2 setter logic runs during the reset.
                double v1 = m_slider.Value1;
                double v2 = m_slider.Value2;

                // Treat invalid values as unset - fall back to the
                // caller-supplied bounds.
                if (!RhinoMath.IsValidDouble(v1)) { v1 = min; }
                if (!RhinoMath.IsValidDouble(v2)) { v2 = max; }

                // Example: with new bounds 0..10, v1 = 12 and v2 = 15 both clamp to 10.
                v1 = Math.Max(min, Math.Min(max, v1));
                v2 = Math.Max(min, Math.Min(max, v2));

                // Multi-value sliders with AllowValuesToCross=false must keep
                // v1 <= v2 after a range change. Clamping each value
                // independently can invert the pair; swap if so.
                if (m_bMultipleValues && !m_bAllowValuesToCross && v2 < v1)
                {
                    double tmp = v2; v2 = v1; v1 = tmp;
                }

                // Marks values as already set, so a later first assignment in the Value1 setter
                // cannot widen this range again.
                m_value_set_first_time = true;
                m_bInitialRangeSet = false;
                SetMinMax(min, max);
                m_slider.Value1 = v1;
                if (m_bMultipleValues) { m_slider.Value2 = v2; }
            }
            // Raised after the suppressor is disposed, so listeners get exactly one event per
            // value. Inside an outer suppression block these are still dropped, because the inner
            // guard restores the outer state.
            OnPropertyChanged(nameof(Value1));
            OnPropertyChanged(nameof(Value2));
        }

        #endregion

        #region Slider Features



        /// <summary>
        /// When on, each Value1 assignment sets the curve point's decimal count from the digits of
        /// the assigned number.
        /// </summary>
        private bool m_dynamic_deciamls = false;
        internal bool DynamicDecimals
        {
            get { return m_dynamic_deciamls; }
            set {m_dynamic_deciamls = value;}
        }

        internal bool Varies
        {
            get { return m_slider.GetVaries(); }
        }

        /// <summary>
        /// Like DrawEndLines, this also switches arrows off through DrawArrows.
        /// </summary>
        internal bool DrawEndLinesUp
        {
            get { return m_bDrawEndLinesUp; }
            set 
            {
                m_bDrawEndLinesUp = value;
                m_slider.DrawEndLinesUp = value;
                DrawArrows = false;
            }
        }

        internal bool NewUIStyle
        {
            get { return m_bNewUIStyle; }
            set
            {
                m_bNewUIStyle = value;
                m_slider.NewUIStyle = value;
            }
        }

        internal string MarkerText
        {
            set { m_slider.MarkerText = value; }
        }

        internal bool BallMarker
        {
            set { m_slider.BallMarker = value; }
        }

        internal string Title
        {
            set { m_title = value; m_slider.Title = value; }
            get { return m_title; }
        }

        internal TextAlignment TitleTextalignement
        {
            set { m_title_text_alignement = value;  m_slider.TitleTextalignement = value; }
            get { return m_title_text_alignement; }
        }

        internal Font TitleFont
        {
            set { m_title_font = value; m_slider.TitleFont = value; }
            get { return m_title_font; }
        }

        internal bool UpdateRange
        {
            set { m_bUpdateRange = value; }
        }

        bool m_value_set_first_time = false;

        /// <summary>
        /// Hiding settings makes decimals fixed on the inner control, but only while FixedDecimals
        /// has never been assigned; after that assignment, ShowSettings only controls whether the
        /// range dialog can open.
        /// </summary>
        internal bool  ShowSettings
        {
            get { return m_show_settings; }
            set
            {
                m_show_settings = value;
                if (!m_fixed_decimals.HasValue)
                {
                    m_slider.FixedDecimals = !value;
                    ResolveDecimals();
                }
            }
        }

        /// <summary>
        /// Null until FixedDecimals is assigned; ShowSettings uses this to know whether it may
        /// drive the fixed mode.
        /// </summary>
        private bool? m_fixed_decimals;
        private int? m_requested_decimals;

        /// <summary>
        /// Assigning FixedDecimals records the choice, applies it to the inner control, and
        /// re-resolves decimals, so switching to fixed drops the stored value and uses the
        /// requested one.
        /// </summary>
        internal bool FixedDecimals
        {
            get { return m_slider.FixedDecimals; }
            set
            {
                m_fixed_decimals = value;
                m_slider.FixedDecimals = value;
                ResolveDecimals();
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Single-value range adjustment. Values beyond the current range extend it to twice the
        /// value. A value back inside the initial range restores it. A value between the initial
        /// and current bounds pulls the bound in to twice the value. Example: with an initial range
        /// of 0..100 and max crossing allowed, 150 gives 0..300, then 120 gives 0..240, then 50
        /// gives 0..100.
        /// </summary>
        internal void CheckMinMaxRangesAndAdjust(double? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            if ((value > m_max) && (value.HasValue))
            {
                SetMinMax(m_min, ((double)value)*2.0);
            }
            else
            {
                if ((value < m_min) && (value.HasValue))
                {
                    SetMinMax(((double)value) * 2.0, m_max);
                }
                else
                {
                    if ((value >= m_initial_min) && (value <= m_initial_max))
                    {
                        SetMinMax(m_initial_min, m_initial_max);
                    }
                    else
                    {
                        if ((value > m_initial_max) && (value < m_max))
                        {
                            SetMinMax(m_min, ((double)value) * 2.0);
                        }
                        else
                        {
                            if ((value < m_initial_min) && (value > m_min))
                            {
                                SetMinMax(((double)value) * 2.0, m_max);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes notifications from the inner control by property name. Interaction events are
        /// forwarded under the same name. Value changes are assigned back through this wrapper's
        /// setters, so range adjustment, varies state and notification all apply. Range-update
        /// toggles only change a flag, and "ShowDialog" opens the range dialog. Any other name is
        /// ignored.
        /// </summary>
        private void ValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.CompareTo("MouseStopped") == 0)
            {
                OnPropertyChanged("MouseStopped");
                return;
            }

            if (e.PropertyName.CompareTo("OnEndChanged") == 0)
            {
                OnPropertyChanged("OnEndChanged");
                return;
            }

            if (e.PropertyName.CompareTo("OnBeginChange") == 0)
            {
                OnPropertyChanged("OnBeginChange");
                return;
            }

            if (e.PropertyName.CompareTo("OnChanging") == 0)
            {
                OnPropertyChanged("OnChanging");
                return;
            }

            if (e.PropertyName.CompareTo("Value1") == 0)
            {
                Value1 = m_slider.Value1;
                return;
            }

            if (e.PropertyName.CompareTo("Value2") == 0)
            {
                Value2 = m_slider.Value2;
                return;
            }

            // Pressing Enter in the value editor assigns both values. Value1 goes first, so its
            // range change is in place before Value2 is checked against it.
            if (e.PropertyName.CompareTo("ValueEnterKey") == 0)
            {
                Value1 = m_slider.Value1;
                Value2 = m_slider.Value2;
                return;
            }

            if (e.PropertyName.CompareTo("UpdateRange") == 0)
            {
                m_bUpdateRange = true;
                return;
            }

            if (e.PropertyName.CompareTo("DoNotUpdateRange") == 0)
            {
                m_bUpdateRange = false;
                return;
            }

            if (e.PropertyName.CompareTo("ShowDialog") == 0)
            {
                ShowRangeChangeDialog();
                return;
            }
        }

        /// <summary>
        /// The height is 17 on macOS and 18 elsewhere, and 28 when any crossing flag, text labels,
        /// top text or range display needs the extra room. The width is always 50. The null check
        /// skips the resize while the inner control has not been created.
        /// </summary>
        private void SetSize()
        {
            Size size = new Size(50, Rhino.Runtime.HostUtils.RunningOnOSX ? 17 : 18);
            if ((m_bAllowValuesToCrossMaxRange) || (m_bAllowValuesToCrossMinRange) || (m_bDrawTextLabels) || (DrawTextOnTop) || (m_display_range))
            {
                size = new Size(50,28);
            }

            if (m_slider != null)
            {
                m_slider.Size = size;
            }
        }

        private void OnRangeChangedClick(object sender, EventArgs e)
        {
            ShowRangeChangeDialog();
        }

        /// <summary>
        /// Does nothing when ShowSettings is off. Otherwise it opens a modal range editor, seeded
        /// with the current range, decimals, increment and crossing flags and placed under the
        /// marker. On OK it validates the input, saves what the settings name and flags allow, and
        /// applies the new range, value, increment and decimals.
        /// </summary>
        private void ShowRangeChangeDialog()
        {
            if (!m_show_settings)
                return;

            RangeDialog rangeDlg = new RangeDialog(m_slider.Min, m_slider.Max, 
                m_slider.Decimals, m_slider.Increment, AllowValuesToCrossMinRange, AllowValuesToCrossMaxRange);
            {
                rangeDlg.Location = (Point)PointToScreen(new PointF(m_slider.Rect.Left, m_slider.MarkerRect.Bottom));
                double? value1 = Value1;

                rangeDlg.Topmost = true;
                bool res = rangeDlg.ShowModal(Rhino.UI.RhinoEtoApp.MainWindow);
                if (res)
                {
                    if (rangeDlg.Min > rangeDlg.Max)
                    {
                        MessageBox.Show(Rhino.UI.Localization.LocalizeString("Min range cannot be greater than max range!", 2725), MessageBoxType.Information);
                        return;
                    }

                    // The current value is clamped into the new range. Example: a value of 80 with
                    // a new range of 0..50 becomes 50.
                    if ((value1 < rangeDlg.Min) || (value1 > rangeDlg.Max))
                    {
                        if (value1 < rangeDlg.Min)
                        {
                            value1 = rangeDlg.Min;
                        }
                        else
                        {
                            if(value1 > rangeDlg.Max)
                            {
                                value1 = rangeDlg.Max;
                            }  
                        }
                    }

                    if (!m_setting_name.Equals(string.Empty))
                    {
                        SetPrecisionSettings(m_setting_name, rangeDlg.Increment); 
                    }

                    m_slider.Increment = rangeDlg.Increment;

                    if (!m_setting_name.Equals(string.Empty))
                    {
                        // Min and max are saved only for directions whose crossing is allowed,
                        // matching the directions in which SetMinMax reads them back.
                        if (m_bAllowValuesToCrossMinRange)
                        {
                            SetMinSettings(m_setting_name, rangeDlg.Min);
                        }
                        if (m_bAllowValuesToCrossMaxRange)
                        {
                            SetMaxSettings(m_setting_name, rangeDlg.Max);
                        }
                    }

                    // The bounds taken from the dialog follow the crossing flags; a bound that may
                    // not cross keeps its current value. With no crossing allowed, the range and
                    // value are left unchanged.
                    if (AllowValuesToCrossRange)
                    {
                        ResetMinMax(rangeDlg.Min, rangeDlg.Max, value1.Value);
                    }
                    else
                    {
                        if (AllowValuesToCrossMaxRange)
                        {
                            ResetMinMax(this.Min, rangeDlg.Max, value1.Value);
                        }
                        else
                        {
                            if (AllowValuesToCrossMinRange)
                            {
                                ResetMinMax(rangeDlg.Min, this.Max, value1.Value);
                            }
                        }
                    }


                    if (rangeDlg.Decimals != Decimals)
                    {
                        if (!m_setting_name.Equals(string.Empty))
                        {
                            // Saved before Decimals is assigned, because ResolveDecimals prefers a
                            // stored value; saving first makes the new dialog value the one that
                            // takes effect.
                            SetDecimalSettings(m_setting_name, rangeDlg.Decimals);
                        }
                        m_slider.InitialDecimalsSet = false;
                        Decimals = rangeDlg.Decimals;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Every PropertyChanged raised by this wrapper passes through here, so the suppression
        /// guard covers all of them. The setters pass their names explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string memberName = null)
        {
            if (bStopListeners) { return; }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
        }

        #region PersistentSettings

        /// <summary>
        /// Returns the node Settings/Slider/&lt;key&gt;/&lt;item&gt; under the plug-in's persistent
        /// settings, marking each level hidden from the user interface. The accessors below store
        /// their value under the same key name inside the item node.
        /// </summary>
        public PersistentSettings Settings(string key, string item)
        {
            PersistentSettings ps = PersistentSettings.FromPlugInId(m_rhino_ui_plugin_uuid).AddChild("Settings");
            ps.HiddenFromUserInterface = true;

            PersistentSettings sliders = ps.AddChild("Slider");
            sliders.HiddenFromUserInterface = true;
           
            PersistentSettings slider = sliders.AddChild(key);
            slider.HiddenFromUserInterface = true;
            
            PersistentSettings item_settings = slider.AddChild(item);
            item_settings.HiddenFromUserInterface = true;

            return item_settings;
        }

        private void SetPrecisionSettings(string key, int precision)
        {
            Settings(key, "Precision").SetInteger(key, precision);
        }

        public int GetPrecisionSettings(string key)
        {
            // Returns -1 when no precision is stored; the constructor and Increment treat that as
            // "not set".
            return Settings(key, "Precision").GetInteger(key, -1);
        }
        private void SetDecimalSettings(string key, int decimals)
        {
            Settings(key, "Decimals").SetInteger(key, decimals);
        }

        private int GetDecimalSettings(string key)
        {
            return Settings(key, "Decimals").GetInteger(key, -1);
        }

        private void SetMinSettings(string key, double min)
        {
            Settings(key, "Min").SetDouble(key, min);
        }
        private double GetMinSettings(string key)
        {
            // Returns -1.0 when nothing is stored, and SetMinMax treats that as having no stored
            // bound, so a stored value of exactly -1.0 is not applied.
            return Settings(key, "Min").GetDouble(key, -1.0);
        }
        private void SetMaxSettings(string key, double max)
        {
            Settings(key, "Max").SetDouble(key, max);
        }
        private double GetMaxSettings(string key)
        {
            // Returns -1.0 when nothing is stored, with the same meaning for SetMinMax as the
            // minimum.
            return Settings(key, "Max").GetDouble(key, -1.0);
        }

        #endregion
    }
}
