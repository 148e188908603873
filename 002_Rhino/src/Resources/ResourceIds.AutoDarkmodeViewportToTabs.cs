/*
 * Supplies string names for SVG icon resources as static, read-only properties on the partial
 * class ResourceIds, each returning a fixed, dot-separated name that starts with
 * Rhino.UI.Resources. Most entries are auto-darkmode variants marked Obsolete. Code that still
 * reads them compiles with a warning rather than an error. A few plain variants, and RunSvg at the
 * end, carry no such mark. The properties only return names: nothing here loads, caches or checks
 * a resource, and there is no shared state or required call order.
 */
namespace Rhino.Resources;

public static partial class ResourceIds
{
    /// <summary>
    /// The Svg_ prefix on this and the following names matches the "svg" segment after
    /// Rhino.UI.Resources in the returned string. The rest of the name is the file stem with
    /// underscores and hyphens dropped and each word capitalised, ending in AutoDarkmodeSvg. For
    /// example, Viewport_Layout_Grid_display_off_auto-darkmode.svg becomes
    /// Svg_ViewportLayoutGridDisplayOffAutoDarkmodeSvg.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutGridDisplayOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Grid_display_off_auto-darkmode.svg";

    /// <summary>
    /// An ObsoleteAttribute built with only a message is not an error, so each reference to this
    /// property compiles with warning CS0618 and shows that message. At run time the getter still
    /// runs and returns its string as usual.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutGridDisplayOnAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Grid_display_on_auto-darkmode.svg";

    /// <summary>
    /// Each property is expression-bodied with no setter, so callers can read it but never assign
    /// it. Every read returns the same string literal, and because C# interns literals, repeated
    /// reads give the same string instance.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutMaximizeRestoreViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Maximize_restore_viewport_auto-darkmode.svg";

    /// <summary>
    /// This is the shortest form of the pattern: the stem "View" plus "_auto-darkmode.svg" under
    /// the svg segment maps to Svg_ + View + AutoDarkmodeSvg.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.View_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutNewFloatingPerspectiveViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_New_floating_perspective_viewport_auto-darkmode.svg";

    /// <summary>
    /// Words keep their order, so this entry and the floating perspective entry above differ only
    /// by the extra "perspective" word. That holds both in the property name and in the returned
    /// string.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutNewFloatingViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_New_floating_viewport_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutNewViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_New_Viewport_auto-darkmode.svg";

    /// <summary>
    /// The returned string keeps the file's own casing (Set_lens_length), while the property name
    /// capitalises every word. The property name cannot be used to rebuild the string's exact
    /// casing, so read the literal itself.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutSetLensLengthAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Set_lens_length_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutSplitViewportHorizontallyAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Split_viewport_horizontally_auto-darkmode.svg";

    /// <summary>
    /// This entry and the one above form a pair that differs only by Horizontally/Vertically.
    /// Editing one string does not touch the other, because each property holds its own literal.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutSplitViewportVerticallyAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Split_viewport_vertically_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutSynchronizeViewsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Synchronize_views_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutToggleFloatingViewportStateAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Toggle_floating_viewport_state_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutToggleViewportTabsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Toggle_viewport_tabs_auto-darkmode.svg";

    /// <summary>
    /// Changing any literal in this file changes the name every caller receives, with no
    /// compile-time signal. Renaming the property instead breaks each caller at compile time.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutViewportTabControlsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Viewport_tab_controls_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLayoutVisibilityDisplayClippingPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_Layout_Visibility_Display_Clipping_plane_auto-darkmode.svg";

    /// <summary>
    /// A stem part that is already camel-cased, such as LockViewport, passes into the property name
    /// unchanged: Viewport_LockViewport_auto-darkmode.svg becomes
    /// Svg_ViewportLockViewportAutoDarkmodeSvg.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewportLockViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Viewport_LockViewport_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewSetRedrawOffAutoDarkmodeSvg => "Rhino.UI.Resources.svg.View_Set_redraw_off_auto-darkmode.svg";

