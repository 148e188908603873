/*
 * Keeps the shared UIState in step with the pointer. Every mouse event stores its location in
 * screen coordinates. The event name then decides the rest: MouseLeave clears the mouse-over
 * container, and MouseMove records modifiers and marks the sender as the mouse-over container. Any
 * other event name only updates the location.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    internal class MouseOverHandler : IInteractivityHandler
    {
        private UIState State { get; }

        public MouseOverHandler(UIState state)
        {
            State = state;
        }

        public void Update(FlexiContainer sender, DragEventArgs args, string name) { }

        public void Update(FlexiContainer sender, KeyEventArgs args, string name) { }

        public void Update(FlexiContainer sender, MouseEventArgs args, string name)
        {
            var host = sender;

            // The location is stored in screen coordinates, so other handlers can convert it back
            // into any container's local coordinates.
            State.CurrentMouseLocation =
            ScreenPointF.FromLocal(sender, args.Location);

            if (string.Equals(name, nameof(FlexiContainer.MouseLeave)))
            {
                State.SetMouseOver((FlexiContainer)null);
            }

            if (string.Equals(name, nameof(FlexiContainer.MouseMove)))
            {
                State.Modifiers = args.Modifiers;
                State.SetMouseOver(host);
            }
        }
    }
}
