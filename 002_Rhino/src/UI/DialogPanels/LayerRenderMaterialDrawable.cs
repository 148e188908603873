/*
 * Draws a layer's render material preview as a circle, or an empty placeholder ring when there is
 * no preview image. Each property setter repaints and raises PropertyChanged only when the value
 * actually changes. This lets the cell's bindings drive it without redundant redraws.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Rhino.Runtime;

#pragma warning disable 1591

namespace Rhino.UI.DialogPanels
{
  class LayerRenderMaterialDrawable : Drawable
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public LayerRenderMaterialDrawable()
    {
        // Fixed square of 20 units on macOS and 16 elsewhere.
        Height = Width = HostUtils.RunningOnOSX ? 20 : 16;
    }

    Image m_material_image;

    public Image MaterialImage
    {
      get => m_material_image;
      set
      {
        if (m_material_image != value)
        {
          m_material_image = value;
          Invalidate();

          OnPropertyChanged(nameof(MaterialImage));
        }
      }
    }

    bool m_show_placeholder;
    public bool ShowPlaceholder
    {
      get => m_show_placeholder;
      set
      {
        if (m_show_placeholder != value)
        {
          m_show_placeholder = value;
          Invalidate();

          OnPropertyChanged(nameof(ShowPlaceholder));
        }
      }
    }

    protected override void OnPaint(PaintEventArgs args)
    {
        base.OnPaint(args);

        args.Graphics.AntiAlias = true;
        // A 20x16 size becomes a 15x15 square moved down by 0.5 to center it vertically, before
        // pixel snapping and the 1-unit inset.
        var rect = new RectangleF(Size);
        var fullHeight = rect.Height;
        rect.Width = rect.Height = Math.Min(rect.Width, rect.Height);
        rect.Size -= 1f;
        rect.Y += (fullHeight - rect.Height) / 2;
        rect = SwatchGraphics.SnapToPixel(rect, SwatchGraphics.Scale);
        rect.Inflate(-Padding1, -Padding1);
        if (MaterialImage is not null)
        {
          // The outline color fills the circle first, and then the image is drawn clipped to the
          // same ellipse.
          args.Graphics.FillEllipse(OutlineColor, rect);
          var path = new GraphicsPath();
          path.AddEllipse(rect.Left, rect.Top, rect.Width, rect.Height);
          path.CloseFigure();
          args.Graphics.SetClip(path);
          args.Graphics.DrawImage(MaterialImage, rect);
        }
        else if (ShowPlaceholder)
        {
          // The placeholder is a one-unit gray ring around a fill in the list background color.
          args.Graphics.FillEllipse(Colors.Gray, rect);
          rect.Inflate(-Padding1, -Padding1);
          args.Graphics.FillEllipse(ThemeSettings.Content.List.Enabled.Background, rect);
        }
    }

    void OnPropertyChanged([CallerMemberName] string memberName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));

    static Color OutlineColor => HostUtils.RunningInDarkMode ? Color.FromArgb(225, 225, 225, 255) : Colors.Black;
    static readonly float Padding1 = 1;
  }
}
