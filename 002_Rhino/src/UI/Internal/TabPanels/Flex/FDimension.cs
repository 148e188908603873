using System;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    /// <summary>
    ///     Implicitly converts to an integer. Can be directly compared to integers as
    ///     well. Methods also exist for comparison to other types that
    ///     can be converted to doubles.
    /// </summary>
    /// <remarks>This behaves like Math.min/max with "Size" being the Value.</remarks>
    internal struct FDimension : IComparable, IEquatable<FDimension>
    {
        /// <summary>
        /// Style is fixed at construction; only size and bounds change afterwards.
        /// </summary>
        enum SizingStyle
        {
            /// <summary>
            ///     The size is currently invalid. Interpreted by the layout code as
            ///     [Good Looking Default].
            /// </summary>
            None,

            /// <summary>A fixed size</summary>
            Fixed,

            /// <summary>Can stretch to fill all available space</summary>
            Grow,

            /// <summary>Will stretch to fill remaining space</summary>
            Fit,

            /// <summary>A percentage size of its parent</summary>
            Percentage,
        }

        private int _size;
        private int _minimum;
        private int _maximum;


        private int PrivateSize
        {
            readonly get => _size;
            set => _size = value;

        }
        private int PrivateMinimum
        {
            readonly get => _minimum;
            set => _minimum = value;

        }
        private int PrivateMaximum
        {
            readonly get => _maximum;
            set => _maximum = value;

        }




        /// <summary>
        ///     Optional minimum size. Only needed if the dimension is to Grow or Fit.
        /// </summary>
        public int Minimum
        {
            get => PrivateMinimum;
            set
            {
                // Fixed dimensions keep size, minimum and maximum equal, so bound changes are
                // ignored.
                if (IsFixed) { return; }

                // don't allow negative dimensions
                int minimum = value;
                if (minimum < 0)
                {
                    minimum = 0;
                }

                // The minimum is clamped to the maximum, e.g. minimum 50 with maximum 30 stores
                // 30, and size is raised to the new minimum.
                PrivateMinimum = minimum <= PrivateMaximum
                    ? minimum
                    : PrivateMaximum;

                if (PrivateMinimum > Size)
                {
                    Size = PrivateMinimum;
                }
            }
        }

        /// <summary>
        ///     Optional maximum size. Only needed if the dimension is Grow
        ///     or Fit and you also want a maximum size.
        /// </summary>
        public int Maximum
        {
            get => PrivateMaximum;
            set
            {
                if (IsFixed) { return; }

                // The maximum cannot fall below the minimum, e.g. maximum 10 with minimum 20
                // stores 20; size is lowered to fit.
                PrivateMaximum = value >= PrivateMinimum
                    ? value
                    : PrivateMinimum;

                if (PrivateMaximum < Size)
                {
                    Size = PrivateMaximum;
                }
            }
        }

        /// <summary>
        ///     Percentage size relative to the parent.
        /// </summary>
        public int Percent { get; set; }

        /// <summary>
        ///     The current size in effect.
        /// </summary>
        /// <value>
        ///     Setting the Size outside the Minimum..Maximum range
        ///     automatically sets it to the closer of the two bounds.
        /// </value>
        public int Size
        {
            get => PrivateSize;
            set
            {
                // Bounds are checked before zero, so with minimum 0 a negative value becomes 0,
                // e.g. -5 with minimum 10 gives 10.
                PrivateSize = value switch
                {
                    // don't allow negative dimensions
                    _ when value < Minimum => Minimum,
                    _ when value > Maximum => Maximum,
                    _ when value < 0 => 0,
                    _ => value,
                };
            }
        }

        /// <summary>
        ///     Sizing strategy when layed out
        /// </summary>
        private SizingStyle Style { get; }

        /// <summary>
        ///     True if this is grow style.
        /// </summary>
        public readonly bool IsGrow => Style == SizingStyle.Grow;

        /// <summary>
        ///     true if this is a fixed-size dimension
        /// </summary>
        public readonly bool IsFixed => Style == SizingStyle.Fixed;

        /// <summary>
        ///     true if this is a fit-size dimension
        /// </summary>
        public readonly bool IsFit => Style == SizingStyle.Fit;

        /// <summary>
        ///     True if this is percent style.
        /// </summary>
        public readonly bool IsPercent => Style == SizingStyle.Percentage;

        /// <summary>
        ///     true if this is a fit-size or grow dimension
        /// </summary>
        public readonly bool IsFitOrGrow => Style is SizingStyle.Fit or SizingStyle.Grow;


        /// <summary>
        ///     Initializes a new 'none' dimension that isn't positioned correctly
        /// </summary>
        /// <param name="size">The value to store as the size</param>
        /// <param name="minimum">Minimum size of a control</param>
        /// <param name="maximum">Maximum size of a control</param>
        /// <param name="style">Type of dimension we initialize</param>
        private FDimension(int size, int minimum = 0, int maximum = int.MaxValue, SizingStyle style = SizingStyle.None)
            : this()
        {
            PrivateMinimum = minimum;
            PrivateMaximum = maximum;
            PrivateSize = size;
            Style = style;
            Percent = 0;
        }


        /// <summary>
        /// Size starts at the minimum; a negative minimum becomes 0 and a maximum below minimum is
        /// raised to it, e.g. Grow(40, 10) is 40..40.
        /// </summary>
        public static FDimension Grow(int minimum = 0, int maximum = int.MaxValue)
        {
            if (minimum < 0) { minimum = 0; }
            if (maximum < minimum) { maximum = minimum; }
            return new FDimension(minimum, minimum, maximum, SizingStyle.Grow);
        }

        public static FDimension Fixed(int size)
        {
            // Negative sizes are coerced to zero,
            // as in all other situations.
            if (size < 0) { size = 0; }
            return new FDimension(size, size, size, SizingStyle.Fixed);
        }

        public static FDimension Fit(int minimum = 0, int maximum = int.MaxValue)
        {
            if (minimum < 0) { minimum = 0; }
            if (maximum < minimum) { maximum = minimum; }
            return new FDimension(minimum, minimum, maximum, SizingStyle.Fit);
        }

        /// <summary>
        /// Percent is clamped to 0..100 but size starts at 0 until layout resolves it; minimum and
        /// maximum are not checked here.
        /// </summary>
        public static FDimension Percentage(int percent, int minimum = 0, int maximum = int.MaxValue)
        {
            int value = percent switch
            {
                _ when percent > 100 => 100,
                _ when percent < 0 => 0,
                _ => percent
            };
            return new FDimension(0, minimum, maximum, SizingStyle.Percentage) { Percent = value };
        }

        /// <summary>
        /// Only the maximum and zero are applied here; the Size setter then also raises the result
        /// to the minimum.
        /// </summary>
        public FDimension GrowBy(int delta)
        {
            int newSize = Size + delta;
            if (newSize > Maximum)
                newSize = Maximum;
            if (newSize < 0)
                newSize = 0;
            var ans = this;
            ans.Size = newSize;
            return ans;
        }


        public static FDimension operator +(FDimension dim) => dim;

        /// <summary>
        /// Negation always clamps: with minimum 0 any negated positive size becomes 0.
        /// </summary>
        public static FDimension operator -(FDimension dim)
        {
            var ans = dim;
            ans.Size = -dim.Size;
            return ans;
        }

        public static FDimension operator ++(FDimension dim)
        {
            var ans = dim;
            ans.Size = dim.Size + 1;
            return ans;
        }

        public static FDimension operator --(FDimension dim)
        {
            var ans = dim;
            ans.Size = dim.Size - 1;
            return ans;
        }

        public static FDimension operator +(FDimension dim, int add)
        {
            var ans = dim;
            ans.Size = dim.Size + add;
            return ans;
        }

        public static FDimension operator +(int add, FDimension dim)
            => dim + add;

        public static FDimension operator -(FDimension dim, int sub)
        {
            var ans = dim;
            ans.Size = dim.Size - sub;
            return ans;
        }

        /// <summary>
        /// The result is sub minus the size, then clamped, e.g. 100 - Fixed(30) stays 30 because
        /// fixed bounds pin it.
        /// </summary>
        public static FDimension operator -(int sub, FDimension dim)
        {
            var ans = dim;
            ans.Size = sub - dim.Size;
            return ans;
        }

        public static FDimension operator *(FDimension dim, int factor)
        {
            var ans = dim;
            ans.Size = dim.Size * factor;
            return ans;
        }

        public static FDimension operator *(int factor, FDimension dim)
            => dim * factor;

        public static FDimension operator /(FDimension dim, int divisor)
        {
            // Division by zero returns the dimension unchanged instead of throwing.
            if (divisor == 0) { return dim; }

            var ans = dim;
            ans.Size = divisor == 0 ? 0 : dim.Size / divisor;
            return ans;
        }

        public static FDimension operator /(int dividend, FDimension dim)
        {
            // A zero dividend returns the dimension unchanged; a zero size yields 0 instead of
            // dividing by zero.
            if (dividend == 0) { return dim; }

            var ans = dim;
            ans.Size = dim.Size == 0 ? 0 : dividend / dim.Size;
            return ans;
        }

        public static implicit operator int(FDimension dim)
            => dim.Size;

        public override string ToString()
        {
            if (Style == SizingStyle.Percentage)
            {
                return $"{Percent:0}%";
            }

            string str = Style switch
            {
                SizingStyle.Fixed => "Fx",
                SizingStyle.Fit => "Ft",
                SizingStyle.Grow => "G",
                SizingStyle.Percentage => "%",
                _ => "",
            };
            str += " ";
            if (Minimum > 0)
            {
                str += $"{Minimum} < ";
            }
            str += $"{Size}";

            if (Maximum != int.MaxValue)
            {
                str += $" < {Maximum}";
            }

            return str;
        }

        /// <inheritdoc/>
        public int CompareTo(object obj)
        {
            // This size is compared to the argument, so a larger argument yields a negative result;
            // unknown types compare as -1.
            return obj switch
            {
                FDimension dim => Size.CompareTo(dim.Size),
                int i => Size.CompareTo(i),
                float f => ((float)Size).CompareTo(f),
                decimal d => ((decimal)Size).CompareTo(d),
                double d => ((double)Size).CompareTo(d),
                _ => -1,
            };
        }

        /// <inheritdoc/>
        public override bool Equals(object other)
        {
            if (other is FDimension dim)
            {
                return Equals(dim);
            }
            return false;
        }

        /// <inheritdoc/>
        public bool Equals(FDimension other)
        {
            if (Style != other.Style) { return false; }
            if (Minimum != other.Minimum) { return false; }
            if (Maximum != other.Maximum) { return false; }
            if (Percent != other.Percent) { return false; }
            if (Size != other.Size) { return false; }
            return true;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Style and percent are left out of the hash; equal dimensions still hash equally.
            return Minimum ^ Size ^ Maximum;
        }
    }
}
