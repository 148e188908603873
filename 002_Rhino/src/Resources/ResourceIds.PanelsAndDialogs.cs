/*
 * Gives named, read-only access to embedded resource name strings for icons and images used by
 * panels, dialogs and controls. Each member is a static get-only property whose expression body
 * returns one fixed string literal. There are no fields, no shared state and no required call
 * order. Because the class is static and partial, any other part declared in the same assembly and
 * namespace adds to the same member list, and a property name repeated in any part is a compile
 * error. The regions only group members in the editor and have no effect on the compiled class.
 */
namespace Rhino.Resources
{

  /// <summary>
  /// Contains a list of embedded resource IDs.
  /// </summary>
  public static partial class ResourceIds
  {
    #region UI.Controls.Lights
    /// <summary>
    /// The expression body defines a getter with no backing field. Each call evaluates the literal
    /// again, and C# interns string literals, so every call returns the same string instance. The
    /// property name is built from the resource string: the "Rhino.UI.Resources.svg." prefix
    /// becomes "Svg_", each underscore-separated part is capitalized and joined, and ".svg" becomes
    /// the "Svg" suffix.
    /// </summary>
    public static string Svg_LightsPanelLightSelectionToViewportSvg => "Rhino.UI.Resources.svg.Lights_Panel_Light_selection_to_viewport.svg";
    public static string Svg_LightsPanelFalloffConstantSvg => "Rhino.UI.Resources.svg.Lights_Panel_Falloff_Constant.svg";
    /// <summary>
    /// The string is returned exactly as written, including the lowercase "panel" where the
    /// neighbouring entries have "Panel". Any ordinal comparison against a resource name treats
    /// these spellings as different keys, so the casing is part of the value and is not cosmetic.
    /// </summary>
    public static string Svg_LightsPanelSkylightOffBlueSvg => "Rhino.UI.Resources.svg.Lights_panel_skylight_off_blue.svg";
    public static string Svg_LightsPanelShowGroupsSvg => "Rhino.UI.Resources.svg.Lights_Panel_Show_groups.svg";
    public static string Svg_LightsPanelSunOffBlueSvg => "Rhino.UI.Resources.svg.Lights_panel_sun_off_blue.svg";
    #endregion

    #region UI.Controls.Panels
    /// <summary>
    /// Strings carry their folder segment ("svg." here, none for the Layer entries below). Two
    /// files with the same name in different folders therefore get distinct strings. The property
    /// name marks the segment with a "Svg_" or "Tabs_" prefix, or with nothing when the segment is
    /// absent.
    /// </summary>
    public static string Svg_ShrinkWrapSvg => "Rhino.UI.Resources.svg.ShrinkWrap.svg";
    public static string LayerLockSvg => "Rhino.UI.Resources.LayerLock.svg";
    public static string LayerLockPersistSvg => "Rhino.UI.Resources.LayerLockPersist.svg";
    public static string LayerOffSvg => "Rhino.UI.Resources.LayerOff.svg";
    /// <summary>
    /// System.Obsolete with only a message makes each use of this property a compiler warning
    /// (CS0618), not an error. The getter still returns its string. Callers keep compiling, but
    /// they are flagged wherever they reference it.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerOffGlobalSvg => "Rhino.UI.Resources.LayerOffGlobal.svg";
    public static string LayerOffPersistSvg => "Rhino.UI.Resources.LayerOffPersist.svg";
    public static string LayerOnSvg => "Rhino.UI.Resources.LayerOn.svg";
    public static string LayerUnlockSvg => "Rhino.UI.Resources.LayerUnlock.svg";
    /// <summary>
    /// The "tabs." segment maps to the "Tabs_" prefix on the property name. The file part,
    /// TabObjectSnap, is kept as written with no underscores to drop.
    /// </summary>
    public static string Tabs_TabObjectSnapSvg => "Rhino.UI.Resources.tabs.TabObjectSnap.svg";
    #endregion

