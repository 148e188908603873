/*
 * Maps get-only static properties to fixed strings that name SVG icon files. Each string is the
 * prefix "Rhino.UI.Resources.svg." followed by a file name. No member has a backing field or
 * shared state, so reading any of them, in any order, returns the same literal with no side
 * effects. ResourceIds is static and partial, so these members sit beside any others declared for
 * the same class. Members marked Obsolete still return their strings, so existing references keep
 * compiling, but with a warning.
 */
using System;
using System.Collections.Generic;

namespace Rhino.Resources
{
    public static partial class ResourceIds
    {
        /// <summary>
        /// Each read evaluates a string literal. C# interns literals, so repeated reads yield the
        /// same reference and comparisons by value or by reference both hold. To match a file, go
        /// by the returned string, not by the property name as it stands.
        /// </summary>
        public static string Svg_ZoomDynamicSvgSvg_ZoomDynamicSvg { get => "Rhino.UI.Resources.svg.Zoom_Dynamic.svg"; }
        /// <summary>
        /// The attribute carries only a message and no error flag. Code that reads this property
        /// therefore still builds, with a compiler warning quoting that message. The getter is
        /// untouched and still returns its file name.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomSelectedSvgSvg_ZoomSelectedSvg { get => "Rhino.UI.Resources.svg.Zoom_Selected.svg"; }
        /// <summary>
        /// From here on comes a run of independent members, each returning one file name under the
        /// same prefix. Adding or removing one affects only callers of that property. A new entry
        /// takes the same shape: a get-only property returning the prefix plus a file name.
        /// </summary>
        public static string Svg_AngleSvg { get => "Rhino.UI.Resources.svg.Angle.svg"; }
        public static string Svg_CheckSvg { get => "Rhino.UI.Resources.svg.Check.svg"; }
        public static string Svg_CurveDeviationSvg { get => "Rhino.UI.Resources.svg.CurveDeviation.svg"; }
        public static string Svg_DistanceSvg { get => "Rhino.UI.Resources.svg.Distance.svg"; }
        public static string Svg_EvaluatePtSvg { get => "Rhino.UI.Resources.svg.EvaluatePt.svg"; }
        public static string Svg_GConSvg { get => "Rhino.UI.Resources.svg.GCon.svg"; }
        public static string Svg_ShowEndsSvg { get => "Rhino.UI.Resources.svg.ShowEnds.svg"; }
        /// <summary>
        /// The Dig keys (DigCalibrate, Digitize, DigScale, DigSection and DigLine below) share that
        /// stem in their file names too. Each is still its own literal, with no link between them.
        /// </summary>
        public static string Svg_DigCalibrateSvg { get => "Rhino.UI.Resources.svg.DigCalibrate.svg"; }
        public static string Svg_DigitizeSvg { get => "Rhino.UI.Resources.svg.Digitize.svg"; }
        public static string Svg_DigScaleSvg { get => "Rhino.UI.Resources.svg.DigScale.svg"; }
        public static string Svg_DigSectionSvg { get => "Rhino.UI.Resources.svg.DigSection.svg"; }
        public static string Svg_PointsSvg { get => "Rhino.UI.Resources.svg.Points.svg"; }
        public static string Svg_AreaCentroidSvg { get => "Rhino.UI.Resources.svg.AreaCentroid.svg"; }
        public static string Svg_DigLineSvg { get => "Rhino.UI.Resources.svg.DigLine.svg"; }
        public static string Svg_EdgeContinuitySvg { get => "Rhino.UI.Resources.svg.EdgeContinuity.svg"; }
        /// <summary>
        /// File names do not always follow the property's casing. This one returns a lowercase,
        /// underscore-separated name, so the file name cannot be rebuilt from the property name;
        /// the string itself must be used.
        /// </summary>
        public static string Svg_InvertSelectionAndHideControlPointsSvg { get => "Rhino.UI.Resources.svg.Invert_selection_and_hide_control_points.svg"; }
        public static string Svg_SelDimRadialSvg { get => "Rhino.UI.Resources.svg.SelDimRadial.svg"; }
        /// <summary>
        /// This live member returns a file name ending in _darkmode. The obsolete pairs below end
        /// in _auto-darkmode instead. The two suffixes give different strings and are not
        /// interchangeable.
        /// </summary>
        public static string Svg_ArcCurveDrawingArcTangentToCurvesDarkmodeSvg { get => "Rhino.UI.Resources.svg.Arc_Curve_Drawing_Arc_tangent_to_curves_darkmode.svg"; }
        public static string Svg_ArcThroughPointsSvg { get => "Rhino.UI.Resources.svg.Arc_through_points.svg"; }
        public static string Svg_ArrowheadSvg { get => "Rhino.UI.Resources.svg.Arrowhead.svg"; }
        /// <summary>
        /// A pattern starts here: a live property for a file, followed by an Obsolete one whose
        /// string adds _auto-darkmode before .svg. For example, Arrowhead.svg sits next to
        /// Arrowhead_auto-darkmode.svg. Deleting an obsolete member would turn each remaining
        /// reference to it from a warning into a build error.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ArrowheadAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Arrowhead_auto-darkmode.svg"; }
        public static string Svg_ConvertDotsSvg { get => "Rhino.UI.Resources.svg.ConvertDots.svg"; }
        /// <summary>
        /// The animation keys (Flythrough, OneDaySun, Path, TurnTable) keep the live-then-obsolete
        /// layout. SetPathAnimation has no obsolete twin in this list.
        /// </summary>
        public static string Svg_SetFlythroughAnimationSvg { get => "Rhino.UI.Resources.svg.SetFlythroughAnimation.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SetFlythroughAnimationAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.SetFlythroughAnimation_auto-darkmode.svg"; }
        public static string Svg_SetOneDaySunAnimationSvg { get => "Rhino.UI.Resources.svg.SetOneDaySunAnimation.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SetOneDaySunAnimationAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.SetOneDaySunAnimation_auto-darkmode.svg"; }
        public static string Svg_SetPathAnimationSvg { get => "Rhino.UI.Resources.svg.SetPathAnimation.svg"; }
        /// <summary>
        /// Here the Obsolete member names the plain file SetSeasonalSunAnimation.svg, not an
        /// _auto-darkmode variant. No other member in this list returns that name, so every
        /// reference to it draws the warning.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SetSeasonalSunAnimationSvg { get => "Rhino.UI.Resources.svg.SetSeasonalSunAnimation.svg"; }
        public static string Svg_SetTurnTableAnimationSvg { get => "Rhino.UI.Resources.svg.SetTurnTableAnimation.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SetTurnTableAnimationAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.SetTurnTableAnimation_auto-darkmode.svg"; }
        /// <summary>
        /// Both the plain and the _auto-darkmode key for Line_Angled_from_midpoint are obsolete.
        /// Unlike the pairs around it, no live property in this list returns either name.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineAngledFromMidpointSvg { get => "Rhino.UI.Resources.svg.Line_Angled_from_midpoint.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineAngledFromMidpointAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Line_Angled_from_midpoint_auto-darkmode.svg"; }
        /// <summary>
        /// Zoom_Naked_All, _Next and _Previous form three live keys, each followed by its obsolete
        /// _auto-darkmode twin. Each live string and its twin differ only by that suffix.
        /// </summary>
        public static string Svg_ZoomNakedAllSvg { get => "Rhino.UI.Resources.svg.Zoom_Naked_All.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomNakedAllAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Zoom_Naked_All_auto-darkmode.svg"; }
        public static string Svg_ZoomNakedNextSvg { get => "Rhino.UI.Resources.svg.Zoom_Naked_Next.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomNakedNextAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Zoom_Naked_Next_auto-darkmode.svg"; }
        public static string Svg_ZoomNakedPreviousSvg { get => "Rhino.UI.Resources.svg.Zoom_Naked_Previous.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomNakedPreviousAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Zoom_Naked_Previous_auto-darkmode.svg"; }
        public static string Svg_ArrayPolarSvg { get => "Rhino.UI.Resources.svg.ArrayPolar.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlane3PointSvg { get => "Rhino.UI.Resources.svg.CPlane_3Point..svg"; }
        public static string Svg_CPlane3PointSvgSvg_CPlane3PointSvg { get => "Rhino.UI.Resources.svg.CPlane_3Point.svg"; }
        /// <summary>
        /// The CPlane_ keys here (Curve, Elevation, Rotate, Surface, World_Back, X, Z and Origin)
        /// share the CPlane_ prefix in their file names. Of these, only Curve through World_Back
        /// carry obsolete _auto-darkmode twins.
        /// </summary>
        public static string Svg_CPlaneCurveSvg { get => "Rhino.UI.Resources.svg.CPlane_Curve.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlaneCurveAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.CPlane_Curve_auto-darkmode.svg"; }
        public static string Svg_CPlaneElevationSvg { get => "Rhino.UI.Resources.svg.CPlane_Elevation.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlaneElevationAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.CPlane_Elevation_auto-darkmode.svg"; }
        public static string Svg_CPlaneRotateSvg { get => "Rhino.UI.Resources.svg.CPlane_Rotate.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlaneRotateAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.CPlane_Rotate_auto-darkmode.svg"; }
        public static string Svg_CPlaneSurfaceSvg { get => "Rhino.UI.Resources.svg.CPlane_Surface.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlaneSurfaceAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.CPlane_Surface_auto-darkmode.svg"; }
        public static string Svg_CPlaneWorldBackSvg { get => "Rhino.UI.Resources.svg.CPlane_World_Back.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlaneWorldBackAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.CPlane_World_Back_auto-darkmode.svg"; }
        public static string Svg_CPlaneXSvg { get => "Rhino.UI.Resources.svg.CPlane_X.svg"; }
        public static string Svg_CPlaneZSvg { get => "Rhino.UI.Resources.svg.CPlane_Z.svg"; }
        public static string Svg_LineBisectorSvg { get => "Rhino.UI.Resources.svg.Line_Bisector.svg"; }
        /// <summary>
        /// This obsolete entry uses the plural CPlane_3Points with a _darkmode suffix. That name is
        /// distinct from the CPlane_3Point strings above, and each of these strings stands alone.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlane3PointsDarkmodeSvg { get => "Rhino.UI.Resources.svg.CPlane_3Points_darkmode.svg"; }
        public static string Svg_CPlaneOriginSvg { get => "Rhino.UI.Resources.svg.CPlane_Origin.svg"; }
        /// <summary>
        /// BlockEdit and BlockManager each have an obsolete twin. The getters are pure, so a caller
        /// can read them as often as needed; each read only returns a literal.
        /// </summary>
        public static string Svg_BlockEditSvg { get => "Rhino.UI.Resources.svg.BlockEdit.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_BlockEditAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.BlockEdit_auto-darkmode.svg"; }
        public static string Svg_BlockManagerSvg { get => "Rhino.UI.Resources.svg.BlockManager.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_BlockManagerAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.BlockManager_auto-darkmode.svg"; }
        /// <summary>
        /// The property spells UPlaneMode while the file name uses UPlane_Mode; the underscore
        /// appears only in the string.
        /// </summary>
        public static string Svg_UPlaneModeSvg { get => "Rhino.UI.Resources.svg.UPlane_Mode.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_UPlaneModeAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.UPlane_Mode_auto-darkmode.svg"; }
        /// <summary>
        /// The four circle keys (3Points, Deformable, Diameter, FitPoints) follow the
        /// live-then-obsolete layout, with each obsolete twin directly below its live key.
        /// </summary>
        public static string Svg_Circle3PointsSvg { get => "Rhino.UI.Resources.svg.Circle_3Points.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Circle3PointsAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Circle_3Points_auto-darkmode.svg"; }
        public static string Svg_CircleDeformableSvg { get => "Rhino.UI.Resources.svg.Circle_Deformable.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CircleDeformableAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Circle_Deformable_auto-darkmode.svg"; }
        public static string Svg_CircleDiameterSvg { get => "Rhino.UI.Resources.svg.Circle_Diameter.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CircleDiameterAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Circle_Diameter_auto-darkmode.svg"; }
        public static string Svg_CircleFitPointsSvg { get => "Rhino.UI.Resources.svg.Circle_FitPoints.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CircleFitPointsAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Circle_FitPoints_auto-darkmode.svg"; }
        public static string Svg_IntersectTwoSetsSvg { get => "Rhino.UI.Resources.svg.IntersectTwoSets.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_IntersectTwoSetsAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.IntersectTwoSets_auto-darkmode.svg"; }
        /// <summary>
        /// List and MoveExtractedIsocurve keep the two-line layout. PointCloud below does the same,
        /// so every live key from here to SystemInfo has exactly one obsolete partner.
        /// </summary>
        public static string Svg_ListSvg { get => "Rhino.UI.Resources.svg.List.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ListAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.List_auto-darkmode.svg"; }
        public static string Svg_MoveExtractedIsocurveSvg { get => "Rhino.UI.Resources.svg.MoveExtractedIsocurve.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MoveExtractedIsocurveAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.MoveExtractedIsocurve_auto-darkmode.svg"; }
        public static string Svg_PointCloudSvg { get => "Rhino.UI.Resources.svg.PointCloud.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PointCloudAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.PointCloud_auto-darkmode.svg"; }
        /// <summary>
        /// SystemInfo, Audit, ExtractBadSrf and ExtractPt keep the same two-line layout. Each
        /// obsolete member differs from its live neighbour only by the _auto-darkmode suffix in its
        /// string.
        /// </summary>
        public static string Svg_SystemInfoSvg { get => "Rhino.UI.Resources.svg.SystemInfo.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SystemInfoAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.SystemInfo_auto-darkmode.svg"; }
        public static string Svg_AuditSvg { get => "Rhino.UI.Resources.svg.Audit.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_AuditAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Audit_auto-darkmode.svg"; }
        public static string Svg_ExtractBadSrfSvg { get => "Rhino.UI.Resources.svg.ExtractBadSrf.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtractBadSrfAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.ExtractBadSrf_auto-darkmode.svg"; }
        public static string Svg_ExtractPtSvg { get => "Rhino.UI.Resources.svg.ExtractPt.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtractPtAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.ExtractPt_auto-darkmode.svg"; }
        public static string Svg_LineThroughPtSvg { get => "Rhino.UI.Resources.svg.LineThroughPt.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineThroughPtAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.LineThroughPt_auto-darkmode.svg"; }
        /// <summary>
        /// The Line_ keys start here: Angled, BothSides, FourPoint and Normal each have a live key
        /// plus an obsolete twin.
        /// </summary>
        public static string Svg_LineAngledSvg { get => "Rhino.UI.Resources.svg.Line_Angled.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineAngledAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Line_Angled_auto-darkmode.svg"; }
        public static string Svg_LineBothSidesSvg { get => "Rhino.UI.Resources.svg.Line_BothSides.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineBothSidesAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Line_BothSides_auto-darkmode.svg"; }
        public static string Svg_LineFourPointSvg { get => "Rhino.UI.Resources.svg.Line_FourPoint.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineFourPointAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Line_FourPoint_auto-darkmode.svg"; }
        /// <summary>
        /// Line_FourPoint_BothSides has both its plain and its _auto-darkmode key marked obsolete,
        /// so any use of either name draws a warning.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineFourPointBothSidesSvg { get => "Rhino.UI.Resources.svg.Line_FourPoint_BothSides.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineFourPointBothSidesAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Line_FourPoint_BothSides_auto-darkmode.svg"; }
        public static string Svg_LineNormalSvg { get => "Rhino.UI.Resources.svg.Line_Normal.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineNormalAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Line_Normal_auto-darkmode.svg"; }
        /// <summary>
        /// Parabola and Polyline follow the usual pair layout before the two lone obsolete entries
        /// below.
        /// </summary>
        public static string Svg_ParabolaSvg { get => "Rhino.UI.Resources.svg.Parabola.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ParabolaAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Parabola_auto-darkmode.svg"; }
        public static string Svg_PolylineSvg { get => "Rhino.UI.Resources.svg.Polyline.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolylineAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Polyline_auto-darkmode.svg"; }
        /// <summary>
        /// These are two obsolete keys with no live counterpart in this list. The first has a file
        /// name carrying both _darkmode and _auto-darkmode; the second is Spiral_auto-darkmode,
        /// with no plain Spiral key here.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolylineDarkmodeAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Polyline_darkmode_auto-darkmode.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SpiralAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Spiral_auto-darkmode.svg"; }
        public static string Svg_ReduceMeshSvg { get => "Rhino.UI.Resources.svg.ReduceMesh.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ReduceMeshAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.ReduceMesh_auto-darkmode.svg"; }
        /// <summary>
        /// Line.svg is a live key with no twin. ArcBlend, just below, resumes the
        /// live-then-obsolete layout.
        /// </summary>
        public static string Svg_LineSvg { get => "Rhino.UI.Resources.svg.Line.svg"; }
        public static string Svg_ArcBlendSvg { get => "Rhino.UI.Resources.svg.ArcBlend.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ArcBlendAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.ArcBlend_auto-darkmode.svg"; }
        /// <summary>
        /// CrvEnd, InsertLineIntoCrv, OffsetCrvOnSrf and the keys after them to SubCrv each pair a
        /// live name with an obsolete variant.
        /// </summary>
        public static string Svg_CrvEndSvg { get => "Rhino.UI.Resources.svg.CrvEnd.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CrvEndAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.CrvEnd_auto-darkmode.svg"; }
        public static string Svg_InsertLineIntoCrvSvg { get => "Rhino.UI.Resources.svg.InsertLineIntoCrv.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_InsertLineIntoCrvAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.InsertLineIntoCrv_auto-darkmode.svg"; }
        public static string Svg_OffsetCrvOnSrfSvg { get => "Rhino.UI.Resources.svg.OffsetCrvOnSrf.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_OffsetCrvOnSrfAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.OffsetCrvOnSrf_auto-darkmode.svg"; }
        public static string Svg_PolylineThroughPointsSvg { get => "Rhino.UI.Resources.svg.Polyline_Through_Points.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolylineThroughPointsSvgDarkmodeSvg { get => "Rhino.UI.Resources.svg.Polyline_Through_Points.svg_darkmode.svg"; }
        public static string Svg_RebuildCurveSvg { get => "Rhino.UI.Resources.svg.Rebuild_Curve.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RebuildCurveAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Rebuild_Curve_auto-darkmode.svg"; }
        public static string Svg_RemoveGuideSvg { get => "Rhino.UI.Resources.svg.RemoveGuide.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RemoveGuideAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.RemoveGuide_auto-darkmode.svg"; }
        public static string Svg_RemoveMultiKnotSvg { get => "Rhino.UI.Resources.svg.RemoveMultiKnot.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RemoveMultiKnotAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.RemoveMultiKnot_auto-darkmode.svg"; }
        public static string Svg_SubCrvSvg { get => "Rhino.UI.Resources.svg.SubCrv.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SubCrvAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.SubCrv_auto-darkmode.svg"; }
        /// <summary>
        /// This live key ends in _darkmode, and no plain Lines_Polyline_Through_Points key appears
        /// in this list. Unlike most suffixed names above, it is not marked obsolete.
        /// </summary>
        public static string Svg_LinesPolylineThroughPointsDarkmodeSvg { get => "Rhino.UI.Resources.svg.Lines_Polyline_Through_Points_darkmode.svg"; }
        public static string Svg_PolylineOnMeshSvg { get => "Rhino.UI.Resources.svg.Polyline_On_Mesh.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolylineOnMeshAutoDarkmodeSvg { get => "Rhino.UI.Resources.svg.Polyline_On_Mesh_auto-darkmode.svg"; }
        /// <summary>
        /// From here down, most entries are single live keys with no obsolete twin. The only
        /// obsolete ones below are SubDCrease and SaveAsTemplate.
        /// </summary>
        public static string Svg_SettingsMacUnitsSvg { get => "Rhino.UI.Resources.svg.Settings_Mac_Units.svg"; }
        public static string Svg_EllipsoidAroundCurveSvg { get => "Rhino.UI.Resources.svg.Ellipsoid_around_curve.svg"; }
        public static string Svg_EllipsoidByCornersSvg { get => "Rhino.UI.Resources.svg.Ellipsoid_by_corners.svg"; }
        public static string Svg_EllipsoidDiameterSvg { get => "Rhino.UI.Resources.svg.Ellipsoid_diameter.svg"; }
        /// <summary>
        /// Seven Extend_ keys use lowercase, underscore-separated file names, while their property
        /// names are PascalCase. Extend_curve_to_boundary follows after Connect rather than with
        /// the other six.
        /// </summary>
        public static string Svg_ExtendByArcKeepRadiusSvg { get => "Rhino.UI.Resources.svg.Extend_by_arc_keep_radius.svg"; }
        public static string Svg_ExtendByArcToPointSvg { get => "Rhino.UI.Resources.svg.Extend_by_arc_to_point.svg"; }
        public static string Svg_ExtendByArcWithCenterSvg { get => "Rhino.UI.Resources.svg.Extend_by_arc_with_center.svg"; }
        public static string Svg_ExtendByLineSvg { get => "Rhino.UI.Resources.svg.Extend_by_line.svg"; }
        public static string Svg_ExtendCurveOnSurfaceSvg { get => "Rhino.UI.Resources.svg.Extend_curve_on_surface.svg"; }
        public static string Svg_ExtendSmoothSvg { get => "Rhino.UI.Resources.svg.Extend_smooth.svg"; }
        public static string Svg_ConnectSvg { get => "Rhino.UI.Resources.svg.Connect.svg"; }
        public static string Svg_ExtendCurveToBoundarySvg { get => "Rhino.UI.Resources.svg.Extend_curve_to_boundary.svg"; }
        /// <summary>
        /// The ExtractMeshFacesBy keys (Area, AspectRatio, DraftAngle, EdgeLength) and
        /// ExtractMeshPart return file names that match their property stems without added
        /// separators.
        /// </summary>
        public static string Svg_ExtractMeshFacesByAreaSvg { get => "Rhino.UI.Resources.svg.ExtractMeshFacesByArea.svg"; }
        public static string Svg_ExtractMeshFacesByAspectRatioSvg { get => "Rhino.UI.Resources.svg.ExtractMeshFacesByAspectRatio.svg"; }
        public static string Svg_ExtractMeshFacesByDraftAngleSvg { get => "Rhino.UI.Resources.svg.ExtractMeshFacesByDraftAngle.svg"; }
        public static string Svg_ExtractMeshFacesByEdgeLengthSvg { get => "Rhino.UI.Resources.svg.ExtractMeshFacesByEdgeLength.svg"; }
        public static string Svg_ExtractMeshPartSvg { get => "Rhino.UI.Resources.svg.ExtractMeshPart.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SubDCreaseSvg { get => "Rhino.UI.Resources.svg.SubDCrease..svg"; }
        /// <summary>
        /// SubDCrease has three keys: the obsolete one above, this live _darkmode name, and the
        /// live plain SubDCrease.svg on the next line. A caller wanting the light or the dark
        /// variant must name that property, since nothing here picks one automatically.
        /// </summary>
        public static string Svg_SubDCreaseDarkmodeSvg { get => "Rhino.UI.Resources.svg.SubDCrease_darkmode.svg"; }
        public static string Svg_SubDCreaseSvgSvg_SubDCreaseSvg { get => "Rhino.UI.Resources.svg.SubDCrease.svg"; }
        /// <summary>
        /// Among the save-related keys (AutoSave, ExportBitmaps, IncrementalSave, SaveAs,
        /// SaveSmall, Save_darkmode, Save), SaveAsTemplate is the only obsolete entry. Invert_Hide
        /// and Notes sit between them as unrelated live keys.
        /// </summary>
        public static string Svg_AutoSaveSvg { get => "Rhino.UI.Resources.svg.AutoSave.svg"; }
        public static string Svg_ExportBitmapsSvg { get => "Rhino.UI.Resources.svg.ExportBitmaps.svg"; }
        public static string Svg_IncrementalSaveSvg { get => "Rhino.UI.Resources.svg.IncrementalSave.svg"; }
        public static string Svg_InvertHideSvg { get => "Rhino.UI.Resources.svg.Invert_Hide.svg"; }
        public static string Svg_NotesSvg { get => "Rhino.UI.Resources.svg.Notes.svg"; }
        public static string Svg_SaveAsSvg { get => "Rhino.UI.Resources.svg.SaveAs.svg"; }
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SaveAsTemplateSvg { get => "Rhino.UI.Resources.svg.SaveAsTemplate.svg"; }
        public static string Svg_SaveSmallSvg { get => "Rhino.UI.Resources.svg.SaveSmall.svg"; }
        /// <summary>
        /// Save_darkmode and Save are separate live keys for two file names. As with SubDCrease,
        /// they are paired by name only and no member links them.
        /// </summary>
        public static string Svg_SaveDarkmodeSvg { get => "Rhino.UI.Resources.svg.Save_darkmode.svg"; }
        public static string Svg_SaveSvg { get => "Rhino.UI.Resources.svg.Save.svg"; }
        public static string Svg_ArrayHoleSvg { get => "Rhino.UI.Resources.svg.ArrayHole.svg"; }
        /// <summary>
        /// The Sel keys (BadObjects, Children, ObjectsWithHistory, Parents) return file names that
        /// match their property stems exactly.
        /// </summary>
        public static string Svg_SelBadObjectsSvg { get => "Rhino.UI.Resources.svg.SelBadObjects.svg"; }
        public static string Svg_SelChildrenSvg { get => "Rhino.UI.Resources.svg.SelChildren.svg"; }
        public static string Svg_SelObjectsWithHistorySvg { get => "Rhino.UI.Resources.svg.SelObjectsWithHistory.svg"; }
        public static string Svg_SelParentsSvg { get => "Rhino.UI.Resources.svg.SelParents.svg"; }
        /// <summary>
        /// WebBrowser_Hide has an underscore in its file name that the property name drops, giving
        /// WebBrowserHide.
        /// </summary>
        public static string Svg_WebBrowserSvg { get => "Rhino.UI.Resources.svg.WebBrowser.svg"; }
        public static string Svg_WebBrowserHideSvg { get => "Rhino.UI.Resources.svg.WebBrowser_Hide.svg"; }
        /// <summary>
        /// The group keys (AddToGroup, RemoveFromGroup, SetGroupName, UngroupAll) are all live,
        /// with file names matching their property stems.
        /// </summary>
        public static string Svg_AddToGroupSvg { get => "Rhino.UI.Resources.svg.AddToGroup.svg"; }
        public static string Svg_RemoveFromGroupSvg { get => "Rhino.UI.Resources.svg.RemoveFromGroup.svg"; }
        public static string Svg_SetGroupNameSvg { get => "Rhino.UI.Resources.svg.SetGroupName.svg"; }
        public static string Svg_UngroupAllSvg { get => "Rhino.UI.Resources.svg.UngroupAll.svg"; }
        /// <summary>
        /// GumballAlignment_CPlane keeps an underscore before CPlane in the file name. Grasshopper,
        /// on the next line, is the last key, and a new entry can follow it in the same get-only
        /// form.
        /// </summary>
        public static string Svg_GumballAlignmentCPlaneSvg { get => "Rhino.UI.Resources.svg.GumballAlignment_CPlane.svg"; }
        public static string Svg_GrasshopperSvg { get => "Rhino.UI.Resources.svg.Grasshopper.svg"; }
    }
}