    /// <summary>
    /// The redraw entries form an Off/On pair, like the grid-display pair at the top of the file.
    /// Choosing between the two strings is left to whatever code reads them.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewSetRedrawOnAutoDarkmodeSvg => "Rhino.UI.Resources.svg.View_Set_redraw_on_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewTiltViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.View_Tilt_view_auto-darkmode.svg";

    /// <summary>
    /// Digits inside the stem stay in the property name as written, so New_in_V6_One_View becomes
    /// NewInV6OneView.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewViewportLayoutNewInV6OneViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.View_Viewport_Layout_New_in_V6_One_View_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ViewViewportLayoutToggleLinkedViewsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.View_Viewport_Layout_Toggle_linked_views_auto-darkmode.svg";

    /// <summary>
    /// The Visibility group starts here and runs through Svg_VisibilityShowPointsAutoDarkmodeSvg.
    /// Each member follows the same obsolete auto-darkmode form as the viewport entries above.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityDisplayEnableClippingPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_Display_Enable_clipping_plane_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityInvertSelectionAndHideControlPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_Invert_selection_and_hide_control_points_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityLayoutHideInDetailAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_Layout_HideInDetail_auto-darkmode.svg";

    /// <summary>
    /// Long stems with several nested topic words, such as
    /// Visibility_Lock_New_in_V6_Isolate_lock_objects, keep all their words. This yields long
    /// property names that match the file name one word at a time.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityLockNewInV6IsolateLockObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_Lock_New_in_V6_Isolate_lock_objects_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityLockUnlockSelectedObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_Lock_Unlock_selected_objects_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityNewInV6IsolateObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_New_in_V6_Isolate_objects_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityNewInV6UnisolateLockAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_New_in_V6_UnisolateLock_auto-darkmode.svg";

    /// <summary>
    /// UnisolateLock above and Unisolate here share a prefix. Only the trailing Lock separates
    /// their property names and their strings.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityNewInV6UnisolateAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_New_in_V6_Unisolate_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityShowHiddenControlPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_Show_hidden_control_points_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_VisibilityShowPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Visibility_Show_points_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutLookaboutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout _Lookabout_auto-darkmode.svg";

    /// <summary>
    /// The WalkAbout group begins around here. Every entry keeps WalkAbout as a single camel-cased
    /// word, because the stem already writes it that way.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_auto-darkmode.svg";

    /// <summary>
    /// This stem uses lower-case "down_2" and the next entry uses "Down". Both map to ElevatorDown
    /// in the property name, so only the trailing 2 separates these two members. The returned
    /// strings still differ in case as well.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutElevatorDown2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Elevator_down_2_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutElevatorDownAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Elevator_Down_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutElevatorUpAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Elevator_up_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutLensLengthPresetsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Lens_length_presets_auto-darkmode.svg";

    /// <summary>
    /// Stems for flyouts and presets, such as Step_size_flyout and Lens_length_presets, map in the
    /// same way as single-icon stems. The naming scheme draws no distinction between them.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutStepSizeFlyoutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Step_size_flyout_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutWalkBackAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Walk_back_auto-darkmode.svg";

    /// <summary>
    /// Back, forward, left and right each get their own member and literal. Nothing in this class
    /// groups them or maps a direction to a name.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutWalkForwardAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Walk_forward_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutWalkLeftAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Walk_left_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WalkAboutWalkRightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.WalkAbout_Walk_right_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WeldingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Welding_auto-darkmode.svg";

    /// <summary>
    /// The Welding entries cover whole-mesh and per-edge or per-vertex variants. Mesh_edge and
    /// Mesh_vertices become MeshEdge and MeshVertices.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WeldingUnweldMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Welding_Unweld_mesh_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WeldingUnweldMeshEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Welding_Unweld_mesh_edge_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WeldingWeldMeshEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Welding_Weld_mesh_edge_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WeldingWeldMeshVerticesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Welding_Weld_mesh_vertices_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WindowContainersAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Window_Containers_auto-darkmode.svg";

