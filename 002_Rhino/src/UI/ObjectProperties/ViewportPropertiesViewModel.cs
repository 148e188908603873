/*
 * Keeps a two-way link between a properties panel and the active viewport of one Rhino document.
 * UpdatePage resolves the document from its runtime serial number. UpdateUiControlProperties then
 * copies the viewport's projection, display mode, size, camera, lens, rotation and wallpaper into
 * backing fields while Setup is true, recording each changed property name, and PerformUpdates
 * raises change notifications for those names. In the other direction, a bound setter that changes
 * a value marks one dirty flag, and ModifyProperties hands the host a callback that posts
 * SetViewPropertyChanges to the UI thread. That method writes each flagged group to the active
 * viewport in a fixed order, redraws the views and clears the flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;

namespace Rhino.UI.ObjectProperties
{
    /// <summary>
    /// Both directions work through Document.Views.ActiveView, so the viewport that is read or
    /// changed is whichever view is active when each call runs, not a stored viewport.
    /// </summary>
    class ViewportPropertiesViewModel : ViewModel
    {
        /// <summary>
        /// Runtime serial of the document the fields were last read from. UpdatePage compares
        /// against it and looks the document up again only when a different serial arrives;
        /// starting at 0, the first call with any other serial performs the lookup.
        /// </summary>
        public uint DocumentSerialNumber { get; set; }
        /// <summary>
        /// Receives the apply callback in ModifyProperties; when it is null, edits still change the
        /// fields and flags but nothing is scheduled to write them to the viewport.
        /// </summary>
        readonly ObjectPropertiesPageHost m_host;

        /// <summary>
        /// Null when no document was found for the serial; each method here that reads or writes
        /// the viewport checks it first and returns early.
        /// </summary>
        public RhinoDoc Document { get; set; }

        /// <summary>
        /// Local display mode names in the order GetDisplayModes returns them;
        /// SelectedDisplayModeIndex indexes into this list, and SetViewPropertyChanges maps the
        /// chosen name back to a mode.
        /// </summary>
        private List<string> m_display_mode_descriptions = new List<string>();
        private List<string> m_projection_descriptions = new List<string>();
        private string m_title = String.Empty;
        private int m_selected_display_mode_index = 0;
        /// <summary>
        /// Index into ProjectionDescriptions: 0 parallel, 1 perspective, 2 parallel reflected, 3
        /// two point perspective. The switch in SetViewPropertyChanges and the detection in
        /// UpdateUiControlProperties both rely on this order.
        /// </summary>
        private int m_selected_projection_index;
        private int m_width;
        private int m_height;

        /// <summary>
        /// One flag per group of viewport settings. Setters raise them only outside Setup,
        /// SetViewPropertyChanges applies each raised group, and ResetFlags clears all ten, so
        /// several edits made before a queued apply runs are written together.
        /// </summary>
        private bool m_rotation_dirty;
        private bool m_locked_dirty;
        private bool m_display_mode_dirty;
        private bool m_lens_dirty;
        private bool m_projection_dirty;
        private bool m_wallpaper_dirty;
        private bool m_camera_location_dirty;
        private bool m_camera_target_dirty;
        private bool m_dim_dirty;
        private bool m_title_dirty;

        /// <summary>
        /// Names of properties whose backing fields UpdateProperty changed; being a set, a name
        /// changed twice before PerformUpdates is notified once.
        /// </summary>
        HashSet<string> updatedProperties = new HashSet<string>();

        private double m_lens_length;
        /// <summary>
        /// Mirrors whether the active viewport is a perspective projection, set by
        /// IsLensLengthEnabled; it has no dirty flag, so changing it never touches the viewport.
        /// </summary>
        private bool m_lens_length_enabled;

        private double m_x_location;
        private double m_y_location;
        private double m_z_location;
        /// <summary>
        /// The setter marks nothing dirty, and each refresh recomputes the value from camera
        /// location and target.
        /// </summary>
        private double m_distance_to_target;
        private double m_x_target;
        private double m_y_target;
        private double m_z_target;
        private string m_wallpaper_filename;

        private bool m_show_wallpaper;
        private bool m_gray_wallpaper;
        private double m_rotation;
        private bool m_locked;

        //constructor - needs host
        public ViewportPropertiesViewModel(ObjectPropertiesPageHost host)
        {
            m_host = host;
            // Fills both drop-down lists before any refresh, since UpdateUiControlProperties looks
            // up the viewport's display mode by its index in DisplayModeDescriptions.
            SetupDropDownLists();
        }

        #region Properties
        public string Title
        {
            get { return m_title; }
            set
            {
                if (SetProperty(value, ref m_title))
                {
                    // The title flag is set inline rather than through a helper; ModifyProperties
                    // repeats the Setup check before scheduling anything.
                    if (!Setup) m_title_dirty = true;
                    ModifyProperties();
                }
            }
        }

        public int Width
        {
            get { return m_width; }
            set
            {
                if (SetProperty(value, ref m_width))
                {
                    // Width and Height share one flag, so changing either rewrites the whole
                    // viewport size from both fields.
                    SetViewSizeDirty();
                }
            }
        }

        public int Height
        {
            get { return m_height; }
            set
            {
                if (SetProperty(value, ref m_height))
                {
                    SetViewSizeDirty();
                }
            }
        }

        public List<string> ProjectionDescriptions
        {
            get => m_projection_descriptions;
            set
            {
                // A list with the same entries in the same order is ignored, so rebuilding the
                // descriptions neither replaces the bound list nor notifies; a null value is
                // passed on to SetProperty.
                if (value != null && value.SequenceEqual(m_projection_descriptions)) { return; }
                SetProperty(value, ref m_projection_descriptions);
            }
        }

        public int SelectedProjectionIndex
        {
            get { return m_selected_projection_index; }
            set
            {
                if (SetProperty(value, ref m_selected_projection_index))
                {
                    SetProjectionDirty();
                }
            }
        }

        public List<string> DisplayModeDescriptions
        {
            get => m_display_mode_descriptions;
            set
            {
                // Same content check as ProjectionDescriptions, so an equal list of mode names
                // leaves the current list in place.
                if (value != null && value.SequenceEqual(m_display_mode_descriptions)) { return; }
                SetProperty(value, ref m_display_mode_descriptions);
            }
        }

        public int SelectedDisplayModeIndex
        {
            get { return m_selected_display_mode_index; }
            set
            {
                if (SetProperty(value, ref m_selected_display_mode_index))
                {
                    SetDisplayModeDirty();
                }
            }
        }

        public bool Locked
        {
            get { return m_locked; }
            set
            {
                if (SetProperty(value, ref m_locked))
                {
                    SetLockedDirty();
                }
            }
        }

        public double LensLength
        {
            get { return m_lens_length; }
            set
            {
                if (SetProperty(value, ref m_lens_length))
                {
                    SetLensDirty();
                }
            }
        }

        public bool LensLengthEnabled
        {
            get => m_lens_length_enabled;
            set
            {
                SetProperty(value, ref m_lens_length_enabled);
            }
        }

        public double Rotation
        {
            get { return m_rotation; }
            set
            {
                if (SetProperty(value, ref m_rotation))
                {
                    SetRotationDirty();
                }
            }
        }

        public double XLocation
        {
            get { return m_x_location; }
            set
            {
                if (SetProperty(value, ref m_x_location))
                {
                    SetLocationDirty();
                }
            }
        }

        public double YLocation
        {
            get { return m_y_location; }
            set
            {
                if (SetProperty(value, ref m_y_location))
                {
                    SetLocationDirty();
                }
            }
        }

        public double ZLocation
        {
            get { return m_z_location; }
            set
            {
                if (SetProperty(value, ref m_z_location))
                {
                    SetLocationDirty();
                }
            }
        }

        public double DistanceToTarget
        {
            get { return m_distance_to_target; }
            set
            {
                SetProperty(value, ref m_distance_to_target);
            }
        }

        public void CameraLocationPlaceClick()
        {
            if (Document is null) return; 
            // Uses the live viewport for the default point and the projection test, but the view
            // model's target fields as the look-at point for perspective views, so those fields
            // must be current from the last refresh.
            var view = Document.Views.ActiveView.ActiveViewport;
            var point_getter = new GetPoint();

            point_getter.SetCommandPrompt(Localization.LocalizeString("New camera location", 2444));
            point_getter.SetDefaultPoint(view.CameraLocation);
            // With AcceptNothing, pressing Enter ends the pick with a non-point result, which
            // takes the early return below just as a cancel does.
            point_getter.AcceptNothing(true);
            point_getter.Get();
            if (point_getter.Result() != GetResult.Point)
                return;

            var pt = point_getter.Point();
            // Parallel views move only the camera location, with the true flag letting the target
            // move along; perspective views set target and location together so the camera keeps
            // aiming at the stored target.
            if (view.IsParallelProjection)
                view.SetCameraLocation(pt, true );
            else
                view.SetCameraLocations(new Point3d(XTarget, YTarget, ZTarget), pt);

            // Only redraws; the location fields pick up the new camera on the next UpdatePage.
            Document.Views.Redraw();
        }

        public double XTarget
        {
            get { return m_x_target; }
            set
            {
                if (SetProperty(value, ref m_x_target))
                {
                    SetTargetDirty();
                }
            }
        }

        public double YTarget
        {
            get { return m_y_target; }
            set
            {
                if (SetProperty(value, ref m_y_target))
                {
                    SetTargetDirty();
                }
            }
        }

        public double ZTarget
        {
            get { return m_z_target; }
            set
            {
                if (SetProperty(value, ref m_z_target))
                {
                    SetTargetDirty();
                }
            }
        }

        /// <summary>
        /// Built from the field values, not from the viewport, so they include edits not yet
        /// applied.
        /// </summary>
        public Point3d Target => new Point3d(XTarget, YTarget, ZTarget);
        public Point3d Location => new Point3d(XLocation, YLocation, ZLocation);

        public void TargetLocationPlaceClick()
        {

            if (Document is null) return;
            // Mirror of CameraLocationPlaceClick: the picked point becomes the target, and for
            // perspective views the stored Location fields supply the camera position.
            var view = Document.Views.ActiveView.ActiveViewport;
            var point_getter = new GetPoint();

            point_getter.SetCommandPrompt(Localization.LocalizeString("New target location", 2445));
            point_getter.SetDefaultPoint(view.CameraTarget);
            point_getter.AcceptNothing(true);
            point_getter.Get();
            if (point_getter.Result() != GetResult.Point)
                return;

            var pt = point_getter.Point();
            if (view.IsParallelProjection)
                view.SetCameraTarget(pt, true);
            else
                view.SetCameraLocations(pt, Location);

            Document.Views.Redraw();
        }

        public string WallpaperFilename
        {
            get { return m_wallpaper_filename; }
            set
            {
                if (SetProperty(value, ref m_wallpaper_filename))
                {
                    SetWallpaperDirty();
                }
            }
        }

        public void WallpaperFilenameButtonClick()
        {
            try
            {
                var openFileDialog = new Eto.Forms.OpenFileDialog();

                openFileDialog.MultiSelect = false;
                openFileDialog.Title = Localization.LocalizeString("Open Image", 2447);
                openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("JPEG", 2448), ".jpg", ".jpeg"));
                openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("PNG", 2449), ".png"));
                openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("PCX", 2450), ".pcx"));
                openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Targa", 2451), ".tga"));
                openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("TIFF", 2452), ".tif", ".tiff"));
                openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Windows Bitmap", 2453), ".bmp"));
                var dialog = openFileDialog;
                
                // On Windows a final catch-all filter is added and preselected so every file is
                // listed at first.
                if (HostUtils.RunningOnWindows)
                {
                    dialog.Filters.Add(new FileFilter(Localization.LocalizeString("Supported Files", 2454), ".*"));
                    dialog.CurrentFilter = dialog.Filters[dialog.Filters.Count - 1]; // show all files
                }
                if (dialog.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok)
                    return;
                // Goes through the setter, so a different path flags the wallpaper and schedules
                // an apply; picking the same file changes nothing.
                WallpaperFilename = dialog.FileName;
            }
            catch (Exception ex)
            {
                // A failure while building or showing the dialog is only reported on the command
                // line, and the filename keeps its previous value.
                RhinoApp.WriteLine(ex.Message);
            }
        }

        public bool ShowWallpaper
        {
            get { return m_show_wallpaper; }
            set
            {
                if (SetProperty(value, ref m_show_wallpaper))
                {
                    SetWallpaperDirty();
                }
            }
        }

        public bool GrayWallpaper
        {
            get { return m_gray_wallpaper; }
            set
            {
                if (SetProperty(value, ref m_gray_wallpaper))
                {
                    SetWallpaperDirty();
                }
            }
        }
        #endregion
        /// <summary>
        /// Refresh entry point: looks the document up again if the serial differs, then re-reads
        /// lens enablement and the viewport values. The changes are only recorded; PerformUpdates
        /// must run afterwards for bound controls to see them.
        /// </summary>
        public void UpdatePage(uint serial)
        {
            // If the document has changed, look it up again.
            if (serial != DocumentSerialNumber)
            {
                DocumentSerialNumber = serial;
                // Yields null when no document has that serial, which makes the refresh below
                // return without touching the fields.
                Document = RhinoDoc.FromRuntimeSerialNumber(serial);
            }
            IsLensLengthEnabled();
            UpdateUiControlProperties();
        }
        //This is the setup for the dropdown lists.
        public void SetupDropDownLists()
        {
            GetDisplayModeDescriptions();
            GetViewProjectionDescriptions();
        }

        //This checks to make sure that the lens length property should be enabled for editing.
        private void IsLensLengthEnabled()
        {
            // The null-conditional chain produces a nullable bool, and the pattern matches only
            // when every link exists, so with no document or view the previous enabled state is
            // kept.
            if (Document?.Views?.ActiveView?.ActiveViewport?.IsPerspectiveProjection is bool enabled)
                LensLengthEnabled = enabled;
        }

        /// <summary>
        /// Schedules rather than applies: the callback posts SetViewPropertyChanges with
        /// InvokeAsync, so the viewport changes after the current setter returns. A later queued
        /// call finds the flags already cleared by an earlier one and only redraws.
        /// </summary>
        private void ModifyProperties()
        {
            //If the setup is Enabled then we don't want this triggered, so we'll return out
            if (Setup) return;

            //If the Enable is turned off, then we want to execute the code.
            m_host?.ModifyPage(_ => Eto.Forms.Application.Instance.InvokeAsync(SetViewPropertyChanges));
        }

            /// <summary>
            /// Applies only the flagged groups to the active viewport, in this order: display mode,
            /// lock, lens, size, title, projection, camera location, rotation, target, wallpaper.
            /// Rotation therefore sees the camera after a location move but before a target move.
            /// </summary>
            private void SetViewPropertyChanges()
            {
            if (Document is null) return;
            var view = Document.Views.ActiveView.ActiveViewport;

            //Code that executes whenever a property is changed. This serves as the main function where most changes are executed
            //into the view.

            //Change the display mode.
            if (m_display_mode_dirty)
            {
                var displayModeLocalName = DisplayModeDescriptions[SelectedDisplayModeIndex];
                // The selected local name is matched against the installed modes to get the
                // English name, which FindByName turns back into a mode description.
                var dispMode = DisplayModeDescription.GetDisplayModes().FirstOrDefault(c => c.LocalName == displayModeLocalName)?.EnglishName; //Should be a constant value or from the list above
                if (string.IsNullOrEmpty(dispMode))
                    return;
                var index = DisplayModeDescription.FindByName(dispMode);
                if (index is null)
                    return;
                view.DisplayMode = index;
            }

            //Lock the Viewport.
            if (m_locked_dirty)
            {
                view.LockedProjection = Locked;
            }
            //Change the Lens length.
            if (m_lens_dirty)
            {
                // The lens length is written only for perspective views; in other projections the
                // flag is cleared with the value unused.
                if (view.IsPerspectiveProjection)
                    view.Camera35mmLensLength = LensLength;
            }
            //Change the Size of the viewport
            if (m_dim_dirty)
            {
                view.Size = new System.Drawing.Size(Width, Height);
            }
            //Check to see if the view title has changed.
            if (m_title_dirty)
            {
                SetViewTitleWithSanitationCheck();
            }

            //Changes the Projection.
            if (m_projection_dirty)
            {
                // Builds the new projection on a ViewInfo made from the viewport and commits it in
                // a single SetViewProjection call.
                using var viewinfo = new ViewInfo(view);
                // Resets the view scale first so that a -1 Z scale left by parallel reflected does
                // not carry into the other projections.
                viewinfo.Viewport.SetViewScale(1.0, 1.0, 1.0);
                switch (SelectedProjectionIndex)
                {
                    //Parallel mode
                    case 0:
                        // A parallel reflected view also reports parallel, so choosing 0 from
                        // index 2 skips the conversion and relies on the scale reset above to drop
                        // the reflection.
                        if (!view.IsParallelProjection)
                            viewinfo.Viewport.ChangeToParallelProjection(true);
                        break;
                    //Perspective Mode
                    case 1:
                        // Perspective keeps the current target distance and reuses the viewport's
                        // last lens length.
                        var distance = viewinfo.Viewport.TargetDistance(true);
                        var lens = view.LastLensLength();
                        viewinfo.Viewport.ChangeToPerspectiveProjection(distance, true, lens);
                        break;
                    //Parallel Reflected
                    case 2:
                        //for whatever reason, this Z scale must not be 0 for ChangeToParallelReflectedProjection
                        viewinfo.Viewport.SetViewScale(1.0, 1.0, -1.0);
                        // The -1 Z scale set just above is also what UpdateUiControlProperties
                        // tests when it reports index 2.
                        viewinfo.Viewport.ChangeToParallelReflectedProjection();
                        break;
                    case 3:
                        {
                            var distance_ = viewinfo.Viewport.TargetDistance(true);
                            var lens_ = ApplicationSettings.ViewSettings.TwoPointPerspectiveLensLength;//these settings do not match the default ViewInfo
                            // Two point perspective takes its lens from the application view
                            // settings and passes a zero up vector.
                            viewinfo.Viewport.ChangeToTwoPointPerspectiveProjection(distance_, Vector3d.Zero, lens_);
                        }
                        break;

                }

                //save this viewport and camera target
                var originalTarget = viewinfo.Viewport.TargetPoint;
                //and because the target point is an elusive point, we also want to check the target distance if we are having issues
                var originalDistance = viewinfo.Viewport.TargetDistance(false);
                // The target point and distance are read before the commit; the saved target is
                // written back natively only when it is valid and its distance is positive, so a
                // distance of 0 leaves whatever target the commit produced.
                view.SetViewProjection(viewinfo.Viewport, false);

                if (originalTarget.IsValid && originalDistance > 0)
                {
                    UnsafeNativeMethods.CRhinoViewport_SetTargetPoint(view.NonConstPointer(), originalTarget);
                }
            }
            //Move the Camera Location.
            if (m_camera_location_dirty)
            {
                // Same rule as CameraLocationPlaceClick, but with both points taken from the
                // fields.
                if (view.IsParallelProjection)
                    view.SetCameraLocation(Location, true);
                else
                    view.SetCameraLocations(Target, Location);
            }

            //Change the rotation of the camera.
            if (m_rotation_dirty)
            {
                // The UI holds rotation in degrees: 90 becomes about 1.5708 radians, and the up
                // vector is derived from it around the current camera direction.
                var rotationInRadians = RhinoMath.ToRadians(Rotation);
                var cameraUp = ViewportInfo.CalculateCameraUpDirection(view.CameraLocation, view.CameraDirection, rotationInRadians);
                view.CameraUp = cameraUp;
            }

            //Move the Camera Target.
            if (m_camera_target_dirty)
            {
                if (view.IsParallelProjection)
                    view.SetCameraTarget(Target, true);
                else
                    view.SetCameraLocations(Target, Location);
            }

            //Add a wallpaper to the background of the view.
            if (m_wallpaper_dirty)
            {
                // Filename, grayscale and visibility are written together, whichever of the three
                // was changed.
                view.SetWallpaper(WallpaperFilename, GrayWallpaper, ShowWallpaper);
            }
          

            Document.Views.Redraw();
            // Flags are cleared only after every group and the redraw, so an edit flagged while
            // this runs on the UI thread cannot be lost midway.
            ResetFlags();
            view.Dispose();
        }

        /// <summary>
        /// Writes Title to the active viewport's name; an empty title is first replaced by the
        /// current name, so the name cannot be cleared from here.
        /// </summary>
        private void SetViewTitleWithSanitationCheck()
        {
            if (Document is null) return;
            //This special case has been added to address an issue when a user sets the viewport title to an empty
            //string. If this is done the user will lose the viewport name (eg: Top, Perspective) associated with
            //the viewport. Setting the Title to the current viewport name effectively circumvents this problem.
            if (Title == string.Empty)
                Title = Document.Views.ActiveView.ActiveViewport.Name;

            Document.Views.ActiveView.ActiveViewport.Name = Title;
        }

        //If this is true, we are in the middle of a setup process. If the setup is false, we are not in the middle of setup. Do
        //stuff. (If a process is running that does not require the stuff in the if statements to execute.)
        private bool Setup { get; set; }

        //Sets the display mode values into the UI.
        private void GetDisplayModeDescriptions()
        {
            // Takes local names in GetDisplayModes order; SetViewPropertyChanges and
            // UpdateUiControlProperties both rely on this same order when mapping indexes to
            // modes.
            DisplayModeDescriptions = DisplayModeDescription.GetDisplayModes().Select(c => c.LocalName).ToList();
        }

        //It ensures that the current settings for a viewport, a camera, wallpaper, that sort of thing
        //are updated whenever the UI is visible.
        private void UpdateUiControlProperties()
        {
            if (Document is null) return;
            var view = Document.Views?.ActiveView;
            if (view is null) return;
            // Setup stays raised for the whole refresh. Fields are written directly through
            // UpdateProperty, so reading values back neither marks groups dirty nor schedules an
            // apply.
            Setup = true;
            // During a dynamic view change only the camera location, target and distance are
            // refreshed, so those fields follow the motion while the rest keep their values.
            var inDynamicViewChange = view.InDynamicViewChange;

            var viewport = view.ActiveViewport;
            //Do not update the projection/display mode etc if we are in screen space rotate in perspective view or zoom 
            if (!inDynamicViewChange)
            {
                //Updates the projection.
                var projectionindex = m_selected_projection_index;
                // An unmatched projection keeps the current index. Parallel views are split by the
                // last view scale component: -1 gives |(-1)+1| = 0 < 0.0001, so index 2, while 1
                // gives 2, so index 0.
                if (viewport.IsParallelProjection)
                {
                    projectionindex = Math.Abs(viewport.GetViewScale().LastOrDefault() + 1) < 0.0001 ? 2 : 0;
                }
                else if (viewport.IsTwoPointPerspectiveProjection)
                {
                    // Two point perspective is tested before plain perspective, so a viewport
                    // matching both reports 3.
                    projectionindex = 3;
                }
              else if (viewport.IsPerspectiveProjection)
                {
                    projectionindex = 1;
                }

                UpdateProperty(ref m_selected_projection_index, projectionindex, nameof(SelectedProjectionIndex));

                //Updates the display mode.
                var displaymode = DisplayModeDescriptions.IndexOf(viewport.DisplayMode?.LocalName);
                // IndexOf gives -1 for a missing or null name, and ElementAtOrDefault(-1) is null,
                // so an unknown mode keeps the previous selection.
                if (DisplayModeDescriptions.ElementAtOrDefault(displaymode) != null)
                    UpdateProperty(ref m_selected_display_mode_index, displaymode, nameof(SelectedDisplayModeIndex));
                //Updates the title of the viewport.
                UpdateProperty(ref m_title, viewport.Name, nameof(Title));
                UpdateProperty(ref m_width, viewport.Size.Width, nameof(Width));
                UpdateProperty(ref m_height, viewport.Size.Height, nameof(Height));

                // The lens is read in every projection even though it is applied only for
                // perspective.
                UpdateProperty(ref m_lens_length, viewport.Camera35mmLensLength, nameof(LensLength));
                UpdateProperty(ref m_locked, viewport.LockedProjection, nameof(Locked));
                //Updates the Rotation.
                UpdateProperty(ref m_rotation, RhinoMath.ToDegrees(ViewportInfo.CalculateCameraRotationAngle(viewport.CameraDirection, viewport.CameraUp)), nameof(Rotation));

                //Updates the wallpaper settings.
                UpdateProperty(ref m_wallpaper_filename, viewport.WallpaperFilename, nameof(WallpaperFilename));
                UpdateProperty(ref m_gray_wallpaper, viewport.WallpaperGrayscale, nameof(GrayWallpaper));
                UpdateProperty(ref m_show_wallpaper, viewport.WallpaperVisible, nameof(ShowWallpaper));
            }
            //Updates the Positions.
            Rhino.Geometry.Point3d pt = viewport.CameraLocation;
            // Camera values are refreshed even during dynamic changes. The distance is the
            // straight-line distance, so a camera at (0,0,10) and a target at (0,0,0) give 10.
            Rhino.Geometry.Point3d trg = viewport.CameraTarget;
            {
                UpdateProperty(ref m_x_location, pt.X, nameof(XLocation));
                UpdateProperty(ref m_y_location, pt.Y, nameof(YLocation));
                UpdateProperty(ref m_z_location, pt.Z, nameof(ZLocation));
                UpdateProperty(ref m_distance_to_target, pt.DistanceTo(trg), nameof(DistanceToTarget));

                UpdateProperty(ref m_x_target, trg.X, nameof(XTarget));
                UpdateProperty(ref m_y_target, trg.Y, nameof(YTarget));
                UpdateProperty(ref m_z_target, trg.Z, nameof(ZTarget));
            }

            Setup = false;

        }

        /// <summary>
        /// Writes the backing field without the property setter, so no dirty flag and no
        /// notification; the change is only recorded by name. Comparison uses object Equals, so
        /// doubles must match exactly to count as unchanged.
        /// </summary>
        private void UpdateProperty<T>(ref T variable, T newValue, string propertyName)
        {
            if (!Equals(variable, newValue))
            {
                variable = newValue;
                updatedProperties.Add(propertyName);
            }
        }

        /// <summary>
        /// Raises one change notification per recorded name, then clears the set; until this runs,
        /// values read by UpdatePage sit in the fields unseen by bindings.
        /// </summary>
        public void PerformUpdates()
        {
            foreach (var prop in updatedProperties)
            {
                RaisePropertyChanged(prop);
            }
            updatedProperties.Clear();
        }

        //This just sets up the cameraProjection list.
        void GetViewProjectionDescriptions()
        {
            // The order of these four entries defines the projection indexes used throughout this
            // class.
            var list = new List<string>
                {
                 Localization.LocalizeString("Parallel", 2433),
                 Localization.LocalizeString("Perspective", 2434),
                 Localization.LocalizeString("Parallel Reflected", 2435),
                 Localization.LocalizeString("Two Point Perspective", 2436)
                };
            ProjectionDescriptions = list;
        }

        #region Modifiers
        //A set of flags to trigger changes in the viewport.
        void SetProjectionDirty()
        {
            // During a refresh the setters mark nothing; otherwise the flag is raised and an apply
            // is scheduled. The helpers below follow the same pattern.
            if (Setup) return;
            m_projection_dirty = true;
            ModifyProperties();
        }

        void SetLensDirty()
        {
            if (Setup) return;
            m_lens_dirty = true;
            ModifyProperties();
        }

        void SetWallpaperDirty()
        {
            if (Setup) return;
            m_wallpaper_dirty = true;
            ModifyProperties();
        }

        void SetViewSizeDirty()
        {
            if (Setup) return;
            m_dim_dirty = true;
            ModifyProperties();
        }

        void SetRotationDirty()
        {
            if (Setup) return;
            m_rotation_dirty = true;
            ModifyProperties();
        }

        void SetLocationDirty()
        {
            if (Setup) return;
            m_camera_location_dirty = true;
            ModifyProperties();
        }

        void SetTargetDirty()
        {
            if (Setup) return;
            m_camera_target_dirty = true;
            ModifyProperties();
        }

        void SetDisplayModeDirty()
        {
            if (Setup) return;
            m_display_mode_dirty = true;
            ModifyProperties();
        }

        void SetLockedDirty()
        {
            if (Setup) return;
            m_locked_dirty = true;
            ModifyProperties();
        }

        //Resets the viewport values flags that were changed.
        void ResetFlags()
        {
            // Clears every flag, including the title flag that the Title setter sets inline.
            m_dim_dirty = false;
            m_camera_location_dirty = false;
            m_camera_target_dirty = false;
            m_wallpaper_dirty = false;
            m_projection_dirty = false;
            m_lens_dirty = false;
            m_display_mode_dirty = false;
            m_locked_dirty = false;
            m_rotation_dirty = false;
            m_title_dirty = false;
        }
        #endregion
    }
}
