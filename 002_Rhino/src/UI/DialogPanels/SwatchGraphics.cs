using Eto.Drawing;
using Rhino.UI;

namespace Rhino.UI.DialogPanels
{
	/// <summary>
	/// Utilities for drawing color swatches crisply
	/// </summary>
	static class SwatchGraphics
	{
		/// <summary>
		/// DPI scale factor (1 for standard displays, 2 for retina displays)
		/// </summary>
		public static float Scale
		{
			get
			{
				// A missing main window gives 1, and a zero or negative pixel size is also treated
				// as 1, because SnapToPixel divides by it.
				var scale = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1f;
				return scale > 0f ? scale : 1f;
			}
		}

		/// <summary>
		/// Snap a swatch rectangle to device pixel boundaries
		/// </summary>
		public static RectangleF SnapToPixel(RectangleF rect, float scale)
		{
			// Each edge is rounded on its own in device pixels. At scale 2, a left of 3.3 becomes
			// 6.6, then 7, then 3.5 logical.
			float left = (float)System.Math.Round(rect.Left * scale) / scale;
			float top = (float)System.Math.Round(rect.Top * scale) / scale;
			float right = (float)System.Math.Round(rect.Right * scale) / scale;
			float bottom = (float)System.Math.Round(rect.Bottom * scale) / scale;
			return new RectangleF(left, top, right - left, bottom - top);
		}
	}
}
