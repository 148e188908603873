/*
 * A chromeless, non-activating form follows the pointer while a tab-panel item is dragged, and at
 * the drop it either floats the item or leaves it in the collection it was moved into. The
 * constructor stores the item, the collection it came from and the document serial number. It also
 * picks a float size from the source dock bar's state. OnDrag is called for each pointer move with
 * the dock bar under the pointer: when the target changes, the item is torn off and moved into the
 * target collection, and the nested preview recomputes the form's size and drawing; otherwise only
 * the item's tab position is tracked. EndDrag comes last and tidies a source collection the drag
 * emptied.
 */
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// The Form which is used while dragging an item and after is has been torn off
    /// </summary>
    /// <remarks>
    /// This form is used while dragging, even after it is been torn off the <see cref="TabControl"/>, but is before moved to its <see cref="TabPanelDockBar"/>
    /// </remarks>
    internal class TabControlDragItemForm : Form
    {
        /// <summary>
        /// Initializes a new <see cref="TabControlDragItemForm"/>
        /// </summary>
        /// <param name="item">Item to hold on to</param>
        /// <param name="screenLocation">Point to center this item on</param>
        /// <remarks>This can only be used when <paramref name="item"/> is a <see cref="TabControlItem"/></remarks>
        public TabControlDragItemForm(TabControlItem item, PointF screenLocation)
            : this(item.Controller, item.Text, item.TextWidth, screenLocation)
        { }

        /// <summary>
        /// Initializes a new <see cref="TabControlDragItemForm"/>
        /// </summary>
        /// <param name="item">Item to hold on to</param>
        /// <param name="text">Text to draw, when allowed</param>
        /// <param name="screenLocation">Point to center this item on</param>
        public TabControlDragItemForm(TabPanelCollectionItem item, string text, PointF screenLocation)
            : this(item, text, string.IsNullOrEmpty(text) ? 0 : BaseTabControl.LabelFont.MeasureString(text).Width, screenLocation)
        { }

        /// <summary>
        /// Size used if the item ends up floating. The constructor sets it only when the source
        /// dock bar has a state for the document; otherwise it stays empty.
        /// </summary>
        private readonly Size _floatSize = Size.Empty;
        /// <summary>
        /// Dock bar the pointer was over at the previous OnDrag call, or null while floating.
        /// OnDrag compares against it to detect a change of target.
        /// </summary>
        private TabPanelDockBar _overDockBar;
        /// <summary>
        /// Stays false until EndDrag, so OnClosing hides the form instead of closing it during the
        /// drag.
        /// </summary>
        private bool _canClose;

        /// <summary>
        /// Initializes a new <see cref="TabControlDragItemForm"/>
        /// </summary>
        /// <param name="item">Item to hold on to</param>
        /// <param name="text">Text to draw, when allowed</param>
        /// <param name="textWidth">Width of text to draw, when allowed</param>
        /// <param name="screenLocation">Point to center this item on</param>        
        private TabControlDragItemForm(TabPanelCollectionItem item, string text, float textWidth, PointF screenLocation)
        {
            Item = item;

            // These are captured once because the item's Collection changes as it moves, and
            // EndDrag still needs the collection the drag started in.
            Id = Item.Id;
            OriginalCollection = item.Collection;
            DocumentRuntimeSerialNumber = OriginalCollection.DocumentRuntimeSerialNumber;

            // Starts at 100 by 25 and is replaced by the float size only when the source dock bar
            // is floating.
            var staticSize = StaticSize;

            var dockBar = item.Collection.DockBar;
            if (dockBar != null)
            {
                // A null state leaves the float size empty and skips the clamping below.
                var state = dockBar.State(DocumentRuntimeSerialNumber);
                if (state != null)
                {
                    var location = state.Placement.DockLocation;
                    if (location == ControlBarDockLocation.Floating)
                    {
                        // A floating source takes its current on-screen size: first the content's
                        // size, then, if the content sits inside a floating dock bar form, that
                        // whole window's size.
                        if (state.Content is Control control)
                        {
                            _floatSize = control.Size;

                            var tpdbf = control.FindParent<TabPanelDockBarFloatingForm>();
                            if (tpdbf != null)
                                _floatSize = tpdbf.Size;                            
                        }
                    }
                    else
                    {
                        // A docked toolbar measures itself to fit its content; any other docked
                        // item reuses the float size remembered in its placement.
                        if (item.IsToolBar)
                            _floatSize = CalculateFloatingToolBarSize();
                        else
                            _floatSize = state.Placement.FloatSize;
                    }

                    // Degenerate sizes are clamped: a width below 2 becomes 200 and a height below
                    // 2 becomes 400, so an empty 0 by 0 placement yields 200 by 400.
                    if (FloatSize.Width < 2)
                        _floatSize = new Size(200, FloatSize.Height);

                    if (FloatSize.Height < 2)
                        _floatSize = new Size(FloatSize.Width, 400);

                    // Only a floating source starts the preview at its real floating size; a
                    // docked source starts at the small static size.
                    if (location == ControlBarDockLocation.Floating)
                        staticSize = _floatSize;
                }
            }

            // Adjust properties of the Eto.Form parent
            Padding = 0;
            // Not resizable, no title bar, no taskbar entry, and it neither takes focus nor
            // activates when shown.
            Resizable = false;
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            CanFocus = false;
            ShowActivated = false;

            // The form's top-left corner is placed at the given screen point.
            Location = screenLocation.ToEtoPoint();
            Size = staticSize;
            BackgroundColor = TabPanelColors.BackgroundColor;

            // The preview draws the item and, through ReclalcLayout, also sets this form's size
            // and opacity.
            Content = Preview = new PreviewControl(text, textWidth, this);
        }

        /// <summary>
        /// Falls back to 200 by 100 when the item is neither toolbar kind or has no toolbar. The
        /// older kind asks its toolbar for the size; the newer kind asks the item.
        /// </summary>
        private Size CalculateFloatingToolBarSize()
        {
            var result = new Size(200, 100);

            if (Item is ToolBarTabPanelCollectionItem toolBarItem)
            {
                if (toolBarItem?.ToolBar != null)
                    result = toolBarItem.ToolBar.CalculateSizeToContent(true, null);
            }
            else if (Item is NewToolBarTabPanelCollectionItem newToolBarItem)
            {
                if (newToolBarItem?.ToolBar != null)
                    result = newToolBarItem.CalculateSizeToContent(true, null);
            }

            return result;
        }

        /// <summary>
        /// A close requested before EndDrag is cancelled and the form is only hidden, so the same
        /// instance can show again as the drag continues. EndDrag sets _canClose before its own
        /// Close call.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_canClose)
            {
                e.Cancel = true;
                Visible = false;

            }
            base.OnClosing(e);
        }
        #region Public
        /// <summary>
        /// Gets the <see cref="TabPanelCollectionItem"/> this is representing sourced from <see cref="BaseTabControlItem"/>
        /// </summary>
        private TabPanelCollectionItem Item { get; }

        private PreviewControl Preview { get; }

        /// <summary>
        /// EndDrag checks this collection after the drop to hide or remove it if the drag left it
        /// empty.
        /// </summary>
        public TabPanelCollection OriginalCollection { get; }

        public Guid Id { get; }

        public uint DocumentRuntimeSerialNumber { get; }

        /// <summary>
        /// Gets the default size of this form
        /// </summary>
        public Size StaticSize => new Size(100, 25);

        /// <summary>
        /// Gets the <see cref="Size"/> used when the item is floated
        /// </summary>
        public Size FloatSize => _floatSize;

        /// <summary>
        /// Reports whether moving into the target would duplicate the item. Toolbar items match on
        /// their toolbar's file id and id, and other items match on the item Id. A target without a
        /// collection never counts.
        /// </summary>
        private bool OverDockBarAlreadyContainsItem(TabPanelDockBar overDockBar)
        {
            if (overDockBar.Collection == null)
                return false;

            if (Item is ToolBarTabPanelCollectionItem toolBarItem)
                return overDockBar.Collection.ToolBarItemFromId(toolBarItem.ToolBar.FileId, toolBarItem.ToolBar.Id) != null;

            return overDockBar.Collection.ItemFromId(Item.Id) != null;
        }

        /// <summary>
        /// A null target tears the item off and shows a half-opaque floating preview. A new target
        /// with a collection, other than the sidebar, receives the item unless it already holds an
        /// equal one. Exceptions are logged, not rethrown, so one failed move does not abort the
        /// drag.
        /// </summary>
        public void OnDrag(TabPanelDockBar overDockBar, PointF screenLocation)
        {
            try
            {
                var location = screenLocation.ToEtoPoint();

                // Did tracking move to a different dock bar?
                if (overDockBar != _overDockBar)
                {
                    if (overDockBar == null)
                    {
                        // We're just floating
                        TearOff();
                        _overDockBar = null;
                        Preview.ReclalcLayout(_overDockBar, TabPanelSettings.FloatingDisplayStyle, ControlBarDockLocation.Floating);
                    }
                    else
                    {
                        // Targets without a collection and the sidebar are ignored. _overDockBar
                        // is left unchanged then, so the next call over the same target runs this
                        // check again.
                        if (overDockBar?.Collection != null && overDockBar.Id != PanelIds.Sidebar)
                        {
                            // Are we over a different collection?
                            var pointlessMove = false;
                            // Reordering within the item's own collection needs no tear-off;
                            // TrackInTabControl changes the order instead.
                            if (Item.Collection != overDockBar.Collection)
                            {
                                // We are - do the tear off
                                TearOff();

                                // If the target already holds the item, it is not added a second
                                // time and the preview turns floating. _overDockBar becomes null,
                                // so the next call over the same bar tries again.
                                pointlessMove = OverDockBarAlreadyContainsItem(overDockBar);
                                if (pointlessMove)
                                {
                                    _overDockBar = null;
                                    Preview.ReclalcLayout(_overDockBar, TabPanelSettings.FloatingDisplayStyle, ControlBarDockLocation.Floating);
                                }
                            }

                            // Same only if not a pointless move
                            if (!pointlessMove)
                            {
                                // Move to this collection
                                MoveToCollection(overDockBar.Collection);

                                // Store new over dock bar
                                _overDockBar = overDockBar;

                                // Track position
                                location = TrackInTabControl(screenLocation);

                                // Recalculate layout
                                Preview.ReclalcLayout(_overDockBar,
                                                        _overDockBar.Collection?.GetDisplayStyle(DocumentRuntimeSerialNumber)
                                                        ?? TabPanelSettings.FloatingDisplayStyle,
                                                        _overDockBar?.DockLocation(overDockBar.Collection.DocumentRuntimeSerialNumber)
                                                        ?? ControlBarDockLocation.Floating);
                            }
                        }
                    }
                }
                else if (_overDockBar != null)
                {
                    // We are not moving tabs here - just track the location
                    location = TrackInTabControl(screenLocation);
                }

                // adjust location, size, visibility depending on it being over a dock bar or not
                Location = location;

                // When the target is an auto-expanding strip, the strip itself shows the item, so
                // this form is hidden. Otherwise this form is shown.
                var showOurs = OverStrip != null;

                if (!Loaded)
                {
                    if (!showOurs)
                        Show(); // always show first for drag and drop to work
                }
                else
                {
                    // Visible equal to showOurs means the wanted state, !showOurs, differs from
                    // the current one; otherwise nothing is touched.
                    if (Visible == showOurs)
                        Visible = !showOurs;
                }
            }
            catch (Exception ex)
            {
                // The second argument is passed as true to the shared exception dump for drag
                // errors.
                TabPanelUtilities.DumpException(ex, true);
            }
        }

        /// <summary>
        /// Reorders the item to match the pointer and returns where to put this form. Over a strip,
        /// the strip turns the screen point into a neighbour and the collection moves the item
        /// there. Over a tab control, the form snaps to the control's edge and takes its cross
        /// size, and the neighbouring tab is hit-tested on the control's centre line.
        /// </summary>
        private Point TrackInTabControl(PointF screenLocation)
        {
            var location = screenLocation.ToEtoPoint();

            var stripDock = OverStrip;
            if (stripDock != null)
            {
                var collection = _overDockBar.Collection;

                // The strip is relaid out first if it does not yet show the item, so that the hit
                // test sees a slot for it.
                if (!stripDock.Shows(_overDockBar, Item.Id))
                    stripDock.RecalcLayout();

                // The index before the move is kept so that the strip is relaid out again only
                // when the order really changed.
                var oldIndex = collection.Items.IndexOf(Item);

                collection.MoveItem(Item, stripDock.ItemFromScreenPoint(_overDockBar, screenLocation));

                if (oldIndex != collection.Items.IndexOf(Item))
                    stripDock.RecalcLayout();

                return location;
            }
            else
            {
                // Find control bits
                var overControl = GetTabControlFromOverDockBar();

                // With neither a strip nor a tab control, nothing moves and the raw pointer
                // location is returned.
                if (overControl != null)
                {
                    // over control's local point
                    var etoPoint = overControl.PointFromScreen(screenLocation);

                    // control's local rect
                    var tabControlRect = RectangleF.FromSides(0, 0, overControl.Width, overControl.Height);
                    var tabControlRectScreen = overControl.RectangleToScreen(tabControlRect);

                    // adjust location and size params based on location property
                    switch (Preview.AdjustedLocation)
                    {
                        // Vertical strip: the form snaps to the control's left edge and width, and
                        // the hit test uses the control's horizontal centre. A 30-pixel-wide
                        // control gives a hit-test X of 15, so only the pointer's height picks the
                        // neighbour.
                        case ControlBarDockLocation.Left:
                        case ControlBarDockLocation.Right:
                            location.X = (int)tabControlRectScreen.Left;
                            etoPoint.X = tabControlRect.Left + tabControlRect.Width * .5f;

                            if (Width != tabControlRectScreen.Width)
                                Width = (int)tabControlRectScreen.Width;
                            break;
                        // Horizontal strip, including a location forced to the top: the form snaps
                        // to the top edge and height, and the hit test uses the vertical centre.
                        default:
                            location.Y = (int)tabControlRectScreen.Top;

                            etoPoint.Y = tabControlRect.Top + tabControlRect.Height * .5f;

                            if (Height != tabControlRectScreen.Height)
                                Height = (int)tabControlRectScreen.Height;
                            break;
                    }

                    // find the neighbor
                    var overItem = overControl.ControlItemFromPoint(etoPoint);

                    // Move to new collectionitem neighbor's Controller
                    overControl.Controller.MoveItem(Item, overItem?.Controller);
                }
            }

            return location;
        }

        /// <summary>
        /// Auto-expanding strip for the current target and document, recomputed on every read so it
        /// follows _overDockBar. When it is non-null, GetTabControlFromOverDockBar returns null.
        /// </summary>
        private AutoExpandDockSiteControl OverStrip => AutoExpandDockSiteControl.FromDockBar(_overDockBar, DocumentRuntimeSerialNumber);

        /// <summary>
        /// Returns null while a strip is in use or when there is no target. Otherwise it follows
        /// the target collection's state to its navigation panel's tab control, and a missing
        /// control or panel also gives null.
        /// </summary>
        public TabControl GetTabControlFromOverDockBar()
        {
            if (OverStrip != null)
                return null;

            return _overDockBar?.Collection.State(DocumentRuntimeSerialNumber).Control?.NavigationPanel?.TabControl;
        }

        /// <summary>
        /// Performs finalization after the drop has been made.
        /// </summary>
        public void EndDrag()
        {
            try
            {
                // This must be set before Close, so that OnClosing lets the form close instead of
                // just hiding it.
                _canClose = true;
                Close();

                // The parent file is read before the item is floated or its source collection is
                // removed.
                RuiFile ruiFile = null;

                // The parent file is read only for the new toolbar kind; elsewhere ruiFile stays
                // null.
                if (Item is NewToolBarTabPanelCollectionItem toolBarItem)
                    toolBarItem.ToolBar.TryGetParent(out ruiFile);

                // With no target at the drop, the item goes into a new floating collection at the
                // form's last location, sized by FloatSize.
                if (_overDockBar == null)
                {
                    FloatItem(Location);
                }

                // When the drag emptied the source, its dock bar is hidden and the main layout is
                // recalculated if it was docked. Unless it may stay empty, it is also removed,
                // together with its new-style toolbar group in the parent file.
                if (OriginalCollection.Count < 1)
                {
                    OriginalCollection.DockBar?.Show(DocumentRuntimeSerialNumber, false);

                    if (OriginalCollection.State(DocumentRuntimeSerialNumber).IsDocked)
                        TabPanelDockBars.RecalculateRhinoLayout(RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber));

                    if (!OriginalCollection.CanBeEmpty)
                    {
                        TabPanelCollections.Remove(OriginalCollection);

                        if (ruiFile != null && ruiFile.TryGetChild(OriginalCollection.NewId, out NewToolbarGroup newTBGroup))
                            ruiFile.TryRemove(newTBGroup);
                    }
                }

            }
            catch (Exception ex)
            {
                TabPanelUtilities.DumpException(ex, true);
            }
        }
        #endregion

        /// <summary>
        /// Name for a new floating collection: the item's localized text, or a localized "Unnamed"
        /// when that text is null, empty or whitespace.
        /// </summary>
        private string ItemText
        {
            get
            {
                var result = Item.LocalizedText;

                if (!String.IsNullOrWhiteSpace(result))
                    return result;

                return Localization.LocalizeString("Unnamed", this, 1964);
            }
        }

        /// <summary>
        /// Removes the item from its current collection by runtime id; a null collection is
        /// skipped. The item object stays held here for MoveToCollection.
        /// </summary>
        private void TearOff()
        {
            Item.Collection?.RemoveTabPanelRuntimeId(Item.RuntimeId, false);
        }

        /// <summary>
        /// Used only at the drop with no target: the item leaves its collection and goes into a new
        /// torn-off collection named after it with a unique name. That collection is then floated
        /// at the point with FloatSize.
        /// </summary>
        private void FloatItem(Point screenPoint)
        {
            TearOff();

            var collection = new TabPanelCollection(DocumentRuntimeSerialNumber, TabPanelCollectionType.Anything)
            {
                Name = ItemText,
                TornOff = true,
            };

            TabPanelCollections.MakeCollectionNameUnique(collection);

            MoveToCollection(collection);

            collection.Float(DocumentRuntimeSerialNumber, screenPoint, FloatSize);
        }

        /// <summary>
        /// Does nothing for a null collection or one already holding the item's runtime id, so
        /// repeated OnDrag calls over the same collection don't add it twice.
        /// </summary>
        private void MoveToCollection(TabPanelCollection collection)
        {
            if (collection == null)
                return;

            if (collection.ContainsItemRuntimeId(Item.RuntimeId))
                return;

            // Captured before MoveTo changes Item.Collection, so that the toolbar group sync below
            // still sees the source.
            var originalCollection = Item.Collection;

            Item.MoveTo(collection);
            collection.AddItem(Item);

            if (Item is NewToolBarTabPanelCollectionItem newItem &&
                newItem.ToolBar.Parent is NewToolbarGroup newGroup)
            {
                newGroup.SelectedId = Id;
            }

            // The moved item becomes the selected tab of the collection's state for this document;
            // for the new toolbar kind it also becomes the selection of its toolbar group.
            collection.State(DocumentRuntimeSerialNumber).SelectedItemId = Id;

            OldCodeExtensions.SyncToolbarGroups(originalCollection, collection);
        }

        #region Nested Types
        /// <summary>
        /// A preview of what this form will look like when floating or docked
        /// </summary>
        private class PreviewControl : Drawable
        {
            public PreviewControl(string text, float textWidth, TabControlDragItemForm dragItemForm)
            {
                DragItemForm = dragItemForm;

                Text = text;
                // The item padding width is added, so a measured width of 0 still gives a positive
                // TextWidth; ReclalcLayout therefore also checks Text for emptiness.
                TextWidth = textWidth + BaseTabControlItem.ItemPadding.Width;
            }

            private TabControlDragItemForm DragItemForm { get; }

            private TabPanelCollection Collection => DragItemForm.Item.Collection;

            private float TextWidth { get; }
            private string Text { get; }

            private int TextGap => 2;

            private Icon Image => DragItemForm.Item.Image;

            private TabControlDisplayStyle _displayStyle = TabControlDisplayStyle.BitmapAndText;
            private ControlBarDockLocation _dockLocation = ControlBarDockLocation.Floating;

            private int _textOrigin = -1;
            private PointF _imageOrigin = PointF.Empty;

            /// <summary>
            /// Settings can force vertical tabs to be drawn horizontally: Right, or Left, is then
            /// reported as Top, so layout, tracking and painting all treat it as a top strip.
            /// </summary>
            public ControlBarDockLocation AdjustedLocation
            {
                get
                {
                    if ((TabPanelSettings.ForceVerticalToTop && _dockLocation == ControlBarDockLocation.Right) ||
                        (TabPanelSettings.ForceVerticalToTopOnLeft && _dockLocation == ControlBarDockLocation.Left))
                        return ControlBarDockLocation.Top;

                    return _dockLocation;
                }
            }

            private bool _drawBorder = true;
            /// <summary>
            /// Sizes the preview along the strip, starting from the padding and appending the image
            /// and then the text while recording where each starts. For Top with BitmapAndText,
            /// width starts at padding.Width, the image origin is there, and width grows by image
            /// width plus 2. The text starts there and width grows by TextWidth plus 2. Height is
            /// the tab control's, or 25 without one.
            /// </summary>
            public void ReclalcLayout(TabPanelDockBar dockBar, TabControlDisplayStyle displayStyle, ControlBarDockLocation dockLocation)
            {
                _displayStyle = displayStyle;
                _dockLocation = dockLocation;

                var showImage = _displayStyle != TabControlDisplayStyle.Text;
                var showText = _displayStyle != TabControlDisplayStyle.Bitmap && TextWidth > 0 && !String.IsNullOrEmpty(Text);

                var tabControl = DragItemForm.GetTabControlFromOverDockBar();

                var padding = BaseTabControlItem.ItemPadding;
                var imageSize = BaseTabControl.ImageSize;
                var size = tabControl?.Size ?? DragItemForm.StaticSize;

                _imageOrigin = PointF.Empty;
                _textOrigin = -1;

                _drawBorder = true;

                switch (AdjustedLocation)
                {
                    // Vertical strip: the cross size follows the tab control or static size, and
                    // the length grows downward from the padding width.
                    case ControlBarDockLocation.Left:
                    case ControlBarDockLocation.Right:
                        // Adjust padding
                        size = new Size(size.Width, padding.Width);

                        break;
                    case ControlBarDockLocation.Top:
                    case ControlBarDockLocation.Bottom:
                    case ControlBarDockLocation.BottomFlipped:
                        // Adjust padding
                        size = new Size(padding.Width, size.Height);

                        break;
                    // Floating: with no dock bar, the form keeps FloatSize and the image and text
                    // add nothing. With a dock bar, it grows horizontally from the padding, using
                    // the tab control's height.
                    default:
                        // Drawing borders for floaters also makes sense
                        _drawBorder = dockBar != null;

                        // Adjust bounds by padding, since we're drawing images
                        if (dockBar != null)
                            size = new Size(padding.Width, tabControl.Height);
                        else
                            size = DragItemForm.FloatSize;

                        break;
                }

                // Image Origin
                if (showImage)
                {
                    switch (AdjustedLocation)
                    {
                        case ControlBarDockLocation.Left:
                        case ControlBarDockLocation.Right:
                            _imageOrigin = new PointF(padding.Height, size.Height);
                            size.Height = size.Height + imageSize.Height + TextGap;

                            // Without text, a trailing padding closes the tab after the image.
                            if (!showText)
                                size.Height = size.Height + padding.Width;

                            break;
                        case ControlBarDockLocation.Top:
                        case ControlBarDockLocation.Bottom:
                        case ControlBarDockLocation.BottomFlipped:
                            _imageOrigin = new PointF(size.Width, padding.Height);
                            size.Width = size.Width + imageSize.Width + TextGap;

                            if (!showText)
                                size.Width = size.Width + padding.Width;

                            break;
                        default:
                            _imageOrigin = new PointF(padding.Width, padding.Height);
                            if (dockBar != null)
                                size.Width = size.Width + imageSize.Width + TextGap;
                            break;
                    }
                }

                // Text origin
                if (showText)
                {
                    switch (AdjustedLocation)
                    {
                        case ControlBarDockLocation.Left:
                        case ControlBarDockLocation.Right:
                            _textOrigin = size.Height;
                            size.Height = (int)(size.Height + TextWidth + TextGap);

                            break;
                        case ControlBarDockLocation.Top:
                        case ControlBarDockLocation.Bottom:
                        case ControlBarDockLocation.BottomFlipped:
                            _textOrigin = size.Width;
                            size.Width = (int)(size.Width + TextWidth + TextGap);

                            break;
                        default:
                            // Floating text follows the image when one was placed; otherwise it
                            // starts at the padding width.
                            if (_imageOrigin == PointF.Empty)
                                _textOrigin = padding.Width;
                            else
                                _textOrigin = (int)_imageOrigin.X + imageSize.Width + TextGap;
                            if (dockBar != null)
                                size.Width = (int)(size.Width + TextWidth + TextGap);
                            break;
                    }
                }

                // Visibility
                var opacity = dockBar == null ? .5f : 1;
                // Half opacity marks a floating preview, and any dock bar gives full opacity.
                // Opacity and size are set only when they change.
                if (DragItemForm.Opacity != opacity)
                    DragItemForm.Opacity = opacity;

                // Size
                if (DragItemForm.Size != size)
                    DragItemForm.Size = size;

                if (Loaded)
                    Invalidate();
            }

            /// <inheritdoc/>      
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                var padding = BaseTabControlItem.ItemPadding;
                var color = TabPanelColors.TextColor(true);

                // The outline has three sides and leaves one open: for Right the left side is
                // open, and for the horizontal and floating layouts the bottom is open.
                if (_drawBorder)
                {
                    var pt = new List<PointF>();
                    switch (AdjustedLocation)
                    {
                        case ControlBarDockLocation.Left:
                            pt.Add(new PointF(DragItemForm.Width, 0));
                            pt.Add(new PointF(0, 0));
                            pt.Add(new PointF(0, DragItemForm.Height - 1));
                            pt.Add(new PointF(DragItemForm.Height, DragItemForm.Height - 1));
                            break;
                        case ControlBarDockLocation.Right:
                            pt.Add(new PointF(0, 0));
                            pt.Add(new PointF(DragItemForm.Width - 1, 0));
                            pt.Add(new PointF(DragItemForm.Width - 1, DragItemForm.Height - 1));
                            pt.Add(new PointF(0, DragItemForm.Height - 1));
                            break;
                        default:
                            pt.Add(new PointF(0, DragItemForm.Height - 1));
                            pt.Add(new PointF(0, 0));
                            pt.Add(new PointF(DragItemForm.Width - 1, 0));
                            pt.Add(new PointF(DragItemForm.Width - 1, DragItemForm.Height - 1));
                            break;
                    }

                    e.Graphics.DrawLines(color, pt);
                }

                if (_imageOrigin != PointF.Empty)
                {
                    var imageSize = BaseTabControl.ImageSize;

                    if (Image != null)
                        e.Graphics.DrawImage(Image, new RectangleF(_imageOrigin, imageSize));
                }

                // _textOrigin stays at -1 when ReclalcLayout hid the text, so a positive value
                // means the text was laid out.
                if (_textOrigin > 0)
                {
                    var font = BaseTabControl.LabelFont;
                    var height = font.TextHeight(Text);

                    switch (AdjustedLocation)
                    {
                        // Rotated -90 degrees, the text reads bottom to top. Translating to
                        // _textOrigin plus TextWidth puts its start at the bottom of its slot.
                        case ControlBarDockLocation.Left:
                            e.Graphics.SaveTransform();
                            e.Graphics.TranslateTransform(padding.Height, _textOrigin + TextWidth);
                            e.Graphics.RotateTransform(-90);
                            e.Graphics.DrawText(font, color, new PointF(), Text);
                            e.Graphics.RestoreTransform();
                            break;
                        // Rotated 90 degrees, the text reads top to bottom with its glyphs
                        // extending leftward, so the x translation adds the text height to keep
                        // them inside the form.
                        case ControlBarDockLocation.Right:
                            e.Graphics.SaveTransform();
                            e.Graphics.TranslateTransform(height + padding.Height, _textOrigin);
                            e.Graphics.RotateTransform(90);
                            e.Graphics.DrawText(font, color, new PointF(), Text);
                            e.Graphics.RestoreTransform();
                            break;
                        default:
                            e.Graphics.DrawText(font, color, new PointF(_textOrigin, padding.Height), Text);
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
