/*
 * Shows a toolbar, or a whole tab panel collection, as a borderless pop-up flyout placed against a
 * button's screen rectangle. Each of the two static entry points builds the content control and
 * picks a private constructor by argument order. It then wires hide and click events to the
 * caller's callbacks and shows the flyout below the rectangle. Both constructors reset the glow
 * and hover state, hook button clicks and hover timing, and remove usage handlers on close. After
 * loading, the flyout records which side to dock against if the rectangle runs past a screen edge.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using PointF = Eto.Drawing.PointF;
using RectangleF = Eto.Drawing.RectangleF;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels.Controls
{
	[SuppressMessage("ReSharper", "SwitchStatementMissingSomeEnumCasesNoDefault")]
	[SuppressMessage("ReSharper", "SwitchStatementHandlesSomeKnownEnumValuesWithDefault")]
	[SuppressMessage("ReSharper", "IdentifierTypo")]
	internal sealed partial class ToolBarFlyoutControl : BorderlessPopUpForm
	{
		/// <summary>
		/// Flyout for a single toolbar. If the controller produces no ToolBarControl (including
		/// null), nothing is shown.
		/// </summary>
		public static void FlyOutToolBarControl(Control sender, ToolBarControl fromControl, ToolBarController toolBar, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript, Action onClosed = null)
		{
			if (!(toolBar.CreateToolBarControl() is ToolBarControl toolBarControl))
				return;

			// These argument types select the second constructor, so IsCollection is false and
			// there is no collection control or collection.
			var flyOut = new ToolBarFlyoutControl
			(
				new TabPanelCollectionState { ActiveContentState = new TabPanelControlState { ToolBar = toolBar, TabPanelId = toolBar.Id } },
				toolBarControl,
				null,
				itemScreenRectangle,
				null
			);
			// Skips hide handling once the flyout is closed. It sets isClosing before
			// OnFlyoutHide, and only then invokes the caller's optional onClosed.
			EventHandler eventHandler = (s, e) =>
			{
				if (flyOut.IsClosed)
					return;

				flyOut.isClosing = true;
				flyOut.OnFlyoutHide();
				onClosed?.Invoke();
			};

			flyOut.HideRequested += eventHandler;
			// Both toolbar button clicks and document clicks go to onRunScript with false as its
			// third argument.
			flyOut.ToolBarButtonClicked += (s, e) => onRunScript(s, e, false);
			flyOut.DocumentClickedWhenFlyoutShown += (s, e) => onRunScript(s, e, false);
			flyOut.centredOnRectangle = centered;

			flyOut.ShowRelativeTo(itemScreenRectangle, ControlBarDockLocation.Bottom, sender);
		}
		/// <summary>
		/// Flyout for a whole tab panel collection. The content is built with text hidden unless
		/// SettingsVariables.AllowTextInToolbar is set.
		/// </summary>
		public static void FlyOutToolBarContainerControl(ToolBarControl fromControl, RhinoDoc doc, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
		{
			if (!(collection.GetControl(doc, !SettingsVariables.AllowTextInToolbar) is TabPanelCollectionControl control))
				return;

			// These argument types select the first constructor, which sets IsCollection to true
			// and takes Document from the collection control.
			var flyOut = new ToolBarFlyoutControl(collection.State, control, control.ContentToolBarControl, itemScreenRectangle, collection);

			// Same hide guard as the single-toolbar path, but with no onClosed callback to notify.
			EventHandler eventHandler = (s, e) =>
			{
				if (flyOut.IsClosed)
					return;

				flyOut.isClosing = true;
				flyOut.OnFlyoutHide();
			};

			flyOut.HideRequested += eventHandler;
			flyOut.ToolBarButtonClicked += (s, e) => onRunScript(s, e, false);
			flyOut.DocumentClickedWhenFlyoutShown += (s, e) => onRunScript(s, e, false);
			flyOut.centredOnRectangle = centered;

			flyOut.ShowRelativeTo(itemScreenRectangle, ControlBarDockLocation.Bottom, control);
		}
		public TabPanelCollectionState CollectionState { get; }
		public TabPanelCollection Collection { get; }
		public TabPanelCollectionControl ContentCollectionControl { get; }
		public bool IsCollection { get; }
		public RhinoDoc Document { get; }
		public ToolBarController ContentToolBar { get; }
		public ToolBarControl ContentToolBarControl { get; }
		public RectangleF ItemScreenRectangle { get; }
		/// <summary>
		/// Stays null unless OnLoadComplete finds that the item rectangle crosses the top or bottom
		/// edge of a screen.
		/// </summary>
		public ControlBarDockLocation? ItemDockLocation { get; private set; }

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);

			// (?) It appears that this event is the only place that the Eto.Form.Screen property is guaranteed not to be null
			if (ItemDockLocation == null && ItemScreenRectangle != null)
			{
				Rectangle rect = ItemScreenRectangle.ToRectangle();

				// Example: a 40x30 rectangle at (100, 900) gives midStart (120, 900), midBottom
				// (120, 930) and midTop (120, 870), each tested against the screen that contains
				// it.
				PointF midStart = rect.Location + new PointF(rect.Width / 2, 0);
				PointF midBottom = midStart + new PointF(0, rect.Height);
				PointF midTop = midStart - new PointF(0, rect.Height);

				// check if down
				if (Screen.FromPoint(midBottom).Bounds.Height + Screen.FromPoint(midBottom).Bounds.Y < midBottom.Y)
				{
					ItemDockLocation = ControlBarDockLocation.Top;
					return;
				}
				else if (midTop.Y < Screen.FromPoint(midTop).Bounds.Y)
				{
					ItemDockLocation = ControlBarDockLocation.Bottom;
					return;
				}

				// Reached only when neither the point below nor the point above leaves its screen.
				ItemDockLocation = null;
			}
		}
		/// <summary>
		/// When shown, the content is resized to its preferred size, measured against an available
		/// size of 50x50.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// we want the mapping to show up
			Content.Size = Content.GetPreferredSize(new Size(50, 50));
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Every key press is marked handled after base processing, whatever the key.
			e.Handled = true;
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only primary-button presses are consumed; other buttons stay unhandled.
			if (e.Buttons != MouseButtons.Primary)
				return;
			e.Handled = true;
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Buttons != MouseButtons.Primary)
				return;
			e.Handled = true;
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Buttons == MouseButtons.Primary)
				e.Handled = true;
		}
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Stops the execution timer so that no timed work runs after the flyout has closed.
			if (ExecutionTimer != null)
				ExecutionTimer.Stop();
		}
		/// <summary>
		/// Returns the first item within hit range of the point. First() throws if none is in
		/// range, and the as cast yields null for a non-ToolBarControlItem.
		/// </summary>
		internal static ToolBarControlItem ItemAtLocation(PointF location)
		{
			var childItems = controlBar.Items.GetHandlesWithinRange(location.X, location.Y);

			Debug.WriteLine(childItems.Count.ToString());

			return childItems.First() as ToolBarControlItem;
		}

		ToolBarFlyoutControl(TabPanelCollectionState collectionState, TabPanelCollectionControl collectionControl, ToolBarControl contentToolBarControl, RectangleF itemScreenRectangle, TabPanelCollection collection)
		{
			// -1 marks that no tab panel index has been recorded yet.
			lastTabPanelIndex = -1;
			buttonsToGlowCache = new System.Collections.Generic.HashSet<ToolBarControlItem>();
			timeCounter = 0;
			ShouldSplit = false;

			CollectionState = collectionState;
			Collection = collection;
			ContentCollectionControl = collectionControl;
			Document = ContentCollectionControl.Document;
			IsCollection = true;

			// The == false test also covers a null ToolBar, so transfer targets are copied only
			// when it has a non-empty list.
			if (CollectionState.ToolBar?.SubTransferTargets.IsNullOrEmpty() == false)
				controlBar.TransferTargets = CollectionState.ToolBar.SubTransferTargets;

			ContentToolBarControl = contentToolBarControl;
			CollectionChildControlForToolBarControl(ContentToolBarControl);

			try
			{
				// ContentToolBar is set only when Drawing is non-null. Otherwise it stays null.
				// The as cast yields null rather than throwing.
				if (ContentToolBarControl.Drawing != null)
				{
					ContentToolBar = ContentToolBarControl.Tag as ToolBarController;
					CollectionChildControlForToolBarController(ContentToolBar);
				}
			}
			catch (InvalidCastException ex)
			{
				Debug.WriteLine($"{GetType()}: Failed to cast ContentToolBarControl.Tag to ToolBarController {ex.Message}");
			}

			ItemScreenRectangle = itemScreenRectangle;

			RecordTimeHoveringEvent += OnRecordTimeTabEvent;

			ContentToolBarControl.ButtonClicked += OnChildControlMenuItemClicked;
			Closed += RemoveUsageHandlers;
		}
		/// <summary>
		/// Unlike the collection constructor, this one never sets Document, and it assigns
		/// ContentToolBarControl only after the try block.
		/// </summary>
		ToolBarFlyoutControl(TabPanelCollectionState tabPanelCollectionState, ToolBarControl toolBarControl, TabPanelCollectionControl collectionControl, RectangleF itemScreenRectangle, TabPanelCollection collection)
		{
			lastTabPanelIndex = -1;
			buttonsToGlowCache = new System.Collections.Generic.HashSet<ToolBarControlItem>();
			timeCounter = 0;
			ShouldSplit = false;

			CollectionState = tabPanelCollectionState;
			ContentCollectionControl = collectionControl;
			Collection = collection;
			IsCollection = false;

			try
			{
				if (toolBarControl.Drawing is { })
				{
					ContentToolBar = toolBarControl.Tag as ToolBarController;
					CollectionChildControlForToolBarController(ContentToolBar);
				}
			}
			catch (InvalidCastException ex)
			{
				Debug.WriteLine($"{GetType()}: Failed to cast ContentToolBarControl.Tag to ToolBarController {ex.Message}");
			}

			ItemScreenRectangle = itemScreenRectangle;

			RecordTimeHoveringEvent += OnRecordTimeTabEvent;

			ContentToolBarControl = toolBarControl;
			ContentToolBarControl.ButtonClicked += OnChildControlMenuItemClicked;
			CollectionChildControlForToolBarControl(toolBarControl); 
			Closed += RemoveUsageHandlers;
		}
	}
}
