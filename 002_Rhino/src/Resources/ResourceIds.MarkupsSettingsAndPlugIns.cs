/*
 * Maps readable static property names to resource-name strings for image files in svg, png and ico
 * formats. Each member is a read-only property whose getter returns a fixed string literal, so
 * every read yields the same interned string and nothing is computed, cached or checked. Each
 * string follows the dotted form .NET uses for embedded resource names: a root of
 * Rhino.UI.Resources, an optional folder segment such as svg or tabs, then the file name with its
 * extension. Members tagged Obsolete still return their string, and the using directive is what
 * makes that attribute resolve.
 */
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// The getter returns a literal rather than being a const. Callers therefore read the value
    /// from this class at run time, and a changed string reaches them without rebuilding them,
    /// which would not be true of a const that gets copied into the caller.
    /// </summary>
    public static string Svg_MarkupsTaperedSvg => "Rhino.UI.Resources.svg.Markups_tapered.svg";
    public static string Svg_RenderWindowSvg => "Rhino.UI.Resources.svg.RenderWindow.svg";
    public static string Svg_SoftTransformRadiusSvg => "Rhino.UI.Resources.svg.SoftTransform_radius.svg";
    public static string Svg_RotateSmallSimpleSvg => "Rhino.UI.Resources.svg.Rotate_small_simple.svg";
    public static string Svg_GlobalEdgeContinuitySvg => "Rhino.UI.Resources.svg.GlobalEdgeContinuity.svg";
    public static string Svg_MoreSvg => "Rhino.UI.Resources.svg.More.svg";
    /// <summary>
    /// The name part mirrors the file name with underscores dropped and words run together. Here
    /// Markups_closed_polyline.svg under the svg folder becomes Svg_ plus MarkupsClosedPolyline
    /// plus Svg.
    /// </summary>
    public static string Svg_MarkupsClosedPolylineSvg => "Rhino.UI.Resources.svg.Markups_closed_polyline.svg";
    /// <summary>
    /// Property casing does not follow one rule. This file part is lowercase and so is the name,
    /// while Markups_tapered above got a capital T, so take the exact text from the literal and not
    /// from the name.
    /// </summary>
    public static string Svg_superscriptSvg => "Rhino.UI.Resources.svg.superscript.svg";
    public static string Svg_subscriptSvg => "Rhino.UI.Resources.svg.subscript.svg";
    /// <summary>
    /// This is a png with no folder segment, so the file name follows the root directly. The
    /// extension inside the string is the only sign of the format.
    /// </summary>
    public static string ThicknessColorGradient2Png => "Rhino.UI.Resources.thickness_color_gradient2.png";
    /// <summary>
    /// These prop_ svg files sit at the root, not in the svg folder. The folder is part of the
    /// string, so moving a file between locations means editing the literal.
    /// </summary>
    public static string PropDetailSvg => "Rhino.UI.Resources.prop_detail.svg";
    public static string PropClippingPlaneSvg => "Rhino.UI.Resources.prop_clipping_plane.svg";
    public static string PropTextSvg => "Rhino.UI.Resources.prop_text.svg";
    public static string Svg_NextDetailSvg => "Rhino.UI.Resources.svg.NextDetail.svg";
    public static string Svg_PrevDetailSvg => "Rhino.UI.Resources.svg.PrevDetail.svg";
    public static string Svg_ZoomClippingDrawingsSvg => "Rhino.UI.Resources.svg.ZoomClippingDrawings.svg";
    public static string Svg_ScaleEachSvg => "Rhino.UI.Resources.svg.ScaleEach.svg";
    public static string Svg_UndoSelectionSvg => "Rhino.UI.Resources.svg.UndoSelection.svg";
    public static string Svg_ClearUndoSelectionSvg => "Rhino.UI.Resources.svg.ClearUndoSelection.svg";
    public static string Svg_taskCreatePbrFromFilesSvg => "Rhino.UI.Resources.svg.task_create_pbr_from_files.svg";
    public static string Svg_SelEverythingSvg => "Rhino.UI.Resources.svg.SelEverything.svg";
    public static string Svg_ImportPreviousSettingsSvg => "Rhino.UI.Resources.svg.ImportPreviousSettings.svg";
    /// <summary>
    /// These four entries are .ico files at the root. Any code that loads them gets icon data
    /// rather than svg or png, decided only by the extension in the string.
    /// </summary>
    public static string DeleteIco => "Rhino.UI.Resources.Delete.ico";
    public static string ItemDownIco => "Rhino.UI.Resources.item_down.ico";
    public static string ItemNewIco => "Rhino.UI.Resources.item_new.ico";
    public static string ItemUpIco => "Rhino.UI.Resources.item_up.ico";
    public static string PanelLibrariesSettingsMacSvg => "Rhino.UI.Resources.Panel_Libraries_Settings_Mac.svg";
    public static string MRViewSettingsSvg => "Rhino.UI.Resources.MRViewSettings.svg";
    public static string MRLanguageAppPrefSvg => "Rhino.UI.Resources.MRLanguageAppPref.svg";
    public static string MRMouseAppPrefSvg => "Rhino.UI.Resources.MRMouseAppPref.svg";
    public static string MRTrackpadAppPrefSvg => "Rhino.UI.Resources.MRTrackpadAppPref.svg";
    public static string x3DConnectionSvg => "Rhino.UI.Resources.3DConnection.svg";
    /// <summary>
    /// Lowercase, underscore-separated file names at the root keep their exact spelling in the
    /// literal, even though the property name is PascalCase.
    /// </summary>
    public static string AdvancedSettingsSvg => "Rhino.UI.Resources.advanced_settings.svg";
    public static string LicensesSvg => "Rhino.UI.Resources.licenses.svg";
    public static string ModelingAidsSvg => "Rhino.UI.Resources.Modeling_aids.svg";
    public static string MRAliasAppPrefSvg => "Rhino.UI.Resources.MRAliasAppPref.svg";
    public static string MRFilesAppPrefIconSvg => "Rhino.UI.Resources.MRFilesAppPrefIcon.svg";
    public static string MRGeneralAppPrefIconSvg => "Rhino.UI.Resources.MRGeneralAppPrefIcon.svg";
    public static string MRKeyboardAppPrefSvg => "Rhino.UI.Resources.MRKeyboardAppPref.svg";
    public static string MRPlugInSvg => "Rhino.UI.Resources.MR_plug-in.svg";
    public static string Svg_listBulletedSvg => "Rhino.UI.Resources.svg.list_bulleted.svg";
    public static string Svg_listNumberedSvg => "Rhino.UI.Resources.svg.list_numbered.svg";
    /// <summary>
    /// Obsolete is used here without its error flag. Uses compile with only a warning and still
    /// receive this string, and the getter does nothing to confirm that a resource with this name
    /// exists.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_mappingPlanarDarkmodeSvg => "Rhino.UI.Resources.svg.mapping_planar_darkmode.svg";
    /// <summary>
    /// These are eight png entries sharing the annotation_arrow_clipping_ prefix, differing only in
    /// the last word of the file name.
    /// </summary>
    public static string AnnotationArrowClippingArrowPng => "Rhino.UI.Resources.annotation_arrow_clipping_arrow.png";
    public static string AnnotationArrowClippingLinePng => "Rhino.UI.Resources.annotation_arrow_clipping_line.png";
    public static string AnnotationArrowClippingOffsetarrowPng => "Rhino.UI.Resources.annotation_arrow_clipping_offsetarrow.png";
    public static string AnnotationArrowClippingOffsettrianglePng => "Rhino.UI.Resources.annotation_arrow_clipping_offsettriangle.png";
    public static string AnnotationArrowClippingOpenarrowPng => "Rhino.UI.Resources.annotation_arrow_clipping_openarrow.png";
    public static string AnnotationArrowClippingRectanglePng => "Rhino.UI.Resources.annotation_arrow_clipping_rectangle.png";
    public static string AnnotationArrowClippingRibbonPng => "Rhino.UI.Resources.annotation_arrow_clipping_ribbon.png";
    public static string AnnotationArrowClippingTrianglePng => "Rhino.UI.Resources.annotation_arrow_clipping_triangle.png";
    public static string Svg_UVEditorSelectionToModelSvg => "Rhino.UI.Resources.svg.UV_Editor_SelectionToModel.svg";
    /// <summary>
    /// The string sits under the svg folder segment but ends in .png. The folder part and the
    /// extension are independent pieces of the name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorPng => "Rhino.UI.Resources.svg.UVEditor.png";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_mappingUnwrapDarkmodeSvg => "Rhino.UI.Resources.svg.mapping_unwrap_darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_mappingUvEditDarkmodeSvg => "Rhino.UI.Resources.svg.mapping_uv_edit_darkmode.svg";
    public static string Svg_DimUserTextSvg => "Rhino.UI.Resources.svg.DimUserText.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_propDetailDarkmodeSvg => "Rhino.UI.Resources.svg.prop_detail_darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_SettingsMacAppearanceSvg => "Rhino.UI.Resources.tabs.Settings_Mac_Appearance.svg";
    /// <summary>
    /// The literal keeps both the hyphen and the underscore in usertext-object_16x16, which C#
    /// identifiers cannot hold as written, so matching must go by the string.
    /// </summary>
    public static string UsertextMatchSvg => "Rhino.UI.Resources.usertext_match.svg";
    public static string UsertextObject16x16Svg => "Rhino.UI.Resources.usertext-object_16x16.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SettingsAppearanceMacSvg => "Rhino.UI.Resources.Settings_Appearance_mac.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_LibrariesPanelSettingsMacSvg => "Rhino.UI.Resources.tabs.Libraries_Panel_Settings_mac.svg";
    /// <summary>
    /// Of the four tabs-folder entries in this class, this is the only one not marked Obsolete.
    /// </summary>
    public static string Tabs_LibrariesPanelSettingsSvg => "Rhino.UI.Resources.tabs.Libraries_Panel_Settings.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_LibrariesPanelSettingsMacDarkmodeSvg => "Rhino.UI.Resources.tabs.Libraries_Panel_Settings_mac_darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SettingsAppearanceMacDarkmodeSvg => "Rhino.UI.Resources.Settings_Appearance_mac_darkmode.svg";
    /// <summary>
    /// Among the appearance-settings entries in this class, this root-level one is the only one
    /// without Obsolete; the Mac and darkmode variants nearby all carry it.
    /// </summary>
    public static string SettingsAppearanceSvg => "Rhino.UI.Resources.Settings_Appearance.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshUtilitiesSubDRemoveCreaseDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_Utilities_SubD_Remove_crease_darkmode.svg";
    /// <summary>
    /// Hyphens in plugin-digitize and the following plugin- files are part of the literal and have
    /// no counterpart in the property name.
    /// </summary>
    public static string PluginDigitizeSvg => "Rhino.UI.Resources.plugin-digitize.svg";
    public static string PluginDisplayPipelineSvg => "Rhino.UI.Resources.plugin-display-pipeline.svg";
    public static string PluginExportSvg => "Rhino.UI.Resources.plugin-export.svg";
    public static string PluginImportSvg => "Rhino.UI.Resources.plugin-import.svg";
    public static string PluginRenderSvg => "Rhino.UI.Resources.plugin-render.svg";
    public static string PluginUtilitySvg => "Rhino.UI.Resources.plugin-utility.svg";
    /// <summary>
    /// The file part is plug-in, with a hyphen between plug and in, while its neighbours use
    /// plugin- with no hyphen. The strings must match letter for letter, so the two spellings name
    /// different resources.
    /// </summary>
    public static string PlugInSvg => "Rhino.UI.Resources.plug-in.svg";
    public static string UnloadedPluginSvg => "Rhino.UI.Resources.unloaded_plugin.svg";
    public static string PluginScriptSvg => "Rhino.UI.Resources.plugin-script.svg";
    public static string PlugInPropertiesSvg => "Rhino.UI.Resources.plug-in_properties.svg";
    /// <summary>
    /// Unlike most entries whose string includes the svg folder segment, this property carries no
    /// Svg_ prefix. The prefix cannot be relied on to tell the folder.
    /// </summary>
    public static string MissingImagesCopyDarkmodeSvg => "Rhino.UI.Resources.svg.missing_images_copy_darkmode.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotationArrowSolidtriangleCopyPng => "Rhino.UI.Resources.annotation_arrow_solidtriangle - Copy.png";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotationArrowSoliddatumPng => "Rhino.UI.Resources.annotation_arrow_soliddatum.png";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotationArrowSolidtdatum3xPng => "Rhino.UI.Resources.annotation_arrow_solidtdatum@3x.png";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotationArrowSoliddatum16xPng => "Rhino.UI.Resources.annotation_arrow_soliddatum@16x.png";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotationArrowSoliddatum2xPng => "Rhino.UI.Resources.annotation_arrow_soliddatum@2x.png";
    /// <summary>
    /// This is the only entry in the soliddatum family here not marked Obsolete.
    /// </summary>
    public static string AnnotationArrowSoliddatumtrianglePng => "Rhino.UI.Resources.annotation_arrow_soliddatumtriangle.png";
    public static string Svg_LayoutPropertiesGraySvg => "Rhino.UI.Resources.svg.LayoutProperties_gray.svg";
    public static string Svg_AlignClippingDrawingsSvg => "Rhino.UI.Resources.svg.AlignClippingDrawings.svg";
    /// <summary>
    /// It is paired with its _gray twin on the next line. The two strings differ only by _gray
    /// before the extension, so picking a variant means picking the property, not building the
    /// string.
    /// </summary>
    public static string Svg_ActiveCheck16x16Svg => "Rhino.UI.Resources.svg.Active_check_16x16.svg";
    public static string Svg_ActiveCheck16x16GraySvg => "Rhino.UI.Resources.svg.Active_check_16x16_gray.svg";
    public static string Svg_Attach16x16Svg => "Rhino.UI.Resources.svg.Attach_16x16.svg";
    public static string Svg_Attach16x16GraySvg => "Rhino.UI.Resources.svg.Attach_16x16_gray.svg";
    public static string Svg_Detach16x16Svg => "Rhino.UI.Resources.svg.Detach_16x16.svg";
    public static string Svg_Detach16x16GraySvg => "Rhino.UI.Resources.svg.Detach_16x16_gray.svg";
    /// <summary>
    /// The size marker 16x16 is part of the file name and stays inside the literal. It is not a
    /// parameter that callers can vary.
    /// </summary>
    public static string Svg_SessionSaveAs16x16Svg => "Rhino.UI.Resources.svg.Session_SaveAs_16x16.svg";
    public static string Svg_AddDetailView16x16Svg => "Rhino.UI.Resources.svg.AddDetailView_16x16.svg";
    public static string Svg_CopyLayout16x16Svg => "Rhino.UI.Resources.svg.Copy_layout_16x16.svg";
    public static string Svg_GroupedLayout16x16Svg => "Rhino.UI.Resources.svg.Grouped_layout_16x16.svg";
    public static string Svg_LayoutProperties16x16Svg => "Rhino.UI.Resources.svg.LayoutProperties_16x16.svg";
    public static string Svg_LayoutProperties16x16GraySvg => "Rhino.UI.Resources.svg.LayoutProperties_16x16_gray.svg";
    public static string Svg_Layouts16x16Svg => "Rhino.UI.Resources.svg.Layouts_16x16.svg";
    public static string Svg_Print16x16Svg => "Rhino.UI.Resources.svg.Print_16x16.svg";
    public static string Svg_CopyLayout16x16GraySvg => "Rhino.UI.Resources.svg.Copy_layout_16x16_gray.svg";
    public static string Svg_AddDetailView16x16GraySvg => "Rhino.UI.Resources.svg.AddDetailView_16x16_gray.svg";
    /// <summary>
    /// This file name uses hyphens where its 16x16 neighbours use underscores. The literal must be
    /// copied exactly, because Layout_groups_16x16 would not match.
    /// </summary>
    public static string Svg_LayoutGroups16x16Svg => "Rhino.UI.Resources.svg.Layout-groups-16x16.svg";
    public static string Svg_AddGuideAutoHideSvg => "Rhino.UI.Resources.svg.AddGuide_AutoHide.svg";
    public static string Svg_OverlapSvg => "Rhino.UI.Resources.svg.Overlap.svg";
    public static string Svg_ArrayCurveStairlikeSvg => "Rhino.UI.Resources.svg.ArrayCurve_stairlike.svg";
    public static string Svg_SubDKnifeSvg => "Rhino.UI.Resources.svg.SubD_Knife.svg";
    /// <summary>
    /// The check-pass and check-fail entries sit at the root with hyphenated names, unlike the
    /// svg-folder icons around them.
    /// </summary>
    public static string CheckPassSvg => "Rhino.UI.Resources.check-pass.svg";
    public static string CheckFailSvg => "Rhino.UI.Resources.check-fail.svg";
    public static string Svg_DraftingSymbols16x16Svg => "Rhino.UI.Resources.svg.Drafting_Symbols_16x16.svg";
    public static string Svg_downloadAllTextures16x16Svg => "Rhino.UI.Resources.svg.download_all_textures_16x16.svg";
    /// <summary>
    /// There are seven logo entries: this unsuffixed one and six with _v followed by a single
    /// digit. Each is a separate string, and nothing picks one by number.
    /// </summary>
    public static string RhinoLogoSvg => "Rhino.UI.Resources.rhino_logo.svg";
    public static string RhinoLogoV0Svg => "Rhino.UI.Resources.rhino_logo_v0.svg";
    public static string RhinoLogoV5Svg => "Rhino.UI.Resources.rhino_logo_v5.svg";
    public static string RhinoLogoV6Svg => "Rhino.UI.Resources.rhino_logo_v6.svg";
    public static string RhinoLogoV7Svg => "Rhino.UI.Resources.rhino_logo_v7.svg";
    public static string RhinoLogoV8Svg => "Rhino.UI.Resources.rhino_logo_v8.svg";
    public static string RhinoLogoV9Svg => "Rhino.UI.Resources.rhino_logo_v9.svg";
    public static string Svg_documentsFolderSvg => "Rhino.UI.Resources.svg.documents_folder.svg";
    public static string Svg_contentsSvg => "Rhino.UI.Resources.svg.contents.svg";
    public static string Svg_addCurrentLocationSvg => "Rhino.UI.Resources.svg.add_current_location.svg";
    public static string MigrationArrowSvg => "Rhino.UI.Resources.MigrationArrow.svg";
    public static string Svg_ImportGuidesSvg => "Rhino.UI.Resources.svg.ImportGuides.svg";
    public static string Svg_DraftingSymbols24x24Svg => "Rhino.UI.Resources.svg.Drafting_Symbols_24x24.svg";
    public static string Svg_InflateCurvesSvg => "Rhino.UI.Resources.svg.InflateCurves.svg";
    public static string Svg_CreateTemplateDrawingSvg => "Rhino.UI.Resources.svg.CreateTemplateDrawing.svg";
    public static string Svg_InflateCurvesMeshSvg => "Rhino.UI.Resources.svg.InflateCurves_mesh.svg";
    public static string Svg_Box16x16Svg => "Rhino.UI.Resources.svg.Box_16x16.svg";
    public static string AnnotationStylesMatchGraySvg => "Rhino.UI.Resources.AnnotationStylesMatchGray.svg";
    public static string AnnotationStylesEditGraySvg => "Rhino.UI.Resources.AnnotationStylesEditGray.svg";
    public static string Svg_MarkupsPolylineArrowheadSvg => "Rhino.UI.Resources.svg.Markups_PolylineArrowhead.svg";
    public static string Svg_MarkupsPolylineClosedSvg => "Rhino.UI.Resources.svg.Markups_PolylineClosed.svg";
    public static string Svg_MarkupsPolylineCloudClosedSvg => "Rhino.UI.Resources.svg.Markups_PolylineCloudClosed.svg";
    public static string Svg_MarkupsPolylineFilledCloudClosedSvg => "Rhino.UI.Resources.svg.Markups_PolylineFilledCloudClosed.svg";
    public static string Svg_MarkupsPolylineSimpleSvg => "Rhino.UI.Resources.svg.Markups_PolylineSimple.svg";
    public static string Svg_MarkupsRectangleCloudSvg => "Rhino.UI.Resources.svg.Markups_RectangleCloud.svg";
    public static string Svg_MarkupsRectangleCloudFilledSvg => "Rhino.UI.Resources.svg.Markups_RectangleCloudFilled.svg";
    public static string Svg_MarkupsRectangleFilledSvg => "Rhino.UI.Resources.svg.Markups_RectangleFilled.svg";
    public static string Svg_MarkupsRectangleSimpleSvg => "Rhino.UI.Resources.svg.Markups_RectangleSimple.svg";
    public static string Svg_MarkupsSketchArrowheadSvg => "Rhino.UI.Resources.svg.Markups_SketchArrowhead.svg";
    public static string Svg_MarkupsSketchSimpleSvg => "Rhino.UI.Resources.svg.Markups_SketchSimple.svg";
    public static string Svg_MarkupsSketchTaperedSvg => "Rhino.UI.Resources.svg.Markups_SketchTapered.svg";
    public static string RemoveObjectsGraySvg => "Rhino.UI.Resources.remove_objects_gray.svg";
    public static string Svg_MarkupsPolylineFilledClosedSvg => "Rhino.UI.Resources.svg.Markups_PolylineFilledClosed.svg";
    public static string Svg_EllipseFitPointsSvg => "Rhino.UI.Resources.svg.Ellipse_FitPoints.svg";
    /// <summary>
    /// Most darkmode entries in this class are marked Obsolete, but this one and the missing_images
    /// copy entry are not. They return their strings with no warning.
    /// </summary>
    public static string Svg_missingImagesBulkReplaceDarkmodeSvg => "Rhino.UI.Resources.svg.missing_images_bulk_replace_darkmode.svg";
    public static string UsertextFull16x16Svg => "Rhino.UI.Resources.Usertext_Full_16x16.svg";
    public static string UsertextHalf16x16Svg => "Rhino.UI.Resources.Usertext_Half_16x16.svg";
    /// <summary>
    /// The literal differs from the one two lines up only in the case of full versus Full. A
    /// case-sensitive lookup treats them as two resources, while a case-insensitive one cannot tell
    /// them apart.
    /// </summary>
    public static string UsertextFull16x16SvgUsertextFull16x16Svg => "Rhino.UI.Resources.Usertext_full_16x16.svg";
    /// <summary>
    /// The same case-only difference holds between half here and Half two lines up.
    /// </summary>
    public static string UsertextHalf16x16SvgUsertextHalf16x16Svg => "Rhino.UI.Resources.Usertext_half_16x16.svg";
    public static string Svg_PurgeOrphanDrawingsSvg => "Rhino.UI.Resources.svg.PurgeOrphanDrawings.svg";
    public static string Svg_SelOrphanDrawingsSvg => "Rhino.UI.Resources.svg.SelOrphanDrawings.svg";
    /// <summary>
    /// The live entry below differs from this one only by ArrayCrv in place of Array in the file
    /// name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayInPlaceObjectsWorldLocationSvg => "Rhino.UI.Resources.svg.Array_in_place_objects_world_location.svg";
    public static string Svg_ArrayCrvInPlaceObjectsWorldLocationSvg => "Rhino.UI.Resources.svg.ArrayCrv_in_place_objects_world_location.svg";
    public static string Svg_ArrayCrvAdvancedSvg => "Rhino.UI.Resources.svg.ArrayCrvAdvanced.svg";
    /// <summary>
    /// Here version_specific_graphics is a folder segment, and the file name 3dm_file.svg adds
    /// another dot. Splitting the string on dots therefore cannot recover where the folders end and
    /// the file begins.
    /// </summary>
    public static string VersionSpecificGraphics_3dmFileSvg => "Rhino.UI.Resources.version_specific_graphics.3dm_file.svg";
    public static string RightSvg => "Rhino.UI.Resources.Right.svg";
    public static string RightGraySvg => "Rhino.UI.Resources.RightGray.svg";
    public static string PropDotSvg => "Rhino.UI.Resources.prop_dot.svg";
    /// <summary>
    /// This starts a run of _gray variants under the svg folder. The casing of OSnap versus Osnap
    /// differs between entries and follows each file name exactly.
    /// </summary>
    public static string Svg_EndSnapGraySvg => "Rhino.UI.Resources.svg.EndSnap_gray.svg";
    public static string Svg_OSnapNearGraySvg => "Rhino.UI.Resources.svg.OSnap_Near_gray.svg";
    public static string Svg_OsnapMidpointGraySvg => "Rhino.UI.Resources.svg.Osnap_Midpoint_gray.svg";
    public static string Svg_OsnapPointSnapGraySvg => "Rhino.UI.Resources.svg.Osnap_PointSnap_gray.svg";
    public static string Svg_CenterSnapGraySvg => "Rhino.UI.Resources.svg.CenterSnap_gray.svg";
    public static string Svg_IntersectionSnapGraySvg => "Rhino.UI.Resources.svg.IntersectionSnap_gray.svg";
    public static string Svg_OsnapPerpendicularToGraySvg => "Rhino.UI.Resources.svg.Osnap_Perpendicular_to_gray.svg";
    public static string Svg_OsnapTangentToGraySvg => "Rhino.UI.Resources.svg.Osnap_Tangent_to_gray.svg";
    public static string Svg_OSnapKnotGraySvg => "Rhino.UI.Resources.svg.OSnap_Knot_gray.svg";
    public static string Svg_OsnapQuadrantGraySvg => "Rhino.UI.Resources.svg.Osnap_Quadrant_gray.svg";
    public static string Svg_OSnapVertexGraySvg => "Rhino.UI.Resources.svg.OSnap_Vertex_gray.svg";
    public static string Svg_ToggleProjectToCPlaneGraySvg => "Rhino.UI.Resources.svg.Toggle_Project_to_CPlane_gray.svg";
    public static string Svg_SelPtGraySvg => "Rhino.UI.Resources.svg.SelPt_gray.svg";
    /// <summary>
    /// These select-by-type gray icons share the svg folder. Each literal repeats the file name
    /// with its own mix of underscores and casing, such as Select_Curves versus SelMesh.
    /// </summary>
    public static string Svg_SelectCurvesGraySvg => "Rhino.UI.Resources.svg.Select_Curves_gray.svg";
    public static string Svg_SelectSurfacesGraySvg => "Rhino.UI.Resources.svg.Select_Surfaces_gray.svg";
    public static string Svg_SelectPolysurfacesGraySvg => "Rhino.UI.Resources.svg.Select_Polysurfaces_gray.svg";
    public static string Svg_SelectSubDGraySvg => "Rhino.UI.Resources.svg.Select_SubD_gray.svg";
    public static string Svg_SelMeshGraySvg => "Rhino.UI.Resources.svg.SelMesh_gray.svg";
    public static string Svg_SelDotGraySvg => "Rhino.UI.Resources.svg.SelDot_gray.svg";
    public static string Svg_SelLightGraySvg => "Rhino.UI.Resources.svg.SelLight_gray.svg";
    public static string Svg_SelBlockInstanceGraySvg => "Rhino.UI.Resources.svg.SelBlockInstance_gray.svg";
    public static string Svg_SelControlPointGraySvg => "Rhino.UI.Resources.svg.SelControlPoint_gray.svg";
    public static string Svg_SelHatchGraySvg => "Rhino.UI.Resources.svg.SelHatch_gray.svg";
    public static string Svg_SelPtCloudGraySvg => "Rhino.UI.Resources.svg.SelPtCloud_gray.svg";
    /// <summary>
    /// It is paired with the gray variant on the next line. The strings differ only by the _gray
    /// suffix.
    /// </summary>
    public static string Svg_SelectOthersSvg => "Rhino.UI.Resources.svg.Select_others.svg";
    public static string Svg_SelectOthersGraySvg => "Rhino.UI.Resources.svg.Select_others_gray.svg";
    public static string Svg_mappingOcsSvg => "Rhino.UI.Resources.svg.mapping_ocs.svg";
    /// <summary>
    /// These four entries carry the 24x24 marker in both the name and the literal.
    /// </summary>
    public static string Svg_SetAngle24x24Svg => "Rhino.UI.Resources.svg.Set_Angle_24x24.svg";
    public static string Svg_SetLength24x24Svg => "Rhino.UI.Resources.svg.Set_Length_24x24.svg";
    public static string Svg_SetRadius24x24Svg => "Rhino.UI.Resources.svg.Set_Radius_24x24.svg";
    public static string Svg_SetWidth24x24Svg => "Rhino.UI.Resources.svg.Set_Width_24x24.svg";
    public static string Svg_ConceptDisplaySvg => "Rhino.UI.Resources.svg.Concept_Display.svg";
    /// <summary>
    /// The hyphen in Grasshopper-2 stays in the string but not in the property name.
    /// </summary>
    public static string Svg_Grasshopper2Svg => "Rhino.UI.Resources.svg.Grasshopper-2.svg";
    public static string Svg_StartArrowheadSvg => "Rhino.UI.Resources.svg.StartArrowhead.svg";
    public static string Svg_TutorialsSvg => "Rhino.UI.Resources.svg.Tutorials.svg";
    /// <summary>
    /// This darkmode entry is Obsolete, while the non-darkmode view properties entry just below is
    /// not.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportPropertiesDarkmodeSvg => "Rhino.UI.Resources.svg.ViewportProperties_darkmode.svg";
    public static string Svg_ViewPropertiesPageSvg => "Rhino.UI.Resources.svg.ViewPropertiesPage.svg";
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SetCurrentAnnotationStyleDarkmodeSvg => "Rhino.UI.Resources.svg.SetCurrentAnnotationStyle_darkmode.svg";
    /// <summary>
    /// The literal differs from the next one only in DimStyle versus Dimstyle. The two properties
    /// return distinct strings, and which resource a caller gets depends on whether the lookup
    /// compares case.
    /// </summary>
    public static string Svg_SetCurrentDimStyleSvg => "Rhino.UI.Resources.svg.SetCurrentDimStyle.svg";
    public static string Svg_SetCurrentDimstyleSvg => "Rhino.UI.Resources.svg.SetCurrentDimstyle.svg";
    /// <summary>
    /// Each entry is independent, and nothing here checks that a literal names a real resource. A
    /// new entry must spell the resource name exactly as the literal shows it.
    /// </summary>
    public static string Svg_MeshMerge2MeshFacesSvg => "Rhino.UI.Resources.svg.MeshMerge2MeshFaces.svg";
  }
}
