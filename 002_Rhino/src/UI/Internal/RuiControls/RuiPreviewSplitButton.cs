/*
 * Split button drawn from three pieces inside a PixelLayout: a bordered background Drawable, a
 * clickable preview ImageView and an arrow Drawable. Pressing the arrow with the primary button
 * pops up Menu just below the whole control. The Menu property only forwards to the arrow.
 * DarkMode chooses the preview background colour, which is used both when the border is painted
 * and when the preview's hover highlight is cleared. Every size comes from the image size, a
 * border of 3 and an arrow width of 12.
 */
#pragma warning disable 1591
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.RuiControls
{
  /// <summary>
  /// Preview split button with a preview image on the left and an arrow Button
  /// to the right, by setting a context menu on this the preview image will
  /// appear when you click the arrow button
  /// </summary>
  internal class RuiPreviewSplitButton : PixelLayout
  {
    class Arrow : Drawable
    {
      public Arrow() => Width = ArrowWidth;

      public ContextMenu Menu { get; set; }

      bool _isHot;
      /// <summary>
      /// The arrow repaints only when the value actually changes, the control is loaded and its
      /// parent is enabled; otherwise the value is just stored.
      /// </summary>
      bool IsHot
      {
        get => _isHot;
        set
        {
          var valueChanged = (value != _isHot);
          _isHot = value;
          if (Loaded && (Parent?.Enabled ?? false) && valueChanged)
            Invalidate();
        }
      }

      protected override void OnMouseEnter(MouseEventArgs e)
      {
        base.OnMouseEnter(e);

        IsHot = true;
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        IsHot = false;
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        if (e.Buttons == MouseButtons.Primary)
        {
          e.Handled = true;
          if (Menu != null)
          {
            // Hot state is cleared first, so the arrow is not left highlighted while the menu is
            // open.
            IsHot = false;
            var parent = Parent ?? this;
            // The menu opens at the parent's bottom-left corner, so it drops below the whole split
            // button. The arrow itself is used as the anchor when it has no parent.
            Menu.Show(parent, new Point(0, parent.Height));
          }
        }
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);

        // Example with Width 12 and Height 28: the triangle is 6 wide and 7.5 tall, X is 6-(3+1)=2
        // and Y is 14-(3.75-2)=12.25. That gives a downward triangle from (2,12.25) to (8,12.25)
        // with its apex at (5,19.75).
        var triangleWidth = Width - 6;
        var triangleHeight = (triangleWidth * 1.25f);
        var triangleX = (Width / 2) - ((triangleWidth / 2) + 1);
        var triangleY = Height / 2 - (triangleHeight / 2f - 2);

        var triangleColor = SystemColors.ControlText;
        // A disabled arrow wins over the hover state. When hot, the arrow fills a selection
        // rectangle inset by one pixel and draws the triangle in selection text colour.
        if (!Enabled)
        {
          triangleColor = SystemColors.DisabledText;
        }
        else if (IsHot)
        {
          triangleColor = SystemColors.SelectionText;
          using (var selection = new SolidBrush(SystemColors.Selection))
            e.Graphics.FillRectangle(selection, RectangleF.FromSides(1, 1, Width - 2, Height - 2));
        }
        using (var brush = new SolidBrush(triangleColor))
        {
          var points = new PointF[] {
            new PointF(triangleX, triangleY),
            new PointF(triangleX + triangleWidth, triangleY),
            new PointF(triangleX + triangleWidth/2, triangleY + triangleHeight),
          };
          e.Graphics.FillPolygon(brush, points);
        }
      }
    }

    public class PreviewImage : ImageView
    {
      public PreviewImage(int imageSize, RuiPreviewSplitButton splitButton)
      {
        SplitButton = splitButton;
        Width = imageSize;
        Height = imageSize;
      }

      RuiPreviewSplitButton SplitButton { get; }

      protected override void OnMouseEnter(MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        e.Handled = true;
        // The hover highlight appears only when some Click handler is attached.
        if (this.Click != null)
          BackgroundColor = SystemColors.Highlight;
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        e.Handled = true;
        BackgroundColor = SplitButton.PreviewBackgroundColor;
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        if (e.Buttons == MouseButtons.Primary)
        {
          e.Handled = true;
        }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        if (e.Buttons == MouseButtons.Primary)
        {
          e.Handled = true;
          // Click fires on primary-button release; the press is only marked handled.
          OnClick(e);
        }
      }

      protected virtual void OnClick(EventArgs e)
      {
        BackgroundColor = SplitButton.PreviewBackgroundColor;
        Click?.Invoke(this, e);
      }

      public event EventHandler Click;
    }

    static int BorderWidth = 3;

    /// <summary>
    /// Layout example for a preview size of 24: the bordered area is 3+24+12=39 wide and 3+24+3=30
    /// high. The preview sits at (3,3), and the arrow sits at (27,1) with a size of 12 by 28.
    /// </summary>
    public RuiPreviewSplitButton(int previewImageSize)
    {
      ImageSize = previewImageSize;

      Preview = new PreviewImage(previewImageSize, this);

      var bordered = new Drawable
      {
        Width = BorderWidth + ImageSize + ArrowWidth,
        Height = BorderWidth + ImageSize + BorderWidth,
      };
      // Draws a one-pixel outline in the disabled text colour around the control, then fills the
      // image square behind the preview with the current preview background.
      bordered.Paint += (s, e) =>
      {
        e.Graphics.DrawRectangle(
          SystemColors.DisabledText,
          0, 0,
          Width - 1, Height - 1
        );
        e.Graphics.FillRectangle(
          PreviewBackgroundColor,
          BorderWidth, BorderWidth,
          ImageSize, ImageSize
        );
      };

      _arrow = new Arrow()
      {
        Width = ArrowWidth,
        Height = bordered.Height - 2,
      };

      Add(bordered, 0, 0);

      Add(Preview, BorderWidth, BorderWidth);
      Add(_arrow, BorderWidth + ImageSize, 1);

      Width = bordered.Width;
      Height = bordered.Height;
    }

    public int ImageSize { get; }
    static int ArrowWidth => 12;

    bool _darkMode;
    readonly Arrow _arrow;

    public PreviewImage Preview { get; }

    public bool DarkMode
    {
      get => _darkMode;
      set
      {
        var change = _darkMode != value;
        _darkMode = value;
        if (change && Loaded)
        {
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Light mode uses the application's default NormalStart paint colour; dark mode uses a fixed
    /// opaque 20% grey.
    /// </summary>
    Color PreviewBackgroundColor
    {
      get
      {
        if (!DarkMode)
          return AppearanceSettings.DefaultPaintColor(PaintColor.NormalStart).ToEto();
        return new Color(0.2f, 0.2f, 0.2f, 1);
      }
    }
    public ContextMenu Menu
    {
      get => _arrow.Menu;
      set => _arrow.Menu = value;
    }
  }
}
