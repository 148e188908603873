/*
 * Gives each SVG file in the UI resource set its full dotted resource name, exposed as read-only
 * static string properties on a partial class whose other parts may add more entries. Every
 * property just returns a constant literal. Nothing here opens, checks or caches a resource, so a
 * name that matches no stored file only shows up when a caller tries to load it. Property names
 * follow the path: a folder segment after the root becomes a prefix such as Svg_ or Tabs_, and the
 * rest is the file name in Pascal case ending in Svg. Entries marked obsolete still return their
 * string, but the compiler warns at each place they are used.
 */
namespace Rhino.Resources
{
  public static partial class ResourceIds
  {
    /// <summary>
    /// Expression-bodied getter with no setter, so each read yields the same interned string
    /// literal and reads compare equal by reference and by value. The value is built from the root,
    /// then the folder segment "svg", then the file name with its extension.
    /// </summary>
    public static string Svg_ClearAnalysisMeshesSvg => "Rhino.UI.Resources.svg.ClearAnalysisMeshes.svg";

    /// <summary>
    /// Passing false as the second Obsolete argument makes each use compile with warning CS0618
    /// rather than an error, and the getter still returns the path unchanged. Every _auto-darkmode
    /// entry in this part carries this same attribute, so removing one breaks callers at compile
    /// time, while keeping it only warns them.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_ClearAnalysisMeshesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ClearAnalysisMeshes_auto-darkmode.svg";

    /// <summary>
    /// Worked example of the naming rule: the path "svg.MacroEditor.svg" gives the prefix Svg_ from
    /// the folder, MacroEditor from the file stem and a trailing Svg from the extension, which
    /// yields Svg_MacroEditorSvg.
    /// </summary>
    public static string Svg_MacroEditorSvg => "Rhino.UI.Resources.svg.MacroEditor.svg";

    /// <summary>
    /// The suffix "_auto-darkmode" turns into AutoDarkmode in the property name: the underscore and
    /// hyphen are dropped and the next letters are capitalized, while the literal keeps the
    /// original spelling.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_MacroEditorAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MacroEditor_auto-darkmode.svg";

    /// <summary>
    /// This is the current entry for the ReadCommandFile image. Callers that reference it instead
    /// of the obsolete variant below avoid the CS0618 warning.
    /// </summary>
    public static string Svg_ReadCommandFileSvg => "Rhino.UI.Resources.svg.ReadCommandFile.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_ReadCommandFileAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ReadCommandFile_auto-darkmode.svg";

    public static string Svg_InsertPointSvg => "Rhino.UI.Resources.svg.InsertPoint.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_InsertPointAutoDarkmodeSvg => "Rhino.UI.Resources.svg.InsertPoint_auto-darkmode.svg";

    public static string Svg_RaytracedViewportSvg => "Rhino.UI.Resources.svg.RaytracedViewport.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_RaytracedViewportAutoDarkmodeSvg => "Rhino.UI.Resources.svg.RaytracedViewport_auto-darkmode.svg";

    /// <summary>
    /// No folder segment sits between the root and the file name, so the property has no Svg_
    /// prefix. The value is "Rhino.UI.Resources.LayerSubLayer.svg" with no ".svg." folder part, and
    /// adding one would give a different string.
    /// </summary>
    public static string LayerSubLayerSvg => "Rhino.UI.Resources.LayerSubLayer.svg";

    /// <summary>
    /// The gray variant is a separate root-level literal with Gray appended to the stem. Nothing
    /// derives it from the entry above at run time.
    /// </summary>
    public static string LayerSubLayerGraySvg => "Rhino.UI.Resources.LayerSubLayerGray.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string LayerSubLayerAutoDarkmodeSvg => "Rhino.UI.Resources.LayerSubLayer_auto-darkmode.svg";

    public static string Svg_BakeMappingSvg => "Rhino.UI.Resources.svg.BakeMapping.svg";

    /// <summary>
    /// The file name holds spaces and " - Copy". The literal keeps these exactly, while the
    /// property name drops them, so reversing the naming rule on the property name does not give
    /// back this path.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_BlockFileExportWithOriginCopySvg => "Rhino.UI.Resources.svg.Block_File_Export_with_origin - Copy.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_BlockMain1MainBlockDefinitionCopySvg => "Rhino.UI.Resources.svg.Block_Main1_Main_Block_definition - Copy.svg";

