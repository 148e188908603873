/*
 * Maps readable property names to the manifest names of images embedded under Rhino.UI.Resources.
 * There is one get-only static property per resource, and each returns a fixed string literal, so
 * no member keeps state or depends on call order. A property name follows the dotted path of its
 * resource: a subfolder such as svg or tabs becomes a prefix like Svg_ or Tabs_, underscores and
 * hyphens are dropped with the following words starting uppercase, and the file extension becomes
 * a suffix such as Svg, Png or Ico. The System import supplies the Obsolete attribute used on a
 * few entries.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.UI;

namespace Rhino.Resources
{
  /// <summary>
  /// Ids of embedded resource names
  /// </summary>
  public static partial class ResourceIds
  {
    /// <summary>
    /// Worked example of the naming rule: the path
    /// Rhino.UI.Resources.svg.ObjectManager_Point_set.svg gives Svg_ from the svg folder,
    /// ObjectManagerPointSet from ObjectManager_Point_set, and Svg from the extension. C# interns
    /// string literals, so every call returns the same instance, and reference and ordinal
    /// comparisons of the result agree.
    /// </summary>
    public static string Svg_ObjectManagerPointSetSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Point_set.svg"; } }

    /// <summary>
    /// Because these are properties rather than const fields, the value is read through a getter
    /// call at run time. It cannot be used as an attribute argument or a switch case label, and a
    /// caller in another assembly sees a changed literal without being rebuilt.
    /// </summary>
    public static string Svg_ObjectManagerPolysurfaceSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Polysurface.svg"; } }

    public static string Svg_ObjectManagerSubDSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_SubD.svg"; } }

    public static string Svg_ObjectManagerSurfaceSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Surface.svg"; } }

    public static string Svg_ObjectManagerTextSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Text.svg"; } }

    public static string Svg_ObjectManagerTextDotSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Text_dot.svg"; } }

    /// <summary>
    /// The next entry but one, with _gray, is the gray variant of this icon. Nothing in the class
    /// links the two, so a caller that switches between plain and gray artwork must choose the
    /// matching property by name.
    /// </summary>
    public static string Svg_ObjectManagerUpdateSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Update.svg"; } }

    public static string Svg_ObjectManagerInformationSvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Information.svg"; } }

    public static string Svg_ObjectManagerUpdateGraySvg { get { return "Rhino.UI.Resources.svg.ObjectManager_Update_gray.svg"; } }

    /// <summary>
    /// The path's lowercase words after underscores, as in Empty_transparent_icon, come out
    /// capitalized in the property name, giving EmptyTransparentIcon.
    /// </summary>
    public static string Svg_EmptyTransparentIconSvg { get { return "Rhino.UI.Resources.svg.Empty_transparent_icon.svg"; } }

    /// <summary>
    /// Raster images sit directly in Rhino.UI.Resources rather than in the svg subfolder, so their
    /// names carry no prefix and end in Png; hatch_linear becomes HatchLinear.
    /// </summary>
    public static string HatchLinearPng { get { return "Rhino.UI.Resources.hatch_linear.png"; } }

    public static string HatchLinearReflectPng { get { return "Rhino.UI.Resources.hatch_linear_reflect.png"; } }

    public static string HatchRadialPng { get { return "Rhino.UI.Resources.hatch_radial.png"; } }

    public static string HatchRadialWrappedPng { get { return "Rhino.UI.Resources.hatch_radial_wrapped.png"; } }

    /// <summary>
    /// Constraints_Sketch_Add_Object becomes ConstraintsSketchAddObject once the underscores are
    /// removed; the literal keeps the underscores and the original case, and it is the literal that
    /// must match the embedded name.
    /// </summary>
    public static string Svg_ConstraintsSketchAddObjectSvg { get { return "Rhino.UI.Resources.svg.Constraints_Sketch_Add_Object.svg"; } }

    public static string GradientReversePng { get { return "Rhino.UI.Resources.gradient_reverse.png"; } }

    /// <summary>
    /// This SVG lives in the root resource folder, not in svg, so it has no Svg_ prefix even though
    /// its name ends in Svg. The prefix records where the file sits, not what format it has.
    /// </summary>
    public static string LayerChangeToCurrentSvg { get { return "Rhino.UI.Resources.LayerChangeToCurrent.svg"; } }

    public static string Svg_HatchGradientResetBoundarySvg { get { return "Rhino.UI.Resources.svg.Hatch_Gradient_Reset_Boundary.svg"; } }

    public static string Svg_HatchReverseGradientColorsSvg { get { return "Rhino.UI.Resources.svg.Hatch_Reverse_Gradient_Colors.svg"; } }

    /// <summary>
    /// An Obsolete attribute with only a message makes each use a compiler warning rather than an
    /// error, so existing callers keep building and still get this string. The non-dark entry for
    /// the same icon two lines above carries no such mark.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HatchGradientResetBoundaryDarkSvg { get { return "Rhino.UI.Resources.svg.Hatch_Gradient_Reset_Boundary_dark.svg"; } }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HatchReverseGradientColorsDarkSvg { get { return "Rhino.UI.Resources.svg.Hatch_Reverse_Gradient_Colors_dark.svg"; } }

    /// <summary>
    /// This is the gray counterpart of LayerChangeToCurrentSvg and, like it, sits in the root
    /// folder rather than under svg.
    /// </summary>
    public static string LayerChangeToCurrentGraySvg { get { return "Rhino.UI.Resources.LayerChangeToCurrentGray.svg"; } }

    /// <summary>
    /// Most constraint icons come in pairs, a base file and a _view file, for example
    /// Constraints_Anchor.svg and Constraints_Anchor_view.svg. The view variant adds View before
    /// the Svg suffix. Entries are not grouped or sorted, so find a pair by searching for the name
    /// rather than by position.
    /// </summary>
    public static string Svg_ConstraintsAlignedLengthSvg { get { return "Rhino.UI.Resources.svg.Constraints_aligned_length.svg"; } }

    /// <summary>
    /// The literal writes equal_radius in lowercase while Constraints_Equal_Length further down is
    /// capitalized. Property names smooth out that case, so a literal cannot be rebuilt from its
    /// property name and must be copied exactly.
    /// </summary>
    public static string Svg_ConstraintsEqualRadiusSvg { get { return "Rhino.UI.Resources.svg.Constraints_equal_radius.svg"; } }

    public static string Svg_ConstraintsOffsetSvg { get { return "Rhino.UI.Resources.svg.Constraints_Offset.svg"; } }

    public static string Svg_ConstraintsRadiusSvg { get { return "Rhino.UI.Resources.svg.Constraints_radius.svg"; } }

    /// <summary>
    /// The tabs subfolder gives the Tabs_ prefix the same way svg gives Svg_, so this resolves to
    /// Rhino.UI.Resources.tabs.TabLayers.svg.
    /// </summary>
    public static string Tabs_TabLayersSvg { get { return "Rhino.UI.Resources.tabs.TabLayers.svg"; } }

    /// <summary>
    /// The three FilterMenu entries are root-folder SVGs whose file names are already PascalCase,
    /// so each property name is the file name plus Svg.
    /// </summary>
    public static string FilterMenuBlueSvg { get { return "Rhino.UI.Resources.FilterMenuBlue.svg"; } }

    public static string FilterMenuGreenSvg { get { return "Rhino.UI.Resources.FilterMenuGreen.svg"; } }

    public static string FilterMenuRedSvg { get { return "Rhino.UI.Resources.FilterMenuRed.svg"; } }

    public static string Svg_RecentlyUsedSvg { get { return "Rhino.UI.Resources.svg.Recently_Used.svg"; } }

    /// <summary>
    /// This entry and the next share the base name text-function but differ in folder and
    /// extension. The root .ico gets no prefix and a capital T. The svg-folder copy keeps the
    /// lowercase t after Svg_, as Svg_textFunctionSvg, because the file name begins in lowercase.
    /// </summary>
    public static string TextFunctionIco { get { return "Rhino.UI.Resources.text-function.ico"; } }

    public static string Svg_textFunctionSvg { get { return "Rhino.UI.Resources.svg.text-function.svg"; } }

    /// <summary>
    /// Constraints_aligned_length_view is the view variant of Svg_ConstraintsAlignedLengthSvg
    /// above, with the lowercase words of the path capitalized in the property name.
    /// </summary>
    public static string Svg_ConstraintsAlignedLengthViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_aligned_length_view.svg"; } }

    public static string Svg_ConstraintsAnchorSvg { get { return "Rhino.UI.Resources.svg.Constraints_Anchor.svg"; } }

    public static string Svg_ConstraintsAnchorViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Anchor_view.svg"; } }

    public static string Svg_ConstraintsAngleViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Angle_view.svg"; } }

    public static string Svg_ConstraintsCoincidentSvg { get { return "Rhino.UI.Resources.svg.Constraints_Coincident.svg"; } }

    public static string Svg_ConstraintsCoincidentViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Coincident_view.svg"; } }

    public static string Svg_ConstraintsCollinearViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Collinear_view.svg"; } }

    public static string Svg_ConstraintsEqualAngleViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Angle_view.svg"; } }

    public static string Svg_ConstraintsEqualLengthSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Length.svg"; } }

    public static string Svg_ConstraintsEqualLengthViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Length_view.svg"; } }

    public static string Svg_ConstraintsEqualRadiusViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_equal_radius_view.svg"; } }

    public static string Svg_ConstraintsHorizontalSvg { get { return "Rhino.UI.Resources.svg.Constraints_Horizontal.svg"; } }

    public static string Svg_ConstraintsHorizontalViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Horizontal_view.svg"; } }

    public static string Svg_ConstraintsLengthRatioSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_Ratio.svg"; } }

    public static string Svg_ConstraintsLengthRatioViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_Ratio_view.svg"; } }

    public static string Svg_ConstraintsLengthViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_view.svg"; } }

    public static string Svg_ConstraintsOffsetViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Offset_view.svg"; } }

    public static string Svg_ConstraintsOnCurveSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Curve.svg"; } }

    public static string Svg_ConstraintsOnCurveViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Curve_view.svg"; } }

    /// <summary>
    /// On_Line_view pairs with Svg_ConstraintsOnLineSvg near the end of the constraint block, so
    /// the two halves of this pair are far apart in the list.
    /// </summary>
    public static string Svg_ConstraintsOnLineViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Line_view.svg"; } }

    public static string Svg_ConstraintsParallelSvg { get { return "Rhino.UI.Resources.svg.Constraints_Parallel.svg"; } }

    public static string Svg_ConstraintsParallelViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Parallel_view.svg"; } }

    public static string Svg_ConstraintsPerpendicularSvg { get { return "Rhino.UI.Resources.svg.Constraints_Perpendicular.svg"; } }

    public static string Svg_ConstraintsPerpendicularViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Perpendicular_view.svg"; } }

    public static string Svg_ConstraintsPointOnLineSvg { get { return "Rhino.UI.Resources.svg.Constraints_Point_On_Line.svg"; } }

    public static string Svg_ConstraintsPointOnLineViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Point_On_Line_view.svg"; } }

    public static string Svg_ConstraintsRadiusViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_radius_view.svg"; } }

    public static string Svg_ConstraintsTangentArcViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Tangent_Arc_view.svg"; } }

    public static string Svg_ConstraintsVerticalSvg { get { return "Rhino.UI.Resources.svg.Constraints_Vertical.svg"; } }

    public static string Svg_ConstraintsVerticalViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Vertical_view.svg"; } }

    /// <summary>
    /// The base entries for Tangent_Arc, Length, Equal_Angle, Collinear, Angle and On_Line appear
    /// here, after their _view variants earlier in the list.
    /// </summary>
    public static string Svg_ConstraintsTangentArcSvg { get { return "Rhino.UI.Resources.svg.Constraints_Tangent_Arc.svg"; } }

    public static string Svg_ConstraintsLengthSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length.svg"; } }

    public static string Svg_ConstraintsEqualAngleSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Angle.svg"; } }

    public static string Svg_ConstraintsCollinearSvg { get { return "Rhino.UI.Resources.svg.Constraints_Collinear.svg"; } }

    public static string Svg_ConstraintsAngleSvg { get { return "Rhino.UI.Resources.svg.Constraints_Angle.svg"; } }

    public static string Svg_ConstraintsOnLineSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Line.svg"; } }

    /// <summary>
    /// This one is also marked Obsolete and lives in the root folder. Using it raises a compiler
    /// warning, but its getter still returns the same literal.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string KeyboardShortcutsSvg { get { return "Rhino.UI.Resources.KeyboardShortcuts.svg"; } }

    /// <summary>
    /// GearSvg and GearHotSvg form a plain and hot pair in the root folder, without the Svg_ prefix
    /// or the lowercase style of the named-item icons.
    /// </summary>
    public static string GearSvg { get { return "Rhino.UI.Resources.Gear.svg"; } }

    public static string GearHotSvg { get { return "Rhino.UI.Resources.GearHot.svg"; } }

    /// <summary>
    /// The hyphens in checkmark-no-shadow are dropped and the words after them capitalized, giving
    /// checkmarkNoShadow after the prefix.
    /// </summary>
    public static string Svg_checkmarkNoShadowSvg { get { return "Rhino.UI.Resources.svg.checkmark-no-shadow.svg"; } }

    /// <summary>
    /// The named-item icons come in gray and hot pairs that differ only in the final word before
    /// the extension. The property names end in GraySvg or HotSvg the same way, so swapping Gray
    /// for Hot in a name gives its partner.
    /// </summary>
    public static string Svg_namedItemCopyGraySvg { get { return "Rhino.UI.Resources.svg.named_item_copy_gray.svg"; } }

    public static string Svg_namedItemCopyHotSvg { get { return "Rhino.UI.Resources.svg.named_item_copy_hot.svg"; } }

    public static string Svg_namedItemDeleteGraySvg { get { return "Rhino.UI.Resources.svg.named_item_delete_gray.svg"; } }

    public static string Svg_namedItemDeleteHotSvg { get { return "Rhino.UI.Resources.svg.named_item_delete_hot.svg"; } }

    public static string Svg_namedItemDownGraySvg { get { return "Rhino.UI.Resources.svg.named_item_down_gray.svg"; } }

    public static string Svg_namedItemDownHotSvg { get { return "Rhino.UI.Resources.svg.named_item_down_hot.svg"; } }

    public static string Svg_namedItemDuplicateGraySvg { get { return "Rhino.UI.Resources.svg.named_item_duplicate_gray.svg"; } }

    public static string Svg_namedItemDuplicateHotSvg { get { return "Rhino.UI.Resources.svg.named_item_duplicate_hot.svg"; } }

    /// <summary>
    /// named_item_help has a plain file here, and its gray variant, Svg_namedItemHelpGraySvg, is
    /// further down; the two are not adjacent.
    /// </summary>
    public static string Svg_namedItemHelpSvg { get { return "Rhino.UI.Resources.svg.named_item_help.svg"; } }

    /// <summary>
    /// In import_from_3dm_file the segment 3dm keeps its lowercase letters after the digit, giving
    /// ImportFrom3dmFile.
    /// </summary>
    public static string Svg_namedItemImportFrom3dmFileGraySvg { get { return "Rhino.UI.Resources.svg.named_item_import_from_3dm_file_gray.svg"; } }

    public static string Svg_namedItemImportFrom3dmFileHotSvg { get { return "Rhino.UI.Resources.svg.named_item_import_from_3dm_file_hot.svg"; } }

    public static string Svg_namedItemPasteGraySvg { get { return "Rhino.UI.Resources.svg.named_item_paste_gray.svg"; } }

    public static string Svg_namedItemPasteHotSvg { get { return "Rhino.UI.Resources.svg.named_item_paste_hot.svg"; } }

    public static string Svg_namedItemPropertiesGraySvg { get { return "Rhino.UI.Resources.svg.named_item_properties_gray.svg"; } }

    public static string Svg_namedItemPropertiesHotSvg { get { return "Rhino.UI.Resources.svg.named_item_properties_hot.svg"; } }

    public static string Svg_namedItemRestoreGraySvg { get { return "Rhino.UI.Resources.svg.named_item_restore_gray.svg"; } }

    public static string Svg_namedItemRestoreHotSvg { get { return "Rhino.UI.Resources.svg.named_item_restore_hot.svg"; } }

    public static string Svg_namedItemSaveGraySvg { get { return "Rhino.UI.Resources.svg.named_item_save_gray.svg"; } }

    public static string Svg_namedItemSaveHotSvg { get { return "Rhino.UI.Resources.svg.named_item_save_hot.svg"; } }

    public static string Svg_namedItemUpGraySvg { get { return "Rhino.UI.Resources.svg.named_item_up_gray.svg"; } }

    public static string Svg_namedItemUpHotSvg { get { return "Rhino.UI.Resources.svg.named_item_up_hot.svg"; } }

    /// <summary>
    /// The literal uses the plural named_positions here, while the select-objects entries further
    /// down use the singular named_position. Each literal must be kept exactly as written.
    /// </summary>
    public static string Svg_namedPositionsAppendGraySvg { get { return "Rhino.UI.Resources.svg.named_positions_append_gray.svg"; } }

    public static string Svg_namedPositionsAppendHotSvg { get { return "Rhino.UI.Resources.svg.named_positions_append_hot.svg"; } }

    public static string Svg_namedPositionsUpdateGraySvg { get { return "Rhino.UI.Resources.svg.named_positions_update_gray.svg"; } }

    public static string Svg_namedPositionsUpdateHotSvg { get { return "Rhino.UI.Resources.svg.named_positions_update_hot.svg"; } }

    /// <summary>
    /// The named-view icons follow the same gray and hot scheme as the named-item icons above.
    /// </summary>
    public static string Svg_namedViewAnimationGraySvg { get { return "Rhino.UI.Resources.svg.named_view_animation_gray.svg"; } }

    public static string Svg_namedViewAnimationHotSvg { get { return "Rhino.UI.Resources.svg.named_view_animation_hot.svg"; } }

    public static string Svg_namedViewCreateUsingWidgetGraySvg { get { return "Rhino.UI.Resources.svg.named_view_create_using_widget_gray.svg"; } }

    public static string Svg_namedViewCreateUsingWidgetHotSvg { get { return "Rhino.UI.Resources.svg.named_view_create_using_widget_hot.svg"; } }

    public static string Svg_namedViewEditByLookingGraySvg { get { return "Rhino.UI.Resources.svg.named_view_edit_by_looking_gray.svg"; } }

    public static string Svg_namedViewEditByLookingHotSvg { get { return "Rhino.UI.Resources.svg.named_view_edit_by_looking_hot.svg"; } }

    /// <summary>
    /// The snapshot icons use the same gray and hot pairing, with snapshots kept lowercase right
    /// after the Svg_ prefix.
    /// </summary>
    public static string Svg_snapshotsAnimationGraySvg { get { return "Rhino.UI.Resources.svg.snapshots_animation_gray.svg"; } }

    public static string Svg_snapshotsAnimationHotSvg { get { return "Rhino.UI.Resources.svg.snapshots_animation_hot.svg"; } }

    public static string Svg_snapshotsRestorePartialGraySvg { get { return "Rhino.UI.Resources.svg.snapshots_restore_partial_gray.svg"; } }

    public static string Svg_snapshotsRestorePartialHotSvg { get { return "Rhino.UI.Resources.svg.snapshots_restore_partial_hot.svg"; } }

    public static string Svg_snapshotsSlideshowGraySvg { get { return "Rhino.UI.Resources.svg.snapshots_slideshow_gray.svg"; } }

    public static string Svg_snapshotsSlideshowHotSvg { get { return "Rhino.UI.Resources.svg.snapshots_slideshow_hot.svg"; } }

    /// <summary>
    /// The text formatting icons from stacked-fraction through underline are single files with no
    /// gray or hot variants, named from their hyphenated file names.
    /// </summary>
    public static string Svg_stackedFractionSvg { get { return "Rhino.UI.Resources.svg.stacked-fraction.svg"; } }

    public static string Svg_textBoldSvg { get { return "Rhino.UI.Resources.svg.text-bold.svg"; } }

    public static string Svg_textBottomSvg { get { return "Rhino.UI.Resources.svg.text-bottom.svg"; } }

    public static string Svg_textCenterSvg { get { return "Rhino.UI.Resources.svg.text-center.svg"; } }

    public static string Svg_textItalicSvg { get { return "Rhino.UI.Resources.svg.text-italic.svg"; } }

    public static string Svg_textJustifySvg { get { return "Rhino.UI.Resources.svg.text-justify.svg"; } }

    public static string Svg_textLeftSvg { get { return "Rhino.UI.Resources.svg.text-left.svg"; } }

    public static string Svg_textMiddleSvg { get { return "Rhino.UI.Resources.svg.text-middle.svg"; } }

    public static string Svg_textRightSvg { get { return "Rhino.UI.Resources.svg.text-right.svg"; } }

    public static string Svg_textTopSvg { get { return "Rhino.UI.Resources.svg.text-top.svg"; } }

    public static string Svg_underlineSvg { get { return "Rhino.UI.Resources.svg.underline.svg"; } }

    /// <summary>
    /// This is a root-folder PNG whose file name is already written in PascalCase, so the property
    /// name is that file name with Png appended.
    /// </summary>
    public static string MRKeyboardAppPrefPng { get { return "Rhino.UI.Resources.MRKeyboardAppPref.png"; } }

    public static string Svg_namedItemHelpGraySvg { get { return "Rhino.UI.Resources.svg.named_item_help_gray.svg"; } }

    /// <summary>
    /// The hot select-objects icon comes before its gray partner,
    /// Svg_namedPositionSelectObjectsGraySvg, a few entries below.
    /// </summary>
    public static string Svg_namedPositionSelectObjectsHotSvg { get { return "Rhino.UI.Resources.svg.named_position_select_objects_hot.svg"; } }

    public static string Svg_namedViewLockGraySvg { get { return "Rhino.UI.Resources.svg.named_view_lock_gray.svg"; } }

    public static string Svg_namedViewLockHotSvg { get { return "Rhino.UI.Resources.svg.named_view_lock_hot.svg"; } }

    public static string Svg_namedViewShowWidgetGraySvg { get { return "Rhino.UI.Resources.svg.named_view_show_widget_gray.svg"; } }

    public static string Svg_namedViewShowWidgetHotSvg { get { return "Rhino.UI.Resources.svg.named_view_show_widget_hot.svg"; } }

    public static string Svg_namedPositionSelectObjectsGraySvg { get { return "Rhino.UI.Resources.svg.named_position_select_objects_gray.svg"; } }

    /// <summary>
    /// named_view_lock exists in three forms here: plain, gray and hot. named_view_rename, next,
    /// has only plain and gray forms.
    /// </summary>
    public static string Svg_namedViewLockSvg { get { return "Rhino.UI.Resources.svg.named_view_lock.svg"; } }

    public static string Svg_namedViewRenameSvg { get { return "Rhino.UI.Resources.svg.named_view_rename.svg"; } }

    public static string Svg_namedViewRenameGraySvg { get { return "Rhino.UI.Resources.svg.named_view_rename_gray.svg"; } }

    /// <summary>
    /// Disable and enable form a pair of state icons that sit next to each other, unlike most pairs
    /// in this class.
    /// </summary>
    public static string Svg_ConstraintsDisableIconsInViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_disable_icons_in_view.svg"; } }

    public static string Svg_ConstraintsEnableIconsInViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_enable_icons_in_view.svg"; } }

    /// <summary>
    /// Long descriptive file names carry over word for word; Set_size_to_aspect_ratio_of_image, for
    /// example, becomes SetSizeToAspectRatioOfImage.
    /// </summary>
    public static string Svg_TextureMappingFitToObjectByOriginalMappingSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Fit_to_object_by_original_mapping.svg"; } }

    public static string Svg_TextureMappingSetSizeToAspectRatioOfImageSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Set_size_to_aspect_ratio_of_image.svg"; } }

    public static string Svg_TextureMappingSetSizeToBeEqualInAllDirectionsSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Set_size_to_be_equal_in_all_directions.svg"; } }

    public static string Svg_TextureMappingSetTextureSizeToOneInAllDirectionsSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Set_texture_size_to_one_in_all_directions.svg"; } }

    public static string Svg_TexturesEnvironmentMapSvg { get { return "Rhino.UI.Resources.svg.Textures_Environment_Map.svg"; } }

    public static string Svg_TextureMappingMaterialScreenSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Material_Screen.svg"; } }

    public static string Svg_TextureMappingMaterialMappingChannelSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Material_Mapping_Channel.svg"; } }

    public static string Svg_TextureMappingMaterialWCSBoxSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Material_WCS_Box.svg"; } }

    public static string Svg_TextureMappingMaterialWCSSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Material_WCS.svg"; } }

    /// <summary>
    /// The lowercase words add_objects_to_block come out as AddObjectsToBlock, after BlockManager,
    /// which is already in PascalCase.
    /// </summary>
    public static string Svg_BlockManagerAddObjectsToBlockSvg { get { return "Rhino.UI.Resources.svg.BlockManager_add_objects_to_block.svg"; } }

    public static string Svg_TextureMappingRepeatSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Repeat.svg"; } }

    public static string Svg_TextureMappingDisplayInViewportSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Display_In_Viewport.svg"; } }

    public static string Svg_TextureMappingPreviewLocalMappingSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping.svg"; } }

    /// <summary>
    /// The tabs-folder SVG and the root-folder .ico that follows are separate resources with
    /// different extensions and folders.
    /// </summary>
    public static string Tabs_TabBlockInstancesSvg { get { return "Rhino.UI.Resources.tabs.TabBlockInstances.svg"; } }

    public static string PropBlockInstanceIco { get { return "Rhino.UI.Resources.prop_block_instance.ico"; } }

    /// <summary>
    /// This is another root-folder SVG whose file name is already PascalCase, so it has no prefix.
    /// </summary>
    public static string MacStatusBarHistorySvg { get { return "Rhino.UI.Resources.MacStatusBarHistory.svg"; } }

    /// <summary>
    /// The texture-mapping icons have _Varies companions in the same folder, and the Varies word
    /// comes just before the Svg suffix in the property name.
    /// </summary>
    public static string Svg_TextureMappingPreviewIn3DVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Preview_In_3D_Varies.svg"; } }

    public static string Svg_TextureMappingPreviewIn3DSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Preview_In_3D.svg"; } }

    public static string Svg_TextureMappingPreviewLocalMappingVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Preview_local_mapping_Varies.svg"; } }

    public static string Svg_TextureMappingRepeatVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Mapping_Repeat_Varies.svg"; } }

    /// <summary>
    /// The hyphen and digit in Clamp-2 collapse to Clamp2 in the property name, while the literal
    /// keeps the hyphen.
    /// </summary>
    public static string Svg_TextureClampingClamp2Svg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp-2.svg"; } }

    public static string Svg_TextureColorAdjustmentGrayscaleVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Color_adjustment_Grayscale_Varies.svg"; } }

    public static string Svg_TextureColorAdjustmentInvertSvg { get { return "Rhino.UI.Resources.svg.Texture_Color_adjustment_Invert.svg"; } }

    public static string Svg_TextureClampingClampVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Varies.svg"; } }

    public static string Svg_TextureClampingClampScaleToClampRange2Svg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range-2.svg"; } }

    public static string Svg_TextureClampingClampScaleToClampRangeSvg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range.svg"; } }

    public static string Svg_TextureColorAdjustmentGrayscaleSvg { get { return "Rhino.UI.Resources.svg.Texture_Color_adjustment_Grayscale.svg"; } }

    public static string Svg_TextureClampingClampSvg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp.svg"; } }

    public static string Svg_TextureColorAdjustmentInvertVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Color_adjustment_Invert_Varies.svg"; } }

    public static string Svg_TextureClampingClampScaleToClampRangeVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range_Varies.svg"; } }

    /// <summary>
    /// The darkmode-2 entries are marked Obsolete, and darkmode-2 becomes Darkmode2 in the property
    /// name. Their non-darkmode versions above are not marked.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampScaleToClampRangeDarkmode2Svg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_Scale_to_clamp_range_darkmode-2.svg"; } }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_TextureClampingClampDarkmode2Svg { get { return "Rhino.UI.Resources.svg.Texture_Clamping_Clamp_darkmode-2.svg"; } }

    /// <summary>
    /// This literal ends in Invert_varies with a lowercase v, while
    /// Svg_TextureColorAdjustmentInvertVariesSvg above returns Invert_Varies. The two strings
    /// differ only in that letter, so ordinal comparisons treat them as different resource names.
    /// </summary>
    public static string Svg_TextureColorAdjustmentInvertVariesSvgSvg_TextureColorAdjustmentInvertVariesSvg { get { return "Rhino.UI.Resources.svg.Texture_Color_adjustment_Invert_varies.svg"; } }

    /// <summary>
    /// The small curve and line icons end in _small, which becomes Small just before the Svg
    /// suffix.
    /// </summary>
    public static string Svg_ArcSmallSvg { get { return "Rhino.UI.Resources.svg.Arc_small.svg"; } }

    public static string Svg_CurveSmallSvg { get { return "Rhino.UI.Resources.svg.Curve_small.svg"; } }

    public static string Svg_LinesMainCurveDrawingPolylineSmallSvg { get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Polyline_small.svg"; } }

    public static string Svg_LinesSmallSvg { get { return "Rhino.UI.Resources.svg.Lines_small.svg"; } }

    public static string Svg_BlocksAddMissingBlockAttributeKeysSvg { get { return "Rhino.UI.Resources.svg.Blocks_Add_missing_block_attribute_keys.svg"; } }

    /// <summary>
    /// Mid_Point follows the constraint pattern of a base file plus a _view variant, which comes
    /// next.
    /// </summary>
    public static string Svg_ConstraintsMidPointSvg { get { return "Rhino.UI.Resources.svg.Constraints_Mid_Point.svg"; } }

    public static string Svg_ConstraintsMidPointViewSvg { get { return "Rhino.UI.Resources.svg.Constraints_Mid_Point_view.svg"; } }

    /// <summary>
    /// The tabs entries for constraints and the clipping plane resolve under
    /// Rhino.UI.Resources.tabs, like Tabs_TabLayersSvg.
    /// </summary>
    public static string Tabs_TabConstraintsSvg { get { return "Rhino.UI.Resources.tabs.TabConstraints.svg"; } }

    public static string Tabs_TabClippingPlaneSvg { get { return "Rhino.UI.Resources.tabs.TabClippingPlane.svg"; } }

    /// <summary>
    /// The closed and open lock icons form a pair of state icons that differ only in the final
    /// word.
    /// </summary>
    public static string Svg_LockSmallClosedSvg { get { return "Rhino.UI.Resources.svg.Lock_small_closed.svg"; } }

    public static string Svg_LockSmallOpenSvg { get { return "Rhino.UI.Resources.svg.Lock_small_open.svg"; } }

    /// <summary>
    /// This SubD entry is also marked Obsolete; its file name has no underscores, so the property
    /// name is simply Svg_ plus the name and the suffix.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDExpandEdgesSvg { get { return "Rhino.UI.Resources.svg.SubDExpandEdges.svg"; } }

    public static string Svg_SurfaceEditToolsUntrimAllSvg { get { return "Rhino.UI.Resources.svg.Surface_Edit_Tools_Untrim_All.svg"; } }

    public static string Svg_SurfaceToolsSurfaceFlatteningSmashSvg { get { return "Rhino.UI.Resources.svg.Surface_Tools_Surface_Flattening_Smash.svg"; } }

    public static string Svg_WindowMacrosSvg { get { return "Rhino.UI.Resources.svg.Window_Macros.svg"; } }

    public static string Svg_WindowContainersSvg { get { return "Rhino.UI.Resources.svg.Window_Containers.svg"; } }

    /// <summary>
    /// The lights-panel literals mix Lights_Panel and Lights_panel in their case. The property
    /// names all read LightsPanel, so check the literal when adding a matching entry.
    /// </summary>
    public static string Svg_LightsPanelSpotlightHardnessSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Spotlight_hardness.svg"; } }

    public static string Svg_LightsPanelShadowIntensitySvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Shadow_Intensity.svg"; } }

    public static string Svg_LightsPanelFalloffInverseSquaredSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Falloff_Inverse_Squared.svg"; } }

    public static string Svg_LightsPanelIntensitySvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Intensity.svg"; } }

    public static string Svg_LightsPanelSkylightOnSvg { get { return "Rhino.UI.Resources.svg.Lights_panel_skylight_on.svg"; } }

    public static string Svg_LightsPanelSunOnSvg { get { return "Rhino.UI.Resources.svg.Lights_panel_sun_on.svg"; } }

    public static string Svg_LightsPanelShowLightsOnLayersThatAreOffSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Show_lights_on_layers_that_are_off.svg"; } }

    /// <summary>
    /// The list ends with the linear falloff icon, the counterpart of the inverse-squared falloff
    /// entry a few lines above.
    /// </summary>
    public static string Svg_LightsPanelFalloffLinearSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Falloff_Linear.svg"; } }
  }
}
