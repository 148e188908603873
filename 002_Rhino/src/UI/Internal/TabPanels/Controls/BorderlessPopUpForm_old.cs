/*
 * Provides a borderless, non-resizable popup window that stays out of the taskbar and can take
 * focus, and that closes itself when it loses focus while AutoClose is true. When the window is
 * shown, and again on load complete unless CallForceOnScreenInLoadComplete is false, ForceOnScreen
 * limits its size to MaximumSize and to 95% of the working-area height. It then moves the window
 * so it lies inside the working area of its screen. Subclasses pass menuWindowStyle to pick a
 * menu-window style for the current platform.
 */
using System;
using Rhino.UI;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Runtime;


namespace Rhino.UI.Internal.TabPanels.Controls
{
    class BorderlessPopUpForm_old : Form
    {
        /// <summary>
        /// The Style is assigned only when menuWindowStyle is true, and the name depends on
        /// HostUtils.RunningOnOSX; otherwise the default style is kept.
        /// </summary>
        protected BorderlessPopUpForm_old(bool menuWindowStyle = false)
        {
            if(menuWindowStyle)
                Style = HostUtils.RunningOnOSX ? "MacMenuWindow" : "WinMenuWindow";
            Resizable = false;
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            CanFocus = true;
            ShowActivated = true;
        }

        public bool AutoClose { get; set; } = true;

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Close is queued with AsyncInvoke rather than called inside the focus handler, so the
            // window closes after the current focus event has finished.
            if(AutoClose)
                Application.Instance.AsyncInvoke(Close);
        }

        /// <summary>
        /// Works on a local size, writing Width and Height back only where a limit applies, then
        /// computes a clamped position; any exception is caught and ignored, leaving the window as
        /// it was.
        /// </summary>
        protected void ForceOnScreen()
        {
            try
            {
                // Looks for a screen in turn: the one under Location, then the window's own
                // Screen, then the primary screen.
                var screen = Screen.FromPoint(Location) ?? Screen ?? Screen.PrimaryScreen;
                if(screen != null)
                {
                    var workingArea = screen.WorkingArea;

                    var size = Size;
                    // A width or height below 1 falls back to ClientSize for that dimension.
                    if(size.Width < 1)
                        size.Width = ClientSize.Width;
                    if(size.Height < 1)
                        size.Height = ClientSize.Height;

                    // A MaximumSize component of zero or less means no limit, which is the default
                    // (-1, -1).
                    if(MaximumSize.Width > 0 && size.Width > MaximumSize.Width)
                    {
                        Width = size.Width = MaximumSize.Width;
                    }
                    if(MaximumSize.Height > 0 && size.Height > MaximumSize.Height)
                    {
                        // When the height is capped and the width is known, the width is first
                        // grown by 24 and written back, then the height is cut to the maximum.
                        if(size.Height > MaximumSize.Height && size.Width > 0)
                        {
                            Width = (size.Width += 24);
                        }
                        Height = size.Height = MaximumSize.Height;
                    }

                    // If the size is still unknown, the content's preferred size is used for
                    // placement only and is not written back; with no content the method returns
                    // without moving the window.
                    if(size.Width < 1 || size.Height < 1)
                    {
                        if(Content == null)
                            return;

                        var preferredSize = Content.GetPreferredSize();
                        size.Width = (int)preferredSize.Width;
                        size.Height = (int)preferredSize.Height;
                    }

                    // For example, a working area 1000 high caps the height at 950 and writes it
                    // back.
                    if(size.Height > workingArea.Height * 0.95)
                    {
                        Height = size.Height = (int)(workingArea.Height * 0.95);
                    }

                    float x = Location.X;
                    if(x < workingArea.Left)
                        x = workingArea.Left;

                    float y = Location.Y;
                    if(y < workingArea.Top)
                        y = workingArea.Top;


                    // Example: with Left 0, Right 1920, x 1800 and width 300, x becomes max(0,
                    // 1620) = 1620; a window wider than the area stays pinned at Left.
                    if(size.Width > 0 && x + size.Width > workingArea.Right)
                    {
                        x = Math.Max(workingArea.Left, workingArea.Right - size.Width);
                    }
                    if(size.Height > 0 && y + size.Height > workingArea.Bottom)
                    {
                        y = Math.Max(workingArea.Top, workingArea.Bottom - size.Height);
                    }

                    // Location is assigned only when the rounded position actually differs.
                    if((int)x != Location.X || (int)y != Location.Y)
                        Location = new Point((int)x, (int)y);
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Negative components, as in the default, mean that dimension is unconstrained in
        /// ForceOnScreen.
        /// </summary>
        internal Size MaximumSize { get; set; } = new Size(-1, -1);

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Repositioning and focusing happen only for a visible window.
            if(Visible)
            {
                ForceOnScreen();
                Focus();
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            if(CallForceOnScreenInLoadComplete)
            {
                ForceOnScreen();
            }
        }

        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);
        }

        /// <summary>
        /// Subclasses can set this to false to skip the load-complete pass, and OnShown still
        /// repositions the window.
        /// </summary>
        protected bool CallForceOnScreenInLoadComplete { get; set; } = true;
    }
}
