/*
 * Maps icon identifiers to fixed, dotted SVG resource names, one read-only static property per
 * icon, each returning a constant string literal under the Rhino.UI.Resources.svg prefix. Nothing
 * is computed and no state is kept, so the properties can be read in any order and as often as
 * needed. Many entries carry the Obsolete attribute, which flags their use at build time but
 * leaves the returned string unchanged. The class is partial, so these properties join members
 * declared under the same class name elsewhere, and every property name must be unique across all
 * of its parts. The System import lets the short Obsolete attribute name resolve.
 */
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Each property name is built from its resource name by dropping the prefix, the separators
    /// and the .svg extension, capitalizing the first letter of each segment, and appending Svg.
    /// For example, General_Utility_General_Utility_Mean_Curves.svg becomes
    /// GeneralUtilityGeneralUtilityMeanCurvesSvg. The name and the literal are written out
    /// separately, so renaming the property leaves the string alone, and the reverse is also true.
    /// </summary>
    public static string GeneralUtilityGeneralUtilityMeanCurvesSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Mean_Curves.svg";

    /// <summary>
    /// The attribute gets only a message and no error flag, so any use of this member raises a
    /// warning rather than failing the build. The getter still returns the literal unchanged. Every
    /// obsolete entry in this file uses this same message text.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeneralUtilityGeneralUtilityMeanSurfaceSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Mean_Surface.svg";

    /// <summary>
    /// This entry has no attribute, so callers can use it without a warning. Active and obsolete
    /// entries are mixed together within each name group, and the name pattern alone does not show
    /// which ones are marked.
    /// </summary>
    public static string GeneralUtilityGeneralUtilityRemoveOverlappedPointsSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Remove_overlapped_points.svg";

    /// <summary>
    /// Each getter is an expression body over a string literal, so every read returns the same
    /// interned string instance and allocates nothing. For one property, comparing two results by
    /// reference or by value gives the same answer.
    /// </summary>
    public static string GeneralUtilityGeneralUtilitySerializeEdgesSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Serialize_edges.svg";

    /// <summary>
    /// The segment Objects_Name already starts with capitals, so it passes into the property name
    /// as ObjectsName with no change beyond removing the underscore.
    /// </summary>
    public static string GeneralUtilityGeneralUtilitySerializeObjectsNameSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Serialize_Objects_Name.svg";

    /// <summary>
    /// The segment Serialize_points gains a capital P in the property name, SerializePoints, while
    /// the returned literal keeps the lowercase p. Only the identifier carries the added capital.
    /// </summary>
    public static string GeneralUtilityGeneralUtilitySerializePointsSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Serialize_points.svg";

    /// <summary>
    /// Keeping an obsolete member in place lets existing callers still compile, at the cost of the
    /// warning. Taking it out would turn those uses into errors for a missing member.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeneralUtilityGeneralUtilitySurfaceFromControlGridSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Surface_from_Control_Grid.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeneralUtilityGeneralUtilitySurfaceFromGridSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Surface_from_Grid.svg";

    /// <summary>
    /// As a traced example, Tag_objects_names gives the segments Tag, objects and names. These are
    /// capitalized to TagObjectsNames, placed after the doubled GeneralUtility prefix, and followed
    /// by Svg.
    /// </summary>
    public static string GeneralUtilityGeneralUtilityTagObjectsNamesSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Tag_objects_names.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeneralUtilityGeneralUtilityTagWithSerializedDataSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Tag_with_serialized_data.svg";

    public static string GeneralUtilityGeneralUtilityUnifyCurvesDirectionSvg => "Rhino.UI.Resources.svg.General_Utility_General_Utility_Unify_Curves_Direction.svg";

    /// <summary>
    /// A single leading segment pair with nothing after it gives a group-level entry:
    /// Geometry_Fix.svg maps to GeometryFixSvg. The entries that follow repeat this pair as their
    /// prefix, but each one is a separate property with its own literal.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixSvg => "Rhino.UI.Resources.svg.Geometry_Fix.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixEdgeToolsJoin2NakedEdgesSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Edge_Tools_Join_2_naked_edges.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixInvertHideSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Invert_Hide.svg";

    /// <summary>
    /// Digits stay attached to the word before them when the underscores are removed, so Main1_Join
    /// becomes Main1Join in the identifier.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixMain1JoinSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Main1_Join.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixMain1SolidsSidebarTrimSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Main1_Solids_Sidebar_Trim.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixMain2ExplodeSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Main2_Explode.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixMain2SplitSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Main2_Split.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixMain2SplitSurfaceByIsocurveSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Main2_Split_surface_by_isocurve.svg";

    /// <summary>
    /// This entry is active inside a group where most neighbours are marked obsolete. The attribute
    /// applies to one member only, so marking GeometryFixSvg has no effect on this property.
    /// </summary>
    public static string GeometryFixOrganicHideObjectsSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Organic_Hide_objects.svg";

    public static string GeometryFixOrganicShowObjectsSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Organic_Show_objects.svg";

    public static string GeometryFixPointsOffSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Points_off.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixStandardUndoRedoSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Standard_Undo_Redo.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixStandardUndoUndoSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Standard_Undo_Undo.svg";

    /// <summary>
    /// Segments are copied as written apart from the first-letter capital, so capitalized tokens
    /// such as STL and V6 pass through unchanged. That is why this long identifier can be matched
    /// back to its literal word for word.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixSTLToolsEdgeToolsNewInV6RemovNakedMicroEdgesSvg => "Rhino.UI.Resources.svg.Geometry_Fix_STL_Tools_Edge_Tools_New_in_V6_Remov_naked_micro_edges.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixSurfaceToolsDetachTrimSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Surface_Tools_Detach_trim.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixSurfaceToolsShrinkTrimmedSurfaceToEdgeSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Surface_Tools_Shrink_trimmed_surface_to_edge.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixTransformSmoothSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Transform_Smooth.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GeometryFixUntrimSurfaceSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Untrim_surface.svg";

    public static string GeometryFixVisibilityShowSelectedObjectsSvg => "Rhino.UI.Resources.svg.Geometry_Fix_Visibility_Show_selected_objects.svg";

    /// <summary>
    /// The resource stem has no underscores, so the property name is just the stem,
    /// GrasshopperPluginList, followed by Svg.
    /// </summary>
    public static string GrasshopperPluginListSvg => "Rhino.UI.Resources.svg.GrasshopperPluginList.svg";

    /// <summary>
    /// This is the group-level entry for the Grid_Utility names. The grid entries below it repeat
    /// Grid_Utility twice in their literals, and therefore repeat GridUtility twice in their
    /// identifiers.
    /// </summary>
    public static string GridUtilitySvg => "Rhino.UI.Resources.svg.Grid_Utility.svg";

    public static string GridUtilityGridUtilityChangeGridDensitySvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Change_grid_density.svg";

    public static string GridUtilityGridUtilityChangeGridSeamSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Change_Grid_Seam.svg";

    public static string GridUtilityGridUtilityCleanOverlapedGridPointsSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Clean_overlaped_grid_points.svg";

    public static string GridUtilityGridUtilityCloseGridSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Close_grid.svg";

    public static string GridUtilityGridUtilityCompactGridToRemoveHolesSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Compact_grid_to_remove_holes.svg";

    /// <summary>
    /// This name and the next one differ only in the word Diagonal versus Diamond, in both the
    /// identifier and the literal. Each still returns its own distinct string.
    /// </summary>
    public static string GridUtilityGridUtilityConvertRectangularGridToDiagonalOneSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Convert_rectangular_grid_to_diagonal_one.svg";

    public static string GridUtilityGridUtilityConvertRectangularGridToDiamondOneSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Convert_rectangular_grid_to_diamond_one.svg";

    public static string GridUtilityGridUtilityExtendGridSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Extend_grid.svg";

    public static string GridUtilityGridUtilityExtractCenterGridSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Extract_center_grid.svg";

    public static string GridUtilityGridUtilityMeanGridsSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Mean_Grids.svg";

    public static string GridUtilityGridUtilityOffsetGridByImageHeightfieldSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Offset_grid_by_image_heightfield.svg";

    public static string GridUtilityGridUtilityOffsetPointsSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Offset_points.svg";

    /// <summary>
    /// The obsolete message names no replacement member, and nothing in this class links this entry
    /// to any other property, including the active reverse-rows entry below it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GridUtilityGridUtilityReverseGridUAndOrVDirectionsSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Reverse_grid_U_and_or_V_directions.svg";

    public static string GridUtilityGridUtilityReverseRowsDirectionSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Reverse_rows_direction.svg";

    /// <summary>
    /// The literal segment and_or loses its underscore and becomes AndOr, so the property name
    /// itself does not show where the separators were.
    /// </summary>
    public static string GridUtilityGridUtilityShiftGridRowsAndOrColumnsSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Shift_grid_rows_and_or_columns.svg";

    public static string GridUtilityGridUtilityShuffleGridPointsUsingAttratorsSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Shuffle_grid_points_using_attrators.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GridUtilityGridUtilitySwapGridUVDirectionsSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Swap_grid_UV_directions.svg";

    public static string GridUtilityGridUtilityTrimGridSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Trim_grid.svg";

    /// <summary>
    /// The number segment 2 merges with the words on both sides, giving Weave2GridsIntoOneGrid.
    /// Once the underscores are gone, no separator remains between the digit and the letters.
    /// </summary>
    public static string GridUtilityGridUtilityWeave2GridsIntoOneGridSvg => "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Weave_2_grids_into_one_grid.svg";

    /// <summary>
    /// This is the group-level entry for the Grouping names. It is active, while every Grouping
    /// entry after it in this file is marked obsolete.
    /// </summary>
    public static string GroupingSvg => "Rhino.UI.Resources.svg.Grouping.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GroupingAddToGroupSvg => "Rhino.UI.Resources.svg.Grouping_Add_to_group.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GroupingMain1MainGroupSvg => "Rhino.UI.Resources.svg.Grouping_Main1_Main_Group.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GroupingMain1MainUngroupSvg => "Rhino.UI.Resources.svg.Grouping_Main1_Main_Ungroup.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GroupingRemoveFromGroupSvg => "Rhino.UI.Resources.svg.Grouping_Remove_from_group.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GroupingSetGroupNameSvg => "Rhino.UI.Resources.svg.Grouping_Set_group_name.svg";

    /// <summary>
    /// This is the group-level entry for the Gumball names. It stays active while the alignment,
    /// autoreset and relocate entries after it are marked.
    /// </summary>
    public static string GumballSvg => "Rhino.UI.Resources.svg.Gumball.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GumballGumballAlignmentCPlaneSvg => "Rhino.UI.Resources.svg.Gumball_Gumball_Alignment_CPlane.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GumballGumballAlignmentToObjectSvg => "Rhino.UI.Resources.svg.Gumball_Gumball_Alignment_to_Object.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GumballGumballAlignmentToWorldSvg => "Rhino.UI.Resources.svg.Gumball_Gumball_Alignment_to_World.svg";

    /// <summary>
    /// The segments New_in_V6 become NewInV6, with the lowercase in capitalized and V6 kept as
    /// written.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GumballNewInV6GumballAutoresetSvg => "Rhino.UI.Resources.svg.Gumball_New_in_V6_Gumball_Autoreset.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string GumballRelocateGumballSvg => "Rhino.UI.Resources.svg.Gumball_Relocate_gumball.svg";

    public static string HelpSvg => "Rhino.UI.Resources.svg.Help.svg";

    public static string HelpCommandContextHelpSvg => "Rhino.UI.Resources.svg.Help_Command_context_help.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HelpDisplayAllCommandsSvg => "Rhino.UI.Resources.svg.Help_Display_all_commands.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HelpStandardHelpTopicsSvg => "Rhino.UI.Resources.svg.Help_Standard_Help_topics.svg";

    public static string HideClustersSvg => "Rhino.UI.Resources.svg.Hide_Clusters.svg";

    /// <summary>
    /// The group-level History entry is obsolete, yet HistoryRecordHistorySvg and the other active
    /// History entries carry no attribute. Each member's status is set on its own, not inherited
    /// from a shared prefix.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HistorySvg => "Rhino.UI.Resources.svg.History.svg";

    public static string HistoryRecordHistorySvg => "Rhino.UI.Resources.svg.History_Record_history.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HistorySelectHistorySelectChildrenSvg => "Rhino.UI.Resources.svg.History_Select_History_Select_children.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HistorySelectHistorySelectParentsSvg => "Rhino.UI.Resources.svg.History_Select_History_Select_parents.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HistorySelectSelectHistorySelectObjectsWithHistorySvg => "Rhino.UI.Resources.svg.History_Select_Select_History_Select_objects_with_history.svg";

    public static string HistoryStopHistoryRecordingSvg => "Rhino.UI.Resources.svg.History_Stop_history_recording.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HistoryUnlockObjectsWithHistorySvg => "Rhino.UI.Resources.svg.History_Unlock_objects_with_history.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HistoryUpdateHistoryOnAllObjectsSvg => "Rhino.UI.Resources.svg.History_Update_history_on_all_objects.svg";

    public static string HistoryUpdateHistoryOnSelectedObjectsSvg => "Rhino.UI.Resources.svg.History_Update_history_on_selected_objects.svg";

    /// <summary>
    /// The Holes group-level entry and some of its children are obsolete, while the array-polar,
    /// make, move, copy, revolved, rotate and untrim-holes entries stay active.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HolesSvg => "Rhino.UI.Resources.svg.Holes.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HolesSolidEditingSolidToolsPlaceHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Editing_Solid_Tools_Place_hole.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HolesSolidEditingSolidToolsRoundHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Editing_Solid_Tools_Round_hole.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HolesSolidToolsArrayHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Array_hole.svg";

    public static string HolesSolidToolsArrayHolePolarSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Array_hole_polar.svg";

    public static string HolesSolidToolsMakeHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Make_hole.svg";

    public static string HolesSolidToolsMoveHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Move_hole.svg";

    public static string HolesSolidToolsNewInV6CopyHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_New_in_V6_Copy_Hole.svg";

    public static string HolesSolidToolsRevolvedHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Revolved_hole.svg";

    public static string HolesSolidToolsRotateHoleSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Rotate_hole.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HolesSolidToolsUntrimAllHolesSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Untrim_all_holes.svg";

    public static string HolesSolidToolsUntrimHolesSvg => "Rhino.UI.Resources.svg.Holes_Solid_Tools_Untrim_holes.svg";

    /// <summary>
    /// Capital letters in a segment are never lowered, so HTML stays HTML and the property is
    /// HTMLSvg, not HtmlSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HTMLSvg => "Rhino.UI.Resources.svg.HTML.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HTMLHideWebBrowserSvg => "Rhino.UI.Resources.svg.HTML_Hide_web_browser.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string HTMLUtilitiesWebBrowserSvg => "Rhino.UI.Resources.svg.HTML_Utilities_Web_browser.svg";

    public static string IntersectSelfSvg => "Rhino.UI.Resources.svg.IntersectSelf.svg";

    /// <summary>
    /// This is the group-level entry for the Isometric names. The four entries that follow append a
    /// two-letter compass suffix, and each returns its own literal.
    /// </summary>
    public static string IsometricSvg => "Rhino.UI.Resources.svg.Isometric.svg";

    public static string IsometricIsometricNESvg => "Rhino.UI.Resources.svg.Isometric_Isometric_NE.svg";

    public static string IsometricIsometricNWSvg => "Rhino.UI.Resources.svg.Isometric_Isometric_NW.svg";

    public static string IsometricIsometricSESvg => "Rhino.UI.Resources.svg.Isometric_Isometric_SE.svg";

    public static string IsometricIsometricSWSvg => "Rhino.UI.Resources.svg.Isometric_Isometric_SW.svg";

    public static string LayerBookSvg => "Rhino.UI.Resources.svg.LayerBook.svg";

    /// <summary>
    /// The literal LayerBook_LayerBook.svg differs from LayerBook.svg, so this property and
    /// LayerBookSvg return different strings even though the names look alike.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerBookLayerBookSvg => "Rhino.UI.Resources.svg.LayerBook_LayerBook.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerBookLayerbookNextSvg => "Rhino.UI.Resources.svg.LayerBook_Layerbook_Next.svg";

    public static string LayerBookLayerbookPauseSvg => "Rhino.UI.Resources.svg.LayerBook_Layerbook_Pause.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerBookLayerbookPreviousSvg => "Rhino.UI.Resources.svg.LayerBook_Layerbook_Previous.svg";

    /// <summary>
    /// A lowercase b in Layerbook is kept, so this identifier differs from the LayerBook entries
    /// only by letter case. C# identifiers are case-sensitive, so both spellings coexist as
    /// separate members.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerbookPrepareToSaveSvg => "Rhino.UI.Resources.svg.Layerbook_Prepare_to_save.svg";

    /// <summary>
    /// The segment ChangeToCurrentLayer is already in Pascal case, so it passes into the identifier
    /// unchanged after Layer.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerChangeToCurrentLayerSvg => "Rhino.UI.Resources.svg.Layer_ChangeToCurrentLayer.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerChangeObjectLayerSvg => "Rhino.UI.Resources.svg.Layer_Change_object_layer.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerCloseLayersSvg => "Rhino.UI.Resources.svg.Layer_Close_layers.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerCopyObjectsToLayerSvg => "Rhino.UI.Resources.svg.Layer_Copy_objects_to_layer.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerDuplicateLayerSvg => "Rhino.UI.Resources.svg.Layer_Duplicate_layer.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerMatchObjectLayerSvg => "Rhino.UI.Resources.svg.Layer_Match_object_layer.svg";

    public static string LayerOneLayerOffSvg => "Rhino.UI.Resources.svg.Layer_One_layer_off.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerSetCurrentLayerSvg => "Rhino.UI.Resources.svg.Layer_Set_current_layer.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayerSetCurrentLayerToObjectSvg => "Rhino.UI.Resources.svg.Layer_Set_current_layer_to_object.svg";

    public static string LayerStandardLayersSvg => "Rhino.UI.Resources.svg.Layer_Standard_Layers.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayoutImportLayoutSvg => "Rhino.UI.Resources.svg.Layout_ImportLayout.svg";

    /// <summary>
    /// As a traced example, Layout_panel_new_in_v7 gives the segments panel, new, in and v7. These
    /// are capitalized to PanelNewInV7, placed after Layout, and followed by Svg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LayoutPanelNewInV7Svg => "Rhino.UI.Resources.svg.Layout_panel_new_in_v7.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LensLengthSvg => "Rhino.UI.Resources.svg.Lens_Length.svg";

    /// <summary>
    /// Zero-digit segments are kept as they are, so Lens_Length_00_Dolly_zoom_00 becomes
    /// LensLength00DollyZoom00 with both 00 tokens in place.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LensLength00DollyZoom00Svg => "Rhino.UI.Resources.svg.Lens_Length_00_Dolly_zoom_00.svg";

    /// <summary>
    /// This literal separates its words with a space instead of an underscore. The space is dropped
    /// from the identifier but kept in the returned string exactly as written.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LightToolsSvg => "Rhino.UI.Resources.svg.Light Tools.svg";

    public static string LightsSvg => "Rhino.UI.Resources.svg.Lights.svg";

    public static string LightsPropertiesRenderToolsLightPropertiesSvg => "Rhino.UI.Resources.svg.Lights_Properties_Render_Tools_Light_properties.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LightsRenderToolsBounceHighlightSvg => "Rhino.UI.Resources.svg.Lights_Render_Tools_Bounce_highlight.svg";

    public static string LightsRenderToolsDirectionalLightSvg => "Rhino.UI.Resources.svg.Lights_Render_Tools_Directional_light.svg";

    public static string LightsRenderToolsEditLightByHighlightSvg => "Rhino.UI.Resources.svg.Lights_Render_Tools_Edit_light_by_highlight.svg";

    public static string LightsRenderToolsLinearLightSvg => "Rhino.UI.Resources.svg.Lights_Render_Tools_Linear_light.svg";

    public static string LightsRenderToolsPointLightSvg => "Rhino.UI.Resources.svg.Lights_Render_Tools_Point_light.svg";

    public static string LightsRenderToolsRectangularLightSvg => "Rhino.UI.Resources.svg.Lights_Render_Tools_Rectangular_light.svg";

    public static string LightsRenderToolsStandardSpotlightSvg => "Rhino.UI.Resources.svg.Lights_Render_Tools_Standard_Spotlight.svg";

    /// <summary>
    /// Both Light Tools and Light_Tools collapse to LightTools in the property names. The
    /// identifier therefore does not show which separator its literal uses, and only the literal
    /// itself settles it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LightToolsRenderToolsAddASpotlightFromCurrentViewSvg => "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Add_a_spotlight_from_current_view.svg";

    public static string LightToolsRenderToolsEditLightByLookingSvg => "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Edit_light_by_looking.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LightToolsRenderToolsNewSpotlightByLookingSvg => "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_New_spotlight_by_looking.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LightToolsRenderToolsSetSpotlightToViewSvg => "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Set_spotlight_to_view.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LightToolsRenderToolsSetViewToSpotlightSvg => "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Set_view_to_spotlight.svg";

    /// <summary>
    /// This is the group-level entry for the Lines names. It and every Lines entry after it are
    /// marked obsolete, and each still returns its literal when read.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesSvg => "Rhino.UI.Resources.svg.Lines.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingLineSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingLineNormalToSurfaceSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Normal_To_Surface.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingLinePerpendicularFromCurveSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Perpendicular_from_curve.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingLinePerpendicularToCurveSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Perpendicular_to_curve.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingLineTangentFromCurveSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Tangent_from_curve.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingLineVerticalToCPlaneSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Vertical_To_CPlane.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingLineVerticalToCPlaneFromMidpointSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Vertical_to_CPlane_from_midpoint.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesCurveDrawingSurfaceNormalBothSidesSvg => "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Surface_normal_both_sides.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesLineAngledSvg => "Rhino.UI.Resources.svg.Lines_Line_Angled.svg";

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesLineAngledFromMidpointSvg => "Rhino.UI.Resources.svg.Lines_Line_Angled_from_midpoint.svg";

    /// <summary>
    /// The last entry follows the same pattern as the rest. Line_Bisector becomes LineBisector
    /// after the Lines prefix, and the getter returns its literal even though the member is marked
    /// obsolete.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string LinesLineBisectorSvg => "Rhino.UI.Resources.svg.Lines_Line_Bisector.svg";
  }
}
