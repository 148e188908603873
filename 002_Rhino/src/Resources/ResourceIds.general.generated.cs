/*
 * Maps SVG icon resources to fixed resource-name strings, each exposed as a read-only static
 * property so code can name an icon through a compile-checked member instead of typing the string.
 * Every getter returns a single string literal: the prefix Rhino.UI.Resources.svg, a dot, then the
 * file name. No member holds or shares state, so the properties can be read in any order and any
 * number of times. All but two members carry Obsolete with the same message. The two without it
 * are the Show_objects and Show_selected_objects icons; the using directive supplies that
 * attribute.
 */
using System;

namespace Rhino.Resources
{
  /// <summary>
  /// Contains numeric IDs for every resource. Useful if you need to interact with resource IDs and numbers instead of static types.
  /// </summary>
  public static partial class ResourceIds
  {
    // AUTO-GENERATED NO MANUAL CODE IN THIS FILE

    #region Svg

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilitySurfaceFromControlGridAutoDarkmodeSvg
    {
      // The getter has no setter and no backing field. Each read evaluates the literal below, so
      // the value cannot be changed at run time and nothing needs to be initialized first.
      get
      {
        // The string splits on dots into the prefix Rhino.UI.Resources.svg and the file name. The
        // member name comes from the file name with underscores and the hyphen dropped and each
        // word capitalized. For example, Surface_from_Control_Grid_auto-darkmode.svg turns into
        // SurfaceFromControlGridAutoDarkmodeSvg, after Svg_ and the doubled group name.
        return "Rhino.UI.Resources.svg.General_Utility_General_Utility_Surface_from_Control_Grid_auto-darkmode.svg";
      }
    }

    /// <summary>
    /// Obsolete given only a message, with no error flag, makes the compiler warn rather than fail
    /// at each source reference, unless warnings are treated as errors. The getter still returns
    /// the same string, so existing callers keep working.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilitySurfaceFromGridAutoDarkmodeSvg
    {
      // Reading this property does not depend on any other member. There is no static constructor
      // or field, so touching one icon name never runs code for another.
      get
      {
        // Because this is a static property and not a const, assemblies compiled against it read
        // the string at run time rather than embedding the literal in their own code.
        return "Rhino.UI.Resources.svg.General_Utility_General_Utility_Surface_from_Grid_auto-darkmode.svg";
      }
    }

