/*
 * Draws a one- or two-marker slider and turns mouse, wheel, keyboard and typed input into values
 * inside a numeric range. Each marker is a SliderCurvePoint whose X is a percentage, usually 0 to
 * 100, of the span from m_min to m_max. Value1 and Value2 convert between that percentage and the
 * user value. DrawControl paints either a rounded bar with value boxes (new style) or a thin line
 * with pointers and number tags (old style), and stores geometry that the input handlers read:
 * m_rect, m_rect_width, m_slider_ofset_x and m_marker_bounds. Hit testing and pixel conversion
 * therefore rely on an earlier paint. Changes go out through PropertyChanged as tags, usually
 * "OnBeginChange", then the point Id, then "OnEndChanged"; a single click is committed by a
 * half-second timer so that a double click can cancel it and open a text popup instead.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;

using Color = Eto.Drawing.Color;
using FormattedTextAlignment = Eto.Drawing.FormattedTextAlignment;
using FormattedTextTrimming = Eto.Drawing.FormattedTextTrimming;
using FormattedTextWrapMode = Eto.Drawing.FormattedTextWrapMode;

namespace Rhino.UI.Controls
{
    /// <summary>
    /// Observers get string tags through PropertyChanged, not only property names: "ShowDialog",
    /// "DoNotUpdateRange", "UpdateRange", "MouseStopped", "OnChanging", "OnBeginChange",
    /// "OnEndChanged", and the Id of the point that moved.
    /// </summary>
    internal class GenericSliderDraw : Drawable, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Write-only. Setting it to false lets the next Decimals assignment record a new baseline
        /// in initial_decimals, which SetCurvePointDecimals and GetTextBoxText use as the lowest
        /// decimal count.
        /// </summary>
        public bool InitialDecimalsSet
        {
            set
            {
                initial_decimals_set = value;
            }
        }

        /// <summary>
        /// The bar rectangle from the last new-style paint. It stays empty until DrawControl has
        /// run in that style.
        /// </summary>
        public RectangleF Rect
        {
            get
            {
                return m_rect;
            }
        }

        /// <summary>
        /// Bounds of the first marker from the last new-style paint. OnMouseDown, OnMouseMove and
        /// OnTimerStopFunction test the pointer against it to tell a grab on the marker from a
        /// click on the bar.
        /// </summary>
        public RectangleF MarkerRect
        {
            get { return m_marker_bounds; }
        }

        public double Min
        {
            get
            {
                return m_min;
            }
        }

        public double Max
        {
            get
            {
                return m_max;
            }
        }

        /// <summary>
        /// Passes the range only to the Value1 point and repaints. m_min, m_max and the second
        /// point are not touched, so Value1 and Value2 still convert with the old range.
        /// </summary>
        public void SetMinMaxKeepValue(double min, double max)
        {
            m_curve_point.SetMinMaxKeepValue(min, max);
            Invalidate();
        }

        /// <summary>
        /// Static helper so GetNeededHeight can measure text without a Graphics object.
        /// </summary>
        public static SizeF MeasureString(Font font, string s)
        {
            return font.MeasureString(s);
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            // In the old style the control is never left shorter than GetNeededHeight. A request
            // for 10 px when 33 px are needed ends at 33. In the new style DrawControl sizes the
            // control itself.
            set
            {
                base.Height = value;
                if (!m_bNewUIStyle)
                {
                    int needed_height = GetNeededHeight();
                    if (needed_height > Height)
                        base.Height = needed_height;
                }
            }
        }

        /// <summary>
        /// Old style only: under-point numbers add height, so the same grow-only height check as in
        /// Height runs after the flag changes.
        /// </summary>
        public bool DrawNumberUnderPoint
        {
            get
            {
                return m_bDrawNumberUnderPoint;
            }
            set
            {
                m_bDrawNumberUnderPoint = value;
                if (!m_bNewUIStyle)
                {
                    int needed_height = GetNeededHeight();
                    if (needed_height > Height)
                        base.Height = needed_height;
                }
            }
        }

        /// <summary>
        /// Old style only. When true, the end tick lines are replaced by arrow heads, drawn only on
        /// the ends whose AllowValuesToCrossMin/MaxRange flag is set.
        /// </summary>
        public bool DrawArrows
        {
            get
            {
                return m_bDrawArrows;
            }
            set
            {
                m_bDrawArrows = value;
            }
        }

        /// <summary>
        /// Old style: places the line below the labels instead of beside them. Like
        /// DrawNumberUnderPoint, it can make the control taller.
        /// </summary>
        public bool DrawTextOnTop
        {
            get
            {
                return m_bDrawTextOnTop;
            }
            set
            {
                m_bDrawTextOnTop = value;
                if (!m_bNewUIStyle)
                {
                    int needed_height = GetNeededHeight();
                    if (needed_height > Height)
                        base.Height = needed_height;
                }
            }
        }

        /// <summary>
        /// In the new style with no title, hiding the labels (and DisplayRange off) makes
        /// DrawControl shrink the control to the bar height plus both borders and center the bar
        /// vertically.
        /// </summary>
        public bool DontDrawTextLabels
        {
            get
            {
                return m_bDontDrawTextLabels;
            }
            set
            {
                m_bDontDrawTextLabels = value;
            }
        }

        /// <summary>
        /// Old style only. It is ignored while DrawArrows is set, because arrows take the place of
        /// end lines.
        /// </summary>
        public bool DontDrawEndLines
        {
            get
            {
                return m_bDontDrawEndLines;
            }
            set
            {
                m_bDontDrawEndLines = value;
            }
        }

        /// <summary>
        /// Flips the old-style end ticks so they run up from the line instead of down.
        /// </summary>
        public bool DrawEndLinesUp
        {
            get
            {
                return m_bDrawEndLinesUp;
            }
            set
            {
                m_bDrawEndLinesUp = value;
            }
        }

        /// <summary>
        /// New style: the first marker is drawn 15 px wide and filled with the highlight color, and
        /// neither marker shows value text.
        /// </summary>
        public bool BallMarker
        {
            set { m_ball_marker = value; }
        }

        /// <summary>
        /// A non-empty value replaces the first marker's number and sets its width to the text
        /// width plus 5, even below the 35 px default.
        /// </summary>
        public string MarkerText
        {
            set { m_marker_text = value; }
        }

        private string m_marker_text = string.Empty;

        /// <summary>
        /// New-style marker widths. marker_width is reset at every paint to MarkerMinWidth or 35
        /// and then grown to fit its text. marker_width2 is reset only when MarkerMinWidth has a
        /// value, so otherwise it keeps the widest width reached so far.
        /// </summary>
        float marker_width = 35;
        float marker_width2 = 35;

        /// <summary>
        /// Baseline decimal count. Typed values with fewer decimals fall back to it, and only
        /// counts at or above it are adopted.
        /// </summary>
        int initial_decimals = 2;

        /// <summary>
        /// Switching style rebuilds the fonts because the number font (and the title font on macOS)
        /// is sized differently in each style.
        /// </summary>
        public bool NewUIStyle
        {
            get
            {
                return m_bNewUIStyle;
            }
            set
            {
                m_bNewUIStyle = value;
                UpdateFonts();
            }
        }

        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
            }
        }

        /// <summary>
        /// Read only by the new-style title drawing, where it maps to a FormattedTextAlignment. Any
        /// alignment other than Left or Right draws centered.
        /// </summary>
        public TextAlignment TitleTextalignement
        {
            get
            {
                return m_title_text_alignement;
            }
            set
            {
                m_title_text_alignement = value;
            }
        }

        public Font TitleFont
        {
            get
            {
                return m_title_font;
            }
            set
            {
                m_title_font = value;
            }
        }

        public bool DrawBarColor
        {
            get
            {
                return m_draw_bar_color;
            }
            set
            {
                m_draw_bar_color = value;
            }
        }

        /// <summary>
        /// New-style appearance overrides. Null means defaults in DrawControl: radius 4, border 1,
        /// bar height 18 (17 on macOS) and marker width 35. Set values are floored at 0 or 1.
        /// </summary>
        public double? CornerRadius { get; set; }
        public double? BorderWidth { get; set; }
        public double? BarHeight { get; set; }
        public double? MarkerMinWidth { get; set; }
        /// <summary>
        /// ValueFont falls back to m_number_font. LabelFont falls back to m_title_font for end
        /// labels and to m_font for range labels.
        /// </summary>
        public Font ValueFont { get; set; }
        public Font LabelFont { get; set; }
        /// <summary>
        /// Explicit colors still pass through StyleColor, so they fade to 40% alpha while the
        /// control is disabled.
        /// </summary>
        public Color? BarColor { get; set; }
        public Color? MarkerColor { get; set; }
        public Color? MarkerBorderColor { get; set; }
        public Color? BorderColor { get; set; }
        public Color? BorderHoverColor { get; set; }
        public Color? TextColor { get; set; }
        /// <summary>
        /// The value is capped at 15 because Math.Round, used for Value1 and for typed values,
        /// accepts at most 15 digits. The first assignment also becomes the baseline in
        /// initial_decimals unless InitialDecimalsSet was set first.
        /// </summary>
        public int Decimals
        {
            get 
            {
                return m_decimals;
            }
            set 
            {
                m_decimals = value; 
                // Example: 20 is stored as 15. Negative values are not clamped here.
                if(m_decimals>15)
                {
                    m_decimals = 15;
                }
                m_curve_point.Decimals = m_decimals;
                m_curve_point2.Decimals = m_decimals;

                // Only the first assignment after construction, or after InitialDecimalsSet =
                // false, moves the baseline. The percentage constructor uses that assignment to
                // record a baseline of 0.
                if(!initial_decimals_set)
                {
                    initial_decimals = m_decimals;
                    initial_decimals_set = true;
                }
            }
        }

        /// <summary>
        /// When true, SetCurvePointDecimals and GetTextBoxText keep the decimal count, and typed
        /// values are rounded to m_decimals.
        /// </summary>
        public bool FixedDecimals { get; set; }
        /// <summary>
        /// Text shown in the old style in place of the number tags while the control is in the
        /// varies state.
        /// </summary>
        public string AlternateText
        {
            get{ return m_AlternateText; }
            set { m_AlternateText = value;}
        }
        /// <summary>
        /// DrawColor is copied too, because hover handling resets DrawColor to BaseColor and
        /// painting uses DrawColor, so the new color shows at once.
        /// </summary>
        public Color MarkerPointColor1
        {
            get
            {
                return m_curve_point.BaseColor;
            }
            set
            {
                m_curve_point.BaseColor = value;
                m_curve_point.DrawColor = m_curve_point.BaseColor;
            }
        }

        public Color MarkerPointColor2
        {
            get
            {
                return m_curve_point2.BaseColor;
            }
            set
            {
                m_curve_point2.BaseColor = value;
                m_curve_point2.DrawColor = m_curve_point2.BaseColor;
            }
        }

        /// <summary>
        /// Turns on the second point. TopCurvePoint then returns whichever point was picked last
        /// instead of always Value1, and new-style drawing skips the progress fill.
        /// </summary>
        public bool MultipleValues
        {
            get
            {
                return m_bMultipleValues;
            }
            set
            {
                m_bMultipleValues = value;
            }
        }

        /// <summary>
        /// With MultipleValues, false makes CheckIfCrosses reject any move that would pass the
        /// other point.
        /// </summary>
        public bool AllowValuesToCross
        {
            get
            {
                return m_bAllowValuesToCross;
            }
            set
            {
                m_bAllowValuesToCross = value;
            }
        }

        /// <summary>
        /// Chooses the drag branch in OnMouseMove that checks the min/max crossing flags one by one
        /// and records m_range_drag_offset when a drag goes past 100.
        /// </summary>
        public bool AllowValuesToCrossRange
        {
            get
            {
                return m_bAllowValuesToCrossRange;
            }
            set
            {
                m_bAllowValuesToCrossRange = value;
            }
        }

        /// <summary>
        /// Lets dragging or the wheel push X above 100 (beyond m_max). An arrow is drawn at the
        /// right end to show it.
        /// </summary>
        public bool AllowValuesToCrossMaxRange
        {
            get
            {
                return m_bAllowValuesToCrossMaxRange;
            }
            set
            {
                m_bAllowValuesToCrossMaxRange = value;
            }
        }

        public bool AllowValuesToCrossMinRange
        {
            get
            {
                return m_bAllowValuesToCrossMinRange;
            }
            set
            {
                m_bAllowValuesToCrossMinRange = value;
            }
        }

        /// <summary>
        /// Applies only to values typed in the popup. GetTextBoxText then widens the range instead
        /// of clamping.
        /// </summary>
        public bool AllowValuesToCrossMaxRangeWhenManuallyEntered
        {
            get
            {
                return m_bAllowValuesToCrossMaxRangeWhenManuallyEnetered;
            }
            set
            {
                m_bAllowValuesToCrossMaxRangeWhenManuallyEnetered = value;
            }
        }

        public bool AllowValuesToCrossMinRangeWhenManuallyEntered
        {
            get { return m_bAllowValuesToCrossMinRangeWhenManuallyEnetered; }
            set { m_bAllowValuesToCrossMinRangeWhenManuallyEnetered = value; }
        }

        /// <summary>
        /// New style: m_min and m_max are drawn as numbers above the two ends of the bar, and the
        /// bar moves below them.
        /// </summary>
        public bool DisplayRange
        {
            set { m_display_range = value; }
        }

        /// <summary>
        /// -1 means unset. Otherwise it is the number of digits CalculateSnapValue rounds to and
        /// the digits of the range labels, and any value other than -1 turns on snapping while
        /// dragging.
        /// </summary>
        public int Increment
        {
            get { return m_increment; }
            set { m_increment = value; }
        }

        

        public bool DrawUpdatedRangePositionDuringDrag
        {
            get { return m_bDrawUpdatedRangePositionDuringDrag; }
            set { m_bDrawUpdatedRangePositionDuringDrag = value; }
        }

        /// <summary>
        /// Maps percentage to value: with min 10, max 50 and X 25 the result is 40 × 0.25 + 10 =
        /// 20. Unlike Value1 the result is not rounded.
        /// </summary>
        public double Value2
        {
            get
            {
                return ((m_max - m_min) * (m_curve_point2.X /100)) + m_min;

            }
            set
            {
                // Inverse mapping: 20 becomes (20 − 10) / 40 × 100 = 25. When min equals max the
                // division by zero gives infinity or NaN. A change raises PropertyChanged named
                // "Value2".
                double value2 = ((value - m_min) / (m_max - m_min)) * 100;

                if (m_curve_point2.X.Equals(value2) == false)
                {
                    m_curve_point2.X = value2;
                    OnPropertyChanged();

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Same mapping as Value2, but rounded to m_decimals. With min 0, max 1, X 33.333 and 2
        /// decimals the result is 0.33.
        /// </summary>
        public double Value1
        {
            get
            {
                // Math.Round with m_decimals is the reason Decimals is capped at 15.
                return Math.Round(((m_max - m_min) * (m_curve_point.X /100)) + m_min, m_decimals);

            }
            set
            {
                double value1 = ((value - m_min) / (m_max - m_min)) * 100;

                if (m_curve_point.X.Equals(value1) == false)
                {
                    m_curve_point.X = value1;
                    OnPropertyChanged();

                    Invalidate();
                }
            }
        }

        #endregion

        #region Backing Variables

        /// <summary>
        /// -1 sentinel: no increment set.
        /// </summary>
        int m_increment = -1;
        int m_decimals = 2;

        /// <summary>
        /// Horizontal pixels the pointer must move from the press point before OnMouseMove marks
        /// the gesture as a drag.
        /// </summary>
        readonly float m_drag_offset = 4.0f;
        string m_AlternateText = Localization.LocalizeString("varies", 770);

        bool m_bNewUIStyle = true;

        string m_title = "";
        TextAlignment m_title_text_alignement = TextAlignment.Center;
        Font m_title_font = SystemFonts.Default();

        bool m_draw_bar_color = true;
        /// <summary>
        /// A press inside this rectangle raises "ShowDialog" before any other mouse-down handling.
        /// </summary>
        RectangleF m_gear_rect = RectangleF.Empty;

        #endregion

        /// <summary>
        /// The point that input moves. In single-value mode it is always m_curve_point. With two
        /// values it is whichever point was last picked by click, double click or swap.
        /// </summary>
        public SliderCurvePoint TopCurvePoint()
        {
            if (!m_bMultipleValues)
            {
                return m_curve_point;
            }
            else
            {
                return m_top_curve_point;
            }
        }
        /// <summary>
        /// The other point. Until a swap it is m_curve_point, so in single-value mode it is the
        /// same object that TopCurvePoint returns.
        /// </summary>
        public SliderCurvePoint NextCurvePoint()
        {
            return m_next_curve_point;
        }

        /// <summary>
        /// Sets the value range and rebuilds the end labels. The very first call adopts min and max
        /// even if max is not above min; later calls are applied only when max &gt; min.
        /// </summary>
        public void SetMinMax(double min, double max)
        {
            // The first call also gives the next point the range while keeping its value.
            if (m_bInitialRangeSet == false)
            {
                m_max = max;
                m_min = min;
                TopCurvePoint().min = m_min;
                TopCurvePoint().max = m_max;
                if (MultipleValues)
                {
                    NextCurvePoint().SetMinMaxKeepValue(m_min, m_max);
                }

                m_bInitialRangeSet = true;
            }

            // The two checks assign the same values, so together they update the range when either
            // bound differs. The labels are rebuilt on every call with max > min.
            if (max > min)
            {
                if (m_max.Equals(max) == false)
                {
                    m_max = max;
                    m_min = min;
                    TopCurvePoint().min = m_min;
                    TopCurvePoint().max = m_max;
                }
                if (m_min.Equals(min) == false)
                {
                    m_max = max;
                    m_min = min;
                    TopCurvePoint().min = m_min;
                    TopCurvePoint().max = m_max;
                }
                // The second point is given the new range without its value changing.
                if (MultipleValues)
                {
                    NextCurvePoint().SetMinMaxKeepValue(m_min, m_max);
                }

                // Labels show 0 to 4 decimals. Decimals above 4 fall back to whole numbers: with
                // Decimals 6 and max 1.234567 the label reads "1".
                string format = "{0:0}";
                if (Decimals == 1)
                    format = "{0:0.0}";
                else if (Decimals == 2)
                    format = "{0:0.00}";
                else if (Decimals == 3)
                    format = "{0:0.000}";
                else if (Decimals == 4)
                    format = "{0:0.0000}";

                string min_text = string.Format(format, min);
                string max_text = string.Format(format, max);

                if (m_user_percentage_sign == false)
                {
                    Text1 = min_text;
                    Text2 = max_text;
                }
                else
                {
                    // Convert.ToInt32 rounds half to even, so a minimum of 12.5 shows as "12%".
                    Text1 = Convert.ToInt32(min).ToString() + "%";
                    Text2 = Convert.ToInt32(max).ToString() + "%";
                }
            }
        }

        /// <summary>
        /// Write-only label for the left end. An equal value is ignored. In percentage mode a "%"
        /// is appended when the label currently held parses as a number.
        /// </summary>
        public string Text1
        {
            set
            {
                if (m_text1 != value)
                {
                    double d;
                    if (m_user_percentage_sign && double.TryParse(m_text1, out d))
                    {
                        m_text1 = value + "%";
                    }
                    else
                    {
                        m_text1 = value;
                    }
                }
            }
        }
        
        public string Text2
        {
            set
            {
                if (m_text2 != value)
                {
                    double d;
                    if (m_user_percentage_sign && double.TryParse(m_text2, out d))
                    {
                        m_text2 = value + "%";
                    }
                    else
                    {
                        m_text2 = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Changes the displayed decimals of both points, for example after the owner learns how
        /// precise a value is. Does nothing while FixedDecimals is set.
        /// </summary>
        public void SetCurvePointDecimals(int decimals)
        {
            if(FixedDecimals)
            {
                return;
            }

            // At or above the baseline the count is adopted, except in percentage mode. With
            // baseline 2, a call with 4 gives both points 4 decimals.
            if (decimals >= initial_decimals)
            {
                if(m_user_percentage_sign == false)
                {
                    if(decimals != m_curve_point.Decimals || decimals != m_curve_point2.Decimals)
                    {
                        m_decimals = decimals;
                        if (m_decimals > 15)
                        {
                            m_decimals = 15;
                        }
                        m_curve_point.Decimals = m_decimals;
                        m_curve_point2.Decimals = m_decimals;
                    }
                }
            }
            else
            {
                // Below the baseline the count is reset to the baseline: with baseline 2, a call
                // with 1 gives 2.
                m_decimals = initial_decimals;
                if (m_decimals > 15)
                {
                    m_decimals = 15;
                }
                m_curve_point.Decimals = m_decimals;
                m_curve_point2.Decimals = m_decimals;
            }
        }

        bool m_display_range;

        bool m_bDrawArrows;
        bool m_bDrawUpdatedRangePositionDuringDrag;
        bool m_bDrawNumberUnderPoint;
        bool m_bDontDrawTextLabels;
        bool m_bDontDrawEndLines;
        bool m_bDrawTextOnTop;
        bool m_bMultipleValues;
        bool m_bAllowValuesToCross;
        bool m_bAllowValuesToCrossRange;
        bool m_bAllowValuesToCrossMaxRange;
        bool m_bAllowValuesToCrossMinRange;
        bool m_bAllowValuesToCrossMaxRangeWhenManuallyEnetered;
        bool m_bAllowValuesToCrossMinRangeWhenManuallyEnetered;

        /// <summary>
        /// Popup editor opened by a double click. While it is not null, mouse presses are ignored.
        /// OnTextBoxClosed sets it back to null.
        /// </summary>
        TextEditBox m_text_box;
       
        /// <summary>
        /// Set when a press lands on the bar (new style) or the upper four fifths of the control
        /// (old style). OnMouseLeave, a move without the primary button, and the timer commit clear
        /// it.
        /// </summary>
        bool m_mouse_down_on_line = false;
        /// <summary>
        /// True from an accepted press until the release. It blocks wheel input and lets
        /// OnMouseMove treat movement as a drag.
        /// </summary>
        bool m_on_mouse_down;
        /// <summary>
        /// Press position. Moves within _threshold pixels of it in both axes are ignored as jitter.
        /// </summary>
        PointF m_mouse_down_point =  PointF.Empty;

        bool m_bInitialRangeSet;

        /// <summary>
        /// Range of user values. Point X values are percentages of it and can leave 0 to 100 when
        /// crossing the range is allowed.
        /// </summary>
        double m_max;
        double m_min;
        
        string m_text1;
        string m_text2;

        /// <summary>
        /// Fixed at construction. Percentage mode shows whole numbers with "%" and never adopts
        /// more decimals.
        /// </summary>
        readonly bool m_user_percentage_sign;
        private bool m_varies;
        /// <summary>
        /// The Ids "Value1" and "Value2" are used both as change-notification names and by
        /// SwapTopAndNextCurvePoint to tell the points apart.
        /// </summary>
        readonly SliderCurvePoint m_curve_point; 
        readonly SliderCurvePoint m_curve_point2; 
        /// <summary>
        /// Only SwapTopAndNextCurvePoint reassigns these, so they always hold the two points in
        /// some order.
        /// </summary>
        SliderCurvePoint m_top_curve_point;
        SliderCurvePoint m_next_curve_point;

        readonly Control m_parent_control; 
        private bool m_use_highlight_color;
        /// <summary>
        /// Press position used with m_drag_offset: moving more than 4 px left or right of it turns
        /// m_dragging on.
        /// </summary>
        PointF m_drag_point; 
        bool m_dragging; 
        /// <summary>
        /// Set to 100 / value when a drag goes past 100 percent. Old-style drawing uses it to move
        /// the right label inward: at 200 percent the factor is 0.5 and the label moves half the
        /// line width.
        /// </summary>
        float m_range_drag_offset; 
        /// <summary>
        /// Prevents a second AppSettingsChanged subscription if load completes twice without an
        /// unload.
        /// </summary>
        bool m_appsettings_hook; 
        Color m_control_color;

        bool m_bDrawEndLinesUp;

        /// <summary>
        /// Old style: y of the slider line. DrawControl sets it and the marker shape builders read
        /// it.
        /// </summary>
        int m_slider_position_y;
        Font m_font;
        Font m_number_font;

        /// <summary>
        /// m_timer delays the commit of a single click by 0.5 s so a double click can cancel it.
        /// m_mouse_stopped_timer restarts on every move and raises "MouseStopped" after 0.5 s
        /// without movement.
        /// </summary>
        UITimer m_timer;
        UITimer m_mouse_stopped_timer;
        
        /// <summary>
        /// Filled in by new-style painting only. Input code compares pointer positions with them.
        /// </summary>
        RectangleF m_marker_bounds;
        RectangleF m_marker_bounds2;
        RectangleF m_rect;
        bool m_ball_marker = false;

        bool initial_decimals_set = false;
        Image m_gear_img;
        bool bDisposed = false;

        /// <summary>
        /// Ensures each "OnBeginChange" is followed by exactly one "OnEndChanged". Every commit
        /// path checks it before raising the end tag.
        /// </summary>
        bool on_begin_changed_called = false;

        /// <summary>
        /// Distance from the first marker's center to the press point, or 0 when the press was
        /// outside the marker. New-style conversions subtract it so the marker keeps its grab point
        /// while dragged.
        /// </summary>
        float m_drag_start_offset;
        bool m_mouse_down_on_marker = false; 

        
        /// <summary>
        /// The points are created before Decimals is assigned, because the Decimals setter writes
        /// to both of them. Both start at low percentages (0 and 1), with the range 0 to 100 and
        /// the labels "0" and "100" or "0%" and "100%".
        /// </summary>
        public GenericSliderDraw(Control parent, Slider pixelLayout, bool usePercentageSign)
        {
            m_bInitialRangeSet = false;

            // Ids double as change-notification names, so observers see "Value1" or "Value2".
            m_curve_point = new SliderCurvePoint { Id = "Value1" };
            m_curve_point.X = 0;
            m_curve_point.UsePercentage = usePercentageSign;

            m_curve_point2 = new SliderCurvePoint { Id = "Value2" };
            m_curve_point2.X = 1;
            m_curve_point2.UsePercentage = usePercentageSign;

            // The second point starts as the top point. In single-value mode TopCurvePoint ignores
            // this and returns m_curve_point.
            m_top_curve_point = m_curve_point2;
            m_next_curve_point = m_curve_point;


            m_user_percentage_sign = usePercentageSign;
            m_bDrawNumberUnderPoint = true;

            // In percentage mode Decimals = 0 also records 0 as the baseline. In the other mode
            // Decimals keeps its default of 2 and no baseline is recorded yet.
            if (m_user_percentage_sign)
            {
                Decimals = 0;
                m_text1 = "0%";
                m_text2 = "100%";
            }
            else
            {
                m_text1 = "0";
                m_text2 = "100";
            }

            // Copied again here so the points match m_decimals in both modes.
            m_curve_point.Decimals = Decimals;
            m_curve_point2.Decimals = Decimals;

            m_varies = false;

            m_parent_control = parent;

            m_max = 100;
            m_min = 0;

            // Fonts must exist before any paint or GetNeededHeight call.
            UpdateFonts();
            m_timer = new UITimer();

            m_timer.Elapsed += OnTimer;
            m_timer.Interval = 0.5;

            m_mouse_stopped_timer = new UITimer();

            m_mouse_stopped_timer.Elapsed += OnMouseStoppedTimer;
            m_mouse_stopped_timer.Interval = 0.5;

            // The gear image is loaded at 16 × 16.
            m_gear_img = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(ResourceIds.GearWhitePng, new Eto.Drawing.Size(16, 16));

            // Focus is required: OnMouseWheel ignores input unless HasFocus is true.
            CanFocus = true;
        }

        /// <summary>
        /// Builds fonts relative to the system default, each with a minimum size. On Windows with a
        /// 9 pt base, m_font is max(6.5, 7.65) = 7.65 pt and the new-style number font is max(9, 9)
        /// = 9 pt.
        /// </summary>
        void UpdateFonts()
        {
            var baseFont = SystemFonts.Default();
            m_font = ScaledFont(baseFont, HostUtils.RunningOnOSX ? 0.75f : 0.85f, 6.5f);

            if (NewUIStyle)
            {
                m_number_font = ScaledFont(baseFont, HostUtils.RunningOnOSX ? 0.92f : 1.0f, 9f);
                if (HostUtils.RunningOnOSX)
                    m_title_font = ScaledFont(baseFont, 0.85f, 0f);
            }
            else
            {
                m_number_font = ScaledFont(baseFont, HostUtils.RunningOnOSX ? 0.7f : 0.72f, 6.5f);
            }
        }

        /// <summary>
        /// Keeps family, style and decoration and changes only the size: a 12 pt base with ratio
        /// 0.75 and minimum 6.5 gives 9 pt.
        /// </summary>
        static Font ScaledFont(Font baseFont, float ratio, float minSize)
        {
            float size = Math.Max(minSize, baseFont.Size * ratio);
            return new Font(baseFont.Family, size, baseFont.FontStyle, baseFont.FontDecoration);
        }

        /// <summary>
        /// Runs the main constructor first, then replaces its default end labels with the given
        /// texts as they are, without adding "%".
        /// </summary>
        public GenericSliderDraw(Control parent, Slider pixelLayout, string text1, string text2, bool usePercentageSign):this(parent, pixelLayout,usePercentageSign)
        {
            m_text1 = text1;
            m_text2 = text2;
        }

        /// <summary>
        /// The timers are stopped in the finalizer too, so their Elapsed handlers stop firing on a
        /// control that was never disposed.
        /// </summary>
        ~GenericSliderDraw()
        {
            DisposeTimer();
            Dispose(false);
        }

        /// <summary>
        /// Each timer is stopped and its handler detached before disposal, and the field is set to
        /// null, so a second call does nothing.
        /// </summary>
        void DisposeTimer()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer.Elapsed -= OnTimer;
                m_timer.Dispose();
                m_timer = null;
            }

            if (m_mouse_stopped_timer != null)
            {
                m_mouse_stopped_timer.Stop();
                m_mouse_stopped_timer.Elapsed -= OnMouseStoppedTimer;
                m_mouse_stopped_timer.Dispose();
                m_mouse_stopped_timer = null;
            }
        }
        /// <summary>
        /// The bDisposed guard makes repeated Dispose calls, including the one from the finalizer,
        /// run the cleanup once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (bDisposed)
            {
                return;
            }
            
            bDisposed = true;
            
            DisposeTimer();
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every color helper depends on Enabled, so toggling it repaints.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                base.Enabled = value;

                Invalidate();
            }
        }

        /// <summary>
        /// Subscribes to app settings changes on Windows only, where OnAppSettingsChanged acts.
        /// OnUnLoad removes the subscription.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            if (HostUtils.RunningOnWindows && !m_appsettings_hook)
            {
                RhinoApp.AppSettingsChanged += OnAppSettingsChanged;
                m_appsettings_hook = true;
            }
        }

        /// <summary>
        /// The unsubscribe pairs with OnLoadComplete, using the same flag so it happens only after
        /// a subscribe.
        /// </summary>
        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);

            if (HostUtils.RunningOnWindows && m_appsettings_hook)
            {
                RhinoApp.AppSettingsChanged -= OnAppSettingsChanged;

                m_appsettings_hook = false;
            }
        }

        /// <summary>
        /// Repaint so the focus-dependent border and marker outline show.
        /// </summary>
        public override void Focus()
        {
            base.Focus();
            Invalidate();
        }

        /// <summary>
        /// Adds the wheel delta directly to the top point's percentage: X 40 with a delta of 1
        /// becomes 41. Each notch is one step out of 100, whatever the value range.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Ignored while a press is active, so the wheel cannot fight a drag.
            if (m_on_mouse_down)
            {
                return;
            }

            base.OnMouseWheel(e);

            // Without focus the event is not handled and can scroll the parent.
            if(HasFocus == false)
            {
                return;
            }

            // Delta.Height is used without scaling, as a percentage step.
            double delta_y = e.Delta.Height;


            SliderCurvePoint point = TopCurvePoint();
            double value = point.X + delta_y;

            // A step that would pass the other point is dropped entirely, not clamped.
            if(CheckIfCrosses(point, value))
            {
                return;
            }

            // Without the crossing flags the result is clamped: X 99.5 + 1 becomes 100.
            if (value < 0 && m_bAllowValuesToCrossMinRange == false)
            {
                value = 0;
            }
            
            if (value > 100 && m_bAllowValuesToCrossMaxRange == false)
            {
                value = 100;
            }

            // The wheel emits a complete Begin, Id, End sequence per notch, so each step is a
            // separate change for listeners.
            on_begin_changed_called = true;
            OnPropertyChanged("OnBeginChange");

            point.X = value;
            OnPropertyChanged(point.Id);

            if (on_begin_changed_called)
            {
                OnPropertyChanged("OnEndChanged");
                on_begin_changed_called = false;
            }

            e.Handled = true;

            Invalidate();

        }

        /// <summary>
        /// Acts only when no parent control was given. It caches the tab panel background color and
        /// repaints only when that color actually changes.
        /// </summary>
        void OnAppSettingsChanged(object sender, EventArgs e)
        {
            //only update on light/dark theme change
            if (HostUtils.RunningOnWindows && m_parent_control is null)
            {
                var color = TabPanelColors.BackgroundColor;
                if (m_control_color != color)
                {
                    m_control_color = color;
                    Invalidate();
                }


            }
        }

        public static Color EtoPaintCol(PaintColor pc)
        {
            return AppearanceSettings.GetPaintColor(pc).ToEto();
        }

        /// <summary>
        /// macOS uses the system highlight; other platforms use the theme's content highlight.
        /// </summary>
        private Color HighlightColor()
        {
            return HostUtils.RunningOnOSX ? SystemColors.Highlight : ThemeSettings.Content.Highlight;
        }

        private Color BackgroundHighlightColor()
        {
            return new Color(HighlightColor(), 0.1f);
        }

        /// <summary>
        /// Disabled colors keep their hue and fade: an alpha of 1 becomes 0.4.
        /// </summary>
        private Color StyleColor(Color color)
        {
            return Enabled ? color : new Color(color, color.A * 0.4f);
        }

        private Color GetTextColor()
        {
            if (TextColor.HasValue)
                return StyleColor(TextColor.Value);
            return Enabled ? ThemeSettings.Content.Text.Enabled : ThemeSettings.Content.Text.Disabled;
        }

        /// <summary>
        /// Default border is the text color at 40% alpha when focused, 20% when not, and 10% when
        /// disabled.
        /// </summary>
        private Color GetBorderColor()
        {
            if (BorderColor.HasValue)
                return StyleColor(BorderColor.Value);
            return Enabled
                ? (HasFocus ? new Color(ThemeSettings.Content.Text.Enabled, 0.4f) : new Color(ThemeSettings.Content.Text.Enabled, 0.2f))
                : new Color(ThemeSettings.Content.Text.Enabled, 0.1f);
        }

        private Color GetMarkerBorderColor()
        {
            if (MarkerBorderColor.HasValue)
                return StyleColor(MarkerBorderColor.Value);
            return Enabled ? new Color(ThemeSettings.Content.Text.Enabled, 0.6f) : new Color(ThemeSettings.Content.Text.Enabled, 0.2f);
        }

        private Color GetBackgroundColor()
        {
            if (BarColor.HasValue)
                return StyleColor(BarColor.Value);
            return Enabled ? ThemeSettings.Frame.Background : new Color(ThemeSettings.Frame.Background, 0.4f);
        }

        private Color GetMarkerBackground()
        {
            if (MarkerColor.HasValue)
                return StyleColor(MarkerColor.Value);
            return Enabled ? ThemeSettings.Frame.List.Enabled.Background : new Color(ThemeSettings.Frame.Background, 0.4f);
        }

        /// <summary>
        /// Clears hover coloring and the hand-cursor state so the markers paint normally after
        /// focus leaves. Exceptions here are caught and ignored.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            try
            {
                TopCurvePoint().DrawColor = TopCurvePoint().BaseColor;
                NextCurvePoint().DrawColor = NextCurvePoint().BaseColor;
                m_hand_cursor = false;

                Invalidate();
            }
            catch
            {
            }
        }

        public bool GetVaries()
        {
            return m_varies;
        }

        /// <summary>
        /// Nothing happens when the state is unchanged or when two values are shown, so the
        /// "varies" display exists only in single-value mode.
        /// </summary>
        public void SetVaries(bool varies, double value=0)
        {
            if(varies == m_varies)
            {
                return;
            }

            if(MultipleValues)
            {
                return;
            }

            m_varies = varies;

            Invalidate();
        }

        /// <summary>
        /// Old-style height needed to stack a label over the line with a number tag below: label
        /// height + 1 + two number-line heights. A 12 px label and a 10 px number give 33.
        /// Otherwise it returns 0, so callers do not grow.
        /// </summary>
        int GetNeededHeight()
        {
            if (DrawTextOnTop && DrawNumberUnderPoint)
            {
                SizeF size = MeasureString(m_number_font, "1");
                
                return (int)(MeasureString(m_font, m_text1).Height + 1f + ( 2 * size.Height));
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Any exception from DrawControl is caught and dropped, so a failed paint leaves the
        /// control partly drawn instead of ending the UI event.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                DrawControl(e.Graphics);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Pulls a rectangle in so a pen centered on its edge stays inside the control. A 1 px pen
        /// clamps to 0 … Width − 1; a 3 px pen clamps to 1 … Width − 2.
        /// </summary>
        private RectangleF StrokeBounds(RectangleF bounds, float penWidth)
        {
            float inset = (penWidth / 2) - .5f;
            float halfPixel = (penWidth / 2) + .5f;

            return RectangleF.FromSides(Math.Max(bounds.Left, inset),
                Math.Max(bounds.Top, inset),
                Math.Min(bounds.Right, Width - halfPixel),
                Math.Min(bounds.Bottom, Height - halfPixel)
                );
        }

        /// <summary>
        /// Shape for the progress fill. The radius is limited to the width and half the height. A
        /// radius of 0 or less gives a plain rectangle.
        /// </summary>
        private static GraphicsPath LeftRoundedRect(RectangleF bounds, float radius)
        {
            // Only top left and bottom left corners are rounded
            radius = Math.Max(0, Math.Min(radius, Math.Min(bounds.Width, bounds.Height / 2)));
            GraphicsPath path = new GraphicsPath();
            if (radius <= 0)
            {
                path.AddRectangle(bounds);
                return path;
            }
            float size = radius * 2;
            path.AddArc(new RectangleF(bounds.Left, bounds.Top, size, size), 180, 90);
            path.AddLine(bounds.Right, bounds.Top, bounds.Right, bounds.Bottom);
            path.AddArc(new RectangleF(bounds.Left, bounds.Bottom - size, size, size), 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Radius is limited to half the shorter side: a 40 × 18 box keeps a radius of 4 but turns
        /// a requested 20 into 9, a full pill. Arcs go clockwise from the top left, and a radius of
        /// 0 gives a plain rectangle.
        /// </summary>
        private static GraphicsPath RoundedRect(RectangleF bounds, float radius)
        {
            radius = Math.Max(0, Math.Min(radius, Math.Min(bounds.Width, bounds.Height) / 2));
            float size = radius * 2;

            SizeF sizeF = new SizeF(size, size);
            RectangleF arc = new RectangleF(bounds.Location, sizeF);
            GraphicsPath path = new GraphicsPath();

            if (radius <= 0)
            {
                path.AddRectangle(bounds);
                return path;
            }

            path.AddArc(arc, 180, 90);    // top left

            arc.X = bounds.Right - size;
            path.AddArc(arc, 270, 90);    // top right

            arc.Y = bounds.Bottom - size;
            path.AddArc(arc, 0, 90);      // bottom right

            arc.X = bounds.Left;
            path.AddArc(arc, 90, 90);     // bottom left

            path.CloseFigure();
            return path;            
        }

        /// <summary>
        /// Paints either style and, as a side effect, sets the layout fields and sometimes Height.
        /// Hit testing and pixel conversion read these values, so input works from the geometry of
        /// the last paint.
        /// </summary>
        internal void DrawControl(Graphics g)
        {
            if (m_bNewUIStyle)
            {
                // The width is reset from MarkerMinWidth or 35 at every paint, with 1 px as the
                // least, before it is grown to fit text below.
                marker_width = (float)Math.Max(1.0, MarkerMinWidth ?? 35.0);
                if (MarkerMinWidth.HasValue)
                    marker_width2 = marker_width;

                float radius = (float)Math.Max(0.0, CornerRadius ?? 4.0);
                float border_w = (float)Math.Max(0.0, BorderWidth ?? 1.0);
                // An explicit BarHeight (at least 1) is kept. The default is 18 px, or 17 on
                // macOS.
                float bar_h = BarHeight.HasValue
                    ? (float)Math.Max(1.0, BarHeight.Value)
                    : (HostUtils.RunningOnOSX ? 17f : 18f);
                // Only the default height shrinks when the control is too short: a 16 px control
                // with a 1 px border gets a 14 px bar.
                if (!BarHeight.HasValue && Height < bar_h + (2 * border_w))
                    bar_h = Height - (2 * border_w);

                var value_font = ValueFont ?? m_number_font;
                var label_font = LabelFont ?? m_title_font;
                var text_label_font = LabelFont ?? m_font;

                // Caps for marker width and bar height grow with the value font. A 13.5 pt font on
                // Windows gives a ratio of 1.5, so caps of 150 px and 45 px; smaller fonts keep
                // the ratio at 1.
                float baseSize = HostUtils.RunningOnOSX ? 12f : 9f;
                float sizeRatio = Math.Max(1f, value_font.Size / baseSize);
                float bar_vertical_padding = 3;

                // In the varies state both markers read the localized "Varies" text, but sizing
                // below still measures the real numbers.
                string txt_value = m_curve_point.ToString();
                if(m_varies)
                {
                    txt_value = Localization.LocalizeString("Varies", 1247);
                }

                string txt_value2 = m_curve_point2.ToString();
                if (m_varies)
                {
                    txt_value2 = Localization.LocalizeString("Varies", 1247);
                }

                // Real value strings are measured here; txt_varies_size measures the text actually
                // shown.
                SizeF txt_value_size = g.MeasureString(value_font, m_curve_point.ToString());
                SizeF txt_value2_size = g.MeasureString(value_font, m_curve_point2.ToString());

                SizeF txt_text1_size = g.MeasureString(label_font, m_text1);
                SizeF txt_text2_size = g.MeasureString(label_font, m_text2);

                SizeF txt_marker_text_size = g.MeasureString(value_font, m_marker_text);
                SizeF txt_varies_size = g.MeasureString(value_font, txt_value);

                // With no marker text and no ball, the marker grows to fit the value plus 3 px and
                // the bar to fit its height plus 2, within the caps.
                if (m_marker_text.Equals(string.Empty))
                {
                    if (m_ball_marker == false)
                    {
                        if (txt_value_size.Width + 3 > marker_width)
                        {
                            marker_width = txt_value_size.Width + 3;
                            if (marker_width > (100 * sizeRatio))
                                marker_width = (100 * sizeRatio);
                        }
                        if (txt_value_size.Height + 2 > bar_h)
                        {
                            bar_h = txt_value_size.Height + 2;
                            if (bar_h > (30 * sizeRatio))
                                bar_h = (30 * sizeRatio);
                        }
                    }
                }
                else
                {
                    // Marker text overrides the fitted width and replaces the number drawn in the
                    // first marker.
                    marker_width = txt_marker_text_size.Width + 5;
                    txt_value = m_marker_text;
                }

                // The "Varies" text sets the width, overriding any earlier width.
                if (m_varies)
                {
                    marker_width = txt_varies_size.Width + 5;
                }

                // Marker 2 only grows, since marker_width2 is not reset at each paint unless
                // MarkerMinWidth is set.
                if (txt_value2_size.Width + 3 > marker_width2)
                {
                    marker_width2 = txt_value2_size.Width + 3;
                    if (marker_width2 > (100 * sizeRatio))
                        marker_width2 = (100 * sizeRatio);
                }

                // The ball marker has the last word: 15 px whatever the text.
                if(m_ball_marker)
                {
                    marker_width = 15;
                }

                // The bar starts as the full client width with the computed bar height, then is
                // moved down according to title, labels and crossing arrows.
                m_rect = new RectangleF(this.ClientSize);
                m_rect.Height = bar_h;

                if (m_title.Equals(string.Empty))
                {
                    // The bar sits 3 + 5 = 8 px down to leave room for the crossing arrows drawn
                    // above it.
                    if ((m_bAllowValuesToCrossMaxRange || m_bAllowValuesToCrossMinRange) && !m_display_range)
                    {
                        // Keep the bar below the value labels to prevent overlap
                        float minimum_y = bar_vertical_padding + 5;

                        m_rect.Top = minimum_y;
                        m_rect.Bottom = m_rect.Top + bar_h;

                        // The control grows when bar plus borders do not fit. Setting Height
                        // during a paint can trigger another layout and paint.
                        if (minimum_y + m_rect.Height + (border_w * 2f) > Height)
                        {
                            int needed_h = (int)(minimum_y) + (int)(m_rect.Height) + (int)(border_w * 2f);
                            if (Height != needed_h)
                                Height = needed_h;
                        }
                    }
                    else
                    {
                        // Labels or range numbers above the bar: the bar starts 2 px below the
                        // left label's height.
                        if (!m_bDontDrawTextLabels || m_display_range)
                        {
                            float minimum_y = txt_text1_size.Height + 2;

                            m_rect.Top = minimum_y;
                            m_rect.Bottom = m_rect.Top + bar_h;

                            if (minimum_y + m_rect.Height + (border_w * 2f) > Height)
                            {
                                int needed_h = (int)(minimum_y) + (int)(m_rect.Height) + (int)(border_w * 2f);
                                if (Height != needed_h)
                                    Height = needed_h;
                            }
                        }
                        else
                        {
                            // No labels: the control is set to the bar plus both borders (18 + 2 ×
                            // 1 = 20) and the bar is inset by the leftover space split top and
                            // bottom.
                            int needed_height = (int)(bar_h + (border_w * 2f));
                            if (Height != needed_height)
                                Height = needed_height;

                            float center_y = (needed_height - bar_h) / 2f;
                            m_rect.Top = center_y;
                            m_rect.Bottom -= center_y;
                        }
                    }
                }
                else
                {
                    // The bar sits 2 px below the title. On Windows it is one pixel shorter.
                    var title_size = g.MeasureString(m_title_font, m_title);
                    float minimum_y = title_size.Height + 2;

                    m_rect.Top = minimum_y;

                    m_rect.Bottom = m_rect.Top + bar_h;
                    if (HostUtils.RunningOnWindows)
                        m_rect.Height--;

                    if (minimum_y + m_rect.Height + (border_w * 2f) > Height)
                    {
                        int needed_h = (int)(minimum_y) + (int)(m_rect.Height) + (int)(border_w * 2f);
                        if (Height != needed_h)
                            Height = needed_h;
                    }
                }

                // Trimmed by one pixel, or two on Windows, so the right border stroke stays in
                // view.
                m_rect.Width -= 1;
                if (HostUtils.RunningOnWindows)
                    m_rect.Width -= 1;

                // Stored for PixelToPointX and the mouse handlers, which compare pointer positions
                // against this width.
                m_rect_width = m_rect.Width;

                // Travel span for the first marker's left edge: a 200 px bar with a 35 px marker
                // gives 164, so X 50 puts the marker's left edge at 82 px. X is clamped to 0 to
                // 100 for drawing even when the value lies outside.
                float draw_width = m_rect_width - marker_width - 1;
                double x_pos = m_curve_point.X;
                if (x_pos > 100)
                    x_pos = 100;
                if (x_pos < 0)
                    x_pos = 0;
                double drawing_x1 = draw_width * (x_pos / 100.0);

                // The second point uses the same span but is then clamped to its own maximum left
                // edge, based on marker_width2.
                double x_pos2 = m_curve_point2.X;
                if (x_pos2 > 100)
                    x_pos2 = 100;
                if (x_pos2 < 0)
                    x_pos2 = 0;

                double drawing_x2 = draw_width * (x_pos2 / 100.0);

                // The left edge of marker 2 must leave room for its own width inside the bar.
                float max_x_position2 = m_rect_width - marker_width2 - 1;

                if (drawing_x2 > max_x_position2)
                    drawing_x2 = max_x_position2;
                if (drawing_x2 < 0)
                    drawing_x2 = 0;

                // A title replaces the end labels. It is drawn across the full width in the chosen
                // alignment and trimmed with an ellipsis.
                if (!m_title.Equals(string.Empty))
                {
                    SizeF title_size = g.MeasureString(m_title_font, m_title);

                    RectangleF rect = new RectangleF(new PointF(0, 0), new PointF(this.Width, title_size.Height));
                    SolidBrush brush = new SolidBrush(Colors.Black);
                    brush = new SolidBrush(GetTextColor());
                    FormattedTextAlignment textalignment = FormattedTextAlignment.Center;
                    if (m_title_text_alignement == TextAlignment.Center)
                    {
                        textalignment = FormattedTextAlignment.Center;
                    }
                    else if (m_title_text_alignement == TextAlignment.Right)
                    {
                        textalignment = FormattedTextAlignment.Right;
                    }
                    else if (m_title_text_alignement == TextAlignment.Left)
                    {
                        textalignment = FormattedTextAlignment.Left;
                    }

                    g.DrawText(m_title_font, brush, rect, m_title, FormattedTextWrapMode.Character, textalignment, FormattedTextTrimming.WordEllipsis);
                }
                else if (!m_bDontDrawTextLabels)
                {
                    // The end labels sit at the top corners; the right label is placed 2 px in
                    // from the right edge.
                    var brush = new SolidBrush(GetTextColor());
                    RectangleF rect_text = new RectangleF(new PointF(0, 0),
                        new PointF(txt_text1_size.Width, txt_text1_size.Height));
                    g.DrawText(label_font, brush, rect_text, m_text1, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);

                    rect_text = new RectangleF(new PointF(Width - txt_text2_size.Width - 2, 0),
                        new PointF(this.Width, txt_text2_size.Height));
                    g.DrawText(label_font, brush, rect_text, m_text2, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);
                }
                
                // Corner radius is limited to half the smaller of bar height and marker width, so
                // a narrow marker stays rounded.
                radius = Math.Min(radius, Math.Min(m_rect.Height, marker_width) / 2f);

                // The fill runs from the bar's left edge to the first marker's center, only in
                // single-value mode and when not in the varies state.
                if (!m_varies && m_draw_bar_color && !MultipleValues)
                {
                    float progress = (float)drawing_x1 + (marker_width / 2);
                    using (var progressPath = LeftRoundedRect(RectangleF.FromSides(m_rect.Left, m_rect.Top, progress, m_rect.Bottom), radius))
                    {
                        g.FillPath(GetBackgroundColor(), progressPath);
                    }
                }

                // The varies state replaces the bar with a white track and gray "Varies" text; no
                // markers are drawn below.
                if(m_varies)
                {    
                    string varies_string = Localization.LocalizeString("Varies", 1247);

                    SolidBrush brush;
                    using (var trackPath = RoundedRect(m_rect, radius))
                    {
                        g.FillPath(Colors.White, trackPath);
                    }
                    brush = new SolidBrush(Colors.Gray);
                    g.DrawText(value_font, brush, m_rect, varies_string, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);
                }

                // Hovering switches the border to BorderHoverColor or the highlight while enabled.
                if (border_w > 0)
                {
                    using (var borderPath = RoundedRect(StrokeBounds(m_rect, border_w), radius))
                    using (var borderPen = new Pen(m_use_highlight_color && Enabled ? (BorderHoverColor ?? HighlightColor()) : GetBorderColor(), border_w))
                    {
                        g.DrawPath(borderPen, borderPath);
                    }
                }

                if(m_varies == false)
                {
                    float markerRadius = radius;

                    // The stored bounds stop 1 px above the bar bottom. Mouse handlers read them
                    // until the next paint.
                    m_marker_bounds = new RectangleF(
                        new PointF((float)drawing_x1, m_rect.Top),
                        new PointF((float)drawing_x1 + marker_width,
                            m_rect.Bottom - 1)
                        );

                    using(var markerPath = RoundedRect(m_marker_bounds, markerRadius))
                    {
                        if(m_ball_marker)
                        {
                            g.FillPath(HighlightColor(), markerPath);
                        }
                        else
                        {
                            g.FillPath(GetMarkerBackground(), markerPath);
                        }
                    }

                    if (border_w > 0)
                    {
                        using (var markerBorderPath = RoundedRect(StrokeBounds(m_marker_bounds, border_w), markerRadius))
                        using (var markerBorderPen = new Pen(GetMarkerBorderColor(), border_w))
                        {
                            g.DrawPath(markerBorderPen, markerBorderPath);
                        }
                    }

                    // The second marker gets its own bounds but the same fill, border and radius
                    // rules as the first.
                    if(MultipleValues)
                    {
                        m_marker_bounds2 = new RectangleF(
                        new PointF((float)drawing_x2, m_rect.Top),
                        new PointF((float)drawing_x2 + marker_width2,
                            m_rect.Bottom - 1)
                        );

                        using (var markerPath = RoundedRect(m_marker_bounds2, markerRadius))
                        {
                            if (m_ball_marker)
                            {
                                g.FillPath(HighlightColor(), markerPath);
                            }
                            else
                            {
                                g.FillPath(GetMarkerBackground(), markerPath);
                            }
                        }

                        if (border_w > 0)
                        {
                            using (var markerBorderPath = RoundedRect(StrokeBounds(m_marker_bounds2, border_w), markerRadius))
                            using (var markerBorderPen = new Pen(GetMarkerBorderColor(), border_w))
                            {
                                g.DrawPath(markerBorderPen, markerBorderPath);
                            }
                        }
                    }

                    RectangleF rect_text = new RectangleF(
            new PointF((float)drawing_x1, m_rect.Top),
                new PointF((float)drawing_x1 + marker_width,
                            m_rect.Bottom - 1)
                );

                    // Text is centered vertically inside the marker box.
                    rect_text.Top = rect_text.Top + (rect_text.Height - txt_value_size.Height) / 2;
                    var text_drawtext = new SolidBrush(GetTextColor());

                    if (!m_ball_marker)
                    {
                        g.DrawText(value_font, text_drawtext, rect_text, txt_value, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);
                    }


                
                    if (MultipleValues)
                    {
                        RectangleF rect_text2 = new RectangleF(
            new PointF((float)drawing_x2, m_rect.Top),
                new PointF((float)drawing_x2 + marker_width2,
                            m_rect.Bottom - 1)
                );

                        rect_text2.Top = rect_text2.Top + (rect_text2.Height - txt_value2_size.Height) / 2;

                        if (!m_ball_marker)
                        {
                            g.DrawText(value_font, text_drawtext, rect_text2, txt_value2, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);

                        }
                    }
                    
                }

                // Vertical offset of the crossing arrows above the bar: 5 px, or half the range
                // label height plus 1.5 when range numbers are shown.
                float triangle_y = 5;
                
                

                if (m_display_range )
                {
                    triangle_y = g.MeasureString(label_font, m_min.ToString()).Height / 2 + bar_vertical_padding/2;
                }

                float triangle_offset_x = 5;

                // Right-pointing arrow at the bar's right end: a vertical stroke, two diagonals
                // meeting 3 px to the right, and a short shaft to the left.
                if (m_bAllowValuesToCrossMaxRange)
                {
                    float x = m_rect.Right - 5;
                    float y = m_rect.Top - triangle_y;

                    g.DrawLine(Colors.Gray, x, y, x, y - bar_vertical_padding);
                    g.DrawLine(Colors.Gray, x, y, x, y + bar_vertical_padding);
                    g.DrawLine(Colors.Gray, x, y + bar_vertical_padding, x + bar_vertical_padding, y);
                    g.DrawLine(Colors.Gray, x, y - bar_vertical_padding, x + bar_vertical_padding, y);

                    g.DrawLine(Colors.Gray, x, y, x - bar_vertical_padding, y);

                }

                // Mirror image of the right arrow, pointing left from 5 px inside the bar's left
                // edge.
                if (m_bAllowValuesToCrossMinRange)
                {
                    float x = m_rect.Left + 5;
                    float y = m_rect.Top - triangle_y;

                    g.DrawLine(Colors.Gray, x, y, x, y - bar_vertical_padding);
                    g.DrawLine(Colors.Gray, x, y, x, y + bar_vertical_padding);
                    g.DrawLine(Colors.Gray, x, y + bar_vertical_padding, x - bar_vertical_padding, y);
                    g.DrawLine(Colors.Gray, x, y - bar_vertical_padding, x - bar_vertical_padding, y);

                    g.DrawLine(Colors.Gray, x, y, x + bar_vertical_padding, y);
                }

                // Range numbers above the ends move inward by 5 + 3 = 8 px when an arrow is drawn
                // on that side.
                if (m_display_range)
                {
                    float offset_range_left = 0; 
                    float offset_range_right = 0;

                    if(m_bAllowValuesToCrossMaxRange)
                    {
                        offset_range_right = triangle_offset_x + 3;
                    }

                    if (m_bAllowValuesToCrossMinRange)
                    {
                        offset_range_left = triangle_offset_x + 3;
                    }
                    // Rounded to Increment digits when set, otherwise 2: with m_max 12.3456 and no
                    // increment the label is "12.35".
                    int rounding_to = 2;
                    if (Increment != -1)
                    {
                        rounding_to = Increment;
                    }
                    string min = Math.Round(m_min, rounding_to).ToString();
                    string max = Math.Round(m_max, rounding_to).ToString();

                    var min_size = g.MeasureString(label_font, min);
                    var max_size = g.MeasureString(label_font, max);

                    var brush = new SolidBrush(GetTextColor());
                    
                    g.DrawText(text_label_font, brush, m_rect.Left + offset_range_left, m_rect.Top-min_size.Height, min);
                    g.DrawText(text_label_font, brush, m_rect.Right-offset_range_right- max_size.Width, m_rect.Top-min_size.Height, max);
                }
           }
            else
            {
                 Color drawColor = Colors.Gray;

                // A title replaces m_font itself, so labels keep the title font until UpdateFonts
                // runs again.
                if (m_title.Equals(string.Empty) == false)
                {
                    if(m_title_font != null)
                    {
                        m_font = m_title_font;
                    }
                }

                RectangleF rect = new RectangleF(this.ClientSize);

                SizeF actual_font_1 = g.MeasureString(m_font, m_text1);

                SizeF actual_font_2 = g.MeasureString(m_font, m_text2);


                m_fontHeight_text1 = actual_font_1.Height;

                m_slider_ofset_x = actual_font_1.Width;  
                
                
                m_actual_fontWidth_text1 = m_slider_ofset_x;
                m_actual_fontWidth_text2 = actual_font_2.Width;


                // The measured label width is replaced by a fixed 14 px margin, so the line always
                // runs from 7 px to Width − 7.
                m_slider_ofset_x = 14;
                

                // Example: a 200 px wide control gives a 186 px line, which PointToPixelX and
                // PixelToPointX then use.
                m_rect_width = rect.Width - (m_slider_ofset_x/2) - (m_slider_ofset_x / 2);



                Color line_color = drawColor;
                if (m_use_highlight_color)
                {
                    line_color = HighlightColor();
                }

                if (m_use_highlight_color)
                {
                    g.FillRectangle(BackgroundHighlightColor(), rect);
                }

                

                // The line sits half a label height down, at 3 px when there is neither title nor
                // labels on top, or a full label height down when labels are on top.
                m_slider_position_y = (int)(m_fontHeight_text1 / 2);
                if(Title == string.Empty && DrawTextOnTop == false)
                {
                    m_slider_position_y = 3;
                }
                
                if(m_bDrawTextOnTop)
                {
                    m_slider_position_y = (int)(m_fontHeight_text1);
                }
                
                
                // The two half-margins cancel, so this equals m_rect_width; it scales the
                // right-label shift during an over-range drag.
                float slider_width = m_rect_width + (m_slider_ofset_x / 2) - (m_slider_ofset_x / 2);

                Pen backgroundLinePen = new Pen(line_color);

                g.DrawLine(backgroundLinePen, m_slider_ofset_x / 2, m_slider_position_y, m_rect_width + (m_slider_ofset_x / 2), m_slider_position_y);
                
                // End marks are drawn unless they are turned off and no arrows were asked for.
                if (!m_bDontDrawEndLines || m_bDrawArrows)
                {
                    if (!m_bDrawArrows)
                    {
                        float line_offset = m_fontHeight_text1 / 2;
                        if (m_bDrawEndLinesUp)
                        {
                            line_offset = -(m_fontHeight_text1 / 2);
                        }

                        g.DrawLine(line_color,
                            m_slider_ofset_x / 2, m_slider_position_y,
                            m_slider_ofset_x / 2, m_slider_position_y + line_offset);

                        g.DrawLine(line_color,
                        m_rect_width + (m_slider_ofset_x / 2), m_slider_position_y,
                        m_rect_width + (m_slider_ofset_x / 2), m_slider_position_y + line_offset);
                    }
                    else
                    {
                        // The arrows are 2 px diamonds-with-tips at the ends whose crossing flag
                        // is set, matching the new-style arrows in shape.
                        float triangle_offset = 2;
                        if (m_bAllowValuesToCrossMaxRange)
                        {
                            float x = m_rect_width + (m_slider_ofset_x / 2);
                            float y = m_slider_position_y;

                            g.DrawLine(line_color, x, y, x, y - triangle_offset);
                            g.DrawLine(line_color, x, y, x, y + triangle_offset);
                            g.DrawLine(line_color, x, y + triangle_offset, x + triangle_offset, y);
                            g.DrawLine(line_color, x, y - triangle_offset, x + triangle_offset, y);
                        }

                        if (m_bAllowValuesToCrossMinRange)
                        {
                            float x = (m_slider_ofset_x / 2);
                            float y = m_slider_position_y;

                            g.DrawLine(line_color, x, y, x, y - triangle_offset);
                            g.DrawLine(line_color, x, y, x, y + triangle_offset);
                            g.DrawLine(line_color, x, y + triangle_offset, x - triangle_offset, y);
                            g.DrawLine(line_color, x, y - triangle_offset, x - triangle_offset, y);
                        }
                    }
                }

                drawColor = Colors.Gray;

                // With labels beside the line, they share its y; with labels on top they sit at 0.
                float text_height = 0;
                if (m_bDrawTextOnTop == false)
                {
                    text_height = m_slider_position_y;
                }

                if (!m_bDontDrawTextLabels)
                {
                    // During an over-range drag the right label moves left by (1 − factor) ×
                    // width, showing that the right end is no longer the maximum.
                    float label_offset = 0;
                    if (m_range_drag_offset != 0)
                    {
                        label_offset = slider_width - (slider_width * m_range_drag_offset);
                    }
                    var brush = new SolidBrush(GetTextColor());
                    // A label narrower than the 14 px margin is centered on the line end; a wider
                    // one is drawn flush with the control edge.
                    if (m_slider_ofset_x > m_actual_fontWidth_text1)
                    {
                        g.DrawText(m_font, brush, (m_slider_ofset_x / 2) - (m_actual_fontWidth_text1 / 2), text_height, m_text1);
                    }
                    else
                    {
                        g.DrawText(m_font, brush, 1, text_height, m_text1);
                    }

                    if (m_slider_ofset_x > m_actual_fontWidth_text2)
                    {
                        g.DrawText(m_font, brush, m_rect_width + (m_slider_ofset_x / 2) - (m_actual_fontWidth_text2 / 2) - 1 - label_offset,
                        text_height, m_text2);
                    }
                    else
                    {
                        g.DrawText(m_font, brush, m_rect_width + (m_slider_ofset_x / 2) + (m_slider_ofset_x / 2) - m_actual_fontWidth_text2 - 1 - label_offset,
                        text_height, m_text2);
                    }
                }

                if (!m_text1.Equals(string.Empty))
                {
                    float value_offset = m_fontHeight_text1 / 2;
                    if (m_bDrawTextOnTop)
                    {
                        value_offset = 0;
                    }

                    RectangleF rect2 = new RectangleF(0, value_offset, this.Width,
                            m_fontHeight_text1);

                    SolidBrush brush = new SolidBrush(GetTextColor());
                    g.DrawText(m_font, brush, rect2, Title, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);
                }

                // Local half-width of the pointer shapes; it hides the new-style marker_width
                // field inside this branch.
                float marker_width = 6;

                // Sizes stay zero when numbers are hidden, so the pointers are then built with a
                // zero text height.
                SizeF actual_font = default(SizeF);
                float actual_fontHeight_marker = actual_font.Height;

                float actual_fontWidth_marker = actual_font.Width;

                float actual_fontHeight_marker2 = actual_font.Height;

                float actual_fontWidth_marker2 = actual_font.Width;

                // A gray box is drawn behind each number, tinted with the highlight while
                // hovering.
                if (m_bDrawNumberUnderPoint)
                {
                    actual_font = g.MeasureString(m_number_font, m_curve_point.ToString());

                    actual_fontHeight_marker = actual_font.Height;

                    actual_fontWidth_marker = actual_font.Width;

                    PointF[] points = GetPointsForCurvePointBackground(m_curve_point, actual_fontWidth_marker, actual_fontHeight_marker);

                    if (m_use_highlight_color)
                    {
                        g.FillPolygon(drawColor, points);
                        g.FillPolygon(BackgroundHighlightColor(), points);
                    }
                    else
                    {
                        g.FillPolygon(drawColor, points);
                    }

                    if (MultipleValues)
                    {
                        actual_font = g.MeasureString(m_number_font, m_curve_point2.ToString());

                        actual_fontHeight_marker2 = actual_font.Height;

                        actual_fontWidth_marker2 = actual_font.Width;

                        points = GetPointsForCurvePointBackground(m_curve_point2, actual_fontWidth_marker2, actual_fontHeight_marker2);

                        if (m_use_highlight_color)
                        {
                            g.FillPolygon(BackgroundHighlightColor(), points);
                        }
                        else
                        {
                            g.FillPolygon(drawColor, points);
                        }
                    }
                }
                if (m_varies == false)
                {
                    if (m_bDrawNumberUnderPoint)
                    {
                        // The number is centered on the point and kept inside the control: at X 0
                        // it starts at 0, and near the right edge it ends 1 px before Width.
                        float x = (float)PointToPixelX(m_curve_point) - (actual_fontWidth_marker / 2);
                        if (x <= 0)
                        {
                            x = 0;
                        }

                        // Right-edge clamp, so long numbers near 100 remain readable.
                        if (x + actual_fontWidth_marker > Width)
                        {
                            x = Width - actual_fontWidth_marker - 1;
                        }

                        g.DrawText(m_number_font, line_color, x,
                            (m_slider_position_y + (actual_fontHeight_marker / 2)) + 1, m_curve_point.ToString());

                        if (MultipleValues)
                        {
                            x = (float)PointToPixelX(m_curve_point2) - (actual_fontWidth_marker2 / 2);

                            if (x <= 0)
                            {
                                x = 0;
                            }

                            if (x + actual_fontWidth_marker2 > Width)
                            {
                                x = Width - actual_fontWidth_marker2 - 1;
                            }

                            g.DrawText(m_number_font, line_color, x,
                            (m_slider_position_y + (actual_fontHeight_marker2 / 2)) + 1, m_curve_point2.ToString());
                        }
                    }
                }
                else
                {
                    // The varies state shows AlternateText centered under the line instead of
                    // numbers.
                    var brush = new SolidBrush(GetTextColor());
                    RectangleF varies_rect = rect;
                    varies_rect.Top = (m_slider_position_y + (actual_fontHeight_marker / 2)) + 1;
                    varies_rect.Left += 4;
                    g.DrawText(m_number_font, brush, varies_rect, m_AlternateText, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);
                }
                
                 // Both pointers are built from current text heights. The next pointer is painted
                 // first so the top pointer overlaps it.
                 SliderCurvePoint top_point = TopCurvePoint();
                 SliderCurvePoint next_point = NextCurvePoint();

                 actual_font = g.MeasureString(m_number_font, next_point.ToString());

                 actual_fontHeight_marker = actual_font.Height;

                PointF[] curs_next_marker = GetPointsForCurvePoint(next_point, marker_width, actual_fontHeight_marker);

                 actual_font = g.MeasureString(m_number_font, top_point.ToString());

                 actual_fontHeight_marker = actual_font.Height;

                 PointF[] curs_top_marker = GetPointsForCurvePoint(top_point, marker_width, actual_fontHeight_marker);

                // In single-value mode a hovered pointer is painted light blue, or on Windows a
                // half blend of highlight and white; otherwise each point's DrawColor is used.
                if (!MultipleValues)
                {
                    if (m_hand_cursor)
                    {
                        Color hand_cursor_color = Colors.LightBlue;
                        if (HostUtils.RunningOnWindows)
                        {
                            hand_cursor_color = Color.Blend(HighlightColor(), Colors.White, 0.5f);
                        }
                        g.FillPolygon(hand_cursor_color, curs_top_marker);
                    }
                    else
                    {
                        g.FillPolygon(top_point.DrawColor, curs_top_marker);
                    }

                }
                else
                {
                    g.FillPolygon(NextCurvePoint().DrawColor, curs_next_marker);
                    g.FillPolygon(TopCurvePoint().DrawColor, curs_top_marker);
                }

                // With two values the back pointer gets a thin gray outline so it stays visible
                // under the front one.
                if(MultipleValues)
                {
                    Pen pen1 = new Pen(Colors.Gray, 1);
                    g.DrawPolygon(pen1, curs_next_marker);
                }
               
                // The top pointer outline uses the highlight at 1.5 px when focused and enabled,
                // otherwise 1 px in the text color, or highlight while hovering.
                Pen mark_pen;
                if(HasFocus && Enabled)
                {
                    mark_pen = new Pen(HighlightColor(), 1.5f);
                }
                else
                {
                    Color backgroundMarkerPen_color = HostUtils.RunningOnOSX ? Colors.Gray : EtoPaintCol(PaintColor.TextDisabled);
                    backgroundMarkerPen_color = GetTextColor();
                    if (m_use_highlight_color)
                    {
                        backgroundMarkerPen_color = HighlightColor();
                    }
                    mark_pen = new Pen(backgroundMarkerPen_color, 1);
                }
                g.DrawPolygon(mark_pen, curs_top_marker);
            }
        }

        

        /// <summary>
        /// Box behind an old-style number: text width plus 8, centered on the point, from half a
        /// text height to one and a half heights below the line, plus a 1 px gap.
        /// </summary>
        PointF[] GetPointsForCurvePointBackground(SliderCurvePoint point, float fontWidth_marker, float number_fontHeight_marker)
        {
            float border_size = 1;

            // Example: text 20 px wide, line at y 6, text height 10 gives a 28 px box from y 12 to
            // 22.
            fontWidth_marker += 8;
            float text_offset = m_slider_position_y;

            if (m_bDrawTextOnTop)
            {
                text_offset = m_fontHeight_text1;
            }

            float x_offset = (float)PointToPixelX(point);
            if(m_varies)
            {
                x_offset = Width/2;
            }

            // Corners are listed clockwise from the top left for FillPolygon. In the varies state
            // the box is centered in the control.
            return
                new PointF[]
                    {
                        new PointF(x_offset - (fontWidth_marker / 2) , text_offset + number_fontHeight_marker/2
                        + border_size), 
                        new PointF(x_offset + (fontWidth_marker / 2) , text_offset + number_fontHeight_marker/2
                        + border_size),

                        new PointF(x_offset + (fontWidth_marker / 2) , text_offset + number_fontHeight_marker 
                        + number_fontHeight_marker/2 + border_size),
                        new PointF(x_offset - (fontWidth_marker / 2) , text_offset + number_fontHeight_marker 
                        + number_fontHeight_marker / 2
                        + border_size),
                    };
        }

        /// <summary>
        /// Five-point pointer: the tip sits 1 px below the line at the point's x, and the sides
        /// spread ±offset at half a text height.
        /// </summary>
        PointF[] GetPointsForCurvePoint(SliderCurvePoint point, float offset, float number_fontHeight_marker)
        {
            float text_offset = m_slider_position_y;

            if(m_bDrawTextOnTop)
            {
                text_offset = m_fontHeight_text1;
            }

            float x_offset = (float)PointToPixelX(point);
            if (m_varies)
            {
                x_offset = Width / 2;
            }

            // With x 100, offset 6, line y 6 and height 10 the points are (100,7), (94,11),
            // (95,12), (105,12) and (106,11).
            return
            new PointF[]
            {
                    new PointF(x_offset, text_offset + 1),
                    new PointF(x_offset - offset, text_offset + number_fontHeight_marker/2),
                    new PointF(x_offset - (offset-1), text_offset + number_fontHeight_marker/2+1),
                    new PointF(x_offset + (offset - 1), text_offset + number_fontHeight_marker/2+1),
                    new PointF(x_offset + offset, text_offset + number_fontHeight_marker/2),
            };
        }

        /// <summary>
        /// Closing the popup commits its value, for example when it loses focus. Exceptions from
        /// the commit are caught and ignored.
        /// </summary>
        private void OnTextBoxClosing(object sender, EventArgs e)
        {
            try
            {
                GetTextBoxText();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clearing the reference lets OnMouseDown accept presses again.
        /// </summary>
        private void OnTextBoxClosed(object sender, EventArgs e)
        {
            m_text_box = null;
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Repaint so the focus border and outline appear.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        /// <summary>
        /// Order matters here: the gear test and marker flag come before the enabled check, and the
        /// pending click timer is stopped so that a fast second press does not commit the first
        /// click.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
           
            base.OnMouseDown(e);
            
            // The gear area opens the dialog even when disabled and skips all drag setup.
            if(m_gear_rect.Contains(e.Location))
            {
                OnPropertyChanged("ShowDialog");
                return;
            }


            // Determine if drag was started on marker
            m_mouse_down_on_marker = false; 
            // Read by OnTimerStopFunction: a click on the marker that does not drag leaves the
            // value unchanged.
            if (m_marker_bounds.Contains(e.Location))
            {
                m_mouse_down_on_marker = true;
            }

            m_mouse_down_point = e.Location;

            // Any single-click commit still waiting is cancelled.
            m_timer.Stop();
            if (Enabled == false)
            {
                return;
            }

            // The alternate (right) button requests the dialog instead of moving the marker.
            if (e.Buttons == MouseButtons.Alternate)
            {
                OnPropertyChanged("ShowDialog");
                return;
            }

            // While the popup is open presses do nothing, so the value cannot change behind the
            // editor.
            if (m_text_box != null)
            {
                m_on_mouse_down = false;
                return;
            }

            m_drag_point = e.Location;
            m_dragging = false;
            m_on_mouse_down = true;

            // How far away from the center of the marker is the drag starting?
            m_drag_start_offset = e.Location.X - m_marker_bounds.MiddleX;
            // Grabs outside the marker reset the offset to 0: with center 100 and width 40, a
            // press at 110 gives 10, and a press at 130 (beyond 20) gives 0.
            if(m_drag_start_offset > 0)
            {
                if(m_drag_start_offset > (m_marker_bounds.Width/2)  )
                {
                    m_drag_start_offset = 0;
                }
            }
            else
            {
                if (m_drag_start_offset < -(m_marker_bounds.Width / 2))
                {
                    m_drag_start_offset = 0;
                }
            }

            // New style accepts presses only on the bar. Old style accepts the upper four fifths
            // of the control, and the bottom fifth is ignored.
            if(m_bNewUIStyle)
            {
                if (m_rect.Contains(e.Location))
                {
                    m_mouse_down_on_line = true;
                }
                else
                {
                    m_on_mouse_down = false;
                    return;
                }
            }
            else
            {
                if (e.Location.Y < Height - (Height / 5))
                {
                    m_mouse_down_on_line = true;
                }
                else
                {
                    m_on_mouse_down = false;
                    return;
                }
            }
            
            m_use_highlight_color = true;
            // The press is converted to a percentage. Each point counts as hit within ±6 percent.
            float pixelToPointX = PixelToPointX(e.Location.X);
            
            // HitTest compares percentages, not pixels, so the pick tolerance in pixels grows with
            // the line width.
            bool hit_cp1 = HitTest(TopCurvePoint().X, pixelToPointX);

            bool hit_cp2 = false;

            if (MultipleValues)
            {
                hit_cp2 = HitTest(NextCurvePoint().X, pixelToPointX);
            }

            // Only when the top point is missed and the other is hit do they swap, so overlapping
            // points keep the current top.
            if(hit_cp1 == false && hit_cp2 == true)
            {
                SwapTopAndNextCurvePoint();    
            }

            // If the user clicks really fast, timer is still going
            // to pop, so stop it
            if (on_begin_changed_called)
            {
                // Closes a begin left open by an earlier wheel, typed or timer change before a new
                // gesture starts.
                OnPropertyChanged("OnEndChanged");
                on_begin_changed_called = false;
            }

            // Tells the owner not to change the range during the gesture; OnMouseUp later raises
            // "UpdateRange".
            OnPropertyChanged("DoNotUpdateRange");
            SliderCurvePoint point = TopCurvePoint();

            
            // A press on the far side of the other point leaves the event unhandled. The press
            // itself never moves the point; OnMouseMove and the timer commit do.
            if(point.X.Equals(pixelToPointX) == false)
            {
                SliderCurvePoint top = TopCurvePoint();
                if (MultipleValues && AllowValuesToCross == false)
                {
                    if (NextCurvePoint().X > top.X)
                    {
                        if (NextCurvePoint().X < pixelToPointX)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (NextCurvePoint().X > pixelToPointX)
                        {
                            return;
                        }
                    }
                }
            }

            // Marking the event handled keeps it from bubbling further.
            e.Handled = true;
        }

        /// <summary>
        /// Uses the Id to decide which field holds which point, then flips the pair.
        /// </summary>
        void SwapTopAndNextCurvePoint()
        {
            if (TopCurvePoint().Id.Equals("Value1"))
            {
                m_top_curve_point = m_curve_point2;
                m_next_curve_point = m_curve_point;
            }
            else
            {
                m_next_curve_point = m_curve_point2;
                m_top_curve_point = m_curve_point;
            }
        }

        /// <summary>
        /// Both arguments are percentages: x 50 matches anything strictly between 44 and 56.
        /// </summary>
        bool HitTest(double x, float y)
        {
            return ((x - 6) < y && ( (x + 6) > y));
        }

        /// <summary>
        /// Old-style coordinates: X is clamped to 0 to 100 and then placed on the line. With a 186
        /// px line and margin 14, X 50 maps to 93 + 7 = 100.
        /// </summary>
        double PointToPixelX(SliderCurvePoint point)
        {
            double x = point.X;

            if(x < 0)
            {
                x = 0;
            }

            if(x > 100)
            {
                x = 100;
            }
            
            // m_slider_ofset_x is set only by old-style painting, so in the new style this uses
            // whatever value it last held.
            return (m_rect_width * (x / 100.0)) + (m_slider_ofset_x / 2);
        }

        /// <summary>
        /// Converts a pointer x into a percentage, optionally snapped. The new-style mapping
        /// accounts for the grab offset and marker width; the old style maps the line directly.
        /// </summary>
        float PixelToPointX(float x, SliderCurvePoint point = null, bool snap = false)
        {
            float Value = 0;
            // Removes the old-style left margin before mapping.
            x -= (m_slider_ofset_x / 2);

            if (m_bNewUIStyle)
            {
              
                    // New style: past the right travel limit the result is exactly 100, or above
                    // 100 when x is beyond the bar. On a 200 px bar, x 250 gives 100 + 0.25 × 100
                    // = 125.
                    if (x - m_drag_start_offset > (m_rect_width - (m_marker_bounds.Width / 2)))
                    {
                        if (x > m_rect_width)
                        {
                            float offset = (x - m_rect_width) / m_rect_width;
                            float value2 = (float)(100 + (offset * 100));
                            if (snap)
                            {
                                value2 = CalculateSnapValue(value2);
                            }
                            return value2;
                        }
                        else
                        {
                            return 100;
                        }
                    }
                    else
                    {
                        // Within half a marker of the left edge the result is 0, or a negative
                        // percentage when x itself is below 0: x −33 with a 165 px span gives −20.
                        if ((m_marker_bounds.Width / 2) + m_drag_start_offset > x)
                        {
                            if (x < 0)
                            {
                                Value = x / (m_rect_width - (m_marker_bounds.Width)) * 100;
                                if (snap)
                                {
                                    Value = CalculateSnapValue(Value);
                                }
                            }
                        }
                        else
                        {
                            // Normal case: the marker center is aligned with the pointer. Bar 200,
                            // marker 35, no grab offset, x 117.5 gives 100 / 165 × 100 ≈ 60.6.
                            x -= (m_marker_bounds.Width / 2) + m_drag_start_offset;
                            Value = (float)(x / (m_rect.Width - (m_marker_bounds.Width)) * 100);
                            if (snap)
                            {
                                Value = CalculateSnapValue(Value);
                            }
                        }
                    }
          }
            else
            {
                // Old style beyond the right end: 100 plus the overshoot as a fraction of the
                // line, so 93 px past a 186 px line gives 150.
                if (x > m_rect_width)
                {
                    float offset = (x - m_rect_width) / m_rect_width;
                    float value2 = (float)(100 + (offset*100));
                    if(snap)
                    {
                        value2 = CalculateSnapValue(value2);
                    }
                    return value2;
                }
                // Left overshoot maps the same way below 0: 93 px left of the line gives −50.
                if (x < 0)
                {
                    float value2 = (float)(-Math.Abs(x / m_rect_width) * 100);
                    if (snap)
                    {
                        value2 = CalculateSnapValue(value2);
                    }
                    return value2;
                }

                // Inside the line: x 93 on a 186 px line gives 50.
                Value = x / m_rect_width * 100;
                if (snap)
                {
                    Value = CalculateSnapValue(Value);
                }   
            }
            return Value;
        }

        /// <summary>
        /// Snaps a percentage to a step in value units: it converts to a length within the span,
        /// rounds to Increment digits (0 when unset), and converts back. With the range 0 to 10, 47
        /// becomes 4.7, rounds to 5, and returns 50.
        /// </summary>
        float CalculateSnapValue(float x)
        {
            // The span is computed from the signs of the bounds: −5 to 5 gives 10, 2 to 12 gives
            // 10. Rounding works on distance from m_min, not on the absolute value.
            double range = 0;
            if(m_min <= 0 && m_max<=0)
            {
                range = Math.Abs(m_min) - Math.Abs(m_max);
            }
            else if(m_min <= 0 && m_max >= 0)
            {
                range = Math.Abs(m_min) + Math.Abs(m_max);
            }
            else if(m_min >= 0 && m_max >= 0)
            {
                range = Math.Abs(m_max) - Math.Abs(m_min);
            }

            // The percentage is scaled to the span length.
            double new_value = x / 100f * range;

            int Increment = 0;
            
            if(m_increment != -1 )
            {
                Increment = m_increment;
            }

            // With range 0 to 1 and Increment 1, 47 becomes 0.47, rounds to 0.5 and returns 50.
            return (float)((Math.Round(new_value, Increment) / range) * 100.0);
        }

        /// <summary>
        /// Pointer-to-pointer test used for hover coloring: within ±offset_x pixels of the point
        /// and below the top edge down to offset_y. In the varies state the control center is used.
        /// </summary>
        bool CheckMouseToMarker(SliderCurvePoint point, float x, float y, double offset_x, double offset_y)
        {
            double text_offset = 0;
            double x_offset = PointToPixelX(point);
            if(m_varies)
            {
                x_offset = Width / 2;
            }

            if (x_offset - offset_x < x && x_offset + offset_x > x)
            {
                if (y > (text_offset) && y < offset_y)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens a popup editor over the slider for typing an exact value. It uses _location from
        /// the preceding mouse-up, not this event's position, and swallows any exception.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            try
            {
                e.Handled = true;

                // If the single-click timer is still pending, the flag makes its commit skip, so
                // the double click does not also move the marker.
                if (m_timer.Started)
                {
                    _bDoubleClick = true;
                }

                // Popup location
                int textbox_width = (int)m_rect_width;

                // Old style ignores double clicks in the bottom fifth, matching OnMouseDown.
                if (!m_bNewUIStyle)
                {
                    if (_location.Y >= Height - (Height / 5))
                    {
                        return;
                    }
                }

                // The point being edited defaults to the top point.
                SliderCurvePoint point = TopCurvePoint();
                if (point == null)
                {
                    return;
                }

                float xloc = 0;

                    xloc = (int)_location.X - 20;
                // With two values, the point nearer to the click in percentage becomes the top
                // point and is the one edited; a tie picks the other point.
                float value2 = PixelToPointX(_location.X);
                double diff1 = Math.Abs(point.X - value2);

                xloc = (float)PointToPixelX(point) - textbox_width / 2;
                if (MultipleValues)
                {
                     //If user double clicks on the other one
                    double diff2 = Math.Abs(NextCurvePoint().X - value2);

                    if (diff1 >= diff2)
                    {
                        xloc = (float)PointToPixelX(NextCurvePoint()) - textbox_width / 2;
                        SwapTopAndNextCurvePoint();
                        point = TopCurvePoint();
                    }
                }

                // The box is as wide as the line or bar, 20 px tall, starts at the current value
                // and is owned by the parent window.
                m_text_box = new TextEditBox(point.Value, Decimals, Increment)
                {
                    Owner = this.ParentWindow,
                    ShowInTaskbar = false,
                    Size = new Size(textbox_width, 20),
                };
                m_text_box.UseRhinoStyle();

                var textbox_y = m_fontHeight_text1 / 2;
                if (m_bDrawTextOnTop)
                {
                    textbox_y = m_fontHeight_text1;
                }

                // New style puts the box over the bar's left edge at the marker top. Old style
                // puts it over the point near the line.
                if (NewUIStyle)
                {
                    m_text_box.Location = (Point)PointToScreen(new PointF(m_rect.Left, m_marker_bounds.Top));
                }
                else
                {
                    m_text_box.Location = (Point)PointToScreen(new PointF(xloc, textbox_y));
                }
                
                // Enter and Escape go through OnTextChanged; Closing commits otherwise; Closed
                // clears m_text_box.
                m_text_box.KeyDown += OnTextChanged;
                m_text_box.LostFocus += OnLostFocus;
                m_text_box.Closed += OnTextBoxClosed;
                m_text_box.Closing += OnTextBoxClosing;
                m_text_box.Topmost = true;
                m_text_box.Show();
                // Keeps the popup positioned with the slider while it is open.
                AnchoredPopup.StayWithAnchor(m_text_box, this);
                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enter or Escape commits; GetTextBoxText ignores the commit when Esc was pressed. The box
        /// value is then reset to 0 and the Closing commit is detached, so closing does not apply it again.
        /// </summary>
        void OnTextChanged(object sender, KeyEventArgs e)
        {
            if (e.Key == Keys.Enter || e.Key == Keys.Escape)
            {
                try
                {
                    GetTextBoxText();
                }
                catch
                {
                }
                finally
                {
                    m_text_box.Closing -= OnTextBoxClosing;
                    m_text_box.Value = 0;
                }
            }
        }

        /// <summary>
        /// Applies the popup's value to the top point. It adopts decimals, clamps or widens the
        /// range, converts to a percentage and emits Begin, Id, End.
        /// </summary>
        void GetTextBoxText()
        {
            // Nothing is committed while the box shows alternate text, or when Escape was pressed.
            if(m_text_box.ShowAlternateText)
            {
                return;
            }
            if(m_text_box.EscPressed)
            {
                return;
            }
            double value = m_text_box.Value;

            bool updated_decimals = false;

            // Same decimal rules as SetCurvePointDecimals, except that a change is recorded so the
            // box's NewDecimalsValue is used instead.
            if (FixedDecimals == false)
            {
                if (m_text_box.Decimals >= initial_decimals)
                {
                    if (m_user_percentage_sign == false)
                    {
                        if (m_text_box.Decimals != m_curve_point.Decimals || m_text_box.Decimals != m_curve_point2.Decimals)
                        {
                            m_decimals = m_text_box.Decimals;
                            if (m_decimals > 15)
                            {
                                m_decimals = 15;
                            }
                            m_curve_point.Decimals = m_decimals;
                            m_curve_point2.Decimals = m_decimals;
                            updated_decimals = true;
                        }
                    }
                }
                else
                {
                    m_decimals = initial_decimals;
                    if (m_decimals > 15)
                    {
                        m_decimals = 15;
                    }
                    m_curve_point.Decimals = m_decimals;
                    m_curve_point2.Decimals = m_decimals;
                }
            }

            SliderCurvePoint point = TopCurvePoint();

            // After adopting new decimals, the value comes from NewDecimalsValue.
            if(updated_decimals)
            {
                value = m_text_box.NewDecimalsValue;
            }

            // With fixed decimals the typed value is rounded to them: 1.236 with 2 decimals
            // becomes 1.24.
            if(FixedDecimals)
            {
                value = Math.Round(value, m_decimals);
            }

            // A typed value on the far side of the other point is discarded without notice.
            if (CheckIfCrosses(point, value))
            {
                return;
            }
   
            
            // Below the range it either becomes the new minimum for the control and this point, or
            // is clamped to m_min.
            if (value < m_min)
            {
                if (m_bAllowValuesToCrossMinRange || m_bAllowValuesToCrossMinRangeWhenManuallyEnetered)
                {
                    m_min = value;
                    point.min = m_min;
                }
                else
                {
                    value = m_min;
                }
            }
            // Above the range with crossing allowed, the maximum becomes twice the value. With
            // range 0 to 10, typing 15 sets m_max 30 and the point lands at 50 percent. Without
            // crossing, 15 is clamped to 10 and the point lands at 100.
            if (value > m_max)
            {
                 if(m_bAllowValuesToCrossMaxRange || m_bAllowValuesToCrossMaxRangeWhenManuallyEnetered)
                {
                    m_max = value*2; // by default twice as large.
                    point.SetMinMaxKeepValue(m_min, value * 2);
                   
                }
                 else
                 {
                     value = m_max;
                 }
            }
            

            // Converted using the possibly widened range.
            double percent = ((value - m_min) / (m_max - m_min)) * 100;
            if (percent != point.X)
            {
                if (on_begin_changed_called == false)
                {
                    OnPropertyChanged("OnBeginChange");
                    on_begin_changed_called = true;
                }

                 point.X = percent;
                 OnPropertyChanged(point.Id);
            
            
                // With crossing and two values, the other point gets the new range but keeps its
                // value, then is announced.
                if (AllowValuesToCrossRange && m_bMultipleValues)
                {
                    SliderCurvePoint next_point = NextCurvePoint();
                    next_point.SetMinMaxKeepValue(m_min, m_max);
                    OnPropertyChanged(next_point.Id);

                }

                m_varies = false;
            }

            // Closes the change even when the percentage did not change but a begin was open.
            if (on_begin_changed_called)
            {
                OnPropertyChanged("OnEndChanged");
                on_begin_changed_called = false;
            }
            
            Invalidate();
        }

        /// <summary>
        /// Any key first flushes a pending click commit. Focus then goes to the main window unless
        /// the key is A with no modifier or Command, or any key is pressed with Command.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if(m_timer.Started)
            {
                m_timer.Stop();
                OnTimerStopFunction();
            }

            bool set_focus_to_mainwindow = true;
            
            // Keys.Application is the macOS Command key, as the comment below says.
            if(e.Key == Keys.A)
            {
                if(e.Modifiers == Keys.None || e.Modifiers == Keys.Application)
     
                    //Application is mac os's command key
                {
                    set_focus_to_mainwindow = false;
                }
            }

            if(e.Modifiers == Keys.Application)
            {
                set_focus_to_mainwindow = false;
            }

            // Sending focus away makes keystrokes reach the main window instead of the slider.
            if (set_focus_to_mainwindow)
            {
                RhinoApp.SetFocusToMainWindow();
            }
            
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Leaving with no button held flushes a pending click commit. Then hover coloring, hand
        /// cursor and line-press state are reset.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            
            // With a button held the timer keeps running, so a press that leaves during a click
            // still commits later.
            if (m_timer.Started && e.Buttons == MouseButtons.None)
            {
                m_timer.Stop();
                OnTimerStopFunction();
            }
            
            if (Enabled == false)
            {
                return;
            }

            // Hover colors are reset only when enabled, since a disabled control returns early
            // above.
            TopCurvePoint().DrawColor = TopCurvePoint().BaseColor;
            NextCurvePoint().DrawColor = NextCurvePoint().BaseColor;
            m_hand_cursor = false;

            m_mouse_down_on_line = false;
            m_use_highlight_color = false;
            Cursor = new Cursor(CursorType.Arrow);
            Invalidate();
        }

        /// <summary>
        /// Runs hover feedback first and then, while pressed, moves the top point. The new position
        /// is clamped at the ends unless crossing is allowed, and snapped when Command is held or
        /// Increment is set.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Enabled == false)
            {
                return;
            }
            // Restarting on every move makes "MouseStopped" fire only after 0.5 s of stillness.
            m_mouse_stopped_timer.Stop();
            m_mouse_stopped_timer.Start();

            // Highlighting is on only while the pointer is more than 2 px inside the top and
            // bottom edges.
            if (e.Location.Y < Height - 2)
            {
                if (e.Location.Y > 2)
                {
                    m_use_highlight_color = true;
                }
                else
                {
                    m_use_highlight_color = false;
                }
            }
            else
            {
                m_use_highlight_color = false;
            }

            SliderCurvePoint point = TopCurvePoint();

            // Over the first marker the cursor becomes a pointer. The hand state is kept during a
            // primary-button drag even after the pointer slips off.
            if (m_marker_bounds.Contains(e.Location))
            {
                Cursor cursor = new Cursor(CursorType.Pointer);
                Cursor = cursor;
                m_hand_cursor = true;
            }
            else if (m_hand_cursor && e.Buttons != MouseButtons.Primary)
            {
                m_hand_cursor = false;
            }
            if (!m_hand_cursor)
            {
                Cursor = new Cursor(CursorType.Arrow);
            }

            // Moves within 3 px of the press point in both axes are ignored without repainting, so
            // a shaky click does not drag.
            if (e.Location.X > (m_mouse_down_point.X - _threshold) && e.Location.X < (m_mouse_down_point.X + _threshold))
            {
                if (e.Location.Y > (m_mouse_down_point.Y - _threshold) && e.Location.Y < (m_mouse_down_point.Y + _threshold))
                {
                    return;
                }
            }

            // Without an accepted press, only the hover state is repainted.
            if (m_on_mouse_down == false)
            {
                Invalidate();
                return;
            }

            // The offset is cleared and set again only if this move goes beyond 100.
            m_range_drag_offset = 0f;
            if ((m_drag_point.X - m_drag_offset) > e.Location.X)
            {
                m_dragging = true;
            }
            if ((m_drag_point.X + m_drag_offset) < e.Location.X)
            {
                m_dragging = true;
            }

            // Pointers within 12 px horizontally and above 12 px vertically turn light blue.
            float distance_threshold = 12.0f;

            if (CheckMouseToMarker(TopCurvePoint(), e.Location.X, e.Location.Y, distance_threshold, distance_threshold))
            {
                TopCurvePoint().DrawColor = Colors.LightBlue;
            }
            else
            {
                TopCurvePoint().DrawColor = TopCurvePoint().BaseColor;
            }

            if (CheckMouseToMarker(NextCurvePoint(), e.Location.X, e.Location.Y, distance_threshold, distance_threshold))
            {
                NextCurvePoint().DrawColor = Colors.LightBlue;
            }
            else
            {
                NextCurvePoint().DrawColor = NextCurvePoint().BaseColor;
            }

            Invalidate();

            // Only the primary button drags. Other buttons end the line press.
            if (e.Buttons != MouseButtons.Primary)
            {
                m_mouse_down_on_line = false;
                return;
            }

            // Crossing-range drag: each end is clamped on its own unless its crossing flag is set,
            // and the result is applied and returned here, so the code after this block runs only
            // in the other branch.
            if (AllowValuesToCrossRange)
            {
                if (e.Buttons == MouseButtons.Primary)
                {
                    // At the left end the value snaps to exactly 0 (new style: when the
                    // grab-adjusted x is within half a marker of the left edge).
                    if (m_bAllowValuesToCrossMinRange == false)
                    {

                        if (NewUIStyle)
                        {
                            if (e.Location.X - m_drag_start_offset < (m_marker_bounds.Width / 2))
                            {
                                OnPropertyChanged("OnChanging");
                                point.X = 0;
                                OnPropertyChanged(point.Id);
                                Invalidate();
                                return;
                            }
                        }
                        else
                        {
                            if (e.Location.X - m_drag_start_offset < (m_slider_ofset_x / 2))
                            {
                                OnPropertyChanged("OnChanging");
                                point.X = 0;
                                OnPropertyChanged(point.Id);
                                Invalidate();
                                return;
                            }
                        }
                    }

                    // At the right end the value snaps to exactly 100 when crossing the maximum is
                    // not allowed.
                    if (m_bAllowValuesToCrossMaxRange == false)
                    {
                        if(NewUIStyle)
                        {
                            if(e.Location.X - m_drag_start_offset > (m_rect_width - (m_marker_bounds.Width/2)))
                            {
                                OnPropertyChanged("OnChanging");
                                point.X = 100;
                                OnPropertyChanged(point.Id);
                                Invalidate();
                                return;
                            }
                        }
                        else
                        {
                            if (e.Location.X > m_rect_width + (m_slider_ofset_x / 2))
                            {
                                OnPropertyChanged("OnChanging");
                                point.X = 100;
                                OnPropertyChanged(point.Id);
                                Invalidate();
                                return;
                            }
                        }
                    }

                    // "OnChanging" makes OnPropertyChanged raise "OnBeginChange" first if no
                    // change is open yet.
                    float value1 = PixelToPointX(e.Location.X, point, e.Modifiers == Keys.Application || m_increment != -1);
                    OnPropertyChanged("OnChanging");
                    if (CheckIfCrosses(point, value1))
                    {
                        return;
                    }

                    // A move that would pass the other point is dropped and the point stays where
                    // it was.
                    point.X = value1;

                    // Past 100 the right-label offset is 100 / value, for example 0.8 at 125.
                    if (value1 > 100)
                    {
                        m_range_drag_offset = (100 / value1);
                    }

                    OnPropertyChanged(point.Id);
                    Invalidate();
                    return;
                }
            }
            else
            {
                // Non-crossing drag: past either edge the point is pinned to 0 or 100 and the
                // handler returns.
                if (NewUIStyle)
                {
                    if (e.Location.X - m_drag_start_offset < (m_marker_bounds.Width / 2))
                    {
                        OnPropertyChanged("OnChanging");
                        point.X = 0;
                        OnPropertyChanged(point.Id);
                        Invalidate();
                        return;
                    }
                    else if (e.Location.X - m_drag_start_offset > (m_rect_width - (m_marker_bounds.Width / 2)))
                    {
                        OnPropertyChanged("OnChanging");
                        point.X = 100;
                        OnPropertyChanged(point.Id);
                        Invalidate();
                        return;
                    }
                }
                else
                {
                    if (e.Location.X < (m_slider_ofset_x / 2))
                    {
                        OnPropertyChanged("OnChanging");
                        point.X = 0;
                        OnPropertyChanged(point.Id);
                        Invalidate();
                        return;
                    }
                    else if (e.Location.X > m_rect_width + (m_slider_ofset_x / 2))
                    {
                        OnPropertyChanged("OnChanging");
                        point.X = 100;
                        OnPropertyChanged(point.Id);
                        Invalidate();
                        return;
                    }
                }
            }

            // Fix for RH-41344, RH-54718
            if (e.Buttons == MouseButtons.Primary)
            {
                // Inside the ends the point follows the pointer. Notifications are sent only when
                // the percentage actually changes.
                float snap_value = PixelToPointX(e.Location.X, null, e.Modifiers == Keys.Application || m_increment != -1);
                if(CheckIfCrosses(point, snap_value))
                {
                    return;
                }

                if (point.X.Equals(snap_value) == false)
                {
                    OnPropertyChanged("OnChanging");
                    point.X = snap_value;
                    OnPropertyChanged(point.Id);
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Single-value mode or crossing allowed: always false. Otherwise a move is rejected when
        /// it ends on the far side of the other point; landing exactly on it is allowed. With the
        /// other point at 60 and this one at 40, v 70 is rejected and v 60 is accepted.
        /// </summary>
        bool CheckIfCrosses(SliderCurvePoint point, double v)
        {
            if (MultipleValues && AllowValuesToCross == false)
            {
                if (NextCurvePoint().X > point.X)
                {
                    if (NextCurvePoint().X < v)
                    {
                        return true;
                    }
                }
                else
                {
                    if (NextCurvePoint().X > v)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// "UpdateRange" is raised on every release, even when disabled. A drag commits at once; a
        /// plain click stores its target and waits for the timer.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_mouse_stopped_timer.Stop();

            // Pairs with "DoNotUpdateRange" from OnMouseDown.
            OnPropertyChanged("UpdateRange");

            if (this.Enabled == false)
            {
                return;
            }

            m_range_drag_offset = 0;
            // Only releases that follow an accepted press do anything more.
            if (m_on_mouse_down)
            {
                
                m_on_mouse_down = false;

                
                _location = e.Location;

                SliderCurvePoint point = TopCurvePoint();
                
                // The drag already moved the point, so its current X is committed now.
                if (m_dragging)
                {
                    _value = point.X;
                    OnTimerStopFunction();
                    return;
                }
                // A click's target percentage is stored for OnTimerStopFunction; snapping applies
                // when Command is held or Increment is set.
                _value = PixelToPointX(e.Location.X, null, e.Modifiers == Keys.Application || m_increment != -1);
        
                // During a double click the timer is not started, so only the popup handles the
                // gesture.
                if(!_bDoubleClick)
                {
                    m_timer.Start();
                }
                
                
            }
        }

        /// <summary>
        /// Stops itself so "MouseStopped" is raised once per pause.
        /// </summary>
        private void OnMouseStoppedTimer(object sender, EventArgs e)
        {
            m_mouse_stopped_timer.Stop();
            OnPropertyChanged("MouseStopped");
        }

        /// <summary>
        /// Commits a pending click or a finished drag. It is reached from the click timer, from
        /// OnMouseUp after a drag, and from key or leave events that flush a pending click.
        /// </summary>
        void OnTimerStopFunction()
        {
            // A double click consumes the pending click: the flag is cleared and nothing moves.
            if (_bDoubleClick)
            {
                _bDoubleClick = false;
                return;
            }

            // RH-81152 - Convert to set
            if (m_mouse_down_on_marker && !m_dragging)
            {
                // A click on the marker that did not drag leaves the value unchanged; only an open
                // begin is closed.
                if (on_begin_changed_called)
                {
                    OnPropertyChanged("OnEndChanged");
                    on_begin_changed_called = false;
                }
                return;
            }


            SliderCurvePoint point = TopCurvePoint();

            // Restores the pointer cursor if the release happened over the marker.
            if (m_marker_bounds.Contains(_location))
            {
                Cursor cursor = new Cursor(CursorType.Pointer);
                Cursor = cursor;
                m_hand_cursor = true;
                Invalidate();
            }
            if (!m_hand_cursor)
            {
                Cursor = new Cursor(CursorType.Arrow);
            }

            if (m_mouse_down_on_line)
            {
                m_mouse_down_on_line = false;
            }

            // The target comes from _value, set on mouse-up as a clicked or dragged percentage.
            double snap_value = _value;
             
            

            // return out early if adding the point would cross.
            if (CheckIfCrosses(point, snap_value))
            {
                return;
            }
   
            //this happens if the value is not inside a normal range.
            if (AllowValuesToCrossMinRange == false)
            {
                if (NewUIStyle)
                {
                    if ((_location.X - m_drag_start_offset) > (m_rect_width - m_marker_bounds.Width / 2) &&
                        (_location.X - m_drag_start_offset) < ((m_marker_bounds.Width / 2)))
                    // We are somewhere on the marker...
                    {
                        point.X = 0;
                        OnPropertyChanged(point.Id);
                        if (on_begin_changed_called)
                        {
                            OnPropertyChanged("OnEndChanged");
                            on_begin_changed_called = false;
                        }
                        Invalidate();
                        return;
                    }
                }
                else if (_location.X - m_drag_start_offset < (m_slider_ofset_x / 2))
                {
                    point.X = 0;
                    OnPropertyChanged(point.Id);
                    if (on_begin_changed_called)
                    {
                        OnPropertyChanged("OnEndChanged");
                        on_begin_changed_called = false;
                    }
                    Invalidate();
                    return;
                }
            }
            // Releases past the right end pin the point to 100 when crossing the maximum is not
            // allowed, with the matching Id and end notifications.
            if (AllowValuesToCrossMaxRange == false)
            {
                if (NewUIStyle)
                {
                    if ( (_location.X) > (m_rect_width - (m_marker_bounds.Width / 2))+m_drag_start_offset)
                    {
                        point.X = 100;
                        OnPropertyChanged(point.Id);
                        if (on_begin_changed_called)
                        {
                            OnPropertyChanged("OnEndChanged");
                            on_begin_changed_called = false;
                        }
                        Invalidate();
                        return;
                    }

                    // We can still crosses over the top range but we shouldnt snap back to 100.
                }
                else if (_location.X > (m_rect_width + (m_slider_ofset_x / 2)))
                {
                    point.X = 100;
                    OnPropertyChanged(point.Id);
                    if (on_begin_changed_called)
                    {
                        OnPropertyChanged("OnEndChanged");
                        on_begin_changed_called = false;
                    }
                    Invalidate();
                    return;
                }
            }
            

            // A new target is applied only when no change is open, and raises Begin and the Id.
            if (snap_value != point.X)
            {
                
                if (on_begin_changed_called == false)
                {
                    OnPropertyChanged("OnBeginChange");
                    point.X = snap_value;
                    OnPropertyChanged(point.Id);
                    on_begin_changed_called = true;
                }
            }
            else
            {
                // After a crossing-range drag that ended on the same value, the Id is sent again
                // so listeners see the final state.
                if (m_dragging && AllowValuesToCrossRange)
                {
                    OnPropertyChanged(point.Id);
                }
            }

            Invalidate();


            // With two values the other point receives the current range, keeping its value, and
            // is announced.
            if(m_bMultipleValues)
            {
                SliderCurvePoint next_point = NextCurvePoint();
                next_point.SetMinMaxKeepValue(m_min, m_max);
                OnPropertyChanged(next_point.Id);
            }

            if (on_begin_changed_called)
            {
                OnPropertyChanged("OnEndChanged");
                on_begin_changed_called = false;
            }
            
            Invalidate();
        }


        /// <summary>
        /// Stopping first makes the timer a one-shot delay.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            m_timer.Stop();

            OnTimerStopFunction();
        }

        /// <summary>
        /// CallerMemberName lets property setters notify with their own names. "OnChanging" opens a
        /// change with "OnBeginChange" once per gesture, so a drag of many steps sends one begin.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string memberName = null)
        {
            // Unfortunately, this messes up things since "OnChanged" gets called alot...
            if (memberName.Equals("OnChanging") && on_begin_changed_called == false)
            {
                OnPropertyChanged("OnBeginChange");
                on_begin_changed_called = true;
            }
            // The recursive call above passes "OnBeginChange", so the recursion goes only one
            // level deep.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Layout values set by DrawControl and read by input handling and coordinate conversion.
        /// </summary>
        float m_rect_width; //don't implement these in interface. 

        float m_fontHeight_text1; //don't implement these in interface. 
        float m_slider_ofset_x;  //don't implement these in interface. 

        float m_actual_fontWidth_text2; //don't implement these in interface. 
        float m_actual_fontWidth_text1; //don't implement these in interface. 

        private bool m_hand_cursor;

        /// <summary>
        /// Jitter radius in pixels around the press point for OnMouseMove.
        /// </summary>
        private float _threshold = 3.0f;

        /// <summary>
        /// Set by a double click while the click timer is pending; OnTimerStopFunction clears it
        /// and skips that commit.
        /// </summary>
        private bool _bDoubleClick;
        /// <summary>
        /// Mouse-up position, read later by the timer commit and the double-click popup.
        /// </summary>
        private PointF _location;
        /// <summary>
        /// Pending target percentage for OnTimerStopFunction.
        /// </summary>
        private double _value;


    }
}
