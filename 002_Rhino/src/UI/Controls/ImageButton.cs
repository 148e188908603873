/*
 * Owner-drawn button that paints a rounded fill and border from ButtonStateColors, then draws a
 * centred, pixel-aligned icon with optional overlays. Mouse handlers update the hover and pressed
 * flags on ButtonState and repaint. Click is raised only when the primary button is released
 * inside the control after being pressed on it. Image and DisabledImage size the control
 * automatically until an explicit Size is set. Icons are loaded at the toolbar panel button size.
 * The resource-id constructors also register a theme callback that reloads those icons.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Internal;
using Rhino.UI.Internal.TabPanels;

#pragma warning disable CA1416

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Represents a mouse hover, down, and mouse click theme-aware custom control drawn with a 22x22 image.
  /// </summary>
  public class ImageButton : Drawable
  {
    /// <summary>
    /// Keys into the control's Properties store for the command and its parameter.
    /// </summary>
    static readonly object Command_Key = new object();
    static readonly object CommandParameter_Key = new object();

    public event EventHandler<EventArgs> Click;

    /// <summary>
    /// This is called when the button is clicked (or the space or enter key)
    /// </summary>
    /// <param name="e">Event details</param>
    protected virtual void OnClick(EventArgs e)
    {
      Click?.Invoke(this, e);
    }

    /// <summary>
    /// Gets or sets the command to invoke when pressed.
    /// </summary>
    /// <value>The command.</value>
    public System.Windows.Input.ICommand Command
    {
      get { return Properties.GetCommand(Command_Key); }
      set
      {
        // The callbacks let the Eto property store set Enabled from the command's CanExecute,
        // attach and detach a Click handler, and read CommandParameter when the command runs.
        Properties.SetCommand(
            Command_Key,
            value,
            e => Enabled = e,
            r => Click += r,
            r => Click -= r,
            () => CommandParameter
        );
      }
    }

    /// <summary>
    /// Gets or sets the command parameter.
    /// </summary>
    /// <value>The command parameter.</value>
    public object CommandParameter
    {
      get { return Properties.Get<object>(CommandParameter_Key); }
      set
      {
        // Changing the parameter re-queries the command's CanExecute, which can change Enabled.
        Properties.Set(
            CommandParameter_Key,
            value,
            () => Properties.UpdateCommandCanExecute(Command_Key)
        );
      }
    }

    protected bool IsMouseOver => (ButtonState.State & ButtonStateColors.ButtonState.MouseOver) != 0;
    protected bool IsMouseDown => (ButtonState.State & ButtonStateColors.ButtonState.MouseDown) != 0;

    /// <summary>
    /// Gets a color-saavy button state to calculate theme-specific hover, click, and check state colors
    /// </summary>
    internal ButtonStateColors ButtonState { get; }

    [Obsolete("This property is no longer supported")]
    public Brush HoverBrush { get; set; }
    [Obsolete("This property is no longer supported")]
    public Pen HoverBorderPen { get; set; }

    [Obsolete("This property is no longer supported")]
    public Brush HighlightBrush { get; set; }
    [Obsolete("This property is no longer supported")]
    public Pen HighlightBorderPen { get; set; }

    /// <summary>
    /// The main image of the control
    /// </summary>
    public Image Image
    {
      get { return image; }
      set
      {
        // Only a different instance triggers a resize and repaint.
        if (!ReferenceEquals(image, value))
        {
          image = value;
          if (!sizeSet)
            Size = image?.Size * iconSize / 16 ?? new Size(-1, -1);
          Invalidate();
        }
      }
    }
    private Image image;

    internal bool UseOverlayIcon { get; set; }
    internal bool UseFavoriteStarOverlay { get; set; }

    Image _overlayIcon;

    /// <summary>
    /// Gets or sets a value indicating whether to mask the <see cref="Image"/> or <see cref="DisabledImage"/> with the <see cref="ButtonState"/>.BackgroundColor.
    /// </summary>
    public bool MaskImageWithBackgroundColorWhenDisabled
    {
      get { return _maskImageWithBackgroundColorWhenDisabled; }
      set
      {
        if (_maskImageWithBackgroundColorWhenDisabled != value)
        {
          _maskImageWithBackgroundColorWhenDisabled = value;
          if (Visible && Loaded)
          {
            Invalidate();
          }
        }
      }
    }
    bool _maskImageWithBackgroundColorWhenDisabled;

    /// <summary>
    /// Read from toolbar settings on every use, so icon sizing follows the current setting.
    /// </summary>
    private int iconSize => ToolbarSettings.Instance.Buttons.PanelButtonSize;

    /// <summary>
    /// Gets or sets the image for disabled.
    /// </summary>
    /// <value>The disabled image.</value>
    public Image DisabledImage
    {
      get { return _disabledImage; }
      set
      {
        if (!ReferenceEquals(_disabledImage, value))
        {
          _disabledImage = value;
          if (!sizeSet)
            Size = image?.Size * iconSize / 16 ?? new Size(-1, -1);
          Invalidate();
        }
      }
    }
    bool sizeSet;
    Image _disabledImage;

    MouseButtons m_pressed_buttons = MouseButtons.None;

    bool _includeBorder = true;

    #region -controls-

    /// <summary>
    /// Float version of the corner-arc path: four quarter-arcs of diameter 2*radius, clockwise from
    /// the top-left, or a plain rectangle when radius is 0.
    /// </summary>
    public static GraphicsPath RoundedRectangle(RectangleF rect, int radius)
    {
      int diameter = radius * 2;
      SizeF size = new SizeF(diameter, diameter);
      RectangleF arc = new RectangleF(rect.Location, size);
      GraphicsPath path = new GraphicsPath();

      if (radius == 0)
      {
        path.AddRectangle(rect);
        return path;
      }

      // top left arc
      path.AddArc(arc, 180, 90);

      // top right arc
      arc.X = rect.Right - diameter;
      path.AddArc(arc, 270, 90);

      // bottom right arc
      arc.Y = rect.Bottom - diameter;
      path.AddArc(arc, 0, 90);

      // bottom left arc 
      arc.X = rect.Left;
      path.AddArc(arc, 90, 90);
      path.CloseFigure();
      return path;
    }

    public override Size Size
    {
      get => base.Size;
      set
      {
        // A width or height of -1 in both means automatic sizing. Any non-negative dimension marks
        // the size as explicit and stops the image setters from resizing.
        sizeSet = value.Width >= 0 || value.Height >= 0;
        base.Size = value;
      }
    }
    #endregion

    public ImageButton()
    {
      ButtonState = new ButtonStateColors(this);
      // Every constructor loads the plus overlay, so UseOverlayIcon can be switched on later
      // without loading.
      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);
    }

    public ImageButton(bool useFrameColors)
    {
      ButtonState = new ButtonStateColors(this, useFrameColors);
      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);
    }

    internal ImageButton(string normalImageResourceId, string toolTip = null)
    {
      ButtonState = new ButtonStateColors(this);
      if (!string.IsNullOrWhiteSpace(normalImageResourceId))
      {
        // Assigned through the property so that the automatic sizing runs.
        Image = LoadImage(normalImageResourceId);
      }

      ToolTip = toolTip;

      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);

      MakeThemed(normalImageResourceId);
    }

    internal ImageButton(string normalImageResourceId, string disabledImageResourceId, bool useFrameColors)
    {
      ButtonState = new ButtonStateColors(this, useFrameColors);
      if (!string.IsNullOrWhiteSpace(normalImageResourceId))
      {
        Image = LoadImage(normalImageResourceId);
      }
      if (!string.IsNullOrWhiteSpace(disabledImageResourceId))
      {
        DisabledImage = LoadImage(disabledImageResourceId);
      }

      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);

      MakeThemed(normalImageResourceId, disabledImageResourceId);
    }

    internal ImageButton(string normalImageResourceId, string disabledImageResourceId, string toolTip = null)
    {
      ButtonState = new ButtonStateColors(this);
      if (!string.IsNullOrWhiteSpace(normalImageResourceId))
      {
        Image = LoadImage(normalImageResourceId);
      }
      if (!string.IsNullOrWhiteSpace(disabledImageResourceId))
      {
        DisabledImage = LoadImage(disabledImageResourceId);
      }

      ToolTip = toolTip;

      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);

      MakeThemed(normalImageResourceId, disabledImageResourceId);
    }

    private Image LoadImage(string resourceId)
    {
      // Icons are square at the current panel button size.
      return Rhino.Resources.Assets.Rhino.Eto.CreateScaledIcon(resourceId, new Size(iconSize, iconSize));
    }

    private void MakeThemed(string resource, string disabledResource = null)
    {
      // The callback rebuilds both images from their resource ids at the current iconSize.
      this.ApplyTheme(this, c =>
      {
        c.Image = Rhino.Resources.Assets.Rhino.Eto.CreateScaledIcon(resource, new Size(iconSize, iconSize));
        if (disabledResource != null)
        {
          c.DisabledImage = Rhino.Resources.Assets.Rhino.Eto.CreateScaledIcon(disabledResource, new Size(iconSize, iconSize));
        }
      });
    }

    protected virtual Brush GetFillBrush()
    {
      // No fill in the normal state, so the parent background shows through.
      if (ButtonState.State == ButtonStateColors.ButtonState.Normal) return null;

      return new SolidBrush(ButtonState.BackgroundColor);
    }

    internal bool IncludeBorder
    {
      get
      {
        return _includeBorder;
      }
      set
      {
        if (_includeBorder != value)
        {
          _includeBorder = value;
          if (Loaded)
          {
            Invalidate();
          }
        }
      }
    }

    protected virtual Pen GetBorderPen()
    {
      // A border appears only while hovered, pressed or checked, enabled, and with IncludeBorder
      // set.
      if (ButtonState.State == ButtonStateColors.ButtonState.Normal || ButtonState.IsDisabled || !IncludeBorder) return null;
      return new Pen(ButtonState.EdgeColor, 0.5f);
    }

    protected virtual Image GetImage()
    {
      // Parsed as Enabled ? Image : (DisabledImage ?? Image), so a disabled button with no
      // disabled image still shows Image.
      return Enabled ? Image : DisabledImage ?? Image;
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Both getters may return null; the null checks skip drawing while using still disposes any
      // brush or pen that was made.
      using (var fill = GetFillBrush())
      {
        if (fill != null)
          e.Graphics.FillPath(fill, RoundedRectangle(e.ClipRectangle, 2));
      }

      using (var pen = GetBorderPen())
      {
        if (pen != null)
          e.Graphics.DrawPath(pen, RoundedRectangle(new RectangleF(Size - 1), 2));
      }

      var img = GetImage();
      // Needs a live parent window because its LogicalPixelSize is used to align the image to
      // pixels.
      if (img != null && ParentWindow != null && !ParentWindow.IsDisposed)
      {
        var rect = new RectangleF(img.Size);
        // Centres the image. A 28x28 control with a 24x24 image gives an offset of (2,2).
        rect.Offset((Size - img.Size) / 2);
        var logicalPixelSize = ParentWindow?.LogicalPixelSize;
        e.Graphics.DrawPixelPerfectImage(logicalPixelSize, img, rect);
        if (UseOverlayIcon)
        {
          e.Graphics.DrawPixelPerfectImage(logicalPixelSize, _overlayIcon, rect);
        }
        if (MaskImageWithBackgroundColorWhenDisabled && DisabledImage == null)
        {
          // doesn't have a disabled image, overlay with partial transparent background color
          if (ButtonState.IsDisabled || !Enabled)
          {
            // Covers the icon with the background colour at alpha 0.75 so it looks faded.
            e.Graphics.FillPath(new SolidBrush(new Color(ButtonState.BackgroundColor, defaultWhiteBlend)), RoundedRectangle(rect, 2));
          }
        }

        if (UseFavoriteStarOverlay)
        {
          // The cast requires the current image to be a Bitmap.
          var bmp = BitmapHelpers.DrawStarOverlay((Bitmap)img, 5);
          e.Graphics.DrawPixelPerfectImage(logicalPixelSize, bmp, rect);

        }
      }
    }

    const float defaultWhiteBlend = 0.75f;

    /// <inheritdoc />
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // doesn't have a disabled image, need to overlay to fake it
      if (MaskImageWithBackgroundColorWhenDisabled || DisabledImage != null)
      {
        if (Visible && Loaded)
        {
          Invalidate();
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // invalidate in a bit rather than immediately, since things like UITabPage.Focus() will cause OnSizeChanged() to not be called
      // - possibly because on windows/gtk there are multiple UITabPages hosting the panels (e.g. one is reused)?
      Application.Instance.AsyncInvoke(Invalidate);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Accumulates every pressed button, but only a press of the primary button alone shows the
      // pressed state.
      m_pressed_buttons |= e.Buttons;
      if (e.Buttons == MouseButtons.Primary)
      {
        ButtonState.IsMouseDown = true;
        e.Handled = true;
        Invalidate();
      }
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      // True only if the released button was pressed while over this control.
      bool bPressed = (m_pressed_buttons & e.Buttons) != 0;

      // clear out the pressed state for the button released
      m_pressed_buttons &= e.Buttons == MouseButtons.None ? MouseButtons.None : ~e.Buttons;

      // A release with no matching press only clears the pressed look and consumes the event
      // without raising Click.
      if (!bPressed)
      {
        ButtonState.IsMouseDown = false;
        Invalidate();
        e.Handled = true;
        return;
      }

      base.OnMouseUp(e);

      if (e.Buttons == MouseButtons.Primary)
      {
        ButtonState.IsMouseDown = false;

        // Releasing outside the bounds cancels the click. Dragging off and releasing repaints the
        // button but does not raise Click.
        if (new RectangleF(Size).Contains(e.Location))
        {
          OnClick(EventArgs.Empty);
        }
        Invalidate();
        e.Handled = true;
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      // Hover is recorded only when enabled, but the button repaints either way.
      if (Enabled)
        ButtonState.IsMouseOver = true;

      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      // Clears the pressed look too, so a press dragged outside shows as normal. m_pressed_buttons
      // is kept, so returning and releasing still clicks.
      ButtonState.IsMouseOver = false;
      ButtonState.IsMouseDown = false;
      Invalidate();
    }
  }
}
