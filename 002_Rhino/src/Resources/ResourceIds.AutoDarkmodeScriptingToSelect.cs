/*
 * Supplies fixed resource-name strings for auto-darkmode SVG icons, each through a static
 * read-only property on the partial ResourceIds class. Every getter returns one string literal
 * that begins with the dotted prefix Rhino.UI.Resources.svg. and ends with _auto-darkmode.svg.
 * Nothing is computed, cached or shared, so no call order matters and any property can be read at
 * any time. Every property carries ObsoleteAttribute with the same message and no error flag, so
 * callers still compile but get a warning. The strings are only names: nothing here opens, loads
 * or checks the SVG they point to.
 */
using System;

namespace Rhino.Resources
{
    public static partial class ResourceIds
    {
#region svg nested classes
#region Scripting_Samples_Surface_from_Grid_RhinoScriptSampleAutoDarkmodeSvg
        /// <summary>
        /// ObsoleteAttribute built from a message string alone leaves IsError false, so each
        /// reference to this property compiles with a warning rather than an error. The warning
        /// shows the message text. Every property below uses this same form. Deleting a property
        /// instead of keeping it marked would turn those warnings into build errors at any call
        /// site that still names it.
        /// </summary>
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_ScriptingSamplesSurfaceFromGridRhinoScriptSampleAutoDarkmodeSvg
        {
            // The getter builds nothing. It returns a string literal, and C# interns literals, so
            // each call yields the same instance. The property name is formed from the file name
            // after the prefix. For example,
            // Scripting_Samples_Surface_from_Grid_RhinoScript_Sample_auto-darkmode.svg becomes
            // ScriptingSamplesSurfaceFromGridRhinoScriptSampleAutoDarkmodeSvg: underscores, the
            // hyphen and the dot are dropped, each word is capitalised, and Svg_ goes in front.
            get { return "Rhino.UI.Resources.svg.Scripting_Samples_Surface_from_Grid_RhinoScript_Sample_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_Runscript_darkmodeAutoDarkmodeSvg
        /// <summary>
        /// Each property here has only a get accessor and no backing field, so it cannot be
        /// assigned and holds no state. Concurrent readers need no locking, because every call just
        /// returns the same literal.
        /// </summary>
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsRunscriptAutoDarkmodeSvg
        {
            // Region labels such as SectionTools_Runscript_darkmodeAutoDarkmodeSvg are editor
            // folding markers that the compiler ignores. The returned string has no _darkmode
            // segment, and it is the only value a caller sees. A text search for a region label
            // will therefore not find the resource name itself.
            get { return "Rhino.UI.Resources.svg.SectionTools_Runscript_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stCreate_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStCreateAutoDarkmodeSvg
        {
            // The mapping from string to property name loses letter case. The string has stCreate,
            // but the property name has StCreate, so the name cannot be turned back into the exact
            // string. Copy the literal rather than rebuilding it from the property name.
            get { return "Rhino.UI.Resources.svg.SectionTools_stCreate_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stDeleteSections_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStDeleteSectionsAutoDarkmodeSvg
        {
            // The string keeps stDeleteSections with a lower-case st. Callers that compare names
            // ordinally must match this casing exactly, as a Dictionary keyed by string does with
            // its default comparer.
            get { return "Rhino.UI.Resources.svg.SectionTools_stDeleteSections_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stEdit2DLayout_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStEdit2DLayoutAutoDarkmodeSvg
        {
            // Digits stay in place in both forms: stEdit2DLayout keeps 2D, and the property name
            // carries StEdit2DLayout.
            get { return "Rhino.UI.Resources.svg.SectionTools_stEdit2DLayout_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stEditSectionsHint_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStEditSectionsHintAutoDarkmodeSvg
        {
            // Three names begin with SectionTools_stEditSections: this Hint form, the Objects form
            // below it and the plain form after that. A StartsWith test on that shared text
            // matches all three. Code that picks an icon by prefix has to compare the whole string
            // to tell them apart.
            get { return "Rhino.UI.Resources.svg.SectionTools_stEditSectionsHint_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stEditSectionsObjects_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStEditSectionsObjectsAutoDarkmodeSvg
        {
            // The Objects form differs from the Hint form only in the word after stEditSections.
            // The property name follows the same pattern, giving StEditSectionsObjects.
            get { return "Rhino.UI.Resources.svg.SectionTools_stEditSectionsObjects_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stEditSections_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStEditSectionsAutoDarkmodeSvg
        {
            // This is the shortest of the three stEditSections names. Its text after
            // stEditSections is exactly _auto-darkmode.svg, so an EndsWith test on
            // stEditSections_auto-darkmode.svg selects only this one.
            get { return "Rhino.UI.Resources.svg.SectionTools_stEditSections_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stExtractSections_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStExtractSectionsAutoDarkmodeSvg
        {
            // Every literal in this file spells out the same prefix separately. No shared constant
            // joins them, so changing the prefix means editing each getter.
            get { return "Rhino.UI.Resources.svg.SectionTools_stExtractSections_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stLayout_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStLayoutAutoDarkmodeSvg
        {
            // The obsolete marking has no run-time effect. The getter still runs and returns this
            // string like any unmarked property.
            get { return "Rhino.UI.Resources.svg.SectionTools_stLayout_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stLockSections_darkAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStLockSectionsAutoDarkmodeSvg
        {
            // This literal and the one two properties below differ only by a _darkmode segment
            // placed before _auto-darkmode.svg. They are two distinct names. The property names
            // mark the difference with the extra word Darkmode in the second one.
            get { return "Rhino.UI.Resources.svg.SectionTools_stLockSections_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stLockSections_dark_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStLockSectionsDarkmodeAutoDarkmodeSvg
        {
            // This is the _darkmode_ variant of stLockSections. Returning the other stLockSections
            // string here, or the reverse, would silently point callers at a different file name,
            // because the compiler cannot tell the two strings apart by meaning.
            get { return "Rhino.UI.Resources.svg.SectionTools_stLockSections_darkmode_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stMake2D_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStMake2DAutoDarkmodeSvg
        {
            // Make2D keeps its digit and capital D in both forms, so the property name reads
            // StMake2D.
            get { return "Rhino.UI.Resources.svg.SectionTools_stMake2D_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stMoveSections_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStMoveSectionsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.SectionTools_stMoveSections_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stReport_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStReportAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.SectionTools_stReport_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stRotateSections_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStRotateSectionsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.SectionTools_stRotateSections_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stSaveToNamedCPlanes_darkAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStSaveToNamedCPlanesAutoDarkmodeSvg
        {
            // This property and the next one form the same kind of pair as stLockSections. The
            // second string adds _darkmode before _auto-darkmode.svg, and its property name adds
            // Darkmode.
            get { return "Rhino.UI.Resources.svg.SectionTools_stSaveToNamedCPlanes_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stSaveToNamedCPlanes_dark_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStSaveToNamedCPlanesDarkmodeAutoDarkmodeSvg
        {
            // Of the two stSaveToNamedCPlanes properties, this is the one whose string holds the
            // extra _darkmode segment.
            get { return "Rhino.UI.Resources.svg.SectionTools_stSaveToNamedCPlanes_darkmode_auto-darkmode.svg"; }
        }
#endregion
#region SectionTools_stViewSections_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SectionToolsStViewSectionsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.SectionTools_stViewSections_auto-darkmode.svg"; }
        }
#endregion
#region SelDimAngularAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelDimAngularAutoDarkmodeSvg
        {
            // SelDimAngular appears twice among these names. Here it is a bare file name. Further
            // down, Svg_SelectDimensionsSelDimAngularAutoDarkmodeSvg returns
            // Select_Dimensions_SelDimAngular_auto-darkmode.svg. The two strings differ, so the
            // properties are not aliases of each other.
            get { return "Rhino.UI.Resources.svg.SelDimAngular_auto-darkmode.svg"; }
        }
#endregion
#region SelDimCentermarkAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelDimCentermarkAutoDarkmodeSvg
        {
            // Like SelDimAngular, this bare Centermark name has a Select_Dimensions_ twin later in
            // the file that returns a different string. Linear and Ordinate follow the same
            // pattern.
            get { return "Rhino.UI.Resources.svg.SelDimCentermark_auto-darkmode.svg"; }
        }
#endregion
#region SelDimLinearAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelDimLinearAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.SelDimLinear_auto-darkmode.svg"; }
        }
#endregion
#region SelDimOrdinateAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelDimOrdinateAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.SelDimOrdinate_auto-darkmode.svg"; }
        }
#endregion
#region SelDimOverrideAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelDimOverrideAutoDarkmodeSvg
        {
            // SelDimOverride and SelDimTextOverride have no Select_Dimensions_ counterpart among
            // these properties. This bare form is their only name here.
            get { return "Rhino.UI.Resources.svg.SelDimOverride_auto-darkmode.svg"; }
        }
#endregion
#region SelDimTextOverrideAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelDimTextOverrideAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.SelDimTextOverride_auto-darkmode.svg"; }
        }
#endregion
#region SelectAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectAutoDarkmodeSvg
        {
            // A one-word file name gives the shortest string in the file, and the property name is
            // just Svg_ plus Select plus AutoDarkmodeSvg.
            get { return "Rhino.UI.Resources.svg.Select_auto-darkmode.svg"; }
        }
#endregion
#region Select_Chain_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectChainAutoDarkmodeSvg
        {
            // This returns Select_Chain with a capital C. Svg_SelectSelectChainAutoDarkmodeSvg
            // further down returns Select_Select_chain with a lower-case c. Ordinal comparison
            // treats them as unrelated strings. The similar property names differ only by the
            // repeated Select.
            get { return "Rhino.UI.Resources.svg.Select_Chain_auto-darkmode.svg"; }
        }
#endregion
#region Select_Chain_Select_chain_with_G0_continuity_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectChainSelectChainWithG0ContinuityAutoDarkmodeSvg
        {
            // The three continuity names that start here differ only in the digit after G: 0, 1
            // and 2. A copy-paste slip in that one character would point a property at its
            // neighbour's file name without any compiler warning.
            get { return "Rhino.UI.Resources.svg.Select_Chain_Select_chain_with_G0_continuity_auto-darkmode.svg"; }
        }
#endregion
#region Select_Chain_Select_chain_with_G1_continuity_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectChainSelectChainWithG1ContinuityAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Chain_Select_chain_with_G1_continuity_auto-darkmode.svg"; }
        }
#endregion
#region Select_Chain_Select_chain_with_G2_continuity_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectChainSelectChainWithG2ContinuityAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Chain_Select_chain_with_G2_continuity_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Curves_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_New_in_V6_Select_planar_curves_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesNewInV6SelectPlanarCurvesAutoDarkmodeSvg
        {
            // New_in_V6 becomes NewInV6 in the property name. Each underscore-separated word is
            // capitalised and joined, and the digit stays after the V.
            get { return "Rhino.UI.Resources.svg.Select_Curves_New_in_V6_Select_planar_curves_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_New_in_V6_Select_sub_curve_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesNewInV6SelectSubCurveAutoDarkmodeSvg
        {
            // sub_curve turns into SubCurve. Short words are capitalised like any other, just as
            // by and in become By and In elsewhere in the file.
            get { return "Rhino.UI.Resources.svg.Select_Curves_New_in_V6_Select_sub_curve_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_Select_by_Linetype_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesSelectByLinetypeAutoDarkmodeSvg
        {
            // Linetype stays one word because the string has no underscore inside it. The property
            // name therefore has SelectByLinetype, not SelectByLineType.
            get { return "Rhino.UI.Resources.svg.Select_Curves_Select_by_Linetype_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_Select_closed_curves_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesSelectClosedCurvesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Curves_Select_closed_curves_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_Select_Lines_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesSelectLinesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Curves_Select_Lines_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_Select_open_curves_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesSelectOpenCurvesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Curves_Select_open_curves_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_Select_polylines_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesSelectPolylinesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Curves_Select_polylines_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_Select_short_curves_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesSelectShortCurvesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Curves_Select_short_curves_auto-darkmode.svg"; }
        }
#endregion
#region Select_Curves_SelSelfIntersectingCrv_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectCurvesSelSelfIntersectingCrvAutoDarkmodeSvg
        {
            // SelSelfIntersectingCrv is already mixed case in the string, so it passes into the
            // property name unchanged.
            get { return "Rhino.UI.Resources.svg.Select_Curves_SelSelfIntersectingCrv_auto-darkmode.svg"; }
        }
#endregion
#region Select_Dimensions_SelDimAngular_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectDimensionsSelDimAngularAutoDarkmodeSvg
        {
            // This is the Select_Dimensions_ twin of the bare SelDimAngular property. Its name
            // gains SelectDimensions in front of SelDimAngular, and its string gains
            // Select_Dimensions_ in front of the file name.
            get { return "Rhino.UI.Resources.svg.Select_Dimensions_SelDimAngular_auto-darkmode.svg"; }
        }
#endregion
#region Select_Dimensions_SelDimCentermark_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectDimensionsSelDimCentermarkAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Dimensions_SelDimCentermark_auto-darkmode.svg"; }
        }
#endregion
#region Select_Dimensions_SelDimLinear_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectDimensionsSelDimLinearAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Dimensions_SelDimLinear_auto-darkmode.svg"; }
        }
#endregion
#region Select_Dimensions_SelDimOrdinate_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectDimensionsSelDimOrdinateAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Dimensions_SelDimOrdinate_auto-darkmode.svg"; }
        }
#endregion
#region Select_History_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectHistoryAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_History_auto-darkmode.svg"; }
        }
#endregion
#region Select_Invert_control_point_selection_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectInvertControlPointSelectionAutoDarkmodeSvg
        {
            // Invert_control_point_selection here and Invert_point_selection under Select_Points_
            // are separate strings with separate properties. Only the latter is under the
            // Select_Points_ group.
            get { return "Rhino.UI.Resources.svg.Select_Invert_control_point_selection_auto-darkmode.svg"; }
        }
#endregion
#region Select_Invert_selection_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectInvertSelectionAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Invert_selection_auto-darkmode.svg"; }
        }
#endregion
#region Select_Meshes_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectMeshesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Meshes_auto-darkmode.svg"; }
        }
#endregion
#region Select_Meshes_Select_Polysurfaces_Select_Surfaces_SelVisible_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectMeshesSelectPolysurfacesSelectSurfacesSelVisibleAutoDarkmodeSvg
        {
            // A long file name is joined word by word in the same way.
            // Select_Meshes_Select_Polysurfaces_Select_Surfaces_SelVisible becomes
            // SelectMeshesSelectPolysurfacesSelectSurfacesSelVisible, with SelVisible kept as
            // written.
            get { return "Rhino.UI.Resources.svg.Select_Meshes_Select_Polysurfaces_Select_Surfaces_SelVisible_auto-darkmode.svg"; }
        }
#endregion
#region Select_Named_selections_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectNamedSelectionsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Named_selections_auto-darkmode.svg"; }
        }
#endregion
#region Select_New_in_V6_Select_by_fence_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectNewInV6SelectByFenceAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_New_in_V6_Select_by_fence_auto-darkmode.svg"; }
        }
#endregion
#region Select_New_in_V6_Select_by_key_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectNewInV6SelectByKeyAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_New_in_V6_Select_by_key_auto-darkmode.svg"; }
        }
#endregion
#region Select_New_in_V6_SelVolumeObject_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectNewInV6SelVolumeObjectAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_New_in_V6_SelVolumeObject_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Add_next_U_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsAddNextUAutoDarkmodeSvg
        {
            // The properties are not in strict alphabetical order. The plain Select_Points entry
            // sits between Add_next_U and Add_next_V. Callers reach each property by name, so its
            // position in the file has no effect on behaviour.
            get { return "Rhino.UI.Resources.svg.Select_Points_Add_next_U_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Add_next_V_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsAddNextVAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Add_next_V_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Add_previous_U_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsAddPreviousUAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Add_previous_U_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Add_previous_V_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsAddPreviousVAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Add_previous_V_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Deselect_connected_points_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsDeselectConnectedPointsAutoDarkmodeSvg
        {
            // Deselect_connected_points and Select_connected_points further down differ only in
            // the leading De. Each has its own property, named accordingly.
            get { return "Rhino.UI.Resources.svg.Select_Points_Deselect_connected_points_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Invert_point_selection_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsInvertPointSelectionAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Invert_point_selection_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_New_in_V6_SelControlPoint_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsNewInV6SelControlPointAutoDarkmodeSvg
        {
            // SelControlPoint keeps its internal capitals, so the property name ends in
            // SelectPointsNewInV6SelControlPoint before AutoDarkmodeSvg.
            get { return "Rhino.UI.Resources.svg.Select_Points_New_in_V6_SelControlPoint_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_New_in_V6_Select_control_point_region_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsNewInV6SelectControlPointRegionAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_New_in_V6_Select_control_point_region_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Next_U_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsNextUAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Next_U_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Next_V_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsNextVAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Next_V_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Previous_U_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsPreviousUAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Previous_U_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Previous_V_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsPreviousVAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Previous_V_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Select_connected_points_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsSelectConnectedPointsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Select_connected_points_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Select_points_by_brushing_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsSelectPointsByBrushingAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Select_points_by_brushing_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Select_UV_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsSelectUVAutoDarkmodeSvg
        {
            // Select_UV keeps both capitals and gives SelectUV. With Select_U and Select_V just
            // below, the three strings differ only in the letters after Select_ and before
            // _auto-darkmode.svg.
            get { return "Rhino.UI.Resources.svg.Select_Points_Select_UV_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Select_U_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsSelectUAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Select_U_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Select_V_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsSelectVAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Select_V_auto-darkmode.svg"; }
        }
#endregion
#region Select_Points_Show_hidden_points_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPointsShowHiddenPointsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Points_Show_hidden_points_auto-darkmode.svg"; }
        }
#endregion
#region Select_Polysurfaces_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPolysurfacesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Polysurfaces_auto-darkmode.svg"; }
        }
#endregion
#region Select_Polysurfaces_Edge_Tools_Select_open_polysurfaces_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPolysurfacesEdgeToolsSelectOpenPolysurfacesAutoDarkmodeSvg
        {
            // Edge_Tools sits inside this name, so the property carries EdgeTools between
            // Polysurfaces and SelectOpenPolysurfaces.
            get { return "Rhino.UI.Resources.svg.Select_Polysurfaces_Edge_Tools_Select_open_polysurfaces_auto-darkmode.svg"; }
        }
#endregion
#region Select_Polysurfaces_Select_closed_polysurfaces_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPolysurfacesSelectClosedPolysurfacesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Polysurfaces_Select_closed_polysurfaces_auto-darkmode.svg"; }
        }
#endregion
#region Select_Polysurfaces_Select_Extrusions_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectPolysurfacesSelectExtrusionsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Polysurfaces_Select_Extrusions_auto-darkmode.svg"; }
        }
#endregion
#region Select_SelClippingPlaneInViewport_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelClippingPlaneInViewportAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_SelClippingPlaneInViewport_auto-darkmode.svg"; }
        }
#endregion
#region Select_SelClippingPlaneInViewport_dark_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelClippingPlaneInViewportDarkAutoDarkmodeSvg
        {
            // Unlike the stLockSections and stSaveToNamedCPlanes pairs, this variant adds a _dark_
            // segment, not _darkmode_, and the property name adds Dark to match. The region label
            // above says dark_darkmode, but only the returned string reaches callers.
            get { return "Rhino.UI.Resources.svg.Select_SelClippingPlaneInViewport_dark_auto-darkmode.svg"; }
        }
#endregion
#region Select_Selection_filter_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectionFilterAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Selection_filter_auto-darkmode.svg"; }
        }
#endregion
#region Select_Selection_Filter_none_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectionFilterNoneAutoDarkmodeSvg
        {
            // Selection_Filter_none has a capital F, while the entry above has Selection_filter
            // with a lower-case f. A case-sensitive search for Selection_filter misses this one.
            // The property name adds None, which keeps the two names distinct.
            get { return "Rhino.UI.Resources.svg.Select_Selection_Filter_none_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_all_block_instances_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectAllBlockInstancesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_all_block_instances_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_all_duplicate_objects_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectAllDuplicateObjectsAutoDarkmodeSvg
        {
            // Select_all_duplicate_objects here and Select_duplicate_objects further down are
            // different strings. The word all separates them, and the property names show it as
            // AllDuplicateObjects versus DuplicateObjects.
            get { return "Rhino.UI.Resources.svg.Select_Select_all_duplicate_objects_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_blocks_by_name_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectBlocksByNameAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_blocks_by_name_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_3D_Box_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectBy3DBoxAutoDarkmodeSvg
        {
            // 3D keeps its digit and capital, so the property name reads SelectSelectBy3DBox.
            get { return "Rhino.UI.Resources.svg.Select_Select_by_3D_Box_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_brushing_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectByBrushingAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_by_brushing_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_circle_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectByCircleAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_by_circle_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_color_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectByColorAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_by_color_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_group_name_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectByGroupNameAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_by_group_name_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_layer_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectByLayerAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_by_layer_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_object_ID_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectByObjectIDAutoDarkmodeSvg
        {
            // object_ID keeps ID fully upper case, which gives SelectSelectByObjectID rather than
            // ObjectId.
            get { return "Rhino.UI.Resources.svg.Select_Select_by_object_ID_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_object_name_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectByObjectNameAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_by_object_name_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_by_sphere_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectBySphereAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_by_sphere_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_chain_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectChainAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_chain_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_Curves_Select_curves_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectCurvesSelectCurvesAutoDarkmodeSvg
        {
            // The file name repeats its words, Select_Select_Curves_Select_curves, and the
            // property name repeats them too, as SelectSelectCurvesSelectCurves. The meshes,
            // polysurfaces and surfaces entries below follow the same doubled pattern.
            get { return "Rhino.UI.Resources.svg.Select_Select_Curves_Select_curves_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_dimensions_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectDimensionsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_dimensions_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_dots_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectDotsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_dots_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_duplicate_objects_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectDuplicateObjectsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_duplicate_objects_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_hatches_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectHatchesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_hatches_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_last_created_objects_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectLastCreatedObjectsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_last_created_objects_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_layer_by_number_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectLayerByNumberAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_layer_by_number_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_lights_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectLightsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_lights_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_Meshes_Select_meshes_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectMeshesSelectMeshesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_Meshes_Select_meshes_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_none_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectNoneAutoDarkmodeSvg
        {
            // Select_none here and Selection_Filter_none above both end in none, but the words
            // before it differ, so neither string matches the other.
            get { return "Rhino.UI.Resources.svg.Select_Select_none_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_non_manifold_objects_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectNonManifoldObjectsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_non_manifold_objects_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_points_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectPointsAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_points_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_point_clouds_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectPointCloudsAutoDarkmodeSvg
        {
            // point_clouds and points share the text Select_Select_point, so a prefix match on it
            // finds both names. Compare the whole string to pick one.
            get { return "Rhino.UI.Resources.svg.Select_Select_point_clouds_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_Polysurfaces_Select_polysurfaces_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectPolysurfacesSelectPolysurfacesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_Polysurfaces_Select_polysurfaces_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_previous_selection_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectPreviousSelectionAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_previous_selection_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_Surfaces_Select_surfaces_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectSurfacesSelectSurfacesAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_Surfaces_Select_surfaces_auto-darkmode.svg"; }
        }
#endregion
#region Select_Select_text_blocks_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSelectTextBlocksAutoDarkmodeSvg
        {
            get { return "Rhino.UI.Resources.svg.Select_Select_text_blocks_auto-darkmode.svg"; }
        }
#endregion
#region Select_SubD_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSubDAutoDarkmodeSvg
        {
            // SubD already has mixed case in the string and passes into the property name as SubD.
            get { return "Rhino.UI.Resources.svg.Select_SubD_auto-darkmode.svg"; }
        }
#endregion
#region Select_Surfaces_darkmodeAutoDarkmodeSvg
        [Obsolete("Resource obsolete, deleted or renamed")]
        static public string Svg_SelectSurfacesAutoDarkmodeSvg
        {
            // This is the last property in this part of ResourceIds. The two #endregion lines
            // after it close its own region and the outer svg nested classes region. The compiler
            // requires every #region to have a matching #endregion, so adding or removing a
            // property means adding or removing its region pair together.
            get { return "Rhino.UI.Resources.svg.Select_Surfaces_auto-darkmode.svg"; }
        }
#endregion
#endregion
    }
}
