/*
 * Drives the shared tool tip from container input. Key events are forwarded to the tool tip, and
 * D8 hides it. MouseMove looks for the interactive control under the stored pointer location and
 * shows its data just below it. MouseLeave hides the tip. Containers whose options disallow tool
 * tips are skipped for mouse events.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    internal class ToolTipHandler : IInteractivityHandler
    {
        private UIInstance Instance { get; }

        private UIState State { get; }

        public ToolTipHandler(UIState state, UIInstance instance)
        {
            State = state;
            Instance = instance;
        }

        public void Update(FlexiContainer sender, Eto.Forms.KeyEventArgs args, string name)
        {
            // The args go to the sender's tool tip, while hiding on D8 uses this handler's own
            // Instance.
            sender?.Instance.ToolTip.UpdateArgs(args);

            if (args.Key == Eto.Forms.Keys.D8)
            {
                Instance.ToolTip.SetVisibility(false, null, default, null);
                args.Handled = true;
            }
        }

        public void Update(FlexiContainer sender, Eto.Forms.DragEventArgs args, string name) { }

        public void Update(FlexiContainer sender, Eto.Forms.MouseEventArgs args, string name)
        {
            if (!sender.Options.AllowToolTips) return;

            if (string.Equals(name, nameof(FlexiContainer.MouseMove)))
            {
                ShowToolTip(sender, args);
                return;
            }

            if (string.Equals(name, nameof(FlexiContainer.MouseLeave)))
            {
                sender.Instance.ToolTip.SetVisibility(false, null, default, null);
                return;
            }
        }

        private void ShowToolTip(FlexiContainer host, Eto.Forms.MouseEventArgs args)
        {
            // No tool tip while a mouse button is held.
            if (State.MouseIsDown) return;

            var localPoint =
               State.CurrentMouseLocation.ToLocal(host);

            InteractiveFlexControl overControl = null;

            // overControl is overwritten by every predicate call that finds a control containing
            // the point, so it ends with the last match.
            FlexLayoutHandler.CalculateUpwardsConditional(host.Child,
               fc =>
               {
                   if (fc is not InteractiveFlexControl ifc)
                       return false;

                   if (!ifc.IsInside(localPoint))
                       return false;

                   overControl = ifc;
                   return true;
               });

            if (overControl == null) return;

            if (overControl?.Data == null) return;

            // The control can veto showing the tip even when it has data.
            if (!overControl.ShowCustomToolTip())
            {
                return;
            }

            // Anchors the tip at the control's bottom-left corner in screen coordinates, then
            // moves it 4 units lower so it does not cover the control.
            var center = host.PointToScreen(
                 overControl.Bounds.BottomLeft);

            center.Y += 4;

            host.Instance.ToolTip.SetVisibility(
                true, overControl.Data,
                center,
                args);
        }
    }
}