    /// <summary>
    /// Window_Macros and Window_Containers sit under the same svg segment as the others. Only the
    /// first stem word separates them from the viewport and welding groups.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WindowMacrosAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Window_Macros_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WorksessionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Worksession_auto-darkmode.svg";

    /// <summary>
    /// This is the last Svg_ auto-darkmode entry before the tabs group. All Worksession names share
    /// that stem prefix.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_WorksessionLimitReferenceModelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Worksession_Limit_reference_model_auto-darkmode.svg";

    /// <summary>
    /// The Tabs_ prefix matches the "tabs" segment in the string, which replaces "svg" after
    /// Rhino.UI.Resources. Stems here are already camel-cased file names, so
    /// LeftSidebar_auto-darkmode.svg becomes Tabs_LeftSidebarAutoDarkmodeSvg.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_LeftSidebarAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.LeftSidebar_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_NotificationsDefaultAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.NotificationsDefault_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_NotificationsInfoAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.NotificationsInfo_auto-darkmode.svg";

    /// <summary>
    /// Default, Info, Serious and Warning notification icons each have their own member. Nothing
    /// here picks one by severity; a caller must choose the property.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_NotificationsSeriousAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.NotificationsSerious_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_NotificationsWarningAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.NotificationsWarning_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_PropertiesAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.Properties_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_PropMaterialAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.PropMaterial_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_PushPinHotAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.PushPinHot_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_PushPinNormalAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.PushPinNormal_auto-darkmode.svg";

    /// <summary>
    /// The push-pin icons form a two-by-two set, Normal or Hot by pin or unpin. Each of the four
    /// combinations has its own literal.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_PushPinUnpinHotAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.PushPinUnpinHot_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_PushPinUnpinNormalAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.PushPinUnpinNormal_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_RightSidebarAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.RightSidebar_auto-darkmode.svg";

    /// <summary>
    /// Stems that begin with Tab keep that word, which produces names such as
    /// Tabs_TabBlockInstances. The first part is the segment prefix and the second is part of the
    /// file stem.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabBlockInstancesAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabBlockInstances_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabBoxEditAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabBoxEdit_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabCalculatorAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabCalculator_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabClippingPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabClippingPlane_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabConstraintsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabConstraints_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabDisplayAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabDisplay_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabDocumentUsertextAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabDocumentUsertext_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabEnvironmentsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabEnvironments_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabGroundPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabGroundPlane_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabHelpAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabHelp_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabLayerStatesAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabLayerStates_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabLayersAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabLayers_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabLayoutsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabLayouts_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabLibrariesAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabLibraries_auto-darkmode.svg";

    /// <summary>
    /// Trailing stem parts such as Ico are kept as written, so the property name matches the file
    /// stem word for word.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabLightManagerIcoAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabLightManagerIco_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabMacroEditorAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabMacroEditor_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabMeshRepairAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabMeshRepair_auto-darkmode.svg";

    /// <summary>
    /// Upper-case runs inside a stem, such as UVN here and RPN further down, stay upper-case in the
    /// property name.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabMoveUVNAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabMoveUVN_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabNamedCPlanesAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabNamedCPlanes_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabNamedPositionsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabNamedPositions_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabNamedSelectionsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabNamedSelections_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabNamedViewsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabNamedViews_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabNotesAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabNotes_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabObjectManagerAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabObjectManager_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabObjectSnapAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabObjectSnap_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabPointDeviationAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabPointDeviation_auto-darkmode.svg";

    /// <summary>
    /// Tab entries continue in alphabetical order of stem, except that RPNCalculator follows
    /// RenderSettings. In each case the property name tracks the stem, not any display title.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabRenderSettingsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabRenderSettings_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabRPNCalculatorAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabRPNCalculator_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabSnapshotAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabSnapshot_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabSunAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabSun_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabTexturesAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabTextures_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabTutorialsAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabTutorials_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Tabs_TabWebBrowserAutoDarkmodeSvg => "Rhino.UI.Resources.tabs.TabWebBrowser_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneSurfaceSidebarSurfaceCreationRectangularPlane3PointsAutoDarkmodeCopySvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Surface_Creation_Rectangular_plane_3_points_auto-darkmode (copy).svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlaneSurfaceSidebarSurfaceCreationRectangularPlane3PointsAutoDarkmodeCopyAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Plane_Surface_Sidebar_Surface_Creation_Rectangular_plane_3_points_auto-darkmode (copy)_auto-darkmode.svg";

