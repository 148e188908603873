/*
 * Draws a separator line between docked tabs and picks its direction from its shape. A separator
 * taller than it is wide draws a vertical line at x 0; otherwise it draws a horizontal line at y
 * 0. A non-zero Gap splits the line so the span between its two values stays empty.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// A seperator between tabs when docked
    /// </summary>    
    internal class TabControlSeparator : BaseDrawable
    {
        private PointF _gap = PointF.Empty;

        /// <summary>
        /// Initializes a new <see cref="TabControlSeparator"/>
        /// </summary>
        public TabControlSeparator()
            : base(false)
        { }

        /// <summary>
        /// Gap.X and Gap.Y are start and end offsets along the line, not coordinates: a 100-high
        /// separator with Gap (40, 60) draws 0 to 40 and 60 to 100. It repaints only on a real
        /// change and only once loaded and visible.
        /// </summary>
        public PointF Gap
        {
            get => _gap;
            set
            {
                if (_gap != value)
                {
                    _gap = value;

                    if (Loaded && Visible)
                        Invalidate();
                }
            }
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs e)
        {
            // clear with the background color
            e.Graphics.Clear(BackgroundColor);

            // determine our span
            var color = TabPanelColors.FrameBackgroundColor;
            if (Width < Height)
            {
                // Vertically
                if (Gap.IsZero)
                {
                    e.Graphics.DrawLine(color, new PointF(), new PointF(0, Height));
                }
                else
                {
                    e.Graphics.DrawLine(color, new PointF(), new PointF(0, Gap.X));
                    e.Graphics.DrawLine(color, new PointF(0, Gap.Y), new PointF(0, Height));
                }
            }
            else
            {
                // Horizontally
                if (Gap.IsZero)
                {
                    e.Graphics.DrawLine(color, new PointF(0, 0), new PointF(Width, 0));
                }
                else
                {
                    e.Graphics.DrawLine(color, new PointF(0, 0), new PointF(Gap.X, 0));
                    e.Graphics.DrawLine(color, new PointF(Gap.Y, 0), new PointF(Width, 0));
                }
            }
        }
    }
}
