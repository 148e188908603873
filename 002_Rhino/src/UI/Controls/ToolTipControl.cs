using System;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.RuiIo;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Controls
{
    // Shows tool tips for the given control, expanded on Eto's ToolTip widget
    internal class ToolTipControl : IDisposable
    {
        // tooltip show timer control
        private static UITimer _showTimer;

        // the tooltip to be shown
        private static ToolTipControl _toolTipToShow;

        // the tooltip shown
        private static ToolTipControl _toolTipShown;

        // tooltip hide timer control
        private static UITimer _hideTimer;

        // old Eto based tool tip
        private class ToolTipForm : Form
        {
            private RectangleF _screenRectangle;

            public ToolTipForm()
            {
                Resizable = false;
                WindowStyle = WindowStyle.None;
                CanFocus = false;
                ShowActivated = false;
                ShowInTaskbar = false;
                Topmost = true;
                AutoSize = true;

                ContentControl = new BasePanel(false)
                {
                    Padding = new Padding(4, 3, 7, 4)
                };
                this.Content = CreateDefaultContentHost();
            }

            public Panel CreateDefaultContentHost()
            {
                return new Panel()
                {
                    // This is a work around due to the fact that EtoStyle borders are drawn inside the outlined part
                    Padding = 1,
                    BackgroundColor = TabPanelColors.EdgeColor,
                    Content = ContentControl
                };
            }

            public Panel ContentControl { get; }

            public void SetContent(Control content)
            {
                ContentControl.Content = content;
                ContentControl.UseRhinoStyle();
            }

            public void Show(RectangleF screenRectangle)
            {
                try
                {
                    _screenRectangle = screenRectangle;
                    UpdateLocation();
                    base.Show();
                }
                // Rhino is crashing out because of this(RH-54294). New tooltips uses different classes, so we don't have a problem. 
                catch (Exception)
                {
                
                }
            }

            // IMPORTANT: locations are based in _screenRectangle
            protected override void OnLoadComplete(EventArgs e)
            {
                base.OnLoadComplete(e);
                // Location is recalculated on load and on show because the size, and so the
                // clamped position, is only known once content is laid out.
                UpdateLocation();
            }

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                UpdateLocation();
            }

            private void UpdateLocation()
            {
                var screen = Screen.FromRectangle(_screenRectangle) ?? Screen.PrimaryScreen;
                
                // we start by putting our window's top left corner on our input boundaries bottom left
                var etoPointF = _screenRectangle.BottomLeft;

                // we adjust the start position to add some vertical padding between us and our source
                etoPointF.Y += 4;

                // shift form to appear above item's rectangle if we go below the bottom of the screen
                if (etoPointF.Y + Height > screen.WorkingArea.Bottom && Height > 0)
                {
                    etoPointF =
                        new PointF(_screenRectangle.Left, _screenRectangle.Top - (Height + 4));
                }

                // Horizontal fix: Move to the left if right boundary is outside desktop area
                // HACK: The width temporarily can show up as a random huge value. as a safety check we'll assume it makes no sense, it's an error and ignore it.
                if (Width > 0 )
                {
                    if (etoPointF.X + Width > screen.WorkingArea.Right)
                    {
                        etoPointF = new PointF(screen.WorkingArea.Right - Width, etoPointF.Y);
                    }
                }

                // Horizontal fix: 
                // Move to the right if left boundary is outside desktop area
                if (etoPointF.X < screen.WorkingArea.Left)
                    etoPointF = new PointF(screen.WorkingArea.Left, etoPointF.Y);

                Location = etoPointF.ToEtoPoint();
            }
        }

        private static ToolTipForm OldTTForm
        {
            get
            {
                if (s_tooltip == null)
                {
                    s_tooltip = new ToolTipForm();
                    s_tooltip.Closed += delegate
                    {
                        // Clears the cached form when it closes so the next access builds a fresh
                        // one instead of reusing a closed window.
                        s_tooltip = null;
                    };
                }
                return s_tooltip;
            }
        }
        private static ToolTipForm s_tooltip;

        private static UI.Internal.TabPanelForms.ToolTipForm NewTTForm
        {
            get
            {
                // The new-style tooltip belongs to a shared UI instance obtained with
                // UInt32.MaxValue as its key.
                UI.Internal.TabPanels.UIInstance.TryGetNewOrExistingInstance(UInt32.MaxValue, out UI.Internal.TabPanels.UIInstance instance);
                return instance.ToolTip;
            }
        }

        private static bool IsFormVisible => TTForm.Loaded && TTForm.Visible;
        /// <summary>
        /// The form is shared, so this control's tip is visible only if it is also the one
        /// currently shown.
        /// </summary>
        public bool IsVisible => TTForm.Visible && ReferenceEquals(_toolTipShown, this);

        /// <summary>
        /// The parent control for which we are showing tool tip
        /// </summary>
        public Control Owner { get; }

        /// <summary>
        /// Function for getting (custom) content for the tooltip
        /// </summary>
        protected Func<ToolTipControl, Control> CreateContent { get; set; }

        public Func<string> LeftToolTip { get; set; }
        public Func<string> RightToolTip { get; set; }
        public bool ShowIcon { get; set; } = true;

        private static Form TTForm
        {
            get
            {
                Form result;

                if (ToolbarSettings.UseNewToolbars)
                {
                    result = NewTTForm;
                } else
                {
                    result = OldTTForm;
                }

                return result;
            }
        }

        private RectangleF? _itemBounds;
        public RectangleF? ItemBounds
        {
            get
            {
                return _itemBounds;
            }
            set
            {
                if (_itemBounds != value)
                {
                    _itemBounds = value;
                    if (IsFormVisible)
                        ShowFormNow();
                }
            }
        }

        public ToolTipControl(Control owner)
        {
            if (null == owner)
                throw new ArgumentNullException(nameof(owner));

            Owner = owner;

            // Content stays null with this constructor; a derived class must set CreateContent
            // before the tip is shown.
            RightToolTip = () => string.Empty;

            owner.MouseMove += OnOwnerMouseMove;
            owner.MouseEnter += OnOwnerMouseEnter;
            owner.MouseLeave += OnOwnerMouseLeave;
            owner.MouseDown += OnOwnerMouseDown;
        }

        public ToolTipControl(Control owner, Func<string> getLeftToolTip, Func<string> getRightToolTip)
        {
            if (null == owner) throw new ArgumentNullException(nameof(owner));

            Owner = owner;

            CreateContent = ttc => ttc.CreateLeftRightMouseContent(getLeftToolTip, getRightToolTip);
            LeftToolTip = getLeftToolTip;
            RightToolTip = getRightToolTip;

            owner.MouseMove += OnOwnerMouseMove;
            owner.MouseEnter += OnOwnerMouseEnter;
            owner.MouseLeave += OnOwnerMouseLeave;
            owner.MouseDown += OnOwnerMouseDown;
        }

        public void Dispose()
        {
            Owner.MouseMove -= OnOwnerMouseMove;
            Owner.MouseEnter -= OnOwnerMouseEnter;
            Owner.MouseLeave -= OnOwnerMouseLeave;
            Owner.MouseDown -= OnOwnerMouseDown;
        }

        private void ShowForm()
        {
            // Tips never start while the application is in the background.
            if (!Application.Instance.IsActive)
                return;

            _toolTipToShow = this;

            _hideTimer?.Stop();
            // When some tip is already up, the new one replaces it at once with no delay, so
            // moving between buttons feels immediate.
            if (IsFormVisible)
            {
                ShowFormNow();
                return;
            }

            if (null == _showTimer)
            {
                _showTimer = new UITimer {Interval = TabPanelSettings.ToolTipDelayInMiliSeconds / 1000.0};
                _showTimer.Elapsed += OnShowTimerElapsed;

                // These handlers are wired once, along with the first timer, and stay attached for
                // the life of the process.
                Application.Instance.IsActiveChanged += OnActiveChanged;
                RhinoApp.KeyboardEvent += OnKeyboardEvent;
            }

            _showTimer.Stop();
            // The delay setting is re-read on every show so changes take effect without recreating
            // the timer.
            _showTimer.Interval = TabPanelSettings.ToolTipDelayInMiliSeconds / 1000.0;
            _showTimer.Start();
        }
        
        private static void OnKeyboardEvent(int key)
        {
            // Any key press hides only the old-style form; the new-style tooltip stays.
            HideFormNow(true);
        }

        private static void OnActiveChanged(object sender, EventArgs e)
        {
            if (!Application.Instance.IsActive)
                HideFormNow(false);
        }

        private static void OnShowTimerElapsed(object sender, EventArgs e)
        {
            _showTimer?.Stop();
            _toolTipToShow?.ShowFormNow();
        }

        private void ShowFormNow()
        {
            _showTimer?.Stop();
            _toolTipToShow = null;
            _toolTipShown = this;

            // Marking this as shown before the checks lets HideFormNow clear the state
            // consistently when the owner is gone.
            if (Owner.IsDisposed || !Owner.Loaded || !Application.Instance.IsActive)
            {
                HideFormNow();
                return;
            }

            var ownerRect = _itemBounds.HasValue &&
                            !_itemBounds.Value.IsZero &&
                            !_itemBounds.Value.IsEmpty
                ? _itemBounds.Value
                : Owner.RectangleToScreen(new RectangleF(Owner.Size));

            var mousePosition = Mouse.Position;
            // The mouse may have left during the delay; then nothing is shown.
            if (!ownerRect.Contains(mousePosition))
                return;

            var etoPointF = ownerRect.BottomLeft;
            var etoPoint = etoPointF.ToEtoPoint();

            // Need to create the contents first so that the size is known when updating the location.
            var content = CreateContent(this);
            if (content == null)
            {
                HideFormNow();
                return;
            }

            TTForm.Location = etoPoint;
            TTForm.Owner = Owner.ParentWindow;

            if (ToolbarSettings.UseNewToolbars)
            {
                MouseButtons mouseButtons = ShowIcon ? MouseButtons.Primary : MouseButtons.None;
                UI.Internal.TabPanels.IO.Structures.PseudoElement element = new Internal.TabPanels.IO.Structures.PseudoElement(LeftToolTip(), RightToolTip(), mouseButtons, MouseButtons.Alternate);
                NewTTForm.SetVisibility(true, element);
            }
            else
            {
                // Content is built a second time here; CreateContent must tolerate being called
                // twice.
                OldTTForm.SetContent(CreateContent(this));
                OldTTForm.Show(ownerRect);
            }
        }

        public void HideForm()
        {
            if (null == _hideTimer)
            {
                // Hiding waits half a second so moving to a neighbouring control can take over the
                // tip without it flickering.
                _hideTimer = new UITimer {Interval = 0.5};
                _hideTimer.Elapsed += OnHideTimerElapsed;
            }

            // Cancels a pending show only when it belongs to this control, so leaving one control
            // does not cancel another's pending tip.
            if (ReferenceEquals(_toolTipToShow, this))
                _showTimer?.Stop();

            _hideTimer.Start();
        }

        private static void OnHideTimerElapsed(object sender, EventArgs e)
        {
            HideFormNow();
        }

        private static void HideFormNow(bool oldOnly = false)
        {
            _toolTipToShow = null;
            _toolTipShown = null;
            _hideTimer?.Stop();

            // Touching OldTTForm creates the old form if none exists, even when the new toolbars
            // are in use.
            OldTTForm.Visible = false;
            OldTTForm.Owner = null;

            if (!oldOnly)
            {
                UI.Internal.TabPanels.UIInstance.TryGetNewOrExistingInstance(UInt32.MaxValue, out UI.Internal.TabPanels.UIInstance instance);
                instance.ToolTip?.SetVisibility(false);
            }
        }

        /// <summary>
        /// Creates a label holding the given text
        /// </summary>
        /// <param name="text">custom text content</param>
        protected StaticAlignedLabel CreateTextControl(string text)
        {
            return new StaticAlignedLabel
            {
                Text = text
            };
        }

        /// <summary>
        /// Creates a label holding the given text, or null if the text is empty
        /// </summary>
        /// <param name="text">custom text content</param>
        public Control CreateTextContent(string text)
        {
            if (!string.IsNullOrEmpty(text))
                return CreateTextControl(text);
            return null;
        }

        /// <summary>
        /// By default the content contains left and right mouse button icons and tool tip strings
        /// </summary>
        /// <param name="getLeftText">A function returning the text for left mouse button or null if none</param>
        /// <param name="getRightText">A function returning the text for right mouse button or null if none.</param>
        public Eto.Forms.Control CreateLeftRightMouseContent(Func<string> getLeftText, Func<string> getRightText)
        {
            var leftText = getLeftText.Invoke();
            var rightText = getRightText.Invoke();

            // Returning null makes ShowFormNow hide the tip instead of showing an empty box.
            if (string.IsNullOrEmpty(leftText) && string.IsNullOrEmpty(rightText))
                return null;

            // I'm building the content by default into a table layout control, so that it's possible to override the content on a specific 
            // toolbar item, but have it look consistent through the entire thing.

            var host = new BaseTableLayout(false)
            {
                Padding = 0,  // Padding is handled by the border (which uses the same color as the title bar)
                Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Width, 4),
            };

            // The icon is loaded at 30x48 and drawn at 10x16, keeping the same aspect ratio.
            Size desiredIconSize = new Size(30, 48);    // Currently the new mouse svg icons are 30x48

            // add left button
            if (!string.IsNullOrEmpty(leftText))
            {
                var row = new TableRow();
                if (ShowIcon)
                {
                    row.Cells.Add(new ImageView
                    {
                        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.LeftMouseButtonSvg, desiredIconSize),
                        Size = new Size(10, 16)
                    });
                }

                row.Cells.Add(CreateTextControl(leftText));
                host.Rows.Add(row);
            }

            // add right button
            if (!string.IsNullOrEmpty(rightText))
            {
                var row = new TableRow();
                if (ShowIcon)
                {
                    row.Cells.Add(new ImageView
                    {
                        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.RightMouseButtonSvg, desiredIconSize),
                        Size = new Size(10, 16)
                    });
                }
                row.Cells.Add(CreateTextControl(rightText));
                host.Rows.Add(row);
            }

            return host;
        }

        public void Invalidate()
        {
            if (IsVisible)
                ShowFormNow();
        }

        private void OnOwnerMouseEnter(object sender, MouseEventArgs e)
        {
            ShowForm();
        }

        private void OnOwnerMouseLeave(object sender, MouseEventArgs e)
        {
            HideForm();
        }

        private void OnOwnerMouseMove(object sender, MouseEventArgs e)
        {
            if (sender is Control senderControl)
            {
                var senderBounds = new RectangleF(senderControl.Size);
                // Moves reported outside the control's own bounds, as during capture, are ignored.
                if (!senderBounds.Contains(e.Location))
                    return;
            }

            if (!IsFormVisible || !ReferenceEquals(_toolTipShown, this))
                ShowForm();
        }

        private void OnOwnerMouseDown(object sender, MouseEventArgs e)
        {
            // Clicking hides the tip at once, skipping the hide delay.
            HideFormNow();
        }
    }
}
