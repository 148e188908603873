/*
 * Lays out and paints a strip of tab items, with optional chevron, add-panel, gear and close
 * buttons, and turns mouse input on the strip into hover highlights, tab selection and button
 * menus. RecalcLayout measures each item through MakePath, decides which tabs shrink to icon width
 * and which overflow into ChevronItems, places the button rectangles, and records Gap and
 * MinimumStripWidth. OnPaint runs RecalcLayout whenever IsDirty is set, then draws every item that
 * still has a Path. Layout, painting and the mouse handlers share the Items list, the button
 * rectangles and the hover flags, and every access to Items goes through _itemsLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Theme;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    // The base control for both UnmanagedTabPanelCollection.TabControl and TabPanelCollection.HostedTabControl
    // It is responsible for calling the drawing methods and any other methods that are common between the two.
    internal class BaseTabControl : BaseDrawable
    {
        /// <summary>
        /// Starts true so the first paint builds the layout. MakeDirty and OnUnLoad set it, and
        /// OnPaint calls RecalcLayout while it is true. RecalcLayout itself does not clear it.
        /// </summary>
        internal bool IsDirty { get; set; } = true;

        /// <summary>
        /// Tabs in display order. SelectedItemIndex is a position in this list, so inserting or
        /// removing items before the selected one changes which item SelectedItem returns unless
        /// the index is also updated. Read or change it only while holding _itemsLock.
        /// </summary>
        protected List<BaseTabControlItem> Items { get; } = new List<BaseTabControlItem>();
        /// <summary>
        /// Guards Items for layout, painting, hover tracking and the list helpers. C# locks are
        /// reentrant on one thread, so code that already holds the lock (OnPaint, RecalcLayout) can
        /// still call SelectedItem and IndexOf, which take it again.
        /// </summary>
        protected object _itemsLock = new object();
        /// <summary>
        /// Records what the last mouse-down hit. While the value is MoveRect, Tab or DragTab,
        /// OnMouseMove stops updating hover highlights.
        /// </summary>
        protected enum MouseDownOn
        {
            Nothing,
            Chevron,
            AddPanel,
            Gear,
            Close,
            MoveRect,
            Tab,
            DragTab,
        };

        /// <summary>
        /// Reset to Nothing at the start of every OnMouseDown and set only when one of the hit
        /// tests succeeds.
        /// </summary>
        protected MouseDownOn _mouseDownOn;
        /// <summary>
        /// Set only when a press lands on a tab. It is not cleared when a later press misses every
        /// tab.
        /// </summary>
        protected BaseTabControlItem _mouseDownOnItem;
        /// <summary>
        /// Counts presses. It is clamped back to 1 if the increment wraps past int.MaxValue into
        /// negative values.
        /// </summary>
        protected int _mouseDownCount;
        protected bool _mouseDoubleClick;

        /// <summary>
        /// Created lazily by UpdateToolTipString. It is disposed and nulled on unload and disposed
        /// again in Dispose.
        /// </summary>
        Rhino.UI.Controls.ToolTipControl _toolTipControl;
        /// <summary>
        /// The text last handed to the tooltip. UpdateToolTipString compares against it with
        /// ordinal equality, so the tooltip text and bounds change only when the text changes.
        /// </summary>
        string _toolTipControlString;

        /// <summary>
        /// Client-space location of the most recent press, recorded before any hit test.
        /// </summary>
        protected PointF _captionMouseDownPoint = PointF.Empty;
        /// <summary>
        /// Backing field for Gap. The Gap setter copies a changed value to Separator.
        /// </summary>
        PointF _gap = PointF.Empty;

        /// <summary>
        /// -1 means no selection. SelectedItem returns null for any value outside the range of
        /// Items.
        /// </summary>
        private int _selectedItemIndex = -1;

        /// <summary>
        /// Stores the capability flags and then sizes the control at once. DockLocation is still
        /// its Floating default here, so Height comes from CalculateTabHeight and Width is -1. With
        /// no items yet that height is 0, which is the case OnLoad detects and recomputes.
        /// </summary>
        public BaseTabControl(bool useFrameColor, bool supportsMoveRect, bool supportsForceToTop, bool isHostedControl = false) : base(useFrameColor)
        {
            SupportsMoveRect = supportsMoveRect;
            SupportsForceToTop = supportsForceToTop;
            IsHostedControl = isHostedControl;
            CalculateWidthAndHeight();
        }

        /// <summary>
        /// Read by RoundFirstTabLeadingCorner, so hosted strips never get the macOS rounded-corner
        /// offset.
        /// </summary>
        public bool IsHostedControl { get; }

        /// <summary>
        /// Evaluated once, when the type is initialized, and reused by layout, tab height and font
        /// selection.
        /// </summary>
        private static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

        /// <summary>
        /// Theme-change handler. It marks the layout dirty only while the control is loaded, so an
        /// unloaded control keeps its current IsDirty value.
        /// </summary>
        private void OnDisplayStyleChanged(object sender, EventArgs e)
        {
            if (Loaded)
            {
                MakeDirty();
            }
        }

        /// <summary>
        /// Removes the theme subscription first, so theme changes no longer reach this control. It
        /// then disposes every item under the lock, leaving them in the list, and finally disposes
        /// the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SetHooks(false);
            base.Dispose(disposing);

            lock (_itemsLock)
            {
                foreach (var item in Items)
                {
                    item.Dispose();
                }
            }

            _toolTipControl?.Dispose();
        }

        /// <summary>
        /// When the constructor produced a size below 1 in both directions (for example a strip
        /// that had no items yet), the size is computed again now that the control is loaded. The
        /// theme hook is attached afterwards.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Width < 1 && Height < 1)
            {
                CalculateWidthAndHeight();
            }

            SetHooks(true);
        }

        /// <summary>
        /// Releases the tooltip and the theme hook and nulls every item's Path, so no stale
        /// geometry is drawn or hit-tested. IsDirty is set under the same lock, so the first paint
        /// after a reload rebuilds every path.
        /// </summary>
        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);
            _toolTipControl?.Dispose();
            _toolTipControl = null;
            SetHooks(false);

            lock (_itemsLock)
            {
                foreach (var item in Items)
                {
                    item.Path = null;
                }

                IsDirty = true;
            }
        }

        /// <summary>
        /// Always unsubscribes before subscribing, so repeated calls with true never attach the
        /// handler twice. Calling it with false only detaches it.
        /// </summary>
        void SetHooks(bool set)
        {
            ThemeSettings.ThemeChanged -= OnDisplayStyleChanged;
            if (set)
            {
                ThemeSettings.ThemeChanged += OnDisplayStyleChanged;
            }
        }

        /// <summary>
        /// Frame-colored strips take their tab colors from the frame theme and all others from the
        /// content theme.
        /// </summary>
        ButtonThemeElement ThemeElement => UseFrameColor ? ThemeSettings.Frame.Tab : ThemeSettings.Content.Tab;

        /// <summary>
        /// MouseOver and Checked map to their own theme states. Every other state, including
        /// Normal, uses Unchecked.
        /// </summary>
        ThemeState ThemeState(ButtonStateColors.ButtonState state) => state switch
        {
            ButtonStateColors.ButtonState.MouseOver => ThemeElement.EnabledHover,
            ButtonStateColors.ButtonState.Checked => ThemeElement.Checked,
            _ => ThemeElement.Unchecked
        };

        /// <summary>
        /// Rebuilds the layout if it is dirty, then draws the tabs (the selected one last, so it
        /// overlaps its neighbours), and then the chevron, add-panel, gear and close buttons.
        /// Anything thrown while painting is logged and swallowed.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            try
            {
                if (IsDirty)
                {
                    RecalcLayout();
                }

                // Text rotation follows this local copy, so ForceVerticalToTop can switch a
                // side-docked strip to horizontal drawing without changing DockLocation.
                var dockLocation = DockLocation;

                // This probably isn't right, but we need to simulate having a vertical layout above a vertical one
                if (ForceVerticalToTop)
                {
                    dockLocation = ControlBarDockLocation.Top;
                }

                // A style of Text turns bitmaps off by default and a style of Bitmap turns text
                // off; BitmapAndText leaves both on. Each item's ShowBitmap and ShowText can
                // override these defaults below.
                var displayStyle = DisplayStyle;
                var showBitmapDefault = displayStyle != TabControlDisplayStyle.Text;
                var showTextDefault = displayStyle != TabControlDisplayStyle.Bitmap;

                // The interpolation and antialias settings are raised for drawing and restored
                // after the buttons are drawn.
                var oldInterpolation = e.Graphics.ImageInterpolation;
                var oldAntialias = e.Graphics.AntiAlias;
                e.Graphics.ImageInterpolation = ImageInterpolation.High;
                e.Graphics.AntiAlias = true;

                lock (_itemsLock)
                {
                    // Device pixels per logical unit, used for the border width. It falls back to
                    // 1 when there is no parent window or the reported value is not positive.
                    var createdInForm = ParentWindow?.LogicalPixelSize ?? 1.0f;
                    if (createdInForm <= 0)
                    {
                        createdInForm = 1f;
                    }

                    // One text brush per visual state, taken from the theme. The border pen below
                    // is BorderDevicePixels(scale)/scale logical units wide, so it covers a whole
                    // number of device pixels.
                    using (var selectedTextBrush = new SolidBrush(ThemeState(ButtonStateColors.ButtonState.Checked).Text))
                    using (var mouseOverTextBrush = new SolidBrush(ThemeState(ButtonStateColors.ButtonState.MouseOver).Text))
                    using (var normalTextBrush = new SolidBrush(ThemeState(ButtonStateColors.ButtonState.Normal).Text))

                    // docked lines are 1 pixel wide; floating looks better at 2 device pixels wide. If we use the same
                    // width as MouseMove highlight, it will be obscured by it if there is overlap.
                    using (var borderPen = new Pen(ThemeSettings.Content.Tab.Enabled.Border, BorderDevicePixels(createdInForm) / createdInForm))
                    {
                        // A copy of Items, so moving the selected tab to the end changes only the
                        // drawing order and never the real order or indices.
                        var itemList = new List<BaseTabControlItem>(Items);
                        for (var i = 0; i < itemList.Count; i++)
                        {
                            var itemi = itemList[i];
                            // Move the selected tab to the right end of the list so it draws last
                            if (SelectedItem == itemi)
                            {
                                itemList.RemoveAt(i);
                                itemList.Add(itemi);
                                break;
                            }
                        }
                        // Items with a null Path are either in the chevron overflow or have not
                        // been laid out yet, so they are skipped.
                        foreach (var item in itemList)
                        {
                            if (item.Path == null)
                            {
                                continue;
                            }

                            var showBitmap = item.ShowBitmap ?? showBitmapDefault;
                            var showText = item.ShowText ?? showTextDefault;

                            // Only the selected tab and a hovered tab get a filled background and
                            // border. Other tabs draw only their image and text over the strip
                            // background.
                            var textBrush = normalTextBrush;

                            if (SelectedItem == item)
                            {
                                textBrush = selectedTextBrush;
                                DrawTabBackgroundAndBorder(e.Graphics, item, ThemeState(ButtonStateColors.ButtonState.Checked).Background, borderPen);
                            }
                            else if (item.IsMouseOver)
                            {
                                textBrush = mouseOverTextBrush;
                                DrawTabBackgroundAndBorder(e.Graphics, item, ThemeState(ButtonStateColors.ButtonState.MouseOver).Background, borderPen);
                            }

                            // The image is drawn even when bitmaps are off if the item has no
                            // measured text width, so a tab is not left blank.
                            if (showBitmap || item.TextWidth <= 0)
                            {
                                if (item.Image != null)
                                {
                                    // For a tab whose controller is an unmanaged panel item, the
                                    // image is replaced on each paint with the system SVG icon
                                    // found by the controller Id, at TabIconDrawingSize. The icon
                                    // is also stored on the panel definition when there is one.
                                    // This applies only when the item already has an image and an
                                    // SVG name is found.
                                    if (item is TabControlItem tabControlItem && tabControlItem.Controller != null)
                                    {
                                        if (tabControlItem.Controller is UnmanagedTabPanelCollectionItem unmanagedTabPanelCollectionItem)
                                        {
                                            var svg = TabPanelDefinition.GetSytemPanelSVG(tabControlItem.Controller.Id);
                                            if (!string.IsNullOrWhiteSpace(svg))
                                            {
                                                var icon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(svg, TabPanelSettings.TabIconDrawingSize);
                                                item.Image = icon;
                                                if (unmanagedTabPanelCollectionItem.Definition != null)
                                                {
                                                    unmanagedTabPanelCollectionItem.Definition.Icon = icon;
                                                }
                                            }
                                        }
                                    }

                                    // The image goes into the ImageRectangle computed by MakePath,
                                    // using the window's logical pixel size, which may be null.
                                    e.Graphics.DrawPixelPerfectImage(ParentWindow?.LogicalPixelSize, item.Image, item.ImageRectangle);
                                }
                            }

                            // Text needs all three conditions: text enabled, a positive measured
                            // width and a non-empty string.
                            if (showText && item.TextWidth > 0 && !string.IsNullOrEmpty(item.Text))
                            {
                                switch (dockLocation)
                                {
                                    // Rotating by -90 degrees makes the text read from bottom to
                                    // top. The layout box lies on the negative x side of the
                                    // rotated origin, so the text ends at TextLocation, and its
                                    // cross size is the tab's Bounds.Width.
                                    case ControlBarDockLocation.Left:
                                        e.Graphics.SaveTransform();
                                        e.Graphics.TranslateTransform(item.TextLocation.X, item.TextLocation.Y);
                                        e.Graphics.RotateTransform(-90.0f);
                                        e.Graphics.DrawText(LabelFont, textBrush,
                                            RectangleF.FromSides(-(item.TextWidth + 2.0f),
                                                0.0f, 0.0f, item.Bounds.Width),
                                            item.Text, FormattedTextWrapMode.None, FormattedTextAlignment.Left, FormattedTextTrimming.CharacterEllipsis);
                                        e.Graphics.RestoreTransform();
                                        break;
                                    // Rotating by +90 degrees makes the text read from top to
                                    // bottom, starting at TextLocation. The box length adds the
                                    // horizontal item padding minus 2 to the measured text width.
                                    case ControlBarDockLocation.Right:
                                        e.Graphics.SaveTransform();
                                        e.Graphics.TranslateTransform(item.TextLocation.X, item.TextLocation.Y);
                                        e.Graphics.RotateTransform(90.0f);
                                        e.Graphics.DrawText(LabelFont, textBrush,
                                            RectangleF.FromSides(0.0f, 0.0f,
                                                item.TextWidth + BaseTabControlItem.ItemPadding.Width - 2.0f,
                                                item.Bounds.Width),
                                            item.Text, FormattedTextWrapMode.None, FormattedTextAlignment.Left, FormattedTextTrimming.CharacterEllipsis);
                                        e.Graphics.RestoreTransform();
                                        break;
                                    // Horizontal text runs from TextLocation to 2 units inside the
                                    // tab's right edge, over the height of the tab path.
                                    // CharacterEllipsis trims text that does not fit.
                                    default:
                                        e.Graphics.DrawText(LabelFont, textBrush,
                                            RectangleF.FromSides(item.TextLocation.X,
                                                item.TextLocation.Y,
                                                item.Bounds.Right - 2.0f, item.TextLocation.Y + item.Path.Bounds.Height),
                                            item.Text, FormattedTextWrapMode.None, FormattedTextAlignment.Left, FormattedTextTrimming.CharacterEllipsis);
                                        break;
                                }
                            }
                        }
                    }

                    // show the chevron button
                    if (_chevronRect.IsEmpty == false)
                    {
                        // The buttons are drawn after all tabs and only when RecalcLayout left
                        // their rectangles non-empty. Each is drawn highlighted when its hover
                        // flag is set.
                        Drawing.DrawChevron(e.Graphics, _chevronRect, _isMouseOverChevron, BackgroundColor);
                    }
                    if (_addPanelRect.IsEmpty == false)
                    {
                        Drawing.DrawAddPanel(e.Graphics, _addPanelRect, _isMouseOverAddPanel);
                    }

                    // show the gear button.
                    if (_gearRect.IsEmpty == false)
                    {
                        Drawing.DrawGear(e.Graphics, _gearRect, _isMouseOverGear, BackgroundColor);
                    }

                    // show the close button.
                    if (_closeRect.IsEmpty == false)
                    {
                        Drawing.DrawClose(e.Graphics, _closeRect, _isMouseOverClose, BackgroundColor);
                    }
                }

                e.Graphics.ImageInterpolation = oldInterpolation;
                e.Graphics.AntiAlias = oldAntialias;
            }
            #pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            #pragma warning restore CA1031 // Do not catch general exception types
            {
                // Logging here keeps a failed paint from throwing out of the paint handler. The
                // graphics settings changed above are not restored on this path.
                TabPanelUtilities.DumpException(ex);
            }
        }

        /// <summary>
        /// Fills the tab path, strokes its Arcs path with the current antialias setting and strokes
        /// its StraightEdges path with antialiasing off. Either stroke path may be null and is then
        /// skipped. The pixel offset mode is set to Half for the whole call and restored at the
        /// end.
        /// </summary>
        void DrawTabBackgroundAndBorder(Graphics graphics, BaseTabControlItem item, Color background, Pen borderPen)
        {
            var oldPixelOffsetMode = graphics.PixelOffsetMode;
            var oldAntiAlias = graphics.AntiAlias;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;

            // Always antialiase fill
            graphics.FillPath(background, item.Path);

            if (item.Arcs != null)
            {
                // make sure borders of arcs are antialiased
                graphics.DrawPath(borderPen, item.Arcs);
            }

            if (item.StraightEdges != null)
            {
                // Draw Straight edges without antialiasing to ensure vertical/horizontal lines match HeaderDivider
                graphics.AntiAlias = false;
                graphics.DrawPath(borderPen, item.StraightEdges);
                graphics.AntiAlias = oldAntiAlias;
            }

            graphics.PixelOffsetMode = oldPixelOffsetMode;
        }

        /// <summary>
        /// How many device pixels the tab section border should span.
        /// </summary>
        /// <param name="scale">Rendering scale (device pixels per logical unit).</param>
        static int BorderDevicePixels(float scale)
        {
            // Rounds scale - 0.5 up, with a minimum of 1. Scale 1 gives ceil(0.5)=1, scale 1.5
            // gives ceil(1.0)=1, and scale 2 gives ceil(1.5)=2, so the pen is 1, 0.667 and 1
            // logical units wide.
            return Math.Max(1, (int)Math.Ceiling(scale - 0.5f));
        }

        /// <summary>
        /// Hit-tests the chevron, add-panel, gear, close and move areas in that order, for the
        /// primary button only. The first one hit consumes the press, clears hover state and
        /// records what was hit. Menus are opened through AsyncInvoke, so they appear after this
        /// handler returns. Both primary and alternate presses select a tab right away.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _mouseDoubleClick = false;
            _mouseDownCount++;
            // Handles the wrap to negative values after int.MaxValue presses.
            if (_mouseDownCount < 1)
            {
                _mouseDownCount = 1;
            }
            _mouseDownOn = MouseDownOn.Nothing;

            _captionMouseDownPoint = e.Location;

            if (e.Buttons == MouseButtons.Primary && _chevronRect.IsEmpty == false && _chevronRect.Contains(e.Location))
            {
                e.Handled = true;
                ClearIsMouseOver();
                _mouseDownOn = MouseDownOn.Chevron;
                // Queued on the UI thread instead of being called directly, so the menu opens
                // after the mouse-down handling finishes.
                Application.Instance.AsyncInvoke(DisplayChevronMenu);
                return;
            }
            if (e.Buttons == MouseButtons.Primary && _addPanelRect.IsEmpty == false && _addPanelRect.Contains(e.Location))
            {
                e.Handled = true;
                ClearIsMouseOver();
                _mouseDownOn = MouseDownOn.AddPanel;
                Application.Instance.AsyncInvoke(DisplayAddPanelMenu);
                return;
            }
            if (e.Buttons == MouseButtons.Primary && _gearRect.IsEmpty == false && _gearRect.Contains(e.Location))
            {
                e.Handled = true;
                ClearIsMouseOver();
                _mouseDownOn = MouseDownOn.Gear;
                Application.Instance.AsyncInvoke(DisplayGearMenu);
                return;
            }
            if (e.Buttons == MouseButtons.Primary && _closeRect.IsEmpty == false && _closeRect.Contains(e.Location))
            {
                e.Handled = true;
                ClearIsMouseOver();
                _mouseDownOn = MouseDownOn.Close;
                Application.Instance.AsyncInvoke(DisplayCloseMenu);
                return;
            }
            // A press in the move area is consumed and recorded, but no other action is taken
            // here. The recorded value keeps OnMouseMove from updating hover until the next press
            // changes it.
            if (e.Buttons == MouseButtons.Primary && MoveRect.IsEmpty == false && MoveRect.Contains(e.Location))
            {
                e.Handled = true;
                ClearIsMouseOver();
                _mouseDownOn = MouseDownOn.MoveRect;
                return;
            }
            // A press that hits no tab is still marked handled, but _mouseDownOn stays Nothing and
            // the selection is unchanged.
            if (e.Buttons == MouseButtons.Primary || e.Buttons == MouseButtons.Alternate)
            {
                e.Handled = true;
                ClearIsMouseOver();
                // Returns null over the chevron or over empty strip space. When the pointer is
                // inside the selected tab's path, that tab wins over any neighbour.
                var localMouseDownOnItem = FromClientPoint(e.Location);
                if (localMouseDownOnItem != null)
                {
                    SelectedItem = localMouseDownOnItem;
                    _mouseDownOnItem = localMouseDownOnItem;
                    _mouseDownOn = MouseDownOn.Tab;
                }
            }
        }

        /// <summary>
        /// Clears every tab's hover flag and the four button hover flags. It invalidates once, and
        /// only if at least one flag was set, so calling it repeatedly does not trigger extra
        /// repaints.
        /// </summary>
        protected void ClearIsMouseOver()
        {
            lock (_itemsLock)
            {
                var needsRepaint = false;
                foreach (var item in Items)
                {
                    if (item.IsMouseOver)
                    {
                        needsRepaint = true;
                    }

                    item.IsMouseOver = false;
                }


                if (_isMouseOverAddPanel)
                {
                    _isMouseOverAddPanel = false;
                    needsRepaint = true;
                }
                if (_isMouseOverGear)
                {
                    _isMouseOverGear = false;
                    needsRepaint = true;
                }
                if (_isMouseOverClose)
                {
                    _isMouseOverClose = false;
                    needsRepaint = true;
                }
                if (_isMouseOverChevron)
                {
                    _isMouseOverChevron = false;
                    needsRepaint = true;
                }
                if (needsRepaint)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Set by OnMouseMoveOverTab and cleared by ClearIsMouseOver. OnPaint uses it to highlight
        /// the chevron.
        /// </summary>
        protected bool _isMouseOverChevron;

        /// <summary>
        /// Leaving the control drops every highlight, because no further move event will clear
        /// them.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            ClearIsMouseOver();
        }

        /// <summary>
        /// While a press on the move area or a tab is active, hover is frozen, so a drag does not
        /// highlight other tabs it passes over.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            switch (_mouseDownOn)
            {
                case MouseDownOn.MoveRect:
                case MouseDownOn.Tab:
                case MouseDownOn.DragTab:
                    break;
                default:
                    OnMouseMoveOverTab(e);
                    break;
            }
        }

        /// <summary>
        /// Updates the hover flag of each button and invalidates whenever one changes. It then
        /// marks exactly the tab under the pointer as hovered and updates the tooltip for that tab.
        /// </summary>
        protected void OnMouseMoveOverTab(MouseEventArgs e)
        {
            var isMouseOverChevron = _chevronRect.IsEmpty == false && _chevronRect.Contains(e.Location);
            if (isMouseOverChevron)
            {
                // Over the chevron the tooltip switches to the chevron's localized prompt.
                UpdateToolTipString(null, true);
            }
            if (_isMouseOverChevron != isMouseOverChevron)
            {
                _isMouseOverChevron = isMouseOverChevron;
                Invalidate();
            }

            var oldIsMouseOverAddPanel = _isMouseOverAddPanel;
            _isMouseOverAddPanel = _addPanelRect.IsEmpty == false && _addPanelRect.Contains(e.Location);
            if (oldIsMouseOverAddPanel != _isMouseOverAddPanel)
            {
                Invalidate();
            }

            var oldIsMouseOverGear = _isMouseOverGear;
            _isMouseOverGear = _gearRect.IsEmpty == false && _gearRect.Contains(e.Location);
            if (oldIsMouseOverGear != _isMouseOverGear)
            {
                Invalidate();
            }

            var oldIsMouseOverClose = _isMouseOverClose;
            // The gear rectangle overlaps the close rectangle by 6 units (see RecalcLayout), so
            // close is excluded whenever the gear is hovered and only one of them highlights.
            _isMouseOverClose = !_isMouseOverGear && _closeRect.IsEmpty == false && _closeRect.Contains(e.Location);
            if (oldIsMouseOverClose != _isMouseOverClose)
            {
                Invalidate();
            }

            // On top of another tab
            var selectedItem = SelectedItem;
            // Non-null only when the pointer is inside the selected tab's path. It is used below
            // to suppress the neighbouring tab where two paths overlap.
            var selectedPath = selectedItem?.Path?.FillContains(e.Location) == true ? selectedItem : null;
            var needsRepaint = false;
            BaseTabControlItem toolTipItem = null;

            lock (_itemsLock)
            {
                foreach (var tab in Items)
                {
                    // While the pointer is over the chevron, no tab counts as hovered.
                    var contains = isMouseOverChevron == false && tab.Path?.FillContains(e.Location) == true;

                    // Favor the selected item when on a tab border
                    if (contains && selectedPath != null && tab != selectedPath)
                    {
                        contains = false;
                    }

                    if (contains)
                    {
                        toolTipItem = tab;
                        if (tab.IsMouseOver == false)
                        {
                            needsRepaint = true;
                        }

                        tab.IsMouseOver = true;
                    }
                    else
                    {
                        if (tab.IsMouseOver)
                        {
                            needsRepaint = true;
                        }

                        tab.IsMouseOver = false;
                    }
                }
            }

            // When no tab is under the pointer, toolTipItem is null and the tooltip text becomes
            // null or empty.
            UpdateToolTipString(toolTipItem, false);

            if (needsRepaint)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// The text comes from the chevron prompt or from the item's ToolTip. For tabs, the text is
        /// blanked unless the style is Bitmap only, because the label is already visible. When the
        /// text changes, the control is created on first use and its ItemBounds are set to the
        /// chevron or item bounds in screen coordinates, or to null when there is no item.
        /// </summary>
        void UpdateToolTipString(BaseTabControlItem item, bool useChevronRect)
        {
            var toolTip = useChevronRect ? Rhino.UI.Localization.LocalizeString("Select tab to display", this, 1296)
                : item != null ? item.ToolTip
            : null;
            if (useChevronRect == false && DisplayStyle != TabControlDisplayStyle.Bitmap)
            {
                toolTip = string.Empty;
            }
            if (string.Equals(toolTip, _toolTipControlString, StringComparison.Ordinal) == false)
            {
                _toolTipControlString = toolTip;
                if (_toolTipControl == null)
                {
                    _toolTipControl = new Rhino.UI.Controls.ToolTipControl(this, () => _toolTipControlString, () => "");
                }
                RectangleF? itemBounds = useChevronRect ? _chevronRect : item?.Bounds;
                if (itemBounds != null)
                {
                    itemBounds = RectangleToScreen((RectangleF)itemBounds);
                }
                _toolTipControl.ItemBounds = itemBounds;
            }
        }

        #region Public Members

        /// <summary>
        /// A strip with no items has zero thickness. Otherwise the thickness comes from the display
        /// style.
        /// </summary>
        internal int CalculateTabHeight()
        {
            if (ItemsCount < 1)
            {
                return 0;
            }

            return CalculateTabHeight(DisplayStyle);
        }

        /// <summary>
        /// Adds twice the vertical item padding to the content height. Text uses the line height of
        /// "Wj", which has both ascender and descender; BitmapAndText uses the larger of that and
        /// the icon height; Bitmap and any other value use the icon height. For example, a padding
        /// height of 4 with text height 15.7 gives 8 + 15 = 23 for Text, or 24 on macOS.
        /// </summary>
        internal static int CalculateTabHeight(TabControlDisplayStyle displayStyle)
        {
            var height = BaseTabControlItem.ItemPadding.Height * 2;
            if (displayStyle != TabControlDisplayStyle.Bitmap && RunningOnOSX)
            {
                // Vertical spacing that matches native tab buttons
                // on Mac, for loaded panels only. Unloaded ones need 2.
                height++;
            }

            switch (displayStyle)
            {
                case TabControlDisplayStyle.Text:
                    height += (int)LabelFont.TextHeight("Wj");
                    break;
                case TabControlDisplayStyle.BitmapAndText:
                    height += (int)Math.Max(LabelFont.TextHeight("Wj"), ImageSize.Height);
                    break;
                case TabControlDisplayStyle.Bitmap:
                default:
                    height += ImageSize.Height;
                    break;
            }

            return height;
        }

        /// <summary>
        /// Horizontal and floating strips fix their Height and set Width to -1, which Eto treats as
        /// automatic. Side-docked strips fix their Width instead, unless ForceVerticalToTop lays
        /// them out horizontally.
        /// </summary>
        public void CalculateWidthAndHeight()
        {
            switch (DockLocation)
            {
                case ControlBarDockLocation.Top:
                case ControlBarDockLocation.Bottom:
                case ControlBarDockLocation.Floating:
                case ControlBarDockLocation.BottomFlipped:
                    Height = CalculateTabHeight();
                    Width = -1;
                    break;
                case ControlBarDockLocation.Left:
                case ControlBarDockLocation.Right:
                    if (ForceVerticalToTop)
                    {
                        Height = CalculateTabHeight();
                        Width = -1;
                    }
                    else
                    {
                        Width = CalculateTabHeight();
                        Height = -1;
                    }
                    break;
            }
        }

        // We should always call this when a tab's text changes, because the code wasn't robust enough
        // to give specific recalc commands on how to update.
        internal void MakeDirty()
        {
            // Invalidates only while the control is loaded and visible. Otherwise the flag waits
            // for the next paint.
            IsDirty = true;
            if (Loaded && Visible)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Null is ignored. Any index outside 0..Count-1, including -1, appends. The layout is not
        /// marked dirty and the selected index is not adjusted.
        /// </summary>
        protected void Insert(BaseTabControlItem item, int index)
        {
            if (item == null)
            {
                return;
            }

            lock (_itemsLock)
            {
                if (index >= 0 && index < Items.Count)
                {
                    Items.Insert(index, item);
                }
                else
                {
                    Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Null is ignored. The layout is not marked dirty.
        /// </summary>
        protected void Add(BaseTabControlItem item)
        {
            if (item == null)
            {
                return;
            }

            lock (_itemsLock)
            {
                Items.Add(item);
            }
        }

        /// <summary>
        /// Missing items are ignored, but MakeDirty still runs. The selected index is not adjusted,
        /// so removing an item before the selected one makes the next item the selection.
        /// </summary>
        protected void Remove(BaseTabControlItem item)
        {
            lock (_itemsLock)
            {
                if (Items.Contains(item))
                {
                    Items.Remove(item);
                }
            }

            MakeDirty();
        }

        /// <summary>
        /// Leaves _selectedItemIndex as it is. SelectedItem returns null until enough items are
        /// added again to bring that index back into range.
        /// </summary>
        protected void Clear()
        {
            lock (_itemsLock)
            {
                Items.Clear();
            }
        }

        /// <summary>
        /// Returns a snapshot, so callers can iterate over it without holding the lock while the
        /// real list changes.
        /// </summary>
        protected List<BaseTabControlItem> GetItems()
        {
            lock (_itemsLock)
            {
                return new List<BaseTabControlItem>(Items);
            }
        }

        /// <summary>
        /// Returns the first match in display order, or null. The predicate runs while _itemsLock
        /// is held.
        /// </summary>
        public BaseTabControlItem Find(Func<BaseTabControlItem, bool> findFunc)
        {
            lock (_itemsLock)
            {
                foreach (var item in Items)
                {
                    if (findFunc(item))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Null maps to -1. Because the SelectedItem setter uses this, assigning null or an item
        /// not in the list clears the selection.
        /// </summary>
        public int IndexOf(BaseTabControlItem item)
        {
            lock (_itemsLock)
            {
                return item == null ? -1 : Items.IndexOf(item);
            }
        }

        /// <summary>
        /// Returns null over the chevron. The selected tab is checked first so it wins where paths
        /// overlap; otherwise the first laid-out tab whose fill contains the point is returned.
        /// </summary>
        public BaseTabControlItem FromClientPoint(PointF clientPoint)
        {
            if (_chevronRect.IsEmpty == false && _chevronRect.Contains(clientPoint))
            {
                return null;
            }
            // Favor the selected item when on a tab border
            var selectedItem = SelectedItem;
            if (selectedItem?.Path?.FillContains(clientPoint) == true)
            {
                return selectedItem;
            }
            lock (_itemsLock)
            {
                foreach (var item in Items)
                {
                    if (item.Path != null && item.Path.FillContains(clientPoint))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Hover flags for the add-panel, gear and close buttons, set by OnMouseMoveOverTab and
        /// read by OnPaint.
        /// </summary>
        protected bool _isMouseOverAddPanel;
        protected bool _isMouseOverGear;
        protected bool _isMouseOverClose;
        /// <summary>
        /// Empty unless SupportsMoveRect is true and the strip is floating. RecalcLayout rebuilds
        /// it on every pass.
        /// </summary>
        protected RectangleF MoveRect { get; set; } = RectangleF.Empty;

        /// <summary>
        /// Strips start floating until DockLocation is assigned.
        /// </summary>
        protected ControlBarDockLocation _dockLocation = ControlBarDockLocation.Floating;
        /// <summary>
        /// Null means the style comes from TabPanelSettings for the current dock location.
        /// </summary>
        protected TabControlDisplayStyle? _displayStyle;

        /// <summary>
        /// Empty when no tabs overflow. Otherwise it is placed by RecalcLayout before the gear and
        /// close buttons or at the bottom of a side strip.
        /// </summary>
        protected RectangleF _chevronRect = RectangleF.Empty;
        /// <summary>
        /// Tabs that did not fit in the last layout. Their Path is null, so they are neither drawn
        /// nor hit-tested, and DisplayChevronMenu lists them.
        /// </summary>
        protected List<BaseTabControlItem> ChevronItems { get; } = new List<BaseTabControlItem>();

        protected RectangleF _addPanelRect = RectangleF.Empty;
        protected RectangleF _gearRect = RectangleF.Empty;
        protected RectangleF _closeRect = RectangleF.Empty;

        /// <summary>
        /// Tests whether the rectangle's far edge, reduced by (1 - tol) of its size, stays within
        /// the limit along the strip's axis. With tol 0.5, a rectangle at Left 100, Width 40
        /// against width 115 gives 100 + 20 = 120 &gt; 115, so it does not fit. With tol 1 the
        /// whole rectangle must fit. The rectangle is not changed.
        /// </summary>
        protected bool RectangleFits(bool dockedOnTheSide, ref RectangleF rect, float width, float height, float tol = 0.5f)
        {
            if (dockedOnTheSide && rect.Top + rect.Height * tol > height)
            {
                return false;
            }

            if (dockedOnTheSide == false && rect.Left + rect.Width * tol > width)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the rectangle by its own height on a side strip or by its own width otherwise, so
        /// the next tab starts at this one's far edge.
        /// </summary>
        protected void OffsetItemRect(bool dockedOnTheSide, ref RectangleF rect)
        {
            if (dockedOnTheSide)
            {
                rect.Offset(0, rect.Height);
            }
            else
            {
                rect.Offset(rect.Width, 0);
            }
        }

        /// <summary>
        /// True only for floating, non-hosted strips on macOS. RecalcLayout then starts the tabs 20
        /// units further right.
        /// </summary>
        protected virtual bool RoundFirstTabLeadingCorner => DockLocation == ControlBarDockLocation.Floating && RunningOnOSX && !IsHostedControl;

        // Ensure that the dimensions of MinimumStripWidth match current layout. Calls RecalcLayout
        // if necessary and changing it will cause PropertyChanged to notify.
        internal void EnsureLayout()
        {
            // Runs a layout only when MinimumStripWidth has not been computed yet and the strip is
            // horizontal, since only horizontal layouts set that value.
            if (MinimumStripWidth == 0 && !IsDockedOnSide)
            {
                RecalcLayout();
            }
        }

        /// <summary>
        /// Measures every tab, places the gear and close buttons, decides on the chevron, shrinks
        /// tabs to icon width from the right until they fit, and places the tabs. The selected tab
        /// is kept visible and the others that no longer fit move to ChevronItems. It ends by
        /// setting the add-panel and move areas and MinimumStripWidth. Everything runs under
        /// _itemsLock, and every rectangle is rebuilt from scratch.
        /// </summary>
        protected void RecalcLayout()
        {
            lock (_itemsLock)
            {
                // Overflow is recomputed from scratch on each pass.
                ChevronItems.Clear();

                var padding = BaseTabControlItem.ItemPadding;
                var imageSize = ImageSize;

                var labelFont = LabelFont;
                var isDockedOnSide = IsDockedOnSide;
                var dockLocation = DockLocation;
                
                var selectedItem = SelectedItem;

                var displayStyle = DisplayStyle;

                // This probably isn't right, but we need to simulate having a vertical layout above a vertical one
                if (ForceVerticalToTop)
                {
                    dockLocation = ControlBarDockLocation.Top;
                    isDockedOnSide = false;
                }

                // The button rectangles are reset on every pass and set again only when there is
                // room.
                _gearRect = RectangleF.Empty;
                _closeRect = RectangleF.Empty;
                var gearButtonWidth = 0;
                var closeButtonWidth = 0;
                var verticalControlButtonSize = 0;
                // On a side strip the gear sits across the top, and tabs start below it.
                if (ShowGearButton && isDockedOnSide)
                {
                    var gearButtonSize = Drawing.GearButtonSize;
                    verticalControlButtonSize = gearButtonSize.Height;
                    _gearRect = RectangleF.FromSides(0, 0, Width, verticalControlButtonSize);
                }

                // The seed rectangle passed to MakePath for the first tab. A side strip starts 4
                // units below the gear with the strip's width. A horizontal strip starts 10 units
                // from the left, with a width of icon width plus twice the horizontal padding.
                var totalRect = isDockedOnSide ? RectangleF.FromSides(0, 4 + verticalControlButtonSize, Width - 1, padding.Width * 2 + imageSize.Width + verticalControlButtonSize)
                    : RectangleF.FromSides(10, 0, padding.Width * 2 + imageSize.Width, Height - 1);

                if (RoundFirstTabLeadingCorner)
                {
                    totalRect.Offset(20.0f, 0.0f);
                }

                var itemRect = totalRect;


                // normalSizes holds each tab's width in the requested style and bitmapSizes its
                // width as an icon-only tab. Both are filled only for horizontal strips.
                // tabButtonPositionWidth ends as the right edge of all tabs at full width.
                float[] normalSizes = null, bitmapSizes = null;
                var tabButtonPositionWidth = itemRect.Left;
                var minimumTabButtonPositionWidth = itemRect.Left;
                var selectedItemPosition = -1;

                // Docked on sides always use the same sizing
                if (!isDockedOnSide && Items.Count > 0)
                {
                    // Measuring pass for horizontal strips. Each tab's path is built at full size
                    // and again as an icon-only tab, to learn how much width shrinking each one
                    // would save.
                    normalSizes = new float[Items.Count];
                    bitmapSizes = new float[Items.Count];

                    var vGraphicsRectToUse = itemRect;
                    for (var i = 0; i < Items.Count; i++)
                    {
                        var item = Items[i];
                        // A tab without an image cannot show BitmapAndText, so it is measured as
                        // Text.
                        var requestedStyle = displayStyle;
                        if (displayStyle == TabControlDisplayStyle.BitmapAndText && item.Image == null)
                        {
                            requestedStyle = TabControlDisplayStyle.Text;
                        }
                        item.MakePath(requestedStyle, dockLocation, labelFont, RoundFirstTabLeadingCorner, i, 1f, ref vGraphicsRectToUse);
                        normalSizes[i] = vGraphicsRectToUse.Width;
                        if (displayStyle == TabControlDisplayStyle.Text)
                        {
                            bitmapSizes[i] = normalSizes[i];
                        }
                        else
                        {
                            // The icon-only measurement starts again from itemRect. A tab that
                            // would show text or has no image is measured with a 16x16 icon when
                            // the configured icon is larger, and the override is cleared right
                            // away so it affects only this measurement.
                            vGraphicsRectToUse = itemRect;
                            if (requestedStyle == TabControlDisplayStyle.Text || item.Image == null)
                            {
                                // don't pre-measure layout with the layout logic used on display with only the reduced size icons,
                                // which uses smaller 16x16 size.
                                if (ImageSize.Width > 16)
                                {
                                    item.OverrideImageSize = new Size(16, 16);
                                }
                            }
                            item.MakePath(TabControlDisplayStyle.Bitmap, dockLocation, labelFont, RoundFirstTabLeadingCorner, i, 1f, ref vGraphicsRectToUse);
                            item.OverrideImageSize = null;
                            bitmapSizes[i] = vGraphicsRectToUse.Width;
                        }

                        tabButtonPositionWidth += normalSizes[i];
                        minimumTabButtonPositionWidth += bitmapSizes[i];
                        itemRect.X += normalSizes[i];
                        // Index of the selected tab, which the shrinking step keeps at full width
                        // for as long as possible.
                        if (selectedItemPosition < 0 && item == selectedItem)
                        {
                            // default value if SelectedItem doesn't fit
                            selectedItemPosition = i;
                        }
                    }
                }


                // The close button takes the right end when the strip is wide enough.
                // closeButtonWidth is 6 less than the rectangle's width, so the gear placed to its
                // left overlaps it by 6 units. For example, with Width 300 and a full width of 30,
                // close spans 270..300 and the gear ends at 276.
                if (ShowCloseButton && isDockedOnSide == false)
                {
                    var closeButtonSize = Drawing.CloseButtonSize;
                    var maxCloseButtonWidth = closeButtonSize.Width + Drawing.ButtonInnerPad + Drawing.ButtonOuterPad;
                    if (Width >= maxCloseButtonWidth)
                    {
                        closeButtonWidth = maxCloseButtonWidth - 6;
                        _closeRect = RectangleF.FromSides(Width - maxCloseButtonWidth, 0, Width, Height);
                    }
                }

                if (ShowGearButton && isDockedOnSide == false)
                {
                    var gearButtonSize = Drawing.GearButtonSize;
                    var maxGearButtonWidth = gearButtonSize.Width + Drawing.ButtonOuterPad + Drawing.ButtonInnerPad;
                    // The horizontal gear is added only when it fits beside the close button and
                    // all tabs at full width end before it, so a strip whose tabs overflow shows
                    // no gear.
                    if (Width - closeButtonWidth >= maxGearButtonWidth && (Items.Count < 1 || tabButtonPositionWidth <= (Width - closeButtonWidth - maxGearButtonWidth)))
                    {
                        gearButtonWidth = maxGearButtonWidth;
                        _gearRect = RectangleF.FromSides(Width - closeButtonWidth - gearButtonWidth, 0, Width - closeButtonWidth, Height);
                    }
                }

                _chevronRect = RectangleF.Empty;
                // The end of the space available to tabs: the bottom of a side strip, or the start
                // of the gear and close buttons.
                var chevronPosition = isDockedOnSide ? Height : Width - gearButtonWidth - closeButtonWidth;
                if (isDockedOnSide == false)
                {
                    // A chevron is reserved only when the full-width tabs pass that end and the
                    // chevron itself fits. It may still be removed later if shrinking leaves no
                    // overflow.
                    if (tabButtonPositionWidth > chevronPosition)
                    {
                        var chevronButtonSize = Drawing.ChevronButtonSize;
                        var chevronButtonWidth = chevronButtonSize.Width + padding.Height * 2;
                        if (chevronPosition >= chevronButtonWidth)
                        {
                            _chevronRect = RectangleF.FromSides(chevronPosition - chevronButtonWidth,
                                0, chevronPosition, Height);
                        }
                    }
                }
                else
                {
                    // Side strips lay the tabs out one below another. The first tab whose bottom
                    // passes the strip height puts the chevron across the bottom of the strip.
                    var vGraphicsRectToUse = totalRect;
                    var chevronLocked = false;
                    var index = 0;
                    foreach (var tab in Items)
                    {
                        var requestedStyle = displayStyle;
                        if (requestedStyle == TabControlDisplayStyle.BitmapAndText && tab.Image == null)
                        {
                            requestedStyle = TabControlDisplayStyle.Text;
                        }
                        tab.MakePath(requestedStyle, dockLocation, labelFont, RoundFirstTabLeadingCorner, index, 1, ref vGraphicsRectToUse);
                        if (RectangleFits(isDockedOnSide, ref vGraphicsRectToUse, chevronPosition, Height, 1) == false)
                        {
                            _chevronRect = RectangleF.FromSides(0, Height - Drawing.ChevronButtonSize.Height, Width, Height);
                            break;
                        }
                        OffsetItemRect(isDockedOnSide, ref vGraphicsRectToUse);
                        index++;
                    }
                }

                var addPanelSize = 0f;
                var tabWidthWithoutTabsAndButtons = chevronPosition;
                // The far limit for tab placement: the chevron's left edge (or top on a side
                // strip) when there is a chevron, otherwise the button boundary.
                var chevronRectLeft = _chevronRect.IsEmpty ? tabWidthWithoutTabsAndButtons : (isDockedOnSide ? _chevronRect.Top : _chevronRect.Left);
                var useBitmap = new bool[Items.Count];
                // Walks back from the last tab, marking each non-selected tab that would get
                // narrower as icon-only and subtracting the saving, until the total fits. Example:
                // full widths 80, 90, 100, icon widths 30 each, start 10, limit 200, tab 0
                // selected. The total 280 drops to 210 at tab 2 and to 150 at tab 1, so tab 0
                // keeps its text.
                if (!isDockedOnSide && bitmapSizes != null && displayStyle != TabControlDisplayStyle.Text && Items.Count > 0)
                {
                    var runningTotal = tabButtonPositionWidth;
                    for (var i = Items.Count - 1; i >= 0; i--)
                    {
                        if (i != selectedItemPosition && normalSizes[i] > bitmapSizes[i])
                        {
                            useBitmap[i] = true;
                            runningTotal -= (normalSizes[i] - bitmapSizes[i]);
                        }
                        if (runningTotal <= chevronRectLeft)
                        {
                            break;
                        }
                    }
                    // The selected tab is shrunk only when shrinking all the others was still not
                    // enough.
                    if (runningTotal > chevronRectLeft && selectedItemPosition >= 0 && normalSizes[selectedItemPosition] > bitmapSizes[selectedItemPosition])
                    {
                        useBitmap[selectedItemPosition] = true;
                    }
                }

                // Placement pass. Each tab's final path is built at the running rectangle, and Gap
                // is cleared first so it is set only when the selected tab is placed.
                var vGraphicsRect = totalRect;
                var position = -1;

                Gap = Point.Empty;


                for (var i = 0; i < Items.Count; i++)
                {
                    var tab = Items[i];

                    // Tabs marked in the shrinking step get an icon-only path, with a 16x16 icon
                    // for tabs that would show text or have no image.
                    if (!isDockedOnSide && useBitmap[i] && displayStyle != TabControlDisplayStyle.Text)
                    {
                        if (displayStyle == TabControlDisplayStyle.Text || tab.Image == null)
                        {
                            // don't pre-measure layout with the layout logic used on display with only the reduced size icons,
                            // which uses smaller 16x16 size.
                            if (ImageSize.Width > 16)
                            {
                                tab.OverrideImageSize = new Size(16, 16);
                            }
                        }
                        tab.MakePath(TabControlDisplayStyle.Bitmap, dockLocation, labelFont, RoundFirstTabLeadingCorner, i, 1, ref vGraphicsRect);
                        tab.OverrideImageSize = null;
                    }
                    else
                    {
                        tab.MakePath(displayStyle, dockLocation, labelFont, RoundFirstTabLeadingCorner, i, 1, ref vGraphicsRect);
                    }
                    if (tab == selectedItem)
                    {
                        position = i;
                        // The span of the selected tab along the strip, passed on to Separator. A
                        // horizontal span is widened by InnerArcRadius on both ends, except that
                        // the first tab is not widened on the left.
                        Gap = isDockedOnSide
                            ? new PointF(vGraphicsRect.Top, vGraphicsRect.Bottom)
                            : new PointF(vGraphicsRect.Left - (i < 1 ? 0 : BaseTabControlItem.InnerArcRadius),
                                vGraphicsRect.Right + BaseTabControlItem.InnerArcRadius);
                    }

                    // Overflow handling starts at the first tab that does not fit before the
                    // chevron or the strip end.
                    if (!RectangleFits(isDockedOnSide, ref vGraphicsRect, chevronRectLeft, Height, 1))
                    {
                        // If the selected tab was already placed, this tab is skipped without
                        // moving the layout rectangle forward.
                        if (position >= 0 && position != i)
                        {
                            continue;
                        }

                        // If the selected tab has not been reached yet, it is looked for further
                        // along the list so it can take this slot.
                        if (position < 0)
                        {
                            for (var j = i + 1; position < 0 && j < Items.Count; j++)
                            {
                                if (Items[j] == selectedItem)
                                {
                                    position = j;
                                }
                            }
                        }

                        if (position >= 0)
                        {
                            var selectedTab = Items[position];
                            // The selected tab is rebuilt at the current slot in the style chosen
                            // for it. It is then reduced step by step (a 16x16 icon, then plain
                            // icon-only) for as long as it is still wider than the whole tab area.
                            if (position >= i)
                            {
                                var use = displayStyle;
                                System.Nullable<Size> overrideImageSize = null;
                                if (!isDockedOnSide && useBitmap[position] && displayStyle != TabControlDisplayStyle.Text)
                                {
                                    use = TabControlDisplayStyle.Bitmap;
                                    if (displayStyle == TabControlDisplayStyle.Text || selectedTab.Image == null)
                                    {
                                        // don't pre-measure layout with the layout logic used on display with only the reduced size icons,
                                        // which uses smaller 16x16 size.
                                        if (ImageSize.Width > 16)
                                        {
                                            overrideImageSize = new Size(16, 16);
                                        }
                                    }
                                }
                                if (overrideImageSize != null)
                                {
                                    selectedTab.OverrideImageSize = overrideImageSize;
                                }
                                selectedTab.MakePath(use, dockLocation, labelFont, RoundFirstTabLeadingCorner, i, 1, ref vGraphicsRect);
                                selectedTab.OverrideImageSize = null;
                                var selectedSize = vGraphicsRect.Size;

                                if (!isDockedOnSide && use != TabControlDisplayStyle.Text && selectedSize.Width > chevronRectLeft - totalRect.Left && displayStyle != TabControlDisplayStyle.Text)
                                {
                                    var remainingWidth = chevronRectLeft - totalRect.Left;
                                    var tryVGraphicsRect = vGraphicsRect;
                                    // Try using the small sizes on the selected tab to get as much of it visible as possible
                                    if (displayStyle == TabControlDisplayStyle.Text || selectedTab.Image == null)
                                    {
                                        // don't pre-measure layout with the layout logic used on display with only the reduced size icons,
                                        // which uses smaller 16x16 size.
                                        if (ImageSize.Width > 16)
                                        {
                                            selectedTab.OverrideImageSize = new Size(16, 16);
                                            selectedTab.MakePath(TabControlDisplayStyle.Bitmap, dockLocation, labelFont, RoundFirstTabLeadingCorner, i, 1, ref tryVGraphicsRect);
                                            selectedTab.OverrideImageSize = null;
                                            if (tryVGraphicsRect.Width <= remainingWidth)
                                            {
                                                vGraphicsRect = tryVGraphicsRect;
                                                selectedSize = tryVGraphicsRect.Size;
                                                use = TabControlDisplayStyle.Bitmap;
                                                overrideImageSize = new Size(16, 16);
                                            }
                                        }
                                    }
                                    if (use != TabControlDisplayStyle.Text)
                                    {
                                        tryVGraphicsRect = vGraphicsRect;
                                        selectedTab.MakePath(TabControlDisplayStyle.Bitmap, dockLocation, labelFont, RoundFirstTabLeadingCorner, i, 1, ref tryVGraphicsRect);
                                        if (tryVGraphicsRect.Width <= remainingWidth)
                                        {
                                            vGraphicsRect = tryVGraphicsRect;
                                            selectedSize = tryVGraphicsRect.Size;
                                            use = TabControlDisplayStyle.Bitmap;
                                        }
                                    }
                                }
                                // A selected tab that still does not fit the whole tab area
                                // becomes overflow too, and Gap is cleared.
                                if (!isDockedOnSide && selectedSize.Width > chevronRectLeft - totalRect.Left)
                                {
                                    selectedTab.Path = null;
                                    ChevronItems.Add(selectedTab);
                                    Gap = Point.Empty;
                                    continue;
                                }


                                // Do we have space for that size?
                                // If the tab is still showing the larger icon, and reduced size icon can make it fit,
                                // then switch to the smaller icon size.

                                RectangleF oldSize = vGraphicsRect;
                                // The selected tab is moved so it ends right at the chevron, or at
                                // its top on a side strip, but is never placed before the start of
                                // the tab area. The path is rebuilt only when the rectangle
                                // actually moved.
                                if (isDockedOnSide)
                                {
                                    vGraphicsRect = new RectangleF(new PointF(vGraphicsRect.Left, _chevronRect.Top - selectedSize.Height),
                                        selectedSize);
                                    if (vGraphicsRect.Top < totalRect.Top)
                                    {
                                        vGraphicsRect = new RectangleF(new PointF(vGraphicsRect.Left, totalRect.Top),
                                            selectedSize);
                                    }
                                }
                                else
                                {
                                    vGraphicsRect = new RectangleF(new PointF(_chevronRect.Left - selectedSize.Width, vGraphicsRect.Top), selectedSize);
                                    if (vGraphicsRect.Left < totalRect.Left)
                                    {
                                        vGraphicsRect = new RectangleF(new PointF(totalRect.Left, vGraphicsRect.Top),
                                            selectedSize);
                                    }
                                }

                                if (oldSize != vGraphicsRect)
                                {
                                    selectedTab.OverrideImageSize = overrideImageSize;
                                    selectedTab.MakePath(use, dockLocation, labelFont, RoundFirstTabLeadingCorner, i,
                                        1, ref vGraphicsRect);
                                    selectedTab.OverrideImageSize = null;
                                }
                                // Gap is recomputed for the moved position.
                                Gap = isDockedOnSide
                                    ? new PointF(vGraphicsRect.Top, vGraphicsRect.Bottom)
                                    : new PointF(vGraphicsRect.Left - (i < 1 ? 0 : BaseTabControlItem.InnerArcRadius),
                                        vGraphicsRect.Right + BaseTabControlItem.InnerArcRadius);

                                // Limits used to remove earlier tabs that the moved selected tab
                                // now covers: its left edge on horizontal strips, or its top on
                                // side strips.
                                var chevronPos = isDockedOnSide ? Width : vGraphicsRect.Left;
                                var tabArea = isDockedOnSide ? vGraphicsRect.Top : Height;
                                // Clear path for selected items that are too wide to fit in the available space
                                // on the top (ForceVerticalToTop) instead of displaying an incomplete shape.
                                {
                                    // Walks back from this slot, skipping the selected tab,
                                    // collecting tabs that no longer fit until one does. Reversing
                                    // the list keeps the chevron menu in display order.
                                    var list = new List<int>();
                                    for (var j = i; j >= 0; j--)
                                    {
                                        if (j == position)
                                        {
                                            continue;
                                        }

                                        var itemBounds = Items[j].Bounds;

                                        if (RectangleFits(isDockedOnSide, ref itemBounds, chevronPos, tabArea, 1))
                                        {
                                            break;
                                        }

                                        list.Add(j);
                                    }
                                    list.Reverse();
                                    foreach (var tabNext in list)
                                    {
                                        Items[tabNext].Path = null;
                                        ChevronItems.Add(Items[tabNext]);
                                    }
                                }


                                // Every remaining tab after this slot, except the selected one,
                                // becomes overflow, and placement ends.
                                i++;

                                while (i < Items.Count)
                                {
                                    if (i != position)
                                    {
                                        var overflow = Items[i];

                                        overflow.Path = null;
                                        ChevronItems.Add(overflow);
                                    }

                                    i++;
                                }
                                break;
                            }
                        }
                    }

                    // Advances the running rectangle past the tab just placed.
                    OffsetItemRect(isDockedOnSide, ref vGraphicsRect);
                }

                // Shrinking or rearranging may leave nothing in overflow even though a chevron was
                // reserved earlier.
                if (ChevronItems.Count < 1)
                {
                    // need to hide button
                    _chevronRect = RectangleF.Empty;
                }

                _addPanelRect = RectangleF.Empty;

                // Docked strips get an add-panel button right after the last laid-out tab. The
                // scan stops at the first item without a path.
                if (IsDocked)
                {
                    vGraphicsRect = RectangleF.Empty;
                    foreach (var tab in Items)
                    {
                        if (tab.Path == null)
                            break;
                        vGraphicsRect = tab.Bounds;
                    }

                    if (!vGraphicsRect.IsEmpty)
                    {
                        // Draw plus symbol at end of last tab item
                        var outterWidth = (isDockedOnSide ? Width : Height) - padding.Height * 2;
                        // The button is square-ish: the strip thickness minus twice the vertical
                        // padding, plus twice the horizontal padding. For example, thickness 28
                        // with padding (6, 3) gives 22 + 12 = 34. It is added only if it ends
                        // before the chevron or the gear and close buttons.
                        var width = padding.Width * 2 + outterWidth;
                        var height = padding.Width * 2 + outterWidth;

                        if (isDockedOnSide)
                        {
                            var r = vGraphicsRect.Bottom;
                            var chevron = _chevronRect.IsEmpty ? Height : _chevronRect.Top;
                            if (r + height <= chevron)
                            {
                                _addPanelRect = RectangleF.FromSides(0, r, Width, r + height);
                            }
                        }
                        else
                        {
                            var r = vGraphicsRect.Right;
                            var chevron = _chevronRect.IsEmpty ? Width - gearButtonWidth - closeButtonWidth : _chevronRect.Left;
                            if (r + width <= chevron)
                            {
                                _addPanelRect = RectangleF.FromSides(r, 0, r + width, Height);
                            }
                        }
                    }
                }

                MoveRect = RectangleF.Empty;
                // A floating strip that supports moving gets a drag area covering the space after
                // the last laid-out tab. On a horizontal strip this happens only when more than 4
                // units remain before the buttons.
                if (SupportsMoveRect && IsFloating)
                {
                    vGraphicsRect = RectangleF.Empty;
                    foreach (var tab in Items)
                    {
                        if (tab.Path == null)
                            break;
                        vGraphicsRect = tab.Bounds;
                    }

                    if (isDockedOnSide && vGraphicsRect.Bottom < Height - 4)
                    {
                        MoveRect = RectangleF.FromSides(0, vGraphicsRect.Top, Width, Height);
                    }
                    else if (isDockedOnSide == false && vGraphicsRect.Right < (Width - gearButtonWidth - closeButtonWidth - 4))
                    {
                        var chevron = _chevronRect.IsEmpty ? Width - gearButtonWidth - closeButtonWidth : _chevronRect.Left;
                        MoveRect = RectangleF.FromSides(vGraphicsRect.Right, 0, chevron, Height);
                    }
                }

                // The minimum width is the start rectangle's right edge rounded up, plus the
                // chevron (only when there is more than one item) and the full widths of the gear
                // and close buttons when shown. The event fires only when the value changes.
                if (!isDockedOnSide)
                {
                    var chevronWidth = Items.Count > 1 ? Drawing.ChevronButtonSize.Width + padding.Height * 2 : 0;
                    var gearButtonSize = ShowGearButton ? Drawing.GearButtonSize.Width + Drawing.ButtonOuterPad + Drawing.ButtonInnerPad : 0;
                    var closeButtonSize = ShowCloseButton ? Drawing.CloseButtonSize.Width + Drawing.ButtonInnerPad + Drawing.ButtonOuterPad : 0;
                    var minWidth = (int)Math.Ceiling(totalRect.Right) + chevronWidth + gearButtonSize + closeButtonSize;
                    if (minWidth != MinimumStripWidth)
                    {
                        MinimumStripWidth = minWidth;
                        MinimumStripWidthChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Setting an equal value does nothing. A changed value is also pushed to Separator when
        /// one is attached.
        /// </summary>
        public PointF Gap
        {
            get => _gap;
            protected set
            {
                if (value != _gap)
                {
                    if (Separator != null)
                    {
                        Separator.Gap = value;
                    }
                    _gap = value;
                }
            }
        }
        #endregion

        #region Show Dropdown Menu

        ContextMenu _chevronMenu;

        /// <summary>
        /// Builds a new menu from ChevronItems on every opening and disposes any previous one, and
        /// the Closed handler disposes the menu. Each command carries its tab. Choosing one selects
        /// the tab and calls MakeDirty, because an overflow tab has no Path until a new layout
        /// places it.
        /// </summary>
        protected void DisplayChevronMenu()
        {
            _chevronMenu?.Dispose();
            _chevronMenu = new ContextMenu();
            _chevronMenu.Closed += (s, e) =>
            {
                _chevronMenu?.Dispose();
                _chevronMenu = null;
            };

            foreach (var tab in ChevronItems)
            {
                var command = new Command
                {
                    MenuText = tab.Text,
                    Image = tab.Image,
                    CommandParameter = tab
                };

                command.Executed += (s, e) =>
                {
                    if (s is Command sCommand && sCommand.CommandParameter is BaseTabControlItem btci)
                    {
                        SelectedItem = btci;
                        MakeDirty();
                    }
                };

                _chevronMenu.Items.Add(command);
            }

            // The menu opens at the chevron's right edge: at the chevron's top on a side strip, or
            // at the top of a horizontal strip.
            _chevronMenu.Show(this, new Point((int)_chevronRect.Right, IsDockedOnSide ? (int)_chevronRect.Top : 0));
        }

        /// <summary>
        /// The add-panel, gear and close handlers do nothing here. OnMouseDown queues them when
        /// their buttons are pressed.
        /// </summary>
        protected virtual void DisplayAddPanelMenu()
        { }

        protected virtual void DisplayGearMenu()
        { }

        protected virtual void DisplayCloseMenu()
        { }
        #endregion
        #region Public Members
        /// <summary>
        /// Together with floating docking, this decides whether RecalcLayout creates MoveRect.
        /// </summary>
        protected bool SupportsMoveRect { get; }

        /// <summary>
        /// Read under the lock. CalculateTabHeight uses it to return 0 for an empty strip.
        /// </summary>
        public int ItemsCount
        {
            get
            {
                lock (_itemsLock)
                {
                    return Items.Count;
                }
            }
        }

        /// <summary>
        /// Any integer is accepted without range checks. A change raises SelectedItemChanged and
        /// repaints, but does not mark the layout dirty.
        /// </summary>
        public int SelectedItemIndex
        {
            get => _selectedItemIndex;
            set
            {
                if (_selectedItemIndex != value)
                {
                    _selectedItemIndex = value;
                    OnSelectedItemChanged();
                    if (Loaded && Visible)
                    {
                        Invalidate();
                    }
                }
            }
        }

        public event EventHandler SelectedItemChanged;

        protected virtual void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null) SelectedItemChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Out-of-range indices give null. Setting the property goes through IndexOf, so an item
        /// not in the list clears the selection.
        /// </summary>
        public BaseTabControlItem SelectedItem
        {
            get
            {
                lock (_itemsLock)
                {
                    if (_selectedItemIndex >= 0 && _selectedItemIndex < Items.Count)
                    {
                        return Items[_selectedItemIndex];
                    }
                }

                return null;
            }
            set => SelectedItemIndex = IndexOf(value);
        }

        /// <summary>
        /// Read by RecalcLayout. Changing them does not mark the layout dirty.
        /// </summary>
        public bool ShowGearButton { get; set; }
        public bool ShowCloseButton { get; set; }

        /// <summary>
        /// Optional. Receives Gap whenever it changes.
        /// </summary>
        public TabControlSeparator Separator { get; set; }

        /// <summary>
        /// A change resizes the control through CalculateWidthAndHeight, but does not mark the
        /// layout dirty.
        /// </summary>
        public ControlBarDockLocation DockLocation
        {
            get => _dockLocation;
            set
            {
                if (_dockLocation != value)
                {
                    _dockLocation = value;
                    CalculateWidthAndHeight();
                }
            }
        }

        /// <summary>
        /// Every location except Floating counts as docked, including Top, Bottom and
        /// BottomFlipped.
        /// </summary>
        public bool IsDocked =>
            DockLocation != ControlBarDockLocation.Floating;

        public bool IsDockedOnSide =>
            DockLocation == ControlBarDockLocation.Left || DockLocation == ControlBarDockLocation.Right;

        public bool IsFloating =>
            DockLocation == ControlBarDockLocation.Floating;

        /// <summary>
        /// An explicit style wins. Otherwise the style comes from the vertical, floating or
        /// horizontal setting for the current dock location. Assigning a different value marks the
        /// layout dirty.
        /// </summary>
        public TabControlDisplayStyle DisplayStyle
        {
            get
            {
                if (_displayStyle != null)
                {
                    return _displayStyle.Value;
                }

                switch (DockLocation)
                {
                    case ControlBarDockLocation.Left:
                    case ControlBarDockLocation.Right:
                        return TabPanelSettings.VerticalDisplayStyle;
                    case ControlBarDockLocation.Floating:
                        return TabPanelSettings.FloatingDisplayStyle;
                    default:
                        return TabPanelSettings.HorizontalDisplayStyle;
                }
            }
            set
            {
                if (value != _displayStyle)
                {
                    _displayStyle = value;
                    MakeDirty();
                }
            }
        }

        /// <summary>
        /// When false, ForceVerticalToTop is always false, whatever the settings say.
        /// </summary>
        protected bool SupportsForceToTop { get; }
        /// <summary>
        /// It's too complicated to override RotateFlipTypeForTabs so do it in a more thorough way: not just the graphics rect but 
        /// force vertical orientation.
        /// </summary>
        public bool ForceVerticalToTop =>
            SupportsForceToTop ? DockLocation switch
            {
                ControlBarDockLocation.Left => TabPanelSettings.ForceVerticalToTopOnLeft,
                ControlBarDockLocation.Right => TabPanelSettings.ForceVerticalToTop,
                _ => false,
            }
            :
            false;

        /// <summary>
        /// A new Size is built from Drawing.TabIconSize on every read, so layout always sees the
        /// current icon size.
        /// </summary>
        public static Size ImageSize
        {
            get
            {
                var requestedSize = Drawing.TabIconSize;
                return new Size(requestedSize.Width, requestedSize.Height);
            }
        }

        /// <summary>
        /// macOS uses the small font and other platforms use the normal one. Tab heights and text
        /// placement both depend on this choice.
        /// </summary>
        internal static Font LabelFont
        {
            get
            {
                return RunningOnOSX ? Rhino.Resources.EtoFonts.SmallFont : Rhino.Resources.EtoFonts.NormalFont;
            }
        }

        /// <summary>
        /// Zero until a horizontal layout computes it, which is the condition EnsureLayout checks.
        /// </summary>
        public int MinimumStripWidth { get; private set; }

        public event EventHandler MinimumStripWidthChanged;
        #endregion
    }
}
