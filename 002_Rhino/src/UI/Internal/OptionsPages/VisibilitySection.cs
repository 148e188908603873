/*
 * Builds a collapsible options section of visibility checkboxes, each two-way bound through the
 * data context to a boolean on a DisplayAttributesOptionsViewModel and placed in a labelled row of
 * a section list. The constructor creates every checkbox, adds its row and hides or shows rows by
 * the display mode's IsTechnical flag. It then subscribes to the view model and runs
 * EnableDisableControls once. After that, the view model drives updates by raising a
 * PropertyChanged named "EnableDisableControls". Per-row and section-wide Modified flags compare
 * each current value with the matching value on CopyDisplayModeDescription, and only for built-in
 * modes. SetDefaults copies those same reference values back, and CheckModified recomputes the
 * section flag from them on demand.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using System.ComponentModel;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Raises its own PropertyChanged so a host can watch the Modified flag of this section
  /// separately from the view model's notifications.
  /// </summary>
  class VisibilitySection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    bool m_modified;
    /// <summary>
    /// True when any visibility value of a built-in mode differs from its reference copy. The
    /// setter raises PropertyChanged only on an actual change, so the repeated assignments from
    /// EnableDisableControls stay silent while the value holds.
    /// </summary>
    public bool Modified
    {
      get => m_modified;
      set
      {
        if (value != m_modified)
        {
          m_modified = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Modified)));
        }
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Set once in the constructor and returned unchanged by Caption.
    /// </summary>
    LocalizeStringPair m_caption;
    public override LocalizeStringPair Caption => m_caption;

    /// <summary>
    /// Kept so handlers and public methods that run after construction reach the same view model
    /// that was set as the DataContext.
    /// </summary>
    DisplayAttributesOptionsViewModel m_view_model;

    /// <summary>
    /// Each checkbox field is paired with the SettingsRow that AddCheckBox returns for it. The row
    /// carries Visible, Enabled and the per-row Modified marker, while the checkbox carries the
    /// bound value.
    /// </summary>
    CheckBox chk_show_surface_edges;
    SettingsRow chk_show_surface_edges_row;

    CheckBox chk_show_isocurves;
    SettingsRow chk_show_isocurves_row;

    CheckBox chk_show_tangent_edges;
    SettingsRow chk_show_tangent_edges_row;

    CheckBox chk_show_tangent_seams;
    SettingsRow chk_show_tangent_seams_row;

    CheckBox chk_show_subd_wires;
    SettingsRow chk_show_subd_wires_row;

    CheckBox chk_show_subd_creases;
    SettingsRow chk_show_subd_creases_row;

    CheckBox chk_show_subd_boundaries;
    SettingsRow chk_show_subd_boundaries_row;

    CheckBox chk_show_subd_symmetry;
    SettingsRow chk_show_subd_symmetry_row;

    CheckBox chk_show_mesh_wires;
    SettingsRow chk_show_mesh_wires_row;

    CheckBox chk_show_curves;
    SettingsRow chk_show_curves_row;

    CheckBox chk_show_lights;
    SettingsRow chk_show_lights_row;

    CheckBox chk_show_clipping_planes;
    SettingsRow chk_show_clipping_planes_row;

    CheckBox chk_show_text;
    SettingsRow chk_show_text_row;

    CheckBox chk_show_annotations;
    SettingsRow chk_show_annotations_row;

    CheckBox chk_show_points;
    SettingsRow chk_show_points_row;

    CheckBox chk_show_pointclouds;
    SettingsRow chk_show_pointclouds_row;

    #region More CheckBoxes
    CheckBox chk_hidden_lines;
    SettingsRow chk_hidden_lines_row;

    CheckBox chk_edges;
    SettingsRow chk_edges_row;

    CheckBox chk_silhouettes;
    SettingsRow chk_silhouettes_row;

    CheckBox chk_creases;
    SettingsRow chk_creases_row;

    CheckBox chk_seams;
    SettingsRow chk_seams_row;

    CheckBox chk_intersections;
    SettingsRow chk_intersections_row;

    /// <summary>
    /// Reports the height of whatever Content currently is, which is the section list assigned at
    /// the end of the constructor.
    /// </summary>
    public override int SectionHeight => Content.Height;
    #endregion


    /// <summary>
    /// Passes a null column group through, so NewSectionList receives null.
    /// </summary>
    public VisibilitySection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm) : this(host, vm, null) { }

    /// <summary>
    /// columnGroup is handed to DisplayAttributesOptionsPage.NewSectionList unchanged.
    /// </summary>
    public VisibilitySection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, SettingsList.LabelColumnGroup columnGroup)
    {
      // Root DataContext
      DataContext = vm;
      m_view_model = vm;

      // Pairs the fixed English title with its localized form.
      m_caption = new LocalizeStringPair(
          "Visibility",
          Localization.LocalizeString("Visibility", 4081));

      #region Controls
      chk_show_surface_edges = new CheckBox();
      // Every binding ties CheckBox.Checked to one boolean property on the view model. Adding a
      // new option takes a field, a binding here, a row below, and entries in SetDefaults,
      // CheckModified and EnableDisableControls.
      chk_show_surface_edges.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.SurfaceEdges);

      chk_show_isocurves = new CheckBox();
      chk_show_isocurves.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.SurfaceIsoCurves);

      chk_show_tangent_edges = new CheckBox();
      chk_show_tangent_edges.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.TangentEdges);

      chk_show_tangent_seams = new CheckBox();
      chk_show_tangent_seams.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.TangentSeams);

      chk_show_subd_wires = new CheckBox();
      chk_show_subd_wires.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.SubDWires);

      chk_show_subd_creases = new CheckBox();
      chk_show_subd_creases.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.SubDCreases);

      chk_show_subd_boundaries = new CheckBox();
      chk_show_subd_boundaries.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.SubDBoundaries);

      chk_show_subd_symmetry = new CheckBox();
      chk_show_subd_symmetry.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.SubDSymmetry);

      chk_show_mesh_wires = new CheckBox();
      chk_show_mesh_wires.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.MeshWires);

      chk_show_curves = new CheckBox();
      chk_show_curves.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Curves);

      chk_show_lights = new CheckBox();
      chk_show_lights.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Lights);

      chk_show_clipping_planes = new CheckBox();
      chk_show_clipping_planes.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.ClippingPlanes);

      chk_show_text = new CheckBox();
      chk_show_text.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Text);

      chk_show_annotations = new CheckBox();
      chk_show_annotations.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Annotations);

      chk_show_points = new CheckBox();
      chk_show_points.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Points);

      chk_show_pointclouds = new CheckBox();
      chk_show_pointclouds.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.PointClouds);
      #endregion

      #region More CheckBoxes
      // These six bindings feed the rows that are visible only when IsTechnical is true.
      chk_hidden_lines = new CheckBox();
      chk_hidden_lines.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.HiddenLines);

      chk_edges = new CheckBox();
      chk_edges.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Edges);

      chk_silhouettes = new CheckBox();
      // Silhouttes is the view model's property name as spelled and is used the same way in every
      // method below.
      chk_silhouettes.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Silhouttes);

      chk_creases = new CheckBox();
      chk_creases.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Creases);

      chk_seams = new CheckBox();
      chk_seams.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Seams);

      chk_intersections = new CheckBox();
      chk_intersections.BindDataContext(
          (CheckBox c) => c.Checked,
          (DisplayAttributesOptionsViewModel m) => m.Intersections);
      #endregion

      // Every row below is added to this single list, which becomes the section's Content.
      var section_list = DisplayAttributesOptionsPage.NewSectionList(columnGroup);

      // Read once here, so row visibility is fixed at construction. EnableDisableControls re-reads
      // the flag later, but it only changes Enabled, never Visible.
      var localized_ui_mode = m_view_model.DisplayModeDescription.IsTechnical;

      // Rows are added in the order of these calls, which is not the field order. For example,
      // isocurves precede surface edges, and SubD creases precede SubD wires.
      chk_show_isocurves_row = section_list.AddCheckBox(
          Localization.LocalizeString("Surface Isocurves", 880),
          chk_show_isocurves);

      chk_show_surface_edges_row = section_list.AddCheckBox(
          Localization.LocalizeString("Surface Edges", 882),
          chk_show_surface_edges);

      chk_show_tangent_edges_row = section_list.AddCheckBox(
          Localization.LocalizeString("Tangent Edges", 883),
          chk_show_tangent_edges);

      chk_show_tangent_seams_row = section_list.AddCheckBox(
          Localization.LocalizeString("Tangent Seams", 896),
          chk_show_tangent_seams);

      chk_show_subd_creases_row = section_list.AddCheckBox(
          Localization.LocalizeString("SubD Creases", 898),
          chk_show_subd_creases);

      chk_show_subd_wires_row = section_list.AddCheckBox(
          Localization.LocalizeString("SubD Wires", 897),
          chk_show_subd_wires);

      chk_show_subd_boundaries_row = section_list.AddCheckBox(
          Localization.LocalizeString("SubD Boundaries", 899),
          chk_show_subd_boundaries);

      chk_show_subd_symmetry_row = section_list.AddCheckBox(
          Localization.LocalizeString("SubD Symmetry", 901),
          chk_show_subd_symmetry);

      chk_show_mesh_wires_row = section_list.AddCheckBox(
          Localization.LocalizeString("Mesh Wires", 902),
          chk_show_mesh_wires);

      // The technical rows are inserted between the mesh-wire row and the curves row.
      chk_hidden_lines_row= section_list.AddCheckBox(
          Localization.LocalizeString("Hidden lines", 1036),
          chk_hidden_lines);
      
      chk_edges_row = section_list.AddCheckBox(
          Localization.LocalizeString("Edges", 1043),
          chk_edges);
      
      chk_silhouettes_row = section_list.AddCheckBox(
          Localization.LocalizeString("Silhouettes", 1044),
          chk_silhouettes);
      
      chk_creases_row = section_list.AddCheckBox(
          Localization.LocalizeString("Creases", 1045),
          chk_creases);
      
      chk_seams_row = section_list.AddCheckBox(
          Localization.LocalizeString("Seams", 1046),
          chk_seams);
      
      chk_intersections_row = section_list.AddCheckBox(
          Localization.LocalizeString("Intersections", 1049),
          chk_intersections);

      // The seven rows from Curves onward are never given a Visible value in this constructor.
      chk_show_curves_row = section_list.AddCheckBox(
          Localization.LocalizeString("Curves", 904),
          chk_show_curves);

      chk_show_lights_row = section_list.AddCheckBox(
          Localization.LocalizeString("Lights", 915),
          chk_show_lights);

      chk_show_clipping_planes_row = section_list.AddCheckBox(
          Localization.LocalizeString("Clipping Planes", 944),
          chk_show_clipping_planes);

      chk_show_text_row = section_list.AddCheckBox(
          Localization.LocalizeString("Text", 2493),
          chk_show_text);

      chk_show_annotations_row = section_list.AddCheckBox(
          Localization.LocalizeString("Annotations", 2494),
          chk_show_annotations);

      chk_show_points_row = section_list.AddCheckBox(
          Localization.LocalizeString("Points", 2495),
          chk_show_points);

      chk_show_pointclouds_row = section_list.AddCheckBox(
          Localization.LocalizeString("Point Clouds", 2496),
          chk_show_pointclouds);

      // When IsTechnical is true, these nine rows are hidden and the six technical rows below are
      // shown. When it is false, the reverse applies. The seven rows from Curves to Point Clouds
      // are untouched either way, so in both modes the list shows sixteen or thirteen assigned
      // rows plus those seven.
      chk_show_surface_edges_row.Visible = !localized_ui_mode;
      chk_show_isocurves_row.Visible = !localized_ui_mode;
      chk_show_tangent_edges_row.Visible = !localized_ui_mode;
      chk_show_tangent_seams_row.Visible = !localized_ui_mode;
      chk_show_subd_wires_row.Visible = !localized_ui_mode;
      chk_show_subd_creases_row.Visible = !localized_ui_mode;
      chk_show_subd_boundaries_row.Visible = !localized_ui_mode;
      chk_show_subd_symmetry_row.Visible = !localized_ui_mode;
      chk_show_mesh_wires_row.Visible = !localized_ui_mode;

      chk_hidden_lines_row.Visible = localized_ui_mode;
      chk_edges_row.Visible = localized_ui_mode;
      chk_silhouettes_row.Visible = localized_ui_mode;
      chk_creases_row.Visible = localized_ui_mode;
      chk_seams_row.Visible = localized_ui_mode;
      chk_intersections_row.Visible = localized_ui_mode;

      // Content is set before EnableDisableControls runs, because that method passes Content to
      // DisplayAttributesOptionsPage.ModifiedValues.
      Content = section_list;
      // The subscription is made before the first EnableDisableControls call, and it keeps this
      // section referenced by the view model for as long as the view model raises events.
      vm.PropertyChanged += ViewModelChanged;
      // All rows exist by now, so the per-row Modified markers and Enabled states can be set for
      // the starting values.
      EnableDisableControls();
    }

    /// <summary>
    /// Delegates entirely to the view model's DisplayData, so any refresh of bound values when the
    /// page is shown comes through the bindings.
    /// </summary>
    public void OnShowPage()
    {
      m_view_model.DisplayData();
    }

    /// <summary>
    /// Ignores every property name except the exact string "EnableDisableControls". Ordinary value
    /// changes therefore do not refresh the row markers unless the view model also raises that
    /// name.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    /// <summary>
    /// Copies all 22 reference values from CopyDisplayModeDescription into the view model,
    /// including the technical ones that may be hidden. It does not call EnableDisableControls or
    /// CheckModified itself, so markers and the Modified flag change only if the view model then
    /// raises "EnableDisableControls".
    /// </summary>
    public void SetDefaults()
    {
      m_view_model.SurfaceEdges = m_view_model.CopyDisplayModeDescription.SurfaceEdges;
      m_view_model.SurfaceIsoCurves = m_view_model.CopyDisplayModeDescription.SurfaceIsoCurves;
      m_view_model.TangentEdges = m_view_model.CopyDisplayModeDescription.TangentEdges;
      m_view_model.TangentSeams = m_view_model.CopyDisplayModeDescription.TangentSeams;
      m_view_model.SubDWires = m_view_model.CopyDisplayModeDescription.SubDWires;
      m_view_model.SubDCreases = m_view_model.CopyDisplayModeDescription.SubDCreases;
      m_view_model.SubDBoundaries = m_view_model.CopyDisplayModeDescription.SubDBoundaries;
      m_view_model.SubDSymmetry = m_view_model.CopyDisplayModeDescription.SubDSymmetry;
      m_view_model.MeshWires = m_view_model.CopyDisplayModeDescription.MeshWires;
      m_view_model.Curves = m_view_model.CopyDisplayModeDescription.Curves;
      m_view_model.Lights = m_view_model.CopyDisplayModeDescription.Lights;
      m_view_model.ClippingPlanes = m_view_model.CopyDisplayModeDescription.ClippingPlanes;
      m_view_model.Text = m_view_model.CopyDisplayModeDescription.Text;
      m_view_model.Annotations = m_view_model.CopyDisplayModeDescription.Annotations;
      m_view_model.Points = m_view_model.CopyDisplayModeDescription.Points;
      m_view_model.PointClouds = m_view_model.CopyDisplayModeDescription.PointClouds;

      m_view_model.HiddenLines = m_view_model.CopyDisplayModeDescription.HiddenLines;
      m_view_model.Edges = m_view_model.CopyDisplayModeDescription.Edges;
      m_view_model.Silhouttes = m_view_model.CopyDisplayModeDescription.Silhouttes;
      m_view_model.Creases = m_view_model.CopyDisplayModeDescription.Creases;
      m_view_model.Seams = m_view_model.CopyDisplayModeDescription.Seams;
      m_view_model.Intersections = m_view_model.CopyDisplayModeDescription.Intersections;
    }

    /// <summary>
    /// Non-built-in modes return false at once without touching Modified, so a flag left over from
    /// earlier stays as it was.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_view_model.BuiltIn)
        return false;

      // res becomes true if any one of the 22 pairs differs. For example, if only Points differs
      // from its copy, the conjunction is false, so res is true.
      bool res = false;
      if (!(m_view_model.CopyDisplayModeDescription.SurfaceEdges == m_view_model.SurfaceEdges &&
          m_view_model.CopyDisplayModeDescription.SurfaceIsoCurves == m_view_model.SurfaceIsoCurves &&
          m_view_model.CopyDisplayModeDescription.TangentEdges == m_view_model.TangentEdges &&
          m_view_model.CopyDisplayModeDescription.TangentSeams == m_view_model.TangentSeams &&
          m_view_model.CopyDisplayModeDescription.SubDWires == m_view_model.SubDWires &&
          m_view_model.CopyDisplayModeDescription.SubDCreases == m_view_model.SubDCreases &&
          m_view_model.CopyDisplayModeDescription.SubDBoundaries == m_view_model.SubDBoundaries &&
          m_view_model.CopyDisplayModeDescription.SubDSymmetry == m_view_model.SubDSymmetry &&
          m_view_model.CopyDisplayModeDescription.MeshWires == m_view_model.MeshWires &&
          m_view_model.CopyDisplayModeDescription.Curves == m_view_model.Curves &&
          m_view_model.CopyDisplayModeDescription.Lights == m_view_model.Lights &&
          m_view_model.CopyDisplayModeDescription.ClippingPlanes == m_view_model.ClippingPlanes &&
          m_view_model.CopyDisplayModeDescription.Text == m_view_model.Text &&
          m_view_model.CopyDisplayModeDescription.Annotations == m_view_model.Annotations &&
          m_view_model.CopyDisplayModeDescription.Points == m_view_model.Points &&
          m_view_model.CopyDisplayModeDescription.PointClouds == m_view_model.PointClouds &&
          m_view_model.CopyDisplayModeDescription.HiddenLines == m_view_model.HiddenLines &&
          m_view_model.CopyDisplayModeDescription.Edges == m_view_model.Edges &&
          m_view_model.CopyDisplayModeDescription.Silhouttes == m_view_model.Silhouttes &&
          m_view_model.CopyDisplayModeDescription.Creases == m_view_model.Creases &&
          m_view_model.CopyDisplayModeDescription.Seams == m_view_model.Seams &&
          m_view_model.CopyDisplayModeDescription.Intersections == m_view_model.Intersections))
        res = true;

      // Goes through the property setter, so listeners hear of it only when the result flips.
      Modified = res;
      return res;
    }

    /// <summary>
    /// Refreshes per-row modified markers and checkbox enablement from the current view model
    /// state. It runs at construction and on each "EnableDisableControls" notification.
    /// </summary>
    private void EnableDisableControls()
    {
      // Re-read on every call, unlike the constructor's one-time read, so a change of IsTechnical
      // affects Enabled here but not the row visibility.
      var localized_ui_mode = m_view_model.DisplayModeDescription.IsTechnical;

      // Per-row markers are maintained only for built-in modes. For other modes the rows keep
      // whatever Modified value they last had.
      if (m_view_model.BuiltIn)
      {
        // A row is marked when its value differs from the copy. For example, SurfaceEdges true in
        // the copy and false now gives Modified = true on that row.
        chk_show_surface_edges_row.Modified = !(m_view_model.CopyDisplayModeDescription.SurfaceEdges == m_view_model.SurfaceEdges);
        chk_show_isocurves_row.Modified = !(m_view_model.CopyDisplayModeDescription.SurfaceIsoCurves == m_view_model.SurfaceIsoCurves);
        chk_show_tangent_edges_row.Modified = !(m_view_model.CopyDisplayModeDescription.TangentEdges == m_view_model.TangentEdges);
        chk_show_tangent_seams_row.Modified = !(m_view_model.CopyDisplayModeDescription.TangentSeams == m_view_model.TangentSeams);
        chk_show_subd_wires_row.Modified = !(m_view_model.CopyDisplayModeDescription.SubDWires == m_view_model.SubDWires);
        chk_show_subd_creases_row.Modified = !(m_view_model.CopyDisplayModeDescription.SubDCreases == m_view_model.SubDCreases);
        chk_show_subd_boundaries_row.Modified = !(m_view_model.CopyDisplayModeDescription.SubDBoundaries == m_view_model.SubDBoundaries);
        chk_show_subd_symmetry_row.Modified = !(m_view_model.CopyDisplayModeDescription.SubDSymmetry == m_view_model.SubDSymmetry);
        chk_show_mesh_wires_row.Modified = !(m_view_model.CopyDisplayModeDescription.MeshWires == m_view_model.MeshWires);

        chk_show_curves_row.Modified = !(m_view_model.CopyDisplayModeDescription.Curves == m_view_model.Curves);
        chk_show_lights_row.Modified = !(m_view_model.CopyDisplayModeDescription.Lights == m_view_model.Lights);
        chk_show_clipping_planes_row.Modified = !(m_view_model.CopyDisplayModeDescription.ClippingPlanes == m_view_model.ClippingPlanes);
        chk_show_text_row.Modified = !(m_view_model.CopyDisplayModeDescription.Text == m_view_model.Text);
        chk_show_annotations_row.Modified = !(m_view_model.CopyDisplayModeDescription.Annotations == m_view_model.Annotations);
        chk_show_points_row.Modified = !(m_view_model.CopyDisplayModeDescription.Points == m_view_model.Points);
        chk_show_pointclouds_row.Modified = !(m_view_model.CopyDisplayModeDescription.PointClouds == m_view_model.PointClouds);
        
        // The technical rows get markers too, even when they are hidden.
        chk_hidden_lines_row.Modified = !(m_view_model.CopyDisplayModeDescription.HiddenLines == m_view_model.HiddenLines);
        chk_edges_row.Modified = !(m_view_model.CopyDisplayModeDescription.Edges == m_view_model.Edges);
        chk_silhouettes_row.Modified = !(m_view_model.CopyDisplayModeDescription.Silhouttes == m_view_model.Silhouttes);
        chk_creases_row.Modified = !(m_view_model.CopyDisplayModeDescription.Creases == m_view_model.Creases);
        chk_seams_row.Modified = !(m_view_model.CopyDisplayModeDescription.Seams == m_view_model.Seams);
        chk_intersections_row.Modified = !(m_view_model.CopyDisplayModeDescription.Intersections == m_view_model.Intersections);
      }

      // When IsTechnical is true, the listed rows and their checkboxes are disabled; otherwise
      // they are enabled. Only the rows named in this block are affected, and the other rows keep
      // their current Enabled state.
      chk_show_surface_edges_row.Enabled = !localized_ui_mode;
      chk_show_surface_edges.Enabled = !localized_ui_mode;
      chk_show_surface_edges_row.Enabled = !localized_ui_mode;
      chk_show_surface_edges.Enabled = !localized_ui_mode;
      chk_show_tangent_edges_row.Enabled = !localized_ui_mode;
      chk_show_tangent_edges.Enabled = !localized_ui_mode;
      chk_show_tangent_seams_row.Enabled = !localized_ui_mode;
      chk_show_tangent_seams.Enabled = !localized_ui_mode;
      chk_show_subd_creases_row.Enabled = !localized_ui_mode;
      chk_show_subd_creases.Enabled = !localized_ui_mode;
      chk_show_subd_boundaries_row.Enabled = !localized_ui_mode;
      chk_show_subd_boundaries.Enabled = !localized_ui_mode;
      chk_show_mesh_wires_row.Enabled = !localized_ui_mode;
      chk_show_mesh_wires.Enabled = !localized_ui_mode;

      // For built-in modes the section flag is taken from
      // DisplayAttributesOptionsPage.ModifiedValues over Content rather than from the 22-way
      // comparison in CheckModified. For other modes the flag is left unchanged.
      if (m_view_model.BuiltIn)
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
    }
  }
}
