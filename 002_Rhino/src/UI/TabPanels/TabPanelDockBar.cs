/*
 * Forwards dock-bar operations for a bar id to Panels.Service and returns the service's bool
 * result. The Eto overloads convert their point or size with TabPanels.ToSystemDrawing and call
 * the System.Drawing overloads. Fixed pixel measurements describe floating-bar decorations.
 */
using System;
using System.Drawing;
using Rhino.Display;
using Rhino.UI.RuiIo;

namespace Rhino.UI.TabPanels
{
    static class TabPanelDockBar
    {
        public static bool Create(ControlBarCreateOptions createOptions)
        {
            return Panels.Service.CreateDockBar(createOptions);
        }

        /// <summary>
        /// Both points are converted before the bar is handed to the service to drag.
        /// </summary>
        public static bool StartDrag(Guid barId, Eto.Drawing.PointF mouseDownPoint, Eto.Drawing.PointF startScreenPoint)
        {
            return StartDrag(barId, TabPanels.ToSystemDrawing(mouseDownPoint), TabPanels.ToSystemDrawing(startScreenPoint));
        }

        public static bool StartDrag(Guid barId, Point mouseDownPoint, Point startScreenPoint)
        {
            return Panels.Service.StartDraggingDockBar(barId, mouseDownPoint, startScreenPoint);
        }

        public static bool ResizeFloating(Guid barId, Eto.Drawing.SizeF size)
        {
            return ResizeFloating(barId, TabPanels.ToSystemDrawing(size));
        }

        public static bool ResizeFloating(Guid barId, Size size)
        {
            return Panels.Service.ResizeFloating(barId, size);
        }

        public static bool ToggleDocking(Guid barId)
        {
            return Panels.Service.ToggleDocking(barId);
        }

        public static bool Show(Guid barId, bool show)
        {
            return Panels.Service.ShowDockBar(barId, show);
        }

        public static bool IsVisible(Guid barId)
        {
            return Panels.Service.DockBarIsVisible(barId);
        }

        public static int FloatingCaptionHeight => 0;

        public static int FloatingSizingBorderWidth => 6;

        public static int FloatingVerticalPadding => 2;

        public static int FloatingHorizontalPadding => 3;

        /// <summary>
        /// Sizing border plus horizontal padding gives 6 + 3 = 9.
        /// </summary>
        public static int FloatingHorizontalAllDecorations => FloatingSizingBorderWidth + FloatingHorizontalPadding;

        /// <summary>
        /// Caption height, sizing border and vertical padding add up to 0 + 6 + 2 = 8; the caption
        /// counts only vertically.
        /// </summary>
        public static int FloatingVerticalAllDecorations => FloatingCaptionHeight + FloatingSizingBorderWidth + FloatingVerticalPadding;
    }
}
