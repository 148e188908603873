/*
 * Maps C# property names to fixed string identifiers for auto-darkmode SVG icon resources. Each
 * value is a dotted path that starts with Rhino.UI.Resources.svg. and ends in the icon's .svg file
 * name. Every member is a static, expression-bodied, get-only property that returns a string
 * literal, so the class keeps no state, needs no initialization, and its members may be read in
 * any order. Because they are properties rather than const fields, callers read the text at run
 * time instead of copying it into their own build. All but two members carry the Obsolete
 * attribute, and only with a message.
 */
namespace Rhino.Resources
{
  using System;

  public static partial class ResourceIds
  {
    /// <summary>
    /// Property names follow the file name: Svg_ comes first, then each word split on underscores
    /// and hyphens, most of them with the first letter raised, then Svg for the extension. Here
    /// Textures_Super_sample_Varies_auto-darkmode.svg splits into Textures, Super, sample, Varies,
    /// auto and darkmode. These join as TexturesSuperSampleVariesAutoDarkmode, giving
    /// Svg_TexturesSuperSampleVariesAutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesSuperSampleVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Super_sample_Varies_auto-darkmode.svg";

    /// <summary>
    /// The attribute is given only its message, so its error flag stays false. Code that reads this
    /// property still compiles, and the message is reported as a warning at each use.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesSwapColorsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Swap_colors_auto-darkmode.svg";

    /// <summary>
    /// Swap_colors_Varies maps to SwapColorsVaries because words keep their order from the file
    /// name. A property name can be turned back into its file stem by putting separators back
    /// between words, but which separator was used and the original letter case are lost.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesSwapColorsVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Swap_colors_Varies_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesTreatAsLinearOnAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Treat_as_linear_on_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturesTreatAsLinearVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Textures_Treat_as_linear_Varies_auto-darkmode.svg";

    /// <summary>
    /// A hyphen inside a word, as in Clamp-2, is dropped like an underscore and the digit stays,
    /// giving Clamp2. The hyphen in the auto-darkmode tag is handled the same way.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClamp2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp-2_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_auto-darkmode.svg";

    /// <summary>
    /// The file name holds darkmode twice, once on its own and once in the auto-darkmode tag. Both
    /// become Darkmode, so the property name reads ClampDarkmode2AutoDarkmode.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampDarkmode2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_darkmode-2_auto-darkmode.svg";

    /// <summary>
    /// Unlike the entries around it, this one has no Obsolete attribute, so reads compile without a
    /// warning. Adding the attribute would turn every existing read into a warning without breaking
    /// the build. Renaming the property would break its callers, while editing only the string
    /// keeps them compiling with a new value.
    /// </summary>
    public static string Svg_TextureClampingClampScaleToClampRange2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range-2_auto-darkmode.svg";

    /// <summary>
    /// Differs from the entry above only by the missing -2 in the file name, so the two property
    /// names differ only by the 2 just before AutoDarkmode. A caller that picks this one by mistake
    /// still compiles, but gets the obsolete warning.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampScaleToClampRangeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampScaleToClampRangeDarkmode2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range_darkmode-2_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampScaleToClampRangeVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range_Varies_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Varies_auto-darkmode.svg";

    /// <summary>
    /// Because these are properties and not const fields, none of them can appear where C# needs a
    /// compile-time constant, such as an attribute argument or a switch case label. Callers must
    /// pass or compare the value at run time.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureColorAdjustmentGrayscaleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Color_adjustment_Grayscale_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureColorAdjustmentGrayscaleVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Color_adjustment_Grayscale_Varies_auto-darkmode.svg";

    /// <summary>
    /// Obsolete does not change the value. Reading this property still returns its full string, so
    /// code that uses it gets the same identifier as before, only with a warning.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureColorAdjustmentInvertAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Color_adjustment_Invert_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureColorAdjustmentInvertVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Color_adjustment_Invert_Varies_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingApplyCylindricalMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Apply_cylindrical_mapping_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingApplyPlanarMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Apply_planar_mapping_auto-darkmode.svg";

    /// <summary>
    /// Case in the file name is not kept: Apply_spherical_Mapping and an all-lowercase spelling
    /// would both yield ApplySphericalMapping. Two files that differ only by letter case would
    /// therefore map to the same property name here.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingApplySphericalMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Apply_spherical_Mapping_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingApplySurfaceUVMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Apply_surface_UV_mapping_auto-darkmode.svg";

