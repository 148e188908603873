namespace Rhino.Resources
{
    using System;

    public static partial class ResourceIds
    {
        public static string Svg_Sweep2Svg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Sweep2.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Sweep2AutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Sweep2_auto-darkmode.svg";
            }
        }

        public static string Svg_TwoPointPerspectiveSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.TwoPointPerspective.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_TwoPointPerspectiveAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.TwoPointPerspective_auto-darkmode.svg";
            }
        }

        public static string Svg_UndoViewChangeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UndoViewChange.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_UndoViewChangeAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UndoViewChange_auto-darkmode.svg";
            }
        }

        public static string Svg_ViewTargetToObjectSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ViewTargetToObject.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ViewTargetToObjectAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ViewTargetToObject_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Zoom1To1Svg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Zoom1To1.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Zoom1To1AutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Zoom1To1_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomDynamicSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomDynamic.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomDynamicAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomDynamic_auto-darkmode.svg";
            }
        }

        public static string Svg_ZoomExtentsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomExtents.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomExtentsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomExtents_auto-darkmode.svg";
            }
        }

        public static string Svg_ZoomSelectedSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomSelected.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomSelectedAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomSelected_auto-darkmode.svg";
            }
        }

        public static string Svg_ZoomWindowSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomWindow.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ZoomWindowAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ZoomWindow_auto-darkmode.svg";
            }
        }

        public static string Svg_DrapeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Drape.svg";
            }
        }

        public static string Svg_DrapePtSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DrapePt.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DrapePtAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DrapePt_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DrapeAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Drape_auto-darkmode.svg";
            }
        }

        public static string Svg_SrfPtSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SrfPt.svg";
            }
        }

        public static string Svg_SrfPtGridSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SrfPtGrid.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SrfPtGridAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SrfPtGrid_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SrfPtAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SrfPt_auto-darkmode.svg";
            }
        }

        public static string Svg_WeldSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Weld.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_WeldAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Weld_auto-darkmode.svg";
            }
        }

        public static string Svg_HideSwapSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.HideSwap.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_HideSwapAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.HideSwap_auto-darkmode.svg";
            }
        }

        public static string Svg_LockSwapSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.LockSwap.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LockSwapAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.LockSwap_auto-darkmode.svg";
            }
        }

        public static string Svg_ShowSelectedSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ShowSelected.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ShowSelectedAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ShowSelected_auto-darkmode.svg";
            }
        }

        public static string Svg_AlerterSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Alerter.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_AlerterAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Alerter_auto-darkmode.svg";
            }
        }

        public static string Svg_BoxEditSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.BoxEdit.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_BoxEditAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.BoxEdit_auto-darkmode.svg";
            }
        }

        public static string Svg_HyperlinkSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Hyperlink.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_HyperlinkAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Hyperlink_auto-darkmode.svg";
            }
        }

        public static string Svg_ReducePointCloudSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ReducePointCloud.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ReducePointCloudAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ReducePointCloud_auto-darkmode.svg";
            }
        }

        public static string Svg_RepeatSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Repeat.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RepeatAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Repeat_auto-darkmode.svg";
            }
        }

        public static string Svg_SaveWindowLayoutSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SaveWindowLayout.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SaveWindowLayoutAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SaveWindowLayout_auto-darkmode.svg";
            }
        }

        public static string Svg_ShowSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Show.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ShowAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Show_auto-darkmode.svg";
            }
        }

        public static string Svg_ToolbarLayoutSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ToolbarLayout.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ToolbarLayoutAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ToolbarLayout_auto-darkmode.svg";
            }
        }

        public static string Svg_WindowLayoutSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.WindowLayout.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_WindowLayoutAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.WindowLayout_auto-darkmode.svg";
            }
        }

        public static string Svg_ApplyBoxMappingSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ApplyBoxMapping.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ApplyBoxMappingAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ApplyBoxMapping_auto-darkmode.svg";
            }
        }

        public static string Svg_ApplyCustomMappingSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ApplyCustomMapping.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ApplyCustomMappingAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ApplyCustomMapping_auto-darkmode.svg";
            }
        }

        public static string Svg_EnableTransparencyMapSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.EnableTransparencyMap.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_EnableTransparencyMapAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.EnableTransparencyMap_auto-darkmode.svg";
            }
        }

        public static string Svg_PackTexturesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.PackTextures.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PackTexturesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.PackTextures_auto-darkmode.svg";
            }
        }

        public static string Svg_UnpackTexturesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UnpackTextures.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_UnpackTexturesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UnpackTextures_auto-darkmode.svg";
            }
        }

        public static string Svg_UVEditorSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UVEditor.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_UVEditorAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UVEditor_auto-darkmode.svg";
            }
        }

        public static string Svg_DisableClippingPlaneSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DisableClippingPlane.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DisableClippingPlaneAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DisableClippingPlane_auto-darkmode.svg";
            }
        }

        public static string Svg_DraftAngleAnalysisSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DraftAngleAnalysis.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DraftAngleAnalysisAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DraftAngleAnalysis_auto-darkmode.svg";
            }
        }

        public static string Svg_RenderMeshSettingsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.RenderMeshSettings.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RenderMeshSettingsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.RenderMeshSettings_auto-darkmode.svg";
            }
        }

        public static string Svg_SubDDisplayToggleSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SubDDisplayToggle.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SubDDisplayToggleAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SubDDisplayToggle_auto-darkmode.svg";
            }
        }

        public static string Svg_UnwrapSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Unwrap.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_UnwrapAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Unwrap_auto-darkmode.svg";
            }
        }

        public static string Svg_WireframeViewportSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.WireframeViewport.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_WireframeViewportAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.WireframeViewport_auto-darkmode.svg";
            }
        }

        public static string Svg_ChangeDegreeSurfaceSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ChangeDegreeSurface.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ChangeDegreeSurfaceAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ChangeDegreeSurface_auto-darkmode.svg";
            }
        }

        public static string Svg_ConnectSrfSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ConnectSrf.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ConnectSrfAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ConnectSrf_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_EndBulgeCurveSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.EndBulgeCurve.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_EndBulgeCurveAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.EndBulgeCurve_auto-darkmode.svg";
            }
        }

        public static string Svg_EndBulgeSurfaceSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.EndBulgeSurface.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_EndBulgeSurfaceAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.EndBulgeSurface_auto-darkmode.svg";
            }
        }

        public static string Svg_ExtendSrfSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtendSrf.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtendSrfAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtendSrf_auto-darkmode.svg";
            }
        }

        public static string Svg_FitSrfSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.FitSrf.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_FitSrfAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.FitSrf_auto-darkmode.svg";
            }
        }

        public static string Svg_MakeUniformSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.MakeUniform.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MakeUniformAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.MakeUniform_auto-darkmode.svg";
            }
        }

        public static string Svg_MatchSrfSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.MatchSrf.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MatchSrfAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.MatchSrf_auto-darkmode.svg";
            }
        }

        public static string Svg_ReplaceEdgeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ReplaceEdge.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ReplaceEdgeAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ReplaceEdge_auto-darkmode.svg";
            }
        }

        public static string Svg_SrfSeamSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SrfSeam.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SrfSeamAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SrfSeam_auto-darkmode.svg";
            }
        }

        public static string Svg_UntrimSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Untrim.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_UntrimAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Untrim_auto-darkmode.svg";
            }
        }

        public static string Svg_VariableFilletSrfSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.VariableFilletSrf.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_VariableFilletSrfAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.VariableFilletSrf_auto-darkmode.svg";
            }
        }

        public static string Svg_AnnotationStylesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.AnnotationStyles.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_AnnotationStylesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.AnnotationStyles_auto-darkmode.svg";
            }
        }

        public static string Svg_DimAreaSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DimArea.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DimAreaAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DimArea_auto-darkmode.svg";
            }
        }

        public static string Svg_DimVolumeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DimVolume.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DimVolumeAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DimVolume_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DuplicateAnnotationStyleSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DuplicateAnnotationStyle.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DuplicateAnnotationStyleAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DuplicateAnnotationStyle_auto-darkmode.svg";
            }
        }

        public static string Svg_HatchSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Hatch.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_HatchAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Hatch_auto-darkmode.svg";
            }
        }

        public static string Svg_ImportAnnotationStylesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ImportAnnotationStyles.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ImportAnnotationStylesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ImportAnnotationStyles_Auto-darkmode.svg";
            }
        }

        public static string Svg_RevCloudSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.RevCloud.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RevCloudAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.RevCloud_auto-darkmode.svg";
            }
        }

        public static string Svg_SetLineTypeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SetLineType.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SetLineTypeAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SetLineType_auto-darkmode.svg";
            }
        }

        public static string Svg_DuplicateBorderSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DuplicateBorder.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DuplicateBorderAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DuplicateBorder_auto-darkmode.svg";
            }
        }

        public static string Svg_Make2DSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Make2D.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Make2DAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Make2D_auto-darkmode.svg";
            }
        }

        public static string Svg_RevolveSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Revolve.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_RevolveAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Revolve_auto-darkmode.svg";
            }
        }

        public static string Svg_MatchPropertiesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.MatchProperties.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MatchPropertiesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.MatchProperties_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ViewportPropertiesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ViewportProperties.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ViewportPropertiesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ViewportProperties_auto-darkmode.svg";
            }
        }

        public static string Svg_ShrinkTrimmedSrfSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ShrinkTrimmedSrf.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ShrinkTrimmedSrfAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ShrinkTrimmedSrf_auto-darkmode.svg";
            }
        }

        public static string Svg_ExtractDuplicateMeshFacesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractDuplicateMeshFaces.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtractDuplicateMeshFacesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractDuplicateMeshFaces_auto-darkmode.svg";
            }
        }

        public static string Svg_ExtractMeshSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractMesh.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtractMeshFacesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractMeshFaces.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtractMeshFacesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractMeshFaces_auto-darkmode.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtractMeshExtractConnectedMeshFacesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractMesh_Extract_connected_mesh_faces.svg";
            }
        }

        public static string Svg_Plane3PtsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Plane3Pts.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Plane3PtsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Plane3Pts_auto-darkmode.svg";
            }
        }

        public static string Svg_PlaneThroughPtsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.PlaneThroughPts.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PlaneThroughPtsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.PlaneThroughPts_auto-darkmode.svg";
            }
        }

        public static string Svg_DigSketchSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DigSketch.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DigSketchAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.DigSketch_auto-darkmode.svg";
            }
        }

        public static string Svg_PanelsHamburgerSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Panels_hamburger.svg";
            }
        }

        public static string Svg_PanelsSearchSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Panels_search.svg";
            }
        }

        public static string Svg_PanelsSearchGraySvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Panels_search_gray.svg";
            }
        }

        public static string Svg_PanelsHamburgerGraySvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.Panels_hamburger_gray.svg";
            }
        }

        public static string Svg_ArtisticDisplaySvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ArtisticDisplay.svg";
            }
        }

        public static string Svg_PenDisplaySvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.PenDisplay.svg";
            }
        }

        public static string Svg_TechnicalDisplaySvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.TechnicalDisplay.svg";
            }
        }

        public static string Svg_ClearClippingSectionsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ClearClippingSections.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ClearClippingSectionsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ClearClippingSections_auto-darkmode.svg";
            }
        }

        public static string Svg_ExtractClipping2dDrawingsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractClipping2dDrawings.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtractClipping2dDrawingsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.ExtractClipping2dDrawings_auto-darkmode.svg";
            }
        }

        public static string Svg_SaveClippingSectionsToNamedCPlanesSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SaveClippingSectionsToNamedCPlanes.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SaveClippingSectionsToNamedCPlanesAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SaveClippingSectionsToNamedCPlanes_auto-darkmode.svg";
            }
        }

        public static string Svg_SaveClippingSectionsToNamedViewsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SaveClippingSectionsToNamedViews.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SaveClippingSectionsToNamedViewsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.SaveClippingSectionsToNamedViews_auto-darkmode.svg";
            }
        }

        public static string Svg_UpdateClippingSectionsSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UpdateClippingSections.svg";
            }
        }

        [Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_UpdateClippingSectionsAutoDarkmodeSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UpdateClippingSections_auto-darkmode.svg";
            }
        }

        public static string UVEditorPinEdgesToCurveSvg
        {
            get
            {
                return "Rhino.UI.Resources.svg.UV_Editor_PinEdgesToCurve.svg";
            }
        }
    }
}
