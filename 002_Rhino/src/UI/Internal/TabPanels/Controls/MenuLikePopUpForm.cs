/*
 * Borderless pop-up drawn like a menu. A pixel layout holds a canvas that paints a rounded frame
 * over the whole form, plus a transparent panel inset by a 1 px margin that hosts the real
 * content. Content replaces the base property: it routes the control into that panel and sizes the
 * form to fit it, and size changes keep the frame and panel in step.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  using Runtime = Rhino.Runtime;
  class MenuLikePopUpForm : BorderlessPopUpForm
  {
    protected MenuLikePopUpForm() : base(true)
    {
      PixelLayout = new BasePixelLayout(false);
      Border = new Canvas();
      ContentControl = new Panel
      {
        Padding = 0,
        BackgroundColor = Colors.Transparent
      };

      PixelLayout.Add(Border, 0, 0);
      PixelLayout.Add(ContentControl, Margin, Margin);

      this.Padding = 0;
      base.Content = PixelLayout;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (this.Width > 0 && this.Height > 1)
      {
        Border.Size = this.Size;
        ContentControl.Width = this.Width - Margins;
        ContentControl.Height = this.Height - Margins;
      }
    }

    public Control Content
    {
      get => ContentControl.Content;
      set
      {
        if (ContentControl.Content != value)
        {
          if (value != null)
          {
            var preferredSize = value.GetPreferredSize();
            if (preferredSize.Width > 1 && preferredSize.Height > 1)
            {
              // Adds 2 px for the margins and rounds up. For example, a preferred size of 120.4 ×
              // 40 gives a 123 × 42 form.
              Width = (int)Math.Ceiling(preferredSize.Width + Margins);
              Height = (int)Math.Ceiling(preferredSize.Height + Margins); 
            }

            value.BackgroundColor = Colors.Transparent;
          }
          ContentControl.Content = value;
        }
      }
    }

    public Padding Padding
    {
      get => ContentControl.Padding;
      set => ContentControl.Padding = value;
    }

    Panel ContentControl { get; }
    private PixelLayout PixelLayout { get; }
    Canvas Border { get; }

    private static int Radius => Runtime.HostUtils.RunningOnOSX ? 10 : 5;
    private int Margin => 1;
    private int Margins => Margin * 2;

    class Canvas : Drawable
    {
      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        // The rectangle stops 1 px short of the right and bottom edges so the stroke stays inside
        // the canvas. Corners use a radius of 10 on macOS and 5 elsewhere.
        using (var path = GraphicsPath.GetRoundRect(RectangleF.FromSides(0, 0, Width - 1, Height - 1), Radius))
        {
          using (var pen = new Pen(ThemeSettings.Frame.Edge))
          {
            e.Graphics.DrawPath(pen, path);
          }
        }
      }
    }
  }
}
