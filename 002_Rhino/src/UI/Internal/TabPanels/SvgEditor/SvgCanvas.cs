/*
 * Holds the SSE_SvgDrawable and sizes it to the largest whole multiple of the view model's image
 * size that fits within a 10-pixel margin, then centers it. Resizing runs when the panel size
 * changes or when the bound Size changes, and the chosen multiple also becomes the canvas
 * GridSize.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgCanvas : PixelLayout
  {
    public SvgCanvas()
    {
      BackgroundColor = AppearanceSettings.GetPaintColor(PaintColor.ViewplaneFrame).ToEto();
      Canvas = new SSE_SvgDrawable();
      Canvas.BindDataContext(
        c => c.Image,
        (SSE_SvgViewModel m) => m.Image,
        DualBindingMode.OneWay);
      // The binding is two-way, so a Size change on the view model reaches the SvgSize setter and
      // can trigger a resize.
      this.BindDataContext(
        c => c.SvgSize,
        (SSE_SvgViewModel m) => m.Size,
        DualBindingMode.TwoWay);

      Add(Canvas, Margin, Margin);
    }

    int Margin => 10;
    public SSE_SvgDrawable Canvas { get; }

    SSE_SvgViewModel ViewModel => DataContext as SSE_SvgViewModel;


    Size _svgSize = Size.Empty;
    Size SvgSize
    {
      get => _svgSize;
      set
      {
        if (value != _svgSize)
        {
          _svgSize = value;
          if (value.Width > 1 && value.Height > 1)
          {
            // Resize now when the panel already has a usable size; otherwise OnSizeChanged does it.
            if (Width > 1 && Height > 1 && ViewModel != null)
              ResizeCanvas();
          }
        }
      }
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      base.OnSizeChanged(e);
      if (Width > 1 && Height > 1 && ViewModel != null)
      {
        ResizeCanvas();
      }
    }


    void ResizeCanvas()
    {
      var roundedRect = RectangleF.FromSides(0, 0, Width - 1, Height - 1);
      roundedRect.Inflate(-Margin, -Margin);

      var drawingSize = ViewModel.Size;
      // Example: a 420×320 panel gives a 399×299 area, and a 32×16 image gives a ratio of 2. Since
      // 399/2 = 199.5 is not above 299, width limits the fit: 399/32 = 12, so the canvas is
      // 384×192.
      var ratio = drawingSize.Width / (float)drawingSize.Height;
      var maxWidth = roundedRect.Width / ratio;
      // The int cast floors the multiple so the canvas never overflows the area. An area smaller
      // than the image gives 0.
      var targetMult = maxWidth > roundedRect.Height ? (int)(roundedRect.Height / drawingSize.Height) : (int)(roundedRect.Width / drawingSize.Width);

      roundedRect.Width = targetMult * drawingSize.Width;
      roundedRect.Height = targetMult * drawingSize.Height;
      Canvas.GridSize = targetMult;
      Canvas.Size = new Size((int)roundedRect.Width, (int)roundedRect.Height);

      // Centering uses the full panel size, so the margin is only the lower bound on the gap.
      var moveX = (int)System.Math.Floor((Width - roundedRect.Width) / 2);
      var moveY = (int)System.Math.Floor((Height - roundedRect.Height) / 2);
      Move(Canvas, moveX, moveY);
    }
  }
}
