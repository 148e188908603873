/*
 * Maps property names to fixed resource-name strings for SVG icons. Each string is the prefix
 * "Rhino.UI.Resources.svg." followed by the icon's file name. Every member is a static, get-only,
 * expression-bodied property that returns a string literal, so there is no shared state, no setup
 * step and no required call order. Most icons come in pairs: a plain entry for ordinary use, and a
 * dark-theme variant marked Obsolete, which still returns its string. A few entries have no
 * partner, and a few pairs are obsolete on both sides. The System import is here only for
 * ObsoleteAttribute.
 */
using System;

namespace Rhino.Resources;

public static partial class ResourceIds
{
  /// <summary>
  /// The expression body runs on every read, but C# interns string literals, so repeated reads give
  /// the same string instance and ordinary equality comparisons work. Callers receive the literal,
  /// not the property name. Renaming a property breaks callers at compile time, while editing a
  /// literal quietly changes which resource name they get. Because the class is partial, each
  /// property name must also be unique across every other part of ResourceIds.
  /// </summary>
  public static string Svg_SelectClippingPlanesSvg => "Rhino.UI.Resources.svg.SelectClippingPlanes.svg";

  /// <summary>
  /// ObsoleteAttribute with only a message and no error flag makes the compiler warn, not fail, at
  /// each reference. The getter still returns the dark-mode name, so existing callers keep building
  /// and keep getting the same string. Passing true as a second argument would turn every such
  /// reference into a build error.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SelectClippingPlanesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SelectClippingPlanes_auto-darkmode.svg";

  /// <summary>
  /// Property names follow a visible pattern. The file stem SelRectangular becomes "Svg_" +
  /// "SelRectangular" + "Svg", and the ".svg" extension turns into the trailing "Svg".
  /// </summary>
  public static string Svg_SelRectangularSvg => "Rhino.UI.Resources.svg.SelRectangular.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SelRectangularAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SelRectangular_auto-darkmode.svg";

  /// <summary>
  /// Same pattern as the two entries above: the file stem SelSmall sits between "Svg_" and "Svg",
  /// and the literal carries the full dotted prefix.
  /// </summary>
  public static string Svg_SelSmallSvg => "Rhino.UI.Resources.svg.SelSmall.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SelSmallAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SelSmall_auto-darkmode.svg";

  /// <summary>
  /// Unlike its neighbours, this property name has no "Svg_" prefix, so callers must spell it
  /// exactly as declared. The returned value still uses the same dotted prefix as every other
  /// entry.
  /// </summary>
  public static string SaveRenderedImageSvg => "Rhino.UI.Resources.svg.SaveRenderedImage.svg";

  /// <summary>
  /// The declared name repeats its stem, and callers must use it in that form. The returned value
  /// names the single file SaveRenderedImage_auto-darkmode.svg. The "_auto-darkmode" suffix in file
  /// names appears as "AutoDarkmode" in property names across this class.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SaveRenderedImageAutoDarkmodeSvgSvg_SaveRenderedImageAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SaveRenderedImage_auto-darkmode.svg";

  /// <summary>
  /// No dark-mode property with the NewInRhino8 stem appears in this file, so this entry stands
  /// alone.
  /// </summary>
  public static string Svg_NewInRhino8Svg => "Rhino.UI.Resources.svg.NewInRhino8.svg";

  /// <summary>
  /// The file stem here is a hyphenated hexadecimal identifier. The property name copies it with
  /// the hyphens removed and one letter capitalised after the first group. The value is only a name
  /// and is not parsed or interpreted anywhere in this class.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_a8d8251e33124743A77080cebe1dae5cSvg => "Rhino.UI.Resources.svg.a8d8251e-3312-4743-a770-80cebe1dae5c.svg";

  public static string Svg_BridgeSvg => "Rhino.UI.Resources.svg.Bridge.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_BridgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Bridge_auto-darkmode.svg";

