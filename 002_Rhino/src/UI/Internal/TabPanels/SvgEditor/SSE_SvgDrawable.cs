/*
 * Acts as the drawing surface. It fills itself with a checker grid, centers the view model's
 * image, and draws a snapped crosshair under the pointer. With a shape tool, a primary press
 * records a point snapped to a half-unit world grid. Each later move calls TrackNewObject with
 * that point and the current one, and release calls it once more with a final flag. With the color
 * picker, a press and drag sample the image's pixels into the pen or fill color, and release
 * restores the previous tool. Escape cancels a shape in progress, or otherwise closes the
 * enclosing CommandDialog.
 */
using System;
using Rhino.UI;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SSE_SvgDrawable : Drawable
  {
    #region members

    private Icon _image;
    /// <summary>
    /// The bitmap and its brush are built lazily by GridBrush and dropped whenever GridSize
    /// changes.
    /// </summary>
    private Bitmap _gridBitmap;
    private TextureBrush _gridBruh;
    private float _gridSize = 0;

    /// <summary>
    /// Screen position of the snapped press point. _firstSvgPoint is the same point in world
    /// coordinates and is the start sent to TrackNewObject.
    /// </summary>
    private PointF _firstPoint = PointF.Empty;
    private PointF _firstSvgPoint = PointF.Empty;
    /// <summary>
    /// The last world point sent while dragging, so moves that snap to the same spot send nothing
    /// again.
    /// </summary>
    private PointF _trackginPoint = PointF.Empty;
    private bool _isMouseTracking = false;
    /// <summary>
    /// Set only when a press actually sampled a pixel. Only then do later moves and the release
    /// continue picking.
    /// </summary>
    private bool _isMouseTrackingColor = false;

    /// <summary>
    /// Static, so every instance shares one dropper cursor and one cross cursor, each created on
    /// first use.
    /// </summary>
    static Cursor _dropperCursor;
    static Cursor _crossCursor;

    #endregion

    public SSE_SvgDrawable()
    {
    }

    private SSE_SvgViewModel ViewModel => DataContext as SSE_SvgViewModel;

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      _gridBruh?.Dispose();
      _gridBruh = null;
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);
      // Subscribes to the new view model's EscapeKeyPressed event so that Escape handling reaches
      // this canvas.
      if (DataContext is SSE_SvgViewModel model)
        model.EscapeKeyPressed += OnEscapeKeyPressed;
    }

    public Icon Image
    {
      get => _image;
      set
      {
        if (ReferenceEquals(value, _image)) return;
        _image = value;
        if (Loaded && Width > 1)
          Invalidate();
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (Width > 1 && Height > 1 && DataContext is SSE_SvgViewModel model)
      {
        // Reports a square based on the shorter side. For example, a 300×200 control reports
        // 200×200.
        var drawingSize = Math.Min(Width, Height);
        model.DrawableSize = new Size(drawingSize, drawingSize);
      }
    }

    TextureBrush GridBrush
    {
      get
      {
        if (_gridBruh == null)
        {
          // The tile is at least 8 pixels: GridSize 12.7 gives 12, and GridSize 3 gives 8. Two
          // diagonal quarters get the panel background, the other two keep the frame color, and a
          // 40%-opacity outline marks each tile.
          var margin = (int)Math.Floor(Math.Max(GridSize, 8));

          _gridBitmap = new Bitmap(margin, margin, PixelFormat.Format24bppRgb);
          using (var g = new Graphics(_gridBitmap))
          {
            g.Clear(ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.ViewplaneFrame).ToEto());
            var brushColor = TabPanelColors.BackgroundColor;
            var halfMargin = margin / 2;
            g.FillRectangle(brushColor, 0, 0, halfMargin, halfMargin);
            g.FillRectangle(brushColor, halfMargin, halfMargin, margin - halfMargin, margin - halfMargin);

            var rectColor = TabPanelColors.TextColor(true);
            using (var pen = new Pen(new Color(rectColor, 0.4f), 1))
            {
              g.DrawRectangle(pen, 0, 0, margin, margin);
            }
          }
          _gridBruh = new TextureBrush(_gridBitmap);
        }
        return _gridBruh;
      }
    }

    public float GridSize
    {
      get => _gridSize;
      set
      {
        // An equal value keeps the cached brush. Any change disposes both so the next paint
        // rebuilds the tile at the new size.
        if (value == _gridSize)
          return;
        _gridSize = value;
        _gridBitmap?.Dispose();
        _gridBitmap = null;
        _gridBruh?.Dispose();
        _gridBruh = null;
      }
    }


    protected override void OnPaint(PaintEventArgs e)
    {
      e.Graphics.FillRectangle(GridBrush, 0, 0, Width, Height);
      e.Graphics.DrawRectangle(TabPanelColors.TextColor(true), 0, 0, Width - 1, Height - 1);

      if (Image != null)
      {
        // TrackColor uses these same centering offsets, so a sampled pixel matches what is drawn
        // under the pointer.
        var x = (Width - Image.Width) * 0.5f;
        var y = (Height - Image.Height) * 0.5f;
        e.Graphics.DrawImage(Image, x, y);
      }


      // No crosshair is drawn while picking colors, and it only appears when the pointer is
      // strictly inside the control.
      if (DataContext is SSE_SvgViewModel model && (model.SelectedTool != SSE_SvgViewModel.DrawTools.PickColor))
      {
        var mousePoint = PointFromScreen(Mouse.Position);
        if (mousePoint.X > 0 && mousePoint.X < Width && mousePoint.Y > 0 && mousePoint.Y < Height)
        {
          SnapMousePoint(mousePoint, out PointF world, out PointF screen);
          e.Graphics.FillRectangle(Colors.White, screen.X - 1.5f, screen.Y - 1.5f, 3, 3);
          e.Graphics.DrawRectangle(Colors.Black, screen.X - 2.5f, screen.Y - 2.5f, 5, 5);
          e.Graphics.DrawLine(Colors.Black, screen.X - 8, screen.Y, screen.X + 8, screen.Y);
          e.Graphics.DrawLine(Colors.Black, screen.X, screen.Y - 8, screen.X, screen.Y + 8);
        }
      }
    }

    void OnEscapeKeyPressed(object sender, KeyEventArgs e)
    {
      // The first Escape cancels only the shape being tracked. With no shape in progress, it walks
      // up the parents to the nearest CommandDialog and closes it with Cancel. If there is none,
      // nothing happens.
      if (_isMouseTracking)
      {
        ClearMouseMoveFlags();
        ViewModel.CancelTrackNewObject();
        Invalidate();
        return;
      }
      var parent = Parent;
      while (parent != null)
      {
        if (parent is UI.Forms.CommandDialog dialog)
        {
          dialog.Close(Rhino.Commands.Result.Cancel);
          break;
        }
        parent = parent.Parent;
      }

    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      SetCursor();

      if (e.Buttons == MouseButtons.Primary && ViewModel != null)
      {
        switch (ViewModel.SelectedTool)
        {
          case SSE_SvgViewModel.DrawTools.Ellipse:
          case SSE_SvgViewModel.DrawTools.Line:
          case SSE_SvgViewModel.DrawTools.Rectangle:
          case SSE_SvgViewModel.DrawTools.Pencil:
            e.Handled = true;
            _isMouseTracking = true;
            SnapMousePoint(e.Location, out _firstSvgPoint, out _firstPoint);

            // Pencil sends a zero-length object right away so the stroke begins at the press
            // point. The other shapes wait for the first move.
            if (ViewModel.SelectedTool == SSE_SvgViewModel.DrawTools.Pencil)
            {
              ViewModel.TrackNewObject(_firstSvgPoint, _firstSvgPoint);
              Invalidate();
            }
            break;
          default:
            // Any other tool clears leftover shape state, so moves and the release are not treated
            // as shape drawing.
            ClearMouseMoveFlags();
            break;
        }
      }

      // Any press that did not start a shape may start color picking, including presses with the
      // alternate button.
      if (!_isMouseTracking)
        _isMouseTrackingColor = TrackColor(e, false);
    }

    void ClearMouseMoveFlags()
    {
      _isMouseTracking = false;
      _firstPoint = PointF.Empty;
      _firstSvgPoint = PointF.Empty;
    }

    void SetCursor()
    {
      if (_dropperCursor == null)
        _dropperCursor = Cursor.FromResource("Rhino.UI.Resources.dropper.ico", typeof(SSE_SvgDrawable).Assembly);
      // No cursor is set when the dropper resource fails to load, and the cross cursor is then
      // never applied either.
      if (ViewModel is SSE_SvgViewModel model && _dropperCursor is Cursor dropperCursor)
      {
        var cursor = (model.SelectedTool == SSE_SvgViewModel.DrawTools.PickColor) ? _dropperCursor : CrossCursor();
        // The cursor is assigned only when it differs, since SetCursor runs on every mouse event.
        if (!ReferenceEquals(Cursor, cursor))
          Cursor = cursor;
      }
    }

    static Cursor CrossCursor()
    {
      // Built once as two frames of the same four-arm cross with an open middle: 32×32 at scale 1
      // and 64×64 at scale 2. The hot spot is the center (16,16).
      if (_crossCursor == null)
      {
        var iconSize = new Size(32, 32);

        var bmp1 = new Bitmap(iconSize, PixelFormat.Format32bppRgba);
        using (var g = new Graphics(bmp1))
        {
          g.Clear(Colors.Transparent);
          // horizontal
          g.FillRectangle(Colors.White, 0.5f, 14.5f, 8, 3);
          g.DrawRectangle(Colors.Black, 0.5f, 14.5f, 8, 3);
          g.FillRectangle(Colors.White, 23.5f, 14.5f, 8, 3);
          g.DrawRectangle(Colors.Black, 23.5f, 14.5f, 8, 3);

          // vertical
          g.FillRectangle(Colors.White, 14.5f, 0.5f, 3, 8);
          g.DrawRectangle(Colors.Black, 14.5f, 0.5f, 3, 8);
          g.FillRectangle(Colors.White, 14.5f, 23.5f, 3, 8);
          g.DrawRectangle(Colors.Black, 14.5f, 23.5f, 3, 8);
        }
          
        var bmp2 = new Bitmap(new Size(iconSize.Width * 2, iconSize.Height * 2), PixelFormat.Format32bppRgba);
        using (var g = new Graphics(bmp2))
        using (var pen = new Pen(Colors.Black, 2))
        {
          g.Clear(Colors.Transparent);
          // horizontal
          g.FillRectangle(Colors.White, 1, 29, 15, 5);
          g.DrawRectangle(pen, 1, 29, 15, 5);
          g.FillRectangle(Colors.White, 47, 29, 15, 5);
          g.DrawRectangle(pen, 47, 29, 15, 5);

          // vertical
          g.FillRectangle(Colors.White, 29, 1, 5, 15);
          g.DrawRectangle(pen, 29, 1, 5, 15);
          g.FillRectangle(Colors.White, 29, 47, 5, 15);
          g.DrawRectangle(pen, 29, 47, 5, 15);
        }


        var frames = new[]
        {
          new IconFrame(1, bmp1), new IconFrame(2, bmp2)
        };

        var icon = new Icon(frames);
        var hotSpot = new PointF(16f, 16f);

        _crossCursor = new Cursor(icon, hotSpot);

      }

      return _crossCursor;
    }
    
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      SetCursor();
      // Every move repaints so the crosshair follows the pointer. Color picking skips this.
      var invalidateAlways = true;

      if (_isMouseTracking && ViewModel != null)
      {
        SnapMousePoint(e.Location, out PointF snapped, out PointF unused);
        // An unchanged snapped point returns early, which skips both TrackNewObject and the
        // repaint.
        if (snapped == _trackginPoint)
          return;
        _trackginPoint = snapped;
        e.Handled = true;

        ViewModel.TrackNewObject(_firstSvgPoint, _trackginPoint);
      }
      else if (_isMouseTrackingColor)
      {
        invalidateAlways = false;
        TrackColor(e, false);
        e.Handled = true;
      }

      if (invalidateAlways)
        Invalidate();
    }

    bool TrackColor(MouseEventArgs e, bool finish)
    {
      var colorPicked = false;
      if (ViewModel is SSE_SvgViewModel model 
          && model.SelectedTool == SSE_SvgViewModel.DrawTools.PickColor
          && model.Image != null
          && (e.Buttons == MouseButtons.Primary || e.Buttons == MouseButtons.Alternate))
      {
        // Pixels are read from the scale-1 frame, whose size is used for the centering offsets
        // below.
        var bitmap = model.Image.GetFrame(1f)?.Bitmap;
        if (bitmap != null)
        {
          e.Handled = true;
          var pt = (e.Location - new PointF((Width - bitmap.Width) * 0.5f, (Height - bitmap.Height) * 0.5f)).ToEtoPoint();
          // Mouse coordinates are offset by the centering used when painting, so only points inside
          // the bitmap are sampled.
          if (pt.X >= 0 && pt.X < bitmap.Width && pt.Y >= 0 && pt.Y < bitmap.Height)
          {
            colorPicked = true;
            var color = bitmap.GetPixel(pt);
            // The alternate button sets the fill color and the primary button sets the pen color.
            if (e.Buttons == MouseButtons.Alternate)
              model.FillColor = color;
            else if (e.Buttons == MouseButtons.Primary)
              model.PenColor = color;

          }
        }
      }
      if (finish)
      {
        e.Handled = true;
        // because we're in the middle of a picking color session, we need to restore
        // previously active tool when the mouse button is released
        ViewModel.SelectedTool = ViewModel.PreviouslySelecteTool;
        SetCursor();
      }
      return colorPicked;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      SetCursor();
      
      var isTrackingShape = _isMouseTracking;

      if (isTrackingShape && ViewModel != null)
      {
        SnapMousePoint(e.Location, out PointF snapped, out PointF unused);
        // The true flag marks the final point. The flags are cleared afterwards so the next press
        // starts fresh.
        ViewModel.TrackNewObject(_firstSvgPoint, snapped, true);
        ClearMouseMoveFlags();
        Invalidate();
      }
      else if (_isMouseTrackingColor)
      {
        TrackColor(e, true);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Maps the point to world space with the view model's transform and rounds each coordinate to
    /// the nearest 0.5. It then maps the result back to screen space, so the drawn crosshair sits
    /// where the stored point lands. For example, 3.3 becomes 6.6, rounds to 7, and gives 3.5.
    /// Midpoints round to even, so 3.25 becomes 6.5, rounds to 6, and gives 3.0. Without a view
    /// model, both outputs are the raw location.
    /// </summary>
    private void SnapMousePoint(PointF mouseLocation, out PointF snappedWorldPoint, out PointF snappedMousePoint)
    {
      snappedWorldPoint = snappedMousePoint = mouseLocation;
      if (DataContext is SSE_SvgViewModel vm)
      {
        var transform = vm.ScreenToWorldTransform();
        var worldPt2d = new Point2d(mouseLocation.X, mouseLocation.Y);
        worldPt2d.Transform(transform);
        worldPt2d.X = Math.Round(worldPt2d.X * 2) * 0.5;
        worldPt2d.Y = Math.Round(worldPt2d.Y * 2) * 0.5;
        snappedWorldPoint = new PointF((float)worldPt2d.X, (float)worldPt2d.Y);
        transform = vm.WorldToScreenTransform();
        worldPt2d.Transform(transform);
        snappedMousePoint = new PointF((float)worldPt2d.X, (float)worldPt2d.Y);
      }
    }
  }
}
