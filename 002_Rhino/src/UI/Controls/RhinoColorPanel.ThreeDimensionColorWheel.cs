/*
 * Draws and drives a hue-ring colour picker with a saturation/brightness square inside it, and
 * translates mouse and arrow-key input into SetColor calls. The ring is rendered pixel by pixel
 * into a 32-bit bitmap, with hue taken from each pixel's angle around the centre. The square is
 * shaded for the current hue, and it is redrawn when the hue differs from the one last drawn.
 * GetColorRadius and GetColorRect recompute the same geometry from BitmapRect that the two drawing
 * routines use, so hit testing, the blips and the pixels line up. A mouse press records which
 * region was hit, and later drags and key presses act on that region.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using Panel = Eto.Forms.Panel;
using Rectangle = Eto.Drawing.Rectangle;


namespace Rhino.UI.Controls
{
  partial class RhinoColorPanel : Panel
  {
    #region ThreeDimensionColorWheel
    abstract partial class ThreeDimensionColorWheel
      : CachedColorDrawable
    {
      /// <summary>
      /// Region picked by the last primary mouse press; stored in the type field and reused by
      /// drags and arrow keys.
      /// </summary>
      enum ThreeDimensionType
      {
        None,
        Rect,
        Wheel
      }

      /// <summary>
      /// Arrow keys act on whichever region the last press chose: in the square they nudge the blip
      /// one pixel, and on the ring they step the hue by one degree.
      /// </summary>
      protected override void OnKeyDown(KeyEventArgs e)
      {
        base.OnKeyDown(e);

        // In the square, the blip position is moved and then converted back to saturation and
        // brightness through DoRect.
        if (this.type == ThreeDimensionType.Rect)
        {
          var blip = GetColorBlip();
          var colorRect = GetColorRect();

          switch (e.KeyData)
          {
            case Keys.Up:
              blip.Y -= 1;
              e.Handled = true;
              break;
            case Keys.Down:
              blip.Y += 1;
              e.Handled = true;
              break;
            case Keys.Left:
              blip.X -= 1;
              e.Handled = true;
              break;
            case Keys.Right:
              blip.X += 1;
              e.Handled = true;
              break;
          }

          if (e.Handled)
          {
            // Moving past one edge jumps to the opposite edge, so Up from the top row lands on the
            // bottom row.
            if (blip.Y < colorRect.Top) { blip.Y = colorRect.Bottom; }
            else if (blip.Y > colorRect.Bottom) { blip.Y = colorRect.Top; }

            if (blip.X < colorRect.Left) { blip.X = colorRect.Right; }
            else if (blip.X > colorRect.Right) { blip.X = colorRect.Left; }

            // DoRect clamps the point again and turns its offset inside the square into saturation
            // (left is 1) and brightness (top is 1).
            this.DoRect(blip);
          }
        }
        else if (this.type == ThreeDimensionType.Wheel)
        {
          switch (e.KeyData)
          {
            case Keys.Up:
            case Keys.Right:
              {
                var newHue = this.Hue - 1;
                // Stepping down from a hue below 1 wraps to 360 instead of going negative.
                if (this.Hue < 1) { newHue = 360; }
                this.SetColor(newHue, this.Saturation, this.BrightnessOrLuminosity, this.Color.A);
                e.Handled = true;
              }
              break;
            case Keys.Down:
            case Keys.Left:
              {
                var newHue = this.Hue + 1;
                // Stepping up from a hue above 359 wraps back to 0.
                if (this.Hue > 359) { newHue = 0; }
                this.SetColor(newHue, this.Saturation, this.BrightnessOrLuminosity, this.Color.A);
                e.Handled = true;
              }
              break;
            default:
              break;
          }
        }
      }

      /// <summary>
      /// Writes one 32-bit pixel per int for every point on the ring and leaves every other pixel
      /// untouched.
      /// </summary>
      unsafe void DrawColorWheel(BitmapData bd)
      {
        var easyWheelSize = bd.Image.Size;
        var halfSize = (Eto.Drawing.Point)(easyWheelSize / 2);

        // r is the outer radius. The band between 0.75 r and r is the ring; for a 200x200 bitmap
        // that is radii 75 to 100.
        var r = Math.Min(halfSize.X, halfSize.Y);
        var innerRadius = r / 4.0;
        var outerRadius = r - innerRadius;

        // Squared radii let the ring test skip Math.Sqrt for pixels outside the band.
        var oRad2 = r * r;
        var iRad2 = outerRadius * outerRadius;
        var yAxis = new Rhino.Geometry.Vector2d(1, 0);
        double alpha;
        var lum = this.BorLValue;
        const float borderOffset = 1f;
        // The edge fade is one device-independent pixel wide, scaled to screen pixels. At
        // ScreenScale 2, a pixel at radius 99 of a 100 ring gets alpha 0.5.
        var borderScale = borderOffset * this.ScreenScale;
        byte* rowPtr = (byte*)bd.Data;

        for (int y = 0; y < easyWheelSize.Height; y++)
        {
          var xPtr = (int*)rowPtr;
          // Flips the row index so that positive yval points up, matching the mathematical angle
          // convention used for hue.
          var yval = easyWheelSize.Height - y - halfSize.Y;
          var yy = (yval);
          for (int x = 0; x < easyWheelSize.Width; x++)
          {
            var xval = x - halfSize.X;
            var xx = (double)xval;
            var radius2 = ((xx * xx) + (yy * yy));
            Color color;
            if (radius2 > iRad2 && radius2 < oRad2)
            {
              var radius = Math.Sqrt(radius2);
              if (r - radius < borderScale)
              {
                // piece it together with the border
                alpha = (r - radius) / borderScale;
              }
              else if (radius - outerRadius < borderScale)
              {
                alpha = (radius - outerRadius) / borderScale;
              }
              else
              {
                alpha = 1;
              }

              // Unit direction from the centre; its dot product with (1,0) is the cosine of the
              // angle from the positive x axis.
              Rhino.Geometry.Vector2d v = new Rhino.Geometry.Vector2d((double)xval / radius, (double)yval / radius);

              var angle = Math.Acos(Clamp(v * yAxis, -1, 1));
              // Acos only yields 0 to π, so points below the centre are mirrored to π to 2π to
              // give a full 0–360° hue.
              if (v.Y < 0)
              {
                angle = PI2 - angle;
              }
              // The ring shows full saturation at the current brightness/luminosity value, and the
              // edge fade is carried in the alpha.
              color = this.HsbOrHslToRgb((float)(angle * RadiansToDegrees), 1, lum, (float)alpha);

              *xPtr++ = bd.TranslateArgbToData(color.ToArgb());
            }
            else
            {
              // Pixels outside the ring are skipped without writing, so the pointer still advances
              // one pixel.
              xPtr++;
            }
          }
          // ScanWidth is the row stride in bytes, which can exceed Width * 4.
          rowPtr += bd.ScanWidth;
        }
      }

      /// <summary>
      /// Fills the inner square for hue h. Rows run from value 1 at the top to about 0 at the
      /// bottom, and columns run from saturation 1 at the left to 0 at the right.
      /// </summary>
      private unsafe void DrawColorSquare(BitmapData bd, float h)
      {
        var size = bd.Image.Size;
        // Remembered so OnColorChanged can tell whether the square must be redrawn.
        _lastHue = h;

        double tlr, tlg, tlb;  // top-left rgb
        double blg, blb;  // bottom-left rgb
        double g, b;

        int scanwidth = bd.ScanWidth;
        int width = size.Width;
        int height = size.Height;
        var halfWidth = width / 2.0;
        var halfHeight = height / 2.0;
        var r = Math.Min(halfWidth, halfHeight);

        var innerRadius = r / 4;
        var durh = r - innerRadius;
        // Half side of a square inscribed in the ring's inner circle, shrunk by 3%. For r = 100:
        // 75 * 0.97 / √2 ≈ 51.44, so the square spans pixels 48 to 150. GetColorRect repeats this
        // arithmetic and must stay identical.
        var dur = durh * 0.97 / ON_SQRT2;
        var cenx = halfWidth;
        var ceny = halfHeight;
        var cenxDur = (cenx - dur);
        var cenyDur = (ceny - dur);

        int left = (int)(cenxDur);
        int top = (int)(cenyDur);
        int right = left + (int)(2 * dur);
        int bottom = top + (int)(2 * dur);

        byte* dst = (byte*)bd.Data;
        dst += scanwidth * top;
        // Per-row step of seg, so seg climbs from 0 toward 1 over the square's height.
        var dSegStride = 1.0 / (2.0 * dur);
        dur *= 2.0;
        double seg = 0;
        for (int y = top; y < bottom; y++)
        {
          // Row start offset to the square's left column; int pointer arithmetic assumes 4 bytes
          // per pixel.
          var dest = (int*)dst + left;

          var value = 1 - (float)seg;

          // Each row's two end colours differ only in saturation; the pixels between them are
          // linearly interpolated in RGB.
          var topLeft = this.HsbOrHslToRgb(h, 1, value, 1);
          var bottomLeft = this.HsbOrHslToRgb(h, 0, value, 1);

          tlr = topLeft.Rb;
          tlg = topLeft.Gb;
          tlb = topLeft.Bb;
          var blRange = bottomLeft.Rb - tlr;
          blg = bottomLeft.Gb;
          blb = bottomLeft.Bb;
          // dur now holds the full side length, so these are per-pixel RGB increments across the
          // row. r is reused as the red accumulator.
          double dr = (blRange) / dur;
          double dg = (blg - tlg) / dur;
          double db = (blb - tlb) / dur;

          r = tlr;
          g = tlg;
          b = tlb;
          // -16777216 is 0xFF000000, which gives every pixel full alpha before the rounded red,
          // green and blue bytes are added.
          for (int x = left; x < right; x++)
          {
            *dest++ = bd.TranslateArgbToData(-16777216 + ((byte)Math.Round(r) << 16) + ((byte)Math.Round(g) << 8) + (byte)Math.Round(b));
            r += dr;
            g += dg;
            b += db;
          }
          dst += scanwidth;
          seg += dSegStride;
        }
      }

      /// <summary>
      /// Marks the current hue with a short radial line on the ring.
      /// </summary>
      void PaintHueBlip(Graphics g)
      {
        GetHueBlip(out PointF pt0, out PointF pt1);
        g.DrawLine(HueBlipPen, pt0.X, pt0.Y, pt1.X, pt1.Y);
      }

      protected override void OnColorChanged(EventArgs e)
      {
        base.OnColorChanged(e);
        // The square's colours depend on hue, so changes in saturation or brightness alone do not
        // trigger a bitmap rebuild.
        if (_lastHue != this.Hue)
          this.SetBitmapNeedsUpdate();
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        var g = e.Graphics;
        var bmpRect = this.BitmapRect;

        // Both markers are drawn over the cached bitmap that the base class paints.
        this.DrawBlip(g, this.GetColorBlip(), ColorBlipSize);
        this.PaintHueBlip(g);
      }

      /// <summary>
      /// Returns start when a is 0 and end when a is 1; values of a outside that range extrapolate.
      /// </summary>
      double Lerp(double a, double start, double end)
      {
        return a * (end - start) + start;
      }

      /// <summary>
      /// The square's bounds in control coordinates, using the same arithmetic as DrawColorSquare
      /// plus the BitmapRect offset.
      /// </summary>
      Rectangle GetColorRect()
      {
        var bmpRect = this.BitmapRect;

        var easyWheelSize = bmpRect.Width;
        var size3 = bmpRect.Height;
        var halfSize = size3 / 2.0;

        var r = Math.Min(easyWheelSize / 2.0, halfSize);
        var innerRadius = r / 4;
        var durh = r - innerRadius;
        var dur = durh * 0.97 / ON_SQRT2;
        var cenx = easyWheelSize / 2.0;
        var ceny = halfSize;
        var cenxDur = (cenx - dur);
        var cenyDur = (ceny - dur);

        int left = (int)(cenxDur);
        int top = (int)(cenyDur);
        int right = left + (int)(2 * dur);
        int bottom = top + (int)(2 * dur);

        var rect = Rectangle.FromSides(left, top, right, bottom);

        rect.Location += bmpRect.Location;

        return rect;
      }

      /// <summary>
      /// pt0 sits on the ring's inner edge at the hue angle. Sin is negated because screen y grows
      /// downward.
      /// </summary>
      void GetHueBlip(out PointF pt0, out PointF pt1)
      {
        var angle = this.Hue * DegreesToRadians;
        double x, y;

        double radius, _minradius, xcen, ycen;
        this.GetColorRadius(out radius, out _minradius, out xcen, out ycen);
        // 35% of the way across the ring: for r = 100 the line runs from radius 75 to 83.75.
        var minradius = Lerp(0.35, _minradius, radius);

        x = _minradius * Math.Cos(angle) + xcen;
        y = _minradius * Math.Sin(angle) * -1 + ycen;
        pt0 = new PointF((float)x, (float)y);

        x = minradius * Math.Cos(angle) + xcen;
        y = minradius * Math.Sin(angle) * -1 + ycen;
        pt1 = new PointF((float)x, (float)y);
      }

      /// <summary>
      /// Inverse of DoRect. For example, Saturation 0.25 in a square from 48 to 150 gives x = 0.25
      /// * (48 - 150) + 150 = 124.5.
      /// </summary>
      PointF GetColorBlip()
      {
        var rect = this.GetColorRect();

        var x = Lerp(Saturation, rect.Right, rect.Left);
        var y = Lerp(BrightnessOrLuminosity, rect.Bottom, rect.Top);

        return new PointF((float)x, (float)y);
      }

      /// <summary>
      /// Checks the square first, then an 8-pixel box around the colour blip so a blip on the
      /// square's edge can still be grabbed, then the ring band.
      /// </summary>
      ThreeDimensionType ColorHitTest(PointF location)
      {
        var rect = GetColorRect();

        if (location.X > rect.Left && location.X < rect.Right && location.Y > rect.Top && location.Y < rect.Bottom)
        {
          // in the box
          return ThreeDimensionType.Rect;
        }

        var blip = GetColorBlip();

        if (location.X > blip.X - 8 && location.X < blip.X + 8 && location.Y > blip.Y - 8 && location.Y < blip.Y + 8)
        {
          // on the blip
          return ThreeDimensionType.Rect;
        }

        // determine if on wheel
        double radius;
        double minradius;

        double xcen;
        double ycen;

        this.GetColorRadius(out radius, out minradius, out xcen, out ycen);

        var xd = location.X - xcen;
        var yd = location.Y - ycen;
        var d = Math.Sqrt(xd * xd + yd * yd);
        // Strict comparisons leave the exact inner and outer circles outside the ring.
        if (d < radius && d > minradius)
        {
          return ThreeDimensionType.Wheel;
        }

        return ThreeDimensionType.None;
      }

      /// <summary>
      /// Returns the ring's outer radius, its inner edge (0.75 of the outer) and its centre, all in
      /// control coordinates.
      /// </summary>
      void GetColorRadius(out double radius_out, out double minradius_out, out double xcen_out, out double ycen_out)
      {
        var rect = this.BitmapRect;

        var easyWheelSize = rect.Width;
        var size3 = rect.Height;
        var halfSize = size3 / 2.0;

        var halfEasyWheelSize = easyWheelSize / 2.0;

        var xcen = halfEasyWheelSize;
        var ycen = halfSize;

        var r = Math.Min(halfEasyWheelSize, halfSize);
        var innerRadius = r / 4;
        var minradius = r - innerRadius;

        radius_out = r;
        minradius_out = minradius;
        xcen_out = xcen + rect.X;
        ycen_out = ycen + rect.Y;
      }

      /// <summary>
      /// Applies a press or drag to the region recorded at mouse-down; a miss on every region
      /// changes nothing and does not take focus.
      /// </summary>
      void ColorButtonDown(PointF location, bool initialClick)
      {
        if(this.type == ThreeDimensionType.None)
        {
          return;
        }
        else if (this.type == ThreeDimensionType.Rect)
        {
          this.DoRect(location);
        }
        else
        {
          // black order white order color issues
          if ((initialClick && BrightnessOrLuminosity == 0 && (Saturation == 0 || Saturation == 1))
              || (Saturation == 0 && BrightnessOrLuminosity == 1))
          {
            // At black or white, hue has no visible effect, so saturation is forced to 1 before
            // the hue is applied.
            this.SetColor(this.Hue, 1.0f, this.BorLValue, this.Color.A);
          }

          this.DoHue(location);
        }

        // Focus lets the arrow-key handling in OnKeyDown act on the region just clicked.
        this.Focus();
      }

      void DoRect(PointF location)
      {
        double ran_x, ran_y;
        double d_x, d_y;
        var rect = GetColorRect();

        // Drags past the square's edges clamp to the nearest edge instead of being ignored.
        location.X = Clamp(location.X, (float)rect.Left, (float)rect.Right);
        location.Y = Clamp(location.Y, (float)rect.Top, (float)rect.Bottom);
        // clip to our rected

        location.X -= rect.Left;
        location.Y -= rect.Top;

        d_x = rect.Right - rect.Left;
        d_y = rect.Bottom - rect.Top;

        // ran_x is the percent from left-to-right
        // ran_y is the percent from top to bottom
        // range is 0.0 to 1.0
        ran_x = location.X;
        ran_y = location.Y;

        // For a square from 48 to 150 (width 102), x = 73.5 gives 25.5 / 102 = 0.25, so saturation
        // = 0.75.
        this.SetColor(this.Hue, (float)(1 - ran_x / d_x), (float)(1 - (ran_y / d_y)), this.Color.A);
      }

      // Whether the given vector represents the empty vector (0,0). 
      static bool IsEmptyVector2d(ref Rhino.Geometry.Vector2d v)
      {
        // Only a vector with both components exactly zero passes this test.
        if (Math.Abs(v.X) < double.Epsilon &&
            Math.Abs(v.Y) < double.Epsilon
        )
        {
          return true;
        }

        return false;
      }

      /// <summary>
      /// Converts a point to a hue in degrees, measured counter-clockwise from the right-hand side
      /// in the same sense DrawColorWheel uses; a point straight above the centre gives 90.
      /// </summary>
      double CalculateHue(PointF location)
      {
        double radius;
        double minradius;

        double xcen;
        double ycen;
        this.GetColorRadius(out radius, out minradius, out xcen, out ycen);
        var d_x = location.X - xcen;
        var d_y = location.Y - ycen;

        double angle;

        // This is the angle from the x-axis
        Rhino.Geometry.Vector2d xaxis = new Rhino.Geometry.Vector2d(1, 0);
        Rhino.Geometry.Vector2d ccenter = new Rhino.Geometry.Vector2d(d_x, d_y);
        // The exact centre has no direction, so hue 0 is returned.
        if (IsEmptyVector2d(ref ccenter))  // closest to center
        {
          return 0;
        }

        ccenter.Unitize();

        angle = Math.Acos(Clamp(ccenter * xaxis, -1, 1));

        // Screen y points down, so a positive y is below the centre and the angle is mirrored into
        // 180–360°.
        if (ccenter.Y > 0)
        {
          angle = PI2 - angle;
        }

        angle *= RadiansToDegrees;

        return angle;
      }

      void DoHue(PointF location)
      {
        this.SetColor((float)CalculateHue(location), this.Saturation, this.BrightnessOrLuminosity, this.Color.A);
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);

        if (e.Buttons == MouseButtons.Primary)
        {
          // The hit region is fixed at press time, so a drag that starts in the square keeps
          // editing the square even after leaving it.
          this.type = ColorHitTest(e.Location);
          this.ColorButtonDown(e.Location, true);
          e.Handled = true;
        }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);

        // Drags pass initialClick false, so the black-with-saturation-1 reset only happens on the
        // first press.
        if (e.Buttons == MouseButtons.Primary && this.IsMouseDown)
        {
          this.ColorButtonDown(e.Location, false);
        }
      }
    }
    #endregion

    /// <summary>
    /// Corner values are bitwise ORs of the edge flags, for example TopLeft 5 = Top 1 | Left 4.
    /// </summary>
    [Flags]
    enum ValueLocation
    {
      None = 0,
      Top = 1,
      Bottom = 2,
      Left = 4,
      Right = 8,
      TopLeft = 5,
      TopRight = 9,
      BottomLeft = 6,
      BottomRight = 10,
      /// <summary>
      /// Hidden uses its own bit, so it can be combined with any position.
      /// </summary>
      Hidden = 16,
    }

    /// <summary>
    /// Maps a float range value to a colour.
    /// </summary>
    delegate Color RangeToColorDelegate(float range);

    delegate void DrawCachedBitmapDelegate(Eto.Drawing.Bitmap bitmap, bool isNew);
  }
}
