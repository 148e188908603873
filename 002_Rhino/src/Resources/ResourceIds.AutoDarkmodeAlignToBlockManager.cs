namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAlignLeftAutoDarkmodeSvg
    {
      // Every property here is a getter with no backing field, so each call returns the same
      // constant string. All keys share the "Rhino.UI.Resources.svg." prefix, followed by the file
      // name with a "_auto-darkmode.svg" suffix. For example, "Align_and_Distribute_Align_left"
      // becomes "Rhino.UI.Resources.svg.Align_and_Distribute_Align_left_auto-darkmode.svg". The
      // Obsolete attribute has only a message and no error flag, so callers get a compiler
      // warning, not an error. Removing the property instead would break callers at compile time.
      get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_left_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAlignRightAutoDarkmodeSvg
    {
      // Like every property here, this one returns a literal string. Changing the literal changes
      // the key callers look up, not only a label.
      get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_right_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAlignTopAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_top_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeAlignVerticalCentersAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Align_vertical_centers_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AlignAndDistributeDistributeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Align_and_Distribute_Distribute_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeAngleAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Angle_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeAreaCentroidAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Area_centroid_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// This property has no Obsolete attribute, unlike most in this class, so callers get no
    /// warning. Adding one later turns every existing use into a compiler warning.
    /// </summary>
    public static string Svg_AnalyzeCheckAllNewObjectsAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Check_all_new_objects_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Another current key with no Obsolete attribute. It follows the same prefix and suffix rule
    /// as the retired ones.
    /// </summary>
    public static string Svg_AnalyzeCheckObjectsAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Check_objects_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeClashAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Clash_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeCurvatureAnalysisAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Curvature_analysis_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeCurvatureAnalysisOffAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Curvature_analysis_off_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeCurvatureAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Curvature_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeCurvatureGraphOffAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Curvature_graph_off_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// A current key among retired Analyze keys. Its place in the alphabetical order does not mark
    /// its status; only the attribute does.
    /// </summary>
    public static string Svg_AnalyzeCurveDeviationAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Curve_deviation_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeDirectionAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Direction_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeDistanceAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Distance_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeDomainAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Domain_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeEvaluatePointAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Evaluate_point_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeEvaluatePointUVCoordinatesAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Evaluate_point_UV_coordinates_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeFlipDirectionAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Flip_direction_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeGeometricContinuityOf2CurvesAutoDarkmodeSvg
    {
      // The digit "2" stays in both the property name and the key.
      get { return "Rhino.UI.Resources.svg.Analyze_Geometric_continuity_of_2_curves_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeSelectBadObjectsAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Select_bad_objects_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeShowDirectionAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Show_direction_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeShowEdgesAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Show_edges_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeShowEdgesOffAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Analyze_Show_edges_off_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnalyzeShowEndsAutoDarkmodeSvg
    {
      // The capital "E" in "Ends" is part of the key. Letter case must match exactly.
      get { return "Rhino.UI.Resources.svg.Analyze_Show_Ends_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationAnimationPreviewAutoDarkmodeSvg
    {
      // "Animation" appears twice in this key, once as the group and once as part of the icon
      // name. Both are needed for an exact match.
      get { return "Rhino.UI.Resources.svg.Animation_Animation_Preview_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationAnimationToolsAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Animation_Tools_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationPreviewAnimationPreviewLastFrameAutoDarkmodeSvg
    {
      // This key writes "AnimationPreview" as one word, while its siblings use
      // "Animation_Preview". Each key has to stay exactly as it is, so do not make them consistent
      // by hand.
      get { return "Rhino.UI.Resources.svg.Animation_Preview_AnimationPreview_last_frame_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationPreviewAnimationPreviewFirstFrameAutoDarkmodeSvg
    {
      // This key uses "Animation_Preview" twice, once as the group and once in the icon name.
      get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_first_frame_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationPreviewAnimationPreviewFrameNumberAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_frame_number_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationPreviewAnimationPreviewNextFrameAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_next_frame_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationPreviewAnimationPreviewPreviousFrameAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Preview_Animation_Preview_previous_frame_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationPreviewAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Preview_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationRecordAnimationAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Record_animation_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationSetupAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Setup_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationSetupSetUp360DegreeTurntableAnimationAutoDarkmodeSvg
    {
      // Digits and hyphens in the file name, such as "360" here, are kept in the key. Only the
      // property name drops the punctuation.
      get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_360_degree_turntable_animation_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationSetupSetUpFlyThroughAnimationAutoDarkmodeSvg
    {
      // The key keeps the hyphen in "fly-through", while the property name turns it into
      // "FlyThrough". Property names cannot be mapped back to keys mechanically.
      get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_fly-through_animation_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationSetupSetUpOneDaySunStudyAutoDarkmodeSvg
    {
      // The key keeps the hyphen in "one-day"; the property name writes it as "OneDay".
      get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_one-day_sun_study_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationSetupSetUpPathAnimationAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_path_animation_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnimationSetupSetUpSeasonalSunStudyAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Animation_Setup_Set_up_seasonal_sun_study_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAddRemoveArrowheadOnCurveAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Add_remove_arrowhead_on_curve_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot0AutoDarkmodeSvg
    {
      // The digit after "dot" is part of the key. The ten dot keys, 0 through 9, are separate
      // strings and are not built from a number at run time.
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_0_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot1AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_1_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot2AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_2_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot3AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_3_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot4AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_4_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot5AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_5_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot6AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_6_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot7AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_7_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot8AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_8_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAnnotateDot9AutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Annotate_dot_9_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateDimensionDraftingAnnotateDotAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Dimension_Drafting_Annotate_dot_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AnnotateDraftingConvertDotsToTextAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Annotate_Drafting_Convert_dots_to_text_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcticModeAutoDarkmodeSvg
    {
      // "Arctic_Mode" sorts among the Arc keys but is a separate key, not a variant of Arc.
      get { return "Rhino.UI.Resources.svg.Arctic_Mode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// A current key without an Obsolete attribute. "ArcVisionHelp" has no underscores, so the key
    /// is not split into words like the Arc keys below it.
    /// </summary>
    public static string Svg_ArcVisionHelpAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.ArcVisionHelp_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcArcsThroughPointsAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_Arcs_through_points_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcArcStartEndRadiusAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_Arc_start_end_radius_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcCurveDrawingArcStartDirectionAtStartEndAutoDarkmodeSvg
    {
      // The key contains a space between "Curve" and "Drawing", unlike its neighbours. Keys are
      // matched as exact strings, so keep it exactly as written.
      get { return "Rhino.UI.Resources.svg.Arc_Curve Drawing_Arc_start_direction_at_start_end_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcCurveDrawingArcStartEndDirectionAtStartAutoDarkmodeSvg
    {
      // This key also has a space inside "Curve Drawing". Replacing it with an underscore gives a
      // different key.
      get { return "Rhino.UI.Resources.svg.Arc_Curve Drawing_Arc_start_end_direction_at_start_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcCurveDrawingArcStartEndPointOnArcAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawing_Arc_start_end_point_on_arc_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcCurveDrawingArcStartPointOnArcEndAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawing_Arc_start_point_on_arc_end_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcCurveDrawingArcTangentToCurvesAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawing_Arc_tangent_to_curves_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcCurveDrawinArcTangentTangentRadiusAutoDarkmodeSvg
    {
      // "Drawin" appears in both the property name and the key. Editing either one alone breaks
      // the link between them, and existing callers compile against the property name.
      get { return "Rhino.UI.Resources.svg.Arc_Curve_Drawin_Arc_tangent_tangent_radius_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcCurveToolsConvertCurveToArcsAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_Curve_Tools_Convert_curve_to_arcs_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcDarkmodeAutoDarkmodeSvg
    {
      // The file name already contains "darkmode" before the shared "_auto-darkmode" suffix, so
      // the key contains the word twice. Both parts are needed for an exact match.
      get { return "Rhino.UI.Resources.svg.Arc_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcMain1MainCurveDrawingArcCenterStartAngleAutoDarkmodeSvg
    {
      // "Main1_Main" is part of the key as written. The key is kept exactly even though the
      // pattern differs from the other Arc keys.
      get { return "Rhino.UI.Resources.svg.Arc_Main1_Main_Curve_Drawing_Arc_Center_Start_Angle_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcSmallAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Arc_small_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArcSmallDarkmodeAutoDarkmodeSvg
    {
      // As with the plain Arc dark-mode key, "darkmode" appears twice. Removing either occurrence
      // gives a different key.
      get { return "Rhino.UI.Resources.svg.Arc_small_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayArrayAlongCurveAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Array_Array_along_curve_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayArrayAlongCurveOnSurfaceAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Array_Array_along_curve_on_surface_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayArrayOnSurfaceAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Array_Array_on_surface_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Array_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayLinearArrayAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Array_Linear_array_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayPolarArrayAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Array_Polar_array_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ArrayRectangularArrayAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Array_Rectangular_array_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// A current key without an Obsolete attribute. The odd name is used as it stands in both the
    /// property and the key.
    /// </summary>
    public static string Svg_AvailAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Avail_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapAlignBackgroundBitmapAutoDarkmodeSvg
    {
      // "Background_Bitmap" appears twice in the group key and the icon name for most keys in this
      // group. Keep each occurrence.
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_Align_background_bitmap_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapBackgroundBitmapHideAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_Background_bitmap_Hide_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapMoveBackgroundBitmapAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_Move_background_bitmap_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapPlaceBackgroundBitmapAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_Place_background_bitmap_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapRemoveBackgroundBitmapAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_Remove_background_bitmap_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapScaleBackgroundBitmapAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_Scale_background_bitmap_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BackgroundBitmapShowBackgroundBitmapAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.Background_Bitmap_Show_background_bitmap_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BatchRenderNamedViewsAutoDarkmodeSvg
    {
      // "BatchRenderNamedViews" has no underscores, so the key has no word separators before the
      // suffix.
      get { return "Rhino.UI.Resources.svg.BatchRenderNamedViews_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerAddObjectsToBlockAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_add_objects_to_block_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerAddObjectsToBlockDarkmodeAutoDarkmodeSvg
    {
      // The "_darkmode" part belongs to the file name and is separate from the shared suffix. Keep
      // both when matching.
      get { return "Rhino.UI.Resources.svg.BlockManager_add_objects_to_block_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerAddObjectsToBlockGrayAutoDarkmodeSvg
    {
      // The "_gray" variant has its own key and property, next to the plain and dark-mode
      // variants.
      get { return "Rhino.UI.Resources.svg.BlockManager_add_objects_to_block_gray_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerBlockInstancesDarkmodeAutoDarkmodeSvg
    {
      // The capitals in "Block_Instances" are kept in the key, while other BlockManager keys use
      // lowercase words. Case must match exactly.
      get { return "Rhino.UI.Resources.svg.BlockManager_Block_Instances_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerEmbeddedandLinkedBlockAutoDarkmodeSvg
    {
      // "EmbeddedandLinked" is written as one word in both the key and the property name. Adding
      // underscores would give a different key.
      get { return "Rhino.UI.Resources.svg.BlockManager_EmbeddedandLinked_Block_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerEmbeddedandLinkedBlockDarkmodeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_EmbeddedandLinked_Block_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerEmbeddedBlockAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_Embedded_Block_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerEmbeddedBlockDarkmodeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_Embedded_Block_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerLinkedBlockAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_Linked_Block_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerLinkedBlockDarkmodeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_Linked_Block_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerMakeUniqueAutoDarkmodeSvg
    {
      // The lowercase "make_unique" is part of the key. Property names use PascalCase while keys
      // keep the file name's own case.
      get { return "Rhino.UI.Resources.svg.BlockManager_make_unique_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerMakeUniqueDarkmodeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_make_unique_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerMakeUniqueGrayAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_make_unique_gray_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskBlockInfoAutoDarkmodeSvg
    {
      // The "task_" prefix is part of the key and also appears in the property name as "Task".
      get { return "Rhino.UI.Resources.svg.BlockManager_task_block_info_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskBlockInfoDarkmodeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_task_block_info_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskDeleteAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_task_delete_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskDuplicateAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_task_duplicate_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskDuplicateDarkmodeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_task_duplicate_darkmode_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskInsertAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_task_insert_auto-darkmode.svg"; }
    } 
    /// <summary>
    /// Resource obsolete, deleted or renamed
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_BlockManagerTaskInsertDarkmodeAutoDarkmodeSvg
    {
      get { return "Rhino.UI.Resources.svg.BlockManager_task_insert_darkmode_auto-darkmode.svg"; }
    } 
  }
}