    public static string Svg_CreateUniqueBlockSvg => "Rhino.UI.Resources.svg.CreateUniqueBlock.svg";

    /// <summary>
    /// Current Reset entry. Its obsolete sibling below has the _darkmode_OLD suffix, not
    /// _auto-darkmode.
    /// </summary>
    public static string Svg_ResetSvg => "Rhino.UI.Resources.svg.Reset.svg";

    /// <summary>
    /// The _OLD part of the stem becomes OLD in the name. Like the other obsolete entries, it still
    /// compiles and returns its path, with a warning.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_ResetDarkmodeOLDSvg => "Rhino.UI.Resources.svg.Reset_darkmode_OLD.svg";

    /// <summary>
    /// Both this plain entry and its auto-darkmode sibling are obsolete, so this part has no
    /// current DuplicateMeshHoleBoundary name.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_DuplicateMeshHoleBoundarySvg => "Rhino.UI.Resources.svg.DuplicateMeshHoleBoundary.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_DuplicateMeshHoleBoundaryAutoDarkmodeSvg => "Rhino.UI.Resources.svg.DuplicateMeshHoleBoundary_auto-darkmode.svg";

    public static string Svg_FillMeshHoleSvg => "Rhino.UI.Resources.svg.FillMeshHole.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_FillMeshHoleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.FillMeshHole_auto-darkmode.svg";

    /// <summary>
    /// As with DuplicateMeshHoleBoundary, the plain and auto-darkmode FlipMesh entries are both
    /// obsolete.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_FlipMeshSvg => "Rhino.UI.Resources.svg.FlipMesh.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_FlipMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.FlipMesh_auto-darkmode.svg";

    public static string Svg_MeshFromPointsSvg => "Rhino.UI.Resources.svg.MeshFromPoints.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_MeshFromPointsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MeshFromPoints_auto-darkmode.svg";

    public static string Svg_MeshIntersectSvg => "Rhino.UI.Resources.svg.MeshIntersect.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_MeshIntersectAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MeshIntersect_auto-darkmode.svg";

    public static string Svg_QuadrangulateMeshSvg => "Rhino.UI.Resources.svg.QuadrangulateMesh.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_QuadrangulateMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.QuadrangulateMesh_auto-darkmode.svg";

    /// <summary>
    /// This is a _darkmode file, not an _auto-darkmode one. It is not marked obsolete, and this
    /// part has no plain QuadRemesh sibling for it.
    /// </summary>
    public static string Svg_QuadRemeshDarkmodeSvg => "Rhino.UI.Resources.svg.QuadRemesh_darkmode.svg";    
    
    public static string Svg_SplitMeshEdgeSvg => "Rhino.UI.Resources.svg.SplitMeshEdge.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_SplitMeshEdgeAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SplitMeshEdge_auto-darkmode.svg";

    public static string Svg_TriangulateMeshSvg => "Rhino.UI.Resources.svg.TriangulateMesh.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_TriangulateMeshAutoDarkmodeSvg => "Rhino.UI.Resources.svg.TriangulateMesh_auto-darkmode.svg";

    /// <summary>
    /// The value is the usual svg-folder path for MaterialProperties.svg. Callers refer to the
    /// property by its full name exactly as declared.
    /// </summary>
    public static string Svg_MaterialPropertiesSvgSvg_MaterialPropertiesSvg => "Rhino.UI.Resources.svg.MaterialProperties.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_MaterialPropertiesAutoDarkmodeSvgSvg_MaterialPropertiesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MaterialProperties_auto-darkmode.svg";

    /// <summary>
    /// Another current _darkmode entry with no plain sibling in this part.
    /// </summary>
    public static string Svg_ClosestPointsObjectsDarkmodeSvg => "Rhino.UI.Resources.svg.ClosestPointsObjects_darkmode.svg";

    /// <summary>
    /// The stem begins with a digit, which works here only because the Svg_ prefix comes first,
    /// since a C# identifier cannot begin with a digit.
    /// </summary>
    public static string Svg_100mmCameraSvg => "Rhino.UI.Resources.svg.100mmCamera.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_100mmCameraAutoDarkmodeSvg => "Rhino.UI.Resources.svg.100mmCamera_auto-darkmode.svg";

