/*
 * Supplies dotted resource-path strings for SVG files through static read-only properties on a
 * static class, so callers never create an instance. Each getter returns one fixed string literal,
 * so nothing is computed, cached or shared between properties, and they can be read in any order.
 * Every property except Svg_MassPopulateAutoDarkmodeSvg carries an Obsolete attribute with a
 * message only, so code that still reads one of them builds with a compiler warning rather than an
 * error.
 */
namespace Rhino.Resources
{
	public static partial class ResourceIds
	{
		/// <summary>
		/// An Obsolete attribute given only a message leaves IsError false, so each source
		/// reference to the property below raises compiler warning CS0618 with this text and the
		/// build still succeeds. The attribute changes nothing at run time: the getter returns the
		/// same string whether or not the warning is shown.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerCloseLayersAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_Close_layers_auto-darkmode.svg"; } }

		/// <summary>
		/// Property names follow the file name after the fixed "Rhino.UI.Resources.svg." prefix.
		/// For example, "Layer_Copy_objects_to_layer_auto-darkmode.svg" loses its underscores and
		/// hyphen, each word is capitalised, and "Svg_" and "Svg" are added around it, giving
		/// Svg_LayerCopyObjectsToLayerAutoDarkmodeSvg.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerCopyObjectsToLayerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_Copy_objects_to_layer_auto-darkmode.svg"; } }

		/// <summary>
		/// The getter has no backing field and evaluates a string literal on every read. C# interns
		/// literals, so repeated reads return the same instance, and the result is never null.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerDuplicateLayerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_Duplicate_layer_auto-darkmode.svg"; } }

		/// <summary>
		/// The Obsolete check runs only when the compiler binds a source reference. Reading this
		/// property by reflection, for example through PropertyInfo.GetValue, returns the string
		/// without any warning.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerMatchObjectLayerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_Match_object_layer_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerOneLayerOffAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_One_layer_off_auto-darkmode.svg"; } }

		/// <summary>
		/// The getter does not check whether a resource with this path exists. It returns the
		/// literal as written, so a mismatch between this string and the real resource name only
		/// shows up where the string is used.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerSetCurrentLayerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_Set_current_layer_auto-darkmode.svg"; } }

		/// <summary>
		/// Because these are properties and not const fields, callers do not copy the value at
		/// compile time. Editing a literal here changes what already compiled callers get, without
		/// rebuilding them.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerSetCurrentLayerToObjectAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_Set_current_layer_to_object_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayerStandardLayersAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layer_Standard_Layers_auto-darkmode.svg"; } }

		/// <summary>
		/// "CopyDetailToViewport" already appears in PascalCase with no underscores in the file
		/// name, so the same segment carries over unchanged into the property name.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayoutCopyDetailToViewportAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layout_CopyDetailToViewport_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayoutCopyLayoutAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layout_Copy_Layout_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayoutImportLayoutAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layout_ImportLayout_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayoutPanelNewInV7AutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layout_panel_new_in_v7_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LayoutShowInDetailAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Layout_Show_in_detail_auto-darkmode.svg"; } }

		/// <summary>
		/// Digits in the file name stay in place. "Lens_Length_00_Dolly_zoom_00" becomes
		/// LensLength00DollyZoom00, so the two "00" groups keep their positions.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LensLength00DollyZoom00AutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lens_Length_00_Dolly_zoom_00_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LensLengthAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lens_Length_auto-darkmode.svg"; } }

		/// <summary>
		/// This resource string contains a space in "Light Tools", while the property name drops
		/// it. Any exact match against this path must keep the space:
		/// "Light_Tools_auto-darkmode.svg" is a different string, and the entries further down that
		/// begin with "Light_Tools_" use the underscore form.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightToolsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Light Tools_auto-darkmode.svg"; } }

