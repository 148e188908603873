namespace Rhino.Resources
{
  /// <summary>
  /// Holds all resource ids for this namespace
  /// </summary>
  public static partial class ResourceIds
  {
    // ReSharper disable InconsistentNaming, UnusedMember.Global

    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MassPropertiesHydrostaticsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mass_Properties_Hydrostatics_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MassPropertiesVolumeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mass_Properties_Volume_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MassPropertiesVolumeCentroidAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mass_Properties_Volume_centroid_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MassPropertiesVolumeMomentsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mass_Properties_Volume_moments_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelAddEnvironmentAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Add_environment_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelAddMaterialAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Add_material_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelAddTextureAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Add_texture_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelAlphaTransparencyAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Alpha_transparency_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelFresnelReflectivityAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Fresnel_reflectivity_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelGrayscaleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Grayscale_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelGrayscaleVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Grayscale_Varies_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelSelfIlluminationAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Self_illumination_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelSelfIlluminationVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Self_illumination_Varies_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelUseAlphaChannelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_alpha_channel_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelUseAlphaChannelVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_alpha_channel_Varies_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelUseColorMaskAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_color_mask_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialPanelUseColorMaskVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_color_mask_Varies_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MergeMaterialsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MergeMaterials_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshBooleansAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Booleans_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshBooleansMeshBooleanDifferenceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_difference_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshBooleansMeshBooleanIntersectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_intersection_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshBooleansMeshBooleanSplitAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_split_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshBooleansMeshToolsMeshBooleanUnionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Tools_Mesh_Boolean_union_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationExtractMeshFromNURBSControlPolygonAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Extract_mesh_from_NURBS_control_polygon_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshBoxAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_box_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshConeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_cone_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshCylinderAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_cylinder_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshEllipsoidFromCenterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_ellipsoid_From_center_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshFromClosedPolylineAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_from_closed_polyline_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_plane_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshSphereAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_sphere_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshTConeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_TCone_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshCreationMeshTorusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Creation_Mesh_torus_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsAddAMeshFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Add_a_mesh_face_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsAlignMeshVerticesToToleranceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Align_mesh_vertices_to_tolerance_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsApplyMeshToNURBSSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Apply_mesh_to_NURBS_surface_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsApplyMeshUVNAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Apply_mesh_UVN_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsCollapseMeshToolbarAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Collapse_Mesh_toolbar_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsCullDegenerateMeshFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Cull_degenerate_mesh_faces_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsDeleteMeshFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Delete_mesh_faces_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsFillAllHolesInMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Fill_all_holes_in_mesh_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMerge2MeshFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Merge2MeshFaces_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMergeFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Merge_Faces_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMeshFromLinesCopyAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_MeshFromLines_Copy_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMeshCreationMeshPatchAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_Creation_Mesh_patch_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMeshCreationNewInV6MeshFromLinesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_Creation_New_in_V6_MeshFromLines_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMeshRepairWizardAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_repair_wizard_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMeshSplitAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_split_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMeshTrimAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Mesh_trim_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsNewInV6AddNgonsToMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_New_in_V6_AddNgonsToMesh_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsNewInV6DeleteMeshNgonsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_New_in_V6_DeleteMeshNgons_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsOffsetMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Offset_mesh_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsRebuildMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Rebuild_mesh_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsRebuildMeshNormalsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Rebuild_mesh_normals_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsReduceMeshPolygonCountAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Reduce_mesh_polygon_count_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsSplitDisjointMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Split_disjoint_mesh_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsSwapMeshEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Swap_mesh_edge_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsTriangulateNonPlanarQuadsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Triangulate_non_planar_quads_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsWeldSelectedMeshVerticesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Tools_Weld_selected_mesh_vertices_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesAppendToMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Append_to_mesh_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesAutoPullOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_AutoPull_Off_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesAutoPullOnAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_AutoPull_On_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesBevelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Bevel_auto-darkmode.svg";
    /// <summary>
    /// Unlike most neighbours, this key has no Obsolete attribute, so callers get no compiler
    /// warning when using it. The string must match the embedded resource's manifest name exactly,
    /// including case, the hyphen in "auto-darkmode" and the ".svg" suffix. Manifest resource
    /// lookup by name is exact, so a renamed or moved file leaves this property returning a name
    /// that finds nothing. That shows up only at run time, not at build time. Each call returns the
    /// same literal, so the value can be cached or compared by value.
    /// </summary>
    public static string Svg_MeshUtilitiesChainAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Chain_auto-darkmode.svg";
    // ReSharper disable once IdentifierTypo
    public static string Svg_MeshUtilitiesDoneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Done_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesExtrudeMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_ExtrudeMesh_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesFromEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_From_Edge_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesInsertEdgeLoopAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Insert_edge_loop_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesInsertEdgeRingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Insert_edge_ring_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesMainAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_main_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesNGonAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_NGon_auto-darkmode.svg";
    /// <summary>
    /// This key is current, like the Chain key above, and the two names differ only by the "No_"
    /// prefix. Renaming or retiring one without the other leaves the pair mismatched. As with every
    /// key here, the literal must track the embedded file's manifest name exactly, or the lookup
    /// fails at run time with no compile error. Marking it Obsolete later would make existing
    /// callers warn but keep building.
    /// </summary>
    public static string Svg_MeshUtilitiesNoChainAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_No_Chain_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesQuadAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Quad_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesSelectEdgeRingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Select_edge_ring_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesStitchAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Stitch_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesSubDCreaseAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_SubD_Crease_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesSubDInsetAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_SubD_Inset_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesSubDRemoveCreaseAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_SubD_Remove_crease_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesTriangleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Triangle_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesUndoAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_Undo_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveEditCurveWithFixedLengthAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_Edit_curve_with_fixed_length_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveMoveSubcurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_Move_subcurve_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveNormalAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_Normal_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveSoftTransformAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_SoftTransform_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveSoftEditSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_Soft_edit_surface_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveTransformSoftEditCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_Transform_Soft_edit_curve_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveVerticalAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Move_Vertical_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemAddHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_add_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemCopyGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_copy_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemCopyHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_copy_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemDeleteGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_delete_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemDeleteHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_delete_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemDownGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_down_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemDownHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_down_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemDuplicateGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_duplicate_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    // ReSharper disable once IdentifierTypo
    public static string Svg_namedItemDuplicateHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_duplicate_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemHelpAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_help_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemHelpGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_help_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemImportFrom3dmFileGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_import_from_3dm_file_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemImportFrom3dmFileHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_import_from_3dm_file_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemPasteGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_paste_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemPasteHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_paste_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemPropertiesGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_properties_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemPropertiesHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_properties_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemRestoreGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_restore_gray_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemRestoreHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_restore_hot_auto-darkmode.svg";
    ///<summary>Resource obsolete, deleted or renamed</summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemSaveGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_save_gray_auto-darkmode.svg";

    // ReSharper restore InconsistentNaming, UnusedMember.Global
  }
}
