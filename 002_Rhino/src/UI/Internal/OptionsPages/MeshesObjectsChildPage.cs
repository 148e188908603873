/*
 * Builds the "Meshes" child page of the display-attributes options, which edits sixteen mesh
 * drawing settings of one display mode through a shared DisplayAttributesOptionsViewModel. The
 * constructor creates bound controls, places them in a scrolling settings list, and hooks the view
 * model's PropertyChanged so that a change named "EnableDisableControls" refreshes row visibility
 * and modified markers. For built-in modes, each setting is compared against the view model's
 * CopyDisplayModeDescription: per row, for the whole page in CheckModified, and in the host's
 * navigation text styling. OnApply, OnCancel and OnDefaults push values out through
 * ModifyViewportProperties, toggling the view model's do_not_write_data flag around the calls.
 */
using System;
using Eto.Forms;
using Rhino.Display;
using Eto.Drawing;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.ObjectProperties;
using Rhino.Commands;
using Rhino.Runtime;
using System.Drawing;

namespace Rhino.UI.Internal.OptionsPages
{
    /// <summary>
    /// The page is organised as four groups (wireframe, crease edge, naked edge, nonmanifold edge);
    /// each group has a color-usage dropdown, a color swatch, a thickness stepper and a fourth
    /// stepper. Each control is paired with the SettingsRow that holds it, so the row can be hidden
    /// or marked modified.
    /// </summary>
    class MeshesObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
    {
        /// <summary>
        /// The view model shared with the host, used as the DataContext for every binding on this
        /// page.
        /// </summary>
        DisplayAttributesOptionsViewModel m_viewModel;

        /// <summary>
        /// Wireframe group: the usage dropdown, color swatch, thickness stepper and vertex-size
        /// stepper, each with its containing row.
        /// </summary>
        DropDown wireframe_color_usage_dd;
        SettingsRow wireframe_color_usage_row;
        ColorDrawable wireframe_color;
        SettingsRow wireframe_color_row;
        NumericUpDownWithUnitParsing wireframe_thickness_stepper;
        SettingsRow wireframe_thickness_row;
        NumericUpDownWithUnitParsing wireframe_vertex_size_stepper;
        SettingsRow wireframe_vertex_size_row;

        /// <summary>
        /// Crease edge group. Its fourth stepper edits MeshEdgeColorReduction rather than a size.
        /// </summary>
        DropDown mesh_edge_color_usage_dd;
        SettingsRow mesh_edge_color_usage_row;
        ColorDrawable mesh_edge_color;
        SettingsRow mesh_edge_color_row;
        NumericUpDownWithUnitParsing mesh_edge_thickness_stepper;
        SettingsRow mesh_edge_thickness_row;
        NumericUpDownWithUnitParsing mesh_edge_reduction_stepper;
        SettingsRow mesh_edge_reduction_row;

        /// <summary>
        /// Naked edge group, laid out the same way as the crease edge group.
        /// </summary>
        DropDown mesh_naked_edge_color_usage_dd;
        SettingsRow mesh_naked_edge_color_usage_row;
        ColorDrawable mesh_naked_edge_color;
        SettingsRow mesh_naked_edge_color_row;
        NumericUpDownWithUnitParsing mesh_naked_edge_thickness_stepper;
        SettingsRow mesh_naked_edge_thickness_row;
        NumericUpDownWithUnitParsing mesh_naked_edge_reduction_stepper;
        SettingsRow mesh_naked_edge_reduction_row;

        /// <summary>
        /// Nonmanifold edge group, laid out the same way as the crease edge group.
        /// </summary>
        DropDown mesh_nonmanifold_edge_color_usage_dd;
        SettingsRow mesh_nonmanifold_edge_color_usage_row;
        ColorDrawable mesh_nonmanifold_edge_color;
        SettingsRow mesh_nonmanifold_edge_color_row;
        NumericUpDownWithUnitParsing mesh_nonmanifold_edge_thickness_stepper;
        SettingsRow mesh_nonmanifold_edge_thickness_row;
        NumericUpDownWithUnitParsing mesh_nonmanifold_edge_reduction_stepper;
        SettingsRow mesh_nonmanifold_edge_reduction_row;

