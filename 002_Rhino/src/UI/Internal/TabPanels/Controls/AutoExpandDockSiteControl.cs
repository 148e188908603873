/*
 * Lays out the collapsed strip of an auto-hidden dock site. For each dock bar in each band it adds
 * a gripper, then one item per collection item, or a single item for a bar without a collection.
 * It steps along the strip until space runs out, and a chevron then stands in for the rest, with a
 * menu of the items that did not fit. RecalcLayout rebuilds every child from scratch on resize, on
 * load and, through one queued async call, on band and collection change events. Those events are
 * re-hooked on each rebuild so that new bars are watched too. DraggingItem, CreateItem and parking
 * keep a dragged item alive across rebuilds. The segments and placed items recorded by the last
 * layout answer drop-target and hit-test queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.MenuEditor;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Passes true to the base, so the strip uses the tab-panel frame background color.
    /// </summary>
    class AutoExpandDockSiteControl : BasePixelLayout
    {
        /// <summary>
        /// Guards WontFitObjectList, which RecalcLayoutItems fills and OnChevronClicked reads to
        /// build its menu.
        /// </summary>
        object WontFitObjectListLock { get; } = new object();
        /// <summary>
        /// Items created by the last layout that got no slot, in band order. The last placed item
        /// is put at the front when the chevron takes its slot.
        /// </summary>
        List<AutoExpandDockSiteControlItem> WontFitObjectList { get; } = new List<AutoExpandDockSiteControlItem>();

        /// <summary>
        /// Bands and collections whose events are currently subscribed, so UnhookChanges detaches
        /// exactly these. The collection list also stops a collection shared by several bars from
        /// being hooked twice.
        /// </summary>
        private readonly List<DockSiteBand> _hookedBands = new List<DockSiteBand>();
        private readonly List<TabPanelCollection> _hookedCollections = new List<TabPanelCollection>();
        /// <summary>
        /// Set while a recalculation is queued, so a burst of change events produces only one
        /// AsyncInvoke.
        /// </summary>
        private bool _recalcPending;

        private AutoExpandDockSiteControlItem _draggingItem;

        // Dock bar segments and items placed by the most recent RecalcLayout.
        readonly List<Tuple<TabPanelDockBar, float, float>> _segments = new List<Tuple<TabPanelDockBar, float, float>>();
        /// <summary>
        /// Items that hold a visible slot. Shows and ItemFromScreenPoint read this list, and it
        /// decides whether the dragging item is parked or removed.
        /// </summary>
        readonly List<AutoExpandDockSiteControlItem> _placedItems = new List<AutoExpandDockSiteControlItem>();

        /// <summary>
        /// Only the strip's thickness is set here: Width when docked on a side, Height when docked
        /// top or bottom. Pin, gear and chevron are created once and re-added by each layout as
        /// needed.
        /// </summary>
        public AutoExpandDockSiteControl(TabPanelDockSiteControl owner) : base(true)
        {
            Owner = owner;
            if (TabPanelDockBars.IsDockedOnSide(Owner.Controller.DockLocation))
                Width = ControlWidth;
            else
                Height = ControlWidth;

            Pin = new TabPanelImageButton(BaseTabControl.ImageSize.Width,
                Rhino.Resources.ResourceIds.Tabs_PushPinUnpinNormalSvg,
                Rhino.Resources.ResourceIds.Tabs_PushPinUnpinHotSvg);
            // The pushpin toggles the dock site's AutoHide flag.
            Pin.Clicked += (s, e) => DockSite.AutoHide = !DockSite.AutoHide;

            Gear = new TabPanelImageButton(BaseTabControl.ImageSize.Width,
                Rhino.Resources.ResourceIds.IcoGearIco,
                Rhino.Resources.ResourceIds.IcoGearHotIco);
            Gear.Clicked += OnGearClicked;

            Chevron = new ChevronDrawable();
            Chevron.Clicked += OnChevronClicked;

            RecalcLayout();
        }

        TabPanelImageButton Pin { get; }
        TabPanelImageButton Gear { get; }
        ChevronDrawable Chevron { get; }

        /// <summary>
        /// Strip thickness: the bitmap-style tab height plus 2 px. Item sizes and layout steps are
        /// derived from it.
        /// </summary>
        public static int ControlWidth => BaseTabControl.CalculateTabHeight(TabControlDisplayStyle.Bitmap) + 2;

        internal TabPanelDockSite DockSite => Owner.Controller;
        internal TabPanelDockSiteControl Owner { get; }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // How many items fit depends on the strip length, so every resize lays the strip out
            // again.
            RecalcLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Subscribes to band and collection changes while loaded. The layout is recalculated
            // because contents may have changed while the control was unloaded.
            HookChanges();
            RecalcLayout();
        }

        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);
            // Detaches every hooked event so bands and collections stop calling into an unloaded
            // control.
            UnhookChanges();
        }

        void HookChanges()
        {
            // Clears earlier subscriptions first, so repeated calls from OnContentsChanged never
            // subscribe a handler twice.
            UnhookChanges();

            DockSite.Iterate((i, band) =>
            {
                band.DockBarAdded += OnContentsChanged;
                band.DockBarRemoved += OnContentsChanged;
                _hookedBands.Add(band);

                band.Iterate((j, count, bandItem) =>
                {
                    var collection = bandItem.DockBar?.Collection;
                    // Bars without a collection have no item events to watch.
                    if (collection == null || _hookedCollections.Contains(collection))
                        return;

                    collection.ItemAdded += OnContentsChanged;
                    collection.ItemRemoved += OnContentsChanged;
                    collection.ItemMoved += OnContentsChanged;
                    collection.SideBarSet += OnContentsChanged;
                    _hookedCollections.Add(collection);
                });
            });
        }

        void UnhookChanges()
        {
            foreach (var band in _hookedBands)
            {
                band.DockBarAdded -= OnContentsChanged;
                band.DockBarRemoved -= OnContentsChanged;
            }
            _hookedBands.Clear();

            foreach (var collection in _hookedCollections)
            {
                collection.ItemAdded -= OnContentsChanged;
                collection.ItemRemoved -= OnContentsChanged;
                collection.ItemMoved -= OnContentsChanged;
                collection.SideBarSet -= OnContentsChanged;
            }
            _hookedCollections.Clear();
        }

        void OnContentsChanged(object sender, EventArgs e)
        {
            if (_recalcPending)
                return;

            _recalcPending = true;
            // Defers the work to the UI loop, so the layout runs once after the triggering change
            // has finished.
            Application.Instance.AsyncInvoke(() =>
            {
                // Cleared before the checks, so later events can queue a new run even if this one
                // returns early.
                _recalcPending = false;
                // The control may have been disposed or unloaded while the call waited in the
                // queue.
                if (IsDisposed || !Loaded)
                    return;

                // Re-hooks because bands or bars may have been added or removed since the last
                // hook.
                HookChanges();
                RecalcLayout();
            });
        }

        /// <summary>
        /// The item being dragged. It is kept by <see cref="RecalcLayout"/> instead of being destroyed and recreated
        /// mid-drag. Setting it to something else removes the previous item unless it is placed.
        /// </summary>
        internal AutoExpandDockSiteControlItem DraggingItem
        {
            get { return _draggingItem; }
            set
            {
                if (ReferenceEquals(_draggingItem, value))
                    return;

                var old = _draggingItem;
                _draggingItem = value;
                // The previous item is dropped only if it is still a child and holds no slot in
                // the current layout. A placed one stays as an ordinary item.
                if (old != null && ReferenceEquals(old.Parent, this) && !_placedItems.Contains(old))
                    Remove(old);
            }
        }

        /// <summary>
        /// Moves a control that is already a child instead of adding it again, so the reused
        /// dragging item keeps its identity.
        /// </summary>
        void Place(Eto.Forms.Control control, int x, int y)
        {
            if (ReferenceEquals(control.Parent, this))
                Move(control, x, y);
            else
                Add(control, x, y);
        }

        /// <summary>
        /// A dragging item without a slot stays parented but is moved far outside the visible area,
        /// so the control handling the drag is not destroyed.
        /// </summary>
        void ParkDraggingItem()
        {
            if (_draggingItem != null && !_placedItems.Contains(_draggingItem))
                Place(_draggingItem, -10000, -10000);
        }

        /// <summary>
        /// Reuses the dragging item when both dock bar and id match; otherwise it builds a new
        /// item. For example, if item G of bar B is being dragged, a rebuild returns that same
        /// instance, and Place moves it rather than adding it.
        /// </summary>
        AutoExpandDockSiteControlItem CreateItem(float bandSize, string text, TabPanelDockBar dockBar, Guid id, Icon image)
        {
            if (_draggingItem != null
                && ReferenceEquals(_draggingItem.DockBar, dockBar)
                && _draggingItem.Id == id)
                return _draggingItem;

            return new AutoExpandDockSiteControlItem(this, bandSize, text, dockBar, id, image);
        }

        /// <summary>
        /// Removes every child except the dragging item, including pin, grippers and chevron, and
        /// clears the recorded segments and placed items before rebuilding. The finally block parks
        /// the dragging item even when the layout returns early or throws.
        /// </summary>
        internal void RecalcLayout()
        {
            foreach (var c in Controls.ToList())
            {
                if (!ReferenceEquals(c, _draggingItem))
                    Remove(c);
            }

            _segments.Clear();
            _placedItems.Clear();
            try
            {
                RecalcLayoutItems();
            }
            finally
            {
                ParkDraggingItem();
            }
        }

        void RecalcLayoutItems()
        {
            // A strip this small gets no children. The caller still parks the dragging item.
            if (Width < 5 || Height < 5)
                return;

            int x = 0, y = 0;
            var xmax = Width;
            var ymax = Height;

            bool onSide = DockSite.IsDockedOnSide;
            var itemSize = AutoExpandDockSiteControlItem.GetSize(DockSite);

            // Exactly one of the two steps is nonzero, so each placement advances only along the
            // strip. Both steps equal ControlWidth + 2, taken from the item's shorter side.
            int xinc = onSide ? 0 : itemSize.Height + 2;
            int yinc = onSide ? itemSize.Width + 2 : 0;

            if (onSide)
            {
                // Side strips have no pushpin. If not even one step fits, nothing is laid out.
                if (ymax - yinc < 0)
                    return;
            }
            else // wide horizontal band; pushpin at the far end
            {
                // Reserves the far end for the pin. For example, with Width 500, image width 16
                // and xinc 32: x = 500 - 18 - 32 = 450, so the pin sits at 450 and items must end
                // by xmax = 448.
                x = xmax = xmax - (BaseTabControl.ImageSize.Width + 2) - xinc;
                Add(Pin, x, y);
                xmax -= 2;
                if (xmax - xinc < 0)
                    return;
            }

            // Restarts the cursor at the strip's start after placing the pin.
            y = x = 0;
            var added = 0;
            var total = 0;

            // True while the next step still fits. It is recomputed only inside blocks that run
            // while it is true, so once false it stays false and all later items go to
            // WontFitObjectList.
            bool rc = true;

            AutoExpandDockSiteControlItem lastFoundItem = null;
            lock (WontFitObjectListLock)
            {
                WontFitObjectList.Clear();
                DockSite.Iterate((i, band) => band.Iterate((j, count, bandItem) =>
                {
                    if (bandItem.DockBar != null)
                    {
                        // Start of this dock bar's segment along the strip, recorded with its end
                        // once its items are done.
                        int start = onSide ? y : x;

                        if (rc)
                        {
                            // Each dock bar that still has room gets a gripper spanning the
                            // strip's full thickness, and the cursor advances by the gripper's
                            // fixed height.
                            var grip = new TabPanelGripperControl(bandItem.DockBar, Owner.RuntimeSerialNumber,
                                onSide ? Orientation.Horizontal : Orientation.Vertical);
                            if (onSide)
                                grip.Width = Width;
                            else
                                grip.Height = Height;
                            Add(grip, x, y);

                            if (onSide)
                                y += TabPanelGripperControl.FixedHeight;
                            else
                                x += TabPanelGripperControl.FixedHeight;

                            // The next step must end within the limit. For example, with xmax 448
                            // and xinc 32, an item at x = 416 fits (416 + 32 = 448), but one at
                            // 448 does not.
                            rc = x + xinc <= xmax && y + yinc <= ymax;
                        }

                        // A bar without a collection is shown as a single item with an empty id
                        // and the bar's own text.
                        if (bandItem.DockBar.Collection == null)
                        {
                            total++;
                            var item = CreateItem(band.Size, bandItem.DockBar.Text, bandItem.DockBar, Guid.Empty, null);
                            if (rc)
                            {
                                lastFoundItem = item;
                                Place(item, x, y);
                                _placedItems.Add(item);
                                added++;

                                x += xinc;
                                y += yinc;

                                rc = x + xinc <= xmax && y + yinc <= ymax;
                            }
                            else
                            {
                                WontFitObjectList.Add(item);
                            }
                        }
                        else
                        {
                            // Every item of the collection gets its own strip item. Each is placed
                            // if rc holds, otherwise it is listed as not fitting.
                            foreach (var item in bandItem.DockBar.Collection.Items)
                            {
                                total++;
                                var cItem = CreateItem(band.Size, item.LocalizedText, bandItem.DockBar, item.Id, item.Image);
                                if (rc)
                                {
                                    lastFoundItem = cItem;
                                    Place(cItem, x, y);
                                    _placedItems.Add(cItem);
                                    added++;

                                    x += xinc;
                                    y += yinc;

                                    rc = x + xinc <= xmax && y + yinc <= ymax;
                                }
                                else
                                {
                                    WontFitObjectList.Add(cItem);
                                }
                            }
                        }
                        // Recorded even when nothing was placed.
                        _segments.Add(new Tuple<TabPanelDockBar, float, float>(bandItem.DockBar, start, onSide ? y : x));
                    }
                }));

                // On overflow, the last placed item gives up its slot to the chevron and goes to
                // the front of the menu list. The cursor has already advanced past that item, so x
                // - xinc, y - yinc is the slot it held. If that item is the dragging item, it is
                // not removed here; RecalcLayout's finally block parks it.
                if (!rc && added < total)
                {
                    if (lastFoundItem != null)
                    {
                        WontFitObjectList.Insert(0, lastFoundItem);
                        _placedItems.Remove(lastFoundItem);
                        if (!ReferenceEquals(lastFoundItem, _draggingItem))
                            Remove(lastFoundItem);
                    }
                    Add(Chevron, x - xinc, y - yinc);
                }
            }
        }

        /// <summary>
        /// Yields the screen rect of each dock bar segment with a collection shown by this site.
        /// </summary>
        internal IEnumerable<Tuple<TabPanelDockBar, RectangleF>> DropTargets()
        {
            // The method is an iterator, so this check runs when the result is enumerated, not
            // when the method is called.
            if (!Loaded || !Visible)
                yield break;

            bool onSide = DockSite.IsDockedOnSide;
            int length = onSide ? Height : Width;

            // Uses the segments of the last layout. Sidebar segments are skipped, and the last
            // segment is widened. For example, a side strip 600 high whose last segment ends at
            // 300 yields a rect reaching 600. Rects are converted to screen coordinates to compare
            // with the mouse.
            for (int i = 0; i < _segments.Count; i++)
            {
                var seg = _segments[i];
                if (seg.Item1.Collection == null)
                    continue;      // A sidebar; not targetable

                // The final segment is stretched to the site's edge.
                float end = (i == _segments.Count - 1) ? length : seg.Item3;
                var site = onSide
                    ? RectangleF.FromSides(0, seg.Item2, Width, end)
                    : RectangleF.FromSides(seg.Item2, 0, end, Height);

                yield return new Tuple<TabPanelDockBar, RectangleF>(seg.Item1, RectangleToScreen(site));
            }
        }

        /// <summary>
        /// Gets the collection item of <paramref name="dockBar"/> shown by this site at a given screen point.
        /// Returns null if the dock bar has no collection or no such item is found.
        /// </summary>
        internal TabPanelCollectionItem ItemFromScreenPoint(TabPanelDockBar dockBar, PointF screenPoint)
        {
            // Walks this bar's placed items in layout order, which rises along the strip, and
            // returns the first one whose far edge lies beyond the point. For example, items at 20
            // and 52 with length 34 end at 54 and 86, so 60 maps to the second. A point before the
            // first item maps to the first; one past the last returns null.
            var collection = dockBar?.Collection;
            if (collection == null)
                return null;

            var pt = PointFromScreen(screenPoint);
            bool onSide = DockSite.IsDockedOnSide;
            float along = onSide ? pt.Y : pt.X;
            foreach (var item in _placedItems)
            {
                if (!ReferenceEquals(item.DockBar, dockBar))
                    continue;

                var itemLocation = item.Location;
                float end = (onSide ? itemLocation.Y : itemLocation.X) + (onSide ? item.Height : item.Width);
                if (along < end)
                    return collection.ItemFromId(item.Id);
            }

            return null;
        }

        /// <summary>
        /// True if the site currently shows an item for the given TabPanelDockBar whose Id equals <paramref name="id"/>.
        /// </summary>
        internal bool Shows(TabPanelDockBar dockBar, Guid id)
        {
            // Only placed items count, so an item moved into the chevron menu is not shown.
            return _placedItems.Any(item => ReferenceEquals(item.DockBar, dockBar) && item.Id == id);
        }

        /// <summary>
        /// Gets the loaded and visible AutoExpandDockSiteControl of <paramref name="dockBar"/>'s auto-hidden dock site
        /// on the given document, or null.
        /// </summary>
        internal static AutoExpandDockSiteControl FromDockBar(TabPanelDockBar dockBar, uint doc)
        {
            // A null dock bar is treated like a floating one and yields null.
            var location = dockBar?.DockLocation(doc) ?? ControlBarDockLocation.Floating;
            if (location == ControlBarDockLocation.Floating)
                return null;

            // Looks up the site for the document and dock location. It is used only if it
            // auto-hides and its content is this control type, loaded and visible.
            var site = TabPanelDockSites.FromDocument(RhinoDoc.FromRuntimeSerialNumber(doc))?.FromControlBarDockLocation(location);
            if (site == null || !site.AutoHide)
                return null;

            if (!(site.HasControl?.Content is AutoExpandDockSiteControl control) || !control.Loaded || !control.Visible)
                return null;

            return control;
        }

        /// <summary>
        /// At most one chevron menu exists. It is disposed when it closes or when the chevron is
        /// clicked again.
        /// </summary>
        ContextMenu _chevronMenu;

        void OnChevronClicked(object sender, MouseEventArgs ea)
        {
            if (sender is ChevronDrawable ctrl)
            {
                // Disposes any menu still open before a new one is built.
                _chevronMenu?.Dispose();
                _chevronMenu = new ContextMenu();
                _chevronMenu.Closed += (s, e) =>
                {
                    _chevronMenu?.Dispose();
                    _chevronMenu = null;
                };

                // Reads the overflow list under the same lock the layout holds while filling it.
                lock (WontFitObjectListLock)
                {
                    foreach (var item in WontFitObjectList)
                    {
                        // Each overflowed item becomes a command showing its tooltip and image.
                        // Running it calls the item's Click, as clicking a placed item would.
                        var mi = new Command()
                        {
                            MenuText = item.ToolTip,
                            Image = item.Image,
                            CommandParameter = item
                        };

                        mi.Executed += (s, e) =>
                        {
                            if (s is Command cmd)
                                if (cmd.CommandParameter is AutoExpandDockSiteControlItem clickedItem)
                                    clickedItem.Click();
                        };

                        _chevronMenu.Items.Add(mi);
                    }
                }

                // The menu opens beside the chevron, offset by the strip width when docked on a side.
                _chevronMenu.Show(this, new PointF(ctrl.Location.X + (DockSite.IsDockedOnSide ? Width : 0),
                  DockSite.IsDockedOnSide ? ctrl.Location.Y : 0));
            }
        }

        void OnGearClicked(object sender, EventArgs e)
        {
            MessageBox.Show("TODO: figure out what goes here");
        }

        internal void ExpandDockSite(TabPanelDockBar dockBarToShow, float dockSiteBandSize, Guid activateTabWithId)
        {
            // Forwards to the owning dock site control, which expands the bar at the given band
            // size with the given tab active.
            Owner.Expand(dockBarToShow, dockSiteBandSize, activateTabWithId);
        }
    }
}
