/*
 * Supplies the names of embedded SVG icon resources as read-only static string properties, each
 * marked obsolete. Every getter returns a single string literal, and no field or other state is
 * shared among them, so they can be read in any order with no setup. All 106 strings share one
 * dotted prefix and end in "_auto-darkmode.svg". Most property names match the file part of their
 * string with the separators removed and word starts capitalized. Because the class is partial,
 * other declarations can add members to it; this one adds only these properties.
 */
using System;
using System.Runtime.CompilerServices;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// The Obsolete attribute here has a message but no error flag. Code that reads this property
    /// still compiles and still gets the string, and the compiler reports a warning with that
    /// message at the use. Deleting the property instead would make every such reference fail to
    /// build. The same holds for each property in this class.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DisplayToggleShadeSelectedModeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Display_Toggle_shade_selected_mode_auto-darkmode.svg";
    /// <summary>
    /// These are expression-bodied properties, not const fields. A caller's compiled code reads the
    /// value through the getter instead of copying the literal into itself. So a changed string
    /// here reaches callers in other assemblies without rebuilding them.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DisplayXRayViewportAllAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Display_XRay_viewport_all_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DisplayXRayViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Display_XRay_viewport_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DraftingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drafting_auto-darkmode.svg";
    /// <summary>
    /// Example of how a name matches its string: "Drafting_Display_Print_Display_auto-darkmode.svg"
    /// drops its underscores, hyphen and dot and raises each word start. That gives
    /// DraftingDisplayPrintDisplayAutoDarkmodeSvg after the Svg_ prefix.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DraftingDisplayPrintDisplayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drafting_Display_Print_Display_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DraftingDrawOrderBlankAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drafting_Draw_Order_Blank_auto-darkmode.svg";
    /// <summary>
    /// Here "Layout_New_in_V6" becomes LayoutNewInV6. The lowercase "in" is raised to "In", while
    /// existing capitals and the digit are kept as they are.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DraftingLayoutNewInV6ChangeSpaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drafting_Layout_New_in_V6_Change_Space_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DraftingLinetypeDisplayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drafting_LinetypeDisplay_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DragModeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drag_Mode_auto-darkmode.svg";
    /// <summary>
    /// Capitals inside a word are kept, so "CPlane" stays CPlane and "DragMode" stays DragMode
    /// rather than being split or lowered.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DragModeSetDragModeCPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drag_Mode_Set_DragMode_CPlane_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DragModeSetDragModeWorldAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drag_Mode_Set_DragMode_World_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DragModeSetDragModeControlPolygonAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drag_Mode_Set_Drag_Mode_ControlPolygon_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DragModeSetDragModeUVNAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drag_Mode_Set_Drag_Mode_UVN_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DragModeSetDragModeViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Drag_Mode_Set_Drag_mode_View_auto-darkmode.svg";
    /// <summary>
    /// Each getter stands alone, so the order in which these Draw_Order entries are declared has no
    /// effect on any value returned.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DrawOrderAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Draw_Order_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DrawOrderBringForwardAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Draw_Order_Bring_Forward_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DrawOrderBringToFrontAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Draw_Order_Bring_to_Front_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DrawOrderClearDrawOrderAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Draw_Order_Clear_draw_order_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DrawOrderSendBackwardAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Draw_Order_Send_backward_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DrawOrderSendToBackAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Draw_Order_Send_to_back_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_e7368a196e0440d582a83266930e8cc4DarkAutoDarkmodeSvg => "Rhino.UI.Resources.svg.e7368a19-6e04-40d5-82a8-3266930e8cc4_dark_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Edge_Tools_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsMarkNakedEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Edge_Tools_Mark_naked_edges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsMergeAllEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Edge_Tools_MergeAllEdges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsZoomNakedAllAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Edge_Tools_Zoom_Naked_All_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsZoomNakedNextAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Edge_Tools_Zoom_Naked_Next_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsZoomNakedPreviousAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Edge_Tools_Zoom_Naked_Previous_auto-darkmode.svg";
    /// <summary>
    /// Repeated words in a string are not collapsed in the name. For example,
    /// "Ellipse_Curve_Drawing_Ellipse_diameter" keeps both "Ellipse" words in
    /// EllipseCurveDrawingEllipseDiameter.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipse_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseCurveDrawingEllipseDiameterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipse_Curve_Drawing_Ellipse_diameter_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseEllipseAroundCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipse_Ellipse_around_curve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseEllipseByCornersAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipse_Ellipse_by_corners_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseEllipseDeformableAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipse_Ellipse_Deformable_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseEllipseFromFociAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipse_Ellipse_from_foci_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseMainCurveDrawingEllipseFromCenterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipse_Main_Curve_Drawing_Ellipse_From_center_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipsoidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipsoid_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipsoidEllipsoidAroundCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipsoid_Ellipsoid_around_curve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipsoidEllipsoidByCornersAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipsoid_Ellipsoid_by_corners_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipsoidEllipsoidByDiameterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipsoid_Ellipsoid_by_diameter_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipsoidEllipsoidFromFociAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipsoid_Ellipsoid_from_foci_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipsoidSolidsSidebarSolidCreationEllipsoidFromCenterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ellipsoid_Solids_Sidebar_Solid_Creation_Ellipsoid_From_center_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EmptyTransparentIconAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Empty_transparent_icon_auto-darkmode.svg";
    /// <summary>
    /// Example: "Extend_Extend_by_arc_keep_radius" raises each lowercase start to give
    /// ExtendExtendByArcKeepRadius.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtendAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extend_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtendExtendByArcKeepRadiusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extend_Extend_by_arc_keep_radius_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtendExtendByArcToPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extend_Extend_by_arc_to_point_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtendExtendByArcWithCenterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extend_Extend_by_arc_with_center_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtendExtendByLineAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extend_Extend_by_line_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtendExtendCurveOnSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extend_Extend_curve_on_surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtendExtendCurveSmoothAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extend_Extend_curve_smooth_auto-darkmode.svg";
    /// <summary>
    /// Here the file part "ExtractCustomMappingObject" has no underscores at all. The name copies
    /// that run unchanged, and only the "_auto-darkmode.svg" tail is turned into AutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractCustomMappingObjectAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ExtractCustomMappingObject_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractOriginalCaptivesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ExtractOriginalCaptives_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshExtractConnectedMeshFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_Extract_connected_mesh_faces_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshExtractMeshEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_Extract_mesh_edges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshExtractMeshFacesByAreaAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_Extract_mesh_faces_by_area_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshExtractMeshFacesByAspectRatioAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_Extract_mesh_faces_by_aspect_ratio_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshExtractMeshFacesByDraftAngleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_Extract_mesh_faces_by_draft_angle_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshExtractMeshFacesByEdgeLengthAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_Extract_mesh_faces_by_edge_length_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtractMeshExtractMeshPartAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extract_Mesh_Extract_mesh_part_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_auto-darkmode.svg";
    /// <summary>
    /// Even the longest names keep every segment of their string and shorten none. So a name's
    /// length follows its file name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeExtrudeSolidSurfaceSidebarSurfaceCreationExtrudeCurveTaperedAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Extrude_Solid_Surface_Sidebar_Surface_Creation_Extrude_curve_tapered_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidBossAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Boss_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidExtrudeCurveAlongCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_curve_along_curve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidExtrudeCurveAlongSubcurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_curve_along_subcurve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidExtrudeCurveToPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_curve_to_point_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidExtrudeSurfaceAlongCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_surface_along_curve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidExtrudeSurfaceAlongSubcurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_surface_along_subcurve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidExtrudeSurfaceTaperedAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_surface_tapered_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidExtrudeSurfaceToPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_surface_to_point_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidRibAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Rib_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidSlabFromPolylineAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Slab_from_polyline_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidSolidsSidebarExtrudeClosedPlanarCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Solids_Sidebar_Extrude_closed_planar_curve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSolidSolidsSidebarSolidCreationExtrudeSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Solid_Solids_Sidebar_Solid_Creation_Extrude_surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSurfaceSidebarExtrudeAlongSubcurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Surface Sidebar_Extrude_along_subcurve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSurfaceSidebarSurfaceCreationExtrudeAlongCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Surface_Sidebar_Surface_Creation_Extrude_along_curve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSurfaceSidebarSurfaceCreationExtrudeCurveNormalToSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Surface_Sidebar_Surface_Creation_Extrude_curve_normal_to_surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSurfaceSidebarSurfaceCreationExtrudeStraightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Surface_Sidebar_Surface_Creation_Extrude_straight_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSurfaceSidebarSurfaceCreationExtrudeToPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Extrude_Surface_Sidebar_Surface_Creation_Extrude_to_point_auto-darkmode.svg";
    /// <summary>
    /// Each string is returned as written. Nothing in this class checks that an embedded resource
    /// with that name exists, so a caller learns whether it resolves only from its own lookup by
    /// this text.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileAutoSaveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_AutoSave_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileExportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Export_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileExportBitmapsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Export_bitmaps_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileIncrementalSaveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Incremental_save_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileNotesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Notes_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileOpenAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Open_auto-darkmode.svg";
    /// <summary>
    /// Words already in capitals are kept, so "STL" stays STL in FilePopupStandardSTLToolsSave.
    /// Lowercase starts are raised, so "Save_as" on the next entry becomes SaveAs.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FilePopupStandardSTLToolsSaveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Popup_Standard_STL_Tools_Save_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FilePopupSTLToolsSaveAsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Popup_STL_Tools_Save_as_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileRevertAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Revert_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileSaveAsTemplateFileAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Save_as_template_file_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileSaveGeometryOnlyAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Save_geometry_only_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileSaveSmallAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Save_small_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileSetWorkingDirectoryAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Set_working_directory_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileStandardNewFileAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Standard_New_file_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileStandardSTLToolsImportMergeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Standard_STL_Tools_Import_merge_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileStandardSTLToolsOpenAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Standard_STL_Tools_Open_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FileWorksessionWorksessionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.File_Worksession_Worksession_auto-darkmode.svg";
    /// <summary>
    /// Strings from here on repeat "General_Utility" twice. The names repeat it too, for example
    /// GeneralUtilityGeneralUtilityDivideCurve on the next entry.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityDivideCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Divide_Curve_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityDivideCurveByDistanceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Divide_Curve_By_Distance_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityExportSerializedEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Export_serialized_edges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityExportSerializedPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Export_serialized_points_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityMeanCurvesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Mean_Curves_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityMeanSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Mean_Surface_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityRemoveOverlappedPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Remove_overlapped_points_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilitySerializeEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Serialize_edges_auto-darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilitySerializeObjectsNameAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Serialize_Objects_Name_auto-darkmode.svg";
    /// <summary>
    /// Like every entry above, this getter returns the same literal on every read. Because string
    /// literals are interned, repeated reads yield the same string instance.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilitySerializePointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Serialize_points_auto-darkmode.svg";
  }
}
