/*
 * Draws a border around content by nesting an inner panel in an outer one, so the outer panel's
 * padding shows its background as the border. The shadowing properties redirect background,
 * content and padding to the inner panel.
 */
using Eto.Forms;
using Eto.Drawing;


namespace Rhino.UI
{
    public class PanelWithBorder : Panel
    {
        public PanelWithBorder() : base()
        {

            ContentPanel = new Panel {BackgroundColor = SystemColors.Control};
            base.Padding = 1;
            base.BackgroundColor = SystemColors.ControlText;
            base.Content = ContentPanel;
        }

        protected Panel ContentPanel { get; }

        /// <summary>
        /// Because these members hide rather than override, code holding this object as a Panel
        /// reaches the outer panel instead.
        /// </summary>
        public new Color BackgroundColor
        {
            get { return ContentPanel.BackgroundColor; }
            set { ContentPanel.BackgroundColor = value; }
        }

        public Color BorderColor
        {
            get { return base.BackgroundColor; }
            set { base.BackgroundColor = value; }
        }

        public int BorderThickness
        {
            // Reads the left side only, which matches because the setter applies one value to all
            // sides.
            get { return base.Padding.Left; }
            set { base.Padding = new Padding(value); }
        }

        public new Control Content
        {
            get { return ContentPanel.Content; }
            set { ContentPanel.Content = value; }
        }

        public new Padding Padding
        {
            get { return ContentPanel.Padding; }
            set { ContentPanel.Padding = value; }
        }

    }
}
