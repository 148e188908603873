using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    /// <summary>
    ///     Draws the text "No items in Toolbar Group" when a toolbar data
    ///     cannot be retrieved.
    /// </summary>
    internal sealed class UnresolvedContents : FlexControl
    {
        /// <inheritdoc/>
        public UnresolvedContents(FlexControl parent, FlexiContainer flexi)
            : base(parent, flexi)
        {
            // Grow with a 20 minimum so the message line keeps room even when the group has no
            // items.
            Sizing = FSize.Grow(20);
            ZIndex = 10;
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Text is centered in the control's own current size, drawn from its local origin.
            e.Graphics.DrawCenteredText2(new RectangleF(0, 0, Sizing.WidthValue, Sizing.HeightValue), Localization.LocalizeString("No items in Toolbar Group", 5505), Settings.Style.Text, 12);
        }

        /// <inheritdoc/>
        protected override bool CreateChildren()
        {
            // A placeholder never has children.
            return false;
        }
    }
}
