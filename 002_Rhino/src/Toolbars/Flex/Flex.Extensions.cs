/*
 * Helpers for the flex toolbar controls. They choose the edge a node's tabs are drawn on, hit-test
 * a point against a control's bounds, and map a paint clip rectangle through the current
 * transform. Tab placement reads ToolbarSettings.Instance on every call, so changed orientations
 * affect every later result.
 */
#nullable enable

using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO.Helpers;
using Rhino.Toolbars.IO.Structures;
using Rhino.Toolbars.UI.Flex;

namespace Rhino.Toolbars.Flex
{
    internal static class FlexExtensions
    {
        static ToolbarSettings TS => ToolbarSettings.Instance;

        public enum TabRenderSide
        {
            None = 0,
            Top = 1,
            Bottom = 2,
            Left = 3,
            Right = 4
        }

        /// <summary>
        /// Returns None for a null node or one without an orientated container parent. Left and
        /// Right docks mirror each other: Outside gives the dock's own edge and Inside the opposite
        /// one, so with the default Outside a node docked Right gets Right. Top, Bottom and
        /// Floating docks take the setting cast by number.
        /// </summary>
        public static TabRenderSide ResolveTabSide(this IToolbarNode? data)
        {
            TabRenderSide result = TabRenderSide.None;
            if (data is null) return result;

            if (data.TryGetParent(out IOrientatedContainerData? parent))
            {
                result = parent!.Position switch
                {
                    RhinoWorkspacePosition.Top or RhinoWorkspacePosition.Bottom => (TabRenderSide)TS.Horizontal,
                    RhinoWorkspacePosition.Left => TS.Vertical switch
                    {
                        ToolbarTabOrientation.Inside => TabRenderSide.Right,
                        ToolbarTabOrientation.Outside => TabRenderSide.Left,
                        _ => TabRenderSide.Top
                    },
                    RhinoWorkspacePosition.Right => TS.Vertical switch
                    {
                        ToolbarTabOrientation.Inside => TabRenderSide.Left,
                        ToolbarTabOrientation.Outside => TabRenderSide.Right,
                        _ => TabRenderSide.Top
                    },
                    RhinoWorkspacePosition.Floating => (TabRenderSide)TS.Floating,
                    _ => TabRenderSide.Top,
                };
            }

            return result;
        }

        /// <summary>
        /// False for a null control, for a point with any negative coordinate even when the bounds
        /// start below zero, and for empty bounds; otherwise a plain containment test.
        /// </summary>
        public static bool MouseIsOver(this IFlexControl control, PointF point)
        {
            if (control is null) return false;

            if (point.X < 0) return false;
            if (point.Y < 0) return false;

            if (control.Bounds.IsEmpty) return false;
            if (control.Bounds.Contains(point)) return true;
            return false;
        }

        /// <summary>
        /// The clip rectangle mapped by the current transform: a translation by (10, 5) moves a
        /// clip at (0, 0) to (10, 5). An empty clip or missing Graphics gives RectangleF.Empty.
        /// </summary>
        public static RectangleF GetTrueBounds(this PaintEventArgs e)
        {
            RectangleF result = RectangleF.Empty;
            if (e?.Graphics is null) return result;

            if (e!.ClipRectangle.IsEmpty) return result;

            IMatrix matrix = e.Graphics.CurrentTransform;
            result = matrix.TransformRectangle(e.ClipRectangle);

            return result;
        }
    }
}
