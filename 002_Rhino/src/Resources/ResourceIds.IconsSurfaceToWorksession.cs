/*
 * Maps fixed names to resource identifier strings for SVG icon and tab images. Every property
 * returns one constant string literal made of the prefix "Rhino.UI.Resources.", a folder segment
 * ("svg" or "tabs") and a file name ending in ".svg". No state is kept and calls can come in any
 * order. Each getter hands back its literal, and because C# interns string literals, repeated
 * reads return the same string instance. Many properties carry ObsoleteAttribute with one shared
 * message; it only flags uses of the property and leaves the returned value unchanged.
 */
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// ObsoleteAttribute is given only a message, so its error flag stays false. Referencing this
    /// property gives a warning rather than an error, and the getter still returns its string at
    /// run time, so existing callers keep working.
    /// </summary>
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceSidebarSurfaceCreationSurfaceFromNetworkOfCurvesSvg
    {
      // The property name is the file name with the underscores dropped, each word capitalized and
      // "Svg" appended. For example,
      // "Surface_Sidebar_Surface_Creation_Surface_from_network_of_curves.svg" becomes
      // SurfaceSidebarSurfaceCreationSurfaceFromNetworkOfCurvesSvg. The mapping only runs one way:
      // lowercase words such as "from" and "of" can't be rebuilt from the name, so the literal has
      // to be copied exactly.
      get { return "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Surface_from_network_of_curves.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceSidebarSurfaceCreationSurfaceFromPointGridSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Surface_from_point_grid.svg";}
    }
    /// <summary>
    /// This is a group stem: "Surface_Tools.svg" has no command suffix, and the entries that follow
    /// extend it, such as "Surface_Tools_Blend_Surface.svg". The stem is obsolete, but that says
    /// nothing about the entries built on it.
    /// </summary>
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools.svg";}
    }
    /// <summary>
    /// Unlike its obsolete neighbours, this entry carries no attribute. Each property is obsolete
    /// only if its own declaration carries the attribute, never because of its group.
    /// </summary>
    public static string SurfaceToolsBlendSurfaceSvg
    {
      // This is a read-only property and not a const field, so callers read the string at run time
      // rather than copying the value into their own build. Editing a literal here changes what
      // callers receive once this assembly is replaced.
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Blend_Surface.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsChamferSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Chamfer_Surface.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsDivideAlongCreasesSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_DivideAlongCreases.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsDivideAlongCreasesSplitAtTangentsSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_DivideAlongCreases_Split_at_tangents.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsEdgeToolsEdgeToolsMergeEdgeSvg
    {
      // Repeated words are kept as they stand: "Edge_Tools_Edge_Tools" in the file name becomes
      // "EdgeToolsEdgeTools" in the property name.
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Edge_Tools_Edge_Tools_Merge_edge.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsEdgeToolsRebuildEdgesSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Edge_Tools_Rebuild_edges.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsEdgeToolsSplitEdgeSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Edge_Tools_Split_edge.svg";}
    }
    public static string SurfaceToolsFlattenSurfaceSvg
    {
      // Casing comes from the file name, not from the property. "Flatten_surface" keeps its
      // lowercase "s" in the string, while the property name reads FlattenSurface.
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Flatten_surface.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsMakeSurfaceNonPeriodicSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Make_surface_non_periodic.svg";}
    }
    public static string SurfaceToolsMakeSurfacePeriodicSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Make_surface_periodic.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsMakeUniformUVSvg
    {
      // Letter groups that are already uppercase stay that way in both forms: "Make_uniform_UV"
      // maps to MakeUniformUV.
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Make_uniform_UV.svg";}
    }
    public static string SurfaceToolsMatchSurfaceMultipleMatchesSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Match_surface_Multiple_matches.svg";}
    }
    public static string SurfaceToolsMergeSurfacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Merge_surfaces.svg";}
    }
    public static string SurfaceToolsOffsetSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Offset_Surface.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsRebuildSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Rebuild_surface.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsRebuildUVSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Rebuild_UV.svg";}
    }
    public static string SurfaceToolsSetSurfaceTangentSvg
    {
      // Words that are already joined in the file name, such as "SetSurfaceTangent", pass into the
      // property name unchanged. The name alone therefore can't show where the file name had
      // underscores.
      get { return "Rhino.UI.Resources.svg.Surface_Tools_SetSurfaceTangent.svg";}
    }
    public static string SurfaceToolsSmashSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Smash.svg";}
    }
    public static string SurfaceToolsSymmetrySvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Symmetry.svg";}
    }
    public static string SurfaceToolsTweenSurfacesSvg
    {
      // "TweenSurfaces" is another joined word, so the string has no underscore between "Tween"
      // and "Surfaces" even though the property name looks the same as the split forms above.
      get { return "Rhino.UI.Resources.svg.Surface_Tools_TweenSurfaces.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsUnrollDevelopableSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Unroll_developable_surface.svg";}
    }
    public static string SurfaceToolsVariableOffsetOfSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Variable_offset_of_surface.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string SurfaceToolsVariableRadiusSurfaceBlendSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Variable_radius_surface_blend.svg";}
    }
    public static string SurfaceToolsVariableRadiusSurfaceChamferSvg
    {
      get { return "Rhino.UI.Resources.svg.Surface_Tools_Variable_radius_surface_chamfer.svg";}
    }
    public static string TextureMappingSvg
    {
      // This is the stem of the texture mapping group. Unlike "Surface_Tools.svg", this stem
      // carries no ObsoleteAttribute.
      get { return "Rhino.UI.Resources.svg.Texture_Mapping.svg";}
    }
    public static string TextureMappingApplyCylindricalMappingSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Apply_cylindrical_mapping.svg";}
    }
    public static string TextureMappingApplyPlanarMappingSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Apply_planar_mapping.svg";}
    }
    public static string TextureMappingApplySphericalMappingSvg
    {
      // "Apply_spherical_Mapping" mixes case within one file name. The literal keeps it character
      // for character, while the property name capitalizes every word.
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Apply_spherical_Mapping.svg";}
    }
    public static string TextureMappingApplySurfaceUVMappingSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Apply_surface_UV_mapping.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TextureMappingMappingOffSvg
    {
      // This "Mapping_off" entry is obsolete, while its "Mapping_on" counterpart below is not.
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Mapping_off.svg";}
    }
    public static string TextureMappingMappingOnSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Mapping_on.svg";}
    }
    public static string TextureMappingMatchMappingSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Match_mapping.svg";}
    }
    public static string TextureMappingRemoveMappingChannelSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Mapping_Remove_mapping_channel.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TextureToolsSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools.svg";}
    }
    /// <summary>
    /// The texture tool toggles are split. The three disable entries for bump, environment and
    /// texture map carry no attribute. The disable-transparency entry and all three enable entries
    /// are obsolete.
    /// </summary>
    public static string TextureToolsDisableBumpMapSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Disable_bump_map.svg";}
    }
    public static string TextureToolsDisableEnvironmentMapSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Disable_environment_map.svg";}
    }
    public static string TextureToolsDisableTextureMapSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Disable_texture_map.svg";}
    }
    /// <summary>
    /// This is the one disable entry in the group that carries ObsoleteAttribute.
    /// </summary>
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TextureToolsDisableTransparencyMapSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Disable_transparency_map.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TextureToolsEnableBumpMapSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Enable_bump_map.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TextureToolsEnableEnvironmentMapSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Enable_environment_map.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TextureToolsEnableTextureMapSvg
    {
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Enable_texture_map.svg";}
    }
    public static string TextureToolsRefreshAllTexturesSvg
    {
      // "Refresh_all_textures" follows the same name rule: the lowercase "all" becomes "All" in
      // RefreshAllTextures.
      get { return "Rhino.UI.Resources.svg.Texture_Tools_Refresh_all_textures.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ToolsSvg
    {
      get { return "Rhino.UI.Resources.svg.Tools.svg";}
    }
    public static string ToolsCommandHistorySvg
    {
      get { return "Rhino.UI.Resources.svg.Tools_Command_history.svg";}
    }
    public static string ToolsOpenToolbarCollectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Tools_Open_toolbar_collection.svg";}
    }
    /// <summary>
    /// "GIS" stays uppercase when carried into the name: Tools_Place_GIS_earth_anchor_point becomes
    /// ToolsPlaceGISEarthAnchorPointSvg.
    /// </summary>
    public static string ToolsPlaceGISEarthAnchorPointSvg
    {
      get { return "Rhino.UI.Resources.svg.Tools_Place_GIS_earth_anchor_point.svg";}
    }
    public static string ToolsPlugInManagerSvg
    {
      get { return "Rhino.UI.Resources.svg.Tools_Plug_in_manager.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ToolsSaveAnOpenToolbarCollectionSvg
    {
      // This obsolete entry and ToolsSaveOpenToolbarCollectionsSvg below differ only by the
      // article "an" and the plural, so be careful when picking between them. The article survives
      // as "An" in this property name.
      get { return "Rhino.UI.Resources.svg.Tools_Save_an_open_toolbar_collection.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ToolsSaveCommandHistoryAsSvg
    {
      get { return "Rhino.UI.Resources.svg.Tools_Save_command_history_as.svg";}
    }
    public static string ToolsSaveOpenToolbarCollectionsSvg
    {
      get { return "Rhino.UI.Resources.svg.Tools_Save_open_toolbar_collections.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TransformSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TransformDeformationToolsBendSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Deformation_Tools_Bend.svg";}
    }
    public static string TransformDeformationToolsTaperSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Deformation_Tools_Taper.svg";}
    }
    public static string TransformDeformationToolsTwistSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Deformation_Tools_Twist.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TransformFlowAlongCurveSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Flow_along_curve.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TransformMirrorSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Mirror.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TransformMirrorOn3PointPlaneSvg
    {
      // Digits stay in place and join the next word: "Mirror_on_3_point_plane" becomes
      // MirrorOn3PointPlane.
      get { return "Rhino.UI.Resources.svg.Transform_Mirror_on_3_point_plane.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TransformOrient2PointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Orient_2_points.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string TransformOrient3PointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Orient_3_points.svg";}
    }
    public static string TransformOrientCurveToEdgeSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Orient_curve_to_edge.svg";}
    }
    public static string TransformOrientOnSurfaceSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Orient_on_surface.svg";}
    }
    public static string TransformOrientPerpendicularToCurveSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Orient_perpendicular_to_curve.svg";}
    }
    public static string TransformProjectToCPlaneSvg
    {
      // "CPlane" is already in mixed case in the file name and passes through unchanged, both here
      // and in the Remap entry below.
      get { return "Rhino.UI.Resources.svg.Transform_Project_to_CPlane.svg";}
    }
    public static string TransformRemapToCPlaneSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Remap_to_CPlane.svg";}
    }
    public static string TransformSetPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Set_points.svg";}
    }
    public static string TransformShearSvg
    {
      get { return "Rhino.UI.Resources.svg.Transform_Shear.svg";}
    }
    public static string UndoSvg
    {
      // "Undo.svg" is a group stem with no attribute. Each of the four other Undo entries (clear,
      // redo multiple, undo multiple, undo selected) is obsolete.
      get { return "Rhino.UI.Resources.svg.Undo.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string UndoClearUndoSvg
    {
      get { return "Rhino.UI.Resources.svg.Undo_Clear_undo.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string UndoRedoMultipleSvg
    {
      get { return "Rhino.UI.Resources.svg.Undo_Redo_multiple.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string UndoUndoMultipleSvg
    {
      get { return "Rhino.UI.Resources.svg.Undo_Undo_multiple.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string UndoUndoSelectedSvg
    {
      get { return "Rhino.UI.Resources.svg.Undo_Undo_selected.svg";}
    }
    public static string UtilitiesAttachGHSDataSvg
    {
      // "GHS" stays uppercase in both the string and the name.
      get { return "Rhino.UI.Resources.svg.Utilities_Attach_GHS_data.svg";}
    }
    public static string UtilitiesCalculatorSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Calculator.svg";}
    }
    public static string UtilitiesClearRenderAndAnalysisMeshesSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Clear_render_and_analysis_meshes.svg";}
    }
    public static string UtilitiesExportOptionsSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Export_options.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string UtilitiesImportOptionsSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Import_options.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string UtilitiesLayerbookRewindSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Layerbook_rewind.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string UtilitiesOpenHyperlinkSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Open_hyperlink.svg";}
    }
    public static string UtilitiesPackageManagerSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Package_Manager.svg";}
    }
    public static string UtilitiesPurgeUnusedBlockDefinitionsAndLayersSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Purge_unused_block_definitions_and_layers.svg";}
    }
    /// <summary>
    /// The doubled group word in the file name, "Utilities_Utilities", is kept in the property
    /// name.
    /// </summary>
    public static string UtilitiesUtilitiesRPNCalculatorSvg
    {
      get { return "Rhino.UI.Resources.svg.Utilities_Utilities_RPN_calculator.svg";}
    }
    /// <summary>
    /// The "View.svg" stem is obsolete, but "Viewport_Layout.svg" just below is a separate stem and
    /// carries no attribute.
    /// </summary>
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewSvg
    {
      get { return "Rhino.UI.Resources.svg.View.svg";}
    }
    public static string ViewportLayoutSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayout3DefaultViewportsSvg
    {
      // This "3_default_viewports" entry is obsolete, while "3_viewports" below is not, even
      // though the two names differ by only one word.
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_3_default_viewports.svg";}
    }
    public static string ViewportLayout3ViewportsSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_3_viewports.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutCloseCurrentViewportSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Close_current_viewport.svg";}
    }
    /// <summary>
    /// For grid display, the off entry is obsolete and the on entry below is not.
    /// </summary>
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutGridDisplayOffSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Grid_display_off.svg";}
    }
    public static string ViewportLayoutGridDisplayOnSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Grid_display_on.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutMaximizeRestoreViewportSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Maximize_restore_viewport.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutNewFloatingPerspectiveViewportSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_New_floating_perspective_viewport.svg";}
    }
    public static string ViewportLayoutNewFloatingViewportSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_New_floating_viewport.svg";}
    }
    public static string ViewportLayoutNewViewportSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_New_Viewport.svg";}
    }
    public static string ViewportLayoutSetLensLengthSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Set_lens_length.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutSplitViewportHorizontallySvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Split_viewport_horizontally.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutSplitViewportVerticallySvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Split_viewport_vertically.svg";}
    }
    public static string ViewportLayoutSynchronizeViewsSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Synchronize_views.svg";}
    }
    public static string ViewportLayoutToggleFloatingViewportStateSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Toggle_floating_viewport_state.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutToggleViewportTabsSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Toggle_viewport_tabs.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutViewportTabControlsSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Viewport_tab_controls.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewportLayoutVisibilityDisplayClippingPlaneSvg
    {
      get { return "Rhino.UI.Resources.svg.Viewport_Layout_Visibility_Display_Clipping_plane.svg";}
    }
    public static string ViewportLockViewportSvg
    {
      // The string goes straight from "Viewport_" to the joined word "LockViewport", with no
      // "Layout" segment. That is why this property starts with ViewportLock rather than
      // ViewportLayout.
      get { return "Rhino.UI.Resources.svg.Viewport_LockViewport.svg";}
    }
    /// <summary>
    /// For redraw, the off entry carries no attribute and the on entry below is obsolete, which is
    /// the reverse of the grid display pair above.
    /// </summary>
    public static string ViewSetRedrawOffSvg
    {
      get { return "Rhino.UI.Resources.svg.View_Set_redraw_off.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewSetRedrawOnSvg
    {
      get { return "Rhino.UI.Resources.svg.View_Set_redraw_on.svg";}
    }
    public static string ViewTiltViewSvg
    {
      get { return "Rhino.UI.Resources.svg.View_Tilt_view.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewViewportLayoutNewInV6OneViewSvg
    {
      // Mixed tokens such as "New_in_V6" are carried into the name as NewInV6, following the same
      // underscore-dropping rule as every other entry.
      get { return "Rhino.UI.Resources.svg.View_Viewport_Layout_New_in_V6_One_View.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string ViewViewportLayoutToggleLinkedViewsSvg
    {
      get { return "Rhino.UI.Resources.svg.View_Viewport_Layout_Toggle_linked_views.svg";}
    }
    /// <summary>
    /// "Visibility.svg" carries no attribute. Each of the nine other Visibility entries that follow
    /// is obsolete.
    /// </summary>
    public static string VisibilitySvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityDisplayEnableClippingPlaneSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_Display_Enable_clipping_plane.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityInvertSelectionAndHideControlPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_Invert_selection_and_hide_control_points.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityLockNewInV6IsolateLockObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_Lock_New_in_V6_Isolate_lock_objects.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityLockUnlockSelectedObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_Lock_Unlock_selected_objects.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityNewInV6IsolateObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_New_in_V6_Isolate_objects.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityNewInV6UnisolateSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_New_in_V6_Unisolate.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityNewInV6UnisolateLockSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_New_in_V6_UnisolateLock.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityShowHiddenControlPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_Show_hidden_control_points.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string VisibilityShowPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Visibility_Show_points.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string WalkAboutLookaboutSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout _Lookabout.svg";}
    }
    public static string WalkAboutSvg
    {
      // This "WalkAbout.svg" stem carries no attribute, and neither do the elevator entries or the
      // four walk-direction entries after it.
      get { return "Rhino.UI.Resources.svg.WalkAbout.svg";}
    }
    public static string WalkAboutElevatorDownSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Elevator_Down.svg";}
    }
    /// <summary>
    /// The literal uses lowercase "down" plus "_2", while the entry above uses "Elevator_Down". The
    /// trailing "_2" becomes the suffix 2 in the property name, so the two names differ by one
    /// character, but their strings differ in case as well.
    /// </summary>
    public static string WalkAboutElevatorDown2Svg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Elevator_down_2.svg";}
    }
    public static string WalkAboutElevatorUpSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Elevator_up.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string WalkAboutLensLengthPresetsSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Lens_length_presets.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string WalkAboutStepSizeFlyoutSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Step_size_flyout.svg";}
    }
    /// <summary>
    /// The four walk directions (back, forward, left, right) each have their own entry, and none of
    /// them is obsolete.
    /// </summary>
    public static string WalkAboutWalkBackSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Walk_back.svg";}
    }
    public static string WalkAboutWalkForwardSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Walk_forward.svg";}
    }
    public static string WalkAboutWalkLeftSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Walk_left.svg";}
    }
    public static string WalkAboutWalkRightSvg
    {
      get { return "Rhino.UI.Resources.svg.WalkAbout_Walk_right.svg";}
    }
    /// <summary>
    /// In the welding group, the "Welding.svg" stem and both unweld entries are obsolete. The two
    /// weld entries further down are not.
    /// </summary>
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string WeldingSvg
    {
      get { return "Rhino.UI.Resources.svg.Welding.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string WeldingUnweldMeshSvg
    {
      get { return "Rhino.UI.Resources.svg.Welding_Unweld_mesh.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string WeldingUnweldMeshEdgeSvg
    {
      get { return "Rhino.UI.Resources.svg.Welding_Unweld_mesh_edge.svg";}
    }
    public static string WeldingWeldMeshEdgeSvg
    {
      get { return "Rhino.UI.Resources.svg.Welding_Weld_mesh_edge.svg";}
    }
    public static string WeldingWeldMeshVerticesSvg
    {
      get { return "Rhino.UI.Resources.svg.Welding_Weld_mesh_vertices.svg";}
    }
    /// <summary>
    /// This is the worksession stem. It and the reference-model entry below carry no attribute.
    /// </summary>
    public static string WorksessionSvg
    {
      get { return "Rhino.UI.Resources.svg.Worksession.svg";}
    }
    public static string WorksessionLimitReferenceModelSvg
    {
      get { return "Rhino.UI.Resources.svg.Worksession_Limit_reference_model.svg";}
    }
    /// <summary>
    /// Unlike the names above, this property name starts with "Svg_" and keeps that underscore. The
    /// string still uses the same "Rhino.UI.Resources.svg." prefix, followed directly by
    /// "Create_Grid_Macro.svg".
    /// </summary>
    public static string Svg_CreateGridMacroSvg
    {
      get { return "Rhino.UI.Resources.svg.Create_Grid_Macro.svg";}
    }
    /// <summary>
    /// The numbers at the end of these scripting sample names come straight from the file names:
    /// "Scripting_Samples_Macro_122" becomes Svg_ScriptingSamplesMacro122Svg. All three of these
    /// numbered entries are obsolete.
    /// </summary>
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string Svg_ScriptingSamplesMacro122Svg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Macro_122.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string Svg_ScriptingSamplesMacro124Svg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Macro_124.svg";}
    }
    [System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
    public static string Svg_ScriptingSamplesMacro90Svg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Macro_90.svg";}
    }
    /// <summary>
    /// From here on, the folder segment switches from "svg" to "tabs". The property names mark this
    /// with a "Tabs_" prefix and otherwise keep the file name's own casing. For example,
    /// "TabBoxEdit.svg" becomes Tabs_TabBoxEditSvg. None of the Tabs_ entries is marked obsolete.
    /// </summary>
    public static string Tabs_PropMaterialSvg
    {
      get { return "Rhino.UI.Resources.tabs.PropMaterial.svg";}
    }
    public static string Tabs_TabBoxEditSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabBoxEdit.svg";}
    }
    /// <summary>
    /// The lowercase "text" in "TabDocumentUsertext" is kept in both the string and the property
    /// name, so neither can be rebuilt by capitalizing words.
    /// </summary>
    public static string Tabs_TabDocumentUsertextSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabDocumentUsertext.svg";}
    }
    public static string Tabs_TabEnvironmentsSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabEnvironments.svg";}
    }
    public static string Tabs_TabGroundPlaneSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabGroundPlane.svg";}
    }
    public static string Tabs_TabLayerStatesSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabLayerStates.svg";}
    }
    public static string Tabs_TabLayoutsSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabLayouts.svg";}
    }
    public static string Tabs_TabLibrariesSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabLibraries.svg";}
    }
    /// <summary>
    /// The "Ico" ending is part of the file name "TabLightManagerIco.svg" and is kept in the
    /// property name before "Svg".
    /// </summary>
    public static string Tabs_TabLightManagerIcoSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabLightManagerIco.svg";}
    }
    public static string Tabs_TabMacroEditorSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabMacroEditor.svg";}
    }
    public static string Tabs_TabMeshRepairSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabMeshRepair.svg";}
    }
    public static string Tabs_TabMoveUVNSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabMoveUVN.svg";}
    }
    public static string Tabs_TabNamedCPlanesSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabNamedCPlanes.svg";}
    }
    public static string Tabs_TabNamedPositionsSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabNamedPositions.svg";}
    }
    public static string Tabs_TabNamedSelectionsSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabNamedSelections.svg";}
    }
    public static string Tabs_TabPointDeviationSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabPointDeviation.svg";}
    }
    public static string Tabs_TabRenderSettingsSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabRenderSettings.svg";}
    }
    /// <summary>
    /// This is the last entry. A new identifier is added as another property of the same shape.
    /// Marking an existing one with ObsoleteAttribute, instead of deleting it, keeps its string
    /// available to callers while warning anyone who references it.
    /// </summary>
    public static string Tabs_TabSnapshotSvg
    {
      get { return "Rhino.UI.Resources.tabs.TabSnapshot.svg";}
    }
  }
}
