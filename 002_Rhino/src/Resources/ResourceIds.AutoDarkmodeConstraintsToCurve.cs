/*
 * Maps member names to the full names of SVG resources, with one read-only static string property
 * per resource, so callers name a resource through a member the compiler checks rather than
 * through typed text. Each getter holds no state and returns a string literal made of the same
 * dotted prefix followed by a file name. Most properties carry the Obsolete attribute, which makes
 * the compiler warn wherever they are used while the getter still returns its string. The
 * CPlane-to-view entry and the whole Create_Grid block are left unmarked. No member reads or calls
 * another, so there is no call order to respect.
 */
using System;

using Eto.Forms;
using Eto.Drawing;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// A plain ObsoleteAttribute with only a message makes the compiler issue a warning, not an
    /// error, wherever the property is referenced from code that is not itself obsolete. The getter
    /// still runs and returns its string unchanged, and nothing here checks that the named resource
    /// exists. Because C# string literals are interned, repeated calls return the same string
    /// instance.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsParallelViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Parallel_view_auto-darkmode.svg"; } }
    /// <summary>
    /// Property names follow the file stem with separators removed and words capitalized, wrapped
    /// in Svg_ and Svg. For example, Constraints_Perpendicular_auto-darkmode.svg becomes Svg_ +
    /// ConstraintsPerpendicularAutoDarkmode + Svg. The reverse direction is lossy, because
    /// underscores, hyphens, spaces and case are dropped, so take the string from the property
    /// rather than rebuilding it from the name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsPerpendicularAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Perpendicular_auto-darkmode.svg"; } }
    /// <summary>
    /// The stem holds both darkmode and auto-darkmode, and the property keeps both as
    /// DarkmodeAutoDarkmode. This is a separate resource name from
    /// Svg_ConstraintsPerpendicularAutoDarkmodeSvg, not an alias for it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsPerpendicularDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Perpendicular_darkmode_auto-darkmode.svg"; } }
    /// <summary>
    /// Perpendicular, Point_On_Line, radius, Tangent_Arc and Vertical each appear as a base entry,
    /// a _darkmode entry and a _view entry. Each has its own property and literal, so editing one
    /// string leaves its siblings as they were.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsPerpendicularViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Perpendicular_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsPointOnLineAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Point_On_Line_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsPointOnLineDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Point_On_Line_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsPointOnLineViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Point_On_Line_view_auto-darkmode.svg"; } }
    /// <summary>
    /// The string spells radius in lowercase while the property capitalizes it. A caller receives
    /// the lowercase text, so the property name's capitalization says nothing about the case of the
    /// resource name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsRadiusAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_radius_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsRadiusDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_radius_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsRadiusViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_radius_view_auto-darkmode.svg"; } }
    /// <summary>
    /// Sketch_Add_Object has two entries here, a base one and a _darkmode one. The pair follows the
    /// same stem-to-name rule as the other constraint entries.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsSketchAddObjectAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Sketch_Add_Object_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsSketchAddObjectDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Sketch_Add_Object_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsTangentArcAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Tangent_Arc_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsTangentArcDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Tangent_Arc_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsTangentArcViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Tangent_Arc_view_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsVerticalAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Vertical_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsVerticalDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Vertical_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConstraintsVerticalViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Constraints_Vertical_view_auto-darkmode.svg"; } }
    /// <summary>
    /// The next two stems are single CamelCase words, so their property names equal the stem
    /// followed by AutoDarkmode. Only the hyphen of auto-darkmode is removed.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConvertTextToBlockAttributeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.ConvertTextToBlockAttribute_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConvertToSingleSpansAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.ConvertToSingleSpans_auto-darkmode.svg"; } }

    /// <summary>
    /// The CPlane block mixes stems beginning with CPlane_ and with CPlanes_. Each property keeps
    /// the singular or plural form of its own string, so Svg_CPlaneViewAutoDarkmodeSvg and
    /// Svg_CPlanesSetCPlaneToViewAutoDarkmodeSvg return different names.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlaneViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlane_View_auto-darkmode.svg"; } }
    /// <summary>
    /// The stem ends in lowercase vertical and the property capitalizes it to Vertical. The
    /// returned text keeps the lowercase form.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlaneSetCPlaneVerticalAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlane_Set_CPlane_vertical_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneModeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_mode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetMobileConstructionPlaneAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_mobile_construction_plane_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetUPlaneModeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_UPlane_mode_auto-darkmode.svg"; } }
    /// <summary>
    /// Undo_Redo here and Undo_Undo further down are distinct stems. They produce distinct
    /// properties, Svg_CPlanesUndoRedoCPlaneAutoDarkmodeSvg and
    /// Svg_CPlanesUndoUndoCPlaneAutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesUndoRedoCPlaneAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Undo_Redo_CPlane_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesRestoreCPlaneByNameAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Restore_CPlane_by_name_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesRotateCPlaneAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Rotate_CPlane_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSaveCPlaneByNameAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Save_CPlane_by_name_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSelectSavedCPlaneAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Select_saved_CPlane_auto-darkmode.svg"; } }
    /// <summary>
    /// Digits carry into the property name unchanged, so by_3_points becomes By3Points.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneBy3PointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_by_3_points_auto-darkmode.svg"; } }
    /// <summary>
    /// X-axis loses its hyphen and becomes XAxis. This is the same rule that turns auto-darkmode
    /// into AutoDarkmode.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneByXAxisAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_by_X-axis_auto-darkmode.svg"; } }
    /// <summary>
    /// Z_axis uses an underscore where the X entry uses a hyphen, yet both end as ...ByXAxis and
    /// ...ByZAxis. The two strings differ in separator, and the property names hide that
    /// difference.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneByZAxisAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_by_Z_axis_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneElevationAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_elevation_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlanePerpendicularToCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_perpendicular_to_curve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneToObjectAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_to_object_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneToSurfaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_to_surface_auto-darkmode.svg"; } }
    /// <summary>
    /// Unlike its neighbours, this entry has no Obsolete attribute, so referencing it compiles
    /// without a warning.
    /// </summary>
    public static string Svg_CPlanesSetCPlaneToViewAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_to_view_auto-darkmode.svg"; } }
    /// <summary>
    /// The World entries cover Back, Bottom, Front, Left, Right and Top, six in all. Each follows
    /// the pattern CPlanes_Set_CPlane_World_&lt;side&gt;_auto-darkmode.svg, and each is marked
    /// obsolete.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneWorldBackAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Back_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneWorldBottomAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Bottom_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneWorldFrontAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Front_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneWorldLeftAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Left_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneWorldRightAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Right_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesSetCPlaneWorldTopAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Set_CPlane_World_Top_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesStandardSetCPlaneOriginAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Standard_Set_CPlane_origin_auto-darkmode.svg"; } }
    /// <summary>
    /// Svg_CPlanesAutoDarkmodeSvg is the bare group stem with no command words after it. It is a
    /// different resource name from every CPlanes_ entry that adds an action after the prefix.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesToggleCPlanePanelAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Toggle_CPlane_Panel_auto-darkmode.svg"; } }
    /// <summary>
    /// The stem repeats Undo, as Undo_Undo, and the property keeps the repetition as UndoUndo.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesUndoUndoCPlaneAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Undo_Undo_CPlane_auto-darkmode.svg"; } }
    /// <summary>
    /// The stem reads Import_named_CPlanes_from_file. Each lowercase word is capitalized in the
    /// property, giving ImportNamedCPlanesFromFile.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CPlanesImportNamedCPlanesFromFileAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Import_named_CPlanes_from_file_auto-darkmode.svg"; } }

    /// <summary>
    /// None of the nineteen Create_Grid entries carries Obsolete, so all of them compile without a
    /// warning. This differs from the blocks before and after this one.
    /// </summary>
    public static string Svg_CreateGridAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_auto-darkmode.svg"; } }
    /// <summary>
    /// Most stems in this block repeat Create_Grid, and the property keeps the repetition as
    /// CreateGridCreateGrid. The entries with the prefix only once are the base icon, Macro and the
    /// two Use_surface entries at the end.
    /// </summary>
    public static string Svg_CreateGridCreateGridArrayAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Array_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridExtrude1CurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Extrude_1_Curve_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridExtrude2CurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Extrude_2_Curves_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridOneProjectionCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_One_Projection_Curve_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridPointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Points_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridPointsOnSurfaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Points_On_Surface_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridPolarArrayAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Polar_Array_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridSurfaceDomainVariableAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Surface_Domain_Variable_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridSurfaceEqualDistanceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Surface_Equal_Distance_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridTwoProjectionCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Two_Projection_Curves_auto-darkmode.svg"; } }
    /// <summary>
    /// Three names differ only in their trailing tag: iso_01, iso_02 and plain iso. The properties
    /// end their stem part in Iso01, Iso02 or just Iso, so the exact member has to be chosen. u_v
    /// collapses to UV in all three.
    /// </summary>
    public static string Svg_CreateGridCreateGridUseSurfaceBaseUVIso01AutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Use_surface_base_u_v_iso_01_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridUseSurfaceBaseUVIso02AutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Use_surface_base_u_v_iso_02_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridUseSurfaceBaseUVIsoAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_Use_surface_base_u_v_iso_auto-darkmode.svg"; } }
    /// <summary>
    /// UV_Curves here and U_Curves on the next line are separate resources. Their properties differ
    /// only by the V, as ...UVCurves... versus ...UCurves...
    /// </summary>
    public static string Svg_CreateGridCreateGridUVCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_UV_Curves_auto-darkmode.svg"; } }
    public static string Svg_CreateGridCreateGridUCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Create_Grid_U_Curves_auto-darkmode.svg"; } }
    public static string Svg_CreateGridMacroAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Macro_auto-darkmode.svg"; } }
    /// <summary>
    /// This is the longest stem in the block. The trailing _00 becomes 00 in the property,
    /// following the same digit rule as the iso_01 and iso_02 entries.
    /// </summary>
    public static string Svg_CreateGridUseSurfaceBaseUVIsocurvesAndDivideByNumberOrDistance00AutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Use_surface_base_u_v_isocurves_and_divide_by_number_or_distance_00_auto-darkmode.svg"; } }
    /// <summary>
    /// This entry and the one above keep the single Create_Grid prefix. Their property names
    /// therefore start with CreateGridUse rather than CreateGridCreateGrid.
    /// </summary>
    public static string Svg_CreateGridUseSurfaceDomainParameterizationAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Create_Grid_Use_surface_domain_parameterization_auto-darkmode.svg"; } }

    /// <summary>
    /// Every entry from here to the end of the class is marked obsolete. The strings in this block
    /// contain spaces and parentheses, which the property names drop.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveConicAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Conic_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveConicPerpendicularAtStartAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Conic_perpendicular_at_start_auto-darkmode.svg"; } }
    /// <summary>
    /// The returned name has a space between Curve and through. The property removes it, so a name
    /// rebuilt from the property would not match this string.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveThroughPolylineVerticesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve through_polyline_vertices_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveControlPointsFromPolylineAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_control_points_from_polyline_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveCurveDrawingHandleCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Curve_Drawing_Handle_curve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingConicTangentAtStartAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Conic_tangent_at_start_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingConicTangentAtStartEndAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Conic_tangent_at_start_end_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingHelixAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Helix_auto-darkmode.svg"; } }
    /// <summary>
    /// The string contains a closing parenthesis after V6 that the property name omits. The literal
    /// is returned with the parenthesis in place.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingNewInV6Parabola3PtAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_New_in_V6)_Parabola3Pt_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingParabolaByFocusAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Parabola_by_focus_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingParabolaByVertexAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Parabola_by_vertex_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingSketchAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Sketch_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingSketchOnSurfaceAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Sketch_on_surface_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveDrawingVerticalHelixAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Drawing_Vertical_helix_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveCurveToolsTweenCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Curve_Tools_TweenCurves_auto-darkmode.svg"; } }
    /// <summary>
    /// The darkmode stem is the plain Curve name with darkmode inserted. It stays distinct from
    /// Svg_CurveAutoDarkmodeSvg above.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveDarkmodeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_darkmode_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveDrawingAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Drawing_auto-darkmode.svg"; } }
    /// <summary>
    /// The stem contains a space before _piral, and the property turns it into FlatPiral. The
    /// property keeps the word piral exactly as the string has it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFlatPiralAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Flat _piral_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectApplyUVCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Apply_UV_curves_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectBlendPerpendicularAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Blend_perpendicular_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectContourAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Contour_auto-darkmode.svg"; } }
    /// <summary>
    /// A space comes before _V in Create _V_curves. The property CreateVCurves has no trace of it,
    /// but the returned string keeps it.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectCreateVCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Create _V_curves_auto-darkmode.svg"; } }
    /// <summary>
    /// This string has both a space in Curve Tools and a closing parenthesis after it. The property
    /// keeps neither and reads CurveToolsMain1ProjectCurves.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectCurveToolsMain1ProjectCurvesAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools)_Main1_Project_curves_auto-darkmode.svg"; } }
    /// <summary>
    /// Spaces appear in Curve Tools and in Move extracted, and both are removed in the property
    /// name.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectCurveToolsNewInV6MoveExtractedIsocurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools_New_in_V6_Move extracted_isocurve_auto-darkmode.svg"; } }
    /// <summary>
    /// This is the loose variant of project curves. Its stem omits the Main1 segment and the
    /// parenthesis of the entry two above, so the two strings differ by more than the Loose suffix.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectCurveToolsProjectCurvesLooseAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Curve Tools_Project_curves_loose_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectDuplicateEdgeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Duplicate_edge_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectDuplicateFaceBorderAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Duplicate_face_border_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectDuplicateMeshEdgeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Duplicate_mesh_edge_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectExtractIsocurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Extract_isocurve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectExtractWireframeAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Extract_wireframe_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectGeodesicCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Geodesic_curve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectIntersectObjectsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Intersect_objects_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectIntersectTwoSetsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Intersect_two_sets_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectMeshOutlineAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Mesh_outline_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectPointCloudSectionAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Point_cloud_section_auto-darkmode.svg"; } }
    /// <summary>
    /// The stem reads Poin_Extract_points, and the property keeps Poin as it stands, giving
    /// PoinExtractPoints.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectPoinExtractPointsAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Poin_Extract_points_auto-darkmode.svg"; } }
    /// <summary>
    /// Pull_curve and Pull_curve_Loose on the next entry are separate resources. The Loose property
    /// differs only by its trailing Loose before AutoDarkmodeSvg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectPullCurveAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Pull_curve_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectPullCurveLooseAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Pull_curve_Loose_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectSectionAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Section_auto-darkmode.svg"; } }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveFromObjectSilhouetteAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_From_Object_Silhouette_auto-darkmode.svg"; } }
    /// <summary>
    /// The Hyperbola entry sits directly under the Curve_ stem rather than Curve_Curve_Drawing_,
    /// unlike the parabola entries above. Its name follows the same stem-to-name rule as the rest.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CurveHyperbolaAutoDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Curve_Hyperbola_auto-darkmode.svg"; } }
  }
}