    public static string Svg_17mmCameraSvg => "Rhino.UI.Resources.svg.17mmCamera.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_17mmCameraAutoDarkmodeSvg => "Rhino.UI.Resources.svg.17mmCamera_auto-darkmode.svg";

    public static string Svg_25mmCameraSvg => "Rhino.UI.Resources.svg.25mmCamera.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_25mmCameraAutoDarkmodeSvg => "Rhino.UI.Resources.svg.25mmCamera_auto-darkmode.svg";

    public static string Svg_50mmCameraSvg => "Rhino.UI.Resources.svg.50mmCamera.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_50mmCameraAutoDarkmodeSvg => "Rhino.UI.Resources.svg.50mmCamera_auto-darkmode.svg";

    /// <summary>
    /// CustomCamera completes the camera set alongside the 100, 17, 25 and 50 mm entries. Each has
    /// a current plain entry and an obsolete auto-darkmode one.
    /// </summary>
    public static string Svg_CustomCameraSvg => "Rhino.UI.Resources.svg.CustomCamera.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_CustomCameraAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CustomCamera_auto-darkmode.svg";

    /// <summary>
    /// Here the obsolete auto-darkmode entry comes before its plain sibling. Member order in the
    /// class does not change any value or how a property is found by name.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_UpdateLinkedBlocksAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UpdateLinkedBlocks_auto-darkmode.svg";

    public static string Svg_UpdateLinkedBlocksSvg => "Rhino.UI.Resources.svg.UpdateLinkedBlocks.svg";

    /// <summary>
    /// The underscores between words in the stem are dropped in the property name, and each word
    /// keeps its capital letter.
    /// </summary>
    public static string Svg_MaterialPanelMetallicVariesDarkmodeSvg => "Rhino.UI.Resources.svg.Material_Panel_Metallic_Varies_darkmode.svg";

    /// <summary>
    /// This entry has no plain counterpart in this part. The literal keeps its underscores, the
    /// hyphen of auto-darkmode and the " - Copy" suffix exactly as written.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_3DDigitizingCurveDrawingCurveInterpolatePointsAutoDarkmodeCopySvg => "Rhino.UI.Resources.svg.3D_Digitizing_Curve_Drawing_Curve_interpolate_points_auto-darkmode - Copy.svg";

    public static string Svg_BooleanDifferenceSvg => "Rhino.UI.Resources.svg.BooleanDifference.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_BooleanDifferenceAutoDarkmodeSvg => "Rhino.UI.Resources.svg.BooleanDifference_auto-darkmode.svg";

    public static string Svg_BooleanIntersectionSvg => "Rhino.UI.Resources.svg.BooleanIntersection.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_BooleanIntersectionAutoDarkmodeSvg => "Rhino.UI.Resources.svg.BooleanIntersection_auto-darkmode.svg";

    public static string Svg_CurveStartSvg => "Rhino.UI.Resources.svg.CurveStart.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_CurveStartAutoDarkmodeSvg => "Rhino.UI.Resources.svg.CurveStart_auto-darkmode.svg";

    /// <summary>
    /// Both MatchMeshEdges entries are obsolete, so this part has no current name for that file.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_MatchMeshEdgesSvg => "Rhino.UI.Resources.svg.MatchMeshEdges.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_MatchMeshEdgesAutoDarkmodeSvg => "Rhino.UI.Resources.svg.MatchMeshEdges_auto-darkmode.svg";

    public static string Svg_UnifyMeshNormalsSvg => "Rhino.UI.Resources.svg.UnifyMeshNormals.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_UnifyMeshNormalsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UnifyMeshNormals_auto-darkmode.svg";

    /// <summary>
    /// The size "24x24" in the stem carries into the property name unchanged, lower-case x
    /// included.
    /// </summary>
    public static string Svg_ObjectManagerBlockInstance24x24Svg => "Rhino.UI.Resources.svg.ObjectManager_BlockInstance_24x24.svg";

    /// <summary>
    /// The tabs folder gives the Tabs_ prefix instead of Svg_. The path segment is lower-case
    /// "tabs" even though the prefix is capitalized, so the literal, not the property name, holds
    /// the exact spelling.
    /// </summary>
    public static string Tabs_TabFileExplorerSvg => "Rhino.UI.Resources.tabs.TabFileExplorer.svg";

