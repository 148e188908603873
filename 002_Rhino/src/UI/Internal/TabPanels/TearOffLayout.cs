/*
 * Places torn-off toolbar windows beside a host window. Each Show asks the legacy tear-off call to
 * open a node at the next free origin and records the bounds it ends up with. Placements fill
 * downward from the host's top-right corner and start a new column once one reaches the host's
 * bottom. Hiding a node, or moving or resizing the host, drops recorded placements.
 */
using System;
using System.Collections.Generic;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
    /// <summary>Stacks torn-off toolbars next to a host window, column by column.</summary>
    internal sealed class TearOffLayout
    {
        private UIInstance Instance { get; }
        private Window Host { get; }
        /// <summary>
        /// Kept in show order; NextOrigin reads only the last entry.
        /// </summary>
        private List<(Guid Id, RectangleF Bounds)> Placements { get; } = new List<(Guid Id, RectangleF Bounds)>();

        public TearOffLayout(UIInstance instance, Window host)
        {
            Instance = instance;
            Host = host;
            Host.LocationChanged += OnHostChanged;
            Host.SizeChanged += OnHostChanged;
        }

        public bool Show(IToolbarNode node)
        {
            if (!node.TryGetParent<RuiFile>(out var file))
                return false;

            // Size starts empty and bounds is passed by ref, so the recorded placement is whatever
            // TearOff leaves in it. If it stayed empty, the next origin would fall on the same
            // point.
            var bounds = new RectangleF(NextOrigin(), SizeF.Empty);
            if (!OldCodeExtensions.TearOff(Instance.DocumentSerialNumber, file, node, ref bounds, false))
                return false;

            Placements.Add((node.Id, bounds));
            return true;
        }

        public bool Hide(IToolbarNode node)
        {
            bool hidden;
            switch (node)
            {
                case NewToolBar toolbar:
                    hidden = OldCodeExtensions.HideToolbar(Instance.DocumentSerialNumber, toolbar);
                    break;
                case NewToolbarGroup group:
                    hidden = OldCodeExtensions.HideToolbarGroup(Instance.DocumentSerialNumber, group);
                    break;
                default:
                    hidden = false;
                    break;
            }

            // Dropped even when hiding fails or the node type is not handled.
            Placements.RemoveAll(placement => placement.Id == node.Id);
            return hidden;
        }

        private PointF NextOrigin()
        {
            PointF origin = Host.Bounds.TopRight;
            if (Placements.Count == 0)
                return origin;

            var last = Placements[Placements.Count - 1].Bounds;
            // Example with a host at 0,0 sized 800x600: the first origin is the top-right corner,
            // about (800,0). After a 40x300 toolbar the next one goes at (800,300), and after one
            // ending at 600 a new column starts at (840,0).
            if (last.Bottom >= Host.Bounds.Bottom)
                return new PointF(last.Right, origin.Y);

            return new PointF(last.Left, last.Bottom);
        }

        private void OnHostChanged(object sender, EventArgs e)
        {
            // Windows already torn off stay where they are; only the next Show starts over at the
            // host corner.
            Placements.Clear();
        }
    }
}
