/*
 * Builds parts of the print dialog and keeps page selection and file-name settings in step with
 * the shared static PrintOptionsViewModel. Two factory methods return panels whose controls bind
 * through the inherited data context to that view model: one holds the visibility check boxes and
 * text drop-downs, the other holds the printer details and the scale steppers. Selecting a page by
 * its page-view index first updates the view model's selection and previews, then finds and
 * selects the matching row in the layout-groups tree for the current bucket. The file-name-parts
 * grid is rebuilt from the view model's part order, and its check boxes toggle on a click in the
 * first column. Its rows are reordered by moving the selection or by drag and drop, with the down,
 * move and up handlers sharing static mouse state.
 */
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.Forms.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;

namespace Rhino.UI.Forms
{
    internal partial class PrintInterfaceTable : TableLayout
    {
        /// <summary>
        /// Each control binds to a PrintOptionsViewModel property through BindDataContext, so the
        /// bindings take effect once the panel's inherited data context is a PrintOptionsViewModel.
        /// </summary>
        private static Panel VisibilityOptionsPanel()
        {
            CheckBox drawsColor = new CheckBox { Text = Localization.LocalizeString("Background color", 1712) };
            drawsColor.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.BackgroundColor);

            CheckBox drawsBackgroundBitmap = new CheckBox { Text = Localization.LocalizeString("Background bitmap", 1713) };
            drawsBackgroundBitmap.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.BackgroundBitmap);