    /// <summary>
    /// Root-level entry with no folder prefix. The gray and white gear files are two distinct
    /// strings, and nothing here chooses between them.
    /// </summary>
    public static string GearGraySvg => "Rhino.UI.Resources.GearGray.svg";

    public static string GearWhiteSvg => "Rhino.UI.Resources.GearWhite.svg";

    /// <summary>
    /// The file stem is in GUID form. The property name keeps its hex digits with the hyphens
    /// removed and some letters capitalized, while the literal keeps the hyphens. Every GUID-form
    /// entry in this part is obsolete.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_4fcd66e1C28142849733026e1697d17cSvg => "Rhino.UI.Resources.svg.4fcd66e1-c281-4284-9733-026e1697d17c.svg";

    /// <summary>
    /// The "_dark" suffix becomes Dark in the name. This is a third suffix form, separate from
    /// _darkmode and _auto-darkmode.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_4fcd66e1C28142849733026e1697d17cDarkSvg => "Rhino.UI.Resources.svg.4fcd66e1-c281-4284-9733-026e1697d17c_dark.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_db527ad82b6f4126911000cd1007a61aSvg => "Rhino.UI.Resources.svg.db527ad8-2b6f-4126-9110-00cd1007a61a.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_db527ad82b6f4126911000cd1007a61aDarkSvg => "Rhino.UI.Resources.svg.db527ad8-2b6f-4126-9110-00cd1007a61a_dark.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_7ef95a19Cf834fdaA6fbC712a1a6ba27Svg => "Rhino.UI.Resources.svg.7ef95a19-cf83-4fda-a6fb-c712a1a6ba27.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_0511cedd39e24d6796997bbc874c1564Svg => "Rhino.UI.Resources.svg.0511cedd-39e2-4d67-9699-7bbc874c1564.svg";

    public static string Svg_SelSubDEdgesSvg => "Rhino.UI.Resources.svg.SelSubDEdges.svg";

    /// <summary>
    /// Current entry in the svg folder. The Settings_Mac_Appearance entry further down is a
    /// root-level path and is obsolete.
    /// </summary>
    public static string Svg_SettingsMacSelectionSvg => "Rhino.UI.Resources.svg.Settings_Mac_selection.svg";

    public static string Svg_EditClipping2DDrawingsSvg => "Rhino.UI.Resources.svg.EditClipping2DDrawings.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_EditClipping2DDrawingsAutoDarkmodeSvg => "Rhino.UI.Resources.svg.EditClipping2DDrawings_auto-darkmode.svg";

    /// <summary>
    /// Root-level path with no folder segment, so the name has no prefix even though it is
    /// obsolete.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string SettingsMacAppearanceSvg => "Rhino.UI.Resources.Settings_Mac_Appearance.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_63ab5a76154c41b19fb89a05485657f2Svg => "Rhino.UI.Resources.svg.63ab5a76-154c-41b1-9fb8-9a05485657f2.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_63ab5a76154c41b19fb89a05485657f2DarkSvg => "Rhino.UI.Resources.svg.63ab5a76-154c-41b1-9fb8-9a05485657f2_dark.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_921e9f55E7364cd09a87288e5415ce93Svg => "Rhino.UI.Resources.svg.921e9f55-e736-4cd0-9a87-288e5415ce93.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_ccc28cd281a94de4A41bC78d3f42ce10Svg => "Rhino.UI.Resources.svg.ccc28cd2-81a9-4de4-a41b-c78d3f42ce10.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_469163212ad6413cBa580011efda7652Svg => "Rhino.UI.Resources.svg.46916321-2ad6-413c-ba58-0011efda7652.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_6a854d0e760e4a078e7aD907f221501aSvg => "Rhino.UI.Resources.svg.6a854d0e-760e-4a07-8e7a-d907f221501a.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_81104ecb31784262BbafF3624692bb4fSvg => "Rhino.UI.Resources.svg.81104ecb-3178-4262-bbaf-f3624692bb4f.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_7929590096354e459abfDdf2a0d2440fSvg => "Rhino.UI.Resources.svg.79295900-9635-4e45-9abf-ddf2a0d2440f.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_85e0b77d1fce44659fdaF940ae939901Svg => "Rhino.UI.Resources.svg.85e0b77d-1fce-4465-9fda-f940ae939901.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_ba3da8bb649c4a6798e785ef19bafe55Svg => "Rhino.UI.Resources.svg.ba3da8bb-649c-4a67-98e7-85ef19bafe55.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_ba3da8bb649c4a6798e785ef19bafe55DarkSvg => "Rhino.UI.Resources.svg.ba3da8bb-649c-4a67-98e7-85ef19bafe55_dark.svg";

