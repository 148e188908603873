/*
 * Picks random layer colors from the named, non-system .NET known colors, rejecting any candidate
 * equal to the previous pick or perceptually close to the viewport background, grid line and
 * selected-object colors. Closeness is judged by converting both colors from sRGB to XYZ to L*a*b*
 * and taking the straight-line distance between them, compared against Threshold. m_last carries
 * the previous pick between calls to GetRandomColor, so one instance should be reused to avoid
 * back-to-back repeats. A static helper also blends two colors linearly per channel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
  class LayerColorHelper
  {
    /// <summary>
    /// Seeded from the hash of a fresh Guid, so separately constructed helpers get unrelated seeds.
    /// </summary>
    readonly System.Random m_random;
    readonly List<System.Drawing.Color> m_colors;
    readonly List<System.Drawing.Color> m_avoid;
    /// <summary>
    /// Starts as the default layer color, so the very first random pick is also never that color.
    /// </summary>
    Color m_last = Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor;
    const double Epsilon = 0.0;
    const double Kappa = 903.0;
    /// <summary>
    /// A candidate whose distance to any avoided color is below 10 is rejected.
    /// </summary>
    const double Threshold = 10.0;

    public LayerColorHelper()
    {
      m_random = new System.Random(System.Guid.NewGuid().GetHashCode());

      // collect standard, non-system colors.
      m_colors = System.Enum.GetValues(typeof(KnownColor))
        .Cast<KnownColor>()
        .Select(Color.FromKnownColor)
        .Where(c => !c.IsSystemColor && c != System.Drawing.Color.Transparent)
        .ToList();

      // Snapshot taken at construction; later changes to these appearance settings are not seen by
      // this instance.
      m_avoid = new List<Color>
      {
        Rhino.ApplicationSettings.AppearanceSettings.ViewportBackgroundColor,
        Rhino.ApplicationSettings.AppearanceSettings.GridThickLineColor,
        Rhino.ApplicationSettings.AppearanceSettings.GridThinLineColor,
        Rhino.ApplicationSettings.AppearanceSettings.SelectedObjectColor,
      };
    }

    public Color GetDefaultColor()
    {
      return Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor;
    }

    /// <summary>
    /// Linearly interpolate between the two supplied colors
    /// </summary>
    /// <param name="startColor">Starting color</param>
    /// <param name="endColor">Ending color</param>
    /// <param name="lambda">How much to blend (between 0.0 and 1.0)</param>
    /// <returns></returns>
    public static Color InterpolateColor(Color startColor, Color endColor, double lambda)
    {
      // Clamping keeps every channel between its two endpoints, so the result always fits in a
      // byte.
      lambda = RhinoMath.Clamp(lambda, 0.0, 1.0);
      return Color.FromArgb(InterpolateComponent(startColor.A, endColor.A, lambda), InterpolateComponent(startColor.R, endColor.R, lambda), InterpolateComponent(startColor.G, endColor.G, lambda),
        InterpolateComponent(startColor.B, endColor.B, lambda));
    }

    static byte InterpolateComponent(byte start, byte end, double lambda)
    {
      // The cast truncates toward zero, e.g. start 0, end 255, lambda 0.5 gives 127.5, stored as
      // 127.
      return (byte)(start + (end - start) * lambda);
    }

    public Color GetRandomColor()
    {
      // At most 100 draws; if every draw is rejected, the default layer color is returned and
      // m_last is left unchanged.
      for (int i = 0; i < 100; i++)
      {
        var possibility = m_colors[m_random.Next(0, m_colors.Count)];
        // Skipping the previous result prevents the same color from being handed out twice in a
        // row.
        if (possibility == m_last)
          continue;

        // compare Delta E values with the list of colors we should avoid.
        bool ret = true;
        foreach(var avoid in m_avoid)
        {
          var value = DeltaE(possibility, avoid);
          // One avoided color within the threshold is enough to discard the candidate.
          if (value < Threshold)
          {
            ret = false;
            break;
          }
        }

        if (ret)
        {
          m_last = possibility;
          return possibility;
        }
      }
      // ultimate failure case.
      return Rhino.ApplicationSettings.AppearanceSettings.DefaultLayerColor;
    }

    /// <summary>
    /// Compare to colors by their CIE1976 (ΔE) value.
    /// See https://en.wikipedia.org/wiki/Color_difference
    /// </summary>
    double DeltaE(Color colorA, Color colorB)
    {
      var labA = XyzToLab(RgbToXyz(colorA));
      var labB = XyzToLab(RgbToXyz(colorB));
      // Euclidean distance in L*a*b*, summing the squared channel differences before the root.
      return System.Math.Sqrt(Distance(labA[0], labB[0]) + Distance(labA[1], labB[1]) + Distance(labA[2], labB[2]));
    }

    static double Distance(double a, double b)
    {
      double delta = a - b;
      return delta * delta;
    }

    double[] RgbToXyz(Color color)
    {
      // Each channel is scaled to 0..1, linearized by PivotRgb and then scaled to 0..100.
      var r = PivotRgb(color.R/255.0);
      var g = PivotRgb(color.G/255.0);
      var b = PivotRgb(color.B/255.0);

      // Linear RGB to XYZ; pure white (255,255,255) gives about x = 95.05, y = 100, z = 108.9.
      var x = (r*0.4124 + g*0.3576 + b*0.1805);
      var y = (r*0.2126 + g*0.7152 + b*0.0722);
      var z = (r*0.0193 + g*0.1192 + b*0.9505);
      return new[]{ x, y, z };
    }

    double PivotRgb(double n)
    {
      return (n > 0.04045 ? System.Math.Pow((n+0.055) / 1.055, 2.4) : n/12.92) * 100.0;
    }

    double[] XyzToLab(double[] xyz)
    {
      // Dividing by the white values above maps white to 1, 1, 1, which yields L = 100, A = 0, B =
      // 0.
      double x = PivotXyz(xyz[0] / 95.047);
      double y = PivotXyz(xyz[1] / 100.0);
      double z = PivotXyz(xyz[2] / 108.883);

      // Black gives y = 0, PivotXyz returns 16/116, and L = 116 * 16/116 - 16 = 0; the Max keeps L
      // from going negative.
      var L = System.Math.Max(0, 116.0 * y - 16.0);
      var A = 500.0*(x - y);
      var B = 200.0*(y - z);
      return new[] { L, A, B };
    }

    double PivotXyz(double n)
    {
      // Positive inputs take the cube root; zero and negatives take the linear branch.
      return n > 0 ? CubicRoot(n) : (Kappa*n + 16)/116.0;
    }

    double CubicRoot(double n)
    {
      return System.Math.Pow(n, (1.0/3.0));
    }

    /// <summary>
    /// Returns a new array each call, so callers can't modify the internal list.
    /// </summary>
    public Color[] Colors { get { return m_colors.ToArray();} }

    public Color[] Avoids { get { return m_avoid.ToArray();} }
  }
}
