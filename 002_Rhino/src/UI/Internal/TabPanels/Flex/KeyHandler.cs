/*
 * Copies each key event's key and modifiers into the shared UIState. It treats the D8 key as a
 * command: the event is marked handled on both key down and key up. Only on key down does it queue
 * hiding of the cascade panel and all tool tips, which run later on the UI thread through
 * AsyncInvoke. Drag and mouse updates are ignored.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    internal class KeyHandler : IInteractivityHandler
    {
        private UIInstance Instance { get; }

        private UIState State { get; }

        public KeyHandler(
            UIState state, UIInstance instance)
        {
            State = state;
            Instance = instance;
        }

        public void Update(FlexiContainer sender, Eto.Forms.DragEventArgs args, string name) { }

        public void Update(FlexiContainer sender, Eto.Forms.MouseEventArgs args, string name) { }

        public void Update(FlexiContainer sender, Eto.Forms.KeyEventArgs args, string name)
        {
            State.Key = args.Key;
            State.Modifiers = args.Modifiers;

            // Handled is set for every D8 event type, so both presses and releases stop here.
            if (args.Key == Eto.Forms.Keys.D8)
            {
                args.Handled = true;

                if (args.KeyEventType.Equals(
                    Eto.Forms.KeyEventType.KeyDown))
                {
                    Eto.Forms.Application.Instance.AsyncInvoke(TabPanelForms.CascadePanel.Hide);
                    Eto.Forms.Application.Instance.AsyncInvoke(TabPanelForms.ToolTipForm.HideAll);
                }
            }
        }
    }
}
