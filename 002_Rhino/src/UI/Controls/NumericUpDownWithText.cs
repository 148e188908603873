/*
 * Lays a caption label and a prefix label over a numeric up-down inside a pixel layout, so the
 * field can show a caption in place of its number. While the caption is shown, the digits are
 * coloured with the control's background colour, so they are hidden under the label. Clicking the
 * caption hides it and focuses the number. Losing focus brings the caption back if IsTextVisible
 * is still set, and a value change can clear that flag. Size and enabled changes are passed to the
 * children by hand, and the property setters raise PropertyChanged only when a value really
 * changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Controls
{
  public class NumericUpDownWithText : PixelLayout, INotifyPropertyChanged
  {
    #region members

    // TextBoxes can't display colors ... help me if I'm wrong!
    Eto.Drawing.Color m_numericupdown_text_color;
    Eto.Drawing.Color m_label_text_color;
    Eto.Drawing.Color m_prefix_text_color;

    bool m_push_text_visible;
    bool m_hide_label_when_value_changes;
    bool m_text_visible;

    /// <summary>
    /// Marks a colour as not chosen. GetTextColor swaps it for a system colour, so a colour equal
    /// to it is never drawn as it is.
    /// </summary>
    public static Eto.Drawing.Color UnsetColor
    {
      get
      {
        return new Eto.Drawing.Color(Display.Color4f.Empty.R, Display.Color4f.Empty.G, Display.Color4f.Empty.B, Display.Color4f.Empty.A);
      }
    }

    #endregion // members

    #region constructor / public members

    public NumericUpDownWithText()
    {
      // All three colours start unset, so text uses the system control colour until a caller sets
      // one.
      m_numericupdown_text_color = UnsetColor;
      m_label_text_color = UnsetColor;
      m_prefix_text_color = UnsetColor;
      HideLabelWhenValueChanges = true;

      // m_text_visible is still false here, so the conditional takes its second branch and the
      // digits get the resolved text colour.
      NumericControl = new NumericUpDown {
        MaximumDecimalPlaces = 10,
        MinValue = float.MinValue,
        MaxValue = float.MaxValue,
        TextColor = m_text_visible ? NumericControl.BackgroundColor : GetTextColor(m_numericupdown_text_color)
      };

      // These labels look a little different on OSX than on Windows
      var align_right = !HostUtils.RunningOnOSX;
      // Outside macOS the caption is right-aligned and the prefix left-aligned, and on macOS the
      // two are swapped. The caption starts hidden because m_text_visible is false.
      TextLabel = new Label {
        TextAlignment = align_right ? TextAlignment.Right : TextAlignment.Left,
        VerticalAlignment = VerticalAlignment.Center,
        Visible = m_text_visible,
        Wrap = WrapMode.None
      };
      PrefixLabel = new Label {
        TextAlignment = align_right ? TextAlignment.Left : TextAlignment.Right,
        VerticalAlignment = VerticalAlignment.Center,
        Wrap = WrapMode.None
      };

      // Press and release both run the handler. The press hides the caption and focuses the
      // number, and the release returns at once because the caption is already hidden.
      TextLabel.MouseDown += (sender, args) => LabelOnMouse();
      TextLabel.MouseUp += (sender, args) => LabelOnMouse();
      PrefixLabel.MouseDown += (sender, args) => PrefixLabelOnMouse();
      PrefixLabel.MouseUp += (sender, args) => PrefixLabelOnMouse();
      // Restores the caption after editing, but only if it is hidden. PopLabel also checks
      // m_text_visible, so a caption turned off by a value change stays off.
      NumericControl.LostFocus += (sender, args) => { if (!TextLabel.Visible) PopLabel(); };
      // When HideLabelWhenValueChanges is set (the default), a new value removes the caption for
      // good by clearing IsTextVisible, not just by hiding the label.
      NumericControl.ValueChanged += (sender, args) => {
        if (!m_text_visible) return;
        if (!HideLabelWhenValueChanges) return;
        IsTextVisible = false;
      };

      // All three children sit at the origin and overlap, and the caption is added last. Outside
      // macOS the prefix is shifted 4 pixels to the right.
      Add(NumericControl, 0, 0);
      Add(PrefixLabel, !align_right ? 0 : 4, 0);
      Add(TextLabel, 0, 0);

      // These locals keep the last sizes applied and are captured by the SizeChanged handler, so
      // each child is resized only when its target actually changes.
      var new_label_width = -1;
      var new_prefix_width = -1;
      var new_numeric_size = new Size(-1, -1);
      var new_prefix_height = -1;
      var height_test = true;
      SizeChanged += (sender, args) => {
        if (new_numeric_size != Size) {
          // This runs only once. If the layout has no height yet but the numeric control does, the
          // layout adopts that height, and height_test stops it from repeating.
          if (height_test && Height <= 0 && NumericControl.Height > 0)
          {
            height_test = false;
            Size = new Size(Width, NumericControl.Height);
          }
          NumericControl.Size = Size;
          new_numeric_size = Size;
        }

        // TextLabel nested in PixelLayout has to be resized manually
        var new_width = System.Math.Max(0, Size.Width - (Size.Height + 4)); // +4 to balance TextLabel position
        // The label width leaves room for a square the size of the height plus 4 pixels. For a 100
        // by 20 layout this gives 100 - 24 = 76, and Math.Max keeps narrow layouts at 0.
        if (new_width != new_label_width && TextLabel.Width != new_width) {
          TextLabel.Size = new Size(new_width, Size.Height);
          new_label_width = new_width;
        }
        if (new_width != new_prefix_width && PrefixLabel.Width != new_width) {
          PrefixLabel.Size = new Size(new_width, Height);
          new_prefix_width = new_width;
          new_prefix_height = Height;
        }

        // PrefixLabel nested in PixelLayout has to be resized manually
        if (new_prefix_height != Height) {
          PrefixLabel.Size = new Size(PrefixLabel.Width, Height);
          new_prefix_height = Height;
        }
      };
      // GetTextColor depends on Enabled, so every colour is recomputed after the enabled state is
      // passed to the children.
      EnabledChanged += (sender, args) => {
        var e = Enabled;
        NumericControl.Enabled = TextLabel.Enabled = PrefixLabel.Enabled = e;
        NumericControl.TextColor = TextLabel.Visible ? NumericControl.BackgroundColor : GetTextColor(m_numericupdown_text_color);
        PrefixLabel.TextColor = GetTextColor(m_prefix_text_color);
        TextLabel.TextColor = GetTextColor(m_label_text_color);
      };
    }

    // Per: http://stackoverflow.com/questions/9272824/inotifypropertychanged-interface
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      if (PropertyChanged == null) return;
      PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Returns true only when the stored value changed, so callers can apply side effects just on
    /// real changes. The property name comes from the calling member.
    /// </summary>
    protected bool SetProperty<T>(T value, ref T member, [CallerMemberName] string propertyName = null) {
      if (Equals(member, value)) return false;
      member = value;
      OnPropertyChanged(propertyName);
      return true;
    }
    /// <summary>
    /// Compares ordinally with the label's current text, so no separate field backs Text or Prefix.
    /// </summary>
    protected bool SetProperty(TextControl control, string value, [CallerMemberName] string propertyName = null) {
      if (string.Equals(value, control.Text, System.StringComparison.Ordinal)) return false;
      control.Text = value;
      OnPropertyChanged(propertyName);
      return true;
    }
    /// <summary>
    /// Two null fonts count as equal, while a null control font with a non-null value counts as a
    /// change.
    /// </summary>
    protected bool SetProperty(TextControl control, Font value, [CallerMemberName] string propertyName = null) {
      if (control.Font == null && value == null) return false;
      if (control.Font != null && control.Font.Equals(value)) return false;
      control.Font = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    #region controls

    Label TextLabel { get; }
    Label PrefixLabel { get; }
    public NumericUpDown NumericControl { get; }

    #endregion // controls

    #endregion // constructor / public members

    #region private methods

    /// <summary>
    /// A disabled state overrides any chosen colour. Otherwise the unset marker maps to the system
    /// control text colour.
    /// </summary>
    Eto.Drawing.Color GetTextColor(Eto.Drawing.Color color) {
      if (!Enabled) return SystemColors.DisabledText;
      return color == UnsetColor ? SystemColors.ControlText : color;
    }

    void LabelOnMouse()
    {
      if (!TextLabel.Visible) return;
      PushLabel();
      NumericControl.Focus();
    }
    void PrefixLabelOnMouse() {
      NumericControl.Focus();
    }
    /// <summary>
    /// Hides the caption without clearing m_text_visible, and records that flag so PopLabel can
    /// tell whether it changed in the meantime.
    /// </summary>
    void PushLabel()
    {
      if (!TextLabel.Visible) return;
      m_push_text_visible = m_text_visible;
      TextLabel.Visible = false;
      NumericControl.TextColor = GetTextColor(m_numericupdown_text_color); 
    }
    /// <summary>
    /// Shows the caption again only if IsTextVisible is still true. Raises a change for
    /// IsTextVisible when the flag differs from the one PushLabel recorded, for example after a
    /// value change cleared it.
    /// </summary>
    void PopLabel()
    {
      if (m_text_visible)
      {
        if (!TextLabel.Visible) //Check if already Visible
          TextLabel.Visible = true;
        NumericControl.TextColor = NumericControl.BackgroundColor; 
      }
      if (m_push_text_visible != m_text_visible) OnPropertyChanged("IsTextVisible");
    }

    #endregion //local functions
    
    #region public properties

    public bool HideLabelWhenValueChanges
    {
      get { return m_hide_label_when_value_changes; }
      set { SetProperty(value, ref m_hide_label_when_value_changes); }
    }

    public bool IsTextVisible
    {
      get{ return m_text_visible; }
      set
      {
        // Returns early only when the flag and the label's visibility already match, so setting
        // true while the caption is pushed away shows it again.
        if (m_text_visible == value && m_text_visible == TextLabel.Visible) return;
        m_text_visible = value;
        TextLabel.Visible = value;
        NumericControl.TextColor = m_text_visible ? NumericControl.BackgroundColor : GetTextColor(m_numericupdown_text_color);
        OnPropertyChanged("IsTextVisible");
      }
    }

    // NumericControl
    public Eto.Drawing.Color NumericControlTextColor {
      get { return m_numericupdown_text_color; }
      set
      {
        // Acts only on a real change. The digits keep the background colour while the caption is
        // visible.
        if (!SetProperty(value, ref m_numericupdown_text_color)) return;
        NumericControl.TextColor = TextLabel.Visible ? NumericControl.BackgroundColor : GetTextColor(m_numericupdown_text_color);
      }
    }

    // TextLabel
    public string Text {
      get { return TextLabel.Text; }
      set { SetProperty(TextLabel, value); }
    }
    public Eto.Drawing.Color TextColor {
      get { return m_label_text_color; }
      // The label's colour is updated only when the stored colour changes, and it goes through
      // GetTextColor, so the unset marker and the disabled state still apply.
      set { if (SetProperty(value, ref m_label_text_color)) TextLabel.TextColor = GetTextColor(m_label_text_color); }
    }
    public Font TextFont {
      get { return TextLabel.Font; }
      set { SetProperty(TextLabel, value); }
    }

    // PrefixLabel
    public string Prefix {
      get { return PrefixLabel.Text; }
      set { SetProperty(PrefixLabel, value); }
    }
    public Eto.Drawing.Color PrefixColor
    {
      get { return m_prefix_text_color; }
      set { if (SetProperty(value, ref m_prefix_text_color)) PrefixLabel.TextColor = GetTextColor(m_prefix_text_color); }
    }
    public Font PrefixFont {
      get { return PrefixLabel.Font; }
      set { SetProperty(PrefixLabel, value); }
    }

    #endregion // public properties
  }
}
