/*
 * Maps static properties to path strings for SVG icons. Each property joins one shared prefix
 * constant with a file-name literal. Nothing is loaded, cached or checked here: a getter only
 * returns its string, and the caller decides what to do with it. Entries are grouped by the
 * leading word of the file name, and the groups run in alphabetical order. Within a group, each
 * entry carries the Obsolete attribute or not on its own, whatever its neighbours have. The System
 * import lets the attribute be written simply as Obsolete.
 */
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Shared prefix for every path in this class. The trailing dot is the only separator between
    /// prefix and file name: "Rhino.UI.Resources.svg." + "Display.svg" gives
    /// "Rhino.UI.Resources.svg.Display.svg". Without the dot, the result would run together as
    /// "...svgDisplay.svg". The constant is private, so only this class's declarations use it.
    /// Editing it changes the value returned by every property built from it.
    /// </summary>
    const string baseSvgPath = "Rhino.UI.Resources.svg.";

    /// <summary>
    /// The attribute is given only a message, with no error flag. Code that reads this property
    /// therefore still compiles and gets a warning carrying that text. The attribute does not
    /// change the getter, which still returns "Rhino.UI.Resources.svg.Diagnostics.svg". Both
    /// operands of the sum are constants, so every call returns the same string.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DiagnosticsSvg => baseSvgPath + "Diagnostics.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DiagnosticsAuditSvg => baseSvgPath + "Diagnostics_Audit.svg";
    /// <summary>
    /// This is one of the two Diagnostics entries without the attribute, so callers can use it
    /// without a warning. The property name is the file name with its underscores dropped and its
    /// words capitalised: "Diagnostics_Audit_3dm_file.svg" becomes DiagnosticsAudit3dmFileSvg. The
    /// value returned is the literal, not anything rebuilt from the identifier.
    /// </summary>
    public static string DiagnosticsAudit3dmFileSvg => baseSvgPath + "Diagnostics_Audit_3dm_file.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DiagnosticsGeometryFixExtractBadSurfacesSvg => baseSvgPath + "Diagnostics_Geometry_Fix_Extract_bad_surfaces.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DiagnosticsListObjectDatabaseSvg => baseSvgPath + "Diagnostics_List_object_database.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DiagnosticsObjectDetailsSvg => baseSvgPath + "Diagnostics_Object_details.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DiagnosticsToolsNewInV6SystemInfoSvg => baseSvgPath + "Diagnostics_Tools_New_in_V6_SystemInfo.svg";
    public static string DiagnosticsToolsUtilitiesRescue3dmFileSvg => baseSvgPath + "Diagnostics_Tools_Utilities_Rescue_3dm_file.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionSvg => baseSvgPath + "Dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDimCreaseAngleSvg => baseSvgPath + "Dimension_DimCreaseAngle.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDimCurveLengthSvg => baseSvgPath + "Dimension_Dim_curve_length.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingAlignedDimensionSvg => baseSvgPath + "Dimension_Drafting_Aligned_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingAlignedDimensionContinuousSvg => baseSvgPath + "Dimension_Drafting_Aligned_dimension_Continuous.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingAngleDimensionSvg => baseSvgPath + "Dimension_Drafting_Angle_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingCenterMarkSvg => baseSvgPath + "Dimension_Drafting_CenterMark.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingDiameterDimensionSvg => baseSvgPath + "Dimension_Drafting_Diameter_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingHorizontalDimensionSvg => baseSvgPath + "Dimension_Drafting_Horizontal_dimension.svg";
    /// <summary>
    /// This is the one Dimension entry callers can use without a warning. Its plain, non-continuous
    /// counterpart two lines above is marked obsolete. That shows the attribute is set per entry: a
    /// related name carries no mark with it.
    /// </summary>
    public static string DimensionDraftingHorizontalDimensionContinuousSvg => baseSvgPath + "Dimension_Drafting_Horizontal_dimension_Continuous.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingLeaderSvg => baseSvgPath + "Dimension_Drafting_Leader.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingOrdinateDimensionSvg => baseSvgPath + "Dimension_Drafting_Ordinate_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingRadialDimensionSvg => baseSvgPath + "Dimension_Drafting_Radial_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingRecenterDimensionTextSvg => baseSvgPath + "Dimension_Drafting_Recenter_dimension_text.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingRotatedDimensionSvg => baseSvgPath + "Dimension_Drafting_Rotated_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingRotatedDimensionContinuousSvg => baseSvgPath + "Dimension_Drafting_Rotated_dimension_Continuous.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingSetCurrentDimStyleSvg => baseSvgPath + "Dimension_Drafting_Set_Current_Dim_Style.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingSingleLineOfTextSvg => baseSvgPath + "Dimension_Drafting_Single_line_of_text.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingStandardLinearDimensionSvg => baseSvgPath + "Dimension_Drafting_Standard_Linear_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingStandardLinearDimensionContinuousSvg => baseSvgPath + "Dimension_Drafting_Standard_Linear_dimension_Continuous.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingTextSvg => baseSvgPath + "Dimension_Drafting_Text.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingVerticalDimensionSvg => baseSvgPath + "Dimension_Drafting_Vertical_dimension.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionDraftingVerticalDimensionContinuousSvg => baseSvgPath + "Dimension_Drafting_Vertical_dimension_Continuous.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DimensionRevCloudCurveSvg => baseSvgPath + "Dimension_RevCloud_Curve.svg";

    public static string DisplaySvg => baseSvgPath + "Display.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayArtisticDisplaySvg => baseSvgPath + "Display_ArtisticDisplay.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayArtisticDisplayAllSvg => baseSvgPath + "Display_ArtisticDisplay_All.svg";
    public static string DisplayDisplayPanelSvg => baseSvgPath + "Display_Display_Panel.svg";
    /// <summary>
    /// This entry is live, while its "_All" variant just below is marked. Each variant is a
    /// separate property with its own literal, so removing or renaming one leaves the other
    /// untouched.
    /// </summary>
    public static string DisplayGhostedViewportSvg => baseSvgPath + "Display_Ghosted_viewport.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayGhostedViewportAllSvg => baseSvgPath + "Display_Ghosted_viewport_All.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayPenDisplaySvg => baseSvgPath + "Display_PenDisplay.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayPenDisplayAllSvg => baseSvgPath + "Display_PenDisplay_All.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayRenderedViewportAllSvg => baseSvgPath + "Display_Rendered_viewport _All.svg";
    /// <summary>
    /// Here the "_All" variant is declared before its base entry, the reverse of the order used
    /// elsewhere in the group. Since these are independent properties, the order has no effect on
    /// what either returns.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayRenderedViewportSvg => baseSvgPath + "Display_Rendered_viewport.svg";
    public static string DisplaySetObjectShadingAttributesSvg => baseSvgPath + "Display_Set_object_shading_attributes.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayShadedViewportAllSvg => baseSvgPath + "Display_Shaded_viewport_All.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayTechnicalDisplaySvg => baseSvgPath + "Display_TechnicalDisplay.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayTechnicalDisplayAllSvg => baseSvgPath + "Display_TechnicalDisplay_All.svg";
    public static string DisplayToggleShadeSelectedModeSvg => baseSvgPath + "Display_Toggle_shade_selected_mode.svg";
    /// <summary>
    /// This is the last Display entry without the attribute. Its "_all" variant on the next line
    /// has a lower-case suffix in the literal, and that literal is returned exactly as written.
    /// </summary>
    public static string DisplayXRayViewportSvg => baseSvgPath + "Display_XRay_viewport.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DisplayXRayViewportAllSvg => baseSvgPath + "Display_XRay_viewport_all.svg";

    public static string DraftingSvg => baseSvgPath + "Drafting.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DraftingDisplayPrintDisplaySvg => baseSvgPath + "Drafting_Display_Print_Display.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DraftingDrawOrderBlankSvg => baseSvgPath + "Drafting_Draw_Order_Blank.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DraftingLayoutNewInV6ChangeSpaceSvg => baseSvgPath + "Drafting_Layout_New_in_V6_Change_Space.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DraftingLinetypeDisplaySvg => baseSvgPath + "Drafting_LinetypeDisplay.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DragModeSvg => baseSvgPath + "Drag_Mode.svg";

    public static string DragModeSetDragModeCPlaneSvg => baseSvgPath + "Drag_Mode_Set_DragMode_CPlane.svg";
    public static string DragModeSetDragModeWorldSvg => baseSvgPath + "Drag_Mode_Set_DragMode_World.svg";
    public static string DragModeSetDragModeControlPolygonSvg => baseSvgPath + "Drag_Mode_Set_Drag_Mode_ControlPolygon.svg";
    public static string DragModeSetDragModeUVNSvg => baseSvgPath + "Drag_Mode_Set_Drag_Mode_UVN.svg";
    /// <summary>
    /// The literal spells the last part as "Drag_mode_View", with a lower-case "mode", while the
    /// identifier capitalises it. Any lookup must use the string this getter returns, not a name
    /// rebuilt from the property.
    /// </summary>
    public static string DragModeSetDragModeViewSvg => baseSvgPath + "Drag_Mode_Set_Drag_mode_View.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DrawOrderSvg => baseSvgPath + "Draw_Order.svg";
    public static string DrawOrderBringForwardSvg => baseSvgPath + "Draw_Order_Bring_Forward.svg";
    public static string DrawOrderBringToFrontSvg => baseSvgPath + "Draw_Order_Bring_to_Front.svg";
    public static string DrawOrderClearDrawOrderSvg => baseSvgPath + "Draw_Order_Clear_draw_order.svg";
    public static string DrawOrderSendBackwardSvg => baseSvgPath + "Draw_Order_Send_backward.svg";
    public static string DrawOrderSendToBackSvg => baseSvgPath + "Draw_Order_Send_to_back.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EdgeToolsSvg => baseSvgPath + "Edge_Tools.svg";
    public static string EdgeToolsMarkNakedEdgesSvg => baseSvgPath + "Edge_Tools_Mark_naked_edges.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EdgeToolsMergeAllEdgesSvg => baseSvgPath + "Edge_Tools_MergeAllEdges.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EdgeToolsZoomNakedAllSvg => baseSvgPath + "Edge_Tools_Zoom_Naked_All.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EdgeToolsZoomNakedNextSvg => baseSvgPath + "Edge_Tools_Zoom_Naked_Next.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EdgeToolsZoomNakedPreviousSvg => baseSvgPath + "Edge_Tools_Zoom_Naked_Previous.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseSvg => baseSvgPath + "Ellipse.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseCurveDrawingEllipseDiameterSvg => baseSvgPath + "Ellipse_Curve_Drawing_Ellipse_diameter.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseEllipseAroundCurveSvg => baseSvgPath + "Ellipse_Ellipse_around_curve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseEllipseByCornersSvg => baseSvgPath + "Ellipse_Ellipse_by_corners.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseEllipseDeformableSvg => baseSvgPath + "Ellipse_Ellipse_Deformable.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseEllipseFromFociSvg => baseSvgPath + "Ellipse_Ellipse_from_foci.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipseMainCurveDrawingEllipseFromCenterSvg => baseSvgPath + "Ellipse_Main_Curve_Drawing_Ellipse_From_center.svg";

    public static string EllipsoidSvg => baseSvgPath + "Ellipsoid.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipsoidEllipsoidAroundCurveSvg => baseSvgPath + "Ellipsoid_Ellipsoid_around_curve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipsoidEllipsoidByCornersSvg => baseSvgPath + "Ellipsoid_Ellipsoid_by_corners.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipsoidEllipsoidByDiameterSvg => baseSvgPath + "Ellipsoid_Ellipsoid_by_diameter.svg";
    public static string EllipsoidEllipsoidFromFociSvg => baseSvgPath + "Ellipsoid_Ellipsoid_from_foci.svg";
    /// <summary>
    /// This is one of the longest file names in the class. The property still follows the usual
    /// rule: underscores dropped and each word capitalised, with nothing shortened.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EllipsoidSolidsSidebarSolidCreationEllipsoidFromCenterSvg => baseSvgPath + "Ellipsoid_Solids_Sidebar_Solid_Creation_Ellipsoid_From_center.svg";

    public static string ExtendSvg => baseSvgPath + "Extend.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtendExtendByArcKeepRadiusSvg => baseSvgPath + "Extend_Extend_by_arc_keep_radius.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtendExtendByArcToPointSvg => baseSvgPath + "Extend_Extend_by_arc_to_point.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtendExtendByArcWithCenterSvg => baseSvgPath + "Extend_Extend_by_arc_with_center.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtendExtendByLineSvg => baseSvgPath + "Extend_Extend_by_line.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtendExtendCurveOnSurfaceSvg => baseSvgPath + "Extend_Extend_curve_on_surface.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtendExtendCurveSmoothSvg => baseSvgPath + "Extend_Extend_curve_smooth.svg";

    /// <summary>
    /// This literal has no underscores, so the property name is the file name with only the "Svg"
    /// suffix appended. It and the mesh-edges entry on the next line are the two Extract entries
    /// declared without the attribute.
    /// </summary>
    public static string ExtractCustomMappingObjectSvg => baseSvgPath + "ExtractCustomMappingObject.svg";
    public static string ExtractMeshExtractMeshEdgesSvg => baseSvgPath + "Extract_Mesh_Extract_mesh_edges.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtractMeshExtractMeshFacesByAreaSvg => baseSvgPath + "Extract_Mesh_Extract_mesh_faces_by_area.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtractMeshExtractMeshFacesByAspectRatioSvg => baseSvgPath + "Extract_Mesh_Extract_mesh_faces_by_aspect_ratio.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtractMeshExtractMeshFacesByDraftAngleSvg => baseSvgPath + "Extract_Mesh_Extract_mesh_faces_by_draft_angle.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtractMeshExtractMeshFacesByEdgeLengthSvg => baseSvgPath + "Extract_Mesh_Extract_mesh_faces_by_edge_length.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtractMeshExtractMeshPartSvg => baseSvgPath + "Extract_Mesh_Extract_mesh_part.svg";

    public static string ExtrudeSvg => baseSvgPath + "Extrude.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeExtrudeSolidSurfaceSidebarSurfaceCreationExtrudeCurveTaperedSvg => baseSvgPath + "Extrude_Extrude_Solid_Surface_Sidebar_Surface_Creation_Extrude_curve_tapered.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidSvg => baseSvgPath + "Extrude_Solid.svg";
    public static string ExtrudeSolidBossSvg => baseSvgPath + "Extrude_Solid_Boss.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidExtrudeCurveAlongCurveSvg => baseSvgPath + "Extrude_Solid_Extrude_curve_along_curve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidExtrudeCurveAlongSubcurveSvg => baseSvgPath + "Extrude_Solid_Extrude_curve_along_subcurve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidExtrudeCurveToPointSvg => baseSvgPath + "Extrude_Solid_Extrude_curve_to_point.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidExtrudeSurfaceAlongCurveSvg => baseSvgPath + "Extrude_Solid_Extrude_surface_along_curve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidExtrudeSurfaceAlongSubcurveSvg => baseSvgPath + "Extrude_Solid_Extrude_surface_along_subcurve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidExtrudeSurfaceTaperedSvg => baseSvgPath + "Extrude_Solid_Extrude_surface_tapered.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidExtrudeSurfaceToPointSvg => baseSvgPath + "Extrude_Solid_Extrude_surface_to_point.svg";
    public static string ExtrudeSolidRibSvg => baseSvgPath + "Extrude_Solid_Rib.svg";
    public static string ExtrudeSolidSlabFromPolylineSvg => baseSvgPath + "Extrude_Solid_Slab_from_polyline.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidSolidsSidebarExtrudeClosedPlanarCurveSvg => baseSvgPath + "Extrude_Solid_Solids_Sidebar_Extrude_closed_planar_curve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSolidSolidsSidebarSolidCreationExtrudeSurfaceSvg => baseSvgPath + "Extrude_Solid_Solids_Sidebar_Solid_Creation_Extrude_surface.svg";
    /// <summary>
    /// The returned value is the literal exactly as it stands, characters and spacing included. The
    /// identifier drops separators, so the property name alone does not tell you the file name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSurfaceSidebarExtrudeAlongSubcurveSvg => baseSvgPath + "Extrude_Surface Sidebar_Extrude_along_subcurve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSurfaceSidebarSurfaceCreationExtrudeAlongCurveSvg => baseSvgPath + "Extrude_Surface_Sidebar_Surface_Creation_Extrude_along_curve.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSurfaceSidebarSurfaceCreationExtrudeCurveNormalToSurfaceSvg => baseSvgPath + "Extrude_Surface_Sidebar_Surface_Creation_Extrude_curve_normal_to_surface.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSurfaceSidebarSurfaceCreationExtrudeStraightSvg => baseSvgPath + "Extrude_Surface_Sidebar_Surface_Creation_Extrude_straight.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ExtrudeSurfaceSidebarSurfaceCreationExtrudeToPointSvg => baseSvgPath + "Extrude_Surface_Sidebar_Surface_Creation_Extrude_to_point.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileAutoSaveSvg => baseSvgPath + "File_AutoSave.svg";
    public static string FileExportSvg => baseSvgPath + "File_Export.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileExportBitmapsSvg => baseSvgPath + "File_Export_bitmaps.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileIncrementalSaveSvg => baseSvgPath + "File_Incremental_save.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileNotesSvg => baseSvgPath + "File_Notes.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FilePopupStandardSTLToolsSaveSvg => baseSvgPath + "File_Popup_Standard_STL_Tools_Save.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FilePopupSTLToolsSaveAsSvg => baseSvgPath + "File_Popup_STL_Tools_Save_as.svg";
    public static string FileRevertSvg => baseSvgPath + "File_Revert.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileSaveAsTemplateFileSvg => baseSvgPath + "File_Save_as_template_file.svg";
    public static string FileSaveGeometryOnlySvg => baseSvgPath + "File_Save_geometry_only.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileSaveSmallSvg => baseSvgPath + "File_Save_small.svg";
    public static string FileSetWorkingDirectorySvg => baseSvgPath + "File_Set_working_directory.svg";
    public static string FileStandardNewFileSvg => baseSvgPath + "File_Standard_New_file.svg";
    public static string FileStandardSTLToolsImportMergeSvg => baseSvgPath + "File_Standard_STL_Tools_Import_merge.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileStandardSTLToolsOpenSvg => baseSvgPath + "File_Standard_STL_Tools_Open.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string FileWorksessionWorksessionSvg => baseSvgPath + "File_Worksession_Worksession.svg";

    /// <summary>
    /// The General Utility group header is declared without the attribute. In this group the
    /// literal repeats "General_Utility" after the header word, and the property names repeat it
    /// too, as in GeneralUtilityGeneralUtilityDivideCurveSvg.
    /// </summary>
    public static string GeneralUtilitySvg => baseSvgPath + "General_Utility.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeneralUtilityGeneralUtilityDivideCurveSvg => baseSvgPath + "General_Utility_General_Utility_Divide_Curve.svg";
    /// <summary>
    /// This entry returns
    /// "Rhino.UI.Resources.svg.General_Utility_General_Utility_Divide_Curve_By_Distance.svg". It is
    /// live, while the plain divide-curve entry above it is marked obsolete.
    /// </summary>
    public static string GeneralUtilityGeneralUtilityDivideCurveByDistanceSvg => baseSvgPath + "General_Utility_General_Utility_Divide_Curve_By_Distance.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeneralUtilityGeneralUtilityExportSerializedEdgesSvg => baseSvgPath + "General_Utility_General_Utility_Export_serialized_edges.svg";

    /// <summary>
    /// This is the last entry. Like the serialized-edges entry above it, it carries the attribute,
    /// so only two of the five General Utility entries can be used without a warning.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeneralUtilityGeneralUtilityExportSerializedPointsSvg => baseSvgPath + "General_Utility_General_Utility_Export_serialized_points.svg";
  }
}