    /// <summary>
    /// The Obsolete warning is raised only for references in compiled source. Finding this member
    /// by reflection or by its name as a string produces no warning.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityTagObjectsNamesAutoDarkmodeSvg
    {
      get
      {
        // Words keep their own case inside the string, here the lower-case objects_names, while
        // the member name capitalizes them as ObjectsNames. The exact casing therefore lives only
        // in the returned value.
        return "Rhino.UI.Resources.svg.General_Utility_General_Utility_Tag_objects_names_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityTagWithSerializedDataAutoDarkmodeSvg
    {
      get
      {
        // Multi-word phrases are joined the same way: Tag_with_serialized_data becomes
        // TagWithSerializedData, with every underscore gone and each word starting with a capital.
        return "Rhino.UI.Resources.svg.General_Utility_General_Utility_Tag_with_serialized_data_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeneralUtilityGeneralUtilityUnifyCurvesDirectionAutoDarkmodeSvg
    {
      get
      {
        // An already capitalized word such as Curves or Direction passes through unchanged; only
        // lower-case initials are raised when the member name is formed.
        return "Rhino.UI.Resources.svg.General_Utility_General_Utility_Unify_Curves_Direction_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixAutoDarkmodeSvg
    {
      get
      {
        // This is the shortest entry in the Geometry_Fix group: the file name is just the group
        // followed by the suffix, giving Svg_GeometryFixAutoDarkmodeSvg.
        return "Rhino.UI.Resources.svg.Geometry_Fix_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixEdgeToolsJoin2NakedEdgesAutoDarkmodeSvg
    {
      get
      {
        // Digits stay in place and attach to the word before them. Join_2_naked_edges becomes
        // Join2NakedEdges, with no separator left around the number.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Edge_Tools_Join_2_naked_edges_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixInvertHideAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Invert_Hide_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixMain1JoinAutoDarkmodeSvg
    {
      get
      {
        // Main1 keeps its digit attached, as in the file name. The next entry adds only _Copy, so
        // the two member names differ by the single word Copy.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Main1_Join_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixMain1JoinCopyAutoDarkmodeSvg
    {
      get
      {
        // The string differs from the Main1_Join one only by _Copy before the suffix. Editing
        // either literal would make both point at the same name or at neither of these two.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Main1_Join_Copy_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixMain1SolidsSidebarTrimAutoDarkmodeSvg
    {
      get
      {
        // Deeply nested file names simply chain every segment, so Main1_Solids_Sidebar_Trim
        // becomes Main1SolidsSidebarTrim in the member name.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Main1_Solids_Sidebar_Trim_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixMain2ExplodeAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Main2_Explode_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixMain2SplitAutoDarkmodeSvg
    {
      get
      {
        // Main2_Split and the following Main2_Split_surface_by_isocurve share a prefix. The longer
        // name is a separate member, not a variant selected from this one.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Main2_Split_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixMain2SplitSurfaceByIsocurveAutoDarkmodeSvg
    {
      get
      {
        // Lower-case words such as surface, by and isocurve are capitalized in the member name as
        // SplitSurfaceByIsocurve; the string keeps them lower case.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Main2_Split_surface_by_isocurve_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixOrganicHideObjectsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Organic_Hide_objects_auto-darkmode.svg";
      }
    }

    /// <summary>
    /// This member has no Obsolete attribute, so references compile without the warning its
    /// neighbours produce. Otherwise it behaves like them, returning one literal on every read.
    /// </summary>
    public static string Svg_GeometryFixOrganicShowObjectsAutoDarkmodeSvg
    {
      get
      {
        // Organic_Show_objects pairs with the obsolete Organic_Hide_objects above. Only this one
        // of the pair is unmarked, so only this one reads without a warning.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Organic_Show_objects_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixPointsOffAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Points_off_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixStandardUndoRedoAutoDarkmodeSvg
    {
      get
      {
        // Undo_Redo and Undo_Undo in the next member differ only in their last word, and so do
        // their member names, StandardUndoRedo and StandardUndoUndo.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Standard_Undo_Redo_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixStandardUndoUndoAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Standard_Undo_Undo_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixSTLToolsEdgeToolsNewInV6RemovNakedMicroEdgesAutoDarkmodeSvg
    {
      get
      {
        // STL stays all capitals, and New_in_V6 becomes NewInV6. The segment Remov is carried
        // unchanged into RemovNakedMicroEdges, since names are formed directly from the file name.
        return "Rhino.UI.Resources.svg.Geometry_Fix_STL_Tools_Edge_Tools_New_in_V6_Remov_naked_micro_edges_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixSurfaceToolsDetachTrimAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Surface_Tools_Detach_trim_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixSurfaceToolsShrinkTrimmedSurfaceToEdgeAutoDarkmodeSvg
    {
      get
      {
        // Long names are not shortened. Every segment of
        // Surface_Tools_Shrink_trimmed_surface_to_edge appears in the member name, however long it
        // becomes.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Surface_Tools_Shrink_trimmed_surface_to_edge_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixTransformSmoothAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Transform_Smooth_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GeometryFixUntrimSurfaceAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Geometry_Fix_Untrim_surface_auto-darkmode.svg";
      }
    }

    /// <summary>
    /// This is the second of the two members without Obsolete. Like the Show_objects entry, it can
    /// be referenced without a compiler warning.
    /// </summary>
    public static string Svg_GeometryFixVisibilityShowSelectedObjectsAutoDarkmodeSvg
    {
      get
      {
        // Visibility_Show_selected_objects becomes VisibilityShowSelectedObjects. The Geometry_Fix
        // group prefix is kept in front, as for every entry in that group.
        return "Rhino.UI.Resources.svg.Geometry_Fix_Visibility_Show_selected_objects_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GrasshopperPluginListAutoDarkmodeSvg
    {
      get
      {
        // GrasshopperPluginList is already one camel-case word with no underscores. The only
        // additions are the Svg_ prefix and the AutoDarkmodeSvg ending taken from the suffix and
        // extension.
        return "Rhino.UI.Resources.svg.GrasshopperPluginList_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityAutoDarkmodeSvg
    {
      get
      {
        // Grid_Utility on its own gives the group entry. The entries after it repeat the group
        // twice, as Grid_Utility_Grid_Utility, which gives GridUtilityGridUtility in their member
        // names.
        return "Rhino.UI.Resources.svg.Grid_Utility_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityChangeGridDensityAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Change_grid_density_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityChangeGridSeamAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Change_Grid_Seam_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityCleanOverlapedGridPointsAutoDarkmodeSvg
    {
      get
      {
        // The spelling overlaped is carried unchanged into CleanOverlapedGridPoints. Member names
        // follow file names letter for letter apart from case and separators.
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Clean_overlaped_grid_points_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityCloseGridAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Close_grid_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityCompactGridToRemoveHolesAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Compact_grid_to_remove_holes_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityConvertRectangularGridToDiagonalOneAutoDarkmodeSvg
    {
      get
      {
        // This and the next member differ only in diagonal versus diamond. A one-word change in
        // the file name produces a one-word change in the member name.
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Convert_rectangular_grid_to_diagonal_one_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityConvertRectangularGridToDiamondOneAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Convert_rectangular_grid_to_diamond_one_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityExtendGridAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Extend_grid_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityExtractCenterGridAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Extract_center_grid_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityMeanGridsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Mean_Grids_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityOffsetGridByImageHeightfieldAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Offset_grid_by_image_heightfield_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityOffsetPointsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Offset_points_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityReverseGridUAndOrVDirectionsAutoDarkmodeSvg
    {
      get
      {
        // Single letters stay capital and are joined with no separator: U_and_or_V becomes
        // UAndOrV, and the file's lower-case and and or become And and Or.
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Reverse_grid_U_and_or_V_directions_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityReverseRowsDirectionAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Reverse_rows_direction_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityShiftGridRowsAndOrColumnsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Shift_grid_rows_and_or_columns_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityShuffleGridPointsUsingAttratorsAutoDarkmodeSvg
    {
      get
      {
        // The word attrators passes through as Attrators. Neither the string nor the member name
        // is corrected or expanded.
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Shuffle_grid_points_using_attrators_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilitySwapGridUVDirectionsAutoDarkmodeSvg
    {
      get
      {
        // UV stays together as one capitalized word, giving SwapGridUVDirections. It is not split
        // into separate U and V words.
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Swap_grid_UV_directions_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityTrimGridAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Trim_grid_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GridUtilityGridUtilityWeave2GridsIntoOneGridAutoDarkmodeSvg
    {
      get
      {
        // The digit 2 between Weave and grids attaches to both neighbours, giving
        // Weave2GridsIntoOneGrid.
        return "Rhino.UI.Resources.svg.Grid_Utility_Grid_Utility_Weave_2_grids_into_one_grid_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GroupingAddToGroupAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grouping_Add_to_group_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GroupingAutoDarkmodeSvg
    {
      get
      {
        // Grouping_auto-darkmode is the group alone plus the suffix. It gives the short member
        // Svg_GroupingAutoDarkmodeSvg, like the Geometry_Fix and Grid_Utility group entries.
        return "Rhino.UI.Resources.svg.Grouping_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GroupingMain1MainGroupAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grouping_Main1_Main_Group_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GroupingMain1MainUngroupAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grouping_Main1_Main_Ungroup_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GroupingRemoveFromGroupAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grouping_Remove_from_group_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GroupingSetGroupNameAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Grouping_Set_group_name_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GumballAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Gumball_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GumballGumballAlignmentCPlaneAutoDarkmodeSvg
    {
      get
      {
        // CPlane keeps its inner capital letter, because existing capitals in a word are left as
        // they are.
        return "Rhino.UI.Resources.svg.Gumball_Gumball_Alignment_CPlane_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GumballGumballAlignmentToObjectAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Gumball_Gumball_Alignment_to_Object_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GumballGumballAlignmentToWorldAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Gumball_Gumball_Alignment_to_World_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GumballNewInV6GumballAutoresetAutoDarkmodeSvg
    {
      get
      {
        // New_in_V6 sits inside the name again, here between Gumball and Gumball_Autoreset. It
        // becomes NewInV6 in the member name.
        return "Rhino.UI.Resources.svg.Gumball_New_in_V6_Gumball_Autoreset_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_GumballRelocateGumballAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Gumball_Relocate_gumball_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HatchGradientResetBoundaryAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Hatch_Gradient_Reset_Boundary_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HatchGradientResetBoundaryDarkAutoDarkmodeSvg
    {
      get
      {
        // The extra _dark_ before the suffix becomes Dark. The two reset-boundary names therefore
        // differ only by Dark, and both still end in AutoDarkmode.
        return "Rhino.UI.Resources.svg.Hatch_Gradient_Reset_Boundary_dark_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HatchReverseGradientColorsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Hatch_Reverse_Gradient_Colors_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HatchReverseGradientColorsDarkAutoDarkmodeSvg
    {
      get
      {
        // Reverse_Gradient_Colors_dark follows the same pattern as the reset-boundary pair,
        // producing the Dark variant next to the plain one.
        return "Rhino.UI.Resources.svg.Hatch_Reverse_Gradient_Colors_dark_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HelpCommandContextHelpAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Help_Command_context_help_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HelpDisplayAllCommandsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Help_Display_all_commands_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HelpStandardHelpTopicsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Help_Standard_Help_topics_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HideClustersAutoDarkmodeSvg
    {
      get
      {
        // Hide_Clusters is a top-level name with no group prefix repeated. It maps directly to
        // HideClusters.
        return "Rhino.UI.Resources.svg.Hide_Clusters_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistoryAutoDarkmodeSvg
    {
      get
      {
        // History_auto-darkmode is the History group entry. The members that follow add Select,
        // Update and other words after the group name.
        return "Rhino.UI.Resources.svg.History_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistoryRecordHistoryAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.History_Record_history_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistorySelectHistorySelectChildrenAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.History_Select_History_Select_children_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistorySelectHistorySelectParentsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.History_Select_History_Select_parents_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistorySelectSelectHistorySelectObjectsWithHistoryAutoDarkmodeSvg
    {
      get
      {
        // History_Select_Select_History_Select_objects_with_history keeps every repeated word.
        // Repetition in the file name is copied into the member name, not collapsed.
        return "Rhino.UI.Resources.svg.History_Select_Select_History_Select_objects_with_history_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistoryStopHistoryRecordingAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.History_Stop_history_recording_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistoryUnlockObjectsWithHistoryAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.History_Unlock_objects_with_history_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistoryUpdateHistoryOnAllObjectsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.History_Update_history_on_all_objects_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HistoryUpdateHistoryOnSelectedObjectsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.History_Update_history_on_selected_objects_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesAutoDarkmodeSvg
    {
      get
      {
        // Holes_auto-darkmode is the group entry for the hole icons. The members that follow nest
        // Solid_Tools or Solid_Editing_Solid_Tools after Holes.
        return "Rhino.UI.Resources.svg.Holes_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidEditingSolidToolsPlaceHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Editing_Solid_Tools_Place_hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidEditingSolidToolsRoundHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Editing_Solid_Tools_Round_hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsArrayHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Array_hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsArrayHolePolarAutoDarkmodeSvg
    {
      get
      {
        // Array_hole_polar differs from Array_hole above only by the added word polar. That yields
        // ArrayHolePolar as a separate member.
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Array_hole_polar_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsMakeHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Make_hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsMoveHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Move_hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsNewInV6CopyHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_New_in_V6_Copy_Hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsRevolvedHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Revolved_hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsRotateHoleAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Rotate_hole_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsUntrimAllHolesAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Untrim_all_holes_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HolesSolidToolsUntrimHolesAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Holes_Solid_Tools_Untrim_holes_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HTMLAutoDarkmodeSvg
    {
      get
      {
        // HTML keeps all capitals, so the member name starts with Svg_HTML and not Svg_Html.
        return "Rhino.UI.Resources.svg.HTML_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HTMLHideWebBrowserAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.HTML_Hide_web_browser_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HTMLUtilitiesWebBrowserAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.HTML_Utilities_Web_browser_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IntersectSelfAutoDarkmodeSvg
    {
      get
      {
        // IntersectSelf already joins two capitalized words with no underscore, so it passes
        // through unchanged.
        return "Rhino.UI.Resources.svg.IntersectSelf_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsometricAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Isometric_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsometricIsometricNEAutoDarkmodeSvg
    {
      get
      {
        // The compass suffix NE stays as two capitals. NW, SE and SW in the next three members
        // follow the same rule.
        return "Rhino.UI.Resources.svg.Isometric_Isometric_NE_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsometricIsometricNWAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Isometric_Isometric_NW_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsometricIsometricSEAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Isometric_Isometric_SE_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsometricIsometricSWAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Isometric_Isometric_SW_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerBookAdvancedLayerBookPrintAutoDarkmodeSvg
    {
      get
      {
        // Members are not strictly ordered by file name. LayerBook_auto-darkmode comes between two
        // LayerBook_Advanced entries, so find a member by its name, not by its position.
        return "Rhino.UI.Resources.svg.LayerBook_Advanced_LayerBook_Print_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerBookAutoDarkmodeSvg
    {
      get
      {
        // LayerBook_auto-darkmode is the group entry. It keeps the inner capital B that is also in
        // the group name.
        return "Rhino.UI.Resources.svg.LayerBook_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerBookAdvancedLayerBookViewsAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.LayerBook_Advanced_LayerBook_Views_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerBookLayerBookAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.LayerBook_LayerBook_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerBookLayerbookNextAutoDarkmodeSvg
    {
      get
      {
        // Inside the file name the word is Layerbook with a lower-case b. The member keeps
        // LayerbookNext while its group part stays LayerBook.
        return "Rhino.UI.Resources.svg.LayerBook_Layerbook_Next_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerBookLayerbookPauseAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.LayerBook_Layerbook_Pause_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerBookLayerbookPreviousAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.LayerBook_Layerbook_Previous_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerbookPrepareToSaveAutoDarkmodeSvg
    {
      get
      {
        // Here the group part itself is Layerbook with a lower-case b. The member starts
        // Svg_Layerbook and is distinct from the LayerBook members, since case differences carry
        // into member names.
        return "Rhino.UI.Resources.svg.Layerbook_Prepare_to_save_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerChangeToCurrentLayerAutoDarkmodeSvg
    {
      get
      {
        // ChangeToCurrentLayer is already camel case in the file name and passes through unchanged
        // after the Layer group part.
        return "Rhino.UI.Resources.svg.Layer_ChangeToCurrentLayer_auto-darkmode.svg";
      }
    }

    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LayerChangeObjectLayerAutoDarkmodeSvg
    {
      get
      {
        // Change_object_layer is formed by the same rules as every member above: words
        // capitalized, underscores and the hyphen removed, and the extension turned into Svg.
        return "Rhino.UI.Resources.svg.Layer_Change_object_layer_auto-darkmode.svg";
      }
    }

    #endregion Svg
  }

}
