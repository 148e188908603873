using System;

namespace Rhino.UI.Internal.TabPanels.Flex
{
	/// <summary>
	/// Represents a size in two dimensions
	/// </summary>
	internal struct FSize : IEquatable<FSize>
	{
		/// <summary>
		/// Gets or sets the width dimension
		/// </summary>
		public FDimension Width { get; set; }

		/// <summary>
		/// Gets or sets the height dimension
		/// </summary>
		public FDimension Height { get; set; }

		/// <summary>
		/// Gets the width value
		/// </summary>
		public readonly int WidthValue => Width.Size;

		/// <summary>
		/// Gets the height value
		/// </summary>
		public readonly int HeightValue => Height.Size;

		/// <summary>
		/// Gets or sets the minimum width
		/// </summary>
		public int MinWidth
		{
			// Setters ignore a fixed width entirely, so a fixed dimension's bounds stay whatever
			// they were.
			get => Width.Minimum;
			set
			{
				if (Width.IsFixed) return;
				// FDimension is copied out, changed and written back because modifying
				// Width.Minimum in place would change only a temporary copy of the property value.
				var width = this.Width;
				width.Minimum = value;
				Width = width;
			}
		}

		/// <summary>
		/// Gets or sets the maximum width
		/// </summary>
		public int MaxWidth
		{
			get => Width.Maximum;
			set
			{
				if (Width.IsFixed) return;
				var width = this.Width;
				width.Maximum = value;
				Width = width;
			}
		}

		/// <summary>
		/// Gets or sets the minimum height
		/// </summary>
		public int MinHeight
		{
			get => Height.Minimum;
			set
			{
				if (Height.IsFixed) return;
				var height = this.Height;
				height.Minimum = value;
				Height = height;
			}
		}

