/*
 * Builds the side panel of the SVG editor that shows and edits the stroke, fill, rotation, text
 * and group settings of the current selection, with a style preview underneath. InitLayout creates
 * the controls and stacks the five tables. InitBindings then ties each control to the SvgViewModel
 * through Eto bindings, so it relies on InitLayout having created those controls first. Colour
 * values are read from and written to either the light or the dark collections, depending on the
 * model's mode. Each table's visibility, and the enabled state of the cap and join buttons, comes
 * from CanHave* helpers that inspect the selected, temporary and about-to-be-drawn elements.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System.Collections.ObjectModel;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    /// <summary>Handles setting properties for the selected shape</summary>
    internal class SvgPropertiesPanel : SvgTabPanel
    {
        #region Preview Panel

        /// <summary>Shows the appearance of the current style</summary>
        private SvgPreviewPanel PreviewPanel { get; set; }

        #endregion

        #region Controls

        // Stroke controls
        private TwoControl StrokeControl { get; set; }
        /// <summary>
        /// Created with the panel itself, unlike the stepper and toggle-button properties below,
        /// which stay null until GetStrokeTable runs during InitLayout.
        /// </summary>
        private ColorPicker StrokeColourPicker { get; set; } = new ColorPicker()
        {
            AllowAlpha = true,
            Width = 115
        };
        private SvgNumericUpDownWithUnitParsing StrokeWidthStepper { get; set; }
        /// <summary>
        /// Lists the gradient ids defined in the document (see GetFills). Choosing one switches the
        /// stroke from a plain colour to that gradient.
        /// </summary>
        private DropDown StrokeIdEditor { get; set; } = new DropDown
        {
            AllowDrop = false,
            Width = 115,
            ToolTip = "Svg Definitions Id"
        };
        /// <summary>
        /// Each cap and join button is produced by a registered SVG command, so clicking it runs
        /// that command against the view's model. These properties keep references so InitBindings
        /// can bind their Enabled and Checked states.
        /// </summary>
        private ImageToggleButton StrokeCapSquare { get; set; }
        private ImageToggleButton StrokeCapButt { get; set; }
        private ImageToggleButton StrokeCapRound { get; set; }
        private ImageToggleButton StrokeJoinMiter { get; set; }
        private ImageToggleButton StrokeJoinBevel { get; set; }
        private ImageToggleButton StrokeJoinRound { get; set; }

        // Fill controls
        private TwoControl FillControl { get; set; }
        private ColorPicker FillColourPicker { get; set; } = new ColorPicker
        {
            AllowAlpha = true,
            Width = 115
        };
        /// <summary>
        /// Same role as StrokeIdEditor, but for fills. It is paired with FillColourPicker inside
        /// FillControl.
        /// </summary>
        private DropDown FillIdEditor { get; set; } = new DropDown
        {
            AllowDrop = false,
            Width = 115,
            ToolTip = "Svg Definition Id"
        };

        // Transform controls
        private SvgNumericUpDownWithUnitParsing RotateTextBox { get; set; }

        // Text controls
        private SvgNumericUpDownWithUnitParsing TextSizeStepper { get; set; }
        private TextBox TextValueBox { get; set; }
        private DropDown TextFontType { get; set; }

        #endregion

        #region Layout

        // Tables for keeping settings together
        private TableLayout StrokeTable { get; set; }
        private TableLayout FillTable { get; set; }
        private TableLayout TransformTable { get; set; }
        private TableLayout TextTable { get; set; }
        private TableLayout GroupTable { get; set; }

        // Other constants, these could be moved to user settable preferences
        private int PropertyColumnWidth { get; } = 120;

        #endregion

        internal SvgPropertiesPanel(SvgView view, SvgViewOptions options)
            : base(view, options)
        {
        }

        /// <summary>
        /// The table builders create the controls that InitBindings later binds, so all of them
        /// must run here first. The stroke table also creates PreviewPanel, so it has to come
        /// before the preview is added.
        /// </summary>
        protected override void InitLayout(SvgView view, SvgViewOptions options)
        {
            var layout = new DynamicLayout();

            layout.BeginVertical();

            // Populate each table with controls
            layout.Add(GetStrokeTable(view, options));
            layout.Add(GetFillTable(view));
            layout.Add(GetTransformTable(view));
            layout.Add(GetTextTable(view));
            layout.Add(GetGroupTable(view));

            // Add the preview panel
            layout.Add(null, true, true);
            layout.Add(PreviewPanel, true, false);

            layout.EndVertical();

            Content = layout;
        }

        private TableLayout GetStrokeTable(SvgView view, SvgViewOptions options)
        {
            // The preview is built here rather than in its own method, so PreviewPanel is null
            // until the stroke table has been created.
            PreviewPanel = new SvgPreviewPanel(view, options);

            Size buttonSize = new Size(24, 24);

            // Controls for editing stroke width
            StrokeWidthStepper = new SvgNumericUpDownWithUnitParsing(view)
            {
                DecimalPlaces = 2,
                Increment = 0.1,
                MinValue = 0,
                MaxValue = 100
            };

            // Controls for editing cap
            StrokeCapSquare = SvgCommands.RegisteredCommands.SetStrokeCapSquare.GetButtonRepresentation(buttonSize, view.Model, view, true, true);
            StrokeCapButt = SvgCommands.RegisteredCommands.SetStrokeCapButt.GetButtonRepresentation(buttonSize, view.Model, view, true, true);
            StrokeCapRound = SvgCommands.RegisteredCommands.SetStrokeCapRound.GetButtonRepresentation(buttonSize, view.Model, view, true, true);
            StrokeCapSquare.ToolTip = Localization.LocalizeString("Square", 4303);
            StrokeCapButt.ToolTip = Localization.LocalizeString("Butt", 4304);
            StrokeCapRound.ToolTip = Localization.LocalizeString("Round", 4449);
            

            // Layout these buttons
            var strokeCapControl = new StackLayout
            {
                Spacing = 12,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Items = { StrokeCapSquare, StrokeCapButt, StrokeCapRound }
            };

            // Controls for editing joins
            StrokeJoinBevel = SvgCommands.RegisteredCommands.SetStrokeJoinBevel.GetButtonRepresentation(buttonSize, view.Model, view, true, true);
            StrokeJoinMiter = SvgCommands.RegisteredCommands.SetStrokeJoinMiter.GetButtonRepresentation(buttonSize, view.Model, view, true, true);
            StrokeJoinRound = SvgCommands.RegisteredCommands.SetStrokeJoinRound.GetButtonRepresentation(buttonSize, view.Model, view, true, true);
            StrokeJoinBevel.ToolTip = Localization.LocalizeString("Bevel", 4450);
            StrokeJoinMiter.ToolTip = Localization.LocalizeString("Miter", 4451);
            StrokeJoinRound.ToolTip = Localization.LocalizeString("Round", 4452);

            // Layout these buttons
            var strokeJoinControl = new StackLayout
            {
                Spacing = 12,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Items = { StrokeJoinBevel, StrokeJoinMiter, StrokeJoinRound }
            };

            // The colour picker and the gradient-id drop-down share one cell. ControlBinding later
            // decides which of the two is shown.
            StrokeControl = new TwoControl(StrokeColourPicker, StrokeIdEditor);

            return StrokeTable = SvgLayouts.GetTableLayout(Localization.LocalizeString("Stroke", 4453),
                (Localization.LocalizeString("Color", 4454), StrokeControl),
                (Localization.LocalizeString("Width",4455), StrokeWidthStepper),
                (Localization.LocalizeString("Cap", 4456), strokeCapControl),
                (Localization.LocalizeString("Join", 4457), strokeJoinControl));
        }

        private TableLayout GetFillTable(SvgView view)
        {
            FillControl = new TwoControl(FillColourPicker, FillIdEditor);

            return FillTable = SvgLayouts.GetTableLayout(Localization.LocalizeString("Fill", 4458),
                (Localization.LocalizeString("Color", 4459), FillControl));
        }

        private TableLayout GetTextTable(SvgView view)
        {
            // The minimum size is 1, so a text size cannot be set to zero or below from this
            // control.
            TextSizeStepper = new SvgNumericUpDownWithUnitParsing(view)
            {
                DecimalPlaces = 2,
                Increment = 0.1,
                MinValue = 1,
                MaxValue = 100
            };
            TextValueBox = new TextBox { Text = "Aa" };
            // The font list is every SvgFontFamily value in Enum.GetValues order. The
            // SelectedIndex binding in InitBindings depends on that order.
            TextFontType = new DropDown { DataStore = new ObservableCollection<object>(Enum.GetValues(typeof(SvgFontFamily)).Cast<object>()) };

            TextTable = SvgLayouts.GetTableLayout("Text",
                ("Size", TextSizeStepper),
                ("Text", TextValueBox),
                ("Font", TextFontType));

            // The text table is shown only when the view options include text elements.
            // InitBindings adds a second Visible binding based on the selection.
            TextTable.BindDataContext(tx => tx.Visible, Binding.Property((SvgViewModel m) => m.Options).Convert(o => o.IncludeTextElement()));
            
            return TextTable;
        }

        private TableLayout GetTransformTable(SvgView view)
        {
            // Controls for editing rotation
            RotateTextBox = new SvgNumericUpDownWithUnitParsing(view)
            {
                DecimalPlaces = 2,
                Increment = 1,
                MinValue = -360,
                MaxValue = 360
            };

            TransformTable = SvgLayouts.GetTableLayout("Transforms",
                ("Rotation", RotateTextBox));

            TransformTable.BindDataContext(tb => tb.Visible, Binding.Property((SvgViewModel m) => m.Options).Convert(o => o.IncludeTransforms()));
            
            return TransformTable;
        }

        private TableLayout GetGroupTable(SvgView view)
        {
            Button groupButton = new Button { Text = "Group" };
            Button unGroupButton = new Button { Text = "UnGroup" };

            GroupTable = SvgLayouts.GetTableLayout("Groups",
                ("Group", groupButton),
                ("UnGroup", unGroupButton));

            // The group table's visibility follows the same IncludeTransforms option as the
            // transform table, not a separate grouping option.
            GroupTable.BindDataContext(tb => tb.Visible, Binding.Property((SvgViewModel m) => m.Options).Convert(o => o.IncludeTransforms()));

            return GroupTable;
        }

        /// <summary>
        /// Produces the tri-state value for a TwoControl. It gives true when every fill in the
        /// active collection is a ColorFill, false when every fill is a GradientFill, and null for
        /// a mix. An empty collection gives true, because All holds on no items. Unlike FillBinding
        /// and IdBinding, it receives the collection instances directly rather than delegates, so
        /// it reads the collections that existed when InitBindings ran.
        /// </summary>
        private IndirectBinding<bool?> ControlBinding(
           IndirectBinding<ObservableCollection<ISFill>> binding,
           ObservableCollection<ISFill> fills,
           ObservableCollection<ISFill> darkFills) =>
            binding.Convert(s => Model.Mode == SvgStyles.CurrentMode.LightMode ? fills : darkFills).Convert(
                fills => fills.All(f => f is ColorFill) ? (bool?)true : fills.All(f => f is GradientFill) ? (bool?)false : null);
        
        /// <summary>
        /// Converts a fill collection to the colour shown in a picker, and a picked colour back to
        /// a fill. Reading returns the first ColorFill in the dark or light collection, chosen by
        /// Model.IsDark. If there is none, for example when all fills are gradients or the list is
        /// empty, it returns Transparent.
        /// </summary>
        private IndirectBinding<Color> FillBinding(IndirectBinding<ObservableCollection<ISFill>> binding,
            Func<ObservableCollection<ISFill>> fills,
            Func<ObservableCollection<ISFill>> darkFills,
            Action<ISFill> update,
            Action<ISFill> updateDark) =>
            binding.Convert(v =>
            {
                foreach (var f in Model.IsDark ? darkFills() : fills())
                {
                    if (f is ColorFill colorFill)
                    {
                        return colorFill.Color;
                    }
                }

                return Colors.Transparent;
            }, v =>
            {
                // A picked colour always replaces the fills with a single plain ColorFill. This
                // happens even if the selection had a gradient before, and it goes to the updater
                // that matches the current mode.
                var fill = new ColorFill(v);

                if (Model.IsDark)
                {
                    updateDark(fill);
                }
                else
                {
                    update(fill);
                }

                // The single-item collection is the value handed back to the bound property. The
                // model update itself has already been made by update or updateDark.
                return new ObservableCollection<ISFill> { fill };
            });

        /// <summary>
        /// Converts between a fill collection and the gradient id shown in a drop-down. Only the
        /// first fill counts: if it is a GradientFill, its Id is shown, otherwise null, which also
        /// covers a null or empty collection.
        /// </summary>
        private IndirectBinding<string> IdBinding(IndirectBinding<ObservableCollection<ISFill>> binding,
            Func<ObservableCollection<ISFill>> fills,
            Func<ObservableCollection<ISFill>> darkFills,
            Action<ISFill> update,
            Action<ISFill> updateDark) =>
            binding.Convert(s => Model.Mode == SvgStyles.CurrentMode.LightMode ? fills() : darkFills()).Convert(v =>
            {
                if (v?.FirstOrDefault() is GradientFill gradientFill)
                {
                    return gradientFill.Id;
                }

                return null;
            },
                id =>
                {
                    // An empty or null id clears the gradient by falling back to a transparent
                    // plain colour. Any other id, such as "g1", becomes new GradientFill("g1").
                    var val = string.IsNullOrEmpty(id)
                    ? (ISFill)new ColorFill(Colors.Transparent)
                    : new GradientFill(id);

                    // This picks light or dark from Model.Mode, while FillBinding uses
                    // Model.IsDark.
                    if (Model.Mode == SvgStyles.CurrentMode.LightMode)
                    {
                        update(val);
                    }
                    else
                    {
                        updateDark(val);
                    }

                    return new ObservableCollection<ISFill> { val };
                });

        /// <summary>
        /// Binds the data and controls for the panel
        /// </summary>
        protected override void InitBindings(SvgView view, SvgViewOptions options)
        {
            // Each TwoControl gets the tri-state value from ControlBinding, which is re-evaluated
            // whenever the selected fill or stroke colours change.
            FillControl.BindDataContext(c => c.Visibility, ControlBinding(
               Binding.Property<SvgViewModel, ObservableCollection<ISFill>>(vm => vm.SelectedFillColors),
               Model.SelectedFillColors,
               Model.SelectedDarkFillColors));
            StrokeControl.BindDataContext(c => c.Visibility, ControlBinding(
                Binding.Property<SvgViewModel, ObservableCollection<ISFill>>(vm => vm.SelectedStrokeColors),
                Model.SelectedStrokeColors,
                Model.SelectedDarkStrokeColors));

            // Bind the id colors
            FillIdEditor.BindDataContext(c => c.DataStore,
                Binding.Property((SvgViewModel vm) => vm.CurrentDocument).Convert(doc => GetFills(doc)));
            FillIdEditor.BindDataContext(c => c.SelectedValue, IdBinding(
                Binding.Property<SvgViewModel, ObservableCollection<ISFill>>(vm => vm.SelectedFillColors),
                () => Model.SelectedFillColors,
                () => Model.SelectedDarkFillColors,
                Model.UpdateFillColor,
                Model.UpdateDarkFillColor).Cast<object>());
            
            StrokeIdEditor.BindDataContext(c => c.DataStore,
                Binding.Property((SvgViewModel vm) => vm.CurrentDocument).Convert(doc => GetFills(doc)));
            StrokeIdEditor.BindDataContext(c => c.SelectedValue, IdBinding(
                Binding.Property<SvgViewModel, ObservableCollection<ISFill>>(vm => vm.SelectedStrokeColors),
                () => Model.SelectedStrokeColors,
                () => Model.SelectedDarkStrokeColors,
                Model.UpdateStrokeColor,
                Model.UpdateDarkStrokeColor).Cast<object>());

            // Bind the colors
            FillColourPicker.BindDataContext(c => c.Value, FillBinding(
                Binding.Property<SvgViewModel, ObservableCollection<ISFill>>(vm => vm.SelectedFillColors),
                () => Model.SelectedFillColors,
                () => Model.SelectedDarkFillColors,
                Model.UpdateFillColor,
                Model.UpdateDarkFillColor));

            StrokeColourPicker.BindDataContext(c => c.Value, FillBinding(
                Binding.Property<SvgViewModel, ObservableCollection<ISFill>>(vm => vm.SelectedStrokeColors),
                () => Model.SelectedStrokeColors,
                () => Model.SelectedDarkStrokeColors,
                Model.UpdateStrokeColor,
                Model.UpdateDarkStrokeColor));

            // Bind stroke width
            StrokeWidthStepper.BindDataContext(c => c.Value, Binding.Property(
                (SvgViewModel vm) => vm.SelectedStrokes).Convert(v => v.FirstOrDefault(), val =>
            {
                Model.UpdateStrokeWidth(val);
                return new ObservableCollection<double> { val };
            }));

            // Bind text size
            TextSizeStepper.BindDataContext(c => c.Value, Binding.Property(
                (SvgViewModel vm) => vm.SelectedTextSizes).Convert(v => v.FirstOrDefault(), val =>
                {
                    Model.UpdateTextSize(val);
                    return new ObservableCollection<double> { val };
                }));
            // Bind text
            TextValueBox.BindDataContext(c => c.Text, Binding.Property(
                (SvgViewModel vm) => vm.SelectedTextValues).Convert(v => v.FirstOrDefault(), val =>
                {
                    // A cleared text box can give null. It is stored and returned as an empty
                    // string so the model never receives null.
                    Model.UpdateTextValue(val ?? string.Empty);
                    return new ObservableCollection<string> { val ?? string.Empty };
                }));

            // Bind text font
            TextFontType.BindDataContext(c => c.SelectedIndex, Binding.Property(
                    (SvgViewModel vm) =>
                        vm.SelectedFontValues).Convert(v => v != null ? (int)v.FirstOrDefault() : 0,
                        val =>
                        {
                            Model.UpdateTextFont((SvgFontFamily)val);
                            return new ObservableCollection<SvgFontFamily> { (SvgFontFamily)val };
                        }));
            // Supplies the display name for each font family. Any value not listed shows as
            // "Unknown".
            TextFontType.ItemTextBinding = Binding.Delegate((SvgFontFamily fam) =>
            {
                switch (fam)
                {
                    case SvgFontFamily.Monospace:
                        return "Monospace";
                    case SvgFontFamily.Serif:
                        return "Serif";
                    case SvgFontFamily.SansSerif:
                        return "Sans Serif";
                    default:
                        return "Unknown";
                }
            });


            // Bind up the cap and join controls
            StrokeCapSquare.BindDataContext(b => b.Enabled, GetCapEnabledBinding());
            StrokeCapButt.BindDataContext(b => b.Enabled, GetCapEnabledBinding());
            StrokeCapRound.BindDataContext(b => b.Enabled, GetCapEnabledBinding());
            StrokeJoinMiter.BindDataContext(b => b.Enabled, GetJoinEnabledBinding());
            StrokeJoinBevel.BindDataContext(b => b.Enabled, GetJoinEnabledBinding());
            StrokeJoinRound.BindDataContext(b => b.Enabled, GetJoinEnabledBinding());



            // Hide the tables if they do not represent anything the current shapes can handle
            StrokeTable.BindDataContext(b => b.Visible, GetStrokeFillBinding());
            FillTable.BindDataContext(b => b.Visible, GetFillBinding());
            // The rotation-based visibility binding is added only when transforms are included at
            // bind time. Otherwise the table keeps just the options binding set in
            // GetTransformTable.
            if (view.Model.Options.IncludeTransforms())
            {
                TransformTable.BindDataContext(b => b.Visible, GetRotateBinding());
            }
            // Text attributes show only when every candidate element is text. The trigger is
            // SelectedTextSizes changing.
            TextTable.BindDataContext(c => c.Visible, Binding.Property((SvgViewModel vm) => vm.SelectedTextSizes).Convert(v => (bool?)CanHaveTextAttributes()));
            GroupTable.BindDataContext(b => b.Visible, Binding.Property((SvgViewModel vm) => vm.SelectedStrokes).Convert(v => (bool?)CanHaveGrouping()));


            // Each toggle is checked when its own cap or join appears in the selection. When
            // several values are present, more than one button can be checked at once.
            StrokeCapSquare.BindDataContext(b => b.Checked, GetCapBinding(StrokeLineCap.Square, StrokeCapSquare));
            StrokeCapButt.BindDataContext(b => b.Checked, GetCapBinding(StrokeLineCap.Butt, StrokeCapButt));
            StrokeCapRound.BindDataContext(b => b.Checked, GetCapBinding(StrokeLineCap.Round, StrokeCapRound));
            StrokeJoinMiter.BindDataContext(b => b.Checked, GetJoinBinding(StrokeLineJoin.Miter, StrokeJoinMiter));
            StrokeJoinBevel.BindDataContext(b => b.Checked, GetJoinBinding(StrokeLineJoin.Bevel, StrokeJoinBevel));
            StrokeJoinRound.BindDataContext(b => b.Checked, GetJoinBinding(StrokeLineJoin.Round, StrokeJoinRound));
        }

        /// <summary>
        /// Collects the ids of the gradient elements placed directly under the document's first
        /// defs element. It returns an empty sequence when there is no defs element or its children
        /// cannot be fetched.
        /// </summary>
        private static IEnumerable<object> GetFills(InteractiveSvgDocumentElement doc)
        {
            var ids = new List<string>();
            var gradientsElement = doc.GetElementsWithoutDocument<InteractiveSvgDefsElement>().FirstOrDefault();

            if (gradientsElement != null)
            {
                if (doc.TryGetChildren(gradientsElement, out var children))
                {
                    foreach (var elem in children)
                    {
                        if (elem is InteractiveSvgGradientElement p)
                        {
                            // A gradient with no Gradient or no Id is recorded as an empty string
                            // so that the filter below drops it.
                            ids.Add(p.Gradient?.Id ?? string.Empty);
                        }
                    }
                }
            }

            return ids.Where(e => !string.IsNullOrEmpty(e));
        }

        #region References for bindings

        /// <summary>
        /// Enables the cap buttons whenever CanHaveCap holds. It is re-checked each time
        /// SelectedCaps changes.
        /// </summary>
        private IndirectBinding<bool?> GetCapEnabledBinding() =>
            Binding.Property((SvgViewModel vm) => vm.SelectedCaps).Convert(v => (bool?)CanHaveCap());

        /// <summary>
        /// This also listens to SelectedCaps rather than SelectedJoins, so the join buttons are
        /// re-checked when the cap selection changes.
        /// </summary>
        private IndirectBinding<bool?> GetJoinEnabledBinding() =>
            Binding.Property((SvgViewModel vm) => vm.SelectedCaps).Convert(v => (bool?)CanHaveJoin());

        #endregion

        #region Can Have Property Helpers

        /// <summary>
        /// Caps are allowed unless any candidate element is a rectangle, circle, ellipse or image.
        /// One such element among many is enough to disable them. With no candidates at all, caps
        /// are allowed.
        /// </summary>
        private bool CanHaveCap()
        {
            foreach (var obj in GetPotentialElements())
            {
                switch (obj)
                {
                    case InteractiveSvgRectangleElement _:
                        return false;
                    case InteractiveSvgCircleElement _:
                        return false;
                    case InteractiveSvgEllipseElement _:
                        return false;
                    case InteractiveSvgImageElement _:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Joins are ruled out by lines, circles, ellipses and images. Rectangles are allowed here
        /// even though they block caps.
        /// </summary>
        private bool CanHaveJoin()
        {
            foreach (var obj in GetPotentialElements())
            {
                switch (obj)
                {
                    case InteractiveSvgLineElement _:
                        return false;
                    case InteractiveSvgCircleElement _:
                        return false;
                    case InteractiveSvgEllipseElement _:
                        return false;
                    case InteractiveSvgImageElement _:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fill is ruled out by lines, embedded SVGs and images. An empty candidate list allows it.
        /// </summary>
        private bool CanHaveFill()
        {
            foreach (var obj in GetPotentialElements())
            {
                switch (obj)
                {
                    case InteractiveSvgLineElement _:
                    case EmbeddedSvgElement _:
                    case InteractiveSvgImageElement _:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The stroke table hides only for embedded SVGs and images, so lines still show stroke
        /// settings even though they have no fill.
        /// </summary>
        private bool CanHaveStrokeFill()
        {
            foreach (var obj in GetPotentialElements())
            {
                switch (obj)
                {
                    case EmbeddedSvgElement _:
                    case InteractiveSvgImageElement _:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the helpers above, this requires every candidate to be a text element and at
        /// least one candidate to exist. For example, one selected text with the Text tool active
        /// gives true. Text plus a rectangle gives false. Nothing selected with no drawing tool
        /// gives false.
        /// </summary>
        private bool CanHaveTextAttributes()
        {
            var potential = GetPotentialElements().ToList();

            foreach (var obj in potential)
            {
                switch (obj)
                {
                    case InteractiveSvgTextElement _:
                        continue;
                    default:
                        return false;
                }
            }

            return potential.Any();
        }

        /// <summary>
        /// Rotation is ruled out only by embedded SVGs and images. An empty candidate list allows
        /// it.
        /// </summary>
        private bool CanHaveRotation()
        {
            foreach (var obj in GetPotentialElements())
            {
                switch (obj)
                {
                    case EmbeddedSvgElement _:
                    case InteractiveSvgImageElement _:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same all-must-match, non-empty rule as CanHaveTextAttributes, but for group
        /// elements.
        /// </summary>
        private bool CanHaveGrouping()
        {
            var potential = GetPotentialElements().ToList();

            foreach (var obj in potential)
            {
                switch (obj)
                {
                    case InteractiveSvgGroupElement _:
                        continue;
                    default:
                        return false;
                }
            }

            return potential.Any();
        }

        /// <summary>
        /// The candidates are the selected objects and the temporary elements, joined with Union so
        /// an object found in both is listed once. When a drawing tool is active, a blank element
        /// of that tool's kind is added, so the panel reflects the shape about to be drawn even
        /// when nothing is selected.
        /// </summary>
        private IEnumerable<InteractiveSvgObject> GetPotentialElements()
        {
            var selections =
                Model.GetAllSelected<InteractiveSvgObject>().Union(Model.TemporaryElements.OfType<InteractiveSvgObject>())
                    .ToList();

            // Creates a potential object to be drawn
            var potentialObj = Model.ActiveTool switch
            {
                AvailableTool.Curve => new InteractiveSvgPathElement(new SPath()),
                AvailableTool.Line => new InteractiveSvgLineElement(new SLine()),
                AvailableTool.Circle => new InteractiveSvgCircleElement(new SCircle()),
                AvailableTool.Rectangle => new InteractiveSvgRectangleElement(new SRectangle()),
                AvailableTool.Ellipse => new InteractiveSvgEllipseElement(new SEllipse()),
                AvailableTool.Polyline => new InteractiveSvgPolylineElement(new SPolyline()),
                AvailableTool.Text => new InteractiveSvgTextElement(new SText()),
                _ => (InteractiveSvgObject)null
            };

            if (potentialObj != null)
            {
                selections.Add(potentialObj);
            }

            return selections;
        }

        /// <summary>
        /// A button reads as checked only when b is non-null, caps are allowed, and the selected
        /// caps include this cap. Passing no button therefore always reads as unchecked.
        /// </summary>
        private IndirectBinding<bool?> GetCapBinding(StrokeLineCap cap, ImageToggleButton b = null) =>
            Binding.Property((SvgViewModel vm) => vm.SelectedCaps).Convert(v => (bool?)(b != null && CanHaveCap() && v.Contains(cap)),
            val =>
            {
                // Only checking a button updates the model. Unchecking leaves the model's cap
                // unchanged, though the returned collection still names this cap.
                if (val.GetValueOrDefault())
                {
                    Model.UpdateStrokeLineCap(cap);
                }

                return new ObservableCollection<StrokeLineCap> { cap };
            });

        /// <summary>
        /// Mirrors GetCapBinding for joins. It reads SelectedJoins, uses CanHaveJoin, and calls
        /// UpdateStrokeLineJoin only when the button is checked.
        /// </summary>
        private IndirectBinding<bool?> GetJoinBinding(StrokeLineJoin join, ImageToggleButton b = null) =>
            Binding.Property((SvgViewModel vm) => vm.SelectedJoins).Convert(v => (bool?)(b != null && CanHaveJoin() && v.Contains(join)),
            val =>
            {
                if (val.GetValueOrDefault())
                {
                    Model.UpdateStrokeLineJoin(join);
                }

                return new ObservableCollection<StrokeLineJoin> { join };
            });

        /// <summary>
        /// Both visibility bindings trigger on SelectedFillColors changing. The stroke table also
        /// follows that property, not the stroke colours.
        /// </summary>
        private IndirectBinding<bool?> GetFillBinding() =>
            Binding.Property((SvgViewModel vm) => vm.SelectedFillColors).Convert(v => (bool?)CanHaveFill());

        private IndirectBinding<bool?> GetStrokeFillBinding() =>
            Binding.Property((SvgViewModel vm) => vm.SelectedFillColors).Convert(v => (bool?)CanHaveStrokeFill());

        /// <summary>
        /// Re-evaluates CanHaveRotation whenever SelectedRotations changes.
        /// </summary>
        private IndirectBinding<bool?> GetRotateBinding() =>
            Binding.Property((SvgViewModel vm) => vm.SelectedRotations).Convert(v => (bool?)CanHaveRotation());

        #endregion
    }
}
