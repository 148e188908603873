/*
 * Maps C# property names to fixed string keys for SVG icons. Each key is the dotted prefix
 * "Rhino.UI.Resources.svg." followed by an icon file name ending in "_auto-darkmode.svg". Every
 * property is a static, expression-bodied getter that returns a string literal, so the class holds
 * no state, needs no initialization and has no required call order. Callers read a property
 * through the type name and use the returned text as the key. Nearly every property carries
 * System.Obsolete with only a message, which makes each reference compile with warning CS0618
 * rather than an error, so existing callers keep building. Property names drop the prefix and
 * underscores and append "Svg". Where two file names differ only by a doubled underscore before
 * "auto-darkmode", as in Organic_Move_World_Y_ and Organic_Move_World_Y__, the second property's
 * name repeats the first name in full so the two stay distinct.
 */
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentOnPolysurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_on_polysurface_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentOnSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_on_surface_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentPerpendicularToAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_perpendicular_to_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_point_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentQuadrantAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_quadrant_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentTangentToAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_tangent_to_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapQuadrantAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Quadrant_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapSetOrthoAngleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Set_ortho_angle_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapShowObjectSnapToolbarAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Show_Object_Snap_toolbar_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapSmartTrackingOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_SmartTracking_Off_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapSmartTrackingOnAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_SmartTracking_On_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapSnapToMeshObjectAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_SnapToMeshObject_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapSnapToLockedToggleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Snap_To_Locked_toggle_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapTangentFromAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Tangent_from_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapTangentToAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Tangent_to_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapVertexAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Vertex_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicGumballGumballAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Gumball_Gumball_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicGumballNewInV6DragStrengthAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Gumball_New_in_V6_Drag_strength_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicInsertEditPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Insert_edit_point_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveWorldXAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_World_X_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveWorldYAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Y_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveWorldYAutoDarkmodeSvgSvg_OrganicMoveWorldYAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Y__auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveWorldZAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Z_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveWorldZAutoDarkmodeSvgSvg_OrganicMoveWorldZAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Z__auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveXAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_X__auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveYAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_Y_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveYAutoDarkmodeSvgSvg_OrganicMoveYAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_Y__auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveZAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_Z_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicMoveZAutoDarkmodeSvgSvg_OrganicMoveZAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Move_Z__auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicPointEditDragModeSetDragModeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Point_Edit_Drag_Mode_Set_Drag_mode_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicPointEditInsertKnotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Point_Edit_Insert_knot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicPointEditRemoveKnotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Point_Edit_Remove_knot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicPopupStandardSTLToolsDisplayShadedViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Popup_Standard_STL_Tools_Display_Shaded_viewport_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicPopupStandardSTLToolsDisplayWireframeViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Popup_Standard_STL_Tools_Display_Wireframe_viewport_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicSelectSelectPointsLassoPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Select_Select_Points_Lasso_points_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicTransformMoveWorldXAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Transform_Move_World_X_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OrganicTransformMoveXAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Organic_Transform_Move_X_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PackSubDFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PackSubDFaces_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingTools2DPatternsManagerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_2D_Patterns_Manager_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsGridArrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Grid_Array_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsGridDirectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Grid_Direction_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsOffsetEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Offset_Edges_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsPanelingToolsScriptingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_PanelingTools_Scripting_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsPanelBySubdivideAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Panel_by_Subdivide_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsPanelGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Panel_Grid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsSurfaceFromControlGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Surface_from_Control_Grid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelingToolsPanelingToolsSurfaceFromGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Surface_from_Grid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityAnalyzeFlatFacesPanelsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Analyze_Flat_Faces_Panels_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityCreatePlanarLipsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Create_Planar_Lips_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityExtrudeEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Extrude_Edges_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityFinEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Fin_Edges_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityGroupSmilarCurvesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Group_smilar_curves_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityOffsetEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Offset_Edges_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityOffsetFacesBorderAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Offset_Faces_Border_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityUnifyFacesDirectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unify_Faces_Direction_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityUnrollEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unroll_Edges_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityUnrollFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unroll_Faces_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelsUtilityPanelsUtilityUnrollPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unroll_Points_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridOrientToGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Orient_to_grid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridPanel3DCustomAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_3D_Custom_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridPanel3DCustomVariableAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_3D_Custom_Variable_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridPanelCustom2DVariableAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Custom_2D_Variable_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridPanelCustomAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Custom_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridPanelGrid3DAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Grid_3D_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridPanelGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Grid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelFromGridPanelFromGridPanelQuadAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Quad_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelPanelPanelBySubdivideAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_Panel_Panel_by_Subdivide_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelPanelPanelPointsOnSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_Panel_Panel_Points_On_Surface_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PanelPanelTriangulatePointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Panel_Panel_Triangulate_Points_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlanarBooleansAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PlanarBooleans_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlanarDifferenceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PlanarDifference_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlanarIntersectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PlanarIntersection_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlanarUnionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PlanarUnion_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Plane_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneNewInV6InfinitePlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Plane_New_in_V6_InfinitePlane_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneSurfaceSidebarSurfaceCreationCuttingPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Surface_Creation_Cutting_plane_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneSurfaceSidebarSurfaceCreationVerticalPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Surface_Creation_Vertical_plane_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneSurfaceSidebarViewportLayoutSurfaceCreationPictureAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Viewport_Layout_Surface_Creation_Picture_auto-darkmode.svg";
    /// <summary>
    /// Unlike its neighbours, this property has neither a summary nor the Obsolete attribute, so
    /// code that reads it compiles without a warning. Its value follows the same pattern as the
    /// rest: the shared prefix plus the file name PluginHelp_auto-darkmode.svg. Changing the
    /// literal silently changes which key every caller gets, with no compile error. Renaming the
    /// property instead breaks each reference at compile time. Adding Obsolete here would make
    /// every existing reference start warning, and setting its error flag would stop those
    /// references from compiling.
    /// </summary>
    public static string Svg_PluginHelpAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PluginHelp_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointAddToPointCloudAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Add_to_point_cloud_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointClosestPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Closest_point_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointDivideCurveByLengthAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Divide_curve_by_length_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointDivideCurveByNumberOfSegmentsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Divide_curve_by_number_of_segments_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditCullControlPolygonBackfacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Cull_control_polygon_backfaces_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditEditControlPointWeightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Edit_control_point_weight_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditHandlebarEditorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Handlebar_editor_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditInsertAControlPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Insert_a_control_point_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditInsertKinkAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Insert_kink_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditMoveUVNAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Move_UVN_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditPointsOffSelectedObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Points_off_selected_objects_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditRemoveACurveControlPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Remove_a_curve_control_point_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointEditTurnMoveUVNOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Edit_Turn_moveUVN_off_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointMarkFociAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_MarkFoci_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointPointCloudAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Point_cloud_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointPointGridAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Point_grid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointRemoveFromPointCloudAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Point_Remove_from_point_cloud_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PolygonAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Polygon_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PolygonCurveDrawingPolygonStarAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Polygon_Curve_Drawing_Polygon_Star_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PolygonCurveDrawingSquareCenterCornerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Polygon_Curve_Drawing_Square_Center_Corner_auto-darkmode.svg";
  }
}
