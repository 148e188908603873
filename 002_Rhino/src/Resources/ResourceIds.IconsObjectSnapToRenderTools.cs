/*
 * Holds a fixed table of string names for SVG icon resources, each exposed as a static read-only
 * property on ResourceIds, for the object snap, organic editing, paneling, plane, point, polygon,
 * popup, rectangle and render tool icons. Each getter returns one string literal, so there is no
 * shared state, no setup, and the order of calls does not matter. Nothing here opens, checks or
 * caches the file a string names; the value is only a name. Most members are marked with
 * ObsoleteAttribute, and this using directive is what brings that attribute into scope.
 */
using System;
namespace Rhino.Resources
{
	public static partial class ResourceIds
	{
		/// <summary>
		/// The attribute has only a message and no error flag, so any code that reads this property
		/// still compiles but gets warning CS0618 carrying that message; the build fails only if
		/// warnings are treated as errors. Because each member is a property and not a const,
		/// callers read the string at run time, so editing a path takes effect for them without
		/// their being recompiled. The expression body gives a getter with no setter and no backing
		/// field, and it returns the same interned literal on every call.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapOSnapOnPolysurfaceSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_On_polysurface.svg";

		/// <summary>
		/// The property name comes from the path segment between "Rhino.UI.Resources.svg." and
		/// ".svg" with the underscores removed and each word's first letter capitalized, plus
		/// "Svg": "Object_Snap_OSnap_On_surface" becomes ObjectSnapOSnapOnSurfaceSvg.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapOSnapOnSurfaceSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_On_surface.svg";

		/// <summary>
		/// Capitals inside a word follow the path as written. Here "Osnap" gives
		/// ObjectSnapOsnapPointSvg, while the path "OSnap" on the next member gives
		/// ObjectSnapOSnapVertexSvg, so the two names differ in case at the same spot.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapOsnapPointSvg => "Rhino.UI.Resources.svg.Object_Snap_Osnap_point.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapOSnapVertexSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_Vertex.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPerpendicularFromSvg => "Rhino.UI.Resources.svg.Object_Snap_Perpendicular_from.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPerpendicularToSvg => "Rhino.UI.Resources.svg.Object_Snap_Perpendicular_to.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentCenterSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_center.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentEndSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_end.svg";

		/// <summary>
		/// The long names follow the same word-by-word rule:
		/// "End_Point_Mid_Cen_Int_Tan_Perp_and_Quad" becomes EndPointMidCenIntTanPerpAndQuad, with
		/// "and" capitalized to "And".
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentEndPointMidCenIntTanPerpAndQuadSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_End_Point_Mid_Cen_Int_Tan_Perp_and_Quad.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentIntersectionSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_intersection.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentKnotSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_knot.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentMidpointSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_midpoint.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentNearSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_near.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentOnCurveSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_on_curve.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentOnPolysurfaceSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_on_polysurface.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentOnSurfaceSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_on_surface.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentPerpendicularToSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_perpendicular_to.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentPointSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_point.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentQuadrantSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_quadrant.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapPersistentTangentToSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_tangent_to.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapQuadrantSvg => "Rhino.UI.Resources.svg.Object_Snap_Quadrant.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapSetOrthoAngleSvg => "Rhino.UI.Resources.svg.Object_Snap_Set_ortho_angle.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapShowObjectSnapToolbarSvg => "Rhino.UI.Resources.svg.Object_Snap_Show_Object_Snap_toolbar.svg";

		/// <summary>
		/// Off and On differ in status. This Off member warns on use, while the On member that
		/// follows has no attribute, so callers can use it without a warning.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapSmartTrackingOffSvg => "Rhino.UI.Resources.svg.Object_Snap_SmartTracking_Off.svg";

