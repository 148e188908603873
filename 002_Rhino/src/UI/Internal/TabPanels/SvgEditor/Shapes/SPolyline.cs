/*
 * Holds one SVG polyline or polygon shape as an ordered list of points plus the stroke, fill,
 * transform and unknown-attribute state shared with other elements. Whether it counts as a polygon
 * is not stored; it is worked out on each read from whether the first and last points match.
 * Equality and hashing combine the shared-element comparison from ISvgHelpers with an ordered
 * comparison of the point list.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes
{
    /// <summary>
    /// As a mutable struct, assigning it copies the fields, but the List fields are references, so
    /// a copy and its source share the same Points, Transforms and UnknownAttributes lists.
    /// </summary>
    internal struct SPolyline : ISvgElement, IEquatable<SPolyline>
    {
        /// <summary>
        /// Reads IsClosed on every call, so editing the first or last point can switch the tag
        /// between "polygon" and "polyline".
        /// </summary>
        public string Name => IsClosed ? "polygon" : "polyline";

        private int _UniqueId;
        public int UniqueId
        {
            readonly get => _UniqueId;
            set => _UniqueId = value;
        }

        private string _id;
        public string Id
        {
            readonly get => _id;
            set => _id = value;
        }

        private ISFill _Fill, _FillDark;
        public ISFill Fill
        {
            readonly get => _Fill;
            set => _Fill = value;
        }
        public ISFill FillDark
        {
            readonly get => _FillDark;
            set => _FillDark = value;
        }

        private ISFill _Stroke, _StrokeDark;
        public ISFill Stroke
        {
            readonly get => _Stroke;
            set => _Stroke = value;
        }

        public ISFill StrokeDark
        {
            readonly get => _StrokeDark;
            set => _StrokeDark = value;
        }

        private StrokeLineCap _StrokeLineCap;
        public StrokeLineCap StrokeLineCap
        {
            readonly get => _StrokeLineCap;
            set => _StrokeLineCap = value;
        }

        private StrokeLineJoin _StrokeLineJoin;
        public StrokeLineJoin StrokeLineJoin
        {
            readonly get => _StrokeLineJoin;
            set => _StrokeLineJoin = value;
        }

        private NumericValue _StrokeWidth;
        public NumericValue StrokeWidth
        {
            readonly get => _StrokeWidth;
            set => _StrokeWidth = value;
        }

        private List<UnknownAttribute> _UnknownAttributes;
        public List<UnknownAttribute> UnknownAttributes
        {
            readonly get => _UnknownAttributes;
            set => _UnknownAttributes = value;
        }

        private List<ISvgTransform> _Transforms;
        public List<ISvgTransform> Transforms
        {
            readonly get => _Transforms;
            set => _Transforms = value;
        }

        private List<SPoint> _points;
        public List<SPoint> Points
        {
            readonly get => _points;
            internal set => _points = value;
        }

        /// <summary>
        /// Returns false when Points is null or holds zero or one point. Otherwise it compares only
        /// the first and last points, using the SPoint.Equals overload with 1 as its second
        /// argument.
        /// </summary>
        public readonly bool IsClosed
        {
            get
            {
                if (Points == null || Points.Count <= 1)
                    return false;
                var start = Points.First();
                var end = Points.Last();
                return start.Equals(end, 1);
            }
        }

        /// <summary>
        /// Starts every field from SvgDefaults and gives the shape fresh empty lists, so a new
        /// shape has no points. It also takes a new UniqueId from SvgElementIds.
        /// </summary>
        public SPolyline()
        {
            _id = string.Empty;

            _Fill = SvgDefaults.Fill;
            _FillDark = SvgDefaults.FillDark;
            _Stroke = SvgDefaults.Stroke;
            _StrokeDark = SvgDefaults.StrokeDark;
            _StrokeLineCap = SvgDefaults.StrokeLineCap;
            _StrokeLineJoin = SvgDefaults.StrokeLineJoin;
            _StrokeWidth = SvgDefaults.StrokeWidth;
            _UnknownAttributes = new List<UnknownAttribute>();
            _Transforms = new List<ISvgTransform>();
            _points = new List<SPoint>();
            UniqueId = SvgElementIds.NewId();
        }

        /// <summary>
        /// Runs the parameterless constructor first so all defaults and the UniqueId are set, then
        /// replaces Points with a new list built from the given array.
        /// </summary>
        internal SPolyline(params SPoint[] points) : this()
        {
            Points = points.ToList();
        }

        /// <summary>
        /// Returns false as soon as the shared attributes differ, and only then compares the point
        /// lists with ArrayHelper.Compare.
        /// </summary>
        public readonly bool Equals(SPolyline other)
        {
            if (!ISvgHelpers.Equals(this, other))
                return false;

            if (!ArrayHelper.Compare(Points, other.Points))
                return false;

            return true;
        }

        public override readonly bool Equals(object? obj)
        {
            if (obj is SPolyline other)
            {
                return this.Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Starts from the shared-attribute hash and folds in each point hash in order as
        /// hash*31+pointHash. With a start of 1 and point hashes 2 and 3, this gives 1*31+2=33,
        /// then 33*31+3=1026, so reordering the points changes the result.
        /// </summary>
        public override readonly int GetHashCode()
        {
            int hash = ISvgHelpers.GetHashCode(this);
            foreach (var pointHash in Points.Select(p => p.GetHashCode()))
                hash = unchecked(hash * 31 + pointHash);
            return hash;
        }

        public override readonly string ToString()
        {
            // Reports a count of 0 rather than throwing when Points is null.
            return string.Format("Polyline c:{0}", Points?.Count ?? 0);
        }
    }
}
