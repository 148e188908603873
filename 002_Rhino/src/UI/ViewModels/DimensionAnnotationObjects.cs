using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Edits the dimension-specific settings of every selected annotation at once. Getters give the
  /// shared value or a "varies" result; setters write one value to all selected objects.
  /// </summary>
  class DimensionAnnotationObjects : AnnotationObjects, IDimension
  {

    public DimensionAnnotationObjects(AnnotationObjectBase[] dimensionObjects, RhinoDoc doc)
      : base(dimensionObjects, doc)
    {
    }

    #region CompareTextString virtual

    protected override bool CompareTextString(AnnotationBase ab, Guid id)
    {
      // A missing or non-dimension object gives dim2 == null, so its formula and text read as null
      // and empty; any dimension with a formula or text then counts as different.
      var dim2 = Document.Objects.FindId(id) is DimensionObject doj ? doj.AnnotationGeometry as Dimension : null;
      // A differing TextFormula alone reports a change, before the rich text is looked at. True
      // means the text differs.
      if ((ab as Dimension)?.TextFormula != dim2?.TextFormula)
        return true;
      // Null rich text on either side is treated as empty, so null and "" compare equal. The
      // comparison is ordinal, so case and culture do not fold.
      return string.CompareOrdinal(ab.RichText ?? string.Empty, dim2?.RichText ?? string.Empty) != 0;
    }

    #endregion

    #region properties specific to IDimension
    public string TextFormula
    {
      // The null passed last is taken by the getter as the value for the case where objects
      // disagree, in place of the shared formula.
      get => GetCollectionProperty((Dimension d) => d.TextFormula, (f1, f2) => string.CompareOrdinal(f1, f2) == 0, null);
      // The formula is written without committing, unlike most setters here, which use
      // SetCollectionProperty. The trailing string.Empty is passed through unchanged.
      set => SetCollectionPropertyNoCommit((Dimension d) => d.TextFormula, (d, v) => d.TextFormula = v, value,
        (f1, f2) => string.CompareOrdinal(f1, f2) == 0, string.Empty);
    }

    public string PlainText => GetCollectionProperty((Dimension d) => d.PlainText, (f1, f2) => string.CompareOrdinal(f1, f2) == 0, null);
    public string PlainUserText => GetCollectionProperty((Dimension d) => d.PlainUserText, (f1, f2) => string.CompareOrdinal(f1, f2) == 0, null);

    /// <summary>
    /// Reports true if at least one selected dimension's formula holds the "&lt;&gt;" marker,
    /// matched ordinally and case-sensitively. Objects that are not Dimensions, or have a null
    /// formula, count as false.
    /// </summary>
    public bool AnyContainsTextFormulaMarker => DimensionObjects.Any(dimobj => (dimobj?.AnnotationGeometry as Dimension)?.TextFormula?.Contains("<>") == true);

    /// <summary>
    /// the full combined rendered text
    /// </summary>
    public string RenderedTextFormula
    {
      get
      {
        // ** There's no point in trying to figure out what the value is if the type has a different format or if they vary by object
        Func<Dimension, Func<Dimension,LengthUnit, DimensionStyle, string>, string> textFormula_func = (d, display_text_func) =>
          display_text_func(d, Document.ModelUnits, d.DimensionStyle);

        // The first matching dimension type supplies the text. Any other Dimension type, or a null
        // result, yields "", so such objects compare equal to each other as empty text.
        Func<Dimension, LengthUnit, DimensionStyle, string> display_text = (d, us, ds) =>
          (d as LinearDimension)?.GetDistanceDisplayText(us, ds) ??
          (d as AngularDimension)?.GetAngleDisplayText(ds) ??
          (d as OrdinateDimension)?.GetDistanceDisplayText(us, ds) ??
          (d as RadialDimension)?.GetDistanceDisplayText(us, ds) ?? "";

        // Returning null here means no value is shown, rather than the "varies" text.
        if (ParentDimensionStyle == null)
          return null; // ParentDimensionStyle is always the same as the first if a multi-select
        // Each valid object's display text is built from the document's model units and that
        // object's own dimension style, so objects with the same measurement but different styles
        // can still differ.
        var first_rtf_text = AnnotationObjectBases.
          Where(BaseObjectIsValid).
          Select(ro => ro.Geometry as Dimension).
          Select(d => textFormula_func(d, display_text)).
          First(); // not empty because we've already checked that AnnotationObjectBases has objects
        // This runs the same projection a second time and compares every result ordinally with the
        // first, including the first itself. Any one mismatch makes the whole selection show the
        // "varies" text.
        if (!AnnotationObjectBases.
            Where(BaseObjectIsValid).
            Select(ro => ro.Geometry as Dimension).
            Select(d => textFormula_func(d, display_text)).
            All(rtf => string.CompareOrdinal(rtf, first_rtf_text) == 0))

          return AnnotationViewModel.VariesString;

        return first_rtf_text;
      }
    }

    /// <summary>
    /// Get or sets the forced arrow position.
    /// </summary>
    public DimensionStyle.ArrowFit? ForceArrowPosition
    {
      get
      {
        Func<Dimension, DimensionStyle.ArrowFit?> getter = d => d.ArrowFit;
        return GetCollectionProperty(getter, Functions.NullableEquals);
      }
      set
      {
        // Null leaves every object unchanged; only a concrete ArrowFit is written to all selected
        // dimensions.
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ArrowFit, (d, v) => d.ArrowFit = v, value.Value,
            (a1, a2) => a1 == a2);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether there should be a dimension line between extension lines.
    /// </summary>
    public bool ForceDimensionLineBetweenExtensionLines
    {
      // A plain bool cannot report "varies"; whatever GetCollectionProperty returns on
      // disagreement is shown as a normal true or false.
      get => GetCollectionProperty((Dimension d) => d.ForceDimensionLineBetweenExtensionLines, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.ForceDimensionLineBetweenExtensionLines, 
        (d, v) => d.ForceDimensionLineBetweenExtensionLines = v, value,
        (a, b) => a == b);
    }

    /// <summary>
    /// Get or set the forced text position.
    /// </summary>
    public DimensionStyle.TextFit? ForceTextPosition
    {
      get
      {
        Func<Dimension, DimensionStyle.TextFit?> getter = d => d.TextFit;
        return GetCollectionProperty(getter, Functions.NullableEquals);
      }
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.TextFit, (d, v) => d.TextFit = v, value.Value,
            (a1, a2) => a1 == a2);
      }
    }

    public virtual TextOrientation? TextOrientation
    {
      get
      {
        Func<Dimension, TextOrientation?> getter = d => d.TextOrientation;
        return GetCollectionProperty(getter, Functions.NullableEquals);
      }
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.TextOrientation, (d, v) => d.TextOrientation = v, value.Value,
            (a1, a2) => a1 == a2);
      }
    }

    public virtual DimensionStyle.TextLocation? TextLocation
    {
      get
      {
        Func<Dimension, DimensionStyle.TextLocation?> getter = d => d.TextLocation;
        return GetCollectionProperty(getter, Functions.NullableEquals);
      }
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.TextLocation, (d, v) => d.TextLocation = v, value.Value,
            (a1, a2) => a1 == a2);
      }
    }

    /// <summary>
    /// Gets or sets the leader content angle type.
    /// </summary>
    public virtual DimensionStyle.LeaderContentAngleStyle? TextAngleType
    {
      get
      {
        Func<Dimension, DimensionStyle.LeaderContentAngleStyle?> getter = d => d.TextAngleType;
        return GetCollectionProperty(getter, Functions.NullableEquals);
      }
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension ld) => ld.TextAngleType, (d, v) => d.TextAngleType = v, value.Value,
            (a1, a2) => a1 == a2);
      }
    }

    /// <summary>
    /// Gets or sets the dimension line extension.
    /// </summary>
    public double? DimensionLineExtension
    {
      // Length-like doubles are compared with EpsilonEquals, so values that differ only by
      // rounding noise still read as one shared value instead of "varies".
      get => GetCollectionProperty((Dimension d) => (double?)d.DimensionLineExtension, Functions.EpsilonEquals);
      set
      {
        // A null value, as sent when the field shows "varies", writes nothing, so each object
        // keeps its own value. The same rule holds for every nullable setter in this class.
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.DimensionLineExtension, 
            (d, v) => d.DimensionLineExtension = v, value.Value, 
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the extension line extension.
    /// </summary>
    public double? ExtensionLineExtension
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.ExtensionLineExtension, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.ExtensionLineExtension, 
            (d, v) => d.ExtensionLineExtension = v, value.Value, 
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the extension line offset.
    /// </summary>
    public double? ExtensionLineOffset
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.ExtensionLineOffset, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.ExtensionLineOffset, 
            (d, v) => d.ExtensionLineOffset = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets a value indicating if the extension lines created by this object should have a fixed length.
    /// </summary>
    public bool FixedLengthExtension
    {
      get => GetCollectionProperty((Dimension d) => d.FixedLengthExtensionOn, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.FixedLengthExtensionOn, 
        (d, v) => d.FixedLengthExtensionOn = v, value,
        (a, b) => a == b);
    }
    /// <summary>
    /// Gets or sets the fixed extension length.
    /// </summary>
    public double? FixedExtensionLength
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.FixedExtensionLength, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.FixedExtensionLength, 
            (d, v) => d.FixedExtensionLength = v, value.Value, 
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the center mark size.
    /// </summary>
    public double? CentermarkSize
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.CentermarkSize, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.CentermarkSize, 
            (d, v) => d.CentermarkSize = v, value.Value, 
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the center mark style.
    /// </summary>
    public DimensionStyle.CenterMarkStyle? CentermarkStyle
    {
      get => GetCollectionProperty((Dimension d) => (DimensionStyle.CenterMarkStyle?)d.CentermarkStyle, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.CentermarkStyle, (d, v) => d.CentermarkStyle = v, value.Value, (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets a value indicating if extension line 1 is hidden.
    /// </summary>
    public bool SuppressExtension1
    {
      get => GetCollectionProperty((Dimension d) => d.SuppressExtension1, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.SuppressExtension1, 
        (d, v) => d.SuppressExtension1 = v, value,
        (a, b) => a == b);
    }
    /// <summary>
    /// Gets or sets a value indicating if extension line 2 is suppressed.
    /// </summary>
    public bool SuppressExtension2
    {
      get => GetCollectionProperty((Dimension d) => d.SuppressExtension2, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.SuppressExtension2, (d, v) => d.SuppressExtension2 = v, value,
        (a, b) => a == b);
    }
    /// <summary>
    /// Gets or sets a value indicating if dimension line 1 is suppressed.
    /// </summary>
    public bool SuppressDimLine1
    {
      get => GetCollectionProperty((Dimension d) => d.SuppressDimensionLine1, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.SuppressDimensionLine1, (d, v) => d.SuppressDimensionLine1 = v, value,
        (a, b) => a == b);
    }
    /// <summary>
    /// Gets or sets a value indicating if dimension line 2 is suppressed.
    /// </summary>
    public bool SuppressDimLine2
    {
      get => GetCollectionProperty((Dimension d) => d.SuppressDimensionLine2, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.SuppressDimensionLine2, (d, v) => d.SuppressDimensionLine2 = v, value,
        (a, b) => a == b);
    }
    /// <summary>
    /// Gets or sets the type of the arrowhead on side 1.
    /// </summary>
    public DimensionStyle.ArrowType? ArrowheadType1
    {
      get => GetCollectionProperty((Dimension d) => (DimensionStyle.ArrowType?)d.ArrowheadType1, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ArrowheadType1, 
            (d, v) => d.ArrowheadType1 = v, value.Value, 
            (a, b) => a == b);
      }
    }

    /// <summary>
    /// Gets or sets the type of the arrowhead on side 2.
    /// </summary>
    public DimensionStyle.ArrowType? ArrowheadType2
    {
      get => GetCollectionProperty((Dimension d) => (DimensionStyle.ArrowType?)d.ArrowheadType2, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ArrowheadType2, 
            (d, v) => d.ArrowheadType2 = v, value.Value, 
            (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets the size of the arrow.
    /// </summary>
    public double? ArrowSize
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.ArrowSize, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.ArrowSize, 
            (d, v) => d.ArrowSize = v, value.Value, 
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the block id of the arrow displayed on side 1.
    /// </summary>
    public Guid? ArrowBlockId1
    {
      get => GetCollectionProperty((Dimension d) => (Guid?)d.ArrowBlockId1, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ArrowBlockId1, 
            (d, v) => d.ArrowBlockId1 = v, value.Value,
            (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets the block id of the arrow displayed on side 2.
    /// </summary>
    public Guid? ArrowBlockId2
    {
      get => GetCollectionProperty((Dimension d) => (Guid?)d.ArrowBlockId2, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ArrowBlockId2, (d, v) => d.ArrowBlockId2 = v, value.Value,
            (a, b) => a == b);
      }
    }
    #endregion
    #region properties redefined for dimensions

    /// <summary>
    /// Gets or sets the length display of the dimension.
    /// </summary>
    public override DimensionStyle.LengthDisplay? DimensionLengthDisplay
    {
      // Reading is left to the base class; only the setter is redefined for dimensions.
      get => base.DimensionLengthDisplay;
      set
      {
        // The value goes through SetDimensionLengthDisplayWithZeroSuppressionReset rather than
        // plain assignment, so a display change also resets zero suppression. Set ZeroSuppression
        // after this, not before, or the reset may overwrite it.
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.DimensionLengthDisplay,
            (d, v) => d.SetDimensionLengthDisplayWithZeroSuppressionReset(v), value.Value,
            (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets the length factor of the dimension.
    /// </summary>
    public double? LengthFactor
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.LengthFactor, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.LengthFactor,
            (d, v) => d.LengthFactor = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the length resolution of the dimension.
    /// </summary>
    public int? LengthResolution
    {
      // Integer resolutions are compared exactly, not with an epsilon.
      get => GetCollectionProperty((Dimension d) => (int?)d.LengthResolution, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.LengthResolution,
            (d, v) => d.LengthResolution = v, value.Value,
            (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets the round off parameter.
    /// </summary>
    public double? LengthRoundoff
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.LengthRoundoff, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.LengthRoundoff,
            (d, v) => d.LengthRoundoff = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the prefix of the dimension.
    /// </summary>
    public string Prefix
    {
      get => GetCollectionProperty((Dimension d) => d.Prefix, (a, b) => string.CompareOrdinal(a, b) == 0);
      set
      {
        // A null string means "leave as is"; an empty string is written and clears the prefix on
        // every selected object.
        if (value != null)
          SetCollectionProperty((Dimension d) => d.Prefix, (d, v) => d.Prefix = v, value,
            (a, b) => string.CompareOrdinal(a, b) == 0);
      }
    }

    /// <summary>
    /// Gets or sets the suffix of the dimension.
    /// </summary>
    public string Suffix
    {
      get => GetCollectionProperty((Dimension d) => d.Suffix, (a, b) => string.CompareOrdinal(a, b) == 0);
      set
      {
        // A null string means "leave as is"; an empty string clears the suffix.
        if (value != null)
          SetCollectionProperty((Dimension d) => d.Suffix, (d, v) => d.Suffix = v, value,
            (a, b) => string.CompareOrdinal(a, b) == 0);
      }
    }
    /// <summary>
    /// Gets or sets the zero suppression of the dimension.
    /// </summary>
    public DimensionStyle.ZeroSuppression? ZeroSuppression
    {
      get => GetCollectionProperty((Dimension d) => (DimensionStyle.ZeroSuppression?)d.ZeroSuppression,
        Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ZeroSuppression, (d, v) => d.ZeroSuppression = v, value.Value,
            (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets a value indicating if the alternate units will be displayed.
    /// </summary>
    public bool AltUnitsDisplay
    {
      get => GetCollectionProperty((Dimension d) => d.AltUnitsDisplay, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.AltUnitsDisplay, (d, v) => d.AltUnitsDisplay = v, value,
        (a, b) => a == b);
    }
    /// <summary>
    /// Gets or sets the display type for the alternate units.
    /// </summary>
    public DimensionStyle.LengthDisplay? AltDimensionLengthDisplay
    {
      get => GetCollectionProperty((Dimension d) => (DimensionStyle.LengthDisplay?)d.AlternateDimensionLengthDisplay,
        Functions.NullableEquals);
      set
      {
        // As with the primary units, changing the alternate display resets alternate zero
        // suppression, so set AltZeroSuppression afterwards.
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.AlternateDimensionLengthDisplay,
            (d, v) => d.SetAltDimensionLengthDisplayWithZeroSuppressionReset(v), value.Value,
            (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets the length factor for the alternate units.
    /// </summary>
    public double? AltLengthFactor
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.AltLengthFactor, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.AltLengthFactor,
            (d, v) => d.AltLengthFactor = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }

    /// <summary>
    /// Gets or sets the display resolution for the alternate units.
    /// </summary>
    public int? AltLengthResolution
    {
      get => GetCollectionProperty((Dimension d) => (int?)d.AltLengthResolution, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.AltLengthResolution, (d, v) => d.AltLengthResolution = v, value.Value,
            (a, b) => a == b);
      }
    }

    /// <summary>
    /// Gets or sets the round off paramater for the alternate units.
    /// </summary>
    public double? AltLengthRoundoff
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.AltLengthRoundoff, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.AltLengthRoundoff,
            (d, v) => d.AltLengthRoundoff = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }
    /// <summary>
    /// Gets or sets the prefix on the alternate units.
    /// </summary>
    public string AltPrefix
    {
      get => GetCollectionProperty((Dimension d) => d.AltPrefix, (a,b) => string.CompareOrdinal(a,b) == 0);
      set
      {
        // A null string means "leave as is"; an empty string clears the alternate prefix.
        if (value != null)
          SetCollectionProperty((Dimension d) => d.AltPrefix, (d, v) => d.AltPrefix = v, value,
            (a, b) => string.CompareOrdinal(a, b) == 0);
      }
    }

    /// <summary>
    /// Gets or sets the suffix for the alternate units.
    /// </summary>
    public string AltSuffix
    {
      get => GetCollectionProperty((Dimension d) => d.AltSuffix, (a, b) => string.CompareOrdinal(a, b) == 0);
      set
      {
        // A null string means "leave as is"; an empty string clears the alternate suffix.
        if (value != null)
          SetCollectionProperty((Dimension d) => d.AltSuffix, (d, v) => d.AltSuffix = v, value,
            (a, b) => string.CompareOrdinal(a, b) == 0);
      }
    }
    /// <summary>
    /// Gets or sets the alternate zero suppression.
    /// </summary>
    public DimensionStyle.ZeroSuppression? AltZeroSuppression
    {
      get => GetCollectionProperty((Dimension d) => (DimensionStyle.ZeroSuppression?)d.AltZeroSuppression,
        Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.AltZeroSuppression, (d, v) => d.AltZeroSuppression = v, value.Value,
            (a, b) => a == b);
      }
    }
    /// <summary>
    /// Gets or sets a value indicating if the alternate units are to be displayed below the primary units.
    /// True if the alternate units are displayed below the primary units. False if the alternate units
    /// are displayed after the primary units.
    /// </summary>
    public bool AlternateBelowLine
    {
      get => GetCollectionProperty((Dimension d) => d.AlternateBelowLine, (a, b) => a == b);
      set => SetCollectionProperty((Dimension d) => d.AlternateBelowLine, (d, v) => d.AlternateBelowLine = v, value,
        (a, b) => a == b);
    }
    /// <summary>
    /// Gets or sets the Tolerance format
    /// </summary>
    public DimensionStyle.ToleranceDisplayFormat? ToleranceFormat
    {
      get => GetCollectionProperty((Dimension d) => (DimensionStyle.ToleranceDisplayFormat?)d.ToleranceFormat, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ToleranceFormat, (d, v) => d.ToleranceFormat = v, value.Value,
            (a, b) => a == b);
      }
    }

    /// <summary>
    /// Gets or sets the Tolerance precision 
    /// </summary>
    /// <value name="int"> Decimal places </value>
    public int? ToleranceResolution
    {
      get => GetCollectionProperty((Dimension d) => (int?)d.ToleranceResolution, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.ToleranceResolution, (d, v) => d.ToleranceResolution = v, value.Value,
            (a, b) => a == b);
      }
    }

    /// <summary>
    /// Gets or sets the Alternate Tolerance precision 
    /// </summary>
    /// <value name="int"> Decimal places </value>
    public int? AltToleranceResolution
    {
      get => GetCollectionProperty((Dimension d) => (int?)d.AltToleranceResolution, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty((Dimension d) => d.AltToleranceResolution, (d, v) => d.AltToleranceResolution = v, value.Value,
            (a, b) => a == b);
      }
    }

    /// <summary>
    /// Gets or sets the upper tolerance value
    /// </summary>
    public double? ToleranceUpperValue
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.ToleranceUpperValue, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.ToleranceUpperValue,
            (d, v) => d.ToleranceUpperValue = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }

    /// <summary>
    /// Gets or sets the lower tolerance value
    /// </summary>
    public double? ToleranceLowerValue
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.ToleranceLowerValue, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.ToleranceLowerValue,
            (d, v) => d.ToleranceLowerValue = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }
    
    /// <summary>
    /// Gets or sets the Tolerance height scale.
    /// </summary>
    /// <value>The Tolerance height scale.</value> 
    public double? ToleranceHeightScale
    {
      get => GetCollectionProperty((Dimension d) => (double?)d.ToleranceHeightScale, Functions.EpsilonEquals);
      set
      {
        if (value.HasValue)
          SetCollectionPropertyNoCommit((Dimension d) => d.ToleranceHeightScale,
            (d, v) => d.ToleranceHeightScale = v, value.Value,
            Functions.EpsilonEquals, string.Empty);
      }
    }

        #endregion

        /// <summary>
        /// Objects that are not DimensionObject become null entries in this list, not dropped ones.
        /// The list is rebuilt on every read, so callers should not hold it across selection
        /// changes.
        /// </summary>
        public List<DimensionObject> DimensionObjects => AnnotationObjectBases.Select(ao => ao as DimensionObject).ToList();
  }
}