    /// <summary>
    /// A file with only the group words and the tag, Texture_Mapping_auto-darkmode.svg, yields the
    /// shortest name in its group, Svg_TextureMappingAutoDarkmodeSvg. The same holds for Tools,
    /// Transform and Viewport_Layout further down.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingDisplayInViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Display_In_Viewport_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingFitToObjectByOriginalMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Fit_to_object_by_original_mapping_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingMappingOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Mapping_off_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingMappingOnAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Mapping_on_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingMatchMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Match_mapping_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingMaterialMappingChannelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Material_Mapping_Channel_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingMaterialScreenAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Material_Screen_auto-darkmode.svg";

    /// <summary>
    /// Words written in capitals in the file name, such as WCS here, keep all their capitals, so
    /// the result is MaterialWCS and not MaterialWcs. The same applies to UV, GIS, GHS and RPN
    /// below.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingMaterialWCSAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Material_WCS_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingMaterialWCSBoxAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Material_WCS_Box_auto-darkmode.svg";

    /// <summary>
    /// In_3D becomes In3D: a word that starts with a digit has no letter to raise and is joined as
    /// written.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingPreviewIn3DAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_In_3D_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingPreviewIn3DVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_In_3D_Varies_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingPreviewLocalMappingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping_auto-darkmode.svg";

    /// <summary>
    /// Preview_local_mapping_new maps to PreviewLocalMappingNew. The lowercase new is raised like
    /// any other word, so new and New in file names look the same in property names; compare
    /// Repeat_New below.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingPreviewLocalMappingNewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping_new_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingPreviewLocalMappingNewVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping_new_Varies_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingPreviewLocalMappingVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping_Varies_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingRemoveMappingChannelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Remove_mapping_channel_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingRepeatAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Repeat_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingRepeatNewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Repeat_New_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingRepeatNewVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Repeat_New_Varies_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingRepeatVariesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Repeat_Varies_auto-darkmode.svg";

    /// <summary>
    /// Long file stems give equally long property names, word for word. Nothing is shortened, so
    /// Set_size_to_aspect_ratio_of_image keeps all seven words.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingSetSizeToAspectRatioOfImageAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Set_size_to_aspect_ratio_of_image_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingSetSizeToBeEqualInAllDirectionsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Set_size_to_be_equal_in_all_directions_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureMappingSetTextureSizeToOneInAllDirectionsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Set_texture_size_to_one_in_all_directions_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TexturePanelWithColorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Panel_with_color_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsDisableBumpMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Disable_bump_map_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsDisableEnvironmentMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Disable_environment_map_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsDisableTextureMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Disable_texture_map_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsDisableTransparencyMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Disable_transparency_map_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsEnableBumpMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Enable_bump_map_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsEnableEnvironmentMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Enable_environment_map_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsEnableTextureMapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Enable_texture_map_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureToolsRefreshAllTexturesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Texture_Tools_Refresh_all_textures_auto-darkmode.svg";

    /// <summary>
    /// Tools_auto-darkmode.svg starts a new group at Svg_ToolsAutoDarkmodeSvg. Each value is a
    /// separate literal, and the Rhino.UI.Resources.svg. prefix is written out in every one, so
    /// changing that prefix means editing each value.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsCommandHistoryAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_Command_history_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsOpenToolbarCollectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_Open_toolbar_collection_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsPlaceGISEarthAnchorPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_Place_GIS_earth_anchor_point_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsPlugInManagerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_Plug_in_manager_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsSaveAnOpenToolbarCollectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_Save_an_open_toolbar_collection_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsSaveCommandHistoryAsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_Save_command_history_as_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ToolsSaveOpenToolbarCollectionsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Tools_Save_open_toolbar_collections_auto-darkmode.svg";

    /// <summary>
    /// Transform_auto-darkmode.svg heads the Transform group. Entries below such as
    /// Transform_Deformation_Tools_Bend keep all four words, giving TransformDeformationToolsBend.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformDeformationToolsBendAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Deformation_Tools_Bend_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformDeformationToolsTaperAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Deformation_Tools_Taper_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformDeformationToolsTwistAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Deformation_Tools_Twist_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformFlowAlongCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Flow_along_curve_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformMirrorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Mirror_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformMirrorOn3PointPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Mirror_on_3_point_plane_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformOrient2PointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Orient_2_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformOrient3PointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Orient_3_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformOrientCurveToEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Orient_curve_to_edge_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformOrientOnSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Orient_on_surface_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformOrientPerpendicularToCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Orient_perpendicular_to_curve_auto-darkmode.svg";

