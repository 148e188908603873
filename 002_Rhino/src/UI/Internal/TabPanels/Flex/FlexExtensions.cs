using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    /// <summary>
    /// Helpers to resolve tab placement, positions inside the host, and platform availability of
    /// toolbar nodes.
    /// </summary>
    internal static class FlexExtensions
    {
        private static IToolbarSettings TS => ToolbarSettings.Instance;

        internal enum TabRenderSide
        {
            None = 0,
            Top,
            Bottom,
            Left,
            Right

        }

        public static TabRenderSide ResolveTabSide(this IToolbarNode data)
        {
            var def = TabRenderSide.None;


            if (data is null)
            {
                return def;
            }

            if (data.TryGetParent(out IOrientatedDockSite parent))
            {
                var p = parent.Position;

                // Horizontal and floating settings are cast straight to TabRenderSide, so those
                // enum values must line up with the side names.
                var side = p switch
                {
                    RhinoWorkspacePosition.Top => (TabRenderSide)TS.Tabs.Horizontal,
                    RhinoWorkspacePosition.Bottom => (TabRenderSide)TS.Tabs.Horizontal,
                    RhinoWorkspacePosition.Left => TS.Tabs.Vertical switch
                    {
                        ToolbarTabOrientation.Inside => TabRenderSide.Right,
                        ToolbarTabOrientation.Outside => TabRenderSide.Left,
                        _ => TabRenderSide.Top,
                    },
                    RhinoWorkspacePosition.Right => TS.Tabs.Vertical switch
                    {
                        ToolbarTabOrientation.Inside => TabRenderSide.Left,
                        ToolbarTabOrientation.Outside => TabRenderSide.Right,
                        _ => TabRenderSide.Top,
                    },
                    RhinoWorkspacePosition.Floating => (TabRenderSide)TS.Tabs.Floating,
                    _ => TabRenderSide.Top,
                };

                return side;
            }
            else if (data is FloatingDockSite || data.TryGetParent(out FloatingDockSite floating))
            {
                return TS.Tabs.Floating switch
                {
                    ToolbarTabOrientation.Top => TabRenderSide.Top,
                    ToolbarTabOrientation.Bottom => TabRenderSide.Bottom,
                    ToolbarTabOrientation.Left => TabRenderSide.Left,
                    ToolbarTabOrientation.Right => TabRenderSide.Right,
                    _ => TabRenderSide.Top,
                };
            }
            else if (
                data is ContainerData ||
                data.TryGetParent(out ContainerData cdata) ||
                data is NewToolbarGroup ||
                data.TryGetParent(out NewToolbarGroup _) ||
                data is NewToolBar ntb)
            {
                // containers always render in the "floating" style
                // since this is using the local default and not animating
                // from anywhere.
                return TS.Tabs.Floating switch
                {
                    ToolbarTabOrientation.Top => TabRenderSide.Top,
                    ToolbarTabOrientation.Bottom => TabRenderSide.Bottom,
                    ToolbarTabOrientation.Left => TabRenderSide.Left,
                    ToolbarTabOrientation.Right => TabRenderSide.Right,
                    _ => TabRenderSide.Top,
                };
            }
            else
            {
                // Nodes outside any dock site, container or group get None.
                return def;
            }


        }

        public static RhinoWorkspacePosition GetWorkspacePosition(this IToolbarNode data)
        {
            if (data is null) { return RhinoWorkspacePosition.None; }

            if (data.TryGetParent(out IOrientatedDockSite p))
            {
                return p.Position;
            }
            return RhinoWorkspacePosition.None;
        }

        /// <summary>
        /// Hit test against a screen point, converted to host coordinates before comparison.
        /// </summary>
        public static bool IsInside(this FlexControl control, ScreenPointF point)
        {
            if (control is null) { return false; }
            if (control.Host is null) { return false; }
            // A control with zero or negative size can never be hit.
            if (control.Sizing.WidthValue <= 0) { return false; }
            if (control.Sizing.HeightValue <= 0) { return false; }

            // Make sure the bounds is representive of its 
            // real position inside the host control.
            // Sometimes nested controls are being compared to the point
            // when they are not actually visible since a parent was not, but
            // the nested control is set to visible.

            // eg: floating contents within floating form that is being animated offscreen.
            // it looks possible to not actually hit the contents.

            RectangleF bounds = GetTrueBoundsInsideHost(control);
            if (bounds.Width <= 0) {  return false; }
            if (bounds.Height <= 0) {  return false; }


            PointF local = point.ToLocal(control.Host);
            return bounds.Contains(local);
        }

        public static bool IsInside(this FlexControl control, PointF localPoint)
        {
            if (control is null) { return false; }
            if (control.Host is null) { return false; }
            if (control.Sizing.WidthValue <= 0) { return false; }
            if (control.Sizing.HeightValue <= 0) { return false; }

            // Make sure the bounds is representive of its 
            // real position inside the host control.
            // Sometimes nested controls are being compared to the point
            // when they are not actually visible since a parent was not, but
            // the nested control is set to visible.

            // eg: floating contents within floating form that is being animated offscreen.
            // it looks possible to not actually hit the contents.

            RectangleF bounds = GetTrueBoundsInsideHost(control);
            if (bounds.Width <= 0) {  return false; }
            if (bounds.Height <= 0) {  return false; }


            return bounds.Contains(localPoint);
        }

        public static RectangleF GetTrueBoundsInsideHost(this FlexControl control)
        {
            PointF point = GetTrueLocationInsideHost(control);
            RectangleF result = control.Bounds;
            result.Location = point;
            return result;
        }




        public static PointF GetTrueLocationInsideHost(FlexControl control)
        {
            return GetTrueLocationInsideHost(control, control.Location);
        }

        /// <summary>
        /// Adds each ancestor's location until the root, so nested offsets sum, e.g. 5 within 10
        /// within 20 gives 35.
        /// </summary>
        private static PointF GetTrueLocationInsideHost(FlexControl control, PointF location)
        {
            if (control.Parent is null)
            {
                return location;
            }
            return GetTrueLocationInsideHost(control.Parent, control.Parent.Location + location);
        }


        public static bool IsUnAvailableOnPlatform(this IToolbarNode node)
        {
            return !IsAvailableOnPlatform(node);
        }

        public static bool IsAvailableOnPlatform(this IToolbarNode node)
        {
            if (node is ToolbarMacro m)
            {
                return m.Platforms.IsAvailable();
            }

            // An item needs its own platforms to allow it and also its left macro to be available.
            if (node is ToolbarItem i)
            {
                if (!i.Platforms.IsAvailable())
                {
                    return false;
                }
                return i.Left.IsAvailableOnPlatform();
            }

            // Any other node kind is treated as available everywhere.
            return true;
        }
    }
}
