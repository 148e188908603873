/*
 * Builds the SVG editor panel's layout. The left column holds File, Edit and Help menus above a
 * drawing canvas. The right column holds preview images, a color palette, the current pen and fill
 * swatches, a pen-width slider and drawing controls. Every control talks to the SSE_SvgViewModel
 * that the constructor creates and sets as DataContext, either through one-way bindings or by
 * writing to the view model in event handlers. Palette swatches store picked colors back into the
 * shared static color list.
 */
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Runtime.InProcess;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Slider = Rhino.UI.Controls.Slider;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    partial class SvgEditorPanel
    {
        /// <summary>
        /// The view model gets both the SVG text and this panel. DataContext is assigned last, and
        /// it is what the BindDataContext calls made while building the child controls resolve
        /// against.
        /// </summary>
        private SvgEditorPanel(string svg)
        {
            var mvvm = new SSE_SvgViewModel(svg, this);
            RhinoTableLayout leftPanel = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    CreateMenuHelper(mvvm),
                   new SvgCanvas() // Can't find any other way to get a control that fills remaining space at this point.
                }
            };

            // The scaled left cell takes any extra width, leaving the right panel at its natural
            // width, and ScaleHeight lets the single row fill the dialog's height.
            var tableLayout = new TableLayout
            {
                Padding = 0,
                Spacing = new(10, 0),
                Rows =
                {
                    new TableRow(new TableCell(leftPanel, true), CreateRightPanel()) {ScaleHeight = true},
                }
            };

            Content = tableLayout;
            DataContext = mvvm;
        }

        /// <summary>
        /// Routes the platform's copy, paste, undo and redo commands on the given control to the
        /// view model's commands; Show calls this on the dialog.
        /// </summary>
        private void MapPlatformCommands(Control control)
        {
            control.MapPlatformCommand("selCopy", this.ViewModel.CopyCommand);
            control.MapPlatformCommand("selPaste", this.ViewModel.PasteCommand);
            control.MapPlatformCommand("undo", this.ViewModel.UndoCommand);
            control.MapPlatformCommand("redo", this.ViewModel.RedoCommand);
        }
        private class RowTableLayout : TableLayout
        {
            public RowTableLayout()
            {
                // The 16-pixel top padding separates each right-panel section from the one above
                // it, and rows inside one are VSpacing (2) apart.
                Padding = new Padding(0, 16, 0, 0);
                Spacing = new(0, VSpacing);
            }
        }
        /// <summary>
        /// Its background, drawn in the text color, shows through the 1-pixel padding and spacing
        /// as a border and grid lines around the cells it holds.
        /// </summary>
        private class ColorsTableLayout : TableLayout
        {
            public ColorsTableLayout()
            {
                Padding = 1;
                Spacing = new(1, 1);
                BackgroundColor = TabPanelColors.TextColor(true);
            }
        }
    }
    partial class SvgEditorPanel
    {
        /// <summary>
        /// Static, so localization looks strings up by the view model's assembly instead of by an
        /// instance. Each menu is emptied and refilled from the view model's commands whenever it
        /// opens.
        /// </summary>
        private static TableRow CreateMenuHelper(SSE_SvgViewModel vm)
        {
            ContextMenu fileMenu = new ContextMenu();
            fileMenu.Opening += (s, e) =>
            {
                fileMenu.Items.Clear();
                fileMenu.Items.AddRange(new MenuItem[]{
                    new ButtonMenuItem(vm.ImportCommand),
                    new ButtonMenuItem(vm.ExportCommand),
                    new SeparatorMenuItem(),
                    new ButtonMenuItem(vm.ImportStandardImageCommand)
                });
            };

            ContextMenu editMenu = new ContextMenu();
            editMenu.Opening += (s, e) =>
            {
                editMenu.Items.Clear();
                // Paste is enabled only when the clipboard holds SVG, and this is rechecked on
                // every opening, so the state is current each time the menu shows.
                vm.PasteCommand.Enabled = SSE_SvgViewModel.ClipboardContainsSvg();
                editMenu.Items.AddRange(new MenuItem[]{
                    new ButtonMenuItem(vm.UndoCommand),
                    new ButtonMenuItem(vm.RedoCommand),
                    new SeparatorMenuItem(),
                    new ButtonMenuItem(vm.CopyCommand),
                    new ButtonMenuItem(vm.PasteCommand),
                    new ButtonMenuItem(vm.ClearCommand)
                });
            };

            ContextMenu helpMenu = new ContextMenu();
            helpMenu.Opening += (s, e) =>
            {
                helpMenu.Items.Clear();
                helpMenu.Items.AddRange(new MenuItem[]{
                    new ButtonMenuItem(vm.HelpCommand)
                });
            };

            var assembly = typeof(SSE_SvgViewModel).Assembly;
            var menuButtons = new SegmentedButton();
            menuButtons.Items.Add(new MenuSegmentedItem { Text = Localization.LocalizeString("File", assembly, 1860), CanSelect = false, Menu = fileMenu, Style = "nodropdown" });
            menuButtons.Items.Add(new MenuSegmentedItem { Text = Localization.LocalizeString("Edit", assembly, 1861), CanSelect = false, Menu = editMenu, Style = "nodropdown" });
            menuButtons.Items.Add(new MenuSegmentedItem { Text = Localization.LocalizeString("Help", assembly, 1862), CanSelect = false, Menu = helpMenu, Style = "nodropdown" });
            menuButtons.Style = "nofocusnoborder";

            var leftPanel = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
            // The null second cell takes the remaining width, keeping the menu buttons at their
            // natural size on the left.
            leftPanel.Rows.Add(new TableRow(menuButtons, null));
            return new TableRow(new TableCell(leftPanel, false));
        }

        /// <summary>
        /// Sections stack top to bottom in the order added; the trailing null row absorbs leftover
        /// height so they stay at the top.
        /// </summary>
        private TableLayout CreateRightPanel()
        {
            TableLayout rightPanel = new TableLayout()
            {
                Padding = 0,
                Spacing = new(0, 0)
            };

            rightPanel.Rows.Add(new(CreatePreviewControl()));
            rightPanel.Rows.Add(new(CreateColorsPanel()));
            rightPanel.Rows.Add(CreateSelectedColors());
            rightPanel.Rows.Add(CreateSelectedColorLabels());
            rightPanel.Rows.Add(CreatePenWidthControls());
            rightPanel.Rows.Add(new DrawControlsPanel());
            rightPanel.Rows.Add(null);
            return rightPanel;
        }

        private TableLayout CreatePreviewControl()
        {
            var dim = TabPanelSettings.ToolBarImageSize;
            var size = new Size(dim, dim);

            var previewX = new ImageView()
            {
                Size = size,
                BackgroundColor = Colors.LightGrey,
            };
            // Both previews bind to the same PreviewImage, so the image shows once on a light grey
            // background and once on the default one.
            previewX.BindDataContext(c => c.Image, (SSE_SvgViewModel m) => m.PreviewImage, DualBindingMode.OneWay);

            var previewY = new ImageView()
            {
                Size = size
            };
            previewY.BindDataContext(c => c.Image, (SSE_SvgViewModel m) => m.PreviewImage, DualBindingMode.OneWay);

            TableLayout layout = new()
            {
                Padding = 0,
                Spacing = new(HSpacing, 0),
                Rows = { new TableRow(null, previewX, previewY, null) }, // The empty columns take up any extra width
            };
            return layout;
        }

        private TableLayout CreateColorsPanel()
        {
            var layout = new ColorsTableLayout();

            // ColorList is read as [row, col] with columns 0 to 2, and Length counts every
            // element, so dividing by 3 gives the row count; for example, 24 elements make 8 rows
            // of three swatches.
            for (int i = 0, n = SSE_SvgViewModel.ColorList.Length / 3; i < n; i++)
                layout.Rows.Add(new TableRow(CreateColorSwatch(i, 0), CreateColorSwatch(i, 1), CreateColorSwatch(i, 2)));

            return new RowTableLayout
            {
                Rows = { layout }
            };
        }

        /// <summary>
        /// A null ColorList entry is an empty slot, drawn in the panel background color.
        /// </summary>
        private TableCell CreateColorSwatch(int row, int col)
        {
            Color? c = SSE_SvgViewModel.ColorList[row, col];
            var swatch = new ColorSwatch(row, col)
            {
                Color = c ?? TabPanelColors.BackgroundColor,
            };

            FormatToolTipString(swatch);

            // Clicking a swatch that has a color sets the pen color, or the fill color with the
            // alternate button; clicking an empty slot opens the color picker instead.
            swatch.MouseUp += (s, e) =>
            {
                if (s is ColorSwatch swatch)
                {
                    var clc = swatch.ColorListColor;
                    if (clc == null)
                        ColorSwatchGetColor(swatch, e.Buttons == MouseButtons.Alternate);
                    else
                    {
                        if (e.Buttons == MouseButtons.Alternate)
                            this.ViewModel.FillColor = clc.Value;
                        else
                            this.ViewModel.PenColor = clc.Value;
                    }
                }
            };

            // Only column 2 reacts to a double click, re-picking its color; columns 0 and 1 ignore
            // it.
            swatch.MouseDoubleClick += (s, e) =>
            {
                if (s is ColorSwatch swatch && swatch.Column > 1)
                    ColorSwatchGetColor(swatch, e.Buttons == MouseButtons.Alternate);
            };

            return new TableCell(swatch, true);
        }

        /// <summary>
        /// The picker starts from the list color, or from the swatch's displayed color when the
        /// slot is empty. When GetColor returns true, the swatch, the shared list entry, the fill
        /// color (right click) or pen color and the tooltip are all updated; otherwise nothing
        /// changes.
        /// </summary>
        private void ColorSwatchGetColor(ColorSwatch swatch, bool rightClick)
        {
            var cr = swatch.ColorListColor;

            Color c = cr == null ? swatch.Color : cr.Value;

            if (swatch.GetColor(ref c))
            {
                swatch.Color = c;
                SSE_SvgViewModel.SetColor(swatch.Row, swatch.Column, c);

                if (rightClick)
                    this.ViewModel.FillColor = c;
                else
                    this.ViewModel.PenColor = c;

                FormatToolTipString(swatch);
            }
        }

        /// <summary>
        /// Columns 0 and 1 describe left and right click. An empty column-2 slot offers custom
        /// color Row + 1, so row 0 reads as 1. A filled column-2 slot adds the double-click hint.
        /// </summary>
        private void FormatToolTipString(ColorSwatch swatch)
        {
            if (swatch.Column < 2)
                swatch.ToolTip = string.Format(Localization.LocalizeString("Left click to set the pen color.\nRight click to set the fill color.\nColor: {0}", this, 1863), SSE_SvgViewModel.ColorToString(swatch.ColorListColor));
            else if (swatch.ColorListColor == null)
                swatch.ToolTip = string.Format(Localization.LocalizeString("Click to set custom color {0}", this, 1867), swatch.Row + 1);
            else
                swatch.ToolTip = string.Format(Localization.LocalizeString("Left click to set the pen color.\nRight click to set the fill color.\nDouble click to set custom color{0}\nColor: {1}", this, 1868), swatch.Row, SSE_SvgViewModel.ColorToString(swatch.ColorListColor));
        }

        /// <summary>
        /// Row and column -1 mark swatches outside the palette. Their color and tooltip follow the
        /// view model's pen and fill values one way, and nothing here handles clicks on them.
        /// </summary>
        private TableLayout CreateSelectedColors()
        {
            var penSwatch = new ColorSwatch(-1, -1)
            {
                Height = 24,
            };
            penSwatch.BindDataContext(c => c.Color, (SSE_SvgViewModel m) => m.PenColor, DualBindingMode.OneWay);
            penSwatch.BindDataContext(c => c.ToolTip, (SSE_SvgViewModel m) => m.PenColorToolTip, DualBindingMode.OneWay);

            var fillSwatch = new ColorSwatch(-1, -1)
            {
                Height = 24,
            };
            fillSwatch.BindDataContext(c => c.Color, (SSE_SvgViewModel m) => m.FillColor, DualBindingMode.OneWay);
            fillSwatch.BindDataContext(c => c.ToolTip, (SSE_SvgViewModel m) => m.FillColorToolTip, DualBindingMode.OneWay);

            return new RowTableLayout
            {
                Rows =
                {
                    new ColorsTableLayout
                    {
                        Rows = { new TableRow(new TableCell(penSwatch, true), new TableCell(fillSwatch, true)) }
                    }
                }
            };
        }

        const int VSpacing = 2;
        const int HSpacing = 4;
        private TableLayout CreateSelectedColorLabels()
        {
            TableLayout layout = new()
            {
                Padding = new(0, VSpacing, 0, 0),
                Spacing = Size.Empty,
                Rows = { new TableRow(CreateCenteredStaticTextCell(Localization.LocalizeString("Pen", this, 1871)), CreateCenteredStaticTextCell(Localization.LocalizeString("Fill", this, 1872))) }
            };
            return layout;
        }
        private TableCell CreateCenteredStaticTextCell(string text)
        {
            StaticAlignedLabel label = new StaticAlignedLabel()
            {
                Text = text,
                TextAlignment = TextAlignment.Center
            };

            return new TableCell(label, true);
        }

        private TableLayout CreatePenWidthControls()
        {
            // With zero decimals the slider shows whole values, and the tooltip quotes the same
            // MinPenWidth and MaxPenWidth bounds passed to SetMinMax.
            Slider penWidthSlider = new(this, false)
            {
                Decimals = 0,

                DrawEndLines = false,
                DrawTextOnTop = false,
                DrawTextLabels = false,
                MultipleValues = false, // the slider control supports multiple values on a single slider

                ToolTip = string.Format(Localization.LocalizeString("Pen width can be set to a value from {0} to {1}", this, 2734), SSE_SvgViewModel.MinPenWidth, SSE_SvgViewModel.MaxPenWidth)
            };
            penWidthSlider.SetMinMax(SSE_SvgViewModel.MinPenWidth, SSE_SvgViewModel.MaxPenWidth);
            // This binding only pushes PenWidth into the slider; the PropertyChanged handler below
            // carries user changes back to the view model.
            penWidthSlider.BindDataContext(c => c.Value1, (SSE_SvgViewModel m) => (double?)m.PenWidth, DualBindingMode.OneWay);
            penWidthSlider.PropertyChanged += (s, e) =>
            {
                // A null Value1 is ignored, and the int cast drops any fraction; for example, 3.7
                // becomes 3.
                if (s is Slider slider && slider.Value1 != null)
                {
                    switch (e.PropertyName)
                    {
                        case nameof(Slider.Value1):
                            this.ViewModel.PenWidth = (int)slider.Value1.Value;
                            break;
                    }
                }
            };

            RowTableLayout layout = new()
            {
                Rows =
                {
                    new TableRow(CreateCenteredStaticTextCell(Localization.LocalizeString("Pen width", this, 2735))),
                    new TableRow(new TableCell(penWidthSlider, true)),
                }
            };
            return layout;
        }
    }
}
