using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.UI.Interfaces;
using Rhino.Display;
using System.Drawing;
using Colors = System.Drawing.Color;
using System.Reflection;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// The underlying gradient implementation is Grasshopper.GUI.Gradient.GH_Gradient. The class uses reflection
  /// to create an instance of GH_Gradient since we don't directly reference GH.
  /// </summary>
  class Gradient : Drawable
  {
    /// <summary>
    /// Presets and default stops are capped at this count so they fit a custom hatch pattern.
    /// </summary>
    private const int MaxHatchStops = 8;

    private readonly IGradient m_gh_gradient;

    public Gradient()
    {
      Assembly ghAssembly = Runtime.HostUtils.GrasshopperAssembly();

      // Throws rather than building an empty control; the Grasshopper assembly must be loaded
      // first.
      if (ghAssembly == null)
        throw new Exception("Gradient control constructor called before the Grasshopper assembly has been loaded");

      var grasshopperGradientType = ghAssembly?.GetType("Grasshopper.GUI.Gradient.GH_Gradient");

      double[] pos = { 0.0, 1.0 };
      Colors[] col = { Colors.Black, Colors.White };

      if (grasshopperGradientType != null)
      {
        // Starts with a two-stop black-to-white gradient; an instance that does not implement
        // IGradient leaves the field null and every member turns into a no-op.
        m_gh_gradient = Activator.CreateInstance(grasshopperGradientType, new object[] { pos, col }) as IGradient;
      }
      else
      {
        throw new Exception("Grasshopper.GUI.Gradient.GH_Gradient not found in the Grasshopper assembly");
      }

      if (m_gh_gradient == null)
      {
        return;
      }

      // Subscribed through the forwarding event below, so it attaches to the Grasshopper gradient.
      GradientChanged += (s, e) =>
      {
        Invalidate();
      };

      if (m_gh_gradient != null)
      {
        m_gh_gradient.SelectionChanged += (s, e) =>
        {
          Invalidate();
        };
      }
    }

    /// <summary>
    /// Forwards subscriptions to the wrapped gradient; with no gradient they are ignored.
    /// </summary>
    public event EventHandler GradientChanged
    {
      add
      {
        if (m_gh_gradient == null)
        {
          return;
        }

        m_gh_gradient.GradientChanged += value;
      }

      remove
      {
        if (m_gh_gradient == null)
        {
          return;
        }

        m_gh_gradient.GradientChanged -= value;
      }
    }

    #region public
    public void SetColorStops(IEnumerable<ColorStop> stops)
    {
      m_gh_gradient?.SetColorStops(stops);
    }

    public ColorStop[] GetColorStops()
    {
      return m_gh_gradient?.GetColorStops();
    }

    public ColorStop[][] GetPresets()
    {
      var presets = m_gh_gradient?.GetPresets();
      // An empty array, not null, when nothing is available.
      if (presets == null)
        return new ColorStop[0][];

      for (int i = 0; i < presets.Length; i++)
      {
        // Each preset is capped and then made strictly increasing; the array from the gradient is
        // overwritten in place.
        presets[i] = SanitizeStops(DownsampleStops(presets[i], MaxHatchStops));
      }

      return presets;
    }

    public void AddCurrentAsPreset()
    {
      m_gh_gradient?.AddCurrentAsPreset();
    }

    public void DeletePreset(int index)
    {
      m_gh_gradient?.DeletePreset(index);
    }

    public void SetDefault(IEnumerable<ColorStop> stops)
    {
      m_gh_gradient?.SetDefault(stops);
    }

    /// <summary>
    /// Returns Grasshopper's default gradient color stops from GH_GradientControl.TryGetDefaultGradient.
    /// </summary>
    public static ColorStop[] GetDefaultStops()
    {
      try
      {
        var gradientControlType = Runtime.HostUtils.GrasshopperAssembly()?.GetType("Grasshopper.Kernel.Special.GH_GradientControl");
        var method = gradientControlType?.GetMethod("TryGetDefaultGradient", BindingFlags.Public | BindingFlags.Static);
        var gradient = method?.Invoke(null, null) as IGradient;
        // Yields null if Grasshopper or the method is missing, since the null passes through both
        // helpers.
        return SanitizeStops(DownsampleStops(gradient?.GetColorStops(), MaxHatchStops));
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Caps a gradient at <paramref name="maxCount"/> color stops so that the output can be
    /// stored in a custom hatch pattern.
    ///
    /// If the gradient already has at most <paramref name="maxCount"/> stops, it is returned unchanged.
    ///
    /// For gradients where two adjacent stops of different colors share the same position (hard color
    /// transitions), the first <paramref name="maxCount"/> stops are kept as they are and their positions
    /// are rescaled to [0, 1].
    ///
    /// For all other gradients, the gradient is resampled by linear interpolation at
    /// <paramref name="maxCount"/> evenly-spaced positions.
    /// </summary>
    /// <param name="stops">
    /// Color stops sorted or unsorted by position. Each position must be in [0, 1].
    /// </param>
    /// <param name="maxCount">Maximum number of stops to return.</param>
    internal static ColorStop[] DownsampleStops(ColorStop[] stops, int maxCount)
    {
      // Null and short inputs come back as the same array, unsorted.
      if (stops == null || stops.Length <= maxCount)
        return stops;

      // Sort once — all downstream code assumes ordered input
      var ordered = stops.OrderBy(s => s.Position).ToArray();

      if (HasHardEdges(ordered))
      {
        // Take the first maxCount stops directly (preserves hard edges as-is) and just
        // normalize their positions to [0, 1].
        var result = new ColorStop[maxCount];
        System.Array.Copy(ordered, result, maxCount);

        double first = result[0].Position;
        // For stops at 0.2..0.6 the range is 0.4, so 0.4 maps to 0.5. Stops beyond maxCount are
        // dropped, which can cut off the gradient's tail.
        double range = result[maxCount - 1].Position - first;
        // A zero range leaves the positions as they are instead of dividing by zero.
        if (range > 0)
        {
          for (int i = 0; i < maxCount; i++)
            result[i] = new ColorStop(result[i].Color, (result[i].Position - first) / range);
        }
        return result;
      }
      else
      {
        // Resampling: evenly-spaced positions, interpolate colors at each one
        var result = new ColorStop[maxCount];
        for (int i = 0; i < maxCount; i++)
        {
          // For maxCount 8, t steps by 1/7: 0, 0.143, ... 1.
          double t = (double)i / (maxCount - 1);
          result[i] = new ColorStop(EvaluateColor(ordered, t), t);
        }
        return result;
      }
    }

    /// <summary>
    /// Returns true if any two adjacent stops with different colors are closer than 0.01 —
    /// indicating the gradient uses hard edges.
    /// </summary>
    private static bool HasHardEdges(ColorStop[] ordered)
    {
      for (int i = 0; i < ordered.Length - 1; i++)
      {
        double gap = ordered[i + 1].Position - ordered[i].Position;
        // Only differing colours count; near-equal positions of one colour are not a hard edge.
        if (gap < 0.01 && ordered[i].Color.ToArgb() != ordered[i + 1].Color.ToArgb())
          return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the interpolated color at position <paramref name="t"/> in [0, 1].
    /// Clamps to the first/last stop color outside the stop range.
    /// </summary>
    private static Colors EvaluateColor(ColorStop[] ordered, double t)
    {
      if (t <= ordered[0].Position)
        return ordered[0].Color;
      if (t >= ordered[ordered.Length - 1].Position)
        return ordered[ordered.Length - 1].Color;

      for (int i = 0; i < ordered.Length - 1; i++)
      {
        double p0 = ordered[i].Position;
        double p1 = ordered[i + 1].Position;
        if (t >= p0 && t <= p1)
        {
          // Coincident stops give f = 0, taking the left colour.
          double f = p1 > p0 ? (t - p0) / (p1 - p0) : 0;
          var c0 = ordered[i].Color;
          var c1 = ordered[i + 1].Color;
          return Colors.FromArgb(
            Lerp(c0.A, c1.A, f), Lerp(c0.R, c1.R, f),
            Lerp(c0.G, c1.G, f), Lerp(c0.B, c1.B, f));
        }
      }

      return ordered[ordered.Length - 1].Color;
    }

    private static int Lerp(int a, int b, double f)
    {
      int v = (int)System.Math.Round(a + (b - a) * f);
      // Clamped to a byte for Color.FromArgb.
      return v < 0 ? 0 : v > 255 ? 255 : v;
    }

    /// <summary>
    /// Ensures color stops are strictly increasing by position, clamped to [0, 1].
    /// </summary>
    internal static ColorStop[] SanitizeStops(ColorStop[] stops)
    {
      // Fewer than two stops come back unchanged, positions unclamped.
      if (stops == null || stops.Length < 2)
        return stops;

      var ordered = stops.OrderBy(s => s.Position).ToArray();

      const double eps = 0.0001;
      double prev = double.NegativeInfinity;
      for (int i = 0; i < ordered.Length; i++)
      {
        double p = ordered[i].Position;
        // Each position is forced at least 0.0001 past the previous one, so 0.5, 0.5 becomes 0.5,
        // 0.5001.
        if (p <= prev + eps)
          p = prev + eps;
        // Clamping to 1 can leave several final stops at 1.0, so strict ordering does not hold at
        // the top end; lower bound is not clamped.
        if (p > 1.0)
          p = 1.0;

        ordered[i] = new ColorStop(ordered[i].Color, p);
        prev = p;
      }

      return ordered;
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      m_bmp?.Dispose();
      m_bmp = null;

      base.Dispose(disposing);
    }

    private bool ShouldBeHandled(MouseEventArgs e)
    {
      // On Mac a right click is marked handled, so the default context handling does not take it.
      return Rhino.Runtime.HostUtils.RunningOnOSX && e.Buttons == MouseButtons.Alternate;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (m_gh_gradient == null)
      {
        return;
      }

      e.Handled = ShouldBeHandled(e);
      base.OnMouseDown(e);

      var s = ClientSize;

      var dest = new RectangleF(0, 0, s.Width, s.Height);
      var pt = new PointF(e.Location.X, e.Location.Y);

      if (e.Buttons == MouseButtons.Primary)
      {
        // Primary press is passed to the gradient first, then Shift opens the colour editor at the
        // point.
        m_gh_gradient.MouseDown(dest, pt);

        if ((e.Modifiers & Keys.Shift) != 0)
        {
          EditColor(dest, pt);
          // The edit dialog swallows the release, so the up event is raised here to end the
          // gradient's drag state.
          base.OnMouseUp(e);
          return;
        }
      }
      else if (e.Buttons == MouseButtons.Alternate)
      {
        // Right click adds a stop at the clicked position after choosing a colour.
        AddColor(dest, pt);
        base.OnMouseUp(e);
      }
    }

    private void AddColor(RectangleF dest, PointF pt)
    {
      if (m_gh_gradient == null)
      {
        return;
      }

      var stops = m_gh_gradient.GetColorStops().ToList();

      // Clicks outside the control or on a control narrower than 1 px add nothing.
      if (dest.Width < 1) return;
      if (pt.X < 0.0 || pt.X > dest.Width) return;
      if (pt.Y < 0.0 || pt.Y > dest.Height) return;

      double x = (pt.X - dest.X) / dest.Width;
      ColorStop new_cs = new ColorStop();
      new_cs.Position = x;
      Color4f c = new Color4f(Colors.Blue);

      var parent = Parent;
      // Walks up to the topmost parent so the colour dialog is owned by the window.
      for (; parent?.Parent != null; parent = parent.Parent)
      {
        // recurse to find the parent window for dialog
      }

      var dialog_result = Dialogs.ShowColorDialog(parent, ref c, true);
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
        parent?.Focus(); // need to focus back to the gradient control since the color dialog focuses the app window when ending

      // Cancelling leaves the stops untouched.
      if (dialog_result == false)
        return;
      new_cs.Color = c.AsSystemColor();
      stops.Add(new_cs);
      // The new stop is inserted in position order before being handed back.
      var ordered = stops.OrderBy(stop => stop.Position);
      m_gh_gradient.SetColorStops(ordered);
    }
    private void EditColor(RectangleF dest, PointF pt)
    {
      if (m_gh_gradient == null)
      {
        return;
      }

      var stops = m_gh_gradient.GetColorStops();
      if (stops == null || stops.Length == 0)
        return;

      if (dest.Width < 1) return;
      if (pt.X < 0.0 || pt.X > dest.Width) return;
      if (pt.Y < 0.0 || pt.Y > dest.Height) return;

      double x = (pt.X - dest.X) / dest.Width;

      double min_distance = double.MaxValue;
      int nearest_index = -1;
      for (int i = 0; i < stops.Length; i++)
      {
        double distance = Math.Abs((stops[i].Position) - x);
        if (distance < min_distance)
        {
          min_distance = distance;
          nearest_index = i;
        }
      }

      if (nearest_index == -1)
        return;

      double gripper_x = dest.X + stops[nearest_index].Position * dest.Width;
      double gripper_y = dest.Top + 0.5 * dest.Height;
      // Edits only if the click is within 10 px of the nearest stop's handle at mid-height.
      if (Math.Pow(gripper_x - pt.X, 2) + Math.Pow(gripper_y - pt.Y, 2) > Math.Pow(10, 2))
        return;

      var color4f = new Color4f(stops[nearest_index].Color);
      if (!Dialogs.ShowColorDialog(ref color4f, true))
        return;
      // Changes the colour on the array from GetColorStops and passes it back to apply.
      stops[nearest_index].Color = color4f.AsSystemColor();
      m_gh_gradient.SetColorStops(stops);
    }

    #region events

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (m_gh_gradient == null)
      {
        return;
      }

      // Only drags with the primary button move stops.
      if (e.Buttons == MouseButtons.Primary)
      {
        var s = ClientSize;

        var dest = new RectangleF(0, 0, s.Width, s.Height);

        var p = new PointF(e.Location.X, e.Location.Y);

        m_gh_gradient.MouseMove(dest, p);
      }

      base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (m_gh_gradient == null)
      {
        return;
      }

      e.Handled = ShouldBeHandled(e);

      var s = ClientSize;

      var dest = new RectangleF(0, 0, s.Width, s.Height);

      var pt = new PointF(e.Location.X, e.Location.Y);

      // Every release ends the gradient's mouse interaction.
      m_gh_gradient.MouseUp(dest, pt, true);

      base.OnMouseUp(e);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      if (m_gh_gradient == null)
      {
        return;
      }

      var s = ClientSize;

      var dest = new RectangleF(0, 0, s.Width, s.Height);

      var pt = new PointF(e.Location.X, e.Location.Y);

      EditColor(dest, pt);

      base.OnMouseDoubleClick(e);
    }

    private System.Drawing.Bitmap m_bmp;
    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        if (m_gh_gradient == null)
        {
          return;
        }

        var s = ClientSize;

        // The offscreen bitmap is reused and rebuilt only when the client size changes.
        if (m_bmp == null || m_bmp.Size != new System.Drawing.Size(s.Width, s.Height))
        {
          if (m_bmp != null)
            m_bmp.Dispose();
          m_bmp = new System.Drawing.Bitmap(s.Width, s.Height);
        }

        using (var g = System.Drawing.Graphics.FromImage(m_bmp))
        {
          RectangleF full_rect = new RectangleF(0, 0, ClientSize.Width, ClientSize.Height);
          // Grasshopper draws with System.Drawing; the bitmap is converted to an Eto image to show
          // it.
          m_gh_gradient.Draw(g, full_rect);
          using (var toetbmp = m_bmp.ToEto())
            if (toetbmp != null)
              e.Graphics.DrawImage(toetbmp, 0, 0);
        }
      }
      catch (Exception)
      {
        //dont let exceptions escape, incase the reflection changes
      }
    }
    #endregion
  }
}
