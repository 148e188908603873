/*
 * Backs the object-properties page for a layout detail. It reads the detail viewport's projection,
 * scale, lock, display mode, lens and camera into fields, exposes them as bindable properties, and
 * writes edits back to the document. OnUpdatePage and UpdateSelection record which document and
 * detail to use, then call UpdateCore to refresh the fields and raise notifications while m_setup
 * is set. Property setters call the Commit methods. These run through RunModify, which resolves
 * the live document, viewport and detail object before applying the change. Scale-to-fit is split
 * across an idle callback, so the new ratio is read only after the zoom has been committed and
 * redrawn.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI.DialogPanels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Reaches its detail in one of two ways: through the Host page when one was supplied, otherwise
  /// through the stored document serial number and detail id.
  /// </summary>
  internal class DetailViewViewModel : ViewModel
  {
    /// <summary>
    /// May be null; RunModify and ResolveDoc then fall back to m_doc_sn and m_detail_id.
    /// </summary>
    public ObjectPropertiesPageHost Host { get; }
    public DetailViewViewModel(ObjectPropertiesPageHost host)
    {
      this.Host = host;
    }
    /// <summary>
    /// Values act as keys into m_view_projections for their display text; Unset shows as an empty
    /// string and is left out of ViewProjections.
    /// </summary>
    public enum ViewProjection : int
    {
      Unset = 0,
      Parallel = 1,
      Perspective = 2,
      TwoPointPerspective = 3,
      ParallelReflected = 4
    }
    /// <summary>
    /// Null arguments are ignored. A null Viewport stores Guid.Empty as the id, and UpdateCore
    /// still reads the document units before returning.
    /// </summary>
    public void OnUpdatePage(ObjectPropertiesPageEventArgs e)
    {
      if (e == null)
        return;
      m_doc_sn = e.DocRuntimeSerialNumber;
      m_detail_id = e.Viewport?.Id ?? Guid.Empty;
      UpdateCore(e.Document, e.Viewport);
    }
    /// <summary>
    /// Prefers the active viewport of the detail's parent page when that is a RhinoView, else the
    /// detail's own viewport. The serial and id are stored only after every lookup succeeds, so a
    /// failed lookup keeps the previous target.
    /// </summary>
    public void UpdateSelection(uint docSerial, DetailViewObject detail)
    {
      if (detail is null)
        return;
      var doc = RhinoDoc.FromRuntimeSerialNumber(docSerial);
      if (doc is null)
        return;
      var rhino_vp = (detail.ParentPageView as RhinoView)?.ActiveViewport ?? detail.Viewport;
      if (rhino_vp is null)
        return;
      m_doc_sn = docSerial;
      m_detail_id = detail.Id;
      UpdateCore(doc, rhino_vp);
    }
    void UpdateCore(RhinoDoc doc, RhinoViewport rhino_vp)
    {
      UnitsDistanceDisplayAndPrecisionFromDoc(doc);
      if (rhino_vp is null)
        return;

      // While true, the SelectedDisplayModeIndex and SelectedStandardScaleIndex setters store
      // values without committing them. Both exits below reset it.
      m_setup = true;

      DisplayModeDescriptions = DisplayModeDescription.GetDisplayModes().Select(c => c.LocalName).ToList();
      // IndexOf gives -1 for an unknown mode, and ElementAtOrDefault(-1) returns null, so only a
      // valid index is applied.
      var index = m_display_mode_descriptions.IndexOf(rhino_vp?.DisplayMode?.LocalName);
      if (m_display_mode_descriptions.ElementAtOrDefault(index) != null)
        SelectedDisplayModeIndex = index;

      // Viewports that are not detail viewports refresh only the display-mode list and selection;
      // every other field keeps its previous value.
      if (ViewportType.DetailViewport != rhino_vp.ViewportType)
      {
        m_setup = false;
        return;
      }

      SetProperty(rhino_vp?.Name, ref m_title, nameof(UpdateCore));
      if (rhino_vp.IsParallelProjection)
      {
        double[] scale = rhino_vp.GetViewScale();
        // A parallel view whose z view scale is -1 (within 0.0001) is taken as reflected. For
        // example, {1,1,-1} gives ParallelReflected and {1,1,1} gives Parallel.
        if (Math.Abs(scale[2] + 1.0) < 0.0001)
          SetProperty(ViewProjection.ParallelReflected, ref m_projection, nameof(UpdateCore));
        else
          SetProperty(ViewProjection.Parallel, ref m_projection, nameof(UpdateCore));
      }
      else if (rhino_vp.IsPerspectiveProjection && !rhino_vp.IsTwoPointPerspectiveProjection)
      {
        // Two-point viewports are excluded here so they reach the next branch even if they also
        // report perspective.
        SetProperty(ViewProjection.Perspective, ref m_projection, nameof(UpdateCore));
      }
      else if (rhino_vp.IsTwoPointPerspectiveProjection)
      {
        SetProperty(ViewProjection.TwoPointPerspective, ref m_projection, nameof(UpdateCore));
      }
      else
      {
        SetProperty(ViewProjection.Unset, ref m_projection, nameof(UpdateCore));
      }

      // Scale and lock come from the document object with the viewport's id. If no such detail
      // object exists, the scale index, lengths and lock keep their earlier values.
      var dtlobj = doc.Objects.FindId(rhino_vp.Id) as DetailViewObject;
      if (dtlobj != null)
      {
        DetailView? detailGeometry = dtlobj.Geometry as DetailView;
        double scale = detailGeometry?.PageToModelRatio ?? 1.0;

        // Index 0 means no standard scale matched; index 1 is the scaled-to-fit entry, chosen only
        // when the detail is marked as fitted at this value.
        m_selected_standard_scale_index = 0;
        if (scale > 0.0)
        {
          var modelToLayoutUnits = 1.0 / scale;
          m_selected_standard_scale_index = StandardScales.IndexFromValue(modelToLayoutUnits, StandardScales.PreferArchitectural(doc));
          if (m_selected_standard_scale_index == 0 && StandardScales.IsScaledToFit(dtlobj, modelToLayoutUnits))
            m_selected_standard_scale_index = 1;

          _layoutLengthInLayoutUnits = 1.0;
          // Converts the ratio into a model length per one page unit. With unit factor k and ratio
          // r, the model length is k / r; for example, r = 0.01 and k = 1 give 100.
          scale /= LengthUnit.Scale(doc.PageUnits, doc.ModelUnits);
          _modelLengthInModelUnits = 1.0 / scale;
        }
        var lock_value = dtlobj.DetailGeometry.IsProjectionLocked;
        SetProperty(lock_value, ref m_bLocked, nameof(UpdateCore));
      }

      // Parallel projections keep a default of 50, because LensLength is disabled and ignored for
      // them.
      m_lens_length = 50.0;
      if (m_projection != ViewProjection.Parallel && m_projection != ViewProjection.ParallelReflected)
      {
        m_lens_length = rhino_vp.Camera35mmLensLength;
      }

      // Rotation is derived from the camera direction and up vector and stored in degrees;
      // ViewRotation reports its negation.
      var rot = ViewportInfo.CalculateCameraRotationAngle(rhino_vp.CameraDirection, rhino_vp.CameraUp);
      rot = RhinoMath.ToDegrees(rot);
      m_camera_rotation = rot;

      // These copies are the baseline that CommitCameraChanges compares against the viewport when
      // deciding what changed.
      m_camera_location = new Point3d(rhino_vp.CameraLocation);
      m_target_location = new Point3d(rhino_vp.CameraTarget);

      // Notifications are raised after every field is set and before m_setup is cleared, so a
      // binding that writes an index back does not commit it.
      RaisePropertyChanged(nameof(Title));
      RaisePropertyChanged(nameof(Projection));
      RaisePropertyChanged(nameof(DisplayModeDescriptions));
      RaisePropertyChanged(nameof(SelectedDisplayModeIndex));
      RaisePropertyChanged(nameof(ViewControlsEnabled));
      RaisePropertyChanged(nameof(ScaleControlsEnabled));
      RaisePropertyChanged(nameof(LensLengthEnabled));

      RaisePropertyChanged(nameof(Locked));
      RaisePropertyChanged(nameof(LayoutLengthInLayoutUnits));
      RaisePropertyChanged(nameof(ModelLengthInModelUnits));
      RaisePropertyChanged(nameof(SelectedStandardScaleIndex));

      RaisePropertyChanged(nameof(ModelUnitsString));
      RaisePropertyChanged(nameof(LayoutUnitsString));

      RaisePropertyChanged(nameof(LensLength));
      RaisePropertyChanged(nameof(CamRotation));
      RaisePropertyChanged(nameof(CameraX));
      RaisePropertyChanged(nameof(CameraY));
      RaisePropertyChanged(nameof(CameraZ));
      RaisePropertyChanged(nameof(TargetX));
      RaisePropertyChanged(nameof(TargetY));
      RaisePropertyChanged(nameof(TargetZ));
      RaisePropertyChanged(nameof(ViewRotation));

      m_setup = false;
    }

    /// <summary>
    /// A null action, or any failed lookup, makes this a no-op. With a Host, the action runs inside
    /// Host.ModifyPage on that page's document and viewport. Without one, it uses the stored serial
    /// and id.
    /// </summary>
    void RunModify(Action<RhinoDoc, RhinoViewport, DetailViewObject>? action)
    {
      if (action == null)
        return;
      if (Host != null)
      {
        Host.ModifyPage(e => {
          var doc = e?.Document;
          if (doc is null) return;
          var rhino_vp = e.Viewport;
          if (rhino_vp is null) return;
          var dt = doc.Objects.FindId(rhino_vp.Id) as DetailViewObject;
          if (dt is null) return;
          action(doc, rhino_vp, dt);
        });
        return;
      }
      var rhDoc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      if (rhDoc is null)
        return;
      var rhObj = rhDoc.Objects.FindId(m_detail_id) as DetailViewObject;
      if (rhObj is null)
        return;
      var rhVp = rhObj.Viewport;
      if (rhVp is null)
        return;
      action(rhDoc, rhVp, rhObj);
      // On the hostless path, viewport edits made by the action are pushed to the detail object
      // here.
      rhObj.CommitViewportChanges();
    }
    /// <summary>
    /// Writes only when the bound Locked value differs from the geometry. The enable flags are
    /// re-raised because all three depend on m_bLocked.
    /// </summary>
    void CommitLockedChanges()
    {
      RunModify((doc, rhino_vp, dtlobj) => {
        var detailGeometry = dtlobj.Geometry as DetailView;

        if (detailGeometry is null)
          return;
        if (Locked != detailGeometry.IsProjectionLocked)
        {
          detailGeometry.IsProjectionLocked = Locked;
          var assembly = GetType().Assembly;
          ChangeDetailObjectInDocument(doc, dtlobj, Localization.LocalizeString("Object properties detail lock change", assembly, 304));
          RaisePropertyChanged(nameof(ViewControlsEnabled));
          RaisePropertyChanged(nameof(ScaleControlsEnabled));
          RaisePropertyChanged(nameof(LensLengthEnabled));
        }
      });
    }

    public void CommitScaleChanges()
    {
      // A user-driven call clears the pending fit marker and the detail's scaled-to-fit state, so
      // an idle read-back will not mark an explicit scale as fitted.
      if (!m_setup)
      {
        m_fit_detail_id = Guid.Empty;
        var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
        StandardScales.ClearScaledToFit(doc, doc?.Objects.FindId(m_detail_id) as DetailViewObject);
      }

      RunModify((doc, rhino_vp, dtlobj) => {
        var detailGeometry = dtlobj.Geometry as DetailView;

        if (detailGeometry == null)
          return;
        // Both lengths are converted to millimetres, so the ratio does not depend on the unit
        // systems. If both are already millimetres, layout 1 and model 100 give a ratio of 0.01.
        var l1 = LayoutLengthInLayoutUnits * LengthUnit.Scale(doc.PageUnits, LengthUnit.Millimeters);
        var l2 = ModelLengthInModelUnits * LengthUnit.Scale(doc.ModelUnits, LengthUnit.Millimeters);
        if (l2 > 0.0 && l1 > 0.0)
        {
          var scale = l1 / l2;
          var current_scale = detailGeometry.PageToModelRatio;
          // A ratio within 1e-6 of the current one is left alone, so no undo record or redraw is
          // produced.
          if (Math.Abs(current_scale - scale) > 1e-06)
          {
            // SetScale receives the raw lengths with their own units; the document is changed only
            // if it succeeds.
            if (detailGeometry.SetScale(ModelLengthInModelUnits, doc.ModelUnits, LayoutLengthInLayoutUnits, doc.PageUnits))
            {
              var assembly = GetType().Assembly;
              ChangeDetailObjectInDocument(doc, dtlobj, Localization.LocalizeString("Object properties detail scale change", assembly, 305));
              RaisePropertyChanged(nameof(ViewControlsEnabled));
              RaisePropertyChanged(nameof(ScaleControlsEnabled));
              RaisePropertyChanged(nameof(LensLengthEnabled));
            }
          }
        }

      });
      
    }

    /// <summary>
    /// The !(x &gt; 0) test also rejects NaN. The backing fields are written directly to skip each
    /// setter's own commit, then one CommitScaleChanges runs. For example, modelScale 100 with
    /// DocUnitScale 1 gives layout 1 and model 100.
    /// </summary>
    void ApplyStandardScale(double modelScale)
    {
      if (!(modelScale > 0.0)) return;
      _layoutLengthInLayoutUnits = 1.0;
      _modelLengthInModelUnits = modelScale * DocUnitScale;
      RaisePropertyChanged(nameof(LayoutLengthInLayoutUnits));
      RaisePropertyChanged(nameof(ModelLengthInModelUnits));
      CommitScaleChanges();
    }

    /// <summary>
    /// Zooms the detail viewport to extents and commits it. The resulting ratio is read on the next
    /// idle, not here.
    /// </summary>
    void ScaleToFit()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      var detail = doc?.Objects.FindId(m_detail_id) as DetailViewObject;
      if (detail is null) return;

      var zoomed = detail.Viewport?.ZoomExtents();
      if (!(zoomed ?? false)) return;
      detail.CommitViewportChanges();

      doc!.Views.Redraw();

      m_fit_detail_id = m_detail_id;
      // Removing before adding keeps a single subscription however often this runs.
      RhinoApp.Idle -= OnIdleReadBackScale;
      RhinoApp.Idle += OnIdleReadBackScale;
    }

    /// <summary>
    /// Runs once: it unsubscribes first. If the selected detail is still the one being fitted, it
    /// records the fit at 1 / ratio (for example, ratio 0.02 gives 50) and looks the object up
    /// again. Either way it then refreshes the fields through UpdateSelection.
    /// </summary>
    void OnIdleReadBackScale(object? sender, EventArgs e)
    {
      RhinoApp.Idle -= OnIdleReadBackScale;
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      var detail = doc?.Objects.FindId(m_detail_id) as DetailViewObject;
      if (detail is null) return;

      if (m_fit_detail_id == m_detail_id)
      {
        m_fit_detail_id = Guid.Empty;
        var pageToModelRatio = detail.DetailGeometry?.PageToModelRatio ?? 0.0;
        if (pageToModelRatio > 0.0)
        {
          StandardScales.SetScaledToFit(doc!, detail, 1.0 / pageToModelRatio);
          detail = doc?.Objects.FindId(m_detail_id) as DetailViewObject;
          if (detail is null) return;
        }
      }

      UpdateSelection(m_doc_sn, detail);
    }

    /// <summary>
    /// Each case returns early when the viewport already has the requested projection, so no undo
    /// record is made. Perspective and two-point switches use a 50 mm lens.
    /// </summary>
    void CommitProjectionChanges()
    {
      RunModify((doc, rhino_vp, dtlobj) => {
        switch (m_projection)
        {
          case ViewProjection.Parallel:
            double[] scale = rhino_vp.GetViewScale();
            // A z view scale above 0.99 separates plain parallel from the reflected form, which
            // has -1.
            if (rhino_vp.IsParallelProjection && scale[2] > 0.99)
            {
              return;
            }
            rhino_vp.ChangeToParallelProjection(true);
            break;
          case ViewProjection.Perspective:
            if (rhino_vp.IsPerspectiveProjection && !rhino_vp.IsTwoPointPerspectiveProjection)
            {
              return;
            }
            rhino_vp.ChangeToPerspectiveProjection(true, 50);
            break;
          case ViewProjection.TwoPointPerspective:
            if (rhino_vp.IsTwoPointPerspectiveProjection)
            {
              return;
            }
            rhino_vp.ChangeToTwoPointPerspectiveProjection(50);
            break;
          case ViewProjection.ParallelReflected:
            double[] rscale = rhino_vp.GetViewScale();
            if (rhino_vp.IsParallelProjection && rscale[2] < -0.99)
            {
              return;
            }
            // Reflected parallel is built on a ViewportInfo taken from the viewport: it sets
            // parallel with a z view scale of -1, then applies the result back.
            var vpInfo = new ViewportInfo(rhino_vp);
            vpInfo.IsParallelProjection = true;
            vpInfo.SetViewScale(1.0, 1.0, -1.0);
            rhino_vp.SetViewProjection(vpInfo, false);
            break;
          // Unset falls through here, changes no projection, and still commits and redraws.
          default:
            break;
        }
        var assembly = GetType().Assembly;
        ChangeDetailObjectInDocument(doc, dtlobj, Localization.LocalizeString("Object properties detail projection change", assembly, 306));
        RaisePropertyChanged(nameof(ViewControlsEnabled));
        RaisePropertyChanged(nameof(ScaleControlsEnabled));
        RaisePropertyChanged(nameof(LensLengthEnabled));
      });
    }

    void CommitDisplayModeChange()
    {
      RunModify((doc, rhino_vp, dtlobj) => {
        // Maps the localized name shown in the list back to the mode's English name, which
        // FindByName is then given.
        var name = DisplayModeDescription.GetDisplayModes().FirstOrDefault(c => c.LocalName == DisplayModeDescriptions[SelectedDisplayModeIndex])?.EnglishName;
        if (string.IsNullOrEmpty(name))
          return;
        var dm = DisplayModeDescription.FindByName(name);
        if (dm == null) return;

        // Only a redraw follows; the change is not wrapped in an undo record.
        rhino_vp.DisplayMode = dm;
        doc.Views.Redraw();
      });
    }

    void CommitTitleChange()
    {
      RunModify((doc, rhino_vp, dtlobj) => {
        // An unchanged title skips the rename, the undo record and the panel reload.
        if (m_title == rhino_vp.Name)
          return;

        LayoutsPanelViewModel? info = null;
        if (doc.RuntimeData.TryGetValue(typeof(LayoutsPanelViewModel), out var o))
        {
          info = o as LayoutsPanelViewModel;
        }

        // A null using resource is allowed and is simply not disposed; with a layouts panel
        // present, its event handlers are paused during the rename.
        using (info != null ? new PauseRhinoEventHandlersLayouts(info) : null)
        {
          rhino_vp.Name = Title;
          dtlobj.CommitViewportChanges();
          var assembly = GetType().Assembly;
          ChangeDetailObjectInDocument(doc, dtlobj, Localization.LocalizeString("Object properties detail title change", assembly, 307));
        }
        // The panel reloads this detail's item after the pause has ended.
        info?.ReloadDetailItemsByIds(new[] { dtlobj.Id });
      });
    }

    /// <summary>
    /// Applies at most one change per call, checked in this order: lens (non-parallel only),
    /// rotation, camera location, target. Each setter calls it right after changing a single field.
    /// </summary>
    public void CommitCameraChanges()
    {
      RunModify((doc, rhino_vp, dtlobj) => {
        var changed = false;
        if (!rhino_vp.IsParallelProjection && m_lens_length != rhino_vp.Camera35mmLensLength)
        {
          rhino_vp.Camera35mmLensLength = m_lens_length;
          changed = true;
        }
        else
        if (m_camera_rotation != RhinoMath.ToDegrees(ViewportInfo.CalculateCameraRotationAngle(rhino_vp.CameraDirection, rhino_vp.CameraUp)))
        {
          // The new up vector is computed from the stored rotation in radians and applied only if
          // it can be unitized, that is, if it is not zero length.
          var up = ViewportInfo.CalculateCameraUpDirection(rhino_vp.CameraLocation, rhino_vp.CameraDirection, RhinoMath.ToRadians(CamRotation));
          if (up.Unitize())
          {
            rhino_vp.CameraUp = up;
            RhinoMath.ToDegrees(ViewportInfo.CalculateCameraRotationAngle(rhino_vp.CameraDirection, rhino_vp.CameraUp));
            changed = true;
          }
        }
        else
        if (m_camera_location != rhino_vp.CameraLocation)
        {
          if (rhino_vp.IsParallelProjection)
          {
            rhino_vp.SetCameraLocation(m_camera_location, true);
          }
          else
          {
            // In perspective, camera and target are both set from the fields, so the one that did
            // not change keeps its stored value.
            rhino_vp.SetCameraLocations(m_target_location, m_camera_location);
          }
          changed = true;
        }
        else
        if (m_target_location != rhino_vp.CameraTarget)
        {
          if (rhino_vp.IsParallelProjection)
          {
            rhino_vp.SetCameraTarget(m_target_location, true);
          }
          else
          {
            rhino_vp.SetCameraLocations(m_target_location, m_camera_location);
          }
          changed = true;
        }
        if (changed)
        {
          var assembly = GetType().Assembly;
          ChangeDetailObjectInDocument(doc, dtlobj, Localization.LocalizeString("Object properties detail camera change", assembly, 308));
          RaisePropertyChanged(nameof(ViewControlsEnabled));
          RaisePropertyChanged(nameof(ScaleControlsEnabled));
          RaisePropertyChanged(nameof(LensLengthEnabled));
        }
      });
    }

    /// <summary>
    /// Wraps CommitChanges in an undo record labelled undoMsg, so each property edit becomes one
    /// undo step. The redraw happens after the record closes.
    /// </summary>
    void ChangeDetailObjectInDocument(RhinoDoc doc, DetailViewObject detailViewObject, string undoMsg)
    {
      if (doc is null || detailViewObject is null)
        return;
      using (new RhinoDocUndoRecord(doc, undoMsg))
      {
        detailViewObject.CommitChanges();
      }
      doc.Views.Redraw();
    }

    /// <summary>
    /// Offers the current field as the default. Enter or cancel leaves it unchanged; a picked point
    /// is stored and then committed.
    /// </summary>
    public void PlaceCamera()
    {
      var point = m_camera_location;
      GetPoint gp = new GetPoint();
      gp.SetCommandPrompt(Localization.LocalizeString("New camera location", 309));
      gp.SetDefaultPoint(point);
      gp.AcceptNothing(true);
      gp.Get();
      if (gp.Result() == GetResult.Point)
      {
        point = gp.Point();
        m_camera_location = point;
        CommitCameraChanges();
      }
    }
    /// <summary>
    /// Same flow as PlaceCamera, but for the target field.
    /// </summary>
    public void PlaceTarget()
    {
      var point = m_target_location;
      GetPoint gp = new GetPoint();
      gp.SetCommandPrompt(Localization.LocalizeString("New target location", 310));
      gp.SetDefaultPoint(point);
      gp.AcceptNothing(true);
      gp.Get();
      if (gp.Result() == GetResult.Point)
      {
        point = gp.Point();
        m_target_location = point;
        CommitCameraChanges();
      }
    }

    /// <summary>
    /// A typed number is added straight to ViewRotation. A picked point, or Enter (which keeps the
    /// target), sets the centre, followed by two reference points. Their on-screen angle around the
    /// centre, from 0 to 180 degrees, is subtracted; for example, references at right angles lower
    /// ViewRotation by 90. A result outside ±360 is ignored by the setter.
    /// </summary>
    public void RotateView()
    {
      var center = m_target_location;
      GetPoint gp = new GetPoint();
      gp.SetCommandPrompt(Localization.LocalizeString("Rotation base point", 311));
      gp.SetDefaultPoint(center);
      gp.AcceptNothing(true);
      gp.AcceptNumber(true, true);
      gp.Get();
      GetResult result = gp.Result();
      if (result == GetResult.Number)
      {
        double angle = gp.Number();
        ViewRotation += angle;
        return;
      }
      if (result == GetResult.Point)
        center = gp.Point();
      else if (result != GetResult.Nothing)
        return;

      RhinoView view = gp.View();
      gp = new GetPoint();
      gp.SetBasePoint(center, false);
      gp.SetCommandPrompt(Localization.LocalizeString("First reference point", 312));
      gp.DrawLineFromPoint(center, false);
      gp.Get();
      result = gp.Result();
      if (result != GetResult.Point)
        return;
      Point3d from1 = gp.Point();
      gp = new GetPoint();
      gp.SetBasePoint(center, false);
      gp.SetCommandPrompt(Localization.LocalizeString("Second reference point", 313));
      gp.DrawLineFromPoint(center, false);
      gp.Get();
      result = gp.Result();
      if (result != GetResult.Point)
        return;
      Point3d from2 = gp.Point();
      // Angles are measured in client coordinates of the view where the first point was picked, so
      // they match what the user sees.
      Point2d point2d1 = view.ActiveViewport.WorldToClient(center);
      Point2d point2d2 = view.ActiveViewport.WorldToClient(from1);
      Point2d point2d3 = view.ActiveViewport.WorldToClient(from2);
      Vector2d vector2d1 = point2d2 - point2d1;
      Vector2d vector2d2 = point2d3 - point2d1;
      // Unitizing makes the dot product equal to the cosine fed to Acos.
      vector2d1.Unitize();
      vector2d2.Unitize();
      double rotationRadians = Math.Acos(vector2d1 * vector2d2);
      ViewRotation -= RhinoMath.ToDegrees(rotationRadians);
    }
    #region binding properties

    public string Title
    {
      get
      {
        // Never returns null, even before the first update.
        return m_title ?? string.Empty;
      }
      set
      {
        if (SetProperty(value, ref m_title))
        {
          RaisePropertyChanged(nameof(Title));
          CommitTitleChange();
        }
      }
    }

    /// <summary>
    /// Setting a new value commits the lock to the detail geometry right away.
    /// </summary>
    public bool Locked
    {
      get
      {
        return m_bLocked;
      }
      set
      {
        if (SetProperty(value, ref m_bLocked))
          CommitLockedChanges();
      }
    }

    /// <summary>
    /// Requires the detail to be unlocked, the projection to be parallel or reflected, and both the
    /// model and page unit systems to be set (not None).
    /// </summary>
    public bool ScaleControlsEnabled
    {
      get
      {
        if (m_bLocked)
          return false;
        if (m_projection != ViewProjection.Parallel && m_projection != ViewProjection.ParallelReflected)
          return false;

        var doc = ResolveDoc();
        return doc != null && doc.ModelUnitSystem != UnitSystem.None && doc.PageUnitSystem != UnitSystem.None;
      }
    }

    public bool ViewControlsEnabled
    {
      get
      {
        return !m_bLocked;
      }
    }

    public bool LensLengthEnabled
    {
      get
      {
        // Lens length applies only to unlocked perspective and two-point views.
        return (!m_bLocked && m_projection != ViewProjection.Parallel && m_projection != ViewProjection.ParallelReflected);
      }
    }


    /// <summary>
    /// Page-to-model unit factor, 1.0 when no document resolves; ApplyStandardScale multiplies
    /// model scales by it.
    /// </summary>
    public double DocUnitScale
    {
      get
      {
        var doc = ResolveDoc();
        if (doc is null) return 1.0;
        return LengthUnit.Scale(doc.PageUnits, doc.ModelUnits);
      }
    }

    /// <summary>
    /// With a Host, it builds fresh event args from the host on each call; otherwise it resolves
    /// the document by the stored serial.
    /// </summary>
    Rhino.RhinoDoc? ResolveDoc()
    {
      if (Host != null)
      {
        return new ObjectPropertiesPageEventArgs(Host)?.Document;
      }
      return RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
    }

    /// <summary>
    /// Together with the layout length, this defines the scale as layout:model, 1:1 by default.
    /// Non-positive values are ignored, and any change commits the scale.
    /// </summary>
    double _modelLengthInModelUnits = 1.0;
    public double ModelLengthInModelUnits
    {
      get { return _modelLengthInModelUnits; }
      set
      {
        if (value <= 0.0)
          return;
        if (SetProperty(value, ref _modelLengthInModelUnits))
          CommitScaleChanges();
      }
    }

    double _layoutLengthInLayoutUnits = 1.0;
    public double LayoutLengthInLayoutUnits
    {
      get { return _layoutLengthInLayoutUnits; }
      set
      {
        if (value <= 0.0)
          return;
        if (SetProperty<double>(value, ref _layoutLengthInLayoutUnits))
          CommitScaleChanges();
      }
    }

    /// <summary>
    /// Falls back to a generic label when no document resolves; otherwise it names the model unit
    /// system.
    /// </summary>
    public string ModelUnitsString
    {
      get
      {
        var doc = ResolveDoc();
        if (doc == null) return Localization.LocalizeString("model units", 314);
        return string.Format(Localization.LocalizeString("{0} in model", 294), doc.GetUnitSystemName(true, false, false, false));
      }
    }

    /// <summary>
    /// Same as ModelUnitsString, but for the page unit system.
    /// </summary>
    public string LayoutUnitsString
    {
      get
      {
        var doc = ResolveDoc();
        if (doc == null) return Localization.LocalizeString("layout units", 315);
        return string.Format(Localization.LocalizeString("{0} on page", 263), doc.GetUnitSystemName(false, false, false, false));
      }
    }


    /// <summary>
    /// Converts between enum and display text through m_view_projections. Blank input is ignored,
    /// and Single needs exactly one entry with the given text.
    /// </summary>
    public string Projection
    {
      get
      {
        if (m_projection != ViewProjection.Unset)
          return m_view_projections[m_projection];
        return string.Empty;
      }
      set
      {
        if (!string.IsNullOrWhiteSpace(value))
        {
          if (SetProperty(m_view_projections.Single(kvp => kvp.Value == value).Key, ref m_projection))
            CommitProjectionChanges();
        }
      }
    }

    /// <summary>
    /// Local display-mode names; a position in this list is what SelectedDisplayModeIndex holds.
    /// </summary>
    public List<string> DisplayModeDescriptions
    {
      get { return m_display_mode_descriptions; }
      set { SetProperty(value, ref m_display_mode_descriptions); }
    }

    public int SelectedDisplayModeIndex
    {
      get { return m_selected_display_mode_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_display_mode_index))
          return;
        if (m_setup)
          return;
        CommitDisplayModeChange();
      }
    }

    public List<string> StandardScaleDescriptions
    {
      get { return StandardScales.Descriptions; }
    }

    /// <summary>
    /// Index 0 does nothing, 1 starts scale-to-fit, and higher indexes apply that standard scale's
    /// key as the model scale. Negative values and changes made during setup are stored only.
    /// </summary>
    public int SelectedStandardScaleIndex
    {
      get { return m_selected_standard_scale_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_standard_scale_index))
          return;
        if (m_setup)
          return;
        if (1 == value)
          ScaleToFit();
        else if (value > 0)
          ApplyStandardScale(StandardScales.Scales[value].Key);
      }
    }

    double m_lens_length = 50.0;
    /// <summary>
    /// Non-positive values and values set in parallel projections are ignored.
    /// </summary>
    public double LensLength
    {
      get
      {
        return m_lens_length;
      }
      set
      {
        if (value <= 0.0)
          return;
        if (m_projection == ViewProjection.Parallel || m_projection == ViewProjection.ParallelReflected)
          return;
        if (SetProperty(value, ref m_lens_length))
        {
          CommitCameraChanges();
        }
      }
    }

    /// <summary>
    /// Accepts -360 to 360 degrees. ViewRotation is raised too because it is the negation of this
    /// value.
    /// </summary>
    public double CamRotation
    {
      get { return m_camera_rotation; }
      set
      {
        if (value < -360.0 || value > 360.0)
          return;
        if (SetProperty(value, ref m_camera_rotation))
        {
          RaisePropertyChanged(nameof(ViewRotation));
          CommitCameraChanges();
        }
      }
    }

    /// <summary>
    /// Stores the negated value, so setting 30 stores -30. The range check applies before the
    /// negation and is symmetric.
    /// </summary>
    public double ViewRotation
    {
      get { return -m_camera_rotation; }
      set
      {
        if (value < -360.0 || value > 360.0)
          return;
        if (SetProperty(-value, ref m_camera_rotation))
        {
          RaisePropertyChanged(nameof(ViewRotation));
          CommitCameraChanges();
        }
      }
    }

    /// <summary>
    /// The six coordinate setters share one pattern: changes within CompareEpsilon are ignored,
    /// otherwise the field is updated, notified and committed.
    /// </summary>
    public double CameraX
    {
      get { return m_camera_location.X; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, m_camera_location.X, CompareEpsilon))
          return;
        m_camera_location.X = value;
        RaisePropertyChanged(nameof(CameraX));
        CommitCameraChanges();
      }
    }

    public double CameraY
    {
      get { return m_camera_location.Y; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, m_camera_location.Y, CompareEpsilon))
          return;
        m_camera_location.Y = value;
        RaisePropertyChanged(nameof(CameraY));
        CommitCameraChanges();
      }
    }

    public double CameraZ
    {
      get { return m_camera_location.Z; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, m_camera_location.Z, CompareEpsilon))
          return;
        m_camera_location.Z = value;
        RaisePropertyChanged(nameof(CameraZ));
        CommitCameraChanges();
      }
    }

    public double TargetX
    {
      get { return m_target_location.X; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, m_target_location.X, CompareEpsilon))
          return;
        m_target_location.X = value;
        RaisePropertyChanged(nameof(TargetX));
        CommitCameraChanges();
      }
    }

    public double TargetY
    {
      get { return m_target_location.Y; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, m_target_location.Y, CompareEpsilon))
          return;
        m_target_location.Y = value;
        RaisePropertyChanged(nameof(TargetY));
        CommitCameraChanges();
      }
    }

    public double TargetZ
    {
      get { return m_target_location.Z; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, m_target_location.Z, CompareEpsilon))
          return;
        m_target_location.Z = value;
        RaisePropertyChanged(nameof(TargetZ));
        CommitCameraChanges();
      }
    }

    /// <summary>
    /// Choices for the projection selector; Unset is excluded.
    /// </summary>
    public IEnumerable<string> ViewProjections
    {
      get { return m_view_projections.Where(kvp => kvp.Key != ViewProjection.Unset).Select(kvp => kvp.Value); }
    }

    #endregion

    #region raw fields

    /// <summary>
    /// Detail awaiting a scale-to-fit read-back, or Guid.Empty when none is pending.
    /// </summary>
    Guid m_fit_detail_id = Guid.Empty;
    /// <summary>
    /// Target used by the hostless path, by scale-to-fit and by the idle read-back.
    /// </summary>
    uint m_doc_sn;
    Guid m_detail_id;

    string? m_title;
    ViewProjection m_projection;
    bool m_bLocked;
    int m_selected_standard_scale_index;
    double m_camera_rotation;

    /// <summary>
    /// True while UpdateCore fills fields, so selection setters do not write back.
    /// </summary>
    bool m_setup;

    /// <summary>
    /// Null until the first UpdateCore assigns the list of display modes.
    /// </summary>
    List<string> m_display_mode_descriptions;
    int m_selected_display_mode_index;

    

    Point3d m_camera_location = Point3d.Origin;
    Point3d m_target_location = Point3d.Origin;

    /// <summary>
    /// Maps each projection to its display text; Projection looks it up in both directions.
    /// </summary>
    Dictionary<ViewProjection, string> m_view_projections = ViewProjectionDict.ProjectionDict;

    #endregion
  }

}
