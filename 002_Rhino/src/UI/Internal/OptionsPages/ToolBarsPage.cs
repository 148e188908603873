/*
 * Provides the Toolbars page of the options dialog, where the user sets toolbar button image
 * sizes, the cascade delay and cascade-as-menu behavior, the recent-button count, and the list of
 * linked RUI files. The constructor builds three sections of controls and only then sets a
 * ToolBarsViewModel for the document as the DataContext. Every control binds through that
 * DataContext, and the menu and button commands call into the view model. Show and Defaults push
 * view-model values back into the controls. Apply, Cancel and RunScript hand off to the view
 * model.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Slider = Rhino.UI.Controls.Slider;
using Command = Eto.Forms.Command;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Enum = System.Enum;

namespace Rhino.UI.Internal.OptionsPages
{
    class ToolBarsPage : Panel, IOptionsPage
    {
        /// <summary>
        /// The host receives a factory lambda rather than a page, so the page is built later with
        /// the captured document serial number.
        /// </summary>
        public static OptionsPageHost NewHost(uint doc_sn)
        {
            var rm = typeof(ToolBarsPage).Assembly;
            return new OptionsPageHost(OptionsDialogPage.PageType.General,
                Localization.LocalizeString("Toolbars", rm, 1861),
                "Toolbars", Rhino.Resources.ResourceIds.MRToolPaletteAppPrefPng, true, false, host =>
                new ToolBarsPage(host, doc_sn), null);
        }

        public bool OnShowPage()
        {
            // Destination mode copies the current view-model values into the controls, so the page
            // shows settings that changed while it was hidden.
            UpdateBindings(BindingUpdateMode.Destination);
            return true;
        }

        public bool OnHidePage()
        {
            return true;
        }

        public bool OnApply()
        {
            // With no view model attached, apply reports success instead of blocking the dialog.
            return ViewModel?.OnApply() ?? true;
        }

        public void OnCancel()
        {
            ViewModel?.OnCancel();
        }

        public void OnDefaults()
        {
            // Defaults are written into the document's settings first, and the controls are then
            // refreshed from the view model to show them.
            TabPanelSettings.RestoreToolBarDefaults(ViewModel.Document);
            UpdateBindings(BindingUpdateMode.Destination);
        }

        public void OnHelp()
        {
            RhinoHelp.Show("options/appearance_toolbars.htm");
        }

        public Result RunScript(RhinoDoc doc, RunMode mode)
        {
            return ViewModel.RunScript(doc, mode);
        }

        private OptionsPageHost Host { get; }

        /// <summary>
        /// Null whenever the DataContext is not a ToolBarsViewModel, which is why the apply and
        /// cancel paths use null-conditional calls.
        /// </summary>
        private ToolBarsViewModel ViewModel => DataContext as ToolBarsViewModel;

        public ToolBarsPage(OptionsPageHost host, uint docRuntimeSerialNumber)
        {
            Host = host;
            if (Rhino.Runtime.HostUtils.RunningOnOSX)
            {
                Width = 300;
            }

            var optionsList = new OptionsList();

            // Sections are added in display order, and each Create...Panel call appends its items
            // under the section added just before it.
            optionsList.AddSection(Localization.LocalizeString("Toolbar Button Options", this, 1563));
            CreateButtonOptionsPanel(optionsList);

            optionsList.AddSection(Localization.LocalizeString("Visibility", this, 1555));
            CreateVisibilityPanel(optionsList);

            optionsList.AddSection(Localization.LocalizeString("Linked Files", this, 1557));
            CreateLinkedPanel(optionsList);

            Content = optionsList;
            var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber);
            // The DataContext is assigned after all BindDataContext calls, so every binding set up
            // in the panels resolves against this model at once.
            DataContext = new ToolBarsViewModel(doc);
        }

        private TableRow CreateSeparator(string text)
        {
            return new TableRow(
                new TableCell(new LabelSeparator() { Text = text }));
        }

        private EnumDropDown<TabControlDisplayStyle>
            CreateDisplayStyleDropDown(IndirectBinding<TabControlDisplayStyle> binding)
        {
            var dropDown = TabPanelControls.CreateDisplayStyleDropDown();
            // The binding is two-way, and Bitmap is the fallback on both the control side and the
            // model side when a value is missing.
            dropDown.BindDataContext(
                c => c.SelectedValue,
                binding, DualBindingMode.TwoWay, TabControlDisplayStyle.Bitmap, TabControlDisplayStyle.Bitmap);
            return dropDown;
        }

        private Slider CreateSlider(System.Action<int> onValueChanged)
        {
            var slider = new Slider(this, false)
            {
                Decimals = 0,
                DrawEndLines = true,
                DrawTextOnTop = true,
                DrawTextLabels = true,
                MultipleValues = false,
                ToolTip = Localization.LocalizeString("Toolbar button image size in logical units from 16 to 64", this, 1562)
            };
            // The range comes from TabPanelSettings, so it follows whatever limits those settings
            // define rather than the numbers in the tooltip text.
            slider.SetMinMax(TabPanelSettings.MinimumToolBarImageSize, TabPanelSettings.MaximumToolBarImageSize);
            slider.PropertyChanged += (s, e) =>
            {
                if (s is Slider sl)
                {
                    // Other property changes, and a cleared Value1, are ignored. Only a real
                    // Value1 change is rounded down by the int cast and forwarded, so 24.0 arrives
                    // as 24.
                    if (sl.Value1.HasValue && e.PropertyName == nameof(sl.Value1))
                    {
                        onValueChanged((int)sl.Value1.Value);
                    }
                }
            };
            return slider;
        }

        private void CreateButtonOptionsPanel(OptionsList optionsList)
        {
            // The data binding fills the slider from the model, and the callback writes user
            // changes back into the view model's property.
            var bitmapSizeSlider = CreateSlider(v => this.ViewModel.BitmapSize = v);
            bitmapSizeSlider.BindDataContext(
                c => c.Value1,
                (ToolBarsViewModel m) => (double)m.BitmapSize);

            var popUpImageSlider = CreateSlider(v => this.ViewModel.PopUpBitmapSize = v);
            popUpImageSlider.BindDataContext(
                c => c.Value1,
                (ToolBarsViewModel m) => (double)m.PopUpBitmapSize);

            // The stepper moves in steps of 10 and accepts 0 up to Int32.MaxValue.
            var cascadeDelay = CreateIntNumericStepper(10, 0, Int32.MaxValue);
            cascadeDelay.BindDataContext(
                c => c.Value,
                (ToolBarsViewModel m) => m.CascadeDelay);

            var layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    CreateControlPair(Localization.LocalizeString("Size:", this, 1577), bitmapSizeSlider)
                }
            };
            optionsList.AddSectionItem(layout);

            // The popup slider is always created and bound, but its row is only added to the page
            // when the new toolbar popups setting is on.
            if (Rhino.Runtime.AdvancedSettings.UseNewToolBarPopUps)
            {
                var layout_poupup = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
                {
                    Rows =
                    {
                        CreateControlPair(Localization.LocalizeString("PopUp button size:", this, 1564), popUpImageSlider)
                    }
                };
                optionsList.AddSectionItem(layout_poupup);
            }

            var cascadeMenu = CreateCheckBox(Localization.LocalizeString("Cascade as menu", this, 1870),
                Binding.Property((ToolBarsViewModel m) => m.CascadeAsMenu));

            var layout2 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    CreateControlPair(Localization.LocalizeString("Cascade delay:", this, 1565), FixedWidthItem(cascadeDelay)),
                    CreateControlPair("", cascadeMenu)
                }
            };

            optionsList.AddSectionItem(layout2);
        }

        TableLayout FixedWidthItem(Control control)
        {
            var layout = new TableLayout();
            layout.Padding = Padding.Empty;
            layout.Spacing = new Size(0, 0);
            // The trailing null cell takes up the spare width, so the control keeps its own width
            // (80 for the steppers) instead of stretching.
            layout.Rows.Add(new TableRow(control, null));
            return layout;
        }

        private NumericUpDownWithUnitParsing CreateIntNumericStepper(int increment, int minValue, int maxValue)
        {
            return new NumericUpDownWithUnitParsing(true)
            {
                DecimalPlaces = 0,
                MinValue = minValue, MaxValue = maxValue,
                Increment = increment,
                Width = 80
            };
        }


        TableRow CreateControlPair(string text, Control control)
        {
            // The control's cell is set to scale, so it fills the remaining row width next to its
            // label.
            return new TableRow(new Label { Text = text }, new TableCell(control, true));
        }

        private void CreateVisibilityPanel(OptionsList optionsList)
        {
            // The stepper moves in steps of 1, and its bounds cover the full int range.
            var maxMruItems = CreateIntNumericStepper(1, int.MinValue, int.MaxValue);
            maxMruItems.BindDataContext(
                c => c.Value,
                (ToolBarsViewModel m) => m.MaxMruItems);

            var layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    new TableLayout
                    {
                        Spacing = new Size(4, 4),
                        Rows = 
                        {
                            CreateControlPair(Localization.LocalizeString("Maximum recent buttons:", this, 1569), FixedWidthItem(maxMruItems)),
                        }
                    }
                }
            };
            optionsList.AddSectionItem(layout);
        }

        private void CreateLinkedPanel(OptionsList optionsList)
        {
            var listBox = new ListBox();
            // The list box items come from LinkedFiles, and its selection is bound to
            // SelectedLinkedFileItem, which drives IsSomethingSelected for the menus and the
            // remove button.
            listBox.BindDataContext(
                c => c.DataStore,
                (ToolBarsViewModel m) => m.LinkedFiles);
            listBox.BindDataContext(
                c => c.SelectedValue,
                (ToolBarsViewModel m) => m.SelectedLinkedFileItem);

            listBox.ContextMenu = CreateContextMenu();

            var tableLayout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    new TableRow(listBox){ScaleHeight = true},
                    new RhinoTableLayout
                        (RhinoLayout.PaddingType.None,RhinoLayout.SpacingType.Dialog)
                    {
                        Rows = {new TableRow(CreateAddRemoveButton(), null)}
                    }
                }
            };
            if (Rhino.Runtime.HostUtils.RunningOnOSX)
            {
                // On macOS the section gets a fixed 200-unit height.
                tableLayout.Height = 200;
            }
            optionsList.AddSectionItem(tableLayout);
        }

        private ContextMenu CreateContextMenu()
        {
            var menuOpen = new ButtonMenuItem()
            {
                Text = Localization.LocalizeString("Save", this, 3004),
                Command = new Command((s, e) => { this.ViewModel.SaveSelectedItem(this); })
            };
            var menuClose = new ButtonMenuItem()
            {
                Text = Localization.LocalizeString("Close", 3005),
                Command = new Command((s, e) => { this.ViewModel.UnlinkSelectedItem(this); })
            };
            // The menu starts with the two link items (Open..., New...), then Save, a separator
            // and Close, so Save sits at index 2.
            var menu = CreateLinkContextMenu();
            menu.Items.Add(menuOpen);
            menu.Items.Add(new SeparatorMenuItem());
            menu.Items.Add(menuClose);
            menu.Opening += (s, e) =>
            {
                if (s is ContextMenu contextMenu)
                {
                    // Starting at index 2 skips Open... and New..., which stay enabled. For
                    // example, with 5 items, indices 2 to 4 are checked: Save and Close follow
                    // IsSomethingSelected, and the separator is skipped because it is not a
                    // ButtonMenuItem.
                    for (int i = 2; i < contextMenu.Items.Count; i++)
                    {
                        if (contextMenu.Items[i] is ButtonMenuItem buttonMenu)
                        {
                            buttonMenu.Enabled = ViewModel.IsSomethingSelected;
                        }
                    }
                }
            };
            return menu;
        }

        private AddRemoveGearButtonRow CreateAddRemoveButton()
        {
            void panel_HandleLoaded(object sender, EventArgs e)
            {
                if (sender is Panel panel)
                {
                    int preferredHeight = (int)panel.GetPreferredSize().Height;
                }
            }

            new Panel().LoadComplete += panel_HandleLoaded;
            var buttons = new AddRemoveGearButtonRow();
            buttons.AddRemove.AddEnabled = true;
            buttons.AddRemove.AddToolTip = Localization.LocalizeString("Open RUI file", this, 3006);
            // Remove starts disabled, and the binding below then ties it to IsSomethingSelected.
            buttons.AddRemove.RemoveEnabled = false;
            buttons.AddRemove.RemoveToolTip = Localization.LocalizeString("Close RUI file", this, 3008);
            buttons.AddRemove.RemoveCommand = new Command((sender, e) => { this.ViewModel.UnlinkSelectedItem(this); });
            // Add does not open a file directly. It pops up the Open/New menu under the button
            // row.
            buttons.AddRemove.AddCommand = new Command((sender, e) => { PopUpLinkMenu(buttons); });
            buttons.AddRemove.BindDataContext(c => c.RemoveEnabled, Binding.Property((ToolBarsViewModel m) => m.IsSomethingSelected));
            // The gear gets its own menu instance, built the same way as the list box's context
            // menu, because each call creates new items and commands.
            buttons.Gear.Menu = CreateContextMenu();
            return buttons;
        }

        private ContextMenu CreateLinkContextMenu()
        {
            var menu = new ContextMenu();
            // Each command passes this page to the view model, and the menu is rebuilt on every
            // call, so no menu items are shared between the menus.
            menu.Items.Add(new ButtonMenuItem() { Text = Localization.LocalizeString("Open...", this, 3011), Command = new Command((s, e) => { this.ViewModel.LinkToFile(this); }) });
            menu.Items.Add(new ButtonMenuItem() { Text = Localization.LocalizeString("New...", this, 3012), Command = new Command((s, e) => { this.ViewModel.CreateNewLinedFile(this); }) });
            return menu;
        }

        ContextMenu _popUpMenu;

        private void PopUpLinkMenu(Control control)
        {
            // A fresh menu is built on each click and kept in the field while it is shown.
            _popUpMenu = CreateLinkContextMenu();
            // The point is relative to the control, so with a control 24 units high the menu opens
            // at (0, 24), just below its bottom-left corner.
            PointF loc = new PointF(0, control.Height);
            _popUpMenu.Show(control, loc);
        }

        private CheckBox CreateCheckBox(string text, IndirectBinding<bool?> binding)
        {
            var result = new CheckBox
            {
                Text = text
            };
            // A null binding leaves the checkbox unbound, showing only its text.
            if (binding != null)
                result.BindDataContext(c => c.Checked, binding);
            return result;
        }
    }
}
