using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;

namespace Rhino.UI.Internal.TabPanels.Controls
{
	/// <summary>
	/// A custom Rhino flyout window that shows an entire toolbar control, optionally shown when clicking on another <see cref="ToolBarControl"/>.
	/// </summary>
	internal sealed class ToolBarFlyoutControl : BorderlessPopUpForm
	{
		/// <summary>
		/// Shows a flyout based on a controller.
		/// </summary>
		/// <param name="sender">The caller. Used to find its root for the parent.</param>
		/// <param name="fromControl">The flyout-capable toolbar control that called the flyout.</param>
		/// <param name="toolBar">The toolbar controller to show.</param>
		/// <param name="itemScreenRectangle">The rectangle on the control that the flyout should be placed near.</param>
		/// <param name="centered">Whether or not <see param="itemScreenRectangle"/> describes the center of the object, or the corner.</param>
		/// <param name="onRunScript">The callback to invoke whenever a script execution is being requested.</param>
		/// <param name="onClosed">An optional callback to invoke when the flyout is closed.</param>
		public static void FlyOutToolBarControl(Control sender, ToolBarControl fromControl, ToolBarController toolBar, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript, Action onClosed = null)
		{
			// Any failed type or null check returns without showing anything, including a sender
			// that is not a ToolBarControl, a collection control with no document, or a trigger
			// control without a TabPanelCollection flyout.
			if (sender is not ToolBarControl barControl || barControl.ParentCollectionControl.Document is not Rhino.RhinoDoc doc
				|| fromControl is not ITabbedControlContainer flyoutButton || flyoutButton.FlyoutCollection is not TabPanelCollection collection) return;
			FlyOutToolBarContainerControl(fromControl, doc, collection, itemScreenRectangle, centered, onRunScript, onClosed);
		}

		/// <summary>
		/// Shows a flyout based on an <see cref="ITabbedControlContainer"/>.
		/// </summary>
		/// <param name="fromControl">The control from where the flyout was originally triggered.</param>
		/// <param name="doc">The <see cref="RhinoDoc"/> that the flyout contents are bound to.</param>
		/// <param name="collection">The collection of tab that this flyout is created from.</param>
		/// <param name="itemScreenRectangle">The screen rectangle position to open this flyout nearby.</param>
		/// <param name="centered">Whether <see param="itemScreenRectangle"/> describes the center of the object, or the corner.</param>
		/// <param name="onRunScript">A delegate to invoke whenever the collection control contained in this flyout requests script running.</param>
		/// <param name="onClosed">An optional callback to invoke when the flyout is closed.</param>
		public static void FlyOutToolBarContainerControl(ToolBarControl fromControl, RhinoDoc doc, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript, Action onClosed = null)
		{
			var flyout = new ToolBarFlyoutControl();
			// The new panel takes the display mode of the control that opened the flyout, so the
			// flyout contents match the look of their source bar.
			flyout.ContentCollectionControl = new ContentTabPanelControl(fromControl.DisplayMode, doc, collection, flyout) { Style = "WithBackground" };
			// The handler is attached to the content control owned by this flyout, so every script
			// request from the nested group goes to the caller's delegate.
			flyout.ContentCollectionControl.RunScriptRequested += onRunScript;
			// Start and end appearance are both Flyout, so the panel keeps the flyout look for its
			// whole lifetime.
			flyout.ContentCollectionControl.StartAppearance = OutputPanelControlAppearance.Flyout;
			flyout.ContentCollectionControl.EndAppearance = OutputPanelControlAppearance.Flyout;
			flyout.ContentCollectionControl.CollectionState = TabPanelCollectionState.Normal;
			// Placement follows the given screen rectangle; with centered set, the rectangle is
			// read as the middle of the item rather than as its corner.
			flyout.PositionFromControl = new FollowControl(itemScreenRectangle) { Centered = centered, TriggeringControl = fromControl };
			if (onClosed is not null)
				flyout.Closed += (_, _) => onClosed();
			flyout.Show();
		}

		/// <inheritdoc/>
		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			// The collection is refreshed only once loading is complete, after the content control
			// has been assigned during creation.
			ContentCollectionControl?.UpdateCollection();
			// Setting the state again after the refresh makes the control bars resize to the
			// refreshed contents.
			ContentCollectionControl.CollectionState = TabPanelCollectionState.Normal; // Resizes the control bars.
		}

		/// <inheritdoc/>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (ContentToolBarControl == null) return;

			// The animation time is changed only when the content is a ToolBarControl; other
			// content keeps the base default.
			AnimationMilliSeconds = 80;
		}

		/// <inheritdoc/>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (ContentToolBarControl == null) return;
		}

		/// <inheritdoc/>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (ContentToolBarControl == null) {
				return;
			}
		}

		/// <inheritdoc/>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (ContentToolBarControl == null) {
				return;
			}
		}

		/// <inheritdoc/>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (ContentToolBarControl == null) {
				return;
			}
		}

		/// <inheritdoc/>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		/// <summary>
		/// Gets the state that the displayed toolbar is configured to be at.
		/// </summary>
		/// <value>The state that the displayed toolbar is configured to be at.</value>
		public TabPanelCollectionState CollectionState => Collection.State;

		/// <summary>
		/// Gets the collection configured for this flyout.
		/// </summary>
		/// <value>The collection configured for this flyout.</value>
		public TabPanelCollection Collection => ContentCollectionControl?.TabPanelCollection;

		/// <summary>
		/// Gets the tab collection that this flyout is displaying.
		/// </summary>
		/// <value>The tab collection that this flyout is displaying.</value>
		public TabPanelCollectionControl ContentCollectionControl { get; private set; }

		/// <summary>
		/// Gets whether or not this flyout is displaying a collection or not.
		/// </summary>
		/// <value>Whether or not this flyout is displaying a collection or not.</value>
		public bool IsCollection => ContentCollectionControl != null;

		/// <summary>
		/// Gets the document that contents of this flyout are bound to.
		/// </summary>
		/// <value>The document that contents of this flyout are bound to.</value>
		public RhinoDoc Document => ContentCollectionControl?.Document;

		/// <summary>
		/// Gets the toolbar controller configured for the flyout, or <see langword="null"/> if it is not a toolbar.
		/// </summary>
		/// <value>The toolbar controller configured for the flyout, or <see langword="null"/> if it is not a toolbar.</value>
		public ToolBarController ContentToolBar => ContentCollectionControl?.TabPanelCollection as ToolBarController;

		/// <summary>
		/// Gets the toolbar control shown in the flyout, or <see langword="null"/> if it is not a toolbar control.
		/// </summary>
		/// <value>The toolbar control shown in the flyout, or <see langword="null"/> if it is not a toolbar control.</value>
		public ToolBarControl ContentToolBarControl => ContentCollectionControl as ToolBarControl;

		/// <summary>
		/// Gets the screen position and size that this flyout is anchored to.
		/// </summary>
		/// <value>The screen position and size that this flyout is anchored to.</value>
		public RectangleF ItemScreenRectangle => (PositionFromControl as ControlPositioner)?.ScreenPosition ?? default;

		/// <summary>
		/// Gets the docking position of the item that opened this flyout, if applicable.
		/// </summary>
		/// <value>The docking position of the item that opened this flyout, or <see langword="null"/> if not applicable.</value>
		public ControlBarDockLocation? ItemDockLocation => (PositionFromControl as FollowControl)?.DockLocation;
	}
}
