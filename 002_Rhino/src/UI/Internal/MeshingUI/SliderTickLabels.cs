using System;
using System.Globalization;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Runtime;
using Rhino.UI.Controls;
using Slider = Eto.Forms.Slider;

namespace Rhino.UI.Internal.MeshingUI
{
  /// <summary>
  /// A drawable surface for custom tick labels on a <see cref="Eto.Forms.Slider"/>.
  /// </summary>
  internal class SliderTickLabels : Drawable
  {
    #region Constants

    /// <summary>
    /// Vertical padding above the tick label text, in pixels.
    /// </summary>
    private const float TopPadding = 2;

    /// <summary>
    /// Inset from the left and right edges of this control to the center of the first
    /// and last tick labels, in pixels, matching the slider's thumb travel.
    /// </summary>
    private static float TickInset
    {
      get { return HostUtils.RunningOnOSX ? 10f : 8f; }
    }
    #endregion

    #region Fields

    private readonly Font m_font = SystemFonts.Default(SystemFonts.Default().Size - 1);

    private readonly Slider m_slider;

    /// <summary>
    /// The Y coordinate, in pixels, at which to paint the tick label text so that
    /// its visible cap height is vertically centered within the reserved area.
    /// </summary>
    private readonly float m_text_y;
    #endregion

    #region Construction

    /// <summary>
    /// Creates a layout holding the label and the slider, with the tick labels beneath the slider.
    /// </summary>
    public static TableLayout CreateLayout(Label label, Slider slider)
    {
      label.VerticalAlignment = VerticalAlignment.Stretch;

      var outer = new TableLayout();
      outer.Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Width, 0);
      outer.Rows.Add(new TableRow(new TableCell(label), new TableCell(slider, true)));
      outer.Rows.Add(new TableRow(new TableCell(), new TableCell(new SliderTickLabels(slider), true)));
      return outer;
    }

    private SliderTickLabels(Slider slider)
    {
      m_slider = slider;

      float measured_height = m_font.MeasureString("0").Height;
      float font_scale = m_font.LineHeight > 0 ? measured_height / m_font.LineHeight : 1;

      // Cap heights are roughly 1.4x the lower-case x-height across common UI fonts.
      float visible_cap_height = 1.4f * m_font.XHeight * font_scale;
      // Distance from the top of the text box down to the top of the capitals. Subtracting it from
      // the padding below moves the glyphs up so the caps start at TopPadding.
      float baseline_to_cap = m_font.Baseline * font_scale - visible_cap_height;
      if (visible_cap_height <= 0 || baseline_to_cap < 0)
      {
        // Font metrics unavailable; fall back to simply positioning the baseline.
        visible_cap_height = measured_height;
        baseline_to_cap = 0;
      }

      // Reserve the visible cap height plus one pixel above and below it.
      m_text_y = TopPadding - baseline_to_cap;
      Height = (int)Math.Ceiling(TopPadding + visible_cap_height + 1);

      // Label positions depend on Width and the color depends on the slider's Enabled state, so
      // either change needs a repaint.
      SizeChanged += (_, _) => Invalidate();
      m_slider.EnabledChanged += (_, _) => Invalidate();
    }
    #endregion

    #region Protected methods

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      var min = m_slider.MinValue;
      var max = m_slider.MaxValue;
      // TickFrequency of zero or less is clamped to 1 so the label loop always advances; with zero
      // it would never end.
      var step = Math.Max(1, m_slider.TickFrequency);
      // A zero or inverted range has nothing to label and would divide by zero when computing the
      // per-unit width below.
      if (max <= min)
        return;

      var color = m_slider.Enabled ? ThemeSettings.Content.Text.Enabled : ThemeSettings.Content.Text.Disabled;
      // Pixels per slider unit across the inset track. For example, a 216 px control with an 8 px
      // inset and range 0..10 gives 20 px per unit.
      var width = (Width - 2 * TickInset) / (max - min);

      for (int i = min; i <= max; i += step)
      {
        string text = i.ToString(CultureInfo.CurrentCulture);
        float text_width = e.Graphics.MeasureString(m_font, text).Width;
        // Centers the text on its tick. With min 0, value 5, 20 px per unit and 12 px wide text,
        // the text starts at 8 + 100 - 6 = 102.
        float tick_x = TickInset + (i - min) * width - text_width / 2;

        // Clamps the end labels so they stay inside the control instead of being cut off at either
        // edge.
        tick_x = Math.Max(0, Math.Min(tick_x, Width - text_width));

        e.Graphics.DrawText(m_font, color, tick_x, m_text_y, text);
      }
    }
    #endregion
  }
}