		/// <summary>
		/// This is the only member in the object snap group without the Obsolete attribute. Adding
		/// the attribute here would start a warning at every place it is read.
		/// </summary>
		public static string ObjectSnapSmartTrackingOnSvg => "Rhino.UI.Resources.svg.Object_Snap_SmartTracking_On.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapSnapToMeshObjectSvg => "Rhino.UI.Resources.svg.Object_Snap_SnapToMeshObject.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapSnapToLockedToggleSvg => "Rhino.UI.Resources.svg.Object_Snap_Snap_To_Locked_toggle.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapTangentFromSvg => "Rhino.UI.Resources.svg.Object_Snap_Tangent_from.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapTangentToSvg => "Rhino.UI.Resources.svg.Object_Snap_Tangent_to.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string ObjectSnapVertexSvg => "Rhino.UI.Resources.svg.Object_Snap_Vertex.svg";

		/// <summary>
		/// This is the group-level Organic icon and carries no attribute, while most of the Organic
		/// members that follow are marked obsolete. The attribute applies only to the one member it
		/// decorates.
		/// </summary>
		public static string OrganicSvg => "Rhino.UI.Resources.svg.Organic.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicGumballGumballSvg => "Rhino.UI.Resources.svg.Organic_Gumball_Gumball.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicGumballNewInV6DragStrengthSvg => "Rhino.UI.Resources.svg.Organic_Gumball_New_in_V6_Drag_strength.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicInsertEditPointSvg => "Rhino.UI.Resources.svg.Organic_Insert_edit_point.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicMoveWorldXSvg => "Rhino.UI.Resources.svg.Organic_Move_World_X.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicMoveWorldYSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Y.svg";

		/// <summary>
		/// This name stands as it is. Its path ends in "Y_" with a trailing underscore, so it names
		/// a different resource from OrganicMoveWorldYSvg above, whose path ends in "Y".
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicMoveWorldYSvgOrganicMoveWorldYSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Y_.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicMoveWorldZSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Z.svg";

		/// <summary>
		/// As with the Y pair above, this member's path ends in "Z_", while OrganicMoveWorldZSvg's
		/// path ends in "Z". The two strings are distinct, and both members are obsolete.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicMoveWorldZSvgOrganicMoveWorldZSvg => "Rhino.UI.Resources.svg.Organic_Move_World_Z_.svg";

		/// <summary>
		/// This path ends in "X_" with a trailing underscore, yet the name has no doubled form, and
		/// no plain "Organic_Move_X" member appears here. The name alone does not show which of the
		/// two spellings it points to, so check the string before you rely on it.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicMoveXSvg => "Rhino.UI.Resources.svg.Organic_Move_X_.svg";

		/// <summary>
		/// This member and the next three carry no attribute and come in two pairs. Each plain name
		/// points to a path without a trailing underscore, and each doubled name points to a path
		/// with one: for Y, "Organic_Move_Y.svg" and "Organic_Move_Y_.svg".
		/// </summary>
		public static string OrganicMoveYSvg => "Rhino.UI.Resources.svg.Organic_Move_Y.svg";

		public static string OrganicMoveYSvgOrganicMoveYSvg => "Rhino.UI.Resources.svg.Organic_Move_Y_.svg";

		public static string OrganicMoveZSvg => "Rhino.UI.Resources.svg.Organic_Move_Z.svg";

		public static string OrganicMoveZSvgOrganicMoveZSvg => "Rhino.UI.Resources.svg.Organic_Move_Z_.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicPointEditDragModeSetDragModeSvg => "Rhino.UI.Resources.svg.Organic_Point_Edit_Drag_Mode_Set_Drag_mode.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicPointEditInsertKnotSvg => "Rhino.UI.Resources.svg.Organic_Point_Edit_Insert_knot.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicPointEditRemoveKnotSvg => "Rhino.UI.Resources.svg.Organic_Point_Edit_Remove_knot.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicPopupStandardSTLToolsDisplayShadedViewportSvg => "Rhino.UI.Resources.svg.Organic_Popup_Standard_STL_Tools_Display_Shaded_viewport.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicPopupStandardSTLToolsDisplayWireframeViewportSvg => "Rhino.UI.Resources.svg.Organic_Popup_Standard_STL_Tools_Display_Wireframe_viewport.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicSelectSelectPointsLassoPointsSvg => "Rhino.UI.Resources.svg.Organic_Select_Select_Points_Lasso_points.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string OrganicTransformMoveWorldXSvg => "Rhino.UI.Resources.svg.Organic_Transform_Move_World_X.svg";