        /// <summary>
        /// Optional list entry whose Modified flag EnableDisableControls keeps in step with the
        /// page. It stays null when the page is built through NewHost.
        /// </summary>
        DisplayModeListItem m_list_item;
        /// <summary>
        /// Clone of the view model taken at construction. OnCancel writes it back on Windows to
        /// undo edits made since the page was created.
        /// </summary>
        DisplayAttributesOptionsViewModel RestoreViewModel;

        /// <summary>
        /// Throws if the view model or its DisplayModeDescription is null.
        /// </summary>
        public Guid DisplayModeId => ViewModel.DisplayModeDescription.Id;
        public string Name { get; set; }
        public DisplayAttributesOptionsViewModel ViewModel => m_viewModel;

        /// <summary>
        /// Host factory: the lambda builds the page lazily and passes no list item, so m_list_item
        /// is null for pages made this way.
        /// </summary>
        public static OptionsPageHost NewHost(uint doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
        {
            return new OptionsPageHost(OptionsDialogPage.PageType.DisplayAttributes
                , LOC.STR("Meshes"), "Meshes", Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg, true, false,
                host => new MeshesObjectsChildPage(host, vm, dmd), null);
        }

        /// <summary>
        /// The order of the calls below matters. Host, the view model and the list item must all be
        /// assigned before InitializeLayout, because that method ends in EnableDisableControls,
        /// which reads all three. InitializeControls must run before InitializeLayout, because the
        /// layout places the controls it creates.
        /// </summary>
        public MeshesObjectsChildPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeListItem item = null)
        {
            Host = host;

            // Set before the bindings are made, so that BindDataContext in InitializeControls
            // binds against vm.
            DataContext = vm;
            RestoreViewModel = new DisplayAttributesOptionsViewModel();
            // The snapshot is taken before any edits on this page, so it holds the values the page
            // opened with.
            RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();
            Name = "Meshes";
            m_viewModel = vm;
            m_list_item = item;
            InitializeControls();
            InitializeLayout();
            RegisterControls();
            PopulateControls();
        }

        private void InitializeControls()
        {
            wireframe_color_usage_dd = new DropDown();
            // The dropdown items come from the view model's description list. The OneWay mode
            // means values flow only from the view model to the control.
            wireframe_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.WireframeColorUsageDescriptions, DualBindingMode.OneWay, null, null);
            // SelectedIndex follows WireframeColorUsageIndex, the same index that decides in
            // EnableDisableControls whether the color row is shown.
            wireframe_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.WireframeColorUsageIndex, DualBindingMode.OneWay);

            wireframe_color = new ColorDrawable("MeshesWireframeColoreto");
            // The swatch gets the shared row padding above and below and none at the sides, so it
            // lines up with the other rows.
            wireframe_color.Padding = new Eto.Drawing.Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
            wireframe_color.DrawOutline = true;
            wireframe_color.FullWidth = true;

