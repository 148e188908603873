/*
 * Supplies parts of an SVG drawing editor: a factory for tool toggle buttons bound to
 * SvgViewModel8 tool flags, a pixel layout that sizes and centers an SvgDrawable8 on a whole-pixel
 * grid matching the view model's world size, and three SvgElement subclasses. Two of the elements
 * produce no shape, element string or drawing and refuse points; one of them only carries a file
 * name. The polyline element gathers points through FirstPoint and SecondPoint and serialises them
 * as an SVG polyline element.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
	//DrawControls8 ----------------------------------------------

	internal class DrawControlsPanel8 : Panel
	{
		/// <summary>
		/// Each listed DrawTools value binds Checked two-way to its own view-model flag; any other
		/// value leaves the button unbound. The icon is requested at the same size as the button.
		/// </summary>
		public static Rhino.UI.Controls.ImageToggleButton CreateButton(string resoourcePath, SvgViewModel8.DrawTools tool)
		{
			var button = new Rhino.UI.Controls.ImageToggleButton
			{
				Size = ButtonSize,
				Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resoourcePath, ButtonSize),
			};

			switch (tool)
			{
				case SvgViewModel8.DrawTools.Pencil:
					button.BindDataContext(c => c.Checked, (SvgViewModel8 m) => m.EnablePencilTool, DualBindingMode.TwoWay);
					break;
				case SvgViewModel8.DrawTools.Select:
					button.BindDataContext(c => c.Checked, (SvgViewModel8 m) => m.EnableSelectTool, DualBindingMode.TwoWay);
					break;
				case SvgViewModel8.DrawTools.Rectangle:
					button.BindDataContext(c => c.Checked, (SvgViewModel8 m) => m.EnableRectangleTool, DualBindingMode.TwoWay);
					break;
				case SvgViewModel8.DrawTools.Ellipse:
					button.BindDataContext(c => c.Checked, (SvgViewModel8 m) => m.EnableEllipseTool, DualBindingMode.TwoWay);
					break;
				case SvgViewModel8.DrawTools.Line:
					button.BindDataContext(c => c.Checked, (SvgViewModel8 m) => m.EnableLineTool, DualBindingMode.TwoWay);
					break;

			}

			button.Click += (s, e) => { button.Checked = button.Checked != false; }; //preempt Eto exlusive radio button behavior which ignores the Checked state

			return button;
		}

		/// <summary>
		/// Shared by the button size and the icon lookup, so images are fetched at 32x32.
		/// </summary>
		static Size ButtonSize { get; } = new Size(32, 32);
	}

	//SvgCanvas8 -------------------------------------------------


	internal class SvgCanvas8 : PixelLayout
	{

		public SvgCanvas8()
		{

			BackgroundColor = TabPanelColors.BackgroundColor;

			// The canvas starts at the origin with no explicit size; OnSizeChanged later resizes
			// and moves it.
			Canvas = new SvgDrawable8();

			this.Add(Canvas, 0, 0);
		}

		public SvgDrawable8 Canvas { get; }

		SvgViewModel8 ViewModel => DataContext as SvgViewModel8;

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Layout is skipped until the control has a real size and a view model to supply the
			// world size.
			if (Width > 1 && Height > 1 && ViewModel is SvgViewModel8 texteditor)
			{
				var viewmodelsize = ViewModel.WorldSize;
				var controlsize = Size;
				// Computed in float so a non-integer aspect such as 3:2 keeps its fraction of 1.5.
				var worldratio = (float)viewmodelsize.Width / (float)viewmodelsize.Height;
				// Picks the largest whole-pixel cell size that fits both axes; the division is
				// integer, so it rounds down. For example, a 20x10 world in a 300x100 control
				// gives a ratio of 2, and 200 > 300 fails, so gridsize = 100/10 = 10 and the canvas
				// becomes 200x100.
				var gridsize = controlsize.Height * worldratio > controlsize.Width ? controlsize.Width / viewmodelsize.Width : controlsize.Height / viewmodelsize.Height;
				controlsize.Width = gridsize * viewmodelsize.Width;
				controlsize.Height = gridsize * viewmodelsize.Height;
				Canvas.GridSize = gridsize;
				// One extra pixel on each axis, so for a 200x100 grid the right and bottom edges
				// at 200 and 100 still lie inside the 201x101 drawable.
				Canvas.Size = new Size(controlsize.Width + 1, controlsize.Height + 1);
				// Centers the grid area in the control; a 300x100 control holding a 200x100 grid
				// gives x = 50 and y = 0.
				var x = (int)Math.Floor((Width - controlsize.Width) / 2.0f);
				var y = (int)Math.Floor((Height - controlsize.Height) / 2.0f);
				Move(Canvas, x, y);
			}
		}
	}

	//SvgDrawObject8 ---------------------------------------------

	internal class SvgClearDrawObjects8 : SvgElement
	{
		public SvgClearDrawObjects8() : base(Colors.Transparent, 1.0f, Colors.Transparent)
		{

		}

		public override string Shape => null;
		public override bool IsValid => true;

		public override string CreateNewElementString()
		{
			return null;
		}

		public override void Draw(Graphics g, SvgViewModel8 vm)
		{
			//this is the special clearing object
		}

		/// <summary>
		/// Both point methods return false, so this element never accepts a point.
		/// </summary>
		public override bool FirstPoint(PointF point1)
		{
			return false;
		}
		//if there is a second point
		public override bool SecondPoint(PointF point2)
		{
			return false;
		}
	}

	//SvgImportDrawObject8 ---------------------------------------

	internal class SvgImportDrawObjects8 : SvgElement
	{
		public SvgImportDrawObjects8(string fileName) : base(Colors.Transparent, 1.0f, Colors.Transparent)
		{
			FileName = fileName;
		}

		/// <summary>
		/// Only stored here; the element draws nothing and yields no element string.
		/// </summary>
		public string FileName { get; }

		public override string Shape => null;
		public override bool IsValid => true;

		public override string CreateNewElementString()
		{
			return null;
		}

		public override bool FirstPoint(PointF point1)
		{
			return false;
		}
		//if there is a second point
		public override bool SecondPoint(PointF point2)
		{
			return false;
		}

		public override void Draw(Graphics g, SvgViewModel8 vm)
		{
		}
	}

	//SvgPolylineObject8 -----------------------------------------

	internal class SvgPolylineObject8 : SvgElement
	{
		public SvgPolylineObject8(Color stroke, float strokeWidth, Color fill) : base(stroke, strokeWidth, fill)
		{
		}

		List<PointF> Points { get; } = new List<PointF>();

		public override string Shape => "polyline";

		/// <summary>
		/// Valid as soon as it holds a single point.
		/// </summary>
		public override bool IsValid => Points.Count > 0;

		public override string CreateNewElementString()
		{
			// Joins points as space-separated "x,y" pairs in invariant culture so decimals always
			// use '.', for example (1.5,2) and (3,4) give "1.5,2 3,4".
			String pointsString = null;
			foreach (var point in Points)
			{
				if (pointsString == null)
					pointsString = string.Format(CultureInfo.InvariantCulture, "{0},{1}", point.X, point.Y);
				else
					pointsString += string.Format(CultureInfo.InvariantCulture, " {0},{1}", point.X, point.Y);
			}
			// A lone point is padded with a second one a unit to the right, so "5,7" becomes "5,7
			// 6,7" and the polyline has a segment to render.
			if (Points.Count == 1)
				pointsString += string.Format(CultureInfo.InvariantCulture, " {0},{1}", Points[0].X + 1, Points[0].Y);
			// The base helpers supply the element opening and the attribute text; the element is
			// self-closed.
			return CreateNewElementStart() + FormatAttibuteString("points", pointsString) + "/>";
		}

		//drawing functions ================================

		public override bool FirstPoint(PointF point1)
		{
			// Clearing here starts a new stroke, while SecondPoint only appends, so repeated
			// SecondPoint calls keep extending the same line.
			Points.Clear();
			Points.Add(point1);
			return IsValid;
		}

		public override bool SecondPoint(PointF point2)
		{
			Points.Add(point2);
			return IsValid;
		}

		public override void Draw(Graphics g, SvgViewModel8 vm)
		{
		}
	}
}
