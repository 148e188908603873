/*
 * Shows a toolbar, or a whole tab panel collection, as a borderless popup flyout below a control.
 * Two static entry points build the form, each with either a collection or a toolbar controller.
 * The mouse handlers share hover, closing and stay-showing state: a press records the control and
 * button under the pointer, a release either hides that control's flyout or builds another, and a
 * move can set or drop the stay flag. The form closes through FlyoutClosed when nothing keeps it
 * open and its location differs from the one stored in the collection state. OnClosed then
 * disposes and detaches what the flyout opened.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Description of ToolbarFlyoutControl.
    /// </summary>
    sealed partial class ToolBarFlyoutControl : BorderlessPopUpForm
    {
        /// <summary>
        /// Single-toolbar flyout: there is no collection, the active document is used and the dock
        /// location is always Top; onClosed, when given, is attached to Closed before the popup is
        /// shown.
        /// </summary>
        static public void FlyOutToolBarControl(Control sender, ToolBarControl fromControl, ToolBarController toolBar, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript, Action? onClosed = null)
        {
            var flyoutControl = new ToolBarFlyoutControl(fromControl, null, toolBar, RhinoDoc.ActiveDoc, ControlBarDockLocation.Top, itemScreenRectangle, centered, onRunScript);
            if (onClosed is not null)
                flyoutControl.Closed += (_, _) => onClosed();
            EtoUtilities.ShowPopup(flyoutControl, sender, centered ? RelativePosition.BelowCentered : RelativePosition.BelowLeft);
        }

        /// <summary>
        /// Collection flyout: it takes its dock location from the collection, has no toolbar
        /// controller, and anchors the popup to fromControl itself; centered chooses below-centered
        /// over below-left placement.
        /// </summary>
        static public void FlyOutToolBarContainerControl(ToolBarControl fromControl, RhinoDoc doc, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
        {
            var flyoutControl = new ToolBarFlyoutControl(fromControl, collection, null, doc, collection.DockLocation, itemScreenRectangle, centered, onRunScript);
            EtoUtilities.ShowPopup(flyoutControl, fromControl, centered ? RelativePosition.BelowCentered : RelativePosition.BelowLeft);
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            if (!LayoutPendingOrInProgress)
                AdjustSizeAndPosition();
            // && binds tighter than ||, so the hover control is cleared when it is allowed but has
            // no parent frame, or when its parent frame is not this flyout's collection control;
            // for a toolbar flyout that control is null, so any hover control with a parent frame
            // is cleared.
            if (IsAllowedControl(MouseOverControl) && MouseOverControl.ParentControlBarFrame == null || MouseOverControl?.ParentControlBarFrame != ContentCollectionControl)
                MouseOverControl = null;
            base.OnLoadComplete(e);
            // A null CollectionState, as for a toolbar flyout, skips this self-close check.
            if (!stayShowing && !MouseDownInPalette && CollectionState != null && Location != CollectionState.FlyoutLocation)
                FlyoutClosed(this, System.EventArgs.Empty);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The adjustment here is unconditional, so a sizing that OnLoadComplete skipped
            // because layout was pending is still applied.
            AdjustSizeAndPosition();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Escape closes through the same FlyoutClosed path the mouse handlers use, after the
            // base handler has run.
            if (e.Key == Keys.Escape)
            {
                FlyoutClosed(this, System.EventArgs.Empty);
                return;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // CustomizeClickDown runs first; if it leaves MouseDownInPalette set or the event
            // handled, no button or control click is raised below.
            CustomizeClickDown(e);
            if (!MouseDownInPalette && !e.Handled)
            {
                if (MouseOverControl is not null)
                    foreach (var t in MouseOverControl.FindAllParentTabPanels())
                        t.InfoClicked();

                // Recorded even when null, so OnMouseUp can tell whether the release lands on the
                // button that was pressed.
                HoverButton = MouseOverButton;
                if (IsAllowedControl(MouseOverControl) && MouseOverControl.ParentControlBarFrame != null)
                {
                    if (MouseOverButton != null)
                    {
                        // OnMouseUp reads ClosingControl to choose between hiding this control's
                        // flyout and building a new one.
                        ClosingControl = MouseOverControl;
                        MouseOverControl.RaiseButtonClickDown(MouseOverButton, -1, e.Modifiers == Keys.Alt);

                        if (MouseOverControl.ParentControlBarFrame is TabPanelCollectionControl tabControl)
                            tabControl.LastFrameClicked = false;

                        foreach (var t in MouseOverControl.FindAllParentTabPanels())
                            t.ButtonClicked();
                        // Returning here skips the window-grab logic at the end.
                        return;
                    }
                    if (MouseOverControl.ParentControlBarFrame != null)
                    {
                        ClosingControl = MouseOverControl;
                        if (MouseDownInTabPanelCollectionControl is not null)
                            MouseDownInTabPanelCollectionControl.LastFrameClicked = false;

                        foreach (var t in MouseOverControl.FindAllParentTabPanels())
                            t.ControlClicked();
                        return;
                    }
                }
            }
            // A handled primary press may start a window drag: GrabMove keeps the press point, and
            // GrabbedWindow is set only for a press at least 3 units inside the client rectangle,
            // e.g. a 100 by 50 rectangle leaves a 94 by 44 grab area.
            if (e.Handled && e.Buttons == MouseButtons.Primary)
            {
                GrabMove = new Point(e.Location);
                var localArea = Frame.GetLocalClientRect(null);
                localArea.Inflate(new Size(-3, -3));
                if (localArea.Contains(e.Location))
                    GrabbedWindow = true;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Captured before the loop and the base call below, which may change these fields.
            var lastMouseOverButton = MouseOverButton;
            var lastClosingControl = ClosingControl;
            var lastHoverButton = HoverButton;

            ToolBarControl? lastMouseOverControl = null;
            if (IsAllowedControl(MouseOverControl))
            {
                // Clears the hover control of each container that does not allow flying out
                // itself, then remembers this form's current hover control.
                for (var i = 0; i < AllFlyoutAllowedContainerControls.Count; i++)
                {
                    var t = AllFlyoutAllowedContainerControls[i];
                    if (!t.AllowFlyoutSelf)
                        t.MouseOverControl = null;
                }
                lastMouseOverControl = MouseOverControl;
            }

            // Taken before base.OnMouseUp so the click decision uses the press state, not what the
            // base handler leaves behind.
            var wasMouseDownInPalette = MouseDownInPalette;
            base.OnMouseUp(e);

            if (!wasMouseDownInPalette && // If the tooltip is already up there you really shouldn't do any click events or else it will just restart the tooltip
                MouseDownButton == MouseButtons.Primary &&
                !e.Handled)
            {
                if (lastClosingControl != null)
                {
                    Action? action = null;
                    // Tab panels get AfterControlClick only when the press set a closing control
                    // that has since been cleared and a hover control was recorded.
                    if (ClosingControl == null && lastMouseOverControl != null)
                    {
                        foreach (var t in lastClosingControl.FindAllParentTabPanels())
                            t.AfterControlClick(lastMouseOverControl);
                    }
                    stayShowing = stayShowing || // Either staying showing explicitly due to display location/floating control or
                        (lastHoverButton != null && lastClosingControl == MouseOverControl && lastMouseOverButton == lastHoverButton && // The mouse button went down and came back up on the last button that went down
                            MouseOverButtonRect.Contains(HoverButtonRect)); // And the button is still within range of the rect so it would be safe to open another fly-out (in case the button moved)
                    if (!stayShowing)
                    {
                        // The hide is deferred until ClosingControl and HoverButton are cleared,
                        // so those fields are already reset when it runs.
                        action = lastClosingControl.HideFlyoutControl;
                    }
                    else
                    {
                        BuildFlyout(lastClosingControl);
                    }
                    ClosingControl = null;
                    HoverButton = null;
                    if (action is not null)
                        action();
                }

                if (!stayShowing && CollectionState is not null && CollectionState.FlyoutLocation != Location) // used to keep track of the current flyout position. 0 length means there is no tab currently showing or that a floating flyout is the preferred location
                    FlyoutClosed(this, System.EventArgs.Empty);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var wasMouseDownInPalette = MouseDownInPalette;

            base.OnMouseMove(e);

            // for selectUnits dragging
            var safeMouseDownFocus = MouseDownControl;
            // Dragging selection units inside the drag rectangle with focus locked keeps the
            // flyout open; this is checked only when no hover button was recorded by a press.
            if (safeMouseDownFocus is not null && HoverButton is null)
            {
                if (safeMouseDownFocus.InDragRect && safeMouseDownFocus.LockFocus && safeMouseDownFocus.MouseOverButton?.DragType == ToolbarItemDragType.SelectionUnits)
                {
                    stayShowing = true;
                }
            }
            // dock showing checks
            if (IsAllowedControl(MouseOverControl) && MouseOverControl.ParentControlBarFrame == ContentCollectionControl && stayShowing)
            {
                stayShowing = false;
            }

            // button over to item over changing
            if (MouseOverControl?.OverItemButton is not null && MouseOverButton != MouseOverControl.OverItemButton)
            {
                FlyoutClosed(this, System.EventArgs.Empty);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Teardown resets the hover control, disposes a floating toolbar that asks for it,
            // disposes any live menu, then clears the hover, closing and flyout references.
            if (IsAllowedControl(HoverControl))
                HoverControl.ResetState(true);

            // disposing so nothing is null
            if (ContentToolBar is not null && !ContentToolBar.IsDocked && ContentToolBar.DisposeOnFloatingWindowClose)
            {
                ContentToolBar.Dispose();
            }
            // case where toolbar is hosted in other flyout
            if (Menu is not null && !(Menu.IsDisposed))
            {
                Menu.Dispose();
                Menu = null;
            }
            HoverControl = null;
            ClosingControl = null;
            FlyoutControl = null;

            // Walks the stack from the top and removes and disposes only the first non-null entry;
            // null entries above it stay in place.
            for (var i = FlyOutWindowStack.Count - 1; i >= 0; i--)
            {
                if (FlyOutWindowStack[i] is not null)
                {
                    var window = FlyOutWindowStack[i];
                    FlyOutWindowStack.RemoveAt(i);
                    if (!window.IsDisposed)
                        window.Dispose();
                    break;
                }
            }

            // Every allowed container still attached to a frame is detached and told to hide its
            // flyout.
            for (var i = AllFlyoutAllowedContainerControls.Count - 1; i >= 0; i--)
            {
                if (AllFlyoutAllowedContainerControls[i] is not null && AllFlyoutAllowedContainerControls[i].ParentControlBarFrame is not null)
                {
                    AllFlyoutAllowedContainerControls[i].ParentControlBarFrame = null;
                    AllFlyoutAllowedContainerControls[i].HideFlyoutControl();
                }
            }

            // An empty Point resets the stored flyout location that OnLoadComplete and OnMouseUp
            // compare with Location.
            CollectionState?.SetFlyoutState(new Point());

            // An enclosing container that is still flying out is hidden as well.
            if (FlyOutContainer is not null && FlyOutContainer.IsFlyingOut)
                FlyOutContainer.HideFlyoutControl();

            base.OnClosed(e);
        }

        /// <summary>
        /// Derived from Collection, so it is null for a flyout created from a single toolbar.
        /// </summary>
        public TabPanelCollectionState? CollectionState
        {
            get
            {
                return Collection?.CollectionState;
            }
        }

        public TabPanelCollection? Collection
        {
            get; private set;
        }

        /// <summary>
        /// Also null for a toolbar flyout; OnLoadComplete and OnMouseMove compare hover controls'
        /// parent frames against it.
        /// </summary>
        public TabPanelCollectionControl? ContentCollectionControl
        {
            get
            {
                return Collection?.CollectionControl;
            }
        }

        public bool IsCollection => Collection is not null;

        public RhinoDoc? Document { get; private set; }

        /// <summary>
        /// Null for a collection flyout; OnClosed disposes it only when it is floating and flagged
        /// to be disposed on close.
        /// </summary>
        public ToolBarController? ContentToolBar { get; private set; }

        public ToolBarControl? ContentToolBarControl => ContentToolBar?.ToolBarControl;

        public RectangleF ItemScreenRectangle { get; }

        public ControlBarDockLocation? ItemDockLocation { get; private set; }
    }
}
