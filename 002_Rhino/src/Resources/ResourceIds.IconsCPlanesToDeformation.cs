namespace Rhino.Resources
{
    /// <summary>
    /// Contains string constants representing resource ids
    /// </summary>
    public static partial class ResourceIds
    {
        /// <summary>
        /// Resource id for CPlanes_Save_CPlane_by_name.svg
        /// </summary>
        public static string CPlanesSaveCPlaneByNameSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Save_CPlane_by_name.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Select_saved_CPlane.svg
        /// </summary>
        public static string CPlanesSelectSavedCPlaneSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Select_saved_CPlane.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_by_3_points.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetCPlaneBy3PointsSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_by_3_points.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_by_X-axis.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetCPlaneByXAxisSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_by_X-axis.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_by_Z_axis.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetCPlaneByZAxisSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_by_Z_axis.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_elevation.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetCPlaneElevationSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_elevation.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_mode.svg
        /// </summary>
        public static string CPlanesSetCPlaneModeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_mode.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_perpendicular_to_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetCPlanePerpendicularToCurveSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_perpendicular_to_curve.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_to_object.svg
        /// </summary>
        public static string CPlanesSetCPlaneToObjectSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_to_object.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_to_surface.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetCPlaneToSurfaceSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_to_surface.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_to_view.svg
        /// </summary>
        public static string CPlanesSetCPlaneToViewSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_to_view.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_World_Back.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetCPlaneWorldBackSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Back.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_World_Bottom.svg
        /// </summary>
        public static string CPlanesSetCPlaneWorldBottomSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Bottom.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_World_Front.svg
        /// </summary>
        public static string CPlanesSetCPlaneWorldFrontSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Front.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_World_Left.svg
        /// </summary>
        public static string CPlanesSetCPlaneWorldLeftSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Left.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_World_Right.svg
        /// </summary>
        public static string CPlanesSetCPlaneWorldRightSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Right.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_CPlane_World_Top.svg
        /// </summary>
        public static string CPlanesSetCPlaneWorldTopSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Top.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_mobile_construction_plane.svg
        /// </summary>
        public static string CPlanesSetMobileConstructionPlaneSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_mobile_construction_plane.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Set_UPlane_mode.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesSetUPlaneModeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_UPlane_mode.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Standard_Set_CPlane_origin.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesStandardSetCPlaneOriginSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Standard_Set_CPlane_origin.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Toggle_CPlane_Panel.svg
        /// </summary>
        public static string CPlanesToggleCPlanePanelSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Toggle_CPlane_Panel.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Undo_Redo_CPlane.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesUndoRedoCPlaneSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Undo_Redo_CPlane.svg"; } }

        /// <summary>
        /// Resource id for CPlanes_Undo_Undo_CPlane.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CPlanesUndoUndoCPlaneSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Undo_Undo_CPlane.svg"; } }

        /// <summary>
        /// Resource id for CPlane_Set_CPlane_vertical.svg
        /// </summary>
        public static string CPlaneSetCPlaneVerticalSvg { get { return "Rhino.UI.Resources.svg.CPlane_Set_CPlane_vertical.svg"; } }

        /// <summary>
        /// Resource id for CPlane_View.svg
        /// </summary>
        public static string CPlaneViewSvg { get { return "Rhino.UI.Resources.svg.CPlane_View.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid.svg
        /// </summary>
        public static string CreateGridSvg { get { return "Rhino.UI.Resources.svg.Create_Grid.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Array.svg
        /// </summary>
        public static string CreateGridCreateGridArraySvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Array.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Extrude_1_Curve.svg
        /// </summary>
        public static string CreateGridCreateGridExtrude1CurveSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Extrude_1_Curve.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Extrude_2_Curves.svg
        /// </summary>
        public static string CreateGridCreateGridExtrude2CurvesSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Extrude_2_Curves.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_One_Projection_Curve.svg
        /// </summary>
        public static string CreateGridCreateGridOneProjectionCurveSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_One_Projection_Curve.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Points.svg
        /// </summary>
        public static string CreateGridCreateGridPointsSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Points.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Points_On_Surface.svg
        /// </summary>
        public static string CreateGridCreateGridPointsOnSurfaceSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Points_On_Surface.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Polar_Array.svg
        /// </summary>
        public static string CreateGridCreateGridPolarArraySvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Polar_Array.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Surface_Domain_Variable.svg
        /// </summary>
        public static string CreateGridCreateGridSurfaceDomainVariableSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Surface_Domain_Variable.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Surface_Equal_Distance.svg
        /// </summary>
        public static string CreateGridCreateGridSurfaceEqualDistanceSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Surface_Equal_Distance.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Two_Projection_Curves.svg
        /// </summary>
        public static string CreateGridCreateGridTwoProjectionCurvesSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Two_Projection_Curves.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Use_surface_base_u_v_iso.svg
        /// </summary>
        public static string CreateGridCreateGridUseSurfaceBaseUVIsoSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Use_surface_base_u_v_iso.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Use_surface_base_u_v_iso_01.svg
        /// </summary>
        public static string CreateGridCreateGridUseSurfaceBaseUVIso01Svg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Use_surface_base_u_v_iso_01.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_Use_surface_base_u_v_iso_02.svg
        /// </summary>
        public static string CreateGridCreateGridUseSurfaceBaseUVIso02Svg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Use_surface_base_u_v_iso_02.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_UV_Curves.svg
        /// </summary>
        public static string CreateGridCreateGridUVCurvesSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_UV_Curves.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Create_Grid_U_Curves.svg
        /// </summary>
        public static string CreateGridCreateGridUCurvesSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_U_Curves.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Use_surface_base_u_v_isocurves_and_divide_by_number_or_distance_00.svg
        /// </summary>
        public static string CreateGridUseSurfaceBaseUVIsocurvesAndDivideByNumberOrDistance00Svg { get { return "Rhino.UI.Resources.svg.Create_Grid_Use_surface_base_u_v_isocurves_and_divide_by_number_or_distance_00.svg"; } }

        /// <summary>
        /// Resource id for Create_Grid_Use_surface_domain_parameterization.svg
        /// </summary>
        public static string CreateGridUseSurfaceDomainParameterizationSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Use_surface_domain_parameterization.svg"; } }

        /// <summary>
        /// Resource id for Curve.svg
        /// </summary>
        public static string CurveSvg { get { return "Rhino.UI.Resources.svg.Curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Conic.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveConicSvg { get { return "Rhino.UI.Resources.svg.Curve_Conic.svg"; } }

        /// <summary>
        /// Resource id for Curve_Conic_perpendicular_at_start.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveConicPerpendicularAtStartSvg { get { return "Rhino.UI.Resources.svg.Curve_Conic_perpendicular_at_start.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve through_polyline_vertices.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveThroughPolylineVerticesSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve through_polyline_vertices.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_control_points_from_polyline.svg
        /// </summary>
        public static string CurveCurveControlPointsFromPolylineSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_control_points_from_polyline.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Curve_Drawing_Handle_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveCurveDrawingHandleCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Curve_Drawing_Handle_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Conic_tangent_at_start.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingConicTangentAtStartSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Conic_tangent_at_start.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Conic_tangent_at_start_end.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingConicTangentAtStartEndSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Conic_tangent_at_start_end.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Helix.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingHelixSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Helix.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_New_in_V6)_Parabola3Pt.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingNewInV6Parabola3PtSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_New_in_V6)_Parabola3Pt.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Parabola_by_focus.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingParabolaByFocusSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Parabola_by_focus.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Parabola_by_vertex.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingParabolaByVertexSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Parabola_by_vertex.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Sketch.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingSketchSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Sketch.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Sketch_on_surface.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingSketchOnSurfaceSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Sketch_on_surface.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Drawing_Vertical_helix.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveCurveDrawingVerticalHelixSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Vertical_helix.svg"; } }

        /// <summary>
        /// Resource id for Curve_Curve_Tools_TweenCurves.svg
        /// </summary>
        public static string CurveCurveToolsTweenCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Tools_TweenCurves.svg"; } }

        /// <summary>
        /// Resource id for Curve_Drawing.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveDrawingSvg { get { return "Rhino.UI.Resources.svg.Curve_Drawing.svg"; } }

        /// <summary>
        /// Resource id for Curve_Flat _piral.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFlatPiralSvg { get { return "Rhino.UI.Resources.svg.Curve_Flat _piral.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Apply_UV_curves.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectApplyUVCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Apply_UV_curves.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Blend_perpendicular.svg
        /// </summary>
        public static string CurveFromObjectBlendPerpendicularSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Blend_perpendicular.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Contour.svg
        /// </summary>
        public static string CurveFromObjectContourSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Contour.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Create _V_curves.svg
        /// </summary>
        public static string CurveFromObjectCreateVCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Create _V_curves.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Curve Tools)_Main1_Project_curves.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectCurveToolsMain1ProjectCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools)_Main1_Project_curves.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Curve Tools_New_in_V6_Move extracted_isocurve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectCurveToolsNewInV6MoveExtractedIsocurveSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools_New_in_V6_Move extracted_isocurve.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Curve Tools_Project_curves_loose.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectCurveToolsProjectCurvesLooseSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools_Project_curves_loose.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Duplicate_edge.svg
        /// </summary>
        public static string CurveFromObjectDuplicateEdgeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Duplicate_edge.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Duplicate_face_border.svg
        /// </summary>
        public static string CurveFromObjectDuplicateFaceBorderSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Duplicate_face_border.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Duplicate_mesh_edge.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectDuplicateMeshEdgeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Duplicate_mesh_edge.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Extract_isocurve.svg
        /// </summary>
        public static string CurveFromObjectExtractIsocurveSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Extract_isocurve.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Extract_wireframe.svg
        /// </summary>
        public static string CurveFromObjectExtractWireframeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Extract_wireframe.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Geodesic_curve.svg
        /// </summary>
        public static string CurveFromObjectGeodesicCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Geodesic_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Intersect_objects.svg
        /// </summary>
        public static string CurveFromObjectIntersectObjectsSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Intersect_objects.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Intersect_two_sets.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectIntersectTwoSetsSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Intersect_two_sets.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Mesh_outline.svg
        /// </summary>
        public static string CurveFromObjectMeshOutlineSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Mesh_outline.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Point_cloud_section.svg
        /// </summary>
        public static string CurveFromObjectPointCloudSectionSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Point_cloud_section.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Poin_Extract_points.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectPoinExtractPointsSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Poin_Extract_points.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Pull_curve.svg
        /// </summary>
        public static string CurveFromObjectPullCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Pull_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Pull_curve_Loose.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveFromObjectPullCurveLooseSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Pull_curve_Loose.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Section.svg
        /// </summary>
        public static string CurveFromObjectSectionSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Section.svg"; } }

        /// <summary>
        /// Resource id for Curve_From_Object_Silhouette.svg
        /// </summary>
        public static string CurveFromObjectSilhouetteSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Silhouette.svg"; } }

        /// <summary>
        /// Resource id for Curve_Hyperbola.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveHyperbolaSvg { get { return "Rhino.UI.Resources.svg.Curve_Hyperbola.svg"; } }

        /// <summary>
        /// Resource id for Curve_Main2_Main_Curve_Drawing_Control_point_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveMain2MainCurveDrawingControlPointCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Main2_Main_Curve_Drawing_Control_point_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Main2_Main_Curve_Drawing_Curve_through_points.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveMain2MainCurveDrawingCurveThroughPointsSvg { get { return "Rhino.UI.Resources.svg.Curve_Main2_Main_Curve_Drawing_Curve_through_points.svg"; } }

        /// <summary>
        /// Resource id for Curve_New_in_V6_Catenary.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveNewInV6CatenarySvg { get { return "Rhino.UI.Resources.svg.Curve_New_in_V6_Catenary.svg"; } }

        /// <summary>
        /// Resource id for Curve_Sketch_on_polygon_mesh.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveSketchOnPolygonMeshSvg { get { return "Rhino.UI.Resources.svg.Curve_Sketch_on_polygon_mesh.svg"; } }

        /// <summary>
        /// Resource id for Curve_Spiral.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveSpiralSvg { get { return "Rhino.UI.Resources.svg.Curve_Spiral.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools.svg
        /// </summary>
        public static string CurveToolsSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Adjustable_curve_blend.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsAdjustableCurveBlendSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Adjustable_curve_blend.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Adjust_closed_curve_seam.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsAdjustClosedCurveSeamSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Adjust_closed_curve_seam.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_ArcBlend.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsArcBlendSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_ArcBlend.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Blend_curves.svg
        /// </summary>
        public static string CurveToolsBlendCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Blend_curves.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Chamfer_curves.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsChamferCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Chamfer_curves.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Chamfer_curves_repeat.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsChamferCurvesRepeatSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Chamfer_curves_repeat.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Change_Degree.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsChangeDegreeSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Change_Degree.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Close_open_curves.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsCloseOpenCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Close_open_curves.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Connect_repeat.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsConnectRepeatSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Connect_repeat.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Continue_control_point_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsContinueControlPointCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Continue_control_point_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Continue_InterpCrv.svg
        /// </summary>
        public static string CurveToolsContinueInterpCrvSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Continue_InterpCrv.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Copy_Sub_curve.svg
        /// </summary>
        public static string CurveToolsCopySubCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Copy_Sub_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Curve Boolean_Delete_all_input.svg
        /// </summary>
        public static string CurveToolsCurveBooleanDeleteAllInputSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Curve Boolean_Delete_all_input.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Curve Tools_New in V6_Offset_curve_multiple.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsCurveToolsNewInV6OffsetCurveMultipleSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Curve Tools_New in V6_Offset_curve_multiple.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Curve_from_2_views.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsCurveFrom2ViewsSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Curve_from_2_views.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Curve_from_cross_section_profiles.svg
        /// </summary>
        public static string CurveToolsCurveFromCrossSectionProfilesSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Curve_from_cross_section_profiles.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Curve_Symetry.svg
        /// </summary>
        public static string CurveToolsCurveSymetrySvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Curve_Symetry.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Delete_sub_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsDeleteSubCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Delete_sub_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Extend_Connect.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsExtendConnectSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Extend_Connect.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Extend_Extend_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsExtendExtendCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Extend_Extend_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Extend_Extend_curve_to_boundary.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsExtendExtendCurveToBoundarySvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Extend_Extend_curve_to_boundary.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Extract_sub_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsExtractSubCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Extract_sub_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Fair_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsFairCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Fair_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Fillet_corners.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsFilletCornersSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Fillet_corners.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Fillet_curves_repeat.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsFilletCurvesRepeatSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Fillet_curves_repeat.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Geometry Fix_Main_Points_on.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsGeometryFixMainPointsOnSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Geometry Fix_Main_Points_on.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Insert_line_into_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsInsertLineIntoCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Insert_line_into_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Lines_Convert_curve_to_polyline.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsLinesConvertCurveToPolylineSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Lines_Convert_curve_to_polyline.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Main2_Main_Fillet_curves.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsMain2MainFilletCurvesSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Main2_Main_Fillet_curves.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Main2_Points_off.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsMain2PointsOffSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Main2_Points_off.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Make_non_periodic.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsMakeNonPeriodicSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Make_non_periodic.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Make_periodic.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsMakePeriodicSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Make_periodic.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_MatchCurveDir.svg
        /// </summary>
        public static string CurveToolsMatchCurveDirSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_MatchCurveDir.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Match_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsMatchCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Match_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Offset_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsOffsetCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Offset_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Offset_curve_normal_to_surface.svg
        /// </summary>
        public static string CurveToolsOffsetCurveNormalToSurfaceSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Offset_curve_normal_to_surface.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Offset_curve_on_surface.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsOffsetCurveOnSurfaceSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Offset_curve_on_surface.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Point_Mark_curve_end.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsPointMarkCurveEndSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Point_Mark_curve_end.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Rebuild_Curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsRebuildCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Rebuild_Curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Rebuild_curves_to_master_curve.svg
        /// </summary>
        public static string CurveToolsRebuildCurvesToMasterCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Rebuild_curves_to_master_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Rebuild_curve_non_uniform.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsRebuildCurveNonUniformSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Rebuild_curve_non_uniform.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Refit_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsRefitCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Refit_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Simplify_lines_and_arcs.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsSimplifyLinesAndArcsSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Simplify_lines_and_arcs.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Sub_curve.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsSubCurveSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Sub_curve.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Surface_Tools_Remove_multiple_knots.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsSurfaceToolsRemoveMultipleKnotsSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Surface_Tools_Remove_multiple_knots.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Tools_Utilities_New_in_V6_Add _Guide.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsToolsUtilitiesNewInV6AddGuideSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Tools_Utilities_New_in_V6_Add _Guide.svg"; } }

        /// <summary>
        /// Resource id for Curve_Tools_Tools_Utilities_New_in_V6_Remove_Guide.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string CurveToolsToolsUtilitiesNewInV6RemoveGuideSvg { get { return "Rhino.UI.Resources.svg.Curve_Tools_Tools_Utilities_New_in_V6_Remove_Guide.svg"; } }

        /// <summary>
        /// Resource id for default_Edit_Python_script.svg
        /// </summary>
        public static string DefaultEditPythonScriptSvg { get { return "Rhino.UI.Resources.svg.default_Edit_Python_script.svg"; } }

        /// <summary>
        /// Resource id for Deformation_Tools.svg
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string DeformationToolsSvg { get { return "Rhino.UI.Resources.svg.Deformation_Tools.svg"; } }

        /// <summary>
        /// Resource id for Deformation_Tools_Flow along_curve.svg
        /// </summary>
        public static string DeformationToolsFlowAlongCurveSvg { get { return "Rhino.UI.Resources.svg.Deformation_Tools_Flow along_curve.svg"; } }

        /// <summary>
        /// Resource id for Deformation_Tools_Maelstrom.svg
        /// </summary>
        public static string DeformationToolsMaelstromSvg { get { return "Rhino.UI.Resources.svg.Deformation_Tools_Maelstrom.svg"; } }

        /// <summary>
        /// Resource id for Deformation_Tools_Splop.svg
        /// </summary>
        public static string DeformationToolsSplopSvg { get { return "Rhino.UI.Resources.svg.Deformation_Tools_Splop.svg"; } }
    }
}
