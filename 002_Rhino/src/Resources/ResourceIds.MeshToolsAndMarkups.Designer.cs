namespace Rhino.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static partial class ResourceIds {
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SoftTransform.svg.
        /// </summary>
        public static string Svg_SubDSoftTransformSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SoftTransform.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Welding_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_WeldingDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Welding_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Boolean_union.svg.
        /// </summary>
        public static string Svg_MeshBooleanUnionSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Boolean_union.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Tools_AddNgonsToMesh.svg.
        /// </summary>
        public static string Svg_MeshToolsAddNgonsToMeshSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Tools_AddNgonsToMesh.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Tools_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MeshToolsDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Tools_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Tools_New_in_V6_AddNgonsToMesh_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MeshToolsNewInV6AddNgonsToMeshDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Tools_New_in_V6_AddNgonsToMesh_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Heightfield.svg.
        /// </summary>
        public static string Svg_MeshHeightfieldSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Heightfield.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Tools_AlignVertices.svg.
        /// </summary>
        public static string Svg_MeshToolsAlignVerticesSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Tools_AlignVertices.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_InsertPoint.svg.
        /// </summary>
        public static string Svg_MeshInsertPointSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_InsertPoint.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_Tools_Merge_Faces.svg.
        /// </summary>
        public static string Svg_SubDToolsMergeFacesSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_Tools_Merge_Faces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_merge_coplanar_faces.svg.
        /// </summary>
        public static string Svg_MeshMergeCoplanarFacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_merge_coplanar_faces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Stitch.svg.
        /// </summary>
        public static string Svg_MeshStitchSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Stitch.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_SlideEdge.svg.
        /// </summary>
        public static string Svg_MeshSlideEdgeSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_SlideEdge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_InsertEdge.svg.
        /// </summary>
        public static string Svg_MeshInsertEdgeSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_InsertEdge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Inset.svg.
        /// </summary>
        public static string Svg_MeshInsetSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Inset.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Remove_crease.svg.
        /// </summary>
        public static string Svg_MeshRemoveCreaseSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Remove_crease.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Block_ExportBlockAttributes.svg.
        /// </summary>
        public static string Svg_BlockExportBlockAttributesSvg {
            get {
                return "Rhino.UI.Resources.svg.Block_ExportBlockAttributes.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.CPlanes_Save_CPlane_by_name_darkmode - Copy.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CPlanesSaveCPlaneByNameDarkmodeCopySvg {
            get {
                return "Rhino.UI.Resources.svg.CPlanes_Save_CPlane_by_name_darkmode - Copy.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Select_Polysurfaces_Select_polysurfaces_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SelectSelectPolysurfacesSelectPolysurfacesDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Select_Polysurfaces_Select_polysurfaces_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.UV_Editor_SelectionFromModel.svg.
        /// </summary>
        public static string Svg_UVEditorSelectionFromModelSvg {
            get {
                return "Rhino.UI.Resources.svg.UV_Editor_SelectionFromModel.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Transform_SlideEdge.svg.
        /// </summary>
        public static string Svg_TransformSlideEdgeSvg {
            get {
                return "Rhino.UI.Resources.svg.Transform_SlideEdge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage_Edit_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CageTransformDeformationToolsCageEditDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage_Edit_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CageTransformDeformationToolsCageDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Cage_Transform_Deformation_Tools_Cage_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Cage_Release_objects_from_control_cage_darkmode.svg.
        /// </summary>
        public static string Svg_CageReleaseObjectsFromControlCageDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Cage_Release_objects_from_control_cage_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Chamfer_repeat_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ChamferRepeatDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Chamfer_repeat_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Fillet_repeat_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_FilletRepeatDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Fillet_repeat_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Curve Tools_Offset_curve_multiple.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CurveToolsOffsetCurveMultipleSvg {
            get {
                return "Rhino.UI.Resources.svg.Curve Tools_Offset_curve_multiple.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Curve_Tools_Offset_curve_multiple_darkmode.svg.
        /// </summary>
        public static string Svg_CurveToolsOffsetCurveMultipleDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Curve_Tools_Offset_curve_multiple_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Curve_Tools_Offset_curve_multiple.svg.
        /// </summary>
        public static string Svg_CurveToolsOffsetCurveMultipleSvgSvg_CurveToolsOffsetCurveMultipleSvg {
            get {
                return "Rhino.UI.Resources.svg.Curve_Tools_Offset_curve_multiple.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Tools_Mesh_Boolean_union_darkmode.svg.
        /// </summary>
        public static string Svg_MeshBooleansMeshToolsMeshBooleanUnionDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Tools_Mesh_Boolean_union_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.CopyToClipboardAt.svg.
        /// </summary>
        public static string Svg_CopyToClipboardAtSvg {
            get {
                return "Rhino.UI.Resources.svg.CopyToClipboardAt.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.CutAt.svg.
        /// </summary>
        public static string Svg_CutAtSvg {
            get {
                return "Rhino.UI.Resources.svg.CutAt.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.PasteAt.svg.
        /// </summary>
        public static string Svg_PasteAtSvg {
            get {
                return "Rhino.UI.Resources.svg.PasteAt.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.PasteAsBlock.svg.
        /// </summary>
        public static string Svg_PasteAsBlockSvg {
            get {
                return "Rhino.UI.Resources.svg.PasteAsBlock.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sphere_Diameter_Diameter.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SolidsSphereDiameterDiameterSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sphere_Diameter_Diameter.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Array_Array_on_surface_darkmode - Copy.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ArrayArrayOnSurfaceDarkmodeCopySvg {
            get {
                return "Rhino.UI.Resources.svg.Array_Array_on_surface_darkmode - Copy.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Animation_Animation_Tools_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_AnimationAnimationToolsDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Animation_Animation_Tools_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SaveAsTemplate_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SaveAsTemplateDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.SaveAsTemplate_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Libraries_lightmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LibrariesLightmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Libraries_lightmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Extrude_surface_tapered_darkmode.svg.
        /// </summary>
        public static string Svg_ExtrudeSurfaceTaperedDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Extrude_surface_tapered_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Extrude_surface_tapered.svg.
        /// </summary>
        public static string Svg_ExtrudeSurfaceTaperedSvg {
            get {
                return "Rhino.UI.Resources.svg.Extrude_surface_tapered.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Extrude_Solid_Extrude_surface_along_curve_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExtrudeSolidExtrudeSurfaceAlongCurveDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Extrude_Solid_Extrude_surface_along_curve_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Extrude_surface_along_curve.svg.
        /// </summary>
        public static string Svg_ExtrudeSurfaceAlongCurveSvg {
            get {
                return "Rhino.UI.Resources.svg.Extrude_surface_along_curve.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Cancel_markup.svg.
        /// </summary>
        public static string Svg_CancelMarkupSvg {
            get {
                return "Rhino.UI.Resources.svg.Cancel_markup.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sketch_tapered.svg.
        /// </summary>
        public static string Svg_SketchTaperedSvg {
            get {
                return "Rhino.UI.Resources.svg.Sketch_tapered.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sketch_tool.svg.
        /// </summary>
        public static string Svg_SketchToolSvg {
            get {
                return "Rhino.UI.Resources.svg.Sketch_tool.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Text_tool.svg.
        /// </summary>
        public static string Svg_TextToolSvg {
            get {
                return "Rhino.UI.Resources.svg.Text_tool.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Completing_markup.svg.
        /// </summary>
        public static string Svg_CompletingMarkupSvg {
            get {
                return "Rhino.UI.Resources.svg.Completing_markup.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_aspect_ratio_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CollapseMeshCollapseMeshFacesByAspectRatioDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Collapse_Mesh_Collapse_mesh_faces_by_aspect_ratio_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Collapse_mesh_faces_by_aspect_ratio.svg.
        /// </summary>
        public static string Svg_CollapseMeshFacesByAspectRatioSvg {
            get {
                return "Rhino.UI.Resources.svg.Collapse_mesh_faces_by_aspect_ratio.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Collapse_mesh_faces_by_edge_length.svg.
        /// </summary>
        public static string Svg_CollapseMeshFacesByEdgeLengthSvg {
            get {
                return "Rhino.UI.Resources.svg.Collapse_mesh_faces_by_edge_length.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Collapse_mesh_edge.svg.
        /// </summary>
        public static string Svg_CollapseMeshEdgeSvg {
            get {
                return "Rhino.UI.Resources.svg.Collapse_mesh_edge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_difference_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MeshBooleansMeshBooleanDifferenceDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_difference_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Boolean_difference.svg.
        /// </summary>
        public static string Svg_MeshBooleanDifferenceSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Boolean_difference.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_intersection_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MeshBooleansMeshBooleanIntersectionDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Booleans_Mesh_Boolean_intersection_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Boolean_intersection.svg.
        /// </summary>
        public static string Svg_MeshBooleanIntersectionSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Boolean_intersection.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Mesh_Creation_bigger.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MeshCreationBiggerSvg {
            get {
                return "Rhino.UI.Resources.svg.Mesh_Creation_bigger.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.AnnotationStyleMatch.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string AnnotationStyleMatchSvg {
            get {
                return "Rhino.UI.Resources.AnnotationStyleMatch.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.AnnotationStylesEdit.svg.
        /// </summary>
        public static string AnnotationStylesEditSvg {
            get {
                return "Rhino.UI.Resources.AnnotationStylesEdit.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.AnnotationStylesMatch.svg.
        /// </summary>
        public static string AnnotationStylesMatchSvg {
            get {
                return "Rhino.UI.Resources.AnnotationStylesMatch.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.AnnotationStylesPurge.svg.
        /// </summary>
        public static string AnnotationStylesPurgeSvg {
            get {
                return "Rhino.UI.Resources.AnnotationStylesPurge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.DimAligned_Continuous_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DimAlignedContinuousDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.DimAligned_Continuous_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Layout_panel_new_in_v7_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LayoutPanelNewInV7DarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Layout_panel_new_in_v7_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Curve_Catenary.svg.
        /// </summary>
        public static string Svg_CurveCatenarySvg {
            get {
                return "Rhino.UI.Resources.svg.Curve_Catenary.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Line_FourPoint_BothSides_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LineFourPointBothSidesDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Line_FourPoint_BothSides_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Lines_Perpendicular_from_curve_darkmode.svg.
        /// </summary>
        public static string Svg_LinesPerpendicularFromCurveDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Lines_Perpendicular_from_curve_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Lines_Perpendicular_from_curve.svg.
        /// </summary>
        public static string Svg_LinesPerpendicularFromCurveSvg {
            get {
                return "Rhino.UI.Resources.svg.Lines_Perpendicular_from_curve.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Lines_Tangent_from_curve_darkmode.svg.
        /// </summary>
        public static string Svg_LinesTangentFromCurveDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Lines_Tangent_from_curve_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Lines_Tangent_from_curve.svg.
        /// </summary>
        public static string Svg_LinesTangentFromCurveSvg {
            get {
                return "Rhino.UI.Resources.svg.Lines_Tangent_from_curve.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Curve_Tools_Lines_Convert_curve_to_polyline_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_CurveToolsLinesConvertCurveToPolylineDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Curve_Tools_Lines_Convert_curve_to_polyline_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Ellipse_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_EllipseDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Ellipse_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Polygon_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PolygonDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Polygon_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Curve_Drawing_darkmode.svg.
        /// </summary>
        public static string Svg_CurveDrawingDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Curve_Drawing_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Markups_panel.svg.
        /// </summary>
        public static string Svg_MarkupsPanelSvg {
            get {
                return "Rhino.UI.Resources.svg.Markups_panel.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SectionStyle.svg.
        /// </summary>
        public static string Svg_SectionStyleSvg {
            get {
                return "Rhino.UI.Resources.svg.SectionStyle.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SetSeasonalSunAnimation_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SetSeasonalSunAnimationDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.SetSeasonalSunAnimation_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.doc_props_section_styles.png.
        /// </summary>
        public static string DocPropsSectionStylesPng {
            get {
                return "Rhino.UI.Resources.doc_props_section_styles.png";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.doc_props_section_styles_256.png.
        /// </summary>
        public static string DocPropsSectionStyles256Png {
            get {
                return "Rhino.UI.Resources.doc_props_section_styles_256.png";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Markups_colorpicker.svg.
        /// </summary>
        public static string Svg_MarkupsColorpickerSvg {
            get {
                return "Rhino.UI.Resources.svg.Markups_colorpicker.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Dimension_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DimensionDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Dimension_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Diagnostics_Object_details_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DiagnosticsObjectDetailsDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Diagnostics_Object_details_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Drag_Mode_Set_Drag_mode_darkmode.svg.
        /// </summary>
        public static string Svg_DragModeSetDragModeDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Drag_Mode_Set_Drag_mode_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Drag_Mode_Set_Drag_mode.svg.
        /// </summary>
        public static string Svg_DragModeSetDragModeSvg {
            get {
                return "Rhino.UI.Resources.svg.Drag_Mode_Set_Drag_mode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Drafting_Draw_Order_Blank_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_DraftingDrawOrderBlankDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Drafting_Draw_Order_Blank_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Join_2_naked_edges_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Join2NakedEdgesDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Join_2_naked_edges_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Join_2_naked_edges.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_Join2NakedEdgesSvg {
            get {
                return "Rhino.UI.Resources.svg.Join_2_naked_edges.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Drag_strength.svg.
        /// </summary>
        public static string Svg_DragStrengthSvg {
            get {
                return "Rhino.UI.Resources.svg.Drag_strength.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.History_Update_history_on_all_objects_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_HistoryUpdateHistoryOnAllObjectsDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.History_Update_history_on_all_objects_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.History_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_HistoryDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.History_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Layout_SetDetailBorder.svg.
        /// </summary>
        public static string Svg_LayoutSetDetailBorderSvg {
            get {
                return "Rhino.UI.Resources.svg.Layout_SetDetailBorder.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.ExtractRenderMesh.svg.
        /// </summary>
        public static string Svg_ExtractRenderMeshSvg {
            get {
                return "Rhino.UI.Resources.svg.ExtractRenderMesh.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.LegacyStretch.svg.
        /// </summary>
        public static string Svg_LegacyStretchSvg {
            get {
                return "Rhino.UI.Resources.svg.LegacyStretch.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Layers.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LayersSvg {
            get {
                return "Rhino.UI.Resources.svg.Layers.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Layer_Match_object_layer_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LayerMatchObjectLayerDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Layer_Match_object_layer_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.LayerBook_LayerBook_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LayerBookLayerBookDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.LayerBook_LayerBook_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Lens_Length_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LensLengthDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Lens_Length_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.layout-units.svg.
        /// </summary>
        public static string Svg_layoutUnitsSvg {
            get {
                return "Rhino.UI.Resources.svg.layout-units.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.model-units.svg.
        /// </summary>
        public static string Svg_modelUnitsSvg {
            get {
                return "Rhino.UI.Resources.svg.model-units.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Single_point_darkmode.svg.
        /// </summary>
        public static string Svg_SinglePointDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Single_point_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Single_point.svg.
        /// </summary>
        public static string Svg_SinglePointSvg {
            get {
                return "Rhino.UI.Resources.svg.Single_point.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.WalkAbout _Lookabout_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_WalkAboutLookaboutDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.WalkAbout _Lookabout_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Organic_Move_X.svg.
        /// </summary>
        public static string Svg_OrganicMoveXSvg {
            get {
                return "Rhino.UI.Resources.svg.Organic_Move_X.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.PlanarBooleans_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PlanarBooleansDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.PlanarBooleans_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Point_Edit_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_PointEditDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Point_Edit_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Chain_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SelectChainDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Chain_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Dimensions_SelDimCentermark_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SelectDimensionsSelDimCentermarkDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Dimensions_SelDimCentermark_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Light_Tools.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LightToolsSvg {
            get {
                return "Rhino.UI.Resources.svg.Light_Tools.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Light Tools_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_LightToolsDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Light Tools_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Tools_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ToolsDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Tools_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Block_File_Export_with_origin_darkmode - Copy.svg.
        /// </summary>
        public static string Svg_BlockFileExportWithOriginDarkmodeCopySvg {
            get {
                return "Rhino.UI.Resources.svg.Block_File_Export_with_origin_darkmode - Copy.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Expand_along_World_Y_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ExpandAlongWorldYDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Expand_along_World_Y_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Geometry_Fix_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_GeometryFixDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Geometry_Fix_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Tools_Save_an_open_toolbar_collection_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ToolsSaveAnOpenToolbarCollectionDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Tools_Save_an_open_toolbar_collection_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Tools_Shell_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_SolidsSidebarSolidToolsShellDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Tools_Shell_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Holes_Solid_Tools_New_in_V6_Copy_Hole_darkmode.svg.
        /// </summary>
        public static string HolesSolidToolsNewInV6CopyHoleDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Holes_Solid_Tools_New_in_V6_Copy_Hole_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Attach_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_AttachDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Attach_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.KeyboardShortcuts_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string KeyboardShortcutsDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.KeyboardShortcuts_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.tab_safe_frame - Copy.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_tabSafeFrameCopySvg {
            get {
                return "Rhino.UI.Resources.svg.tab_safe_frame - Copy.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Grasshopper_help.svg.
        /// </summary>
        public static string Svg_GrasshopperHelpSvg {
            get {
                return "Rhino.UI.Resources.svg.Grasshopper_help.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.stSaveSectionsView.svg.
        /// </summary>
        public static string Svg_stSaveSectionsViewSvg {
            get {
                return "Rhino.UI.Resources.svg.stSaveSectionsView.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.Apple_Metal_logo.png.
        /// </summary>
        public static string AppleMetalLogoPng {
            get {
                return "Rhino.UI.Resources.Apple_Metal_logo.png";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.package_manager_macos.svg.
        /// </summary>
        public static string Svg_packageManagerMacosSvg {
            get {
                return "Rhino.UI.Resources.svg.package_manager_macos.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.package_manager_windows.svg.
        /// </summary>
        public static string Svg_packageManagerWindowsSvg {
            get {
                return "Rhino.UI.Resources.svg.package_manager_windows.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.package_manager_author.svg.
        /// </summary>
        public static string Svg_packageManagerAuthorSvg {
            get {
                return "Rhino.UI.Resources.svg.package_manager_author.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.package_manager_date.svg.
        /// </summary>
        public static string Svg_packageManagerDateSvg {
            get {
                return "Rhino.UI.Resources.svg.package_manager_date.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.package_manager_download.svg.
        /// </summary>
        public static string Svg_packageManagerDownloadSvg {
            get {
                return "Rhino.UI.Resources.svg.package_manager_download.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.package_manager_star.svg.
        /// </summary>
        public static string Svg_packageManagerStarSvg {
            get {
                return "Rhino.UI.Resources.svg.package_manager_star.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.plus_circle_gray.svg.
        /// </summary>
        public static string PlusCircleGraySvg {
            get {
                return "Rhino.UI.Resources.plus_circle_gray.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Markups_eraser.svg.
        /// </summary>
        public static string Svg_MarkupsEraserSvg {
            get {
                return "Rhino.UI.Resources.svg.Markups_eraser.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Markups_revision_cloud.svg.
        /// </summary>
        public static string Svg_MarkupsRevisionCloudSvg {
            get {
                return "Rhino.UI.Resources.svg.Markups_revision_cloud.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SplitPointCloud.svg.
        /// </summary>
        public static string Svg_SplitPointCloudSvg {
            get {
                return "Rhino.UI.Resources.svg.SplitPointCloud.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Drag_settings_panel.svg.
        /// </summary>
        public static string Svg_DragSettingsPanelSvg {
            get {
                return "Rhino.UI.Resources.svg.Drag_settings_panel.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.GeometricTolerance.svg.
        /// </summary>
        public static string Svg_GeometricToleranceSvg {
            get {
                return "Rhino.UI.Resources.svg.GeometricTolerance.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Add_HatchPattern.svg.
        /// </summary>
        public static string Svg_AddHatchPatternSvg {
            get {
                return "Rhino.UI.Resources.svg.Add_HatchPattern.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.BlockManager_Block_Instances.svg.
        /// </summary>
        public static string Svg_BlockManagerBlockInstancesSvg {
            get {
                return "Rhino.UI.Resources.svg.BlockManager_Block_Instances.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Move_face_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_MoveFaceDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Move_face_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Object_Snap_Persistent_end_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ObjectSnapPersistentEndDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Object_Snap_Persistent_end_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Object_Snap_Persistent_End_Point_Mid_Cen_Int_Tan_Perp_and_Quad_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ObjectSnapPersistentEndPointMidCenIntTanPerpAndQuadDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Object_Snap_Persistent_End_Point_Mid_Cen_Int_Tan_Perp_and_Quad_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Object_Snap_Persistent_intersection_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ObjectSnapPersistentIntersectionDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Object_Snap_Persistent_intersection_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Object_Snap_Set_ortho_angle_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_ObjectSnapSetOrthoAngleDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Object_Snap_Set_ortho_angle_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.ObjectManager_View_Gray.svg.
        /// </summary>
        public static string Svg_ObjectManagerViewGraySvg {
            get {
                return "Rhino.UI.Resources.svg.ObjectManager_View_Gray.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Texture_Mapping_Mapping_off_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_TextureMappingMappingOffDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.Texture_Mapping_Mapping_off_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.print_type_pdf.svg.
        /// </summary>
        public static string PrintTypePdfSvg {
            get {
                return "Rhino.UI.Resources.print_type_pdf.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.BlockManager_remove_objects.svg.
        /// </summary>
        public static string Svg_BlockManagerRemoveObjectsSvg {
            get {
                return "Rhino.UI.Resources.svg.BlockManager_remove_objects.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Soft_transform_linear.svg.
        /// </summary>
        public static string Svg_SoftTransformLinearSvg {
            get {
                return "Rhino.UI.Resources.svg.Soft_transform_linear.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Soft_transform_round.svg.
        /// </summary>
        public static string Svg_SoftTransformRoundSvg {
            get {
                return "Rhino.UI.Resources.svg.Soft_transform_round.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Soft_transform_sharp.svg.
        /// </summary>
        public static string Svg_SoftTransformSharpSvg {
            get {
                return "Rhino.UI.Resources.svg.Soft_transform_sharp.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Soft_transform_smooth.svg.
        /// </summary>
        public static string Svg_SoftTransformSmoothSvg {
            get {
                return "Rhino.UI.Resources.svg.Soft_transform_smooth.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubDMatch.svg.
        /// </summary>
        public static string Svg_SubDMatchSvg {
            get {
                return "Rhino.UI.Resources.svg.SubDMatch.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.StepSize.svg.
        /// </summary>
        public static string Svg_StepSizeSvg {
            get {
                return "Rhino.UI.Resources.svg.StepSize.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.WalkAbout_Step_size_flyout_darkmode.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_WalkAboutStepSizeFlyoutDarkmodeSvg {
            get {
                return "Rhino.UI.Resources.svg.WalkAbout_Step_size_flyout_darkmode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.PBR_material.svg.
        /// </summary>
        public static string Svg_PBRMaterialSvg {
            get {
                return "Rhino.UI.Resources.svg.PBR_material.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Warning.svg.
        /// </summary>
        public static string Svg_WarningSvg {
            get {
                return "Rhino.UI.Resources.svg.Warning.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Warning_gray.svg.
        /// </summary>
        public static string Svg_WarningGraySvg {
            get {
                return "Rhino.UI.Resources.svg.Warning_gray.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.failure.ico.
        /// </summary>
        public static string FailureIco {
            get {
                return "Rhino.UI.Resources.failure.ico";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.success.ico.
        /// </summary>
        public static string SuccessIco {
            get {
                return "Rhino.UI.Resources.success.ico";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.search_by_name.svg.
        /// </summary>
        public static string Svg_searchByNameSvg {
            get {
                return "Rhino.UI.Resources.svg.search_by_name.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.search_by_notes.svg.
        /// </summary>
        public static string Svg_searchByNotesSvg {
            get {
                return "Rhino.UI.Resources.svg.search_by_notes.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.search_by_tags.svg.
        /// </summary>
        public static string Svg_searchByTagsSvg {
            get {
                return "Rhino.UI.Resources.svg.search_by_tags.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.info.svg.
        /// </summary>
        public static string Svg_infoSvg {
            get {
                return "Rhino.UI.Resources.svg.info.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.TrashBin.svg.
        /// </summary>
        public static string Svg_TrashBinSvg {
            get {
                return "Rhino.UI.Resources.svg.TrashBin.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.IsolateToViewport.svg.
        /// </summary>
        [System.Obsolete("Resource obsolete, deleted or renamed")]
        public static string Svg_IsolateToViewportSvg {
            get {
                return "Rhino.UI.Resources.svg.IsolateToViewport.svg";
            }
        }
    }
}
