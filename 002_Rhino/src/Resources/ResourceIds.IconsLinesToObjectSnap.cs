#pragma warning disable 0067
#pragma warning disable 1591
#pragma warning disable 618
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Obsolete is applied without its error flag, so a caller that reads this property still
    /// compiles, with warning CS0618 carrying the message text. The getter keeps returning the same
    /// name, and nothing here checks whether a resource by that name can still be found.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesLineBisectorFromMidpointSvg
    {
      // The property name is built from the resource file name: drop the common prefix and the
      // .svg extension, remove the underscores, capitalize the first letter of each word, then
      // append Svg. So Lines_Line_Bisector_from_midpoint.svg gives
      // LinesLineBisectorFromMidpointSvg.
      get { return "Rhino.UI.Resources.svg.Lines_Line_Bisector_from_midpoint.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesLineBy4PointsSvg
    {
      // Digits stay in place when the name is built, so Lines_Line_by_4_points.svg becomes
      // LinesLineBy4PointsSvg. The returned string keeps the original underscores and lower-case
      // words, so a lookup must use the string, not the property name.
      get { return "Rhino.UI.Resources.svg.Lines_Line_by_4_points.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesLineBy4PointsFromMidpointSvg
    {
      // This name starts with the same text as LinesLineBy4PointsSvg but names a separate
      // resource. A prefix match on resource names would return both, so a lookup needs the full
      // string.
      get { return "Rhino.UI.Resources.svg.Lines_Line_by_4_points_from_midpoint.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesLineFromMidpointSvg
    {
      get { return "Rhino.UI.Resources.svg.Lines_Line_from_midpoint.svg"; }
    }
    /// <summary>
    /// This entry has no Obsolete attribute, so reading it compiles without a warning. Obsolete and
    /// current entries are interleaved rather than grouped, so each one's status has to be checked
    /// on its own.
    /// </summary>
    public static string  LinesLinePerpendicularTo2CurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Lines_Line_Perpendicular_to_2_curves.svg"; }
    }
    public static string  LinesLineTangentAndPerpendicularToCurvesSvg
    {
      // Because this is a property and not a const field, callers read the string at run time from
      // this assembly. Editing the literal therefore changes what already-built callers get
      // without recompiling them, whereas a const value would be copied into each caller at build
      // time.
      get { return "Rhino.UI.Resources.svg.Lines_Line_Tangent_and_perpendicular_to_curves.svg"; }
    }
    public static string  LinesLineTangentTo2CurvesSvg
    {
      // C# interns string literals, so two reads of this property yield the same string instance.
      // Comparing the results by reference or by value gives the same answer.
      get { return "Rhino.UI.Resources.svg.Lines_Line_Tangent_to_2_curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesLineThroughPointsSvg
    {
      // The attribute message covers three different cases: obsolete, deleted and renamed. Which
      // of them applies to a given entry is not recorded anywhere in this class.
      get { return "Rhino.UI.Resources.svg.Lines_Line_through_points.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesMainCurveDrawingLineSegmentsSvg
    {
      get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Line_segments.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesMainCurveDrawingPolylineSvg
    {
      get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Polyline.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesPolylineOnMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Lines_Polyline_On_Mesh.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LinesPolylineThroughPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Lines_Polyline_Through_Points.svg"; }
    }
    public static string  LockSvg
    {
      // LockSvg has no category prefix because its file name, Lock.svg, has none. The mapping from
      // file to property is mechanical and adds no grouping of its own.
      get { return "Rhino.UI.Resources.svg.Lock.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  LookAboutSvg
    {
      // LookAbout.svg and the four LookAbout_Look_* files are distinct resources. Only this base
      // entry is marked obsolete, so the four directional entries below it compile without
      // warnings.
      get { return "Rhino.UI.Resources.svg.LookAbout.svg"; }
    }
    public static string  LookAboutLookDownSvg
    {
      get { return "Rhino.UI.Resources.svg.LookAbout_Look_down.svg"; }
    }
    public static string  LookAboutLookLeftSvg
    {
      get { return "Rhino.UI.Resources.svg.LookAbout_Look_left.svg"; }
    }
    public static string  LookAboutLookRightSvg
    {
      get { return "Rhino.UI.Resources.svg.LookAbout_Look_right.svg"; }
    }
    public static string  LookAboutLookUpSvg
    {
      get { return "Rhino.UI.Resources.svg.LookAbout_Look_up.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1Svg
    {
      // Every Main1 and Main2 entry in this class is marked obsolete. The numbered prefix is part
      // of the file name and carries into the property name unchanged, as in
      // Main1_Main_Copy_in_place.svg becoming Main1MainCopyInPlaceSvg.
      get { return "Rhino.UI.Resources.svg.Main1.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1MainCopyInPlaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Main_Copy_in_place.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1MainEditPointsOffSvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Main_Edit_Points_off.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1MainTextObjectSvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Main_Text_object.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1PointEditMainEditPointsOnSvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Point_Edit_Main_Edit_points_on.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1PolygonMainCurveDrawingPolygonCenterRadiusSvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Polygon_Main_Curve_Drawing_Polygon_Center_Radius.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1ScaleTransformMainScale2DSvg
    {
      // Scale_2D and Scale_3D differ by a single character in both the string and the property
      // name, Main1ScaleTransformMainScale2DSvg versus Main1ScaleTransformMainScale3DSvg. A
      // one-character slip therefore selects the other icon without any error.
      get { return "Rhino.UI.Resources.svg.Main1_Scale_Transform_Main_Scale_2D.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1ScaleTransformMainScale3DSvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Scale_Transform_Main_Scale_3D.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1TransformDeformationToolsMainFlowAlongSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Transform_Deformation_Tools_Main_Flow_along_surface.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main1TransformMainCopySvg
    {
      get { return "Rhino.UI.Resources.svg.Main1_Transform_Main_Copy.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2Svg
    {
      get { return "Rhino.UI.Resources.svg.Main2.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2MeshToolsMainMeshCreationMeshFromSurfacePolysurfaceSvg
    {
      // Long file names are not shortened. Every word of
      // Mesh_Tools_Main_Mesh_Creation_Mesh_from_surface_polysurface appears in the property name,
      // so the names stay as distinct as the file names they come from.
      get { return "Rhino.UI.Resources.svg.Main2_Mesh_Tools_Main_Mesh_Creation_Mesh_from_surface_polysurface.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2PointMainSinglePointSvg
    {
      get { return "Rhino.UI.Resources.svg.Main2_Point_Main_Single_point.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2RectangleMainCurveDrawingRectangleCornerToCornerSvg
    {
      // Small words such as to keep their place and are capitalized, so Corner_to_Corner becomes
      // CornerToCorner. Only the underscores, the common prefix and the extension are dropped.
      get { return "Rhino.UI.Resources.svg.Main2_Rectangle_Main_Curve_Drawing_Rectangle_Corner_to_Corner.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2SurfaceToolsMainFilletSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Main2_Surface_Tools_Main_Fillet_Surface.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2TransformMainAlignObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Main2_Transform_Main_Align_objects.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2TransformMainRotate2DSvg
    {
      get { return "Rhino.UI.Resources.svg.Main2_Transform_Main_Rotate_2D.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  Main2TransformMainRotate3DSvg
    {
      get { return "Rhino.UI.Resources.svg.Main2_Transform_Main_Rotate_3D.svg"; }
    }
    /// <summary>
    /// In the Manage_Patterns group only the 2D Patterns Manager entry is marked obsolete. The base
    /// icon, the 3D manager and the 2D and 3D load and save entries all remain current.
    /// </summary>
    public static string  ManagePatternsSvg
    {
      get { return "Rhino.UI.Resources.svg.Manage_Patterns.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ManagePatternsManagePatterns2DPatternsManagerSvg
    {
      get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_2D_Patterns_Manager.svg"; }
    }
    public static string  ManagePatternsManagePatterns3DPatternsManagerSvg
    {
      get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_3D_Patterns_Manager.svg"; }
    }
    public static string  ManagePatternsManagePatternsLoad2DPatternsSvg
    {
      get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Load_2D_Patterns.svg"; }
    }
    public static string  ManagePatternsManagePatternsLoad3DPatternsSvg
    {
      get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Load_3D_Patterns.svg"; }
    }
    public static string  ManagePatternsManagePatternsSave2DCustomPatternsSvg
    {
      get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Save_2D_Custom_Patterns.svg"; }
    }
    public static string  ManagePatternsManagePatternsSave3DCustomPatternsSvg
    {
      get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Save_3D_Custom_Patterns.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MassPropertiesSvg
    {
      // Within Mass_Properties only the Area entry remains current. The base icon, area moments,
      // hydrostatics and the three volume entries are all marked obsolete.
      get { return "Rhino.UI.Resources.svg.Mass_Properties.svg"; }
    }
    public static string  MassPropertiesAreaSvg
    {
      get { return "Rhino.UI.Resources.svg.Mass_Properties_Area.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MassPropertiesAreaMomentsSvg
    {
      get { return "Rhino.UI.Resources.svg.Mass_Properties_Area_moments.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MassPropertiesHydrostaticsSvg
    {
      get { return "Rhino.UI.Resources.svg.Mass_Properties_Hydrostatics.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MassPropertiesVolumeSvg
    {
      get { return "Rhino.UI.Resources.svg.Mass_Properties_Volume.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MassPropertiesVolumeCentroidSvg
    {
      get { return "Rhino.UI.Resources.svg.Mass_Properties_Volume_centroid.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MassPropertiesVolumeMomentsSvg
    {
      get { return "Rhino.UI.Resources.svg.Mass_Properties_Volume_moments.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshBooleansSvg
    {
      // Of the Mesh_Booleans entries, only the union icon lacks the attribute. Its file name also
      // has an extra Mesh_Tools segment, Mesh_Booleans_Mesh_Tools_Mesh_Boolean_union.svg, which
      // the property name mirrors word for word.
      get { return "Rhino.UI.Resources.svg.Mesh_Booleans.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshBooleansMeshBooleanDifferenceSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_difference.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshBooleansMeshBooleanIntersectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_intersection.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshBooleansMeshBooleanSplitSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_split.svg"; }
    }
    public static string  MeshBooleansMeshToolsMeshBooleanUnionSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Tools_Mesh_Boolean_union.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation.svg"; }
    }
    public static string  MeshCreationExtractMeshFromNURBSControlPolygonSvg
    {
      // Each word keeps its own letters and only its first letter is raised. So NURBS stays upper
      // case, while mesh and from become Mesh and From, giving ExtractMeshFromNURBSControlPolygon.
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Extract_mesh_from_NURBS_control_polygon.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationMeshBoxSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_box.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationMeshConeSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_cone.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationMeshCylinderSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_cylinder.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationMeshEllipsoidFromCenterSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_ellipsoid_From_center.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationMeshFromClosedPolylineSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_from_closed_polyline.svg"; }
    }
    public static string  MeshCreationMeshPlaneSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_plane.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationMeshSphereSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_sphere.svg"; }
    }
    /// <summary>
    /// TCone keeps both capitals from the file name, giving MeshCreationMeshTConeSvg, while the
    /// neighbouring torus entry becomes Torus. Of the mesh creation primitives, only plane and
    /// TCone lack the Obsolete attribute.
    /// </summary>
    public static string  MeshCreationMeshTConeSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_TCone.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshCreationMeshTorusSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_torus.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsAddAMeshFaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Add_a_mesh_face.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsAlignMeshVerticesToToleranceSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Align_mesh_vertices_to_tolerance.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsApplyMeshToNURBSSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Apply_mesh_to_NURBS_surface.svg"; }
    }
    public static string  MeshToolsApplyMeshUVNSvg
    {
      // UVN keeps all three capitals, so Apply_mesh_UVN maps to ApplyMeshUVN. The neighbouring
      // Apply_mesh_to_NURBS_surface entry is obsolete, while this one is current.
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Apply_mesh_UVN.svg"; }
    }
    public static string  MeshToolsCollapseMeshToolbarSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Collapse_Mesh_toolbar.svg"; }
    }
    public static string  MeshToolsCullDegenerateMeshFacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Cull_degenerate_mesh_faces.svg"; }
    }
    public static string  MeshToolsDeleteMeshFacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Delete_mesh_faces.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsFillAllHolesInMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Fill_all_holes_in_mesh.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsMerge2MeshFacesSvg
    {
      // Merge2MeshFaces.svg and Merge_Faces.svg give the different names
      // MeshToolsMerge2MeshFacesSvg and MeshToolsMergeFacesSvg. Because the naming pattern drops
      // underscores, two files that differ only by underscores would map to the same property name
      // and the class would not compile.
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Merge2MeshFaces.svg"; }
    }
    public static string  MeshToolsMergeFacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Merge_Faces.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsMeshFromLinesCopySvg
    {
      // The _Copy part of the file name becomes Copy in the property name. This entry and
      // MeshToolsMeshCreationNewInV6MeshFromLinesSvg name different files and return different
      // strings.
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_MeshFromLines_Copy.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsMeshCreationMeshPatchSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_Creation_Mesh_patch.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsMeshCreationNewInV6MeshFromLinesSvg
    {
      // A phrase such as New_in_V6 inside a file name becomes NewInV6, like any other run of
      // words. The getter does nothing version-specific and returns only the literal.
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_Creation_New_in_V6_MeshFromLines.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsMeshRepairWizardSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_repair_wizard.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsMeshSplitSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_split.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsMeshTrimSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_trim.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsNewInV6AddNgonsToMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_New_in_V6_AddNgonsToMesh.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsNewInV6DeleteMeshNgonsSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_New_in_V6_DeleteMeshNgons.svg"; }
    }
    public static string  MeshToolsOffsetMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Offset_mesh.svg"; }
    }
    public static string  MeshToolsRebuildMeshSvg
    {
      // Rebuild_mesh is current, but Rebuild_mesh_normals below it is obsolete. Their names share
      // a prefix, so a prefix search finds both, and only the longer one warns when used.
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Rebuild_mesh.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsRebuildMeshNormalsSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Rebuild_mesh_normals.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsReduceMeshPolygonCountSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Reduce_mesh_polygon_count.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsSplitDisjointMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Split_disjoint_mesh.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsSwapMeshEdgeSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Swap_mesh_edge.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsTriangulateNonPlanarQuadsSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Triangulate_non_planar_quads.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshToolsWeldSelectedMeshVerticesSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Tools_Weld_selected_mesh_vertices.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesAppendToMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Append_to_mesh.svg"; }
    }
    public static string  MeshUtilitiesAutoPullOffSvg
    {
      // AutoPull has an Off file and an On file, and only the Off entry is current. Code that
      // switches between the two icons compiles with an obsolete warning for the On entry.
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_AutoPull_Off.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesAutoPullOnSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_AutoPull_On.svg"; }
    }
    public static string  MeshUtilitiesBevelSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Bevel.svg"; }
    }
    /// <summary>
    /// Chain and No_Chain are separate resources. Removing underscores turns No_Chain into NoChain,
    /// giving MeshUtilitiesNoChainSvg below.
    /// </summary>
    public static string  MeshUtilitiesChainSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Chain.svg"; }
    }
    public static string  MeshUtilitiesDoneSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Done.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesExtrudeMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_ExtrudeMesh.svg"; }
    }
    public static string  MeshUtilitiesFromEdgeSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_From_Edge.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesInsertEdgeLoopSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Insert_edge_loop.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesInsertEdgeRingSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Insert_edge_ring.svg"; }
    }
    /// <summary>
    /// The lower-case main in Mesh_Utilities_main.svg is capitalized only in the property name,
    /// MeshUtilitiesMainSvg. The returned string keeps main in lower case.
    /// </summary>
    public static string  MeshUtilitiesMainSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_main.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesNGonSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_NGon.svg"; }
    }
    public static string  MeshUtilitiesNoChainSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_No_Chain.svg"; }
    }
    public static string  MeshUtilitiesQuadSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Quad.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesSelectEdgeRingSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Select_edge_ring.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesStitchSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Stitch.svg"; }
    }
    /// <summary>
    /// SubD is taken as written, so SubD_Crease gives SubDCrease. The crease and inset entries are
    /// current, while SubD_Remove_crease is marked obsolete.
    /// </summary>
    public static string  MeshUtilitiesSubDCreaseSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_SubD_Crease.svg"; }
    }
    public static string  MeshUtilitiesSubDInsetSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_SubD_Inset.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MeshUtilitiesSubDRemoveCreaseSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_SubD_Remove_crease.svg"; }
    }
    public static string  MeshUtilitiesTriangleSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Triangle.svg"; }
    }
    public static string  MeshUtilitiesUndoSvg
    {
      get { return "Rhino.UI.Resources.svg.Mesh_Utilities_Undo.svg"; }
    }
    public static string  MoveSvg
    {
      get { return "Rhino.UI.Resources.svg.Move.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MoveEditCurveWithFixedLengthSvg
    {
      get { return "Rhino.UI.Resources.svg.Move_Edit_curve_with_fixed_length.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MoveMoveSubcurveSvg
    {
      get { return "Rhino.UI.Resources.svg.Move_Move_subcurve.svg"; }
    }
    public static string  MoveNormalSvg
    {
      get { return "Rhino.UI.Resources.svg.Move_Normal.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MoveSoftTransformSvg
    {
      // Move_SoftTransform comes before Move_Soft_edit because the entries follow their file names
      // alphabetically, ignoring case. Compared in upper case, the T of SoftTransform sorts below
      // the underscore of Soft_edit, so new entries fit into the list by the same rule.
      get { return "Rhino.UI.Resources.svg.Move_SoftTransform.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MoveSoftEditSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Move_Soft_edit_surface.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  MoveTransformSoftEditCurveSvg
    {
      get { return "Rhino.UI.Resources.svg.Move_Transform_Soft_edit_curve.svg"; }
    }
    public static string  MoveVerticalSvg
    {
      get { return "Rhino.UI.Resources.svg.Move_Vertical.svg"; }
    }
    /// <summary>
    /// New_in_V6 and New_in_V7 are separate files, and each property returns only its own name.
    /// Neither entry is marked obsolete.
    /// </summary>
    public static string  NewInV6NotificationsToggleSvg
    {
      get { return "Rhino.UI.Resources.svg.New_in_V6_Notifications_toggle.svg"; }
    }
    public static string  NewInV7Svg
    {
      get { return "Rhino.UI.Resources.svg.New_in_V7.svg"; }
    }
    public static string  NotoolbuttonSvg
    {
      // notoolbutton.svg is all lower case and a single word, so it maps to NotoolbuttonSvg with
      // only the first letter raised. The returned string keeps the lower-case file name.
      get { return "Rhino.UI.Resources.svg.notoolbutton.svg"; }
    }
    public static string  ObjectSnapSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapCenterSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Center.svg"; }
    }
    public static string  ObjectSnapDisableEnableObjectSnapSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Disable_enable_object_snap.svg"; }
    }
    /// <summary>
    /// Several abbreviations in one file name stay as separate words, so
    /// End_Point_Mid_Cen_Int_Tan_Perp_and_Quad becomes EndPointMidCenIntTanPerpAndQuad. The word
    /// and becomes And like any lower-case word.
    /// </summary>
    public static string  ObjectSnapEndPointMidCenIntTanPerpAndQuadSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_End_Point_Mid_Cen_Int_Tan_Perp_and_Quad.svg"; }
    }
    public static string  ObjectSnapGridSizeSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Grid_size.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapHideObjectSnapToolbarSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Hide_Object_Snap_toolbar.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapIntersectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Intersection.svg"; }
    }
    public static string  ObjectSnapNoObjectSnapSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_No_object_snap.svg"; }
    }
    public static string  ObjectSnapOrthoToggleSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Ortho_toggle.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOsnapAlongLineSvg
    {
      // The object snap file names mix the spellings Osnap and OSnap, and each property keeps its
      // file's spelling, as with this entry and ObjectSnapOSnapAlongParallelSvg. Because the
      // strings differ in case, they must be copied exactly.
      get { return "Rhino.UI.Resources.svg.Object_Snap_Osnap_Along_line.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOSnapAlongParallelSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_OSnap_Along_parallel.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOsnapBetweenSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Osnap_Between.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOSnapClearPersistentObjectSnapsSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_OSnap_Clear_persistent_object_snaps.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOSnapEndSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_OSnap_End.svg"; }
    }
    /// <summary>
    /// OSnap_From is the only current entry among the Osnap and OSnap files here. Every other one,
    /// from Along_line through On_curve, carries the Obsolete attribute.
    /// </summary>
    public static string  ObjectSnapOSnapFromSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_OSnap_From.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOSnapKnotSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_OSnap_Knot.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOsnapMidpointSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_Osnap_Midpoint.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOSnapNearSvg
    {
      get { return "Rhino.UI.Resources.svg.Object_Snap_OSnap_Near.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string  ObjectSnapOSnapOnCurveSvg
    {
      // The last entry follows the same rule as the rest, with On_curve becoming OnCurve. The
      // getter returns the full dotted name with nothing appended or checked at run time.
      get { return "Rhino.UI.Resources.svg.Object_Snap_OSnap_On_curve.svg"; }
    }
  }
}
