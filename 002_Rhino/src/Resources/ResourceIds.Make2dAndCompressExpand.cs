/*
 * Maps C# property names to fixed resource name strings under Rhino.UI.Resources, mostly .svg
 * files plus one .ico. Every member is a static expression-bodied getter returning a string
 * literal, so there is no state, no initialisation order and no call order to respect, and each
 * call yields the same interned string. Many entries come in groups sharing one file stem: a plain
 * image, a _darkmode variant and an _auto-darkmode variant. Every _auto-darkmode entry carries
 * Obsolete. Because the class is partial, more members of ResourceIds can be declared in other
 * files and belong to the same type.
 */
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// The value is returned verbatim as the resource name. This entry sits directly under
    /// Rhino.UI.Resources with no extra svg segment, like AddSvg, PickIco and the Make2d entries.
    /// So the folder part of a path cannot be read from the Svg suffix of a property name.
    /// </summary>
    public static string RunGraySvg => @"Rhino.UI.Resources.RunGray.svg";
    /// <summary>
    /// Entries prefixed Svg_ resolve under the additional svg segment. The rest of the name is the
    /// file name with underscores and hyphens dropped and each word capitalised, then Svg appended,
    /// so Curve_Boolean.svg becomes Svg_CurveBooleanSvg.
    /// </summary>
    public static string Svg_CurveBooleanSvg => @"Rhino.UI.Resources.svg.Curve_Boolean.svg";
    /// <summary>
    /// Obsolete is given only a message, so any use compiles with a warning rather than an error.
    /// The getter still returns its path at runtime, and nothing in this class checks that the
    /// named resource is still present.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveBooleanAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Curve_Boolean_auto-darkmode.svg";
    /// <summary>
    /// These _darkmode entries are ordinary, unmarked members, while every _auto-darkmode spelling
    /// in the class is obsolete. A few _darkmode entries further down are obsolete as well, so each
    /// attribute has to be read on its own line.
    /// </summary>
    public static string Svg_AutoAlignCPlaneDarkmodeSvg => @"Rhino.UI.Resources.svg.Auto_Align_CPlane_darkmode.svg";
    /// <summary>
    /// The properties are public, so renaming one breaks callers at compile time. Editing only the
    /// string keeps callers compiling but changes which resource they request.
    /// </summary>
    public static string Svg_AutoAlignCPlaneSvg => @"Rhino.UI.Resources.svg.Auto_Align_CPlane.svg";
    /// <summary>
    /// AddSvg has no svg segment in its path, so it and any Svg_-prefixed entry name different
    /// resources even if their file names match.
    /// </summary>
    public static string AddSvg => @"Rhino.UI.Resources.add.svg";
    /// <summary>
    /// This is the only path here that ends in .ico rather than .svg, and the Ico suffix of the
    /// property name matches that extension.
    /// </summary>
    public static string PickIco => @"Rhino.UI.Resources.pick.ico";
    public static string Svg_AddObjectsToBlockSvg => @"Rhino.UI.Resources.svg.AddObjectsToBlock.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AddObjectsToBlockAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.AddObjectsToBlock_auto-darkmode.svg";
    /// <summary>
    /// The stem CopyViewportToDetail is camel-cased in the file name itself, so the property name
    /// simply adds the Svg_ prefix and the Svg suffix around it.
    /// </summary>
    public static string Svg_CopyViewportToDetailSvg => @"Rhino.UI.Resources.svg.CopyViewportToDetail.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CopyViewportToDetailAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.CopyViewportToDetail_auto-darkmode.svg";
    /// <summary>
    /// This entry is obsolete even though its name has no darkmode suffix. The marker is set per
    /// entry and is not tied to the naming pattern.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CopyLayoutSvg => @"Rhino.UI.Resources.svg.Copy_Layout.svg";
    /// <summary>
    /// FilletSrfCrv and the two entries after it follow one rhythm: an unmarked base path, then an
    /// obsolete sibling whose path differs only by _auto-darkmode before .svg.
    /// </summary>
    public static string Svg_FilletSrfCrvSvg => @"Rhino.UI.Resources.svg.FilletSrfCrv.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FilletSrfCrvAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.FilletSrfCrv_auto-darkmode.svg";
    public static string Svg_FilletSrfToRailSvg => @"Rhino.UI.Resources.svg.FilletSrfToRail.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FilletSrfToRailAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.FilletSrfToRail_auto-darkmode.svg";
    public static string Svg_FitCurveToSurfaceSvg => @"Rhino.UI.Resources.svg.FitCurveToSurface.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FitCurveToSurfaceAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.FitCurveToSurface_auto-darkmode.svg";
    /// <summary>
    /// This darkmode entry is declared before its light counterpart Svg_HideInDetailSvg.
    /// Declaration order has no meaning for properties, so lookups go purely by name.
    /// </summary>
    public static string Svg_HideInDetailDarkmodeSvg => @"Rhino.UI.Resources.svg.HideInDetail_darkmode.svg";
    /// <summary>
    /// The file name keeps lower-case words joined by underscores
    /// (Hide_layers_in_detail_darkmode.svg), while the property capitalises each word. The string,
    /// not the name, is what has to match the resource exactly.
    /// </summary>
    public static string Svg_HideLayersInDetailDarkmodeSvg => @"Rhino.UI.Resources.svg.Hide_layers_in_detail_darkmode.svg";
    public static string Svg_PushPullSvg => @"Rhino.UI.Resources.svg.PushPull.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PushPullAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.PushPull_auto-darkmode.svg";
    public static string Svg_SelFacesToBoundarySvg => @"Rhino.UI.Resources.svg.SelFacesToBoundary.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelFacesToBoundaryAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelFacesToBoundary_auto-darkmode.svg";
    public static string Svg_SelMirroredBlocksSvg => @"Rhino.UI.Resources.svg.SelMirroredBlocks.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelMirroredBlocksAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelMirroredBlocks_auto-darkmode.svg";
    /// <summary>
    /// Show_in_detail uses underscores, whereas the related HideInDetail path is camel-cased. The
    /// two paths therefore cannot be produced from one shared template.
    /// </summary>
    public static string Svg_ShowInDetailDarkmodeSvg => @"Rhino.UI.Resources.svg.Show_in_detail_darkmode.svg";
    public static string Svg_SplitRefitSurfaceSvg => @"Rhino.UI.Resources.svg.SplitRefitSurface.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SplitRefitSurfaceAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SplitRefitSurface_auto-darkmode.svg";
    public static string Svg_SubDSpinEdgeSvg => @"Rhino.UI.Resources.svg.SubDSpinEdge.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSpinEdgeAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SubDSpinEdge_auto-darkmode.svg";
    /// <summary>
    /// The four LayerBook entries form plain and darkmode pairs, and none of them is marked
    /// obsolete. LayerBook_Views_darkmode.svg maps to Svg_LayerBookViewsDarkmodeSvg by dropping the
    /// underscores.
    /// </summary>
    public static string Svg_LayerBookViewsDarkmodeSvg => @"Rhino.UI.Resources.svg.LayerBook_Views_darkmode.svg";
    public static string Svg_LayerBookViewsSvg => @"Rhino.UI.Resources.svg.LayerBook_Views.svg";
    public static string Svg_LayerBookPrintDarkmodeSvg => @"Rhino.UI.Resources.svg.LayerBook_Print_darkmode.svg";
    public static string Svg_LayerBookPrintSvg => @"Rhino.UI.Resources.svg.LayerBook_Print.svg";
    public static string Svg_HideInDetailSvg => @"Rhino.UI.Resources.svg.HideInDetail.svg";
    public static string Svg_ShowInDetailSvg => @"Rhino.UI.Resources.svg.Show_in_detail.svg";
    public static string Svg_HideLayersInDetailSvg => @"Rhino.UI.Resources.svg.Hide_layers_in_detail.svg";
    /// <summary>
    /// HighlightObjectLayers appears three times (darkmode, obsolete auto-darkmode and plain), all
    /// sharing one stem and differing only in the suffix before .svg.
    /// </summary>
    public static string Svg_HighlightObjectLayersDarkmodeSvg => @"Rhino.UI.Resources.svg.HighlightObjectLayers_darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HighlightObjectLayersAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.HighlightObjectLayers_auto-darkmode.svg";
    public static string Svg_HighlightObjectLayersSvg => @"Rhino.UI.Resources.svg.HighlightObjectLayers.svg";
    public static string Svg_OneLayerOnDarkmodeSvg => @"Rhino.UI.Resources.svg.One_layer_on_darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_OneLayerOnAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.One_layer_on_auto-darkmode.svg";
    public static string Svg_OneLayerOnSvg => @"Rhino.UI.Resources.svg.One_layer_on.svg";
    /// <summary>
    /// Layer_state_manager has a plain entry and an obsolete auto-darkmode one but no _darkmode
    /// entry, unlike One_layer_on and All_layers_on around it.
    /// </summary>
    public static string Svg_LayerStateManagerSvg => @"Rhino.UI.Resources.svg.Layer_state_manager.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerStateManagerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Layer_state_manager_auto-darkmode.svg";
    public static string Svg_AllLayersOnDarkmodeSvg => @"Rhino.UI.Resources.svg.All_layers_on_darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AllLayersOnAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.All_layers_on_auto-darkmode.svg";
    public static string Svg_AllLayersOnSvg => @"Rhino.UI.Resources.svg.All_layers_on.svg";
    /// <summary>
    /// Both Plane_Corner_to_corner paths, plain and auto-darkmode, are obsolete. A caller
    /// referencing either still compiles, with a warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneCornerToCornerSvg => @"Rhino.UI.Resources.svg.Plane_Corner_to_corner.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneCornerToCornerAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Plane_Corner_to_corner_auto-darkmode.svg";
    /// <summary>
    /// This auto-darkmode variant of Hide_layers_in_detail is declared away from its plain and
    /// darkmode siblings above, which again shows that position does not group entries.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HideLayersInDetailAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Hide_layers_in_detail_auto-darkmode.svg";
    /// <summary>
    /// The cb_ prefix in these four file names is dropped from the property names, so
    /// cb_basic_material.svg becomes Svg_BasicMaterialSvg.
    /// </summary>
    public static string Svg_BasicMaterialSvg => @"Rhino.UI.Resources.svg.cb_basic_material.svg";
    public static string Svg_BasicEnvironmentSvg => @"Rhino.UI.Resources.svg.cb_basic_environment.svg";
    public static string Svg_BitmapTextureSvg => @"Rhino.UI.Resources.svg.cb_bitmap_texture.svg";
    /// <summary>
    /// HDR keeps its capitals in the property but is lower case in the path (cb_hdr_texture.svg
    /// maps to Svg_HDRTextureSvg). The casing of a name is no guide to the casing of its path.
    /// </summary>
    public static string Svg_HDRTextureSvg => @"Rhino.UI.Resources.svg.cb_hdr_texture.svg";
    /// <summary>
    /// All the World X, Y and Z compress entries here, and the matching expand entries below, are
    /// obsolete, base names included. The axis-only Compress_along and Expand_along base entries
    /// for X, Y and Z stay unmarked.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongWorldXSvg => @"Rhino.UI.Resources.svg.Compress_along_World_X.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongWorldXAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Compress_along_World_X_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongWorldYSvg => @"Rhino.UI.Resources.svg.Compress_along_World_Y.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongWorldYAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Compress_along_World_Y_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongWorldZSvg => @"Rhino.UI.Resources.svg.Compress_along_World_Z.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongWorldZAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Compress_along_World_Z_auto-darkmode.svg";
    /// <summary>
    /// Compress_along_X.svg maps to Svg_CompressAlongXSvg. The single-letter axis is capitalised
    /// like any other word, and the lower-case along becomes Along.
    /// </summary>
    public static string Svg_CompressAlongXSvg => @"Rhino.UI.Resources.svg.Compress_along_X.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongXAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Compress_along_X_auto-darkmode.svg";
    public static string Svg_CompressAlongYSvg => @"Rhino.UI.Resources.svg.Compress_along_Y.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongYAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Compress_along_Y_auto-darkmode.svg";
    public static string Svg_CompressAlongZSvg => @"Rhino.UI.Resources.svg.Compress_along_Z.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CompressAlongZAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Compress_along_Z_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongWorldXSvg => @"Rhino.UI.Resources.svg.Expand_along_World_X.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongWorldXAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Expand_along_World_X_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongWorldYSvg => @"Rhino.UI.Resources.svg.Expand_along_World_Y.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongWorldYAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Expand_along_World_Y_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongWorldZSvg => @"Rhino.UI.Resources.svg.Expand_along_World_Z.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongWorldZAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Expand_along_World_Z_auto-darkmode.svg";
    /// <summary>
    /// The expand entries mirror the compress block exactly: the same axes, the same obsolete
    /// pattern and the same path shape with Expand in place of Compress.
    /// </summary>
    public static string Svg_ExpandAlongXSvg => @"Rhino.UI.Resources.svg.Expand_along_X.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongXAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Expand_along_X_auto-darkmode.svg";
    public static string Svg_ExpandAlongYSvg => @"Rhino.UI.Resources.svg.Expand_along_Y.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongYAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Expand_along_Y_auto-darkmode.svg";
    public static string Svg_ExpandAlongZSvg => @"Rhino.UI.Resources.svg.Expand_along_Z.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExpandAlongZAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Expand_along_Z_auto-darkmode.svg";
    /// <summary>
    /// Set_nudge_CPlane is obsolete in both of its forms, while Set_nudge_UVN keeps an unmarked
    /// base entry with only its auto-darkmode sibling marked.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SetNudgeCPlaneSvg => @"Rhino.UI.Resources.svg.Set_nudge_CPlane.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SetNudgeCPlaneAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Set_nudge_CPlane_auto-darkmode.svg";
    public static string Svg_SetNudgeUVNSvg => @"Rhino.UI.Resources.svg.Set_nudge_UVN.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SetNudgeUVNAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Set_nudge_UVN_auto-darkmode.svg";
    /// <summary>
    /// Svg_CancelSvg is the one unmarked member of the Cancel group. Cancel_all and both
    /// auto-darkmode spellings are obsolete.
    /// </summary>
    public static string Svg_CancelSvg => @"Rhino.UI.Resources.svg.Cancel.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CancelAllSvg => @"Rhino.UI.Resources.svg.Cancel_all.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CancelAllAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Cancel_all_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CancelAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Cancel_auto-darkmode.svg";
    /// <summary>
    /// Unlike the _darkmode entries near the top, these two darkmode paths are obsolete, as are the
    /// Apply_Displacement and Apply_Shutlining base paths further down.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ApplyDisplacementDarkmodeSvg => @"Rhino.UI.Resources.svg.Apply_Displacement_darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ApplyShutliningDarkmodeSvg => @"Rhino.UI.Resources.svg.Apply_Shutlining_darkmode.svg";
    public static string Svg_GroundPlaneDarkmodeSvg => @"Rhino.UI.Resources.svg.Ground_plane_darkmode.svg";
    public static string Svg_RenderSettingsDarkmodeSvg => @"Rhino.UI.Resources.svg.Render_settings_darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SaveRenderedImageSvg => @"Rhino.UI.Resources.svg.Save_rendered_image.svg";
    /// <summary>
    /// This member lacks the Svg_ prefix, yet its path includes the svg segment. The prefix alone
    /// therefore does not tell which folder an entry resolves to. Svg_RenderSettingsDarkmodeSvg
    /// above and the obsolete auto-darkmode entry below share its Render_settings stem.
    /// </summary>
    public static string RenderSettingsSvg => @"Rhino.UI.Resources.svg.Render_settings.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RenderSettingsAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Render_settings_auto-darkmode.svg";
    public static string Svg_GroundPlaneSvg => @"Rhino.UI.Resources.svg.Ground_plane.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GroundPlaneAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Ground_plane_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ApplyShutliningSvg => @"Rhino.UI.Resources.svg.Apply_Shutlining.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ApplyShutliningAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Apply_Shutlining_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ApplyDisplacementSvg => @"Rhino.UI.Resources.svg.Apply_Displacement.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ApplyDisplacementAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Apply_Displacement_auto-darkmode.svg";
    /// <summary>
    /// Materials_Panel has only a darkmode spelling in this class, and that entry is obsolete.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MaterialsPanelDarkmodeSvg => @"Rhino.UI.Resources.svg.Materials_Panel_darkmode.svg";
    /// <summary>
    /// SmartTracking_options keeps its internal capital T, so the property becomes
    /// Svg_SmartTrackingOptionsSvg rather than capitalising any further letters.
    /// </summary>
    public static string Svg_SmartTrackingOptionsSvg => @"Rhino.UI.Resources.svg.SmartTracking_options.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SmartTrackingOptionsAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SmartTracking_options_auto-darkmode.svg";
    public static string Svg_SnapSizeSvg => @"Rhino.UI.Resources.svg.Snap_size.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SnapSizeAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Snap_size_auto-darkmode.svg";
    public static string Svg_ToggleProjectToCPlaneSvg => @"Rhino.UI.Resources.svg.Toggle_Project_to_CPlane.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToggleProjectToCPlaneAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.Toggle_Project_to_CPlane_auto-darkmode.svg";
    /// <summary>
    /// The Make2d entries sit directly under Rhino.UI.Resources without the svg segment and have no
    /// darkmode or obsolete variants. Each name capitalises the first letter of every
    /// underscore-separated part of the file name, so make2d_1st_ths.svg becomes Make2d1stThsSvg.
    /// </summary>
    public static string Make2d1stSvg => @"Rhino.UI.Resources.make2d_1st.svg";
    public static string Make2d1stHSvg => @"Rhino.UI.Resources.make2d_1st_h.svg";
    public static string Make2d1stHsSvg => @"Rhino.UI.Resources.make2d_1st_hs.svg";
    public static string Make2d1stSSvg => @"Rhino.UI.Resources.make2d_1st_s.svg";
    public static string Make2d1stTSvg => @"Rhino.UI.Resources.make2d_1st_t.svg";
    public static string Make2d1stThSvg => @"Rhino.UI.Resources.make2d_1st_th.svg";
    public static string Make2d1stThsSvg => @"Rhino.UI.Resources.make2d_1st_ths.svg";
    public static string Make2d1stTsSvg => @"Rhino.UI.Resources.make2d_1st_ts.svg";
    /// <summary>
    /// The 3rd set uses the same suffix letters as the 1st set (h, hs, s, t, th, ths and ts). Only
    /// the 1st or 3rd part of the path tells the two sets apart.
    /// </summary>
    public static string Make2d3rdHSvg => @"Rhino.UI.Resources.make2d_3rd_h.svg";
    public static string Make2d3rdHsSvg => @"Rhino.UI.Resources.make2d_3rd_hs.svg";
    public static string Make2d3rdSSvg => @"Rhino.UI.Resources.make2d_3rd_s.svg";
    public static string Make2d3rdTSvg => @"Rhino.UI.Resources.make2d_3rd_t.svg";
    public static string Make2d3rdThSvg => @"Rhino.UI.Resources.make2d_3rd_th.svg";
    public static string Make2d3rdThsSvg => @"Rhino.UI.Resources.make2d_3rd_ths.svg";
    public static string Make2d3rdTsSvg => @"Rhino.UI.Resources.make2d_3rd_ts.svg";
    /// <summary>
    /// Make2dProjectSvg is the one Make2d entry with neither an ordinal nor a letter suffix,
    /// mapping to make2d_project.svg.
    /// </summary>
    public static string Make2dProjectSvg => @"Rhino.UI.Resources.make2d_project.svg";
    /// <summary>
    /// Every view entry starts with v and then adds letters, so Make2dViewVhtsSvg maps to
    /// make2d_view_vhts.svg. Only the first letter after an underscore is capitalised, never the
    /// letters after it.
    /// </summary>
    public static string Make2dViewVSvg => @"Rhino.UI.Resources.make2d_view_v.svg";
    public static string Make2dViewVhSvg => @"Rhino.UI.Resources.make2d_view_vh.svg";
    public static string Make2dViewVhsSvg => @"Rhino.UI.Resources.make2d_view_vhs.svg";
    public static string Make2dViewVhtSvg => @"Rhino.UI.Resources.make2d_view_vht.svg";
    public static string Make2dViewVhtsSvg => @"Rhino.UI.Resources.make2d_view_vhts.svg";
    public static string Make2dViewVsSvg => @"Rhino.UI.Resources.make2d_view_vs.svg";
    public static string Make2dViewVtSvg => @"Rhino.UI.Resources.make2d_view_vt.svg";
    public static string Make2dViewVtsSvg => @"Rhino.UI.Resources.make2d_view_vts.svg";
    /// <summary>
    /// After the Make2d block the file returns to the Svg_ pattern of an unmarked base entry
    /// followed by its obsolete auto-darkmode sibling. That pattern holds for every remaining pair
    /// through SelectByValue.
    /// </summary>
    public static string Svg_NamedPositionsSvg => @"Rhino.UI.Resources.svg.NamedPositions.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_NamedPositionsAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.NamedPositions_auto-darkmode.svg";
    public static string Svg_SoftMoveSvg => @"Rhino.UI.Resources.svg.SoftMove.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SoftMoveAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SoftMove_auto-darkmode.svg";
    public static string Svg_SoftTransformSvg => @"Rhino.UI.Resources.svg.SoftTransform.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SoftTransformAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SoftTransform_auto-darkmode.svg";
    /// <summary>
    /// The camel-cased stem SubDFaceEdgeVertexToggle is carried over unchanged into the property
    /// name, so the path and the name agree letter for letter apart from the added prefix and
    /// suffix.
    /// </summary>
    public static string Svg_SubDFaceEdgeVertexToggleSvg => @"Rhino.UI.Resources.svg.SubDFaceEdgeVertexToggle.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDFaceEdgeVertexToggleAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SubDFaceEdgeVertexToggle_auto-darkmode.svg";
    public static string Svg_SelectClosedMeshesSvg => @"Rhino.UI.Resources.svg.SelectClosedMeshes.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectClosedMeshesAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectClosedMeshes_auto-darkmode.svg";
    public static string Svg_SelectEdgeLoopSvg => @"Rhino.UI.Resources.svg.SelectEdgeLoop.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectEdgeLoopAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectEdgeLoop_auto-darkmode.svg";
    public static string Svg_SelectFaceLoopSvg => @"Rhino.UI.Resources.svg.SelectFaceLoop.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectFaceLoopAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectFaceLoop_auto-darkmode.svg";
    public static string Svg_SelectOpenMeshesSvg => @"Rhino.UI.Resources.svg.SelectOpenMeshes.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectOpenMeshesAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectOpenMeshes_auto-darkmode.svg";
    /// <summary>
    /// The three history entries (HistorySettings, LockObjectsWithHistory and PurgeHistory) each
    /// have an unmarked base path and an obsolete auto-darkmode path.
    /// </summary>
    public static string Svg_HistorySettingsSvg => @"Rhino.UI.Resources.svg.HistorySettings.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistorySettingsAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.HistorySettings_auto-darkmode.svg";
    public static string Svg_LockObjectsWithHistorySvg => @"Rhino.UI.Resources.svg.LockObjectsWithHistory.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LockObjectsWithHistoryAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.LockObjectsWithHistory_auto-darkmode.svg";
    public static string Svg_PurgeHistorySvg => @"Rhino.UI.Resources.svg.PurgeHistory.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PurgeHistoryAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.PurgeHistory_auto-darkmode.svg";
    /// <summary>
    /// The selection entries from SelectAll to SelectByValue all use camel-cased file stems, so
    /// each property is just Svg_ plus the stem plus Svg.
    /// </summary>
    public static string Svg_SelectAllSvg => @"Rhino.UI.Resources.svg.SelectAll.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectAllAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectAll_auto-darkmode.svg";
    public static string Svg_SelectByAnnotationStyleSvg => @"Rhino.UI.Resources.svg.SelectByAnnotationStyle.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectByAnnotationStyleAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectByAnnotationStyle_auto-darkmode.svg";
    public static string Svg_SelectByBoundaryCurveSvg => @"Rhino.UI.Resources.svg.SelectByBoundaryCurve.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectByBoundaryCurveAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectByBoundaryCurve_auto-darkmode.svg";
    public static string Svg_SelectByKeyValueSvg => @"Rhino.UI.Resources.svg.SelectByKeyValue.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectByKeyValueAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectByKeyValue_auto-darkmode.svg";
    /// <summary>
    /// This is the last pair in this part of ResourceIds. A new entry needs a string that matches
    /// the resource's dotted name exactly, because the value is returned as written and a typo
    /// still compiles.
    /// </summary>
    public static string Svg_SelectByValueSvg => @"Rhino.UI.Resources.svg.SelectByValue.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectByValueAutoDarkmodeSvg => @"Rhino.UI.Resources.svg.SelectByValue_auto-darkmode.svg";
  }
}
