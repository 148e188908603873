namespace Rhino.Resources
{
  /// <summary>Provide a structure of the embedded resources in the binary</summary>
  public static partial class ResourceIds
  {
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MeshToolsMerge2MeshFacesDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Mesh_Tools_Merge2MeshFaces_darkmode.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DFaceMeshAppendDarkmodeSvg { get { return "Rhino.UI.Resources.svg.3DFace_Mesh_Append_darkmode.svg"; } }
    public static string Svg_MeshAppendFaceSvg { get { return "Rhino.UI.Resources.svg.MeshAppendFace.svg"; } }
    public static string Svg_SubDAppendFaceDarkmodeSvg { get { return "Rhino.UI.Resources.svg.SubDAppendFace_darkmode.svg"; } }
    public static string Svg_SubDAppendFaceSvg { get { return "Rhino.UI.Resources.svg.SubDAppendFace.svg"; } }
    public static string Svg_SubDPipeSvg { get { return "Rhino.UI.Resources.svg.SubDPipe.svg"; } }
    public static string Svg_MeshMeshSelfIntersectSvg { get { return "Rhino.UI.Resources.svg.MeshMeshSelfIntersect.svg"; } }
    public static string Svg_MirrorHoleSvg { get { return "Rhino.UI.Resources.svg.MirrorHole.svg"; } }
    public static string Svg_PercentageSnapSvg { get { return "Rhino.UI.Resources.svg.PercentageSnap.svg"; } }
    public static string Svg_PointCloudContourSvg { get { return "Rhino.UI.Resources.svg.PointCloudContour.svg"; } }
    public static string Svg_RefreshShadeSvg { get { return "Rhino.UI.Resources.svg.RefreshShade.svg"; } }
    public static string Svg_SelLeaderSvg { get { return "Rhino.UI.Resources.svg.SelLeader.svg"; } }
    public static string Svg_SelVolumePipeSvg { get { return "Rhino.UI.Resources.svg.SelVolumePipe.svg"; } }
    public static string Svg_SubDExtrudeCrvSvg { get { return "Rhino.UI.Resources.svg.SubDExtrudeCrv.svg"; } }
    public static string Svg_SubDExtrudeCrvAlongCrvSvg { get { return "Rhino.UI.Resources.svg.SubDExtrudeCrvAlongCrv.svg"; } }
    public static string Svg_SubDExtrudeCrvToPointSvg { get { return "Rhino.UI.Resources.svg.SubDExtrudeCrvToPoint.svg"; } }
    public static string Svg_SurfaceUnrollSrfUVSvg { get { return "Rhino.UI.Resources.svg.SurfaceUnrollSrfUV.svg"; } }
    public static string Svg_SurfaceUntrimBorderSvg { get { return "Rhino.UI.Resources.svg.SurfaceUntrimBorder.svg"; } }
    public static string Svg_SurfaceUntrimHolesSvg { get { return "Rhino.UI.Resources.svg.SurfaceUntrimHoles.svg"; } }
    public static string Svg_MissingAssetsSvg { get { return "Rhino.UI.Resources.svg.MissingAssets.svg"; } }
    public static string Svg_RenderOpenLastRenderingSvg { get { return "Rhino.UI.Resources.svg.RenderOpenLastRendering.svg"; } }
    public static string Svg_ApplyShutLiningSvg { get { return "Rhino.UI.Resources.svg.ApplyShutLining.svg"; } }
    public static string Svg_ApplyCurvePipingSvg { get { return "Rhino.UI.Resources.svg.ApplyCurvePiping.svg"; } }
    public static string Svg_ApplyEdgeSofteningSvgSvg_ApplyEdgeSofteningSvg { get { return "Rhino.UI.Resources.svg.ApplyEdgeSoftening.svg"; } }
    public static string Svg_ApplyDisplacementSvgSvg_ApplyDisplacementSvg { get { return "Rhino.UI.Resources.svg.ApplyDisplacement.svg"; } }
    public static string Svg_ExportLayoutSvg { get { return "Rhino.UI.Resources.svg.ExportLayout.svg"; } }
    public static string Svg_SelSubDCrvSvg { get { return "Rhino.UI.Resources.svg.SelSubDCrv.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDSelSubDFriendlyCrvDarkmodeSvg { get { return "Rhino.UI.Resources.svg.SubD_SelSubDFriendlyCrv_darkmode.svg"; } }
    public static string Svg_ToSubDCrvDarkmodeSvg { get { return "Rhino.UI.Resources.svg.ToSubDCrv_darkmode.svg"; } }
    public static string Svg_ToSubDCrvSvg { get { return "Rhino.UI.Resources.svg.ToSubDCrv.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDUnfriendDarkmodeSvg { get { return "Rhino.UI.Resources.svg.SubDUnfriend_darkmode.svg"; } }
    public static string Svg_ToNurbsCrvSvg { get { return "Rhino.UI.Resources.svg.ToNurbsCrv.svg"; } }
    public static string Svg_RhinoAISvg { get { return "Rhino.UI.Resources.svg.RhinoAI.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsolateInViewportSvg { get { return "Rhino.UI.Resources.svg.IsolateInViewport.svg"; } }
    public static string Svg_IsolateToViewportDarkmodeSvg { get { return "Rhino.UI.Resources.svg.IsolateToViewport_darkmode.svg"; } }
    public static string Svg_IsolateInViewportsSvg { get { return "Rhino.UI.Resources.svg.IsolateInViewports.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsolateInViewportDarkmodeSvg { get { return "Rhino.UI.Resources.svg.IsolateInViewport_darkmode.svg"; } }
    public static string Svg_ShowSelectedInViewportSvg { get { return "Rhino.UI.Resources.svg.ShowSelectedInViewport.svg"; } }
    public static string Svg_HideInViewportsSvg { get { return "Rhino.UI.Resources.svg.HideInViewports.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlanarDifferenceDarkmodeSvg { get { return "Rhino.UI.Resources.svg.PlanarDifference_darkmode.svg"; } }
    public static string Svg_SurfacePlanarDifferenceSvg { get { return "Rhino.UI.Resources.svg.SurfacePlanarDifference.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PlanarIntersectionDarkmodeSvg { get { return "Rhino.UI.Resources.svg.PlanarIntersection_darkmode.svg"; } }
    public static string Svg_SurfacePlanarIntersectionSvg { get { return "Rhino.UI.Resources.svg.SurfacePlanarIntersection.svg"; } }
    public static string Svg_SurfaceSoftEditSrfSvg { get { return "Rhino.UI.Resources.svg.SurfaceSoftEditSrf.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_EdgeToolsMergeEdgesDarkmodeSvg { get { return "Rhino.UI.Resources.svg.Edge_Tools_MergeEdges_darkmode.svg"; } }
    public static string Svg_SurfaceMergeAllEdgesSvg { get { return "Rhino.UI.Resources.svg.SurfaceMergeAllEdges.svg"; } }
    public static string Svg_SurfaceJoinEdgeSvg { get { return "Rhino.UI.Resources.svg.SurfaceJoinEdge.svg"; } }
    [System.Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SubDExpandEdgesDarkmodeSvg { get { return "Rhino.UI.Resources.svg.SubDExpandEdges_darkmode.svg"; } }
    public static string Svg_SubDExpandSubDEdgesSvg { get { return "Rhino.UI.Resources.svg.SubDExpandSubDEdges.svg"; } }
    public static string Svg_MeshBridgeSvg { get { return "Rhino.UI.Resources.svg.MeshBridge.svg"; } }
    public static string Svg_MeshUnweldSvg { get { return "Rhino.UI.Resources.svg.MeshUnweld.svg"; } }
    public static string Svg_MeshUnweldEdgeSvg { get { return "Rhino.UI.Resources.svg.MeshUnweldEdge.svg"; } }
    public static string Svg_MeshSubdivideSvg { get { return "Rhino.UI.Resources.svg.MeshSubdivide.svg"; } }
    public static string Svg_MeshDocumentPropertiesPageSvg { get { return "Rhino.UI.Resources.svg.MeshDocumentPropertiesPage.svg"; } }
    public static string RhinoLogoTypeSvg { get { return "Rhino.UI.Resources.RhinoLogo.svg"; } }

    public static string Greet_LicenseExpiredPng { get { return "Rhino.UI.Resources.greet.LicenseExpired.png"; } }
    public static string Greet_LicenseHeartPng { get { return "Rhino.UI.Resources.greet.LicenseHeart.png"; } }
    public static string Greet_LicenseKeyPng { get { return "Rhino.UI.Resources.greet.LicenseKey.png"; } }
    public static string Greet_LicenseValidPng { get { return "Rhino.UI.Resources.greet.LicenseValid.png"; } }
    public static string Greet_RhinoDocPng { get { return "Rhino.UI.Resources.greet.RhinoDoc.png"; } }
    public static string Greet_RhinoLogoBETAPng { get { return "Rhino.UI.Resources.greet.RhinoLogoBETA.png"; } }
    public static string Greet_RhinoLogoWIPPng { get { return "Rhino.UI.Resources.greet.RhinoLogoWIP.png"; } }
    public static string Greet_RhinoHeadPng { get { return "Rhino.UI.Resources.greet.RhinoHead.png"; } }

    public static string Svg_ActiveViewportSvg { get { return "Rhino.UI.Resources.svg.ActiveViewport.svg"; } }
    public static string Svg_GridOptionsSvg { get { return "Rhino.UI.Resources.svg.GridOptions.svg"; } }

    public static string Svg_DeveloperGuidesSvg { get { return "Rhino.UI.Resources.svg.Developer_Guides.svg"; } }
    public static string Svg_RecentFileSvg { get { return "Rhino.UI.Resources.svg.Recent_file.svg"; } }
    public static string Svg_GettingStartedSvg { get { return "Rhino.UI.Resources.svg.Getting_Started.svg"; } }
    public static string Svg_SupportSvg { get { return "Rhino.UI.Resources.svg.Support.svg"; } }
    public static string Svg_UserGuideSvg { get { return "Rhino.UI.Resources.svg.User_Guide.svg"; } }
    public static string Svg_CreateSectionsWorldSvg { get { return "Rhino.UI.Resources.svg.CreateSectionsWorld.svg"; } }
    public static string Svg_BlockManagerBlockInstancesGraySvg { get { return "Rhino.UI.Resources.svg.BlockManager_Block_Instances_gray.svg"; } }
    public static string Svg_BlockManagerTaskInsertGraySvg { get { return "Rhino.UI.Resources.svg.BlockManager_task_insert_gray.svg"; } }
    public static string Svg_infoGraySvg { get { return "Rhino.UI.Resources.svg.info_gray.svg"; } }
    public static string Svg_InvertSubObjectsSvg { get { return "Rhino.UI.Resources.svg.InvertSubObjects.svg"; } }
	public static string Svg_MeshSelfSplitSvg { get { return "Rhino.UI.Resources.svg.MeshSelfSplit.svg"; } }
  }
}
