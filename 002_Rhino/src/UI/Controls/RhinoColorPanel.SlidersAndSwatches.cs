/*
 * Provides the drawable controls of the color panel: a shared base that accepts dropped colors, a
 * preview, sliders, a swatch grid, a named color list and an eyedropper. ColorSlider turns a mouse
 * position along its axis into a Value between 0 and 1, raises ValueChanged, and has subclasses
 * fill its rounded bar: RangeSlider from a color-per-position delegate cached as a bitmap, and
 * GradientSlider from a two-color gradient. ColorSwatches keeps its own color list, which clicks,
 * double-clicks, Delete and drops change. ColorListPanel binds a grid to the view model's
 * ColorList and SelectedColorListEntry and starts color drags from rows. EyeDropper hides its icon
 * while the primary button is held and calls ShowMagnifyingGlass on each press and drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Forms;
using Rhino.UI.ObjectProperties;
using Rhino.Resources;

namespace Rhino.UI.Controls
{
  partial class RhinoColorPanel : Panel
  {
    partial class ColorDrawable : Drawable
    {
      /// <summary>
      /// Default look: 10×10 checkers drawn gray on white, plus a black inner pen and a white outer
      /// pen, each one pixel wide.
      /// </summary>
      public Size CheckeredSize
      {
        get;
        set;
      } = new Size(10, 10);

      public Brush CheckeredBrush
      {
        get;
        set;
      } = Brushes.Gray;

      public Brush BackgroundBrush
      {
        get;
        set;
      } = Brushes.White;

      public Pen ColorBlipInnerPen
      {
        get;
        set;
      } = new Pen(Colors.Black, 1f);

      public Pen ColorBlipOuterPen
      {
        get;
        set;
      } = new Pen(Colors.White, 1);

      protected override void OnDragDrop(DragEventArgs e)
      {
        base.OnDragDrop(e);
        // The dropped color keeps this control's current alpha, so dragging an opaque color onto a
        // half-transparent one changes only its RGB.
        if (AllowDrop && e.Data.Contains(DataFormats.Color))
        {
          var color = e.Data.GetObject<Color?>(DataFormats.Color);
          if (color != null)
            Color = new Color(color.Value, this.Color.A);
        }
      }
    }

    class ColorPreview : ColorDrawable
    {
      bool _showWithAlpha = true;

      public ColorPreview()
      {
        AllowDrag = true;
      }

      public bool ShowWithAlpha
      {
        get { return _showWithAlpha; }
        set
        {
          _showWithAlpha = value;
          Invalidate();
        }
      }

      protected override void OnColorChanged(EventArgs e)
      {
        base.OnColorChanged(e);
        Invalidate();
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);

        var clr = Color;

        // With alpha shown, a checkered pattern is painted first so a translucent color visibly
        // blends over it; otherwise the color is forced opaque and covers everything.
        if (ShowWithAlpha)
          DrawCheckeredPattern(e.Graphics, new Rectangle(this.Size));
        else
          clr = new Color(clr, 1.0f);

        e.Graphics.FillRectangle(clr, e.ClipRectangle);
      }
    }

    abstract class ColorSlider : ColorDrawable
    {
      float _value;

      public ColorSlider()
      {
        // The default height equals the indicator, 13 pixels, which makes the bar rectangle
        // computed in OnPaint start at y = 0.
        Height = IndicatorSize;
        Width = 100;
      }

      public Orientation Orientation
      {
        get;
        set;
      }

      public int IndicatorSize
      {
        get { return 13; }
      }

      protected abstract void OnPaintBar(PaintEventArgs e, RectangleF previewRect);

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);

        var g = e.Graphics;
        var size = Size;
        var indicatorSize = IndicatorSize;
        var borderPen = new Pen(new Color(Colors.Gray, 0.4f), 1.0f);
        // Worked example for a horizontal 100×13 slider: (13 − 13) / 2 = 0 gives (0, 0, 100, 13),
        // and inflating by −2 leaves (2, 2, 96, 9).
        var borderRect = new RectangleF(0, (size.Height - indicatorSize) / 2, size.Width, indicatorSize);
        borderRect.Inflate(-2, -2);
        // clipLength is the bar's thickness across its axis; for the 9-pixel-high bar above, the
        // corner radius is 3 and each checker is (int)(10 / 2) = 5 pixels square.
        var clipLength = Orientation == Orientation.Vertical ? borderRect.Width : borderRect.Height;
        var borderRadius = clipLength / 3f;
        var roundRect = GraphicsPath.GetRoundRect(borderRect, borderRadius);
        // Clipping to the rounded rectangle keeps both the checkers and the subclass fill inside
        // the rounded corners; the clip is reset before the border and indicator are drawn.
        g.SetClip(roundRect);
        var checkerSize = (int)((clipLength + 1) / 2f);
        DrawCheckeredPattern(g, borderRect, new Size(checkerSize, checkerSize));

        OnPaintBar(e, borderRect);
        g.ResetClip();

        var outerRect = borderRect;
        // Shrinking by one pixel keeps the 1-pixel border stroke within the bar rather than
        // spilling past its right and bottom edges.
        outerRect.Size -= new Size(1, 1);
        roundRect = GraphicsPath.GetRoundRect(outerRect, borderRadius);
        g.DrawPath(borderPen, roundRect);

        // A short translucent white line just above the bar runs from the top middle to the
        // center.
        g.DrawLine(new Color(Colors.White, 0.8f), borderRect.MiddleTop - new Size(0, 1), borderRect.Center - new Size(0, 1));

        var pos = IndicatorPosition;
        PointF point;
        if (Orientation == Orientation.Vertical)
          point = new PointF(borderRect.Center.X, pos);
        else
          point = new PointF(pos, borderRect.Center.Y - 1);
        // The indicator is placed at IndicatorPosition along the axis and centered across it; (13
        // − 2) / 2 gives a size argument of 5.
        DrawBlip(g, point, (indicatorSize - 2) / 2);
      }

      public float Value
      {
        get { return _value; }
        set
        {
          // Assigning the same value raises no event and causes no repaint, so dragging within an
          // already-clamped end does nothing.
          if (_value != value)
          {
            _value = value;
            OnValueChanged(EventArgs.Empty);
            Invalidate();
          }
        }
      }

      protected virtual void OnValueChanged(EventArgs e)
      {
        ValueChanged?.Invoke(this, e);
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        // Any pressed button moves the indicator straight to the click point; there is no need to
        // grab the blip first.
        if (e.Buttons != MouseButtons.None)
        {
          SetPosition(e.Location);
          e.Handled = true;
        }
      }

      float IndicatorMax
      {
        // Travel length of the indicator: for a horizontal slider 100 pixels wide this is 100 − 13
        // − 1 = 86.
        get { return Orientation == Orientation.Horizontal ? Size.Width - IndicatorSize - 1 : Size.Height - IndicatorSize - 1; }
      }

      float IndicatorPosition
      {
        // Maps Value to a pixel position; IndicatorSize / 2 is integer division, giving 6, so on a
        // 100-wide slider 0.5 maps to 0.5 × 86 + 6 = 49.
        get { return Value * IndicatorMax + IndicatorSize / 2; }
        set
        {
          // Inverse of the getter, clamped to 0..1: x = 49 gives (49 − 6) / 86 = 0.5, while a
          // click at x = 2 gives a negative ratio and so becomes 0.
          Value = Math.Max(0, Math.Min(1, (value - (IndicatorSize / 2)) / IndicatorMax));
        }
      }

      private void SetPosition(PointF location)
      {
        IndicatorPosition = Orientation == Orientation.Horizontal ? location.X : location.Y;
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        // Dragging only counts when the press began on this control, per the inherited IsMouseDown
        // flag.
        if (e.Buttons != MouseButtons.None && IsMouseDown)
        {
          SetPosition(e.Location);
          e.Handled = true;
        }
      }

      public event EventHandler<EventArgs> ValueChanged;
    }

    #region RangeSlider

    class RangeSlider : ColorSlider
    {
      RangeToColorDelegate _convert;
      CachedBitmap _bitmap;

      public RangeSlider(RangeToColorDelegate convert)
      {
        _convert = convert ?? throw new ArgumentNullException(nameof(convert));
        _bitmap = new CachedBitmap();
      }

      void DrawBitmap(Bitmap bitmap, bool isNew)
      {
        using (var data = bitmap.Lock())
        {
          var size = bitmap.Size;
          for (var x = 0; x < size.Width; x++)
          {
            // Each column gets one color from the delegate with x / width in [0, 1), and every
            // pixel down that column is set to it.
            var color = _convert((float)x / size.Width);
            for (var y = 0; y < size.Height; y++)
            {
              data.SetPixel(x, y, color);
            }
          }
        }
      }

      protected override void OnPaintBar(PaintEventArgs e, RectangleF previewRect)
      {
        // The bitmap is sized to the bar in device pixels (bar size times ScreenScale, rounded),
        // with DrawBitmap passed as the fill callback, and is then stretched back over the bar in
        // logical units.
        _bitmap.GenerateBitmap(Size.Round(previewRect.Size * ScreenScale), DrawBitmap);
        e.Graphics.DrawImage(_bitmap.GetBitmap(), previewRect);
      }
    }

    #endregion

    #region GradientSlider

    class GradientSlider : ColorSlider
    {
      Color _endColor = Colors.Transparent;
      Color _startColor = Colors.Transparent;

      public Color EndColor {
        get => _endColor;
        set {
          if (_endColor != value)
          {
            _endColor = value;
            Invalidate();
          }
        }
      }

      public Color StartColor
      {
        get => _startColor;
        set
        {
          if (_startColor != value)
          {
            _startColor = value;
            Invalidate();
          }
        }
      }

      protected override void OnPaintBar(PaintEventArgs e, RectangleF previewRect)
      {
        var g = e.Graphics;
        var size = Size;
        // The gradient ends are inset by half the indicator, roughly following the span the
        // indicator center travels, so StartColor lies near Value 0 and EndColor near Value 1.
        var indicatorSizeHalf = IndicatorSize / 2f;
        PointF endPoint, startPoint;
        if (Orientation == Orientation.Vertical)
        {
          endPoint = new PointF(0, size.Height - indicatorSizeHalf);
          startPoint = new PointF(0, indicatorSizeHalf);
        }
        else
        {
          endPoint = new PointF(size.Width - indicatorSizeHalf, 0);
          startPoint = new PointF(indicatorSizeHalf, 0);
        }
        var gradientBrush = new LinearGradientBrush(StartColor, EndColor, startPoint, endPoint);
        g.FillRectangle(gradientBrush, previewRect);
        // The brush is created on every paint and disposed at once after use.
        gradientBrush.Dispose();
      }
    }

    #endregion

    class ColorSwatches : ColorDrawable
    {
      List<Color> _colorList = new List<Color>();
      static readonly Size SwatchSize = new Size(13, 13);
      /// <summary>
      /// Each grid cell is a 13-pixel swatch plus 2 pixels of spacing, 15 pixels in all.
      /// </summary>
      static readonly Size SwatchSizeWithSpacing = SwatchSize + SwatchSpacing;

      public Color[] ColorList
      {
        get { return _colorList.ToArray(); }
        set
        {
          // A null array gives an empty list; the setter copies the array, so later changes to the
          // caller's array do not show here, and every assignment raises ColorListChanged.
          _colorList = value?.ToList() ?? new List<Color>();
          ColorListChanged?.Invoke(this, EventArgs.Empty);
          Invalidate();
        }
      }

      public event EventHandler<EventArgs> Selected;
      public event EventHandler<EventArgs> ColorListChanged;

      public ColorSwatches()
      {
        // Sizes the control for a 10×2 grid: 13 × (10, 2) + (9, 1) × 2 + 1 = (149, 29).
        Size = SwatchSize * new Size(10, 2) + new Size(9, 1) * SwatchSpacing + 1;
        CanFocus = true;
        AllowDrop = true;
        AllowDrag = true;
        Style = "wpf-tooltip-keepopen";
      }

      /// <summary>
      /// Returns a row-major index. In the default 149×29 control the grid is 10×2, so a point at
      /// (47, 20) divides by 15 to (3.1, 1.3) and gives 1 × 10 + 3 = 13; a point past the last
      /// column or row gives null.
      /// </summary>
      int? GetSwatch(PointF location)
      {
        var size = Size;
        var swatchSize = SizeWithPadding(size, SwatchSize, SwatchSpacing);
        var loc = location / SwatchSizeWithSpacing;
        if (loc.X >= swatchSize.Width || loc.Y >= swatchSize.Height)
          return null;
        return (int)loc.Y * swatchSize.Width + (int)loc.X;
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        // Read before base.OnMouseUp runs, so the check uses the press state as it stood before
        // the base handler's processing.
        var isMouseDown = IsMouseDown;
        base.OnMouseUp(e);
        if (isMouseDown && e.Buttons == MouseButtons.Primary)
        {
          var index = GetSwatch(e.Location) ?? -1;
          // Grid cells past the end of the list are empty, so a click on them selects nothing.
          if (index >= 0 && index < _colorList.Count)
          {
            _selectedSwatch = index;
            // Choosing a swatch replaces only the RGB; the control's current alpha is kept.
            Color = new Color(_colorList[index], Color.A);
            Focus();
            Invalidate();
            e.Handled = true;
          }
        }
      }

      protected override void OnMouseDoubleClick(MouseEventArgs e)
      {
        base.OnMouseDoubleClick(e);
        if (e.Buttons == MouseButtons.Primary)
        {
          var index = GetSwatch(e.Location) ?? -1;
          if (index >= 0 && index < _colorList.Count)
          {
            _selectedSwatch = index;
            Color = new Color(_colorList[index], Color.A);
            Invalidate();
            // Double-click does what a single click does, without taking focus, and also raises
            // Selected.
            Selected?.Invoke(this, EventArgs.Empty);
            e.Handled = true;
          }
        }
      }

      int? _lastTooltipSwatch;
      const int SwatchSpacing = 2;
      int? _selectedSwatch;

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        if (e.Buttons == MouseButtons.None)
        {
          var index = GetSwatch(e.Location) ?? -1;
          if (index >= 0 && index < _colorList.Count)
          {
            // The tooltip text is rebuilt only when the hovered swatch changes, not on every mouse
            // move.
            if (index != _lastTooltipSwatch)
            {
              _lastTooltipSwatch = index;
              var clr = _colorList[index];
              var hsb = clr.ToHSB();
              var cmyk = clr.ToCMYK();
              // The tooltip shows RGB as bytes, hex, HSB with hue as returned by ToHSB and
              // saturation and brightness as rounded percentages, and CMYK as rounded percentages.
              ToolTip = $"R:{clr.Rb} G:{clr.Gb} B:{clr.Bb}\n" +
                      $"HEX: #{clr.Rb:X2}{clr.Gb:X2}{clr.Bb:X2}\n" +
                      $"H:{hsb.H} S:{Math.Round(hsb.S * 100)} V:{Math.Round(hsb.B * 100)}\n" +
                      $"C:{Math.Round(cmyk.C * 100)} M:{Math.Round(cmyk.M * 100)} Y:{Math.Round(cmyk.Y * 100)} K:{Math.Round(cmyk.K * 100)}";
            }
          }
          else
          {
            ToolTip = null;
          }
        }
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
        base.OnKeyDown(e);
        if (e.KeyData == Keys.Delete || e.KeyData == Keys.Backspace)
        {
          if (_selectedSwatch != null)
          {
            var index = _selectedSwatch ?? -1;
            if (index >= 0 && index < _colorList.Count)
            {
              _colorList.RemoveAt(index);
              ColorListChanged?.Invoke(this, EventArgs.Empty);
            }
            // Keeps the selection on the swatch that moved into the removed slot, or on the new
            // last swatch; once the list is empty it becomes −1, which matches no cell when
            // painting.
            _selectedSwatch = Math.Min(_selectedSwatch.Value, _colorList.Count - 1);
            Invalidate();
            e.Handled = true;
          }
        }
      }

      /// <summary>
      /// Repaints on focus changes because the selected swatch is only outlined with the highlight
      /// pen while the control has focus.
      /// </summary>
      protected override void OnGotFocus(EventArgs e)
      {
        base.OnGotFocus(e);
        Invalidate();
      }

      protected override void OnLostFocus(EventArgs e)
      {
        base.OnLostFocus(e);
        Invalidate();
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        var size = Size;
        var swatchSize = SizeWithPadding(size, SwatchSize, SwatchSpacing);
        var g = e.Graphics;
        // Half-pixel offset mode, together with the path moved by 0.5, lets the 1-pixel outline
        // land on whole pixels.
        g.PixelOffsetMode = PixelOffsetMode.Half;
        var path = GraphicsPath.GetRoundRect(new RectangleF(new PointF(0.5f, 0.5f), SwatchSize), 2);
        // The filled shape is one pixel larger than the outline path, so the fill reaches under
        // the whole stroke.
        var path2 = GraphicsPath.GetRoundRect(new RectangleF(PointF.Empty, SwatchSize + 1), 2);
        var normalPen = new Pen(new Color(Colors.Gray, 0.4f), 1f);
        var highlightPen = new Pen(SystemColors.Highlight, 1f);
        var hasFocus = HasFocus;
        var colori = 0;
        for (var y = 0; y < swatchSize.Height; y++)
        {
          for (var x = 0; x < swatchSize.Width; x++)
          {
            // Cells beyond the end of the list are still drawn with their outline, but filled
            // transparent.
            var clr = colori < _colorList.Count ? _colorList[colori] : Colors.Transparent;
            var pen = hasFocus && _selectedSwatch == colori ? highlightPen : normalPen;
            g.SaveTransform();
            var loc = new Point(x, y) * SwatchSizeWithSpacing;
            g.TranslateTransform(loc);
            g.FillPath(clr, path2);
            g.DrawPath(pen, path);
            g.RestoreTransform();
            colori++;
          }
        }
        path.Dispose();
        path2.Dispose();
        normalPen.Dispose();
        highlightPen.Dispose();
      }

      protected override void OnDragEnter(DragEventArgs e)
      {
        base.OnDragEnter(e);
        if (AllowDrop && e.Data.Contains(DataFormats.Color))
          e.Effects = DragEffects.Copy;
      }

      protected override void OnDragOver(DragEventArgs e)
      {
        base.OnDragOver(e);
        if (AllowDrop && e.Data.Contains(DataFormats.Color))
          e.Effects = DragEffects.Copy;
      }

      private int SizeWithPadding(int total, int size, int spacing)
      {
        // Counts how many cells fit, with the last one needing no trailing spacing: (149 + 2 − 1)
        // / 15 = 10 columns and (29 + 1) / 15 = 2 rows.
        return (total + spacing - 1) / (size + spacing);
      }

      private Size SizeWithPadding(Size total, Size swatchSize, int spacing)
      {
        return new Size(SizeWithPadding(total.Width, swatchSize.Width, spacing), SizeWithPadding(total.Height, swatchSize.Height, spacing));
      }

      protected override void OnDragDrop(DragEventArgs e)
      {
        base.OnDragDrop(e);
        if (AllowDrop && e.Data.Contains(DataFormats.Color))
        {
          var color = e.Data.GetObject<Color?>(DataFormats.Color);
          if (color != null)
          {
            // Dropped colors are stored opaque; an equal entry that is already present is removed
            // first, so the color moves to the front instead of appearing twice.
            var newclr = new Color(color.Value, 1.0f);
            var index = _colorList.IndexOf(newclr);
            if (index >= 0)
              _colorList.RemoveAt(index);

            _colorList.Insert(0, newclr);
            _selectedSwatch = 0;
            // Clears the cached tooltip index because inserting at the front shifts every swatch,
            // so the index no longer points at the same color.
            _lastTooltipSwatch = null;
            ColorListChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
          }
        }
      }
    }

    class ColorListPanel : Panel
    {
      public event EventHandler Selected;

      void ColorListGrid_CellDoubleClick(object sender, GridCellMouseEventArgs e)
      {
        if (e.Item != null)
        {
          Selected?.Invoke(this, EventArgs.Empty);
        }
      }

      public ColorListPanel()
      {
        Size = new Size(120, 280);

        // Each row shows its color in a preview that cannot start a drag itself; row drags are
        // handled by the grid's mouse handlers below.
        var colorCell = new CustomCell()
        {
          CreateCell = args => new ColorPreview { AllowDrag = false }
            .BindDataContext<ColorPreview, ColorListEntry, Color>(c => c.Color, m => m.Color)
        };

        var nameCell = new TextBoxCell
        {
          Binding = Binding.Property<ColorListEntry, string>(m => m.Name)
        };

        var colorListGrid = new GridView
        {
          ShowHeader = false,
          Columns =
            {
              new GridColumn { DataCell = colorCell, AutoSize = false, Width = Platform.IsMac ? 32 : 24 },
              new GridColumn { DataCell = nameCell, Expand = true }
            }
        };
        // Enter on the grid and a double-click on a row both raise Selected.
        colorListGrid.KeyDown += (sender, e) =>
          {
            if (e.KeyData == Keys.Enter)
            {
              Selected?.Invoke(this, EventArgs.Empty);
              e.Handled = true;
            }
          };

        // Shared by the three mouse handlers: set on a primary press, and cleared on release or
        // once a drag starts.
        PointF? mouseLocation = null;

        colorListGrid.MouseDown += (sender, e) => {
          if (e.Buttons == MouseButtons.Primary)
            mouseLocation = e.Location;
        };

        colorListGrid.MouseMove += (sender, e) =>
        {
          if (e.Buttons == MouseButtons.Primary && mouseLocation != null)
          {
            // A drag starts only after the pointer moves more than 4 pixels from the press point,
            // so plain clicks still select rows.
            if (e.Location.Distance(mouseLocation.Value) > 4)
            {
              var entry = colorListGrid.GetCellAt(e.Location)?.Item as ColorListEntry;
              if (entry != null)
              {
                var data = new DataObject();
                data.SetObject(entry.Color, DataFormats.Color);

                var bmp = CreateColorImage(entry.Color, new Size(24, 24));
                // The 24×24 color image is shown at 12×12 as the drag image, with offset (22, 22)
                // passed as the cursor position.
                colorListGrid.DoDragDrop(data, DragEffects.All, bmp.WithSize(12, 12), new PointF(22, 22));
                mouseLocation = null;
                e.Handled = true;
              }
            }
          }
        };
        colorListGrid.MouseUp += (sender, e) => mouseLocation = null;

        // Rows come from the view model's ColorList, and the grid's selection is bound both ways
        // to SelectedColorListEntry.
        colorListGrid.BindDataContext(c => c.DataStore, (RhinoColorPanelViewModel m) => m.ColorList);
        colorListGrid.SelectedItemBinding.BindDataContext((RhinoColorPanelViewModel m) => m.SelectedColorListEntry);
        colorListGrid.CellDoubleClick += ColorListGrid_CellDoubleClick;

        Content = colorListGrid;
      }
    }

    partial class EyeDropper : ImageView
    {
      Image _lastImage;
      Bitmap _cursorBitmap;
      Icon _cursorIcon;
      Cursor _cursor;

      public EyeDropper()
      {
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.EyedropperDarkIco, new Size(16, 16));
        Size = new Size(16, 16);
      }

      public Color Color
      {
        get;
        set;
      }

      public event EventHandler<EventArgs> ColorChanged;

      protected virtual void OnColorChanged(EventArgs e)
      {
        ColorChanged?.Invoke(this, e);
      }

      protected bool IsMouseDown
      {
        get;
        set;
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        // Reset on every press so that only a primary press starts sampling.
        IsMouseDown = false;
        if (e.Buttons == MouseButtons.Primary)
        {
          IsMouseDown = true;
          if (Image != null)
          {
            // The icon is hidden while sampling and kept in _lastImage; if Image is already null,
            // nothing is stored.
            _lastImage = Image;
            Image = null;
          }
          ShowMagnifyingGlass();
          e.Handled = true;
        }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        if (e.Buttons == MouseButtons.Primary && IsMouseDown)
        {
          ShowMagnifyingGlass();
          e.Handled = true;
        }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        if (e.Buttons == MouseButtons.Primary && IsMouseDown)
        {
          e.Handled = true;
          if (_lastImage != null)
          {
            Image = _lastImage;
            _lastImage = null;
          }
          // On Mac the cursor is reset through Mouse.SetCursor; on other platforms through this
          // control's Cursor property.
          if (Platform.IsMac)
            Mouse.SetCursor(Cursors.Default);
          else
            Cursor = Cursors.Default;
        }
        // Cleared on every release, whatever the button, so a later move without a new press does
        // not call ShowMagnifyingGlass.
        IsMouseDown = false;
      }
    }
  }
}
