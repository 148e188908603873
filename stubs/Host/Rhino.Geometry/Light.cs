// Stand-in for the CAD host's light geometry.
namespace Rhino.Geometry
{
  public class Light : GeometryBase
  {
    public enum Attenuation { Constant, Linear, InverseSquared }
    /// <summary>The kind of light (point, spot, directional, linear, rectangular).</summary>
    public LightKind Kind { get; set; } = LightKind.Point;
    /// <summary>
    /// The host reads the kind from a LightStyle value; this stub uses its own settable Kind, which
    /// the Is… checks compare against.
    /// </summary>
    public enum LightKind { Point, Spot, Directional, Linear, Rectangular }
    public bool IsPointLight => Kind == LightKind.Point;
    public bool IsSpotLight => Kind == LightKind.Spot;
    public bool IsDirectionalLight => Kind == LightKind.Directional;
    public bool IsLinearLight => Kind == LightKind.Linear;
    public bool IsRectangularLight => Kind == LightKind.Rectangular;
    public bool IsEnabled { get; set; } = true;
    public System.Drawing.Color Diffuse { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Drawing.Color Specular { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public System.Guid Id { get; set; } = System.Guid.NewGuid();
    public double Intensity { get; set; } = 1.0;
    public double ShadowIntensity { get; set; } = 1.0;
    public double HotSpot { get; set; } = 0.5;
    public Attenuation AttenuationType { get; set; } = Attenuation.Constant;
    public Vector3d AttenuationVector { get; set; } = new Vector3d(1, 0, 0);
    public Point3d Location { get; set; }
    public Vector3d Direction { get; set; } = new Vector3d(0, 0, -1);
    public Vector3d Width { get; set; }
    public Vector3d Length { get; set; }
    public double Radius { get; set; }
  }
}
