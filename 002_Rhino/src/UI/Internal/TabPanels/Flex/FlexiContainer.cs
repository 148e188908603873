using Eto.Drawing;
using System;
using System.Diagnostics;
#pragma warning disable
using Eto.Forms;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanelDialogs;
using System.IO;
using System.Linq;
using Eto;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    /// <summary>
    /// A container that holds a <see cref="ToolbarRoot"/> and supports "stretching" to fill available space
    /// </summary>
    /// <remarks>
    /// Things you need to understand:
    /// 
    /// 1. All FlexiContainers draw a child <see cref="FlexControl"/>
    ///   - This is what actually holds the content that you want to draw
    /// </remarks>
    internal class FlexiContainer : Drawable
    {
        // When we want to ask a child of a flexicontainer "how big would you wish to be, if you could"
        // we need to pass AN asking size. It now seems like around 262144 is the max size you can pass.
        private const int UnconstrainedExtent = 65536;

        public IToolbarNode Data => this.Model?.Data;

        private DataNodeViewModel Model => this.DataContext as DataNodeViewModel;

        public RhinoWorkspacePosition Orientation { get; set; }
        public FSizingSource SizingSource { get; set; }

        private bool WidthComesFromContent
        {
            get => this.SizingSource == FSizingSource.Data || this.SizingSource == FSizingSource.DataWidth;
        }

        private bool HeightComesFromContent
        {
            get => this.SizingSource == FSizingSource.Data || this.SizingSource == FSizingSource.DataHeight;
        }

        public UIInstance Instance { get; }

        /// <summary>
        /// The screen that this item is currently on
        /// </summary>
        public Screen Screen { get; set; }

        /// <summary>
        /// Ensures that the screen is correct
        /// </summary>
        public void UpdateScreen()
        {
            var point = this.Bounds.Center;
            // The lookup is skipped while the centre has not moved since the last one. Re-running
            // it on every call costs a noticeable amount of mouse responsiveness.
            if (this.Screen != null && point == this.LastScreenLookupPoint)
            {
                // !Bounds.Contains(Screen.Bounds) makes this code re-run 16ms/sec/item, which
                // accounts for a big chunk of mouse lag.
                return;
            }
            this.LastScreenLookupPoint = point;
            // Falls back to the primary screen when no screen contains the centre point, so Screen
            // is never left null after this call.
            this.Screen = Screen.FromPoint((PointF)point) ?? Screen.PrimaryScreen;
        }

        /// <summary>
        /// A sentinel no real centre will match, so the first UpdateScreen call always does a
        /// lookup.
        /// </summary>
        private PointF LastScreenLookupPoint { get; set; } = new PointF(float.MinValue, float.MinValue);
        public IToolbarSettings Settings { get; set; } = ToolbarSettings.Instance;
        /// <summary>
        /// Starting far below zero makes the 125 ms check in OnPaint true on the very first paint,
        /// whatever the stopwatch reads.
        /// </summary>
        private long Since { get; set; } = -10000;
        public InteractivityOptions Options { get; set; } = new InteractivityOptions()
        {
            AllowSelectItems = false
        };

        /// <summary>
        /// You should usually never have to touch this flag. It is used exclusively to forcefully recalculate
        /// everything the *next time we draw". Sometimes, recalculating between paints is sufficient, but not always
        /// </summary>
        public bool ForceRecalc { get; set; } = true;

        private bool FirstDraw { get; set; } = true;
        public FlexiContainer(UIInstance instance)
        {
            this.AllowDrop = true;
            this.Instance = instance;
            this.CanFocus = true;
            // The registry holds a weak reference, so being registered does not keep a container
            // alive after it is discarded.
            instance?.FlexiRegistry.Add(new WeakReference<FlexiContainer>(this)); // We're used in static methods so we need to be able to hold a static/singleton registry.
            this.MinimumSize = new Size(0, 0);
            this.Size = new Size(0, 0);
            this.FpsLimit = new Stopwatch();
            this.FpsLimit.Start();

            // Subscribe to all events
            this.RegisterEvents();
            // A random file name is used only as a unique string identifier for this container.
            this.ID = Path.GetRandomFileName();
        }

        void UpdateModifiers(object sender, EventArgs e)
        {
            // Tooltip arguments are refreshed only while something is hovered. An empty id means
            // nothing is under the mouse.
            if (this.Instance.UIState.Info.MouseOver.Id == Guid.Empty)
            {
                return;
            }
            this.Instance.ToolTip.UpdateArgs(Keyboard.Modifiers);

        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Removing the handler before adding it keeps a single subscription if the control is
            // loaded more than once.
            Keyboard.ModifiersChanged -= this.UpdateModifiers;
            Keyboard.ModifiersChanged += this.UpdateModifiers;
        }

        protected override void OnUnLoad(EventArgs e)
        {
            Keyboard.ModifiersChanged -= this.UpdateModifiers;
            base.OnUnLoad(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Keyboard.ModifiersChanged is static, so a handler left attached would keep this
            // container reachable and keep calling it after disposal.
            Keyboard.ModifiersChanged -= this.UpdateModifiers;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tool for limiting.
        /// </summary>
        private Stopwatch FpsLimit { get; set; }

        public bool PermanentForceRecalc { get; set; }

        /// <summary>
        /// Should we calculate if a resize is needed?
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Any size change invalidates the cached layout, so the next paint recalculates it.
            this.ForceRecalc = true;
            this.QueueResizeToContent();
        }

        private Size? LayoutSizeOverride { get; set; }

        public Size? MaximumSize { get; set; }

        /// <summary>
        /// If we're in a WrapPanel, return <see cref="LayoutSizeOverride"/> - the size as given by the layout logic
        /// to indicate a custom size.
        /// </summary>
        public Size LayoutSize => this.LayoutSizeOverride ?? this.Size;

        /// <summary>
        /// Draws the child content, recalculating the layout when needed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if(this.IsDisposed)
            {
                return;
            }
            if(!this.Enabled)
            {
                return;
            }
            if (this.Child == null)
            {
                return;
            }

            // Only periodically force recalculation - otherwise we'd spend a lot of time checking for this right before the next paint.
            // As a temporary fix while we check other things, i've implemented a 125ms (8hz canvas redraw) limit, which has a really nice
            // visual effect due to the hover zoom tweening.
            bool forceRecalc = this.FpsLimit.ElapsedMilliseconds - this.Since > 125;
            // Layout is recalculated at most about every 125 ms, unless a flag forces it. The 125
            // ms threshold gives the 8 Hz cap. Between recalculations, paints reuse the last
            // layout.
            FlexLayoutHandler.Draw(this, e, forceRecalc || this.ForceRecalc || this.FirstDraw || this.PermanentForceRecalc);
            // The timestamp is taken after drawing, so the 125 ms window starts at the end of the
            // last draw.
            this.Since = this.FpsLimit.ElapsedMilliseconds;
            this.ForceRecalc = false;
            this.FirstDraw = false;
            base.OnPaint(e);
        }

        public void RaiseDataContextChanged() => this.OnDataContextChanged(EventArgs.Empty);

        private bool ContextChanging { get; set; }

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);
            // SetChild assigns DataContext, which raises this method again. The flag stops that
            // nested call from rebuilding the child a second time.
            if(this.ContextChanging)
            {
                return;
            }
            // A child is built only when the context is a raw toolbar node. The view model that
            // SetChild stores does not match this test, so it does not trigger a rebuild.
            if (this.DataContext is IToolbarNode model)
            {
                this.ContextChanging = true;
                this.SetChild(model);
                this.ContextChanging = false;
            }
            if (this.Child != null)
            {
                // Visibility and disposal are checked when the queued call runs, not when it is
                // queued, because either can change in between.
                Application.Instance.AsyncInvoke(() =>
                {
                    if (!this.Visible)
                    {
                        return;
                    }
                    if (this.IsDisposed)
                    {
                        return;
                    }
                    this.Invalidate(invalidateChildren: true);
                });
            }
        }

        private Func<FlexControl> ChildConstructor { get; set; }

        private FlexControl PrivateChild { get; set; }
        /// <summary>
        /// When set, qualites such as <see cref="DataContext"/> are available to XAML, but not to the proper WPF datacontext:
        /// This is necessary because xaml is currently not optimized for pure toolbar data and containers using the same logic.
        /// This should clear itself over time.
        /// </summary>
        public FlexControl Child
        {
            get
            {
                var child = this.PrivateChild;
                // The child is built lazily from ChildConstructor on first access and cached until
                // ResetChild clears it.
                if (child == null && this.ChildConstructor != null)
                {
                    child = this.ChildConstructor();
                    this.PrivateChild = child;
                }
                if (child != null)
                {
                    // Every read reapplies fixed sizing from LayoutSize. During MeasureContent the
                    // child therefore sees the override size, not the control's real size.
                    child.Sizing = FSize.Fixed(this.LayoutSize.Width, this.LayoutSize.Height);
                }
                return child;
            }
        }

        public bool SetChild(IToolbarNode node)
        {
            if (node == null)
            {
                this.DataContext = null;
                return false;
            }
            // The same node with an existing child needs no rebuild.
            if (this.Model?.Data == node && this.Child != null)
            {
                //This container should be invalidated - that is probably all you need to do.
                return false;
            }

            // Construction is deferred so that the child is built on the next read of Child, at
            // whatever LayoutSize applies then.
            this.ChildConstructor = () => FlexControl.NodeToControl(node, null, this);
            // This is used for placeholderability.
            this.DataContext = DataNodeViewModel.NodeToModel(node);
            var child = this.Child;
            if (child != null)
            {
                child.DataModel = this.Model;
            }

            //Do not resize on DataContext change - this is redundant.
            this.RequestedContentSize = null;
            // The resize is queued because ResizeToContent returns early while the container has
            // no width or height from content and its size is zero.
            this.QueueResizeToContent();
            return true;
        }

        public void ResetChild()
        {
            this.PrivateChild = null;
        }

        /// <summary>
        /// Measure how a child of this container want to draw.
        /// </summary>
        /// <param name="availableWidth"></param>
        /// <param name="availableHeight"></param>
        /// <returns></returns>
        public Size MeasureContent(int availableWidth, int availableHeight)
        {
            // Negative sizes are clamped to zero. The override lasts only for this measurement and
            // is cleared in the finally block.
            this.LayoutSizeOverride = new Size(Math.Max(0, availableWidth), Math.Max(0, availableHeight));
            try
            {
                // Dropping the cached child forces a rebuild at the override size, so the
                // measurement does not use stale layout.
                this.ResetChild();

                var root = this.Child;
                if (root == null) { return Size.Empty; }
                FlexLayoutHandler.LayoutPasses(this, root);
                var content = MeasureVisibleExtent(root);
                // Only positive limits cap the result. For example, content of 300x500 with a
                // maximum of (200, 0) gives 200x500.
                if (this.MaximumSize is Size max)
                {
                    if (max.Width > 0 && max.Height > 0) { return new Size(Math.Min(content.Width, this.MaximumSize.Value.Width), Math.Min(content.Height, this.MaximumSize.Value.Height)); }
                    else if (max.Width > 0) { return new Size(Math.Min(content.Width, this.MaximumSize.Value.Width), content.Height); }
                    else if (max.Height > 0) { return new Size(content.Width, Math.Min(content.Height, this.MaximumSize.Value.Height)); }
                    else { return content; }
                }
                else { return content; }
            }
            finally
            {
                this.LayoutSizeOverride = null;
                // The layout passes ran at the override size, so the next paint must lay out again
                // at the real size.
                this.ForceRecalc = true;
            }
        }

        /// <summary>
        /// Returns the content extent (bounds) of the visible children. Uses the last-measured bounds
        /// calculated for each element, meaning that for changes in dimension we need to recalculate
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        private static Size MeasureVisibleExtent(FlexControl root)
        {
            int right = 0;
            int bottom = 0;
            AccumulateVisibleExtent(root, 0, 0, ref right, ref bottom);
            return new Size(right, bottom);
        }

        private static void AccumulateVisibleExtent(FlexControl parent, int originX, int originY, ref int right, ref int bottom)
        {
            if (!parent.Visible)
            {
                return;
            }
            int lpad = originX + parent.Padding.Left;
            int tpad = originY + parent.Padding.Top;

            // Only the direct children of the root are examined. Extents are not accumulated
            // recursively.
            foreach (var child in parent.Children)
            {
                if (!child.Visible)
                {
                    continue;
                }
                // Skip paint-time-only viewport wrappers - see FlexLayoutHandler.MeasureRect.
                if (child.Bounds.IsEmpty || child is OverflowControl)
                {
                    continue;
                }
                int x = lpad + child.Location.X;
                int y = tpad + child.Location.Y;
                // The extent includes both paddings. For example, left and right padding of 4 with
                // a child at x=10 and width 32 gives 4+10+32+4 = 50.
                right = Math.Max(right, x + child.Sizing.WidthValue + parent.Padding.Right);
                bottom = Math.Max(bottom, y + child.Sizing.HeightValue + parent.Padding.Bottom);
                
            }
        }


        private Size? RequestedContentSize { get; set; }
        private bool ResizeQueued { get; set; }
        private bool Resizing { get; set; }

        public void QueueResizeToContent()
        {
            // Containers with no content-driven axis never resize to content.
            if (this.SizingSource == FSizingSource.None)
            {
                return;
            }

            // This call is dropped while Size is being assigned inside ResizeToContent. That
            // assignment raises OnSizeChanged, which would otherwise queue another resize.
            if (this.Resizing)
            {
                return;
            }

            // At most one resize is pending at a time; further requests merge into it.
            if (this.ResizeQueued)
            {
                return;
            }

            this.ResizeQueued = true;
            Application.Instance.AsyncInvoke(() =>
            {
                // The flag is cleared before the disposal check, so a later request can still
                // queue a new resize.
                this.ResizeQueued = false;
                if (this.IsDisposed)
                {
                    return;
                }
                this.ResizeToContent();
            });
        }


        public void ResizeToContent()
        {
            // Ask the child - Measure it's content - and then return that as an available size for us to have back
            if (this.SizingSource == FSizingSource.None)
            {
                return;
            }

            // Confusing - but basically - if we called QueueResizeToContent before disposal, the delayed execution will happen after
            // disposal, so we need to sanity-guard against that situation.
            if (this.IsDisposed)
            {
                return;
            }

            if (this.Child == null)
            {
                // this container may be waiting to get resized
                return;
            }
            // When a flexicontainer changes size, it can sometimes request a resize.
            // At the end of a resize, a flexicontainer calls it's continer to see if it should be resized.
            bool resizeWidth = this.WidthComesFromContent;
            bool resizeHeight = this.HeightComesFromContent;

            // Axes that follow content are measured against a very large extent. Other axes use
            // the current size.
            int availableWidth = resizeWidth ? UnconstrainedExtent : this.Width;
            int availableHeight = resizeHeight ? UnconstrainedExtent : this.Height;

            // We need an opportunity to set new sizing before a restrictive container "crops" our width to it's liking.
            if (availableWidth <= 0)
            {
                // A fixed axis with zero or negative size cannot be measured. Resizing waits until
                // that axis has a real size.
                return;
            }
            if (availableHeight <= 0)
            {
                return;
            }
            var minimumContentSize = this.MeasureContent(availableWidth, availableHeight);
            // This can (wrongly) and permanently happen to unset the viewport size, which is the root cause of this complicated
            // and hackish solution here.
            if (minimumContentSize.Width <= 0)
            {
                // A zero content measurement is ignored rather than collapsing the container to
                // nothing.
                return;
            }
            if (minimumContentSize.Height <= 0)
            {
                return;
            }
            // Only content-driven axes get a measured value. The other axis is set to -1.
            var proposedSize = new Size(resizeWidth ? minimumContentSize.Width : -1, resizeHeight ? minimumContentSize.Height : -1);
            // Re-applying the same size would raise OnSizeChanged again and start another queued
            // resize for no change.
            if (this.RequestedContentSize == proposedSize)
            {
                return;
            }

            this.RequestedContentSize = proposedSize;
            // Assigning Size raises OnSizeChanged synchronously. This flag makes the
            // QueueResizeToContent call that follows return at once.
            this.Resizing = true;
            try
            {
                this.Size = proposedSize;
            }
            finally
            {
                this.Resizing = false;
            }
        }


        public void Invalidate(bool forceRecalc, bool invalidateChildren)
        {
            // Setting the flag to false also clears any earlier pending forced recalculation.
            this.ForceRecalc = forceRecalc;
            if(forceRecalc)
            {
                QueueResizeToContent();
            }

            this.Invalidate(invalidateChildren);

        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                // While the explorer dialog is open, showing a container must not produce a hover
                // state.
                if (RuiExplorerDialog.IsOpen(this.Instance))
                {
                    // We were opened from the diag. Don't hover anything.
                    return;
                }
                // If the mouse is already over the container when it is shown, a synthetic mouse
                // move updates the hover state without waiting for real movement. Any exception
                // here is swallowed.
                var mouse = (Point)this.PointFromScreen(Mouse.Position);
                if (this.Bounds.Contains(mouse))
                {
                    this.Instance.UIState.MouseOverHandler.Update(this,
                        new MouseEventArgs(MouseButtons.Primary, Keys.None, mouse), "MouseMove");
                    this.Invalidate(true, true);

                }
            }
            catch { }
        }

        /// <summary>
        /// Rounds each dimension to the nearest whole number of buttons, with a minimum of one. For
        /// example, with a button size of 32, a width of 50 has a remainder of 18, which is at
        /// least 16, so it becomes 2 buttons (64). A height of 40 has a remainder of 8, so it
        /// becomes 1 button (32).
        /// </summary>
        public Size MakeSizePerfect(Size lastSize)
        {
            int btn = this.Settings.Buttons.TotalButtonSize;
            var yRemainder = lastSize.Width % btn;
            var xRemainder = lastSize.Height % btn;
            bool roundUpX = yRemainder >= (btn / 2);
            bool roundUpY = xRemainder >= (btn / 2);
            int bx = lastSize.Width / btn;
            int by = lastSize.Height / btn;
            if (roundUpX)
            {
                bx++;
            }
            if (roundUpY)
            {
                by++;
            }

            // Enforce min number of columns/rows
            if (bx < 1)
            {
                bx = 1;
            }
            if (by < 1)
            {
                by = 1;
            }

            int newIntendedWidth = bx * btn;
            int newIntendedHeight = by * btn;
            return new Size(newIntendedWidth, newIntendedHeight);
        }
        public Size GetPerfectStartingDimensionsFor(NewToolBar toolbar) => GetPerfectStartingDimensionsFor(toolbar, this.Settings);


        public static Size GetPerfectStartingDimensionsFor(NewToolBar toolbar, IToolbarSettings settings)
        {
            int btn = settings.Buttons.TotalButtonSize;
            // A null toolbar gets a fixed 200x200 size, independent of button size.
            if (toolbar == null) { return new Size(200, 200); }

            // Both flags start true. A toolbar with no non-separator items therefore takes the
            // bitmap-only branch and gets one button.
            bool justByte = true;
            bool justByteText = true;
            // Let's say we dock as many stuff that "justfits" if we didn't have to dock (1:1).
            int itemCount = 0;
            foreach (var item in toolbar.Items)
            {
                if (!item.IsSeparator())
                {
                    itemCount++;
                    // Only an exact Bitmap style counts as bitmap-only. Any style containing the
                    // Text flag counts toward the text layout.
                    justByte &= item.ActualDisplayStyle == ButtonDisplayMode.Bitmap;
                    justByteText &= item.ActualDisplayStyle.HasFlag(ButtonDisplayMode.Text);
                }
            }
            if (justByte)
            {
                int x;
                int y;
                // Maps the item count to columns x rows in buttons. For example, 10 items give
                // 5x2, which is 160x64 with 32-pixel buttons. Any count above 56 gives 8x8.
                switch (itemCount)
                {
                    case 0:
                    case 1: (x, y) = (1, 1); break;
                    case 2:
                    case 3:
                    case 4: (x, y) = (itemCount, 1); break;
                    case 5: (x, y) = (3, 2); break;
                    case 6: (x, y) = (3, 3); break;
                    case 7:
                    case 8: (x, y) = (4, 2); break;
                    case 9: (x, y) = (3, 3); break;
                    case 10: (x, y) = (5, 2); break;
                    case 11:
                    case 12: (x, y) = (4, 3); break;
                    case 13:
                    case 14:
                    case 15: (x, y) = (5, 3); break;
                    case 16: (x, y) = (4, 4); break;
                    case 17:
                    case 18:
                    case 19:
                    case 20: (x, y) = (5, 4); break;
                    case 21:
                    case 22:
                    case 23:
                    case 24: (x, y) = (6, 4); break;
                    case 25: (x, y) = (5, 5); break;

                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30: (x, y) = (6, 5); break;

                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35: (x, y) = (7, 5); break;
                    case 36: (x, y) = (6, 6); break;

                    case 37:
                    case 38:
                    case 39: (x, y) = (7, 6); break;
                    case 40: (x, y) = (8, 5); break;

                    case 41:
                    case 42: (x, y) = (7, 6); break;

                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 48: (x, y) = (8, 6); break;

                    case 49: (x, y) = (7, 7); break;
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56: (x, y) = (8, 7); break;

                    default: (x, y) = (8, 8); break;


                }
                return new Size(x * btn, y * btn);
            }
            else if (justByteText)
            {
                // Text is on the right, and to fit everything nicely we don't need that much room
                int numRows = Math.Min(8, itemCount);
                // Rows are capped at 8. The width is the widest item sizing, starting from one
                // button and checking every item, including separators.
                var longestLen = settings.Buttons.TotalButtonSize;
                foreach (var item in toolbar.Items)
                {
                    var iconSizing = ToolbarIconControl.GetSizing(item, settings, true);
                    var width = iconSizing.WidthValue;
                    if (width > longestLen)
                    {
                        longestLen = width;
                    }
                }
                return new Size(longestLen, numRows * btn);
            }
            // Mixed display styles get one button column four buttons tall.
            return new Size(btn, 4 * btn);
        }

        /// <summary>
        /// Handles custom callbacks interpreted from xaml
        /// </summary>
        /// <param name="sender">The drawing element that sent the event</param>
        /// <param name="name">The name of the event</param>
        /// <param name="instance"></param>
        /// <param name="args"></param>
        public void OnCustomCallback(object sender, string name, UIInstance instance, params object[] args) => this.CustomCallback?.Invoke(sender, new CustomCallbackEventArgs(name, instance, args));

        public event EventHandler<CustomCallbackEventArgs> CustomCallback;

        public class CustomCallbackEventArgs
        {
            public string Name { get; }
            public UIInstance Instance { get; }
            public object[] Args { get; }
            public CustomCallbackEventArgs(string name, UIInstance instance, params object[] args)
            {
                this.Name = name;
                this.Instance = instance;
                this.Args = args;
            }
        }


    }
}
