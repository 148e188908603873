/*
 * Builds the options page that edits how surface edges, naked edges and isocurves are drawn for
 * one display mode. Each control is bound to a property of a shared
 * DisplayAttributesOptionsViewModel through the Eto data context. The constructor clones the view
 * model, creates the controls, lays them out in three sections and asks the view model to load its
 * data. When the view model raises a PropertyChanged named "EnableDisableControls", the page
 * recomputes which rows are visible and, for built-in modes, which rows differ from
 * CopyDisplayModeDescription, then passes that state to the host's navigation text and the
 * optional list item. Apply, Cancel and Defaults send values back through
 * ModifyViewportProperties, clearing do_not_write_data just before each of those calls.
 */
using System;
using System.Linq.Expressions;
using Eto.Forms;
using Eto.Drawing;
using System.ComponentModel;

using Rhino.Render;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Commands;

using Rhino.Display;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Controls;
using Rhino.UI;

namespace Rhino.UI.Internal.OptionsPages
{
    /// <summary>
    /// Implements both page interfaces. Setting values live in the view model, so the fields below
    /// only hold controls and the SettingsRow wrappers that EnableDisableControls shows, hides and
    /// marks.
    /// </summary>
    internal class SurfacesObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
    {
        /// <summary>
        /// Surface edge section. Each SettingsRow field holds the row returned by the section
        /// layout, and it is the row, not the control inside it, whose Visible and Modified flags
        /// are changed later.
        /// </summary>
        Eto.Forms.DropDown surface_edge_color_usage_dd;
        SettingsRow surface_edge_color_usage_row;
        ColorDrawable edge_color;
        SettingsRow edge_color_row;
        NumericUpDownWithUnitParsing color_reduction_stepper;
        SettingsRow color_reduction_row;
        DropDown surface_edge_width_usage_dd;
        SettingsRow surface_edge_wdith_usage_row;
        SettingsRow surface_edge_width_row;
        NumericUpDownWithUnitParsing surface_edge_width_stepper;
        NumericUpDownWithUnitParsing surface_edge_width_scale_stepper;
        SettingsRow surface_edge_width_scale_row;
        CheckBox apply_pattern_chk;
        SettingsRow apply_pattern_row;

        /// <summary>
        /// Naked edge section. It has the same set of controls as the surface edge section, bound
        /// to the NakedEdge properties, but uses different usage indexes to decide visibility.
        /// </summary>
        DropDown naked_edge_color_usage_dd;
        SettingsRow naked_edge_color_usage_row;
        ColorDrawable naked_edge_color;
        SettingsRow naked_edge_color_row;
        NumericUpDownWithUnitParsing naked_color_reduction_stepper;
        SettingsRow naked_color_reduction_row;
        DropDown naked_edge_width_usage_dd;
        SettingsRow naked_edge_wdith_usage_row;
        SettingsRow naked_edge_width_row;
        NumericUpDownWithUnitParsing naked_edge_width_stepper;
        NumericUpDownWithUnitParsing naked_edge_width_scale_stepper;
        SettingsRow naked_edge_width_scale_row;
        CheckBox naked_apply_pattern_chk;
        SettingsRow naked_apply_pattern_row;

        /// <summary>
        /// Isocurve section. It has a single colour and width plus separate U and V colours,
        /// scales, widths and pattern toggles; which of these show depends on the two isocurve
        /// usage indexes.
        /// </summary>
        DropDown isocurve_color_usage_dd;
        SettingsRow isocurve_color_usage_row;
        ColorDrawable isocurve_color;
        SettingsRow isocurve_color_row;
        ColorDrawable isocurve_color_u;
        SettingsRow isocurve_color_u_row;
        ColorDrawable isocurve_color_v;
        SettingsRow isocurve_color_v_row;
        DropDown isocurve_width_usage_dd;
        SettingsRow isocurve_width_usage_row;
        NumericUpDownWithUnitParsing u_scale_stepper;
        NumericUpDownWithUnitParsing v_scale_stepper;
        SettingsRow u_scale_row;
        SettingsRow v_scale_row;
        NumericUpDownWithUnitParsing u_width_stepper;
        NumericUpDownWithUnitParsing v_width_stepper;
        SettingsRow u_width_row;
        SettingsRow v_width_row;
        NumericUpDownWithUnitParsing width_stepper;
        SettingsRow width_row;
        CheckBox u_apply_pattern_chk;
        SettingsRow u_apply_pattern_row;
        CheckBox v_apply_pattern_chk;
        SettingsRow v_apply_pattern_row;
        CheckBox show_for_flat_faces_chk;
        SettingsRow show_for_flat_faces_row;

        /// <summary>
        /// Shared view model passed in by the caller. The page subscribes to its PropertyChanged
        /// and never replaces it, so other pages built on the same instance see the same values.
        /// </summary>
        DisplayAttributesOptionsViewModel m_viewModel;

