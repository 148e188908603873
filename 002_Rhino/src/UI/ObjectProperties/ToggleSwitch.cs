/*
 * Draws an on/off switch as a rounded track with a round knob, and flips it when the primary
 * button is released. Each state setter ignores a value that is unchanged, and otherwise repaints
 * and raises PropertyChanged with its own property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// An on/off switch. Clicking flips IsOn and clears Indeterminate; an indeterminate switch (the
  /// selection varies) draws its knob in the middle.
  /// </summary>
  class ToggleSwitch : Drawable, INotifyPropertyChanged
  {
    bool m_is_on;
    bool m_indeterminate;

    public ToggleSwitch()
    {
      Size = new Size(36, 18);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    void OnPropertyChanged([CallerMemberName] string memberName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }

    public bool IsOn
    {
      get => m_is_on;
      set
      {
        if (m_is_on == value)
          return;
        m_is_on = value;
        Invalidate();
        OnPropertyChanged();
      }
    }

    public bool Indeterminate
    {
      get => m_indeterminate;
      set
      {
        if (m_indeterminate == value)
          return;
        m_indeterminate = value;
        Invalidate();
        OnPropertyChanged();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // A disabled switch, or a release of any other button, leaves the state unchanged and the
      // event unhandled.
      if (!Enabled || e.Buttons != MouseButtons.Primary)
        return;
      // Clearing this first means an indeterminate switch shows its flipped IsOn at once.
      Indeterminate = false;
      IsOn = !IsOn;
      e.Handled = true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // At the default 36 by 18 size the bounds are 35 by 17, so a radius of 8.5 gives the track
      // semicircular ends.
      var bounds = new RectangleF(0, 0, Width - 1, Height - 1);
      var radius = bounds.Height / 2;
      var track = IsOn && !Indeterminate ? SystemColors.Highlight : SystemColors.ControlBackground;
      using (var path = GraphicsPath.GetRoundRect(bounds, radius))
      {
        e.Graphics.FillPath(track, path);
        e.Graphics.DrawPath(SystemColors.ControlText, path);
      }
      // With 35 by 17 bounds, the knob's x is 0 when off, 18 when on and 9 when indeterminate.
      var knob_x = Indeterminate ? (bounds.Width - bounds.Height) / 2 : IsOn ? bounds.Width - bounds.Height : 0;
      // The knob is inset 2 pixels, so its diameter is the track height less 4.
      e.Graphics.FillEllipse(Enabled ? SystemColors.ControlText : SystemColors.DisabledText, new RectangleF(knob_x + 2, 2, bounds.Height - 4, bounds.Height - 4));
    }
  }
}
