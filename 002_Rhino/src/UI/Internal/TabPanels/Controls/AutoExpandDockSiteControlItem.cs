using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.MenuEditor;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Given dockbar and id combo, this is the object (Eto.Forms.Drawable) that you see w/ autohide-ed panels.
    /// So if you have 'Toolbars' that's one collection with 'Toolbar Collection' items in it, plus 'Tabs' a separate
    /// collection with a 'Tab' item in it, you'll see 3 of these AutoExpandDockSiteControlItem 'buttons' if you autohide
    /// docked on Right.
    /// </summary>
    class AutoExpandDockSiteControlItem : Drawable
    {
        /// <summary>
        /// Cached and rebuilt when the tab icon size changes.
        /// </summary>
        static Icon _errorImage;

        public Guid Id { get; } = Guid.Empty;

        AutoExpandDockSiteControl Owner { get; }

        /// <summary>
        /// The dock bar of the control bar to which this item corresponds. It may not have a <see cref="TabPanelDockBar.Collection"/>.
        /// </summary>
        public TabPanelDockBar DockBar { get; }

        public Icon Image { get; }

        static Icon ErrorImage
        {
            get
            {
                var size = Drawing.TabIconSize;

                if (_errorImage != null && _errorImage.Size != size)
                    _errorImage = null;

                if (_errorImage == null)
                    _errorImage = ToolBarButton.CreateErrorImage(size.Width) as Eto.Drawing.Icon;

                return _errorImage;
            }
        }

        public float BandSize { get; }

        /// <summary>
        /// Pixels the mouse must move while held before a click becomes a drag.
        /// </summary>
        const float DragThreshold = 4f;

        bool _mouseDown;
        PointF _mouseDownPoint;

        // Dragging uses the same drag form and drop targets as a docked collection tab.
        TabControlDragItemForm _dragForm;
        readonly TabDropTargets _dropTargets = new TabDropTargets();

        /// <param name="bandSize">
        /// The runtime size of the band item that this represents.
        /// </param>
        /// <param name="tt">Tool tip/ button text.</param>
        public AutoExpandDockSiteControlItem(AutoExpandDockSiteControl owner, float bandSize, string tt, TabPanelDockBar dockBar, Guid itemId, Icon image)
        {
            Owner = owner;
            BandSize = bandSize;
            Size = GetSize(Owner.DockSite);

            ToolTip = tt;
            DockBar = dockBar;
            Id = itemId;
            Image = image;

            // Without an image, use the dock bar's own image when it has no collection, otherwise build one from
            // the collection item's toolbar.
            if (Image == null && DockBar.Collection == null)
                Image = DockBar?.GetImage();
            // Reached with a collection present, since the no-collection case set Image above or
            // falls through only when GetImage returned null.
            if (Image == null && DockBar?.Collection != null)
            {
                if (DockBar.Collection.ItemFromId(itemId) is NewToolBarTabPanelCollectionItem newToolBarItem)
                {
                    int size = Math.Min(Size.Width, Size.Height);
                    Image = newToolBarItem.ToolBar.Icon.GetIcon(size, Rhino.Runtime.HostUtils.RunningInDarkMode);
                }
                else if (DockBar.Collection.ItemFromId(itemId) is ToolBarTabPanelCollectionItem oldToolBarItem)
                {
                    NewToolBarTabPanelCollectionItem.InformRalsavexOldToolbar();
                    if (oldToolBarItem != null && oldToolBarItem.ToolBar != null)
                    {
                        int size = Math.Min(Size.Width, Size.Height);
                        Image = PreviewImage.CreateIcon(oldToolBarItem.ToolBar.FileController, oldToolBarItem.ToolBar.BitmapId, size, Rhino.Runtime.HostUtils.RunningInDarkMode);
                    }
                }
            }
            // Every item has an image so painting always has something to draw.
            if (Image == null)
                Image = ErrorImage;
        }

        public static Size GetSize(TabPanelDockSite dockSite)
        {
            // A few px longer along the band than across it.
            return dockSite.IsDockedOnSide
                ? new Size(AutoExpandDockSiteControl.ControlWidth, AutoExpandDockSiteControl.ControlWidth + 4)
                : new Size(AutoExpandDockSiteControl.ControlWidth + 4, AutoExpandDockSiteControl.ControlWidth);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            BackgroundColor = TabPanelColors.HotBackgroundColor;
            e.Handled = true;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (Parent != null)
                BackgroundColor = Parent.BackgroundColor;
            e.Handled = true;
        }

        /// <summary>
        /// Only the primary button starts a click or drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Buttons != MouseButtons.Primary)
                return;

            e.Handled = true;
            _mouseDownPoint = e.Location;
            _mouseDown = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!_mouseDown)
                return;

            e.Handled = true;

            // The drag form is created once per press after passing the threshold; later moves
            // only update it.
            if (_dragForm == null && _mouseDownPoint.Distance(e.Location) >= DragThreshold)
                StartDrag(e);

            if (_dragForm != null)
                DragTo(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (!_mouseDown)
                return;

            e.Handled = true;
            _mouseDown = false;

            // A release after dragging is a drop, not a click.
            if (_dragForm != null)
            {
                EndDrag(e);
                return;
            }

            // A single click: expand the dock bar with this item's tab selected.
            Click();
        }

        uint Doc => Owner.Owner.Controller.DocumentRuntimeSerialNumber;

        bool CanDrag
        {
            // Only a real tab of a non-sidebar collection can move, and not while docked windows
            // are locked.
            get
            {
                var collection = DockBar?.Collection;
                return collection != null
                    && !Id.IsEmpty()
                    && !collection.IsSideBar
                    && !TabPanelSettings.LockDockedWindows
                    && collection.ItemFromId(Id) != null;
            }
        }

        void StartDrag(MouseEventArgs e)
        {
            if (!CanDrag)
                return;

            var item = DockBar.Collection.ItemFromId(Id);

            // Collapse the expanded panel and retain this item so the same control stays in hand
            Owner.Owner.CloseExpanded();
            Owner.DraggingItem = this;

            // Drop the hot background while dragged
            BackgroundColor = Parent?.BackgroundColor ?? BackgroundColor;

            _dragForm = new TabControlDragItemForm(item, ToolTip, PointToScreen(e.Location)) { Owner = ParentWindow };

            // Collect the drop targets for this dock bar
            _dropTargets.Build(DockBar, Doc);
        }

        void DragTo(MouseEventArgs e)
        {
            PointF pt = PointToScreen(e.Location);
            _dragForm.OnDrag(_dropTargets.HitTest(pt)?.Item1, pt);
        }

        void EndDrag(MouseEventArgs e)
        {
            // One last move so the drop uses the target under the release point.
            DragTo(e);              // Account for a final drop target highlight update

            _dragForm.EndDrag();
            _dragForm = null;

            _dropTargets.Clear();
            // Clearing DraggingItem lets the strip remove this control if it is no longer placed.
            Owner.DraggingItem = null;
            RhinoApp.SetFocusToMainWindow();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (Image != null && !Image.IsDisposed)
                e.Graphics.DrawImage(Image, RectangleF.FromCenter(new PointF(Width * 0.5f, Height * 0.5f), BaseTabControl.ImageSize));
        }
 
        /// <summary>
        /// Expands the <see cref="Owner"/> site control with this item's dock bar, selecting its tab
        /// </summary>
        internal void Click()
        {
            // The tab is selected before expanding so the panel opens on it.
            if (DockBar?.Collection != null && !Id.IsEmpty())
                DockBar.Collection.State(Owner.Owner.Controller.DocumentRuntimeSerialNumber).SelectedItemId = Id;

            Owner.ExpandDockSite(DockBar, BandSize, Id);
            // Rebuilds the strip after the site changes state.
            Owner.RecalcLayout();
        }
    }
}
