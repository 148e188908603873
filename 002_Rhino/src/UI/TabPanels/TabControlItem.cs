/*
 * Lays out a single tab in a tab strip. It measures the tab's text and image and grows a
 * caller-supplied rectangle along the strip's axis. It also records where the image and text
 * should be drawn and builds a rounded outline path. The outline is open on the side that meets
 * the content area. The caller keeps the rectangle, and this object owns the path and disposes it
 * when it is replaced or when the item is disposed.
 */
namespace Rhino.UI.TabPanels
{
  using Eto.Drawing;
  using Eto.Forms;


  internal class TabControlItem : System.IDisposable
  {
    /// <summary>
    /// Owned path, built by MakePath; released by the Path setter or Dispose.
    /// </summary>
    GraphicsPath _path;
    public GraphicsPath Path
    {
      get { return _path; }
      // Assigning a different path disposes the previous one, so anyone still holding the old
      // instance must not draw it afterwards; assigning the same instance does nothing.
      set
      {
        if (!ReferenceEquals(_path, value))
        {
          _path?.Dispose();
          _path = value;
        }
      }
    }

    public ITabPanelCollectionItem Controller { get; }

    /// <summary>
    /// Width is the gap at each end along the strip's axis. Height is the inset of the image across
    /// the axis.
    /// </summary>
    public static Size ItemPadding { get; } = new Size(10, 2);

    public TabControlItem(ITabPanelCollectionItem controller)
    {
      Controller = controller;
    }

    public Eto.Drawing.Icon Image => Controller.Image;

    public RectangleF ImageRectangle { get; set; }

    public PointF TextLocation { get; set; }

    public string Text => Controller.LocalizedText ?? "";

    public float TextWidth { get; set; }

    public void Dispose()
    {
      _path?.Dispose();
      _path = null;
    }

    /// <summary>
    /// Only rect's position and its size across the strip are inputs; its length along the strip is
    /// rebuilt from scratch and written back. Example, top-docked text-only tab whose text measures
    /// 40 wide: Width = 10 + 40 + 10 = 60. With an image, the image width plus a 4-unit spacer are
    /// added between the leading padding and the text.
    /// </summary>
    public void MakePath(TabControlDisplayStyle displayStyle, ControlBarDockLocation dockLocation, Font font, ref RectangleF rect)
    {
      this.Path = new GraphicsPath();

      // Bitmap style shows only the image, Text style only the text, and any other style both.
      var includeImage = displayStyle != TabControlDisplayStyle.Text;
      var includeText = (displayStyle != TabControlDisplayStyle.Bitmap);

      var textSize = SizeF.Empty;
      var imageSize = TabControl.ImageSize;

      if (includeText)
      {
        var text = this.Text;
        if (string.IsNullOrEmpty(text))
        {
          // An empty label is measured with a sample string, so the tab still gets text-sized
          // extents instead of collapsing.
          text = "Wj";
        }
        textSize = font.MeasureString(text);
        this.TextWidth = textSize.Width;
      }
      else
      {
        this.TextWidth = 0;
        this.TextLocation = PointF.Empty;
      }

      if (!includeImage)
      {
        this.ImageRectangle = RectangleF.Empty;
      }

      var pad = ItemPadding;
      // For side docking the tab grows downward. The text's measured width is added to the height
      // and its measured height is centred across the width, so the text runs along the vertical
      // axis.
      if (dockLocation == ControlBarDockLocation.Left ||
          dockLocation == ControlBarDockLocation.Right)
      {
        rect.Height = pad.Width;
        if(includeImage)
        {
          // The image sits just after the leading padding, at the current bottom, inset pad.Height
          // from the left edge.
          this.ImageRectangle = new RectangleF(new PointF(rect.Left + pad.Height, rect.Bottom), imageSize);
          rect.Height += imageSize.Height;
        }

        var isLeft = dockLocation == ControlBarDockLocation.Left;

        if(includeText)
        {
          if (includeImage)
          {
            rect.Height += 4;
          }
          var inset = (rect.Width - textSize.Height) / 2;
          // The text anchor is the inset point nearest the left edge for a left dock and nearest
          // the right edge for a right dock.
          this.TextLocation = new PointF(isLeft ? rect.Left + inset : rect.Right - inset, rect.Bottom);
          rect.Height += textSize.Width;
        }

        rect.Height += pad.Width;

        // The left-docked outline rounds the two left corners with 6x6 arcs (radius 3) and leaves
        // the right side open toward the content.
        if (isLeft)
        {
          Path.AddLine(rect.Right, rect.Top, rect.Left + 3, rect.Top);              // t
          Path.AddArc(rect.Left, rect.Top, 6, 6, -90, -90);                         // tl
          Path.AddLine(rect.Left, rect.Top + 3, rect.Left, rect.Bottom - 3);        // l
          Path.AddArc(rect.Left, rect.Bottom - 6, 6, 6, 180, -90);                  // bl
          Path.AddLine(rect.Left + 3, rect.Bottom, rect.Right, rect.Bottom);        // b
        }
        else
        {
          // The right-docked outline uses Right - 1 as its edge, rounds the right corners and
          // leaves the left side open.
          var x = rect.Right - 1;
          Path.AddLine(rect.Left, rect.Top, x - 3, rect.Top);                  // t
          Path.AddArc(x - 6, rect.Top, 6, 6, -90, 90);                         // tr
          Path.AddLine(x, rect.Top + 3, x, rect.Bottom - 3);                   // r
          Path.AddArc(x - 6, rect.Bottom - 6, 6, 6, 0, 90);                    // br
          Path.AddLine(x - 3, rect.Bottom, rect.Left, rect.Bottom);            // b
        }
      }
      else
      {
        rect.Width = pad.Width;
        if (includeImage)
        {
          this.ImageRectangle = new RectangleF(new PointF(rect.Right, rect.Top + pad.Height), imageSize);
          rect.Width += imageSize.Width;
        }
        if(includeText)
        {
          if (includeImage)
          {
            rect.Width += 4;
          }
          this.TextLocation = new PointF(rect.Right, rect.Top + ((rect.Height - textSize.Height) / 2));
          rect.Width += textSize.Width;
        }
        rect.Width += pad.Width;

        // The horizontal outline runs up the left side, across the top with rounded corners and
        // down the right side, leaving the bottom open.
        Path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top + 3);           // l
        Path.AddArc(rect.Left, rect.Top, 6, 6, 180, 90);                         // tl
        Path.AddLine(rect.Left + 3, rect.Top, rect.Right - 3, rect.Top);         // t
        Path.AddArc(rect.Right - 6, rect.Top, 6, 6, 270, 90);                    // tr
        Path.AddLine(rect.Right, rect.Top + 3, rect.Right, rect.Bottom);         //r
      }
    }
  }
}
