/*
 * Binds the angle settings of the selected annotation objects to view properties, building on
 * DimensionViewModel. Reads and writes go through AngularAnnotation, the base Annotation cast to
 * IAngular. A null stored value means the selection differs and is displayed as VariesString.
 * After each accepted write, a setter notifies the edited property, any option list tied to it,
 * and the overridden/invalid flags. Picking a new format resets resolution and zero suppression to
 * index 0, because the choices for those two come from the format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using static Rhino.DocObjects.DimensionStyle.Field;
using static Rhino.UI.Annotations.Names;

namespace Rhino.UI.ViewModels
{
    /// <summary>
    /// Each angle field exposes a value, in some cases a list of choices, plus IsOverridden and
    /// IsInvalid flags for the view.
    /// </summary>
    class AngularDimensionViewModel : DimensionViewModel
    {
        /// <summary>
        /// Passes the objects to the base inside AngularDimensionAnnotationObjects; that wrapper is
        /// what AngularAnnotation later casts. cep defaults to Cep.Edit.
        /// </summary>
        public AngularDimensionViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, Rhino.DocObjects.AnnotationObjectBase[] dimensionObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new AngularDimensionAnnotationObjects(dimensionObjects, document), cep) { }

        /// <summary>
        /// Adds the angle overridden flags after the base has raised its own.
        /// </summary>
        protected override void RaisePropertyChanged_IsOverridden()
        {
            base.RaisePropertyChanged_IsOverridden();
            RaisePropertyChanged(() => AngleFormatIsOverridden);
            RaisePropertyChanged(() => AngleResolutionIsOverridden);
            RaisePropertyChanged(() => AngleRoundOffIsOverridden);
            RaisePropertyChanged(() => AngleZeroSuppressionOptionIsOverridden);
        }

        /// <summary>
        /// VariesString is appended only for a null format, so the getter's VariesString result has
        /// a matching entry in the list.
        /// </summary>
        public List<string> AngleUnitNames
        {
            get
            {
                var list = AngularUnitDescriptions.Select(kvp => kvp.Value).ToList();
                if (AngularAnnotation.AngleFormat == null)
                    list.Add(VariesString);
                return list;
            }
        }

        public string AngleFormat
        {
            get
            {
                if (AngularAnnotation.AngleFormat.HasValue)
                    return AngularUnitDescriptions[AngularAnnotation.AngleFormat.Value];
                return VariesString;
            }
            set
            {
                // Ignores null, VariesString and the description already shown, so a repeated
                // selection writes nothing.
                if (value == null || value == VariesString || (AngularAnnotation.AngleFormat.HasValue && value == AngularUnitDescriptions[AngularAnnotation.AngleFormat.Value]))
                    return;

                // Looks up the enum key whose description equals the chosen text; Single throws
                // when there is no match or more than one.
                AngularAnnotation.AngleFormat = AngularUnitDescriptions.Where(kvp => kvp.Value == value).Select(kvp => kvp.Key).Single();
                // Resetting colliding properties to defaults when changing format type
                AngularAnnotation.AngleResolution = 0;
                AngularAnnotation.AngleZeroSuppression = 0;

                // With resolution and zero suppression reset, their lists and selected values are
                // re-announced, followed by the rendered text formula that uses the format.
                RaisePropertyChanged(() => AngleFormat);
                RaisePropertyChanged(() => AngleResolutions);
                RaisePropertyChanged(() => AngleResolution);
                RaisePropertyChanged(() => AngleZeroSuppressionOptions);
                RaisePropertyChanged(() => AngleZeroSuppressionOption);
                RaisePropertyChanged(() => RenderedTextFormula);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AngleFormatIsOverridden => AngularAnnotation.IsFieldOverridden(Rhino.DocObjects.DimensionStyle.Field.AngleFormat);
        public bool AngleFormatIsInvalid => !AngularAnnotation.AngleFormat.HasValue;
        /// <summary>
        /// True only for a known format other than Radians.
        /// </summary>
        public bool AngleFormatCanBeZeroSuppressed => AngularAnnotation.AngleFormat.HasValue && AngularAnnotation.AngleFormat != Rhino.DocObjects.DimensionStyle.AngleDisplayFormat.Radians;

        public List<string> AngleResolutions
        {
            get
            {
                if (AngularAnnotation.AngleFormat.HasValue)
                {
                    // A varying resolution puts VariesString at index 0, before the entries for
                    // the current format.
                    if (AngularAnnotation.AngleResolution == null)
                        return new List<string> { VariesString }.Concat(Rhino.UI.Annotations.Names.AngleResolutions(AngularAnnotation.AngleFormat.Value)).ToList();
                    return Rhino.UI.Annotations.Names.AngleResolutions(AngularAnnotation.AngleFormat.Value).ToList();
                }
                return new List<string> { VariesString };
            }
        }
        public string AngleResolution
        {
            get
            {
                if (!AngularAnnotation.AngleFormat.HasValue || AngularAnnotation.AngleResolution == null)
                    return VariesString;

                // Only reached with a stored resolution, in which case the list carries no prefix
                // and the index maps directly to an entry.
                return AngleResolutions[AngularAnnotation.AngleResolution.Value];
            }
            set
            {
                if (value == null || value == VariesString || (AngularAnnotation.AngleResolution.HasValue && value == AngleResolutions[AngularAnnotation.AngleResolution.Value]))
                    return;

                // Stored indices count from the format's own entries, so the VariesString prefix
                // is dropped before IndexOf. Example: with the list VariesString, A, B, choosing B
                // gives 2 before removal and 1 after.
                var resolutions = AngleResolutions;
                if (!AngularAnnotation.AngleResolution.HasValue)
                    resolutions.Remove(VariesString);
                AngularAnnotation.AngleResolution = resolutions.IndexOf(value);

                RaisePropertyChanged(() => AngleResolution);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AngleResolutionIsOverridden => AngularAnnotation.IsFieldOverridden(Rhino.DocObjects.DimensionStyle.Field.AngleResolution);
        public bool AngleResolutionIsInvalid => !AngularAnnotation.AngleResolution.HasValue;

        public double AngleRoundOff
        {
            get
            {
                // Shows 0 when the round-off varies; AngleRoundOffIsInvalid is what tells the view
                // that values differ.
                return AngularAnnotation.AngleRoundOff ?? 0;
            }
            set
            {
                if (AngularAnnotation == null)
                    return;

                AngularAnnotation.AngleRoundOff = value;

                RaisePropertyChanged(() => AngleRoundOff);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AngleRoundOffIsOverridden => AngularAnnotation.IsFieldOverridden(AngularRound);
        public bool AngleRoundOffIsInvalid => !AngularAnnotation.AngleRoundOff.HasValue;

        public List<string> AngleZeroSuppressionOptions
        {
            get
            {
                if (AngularAnnotation.AngleFormat.HasValue)
                {
                    // The VariesString prefix appears only while the stored value is null.
                    if (AngularAnnotation.AngleZeroSuppression == null)
                        return new List<string> { VariesString }.Concat(GetZeroSuppressionOptions(AngularAnnotation.AngleFormat.Value).Values).ToList();
                    return GetZeroSuppressionOptions(AngularAnnotation.AngleFormat.Value).Values.ToList();
                }
                return new List<string> { VariesString };
            }
        }
        public string AngleZeroSuppressionOption
        {
            get
            {
                // Needs both values set, since the format selects the dictionary and the
                // suppression is its key.
                if (AngularAnnotation.AngleZeroSuppression.HasValue && AngularAnnotation.AngleFormat.HasValue)
                    return GetZeroSuppressionOptions(AngularAnnotation.AngleFormat.Value)[AngularAnnotation.AngleZeroSuppression.Value];

                return VariesString;
            }
            set
            {
                // Skips the write while the format varies, because there is no option set to look
                // in; choosing the current value is written again.
                if (value == null || value == VariesString || !AngularAnnotation.AngleFormat.HasValue)
                    return;

                // Single throws when the text is not one of this format's options.
                AngularAnnotation.AngleZeroSuppression = GetZeroSuppressionOptions(AngularAnnotation.AngleFormat.Value).Where(kvp => kvp.Value == value).Select(kvp => kvp.Key).Single();
                RaisePropertyChanged(() => AngleZeroSuppressionOption);
                RaisePropertyChanged(() => AngleZeroSuppressionOptions);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AngleZeroSuppressionOptionIsOverridden => AngularAnnotation.IsFieldOverridden(AngleZeroSuppress);
        public bool AngleZeroSuppressionOptionIsInvalid => !AngularAnnotation.AngleZeroSuppression.HasValue;

        /// <summary>
        /// True when the base or any of the four angle fields reports an override.
        /// </summary>
        public override bool AtLeastOneIsOverridden => base.AtLeastOneIsOverridden || AngleFormatIsOverridden || AngleResolutionIsOverridden || AngleRoundOffIsOverridden || AngleZeroSuppressionOptionIsOverridden;

        /// <summary>
        /// Every setter calls this, so the view always receives both flags for each angle field
        /// after the base's own.
        /// </summary>
        protected override void RaiseAllOverriddenAndInvalid()
        {
            base.RaiseAllOverriddenAndInvalid();
            RaisePropertyChanged(() => AngleFormatIsOverridden);
            RaisePropertyChanged(() => AngleFormatIsInvalid);
            RaisePropertyChanged(() => AngleResolutionIsOverridden);
            RaisePropertyChanged(() => AngleResolutionIsInvalid);
            RaisePropertyChanged(() => AngleRoundOffIsOverridden);
            RaisePropertyChanged(() => AngleRoundOffIsInvalid);
            RaisePropertyChanged(() => AngleZeroSuppressionOptionIsOverridden);
            RaisePropertyChanged(() => AngleZeroSuppressionOptionIsInvalid);
        }

        /// <summary>
        /// Null when Annotation does not implement IAngular.
        /// </summary>
        private IAngular AngularAnnotation => Annotation as IAngular;
    }
}
