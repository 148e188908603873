/*
 * Pops up a named toolbar or tab panel collection at a screen point. It routes to the container
 * flyout, the new-toolbar panel or context menu, the classic flyout, or an error message. The form
 * itself is a borderless topmost window that lays the controller's buttons out in a roughly square
 * grid centered on the requested point. Hovering a button linked to another toolbar opens a nested
 * flyout form beside this one, at most one at a time, and closing a form closes its child first.
 * Forms close on mouse up (other than an early middle release), on lost focus when AutoClose is
 * on, on Escape, or by the optional close timer once the mouse is off every pop-up.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    internal class PopUpToolBarForm : FloatingForm
    {
        /// <summary>
        /// Entry point for a named-parameter request. It marks the request handled even when the
        /// toolbar name is missing and nothing happens.
        /// </summary>
        internal static void PopUp(Rhino.Runtime.NamedParametersEventArgs args)
        {
            args.Handled(true);

            if (!args.TryGetString("toolBarName", out var toolBarName))
                return;

            // Without a location, the current mouse position is used.
            if (!args.TryGetPoint2i("location", out var point))
                point = Mouse.Position.ToSystemDrawing();

            // A missing docSN gives a null document, which the overload below replaces with the
            // active document.
            Rhino.RhinoDoc doc = args.TryGetUnsignedInt("docSN", out uint docSN) ? Rhino.RhinoDoc.FromRuntimeSerialNumber( docSN) : null;
            PopUp(doc, toolBarName, point.ToEto());
        }

        /// <summary>
        /// Names starting with either prefix, in any letter case, refer to a tab panel collection
        /// rather than a toolbar.
        /// </summary>
        const string ContainerPrefix = "$container$";
        const string GroupPrefix = "$group$";

        private static bool HasContainerPrefix(string s) => s != null && (s.StartsWith(ContainerPrefix, StringComparison.OrdinalIgnoreCase) || s.StartsWith(GroupPrefix, StringComparison.OrdinalIgnoreCase));

        private static string RemovePrefix(string s)
        {
            if (s == null)
                return null;

            else if (s.StartsWith(ContainerPrefix, StringComparison.OrdinalIgnoreCase))
                return s.Substring(ContainerPrefix.Length);

            else if (s.StartsWith(GroupPrefix, StringComparison.OrdinalIgnoreCase))
                return s.Substring(GroupPrefix.Length);

            else
                return s;
        }

        internal static void PopUp(Rhino.RhinoDoc doc, string toolBarName, Eto.Drawing.Point point)
        {
            if (doc == null)
                doc = Rhino.RhinoDoc.ActiveDoc;

            // If we're asking to pop up a TabPanelCollection as if it was a ToolBar, get it.
            TabPanelCollection container = null;
            // For example, "$group$Main" becomes "Main" and is looked up only as a collection. An
            // unprefixed name is tried as a toolbar first and as a collection only if no toolbar
            // matches.
            var stripPrefix = toolBarName != null && HasContainerPrefix(toolBarName);
            var name = toolBarName;
            if (stripPrefix)
            {
                name = RemovePrefix(toolBarName);
                container = TabPanelCollections.FromName(name);
            }


            var toolBar = stripPrefix ? null : ToolBarFileController.FromToolBarName(name);

            if (toolBar == null && !stripPrefix)
                container = TabPanelCollections.FromName(name);

            if (container != null)
            {
                // The 1x1 rectangle at the point serves as the host bounds for the flyout; the
                // completion callback does nothing.
                ToolBarFlyoutControl.FlyOutToolBarContainerControl(null, doc, container, new Eto.Drawing.RectangleF(new PointF(point.X, point.Y), new SizeF(1, 1)), true, (s, e, b) => { });
                return;
            }

            // The new-toolbar path needs the RUI file in the cache and the toolbar inside it.
            // Either failure builds an error text and reports it, then falls through to the "no
            // toolbar" message below.
            if (ToolbarSettings.UseNewToolbars && toolBar != null)
            {
				UIInstance instance;
				UIInstance.TryGetNewOrExistingInstance(doc.RuntimeSerialNumber, out instance);

				var mainWindow = RhinoEtoApp.MainWindowForDocument(doc);

                string sslt = string.Empty;
                
                if (Rhino.UI.Internal.TabPanels.IO.RuiCache.GlobalInstance.TryGetRuiFile(toolBar.FileId, out var ruiFile))
                {
                    if (ruiFile.TryGet(toolBar.Id, out NewToolBar newToolBar))
                    {
                        // GetTornOffSize returns (-1,-1) when no size is known.
                        var size = GetTornOffSize(toolBar, newToolBar);
                        if(ToolbarSettings.Instance.Buttons.Cascade == CascadeStyle.AsPanel)
                        {
                            Internal.TabPanelForms.CascadePanel.ShowAsPopUp(instance, mainWindow, ruiFile, newToolBar, point, size);
                        }
                        else
                        {
                            var flexiContainer = new Internal.TabPanels.Flex.FlexiContainer(instance);

                            flexiContainer.SetChild(newToolBar);
                            
                            // The menu depends on the mouse buttons held right now: left or middle
                            // gives the left-click menu, right gives the right-click menu, and no
                            // button or a combination shows nothing.
                            var menu = Mouse.Buttons switch
                            {
                                MouseButtons.Primary or MouseButtons.Middle => Internal.TabPanelForms.ToolbarContextMenu.CreateLeftClickMenu(flexiContainer, newToolBar.Items),
                                MouseButtons.Alternate => Internal.TabPanelForms.ToolbarContextMenu.CreateRightClickMenu(flexiContainer, newToolBar.Items),
                                _ => null,
                            };

                            if (menu == null)
                                return;

                            menu.Show(point - new Point(-2, -2)); // Menus are offset by 2px.
                        }
                        return;
                    }
                    else
                    {
                        sslt +=  string.Format("Toolbar with ID {0} could not be found", toolBar.Id);
                    }
                }
                else
                {
                    sslt += string.Format("Rui with ID {0} could not be found", toolBar.FileId);
                }
                NewToolBarTabPanelCollectionItem.InformRalsavex("You should have a pop-up called " + name + ". But something failed. Error : " + sslt);
            }
            else if (toolBar != null)
            {
                // Classic toolbars use either the controller's own PopUp or the legacy flyout,
                // depending on the advanced setting.
                if (Rhino.Runtime.AdvancedSettings.UseNewToolBarPopUps)
                {
                    toolBar.PopUp(Rhino.RhinoDoc.ActiveDoc, point, false);
                }
                else
                {
                    ToolBarFlyoutControl.FlyOutToolBarControl(null, null, toolBar, new Eto.Drawing.RectangleF(new PointF(point.X, point.Y), new SizeF(1, 1)), true, (s, e, b) => { }, null);
                }
                return;
            }

            // Reached when nothing was found, or after a failed new-toolbar lookup. Blank names
            // show no message.
            if (!String.IsNullOrWhiteSpace(name))
            {
                // Strings are localized against the assembly that contains CRhToolbarHooks.
                var localize = typeof(CRhToolbarHooks).Assembly;
                Rhino.UI.Dialogs.ShowMessage(
                    string.Format(Localization.LocalizeString("No toolbar named \"{0}\"\nfound to pop-up", localize), name),
                    Localization.LocalizeString("Pop-up Toolbar Error", localize));
            }
        }

        /// <summary>
        /// Prefers the controller's saved torn-off size. If it has none, the controller adopts the
        /// new toolbar's size, unless that size is (-1,-1), which is treated as no size. Returns
        /// (-1,-1) when neither is known.
        /// </summary>
        private static Size GetTornOffSize(ToolBarController toolbar, Internal.TabPanels.IO.Structures.NewToolBar newToolbar)
        {
            // Because we're potentially switching between the new and classic toolbar you might expect an earlier window resize to persist.
            // This grabs the last size from the new toolbar as a fallback.
            toolbar.LastTornOffSize ??= newToolbar.LastTornOffSize == new Size(-1, -1) ? null : newToolbar.LastTornOffSize;
            
            return toolbar.LastTornOffSize ?? new Size(-1, -1);
        }

        /// <summary>
        /// Shows a pop-up form for a controller, centered on screenPoint by the constructor.
        /// Returns false only for a null controller.
        /// </summary>
        public static bool PopUp(RhinoDoc doc, ToolBarController controller, Eto.Drawing.PointF screenPoint, bool middleMouseIsDown)
        {
            if (controller == null)
                return false;

            using (new SloppyFpuCall())
            {
                var form = new PopUpToolBarForm(doc, controller, screenPoint, middleMouseIsDown, false);
                form.Show(doc ?? RhinoDoc.ActiveDoc);
            }

            return true;
        }

        /// <summary>
        /// Creates a child pop-up for a linked toolbar beside its host form. It neither activates
        /// nor takes focus and has AutoClose off, so losing focus doesn't close it. A button within
        /// 3 px of the host's right, left, top or bottom edge sends the flyout right, left, above
        /// or below. Each side is dropped if the form would leave the screen's working area.
        /// </summary>
        static PopUpToolBarForm Flyout(Rhino.RhinoDoc doc, ToolBarController controller, Eto.Drawing.RectangleF hostRectangle, RectangleF buttonRect)
        {
            if (controller == null)
                return null;

            using (new SloppyFpuCall())
            {
                var pt = buttonRect.Center;
                var form = new PopUpToolBarForm(doc, controller, pt, false, true);

                form.ShowActivated = false;
                form.CanFocus = false;
                form.AutoClose = false;

                var flipHorz = buttonRect.Right > hostRectangle.Right - 3;
                var flipVert = !flipHorz && buttonRect.Left < hostRectangle.Left + 3;
                var flipVert2 = buttonRect.Top < hostRectangle.Top + 3;
                var flipVert3 = !flipVert2 && buttonRect.Bottom > hostRectangle.Bottom - 3;

                // Only the width and height of this rectangle are used below.
                var formRect = form.RectangleToScreen(RectangleF.FromSides(0, 0, form.Width, form.Height));

                var location = pt;

                // When the button is near no edge, the flyout goes to the right.
                if (!flipVert2 && !flipVert3 && !flipHorz && !flipVert)
                    flipHorz = true;

                // Falls back to the primary screen, then to the host rectangle itself as the
                // bounds.
                var screen = Screen.FromRectangle(hostRectangle) ?? Screen.PrimaryScreen;
                var screenRect = screen?.WorkingArea ?? hostRectangle;

                if (flipVert2)
                {
                    if (hostRectangle.Top - formRect.Height < screenRect.Top)
                        flipVert2 = false;
                }

                if (flipVert3)
                {
                    if (hostRectangle.Bottom + formRect.Height > screenRect.Bottom)
                        flipVert3 = false;
                }

                // Above and below placements leave a 4 px gap from the host.
                if (flipVert2)
                    location.Y = hostRectangle.Top - formRect.Height - 4;
                else if (flipVert3)
                    location.Y = hostRectangle.Bottom + 4;

                if (flipHorz)
                {
                    if (hostRectangle.Right + formRect.Width > screenRect.Right)
                        flipHorz = false;
                }

                if (flipVert)
                {
                    if (hostRectangle.Left - formRect.Width < screenRect.Left)
                        flipVert = false;
                }

                if (flipHorz)
                    location.X = hostRectangle.Right + 4;
                else if (flipVert)
                    location.X = hostRectangle.Left - formRect.Width - 4;

                // Without an above or below placement, the flyout is centered vertically on the
                // button and clamped to the screen. A button center Y of 500 with form height 100
                // gives Y 446; if the bottom then passes the screen bottom, the form is pulled up
                // flush with it.
                if (!flipVert2 && !flipVert3)
                {
                    location.Y = Math.Max(screenRect.Top, pt.Y - (formRect.Height * 0.5f) - 4);

                    if (location.Y + formRect.Height + 4 > screenRect.Bottom)
                        location.Y = screenRect.Bottom - formRect.Height;
                }

                // The same centering and clamping apply horizontally when no side placement
                // survived.
                if (!flipVert && !flipHorz)
                {
                    location.X = Math.Max(screenRect.Left, pt.X - (formRect.Width * 0.5f) - 4);

                    if (location.X + formRect.Width + 4 > screenRect.Right)
                        location.X = screenRect.Right - formRect.Width;
                }

                form.Location = location.ToEtoPoint();
                form.Show(doc ?? RhinoDoc.ActiveDoc);
                return form;
            }
        }

        bool _useCloseTimer;

        /// <summary>
        /// Builds the button grid. Separators are skipped, and each remaining item becomes a
        /// PopUpToolBarButton, queued in iteration order while widest, tallest and total width are
        /// tracked.
        /// </summary>
        private PopUpToolBarForm(Rhino.RhinoDoc doc, ToolBarController controller, Eto.Drawing.PointF screenPoint, bool middleMouseIsDown, bool isFlyout)
        {
            Document = doc;
            Controller = controller;
            this.WindowStyle = WindowStyle.None;
            this.Padding = 0;
            this.ShowActivated = true;
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.BackgroundColor = TabPanelColors.BackgroundColor;
            this.Topmost = true;
            this.Owner = RhinoEtoApp.MainWindow;
            this.AutoSize = false;
            this.CanFocus = true;

            var imageSize = TabPanelSettings.PopUpToolBarImageSize;
            var imagePadding = TabPanelSettings.PopUpToolBarImagePadding;
            var widest = 0;
            var width = 0;
            var tallest = 0;

            Controller.Iterate(delegate (Guid id, ToolBarItemController item)
            {
                if (item.IsSeparator)
                    return;
                var button = new PopUpToolBarButton(item, imageSize, imagePadding, isFlyout);

                Buttons.Enqueue(button);

                if (button.Width > widest)
                    widest = button.Width;
                if (button.Height > tallest)
                    tallest = button.Height;

                width += button.Width;

                // Hovering any button may open its linked toolbar as a flyout.
                button.MouseEnter += (s, e) =>
                {
                    this.FlyoutOnMouseOver(s as ToolBarButton);
                };
            });

            var buttonSize = ToolBarButton.CalculateButtonSize(imageSize, imagePadding);

            // Integer division then a ceiling square root gives the grid width in buttons. Ten 32
            // px buttons give 320/32 = 10, sqrt 3.16, ceiling 4, so the form is 128 px wide, and
            // never narrower than the widest button.
            double rows = Math.Ceiling(Math.Sqrt(width / buttonSize.Width));

            this.Width = Math.Max((int)(rows * buttonSize.Width), widest);

            // Row height is at least the standard button height.
            if (tallest < buttonSize.Height)
                tallest = buttonSize.Height;

            var layout = new PixelLayout();
            int x = 0;
            int y = 0;
            int height = tallest;

            // Buttons flow left to right and wrap when the next one would pass the form width. The
            // height ends at the bottom of the last row.
            foreach (var button in Buttons)
            {
                if (x + button.Width > this.Width)
                {
                    x = 0;
                    y += tallest;
                }

                layout.Add(button, new Point(x, y));
                x += button.Width;
                height = y + tallest;
            }

            this.Height = height;
            this.Content = layout;

            // Centers the form on screenPoint, truncated to whole pixels.
            var rect = RectangleF.FromCenter(screenPoint, new SizeF(Width, Height));
            this.Location = new Point((int)rect.Left, (int)rect.Top);
        }

        protected ConcurrentQueue<ToolBarButton> Buttons { get; } = new ConcurrentQueue<ToolBarButton>();

        /// <summary>
        /// Flyouts turn this off so they stay open after losing focus.
        /// </summary>
        protected bool AutoClose { get; set; } = true;

        public ToolBarController Controller { get; }

        public Rhino.RhinoDoc Document { get; }

        /// <summary>
        /// Creation time in milliseconds, used for the 750 ms middle-button check.
        /// </summary>
        private int TickCount { get; } = Environment.TickCount;

        /// <summary>
        /// Setting false stops the timer at once. Setting true starts it now only if the form is
        /// loaded; otherwise OnShown starts it.
        /// </summary>
        public bool UseCloseTimer
        {
            get => _useCloseTimer;

            set
            {
                _useCloseTimer = value;
                if (!_useCloseTimer)
                    StopCloseTimer();
                else if (this.Loaded)
                    StartCloseTimer();
            }
        }

        private void StartCloseTimer()
        {
            // At most one timer exists. Eto's UITimer interval is in seconds, so the check runs
            // every 2 seconds.
            if (_closeTimer == null)
            {
                _closeTimer = new UITimer { Interval = 2 };
                _closeTimer.Elapsed += OnCloseTimer;
                _closeTimer.Start();
            }
        }

        private void StopCloseTimer()
        {
            _closeTimer?.Stop();
            _closeTimer?.Dispose();
            _closeTimer = null;
        }

        UITimer _closeTimer;

        /// <summary>
        /// Closes once the mouse is over no pop-up form at all, flyouts included, and the middle
        /// button isn't held.
        /// </summary>
        void OnCloseTimer(object sender, EventArgs e)
        {
            if (!(Window.FromPoint(Mouse.Position) is PopUpToolBarForm) &&
                Mouse.Buttons != MouseButtons.Middle)
            {
                StopCloseTimer();
                CloseForm();
            }
        }

        /// <summary>
        /// Only buttons with a linked toolbar open flyouts. The previous flyout closes first, so
        /// this form keeps at most one.
        /// </summary>
        public void FlyoutOnMouseOver(ToolBarButton button)
        {
            var toolBar = button?.LinkedToolBar;
            if (toolBar == null)
                return;

            _flyout?.CloseForm();

            // The host bounds are this form's screen rectangle; the button's screen rectangle sets
            // the anchor.
            _flyout = Flyout(this.Document, toolBar, RectangleToScreen(RectangleF.FromSides(0, 0, Width, Height)), button.RectangleToScreen(RectangleF.FromSides(0, 0, button.Width, button.Height)));
        }

        PopUpToolBarForm _flyout;

        /// <summary>
        /// Closes the child flyout first, then this form. Close is queued with AsyncInvoke rather
        /// than called inside the current event.
        /// </summary>
        private void CloseForm()
        {
            _flyout?.CloseForm();
            Application.Instance.AsyncInvoke(()=>Close());
        }


        /// <summary>
        /// Unsubscribes itself after the first Escape.
        /// </summary>
        private void OnEscapeKey(object sender, EventArgs e)
        {
            if (this.Loaded)
                CloseForm();

            RhinoApp.EscapeKeyPressed -= OnEscapeKey;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Any mouse up on the form closes it, except a middle-button release within 750 ms of
            // creation.
            if (!IgnoreMiddleMouse(e, TickCount))
                CloseForm();
        }

        /// <summary>
        /// Environment.TickCount is in milliseconds. A form created at tick 10,000 and given a
        /// middle release at 10,400 gives 400 &lt; 750, so the release is ignored.
        /// </summary>
        public static bool IgnoreMiddleMouse(MouseEventArgs e, int tickCount) => e.Buttons == MouseButtons.Middle && Environment.TickCount - tickCount < 750;

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            // The Escape handler is added once the form is loaded and removed in OnEscapeKey,
            // OnUnLoad and OnClosing.
            RhinoApp.EscapeKeyPressed += OnEscapeKey;
            this.ForceOnScreen();
        }

        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);
            RhinoApp.EscapeKeyPressed -= OnEscapeKey;
            StopCloseTimer();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Starts the timer if UseCloseTimer was set before the form was shown.
            if (UseCloseTimer)
                StartCloseTimer();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            RhinoApp.EscapeKeyPressed -= OnEscapeKey;
            StopCloseTimer();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // Normal pop-ups close here when they lose focus.
            if (AutoClose)
                CloseForm();
        }
    }
}