		/// <summary>
		/// This member has no attribute, while OrganicTransformMoveWorldXSvg just above is
		/// obsolete. The two strings differ only by the "World" segment.
		/// </summary>
		public static string OrganicTransformMoveXSvg => "Rhino.UI.Resources.svg.Organic_Transform_Move_X.svg";

		/// <summary>
		/// Panel and PanelingTools are separate entries with separate paths, even though one name
		/// begins with the other. A search by prefix would match both.
		/// </summary>
		public static string PanelSvg => "Rhino.UI.Resources.svg.Panel.svg";

		/// <summary>
		/// The group's top-level PanelingTools icon has no attribute. Of its sub-entries that
		/// follow, only the Panel Grid and Surface from Grid members are unmarked.
		/// </summary>
		public static string PanelingToolsSvg => "Rhino.UI.Resources.svg.PanelingTools.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelingToolsPanelingTools2DPatternsManagerSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_2D_Patterns_Manager.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelingToolsPanelingToolsGridArraySvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Grid_Array.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelingToolsPanelingToolsGridDirectionSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Grid_Direction.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelingToolsPanelingToolsOffsetEdgesSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Offset_Edges.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelingToolsPanelingToolsPanelingToolsScriptingSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_PanelingTools_Scripting.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelingToolsPanelingToolsPanelBySubdivideSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Panel_by_Subdivide.svg";

		/// <summary>
		/// This member has no attribute, while its neighbours on either side are obsolete. Check
		/// each member's status on its own and not by group.
		/// </summary>
		public static string PanelingToolsPanelingToolsPanelGridSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Panel_Grid.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelingToolsPanelingToolsSurfaceFromControlGridSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Surface_from_Control_Grid.svg";

		public static string PanelingToolsPanelingToolsSurfaceFromGridSvg => "Rhino.UI.Resources.svg.PanelingTools_PanelingTools_Surface_from_Grid.svg";

		/// <summary>
		/// Every member in the Panels Utility group has no attribute except Extrude Edges. The
		/// repeated "Panels_Utility_Panels_Utility" in the paths shows up as the repeated word pair
		/// in the names.
		/// </summary>
		public static string PanelsUtilitySvg => "Rhino.UI.Resources.svg.Panels_Utility.svg";

		public static string PanelsUtilityPanelsUtilityAnalyzeFlatFacesPanelsSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Analyze_Flat_Faces_Panels.svg";

		public static string PanelsUtilityPanelsUtilityCreatePlanarLipsSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Create_Planar_Lips.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelsUtilityPanelsUtilityExtrudeEdgesSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Extrude_Edges.svg";

		public static string PanelsUtilityPanelsUtilityFinEdgesSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Fin_Edges.svg";

		/// <summary>
		/// The name copies the path's spelling letter for letter, as "Group_smilar_curves" becomes
		/// GroupSmilarCurves. Renaming the property leaves the resource it names unchanged, while
		/// editing the string changes which resource name callers receive.
		/// </summary>
		public static string PanelsUtilityPanelsUtilityGroupSmilarCurvesSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Group_smilar_curves.svg";

		public static string PanelsUtilityPanelsUtilityOffsetEdgesSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Offset_Edges.svg";

		public static string PanelsUtilityPanelsUtilityOffsetFacesBorderSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Offset_Faces_Border.svg";

		public static string PanelsUtilityPanelsUtilityUnifyFacesDirectionSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unify_Faces_Direction.svg";

		public static string PanelsUtilityPanelsUtilityUnrollEdgesSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unroll_Edges.svg";

		public static string PanelsUtilityPanelsUtilityUnrollFacesSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unroll_Faces.svg";