		/// <summary>
		/// Svg_LightsAutoDarkmodeSvg and Svg_LightToolsAutoDarkmodeSvg differ only by the "s" and
		/// "Tools" segments. A lookup by property name picks between them on those letters alone.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelFalloffConstantAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Falloff_Constant_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelFalloffInverseSquaredAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Falloff_Inverse_Squared_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelFalloffLinearAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Falloff_Linear_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelIntensityAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Intensity_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelLightSelectionToViewportAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Light_selection_to_viewport_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelShadowIntensityAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Shadow_Intensity_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelShowGroupsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Show_groups_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelShowLightsOnLayersThatAreOffAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Show_lights_on_layers_that_are_off_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelSkylightOffBlueAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_panel_skylight_off_blue_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelSkylightOnAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_panel_skylight_on_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelSpotlightHardnessAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Panel_Spotlight_hardness_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelSunOffBlueAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_panel_sun_off_blue_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPanelSunOnAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_panel_sun_on_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsPropertiesRenderToolsLightPropertiesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Properties_Render_Tools_Light_properties_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsRenderToolsBounceHighlightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Render_Tools_Bounce_highlight_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsRenderToolsDirectionalLightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Render_Tools_Directional_light_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsRenderToolsEditLightByHighlightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Render_Tools_Edit_light_by_highlight_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsRenderToolsLinearLightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Render_Tools_Linear_light_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsRenderToolsPointLightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Render_Tools_Point_light_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsRenderToolsRectangularLightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Render_Tools_Rectangular_light_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightsRenderToolsStandardSpotlightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lights_Render_Tools_Standard_Spotlight_auto-darkmode.svg"; } }

		/// <summary>
		/// The single-letter word "a" in "Add_a_spotlight" is capitalised like any other word,
		/// which gives "AddASpotlight" in the property name.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightToolsRenderToolsAddASpotlightFromCurrentViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Add_a_spotlight_from_current_view_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightToolsRenderToolsEditLightByLookingAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Edit_light_by_looking_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightToolsRenderToolsNewSpotlightByLookingAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_New_spotlight_by_looking_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightToolsRenderToolsSetSpotlightToViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Set_spotlight_to_view_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LightToolsRenderToolsSetViewToSpotlightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Light_Tools_Render_Tools_Set_view_to_spotlight_auto-darkmode.svg"; } }

		/// <summary>
		/// The base "Lines_auto-darkmode.svg" entry is only a prefix of the longer Lines_ paths
		/// that follow. Each path is a separate, complete string, and none is built from another.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingLineAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingLineNormalToSurfaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Normal_To_Surface_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingLinePerpendicularFromCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Perpendicular_from_curve_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingLinePerpendicularToCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Perpendicular_to_curve_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingLineTangentFromCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Tangent_from_curve_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingLineVerticalToCPlaneAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Vertical_To_CPlane_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingLineVerticalToCPlaneFromMidpointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Line_Vertical_to_CPlane_from_midpoint_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesCurveDrawingSurfaceNormalBothSidesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Curve_Drawing_Surface_normal_both_sides_auto-darkmode.svg"; } }

		/// <summary>
		/// This file name contains both "darkmode" and "auto-darkmode", and the property name keeps
		/// both as "DarkmodeAutoDarkmode". That keeps it distinct from Svg_LinesAutoDarkmodeSvg,
		/// whose path has only the "auto-darkmode" suffix.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_darkmode_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineAngledAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_Angled_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineAngledFromMidpointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_Angled_from_midpoint_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineBisectorAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_Bisector_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineBisectorFromMidpointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_Bisector_from_midpoint_auto-darkmode.svg"; } }

		/// <summary>
		/// "Line_by_4_points" becomes "LineBy4Points": the digit stays as its own segment between
		/// the capitalised words.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineBy4PointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_by_4_points_auto-darkmode.svg"; } }

		/// <summary>
		/// This entry adds "_from_midpoint" to the path of the entry above. The two are independent
		/// literals, so editing one leaves the other unchanged.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineBy4PointsFromMidpointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_by_4_points_from_midpoint_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineFromMidpointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_from_midpoint_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLinePerpendicularTo2CurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_Perpendicular_to_2_curves_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineTangentAndPerpendicularToCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_Tangent_and_perpendicular_to_curves_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineTangentTo2CurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_Tangent_to_2_curves_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesLineThroughPointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Line_through_points_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesMainCurveDrawingLineSegmentsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Line_segments_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesMainCurveDrawingPolylineAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Polyline_auto-darkmode.svg"; } }

		/// <summary>
		/// The "darkmode" segment comes before the "auto-darkmode" suffix in this path as well. The
		/// name therefore differs from Svg_LinesMainCurveDrawingPolylineAutoDarkmodeSvg only by the
		/// inner "Darkmode".
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesMainCurveDrawingPolylineDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Polyline_darkmode_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesMainCurveDrawingPolylineSmallAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Polyline_small_auto-darkmode.svg"; } }

