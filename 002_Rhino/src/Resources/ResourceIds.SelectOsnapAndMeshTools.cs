using Eto.Drawing;
using System;
using System.Collections.Concurrent;

using Rhino.Runtime;

namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Returns the path of GumballAlignment_Object.svg. Every getter in this class returns a
    /// literal and builds nothing at run time, so each read yields the same string. C# interns
    /// literals, so repeated reads are also the same reference.
    /// </summary>
    public static string Svg_GumballAlignmentObjectSvg
    {
      get
      {
        // The whole string, prefix included, is the identifier handed to callers, because nothing
        // here joins a folder to a file name. Editing any character, including case or an
        // underscore, changes what every caller receives.
        return "Rhino.UI.Resources.svg.GumballAlignment_Object.svg";
      }
    }
    /// <summary>
    /// Pairs with the Object alignment entry above. The two paths differ only in the final segment,
    /// World instead of Object.
    /// </summary>
    public static string Svg_GumballAlignmentWorldSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.GumballAlignment_World.svg";
      }
    }
    /// <summary>
    /// The gumball reset and relocate entries use file names with no underscore, so each property
    /// name is just Svg_ + file name + Svg.
    /// </summary>
    public static string Svg_GumballAutoresetSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.GumballAutoreset.svg";
      }
    }
    public static string Svg_GumballRelocateSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.GumballRelocate.svg";
      }
    }
    /// <summary>
    /// Layer icons from here through Svg_LayerCurrentSvg. Property names drop the underscores of
    /// their files, so Svg_LayerbookNextSvg returns Layerbook_Next.svg and Svg_LayerCurrentSvg
    /// returns Layer_Current.svg.
    /// </summary>
    public static string Svg_ChangeObjectLayerSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ChangeObjectLayer.svg";
      }
    }
    public static string Svg_ChangeToCurrentLayerSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ChangeToCurrentLayer.svg";
      }
    }
    public static string Svg_CopyObjectsToLayerSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.CopyObjectsToLayer.svg";
      }
    }
    public static string Svg_DupLayerSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.DupLayer.svg";
      }
    }
    public static string Svg_LayerbookNextSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Layerbook_Next.svg";
      }
    }
    public static string Svg_LayerbookPrepareToSaveSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Layerbook_PrepareToSave.svg";
      }
    }
    public static string Svg_LayerbookPreviousSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Layerbook_Previous.svg";
      }
    }
    public static string Svg_LayerCurrentSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Layer_Current.svg";
      }
    }
    /// <summary>
    /// The property name keeps the lower-case start of its file, render_peps_gray.svg. The same
    /// casing shows up in Svg_renderStartSvg further down.
    /// </summary>
    public static string Svg_renderPepsGraySvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.render_peps_gray.svg";
      }
    }
    /// <summary>
    /// Svg_ChangeSpaceSvg, the CopyLayout entry and Svg_ImportLayoutSvg return plain file names,
    /// with no suffix after the tool name.
    /// </summary>
    public static string Svg_ChangeSpaceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ChangeSpace.svg";
      }
    }
    /// <summary>
    /// The property name repeats its own stem, Svg_CopyLayoutSvg twice, yet it returns plain
    /// CopyLayout.svg. Callers have to use the doubled name exactly as declared.
    /// </summary>
    public static string Svg_CopyLayoutSvgSvg_CopyLayoutSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.CopyLayout.svg";
      }
    }
    public static string Svg_ImportLayoutSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ImportLayout.svg";
      }
    }
    /// <summary>
    /// Obsolete without the error flag, so code that reads this still compiles and gets
    /// Hyperbola_from_Foci.svg, with a compiler warning that carries the message text. Deleting the
    /// property would make every such reference a compile error instead.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HyperbolaFromFociSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Hyperbola_from_Foci.svg";
      }
    }
    /// <summary>
    /// Its path differs from the obsolete entry above only in the spelling Focii, so the two return
    /// distinct strings.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HyperbolaFromFociiSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Hyperbola_from_Focii.svg";
      }
    }
    /// <summary>
    /// Obsolete dark-mode hyperbola entry. None of the current properties in this class returns a
    /// hyperbola darkmode path.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_HyperbolaFromFociDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Hyperbola_from_Foci_darkmode.svg";
      }
    }
    public static string Svg_DimAnglePointsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.DimAngle_Points.svg";
      }
    }
    /// <summary>
    /// Current hyperbola entry. Hyperbola_FromFoci.svg drops one underscore and capitalises From
    /// compared with the obsolete Hyperbola_from_Foci.svg. So moving from Svg_HyperbolaFromFociSvg
    /// to this property gives a different string, not the same path under a new name.
    /// </summary>
    public static string Svg_HyperbolaFromFociSvgSvg_HyperbolaFromFociSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Hyperbola_FromFoci.svg";
      }
    }
    public static string Svg_renderStartSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.render_start.svg";
      }
    }
    /// <summary>
    /// A darkmode entry that is not marked Obsolete. Its plain counterpart, IsolateLock.svg, comes
    /// from Svg_IsolateLockSvgSvg_IsolateLockSvg further down.
    /// </summary>
    public static string Svg_IsolateLockDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.IsolateLock_darkmode.svg";
      }
    }
    /// <summary>
    /// Current PointsOff entry. Its obsolete variant below appends _auto-darkmode before the
    /// extension, and the hyphen is part of that literal.
    /// </summary>
    public static string Svg_PointsOffSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.PointsOff.svg";
      }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_PointsOffAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.PointsOff_auto-darkmode.svg";
      }
    }
    /// <summary>
    /// Rectangle icons from here through Svg_RectangleRoundedConicAutoDarkmodeSvg. Property names
    /// drop underscores and capitalise each word, so Rectangle_center_corner.svg sits behind
    /// Svg_RectangleCenterCornerSvg.
    /// </summary>
    public static string Svg_Rectangle3PointsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Rectangle_3Points.svg";
      }
    }
    public static string Svg_RectangleCenterCornerSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Rectangle_center_corner.svg";
      }
    }
    /// <summary>
    /// Obsolete auto-darkmode form of the center-corner rectangle. Svg_RectangleCenterCornerSvg
    /// above stays current.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RectangleCenterCornerAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Rectangle_center_corner_auto-darkmode.svg";
      }
    }
    public static string Svg_RectangleRoundedSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Rectangle_Rounded.svg";
      }
    }
    public static string Svg_RectangleRoundedConicSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Rectangle_Rounded_conic.svg";
      }
    }
    /// <summary>
    /// Obsolete auto-darkmode form of the rounded conic rectangle. Svg_RectangleRoundedConicSvg
    /// above stays current.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RectangleRoundedConicAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Rectangle_Rounded_conic_auto-darkmode.svg";
      }
    }
    /// <summary>
    /// Split and Trim return bare file names, so each path is the prefix plus one word plus .svg.
    /// </summary>
    public static string Svg_SplitSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Split.svg";
      }
    }
    public static string Svg_TrimSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Trim.svg";
      }
    }
    /// <summary>
    /// Only this UnlockSelected entry is current. The next two, a darkmode and an auto-darkmode
    /// form, are both marked Obsolete.
    /// </summary>
    public static string Svg_UnlockSelectedSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.UnlockSelected.svg";
      }
    }
    /// <summary>
    /// The literal has a dot before _darkmode, which the other darkmode paths do not have. It is
    /// returned exactly as written.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UnlockSelectedDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.UnlockSelected._darkmode.svg";
      }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_UnlockSelectedAutoDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.UnlockSelected_auto-darkmode.svg";
      }
    }
    /// <summary>
    /// Obsolete entry whose file name begins with an underscore, _IsolateLock.svg. The next
    /// property, with its doubled name, returns IsolateLock.svg without the underscore.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_IsolateLockSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg._IsolateLock.svg";
      }
    }
    /// <summary>
    /// Another doubled property name. Callers must write Svg_IsolateLockSvgSvg_IsolateLockSvg in
    /// full to get IsolateLock.svg.
    /// </summary>
    public static string Svg_IsolateLockSvgSvg_IsolateLockSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.IsolateLock.svg";
      }
    }
    public static string Svg_ExportLinkedBlocksSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ExportLinkedBlocks.svg";
      }
    }
    /// <summary>
    /// The Svg_ prefix keeps this identifier legal in C#, because the file name 3DFace_Mesh starts
    /// with a digit and an identifier cannot.
    /// </summary>
    public static string Svg_3DFaceMeshSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.3DFace_Mesh.svg";
      }
    }
    /// <summary>
    /// Obsolete append form of 3DFace_Mesh. The plain Svg_3DFaceMeshSvg above stays current.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_3DFaceMeshAppendSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.3DFace_Mesh_Append.svg";
      }
    }
    public static string Svg_AlignVerticesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.AlignVertices.svg";
      }
    }
    /// <summary>
    /// Mesh and analysis icons continue from here to Svg_VolumeMomentsSvg. Each one maps a file
    /// with no underscore one-to-one onto Svg_ + file name + Svg.
    /// </summary>
    public static string Svg_ApplyMeshSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ApplyMesh.svg";
      }
    }
    public static string Svg_AreaMomentsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.AreaMoments.svg";
      }
    }
    public static string Svg_DeleteMeshNgonsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.DeleteMeshNgons.svg";
      }
    }
    public static string Svg_DupMeshHoleBoundarySvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.DupMeshHoleBoundary.svg";
      }
    }
    public static string Svg_ExtrudeMeshSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ExtrudeMesh.svg";
      }
    }
    public static string Svg_HydrostaticsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Hydrostatics.svg";
      }
    }
    public static string Svg_MatchMeshEdgeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MatchMeshEdge.svg";
      }
    }
    /// <summary>
    /// Mesh primitive entries, MeshBox through MeshTorus. For example, Svg_MeshBoxSvg returns
    /// Rhino.UI.Resources.svg. + MeshBox + .svg.
    /// </summary>
    public static string Svg_MeshBoxSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshBox.svg";
      }
    }
    public static string Svg_MeshConeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshCone.svg";
      }
    }
    public static string Svg_MeshCylinderSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshCylinder.svg";
      }
    }
    public static string Svg_MeshEllipsoidSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshEllipsoid.svg";
      }
    }
    public static string Svg_MeshFromLinesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshFromLines.svg";
      }
    }
    public static string Svg_MeshPatchSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshPatch.svg";
      }
    }
    public static string Svg_MeshRepairSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshRepair.svg";
      }
    }
    public static string Svg_MeshSphereSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshSphere.svg";
      }
    }
    public static string Svg_MeshSplitSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshSplit.svg";
      }
    }
    public static string Svg_MeshTorusSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshTorus.svg";
      }
    }
    public static string Svg_MeshTrimSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshTrim.svg";
      }
    }
    public static string Svg_PatchSingleFaceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.PatchSingleFace.svg";
      }
    }
    public static string Svg_RebuildMeshNormalsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.RebuildMeshNormals.svg";
      }
    }
    /// <summary>
    /// This property keeps the leading S of its file, S3DFace_Mesh_darkmode.svg, so it does not
    /// share a name stem with Svg_3DFaceMeshSvg, and it is not marked Obsolete.
    /// </summary>
    public static string Svg_S3DFaceMeshDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.S3DFace_Mesh_darkmode.svg";
      }
    }
    public static string Svg_SelMeshSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelMesh.svg";
      }
    }
    public static string Svg_SplitDisjointMeshSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SplitDisjointMesh.svg";
      }
    }
    public static string Svg_StitchSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Stitch.svg";
      }
    }
    public static string Svg_SwapMeshEdgeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SwapMeshEdge.svg";
      }
    }
    public static string Svg_VolumeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Volume.svg";
      }
    }
    public static string Svg_VolumeCentroidSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.VolumeCentroid.svg";
      }
    }
    public static string Svg_VolumeMomentsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.VolumeMoments.svg";
      }
    }
    /// <summary>
    /// Has no Svg_ prefix, and its path has no svg folder segment:
    /// Rhino.UI.Resources.SVG_Editor_Layer_Stack.svg. Grouping or filtering paths by
    /// Rhino.UI.Resources.svg. would leave it out. SVGEditorTextSvg below has the same form.
    /// </summary>
    public static string SVGEditorLayerStackSvg
    {
      get
      {
        return "Rhino.UI.Resources.SVG_Editor_Layer_Stack.svg";
      }
    }
    public static string SVGEditorTextSvg
    {
      get
      {
        return "Rhino.UI.Resources.SVG_Editor_Text.svg";
      }
    }
    /// <summary>
    /// Four print-page navigation entries: backwards, backwards skip, forward and forward skip. The
    /// skip forms append a lower-case _skip to the file name.
    /// </summary>
    public static string Svg_PrintPageBackwardsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Print_Page_Backwards.svg";
      }
    }
    public static string Svg_PrintPageBackwardsSkipSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Print_Page_Backwards_skip.svg";
      }
    }
    public static string Svg_PrintPageForwardSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Print_Page_Forward.svg";
      }
    }
    public static string Svg_PrintPageForwardSkipSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Print_Page_Forward_skip.svg";
      }
    }
    /// <summary>
    /// Obsolete. The literal contains a space before SnapToSubDObject and is returned as written.
    /// The current SnapToSubDObject.svg entry follows.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_AddSnapToSubDObjectDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Add SnapToSubDObject_darkmode.svg";
      }
    }
    public static string Svg_SnapToSubDObjectSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SnapToSubDObject.svg";
      }
    }
    /// <summary>
    /// Mesh and SubD snap entries, followed by the mesh polyline and curve editing icons.
    /// </summary>
    public static string Svg_SnapToMeshObjectSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SnapToMeshObject.svg";
      }
    }
    public static string Svg_MeshPolylineSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MeshPolyline.svg";
      }
    }
    public static string Svg_FixedLengthCrvEditSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.FixedLengthCrvEdit.svg";
      }
    }
    /// <summary>
    /// Both this darkmode entry and the plain MoveCrv entry after it are current, so callers choose
    /// between them themselves.
    /// </summary>
    public static string Svg_MoveCrvDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MoveCrv_darkmode.svg";
      }
    }
    public static string Svg_MoveCrvSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.MoveCrv.svg";
      }
    }
    /// <summary>
    /// Current center-snap entry. The obsolete property after it returns
    /// Object_Snap_Center_darkmode.svg, a file that shares no name stem with CenterSnap.svg.
    /// </summary>
    public static string Svg_CenterSnapSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.CenterSnap.svg";
      }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapCenterDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Object_Snap_Center_darkmode.svg";
      }
    }
    public static string Svg_EndSnapSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.EndSnap.svg";
      }
    }
    public static string Svg_IntersectionSnapSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.IntersectionSnap.svg";
      }
    }
    /// <summary>
    /// Obsolete entry whose path repeats Object_Snap_Osnap twice. The following property returns
    /// Osnap_AlongLine.svg.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ObjectSnapOsnapObjectSnapOsnapAlongLineSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Object_Snap_Osnap_Object_Snap_Osnap_Along_line.svg";
      }
    }
    /// <summary>
    /// Object-snap entries from here to Svg_OsnapTangentToSvg. Osnap and OSnap casing varies, and
    /// each property copies the casing of its file: Svg_OSnapKnotSvg returns OSnap_Knot.svg, while
    /// Svg_OsnapMidpointSvg returns Osnap_Midpoint.svg. Any case-sensitive comparison treats the
    /// two spellings as different.
    /// </summary>
    public static string Svg_OsnapAlongLineSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_AlongLine.svg";
      }
    }
    /// <summary>
    /// Darkmode and plain AlongParallel entries are both current. The plain one comes after the
    /// smart-tracking entry.
    /// </summary>
    public static string Svg_OSnapAlongParallelDarkmodeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_AlongParallel_darkmode.svg";
      }
    }
    public static string Svg_OsnapSmartTrackingOffSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_SmartTrackingOff.svg";
      }
    }
    public static string Svg_OSnapAlongParallelSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_AlongParallel.svg";
      }
    }
    public static string Svg_OsnapBetweenSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_Between.svg";
      }
    }
    public static string Svg_OSnapKnotSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_Knot.svg";
      }
    }
    public static string Svg_OsnapMidpointSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_Midpoint.svg";
      }
    }
    public static string Svg_OSnapNearSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_Near.svg";
      }
    }
    public static string Svg_OSnapOnCurveSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_OnCurve.svg";
      }
    }
    /// <summary>
    /// The capital O in POlySurface appears in both the property name and the path, so the name
    /// keeps the exact casing of its file.
    /// </summary>
    public static string Svg_OSnapOnPOlySurfaceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_OnPOlySurface.svg";
      }
    }
    public static string Svg_OSnapOnSurfaceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_OnSurface.svg";
      }
    }
    public static string Svg_OsnapPointSnapSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_PointSnap.svg";
      }
    }
    public static string Svg_OSnapVertexSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.OSnap_Vertex.svg";
      }
    }
    public static string Svg_OsnapPerpendicularFromSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_PerpendicularFrom.svg";
      }
    }
    /// <summary>
    /// The "to" variants use an underscore and lower-case to, as in Osnap_Perpendicular_to.svg and
    /// Osnap_Tangent_to.svg. The "From" variants join the words, as in Osnap_PerpendicularFrom.svg.
    /// </summary>
    public static string Svg_OsnapPerpendicularToSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_Perpendicular_to.svg";
      }
    }
    public static string Svg_OsnapQuadrantSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_Quadrant.svg";
      }
    }
    public static string Svg_OsnapShowOsnapToolbarSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_ShowOsnap_toolbar.svg";
      }
    }
    public static string Svg_OsnapSnapToLockedToggleSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_SnapToLocked_toggle.svg";
      }
    }
    public static string Svg_OsnapTangentFromSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_TangentFrom.svg";
      }
    }
    public static string Svg_OsnapTangentToSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Osnap_Tangent_to.svg";
      }
    }
    /// <summary>
    /// Miscellaneous point, plane, picture and point-cloud entries. Each returns a path built from
    /// its file name under the shared svg folder.
    /// </summary>
    public static string Svg_LassoPointsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Lasso_Points.svg";
      }
    }
    public static string Svg_InfinitePlaneSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.InfinitePlane.svg";
      }
    }
    public static string Svg_CutPlaneSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.CutPlane.svg";
      }
    }
    public static string Svg_PictureSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Picture.svg";
      }
    }
    public static string Svg_ClosestPtSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ClosestPt.svg";
      }
    }
    public static string Svg_PointCloudAddSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.PointCloud_Add.svg";
      }
    }
    /// <summary>
    /// Pencil icon in gray and plain forms. Both are current and differ only by the _gray suffix.
    /// </summary>
    public static string Svg_pencilGraySvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.pencil_gray.svg";
      }
    }
    public static string Svg_pencilSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.pencil.svg";
      }
    }
    /// <summary>
    /// The content-in-use icon and its _selected form keep lower-case file names, mirrored in
    /// property names that start with Svg_content.
    /// </summary>
    public static string Svg_contentInUseSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.content_in_use.svg";
      }
    }
    public static string Svg_contentInUseSelectedSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.content_in_use_selected.svg";
      }
    }
    /// <summary>
    /// Obsolete, with no current Apply_Edge_Softening entry in this class.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ApplyEdgeSofteningSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Apply_Edge_Softening.svg";
      }
    }
    /// <summary>
    /// Curve selection entries, SelPlanarCrv through SelShortCrv. Select_SubCrv keeps its
    /// underscore in the path, while its property name is Svg_SelectSubCrvSvg.
    /// </summary>
    public static string Svg_SelPlanarCrvSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelPlanarCrv.svg";
      }
    }
    public static string Svg_SelClosedCrvSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelClosedCrv.svg";
      }
    }
    public static string Svg_SelectSubCrvSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_SubCrv.svg";
      }
    }
    public static string Svg_SelLineSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelLine.svg";
      }
    }
    public static string Svg_SelLineTypeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelLineType.svg";
      }
    }
    public static string Svg_SelOpenCrvSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelOpenCrv.svg";
      }
    }
    public static string Svg_SelPolylineSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelPolyline.svg";
      }
    }
    public static string Svg_SelSelfIntersectingCrvSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelSelfIntersectingCrv.svg";
      }
    }
    public static string Svg_SelShortCrvSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelShortCrv.svg";
      }
    }
    /// <summary>
    /// Scale entries, 1D, 2D and by plane. Each name is Svg_ + file name + Svg.
    /// </summary>
    public static string Svg_Scale1DSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Scale1D.svg";
      }
    }
    public static string Svg_Scale2DSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Scale2D.svg";
      }
    }
    public static string Svg_ScaleByPlaneSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.ScaleByPlane.svg";
      }
    }
    /// <summary>
    /// Like the SVG editor entries, these two skip the Svg_ prefix and the svg folder segment. The
    /// paths sit directly under Rhino.UI.Resources.
    /// </summary>
    public static string NewDetailSvg
    {
      get
      {
        return "Rhino.UI.Resources.NewDetail.svg";
      }
    }
    public static string NewDetailGraySvg
    {
      get
      {
        return "Rhino.UI.Resources.NewDetailGray.svg";
      }
    }
    /// <summary>
    /// Selection entries run from here through the untrimmed-surface entry. They mix files named
    /// SelX with files named Select_x, so a property name beginning Svg_Select may return a path
    /// beginning either Select_ or SelectX.
    /// </summary>
    public static string Svg_CageSelControlsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Cage_SelControls.svg";
      }
    }
    public static string Svg_SelectInvertSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_Invert.svg";
      }
    }
    public static string Svg_SelFenceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelFence.svg";
      }
    }
    public static string Svg_SelKeySvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelKey.svg";
      }
    }
    public static string Svg_SelVolumeObjectSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelVolumeObject.svg";
      }
    }
    public static string Svg_SelBlockInstanceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelBlockInstance.svg";
      }
    }
    public static string Svg_SelBoxSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelBox.svg";
      }
    }
    public static string Svg_SelBrushSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelBrush.svg";
      }
    }
    public static string Svg_SelCircularSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelCircular.svg";
      }
    }
    public static string Svg_SelColorSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelColor.svg";
      }
    }
    public static string Svg_SelGroupSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelGroup.svg";
      }
    }
    public static string Svg_SelIDSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelID.svg";
      }
    }
    public static string Svg_SelLayerSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelLayer.svg";
      }
    }
    public static string Svg_SelNameSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelName.svg";
      }
    }
    public static string Svg_SelChainSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelChain.svg";
      }
    }
    public static string Svg_SelDimSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelDim.svg";
      }
    }
    public static string Svg_SelDotSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelDot.svg";
      }
    }
    public static string Svg_SelDupSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelDup.svg";
      }
    }
    public static string Svg_SelHatchSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelHatch.svg";
      }
    }
    public static string Svg_SelVolumeSphereSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelVolumeSphere.svg";
      }
    }
    public static string Svg_SelectSelLastSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_SelLast.svg";
      }
    }
    public static string Svg_SelLightSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelLight.svg";
      }
    }
    public static string Svg_SelNoneSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelNone.svg";
      }
    }
    public static string Svg_SelNonManifoldSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelNonManifold.svg";
      }
    }
    public static string Svg_SelPtCloudSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelPtCloud.svg";
      }
    }
    public static string Svg_SelectionFilterSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Selection_filter.svg";
      }
    }
    public static string Svg_SelectPreviousSelectionSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_previous_selection.svg";
      }
    }
    public static string Svg_SelPtSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelPt.svg";
      }
    }
    /// <summary>
    /// Current select-all entry, returning SelAll.svg.
    /// </summary>
    public static string Svg_SelAllSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelAll.svg";
      }
    }
    /// <summary>
    /// Obsolete select-all entry with a doubled name. It returns Select_All.svg, a different file
    /// from the SelAll.svg above.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_SelectAllSvgSvg_SelectAllSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_All.svg";
      }
    }
    public static string Svg_SelVisibleSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelVisible.svg";
      }
    }
    public static string Svg_SelControlPointSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelControlPoint.svg";
      }
    }
    public static string Svg_SelectConnectedPointsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_connected_points.svg";
      }
    }
    public static string Svg_SelectControlPointRegionSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_control_point_region.svg";
      }
    }
    public static string Svg_SelectClosedPolysurfacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_closed_polysurfaces.svg";
      }
    }
    public static string Svg_SelectExtrusionsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_Extrusions.svg";
      }
    }
    public static string Svg_SelectOpenPolysurfacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_open_polysurfaces.svg";
      }
    }
    public static string Svg_SelectPicturesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_pictures.svg";
      }
    }
    public static string Svg_SelectClosedSurfacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_closed_surfaces.svg";
      }
    }
    public static string Svg_SelectOpenSurfacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_open_surfaces.svg";
      }
    }
    public static string Svg_SelectPlanarSurfacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_planar_surfaces.svg";
      }
    }
    public static string Svg_SelectTrimmedSurfacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_trimmed_surfaces.svg";
      }
    }
    public static string Svg_SelectUntrimmedSurfacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_untrimmed_surfaces.svg";
      }
    }
    /// <summary>
    /// Solid-tool face entries. Move_face and Extrude_face_along_path are obsolete, while
    /// Extrude_face, Merge_coplanar_faces and Move_face_to_a_boundary stay current.
    /// </summary>
    public static string Svg_SolidToolsRoundHoleSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Solid_Tools_Round_hole.svg";
      }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_MoveFaceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Move_face.svg";
      }
    }
    public static string Svg_ExtrudeFaceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Extrude_face.svg";
      }
    }
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_ExtrudeFaceAlongPathSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Extrude_face_along_path.svg";
      }
    }
    public static string Svg_MergeCoplanarFacesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Merge_coplanar_faces.svg";
      }
    }
    public static string Svg_MoveFaceToABoundarySvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Move_face_to_a_boundary.svg";
      }
    }
    /// <summary>
    /// Sphere construction entries. Property names drop underscores and capitalise, so
    /// Sphere_3_points.svg sits behind Svg_Sphere3PointsSvg.
    /// </summary>
    public static string Svg_Sphere3PointsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Sphere_3_points.svg";
      }
    }
    public static string Svg_Sphere4PointsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Sphere_4_points.svg";
      }
    }
    public static string Svg_SphereFromCircleTangentToCurvesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Sphere_From_circle_tangent_to_curves.svg";
      }
    }
    public static string Svg_SelectUnweldedMeshEdgePointsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Select_unwelded_mesh_edge_points.svg";
      }
    }
    /// <summary>
    /// Step-size entries for custom and large steps.
    /// </summary>
    public static string Svg_StepSizeCustomStepsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.StepSize_Custom_steps.svg";
      }
    }
    public static string Svg_StepSizeLargeStepsSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.StepSize_Large_steps.svg";
      }
    }
    /// <summary>
    /// Obsolete. Its path reads Remov_naked_micro_edges, one letter shorter than the current
    /// Remove_naked_micro_edges entry that follows, so the two return distinct strings.
    /// </summary>
    [Obsolete("Resource obsolete, deleted or renamed")]
    public static string Svg_RemovNakedMicroEdgesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Remov_naked_micro_edges.svg";
      }
    }
    public static string Svg_RemoveNakedMicroEdgesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Remove_naked_micro_edges.svg";
      }
    }
    public static string Svg_FilletSurfaceSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Fillet_Surface.svg";
      }
    }
    public static string Svg_PointSetDeviationSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Point_set_deviation.svg";
      }
    }
    public static string Svg_SelWindowSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SelWindow.svg";
      }
    }
    /// <summary>
    /// SubD primitive entries, box, cone and cylinder, each with a lower-case shape word after
    /// SubD_ in the path.
    /// </summary>
    public static string Svg_SubDBoxSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SubD_box.svg";
      }
    }
    public static string Svg_SubDConeSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SubD_cone.svg";
      }
    }
    public static string Svg_SubDCylinderSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.SubD_cylinder.svg";
      }
    }
    public static string Svg_InsetSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Inset.svg";
      }
    }
    /// <summary>
    /// Surface-creation entries. Underscores are dropped from property names and each word is
    /// capitalised.
    /// </summary>
    public static string Svg_SurfaceCreationDevLoftSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Surface_Creation_DevLoft.svg";
      }
    }
    public static string Svg_SurfaceFromPlanarCurvesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Surface_from_planar_curves.svg";
      }
    }
    public static string Svg_SurfacePatchSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Surface_Patch.svg";
      }
    }
    /// <summary>
    /// The name joins 2_3_or_4 into 23Or4, so removing the underscores from the file name alone
    /// does not give the property name. The path Surface_from_2_3_or_4_edge_curves.svg must be read
    /// from this literal rather than derived.
    /// </summary>
    public static string Svg_SurfaceFrom23Or4EdgeCurvesSvg
    {
      get
      {
        return "Rhino.UI.Resources.svg.Surface_from_2_3_or_4_edge_curves.svg";
      }
    }
  }
}