		public static string PanelsUtilityPanelsUtilityUnrollPointsSvg => "Rhino.UI.Resources.svg.Panels_Utility_Panels_Utility_Unroll_Points.svg";

		/// <summary>
		/// PanelFromGridSvg itself is obsolete, but most of the Panel from Grid sub-entries below
		/// it are not. Marking a parent-like entry has no effect on the members that share its
		/// prefix.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelFromGridSvg => "Rhino.UI.Resources.svg.Panel_from_Grid.svg";

		/// <summary>
		/// "Orient_to_grid" becomes OrientToGrid, with the lowercase "to" and "grid" capitalized by
		/// the same rule.
		/// </summary>
		public static string PanelFromGridPanelFromGridOrientToGridSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Orient_to_grid.svg";

		public static string PanelFromGridPanelFromGridPanel3DCustomSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_3D_Custom.svg";

		/// <summary>
		/// Digits stay where they are in the name: "Panel_3D_Custom_Variable" becomes
		/// Panel3DCustomVariable.
		/// </summary>
		public static string PanelFromGridPanelFromGridPanel3DCustomVariableSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_3D_Custom_Variable.svg";

		public static string PanelFromGridPanelFromGridPanelCustomSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Custom.svg";

		public static string PanelFromGridPanelFromGridPanelCustom2DVariableSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Custom_2D_Variable.svg";

		/// <summary>
		/// The 2D Grid entry is obsolete while the 3D Grid entry that follows is not. Their paths
		/// differ only by the trailing "_3D".
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelFromGridPanelFromGridPanelGridSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Grid.svg";

		public static string PanelFromGridPanelFromGridPanelGrid3DSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Grid_3D.svg";

		public static string PanelFromGridPanelFromGridPanelQuadSvg => "Rhino.UI.Resources.svg.Panel_from_Grid_Panel_from_Grid_Panel_Quad.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PanelPanelPanelBySubdivideSvg => "Rhino.UI.Resources.svg.Panel_Panel_Panel_by_Subdivide.svg";

		/// <summary>
		/// "Panel_Panel_Panel_Points_On_Surface" keeps all three repeated "Panel" words in the
		/// property name.
		/// </summary>
		public static string PanelPanelPanelPointsOnSurfaceSvg => "Rhino.UI.Resources.svg.Panel_Panel_Panel_Points_On_Surface.svg";

		public static string PanelPanelTriangulatePointsSvg => "Rhino.UI.Resources.svg.Panel_Panel_Triangulate_Points.svg";

		/// <summary>
		/// Of the three planar Boolean icons, Difference and Intersection are obsolete and only
		/// PlanarUnionSvg is unmarked.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PlanarDifferenceSvg => "Rhino.UI.Resources.svg.PlanarDifference.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PlanarIntersectionSvg => "Rhino.UI.Resources.svg.PlanarIntersection.svg";

		public static string PlanarUnionSvg => "Rhino.UI.Resources.svg.PlanarUnion.svg";

		/// <summary>
		/// The group's Plane icon has no attribute. Of the plane sub-entries below, only the
		/// vertical plane member is also unmarked.
		/// </summary>
		public static string PlaneSvg => "Rhino.UI.Resources.svg.Plane.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PlaneNewInV6InfinitePlaneSvg => "Rhino.UI.Resources.svg.Plane_New_in_V6_InfinitePlane.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PlaneSurfaceSidebarSurfaceCreationCuttingPlaneSvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Surface_Creation_Cutting_plane.svg";

		public static string PlaneSurfaceSidebarSurfaceCreationVerticalPlaneSvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Surface_Creation_Vertical_plane.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PlaneSurfaceSidebarViewportLayoutSurfaceCreationPictureSvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Viewport_Layout_Surface_Creation_Picture.svg";

		/// <summary>
		/// The group's Point icon carries no attribute. Below it, the members for divide by length,
		/// Move UVN, mark foci and point grid are unmarked, and the rest are obsolete.
		/// </summary>
		public static string PointSvg => "Rhino.UI.Resources.svg.Point.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointAddToPointCloudSvg => "Rhino.UI.Resources.svg.Point_Add_to_point_cloud.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointClosestPointSvg => "Rhino.UI.Resources.svg.Point_Closest_point.svg";

