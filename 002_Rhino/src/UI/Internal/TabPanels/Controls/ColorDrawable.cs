/*
 * Shows a color swatch that is bound one way from a named property on the DataContext, and opens a
 * color dialog that writes picked colors back through reflection. OnPaint fills either the whole
 * control or only its left half, can outline the fill, highlights that outline while the mouse
 * hovers, and can draw black lines across the right part. OnMouseDown reacts only to primary
 * clicks inside the swatch area. It reads the current color through the property's getter and
 * calls the setter on each ColorChanged. Each style property redraws and raises PropertyChanged
 * only when its value actually changes.
 */
using Eto.Drawing;
using Eto.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class ColorDrawable : Drawable, INotifyPropertyChanged
  {
    private readonly string m_property_name;
    // fields
    private bool m_highlight_borders;
    private ColorDialog m_color_dialog;
    private Color m_fill_color;

    private bool m_top_line;
    private bool m_bottom_line;
    private bool m_full_width;
    private bool m_allow_alpha;
    private bool m_draw_outline;

    /// <summary>
    /// The binding is OneWay, so FillColor follows the data context but never writes to it. Writes
    /// go through the dialog opened in OnMouseDown.
    /// </summary>
    public ColorDrawable(string propertyName, int width = -1, int height = -1)
    {
      m_property_name = propertyName;
      Size = new Size(width, height);
      CanFocus = true;

      ToolTip = Localization.LocalizeString("Click to change the color", this, 2272);
      this.BindDataContext(Binding.Property<Color>(nameof(FillColor)), Binding.Property<Color>(propertyName), DualBindingMode.OneWay);

      MouseEnter += OnMouseEnter;
      MouseLeave += OnMouseLeave;
    }

    /// <summary>
    /// Hover only toggles the highlight flag, and Invalidate makes OnPaint redraw the outline in
    /// the highlight color.
    /// </summary>
    private void OnMouseEnter(object sender, MouseEventArgs e)
    {
      m_highlight_borders = true;
      Invalidate();
    }

    private void OnMouseLeave(object sender, MouseEventArgs e)
    {
      m_highlight_borders = false;
      Invalidate();
    }

    private void SetDrawOutline(ColorDrawable control, bool value)
    {
      if (control != null)
        control.DrawOutline = value;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Half the width marks the swatch's right edge when FullWidth is off: a Width of 40 gives
      // 20.
      var mid_point = (float)Width / 2f;

      if (FullWidth)
      {
        // fill
        if (DrawOutline)
        {
          // The fill is inset by one pixel so the outline drawn from the origin does not cover it.
          e.Graphics.FillRectangle(FillColor, 1, 1, Width - 2, Height - 2);
          var color = m_highlight_borders ? ThemeSettings.Content.Highlight : ThemeSettings.Content.Entry.Enabled.Border;
          e.Graphics.DrawRectangle(color, 0, 0, Width - 2, Height - 2);
        }
        else
          e.Graphics.FillRectangle(FillColor, 0, 0, Width, Height);
      }
      else
      {
        // fill
        if (DrawOutline)
        {
          e.Graphics.FillRectangle(FillColor, 1, 1, mid_point - 1, Height - 2);

          // outline
          var color = m_highlight_borders ? ThemeSettings.Content.Highlight : ThemeSettings.Content.Entry.Enabled.Border;
          e.Graphics.DrawRectangle(color, 0, 0, mid_point, Height - 1);
        }
        else
          e.Graphics.FillRectangle(FillColor, 0, 0, mid_point, Height);
      }


      // Lines start two pixels right of the midpoint, so with a Width of 40 they run from x 22 to
      // 39. The same offset applies in FullWidth mode, so the lines then cross the swatch.
      var height1 = Height - 1;
      mid_point += 2;

      // draw lines
      if (DrawTopLine)
        e.Graphics.DrawLine(Pens.Black, mid_point, 0, Width - 1, 0);

      if (DrawBottomLine)
        e.Graphics.DrawLine(Pens.Black, mid_point, height1, Width - 1, height1);
    }


    protected override void OnMouseDown(MouseEventArgs e)
    {
      // if we have a data context and a property name associated with this control and the mouse down is
      // above our midway point, try to find a color property that we can control right here
      var width = Width;
      // The clickable area is the whole width only in FullWidth mode and otherwise the left half:
      // with a Width of 40, a click at X 25 goes to the base handler.
      if (!FullWidth)
        width /= 2;

      if (e.Buttons != MouseButtons.Primary || e.Location.X > width || string.IsNullOrEmpty(m_property_name))
      {
        base.OnMouseDown(e);
        return;
      }

      // The property is found by name on the runtime type of DataContext, and a missing context or
      // property leaves the click unhandled.
      var property = DataContext?.GetType()?.GetProperty(m_property_name);
      if (property == null)
      {
        base.OnMouseDown(e);
        return;
      }

      // set handled and do your job
      e.Handled = true;

      // get our methods, create our dialog. note, assume that the get_method is valid, since it meets our attribute requirements
      var get_method = property.GetGetMethod();
      var set_method = property.GetSetMethod();

      // The getter's result is cast to Color, so the named property must hold a Color, and the
      // dialog opens at the current value.
      m_color_dialog = new ColorDialog { Color = (Color)get_method.Invoke(DataContext, new object[0]) };
      m_color_dialog.AllowAlpha = AllowAlpha;
      // Each change is written back through the setter at once, and the one-way binding then
      // updates FillColor.
      m_color_dialog.ColorChanged += (sender, args) => 
      {
        var new_color = m_color_dialog.Color; 
        set_method.Invoke(DataContext, new object[] {new_color});
      };

      m_color_dialog.ShowDialog(null);
    }

    /// <summary>
    /// The equality check skips redundant repaints and change notifications. The boolean style
    /// properties below follow the same pattern, and their getters are private, so only this
    /// control reads them.
    /// </summary>
    public Color FillColor
    {
      get => m_fill_color;
      set
      {
        if (m_fill_color == value) return;

        m_fill_color = value;
        Invalidate();
        OnPropertyChanged(nameof(FillColor));
      }
    }

    public bool DrawTopLine
    {
      private get => m_top_line;
      set
      {
        if (m_top_line == value) return;
        m_top_line = value;
        Invalidate();
        OnPropertyChanged(nameof(DrawTopLine));
      }
    }

    public bool DrawBottomLine
    {
      private get => m_bottom_line;
      set
      {
        if (m_bottom_line == value) return;
        m_bottom_line = value;
        Invalidate();
        OnPropertyChanged(nameof(DrawBottomLine));
      }
    }

    public bool FullWidth
    {
      private get => m_full_width;
      set
      {
        if (m_full_width == value) return;

        m_full_width = value;
        Invalidate();
        OnPropertyChanged(nameof(FullWidth));
      }
    }

    /// <summary>
    /// Read only when the dialog is created, so a change takes effect on the next click.
    /// </summary>
    public bool AllowAlpha
    {
      private get => m_allow_alpha;
      set
      {
        if (m_allow_alpha == value) return;

        m_allow_alpha = value;
        Invalidate();
        OnPropertyChanged(nameof(AllowAlpha));
      }
    }

    public bool DrawOutline
    {
      private get => m_draw_outline;
      set
      {
        if (m_draw_outline == value) return;

        m_draw_outline = value;
        Invalidate();
        OnPropertyChanged(nameof(DrawOutline));
      }
    }
  }
}
