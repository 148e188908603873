using Rhino.UI.Internal.DockBars.CommandBars;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
	/// <summary>
	/// Internal class that dynamically handles wrapping items onto a new row.
	/// 
	/// Layout can't wrap items into rows.  So we need to implement this custom layout.
	/// To do this, we create a top level table, then create each row as a child.
	/// 
	/// If we know the available width, we can call NewRow() to create a new row.
	/// If Add() is called with skipIfFirst when in a new row, nothing will be added.
	/// </summary>
	class WrappingLayout : Panel
	{
		readonly TableLayout _top = new TableLayout();
		TableLayout _table;
		TableRow _row;
		float _currentWidth;
		bool _canExpand;
		Size _spacing;

		/// <summary>
		/// Gets or sets the spacing between items
		/// </summary>
		/// <value>The spacing.</value>
		public Size Spacing
		{
			get { return _spacing; }
			set
			{
				_spacing = value;
				if (_table != null)
					_table.Spacing = value;
				_top.Spacing = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum width to not wrap items
		/// </summary>
		/// <value>The width of the max.</value>
		public int MaxWidth { get; set; }

		/// <summary>
		/// Gets or sets the padding within the layout
		/// </summary>
		/// <value>The padding.</value>
		public new Padding Padding
		{
			get { return base.Padding; }
			set
			{
				// Keeps the running width consistent when the left padding changes mid-row.
				_currentWidth -= base.Padding.Left;
				base.Padding = value;
				_currentWidth += value.Left;
			}
		}

		public WrappingLayout()
		{
			Content = _top;
		}

		/// <summary>
		/// Gets the number of rows
		/// </summary>
		/// <value>The number of rows.</value>
		public int RowCount
		{
			get { return _top.Rows.Count; }
		}

		/// <summary>
		///     Determines whether the specified widths of items fit on one row.
		/// </summary>
		/// <returns><c>true</c> if the specified widths fit on one row; otherwise, <c>false</c>.</returns>
		/// <param name="widths">Provide widths to determine whether all of those items can fit on one row.</param>
		public bool FitsOnOneRow(params float[] widths)
		{
			// The first item is always accepted, even if it alone exceeds MaxWidth.
			float actualWidth = Padding.Left;
			for (var i = 0; i < widths.Length; i++)
			{
				if (i > 0)
				{
					if (actualWidth + widths[i] + Spacing.Width + Padding.Right > MaxWidth)
						return false;
				}
				actualWidth += widths[i] + Spacing.Width;
			}
			return true;
		}

		/// <summary>
		/// Starts a new row for the next item that is added
		/// </summary>
		public void NewRow()
		{
			if (!_canExpand)
				_row?.Cells.Add(new TableCell { ScaleWidth = true });
			_table = null;
			_row = null;
		}

		/// <summary>
		/// Adds a control to the tree following the wrapping rules you specified
		/// </summary>
		/// <param name="child">The control to add</param>
		/// <param name="expand">Whether to expand or not</param>
		/// <param name="centered">Whether to center vertically in the row</param>
		/// <param name="skipIfFirst">If set to <c>true</c> and this is the first item of the row, is not added. This is useful when wrapping items and you don't know how many items will be in the new row.</param>
		public void Add(Control child, bool expand = false, bool centered = false, bool skipIfFirst = false)
		{
			var preferredSize = child.GetPreferredSize();
			// A width of e.g. 40 + 30 + 5 + 5 over a MaxWidth of 75 starts a new row.
			if (_table == null || _row == null || _currentWidth + preferredSize.Width + _table.Spacing.Width + Padding.Right > MaxWidth)
			{
				// new row
				if (!_canExpand)
					_row?.Cells.Add(new TableCell { ScaleWidth = true });

				_table = new TableLayout { Spacing = this.Spacing };
				_row = new TableRow();

				_table.Rows.Add(_row);
				_top.Rows.Add(_table);

				_currentWidth = Padding.Left;
				_canExpand = false;
			}

			if (centered)
			{
				// Null rows above and below absorb extra height, centring the child vertically.
				child = new TableLayout(
					null,
					child,
					null
				);
			}

			// The row is already created, so a skipped item leaves an empty row behind.
			if (skipIfFirst && _row.Cells.Count == 0)
				return;

			_currentWidth += preferredSize.Width + _table.Spacing.Width;
			_row.Cells.Add(new TableCell { Control = child, ScaleWidth = expand });
			if (expand)
				_canExpand = true;
		}

		protected override void OnPreLoad(System.EventArgs e)
		{
			base.OnPreLoad(e);
			// Pads the final row the same way, since no later Add will close it.
			if (!_canExpand)
				_row?.Cells.Add(new TableCell { ScaleWidth = true });
		}
	}
}
