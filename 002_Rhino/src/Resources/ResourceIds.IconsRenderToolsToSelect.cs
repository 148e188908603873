/*
 * Maps C# property names to fixed resource-name strings for SVG icons. Each string is
 * "Rhino.UI.Resources.svg." followed by an icon file name ending in ".svg". The class holds no
 * state and does no lookup: each getter returns one string literal, and the caller passes that
 * string to whatever loads the icon. Properties marked Obsolete still return their string; the
 * attribute only makes the compiler warn wherever they are read. Because the values are properties
 * rather than const fields, a changed string reaches already compiled callers without rebuilding
 * them, since a const would have been copied into each caller. The using directive is there for
 * ObsoleteAttribute, which lives in the System namespace.
 */
using System;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Each property name comes from the file name in its string: every underscore-separated
    /// segment is capitalised, the segments are joined, and "Svg" is appended. For example,
    /// "Render_Tools_Lights_panel" becomes RenderToolsLightsPanelSvg. The mapping drops underscores
    /// and casing, so a string cannot be rebuilt from its property name. Always edit the literal
    /// itself.
    /// </summary>
    public static string RenderToolsLightsPanelSvg
    {
      // The getter returns a string literal, and C# interns literals. Repeated reads therefore
      // return the same instance and allocate nothing, so callers can read these properties as
      // often as they like.
      get { return "Rhino.UI.Resources.svg.Render_Tools_Lights_panel.svg"; }
    }
    public static string RenderToolsMatchMaterialPropertiesSvg
    {
      // The literal keeps the file name's casing exactly: only the first word after "Tools" is
      // capitalised ("Match_material_properties"), while the property name capitalises every word.
      // Normalising the case inside the string changes the resource name that callers receive.
      get { return "Rhino.UI.Resources.svg.Render_Tools_Match_material_properties.svg"; }
    }
    public static string RenderToolsMaterialsPanelSvg
    {
      // "Materials_Panel" has an upper-case P, but "Lights_panel" above uses a lower-case p, and
      // both property names end in "PanelSvg". The property name does not record case, so always
      // copy the string from the resource name itself.
      get { return "Rhino.UI.Resources.svg.Render_Tools_Materials_Panel.svg"; }
    }
    public static string RenderToolsNewInV6ApplyThicknessSvg
    {
      // A worked derivation with a digit: "Render_Tools_New_in_V6_Apply_Thickness" splits into
      // Render, Tools, New, in, V6, Apply, Thickness. Capitalising and joining these gives
      // RenderToolsNewInV6ApplyThicknessSvg; the digit stays attached to its segment.
      get { return "Rhino.UI.Resources.svg.Render_Tools_New_in_V6_Apply_Thickness.svg"; }
    }
    public static string RenderToolsRenderPreviewSvgRenderToolsRenderPreviewSvg
    {
      get { return "Rhino.UI.Resources.svg.Render_Tools_Render_preview.svg"; }
    }
    public static string RenderToolsSetMaterialSourceLayerSvg
    {
      // The last segment "Layer" is capitalised in the string, unlike "material" and "source"
      // before it. A caller comparing names case-sensitively has to match this exact mix.
      get { return "Rhino.UI.Resources.svg.Render_Tools_Set_material_source_Layer.svg"; }
    }
    public static string RenderToolsSetRenderColorSvg
    {
      get { return "Rhino.UI.Resources.svg.Render_Tools_Set_render_color.svg"; }
    }
    /// <summary>
    /// Obsolete is given only a message, so its IsError flag stays false. Reading the property
    /// produces compiler warning CS0618 rather than an error, and the getter is unchanged, still
    /// returning its string.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RenderToolsSetRenderGlossColorSvg
    {
      // The member stays public with its value intact, so code built against it keeps working.
      // Deleting the property would break any caller that reads it: source callers fail to
      // compile, and compiled callers fail with MissingMethodException at run time.
      get { return "Rhino.UI.Resources.svg.Render_Tools_Set_render_gloss_color.svg"; }
    }
    public static string RenderToolsShowMappingWidgetsSvg
    {
      // Lower-case "mapping_widgets" in the string becomes "MappingWidgets" in the name. This is
      // the same case loss as in the entries above, so a search by property name will not find the
      // file name verbatim.
      get { return "Rhino.UI.Resources.svg.Render_Tools_Show_mapping_widgets.svg"; }
    }
    public static string RenderToolsStandardRenderSvgRenderToolsStandardRenderSvg
    {
      get { return "Rhino.UI.Resources.svg.Render_Tools_Standard_Render.svg"; }
    }
    public static string RenderToolsSunSvg
    {
      get { return "Rhino.UI.Resources.svg.Render_Tools_Sun.svg"; }
    }
    public static string RenderToolsSynchronizeRenderColorsSvg
    {
      get { return "Rhino.UI.Resources.svg.Render_Tools_Synchronize_render_colors.svg"; }
    }
    public static string RenderToolsTextureToolsToggleTexturesPanelSvg
    {
      // Here the string has nested group segments ("Texture_Tools" inside "Render_Tools"), and the
      // name concatenates all of them: RenderToolsTextureToolsToggleTexturesPanelSvg. Long names
      // like this follow the full path in the string, not a shortened label.
      get { return "Rhino.UI.Resources.svg.Render_Tools_Texture_Tools_Toggle_Textures_Panel.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string RenderToolsToggleLibrariesPanelSvg
    {
      get { return "Rhino.UI.Resources.svg.Render_Tools_Toggle_Libraries_Panel.svg"; }
    }
    /// <summary>
    /// Obsolete applies per member, not per group. In the Scale entries, the bare "Scale.svg" and
    /// two of its variants carry it, while the non-uniform variant below does not. Check each
    /// property's own attribute before treating it as current.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScaleSvg
    {
      get { return "Rhino.UI.Resources.svg.Scale.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScaleScale1DSvg
    {
      get { return "Rhino.UI.Resources.svg.Scale_Scale_1D.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScaleScaleByPlaneSvg
    {
      get { return "Rhino.UI.Resources.svg.Scale_Scale_by_plane.svg"; }
    }
    public static string ScaleScaleNonUniformSvg
    {
      // "Scale_Scale_non_uniform" repeats its first word, and the name keeps the repetition:
      // ScaleScaleNonUniformSvg. Words are never merged or removed when a name is derived.
      get { return "Rhino.UI.Resources.svg.Scale_Scale_non_uniform.svg"; }
    }
    public static string ScriptingSamplesSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesDivideCrvVariableSvg
    {
      // Abbreviated segments such as "Crv" pass into the name unchanged apart from capitalisation.
      // The name is ScriptingSamplesDivideCrvVariableSvg, not a spelled-out form, so searching for
      // a longer word will not find it.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Crv_Variable.svg"; }
    }
    public static string ScriptingSamplesDivideCurveByDirectDistanceSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Curve_By_Direct_Distance.svg"; }
    }
    public static string ScriptingSamplesDivideCurveSpanByDistanceSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Curve_Span_by_Distance.svg"; }
    }
    public static string ScriptingSamplesDivideCurveSpanByNumberOrDistanceSvg
    {
      // This string differs from the one above only by the extra "Number_or_" segments. The names
      // differ the same way, ScriptingSamplesDivideCurveSpanByNumberOrDistanceSvg against
      // ...SpanByDistanceSvg, so each string has its own property.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Curve_Span_by_Number_or_Distance.svg"; }
    }
    public static string ScriptingSamplesDivideMultiCrvsVariableSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Multi_Crvs_Variable.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesDivideSrfVariableSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Srf_Variable.svg"; }
    }
    public static string ScriptingSamplesDivideSurfaceByDirectDistanceSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Surface_by_Direct_Distance.svg"; }
    }
    public static string ScriptingSamplesDivideSurfaceUVSpanByNumberOrDistanceSvg
    {
      // An all-capitals segment stays all capitals: "Surface_UV_Span" gives SurfaceUVSpan. That is
      // why the name reads "UVSpan" rather than "UvSpan".
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Divide_Surface_UV_Span_by_Number_or_Distance.svg"; }
    }
    public static string ScriptingSamplesExtrude2CurvesSvg
    {
      // A segment that is only a digit merges into its neighbours: "Extrude_2_Curves" gives
      // Extrude2Curves. A digit segment has no letter to capitalise, so the derivation leaves it
      // as is.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Extrude_2_Curves.svg"; }
    }
    public static string ScriptingSamplesGridByArraySvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Array.svg"; }
    }
    public static string ScriptingSamplesGridByArrayRhinoScriptSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Array_RhinoScript.svg"; }
    }
    public static string ScriptingSamplesGridByArrayRhinoScript2Svg
    {
      // The trailing "_2" makes this a separate resource from the string without it. The names
      // differ only by the final "2" before "Svg", so a one-character slip selects the other icon.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Array_RhinoScript_2.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridByPolarArraySvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Polar_Array.svg"; }
    }
    public static string ScriptingSamplesGridBySurfaceDistanceSvg
    {
      // "Grid_By_Surface_Distance" uses an upper-case "By", while the neighbouring "Grid_by_Array"
      // strings use lower case. Both names read "GridBy", which shows again that the string, not
      // the name, carries the exact spelling.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Distance.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridBySurfaceDomainSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_Domain.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridBySurfaceDomainRhinoScriptSampleSvg
    {
      // This string begins "Grid_By_Surface_Domain" but the shorter entry above begins
      // "Grid_by_Surface_Domain". A case-sensitive prefix search with one spelling will miss the
      // other, even though the property names share the prefix
      // ScriptingSamplesGridBySurfaceDomain.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Domain_RhinoScript_Sample.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridBySurfaceDomainVariableAttractorCurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Domain_Variable_Attractor_Curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridBySurfaceDomainVariableAttractorPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_By_Surface_Domain_Variable_Attractor_Points.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridBySurfaceDomainVariableGaussCurvatureSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_Domain_Variable_Gauss_Curvature.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridBySurfaceDomainVariableRandomSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_Domain_Variable_Random.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridBySurfaceUVSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_Surface_UV.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesGridByUVCurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_UV_Curves.svg"; }
    }
    public static string ScriptingSamplesGridByUCurvesSvg
    {
      // This "U_Curves" entry is current while the "UV_Curves" entry above is obsolete. The names
      // differ only by the "V", so pick the member by the exact string rather than by a
      // similar-looking name.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_by_U_Curves.svg"; }
    }
    public static string ScriptingSamplesGridObjectByDirectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Grid_Object_by_Direction.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelingToolsScriptingSvg
    {
      // "PanelingTools" has no underscore inside it, so it stays as one segment with its inner
      // capital kept. The result is ...PanelingToolsScriptingSvg.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_PanelingTools_Scripting.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelBySubdivideSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_by_Subdivide.svg"; }
    }
    public static string ScriptingSamplesPanelCustomByGridSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Custom_by_Grid.svg"; }
    }
    public static string ScriptingSamplesPanelEdgesByGridSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Edges_by_Grid.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelEdgesByGridWithBaseObjectSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Edges_by_Grid_with_Base_Object.svg"; }
    }
    public static string ScriptingSamplesPanelFacesByGridSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Faces_by_Grid.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelFacesByGridWithBaseObjectSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Faces_by_Grid_with_Base_Object.svg"; }
    }
    public static string ScriptingSamplesPanelFlatFacesByGridSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid.svg"; }
    }
    public static string ScriptingSamplesPanelFlatFacesByGridScriptSvg
    {
      // "Panel_Flat_Faces_by_Grid_Script" is a distinct resource from "Panel_Flat_Faces_by_Grid"
      // above; only the "_Script" suffix separates them. The current and obsolete variants of this
      // family are interleaved, so check each attribute separately.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid_Script.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelFlatFacesByGridWithBaseObjectSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid_with_Base_Object.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelFlatFacesByGridWithBaseObjectRhinoScriptSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Flat_Faces_by_Grid_with_Base_Object_RhinoScript.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelRandomPointsAutoGeneratePointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Random_Points_Auto_Generate_Points.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesPanelRandomPointsSelectPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Panel_Random_Points_Select_Points.svg"; }
    }
    public static string ScriptingSamplesQuadsByGridSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Quads_by_Grid.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesSrfVariableGrid1Svg
    {
      // Numbered variants keep their digit as the last segment: "Srf_Variable_Grid_1" gives
      // ScriptingSamplesSrfVariableGrid1Svg, and the next entry gives ...Grid2Svg.
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Srf_Variable_Grid_1.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesSrfVariableGrid2Svg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Srf_Variable_Grid_2.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesSurfaceFromControlGridSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Surface_from_Control_Grid.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string ScriptingSamplesSurfaceFromGridRhinoScriptSampleSvg
    {
      get { return "Rhino.UI.Resources.svg.Scripting_Samples_Surface_from_Grid_RhinoScript_Sample.svg"; }
    }
    public static string SelDimOverrideSvg
    {
      // "SelDimOverride" contains no underscores, so the whole file name is one segment. The
      // property name is that name plus "Svg", with its inner capitals kept.
      get { return "Rhino.UI.Resources.svg.SelDimOverride.svg"; }
    }
    public static string SelDimTextOverrideSvg
    {
      get { return "Rhino.UI.Resources.svg.SelDimTextOverride.svg"; }
    }
    public static string SelectSvg
    {
      // "Select.svg" is the bare group icon. Every later Select entry extends "Select_" with more
      // segments, and every property name for them begins with "Select".
      get { return "Rhino.UI.Resources.svg.Select.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectChainSvg
    {
      // "Select_Chain" is obsolete, but the three continuity variants below, which extend it, are
      // not. The longer names stay valid even though their prefix resource is marked obsolete.
      get { return "Rhino.UI.Resources.svg.Select_Chain.svg"; }
    }
    public static string SelectChainSelectChainWithG0ContinuitySvg
    {
      // The string repeats "Select_Chain" in two casings
      // ("Select_Chain_Select_chain_with_G0_continuity"). Both casings become "SelectChain" in the
      // name, giving SelectChainSelectChainWithG0ContinuitySvg; the G1 and G2 entries follow the
      // same pattern.
      get { return "Rhino.UI.Resources.svg.Select_Chain_Select_chain_with_G0_continuity.svg"; }
    }
    public static string SelectChainSelectChainWithG1ContinuitySvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Chain_Select_chain_with_G1_continuity.svg"; }
    }
    public static string SelectChainSelectChainWithG2ContinuitySvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Chain_Select_chain_with_G2_continuity.svg"; }
    }
    public static string SelectCurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesNewInV6SelectPlanarCurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_New_in_V6_Select_planar_curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesNewInV6SelectSubCurveSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_New_in_V6_Select_sub_curve.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesSelectByLinetypeSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_Select_by_Linetype.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesSelectClosedCurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_Select_closed_curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesSelectLinesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_Select_Lines.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesSelectOpenCurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_Select_open_curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesSelectPolylinesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_Select_polylines.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesSelectShortCurvesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Curves_Select_short_curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectCurvesSelSelfIntersectingCrvSvg
    {
      // "SelSelfIntersectingCrv" is a single segment with inner capitals, so it is appended
      // unchanged after "SelectCurves". The name is SelectCurvesSelSelfIntersectingCrvSvg.
      get { return "Rhino.UI.Resources.svg.Select_Curves_SelSelfIntersectingCrv.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectHistorySvg
    {
      get { return "Rhino.UI.Resources.svg.Select_History.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectInvertControlPointSelectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Invert_control_point_selection.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectInvertSelectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Invert_selection.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectMeshesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Meshes.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectMeshesSelectPolysurfacesSelectSurfacesSelVisibleSvg
    {
      // Several group segments are chained in one string, and the name joins all of them in order.
      // The string must keep every segment, because a shorter string would name a different file.
      get { return "Rhino.UI.Resources.svg.Select_Meshes_Select_Polysurfaces_Select_Surfaces_SelVisible.svg"; }
    }
    public static string SelectNamedSelectionsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Named_selections.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectNewInV6SelectByFenceSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_New_in_V6_Select_by_fence.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectNewInV6SelectByKeySvg
    {
      get { return "Rhino.UI.Resources.svg.Select_New_in_V6_Select_by_key.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectNewInV6SelVolumeObjectSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_New_in_V6_SelVolumeObject.svg"; }
    }
    public static string SelectPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points.svg"; }
    }
    public static string SelectPointsAddNextUSvg
    {
      // The "Add_next" entries for U and V are current, while the "Add_previous" entries below are
      // obsolete. The pairs differ only in "next"/"previous" and the final letter.
      get { return "Rhino.UI.Resources.svg.Select_Points_Add_next_U.svg"; }
    }
    public static string SelectPointsAddNextVSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Add_next_V.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsAddPreviousUSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Add_previous_U.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsAddPreviousVSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Add_previous_V.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsDeselectConnectedPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Deselect_connected_points.svg"; }
    }
    public static string SelectPointsInvertPointSelectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Invert_point_selection.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsNewInV6SelControlPointSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_New_in_V6_SelControlPoint.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsNewInV6SelectControlPointRegionSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_New_in_V6_Select_control_point_region.svg"; }
    }
    public static string SelectPointsNextUSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Next_U.svg"; }
    }
    public static string SelectPointsNextVSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Next_V.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsPreviousUSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Previous_U.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsPreviousVSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Previous_V.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsSelectConnectedPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Select_connected_points.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsSelectPointsByBrushingSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Select_points_by_brushing.svg"; }
    }
    public static string SelectPointsSelectUSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Select_U.svg"; }
    }
    public static string SelectPointsSelectUVSvg
    {
      // The U, UV and V entries differ only in their last segment. "UV" stays all capitals, giving
      // SelectPointsSelectUVSvg between ...SelectUSvg and ...SelectVSvg.
      get { return "Rhino.UI.Resources.svg.Select_Points_Select_UV.svg"; }
    }
    public static string SelectPointsSelectVSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Select_V.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPointsShowHiddenPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Points_Show_hidden_points.svg"; }
    }
    public static string SelectPolysurfacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Polysurfaces.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPolysurfacesEdgeToolsSelectOpenPolysurfacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Polysurfaces_Edge_Tools_Select_open_polysurfaces.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPolysurfacesSelectClosedPolysurfacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Polysurfaces_Select_closed_polysurfaces.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectPolysurfacesSelectExtrusionsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Polysurfaces_Select_Extrusions.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectionFilterSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Selection_filter.svg"; }
    }
    /// <summary>
    /// "Select_Selection_Filter_none" capitalises "Filter", but the obsolete entry above uses
    /// "Select_Selection_filter". The names read SelectSelectionFilter in both, so the two strings
    /// differ in case as well as in the "_none" suffix.
    /// </summary>
    public static string SelectSelectionFilterNoneSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Selection_Filter_none.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectAllBlockInstancesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_all_block_instances.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectAllDuplicateObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_all_duplicate_objects.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectBlocksByNameSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_blocks_by_name.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectBy3DBoxSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_3D_Box.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectByBrushingSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_brushing.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectByCircleSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_circle.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectByColorSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_color.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectByGroupNameSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_group_name.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectByLayerSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_layer.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectByObjectIDSvg
    {
      // "object_ID" keeps "ID" in capitals, so the name ends ...ByObjectIDSvg. Segments already in
      // capitals are not lowered when the name is derived.
      get { return "Rhino.UI.Resources.svg.Select_Select_by_object_ID.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectByObjectNameSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_object_name.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectBySphereSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_by_sphere.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectChainSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_chain.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectCurvesSelectCurvesSvg
    {
      // "Select_Select_Curves_Select_curves" repeats words in two casings, and every repeat is
      // kept: SelectSelectCurvesSelectCurvesSvg. Nothing is collapsed, so the string and its name
      // stay one-to-one.
      get { return "Rhino.UI.Resources.svg.Select_Select_Curves_Select_curves.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectDimensionsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_dimensions.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectDotsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_dots.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectDuplicateObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_duplicate_objects.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectHatchesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_hatches.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectLastCreatedObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_last_created_objects.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectLayerByNumberSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_layer_by_number.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectLightsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_lights.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectMeshesSelectMeshesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_Meshes_Select_meshes.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectNoneSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_none.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectNonManifoldObjectsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_non_manifold_objects.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectPointsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_points.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectPointCloudsSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_point_clouds.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectPolysurfacesSelectPolysurfacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_Polysurfaces_Select_polysurfaces.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectPreviousSelectionSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_previous_selection.svg"; }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string SelectSelectSurfacesSelectSurfacesSvg
    {
      get { return "Rhino.UI.Resources.svg.Select_Select_Surfaces_Select_surfaces.svg"; }
    }
    public static string SelectSelectTextBlocksSvg
    {
      // This "Select_Select_" entry is current, although most of the "Select_Select_" entries
      // around it carry Obsolete. Status is set member by member, not inherited from the shared
      // prefix.
      get { return "Rhino.UI.Resources.svg.Select_Select_text_blocks.svg"; }
    }
    public static string SelectSubDSvg
    {
      // "SubD" is one segment with an inner capital, kept as is, so the name is SelectSubDSvg.
      // This follows the same rule as the other single-segment names above.
      get { return "Rhino.UI.Resources.svg.Select_SubD.svg"; }
    }
  }
}
