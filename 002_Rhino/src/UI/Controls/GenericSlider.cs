/*
 * Wraps a drawing slider control in a one-row table layout, mirrors its display and crossing flags
 * onto it, and exposes one or two nullable values. Setting Value or Value2 may reject a value that
 * would pass the other handle, may move the displayed range through SetMinMax, then stores the
 * value in the drawing control and raises PropertyChanged; a null value marks the slider as
 * varying instead. Notifications from the drawing control come back through ValueChanged, which
 * re-raises begin, changing and end events, writes dragged or typed values back through the same
 * setters, and switches range updating on or off. The first range passed to SetMinMax becomes the
 * initial range, which later calls can only extend on a side whose cross-range flag is set.
 */
using Eto.Forms;
using Eto.Drawing;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Controls
{
    class GenericSlider : TableLayout, INotifyPropertyChanged    
    {
        /// <summary>
        /// Created in the base constructor before anything else touches it, so every property
        /// setter below relies on it being non-null.
        /// </summary>
        private GenericSliderDraw m_slider;
        /// <summary>
        /// Defaults to 2 and is passed to the drawing control only when Decimals is set.
        /// </summary>
        private int m_decimals = 2;

        private Eto.Drawing.Font m_font;

        /// <summary>
        /// Current displayed range, 0..100 until SetMinMax changes it; the single-handle Value
        /// setter compares against these bounds.
        /// </summary>
        private double m_min;
        private double m_max;
        /// <summary>
        /// Set by the first SetMinMax call; after that m_initial_min and m_initial_max never change
        /// and act as the range that narrowing snaps back to.
        /// </summary>
        private bool m_bInitialRangeSet;
        private double m_initial_min;
        private double m_initial_max;

        private bool m_bDrawArrowsInsteadOfEndLines;
        private bool m_bDontDrawTextLabels;
        private bool m_bDrawTextOnTop;
        private bool m_bDontDrawEndLines;
        /// <summary>
        /// Starts true and is toggled by the UpdateRange and DoNotUpdateRange notifications; while
        /// false, the value setters leave the range alone.
        /// </summary>
        private bool m_bUpdateRange;
        private bool m_bMultipleValues;
        private bool m_bDrawNumberUnderPoint;
        private bool m_bAllowValuesToCross;
        /// <summary>
        /// Decides whether the value setters call SetMinMax at all, while the Max and Min variants
        /// decide which side SetMinMax may extend.
        /// </summary>
        private bool m_bAllowValuesToCrossRange;
        private bool m_bAllowValuesToCrossMaxRange;
        private bool m_bAllowValuesToCrossMinRange;
        private bool m_bDrawUpdatedRangePositionDuringDrag;

        /// <summary>
        /// Raised with "Value" or "Value2" from the setters and with the relayed event names from
        /// ValueChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        /// Write-only; unlike the flag properties below, the two colour setters also repaint the
        /// drawing control.
        /// </summary>
        public Color MarkerPointColor1
        {
            set
            {
                m_slider.MarkerPointColor1 = value;
                m_slider.Invalidate();
            }
        }

        public Color MarkerPointColor2
        {
            set
            {
                m_slider.MarkerPointColor2 = value;
                m_slider.Invalidate();
            }
        }

        /// <summary>
        /// Each flag property keeps a local copy for its getter and passes the new value straight
        /// to the drawing control.
        /// </summary>
        public bool DrawNumberUnderPoint
        {
            get { return m_bDrawNumberUnderPoint; }
            set 
            {
                m_bDrawNumberUnderPoint = value;
                m_slider.DrawNumberUnderPoint = value;
            }
        }

        public bool DrawArrowsInsteadOfEndLines
        {
            get { return m_bDrawArrowsInsteadOfEndLines; }
            set 
            {
                m_bDrawArrowsInsteadOfEndLines = value;
                m_slider.DrawArrowsInsteadOfEndLines = value;
            }
        }

        public bool DrawTextOnTop
        {
            get { return m_bDrawTextOnTop; }
            set 
            {
                m_bDrawTextOnTop = value;
                m_slider.DrawTextOnTop = value;
            }
        }

        public bool DontDrawTextLabels
        {
            get { return m_bDontDrawTextLabels; }
            set 
            {
                m_bDontDrawTextLabels = value;
                m_slider.DontDrawTextLabels = value;
            }
        }

        public bool DontDrawEndLines
        {
            get { return m_bDontDrawEndLines; }
            set 
            {
                m_bDontDrawEndLines = value;
                m_slider.DontDrawEndLines = value;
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
        /// Also sets both one-sided flags, so it allows extension in both directions; setting
        /// AllowValuesToCrossMaxRange or AllowValuesToCrossMinRange afterwards changes one side
        /// without changing this getter.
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
            }
        }
        public bool AllowValuesToCrossMaxRange
        {
            get { return m_bAllowValuesToCrossMaxRange; }
            set
            {
                m_bAllowValuesToCrossMaxRange = value;
                m_slider.AllowValuesToCrossMaxRange = value;
            }
        }
        public bool AllowValuesToCrossMinRange
        {
            get { return m_bAllowValuesToCrossMinRange; }
            set
            {
                m_bAllowValuesToCrossMinRange = value;
                m_slider.AllowValuesToCrossMinRange = value;
            }
        }

        public bool DrawUpdatedRangePositionDuringDrag
        {
            get { return m_bDrawUpdatedRangePositionDuringDrag; }
            set 
            {
                m_bDrawUpdatedRangePositionDuringDrag = value;
                m_slider.DrawUpdatedRangePositionDuringDrag = value;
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

        public int Decimals
        {
            get { return m_decimals; }
            set 
            { 
                m_decimals = value;
                m_slider.Decimals = value;
            }
        }

        public double? Value
        {
            // Read back from the drawing control, so it returns what was stored there after the
            // float cast in the setter.
            get { return m_slider.Value; }
            set
            {
                // A null value only switches the slider to its varying state: the stored value and
                // range stay, and no PropertyChanged is raised.
                if (value != null)
                {
                    // With two handles and crossing disallowed, a first value above Value2 is
                    // dropped; for example with Value2 = 40, setting 50 keeps the old value but
                    // still raises PropertyChanged.
                    if (!AllowValuesToCross)
                        if (this.MultipleValues)
                            if (m_slider.Value2 < value)
                            {
                                OnPropertyChanged();
                                return;
                            }
                    
                    // In two-handle mode the range becomes the pair of handle values, which
                    // SetMinMax ignores unless Value2 exceeds the new value.
                    if (this.MultipleValues)
                    {
                        if (AllowValuesToCrossRange && m_bUpdateRange == true)
                            SetMinMax((double)value, (double)this.Value2);
                    }
                    else
                    {
                        // The branches form one else-if chain. With initial range 0..100 and max
                        // extension on, setting 150 gives 0..150; then 120 is above the initial
                        // max and below 150, so the range becomes 0..120; then 50 lies inside the
                        // initial range and restores 0..100. A value equal to the current max
                        // matches no branch and leaves the range as it is.
                        if (AllowValuesToCrossRange && m_bUpdateRange == true)
                        {
                            if (value > m_max)
                                SetMinMax(m_min, (double)value);
                            else
                                if (value < m_min)
                                    SetMinMax((double)value, m_max);
                            else
                                if (value >= m_initial_min && value <= m_initial_max)
                                    SetMinMax(m_initial_min, m_initial_max);
                            else
                                if (value > m_initial_max && value < m_max)
                                {
                                    SetMinMax(m_min, (double)value);
                                }
                            else
                                if (value < m_initial_min && value > m_min)
                                {
                                    SetMinMax((double)value, m_max);
                                }

                        }
                    }
                    // The range is updated before the value is stored; the value is narrowed to
                    // float, and the varying state is cleared with it.
                    m_slider.Value = (float)value;
                    SetVaries(false, (float)value);
                    OnPropertyChanged();
                }
                else
                    SetVaries(true);
            }

        }

        public double? Value2
        {
            get { return m_slider.Value2; }
            set
            {
                if (value != null)
                {
                    // Mirrors the check in Value: with two handles and crossing disallowed, a
                    // second value below Value is dropped but PropertyChanged still fires.
                    if (!AllowValuesToCross)
                        if (this.MultipleValues)
                            if (m_slider.Value > value)
                            {
                                OnPropertyChanged();
                                return;
                            }
                    
                    // Only in two-handle mode does Value2 move the range; with one handle it
                    // leaves the range alone.
                    if (this.MultipleValues)
                    {
                        if (AllowValuesToCrossRange && m_bUpdateRange == true)
                            SetMinMax((double)this.Value, (double)value);
                    }
                    
                    m_slider.Value2 = (float)value;
                    SetVaries(false, (float)value);
                    OnPropertyChanged();
                }
                else
                    SetVaries(true);
            }
        }

        /// <summary>
        /// Defaults are one handle, crossing allowed, no range extension, arrows drawn, number
        /// under the point, no end lines or text labels, and a 0..100 range.
        /// </summary>
        public GenericSlider(Control parent, bool usePercentage = true)
        {            
            m_bMultipleValues = false;
            m_bAllowValuesToCross = true;
            m_bAllowValuesToCrossRange = false;
            m_bAllowValuesToCrossMaxRange = false;
            m_bAllowValuesToCrossMinRange = false;
            m_bInitialRangeSet = false;
            m_bUpdateRange = true;

            m_bDrawArrowsInsteadOfEndLines = true;
            m_bDrawNumberUnderPoint = true;
            m_bDrawTextOnTop = false;            
            m_bDontDrawEndLines = true;
            m_bDontDrawTextLabels = true;
           
            m_min = 0.0;
            m_max = 100.0;

            // The drawing control receives this wrapper along with the percentage option; the
            // flags are copied to it right after so both sides start out in agreement.
            m_slider = new GenericSliderDraw(parent, this, usePercentage);            
            m_slider.MultipleValues = this.m_bMultipleValues;
            m_slider.AllowValuesToCross = this.m_bAllowValuesToCross;
            m_slider.DrawArrowsInsteadOfEndLines = this.m_bDrawArrowsInsteadOfEndLines;
            m_slider.DrawNumberUnderPoint = this.m_bDrawNumberUnderPoint;
            m_slider.DrawTextOnTop = this.m_bDrawTextOnTop;
            m_slider.DontDrawEndLines = this.m_bDontDrawEndLines;
            m_slider.DontDrawTextLabels = this.m_bDontDrawTextLabels;

            // Windows gets the normal font and other platforms the small one.
            if (Rhino.Runtime.HostUtils.RunningOnWindows)
                m_font = Resources.EtoFonts.NormalFont;
            else
                m_font = Resources.EtoFonts.SmallFont;

            // A 50 by 30 default that the sized constructor overwrites after this one runs.
            m_slider.Size = new Size(50, 30);
            TableRow row = new TableRow { Cells = { m_slider } };
            Rows.Add(row);
            Rows.Add(null);

            // Subscribed last, after the drawing control has been fully configured.
            m_slider.PropertyChanged += ValueChanged;           
                
        }

        /// <summary>
        /// Runs the base constructor first, then sizes both the layout and the drawing control.
        /// </summary>
        public GenericSlider(int width, int heigth, Control parent, bool usePercentage = true) : this(parent, usePercentage)
        {
            this.Size = new Size(width, heigth);
            m_slider.Size = new Size(width, heigth);
        }
        
        public GenericSlider(string text1, string text2, Control parent, bool usePercentage = true) : this(parent, usePercentage)
        {
            m_slider.Text1 = text1;
            m_slider.Text2 = text2;
        }

        /// <summary>
        /// The first call records its arguments as the initial range even when max is not above
        /// min. After that, only calls with max above min take effect. Each side accepts the
        /// requested bound only if it reaches beyond the initial range and that side's flag allows
        /// it; otherwise it snaps back. For example, with initial range 0..100 and only max
        /// extension on, (-10, 150) gives 0..150 and (20, 80) gives 0..100.
        /// </summary>
        public void SetMinMax(double min, double max)
        {
            if (!m_bInitialRangeSet)
            {
                m_initial_max = max;
                m_initial_min = min;
                m_bInitialRangeSet = true;
            }

            if (max > min)
            {                               
                if (min <= m_initial_min && m_bAllowValuesToCrossMinRange)
                    m_min = min;
                else                    
                    m_min = m_initial_min;

                if (max >= m_initial_max && m_bAllowValuesToCrossMaxRange)
                    m_max = max;
                else
                    m_max = m_initial_max;
                
                m_slider.SetMinMax(m_min, m_max);
                m_slider.Invalidate();

            }
        }

        public void SetVaries(bool varies, float value = 0.0f)
        {
            m_slider.SetVaries(varies, value);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {            
            base.OnMouseEnter(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Keeps the drawing control's width in step with the layout; height is not synced here.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {            
            base.OnSizeChanged(e);
            if (m_slider.Width != this.Width)
                m_slider.Width = this.Width;

        }
       
        /// <summary>
        /// Each name is tested separately with string.CompareTo, with no else; the notifications
        /// for begin, changing and end are passed on under the same names.
        /// </summary>
        private void ValueChanged(object sender, PropertyChangedEventArgs e)
        {
            
            if (e.PropertyName.CompareTo("OnEndChanged") == 0)
                OnPropertyChanged("OnEndChanged");

            if (e.PropertyName.CompareTo("OnBeginChange") == 0)
                OnPropertyChanged("OnBeginChange");

            if (e.PropertyName.CompareTo("OnChanging") == 0)
                OnPropertyChanged("OnChanging");

            // Values coming from the drawing control run back through the public setters, so the
            // crossing rule and range update apply to dragged values too.
            if (e.PropertyName.CompareTo("Value") == 0)
                this.Value = m_slider.Value;

            if (e.PropertyName.CompareTo("Value2") == 0)
                this.Value2 = m_slider.Value2;

            // Both handles are written back, Value first, so a crossing check on Value runs
            // against the unchanged Value2.
            if (e.PropertyName.CompareTo("ValueEnterKey") == 0)
            {
                this.Value = m_slider.Value;
                this.Value2 = m_slider.Value2;
            }  

            if (e.PropertyName.CompareTo("UpdateRange") == 0)
                m_bUpdateRange = true;

            if (e.PropertyName.CompareTo("DoNotUpdateRange") == 0)
                m_bUpdateRange = false;


        }

        /// <summary>
        /// With no argument the caller's member name is used, so the Value and Value2 setters raise
        /// events named after themselves.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string memberName = null)
        {
            if (PropertyChanged != null)            
                PropertyChanged(this, new PropertyChangedEventArgs(memberName));            
        }
    }
}