    #region UI.Controls
    /// <summary>
    /// Each icon appears both plain and with a "Gray" suffix as a separate property. Nothing in
    /// this class picks between the two, so the caller decides which variant to request.
    /// </summary>
    public static string BackSvg => "Rhino.UI.Resources.Back.svg";
    public static string BackGraySvg => "Rhino.UI.Resources.BackGray.svg";
    public static string ForwardSvg => "Rhino.UI.Resources.Forward.svg";
    public static string ForwardGraySvg => "Rhino.UI.Resources.ForwardGray.svg";
    public static string HomeSvg => "Rhino.UI.Resources.Home.svg";
    public static string HomeGraySvg => "Rhino.UI.Resources.HomeGray.svg";
    public static string RefreshSvg => "Rhino.UI.Resources.Refresh.svg";
    public static string RefreshGraySvg => "Rhino.UI.Resources.RefreshGray.svg";
    #endregion

    #region Controls.EditTable
    /// <summary>
    /// The texture entries come in base and "Varies" pairs, which are listed out of order. The
    /// order of properties carries no meaning, because each one is independent and no member refers
    /// to another.
    /// </summary>
    public static string Svg_TexturesMirrorAlternateTilesSvg => "Rhino.UI.Resources.svg.Textures_Mirror_alternate_tiles.svg";
    public static string Svg_TexturesEnableFilteringSvg => "Rhino.UI.Resources.svg.Textures_Enable_Filtering.svg";
    public static string Svg_TexturesTreatAsLinearOnSvg => "Rhino.UI.Resources.svg.Textures_Treat_as_linear_on.svg";
    public static string Svg_TexturesTreatAsLinearVariesSvg => "Rhino.UI.Resources.svg.Textures_Treat_as_linear_Varies.svg";
    public static string Svg_TexturesEnableFilteringVariesSvg => "Rhino.UI.Resources.svg.Textures_Enable_Filtering_Varies.svg";
    public static string Svg_TexturesMirrorAlternateTilesVariesSvg => "Rhino.UI.Resources.svg.Textures_Mirror_alternate_tiles_Varies.svg";
    public static string Svg_TexturesSwapColorsVariesSvg => "Rhino.UI.Resources.svg.Textures_Swap_colors_Varies.svg";
    public static string Svg_TexturesSuperSampleSvg => "Rhino.UI.Resources.svg.Textures_Super_sample.svg";
    public static string Svg_TexturesSuperSampleVariesSvg => "Rhino.UI.Resources.svg.Textures_Super_sample_Varies.svg";
    public static string Svg_TexturesSwapColorsSvg => "Rhino.UI.Resources.svg.Textures_Swap_colors.svg";
    #endregion

