/*
 * Draws a small clickable button that shows either a cached icon centered in the control or, when
 * no icon is present, a sidebar toggle glyph. Hover and press state is kept in ButtonStateColors,
 * and a rounded background is painted while the mouse is over or pressed. Click is raised
 * asynchronously after a primary-button release inside the control.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal sealed class ImageResourceButton : BaseDrawable
  {
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    private ButtonStateColors _state;
    bool _leftSidebarPin;

    private bool _isExpanded;
    
    /// <summary>
    /// Takes Image from the shared icon cache at the requested size. When the lookup gives null,
    /// OnPaint falls back to the glyph.
    /// </summary>
    public ImageResourceButton(string imageResourceId, Eto.Drawing.Size imageSize) : base(false)
    {
      _state = new ButtonStateColors(this, false);
      Image = Icons.TryGet(imageResourceId, imageSize);
      Size = imageSize;
    }


    /// <summary>
    /// Leaves Image null, so this button always paints the sidebar toggle glyph, pinned left or
    /// right by leftSidebarPin.
    /// </summary>
    public ImageResourceButton(Eto.Drawing.Size imageSize, bool leftSidebarPin)
      : base(false)
    {
      _state = new ButtonStateColors(this, false);
      _leftSidebarPin = leftSidebarPin;
      Size = imageSize;
    }

    public Icon Image { get; }

    /// <summary>
    /// Repaints only on a real change and only once loaded, so setting the value before display
    /// causes no redraw.
    /// </summary>
    public bool IsExpanded
    {
      get => _isExpanded;
      set
      {
        if (_isExpanded == value)
          return;
        _isExpanded = value;
        if (Loaded)
          Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var g = e.Graphics;
      var s = Size;

      if (_state.IsMouseOver || _state.IsMouseDown)
      {
        using (var roundedRect = GraphicsPath.GetRoundRect(RectangleF.FromSides(0, 0, s.Width - 1, s.Height - 1), 2))
        {
          g.FillPath(_state.BackgroundColor, roundedRect);
        }
      }

      if (Image == null)
      {
        DrawSidebarToggleGlyph(g, s);
      }
      else
      {
        var clientSize = ClientSize;
        var x = 0;
        // Centers the icon when the control is larger, otherwise draws it at 0. For example, a
        // width of 24 and an image width of 16 give x = (24 - 16) / 2 = 4.
        if (clientSize.Width > Image.Width) x = (clientSize.Width - Image.Width) / 2;
        var y = 0;
        if (clientSize.Height > Image.Height) y = (clientSize.Height - Image.Height) / 2;
        g.DrawPixelPerfectImage(ParentWindow?.LogicalPixelSize, Image, new PointF(x, y));
      }
    }

    /// <summary>
    /// For example, a height of 25 gives a size of 15, which becomes 14. Then sep = 5, so the
    /// divider sits 5 units in from the pinned side.
    /// </summary>
    void DrawSidebarToggleGlyph(Graphics g, Size controlSize)
    {
      // draw sidebar toggle glyph at 60% of the control height
      int size = (int)(controlSize.Height * 0.6);
      if (size % 2 == 1) size--; // make it even so it is centered
      int width = size;
      int x = (controlSize.Width - width) / 2;
      int y = (controlSize.Height - size) / 2;

      Rectangle rc = new Rectangle(x, y, width, size);

      int sep = (int)(width * 0.4f); // separator between expand/contract sides
      int v = _leftSidebarPin ? rc.Left + sep : rc.Right - sep;

      var pixelSize = ParentWindow?.LogicalPixelSize ?? 1;
      if (pixelSize <= 0) pixelSize = 1;
      // With a LogicalPixelSize of 2, the result is 1 logical unit, which gives about two device
      // pixels for every stroke.
      float pixel = 2f / pixelSize; // roughly 2 pixels on screen
      var color = _state.TextColor;
      if (!HostUtils.RunningInDarkMode)
        color.A *= 0.8f;

      // draw it . ([L]) and ([R])
      g.AntiAlias = false;

      // When expanded, the area between the pinned edge and the divider is filled solid.
      if (_isExpanded)
      {
        var fillRect = _leftSidebarPin
          ? Rectangle.FromSides(rc.Left, rc.Top, v, rc.Bottom)
          : Rectangle.FromSides(v, rc.Top, rc.Right, rc.Bottom);
        g.FillRectangle(color, fillRect);
      }

      // Draws the four borders and then the divider, which is centered on v.
      g.FillRectangle(color, rc.Left, rc.Top, rc.Width, pixel);
      g.FillRectangle(color, rc.Left, rc.Bottom - pixel, rc.Width, pixel);
      g.FillRectangle(color, rc.Left, rc.Top, pixel, rc.Height);
      g.FillRectangle(color, rc.Right - pixel, rc.Top, pixel, rc.Height);
      g.FillRectangle(color, v - pixel / 2, rc.Top, pixel, rc.Height);
    }

    public event EventHandler<MouseEventArgs> Click;

    /// <summary>
    /// The handler runs later on the UI loop through AsyncInvoke, not inside the mouse event.
    /// </summary>
    private void OnClick(MouseEventArgs e)
    {
      if (Click != null)
        Application.Instance.AsyncInvoke(() => Click.Invoke(this, e));
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Deferred so that the repaint happens after the size change has been applied.
      Application.Instance.AsyncInvoke(Invalidate);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      _state.IsMouseOver = true;
      e.Handled = true;
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      _state.IsMouseOver = false;
      e.Handled = true;
      base.OnMouseLeave(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Buttons == MouseButtons.Primary)
      {
        _state.IsMouseDown = true;
        e.Handled = true;
      }

      base.OnMouseDown(e);
    }

    /// <summary>
    /// Clears the pressed state only for the primary button. Click fires only when the release
    /// point is still inside the control bounds.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (e.Buttons == MouseButtons.Primary)
      {
        e.Handled = true;
      }

      base.OnMouseUp(e);
      // fire event on mouse up
      if (e.Buttons == MouseButtons.Primary)
      {
        _state.IsMouseDown = false;
        var bounds = new RectangleF(Size);
        if (bounds.Contains(e.Location))
        {
          OnClick(e); // fire click event if still over control
        }
        Invalidate(); // redraw
      }
    }
  }
}