  /// <summary>
  /// Both the plain and the dark entry for CrvAndSrf_ToNURBS are obsolete, so this file offers no
  /// warning-free property for that icon. The underscore in the file stem is dropped in the
  /// property name.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CrvAndSrfToNURBSSvg => "Rhino.UI.Resources.svg.CrvAndSrf_ToNURBS.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CrvAndSrfToNURBSAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CrvAndSrf_ToNURBS_auto-darkmode.svg";

  /// <summary>
  /// InsertEdge follows the usual pair: a plain entry with no attribute, then an obsolete
  /// "_auto-darkmode" variant.
  /// </summary>
  public static string Svg_InsertEdgeSvg => "Rhino.UI.Resources.svg.InsertEdge.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_InsertEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.InsertEdge_auto-darkmode.svg";

  /// <summary>
  /// As with CrvAndSrf_ToNURBS, both Mesh_ToNurbs entries are obsolete. Any reference to either one
  /// produces a compiler warning.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_MeshToNurbsSvg => "Rhino.UI.Resources.svg.Mesh_ToNurbs.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_MeshToNurbsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Mesh_ToNurbs_auto-darkmode.svg";

  /// <summary>
  /// The SubD editing icons from here on each keep a usable plain entry beside an obsolete dark
  /// variant.
  /// </summary>
  public static string Svg_OffsetSubDSvg => "Rhino.UI.Resources.svg.OffsetSubD.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_OffsetSubDAutoDarkmodeSvg => "Rhino.UI.Resources.svg.OffsetSubD_auto-darkmode.svg";

  public static string Svg_QuadRemeshSvg => "Rhino.UI.Resources.svg.QuadRemesh.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_QuadRemeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.QuadRemesh_auto-darkmode.svg";

  public static string Svg_SlideEdgeSvg => "Rhino.UI.Resources.svg.SlideEdge.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SlideEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SlideEdge_auto-darkmode.svg";

  public static string Svg_SubdivideFaceSvg => "Rhino.UI.Resources.svg.SubdivideFace.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubdivideFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubdivideFace_auto-darkmode.svg";

  /// <summary>
  /// Example of the underscore rule: the file stem SubD_ToNURBS becomes the property stem
  /// SubDToNURBS. The file name keeps the underscore, and the literal must match it character for
  /// character.
  /// </summary>
  public static string Svg_SubDToNURBSSvg => "Rhino.UI.Resources.svg.SubD_ToNURBS.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubDToNURBSAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_ToNURBS_auto-darkmode.svg";

  public static string Svg_ToSubDSvg => "Rhino.UI.Resources.svg.ToSubD.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ToSubDAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ToSubD_auto-darkmode.svg";

  public static string Svg_MultiPipeSvg => "Rhino.UI.Resources.svg.MultiPipe.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_MultiPipeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MultiPipe_auto-darkmode.svg";

  public static string Svg_StretchSvg => "Rhino.UI.Resources.svg.Stretch.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_StretchAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Stretch_auto-darkmode.svg";

  /// <summary>
  /// The SubD primitive icons (3DFace, Plane, Sphere, Sweep1, Sweep2, TruncatedCone) follow the
  /// same plain-plus-obsolete-dark pairing.
  /// </summary>
  public static string Svg_SubD3DFaceSvg => "Rhino.UI.Resources.svg.SubD3DFace.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubD3DFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubD3DFace_auto-darkmode.svg";

  public static string Svg_SubDPlaneSvg => "Rhino.UI.Resources.svg.SubDPlane.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubDPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDPlane_auto-darkmode.svg";

  public static string Svg_SubDSphereSvg => "Rhino.UI.Resources.svg.SubDSphere.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubDSphereAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDSphere_auto-darkmode.svg";

  public static string Svg_SubDSweep1Svg => "Rhino.UI.Resources.svg.SubDSweep1.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubDSweep1AutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDSweep1_auto-darkmode.svg";

  public static string Svg_SubDSweep2Svg => "Rhino.UI.Resources.svg.SubDSweep2.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubDSweep2AutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDSweep2_auto-darkmode.svg";

