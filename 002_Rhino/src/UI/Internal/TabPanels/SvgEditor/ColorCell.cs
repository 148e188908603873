/*
 * Shows one fill property of a grid row as a small swatch, reading either the light or the dark
 * property depending on the model's mode. ColorCell builds both property bindings from their names
 * and gives them to each SwatchControl it creates. Each swatch keeps the fill it last read in
 * Value and rereads it when its data context or either binding changes. When a binding change
 * brings a new color fill, a copy of the element gets that fill and is sent to the model as a
 * modification. A primary click on an enabled item opens a color dialog, and each color picked
 * there is written back through the active binding.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal class ColorCell : CustomCell
    {
        private SvgViewModel Model { get; }
        private PropertyBinding<ISFill> Binding { get; set; }
        private PropertyBinding<ISFill> DarkBinding { get; set; }
        public ColorCell(SvgViewModel model, string propertyName, string darkPropertyName)
        {
            Model = model;
            // SwatchControl subscribes to Changed on both bindings without a null check, so both
            // names must yield PropertyBinding instances from these as-casts.
            Binding = Eto.Forms.Binding.Property<ISFill>(propertyName) as PropertyBinding<ISFill>;
            DarkBinding = Eto.Forms.Binding.Property<ISFill>(darkPropertyName) as PropertyBinding<ISFill>;
        }
        SwatchControl Swatch {  get; set; }
        protected override Control OnCreateCell(CellEventArgs args)
        {
            // Each created control replaces Swatch, so the property only holds the most recently
            // created swatch.
            Swatch = new SwatchControl(Model, Binding, DarkBinding) { Width = 20, Height = 20 };
            return Swatch;
        }
        protected override void OnConfigureCell(CellEventArgs args, Control control)
        {
            // Assigning a different item raises DataContextChanged on the swatch, which rereads
            // its fill before the next paint.
            control.DataContext = args.Item;
        }
        internal class SwatchControl : Drawable
        {
            private SvgColorDialog Picker { get; set; }
            private SvgViewModel Model { get; }
            /// <summary>
            /// Alpha 120 of 255 gives a translucent white wash that is laid over the swatch of a
            /// disabled item.
            /// </summary>
            private Color DisabledColor { get; } = Color.FromArgb(255, 255, 255, 120);
            /// <summary>
            /// Item and Element are recomputed from DataContext on every access; Element is null
            /// unless the item wraps an InteractiveSvgElement.
            /// </summary>
            private InteractiveItem Item => DataContext as InteractiveItem;
            private InteractiveSvgElement Element => Item?.Item as InteractiveSvgElement;
            private PropertyBinding<ISFill> Binding { get; }
            private PropertyBinding<ISFill> DarkBinding { get; }
            private static Image InternalTransparentImage { get; set; }
            private static Image TransparentImage
            {
                get
                {
                    // The image is cached only after a successful load; a missing resource or an
                    // exception returns a fresh blank 48x48 bitmap and leaves the cache empty, so
                    // the next access tries again.
                    if (InternalTransparentImage is null)
                    {
                        var path = "svgeditor.SvgEditor.svgUI.SvgEditorIcons.Transparent.png";
                        var resource = typeof(ColorCell).Assembly.GetManifestResourceNames();
                        try
                        {
                            using (var stream = typeof(ColorCell).Assembly.GetManifestResourceStream(path))
                            {
                                if (stream is null)
                                {
                                    return new Bitmap(new Size(48, 48), PixelFormat.Format32bppRgba);
                                }
                                InternalTransparentImage = new Bitmap(stream);
                            }
                        }
                        catch
                        {
                            return new Bitmap(new Size(48, 48), PixelFormat.Format32bppRgba);
                        }
                    }
                    return InternalTransparentImage;
                }
            }
            /// <summary>
            /// Built once, when the class is first used, and shared by every swatch and by
            /// GradientPicker to paint colors whose alpha is zero.
            /// </summary>
            public static Brush TransparentBrush { get; } = new TextureBrush(TransparentImage ?? new Bitmap(new Size(60, 60), PixelFormat.Format32bppRgba));
            #region data
            /// <summary>
            /// Starts as NoFill, so nothing is painted and clicks are not handled until a real fill
            /// has been read.
            /// </summary>
            private ISFill Value { get; set; } = new NoFill();
            #endregion
            public SwatchControl(SvgViewModel model, PropertyBinding<ISFill> binding, PropertyBinding<ISFill> darkBinding)
            {
                Model = model;
                Binding = binding;
                DarkBinding = darkBinding;
                // A data context change only refreshes Value, while a binding change can also push
                // the fill into the document through UpdateModel.
                DataContextChanged += (s, e) => UpdateFill();
                Binding.Changed += (s, e) => UpdateModel();
                DarkBinding.Changed += (s, e) => UpdateModel();
            }
            private void UpdateModel()
            {
                // UpdateFill returns false when the bound fill equals the cached one, so an
                // unchanged value posts no document update.
                if (!UpdateFill()) { return; }
                if (Value is not ColorFill fill) { return; }
                if (Element == null) { return; }
                // The fill is set on a copy of the element, and that copy is what the model
                // receives as the modification.
                var element = InteractivityHandler.Copy(Element, false);
                GetBinding().SetValue(element, fill);
                Model.OnDocumentUpdate(Modification.Modify, element);
            }
            private bool UpdateFill()
            {
                // Any mode other than LightMode or DarkMode yields NoFill, which hides the swatch.
                ISFill value = Model.Mode switch
                {
                    SvgStyles.CurrentMode.LightMode => Binding.GetValue(DataContext),
                    SvgStyles.CurrentMode.DarkMode => DarkBinding.GetValue(DataContext),
                    _ => new NoFill()
                };
                // For example, if the cache holds a red ColorFill and the binding still returns
                // red, nothing changes and false is returned; a blue value replaces the cache and
                // returns true.
                if (SvgDefaults.FillsAreEqual(value, Value)) { return false; }
                else
                {
                    Value = value;
                    return true;
                }
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (Value is null) { return; }
                if (Value is NoFill) { return; }
                if (Element is null) { return; }
                // For a 20x20 control, d is 20 and the centred square is inset by one pixel,
                // leaving an 18x18 swatch at (1,1).
                var bounds = new RectangleF(0,0,Width,Height);
                var d = Math.Min(bounds.Width, bounds.Height);
                var rect = RectangleF.FromCenter(bounds.Center, new SizeF(d, d));
                rect.Inset(1);
                // When the bound value matches the property's default, a "D" in the text color is
                // drawn instead of a swatch.
                if (IsDefault(Value))
                {
                    var font = Eto.Drawing.Fonts.Sans(11,FontStyle.None, FontDecoration.None);
                    e.Graphics.DrawText(font, SvgStyles.Instance.GetBrush(SvgStyles.Instance.TextColor), rect,
                        "D", FormattedTextWrapMode.None, FormattedTextAlignment.Center, FormattedTextTrimming.None);
                }
                else
                {
                    e.Graphics.FillRectangle(SvgStyles.Instance.WorkspaceBackground, rect);
                    // The brush is built from the value currently read through the active binding,
                    // not from the cached Value.
                    var brush = ElementDisplay.GetBrush(Model.CurrentDocument, Element, GetBinding().GetValue(DataContext));
                    (Value switch
                    {
                        NoFill _ => new Action(()=> { }),
                        ColorFill f when f.Color.Ab > 0 => new Action(() => e.Graphics.FillRectangle(brush, rect)),
                        ColorFill when TransparentBrush is not null => new Action(() => e.Graphics.FillRectangle(TransparentBrush, rect)),
                        GradientFill g => new Action(() => e.Graphics.FillRectangle(brush, rect)),
                        _ => new Action(() => { })
                    }).Invoke();
                    // Only an item explicitly marked disabled gets the wash; a missing item does
                    // not.
                    if (Item?.Enabled == false)
                    {
                        e.Graphics.FillRectangle(DisabledColor, rect);
                    }
                    e.Graphics.DrawRectangle(SvgStyles.Instance.GetPen(Colors.Black, 1), rect);
                }
            }

            /// <summary>
            /// Every mode other than LightMode selects the dark binding, unlike UpdateFill, which
            /// reads nothing for modes it does not list.
            /// </summary>
            private PropertyBinding<ISFill> GetBinding()
            {
                if (Model.Mode == SvgStyles.CurrentMode.LightMode)
                {
                    return Binding;
                }
                else
                {
                    return DarkBinding;
                }
            }

            /// <summary>
            /// The argument is only checked for null. The comparison uses the fill read through the
            /// active binding, against a default chosen by the light binding's property name.
            /// Unknown names compare against NoFill.
            /// </summary>
            private bool IsDefault(ISFill value)
            {
                if (value == null) { return false; }
                var fill = GetBinding().GetValue(DataContext);
                if (fill == null) { return false; }
                var test = Binding?.Property switch
                {
                    "Fill" => SvgDefaults.Fill,
                    "Stroke" => SvgDefaults.Stroke,
                    "FillDark" => SvgDefaults.FillDark,
                    "StrokeDark" => SvgDefaults.StrokeDark,
                    _=>new NoFill() as ISFill
                };
                return SvgDefaults.FillsAreEqual(fill, test);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                if (e.Buttons != MouseButtons.Primary) { return; }
                if (Item?.Enabled != true) { return; }
                // Marking the press handled for any real fill keeps it from reaching the grid,
                // while a NoFill swatch lets the press through.
                e.Handled = Value switch
                {
                    NoFill => false,
                    _ => true
                };
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (e.Buttons != MouseButtons.Primary) { return; }
                if (Item?.Enabled != true) { return; }
                e.Handled = Value switch 
                { 
                    NoFill => false,
                    _ => true 
                };
                if (Value is NoFill) { return; }
                if (Element is null) { return; }
                // Detaching from the previous dialog stops an earlier picker from writing its
                // colors into this swatch.
                if (Picker is not null)
                {
                    Picker.ColorChanged -= UpdateColor;
                }
                // If no dialog is offered for this fill, nothing opens, but the old handler has
                // already been removed.
                if (!SvgColorDialog.TryGetSvgColorDialog(Value, out var dialog))
                { return; }
                Picker = dialog;
                Picker.ColorChanged += UpdateColor;
                // The row is selected before the dialog is shown, so the chosen item is the one
                // being edited.
                Item.Selected = true;
                Picker.Show(this);
            }

            private void UpdateColor(object sender, EventArgs e)
            {
                if (Item is null) { return; }
                if (Picker is null) { return; }
                // Unlike UpdateModel, the color is written straight to the live data context
                // rather than to a copy, and the cache is set directly.
                GetBinding().SetValue(DataContext, new ColorFill(Picker.Color));
                Value = new ColorFill(Picker.Color);
                // Repainting the workspace as well as the swatch makes the drawing show the new
                // color.
                var workspace = ParentWindow?.FindChild<SvgWorkspace>();
                if (workspace is null) { }
                else { workspace.Invalidate(true); }
                this.Invalidate(true);
            }
        }

    }
}
