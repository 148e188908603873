/*
 * Provides the color-picking drawables used inside RhinoColorPanel, plus a CMYK slider layout. The
 * base drawable holds a color, draws marker rings and checkerboards, and starts a color drag once
 * the pointer has moved far enough. The cached layer adds overlay panels to it. The CMYK wheel
 * renders cyan, magenta and yellow as angular sectors whose strength grows toward the rim, and
 * turns pointer positions into CMYK values. A wheel press flows through ColorHitTest into the Cmyk
 * setter, then into Color and OnColorChanged, and finally into a repaint that draws the marker at
 * a cached location.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Rhino.UI.Controls;

namespace Rhino.UI.Controls
{
  partial class RhinoColorPanel
  {
    partial class ColorDrawable : Drawable
    {
      /// <summary>
      /// Set on every press and cleared on release, so IsMouseDown reflects whether a button is
      /// currently down over this control.
      /// </summary>
      PointF? _mouseDownLocation;
      /// <summary>
      /// Keeps a single press from starting more than one DoDragDrop while the pointer keeps
      /// moving.
      /// </summary>
      bool _isDragging;

      /// <summary>
      /// Falls back to 1 when the control has no parent window or screen yet, so sizes stay in
      /// logical units.
      /// </summary>
      protected float ScreenScale => ParentWindow?.Screen?.LogicalPixelSize ?? 1;

      protected Size ScaledSize => Size.Round(Size * ScreenScale);

      public bool AllowDrag { get; set; }

      Color _color;
      /// <summary>
      /// The setter has no equality check, so ColorChanged fires on every assignment, even when the
      /// value is unchanged.
      /// </summary>
      public Color Color
      {
        get { return _color; }
        set
        {
          _color = value;
          OnColorChanged(EventArgs.Empty);
        }
      }

      public event EventHandler<EventArgs> ColorChanged;

      protected virtual void OnColorChanged(EventArgs e) {
        ColorChanged?.Invoke(this, e);
      }

      /// <summary>
      /// Draws two concentric rings. With the default blipSize of 5, the inner ring has radius 4
      /// and a 9-unit box starting at p0-4, and the outer ring has radius 5 and an 11-unit box.
      /// </summary>
      protected void DrawBlip(Graphics g, PointF p0, int blipSize = 5)
      {
        var size = blipSize - 1;
        var diameter = size * 2 + 1;
        g.DrawEllipse(ColorBlipInnerPen, p0.X - size, p0.Y - size, diameter, diameter);
        size = blipSize;
        diameter = size * 2 + 1;
        g.DrawEllipse(ColorBlipOuterPen, p0.X - size, p0.Y - size, diameter, diameter);
      }

      /// <summary>
      /// Fills the whole rectangle with the background brush and then paints every other cell, with
      /// each row starting on the opposite phase. For a 20x10 rect with 5x5 cells, row 0 fills x=5
      /// and 15, and row 1 fills x=0 and 10.
      /// </summary>
      protected void DrawCheckeredPattern(Graphics g, RectangleF rect, Size? checkeredSize = null)
      {
        var checkerSize = checkeredSize ?? CheckeredSize;
        g.FillRectangle(BackgroundBrush, rect);
        var altRow = false;
        for (float y = 0; y < rect.Height; y += checkerSize.Height)
        {
          var altColumn = altRow;
          for (float x = 0; x < rect.Width; x += checkerSize.Width)
          {
            if (altColumn)
            {
              g.FillRectangle(CheckeredBrush, new RectangleF(x + rect.X, y + rect.Y, checkerSize.Width, checkerSize.Height));
            }
            altColumn = !altColumn;
          }
          altRow = !altRow;
        }
      }

      protected bool IsMouseDown => _mouseDownLocation != null;

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        _mouseDownLocation = e.Location;
        _isDragging = false;
        // Claiming the primary press lets the later move handler start a drag.
        if (AllowDrag && e.Buttons == MouseButtons.Primary)
          e.Handled = true;
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        // A drag starts only after the pointer moves at least 4 units from the press point, so a
        // plain click never begins one.
        if (!_isDragging && AllowDrag && e.Buttons == MouseButtons.Primary && _mouseDownLocation != null &&
          _mouseDownLocation.Value.Distance(e.Location) >= 4)
        {
          var data = new DataObject();
          // The payload carries both a hex string and the color object, so plain-text and
          // color-aware targets can each accept it.
          data.Text = Color.ToHex(true);
          data.SetObject(Color, DataFormats.Color);
          // The preview is rendered at 24x24 and shown at 12x12, with the cursor offset by
          // (22,22).
          DoDragDrop(data, DragEffects.All, CreateColorImage(Color, new Size(24, 24)).WithSize(12, 12), new PointF(22, 22));
          _isDragging = true;
          e.Handled = true;
        }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        _mouseDownLocation = null;
        _isDragging = false;
      }

      protected override void OnDragEnter(DragEventArgs e)
      {
        base.OnDragEnter(e);
        // Move is advertised only when drops are allowed and the data holds a color. Otherwise the
        // effects stay as the base left them.
        if (AllowDrop && e.Data.Contains(DataFormats.Color))
          e.Effects = DragEffects.Move;
      }

      protected override void OnDragOver(DragEventArgs e)
      {
        base.OnDragOver(e);
        if (AllowDrop && e.Data.Contains(DataFormats.Color))
          e.Effects = DragEffects.Move;
      }
    }

    abstract partial class CachedColorDrawable : ColorDrawable
    {
      /// <summary>
      /// Timer handler. Stopping the timer first means a burst of requests produces one
      /// regeneration, which is followed by a repaint.
      /// </summary>
      void GenerateBitmap(object sender, EventArgs e)
      {
        generateTimer.Stop();
        Bitmap.GenerateBitmap(BitmapSize, _draw);
        Invalidate();
      }

      protected AdditionalPanels AdditionalPanels { get; private set; }

      /// <summary>
      /// The first call creates the panel set with the given spacing and change callback. Later
      /// calls only append panels, and their spacing argument is ignored.
      /// </summary>
      public void RegisterPanels(Size spacing, params AdditionalPanelItem[] panels)
      {
        if (AdditionalPanels == null)
        {
          AdditionalPanels = AdditionalPanels.Create(spacing, 2, additionalPanels_Changed, panels);
        }
        else
        {
          foreach (var p in panels)
          {
            AdditionalPanels.Panels.Add(p);
          }
        }
      }

      void additionalPanels_Changed()
      {
        SetAdditionalContent(this.AdditionalPanels.Content);
      }

      protected virtual void SetAdditionalContent(Control control)
      {
        Content = control;
      }

      protected virtual Size GetSpaceUsed()
      {
        // The bitmap size and the full control size are passed so the panel layout can work out
        // the area it occupies, which is rounded up to whole units.
        return Size.Ceiling(this.AdditionalPanels.Calculate(Size, GetBitmapRect().Size));
      }

      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);
        var size = this.Size;
        // Recalculates only when the size has really changed and panels have been registered.
        if (lastSize != size && AdditionalPanels != null)
        {
          spaceUsed = GetSpaceUsed();
          lastSize = size;
          this.Invalidate();
        }
      }
    }

    class CmykColorWheel : CachedColorDrawable
    {
      /// <summary>
      /// Conversion factors between radians and degrees.
      /// </summary>
      const double RadiansToDegrees = 360 / (Math.PI * 2);
      const double DegreesToRadians = Math.PI / 180;

      const double CyanAngle = Math.PI * (3.0 / 2);
      const double YellowAngle = 2.6179938779914944;
      const double MagentaAngle = Math.PI / 6;
      /// <summary>
      /// Each component stays at full strength within this sweep of its axis, then fades to zero
      /// over one more sweep.
      /// </summary>
      const double ComponentSweep = Math.PI / 3;

      /// <summary>
      /// Width, in logical units, of the wheel's anti-aliased rim.
      /// </summary>
      const float BlurDistance = 1;

      /// <summary>
      /// Normalized marker position in the range [-1,1]. Null means it must be searched for again
      /// from the current CMYK.
      /// </summary>
      PointF? _blipLocation;
      ColorCMYK _lastBlipColor;

      ColorCMYK _cmyk;
      /// <summary>
      /// The equality guard stops rebinding loops. On a real change, CmykChanged fires first, then
      /// Color runs OnColorChanged, and then the control repaints.
      /// </summary>
      public ColorCMYK Cmyk
      {
        get { return _cmyk; }
        set
        {
          if (_cmyk != value)
          {
            _cmyk = value;
            CmykChanged?.Invoke(this, EventArgs.Empty);
            Color = value.ToColor();
            Invalidate();
          }
        }
      }

      DynamicLayout sliderPanel;

      public event EventHandler<EventArgs> CmykChanged;

      public float Black
      {
        get => Cmyk.K;
        // Writes the backing field directly and sets Color, whose handler refreshes the black
        // slider's gradient, and then raises the change events.
        set
        {
          var cmyk = Cmyk;
          if (cmyk.K != value)
          {
            cmyk.K = value;
            _cmyk = cmyk;
            Color = cmyk.ToColor();
            CmykChanged?.Invoke(this, EventArgs.Empty);
            OnBlackChanged(EventArgs.Empty);
          }
        }
      }
      public event EventHandler<EventArgs> BlackChanged;

      AdditionalPanelItem cmykSliders;

      protected virtual void OnBlackChanged(EventArgs e)
      {
        BlackChanged?.Invoke(this, e);
      }

      public GradientSlider BlackSlider { get; }

      public CmykColorWheel()
      {
        BlackSlider = new GradientSlider
        {
          Orientation = Orientation.Horizontal,
        };
        BlackSlider.BindDataContext(c => c.Height, (RhinoColorPanelViewModel m) => m.SliderSize);
        BlackSlider.EndColor = Colors.Black;
        // Two-way binding: moving the slider writes Black, and Black changes move the slider.
        BlackSlider.Bind(c => c.Value, this, t => t.Black);

        sliderPanel = new DynamicLayout
        {
          DefaultSpacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel).Width, 0)
        };
        sliderPanel.AddSpace();
        RhinoColorPanel.AddSlider(sliderPanel, Rhino.UI.Localization.LocalizeString("Black:", 359), BlackSlider, RhinoColorPanel.CreateNumeric(Binding.Property((RhinoColorPanelViewModel m) => m.Cmyk.K), 1, 3, true, 255f));

        Content = sliderPanel;

        // The CMYK overlay hides its own K label, because the black slider and its numeric already
        // show that value.
        RegisterPanels(new Size(5, -10),
          cmykSliders = CmykSliders.CreatePanelItem(ValueLocation.BottomLeft, showBlackLabel: false),
          RgbSliders.CreatePanelItem(ValueLocation.BottomRight),
          RgbSliders.CreateHexInputPanelItem()
        );
      }

      protected override void SetAdditionalContent(Control control)
      {
        // With no overlay content, the wheel falls back to the black slider panel and keeps extra
        // bottom padding.
        this.AdditionalPanels.PaintPadding = control == null ? new Padding(2, 2, 2, 12) : new Padding(2);
        Content = control ?? sliderPanel;
      }

      protected override void OnColorChanged(EventArgs e)
      {
        base.OnColorChanged(e);
        // The gradient runs from the current color with K=0 and full alpha to black, so the slider
        // previews what each K value would look like.
        var cmyk = Cmyk;
        var blackColor = cmyk;
        blackColor.A = 1;
        blackColor.K = 0;
        BlackSlider.StartColor = blackColor.ToColor();

        // K changes alone keep the marker where it is, because the marker position depends only on
        // C, M and Y.
        if (_lastBlipColor.C != cmyk.C || _lastBlipColor.M != cmyk.M || _lastBlipColor.Y != cmyk.Y)
        {
          // recalculate the blip location
          _blipLocation = null;
        }
        OnBlackChanged(EventArgs.Empty);
      }

      protected override void DrawBitmap(Bitmap bitmap, bool isNew)
      {
        // Only a freshly allocated bitmap is painted, since the wheel image depends on size alone
        // and not on the current color.
        if (isNew)
        {
          using (var bd = bitmap.Lock())
          {
            DrawColorWheel(bd);
          }
        }
      }

      /// <summary>
      /// Atan2(sin,cos) wraps the angle into (-π,π], and Abs gives the distance from the component
      /// axis. Up to π/3 it returns white. At π/2 the result is (π/3-π/6)/(π/3)=0.5 times white. At
      /// 2π/3 and beyond it clamps to 0.
      /// </summary>
      static double CalculateComponent(double angle, double white)
      {
        var limited = Math.Abs(Math.Atan2(Math.Sin(angle), Math.Cos(angle))) - ComponentSweep;
        if (limited < 0)
          return white;
        limited = (ComponentSweep - limited) / ComponentSweep;
        limited *= white;
        return Math.Max(0, Math.Min(1, limited));
      }

      int IndicatorHalfSize => (BlackSlider.IndicatorSize + 1) / 2;

      int BlackSliderHeight
      {
        get
        {
          // When the CMYK sliders overlay is visible, the wheel takes back the black slider's
          // height.
          if (cmykSliders.Visible)
            return 0;
          return (int)sliderPanel.GetPreferredSize(SizeF.MaxValue).Height - 10;
        }
      }

      /// <summary>
      /// A square in device pixels: the smaller of width and the height left after the slider. For
      /// 200x260 with a 40 slider at scale 2, this gives 400x400.
      /// </summary>
      protected override Size BitmapSize
      {
        get
        {
          var size = this.Size;
          size.Height -= BlackSliderHeight;
          var t = Math.Min(size.Width, size.Height);
          return Size.Round(new SizeF(t, t) * ScreenScale);
        }
      }

      /// <summary>
      /// The same square in logical units, centered. For 200x220 the center is (100,110), so the
      /// rect is at (0,10) with side 200.
      /// </summary>
      protected override Rectangle GetBitmapRect()
      {
        var size = this.Size;
        size.Height -= BlackSliderHeight;
        var t = Math.Min(size.Width, size.Height);
        return new Rectangle(Point.Round(new PointF(size) / 2 - (float)t / 2), new Size(t, t));

      }

      /// <summary>
      /// The panels are measured against a square from the full control size, and the black slider
      /// height is added back when it is showing.
      /// </summary>
      protected override Size GetSpaceUsed()
      {
        var size = Size;
        var t = Math.Min(size.Width, size.Height);
        size = new Size(t, t);
        var s = Size.Ceiling(AdditionalPanels.Calculate(Size, size));
        if (!cmykSliders.Visible)
        {
          s.Height += BlackSliderHeight;
        }
        return s;
      }

      /// <summary>
      /// In device pixels, because it is derived from the scaled BitmapSize.
      /// </summary>
      int WheelRadius => GetWheelRadius(BitmapSize);


      int GetWheelRadius(Size bmpSize) => Math.Min(bmpSize.Width, bmpSize.Height) / 2;

      /// <summary>
      /// Converts to logical units and stops inside the blurred rim, so the marker and hit testing
      /// stay on fully opaque color.
      /// </summary>
      float BlipRadius => (WheelRadius - BlurDistance) / ScreenScale;

      unsafe void DrawColorWheel(BitmapData bd)
      {
        var size = bd.Image.Size;
        var imageRect = new Rectangle(size);
        var c0 = imageRect.Center;
        var radius = GetWheelRadius(size);

        // Moves the pointer to the top-left corner of the circle's bounding square, and each row
        // then steps forward by ScanWidth.
        var dd = (byte*)bd.Data;
        dd += ((c0.Y - radius) * bd.ScanWidth);
        dd += ((c0.X - radius) * bd.BytesPerPixel);

        var blurSize = BlurDistance * ScreenScale;
        // Radial saturation reaches 1 one blur width inside the edge, so the faded rim shows
        // full-strength color.
        var adjustedSize = radius - blurSize;

        for (int y = -radius; y < radius; y++)
        {
          var p = (int*)dd;
          var y2 = y * y;
          for (int x = -radius; x < radius; x++)
          {
            var distance = Math.Sqrt(x * x + y2);
            // Pixels outside the circle are skipped and keep their existing contents, but the
            // pointer still advances to stay aligned.
            if (distance > radius)
            {
              p++;
              continue;
            }
            var angle = Math.Atan2(y, x);
            var lim = Math.Max(0, Math.Min(1, distance / adjustedSize));
            var c = CalculateComponent(angle - CyanAngle, lim);
            var m = CalculateComponent(angle - MagentaAngle, lim);
            var y1 = CalculateComponent(angle - YellowAngle, lim);

            uint rgba = 0xFF000000;
            // In the rim, alpha ramps down toward the edge. With blurSize 1, a pixel 0.5 inside
            // the edge gets alpha 127.
            if ((radius - distance) < blurSize)
            {
              rgba = (uint)((radius - distance) / blurSize * 255.0) << 24;
            }

            // CMY become RGB through inversion: for example, full cyan gives a red byte of 0.
            rgba |= (uint)((1 - c) * 255.0) << 16;
            rgba |= (uint)((1 - m) * 255.0) << 8;
            rgba |= (uint)((1 - y1) * 255.0);
            *p++ = bd.TranslateArgbToData((int)rgba);
          }
          dd += bd.ScanWidth;
        }
      }

      PointF GetBlipLocation()
      {
        if (_blipLocation == null)
        {
          var cmyk = Cmyk;
          _blipLocation = CalculateBlipLocation(cmyk);
          _lastBlipColor = cmyk;
        }

        // Cached normalized point scaled to logical units and moved to the wheel center.
        return _blipLocation.Value * BlipRadius + (PointF)BitmapRect.Center;
      }

      /// <summary>
      /// Brute-force search of a 400x400 grid for the point whose C, M and Y are closest in summed
      /// absolute difference. K is ignored, ties keep the first hit, and the starting value 100 is
      /// above any possible sum, since at most 3 is reachable. The result is cached by
      /// GetBlipLocation because this search costs about 160k evaluations.
      /// </summary>
      PointF CalculateBlipLocation(ColorCMYK current)
      {
        var radius = 200;
        var adjustedSize = radius;

        double closest = 100;
        var point = PointF.Empty;

        for (int y = -radius; y < radius; y++)
        {
          var y2 = y * y;
          for (int x = -radius; x < radius; x++)
          {
            var distance = Math.Sqrt(x * x + y2);
            if (distance > radius)
              continue;
            var lim = Math.Max(0, Math.Min(1, distance / adjustedSize));
            var angle = Math.Atan2(y, x);
            var c = CalculateComponent(angle - CyanAngle, lim);
            var m = CalculateComponent(angle - MagentaAngle, lim);
            var j = CalculateComponent(angle - YellowAngle, lim);
            var dist = Math.Abs(c - current.C) + Math.Abs(m - current.M) + Math.Abs(j - current.Y);
            if (dist < closest)
            {
              closest = dist;
              point = new PointF(x, y);
            }
          }
        }

        return point / (float)radius;
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        DrawBlip(e.Graphics, GetBlipLocation());
      }

      ColorCMYK ColorHitTest(PointF location)
      {
        var imageRect = BitmapRect;
        var center = (PointF)imageRect.Center;
        var distance = location.Distance(center);
        // AngleTo returns degrees, so the result is converted to radians to match
        // CalculateComponent.
        var angle = center.AngleTo(location) * DegreesToRadians;
        var blipRadius = BlipRadius;
        var current = Cmyk;
        var distanceRatio = Math.Max(0, Math.Min(1, distance / blipRadius));
        var c = CalculateComponent(angle - CyanAngle, distanceRatio);
        var m = CalculateComponent(angle - MagentaAngle, distanceRatio);
        var y = CalculateComponent(angle - YellowAngle, distanceRatio);

        var black = current.K;
        // When the current color is pure black, K is reset to 0 so that picking from the wheel
        // yields a visible hue instead of staying black.
        if (current.C == 0 && current.M == 0 && current.Y == 0 && current.K == 1)
          black = 0;

        return new ColorCMYK((float)c, (float)m, (float)y, black, Color.A);
      }

      /// <summary>
      /// WheelRadius is in pixels, so it is divided by the scale to compare with logical pointer
      /// coordinates.
      /// </summary>
      bool IsOnWheel(PointF location) => location.Distance((PointF)this.BitmapRect.Center) <= WheelRadius / ScreenScale;

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        _isWheelDragging = false;
        if (e.Buttons == MouseButtons.Primary)
        {
          if (IsOnWheel(e.Location))
          {
            _isWheelDragging = true;
            var c = ColorHitTest(e.Location);
            Cmyk = c;
            _lastBlipColor = c;
            // The marker follows the pointer directly rather than being searched for, and
            // _lastBlipColor is set so OnColorChanged keeps this location.
            SetBlipLocation(e.Location);
            e.Handled = true;
          }
        }
      }

      /// <summary>
      /// Points beyond BlipRadius are pulled back onto the circle. With radius 100, an offset of
      /// (200,0) becomes (100,0) and is stored as (1,0).
      /// </summary>
      void SetBlipLocation(PointF location)
      {
        var size = BlipRadius;
        var c0 = BitmapRect.Center;
        if (location.Distance(c0) > size)
        {
          location -= c0;
          location = location * size / location.Length;
          location += c0;
        }
        _blipLocation = (location - c0) / size;
      }

      bool _isWheelDragging;

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        // Only presses that began on the wheel keep updating, so a drag that starts off the wheel
        // does nothing here.
        if (e.Buttons == MouseButtons.Primary && IsMouseDown && _isWheelDragging)
        {
          var c = ColorHitTest(e.Location);
          Cmyk = c;
          _lastBlipColor = c;
          SetBlipLocation(e.Location);
          e.Handled = true;
        }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        _isWheelDragging = false;
      }
    }

    class CmykSliders : DynamicLayout
    {
      /// <summary>
      /// Defaults to the view model's Cmyk. Each slider's gradient runs from that component at 0 to
      /// 1, with the other components held at their current values.
      /// </summary>
      public CmykSliders(IndirectBinding<ColorCMYK> colorBinding = null, bool showBlack = true)
      {
        colorBinding = colorBinding ?? Binding.Property((RhinoColorPanelViewModel m) => m.Cmyk);
        DefaultSpacing = DefaultSliderSpacing;

        var cyanBinding = colorBinding.Child(c => c.C);
        AddSlider(this, Localization.LocalizeString("Cyan:", 366), CreateSlider(cyanBinding,
          colorBinding.Convert(c => new ColorCMYK(0, c.M, c.Y, c.K).ToColor()),
          colorBinding.Convert(c => new ColorCMYK(1, c.M, c.Y, c.K).ToColor()),
          Orientation.Horizontal),
          CreateNumeric(cyanBinding));

        var magentaBinding = colorBinding.Child(c => c.M);
        AddSlider(this, Localization.LocalizeString("Magenta:", 367), CreateSlider(magentaBinding,
          colorBinding.Convert(c => new ColorCMYK(c.C, 0, c.Y, c.K).ToColor()),
          colorBinding.Convert(c => new ColorCMYK(c.C, 1, c.Y, c.K).ToColor()),
          Orientation.Horizontal),
          CreateNumeric(magentaBinding));

        var yellowBinding = colorBinding.Child(c => c.Y);
        AddSlider(this, Localization.LocalizeString("Yellow:", 368), CreateSlider(yellowBinding,
          colorBinding.Convert(c => new ColorCMYK(c.C, c.M, 0, c.K).ToColor()),
          colorBinding.Convert(c => new ColorCMYK(c.C, c.M, 1, c.K).ToColor()),
          Orientation.Horizontal),
          CreateNumeric(yellowBinding));

        if (showBlack)
        {
          var blackBinding = colorBinding.Child(c => c.K);
          RhinoColorPanel.AddSlider(this, Localization.LocalizeString("Black:", 371), CreateSlider(blackBinding,
            colorBinding.Convert(c => new ColorCMYK(c.C, c.M, c.Y, 0).ToColor()),
            colorBinding.Convert(c => new ColorCMYK(c.C, c.M, c.Y, 1).ToColor()),
            Orientation.Horizontal),
            RhinoColorPanel.CreateNumeric(blackBinding));
        }

        AddSpace();
      }

      /// <summary>
      /// Hidden leaves paint null, so no values are drawn. showBlack controls the K slider and
      /// showBlackLabel controls the K text, independently of each other.
      /// </summary>
      internal static AdditionalPanelItem CreatePanelItem(
        ValueLocation location,
        IndirectBinding<ColorCMYK> colorBinding = null,
        IndirectBinding<bool> useDecimalsBinding = null,
        bool showBlack = true,
        bool showBlackLabel = true)
      {
        colorBinding = colorBinding ?? Binding.Property((RhinoColorPanelViewModel m) => m.Cmyk);
        useDecimalsBinding = useDecimalsBinding ?? Binding.Property((RhinoColorPanelViewModel m) => m.UseDecimals);
        Action<AdditionalPanelPaintEventArgs> paint = null;

        if (location != ValueLocation.Hidden)
        {
          paint = e =>
          {
            var color = colorBinding.GetValue(e.DataContext);
            var useDecimals = useDecimalsBinding.GetValue(e.DataContext);
            // Components are stored as 0 to 1 and are formatted on a 100 scale for display.
            var items = new List<string>
            {
              $"C: {FormatComponent(color.C, 3, true, 100f, useDecimals)}",
              $"M: {FormatComponent(color.M, 3, true, 100f, useDecimals)}",
              $"Y: {FormatComponent(color.Y, 3, true, 100f, useDecimals)}"
            };
            if (showBlackLabel)
              items.Add($"K: {FormatComponent(color.K, 3, true, 100f, useDecimals)}");
            DrawValues(items, e.Graphics, e.Area, location, useDecimals);
          };
        }
        return new AdditionalPanelItem(new CmykSliders(colorBinding, showBlack), paint: paint);
      }
    }
  }
}