    /// <summary>
    /// A stem that starts with a lower-case letter keeps it lower-case after the Svg_ prefix, which
    /// gives Svg_propDecals16x16Svg.
    /// </summary>
    public static string Svg_propDecals16x16Svg => "Rhino.UI.Resources.svg.prop_decals_16x16.svg";

    public static string Svg_decalEditSvg => "Rhino.UI.Resources.svg.decal_edit.svg";

    /// <summary>
    /// The gray variant follows the same rule: the _gray suffix becomes Gray before the trailing
    /// Svg.
    /// </summary>
    public static string Svg_decalEditGraySvg => "Rhino.UI.Resources.svg.decal_edit_gray.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_5449a14178ba4e2a87dc04c3b81e2a04Svg => "Rhino.UI.Resources.svg.5449a141-78ba-4e2a-87dc-04c3b81e2a04.svg";

    /// <summary>
    /// This block of _darkmode entries (ClearUndo, Cut, RedoMultiple, UndoCPlane, UndoMultiple,
    /// UndoSelected) is current and sits apart from the plain siblings further down. Each is its
    /// own literal, and nothing here picks one by theme.
    /// </summary>
    public static string Svg_ClearUndoDarkmodeSvg => "Rhino.UI.Resources.svg.ClearUndo_darkmode.svg";

    public static string Svg_CutDarkmodeSvg => "Rhino.UI.Resources.svg.Cut_darkmode.svg";

    public static string Svg_RedoMultipleDarkmodeSvg => "Rhino.UI.Resources.svg.RedoMultiple_darkmode.svg";

    public static string Svg_UndoCPlaneDarkmodeSvg => "Rhino.UI.Resources.svg.UndoCPlane_darkmode.svg";

    public static string Svg_UndoMultipleDarkmodeSvg => "Rhino.UI.Resources.svg.UndoMultiple_darkmode.svg";

    public static string Svg_UndoSelectedDarkmodeSvg => "Rhino.UI.Resources.svg.UndoSelected_darkmode.svg";

    /// <summary>
    /// Plain RedoMultiple entry. Its _darkmode counterpart is current, but its _auto-darkmode
    /// counterpart just below is obsolete.
    /// </summary>
    public static string Svg_RedoMultipleSvg => "Rhino.UI.Resources.svg.RedoMultiple.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_RedoMultipleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.RedoMultiple_auto-darkmode.svg";

    public static string Svg_UndoMultipleSvg => "Rhino.UI.Resources.svg.UndoMultiple.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_UndoMultipleAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UndoMultiple_auto-darkmode.svg";

    public static string Svg_ClearUndoSvg => "Rhino.UI.Resources.svg.ClearUndo.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_ClearUndoAutoDarkmodeSvg => "Rhino.UI.Resources.svg.ClearUndo_auto-darkmode.svg";

    public static string Svg_CutSvg => "Rhino.UI.Resources.svg.Cut.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_CutAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Cut_auto-darkmode.svg";

    public static string Svg_UndoCPlaneSvg => "Rhino.UI.Resources.svg.UndoCPlane.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_UndoCPlaneAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UndoCPlane_auto-darkmode.svg";

    public static string Svg_UndoSelectedSvg => "Rhino.UI.Resources.svg.UndoSelected.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_UndoSelectedAutoDarkmodeSvg => "Rhino.UI.Resources.svg.UndoSelected_auto-darkmode.svg";

    /// <summary>
    /// First of the CreateSections entries. Each returns an independent literal.
    /// </summary>
    public static string Svg_CreateSectionsInYSvg => "Rhino.UI.Resources.svg.CreateSectionsInY.svg";

