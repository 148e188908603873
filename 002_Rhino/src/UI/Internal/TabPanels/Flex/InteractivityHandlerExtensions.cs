/*
 * Routes a keyboard, mouse or drag event to the flex control tree under a container. The public
 * PerformRecursive turns the event name into a callback for each of the container's four handlers:
 * click, drag, mouse-over and scroll. The private overload then walks the tree depth first and
 * stops at the first interactive control whose callback returns true. Drag callbacks are skipped
 * while the toolbar tab layout is locked.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal static class InteractivityHandlerExtensions
{
    private static ToolbarSettings TS => ToolbarSettings.Instance;

    public static bool PerformRecursive(this FlexiContainer? container, EventArgs? e, string eventName)
    {
        if (container?.Child == null) return false;

        // The tree is walked once per handler, in this order. A true result ends only the current
        // handler's walk, so the later handlers still run.
        List<IInteractivityHandler> handlers = new()
        {
            container.ClickHandler, container.DragHandler, container.MouseOverHandler, container.ScrollHandler,
        };

        foreach (IInteractivityHandler handler in handlers)
        {
            // The args are cast with "as", so args of the wrong type reach the handler as null. An
            // unknown name gets a callback that always returns false, so every enabled node is
            // visited with no effect.
            Func<InteractiveFlexControl, bool> func = eventName switch
            {
                "OnKeyDown" => fc => handler.KeyDown(container, fc, e as KeyEventArgs),
                "OnKeyUp" => fc => handler.KeyUp(container, fc, e as KeyEventArgs),
                "OnMouseLeave" => fc => handler.MouseLeave(container, fc, e as MouseEventArgs),
                "OnMouseMove" => fc => handler.MouseMove(container, fc, e as MouseEventArgs),
                "OnMouseEnter" => fc => handler.MouseEnter(container, fc, e as MouseEventArgs),
                "OnMouseDown" => fc => handler.MouseDown(container, fc, e as MouseEventArgs),
                "OnMouseUp" => fc => handler.MouseUp(container, fc, e as MouseEventArgs),
                "OnMouseWheel" => fc => handler.MouseWheel(container, fc, e as MouseEventArgs),
                "OnDragDrop" => fc => TS.Tabs.LockLayout == false && handler.DragDrop(container, fc, e as DragEventArgs),
                "OnDragEnd" => fc => TS.Tabs.LockLayout == false && handler.DragEnd(container, fc, e as DragEventArgs),
                "OnDragEnter" => fc => TS.Tabs.LockLayout == false && handler.DragEnter(container, fc, e as DragEventArgs),
                "OnDragLeave" => fc => TS.Tabs.LockLayout == false && handler.DragLeave(container, fc, e as DragEventArgs),
                "OnDragOver" => fc => TS.Tabs.LockLayout == false && handler.DragOver(container, fc, e as DragEventArgs),
                _ => _ => false,
            };

            PerformRecursive(container, container.Child, func);
        }

        // The method returns false here and on the guard above, so callers cannot tell whether any
        // handler consumed the event.
        return false;
    }

    private static bool PerformRecursive(FlexiContainer? container, FlexControl? control,
        Func<InteractiveFlexControl, bool> func)
    {
        if (container == null) return false;
        if (control == null) return false;
        // Returning here skips the children too, so a disabled control blocks its whole subtree.
        if (!control.Enabled) return false;

        // A node is tried before its children. For example, if the parent's callback returns true,
        // none of its children is visited.
        if (control is InteractiveFlexControl interactiveFlex)
            if (func.Invoke(interactiveFlex))
                return true;

        foreach (FlexControl child in control.Children)
        {
            if (PerformRecursive(container, child, func))
            {
                return true;
            }
        }

        return false;
    }
}
