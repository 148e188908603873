/*
 * Builds a row for a menu-like popup in one of three forms: a thin divider, a clickable text label
 * with a tooltip and resource icons, or a host for any control with an optional Icon.
 * CreateContent puts a small ImageDrawable beside the item control and attaches hover handlers to
 * the panel, the control and the image. On hover, the item control's background and text colors
 * are swapped for theme highlight colors, and RestoreColors puts back the saved ones. Clicked is
 * raised on mouse up only after a mouse down on the label or the image, when the release point
 * lies inside the row. Text color is read and written through reflection on the item control's
 * runtime type, so controls without a public TextColor skip text coloring.
 */
using System;
using System.Reflection;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    class MenuItemHost_old : BasePanel
    {
        /// <summary>
        /// Divider form: there is no ItemControl and no handlers are attached, just a 3-pixel
        /// Divider that fills the width.
        /// </summary>
        protected MenuItemHost_old()
            : base(false)
        {
            SupportsClick = false;
            var layout = new TableLayout();
            layout.Padding = Padding.Empty;
            layout.Spacing = Size.Empty;
            layout.Rows.Add(new TableRow(
                new TableCell(new Divider() { Height = 3 }, true)
            ));
            Content = layout;
        }

        /// <summary>
        /// ItemControl must be set before CreateContent, which subscribes to its events and reads
        /// its colors.
        /// </summary>
        public MenuItemHost_old(string text, string toolTip, string normalImageResourceId = null, string disabledImageResourceId = null)
            : base(false)
        {
            SupportsClick = true;
            ItemControl = CreateItemControl(text, toolTip);
            CreateContent(normalImageResourceId, disabledImageResourceId);
        }

        /// <summary>
        /// Image is assigned before CreateContent, which uses it as the fallback icon;
        /// SupportsClick keeps its default false, so this form never raises Clicked.
        /// </summary>
        public MenuItemHost_old(Control control, Icon image = null)
            : base(false)
        {
            Image = image;
            ItemControl = control;
            // The Font is set through reflection only if the control's type exposes a public
            // settable Font; otherwise the null-conditional calls do nothing.
            if(HostUtils.RunningOnOSX)
                control.GetType().GetProperty("Font")?.GetSetMethod()?.Invoke(control, new object[] { SystemFonts.Menu() });
            CreateContent(null, null);
        }

        private bool SupportsClick { get; }
        private Icon Image { get; }

        private StaticAlignedLabel CreateItemControl(string text, string toolTip)
        {
            var label = new StaticAlignedLabel()
            {
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Text = text,
                ToolTip = toolTip
            };
            if(HostUtils.RunningOnOSX)
                label.Font = SystemFonts.Menu();
            return label;
        }
        

        private void CreateContent(string normalImageResourceId, string disabledImageResourceId)
        {
            // Hover handlers sit on the panel as well as on its children, so entering any part of
            // the row highlights it.
            MouseEnter += OnItemControlMouseEnter;
            MouseLeave += OnItemControlMouseLeave;
            ItemControl.MouseEnter += OnItemControlMouseEnter;
            ItemControl.MouseLeave += OnItemControlMouseLeave;
            var imageDrawable = new ImageDrawable(normalImageResourceId, disabledImageResourceId);
            // An icon loaded from a resource takes precedence; Image is used only when no normal
            // resource image was found.
            if(imageDrawable.Image == null && Image!= null)
            {
                imageDrawable.Image = Image;
            }

            imageDrawable.MouseEnter += OnItemControlMouseEnter;
            imageDrawable.MouseLeave += OnItemControlMouseLeave;
            // The null rows above and below the image act as spacers that centre it vertically.
            var contentBorder = new TableLayout()
            {
                Padding = Padding.Empty,
                Spacing = Size.Empty,
                Rows =
                {
                    null,
                    imageDrawable,
                    null
                }
            };
            // Press and release are tracked only on the label and the image, not on the
            // surrounding panel.
            if(SupportsClick)
            {
                ItemControl.MouseDown += OnItemControlMouseDown;
                ItemControl.MouseUp += OnItemControlMouseUp;

                imageDrawable.MouseDown += OnItemControlMouseDown;
                imageDrawable.MouseUp += OnItemControlMouseUp;
            }
            
            
            TableLayout layout = new TableLayout();
            layout.Padding = new Padding(4, 1);
            layout.Spacing = new Size(4, 0);
            layout.Rows.Add(new TableRow(
                contentBorder,
                new TableCell(ItemControl, true)
            ));
            Content = layout;
            this.UseRhinoStyle();
        }

        public event EventHandler Clicked;

        /// <summary>
        /// The pressed flag is cleared before the test, so every click needs a fresh press; colors
        /// are restored before Clicked is raised.
        /// </summary>
        private void OnItemControlMouseUp(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            var mouseDown = _mouseDown;
            _mouseDown = false;
            // The release point must fall within 0 to Width-1 and 0 to Height-1 of this row.
            if(mouseDown && RectangleF.FromSides(0, 0, Width - 1, Height - 1).Contains(e.Location))
            {
                RestoreColors();
                Clicked?.Invoke(this, e);
            }
        }

        private void OnItemControlMouseDown(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            _mouseDown = true;
        }

        private void OnItemControlMouseEnter(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // Original colors are saved only when none are already held, so repeated enter events
            // from the panel and its children don't record the highlight as the original.
            if(_backgroundColor == null)
                _backgroundColor = ItemControl.BackgroundColor;
            ItemControl.BackgroundColor = BackgroundColor = ThemeSettings.Content.Highlight;

            if(_textColor == null)
                _textColor = TextColor;
            TextColor = ThemeSettings.Content.Text.Highlight;
        }

        private void OnItemControlMouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            RestoreColors();
        }

        /// <summary>
        /// The panel background is reset to the theme background rather than to a saved value; the
        /// item colors are restored only if they were saved, then cleared so the next hover records
        /// them again.
        /// </summary>
        private void RestoreColors()
        {
            if(_backgroundColor != null)
                ItemControl.BackgroundColor = _backgroundColor.Value;
            _backgroundColor = null;
            BackgroundColor = ThemeSettings.Content.Background;
            if(_textColor != null)
                TextColor = _textColor.Value;
            _textColor = null;
        }


        private MethodInfo _getTextColor;
        private MethodInfo _setTextColor;
        private Color? _textColor;
        private Color? _backgroundColor;
        private bool _mouseDown;

        /// <summary>
        /// The getter yields null when the control has no readable TextColor or the result is not a
        /// Color; the setter ignores null.
        /// </summary>
        private Color? TextColor { get => _getTextColor?.Invoke(ItemControl, new object[0]) as Color?; set
            {
                if (value != null)
                    _setTextColor?.Invoke(ItemControl, new object[] { value.Value });
            }
        }

        private Control _itemControl;

        /// <summary>
        /// Setting the control refreshes the reflected TextColor accessors for its type; a null
        /// value clears them.
        /// </summary>
        private Control ItemControl { get => _itemControl; set
            {
                _itemControl = value;
                var property = value?.GetType().GetProperty("TextColor");
                _getTextColor = property?.GetGetMethod();
                _setTextColor = property?.GetSetMethod();
            }
        }

        /// <summary>
        /// Draws a 16x16 icon in an 18x18 area, with a separate optional icon for the disabled
        /// state.
        /// </summary>
        private class ImageDrawable : Drawable
        {
            public ImageDrawable(string normalImageResourceId, string disabledImageResourceId)
            {
                _image = LoadImage(normalImageResourceId);
                _disabledImage = LoadImage(disabledImageResourceId);
                Size = ImageSize + new Size(2, 2);
            }

            private Icon _image;
            private Icon _disabledImage;

            public Icon Image
            {
                get => _image;
                set
                {
                    // Repaints only on an actual change, and only once the control is loaded.
                    if(_image == value)
                        return;
                    _image = value;
                    if(Loaded)
                        Invalidate();
                }
            }

            private Size ImageSize { get; } = new Size(16, 16);

            private Icon LoadImage(string resourceId)
            {
                return Assets.Rhino.Eto.Icons.TryGet(resourceId, ImageSize);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // When disabled, the disabled icon is used, falling back to the normal icon.
                var image = (Enabled ? _image : _disabledImage ?? _image);
                if(image != null)
                {
                    // An icon larger than the control is stretched to fill it; otherwise it is
                    // centred at whole-pixel coordinates, so a 16x16 icon in 18x18 is drawn at (1,
                    // 1).
                    if(image.Width > Width || image.Height > Height)
                    {
                        var rect = new RectangleF(Size);
                        e.Graphics.DrawImage(image, rect);
                    }
                    else
                    {
                        var rect = new RectangleF(image.Size);
                        rect.Offset((Size - image.Size) / 2);
                        e.Graphics.DrawImage(image, new PointF((int)rect.X, (int)rect.Y));
                    }
                    // With no disabled icon, a 75%-opaque overlay in the background color dims the
                    // icon whenever this control or its parent is disabled.
                    if(_disabledImage == null && (!Enabled || !Parent.Enabled))
                        e.Graphics.FillRectangle(new Color(BackgroundColor, 0.75f), new RectangleF(Size));
                }
            }
        }
    }
}
