/*
 * Maps named static properties to dotted path strings for tile PNG images and SVG icons, so
 * callers can name an image by a compile-checked member instead of typing its path. Each getter
 * returns a fixed string literal and keeps no state, so properties can be read in any order, from
 * any thread, any number of times. Entries marked with the Obsolete attribute still return their
 * path; the attribute only makes the compiler warn the code that uses them. Each member name is
 * built from the path's segments with separators removed and a Png or Svg suffix added.
 */
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// These are getters rather than const fields. A caller compiled against a const keeps the old
    /// literal baked into its own assembly after the value changes here, while a property is read
    /// at run time, so editing a path in this class reaches every caller without recompiling it.
    /// Each call returns the same interned literal, so two reads of one property are equal by
    /// reference as well as by value.
    /// </summary>
    public static string CommercialSmallTilePng { get { return "Rhino.UI.Resources.version_specific_graphics.Tiles.CommercialSmallTile.png"; } }
    /// <summary>
    /// The three Tiles entries are the only Png members in this class; every other member returns a
    /// path that ends in .svg and sits under the svg segment rather than under
    /// version_specific_graphics.
    /// </summary>
    public static string WIPMediumTilePng { get { return "Rhino.UI.Resources.version_specific_graphics.Tiles.WIPMediumTile.png"; } }
    public static string WIPSmallTilePng { get { return "Rhino.UI.Resources.version_specific_graphics.Tiles.WIPSmallTile.png"; } }
    /// <summary>
    /// The one-argument Obsolete attribute leaves IsError false. Any use of the marked property
    /// compiles with a warning that shows this message, not an error. At run time the getter
    /// behaves like an unmarked one and still returns its path. Reflection also still lists the
    /// property, so code that enumerates these members sees obsolete entries unless it checks for
    /// the attribute itself.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingSvg { get { return "Rhino.UI.Resources.svg.3-D_Digitizing.svg"; } }
    /// <summary>
    /// This name keeps the lowercase d of its path segment 3dFace, while the digitizing entries
    /// below write 3D because their paths do. Casing follows each path as written, so comparing
    /// member names ignoring case would join entries that the paths keep apart.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3dFaceSubDAppendSvg { get { return "Rhino.UI.Resources.svg.3dFace_SubD_Append.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingCalibrateDigitizerSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Calibrate_digitizer.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingCurveDrawingCurveInterpolatePointsSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Curve_Drawing_Curve_interpolate_points.svg"; } }
    /// <summary>
    /// The leading x belongs to the member name, while the path's first segment starts with a
    /// digit. A C# identifier cannot begin with a digit, so a member for such a path needs a
    /// non-digit first character. The x does not appear in the returned string, which starts
    /// directly with 3D_Digitizing.
    /// </summary>
    public static string x3DDigitizingCurveInterpolateOnSurfaceSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Curve_Interpolate_on_surface.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingDigitizePlanarSectionCurveSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Digitize_planar_section_curve.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingDigLineSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Dig_line.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingMain2PointMainMultiplePointsSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Main2_Point_Main_Multiple_points.svg"; } }
    /// <summary>
    /// Obsolete and unmarked members sit side by side in the same group. The attribute applies to
    /// one property only, so adding or removing it on one entry leaves its neighbours unchanged.
    /// </summary>
    public static string x3DDigitizingPauseDigitizerSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Pause_digitizer.svg"; } }
    public static string x3DDigitizingPickAPointWithDigitizerSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Pick_a_point_with_digitizer.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingSetDigitizerScaleSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Set_digitizer_scale.svg"; } }
    /// <summary>
    /// A worked trace of the name rule: the path segment
    /// 3D_Digitizing_Set_View_Render_Sidebar_Place_camera_and_target loses its underscores. Each
    /// word is capitalised, so camera becomes Camera, and Svg is appended for the extension. The
    /// leading x is the only character that does not come from the path.
    /// </summary>
    public static string x3DDigitizingSetViewRenderSidebarPlaceCameraAndTargetSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Set_View_Render_Sidebar_Place_camera_and_target.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingSetViewRenderSidebarPlaceTargetSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Set_View_Render_Sidebar_Place_Target.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string x3DDigitizingToolsConnectDigitizerSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Tools_Connect_digitizer.svg"; } }
    public static string x3DDigitizingToolsDisconnectDigitizerSvg { get { return "Rhino.UI.Resources.svg.3D_Digitizing_Tools_Disconnect_digitizer.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AddMissingBlockAttributeKeysSvg { get { return "Rhino.UI.Resources.svg.AddMissingBlockAttributeKeys.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AlignAndDistributeSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute.svg"; } }
    /// <summary>
    /// The Obsolete mark on the group-level Align_and_Distribute member does not reach these
    /// per-alignment members. Each property carries or lacks the attribute on its own, so
    /// Align_bottom and the entries after it compile without warnings.
    /// </summary>
    public static string AlignAndDistributeAlignBottomSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_bottom.svg"; } }
    public static string AlignAndDistributeAlignCentersSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_centers.svg"; } }
    public static string AlignAndDistributeAlignHorizontalCentersSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_horizontal_centers.svg"; } }
    public static string AlignAndDistributeAlignLeftSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_left.svg"; } }
    public static string AlignAndDistributeAlignRightSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_right.svg"; } }
    public static string AlignAndDistributeAlignTopSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_top.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AlignAndDistributeAlignVerticalCentersSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_vertical_centers.svg"; } }
    /// <summary>
    /// Distribute shares the Align_and_Distribute prefix with the alignment entries but has no
    /// Align word after it. Code that picks members by name prefix would need AlignAndDistribute,
    /// not AlignAndDistributeAlign, to include this one.
    /// </summary>
    public static string AlignAndDistributeDistributeSvg { get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Distribute.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeSvg { get { return "Rhino.UI.Resources.svg.Analyze.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeAngleSvg { get { return "Rhino.UI.Resources.svg.Analyze_Angle.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeAreaCentroidSvg { get { return "Rhino.UI.Resources.svg.Analyze_Area_centroid.svg"; } }
    /// <summary>
    /// In the Analyze group the group-level AnalyzeSvg is obsolete, while this entry and several
    /// below it are not. Callers therefore have to pick specific Analyze members to avoid the
    /// warning.
    /// </summary>
    public static string AnalyzeCheckAllNewObjectsSvg { get { return "Rhino.UI.Resources.svg.Analyze_Check_all_new_objects.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeCheckObjectsSvg { get { return "Rhino.UI.Resources.svg.Analyze_Check_objects.svg"; } }
    public static string AnalyzeClashSvg { get { return "Rhino.UI.Resources.svg.Analyze_Clash.svg"; } }
    public static string AnalyzeCurvatureAnalysisSvg { get { return "Rhino.UI.Resources.svg.Analyze_Curvature_analysis.svg"; } }
    /// <summary>
    /// An off suffix names a separate file from its base entry. Marking this member obsolete does
    /// not affect AnalyzeCurvatureAnalysisSvg above, which stays unmarked and still returns its own
    /// path.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeCurvatureAnalysisOffSvg { get { return "Rhino.UI.Resources.svg.Analyze_Curvature_analysis_off.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeCurvatureGraphOffSvg { get { return "Rhino.UI.Resources.svg.Analyze_Curvature_graph_off.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeCurveDeviationSvg { get { return "Rhino.UI.Resources.svg.Analyze_Curve_deviation.svg"; } }
    /// <summary>
    /// AnalyzeDirectionSvg and AnalyzeFlipDirectionSvg are unmarked, while the obsolete
    /// AnalyzeShowDirectionSvg below returns a different path. The word Direction alone does not
    /// tell which of these members carries the attribute.
    /// </summary>
    public static string AnalyzeDirectionSvg { get { return "Rhino.UI.Resources.svg.Analyze_Direction.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeDistanceSvg { get { return "Rhino.UI.Resources.svg.Analyze_Distance.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeDomainSvg { get { return "Rhino.UI.Resources.svg.Analyze_Domain.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeEvaluatePointSvg { get { return "Rhino.UI.Resources.svg.Analyze_Evaluate_point.svg"; } }
    /// <summary>
    /// The UV in this name keeps the uppercase letters of its path segment rather than being
    /// recased word by word like the lowercase words around it. Evaluate_point becomes
    /// EvaluatePoint, while UV_coordinates becomes UVCoordinates.
    /// </summary>
    public static string AnalyzeEvaluatePointUVCoordinatesSvg { get { return "Rhino.UI.Resources.svg.Analyze_Evaluate_point_UV_coordinates.svg"; } }
    public static string AnalyzeFlipDirectionSvg { get { return "Rhino.UI.Resources.svg.Analyze_Flip_direction.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeGeometricContinuityOf2CurvesSvg { get { return "Rhino.UI.Resources.svg.Analyze_Geometric_continuity_of_2_curves.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeSelectBadObjectsSvg { get { return "Rhino.UI.Resources.svg.Analyze_Select_bad_objects.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeShowDirectionSvg { get { return "Rhino.UI.Resources.svg.Analyze_Show_direction.svg"; } }
    /// <summary>
    /// AnalyzeShowEdgesSvg stays unmarked while its off variant directly below is obsolete. The two
    /// paths differ only by the _off segment before the extension.
    /// </summary>
    public static string AnalyzeShowEdgesSvg { get { return "Rhino.UI.Resources.svg.Analyze_Show_edges.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeShowEdgesOffSvg { get { return "Rhino.UI.Resources.svg.Analyze_Show_edges_off.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnalyzeShowEndsSvg { get { return "Rhino.UI.Resources.svg.Analyze_Show_Ends.svg"; } }
    public static string AnimationSvg { get { return "Rhino.UI.Resources.svg.Animation.svg"; } }
    /// <summary>
    /// The path Animation_Animation_Preview.svg repeats its first word, so the member name starts
    /// AnimationAnimation. It is a different file from Animation_Preview.svg, returned by
    /// AnimationPreviewSvg below.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationAnimationPreviewSvg { get { return "Rhino.UI.Resources.svg.Animation_Animation_Preview.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationAnimationToolsSvg { get { return "Rhino.UI.Resources.svg.Animation_Animation_Tools.svg"; } }
    /// <summary>
    /// AnimationPreviewSvg is unmarked while AnimationAnimationPreviewSvg above is obsolete.
    /// Callers that want the preview image without a compiler warning use this member, and the two
    /// return different strings.
    /// </summary>
    public static string AnimationPreviewSvg { get { return "Rhino.UI.Resources.svg.Animation_Preview.svg"; } }
    /// <summary>
    /// This path has AnimationPreview_last_frame with no underscore between the first two words,
    /// while its siblings use Animation_Preview_. Both spellings give the same PascalCase text. The
    /// member names look uniform, but the paths are not, so a path cannot be rebuilt from a member
    /// name by reinserting underscores.
    /// </summary>
    public static string AnimationPreviewAnimationPreviewLastFrameSvg { get { return "Rhino.UI.Resources.svg.Animation_Preview_AnimationPreview_last_frame.svg"; } }
    public static string AnimationPreviewAnimationPreviewFirstFrameSvg { get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_first_frame.svg"; } }
    public static string AnimationPreviewAnimationPreviewFrameNumberSvg { get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_frame_number.svg"; } }
    public static string AnimationPreviewAnimationPreviewNextFrameSvg { get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_next_frame.svg"; } }
    public static string AnimationPreviewAnimationPreviewPreviousFrameSvg { get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_previous_frame.svg"; } }
    public static string AnimationRecordAnimationSvg { get { return "Rhino.UI.Resources.svg.Animation_Record_animation.svg"; } }
    /// <summary>
    /// The whole Animation_Setup family, the setup entry and its five set_up variants, is marked
    /// obsolete. Within the Animation group, only the preview, record and base entries compile
    /// without a warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationSetupSvg { get { return "Rhino.UI.Resources.svg.Animation_Setup.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationSetupSetUp360DegreeTurntableAnimationSvg { get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_360_degree_turntable_animation.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationSetupSetUpFlyThroughAnimationSvg { get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_fly-through_animation.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationSetupSetUpOneDaySunStudySvg { get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_one-day_sun_study.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationSetupSetUpPathAnimationSvg { get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_path_animation.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnimationSetupSetUpSeasonalSunStudySvg { get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_seasonal_sun_study.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotateSvg { get { return "Rhino.UI.Resources.svg.Annotate.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotateAddRemoveArrowheadOnCurveSvg { get { return "Rhino.UI.Resources.svg.Annotate_Add_remove_arrowhead_on_curve.svg"; } }
    /// <summary>
    /// The numbered dot entries differ only in their final digit, from 0 to 9, in both name and
    /// path. Each is a separate property with no indexer, so choosing one from a number known only
    /// at run time needs a switch or lookup in the caller.
    /// </summary>
    public static string AnnotateAnnotateDot0Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_0.svg"; } }
    public static string AnnotateAnnotateDot1Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_1.svg"; } }
    public static string AnnotateAnnotateDot2Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_2.svg"; } }
    public static string AnnotateAnnotateDot3Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_3.svg"; } }
    public static string AnnotateAnnotateDot4Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_4.svg"; } }
    public static string AnnotateAnnotateDot5Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_5.svg"; } }
    public static string AnnotateAnnotateDot6Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_6.svg"; } }
    public static string AnnotateAnnotateDot7Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_7.svg"; } }
    public static string AnnotateAnnotateDot8Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_8.svg"; } }
    public static string AnnotateAnnotateDot9Svg { get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_9.svg"; } }
    /// <summary>
    /// This unnumbered dot entry lives under the Annotate_Dimension_Drafting prefix, not
    /// Annotate_Annotate. It returns a different path from any of the numbered dot members above.
    /// </summary>
    public static string AnnotateDimensionDraftingAnnotateDotSvg { get { return "Rhino.UI.Resources.svg.Annotate_Dimension_Drafting_Annotate_dot.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string AnnotateDraftingConvertDotsToTextSvg { get { return "Rhino.UI.Resources.svg.Annotate_Drafting_Convert_dots_to_text.svg"; } }
    public static string ArcSvg { get { return "Rhino.UI.Resources.svg.Arc.svg"; } }
    /// <summary>
    /// Arctic_Mode comes between Arc and the Arc_ entries, so these members are not in strict
    /// ordinal order of their paths. Code that needs them sorted has to sort them itself.
    /// </summary>
    public static string ArcticModeSvg { get { return "Rhino.UI.Resources.svg.Arctic_Mode.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcArcsThroughPointsSvg { get { return "Rhino.UI.Resources.svg.Arc_Arcs_through_points.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcArcStartEndRadiusSvg { get { return "Rhino.UI.Resources.svg.Arc_Arc_start_end_radius.svg"; } }
    /// <summary>
    /// This path has a space between Curve and Drawing. The member name drops the space like any
    /// other separator, but the returned string keeps it, so any comparison with stored names
    /// includes the space.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcCurveDrawingArcStartDirectionAtStartEndSvg { get { return "Rhino.UI.Resources.svg.Arc_Curve Drawing_Arc_start_direction_at_start_end.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcCurveDrawingArcStartEndDirectionAtStartSvg { get { return "Rhino.UI.Resources.svg.Arc_Curve Drawing_Arc_start_end_direction_at_start.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcCurveDrawingArcStartEndPointOnArcSvg { get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawing_Arc_start_end_point_on_arc.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcCurveDrawingArcStartPointOnArcEndSvg { get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawing_Arc_start_point_on_arc_end.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcCurveDrawingArcTangentToCurvesSvg { get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawing_Arc_tangent_to_curves.svg"; } }
    /// <summary>
    /// The member name copies its path segment Drawin letter for letter. Names here mirror their
    /// paths as written, so searching members for the word Drawing does not match this one.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcCurveDrawinArcTangentTangentRadiusSvg { get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawin_Arc_tangent_tangent_radius.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcCurveToolsConvertCurveToArcsSvg { get { return "Rhino.UI.Resources.svg.Arc_Curve_Tools_Convert_curve_to_arcs.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArcMain1MainCurveDrawingArcCenterStartAngleSvg { get { return "Rhino.UI.Resources.svg.Arc_Main1_Main_Curve_Drawing_Arc_Center_Start_Angle.svg"; } }
    /// <summary>
    /// In the Array group the base entry and the along-curve, surface and linear variants are
    /// unmarked. The polar and rectangular entries below are obsolete.
    /// </summary>
    public static string ArraySvg { get { return "Rhino.UI.Resources.svg.Array.svg"; } }
    public static string ArrayArrayAlongCurveSvg { get { return "Rhino.UI.Resources.svg.Array_Array_along_curve.svg"; } }
    public static string ArrayArrayAlongCurveOnSurfaceSvg { get { return "Rhino.UI.Resources.svg.Array_Array_along_curve_on_surface.svg"; } }
    public static string ArrayArrayOnSurfaceSvg { get { return "Rhino.UI.Resources.svg.Array_Array_on_surface.svg"; } }
    public static string ArrayLinearArraySvg { get { return "Rhino.UI.Resources.svg.Array_Linear_array.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArrayPolarArraySvg { get { return "Rhino.UI.Resources.svg.Array_Polar_array.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string ArrayRectangularArraySvg { get { return "Rhino.UI.Resources.svg.Array_Rectangular_array.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BackgroundBitmapSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap.svg"; } }
    /// <summary>
    /// Every Background_Bitmap action entry from align to scale is unmarked. The group-level
    /// BackgroundBitmapSvg above and the show entry at the end of the group are obsolete.
    /// </summary>
    public static string BackgroundBitmapAlignBackgroundBitmapSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap_Align_background_bitmap.svg"; } }
    public static string BackgroundBitmapBackgroundBitmapHideSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap_Background_bitmap_Hide.svg"; } }
    public static string BackgroundBitmapMoveBackgroundBitmapSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap_Move_background_bitmap.svg"; } }
    public static string BackgroundBitmapPlaceBackgroundBitmapSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap_Place_background_bitmap.svg"; } }
    public static string BackgroundBitmapRemoveBackgroundBitmapSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap_Remove_background_bitmap.svg"; } }
    public static string BackgroundBitmapScaleBackgroundBitmapSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap_Scale_background_bitmap.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BackgroundBitmapShowBackgroundBitmapSvg { get { return "Rhino.UI.Resources.svg.Background_Bitmap_Show_background_bitmap.svg"; } }
    public static string BlockSvg { get { return "Rhino.UI.Resources.svg.Block.svg"; } }
    /// <summary>
    /// The path segment BlockResetScale is already PascalCase, so it goes into the name unchanged
    /// after the Block prefix, giving the doubled word BlockBlock.
    /// </summary>
    public static string BlockBlockResetScaleSvg { get { return "Rhino.UI.Resources.svg.Block_BlockResetScale.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BlockBlockBlockEditSvg { get { return "Rhino.UI.Resources.svg.Block_Block_BlockEdit.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BlockBlockManagerSvg { get { return "Rhino.UI.Resources.svg.Block_Block_manager.svg"; } }
    public static string BlockExplodeBlockSvg { get { return "Rhino.UI.Resources.svg.Block_Explode_Block.svg"; } }
    public static string BlockFileExportWithOriginSvg { get { return "Rhino.UI.Resources.svg.Block_File_Export_with_origin.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BlockMain1MainBlockDefinitionSvg { get { return "Rhino.UI.Resources.svg.Block_Main1_Main_Block_definition.svg"; } }
    public static string BlockReplaceBlockSvg { get { return "Rhino.UI.Resources.svg.Block_Replace_block.svg"; } }
    public static string BlockSetModelBasePointSvg { get { return "Rhino.UI.Resources.svg.Block_Set_model_base_point.svg"; } }
    /// <summary>
    /// BoxSvg, BoxBoundingBoxSvg and BoxBox3PointsHeightSvg are unmarked. The CPlane-oriented
    /// bounding box, center-corner and corner-to-corner entries are obsolete.
    /// </summary>
    public static string BoxSvg { get { return "Rhino.UI.Resources.svg.Box.svg"; } }
    public static string BoxBoundingBoxSvg { get { return "Rhino.UI.Resources.svg.Box_Bounding_box.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BoxBoundingBoxCPlaneOrientationSvg { get { return "Rhino.UI.Resources.svg.Box_Bounding_box_CPlane_orientation.svg"; } }
    /// <summary>
    /// The digit 3 stays in place inside the name because it is not the first character, so it
    /// needs no prefix. 3_points_height becomes 3PointsHeight.
    /// </summary>
    public static string BoxBox3PointsHeightSvg { get { return "Rhino.UI.Resources.svg.Box_Box_3_points_height.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BoxBoxCenterCornerHeightSvg { get { return "Rhino.UI.Resources.svg.Box_Box_center_corner_height.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string BoxMain1BoxCornerToCornerHeightSvg { get { return "Rhino.UI.Resources.svg.Box_Main1_Box_Corner_to_Corner_Height.svg"; } }
    /// <summary>
    /// The Cage base, release and select-captives entries are unmarked. The select-controls and
    /// deformation-tool cage entries below carry the Obsolete warning.
    /// </summary>
    public static string CageSvg { get { return "Rhino.UI.Resources.svg.Cage.svg"; } }
    public static string CageReleaseObjectsFromControlCageSvg { get { return "Rhino.UI.Resources.svg.Cage_Release_objects_from_control_cage.svg"; } }
    public static string CageSelectCaptivesSvg { get { return "Rhino.UI.Resources.svg.Cage_Select_captives.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CageSelectSelectControlsSvg { get { return "Rhino.UI.Resources.svg.Cage_Select_Select_controls.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CageTransformDeformationToolsCageSvg { get { return "Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CageTransformDeformationToolsCageEditSvg { get { return "Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage_Edit.svg"; } }
    public static string CircleSvg { get { return "Rhino.UI.Resources.svg.Circle.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCircle3PointsSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_3_points.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCircleAroundCurveSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_around_curve.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCircleDeformableSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_deformable.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCircleFitPointsSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_fit_points.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCircleTangentTo3CurvesSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_tangent_to_3_curves.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCircleVerticalToCPlaneDiameterSvg { get { return "Rhino.UI.Resources.svg.Circle_Circle_vertical_to_CPlane_diameter.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCurveDrawingCircleTangentTangentRadiusSvg { get { return "Rhino.UI.Resources.svg.Circle_Curve Drawing_Circle_tangent_tangent_radius.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCurveDrawingCircleVerticalToCPlaneCenterRadiusSvg { get { return "Rhino.UI.Resources.svg.Circle_Curve Drawing_Circle_vertical_to_CPlane_center_radius.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CircleCurveDrawingCircleDiameterSvg { get { return "Rhino.UI.Resources.svg.Circle_Curve_Drawing_Circle_diameter.svg"; } }
    /// <summary>
    /// In the Circle group, only CircleSvg and this center-radius entry carry no Obsolete mark.
    /// Each member between them is marked, so the compiler warns on any other circle icon.
    /// </summary>
    public static string CircleMain1MainCurveDrawingCircleCenterRadiusSvg { get { return "Rhino.UI.Resources.svg.Circle_Main1_Main_Curve_Drawing_Circle_center_radius.svg"; } }
    /// <summary>
    /// The group-level Collapse_Mesh entry is obsolete, but the faces-by-area and vertex entries
    /// below are not. The mark on a group member does not reach the members named after it.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CollapseMeshSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CollapseMeshCollapseMeshEdgeSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_edge.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CollapseMeshCollapseMeshFaceSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_face.svg"; } }
    public static string CollapseMeshCollapseMeshFacesByAreaSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_area.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CollapseMeshCollapseMeshFacesByAspectRatioSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_aspect_ratio.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CollapseMeshCollapseMeshFacesByEdgeLengthSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_edge_length.svg"; } }
    public static string CollapseMeshCollapseMeshVertexSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_vertex.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CollapseMeshMoveSvg { get { return "Rhino.UI.Resources.svg.Collapse_Mesh_Move.svg"; } }
    /// <summary>
    /// This path has no underscores at all, so the member name is the file's base name with Svg
    /// appended.
    /// </summary>
    public static string ConvertTextToBlockAttributeSvg { get { return "Rhino.UI.Resources.svg.ConvertTextToBlockAttribute.svg"; } }
    /// <summary>
    /// CPlanesSvg and the import-named-CPlanes entry are unmarked. The restore-by-name and rotate
    /// entries that close the class are obsolete.
    /// </summary>
    public static string CPlanesSvg { get { return "Rhino.UI.Resources.svg.CPlanes.svg"; } }
    public static string CPlanesImportNamedCPlanesFromFileSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Import_named_CPlanes_from_file.svg"; } }
    /// <summary>
    /// The name keeps CPlane in the casing the path uses, with both capitals, because recasing only
    /// touches the first letter of each underscore-separated word.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CPlanesRestoreCPlaneByNameSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Restore_CPlane_by_name.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string CPlanesRotateCPlaneSvg { get { return "Rhino.UI.Resources.svg.CPlanes_Rotate_CPlane.svg"; } }
  }
}
