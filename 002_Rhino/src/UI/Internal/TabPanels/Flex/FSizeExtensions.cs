using Rhino.UI.Internal.TabPanels.IO.Structures;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.Flex
{
	/// <summary>
	/// Helpers that change a control's Sizing by building a new FSize and assigning it back,
	/// because FSize is a value type.
	/// </summary>
	internal static class FSizeExtensions
	{
		// Controls

		public static void ForceWidthFixed(this FlexControl? control, int delta)
		{
			if (control is null) return;
			// Zero or negative values are ignored, so these setters can never clear or shrink a
			// size to zero.
			if (delta <= 0) return;
			// Replaces the whole width dimension with a fixed one, dropping its previous kind and
			// bounds.
			control.Sizing = control.Sizing with { Width = FDimension.Fixed(delta) };
		}

		public static void ForceHeightFixed(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta <= 0) return;
			control.Sizing = control.Sizing with { Height = FDimension.Fixed(delta) };
		}

		public static void SetWidthTo(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta <= 0) return;
			// Keeps the dimension's kind and bounds and changes only Size; a fixed dimension is
			// changed here too, unlike FSize.MinWidth.
			var width = control.Sizing.Width with { Size = delta };
			control.Sizing = control.Sizing with { Width = width };
		}

		public static void SetHeightTo(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta <= 0) return;
			var height = control.Sizing.Height with { Size = delta };
			control.Sizing = control.Sizing with { Height = height };
		}

		public static void SetMinWidthTo(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta <= 0) return;
			// This bypasses FSize.MinWidth, so a minimum is set even on a fixed width.
			var width = control.Sizing.Width with { Minimum = delta };
			control.Sizing = control.Sizing with { Width = width };
		}

		public static void SetMinHeightTo(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta <= 0) return;
			var height = control.Sizing.Height with { Minimum = delta };
			control.Sizing = control.Sizing with { Height = height };
		}

		public static void SetMaxWidthTo(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta <= 0) return;
			var width = control.Sizing.Width with { Maximum = delta };
			control.Sizing = control.Sizing with { Width = width };
		}

		public static void SetMaxHeightTo(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta <= 0) return;
			var height = control.Sizing.Height with { Maximum = delta };
			control.Sizing = control.Sizing with { Height = height };
		}

		/// <summary>
		/// Grows the width of the specified <see cref="FlexControl"/> control by a specified increment.
		/// </summary>
		/// <param name="control">The <see cref="FlexControl"/> whose width is being modified.</param>
		/// <param name="delta">The amount by which to increase the width of the control.</param>
		public static void GrowWidthBy(this FlexControl? control, int delta)
		{
			if (control is null) return;
			// Negative deltas are allowed and shrink the value; only zero is skipped.
			if (delta == 0) return;
			var size = control.Sizing;
			// A local copy is needed because a property value cannot be passed by ref; it is
			// written back afterwards.
			FSize.GrowWidthBy(ref size, delta);
			control.Sizing = size;
		}

		/// <summary>
		/// Grows the height of the specified <see cref="FlexControl"/> control by a specified increment.
		/// </summary>
		/// <param name="control">The <see cref="FlexControl"/> whose height is being modified.</param>
		/// <param name="delta">The amount by which to increase the height of the control.</param>
		public static void GrowHeightBy(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta == 0) return;
			var size = control.Sizing;
			FSize.GrowHeightBy(ref size, delta);
			control.Sizing = size;
		}

		/// <summary>
		/// Grows the minimum width of the specified <see cref="FlexControl"/> control by a specified increment.
		/// </summary>
		/// <param name="control">The <see cref="FlexControl"/> whose minimum width is being modified.</param>
		/// <param name="delta">The amount by which to increase the minimum width of the control.</param>
		public static void GrowMinWidthBy(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta == 0) return;
			var size = control.Sizing;
			FSize.GrowMinWidthBy(ref size, delta);
			control.Sizing = size;
		}

		/// <summary>
		/// Grows the maximum width of the specified <see cref="FlexControl"/> control by a specified increment.
		/// </summary>
		/// <param name="control">The <see cref="FlexControl"/> whose maximum width is being modified.</param>
		/// <param name="delta">The amount by which to increase the maximum width of the control.</param>
		public static void GrowMaxWidthBy(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta == 0) return;
			var size = control.Sizing;
			FSize.GrowMaxWidthBy(ref size, delta);
			control.Sizing = size;
		}

		/// <summary>
		/// Grows the minimum height of the specified <see cref="FlexControl"/> control by a specified increment.
		/// </summary>
		/// <param name="control">The <see cref="FlexControl"/> whose minimum height is being modified.</param>
		/// <param name="delta">The amount by which to increase the minimum height of the control.</param>
		public static void GrowMinHeightBy(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta == 0) return;
			var size = control.Sizing;
			FSize.GrowMinHeightBy(ref size, delta);
			control.Sizing = size;
		}

		/// <summary>
		/// Grows the maximum height of the specified <see cref="FlexControl"/> control by a specified increment.
		/// </summary>
		/// <param name="control">The <see cref="FlexControl"/> whose maximum height is being modified.</param>
		/// <param name="delta">The amount by which to increase the maximum height of the control.</param>
		public static void GrowMaxHeightBy(this FlexControl? control, int delta)
		{
			if (control is null) return;
			if (delta == 0) return;
			var size = control.Sizing;
			FSize.GrowMaxHeightBy(ref size, delta);
			control.Sizing = size;
		}

		public static FDimension GetDimension(this FSize size, bool isHeight)
		{
			return isHeight ? size.Height : size.Width;
		}

		public static int GetDimension(this Eto.Drawing.Size size, bool isHeight)
		{
			return isHeight ? size.Height : size.Width;
		}

		public static int GetDimension(this Padding size, bool isHeight)
		{
			// Padding reports the sum of both sides, so this returns, for example, left plus
			// right, not one side.
			return isHeight ? size.Vertical : size.Horizontal;
		}
	}
}
