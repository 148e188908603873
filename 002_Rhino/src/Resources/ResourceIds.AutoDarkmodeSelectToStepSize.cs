/*
 * Maps C# property names to fixed string identifiers for SVG icon resources. Each property returns
 * one dotted path that starts with "Rhino.UI.Resources.svg." and ends in a file name with the
 * "_auto-darkmode.svg" suffix. ResourceIds is static and partial, so these read-only properties
 * join members declared in other declarations of the same class, and the class holds no state. A
 * caller reads a property and gets a string; nothing here loads, opens or checks that the named
 * resource exists. Almost every property carries the Obsolete attribute, so the compiler warns at
 * each use but still builds the call.
 */
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// The Obsolete attribute here takes only a message, so its error flag stays false. Any
    /// reference to the property makes the compiler warn with this message text, and the build
    /// still succeeds. Passing true as a second argument would turn each existing use into a
    /// compile error instead.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SelectSurfacesNewInV6SelectPicturesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Select_Surfaces_New_in_V6_Select_pictures_auto-darkmode.svg";

    /// <summary>
    /// Property names follow the file name in the literal. For
    /// "Select_Surfaces_New_in_V6_Select_planar_surfaces_auto-darkmode.svg", the underscores are
    /// dropped and each word after one is capitalized, giving
    /// SelectSurfacesNewInV6SelectPlanarSurfaces. Then "Svg_" goes in front and "AutoDarkmodeSvg"
    /// replaces the suffix and extension.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SelectSurfacesNewInV6SelectPlanarSurfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Select_Surfaces_New_in_V6_Select_planar_surfaces_auto-darkmode.svg";

    /// <summary>
    /// The "=&gt;" form declares a get-only property with no backing field and no setter. Every
    /// read evaluates the same string literal, and the runtime interns literals, so repeated reads
    /// give the same string instance. Callers cannot assign a different value.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SelectSurfacesSelectClosedSurfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Select_Surfaces_Select_closed_surfaces_auto-darkmode.svg";

    /// <summary>
    /// The property name and the literal are tied only by convention. Renaming the property breaks
    /// every caller at compile time. Editing the literal still compiles but changes the identifier
    /// every caller receives. So a change to one should be checked against the other and against
    /// the resource it names.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SelectSurfacesSelectOpenSurfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Select_Surfaces_Select_open_surfaces_auto-darkmode.svg";

    /// <summary>
    /// This property and the next differ by a single word in both the name and the literal
    /// ("trimmed" against "untrimmed"). Keep such pairs aligned when editing, because swapping
    /// their literals would still compile.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SelectSurfacesSelectTrimmedSurfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Select_Surfaces_Select_trimmed_surfaces_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SelectSurfacesSelectUntrimmedSurfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Select_Surfaces_Select_untrimmed_surfaces_auto-darkmode.svg";

    /// <summary>
    /// When the file-name part has no separators, as in "SelFontUse", it is copied into the
    /// property name exactly as written, with its existing capitals kept.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SelFontUseAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SelFontUse_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetDimensionLayerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SetDimensionLayer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetPerFaceColorByFacePackAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SetPerFaceColorByFacePack_auto-darkmode.svg";

    /// <summary>
    /// "Set_View_Isometric_Blank" becomes SetViewIsometricBlank. Every separated word is joined
    /// with an upper-case first letter, whatever its case in the literal.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewIsometricBlankAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Isometric_Blank_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewNamedViewsPanelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Named_Views_Panel_auto-darkmode.svg";

    /// <summary>
    /// Tokens that already contain capitals keep them. "Plan_view_of_CPlane" becomes
    /// PlanViewOfCPlane: "view" and "of" are raised to "View" and "Of", and "CPlane" is unchanged.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewPlanViewOfCPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Plan_view_of_CPlane_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewRenderSidebarAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewRenderSidebarBackViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Back_view_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewRenderSidebarBottomViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Bottom_view_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewRenderSidebarFrontViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Front_view_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewRenderSidebarLeftViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Left_view_auto-darkmode.svg";

    /// <summary>
    /// Long literals give long names. Every separated word of
    /// "Set_View_Render_Sidebar_Restore_view_by_name" appears in order in the property name, and
    /// none is shortened or skipped.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewRenderSidebarRestoreViewByNameAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Restore_view_by_name_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewRenderSidebarTopViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Top_view_auto-darkmode.svg";

    /// <summary>
    /// This literal contains "Standard" where the neighbouring Render_Sidebar literals do not. The
    /// property name follows its own literal, not the pattern of its neighbours, so the literal
    /// decides the name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewStandardRenderSidebarRightViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Standard_Render_Sidebar_Right_view_auto-darkmode.svg";

    /// <summary>
    /// An all-capital token such as "RMB" in "Pan_Shift_RMB" is copied unchanged, giving
    /// PanShiftRMB. Only the first letter of a word is ever raised.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewStandardViewPanShiftRMBAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Standard_View_Pan_Shift_RMB_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewStandardViewRenderSidebarZoomSelectedAllViewportsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Standard_View_Render_Sidebar_Zoom_selected_all_viewports_auto-darkmode.svg";

    /// <summary>
    /// This is the only property here without the Obsolete attribute, so reading it raises no
    /// warning. Adding the attribute would add a warning at every existing use of it.
    /// </summary>
    public static string Svg_SetViewStandardViewRotateCameraCtrlAltRMBAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Standard_View_Rotate_camera_Ctrl_Alt_RMB_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewStandardViewRotateViewCtrlShiftRMBAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Standard_View_Rotate_view_Ctrl_Shift_RMB_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewViewportLayoutReadViewportLayoutFromFileAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Read_viewport_layout_from_file_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewViewportLayoutRenderSidebarChangeViewProjectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Render_Sidebar_Change_view_projection_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewViewportLayoutRenderSidebarSetPerspectiveAngleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Render_Sidebar_Set_perspective_angle_auto-darkmode.svg";

    /// <summary>
    /// The digit groups in "Calibrate_1_1_scale" merge once the underscores are removed, giving
    /// Calibrate11Scale. The property name alone cannot show whether the literal holds "1_1" or
    /// "11", so read the literal before relying on it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewViewCalibrate11ScaleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_View_Calibrate_1_1_scale_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewViewRenderSidebarZoomLensAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_View_Render_Sidebar_Zoom_lens_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewViewTurntableAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_View_Turntable_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewViewTurntableOneCycleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_View_Turntable_One_cycle_auto-darkmode.svg";

    /// <summary>
    /// "WalkAbout" already has an internal capital and no separator, so it passes through unchanged
    /// into SetViewWalkAbout.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SetViewWalkAboutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Set_View_WalkAbout_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_ShowLayersInDetailAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ShowLayersInDetail_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_ShowSelectedInDetailAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ShowSelectedInDetail_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_ShrinkWrapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ShrinkWrap_auto-darkmode.svg";

    /// <summary>
    /// This literal, "Sketch_Constraints_auto-darkmode.svg", differs from the next property's only
    /// by the extra "_darkmode" segment. Both are listed separately and return distinct strings.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SketchConstraintsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sketch_Constraints_auto-darkmode.svg";

    /// <summary>
    /// Defines the Svg_SketchConstraintsDarkmodeAutoDarkmodeSvg
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SketchConstraintsDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sketch_Constraints_darkmode_auto-darkmode.svg";

    /// <summary>
    /// Defines the Svg_snapshotsAnimationGrayAutoDarkmodeSvg
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_snapshotsAnimationGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.snapshots_animation_gray_auto-darkmode.svg";

    /// <summary>
    /// Defines the Svg_snapshotsAnimationHotAutoDarkmodeSvg
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_snapshotsAnimationHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.snapshots_animation_hot_auto-darkmode.svg";

    /// <summary>
    /// Defines the Svg_snapshotsRestorePartialAutoDarkmodeSvg
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_snapshotsRestorePartialAutoDarkmodeSvg => "Rhino.UI.Resources.svg.snapshots_restore_partial_auto-darkmode.svg";

    /// <summary>
    /// When the file name starts with a lower-case letter, as "snapshots" does, that letter stays
    /// lower case after "Svg_". Capitalization is applied only to letters that follow a removed
    /// separator, giving Svg_snapshotsRestorePartialGray.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_snapshotsRestorePartialGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.snapshots_restore_partial_gray_auto-darkmode.svg";

    /// <summary>
    /// "gray" and "hot" variants of the same base name appear as separate properties with separate
    /// literals. Each one must be kept pointing at its own file name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_snapshotsRestorePartialHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.snapshots_restore_partial_hot_auto-darkmode.svg";

    /// <summary>
    /// As with the restore-partial pair above, the slideshow identifiers come as a gray and a hot
    /// property, and the two differ only in that one token.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_snapshotsSlideshowGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.snapshots_slideshow_gray_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_snapshotsSlideshowHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.snapshots_slideshow_hot_auto-darkmode.svg";

    /// <summary>
    /// The Solids_Sidebar group starts here. The shared prefix repeats in every literal and every
    /// name, so ordering by name also keeps the group together.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarParaboloidVertexFocusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Paraboloid_vertex_focus_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarPipeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Pipe_auto-darkmode.svg";

    /// <summary>
    /// "Solid_Creation_Cone" inside the Solids_Sidebar literal becomes SolidCreationCone in the
    /// name. Nested grouping words are kept in full, not shortened.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationConeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Cone_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationCylinderAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Cylinder_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationParaboloidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Paraboloid_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationPipeFlatCapsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pipe_Flat_caps_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationPipeRoundCapsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pipe_Round_caps_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationPyramidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pyramid_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationTorusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Torus_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationTruncatedPyramidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_TruncatedPyramid_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidCreationTubeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Tube_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSolidToolsShellAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Tools_Shell_auto-darkmode.svg";

    /// <summary>
    /// "Sphere_Solid_Creation_Sphere_Diameter" repeats "Sphere". The repeated word is kept both
    /// times in the property name, matching the literal token for token.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSphereSolidCreationSphereDiameterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Sphere_Solid_Creation_Sphere_Diameter_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidsSidebarSphereSphereCenterRadiusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solids_Sidebar_Sphere_Sphere_Center_Radius_auto-darkmode.svg";

    /// <summary>
    /// From here the literals begin with "Solid_" instead of "Solids_". The property names keep
    /// that one-letter difference as SolidBoolean against SolidsSidebar, so the two groups sort
    /// apart.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidBooleanUnionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Boolean_union_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidCreationAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Creation_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidCreationExtrudeClosedPlanarCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Creation_Extrude_closed_planar_curve_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidCreationSphereCenterRadiusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Creation_Sphere_Center_Radius_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsExtrudeFaceAlongPathAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Extrude_face_along_path_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsExtrudeFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Extrude_face_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsMergeAllCoplanarFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Merge_all_coplanar_faces_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsMergeTwoCoplanarFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Merge_two_coplanar_faces_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsMoveFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_face_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsMoveFaceToABoundaryAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_face_to_a_boundary_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsMoveUntrimmedEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_untrimmed_edge_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidEditingSolidToolsWireCutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Wire_cut_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidShellAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Shell_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsBlendEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_Blend_edges_auto-darkmode.svg";

    /// <summary>
    /// A lone digit token joins the words around it. "Boolean_2_objects" becomes Boolean2Objects,
    /// and the word after the digit is still capitalized.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsBoolean2ObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_Boolean_2_objects_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsBooleanSplitAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_Boolean_split_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsChamferEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_Chamfer_Edges_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsCreateSolidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_Create_solid_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsFilletEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_Fillet_edges_auto-darkmode.svg";

    /// <summary>
    /// The literal repeats "Solid_Tools_Solid_Tools", and the property name keeps both copies as
    /// SolidToolsSolidTools instead of merging them.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SolidToolsSolidToolsSolidCreationUnjoinEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Solid_Tools_Solid_Tools_Solid_Creation_Unjoin_edge_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SphereAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sphere_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SphereSphere3PointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sphere_Sphere_3_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SphereSphere4PointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sphere_Sphere_4_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SphereSphereAroundCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sphere_Sphere_Around_curve_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SphereSphereFitPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sphere_Sphere_Fit_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_SphereSphereFromCircleTangentToCurvesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sphere_Sphere_From_circle_tangent_to_curves_auto-darkmode.svg";

    /// <summary>
    /// A hyphen is removed like an underscore, and the letter after it is raised.
    /// "stacked-fraction" becomes stackedFraction, and the leading lower-case letter stays as
    /// written.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_stackedFractionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.stacked-fraction_auto-darkmode.svg";

    /// <summary>
    /// The literal carries both a "_darkmode" segment and the usual "_auto-darkmode" suffix. The
    /// name therefore has DarkmodeAutoDarkmode, the middle "darkmode" being raised like any other
    /// word.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_stackedFractionDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.stacked-fraction_darkmode_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardCloseLayersAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Close_layers_auto-darkmode.svg";

    /// <summary>
    /// Single-letter tokens count as words. "Copy_Ctrl_C" becomes CopyCtrlC, the lone "C" being
    /// appended with no separator left.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardCopyCtrlCAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Copy_Ctrl_C_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardCutCtrlXAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Cut_Ctrl_X_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardDisplayShadeAllViewportsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Display_Shade_all_viewports_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardDisplayShadeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Display_Shade_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardExportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Export_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardGrasshopperAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Grasshopper_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardObjectSnapsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Object_snaps_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardPasteCtrlVAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Paste_Ctrl_V_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardPasteToCurrentLayerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Paste_to_current_layer_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardStandardToolsOptionsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Standard_Tools_Options_auto-darkmode.svg";

    /// <summary>
    /// "4_default_viewports" becomes 4DefaultViewports. The next property, whose literal holds
    /// "4_viewports", differs only by the missing "default" word, so the two names sit next to each
    /// other.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardViewportLayout4DefaultViewportsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Viewport_Layout_4_default_viewports_auto-darkmode.svg";

    /// <summary>
    /// Defines the Svg_StandardViewportLayout4ViewportsAutoDarkmodeSvg
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardViewportLayout4ViewportsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_Viewport_Layout_4_viewports_auto-darkmode.svg";

    /// <summary>
    /// Defines the Svg_StandardViewZoomByScaleFactorAutoDarkmodeSvg
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardViewZoomByScaleFactorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_View_Zoom_by_scale_factor_auto-darkmode.svg";

    /// <summary>
    /// "Zoom_Target" is already capitalized in the literal, so ZoomTarget passes straight into the
    /// property name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StandardViewZoomTargetAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Standard_View_Zoom_Target_auto-darkmode.svg";

    /// <summary>
    /// "Step_Size" becomes StepSize after the underscore is removed, the same text as an
    /// unseparated "StepSize" token would give.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StepSizeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Step_Size_auto-darkmode.svg";

    /// <summary>
    /// "Step_Size_StepSize_Custom_steps" yields StepSizeStepSizeCustomSteps. The separated and
    /// unseparated forms collapse to the same text, so the name shows two identical halves while
    /// the literal does not.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed") ]
    public static string Svg_StepSizeStepSizeCustomStepsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Step_Size_StepSize_Custom_steps_auto-darkmode.svg";

  }
}
