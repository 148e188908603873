/*
 * Declares view-model contracts for annotations. IAnnotation is the base, with font, text, mask,
 * dimension style and override members. Derived contracts cover radial dimensions, angular
 * dimensions, text and, through IDimension, dimensions in general. Many setting properties are
 * nullable value types, so an implementation can report that it holds no value. The CA1416
 * platform-compatibility analyzer warning is turned off for the rest of the file.
 */
using System;
using Rhino.DocObjects;
using static Rhino.DocObjects.DimensionStyle;
using Rhino.Geometry;
using System.Collections.Generic;
using static Rhino.DocObjects.DimensionStyle.ToleranceDisplayFormat;

#pragma warning disable CA1416

namespace Rhino.UI.ViewModels;

#region base annotation class

interface IAnnotation
{
  bool Enabled { get; set; }

  Font Font { get; set; }
  double TextHeight { get; set; }

  TextRun[] GetTextRuns();
  void SetTextRuns(IEnumerable<TextRun> runs);

  bool WasCreatedWithTextRuns { get; }

  /// <summary>
  /// TextString, PlainText, PlainTextFromTextRuns and PlainTextWithFields are separate views of the
  /// text; GetTextRuns and SetTextRuns give the run-by-run form.
  /// </summary>
  string TextString { get; set; }
  bool TextStringIsNullOrWhiteSpace { get; }
  string PlainText { get; set; }
  string PlainTextFromTextRuns { get; }
  string PlainTextWithFields { get; }
  void RemoveRtfFromText();
  void SetTextStringBold(bool value);
  void SetTextStringItalic(bool value);
  void SetTextStringUnderline(bool value);
  void SetTextStringFontName(string fontName);

  void SetFontDirect(Font font, bool keepOverrides);
  /// <summary>
  /// Same as the two-argument overload, plus an explicit underline flag.
  /// </summary>
  void SetFontDirect(Font font, bool keepOverrides, bool underline);
  void SetRunsFontAttribute(int which, bool value);


  /// <summary>
  /// These report the formatting of the first character only, not of the whole string.
  /// </summary>
  bool FirstCharIsBold { get; }
  bool FirstCharIsItalic { get; }
  bool FirstCharIsUnderline { get; }
  Font FirstCharFont { get; }
  string FirstCharQuartetName { get; }
  string FirstCharFontFamilyPlusFaceName { get; }

  int? SelectedMaskTypeIndex { get; set; }

  Eto.Drawing.Color EtoMaskColor { get; set; }

  double MaskOffset { get; set; }

  MaskFrame? SelectedMaskFrame { get; set; }

  DimensionStyle ParentDimensionStyle { get; set; }
  string ParentDimensionStyleName { get; set; }
  DimensionStyle DimensionStyle { get; }

  bool TextStringCanBeFormatted { get; }
  bool TextStringCanBeEdited { get; }

  AnnotationBase Geometry { get; }
  bool IsValid { get; }
  RhinoDoc Document { get; }
  double ModelSpaceScale { get; set; }

  /// <summary>
  /// Each Is...Overridden method takes the candidate value to test, so callers ask about a specific
  /// field, font, bold, italic or underline setting.
  /// </summary>
  bool IsFieldOverridden(DimensionStyle.Field field);
  bool HasPropertyOverrides { get; }
  bool IsFontOverridden(string fontName);
  bool IsBoldOverridden(bool bold);
  bool IsBoldChangeable { get; }
  bool IsItalicOverridden(bool italic);
  bool IsItalicChangeable { get; }
  bool IsUnderlineOverridden(bool underlined);
  bool HasRtfFormatting { get; }
  void DiscardOverrides();

  LengthDisplay? DimensionLengthDisplay { get; set; }
}
#endregion

#region RadialDimension

/// <summary>
/// Lists IAnnotation again although IDimension already extends it; the repeat adds no members.
/// </summary>
interface IRadialDimension : IDimension, IAnnotation
{
  TextHorizontalAlignment? HorizontalAlignment { get; set; }

  ArrowType? ArrowheadType { get; set; }
  double? ArrowSize { get; set; }
  Guid? ArrowBlockId { get; set; }

  LeaderCurveStyle? CurveStyle { get; set; }
}

#endregion

#region AngularDimension

interface IAngular : IDimension, IAnnotation
{
  AngleDisplayFormat? AngleFormat { get; set; }
  int? AngleResolution { get; set; }
  double? AngleRoundOff { get; set; }
  ZeroSuppression? AngleZeroSuppression { get; set; }
}
#endregion

#region Rtext class

interface IRText : IAnnotation
{
  TextHorizontalAlignment? HorizontalAlignment { get; set; }
  TextVerticalAlignment? VerticalAlignment { get; set; }
  TextOrientation? TextOrientation { get; set; }
  double TextRotationRadians { get; set; }
  bool? Kerning { get; set; }
  double LineSpaceScale { get; set; }
}

#endregion