            CheckBox drawsWallpaper = new CheckBox { Text = Localization.LocalizeString("Wallpaper", 1633) };
            drawsWallpaper.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Wallpaper);

            CheckBox drawsLights = new CheckBox { Text = Localization.LocalizeString("Lights", 1634) };
            drawsLights.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Lights);
            
            CheckBox drawsClippingPlanes = new CheckBox { Text = Localization.LocalizeString("Clipping planes", 1714) };
            drawsClippingPlanes.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.ClippingPlanes);
            
            CheckBox drawsSelectedObjectsOnly = new CheckBox { Text = Localization.LocalizeString("Only selected objects", 1715) };
            drawsSelectedObjectsOnly.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.OnlySelectedObjects);
            
            CheckBox drawsLockedObjects = new CheckBox { Text = Localization.LocalizeString("Locked objects", 1716) };
            drawsLockedObjects.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.LockedObjects);

            CheckBox drawsGridLines = new CheckBox { Text = Localization.LocalizeString("Grid", 764) };
            drawsGridLines.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Grid);

            CheckBox drawsGridAxes = new CheckBox { Text = Localization.LocalizeString("Grid axes", 1719) };
            drawsGridAxes.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.GridAxes);
            
            // This check box is bound to the view model's Margins property and is labelled to
            // match that property.
            CheckBox drawsWorldAxes = new CheckBox { Text = Localization.LocalizeString("Margins", 766) };
            drawsWorldAxes.CheckedBinding.BindDataContext((PrintOptionsViewModel m) => m.Margins);

            Label textLabel = new Label { TextAlignment = TextAlignment.Left, Text = Localization.LocalizeString("Text", 1720) };
            Label textNotesLabel = new Label { Text = Localization.LocalizeString("Notes", 1639), VerticalAlignment = VerticalAlignment.Top };
            // Both drop-downs use the same TextOptions list as their items, but each binds its own
            // selected index, so notes and filename text can be set independently.
            DropDown textNoteOptionsBox = new DropDown();
            textNoteOptionsBox.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.TextOptions);
            textNoteOptionsBox.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.NotesTextOptionsSelectedIndex);

            Label textFilenameLabel = new Label { Text = Localization.LocalizeString("Filename", 1640), VerticalAlignment = VerticalAlignment.Top };
            DropDown textFilenameOptionsBox = new DropDown();
            textFilenameOptionsBox.BindDataContext(c => c.DataStore, (PrintOptionsViewModel m) => m.TextOptions);
            textFilenameOptionsBox.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel m) => m.FilenameTextOptionsSelectedIndex);

            // Rows are stacked top to bottom in the order they are added below.
            TableLayout centerPanel = new TableLayout { Spacing = new Size(10, 10) };

            TableLayout stackPanel = new TableLayout { Spacing = new Size(10, 10) };
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsColor, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsBackgroundBitmap, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsWallpaper, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsLights, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsClippingPlanes, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsSelectedObjectsOnly, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsLockedObjects, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsGridLines, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsGridAxes, true)));
            stackPanel.Rows.Add(new TableRow(new TableCell(drawsWorldAxes, true)));
            
            TableLayout textTopPanel = new TableLayout { Spacing = new Size(10, 10) };
            textTopPanel.Rows.Add(new TableRow(new TableCell(textLabel, true)));

            // The 30-unit right padding keeps the drop-downs from reaching the panel's right edge.
            TableLayout textMiddlePanel = new TableLayout { Spacing = new Size(10, 10), Padding = new Padding(0,0,30, 0) };
            textMiddlePanel.Rows.Add(new TableRow(new TableCell(textNotesLabel, false), new TableCell(textNoteOptionsBox, true)));
            textMiddlePanel.Rows.Add(new TableRow(new TableCell(textFilenameLabel, false), new TableCell(textFilenameOptionsBox, true)));

            TableLayout bottommPanel = new TableLayout { Spacing = new Size(10, 10) };

            centerPanel.Rows.Add(new TableRow(new TableCell(bottommPanel, true)));
            centerPanel.Rows.Add(new TableRow(new TableCell(stackPanel, true)));
            centerPanel.Rows.Add(new TableRow(new TableCell(textTopPanel, true)));
            centerPanel.Rows.Add(new TableRow(new TableCell(textMiddlePanel, true)));
            // The trailing empty row has no ScaleHeight set; Eto scales the last row when no row
            // is marked, so this row absorbs the extra height and keeps the controls packed at the
            // top.
            centerPanel.Rows.Add(new TableRow(new TableCell(null, true)));

            return new Panel { Content = centerPanel };
        }

        /// <summary>
        /// The three value labels bind to nested SelectedPrinter paths, so they show the currently
        /// selected printer's name, page and printable area.
        /// </summary>
        private static Panel PrinterDetailsPanel()
        {
            Label typeLabel = new Label { Text = Localization.LocalizeString("Type", 1721) };
            Label paperTypeLabel = new Label { Text = Localization.LocalizeString("Paper type", 1722) };
            Label printableAreaLabel = new Label { Text = Localization.LocalizeString("Printable area", 3135), Wrap = WrapMode.None };
            Label scaleXLabel = new Label { Text = Localization.LocalizeString("Scale X", 3136) };
            Label scaleYLabel = new Label { Text = Localization.LocalizeString("Scale Y", 3137) };

            Label typeValueLabel = new Label();
            typeValueLabel.BindDataContext(c => c.Text, (PrintOptionsViewModel m) => m.SelectedPrinter.Name);
            Label paperValueLabel = new Label();
            paperValueLabel.BindDataContext(c => c.Text, (PrintOptionsViewModel m) => m.SelectedPrinter.SelectedPageDescription);
            Label printableValueLabel = new Label();
            printableValueLabel.BindDataContext(c => c.Text, (PrintOptionsViewModel m) => m.SelectedPrinter.PrintableAreaDescription);


            // The scale cannot go below 0. It shows at least 2 and at most 5 decimals and steps by
            // 0.1. WhenDoneChanging pushes the value to the bound ScaleX when editing is committed
            // rather than on every keystroke. WantReturn lets the control handle the Enter key
            // itself.
            NumericUpDownWithUnitParsing scaleControlX = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 5,
                Increment = 0.1,
                WantReturn = true,
                ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
            };
            
            scaleControlX.BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.SelectedPrinter.ScaleX);

            // Configured the same way as the X stepper, but bound to ScaleY.
            NumericUpDownWithUnitParsing scaleControlY = new NumericUpDownWithUnitParsing(true)
            {
                MinValue = 0,
                DecimalPlaces = 2,
                MaximumDecimalPlaces = 5,
                Increment = 0.1,
                WantReturn = true,
                ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
            };
            
            scaleControlY.BindDataContext(c => c.Value, (PrintOptionsViewModel m) => m.SelectedPrinter.ScaleY);
            
            TableLayout rightPanel = new TableLayout { Spacing = new Size(10, 10), Padding = new Padding(10, 8, 0, 10) };
            rightPanel.Rows.Add(new TableRow(new TableCell(typeLabel, false), new TableCell(typeValueLabel, true)));
            rightPanel.Rows.Add(new TableRow(new TableCell(paperTypeLabel, false), new TableCell(paperValueLabel, false)));
            rightPanel.Rows.Add(new TableRow(new TableCell(printableAreaLabel, false), new TableCell(printableValueLabel, false)));
            rightPanel.Rows.Add(new TableRow(new TableCell(scaleXLabel, false), new TableCell(scaleControlX, false)));
            rightPanel.Rows.Add(new TableRow(new TableCell(scaleYLabel, false), new TableCell(scaleControlY, false)));
            // ScaleHeight on this empty last row gives it all spare vertical height, so the label
            // and value rows keep their natural height at the top.
            rightPanel.Rows.Add(new TableRow(new TableCell(null, false)) { ScaleHeight = true });

            return new Panel { Content = rightPanel };
        }

        /// <summary>
        /// Returns the decimal scale of the model's absolute tolerance. The fourth int from
        /// decimal.GetBits keeps the scale in bits 16 to 23, and shifting then masking with 0x1f
        /// extracts it. For example, a tolerance of 0.001 converts to a decimal with scale 3, so
        /// the result is 3.
        /// </summary>
        private static int GetStepperPrecision()
        {
            int precision = (decimal.GetBits((decimal)RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)[3] >> 16) & 0x1f;
            if (precision < 0) precision = 4;
            return precision;
        }

        /// <summary>
        /// Entry point for selecting a page by its index in PageViewItems. The index is checked
        /// here, ApplySelectedPageViewIndex then updates the view model, and finally the tree row
        /// for that page is selected within the current pagination bucket. Out-of-range, null or
        /// missing inputs return without changing anything.
        /// </summary>
        private static void SelectLayoutTreePageByPageViewIndex(int page_index)
        {
            if (ViewModel?.PageViewItems == null)
            {
                return;
            }

            if (page_index < 0 || page_index >= ViewModel.PageViewItems.Count)
            {
                return;
            }

            PageViewItem page_view_item = ViewModel.PageViewItems[page_index];
            if (page_view_item == null)
            {
                return;
            }

            // The view model is updated before the tree is touched, so it reflects the new page
            // even when no bucket or tree row is found afterwards.
            ApplySelectedPageViewIndex(page_index);

            LayoutGroupsPaginationBucket current_bucket = GetCurrentLayoutGroupsPaginationBucket();
            if (current_bucket == null)
            {
                return;
            }

            // Tree rows are matched by the page's runtime serial number rather than by list index,
            // because the tree is grouped into buckets and its row positions differ from
            // PageViewItems.
            TrySelectLayoutTreePage(current_bucket.BucketKey, page_view_item.RuntimeSerialNumber);
        }

        /// <summary>
        /// Repeats the index checks so it can also be called on its own. On success the selection
        /// becomes exactly this one page.
        /// </summary>
        private static void ApplySelectedPageViewIndex(int page_index)
        {
            if (ViewModel?.PageViewItems == null)
            {
                return;
            }

            if (page_index < 0 || page_index >= ViewModel.PageViewItems.Count)
            {
                return;
            }

            PageViewItem page_view_item = ViewModel.PageViewItems[page_index];
            if (page_view_item == null)
            {
                return;
            }

            ViewModel.SelectedLayouts = new[] { page_index };
            if (ViewModel.PaginationList != null)
            {
                // The pagination index is the page item's position in PaginationList and falls
                // back to -1 when there is no list.
                ViewModel.SelectedPaginationIndex = ViewModel.PaginationList.IndexOf(page_view_item);
            }
            else
            {
                ViewModel.SelectedPaginationIndex = -1;
            }

            // The pagination string and the preview's ordered index are refreshed before the
            // filename preview is rebuilt last, after the selection it depends on is set.
            ViewModel.GetLayoutPaginationString();
            ViewModel.PreviewSelectionOrderedIndex = GetCurrentLayoutGroupsPaginationFlatIndex();
            ViewModel.CreateFilenamePreviewString();
        }

        /// <summary>
        /// Searches only the top-level rows whose CheckKey equals the bucket key under an ordinal,
        /// case-sensitive comparison. If several rows match, the first one that contains the page
        /// wins. Returns false when the tree or its data store is missing.
        /// </summary>
        private static bool TrySelectLayoutTreePage(string bucket_key, uint runtime_serial_number)
        {
            TreeGridItemCollection root_items = m_layout_groups_tree?.DataStore as TreeGridItemCollection;
            if (root_items == null)
            {
                return false;
            }

            foreach (PrintLayoutTreeGridItem top_row in root_items.OfType<PrintLayoutTreeGridItem>())
            {
                if (!string.Equals(top_row.RowData?.CheckKey, bucket_key, StringComparison.Ordinal))
                {
                    continue;
                }

                if (TrySelectLayoutTreePage(top_row, runtime_serial_number))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the top row itself first, then its descendants. On a hit inside a descendant, the
        /// top row is expanded so the selected row is reachable.
        /// </summary>
        private static bool TrySelectLayoutTreePage(PrintLayoutTreeGridItem top_row, uint runtime_serial_number)
        {
            if (top_row == null)
            {
                return false;
            }

            PageItem page_item = top_row.RowData?.LayoutItem as PageItem;
            if (page_item != null && page_item.PageViewSerialNumber == runtime_serial_number)
            {
                // The internal-selection flag is raised only while the tree's selection and
                // expansion change, marking the change as coming from this code rather than from
                // the user.
                m_layout_groups_internal_selection_change = true;
                top_row.Expanded = true;
                m_layout_groups_tree.SelectedItem = top_row;
                m_layout_groups_internal_selection_change = false;
                return true;
            }

            foreach (PrintLayoutTreeGridItem child_row in top_row.Children.OfType<PrintLayoutTreeGridItem>())
            {
                if (!TrySelectLayoutTreePageRecursive(child_row, runtime_serial_number))
                {
                    continue;
                }

                m_layout_groups_internal_selection_change = true;
                top_row.Expanded = true;
                m_layout_groups_internal_selection_change = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Depth-first search that stops at the first row whose page serial number matches. Each
        /// ancestor on the path is expanded as the recursion unwinds, so a match three levels deep
        /// leaves all its parents open.
        /// </summary>
        private static bool TrySelectLayoutTreePageRecursive(PrintLayoutTreeGridItem row, uint runtime_serial_number)
        {
            if (row == null)
            {
                return false;
            }

            PageItem page_item = row.RowData?.LayoutItem as PageItem;
            if (page_item != null && page_item.PageViewSerialNumber == runtime_serial_number)
            {
                m_layout_groups_internal_selection_change = true;
                row.Expanded = true;
                m_layout_groups_tree.SelectedItem = row;
                m_layout_groups_internal_selection_change = false;
                return true;
            }

            foreach (PrintLayoutTreeGridItem child_row in row.Children.OfType<PrintLayoutTreeGridItem>())
            {
                if (!TrySelectLayoutTreePageRecursive(child_row, runtime_serial_number))
                {
                    continue;
                }

                row.Expanded = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the 16 by 16 checkmark icon on first use and caches it in a static field. If
        /// loading returns null, the next access tries again.
        /// </summary>
        private static Image NamePartCheckImage
        {
            get
            {
                if (m_name_part_check_image == null)
                    m_name_part_check_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.CheckmarkPng, new Size(16, 16));
                return m_name_part_check_image;
            }
        }

        /// <summary>
        /// Maps a name part to its localized grid label. Any part not handled below gets an empty
        /// string.
        /// </summary>
        private static string FileNamePartLabel(PrintFileNamePart part)
        {
            switch (part)
            {
                case PrintFileNamePart.PageNumber: return Localization.LocalizeString("Page number", 1559);
                case PrintFileNamePart.GroupName: return Localization.LocalizeString("Group name", 2437);
                case PrintFileNamePart.GroupPageNumber: return Localization.LocalizeString("Group page number", 2438);
                case PrintFileNamePart.PageName: return Localization.LocalizeString("Page name", 2439);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Reads the include flag for a part from the view model. Returns false when there is no
        /// view model or the part is not handled.
        /// </summary>
        private static bool GetNamePartChecked(PrintFileNamePart part)
        {
            if (ViewModel == null)
                return false;
            switch (part)
            {
                case PrintFileNamePart.PageNumber: return ViewModel.MultiFileIncludePageNumber;
                case PrintFileNamePart.GroupName: return ViewModel.MultiFileIncludeGroupName;
                case PrintFileNamePart.GroupPageNumber: return ViewModel.MultiFileIncludeGroupPageNumber;
                case PrintFileNamePart.PageName: return ViewModel.MultiFileIncludePageName;
                default: return false;
            }
        }

        /// <summary>
        /// Writes the include flag for a part. Does nothing when there is no view model or the part
        /// is not handled.
        /// </summary>
        private static void SetNamePartChecked(PrintFileNamePart part, bool isChecked)
        {
            if (ViewModel == null)
                return;
            switch (part)
            {
                case PrintFileNamePart.PageNumber: ViewModel.MultiFileIncludePageNumber = isChecked; break;
                case PrintFileNamePart.GroupName: ViewModel.MultiFileIncludeGroupName = isChecked; break;
                case PrintFileNamePart.GroupPageNumber: ViewModel.MultiFileIncludeGroupPageNumber = isChecked; break;
                case PrintFileNamePart.PageName: ViewModel.MultiFileIncludePageName = isChecked; break;
            }
        }

        /// <summary>
        /// Rebuilds the grid rows in the order of MultiFileNamePartOrder. The selection is restored
        /// by part rather than by row index, because the rows are new objects and the part may have
        /// moved. For example, if GroupName was selected at index 1 and is now first, row 0 is
        /// selected.
        /// </summary>
        private static void ReloadFileNamePartRows()
        {
            if (m_name_parts_grid == null || ViewModel == null)
                return;
            PrintFileNamePart? selected_part = (m_name_parts_grid.SelectedItem as FileNamePartRow)?.Part;
            List<FileNamePartRow> rows = new List<FileNamePartRow>();
            foreach (PrintFileNamePart part in ViewModel.MultiFileNamePartOrder)
            {
                rows.Add(new FileNamePartRow
                {
                    Part = part,
                    Name = FileNamePartLabel(part),
                    Checked = GetNamePartChecked(part)
                });
            }
            m_name_parts_grid.DataStore = rows;
            if (selected_part != null)
            {
                PrintFileNamePart selected = selected_part.Value;
                int index = rows.FindIndex(r => r.Part == selected);
                if (index >= 0)
                    m_name_parts_grid.SelectRow(index);
            }
        }

        /// <summary>
        /// Updates the check state of the existing rows in place and redraws every row. Row order,
        /// row objects and selection stay the same. It expects the DataStore to be the list that
        /// ReloadFileNamePartRows assigned, and otherwise does nothing.
        /// </summary>
        private static void RefreshNamePartChecks()
        {
            List<FileNamePartRow> rows = m_name_parts_grid?.DataStore as List<FileNamePartRow>;
            if (rows == null || rows.Count == 0)
                return;
            for (int i = 0; i < rows.Count; i++)
                rows[i].Checked = GetNamePartChecked(rows[i].Part);
            m_name_parts_grid.ReloadData(Enumerable.Range(0, rows.Count));
        }

        /// <summary>
        /// Moves the selected part by delta positions within a copy of the order, then assigns the
        /// copy back as a new list. For example, with the order PageNumber, GroupName,
        /// GroupPageNumber, PageName and GroupName selected, a delta of -1 gives old index 1 and
        /// new index 0, so GroupName becomes first. Moves that would leave the list's range are
        /// ignored.
        /// </summary>
        private static void MoveSelectedNamePart(int delta)
        {
            FileNamePartRow row = m_name_parts_grid?.SelectedItem as FileNamePartRow;
            if (row == null || ViewModel == null)
                return;
            List<PrintFileNamePart> order = new List<PrintFileNamePart>(ViewModel.MultiFileNamePartOrder);
            int old_index = order.IndexOf(row.Part);
            int new_index = old_index + delta;
            if (old_index < 0 || new_index < 0 || new_index >= order.Count)
                return;
            order.RemoveAt(old_index);
            order.Insert(new_index, row.Part);
            ViewModel.MultiFileNamePartOrder = order;
            // The rows are rebuilt from the new order, which also keeps the moved part selected,
            // and the filename preview is refreshed to reflect the new order.
            ReloadFileNamePartRows();
            ViewModel.CreateFilenamePreviewString();
        }

        /// <summary>
        /// Resets the drag state on every press. A row is recorded only for the primary button, so
        /// other buttons can neither start a drag nor toggle a check.
        /// </summary>
        private static void OnNamePartsGridMouseDown(object sender, MouseEventArgs args)
        {
            m_name_part_mouse_down_row = null;
            m_name_part_dragging = false;
            if ((args.Buttons & MouseButtons.Primary) == 0)
                return;
            m_name_part_mouse_down_row = m_name_parts_grid.GetCellAt(args.Location)?.Item as FileNamePartRow;
            m_name_part_mouse_down_location = args.Location;
        }

        /// <summary>
        /// Starts a drag once the pointer has moved 3 or more units on either axis from the press
        /// point. Smaller movements are treated as part of a click.
        /// </summary>
        private static void OnNamePartsGridMouseMove(object sender, MouseEventArgs args)
        {
            if (m_name_part_mouse_down_row == null || (args.Buttons & MouseButtons.Primary) == 0)
                return;
            PointF delta = args.Location - m_name_part_mouse_down_location;
            if (Math.Abs(delta.X) < 3 && Math.Abs(delta.Y) < 3)
                return;
            DataObject data = new DataObject();
            // The payload is the part's enum name stored under the grid's own data type, so the
            // drag-over handler can tell these drags from foreign data.
            data.SetString(m_name_part_mouse_down_row.Part.ToString(), NamePartDragDataType);
            // Clearing the pressed row and setting the dragging flag before DoDragDrop keeps the
            // following mouse-up from being read as a click that toggles a check.
            m_name_part_mouse_down_row = null;
            m_name_part_dragging = true;
            m_name_parts_grid.DoDragDrop(data, DragEffects.Move);
        }

        /// <summary>
        /// Toggles a part's check only for a real click: no drag took place, the press and release
        /// hit the same row object, and the release lands in the first display column on a data
        /// row.
        /// </summary>
        private static void OnNamePartsGridMouseUp(object sender, MouseEventArgs args)
        {
            FileNamePartRow down_row = m_name_part_mouse_down_row;
            m_name_part_mouse_down_row = null;

            // A mouse-up that ends a drag only clears the flag and is otherwise consumed.
            if (m_name_part_dragging)
            {
                m_name_part_dragging = false;
                return;
            }

            if ((args.Buttons & MouseButtons.Primary) == 0 || down_row == null)
                return;
            GridCell cell = m_name_parts_grid.GetCellAt(args.Location);
            if (cell?.Column?.DisplayIndex != 0)
                return;
            if (cell.RowIndex == -1)
                return;
            FileNamePartRow row = cell.Item as FileNamePartRow;
            if (row == null || !ReferenceEquals(row, down_row))
                return;
            // When the view model forces the page-number suffix, a checked PageNumber cannot be
            // unchecked, although an unchecked one can still be checked.
            if (row.Part == PrintFileNamePart.PageNumber && row.Checked && ViewModel.PageNumberFileSuffixForced)
                return;
            SetNamePartChecked(row.Part, !row.Checked);
            // The checks are refreshed in place rather than rebuilt, so the row order and
            // selection stay as they are.
            RefreshNamePartChecks();
            ViewModel.CreateFilenamePreviewString();
        }

        /// <summary>
        /// Accepts only drags that carry the name-part data type and shows a move effect for them.
        /// RestrictToInsert limits drops to positions between rows, so a part is placed in the
        /// order and never dropped onto another row.
        /// </summary>
        private static void OnNamePartsGridDragOver(object sender, DragEventArgs args)
        {
            if (args.Data?.GetString(NamePartDragDataType) == null)
            {
                args.Effects = DragEffects.None;
                return;
            }
            args.Effects = DragEffects.Move;
            m_name_parts_grid.GetDragInfo(args)?.RestrictToInsert();
        }
    }
}
