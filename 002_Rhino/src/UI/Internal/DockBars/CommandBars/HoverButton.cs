/*
 * A custom-drawn toolbar button that paints its own rounded background, border, icon and optional
 * text with a mnemonic underline, using the colors and hover, press, checked and disabled flags
 * held in a ButtonStateColors instance. Setters that change layout (Text, Font, Padding, Image,
 * DisabledImage) call CalculateSize, which sizes the control from its content until Size is
 * assigned explicitly; setters that only change appearance just repaint. Mouse handlers update the
 * shared ButtonState and raise Click only when the primary button is released inside the bounds,
 * and a bound ICommand is wired to that same event. When the text does not fit, the text without
 * its ampersand becomes the tooltip unless a caller supplied one.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using static Rhino.UI.Internal.TabPanels.ExtensionMethods;
using ResourceIds = Rhino.Resources.ResourceIds;
using System.Text.RegularExpressions;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  internal class HoverButton : Drawable
  {
    /// <summary>
    /// Horizontal gap in pixels between image and text, counted in CalculateSize, in painting and
    /// in the clipped-tooltip width check.
    /// </summary>
    const float IconSpacing = 4f;
    /// <summary>
    /// Shared icon cache keyed by resource id and requested size; LoadImage and MakeThemed both
    /// read from it.
    /// </summary>
    static Rhino.Resources.ResourceCache<Icon, Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;

    /// <summary>
    /// Object identities used as private keys into the control's Properties store for the command
    /// and its parameter.
    /// </summary>
    private static readonly object Command_Key = new object();
    private static readonly object CommandParameter_Key = new object();
    /// <summary>
    /// Becomes true once Size is assigned with a non-negative width or height; while true,
    /// CalculateSize leaves the size alone.
    /// </summary>
    bool sizeSet;
    /// <summary>
    /// Plus-shaped overlay loaded by every constructor and drawn over the image when UseOverlayIcon
    /// is true.
    /// </summary>
    Image _overlayIcon;

    public string Text
    {
      get => _text;
      set
      {
        // Changing text resizes the control, re-checks whether the tooltip must show the full
        // text, and repaints.
        if (_text != value)
        {
          _text = value;
          CalculateSize();
          UpdateClippedToolTip();
          Invalidate();
        }
      }
    }

    /// <summary>
    /// State is a bit set and each property tests one bit, so hover and press can both be true at
    /// once.
    /// </summary>
    protected bool IsMouseOver => (ButtonState.State & ButtonStateColors.ButtonState.MouseOver) != 0;

    protected bool IsMouseDown => (ButtonState.State & ButtonStateColors.ButtonState.MouseDown) != 0;

    public bool Checked
    {
      get { return ButtonState.IsChecked; }
      set
      {
        if (ButtonState.IsChecked != value)
        {
          ButtonState.IsChecked = value;
          Invalidate();
        }
      }
    }

    string _text;

    Font _font;

    bool _showBorder;
    private float _borderRadius = 2f;
    private float _borderThickness = 0.5f;
    bool _includeBorder = true;
    Color? _textColor;

    /// <summary>
    /// Written by the mouse handlers and Checked, read by GetFillBrush, GetBorderPen and OnPaint
    /// for colors and state.
    /// </summary>
    internal ButtonStateColors ButtonState { get; }

    public Font Font
    {
      // Falls back to the system default font when none was assigned, so measuring never works on
      // a null font.
      get { return _font ?? SystemFonts.Default(); }
      set
      {
        if (!ReferenceEquals(_font, value))
        {
          _font = value;
          CalculateSize();
          UpdateClippedToolTip();
          Invalidate();
        }
      }
    }

    public bool ShowBorder
    {
      get { return _showBorder; }
      set
      {
        if (_showBorder != value)
        {
          _showBorder = value;
          Invalidate();
        }
      }
    }

    public float BorderRadius
    {
      get { return _borderRadius; }
      set
      {
        if (_borderRadius != value)
        {
          _borderRadius = value;
          Invalidate();
        }
      }
    }

    public float BorderThickness
    {
      get { return _borderThickness; }
      set
      {
        if (_borderThickness != value)
        {
          _borderThickness = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Hides the base Padding so changes go through CalculateSize; assigning through a base-typed
    /// reference skips that recalculation.
    /// </summary>
    public new Padding Padding
    {
      get { return base.Padding; }
      set
      {
        if (base.Padding != value)
        {
          base.Padding = value;
          CalculateSize();
          Invalidate();
        }
      }
    }

    internal bool UseFavoriteStarOverlay { get; set; }

    internal bool UseOverlayIcon { get; set; }

    /// <summary>
    /// Occurs when button is pressed
    /// </summary>
    public event EventHandler<EventArgs> Click;

    /// <summary>
    /// Raise the <see cref="Click"/> event.
    /// </summary>
    /// <param name="e">
    /// <see cref="EventArgs"/> that are associated with this event.
    /// </param>
    protected virtual void OnClick(EventArgs e)
    {
      Click?.Invoke(this, e);
    }

    /// <summary>
    /// Gets or sets the command to invoke when the button is pressed.
    /// </summary>
    /// <value>The command to invoke, or <c>null</c> if no action is assigned.</value>
    public System.Windows.Input.ICommand Command
    {
      get => Properties.GetCommand(Command_Key);
      // Passes delegates through which the command binding can toggle Enabled, attach and detach a
      // Click handler, and read CommandParameter when it runs.
      set => Properties.SetCommand(Command_Key, value, enabled => Enabled = enabled, h => Click += h, h => Click -= h, () => CommandParameter);
    }

    /// <summary>
    /// Gets or sets the command parameter.
    /// </summary>
    /// <value>The parameter passed to the command, or <c>null</c> if none is assigned.</value>
    public object CommandParameter
    {
      get => Properties.Get<object>(CommandParameter_Key);
      // After storing a new parameter, re-queries the command's CanExecute, since its answer may
      // depend on the parameter.
      set => Properties.Set(CommandParameter_Key, value,
        () => Properties.UpdateCommandCanExecute(Command_Key));
    }

    /// <summary>
    /// Gets or sets the background brush when hovering over the control
    /// </summary>
    [Obsolete("This property is no longer supported")]
    public Brush HoverBrush { get; set; }

    /// <summary>
    /// Gets or sets the border pen when hovering over the control
    /// </summary>
    [Obsolete("This property is no longer supported")]
    public Pen HoverBorderPen { get; set; }

    /// <summary>
    /// Gets or sets the background brush when pressed/highlighted
    /// </summary>
    [Obsolete("This property is no longer supported")]
    public Brush HighlightBrush { get; set; }

    /// <summary>
    /// Gets or sets the border pen when pressed/highlighted
    /// </summary>
    [Obsolete("This property is no longer supported")]
    public Pen HighlightBorderPen { get; set; }

    Image image;

    /// <summary>
    /// Gets or sets the image to draw on the control
    /// </summary>
    public Image Image
    {
      get { return image; }
      set
      {
        if (!ReferenceEquals(image, value))
        {
          image = value;
          CalculateSize();
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Content size is the image scaled from its 16-pixel load size to 22 pixels, beside the text,
    /// plus spacing and padding. Example: a 16x16 image and text measuring 40x15 give 22+40+4 = 66
    /// wide and max(22,15) = 22 high before padding. It writes base.Size so sizeSet stays false.
    /// </summary>
    private void CalculateSize()
    {
      if (sizeSet)
        return;

      // Integer arithmetic: 16x16 becomes 352/16 = 22x22; a missing image contributes nothing.
      var imageSize = image?.Size * 22 / iconSize ?? Size.Empty;

      var font = Font;

      var textSize = !string.IsNullOrEmpty(Text) ? font.MeasureString(Text) : (SizeF)Size.Empty;
      var measuredSize = new SizeF(imageSize.Width + textSize.Width, Math.Max(imageSize.Height, textSize.Height));

      if (!string.IsNullOrEmpty(Text) && image != null)
        measuredSize.Width += IconSpacing;

      measuredSize += Padding.Size;

      base.Size = (Size)measuredSize;
    }

    /// <summary>
    /// Creates a rounded rectangle path with the specified radius.
    /// </summary>
    /// <param name="rect">Rectangle to make rounded</param>
    /// <param name="radius">Radius of the rounded corners</param>
    /// <returns>A rounded rectangle path</returns>
    public static IGraphicsPath RoundedRectangle(RectangleF rect, float radius)
    {
      // A zero or negative radius yields a plain rectangular path instead of a rounded one.
      if (radius <= 0)
      {
        var path = new GraphicsPath();
        path.AddRectangle(rect);
        return path;
      }

      return GraphicsPath.GetRoundRect(rect, radius);
    }

    /// <summary>
    /// Gets or sets the image to draw on the control when disabled
    /// </summary>
    public Image DisabledImage
    {
      get { return _disabledImage; }
      set
      {
        if (!ReferenceEquals(_disabledImage, value))
        {
          _disabledImage = value;
          CalculateSize();
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the size of the control
    /// </summary>
    /// <value>The size of the button.</value>
    public override Size Size
    {
      get => base.Size;
      set
      {
        // Assigning a negative width and height, such as -1,-1, clears sizeSet so later content
        // changes resize the control again; it does not recompute right away.
        sizeSet = value.Width >= 0 || value.Height >= 0;
        base.Size = value;
      }
    }

    /// <summary>
    /// The two public constructors load no main image and apply no theming; only the resource-id
    /// constructors do.
    /// </summary>
    public HoverButton()
    {
      ButtonState = new ButtonStateColors(this);
      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);
    }

    public HoverButton(bool useFrameColors)
    {
      ButtonState = new ButtonStateColors(this, useFrameColors);
      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);
    }

    /// <summary>
    /// Blank resource ids are skipped, and the normal id is handed to MakeThemed so the image can
    /// follow theme changes.
    /// </summary>
    internal HoverButton(string normalImageResourceId, string toolTip = null)
    {
      ButtonState = new ButtonStateColors(this);

      if (!string.IsNullOrWhiteSpace(normalImageResourceId))
      {
        Image = LoadImage(normalImageResourceId);
      }

      ToolTip = toolTip;
      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);

      MakeThemed(normalImageResourceId);
    }

    internal HoverButton(string normalImageResourceId, string disabledImageResourceId, bool useFrameColors)
    {
      ButtonState = new ButtonStateColors(this, useFrameColors);

      if (!string.IsNullOrWhiteSpace(normalImageResourceId))
      {
        Image = LoadImage(normalImageResourceId);
      }

      if (!string.IsNullOrWhiteSpace(disabledImageResourceId))
        DisabledImage = LoadImage(disabledImageResourceId);

      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);

      MakeThemed(normalImageResourceId);
    }

    internal HoverButton(string normalImageResourceId, string disabledImageResourceId, string toolTip = null)
    {
      ButtonState = new ButtonStateColors(this);

      if (!string.IsNullOrWhiteSpace(normalImageResourceId))
      {
        Image = LoadImage(normalImageResourceId);
      }

      if (!string.IsNullOrWhiteSpace(disabledImageResourceId))
        DisabledImage = LoadImage(disabledImageResourceId);

      ToolTip = toolTip;
      _overlayIcon = LoadImage(ResourceIds.Svg_PlusOverlayForPanelsSvg);
      MakeThemed(normalImageResourceId);
    }

    const int iconSize = 16;

    private Image LoadImage(string resourceId)
    {
      return Icons.TryGet(resourceId, new Size(iconSize, iconSize));
    }

    private void MakeThemed(string resource)
    {
#pragma warning disable RH001
      // Hands ApplyTheme an action that reloads the normal image from the cache at the current
      // image size, or 16 pixels when there is none.
      EtoExtensions.ApplyTheme(this, this, (HoverButton ctl) =>
      {
        ctl.Image = Icons.TryGet(resource, Image?.Size ?? new Size(iconSize, iconSize));
      });
#pragma warning restore RH001
    }

    protected virtual Brush GetFillBrush()
    {
      var backgroundColor = ButtonState.BackgroundColor;
      // A fully transparent background returns no brush, and OnPaint then skips the fill.
      return backgroundColor.A <= 0 ? null : new SolidBrush(backgroundColor);
    }

    internal bool IncludeBorder
    {
      get => _includeBorder;
      set
      {
        if (_includeBorder != value)
        {
          _includeBorder = value;
          // Repaints only once the control is loaded; before that the first paint picks up the
          // value anyway.
          if (Loaded)
            Invalidate();
        }
      }
    }

    protected virtual Pen GetBorderPen()
    {
      // No border in the idle state with ShowBorder off, when disabled, or when IncludeBorder is
      // false; any nonzero state, such as hover or press, shows the border even without
      // ShowBorder.
      if ((ButtonState.State == 0 && !ShowBorder) || ButtonState.IsDisabled || !IncludeBorder)
        return null;

      return new Pen(ButtonState.EdgeColor, BorderThickness);
    }

    protected virtual Image GetImage()
    {
      // When disabled, falls back to the normal image if no disabled image exists.
      return Enabled ? Image : DisabledImage ?? Image;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Painting stops here until the control sits in an open window, whose logical pixel size is
      // used to scale images.
      if (ParentWindow == null || ParentWindow.IsDisposed)
        return;

      e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
      var rect = new RectangleF(Size);


      using (var brush = GetFillBrush())
      {
        if (brush != null)
          e.Graphics.FillPath(brush, RoundedRectangle(rect, BorderRadius));
      }

      using (var pen = GetBorderPen())
      {
        if (pen != null)
        {
          var rect2 = rect;
          // Insets the border by half the pen width so the stroke stays inside the bounds; the
          // default 0.5 thickness insets 0.25 on each side.
          var inset = pen.Thickness * 0.5f;
          rect2.Inflate(-inset, -inset);
          e.Graphics.DrawPath(pen, RoundedRectangle(rect2, BorderRadius));
        }
      }

      var image = GetImage();


      // From here rect is the padded content area, and origin moves rightward as the image and
      // then the text are placed.
      rect.Inset(Padding);
      var origin = rect.Location;

      if (image != null)
      {
        var rect2 = new RectangleF(image.Size);

        // Only a null Text centers the image both ways; any non-null text, even empty, keeps the
        // image at the left edge, vertically centered.
        if (Text == null)
          rect2.Location = origin + (rect.Size - image.Size) / 2;
        else
          rect2.Location = origin + new PointF(0, (rect.Height - image.Size.Height) / 2);

        var scale = ParentWindow?.LogicalPixelSize;
        e.Graphics.DrawPixelPerfectImage(scale, image, rect2);

        if (UseOverlayIcon)
          e.Graphics.DrawPixelPerfectImage(scale, _overlayIcon, rect2);

        // Without a dedicated disabled image, the disabled look comes from drawing the background
        // color at 75 percent opacity over the image.
        if (MaskImageWithBackgroundColorWhenDisabled && DisabledImage == null)
        {
          if (ButtonState.IsDisabled || !Enabled)
            e.Graphics.FillPath(new SolidBrush(new Color(ButtonState.BackgroundColor, 0.75f)), RoundedRectangle(rect2, 2));
        }

        if (UseFavoriteStarOverlay)
        {
          e.Graphics.DrawPixelPerfectImage(scale, BitmapHelpers.DrawStarOverlay((Bitmap) image, 5),
            rect2);
        }

        // Moves the text start past the image.
        origin.X += rect2.Width;
      }

      if (Text != null && !string.IsNullOrEmpty(Text))
      {
        if (image != null)
          origin.X += IconSpacing;
        // Clips text to the padded area so long text cannot paint over the padding or border.
        e.Graphics.SetClip(rect);

        var font = Font;
        var foregroundColor = ButtonState.TextColor;

        // Render mnemonic
        var match = Regex.Match(Text, "&(?!&)");
        // The pattern matches the first ampersand not immediately followed by another ampersand;
        // -1 means there is no mnemonic.
        var mnemonicIndex = match.Success ? match.Index : -1;

        // The mnemonic is used only when a character follows the ampersand; a trailing ampersand
        // is drawn as plain text.
        if (mnemonicIndex >= 0 && mnemonicIndex < Text.Length - 1)
        {
          var mnemonicChar = Text[mnemonicIndex + 1];
          var mnemonicText = Text.Remove(mnemonicIndex, 1);

          // Measures the text with the ampersand removed, which is the string actually drawn.
          var baseSize = font.MeasureString(mnemonicText);
          // This will center the text including the '&' skipped character
          var textLocation = GetTextLocation(origin, rect, baseSize);

          e.Graphics.DrawText(font, new SolidBrush(foregroundColor), textLocation, mnemonicText);

          var underlineSize = font.MeasureString(mnemonicChar.ToString());
          // The underline sits at the font baseline plus its underline offset, scaled by the
          // screen scale, or by 1 without a screen.
          var underlineY = textLocation.Y + (font.Baseline + font.UnderlinePosition) * (ParentWindow?.Screen?.Scale ?? 1);

          // The stripped prefix through the mnemonic character ends at that character's right
          // edge, so subtracting its width gives its left edge. Example: for "&File" the prefix is
          // "F", so the underline starts at the text's left and spans the width of "F".
          var underlineX = textLocation.X + font.MeasureString(mnemonicText.Substring(0, mnemonicIndex + 1)).Width - underlineSize.Width;
          e.Graphics.DrawLine(new Pen(foregroundColor, 1), underlineX, underlineY, underlineX + underlineSize.Width, underlineY);
        }
        else
        {
          var textSize = font.MeasureString(Text);
          var textLocation = GetTextLocation(origin, rect, textSize);
          e.Graphics.DrawText(font, new SolidBrush(foregroundColor), textLocation, Text);
        }

        // Restores full clipping so later drawing is not limited to this text area.
        e.Graphics.ResetClip();
      }
    }

    /// <summary>
    /// True when the current tooltip was set by UpdateClippedToolTip rather than by a caller, so it
    /// may be replaced or cleared.
    /// </summary>
    private bool _toolTipIsText;

    private void UpdateClippedToolTip()
    {
      // A nonempty tooltip supplied by a caller is kept and never replaced by the clipped text.
      if (!_toolTipIsText && !string.IsNullOrEmpty(ToolTip))
        return;

      var tipText = string.IsNullOrEmpty(Text) ? null : Regex.Replace(Text, @"&(?!&)", string.Empty);
      // don't count padding so that it doesn't cause trailing ellipsis even when text isn't clipped
      var textAreaWidth = Width - Padding.Horizontal - (image != null ? image.Size.Width + IconSpacing : 0);
      // Width must be positive so a control not yet laid out is not treated as clipped.
      var isClipped = tipText != null && Width > 0 && Font.MeasureString(tipText).Width > textAreaWidth;

      // Clears the tooltip again once the text fits, which is only reached when no caller tooltip
      // is in place.
      ToolTip = isClipped ? tipText : null;
      _toolTipIsText = isClipped;
    }

    /// <summary>
    /// Centers text horizontally between location and the right edge without moving left of
    /// location, and vertically over the full draw height. Example: right 100, location.X 30 and
    /// text width 40 give X = 30 + 15 = 45; text wider than 70 stays at 30.
    /// </summary>
    private static PointF GetTextLocation(PointF location, RectangleF drawRect, SizeF textSize)
    {
      return new PointF(
        location.X + Math.Max(0, (drawRect.Right - location.X - textSize.Width) / 2f),
        location.Y + (drawRect.Height - textSize.Height) / 2f);
    }

    private bool _maskImageWithBackgroundColorWhenDisabled;
    private Image _disabledImage;

    /// <summary>
    /// Gets or sets the option to mask the <see cref="Image"/> over the background color when disabled.
    /// </summary>
    /// <value><c>true</c> to mask image when disabled; otherwise, <c>false</c>.</value>
    public bool MaskImageWithBackgroundColorWhenDisabled
    {
      get { return _maskImageWithBackgroundColorWhenDisabled; }
      set
      {
        if (_maskImageWithBackgroundColorWhenDisabled != value)
        {
          _maskImageWithBackgroundColorWhenDisabled = value;
          // Repaints only when visible and loaded, since otherwise the next paint picks up the
          // flag.
          if (Visible && Loaded)
            Invalidate();
        }
      }
    }


    /// <summary>
    /// Gets or sets the color of the button foreground text and image when <see cref="Eto.Forms.Control.Enabled"/> is <c>true</c>.
    /// </summary>
    /// <remarks>
    /// Setting this to <c>null</c> will instead use the theme button text colors.
    /// </remarks>
    public Color? TextColor
    {
      get { return _textColor; }
      set
      {
        if (_textColor != value)
        {
          _textColor = value;
          Invalidate();
        }
      }
    }

    /// <inheritdoc />
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);

      // Only buttons with a disabled appearance look different when Enabled changes, so others
      // skip the repaint.
      if (MaskImageWithBackgroundColorWhenDisabled || DisabledImage != null)
      {
        if (Visible && Loaded)
          Invalidate();
      }
    }

    /// <inheritdoc />
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      UpdateClippedToolTip();
      // Queues the repaint to run later on the UI thread rather than inside the resize
      // notification.
      Application.Instance.AsyncInvoke(Invalidate);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Only the primary button presses the button, and marking the event handled stops further
      // processing of it.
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
      base.OnMouseUp(e);

      if (e.Buttons == MouseButtons.Primary)
      {
        ButtonState.IsMouseDown = false;
        // Click fires only when the release is inside the bounds, so dragging off before releasing
        // cancels the click.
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

      // A disabled button never enters the hover state, but the repaint happens either way.
      if (Enabled)
      {
        ButtonState.IsMouseOver = true;
      }

      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      // Clearing the pressed flag on leave keeps a press that drags out of the button from staying
      // drawn as pressed.
      ButtonState.IsMouseOver = false;
      ButtonState.IsMouseDown = false;
      Invalidate();
    }
  }
}
