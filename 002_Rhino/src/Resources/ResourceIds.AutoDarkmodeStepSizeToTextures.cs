#pragma warning disable 1591
using Eto.Drawing;
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// An ObsoleteAttribute with only a message makes each use of the property below raise compiler
    /// warning CS0618 showing this text, but the call still compiles and the getter still returns
    /// its path. Each identifier is the path's file part with its separators dropped and its words
    /// capitalized, between an Svg_ prefix and an Svg suffix. For example,
    /// Step_Size_StepSize_Large_steps_auto-darkmode.svg becomes
    /// Svg_StepSizeStepSizeLargeStepsAutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StepSizeStepSizeLargeStepsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Step_Size_StepSize_Large_steps_auto-darkmode.svg";
    /// <summary>
    /// The large, medium-large, medium, medium-small and small entries share the Step_Size_StepSize
    /// stem and differ only in the word before _steps. Picking the wrong one still compiles and
    /// returns a different path that looks just as valid.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StepSizeStepSizeMediumLargeStepsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_large_steps_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StepSizeStepSizeMediumSmallStepsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_small_steps_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StepSizeStepSizeMediumStepsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_steps_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StepSizeStepSizeSmallStepsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Step_Size_StepSize_Small_steps_auto-darkmode.svg";
    /// <summary>
    /// Upper-case runs in the path stay upper-case in the identifier, and only the underscores go,
    /// so STL_Tools becomes STLTools rather than StlTools.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_STLToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.STL_Tools_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_STLToolsDisplayToggleFlatShadeModeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.STL_Tools_Display_Toggle_flat_shade_mode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_STLToolsHideUnselectedControlPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.STL_Tools_Hide_unselected_control_points_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_STLToolsMeshCreationSingleMeshFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.STL_Tools_Mesh_Creation_Single_mesh_face_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_STLToolsSelectUnweldedMeshEdgePointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.STL_Tools_Select_unwelded_mesh_edge_points_auto-darkmode.svg";
    /// <summary>
    /// The show, hide-unselected and visibility-hide control-point entries have separate paths.
    /// Their identifiers keep every word of those paths, so the three names stay distinct even
    /// though they read alike.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_STLToolsShowControlPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.STL_Tools_Show_control_points_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_STLToolsVisibilityHideControlPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.STL_Tools_Visibility_Hide_control_points_auto-darkmode.svg";
    /// <summary>
    /// This path has no underscore between SubD and ExpandEdges, unlike SubD_Bevel further down,
    /// yet both identifiers begin Svg_SubD. Only the returned literal shows which form a file name
    /// uses, so match against the string, not the property name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDExpandEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDExpandEdges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDLoftAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDLoft_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDRevolveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDRevolve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDUnfriendAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDUnfriend_auto-darkmode.svg";
    /// <summary>
    /// This property holds the bare SubD entry. Every other SubD property here has more words
    /// between SubD and AutoDarkmode, for example Svg_SubDBevelAutoDarkmodeSvg for SubD_Bevel.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDBevelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_Bevel_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDEllipsoidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_Ellipsoid_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDFillSubDHoleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_FillSubDHole_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDMakeSubDFriendlyCrvAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_MakeSubDFriendlyCrv_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDReflectAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_Reflect_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDRepairSubDAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_RepairSubD_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSelectionFilterEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_SelectionFilterEdges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSelectionFilterFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_SelectionFilterFaces_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSelectionFilterVerticesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_SelectionFilterVertices_auto-darkmode.svg";
    /// <summary>
    /// SubD_Select_SubD_objects and SubD_SelSubDFriendlyCrv below both begin with Sel but are
    /// separate paths. The identifiers keep each spelling as it is, giving SubDSelectSubDObjects
    /// versus SubDSelSubDFriendlyCrv.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSelectSubDObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_Select_SubD_objects_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSelSubDFriendlyCrvAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_SelSubDFriendlyCrv_auto-darkmode.svg";
    /// <summary>
    /// SubD_SubD_box keeps the repeated SubD in its identifier, giving
    /// Svg_SubDSubDBoxAutoDarkmodeSvg. SubD_Torus further down has only one SubD, so the shape
    /// entries do not all share one pattern.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSubDBoxAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_SubD_box_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSubDConeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_SubD_cone_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSubDCylinderAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_SubD_cylinder_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDTorusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_Torus_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SunDialogHereAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sun_Dialog_Here_auto-darkmode.svg";
    /// <summary>
    /// This literal has a space between Surface and Analysis where the following entries have an
    /// underscore. The identifier drops both kinds of separator alike, so the property name alone
    /// cannot tell you that the path contains a space.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisDisplayCaptureViewportToClipboardAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface Analysis_Display_Capture_viewport_to_clipboard_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisDisplayCaptureViewportToFileAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Display_Capture_viewport_to_file_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisDraftAngleAnalysisOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Draft_angle_analysis_off_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisEdgeContinuityAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_EdgeContinuity_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisEnvironmentMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Environment_map_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisEnvironmentMapOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Environment_map_off_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisPointFromUVCoordinatesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Point_from_UV_coordinates_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisPointSetDeviationAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Point_set_deviation_auto-darkmode.svg";
    /// <summary>
    /// Thickness, zebra, environment-map and draft-angle analysis paths come with an _off form. For
    /// example, Thickness_analysis maps to Svg_SurfaceAnalysisThicknessAnalysisAutoDarkmodeSvg, and
    /// Thickness_analysis_off maps to the same name with Off before AutoDarkmode.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisThicknessAnalysisAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Thickness_analysis_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisThicknessAnalysisOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Thickness_analysis_off_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisUVCoordinatesOfAPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_UV_coordinates_of_a_point_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisZebraAnalysisAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Zebra_analysis_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceAnalysisZebraAnalysisOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Analysis_Zebra_analysis_off_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceCreationAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Creation_auto-darkmode.svg";
    /// <summary>
    /// Digits pass through unchanged, and only letter-led words gain a capital. So
    /// New_in_V6_DevLoft becomes NewInV6DevLoft, where only "in" changes case.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceCreationNewInV6DevLoftAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Creation_New_in_V6_DevLoft_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceCreationRibbonOffsetAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Creation_RibbonOffset_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceEditToolsUntrimAllAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Edit_Tools_Untrim_All_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_auto-darkmode.svg";
    /// <summary>
    /// This literal holds "Surface _Creation", a space followed by an underscore. The identifier
    /// drops both characters, so it reads SurfaceCreation like its neighbours, while the returned
    /// path keeps the extra space.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarSurfaceCreationSurfaceFromPlanarCurvesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_Surface _Creation_Surface_from_planar_curves_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarSurfaceCreationLoftAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Loft_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarSurfaceCreationPatchAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Patch_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarSurfaceCreationRevolveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Revolve_auto-darkmode.svg";
    /// <summary>
    /// When underscores sit between digits, dropping them runs the digits together. So
    /// Surface_from_2_3_or_4_edge_curves becomes SurfaceFrom23Or4EdgeCurves, and the literal is the
    /// only place the separate numbers remain readable.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarSurfaceCreationSurfaceFrom23Or4EdgeCurvesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Surface_from_2_3_or_4_edge_curves_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarSurfaceCreationSurfaceFromNetworkOfCurvesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Surface_from_network_of_curves_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceSidebarSurfaceCreationSurfaceFromPointGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Surface_from_point_grid_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsBlendSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Blend_Surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsChamferSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Chamfer_Surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsDivideAlongCreasesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_DivideAlongCreases_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsDivideAlongCreasesSplitAtTangentsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_DivideAlongCreases_Split_at_tangents_auto-darkmode.svg";
    /// <summary>
    /// The path repeats Edge_Tools twice, and the identifier repeats EdgeTools twice in the same
    /// way. Each property name therefore still maps to exactly one path.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsEdgeToolsEdgeToolsMergeEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Edge_Tools_Edge_Tools_Merge_edge_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsEdgeToolsRebuildEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Edge_Tools_Rebuild_edges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsEdgeToolsSplitEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Edge_Tools_Split_edge_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsFlattenSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Flatten_surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsMakeSurfaceNonPeriodicAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Make_surface_non_periodic_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsMakeSurfacePeriodicAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Make_surface_periodic_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsMakeUniformUVAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Make_uniform_UV_auto-darkmode.svg";
    /// <summary>
    /// This property has no ObsoleteAttribute, unlike its neighbours. Callers that use it get no
    /// CS0618 warning, while the getter still returns its literal in the same way.
    /// </summary>
    public static string Svg_SurfaceToolsMatchSurfaceMultipleMatchesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Match_surface_Multiple_matches_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsMergeSurfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Merge_surfaces_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsOffsetSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Offset_Surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsRebuildSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Rebuild_surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsRebuildUVAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Rebuild_UV_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsSetSurfaceTangentAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_SetSurfaceTangent_auto-darkmode.svg";
    /// <summary>
    /// This property also has no ObsoleteAttribute, so its use compiles without the warning. It is
    /// a different path from Surface_Tools_Surface_Flattening_Smash just below, which is marked
    /// obsolete even though both end in Smash.
    /// </summary>
    public static string Svg_SurfaceToolsSmashAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Smash_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsSurfaceFlatteningSmashAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Surface_Flattening_Smash_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsSymmetryAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Symmetry_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsTweenSurfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_TweenSurfaces_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsUnrollDevelopableSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Unroll_developable_surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsVariableOffsetOfSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Variable_offset_of_surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsVariableRadiusSurfaceBlendAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Variable_radius_surface_blend_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SurfaceToolsVariableRadiusSurfaceChamferAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Surface_Tools_Variable_radius_surface_chamfer_auto-darkmode.svg";
    /// <summary>
    /// Lower-case leading text keeps its case, and a hyphen is dropped like an underscore, with the
    /// next letter capitalized. So text-bold becomes textBold, giving Svg_textBoldAutoDarkmodeSvg
    /// rather than Svg_TextBold.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textBoldAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-bold_auto-darkmode.svg";
    /// <summary>
    /// Each text-* entry comes in two forms: one plain, and one with _darkmode before
    /// _auto-darkmode. This one maps to Svg_textBoldDarkmodeAutoDarkmodeSvg. The same pairing
    /// repeats for bottom, center, function, italic, left, middle, right and top.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textBoldDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-bold_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textBottomAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-bottom_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textBottomDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-bottom_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textCenterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-center_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textCenterDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-center_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textFunctionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-function_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textFunctionDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-function_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textItalicAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-italic_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textItalicDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-italic_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textLeftAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-left_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textLeftDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-left_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textMiddleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-middle_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textMiddleDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-middle_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textRightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-right_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textRightDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-right_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textTopAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-top_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_textTopDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.text-top_darkmode_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingUnwrapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.TextureMappingUnwrap_auto-darkmode.svg";
    /// <summary>
    /// Enable_Filtering has a partner ending in _Varies, and Mirror_alternate_tiles has one too. In
    /// each case the partner's identifier adds Varies before AutoDarkmode, and the rest of the path
    /// stays the same.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesEnableFilteringAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Enable_Filtering_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesEnableFilteringVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Enable_Filtering_Varies_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesEnvironmentMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Environment_Map_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesMirrorAlternateTilesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Mirror_alternate_tiles_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesMirrorAlternateTilesVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Mirror_alternate_tiles_Varies_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesSuperSampleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Super_sample_auto-darkmode.svg";
  }
}
#pragma warning restore 1591
