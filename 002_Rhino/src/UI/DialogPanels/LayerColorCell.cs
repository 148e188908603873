/*
 * Paints a color swatch for one layer row, picking which of the layer's colors to show from the
 * style given at construction. OnPaint sizes a square from the cell height and hands it to
 * DrawSwatch. DrawSwatch snaps the square to device pixels and fills it with the outline color.
 * Under translucent colors it then lays a checkerboard, and last it fills the color inset by one
 * device pixel. FillShape and ShapePath both build the diamond from DiamondPoints, so the filled
 * diamond and its clip region match.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.Runtime;

namespace Rhino.UI.DialogPanels
{
	class LayerColorCell : DrawableCell
	{
		public enum ColorStyle
		{
			Color,
			Material,
			PrintColor,
			ViewportColor,
			ViewportPrintColor
		}

		enum SwatchShape
		{
			Square,
			Diamond,
			Ellipse
		}

		static float Padding1 => 1;
		static float Padding3 => 3;

		public LayerColorCell(ColorStyle style)
		{
			m_style = style;
		}

		readonly ColorStyle m_style;

		protected override void OnPaint(CellPaintEventArgs args)
		{
			base.OnPaint(args);
			// Rows that are not a LayerItem, and reference parent layers, get only the base
			// painting and no swatch.
			var item = args.Item as LayerItem;

			if (item is null)
				return;

			if (item.IsReferenceParentLayer)
				return;

			var b = args.ClipRectangle;
			// The side equals the cell height, so a 20-high cell gives a centered 20x20 square,
			// then 18x18 after the inset below (14x14 on macOS).
			var swatchRect = RectangleF.FromCenter(b.Center, new SizeF(b.Height, b.Height));
			if (HostUtils.RunningOnOSX)
				swatchRect.Inflate(-Padding3, -Padding3);
			else
				swatchRect.Inflate(-Padding1, -Padding1);

			// Print colors use a diamond and the other styles a square.
			switch (m_style)
			{
			case ColorStyle.Color:
				DrawSwatch(args.Graphics, swatchRect, item.Color, SwatchShape.Square);
				break;
			case ColorStyle.Material:
				DrawSwatch(args.Graphics, swatchRect, item.MaterialColor, SwatchShape.Square);
				break;
			case ColorStyle.PrintColor:
				DrawSwatch(args.Graphics, swatchRect, item.PrintColor, SwatchShape.Diamond);
				break;
			case ColorStyle.ViewportColor:
				DrawSwatch(args.Graphics, swatchRect, item.ViewportColor, SwatchShape.Square);
				break;
			case ColorStyle.ViewportPrintColor:
				DrawSwatch(args.Graphics, swatchRect, item.ViewportPrintColor, SwatchShape.Diamond);
				break;
			}
		}

		static void DrawSwatch(Graphics graphics, RectangleF rect, Color drawColor, SwatchShape shape)
		{
			// Save off the old graphics antialiasing setting
			var saveantialias = graphics.AntiAlias;

			// Turn off antialiasing when rendering a square
			graphics.AntiAlias = shape != SwatchShape.Square;

			var scale = SwatchGraphics.Scale;
			rect = SwatchGraphics.SnapToPixel(rect, scale);
			// At scale 2, devicePixel is 0.5 logical units, so the outline left showing after the
			// inset is one physical pixel wide.
			var devicePixel = 1f / scale;

			FillShape(graphics, shape, rect, OutlineColor);

			rect.Inflate(-devicePixel, -devicePixel);
			// Eto alpha runs from 0 to 1, so any color that is not fully opaque gets the
			// checkerboard showing through it.
			if (drawColor.A < 1f)
				FillTransparencyChecker(graphics, shape, rect);

			FillShape(graphics, shape, rect, drawColor);

			// Restore the old antialiasing setting
			graphics.AntiAlias = saveantialias;
		}

		static void FillShape(Graphics graphics, SwatchShape shape, RectangleF rect, Color color)
		{
			switch (shape)
			{
			case SwatchShape.Square:
				graphics.FillRectangle(color, rect);
				break;
			case SwatchShape.Diamond:
				graphics.FillPolygon(color, DiamondPoints(rect));
				break;
			case SwatchShape.Ellipse:
				graphics.FillEllipse(color, rect);
				break;
			}
		}

		static void FillTransparencyChecker(Graphics graphics, SwatchShape shape, RectangleF rect)
		{
			var clipRect = graphics.ClipBounds;
			graphics.SetClip(ShapePath(shape, rect));
			graphics.FillRectangle(Colors.White, rect);

			// Blocks are half the swatch, giving a 2x2 checker: for a 10x10 rect the first row is
			// white then gray, and the second row is gray then white.
			var blockSize = new SizeF(rect.Width / 2, rect.Height / 2);
			bool flipGray = false;
			for (float y = 0; y < rect.Height; y += blockSize.Height)
			{
				bool checkColor = flipGray;
				for (float x = 0; x < rect.Width; x += blockSize.Width)
				{
					if (checkColor)
						graphics.FillRectangle(Colors.Gray, new RectangleF(x + rect.X, y + rect.Y, blockSize.Width, blockSize.Height));
					checkColor = !checkColor;
				}
				flipGray = !flipGray;
			}
			// Restores the clip saved on entry, so later drawing in the cell is not limited to the
			// swatch shape.
			graphics.SetClip(clipRect);
		}

		static PointF[] DiamondPoints(RectangleF rect)
		{
			return new[]
			{
				rect.MiddleTop,
				rect.MiddleLeft,
				rect.MiddleBottom,
				rect.MiddleRight
			};
		}

		static GraphicsPath ShapePath(SwatchShape shape, RectangleF rect)
		{
			var path = new GraphicsPath();
			switch (shape)
			{
			case SwatchShape.Square:
				path.AddRectangle(rect);
				break;
			case SwatchShape.Diamond:
				path.AddLines(DiamondPoints(rect));
				path.CloseFigure();
				break;
			case SwatchShape.Ellipse:
				path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
				break;
			}
			return path;
		}

		/// <summary>
		/// Near-white outline in dark mode, black otherwise.
		/// </summary>
		static Color OutlineColor => HostUtils.RunningInDarkMode ? Color.FromArgb(225, 225, 225, 255) : Colors.Black;
	}
}