    #region UI.Dialogs
    public static string Svg_BlockManagerMakeUniqueSvg => "Rhino.UI.Resources.svg.BlockManager_make_unique.svg";
    /// <summary>
    /// "EmbeddedandLinked" keeps the file name's casing as a single part. Because that segment has
    /// no underscore, "and" stays lowercase in the property name.
    /// </summary>
    public static string Svg_BlockManagerEmbeddedandLinkedBlockSvg => "Rhino.UI.Resources.svg.BlockManager_EmbeddedandLinked_Block.svg";
    public static string Svg_BlockManagerEmbeddedBlockSvg => "Rhino.UI.Resources.svg.BlockManager_Embedded_Block.svg";
    public static string Svg_BlockManagerLinkedBlockSvg => "Rhino.UI.Resources.svg.BlockManager_Linked_Block.svg";
    /// <summary>
    /// Obsolete members sit among live ones in the same region. The attribute applies only to the
    /// single property that follows it, and not to the region or to later members.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerBlockInstanceOldSvg => "Rhino.UI.Resources.svg.ObjectManager_BlockInstanceOld.svg";
    public static string Svg_BlockManagerMakeUniqueGraySvg => "Rhino.UI.Resources.svg.BlockManager_make_unique_gray.svg";
    public static string Svg_BlockManagerBlockInstancesDarkmodeSvg => "Rhino.UI.Resources.svg.BlockManager_Block_Instances_darkmode.svg";
    public static string Svg_BlockManagerAddObjectsToBlockGraySvg => "Rhino.UI.Resources.svg.BlockManager_add_objects_to_block_gray.svg";
    public static string Svg_ConvertToSingleSpansSvg => "Rhino.UI.Resources.svg.ConvertToSingleSpans.svg";
    public static string Svg_GeometryFixMain1JoinCopySvg => "Rhino.UI.Resources.svg.Geometry_Fix_Main1_Join_Copy.svg";
    public static string Svg_LayoutCopyDetailToViewportSvg => "Rhino.UI.Resources.svg.Layout_CopyDetailToViewport.svg";
    public static string Svg_MaterialPanelUseAlphaChannelVariesSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_alpha_channel_Varies.svg";
    public static string Svg_MaterialPanelSelfIlluminationSvg => "Rhino.UI.Resources.svg.Material_Panel_Self_illumination.svg";
    public static string Svg_MaterialPanelUseColorMaskSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_color_mask.svg";
    public static string Svg_MaterialPanelSelfIlluminationVariesSvg => "Rhino.UI.Resources.svg.Material_Panel_Self_illumination_Varies.svg";
    public static string Svg_MaterialPanelGrayscaleSvg => "Rhino.UI.Resources.svg.Material_Panel_Grayscale.svg";
    public static string Svg_MaterialPanelUseAlphaChannelSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_alpha_channel.svg";
    public static string Svg_MaterialPanelUseColorMaskVariesSvg => "Rhino.UI.Resources.svg.Material_Panel_Use_color_mask_Varies.svg";
    public static string Svg_MaterialPanelGrayscaleVariesSvg => "Rhino.UI.Resources.svg.Material_Panel_Grayscale_Varies.svg";
    /// <summary>
    /// Worked derivation: "SectionTools_stMake2D.svg" splits into "SectionTools" and "stMake2D".
    /// Capitalizing each part gives "SectionToolsStMake2D", and adding the "Svg_" prefix and "Svg"
    /// suffix yields Svg_SectionToolsStMake2DSvg. The same rule produces the rest of this group.
    /// </summary>
    public static string Svg_SectionToolsRunscriptSvg => "Rhino.UI.Resources.svg.SectionTools_Runscript.svg";
    public static string Svg_SectionToolsStClearSectionViewsSvg => "Rhino.UI.Resources.svg.SectionTools_stClearSectionViews.svg";
    public static string Svg_SectionToolsStCreateSvg => "Rhino.UI.Resources.svg.SectionTools_stCreate.svg";
    public static string Svg_SectionToolsStDeleteSectionsSvg => "Rhino.UI.Resources.svg.SectionTools_stDeleteSections.svg";
    public static string Svg_SectionToolsStEdit2DLayoutSvg => "Rhino.UI.Resources.svg.SectionTools_stEdit2DLayout.svg";
    public static string Svg_SectionToolsStEditSectionsSvg => "Rhino.UI.Resources.svg.SectionTools_stEditSections.svg";
    public static string Svg_SectionToolsStEditSectionsHintSvg => "Rhino.UI.Resources.svg.SectionTools_stEditSectionsHint.svg";
    /// <summary>
    /// This property is obsolete while its siblings in this group stay live. Renaming or removing
    /// the live ones would break callers at compile time rather than producing a warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SectionToolsStEditSectionsObjectsSvg => "Rhino.UI.Resources.svg.SectionTools_stEditSectionsObjects.svg";
    public static string Svg_SectionToolsStExtractSectionsSvg => "Rhino.UI.Resources.svg.SectionTools_stExtractSections.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SectionToolsStLayoutSvg => "Rhino.UI.Resources.svg.SectionTools_stLayout.svg";
    public static string Svg_SectionToolsStLockSectionsSvg => "Rhino.UI.Resources.svg.SectionTools_stLockSections.svg";
    public static string Svg_SectionToolsStMake2DSvg => "Rhino.UI.Resources.svg.SectionTools_stMake2D.svg";
    public static string Svg_SectionToolsStMoveSectionsSvg => "Rhino.UI.Resources.svg.SectionTools_stMoveSections.svg";
    public static string Svg_SectionToolsStReportSvg => "Rhino.UI.Resources.svg.SectionTools_stReport.svg";
    public static string Svg_SectionToolsStRotateSectionsSvg => "Rhino.UI.Resources.svg.SectionTools_stRotateSections.svg";
    public static string Svg_SectionToolsStSaveToNamedCPlanesSvg => "Rhino.UI.Resources.svg.SectionTools_stSaveToNamedCPlanes.svg";
    public static string Svg_SectionToolsStViewSectionsSvg => "Rhino.UI.Resources.svg.SectionTools_stViewSections.svg";
    /// <summary>
    /// These strings have no "svg." folder segment even though the property names end in "Svg".
    /// That suffix comes from the file extension, not from the folder.
    /// </summary>
    public static string StatusBarGridSnapSvg => "Rhino.UI.Resources.Status_Bar_Grid_snap.svg";
    public static string StatusBarObjectSnapSvg => "Rhino.UI.Resources.Status_Bar_Object_snap.svg";
    public static string StatusBarOrthoSvg => "Rhino.UI.Resources.Status_Bar_Ortho.svg";
    public static string StatusBarPlanarSvg => "Rhino.UI.Resources.Status_Bar_Planar.svg";
    public static string StatusBarRecordHistorySvg => "Rhino.UI.Resources.Status_Bar_Record_history.svg";
    public static string StatusBarSelectionFilterSvg => "Rhino.UI.Resources.Status_Bar_Selection_filter.svg";
    public static string StatusBarSmartTrackSvg => "Rhino.UI.Resources.Status_Bar_Smart_track.svg";
    #endregion

