/*
 * Routes mouse wheel input to interactive flex controls under the pointer. Events with an empty
 * delta are dropped. The rest are given to CalculateUpwardsConditional with a predicate that
 * answers false for any control that is not an InteractiveFlexControl or not under the mouse.
 * Otherwise it returns that control's OnScroll result.
 */
namespace Rhino.UI.Internal.TabPanels.Flex
{
    internal class ScrollHandler : IInteractivityHandler
    {
        public ScrollHandler(UIState state)
        {
            UIState = state;
        }

        public UIState UIState { get; }

        public void Update(FlexiContainer sender, Eto.Forms.DragEventArgs args, string name) { }

        public void Update(FlexiContainer sender, Eto.Forms.KeyEventArgs args, string name) { }

        public void Update(FlexiContainer sender, Eto.Forms.MouseEventArgs args, string name)
        {
            if (args.Delta.IsEmpty) return;

            FlexLayoutHandler.CalculateUpwardsConditional(sender.Child,
                (control) =>
                {
                    if (control is not InteractiveFlexControl fc)
                        return false;

                    if (!fc.MouseIsOver)
                        return false;

                    return fc.OnScroll(args);
                });
        }
    }
}
