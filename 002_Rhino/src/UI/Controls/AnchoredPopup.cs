/*
 * Keeps a popup window moving along with a control it was opened next to. StayWithAnchor records
 * the anchor's screen origin and the popup's location once, and then a UI timer ticking about
 * sixty times a second moves the popup by however far the anchor has moved since. If the anchor
 * can't be placed, or falls outside any loaded scrollable ancestor, the popup is closed, but only
 * once half a second has passed since the call. Tracking ends through a single idempotent Finish,
 * which is reached when the popup closes or unloads, when a tick throws, or after the out-of-view
 * close.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
    static class AnchoredPopup
    {
        const double FollowInterval = 1 / 60.0;
        /// <summary>
        /// Seconds after the call during which a missing or out-of-view anchor is tolerated instead
        /// of closing the popup.
        /// </summary>
        const double GracePeriod = 0.5;

        // keep a popup window near its anchor while page scrolls or layout changes
        public static void StayWithAnchor(this Window popup, Control anchor)
        {
            if (popup == null || anchor == null)
                return;

            var anchorStart = anchor.PointToScreen(PointF.Empty);
            var popupStart = popup.Location;
            var popupLocation = popupStart;
            var scrollables = anchor.Parents.OfType<Scrollable>().ToArray();
            var sinceOpen = Stopwatch.StartNew();
            var finished = false;
            var timer = new UITimer { Interval = FollowInterval };

            // The finished flag lets Closed, Tick and the error path all call this without
            // stopping or disposing the timer twice.
            void Finish()
            {
                if (finished)
                    return;

                finished = true;
                timer.Stop();
                timer.Dispose();
            }

            void Tick(object sender, EventArgs e)
            {
                if (finished)
                    return;

                try
                {
                    if (!popup.Loaded)
                    {
                        Finish();
                        return;
                    }

                    if (!TryGetAnchorBounds(anchor, out var anchorBounds) || IsScrolledOutOfView(anchorBounds, scrollables))
                    {
                        // Inside the grace period the tick only skips its work, and the next tick
                        // checks again.
                        if (sinceOpen.Elapsed.TotalSeconds >= GracePeriod)
                        {
                            try
                            {
                                popup.Close();
                            }
                            catch
                            {
                            }
                            Finish();
                        }
                        return;
                    }

                    // The popup is moved by the anchor's movement since the call, rounded to whole
                    // pixels: anchorStart (100,200), anchor now at (100,150.4), popupStart
                    // (300,400) gives a delta of -49.6, which rounds to -50, so the popup goes to
                    // (300,350).
                    var location = new Point(
                        popupStart.X + (int)Math.Round(anchorBounds.X - anchorStart.X),
                        popupStart.Y + (int)Math.Round(anchorBounds.Y - anchorStart.Y)
                    );

                    // Location is assigned only when the rounded position differs, so a still
                    // anchor causes no window moves.
                    if (location != popupLocation)
                    {
                        popupLocation = location;
                        popup.Location = location;
                    }
                }
                catch
                {
                    Finish();
                }
            }

            void Closed(object sender, EventArgs e) => Finish();

            timer.Elapsed += Tick;
            popup.Closed += Closed;
            timer.Start();
        }

        /// <summary>
        /// Fails when the anchor is unloaded or hidden, or when its origin maps to screen point
        /// (0,0), which is treated as having no position.
        /// </summary>
        private static bool TryGetAnchorBounds(Control anchor, out RectangleF bounds)
        {
            bounds = RectangleF.Empty;
            if (!anchor.Loaded || !anchor.Visible)
                return false;

            var start = anchor.PointToScreen(PointF.Empty);
            if (start == PointF.Empty)
                return false;

            bounds = new RectangleF(start, anchor.Size);
            return true;
        }

        /// <summary>
        /// Returns true as soon as one loaded scrollable's screen rectangle doesn't overlap the
        /// anchor. Unloaded scrollables are ignored, and an empty array never counts as out of
        /// view.
        /// </summary>
        private static bool IsScrolledOutOfView(RectangleF bounds, Scrollable[] scrollables)
        {
            foreach (var s in scrollables)
                if (s.Loaded)
                {
                    var sb = new RectangleF(s.PointToScreen(PointF.Empty), s.Size);
                    if (!sb.Intersects(bounds))
                        return true;
                }
            return false;
        }
    }
}