    #region UI.Panels
    /// <summary>
    /// All four Select_Dimensions entries are marked obsolete, so any reference to them compiles
    /// with a warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectDimensionsSelDimAngularSvg => "Rhino.UI.Resources.svg.Select_Dimensions_SelDimAngular.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectDimensionsSelDimCentermarkSvg => "Rhino.UI.Resources.svg.Select_Dimensions_SelDimCentermark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectDimensionsSelDimLinearSvg => "Rhino.UI.Resources.svg.Select_Dimensions_SelDimLinear.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectDimensionsSelDimOrdinateSvg => "Rhino.UI.Resources.svg.Select_Dimensions_SelDimOrdinate.svg";
    public static string Svg_TexturePanelWithColorSvg => "Rhino.UI.Resources.svg.Texture_Panel_with_color.svg";
    /// <summary>
    /// The property name and the string share the same spelling of the first segment. A reference
    /// must use the identifier exactly as declared here.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DimenssionExtractLineTypeSegmentsSvg => "Rhino.UI.Resources.svg.Dimenssion_ExtractLineTypeSegments.svg";
    public static string Svg_SelectSelClippingPlaneInViewportSvg => "Rhino.UI.Resources.svg.Select_SelClippingPlaneInViewport.svg";
    /// <summary>
    /// The "_dark" part of the file name becomes "Dark" in the property name, following the same
    /// capitalize-and-join rule.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectSelClippingPlaneInViewportDarkSvg => "Rhino.UI.Resources.svg.Select_SelClippingPlaneInViewport_dark.svg";
    public static string Svg_MaterialPanelAlphaTransparencySvg => "Rhino.UI.Resources.svg.Material_Panel_Alpha_transparency.svg";
    public static string Svg_MaterialPanelFresnelReflectivitySvg => "Rhino.UI.Resources.svg.Material_Panel_Fresnel_reflectivity.svg";
    #endregion

    #region UI.RhinoUITestCommand
    /// <summary>
    /// PNG entries follow the same naming rule, with ".png" turned into the "Png" suffix. Every
    /// entry in this region lives at the root resource path, with no folder segment.
    /// </summary>
    public static string AddMenuPng => "Rhino.UI.Resources.add_menu.png";
    public static string AddTopMenuPng => "Rhino.UI.Resources.add_top_menu.png";
    public static string MenuAddSubPng => "Rhino.UI.Resources.menu_add_sub.png";
    public static string MenuPropertiesPng => "Rhino.UI.Resources.menu_properties.png";
    public static string MenuSeparatorPng => "Rhino.UI.Resources.menu_separator.png";
    #endregion