  public static string Svg_SubDTruncatedConeSvg => "Rhino.UI.Resources.svg.SubDTruncatedCone.svg";

  /// <summary>
  /// The declared name repeats its stem, like the SaveRenderedImage dark entry. The returned value
  /// is the single-stem file name SubDTruncatedCone_auto-darkmode.svg.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubDTruncatedConeAutoDarkmodeSvgSvg_SubDTruncatedConeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SubDTruncatedCone_auto-darkmode.svg";

  public static string Svg_BoxDiagonalSvg => "Rhino.UI.Resources.svg.BoxDiagonal.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_BoxDiagonalAutoDarkmodeSvg => "Rhino.UI.Resources.svg.BoxDiagonal_auto-darkmode.svg";

  /// <summary>
  /// TruncatedCone is a separate resource from SubDTruncatedCone above. The literals differ only by
  /// the "SubD" prefix in the file name.
  /// </summary>
  public static string Svg_TruncatedConeSvg => "Rhino.UI.Resources.svg.TruncatedCone.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_TruncatedConeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.TruncatedCone_auto-darkmode.svg";

  /// <summary>
  /// Another hexadecimal-named file. Both it and its "_dark" variant below are obsolete.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_6abf434831d1491fA4aa593a731a063eSvg => "Rhino.UI.Resources.svg.6abf4348-31d1-491f-a4aa-593a731a063e.svg";

  /// <summary>
  /// This variant uses the suffix "_dark", not "_auto-darkmode", and the property name shows it as
  /// "Dark". Code that builds dark-variant names by appending a fixed suffix would not match this
  /// entry.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_6abf434831d1491fA4aa593a731a063eDarkSvg => "Rhino.UI.Resources.svg.6abf4348-31d1-491f-a4aa-593a731a063e_dark.svg";

  /// <summary>
  /// The solid editing icons from here on follow the usual pair of a plain entry and an obsolete
  /// "_auto-darkmode" variant.
  /// </summary>
  public static string Svg_CapPlanarHolesSvg => "Rhino.UI.Resources.svg.CapPlanarHoles.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CapPlanarHolesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CapPlanarHoles_auto-darkmode.svg";

  public static string Svg_EditEdgeFilletsSvg => "Rhino.UI.Resources.svg.EditEdgeFillets.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_EditEdgeFilletsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.EditEdgeFillets_auto-darkmode.svg";

  public static string Svg_ExtractSurfaceSvg => "Rhino.UI.Resources.svg.ExtractSurface.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ExtractSurfaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ExtractSurface_auto-darkmode.svg";

  public static string Svg_ExtrudeFaceToBoundarySvg => "Rhino.UI.Resources.svg.ExtrudeFaceToBoundary.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ExtrudeFaceToBoundaryAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ExtrudeFaceToBoundary_auto-darkmode.svg";

  public static string Svg_FoldPlanarFacesSvg => "Rhino.UI.Resources.svg.FoldPlanarFaces.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_FoldPlanarFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.FoldPlanarFaces_auto-darkmode.svg";

  public static string Svg_MoveEdgeSvg => "Rhino.UI.Resources.svg.MoveEdge.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_MoveEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MoveEdge_auto-darkmode.svg";

  public static string Svg_MoveUntrimmedFaceSvg => "Rhino.UI.Resources.svg.MoveUntrimmedFace.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_MoveUntrimmedFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MoveUntrimmedFace_auto-darkmode.svg";

  /// <summary>
  /// Only this obsolete Sharp entry exists here. No plain, warning-free Sharp property appears in
  /// this file.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SharpSvg => "Rhino.UI.Resources.svg.Sharp.svg";

  public static string Svg_SolidPtOnSvg => "Rhino.UI.Resources.svg.SolidPtOn.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SolidPtOnAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SolidPtOn_auto-darkmode.svg";

  public static string Svg_SplitPlanarFaceSvg => "Rhino.UI.Resources.svg.SplitPlanarFace.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SplitPlanarFaceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SplitPlanarFace_auto-darkmode.svg";

