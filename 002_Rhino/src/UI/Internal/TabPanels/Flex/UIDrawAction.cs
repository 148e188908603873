using System;

namespace Rhino.UI.Internal.TabPanels.Flex;

/// <summary>
///     Utility for queueing UI changes that occur during layout invocation. They are passed through after layout has
///     completed, at which point it either:
///     <list type="bullet">
///         <item>
///             <b>close</b> invokes the point between layout invocations and invokes the <see cref="UIDrawAction" />.
///         </item>
///         <item>
///             <b>cancel</b> stops the closure from invoking.
///         </item>
///     </list>
/// </summary>
internal record UIDrawAction : IUIDrawAction
{
    /// <summary>
    /// A null closure makes the action cancelled from the start, so it never runs by default.
    /// </summary>
    public UIDrawAction(Action<FlexiContainer>? closure)
    {
        Cancel = closure == null;
        Closure = closure;
    }

    private Action<FlexiContainer>? Closure { get; }

    public bool Cancel { get; set; }

    /// <summary>
    /// Invoke does not check Cancel, so callers must check it first; a null closure does nothing.
    /// </summary>
    public void Invoke(FlexiContainer? host)
    {
        Closure?.Invoke(host);
    }
}