    #region UI
    public static string FilterMenuGraySvg => "Rhino.UI.Resources.FilterMenuGray.svg";
    /// <summary>
    /// The name is kept as "CPlusPlus" rather than using symbols, because "+" is not allowed in a
    /// C# identifier. The string holds the same text, so the two match.
    /// </summary>
    public static string CPlusPlusPng => "Rhino.UI.Resources.CPlusPlus.png";
    public static string CSharpPng => "Rhino.UI.Resources.CSharp.png";

    #endregion

    #region UI.Panels.Block
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskBlockInfoSvg => "Rhino.UI.Resources.svg.BlockManager_task_block_info.svg";
    public static string Svg_BlockManagerTaskDeleteSvg => "Rhino.UI.Resources.svg.BlockManager_task_delete.svg";
    public static string Svg_BlockManagerTaskDuplicateSvg => "Rhino.UI.Resources.svg.BlockManager_task_duplicate.svg";
    public static string Svg_BlockManagerTaskInsertSvg => "Rhino.UI.Resources.svg.BlockManager_task_insert.svg";
    public static string Svg_BlockManagerTaskRenameSvg => "Rhino.UI.Resources.svg.BlockManager_task_rename.svg";
    public static string Svg_BlockManagerTaskSaveSvg => "Rhino.UI.Resources.svg.BlockManager_task_save.svg";
    public static string Svg_BlockManagerTaskSelectInstancesSvg => "Rhino.UI.Resources.svg.BlockManager_task_select_instances.svg";
    #endregion

    #region UI.Panels.Rendering.Presets.Industrial_Design
    /// <summary>
    /// Each of these rendering-preset regions holds a single member. The region label is free text,
    /// and it can contain dots and spaces without any effect on the build.
    /// </summary>
    public static string Svg_RenderPresetsIndustrialDesignIDSvg => "Rhino.UI.Resources.svg.Render_Presets_Industrial_Design_ID.svg";
    #endregion

    #region UI.Panels.Rendering.Presets.Jewelry
    public static string Svg_RenderPresetsJewelrySvg => "Rhino.UI.Resources.svg.Render_Presets_Jewelry.svg";
    #endregion

    #region UI.Panels.Rendering.Presets.Automotive
    public static string Svg_RenderPresetsAutomotiveSvg => "Rhino.UI.Resources.svg.Render_Presets_Automotive.svg";
    #endregion

    #region UI.Panels
    /// <summary>
    /// Region labels such as UI.Panels appear more than once in this class. Regions may repeat, and
    /// a repeated label does not merge or check the members under it.
    /// </summary>
    public static string Svg_BlockManagerUpdateSvg => "Rhino.UI.Resources.svg.BlockManager_Update.svg";
    public static string Svg_BlockManagerUpdateGraySvg => "Rhino.UI.Resources.svg.BlockManager_Update_gray.svg";
    public static string Svg_BlockDefinitionPropertiesPopOutSvg => "Rhino.UI.Resources.svg.Block_definition_properties_pop_out.svg";
    /// <summary>
    /// This name repeats "EllipseSvg" while the string is just the lowercase "ellipse.svg". The
    /// identifier and the file name do not follow the derivation used elsewhere, so the value must
    /// be read from the string, not inferred from the name.
    /// </summary>
    public static string EllipseSvgEllipseSvg => "Rhino.UI.Resources.ellipse.svg";
    public static string LineSvg => "Rhino.UI.Resources.line.svg";
    /// <summary>
    /// The hyphen in "paint-bucket" is not valid in a C# identifier, so the name drops it and
    /// capitalizes the word that follows it. The string keeps the hyphen, because the value must
    /// match the file name as written.
    /// </summary>
    public static string PaintBucketSvg => "Rhino.UI.Resources.paint-bucket.svg";
    public static string PencilSvg => "Rhino.UI.Resources.pencil.svg";
    public static string RectangleSvgRectangleSvg => "Rhino.UI.Resources.rectangle.svg";
    #endregion

