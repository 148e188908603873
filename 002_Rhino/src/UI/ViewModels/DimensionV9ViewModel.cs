/*
 * Presents the dimension settings of one or more annotations as bindable strings, numbers and
 * flags, reading and writing them through DimensionAnnotation, the base annotation cast to
 * IDimension. A null setting read from the annotation is shown as
 * AnnotationV9ViewModel.VariesString, and that string is put first in the matching option list;
 * every string setter ignores it, so choosing it never writes anything. Enum settings are turned
 * into localized display strings and back through lookup dictionaries, and resolution settings
 * through list indexes that step past the varies entry when it is present. Most setters write the
 * annotation, raise change notifications for themselves and for the properties that depend on
 * them, and then call RaiseAllOverriddenAndInvalid. That method refreshes the overridden flags,
 * which come from IsFieldOverridden, and the invalid flags, which are null checks.
 * SyncPropertiesWithAnnotationStyle re-raises every value when the style behind the annotation
 * changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.UI.Annotations;
using sd = System.Drawing;
using static Rhino.UI.Annotations.Functions;
using System.Linq.Expressions;
using System.Collections.ObjectModel;

namespace Rhino.UI.ViewModels
{
    /// <summary>
    /// Holds the properties shared by dimension view models. When the cast in DimensionAnnotation
    /// fails, the property is null, and most setters return early in that case. Option dictionaries
    /// and resolution lists are filled lazily by their list getters and then kept for the life of
    /// the instance.
    /// </summary>
    internal abstract class DimensionV9ViewModel : AnnotationV9ViewModel
    {
        /// <summary>
        /// Assembly passed to the localization lookups in CentermarkStyleDescriptions, held once
        /// for all instances.
        /// </summary>
        static System.Reflection.Assembly g_asm = Runtime.Utilities.Assembly;
        readonly string MODEL = " (" + Localization.LocalizeString("model", 129) + ")";

        /// <summary>
        /// Arrow-fit descriptions, filled on the first read of ForceArrowPositions.
        /// ForceArrowPosition and its setter index this dictionary, so they rely on that list
        /// getter having run first.
        /// </summary>
        Dictionary<DimensionStyle.ArrowFit, string> m_force_arrow_descriptions;
        /// <summary>
        /// Text-fit descriptions, filled on the first read of ForceTextPositions. ForceTextPosition
        /// relies on that read in the same way the arrow-fit property does.
        /// </summary>
        Dictionary<DimensionStyle.TextFit, string> m_force_text_descriptions;
        /// <summary>
        /// Holds only the Aligned and Horizontal leader-content styles, built on the first read of
        /// TextAngleTypes. TextAngleType indexes this dictionary and depends on that read.
        /// </summary>
        Dictionary<DimensionStyle.LeaderContentAngleStyle, string> m_text_angle_types;
        /// <summary>
        /// Passed unchanged to Functions.ArrowListItems every time Arrow1ListItems or
        /// Arrow2ListItems is built.
        /// </summary>
        List<ArrowImageListItem> m_arrowListItems;

        /// <summary>
        /// When true, the next ArrowheadType1 assignment that gets past the setter's guards also
        /// copies the new arrow to ArrowheadType2, and then resets this flag to false. Only one
        /// change is copied per time the flag is set.
        /// </summary>
        public bool UserChangedArrowhead1;
        /// <summary>
        /// Names for the text locations, keyed by enum value. TextLocations leaves BelowDimLine out
        /// of the offered names, but the TextLocation getter still maps every key.
        /// </summary>
        Dictionary<DimensionStyle.TextLocation, string> m_text_locations = TextLocationDict.Location;
        /// <summary>
        /// Millimetre resolution strings, cached by the first ToleranceResolutions call. A second
        /// cached copy has the varies entry in front. Both copies are reused for every later call
        /// on this instance.
        /// </summary>
        List<string> m_tolerance_resolutions;
        List<string> m_tolerance_resolutions_with_varies;

        /// <summary>
        /// Passes the runtime serial number, the annotation objects and the mode (Cep.Edit by
        /// default) to the base constructor. No state here is set until a property getter first
        /// needs it.
        /// </summary>
        protected DimensionV9ViewModel(uint argsRuntimeSerialNumber, DimensionAnnotationObjects dimAnnObjs, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, dimAnnObjs, cep)
        {
        }

        /// <summary>
        /// Rebuilds TextFormula from the edited text runs. Normal runs add their text, and a
        /// stacked normal run is wrapped in [[ and ]]. Each wrapping-newline, non-wrapping-newline
        /// or paragraph-start run adds one newline. Runs of any other type add nothing to the
        /// formula.
        /// </summary>
        protected override void OnTextRunsSet(List<TextRun> runs)
        {
            // There is nothing to write into when the annotation is not an IDimension.
            if (DimensionAnnotation == null)
                return;

            var runs_text = new System.Text.StringBuilder();
            foreach (var run in runs)
            {
                if (run.RunType == TextRunType.Normal)
                {
                    if (run.IsStacked())
                        runs_text.Append("[[").Append(run.Text).Append("]]");
                    else
                        runs_text.Append(run.Text);
                }
                else if (run.RunType == TextRunType.WrappingNewLine || run.RunType == TextRunType.NonwrappingNewLine || run.RunType == TextRunType.ParagraphStart)
                {
                    runs_text.Append('\n');
                }
            }

            // Example: the runs Normal "A", ParagraphStart, Normal "B", ParagraphStart build
            // "A\nB\n". Because the last run is a paragraph start, one character is cut, which
            // leaves "A\nB". The Count check keeps Last() from throwing on an empty list, and the
            // Length check keeps the length from going below zero.
            if (runs.Count > 0 && runs.Last().RunType == TextRunType.ParagraphStart && runs_text.Length > 0)
                runs_text.Length -= 1; // Remove last unnecessary newline

            // The rendered formula and its null flag are read from TextFormula, so both are raised
            // after the write.
            DimensionAnnotation.TextFormula = runs_text.ToString();
            RaisePropertyChanged(() => RenderedTextFormula);
            RaisePropertyChanged(() => RenderedTextFormulaIsNull);
        }

        /// <summary>
        /// Runs after the base refresh and raises a change for every dimension value and option
        /// list. The groups are text, lines, arrows, fit, primary units, alternate units and
        /// tolerance. It ends with RaiseAllOverriddenAndInvalid, so the overridden and invalid
        /// flags are read again against the new values.
        /// </summary>
        public override void SyncPropertiesWithAnnotationStyle()
        {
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
            RaisePropertyChanged(() => SuppressDimLine1);
            RaisePropertyChanged(() => SuppressDimLine2);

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
            if(!discardingOverrides)
                RaisePropertyChanged(() => DimensionLengthDisplayInfos); // RaiseAllOverriddenAndInvalid will take care of this
            RaisePropertyChanged(()=>PrimaryDimensionLengthDisplay);
            RaisePropertyChanged(()=>PrimaryDimensionStyleDisplayCanBeZeroSuppressed);

            RaisePropertyChanged(() => LengthFactor);
            RaisePropertyChanged(()=>LengthRoundoff);
            RaisePropertyChanged(()=>Prefix);
            RaisePropertyChanged(()=>Suffix);
            RaisePropertyChanged(()=>ZeroSuppressionOption);

            RaisePropertyChanged(()=>AltUnitsDisplay);
            RaisePropertyChanged(() => AltLinearResolutions); 
            RaisePropertyChanged(() => DimensionAlternateResolution);
            if(!discardingOverrides)
                RaisePropertyChanged(() => AltDimensionLengthDisplayInfos); // RaiseAllOverriddenAndInvalid will take care of this
            RaisePropertyChanged(()=>AltDimensionLengthDisplay);
            RaisePropertyChanged(()=>AltDimensionLengthDisplayCanBeZeroSuppressed);
            RaisePropertyChanged(()=>AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed);

            RaisePropertyChanged(()=>AltLengthFactor);
            RaisePropertyChanged(()=>AltLengthRoundoff);
            RaisePropertyChanged(()=>AltPrefix);
            RaisePropertyChanged(()=>AltSuffix);
            RaisePropertyChanged(()=>AltZeroSuppressionOption);

            RaisePropertyChanged(()=>ToleranceFormat);
            RaisePropertyChanged(()=>ToleranceResolution);
            RaisePropertyChanged(()=>AltToleranceResolution);
            RaisePropertyChanged(()=>ToleranceUpperValue);
            RaisePropertyChanged(()=>ToleranceLowerValue);
            RaisePropertyChanged(()=>ToleranceHeightScale);

            RaiseAllOverriddenAndInvalid();
        }

        /// <summary>
        /// Raises only the IsOverridden flags, which include the section group flags and
        /// AtLeastOneIsOverridden. Unlike RaiseAllOverriddenAndInvalid, it raises no IsInvalid flag
        /// and does not raise IsStyleOverride.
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
            RaisePropertyChanged(() => SuppressDimLine1IsOverridden);
            RaisePropertyChanged(() => SuppressDimLine2IsOverridden);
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

        // All
        public string PlainUserText => DimensionAnnotation.PlainUserText;
        public string RenderedPlainText => DimensionAnnotation.PlainText;
        public string RenderedTextFormula => DimensionAnnotation.RenderedTextFormula;
        /// <summary>
        /// Lets a binding tell a rendered formula that does not exist apart from one that is an
        /// empty string.
        /// </summary>
        public bool RenderedTextFormulaIsNull => (DimensionAnnotation.RenderedTextFormula == null);

        /// <summary>
        /// The editable text formula. A null formula is shown as "&lt;&gt;" when any selected
        /// dimension contains the formula marker, and also when there is no IDimension, because the
        /// ?? true fallback then applies. Otherwise a null formula is shown as an empty string.
        /// </summary>
        public string TextString
        {
            get
            {
                var text = DimensionAnnotation?.TextFormula; 

                if (text == null)
                {
                    if (DimensionAnnotation?.AnyContainsTextFormulaMarker ?? true)
                        text = "<>";
                    else
                        return string.Empty;
                }

                return text;
            }
            set
            {
                // Skips the write in three cases: there is no dimension, the value is the varies
                // string, or the value matches the current formula under an ordinal,
                // case-sensitive comparison.
                if (DimensionAnnotation == null || value == AnnotationV9ViewModel.VariesString || string.CompareOrdinal(DimensionAnnotation.TextFormula, value) == 0)
                    return;

                var font = RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic);
                // For an engraving or single-stroke font, the font is applied directly and the
                // incoming value is replaced by RTF generated from PlainText. The stored formula
                // is then that RTF, not the string the caller passed.
                if (font.IsEngravingFont || font.IsSingleStrokeFont)
                {
                    DimensionAnnotation.SetFontDirect(font, false);
                    value = AnnotationBase.PlainTextToRtf(PlainText); // sync text string with fonts
                }

                DimensionAnnotation.TextFormula = value;
                RaisePropertyChanged(() => TextString);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaisePropertyChanged(() => RenderedTextFormulaIsNull);
                // Unlike the other setters, this one does not call RaiseAllOverriddenAndInvalid;
                // it raises the can-be-edited notifications instead.
                RaisePropertiesCanBeEdited();
            }
        }

        /// <summary>
        /// Also true when there is no IDimension, because the null-conditional read gives null.
        /// </summary>
        public override bool TextStringIsNull => DimensionAnnotation?.TextFormula == null;

        /// <remarks>
        /// If this returns <c>null</c>, the set/get methods for <see cref="ViewModels.AnnotationV9ViewModel.TextString"/>
        /// will take care of setting the <see cref="DocObjects.Dimension.TextFormula"/>
        /// when this object is in a special state controlled by <see cref="DocObjects.Dimension.AnyContainsTextFormulaMarker"/>.
        /// </remarks>
        protected override string GetEditorText()
        {
            return null;
        }
        /// <summary>
        /// The text placed in the editor when it gains focus. It is the "&lt;&gt;" marker under the
        /// same condition TextString uses for a null formula, and null otherwise.
        /// </summary>
        internal override string GetEditorTextOnFocus()
        {
            if (DimensionAnnotation?.AnyContainsTextFormulaMarker ?? true)
                return "<>";
            return null;
        }

        // All
        public IEnumerable<string> ForceArrowPositions
        {
            get
            {
                if (m_force_arrow_descriptions == null)
                    m_force_arrow_descriptions = Names.ForceArrowDescriptions;

                // When the arrow fit is null, the varies string is offered first, so the list
                // holds one more entry than the dictionary.
                if (DimensionAnnotation?.ForceArrowPosition == null)
                    return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(m_force_arrow_descriptions.Select(kvp => kvp.Value));

                return m_force_arrow_descriptions.Select(kvp => kvp.Value);
            }
        }
        public string ForceArrowPosition
        {
            get
            {
                // Maps the stored enum value to its description; a null value reads as the varies
                // string.
                if (DimensionAnnotation.ForceArrowPosition != null)
                    return m_force_arrow_descriptions[DimensionAnnotation.ForceArrowPosition.Value];

                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                // Choosing the description already shown does nothing, so no notifications fire.
                if (DimensionAnnotation?.ForceArrowPosition != null && value == m_force_arrow_descriptions[DimensionAnnotation.ForceArrowPosition.Value])
                    return;

                // Single needs exactly one description equal to value. A string that is absent
                // from the dictionary, or shared by two keys, throws InvalidOperationException.
                DimensionAnnotation.ForceArrowPosition = m_force_arrow_descriptions.Single(kvp => kvp.Value == value).Key;
                RaisePropertyChanged(() => ForceArrowPosition);
                // The option list is raised as well, because once a value is set the varies entry
                // drops out of it.
                RaisePropertyChanged(() => ForceArrowPositions);
                RaisePropertyChanged(() => IsForceArrowPositionOverridden);
                RaiseAllOverriddenAndInvalid();
            }
        }
        /// <summary>
        /// Reads the override state of the ArrowFit style field, which is the field behind
        /// ForceArrowPosition.
        /// </summary>
        public bool IsForceArrowPositionOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.ArrowFit);

        /// <summary>
        /// This setter has no change check: every assignment, even of the current value, writes the
        /// annotation and raises notifications. The other flag setters in this class follow the
        /// same pattern.
        /// </summary>
        public bool ForceDimensionLineBetweenExtensionLines
        {
            get { return DimensionAnnotation.ForceDimensionLineBetweenExtensionLines; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.ForceDimensionLineBetweenExtensionLines = value;
                RaisePropertyChanged(() => ForceDimensionLineBetweenExtensionLines);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool IsForceDimensionLineBetweenExtensionLinesOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.ForceDimLine);

        public IEnumerable<string> ForceTextPositions
        {
            get
            {
                if (m_force_text_descriptions == null)
                    m_force_text_descriptions = Names.ForceTextDescriptions;

                // When the text fit is null, the varies string goes first, as in
                // ForceArrowPositions.
                if (DimensionAnnotation?.ForceTextPosition == null)
                    return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(m_force_text_descriptions.Select(kvp => kvp.Value));

                return m_force_text_descriptions.Select(kvp => kvp.Value);
            }
        }
        public string ForceTextPosition
        {
            get
            {
                if (DimensionAnnotation.ForceTextPosition != null)
                    return m_force_text_descriptions[DimensionAnnotation.ForceTextPosition.Value];

                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation?.ForceTextPosition != null && value == m_force_text_descriptions[DimensionAnnotation.ForceTextPosition.Value])
                    return;

                // Uses the same lookup as ForceArrowPosition: exactly one description must match
                // value, or Single throws.
                DimensionAnnotation.ForceTextPosition = m_force_text_descriptions.Single(kvpm => kvpm.Value == value).Key;
                RaisePropertyChanged(() => ForceTextPosition);
                RaisePropertyChanged(() => ForceTextPositions);
                RaisePropertyChanged(() => IsForceTextPositionOverridden);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool IsForceTextPositionOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.TextFit);

        /// <summary>
        /// True only for InView; InPlane, any other orientation, and a null orientation all read as
        /// false.
        /// </summary>
        public bool HorizontalToView
        {
            get { return DimensionAnnotation?.TextOrientation == TextOrientation.InView; }
            set 
            {
                if (DimensionAnnotation == null)
                    return;

                // true maps to InView and false maps to InPlane; an orientation that is already
                // stored returns early.
                var state = value ? TextOrientation.InView : TextOrientation.InPlane;
                if (DimensionAnnotation.TextOrientation == state)
                    return;

                DimensionAnnotation.TextOrientation = state;
                RaisePropertyChanged(() => HorizontalToView);
                // TextLocationAndTextAngleTypeTakeEffect is computed from the orientation, so it
                // is raised together with this property.
                RaisePropertyChanged(() => TextLocationAndTextAngleTypeTakeEffect);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public virtual bool HorizontalToViewIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimTextOrientation);

        /// <summary>
        /// True only when the orientation is known and is not InView. HorizontalToView also reads
        /// false for a null orientation, so the explicit null check is what keeps a varying
        /// orientation from counting as in-plane.
        /// </summary>
        public bool TextLocationAndTextAngleTypeTakeEffect => DimensionAnnotation.TextOrientation != null && HorizontalToView == false;

        /// <summary>
        /// Offers every text location except BelowDimLine. The varies string goes in front when the
        /// location is null or there is no IDimension.
        /// </summary>
        public IEnumerable<string> TextLocations => (DimensionAnnotation?.TextLocation==null ? Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1) : Enumerable.Empty<string>())
            .Concat(m_text_locations.Where(kvp => kvp.Key != DimensionStyle.TextLocation.BelowDimLine).Select(kvp => kvp.Value)
        );
        public string TextLocation
        {
            get
            {
                if (DimensionAnnotation.TextLocation != null)
                    return m_text_locations[DimensionAnnotation.TextLocation.Value];

                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation?.TextLocation != null && value ==  m_text_locations[DimensionAnnotation.TextLocation.Value])
                    return;

                // Exactly one location name must match value. TextAngleType is raised here and the
                // TextAngleType setter raises TextLocation, so a change to either one refreshes
                // both.
                DimensionAnnotation.TextLocation = m_text_locations.Single(kvp => kvp.Value == value).Key;
                RaisePropertyChanged(()=>TextLocation);
                RaisePropertyChanged(()=>TextLocations);
                RaisePropertyChanged(()=>TextAngleType);
                RaiseAllOverriddenAndInvalid();
            }
        }

        public IEnumerable<string> TextAngleTypes
        {
            get
            {
                // Cached after the first read; later reads only add or leave out the varies entry.
                if (m_text_angle_types == null)
                {
                    m_text_angle_types =
                        Names.LeaderContentAlignmentDescriptions.Where(kvp => kvp.Key == DimensionStyle.LeaderContentAngleStyle.Aligned || kvp.Key == DimensionStyle.LeaderContentAngleStyle.Horizontal).ToDictionary(kvp => kvp.Key, kvp => kvp.Value); //Only these two apply to dimensions
                }

                return (DimensionAnnotation?.TextAngleType == null ? Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1) : Enumerable.Empty<string>()).Concat(m_text_angle_types.Select(kvp => kvp.Value));
            }
        }

        public string TextAngleType
        {
            get
            {
                // Maps the stored style through the filtered dictionary; a null style reads as the
                // varies string.
                if (DimensionAnnotation.TextAngleType != null)
                    return m_text_angle_types[DimensionAnnotation.TextAngleType.Value];
                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation?.TextAngleType != null && value == m_text_angle_types[DimensionAnnotation.TextAngleType.Value])
                    return;

                // Single looks only through the two filtered entries. TextLocation is raised back,
                // mirroring the TextLocation setter.
                DimensionAnnotation.TextAngleType = m_text_angle_types.Single(kvp => kvp.Value == value).Key;
                RaisePropertyChanged(() => TextAngleType);
                RaisePropertyChanged(() => TextAngleTypes);
                RaisePropertyChanged(() => TextLocation);
                RaiseAllOverriddenAndInvalid();
            }
        }

        // All
        public virtual bool DimensionTextIsOverridden => HorizontalToViewIsOverridden || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimTextLocation) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimTextAngleStyle);

        /// <summary>
        /// A null value reads as 0 here. DimensionLineExtensionIsInvalid reports the null
        /// separately, and the other double settings below follow the same pairing.
        /// </summary>
        public double DimensionLineExtension
        {
            get { return DimensionAnnotation.DimensionLineExtension ?? 0; }
            set
            {
                // Writes without comparing against the current value, unlike ArrowSize and the
                // tolerance values.
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.DimensionLineExtension = value;
                RaisePropertyChanged(() => DimensionLineExtension);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool DimensionLineExtensionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.DimensionLineExtension);
        public bool DimensionLineExtensionIsInvalid => DimensionAnnotation.DimensionLineExtension == null;

        public double ExtensionLineExtension
        {
            get { return DimensionAnnotation.ExtensionLineExtension ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.ExtensionLineExtension = value;
                RaisePropertyChanged(() => ExtensionLineExtension);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ExtensionLineExtensionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ExtensionLineExtension);
        public bool ExtensionLineExtensionIsInvalid => DimensionAnnotation.ExtensionLineExtension == null;

        public double ExtensionLineOffset
        {
            get { return DimensionAnnotation.ExtensionLineOffset ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.ExtensionLineOffset = value;
                RaisePropertyChanged(() => ExtensionLineOffset);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ExtensionLineOffsetIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ExtensionLineOffset);
        public bool ExtensionLineOffsetIsInvalid => DimensionAnnotation.ExtensionLineOffset == null;

        /// <summary>
        /// A single on/off flag. FixedExtensionLength holds the length it switches on.
        /// </summary>
        public bool FixedLengthExtension
        {
            get { return DimensionAnnotation.FixedLengthExtension; }
            set 
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.FixedLengthExtension = value;
                RaisePropertyChanged(() => FixedLengthExtension);
                RaiseAllOverriddenAndInvalid();
            }
        }

        public double FixedExtensionLength
        {
            // Reads 0 when the length is null; FixedLengthExtensionIsInvalid flags that case.
            get { return DimensionAnnotation.FixedExtensionLength ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.FixedExtensionLength = value;
                RaisePropertyChanged(() => FixedExtensionLength);
                RaiseAllOverriddenAndInvalid();
            }
        }

        /// <summary>
        /// Reports an override of either the on/off field or the length field, because the panel
        /// shows them as one setting. FixedLengthExtensionIsInvalid, however, checks only the
        /// length.
        /// </summary>
        public bool FixedLengthExtensionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.FixedExtensionOn) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.FixedExtensionLength);
        public bool FixedLengthExtensionIsInvalid => DimensionAnnotation.FixedExtensionLength == null;

        public double CentermarkSize
        {
            // A null size reads as 0, and CentermarkSizeIsInvalid reports it separately.
            get { return DimensionAnnotation.CentermarkSize ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.CentermarkSize = value;
                RaisePropertyChanged(() => CentermarkSize);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool CentermarkSizeIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Centermark);
        public bool CentermarkSizeIsInvalid => DimensionAnnotation.CentermarkSize == null;

        /// <summary>
        /// Looks the style up in a description dictionary that is built fresh on this read. A null
        /// style, or no IDimension, reads as the varies string.
        /// </summary>
        public string CentermarkStyle
        {
            get
            {
                if (DimensionAnnotation?.CentermarkStyle != null)
                    return CentermarkStyleDescriptions[DimensionAnnotation.CentermarkStyle.Value];
                return AnnotationV9ViewModel.VariesString;
            }

            set
            {
                // This setter has no check for an unchanged value, so choosing the style already
                // shown still writes and notifies.
                if (value == null || value == AnnotationV9ViewModel.VariesString || DimensionAnnotation == null)
                    return;

                // Single requires exactly one matching description. CentermarkStyles offers
                // strings from the same construction, so a value taken from that list matches one
                // entry.
                DimensionAnnotation.CentermarkStyle = CentermarkStyleDescriptions.Single(cmd => cmd.Value == value).Key;
                RaisePropertyChanged(() => CentermarkStyle);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool CentermarkStyleIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.CentermarkStyle);
        public bool CentermarkStyleIsInvalid => DimensionAnnotation.CentermarkStyle == null;

        /// <summary>
        /// Built anew on every read. Each CenterMarkStyle member starts with the text
        /// Convert.ToString gives it, and then Mark, MarkAndLines and None are replaced with
        /// localized names. A member other than those three keeps its identifier as its display
        /// text.
        /// </summary>
        public static Dictionary<DimensionStyle.CenterMarkStyle, string> CentermarkStyleDescriptions
        {
            get
            {
                var dict = Enum.GetValues(typeof (DimensionStyle.CenterMarkStyle)).Cast<DimensionStyle.CenterMarkStyle>().ToDictionary(s => (s), s => Convert.ToString(s));
                dict[DimensionStyle.CenterMarkStyle.Mark] = Localization.LocalizeString("Mark", g_asm, 646);
                dict[DimensionStyle.CenterMarkStyle.MarkAndLines] = Localization.LocalizeString("Mark and Lines", g_asm, 647);
                dict[DimensionStyle.CenterMarkStyle.None] = Localization.LocalizeString("None", g_asm, 648);
                return dict;
            }
        }

        /// <summary>
        /// The varies entry goes in front when the style is null, followed by each description in
        /// dictionary order.
        /// </summary>
        public IEnumerable<string> CentermarkStyles => (DimensionAnnotation?.CentermarkStyle==null ? new List<string>{AnnotationV9ViewModel.VariesString} : Enumerable.Empty<string>()).Concat(CentermarkStyleDescriptions.Select(cmd => cmd.Value));

        public bool SuppressExtension1
        {
            // The four suppress flags below share the pattern of the other flag setters: no change
            // check, then a full refresh of the overridden and invalid flags.
            get { return DimensionAnnotation.SuppressExtension1; }
            set 
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.SuppressExtension1 = value;
                RaisePropertyChanged(() => SuppressExtension1);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool SuppressExtension1IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.SuppressExtension1);

        public bool SuppressExtension2
        {
            get { return DimensionAnnotation.SuppressExtension2; }
            set 
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.SuppressExtension2 = value;
                RaisePropertyChanged(() => SuppressExtension2);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool SuppressExtension2IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.SuppressExtension2);

        public bool SuppressDimLine1
        {
            get { return DimensionAnnotation.SuppressDimLine1; }
            set 
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.SuppressDimLine1 = value;
                RaisePropertyChanged(() => SuppressDimLine1);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool SuppressDimLine1IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.SuppressDimensionLine1);

        public bool SuppressDimLine2
        {
            get { return DimensionAnnotation.SuppressDimLine2; }
            set 
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.SuppressDimLine2 = value;
                RaisePropertyChanged(() => SuppressDimLine2);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool SuppressDimLine2IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.SuppressDimensionLine2);

        /// <summary>
        /// Group flag for the dimension-lines section. It is true when any field in that section is
        /// overridden, including the text-placement fields folded into DimensionTextIsOverridden.
        /// </summary>
        public bool DimensionLinesIsOverridden => DimensionTextIsOverridden || DimensionLineExtensionIsOverridden || ExtensionLineExtensionIsOverridden || ExtensionLineOffsetIsOverridden || FixedLengthExtensionIsOverridden || CentermarkSizeIsOverridden || CentermarkStyleIsOverridden || SuppressExtension1IsOverridden || SuppressExtension2IsOverridden || SuppressDimLine1IsOverridden || SuppressDimLine2IsOverridden;

        /// <summary>
        /// Built on every read by Functions.ArrowListItems. Its inputs are the cached items, the
        /// varies string, whether arrowhead 1 is null, and whether the document has at least one
        /// instance definition; with no document, that count is taken as 0.
        /// </summary>
        internal List<ArrowImageListItem> Arrow1ListItems => Functions.ArrowListItems(m_arrowListItems, AnnotationV9ViewModel.VariesString, DimensionAnnotation.ArrowheadType1 == null, (Document?.InstanceDefinitions.GetList(true).Count() ?? 0) > 0);

        internal List<ArrowImageListItem> Arrow2ListItems => Functions.ArrowListItems(m_arrowListItems, AnnotationV9ViewModel.VariesString, DimensionAnnotation.ArrowheadType2 == null, (Document?.InstanceDefinitions.GetList(true).Count() ?? 0) > 0);

        public string ArrowheadType1
        {
            get
            {
                // Reading this property also raises a change for Arrow1ListItems, so bindings
                // re-read the list every time the selection is read.
                RaisePropertyChanged(()=>Arrow1ListItems);
                if (DimensionAnnotation.ArrowheadType1 != null)
                    return ArrowTypeAsString(Arrow1ListItems, DimensionAnnotation.ArrowheadType1);

                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation.ArrowheadType1 != null && value == ArrowTypeAsString(Arrow1ListItems, DimensionAnnotation.ArrowheadType1))
                    return;

                // A key that matches no list item sets the type to None instead of failing.
                // SingleOrDefault still requires that no two items share the key.
                DimensionAnnotation.ArrowheadType1 = (Arrow1ListItems.SingleOrDefault(ali => ali.Key == value)?.ArrowType ?? DimensionStyle.ArrowType.None);
                if (UserChangedArrowhead1) // Every time a new block is selected in Arrow1 selector, Arrow2 switches to that block automatically
                {
                    // The copy goes through the ArrowheadType2 setter, so arrowhead 2 also gets
                    // its own block id and notifications. The flag is then cleared.
                    ArrowheadType2 = ArrowTypeAsString(Arrow1ListItems, DimensionAnnotation.ArrowheadType1);
                    UserChangedArrowhead1 = false;
                }

                // For a user-block arrow, the id is the first block that
                // InsertInstanceOptions.FromDocument lists, or Guid.Empty when that list is empty.
                // Every other arrow type sets the id to Guid.Empty. Example: switching arrowhead 1
                // from UserBlock to a built-in type leaves ArrowBlockId1 at Guid.Empty.
                var id = DimensionAnnotation.ArrowheadType1 == DimensionStyle.ArrowType.UserBlock ? ArrowBlockList.FirstOrDefault()?.BlockId ?? Guid.Empty : Guid.Empty;
                if(DimensionAnnotation.ArrowBlockId1 != id)
                    DimensionAnnotation.ArrowBlockId1 = id;

                RaisePropertyChanged(() => ArrowheadType1);
                RaisePropertyChanged(() => ArrowheadType1IsUserArrow);
                RaisePropertyChanged(() => UserArrow1);
                RaiseAllOverriddenAndInvalid();
            }
        }
        /// <summary>
        /// Overridden when either the type field or the block-id field is overridden, because both
        /// describe arrowhead 1.
        /// </summary>
        public bool ArrowheadType1IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowType1) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId1);
        public bool ArrowheadType1IsInvalid => DimensionAnnotation.ArrowheadType1 == null;
        /// <summary>
        /// True only when the stored type is UserBlock and the current list also offers a UserBlock
        /// item.
        /// </summary>
        public bool ArrowheadType1IsUserArrow => DimensionAnnotation.ArrowheadType1 != null && DimensionAnnotation.ArrowheadType1.Value == DimensionStyle.ArrowType.UserBlock && Arrow1ListItems.Any(ali => ali.ArrowType == DimensionStyle.ArrowType.UserBlock);

        public string ArrowheadType2
        {
            get
            {
                // Like ArrowheadType1, reading this property raises a change for its own list
                // items.
                RaisePropertyChanged(() => Arrow2ListItems);
                if (DimensionAnnotation.ArrowheadType2!=null)
                    return ArrowTypeAsString(Arrow2ListItems, DimensionAnnotation.ArrowheadType2);

                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation.ArrowheadType2 != null && value == ArrowTypeAsString(Arrow2ListItems, DimensionAnnotation.ArrowheadType2))
                    return;

                // Falls back to None for a key that is not in the list, as arrowhead 1 does.
                DimensionAnnotation.ArrowheadType2 = (Arrow2ListItems.SingleOrDefault(ali => ali.Key == value)?.ArrowType ?? DimensionStyle.ArrowType.None);

                // Uses the same block-id rule as arrowhead 1: the first listed block for
                // UserBlock, and Guid.Empty for every other type.
                var id = DimensionAnnotation.ArrowheadType2 == DimensionStyle.ArrowType.UserBlock ? ArrowBlockList.FirstOrDefault()?.BlockId ?? Guid.Empty : Guid.Empty;
                if (DimensionAnnotation.ArrowBlockId2 != id)
                    DimensionAnnotation.ArrowBlockId2 = id;

                RaisePropertyChanged(() => ArrowheadType2);
                RaisePropertyChanged(() => ArrowheadType2IsUserArrow);
                RaisePropertyChanged(()=>UserArrow2);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ArrowheadType2IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowType2) || DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId2);
        public bool ArrowheadType2IsInvalid => DimensionAnnotation.ArrowheadType2 == null;
        /// <summary>
        /// Mirrors ArrowheadType1IsUserArrow against the arrowhead 2 list.
        /// </summary>
        public bool ArrowheadType2IsUserArrow => DimensionAnnotation.ArrowheadType2 != null && DimensionAnnotation.ArrowheadType2.Value == DimensionStyle.ArrowType.UserBlock && Arrow2ListItems.Any(ali => ali.ArrowType == DimensionStyle.ArrowType.UserBlock);

        public double ArrowSize
        {
            get { return DimensionAnnotation.ArrowSize ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;

                // A size within RhinoMath.ZeroTolerance of the stored size counts as unchanged. A
                // null stored size always takes the new value.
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
        /// Builds a new collection from the document's block definitions on each read, or returns
        /// null when there is no document.
        /// </summary>
        Collection<InsertInstanceOptions> ArrowBlockList => Document == null ? null : new Collection<InsertInstanceOptions>(InsertInstanceOptions.FromDocument(Document));

        public IEnumerable<string> ArrowBlockNames1
        {
            get
            {
                // ArrowBlockId1 is nullable. When it is null, the varies string comes before the
                // block names.
                if(DimensionAnnotation.ArrowBlockId1 != null)
                    return ArrowBlockList.Select(ab => ab.BlockName);

                return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(ArrowBlockList.Select(ab => ab.BlockName));
            }
        }
        public IEnumerable<string> ArrowBlockNames2
        {
            get
            {
                // The same rule as ArrowBlockNames1, applied to arrowhead 2's block id.
                if (DimensionAnnotation.ArrowBlockId2 != null)
                    return ArrowBlockList.Select(ab => ab.BlockName);

                return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(ArrowBlockList.Select(ab => ab.BlockName));
            }
        }

        /// <summary>
        /// Three cases: a null id reads as the varies string, Guid.Empty reads as the localized
        /// None, and an id that matches no listed block also falls back to None.
        /// </summary>
        public string UserArrow1
        {
            get
            {
                string retval = Localization.LocalizeString("None", 183);

                if (DimensionAnnotation.ArrowBlockId1 != null)
                {
                    if (DimensionAnnotation.ArrowBlockId1 == Guid.Empty)
                        return retval;

                    return ArrowBlockList.Where(ab => ab.BlockId == DimensionAnnotation.ArrowBlockId1.Value).Select(ab => ab.BlockName).SingleOrDefault() ?? retval;

                }
                return AnnotationV9ViewModel.VariesString;

            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                // Finds the block by name, and an unknown name leaves everything unchanged. Only
                // the block id is set here; ArrowheadType1 keeps its value.
                var block = ArrowBlockList.SingleOrDefault(ab => ab.BlockName == value)?.BlockId;

                if (block == null)
                    return;

                DimensionAnnotation.ArrowBlockId1 = block;
                RaisePropertyChanged(() => UserArrow1);
                RaisePropertyChanged(() => ArrowBlockNames1);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool UserArrow1IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId1);

        public string UserArrow2
        {
            get
            {
                string retval = Localization.LocalizeString("None", 184);

                if (DimensionAnnotation.ArrowBlockId2 != null)
                {
                    if (DimensionAnnotation.ArrowBlockId2 == Guid.Empty)
                        return retval;

                    // Same lookup as UserArrow1: an id with no matching block reads as the
                    // localized None.
                    return ArrowBlockList.Where(ab => ab.BlockId == DimensionAnnotation.ArrowBlockId2.Value).Select(ab => ab.BlockName).SingleOrDefault() ?? retval;

                }
                return AnnotationV9ViewModel.VariesString;

            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                // Looked up by name, and an unknown name writes nothing. ArrowheadType2 is left as
                // it is.
                var block = ArrowBlockList.SingleOrDefault(ab => ab.BlockName == value)?.BlockId;

                if (block == null)
                    return;

                DimensionAnnotation.ArrowBlockId2 = block;
                RaisePropertyChanged(() => UserArrow2);
                RaisePropertyChanged(() => ArrowBlockNames2);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool UserArrow2IsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ArrowBlockId2);

        /// <summary>
        /// Group flag for the arrows section. Each arrowhead flag already includes its block-id
        /// field, so the UserArrow flags add nothing here.
        /// </summary>
        public bool ArrowsIsOverridden => ArrowSizeIsOverridden || ArrowheadType1IsOverridden || ArrowheadType2IsOverridden;

        /// <summary>
        /// The base class stores the value. This override adds the varies guard and refreshes the
        /// resolution and zero-suppression lists, which are both built from the display mode.
        /// </summary>
        public override string PrimaryDimensionLengthDisplay
        {
            get
            {
                return base.PrimaryDimensionLengthDisplay;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;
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
        /// False only for InchesFractional; a null display compares as unequal and reads true.
        /// PrimaryDimensionLengthDisplayIsDecimal returns this same value.
        /// </summary>
        public bool PrimaryDimensionStyleDisplayCanBeZeroSuppressed=> DimensionAnnotation.DimensionLengthDisplay != DimensionStyle.LengthDisplay.InchesFractional;
        public bool PrimaryDimensionLengthDisplayIsDecimal => PrimaryDimensionStyleDisplayCanBeZeroSuppressed;

        public double LengthFactor
        {
            // A null factor reads as 0, and LengthFactorIsInvalid reports that case.
            get { return DimensionAnnotation.LengthFactor ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.LengthFactor = value;
                RaisePropertyChanged(() => LengthFactor);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool LengthFactorIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.LengthFactor);
        public bool LengthFactorIsInvalid => DimensionAnnotation.LengthFactor == null;

        /// <summary>
        /// Three cases. If the display is unknown, the list holds only the varies string. If the
        /// display is known but the resolution is null, the varies string comes first and is
        /// followed by the display's resolutions. If both are known, the list holds the resolutions
        /// alone, so a list index equals LengthResolution.
        /// </summary>
        public  List<string> PrimaryLinearResolutions
        {
            get
            {
                if (DimensionAnnotation.DimensionLengthDisplay != null)
                {
                    if (DimensionAnnotation.LengthResolution == null)
                        return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(Names.GetLinearResolutions(DimensionAnnotation.DimensionLengthDisplay.Value)).ToList();
                    return Names.GetLinearResolutions(DimensionAnnotation.DimensionLengthDisplay.Value).ToList();
                }
                return new List<string>() { AnnotationV9ViewModel.VariesString };
            }
        }

        public string DimensionPrimaryResolution
        {
            get 
            {
                if (DimensionAnnotation.DimensionLengthDisplay == null || DimensionAnnotation.LengthResolution == null)
                    return AnnotationV9ViewModel.VariesString;

                // Both values are set on this path, so the list has no varies entry and
                // LengthResolution indexes it directly.
                return PrimaryLinearResolutions[DimensionAnnotation.LengthResolution.Value];
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation.LengthResolution != null && value == PrimaryLinearResolutions[DimensionAnnotation.LengthResolution.Value])
                    return;

                // Turns the chosen string into a resolution index, stepping past the varies entry.
                // Example: for the list [varies, r0, r1, r2] and the value r1, IndexOf gives 2 and
                // LengthResolution becomes 1. For the list [r0, r1, r2], the same value gives 1
                // directly.
                DimensionAnnotation.LengthResolution = PrimaryLinearResolutions.Any(r => r == AnnotationV9ViewModel.VariesString) ? PrimaryLinearResolutions.IndexOf(value) - 1 : PrimaryLinearResolutions.IndexOf(value);

                RaisePropertyChanged(() => PrimaryLinearResolutions);
                RaisePropertyChanged(() => DimensionPrimaryResolution);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool DimensionPrimaryResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.LengthResolution);

        public double LengthRoundoff
        {
            // A null roundoff reads as 0. The setter also raises RenderedTextFormula, because the
            // rendered text is read again after this write.
            get { return DimensionAnnotation.LengthRoundoff ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.LengthRoundoff = value;
                RaisePropertyChanged(() => LengthRoundoff);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool LengthRoundoffIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Round);
        public bool LengthRoundoffIsInvalid => DimensionAnnotation.LengthRoundoff == null;

        /// <summary>
        /// A null prefix reads as the varies string. An empty string is a real prefix and stays
        /// distinct from varies.
        /// </summary>
        public string Prefix
        {
            get { return DimensionAnnotation.Prefix ?? AnnotationV9ViewModel.VariesString; }
            set
            {
                // Uses ==, a value comparison on strings, so retyping the same prefix does
                // nothing. The varies string is never stored.
                if (DimensionAnnotation.Prefix == value || value == AnnotationV9ViewModel.VariesString)
                    return;

                DimensionAnnotation.Prefix = value;
                RaisePropertyChanged(() => Prefix);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool PrefixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Prefix);
        public bool PrefixIsInvalid => DimensionAnnotation.Prefix == null;

        public string Suffix
        {
            // Behaves like Prefix: null reads as varies, and the same text or the varies string is
            // not written.
            get { return DimensionAnnotation.Suffix ?? AnnotationV9ViewModel.VariesString; }
            set
            {
                if (DimensionAnnotation.Suffix == value || value == AnnotationV9ViewModel.VariesString)
                    return;

                DimensionAnnotation.Suffix = value;
                RaisePropertyChanged(() => Suffix);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool SuffixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Suffix);
        public bool SuffixIsInvalid => DimensionAnnotation.Suffix == null;

        /// <summary>
        /// Uses the same three-case layout as PrimaryLinearResolutions, built from the
        /// zero-suppression options of the current display mode.
        /// </summary>
        public List<string> ZeroSuppressionOptions
        {
            get
            {
                if (DimensionAnnotation.DimensionLengthDisplay != null)
                {
                    if (DimensionAnnotation.ZeroSuppression == null)
                        return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(Names.GetZeroSuppressionOptions(DimensionAnnotation.DimensionLengthDisplay.Value).Values).ToList();
                    return Names.GetZeroSuppressionOptions(DimensionAnnotation.DimensionLengthDisplay.Value).Values.ToList();
                }
                return new List<string>() { AnnotationV9ViewModel.VariesString };
            }
        }
        public string ZeroSuppressionOption
        {
            // Looks up the stored suppression among the options for the current display. When
            // nothing matches, FirstOrDefault gives a default pair whose Value is null, so a
            // suppression the display does not list reads as the localized No zero suppression. If
            // either the suppression or the display is null, the property reads as varies.
            get { return DimensionAnnotation.ZeroSuppression != null && DimensionAnnotation.DimensionLengthDisplay != null ? Names.GetZeroSuppressionOptions(DimensionAnnotation.DimensionLengthDisplay.Value).FirstOrDefault(i => i.Key == DimensionAnnotation.ZeroSuppression.Value).Value ?? Localization.LocalizeString("No zero suppression", 426) : AnnotationV9ViewModel.VariesString; }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                // The options depend on the display mode, so nothing is written while that mode
                // varies.
                if (DimensionAnnotation.DimensionLengthDisplay == null)
                    return;

                DimensionAnnotation.ZeroSuppression = ZeroSuppressionNameToEnum(value);
                RaisePropertyChanged(()=>ZeroSuppressionOption);
                RaisePropertyChanged(()=>ZeroSuppressionOptions);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ZeroSuppressionOptionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ZeroSuppress);
        public bool ZeroSuppressionOptionIsInvalid => DimensionAnnotation.ZeroSuppression == null;

        public bool AltUnitsDisplay
        {
            get { return DimensionAnnotation.AltUnitsDisplay; } 
            set 
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.AltUnitsDisplay = value;
                RaisePropertyChanged(() => RenderedTextFormula); // There's a special Rhino hack correlating the alternate text with
                                                                 // the dynamic string change in the base annotation
                RaiseAllOverriddenAndInvalid();
                RaisePropertyChanged(() => AltUnitsDisplay); // Alt units might not been displayed in document, so need to raise property after RaiseAllOverriddenAndInvalid()
            }
        }
        public bool AltUnitsDisplayIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.Alternate);

        /// <summary>
        /// Forwards to GetDimensionLengthDisplays, passing whether the alternate display mode is
        /// set.
        /// </summary>
        internal IList<DimensionLengthDisplayInfo> AltDimensionLengthDisplayInfos => GetDimensionLengthDisplays(DimensionAnnotation?.AltDimensionLengthDisplay != null);

        public string AltDimensionLengthDisplay
        {
            // Shows the enum member name from Convert.ToString; the setter parses it back with
            // Enum.Parse.
            get { return DimensionAnnotation.AltDimensionLengthDisplay != null ? Convert.ToString(DimensionAnnotation.AltDimensionLengthDisplay) : AnnotationV9ViewModel.VariesString; }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;
                // Enum.Parse needs a member name or a numeric string and throws ArgumentException
                // for anything else. There is no unchanged-value check, so every accepted string
                // writes and refreshes the dependent lists.
                DimensionAnnotation.AltDimensionLengthDisplay = (DimensionStyle.LengthDisplay)Enum.Parse(typeof(DimensionStyle.LengthDisplay), value);
                RaisePropertyChanged(()=>AltLinearResolutions);
                RaisePropertyChanged(() => AltDimensionLengthDisplayInfos);
                RaisePropertyChanged(()=>AltDimensionLengthDisplay);
                RaisePropertyChanged(()=>AltZeroSuppressionOptions);
                RaisePropertyChanged(()=>AltZeroSuppressionOption);
                RaisePropertyChanged(()=>AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed);
                RaisePropertyChanged(()=>DimensionAlternateResolution);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AltDimensionLengthDisplayIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateDimensionLengthDisplay);
        /// <summary>
        /// Uses ?., so it reads true when there is no IDimension or the display is null; only
        /// InchesFractional gives false.
        /// </summary>
        public bool AltDimensionLengthDisplayCanBeZeroSuppressed => DimensionAnnotation?.AltDimensionLengthDisplay != DimensionStyle.LengthDisplay.InchesFractional;
        /// <summary>
        /// Combines the on/off flag with the display check. While alternate units are off, this is
        /// false whatever the display mode.
        /// </summary>
        public bool AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed => AltUnitsDisplay && AltDimensionLengthDisplayCanBeZeroSuppressed;

        public double AltLengthFactor
        {
            // A null factor reads as 0, and AltLengthFactorIsInvalid reports it.
            get { return DimensionAnnotation.AltLengthFactor ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.AltLengthFactor = value;
                RaisePropertyChanged(() => AltLengthFactor);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AltLengthFactorIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateLengthFactor);
        public bool AltLengthFactorIsInvalid => DimensionAnnotation.AltLengthFactor==null;

        /// <summary>
        /// Mirrors PrimaryLinearResolutions, using the alternate display mode and
        /// AltLengthResolution.
        /// </summary>
        public List<string> AltLinearResolutions
        {
            get
            {
                if (DimensionAnnotation.AltDimensionLengthDisplay != null)
                {
                    if (DimensionAnnotation.AltLengthResolution == null)
                        return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(Names.GetLinearResolutions(DimensionAnnotation.AltDimensionLengthDisplay.Value)).ToList();
                    return Names.GetLinearResolutions(DimensionAnnotation.AltDimensionLengthDisplay.Value).ToList();
                }
                return new List<string>() { AnnotationV9ViewModel.VariesString };
            }
        }

        public string DimensionAlternateResolution
        {
            get 
            {
                if (DimensionAnnotation.AltDimensionLengthDisplay == null || DimensionAnnotation.AltLengthResolution == null)
                    return AnnotationV9ViewModel.VariesString;

                // Both values are set here, so the list has no varies entry and the index is used
                // directly.
                return AltLinearResolutions[DimensionAnnotation.AltLengthResolution.Value];
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation.AltLengthResolution != null && value == AltLinearResolutions[DimensionAnnotation.AltLengthResolution.Value])
                    return;

                // Uses the same index shift as DimensionPrimaryResolution: one is subtracted when
                // the list starts with the varies entry.
                DimensionAnnotation.AltLengthResolution = AltLinearResolutions.Any(r => r == AnnotationV9ViewModel.VariesString) ? AltLinearResolutions.IndexOf(value) - 1 : AltLinearResolutions.IndexOf(value);
                RaisePropertyChanged(()=>AltLinearResolutions);
                RaisePropertyChanged(()=>DimensionAlternateResolution);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool DimensionAlternateResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateLengthResolution);

        public double AltLengthRoundoff
        {
            // A null roundoff reads as 0. Unlike LengthRoundoff, this setter does not raise
            // RenderedTextFormula.
            get { return DimensionAnnotation.AltLengthRoundoff ?? 0; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.AltLengthRoundoff = value;
                RaisePropertyChanged(() => AltLengthRoundoff);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AltLengthRoundoffIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltRound);
        public bool AltLengthRoundoffIsInvalid => DimensionAnnotation.AltLengthRoundoff == null;

        public string AltPrefix
        {
            // Null reads as varies; the same text or the varies string is not written.
            get { return DimensionAnnotation.AltPrefix ?? AnnotationV9ViewModel.VariesString; }
            set
            {
                if (DimensionAnnotation.AltPrefix == value || value == AnnotationV9ViewModel.VariesString)
                    return;

                DimensionAnnotation.AltPrefix = value;
                RaisePropertyChanged(() => AltPrefix);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AltPrefixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternatePrefix);
        public bool AltPrefixIsInvalid => DimensionAnnotation.AltPrefix == null;

        public string AltSuffix
        {
            // Null reads as varies, as with AltPrefix.
            get { return DimensionAnnotation.AltSuffix ?? AnnotationV9ViewModel.VariesString; }
            set
            {
                if (DimensionAnnotation.AltSuffix == value || value == AnnotationV9ViewModel.VariesString)
                    return;

                DimensionAnnotation.AltSuffix = value;
                RaisePropertyChanged(() => AltSuffix);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AltSuffixIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AlternateSuffix);
        public bool AltSuffixIsInvalid => DimensionAnnotation.AltSuffix == null;

        /// <summary>
        /// Same layout as ZeroSuppressionOptions, built from the alternate display mode and
        /// AltZeroSuppression.
        /// </summary>
        public List<string> AltZeroSuppressionOptions
        {
            get
            {
                if (DimensionAnnotation.AltDimensionLengthDisplay != null)
                {
                    if (DimensionAnnotation.AltZeroSuppression == null)
                        return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(Names.GetZeroSuppressionOptions(DimensionAnnotation.AltDimensionLengthDisplay.Value).Values).ToList();
                    return Names.GetZeroSuppressionOptions(DimensionAnnotation.AltDimensionLengthDisplay.Value).Values.ToList();
                }
                return new List<string>() { AnnotationV9ViewModel.VariesString };
            }
        }
        public string AltZeroSuppressionOption
        {
            // Same lookup as ZeroSuppressionOption: an unlisted suppression falls back to the
            // localized No zero suppression, and either value being null reads as varies.
            get { return DimensionAnnotation.AltZeroSuppression != null && DimensionAnnotation.AltDimensionLengthDisplay != null ? Names.GetZeroSuppressionOptions(DimensionAnnotation.AltDimensionLengthDisplay.Value).FirstOrDefault(i => i.Key == DimensionAnnotation.AltZeroSuppression.Value).Value ?? Localization.LocalizeString("No zero suppression", 428) : AnnotationV9ViewModel.VariesString; }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                // The alternate options depend on the alternate display mode, so nothing is
                // written while that mode varies.
                if (DimensionAnnotation.AltDimensionLengthDisplay == null)
                    return;

                DimensionAnnotation.AltZeroSuppression = ZeroSuppressionNameToEnum(value);
                RaisePropertyChanged(()=>AltZeroSuppressionOption);
                RaisePropertyChanged(()=>AltZeroSuppressionOptions);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AltZeroSuppressionOptionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltZeroSuppress);
        public bool AltZeroSuppressionOptionIsInvalid => DimensionAnnotation.AltZeroSuppression == null;

        /// <summary>
        /// A flag setter with no change check. Besides its own change, it raises
        /// RenderedTextFormula.
        /// </summary>
        public bool AlternateBelowLine
        {
            get { return DimensionAnnotation.AlternateBelowLine; }
            set
            {
                if (DimensionAnnotation == null)
                    return;
                DimensionAnnotation.AlternateBelowLine = value;
                RaisePropertyChanged(() => AlternateBelowLine);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AlternateBelowLineIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltBelow);

        /// <summary>
        /// Group flag for primary length units; PrimaryDimensionLengthDisplayIsOverridden is
        /// defined in the base class.
        /// </summary>
        public bool LengthUnitsIsOverridden => PrimaryDimensionLengthDisplayIsOverridden || DimensionPrimaryResolutionIsOverridden || LengthFactorIsOverridden || LengthRoundoffIsOverridden || PrefixIsOverridden || SuffixIsOverridden || ZeroSuppressionOptionIsOverridden;

        /// <summary>
        /// Group flag for alternate units. It also covers AlternateBelowLine and the on/off switch.
        /// </summary>
        public bool AltLengthUnitsIsOverridden => AltUnitsDisplayIsOverridden || AltDimensionLengthDisplayIsOverridden || DimensionAlternateResolutionIsOverridden || AltLengthFactorIsOverridden || AltLengthRoundoffIsOverridden || AltPrefixIsOverridden || AltSuffixIsOverridden || AltZeroSuppressionOptionIsOverridden || AlternateBelowLineIsOverridden;

        /// <summary>
        /// Names come from a new ToleranceFormatDict instance, with the varies string first when
        /// the format is null.
        /// </summary>
        public List<string> ToleranceFormatNames
        {
            get
            {
                if (DimensionAnnotation.ToleranceFormat == null)
                    return Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat((new ToleranceFormatDict()).Values).ToList();

                return (new ToleranceFormatDict()).Values.ToList();
            }
        }

        public string ToleranceFormat
        {
            get 
            {
                // The lookup uses the static ToleranceFormatDict.Formats, not a new instance.
                if(DimensionAnnotation.ToleranceFormat != null)
                    return ToleranceFormatDict.Formats[DimensionAnnotation.ToleranceFormat.Value];

                    return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation.ToleranceFormat != null && value == ToleranceFormatDict.Formats[DimensionAnnotation.ToleranceFormat.Value])
                    return;

                // Where(...).Single() needs exactly one format name equal to value.
                // IsToleranceDefined and IsToleranceDefinedAndIsNotSymmetrical are raised because
                // both read the format.
                DimensionAnnotation.ToleranceFormat = ToleranceFormatDict.Formats.Where(kvp => kvp.Value == value).Select(kvp=>kvp.Key).Single();
                RaisePropertyChanged(() => ToleranceFormat);
                RaisePropertyChanged(() => IsToleranceDefined);
                RaisePropertyChanged(() => IsToleranceDefinedAndIsNotSymmetrical);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ToleranceFormatIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceFormat);
        public bool ToleranceFormatIsInvalid => DimensionAnnotation.ToleranceFormat == null;
        /// <summary>
        /// False for a null format as well as for None.
        /// </summary>
        public bool IsToleranceDefined => DimensionAnnotation.ToleranceFormat != null && DimensionAnnotation.ToleranceFormat != DimensionStyle.ToleranceDisplayFormat.None;
        /// <summary>
        /// True for any defined format other than Symmetrical.
        /// </summary>
        public bool IsToleranceDefinedAndIsNotSymmetrical => IsToleranceDefined && DimensionAnnotation.ToleranceFormat != DimensionStyle.ToleranceDisplayFormat.Symmetrical;

        /// <summary>
        /// Tolerance resolutions always come from the millimetre resolution list, whatever the
        /// display mode. tr is only tested for null: a set value returns the plain list, and null
        /// returns the list with the varies entry first. Both lists are cached when first needed
        /// and the same instances are handed out each time, so callers must not change them.
        /// </summary>
        public List<string> ToleranceResolutions(int? tr)
        {
            if (m_tolerance_resolutions == null)
                m_tolerance_resolutions = Names.GetLinearResolutions(DimensionStyle.LengthDisplay.Millmeters).ToList();

            if (tr != null)
                return m_tolerance_resolutions;

            if (m_tolerance_resolutions_with_varies == null)
                m_tolerance_resolutions_with_varies = Enumerable.Repeat(AnnotationV9ViewModel.VariesString, 1).Concat(m_tolerance_resolutions).ToList();

            return m_tolerance_resolutions_with_varies;
        }
        /// <summary>
        /// Each passes the stored resolution, so the list carries the varies entry only when that
        /// resolution is null. This keeps the getter's index aligned with the list.
        /// </summary>
        public List<string> ToleranceLinearResolutions => ToleranceResolutions(DimensionAnnotation.ToleranceResolution);
        public List<string> AltToleranceLinearResolutions => ToleranceResolutions(DimensionAnnotation.AltToleranceResolution);

        public string ToleranceResolution
        {
            get
            {
                if (DimensionAnnotation.ToleranceResolution != null)
                    return ToleranceLinearResolutions[DimensionAnnotation.ToleranceResolution.Value];

                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation.ToleranceResolution != null && value == ToleranceLinearResolutions[DimensionAnnotation.ToleranceResolution.Value])
                    return;

                // Takes the list once, so FindIndex and the varies check work on the same list.
                // Example: for [varies, r0, r1], choosing r1 gives index 2 and stores 1; for [r0,
                // r1], the same choice stores 1 directly.
                var resolutions = ToleranceLinearResolutions;
                var index = resolutions.FindIndex(s => s == value);
                DimensionAnnotation.ToleranceResolution = resolutions.Any(r => r == AnnotationV9ViewModel.VariesString) ? index - 1 : index;
                RaisePropertyChanged(() => ToleranceResolution);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ToleranceResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceResolution);
        public bool ToleranceResolutionIsInvalid => DimensionAnnotation.ToleranceResolution == null;

        public string AltToleranceResolution
        {
            get
            {
                if (DimensionAnnotation.AltToleranceResolution != null)
                    return AltToleranceLinearResolutions[DimensionAnnotation.AltToleranceResolution.Value];

                return AnnotationV9ViewModel.VariesString;
            }
            set
            {
                if (value == null || value == AnnotationV9ViewModel.VariesString)
                    return;

                if (DimensionAnnotation.AltToleranceResolution != null && value == AltToleranceLinearResolutions[DimensionAnnotation.AltToleranceResolution.Value])
                    return;

                // Uses the same index shift as ToleranceResolution, applied to the alternate
                // resolution.
                var resolutions = AltToleranceLinearResolutions;
                var index = resolutions.FindIndex(s => s == value);
                DimensionAnnotation.AltToleranceResolution = resolutions.Any(r => r == AnnotationV9ViewModel.VariesString) ? index - 1 : index;
                RaisePropertyChanged(() => AltToleranceResolution);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AltToleranceResolutionIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.AltToleranceResolution);
        public bool AltToleranceResolutionIsInvalid => DimensionAnnotation.AltToleranceResolution == null;

        public double ToleranceUpperValue
        {
            // Reads 0 when the value is null or there is no IDimension.
            get { return DimensionAnnotation?.ToleranceUpperValue ?? 0; }
            set
            {
                // A value within RhinoMath.ZeroTolerance of the current reading counts as
                // unchanged.
                if (RhinoMath.EpsilonEquals(value, ToleranceUpperValue, RhinoMath.ZeroTolerance))
                    return;

                DimensionAnnotation.ToleranceUpperValue = value;
                RaisePropertyChanged(() => ToleranceUpperValue);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ToleranceUpperValueIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceUpperValue);
        public bool ToleranceUpperValueIsInvalid => DimensionAnnotation.ToleranceUpperValue == null;

        public double ToleranceLowerValue
        {
            get { return DimensionAnnotation.ToleranceLowerValue ?? 0; }
            set
            {
                // Compared against the current reading, where a null value reads as 0, within
                // RhinoMath.ZeroTolerance.
                if (RhinoMath.EpsilonEquals(value, ToleranceLowerValue, RhinoMath.ZeroTolerance))
                    return;

                DimensionAnnotation.ToleranceLowerValue = value;
                RaisePropertyChanged(() => ToleranceLowerValue);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ToleranceLowerValueIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceLowerValue);
        public bool ToleranceLowerValueIsInvalid => DimensionAnnotation.ToleranceLowerValue == null;

        public double ToleranceHeightScale
        {
            get { return DimensionAnnotation.ToleranceHeightScale ?? 0; }
            set
            {
                // Uses the same tolerance comparison as the upper and lower values.
                if (RhinoMath.EpsilonEquals(value, ToleranceHeightScale, RhinoMath.ZeroTolerance))
                    return;

                DimensionAnnotation.ToleranceHeightScale = value;
                RaisePropertyChanged(() => ToleranceHeightScale);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool ToleranceHeightScaleIsOverridden => DimensionAnnotation.IsFieldOverridden(DimensionStyle.Field.ToleranceHeightScale);
        public bool ToleranceHeightScaleIsInvalid => DimensionAnnotation.ToleranceHeightScale == null;

        /// <summary>
        /// Group flag for the tolerance section, covering the format, both resolutions, both limit
        /// values and the height scale.
        /// </summary>
        public bool ToleranceIsOverridden => ToleranceFormatIsOverridden || ToleranceResolutionIsOverridden || AltToleranceResolutionIsOverridden || ToleranceUpperValueIsOverridden || ToleranceLowerValueIsOverridden || ToleranceHeightScaleIsOverridden;

        /// <summary>
        /// Virtual; ORs the four section group flags.
        /// </summary>
        public virtual bool AtLeastOneIsOverridden => DimensionLinesIsOverridden || ArrowsIsOverridden || LengthUnitsIsOverridden || ToleranceIsOverridden;

        /// <summary>
        /// Refreshes every overridden and invalid flag, the section group flags,
        /// AtLeastOneIsOverridden and IsStyleOverride. Most setters call it last. Each of these
        /// flags is computed when it is read, so raising a change after the annotation is written
        /// is enough for bindings to get current values.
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
            RaisePropertyChanged(() => SuppressDimLine1IsOverridden);
            RaisePropertyChanged(() => SuppressDimLine2IsOverridden);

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
            RaisePropertyChanged(()=>IsForceArrowPositionOverridden);
            RaisePropertyChanged(()=>IsForceDimensionLineBetweenExtensionLinesOverridden);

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
        /// The base annotation cast to IDimension, or null when it does not implement that
        /// interface; the setters' null guards test for that case.
        /// </summary>
        IDimension DimensionAnnotation => Annotation as IDimension;

        /// <summary>
        /// After the base discards uncommitted changes, the rendered formula is raised again so
        /// bindings read the annotation's current text.
        /// </summary>
        public override void CancelPreviewAndDiscardUncommittedChanges()
        {
            base.CancelPreviewAndDiscardUncommittedChanges();
            RaisePropertyChanged(() => RenderedTextFormula);
        }

        /// <summary>
        /// Null when the annotation is not a DimensionAnnotationObjects; otherwise a new array is
        /// built on each read.
        /// </summary>
        public DimensionObject[] DimensionObjects => (DimensionAnnotation as DimensionAnnotationObjects)?.DimensionObjects.ToArray();
    }
}
