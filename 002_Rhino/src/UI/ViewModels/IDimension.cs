/*
 * Extends the annotation view model with dimension settings: text formula, arrow and text fitting,
 * extension and dimension lines, and arrowheads. It also covers primary and alternate length
 * formatting and tolerances. Nullable properties let an implementation hold no value, while the
 * plain bool flags always carry one.
 */
using Rhino.DocObjects;
using System;
using System.Runtime.CompilerServices;
using static Rhino.DocObjects.DimensionStyle;

namespace Rhino.UI.ViewModels;

interface IDimension : IAnnotation
{
  string TextFormula { get; set; }
  /// <summary>
  /// Redeclares PlainText as get-only, hiding IAnnotation.PlainText; through an IDimension
  /// reference only this getter is seen, and an implementer may satisfy the two separately.
  /// </summary>
  string PlainText { get; }
  string PlainUserText { get; }
  bool AnyContainsTextFormulaMarker { get; }
  string RenderedTextFormula { get; }

  ArrowFit? ForceArrowPosition { get; set; }
  bool ForceDimensionLineBetweenExtensionLines { get; set; }
  TextFit? ForceTextPosition { get; set; }
  TextOrientation? TextOrientation { get; set; }

  TextLocation? TextLocation { get; set; }
  LeaderContentAngleStyle? TextAngleType { get; set; }
  double? DimensionLineExtension { get; set; }
  double? ExtensionLineExtension { get; set; }
  double? ExtensionLineOffset { get; set; }
  bool FixedLengthExtension { get; set; }
  double? FixedExtensionLength { get; set; }
  double? CentermarkSize { get; set; }
  CenterMarkStyle? CentermarkStyle { get; set; }
  bool SuppressExtension1 { get; set; }
  bool SuppressExtension2 { get; set; }
  bool SuppressDimLine1 { get; set; }
  bool SuppressDimLine2 { get; set; }

  /// <summary>
  /// Arrowheads and block ids come in pairs, one per end, and share a single ArrowSize.
  /// </summary>
  ArrowType? ArrowheadType1 { get; set; }
  ArrowType? ArrowheadType2 { get; set; }
  double? ArrowSize { get; set; }
  Guid? ArrowBlockId1 { get; set; }
  Guid? ArrowBlockId2 { get; set; }

  double? LengthFactor { get; set; }
  int? LengthResolution { get; set; }
  double? LengthRoundoff { get; set; }
  string Prefix { get; set; }
  string Suffix { get; set; }
  ZeroSuppression? ZeroSuppression { get; set; }
  /// <summary>
  /// The Alt members mirror the primary length settings for a second unit display.
  /// </summary>
  bool AltUnitsDisplay { get; set; }
  LengthDisplay? AltDimensionLengthDisplay { get; set; }
  double? AltLengthFactor { get; set; }
  int? AltLengthResolution { get; set; }
  double? AltLengthRoundoff { get; set; }
  string AltPrefix { get; set; }
  string AltSuffix { get; set; }
  ZeroSuppression? AltZeroSuppression { get; set; }
  bool AlternateBelowLine { get; set; }

  ToleranceDisplayFormat? ToleranceFormat { get; set; }
  int? ToleranceResolution { get; set; }
  int? AltToleranceResolution { get; set; }
  double? ToleranceUpperValue { get; set; }
  double? ToleranceLowerValue { get; set; }
  double? ToleranceHeightScale { get; set; }
}