    #region UI.Dialogs.Texture
    public static string Svg_MaterialPanelAddTextureSvg => "Rhino.UI.Resources.svg.Material_Panel_Add_texture.svg";
    public static string Svg_MaterialPanelAddMaterialSvg => "Rhino.UI.Resources.svg.Material_Panel_Add_material.svg";
    public static string Svg_MaterialPanelAddEnvironmentSvg => "Rhino.UI.Resources.svg.Material_Panel_Add_environment.svg";
    #endregion

    #region UI.Panels.SnapShots
    /// <summary>
    /// The lowercase first letter of "snapshots" is kept after the "Svg_" prefix. The capitalize
    /// rule here applies only after underscores inside the file name, not to the first part.
    /// </summary>
    public static string Svg_snapshotsRestorePartialSvg => "Rhino.UI.Resources.svg.snapshots_restore_partial.svg";
    #endregion

    #region UI.TreeView
    /// <summary>
    /// The same lowercase-first pattern applies to "named_item_up", which gives Svg_namedItemUpSvg.
    /// The later named_item_add entries follow the same rule.
    /// </summary>
    public static string Svg_namedItemUpSvg => "Rhino.UI.Resources.svg.named_item_up.svg";
    #endregion

    #region UI.Panels.Rendering.Presets.Industrial_Design.Industrial Design Colorful
    public static string Svg_RenderPresetsIndustrialDesignIDColorfulSvg => "Rhino.UI.Resources.svg.Render_Presets_Industrial_Design_ID_Colorful.svg";
    #endregion

    #region UI.Controls.Button
    /// <summary>
    /// The three per-viewport states (Off, On, Persist) are separate properties, each returning its
    /// own file name. Nothing ties them together, so a caller that cycles through the states
    /// selects each property explicitly.
    /// </summary>
    public static string LayerPerViewportOffSvg => "Rhino.UI.Resources.LayerPerViewportOff.svg";
    public static string LayerPerViewportOnSvg => "Rhino.UI.Resources.LayerPerViewportOn.svg";
    public static string LayerPerViewportPersistSvg => "Rhino.UI.Resources.LayerPerViewportPersist.svg";
    #endregion

    #region UI.Dialogs.Texture
    /// <summary>
    /// This is the second UI.Dialogs.Texture region. Its four entries are again base and "Varies"
    /// pairs, and "New" is capitalized differently in the two file names ("new" and "New") and kept
    /// that way in each string.
    /// </summary>
    public static string Svg_TextureMappingPreviewLocalMappingNewSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping_new.svg";
    public static string Svg_TextureMappingRepeatNewSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Repeat_New.svg";
    public static string Svg_TextureMappingPreviewLocalMappingNewVariesSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping_new_Varies.svg";
    public static string Svg_TextureMappingRepeatNewVariesSvg => "Rhino.UI.Resources.svg.Texture_Mapping_Repeat_New_Varies.svg";
    #endregion

    #region UI.Panels
    /// <summary>
    /// "SVG_Editor" loses its underscore in the identifier, which gives the "SVGEditor" prefix. The
    /// string keeps the underscore and the uppercase "SVG" exactly as in the file name.
    /// </summary>
    public static string SVGEditorEllipseSvg => "Rhino.UI.Resources.SVG_Editor_Ellipse.svg";
    public static string SVGEditorEyeDropperSvg => "Rhino.UI.Resources.SVG_Editor_EyeDropper.svg";
    public static string SVGEditorLineSvg => "Rhino.UI.Resources.SVG_Editor_Line.svg";
    public static string SVGEditorPencilSvg => "Rhino.UI.Resources.SVG_Editor_Pencil.svg";
    public static string SVGEditorRectangleSvg => "Rhino.UI.Resources.SVG_Editor_Rectangle.svg";
    public static string SVGEditorRedoSvg => "Rhino.UI.Resources.SVG_Editor_Redo.svg";
    public static string SVGEditorUndoSvg => "Rhino.UI.Resources.SVG_Editor_Undo.svg";
    public static string Tabs_LeftSidebarSvg => "Rhino.UI.Resources.tabs.LeftSidebar.svg";
    public static string Tabs_RightSidebarSvg => "Rhino.UI.Resources.tabs.RightSidebar.svg";
    #endregion

