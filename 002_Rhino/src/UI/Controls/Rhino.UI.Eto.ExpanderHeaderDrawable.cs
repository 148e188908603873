/*
 * Draws a 21 pixel high expander header: an optional expand or collapse icon, heading text, and a
 * line from just past the text to the right edge. When Collapsible is set, a mouse click flips
 * Expanded, and the ExpandedChanged event fires only when the value really changes. The text and
 * line colors are fetched from the native paint manager on each paint and switch to their disabled
 * parts when the control is disabled. Property setters share SetProperty so that unchanged values
 * cause no repaint.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.UI.Controls;

namespace Rhino.UI.Controls
{
  internal class ExpanderHeaderDrawable : Drawable
  {
    const int SPACING = 2;
    string m_text;
    bool m_expanded;
    bool m_collapsible = true;

    public ExpanderHeaderDrawable()
    {
      Height = 21;
    }

    /// <summary>
    /// The alpha is forced to 255, so any alpha in the source color is dropped.
    /// </summary>
    static Color ToColor(System.Drawing.Color color)
    {
      return Color.FromArgb(color.R, color.G, color.B, 255);
    }

    /// <summary>
    /// Returns true only when the value changed, so callers can raise events just on real changes;
    /// a change also triggers a repaint.
    /// </summary>
    protected bool SetProperty<T>(T value, ref T member)
    {
      if (member.Equals(value))
        return false;
      member = value;
      Invalidate();
      return true;
    }

    /// <summary>
    /// Only a Label supplies text; any other control leaves Text as it is.
    /// </summary>
    public void TextFromHeaderControl(Control control)
    {
      if (control is Label label)
      {
        Text = label.Text;
      }
    }

    Color TextColor => ToColor(System.Drawing.Color.FromArgb(UnsafeNativeMethods.CRhinoUiPaintManager_DrawExpanderHeaderDefaultColor(Enabled ? UnsafeNativeMethods.PaintManagerExpanderHeaderDefaultColorPart.TextColor : UnsafeNativeMethods.PaintManagerExpanderHeaderDefaultColorPart.DisabledTextColor)));
    Color LineColor => ToColor(System.Drawing.Color.FromArgb(UnsafeNativeMethods.CRhinoUiPaintManager_DrawExpanderHeaderDefaultColor(Enabled ? UnsafeNativeMethods.PaintManagerExpanderHeaderDefaultColorPart.Line : UnsafeNativeMethods.PaintManagerExpanderHeaderDefaultColorPart.DisabledLine)));
    
    public static Color HeaderColor => ToColor(System.Drawing.Color.FromArgb(UnsafeNativeMethods.CRhinoUiPaintManager_DrawExpanderHeaderDefaultColor(UnsafeNativeMethods.PaintManagerExpanderHeaderDefaultColorPart.Header)));

    public bool Collapsible
    {
      get => m_collapsible;
      set => SetProperty(value, ref m_collapsible);
    }

    public string Text
    {
      // A null stored text reads as empty, and the setter compares ordinally against that.
      get => m_text ?? "";
      set
      {
        if (Text.Equals(value, StringComparison.Ordinal))
          return;
        m_text = value;
        Invalidate();
      }
    }

    /// <summary>
    /// The x where text starts: 0 when not collapsible, 1 when the icon size is empty, else the
    /// icon width plus SPACING, so a 9 wide icon gives 11.
    /// </summary>
    public int TextLeft => Collapsible ? ExpanderIcons.Size.IsEmpty ? 1 : ExpanderIcons.Size.Width + SPACING : 0;

    public bool Expanded
    {
      get => m_expanded;
      set
      {
        // The event is raised only when SetProperty reports a change.
        if (SetProperty(value, ref m_expanded))
          ExpandedChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler<EventArgs> ExpandedChanged;

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (Collapsible)
      {
        Expanded = !Expanded;
        Invalidate();
      }
      // The mouse down is marked handled even when the header is not collapsible.
      e.Handled = true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var g = e.Graphics;
      var rect = new RectangleF(ClientSize);

      g.AntiAlias = true;
      if (Collapsible)
      {
        var image = ExpanderIcons.Get(Expanded, false);
        if (image != null)
        {
          // Saves the interpolation mode and restores it after drawing the icon, so later drawing
          // keeps the old setting.
          var old = e.Graphics.ImageInterpolation;
          e.Graphics.ImageInterpolation = ImageInterpolation.High;
          var size = ExpanderIcons.Size;
          // Centers the icon vertically: a 21 high header with a 9 high icon draws it at y 6.
          e.Graphics.DrawImage(image, 0, (ClientSize.Height - size.Height) / 2f, size.Width, size.Height);
          e.Graphics.ImageInterpolation = old;
        }
      }
      var font = Rhino.Resources.EtoFonts.HeadingFont;
      var textSize = g.MeasureString(font, Text);
      g.DrawText(font, TextColor, TextLeft, (rect.Height - textSize.Height) / 2, Text);

      // The line begins SPACING past the end of the text and runs along the vertical center to the
      // right edge.
      g.DrawLine(LineColor, TextLeft + textSize.Width + SPACING, rect.Center.Y, rect.Right, rect.Center.Y);
    }
  }
}