  /// <summary>
  /// This file stem uses yet another dark suffix, "_darkmode" without "auto", and keeps the
  /// underscore between SubD and Sharp. The property name drops both underscores.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SubDSharpDarkmodeSvg => "Rhino.UI.Resources.svg.SubD_Sharp_darkmode.svg";

  /// <summary>
  /// Both Attach entries are obsolete, so every reference to either one warns at compile time.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_AttachSvg => "Rhino.UI.Resources.svg.Attach.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_AttachAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Attach_auto-darkmode.svg";

  /// <summary>
  /// The file and document icons (DocumentProperties, Insert, Print, SaveACopy) each keep a plain
  /// entry and an obsolete dark variant.
  /// </summary>
  public static string Svg_DocumentPropertiesSvg => "Rhino.UI.Resources.svg.DocumentProperties.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_DocumentPropertiesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.DocumentProperties_auto-darkmode.svg";

  public static string Svg_InsertSvg => "Rhino.UI.Resources.svg.Insert.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_InsertAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Insert_auto-darkmode.svg";

  public static string Svg_PrintSvg => "Rhino.UI.Resources.svg.Print.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_PrintAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Print_auto-darkmode.svg";

  public static string Svg_SaveACopySvg => "Rhino.UI.Resources.svg.SaveACopy.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SaveACopyAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SaveACopy_auto-darkmode.svg";

  public static string Svg_BounceSvg => "Rhino.UI.Resources.svg.Bounce.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_BounceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Bounce_auto-darkmode.svg";

  /// <summary>
  /// The file name in this literal contains a space, "Closest PointsObjects". The property name
  /// drops the space, but the string must keep it exactly, because callers get this text unchanged.
  /// Both ClosestPointsObjects entries are obsolete.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ClosestPointsObjectsSvg => "Rhino.UI.Resources.svg.Closest PointsObjects.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ClosestPointsObjectsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Closest PointsObjects_auto-darkmode.svg";

  /// <summary>
  /// Curvature has no dark-variant property in this file. CurvatureGraph, which follows, is a
  /// separate resource with its own obsolete dark entry.
  /// </summary>
  public static string Svg_CurvatureSvg => "Rhino.UI.Resources.svg.Curvature.svg";

  public static string Svg_CurvatureGraphSvg => "Rhino.UI.Resources.svg.CurvatureGraph.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CurvatureGraphAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CurvatureGraph_auto-darkmode.svg";

  /// <summary>
  /// The measurement icons (Diameter, Length, PolygonCount, Radius) each pair a plain entry with an
  /// obsolete dark variant.
  /// </summary>
  public static string Svg_DiameterSvg => "Rhino.UI.Resources.svg.Diameter.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_DiameterAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Diameter_auto-darkmode.svg";

  public static string Svg_LengthSvg => "Rhino.UI.Resources.svg.Length.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_LengthAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Length_auto-darkmode.svg";

  public static string Svg_PolygonCountSvg => "Rhino.UI.Resources.svg.PolygonCount.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_PolygonCountAutoDarkmodeSvg => "Rhino.UI.Resources.svg.PolygonCount_auto-darkmode.svg";

  public static string Svg_RadiusSvg => "Rhino.UI.Resources.svg.Radius.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_RadiusAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Radius_auto-darkmode.svg";

  /// <summary>
  /// Six construction-plane icons follow: Back, Bottom, Front, Left, Right and Top. Each has a
  /// plain entry and an obsolete "_auto-darkmode" entry, and the stems differ only in the direction
  /// word.
  /// </summary>
  public static string Svg_CPlaneBackSvg => "Rhino.UI.Resources.svg.CPlaneBack.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CPlaneBackAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CPlaneBack_auto-darkmode.svg";

  public static string Svg_CPlaneBottomSvg => "Rhino.UI.Resources.svg.CPlaneBottom.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CPlaneBottomAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CPlaneBottom_auto-darkmode.svg";