    #region UI.Panels.Rendering.Presets.Hard Surface
    public static string Svg_RenderPresetsRuralSvg => "Rhino.UI.Resources.svg.Render_Presets_Rural.svg";
    public static string Svg_RenderPresetsUrbanSvg => "Rhino.UI.Resources.svg.Render_Presets_Urban.svg";
    #endregion

    #region UI.Panels.Rendering.Presets.Environmental
    public static string Svg_RenderPresetsSunsetSvg => "Rhino.UI.Resources.svg.Render_Presets_Sunset.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ca142d2eB1b6434b96b04eaac7e346acDarkSvg => "Rhino.UI.Resources.svg.ca142d2e-b1b6-434b-96b0-4eaac7e346ac_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_06360c6970484f29Be12752b2b3d72cbDarkSvg => "Rhino.UI.Resources.svg.06360c69-7048-4f29-be12-752b2b3d72cb_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_6e6045ca69d94f12Bc6fEf510ed721b9DarkSvg => "Rhino.UI.Resources.svg.6e6045ca-69d9-4f12-bc6f-ef510ed721b9_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_e7368a196e0440d582a83266930e8cc4DarkSvg => "Rhino.UI.Resources.svg.e7368a19-6e04-40d5-82a8-3266930e8cc4_dark.svg";
    /// <summary>
    /// The two named_item_add_hot entries are live, unlike the obsolete entries around them. Each
    /// one returns a distinct string, one with and one without the "_darkmode" part.
    /// </summary>
    public static string Svg_namedItemAddHotDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_add_hot_darkmode.svg";
    public static string Svg_namedItemAddHotSvg => "Rhino.UI.Resources.svg.named_item_add_hot.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ce8e20f2D38a4c89Afc8412931bb46a9DarkSvg => "Rhino.UI.Resources.svg.ce8e20f2-d38a-4c89-afc8-412931bb46a9_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3f33af61Df32483c917d0218d278a361DarkSvg => "Rhino.UI.Resources.svg.3f33af61-df32-483c-917d-0218d278a361_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_52e4c70f81604954B5d2998950d8e08bDarkSvg => "Rhino.UI.Resources.svg.52e4c70f-8160-4954-b5d2-998950d8e08b_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_1393bc195b124187Bb9a7ab18cba9540DarkSvg => "Rhino.UI.Resources.svg.1393bc19-5b12-4187-bb9a-7ab18cba9540_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_8d41fcf87e0d4836Ad7eE30a0bbbeed5DarkSvg => "Rhino.UI.Resources.svg.8d41fcf8-7e0d-4836-ad7e-e30a0bbbeed5_dark.svg";
    #endregion

    #region UI.Dialogs.Block
    /// <summary>
    /// Every entry in this block-dialog region is obsolete, and they come in plain and "_dark"
    /// pairs. Each reference compiles with a warning but still gets its string.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ccb8282f83a24f54AfccFf92fb92dfbaSvg => "Rhino.UI.Resources.svg.ccb8282f-83a2-4f54-afcc-ff92fb92dfba.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ccb8282f83a24f54AfccFf92fb92dfbaDarkSvg => "Rhino.UI.Resources.svg.ccb8282f-83a2-4f54-afcc-ff92fb92dfba_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_d8096f35E6b245dcAcaa06f945a9668eDarkSvg => "Rhino.UI.Resources.svg.d8096f35-e6b2-45dc-acaa-06f945a9668e_dark.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_23ffffa84e7942baA33a401e4d2ab4a3Svg => "Rhino.UI.Resources.svg.23ffffa8-4e79-42ba-a33a-401e4d2ab4a3.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_23ffffa84e7942baA33a401e4d2ab4a3DarkSvg => "Rhino.UI.Resources.svg.23ffffa8-4e79-42ba-a33a-401e4d2ab4a3_dark.svg";
    #endregion

