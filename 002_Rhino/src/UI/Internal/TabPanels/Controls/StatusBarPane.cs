/*
 * A hand-drawn, clickable status bar cell that shows either a text label or, when icon mode is on
 * and an icon resolves from ResourceIdString, an icon with the text moved into the tooltip. Width
 * is recomputed whenever Text or Image changes, following the FixedWidth rule chosen at
 * construction. Painting fills a rounded background in the current state color, then draws the
 * centered icon or the aligned text. Mouse handlers move a ButtonStateColors between Normal,
 * MouseOver and MouseDown, and a primary-button release inside the bounds calls the overridable
 * Toggle. Subclasses supply ResourceIdString, Toggle and UpdateUI, and reach the document through
 * the owning StatusBar.
 */
#pragma warning disable CA1416
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Controls;
using System;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  using Runtime = Rhino.Runtime;
    class StatusBarPane : BaseDrawable
    {
#pragma warning disable format
        /// <summary>
        /// Sentinel values for the constructor's fixedWidth. LogestString sizes the pane once to
        /// the wider of text and alternateText. AutoSizeFixedWidth re-measures the current text on
        /// each change. FitAvailableSpace (zero) leaves Width untouched in CalculateWidth. Any
        /// positive value is a text width to which TotalHorizontalPadding is added.
        /// </summary>
        public static int LogestString = -2,
                          AutoSizeFixedWidth = -1,
                          FitAvailableSpace = 0;
#pragma warning restore format

        static bool RunningOnWindows { get; } = Rhino.Runtime.HostUtils.RunningOnWindows;

        /// <summary>
        /// HorizontalPadding offsets left- and right-aligned text in OnPaint, and VerticalPadding
        /// is added twice to the measured font height in InitialPaneHeight.
        /// </summary>
        internal static int HorizontalPadding = 3;
        internal static int VerticalPadding = 2;

        public bool IsToggleButton { get; set; } = true;
        private Icon _image;
        private string _text;

        TextAlignment _textAlignment = TextAlignment.Center;

        /// <summary>
        /// Used for text placement only with Left or Right alignment, but it is always part of
        /// TotalHorizontalPadding and therefore of every computed width.
        /// </summary>
        int _textMargin = 8;

        public StatusBarPane(StatusBar statusBar, string text, int fixedWidth, string alternateText = null) : base(false)
        {
            StatusBar = statusBar;

            State = new ButtonStateColors(this, true);

            // Height has to be set before any icon loads, because ImageSize is derived from
            // Height.
            Height = InitialPaneHeight;

            // This runs while _text is still null, so a successful icon load moves nothing useful
            // into ToolTip; the real text is placed by the branch below.
            LoadIfIconModeIsSet();

            if (fixedWidth == LogestString)
            {
                // Both strings are measured with the bold font and padding, and the image width is
                // included if an icon already loaded. For example, 52.3 and 60.1 give 61, stored
                // as Width and FixedWidth. FixedWidth is then positive, so later width passes take
                // the positive branch.
                Width = FixedWidth = (int)Math.Ceiling(Math.Max(CalculateWidth(text), CalculateWidth(alternateText)));
            }
            else
            {
                FixedWidth = fixedWidth;
            }

            // With no icon the label is shown as text; with an icon, the label only appears as a
            // tooltip.
            if (!TabPanelSettings.UseIconsInStatusBar || Image is null)
            {
                Text = text;
            }
            else
            {
                ToolTip = text;
            }

            RhinoLayout.DisablePanelColorStyling(this, RhinoLayout.DisablePanelColorStylingProperty.All);
            // A final width pass, run after Text and Image have their settled values.
            CalculateWidth();
        }

        /// <summary>
        /// Returns the initial height of the panes. On Mac a larger minimum height is used
        /// to get well aligned text
        /// </summary>
        internal static int InitialPaneHeight
        {
            get
            {
                // The sample mixes tall and descending letters so the measured height covers the
                // full glyph range. For example, a height of 15.2 plus 2×2 padding gives 19.2,
                // rounded up to 20; on macOS it is raised to at least 26.
                var height = (int)Math.Ceiling(ButtonStateColors.GetFont(true).MeasureString("Awjqt").Height + VerticalPadding * 2);

                if (Runtime.HostUtils.RunningOnOSX)
                {
                    height = Math.Max(26, height);
                }

                return height;
            }
        }

        protected override void OnColorsChanged()
        {
            // _image is cleared first so the Image setter's equality check cannot skip the reload.
            // The new icon then triggers a width recalculation and a repaint.
            if (Image is not null)
            {
                _image = null;
                LoadImage();
            }
        }

        protected ButtonStateColors State { get; }
        protected StatusBar StatusBar { get; }
        public RhinoDoc Document => StatusBar.Document;
        public uint DocumentRuntimeSerialNumber => StatusBar.DocumentRuntimeSerialNumber;
        public uint WindowControllerRuntimeSerialNumber => StatusBar.WindowControllerRuntimeSerialNumber;

        /// <summary>
        /// Gets and sets the checked state of the pane.
        /// </summary>
        public bool Pushed
        {
            get { return State.IsChecked; }
            set { State.IsChecked = value; }
        }

        protected virtual void Toggle()
        {
        }

        /// <summary>
        /// If the pane need updating - this method will be seen but should be overridden
        /// </summary>
        public virtual void UpdateUI()
        {
        }

        /// <summary>
        /// Called when the button state changes
        /// </summary>
        /// <param name="pushed">true if the button is pushed, false if it is not pushed</param>
        public virtual void OnPushButton(bool pushed) => Pushed = pushed;

        /// <summary>
        /// If IconCache can find an icon under this ID it will be rendered instead of the value of Text below
        /// </summary>
        public virtual string ResourceIdString => null;

        /// <summary>
        /// Switching icons on tries to load the icon. Switching off restores the text from the
        /// tooltip, but only for panes that define a resource id, since only those could have moved
        /// their text.
        /// </summary>
        internal virtual void UseIconsChaged(bool useIcons)
        {
            if (useIcons)
            {
                LoadIfIconModeIsSet();
            }
            else
            {
                if (!string.IsNullOrEmpty(ResourceIdString))
                {
                    Text = ToolTip;
                    ToolTip = null;
                    Image = null;
                    CalculateWidth();
                    Invalidate();
                }
            }
        }

        public void ToggleCheckState()
        {
            Pushed = !Pushed;
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            UpdateUI();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The rectangle is one pixel smaller than the control so the rounded fill stays inside
            // the drawable area.
            var flags = new RectangleF(0, 0, Width - 1, Height - 1);

            if (IsToggleButton)
            {
                var path = GraphicsPath.GetRoundRect(flags, 2);
                using (path)
                {
                    if (IsToggleButton)
                    {
                        e.Graphics.FillPath(State.BackgroundColor, path);
                    }
                }
            }

            if (string.IsNullOrEmpty(Text))
            {
                if (Image is not null)
                {
                    // The icon is centered on the full control size. For example, Width 60 and
                    // Height 24 give a 22×22 icon at x = 19, y = 1.
                    var iconBounds = new RectangleF(location: new PointF(
                                                            x: flags.Left + (Width - ImageSize.Width) * 0.5f,
                                                            y: flags.Top + (Height - ImageSize.Height) * 0.5f),
                                                    size: ImageSize);

                    e.Graphics.DrawImage(Image, iconBounds);
                }
            }
            else
            {
                // The font depends on the current button state, so the text is measured with the
                // same font it is drawn with.
                var font = ButtonStateColors.GetFont(State.State);
                var stringSize = font.MeasureString(Text);

                // Center the text horizontally
                float stringX = flags.Left + (flags.Width - stringSize.Width) * 0.5f;

                // Handle left or right alignment
                if (TextAlignment == TextAlignment.Left)
                {
                    // Left alignment ignores the measured width. With the defaults and no Padding,
                    // x = 8 + 3 + 0 = 11.
                    stringX = TextMargin + HorizontalPadding + Padding.Left;
                }
                else if (TextAlignment == TextAlignment.Right)
                {
                    // Right alignment subtracts the text width rounded up. For example, Right 59,
                    // padding 3, margin 8 and width 30.4 (→31) give x = 17.
                    stringX = flags.Right - HorizontalPadding - TextMargin - Padding.Right - (int)Math.Ceiling(stringSize.Width);
                }

                // Center text vertically
                float stringY = flags.Top + (flags.Height - stringSize.Height) * 0.5f;

                //From windows, round stringY to produce a crisper rendering
                if (RunningOnWindows)
                {
                    // Truncation snaps the baseline to a whole pixel.
                    stringY = (int)stringY;
                }

                var textColor = State.TextColor;
                e.Graphics.DrawText(font, textColor, stringX, stringY, Text);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hover feedback only applies to toggle-style panes that are enabled.
            if (IsToggleButton && !State.IsDisabled)
            {
                // Toggle to "MouseOver" state
                State.ChangeState(ButtonStateColors.ButtonState.MouseOver, ButtonStateColors.ButtonState.Normal, true);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsToggleButton && !State.IsDisabled)
            {
                // Toggle back to Normal color state
                State.ChangeState(ButtonStateColors.ButtonState.Normal, ButtonStateColors.ButtonState.MouseOver, true);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the primary button is handled; marking the event handled keeps it from being
            // processed further.
            if (IsToggleButton && !State.IsDisabled && e.Buttons == MouseButtons.Primary)
            {
                e.Handled = true;

                // Toggle to "MouseDown" state
                State.ChangeState(ButtonStateColors.ButtonState.MouseDown, ButtonStateColors.ButtonState.Normal, true);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (IsToggleButton && !State.IsDisabled && e.Buttons == MouseButtons.Primary)
            {
                e.Handled = true;

                // Toggle back to "MouseOver" color state
                State.ChangeState(ButtonStateColors.ButtonState.Normal, ButtonStateColors.ButtonState.MouseDown, true);

                // Toggle fires only if the release happens inside the pane, so dragging off before
                // releasing cancels the click.
                if (RectangleF.FromSides(0, 0, Width, Height).Contains(e.Location))
                {
                    Toggle();
                }

                Invalidate();
            }
        }

        public Icon Image
        {
            get => _image;
            set
            {
                // Reference comparison; assigning the same icon again skips the width pass and the
                // repaint.
                if (value == _image)
                {
                    return;
                }

                _image = value;

                CalculateWidth();
                Invalidate();
            }
        }

        /// <summary>
        /// The icon is a square one pixel smaller than the pane height on each side, so resizing
        /// the height changes the requested icon size.
        /// </summary>
        public Size ImageSize => new Size(Height - 2, Height - 2);

        protected bool LoadImage()
        {
            string id = ResourceIdString;
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            // The lookup may return null. Success is reported through the Image property, whose
            // setter also recalculates the width.
            Image = Assets.Rhino.Eto.Icons.TryGet(id, ImageSize);
            return Image is not null;
        }


        /// <summary>
        /// Returns true only when icon mode is on and an icon was found; in that case the current
        /// text becomes the tooltip.
        /// </summary>
        protected virtual bool LoadIfIconModeIsSet()
        {
            if (!TabPanelSettings.UseIconsInStatusBar)
            {
                return false;
            }

            if (!LoadImage())
            {
                return false;
            }

            // An image was found, so show the text as tooltip only
            ToolTip = Text;
            Text = null;
            return true;
        }

        public string Text
        {
            get => _text;
            set
            {
                // An ordinal comparison avoids a width pass and a repaint when the text is
                // unchanged.
                if (string.Equals(_text, value, StringComparison.Ordinal))
                {
                    return;
                }

                _text = value;
                CalculateWidth();
                Invalidate();
            }
        }

        public TextAlignment TextAlignment
        {
            get => _textAlignment;
            set
            {
                if (value == _textAlignment)
                {
                    return;
                }

                _textAlignment = value;
                // Before the control is loaded there is nothing to repaint.
                if (Loaded)
                {
                    Invalidate();
                }
            }
        }


        /// <summary>
        /// A value greater than 0 sets an explicit width of the pane (in pixels) excluding the Padding and TextMargin
        /// </summary>
        public int FixedWidth { get; }

        protected static int Margin => 8;

        /// <summary>
        /// Example: Margin 8 + no Padding + TextMargin 8 = 16 pixels added to every measured width.
        /// </summary>
        public int TotalHorizontalPadding => Margin + Padding.Horizontal + TextMargin;


        /// <summary>
        /// Calculates the width of the pane
        /// - Sets width to FixedWidth if set
        /// - sets the width if text and image is null in case a UI element needs to add some
        /// - and of course updates it to the width of the string.
        /// </summary>
        public void CalculateWidth()
        {
            // Starting from the current Width means FitAvailableSpace, and any other non-positive
            // value except AutoSizeFixedWidth, keeps whatever size the layout assigned.
            var width = Width;
            if (Image is not null && string.IsNullOrEmpty(_text))
            {
                // An icon-only pane takes this branch before any FixedWidth rule.
                width = ImageSize.Width + TotalHorizontalPadding;
            }
            else if (FixedWidth == AutoSizeFixedWidth)
            {
                width = (int)Math.Round(CalculateWidth(_text));
            }
            else if (FixedWidth > 0)
            {
                width = FixedWidth + TotalHorizontalPadding;
            }

            if (Width != width)
            {
                Width = width;
            }
        }

        /// <summary>
        /// Empty text yields 1 plus the image width, so the pane never measures as zero wide. The
        /// bold font matches the one used in InitialPaneHeight.
        /// </summary>
        public float CalculateWidth(string text)
        {
            int imageWidth = Image is null ? 0 : ImageSize.Width;
            if (string.IsNullOrEmpty(text))
            {
                return 1 + imageWidth;
            }

            var font = ButtonStateColors.GetFont(true);
            return imageWidth + font.MeasureString(text).Width + TotalHorizontalPadding;
        }

        /// <summary>
        /// Gets or sets the margin of the text - only used in case the of the text alignment Left or Right
        /// </summary>
        protected int TextMargin
        {
            get => _textMargin;
            set
            {
                if (value != _textMargin)
                {
                    _textMargin = value;
                    if (Loaded)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the script against this pane's document; without a document, nothing happens.
        /// </summary>
        protected void RunScript(string script, string murString = null)
        {
            RhinoDoc doc = Document;
            if (doc is not null)
            {
                Rhino.RhinoApp.RunScript(doc.RuntimeSerialNumber, script, murString, true);
            }
        }
    }
}