            // Each stepper on this page accepts whole numbers from 0 to 100. For example, an entry
            // of 12.6 is displayed with zero decimal places, and 150 lies outside MaxValue.
            wireframe_thickness_stepper = new NumericUpDownWithUnitParsing(true);
            wireframe_thickness_stepper.MinValue = 0.0;
            wireframe_thickness_stepper.MaxValue = 100.0;
            wireframe_thickness_stepper.DecimalPlaces = 0;
            // The two 0.0 arguments are the binding's fallback values. Like every binding here, it
            // is OneWay from the view model.
            wireframe_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshWireThickness, DualBindingMode.OneWay, 0.0, 0.0);

            wireframe_vertex_size_stepper = new NumericUpDownWithUnitParsing(true);
            wireframe_vertex_size_stepper.MinValue = 0.0;
            wireframe_vertex_size_stepper.MaxValue = 100.0;
            wireframe_vertex_size_stepper.DecimalPlaces = 0;
            wireframe_vertex_size_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshVertexSize, DualBindingMode.OneWay, 0.0, 0.0);

            // The crease edge controls repeat the wireframe setup, bound to the MeshEdge*
            // view-model properties.
            mesh_edge_color_usage_dd = new DropDown();
            mesh_edge_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.MeshEdgeColorUsageDescriptions, DualBindingMode.OneWay, null, null);
            mesh_edge_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.MeshEdgeColorUsageIndex, DualBindingMode.OneWay);

            mesh_edge_color = new ColorDrawable("MeshesEdgeColoreto");
            mesh_edge_color.Padding = new Eto.Drawing.Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
            mesh_edge_color.DrawOutline = true;
            mesh_edge_color.FullWidth = true;

            mesh_edge_thickness_stepper = new NumericUpDownWithUnitParsing(true);
            mesh_edge_thickness_stepper.MinValue = 0.0;
            mesh_edge_thickness_stepper.MaxValue = 100.0;
            mesh_edge_thickness_stepper.DecimalPlaces = 0;
            mesh_edge_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshEdgeThickness, DualBindingMode.OneWay, 0.0, 0.0);

            mesh_edge_reduction_stepper = new NumericUpDownWithUnitParsing(true);
            mesh_edge_reduction_stepper.MinValue = 0.0;
            mesh_edge_reduction_stepper.MaxValue = 100.0;
            mesh_edge_reduction_stepper.DecimalPlaces = 0;
            // A reduction percentage on the same 0 to 100 scale as the "Color reduction %" label.
            mesh_edge_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshEdgeColorReduction, DualBindingMode.OneWay, 0.0, 0.0);


            // Naked edge controls, bound to the MeshNakedEdge* properties with the same ranges.
            mesh_naked_edge_color_usage_dd = new DropDown();
            mesh_naked_edge_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.MeshNakedEdgeColorUsageDescriptions, DualBindingMode.OneWay, null, null);
            mesh_naked_edge_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.MeshNakedEdgeColorUsageIndex, DualBindingMode.OneWay);

            mesh_naked_edge_color = new ColorDrawable("MeshesNakedEdgeColoreto");
            mesh_naked_edge_color.Padding = new Eto.Drawing.Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
            mesh_naked_edge_color.DrawOutline = true;
            mesh_naked_edge_color.FullWidth = true;

            mesh_naked_edge_thickness_stepper = new NumericUpDownWithUnitParsing(true);
            mesh_naked_edge_thickness_stepper.MinValue = 0.0;
            mesh_naked_edge_thickness_stepper.MaxValue = 100.0;
            mesh_naked_edge_thickness_stepper.DecimalPlaces = 0;
            mesh_naked_edge_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshNakedEdgeThickness, DualBindingMode.OneWay, 0.0, 0.0);

            mesh_naked_edge_reduction_stepper = new NumericUpDownWithUnitParsing(true);
            mesh_naked_edge_reduction_stepper.MinValue = 0.0;
            mesh_naked_edge_reduction_stepper.MaxValue = 100.0;
            mesh_naked_edge_reduction_stepper.DecimalPlaces = 0;
            mesh_naked_edge_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshNakedEdgeColorReduction, DualBindingMode.OneWay, 0.0, 0.0);


            // Nonmanifold edge controls, bound to the MeshNonManifoldEdge* properties with the
            // same ranges.
            mesh_nonmanifold_edge_color_usage_dd = new DropDown();
            mesh_nonmanifold_edge_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.MeshNonManifoldEdgeColorUsageDescriptions, DualBindingMode.OneWay, null, null);
            mesh_nonmanifold_edge_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.MeshNonManifoldEdgeColorUsageIndex, DualBindingMode.OneWay);

            mesh_nonmanifold_edge_color = new ColorDrawable("MeshesNonManifoldEdgeColoreto");
            mesh_nonmanifold_edge_color.Padding = new Eto.Drawing.Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
            mesh_nonmanifold_edge_color.DrawOutline = true;
            mesh_nonmanifold_edge_color.FullWidth = true;

            mesh_nonmanifold_edge_thickness_stepper = new NumericUpDownWithUnitParsing(true);
            mesh_nonmanifold_edge_thickness_stepper.MinValue = 0.0;
            mesh_nonmanifold_edge_thickness_stepper.MaxValue = 100.0;
            mesh_nonmanifold_edge_thickness_stepper.DecimalPlaces = 0;
            mesh_nonmanifold_edge_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshNonManifoldEdgeThickness, DualBindingMode.OneWay, 0.0, 0.0);

            mesh_nonmanifold_edge_reduction_stepper = new NumericUpDownWithUnitParsing(true);
            mesh_nonmanifold_edge_reduction_stepper.MinValue = 0.0;
            mesh_nonmanifold_edge_reduction_stepper.MaxValue = 100.0;
            mesh_nonmanifold_edge_reduction_stepper.DecimalPlaces = 0;
            mesh_nonmanifold_edge_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.MeshNonManifoldEdgeColorReduction, DualBindingMode.OneWay, 0.0, 0.0);
        }

        /// <summary>
        /// Adds a header and four rows for each group. The returned rows are kept in fields because
        /// EnableDisableControls later toggles their Visible and Modified state.
        /// </summary>
        private void InitializeLayout()
        {
            // Uses the section list shared with DisplayAttributesOptionsPage, so this page matches
            // its sibling pages.
            SettingsList layout = DisplayAttributesOptionsPage.NewSectionList();

            layout.AddHeader(LOC.STR("Mesh Settings"));
            wireframe_color_usage_row = layout.AddRow(LOC.STR("Wireframe color usage"), wireframe_color_usage_dd);
            wireframe_color_row = layout.AddRow(LOC.STR("Wireframe color"), wireframe_color);
            wireframe_thickness_row = layout.AddRow(LOC.STR("Wireframe Thickness (pixels)"), wireframe_thickness_stepper);
            wireframe_vertex_size_row = layout.AddRow(LOC.STR("Vertex size (pixels)"), wireframe_vertex_size_stepper);

            layout.AddHeader(LOC.STR("Crease Edge Settings"));
            mesh_edge_color_usage_row = layout.AddRow(LOC.STR("Edge color usage"), mesh_edge_color_usage_dd);
            mesh_edge_color_row = layout.AddRow(LOC.STR("Edge color"), mesh_edge_color);
            mesh_edge_thickness_row = layout.AddRow(LOC.STR("Edge Thickness (pixels)"), mesh_edge_thickness_stepper);
            mesh_edge_reduction_row = layout.AddRow(LOC.STR("Color reduction %"), mesh_edge_reduction_stepper);

            layout.AddHeader(LOC.STR("Naked Edge Settings"));
            mesh_naked_edge_color_usage_row = layout.AddRow(LOC.STR("Edge color usage"), mesh_naked_edge_color_usage_dd);
            mesh_naked_edge_color_row = layout.AddRow(LOC.STR("Edge color"), mesh_naked_edge_color);
            mesh_naked_edge_thickness_row = layout.AddRow(LOC.STR("Edge Thickness (pixels)"), mesh_naked_edge_thickness_stepper);
            mesh_naked_edge_reduction_row = layout.AddRow(LOC.STR("Color reduction %"), mesh_naked_edge_reduction_stepper);

            layout.AddHeader(LOC.STR("Nonmanifold Edge Settings"));
            mesh_nonmanifold_edge_color_usage_row = layout.AddRow(LOC.STR("Edge color usage"), mesh_nonmanifold_edge_color_usage_dd);
            mesh_nonmanifold_edge_color_row = layout.AddRow(LOC.STR("Edge color"), mesh_nonmanifold_edge_color);
            mesh_nonmanifold_edge_thickness_row = layout.AddRow(LOC.STR("Edge Thickness (pixels)"), mesh_nonmanifold_edge_thickness_stepper);
            mesh_nonmanifold_edge_reduction_row = layout.AddRow(LOC.STR("Color reduction %"), mesh_nonmanifold_edge_reduction_stepper);

            layout.Width = 1;
            // The list is wrapped in a Scrollable so the sixteen rows stay reachable when the page
            // is shorter than its content.
            var scrollable = new Scrollable();
            scrollable.Content = layout;

            Content = scrollable;

            // Subscribed after every row exists, because the handler can call
            // EnableDisableControls, which touches all the rows.
            m_viewModel.PropertyChanged += ViewModelChanged;

            // Runs once now, so that initial visibility and modified markers match the view model
            // before the page is shown.
            EnableDisableControls();
        }

        /// <summary>
        /// Only the property name "EnableDisableControls" triggers a refresh. Changes to individual
        /// setting properties reach the controls through their bindings, not through this handler.
        /// </summary>
        private void ViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("EnableDisableControls"))
            {
                EnableDisableControls();
            }
        }

        /// <summary>
        /// Reports whether any of the sixteen settings differs from CopyDisplayModeDescription. It
        /// only applies to built-in display modes.
        /// </summary>
        public bool CheckModified()
        {
            // For a display mode that is not built in, there is no reference copy to compare
            // against, so the page never reports changes.
            if (!m_viewModel.BuiltIn)
            {
                return false;
            }
            var ret = false;
            // A single difference is enough. For example, if MeshVertexSize is 3 in the copy and 4
            // in the view model, the result is true even if everything else matches.
            if (m_viewModel.CopyDisplayModeDescription.WireframeColorUsageIndex != m_viewModel.WireframeColorUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.MeshesWireframeColoreto != m_viewModel.MeshesWireframeColoreto ||
                m_viewModel.CopyDisplayModeDescription.MeshWireThickness != m_viewModel.MeshWireThickness ||
                m_viewModel.CopyDisplayModeDescription.MeshVertexSize != m_viewModel.MeshVertexSize ||
                m_viewModel.CopyDisplayModeDescription.MeshEdgeColorUsageIndex != m_viewModel.MeshEdgeColorUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.MeshesEdgeColoreto != m_viewModel.MeshesEdgeColoreto ||
                m_viewModel.CopyDisplayModeDescription.MeshEdgeThickness != m_viewModel.MeshEdgeThickness ||
                m_viewModel.CopyDisplayModeDescription.MeshEdgeColorReduction != m_viewModel.MeshEdgeColorReduction ||
                m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeColorUsageIndex != m_viewModel.MeshNakedEdgeColorUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.MeshesNakedEdgeColoreto != m_viewModel.MeshesNakedEdgeColoreto ||
                m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeThickness != m_viewModel.MeshNakedEdgeThickness ||
                m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeColorReduction != m_viewModel.MeshNakedEdgeColorReduction ||
                m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeColorUsageIndex != m_viewModel.MeshNonManifoldEdgeColorUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.MeshesNonManifoldEdgeColoreto != m_viewModel.MeshesNonManifoldEdgeColoreto ||
                m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeThickness != m_viewModel.MeshNonManifoldEdgeThickness ||
                m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeColorReduction != m_viewModel.MeshNonManifoldEdgeColorReduction)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Refreshes the per-row modified markers, the visibility of the color rows, and the
        /// modified styling on the host and list item, all from the current view-model state.
        /// </summary>
        private void EnableDisableControls()
        {
            // Per-row markers are set only for built-in modes. For other modes the rows keep
            // whatever Modified value they already had.
            if (m_viewModel.BuiltIn)
            {
                wireframe_color_usage_row.Modified = (m_viewModel.CopyDisplayModeDescription.WireframeColorUsageIndex != m_viewModel.WireframeColorUsageIndex);
                wireframe_color_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshesWireframeColoreto != m_viewModel.MeshesWireframeColoreto);
                wireframe_thickness_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshWireThickness != m_viewModel.MeshWireThickness);
                wireframe_vertex_size_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshVertexSize != m_viewModel.MeshVertexSize);
                mesh_edge_color_usage_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshEdgeColorUsageIndex != m_viewModel.MeshEdgeColorUsageIndex);
                mesh_edge_color_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshesEdgeColoreto != m_viewModel.MeshesEdgeColoreto);
                mesh_edge_thickness_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshEdgeThickness != m_viewModel.MeshEdgeThickness);
                mesh_edge_reduction_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshEdgeColorReduction != m_viewModel.MeshEdgeColorReduction);
                mesh_naked_edge_color_usage_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeColorUsageIndex != m_viewModel.MeshNakedEdgeColorUsageIndex);
                mesh_naked_edge_color_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshesNakedEdgeColoreto != m_viewModel.MeshesNakedEdgeColoreto);
                mesh_naked_edge_thickness_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeThickness != m_viewModel.MeshNakedEdgeThickness);
                mesh_naked_edge_reduction_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeColorReduction != m_viewModel.MeshNakedEdgeColorReduction);
                mesh_nonmanifold_edge_color_usage_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeColorUsageIndex != m_viewModel.MeshNonManifoldEdgeColorUsageIndex);
                mesh_nonmanifold_edge_color_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshesNonManifoldEdgeColoreto != m_viewModel.MeshesNonManifoldEdgeColoreto);
                mesh_nonmanifold_edge_thickness_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeThickness != m_viewModel.MeshNonManifoldEdgeThickness);
                mesh_nonmanifold_edge_reduction_row.Modified = (m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeColorReduction != m_viewModel.MeshNonManifoldEdgeColorReduction);
            }

            // A color swatch row is shown only when its usage index is exactly 1. Any other index,
            // including 0, hides the row.
            wireframe_color_row.Visible = m_viewModel.WireframeColorUsageIndex == 1;
            mesh_edge_color_row.Visible = m_viewModel.MeshEdgeColorUsageIndex == 1;
            mesh_naked_edge_color_row.Visible = m_viewModel.MeshNakedEdgeColorUsageIndex == 1;
            mesh_nonmanifold_edge_color_row.Visible = m_viewModel.MeshNonManifoldEdgeColorUsageIndex == 1;

            // The page-wide modified flag is computed by
            // DisplayAttributesOptionsPage.ModifiedValues over this page's Content, which is the
            // scrollable list built in InitializeLayout.
            var modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
            // Same rule as CheckModified: a mode that is not built in never shows as modified.
            if (!m_viewModel.BuiltIn)
            {
                modified = false;
            }
            // Host can be null when the page is built without one, so the navigation styling is
            // skipped in that case.
            if (Host != null)
            {
                if (modified)
                {
                    // Modified pages get bold navigation text, in RGB (72, 137, 255) in dark mode
                    // and in plain blue otherwise.
                    Host.NavigationTextColor = HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
                    Host.NavigationTextIsBold = true;
                }
                else
                {
                    // Color.Empty clears the custom color rather than setting one.
                    Host.NavigationTextColor = System.Drawing.Color.Empty;
                    Host.NavigationTextIsBold = false;
                }
            }
            if (m_list_item != null)
            {
                m_list_item.Modified = modified;
            }
        }

        /// <summary>
        /// Flag toggled only by RegisterControls and UnRegisterControls. Each method changes it
        /// only when it is in the opposite state, so repeated calls have no further effect.
        /// </summary>
        bool m_control_hook = false;

        void RegisterControls()
        {
            if (!m_control_hook)
            {
                m_control_hook = true;
            }
        }
        void UnRegisterControls()
        {
            if (m_control_hook)
            {
                m_control_hook = false;
            }
        }

        /// <summary>
        /// Asks the view model to push its data out. It is called both from the constructor and
        /// each time the page is shown.
        /// </summary>
        void PopulateControls()
        {
            ViewModel.DisplayData();
        }

        OptionsPageHost Host { get; }

        public string HelpUrl => "DocumentProperties/Display.htm";

        /// <summary>
        /// The page is refreshed from the view model on every show, so edits made on sibling pages
        /// that share the view model are picked up.
        /// </summary>
        public bool OnShowPage()
        {
            PopulateControls();
            return true;
        }
        public bool OnHidePage()
        {
            return true;
        }

        /// <summary>
        /// do_not_write_data is cleared only for the duration of the ModifyViewportProperties call
        /// and set back to true on return. OnApply always returns true.
        /// </summary>
        public bool OnApply()
        {
            m_viewModel.do_not_write_data = false;
            m_viewModel.ModifyViewportProperties(null, false);
            m_viewModel.do_not_write_data = true;
            return true;
        }
        /// <summary>
        /// The restore happens only on Windows. On other platforms Cancel leaves the view model and
        /// the viewport as they are.
        /// </summary>
        public void OnCancel()
        {
            if (HostUtilsRunningOn.Windows)
            {
                // Applies the construction-time snapshot with the same flag bracketing as OnApply,
                // but passes true as the second argument.
                RestoreViewModel.do_not_write_data = false;
                RestoreViewModel.ModifyViewportProperties(null, true);
                RestoreViewModel.do_not_write_data = true;
            }
        }
        /// <summary>
        /// Resets all sixteen settings to the values in CopyDisplayModeDescription, then applies
        /// them once.
        /// </summary>
        public void OnDefaults()
        {
            // Defaults are available only when BuiltInDefaults is set. Otherwise the method
            // returns without changing anything.
            if (!m_viewModel.BuiltInDefaults)
            {
                return;
            }
            // The flag is held true while the sixteen properties are assigned one by one, then
            // cleared before the single ModifyViewportProperties call that follows.
            m_viewModel.do_not_write_data = true;
            m_viewModel.WireframeColorUsageIndex = m_viewModel.CopyDisplayModeDescription.WireframeColorUsageIndex;
            m_viewModel.MeshesWireframeColoreto = m_viewModel.CopyDisplayModeDescription.MeshesWireframeColoreto;
            m_viewModel.MeshWireThickness = m_viewModel.CopyDisplayModeDescription.MeshWireThickness;
            m_viewModel.MeshVertexSize = m_viewModel.CopyDisplayModeDescription.MeshVertexSize;
            m_viewModel.MeshEdgeColorUsageIndex = m_viewModel.CopyDisplayModeDescription.MeshEdgeColorUsageIndex;
            m_viewModel.MeshesEdgeColoreto = m_viewModel.CopyDisplayModeDescription.MeshesEdgeColoreto;
            m_viewModel.MeshEdgeThickness = m_viewModel.CopyDisplayModeDescription.MeshEdgeThickness;
            m_viewModel.MeshEdgeColorReduction = m_viewModel.CopyDisplayModeDescription.MeshEdgeColorReduction;
            m_viewModel.MeshNakedEdgeColorUsageIndex = m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeColorUsageIndex;
            m_viewModel.MeshesNakedEdgeColoreto = m_viewModel.CopyDisplayModeDescription.MeshesNakedEdgeColoreto;
            m_viewModel.MeshNakedEdgeThickness = m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeThickness;
            m_viewModel.MeshNakedEdgeColorReduction = m_viewModel.CopyDisplayModeDescription.MeshNakedEdgeColorReduction;
            m_viewModel.MeshNonManifoldEdgeColorUsageIndex = m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeColorUsageIndex;
            m_viewModel.MeshesNonManifoldEdgeColoreto = m_viewModel.CopyDisplayModeDescription.MeshesNonManifoldEdgeColoreto;
            m_viewModel.MeshNonManifoldEdgeThickness = m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeThickness;
            m_viewModel.MeshNonManifoldEdgeColorReduction = m_viewModel.CopyDisplayModeDescription.MeshNonManifoldEdgeColorReduction;
            m_viewModel.do_not_write_data = false;
            // Applies the restored values in one call.
            m_viewModel.ModifyViewportProperties(null, true);
        }
        public void OnHelp()
        {
            RhinoHelp.Show("Options/View_Displaymode_Options.htm");
        }
        /// <summary>
        /// This page takes no scripted input and always reports success.
        /// </summary>
        public Result RunScript(RhinoDoc doc, RunMode mode)
        {
            return Result.Success;
        }
    }
}
