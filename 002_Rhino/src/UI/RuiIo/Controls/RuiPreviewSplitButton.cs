/*
 * Draws a square image preview inside a border, with a narrow drop-down arrow on its right, all
 * placed at fixed pixel positions in one layout. A background drawable paints the outline and a
 * fill behind the image. An ImageView shows the preview, and a nested Arrow drawable opens the
 * assigned context menu on a primary click. Changing DarkMode switches the preview fill color and
 * repaints once the control is loaded.
 */
using Rhino.ApplicationSettings;

namespace Rhino.UI.RuiIo.Controls
{
  class RuiPreviewSplitButton : Eto.Forms.PixelLayout
  {
    bool _darkMode = false;
    readonly Arrow _arrow;

    public RuiPreviewSplitButton(int previewImageSize)
    {
      ImageSize = previewImageSize;
      this.Preview = new Eto.Forms.ImageView { Width = ImageSize, Height = ImageSize };
      // With a 24 pixel image the background is 3 + 24 + 12 = 39 wide and 3 + 24 + 3 = 30 high;
      // the arrow takes the right 12 pixels in place of a right border.
      var drawable = new Eto.Forms.Drawable { Width = BorderWidth + ImageSize + ArrowWidth, Height = BorderWidth + ImageSize + BorderWidth };
      drawable.Paint += (s, e) =>
      {
        // Width and Height here are the outer layout's, which are set to the drawable's size, so
        // the outline runs along its outermost pixels.
        e.Graphics.DrawRectangle(Eto.Drawing.SystemColors.DisabledText, 0, 0, Width - 1, Height - 1);
        e.Graphics.FillRectangle(PreviewBackgroundColor, BorderWidth, BorderWidth, ImageSize, ImageSize);
      };
      // The arrow is two pixels shorter than the background and placed at y = 1, so it sits inside
      // the top and bottom outline.
      _arrow = new Arrow { Width = ArrowWidth, Height = drawable.Height - 2 };
      Add(drawable, 0, 0);
      Add(Preview, BorderWidth, BorderWidth);
      Add(_arrow, BorderWidth + ImageSize, 1);
      Width = drawable.Width;
      Height = drawable.Height;
    }

    static int BorderWidth = 3;

    public int ImageSize { get; }
    static int ArrowWidth { get { return 12; } }

    public Eto.Forms.ImageView Preview { get; }

    public bool DarkMode
    {
      get
      {
        return _darkMode;
      }
      set
      {
        // Repaints only when the value actually changes and the control is loaded.
        var refresh = _darkMode != value;
        _darkMode = value;
        if (refresh && Loaded)
          Invalidate();
      }
    }

    /// <summary>
    /// Dark mode uses a fixed dark gray; otherwise the default NormalStart paint color is used, not
    /// the current one.
    /// </summary>
    Eto.Drawing.Color PreviewBackgroundColor => _darkMode ? new Eto.Drawing.Color(0.2f, 0.2f, 0.2f, 1f) : AppearanceSettings.DefaultPaintColor(PaintColor.NormalStart).ToEto();

    public Eto.Forms.ContextMenu Menu
    {
      get
      {
        return _arrow.Menu;
      }
      set
      {
        _arrow.Menu = value;
      }
    }

    class Arrow : Eto.Forms.Drawable
    {
      public Arrow()
      {
        Width = 12;
      }

      public Eto.Forms.ContextMenu Menu { get; set; }

      bool _isHot;

      bool IsHot
      {
        get
        {
          return _isHot;
        }
        set
        {
          var refresh = value != _isHot;
          _isHot = value;
          // The highlight is repainted only while the arrow is loaded and its parent is enabled;
          // with no parent nothing repaints.
          if (Loaded && (Parent?.Enabled ?? false) && refresh)
            Invalidate();
        }
      }

      protected override void OnMouseEnter(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        IsHot = true;
      }

      protected override void OnMouseLeave(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        IsHot = false;
      }

      protected override void OnMouseDown(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseDown(e);
        if (e.Buttons == Eto.Forms.MouseButtons.Primary)
        {
          if (Menu != null)
          {
            // Drops the highlight before showing the menu, which opens at the bottom-left corner
            // of the whole split button, or of the arrow itself if it has no parent.
            IsHot = false;
            var container = Parent ?? this;
            Menu.Show(container, new Eto.Drawing.Point(0, container.Height));
          }
        }
      }

      protected override void OnPaint(Eto.Forms.PaintEventArgs e)
      {
        base.OnPaint(e);

        // For a 12 x 28 arrow: width 6, height 7.5, left 6 - (3 + 1) = 2 and top 14 - (3.75 - 2) =
        // 12.25. This gives a downward triangle with its apex at (5, 19.75).
        var width = Width - 6; // width of triangle (point to point horizontal)
        var height = width * 1.25f;
        // calculate horizontal placement so it will center in the 
        // top/bottom range of this drawable (I used to have control
        // arrow created so it would turn into a combobox.. hence this code
        var left = (Width / 2) - (width / 2 + 1);// correct for cintegral int
        // calculate vertical placement so it will center 
        // in the left/right of this drawable
        // extra 1 is for fractional pixel spill after int converion
        var top = (Height / 2) - (height / 2 - 2);

        // Disabled takes priority over hot; a hot arrow gets a selection-colored fill inset one
        // pixel, with the triangle in selection text color.
        var foreground = Eto.Drawing.SystemColors.ControlText;
        if (!this.Enabled)
        {
          foreground = Eto.Drawing.SystemColors.DisabledText;
        }
        else if (this.IsHot)
        {
          foreground = Eto.Drawing.SystemColors.SelectionText;
          using (var background = new Eto.Drawing.SolidBrush(Eto.Drawing.SystemColors.Selection))
          {
            e.Graphics.FillRectangle(background,
              Eto.Drawing.RectangleF.FromSides(1f, 1f, Width - 2, Height - 2));
          }
        }
        using (var brush = new Eto.Drawing.SolidBrush(foreground))
        {
          var points = new [] {
            new Eto.Drawing.PointF(left, top),
            new Eto.Drawing.PointF(left + width, top),
            new Eto.Drawing.PointF(left + width / 2, top + height),   
          };
          e.Graphics.FillPolygon(brush, points);
        }
      }
    }
  }
}
