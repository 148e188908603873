/*
 * Arranges a list of child controls in a grid on a PixelLayout that fills this panel. Every change
 * to Items adds or removes the child on that PixelLayout and asks for a new layout. Layout runs on
 * the UI thread and either centers the grid (CenterAlign) or flows items from the top-left corner.
 * Items flow across and wrap down in Horizontal mode, or flow down and wrap right otherwise. Each
 * pass sets the MinimumSize needed by the content and updates Rows and Columns, whose setters
 * raise change events. Size changes start a new layout only when the relevant size differs from
 * the cached last width and height.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Eto.Drawing;
using Eto.Forms;
using System.Linq;
using Rhino.UI.Runtime;

namespace Rhino.UI.Controls
{
    public class ControlGridLayout : Panel
    {
        /// <summary>
        /// Holds every control in Items, which are placed by absolute position through Move.
        /// </summary>
        private readonly PixelLayout m_layout;
        /// <summary>
        /// Last size seen by OnSizeChanged. The value -1 marks it as unknown so that the next size
        /// change always lays out again.
        /// </summary>
        private int m_last_width = -1;
        private int m_last_height = -1;
        private int m_items_per_row_x;
        private int m_rows;
        private int m_items_per_column_y;
        private int m_columns;
        private GridWrapMode m_grid_wrap_mode;
        /// <summary>
        /// When false, size changes update the cached size but skip layout. Setting it back to true
        /// forces a layout right away.
        /// </summary>
        private bool m_arrangecontrols = true;

        public GridWrapMode GridWrapMode
        {
            get
            {
                return m_grid_wrap_mode;
            }
            set
            {
                m_grid_wrap_mode = value;
                // Unlike ItemSize, ItemPadding, Wrap or CenterAlign, which only take effect at the
                // next layout, a mode change relayouts at once.
                Layout(true);
            }
        }

        public bool ArrangeControls
        {
            get
            {
                return m_arrangecontrols;
            }
            set
            {
                m_arrangecontrols = value;
                if (value)
                    Layout(true);
            }
        }

        /// <summary>
        /// Default padding is 8 pixels on every side, so each cell is ItemSize plus 16 in each
        /// direction.
        /// </summary>
        public Padding ItemPadding { get; set; } = new Padding(8);

        public bool Wrap { get; set; } = true;

        public ControlGridLayout()
        {
            m_layout = new PixelLayout();
            base.Content = m_layout;
            Items = new ControlCollection { Parent = this };
        }

        /// <summary>
        /// Clearing the cached size makes the next OnSizeChanged lay out again, even if the size
        /// has not changed.
        /// </summary>
        protected void InvalidateAndRelayout()
        {
            m_last_width = -1;
            m_last_height = -1;
            Layout(true);
        }

        public Size ItemSize { get; set; }

        public Collection<Control> Items { get; }

        public bool CenterAlign { get; set; }

        public bool StretchItemsToWidth { get; set; }

        /// <summary>
        /// When set, vertical mode uses it to shrink each column to its widest item, capped at
        /// ItemSize.Width (see SizeColumn).
        /// </summary>
        internal Func<Control, int> MeasureItemWidth { get; set; }

        public int Rows
        {
            get { return m_rows; }
            // Raises RowsChanged only when the count really changes, so repeated layouts with the
            // same result stay silent.
            private set
            {
                if (value == m_rows)
                    return;
                m_rows = value;
                if (RowsChanged != null)
                    RowsChanged(this, EventArgs.Empty);
            }
        }

        public int Columns
        {
            get { return m_columns; }
            private set
            {
                if (value == m_columns)
                    return;
                m_columns = value;
                if (ColumnsChanged != null)
                    ColumnsChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler RowsChanged;
        public event EventHandler ColumnsChanged;

        /// <summary>
        /// Centered layout. For example, a 300 pixel width with a 64 pixel item and 8 pixel padding
        /// gives 80 pixel cells, so 3 fit per row. With 7 items this gives Rows 3, and the grid
        /// starts at left 150 - 40*3 = 30.
        /// </summary>
        private void LayoutCenter(bool force)
        {
            if ((!Loaded || !ArrangeControls) && !force)
                return;
            // A zero size means the panel has not been measured yet, so there is nothing to center
            // in.
            if (Size == new Size(0, 0))
                return;

            m_layout.SuspendLayout();
            var item_occupying_size = ItemSize + ItemPadding.Size;
            var item_width_with_padding = ItemSize.Width + ItemPadding.Left + ItemPadding.Right;
            var item_height_with_padding = ItemSize.Height + ItemPadding.Top + ItemPadding.Bottom;



            if (GridWrapMode == GridWrapMode.Horizontal)
            {
                // At least one item per row, even if the panel is narrower than one cell. The
                // count is then clamped to Items.Count, so a short list is centered by its own
                // width.
                m_items_per_row_x = Math.Max(1, Size.Width / item_width_with_padding);

                if (m_items_per_row_x > Items.Count)
                    m_items_per_row_x = Items.Count;

                Rows = m_items_per_row_x == 0 ? 0 : (int)Math.Ceiling((double)Items.Count / (double)m_items_per_row_x);
                Columns = m_items_per_row_x;

                var left = Width / 2 - item_width_with_padding / 2 * m_items_per_row_x;

                var total_height = item_height_with_padding * Rows;
                var top = Height / 2 - (ItemSize.Height + ItemPadding.Bottom) * Rows / 2 + ItemPadding.Top;
                // When the content is taller than the panel, it is pinned to the top padding
                // instead of centered, so the first row stays visible.
                if (top < ItemPadding.Top)
                    top = ItemPadding.Top;

                if (total_height > Height)
                    top = ItemPadding.Top;

                var point = new Point(left, top);
                for (int i = 0; i < Items.Count; ++i)
                {
                    var c = Items[i];
                    c.Size = ItemSize;

                    // if we're out of room, wrap down
                    if (point.X + item_width_with_padding > Width)
                    {
                        // In the 7 item, 3 per row example, the last item has 1 remaining. It is
                        // centered at X = 150 - 40 = 110 instead of starting at left.
                        var remaining_items = Items.Count - i;
                        //handle remaining items on the last  row
                        if (remaining_items < m_items_per_row_x)
                            point.X = Width / 2 - item_width_with_padding / 2 * remaining_items;
                        else
                            point.X = left;
                        point.Y += item_height_with_padding;
                    }

                    // move the control to the current location
                    m_layout.Move(c, point);

                    // advance point to next position
                    point.X += item_occupying_size.Width;
                }

                // Only the height is raised to fit all rows; the width keeps the existing minimum.
                MinimumSize = new Size(MinimumSize.Width, total_height);
            }
            else
            {
                // Mirrors the horizontal branch with the axes swapped: items per column come from
                // the height, and the result fixes the minimum width.
                m_items_per_column_y = Size.Height / item_height_with_padding;

                if (m_items_per_column_y > Items.Count)
                    m_items_per_column_y = Items.Count;

                Columns = (int)Math.Ceiling((double)Items.Count / (double)m_items_per_column_y);
                Rows = m_items_per_column_y;

                var top = Height / 2 - item_height_with_padding / 2 * m_items_per_column_y;

                var total_width = item_width_with_padding * Columns;
                var left = Width / 2 - (ItemSize.Width + ItemPadding.Left) * Columns / 2 + ItemPadding.Right;
                if (left < ItemPadding.Left)
                    left = ItemPadding.Left;

                if (total_width > Width)
                    left = ItemPadding.Left;

                var point = new Point(left, top);
                for (int i = 0; i < Items.Count; ++i)
                {
                    var c = Items[i];
                    c.Size = ItemSize;

                    // if we're out of room, wrap to the next column
                    if (point.Y + item_height_with_padding > Height)
                    {
                        var remaining_items = Items.Count - i;
                        //handle remaining items on the last  column
                        if (remaining_items < m_items_per_column_y)
                            point.Y = Height / 2 - item_height_with_padding / 2 * remaining_items;
                        else
                            point.Y = top;
                        point.X += item_width_with_padding;
                    }

                    // move the control to the current location
                    m_layout.Move(c, point);

                    // advance point to next position
                    point.Y += item_occupying_size.Height;
                }

                MinimumSize = new Size(total_width, MinimumSize.Height);
            }

            m_layout.ResumeLayout();
        }

        /// <summary>
        /// Layout is skipped only when it is not forced, not loaded and not arranging. Calls from
        /// another thread are posted to the UI thread, so the pass runs later and not before this
        /// method returns.
        /// </summary>
        private void Layout(bool force)
        {
            if (!force && !Loaded && !ArrangeControls)
                return;

            if (PlatformServiceProvider.Service.InvokeRequired(this))
            {
                Application.Instance.AsyncInvoke(() =>
                {
                    LayoutWorker(force);
                });
            }
            else
                LayoutWorker(force);
        }

        private void LayoutWorker(bool force)
        {
            if (CenterAlign)
            {
                LayoutCenter(force);
                return;
            }

            // Top-left flow: each cell advances by ItemSize plus padding, and the control sits
            // inside it offset by the left and top padding.
            if (GridWrapMode == GridWrapMode.Horizontal)
            {
                m_layout.SuspendLayout();

                var location = new Point(0, 0);
                var item_size = ItemSize + ItemPadding.Size;
                var item_location = new Point(ItemPadding.Left, ItemPadding.Top);
                var container_size = Size;
                var do_not_wrap = !Wrap;
                var stretched_size = item_size;
                var stretched_item_size = ItemSize;

                // Stretching spreads the whole width evenly over the items that fit in a row. For
                // example, width 250 with 80 pixel cells gives 3 per row at 83 each, and each
                // control becomes 83 - 16 = 67 wide.
                if (StretchItemsToWidth && !do_not_wrap && Items.Count > 0 && container_size.Width > 0 && item_size.Width > 0)
                {
                    var items_per_row = Math.Min(Items.Count, Math.Max(1, container_size.Width / item_size.Width));
                    var width_per_item = container_size.Width / items_per_row;
                    if (width_per_item > item_size.Width)
                    {
                        stretched_size = new Size(width_per_item, item_size.Height);
                        stretched_item_size = new Size(width_per_item - ItemPadding.Horizontal, ItemSize.Height);
                    }
                }

                var rows = 1;
                var first_row_count = 0;

                foreach (var c in Items)
                {
                    c.Size = stretched_item_size;

                    // if the wrap is enabled, we need to wrap down
                    if (!do_not_wrap && location.X + stretched_size.Width > container_size.Width)
                    {
                        // this will skip wrapping if we are at already at the very left. this avoids the infinite wrap loop in StretchItemsToWidth mode
                        if (!StretchItemsToWidth || location.X != 0)
                        {
                            location.X = 0;
                            location.Y += stretched_size.Height;
                            ++rows;
                        }
                    }
                    // Counts the items placed before the first wrap, which is reported as Columns.
                    if (rows == 1) ++first_row_count;

                    // move the control to the current location
                    m_layout.Move(c, location + item_location);

                    // advance the location to the next one
                    location.X += stretched_size.Width;
                }

                // Adds the height of the last row, so location.Y becomes the full content height.
                // With no items the minimum height stays 0.
                if (Items.Count > 0)
                    location.Y += stretched_size.Height;

                // at the end, the location is where the bottom wrap position for the content, so we can restrict the size to that
                var min_size = MinimumSize;
                MinimumSize = new Size(min_size.Width, location.Y);
                m_layout.ResumeLayout();
                Rows = rows;
                Columns = first_row_count;
            }
            else
            {
                // Column flow: columns can differ in width. Each one is sized by SizeColumn only
                // once it is complete, so the next column starts after the real width.
                m_layout.SuspendLayout();

                var location = new Point(0, 0);
                var item_size = ItemSize + ItemPadding.Size;
                var item_location = new Point(ItemPadding.Left, ItemPadding.Top);
                var container_size = Size;
                var do_not_wrap = !Wrap;

                var rows = 1;
                var first_row_count = 0;
                var first = 0;
                for (int i = 0; i < Items.Count; ++i)
                {
                    // if the wrap is enabled, we need to wrap to the next column
                    if (!do_not_wrap && location.Y + item_size.Height > container_size.Height)
                    {
                        // Sizes the items from first up to i (i itself excluded), which make up
                        // the finished column, then moves right by its width plus horizontal
                        // padding.
                        location.X += SizeColumn(first, i) + ItemPadding.Horizontal;
                        location.Y = 0;
                        ++rows;
                        first = i;
                    }
                    if (rows == 1) ++first_row_count;

                    // move the control to the current location
                    m_layout.Move(Items[i], location + item_location);

                    // advance the location to the next one
                    location.Y += item_size.Height;
                }

                // The final column is still open after the loop, so it is sized here and its width
                // is added to get the total content width.
                if (Items.Count > 0)
                    location.X += SizeColumn(first, Items.Count) + ItemPadding.Horizontal;

                // at the end, the location is the right wrap position for the content, so we can restrict the size to that
                var min_size = MinimumSize;
                MinimumSize = new Size(location.X, min_size.Height);
                m_layout.ResumeLayout();
                // In this mode the wrap counter counts columns, and the first column's item count
                // becomes Rows.
                Columns = rows;
                Rows = first_row_count;
            }
        }

        /// <summary>
        /// Sets every item in the half-open range [first, last) to the column width and height
        /// ItemSize.Height, then returns that width. For example, measured widths 40 and 55 with
        /// ItemSize.Width 64 give 55. With a measurer and an empty range, the width is 0.
        /// </summary>
        private int SizeColumn(int first, int last)
        {
            var column_width = ItemSize.Width;
            if (MeasureItemWidth != null)
            {
                column_width = 0;
                for (int i = first; i < last; i++)
                {
                    column_width = Math.Max(column_width, MeasureItemWidth(Items[i]));
                }
                column_width = Math.Min(column_width, ItemSize.Width);
            }

            for (int i = first; i < last; i++)
            {
                Items[i].Size = new Size(column_width, ItemSize.Height);
            }

            return column_width;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Horizontal mode reacts to changes in either dimension and ignores a zero width or
            // height. Vertical mode compares only the height.
            if (GridWrapMode == GridWrapMode.Horizontal)
            {
                var width = Size.Width;
                var height = Size.Height;
                if (width == 0 || height == 0)
                    return;
                if (width == m_last_width && height == m_last_height)
                    return;
                m_last_width = width;
                m_last_height = height;
                if (!ArrangeControls)
                    return;
                Layout(true);
            }
            else
            {
                var height = Size.Height;
                if (height == m_last_height)
                    return;
                m_last_height = height;
                if (!ArrangeControls)
                    return;
                Layout(true);
            }
        }


        private class ControlCollection : Collection<Control>
        {

            /// <summary>
            /// Must be assigned before any item is added; the constructor sets it right away.
            /// </summary>
            public ControlGridLayout Parent { private get; set; }

            protected override void InsertItem(int index, Control item)
            {
                base.InsertItem(index, item);
                // New children are added at the origin. Their real position comes from the layout
                // pass that LayoutParent starts.
                Parent.m_layout.Add(item, 0, 0);
                LayoutParent();
            }

            protected override void RemoveItem(int index)
            {
                Control control = base[index];
                base.RemoveItem(index);
                Parent.m_layout.Remove(control);
                LayoutParent();
            }

            protected override void ClearItems()
            {
                // Children are removed from the PixelLayout before the collection is emptied, so
                // the two stay in step.
                Parent.m_layout.RemoveAll();
                base.ClearItems();
                LayoutParent();
            }

            protected override void SetItem(int index, Control item)
            {
                var existingControl = base[index];
                Parent.m_layout.Remove(existingControl);
                base.SetItem(index, item);
                Parent.m_layout.Add(item, 0, 0);
                LayoutParent();
            }

            protected void LayoutParent()
            {
                // Clearing the cached width means the next size change is not skipped as
                // unchanged.
                Parent.m_last_width = -1; // force layout to happen
                Parent.Layout(false);
            }
        }
    }
}
