#pragma warning disable 1591
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Each path is a read-only property, not a const. A caller compiled against it therefore reads
    /// the string from this assembly at run time instead of copying the literal into its own code.
    /// A path changed here reaches already-built callers without recompiling them, but a renamed or
    /// removed property breaks them.
    /// </summary>
    public static string Svg_ScriptEditorSvg { get { return @"Rhino.UI.Resources.svg.ScriptEditor.svg"; } }
    /// <summary>
    /// Property names are the file name with the separators dropped and each word capitalised,
    /// wrapped in Svg_ and Svg. For example, UV_Editor_Add_Edge_straightening_constraint_gray.svg
    /// becomes Svg_UVEditorAddEdgeStraighteningConstraintGraySvg. The returned string keeps the
    /// file name's own underscores and casing, and the compiler checks only the property name. A
    /// typo inside the quotes builds without complaint and shows up only where the string is used.
    /// </summary>
    public static string Svg_UVEditorAddEdgeStraighteningConstraintGraySvg { get { return @"Rhino.UI.Resources.svg.UV_Editor_Add_Edge_straightening_constraint_gray.svg"; } }
    public static string Svg_UVEditorAddVertexPinningConstraintGraySvg { get { return @"Rhino.UI.Resources.svg.UV_Editor_Add_Vertex_pinning_constraint_gray.svg"; } }
    public static string Svg_UVEditorPinEdgesToCurveGraySvg { get { return @"Rhino.UI.Resources.svg.UV_Editor_PinEdgesToCurve_gray.svg"; } }
    public static string Svg_UVEditorRemoveConstraintsGraySvg { get { return @"Rhino.UI.Resources.svg.UV_Editor_Remove_constraints_gray.svg"; } }
    /// <summary>
    /// Casing follows the file name rather than a fixed convention: update_workspace_gray.svg gives
    /// Svg_updateWorkspaceGraySvg, with a lowercase first letter beside the capitalised
    /// Svg_RestoreWorkspaceGraySvg. Callers bind to the exact public spelling, so normalising a
    /// name breaks every caller that uses it.
    /// </summary>
    public static string Svg_RestoreWorkspaceGraySvg { get { return @"Rhino.UI.Resources.svg.RestoreWorkspace_gray.svg"; } }
    public static string Svg_updateWorkspaceGraySvg { get { return @"Rhino.UI.Resources.svg.update_workspace_gray.svg"; } }
    /// <summary>
    /// Each of these members stands alone, with no table or enumeration tying a group together.
    /// Adding another image means adding one more property with its exact path, and nothing here
    /// enumerates or validates the set.
    /// </summary>
    public static string Svg_OneAPISvg { get { return @"Rhino.UI.Resources.svg.OneAPI.svg"; } }
    public static string Svg_CUDASvg { get { return @"Rhino.UI.Resources.svg.CUDA.svg"; } }
    public static string Svg_HIPSvg { get { return @"Rhino.UI.Resources.svg.HIP.svg"; } }
    public static string Svg_CPUSvg { get { return @"Rhino.UI.Resources.svg.CPU.svg"; } }
    public static string Svg_OPTIXSvg { get { return @"Rhino.UI.Resources.svg.OPTIX.svg"; } }
    public static string Svg_NvidiaCUDAOptixSvg { get { return @"Rhino.UI.Resources.svg.Nvidia_CUDA_Optix.svg"; } }
    public static string Svg_CyclesViewportPropertiesSvg { get { return @"Rhino.UI.Resources.svg.Cycles_viewport_properties.svg"; } }
    public static string Svg_CyclesMaterialSvg { get { return @"Rhino.UI.Resources.svg.Cycles_material.svg"; } }
    public static string Svg_AppleMetalLogoSvg { get { return @"Rhino.UI.Resources.svg.Apple_Metal_logo.svg"; } }
    public static string Svg_MaterialPanelCreateFromExistingTextureMaterialSvg { get { return @"Rhino.UI.Resources.svg.Material_Panel_create_from_existing_texture_material.svg"; } }
    public static string Svg_LightBulbVariesSvg { get { return @"Rhino.UI.Resources.svg.Light_Bulb_Varies.svg"; } }
    /// <summary>
    /// The missing_images group keeps the lowercase start of its file names, as in
    /// Svg_missingImagesCopySvg for missing_images_copy.svg. Any lookup by property name through
    /// reflection must match this casing exactly.
    /// </summary>
    public static string Svg_missingImagesBulkReplaceSvg { get { return @"Rhino.UI.Resources.svg.missing_images_bulk_replace.svg"; } }
    public static string Svg_missingImagesCopySvg { get { return @"Rhino.UI.Resources.svg.missing_images_copy.svg"; } }
    public static string Svg_missingImagesDeleteSvg { get { return @"Rhino.UI.Resources.svg.missing_images_delete.svg"; } }
    public static string Svg_missingImagesEditSvg { get { return @"Rhino.UI.Resources.svg.missing_images_edit.svg"; } }
    public static string Svg_missingImagesGatherSvg { get { return @"Rhino.UI.Resources.svg.missing_images_gather.svg"; } }
    public static string Svg_missingImagesReplaceSvg { get { return @"Rhino.UI.Resources.svg.missing_images_replace.svg"; } }
    public static string Svg_missingImagesSearchOnlineSvg { get { return @"Rhino.UI.Resources.svg.missing_images_search_online.svg"; } }
    public static string Svg_missingImagesSaveAsSvg { get { return @"Rhino.UI.Resources.svg.missing_images_save_as.svg"; } }
    public static string Svg_CenterMarkSvg { get { return @"Rhino.UI.Resources.svg.CenterMark.svg"; } }
    /// <summary>
    /// System.Obsolete with only a message makes each use raise compiler warning CS0618 with that
    /// text, not an error. Existing callers still build and still receive the path. This member's
    /// file name has a hyphen before darkmode. The longer-named
    /// Svg_DimensionDraftingOrdinateDimensionDarkmodeSvgSvg_... member returns the same name with
    /// an underscore there, so the two strings differ by that single character.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DimensionDraftingOrdinateDimensionDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Dimension_Drafting_Ordinate_dimension-darkmode.svg"; } }
    public static string Svg_PanelLinetypesSvg { get { return @"Rhino.UI.Resources.svg.Panel_Linetypes.svg"; } }
    /// <summary>
    /// Every member in the class whose path ends in auto-darkmode.svg carries the Obsolete
    /// attribute. Here the plain counterparts Svg_RebuildSurfaceSvg, Svg_RebuildEdgesSvg and
    /// Svg_RebuildUVSvg carry none, so using them raises no warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RebuildUVAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.RebuildUV_auto-darkmode.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RebuildSurfaceAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Rebuild_Surface_auto-darkmode.svg"; } }
    public static string Svg_RebuildSurfaceSvg { get { return @"Rhino.UI.Resources.svg.Rebuild_Surface.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RebuildEdgesAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.RebuildEdges_auto-darkmode.svg"; } }
    public static string Svg_RebuildEdgesSvg { get { return @"Rhino.UI.Resources.svg.RebuildEdges.svg"; } }
    public static string Svg_RebuildUVSvg { get { return @"Rhino.UI.Resources.svg.RebuildUV.svg"; } }
    /// <summary>
    /// Three spellings exist for the circle, line and rectangle images: plain, _darkmode and
    /// _auto-darkmode. In this group only the auto-darkmode members are marked obsolete. For
    /// example, Svg_CircleAroundCurveSvg, Svg_CircleAroundCurveDarkmodeSvg and
    /// Svg_CircleAroundCurveAutoDarkmodeSvg return three distinct paths, and only the last warns.
    /// </summary>
    public static string Svg_CircleAroundCurveDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_AroundCurve_darkmode.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CircleTangentTangentRadiusAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_TangentTangentRadius_auto-darkmode.svg"; } }
    public static string Svg_CircleTangentTo3CurvesDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_TangentTo3Curves_darkmode.svg"; } }
    public static string Svg_CircleVerticalCenterRadiusDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_Vertical_CenterRadius_darkmode.svg"; } }
    public static string Svg_CircleVerticalDiameterDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_Vertical_Diameter_darkmode.svg"; } }
    public static string Svg_LineVerticalDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Line_Vertical_darkmode.svg"; } }
    public static string Svg_CircleAroundCurveSvg { get { return @"Rhino.UI.Resources.svg.Circle_AroundCurve.svg"; } }
    /// <summary>
    /// Member order carries no meaning: properties are looked up by name, so plain, darkmode and
    /// obsolete variants can sit apart, as the tangent-tangent-radius trio does here. Moving or
    /// regrouping lines has no effect on behaviour.
    /// </summary>
    public static string Svg_CircleTangentTangentRadiusDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_TangentTangentRadius_darkmode.svg"; } }
    public static string Svg_CircleTangentTo3CurvesSvg { get { return @"Rhino.UI.Resources.svg.Circle_TangentTo3Curves.svg"; } }
    public static string Svg_CircleTangentTangentRadiusSvg { get { return @"Rhino.UI.Resources.svg.Circle_TangentTangentRadius.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CircleTangentTo3CurvesAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_TangentTo3Curves_auto-darkmode.svg"; } }
    public static string Svg_CircleVerticalCenterRadiusSvg { get { return @"Rhino.UI.Resources.svg.Circle_Vertical_CenterRadius.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CircleVerticalCenterRadiusAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_Vertical_CenterRadius_auto-darkmode.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CircleVerticalDiameterAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_Vertical_Diameter_auto-darkmode.svg"; } }
    public static string Svg_CircleVerticalDiameterSvg { get { return @"Rhino.UI.Resources.svg.Circle_Vertical_Diameter.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_CircleAroundCurveAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Circle_AroundCurve_auto-darkmode.svg"; } }
    public static string Svg_LineVerticalSvg { get { return @"Rhino.UI.Resources.svg.Line_Vertical.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_LineVerticalAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Line_Vertical_auto-darkmode.svg"; } }
    public static string Svg_RectangleVerticalSvg { get { return @"Rhino.UI.Resources.svg.Rectangle_Vertical.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RectangleVerticalAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Rectangle_Vertical_auto-darkmode.svg"; } }
    /// <summary>
    /// Nothing in this class picks between a plain and a darkmode image. Both paths are exposed
    /// side by side, and any theme choice rests with whatever reads them.
    /// </summary>
    public static string Svg_RenderedViewportDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.RenderedViewport_darkmode.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ShadedViewportAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.ShadedViewport_auto-darkmode.svg"; } }
    public static string Svg_ShadedViewportDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.ShadedViewport_darkmode.svg"; } }
    /// <summary>
    /// This obsolete member's path has a leading underscore, _ShadedViewport.svg. The member just
    /// below returns ShadedViewport.svg without it. C# allows only one member named
    /// Svg_ShadedViewportSvg in the class, so the underscore-free path is reached through the
    /// repeated name Svg_ShadedViewportSvgSvg_ShadedViewportSvg.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ShadedViewportSvg { get { return @"Rhino.UI.Resources.svg._ShadedViewport.svg"; } }
    public static string Svg_ShadedViewportSvgSvg_ShadedViewportSvg { get { return @"Rhino.UI.Resources.svg.ShadedViewport.svg"; } }
    /// <summary>
    /// The same pattern holds for the rendered viewport. The obsolete Svg_RenderedViewportSvg
    /// returns Rendered_viewport.svg, while Svg_RenderedViewportSvgSvg_RenderedViewportSvg returns
    /// RenderedViewport.svg. The paths differ in both underscore and casing, so neither can stand
    /// in for the other.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RenderedViewportSvg { get { return @"Rhino.UI.Resources.svg.Rendered_viewport.svg"; } }
    public static string Svg_RenderedViewportSvgSvg_RenderedViewportSvg { get { return @"Rhino.UI.Resources.svg.RenderedViewport.svg"; } }
    public static string Svg_LibrariesGridSvg { get { return @"Rhino.UI.Resources.svg.Libraries_grid.svg"; } }
    public static string Svg_LibrariesListSvg { get { return @"Rhino.UI.Resources.svg.Libraries_list.svg"; } }
    public static string Svg_DisplayMonochromeSvg { get { return @"Rhino.UI.Resources.svg.Display_Monochrome.svg"; } }
    /// <summary>
    /// This soft-edit surface darkmode path is obsolete while the soft-edit curve darkmode path
    /// below is not. The darkmode suffix alone does not decide the attribute; each member is marked
    /// individually.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SoftEditSurfaceDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Soft_edit_surface_darkmode.svg"; } }
    public static string Svg_MoveSoftEditCurveSvg { get { return @"Rhino.UI.Resources.svg.Move_Soft_edit_curve.svg"; } }
    public static string Svg_SoftEditCurveDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Soft_edit_curve_darkmode.svg"; } }
    public static string Svg_EnableClippingPlaneSvg { get { return @"Rhino.UI.Resources.svg.EnableClippingPlane.svg"; } }
    public static string Svg_HideControlPointsSvg { get { return @"Rhino.UI.Resources.svg.HideControlPoints.svg"; } }
    public static string Svg_InvertSelectionAndHideControlPointsDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Invert_selection_and_hide_control_points_darkmode.svg"; } }
    /// <summary>
    /// The polygon, square, star and ellipse images mostly come in plain and obsolete auto-darkmode
    /// pairs. Svg_SquareCircumscribedCenterRadiusSvg and Svg_EllipseDeformableSvg have no
    /// auto-darkmode partner in this class.
    /// </summary>
    public static string Svg_PolygonCenterRadiusSvg { get { return @"Rhino.UI.Resources.svg.Polygon_Center_Radius.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PolygonCenterRadiusAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Polygon_Center_Radius_auto-darkmode.svg"; } }
    public static string Svg_PolygonCircumscribedCenterRadiusSvg { get { return @"Rhino.UI.Resources.svg.Polygon_Circumscribed_Center_Radius.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PolygonCircumscribedCenterRadiusAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Polygon_Circumscribed_Center_Radius_auto-darkmode.svg"; } }
    public static string Svg_PolygonEdgeSvg { get { return @"Rhino.UI.Resources.svg.Polygon_Edge.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PolygonEdgeAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Polygon_Edge_auto-darkmode.svg"; } }
    public static string Svg_SquareCenterCornerSvg { get { return @"Rhino.UI.Resources.svg.Square_Center_Corner.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SquareCenterCornerAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Square_Center_Corner_auto-darkmode.svg"; } }
    public static string Svg_SquareCircumscribedCenterRadiusSvg { get { return @"Rhino.UI.Resources.svg.Square_Circumscribed_Center_Radius.svg"; } }
    public static string Svg_SquareEdgeSvg { get { return @"Rhino.UI.Resources.svg.Square_Edge.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SquareEdgeAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Square_Edge_auto-darkmode.svg"; } }
    public static string Svg_StarSvg { get { return @"Rhino.UI.Resources.svg.Star.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_StarAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Star_auto-darkmode.svg"; } }
    public static string Svg_EllipseByCornersSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_by_corners.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseByCornersAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_by_corners_auto-darkmode.svg"; } }
    public static string Svg_EllipseDeformableSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_Deformable.svg"; } }
    public static string Svg_EllipseDiameterSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_diameter.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseDiameterAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_diameter_auto-darkmode.svg"; } }
    public static string Svg_EllipseFromCenterSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_From_center.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseFromCenterAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_From_center_auto-darkmode.svg"; } }
    public static string Svg_EllipseFromFociSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_from_foci.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EllipseFromFociAutoDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Ellipse_from_foci_auto-darkmode.svg"; } }
    /// <summary>
    /// This path holds a space, Add Guide.svg, the only one in the class that does. The verbatim
    /// literal keeps the space as written. The longer-named Svg_AddGuideSvgSvg_AddGuideSvg further
    /// down returns AddGuide.svg without it, and only that one is free of the Obsolete warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AddGuideSvg { get { return @"Rhino.UI.Resources.svg.Add Guide.svg"; } }
    public static string Svg_BlendCrvSvg { get { return @"Rhino.UI.Resources.svg.BlendCrv.svg"; } }
    public static string Svg_ChamferSvg { get { return @"Rhino.UI.Resources.svg.Chamfer.svg"; } }
    /// <summary>
    /// Of the chamfer and fillet images, only the repeat variants, Chamfer_repeat.svg and
    /// Fillet_repeat.svg, are obsolete. Svg_ChamferSvg, Svg_FilletSvg and Svg_FilletCornersSvg
    /// raise no warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ChamferRepeatSvg { get { return @"Rhino.UI.Resources.svg.Chamfer_repeat.svg"; } }
    public static string Svg_ChangeDegreeCurveSvg { get { return @"Rhino.UI.Resources.svg.ChangeDegree_Curve.svg"; } }
    public static string Svg_CloseCrvSvg { get { return @"Rhino.UI.Resources.svg.CloseCrv.svg"; } }
    public static string Svg_ConicSvg { get { return @"Rhino.UI.Resources.svg.Conic.svg"; } }
    public static string Svg_ConicTangentAtStartSvg { get { return @"Rhino.UI.Resources.svg.Conic_tangent_at_start.svg"; } }
    public static string Svg_ContinueCurveSvg { get { return @"Rhino.UI.Resources.svg.ContinueCurve.svg"; } }
    public static string Svg_Crv2ViewSvg { get { return @"Rhino.UI.Resources.svg.Crv2View.svg"; } }
    public static string Svg_CrvSeamSvg { get { return @"Rhino.UI.Resources.svg.CrvSeam.svg"; } }
    public static string Svg_CullControlPolygonSvg { get { return @"Rhino.UI.Resources.svg.CullControlPolygon.svg"; } }
    public static string Svg_DeleteSubCrvSvg { get { return @"Rhino.UI.Resources.svg.DeleteSubCrv.svg"; } }
    public static string Svg_EditPtOnSvg { get { return @"Rhino.UI.Resources.svg.EditPtOn.svg"; } }
    /// <summary>
    /// A repeated name such as Svg_EndBulgeCurveSvgSvg_EndBulgeCurveSvg is still the member's only
    /// public name. Callers must use it exactly, even though its path, EndBulge_Curve.svg, is
    /// short.
    /// </summary>
    public static string Svg_EndBulgeCurveSvgSvg_EndBulgeCurveSvg { get { return @"Rhino.UI.Resources.svg.EndBulge_Curve.svg"; } }
    public static string Svg_ExtractSubCrvSvg { get { return @"Rhino.UI.Resources.svg.ExtractSubCrv.svg"; } }
    public static string Svg_FairSvg { get { return @"Rhino.UI.Resources.svg.Fair.svg"; } }
    public static string Svg_FilletSvg { get { return @"Rhino.UI.Resources.svg.Fillet.svg"; } }
    public static string Svg_FilletCornersSvg { get { return @"Rhino.UI.Resources.svg.FilletCorners.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_FilletRepeatSvg { get { return @"Rhino.UI.Resources.svg.Fillet_repeat.svg"; } }
    public static string Svg_FitCrvSvg { get { return @"Rhino.UI.Resources.svg.FitCrv.svg"; } }
    public static string Svg_HandleCurveSvg { get { return @"Rhino.UI.Resources.svg.HandleCurve.svg"; } }
    public static string Svg_HBarSvg { get { return @"Rhino.UI.Resources.svg.HBar.svg"; } }
    public static string Svg_HelixSvg { get { return @"Rhino.UI.Resources.svg.Helix.svg"; } }
    public static string Svg_HelixVerticalSvg { get { return @"Rhino.UI.Resources.svg.Helix_Vertical.svg"; } }
    public static string Svg_HyperbolaSvg { get { return @"Rhino.UI.Resources.svg.Hyperbola.svg"; } }
    public static string Svg_InsertControlPointSvg { get { return @"Rhino.UI.Resources.svg.InsertControlPoint.svg"; } }
    public static string Svg_InsertKinkSvg { get { return @"Rhino.UI.Resources.svg.InsertKink.svg"; } }
    public static string Svg_InsertKnotSvg { get { return @"Rhino.UI.Resources.svg.InsertKnot.svg"; } }
    public static string Svg_InterpCrvSvg { get { return @"Rhino.UI.Resources.svg.InterpCrv.svg"; } }
    public static string Svg_MakePeriodicSvg { get { return @"Rhino.UI.Resources.svg.MakePeriodic.svg"; } }
    public static string Svg_MatchSvg { get { return @"Rhino.UI.Resources.svg.Match.svg"; } }
    public static string Svg_OffsetSvg { get { return @"Rhino.UI.Resources.svg.Offset.svg"; } }
    public static string Svg_Parabola3PtSvg { get { return @"Rhino.UI.Resources.svg.Parabola3Pt.svg"; } }
    /// <summary>
    /// The parabola-by-focus path is obsolete, while Svg_Parabola3PtSvg beside it is not. Digits in
    /// file names pass straight into property names, as 3Pt shows here.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ParabolaByFocusSvg { get { return @"Rhino.UI.Resources.svg.Parabola_by_focus.svg"; } }
    public static string Svg_PointsOnSvg { get { return @"Rhino.UI.Resources.svg.PointsOn.svg"; } }
    public static string Svg_PtOffSelectedSvg { get { return @"Rhino.UI.Resources.svg.PtOffSelected.svg"; } }
    public static string Svg_RebuildCrvNonUniformSvg { get { return @"Rhino.UI.Resources.svg.RebuildCrvNonUniform.svg"; } }
    public static string Svg_RemoveControlPointSvg { get { return @"Rhino.UI.Resources.svg.RemoveControlPoint.svg"; } }
    public static string Svg_RemoveKnotSvg { get { return @"Rhino.UI.Resources.svg.RemoveKnot.svg"; } }
    public static string Svg_SimplifyCrvSvg { get { return @"Rhino.UI.Resources.svg.SimplifyCrv.svg"; } }
    public static string Svg_SketchSvg { get { return @"Rhino.UI.Resources.svg.Sketch.svg"; } }
    public static string Svg_SketchOnPolygonMeshSvg { get { return @"Rhino.UI.Resources.svg.Sketch_on_polygon_mesh.svg"; } }
    public static string Svg_SketchOnSurfaceSvg { get { return @"Rhino.UI.Resources.svg.Sketch_on_surface.svg"; } }
    public static string Svg_SpiralSvg { get { return @"Rhino.UI.Resources.svg.Spiral.svg"; } }
    public static string Svg_WeightSvg { get { return @"Rhino.UI.Resources.svg.Weight.svg"; } }
    public static string Svg_AddGuideSvgSvg_AddGuideSvg { get { return @"Rhino.UI.Resources.svg.AddGuide.svg"; } }
    /// <summary>
    /// The dimension group pairs obsolete Dimension_Drafting_..._darkmode paths with short plain
    /// ones. For example, Svg_DimensionDraftingHorizontalDimensionDarkmodeSvg warns, while
    /// Svg_DimHorizontalSvg, returning DimHorizontal.svg, does not.
    /// </summary>
    public static string Svg_DimCurveLengthSvg { get { return @"Rhino.UI.Resources.svg.DimCurveLength.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DimensionDraftingHorizontalDimensionDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Dimension_Drafting_Horizontal_dimension_darkmode.svg"; } }
    public static string Svg_DimHorizontalSvg { get { return @"Rhino.UI.Resources.svg.DimHorizontal.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DimensionDraftingRadialDimensionDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Dimension_Drafting_Radial_dimension_darkmode.svg"; } }
    public static string Svg_DimRadialSvg { get { return @"Rhino.UI.Resources.svg.DimRadial.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DimensionDraftingOrdinateDimensionDarkmodeSvgSvg_DimensionDraftingOrdinateDimensionDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Dimension_Drafting_Ordinate_dimension_darkmode.svg"; } }
    public static string Svg_DimOrdinateSvg { get { return @"Rhino.UI.Resources.svg.DimOrdinate.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DimensionDraftingLeaderDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Dimension_Drafting_Leader_darkmode.svg"; } }
    public static string Svg_LeaderSvg { get { return @"Rhino.UI.Resources.svg.Leader.svg"; } }
    public static string Svg_DimAngleSvg { get { return @"Rhino.UI.Resources.svg.DimAngle.svg"; } }
    /// <summary>
    /// Unlike the other Dimension_Drafting darkmode members here, this angle one carries no
    /// Obsolete attribute. It and Svg_DimAngleSvg both build without warnings.
    /// </summary>
    public static string Svg_DimensionDraftingAngleDimensionDarkmodeSvg { get { return @"Rhino.UI.Resources.svg.Dimension_Drafting_Angle_dimension_darkmode.svg"; } }
    public static string Svg_ExtractLineTypeSegmentsSvg { get { return @"Rhino.UI.Resources.svg.ExtractLineTypeSegments.svg"; } }
    public static string Svg_DimRecenterTextSvg { get { return @"Rhino.UI.Resources.svg.DimRecenterText.svg"; } }
    public static string Svg_DimRotatedSvg { get { return @"Rhino.UI.Resources.svg.DimRotated.svg"; } }
    public static string Svg_DimRotatedContinuousSvg { get { return @"Rhino.UI.Resources.svg.DimRotated_Continuous.svg"; } }
    /// <summary>
    /// The property name drops the underscore that the file name keeps: Svg_DimVerticalSvg returns
    /// Dim_Vertical.svg, while Svg_DimHorizontalSvg returns DimHorizontal.svg. A path therefore
    /// cannot be rebuilt from a property name by rule; it must be read from the getter.
    /// </summary>
    public static string Svg_DimVerticalSvg { get { return @"Rhino.UI.Resources.svg.Dim_Vertical.svg"; } }
    public static string Svg_LinetypeDisplaySvg { get { return @"Rhino.UI.Resources.svg.LinetypeDisplay.svg"; } }
    public static string Svg_DimSvg { get { return @"Rhino.UI.Resources.svg.Dim.svg"; } }
    public static string Svg_DimVerticalContinuousSvg { get { return @"Rhino.UI.Resources.svg.Dim_Vertical_Continuous.svg"; } }
    public static string Svg_DupAnnotationStyleSvg { get { return @"Rhino.UI.Resources.svg.DupAnnotationStyle.svg"; } }
    public static string Svg_PrintDisplaySvg { get { return @"Rhino.UI.Resources.svg.PrintDisplay.svg"; } }
    public static string Svg_RevCloudCurveSvg { get { return @"Rhino.UI.Resources.svg.RevCloud_Curve.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SetCurrentAnnotationStyleSvg { get { return @"Rhino.UI.Resources.svg.SetCurrentAnnotationStyle.svg"; } }
    public static string Svg_TextSvg { get { return @"Rhino.UI.Resources.svg.Text.svg"; } }
    public static string Svg_TextSingleLineSvg { get { return @"Rhino.UI.Resources.svg.Text_Single_Line.svg"; } }
    /// <summary>
    /// Another repeated name, Svg_ClosestPointsObjectsSvgSvg_ClosestPointsObjectsSvg, returns plain
    /// ClosestPointsObjects.svg. The repetition is part of the public name and is not reflected in
    /// the path.
    /// </summary>
    public static string Svg_ClosestPointsObjectsSvgSvg_ClosestPointsObjectsSvg { get { return @"Rhino.UI.Resources.svg.ClosestPointsObjects.svg"; } }
    public static string Svg_CommandHistorySvg { get { return @"Rhino.UI.Resources.svg.CommandHistory.svg"; } }
    public static string Svg_DimCreaseAngleSvg { get { return @"Rhino.UI.Resources.svg.DimCreaseAngle.svg"; } }
    public static string Svg_DimAlignedSvg { get { return @"Rhino.UI.Resources.svg.DimAligned.svg"; } }
    /// <summary>
    /// Aligned continuous is obsolete while Svg_DimRotatedContinuousSvg and
    /// Svg_DimVerticalContinuousSvg above are not. The continuous variants are marked one by one
    /// rather than as a family.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_DimAlignedContinuousSvg { get { return @"Rhino.UI.Resources.svg.DimAligned_Continuous.svg"; } }
    public static string Svg_DimDiameterSvg { get { return @"Rhino.UI.Resources.svg.DimDiameter.svg"; } }
    public static string Svg_ArcStartEndRadiusSvg { get { return @"Rhino.UI.Resources.svg.Arc_start_end_radius.svg"; } }
    /// <summary>
    /// Among the arc images, Arcs_through_points.svg and Convert_curve_to_arcs.svg are obsolete.
    /// The Arc_start_end and tangent variants raise no warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcsThroughPointsSvg { get { return @"Rhino.UI.Resources.svg.Arcs_through_points.svg"; } }
    public static string Svg_ArcStartEndDirectionAtStartSvg { get { return @"Rhino.UI.Resources.svg.Arc_start_end_direction_at_start.svg"; } }
    public static string Svg_ArcStartEndPointOnArcSvg { get { return @"Rhino.UI.Resources.svg.Arc_start_end_point_on_arc.svg"; } }
    public static string Svg_ArcTangentToCurvesSvg { get { return @"Rhino.UI.Resources.svg.Arc_tangent_to_curves.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ConvertCurveToArcsSvg { get { return @"Rhino.UI.Resources.svg.Convert_curve_to_arcs.svg"; } }
    public static string Svg_ArcCenterStartAngleSvg { get { return @"Rhino.UI.Resources.svg.Arc_Center_Start_Angle.svg"; } }
    public static string Svg_PlaceTargetSvg { get { return @"Rhino.UI.Resources.svg.Place_Target.svg"; } }
    public static string Svg_RotateViewSvg { get { return @"Rhino.UI.Resources.svg.RotateView.svg"; } }
    public static string Svg_TurntableSvg { get { return @"Rhino.UI.Resources.svg.Turntable.svg"; } }
    /// <summary>
    /// This last member also uses a repeated name for Zoom_1To1.svg. The warning-1591 suppression
    /// opened before the namespace stays in force up to here and is restored after the closing
    /// braces.
    /// </summary>
    public static string Svg_Zoom1To1SvgSvg_Zoom1To1Svg { get { return @"Rhino.UI.Resources.svg.Zoom_1To1.svg"; } }
  }
}
#pragma warning restore 1591