  public static string Svg_CPlaneFrontSvg => "Rhino.UI.Resources.svg.CPlaneFront.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CPlaneFrontAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CPlaneFront_auto-darkmode.svg";

  public static string Svg_CPlaneLeftSvg => "Rhino.UI.Resources.svg.CPlaneLeft.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CPlaneLeftAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CPlaneLeft_auto-darkmode.svg";

  public static string Svg_CPlaneRightSvg => "Rhino.UI.Resources.svg.CPlaneRight.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CPlaneRightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CPlaneRight_auto-darkmode.svg";

  public static string Svg_CPlaneTopSvg => "Rhino.UI.Resources.svg.CPlaneTop.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_CPlaneTopAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CPlaneTop_auto-darkmode.svg";

  /// <summary>
  /// The layout, text and view icons from here on keep the same two-entry pattern unless noted.
  /// </summary>
  public static string Svg_AddDetailViewSvg => "Rhino.UI.Resources.svg.AddDetailView.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_AddDetailViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.AddDetailView_auto-darkmode.svg";

  public static string Svg_EditTextSvg => "Rhino.UI.Resources.svg.EditText.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_EditTextAutoDarkmodeSvg => "Rhino.UI.Resources.svg.EditText_auto-darkmode.svg";

  /// <summary>
  /// This non-obsolete property has a name that repeats its stem, so callers must use the full
  /// declared name to get ExtractConnectedMeshFaces.svg. Its dark partner below has the same
  /// repeated form and is obsolete.
  /// </summary>
  public static string Svg_ExtractConnectedMeshFacesSvgSvg_ExtractConnectedMeshFacesSvg => "Rhino.UI.Resources.svg.ExtractConnectedMeshFaces.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ExtractConnectedMeshFacesAutoDarkmodeSvgSvg_ExtractConnectedMeshFacesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ExtractConnectedMeshFaces_auto-darkmode.svg";

  public static string Svg_FindTextSvg => "Rhino.UI.Resources.svg.FindText.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_FindTextAutoDarkmodeSvg => "Rhino.UI.Resources.svg.FindText_auto-darkmode.svg";

  /// <summary>
  /// The dark partner of GrasshopperPlayer also has a repeated stem in its declared name. Only this
  /// plain entry is free of warnings.
  /// </summary>
  public static string Svg_GrasshopperPlayerSvg => "Rhino.UI.Resources.svg.GrasshopperPlayer.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_GrasshopperPlayerAutoDarkmodeSvgSvg_GrasshopperPlayerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.GrasshopperPlayer_auto-darkmode.svg";

  public static string Svg_HatchBaseSvg => "Rhino.UI.Resources.svg.HatchBase.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_HatchBaseAutoDarkmodeSvg => "Rhino.UI.Resources.svg.HatchBase_auto-darkmode.svg";

  public static string Svg_LayoutPropertiesSvg => "Rhino.UI.Resources.svg.LayoutProperties.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_LayoutPropertiesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.LayoutProperties_auto-darkmode.svg";

  public static string Svg_LayoutsPanelSvg => "Rhino.UI.Resources.svg.LayoutsPanel.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_LayoutsPanelAutoDarkmodeSvg => "Rhino.UI.Resources.svg.LayoutsPanel_auto-darkmode.svg";

  /// <summary>
  /// NewLayout and NewLayout1Detail are listed together, each followed later by its dark entry. The
  /// order of declarations in a class has no effect on the values returned.
  /// </summary>
  public static string Svg_NewLayoutSvg => "Rhino.UI.Resources.svg.NewLayout.svg";

  /// <summary>
  /// NewLayout1Detail and NewLayout are separate files. One literal is not a prefix-based
  /// derivative of the other at lookup time; each is returned whole.
  /// </summary>
  public static string Svg_NewLayout1DetailSvg => "Rhino.UI.Resources.svg.NewLayout1Detail.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_NewLayout1DetailAutoDarkmodeSvg => "Rhino.UI.Resources.svg.NewLayout1Detail_auto-darkmode.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_NewLayoutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.NewLayout_auto-darkmode.svg";

