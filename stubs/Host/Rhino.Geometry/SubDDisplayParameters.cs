// Stand-in for the CAD host's SubD display (meshing) density.
namespace Rhino.Geometry
{
  public class SubDDisplayParameters
  {
    public const uint MaximumDensity = 6;
    public const uint DefaultDensity = 4;

    internal uint DisplayDensityValue { get; private set; } = DefaultDensity;
    public bool DisplayDensityIsAbsolute { get; private set; }

    public static SubDDisplayParameters Default => new SubDDisplayParameters();
    public static uint ClampDisplayDensity(uint displayDensity) => displayDensity > MaximumDensity ? MaximumDensity : displayDensity;
    public static SubDDisplayParameters CreateFromDisplayDensity(uint adaptiveSubDDisplayDensity) => new SubDDisplayParameters { DisplayDensityValue = ClampDisplayDensity(adaptiveSubDDisplayDensity) };
    public static SubDDisplayParameters CreateFromAbsoluteDisplayDensity(uint absoluteSubDDisplayDensity) => new SubDDisplayParameters { DisplayDensityValue = ClampDisplayDensity(absoluteSubDDisplayDensity), DisplayDensityIsAbsolute = true };
    /// <summary>
    /// Ignores the SubD; the host lowers an adaptive density for SubDs with many faces.
    /// </summary>
    public uint DisplayDensity(SubD subd) => DisplayDensityValue;
  }
}
