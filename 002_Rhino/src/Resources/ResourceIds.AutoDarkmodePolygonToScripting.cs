/*
 * Maps SVG icon resources to their embedded names: each static read-only property on ResourceIds
 * returns a fixed dotted string under Rhino.UI.Resources.svg that ends in an auto-darkmode file
 * name. The properties share no state and can be read in any order, since every getter just
 * returns a string literal. Most of them carry ObsoleteAttribute with only a message, so code that
 * reads them still compiles and gets the name, with a warning at build time. The few without the
 * attribute, such as the zoom-extents popup, the textures panel toggle and several RPC icons, can
 * be read with no warning.
 */
using System;

namespace Rhino.Resources
{
    public static partial class ResourceIds
    {
        #region svg

      
        /// <summary>
        /// ObsoleteAttribute is given only a message, so its error flag stays false. A caller that
        /// reads this property gets a compiler warning, not an error, and at run time the getter
        /// still returns the full resource name unchanged.
        /// </summary>
        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolygonCurveDrawingSquareEdgeAutoDarkmodeSvg
        {
            // The value is a compile-time string literal, so nothing is built at run time.
            // Repeated reads return the same interned instance, and the getter cannot throw or
            // return null.
            get { return "Rhino.UI.Resources.svg.Polygon_Curve_Drawing_Square_Edge_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolygonPolygonCircumscribedCenterRadiusAutoDarkmodeSvg
        {
            // Each property name drops the Rhino.UI.Resources.svg prefix, the underscores and the
            // .svg extension, and turns the hyphenated auto-darkmode suffix into AutoDarkmode
            // followed by Svg, because a hyphen cannot appear in a C# identifier. For example,
            // Polygon_Polygon_Circumscribed_Center_Radius_auto-darkmode.svg becomes
            // Svg_PolygonPolygonCircumscribedCenterRadiusAutoDarkmodeSvg.
            get { return "Rhino.UI.Resources.svg.Polygon_Polygon_Circumscribed_Center_Radius_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolygonPolygonEdgeAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Polygon_Polygon_Edge_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolygonSquareCircumscribedCenterRadiusAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Polygon_Square_Circumscribed_Center_Radius_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PopupAutoDarkmodeSvg
        {
            // Popup_auto-darkmode is the bare group name with no action segment. The entries below
            // extend it with more segments, so every Svg_Popup property shares this prefix.
            get { return "Rhino.UI.Resources.svg.Popup_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PopupRenderPreviewViewportAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Popup_Render_preview_viewport_auto-darkmode.svg"; }
        }
        

        /// <summary>
        /// Unlike its neighbours, this property has no Obsolete attribute, so reading it compiles
        /// without a warning. Adding the attribute later would turn every existing read into a
        /// warning, and setting its error flag would make those builds fail.
        /// </summary>
        public static string Svg_PopupSetViewStandardViewZoomExtentsAllViewportsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Popup_Set_View_Standard_View_Zoom_extents_all_viewports_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PopupStandardVisibilityLockLockObjectsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Popup_Standard_Visibility_Lock_Lock_objects_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PopupStandardVisibilityVisibilityLockLockUnlockObjectsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Popup_Standard_Visibility_Visibility_Lock_Lock_Unlock_objects_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PropertiesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Properties_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RadiateFindAutoDarkmodeSvg
        {
            // File names written without underscores, such as RadiateFind, pass into the
            // identifier unchanged, apart from the Svg_ prefix and the AutoDarkmodeSvg suffix.
            get { return "Rhino.UI.Resources.svg.RadiateFind_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RadiateAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Radiate_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RecentlyUsedAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Recently_Used_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RectangleAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Rectangle_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RectangleCurveDrawingRectangle3PointsAutoDarkmodeSvg
        {
            // Digits in the file name are kept in the identifier, so Rectangle_3_points becomes
            // Rectangle3Points. The string keeps the lowercase points while the property name
            // capitalises it, so the resource name cannot be rebuilt from the property name by
            // joining its words with underscores.
            get { return "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rectangle_3_points_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RectangleCurveDrawingRectangleVerticalAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rectangle_vertical_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RectangleCurveDrawingRoundedRectangleAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rounded_rectangle_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RectangleCurveDrawingRoundedRectangleConicCornersAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Rectangle_Curve_Drawing_Rounded_rectangle_conic_corners_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RectangleRectangleCenterCornerAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Rectangle_Rectangle_center_corner_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RefitTrimAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RefitTrim_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ReflectPauseRemoveExistingSymmetryAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Reflect_Pause_RemoveExistingSymmetry_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RemovePerFaceColorsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RemovePerFaceColors_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RemoveSymmetryAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RemoveSymmetry_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderPresetsAutomotiveAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Presets_Automotive_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderPresetsIndustrialDesignIDAutoDarkmodeSvg
        {
            // Industrial_Design_ID keeps the all-capital ID, so the identifier runs it straight
            // into AutoDarkmode. The Colorful variant below differs from this one only by that one
            // extra segment.
            get { return "Rhino.UI.Resources.svg.Render_Presets_Industrial_Design_ID_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderPresetsIndustrialDesignIDColorfulAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Presets_Industrial_Design_ID_Colorful_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderPresetsJewelryAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Presets_Jewelry_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderPresetsRuralAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Presets_Rural_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderPresetsSunsetAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Presets_Sunset_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderPresetsUrbanAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Presets_Urban_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderSidebarPerspectiveViewAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Sidebar_Perspective_view_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsApplyCurvePipingAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Apply_Curve_Piping_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsAutoDarkmodeSvg
        {
            // Render_Tools_auto-darkmode has no action segment. A search on the prefix
            // Svg_RenderTools therefore matches this group icon along with every per-tool entry
            // around it.
            get { return "Rhino.UI.Resources.svg.Render_Tools_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsApplyEdgeSofteningAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Apply_Edge_Softening_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsEdgeSofteningAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Edge_Softening_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsEnvironmentsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Environments_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsHideMappingWidgetsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Hide_mapping_widgets_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsLightsPanelAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Lights_panel_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsMatchMaterialPropertiesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Match_material_properties_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsMaterialsPanelAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Materials_Panel_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsNewInV6ApplyThicknessAutoDarkmodeSvg
        {
            // New_in_V6 is part of the file name itself and becomes NewInV6 in the identifier. The
            // getter only returns it as text and does nothing with the version in it.
            get { return "Rhino.UI.Resources.svg.Render_Tools_New_in_V6_Apply_Thickness_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsRenderPreviewAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Render_preview_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsSetMaterialSourceLayerAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Set_material_source_Layer_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsSetRenderColorAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Set_render_color_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsSetRenderGlossColorAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Set_render_gloss_color_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsShowMappingWidgetsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Show_mapping_widgets_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsStandardRenderAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Standard_Render_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsSunAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Sun_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsSynchronizeRenderColorsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Synchronize_render_colors_auto-darkmode.svg"; }
        }
        

        /// <summary>
        /// This Render Tools entry has no Obsolete attribute, though the entries on either side are
        /// marked. Whether a property is obsolete therefore has to be checked per property, not
        /// assumed for a whole group.
        /// </summary>
        public static string Svg_RenderToolsTextureToolsToggleTexturesPanelAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Texture_Tools_Toggle_Textures_Panel_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderToolsToggleLibrariesPanelAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Render_Tools_Toggle_Libraries_Panel_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RibbonOffsetAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RibbonOffset_auto-darkmode.svg"; }
        }
        

        /// <summary>
        /// The RPC entries carry the file name's casing into the property name. RPCAbout,
        /// RPCAvailApp and RPCSite keep their capitals, while RpcOpenProp below keeps mixed case,
        /// so identifier casing is not normalised across the group.
        /// </summary>
        public static string Svg_RPCAboutAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RPCAbout_auto-darkmode.svg"; }
        }
        

        public static string Svg_RPCAvailAppAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RPCAvailApp_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RPCMassEditAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RPCMassEdit_auto-darkmode.svg"; }
        }
        

        /// <summary>
        /// RpcOpenProp is spelled in mixed case in both the property and the string. A lookup that
        /// matches names exactly, with case, would not find it under RPCOpenProp.
        /// </summary>
        public static string Svg_RpcOpenPropAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RpcOpenProp_auto-darkmode.svg"; }
        }
        

        public static string Svg_RPCSiteAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.RPCSite_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScaleAutoDarkmodeSvg
        {
            // The Scale group follows the same pattern as Polygon and Rectangle: the bare group
            // icon first, then entries built from the group name, a repeated word and the variant,
            // as in Scale_Scale_1D.
            get { return "Rhino.UI.Resources.svg.Scale_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScaleScale1DAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scale_Scale_1D_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScaleScaleByPlaneAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scale_Scale_by_plane_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScaleScaleNonUniformAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scale_Scale_non_uniform_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesAutoDarkmodeSvg
        {
            // The Scripting Samples entries below all begin with Scripting_Samples_ in the string
            // and ScriptingSamples in the property. They differ only in the segments after that
            // prefix.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideCrvVariableAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Crv_Variable_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideCurveByDirectDistanceAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Curve_By_Direct_Distance_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideCurveSpanByDistanceAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Curve_Span_by_Distance_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideCurveSpanByNumberOrDistanceAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Curve_Span_by_Number_or_Distance_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideMultiCrvsVariableAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Multi_Crvs_Variable_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideSrfVariableAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Srf_Variable_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideSurfaceByDirectDistanceAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Surface_by_Direct_Distance_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesDivideSurfaceUVSpanByNumberOrDistanceAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Surface_UV_Span_by_Number_or_Distance_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesExtrude2CurvesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Extrude_2_Curves_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridByArrayAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Array_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridByArrayRhinoScript2AutoDarkmodeSvg
        {
            // The RhinoScript_2 entry differs from the next one only by the _2 segment. In the
            // identifiers this shows up as RhinoScript2 against RhinoScript, so the two names are
            // easy to confuse when editing.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Array_RhinoScript_2_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridByArrayRhinoScriptAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Array_RhinoScript_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridByPolarArrayAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Polar_Array_auto-darkmode.svg"; }
        }
        

        /// <summary>
        /// Grid_By_Surface_Distance uses a capital By, while Grid_by_Surface_Domain below uses a
        /// lowercase by, yet both properties spell it By. The case of each string has to be copied
        /// as it stands; it cannot be derived from the property name. Unlike the entries around it,
        /// this property is not marked Obsolete.
        /// </summary>
        public static string Svg_ScriptingSamplesGridBySurfaceDistanceAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Distance_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridBySurfaceDomainAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_Domain_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridBySurfaceDomainRhinoScriptSampleAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Domain_RhinoScript_Sample_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridBySurfaceDomainVariableAttractorCurvesAutoDarkmodeSvg
        {
            // Long file names keep every segment in the identifier, so
            // Grid_By_Surface_Domain_Variable_Attractor_Curves becomes one unbroken PascalCase
            // run. The Points and Gauss Curvature entries that follow differ from it only in the
            // final segments.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Domain_Variable_Attractor_Curves_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridBySurfaceDomainVariableAttractorPointsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Domain_Variable_Attractor_Points_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridBySurfaceDomainVariableGaussCurvatureAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_Domain_Variable_Gauss_Curvature_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridBySurfaceDomainVariableRandomAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_Domain_Variable_Random_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridBySurfaceUVAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_UV_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridByUVCurvesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_UV_Curves_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridByUCurvesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_U_Curves_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesGridObjectByDirectionAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_Object_by_Direction_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesMacro122AutoDarkmodeSvg
        {
            // Macro_122, Macro_124 and Macro_90 keep their numbers as digits in the identifiers.
            // The getters only return these numbers as part of the name and do nothing else with
            // them.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Macro_122_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesMacro124AutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Macro_124_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesMacro90AutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Macro_90_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelingToolsScriptingAutoDarkmodeSvg
        {
            // PanelingTools is already joined in the file name, so it passes into the identifier
            // unchanged, as RadiateFind and RefitTrim do.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_PanelingTools_Scripting_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelBySubdivideAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_by_Subdivide_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelCustomByGridAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Custom_by_Grid_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelEdgesByGridAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Edges_by_Grid_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelEdgesByGridWithBaseObjectAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Edges_by_Grid_with_Base_Object_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelFacesByGridAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Faces_by_Grid_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelFacesByGridWithBaseObjectAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Faces_by_Grid_with_Base_Object_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelFlatFacesByGridAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelFlatFacesByGridScriptAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid_Script_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelFlatFacesByGridWithBaseObjectAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid_with_Base_Object_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelFlatFacesByGridWithBaseObjectRhinoScriptAutoDarkmodeSvg
        {
            // This is the longest name in the region. No shortening is applied to the identifier,
            // which grows with every segment of the file name.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid_with_Base_Object_RhinoScript_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelRandomPointsAutoGeneratePointsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Random_Points_Auto_Generate_Points_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesPanelRandomPointsSelectPointsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Random_Points_Select_Points_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesQuadsByGridAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Quads_by_Grid_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesSrfVariableGrid1AutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Srf_Variable_Grid_1_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesSrfVariableGrid2AutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Srf_Variable_Grid_2_auto-darkmode.svg"; }
        }
        

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ScriptingSamplesSurfaceFromControlGridAutoDarkmodeSvg
        {
            // This is the last entry in the svg region. A new entry takes the same shape: a static
            // read-only property whose getter returns the dotted resource name, with the Obsolete
            // attribute added only where callers should be warned.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Surface_from_Control_Grid_auto-darkmode.svg"; }
        }
        #endregion
    }
}
