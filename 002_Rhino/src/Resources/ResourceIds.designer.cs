namespace Rhino.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static partial class ResourceIds {
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Surfaces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SelectSurfacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Surfaces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Surfaces_New_in_V6_Select_pictures.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SelectSurfacesNewInV6SelectPicturesSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Surfaces_New_in_V6_Select_pictures.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Surfaces_New_in_V6_Select_planar_surfaces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SelectSurfacesNewInV6SelectPlanarSurfacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Surfaces_New_in_V6_Select_planar_surfaces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Surfaces_Select_closed_surfaces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SelectSurfacesSelectClosedSurfacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Surfaces_Select_closed_surfaces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Surfaces_Select_open_surfaces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SelectSurfacesSelectOpenSurfacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Surfaces_Select_open_surfaces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Surfaces_Select_trimmed_surfaces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SelectSurfacesSelectTrimmedSurfacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Surfaces_Select_trimmed_surfaces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Select_Surfaces_Select_untrimmed_surfaces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SelectSurfacesSelectUntrimmedSurfacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Select_Surfaces_Select_untrimmed_surfaces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Isometric_Blank.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewIsometricBlankSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Isometric_Blank.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Named_Views_Panel.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewNamedViewsPanelSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Named_Views_Panel.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Plan_view_of_CPlane.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewPlanViewOfCPlaneSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Plan_view_of_CPlane.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Render_Sidebar.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewRenderSidebarSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Render_Sidebar.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Back_view.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewRenderSidebarBackViewSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Back_view.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Bottom_view.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewRenderSidebarBottomViewSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Bottom_view.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Front_view.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewRenderSidebarFrontViewSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Front_view.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Left_view.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewRenderSidebarLeftViewSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Left_view.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Restore_view_by_name.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewRenderSidebarRestoreViewByNameSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Restore_view_by_name.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Top_view.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewRenderSidebarTopViewSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Render_Sidebar_Top_view.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Standard_Render_Sidebar_Right_view.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewStandardRenderSidebarRightViewSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Standard_Render_Sidebar_Right_view.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Standard_View_Pan_Shift_RMB.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewStandardViewPanShiftRMBSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Standard_View_Pan_Shift_RMB.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Standard_View_Render_Sidebar_Zoom_selected_all_viewports.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewStandardViewRenderSidebarZoomSelectedAllViewportsSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Standard_View_Render_Sidebar_Zoom_selected_all_viewp" +
                    "orts.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Standard_View_Rotate_camera_Ctrl_Alt_RMB.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewStandardViewRotateCameraCtrlAltRMBSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Standard_View_Rotate_camera_Ctrl_Alt_RMB.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Standard_View_Rotate_view_Ctrl_Shift_RMB.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewStandardViewRotateViewCtrlShiftRMBSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Standard_View_Rotate_view_Ctrl_Shift_RMB.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Read_viewport_layout_from_file.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewViewportLayoutReadViewportLayoutFromFileSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Read_viewport_layout_from_file.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Render_Sidebar_Change_view_projection.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SetViewViewportLayoutRenderSidebarChangeViewProjectionSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Render_Sidebar_Change_view_projectio" +
                    "n.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Render_Sidebar_Set_perspective_angle.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewViewportLayoutRenderSidebarSetPerspectiveAngleSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_Viewport_Layout_Render_Sidebar_Set_perspective_angle" +
                    ".svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_View_Calibrate_1_1_scale.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewViewCalibrate11ScaleSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_View_Calibrate_1_1_scale.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_View_Render_Sidebar_Zoom_lens.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewViewRenderSidebarZoomLensSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_View_Render_Sidebar_Zoom_lens.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_View_Turntable.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewViewTurntableSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_View_Turntable.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_View_Turntable_One_cycle.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewViewTurntableOneCycleSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_View_Turntable_One_cycle.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Set_View_WalkAbout.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SetViewWalkAboutSvg {
            get {
                return "Rhino.UI.Resources.svg.Set_View_WalkAbout.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Paraboloid_vertex_focus.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarParaboloidVertexFocusSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Paraboloid_vertex_focus.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Pipe.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SolidsSidebarPipeSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Pipe.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Cone.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationConeSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Cone.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Cylinder.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationCylinderSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Cylinder.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Paraboloid.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationParaboloidSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Paraboloid.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pipe_Flat_caps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationPipeFlatCapsSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pipe_Flat_caps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pipe_Round_caps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationPipeRoundCapsSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pipe_Round_caps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pyramid.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationPyramidSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Pyramid.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Torus.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationTorusSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Torus.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_TruncatedPyramid.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationTruncatedPyramidSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_TruncatedPyramid.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Tube.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidCreationTubeSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Creation_Tube.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Tools_Shell.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSolidToolsShellSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Solid_Tools_Shell.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Sphere_Solid_Creation_Sphere_Diameter.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSphereSolidCreationSphereDiameterSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Sphere_Solid_Creation_Sphere_Diameter.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solids_Sidebar_Sphere_Sphere_Center_Radius.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidsSidebarSphereSphereCenterRadiusSvg {
            get {
                return "Rhino.UI.Resources.svg.Solids_Sidebar_Sphere_Sphere_Center_Radius.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Creation.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidCreationSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Creation.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Creation_Extrude_closed_planar_curve.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidCreationExtrudeClosedPlanarCurveSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Creation_Extrude_closed_planar_curve.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Creation_Sphere_Center_Radius.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidCreationSphereCenterRadiusSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Creation_Sphere_Center_Radius.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Extrude_face.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSolidToolsExtrudeFaceSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Extrude_face.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Extrude_face_along_path.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSolidToolsExtrudeFaceAlongPathSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Extrude_face_along_path.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Merge_all_coplanar_faces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSolidToolsMergeAllCoplanarFacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Merge_all_coplanar_faces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Merge_two_coplanar_faces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSolidToolsMergeTwoCoplanarFacesSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Merge_two_coplanar_faces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_face.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSolidToolsMoveFaceSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_face.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_face_to_a_boundary.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSolidToolsMoveFaceToABoundarySvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_face_to_a_boundary.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_untrimmed_edge.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidEditingSolidToolsMoveUntrimmedEdgeSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Move_untrimmed_edge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Wire_cut.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SolidEditingSolidToolsWireCutSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Editing_Solid_Tools_Wire_cut.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidToolsSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools_Blend_edges.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidToolsBlendEdgesSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools_Blend_edges.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools_Boolean_2_objects.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidToolsBoolean2ObjectsSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools_Boolean_2_objects.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools_Boolean_split.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SolidToolsBooleanSplitSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools_Boolean_split.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools_Chamfer_Edges.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SolidToolsChamferEdgesSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools_Chamfer_Edges.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools_Create_solid.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SolidToolsCreateSolidSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools_Create_solid.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools_Fillet_edges.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SolidToolsFilletEdgesSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools_Fillet_edges.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Solid_Tools_Solid_Tools_Solid_Creation_Unjoin_edge.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SolidToolsSolidToolsSolidCreationUnjoinEdgeSvg {
            get {
                return "Rhino.UI.Resources.svg.Solid_Tools_Solid_Tools_Solid_Creation_Unjoin_edge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sphere.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SphereSvg {
            get {
                return "Rhino.UI.Resources.svg.Sphere.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sphere_Sphere_3_points.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SphereSphere3PointsSvg {
            get {
                return "Rhino.UI.Resources.svg.Sphere_Sphere_3_points.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sphere_Sphere_4_points.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SphereSphere4PointsSvg {
            get {
                return "Rhino.UI.Resources.svg.Sphere_Sphere_4_points.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sphere_Sphere_Around_curve.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SphereSphereAroundCurveSvg {
            get {
                return "Rhino.UI.Resources.svg.Sphere_Sphere_Around_curve.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sphere_Sphere_Fit_points.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SphereSphereFitPointsSvg {
            get {
                return "Rhino.UI.Resources.svg.Sphere_Sphere_Fit_points.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Sphere_Sphere_From_circle_tangent_to_curves.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SphereSphereFromCircleTangentToCurvesSvg {
            get {
                return "Rhino.UI.Resources.svg.Sphere_Sphere_From_circle_tangent_to_curves.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Close_layers.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardCloseLayersSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Close_layers.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Copy_Ctrl_C.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StandardCopyCtrlCSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Copy_Ctrl_C.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Cut_Ctrl_X.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardCutCtrlXSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Cut_Ctrl_X.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Display_Shade.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StandardDisplayShadeSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Display_Shade.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Display_Shade_all_viewports.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardDisplayShadeAllViewportsSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Display_Shade_all_viewports.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Export.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StandardExportSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Export.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Object_snaps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StandardObjectSnapsSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Object_snaps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Paste_Ctrl_V.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StandardPasteCtrlVSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Paste_Ctrl_V.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Paste_to_current_layer.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardPasteToCurrentLayerSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Paste_to_current_layer.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Standard_Tools_Options.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StandardStandardToolsOptionsSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Standard_Tools_Options.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Viewport_Layout_4_default_viewports.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardViewportLayout4DefaultViewportsSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Viewport_Layout_4_default_viewports.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_Viewport_Layout_4_viewports.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StandardViewportLayout4ViewportsSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_Viewport_Layout_4_viewports.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_View_Zoom_by_scale_factor.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardViewZoomByScaleFactorSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_View_Zoom_by_scale_factor.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Standard_View_Zoom_Target.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StandardViewZoomTargetSvg {
            get {
                return "Rhino.UI.Resources.svg.Standard_View_Zoom_Target.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Step_Size.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StepSizeSvg {
            get {
                return "Rhino.UI.Resources.svg.Step_Size.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Step_Size_StepSize_Custom_steps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StepSizeStepSizeCustomStepsSvg {
            get {
                return "Rhino.UI.Resources.svg.Step_Size_StepSize_Custom_steps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Step_Size_StepSize_Large_steps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string StepSizeStepSizeLargeStepsSvg {
            get {
                return "Rhino.UI.Resources.svg.Step_Size_StepSize_Large_steps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_large_steps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StepSizeStepSizeMediumLargeStepsSvg {
            get {
                return "Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_large_steps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_small_steps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StepSizeStepSizeMediumSmallStepsSvg {
            get {
                return "Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_small_steps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_steps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StepSizeStepSizeMediumStepsSvg {
            get {
                return "Rhino.UI.Resources.svg.Step_Size_StepSize_Medium_steps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Step_Size_StepSize_Small_steps.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string StepSizeStepSizeSmallStepsSvg {
            get {
                return "Rhino.UI.Resources.svg.Step_Size_StepSize_Small_steps.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.STL_Tools.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string STLToolsSvg {
            get {
                return "Rhino.UI.Resources.svg.STL_Tools.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.STL_Tools_Display_Toggle_flat_shade_mode.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string STLToolsDisplayToggleFlatShadeModeSvg {
            get {
                return "Rhino.UI.Resources.svg.STL_Tools_Display_Toggle_flat_shade_mode.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.STL_Tools_Hide_unselected_control_points.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string STLToolsHideUnselectedControlPointsSvg {
            get {
                return "Rhino.UI.Resources.svg.STL_Tools_Hide_unselected_control_points.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.STL_Tools_Mesh_Creation_Single_mesh_face.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string STLToolsMeshCreationSingleMeshFaceSvg {
            get {
                return "Rhino.UI.Resources.svg.STL_Tools_Mesh_Creation_Single_mesh_face.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.STL_Tools_Select_unwelded_mesh_edge_points.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string STLToolsSelectUnweldedMeshEdgePointsSvg {
            get {
                return "Rhino.UI.Resources.svg.STL_Tools_Select_unwelded_mesh_edge_points.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.STL_Tools_Show_control_points.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string STLToolsShowControlPointsSvg {
            get {
                return "Rhino.UI.Resources.svg.STL_Tools_Show_control_points.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.STL_Tools_Visibility_Hide_control_points.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string STLToolsVisibilityHideControlPointsSvg {
            get {
                return "Rhino.UI.Resources.svg.STL_Tools_Visibility_Hide_control_points.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubDLoft.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDLoftSvg {
            get {
                return "Rhino.UI.Resources.svg.SubDLoft.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_Bevel.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDBevelSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_Bevel.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_Ellipsoid.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDEllipsoidSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_Ellipsoid.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_FillSubDHole.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDFillSubDHoleSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_FillSubDHole.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_Insert_edge.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDInsertEdgeSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_Insert_edge.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_MakeSubDFriendlyCrv.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDMakeSubDFriendlyCrvSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_MakeSubDFriendlyCrv.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_Reflect.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDReflectSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_Reflect.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_RepairSubD.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDRepairSubDSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_RepairSubD.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SelectionFilterEdges.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDSelectionFilterEdgesSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SelectionFilterEdges.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SelectionFilterFaces.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDSelectionFilterFacesSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SelectionFilterFaces.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SelectionFilterVertices.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDSelectionFilterVerticesSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SelectionFilterVertices.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_Select_SubD_objects.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDSelectSubDObjectsSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_Select_SubD_objects.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SelSubDFriendlyCrv.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDSelSubDFriendlyCrvSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SelSubDFriendlyCrv.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SubD_box.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDSubDBoxSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SubD_box.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SubD_cone.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDSubDConeSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SubD_cone.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_SubD_cylinder.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SubDSubDCylinderSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_SubD_cylinder.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.SubD_Torus.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SubDTorusSvg {
            get {
                return "Rhino.UI.Resources.svg.SubD_Torus.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface Analysis_Display_Capture_viewport_to_clipboard.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SurfaceAnalysisDisplayCaptureViewportToClipboardSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface Analysis_Display_Capture_viewport_to_clipboard.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Display_Capture_viewport_to_file.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SurfaceAnalysisDisplayCaptureViewportToFileSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Display_Capture_viewport_to_file.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Draft_angle_analysis_off.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisDraftAngleAnalysisOffSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Draft_angle_analysis_off.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_EdgeContinuity.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisEdgeContinuitySvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_EdgeContinuity.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Environment_map.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SurfaceAnalysisEnvironmentMapSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Environment_map.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Environment_map_off.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisEnvironmentMapOffSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Environment_map_off.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Point_from_UV_coordinates.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SurfaceAnalysisPointFromUVCoordinatesSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Point_from_UV_coordinates.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Point_set_deviation.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisPointSetDeviationSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Point_set_deviation.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Thickness_analysis.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SurfaceAnalysisThicknessAnalysisSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Thickness_analysis.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Thickness_analysis_off.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisThicknessAnalysisOffSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Thickness_analysis_off.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_UV_coordinates_of_a_point.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisUVCoordinatesOfAPointSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_UV_coordinates_of_a_point.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Zebra_analysis.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SurfaceAnalysisZebraAnalysisSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Zebra_analysis.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Analysis_Zebra_analysis_off.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceAnalysisZebraAnalysisOffSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Analysis_Zebra_analysis_off.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Creation.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceCreationSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Creation.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Creation_New_in_V6_DevLoft.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceCreationNewInV6DevLoftSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Creation_New_in_V6_DevLoft.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Creation_RibbonOffset.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceCreationRibbonOffsetSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Creation_RibbonOffset.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Sidebar.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceSidebarSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Sidebar.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Sidebar_Surface _Creation_Surface_from_planar_curves.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceSidebarSurfaceCreationSurfaceFromPlanarCurvesSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Sidebar_Surface _Creation_Surface_from_planar_curve" +
                    "s.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Loft.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        public static string SurfaceSidebarSurfaceCreationLoftSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Loft.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Patch.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceSidebarSurfaceCreationPatchSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Patch.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Revolve.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceSidebarSurfaceCreationRevolveSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Revolve.svg";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Surface_from_2_3_or_4_edge_curves.svg.
        /// </summary>
        /// <returns>A string corresponding to the stored entry.</returns>
        [global::System.ObsoleteAttribute("Resource obsolete, deleted or renamed")]
        public static string SurfaceSidebarSurfaceCreationSurfaceFrom23Or4EdgeCurvesSvg {
            get {
                return "Rhino.UI.Resources.svg.Surface_Sidebar_Surface_Creation_Surface_from_2_3_or_4_edge_" +
                    "curves.svg";
            }
        }
    }
}
