/*
 * Gives icon resource names a C# member each, so code can name an auto-darkmode SVG icon through a
 * compile-checked property rather than a string literal. Every member is a static, get-only,
 * expression-bodied string property of the static class ResourceIds, with no fields, no
 * constructor and no required call order: reading a property just returns its literal. Every
 * string is the dotted prefix Rhino.UI.Resources.svg. followed by the icon's file name, with its
 * hyphen and .svg extension kept. All properties but two carry System.Obsolete, so code that uses
 * them still compiles and gets the string, but with a compiler warning.
 */
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// ObsoleteAttribute built with only a message leaves IsError false. Any reference to this
    /// property therefore still compiles and still returns the string, but each use site gets an
    /// obsolete warning that carries this message. Adding true as a second attribute argument would
    /// turn every such reference into a build error instead.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemSaveHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_save_hot_auto-darkmode.svg";

    /// <summary>
    /// Each property name follows from the file name in its string. For
    /// named_item_up_auto-darkmode.svg, drop the underscores, capitalize each later word, join the
    /// hyphenated darkmode part as AutoDarkmode and turn .svg into a trailing Svg. That gives
    /// namedItemUpAutoDarkmodeSvg after the Svg_ prefix, and the first word keeps its lowercase
    /// start.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemUpAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_up_auto-darkmode.svg";

    /// <summary>
    /// The plain, Gray and Hot strings for this icon differ only in the word before _auto-darkmode.
    /// Each one is a separate resource name, so changing one file name means editing only its own
    /// string.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemUpGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_up_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedItemUpHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_item_up_hot_auto-darkmode.svg";

    /// <summary>
    /// The string is the whole identity of the resource. Changing one character, including letter
    /// case or the hyphen in auto-darkmode, yields a different name, and the property still
    /// compiles, so the build reports no mismatch.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedPositionsAppendGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_positions_append_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedPositionsAppendHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_positions_append_hot_auto-darkmode.svg";

    /// <summary>
    /// Append and Update each come in a gray and a hot form under the named_positions_ prefix,
    /// built the same way as the named_item_ entries.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedPositionsUpdateGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_positions_update_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedPositionsUpdateHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_positions_update_hot_auto-darkmode.svg";

    /// <summary>
    /// The file name here uses the singular named_position_, unlike the plural named_positions_
    /// entries, and the property keeps the singular too. Property names track the file name word
    /// for word rather than grouping entries by feature.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedPositionSelectObjectsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_position_select_objects_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedPositionSelectObjectsHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_position_select_objects_hot_auto-darkmode.svg";

    /// <summary>
    /// Only gray and hot forms of this icon are listed. No property assumes that every icon has a
    /// plain, gray and hot set.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewAnimationGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_animation_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewAnimationHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_animation_hot_auto-darkmode.svg";

    /// <summary>
    /// Multi-word actions such as create_using_widget simply become CreateUsingWidget. Word order
    /// and spelling are never changed in the property name.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewCreateUsingWidgetGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_create_using_widget_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewCreateUsingWidgetHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_create_using_widget_hot_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewEditByLookingGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_edit_by_looking_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewEditByLookingHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_edit_by_looking_hot_auto-darkmode.svg";

    /// <summary>
    /// Lock is the one named_view_ icon listed here in all three forms: plain, gray and hot.
    /// Rename, just below, has plain and gray only.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewLockAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_lock_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewLockGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_lock_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewLockHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_lock_hot_auto-darkmode.svg";

    /// <summary>
    /// Rename has no hot form here. Any code that picks a variant by building a property name would
    /// find none to reference, and a C# compile error would result.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewRenameAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_rename_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewRenameGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_rename_gray_auto-darkmode.svg";

    /// <summary>
    /// ShowWidget lists only gray and hot forms, like Animation, CreateUsingWidget and
    /// EditByLooking above it.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewShowWidgetGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_show_widget_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_namedViewShowWidgetHotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.named_view_show_widget_hot_auto-darkmode.svg";

    /// <summary>
    /// Example: New_in_V6_Notifications_toggle becomes NewInV6NotificationsToggle. Digits stay in
    /// place, and each underscore-separated word, including the lowercase toggle, gets a capital.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_NewInV6NotificationsToggleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.New_in_V6_Notifications_toggle_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_NewInV7AutoDarkmodeSvg => "Rhino.UI.Resources.svg.New_in_V7_auto-darkmode.svg";

    /// <summary>
    /// notoolbutton has no underscores in its file name, so the property keeps it as one lowercase
    /// word after Svg_. Only words separated by underscores get a capital letter.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_notoolbuttonAutoDarkmodeSvg => "Rhino.UI.Resources.svg.notoolbutton_auto-darkmode.svg";

    /// <summary>
    /// The ObjectManager_ file names start with a capital letter, so these property names do too.
    /// Nothing in the naming forces a lowercase start.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerApplicationAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Application_auto-darkmode.svg";

    /// <summary>
    /// BlockInstanceOld and BlockInstance on the next entry are separate strings. A reader matching
    /// resource names by prefix would have to tell them apart by their full text.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerBlockInstanceOldAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_BlockInstanceOld_auto-darkmode.svg";

    /// <summary>
    /// ObjectManager_BlockInstance here and ObjectManager_Block_instance a few entries down differ
    /// only by an underscore and the case of one letter. Under ordinal comparison they are two
    /// different names, so the two properties are not interchangeable.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerBlockInstanceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_BlockInstance_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerBlocksAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Blocks_auto-darkmode.svg";

    /// <summary>
    /// This file name spells Gray with a capital G, while Layer_locked_gray further down uses a
    /// lowercase g. The property spells Gray either way, so a new entry must copy the casing from
    /// the file name itself, not from a nearby property.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerBlocksGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Blocks_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerBlockAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Block_auto-darkmode.svg";

    /// <summary>
    /// This property has no Obsolete attribute, so references to it compile without a warning. It
    /// is the entry whose string holds Block_instance with an underscore.
    /// </summary>
    public static string Svg_ObjectManagerBlockInstanceAutoDarkmodeSvgSvg_ObjectManagerBlockInstanceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Block_instance_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerClippingPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Clipping_plane_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Curve_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerDocumentAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Document_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerEnvironmentsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Environments_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerEnvironmentsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Environments_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerExtrusionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Extrusion_auto-darkmode.svg";

    /// <summary>
    /// GroupMember, Groups and Group are distinct resource names even though they share the Group
    /// stem. Each property names exactly one of them.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerGroupMemberAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_GroupMember_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerGroupsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Groups_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerGroupsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Groups_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerGroupAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Group_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerHatchAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Hatch_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerInformationAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Information_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayersAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layers_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayersGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layers_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_auto-darkmode.svg";

    /// <summary>
    /// Layer states current, hidden, locked, unlocked and visible each have their own string. Only
    /// locked, unlocked and visible also have a _gray form in this class.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerCurrentAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_current_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerHiddenAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_hidden_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerLockedAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_locked_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerLockedGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_locked_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerUnlockedAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_unlocked_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerUnlockedGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_unlocked_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerVisibleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_visible_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLayerVisibleGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Layer_visible_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLeaderAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Leader_auto-darkmode.svg";

    /// <summary>
    /// The plural Lights and the singular Light are separate icons, each with its own property. The
    /// same pattern holds for Groups/Group, Layers/Layer, Objects/Object and Views/View.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLightsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Lights_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLightsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Lights_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerLightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Light_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerMaterialsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Materials_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerMaterialsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Materials_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Mesh_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerNamedViewsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_NamedViews_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Objects_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerObjectsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Objects_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerObjectAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Object_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Point_auto-darkmode.svg";

    /// <summary>
    /// Point_set becomes PointSet: the lowercase set is capitalized on joining, while the string
    /// keeps the file name's own spelling.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerPointSetAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Point_set_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerPolysurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Polysurface_auto-darkmode.svg";

    /// <summary>
    /// SubD already has a capital D inside the word, and the property keeps it, since only the
    /// first letter of each word is ever raised.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerSubDAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_SubD_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Surface_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerTexturesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Textures_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerTexturesGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Textures_Gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerTextAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Text_auto-darkmode.svg";

    /// <summary>
    /// Text_dot becomes TextDot, so this entry and plain Text differ in their property names only
    /// by the trailing Dot.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerTextDotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Text_dot_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerUpdateAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Update_auto-darkmode.svg";

    /// <summary>
    /// Update_gray is spelled with a lowercase g here, unlike Blocks_Gray. The property hides that
    /// difference, but the strings keep it.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerUpdateGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Update_gray_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerViewsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Views_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectManagerViewsGrayAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_Views_Gray_auto-darkmode.svg";

    /// <summary>
    /// This property is the other one in the class without an Obsolete attribute, so using it gives
    /// no warning. Like every member here, it re-reads its literal on each access, and because C#
    /// string literals are interned, each read returns the same string instance.
    /// </summary>
    public static string Svg_ObjectManagerViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ObjectManager_View_auto-darkmode.svg";

    /// <summary>
    /// The Object_Snap_ file names become ObjectSnap in the property names. The underscore between
    /// Object and Snap is dropped like any other.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapCenterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Center_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapDisableEnableObjectSnapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Disable_enable_object_snap_auto-darkmode.svg";

    /// <summary>
    /// Example: End_Point_Mid_Cen_Int_Tan_Perp_and_Quad becomes EndPointMidCenIntTanPerpAndQuad.
    /// The lowercase and becomes And, and the short words are kept exactly as written.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapEndPointMidCenIntTanPerpAndQuadAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_End_Point_Mid_Cen_Int_Tan_Perp_and_Quad_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapGridSizeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Grid_size_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapHideObjectSnapToolbarAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Hide_Object_Snap_toolbar_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapIntersectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Intersection_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapNoObjectSnapAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_No_object_snap_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOrthoToggleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Ortho_toggle_auto-darkmode.svg";

    /// <summary>
    /// The file names mix Osnap and OSnap, and the property names copy each one exactly, as in
    /// Svg_ObjectSnapOsnapAlongLineAutoDarkmodeSvg and
    /// Svg_ObjectSnapOSnapAlongParallelAutoDarkmodeSvg. C# identifiers are case-sensitive, so
    /// guessing the wrong casing fails to compile.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOsnapAlongLineAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Osnap_Along_line_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapAlongParallelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_Along_parallel_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOsnapBetweenAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Osnap_Between_auto-darkmode.svg";

    /// <summary>
    /// This string is one of the longest here, yet it follows the same rule:
    /// Clear_persistent_object_snaps becomes ClearPersistentObjectSnaps.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapClearPersistentObjectSnapsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_Clear_persistent_object_snaps_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapEndAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_End_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapFromAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_From_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapKnotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_Knot_auto-darkmode.svg";

    /// <summary>
    /// Osnap_Midpoint uses the lowercase-s Osnap again, while its neighbours OSnap_Knot and
    /// OSnap_Near use OSnap.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOsnapMidpointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Osnap_Midpoint_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapNearAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_Near_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapOnCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_On_curve_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapOnPolysurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_On_polysurface_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapOnSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_On_surface_auto-darkmode.svg";

    /// <summary>
    /// Osnap_point has a lowercase point in the file name and a capital Point in the property. The
    /// string keeps the lowercase form, and lookups must use it.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOsnapPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Osnap_point_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOSnapVertexAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_OSnap_Vertex_auto-darkmode.svg";

    /// <summary>
    /// Perpendicular_from and Perpendicular_to are two icons. Their properties differ only in the
    /// final From or To.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPerpendicularFromAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Perpendicular_from_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPerpendicularToAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Perpendicular_to_auto-darkmode.svg";

    /// <summary>
    /// After Object_Snap_Persistent_, words such as center and end are lowercase in the file names
    /// but capitalized in the properties. The entry listed just below these two uses
    /// Persistent_End_Point with capitals.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentCenterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_center_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentEndAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_end_auto-darkmode.svg";

    /// <summary>
    /// This persistent form repeats the long End_Point...Quad name with Persistent_ in front. It is
    /// a separate string from the non-persistent one above.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentEndPointMidCenIntTanPerpAndQuadAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_End_Point_Mid_Cen_Int_Tan_Perp_and_Quad_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentIntersectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_intersection_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentKnotAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_knot_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentMidpointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_midpoint_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentNearAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_near_auto-darkmode.svg";

    /// <summary>
    /// Persistent_on_curve and OSnap_On_curve, listed earlier, name different files. Their
    /// properties are told apart by Persistent versus OSnap, and the strings also differ in the
    /// case of on.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapPersistentOnCurveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Object_Snap_Persistent_on_curve_auto-darkmode.svg";

  }
}
