/*
 * A custom-drawn button that shows the selected hatch item as a pattern swatch and its name,
 * beside a platform-specific dropdown arrow, and opens the shared hatch grid popup on a click or a
 * trigger key. The mouse, key and focus handlers only set the hover, pressed and focused flags and
 * call Invalidate, and OnPaint reads those flags to choose its fill and border colors. OnPaint
 * must call DrawPlatformArrow before it lays out the text, because that call stores the arrow's
 * left edge, which bounds the text region. A popup accept and RequestExternalSelection both end in
 * SetSelected, and each raises OnSelectedHatchItemChanged only when the item reference actually
 * changes; hover previews and cancels are forwarded as separate events.
 */
using HostUtils = Rhino.Runtime.HostUtils;
#pragma warning disable 1591

#pragma warning restore 1591

using System;
using Rhino.DocObjects;
using Rhino.UI.ViewModels;

namespace Rhino.UI.DialogPanels
{
    /// <summary>
    /// Dropdown control for hatch item selection.
    /// </summary>
    class HatchDropDownControl : Eto.Forms.Drawable
    {
        /// <summary>
        /// X coordinate just left of the drawn arrow. DrawPlatformArrow writes it during each paint
        /// and OnPaint reads it right after to cap the text width; it is 0 before the first paint,
        /// and OnPaint then falls back to contentRect.Left + 8.
        /// </summary>
        float m_offset_from_right;
        bool m_is_hover;
        bool m_is_pressed;
        bool m_is_focused;
        /// <summary>
        /// The selected item and its cached display name stay in step only through SetSelected, so
        /// change them by calling it rather than by assigning the fields.
        /// </summary>
        HatchItem m_selected_item;
        string m_text;

        /// <summary>
        /// Document where hatch items are located.
        /// </summary>
        public Rhino.RhinoDoc Document { get; private set; }

        /// <summary>
        /// Indicates whether the None button is displayed in the popup control.
        /// </summary>
        public bool ShowNoneButton { get; set; }

        /// <summary>
        /// Padding for the text displayed on the button.
        /// </summary>
        public Eto.Drawing.Padding ContentPadding { get; set; } = new Eto.Drawing.Padding(0, 0, 6, 0);

        /// <summary>
        /// Corner radius for the button.
        /// </summary>
        public int CornerRadius { get; set; } = 6;