    public static string Svg_CreateSectionsCustomSvg => "Rhino.UI.Resources.svg.CreateSectionsCustom.svg";

    /// <summary>
    /// This entry and the next differ only in the case of one letter, in both the property name and
    /// the value ("Cplane" versus "CPlane"). C# identifiers and ordinal string comparison are
    /// case-sensitive, so these are two separate members returning two distinct strings.
    /// </summary>
    public static string Svg_CreateSectionsInCplaneSvg => "Rhino.UI.Resources.svg.CreateSectionsInCplane.svg";

    public static string Svg_CreateSectionsInCPlaneSvg => "Rhino.UI.Resources.svg.CreateSectionsInCPlane.svg";

    /// <summary>
    /// The render_ files begin a block whose stems mix underscores and lower-case words. The
    /// property names drop the underscores and capitalize each word after the first.
    /// </summary>
    public static string Svg_renderFinalPassSvg => "Rhino.UI.Resources.svg.render_Final_pass.svg";

    public static string Svg_renderPostEffectsNewSvg => "Rhino.UI.Resources.svg.render_Post_Effects_new.svg";

    public static string Svg_renderToneMappingSvg => "Rhino.UI.Resources.svg.render_Tone_Mapping.svg";

    public static string Svg_renderSetAsDocumentDefaultsSvg => "Rhino.UI.Resources.svg.render_Set_as_Document_Defaults.svg";

    /// <summary>
    /// Gray variant of the entry above. The pairs of plain and _gray render files are separate
    /// literals, and none of them is marked obsolete.
    /// </summary>
    public static string Svg_renderSetAsDocumentDefaultsGraySvg => "Rhino.UI.Resources.svg.render_Set_as_Document_Defaults_gray.svg";

    public static string Svg_renderUseDocumentDefaultsSvg => "Rhino.UI.Resources.svg.render_Use_Document_Defaults.svg";

    public static string Svg_renderUseDocumentDefaultsGraySvg => "Rhino.UI.Resources.svg.render_Use_Document_Defaults_gray.svg";

    /// <summary>
    /// The trailing whitespace after the literal has no effect on the returned value.
    /// </summary>
    public static string Svg_renderAlbedoSvg => "Rhino.UI.Resources.svg.render_albedo.svg";     

    public static string Svg_renderAlbedoGraySvg => "Rhino.UI.Resources.svg.render_albedo_gray.svg";

    /// <summary>
    /// Several render_ entries, such as alpha and the colour channels, have no gray variant in this
    /// part, so looking one up by adding Gray to the name fails to compile.
    /// </summary>
    public static string Svg_renderAlphaSvg => "Rhino.UI.Resources.svg.render_alpha.svg";

    public static string Svg_renderBlueSvg => "Rhino.UI.Resources.svg.render_blue.svg";

    public static string Svg_renderCloneSvg => "Rhino.UI.Resources.svg.render_clone.svg";

    public static string Svg_renderCloneGraySvg => "Rhino.UI.Resources.svg.render_clone_gray.svg";

    public static string Svg_renderCopySvg => "Rhino.UI.Resources.svg.render_copy.svg";

    public static string Svg_renderCopyGraySvg => "Rhino.UI.Resources.svg.render_copy_gray.svg";

    public static string Svg_renderDistanceSvg => "Rhino.UI.Resources.svg.render_distance.svg";

    public static string Svg_renderDistanceGraySvg => "Rhino.UI.Resources.svg.render_distance_gray.svg";

    public static string Svg_renderGreenSvg => "Rhino.UI.Resources.svg.render_green.svg";

    public static string Svg_renderNormalsSvg => "Rhino.UI.Resources.svg.render_normals.svg";

    public static string Svg_renderNormalsGraySvg => "Rhino.UI.Resources.svg.render_normals_gray.svg";

    public static string Svg_renderPauseSvg => "Rhino.UI.Resources.svg.render_pause.svg";

    public static string Svg_renderPauseGraySvg => "Rhino.UI.Resources.svg.render_pause_gray.svg";

    public static string Svg_renderPepsSvg => "Rhino.UI.Resources.svg.render_peps.svg";

    public static string Svg_renderRedSvg => "Rhino.UI.Resources.svg.render_red.svg";