    /// <summary>
    /// CPlane already mixes cases in the file name and is kept unchanged, so Project_to_CPlane
    /// gives ProjectToCPlane.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformProjectToCPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Project_to_CPlane_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformRemapToCPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Remap_to_CPlane_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformSetPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Set_points_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformShearAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Transform_Shear_auto-darkmode.svg";

    /// <summary>
    /// Here the first word is all lowercase and stays so, giving Svg_underline. This breaks the
    /// rule of raising each word's first letter, so this name can't be rebuilt from the file name
    /// by that rule alone.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_underlineAutoDarkmodeSvg => "Rhino.UI.Resources.svg.underline_auto-darkmode.svg";

    /// <summary>
    /// underline_darkmode keeps underline in lowercase but raises darkmode, so the result is
    /// underlineDarkmode.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_underlineDarkmodeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.underline_darkmode_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UndoAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Undo_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UndoClearUndoAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Undo_Clear_undo_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UndoRedoMultipleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Undo_Redo_multiple_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UndoUndoMultipleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Undo_Undo_multiple_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UndoUndoSelectedAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Undo_Undo_selected_auto-darkmode.svg";

    /// <summary>
    /// UngroupAllNested has no separators in its file name, so it passes through unchanged between
    /// Svg_ and AutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UngroupAllNestedAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UngroupAllNested_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesAttachGHSDataAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Attach_GHS_data_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesCalculatorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Calculator_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesClearRenderAndAnalysisMeshesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Clear_render_and_analysis_meshes_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesExportOptionsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Export_options_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesImportOptionsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Import_options_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesLayerbookRewindAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Layerbook_rewind_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesOpenHyperlinkAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Open_hyperlink_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesPackageManagerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Package_Manager_auto-darkmode.svg";

    /// <summary>
    /// Purge_unused_block_definitions_and_layers gives PurgeUnusedBlockDefinitionsAndLayers. The
    /// word and is raised to And like any other lowercase word.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UtilitiesPurgeUnusedBlockDefinitionsAndLayersAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Purge_unused_block_definitions_and_layers_auto-darkmode.svg";

    /// <summary>
    /// This is the second entry without Obsolete, so reads compile silently. The file name repeats
    /// Utilities after the group word, and the property keeps both copies as UtilitiesUtilitiesRPN,
    /// so callers must spell it that way.
    /// </summary>
    public static string Svg_UtilitiesUtilitiesRPNCalculatorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Utilities_Utilities_RPN_calculator_auto-darkmode.svg";

    /// <summary>
    /// UV_Editor joins to UVEditor; UV keeps its capitals, so the group reads UVEditor rather than
    /// UvEditor.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorAddEdgeStraighteningConstraintAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Add_Edge_straightening_constraint_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorAddVertexPinningConstraintAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Add_Vertex_pinning_constraint_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorCaptureToClipboardAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Capture_to_clipboard_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorExportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Export_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorExportBitmapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Export_bitmap_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorPackTextureMeshesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Pack_texture_meshes_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorRemoveConstraintsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Remove_constraints_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorResetZoomAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Reset_zoom_auto-darkmode.svg";

    /// <summary>
    /// Show_Selected_in_UV_Editor shows both rules inside one stem: in becomes In and UV stays as
    /// written, giving ShowSelectedInUVEditor.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorShowSelectedInUVEditorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Show_Selected_in_UV_Editor_auto-darkmode.svg";

    /// <summary>
    /// Viewport_Layout_3_default_viewports keeps the bare 3 as its own word, giving
    /// ViewportLayout3DefaultViewports.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayout3DefaultViewportsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_3_default_viewports_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayout3ViewportsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_3_viewports_auto-darkmode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_auto-darkmode.svg";

    /// <summary>
    /// This is the last member of this declaration. As with the rest, deleting a property here
    /// breaks any code that still names it, even though the Obsolete warning already points callers
    /// away from it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutCloseCurrentViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Close_current_viewport_auto-darkmode.svg";
  }
}
