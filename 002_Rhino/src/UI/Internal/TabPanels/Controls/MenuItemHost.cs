/*
 * Builds a menu-style row for tab panels: a small icon, drawn by a nested Drawable, next to a text
 * label or any hosted Eto control. The protected constructor builds a plain divider row instead.
 * Hovering the host, the item control or the icon paints them in the theme highlight colors after
 * saving the originals, which come back on leave or just before a click is reported. Clicks are
 * tracked only for text items: a mouse down on the label or icon arms a flag, and the matching
 * mouse up inside the host raises Clicked. CreateContent wires all of this and must run after
 * ItemControl is assigned.
 */
#pragma warning disable RH003 // Use Rhino.UI.EtoExtensions.ToEto() to convert to Eto disposible core object

using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Reflection;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    class MenuItemHost : BasePanel
	{
		#region      ImageDrawable

		/// <summary>
		/// Draws one icon. It prefers a separate disabled image when disabled and otherwise dims
		/// the normal image.
		/// </summary>
		class ImageDrawable : Drawable
		{
			Eto.Drawing.Icon _image;
			Eto.Drawing.Icon _disabledImage;

			Eto.Drawing.Size ImageSize { get; } = new Eto.Drawing.Size(16, 16);

			public ImageDrawable(string normalImageResourceId, string disabledImageResourceId)
			{
				_image = LoadImage(normalImageResourceId);
				_disabledImage = LoadImage(disabledImageResourceId);

                // The control is 18x18, which leaves one pixel of margin around the 16x16 icon.
                this.Size = ImageSize + new Eto.Drawing.Size(2, 2);
			}

			public Eto.Drawing.Icon Image
			{
				get { return _image; }
				set
				{
					// Repaints only when the reference changes and the control is already loaded;
					// before load, the first paint picks up the new image anyway.
					if (!ReferenceEquals(_image, value))
					{
						_image = value;

						if (this.Loaded)
							this.Invalidate();
					}
				}
			}

			Eto.Drawing.Icon LoadImage(string resourceId)
			{
				return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resourceId, ImageSize);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				// Falls back to the normal image when no disabled image was loaded.
				var image = this.Enabled ? _image : (_disabledImage ?? _image);

				if (image != null)
				{
					// Larger images are stretched over the whole control. Smaller ones are drawn
					// at native size and centered: a 16x16 icon in the 18x18 control lands at
					// (1,1), with the offset truncated to whole pixels.
					if (image.Width > this.Width || image.Height > this.Height)
					{
						// resize it to fit
						var destRect = new Eto.Drawing.RectangleF(this.Size);
						e.Graphics.DrawImage(image, destRect);
					}
					else
					{
						// center it
						var rect = new RectangleF(image.Size);
						rect.Offset((this.Size - image.Size) / 2);
						e.Graphics.DrawImage(image, new PointF((int)rect.X, (int)rect.Y));
					}

					// Without a dedicated disabled image, a 75%-opaque layer of the background
					// color covers the icon when this control or its parent is disabled.
					if (ReferenceEquals(_disabledImage, null))
					{
						if (!this.Enabled || !this.Parent.Enabled)
							e.Graphics.FillRectangle(new Color(this.BackgroundColor, 0.75f), new RectangleF(this.Size));
					}
				}
			}
		}

		#endregion

        /// <summary>
        /// Set by mouse down and consumed by the next mouse up, so a click needs both events on
        /// this item.
        /// </summary>
        bool _mouseDown;
        Control _itemControl;
        /// <summary>
        /// Accessors for the item control's TextColor property, found by reflection because a
        /// general Control has no such property. Both are null when the control has none.
        /// </summary>
        MethodInfo _getTextColor;
        MethodInfo _setTextColor;
        /// <summary>
        /// Originals saved on the first hover; null means nothing is saved.
        /// </summary>
        Color? _textColor;
        Color? _backgroundColor;

        /// <summary>
        /// Divider variant: a single 3-pixel-high divider row, with no item control and no click
        /// handling.
        /// </summary>
        protected MenuItemHost() : base(false)
        {
            this.SupportsClick = false;

            Content = new TableLayout
            {
                Padding = 0,
                Spacing = Size.Empty,
                Rows =
                {
                    new TableRow(new TableCell(new Divider { Height = 3 }, true))
                }
            };
        }

        public MenuItemHost(string text, string toolTip, string normalImageResourceId = null, string disabledImageResourceId = null) : base(false)
        {
            this.SupportsClick = true;

            // ItemControl must be set before CreateContent, which subscribes to its events and
            // places it in the layout.
            ItemControl = CreateItemControl(text, toolTip);

            CreateContent(normalImageResourceId, disabledImageResourceId);
        }

        private StaticAlignedLabel CreateItemControl(string text, string toolTip)
        {
            var control = new StaticAlignedLabel
            {
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Text = text,
                ToolTip = toolTip
            };

            // On macOS the label uses the system menu font.
            if (HostUtils.RunningOnOSX)
            {
                control.Font = SystemFonts.Menu();
            }

            return control;
        }

        /// <summary>
        /// SupportsClick stays false here, so hosted controls get hover highlighting but never
        /// raise Clicked.
        /// </summary>
        public MenuItemHost(Eto.Forms.Control control, Eto.Drawing.Icon image = null) : base(false)
        {
            // CreateContent uses this image when the resource-based drawable has none.
            this.Image = image;

            this.ItemControl = control;

            if (HostUtils.RunningOnOSX)
            {
                // Font is set by reflection only if the control's type exposes a public Font
                // setter; otherwise nothing happens.
                control.GetType()
                    .GetProperty("Font")
                    ?.GetSetMethod()
                    ?.Invoke(control, new object[] { SystemFonts.Menu(null) });
            }

            CreateContent(null, null);
        }

        bool SupportsClick { get; }

        Eto.Drawing.Icon Image { get; }
        public event EventHandler Clicked;

        void OnItemControlMouseUp(object sender, MouseEventArgs e)
        {
            e.Handled = true;

            // The flag is cleared on every mouse up, so a release outside the bounds disarms the
            // click instead of leaving it pending.
            var mouseDwn = _mouseDown;
            _mouseDown = false;

            if (mouseDwn)
            {
                // The bounds test uses the host's size, from (0,0) to (Width-1, Height-1).
                var rect = RectangleF.FromSides(0, 0, this.Width - 1, this.Height - 1);
                if (rect.Contains(e.Location))
                {
                    // The highlight is removed before Clicked is raised.
                    RestoreColors();

                    Clicked?.Invoke(this, e);
                }
            }
        }

        void OnItemControlMouseDown(object sender, MouseEventArgs e)
        {
            e.Handled = true;

            _mouseDown = true;
        }

        void OnItemControlMouseEnter(object sender, MouseEventArgs e)
        {
            e.Handled = true;

            // Enter fires separately for the host, the label and the icon. Saving only when
            // nothing is saved keeps a second enter from overwriting the original with the
            // highlight color.
            if (_backgroundColor == null)
                _backgroundColor = ItemControl.BackgroundColor;

            ItemControl.BackgroundColor = this.BackgroundColor = ThemeSettings.Content.Highlight;

            if (_textColor == null)
                _textColor = this.TextColor;

            this.TextColor = ThemeSettings.Content.Text.Highlight;
        }

        void OnItemControlMouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = true;

            RestoreColors();
        }

        /// <summary>
        /// The host's background returns to the theme background rather than a saved value. The
        /// item control's background and the text color return to what was saved, and both saves
        /// are cleared for the next hover.
        /// </summary>
        void RestoreColors()
        {
            if (_backgroundColor != null)
                ItemControl.BackgroundColor = _backgroundColor.Value;

            _backgroundColor = null;

            this.BackgroundColor = ThemeSettings.Content.Background;

            if (_textColor != null)
                this.TextColor = _textColor;

            _textColor = null;
        }

        Color? TextColor
        {
            // Yields null when the control has no readable TextColor. The setter ignores null, so
            // restoring a null saved color does nothing.
            get => _getTextColor?.Invoke(ItemControl, new object[] { }) as Color?;
            set
            {
                if (value != null)
                    _setTextColor?.Invoke(ItemControl, new object[] { value.Value });
            }
        }

        Control ItemControl
        {
            get { return _itemControl; }
            set
            {
                // Re-resolves the TextColor accessors each time a control is assigned; a null
                // control leaves both accessors null.
                _itemControl = value;
                var t = value?.GetType(); 
                var itemProp = t?.GetProperty("TextColor");
                _getTextColor = itemProp?.GetGetMethod();
                _setTextColor = itemProp?.GetSetMethod();
            }
        }

        private void CreateContent(string normalImageResourceId, string disabledImageResourceId)
        {
            // Needed for when we enter/leave the panel
            this.MouseEnter += OnItemControlMouseEnter;
            this.MouseLeave += OnItemControlMouseLeave;

            // Needs to be here for when we enter/leave the control
            ItemControl.MouseEnter += OnItemControlMouseEnter;
            ItemControl.MouseLeave += OnItemControlMouseLeave;

            // Every row built here reserves an 18x18 icon cell, even when no image loads.
            var imageDrawable = new ImageDrawable(normalImageResourceId, disabledImageResourceId);

            if (imageDrawable.Image is null && Image != null)
            {
                imageDrawable.Image = Image;
            }

            // The icon gets the same hover handlers. The null rows in the layout below take up
            // spare height, so the icon stays vertically centered.
            imageDrawable.MouseEnter += OnItemControlMouseEnter;
            imageDrawable.MouseLeave += OnItemControlMouseLeave;

            // put the image into a TableLayout vertically centered
            var imageLayout = new TableLayout
            {
                Padding = 0,
                Spacing = Size.Empty,
                Rows =
                {
                    null,
                    imageDrawable,
                    null
                }
            };

            // Only text items get press and release handlers, on both the label and the icon.
            if (SupportsClick)
            {
                ItemControl.MouseDown += OnItemControlMouseDown;
                ItemControl.MouseUp += OnItemControlMouseUp;
                imageDrawable.MouseDown += OnItemControlMouseDown;
                imageDrawable.MouseUp += OnItemControlMouseUp;
            }

            // and create the content with the image and title
            var tableLayout = new TableLayout
            {
                Padding = new Padding(4, 1),
                Spacing = new Size(4, 0),
                Rows =
                {
                    new TableRow(
                        imageLayout,
                        new TableCell(ItemControl, true)
                    )
                }
            };
            this.Content = tableLayout;

            // Styling is applied after Content is set.
            this.UseRhinoStyle();
        }
    }
}