  public static string Svg_RotateIncrementSvg => "Rhino.UI.Resources.svg.RotateIncrement.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_RotateIncrementAutoDarkmodeSvg => "Rhino.UI.Resources.svg.RotateIncrement_auto-darkmode.svg";

  public static string Svg_ScaleTextHeightSvg => "Rhino.UI.Resources.svg.ScaleTextHeight.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ScaleTextHeightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ScaleTextHeight_auto-darkmode.svg";

  public static string Svg_ScriptCompilerSvg => "Rhino.UI.Resources.svg.ScriptCompiler.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ScriptCompilerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ScriptCompiler_auto-darkmode.svg";

  public static string Svg_ToggleHatchScalingSvg => "Rhino.UI.Resources.svg.ToggleHatchScaling.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_ToggleHatchScalingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ToggleHatchScaling_auto-darkmode.svg";

  /// <summary>
  /// The file stem Plus_overlay_for_panels is lowercase with underscores. The property name
  /// capitalises each word and drops the underscores, giving PlusOverlayForPanels. No dark variant
  /// is declared for it here.
  /// </summary>
  public static string Svg_PlusOverlayForPanelsSvg => "Rhino.UI.Resources.svg.Plus_overlay_for_panels.svg";

  /// <summary>
  /// The viewport and camera icons from DollyZoom onward follow the usual plain-plus-obsolete-dark
  /// pairing.
  /// </summary>
  public static string Svg_DollyZoomSvg => "Rhino.UI.Resources.svg.DollyZoom.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_DollyZoomAutoDarkmodeSvg => "Rhino.UI.Resources.svg.DollyZoom_auto-darkmode.svg";

  public static string Svg_EditNamedViewsSvg => "Rhino.UI.Resources.svg.EditNamedViews.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_EditNamedViewsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.EditNamedViews_auto-darkmode.svg";

  public static string Svg_HeightfieldSvg => "Rhino.UI.Resources.svg.Heightfield.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_HeightfieldAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Heightfield_auto-darkmode.svg";

  public static string Svg_MatchPerspectiveSvg => "Rhino.UI.Resources.svg.MatchPerspective.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_MatchPerspectiveAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MatchPerspective_auto-darkmode.svg";

  public static string Svg_OrientCameraToSrfSvg => "Rhino.UI.Resources.svg.OrientCameraToSrf.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_OrientCameraToSrfAutoDarkmodeSvg => "Rhino.UI.Resources.svg.OrientCameraToSrf_auto-darkmode.svg";

  public static string Svg_RedoViewChangeSvg => "Rhino.UI.Resources.svg.RedoViewChange.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_RedoViewChangeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.RedoViewChange_auto-darkmode.svg";

  /// <summary>
  /// Ribbon pairs a plain entry with an obsolete dark variant like its neighbours. The literal
  /// names only the SVG file, and nothing here loads or checks it.
  /// </summary>
  public static string Svg_RibbonSvg => "Rhino.UI.Resources.svg.Ribbon.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_RibbonAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Ribbon_auto-darkmode.svg";

  public static string Svg_SaveNamedViewSvg => "Rhino.UI.Resources.svg.SaveNamedView.svg";

  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_SaveNamedViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SaveNamedView_auto-darkmode.svg";

  /// <summary>
  /// Sweep1 is distinct from SubDSweep1 declared earlier. Their literals differ only by the "SubD"
  /// prefix, so picking the wrong property still compiles but returns another icon's name.
  /// </summary>
  public static string Svg_Sweep1Svg => "Rhino.UI.Resources.svg.Sweep1.svg";

  /// <summary>
  /// The last obsolete dark variant. As with every such entry, a reference warns at compile time
  /// but still returns the full "_auto-darkmode" resource name.
  /// </summary>
  [Obsolete("Resource obsolete, deleted or renamed")]
  public static string Svg_Sweep1AutoDarkmodeSvg => "Rhino.UI.Resources.svg.Sweep1_auto-darkmode.svg";
}
