/*
 * A button in a pop-up toolbar that runs its macro when clicked inside its bounds: the right
 * button runs RightMacro and any other button runs LeftMacro. Flyout buttons fire on mouse down as
 * well as mouse up. _clicked lets only the first qualifying event run the macro, and because it is
 * never cleared, each instance runs at most one macro.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    class PopUpToolBarButton : ToolBarButton
    {
        bool _clicked;

        public PopUpToolBarButton(ToolBarItemController item, int imageSize, Padding imagePadding, bool isFlyoutButton) : base(item, imageSize, imagePadding, true)
        {
            IsFlyoutButton = isFlyoutButton;
        }

        private bool IsFlyoutButton { get; }

        private int TickCount { get; } = Environment.TickCount;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (IsFlyoutButton)
                OnClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            OnClick(e);
        }

        protected void OnClick(MouseEventArgs e)
        {
            if (_clicked)
                return;

            var rect = RectangleF.FromSides(0, 0, this.Width, this.Height);

            // A middle-button event within 750 ms of this button's creation doesn't count. It
            // leaves _clicked false, so a later event can still fire.
            _clicked = rect.Contains(e.Location) &&
                !PopUpToolBarForm.IgnoreMiddleMouse(e, TickCount);

            if (_clicked)
            {
                var macro = e.Buttons == MouseButtons.Alternate ?
                    this.RightMacro : this.LeftMacro;
                
                TabPanelControls.RunScript(this, macro, false);
            }
        }
    }

}
