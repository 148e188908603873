/*
 * Provides the nested color-picking pieces of the color panel: HSB and HSL color wheels, the
 * eye-dropper's magnifier cursor, RGB/HSB/HSL slider layouts and a pane descriptor. Each wheel
 * keeps its color as a ColorHSB or ColorHSL value and maps it to the base wheel's hue, saturation
 * and brightness/luminosity members. A change from the wheel goes through its property setter,
 * which raises the change event, updates Color and repaints. The wheels attach slider panels
 * through RegisterPanels, and the CreatePanelItem methods pair a slider layout with a paint action
 * that draws the current values. Any binding passed as null falls back to the matching
 * RhinoColorPanelViewModel property.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using static Rhino.UI.Localization;

namespace Rhino.UI.Controls
{
  internal partial class RhinoColorPanel : Panel
  {
    class HsbColorWheel : ThreeDimensionColorWheel
    {
      ColorHSB _hsb;
      public ColorHSB Hsb
      {
        get { return _hsb; }
        set
        {
          // Only a different value raises HsbChanged, updates Color and repaints, so assigning an
          // equal value does nothing.
          if (_hsb != value)
          {
            _hsb = value;
            // Subscribers are notified before Color is reassigned and before the repaint is
            // requested.
            HsbChanged?.Invoke(this, EventArgs.Empty);
            Color = value.ToColor();
            Invalidate();
          }
        }
      }
      public event EventHandler<EventArgs> HsbChanged;

      // An HSB color has Hue, Saturation, and Brightness values.
      protected override float Hue => Hsb.H;
      protected override float Saturation => Hsb.S;
      protected override float BrightnessOrLuminosity => Hsb.B;
      /// <summary>
      /// This model gets 1, while HslColorWheel gets 0.5; at those values with saturation 1 each
      /// model gives a pure hue, as the RangeToColor methods below also use.
      /// </summary>
      protected override float BorLValue => 1f;

      protected override Color HsbOrHslToRgb(float h, float s, float borl, float alpha)
      {
        return new ColorHSB(h, s, borl, alpha).ToColor();
      }

      /// <summary>
      /// Goes through the Hsb setter so the event, the Color update and the repaint all follow.
      /// </summary>
      protected override void SetColor(float h, float s, float borl, float alpha)
      {
        Hsb = new ColorHSB(h, s, borl, alpha);
      }

      public HsbColorWheel()
      {
        // Attaches HSB sliders with values drawn bottom-left, RGB sliders with values drawn
        // bottom-right, and the hex input.
        RegisterPanels(
          new Size(5, -10),
          HsbSliders.CreatePanelItem(ValueLocation.BottomLeft),
          RgbSliders.CreatePanelItem(ValueLocation.BottomRight),
          RgbSliders.CreateHexInputPanelItem());
      }
    }

    partial class EyeDropper : ImageView
    {
      /// <summary>
      /// Captures a 21x21 pixel block around the mouse, draws it six times larger inside a circle,
      /// takes the center pixel as the picked color and installs the image as the cursor.
      /// </summary>
      private void ShowMagnifyingGlass()
      {
        var size = new Size(21, 21);
        var location = Mouse.Position;

        var screen = Screen.FromPoint(location);
        // Without a screen under the mouse, the color and cursor stay unchanged.
        if (screen == null)
          return;
        var scale = screen.LogicalPixelSize;
        // Converts the physical pixel count to logical units, rounding up; at scale 2, 21 / 2 =
        // 10.5 becomes 11.
        var logicalSize = Size.Ceiling((SizeF)size / scale);
        // Makes the point relative to the screen and centers the capture on it; with size 11, the
        // rectangle starts 5.5 units up and left of the mouse.
        var logicalLocation = location - screen.Bounds.Location - (SizeF)(logicalSize / 2);

        var preCursor = screen.GetImage(new RectangleF(logicalLocation, logicalSize));
        if (preCursor == null)
          return;

        var cellSize = new Size(6, 6);
        // 21 cells of 6 units give a 126x126 logical icon, whose middle is (63, 63).
        var iconSize = size * cellSize;

        var middlePixelLocation = (Point)(iconSize / 2);
        // The backing bitmap holds physical pixels, e.g. 252x252 at scale 2.
        var bitmapSize = Size.Ceiling(iconSize * scale);

        // The bitmap is reused between calls and recreated only when the size changes, e.g. on a
        // screen with another scale.
        if (_cursorBitmap == null || _cursorBitmap.Size != bitmapSize)
          _cursorBitmap = new Bitmap(bitmapSize, PixelFormat.Format32bppRgba);
        using (var g = new Graphics(_cursorBitmap))
        {
          // Clears what was drawn on the previous call.
          g.Clear(null);
          g.PixelOffsetMode = PixelOffsetMode.Half;
          g.ScaleTransform(scale);

          var contentBounds = new RectangleF(PointF.Empty, iconSize);
          // Shrinking by half a unit keeps the one-unit gray outline inside the bitmap.
          contentBounds.Inflate(-0.5f, -0.5f);

          // Without interpolation, the six-times texture scale turns each captured pixel into a
          // sharp 6x6 cell.
          g.ImageInterpolation = ImageInterpolation.None;
          using (var brush = new TextureBrush(preCursor))
          {
            brush.Transform = Matrix.FromScale(cellSize);
            g.FillEllipse(brush, contentBounds);
          }

          g.DrawEllipse(Colors.Gray, contentBounds);
          // Outlines the middle cell, from 63 - 3 = 60 to 66 in logical units.
          g.DrawRectangle(Colors.Gray, new RectangleF((PointF)middlePixelLocation - cellSize / 2, cellSize));
        }

        // The bitmap's center falls inside the middle cell's fill, not on its outline (at scale 2,
        // pixel 126 lies between 120 and 132), so this reads the captured color; the current alpha
        // is kept.
        Color = new Color(_cursorBitmap.GetPixel(_cursorBitmap.Width / 2, _cursorBitmap.Height / 2), Color.A);
        OnColorChanged(EventArgs.Empty);

        // The previous icon and cursor are disposed only after the new cursor is set, so the
        // cursor in use is never disposed.
        var oldIcon = _cursorIcon;
        var oldCursor = _cursor;
        _cursorIcon = _cursorBitmap.WithSize(iconSize);
        // The hotspot is the icon's center, over the sampled pixel.
        _cursor = new Cursor(_cursorIcon.GetFrame(1f).Bitmap, (PointF)(SizeF)iconSize / 2);
        // On Mac the cursor is set through Mouse.SetCursor; elsewhere it is set on the control.
        if (Platform.IsMac)
        {
          Mouse.SetCursor(_cursor);
        }
        else
          Cursor = _cursor;
        oldIcon?.Dispose();
        oldCursor?.Dispose();
      }
    }

    partial class RgbSliders : DynamicLayout
    {
      public RgbSliders(IndirectBinding<Color> colorBinding = null, bool showHexInput = true)
      {
        // Without a binding, the sliders edit the view model's Color.
        colorBinding = colorBinding ?? Binding.Property<RhinoColorPanelViewModel, Color>(m => m.Color);

        DefaultSpacing = DefaultSliderSpacing;

        BeginVertical();
        var redBinding = colorBinding.Child((Color c) => c.R);
        // The slider track runs from the current color with red at 0 to red at 1, with alpha fixed
        // at 1 so the preview is opaque.
        AddSlider(this, LocalizeString("Red:", 569),
          CreateSlider(redBinding,
            colorBinding.Convert(c => new Color(0f, c.G, c.B, 1f)),
            colorBinding.Convert(c => new Color(1f, c.G, c.B, 1f))),
          CreateNumeric(redBinding, 1f, 3, true, 255f));

        var greenBinding = colorBinding.Child((Color c) => c.G);
        // As for red: only green varies along the track.
        AddSlider(this, LocalizeString("Green:", 570),
          CreateSlider(greenBinding,
            colorBinding.Convert(c => new Color(c.R, 0f, c.B, 1f)),
            colorBinding.Convert(c => new Color(c.R, 1f, c.B, 1f))),
          CreateNumeric(greenBinding, 1f, 3, true, 255f));

        var blueBinding = colorBinding.Child((Color c) => c.B);
        // As for red: only blue varies along the track.
        AddSlider(this, LocalizeString("Blue:", 572),
          CreateSlider(blueBinding,
            colorBinding.Convert(c => new Color(c.R, c.G, 0f, 1f)),
            colorBinding.Convert(c => new Color(c.R, c.G, 1f, 1f))),
          CreateNumeric(blueBinding, 1f, 3, true, 255f));
        EndVertical();

        // The hex field is an optional extra row below the three sliders.
        if (showHexInput)
          AddSeparateRow(null, CreateHexInput());

        AddSpace();
      }
    }

    class HslColorWheel : ThreeDimensionColorWheel
    {
      ColorHSL _hsl;
      public ColorHSL Hsl
      {
        get { return _hsl; }
        set
        {
          if (_hsl != value)
          {
            _hsl = value;
            HslChanged?.Invoke(this, EventArgs.Empty);
            Color = value.ToColor();
            Invalidate();
          }
        }
      }
      public event EventHandler<EventArgs> HslChanged;

      // An HSL color has Hue, Saturation, and Luminosity values.
      protected override float Hue => Hsl.H;
      protected override float Saturation => Hsl.S;
      protected override float BrightnessOrLuminosity => Hsl.L;
      /// <summary>
      /// Luminosity 0.5 is where HSL gives the pure hue at full saturation.
      /// </summary>
      protected override float BorLValue => 0.5f;

      public HslColorWheel(IndirectBinding<ColorHSL> colorBinding = null)
      {
        // The same binding drives both the wheel's Hsl and the HSL sliders below, so the two share
        // one source.
        colorBinding = colorBinding ?? Binding.Property<RhinoColorPanelViewModel, ColorHSL>(m => m.Hsl);
        this.BindDataContext(c => c.Hsl, colorBinding);

        RegisterPanels(
          new Size(5, -10),
          HslSliders.CreatePanelItem(ValueLocation.BottomLeft, colorBinding),
          RgbSliders.CreatePanelItem(ValueLocation.BottomRight),
          RgbSliders.CreateHexInputPanelItem());
      }
      void additionalPanels_Changed(object sender, EventArgs e)
      {
        Invalidate();
      }
      protected override Color HsbOrHslToRgb(float h, float s, float borl, float alpha)
      {
        return new ColorHSL(h, s, borl, alpha).ToColor();
      }
      protected override void SetColor(float h, float s, float borl, float alpha)
      {
        Hsl = new ColorHSL(h, s, borl, alpha);
      }
    }

    /// <summary>
    /// Describes a pane by identifier, display name, a factory for its control and an optional
    /// factory for its option menu items.
    /// </summary>
    class PaneInfo
    {
      bool? _hasOptions;

      public string ID { get; set; }
      public string Name { get; set; }
      public Func<Control> CreateControl { get; set; }
      public bool HasOptions
      {
        // An explicitly set value wins; otherwise options exist exactly when CreateOptions is set.
        get { return _hasOptions ?? CreateOptions != null; }
        set { _hasOptions = value; }
      }
      public Func<IEnumerable<MenuItem>> CreateOptions { get; set; }
    }

    class HsbSliders : DynamicLayout
    {
      public HsbSliders(IndirectBinding<ColorHSB> colorBinding = null)
      {
        colorBinding = colorBinding ?? Binding.Property<RhinoColorPanelViewModel, ColorHSB>(m => m.Hsb);

        DefaultSpacing = DefaultSliderSpacing;

        var hue = colorBinding.Child((ColorHSB c) => c.H);
        var hueRangeSlider = new RangeSlider(RangeToColor);
        // Hue is held in degrees and the range slider in 0..1; H = 180 shows as about 0.5002, and
        // the slider's end writes back 359.9, just under 360.
        hueRangeSlider.BindDataContext(c => c.Value, hue.Convert(c => c / 359.9f, v => v * 359.9f));
        AddSlider(this, LocalizeString("Hue:", 373), hueRangeSlider, CreateNumeric(hue, 359f, 0, false, 255f));

        var saturation = colorBinding.Child((ColorHSB c) => c.S);
        // The track runs from saturation 0 to 1 at the current hue and brightness.
        AddSlider(this, LocalizeString("Saturation:", 374),
          CreateSlider(saturation,
            colorBinding.Convert(c => new ColorHSB(c.H, 0f, c.B, 1f).ToColor()),
            colorBinding.Convert(c => new ColorHSB(c.H, 1f, c.B, 1f).ToColor())),
          CreateNumeric(saturation, 1f, 3, true, 100f));

        // The "Value" row edits the B component.
        var value = colorBinding.Child((ColorHSB c) => c.B); // Brightness
        AddSlider(this, LocalizeString("Value:", 375),
          CreateSlider(value,
            colorBinding.Convert(c => new ColorHSB(c.H, c.S, 0f, 1f).ToColor()),
            colorBinding.Convert(c => new ColorHSB(c.H, c.S, 1f, 1f).ToColor())),
          CreateNumeric(value, 1f, 3, true, 100f));

        AddSpace();
      }

      private Color RangeToColor(float range)
      {
        // Maps a slider position to a hue at full saturation and brightness, e.g. 0.5 to 180
        // degrees.
        return new ColorHSB(range * 360, 1f, 1f, 1f).ToColor();
      }

      /// <summary>
      /// Builds the HSB slider layout and a paint action that reads the color and the decimals
      /// setting from the data context on every paint and draws the H, S and V texts at the given
      /// location.
      /// </summary>
      internal static AdditionalPanelItem CreatePanelItem(ValueLocation location,
        IndirectBinding<ColorHSB> colorBinding = null, IndirectBinding<bool> useDecimalsBinding = null)
      {
        colorBinding = colorBinding ?? Binding.Property<RhinoColorPanelViewModel, ColorHSB>(m => m.Hsb);
        useDecimalsBinding = useDecimalsBinding ?? Binding.Property<RhinoColorPanelViewModel, bool>(m => m.UseDecimals);

        var hsbPanel = new HsbSliders(colorBinding);

        var action = new Action<AdditionalPanelPaintEventArgs>(e =>
        {
          var hsbColor = colorBinding.GetValue(e.DataContext);
          var useDecimals = useDecimalsBinding.GetValue(e.DataContext);
          DrawValues(new[]
            {
              $"H: {FormatComponent(hsbColor.H, 0, false, 255f, useDecimals)}",
              $"S: {FormatComponent(hsbColor.S, 3, true, 100f, useDecimals)}",
              $"V: {FormatComponent(hsbColor.B, 3, true, 100f, useDecimals)}"
            },
            e.Graphics, e.Area, location, useDecimals, useDecimals ? "X: 9.999" : "X: 999");
        });
        return new AdditionalPanelItem(hsbPanel, null, action);
      }
    }

    class HslSliders : DynamicLayout
    {
      /// <summary>
      /// Mirrors HsbSliders, with lightness in place of brightness.
      /// </summary>
      public HslSliders(IndirectBinding<ColorHSL> colorBinding = null, bool additionalPanels = false)
      {
        colorBinding = colorBinding ?? Binding.Property<RhinoColorPanelViewModel, ColorHSL>(m => m.Hsl);

        DefaultSpacing = DefaultSliderSpacing;

        var hue = colorBinding.Child((ColorHSL c) => c.H);
        var hueRangeSlider = new RangeSlider(RangeToColor);
        // Same scaling as the HSB hue: degrees to 0..1 by dividing by 359.9.
        hueRangeSlider.BindDataContext(c => c.Value, hue.Convert(c => c / 359.9f, v => v * 359.9f));
        AddSlider(this, LocalizeString("Hue:", 376), hueRangeSlider, CreateNumeric(hue, 359f, 0, false, 255f));

        var saturation = colorBinding.Child((ColorHSL c) => c.S);
        AddSlider(this, LocalizeString("Saturation:", 377),
          CreateSlider(saturation,
            colorBinding.Convert(c => new ColorHSL(c.H, 0f, c.L, 1f).ToColor()),
            colorBinding.Convert(c => new ColorHSL(c.H, 1f, c.L, 1f).ToColor())),
          CreateNumeric(saturation, 1f, 3, true, 100f));

        var lightness = colorBinding.Child((ColorHSL c) => c.L);
        // The track runs from black at lightness 0 to white at 1.
        AddSlider(this, LocalizeString("Lightness:", 378),
          CreateSlider(lightness,
            colorBinding.Convert(c => new ColorHSL(c.H, c.S, 0f, 1f).ToColor()),
            colorBinding.Convert(c => new ColorHSL(c.H, c.S, 1f, 1f).ToColor())),
          CreateNumeric(lightness, 1f, 3, true, 100f));

        AddSpace();
      }

      internal static AdditionalPanelItem CreatePanelItem(ValueLocation location,
        IndirectBinding<ColorHSL> colorBinding = null, IndirectBinding<bool> useDecimalsBinding = null)
      {
        colorBinding = colorBinding ?? Binding.Property<RhinoColorPanelViewModel, ColorHSL>(m => m.Hsl);
        useDecimalsBinding = useDecimalsBinding ?? Binding.Property<RhinoColorPanelViewModel, bool>(m => m.UseDecimals);

        Action<AdditionalPanelPaintEventArgs> action = null;

        // For ValueLocation.Hidden no paint action is made, so no values are drawn; the sliders
        // are still created.
        if (location != ValueLocation.Hidden)
        {
          action = new Action<AdditionalPanelPaintEventArgs>(e =>
          {
            var hslColor = colorBinding.GetValue(e.DataContext);
            var useDecimals = useDecimalsBinding.GetValue(e.DataContext);
            DrawValues(new[]
              {
                $"H: {FormatComponent(hslColor.H, 0, false, 255f, useDecimals)}",
                $"S: {FormatComponent(hslColor.S, 3, true, 100f, useDecimals)}",
                $"L: {FormatComponent(hslColor.L, 3, true, 100f, useDecimals)}"
              },
              e.Graphics, e.Area, location, useDecimals);
          });
        }
        var hslPanel = new HslSliders(colorBinding);
        return new AdditionalPanelItem(hslPanel, null, action);
      }

      private Color RangeToColor(float range)
      {
        // Full saturation at lightness 0.5 gives the pure hue; 0.5 maps to 180 degrees.
        return new ColorHSL(range * 360, 1f, 0.5f, 1f).ToColor();
      }
    }
  }
}
