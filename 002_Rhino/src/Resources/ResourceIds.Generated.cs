/*
 * Maps each SVG icon to a fixed string key: every static property of ResourceIds returns a literal
 * dotted name made of the prefix Rhino.UI.Resources.svg followed by an SVG file name. The getters
 * take no arguments, share no state and can be read in any order, and each call yields the same
 * string literal. Most entries carry an Obsolete attribute with one shared message, which makes
 * any reference compile with a warning but leaves the returned string unchanged. Each property
 * name mirrors its file name, so the name and the string have to be edited together; neither
 * follows the other on its own.
 */
namespace Rhino.Resources
{
  using System.Resources;
  using System;
  public static partial class ResourceIds  {
    /// <summary>
    /// Naming rule, shown here: BlockManager_task_rename_auto-darkmode.svg gives Svg_ plus
    /// BlockManagerTaskRenameAutoDarkmode plus Svg. Underscores and hyphens are dropped, the letter
    /// after each one is upper-cased, and the .svg extension becomes a trailing Svg. Obsolete is
    /// given only a message, so IsError stays false and callers get warning CS0618 rather than an
    /// error.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerTaskRenameAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_task_rename_auto-darkmode.svg"; } }
    /// <summary>
    /// The _darkmode_ infix marks the second file of a pair. Its property differs from the one
    /// above only by the inserted Darkmode, so picking the wrong member of a pair still compiles
    /// and quietly returns the other file's name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerTaskRenameDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_task_rename_darkmode_auto-darkmode.svg"; } }
    /// <summary>
    /// A short file name gives a short property: Block_auto-darkmode.svg maps to
    /// Svg_BlockAutoDarkmodeSvg. The string is returned exactly as written, mixed case included,
    /// with no normalisation.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerTaskSaveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_task_save_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerTaskSaveDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_task_save_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerTaskSelectInstancesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_task_select_instances_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerTaskSelectInstancesDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_task_select_instances_darkmode_auto-darkmode.svg"; } }
    /// <summary>
    /// Letters that are already upper case stay as they are, so Update stays Update, while task in
    /// the entries above becomes Task. The property name alone therefore does not show the file's
    /// original casing; read the string when the exact file name matters.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerUpdateAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_Update_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerUpdateDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_Update_darkmode_auto-darkmode.svg"; } }
    /// <summary>
    /// A _gray_ variant sits next to the _darkmode_ variant of the same icon and follows the same
    /// rule, giving BlockManagerUpdateGray.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockManagerUpdateGrayAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.BlockManager_Update_gray_auto-darkmode.svg"; } }
    /// <summary>
    /// This entry and the next differ only by the s in Blocks versus Block, so they stay distinct.
    /// Two file names that differed only by an underscore or a hyphen would map to the same
    /// property name, and the class would no longer compile.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlocksAddMissingBlockAttributeKeysAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Blocks_Add_missing_block_attribute_keys_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockAddMissingBlockAttributeKeysAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_Add_missing_block_attribute_keys_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockBlockResetScaleAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_BlockResetScale_auto-darkmode.svg"; } }
    /// <summary>
    /// Repeated words carry through unchanged: Block_Block_BlockEdit becomes BlockBlockBlockEdit,
    /// so a repeated word in a property name matches the file name one to one.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockBlockBlockEditAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_Block_BlockEdit_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockBlockManagerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_Block_manager_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockDefinitionPropertiesPopOutAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_definition_properties_pop_out_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockDefinitionPropertiesPopOutDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_definition_properties_pop_out_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockExplodeBlockAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_Explode_Block_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockFileExportWithOriginAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_File_Export_with_origin_auto-darkmode.svg"; } }
    /// <summary>
    /// Main1 keeps its digit attached to the word before it, because digits need no case change.
    /// Box_3_points a few lines down works the same way and yields Box3Points.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockMain1MainBlockDefinitionAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_Main1_Main_Block_definition_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockReplaceBlockAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_Replace_block_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BlockSetModelBasePointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Block_Set_model_base_point_auto-darkmode.svg"; } }
    /// <summary>
    /// The Box family starts here. Like every entry, the getter builds nothing at run time and only
    /// returns its literal.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BoxAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Box_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BoxBoundingBoxAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Box_Bounding_box_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BoxBoundingBoxCPlaneOrientationAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Box_Bounding_box_CPlane_orientation_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BoxBox3PointsHeightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Box_Box_3_points_height_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BoxBoxCenterCornerHeightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Box_Box_center_corner_height_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_BoxMain1BoxCornerToCornerHeightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Box_Main1_Box_Corner_to_Corner_Height_auto-darkmode.svg"; } }
    /// <summary>
    /// Hyphen-separated groups made of hex-style characters follow the same rule. A group's first
    /// character is upper-cased only when it is a letter, so b1b6 becomes B1b6 while 434b stays
    /// 434b.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ca142d2eB1b6434b96b04eaac7e346acDarkAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.ca142d2e-b1b6-434b-96b0-4eaac7e346ac_dark_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CageAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Cage_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CageReleaseObjectsFromControlCageAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Cage_Release_objects_from_control_cage_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CageSelectCaptivesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Cage_Select_captives_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CageSelectSelectControlsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Cage_Select_Select_controls_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CageTransformDeformationToolsCageAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CageTransformDeformationToolsCageEditAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage_Edit_auto-darkmode.svg"; } }
    /// <summary>
    /// The first character after Svg_ is not upper-cased, so ccb8282f stays lowercase here, and
    /// checkmark further down does too. Only letters that follow a separator are capitalised.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ccb8282f83a24f54AfccFf92fb92dfbaAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.ccb8282f-83a2-4f54-afcc-ff92fb92dfba_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ccb8282f83a24f54AfccFf92fb92dfbaDarkAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.ccb8282f-83a2-4f54-afcc-ff92fb92dfba_dark_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ce8e20f2D38a4c89Afc8412931bb46a9DarkAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.ce8e20f2-d38a-4c89-afc8-412931bb46a9_dark_auto-darkmode.svg"; } }
    /// <summary>
    /// Hyphens inside the base name count as separators just like underscores:
    /// checkmark-no-shadow_auto-darkmode.svg yields checkmarkNoShadowAutoDarkmode.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_checkmarkNoShadowAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.checkmark-no-shadow_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_checkmarkNoShadowDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.checkmark-no-shadow_darkmode_auto-darkmode.svg"; } }
    /// <summary>
    /// The Circle entries follow. The bare Circle_auto-darkmode.svg key and the Circle_* keys below
    /// name separate files, so changing one key has no effect on the others.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCircle3PointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_3_points_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCircleAroundCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_around_curve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCircleDeformableAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_deformable_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCircleFitPointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_fit_points_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCircleTangentTo3CurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_tangent_to_3_curves_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCircleVerticalToCPlaneDiameterAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_vertical_to_CPlane_diameter_auto-darkmode.svg"; } }
    /// <summary>
    /// Spaces are dropped as well. The file name contains Curve Drawing with a space and the
    /// returned string keeps that space, while the property reads CurveDrawing. A caller comparing
    /// keys must use the string as returned rather than rebuild it from the property name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCurveDrawingCircleTangentTangentRadiusAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Curve Drawing_Circle_tangent_tangent_radius_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCurveDrawingCircleVerticalToCPlaneCenterRadiusAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Curve Drawing_Circle_vertical_to_CPlane_center_radius_auto-darkmode.svg"; } }
    /// <summary>
    /// This file uses Curve_Drawing with an underscore, unlike the two lines above, yet all three
    /// property names read CurveDrawing. Only the strings show the difference.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleCurveDrawingCircleDiameterAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Curve_Drawing_Circle_diameter_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CircleMain1MainCurveDrawingCircleCenterRadiusAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Circle_Main1_Main_Curve_Drawing_Circle_center_radius_auto-darkmode.svg"; } }
    /// <summary>
    /// The Collapse_Mesh group starts here. The shared prefix is repeated in every property, which
    /// keeps the operations of one group visibly together.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshCollapseMeshEdgeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_edge_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshCollapseMeshFacesByAreaAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_area_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshCollapseMeshFacesByAspectRatioAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_aspect_ratio_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshCollapseMeshFacesByEdgeLengthAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_edge_length_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshCollapseMeshFaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_face_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshCollapseMeshVertexAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_vertex_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_CollapseMeshMoveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Move_auto-darkmode.svg"; } }
    /// <summary>
    /// This is one of only three entries here with no Obsolete attribute, so using it raises no
    /// warning. Adding or removing the attribute changes only compile-time diagnostics, never the
    /// value returned.
    /// </summary>
    public static string Svg_ConstraintsAddNewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Add_New_auto-darkmode.svg"; } }
    /// <summary>
    /// Constraints icons come in families of up to three files: a base file, a _darkmode_ file and
    /// a _view_ file. Length, a little further down, is an example with all three.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsAlignedLengthAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_aligned_length_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsAlignedLengthDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_aligned_length_darkmode_auto-darkmode.svg"; } }
    /// <summary>
    /// The _view_ variant of aligned length has no Obsolete attribute, while its base and
    /// _darkmode_ siblings on the two lines above are marked. The attribute is therefore set per
    /// file, not per family.
    /// </summary>
    public static string Svg_ConstraintsAlignedLengthViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_aligned_length_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsAnchorAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Anchor_auto-darkmode.svg"; } }
    /// <summary>
    /// For Anchor, likewise, only the _darkmode_ file is unmarked. A caller who wants an Anchor key
    /// without a warning has to use this property, not the base one above or the _view_ one below.
    /// </summary>
    public static string Svg_ConstraintsAnchorDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Anchor_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsAnchorViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Anchor_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsAngleAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Angle_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsAngleDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Angle_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsAngleViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Angle_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsCoincidentAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Coincident_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsCoincidentDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Coincident_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsCoincidentViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Coincident_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsCollinearAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Collinear_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsCollinearDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Collinear_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsCollinearViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Collinear_view_auto-darkmode.svg"; } }
    /// <summary>
    /// The disable_icons_in_view entries, and the enable entries two lines down, each have a base
    /// and a _darkmode_ file but no _view_ file, so family size varies.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsDisableIconsInViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_disable_icons_in_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsDisableIconsInViewDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_disable_icons_in_view_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEnableIconsInViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_enable_icons_in_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEnableIconsInViewDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_enable_icons_in_view_darkmode_auto-darkmode.svg"; } }
    /// <summary>
    /// Multi-word constraint names such as Equal_Angle map to EqualAngle. The equal_radius family
    /// below shows that a lowercase first letter after Svg_Constraints is raised in the property,
    /// so EqualRadius hides the lowercase equal that stays in the string.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualAngleAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Angle_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualAngleDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Angle_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualAngleViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Angle_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualLengthAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Length_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualLengthDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Length_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualLengthViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Equal_Length_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualRadiusAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_equal_radius_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualRadiusDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_equal_radius_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsEqualRadiusViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_equal_radius_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsHorizontalAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Horizontal_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsHorizontalDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Horizontal_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsHorizontalViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Horizontal_view_auto-darkmode.svg"; } }
    /// <summary>
    /// Length and Length_Ratio share a prefix, and the Ratio family is listed between
    /// Length_darkmode and Length_view. Neighbouring lines therefore do not always belong to one
    /// family.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsLengthAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsLengthDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsLengthRatioAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_Ratio_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsLengthRatioDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_Ratio_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsLengthRatioViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_Ratio_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsLengthViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Length_view_auto-darkmode.svg"; } }
    /// <summary>
    /// Mid_Point becomes MidPoint. The underscore survives only in the returned string, which is
    /// the value to copy wherever the file is looked up by name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsMidPointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Mid_Point_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsMidPointDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Mid_Point_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsMidPointViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Mid_Point_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOffsetAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Offset_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOffsetDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Offset_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOffsetViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Offset_view_auto-darkmode.svg"; } }
    /// <summary>
    /// On_Curve, and On_Line below it, each have all three variants, listed in the order base,
    /// _darkmode_, _view_.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOnCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Curve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOnCurveDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Curve_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOnCurveViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Curve_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOnLineAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Line_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOnLineDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Line_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsOnLineViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_On_Line_view_auto-darkmode.svg"; } }
    /// <summary>
    /// Parallel lists its base and _darkmode_ files here. Both carry Obsolete, like every other
    /// entry in this class except the three unmarked ones above.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsParallelAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Parallel_auto-darkmode.svg"; } }
    /// <summary>
    /// Last entry. Like every other getter, it returns a compile-time constant, so adding entries
    /// after it never changes the values of earlier ones.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")] public static string Svg_ConstraintsParallelDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Parallel_darkmode_auto-darkmode.svg"; } }
  }
}