    public static string Svg_renderRgbSvg => "Rhino.UI.Resources.svg.render_rgb.svg";

    /// <summary>
    /// The rgb and rgba stems differ by one letter and return different strings.
    /// </summary>
    public static string Svg_renderRgbaSvg => "Rhino.UI.Resources.svg.render_rgba.svg";

    public static string Svg_renderSaveSvg => "Rhino.UI.Resources.svg.render_save.svg";

    public static string Svg_renderSaveGraySvg => "Rhino.UI.Resources.svg.render_save_gray.svg";

    public static string Svg_renderStopSvg => "Rhino.UI.Resources.svg.render_stop.svg";

    public static string Svg_renderStopGraySvg => "Rhino.UI.Resources.svg.render_stop_gray.svg";

    public static string Svg_ExtractClippingSlicesSvg => "Rhino.UI.Resources.svg.ExtractClippingSlices.svg";

    /// <summary>
    /// This stem spells "2d" in lower case, while the EditClipping2DDrawings entries above use
    /// "2D". Each literal keeps its own case.
    /// </summary>
    public static string Svg_Clipping2dDrawingSvg => "Rhino.UI.Resources.svg.Clipping2dDrawing.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_Clipping2dDrawingAutoDarkmodeSvg => "Rhino.UI.Resources.svg.Clipping2dDrawing_auto-darkmode.svg";

    /// <summary>
    /// Obsolete tabs-folder entry. The Tabs_ prefix is used the same way as for TabFileExplorer
    /// above.
    /// </summary>
    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Tabs_PanelLibrariesSettingsMacSvg => "Rhino.UI.Resources.tabs.Panel_Libraries_Settings_Mac.svg";

    public static string Svg_propDecalsSvg => "Rhino.UI.Resources.svg.prop_decals.svg";

    /// <summary>
    /// The stem "Focal_blur_tab" mixes upper and lower case. The property name capitalizes each
    /// word, and the literal keeps the original case.
    /// </summary>
    public static string Svg_FocalBlurTabSvg => "Rhino.UI.Resources.svg.Focal_blur_tab.svg";

    public static string Svg_TabTextureMappingSvg => "Rhino.UI.Resources.svg.Tab_Texture_Mapping.svg";

    public static string Svg_tabSafeFrameSvg => "Rhino.UI.Resources.svg.tab_safe_frame.svg";

    public static string Svg_tabAttributeUserTextSvg => "Rhino.UI.Resources.svg.tab_attribute_user_text.svg";

    /// <summary>
    /// Current entry. The matching SetViewToSpotlight pair below follows the same plain and
    /// obsolete auto-darkmode pattern.
    /// </summary>
    public static string Svg_SetSpotlightToViewSvg => "Rhino.UI.Resources.svg.SetSpotlightToView.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_SetSpotlightToViewAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SetSpotlightToView_auto-darkmode.svg";

    public static string Svg_SetViewToSpotlightSvg => "Rhino.UI.Resources.svg.SetViewToSpotlight.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_SetViewToSpotlightAutoDarkmodeSvg => "Rhino.UI.Resources.svg.SetViewToSpotlight_auto-darkmode.svg";

    public static string Svg_ClippingSectionSvg => "Rhino.UI.Resources.svg.ClippingSection.svg";

    public static string Svg_PropertiesCameraSvg => "Rhino.UI.Resources.svg.PropertiesCamera.svg";

    /// <summary>
    /// This svg-folder FileExplorer.svg is a different string from the tabs-folder
    /// TabFileExplorer.svg returned by Tabs_TabFileExplorerSvg.
    /// </summary>
    public static string Svg_FileExplorerSvg => "Rhino.UI.Resources.svg.FileExplorer.svg";

    [System.Obsolete("Resource obsolete, deleted or renamed", false)]
    public static string Svg_FileExplorerAutoDarkmodeSvg => "Rhino.UI.Resources.svg.FileExplorer_auto-darkmode.svg";

    /// <summary>
    /// Last entry, with no auto-darkmode sibling. A new entry added here takes the same form, a
    /// static expression-bodied string property, and its name must not match a member in any other
    /// part of ResourceIds.
    /// </summary>
    public static string Svg_LibrariesSvg => "Rhino.UI.Resources.svg.Libraries.svg";
  }
}