        /// <summary>
        /// Wires every interaction handler once. The control is made focusable so the key handler
        /// can open the popup, and external selection requests are routed back into
        /// ApplyExternalSelection through the control's own event.
        /// </summary>
        public HatchDropDownControl(Rhino.RhinoDoc document, bool showNoneButton = false)
        {
            Document = document;
            ShowNoneButton = showNoneButton;
            CanFocus = true;

            // Initial size only; painting lays out from the current Width and Height, so a parent
            // layout can resize the control.
            Size = new Eto.Drawing.Size(100, 50);

            // Event hooks
            MouseEnter += OnMouseEnterInternal;
            MouseLeave += OnMouseLeaveInternal;
            MouseDown += OnMouseDownInternal;
            MouseUp += OnMouseUpInternal;
            MouseMove += OnMouseMoveInternal;
            KeyDown += OnKeyDownInternal;
            GotFocus += OnGotFocusInternal;
            LostFocus += OnLostFocusInternal;

            // Handlers that callers add to OnExternalSelectionRequested run alongside this one, so
            // a request both notifies them and applies the selection here.
            OnExternalSelectionRequested += (_, item) => ApplyExternalSelection(item);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Subscribed on load and removed on unload so the static ThemeSettings event holds no
            // reference to a control that is no longer shown.
            ThemeSettings.ThemeChanged += OnThemeChanged;
        }

        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);
            ThemeSettings.ThemeChanged -= OnThemeChanged;
        }

        public HatchItem SelectedHatchItem => m_selected_item;
        public void SetSelected(HatchItem item)
        {
            // Reference comparison: an equal but distinct HatchItem instance still counts as a
            // change and triggers a repaint.
            if (ReferenceEquals(m_selected_item, item))
                return;

            m_selected_item = item;
            // Null clears both the selection and the text, and the swatch then shows only its
            // background.
            m_text = item?.Name ?? string.Empty;
            Invalidate();
        }

        public event EventHandler OnSelectedHatchItemChanged;
        public event EventHandler<Rhino.DocObjects.HatchPattern> OnHatchPatternHovered;
        public event EventHandler<HatchItem> OnExternalSelectionRequested;
        public event EventHandler OnPopupCancelled;

        /// <summary>
        /// Requests that the control apply the selection coming from an external UI (e.g. another popup at higher level).
        /// This will route the request through this control so it is treated like a user selection and raises events as needed.
        /// </summary>
        public void RequestExternalSelection(HatchItem item)
        {
            // Does not change the selection itself; the handler added in the constructor does that
            // through ApplyExternalSelection.
            OnExternalSelectionRequested?.Invoke(this, item);
        }

        /// <summary>
        /// Applies a selection pushed from an external source (e.g. parent popup) and raises change events when needed.
        /// This can be called by parent code to synchronize UI state.
        /// </summary>
        public void ApplyExternalSelection(HatchItem item)
        {
            // Unlike SetSelected, this ignores null, so an external source cannot clear the
            // selection.
            if (item == null) return;

            // Compared before SetSelected runs, because afterward the field already holds the new
            // item and the change could no longer be detected.
            bool changed = !ReferenceEquals(m_selected_item, item);
            SetSelected(item);

            if (changed)
            {
                OnSelectedHatchItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(Eto.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            var graphics = e.Graphics;
            graphics.AntiAlias = true;

            // Colors used for the border and to match the popup overall tone
            var bounds = new Eto.Drawing.RectangleF(0, 0, Width, Height);

            // Content rectangle inset by 1px so we can draw a crisp 1px border
            var contentRect = new Eto.Drawing.RectangleF(
                bounds.X + 1f,
                bounds.Y + 1f,
                Math.Max(0f, bounds.Width - 2f),
                Math.Max(0f, bounds.Height - 2f)
            );

            // Idle fill. Hover and then pressed override it, so the pressed colors win when both
            // flags are set.
            var fillColor = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor((Rhino.ApplicationSettings.PaintColor)20).ToEto();
            var borderColor = ThemeSettings.Frame.Edge;

            if (m_is_hover)
            {
                fillColor = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.MouseOverControlEnd).ToEto();
                borderColor = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.PressedEnd).ToEto();
            }
            // Checked after hover so the pressed colors take precedence while the button is held
            // down.
            if (m_is_pressed)
            {
                fillColor = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.PressedEnd).ToEto();
                borderColor = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.HotBorder).ToEto();
            }

            // Draw filled background first
            graphics.FillRectangle(fillColor, contentRect);

            // Draw border on top (1px wide)
            using (var borderPen = new Eto.Drawing.Pen(borderColor, 1f))
            {
                graphics.DrawRectangle(borderPen, contentRect);
            }

            // Must run before the text layout below, because it updates m_offset_from_right for
            // this paint.
            DrawPlatformArrow(graphics, bounds, contentRect);

            // Compute content region to the left of the arrow
            float maxContentRight = Math.Max(contentRect.Left + 8, m_offset_from_right);
            // Spans from the left padding to the arrow offset. For a 100x50 control on Windows,
            // contentRect.Right is 99, the arrow centre is 87, its left edge is 84.5 and the
            // offset is 79.5, so the region runs from x=1 with a width of 78.5 and a height of 48.
            var textRegionRect = new Eto.Drawing.RectangleF(
                contentRect.Left + ContentPadding.Left,
                contentRect.Top + ContentPadding.Top,
                Math.Max(0, maxContentRight - contentRect.Left - ContentPadding.Left),
                Math.Max(0, contentRect.Height - ContentPadding.Vertical)
            );

            // Keyboard focus: dashed inner outline
            if (m_is_focused)
            {
                // Inset 3px from the content rect so the dashed outline stays clear of the 1px
                // frame.
                var focusRect = new Eto.Drawing.RectangleF(contentRect.X + 3, contentRect.Y + 3, Math.Max(0, contentRect.Width - 6), Math.Max(0, contentRect.Height - 6));
                using (var dashedPen = new Eto.Drawing.Pen(borderColor, 1f))
                {
                    dashedPen.DashStyle = Eto.Drawing.DashStyles.Dash;
                    graphics.DrawRectangle(dashedPen, focusRect);
                }
            }

            // Layout: square swatch at left, then text
            int swatchX = (int)Math.Round(textRegionRect.Left);
            // Center the swatch vertically regardless of current drawable height
            int swatchY = (int)Math.Round(textRegionRect.Top);
            int swatchSizeCandidate = (int)Math.Round(textRegionRect.Height);
            int swatchTotalSize = Math.Max(0, swatchSizeCandidate);
            // The swatch is square, as tall as the text region but capped at 48px. For example, a
            // 60px-tall region gives a 48px swatch moved down (60-48)/2 = 6px.
            int swatchSize = Math.Min(48, swatchTotalSize);
            swatchY = swatchY + Math.Max(0, (swatchTotalSize - swatchSize) / 2);
            var swatchRect = new Eto.Drawing.RectangleF(
                swatchX,
                swatchY,
                swatchSize,
                swatchSize
            );

            // Draw hatch preview if available; fallback to solid colors
            DrawHatchPatternIntoRect(graphics, m_selected_item, swatchRect);

            // Border for swatch
            using (var swatchBorderPen = new Eto.Drawing.Pen(Enabled ? ThemeSettings.Content.Button.Enabled.Text : ThemeSettings.Content.List.Disabled.Text, 1f))
            {
                graphics.DrawRectangle(swatchBorderPen, swatchRect);
            }

        // Draw text after swatch with visible padding
        if (!string.IsNullOrEmpty(m_text))
        {
            // The text starts 10px right of the swatch and ends at the arrow offset minus the
            // right padding. With the Windows numbers above, a 48px swatch at x=1 gives textX = 59
            // and a width of 79.5-6-59 = 14.5px, so longer names are cut with a character
            // ellipsis.
            float textX = (int)Math.Round(swatchRect.Right) + 10; // Tiny bit more padding to the right of swatch
            float textY = textRegionRect.Top + 1;
            float textRegionHeight = Math.Max(0, textRegionRect.Height - 2);
            float maxTextWidth = Math.Max(0, maxContentRight - ContentPadding.Right - textX);

            var fontToUse = Fonts.NormalFont.ToEto();
            using (var textBrush = new Eto.Drawing.SolidBrush(Enabled ? ThemeSettings.Content.List.Enabled.Text : ThemeSettings.Content.List.Disabled.Text))
            using (var ft = new Eto.Drawing.FormattedText())
            {
                ft.Font = fontToUse;
                ft.Trimming = Eto.Drawing.FormattedTextTrimming.CharacterEllipsis;
                ft.MaximumWidth = maxTextWidth;
                ft.MaximumHeight = textRegionHeight;
                ft.ForegroundBrush = textBrush;
                ft.Text = m_text;

                // Vertically center the text within the available content height
                var measured = ft.Measure();
                // Half the leftover height is added to textY; for example, a 46px region and
                // 16px-high text give an offset of 15px.
                float centeredTextY = textY + (textRegionHeight - measured.Height) * 0.5f;

                graphics.DrawText(ft, new Eto.Drawing.PointF(textX, centeredTextY));
                }
            }
        }

        /// <summary>
        /// Paints the item's swatch: first the background, then a line preview, a solid fill or
        /// just an outline, and then an optional space-type glyph. It looks the pattern up again by
        /// name in Document on every call and writes the found pattern back into item.HatchPattern,
        /// so painting also refreshes the item.
        /// </summary>
        void DrawHatchPatternIntoRect(Eto.Drawing.Graphics g, HatchItem item, Eto.Drawing.RectangleF rect)
        {
            // Background
            g.FillRectangle(ThemeSettings.Content.Button.Enabled.Background, rect);

            if (item == null)
            {
                // nothing to draw
                return;
            }

            // Items without a pattern keep only the background.
            if (item.HatchPattern == null)
                return;

            // Look up the pattern by name in the document; if it is found and valid, update the item's HatchPattern.
            Rhino.DocObjects.HatchPattern patt = null;
            bool is_patt_valid = false;
            Rhino.DocObjects.HatchPatternFillType pattFillType = Rhino.DocObjects.HatchPatternFillType.Lines;
            bool alwaysModelDistances = false;
            // These defaults stay in place if the lookup fails or throws: invalid, Lines fill,
            // layout distances and an unset index.
            int patt_index = Rhino.RhinoMath.UnsetIntIndex;

            try
            {
                patt = item.HatchPattern;
                // Refresh, since we might have begun editing the hatch, changed it, cancelled, and the previous handle is now dud
                patt = Document?.HatchPatterns.FindName(patt.Name);

                // A null Document makes patt null, so the swatch is treated as invalid.
                is_patt_valid = patt != null && patt.IsValid;
                if (is_patt_valid)
                {
                    // Update the item with the pattern found by name
                    item.HatchPattern = patt;
                    pattFillType = patt.FillType;
                    alwaysModelDistances = patt.AlwaysModelDistances;
                    patt_index = patt.Index;
                }
            }
            catch
            {
                // Any exception during the lookup is caught and handled as an invalid pattern, so
                // painting continues.
                patt = null;
                is_patt_valid = false;
            }

            var t_col = ThemeSettings.Content.Button.Enabled.Text;
            // When color outlines are on, the outline color tells model-distance patterns apart
            // from layout-distance ones; otherwise every outline uses the text color.
            var t_layoutSpaceOutlineColor = Rhino.UI.Controls.HatchGrid.DrawColorOutline ? Rhino.UI.Controls.HatchGrid.LayoutSpaceOutlineColor : t_col;
            var t_modelSpaceOutlineColor = Rhino.UI.Controls.HatchGrid.DrawColorOutline ? Rhino.UI.Controls.HatchGrid.ModelSpaceOutlineColor : t_col;
            var t_browserBorderColor = t_col;
            var patt_rect = rect;
            if (Rhino.UI.Controls.HatchGrid.DrawColorOutline)
            {
                // Inset by 1px so the colored outline sits inside the swatch border that OnPaint
                // draws.
                patt_rect = new Eto.Drawing.RectangleF(rect.Left + 1, rect.Top + 1, Math.Max(0, rect.Width - 2), Math.Max(0, rect.Height - 2));
                if (is_patt_valid)
                {
                    t_browserBorderColor = alwaysModelDistances ? t_modelSpaceOutlineColor : t_layoutSpaceOutlineColor;
                }
                // An invalid pattern stops here with just the outline, but only when color
                // outlines are on. Otherwise execution falls through, and none of the later
                // branches draw because each one needs a valid pattern.
                if (!is_patt_valid)
                {
                    g.DrawRectangle(t_browserBorderColor, patt_rect);
                    return;
                }
            }

            // Line pattern preview
            if (is_patt_valid && pattFillType == Rhino.DocObjects.HatchPatternFillType.Lines)
            {
                try
                {
                    // Rounded and clamped to at least 1px so CreatePreviewGeometry never receives
                    // a zero size.
                    int w = Math.Max(1, (int)Math.Round(rect.Width));
                    int h = Math.Max(1, (int)Math.Round(rect.Height));
                    // Generate preview lines
                    Geometry.Line[] preview_lines = patt.CreatePreviewGeometry(w, h, 0);

                    using (var pen = new Eto.Drawing.Pen(t_col, 1f))
                    {
                        float x0 = (float)Math.Round(rect.Left);
                        float y0 = (float)Math.Round(rect.Top);

                        for (int i = 0; i < preview_lines.Length; i++)
                        {
                            var ln = preview_lines[i];
                            var p0 = ln.PointAt(0);
                            var p1 = ln.PointAt(1);

                            // Each point is offset from the rect's rounded top-left corner, and Y
                            // is negated to flip it into screen coordinates; for example, a
                            // preview point (10, -5) lands at (x0+10, y0+5).
                            var pp0 = new Eto.Drawing.PointF(
                                x0 + (float)Math.Round(p0.X),
                                y0 + (float)Math.Round(-p0.Y)
                            );
                            var pp1 = new Eto.Drawing.PointF(
                                x0 + (float)Math.Round(p1.X),
                                y0 + (float)Math.Round(-p1.Y)
                            );

                            g.DrawLine(pen, pp0, pp1);
                        }
                    }

                    using (var browserPen = new Eto.Drawing.Pen(t_browserBorderColor, 1f))
                    {
                        g.DrawRectangle(browserPen, patt_rect);
                    }
                }
                catch
                {
                    // If the preview fails, only the outline is drawn and the method returns,
                    // which also skips the overlay glyph.
                    g.DrawRectangle(t_browserBorderColor, patt_rect);
                    return;
                }
            }
            else if (is_patt_valid && pattFillType == Rhino.DocObjects.HatchPatternFillType.Solid)
            {
                // Fills only when the lookup produced an index; the overlay glyph below is drawn
                // for line patterns only, never for solid ones.
                if (patt_index != Rhino.RhinoMath.UnsetIntIndex)
                {
                    using (var brush = new Eto.Drawing.SolidBrush(t_col))
                        g.FillRectangle(brush, rect);
                }
            }

            // Draw space-type overlay glyph in bottom-right
            if (Rhino.UI.Controls.HatchGrid.DrawSpaceOverlayGlyph && is_patt_valid && pattFillType == Rhino.DocObjects.HatchPatternFillType.Lines)
            {
                try
                {
                    // The glyph is a tenth of the larger side but at least 12px, so a 48px swatch
                    // gets 12px. It sits 2px in from the bottom-right corner.
                    int iconSize = Math.Max(12, (int)Math.Round(Math.Max(rect.Width, rect.Height) / 10.0));
                    int iconX = (int)Math.Round(rect.Right) - iconSize - 2;
                    int iconY = (int)Math.Round(rect.Bottom) - iconSize - 2;
                    var icon_layout = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_layoutUnitsSvg, new Eto.Drawing.Size(iconSize, iconSize));
                    var icon_model = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_modelUnitsSvg, new Eto.Drawing.Size(iconSize, iconSize));

                    // The model glyph is used for patterns with AlwaysModelDistances and the
                    // layout glyph otherwise; any exception while drawing is ignored.
                    if (alwaysModelDistances)
                    {
                        g.DrawImage(icon_model, new Eto.Drawing.Point(iconX, iconY));
                    }
                    else
                    {
                        g.DrawImage(icon_layout, new Eto.Drawing.Point(iconX, iconY));

                    }
                }
                catch { /* ignore icon draw failures */ }
            }
        }

        /// <summary>
        /// Attaches hover, accept and cancel handlers to the static grid and popup events, then
        /// toggles the popup. The handlers share previous and last_preview_index through closures,
        /// and accept and cancel each detach all three handlers, so every opening works with its
        /// own set.
        /// </summary>
        void TryOpenPopup()
        {
            // Captured so that a cancel can restore the item that was shown before the popup
            // opened.
            var previous = m_selected_item;

            // Declared before they are assigned so that each lambda can remove the others by
            // reference.
            EventHandler<HatchItem> on_accepted = null;
            EventHandler on_cancelled = null;
            EventHandler<HatchPattern> on_hover = null;

            // Track last previewed pattern index to avoid redundant invalidations
            int last_preview_index = Rhino.RhinoMath.UnsetIntIndex;

            // Forwards each hovered pattern once in a row: hovering index 3 twice raises
            // OnHatchPatternHovered once, and null patterns are ignored.
            on_hover = (_, pattern) =>
            {
                if (pattern == null) return;
                int pidx = pattern.Index;
                if (pidx == last_preview_index) return;
                last_preview_index = pidx;
                OnHatchPatternHovered?.Invoke(this, pattern);
            };

            Rhino.UI.Controls.HatchGrid.OnPatternsHovered += on_hover;

            on_accepted = (_, hatchItem) =>
            {
                HatchGridPopupBorderless.Accepted -= on_accepted;
                HatchGridPopupBorderless.Cancelled -= on_cancelled;
                Rhino.UI.Controls.HatchGrid.OnPatternsHovered -= on_hover;

                last_preview_index = Rhino.RhinoMath.UnsetIntIndex;

                // The handlers are already removed at this point, so an accept with no item still
                // ends the session but leaves the selection unchanged.
                if (hatchItem == null) return;

                bool changed = !ReferenceEquals(m_selected_item, hatchItem);
                SetSelected(hatchItem);
                if (changed)
                {
                    OnSelectedHatchItemChanged?.Invoke(this, EventArgs.Empty);
                }
            };

            on_cancelled = (_, __) =>
            {
                HatchGridPopupBorderless.Accepted -= on_accepted;
                HatchGridPopupBorderless.Cancelled -= on_cancelled;
                Rhino.UI.Controls.HatchGrid.OnPatternsHovered -= on_hover;

                // Restores the earlier item; SetSelected does nothing if it is still the same
                // reference.
                if (previous != null)
                {
                    SetSelected(previous);
                }

                // OnPopupCancelled fires only if at least one hover preview was raised during this
                // session, so listeners can undo that preview.
                bool wasPreviewing = last_preview_index != Rhino.RhinoMath.UnsetIntIndex;
                if (wasPreviewing)
                {
                    OnPopupCancelled?.Invoke(this, EventArgs.Empty);
                }

                last_preview_index = Rhino.RhinoMath.UnsetIntIndex;
            };

            // Subscribed before the toggle so that an accept or cancel raised during TogglePopUp
            // is still handled.
            HatchGridPopupBorderless.Accepted += on_accepted;
            HatchGridPopupBorderless.Cancelled += on_cancelled;

            HatchGridPopupBorderless.TogglePopUp(Document, m_selected_item, this, ShowNoneButton);
        }

        void OnMouseEnterInternal(object sender, Eto.Forms.MouseEventArgs e)
        {
            m_is_hover = true;
            Invalidate();
        }
        void OnMouseLeaveInternal(object sender, Eto.Forms.MouseEventArgs e)
        {
            m_is_hover = false;
            // Leaving also clears pressed, so the pressed colors do not stay on when the button is
            // released outside the control.
            m_is_pressed = false;
            Invalidate();
        }

        void OnMouseDownInternal(object sender, Eto.Forms.MouseEventArgs e)
        {
            // Only the primary button opens the popup, and it opens on press rather than on
            // release.
            if (e.Buttons == Eto.Forms.MouseButtons.Primary)
            {
                m_is_pressed = true;
                // Ensure this button receives keyboard events (arrow keys, space) even if we aren't explicitly focused.
                // This is analogous to bringing a window in front of all others when a window is opened (which causes it to receive keyboard input.)
                Focus();
                Invalidate();
                TryOpenPopup();
            }
        }

        void OnMouseUpInternal(object sender, Eto.Forms.MouseEventArgs e)
        {
            // Any button release clears the pressed look.
            m_is_pressed = false;
            Invalidate();
        }

        void OnMouseMoveInternal(object sender, Eto.Forms.MouseEventArgs e)
        {
            var rect = new Eto.Drawing.RectangleF(0, 0, Width, Height);
            // Dragging out while pressed drops the pressed look, and moving back in does not
            // restore it.
            if (!rect.Contains(e.Location) && m_is_pressed)
            {
                m_is_pressed = false;
                Invalidate();
            }
        }

        void OnKeyDownInternal(object sender, Eto.Forms.KeyEventArgs e)
        {
            if (e.Handled) return;

            // macOS opens the popup on Right or Down; other platforms open it on Space or Right.
            bool runningOsx = Rhino.Runtime.HostUtils.RunningOnOSX;

            var key = e.Key;
            bool popupTriggerKey = runningOsx
                ? (key == Eto.Forms.Keys.Right || key == Eto.Forms.Keys.Down)
                : (key == Eto.Forms.Keys.Space || key == Eto.Forms.Keys.Right);

            if (popupTriggerKey)
            {
                e.Handled = true;
                TryOpenPopup();
                return;
            }

            // Every other key is marked handled, and focus is returned to the main window for
            // Document.
            e.Handled = true;
            RhinoApp.SetFocusToMainWindow(Document);
        }

        void OnGotFocusInternal(object sender, EventArgs e)
        {
            m_is_focused = true;
            Invalidate();
        }

        void OnLostFocusInternal(object sender, EventArgs e)
        {
            m_is_focused = false;
            // Losing focus also clears pressed.
            m_is_pressed = false;
            Invalidate();
        }

        void OnThemeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Draws a down arrow on Windows, an up-down chevron pair on macOS or a default arrow
        /// elsewhere, each centred 12px left of borderRect's right edge and vertically in rect.
        /// Each branch sets m_offset_from_right to 5px left of the glyph, which the caller uses for
        /// its text layout.
        /// </summary>
        void DrawPlatformArrow(Eto.Drawing.Graphics g, Eto.Drawing.RectangleF rect, Eto.Drawing.RectangleF borderRect)
        {
            if (Rhino.Runtime.HostUtils.RunningOnWindows)
            {
                float arrowHeight = 5;
                float arrowWidth = 5;
                float arrowRightMargin = borderRect.Right - 12;

                float arrowLeft = arrowRightMargin - (arrowWidth / 2);
                float arrowRight = arrowRightMargin + (arrowWidth / 2);
                float arrowTop = (rect.Height / 2) - (arrowHeight / 2);
                float arrowBottom = (rect.Height / 2) + (arrowHeight / 2);

                Eto.Drawing.Color arrowColor;
                try { arrowColor = ThemeSettings.Content.List.Enabled.Text; }
                catch { arrowColor = ThemeSettings.Content.List.Enabled.Text; }

                using (var pen = new Eto.Drawing.Pen(arrowColor, 1f))
                {
                    // Both strokes start at the bottom point, raised 2px, and rise to the top
                    // corners, forming a V that is 5px wide.
                    g.DrawLine(pen, arrowRightMargin, arrowBottom - 2, arrowLeft, arrowTop);
                    g.DrawLine(pen, arrowRightMargin, arrowBottom - 2, arrowRight, arrowTop);
                }

                m_offset_from_right = arrowLeft - 5;
                return;
            }

            if (Rhino.Runtime.HostUtils.RunningOnOSX)
            {
                var chevronColor = Rhino.Runtime.HostUtils.RunningInDarkMode
                    ? Eto.Drawing.Color.FromArgb(220, 220, 220, 255)
                    : Eto.Drawing.Color.FromArgb(60, 60, 60, 255);
                // Only the macOS branch changes color when disabled; the Windows and default
                // branches always use the enabled list text color.
                if (!Enabled)
                    chevronColor = Eto.Drawing.Colors.DarkGray;

                float chevronWidth = 7;
                float chevronHeight = 3.5f;
                float chevronThickness = 3.0f;
                float chevronRightMargin = borderRect.Right - 12;

                float chevronLeft = chevronRightMargin - (chevronWidth / 2);
                float chevronRight = chevronRightMargin + (chevronWidth / 2);
                float centerY = rect.Height / 2;

                // The chevrons sit 1.5px above and below the centre and are each 3.5px tall; in a
                // 50px control the upper one spans y=20 to 23.5 and the lower one 26.5 to 30.
                float upperArrowTop = centerY - (chevronThickness / 2) - chevronHeight;
                float upperChevronBottom = centerY - (chevronThickness / 2);
                float lowerChevronTop = centerY + (chevronThickness / 2) + chevronHeight;
                float lowerChevronBottom = centerY + (chevronThickness / 2);

                using (var pen = new Eto.Drawing.Pen(chevronColor, 1.25f))
                {
                    // Upper chevron (pointing up)
                    g.DrawLine(pen, chevronRightMargin, upperArrowTop, chevronLeft, upperChevronBottom);
                    g.DrawLine(pen, chevronRightMargin, upperArrowTop, chevronRight, upperChevronBottom);

                    // Lower chevron (pointing down)
                    g.DrawLine(pen, chevronRightMargin, lowerChevronTop, chevronLeft, lowerChevronBottom);
                    g.DrawLine(pen, chevronRightMargin, lowerChevronTop, chevronRight, lowerChevronBottom);
                }

                m_offset_from_right = chevronLeft - 5;
                return;
            }

            float arrowDefaultHeight = 6;
            float arrowDefaultWidth = 8;
            float arrowDefaultRightMargin = borderRect.Right - 12;

            float arrowDefaultLeft = arrowDefaultRightMargin - (arrowDefaultWidth / 2);
            float arrowDefaultRight = arrowDefaultRightMargin + (arrowDefaultWidth / 2);
            float arrowDefaultTop = (rect.Height / 2) - (arrowDefaultHeight / 2);
            float arrowDefaultBottom = (rect.Height / 2) + (arrowDefaultHeight / 2);

            using (var pen = new Eto.Drawing.Pen(ThemeSettings.Content.List.Enabled.Text, 1f))
            {
                // The default arrow is 8px wide and 6px tall, and both strokes meet at the bottom
                // centre point.
                g.DrawLine(pen, arrowDefaultLeft, arrowDefaultTop, arrowDefaultRightMargin, arrowDefaultBottom);
                g.DrawLine(pen, arrowDefaultRight, arrowDefaultTop, arrowDefaultRightMargin, arrowDefaultBottom);
            }

            m_offset_from_right = arrowDefaultLeft - 5;
        }
    }
}