    /// <summary>
    /// This is the first member without Obsolete, so references compile without a warning. In
    /// Re-unwrap the hyphen is dropped and the next letter capitalised, giving ReUnwrap.
    /// </summary>
    public static string Svg_UVEditorReUnwrapSelected2Svg => "Rhino.UI.Resources.svg.UV_Editor_Re-unwrap_selected2.svg";

    public static string Svg_UVEditorReUnwrapSelectedDisable2Svg => "Rhino.UI.Resources.svg.UV_Editor_Re-unwrap_selected_disable2.svg";

    /// <summary>
    /// This is the auto-darkmode counterpart of the plain entry above. Its string inserts
    /// "_auto-darkmode" before ".svg" and its name inserts "AutoDarkmode" before "Svg". Only this
    /// variant is obsolete.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorReUnwrapSelected2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Re-unwrap_selected2_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UVEditorReUnwrapSelectedDisable2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.UV_Editor_Re-unwrap_selected_disable2_auto-darkmode.svg";

    /// <summary>
    /// The Make2d entries sit directly under Rhino.UI.Resources with no svg or tabs segment, so
    /// their properties have no prefix. In make2d_1st_left the leading m is upper-cased and the
    /// digits stay, giving Make2d1stLeftSvg.
    /// </summary>
    public static string Make2d1stLeftSvg => "Rhino.UI.Resources.make2d_1st_left.svg";

    /// <summary>
    /// From here the entries alternate between a plain member with no attribute and an obsolete
    /// auto-darkmode member. Moving a caller to the plain sibling removes its warning, and the two
    /// strings differ only by "_auto-darkmode".
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d1stLeftAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_1st_left_auto-darkmode.svg";

    public static string Make2d3rdSvg => "Rhino.UI.Resources.make2d_3rd.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2d3rdAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_3rd_auto-darkmode.svg";

    public static string Make2dBackSvg => "Rhino.UI.Resources.make2d_back.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dBackAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_back_auto-darkmode.svg";

    /// <summary>
    /// Back, bottom, front, left, right and top each follow the same plain-then-obsolete pairing.
    /// Adding a view means adding both members only if both names are wanted.
    /// </summary>
    public static string Make2dBottomSvg => "Rhino.UI.Resources.make2d_bottom.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dBottomAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_bottom_auto-darkmode.svg";

    public static string Make2dFrontSvg => "Rhino.UI.Resources.make2d_front.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dFrontAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_front_auto-darkmode.svg";

    public static string Make2dLeftSvg => "Rhino.UI.Resources.make2d_left.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dLeftAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_left_auto-darkmode.svg";

    public static string Make2dRightSvg => "Rhino.UI.Resources.make2d_right.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dRightAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_right_auto-darkmode.svg";

    public static string Make2dTopSvg => "Rhino.UI.Resources.make2d_top.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Make2dTopAutoDarkmodeSvg => "Rhino.UI.Resources.make2d_top_auto-darkmode.svg";

    /// <summary>
    /// NewDetailOff and NewDetailOn are also root-level, but only their auto-darkmode forms appear
    /// in this part, and both are obsolete.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string NewDetailOffAutoDarkmodeSvg => "Rhino.UI.Resources.NewDetailOff_auto-darkmode.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string NewDetailOnAutoDarkmodeSvg => "Rhino.UI.Resources.NewDetailOn_auto-darkmode.svg";

    /// <summary>
    /// RunSvg is root-level and not obsolete. Members can be added in any part of this partial
    /// class. Every part forms one class, so a property name reused in another part is a compile
    /// error.
    /// </summary>
    public static string RunSvg => "Rhino.UI.Resources.Run.svg";
}
