/*
 * Draws a colour-source picker as a swatch with an optional drop-down arrow. A primary click opens
 * a context menu offering source modes, preset colours, the sibling button's value, a custom
 * colour dialog and, for the display role, a sync toggle. The host pushes state in through
 * SourceMode, ExplicitColor, ResolvedColor, Varies and IsModified; each setter ignores equal
 * values and otherwise repaints. Each source, preset, sibling or custom choice clears the varies
 * state, writes the new mode and colours through those setters, and only then raises ValueChanged,
 * so listeners read already-updated properties. The menu is rebuilt from the Show flags and
 * delegates every time it opens.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Controls;

class DisplayAndPrintColorPickerButton : Drawable
{
	const int c_button_height = 24;
	const int c_button_min_width = 22;
	const int c_icon_size = 16;
	const int c_outline_inset = 1;
	const int c_triangle_area_width = 14;
	/// <summary>
	/// One menu instance is reused; BuildMenu clears and refills it on every open.
	/// </summary>
	readonly ContextMenu m_menu;
	Color m_explicit_color;
	bool m_is_modified;
	/// <summary>
	/// Blocks a second open while the menu is showing; it is set just before Show and cleared only
	/// by the menu's Closed event.
	/// </summary>
	bool m_menu_open;
	/// <summary>
	/// While true, paint draws a crossed-out white swatch in place of the mode or colour, and the
	/// tooltip reads Varies.
	/// </summary>
	bool m_varies;
	Color m_resolved_color;
	DisplayAndPrintColorSourceMode m_source_mode;

	/// <summary>
	/// When false, the swatch spans the whole outline and no arrow area is reserved or drawn.
	/// </summary>
	public bool DrawArrow { get; set; } = true;

	public DisplayAndPrintColorPickerButton()
	{
		// macOS gets a 26 px tall control; other platforms use 24.
		var button_height = HostUtils.RunningOnOSX ? 26 : c_button_height;

		Height = button_height;
		MinimumSize = new Size(c_button_min_width, button_height);
		BackgroundColor = Colors.Transparent;
		m_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
		m_explicit_color = Colors.Black;
		m_resolved_color = Colors.White;
		m_menu = new ContextMenu();
		// Without this reset, m_menu_open would stay true and every later click would be ignored.
		m_menu.Closed += OnMenuClosed;
		// Paint draws a translucent veil when disabled, so an Enabled change must trigger a
		// repaint.
		EnabledChanged += (_, _) => Invalidate();
	}

	/// <summary>
	/// Mode icons drawn in the swatch and beside menu items; ByObject uses HatchPatternImage
	/// instead when UseHatchPatternForByObject is set.
	/// </summary>
	public Icon ByLayerImage { get; set; }
	public Icon ByObjectImage { get; set; }
	public Icon ByParentImage { get; set; }
	public Icon HatchPatternImage { get; set; }
	public Icon ViewportImage { get; set; }
	/// <summary>
	/// Swaps the ByObject label, tooltip and icon to the hatch-pattern variants.
	/// </summary>
	public bool UseHatchPatternForByObject { get; set; }
	public ColorPickerButtonRole Role { get; set; }
	public string Label { get; set; }
	/// <summary>
	/// The Show flags are read only by BuildMenu, so a change takes effect the next time the menu
	/// opens.
	/// </summary>
	public bool ShowByLayer { get; set; }
	public bool ShowByObject { get; set; }
	public bool ShowByParent { get; set; }
	public bool ShowViewport { get; set; }
	public bool ShowNone { get; set; }

	public bool IsModified
	{
		get => m_is_modified;
		set
		{
			if (m_is_modified == value)
				return;

			m_is_modified = value;
			Invalidate();
		}
	}

	/// <summary>
	/// When set, the menu gains a copy item previewing the sibling's current mode and colour; the
	/// delegate is called again on click, so the copied value is read fresh.
	/// </summary>
	public Func<(DisplayAndPrintColorSourceMode SourceMode, Color Color)> GetSiblingState { get; set; }
	/// <summary>
	/// The sync item appears only for the Display role when both lock delegates are set.
	/// </summary>
	public Action<bool> OnLockToggled { get; set; }
	public Func<bool> GetLockState { get; set; }

	public bool Varies
	{
		get => m_varies;
		set
		{
			if (m_varies == value)
				return;

			m_varies = value;
			UpdateTooltip();
			Invalidate();
		}
	}

	public DisplayAndPrintColorSourceMode SourceMode
	{
		get => m_source_mode;
		set
		{
			if (m_source_mode == value)
				return;

			m_source_mode = value;
			UpdateTooltip();
			Invalidate();
		}
	}

	public Color ExplicitColor
	{
		get => m_explicit_color;
		set
		{
			if (m_explicit_color == value)
				return;

			m_explicit_color = value;
			UpdateTooltip();
			Invalidate();
		}
	}

	public Color ResolvedColor
	{
		get => m_resolved_color;
		set
		{
			if (m_resolved_color == value)
				return;

			m_resolved_color = value;
			Invalidate();
		}
	}

	public event EventHandler ValueChanged;

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		ThemeSettings.ThemeChanged += OnThemeChanged;
		// Label has no setter side effects, so this is where a Label assigned after construction
		// first reaches the tooltip.
		UpdateTooltip();
	}

	protected override void OnUnLoad(EventArgs e)
	{
		base.OnUnLoad(e);
		// Unsubscribing here pairs with OnLoad, so the theme event holds this handler only while
		// the control is loaded.
		ThemeSettings.ThemeChanged -= OnThemeChanged;
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);

		var graphics = e.Graphics;
		var background = ThemeSettings.Content.Background;
		// A modified value is outlined in the theme highlight; otherwise the border is the
		// background shifted in lightness by GetThemeBorderColor.
		var outline = m_is_modified
			? ThemeSettings.Content.Highlight
			: GetThemeBorderColor(background);
		var outer_rect = GetOuterRect();
		var swatch_rect = GetSwatchRect();
		var arrow_rect = GetArrowRect();

		graphics.FillRectangle(Colors.Transparent, new RectangleF(0, 0, Width, Height));

		var text_box_background = ThemeSettings.Content.List.Enabled.Background;
		// Mixed values skip the mode and colour drawing entirely and return at the end of this
		// block.
		if (m_varies)
		{
			var mixed_stroke = Color.FromArgb(180, 60, 60, 255);
			// Flooring snaps the swatch to whole pixels so the 1 px frame and diagonal stay crisp.
			var mixed_swatch_rect = new RectangleF(
				(float)Math.Floor(swatch_rect.X),
				(float)Math.Floor(swatch_rect.Y),
				(float)Math.Floor(swatch_rect.Width),
				(float)Math.Floor(swatch_rect.Height));

			graphics.FillRectangle(Colors.White, mixed_swatch_rect);
			if (DrawArrow)
				graphics.FillRectangle(text_box_background, arrow_rect);
			graphics.DrawRectangle(outline, outer_rect);
			if (DrawArrow && !HostUtils.RunningOnOSX)
				graphics.DrawLine(outline, new PointF(arrow_rect.Left, outer_rect.Top), new PointF(arrow_rect.Left, outer_rect.Bottom));

			using (var pen = new Pen(mixed_stroke, 1))
			{
				graphics.DrawRectangle(pen, mixed_swatch_rect);
				// The diagonal runs from the top-right to the bottom-left corner of the swatch.
				graphics.DrawLine(
					pen,
					new PointF((float)Math.Floor(mixed_swatch_rect.Right), (float)Math.Floor(mixed_swatch_rect.Top)),
					new PointF((float)Math.Floor(mixed_swatch_rect.Left), (float)Math.Floor(mixed_swatch_rect.Bottom)));
			}
			if (DrawArrow)
				DrawPlatformArrow(graphics);
			if (!Enabled)
			{
				var bg = ThemeSettings.Content.Background;
				// Eto colour channels are floats from 0 to 1 while FromArgb takes 0–255 integers,
				// so each channel is scaled by 255; for example, 0.5 becomes 127. Alpha 140 gives
				// a partial veil.
				bg = Color.FromArgb((int)(bg.R * 255), (int)(bg.G * 255), (int)(bg.B * 255), 140);
				graphics.FillRectangle(bg, outer_rect);
				graphics.DrawRectangle(outline, outer_rect);
			}
			return;
		}

		// Only Color mode shows the explicit colour; other modes sit on the text-box background so
		// their icon reads like a field.
		var swatch_color = m_source_mode == DisplayAndPrintColorSourceMode.Color
			? m_explicit_color
			: text_box_background;

		// The checkerboard shows for None and for explicit colours with alpha below 1; None leaves
		// it uncovered because the fill below is skipped.
		if (m_source_mode == DisplayAndPrintColorSourceMode.None || (m_source_mode == DisplayAndPrintColorSourceMode.Color && m_explicit_color.A < 1.0f))
			DrawCheckerboard(graphics, swatch_rect);

		if (m_source_mode != DisplayAndPrintColorSourceMode.None)
			graphics.FillRectangle(swatch_color, swatch_rect);
		if (DrawArrow)
			graphics.FillRectangle(text_box_background, arrow_rect);
		graphics.DrawRectangle(outline, outer_rect);
		if (DrawArrow && !HostUtils.RunningOnOSX)
			graphics.DrawLine(outline, new PointF(arrow_rect.Left, outer_rect.Top), new PointF(arrow_rect.Left, outer_rect.Bottom));

		// The 16 px icon is centred in the swatch; at 24 px height the outer rect is 22 tall from
		// y = 1, so the icon top is 1 + (22 − 16) / 2 = 4. None yields no image, so nothing is
		// drawn.
		if (m_source_mode != DisplayAndPrintColorSourceMode.Color)
		{
			var source_image = GetSourceImage(m_source_mode);
			if (source_image != null)
			{
				var image_position = new PointF(
					(float)Math.Floor(swatch_rect.X + ((swatch_rect.Width - c_icon_size) * 0.5f)),
					(float)Math.Floor(swatch_rect.Y + ((swatch_rect.Height - c_icon_size) * 0.5f)));
				graphics.DrawImage(source_image, new RectangleF(image_position.X, image_position.Y, c_icon_size, c_icon_size));
			}
		}
		if (DrawArrow)
			DrawPlatformArrow(graphics);

		if (!Enabled)
		{
			var bg = ThemeSettings.Content.Background;
			bg = Color.FromArgb((int)(bg.R * 255), (int)(bg.G * 255), (int)(bg.B * 255), 140);
			graphics.FillRectangle(bg, outer_rect);
			graphics.DrawRectangle(outline, outer_rect);
		}
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);

		// Only a primary press on an enabled control opens the menu.
		if (!Enabled || e.Buttons != MouseButtons.Primary)
			return;

		if (m_menu_open)
			return;

		m_menu_open = true;
		BuildMenu();
		// The menu opens just below the control's bottom-left corner.
		m_menu.Show(this, new PointF(0f, Height));
	}

	void OnThemeChanged(object sender, EventArgs e)
	{
		var ctl = this;
		// The repaint is queued on the UI thread, and Parent and Loaded are checked when it runs
		// because the control may have been removed before the callback executes.
		Application.Instance.AsyncInvoke(() =>
		{
			if (ctl.Parent != null && ctl.Loaded)
				ctl.Invalidate();
		});
	}

	void OnMenuClosed(object sender, EventArgs e)
	{
		m_menu_open = false;
	}

	void OnCopySiblingClick(object sender, EventArgs e)
	{
		if (GetSiblingState == null)
			return;

		// The field is cleared directly; the property setters that follow repaint and refresh the
		// tooltip when their values change.
		m_varies = false;
		(var source_mode, var color) = GetSiblingState();
		SourceMode = source_mode;

		if (source_mode == DisplayAndPrintColorSourceMode.Color)
		{
			ExplicitColor = color;
			ResolvedColor = color;
		}
		else
		{
			// Non-colour modes set ResolvedColor to the theme background and leave ExplicitColor
			// alone, so "Other colour" still starts from the last explicit colour.
			ResolvedColor = ThemeSettings.Content.Background;
		}

		ValueChanged?.Invoke(this, EventArgs.Empty);
	}

	void OnOtherColorClick(object sender, EventArgs e)
	{
		var initial_color = m_explicit_color;
		var typical_none_color = Colors.White;
		typical_none_color.A = 0f;
		// A colour equal to white with alpha 0 would open the dialog fully transparent, so it
		// starts at opaque white instead.
		if (initial_color == typical_none_color)
			initial_color = Colors.White;

		var dialog = new ColorDialog
		{
			Color = initial_color,
			AllowAlpha = true
		};
		// Cancelling leaves every value unchanged and raises no event.
		if (dialog.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok)
			return;

		m_varies = false;
		SourceMode = DisplayAndPrintColorSourceMode.Color;
		ExplicitColor = dialog.Color;
		ResolvedColor = dialog.Color;
		ValueChanged?.Invoke(this, EventArgs.Empty);
	}

	void UpdateTooltip()
	{
		if (m_varies)
		{
			ToolTip = (string.IsNullOrEmpty(Label) ? string.Empty : Label + ": ") + DisplayAndPrintColorStrings.Varies;
			return;
		}

		var prefix = string.IsNullOrEmpty(Label) ? string.Empty : Label + ": ";
		// Color mode falls through to the default arm, which names the explicit colour or formats
		// it as hex.
		var text = m_source_mode switch
		{
			DisplayAndPrintColorSourceMode.ByLayer => DisplayAndPrintColorStrings.ByLayer,
			DisplayAndPrintColorSourceMode.ByObject => UseHatchPatternForByObject
				? DisplayAndPrintColorStrings.HatchPatternColor
				: DisplayAndPrintColorStrings.ByObject,
			DisplayAndPrintColorSourceMode.ByParent => DisplayAndPrintColorStrings.ByParent,
			DisplayAndPrintColorSourceMode.Viewport => DisplayAndPrintColorStrings.Viewport,
			DisplayAndPrintColorSourceMode.None => DisplayAndPrintColorStrings.None,
			_ => GetColorName(m_explicit_color)
		};

		ToolTip = prefix + text;
	}

	void BuildMenu()
	{
		// The menu is rebuilt on each open so the Show flags, sibling state, explicit-colour
		// preview and lock state are current.
		m_menu.Items.Clear();

		// Source items appear in the fixed order ByLayer, ByParent, ByObject, Viewport, None.
		if (ShowByLayer)
		{
			m_menu.Items.Add(CreateSourceMenuItem(
				DisplayAndPrintColorStrings.ByLayer,
				GetSourceImage(DisplayAndPrintColorSourceMode.ByLayer),
				DisplayAndPrintColorSourceMode.ByLayer));
		}

		if (ShowByParent)
		{
			m_menu.Items.Add(CreateSourceMenuItem(
				DisplayAndPrintColorStrings.ByParent,
				GetSourceImage(DisplayAndPrintColorSourceMode.ByParent),
				DisplayAndPrintColorSourceMode.ByParent));
		}

		if (ShowByObject)
		{
			m_menu.Items.Add(CreateSourceMenuItem(
				UseHatchPatternForByObject
					? DisplayAndPrintColorStrings.HatchPatternColor
					: DisplayAndPrintColorStrings.ByObject,
				GetSourceImage(DisplayAndPrintColorSourceMode.ByObject),
				DisplayAndPrintColorSourceMode.ByObject));
		}

		if (ShowViewport)
		{
			m_menu.Items.Add(CreateSourceMenuItem(
				DisplayAndPrintColorStrings.Viewport,
				GetSourceImage(DisplayAndPrintColorSourceMode.Viewport),
				DisplayAndPrintColorSourceMode.Viewport));
		}

		if (ShowNone)
		{
			m_menu.Items.Add(CreateSourceMenuItem(
				DisplayAndPrintColorStrings.None,
				CreateNoneMenuImage(),
				DisplayAndPrintColorSourceMode.None));
		}

		// This separator is added even when no source items are shown.
		m_menu.Items.Add(new SeparatorMenuItem());

		if (GetSiblingState != null)
		{
			// The copy item is labelled with the other role's colour name: a Display button offers
			// to copy the print colour.
			var copy_label = Role == ColorPickerButtonRole.Display
				? DisplayAndPrintColorStrings.PrintColor
				: DisplayAndPrintColorStrings.DisplayColor;
			(var source_mode, var color) = GetSiblingState();
			// The preview is a swatch of the sibling colour in Color mode; otherwise it is the
			// mode icon, falling back to the None bitmap when there is no icon.
			Image copy_image = source_mode == DisplayAndPrintColorSourceMode.Color
				? CreateColorMenuImage(color)
				: GetSourceImage(source_mode) ?? CreateNoneMenuImage();
			var copy_item = new ButtonMenuItem
			{
				Text = copy_label,
				Image = copy_image
			};
			copy_item.Click += OnCopySiblingClick;
			m_menu.Items.Add(copy_item);
		}

		AddPresetMenuItem(DisplayAndPrintColorStrings.Black, Colors.Black);
		AddPresetMenuItem(DisplayAndPrintColorStrings.White, Colors.White);
		AddPresetMenuItem(DisplayAndPrintColorStrings.Red, Colors.Red);
		AddPresetMenuItem(DisplayAndPrintColorStrings.Yellow, Colors.Yellow);
		AddPresetMenuItem(DisplayAndPrintColorStrings.Green, Colors.Green);
		AddPresetMenuItem(DisplayAndPrintColorStrings.Cyan, Colors.Cyan);
		AddPresetMenuItem(DisplayAndPrintColorStrings.Blue, Colors.Blue);
		AddPresetMenuItem(DisplayAndPrintColorStrings.Magenta, Colors.Magenta);
		m_menu.Items.Add(new SeparatorMenuItem());

		var other_color_item = new ButtonMenuItem
		{
			Text = DisplayAndPrintColorStrings.OtherColor,
			Image = CreateColorMenuImage(m_explicit_color)
		};
		other_color_item.Click += OnOtherColorClick;
		m_menu.Items.Add(other_color_item);

		if (Role == ColorPickerButtonRole.Display && GetLockState != null && OnLockToggled != null)
		{
			m_menu.Items.Add(new SeparatorMenuItem());
			var lock_state = GetLockState();
			var lock_item = new CheckMenuItem
			{
				Text = DisplayAndPrintColorStrings.SyncPrint,
				Checked = lock_state
			};
			// The click reads the lock state again and passes its inverse rather than the check
			// item's own state; it raises no ValueChanged.
			lock_item.Click += (_, _) =>
			{
				OnLockToggled(!GetLockState());
			};
			m_menu.Items.Add(lock_item);
		}
	}

	ButtonMenuItem CreateSourceMenuItem(string text, Image image, DisplayAndPrintColorSourceMode source_mode)
	{
		var item = new ButtonMenuItem
		{
			Text = text,
			Image = image
		};
		// Choosing a source mode resets ResolvedColor to the theme background and keeps
		// ExplicitColor.
		item.Click += (_, _) =>
		{
			m_varies = false;
			SourceMode = source_mode;
			ResolvedColor = ThemeSettings.Content.Background;
			ValueChanged?.Invoke(this, EventArgs.Empty);
		};
		return item;
	}

	void AddPresetMenuItem(string text, Color color)
	{
		var item = new ButtonMenuItem
		{
			Text = text,
			Image = CreateColorMenuImage(color)
		};
		// The handler captures color, so each preset item applies its own colour as both explicit
		// and resolved.
		item.Click += (_, _) =>
		{
			m_varies = false;
			SourceMode = DisplayAndPrintColorSourceMode.Color;
			ExplicitColor = color;
			ResolvedColor = color;
			ValueChanged?.Invoke(this, EventArgs.Empty);
		};
		m_menu.Items.Add(item);
	}

	/// <summary>
	/// Colours matching a preset exactly get its localized name; anything else becomes RGB hex,
	/// ignoring alpha, e.g. R 1, G 0.5, B 0 gives #FF7F00.
	/// </summary>
	static string GetColorName(Color color)
	{
		if (color == Colors.Black)
			return DisplayAndPrintColorStrings.Black;
		if (color == Colors.White)
			return DisplayAndPrintColorStrings.White;
		if (color == Colors.Red)
			return DisplayAndPrintColorStrings.Red;
		if (color == Colors.Yellow)
			return DisplayAndPrintColorStrings.Yellow;
		if (color == Colors.Green)
			return DisplayAndPrintColorStrings.Green;
		if (color == Colors.Cyan)
			return DisplayAndPrintColorStrings.Cyan;
		if (color == Colors.Blue)
			return DisplayAndPrintColorStrings.Blue;
		if (color == Colors.Magenta)
			return DisplayAndPrintColorStrings.Magenta;

		return string.Format("#{0:X2}{1:X2}{2:X2}",
			(int)(color.R * 255),
			(int)(color.G * 255),
			(int)(color.B * 255));
	}

	/// <summary>
	/// Insets by 1 px on every side; a 40×24 control gives (1, 1, 38, 22).
	/// </summary>
	RectangleF GetOuterRect()
	{
		return new RectangleF(
			c_outline_inset,
			c_outline_inset,
			Width - (c_outline_inset * 2),
			Height - (c_outline_inset * 2));
	}

	/// <summary>
	/// The swatch is the outer rect minus the 14 px arrow area, but never narrower than 10. At the
	/// 22 px minimum width: 20 − 14 = 6 is raised to 10, so the swatch overlaps the arrow area,
	/// which starts at x = 7.
	/// </summary>
	RectangleF GetSwatchRect()
	{
		var outer_rect = GetOuterRect();
		if (!DrawArrow)
			return outer_rect;

		var swatch_width = outer_rect.Width - c_triangle_area_width;
		if (swatch_width < 10)
			swatch_width = 10;

		return new RectangleF(
			outer_rect.X,
			outer_rect.Y,
			swatch_width,
			outer_rect.Height);
	}

	RectangleF GetArrowRect()
	{
		var outer_rect = GetOuterRect();
		// Without an arrow, a zero-width rect at the right edge keeps callers' Left and Right
		// values meaningful.
		if (!DrawArrow)
			return new RectangleF(outer_rect.Right, outer_rect.Y, 0, outer_rect.Height);

		return new RectangleF(
			outer_rect.Right - c_triangle_area_width,
			outer_rect.Y,
			c_triangle_area_width,
			outer_rect.Height);
	}

	Image GetSourceImage(DisplayAndPrintColorSourceMode source_mode)
	{
		return source_mode switch
		{
			DisplayAndPrintColorSourceMode.ByLayer => ByLayerImage,
			DisplayAndPrintColorSourceMode.ByObject => UseHatchPatternForByObject
				? HatchPatternImage
				: ByObjectImage,
			DisplayAndPrintColorSourceMode.ByParent => ByParentImage,
			DisplayAndPrintColorSourceMode.Viewport => ViewportImage,
			_ => null
		};
	}

	/// <summary>
	/// Fills white, then paints grey 4 px cells where row + column is odd. Edge cells are clipped
	/// with Min; a 6 px width gives a 4 px cell and then a 2 px one.
	/// </summary>
	static void DrawCheckerboard(Graphics g, RectangleF rect)
	{
		var light = Colors.White;
		var gray = Color.FromArgb(192, 192, 192, 255);
		const float checker_size = 4f;

		g.FillRectangle(light, rect);
		for (var y = 0f; y < rect.Height; y += checker_size)
		{
			var checker_height = Math.Min(checker_size, rect.Height - y);
			var row = (int)(y / checker_size);
			for (var x = 0f; x < rect.Width; x += checker_size)
			{
				var checker_width = Math.Min(checker_size, rect.Width - x);
				var column = (int)(x / checker_size);
				if ((row + column) % 2 == 1)
				{
					g.FillRectangle(
						gray,
						new RectangleF(rect.X + x, rect.Y + y, checker_width, checker_height));
				}
			}
		}
	}

	/// <summary>
	/// Windows gets a small 5×5 chevron, macOS a stacked up/down pair, and other platforms an 8×6
	/// chevron, each centred in the arrow area.
	/// </summary>
	void DrawPlatformArrow(Graphics g)
	{
		var arrow_rect = GetArrowRect();
		var bounds = new RectangleF(0f, 0f, Width, Height);

		if (HostUtils.RunningOnWindows)
		{
			var arrow_height = 5f;
			var arrow_width = 5f;
			var center_x = arrow_rect.Left + (arrow_rect.Width * 0.5f);
			var left_x = center_x - (arrow_width / 2);
			var right_x = center_x + (arrow_width / 2);
			// At 24 px height, top_y = 9.5 and bottom_y = 14.5; the arms meet 2 px higher, at
			// 12.5.
			var top_y = (bounds.Height / 2) - (arrow_height / 2);
			var bottom_y = (bounds.Height / 2) + (arrow_height / 2);

			using (var pen = new Pen(ThemeSettings.Content.List.Enabled.Text, 1))
			{
				g.DrawLine(pen, center_x, bottom_y - 2, left_x, top_y);
				g.DrawLine(pen, center_x, bottom_y - 2, right_x, top_y);
			}
			return;
		}

		if (HostUtils.RunningOnOSX)
		{
			var arrow_color = HostUtils.RunningInDarkMode
				? Color.FromArgb(220, 220, 220, 255)
				: Color.FromArgb(60, 60, 60, 255);
			if (!Enabled)
				arrow_color = Colors.DarkGray;

			const float arrow_width = 7f;
			const float arrow_gap = 3.5f;
			const float tip_height = 3f;
			var center_x = arrow_rect.Left + (arrow_rect.Width * 0.5f);
			var left_x = center_x - (arrow_width / 2f);
			var right_x = center_x + (arrow_width / 2f);
			// At 26 px height, control_y = 13; the upper tip is at 8 with arms ending at 11.5, and
			// the lower tip is at 18 with arms from 14.5.
			var control_y = bounds.Height / 2f;
			var top_tip_bottom_y = control_y - (tip_height / 2f) - arrow_gap;
			var top_tip_top_y = control_y - (tip_height / 2f);
			var bottom_tip_bottom_y = control_y + (tip_height / 2f) + arrow_gap;
			var bottom_tip_top_y = control_y + (tip_height / 2f);

			using (var pen = new Pen(arrow_color, 1.25f))
			{
				g.DrawLine(pen, center_x, top_tip_bottom_y, left_x, top_tip_top_y);
				g.DrawLine(pen, center_x, top_tip_bottom_y, right_x, top_tip_top_y);
				g.DrawLine(pen, center_x, bottom_tip_bottom_y, left_x, bottom_tip_top_y);
				g.DrawLine(pen, center_x, bottom_tip_bottom_y, right_x, bottom_tip_top_y);
			}
			return;
		}

		var arrow_height_generic = 6f;
		var arrow_width_generic = 8f;
		var center_x_generic = arrow_rect.Left + (arrow_rect.Width * 0.5f);
		var left_x_generic = center_x_generic - (arrow_width_generic / 2f);
		var right_x_generic = center_x_generic + (arrow_width_generic / 2f);
		var top_y_generic = (bounds.Height / 2f) - (arrow_height_generic / 2f);
		var bottom_y_generic = (bounds.Height / 2f) + (arrow_height_generic / 2f);

		using (var pen = new Pen(ThemeSettings.Content.List.Enabled.Text, 1))
		{
			g.DrawLine(pen, left_x_generic, top_y_generic, center_x_generic, bottom_y_generic);
			g.DrawLine(pen, right_x_generic, top_y_generic, center_x_generic, bottom_y_generic);
		}
	}

	/// <summary>
	/// Lightens the background's HSL lightness by delta in dark mode and darkens it otherwise,
	/// clamped to 0–1. Light mode with L 0.95 gives 0.8; dark mode with L 0.9 gives 1.05, clamped
	/// to 1.
	/// </summary>
	static Color GetThemeBorderColor(Color background, float delta = 0.15f)
	{
		bool dark = HostUtils.RunningInDarkMode;
		var hsl = new ColorHSL(background);
		var brightness = dark ? hsl.L + delta : hsl.L - delta;
		if (brightness < 0f)
			brightness = 0f;
		else if (brightness > 1f)
			brightness = 1f;

		return new ColorHSL(hsl.H, hsl.S, brightness, hsl.A).ToColor();
	}

	/// <summary>
	/// Builds a 16 px bitmap holding a 13×13 swatch at (1, 1) with 3 px checker cells (the last
	/// cell is 1 px wide) and a grey outline.
	/// </summary>
	static Bitmap CreateNoneMenuImage()
	{
		var bitmap = new Bitmap(c_icon_size, c_icon_size, PixelFormat.Format32bppRgba);
		using var graphics = new Graphics(bitmap);
		var swatch_rect = new RectangleF(1, 1, c_icon_size - 3, c_icon_size - 3);
		graphics.FillRectangle(Colors.White, swatch_rect);

		Color gray = Color.FromArgb(192, 192, 192, 255);
		const float checker_size = 3f;
		for (float y = 0; y < swatch_rect.Height; y += checker_size)
		{
			float height = Math.Min(checker_size, swatch_rect.Height - y);
			int row = (int)(y / checker_size);
			for (float x = 0; x < swatch_rect.Width; x += checker_size)
			{
				float width = Math.Min(checker_size, swatch_rect.Width - x);
				int column = (int)(x / checker_size);
				if ((row + column) % 2 == 1)
				{
					graphics.FillRectangle(
						gray,
						new RectangleF(swatch_rect.X + x, swatch_rect.Y + y, width, height));
				}
			}
		}

		graphics.DrawRectangle(Color.FromArgb(110, 110, 110, 255), swatch_rect);
		return bitmap;
	}

	Bitmap CreateColorMenuImage(Color color)
	{
		var bitmap = new Bitmap(c_icon_size, c_icon_size, PixelFormat.Format32bppRgba);
		using var graphics = new Graphics(bitmap);
		var swatch_rect = new RectangleF(1, 1, c_icon_size - 3, c_icon_size - 3);

		// The checkerboard is drawn only under translucent colours; an opaque fill would hide it
		// anyway.
		if (color.A < 1f)
		{
			graphics.FillRectangle(Colors.White, swatch_rect);
			var gray = Color.FromArgb(192, 192, 192, 255);
			const float checker_size = 3f;
			for (float y = 0; y < swatch_rect.Height; y += checker_size)
			{
				float height = Math.Min(checker_size, swatch_rect.Height - y);
				int row = (int)(y / checker_size);
				for (float x = 0; x < swatch_rect.Width; x += checker_size)
				{
					float width = Math.Min(checker_size, swatch_rect.Width - x);
					int column = (int)(x / checker_size);
					if ((row + column) % 2 == 1)
					{
						graphics.FillRectangle(
							gray,
							new RectangleF(swatch_rect.X + x, swatch_rect.Y + y, width, height));
					}
				}
			}
		}

		// The colour is filled over the checkerboard, so partial alpha lets the pattern show
		// through.
		graphics.FillRectangle(color, swatch_rect);
		graphics.DrawRectangle(Color.FromArgb(110, 110, 110, 255), swatch_rect);
		return bitmap;
	}
}
