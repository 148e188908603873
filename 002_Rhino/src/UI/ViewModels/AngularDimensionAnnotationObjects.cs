/*
 * Presents a selection of angular dimension annotations as one view model and exposes four
 * angle-formatting settings: format, resolution, round-off and zero suppression. Each getter reads
 * the setting through the base GetCollectionProperty, using a comparer suited to the value's type.
 * Each setter passes the value to the base collection setters for AngularDimension objects.
 */
using Rhino.UI.Annotations;
using Rhino.Display;
using Rhino.Geometry;
using static Rhino.DocObjects.DimensionStyle;
using static Rhino.UI.Annotations.Functions;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
    internal class
      AngularDimensionAnnotationObjects : DimensionAnnotationObjects, IAngular
    {
        /// <summary>
        /// Passes the objects and document straight to the base class; this class keeps no state of
        /// its own.
        /// </summary>
        public AngularDimensionAnnotationObjects(AnnotationObjectBase[] dimensionObjects, RhinoDoc doc) : base(dimensionObjects, doc)
        {
        }

        public AngleDisplayFormat? AngleFormat
        {
            get => GetCollectionProperty<AngularDimension, AngleDisplayFormat?>(d => d.AngleFormat, Functions.NullableEquals<DocObjects.DimensionStyle.AngleDisplayFormat>);
            set
            {
                // A null assignment is ignored, so every dimension keeps its current format; only
                // a concrete value reaches the setter.
                if (value is not null)
                    SetCollectionProperty<AngularDimension, AngleDisplayFormat>(
                        d => d.AngleFormat,
                        (d, v) => d.AngleFormat = v,
                        (AngleDisplayFormat)value,
                        (a, b) => a == b
                    );
            }
        }


        public int? AngleResolution
        {
            get => GetCollectionProperty<AngularDimension, int?>(d => d.AngleResolution, Functions.NullableEquals<int>);
            set
            {
                if (value is not null)
                    SetCollectionProperty<AngularDimension, int>(
                        d => d.AngleResolution,
                        (d, v) => d.AngleResolution = v,
                        (int)value,
                        (a, b) => a == b
                    );
            }
        }

        /// <summary>
        /// This is the only property here that compares with EpsilonEquals rather than exact
        /// equality, because the value is a double.
        /// </summary>
        public double? AngleRoundOff
        {
            get => GetCollectionProperty<AngularDimension, double?>(d => d.AngleRoundoff, UI.Annotations.Functions.EpsilonEquals);
            set
            {
                // Unlike the other three setters, this uses the NoCommit variant of the base
                // setter, and passes the same epsilon comparer the getter uses.
                if (value is not null)
                    SetCollectionPropertyNoCommit<AngularDimension, double>(
                        d => d.AngleRoundoff,
                        (d, v) => d.AngleRoundoff = v,
                        (double)value,
                        UI.Annotations.Functions.EpsilonEquals
                    );
            }
        }   
        public ZeroSuppression? AngleZeroSuppression
        {
            get => GetCollectionProperty<AngularDimension, ZeroSuppression?>(
                d => d.AngleZeroSuppression, Functions.NullableEquals<DocObjects.DimensionStyle.ZeroSuppression>);
            set
            {
                // The null check here works the same way as for the other setters, so null leaves
                // zero suppression untouched.
                if (value is not null)
                    SetCollectionProperty<AngularDimension, ZeroSuppression>(
                        d => d.AngleZeroSuppression,
                        (d, v) => d.AngleZeroSuppression = v,
                        (ZeroSuppression)value,
                        (a, b) => a == b
                    );
            }
        }
    }
}
