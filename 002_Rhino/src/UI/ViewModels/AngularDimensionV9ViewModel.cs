/*
 * Presents the angle settings of the selected annotation objects as bindable view-model
 * properties, layered on the DimensionV9ViewModel base. Every property reads and writes through
 * AngularAnnotation, which is the base's Annotation viewed as IAngular. A null field value stands
 * for "varies" and is shown as VariesString. Setters skip null and VariesString, write the new
 * value, then raise change notifications for the property, for the option lists that depend on it,
 * and for the overridden/invalid flags. Changing the format resets resolution and zero suppression
 * to index 0, because the option lists for both depend on the format.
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
    /// Groups the angle fields (format, resolution, round-off, zero suppression), each paired with
    /// an IsOverridden and an IsInvalid flag that the view binds to.
    /// </summary>
    class AngularDimensionV9ViewModel : DimensionV9ViewModel
    {
        /// <summary>
        /// Wraps the raw objects in AngularDimensionAnnotationObjects and hands them to the base,
        /// so Annotation becomes the IAngular that AngularAnnotation reads; cep defaults to
        /// Cep.Edit.
        /// </summary>
        public AngularDimensionV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, Rhino.DocObjects.AnnotationObjectBase[] dimensionObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new AngularDimensionAnnotationObjects(dimensionObjects, document), cep) { }

        /// <summary>
        /// Calls the base first so its flags update, then adds the four angle-specific overridden
        /// flags.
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
        /// Lists every format description, and appends VariesString only when the format is null,
        /// so that the AngleFormat getter's return value is always one of the items.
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
                // Returns early for null, for VariesString, or for the description already in
                // effect, so reselecting the shown value causes no write and no notifications.
                if (value == null || value == VariesString || (AngularAnnotation.AngleFormat.HasValue && value == AngularUnitDescriptions[AngularAnnotation.AngleFormat.Value]))
                    return;

                // Maps the description back to its enum key; Single throws if no entry has that
                // text or if more than one does.
                AngularAnnotation.AngleFormat = AngularUnitDescriptions.Where(kvp => kvp.Value == value).Select(kvp => kvp.Key).Single();
                // Resetting colliding properties to defaults when changing format type
                AngularAnnotation.AngleResolution = 0;
                AngularAnnotation.AngleZeroSuppression = 0;

                // Resolution and zero suppression were just reset, and their lists depend on the
                // format, so the lists are raised before their selected values so the view
                // rebuilds its choices first.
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
        /// False when the format varies or is Radians.
        /// </summary>
        public bool AngleFormatCanBeZeroSuppressed => AngularAnnotation.AngleFormat.HasValue && AngularAnnotation.AngleFormat != Rhino.DocObjects.DimensionStyle.AngleDisplayFormat.Radians;

        public List<string> AngleResolutions
        {
            get
            {
                if (AngularAnnotation.AngleFormat.HasValue)
                {
                    // When the resolution varies, VariesString is placed at index 0 ahead of the
                    // format's own entries so the view can display it.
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

                // Reached only when the resolution has a value, so the list has no VariesString
                // prefix and the stored index maps straight to an entry.
                return AngleResolutions[AngularAnnotation.AngleResolution.Value];
            }
            set
            {
                if (value == null || value == VariesString || (AngularAnnotation.AngleResolution.HasValue && value == AngleResolutions[AngularAnnotation.AngleResolution.Value]))
                    return;

                // If the list is VariesString followed by three entries and the user picks the
                // second entry, IndexOf would return 2 with the prefix in place; removing the
                // prefix yields 1, which matches the stored index.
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
                // A varying round-off is displayed as 0, and AngleRoundOffIsInvalid is the only
                // signal that values differ.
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
                    // VariesString goes first only while the selected objects differ, so it
                    // disappears after the first real choice is written.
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
                // The stored value is used as a key into the dictionary for the current format, so
                // both the format and the suppression must be set.
                if (AngularAnnotation.AngleZeroSuppression.HasValue && AngularAnnotation.AngleFormat.HasValue)
                    return GetZeroSuppressionOptions(AngularAnnotation.AngleFormat.Value)[AngularAnnotation.AngleZeroSuppression.Value];

                return VariesString;
            }
            set
            {
                // Unlike the other setters, this does not skip an unchanged value; it also returns
                // while the format varies, because no option dictionary can be chosen.
                if (value == null || value == VariesString || !AngularAnnotation.AngleFormat.HasValue)
                    return;

                // Single throws if the text is not among the current format's options.
                AngularAnnotation.AngleZeroSuppression = GetZeroSuppressionOptions(AngularAnnotation.AngleFormat.Value).Where(kvp => kvp.Value == value).Select(kvp => kvp.Key).Single();
                RaisePropertyChanged(() => AngleZeroSuppressionOption);
                RaisePropertyChanged(() => AngleZeroSuppressionOptions);
                RaiseAllOverriddenAndInvalid();
            }
        }
        public bool AngleZeroSuppressionOptionIsOverridden => AngularAnnotation.IsFieldOverridden(AngleZeroSuppress);
        public bool AngleZeroSuppressionOptionIsInvalid => !AngularAnnotation.AngleZeroSuppression.HasValue;

        /// <summary>
        /// Adds the four angle flags to whatever the base already reports.
        /// </summary>
        public override bool AtLeastOneIsOverridden => base.AtLeastOneIsOverridden || AngleFormatIsOverridden || AngleResolutionIsOverridden || AngleRoundOffIsOverridden || AngleZeroSuppressionOptionIsOverridden;

        /// <summary>
        /// Raises both flags for each angle field after the base's own flags; setters call this
        /// after every write.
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
        /// The as cast yields null when Annotation is not an IAngular.
        /// </summary>
        private IAngular AngularAnnotation => Annotation as IAngular;
    }
}