        /// <summary>
        /// Optional list entry whose Modified flag copies this page's modified state. It is null
        /// when no item is passed, which is the case for pages built through NewHost.
        /// </summary>
        DisplayModeListItem m_list_item;

        /// <summary>
        /// Reads through ViewModel, so it needs the view model's DisplayModeDescription to be set.
        /// </summary>
        public System.Guid DisplayModeId { get { return ViewModel.DisplayModeDescription.Id; } }
        public string Name { get; set; }

        public DisplayAttributesOptionsViewModel ViewModel { get { return m_viewModel; } }

        /// <summary>
        /// Clone of the view model taken in the constructor, before this page binds or loads
        /// anything. OnCancel writes it back on Windows.
        /// </summary>
        DisplayAttributesOptionsViewModel RestoreViewModel;

        /// <summary>
        /// Creates a child page host with a localized "Surfaces" title. Its factory builds this
        /// page only when the host asks for it, passing the given view model and display mode
        /// description but no list item.
        /// </summary>
        public static OptionsPageHost NewHost(uint doc_sn, Rhino.Display.DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
        {
            return new OptionsPageHost(OptionsDialogPage.PageType.Child, Localization.LocalizeString("Surfaces", 3921),
                "Surfaces", Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg, true, false, (h) =>
                {
                    return new SurfacesObjectsChildPage(h, vm, dmd);
                });
        }

        /// <summary>
        /// Order matters here. InitializeControls must run before InitializeLayout, because the
        /// layout puts the already created controls into rows. InitializeLayout ends by calling
        /// EnableDisableControls, which needs both the row fields and m_viewModel, so m_viewModel
        /// is assigned first.
        /// </summary>
        public SurfacesObjectsChildPage( OptionsPageHost host, DisplayAttributesOptionsViewModel vm, Rhino.Display.DisplayModeDescription dmd, DisplayModeListItem item = null )
        {
            Host = host;
            // Controls inherit this DataContext once they are added to the layout, and every
            // BindDataContext call in InitializeControls resolves its lambdas against it.
            DataContext = vm;

            RestoreViewModel = new DisplayAttributesOptionsViewModel();
            // The clone replaces the object created on the line before. It is taken before
            // PopulateControls runs, so it reflects the view model as passed in.
            RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

            Name = "Surfaces";
            m_viewModel = vm;
            m_list_item = item;

            InitializeControls();
            InitializeLayout();
            RegisterControls();

            // Runs last, after the PropertyChanged handler has been attached in InitializeLayout,
            // so any EnableDisableControls notification raised while loading is handled.
            PopulateControls();

        }

        /// <summary>
        /// Creates every control and binds it to one view model property. Drop-downs bind both
        /// DataStore, the list of descriptions, and SelectedIndex, an integer. Those indexes are
        /// what EnableDisableControls tests to show or hide rows.
        /// </summary>
        void InitializeControls()
        {

            surface_edge_color_usage_dd = new DropDown();
            // This bound SelectedIndex is the value compared with 2 to show the edge colour row.
            surface_edge_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.SurfaceEdgeColorUsageDescriptions);
            surface_edge_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SurfaceEdgeColorUsageIndex);

            // Unlike the other controls, this swatch gets no BindDataContext call. Its first
            // argument is the same text as the view model property SurfaceEdgeColorEto, which
            // CheckModified and EnableDisableControls compare.
            edge_color = new ColorDrawable("SurfaceEdgeColorEto", -1, -1);
            edge_color.DrawOutline = true;
            edge_color.FullWidth = true;
            // Uses the shared row padding constant for top and bottom, the same as the other three
            // swatches.
            edge_color.Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);

