/*
 * Exposes the dimension-specific settings of one or more selected dimensions to bound Eto
 * controls, on top of the shared annotation view model. Each property reads and writes through
 * DimensionAnnotation, which is the base Annotation cast to IDimension. A null value there means
 * the selected objects disagree. Such values are shown as VariesString, and option lists then gain
 * a leading VariesString entry. Enum settings are shown as descriptions and mapped back through
 * dictionaries. Setters end with RaiseAllOverriddenAndInvalid so the overridden and invalid
 * indicators follow each edit, and SyncPropertiesWithAnnotationStyle re-raises every value after a
 * style change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Abstract base: derived view models build it through the protected constructor. Many getters
  /// dereference DimensionAnnotation without a null check, so they assume the base annotation
  /// implements IDimension. Setters usually return early when it is null. Lookup dictionaries are
  /// filled on first use and kept for the life of the instance.
  /// </summary>
  abstract class DimensionViewModel : AnnotationViewModel
  {
    /// <summary>
    /// Set from outside before assigning ArrowheadType1 to make the second arrowhead follow the
    /// first. The ArrowheadType1 setter reads it, propagates the change, and resets it to false, so
    /// it affects only one assignment.
    /// </summary>
    public bool UserChangedArrowhead1;

    /// <summary>
    /// Maps each text location to its display text. The TextLocation setter also uses it in
    /// reverse, looking up the key whose text matches. Display texts must therefore be unique, or
    /// Single throws.
    /// </summary>
    Dictionary<DimensionStyle.TextLocation, string> m_text_locations = TextLocationDict.Location;
    /// <summary>
    /// Filled on the first read of ForceArrowPositions. The ForceArrowPosition getter and setter
    /// index it directly, so that list has to be read before either of them.
    /// </summary>
    Dictionary<DimensionStyle.ArrowFit, string> m_force_arrow_descriptions;
    /// <summary>
    /// Filled on the first read of ForceTextPositions. ForceTextPosition indexes it, so the same
    /// order of reads applies as for the arrow descriptions.
    /// </summary>
    Dictionary<DimensionStyle.TextFit, string> m_force_text_descriptions;
    /// <summary>
    /// Built lazily in TextAngleTypes, keeping only the Aligned and Horizontal entries.
    /// TextAngleType indexes it, so any other stored angle style would raise KeyNotFoundException
    /// in that getter.
    /// </summary>
    Dictionary<DimensionStyle.LeaderContentAngleStyle, string> m_text_angle_types;
    /// <summary>
    /// Passed to Functions.ArrowListItems when either arrow list is built.
    /// </summary>
    List<ArrowImageListItem> m_arrowListItems;

    /// <summary>
    /// Millimeter linear resolution texts, cached on the first call to ToleranceResolutions and
    /// shared by the primary and alternate tolerance lists.
    /// </summary>
    List<string> m_tolerance_resolutions;
    /// <summary>
    /// The same texts with VariesString prepended, cached separately so that each of the two list
    /// shapes is built once per instance.
    /// </summary>
    List<string> m_tolerance_resolutions_with_varies;

    /// <summary>
    /// A localized word wrapped as " (…)" with a leading space, built once per instance when the
    /// view model is created.
    /// </summary>
    readonly string MODEL = " (" + Localization.LocalizeString("model", 129) + ")";

    /// <summary>
    /// Passes the serial number, the dimension objects and the edit mode straight to the base.
    /// Nothing dimension-specific is set up here, because the lookup dictionaries fill themselves
    /// on demand.
    /// </summary>
    protected DimensionViewModel(uint argsRuntimeSerialNumber, DimensionAnnotationObjects dimAnnObjs, Cep cep = Cep.Edit)
      : base(argsRuntimeSerialNumber, dimAnnObjs, cep)
    {
      
    }

    /// <summary>
    /// Re-raises every dimension value after the annotation style changed, so each bound control
    /// reads its value again from DimensionAnnotation.
    /// </summary>
    public override void SyncPropertiesWithAnnotationStyle()
    {
      // The base runs first so shared annotation values are current before the dimension values
      // are read again.
      base.SyncPropertiesWithAnnotationStyle();

      RaisePropertyChanged(() => RenderedTextFormula);
      RaisePropertyChanged(() => HorizontalToView);

      RaisePropertyChanged(() => TextLocation);
      RaisePropertyChanged(() => TextAngleType);

      RaisePropertyChanged(() => DimensionLineExtension);
      RaisePropertyChanged(() => ExtensionLineExtension);
      RaisePropertyChanged(() => ExtensionLineOffset);
      RaisePropertyChanged(() => FixedLengthExtension);
      RaisePropertyChanged(() => FixedExtensionLength);
      RaisePropertyChanged(() => CentermarkSize);
      RaisePropertyChanged(() => CentermarkStyle);
      RaisePropertyChanged(() => SuppressExtension1);
      RaisePropertyChanged(() => SuppressExtension2);

      RaisePropertyChanged(() => Arrow1ListItems);
      RaisePropertyChanged(() => Arrow2ListItems);
      RaisePropertyChanged(() => ArrowheadType1);
      RaisePropertyChanged(() => ArrowheadType2);
      RaisePropertyChanged(() => UserArrow1);
      RaisePropertyChanged(() => UserArrow2);
      RaisePropertyChanged(() => ArrowSize);

      RaisePropertyChanged(() => ForceArrowPosition);
      RaisePropertyChanged(() => ForceTextPosition);
      RaisePropertyChanged(() => ForceDimensionLineBetweenExtensionLines);

      RaisePropertyChanged(() => PrimaryLinearResolutions);
      RaisePropertyChanged(() => DimensionPrimaryResolution);

      // While overrides are being discarded, the display-info list is not raised again. The
      // selected display below is still raised in that case.
      if (!discardingOverrides)
        RaisePropertyChanged(() => DimensionLengthDisplayInfos);
      RaisePropertyChanged(() => PrimaryDimensionLengthDisplay);
      RaisePropertyChanged(() => PrimaryDimensionStyleDisplayCanBeZeroSuppressed);
      RaisePropertyChanged(() => LengthFactor);
      RaisePropertyChanged(() => LengthRoundoff);
      RaisePropertyChanged(() => Prefix);
      RaisePropertyChanged(() => Suffix);
      RaisePropertyChanged(() => ZeroSuppressionOption);

      RaisePropertyChanged(() => AltUnitsDisplay);
      RaisePropertyChanged(() => AltLinearResolutions);
      RaisePropertyChanged(() => DimensionAlternateResolution);

      // Same rule as for the primary display-info list: it is skipped while overrides are being
      // discarded.
      if (!discardingOverrides)
        RaisePropertyChanged(() => AltDimensionLengthDisplayInfos);
      RaisePropertyChanged(() => AltDimensionLengthDisplay);
      RaisePropertyChanged(() => AltDimensionLengthDisplayCanBeZeroSuppressed);
      RaisePropertyChanged(() => AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed);
      RaisePropertyChanged(() => AltLengthFactor);
      RaisePropertyChanged(() => AltLengthRoundoff);
      RaisePropertyChanged(() => AltPrefix);
      RaisePropertyChanged(() => AltSuffix);
      RaisePropertyChanged(() => AltZeroSuppressionOption);

      RaisePropertyChanged(() => ToleranceFormat);
      RaisePropertyChanged(() => ToleranceResolution);
      RaisePropertyChanged(() => AltToleranceResolution);
      RaisePropertyChanged(() => ToleranceUpperValue);
      RaisePropertyChanged(() => ToleranceLowerValue);
      RaisePropertyChanged(() => ToleranceHeightScale);

      // Overridden and invalid flags are raised last, after all the values they are computed from.
      RaiseAllOverriddenAndInvalid();
    }

    /// <summary>
    /// Raises each IsOverridden flag of this class after the base ones. Group flags follow their
    /// members, and AtLeastOneIsOverridden, which ORs every group, comes last.
    /// </summary>
    protected override void RaisePropertyChanged_IsOverridden()
    {
      base.RaisePropertyChanged_IsOverridden();
      RaisePropertyChanged(() => IsForceArrowPositionOverridden);
      RaisePropertyChanged(() => IsForceDimensionLineBetweenExtensionLinesOverridden);
      RaisePropertyChanged(() => IsForceTextPositionOverridden);
      RaisePropertyChanged(() => HorizontalToViewIsOverridden);
      RaisePropertyChanged(() => DimensionTextIsOverridden);

      RaisePropertyChanged(() => DimensionLineExtensionIsOverridden);
      RaisePropertyChanged(() => ExtensionLineExtensionIsOverridden);
      RaisePropertyChanged(() => ExtensionLineOffsetIsOverridden);
      RaisePropertyChanged(() => FixedLengthExtensionIsOverridden);
      RaisePropertyChanged(() => CentermarkSizeIsOverridden);
      RaisePropertyChanged(() => CentermarkStyleIsOverridden);
      RaisePropertyChanged(() => SuppressExtension1IsOverridden);
      RaisePropertyChanged(() => SuppressExtension2IsOverridden);
      RaisePropertyChanged(() => DimensionLinesIsOverridden);

      RaisePropertyChanged(() => ArrowheadType1IsOverridden);
      RaisePropertyChanged(() => ArrowheadType2IsOverridden);
      RaisePropertyChanged(() => ArrowSizeIsOverridden);
      RaisePropertyChanged(() => UserArrow1IsOverridden);
      RaisePropertyChanged(() => UserArrow2IsOverridden);
      RaisePropertyChanged(() => ArrowsIsOverridden);

      RaisePropertyChanged(() => LengthFactorIsOverridden);
      RaisePropertyChanged(() => DimensionPrimaryResolutionIsOverridden);
      RaisePropertyChanged(() => LengthRoundoffIsOverridden);
      RaisePropertyChanged(() => PrefixIsOverridden);
      RaisePropertyChanged(() => SuffixIsOverridden);
      RaisePropertyChanged(() => ZeroSuppressionOptionIsOverridden);

      RaisePropertyChanged(() => AltUnitsDisplayIsOverridden);
      RaisePropertyChanged(() => AltDimensionLengthDisplayIsOverridden);
      RaisePropertyChanged(() => AltLengthFactorIsOverridden);
      RaisePropertyChanged(() => DimensionAlternateResolutionIsOverridden);
      RaisePropertyChanged(() => AltLengthRoundoffIsOverridden);
      RaisePropertyChanged(() => AltPrefixIsOverridden);
      RaisePropertyChanged(() => AltSuffixIsOverridden);
      RaisePropertyChanged(() => AltZeroSuppressionOptionIsOverridden);
      RaisePropertyChanged(() => AlternateBelowLineIsOverridden);

      RaisePropertyChanged(() => LengthUnitsIsOverridden);
      RaisePropertyChanged(() => AltLengthUnitsIsOverridden);

      RaisePropertyChanged(() => ToleranceFormatIsOverridden);
      RaisePropertyChanged(() => ToleranceResolutionIsOverridden);
      RaisePropertyChanged(() => AltToleranceResolutionIsOverridden);
      RaisePropertyChanged(() => ToleranceUpperValueIsOverridden);
      RaisePropertyChanged(() => ToleranceLowerValueIsOverridden);
      RaisePropertyChanged(() => ToleranceHeightScaleIsOverridden);
      RaisePropertyChanged(() => ToleranceIsOverridden);

      RaisePropertyChanged(() => AtLeastOneIsOverridden);
    }

    #region properties - text
    /// <summary>
    /// Read-only text views taken straight from DimensionAnnotation. RenderedTextFormulaIsNull lets
    /// a binding detect the varying state of the rendered formula without comparing strings.
    /// </summary>
    public string PlainUserText => DimensionAnnotation.PlainUserText;
    public string RenderedPlainText => DimensionAnnotation.PlainText;
    public string RenderedTextFormula => DimensionAnnotation.RenderedTextFormula;
    public bool RenderedTextFormulaIsNull => DimensionAnnotation.RenderedTextFormula == null;
    /// <summary>
    /// Edits the text formula of the dimension. Setting it can also replace the font and convert
    /// the text to RTF when an engraving or single-stroke font is selected.
    /// </summary>
    public override string TextString
    {
      get
      {
        // Example: with no annotation, the null-conditional chain falls back to true and the
        // result is "<>". An annotation whose formula is null and whose objects hold no formula
        // marker gives an empty string.
        var s = DimensionAnnotation?.TextFormula;
        return (s != null) ? s : (DimensionAnnotation?.AnyContainsTextFormulaMarker ?? true) ? "<>" : string.Empty;
      }
      set
      {
        // With no annotation there is nothing to write. VariesString is display text and is never
        // stored as a formula.
        if (DimensionAnnotation == null) return;
        if (value == VariesString) return;
        if (string.CompareOrdinal(DimensionAnnotation.TextFormula, value) == 0) // ordinal string comparison for speed.
          return;

        // set font with no preservation of the preexisting dimension text, because that cannot be the desired behavior,
        // when the font is switched to an engraving font
        Font newFont = Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic);
        // Only engraving and single-stroke fonts take this path. Any other font keeps the typed
        // formula as it is.
        if (newFont.IsEngravingFont || newFont.IsSingleStrokeFont)
        {
          ((IAnnotation)DimensionAnnotation).SetFontDirect(newFont, false); // destroy preexisting dimension text
          value = Geometry.AnnotationBase.PlainTextToRtf(PlainText); // change text format, or the change to the font will not show.
        }

        // At this point value may be the converted RTF rather than what the caller passed in.
        DimensionAnnotation.TextFormula = value;

        RaisePropertyChanged(() => TextString);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaisePropertyChanged(() => RenderedTextFormulaIsNull);
        // A text change can alter which other properties may be edited, so the base is asked to
        // refresh those states as well.
        RaisePropertiesCanBeEdited();
      }
    }
    /// <summary>
    /// True when the selected dimensions disagree on the formula, or when there is no dimension
    /// annotation.
    /// </summary>
    public override bool TextStringIsNull => DimensionAnnotation?.TextFormula == null;
    #endregion properties - text

    #region properties - dimension lines

    #region force
    /// <summary>
    /// Descriptions in dictionary order. When the value varies, a single VariesString entry leads
    /// the list, so the VariesString text shown by ForceArrowPosition is also a selectable item.
    /// </summary>
    public IEnumerable<string> ForceArrowPositions
    {
      get
      {
        if (m_force_arrow_descriptions == null)
          m_force_arrow_descriptions = Names.ForceArrowDescriptions;

        if (DimensionAnnotation?.ForceArrowPosition == null)
          return Enumerable.Repeat(VariesString, 1).Concat(
            from kvp in m_force_arrow_descriptions select kvp.Value);

        return from kvp in m_force_arrow_descriptions select kvp.Value;
      }
    }
    /// <summary>
    /// The getter shows the description of the common value, or VariesString. The setter ignores
    /// null, VariesString and the current description. It then maps the text back with Single,
    /// which throws for text that is not in the dictionary.
    /// </summary>
    public string ForceArrowPosition
    {
      get => (DimensionAnnotation.ForceArrowPosition != null) ? 
        m_force_arrow_descriptions[DimensionAnnotation.ForceArrowPosition.Value] : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation?.ForceArrowPosition != null)
          if (value == m_force_arrow_descriptions[DimensionAnnotation.ForceArrowPosition.Value])
            return;
        DimensionAnnotation.ForceArrowPosition = m_force_arrow_descriptions.Single(kvp => kvp.Value == value).Key;
        // The list is raised too, because once a value is set the leading VariesString entry
        // disappears.
        RaisePropertyChanged(() => ForceArrowPosition);
        RaisePropertyChanged(() => ForceArrowPositions);
        RaisePropertyChanged(() => IsForceArrowPositionOverridden);
        RaiseAllOverriddenAndInvalid();
      }
    }
    /// <summary>
    /// Reads the style override state of the ArrowFit field on the base Annotation.
    /// </summary>
    public bool IsForceArrowPositionOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.ArrowFit);
    /// <summary>
    /// A plain bool with no varying state. The setter writes and raises notifications even when the
    /// value is unchanged.
    /// </summary>
    public bool ForceDimensionLineBetweenExtensionLines
    {
      get => DimensionAnnotation.ForceDimensionLineBetweenExtensionLines;
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.ForceDimensionLineBetweenExtensionLines = value;
        RaisePropertyChanged(() => ForceDimensionLineBetweenExtensionLines);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool IsForceDimensionLineBetweenExtensionLinesOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.ForceDimLine);
    /// <summary>
    /// Same shape as ForceArrowPositions, built from the TextFit descriptions.
    /// </summary>
    public IEnumerable<string> ForceTextPositions
    {
      get
      {
        if (m_force_text_descriptions == null)
          m_force_text_descriptions = Names.ForceTextDescriptions;

        if (DimensionAnnotation?.ForceTextPosition == null)
          return Enumerable.Repeat(VariesString, 1).Concat(
            from kvp in m_force_text_descriptions select kvp.Value);

        return from kvp in m_force_text_descriptions select kvp.Value;
      }
    }
    /// <summary>
    /// Same pattern as ForceArrowPosition, keyed by DimensionStyle.TextFit and using the dictionary
    /// that ForceTextPositions fills.
    /// </summary>
    public string ForceTextPosition
    {
      get => (DimensionAnnotation.ForceTextPosition != null) ?
        m_force_text_descriptions[DimensionAnnotation.ForceTextPosition.Value] : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation?.ForceTextPosition != null)
          if (value == m_force_text_descriptions[DimensionAnnotation.ForceTextPosition.Value])
            return;
        DimensionAnnotation.ForceTextPosition = m_force_text_descriptions.Single(kvp => kvp.Value == value).Key;
        RaisePropertyChanged(() => ForceTextPosition);
        RaisePropertyChanged(() => ForceTextPositions);
        RaisePropertyChanged(() => IsForceTextPositionOverridden);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool IsForceTextPositionOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.TextFit);
    /// <summary>
    /// Reads true only for InView. InPlane, a varying orientation and a missing annotation all read
    /// false.
    /// </summary>
    public bool HorizontalToView
    {
      get => DimensionAnnotation?.TextOrientation == TextOrientation.InView;
      set
      {
        if (DimensionAnnotation == null) return;
        // Example: true maps to InView and false to InPlane. The early return skips the write and
        // all notifications when the orientation already matches.
        var orientation = value ? TextOrientation.InView : TextOrientation.InPlane;
        if (DimensionAnnotation.TextOrientation == orientation) return;
        DimensionAnnotation.TextOrientation = orientation;
        RaisePropertyChanged(() => HorizontalToView);
        // Text location and angle apply only to in-plane text, so their enabled state changes
        // together with this flag.
        RaisePropertyChanged(() => TextLocationAndTextAngleTypeTakeEffect);
        RaiseAllOverriddenAndInvalid();
      }
    }
    /// <summary>
    /// Virtual so that a derived view model can report a different override state for text
    /// orientation.
    /// </summary>
    public virtual bool HorizontalToViewIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimTextOrientation);

    /// <summary>
    /// Example: InPlane gives true and InView gives false. A varying orientation also gives false,
    /// even though HorizontalToView reads false as well.
    /// </summary>
    public bool TextLocationAndTextAngleTypeTakeEffect => DimensionAnnotation.TextOrientation != null && !HorizontalToView;
    /// <summary>
    /// Lists the text locations a dimension can use. The result is built anew on each read from
    /// m_text_locations.
    /// </summary>
    public IEnumerable<string> TextLocations
    {
      get
      {
        var locations =
          from kvp in m_text_locations
          where kvp.Key != DimensionStyle.TextLocation.BelowDimLine // dimensions cannot have this type of text location.
          select kvp.Value;

        // A varying location puts VariesString first. The BelowDimLine filter applies in both
        // branches.
        if (DimensionAnnotation?.TextLocation == null)
          return Enumerable.Repeat(VariesString, 1).Concat(locations); 
        
        return locations;
      }
    }
    /// <summary>
    /// Maps the display text back to a key through m_text_locations. The setter also raises
    /// TextAngleType, and the TextAngleType setter raises TextLocation, so the two are refreshed
    /// together.
    /// </summary>
    public string TextLocation
    {
      get => (DimensionAnnotation.TextLocation != null) ? 
        m_text_locations[DimensionAnnotation.TextLocation.Value] : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation?.TextLocation != null)
          if (value == m_text_locations[DimensionAnnotation.TextLocation.Value])
            return;
        DimensionAnnotation.TextLocation = m_text_locations.Single(kvp => kvp.Value == value).Key;
        RaisePropertyChanged(() => TextLocation);
        RaisePropertyChanged(() => TextLocations);
        RaisePropertyChanged(() => TextAngleType);
        RaiseAllOverriddenAndInvalid();
      }
    }
    /// <summary>
    /// Keeps only the Aligned and Horizontal angle styles from the leader descriptions.
    /// VariesString leads the list when the angle style varies.
    /// </summary>
    public IEnumerable<string> TextAngleTypes
    {
      get
      {
        if (m_text_angle_types == null)
        {
          var bothhorizontalordoesntmatter = from kvp in Names.LeaderContentAlignmentDescriptions
                                             where kvp.Key == DimensionStyle.LeaderContentAngleStyle.Aligned
                                                || kvp.Key == DimensionStyle.LeaderContentAngleStyle.Horizontal
                                             select kvp;

          // Cached after the first build. Later reads only decide whether VariesString is added in
          // front.
          m_text_angle_types = bothhorizontalordoesntmatter.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        if (DimensionAnnotation?.TextAngleType == null)
          return Enumerable.Repeat(VariesString, 1).Concat(
            from kvp in m_text_angle_types select kvp.Value);
        return from kvp in m_text_angle_types select kvp.Value;
      }
    }
    /// <summary>
    /// Same display-text mapping as TextLocation, using m_text_angle_types. That dictionary must
    /// have been filled by TextAngleTypes first.
    /// </summary>
    public string TextAngleType
    {
      get => (DimensionAnnotation.TextAngleType != null) ?
        m_text_angle_types[DimensionAnnotation.TextAngleType.Value] : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation?.TextAngleType != null)
          if (value == m_text_angle_types[DimensionAnnotation.TextAngleType.Value])
            return;
        DimensionAnnotation.TextAngleType = m_text_angle_types.Single(kvp => kvp.Value == value).Key;
        RaisePropertyChanged(() => TextAngleType);
        RaisePropertyChanged(() => TextAngleTypes);
        RaisePropertyChanged(() => TextLocation);
        RaiseAllOverriddenAndInvalid();
      }
    }
    /// <summary>
    /// True when any of three fields is overridden: text orientation, text location or text angle
    /// style.
    /// </summary>
    public virtual bool DimensionTextIsOverridden => HorizontalToViewIsOverridden || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimTextLocation) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimTextAngleStyle);
    #endregion force

    #region extension lines
    /// <summary>
    /// A varying value reads as 0 through GetValueOrDefault. DimensionLineExtensionIsInvalid tells
    /// the view that the 0 shown comes from a null value.
    /// </summary>
    public double DimensionLineExtension
    {
      get => DimensionAnnotation.DimensionLineExtension.GetValueOrDefault(); // may be null.
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.DimensionLineExtension = value;
        RaisePropertyChanged(() => DimensionLineExtension);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool DimensionLineExtensionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimensionLineExtension);
    public bool DimensionLineExtensionIsInvalid => DimensionAnnotation.DimensionLineExtension == null;
    /// <summary>
    /// Same null-as-zero reading as DimensionLineExtension, paired with
    /// ExtensionLineExtensionIsInvalid.
    /// </summary>
    public double ExtensionLineExtension
    {
      get => DimensionAnnotation.ExtensionLineExtension.GetValueOrDefault(); // may be null
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.ExtensionLineExtension = value;
        RaisePropertyChanged(() => ExtensionLineExtension);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ExtensionLineExtensionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ExtensionLineExtension);
    public bool ExtensionLineExtensionIsInvalid => DimensionAnnotation.ExtensionLineExtension == null;
    /// <summary>
    /// Same null-as-zero reading, paired with ExtensionLineOffsetIsInvalid.
    /// </summary>
    public double ExtensionLineOffset
    {
      get => DimensionAnnotation.ExtensionLineOffset.GetValueOrDefault(); // may be null.
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.ExtensionLineOffset = value;
        RaisePropertyChanged(() => ExtensionLineOffset);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ExtensionLineOffsetIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ExtensionLineOffset);
    public bool ExtensionLineOffsetIsInvalid => DimensionAnnotation.ExtensionLineOffset == null;
    /// <summary>
    /// Switches fixed-length extension lines on or off. The length itself is stored separately in
    /// FixedExtensionLength.
    /// </summary>
    public bool FixedLengthExtension
    {
      get => DimensionAnnotation.FixedLengthExtension;
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.FixedLengthExtension = value;
        RaisePropertyChanged(() => FixedLengthExtension);
        RaiseAllOverriddenAndInvalid();
      }
    }
    /// <summary>
    /// A varying length reads as 0. The setter writes without comparing against the old value.
    /// </summary>
    public double FixedExtensionLength
    {
      get => DimensionAnnotation.FixedExtensionLength.GetValueOrDefault();
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.FixedExtensionLength = value;
        RaisePropertyChanged(() => FixedExtensionLength);
        RaiseAllOverriddenAndInvalid();
      }
    }
    /// <summary>
    /// One indicator covers both the on/off switch and the length field. The matching invalid flag
    /// checks only the length.
    /// </summary>
    public bool FixedLengthExtensionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.FixedExtensionOn) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.FixedExtensionLength);
    public bool FixedLengthExtensionIsInvalid => DimensionAnnotation.FixedExtensionLength == null;
    /// <summary>
    /// A varying size reads as 0, and CentermarkSizeIsInvalid marks that case.
    /// </summary>
    public double CentermarkSize
    {
      get => DimensionAnnotation.CentermarkSize.GetValueOrDefault();
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.CentermarkSize = value;
        RaisePropertyChanged(() => CentermarkSize);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool CentermarkSizeIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Centermark);
    public bool CentermarkSizeIsInvalid => DimensionAnnotation.CentermarkSize == null;

    // cannot move to Names.cs because translation
    public static Dictionary<DimensionStyle.CenterMarkStyle, string> CentermarkStyleDescriptions
    {
      get
      {
        var descriptions = Enum.GetValues(typeof(DimensionStyle.CenterMarkStyle))
                               .Cast<DimensionStyle.CenterMarkStyle>()
                               .ToDictionary(s => s, s => Convert.ToString(s));
        descriptions[DimensionStyle.CenterMarkStyle.Mark] = Localization.LocalizeString("Mark", g_asm, 646);
        descriptions[DimensionStyle.CenterMarkStyle.MarkAndLines] = Localization.LocalizeString("Mark and Lines", g_asm, 647);
        descriptions[DimensionStyle.CenterMarkStyle.None] = Localization.LocalizeString("None", g_asm, 648);
        return descriptions;
      }
    }
    /// <summary>
    /// Shows the description of the stored style, or VariesString when the style varies or there is
    /// no annotation.
    /// </summary>
    public string CentermarkStyle
    {
      get => DimensionAnnotation?.CentermarkStyle != null ? CentermarkStyleDescriptions[DimensionAnnotation.CentermarkStyle.Value] : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation == null) return;
        // Single throws if the text matches no description. The dictionary is rebuilt here as
        // well, not reused from the getter.
        DimensionAnnotation.CentermarkStyle = CentermarkStyleDescriptions.Single(cmd => cmd.Value == value).Key;
        RaisePropertyChanged(() => CentermarkStyle);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool CentermarkStyleIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.CentermarkStyle);
    public bool CentermarkStyleIsInvalid => DimensionAnnotation.CentermarkStyle == null;
    /// <summary>
    /// VariesString is prepended only when the style varies or there is no annotation.
    /// </summary>
    public IEnumerable<string> CentermarkStyles
    {
      get
      {
        var cmds = from kvp in CentermarkStyleDescriptions select kvp.Value;
        
        if (DimensionAnnotation?.CentermarkStyle != null)
          return cmds; 
        
        return new List<string>(){ VariesString }.Concat(cmds);
      }
    }
    /// <summary>
    /// A plain bool with no varying state. The setter always writes and notifies.
    /// </summary>
    public bool SuppressExtension1
    {
      get => DimensionAnnotation.SuppressExtension1;
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.SuppressExtension1 = value;
        RaisePropertyChanged(() => SuppressExtension1);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool SuppressExtension1IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.SuppressExtension1);
    /// <summary>
    /// A plain bool like SuppressExtension1, for the second extension line.
    /// </summary>
    public bool SuppressExtension2
    {
      get => DimensionAnnotation.SuppressExtension2;
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.SuppressExtension2 = value;
        RaisePropertyChanged(() => SuppressExtension2);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool SuppressExtension2IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.SuppressExtension2);
    /// <summary>
    /// True if any indicator in the dimension-lines group is set, including the combined text flag.
    /// </summary>
    public bool DimensionLinesIsOverridden => DimensionTextIsOverridden || DimensionLineExtensionIsOverridden || ExtensionLineExtensionIsOverridden || ExtensionLineOffsetIsOverridden || FixedLengthExtensionIsOverridden || CentermarkSizeIsOverridden || CentermarkStyleIsOverridden || SuppressExtension1IsOverridden || SuppressExtension2IsOverridden;
    #endregion extension lines

    #region arrowheads
    /// <summary>
    /// Rebuilt on each read. The varies flag is true when the first arrow type varies. The block
    /// flag is true only when a document exists and has at least one block definition. With no
    /// document, the lifted comparison null &gt; 0 is false.
    /// </summary>
    internal List<ArrowImageListItem> Arrow1ListItems => Functions.ArrowListItems(m_arrowListItems, VariesString, DimensionAnnotation.ArrowheadType1 == null, Document?.InstanceDefinitions.GetList(true).Count() > 0); // only need to set this once per dialog.
    internal List<ArrowImageListItem> Arrow2ListItems => Functions.ArrowListItems(m_arrowListItems, VariesString, DimensionAnnotation.ArrowheadType2 == null, Document?.InstanceDefinitions.GetList(true).Count() > 0);
    /// <summary>
    /// Reading this also raises Arrow1ListItems, so the bound list is refreshed whenever the
    /// selected text is read. The text comes from ArrowTypeAsString over that list.
    /// </summary>
    public string ArrowheadType1
    {
      get
      {
        RaisePropertyChanged(() => Arrow1ListItems);
        return DimensionAnnotation.ArrowheadType1 != null ? ArrowTypeAsString(Arrow1ListItems, DimensionAnnotation.ArrowheadType1) : VariesString;
      }
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.ArrowheadType1 != null)
          if (value == ArrowTypeAsString(Arrow1ListItems, DimensionAnnotation.ArrowheadType1))
            return;

        // Text not found in the list falls back to ArrowType.None instead of throwing.
        DimensionAnnotation.ArrowheadType1 = Arrow1ListItems.SingleOrDefault(ali => ali.Key == value)?.ArrowType ?? DimensionStyle.ArrowType.None;

        // Runs only after a change of the first arrow flagged through UserChangedArrowhead1.
        // Assigning ArrowheadType2 runs that setter in full, including its own block id update,
        // before the first block id below is set.
        if (UserChangedArrowhead1)
        {
          ArrowheadType2 = ArrowTypeAsString(Arrow1ListItems, DimensionAnnotation.ArrowheadType1); // if the user changes the first arrow, also change the second.
          UserChangedArrowhead1 = false;
        }
        // A user-block arrow gets the first block definition of the document, or Guid.Empty when
        // there is none. Every other type clears the id to Guid.Empty. The write is skipped when
        // the id already matches.
        var block1id = DimensionAnnotation.ArrowheadType1 == DimensionStyle.ArrowType.UserBlock ? (ArrowBlockList.FirstOrDefault()?.BlockId ?? Guid.Empty) : Guid.Empty;
        if (DimensionAnnotation.ArrowBlockId1 != block1id)
          DimensionAnnotation.ArrowBlockId1 = block1id;
        RaisePropertyChanged(() => ArrowheadType1);
        RaisePropertyChanged(() => ArrowheadType1IsUserArrow);
        RaisePropertyChanged(() => UserArrow1);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ArrowheadType1IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowType1) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId1);
    public bool ArrowheadType1IsInvalid => DimensionAnnotation.ArrowheadType1 == null;
    /// <summary>
    /// True only when the type is UserBlock and the list offers a UserBlock entry. A varying type
    /// reads false.
    /// </summary>
    public bool ArrowheadType1IsUserArrow => DimensionAnnotation.ArrowheadType1 != null ?
      DimensionAnnotation.ArrowheadType1.Value == DimensionStyle.ArrowType.UserBlock &&
      Arrow1ListItems.Any(ali => ali.ArrowType == DimensionStyle.ArrowType.UserBlock) : false;
    /// <summary>
    /// Mirrors ArrowheadType1, including the list refresh on read, but without propagating the
    /// change to the other arrow.
    /// </summary>
    public string ArrowheadType2
    {
      get
      {
        RaisePropertyChanged(() => Arrow2ListItems);
        return DimensionAnnotation.ArrowheadType2 != null ? ArrowTypeAsString(Arrow2ListItems, DimensionAnnotation.ArrowheadType2) : VariesString;
      }
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.ArrowheadType2 != null)
          if (value == ArrowTypeAsString(Arrow2ListItems, DimensionAnnotation.ArrowheadType2))
            return;

        DimensionAnnotation.ArrowheadType2 = Arrow2ListItems.SingleOrDefault(ali => ali.Key == value)?.ArrowType ?? DimensionStyle.ArrowType.None;
        
        var block2id = DimensionAnnotation.ArrowheadType2 == DimensionStyle.ArrowType.UserBlock ? (ArrowBlockList.FirstOrDefault()?.BlockId ?? Guid.Empty) : Guid.Empty;
        if (DimensionAnnotation.ArrowBlockId2 != block2id)
          DimensionAnnotation.ArrowBlockId2 = block2id;
        RaisePropertyChanged(() => ArrowheadType2);
        RaisePropertyChanged(() => ArrowheadType2IsUserArrow);
        RaisePropertyChanged(() => UserArrow2);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ArrowheadType2IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowType2) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId2);
    public bool ArrowheadType2IsInvalid => DimensionAnnotation.ArrowheadType2 == null;
    public bool ArrowheadType2IsUserArrow => DimensionAnnotation.ArrowheadType2 != null ?
      DimensionAnnotation.ArrowheadType2.Value == DimensionStyle.ArrowType.UserBlock &&
      Arrow2ListItems.Any(ali => ali.ArrowType == DimensionStyle.ArrowType.UserBlock) : false;
    /// <summary>
    /// A varying size reads as 0. The setter drops changes within RhinoMath.ZeroTolerance of a
    /// known size, and always overwrites a varying size.
    /// </summary>
    public double ArrowSize
    {
      get => DimensionAnnotation.ArrowSize.GetValueOrDefault();
      set
      {
        if (DimensionAnnotation == null) return;
        if (DimensionAnnotation.ArrowSize != null && RhinoMath.EpsilonEquals(DimensionAnnotation.ArrowSize.Value, value, RhinoMath.ZeroTolerance))
          return;
        DimensionAnnotation.ArrowSize = value;
        RaisePropertyChanged(() => ArrowSize);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ArrowSizeIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Arrowsize);
    public bool ArrowSizeIsInvalid => DimensionAnnotation.ArrowSize == null;
    /// <summary>
    /// Rebuilt from the document's block definitions on every read, and null when there is no
    /// document. Its first entry becomes the default block when an arrow type switches to a user
    /// block.
    /// </summary>
    Collection<InsertInstanceOptions> ArrowBlockList => Document != null ? new Collection<InsertInstanceOptions>(InsertInstanceOptions.FromDocument(Document)) : null;
    /// <summary>
    /// Block names in ArrowBlockList order, led by VariesString only when the first block id
    /// varies.
    /// </summary>
    public IEnumerable<string> ArrowBlockNames1
    {
      get
      {
        // No "None" is required here--a block must be specified.
        if (DimensionAnnotation.ArrowBlockId1 != null)
          return from ab in ArrowBlockList select ab.BlockName;
        
        return Enumerable.Repeat(VariesString, 1).Concat(from ab in ArrowBlockList select ab.BlockName);
      }
    }
    /// <summary>
    /// Same as ArrowBlockNames1, for the second arrow's block id.
    /// </summary>
    public IEnumerable<string> ArrowBlockNames2
    {
      get
      {
        if (DimensionAnnotation.ArrowBlockId2 != null)
          return from ab in ArrowBlockList select ab.BlockName;
        
        return Enumerable.Repeat(VariesString, 1).Concat(from ab in ArrowBlockList select ab.BlockName);
      }
    }
    /// <summary>
    /// Three states: a null id means the selection varies; Guid.Empty, or an id with no matching
    /// block, shows the localized None; otherwise the block name is shown.
    /// </summary>
    public string UserArrow1
    {
      get
      {
        var none = Localization.LocalizeString("None", 183);
        if (DimensionAnnotation.ArrowBlockId1 == null) return VariesString;
        if (DimensionAnnotation.ArrowBlockId1 == Guid.Empty) return none;
        return ArrowBlockList.Where(ab => ab.BlockId == DimensionAnnotation.ArrowBlockId1.Value).Select(ab => ab.BlockName).SingleOrDefault() ?? none;
      }
      set
      {
        // Only names found in ArrowBlockList are accepted, and an unknown name leaves the id
        // unchanged. The arrow type itself is not changed here.
        if (value == null) return;
        if (value == VariesString) return;
        var id = ArrowBlockList.SingleOrDefault(ab => ab.BlockName == value)?.BlockId;
        if (id == null) return;
        DimensionAnnotation.ArrowBlockId1 = id;
        RaisePropertyChanged(() => UserArrow1);
        RaisePropertyChanged(() => ArrowBlockNames1);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool UserArrow1IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId1);
    /// <summary>
    /// Same lookup and rules as UserArrow1, for the second arrow's block id.
    /// </summary>
    public string UserArrow2
    {
      get
      {
        var none = Localization.LocalizeString("None", 184);
        if (DimensionAnnotation.ArrowBlockId2 == null) return VariesString;
        if (DimensionAnnotation.ArrowBlockId2 == Guid.Empty) return none;
        return ArrowBlockList.Where(ab => ab.BlockId == DimensionAnnotation.ArrowBlockId2.Value).Select(ab => ab.BlockName).SingleOrDefault() ?? none;
      }
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        var id = ArrowBlockList.SingleOrDefault(ab => ab.BlockName == value)?.BlockId;
        if (id == null) return;
        DimensionAnnotation.ArrowBlockId2 = id;
        RaisePropertyChanged(() => UserArrow2);
        RaisePropertyChanged(() => ArrowBlockNames2);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool UserArrow2IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId2);
    /// <summary>
    /// The UserArrow flags are covered through the arrowhead type flags, which already include the
    /// block id fields.
    /// </summary>
    public bool ArrowsIsOverridden => ArrowSizeIsOverridden || ArrowheadType1IsOverridden || ArrowheadType2IsOverridden;
    #endregion arrowheads
    #endregion properties - dimension lines

    #region properties - primary display
    /// <summary>
    /// Resolutions and zero suppression options depend on the display unit. All of them are raised
    /// after the base stores the new display.
    /// </summary>
    public override string PrimaryDimensionLengthDisplay
    {
      get => base.PrimaryDimensionLengthDisplay;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        base.PrimaryDimensionLengthDisplay = value;
        RaisePropertyChanged(() => PrimaryLinearResolutions);
        RaisePropertyChanged(() => ZeroSuppressionOptions);
        RaisePropertyChanged(() => ZeroSuppressionOption);
        RaisePropertyChanged(() => PrimaryDimensionStyleDisplayCanBeZeroSuppressed);
        RaisePropertyChanged(() => DimensionPrimaryResolution);
        RaiseAllOverriddenAndInvalid();
      }
    }
    /// <summary>
    /// False only for fractional inches. A varying display counts as true.
    /// </summary>
    public bool PrimaryDimensionStyleDisplayCanBeZeroSuppressed => DimensionAnnotation.DimensionLengthDisplay != DimensionStyle.LengthDisplay.InchesFractional;
    public bool PrimaryDimensionLengthDisplayIsDecimal => PrimaryDimensionStyleDisplayCanBeZeroSuppressed; // convenience.
    /// <summary>
    /// A varying factor reads as 0, and LengthFactorIsInvalid marks that case.
    /// </summary>
    public double LengthFactor
    {
      get => DimensionAnnotation.LengthFactor.GetValueOrDefault(); // may be null.
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.LengthFactor = value;
        RaisePropertyChanged(() => LengthFactor);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool LengthFactorIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.LengthFactor);
    public bool LengthFactorIsInvalid => DimensionAnnotation.LengthFactor == null;
    /// <summary>
    /// Texts come from Names for the current display. When the resolution varies, VariesString
    /// leads and every index shifts by one. A varying display gives a list holding only
    /// VariesString.
    /// </summary>
    public List<string> PrimaryLinearResolutions
    {
      get
      {
        if (DimensionAnnotation.DimensionLengthDisplay != null)
          return DimensionAnnotation.LengthResolution == null ? new List<string> { VariesString }.Concat(Names.GetLinearResolutions(DimensionAnnotation.DimensionLengthDisplay.Value)).ToList() : Names.GetLinearResolutions(DimensionAnnotation.DimensionLengthDisplay.Value).ToList();
        return new List<string>() { VariesString };
      }
    }
    /// <summary>
    /// With a known resolution the list has no VariesString entry, so the stored index can be used
    /// directly.
    /// </summary>
    public string DimensionPrimaryResolution
    {
      get
      {
        if (DimensionAnnotation.DimensionLengthDisplay == null || DimensionAnnotation.LengthResolution == null) return VariesString;
        return PrimaryLinearResolutions[DimensionAnnotation.LengthResolution.Value];
      }
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.LengthResolution != null)
          if (value == PrimaryLinearResolutions[DimensionAnnotation.LengthResolution.Value])
            return;

        // Example: a list of VariesString, A, B, C with B chosen gives IndexOf 2, which is stored
        // as 1. Once stored the list drops VariesString, so index 1 reads back B. Unknown text
        // stores -2 with the varies entry present and -1 without it.
        DimensionAnnotation.LengthResolution = PrimaryLinearResolutions.Any(r => r == VariesString) ? PrimaryLinearResolutions.IndexOf(value) - 1 : PrimaryLinearResolutions.IndexOf(value);
        RaisePropertyChanged(() => PrimaryLinearResolutions);
        RaisePropertyChanged(() => DimensionPrimaryResolution);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool DimensionPrimaryResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.LengthResolution);
    /// <summary>
    /// Roundoff changes the rendered text, so RenderedTextFormula is raised along with it.
    /// </summary>
    public double LengthRoundoff
    {
      get => DimensionAnnotation.LengthRoundoff.GetValueOrDefault(); // may be null.
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.LengthRoundoff = value;
        RaisePropertyChanged(() => LengthRoundoff);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool LengthRoundoffIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Round);
    public bool LengthRoundoffIsInvalid => DimensionAnnotation.LengthRoundoff == null;
    /// <summary>
    /// A varying prefix reads as VariesString. The setter first compares with the stored text, so
    /// assigning the current text does nothing, and only then rejects VariesString.
    /// </summary>
    public string Prefix
    {
      get => DimensionAnnotation.Prefix ?? VariesString;
      set
      {
        if (DimensionAnnotation.Prefix == value)
          return;
        if (value == VariesString) return;
        DimensionAnnotation.Prefix = value;
        RaisePropertyChanged(() => Prefix);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool PrefixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Prefix);
    public bool PrefixIsInvalid => DimensionAnnotation.Prefix == null;
    /// <summary>
    /// Same rules as Prefix, applied to the text written after the value.
    /// </summary>
    public string Suffix
    {
      get => DimensionAnnotation.Suffix ?? VariesString;
      set
      {
        if (DimensionAnnotation.Suffix == value)
          return;
        if (value == VariesString) return;
        DimensionAnnotation.Suffix = value;
        RaisePropertyChanged(() => Suffix);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool SuffixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Suffix);
    public bool SuffixIsInvalid => DimensionAnnotation.Suffix == null;
    /// <summary>
    /// Option names for the current display, led by VariesString when suppression varies. The list
    /// holds only VariesString when the display varies.
    /// </summary>
    public List<string> ZeroSuppressionOptions
    {
      get
      {
        if (DimensionAnnotation.DimensionLengthDisplay != null)
          return DimensionAnnotation.ZeroSuppression == null ? new List<string> { VariesString }.Concat(Names.GetZeroSuppressionOptions(DimensionAnnotation.DimensionLengthDisplay.Value).Values).ToList() : Names.GetZeroSuppressionOptions(DimensionAnnotation.DimensionLengthDisplay.Value).Values.ToList();
        return new List<string>() { VariesString };
      }
    }
    /// <summary>
    /// A varying suppression or display gives VariesString; otherwise the name matching the stored
    /// value is shown. When nothing matches, FirstOrDefault yields a default pair with a null
    /// Value, which falls back to the localized no-suppression text.
    /// </summary>
    public string ZeroSuppressionOption
    {
      get => DimensionAnnotation.ZeroSuppression != null ? ((DimensionAnnotation.DimensionLengthDisplay != null) ? Names.GetZeroSuppressionOptions(DimensionAnnotation.DimensionLengthDisplay.Value).Where(i => i.Key == DimensionAnnotation.ZeroSuppression.Value).FirstOrDefault().Value ?? Localization.LocalizeString("No zero suppression", 426) : VariesString) : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.DimensionLengthDisplay == null) return;
        // The name is converted by Functions.ZeroSuppressionNameToEnum, not looked up in the
        // current display's option list.
        DimensionAnnotation.ZeroSuppression = Functions.ZeroSuppressionNameToEnum(value);
        RaisePropertyChanged(() => ZeroSuppressionOption);
        RaisePropertyChanged(() => ZeroSuppressionOptions);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ZeroSuppressionOptionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ZeroSuppress);
    public bool ZeroSuppressionOptionIsInvalid => DimensionAnnotation.ZeroSuppression == null;
    #endregion primary display

    #region properties - alternate display
    /// <summary>
    /// Turns alternate units on or off. The rendered text and override flags are raised before the
    /// value itself.
    /// </summary>
    public bool AltUnitsDisplay
    {
      get => DimensionAnnotation.AltUnitsDisplay;
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.AltUnitsDisplay = value;
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
        RaisePropertyChanged(() => AltUnitsDisplay); // use updated unit system.
      }
    }
    public bool AltUnitsDisplayIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Alternate);
    /// <summary>
    /// Passes whether the alternate display is set. That is false when the display varies or there
    /// is no annotation.
    /// </summary>
    internal IList<DimensionLengthDisplayInfo> AltDimensionLengthDisplayInfos => GetDimensionLengthDisplays(DimensionAnnotation?.AltDimensionLengthDisplay != null);
    /// <summary>
    /// Shown as the enum member name rather than a localized description. The setter parses it back
    /// with Enum.Parse, which throws for a name that is not a LengthDisplay member.
    /// </summary>
    public string AltDimensionLengthDisplay
    {
      get => DimensionAnnotation.AltDimensionLengthDisplay == null ? VariesString : Convert.ToString(DimensionAnnotation.AltDimensionLengthDisplay);
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        DimensionAnnotation.AltDimensionLengthDisplay = (DimensionStyle.LengthDisplay)Enum.Parse(typeof(DimensionStyle.LengthDisplay), value);
        RaisePropertyChanged(() => AltLinearResolutions);
        RaisePropertyChanged(() => AltDimensionLengthDisplayInfos);
        RaisePropertyChanged(() => AltDimensionLengthDisplay);
        RaisePropertyChanged(() => AltZeroSuppressionOptions);
        RaisePropertyChanged(() => AltZeroSuppressionOption);
        RaisePropertyChanged(() => AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed);
        RaisePropertyChanged(() => DimensionAlternateResolution);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AltDimensionLengthDisplayIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateDimensionLengthDisplay);
    /// <summary>
    /// Uses ?., so a missing annotation or a varying display compares null with InchesFractional
    /// and reads true.
    /// </summary>
    public bool AltDimensionLengthDisplayCanBeZeroSuppressed => DimensionAnnotation?.AltDimensionLengthDisplay != DimensionStyle.LengthDisplay.InchesFractional;
    /// <summary>
    /// Example: alternate units on with a decimal display gives true, while units off gives false
    /// whatever the display.
    /// </summary>
    public bool AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed => AltUnitsDisplay && AltDimensionLengthDisplayCanBeZeroSuppressed;
    public double AltLengthFactor
    {
      get => DimensionAnnotation.AltLengthFactor.GetValueOrDefault(); // may be null.
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.AltLengthFactor = value;
        RaisePropertyChanged(() => AltLengthFactor);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AltLengthFactorIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateLengthFactor);
    public bool AltLengthFactorIsInvalid => DimensionAnnotation.AltLengthFactor == null;
    /// <summary>
    /// Same structure as PrimaryLinearResolutions, driven by the alternate display and alternate
    /// resolution.
    /// </summary>
    public List<string> AltLinearResolutions
    {
      get
      {
        if (DimensionAnnotation.AltDimensionLengthDisplay != null)
          return DimensionAnnotation.AltLengthResolution == null ? new List<string> { VariesString }.Concat(Names.GetLinearResolutions(DimensionAnnotation.AltDimensionLengthDisplay.Value)).ToList() : Names.GetLinearResolutions(DimensionAnnotation.AltDimensionLengthDisplay.Value).ToList();
        return new List<string>() { VariesString };
      }
    }
    public string DimensionAlternateResolution
    {
      get
      {
        if (DimensionAnnotation.AltDimensionLengthDisplay == null || DimensionAnnotation.AltLengthResolution == null) return VariesString;
        return AltLinearResolutions[DimensionAnnotation.AltLengthResolution.Value];
      }
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.AltLengthResolution != null)
          if (value == AltLinearResolutions[DimensionAnnotation.AltLengthResolution.Value])
            return;

        // Same index shift as the primary resolution: with VariesString present, the chosen
        // position minus one is stored.
        DimensionAnnotation.AltLengthResolution = AltLinearResolutions.Any(r => r == VariesString) ? AltLinearResolutions.IndexOf(value) - 1 : AltLinearResolutions.IndexOf(value);
        RaisePropertyChanged(() => AltLinearResolutions);
        RaisePropertyChanged(() => DimensionAlternateResolution);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool DimensionAlternateResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateLengthResolution);
    /// <summary>
    /// A varying roundoff reads as 0, and AltLengthRoundoffIsInvalid marks that case.
    /// </summary>
    public double AltLengthRoundoff
    {
      get => DimensionAnnotation.AltLengthRoundoff.GetValueOrDefault(); // may be null.
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.AltLengthRoundoff = value;
        RaisePropertyChanged(() => AltLengthRoundoff);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AltLengthRoundoffIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltRound);
    public bool AltLengthRoundoffIsInvalid => DimensionAnnotation.AltLengthRoundoff == null;
    /// <summary>
    /// Same rules as Prefix, for the alternate units text.
    /// </summary>
    public string AltPrefix
    {
      get => DimensionAnnotation.AltPrefix ?? VariesString;
      set
      {
        if (DimensionAnnotation.AltPrefix == value)
          return;
        if (value == VariesString) return;
        DimensionAnnotation.AltPrefix = value;
        RaisePropertyChanged(() => AltPrefix);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AltPrefixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternatePrefix);
    public bool AltPrefixIsInvalid => DimensionAnnotation.AltPrefix == null;
    /// <summary>
    /// Same rules as Suffix, for the alternate units text.
    /// </summary>
    public string AltSuffix
    {
      get => DimensionAnnotation.AltSuffix ?? VariesString;
      set
      {
        if (DimensionAnnotation.AltSuffix == value)
          return;
        if (value == VariesString) return;
        DimensionAnnotation.AltSuffix = value;
        RaisePropertyChanged(() => AltSuffix);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AltSuffixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateSuffix);
    public bool AltSuffixIsInvalid => DimensionAnnotation.AltSuffix == null;
    /// <summary>
    /// Same structure as ZeroSuppressionOptions, driven by the alternate display and alternate
    /// suppression.
    /// </summary>
    public List<string> AltZeroSuppressionOptions
    {
      get
      {
        if (DimensionAnnotation.AltDimensionLengthDisplay != null)
          return DimensionAnnotation.AltZeroSuppression == null ? new List<string> { VariesString }.Concat(Names.GetZeroSuppressionOptions(DimensionAnnotation.AltDimensionLengthDisplay.Value).Values).ToList() : Names.GetZeroSuppressionOptions(DimensionAnnotation.AltDimensionLengthDisplay.Value).Values.ToList();
        return new List<string>() { VariesString };
      }
    }
    /// <summary>
    /// Same lookup and fallbacks as ZeroSuppressionOption, with the alternate fields and their own
    /// localized fallback text.
    /// </summary>
    public string AltZeroSuppressionOption
    {
      get => DimensionAnnotation.AltZeroSuppression != null ? ((DimensionAnnotation.AltDimensionLengthDisplay != null) ? Names.GetZeroSuppressionOptions(DimensionAnnotation.AltDimensionLengthDisplay.Value).Where(i => i.Key == DimensionAnnotation.AltZeroSuppression.Value).FirstOrDefault().Value ?? Localization.LocalizeString("No zero suppression", 428) : VariesString) : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.AltDimensionLengthDisplay == null) return;
        DimensionAnnotation.AltZeroSuppression = Functions.ZeroSuppressionNameToEnum(value);
        RaisePropertyChanged(() => AltZeroSuppressionOption);
        RaisePropertyChanged(() => AltZeroSuppressionOptions);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AltZeroSuppressionOptionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltZeroSuppress);
    public bool AltZeroSuppressionOptionIsInvalid => DimensionAnnotation.AltZeroSuppression == null;
    /// <summary>
    /// Places the alternate value below the line. A change affects the rendered text, so that is
    /// raised too.
    /// </summary>
    public bool AlternateBelowLine
    {
      get => DimensionAnnotation.AlternateBelowLine;
      set
      {
        if (DimensionAnnotation == null) return;
        DimensionAnnotation.AlternateBelowLine = value;
        RaisePropertyChanged(() => AlternateBelowLine);
        RaisePropertyChanged(() => RenderedTextFormula);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AlternateBelowLineIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltBelow);
    /// <summary>
    /// True if any primary length-unit setting is overridden, including the display from the base
    /// view model.
    /// </summary>
    public bool LengthUnitsIsOverridden => PrimaryDimensionLengthDisplayIsOverridden || DimensionPrimaryResolutionIsOverridden || LengthFactorIsOverridden || LengthRoundoffIsOverridden || PrefixIsOverridden || SuffixIsOverridden || ZeroSuppressionOptionIsOverridden;
    public bool AltLengthUnitsIsOverridden => AltUnitsDisplayIsOverridden || AltDimensionLengthDisplayIsOverridden || DimensionAlternateResolutionIsOverridden || AltLengthFactorIsOverridden || AltLengthRoundoffIsOverridden || AltPrefixIsOverridden || AltSuffixIsOverridden || AltZeroSuppressionOptionIsOverridden || AlternateBelowLineIsOverridden;
    #endregion properties - alternate display

    #region tolerance parameters
    /// <summary>
    /// A new ToleranceFormatDict is created on each read. Its values appear in dictionary order,
    /// led by VariesString when the format varies.
    /// </summary>
    public List<string> ToleranceFormatNames
    {
      get
      {
        if (DimensionAnnotation.ToleranceFormat == null)
          return new List<string> { VariesString }.Concat(new ToleranceFormatDict().Values).ToList();
        return new ToleranceFormatDict().Values.ToList();
      }
    }
    /// <summary>
    /// Maps through the static ToleranceFormatDict.Formats. The setter's Single throws for text
    /// that matches no format.
    /// </summary>
    public string ToleranceFormat
    {
      get => DimensionAnnotation.ToleranceFormat != null ? 
        ToleranceFormatDict.Formats[DimensionAnnotation.ToleranceFormat.Value] : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.ToleranceFormat != null)
          if (value == ToleranceFormatDict.Formats[DimensionAnnotation.ToleranceFormat.Value])
            return; // avoid unnecessary changes
        DimensionAnnotation.ToleranceFormat = (from kvp in ToleranceFormatDict.Formats where kvp.Value == value select kvp.Key).Single();
        RaisePropertyChanged(() => ToleranceFormat);
        // Both tolerance enable flags depend on the format, so they are raised with it.
        RaisePropertyChanged(() => IsToleranceDefined);
        RaisePropertyChanged(() => IsToleranceDefinedAndIsNotSymmetrical);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ToleranceFormatIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceFormat);
    public bool ToleranceFormatIsInvalid => DimensionAnnotation.ToleranceFormat == null;
    /// <summary>
    /// Example: Symmetrical with a millimeter display gives true. Any format with fractional inches
    /// gives false. A varying format counts as None and also gives false.
    /// </summary>
    public bool IsToleranceDefined => (DimensionAnnotation.ToleranceFormat ?? DimensionStyle.ToleranceDisplayFormat.None) != DimensionStyle.ToleranceDisplayFormat.None && PrimaryDimensionLengthDisplayIsDecimal;
    /// <summary>
    /// True for a defined tolerance whose format is anything except Symmetrical. A varying format
    /// again counts as None.
    /// </summary>
    public bool IsToleranceDefinedAndIsNotSymmetrical => IsToleranceDefined && (DimensionAnnotation.ToleranceFormat ?? DimensionStyle.ToleranceDisplayFormat.None) != DimensionStyle.ToleranceDisplayFormat.Symmetrical;
    /// <summary>
    /// The argument is used only for its null state: null returns the list with VariesString first,
    /// and any value returns the plain list. Both lists come from millimeter resolutions whatever
    /// the display unit, and both are cached.
    /// </summary>
    public List<string> ToleranceResolutions(int? tr)
    {
      if (m_tolerance_resolutions == null)
        m_tolerance_resolutions = Names.GetLinearResolutions(DimensionStyle.LengthDisplay.Millmeters).ToList();
      if (tr != null)
        return m_tolerance_resolutions;
      else
      {
        if (m_tolerance_resolutions_with_varies == null)
          m_tolerance_resolutions_with_varies = Enumerable.Repeat(VariesString, 1).Concat(m_tolerance_resolutions).ToList();
        return m_tolerance_resolutions_with_varies;
      }
    }
    /// <summary>
    /// The shape of the list follows whether the primary tolerance resolution varies.
    /// </summary>
    public List<string> ToleranceLinearResolutions => ToleranceResolutions(DimensionAnnotation.ToleranceResolution);
    public List<string> AltToleranceLinearResolutions => ToleranceResolutions(DimensionAnnotation.AltToleranceResolution);
    /// <summary>
    /// A known resolution indexes the list without VariesString, which matches how the setter
    /// stores the position.
    /// </summary>
    public string ToleranceResolution
    {
      get => DimensionAnnotation.ToleranceResolution != null ? 
        ToleranceLinearResolutions[DimensionAnnotation.ToleranceResolution.Value] 
        : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.ToleranceResolution != null)
          if (value == ToleranceLinearResolutions[DimensionAnnotation.ToleranceResolution.Value])
            return;
        // The stored value is the position in the resolution list without the varies entry, or -1
        // when the text is not found.
        DimensionAnnotation.ToleranceResolution = ToleranceResolutions(0).FindIndex(s => s == value);
        RaisePropertyChanged(() => ToleranceResolution);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ToleranceResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceResolution);
    public bool ToleranceResolutionIsInvalid => DimensionAnnotation.ToleranceResolution == null;
    /// <summary>
    /// Same mapping as ToleranceResolution, but driven by the alternate tolerance resolution. It
    /// shares the same cached text lists.
    /// </summary>
    public string AltToleranceResolution
    {
      get => DimensionAnnotation.AltToleranceResolution != null ?
        AltToleranceLinearResolutions[DimensionAnnotation.AltToleranceResolution.Value]
        : VariesString;
      set
      {
        if (value == null) return;
        if (value == VariesString) return;
        if (DimensionAnnotation.AltToleranceResolution != null)
          if (value == AltToleranceLinearResolutions[DimensionAnnotation.AltToleranceResolution.Value])
            return;
        // Same as the primary tolerance: the position in the list without varies, or -1 for unknown text.
        DimensionAnnotation.AltToleranceResolution = ToleranceResolutions(0).FindIndex(s => s == value);
        RaisePropertyChanged(() => AltToleranceResolution);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool AltToleranceResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltToleranceResolution);
    public bool AltToleranceResolutionIsInvalid => DimensionAnnotation.AltToleranceResolution == null;
    /// <summary>
    /// A null value or a missing annotation reads as 0.0. Changes within RhinoMath.ZeroTolerance of
    /// that reading are dropped.
    /// </summary>
    public double ToleranceUpperValue
    {
      get => DimensionAnnotation?.ToleranceUpperValue ?? 0.0;
      set
      {
        if (RhinoMath.EpsilonEquals(value, ToleranceUpperValue, RhinoMath.ZeroTolerance)) return;
        DimensionAnnotation.ToleranceUpperValue = value;
        RaisePropertyChanged(() => ToleranceUpperValue);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ToleranceUpperValueIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceUpperValue);
    public bool ToleranceUpperValueIsInvalid => DimensionAnnotation.ToleranceUpperValue == null;
    /// <summary>
    /// A varying value reads as 0. The setter compares against that reading within
    /// RhinoMath.ZeroTolerance before writing.
    /// </summary>
    public double ToleranceLowerValue
    {
      get => DimensionAnnotation.ToleranceLowerValue.GetValueOrDefault();
      set
      {
        if (RhinoMath.EpsilonEquals(value, ToleranceLowerValue, RhinoMath.ZeroTolerance)) return;
        DimensionAnnotation.ToleranceLowerValue = value;
        RaisePropertyChanged(() => ToleranceLowerValue);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ToleranceLowerValueIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceLowerValue);
    public bool ToleranceLowerValueIsInvalid => DimensionAnnotation.ToleranceLowerValue == null;
    /// <summary>
    /// Same reading and comparison rules as ToleranceLowerValue, for the scale of the tolerance
    /// text height.
    /// </summary>
    public double ToleranceHeightScale
    {
      get => DimensionAnnotation.ToleranceHeightScale.GetValueOrDefault();
      set
      {
        if (RhinoMath.EpsilonEquals(value, ToleranceHeightScale, RhinoMath.ZeroTolerance)) return;
        DimensionAnnotation.ToleranceHeightScale = value;
        RaisePropertyChanged(() => ToleranceHeightScale);
        RaiseAllOverriddenAndInvalid();
      }
    }
    public bool ToleranceHeightScaleIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceHeightScale);
    public bool ToleranceHeightScaleIsInvalid => DimensionAnnotation.ToleranceHeightScale == null;
    /// <summary>
    /// True if any tolerance field, primary or alternate, is overridden.
    /// </summary>
    public bool ToleranceIsOverridden => ToleranceFormatIsOverridden || ToleranceResolutionIsOverridden || AltToleranceResolutionIsOverridden || ToleranceUpperValueIsOverridden || ToleranceLowerValueIsOverridden || ToleranceHeightScaleIsOverridden;
    #endregion tolerance parameters

    #region status
    /// <summary>
    /// Virtual, so that derived view models can add their own groups to the overall indicator.
    /// </summary>
    public virtual bool AtLeastOneIsOverridden => DimensionLinesIsOverridden || ArrowsIsOverridden || LengthUnitsIsOverridden || ToleranceIsOverridden;
    #endregion status

    /// <summary>
    /// Null when the annotation is not a DimensionAnnotationObjects. Otherwise a new array is built
    /// on each read.
    /// </summary>
    public Rhino.DocObjects.DimensionObject[] DimensionObjects => (DimensionAnnotation as DimensionAnnotationObjects)?.DimensionObjects.ToArray();

    /// <summary>
    /// Called at the end of the setters above. It raises the overridden and invalid flags of every
    /// group, ending with IsStyleOverride. Derived classes can override it to add their own flags.
    /// </summary>
    protected virtual void RaiseAllOverriddenAndInvalid()
    {
      RaisePropertyChanged(() => DimensionLinesIsOverridden);

      RaisePropertyChanged(() => HorizontalToViewIsOverridden);
      RaisePropertyChanged(() => DimensionTextIsOverridden);
      
      RaisePropertyChanged(() => DimensionLineExtensionIsOverridden);
      RaisePropertyChanged(() => DimensionLineExtensionIsInvalid);
      RaisePropertyChanged(() => ExtensionLineExtensionIsOverridden);
      RaisePropertyChanged(() => ExtensionLineExtensionIsInvalid);
      RaisePropertyChanged(() => ExtensionLineOffsetIsOverridden);
      RaisePropertyChanged(() => ExtensionLineOffsetIsInvalid);
      RaisePropertyChanged(() => FixedLengthExtensionIsOverridden);
      RaisePropertyChanged(() => FixedLengthExtensionIsInvalid);
      RaisePropertyChanged(() => CentermarkSizeIsOverridden);
      RaisePropertyChanged(() => CentermarkSizeIsInvalid);
      RaisePropertyChanged(() => CentermarkStyleIsOverridden);
      RaisePropertyChanged(() => CentermarkStyleIsInvalid);
      RaisePropertyChanged(() => SuppressExtension1IsOverridden);
      RaisePropertyChanged(() => SuppressExtension2IsOverridden);

      RaisePropertyChanged(() => ArrowSizeIsOverridden);
      RaisePropertyChanged(() => ArrowSizeIsInvalid);
      RaisePropertyChanged(() => ArrowheadType1IsOverridden);
      RaisePropertyChanged(() => ArrowheadType1IsInvalid);
      RaisePropertyChanged(() => ArrowheadType2IsOverridden);
      RaisePropertyChanged(() => ArrowheadType2IsInvalid);
      RaisePropertyChanged(() => UserArrow1IsOverridden);
      RaisePropertyChanged(() => UserArrow2IsOverridden);

      RaisePropertyChanged(() => ArrowsIsOverridden);

      RaisePropertyChanged(() => IsForceTextPositionOverridden);
      RaisePropertyChanged(() => IsForceArrowPositionOverridden);
      RaisePropertyChanged(() => IsForceDimensionLineBetweenExtensionLinesOverridden);

      RaisePropertyChanged(() => PrimaryDimensionLengthDisplayIsOverridden);
      RaisePropertyChanged(() => DimensionPrimaryResolutionIsOverridden);
      RaisePropertyChanged(() => LengthFactorIsOverridden);
      RaisePropertyChanged(() => LengthFactorIsInvalid);
      RaisePropertyChanged(() => LengthRoundoffIsOverridden);
      RaisePropertyChanged(() => LengthRoundoffIsInvalid);
      RaisePropertyChanged(() => PrefixIsOverridden);
      RaisePropertyChanged(() => PrefixIsInvalid);
      RaisePropertyChanged(() => SuffixIsOverridden);
      RaisePropertyChanged(() => SuffixIsInvalid);
      RaisePropertyChanged(() => ZeroSuppressionOptionIsOverridden);
      RaisePropertyChanged(() => ZeroSuppressionOptionIsInvalid);
      RaisePropertyChanged(() => LengthUnitsIsOverridden);

      RaisePropertyChanged(() => AltLengthUnitsIsOverridden);
      RaisePropertyChanged(() => AltUnitsDisplayIsOverridden);
      RaisePropertyChanged(() => AltDimensionLengthDisplayIsOverridden);
      RaisePropertyChanged(() => DimensionAlternateResolutionIsOverridden);
      RaisePropertyChanged(() => AltLengthFactorIsOverridden);
      RaisePropertyChanged(() => AltLengthFactorIsInvalid);
      RaisePropertyChanged(() => AltLengthRoundoffIsOverridden);
      RaisePropertyChanged(() => AltLengthRoundoffIsInvalid);
      RaisePropertyChanged(() => AltPrefixIsOverridden);
      RaisePropertyChanged(() => AltPrefixIsInvalid);
      RaisePropertyChanged(() => AltSuffixIsOverridden);
      RaisePropertyChanged(() => AltSuffixIsInvalid);
      RaisePropertyChanged(() => AltZeroSuppressionOptionIsOverridden);
      RaisePropertyChanged(() => AltZeroSuppressionOptionIsInvalid);
      RaisePropertyChanged(() => AlternateBelowLineIsOverridden);

      RaisePropertyChanged(() => ToleranceFormatIsOverridden);
      RaisePropertyChanged(() => ToleranceFormatIsInvalid);
      RaisePropertyChanged(() => ToleranceResolutionIsOverridden);
      RaisePropertyChanged(() => ToleranceResolutionIsInvalid);
      RaisePropertyChanged(() => AltToleranceResolutionIsOverridden);
      RaisePropertyChanged(() => AltToleranceResolutionIsInvalid);
      RaisePropertyChanged(() => ToleranceUpperValueIsOverridden);
      RaisePropertyChanged(() => ToleranceUpperValueIsInvalid);
      RaisePropertyChanged(() => ToleranceLowerValueIsOverridden);
      RaisePropertyChanged(() => ToleranceLowerValueIsInvalid);
      RaisePropertyChanged(() => ToleranceHeightScaleIsOverridden);
      RaisePropertyChanged(() => ToleranceHeightScaleIsInvalid);
      RaisePropertyChanged(() => ToleranceIsOverridden);

      RaisePropertyChanged(() => AtLeastOneIsOverridden);

      RaisePropertyChanged(() => IsStyleOverride);
    }

    /// <summary>
    /// The as-cast is evaluated on every access and gives null when the base annotation does not
    /// implement IDimension.
    /// </summary>
    IDimension DimensionAnnotation => Annotation as IDimension;

    /// <summary>
    /// After the base restores the uncommitted values, the rendered text is raised again because it
    /// is computed from those values.
    /// </summary>
    public override void CancelPreviewAndDiscardUncommittedChanges()
    {
      base.CancelPreviewAndDiscardUncommittedChanges();
      RaisePropertyChanged(() => RenderedTextFormula);
    }
    /// <summary>
    /// Assembly passed to Localization.LocalizeString for the center mark descriptions.
    /// </summary>
    static System.Reflection.Assembly g_asm = Rhino.UI.Runtime.Utilities.Assembly;
  }
}