		/// <summary>
		/// This entry combines the "small" and "darkmode" segments in that order. It is the fourth
		/// Main_Curve_Drawing_Polyline variant, and each variant has its own literal and its own
		/// property.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesMainCurveDrawingPolylineSmallDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Main_Curve_Drawing_Polyline_small_darkmode_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesPolylineOnMeshAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Polyline_On_Mesh_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesPolylineThroughPointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_Polyline_Through_Points_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesSmallAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_small_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LinesSmallDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lines_small_darkmode_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LockAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Lock_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LookAboutAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.LookAbout_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LookAboutLookDownAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.LookAbout_Look_down_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LookAboutLookLeftAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.LookAbout_Look_left_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LookAboutLookRightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.LookAbout_Look_right_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_LookAboutLookUpAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.LookAbout_Look_up_auto-darkmode.svg"; } }

		/// <summary>
		/// "Main1" and "Main2" keep their digits attached to the word, as the file name does. This
		/// gives Svg_Main1... and Svg_Main2... groups that differ only in that digit.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1AutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1MainCopyInPlaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Main_Copy_in_place_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1MainEditPointsOffAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Main_Edit_Points_off_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1MainTextObjectAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Main_Text_object_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1PointEditMainEditPointsOnAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Point_Edit_Main_Edit_points_on_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1PolygonMainCurveDrawingPolygonCenterRadiusAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Polygon_Main_Curve_Drawing_Polygon_Center_Radius_auto-darkmode.svg"; } }

		/// <summary>
		/// "Scale_2D" and "Scale_3D" become "Scale2D" and "Scale3D". The uppercase "D" stays as in
		/// the file name, so the 2D and 3D entries differ by one character in both name and path.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1ScaleTransformMainScale2DAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Scale_Transform_Main_Scale_2D_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1ScaleTransformMainScale3DAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Scale_Transform_Main_Scale_3D_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1TransformDeformationToolsMainFlowAlongSurfaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Transform_Deformation_Tools_Main_Flow_along_surface_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main1TransformMainCopyAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main1_Transform_Main_Copy_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2AutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2MeshToolsMainMeshCreationMeshFromSurfacePolysurfaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_Mesh_Tools_Main_Mesh_Creation_Mesh_from_surface_polysurface_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2PointMainSinglePointAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_Point_Main_Single_point_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2RectangleMainCurveDrawingRectangleCornerToCornerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_Rectangle_Main_Curve_Drawing_Rectangle_Corner_to_Corner_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2SurfaceToolsMainFilletSurfaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_Surface_Tools_Main_Fillet_Surface_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2TransformMainAlignObjectsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_Transform_Main_Align_objects_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2TransformMainRotate2DAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_Transform_Main_Rotate_2D_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_Main2TransformMainRotate3DAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Main2_Transform_Main_Rotate_3D_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_ManagePatternsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Manage_Patterns_auto-darkmode.svg"; } }

		/// <summary>
		/// The file name repeats "Manage_Patterns" twice, and the property name repeats
		/// "ManagePatterns" twice to match. Removing one copy from the name would not change the
		/// path the getter returns.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_ManagePatternsManagePatterns2DPatternsManagerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_2D_Patterns_Manager_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_ManagePatternsManagePatterns3DPatternsManagerAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_3D_Patterns_Manager_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_ManagePatternsManagePatternsLoad2DPatternsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Load_2D_Patterns_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_ManagePatternsManagePatternsLoad3DPatternsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Load_3D_Patterns_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_ManagePatternsManagePatternsSave2DCustomPatternsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Save_2D_Custom_Patterns_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_ManagePatternsManagePatternsSave3DCustomPatternsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Manage_Patterns_Manage_Patterns_Save_3D_Custom_Patterns_auto-darkmode.svg"; } }

		/// <summary>
		/// This property has no Obsolete attribute, so references to it compile without CS0618.
		/// Adding the attribute here would make every reader of it produce the same warning as the
		/// other entries.
		/// </summary>
		public static string Svg_MassPopulateAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.MassPopulate_auto-darkmode.svg"; } }

		/// <summary>
		/// "Mass_Properties_Area" maps to "MassPropertiesArea", following the same
		/// underscore-removal rule as the entries above.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_MassPropertiesAreaAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Mass_Properties_Area_auto-darkmode.svg"; } }

		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_MassPropertiesAreaMomentsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Mass_Properties_Area_moments_auto-darkmode.svg"; } }

		/// <summary>
		/// The shortest Mass_Properties path is listed after its longer Area variants. Declaration
		/// order in a class has no effect on lookup, so entries can be reordered without changing
		/// any returned string.
		/// </summary>
		[System.Obsolete("Resource obsolete, deleted or renamed")]
		public static string Svg_MassPropertiesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Mass_Properties_auto-darkmode.svg"; } }
	}
}
