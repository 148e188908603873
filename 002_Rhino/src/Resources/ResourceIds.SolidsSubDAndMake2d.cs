#pragma warning disable 1591
namespace Rhino.Resources
{
  using System;
  using System.Resources;

  /// <summary>
  /// Represents a list of resource ids.
  /// </summary>
  public static partial class ResourceIds
  {
    /// <summary>
    /// These are get-only properties rather than const fields, so a caller's compiled code reads
    /// the string from this assembly at run time instead of copying the literal in at build time.
    /// Editing a string here therefore reaches callers without rebuilding them. ResourceIds is
    /// partial, so every property name here must differ from the names in any other declaration of
    /// the class, or the build fails.
    /// </summary>
    public static string Svg_SurfaceFromNetworkOfCurvesSvg
    {
      // The string follows the dotted resource-name form: Rhino.UI.Resources, then the svg level,
      // then the file name with its extension. Underscores and letter case in the file part are
      // kept as written and are not derived from the property name.
      // Svg_SurfaceFromNetworkOfCurvesSvg reaches Surface_from_network_of_curves.svg only through
      // this literal.
      get { return @"Rhino.UI.Resources.svg.Surface_from_network_of_curves.svg"; }
    }
    public static string Svg_ChamferSurfaceSvg
    {
      get { return @"Rhino.UI.Resources.svg.Chamfer_Surface.svg"; }
    }
    /// <summary>
    /// The file part keeps PascalCase with no underscores, unlike its neighbours, so no casing rule
    /// links property names to file names; copy the file name exactly when adding a key.
    /// </summary>
    public static string Svg_DivideAlongCreasesSvg
    {
      get { return @"Rhino.UI.Resources.svg.DivideAlongCreases.svg"; }
    }
    /// <summary>
    /// Obsolete is given only a message, not the error flag. Reading this property still compiles
    /// and returns the string, with warning CS0618 showing the message at each use. Deleting the
    /// property instead would break callers compiled against it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistorySettingsDarkmodeCopySvg
    {
      // The spaces and the hyphen in " - Copy" belong to the key; trimming or replacing them
      // yields a different string.
      get { return @"Rhino.UI.Resources.svg.HistorySettings_darkmode - Copy.svg"; }
    }
    public static string Svg_BendSvg
    {
      get { return @"Rhino.UI.Resources.svg.Bend.svg"; }
    }
    public static string Svg_MirrorSvg
    {
      // Svg_MirrorSvg stays current while the darkmode mirror key below is obsolete. The two
      // strings differ in more than a suffix (Mirror.svg versus Transform_Mirror_darkmode.svg), so
      // neither can be built from the other.
      get { return @"Rhino.UI.Resources.svg.Mirror.svg"; }
    }
    public static string Svg_SmoothSvg
    {
      get { return @"Rhino.UI.Resources.svg.Smooth.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TransformMirrorDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Transform_Mirror_darkmode.svg"; }
    }
    public static string Svg_OrientSvg
    {
      get { return @"Rhino.UI.Resources.svg.Orient.svg"; }
    }
    public static string Svg_ScalePositionsSvg
    {
      get { return @"Rhino.UI.Resources.svg.ScalePositions.svg"; }
    }
    public static string Svg_OneViewSvg
    {
      get { return @"Rhino.UI.Resources.svg.One_View.svg"; }
    }
    public static string Svg_MaximizeRestoreViewportSvg
    {
      get { return @"Rhino.UI.Resources.svg.Maximize_restore_viewport.svg"; }
    }
    public static string Svg_SplitViewportHorizontallySvg
    {
      get { return @"Rhino.UI.Resources.svg.Split_viewport_horizontally.svg"; }
    }
    public static string Svg_SplitViewportVerticallySvg
    {
      get { return @"Rhino.UI.Resources.svg.Split_viewport_vertically.svg"; }
    }
    /// <summary>
    /// Light and dark variants are separate properties whose strings differ only by _darkmode
    /// before .svg, as with Toggle_viewport_tabs_darkmode.svg here and Toggle_viewport_tabs.svg
    /// next. Nothing in this class picks between them, so the caller decides which one to read.
    /// </summary>
    public static string Svg_ToggleViewportTabsDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Toggle_viewport_tabs_darkmode.svg"; }
    }
    public static string Svg_ToggleViewportTabsSvg
    {
      get { return @"Rhino.UI.Resources.svg.Toggle_viewport_tabs.svg"; }
    }
    public static string Svg_ViewportTabControlsDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Viewport_tab_controls_darkmode.svg"; }
    }
    public static string Svg_ViewportTabControlsSvg
    {
      get { return @"Rhino.UI.Resources.svg.Viewport_tab_controls.svg"; }
    }
    public static string Svg_DisplayClippingPlaneSvg
    {
      get { return @"Rhino.UI.Resources.svg.Display_Clipping_plane.svg"; }
    }
    public static string Svg_HideOffSvg
    {
      get { return @"Rhino.UI.Resources.svg.Hide_off.svg"; }
    }
    public static string Svg_HideShowVariesSvg
    {
      get { return @"Rhino.UI.Resources.svg.HideShow_varies.svg"; }
    }
    public static string Svg_HideClustersASvg
    {
      // Hide_Clusters_A, B and C are three separate keys that differ only in the last letter.
      // There is no indexer or array over them, so code choosing among them must name each
      // property.
      get { return @"Rhino.UI.Resources.svg.Hide_Clusters_A.svg"; }
    }
    public static string Svg_HideClustersBSvg
    {
      get { return @"Rhino.UI.Resources.svg.Hide_Clusters_B.svg"; }
    }
    public static string Svg_HideClustersCSvg
    {
      get { return @"Rhino.UI.Resources.svg.Hide_Clusters_C.svg"; }
    }
    public static string Svg_3DDigitizingDarkmodeSvg
    {
      // The string spells 3-D with a hyphen, which a C# identifier cannot contain, and an
      // identifier cannot start with a digit; dropping the hyphen behind the Svg_ prefix gives the
      // legal name Svg_3DDigitizingDarkmodeSvg.
      get { return @"Rhino.UI.Resources.svg.3-D_Digitizing_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_vSvg
    {
      get { return @"Rhino.UI.Resources.svg.v.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectCurveToolsMain1ProjectCurvesAutoDarkmodeSvgSvg_CurveFromObjectCurveToolsMain1ProjectCurvesAutoDarkmodeSvg
    {
      // The key has a space between Curve and Tools and a hyphen in auto-darkmode, and both must
      // stay as written. The property name repeats its own text and has to be used exactly as it
      // stands.
      get { return @"Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools_Main1_Project_curves_auto-darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectCurveToolsMain1ProjectCurvesSvg
    {
      get { return @"Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools_Main1_Project_curves.svg"; }
    }
    public static string Svg_EllipseAroundCurveSvg
    {
      get { return @"Rhino.UI.Resources.svg.Ellipse_around_curve.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DisplayArtisticDisplayDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Display_ArtisticDisplay_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsMergeEdgesSvg
    {
      get { return @"Rhino.UI.Resources.svg.Edge_Tools_MergeEdges.svg"; }
    }
    /// <summary>
    /// Of this edge pair only MergeEdges is marked obsolete and Split_edge stays current, so each
    /// key's status is set on its own property.
    /// </summary>
    public static string Svg_EdgeToolsSplitEdgeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Edge_Tools_Split_edge.svg"; }
    }
    public static string Svg_GeometryFixStandardRedoDarkmodeSvg
    {
      // Geometry_Fix_Standard_Redo has a current darkmode key and a current plain key, following
      // the _darkmode suffix pattern.
      get { return @"Rhino.UI.Resources.svg.Geometry_Fix_Standard_Redo_darkmode.svg"; }
    }
    public static string Svg_GeometryFixStandardRedoSvg
    {
      get { return @"Rhino.UI.Resources.svg.Geometry_Fix_Standard_Redo.svg"; }
    }
    public static string Svg_TextObjectDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Text_object_darkmode.svg"; }
    }
    public static string Svg_TextObjectSvg
    {
      get { return @"Rhino.UI.Resources.svg.Text_object.svg"; }
    }
    public static string Svg_RotateSvg
    {
      get { return @"Rhino.UI.Resources.svg.Rotate.svg"; }
    }
    public static string Svg_MeshBooleanSplitDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Mesh_Boolean_split_darkmode.svg"; }
    }
    public static string Svg_MeshBooleanSplitSvg
    {
      get { return @"Rhino.UI.Resources.svg.Mesh_Boolean_split.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutGridDisplayOffDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Viewport_Layout_Grid_display_off_darkmode.svg"; }
    }
    public static string Svg_VisibilityIsolateObjectsDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Visibility_Isolate_objects_darkmode.svg"; }
    }
    public static string Svg_VisibilityIsolateObjectsSvg
    {
      get { return @"Rhino.UI.Resources.svg.Visibility_Isolate_objects.svg"; }
    }
    /// <summary>
    /// Three UnisolateLock keys, ending in _adarkmode, _darkmode and no suffix, are all obsolete.
    /// Their strings are distinct, so each still returns its own name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityUnisolateLockAdarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Visibility_UnisolateLock_adarkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityUnisolateLockDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Visibility_UnisolateLock_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityUnisolateLockSvg
    {
      get { return @"Rhino.UI.Resources.svg.Visibility_UnisolateLock.svg"; }
    }
    public static string Svg_SquishSvg
    {
      get { return @"Rhino.UI.Resources.svg.Squish.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayoutShowInDetailDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Layout_Show_in_detail_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayoutShowInDetailSvg
    {
      get { return @"Rhino.UI.Resources.svg.Layout_Show_in_detail.svg"; }
    }
    public static string PBRMaterialIco
    {
      // The ICO and PNG keys from here have no svg level: they sit directly under
      // Rhino.UI.Resources with the extension naming the file type. PBRMaterialIco therefore
      // returns PBR_material.ico.
      get { return @"Rhino.UI.Resources.PBR_material.ico"; }
    }
    /// <summary>
    /// DraftAngleAnalysisIco and EdgeContinuityIco are obsolete while PBRMaterialIco above stays
    /// current.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string DraftAngleAnalysisIco
    {
      get { return @"Rhino.UI.Resources.DraftAngleAnalysis.ico"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string EdgeContinuityIco
    {
      get { return @"Rhino.UI.Resources.edge_continuity.ico"; }
    }
    /// <summary>
    /// Every make2d PNG key from here through Make2dViewVtsPng carries Obsolete. Each property name
    /// copies the file's suffix letters with a capital first letter and underscores removed. For
    /// example, make2d_1st_ths.png becomes Make2d1stThsPng and make2d_view_vhts.png becomes
    /// Make2dViewVhtsPng.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stHPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st_h.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stHsPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st_hs.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stSPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st_s.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stTPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st_t.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stThPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st_th.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stThsPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st_ths.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stTsPng
    {
      get { return @"Rhino.UI.Resources.make2d_1st_ts.png"; }
    }
    /// <summary>
    /// The 3rd group repeats the 1st group's eight endings (none, h, hs, s, t, th, ths and ts)
    /// under make2d_3rd, giving eight more keys.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdHPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd_h.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdHsPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd_hs.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdSPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd_s.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdTPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd_t.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdThPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd_th.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdThsPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd_ths.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdTsPng
    {
      get { return @"Rhino.UI.Resources.make2d_3rd_ts.png"; }
    }
    /// <summary>
    /// make2d_project.png has no suffix. The view group after it starts from make2d_view_v and adds
    /// h, hs, ht, hts, s, t and ts, for eight view keys in all.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dProjectPng
    {
      get { return @"Rhino.UI.Resources.make2d_project.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_v.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVhPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_vh.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVhsPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_vhs.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVhtPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_vht.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVhtsPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_vhts.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVsPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_vs.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVtPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_vt.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dViewVtsPng
    {
      get { return @"Rhino.UI.Resources.make2d_view_vts.png"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityExportSerializedPointsDarkmodeSvg
    {
      // The General_Utility segment appears twice in the key, and the property name keeps both;
      // the string must be kept as written, not shortened.
      get { return @"Rhino.UI.Resources.svg.General_Utility_General_Utility_Export_serialized_points_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityTagWithSerializedDataDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.General_Utility_General_Utility_Tag_with_serialized_data_darkmode.svg"; }
    }
    public static string Svg_ScriptingSamplesSrfVariableGridSvg
    {
      get { return @"Rhino.UI.Resources.svg.Scripting_Samples_Srf_Variable_Grid.svg"; }
    }
    public static string Svg_ExtrudeSubDSvg
    {
      get { return @"Rhino.UI.Resources.svg.ExtrudeSubD.svg"; }
    }
    public static string Svg_ChatSvg
    {
      get { return @"Rhino.UI.Resources.svg.Chat.svg"; }
    }
    /// <summary>
    /// thickness_color_gradient.png and MRAliasAppPref.png are current PNG keys outside the make2d
    /// block, also directly under Rhino.UI.Resources.
    /// </summary>
    public static string ThicknessColorGradientPng
    {
      get { return @"Rhino.UI.Resources.thickness_color_gradient.png"; }
    }
    public static string MRAliasAppPrefPng
    {
      get { return @"Rhino.UI.Resources.MRAliasAppPref.png"; }
    }
    public static string Svg_SelectFunctionObjectsSvg
    {
      get { return @"Rhino.UI.Resources.svg.Select_Function_Objects.svg"; }
    }
    /// <summary>
    /// AddObjectsSvg and the plain-named keys after it through LeftMouseButtonSvg lack the Svg_
    /// prefix in the property name and the svg segment in the string, so they resolve directly
    /// under Rhino.UI.Resources. Moving one under svg means changing its literal, not just its
    /// name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string AddObjectsSvg
    {
      get { return @"Rhino.UI.Resources.add_objects.svg"; }
    }
    public static string RemoveObjectsSvg
    {
      get { return @"Rhino.UI.Resources.remove_objects.svg"; }
    }
    public static string RestoreDefaultsSvg
    {
      get { return @"Rhino.UI.Resources.restore_defaults.svg"; }
    }

    /// <summary>
    /// Like AddObjectsSvg, HelpFilesSvg is obsolete, while the other plain-named keys around them
    /// stay current.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HelpFilesSvg
    {
      get { return @"Rhino.UI.Resources.help_files.svg"; }
    }
    public static string BrowseSvg
    {
      get { return @"Rhino.UI.Resources.browse.svg"; }
    }
    public static string PlusCircleSvg
    {
      get { return @"Rhino.UI.Resources.plus_circle.svg"; }
    }
    public static string RightMouseButtonSvg
    {
      get { return @"Rhino.UI.Resources.right_mouse_button.svg"; }
    }
    public static string LeftMouseButtonSvg
    {
      get { return @"Rhino.UI.Resources.left_mouse_button.svg"; }
    }
    /// <summary>
    /// The lowercase file name pick.svg is kept in both the string and the part of the property
    /// name between Svg_ and Svg.
    /// </summary>
    public static string Svg_pickSvg
    {
      get { return @"Rhino.UI.Resources.svg.pick.svg"; }
    }
    /// <summary>
    /// The render_zoom keys pair snake_case file names with camelCase property parts, so
    /// render_zoom_in.svg is read through Svg_renderZoomInSvg.
    /// </summary>
    public static string Svg_renderZoomFitToWindowSvg
    {
      get { return @"Rhino.UI.Resources.svg.render_zoom_fit_to_window.svg"; }
    }
    public static string Svg_renderZoomInSvg
    {
      get { return @"Rhino.UI.Resources.svg.render_zoom_in.svg"; }
    }
    public static string Svg_renderZoomOutSvg
    {
      get { return @"Rhino.UI.Resources.svg.render_zoom_out.svg"; }
    }
    /// <summary>
    /// The size text 16x16 appears in both the property name and the file name.
    /// </summary>
    public static string Svg_postEffects16x16Svg
    {
      get { return @"Rhino.UI.Resources.svg.post_effects_16x16.svg"; }
    }
    /// <summary>
    /// This obsolete darkmode key and the current Svg_ProjectCurvesSvg below name different files:
    /// Curve_From_Object_Curve Tools_Main1_Project_curves_darkmode.svg and Project_curves.svg.
    /// Switching a caller from one to the other changes the file it names.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectCurveToolsMain1ProjectCurvesDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools_Main1_Project_curves_darkmode.svg"; }
    }
    public static string Svg_GroupingUngroupSvg
    {
      get { return @"Rhino.UI.Resources.svg.Grouping_Ungroup.svg"; }
    }
    public static string Svg_PushPullDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.PushPull_darkmode.svg"; }
    }
    public static string Svg_AlignObjectsSvg
    {
      get { return @"Rhino.UI.Resources.svg.Align_objects.svg"; }
    }
    /// <summary>
    /// Several darkmode keys with long prefixes, such as Main2_Transform_Main_ here and
    /// Block_Main1_Main_ below, are obsolete, while the short plain keys beside them, like
    /// Align_objects.svg, remain current.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_Main2TransformMainAlignObjectsDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Main2_Transform_Main_Align_objects_darkmode.svg"; }
    }
    public static string Svg_BlockDefinitionSvg
    {
      get { return @"Rhino.UI.Resources.svg.Block_definition.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockMain1MainBlockDefinitionDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Block_Main1_Main_Block_definition_darkmode.svg"; }
    }
    public static string Svg_BoxCornerToCornerHeightSvg
    {
      get { return @"Rhino.UI.Resources.svg.Box_Corner_to_Corner_Height.svg"; }
    }
    public static string Svg_ProjectCurvesSvg
    {
      get { return @"Rhino.UI.Resources.svg.Project_curves.svg"; }
    }
    /// <summary>
    /// Project_curves_loose has both a current darkmode key and a current plain key, unlike the
    /// plain Project_curves key above.
    /// </summary>
    public static string Svg_ProjectCurvesLooseDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Project_curves_loose_darkmode.svg"; }
    }
    public static string Svg_ProjectCurvesLooseSvg
    {
      get { return @"Rhino.UI.Resources.svg.Project_curves_loose.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixMain1JoinDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Geometry_Fix_Main1_Join_darkmode.svg"; }
    }
    public static string Svg_JoinSvg
    {
      get { return @"Rhino.UI.Resources.svg.Join.svg"; }
    }
    public static string Svg_ExplodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Explode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_Main1ScaleTransformMainScale3DDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Main1_Scale_Transform_Main_Scale_3D_darkmode.svg"; }
    }
    public static string Svg_Scale3DSvg
    {
      get { return @"Rhino.UI.Resources.svg.Scale_3D.svg"; }
    }
    public static string Svg_FlowAlongSurfaceSvg
    {
      get { return @"Rhino.UI.Resources.svg.Flow_along_surface.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_Main1TransformDeformationToolsMainFlowAlongSurfaceDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Main1_Transform_Deformation_Tools_Main_Flow_along_surface_darkmode.svg"; }
    }
    public static string Svg_CopySvg
    {
      get { return @"Rhino.UI.Resources.svg.Copy.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_Main1TransformMainCopyDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Main1_Transform_Main_Copy_darkmode.svg"; }
    }
    public static string Svg_MeshFromSurfacePolysurfaceSvg
    {
      get { return @"Rhino.UI.Resources.svg.Mesh_from_surface_polysurface.svg"; }
    }
    /// <summary>
    /// Svg_StandardCopyCtrlCDarkmodeSvg is current and returns a different file from Svg_CopySvg
    /// above; neither string is derived from the other.
    /// </summary>
    public static string Svg_StandardCopyCtrlCDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Standard_Copy_Ctrl_C_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ZoomSelectedDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Zoom_Selected_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StandardOptionsSvg
    {
      get { return @"Rhino.UI.Resources.svg.Standard_Options.svg"; }
    }
    /// <summary>
    /// This obsolete key returns CPlane_3Point._darkmode.svg, with a dot before _darkmode. The
    /// current property below returns CPlane_3Point_darkmode.svg, so the two strings differ by that
    /// single character.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlane3PointDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.CPlane_3Point._darkmode.svg"; }
    }
    /// <summary>
    /// The property name repeats its own text; callers reach CPlane_3Point_darkmode.svg only
    /// through this exact identifier.
    /// </summary>
    public static string Svg_CPlane3PointDarkmodeSvgSvg_CPlane3PointDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.CPlane_3Point_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Analyze_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeShowDirectionDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Analyze_Show_direction_darkmode.svg"; }
    }
    /// <summary>
    /// Each Extrude_ key that follows names its own file. Only the long Sidebar darkmode one among
    /// them is obsolete.
    /// </summary>
    public static string Svg_ExtrudeAlongCurveSvg
    {
      get { return @"Rhino.UI.Resources.svg.Extrude_along_curve.svg"; }
    }
    public static string Svg_ExtrudeCurveTaperedSvg
    {
      get { return @"Rhino.UI.Resources.svg.Extrude_curve_tapered.svg"; }
    }
    public static string Svg_ExtrudeToPointSvg
    {
      get { return @"Rhino.UI.Resources.svg.Extrude_to_point.svg"; }
    }
    public static string Svg_ExtrudeCurveNormalToSurfaceSvg
    {
      get { return @"Rhino.UI.Resources.svg.Extrude_curve_normal_to_surface.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeSurfaceSidebarSurfaceCreationExtrudeCurveNormalToSurfaceDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Extrude_Surface_Sidebar_Surface_Creation_Extrude_curve_normal_to_surface_darkmode.svg"; }
    }
    public static string Svg_ExtrudeSurfaceToPointSvg
    {
      get { return @"Rhino.UI.Resources.svg.Extrude_surface_to_point.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SetViewRenderSidebarDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Set_View_Render_Sidebar_darkmode.svg"; }
    }
    public static string Svg_SolidToolsUnjoinEdgeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solid_Tools_Unjoin_edge.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeFaceAlongPathDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Extrude_face_along_path_darkmode.svg"; }
    }
    /// <summary>
    /// Solids_Tools_Delete_mesh_faces here and SubD_Tools_Delete_mesh_faces below are separate keys
    /// with different prefixes.
    /// </summary>
    public static string Svg_SolidsToolsDeleteMeshFacesSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Tools_Delete_mesh_faces.svg"; }
    }
    /// <summary>
    /// The solid-creation keys use a Solids_ prefix. Their long Sidebar darkmode variants, for
    /// sphere diameter, torus and round-capped pipe, are all obsolete, and the short plain keys are
    /// current.
    /// </summary>
    public static string Svg_SolidsSphereCenterRadiusSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Sphere_Center_Radius.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SolidsSidebarSphereSolidCreationSphereDiameterDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Sidebar_Sphere_Solid_Creation_Sphere_Diameter_darkmode.svg"; }
    }
    public static string Svg_SolidsSphereDiameterSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Sphere_Diameter.svg"; }
    }
    public static string Svg_SolidsParaboloidSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Paraboloid.svg"; }
    }
    public static string Svg_SolidsConeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Cone.svg"; }
    }
    public static string Svg_SolidsPyramidSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Pyramid.svg"; }
    }
    public static string Svg_SolidsTruncatedPyramidSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_TruncatedPyramid.svg"; }
    }
    public static string Svg_SolidsCylinderSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Cylinder.svg"; }
    }
    public static string Svg_SolidsTubeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Tube.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SolidsSidebarSolidCreationTorusDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Torus_darkmode.svg"; }
    }
    public static string Svg_SolidsTorusSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Torus.svg"; }
    }
    public static string Svg_SolidsPipeRoundCapsSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Pipe_Round_caps.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SolidsSidebarSolidCreationPipeRoundCapsDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pipe_Round_caps_darkmode.svg"; }
    }
    /// <summary>
    /// This obsolete key returns Solid__Extrude_surface.svg with two underscores. The current key
    /// below returns Solid_Extrude_surface.svg with one, so they name different files.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SolidExtrudeSurfaceSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solid__Extrude_surface.svg"; }
    }
    /// <summary>
    /// As with the CPlane pair, the current key's property name repeats its text and must be used
    /// as it stands.
    /// </summary>
    public static string Svg_SolidExtrudeSurfaceSvgSvg_SolidExtrudeSurfaceSvg
    {
      get { return @"Rhino.UI.Resources.svg.Solid_Extrude_surface.svg"; }
    }
    /// <summary>
    /// The SubD keys from here mix their naming: SubD_ at the start, _SubD at the end, or neither,
    /// as in Select_edge_ring. No code checks the prefix, so each literal is the only source of its
    /// name.
    /// </summary>
    public static string Svg_SubDRemoveCreaseSvg
    {
      get { return @"Rhino.UI.Resources.svg.SubD_Remove_crease.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_InsertEdgeSubDSvg
    {
      get { return @"Rhino.UI.Resources.svg.InsertEdge_SubD.svg"; }
    }
    public static string Svg_SubDMergeCoplanarFacesDarkmodeSvg
    {
      // SubD_merge_coplanar_faces has both variants current, in the usual darkmode-then-plain
      // order.
      get { return @"Rhino.UI.Resources.svg.SubD_merge_coplanar_faces_darkmode.svg"; }
    }
    public static string Svg_SubDMergeCoplanarFacesSvg
    {
      get { return @"Rhino.UI.Resources.svg.SubD_merge_coplanar_faces.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SlideEdgeSubDSvg
    {
      get { return @"Rhino.UI.Resources.svg.SlideEdge_SubD.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SlideEdgeSubDDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.SlideEdge_SubD_darkmode.svg"; }
    }
    public static string Svg_SubDToolsDeleteMeshFacesSvg
    {
      get { return @"Rhino.UI.Resources.svg.SubD_Tools_Delete_mesh_faces.svg"; }
    }
    public static string Svg_SubDQuadRemeshSvg
    {
      get { return @"Rhino.UI.Resources.svg.SubD_QuadRemesh.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSelectEdgeLoopSvg
    {
      // SubD_SelectEdgeLoop is obsolete while Select_edge_ring below is current, and the ring's
      // darkmode key, Mesh_Utilities_Select_edge_ring_darkmode.svg, is obsolete.
      get { return @"Rhino.UI.Resources.svg.SubD_SelectEdgeLoop.svg"; }
    }
    public static string Svg_SelectEdgeRingSvg
    {
      get { return @"Rhino.UI.Resources.svg.Select_edge_ring.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesSelectEdgeRingDarkmodeSvg
    {
      get { return @"Rhino.UI.Resources.svg.Mesh_Utilities_Select_edge_ring_darkmode.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectionFilterEdgesSvg
    {
      get { return @"Rhino.UI.Resources.svg.SelectionFilterEdges.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDBoxCopySvg
    {
      // Like the HistorySettings copy key near the top, this obsolete string contains " - Copy"
      // with spaces, kept exactly as written.
      get { return @"Rhino.UI.Resources.svg.SubD_box - Copy.svg"; }
    }
    public static string Svg_SubDExtractMeshFromNURBSControlPolygonSvg
    {
      // NURBS stays uppercase in both the property name and the string.
      get { return @"Rhino.UI.Resources.svg.SubD_Extract_mesh_from_NURBS_control_polygon.svg"; }
    }
    public static string Svg_SubDExtractSurfaceSvg
    {
      get { return @"Rhino.UI.Resources.svg.SubD_ExtractSurface.svg"; }
    }
    public static string Svg_SubDSmoothSvg
    {
      // Svg_SubDSmoothSvg returns SubD_Smooth.svg, a different key from Svg_SmoothSvg near the
      // top, which returns Smooth.svg.
      get { return @"Rhino.UI.Resources.svg.SubD_Smooth.svg"; }
    }
  }
}
#pragma warning restore 1591