		public static string PointDivideCurveByLengthSvg => "Rhino.UI.Resources.svg.Point_Divide_curve_by_length.svg";

		/// <summary>
		/// The long path "Divide_curve_by_number_of_segments" becomes
		/// DivideCurveByNumberOfSegments, with each lowercase word capitalized.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointDivideCurveByNumberOfSegmentsSvg => "Rhino.UI.Resources.svg.Point_Divide_curve_by_number_of_segments.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditSvg => "Rhino.UI.Resources.svg.Point_Edit.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditCullControlPolygonBackfacesSvg => "Rhino.UI.Resources.svg.Point_Edit_Cull_control_polygon_backfaces.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditEditControlPointWeightSvg => "Rhino.UI.Resources.svg.Point_Edit_Edit_control_point_weight.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditHandlebarEditorSvg => "Rhino.UI.Resources.svg.Point_Edit_Handlebar_editor.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditInsertAControlPointSvg => "Rhino.UI.Resources.svg.Point_Edit_Insert_a_control_point.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditInsertKinkSvg => "Rhino.UI.Resources.svg.Point_Edit_Insert_kink.svg";

		/// <summary>
		/// This is the only unmarked member among the Point Edit entries, even though PointEditSvg
		/// itself is obsolete.
		/// </summary>
		public static string PointEditMoveUVNSvg => "Rhino.UI.Resources.svg.Point_Edit_Move_UVN.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditPointsOffSelectedObjectsSvg => "Rhino.UI.Resources.svg.Point_Edit_Points_off_selected_objects.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditRemoveACurveControlPointSvg => "Rhino.UI.Resources.svg.Point_Edit_Remove_a_curve_control_point.svg";

		/// <summary>
		/// A segment whose first letter is lowercase but which has inner capitals, "moveUVN",
		/// becomes "MoveUVN": only the first letter is raised and the rest is kept.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointEditTurnMoveUVNOffSvg => "Rhino.UI.Resources.svg.Point_Edit_Turn_moveUVN_off.svg";

		public static string PointMarkFociSvg => "Rhino.UI.Resources.svg.Point_MarkFoci.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointPointCloudSvg => "Rhino.UI.Resources.svg.Point_Point_cloud.svg";

		public static string PointPointGridSvg => "Rhino.UI.Resources.svg.Point_Point_grid.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PointRemoveFromPointCloudSvg => "Rhino.UI.Resources.svg.Point_Remove_from_point_cloud.svg";

		/// <summary>
		/// Every member in the Polygon group, from this one through
		/// PolygonSquareCircumscribedCenterRadiusSvg, carries the Obsolete attribute.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PolygonSvg => "Rhino.UI.Resources.svg.Polygon.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PolygonCurveDrawingPolygonStarSvg => "Rhino.UI.Resources.svg.Polygon_Curve_Drawing_Polygon_Star.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PolygonCurveDrawingSquareCenterCornerSvg => "Rhino.UI.Resources.svg.Polygon_Curve_Drawing_Square_Center_Corner.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PolygonCurveDrawingSquareEdgeSvg => "Rhino.UI.Resources.svg.Polygon_Curve_Drawing_Square_Edge.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PolygonPolygonCircumscribedCenterRadiusSvg => "Rhino.UI.Resources.svg.Polygon_Polygon_Circumscribed_Center_Radius.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PolygonPolygonEdgeSvg => "Rhino.UI.Resources.svg.Polygon_Polygon_Edge.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PolygonSquareCircumscribedCenterRadiusSvg => "Rhino.UI.Resources.svg.Polygon_Square_Circumscribed_Center_Radius.svg";

