/*
 * Holds an SVG group: an ordered list of child elements plus the fill, stroke, line cap, line
 * join, stroke width, transform and unknown-attribute fields the shapes carry. The parameterless
 * constructor sets the styling defaults and an empty child list, and the params constructor runs
 * it first and then replaces that list with the given children. Equality walks the children
 * pairwise in order, and the hash folds each child's hash in after the shared-attribute hash, so
 * both depend on child order.
 */
namespace SvgLib.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Eto.Drawing;
    using SvgLib.Attributes;
    using svglib.Attributes;
    using svglib.Helpers;

    /// <summary>
    /// Copying a group shares its Elements list, so a child added through one copy shows up in the
    /// other.
    /// </summary>
    internal struct SGroup : ISvgElement, IEquatable<SGroup>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ISvgTransform> transforms;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ISvgElement> elements;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill fill;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill fillDark;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill stroke;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISFill strokeDark;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StrokeLineCap strokeLineCap;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StrokeLineJoin strokeLineJoin;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double strokeWidth;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<UnknownAttribute> unknownAttributes;

        public string Name => "g";

        public Guid Id { readonly get => this.id; set => this.id = value; }

        public ISFill Fill { readonly get => this.fill; set => this.fill = value; }

        public ISFill FillDark { readonly get => this.fillDark; set => this.fillDark = value; }

        public ISFill Stroke { readonly get => this.stroke; set => this.stroke = value; }

        public ISFill StrokeDark { readonly get => this.strokeDark; set => this.strokeDark = value; }

        public List<ISvgTransform> Transforms { readonly get => this.transforms; set => this.transforms = value; }

        /// <inheritdoc cref="ISvgElement.StrokeLineCap"/>
        public StrokeLineCap StrokeLineCap { readonly get => this.strokeLineCap; set => this.strokeLineCap = value; }

        /// <inheritdoc cref="ISvgElement.StrokeLineJoin"/>
        public StrokeLineJoin StrokeLineJoin { readonly get => this.strokeLineJoin; set => this.strokeLineJoin = value; }

        /// <inheritdoc cref="ISvgElement.StrokeWidth"/>
        public double StrokeWidth { readonly get => this.strokeWidth; set => this.strokeWidth = value; }

        public List<UnknownAttribute> UnknownAttributes { readonly get => this.unknownAttributes; set => this.unknownAttributes = value; }

        /// <summary>
        ///     Gets or sets the elements contained in the svg group element.
        /// </summary>
        public List<ISvgElement> Elements { readonly get => this.elements; set => this.elements = value; }

        public SGroup()
        {
            this.fill = ColorFill.None;
            this.fillDark = ColorFill.None;
            this.stroke = new ColorFill(Colors.Black);
            this.strokeDark = new ColorFill(Colors.White);

            // Groups default to square line caps, whereas SCircle and SEllipse default to butt
            // caps.
            this.strokeLineCap = StrokeLineCap.Square;
            this.strokeLineJoin = StrokeLineJoin.Miter;
            this.strokeWidth = 1;

            this.unknownAttributes = new List<UnknownAttribute>();
            this.transforms = new List<ISvgTransform>();

            this.elements = new List<ISvgElement>();

            this.Id = Guid.NewGuid();
        }

        /// <summary>
        /// elements.ToList() copies the argument array into a new list, so later changes to the
        /// array do not reach the group. With no arguments, the group ends up with an empty list.
        /// </summary>
        internal SGroup(params ISvgElement[] elements)
            : this()
        {
            this.Elements = elements.ToList();
        }

        public readonly bool Equals(SGroup other)
        {
            if (!ISvgHelpers.Equals(this, other))
            {
                return false;
            }

            // The null-conditional counts make a null list and an empty list differ (null versus
            // 0), and lists of different length fail here before any indexing.
            if (this.Elements?.Count != other.Elements?.Count)
            {
                return false;
            }

            // The counts matched, so a null list at this point means both lists are null, and that
            // case returns false.
            if (this.Elements is null)
            {
                return false;
            }

            // Children are compared position by position through their Equals(object) overrides.
            // The same children in another order, or a child of a different shape type at the same
            // index, make the groups unequal.
            for (int i = 0; i < this.Elements.Count; i++)
            {
                if (!this.Elements[i].Equals(other.Elements[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object? obj)
        {
            return obj is SGroup g && this.Equals(g);
        }

        /// <summary>
        /// HashCode.Add is order-sensitive, which matches the positional comparison in Equals.
        /// HashCode is seeded per process, so the resulting value is not stable between runs.
        /// </summary>
        public override readonly int GetHashCode()
        {
            var baseHash = ISvgHelpers.GetHashCode(this);
            var elementHashes = from e in this.Elements
                                select e.GetHashCode();

            var hash = new HashCode();
            hash.Add(baseHash);
            foreach (var elementHash in elementHashes)
            {
                hash.Add(elementHash);
            }

            return hash.ToHashCode();
        }
    }
}
