/*
 * Shows an Eto color editor whose state lives entirely in a RhinoColorPanelViewModel: the public
 * properties forward to the model, and the controls built here bind to it through the content's
 * DataContext. The model's DelayedColorChanged and ColorSelected events are relayed as
 * ColorChanged and Selected. On load the current color is saved as the original color for the left
 * preview, and on unload the model is disposed. The hex, numeric and slider builders convert
 * between the model's 0-1 color components and the text or units the user sees.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Forms;

namespace Rhino.UI.Controls
{
    partial class RhinoColorPanel : Panel
    {
        /// <summary>
        /// The one source of state for the panel; created in the constructor, bound as the
        /// content's data context, and disposed in OnUnLoad.
        /// </summary>
        private RhinoColorPanelViewModel _model;

        /// <summary>
        /// Spacing inside the opacity row, between the slider and its numeric box.
        /// </summary>
        static Size DefaultSliderSpacing => new Size(2, 2);

        public Color Color
        {
            get => _model.Color;
            set => _model.Color = value;
        }

        public ColorList ColorList
        {
            get => _model.ColorList;
            set => _model.ColorList = value;
        }

        public bool AllowAlpha
        {
            get => _model.AllowAlpha;
            set => _model.AllowAlpha = value;
        }

        public bool UseDecimals
        {
            get => _model.UseDecimals;
            set => _model.UseDecimals = value;
        }

        /// <summary>
        /// Raised only when the model raises DelayedColorChanged, so it can trail the Color setter
        /// instead of firing on each assignment.
        /// </summary>
        public event EventHandler<EventArgs> ColorChanged;
        protected virtual void OnColorChanged(EventArgs e)
        {
            ColorChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Adds a swatch to the model's swatch list, which the swatch control binds to two-way.
        /// </summary>
        internal void AddColor(Color color)
        {
            _model.AddSwatch(color);
        }

        /// <summary>
        /// Raised when the model raises ColorSelected (swatch selection) and when either preview is
        /// double-clicked.
        /// </summary>
        public event EventHandler<EventArgs> Selected;
        protected virtual void OnSelected(EventArgs e)
        {
            Selected?.Invoke(this, e);
        }

        public RhinoColorPanel()
        {
            _model = new RhinoColorPanelViewModel();
            _model.DelayedColorChanged += DelayedColorChanged;
            // Relays model selection through OnSelected so subclasses overriding it see swatch
            // selections too.
            _model.ColorSelected += (sender, e) => { OnSelected(e); };
            // Every Label in the panel is centered vertically, so labels line up with taller
            // inputs in the same row.
            Styles.Add<Label>(null, l => { l.VerticalAlignment = VerticalAlignment.Center; });
            CreateSimpleLayout();
            // The controls use BindDataContext, so their bindings only resolve against the model
            // once this data context is set; Content must already be non-null here.
            Content.DataContext = _model;
            // OneWayToSource pushes the laid-out content size into PanelSize; the model never
            // resizes the content through this binding.
            Content.BindDataContext(c => c.Size, (RhinoColorPanelViewModel m) => m.PanelSize, DualBindingMode.OneWayToSource);
        }

        /// <summary>
        /// Turns the model's delayed change notification into the public ColorChanged event with
        /// empty args.
        /// </summary>
        void DelayedColorChanged(object sender, EventArgs e)
        {
            OnColorChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Dialog spacing; vertical stacks use only its Height, while the hex row uses the whole
        /// Size.
        /// </summary>
        static Size DefaultSpacing => RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);

        /// <summary>
        /// Builds a horizontal stack whose children stretch to the row height, adding the items in
        /// the given order.
        /// </summary>
        StackLayout Horizontal(int spacing, params StackLayoutItem[] items)
        {
            var result = new StackLayout
            {
                Orientation = Orientation.Horizontal,
                VerticalContentAlignment = VerticalAlignment.Stretch,
                Spacing = spacing
            };

            for (var i = 0; i < items.Length; i++)
            {
                result.Items.Add(items[i]);
            }

            return result;
        }

        /// <summary>
        /// Builds a vertical stack whose children stretch to the full width, spaced by the dialog
        /// spacing height.
        /// </summary>
        StackLayout Vertical(params StackLayoutItem[] items)
        {
            var result = new StackLayout
            {
                Orientation = Orientation.Vertical,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Spacing = DefaultSpacing.Height
            };

            for (var i = 0; i < items.Length; i++)
            {
                result.Items.Add(items[i]);
            }

            return result;
        }

        /// <summary>
        /// An expanding stack item; with no control it acts as a flexible gap that takes up spare
        /// room.
        /// </summary>
        static StackLayoutItem Space(Control control = null) =>
            new StackLayoutItem
            {
                Expand = true,
                Control = control
            };

        /// <summary>
        /// Builds the "Hex:" row; when no bindings are passed it binds to the model's AllowAlpha
        /// and Color, so it works with any data context that supplies those.
        /// </summary>
        static Control CreateHexInput(IndirectBinding<Color> colorBinding = null, IndirectBinding<bool> allowAlphaBinding = null)
        {
            // Standard mask syntax: the escaped '#' is a literal, '>' uppercases input, 'A' is a
            // required character and 'a' an optional one, so alpha mode takes six required digits
            // plus two optional.
            const string inputAlphaMask = "\\#>AAAAAAaa";
            const string inputNoAlphaMask = "\\#>AAAAAA";

            allowAlphaBinding = allowAlphaBinding ?? Binding.Property((RhinoColorPanelViewModel m) => m.AllowAlpha);
            colorBinding = colorBinding ?? Binding.Property((RhinoColorPanelViewModel m) => m.Color);
            var font = Eto.Drawing.Fonts.Monospace(SystemFonts.Default().Size);
            var maskedInput = new MaskedTextBox
            {
                AutoSelectMode = AutoSelectMode.Always,
                InsertMode = InsertKeyMode.Overwrite,
                Font = font,
                ShowPromptMode = ShowPromptMode.Never
            };
            // Width follows the alpha mode: the measured width of "#FFFFFFFF" or "#FFFFFF" in the
            // monospace font plus 10 pixels.
            maskedInput.BindDataContext(c => c.Width, allowAlphaBinding.Convert(a => (int)font.MeasureString(a ? "#FFFFFFFF" : "#FFFFFF").Width + 10), DualBindingMode.TwoWay);

            // A new provider is built whenever AllowAlpha changes, so the mask length always
            // matches the current mode.
            IMaskedTextProvider CreateProvider(bool alpha) =>
                new FixedMaskedTextProvider(alpha ? inputAlphaMask : inputNoAlphaMask, CultureInfo.InvariantCulture, true, true);

            // Cancels any typed text that contains anything other than decimal digits, '#', or the
            // letters a-f in either case.
            maskedInput.TextInput += (sender, e) =>
                { e.Cancel = !e.Text.All(x => "0123456789#abcdef".IndexOf(char.ToLowerInvariant(x)) >= 0); };

            maskedInput.BindDataContext(c => c.Provider, allowAlphaBinding.Convert<IMaskedTextProvider>(CreateProvider), DualBindingMode.TwoWay);

            // Color to text gives eight digits only when alpha is allowed and the color is not
            // fully opaque; an opaque red shows as "#FF0000" even in alpha mode.
            var hexBinding = colorBinding.Convert<string>(
                (Color color) =>
                {
                    if (allowAlphaBinding.GetValue(maskedInput.DataContext) && color.A < 1.0)
                        return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", color.Rb, color.Gb, color.Bb, color.Ab);
                    return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.Rb, color.Gb, color.Bb);
                },
                hex =>
                {
                    // Unfilled prompt positions count as zeros and the leading '#' is dropped,
                    // leaving only hex digits to split up.
                    hex = hex.Replace('_', '0').TrimStart('#');
                    string r, g, b;

                    // Six or more digits are read as RRGGBB pairs; three or four as shorthand;
                    // five, or fewer than three, keep the current color.
                    if (hex.Length >= 6)
                    {
                        r = hex.Substring(0, 2);
                        g = hex.Substring(2, 2);
                        b = hex.Substring(4, 2);
                    }
                    else if (hex.Length >= 3 && hex.Length < 5)
                    {
                        // Each shorthand digit is doubled, so "F80" becomes FF, 88 and 00.
                        r = hex.Substring(0, 1);
                        r += r;
                        g = hex.Substring(1, 1);
                        g += g;
                        b = hex.Substring(2, 1);
                        b += b;
                    }
                    else
                    {
                        // not enough info
                        return colorBinding.GetValue(maskedInput.DataContext);
                    }

                    int rval, gval, bval;
                    // If any pair fails to parse, the model's current color is returned so bad
                    // text leaves the color unchanged.
                    if (!int.TryParse(r, NumberStyles.HexNumber, null, out rval)
                        || !int.TryParse(g, NumberStyles.HexNumber, null, out gval)
                        || !int.TryParse(b, NumberStyles.HexNumber, null, out bval))
                    {
                        return colorBinding.GetValue(maskedInput.DataContext);
                    }

                    // In alpha mode, alpha comes from digits seven and eight, or from the fourth
                    // shorthand digit doubled, so "F80C" gives an alpha of CC (204).
                    if (allowAlphaBinding.GetValue(maskedInput.DataContext))
                    {
                        int a = 255;
                        string aval = null;
                        if (hex.Length >= 8)
                            aval = hex.Substring(6, 2);
                        else if (hex.Length == 4)
                        {
                            aval = hex.Substring(3, 1);
                            aval += aval;
                        }

                        // With no alpha digits, such as six digits typed in alpha mode, the result
                        // is forced opaque.
                        if (aval == null || !int.TryParse(aval, NumberStyles.HexNumber, null, out a))
                        {
                            // no alpha info, so reset to opaque
                            return Color.FromArgb(rval, gval, bval, 255);
                        }
                        // alpha was present, so use it
                        return Color.FromArgb(rval, gval, bval, a);
                    }

                    // no alpha channel, just keep the current alpha
                    return new Color(Color.FromArgb(rval, gval, bval, 255), colorBinding.GetValue(maskedInput.DataContext).A);
                });

            // Ties the box text to the model color through the converter above, so typing updates
            // the color and color changes rewrite the text.
            maskedInput.BindDataContext(c => c.Text, hexBinding);

            return new TableLayout
            {
                Spacing = DefaultSpacing,
                Rows =
                {
                    new TableRow(
                        null,
                        Localization.LocalizeString("Hex:", 342),
                        maskedInput
                    )
                }
            };
        }

        /// <summary>
        /// The eye dropper reads and writes the model color directly through a two-way binding.
        /// </summary>
        Control CreateEyeDropper()
        {
            var eyeDropper = new EyeDropper();
            eyeDropper.BindDataContext(c => c.Color, (RhinoColorPanelViewModel m) => m.Color, DualBindingMode.TwoWay);
            return eyeDropper;
        }

        /// <summary>
        /// Swatch selection goes to the model's OnColorSelected, which raises ColorSelected and in
        /// turn this panel's Selected event.
        /// </summary>
        Control CreateSwatches()
        {
            var swatches = new ColorSwatches();
            swatches.Selected += (sender, e) =>
                { (swatches.DataContext as RhinoColorPanelViewModel)?.OnColorSelected(EventArgs.Empty); };
            swatches.BindDataContext(c => c.Color, (RhinoColorPanelViewModel m) => m.Color, DualBindingMode.TwoWay);
            // The swatch control edits the model's Swatches list two-way, which is the list
            // AddColor adds to.
            swatches.BindDataContext(c => c.ColorList, (RhinoColorPanelViewModel m) => m.Swatches, DualBindingMode.TwoWay);
            return swatches;
        }

        /// <summary>
        /// Opacity row: a gradient slider and a numeric box both bound to the model's Alpha, hidden
        /// whenever AllowAlpha is false.
        /// </summary>
        Control CreateAlphaSlider()
        {
            var slider = new GradientSlider();

            slider.BindDataContext(c => c.Color, (RhinoColorPanelViewModel m) => m.Color, DualBindingMode.TwoWay);
            // The gradient ends at the current color made fully opaque (alpha 1), so the slider
            // shows the range from transparent to opaque.
            slider.BindDataContext(c => c.EndColor, Binding.Property((RhinoColorPanelViewModel m) => m.Color).Convert(c => new Color(c, 1f)), DualBindingMode.TwoWay);
            slider.BindDataContext(c => c.Value, Binding.Property((RhinoColorPanelViewModel m) => m.Alpha));

            var layout = new DynamicLayout
            {
                DefaultSpacing = DefaultSliderSpacing,
            };
            AddSlider(layout, null, slider, CreateNumeric(Binding.Property((RhinoColorPanelViewModel m) => m.Alpha)));
            layout.BindDataContext(c => c.Visible, (RhinoColorPanelViewModel m) => m.AllowAlpha, DualBindingMode.TwoWay);
            layout.ToolTip = Localization.LocalizeString("Opacity", 372);
            return layout;
        }

        /// <summary>
        /// Builds two previews side by side, the original color captured on load and the current
        /// color; default size 60 by 70 gives a checker of 15 by 17.
        /// </summary>
        Control CreatePreview(Size? defaultSize = null, bool bindSize = true)
        {
            var size = defaultSize ?? new Size(60, 70);
            var originalPreview = new ColorPreview
            {
                Size = size,
                CheckeredSize = size / 4
            };

            originalPreview.BindDataContext(c => c.ShowWithAlpha, (RhinoColorPanelViewModel m) => m.AllowAlpha);
            originalPreview.BindDataContext(c => c.Color, (RhinoColorPanelViewModel m) => m.OriginalColor);
            originalPreview.MouseDoubleClick += PreviewSelectColor;
            // Clicking the original preview reverts the current color to it; double-clicking
            // either preview also commits and raises Selected.
            originalPreview.MouseUp += OriginalPreview_MouseUp;

            // When bindSize is set, both Size and MinimumSize follow the model's PreviewSize, so
            // the layout cannot shrink the preview below it.
            if (bindSize)
            {
                originalPreview.BindDataContext(c => c.Size, (RhinoColorPanelViewModel m) => m.PreviewSize, DualBindingMode.OneWay);
                originalPreview.BindDataContext(c => c.MinimumSize, (RhinoColorPanelViewModel m) => m.PreviewSize, DualBindingMode.OneWay);
            }

            var colorPreview = new ColorPreview
            {
                Size = size,
                CheckeredSize = size / 4,
                AllowDrop = true
            };

            colorPreview.BindDataContext(c => c.ShowWithAlpha, (RhinoColorPanelViewModel m) => m.AllowAlpha);
            colorPreview.BindDataContext(c => c.Color, (RhinoColorPanelViewModel m) => m.Color);
            colorPreview.MouseDoubleClick += PreviewSelectColor;

            if (bindSize)
            {
                colorPreview.BindDataContext(c => c.Size, (RhinoColorPanelViewModel m) => m.PreviewSize, DualBindingMode.OneWay);
                colorPreview.BindDataContext(c => c.MinimumSize, (RhinoColorPanelViewModel m) => m.PreviewSize, DualBindingMode.OneWay);
            }

            // HorizontalScaled gives both previews an equal share of the width.
            return TableLayout.HorizontalScaled(originalPreview, colorPreview);
        }

        /// <summary>
        /// Copies the original preview's color into the model, undoing edits, and marks the event
        /// handled.
        /// </summary>
        void OriginalPreview_MouseUp(object sender, MouseEventArgs e)
        {
            var preview = sender as ColorPreview;
            _model.Color = preview.Color;
            e.Handled = true;
        }

        /// <summary>
        /// Sets the model color to the double-clicked preview's color, then raises Selected so
        /// listeners see the committed color.
        /// </summary>
        void PreviewSelectColor(object sender, MouseEventArgs e)
        {
            var preview = sender as ColorPreview;
            _model.Color = preview.Color;
            OnSelected(EventArgs.Empty);
            e.Handled = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base loading so a Color assigned before the panel is shown becomes the
            // original color in the left preview.
            _model.OriginalColor = Color;
        }

        protected override void OnUnLoad(EventArgs e)
        {
            base.OnUnLoad(e);
            // The model is disposed here, so it is no longer usable after the panel unloads.
            _model.Dispose();
        }

        /// <summary>
        /// Creates a gradient slider whose value and both end colors come from the given bindings.
        /// </summary>
        static Control CreateSlider(IndirectBinding<float> binding, IndirectBinding<Color> startBinding, IndirectBinding<Color> endBinding, Orientation orientation = Orientation.Horizontal)
        {
            var slider = new GradientSlider { Orientation = orientation };
            slider.BindDataContext(c => c.Value, binding);
            slider.BindDataContext(c => c.StartColor, startBinding);
            slider.BindDataContext(c => c.EndColor, endBinding);

            return slider;
        }

        /// <summary>
        /// Integer mode scales the 0-1 value and rounds half up, so 0.5 with 255 gives (int)(127.5
        /// + 0.5) = 128; otherwise it prints fixed decimals, such as "0.500" for three places.
        /// </summary>
        static string FormatComponent(float value, int decimalPlaces = 3, bool supportsInteger = true, float maxIntegralValue = 255f, bool useDecimals = false)
        {
            if (supportsInteger && !useDecimals)
            {
                return ((int)((value * maxIntegralValue) + 0.5f)).ToString();
            }
            return value.ToString($"F{decimalPlaces}");
        }

        /// <summary>
        /// Creates a numeric box with no stepper and a minimum of zero, bound to a 0-1 component.
        /// </summary>
        static NumericUpDownWithUnitParsing CreateNumeric(IndirectBinding<float> binding, float maxValue = 1f, int decimalPlaces = 3, bool supportsInteger = true, float maxIntegralValue = 255f)
        {
            var numeric = new NumericUpDownWithUnitParsing(true) { MinValue = 0.0, ShowStepper = false };
            if (supportsInteger)
            {
                var useDecimal = Binding.Property((RhinoColorPanelViewModel m) => m.UseDecimals);
                // In integer mode the limits follow UseDecimals: DefaultMaxUrnComponent with
                // decimals, maxIntegralValue (255 by default) without.
                numeric.BindDataContext(c => c.MaxValue, useDecimal.Convert<double>(b => b ? DefaultMaxUrnComponent : maxIntegralValue));
                numeric.BindDataContext(c => c.DecimalPlaces, useDecimal.Convert(b => b ? UnitSystem.ViewDistanceDisplayPrecision : 0));
                numeric.BindDataContext(c => c.MaximumDecimalPlaces, useDecimal.Convert(b => b ? UnitSystem.ModelDistanceDisplayPrecision : 0));
                // The step is 1 in integer mode and 0.00001 with decimals.
                numeric.BindDataContext(c => c.Increment, useDecimal.Convert<double>(b => b ? 1e-5 : 1.0));
                // Width is the measured width of a sample string for the current mode plus 4
                // pixels.
                numeric.BindDataContext(c => c.Width, useDecimal.Convert(b => (int)numeric.Font.MeasureString(b ? "1.2222222" : "255").Width + 4));
                // In integer mode the 0-1 component shows as 0-maxIntegralValue, and values coming
                // back from the control are rounded to whole numbers and scaled back to 0-1.
                binding = binding.Convert<float>(i => useDecimal.GetValue(numeric.DataContext) ? i : i * maxIntegralValue, m => useDecimal.GetValue(numeric.DataContext) ? m : ((decimal)m).RoundToInt() / maxIntegralValue);
            }
            else
            {
                // Without integer support the range is fixed at 0 to maxValue; for a max of 1 with
                // three places, floor(log10(1) + 1) + 3 gives 4 digits of width.
                numeric.MaxValue = maxValue;
                var digits = (int)Math.Floor(Math.Log10(maxValue) + 1) + decimalPlaces;
                numeric.Width = numeric.UnitWidth(digits, decimalPlaces > 0);
            }
            // The control works in double and the bindings in float, so values are converted both
            // ways.
            numeric.ValueBinding.BindDataContext(binding.Convert<double>(r => r, r => (float)r));
            return numeric;
        }

        /// <summary>
        /// Returns a bitmap filled with one color, 24 by 22 pixels unless a size is given.
        /// </summary>
        static unsafe Bitmap CreateColorImage(Color color, Size? size = null)
        {
            var realSize = size ?? new Size(24, 22);
            var bmp = new Bitmap(realSize, PixelFormat.Format32bppRgba);
            using (var bitmapdata = bmp.Lock())
            {
                // The ARGB value is turned into the bitmap's own pixel layout once, then written
                // to every pixel.
                var colorData = bitmapdata.TranslateArgbToData(color.ToArgb());
                var row = (byte*)bitmapdata.Data;
                for (int y = 0; y < realSize.Height; y++)
                {
                    var ptr = (int*)row;
                    for (int x = 0; x < realSize.Width; x++)
                    {
                        *ptr++ = colorData;
                    }
                    // Rows advance by ScanWidth rather than width times four, since a row in
                    // memory can be longer than its pixels.
                    row += bitmapdata.ScanWidth;
                }
            }
            return bmp;
        }
    }
}