		/// <summary>
		/// The Popup entry and the render preview entry are obsolete. The zoom extents and
		/// lock/unlock entries that follow are not.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PopupSvg => "Rhino.UI.Resources.svg.Popup.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PopupRenderPreviewViewportSvg => "Rhino.UI.Resources.svg.Popup_Render_preview_viewport.svg";

		public static string PopupSetViewStandardViewZoomExtentsAllViewportsSvg => "Rhino.UI.Resources.svg.Popup_Set_View_Standard_View_Zoom_extents_all_viewports.svg";

		/// <summary>
		/// The lock-only entry is obsolete. The unmarked entry after it has the path
		/// "Visibility_Visibility_Lock_Lock_Unlock_objects", whose repeated words are kept in its
		/// name.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string PopupStandardVisibilityLockLockObjectsSvg => "Rhino.UI.Resources.svg.Popup_Standard_Visibility_Lock_Lock_objects.svg";

		public static string PopupStandardVisibilityVisibilityLockLockUnlockObjectsSvg => "Rhino.UI.Resources.svg.Popup_Standard_Visibility_Visibility_Lock_Lock_Unlock_objects.svg";

		/// <summary>
		/// The group's Rectangle icon has no attribute, and every Rectangle sub-entry below it is
		/// obsolete.
		/// </summary>
		public static string RectangleSvg => "Rhino.UI.Resources.svg.Rectangle.svg";

		/// <summary>
		/// Digits inside a segment are kept: "Rectangle_3_points" becomes Rectangle3Points.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string RectangleCurveDrawingRectangle3PointsSvg => "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rectangle_3_points.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string RectangleCurveDrawingRectangleVerticalSvg => "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rectangle_vertical.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string RectangleCurveDrawingRoundedRectangleSvg => "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rounded_rectangle.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string RectangleCurveDrawingRoundedRectangleConicCornersSvg => "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rounded_rectangle_conic_corners.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string RectangleRectangleCenterCornerSvg => "Rhino.UI.Resources.svg.Rectangle_Rectangle_center_corner.svg";

		/// <summary>
		/// The members from here through RenderSidebarPerspectiveViewSvg are standalone icons with
		/// no attribute, and each has a one-word or short path.
		/// </summary>
		public static string RefitTrimSvg => "Rhino.UI.Resources.svg.RefitTrim.svg";

		public static string ReflectPauseRemoveExistingSymmetrySvg => "Rhino.UI.Resources.svg.Reflect_Pause_RemoveExistingSymmetry.svg";

		public static string RemovePerFaceColorsSvg => "Rhino.UI.Resources.svg.RemovePerFaceColors.svg";

		public static string RenderSidebarPerspectiveViewSvg => "Rhino.UI.Resources.svg.Render_Sidebar_Perspective_view.svg";

		/// <summary>
		/// The path "Render_Tools" collapses to RenderTools in the name. The sub-entries below
		/// share the "Render_Tools_" path prefix.
		/// </summary>
		public static string RenderToolsSvg => "Rhino.UI.Resources.svg.Render_Tools.svg";

		/// <summary>
		/// Both Apply entries are obsolete. The Environments and Hide mapping widgets entries that
		/// follow are unmarked.
		/// </summary>
		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string RenderToolsApplyCurvePipingSvg => "Rhino.UI.Resources.svg.Render_Tools_Apply_Curve_Piping.svg";

		[Obsolete("Resource obsolete, deleted or renamed")]
		public static string RenderToolsApplyEdgeSofteningSvg => "Rhino.UI.Resources.svg.Render_Tools_Apply_Edge_Softening.svg";

		public static string RenderToolsEnvironmentsSvg => "Rhino.UI.Resources.svg.Render_Tools_Environments.svg";

		/// <summary>
		/// "Hide_mapping_widgets" becomes HideMappingWidgets. Like every member here, this path
		/// begins with "Rhino.UI.Resources.svg." even though the class is in the Rhino.Resources
		/// namespace.
		/// </summary>
		public static string RenderToolsHideMappingWidgetsSvg => "Rhino.UI.Resources.svg.Render_Tools_Hide_mapping_widgets.svg";
	}
}
