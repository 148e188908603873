/*
 * Opens a borderless popup holding either one toolbar or a toolbar collection beside the clicked
 * item, and records it as the source control's CurrentFlyout. A primary press captures the mouse;
 * moving far enough closes the popup and starts a drag of its content, and leaving the item
 * rectangle can close it. On closing, collection and toolbar states are reset and the affected
 * controls repainted.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.Controls;

internal sealed partial class ToolBarFlyoutControl : BorderlessPopUpForm
{
	public static void FlyOutToolBarControl(
		Control sender,
		ToolBarControl fromControl,
		ToolBarController toolBar,
		RectangleF itemScreenRectangle,
		bool centered,
		Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript,
		Action onClosed = null)
	{
		// An open flyout is always closed; when it showed this same toolbar control (equal Id),
		// the click only toggles it shut.
		if (fromControl.CurrentFlyout is { } f && !f.IsDisposed)
		{
			f.Close();
			if (f.ContentToolBarControl.Id == fromControl.Id)
			{
				// We clicked to close
				return;
			}
		}

		var flyout = new ToolBarFlyoutControl(
			fromControl: fromControl,
			content: toolBar,
			itemScreenRectangle: itemScreenRectangle,
			onRunScript: onRunScript);

		// Stored so the next call can find and close this flyout.
		fromControl.CurrentFlyout = flyout;

		if (onClosed is not null)
		{
			flyout.Closed += (_, __) => onClosed();
		}

		flyout.Flyout(centered);
	}

	public static void FlyOutToolBarContainerControl(
		ToolBarControl fromControl,
		RhinoDoc doc,
		TabPanelCollection collection,
		RectangleF itemScreenRectangle,
		bool centered,
		Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
	{
		var flyout = new ToolBarFlyoutControl(
			fromControl: fromControl,
			collection: collection,
			itemScreenRectangle: itemScreenRectangle,
			document: doc,
			onRunScript: onRunScript);
		fromControl.CurrentFlyout = flyout;
		flyout.Flyout(centered);
	}

	protected override void OnLoadComplete(EventArgs e)
	{
		base.OnLoadComplete(e);
		// Flyout is now correctly sized

		ContentToolBarControl.Focus();
	}

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		// Only the primary button is handled; other buttons skip base handling and capture.
		if (e.Buttons != MouseButtons.Primary) return;
		base.OnMouseDown(e);
		// Capture keeps move events arriving outside the popup, which drag detection and hover
		// closing need.
		CaptureMouse();
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		ReleaseMouseCapture();
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		// While primary is held and no drag is running, StartedDragging decides whether movement
		// starts one; the popup closes before the drag begins. The return skips hover-close checks
		// while the button is down.
		if (!DragService.IsDragging && e.Buttons == MouseButtons.Primary)
		{
			if (DragService.StartedDragging(e.Location))
			{
				Close();
				if (IsCollection)
				{
					DragService.StartTabPanelCollectionDrag(Collection);
				}
				else
				{
					DragService.StartTabPanelDrag(ContentToolBar, location: e.Location);
					if (ContentToolBarControl is { Parent: TabPanel control })
					{
						control.Invalidate();
					}
				}
			}

			return;
		}

		// Hover closing applies when no flyout is incubated or no flyout windows are owned; the
		// rectangle is in screen coordinates, hence PointToScreen.
		var currentItem = UIInstance.IncubatedItems.OfType<ToolBarFlyoutControl>().FirstOrDefault();
		if (currentItem is null || !UIInstance.OwnedControlWindows.OfType<ToolBarFlyoutControl>().Any())
		{
			if (!itemScreenRectangle.Contains(PointToScreen(e.Location)))
			{
				Close();
			}
		}

		base.OnMouseMove(e);
	}

	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);
		if (IsCollection)
		{
			// Only a hover state is cleared; other collection states are kept.
			if (Collection.State is TabPanelCollectionState.HoverLocation)
				Collection.State = TabPanelCollectionState.None;
			ContentCollectionControl.InvalidateComplete();
		}
		else
		{
			// When the selected toolbar's control sits in the active panel of a collection
			// control, its controller is invalidated once; otherwise the content control is fully
			// repainted.
			if (ContentToolBar.UIInstance.SelectedToolBar is { Control: { Parent: TabPanel p } f } && p.Parent is TabPanelCollectionControl cc && cc.TabPanel == p)
			{
				if (!f.Controller.Invalidated)
					f.Controller.Invalidate();
			}
			else
			{
				ContentToolBarControl?.InvalidateComplete();
			}
		}

		// Reached in both branches, so the content toolbar always ends in None.
		ContentToolBar.State = TabPanelCollectionState.None;
	}

	public TabPanelCollectionState CollectionState => TabPanelCollectionState.Expanded;
	public TabPanelCollection Collection { get; }
	public TabPanelCollectionControl ContentCollectionControl { get; }
	public bool IsCollection => Collection is not null;
	public RhinoDoc Document { get; }

	public ToolBarController ContentToolBar { get; }
	public ToolBarControl ContentToolBarControl { get; }
	public RectangleF ItemScreenRectangle => itemScreenRectangle;
	public ControlBarDockLocation? ItemDockLocation => this.itemDockLocation;
}
