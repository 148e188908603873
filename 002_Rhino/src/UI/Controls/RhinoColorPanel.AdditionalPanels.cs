/*
 * Builds the simple layout of the color panel, handles its keyboard shortcuts, and supplies
 * helpers the color panes share: clamping, drawing component values in a corner of an area, and
 * building a labelled slider row. Controls find their data through the view model set as
 * DataContext. The pane dropdown, options icon, color list and main pane panel all bind to its
 * properties, and the main panel's content is rebuilt from the selected pane. AdditionalPanels
 * uses the space left over to decide whether a list of small controls stacks vertically, sits
 * beside the main layout, or is hidden, and raises Changed so the owner can read Content again.
 * CachedBitmap and CachedColorDrawable keep costly rendered color bitmaps, which are shared per
 * cache key through a static memory cache and regenerated on a short timer after the size changes.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Controls
{
	internal partial class RhinoColorPanel : Eto.Forms.Panel
	{
		/// <summary>
		/// The Checked state is bound to UseDecimals in both directions: it passes through
		/// unchanged when useDecimals is true and is inverted when it is false. An item created
		/// with false is therefore checked exactly when UseDecimals is false, and checking that
		/// item writes false back.
		/// </summary>
		static Eto.Forms.CheckMenuItem CreateUseDecimalCheck(string text, bool useDecimals)
		{
			var item = new Eto.Forms.CheckMenuItem { Text = text };
			item.BindDataContext(
				c => c.Checked,
				Eto.Forms.Binding.Property<RhinoColorPanelViewModel, bool>(m => m.UseDecimals).Convert(r => useDecimals ? r : !r, r => useDecimals ? r : !r));
			return item;
		}

		/// <summary>
		/// Min applies the upper bound first and Max then applies the lower bound, so when min &gt;
		/// max the result is min. Example: Clamp(5, 0, 3) gives Min(3, 5) = 3, then Max(0, 3) = 3.
		/// </summary>
		static double Clamp(double value, double min, double max) => Math.Max(min, Math.Min(max, value));
		static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
		static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));


		/// <summary>
		/// Starts at the center and lets each flag move one axis to an edge. Bottom is tested after
		/// Top and Right after Left, so when both flags of an axis are set, Bottom and Right win.
		/// </summary>
		static Eto.Drawing.PointF GetValueLocation(Eto.Drawing.RectangleF area, ValueLocation location)
		{
			var point = area.Center;
			if (location.HasFlag(ValueLocation.Top))
				point.Y = area.Top;
			if (location.HasFlag(ValueLocation.Bottom))
				point.Y = area.Bottom;
			if (location.HasFlag(ValueLocation.Left))
				point.X = area.Left;
			if (location.HasFlag(ValueLocation.Right))
				point.X = area.Right;
			return point;
		}

		/// <summary>
		/// The font is one point smaller than the system default, and its line height is converted
		/// to pixels with PixelsPerPoint. With a Bottom anchor the block starts values.Count lines
		/// above the point, so the last line ends at the bottom edge: 3 values at 14 px start 42 px
		/// up. With a Right anchor the block moves left by the widest value, or by measureString
		/// when it is given, so the column does not shift as the digits change.
		/// </summary>
		static void DrawValues(IList<string> values, Eto.Drawing.Graphics g, Eto.Drawing.RectangleF area, ValueLocation location = ValueLocation.BottomRight, bool useDecimals = false, string measureString = null)
		{
			var font = Eto.Drawing.SystemFonts.Default(Eto.Drawing.SystemFonts.Default().Size - 1);
			var brush = new Eto.Drawing.SolidBrush(ThemeSettings.Content.Text.Enabled);
			float lineHeight = font.LineHeight * g.PixelsPerPoint;
			var point = GetValueLocation(area, location);
			if (location.HasFlag(ValueLocation.Bottom))
				point.Y -= lineHeight * values.Count;
			if (location.HasFlag(ValueLocation.Right))
			{
				var size = Eto.Drawing.SizeF.Empty;
				if (measureString != null)
					size = g.MeasureString(font, measureString);
				else
				{
					foreach (var value in values)
					{
						size = Eto.Drawing.SizeF.Max(size, g.MeasureString(font, value));
					}
				}
				point.X -= size.Width;
			}
			foreach (var value in values)
			{
				g.DrawText(font, brush, point, value);
				point.Y += lineHeight;
			}
		}

		/// <summary>
		/// measureString is a fixed-width sample ("X: 9.999" or "X: 999"), so right alignment stays
		/// put while the H, S and L values change.
		/// </summary>
		static void DrawHslValues(Eto.Drawing.ColorHSL color, Eto.Drawing.Graphics g, Eto.Drawing.RectangleF area, ValueLocation location = ValueLocation.BottomRight, bool useDecimals = false)
		{
			DrawValues(
				new[]
				{
					$"H: {FormatComponent(color.H, 0, false, 255, useDecimals)}",
					$"S: {FormatComponent(color.S, 3, true, 100, useDecimals)}",
					$"L: {FormatComponent(color.L, 3, true, 100, useDecimals)}"
				},
				g,
				area,
				location,
				useDecimals,
				useDecimals ? "X: 9.999" : "X: 999");
		}

		/// <summary>
		/// The color list sits on the left. Beside it is a column holding the header row, the main
		/// pane, the alpha slider, and a 44x44 preview next to the swatches. The starting Size is a
		/// fixed 600x380.
		/// </summary>
		void CreateSimpleLayout()
		{
			Content = Horizontal(
				0,
				CreateColorListPanel(),
				Space(
					Vertical(
						Horizontal(
							2,
							// Select the pane you want to change, eg. RGB, HSL, HSV, etc
							new Eto.Forms.StackLayoutItem(CreatePaneSelector(), true),
							// Options, eg. integer/decimal
							OptionsIcon(),
							// Eye dropper to sample colors
							CreateEyeDropper()
						).With(r => r.VerticalContentAlignment = Eto.Forms.VerticalAlignment.Center),

						// Main panel visual +numeric inputs
						Space(CreateMainPanePanel()),

						// Alpha/opacity slider
						CreateAlphaSlider(),

						// Preview/Tint
						Horizontal(
							10,
							CreatePreview(new Eto.Drawing.Size(44, 44)),
							Space(CreateSwatches())
						))));

			Size = new Eto.Drawing.Size(600, 380);
		}

		public void HandleKeyPress(Eto.Forms.KeyEventArgs e)
		{
			// Switch pane with ctrl+(0-7)
			if (e.Modifiers == Eto.Forms.Application.Instance.CommonModifier && e.Key >= Eto.Forms.Keys.D0 && e.Key < Eto.Forms.Keys.D8)
			{
				if (Content.DataContext is RhinoColorPanelViewModel model)
				{
					// D0 through D7 map to indexes 0 through 7, so Ctrl+0 picks the first pane. An
					// index at or beyond Panes.Count is ignored and leaves the event unhandled.
					var index = (int)e.Key - (int)Eto.Forms.Keys.D0;
					if (index >= 0 && index < model.Panes.Count)
					{
						model.SelectedPane = model.Panes[index];
						e.Handled = true;
					}
				}
			}

			// Paste
			if (e.Key == Eto.Forms.Keys.V && e.Modifiers == Eto.Forms.Application.Instance.CommonModifier)
			{
				var clipboard = new Eto.Forms.Clipboard();
				// A structured clipboard color is preferred. Text is parsed only when no color
				// object is present, and when neither gives a color the event stays unhandled.
				var color = clipboard.GetObject<Eto.Drawing.Color?>(Eto.Forms.DataFormats.Color);
				if (color == null && clipboard.ContainsText && Eto.Drawing.Color.TryParse(clipboard.Text, out var textColor))
					color = textColor;
				if (color != null)
				{
					_model.Color = color.Value;
					e.Handled = true;
				}
			}
			
			// Copy
			if (e.Key == Eto.Forms.Keys.C && e.Modifiers == Eto.Forms.Application.Instance.CommonModifier)
			{
				var clipboard = new Eto.Forms.Clipboard();
				// The clipboard gets both the color object and its hex text, so a paste works into
				// text-only targets as well as color-aware ones.
				clipboard.SetObject(_model.Color, Eto.Forms.DataFormats.Color);
				clipboard.Text = _model.Color.ToHex();
				e.Handled = true;
			}
		}

		protected override void OnKeyDown(Eto.Forms.KeyEventArgs e)
		{
			// The base handler runs only for keys the shortcuts did not consume.
			HandleKeyPress(e);

			if (!e.Handled)
				base.OnKeyDown(e);
		}

		// Color list panel
		static ColorListPanel CreateColorListPanel()
		{
			// The right padding uses the panel spacing width, which separates the list from the
			// column beside it.
			var colorListPanel = new ColorListPanel
			{
				Padding = new Eto.Drawing.Padding(0, 0, RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel).Width, 0)
			};
			// The view model is read from DataContext when the event fires, not when the panel is
			// created, so a later DataContext change is honoured.
			colorListPanel.Selected += (sender, e) => (colorListPanel.DataContext as RhinoColorPanelViewModel)?.OnColorSelected(EventArgs.Empty);
			colorListPanel.BindDataContext(c => c.Width, (RhinoColorPanelViewModel m) => m.ColorListWidth);
			colorListPanel.BindDataContext(c => c.Visible, (RhinoColorPanelViewModel m) => m.ShowColorList);
			return colorListPanel;
		}

		// Panel for specialized color pane (rgb, hsv, hsl, cmyk, etc)
		Eto.Forms.Control CreateMainPanePanel()
		{
			var panel = new Eto.Forms.Panel();
			// Each change of SelectedPane builds a new control through CreateControl, and a null
			// pane gives empty content. The Changing handler unbinds the outgoing content first,
			// so the old pane's bindings stop following the model.
			panel.BindDataContext(c => c.Content, Eto.Forms.Binding.Property((RhinoColorPanelViewModel m) => m.SelectedPane).Convert(c => c?.CreateControl())).Changing += (sender, e) =>
			{
				panel.Content?.Unbind();
			};
			return panel;
		}

		// Combobox to pick the color pane (RGB, HSV, HSL, CMYK, etc)
		Eto.Forms.Control CreatePaneSelector()
		{
			var control = new Eto.Forms.DropDown { ItemTextBinding = Eto.Forms.Binding.Property((PaneInfo i) => i.Name) };
			control.BindDataContext(c => c.DataStore, (RhinoColorPanelViewModel m) => m.Panes);
			// The selection is bound to SelectedPane, which HandleKeyPress also sets, so the
			// dropdown follows the Ctrl+digit shortcuts.
			control.SelectedValueBinding.BindDataContext((RhinoColorPanelViewModel m) => m.SelectedPane);
			return control;
		}

		// Options icon to pick the color format (eg. 255 or 1.0, hex, etc)
		Eto.Forms.Control OptionsIcon()
		{
			var icon = new Eto.Forms.ImageView { Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.IcoGearIco).WithSize(16, 16) };
			icon.BindDataContext(c => c.Visible, (RhinoColorPanelViewModel m) => m.HasOptions);
			icon.MouseDown += Options_MouseDown;
			return icon;
		}

		void Options_MouseDown(object sender, Eto.Forms.MouseEventArgs e)
		{
			// The menu's DataContext is the model, so items that bind through DataContext, such as
			// those from CreateUseDecimalCheck, resolve against it. The menu is empty when there
			// is no selected pane or no CreateOptions delegate.
			var contextMenu = new Eto.Forms.ContextMenu();
			contextMenu.DataContext = _model;
			foreach (var item in _model.SelectedPane?.CreateOptions?.Invoke() ?? Enumerable.Empty<Eto.Forms.MenuItem>())
			{
				contextMenu.Items.Add(item);
			}
			contextMenu.Show();
			e.Handled = true;
		}

		static Eto.Forms.DynamicTable AddSlider(Eto.Forms.DynamicLayout layout, string label, Eto.Forms.Control slider, Eto.Forms.Control numeric)
		{
			// The group uses the layout's horizontal spacing and no vertical spacing. The optional
			// label sits above a row where the slider stretches and the numeric control keeps its
			// own width. The group's table is returned.
			var dynamicTable = layout.BeginVertical(spacing: new Eto.Drawing.Size(layout.DefaultSpacing?.Width ?? 0, 0));
			if (label != null)
				layout.Add(new Eto.Forms.Label { Text = label, TextAlignment = Eto.Forms.TextAlignment.Left });
			layout.BeginHorizontal();
			layout.Add(slider, true);
			layout.Add(numeric);
			layout.EndHorizontal();
			layout.EndVertical();
			return dynamicTable;
		}

		/// <summary>
		/// Letters are accepted in either case. Char.IsDigit also returns true for Unicode decimal
		/// digits outside 0-9.
		/// </summary>
		internal static bool IsHexDigit(char c) => Char.IsDigit(c) || c >= 'A' && c <= 'F' || c >= 'a' && c <= 'f';

		// Additional panels just below color preview in the simple layout... handles layout based on available space and other parameters
		class AdditionalPanelPaintEventArgs : System.EventArgs
		{
			public object DataContext { get; }
			public Eto.Drawing.Graphics Graphics { get; }
			public AdditionalPanelItem Item { get; }
			public Eto.Drawing.RectangleF Area { get; }

			public AdditionalPanelPaintEventArgs(Eto.Drawing.Graphics graphics, AdditionalPanelItem item, Eto.Drawing.RectangleF area, object dataContext)
			{
				Area = area;
				Item = item;
				Graphics = graphics;
				DataContext = dataContext;
			}
		}

		class AdditionalPanelItem
		{
			/// <summary>
			/// Computed on the first read of NeededSize and kept from then on. Later changes to
			/// MinimumSize or to the control do not change it.
			/// </summary>
			Eto.Drawing.Size? _neededSize;

			public Eto.Forms.Control Control;

			public Eto.Drawing.Size MinimumSize;

			public bool Visible => Control.Visible;

			public Eto.Drawing.Size NeededSize
			{
				get
				{
					if (_neededSize == null)
					{
						var size = MinimumSize;
						// The preferred size is taken with unbounded space and rounded up, then
						// each positive MinimumSize component replaces its axis. Example: a
						// preferred size of 120.3x40.2 becomes 121x41, and a MinimumSize of 0x60
						// turns that into 121x60.
						var neededSize = Eto.Drawing.Size.Ceiling(Control.GetPreferredSize(Eto.Drawing.SizeF.MaxValue));
						if (size.Width > 0)
							neededSize.Width = size.Width;
						if (size.Height > 0)
							neededSize.Height = size.Height;
						_neededSize = neededSize;
					}
					return _neededSize.Value;
				}
			}

			System.Action<AdditionalPanelPaintEventArgs> _paint;

			internal void OnPaint(Eto.Drawing.Graphics graphics, Eto.Drawing.RectangleF area, object context)
			{
				// The callback runs only for items whose control is hidden, so it draws in the
				// drawable's area in place of that control.
				if (!Visible)
				{
					_paint?.Invoke(new AdditionalPanelPaintEventArgs(graphics, this, area, context));
				}
			}

			public AdditionalPanelItem(Eto.Forms.Control control, Eto.Drawing.Size? minimumSize = null, System.Action<AdditionalPanelPaintEventArgs> paint = null)
			{
				Control = control;
				MinimumSize = minimumSize ?? Eto.Drawing.Size.Empty;
				_paint = paint;
			}

			/// <summary>
			/// Lets plain controls be passed to AdditionalPanels.Create, with no minimum size and
			/// no paint callback.
			/// </summary>
			public static implicit operator AdditionalPanelItem(Eto.Forms.Control control)
			{
				return new AdditionalPanelItem(control);
			}
		}

		class AdditionalPanels
		{
			/// <summary>
			/// _currentAvailableSpace lets Calculate skip the work when the space is unchanged.
			/// _changed is set when the orientation or any item's visibility changes, and it is
			/// cleared when Content is read.
			/// </summary>
			Eto.Drawing.Size _currentAvailableSpace;
			bool _changed;
			Eto.Forms.Orientation? currentOrientation;
			Eto.Drawing.Size usedSpace;

			public Eto.Drawing.Size Spacing { get; set; }

			public Eto.Drawing.Padding PaintPadding { get; set; }

			/// <summary>
			/// Only the first panel decides the orientation. With an empty Panels list the indexer
			/// throws, so Calculate needs at least one item.
			/// </summary>
			Eto.Drawing.Size MinimumSpaceNeeded => Panels[0].NeededSize;

			public event System.EventHandler Changed;

			Eto.Forms.Orientation? PanelOrientation
			{
				get
				{
					// Vertical is preferred whenever the height fits. Example: 200x50 available
					// against a need of 150x60 fails on height (50 < 60) but fits on width, so the
					// result is Horizontal.
					var available = _currentAvailableSpace;
					var needed = MinimumSpaceNeeded;

					// vertical orientation if there's enough height
					if (available.Height >= needed.Height)
						return Eto.Forms.Orientation.Vertical;

					// horizontal orientation if there's enough width
					if (available.Width >= needed.Width)
						return Eto.Forms.Orientation.Horizontal;

					// not enough space, hide panels
					return null;
				}
			}

			public static AdditionalPanels Create(Eto.Drawing.Size spacing, Eto.Drawing.Padding paintPadding, System.Action changed, params AdditionalPanelItem[] panels)
			{
				var additional = new AdditionalPanels();
				additional.Spacing = spacing;
				additional.PaintPadding = paintPadding;
				if (changed != null)
					additional.Changed += (sender, e) => changed();
				if (panels != null)
				{
					foreach (var item in panels)
						additional.Panels.Add(item);
				}
				return additional;
			}

			public List<AdditionalPanelItem> Panels { get; } = new List<AdditionalPanelItem>();

			public AdditionalPanels()
			{
			}

			public Eto.Drawing.Size Calculate(Eto.Drawing.Size totalSize, Eto.Drawing.Size requiredSize)
			{
				// Example: a total of 600x380, a required size of 400x300 and spacing of 10x10
				// leave 190x70. An unchanged result returns the previous usedSpace without raising
				// Changed.
				var available = totalSize - requiredSize - Spacing;
				if (available == _currentAvailableSpace)
					return usedSpace;

				_currentAvailableSpace = available;
				usedSpace = Eto.Drawing.Size.Empty;

				// not enough space for vertical/horizontal orientation, so hide panels
				var newOrientation = PanelOrientation;

				// orientation changed, so we can update layout
				if (currentOrientation != newOrientation)
				{
					_changed = true;
					currentOrientation = newOrientation;
				}

				if (currentOrientation == Eto.Forms.Orientation.Horizontal)
				{
					// horizontal orientation can use the full height
					available.Height = totalSize.Height;
				}

				// go through each panel deciding if will fit or not
				foreach (var item in Panels)
				{
					var minSize = item.NeededSize;
					var wasVisible = item.Control.Visible;
					// An item fits only when the remaining height is strictly greater than its
					// need, and its height is subtracted whether or not it fits. Visible items
					// therefore always form a leading run. Example: 70 px against heights 30, 30,
					// 20 shows the first two (70 → 40 → 10) and hides the third (10 < 20).
					var visible = newOrientation != null && available.Height > minSize.Height;
					available.Height -= minSize.Height;

					// visibility changed
					if (visible != wasVisible)
					{
						item.Control.Visible = visible;
						_changed = true;
					}

					if (visible)
					{
						if (currentOrientation == Eto.Forms.Orientation.Vertical)
						{
							// In vertical mode the used height is the sum of the visible items'
							// heights. A null orientation hides every item and returns an empty
							// size.
							usedSpace.Height += item.NeededSize.Height;

							// width filled with layout parent, has to be filled in OnSizeChanged
							item.Control.Width = -1;
						}
						else
						{
							// width is set here since it won't change the control's size
							item.Control.Width = _currentAvailableSpace.Width;
						}
					}
				}

				if (currentOrientation == Eto.Forms.Orientation.Horizontal)
				{
					// panels beside the layout use the available width
					usedSpace.Width = _currentAvailableSpace.Width;
				}

				if (_changed)
					Changed?.Invoke(this, EventArgs.Empty);

				return usedSpace;
			}

			Eto.Forms.Control UpdateLayout()
			{
				// In vertical mode a single table holds the items under a scaling empty row, which
				// pushes them to the bottom. Otherwise the items go into an inner table in the
				// second cell of the outer table's row, and a scaling row is added below them as
				// well. The method returns null when no item is visible.
				var table = new Eto.Forms.TableLayout();
				var content = currentOrientation == Eto.Forms.Orientation.Vertical
						? table
						: new Eto.Forms.TableLayout();
				if (currentOrientation != Eto.Forms.Orientation.Vertical)
					table.Rows.Add(new Eto.Forms.TableRow(null, content));
				content.Rows.Add(new Eto.Forms.TableRow { ScaleHeight = true });
				var hasItems = false;
				foreach (var item in Panels)
				{
					if (item.Control.Visible)
					{
						content.Rows.Add(item.Control);
						hasItems = true;
					}
				}

				if (!hasItems)
					return null;

				if (currentOrientation == Eto.Forms.Orientation.Horizontal)
					content.Rows.Add(new Eto.Forms.TableRow { ScaleHeight = true });

				return table;
			}

			void UpdateSizes()
			{
				// Gives each visible item the available width, as Calculate does in horizontal
				// mode.
				if (currentOrientation == Eto.Forms.Orientation.Horizontal)
				{
					// update widths so controls are centered (if possible)
					for (int i = 0; i < Panels.Count; i++)
					{
						var item = Panels[i];
						if (item.Control.Visible)
							item.Control.Width = _currentAvailableSpace.Width;
					}
				}
			}

			Eto.Forms.Control content;
			public Eto.Forms.Control Content
			{
				get
				{
					// The layout is rebuilt only after Calculate has flagged a change. Reading
					// Content clears the flag, and in between the same control is returned.
					if (_changed)
					{
						content = UpdateLayout();
						_changed = false;
					}
					return content;
				}
			}

			public void OnPaint(Eto.Drawing.Graphics graphics, Eto.Drawing.RectangleF drawArea, object context)
			{
				// drawArea is a local copy, so the inset does not affect the caller, and every
				// item receives the same padded area.
				drawArea.Inset(PaintPadding);
				for (int i = 0; i < Panels.Count; i++)
				{
					var item = Panels[i];
					item.OnPaint(graphics, drawArea, context);
				}
			}
		}

		class AlternateHsvColorWheel : CachedColorDrawable {
			const double RadiansToDegrees = 180.0 / Math.PI;
			const double DegreesToRadians = Math.PI / 180.0;

			protected override void DrawBitmap(Bitmap bitmap, bool isNew) {
				// Pixels are drawn only into a newly created bitmap. An in-place update of a
				// bitmap of the same size leaves its pixels as they were.
				if (isNew) {
					using (var bd = bitmap.Lock()) {
						DrawColorWheel(bd);
					}
				}
			}

			unsafe void DrawColorWheel(BitmapData bd) {
				var innerDiameter = 30;
				var size = bd.Image.Size;

				// we only draw the top half of the cirlce, so it doesn't conflict with the other wheel
				var center = (Point)(size / 2); // add for spacing
				center.X += innerDiameter;
				var diameter = Math.Min(size.Width - center.X - innerDiameter, size.Height - center.Y);
				var start = center - diameter;

				// Points at the square's first pixel: start.Y rows of ScanWidth bytes, plus
				// start.X pixels. Each pixel is written as one 32-bit int, which matches the
				// Format32bppRgba bitmaps that CachedBitmap creates.
				var basePoint = (byte*)(void*)bd.Data;
				basePoint += start.Y * bd.ScanWidth;
				basePoint += start.X * bd.BytesPerPixel;

				for (int yy = -diameter; yy < diameter; yy++) {
					var dest = (int*)basePoint;
					for (int xx = -diameter; xx < diameter; xx++) {
						var hyp = Math.Sqrt(xx * xx + yy * yy);

						// Pixels outside the radius are skipped but still stepped over, so dest
						// stays aligned within the row.
						if (hyp > diameter) {
							dest++;
						} else {
							// Atan2 gives -180 to 180 degrees; hue is wrapped into 0 to 360, with
							// saturation rising from the center to the rim.
							var angle = Math.Atan2(yy, xx) * RadiansToDegrees;
							if (angle < 0)
								angle += 360.0;
							// Saturation runs from 0 at the center to 1 at the rim, value stays at
							// 1, and TranslateArgbToData converts the color to the bitmap's byte
							// order.
							var saturation = hyp / diameter;
							var value = 1.0;

							var color = new Eto.Drawing.ColorHSB((float)angle, (float)saturation, (float)value).ToColor();
							*dest++ = bd.TranslateArgbToData(color.ToArgb());
						}
					}
					// next line
					basePoint += bd.ScanWidth;
				}
			}
		}

		class CachedBitmap : IDisposable
		{
			Bitmap _bitmap;
			bool _needsUpdate;

			public CachedBitmap()
			{
			}

			public void SetNeedsUpdate()
			{
				_needsUpdate = true;
			}

			public bool NeedsNewBitmap(Size size)
			{
				// A new bitmap is needed when one was flagged, when none exists yet, or when the
				// size differs.
				return _needsUpdate || _bitmap == null || _bitmap.Size != size;
			}
			public Bitmap GetBitmap()
			{
				return _bitmap;
			}
			public bool GenerateBitmap(Size size, DrawCachedBitmapDelegate draw)
			{
				// When the size matches, the bitmap is redrawn in place only if it was flagged,
				// and the return value reports whether drawing happened. A zero or negative size
				// keeps the old bitmap. Otherwise the new bitmap is fully drawn before the old one
				// is disposed and replaced.
				if (_bitmap != null && _bitmap.Size == size)
				{
					if (_needsUpdate)
					{
						draw(_bitmap, false);
						_needsUpdate = false;
						return true;
					}
					return false;
				}
				if (size.Width <= 0 || size.Height <= 0)
					return false;
				_needsUpdate = false;
				var bitmap = new Bitmap(size, PixelFormat.Format32bppRgba);
				draw(bitmap, true);
				_bitmap?.Dispose();
				_bitmap = bitmap;
				return true;
			}

			public void Dispose()
			{
				_bitmap?.Dispose();
				_bitmap = null;
			}
		}

		abstract partial class CachedColorDrawable : ColorDrawable
		{
			/// <summary>
			/// spaceUsed is subtracted from Size both when centering the bitmap and when painting
			/// the additional panels.
			/// </summary>
			CachedBitmap _bitmap;
			Size spaceUsed;

			// must keep reference to the delegate to prevent GC collection of it.
			DrawCachedBitmapDelegate _draw;

			/// <summary>
			/// The cache is static, so every instance whose CacheKey matches (by default each one
			/// of the same type) shares one CachedBitmap.
			/// </summary>
			static System.Runtime.Caching.MemoryCache Cache;

			UITimer generateTimer;
			Size? lastSize;

			CachedBitmap Bitmap
			{
				get
				{
					// The first lookup in the process creates the cache and skips the search,
					// since the cache is empty then. A reused bitmap is flagged for redraw before
					// this instance paints with it. A new one is added with a 20-minute sliding
					// expiration. A null key gives a private bitmap that is not cached.
					if (_bitmap != null)
						return _bitmap;
					var key = CacheKey;
					if (key != null)
					{
						if (Cache == null)
							Cache = new System.Runtime.Caching.MemoryCache("RhinoColorPanel Cache");
						else
							_bitmap = Cache.Get(key) as CachedBitmap;
						if (_bitmap == null)
						{
							_bitmap = new CachedBitmap();
							Cache.Add(key, _bitmap, new System.Runtime.Caching.CacheItemPolicy { SlidingExpiration = DefaultSlidingExpiration });
						}
						else
						{
							_bitmap.SetNeedsUpdate();
						}
					}
					else
						_bitmap = new CachedBitmap();
					return _bitmap;
				}
			}

			static TimeSpan DefaultSlidingExpiration => TimeSpan.FromMinutes(20);

			protected virtual string CacheKey => GetType().Name;

			public CachedColorDrawable()
			{
				_draw = DrawBitmap;
			}

			protected virtual Size BitmapSize => ScaledSize;

			protected Rectangle BitmapRect
			{
				get
				{
					var bitmapRect = GetBitmapRect();
					// The bitmap is centered in Size minus spaceUsed, with the offset clamped at
					// zero. Example: a Size of 300x200, spaceUsed of 0x40 and a 200x100 rect give
					// the location (50,30).
					bitmapRect.Location = (Point)Size.Max(Size.Empty, (Size - spaceUsed - bitmapRect.Size) / 2);
					return bitmapRect;
				}
			}

			protected virtual Rectangle GetBitmapRect()
			{
				return new Rectangle(Size);
			}

			protected abstract void DrawBitmap(Eto.Drawing.Bitmap bitmap, bool isNew);

			protected void SetBitmapNeedsUpdate()
			{
				// Invalidate causes another OnPaint, and that paint redraws the flagged bitmap.
				Bitmap.SetNeedsUpdate();
				Invalidate();
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				var newSize = BitmapSize;
				if (Bitmap.NeedsNewBitmap(newSize))
				{
					// With no bitmap yet, it is generated during this paint so something can be
					// shown. Otherwise the regeneration is deferred to a UI timer with a 0.01 s
					// interval, which is created once and restarted on each such paint, and the
					// old bitmap is drawn in the meantime.
					if (Bitmap.GetBitmap() == null)
					{
						Bitmap.GenerateBitmap(newSize, _draw);
					}
					else
					{
						if (generateTimer == null)
						{
							generateTimer = new UITimer(GenerateBitmap);
							generateTimer.Interval = 0.01;
						}
						generateTimer.Start();
					}
				}
				var bitmap = Bitmap.GetBitmap();
				if (bitmap != null)
					e.Graphics.DrawImage(bitmap, BitmapRect);
				// The additional panels paint over the area that is left after spaceUsed is
				// removed.
				AdditionalPanels?.OnPaint(e.Graphics, new RectangleF(Size - spaceUsed), DataContext);
			}
		}
	}
}
