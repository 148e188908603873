/*
 * A resizable command dialog where the user picks a pattern file from a folder's .pat files on the
 * left and sees that file's hatch patterns as thumbnails on the right. The dialog's constructor
 * creates the view model, whose own constructor immediately shows a folder picker. The dialog then
 * builds a splitter holding a one-column grid bound to the view model's file list, next to a
 * thumbnail grid. Selecting a row passes its index to the view model, which reloads its thumbnail
 * list before the handler hands that list to the thumbnail view. PatternThumb renders a fixed-size
 * preview bitmap whenever its pattern is set, and PatternDrawable draws a pattern's preview lines
 * when it paints.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.UI.Controls.Thumbnaillist;
using System;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
    class HatchImportBrowser : Forms.CommandDialog
    {
        HatchImportBrowserViewModel ViewModel;

        public HatchImportBrowser()
        {
            MinimumSize = new Eto.Drawing.Size(400, 400);
            Resizable = true;
            Title = LOC.STR("Hatch Pattern Browser");

            // The view model constructor runs the folder picker, so the file list is already
            // filled, or empty if the picker was cancelled, when the grid binds to it.
            DataContext = ViewModel = new HatchImportBrowserViewModel();
            CreateUi();
        }

        void OnPatternSelected(HatchPattern pattern)
        {

        }

        void CreateUi()
        {
            var thumbs = new ThumbView();
            // Matches the 128 by 128 bitmaps that PatternThumb renders.
            thumbs.ThumbSize = new Eto.Drawing.Size(128, 128);
            thumbs.Mode = ThumbView.ViewMode.Grid;
            thumbs.ShowThumbnailBorders = false;
            thumbs.Spacing = 10;
            thumbs.DisplayImage = true;

            var gv = new GridView
            {
                Size = new Eto.Drawing.Size(100, 100){}
            }.BindDataContext(c => c.DataStore, (HatchImportBrowserViewModel m) => m.PatternFilesCollection);

            gv.ShowHeader = false;
            gv.AllowMultipleSelection = false;

            gv.Columns.Add(new GridColumn { DataCell = new TextBoxCell("Name") , Expand = true, AutoSize = true, Resizable = true, Width = 100});

            gv.SelectedRowsChanged += (sender, args) =>
            {
                ViewModel.SelectedRow = gv.SelectedRow;
                // Items is assigned only when the reloaded list has at least one valid pattern.
                if (ViewModel.PatThumbsArrayList.Count > 0)
                {
                    thumbs.Items = ViewModel.PatThumbsArrayList;
                }
            };

            Content = new Splitter
            {
                Orientation = Orientation.Horizontal,
                Panel1 = gv,
                Panel2 = thumbs
            };         
        }
    }

    class PatternFileInfo : ViewModel
    {
        public string Name { get; set; }
        public string FilePath { get; set; }
        public Eto.Drawing.Image Ico { get; set; } 
    }

    class PatternThumb: Thumb
    {
        HatchPattern m_hatch_pattern;
        public HatchPattern HatchPattern
        {
            get
            {
                return m_hatch_pattern;
            }
            set
            {
                m_hatch_pattern = value;
                // The preview bitmap is regenerated on every assignment, at the same 128 pixel
                // size as the thumbnail grid, with black for both colours.
                Image = Rhino.UI.Internal.BitmapHelpers.GetHatchPreviewBmp(new Eto.Drawing.Size(128, 128), Eto.Drawing.Colors.Black, Eto.Drawing.Colors.Black, value);
            }
        }
        
    }

    class PatternDrawable : Drawable
    {
        HatchPattern m_hatch_pattern;
        public HatchPattern HatchPattern
        {
            get
            {
                return m_hatch_pattern;
            }
            set
            {
                m_hatch_pattern = value;
                // Forces a repaint so OnPaint draws the new pattern.
                Invalidate();
            }
        }

        protected override void OnPaint(Eto.Forms.PaintEventArgs e)
        {
            var g = e.Graphics;
            var c = ThemeSettings.Content.Text.Enabled;
            if (HasFocus)
                c = ThemeSettings.Content.Text.Enabled;
            // The pen is one logical pixel wide, falling back to 1 when the control has no parent
            // window.
            float px = ParentWindow?.LogicalPixelSize ?? 1;
            var p = new Eto.Drawing.Pen(c, px);

            var cb = g.ClipBounds;
            // The rectangle shrinks by the pen width so the border drawn last stays inside the
            // clip area; a 100 by 50 clip with a 1 pixel pen gives 99 by 49.
            cb.Width -= px;
            cb.Height -= px;
            var lines = HatchPattern.CreatePreviewGeometry((int)g.ClipBounds.Width, (int)g.ClipBounds.Height, 0.0);

            if (lines.Any())
            {
                foreach (var line in lines)
                {
                    // Y is negated to turn the preview's vertical axis into screen coordinates,
                    // where y grows downward.
                    var start = new Eto.Drawing.PointF(Convert.ToSingle(line.PointAt(0).X), Convert.ToSingle(line.PointAt(0).Y) * -1);
                    var end = new Eto.Drawing.PointF(Convert.ToSingle(line.PointAt(1).X), Convert.ToSingle(line.PointAt(1).Y) * -1);

                    g.DrawLine(p, start, end);
                }
            }
            else
            {
                // A pattern that produces no preview lines is shown as a solid fill in the text
                // colour.
                g.FillRectangle(c, cb);
            }            
            
            g.DrawRectangle(p, cb);
        }
    }
}