		/// <summary>
		/// Gets or sets the maximum height
		/// </summary>
		public int MaxHeight
		{
			get => Height.Maximum;
			set
			{
				if (Height.IsFixed) return;
				var height = this.Height;
				height.Maximum = value;
				Height = height;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FSize"/> struct with default dimensions.
		/// </summary>
		public FSize()
		{
			// The parameterless constructor makes both axes Fit; a default(FSize) skips this
			// constructor and leaves both dimensions at their own default values.
			Width = FDimension.Fit();
			Height = FDimension.Fit();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FSize"/> struct with a specified width dimension.
		/// </summary>
		/// <param name="width">The width dimension.</param>
		public FSize(FDimension width)
		{
			Width = width;
			// Giving only a width makes the height Grow, not Fit as in the parameterless
			// constructor.
			Height = FDimension.Grow();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FSize"/> struct with specified width and height dimensions.
		/// </summary>
		/// <param name="width">The width dimension.</param>
		/// <param name="height">The height dimension.</param>
		public FSize(FDimension width, FDimension height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>
		/// Creates a new <see cref="FSize"/> instance with grow dimensions.
		/// </summary>
		/// <param name="minimum">The minimum value.</param>
		/// <param name="maximum">The maximum value.</param>
		/// <returns>A new instance of <see cref="FSize"/> with grow dimensions.</returns>
		public static FSize Grow(int minimum = 0, int maximum = int.MaxValue)
		{
			// Both axes get the same bounds; Grow(10, 50) gives a width and a height each limited
			// to between 10 and 50.
			return new FSize(FDimension.Grow(minimum, maximum), FDimension.Grow(minimum, maximum));
		}

		/// <summary>
		/// Creates a new <see cref="FSize"/> instance with fit dimensions.
		/// </summary>
		/// <param name="minimum">The minimum value.</param>
		/// <param name="maximum">The maximum value.</param>
		/// <returns>A new instance of <see cref="FSize"/> with fit dimensions.</returns>
		public static FSize Fit(int minimum = 0, int maximum = int.MaxValue)
		{
			return new FSize(FDimension.Fit(minimum, maximum), FDimension.Fit(minimum, maximum));
		}

		/// <summary>
		/// Creates a new <see cref="FSize"/> instance with fixed dimensions.
		/// </summary>
		/// <param name="width">The fixed width value.</param>
		/// <param name="height">The fixed height value.</param>
		/// <returns>A new instance of <see cref="FSize"/> with fixed dimensions.</returns>
		public static FSize Fixed(int width, int height)
		{
			return new FSize(FDimension.Fixed(width), FDimension.Fixed(height));
		}

		/// <summary>
		/// Creates a new <see cref="FSize"/> instance with a percentage width and a growing height.
		/// </summary>
		/// <param name="percent">The percentage value.</param>
		/// <returns>A new instance of <see cref="FSize"/> with a percentage width.</returns>
		public static FSize PercentageVertical(int percent)
		{
			// "Vertical" refers to a percentage on the width, with the height growing to fill.
			return new FSize(FDimension.Percentage(percent), FDimension.Grow());
		}

		/// <summary>
		/// Creates a new <see cref="FSize"/> instance with a growing width and a percentage height.
		/// </summary>
		/// <param name="percent">The percentage value.</param>
		/// <returns>A new instance of <see cref="FSize"/> with a percentage height.</returns>
		public static FSize PercentageHorizontal(int percent)
		{
			return new FSize(FDimension.Grow(), FDimension.Percentage(percent));
		}

		/// <summary>
		/// Modifies the width dimension by increasing its current size by a specified increment.
		/// </summary>
		/// <param name="size">The <see cref="FSize"/> object to modify.</param>
		/// <param name="delta">The amount by which to increase the dimension's current size. If the dimension is fixed, this method returns without making any changes.</param>
		public static void GrowWidthBy(ref FSize size, int delta)
		{
			if (size.Width.IsFixed) return;
			// The with-expression builds a new FSize and assigns it through ref, so the caller's
			// variable is replaced, not a copy.
			size = size with { Width = size.Width.GrowBy(delta) };
		}

		/// <summary>
		/// Modifies the height dimension by increasing its current size by a specified increment.
		/// </summary>
		/// <param name="size">The <see cref="FSize"/> object to modify.</param>
		/// <param name="delta">The amount by which to increase the dimension's current size. If the dimension is fixed, this method returns without making any changes.</param>
		public static void GrowHeightBy(ref FSize size, int delta)
		{
			if (size.Height.IsFixed) return;
			size = size with { Height = size.Height.GrowBy(delta) };
		}

		/// <summary>
		/// Modifies the minimum width dimension by increasing its current value by a specified increment.
		/// </summary>
		/// <param name="size">The <see cref="FSize"/> object to modify.</param>
		/// <param name="delta">The amount by which to increase the minimum width dimension's current value. If the width is fixed, this method returns without making any changes.</param>
		public static void GrowMinWidthBy(ref FSize size, int delta)
		{
			if (size.Width.IsFixed) return;
			// MinWidth's own setter also ignores fixed widths, so this early return only skips
			// building the copy.
			size = size with { MinWidth = size.MinWidth + delta };
		}

		/// <summary>
		/// Modifies the minimum height dimension by increasing its current value by a specified increment.
		/// </summary>
		/// <param name="size">The <see cref="FSize"/> object to modify.</param>
		/// <param name="delta">The amount by which to increase the minimum height dimension's current value. If the height dimension is fixed, this method returns without making any changes.</param>
		public static void GrowMinHeightBy(ref FSize size, int delta)
		{
			if (size.Height.IsFixed) return;
			size = size with { MinHeight = size.MinHeight + delta };
		}

		/// <summary>
		/// Modifies the maximum width dimension by increasing its current value by a specified increment.
		/// </summary>
		/// <param name="size">The <see cref="FSize"/> object to modify.</param>
		/// <param name="delta">The amount by which to increase the maximum width dimension's current value. If the width is fixed, this method returns without making any changes.</param>
		public static void GrowMaxWidthBy(ref FSize size, int delta)
		{
			if (size.Width.IsFixed) return;
			size = size with { MaxWidth = size.MaxWidth + delta };
		}

		/// <summary>
		/// Modifies the maximum height dimension by increasing its current value by a specified increment.
		/// </summary>
		/// <param name="size">The <see cref="FSize"/> object to modify.</param>
		/// <param name="delta">The amount by which to increase the maximum height dimension's current value. If the height dimension is fixed, this method returns without making any changes.</param>
		public static void GrowMaxHeightBy(ref FSize size, int delta)
		{
			if (size.Height.IsFixed) return;
			size = size with { MaxHeight = size.MaxHeight + delta };
		}

		public static FSize operator +(FSize size)
		{
			return size with { Width = +size.Width, Height = +size.Height };
		}

		public static FSize operator -(FSize size)
		{
			return size with { Width = -size.Width, Height = -size.Height };
		}

		public static FSize operator --(FSize size)
		{
			// Applies the dimension's own minus-one to both axes; what that does to the bounds
			// depends on FDimension's operator.
			return size with { Width = size.Width - 1, Height = size.Height - 1 };
		}

		public static FSize operator ++(FSize size)
		{
			return size with { Width = size.Width + 1, Height = size.Height + 1 };
		}

		/// <summary>
		/// The comparison is by current size only; bounds and kind are ignored, and both axes must
		/// pass, so neither &lt;= nor &gt;= may hold for two sizes (for example 10x20 against
		/// 20x10).
		/// </summary>
		public static bool operator <=(FSize left, FSize right)
		{
			if (left.WidthValue > right.WidthValue) return false;
			if (left.HeightValue > right.HeightValue) return false;
			return true;
		}

		public static bool operator >=(FSize left, FSize right)
		{
			if (left.WidthValue < right.WidthValue) return false;
			if (left.HeightValue < right.HeightValue) return false;
			return true;
		}

		public static FSize operator +(FSize size, int value)
		{
			return size with { Width = size.Width + value, Height = size.Height + value };
		}

		public static FSize operator -(FSize size, int value)
		{
			return size with { Width = size.Width - value, Height = size.Height - value };
		}

		public static FSize operator *(FSize size, int value)
		{
			return size with { Width = size.Width * value, Height = size.Height * value };
		}

		public static FSize operator /(FSize size, int value)
		{
			// Dividing by zero leaves the size unchanged instead of throwing.
			return size with
			{
				Width = value == 0 ? size.Width : size.Width / value,
				Height = value == 0 ? size.Height : size.Height / value,
			};
		}

		public override string ToString()
		{
			// Fixed sizes print only their numbers; other kinds fall back to each dimension's own
			// ToString.
			if (Width.IsFixed && Height.IsFixed) return $"Fx {Width.Size} Fy {Height.Size}";
			return $"X {Width}, Y {Height}";
		}

		public override bool Equals(object? obj)
		{
			if (obj is FSize size) return Equals(size);
			return false;
		}

		public bool Equals(FSize other)
		{
			// Equality compares the full dimensions, including kind and bounds, unlike <= and >=,
			// which compare sizes only.
			if (!Width.Equals(other.Width)) return false;
			if (!Height.Equals(other.Height)) return false;
			return true;
		}

		public override int GetHashCode()
		{
			// XOR makes a size and its transpose hash the same, and makes equal width and height
			// hash to zero; this still satisfies the equality contract.
			return Width.GetHashCode() ^ Height.GetHashCode();
		}
	}
}
