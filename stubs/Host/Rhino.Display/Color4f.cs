// Stand-in for the CAD host's floating point colour.
namespace Rhino.Display
{
  public struct Color4f
  {
    public Color4f(System.Drawing.Color color) { R = color.R / 255f; G = color.G / 255f; B = color.B / 255f; A = color.A / 255f; }
    public Color4f(float red, float green, float blue, float alpha) { R = red; G = green; B = blue; A = alpha; }
    /// <summary>
    /// These setters are extra; the host's Color4f components are read-only.
    /// </summary>
    public float R { get; set; }
    public float G { get; set; }
    public float B { get; set; }
    public float A { get; set; }
    public System.Drawing.Color AsSystemColor() => System.Drawing.Color.FromArgb((int)System.Math.Round(A * 255), (int)System.Math.Round(R * 255), (int)System.Math.Round(G * 255), (int)System.Math.Round(B * 255));
    public static Color4f FromArgb(float a, float r, float g, float b) => new Color4f(r, g, b, a);
    public static Color4f Empty => new Color4f(0f, 0f, 0f, 0f);
    public static bool operator ==(Color4f a, Color4f b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
    public static bool operator !=(Color4f a, Color4f b) => !(a == b);
    public override bool Equals(object obj) => obj is Color4f c && c == this;
    public override int GetHashCode() => R.GetHashCode() ^ G.GetHashCode() ^ B.GetHashCode() ^ A.GetHashCode();
  }
}
