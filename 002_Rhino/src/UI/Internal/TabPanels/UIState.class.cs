/*
 * Holds the per-panel interaction state that every input handler shares: mouse and key input, drag
 * data, and the InteractiveInfo snapshot of selection, hover and context. The constructor builds
 * the handlers with a reference back to this object and subscribes to Rhino's escape-key event,
 * which it passes on to every handler. Info has a private setter, so it changes only through
 * SetMouseOver, SetSelected and SetContext. Each of these builds a new snapshot that keeps the
 * parts it does not change.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels;

internal class UIState : IUIState
{
	public DataState DataState { get; }

	public UIInstance Instance { get; }

	/// <summary>
	/// ScreenPointF.OffScreen marks "no position" here and in MouseDownLocation.
	/// </summary>
	public ScreenPointF CurrentMouseLocation { get; set; } = ScreenPointF.OffScreen;

	public InteractiveInfo Info { get; private set; } = InteractiveInfo.None;

	public Keys Modifiers { get; set; }

	public ScreenPointF MouseDownLocation { get; set; } = ScreenPointF.OffScreen;

	/// <summary>
	/// The mouse counts as down only when both coordinates differ from OffScreen; Clear resets
	/// MouseDownLocation to OffScreen, so this reads false after Clear.
	/// </summary>
	public bool MouseIsDown
	{
		get
		{
			if (MouseDownLocation.X != ScreenPointF.OffScreen.X)
			{
				return MouseDownLocation.Y != ScreenPointF.OffScreen.Y;
			}
			return false;
		}
	}

	public bool DragStarted
	{
		get
		{
			if (MouseIsDown)
			{
				// Example: pressed at (10, 10) and now at (10, 10.1), the distance is 0.1, below
				// 0.2, so no drag yet; at (10, 10.3) the drag has started.
				return MouseDownLocation.Distance(CurrentMouseLocation) >= 0.2f;
			}
			return false;
		}
	}

	/// <summary>
	/// True only once the pointer has moved far enough and DragData has been set.
	/// </summary>
	public bool ActiveDragging
	{
		get
		{
			if (DragStarted)
			{
				return DragData != null;
			}
			return false;
		}
	}

	public Keys Key { get; set; }

	public MouseButtons Buttons { get; set; }

	public IToolbarNode DragData { get; set; }

	public IToolbarNode DragDataParent { get; set; }

	public Icon DragPreview { get; set; }

	public Guid DraggingId { get; set; }

	public bool DragNeedsRelayout { get; set; }

	public PointF DragOffset { get; set; } = PointF.Empty;

	public bool InMouseLongHold { get; set; }

	public uint UndoSerialNumber { get; set; }

	public IReadOnlyList<IInteractivityHandler> Handlers { get; }

	public ClickHandler ClickHandler { get; }

	public DragHandler DragHandler { get; }

	public MouseOverHandler MouseOverHandler { get; }

	public UIState(DataState dataState, UIInstance instance)
	{
		DataState = dataState;
		Instance = instance;
		Rhino.RhinoApp.EscapeKeyPressed += EscapeKey;
		ClickHandler = new ClickHandler(this);
		MouseOverHandler = new MouseOverHandler(this);
		DragHandler = new DragHandler(this);
		// The handlers are stored in this order, and EscapeKey notifies them in the same order.
		Handlers = new List<IInteractivityHandler>
		{
			new ScrollHandler(this),
			new KeyHandler(this, instance),
			MouseOverHandler,
			ClickHandler,
			new ToolTipHandler(this, instance),
			DragHandler
		};
	}

	private void EscapeKey(object sender, EventArgs e)
	{
		foreach (IInteractivityHandler handler in Handlers)
		{
			// Each handler receives a built Escape key-down followed by a key-up, with a null
			// sender.
			handler.Update(null, new KeyEventArgs(Keys.Escape, KeyEventType.KeyDown), "KeyDown");
			handler.Update(null, new KeyEventArgs(Keys.Escape, KeyEventType.KeyUp), "KeyUp");
		}
	}

	public void Clear()
	{
		MouseDownLocation = ScreenPointF.OffScreen;
		Modifiers = Keys.None;
		Key = Keys.None;
		Buttons = MouseButtons.None;
		// Also hides the tooltip and allows it to show again later; the drag fields and Info keep
		// their values.
		Instance.ToolTip.SetVisibility(visibility: false);
		Instance.ToolTip.PreventShowing = false;
	}

	public void SetMouseOver(FlexiContainer host)
	{
		if (host.Options.AllowMouseOver)
		{
			// The delegate sets the hover on an interactive control containing the point and
			// returns true, which ends the method. Otherwise the hover is cleared, as it also is
			// when mouse-over is disabled or the point lies outside the child.
			PointF localPoint = CurrentMouseLocation.ToLocal(host);
			if (host.Child.IsInside(localPoint) && FlexLayoutHandler.CalculateUpwardsConditional(host.Child, delegate(FlexControl control)
			{
				if (!(control is InteractiveFlexControl))
				{
					return false;
				}
				if (!control.IsInside(localPoint))
				{
					return false;
				}
				SetMouseOver(control);
				return true;
			}))
			{
				return;
			}
		}
		SetMouseOver((FlexControl)null);
	}

	public void SetMouseOver(FlexControl control)
	{
		if (control == null)
		{
			Info = new InteractiveInfo(Info.Selected, ItemStateInfo.None, Info.ContextId);
		}
		else
		{
			Info = new InteractiveInfo(Info.Selected, new ItemStateInfo(control), Info.ContextId);
		}
	}

	/// <summary>
	/// A control that cannot be selected leaves the current selection unchanged rather than
	/// clearing it.
	/// </summary>
	public void SetSelected(FlexControl control)
	{
		if (control == null)
		{
			Info = new InteractiveInfo(ItemStateInfo.None, Info.MouseOver, Info.ContextId);
		}
		else if (control.CanBeSelected)
		{
			Info = new InteractiveInfo(new ItemStateInfo(control), Info.MouseOver, Info.ContextId);
		}
	}

	public void SetSelected(IToolbarNode node)
	{
		if (node == null)
		{
			Info = new InteractiveInfo(ItemStateInfo.None, Info.MouseOver, Info.ContextId);
		}
		else
		{
			// The node form stores object as the control type, so IsSelected(FlexControl) never
			// matches this selection; only IsSelected(IToolbarNode) does.
			Info = new InteractiveInfo(new ItemStateInfo(node), Info.MouseOver, Info.ContextId);
		}
	}

	public void SetContext(Guid contextId)
	{
		Info = new InteractiveInfo(Info.Selected, Info.MouseOver, contextId);
	}

	public MouseEventArgs GetArgs(Control control)
	{
		// Converts the stored screen position into the control's local coordinates.
		return new MouseEventArgs(Buttons, Modifiers, CurrentMouseLocation.ToLocal(control));
	}
}