            // Whole-number percent limited to the range 0 to 100.
            color_reduction_stepper = new NumericUpDownWithUnitParsing(true);
            color_reduction_stepper.MinValue = 0;
            color_reduction_stepper.MaxValue = 100;
            color_reduction_stepper.DecimalPlaces = 0;
            color_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.SurfaceEdgeColorReductionPercent);

            surface_edge_width_usage_dd = new DropDown();
            // Lists CurveColorWidthDescriptions, while the naked edge and isocurve width
            // drop-downs each bind their own description list.
            surface_edge_width_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.CurveColorWidthDescriptions);
            surface_edge_width_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SurfaceEdgeWidthUsageIndex);

            // Edge width starts at 1, whereas the percent steppers and the single isocurve
            // width_stepper allow 0. All four have a maximum of 100 and no decimals.
            surface_edge_width_stepper = new NumericUpDownWithUnitParsing(true);
            surface_edge_width_stepper.MinValue = 1;
            surface_edge_width_stepper.MaxValue = 100;
            surface_edge_width_stepper.DecimalPlaces = 0;
            surface_edge_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.SurfaceEdgeThickness);

            // Sets no MinValue or MaxValue here and hides the stepper arrows, so the value is
            // typed in. It shows two decimal places.
            surface_edge_width_scale_stepper = new NumericUpDownWithUnitParsing(true);
            surface_edge_width_scale_stepper.DecimalPlaces = 2;
            surface_edge_width_scale_stepper.ShowStepper = false;
            surface_edge_width_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.SurfaceEdgeThicknessScale);

            apply_pattern_chk = new CheckBox();
            // Checkbox state is bound to SurfaceEdgeApplyPettern, one of the 27 properties
            // compared against the copy.
            apply_pattern_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.SurfaceEdgeApplyPettern);

            // The naked edge controls repeat the surface edge set and its limits, each bound to
            // the matching NakedEdge property.
            naked_edge_color_usage_dd = new DropDown();
            naked_edge_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeColorUsageDescriptions);
            naked_edge_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeColorUsageIndex);

            naked_edge_color = new ColorDrawable("NakedEdgeColorEto", -1, -1);
            naked_edge_color.DrawOutline = true;
            naked_edge_color.FullWidth = true;
            naked_edge_color.Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);

            naked_color_reduction_stepper = new NumericUpDownWithUnitParsing(true);
            naked_color_reduction_stepper.MinValue = 0;
            naked_color_reduction_stepper.MaxValue = 100;
            naked_color_reduction_stepper.DecimalPlaces = 0;
            naked_color_reduction_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeColorReductionPercent);

            naked_edge_width_usage_dd = new DropDown();
            naked_edge_width_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeWidthUsageDescriptions);
            naked_edge_width_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeWidthUsageIndex);

            naked_edge_width_stepper = new NumericUpDownWithUnitParsing(true);
            naked_edge_width_stepper.MinValue = 1;
            naked_edge_width_stepper.MaxValue = 100;
            naked_edge_width_stepper.DecimalPlaces = 0;
            naked_edge_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeThickness);

            naked_edge_width_scale_stepper = new NumericUpDownWithUnitParsing(true);
            naked_edge_width_scale_stepper.DecimalPlaces = 2;
            naked_edge_width_scale_stepper.ShowStepper = false;
            naked_edge_width_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeThicknessScale);

            naked_apply_pattern_chk = new CheckBox();
            // Bound to NakedEdgeApplyPettern. Its row only shows when naked edge width usage is 1.
            naked_apply_pattern_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.NakedEdgeApplyPettern);



            // Isocurve colour usage index: 1 shows the single colour swatch and 2 shows the U and
            // V pair.
            isocurve_color_usage_dd = new DropDown();
            isocurve_color_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.IsocurveColorUsageDescriptions);
            isocurve_color_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.IsocurveColorUsageIndex);

            isocurve_color = new ColorDrawable("IsocurveColorEto", -1, -1);
            // Only this swatch sets AllowAlpha; the U, V and both edge swatches do not.
            isocurve_color.AllowAlpha = true;
            isocurve_color.DrawOutline = true;
            isocurve_color.FullWidth = true;
            isocurve_color.Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
            isocurve_color_u = new ColorDrawable("IsocurveColorUEto", -1, -1);
            isocurve_color_v = new ColorDrawable("IsocurveColorVEto", -1, -1);
            isocurve_color_u.DrawOutline = true;
            isocurve_color_v.DrawOutline = true;
            isocurve_color_u.FullWidth = true;
            isocurve_color_v.FullWidth = true;
            isocurve_color_u.Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);
            isocurve_color_v.Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding);

            isocurve_width_usage_dd = new DropDown();
            isocurve_width_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.IsocurveWidthUsageDescriptions);
            isocurve_width_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.IsocurveWidthUsageIndex);

            // The U and V scales are configured like the edge scale steppers, typed in with two
            // decimals and no limits set here.
            u_scale_stepper = new NumericUpDownWithUnitParsing(true);
            u_scale_stepper.DecimalPlaces = 2;
            u_scale_stepper.ShowStepper = false;
            u_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.Isocurve_U_ThicknessScale);

            v_scale_stepper = new NumericUpDownWithUnitParsing(true);
            v_scale_stepper.DecimalPlaces = 2;
            v_scale_stepper.ShowStepper = false;
            v_scale_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.Isocurve_V_ThicknessScale);

            // The U and V widths range from 1 to 100 in whole steps and show only when isocurve
            // width usage is 2.
            u_width_stepper = new NumericUpDownWithUnitParsing(true);
            u_width_stepper.MinValue = 1;
            u_width_stepper.MaxValue = 100;
            u_width_stepper.DecimalPlaces = 0;
            u_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.IsocurveUThickness);

            v_width_stepper = new NumericUpDownWithUnitParsing(true);
            v_width_stepper.MinValue = 1;
            v_width_stepper.MaxValue = 100;
            v_width_stepper.DecimalPlaces = 0;
            v_width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.IsocurveVThickness);

            // The single isocurve width allows 0, unlike the U and V widths, which start at 1.
            width_stepper = new NumericUpDownWithUnitParsing(true);
            width_stepper.MinValue = 0;
            width_stepper.MaxValue = 100;
            width_stepper.DecimalPlaces = 0;
            width_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.IsocurveThickness);

            u_apply_pattern_chk = new CheckBox();
            u_apply_pattern_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.IsocurveApplyPatternU);

            v_apply_pattern_chk = new CheckBox();
            v_apply_pattern_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.IsocurveApplyPatternV);


            // Its row is the only one in the isocurve section that EnableDisableControls never
            // hides.
            show_for_flat_faces_chk = new CheckBox();
            show_for_flat_faces_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.ShowForflatFaces);
        }

        /// <summary>
        /// Builds one section list with three headers. Each AddRow or AddCheckBox returns a
        /// SettingsRow, which is kept in a field so EnableDisableControls can later set Visible and
        /// Modified on it. In both edge sections the Scale row comes before the Width row, and each
        /// label takes a localized string.
        /// </summary>
        void InitializeLayout()
        {
            var layout = DisplayAttributesOptionsPage.NewSectionList(null);

            layout.AddHeader(Localization.LocalizeString("Surface Edge Settings", 3949));
            surface_edge_color_usage_row = layout.AddRow(Localization.LocalizeString("Color usage", 3922), surface_edge_color_usage_dd);
            edge_color_row = layout.AddRow(Localization.LocalizeString("Edge color", 3923), edge_color);
            color_reduction_row = layout.AddRow(Localization.LocalizeString("Color reduction %", 3924), color_reduction_stepper);
            surface_edge_wdith_usage_row = layout.AddRow(Localization.LocalizeString("Width usage", 3925), surface_edge_width_usage_dd);
            surface_edge_width_scale_row = layout.AddRow(Localization.LocalizeString("Scale", 3927), surface_edge_width_scale_stepper);
            surface_edge_width_row = layout.AddRow(Localization.LocalizeString("Width", 3926), surface_edge_width_stepper);
            apply_pattern_row = layout.AddCheckBox(Localization.LocalizeString("Apply pattern", 3928), apply_pattern_chk);


            layout.AddHeader(Localization.LocalizeString("Naked Edge Settings", 3950));
            naked_edge_color_usage_row = layout.AddRow(Localization.LocalizeString("Color usage", 3929), naked_edge_color_usage_dd);
            naked_edge_color_row = layout.AddRow(Localization.LocalizeString("Naked Edge color", 3930), naked_edge_color);
            naked_color_reduction_row = layout.AddRow(Localization.LocalizeString("Color reduction %", 3931), naked_color_reduction_stepper);
            naked_edge_wdith_usage_row = layout.AddRow(Localization.LocalizeString("Width usage", 3932), naked_edge_width_usage_dd);
            naked_edge_width_scale_row = layout.AddRow(Localization.LocalizeString("Scale", 3934), naked_edge_width_scale_stepper);
            naked_edge_width_row = layout.AddRow(Localization.LocalizeString("Width", 3933), naked_edge_width_stepper);
            naked_apply_pattern_row = layout.AddCheckBox(Localization.LocalizeString("Apply pattern", 3935), naked_apply_pattern_chk);

            layout.AddHeader(Localization.LocalizeString("Surface Isocurve Settings", 3951));
            isocurve_color_usage_row = layout.AddRow(Localization.LocalizeString("Color usage", 3936), isocurve_color_usage_dd);
            isocurve_color_row = layout.AddRow(Localization.LocalizeString("Isocurve color", 3937), isocurve_color);
            isocurve_color_u_row = layout.AddRow(Localization.LocalizeString("U color", 3938), isocurve_color_u);
            isocurve_color_v_row = layout.AddRow(Localization.LocalizeString("V color", 3939), isocurve_color_v);
            isocurve_width_usage_row = layout.AddRow(Localization.LocalizeString("Width usage", 3940), isocurve_width_usage_dd);
            u_scale_row = layout.AddRow(Localization.LocalizeString("U scale", 3941), u_scale_stepper);
            v_scale_row = layout.AddRow(Localization.LocalizeString("V scale", 3942), v_scale_stepper);
            u_width_row = layout.AddRow(Localization.LocalizeString("U width", 3943), u_width_stepper);
            v_width_row = layout.AddRow(Localization.LocalizeString("V width", 3944), v_width_stepper);
            width_row = layout.AddRow(Localization.LocalizeString("Isocurve width", 3945), width_stepper);
            u_apply_pattern_row = layout.AddCheckBox(Localization.LocalizeString("U Apply pattern", 3946), u_apply_pattern_chk);
            v_apply_pattern_row = layout.AddCheckBox(Localization.LocalizeString("V Apply pattern", 3947), v_apply_pattern_chk);
            show_for_flat_faces_row = layout.AddCheckBox(Localization.LocalizeString("Show for flat faces", 3948), show_for_flat_faces_chk);

            layout.Width = 1;

            // The list is placed inside a Scrollable so all three sections can scroll when taller
            // than the page. Content becomes this Scrollable, which is what ModifiedValues
            // receives later.
            Scrollable p = new Scrollable();
            p.Content = layout;
            Content = p;

            // Subscribed only after every row field has been assigned above. The handler reaches
            // those rows, so subscribing earlier could hit null fields if the event fired during
            // construction.
            m_viewModel.PropertyChanged += ViewModelChanged;

            // First pass that sets initial visibility and modified marks from the view model's
            // current values.
            EnableDisableControls();
        }

        /// <summary>
        /// Reacts only to the notification named "EnableDisableControls". Other property changes
        /// are left to the data bindings and do not refresh visibility here.
        /// </summary>
        void ViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("EnableDisableControls"))
            {
                EnableDisableControls();
            }
        }

        /// <summary>
        /// Returns true when any of the 27 settings on this page differs from
        /// CopyDisplayModeDescription. Non-built-in modes return false before any comparison. For
        /// example, in a built-in mode whose copy has IsocurveThickness 1 while the view model
        /// holds 2, the method returns true.
        /// </summary>
        public bool CheckModified()
        {
            if (!m_viewModel.BuiltIn)
            {
                return false;
            }

            bool result = false;

            // This is the same property set that EnableDisableControls compares row by row and
            // OnDefaults copies back. A property added to one of the three lists has to be added
            // to the other two to keep them consistent.
            if (m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorUsageIndex != m_viewModel.SurfaceEdgeColorUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorEto != m_viewModel.SurfaceEdgeColorEto ||
                m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorReductionPercent != m_viewModel.SurfaceEdgeColorReductionPercent ||
                m_viewModel.CopyDisplayModeDescription.SurfaceEdgeWidthUsageIndex != m_viewModel.SurfaceEdgeWidthUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.SurfaceEdgeThickness != m_viewModel.SurfaceEdgeThickness ||
                m_viewModel.CopyDisplayModeDescription.SurfaceEdgeThicknessScale != m_viewModel.SurfaceEdgeThicknessScale ||
                m_viewModel.CopyDisplayModeDescription.SurfaceEdgeApplyPettern != m_viewModel.SurfaceEdgeApplyPettern ||
                m_viewModel.CopyDisplayModeDescription.NakedEdgeColorUsageIndex != m_viewModel.NakedEdgeColorUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.NakedEdgeColorReductionPercent != m_viewModel.NakedEdgeColorReductionPercent ||
                m_viewModel.CopyDisplayModeDescription.NakedEdgeColorEto != m_viewModel.NakedEdgeColorEto ||
                m_viewModel.CopyDisplayModeDescription.NakedEdgeWidthUsageIndex != m_viewModel.NakedEdgeWidthUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.NakedEdgeThickness != m_viewModel.NakedEdgeThickness ||
                m_viewModel.CopyDisplayModeDescription.NakedEdgeThicknessScale != m_viewModel.NakedEdgeThicknessScale ||
                m_viewModel.CopyDisplayModeDescription.NakedEdgeApplyPettern != m_viewModel.NakedEdgeApplyPettern ||
                m_viewModel.CopyDisplayModeDescription.IsocurveColorUsageIndex != m_viewModel.IsocurveColorUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.IsocurveColorEto != m_viewModel.IsocurveColorEto ||
                m_viewModel.CopyDisplayModeDescription.IsocurveColorUEto != m_viewModel.IsocurveColorUEto ||
                m_viewModel.CopyDisplayModeDescription.IsocurveColorVEto != m_viewModel.IsocurveColorVEto ||
                m_viewModel.CopyDisplayModeDescription.IsocurveWidthUsageIndex != m_viewModel.IsocurveWidthUsageIndex ||
                m_viewModel.CopyDisplayModeDescription.Isocurve_U_ThicknessScale != m_viewModel.Isocurve_U_ThicknessScale ||
                m_viewModel.CopyDisplayModeDescription.Isocurve_V_ThicknessScale != m_viewModel.Isocurve_V_ThicknessScale ||
                m_viewModel.CopyDisplayModeDescription.IsocurveUThickness != m_viewModel.IsocurveUThickness ||
                m_viewModel.CopyDisplayModeDescription.IsocurveVThickness != m_viewModel.IsocurveVThickness ||
                m_viewModel.CopyDisplayModeDescription.IsocurveThickness != m_viewModel.IsocurveThickness ||
                m_viewModel.CopyDisplayModeDescription.IsocurveApplyPatternU != m_viewModel.IsocurveApplyPatternU ||
                m_viewModel.CopyDisplayModeDescription.IsocurveApplyPatternV != m_viewModel.IsocurveApplyPatternV ||
                m_viewModel.CopyDisplayModeDescription.ShowForflatFaces != m_viewModel.ShowForflatFaces
                )
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Runs at layout time and on every "EnableDisableControls" notification. For built-in
        /// modes it first marks rows whose value differs from the copy, then sets row visibility
        /// from the usage indexes. Finally it derives one modified flag for the whole page and
        /// sends it to the host and the list item.
        /// </summary>
        void EnableDisableControls()
        {
            // enable/disable controls and visualize modified settings

            if (m_viewModel.BuiltIn)
            {
                // For non-built-in modes these Modified marks are not touched here, and the
                // page-level flag is forced to false further down.
                surface_edge_color_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorUsageIndex != m_viewModel.SurfaceEdgeColorUsageIndex;
                edge_color_row.Modified = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorEto != m_viewModel.SurfaceEdgeColorEto;
                color_reduction_row.Modified = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorReductionPercent != m_viewModel.SurfaceEdgeColorReductionPercent;
                surface_edge_wdith_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeWidthUsageIndex != m_viewModel.SurfaceEdgeWidthUsageIndex;
                surface_edge_width_row.Modified = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeThickness != m_viewModel.SurfaceEdgeThickness;
                surface_edge_width_scale_row.Modified = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeThicknessScale != m_viewModel.SurfaceEdgeThicknessScale;
                apply_pattern_row.Modified = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeApplyPettern != m_viewModel.SurfaceEdgeApplyPettern;

                naked_edge_color_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.NakedEdgeColorUsageIndex != m_viewModel.NakedEdgeColorUsageIndex;
                naked_color_reduction_row.Modified = m_viewModel.CopyDisplayModeDescription.NakedEdgeColorReductionPercent != m_viewModel.NakedEdgeColorReductionPercent;
                naked_edge_color_row.Modified = m_viewModel.CopyDisplayModeDescription.NakedEdgeColorEto != m_viewModel.NakedEdgeColorEto;
                naked_edge_wdith_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.NakedEdgeWidthUsageIndex != m_viewModel.NakedEdgeWidthUsageIndex;

                naked_edge_width_row.Modified = m_viewModel.CopyDisplayModeDescription.NakedEdgeThickness != m_viewModel.NakedEdgeThickness;
                naked_edge_width_scale_row.Modified = m_viewModel.CopyDisplayModeDescription.NakedEdgeThicknessScale != m_viewModel.NakedEdgeThicknessScale;
                naked_apply_pattern_row.Modified = m_viewModel.CopyDisplayModeDescription.NakedEdgeApplyPettern != m_viewModel.NakedEdgeApplyPettern;

                isocurve_color_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveColorUsageIndex != m_viewModel.IsocurveColorUsageIndex;
                isocurve_color_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveColorEto != m_viewModel.IsocurveColorEto;
                isocurve_color_u_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveColorUEto != m_viewModel.IsocurveColorUEto;
                isocurve_color_v_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveColorVEto != m_viewModel.IsocurveColorVEto;
                isocurve_width_usage_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveWidthUsageIndex != m_viewModel.IsocurveWidthUsageIndex;
                u_scale_row.Modified = m_viewModel.CopyDisplayModeDescription.Isocurve_U_ThicknessScale != m_viewModel.Isocurve_U_ThicknessScale;
                v_scale_row.Modified = m_viewModel.CopyDisplayModeDescription.Isocurve_V_ThicknessScale != m_viewModel.Isocurve_V_ThicknessScale;
                u_width_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveUThickness != m_viewModel.IsocurveUThickness;
                v_width_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveVThickness != m_viewModel.IsocurveVThickness;
                width_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveThickness != m_viewModel.IsocurveThickness;
                u_apply_pattern_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveApplyPatternU != m_viewModel.IsocurveApplyPatternU;
                v_apply_pattern_row.Modified = m_viewModel.CopyDisplayModeDescription.IsocurveApplyPatternV != m_viewModel.IsocurveApplyPatternV;
                show_for_flat_faces_row.Modified = m_viewModel.CopyDisplayModeDescription.ShowForflatFaces != m_viewModel.ShowForflatFaces;
            }



            // Shown only when surface edge colour usage is 2; any other index hides the swatch
            // row.
            edge_color_row.Visible = m_viewModel.SurfaceEdgeColorUsageIndex == 2;

            // scaled edges use scale control
            surface_edge_width_scale_row.Visible = m_viewModel.SurfaceEdgeWidthUsageIndex == 0;
            surface_edge_width_row.Visible = m_viewModel.SurfaceEdgeWidthUsageIndex == 1;
            // Apply pattern uses the same condition as Scale. Width usage 0 shows Scale and Apply
            // pattern and hides Width, 1 shows only Width, and any other index hides all three.
            apply_pattern_row.Visible = m_viewModel.SurfaceEdgeWidthUsageIndex == 0;

            // Naked edges test different indexes from surface edges. Reduction % shows for every
            // index except 0, and the colour swatch shows only for 3. For example, index 3 shows
            // both rows and index 1 shows only reduction.
            naked_color_reduction_row.Visible = m_viewModel.NakedEdgeColorUsageIndex != 0;
            naked_edge_color_row.Visible = m_viewModel.NakedEdgeColorUsageIndex == 3;

            // Compared with the surface edge rows, each naked edge width case sits one index
            // higher. Scale and pattern show at 1, fixed width at 2, and at 0 none of the three
            // shows.
            naked_edge_width_scale_row.Visible = m_viewModel.NakedEdgeWidthUsageIndex == 1;
            naked_apply_pattern_row.Visible = m_viewModel.NakedEdgeWidthUsageIndex == 1;
            naked_edge_width_row.Visible = m_viewModel.NakedEdgeWidthUsageIndex == 2;

            // Index 1 shows the single colour and 2 shows the U and V pair; any other index shows
            // none of the three colour rows.
            isocurve_color_row.Visible = m_viewModel.IsocurveColorUsageIndex == 1;
            isocurve_color_u_row.Visible = m_viewModel.IsocurveColorUsageIndex == 2;
            isocurve_color_v_row.Visible = m_viewModel.IsocurveColorUsageIndex == 2;

            // Width usage 0 shows the U and V scales together with the U and V pattern toggles, 1
            // shows the single width, and 2 shows the U and V widths. No two indexes share a row.
            u_scale_row.Visible = m_viewModel.IsocurveWidthUsageIndex == 0;
            v_scale_row.Visible = m_viewModel.IsocurveWidthUsageIndex == 0;

            u_width_row.Visible = m_viewModel.IsocurveWidthUsageIndex == 2;
            v_width_row.Visible = m_viewModel.IsocurveWidthUsageIndex == 2;

            width_row.Visible = m_viewModel.IsocurveWidthUsageIndex == 1;

            u_apply_pattern_row.Visible = m_viewModel.IsocurveWidthUsageIndex == 0;
            v_apply_pattern_row.Visible = m_viewModel.IsocurveWidthUsageIndex == 0;


            // Called after the marks above have been set, passing the page Content. Its result
            // drives both the navigation text styling and the list item flag.
            bool modified = DisplayAttributesOptionsPage.ModifiedValues(Content);

            // Non-built-in modes never appear modified, whatever ModifiedValues returned.
            if (!m_viewModel.BuiltIn)
                modified = false;

            if (Host != null)
            {
                if (modified)
                {
                    // A modified page gets bold navigation text in blue, using the RGB value 72,
                    // 137, 255 in dark mode. The else branch resets the colour to Color.Empty and
                    // removes the bold.
                    Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
                    Host.NavigationTextIsBold = true;
                }
                else
                {
                    Host.NavigationTextColor = System.Drawing.Color.Empty;
                    Host.NavigationTextIsBold = false;
                }
            }

            // The list item, when present, receives the same flag as the navigation text.
            if (m_list_item != null)
                m_list_item.Modified = modified;

        }

        /// <summary>
        /// Records whether RegisterControls has run. RegisterControls and UnRegisterControls only
        /// flip this flag, and each is guarded, so a repeated call leaves it unchanged.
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
        /// Asks the view model to load its data. It is called from the constructor and again every
        /// time OnShowPage runs.
        /// </summary>
        void PopulateControls()
        {
            ViewModel.DisplayData();
        }

        // IOptionsPage implementation

        OptionsPageHost Host
        {
            // Getter-only, so it can be set only in the constructor. EnableDisableControls checks
            // it for null before styling the navigation text.
            get;
        }

        /// <summary>
        /// Relative help topic path returned through the page interface.
        /// </summary>
        public string HelpUrl
        {
            get
            {
                return @"DocumentProperties/Display.htm";
            }
        }

        /// <summary>
        /// Reloads the view model each time the page is shown, and always reports that it may be
        /// shown.
        /// </summary>
        public bool OnShowPage()
        {
            PopulateControls();
            return true;
        }

        /// <summary>
        /// Always lets the page hide; nothing is written here.
        /// </summary>
        public bool OnHidePage()
        {
            return true;
        }

        /// <summary>
        /// Clears do_not_write_data only for the ModifyViewportProperties call, passing false as
        /// its second argument, and sets the flag back to true afterwards, so it is true once Apply
        /// returns.
        /// </summary>
        public bool OnApply()
        {
            m_viewModel.do_not_write_data = false;
            m_viewModel.ModifyViewportProperties(null, false);
            m_viewModel.do_not_write_data = true;

            return true;
        }

        /// <summary>
        /// Only on Windows, writes the clone taken in the constructor back through
        /// ModifyViewportProperties with true as its second argument. On any other platform this
        /// method changes nothing.
        /// </summary>
        public void OnCancel()
        {
            if(ObjectProperties.HostUtilsRunningOn.Windows)
            {
                RestoreViewModel.do_not_write_data = false;
                RestoreViewModel.ModifyViewportProperties(null, true);
                RestoreViewModel.do_not_write_data = true;
            }
        }

        /// <summary>
        /// Acts only when BuiltInDefaults is set. It copies all 27 page values from
        /// CopyDisplayModeDescription into the view model, then makes a single
        /// ModifyViewportProperties call. Unlike OnApply, it leaves do_not_write_data false
        /// afterwards.
        /// </summary>
        public void OnDefaults()
        {
            if (m_viewModel.BuiltInDefaults)
            {
                // Kept true during the 27 assignments below, then cleared right before the single
                // ModifyViewportProperties call at the end.
                m_viewModel.do_not_write_data = true;

                m_viewModel.SurfaceEdgeColorUsageIndex = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorUsageIndex;
                m_viewModel.SurfaceEdgeColorEto = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorEto;
                m_viewModel.SurfaceEdgeColorReductionPercent = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeColorReductionPercent;
                m_viewModel.SurfaceEdgeWidthUsageIndex = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeWidthUsageIndex;
                m_viewModel.SurfaceEdgeThickness = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeThickness;
                m_viewModel.SurfaceEdgeThicknessScale = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeThicknessScale;
                m_viewModel.SurfaceEdgeApplyPettern = m_viewModel.CopyDisplayModeDescription.SurfaceEdgeApplyPettern;

                m_viewModel.NakedEdgeColorUsageIndex = m_viewModel.CopyDisplayModeDescription.NakedEdgeColorUsageIndex;
                m_viewModel.NakedEdgeColorReductionPercent = m_viewModel.CopyDisplayModeDescription.NakedEdgeColorReductionPercent;
                m_viewModel.NakedEdgeColorEto = m_viewModel.CopyDisplayModeDescription.NakedEdgeColorEto;
                m_viewModel.NakedEdgeWidthUsageIndex = m_viewModel.CopyDisplayModeDescription.NakedEdgeWidthUsageIndex;
                m_viewModel.NakedEdgeThickness = m_viewModel.CopyDisplayModeDescription.NakedEdgeThickness;
                m_viewModel.NakedEdgeThicknessScale = m_viewModel.CopyDisplayModeDescription.NakedEdgeThicknessScale;
                m_viewModel.NakedEdgeApplyPettern = m_viewModel.CopyDisplayModeDescription.NakedEdgeApplyPettern;

                m_viewModel.IsocurveColorUsageIndex = m_viewModel.CopyDisplayModeDescription.IsocurveColorUsageIndex;
                m_viewModel.IsocurveColorEto = m_viewModel.CopyDisplayModeDescription.IsocurveColorEto;
                m_viewModel.IsocurveColorUEto = m_viewModel.CopyDisplayModeDescription.IsocurveColorUEto;
                m_viewModel.IsocurveColorVEto = m_viewModel.CopyDisplayModeDescription.IsocurveColorVEto;
                m_viewModel.IsocurveWidthUsageIndex = m_viewModel.CopyDisplayModeDescription.IsocurveWidthUsageIndex;
                m_viewModel.Isocurve_U_ThicknessScale = m_viewModel.CopyDisplayModeDescription.Isocurve_U_ThicknessScale;
                m_viewModel.Isocurve_V_ThicknessScale = m_viewModel.CopyDisplayModeDescription.Isocurve_V_ThicknessScale;
                m_viewModel.IsocurveUThickness = m_viewModel.CopyDisplayModeDescription.IsocurveUThickness;
                m_viewModel.IsocurveVThickness = m_viewModel.CopyDisplayModeDescription.IsocurveVThickness;
                m_viewModel.IsocurveThickness = m_viewModel.CopyDisplayModeDescription.IsocurveThickness;
                m_viewModel.IsocurveApplyPatternU = m_viewModel.CopyDisplayModeDescription.IsocurveApplyPatternU;
                m_viewModel.IsocurveApplyPatternV = m_viewModel.CopyDisplayModeDescription.IsocurveApplyPatternV;
                m_viewModel.ShowForflatFaces = m_viewModel.CopyDisplayModeDescription.ShowForflatFaces;
                m_viewModel.do_not_write_data = false;
                m_viewModel.ModifyViewportProperties(null, true);
            }
        }



        public void OnHelp()
        {
            // Opens the display mode options topic by its own path rather than through HelpUrl.
            RhinoHelp.Show("Options/View_Displaymode_Options.htm");
        }

        /// <summary>
        /// Scripted runs change nothing on this page and always report success.
        /// </summary>
        public Result RunScript(RhinoDoc doc, RunMode mode)
        {
            return Result.Success;
        }
    }
}