    #region UI.Dialogs.SunDialog
    public static string Svg_SunDialogHereSvg => "Rhino.UI.Resources.svg.Sun_Dialog_Here.svg";
    #endregion

    #region UI.Dialogs.UV.Editor
    /// <summary>
    /// The UV editor entries all live under the "svg." segment. Multi-word file parts such as
    /// "Show_Selected_in_UV_Editor" collapse into a single capitalized run in the property name.
    /// </summary>
    public static string Svg_UVEditorShowSelectedInUVEditorSvg => "Rhino.UI.Resources.svg.UV_Editor_Show_Selected_in_UV_Editor.svg";
    public static string Svg_UVEditorExportBitmapSvg => "Rhino.UI.Resources.svg.UV_Editor_Export_bitmap.svg";
    public static string Svg_UVEditorRemoveConstraintsSvg => "Rhino.UI.Resources.svg.UV_Editor_Remove_constraints.svg";
    public static string Svg_UVEditorAddEdgeStraighteningConstraintSvg => "Rhino.UI.Resources.svg.UV_Editor_Add_Edge_straightening_constraint.svg";
    public static string Svg_UVEditorExportSvg => "Rhino.UI.Resources.svg.UV_Editor_Export.svg";
    public static string Svg_UVEditorPackTextureMeshesSvg => "Rhino.UI.Resources.svg.UV_Editor_Pack_texture_meshes.svg";
    public static string Svg_UVEditorAddVertexPinningConstraintSvg => "Rhino.UI.Resources.svg.UV_Editor_Add_Vertex_pinning_constraint.svg";
    public static string Svg_UVEditorResetZoomSvg => "Rhino.UI.Resources.svg.UV_Editor_Reset_zoom.svg";
    public static string Svg_UVEditorCaptureToClipboardSvg => "Rhino.UI.Resources.svg.UV_Editor_Capture_to_clipboard.svg";
    #endregion

    #region UI.Panels.SectionTools
    /// <summary>
    /// This is the only entry with an ".ico" extension, which becomes the "Ico" suffix. The string
    /// has no folder segment.
    /// </summary>
    public static string PropSectionToolsIco => "Rhino.UI.Resources.prop_section_tools.ico";
    #endregion

    #region UI.Controls.DetailViewPanel
    /// <summary>
    /// The Off and On variants are separate properties, and the caller chooses which one to use.
    /// </summary>
    public static string NewDetailOffSvg => "Rhino.UI.Resources.NewDetailOff.svg";
    public static string NewDetailOnSvg => "Rhino.UI.Resources.NewDetailOn.svg";
    #endregion

    #region OBSOLETE
    /// <summary>
    /// Everything in this region is obsolete. The "_auto-darkmode" part loses both its underscore
    /// and its hyphen, so it becomes "AutoDarkmode" in the property names, while each string keeps
    /// the original punctuation.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BackGrayAutoDarkmodeSvg => "Rhino.UI.Resources.BackGray_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BackAutoDarkmodeSvg => "Rhino.UI.Resources.Back_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CheckAutoDarkmodeSvg => "Rhino.UI.Resources.Check_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string DeleteGrayAutoDarkmodeSvg => "Rhino.UI.Resources.DeleteGray_auto-darkmode.svg";
    /// <summary>
    /// The file name starts with a lowercase "deleteX", and the property name capitalizes it to
    /// DeleteXAutoDarkmodeSvg. That property name differs from DeleteAutoDarkmodeSvg by one letter,
    /// so the two are easy to confuse.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string DeleteXAutoDarkmodeSvg => "Rhino.UI.Resources.deleteX_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string DeleteAutoDarkmodeSvg => "Rhino.UI.Resources.Delete_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string DocumentGrayAutoDarkmodeSvg => "Rhino.UI.Resources.DocumentGray_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string DocumentsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.DocumentsGray_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string DocumentsAutoDarkmodeSvg => "Rhino.UI.Resources.Documents_auto-darkmode.svg";
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string DocumentAutoDarkmodeSvg => "Rhino.UI.Resources.Document_auto-darkmode.svg";
    #endregion
  }
}
