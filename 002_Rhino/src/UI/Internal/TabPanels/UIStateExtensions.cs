/*
 * Routes Eto keyboard, mouse and drag events from FlexiContainer panels, or from the window that
 * hosts them, to every handler in the resolved container's Instance.UIState, then repaints that
 * container. RegisterEvents only hooks Load and UnLoad; the actual handlers are attached on each
 * Load and removed by DeRegisterEvents on UnLoad, and key events go to the parent window when
 * there is one. Each handler first maps the sender to a FlexiContainer. For a window sender this
 * is a hit-test over its FlexiContainer children. During a press-and-drag, it asks the instance
 * which panel lies under the pointer. Mouse and drag args are then rebuilt with the location
 * converted into that container's coordinates. The static press state is shared by all containers:
 * MouseDown sets it and MouseUp clears it.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Flex;
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels
{
  internal static class UIStateExtensions
  {
    /// <summary>
    /// Static, so one press is tracked for every container at once; set in MouseDown and reset in
    /// ClearMouseUp.
    /// </summary>
    private static bool MouseIsDown { get; set; } = false;
    /// <summary>
    /// (-1,-1) is the "no press recorded" marker; MouseHasMoved treats it as no movement.
    /// </summary>
    private static Eto.Drawing.PointF MouseDownPoint { get; set; } = new Eto.Drawing.PointF(-1, -1);
    /// <summary>
    /// The handlers are static methods, so each -= matches the delegate added in Load; removing one
    /// that was never added does nothing.
    /// </summary>
    public static void DeRegisterEvents(this FlexiContainer container)
    {
      // try to prevent mem leaks.. how else can you deregister a lambda
      container.KeyDown -= KeyDown;
      container.KeyUp -= KeyUp;

      // The window's subscription is shared by every panel in it; it stays while another one is loaded.
      if(container.ParentWindow != null && !container.ParentWindow.Children.OfType<FlexiContainer>().Any(c => c != container && c.Loaded))
      {
        container.ParentWindow.KeyDown -= KeyDown;
        container.ParentWindow.KeyUp -= KeyUp;
      }

      container.MouseMove -= MouseMove;
      container.MouseLeave -= MouseLeave;
      container.MouseDown -= MouseDown;
      container.MouseUp -= MouseUp;
      container.MouseWheel -= MouseWheel;
      container.DragDrop -= DragDrop;
      container.DragEnd -= DragEnd;
      container.DragEnter -= DragEnter;
      container.DragLeave -= DragLeave;
      container.DragOver -= DragOver;
    }
    /// <summary>
    /// Subscribes only to Load and UnLoad, so the event handlers exist only while the panel is
    /// loaded.
    /// </summary>
    public static void RegisterEvents(this FlexiContainer container)
    {
      container.UnLoad += (_, __) =>
      {
        container.DeRegisterEvents();
      };

      container.Load += (_, __) =>
      {
        // Clearing first keeps a repeated Load from subscribing the container's handlers twice.
        container.DeRegisterEvents();

        // keydown happens on the root for the floating dialog, else the target container
        if (container.ParentWindow != null)
        {
          // DeRegisterEvents may have left the window hooked for another loaded panel, so
          // remove-then-add keeps exactly one KeyDown and one KeyUp subscription on the window
          // however many panels load.
          container.ParentWindow.KeyDown -= KeyDown;
          container.ParentWindow.KeyUp -= KeyUp;
          container.ParentWindow.KeyDown += KeyDown;
          container.ParentWindow.KeyUp += KeyUp;
        }
        else
        {
          container.KeyDown += KeyDown;
          container.KeyUp += KeyUp;
        }

        container.MouseMove += MouseMove;
        container.MouseLeave += MouseLeave;
        container.MouseDown += MouseDown;
        container.MouseUp += MouseUp;
        container.MouseWheel += MouseWheel;
        container.DragDrop += DragDrop;
        container.DragEnd += DragEnd;
        container.DragEnter += DragEnter;
        container.DragLeave += DragLeave;
        container.DragOver += DragOver;
      };
    }
    /// <summary>
    /// True only while a press is recorded and the pointer is more than 1 unit from it. Example:
    /// press at (10,10), now at (11,11) gives distance 1.41, so moved; (10,11) gives exactly 1, so
    /// not moved. Both points are in the local coordinates of their events' senders.
    /// </summary>
    private static bool MouseHasMoved(Eto.Drawing.PointF location)
    {
      if (!MouseIsDown)
        return false;

      if (MouseDownPoint == new Eto.Drawing.PointF(-1, -1))
        return false;

      return MouseDownPoint.Distance(location) > 1;
    }
    /// <summary>
    /// The sender may be the window, in which case the panel under the mouse pointer receives the
    /// keys. Handlers get the event name as a string so one Update overload serves both key events.
    /// </summary>
    static void KeyDown(object sender, KeyEventArgs args)
    {
      if (!TryGetContainer(sender, out FlexiContainer container))
        return;

      if (!container.Options.AllowKeyPresses)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, args, nameof(KeyDown));

      // Update whole state
      Invalidate(container);
    }
    /// <summary>
    /// A FlexiContainer sender is returned as is, unless a press has moved the pointer; then the
    /// screen point is passed to TryGetFlexiAtPoint and any panel found there replaces it. If none
    /// is found, the sender stays. Any other Container sender yields its first FlexiContainer child
    /// containing the point, or false.
    /// </summary>
    private static bool TryGetContainer(object sender, Eto.Drawing.PointF location, out FlexiContainer flexi)
    {
      flexi = null;

      if (sender == null)
        return false;

      if (sender is FlexiContainer result)
      {
        flexi = result;

        // check if we have a child below, if thats the case return the child container instead
        if (!MouseIsDown)
          return true;

        // only want to try further along the tabs for mouseclicks
        if (!MouseHasMoved(location))
          return true;

        var point = ScreenPointF.FromLocal(result, location);
        if(result.Instance.TryGetFlexiAtPoint(
          point,
          out FlexiContainer dockResult))
        {
          flexi = dockResult;
        }
      }
      else if (sender is Container container)
      {
        var point = ScreenPointF.FromLocal(container, location);
        // Children are tried in order and the first hit wins.
        foreach (var child in container.Children.OfType<FlexiContainer>())
          if (point.IsInside(child))
          {
            flexi = child;
            break;
          }
      }

      return flexi != null;
    }
    /// <summary>
    /// Returns the resolved container plus args whose location is local to it. When sender is that
    /// container only the buttons are remapped; otherwise the location goes sender-local to screen
    /// to container-local. On failure argsOut is the untouched original.
    /// </summary>
    static bool TryGetContainerAndArgs(object sender, MouseEventArgs args, out FlexiContainer flexi, out MouseEventArgs argsOut)
    {
      flexi = null;

      argsOut = args;

      if (!TryGetContainer(sender, args.Location, out flexi))
        return false;

      if (sender is not Control target)
        return false;

      // backfill for eto bug mouse down
      var buttons = args.Buttons == MouseButtons.Alternate ? MouseButtons.Primary : args.Buttons;

      // A new args object, so handlers set Handled on argsOut and each caller copies it back to
      // the original args.
      argsOut = new MouseEventArgs(
        buttons,
        args.Modifiers,
        args.Location,
        args.Delta,
        args.Pressure);


      // if we're using the target control skip
      if (sender == flexi)
        return true;


      // MOUSE LOCATION : this is currently conditioned on if we are clicking on another target
      // else we need to offset the location
      var currentLocation = ScreenPointF.FromLocal(target, args.Location);

      argsOut = new MouseEventArgs(
        buttons,
        args.Modifiers,
        currentLocation.ToLocal(flexi),
        args.Delta,
        args.Pressure);

      return true;
    }
    /// <summary>
    /// Unlike the mouse overload, this always rebuilds the args, even when sender is the container;
    /// the source becomes the sender control, and Effects is copied in so handlers can read and
    /// change it.
    /// </summary>
    static bool TryGetContainerAndArgs(object sender, DragEventArgs args, out FlexiContainer flexi, out DragEventArgs argsOut)
    {
      argsOut = args;

      if (!TryGetContainer(sender, args.Location, out flexi))
        return false;

      if (sender is not Control target)
        return false;

      var currentLocation = ScreenPointF.FromLocal(target, args.Location);

      argsOut = new DragEventArgs(
        // this is an odd one
        target,
        args.Data,
        args.AllowedEffects,
        currentLocation.ToLocal(flexi),
        args.Modifiers,
        args.Buttons,
        args.ControlObject)
      {
        Effects = args.Effects
      };

      return true;
    }
    /// <summary>
    /// Used for key events, which carry no location. For a window sender, the child whose screen
    /// rectangle contains the current Mouse.Position is chosen, so keys go to the panel under the
    /// pointer; if the pointer is over none, the event is dropped.
    /// </summary>
    private static bool TryGetContainer(object sender, out FlexiContainer flexi)
    {
      flexi = null;

      if (sender == null)
        return false;

      if (sender is FlexiContainer result)
      {
        flexi = result;
        return true;
      }

      else if(sender is Container container)
      {
        // eto lack of focus feature hack
        foreach (var child in container.Children.OfType<FlexiContainer>())
        {
          // A rectangle of the child's size at its own origin, mapped to screen coordinates.
          var bounds = child.RectangleToScreen(new Eto.Drawing.RectangleF(child.Size));
          if (bounds.Contains(Mouse.Position))
          {
            flexi = child;
            return true;
          }
        }
      }

      return false;
    }
    /// <summary>
    /// Same flow as KeyDown, gated by the same AllowKeyPresses option.
    /// </summary>
    static void KeyUp(object sender, KeyEventArgs args)
    {
      if (!TryGetContainer(sender, out FlexiContainer container))
        return;

      if (!container.Options.AllowKeyPresses)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, args, nameof(KeyUp));

      // Update whole state
      Invalidate(container);
    }
    /// <summary>
    /// No Options gate here, so leave is forwarded even when clicks, mouse-over or drag are
    /// disabled.
    /// </summary>
    static void MouseLeave(object sender, MouseEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(MouseLeave));

      args.Handled = argsOut.Handled;

      // Update whole state
      Invalidate(container);
    }
    /// <summary>
    /// Gated by AllowMouseOver rather than AllowClick.
    /// </summary>
    static void MouseMove(object sender, MouseEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (!container.Options.AllowMouseOver)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(MouseMove));

      args.Handled = argsOut.Handled;

      // The relayout flag is consumed once: read, reset, then passed as the first Invalidate
      // argument, so a move recalculates layout only when the flag was set, while the second
      // argument is always true.
      var needsLayout = container.Instance.UIState.DragNeedsRelayout;
      // update version of the container
      container.Instance.UIState.DragNeedsRelayout = false;
      container.Invalidate(needsLayout, true);
    }
    static void MouseWheel(object sender, MouseEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(MouseWheel));

      args.Handled = argsOut.Handled;

      // Update whole state
      Invalidate(container);
    }
    static void MouseEnter(object sender, MouseEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(MouseEnter));

      args.Handled = argsOut.Handled;

      // Update whole state
      Invalidate(container);
    }
    /// <summary>
    /// The press is recorded before resolution, so even a press that no container accepts sets
    /// MouseIsDown; the point is in the sender's local coordinates.
    /// </summary>
    static void MouseDown(object sender, MouseEventArgs args)
    {
      MouseIsDown = true;
      MouseDownPoint = args.Location;

      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (!container.Options.AllowClick)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(MouseDown));

      args.Handled = argsOut.Handled;

      // Update whole state
      Invalidate(container);
    }
    /// <summary>
    /// Ignored unless a press was recorded; every exit after that check calls ClearMouseUp, so a
    /// release always ends the press state.
    /// </summary>
    static void MouseUp(object sender, MouseEventArgs args)
    {
      if (!MouseIsDown)
        return;

      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
      {
        ClearMouseUp();
        return;
      }

      if (!container.Options.AllowClick)
      {
        ClearMouseUp();
        return;
      }

      if (container.Instance == null)
      {
        ClearMouseUp();
        return;
      }

      // ensuring we clear out mouse up target
      container.Instance.UIState.Clear();

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(MouseUp));

      args.Handled = argsOut.Handled;

      // Update whole state
      Invalidate(container);
      // Reset last, after handlers and repaint have run.
      ClearMouseUp();
    }

    /// <summary>
    /// Restores the marker and flag, so MouseHasMoved returns false until the next press.
    /// </summary>
    private static void ClearMouseUp()
    {
      MouseDownPoint = new Eto.Drawing.PointF(-1, -1);
      MouseIsDown = false;
    }

    /// <summary>
    /// Handlers' Effects are copied back so the drop result reaches the drag source.
    /// </summary>
    static void DragDrop(object sender, DragEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (!container.Options.AllowDrag)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(DragDrop));

      args.Effects = argsOut.Effects;
      Invalidate(container);
    }
    /// <summary>
    /// Effects are not copied back here, nor in DragLeave.
    /// </summary>
    static void DragEnd(object sender, DragEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (!container.Options.AllowDrag)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(DragEnd));

      Invalidate(container);
    }
    static void DragEnter(object sender, DragEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (!container.Options.AllowDrag)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(DragEnter));

      args.Effects = argsOut.Effects;
      Invalidate(container);
    }
    static void DragLeave(object sender, DragEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (!container.Options.AllowDrag)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(DragLeave));

      Invalidate(container);
    }
    static void DragOver(object sender, DragEventArgs args)
    {
      if (!TryGetContainerAndArgs(sender, args, out var container, out var argsOut))
        return;

      if (!container.Options.AllowDrag)
        return;

      if (container.Instance == null)
        return;

      foreach (var handler in container.Instance.UIState.Handlers)
        handler.Update(container, argsOut, nameof(DragOver));

      args.Effects = argsOut.Effects;
      Invalidate(container);
    }
    /// <summary>
    /// The same flag is passed for both Invalidate parameters; every caller in this class uses the
    /// default true.
    /// </summary>
    static void Invalidate(FlexiContainer control, bool forceRecalc = true)
    {
      // Get paints on screen
      control.Invalidate(forceRecalc, forceRecalc);
    }

    // helpers for flex tree
    public static bool TryGetState(this FlexiContainer container, out CurrentUIState state)
    {
      // Fails with state left as default when container is null or its Child is not an
      // InteractiveFlexControl.
      state = default;
      if (container?.Child is not InteractiveFlexControl interactive)
        return false;

      state = new CurrentUIState(interactive.State);
      return true;
    }
    /// <summary>
    /// A null Child is handled by the recursive overload, which returns false.
    /// </summary>
    public static bool TryGetChild<TValue>(this FlexiContainer container, out TValue child) where TValue : FlexControl
    {
      return TryGetChild(container.Child, out child);
    }
    /// <summary>
    /// Depth-first pre-order search: the node is tested before its children, children in order, and
    /// the first match returns. A node that is itself a TValue is returned even if descendants also
    /// match.
    /// </summary>
    public static bool TryGetChild<TValue>(this FlexControl node, out TValue child) where TValue : FlexControl
    {
      child = default;

      if (node == null)
        return false;

      // A plain type test; a null result from the cast fails the pattern.
      if (node as TValue is TValue result)
      {
        child = result;
        return true;
      }

      if (node.Children.Count == 0)
        return false;

      foreach (var subChild in node.Children)
        if (TryGetChild(subChild, out child))
          return true;

      return false;
    }
  }
}
