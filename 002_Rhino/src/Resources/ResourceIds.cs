/*
 * Maps readable C# property names to fixed, dot-separated name strings for icon, PNG, bitmap and
 * SVG image files. Every member is a static getter-only property whose body returns one string
 * literal, so the class holds no state and needs no setup or call order. Each string begins with
 * the same 'Rhino.UI.Resources.' prefix, then may add one or more folder-like segments, and ends
 * with a file name that keeps its own extension. Because the class is partial, other declarations
 * of ResourceIds can add members to this same type, and property names must be unique across all
 * of those parts.
 */
namespace Rhino.Resources;

public static partial class ResourceIds
{
  /// <summary>
  /// The getter is expression-bodied and has no setter, so every read yields the same literal and
  /// callers cannot replace it. Unlike a const, the value is read at run time, so it cannot be used
  /// as a switch case label or an attribute argument. Callers in other assemblies pick up an edited
  /// literal without being recompiled. The 'svg.' segment after the prefix puts this name with the
  /// other SVG entries further down.
  /// </summary>
  public static string Svg_NewInV9Svg { get => "Rhino.UI.Resources.svg.New_in_v9.svg"; }
  /// <summary>
  /// Property names follow the file name in PascalCase with the extension appended, so
  /// 'Focal_blur_tab.ico' becomes FocalBlurTabIco. Only the string is returned, so renaming a
  /// property changes callers' source but not the value they receive. The namespace of this class
  /// also plays no part in the returned text, which keeps its own prefix.
  /// </summary>
  public static string FocalBlurTabIco { get => "Rhino.UI.Resources.Focal_blur_tab.ico"; }
  public static string MacroEditorIco { get => "Rhino.UI.Resources.MacroEditor.ico"; }
  public static string NotificationsDefaultPanelIco { get => "Rhino.UI.Resources.notifications_default_panel.ico"; }
  /// <summary>
  /// This entry and SplashCloseMouseoverIco further down are separate literals that share a stem.
  /// Nothing here derives one name from the other, so a caller that switches between the two must
  /// ask for each property itself.
  /// </summary>
  public static string SplashCloseIco { get => "Rhino.UI.Resources.splash_close.ico"; }
  /// <summary>
  /// The four tree-arrow entries (expanded or collapsed, plain or gray) are independent strings.
  /// Changing one of them does not affect the other three.
  /// </summary>
  public static string IcoTreeArrowExpandedGrayIco { get => "Rhino.UI.Resources.ico_tree_arrow_expanded_gray.ico"; }
  public static string PropClippingPlaneIco { get => "Rhino.UI.Resources.prop_clipping_plane.ico"; }
  public static string PropAngularDimIco { get => "Rhino.UI.Resources.prop_angular_dim.ico"; }
  /// <summary>
  /// The hyphen stays in the returned string and only the property name drops it, because C#
  /// identifiers cannot contain '-'. Any code that rebuilds a name from a property name would
  /// produce 'developableloft' and not match this value.
  /// </summary>
  public static string DevelopableLoftIco { get => "Rhino.UI.Resources.developable-loft.ico"; }
  public static string PropCentermarkDimIco { get => "Rhino.UI.Resources.prop_centermark_dim.ico"; }
  /// <summary>
  /// PropDetailIco, PropDetailsIco and PropDetailPng differ by one letter or by extension. Picking
  /// the wrong getter still compiles and silently returns another file name.
  /// </summary>
  public static string PropDetailIco { get => "Rhino.UI.Resources.prop_detail.ico"; }
  public static string PropLightIco { get => "Rhino.UI.Resources.prop_light.ico"; }
  /// <summary>
  /// This entry has an '-mac' variant and a '.png' variant further down. All three are separate
  /// literals, and no code in this class selects one of them by platform or format.
  /// </summary>
  public static string DocumentUsertextIco { get => "Rhino.UI.Resources.document-usertext.ico"; }
  public static string PropTexturemappingIco { get => "Rhino.UI.Resources.prop_texturemapping.ico"; }
  public static string StatisticsIco { get => "Rhino.UI.Resources.statistics.ico"; }
  public static string NotificationsInfoPanelIco { get => "Rhino.UI.Resources.notifications_info_panel.ico"; }
  public static string PropDimensionIco { get => "Rhino.UI.Resources.prop_dimension.ico"; }
  /// <summary>
  /// Letter case in the file name is kept exactly, so 'BoxEdit.ico' is returned as written. An
  /// ordinal comparison against 'boxedit.ico' would report a mismatch.
  /// </summary>
  public static string BoxEditIco { get => "Rhino.UI.Resources.BoxEdit.ico"; }
  public static string ContentTagsIco { get => "Rhino.UI.Resources.content_tags.ico"; }
  public static string PropCameraIco { get => "Rhino.UI.Resources.prop_camera.ico"; }
  public static string PropDetailsIco { get => "Rhino.UI.Resources.prop_details.ico"; }
  public static string SafeFrameIco { get => "Rhino.UI.Resources.safe_frame.ico"; }
  public static string PropDotIco { get => "Rhino.UI.Resources.prop_dot.ico"; }
  public static string PropThearenderIco { get => "Rhino.UI.Resources.prop_thearender.ico"; }
  public static string PointDeviationIco { get => "Rhino.UI.Resources.point_deviation.ico"; }
  public static string PmPolyhedraIco { get => "Rhino.UI.Resources.pm_polyhedra.ico"; }
  public static string PropDecalsIco { get => "Rhino.UI.Resources.prop_decals.ico"; }
  public static string TutorialsPanelIco { get => "Rhino.UI.Resources.tutorials-panel.ico"; }
  public static string PropMaxwellIco { get => "Rhino.UI.Resources.prop_maxwell.ico"; }
  public static string PropLinearDimIco { get => "Rhino.UI.Resources.prop_linear_dim.ico"; }
  /// <summary>
  /// PlugInIco and PlugInPng share the 'plug-in' stem and differ only in extension. Each one must
  /// be edited on its own if the stem changes.
  /// </summary>
  public static string PlugInIco { get => "Rhino.UI.Resources.plug-in.ico"; }
  public static string PropBongoIco { get => "Rhino.UI.Resources.prop_bongo.ico"; }
  public static string IcoGearHotIco { get => "Rhino.UI.Resources.ico_gear_hot.ico"; }
  public static string PencilIco { get => "Rhino.UI.Resources.pencil.ico"; }
  public static string MoveUVNIco { get => "Rhino.UI.Resources.MoveUVN.ico"; }
  public static string FileTypeBitmapIco { get => "Rhino.UI.Resources.file_type_bitmap.ico"; }
  public static string SplashCloseMouseoverIco { get => "Rhino.UI.Resources.splash_close_mouseover.ico"; }
  public static string PropRadialDimIco { get => "Rhino.UI.Resources.prop_radial_dim.ico"; }
  /// <summary>
  /// The digit inside this name is kept in both the string and the property name. That is legal
  /// here because the identifier does not start with it.
  /// </summary>
  public static string Notifications0InIconIco { get => "Rhino.UI.Resources.notifications_0In_icon.ico"; }
  public static string PropObjectIco { get => "Rhino.UI.Resources.prop_object.ico"; }
  public static string ObjectProperties16x16Ico { get => "Rhino.UI.Resources.object_properties_16x16.ico"; }
  public static string PropFlamingonXtDecalIco { get => "Rhino.UI.Resources.prop_FlamingonXt_decal.ico"; }
  /// <summary>
  /// The '_mac' suffix is simply part of the file name. The class offers no paired entry without it
  /// for this stem.
  /// </summary>
  public static string CurvePipingMacIco { get => "Rhino.UI.Resources.CurvePiping_mac.ico"; }
  public static string PropOrdinateDimIco { get => "Rhino.UI.Resources.prop_ordinate_dim.ico"; }
  public static string NotificationsWarningPanelIco { get => "Rhino.UI.Resources.notifications_warning_panel.ico"; }
  public static string IcoCloseIco { get => "Rhino.UI.Resources.ico_close.ico"; }
  public static string PropTextIco { get => "Rhino.UI.Resources.prop_text.ico"; }
  public static string PmColorpickerIco { get => "Rhino.UI.Resources.pm_colorpicker.ico"; }
  public static string IcoGearIco { get => "Rhino.UI.Resources.ico_gear.ico"; }
  public static string PropBrazilIco { get => "Rhino.UI.Resources.prop_brazil.ico"; }
  public static string NotificationsSeriousPanelIco { get => "Rhino.UI.Resources.notifications_serious_panel.ico"; }
  public static string MeshRepairIco { get => "Rhino.UI.Resources.MeshRepair.ico"; }
  public static string PropLeaderIco { get => "Rhino.UI.Resources.prop_leader.ico"; }
  public static string PropMaterialIco { get => "Rhino.UI.Resources.prop_material.ico"; }
  public static string PropPenguinIco { get => "Rhino.UI.Resources.prop_penguin.ico"; }
  public static string DocumentUsertextMacIco { get => "Rhino.UI.Resources.document-usertext-mac.ico"; }
  public static string IcoTreeArrowCollapsedGrayIco { get => "Rhino.UI.Resources.ico_tree_arrow_collapsed_gray.ico"; }
  public static string FileTypePdfIco { get => "Rhino.UI.Resources.file_type_pdf.ico"; }
  public static string TutorialsDefaultPanelIco { get => "Rhino.UI.Resources.tutorials_default_panel.ico"; }
  public static string CloseTagsIco { get => "Rhino.UI.Resources.close_tags.ico"; }
  public static string IcoCloseHotIco { get => "Rhino.UI.Resources.ico_close_hot.ico"; }
  public static string PropHatchIco { get => "Rhino.UI.Resources.prop_hatch.ico"; }
  public static string PropFlamingonXtIco { get => "Rhino.UI.Resources.prop_FlamingonXt.ico"; }
  public static string TestResolutionIco { get => "Rhino.UI.Resources.test-resolution.ico"; }
  public static string ObjectUsertextIco { get => "Rhino.UI.Resources.object-usertext.ico"; }
  public static string DocumentTextIco { get => "Rhino.UI.Resources.document_text.ico"; }
  /// <summary>
  /// The string returned here starts with a capital 'A'. AttributeUserTextIcoAttributeUserTextIco
  /// further down returns the same text with a lowercase 'a'.
  /// </summary>
  public static string AttributeUserTextIco { get => "Rhino.UI.Resources.Attribute_user_text.ico"; }
  public static string PropCentermarkIco { get => "Rhino.UI.Resources.prop_centermark.ico"; }
  public static string IcoTreeArrowCollapsedIco { get => "Rhino.UI.Resources.ico_tree_arrow_collapsed.ico"; }
  public static string IcoTreeArrowExpandedIco { get => "Rhino.UI.Resources.ico_tree_arrow_expanded.ico"; }
  /// <summary>
  /// Entries are not grouped strictly by extension or topic. Order has no effect, since every
  /// lookup goes through a property name rather than a position.
  /// </summary>
  public static string PmIcosphere32Png { get => "Rhino.UI.Resources.pm_icosphere32.png"; }
  public static string RightMouseButtonPng { get => "Rhino.UI.Resources.right-mouse-button.png"; }
  public static string AnnotationArrowOpenarrowPng { get => "Rhino.UI.Resources.annotation_arrow_openarrow.png"; }
  public static string GearPng { get => "Rhino.UI.Resources.gear.png"; }
  public static string SelByKeyPng { get => "Rhino.UI.Resources.SelByKey.png"; }
  public static string PluginSortUpPng { get => "Rhino.UI.Resources.plugin-sort-up.png"; }
  public static string PluginRenderPng { get => "Rhino.UI.Resources.plugin-render.png"; }
  public static string AnnotationArrowTickPng { get => "Rhino.UI.Resources.annotation_arrow_tick.png"; }
  public static string AnnotationArrowSolidtrianglePng { get => "Rhino.UI.Resources.annotation_arrow_solidtriangle.png"; }
  /// <summary>
  /// This shares its stem with PropDetailIco but returns the '.png' file name. A caller wanting
  /// either format has to name the matching property.
  /// </summary>
  public static string PropDetailPng { get => "Rhino.UI.Resources.prop_detail.png"; }
  public static string TextBoldPng { get => "Rhino.UI.Resources.text-bold.png"; }
  public static string LockPng { get => "Rhino.UI.Resources.lock.png"; }
  public static string UsertextObjectPng { get => "Rhino.UI.Resources.usertext-object.png"; }
  public static string QuestionPng { get => "Rhino.UI.Resources.question.png"; }
  public static string PlayPng { get => "Rhino.UI.Resources.play.png"; }
  public static string PastekvPng { get => "Rhino.UI.Resources.pastekv.png"; }
  public static string TextMiddlePng { get => "Rhino.UI.Resources.text-middle.png"; }
  public static string StatisticsPng { get => "Rhino.UI.Resources.statistics.png"; }
  public static string CommandsPng { get => "Rhino.UI.Resources.commands.png"; }
  public static string DeletePng { get => "Rhino.UI.Resources.delete.png"; }
  public static string CheckmarkWithShadowPng { get => "Rhino.UI.Resources.checkmark-with-shadow.png"; }
  public static string StackedFractionPng { get => "Rhino.UI.Resources.stacked-fraction.png"; }
  public static string AnnotationArrowLongtrianglePng { get => "Rhino.UI.Resources.annotation_arrow_longtriangle.png"; }
  public static string DocPropsDimensionPng { get => "Rhino.UI.Resources.doc_props_dimension.png"; }
  public static string PlayGrayPng { get => "Rhino.UI.Resources.play_gray.png"; }
  public static string PluginDisplayEnginePng { get => "Rhino.UI.Resources.plugin-display-engine.png"; }
  public static string SelectValuePng { get => "Rhino.UI.Resources.select_value.png"; }
  public static string PluginDigitizePng { get => "Rhino.UI.Resources.plugin-digitize.png"; }
  public static string SelKeyValuePng { get => "Rhino.UI.Resources.SelKeyValue.png"; }
  public static string FilterPng { get => "Rhino.UI.Resources.filter.png"; }
  public static string UsertextAddPng { get => "Rhino.UI.Resources.usertext-add.png"; }
  public static string ImportPng { get => "Rhino.UI.Resources.import.png"; }
  public static string AnnotationArrowShorttrianglePng { get => "Rhino.UI.Resources.annotation_arrow_shorttriangle.png"; }
  public static string RhinoPng { get => "Rhino.UI.Resources.rhino.png"; }
  public static string UnderlinePng { get => "Rhino.UI.Resources.underline.png"; }
  public static string TextBottomPng { get => "Rhino.UI.Resources.text-bottom.png"; }
  public static string AnnotationArrowRectanglePng { get => "Rhino.UI.Resources.annotation_arrow_rectangle.png"; }
  public static string DocPropsLinetypesPng { get => "Rhino.UI.Resources.doc_props_linetypes.png"; }
  public static string ObjectPropertiesPng { get => "Rhino.UI.Resources.object_properties.png"; }
  /// <summary>
  /// Digits in a file name, like the '32' here, are carried into the property name unchanged.
  /// Nothing in this class reads or checks them.
  /// </summary>
  public static string Weaverbird32Png { get => "Rhino.UI.Resources.weaverbird32.png"; }
  public static string AnnotationArrowDotPng { get => "Rhino.UI.Resources.annotation_arrow_dot.png"; }
  public static string DocumentUsertextPng { get => "Rhino.UI.Resources.document-usertext.png"; }
  public static string PluginImportPng { get => "Rhino.UI.Resources.plugin-import.png"; }
  public static string DocumentsFolder16Png { get => "Rhino.UI.Resources.documents_folder16.png"; }
  public static string TextLeftPng { get => "Rhino.UI.Resources.text-left.png"; }
  public static string SelByValuePng { get => "Rhino.UI.Resources.SelByValue.png"; }
  public static string GearsmallPng { get => "Rhino.UI.Resources.gearsmall.png"; }
  public static string MacroEditorPng { get => "Rhino.UI.Resources.MacroEditor.png"; }
  public static string AnnotationArrowLongertrianglePng { get => "Rhino.UI.Resources.annotation_arrow_longertriangle.png"; }
  public static string PlugInPng { get => "Rhino.UI.Resources.plug-in.png"; }
  public static string PluginExportPng { get => "Rhino.UI.Resources.plugin-export.png"; }
  public static string Iris32Png { get => "Rhino.UI.Resources.iris32.png"; }
  public static string UsertextMatchPng { get => "Rhino.UI.Resources.usertext_match.png"; }
  public static string TextItalicPng { get => "Rhino.UI.Resources.text-italic.png"; }
  public static string PluginSortDownPng { get => "Rhino.UI.Resources.plugin-sort-down.png"; }
  public static string Commands16Png { get => "Rhino.UI.Resources.commands16.png"; }
  public static string ExportPng { get => "Rhino.UI.Resources.export.png"; }
  public static string TextCenterPng { get => "Rhino.UI.Resources.text-center.png"; }
  public static string FolderopenPng { get => "Rhino.UI.Resources.folderopen.png"; }
  public static string TextRightPng { get => "Rhino.UI.Resources.text-right.png"; }
  public static string LeftMouseButtonPng { get => "Rhino.UI.Resources.left-mouse-button.png"; }
  public static string AdvancedSettingsPng { get => "Rhino.UI.Resources.advanced_settings.png"; }
  /// <summary>
  /// Underscores are dropped when the property name is formed, so 'debug128_128.png' becomes
  /// Debug128128Png, with the two digit runs joined. The returned string still contains the
  /// underscore.
  /// </summary>
  public static string Debug128128Png { get => "Rhino.UI.Resources.debug128_128.png"; }
  public static string Gha32Png { get => "Rhino.UI.Resources.gha32.png"; }
  public static string Metahopper32Png { get => "Rhino.UI.Resources.metahopper32.png"; }
  public static string GearpulldownsmallPng { get => "Rhino.UI.Resources.gearpulldownsmall.png"; }
  public static string RhpFilePng { get => "Rhino.UI.Resources.rhp_file.png"; }
  public static string DocumentsFolderPng { get => "Rhino.UI.Resources.documents_folder.png"; }
  public static string DeleteGrayPng { get => "Rhino.UI.Resources.delete_gray.png"; }
  public static string SelectKeyPng { get => "Rhino.UI.Resources.select_key.png"; }
  public static string CheckmarkPng { get => "Rhino.UI.Resources.checkmark.png"; }
  public static string PluginDisplayPipelinePng { get => "Rhino.UI.Resources.plugin-display-pipeline.png"; }
  public static string PluginUtilityPng { get => "Rhino.UI.Resources.plugin-utility.png"; }
  public static string UnloadedPluginPng { get => "Rhino.UI.Resources.unloaded_plugin.png"; }
  public static string TextTopPng { get => "Rhino.UI.Resources.text-top.png"; }
  public static string TextFunctionPng { get => "Rhino.UI.Resources.text-function.png"; }
  public static string CopykvPng { get => "Rhino.UI.Resources.copykv.png"; }
  /// <summary>
  /// This entry belongs to a group of four with the same naming pattern: Info, Critical, Warning
  /// and, further down, Serious. Each is a separate literal, so nothing ties the group together in
  /// code.
  /// </summary>
  public static string Info128128Png { get => "Rhino.UI.Resources.info128_128.png"; }
  public static string Critical128128Png { get => "Rhino.UI.Resources.critical128_128.png"; }
  public static string Warning128128Png { get => "Rhino.UI.Resources.warning128_128.png"; }
  public static string LicensesPng { get => "Rhino.UI.Resources.licenses.png"; }
  public static string Plankton32Png { get => "Rhino.UI.Resources.plankton32.png"; }
  public static string ImagingLibrary32Png { get => "Rhino.UI.Resources.imaging-library32.png"; }
  public static string RhpFile75pxPng { get => "Rhino.UI.Resources.rhp_file75px.png"; }
  public static string AddItemPng { get => "Rhino.UI.Resources.add_item.png"; }
  public static string Serious128128Png { get => "Rhino.UI.Resources.serious128_128.png"; }
  public static string DocPropsEarthLocationPng { get => "Rhino.UI.Resources.doc_props_earth_location.png"; }
  public static string ViewportGridPng { get => "Rhino.UI.Resources.viewport_grid.png"; }
  public static string PmShaderGraphPng { get => "Rhino.UI.Resources.pm_ShaderGraph.png"; }
  public static string DocPropsHatchesPng { get => "Rhino.UI.Resources.doc_props_hatches.png"; }
  public static string PmPanelingtools32Png { get => "Rhino.UI.Resources.pm_panelingtools32.png"; }
  public static string ViewLayoutPng { get => "Rhino.UI.Resources.view_layout.png"; }
  public static string Kangaroo32Png { get => "Rhino.UI.Resources.kangaroo32.png"; }
  public static string PmWaterman32Png { get => "Rhino.UI.Resources.pm_waterman32.png"; }
  /// <summary>
  /// This returns 'attribute_user_text.ico' with a lowercase first letter, while
  /// AttributeUserTextIco returns 'Attribute_user_text.ico'. Under ordinal comparison the two
  /// strings differ, so the properties are not interchangeable.
  /// </summary>
  public static string AttributeUserTextIcoAttributeUserTextIco { get => "Rhino.UI.Resources.attribute_user_text.ico"; }
  /// <summary>
  /// From here on, many strings add a 'version_specific_graphics.' segment between the prefix and
  /// the file name. Because file names also contain a dot before the extension, splitting on '.'
  /// alone cannot tell folder segments from the file name. Only the last two parts here, '3dm_file'
  /// and 'ico', form the file name.
  /// </summary>
  public static string x3dmFileIco { get => "Rhino.UI.Resources.version_specific_graphics.3dm_file.ico"; }
  public static string x3dmbakFileIco { get => "Rhino.UI.Resources.version_specific_graphics.3dmbak_file.ico"; }
  /// <summary>
  /// RhinoIco returns a name under the 'version_specific_graphics.' segment, while RhinoPng earlier
  /// has no extra segment. Sharing a stem does not mean sharing a folder segment.
  /// </summary>
  public static string RhinoIco { get => "Rhino.UI.Resources.version_specific_graphics.Rhino.ico"; }
  public static string RhinoDocIco { get => "Rhino.UI.Resources.version_specific_graphics.RhinoDoc.ico"; }
  public static string RhinoInstallerIconIco { get => "Rhino.UI.Resources.version_specific_graphics.RhinoInstallerIcon.ico"; }
  public static string LayFileIco { get => "Rhino.UI.Resources.version_specific_graphics.lay_file.ico"; }
  public static string OtherFileIco { get => "Rhino.UI.Resources.version_specific_graphics.other_file.ico"; }
  public static string RhiFileIco { get => "Rhino.UI.Resources.version_specific_graphics.rhi_file.ico"; }
  public static string RhinoBetaIco { get => "Rhino.UI.Resources.version_specific_graphics.rhino-beta.ico"; }
  public static string RhinoWipIco { get => "Rhino.UI.Resources.version_specific_graphics.rhino-wip.ico"; }
  public static string RuiFileIco { get => "Rhino.UI.Resources.version_specific_graphics.rui_file.ico"; }
  public static string RvbFileIco { get => "Rhino.UI.Resources.version_specific_graphics.rvb_file.ico"; }
  public static string RwsFileIco { get => "Rhino.UI.Resources.version_specific_graphics.rws_file.ico"; }
  /// <summary>
  /// The file name contains spaces, which the string keeps and the property name removes. Code that
  /// splits these names on whitespace would break this one into 'Rhino', 'Title' and 'Block.png'.
  /// </summary>
  public static string RhinoTitleBlockPng { get => "Rhino.UI.Resources.version_specific_graphics.Rhino Title Block.png"; }
  public static string RhinoBetaLogoPng { get => "Rhino.UI.Resources.version_specific_graphics.RhinoBetaLogo.png"; }
  /// <summary>
  /// The '@' and digits stay in the string, and the property name keeps only the digits, since '@'
  /// cannot appear inside an identifier. The 150, 200 and 300 variants are separate properties, so
  /// a caller choosing among them must map its own value to one getter.
  /// </summary>
  public static string RhinoBetaLogo150Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoBetaLogo@150.png"; }
  public static string RhinoBetaLogo200Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoBetaLogo@200.png"; }
  public static string RhinoBetaLogo300Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoBetaLogo@300.png"; }
  /// <summary>
  /// RhinoLogoPng returns 'RhinoLogo.png' directly under the 'version_specific_graphics.' segment.
  /// RhinoLogoPngRhinoLogoPng further down returns 'rhino_logo.png' under an extra 'installer'
  /// segment.
  /// </summary>
  public static string RhinoLogoPng { get => "Rhino.UI.Resources.version_specific_graphics.RhinoLogo.png"; }
  public static string RhinoLogo150Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoLogo@150.png"; }
  public static string RhinoLogo200Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoLogo@200.png"; }
  public static string RhinoLogo300Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoLogo@300.png"; }
  /// <summary>
  /// These scaled entries spell 'WIP' in capitals, while RhinoWipLogoPng below uses 'Wip'. Each
  /// property name mirrors the case of its own file name.
  /// </summary>
  public static string RhinoWIPLogo150Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoWIPLogo@150.png"; }
  public static string RhinoWIPLogo200Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoWIPLogo@200.png"; }
  public static string RhinoWIPLogo300Png { get => "Rhino.UI.Resources.version_specific_graphics.RhinoWIPLogo@300.png"; }
  public static string RhinoWipLogoPng { get => "Rhino.UI.Resources.version_specific_graphics.RhinoWipLogo.png"; }
  /// <summary>
  /// This is the only entry whose string ends in '.bmp'. Code that filters these names by extension
  /// must list that suffix to include it.
  /// </summary>
  public static string Rhino3splashBmp { get => "Rhino.UI.Resources.version_specific_graphics.rhino3splash.bmp"; }
  /// <summary>
  /// The extension here is uppercase '.ICO', and the property suffix mirrors it. An ordinal
  /// EndsWith check for '.ico' returns false for this string but true for RhpFileIco-style entries
  /// elsewhere, so extension tests need a case-insensitive comparison to treat all icons alike.
  /// </summary>
  public static string RhpFileICO { get => "Rhino.UI.Resources.version_specific_graphics.rhp_file.ICO"; }
  /// <summary>
  /// After the version-specific block, entries return to the bare prefix with no extra segment.
  /// Position in the file says nothing about which segment a string uses, so each literal must be
  /// read as written.
  /// </summary>
  public static string LayerStateManagerIco { get => "Rhino.UI.Resources.LayerStateManager.ico"; }
  public static string LayerstatePng { get => "Rhino.UI.Resources.layerstate.png"; }
  public static string RestorePng { get => "Rhino.UI.Resources.restore.png"; }
  public static string RestoreGrayPng { get => "Rhino.UI.Resources.restore_gray.png"; }
  public static string HelpPng { get => "Rhino.UI.Resources.help.png"; }
  public static string EdgeSofteningIco { get => "Rhino.UI.Resources.EdgeSoftening.ico"; }
  public static string ShutliningIco { get => "Rhino.UI.Resources.Shutlining.ico"; }
  public static string ThicknessIco { get => "Rhino.UI.Resources.Thickness.ico"; }
  public static string DisplacementIco { get => "Rhino.UI.Resources.displacement.ico"; }
  public static string TabLightManagerIco { get => "Rhino.UI.Resources.tab_light_manager.ico"; }
  public static string TabNamedPositionsIco { get => "Rhino.UI.Resources.tab_named_positions.ico"; }
  public static string TabNamedViewsIco { get => "Rhino.UI.Resources.tab_named_views.ico"; }
  public static string TabSnapshotIco { get => "Rhino.UI.Resources.tab_snapshot.ico"; }
  public static string TabSunIco { get => "Rhino.UI.Resources.tab_sun.ico"; }
  public static string NamedSelectionsObjectPng { get => "Rhino.UI.Resources.named_selections_object.png"; }
  /// <summary>
  /// DropperIco, and EyedropperIco and EyedropperDarkIco further down, are three unrelated
  /// literals. The class gives no link between them.
  /// </summary>
  public static string DropperIco { get => "Rhino.UI.Resources.dropper.ico"; }
  public static string LayoutsIco { get => "Rhino.UI.Resources.Layouts.ico"; }
  public static string CopyPng { get => "Rhino.UI.Resources.copy.png"; }
  public static string CopyGrayPng { get => "Rhino.UI.Resources.copy_gray.png"; }
  public static string LayoutPng { get => "Rhino.UI.Resources.layout.png"; }
  public static string NewPng { get => "Rhino.UI.Resources.new.png"; }
  public static string GearGrayPng { get => "Rhino.UI.Resources.gear_gray.png"; }
  public static string GearWhitePng { get => "Rhino.UI.Resources.gear_white.png"; }
  public static string PluginSortDownGrayPng { get => "Rhino.UI.Resources.plugin-sort-down-gray.png"; }
  public static string PluginSortUpGrayPng { get => "Rhino.UI.Resources.plugin-sort-up-gray.png"; }
  public static string StartWithoutDebugingIco { get => "Rhino.UI.Resources.Start_without_debuging.ico"; }
  public static string StartDebuggingIco { get => "Rhino.UI.Resources.Start_debugging.ico"; }
  public static string DraftAnglePng { get => "Rhino.UI.Resources.draft_angle.png"; }
  public static string NamedSelectionsIco { get => "Rhino.UI.Resources.NamedSelections.ico"; }
  public static string UsertextDocPropsPng { get => "Rhino.UI.Resources.usertext-doc-props.png"; }
  public static string SelectSelectionFilterIco { get => "Rhino.UI.Resources.Select_Selection_filter.ico"; }
  public static string PackageUpdatePng { get => "Rhino.UI.Resources.package-update.png"; }
  public static string EyedropperIco { get => "Rhino.UI.Resources.Eyedropper.ico"; }
  public static string EyedropperDarkIco { get => "Rhino.UI.Resources.Eyedropper_dark.ico"; }
  public static string UsertextFullPng { get => "Rhino.UI.Resources.Usertext_Full.png"; }
  public static string UsertextHalfPng { get => "Rhino.UI.Resources.Usertext_Half.png"; }
  public static string PrintPng { get => "Rhino.UI.Resources.print.png"; }
  /// <summary>
  /// The seven hatch-gradient entries follow one pattern: linear or radial, each plain, reflected
  /// or repeat, plus solid. Nothing builds these names from parts, so adding a variant means adding
  /// a new property.
  /// </summary>
  public static string HatchGradientLinearPng { get => "Rhino.UI.Resources.hatch_gradient_linear.png"; }
  public static string HatchGradientLinearReflectedPng { get => "Rhino.UI.Resources.hatch_gradient_linear_reflected.png"; }
  public static string HatchGradientLinearRepeatPng { get => "Rhino.UI.Resources.hatch_gradient_linear_repeat.png"; }
  public static string HatchGradientRadialPng { get => "Rhino.UI.Resources.hatch_gradient_radial.png"; }
  public static string HatchGradientRadialReflectedPng { get => "Rhino.UI.Resources.hatch_gradient_radial_reflected.png"; }
  public static string HatchGradientRadialRepeatPng { get => "Rhino.UI.Resources.hatch_gradient_radial_repeat.png"; }
  public static string HatchGradientSolidPng { get => "Rhino.UI.Resources.hatch_gradient_solid.png"; }
  public static string Packagemanager2xPng { get => "Rhino.UI.Resources.packagemanager@2x.png"; }
  public static string PackagemanagerPng { get => "Rhino.UI.Resources.packagemanager.png"; }
  /// <summary>
  /// These SVG entries use the same 'svg.' segment as Svg_NewInV9Svg at the top of the class. Their
  /// names differ in style only because each property name was written separately.
  /// </summary>
  public static string FileSvg { get => "Rhino.UI.Resources.svg.File.svg"; }
  public static string LayerSvg { get => "Rhino.UI.Resources.svg.Layer.svg"; }
  public static string PropertiesSvg { get => "Rhino.UI.Resources.svg.Properties.svg"; }
  /// <summary>
  /// The 'installer' segment sits below 'version_specific_graphics'. Split on '.', this string
  /// gives seven parts, and only the last two, 'rhino_icon' and 'png', belong to the file name.
  /// </summary>
  public static string RhinoIconPng { get => "Rhino.UI.Resources.version_specific_graphics.installer.rhino_icon.png"; }
  public static string RhinoIcon190Png { get => "Rhino.UI.Resources.version_specific_graphics.installer.rhino_icon_190.png"; }
  public static string RhinoLogoPngRhinoLogoPng { get => "Rhino.UI.Resources.version_specific_graphics.installer.rhino_logo.png"; }
  public static string RhinoLogo190Png { get => "Rhino.UI.Resources.version_specific_graphics.installer.rhino_logo_190.png"; }
  /// <summary>
  /// The 'rhi.' segment groups this entry with the next two. Like the other segments, it is plain
  /// text inside the literal and is not checked or built anywhere in this class.
  /// </summary>
  public static string RhiexecIco { get => "Rhino.UI.Resources.version_specific_graphics.rhi.rhiexec.ico"; }
  public static string InitializingRhinoPng { get => "Rhino.UI.Resources.version_specific_graphics.rhi.InitializingRhino.png"; }
  /// <summary>
  /// The space in 'plugin cropped.png' is kept in the returned string. The property name drops it,
  /// and the name is given a 'Png' suffix.
  /// </summary>
  public static string PluginCroppedPng { get => "Rhino.UI.Resources.version_specific_graphics.rhi.plugin cropped.png"; }
  /// <summary>
  /// The 'Tiles.' segment holds the last three entries. Beta and commercial variants are separate
  /// literals with no selection logic here.
  /// </summary>
  public static string BetaMediumTilePng { get => "Rhino.UI.Resources.version_specific_graphics.Tiles.BetaMediumTile.png"; }
  public static string BetaSmallTilePng { get => "Rhino.UI.Resources.version_specific_graphics.Tiles.BetaSmallTile.png"; }
  /// <summary>
  /// New entries can go after this line or in another part of the partial class. In either case the
  /// property name must not already exist in any part, or compilation fails.
  /// </summary>
  public static string CommercialMediumTilePng { get => "Rhino.UI.Resources.version_specific_graphics.Tiles.CommercialMediumTile.png"; }
}
