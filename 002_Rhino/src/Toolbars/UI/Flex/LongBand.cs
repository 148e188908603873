/*
 * Represents one band row of a flex container: it wraps the row in a BandRowViewModel and lays out
 * BandCell children along the band. InitialiseControls adds one cell per entry of the row's bands,
 * each with its percentage share. Painting divides the clip among the cells by those shares, left
 * to right for a horizontal band and top to bottom for a vertical one.
 */
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.Flex;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Flex
{
    internal class LongBand : FlexControl
    {
        private bool IsVertical { get; }
        public BandRowViewModel Model { get; }
        public BandRow Data => Model?.Row;

      
        public LongBand(BandRow data, bool isVertical)
        {
            Model = new BandRowViewModel(data);
            IsVertical = isVertical;    
        }

        private ToolbarSettings TS => ToolbarSettings.Instance;

        /// <summary>
        /// Percentage of the parent container's length this band takes; FlexiContainer divides it
        /// by 100.
        /// </summary>
        public float Share { get; set; }

        /// <summary>
        /// Skips painting when the model has no row, and saves and restores the transform so the
        /// per-cell translations stay local to this band.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            if (Data == null) return;
            base.OnPaint(e);
            e.Graphics.SaveTransform();
                if (IsVertical)
                    DrawVertical(e);
                else
                    DrawHorizontal(e);
            e.Graphics.RestoreTransform();
        }
        
        /// <summary>
        /// Adds to Children without clearing it first, in the order of the row's bands, then
        /// reports true.
        /// </summary>
        public override bool InitialiseControls()
        {
            foreach (var band in Data.Bands)
            {
                var b = new BandCell(band.Value, this.IsVertical)
                {
                    Share = (float)band.Share
                };
                Children.Add(b);
            }

            return true;
        }

        /// <summary>
        /// Lays cells left to right, each Share/100 of the clip width and full height. Each cell
        /// paints inside its own saved transform, so its transform changes are undone before the
        /// origin moves right by its width. The loop stops within 2 units of the width, and only
        /// BandCell children are laid out.
        /// </summary>
        private void DrawHorizontal(PaintEventArgs e)
        {
            float overall = 0;
            foreach (var child in Children.OfType<BandCell>())
            {
                var share = child.Share / 100f;
                var width = e.ClipRectangle.Width * share;
                overall += width;
                
                e.Graphics.SaveTransform();

                var paintArgs = new PaintEventArgs(e.Graphics, 
                    new RectangleF(0, 0,width,e.ClipRectangle.Height));
                child.OnPaint(paintArgs);
                
                e.Graphics.RestoreTransform();

                if (overall  + 2 >= e.ClipRectangle.Width)
                {
                    break;
                }
                
                e.Graphics.TranslateTransform(new PointF(width, 0));
            }

        }
        /// <summary>
        /// Same layout down the band: each cell is Share/100 of the clip height and full width,
        /// stopping within 2 units of the height.
        /// </summary>
        private void DrawVertical(PaintEventArgs e)
        {
            float overall = 0;
            foreach (var child in Children.OfType<BandCell>())
            {
                var share = child.Share / 100f;
                var height = e.ClipRectangle.Height * share;
                overall += height;
                
                e.Graphics.SaveTransform();

                var paintArgs = new PaintEventArgs(e.Graphics, 
                    new RectangleF(0, 0,e.ClipRectangle.Width,height));
                child.OnPaint(paintArgs);
                
                e.Graphics.RestoreTransform();

                if (overall  + 2 >= e.ClipRectangle.Height)
                {
                    break;
                }
                
                e.Graphics.TranslateTransform(new PointF(0, height));
            }

        }
    }
}
