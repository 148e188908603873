// Stand-in for the CAD host's annotation (dimension) style: values kept in memory.
using System;
namespace Rhino.DocObjects
{
  public class DimensionStyle : ModelComponent
  {
    internal RhinoDoc m_doc;
    readonly System.Collections.Generic.HashSet<Field> m_overrides = new System.Collections.Generic.HashSet<Field>();
    public Guid ParentId { get; set; }
    public bool IsChild => ParentId != Guid.Empty;
    public bool IsChildOf(Guid parentId) => ParentId == parentId && parentId != Guid.Empty;
    public void ClearAllFieldOverrides() => m_overrides.Clear();
    public DimensionStyle Duplicate()
    {
      var copy = (DimensionStyle)MemberwiseClone();
      typeof(DimensionStyle).GetField(nameof(m_overrides), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
        .SetValue(copy, new System.Collections.Generic.HashSet<Field>(m_overrides));
      copy.m_doc = null;
      return copy;
    }
    /// <summary>A copy under a new name and id, as a child of parentId when that is not empty.</summary>
    public DimensionStyle Duplicate(string newName, Guid newId, Guid newParentId) { var copy = Duplicate(); copy.Name = newName; copy.Id = newId; copy.ParentId = newParentId; return copy; }
    public void CopyFrom(DimensionStyle source)
    {
      foreach (var p in typeof(DimensionStyle).GetProperties())
        if (p.CanRead && p.CanWrite && p.DeclaringType == typeof(DimensionStyle)) p.SetValue(this, p.GetValue(source));
      Name = source.Name;
      m_overrides.Clear();
      foreach (var f in source.m_overrides) m_overrides.Add(f);
    }
    /// <summary>
    /// Only these few style properties exist in this stub; most Field entries below have no
    /// matching property, unlike the host's style.
    /// </summary>
    public double TextHeight { get; set; } = 1.0;
    public int LengthResolution { get; set; } = 2;
    public System.Drawing.Color MaskColor { get; set; } = System.Drawing.Color.FromArgb(255, 255, 255);
    public double DimensionScale { get; set; } = 1.0;
    public Font Font { get; set; } = new Font("Arial");
    public enum Field
    {
      Unset = 0, Name, Index, ExtensionLineExtension, ExtensionLineOffset, Arrowsize, LeaderArrowsize, Centermark, TextGap, TextHeight,
      DimTextLocation, MaskFrameType, LengthResolution, AngleFormat, AngleResolution, Font, LengthFactor, Alternate, AlternateLengthFactor,
      AlternateLengthResolution, Prefix, Suffix, AlternatePrefix, AlternateSuffix, DimensionLineExtension, SuppressExtension1,
      SuppressExtension2, ExtLineColorSource, DimLineColorSource, ArrowColorSource, TextColorSource, ExtLineColor, DimLineColor,
      ArrowColor, TextColor, ExtLinePlotColorSource, DimLinePlotColorSource, ArrowPlotColorSource, TextPlotColorSource,
      ExtLinePlotColor, DimLinePlotColor, ArrowPlotColor, TextPlotColor, ExtLinePlotWeightSource, DimLinePlotWeightSource,
      ExtLinePlotWeight_mm, DimLinePlotWeight_mm, ToleranceFormat, ToleranceResolution, ToleranceUpperValue, ToleranceLowerValue,
      AltToleranceResolution, ToleranceHeightScale, BaselineSpacing, DrawMask, MaskColorSource, MaskColor, MaskBorder,
      DimensionScale, DimscaleSource, FixedExtensionLength, FixedExtensionOn, TextRotation, SuppressArrow1, SuppressArrow2,
      TextmoveLeader, ArclengthSymbol, StackTextheightScale, StackFormat, AltRound, Round, AngularRound, AltZeroSuppress,
      ToleranceZeroSuppress, AngleZeroSuppress, ZeroSuppress, AltBelow, ArrowType1, ArrowType2, LeaderArrowType,
      ArrowBlockId1, ArrowBlockId2, LeaderArrowBlock, DimRadialTextLocation, TextVerticalAlignment, LeaderTextVerticalAlignment,
      DimTextAngleStyle, DimRadialTextAngleStyle, LeaderContentAngleStyle, DimTextOrientation, DimRadialTextOrientation,
      TextHorizontalAlignment, LeaderTextHorizontalAlignment, TextOrientationInView, LeaderCurveType, LeaderHasLanding,
      LeaderLandingLength, MaskType, MaskOffset, MaskUsesWipeoutRectangle, TextFit, ArrowFit, ForceDimLine, DimensionLengthDisplay,
      AlternateDimensionLengthDisplay, PrimaryDimensionLengthDisplay, CentermarkStyle, SuppressDimensionLine1, SuppressDimensionLine2,
      LineSpaceScale, Kerning, ModelSpaceScale, Count
    }
    public enum ArrowType { None = 0, UserBlock = 1, SolidTriangle = 2, Dot = 3, Tick = 4, ShortArrow = 5, OpenArrow = 6, Rectangle = 7, LongTriangle = 8, LongerTriangle = 9, Arrow = 10, ThinArrow = 11, ThinnerArrow = 12, Datum = 13, NoArrow = 14, UserDefinedArrow = 15 }
    public enum ClippingArrowType { None = 0, Arrow, OpenArrow, Triangle, OffsetArrow, OffsetTriangle, Line, Rectangle, Ribbon, NoArrow }
    public enum LengthDisplay { ModelUnits = 0, Millmeters = 3, Millimeters = 3, Centimeters = 4, Meters = 5, Kilometers = 6, InchesDecimal = 7, Inches = 7, InchesFractional = 1, FractionalInches = 1, FeetDecimal = 8, Feet = 8, FeetAndInches = 2, Miles = 9 }
    public enum LengthDisplayFormat { Decimal = 0, Fractional = 1, FeetAndInches = 2, FeetAndDecimalInches = 3 }
    public enum AngleDisplayFormat { DecimalDegrees = 0, DegreesMinutesAndSeconds = 1, Radians = 2, Grads = 3 }
    public enum ToleranceDisplayFormat { None = 0, Symmetrical = 1, Deviation = 2, Limits = 3 }
    public enum ZeroSuppression { None = 0, SuppressLeading = 1, SuppressTrailing = 2, SuppressLeadingAndTrailing = 3, SuppressFeet = 4, SuppressInches = 8, SuppressFeetAndInches = 12 }
    public enum TextLocation { AboveDimLine = 0, InDimLine = 1, BelowDimLine = 2 }
    public enum LeaderContentAngleStyle { Horizontal = 0, Aligned = 1, Rotated = 2 }
    public enum LeaderCurveStyle { None = 0, PolyLine = 1, Splined = 2 }
    public enum CenterMarkStyle { None = 0, Mark = 1, MarkAndLines = 2 }
    public enum MaskType { BackgroundColor = 0, MaskColor = 1 }
    public enum MaskFrame { NoFrame = 0, RectangleFrame = 1, CapsuleFrame = 2, CircleFrame = 3, TriangleFrame = 4, SquareFrame = 5, DiamondFrame = 6, HexagonFrame = 7, HexCapsuleFrame = 8, RoundedRectangleFrame = 9 }
    public enum TextFit { Auto = 0, Inside = 1, Right = 2, Left = 3, HintRight = 4, HintLeft = 5 }
    public enum ArrowFit { Auto = 0, Inside = 1, Outside = 2 }
    public enum StackDisplayFormat { None = 0, StackHorizontal = 1, StackDiagonal = 2 }
    public bool LeaderHasLanding { get; set; }
    public double LeaderLandingLength { get; set; }
    public Rhino.DocObjects.TextHorizontalAlignment LeaderTextHorizontalAlignment { get; set; }
    public Rhino.DocObjects.TextVerticalAlignment LeaderTextVerticalAlignment { get; set; }
    public double MaskOffset { get; set; }
    public Rhino.DocObjects.TextHorizontalAlignment TextHorizontalAlignment { get; set; }
    public Rhino.DocObjects.TextOrientation TextOrientation { get; set; }
    public Rhino.DocObjects.TextVerticalAlignment TextVerticalAlignment { get; set; }
  }
}
