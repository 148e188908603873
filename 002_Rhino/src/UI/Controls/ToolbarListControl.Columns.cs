/*
 * Configures a grid that lists toolbar entries in up to three columns: a painted icon, an optional
 * editable check box bound to Entry.Checked, and an expanding editable name bound to Entry.Name.
 * Rows are expected to be Entry objects, and the icon painter draws nothing for any other item.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.Runtime;
using System;

namespace Rhino.UI.Controls
{
    internal partial class ToolbarListControl : GridView
    {
        public ToolbarListControl(bool checkmarks, bool multiSelect, bool goingToBeResizable)
        {
            ShowHeader = false;
            GridLines = GridLines.None;
            Border = BorderType.Line;
            AllowColumnReordering = false;
            AllowMultipleSelection = multiSelect;
            // When goingToBeResizable is set, the grid starts with a height of 10; otherwise
            // Height is left as it is.
            if (goingToBeResizable)
                Height = 10;

            DrawableCell iconCell = new DrawableCell();
            iconCell.Paint += (sender, e) =>
            {
                if (e.Item is Entry entry)
                {
                    var cellBounds = e.ClipRectangle;
                    // The icon is a square that fits the shorter side of the cell. The +0.1 lets a
                    // side of 15.95 become 16 instead of being truncated to 15.
                    int iconSize =(int)(Math.Min(cellBounds.Width, cellBounds.Height)+0.1f);
                    var image = entry.GetLazyIcon(iconSize);
                    if (null != image)
                    {
                        float? pixelSize = ParentWindow?.LogicalPixelSize;
                        // This centers the square in the cell. For example, a 24x20 cell gives
                        // iconSize 20, xpos = X + 2 and ypos = Y.
                        int xpos = (int) (cellBounds.X + (cellBounds.Width - iconSize) / 2.0);
                        int ypos = (int) (cellBounds.Y + (cellBounds.Height - iconSize) / 2.0);
                        var bounds = new RectangleF(xpos, ypos, iconSize, iconSize);
                        e.Graphics.DrawPixelPerfectImage(pixelSize, image, bounds);
                    }
                }
            };
            // On Windows the icon column keeps its default width; on other platforms it is fixed
            // at 17.
            if (HostUtils.RunningOnWindows)
                Columns.Add(new GridColumn() { Expand = false, DataCell = iconCell });
            else
                Columns.Add(new GridColumn() { Width = 17, Expand = false, DataCell = iconCell });

            if (checkmarks)
            {
                CheckBoxCell cell;
                var d = new CheckBoxCell();
                d.Binding = Binding.Property<Entry, bool?>(m => m.Checked);
                cell = d;
                Columns.Add(new GridColumn() { Expand = false, DataCell = cell , Editable = true});
            }
            {
                // The name column is always added, and it is the only column that expands.
                TextBoxCell cell;
                var v = new TextBoxCell();
                v.Binding = Binding.Property<Entry, string>(m => m.Name);
                cell = v;
                Columns.Add(new GridColumn() { Expand = true, DataCell = cell, Editable = true });
            }
        }

    }
}
