// Stand-in for the CAD host's dimension geometry.
namespace Rhino.Geometry
{
  public class Dimension : AnnotationBase
  {
    public bool AlternateBelowLine { get; set; }
    public Rhino.DocObjects.DimensionStyle.LengthDisplay AlternateDimensionLengthDisplay { get; set; }
    public double AltLengthFactor { get; set; }
    public int AltLengthResolution { get; set; }
    public double AltLengthRoundoff { get; set; }
    public string AltPrefix { get; set; }
    public string AltSuffix { get; set; }
    public int AltToleranceResolution { get; set; }
    public bool AltUnitsDisplay { get; set; }
    public Rhino.DocObjects.DimensionStyle.ZeroSuppression AltZeroSuppression { get; set; }
    public System.Guid ArrowBlockId1 { get; set; }
    public System.Guid ArrowBlockId2 { get; set; }
    public Rhino.DocObjects.DimensionStyle.ArrowFit ArrowFit { get; set; }
    public Rhino.DocObjects.DimensionStyle.ArrowType ArrowheadType1 { get; set; }
    public Rhino.DocObjects.DimensionStyle.ArrowType ArrowheadType2 { get; set; }
    public double ArrowSize { get; set; }
    public double CentermarkSize { get; set; }
    public Rhino.DocObjects.DimensionStyle.CenterMarkStyle CentermarkStyle { get; set; }
    public double DimensionLineExtension { get; set; }
    public double ExtensionLineExtension { get; set; }
    public double ExtensionLineOffset { get; set; }
    public double FixedExtensionLength { get; set; }
    public bool FixedLengthExtensionOn { get; set; }
    public bool ForceDimensionLineBetweenExtensionLines { get; set; }
    public double LengthFactor { get; set; }
    public int LengthResolution { get; set; }
    public double LengthRoundoff { get; set; }
    public string PlainUserText { get; set; }
    public string Prefix { get; set; }
    public string Suffix { get; set; }
    public bool SuppressDimensionLine1 { get; set; }
    public bool SuppressDimensionLine2 { get; set; }
    public bool SuppressExtension1 { get; set; }
    public bool SuppressExtension2 { get; set; }
    public Rhino.DocObjects.DimensionStyle.LeaderContentAngleStyle TextAngleType { get; set; }
    public Rhino.DocObjects.DimensionStyle.TextFit TextFit { get; set; }
    public string TextFormula { get; set; }
    public Rhino.DocObjects.DimensionStyle.TextLocation TextLocation { get; set; }
    public Rhino.DocObjects.TextOrientation TextOrientation { get; set; }
    public Rhino.DocObjects.DimensionStyle.ToleranceDisplayFormat ToleranceFormat { get; set; }
    public double ToleranceHeightScale { get; set; }
    public double ToleranceLowerValue { get; set; }
    public int ToleranceResolution { get; set; }
    public double ToleranceUpperValue { get; set; }
    public Rhino.DocObjects.DimensionStyle.ZeroSuppression ZeroSuppression { get; set; }
    /// <summary>The measured value; no geometry kernel here, so it is whatever was set.</summary>
    public double NumericValue { get; set; }
    /// <summary>The measured value with the dimension's resolution (no unit conversion here).</summary>
    public string GetDistanceDisplayText(LengthUnit unitSystem, Rhino.DocObjects.DimensionStyle style) => NumericValue.ToString("F" + System.Math.Max(0, LengthResolution), System.Globalization.CultureInfo.InvariantCulture);
    public void SetDimensionLengthDisplayWithZeroSuppressionReset(Rhino.DocObjects.DimensionStyle.LengthDisplay ld) { DimensionLengthDisplay = ld; ZeroSuppression = Rhino.DocObjects.DimensionStyle.ZeroSuppression.None; }
    public void SetAltDimensionLengthDisplayWithZeroSuppressionReset(Rhino.DocObjects.DimensionStyle.LengthDisplay ld) { AlternateDimensionLengthDisplay = ld; AltZeroSuppression = Rhino.DocObjects.DimensionStyle.ZeroSuppression.None; }
  }
}
