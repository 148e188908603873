/*
 * Backs a details property panel. It loads the selected detail views into bindable state: name,
 * projection lock, background visibility, page-to-model scale, standard scale and display mode.
 * When the selected details disagree, a value is shown as "varies". User edits are written back
 * through RunModifyDetails, which goes through the page's ModifyPage when a page exists and
 * otherwise re-finds the stored detail ids in the document. Each change is committed under one
 * undo record. While m_setup is true, setters only store values and send notifications, so loading
 * a selection never writes to the document. Scale to fit zooms each detail first, then reads the
 * resulting ratio back on the next idle event.
 */
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.DialogPanels;
using Rhino.UI.ObjectProperties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Before calling any method on this class, you must instantiate it by passing
  /// an instance of DetailPropertiesPage which provides a core for dialog content. <br/>
  /// Any action on the controls of this class is applied to the details through
  /// the given page, when there is one.
  /// </summary>
  class DetailPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Serves as both the text shown to the user and the sentinel value that the DetailName and
    /// display mode logic compare against, so any item equal to it is never committed.
    /// </summary>
    public static string VariesString => Localization.LocalizeString("(varies)", 577);
    /// <summary>
    /// Set when the selected details disagree on projection lock; it travels with m_locked being
    /// null.
    /// </summary>
    bool m_locked_varies;
    bool m_show_background_varies;
    bool m_scale_varies;
    bool m_scale_enabled;
    bool m_display_mode_varies;
    /// <summary>
    /// Runtime serial number of the document the selection came from, used to find the document
    /// again on each scale, fit and unit query.
    /// </summary>
    uint m_doc_sn;
    /// <summary>
    /// Index into DisplayModeDescriptions; -1 means nothing is selected, and index 0 is the varies
    /// entry whenever that entry was inserted.
    /// </summary>
    int m_selected_display_mode_index;
    int m_selected_standard_scale_index;
    string m_page_units_string;
    string m_model_units_string;
    string m_detail_name;

    /// <summary>
    /// Three-state value: null means the selected details disagree, and only a non-null value is
    /// ever committed.
    /// </summary>
    bool? m_locked = false;
    bool? m_show_background = false;

    /// <summary>
    /// Scale is held as a PageLength : ModelLength pair, for example 1 : 100 for a page-to-model
    /// ratio of 0.01.
    /// </summary>
    double m_page_length = 1.0;
    double m_model_length = 1.0;

    /// <summary>
    /// Ids of details zoomed by ScaleToFit whose new ratio still has to be read back on idle; any
    /// manual scale change clears this list.
    /// </summary>
    readonly List<Guid> m_fit_pending = new List<Guid>();
    private List<string> m_display_mode_descriptions = new List<string>();
    /// <summary>
    /// Ids of the details currently being edited, replaced on each UpdateSelectionCore; the no-page
    /// path of RunModifyDetails and ResolveDetails look them up again in the document.
    /// </summary>
    List<Guid> m_detail_ids = new List<Guid>();

    /// <summary>
    /// True while values are being loaded rather than edited by the user; setters check it to skip
    /// commits.
    /// </summary>
    bool m_setup;
    /// <summary>
    /// Loads the display mode list with setup on, so the list assignment cannot trigger a commit.
    /// </summary>
    public DetailPropertiesViewModel(DetailPropertiesPage page)
    {
      m_setup = true;
      Page = page;
      GetDisplayModeDescriptions(false);
      m_setup = false;
    }

    internal void UpdateSelection(ObjectPropertiesPageEventArgs args)
    {
      // A null argument leaves the current state untouched.
      if (args is null)
        return;

      UpdateSelectionCore(args.DocRuntimeSerialNumber, args.Document, args.GetObjects<DetailViewObject>());
    }

    void GetDisplayModeDescriptions(bool includeVaries)
    {
      // Lists every display mode by local name; CommitDisplayModeChanges maps the chosen local
      // name back to an English name.
      var modes = DisplayModeDescription.GetDisplayModes().Select(c => c.LocalName).ToList();
      // With includeVaries, the varies entry sits at index 0 and shifts every real mode up by one.
      if (includeVaries)
        modes.Insert(0, VariesString);
      DisplayModeDescriptions = modes;
    }

    DetailPropertiesPage Page { get; }

    #region lock/unlock control

    public bool LockedVaries
    {
      get { return m_locked_varies; }
      set { SetProperty(value, ref m_locked_varies); }
    }

    public bool ShowBackgroundVaries
    {
      get { return m_show_background_varies; }
      set { SetProperty(value, ref m_show_background_varies); }
    }

    public bool ScaleVaries
    {
      get { return m_scale_varies; }
      set { SetProperty(value, ref m_scale_varies); }
    }

    public string PageUnitsString
    {
      get { return m_page_units_string; }
      set { SetProperty(value, ref m_page_units_string); }
    }

    public string DetailName
    {
      get { return m_detail_name; }
      set
      {
        if (m_setup)
        {
          SetProperty(value, ref m_detail_name);
          return;
        }
        var trimmed = value?.Trim();
        // Rejected input, such as empty text, the varies text or an invalid component name, raises
        // a change notification without storing anything, so the bound control reverts to the
        // stored name.
        if (string.IsNullOrEmpty(trimmed) || trimmed == VariesString || false == ModelComponent.IsValidComponentName(trimmed))
        {
          RaisePropertyChanged(nameof(DetailName));
          return;
        }
        // Comparing the trimmed text means that re-entering the same name with spaces around it
        // does nothing.
        if (trimmed == m_detail_name)
          return;

        SetProperty(trimmed, ref m_detail_name);
        CommitDetailNameChanges(trimmed);
      }
    }

    void CommitDetailNameChanges(string newName)
    {
      RunModifyDetails((doc, detailObjects) =>
      {
        // The layouts panel view model is found through the document's runtime data, if one was
        // registered there.
        LayoutsPanelViewModel layoutsVm = null;
        if (doc.RuntimeData.TryGetValue(typeof(LayoutsPanelViewModel), out object dataObj))
          layoutsVm = dataObj as LayoutsPanelViewModel;

        // A null resource in a using statement is allowed, so event handlers are paused only when
        // a layouts panel view model exists.
        using (layoutsVm != null ? new PauseRhinoEventHandlersLayouts(layoutsVm) : null)
        {
          var modifiedDetails = new List<DetailViewObject>();
          foreach (var detail in detailObjects)
          {
            // Only details whose name differs are renamed, so an undo record is created only when
            // at least one name actually changed.
            if (detail.Viewport.Name != newName)
            {
              detail.Viewport.Name = newName;
              detail.CommitViewportChanges();
              modifiedDetails.Add(detail);
            }
          }

          if (modifiedDetails.Count > 0)
            ChangeDetailObjectsInDocument(doc, modifiedDetails, Localization.LocalizeString("Rename detail", 4972));
        }

        // Runs after the pause has ended, so the layouts panel reloads its items for the edited
        // ids.
        layoutsVm?.ReloadDetailItemsByIds(m_detail_ids);
      });
    }
    #endregion // lock/unlock control

    public string ModelUnitsString
    {
      get { return m_model_units_string; }
      set { SetProperty(value, ref m_model_units_string); }
    }

    public double PageLength
    {
      get { return m_page_length; }
      set
      {
        // Zero and negative page lengths are ignored, so PageLength stays positive and DetailScale
        // never divides a zero page length.
        if (value <= 0.0)
          return;
        if (SetProperty(value, ref m_page_length))
          CommitScaleChanges();
      }
    }

    /// <summary>
    /// Read-only value of the scale between the document Page units, and the document Model units.
    /// </summary>
    public double DocUnitScale
    {
      get
      {
        double rc = 1.0;
        // Falls back to a factor of 1.0 when the document cannot be found.
        var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
        if (doc is not null)
        {
          var page_units = doc.PageUnits;
          var model_units = doc.ModelUnits;
          // Returns whatever factor LengthUnit.Scale gives for converting page units to model
          // units.
          rc = LengthUnit.Scale(ref page_units, ref model_units);
        }
        return rc;
      }
    }

    /// <summary>
    /// Returns the value of the ModelLength, properly scaled to the document model units. 
    /// This is a derived property.
    /// </summary>
    public double ScaledModelLength
    {
      // Multiplies by DocUnitScale on read and divides by it on write, so ModelLength itself stays
      // in the same units as PageLength.
      get { return ModelLength * DocUnitScale; }
      set { ModelLength = value / DocUnitScale; }
    }

    public double ModelLength
    {
      get { return m_model_length; }
      set
      {
        // Unlike PageLength, zero is accepted here; UpdateSelectionCore uses 0.0 as the marker
        // that scales vary, and CommitScaleChanges does not apply that value.
        if (value < 0.0)
          return;
        if (SetProperty(value, ref m_model_length))
          CommitScaleChanges();
      }
    }

    /// <summary>
    /// Returns the ratio of the PageLength to the ModelLength.
    /// </summary>
    public double DetailScale
    {
      get
      {
        // PageLength is always positive, so a ModelLength of 0.0 (the varies marker) yields
        // positive infinity rather than an exception.
        return PageLength / ModelLength;
      }
    }

    public bool? Locked
    {
      get => m_locked;
      set
      {
        if (false == SetProperty(value, ref m_locked))
          return;

        // ScaleControlsEnabled depends on the lock state, so it must be refreshed even when the
        // new value is null.
        RaisePropertyChanged(() => ScaleControlsEnabled);

        // A null value only means "varies" in the UI and is never written to any detail.
        if (m_locked.HasValue)
          CommitLockedChanges();

        LockedVaries = false;
      }
    }

    public bool? ShowBackground
    {
      get => m_show_background;
      set
      {
        if (false == SetProperty(value, ref m_show_background))
          return;

        if (m_show_background.HasValue)
          CommitTransparentBackgroundChanges();

        ShowBackgroundVaries = false;
      }
    }

    public bool ScaleEnabled
    {
      get { return m_scale_enabled; }
      set
      {
        if (false == SetProperty(value, ref m_scale_enabled))
          return;

        // SetProperty has already stored and announced the value; the extra notification for
        // ScaleControlsEnabled is the one this setter needs.
        m_scale_enabled = value;
        RaisePropertyChanged(() => ScaleEnabled);
        RaisePropertyChanged(() => ScaleControlsEnabled);
      }
    }

    public bool ScaleControlsEnabled
    {
      get
      {
        // Comparing a nullable bool with false is true only for an explicit false, so a varying
        // (null) lock also disables the scale controls.
        bool detail_scale_editable = m_locked == false && m_scale_enabled;
        return detail_scale_editable && DocUnitsAllowScale;
      }
    }

    bool DocUnitsAllowScale
    {
      get
      {
        var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
        // A document with no model or page unit system cannot express a page-to-model scale.
        var allow_scale = doc is not null && doc.ModelUnitSystem != UnitSystem.None && doc.PageUnitSystem != UnitSystem.None;
        return allow_scale;
      }
    }
    public List<string> DisplayModeDescriptions
    {
      get { return m_display_mode_descriptions; }
      set
      {
        // An identical list is skipped, so the selection index bound to it is not disturbed by a
        // reload with the same modes.
        if (value != null && value.SequenceEqual(m_display_mode_descriptions))
          return;
        SetProperty(value, ref m_display_mode_descriptions);
      }
    }

    public int SelectedDisplayModeIndex
    {
      get { return m_selected_display_mode_index; }
      set
      {
        // Commits happen only for a real mode index: not negative, not the varies entry, and not
        // during setup.
        if (false == SetProperty(value, ref m_selected_display_mode_index))
          return;
        if (m_selected_display_mode_index<0)
          return;
        if (DisplayModeDescriptions.ElementAtOrDefault(m_selected_display_mode_index) == VariesString)
          return;
        if (m_setup)
          return;

        CommitDisplayModeChanges();
      }
    }

    public List<string> StandardScaleDescriptions
    {
      get { return StandardScales.Descriptions; }
    }

    public int SelectedStandardScaleIndex
    {
      get { return m_selected_standard_scale_index; }
      set
      {
        if (false == SetProperty(value, ref m_selected_standard_scale_index))
          return;

        if (m_setup)
          return;

        // Index 1 is scale to fit; indices 0 and below apply nothing, and any higher index applies
        // the model scale stored as the key of that standard scale.
        if (1 == value)
        {
          ScaleToFit();
          return;
        }

        if (value <= 0)
          return;

        ApplyStandardScale(StandardScales.Scales[value].Key);
      }
    }

    /// <summary>
    /// Gets the currently-shown details (by their GUIDs) and calls the 
    /// supplied action on them.  If this ViewModel is attached to
    /// a dialog box, the preview machinery is also engaged.
    /// </summary>
    /// <param name="action">
    /// The action (typically a lambda) to be called on the visible
    /// details.  The action receives the document and the affected
    /// detail view objects.  The action is expected to modify visual
    /// characteristics of the details, and commit those modifications
    /// to the document.
    /// </param>
    void RunModifyDetails(Action<RhinoDoc, DetailViewObject[]> action)
    {
      // Without a page, the action receives the stored ids resolved to live details; if none
      // remain, nothing is called.
      if (action == null)
        return;

      // Dialog panels automatically engage the preview events
      if (Page is not null)
      {
        Page.ModifyPage(e =>
        {
          // On the page path, the details come from the page's event arguments rather than from
          // m_detail_ids.
          var objects = e.GetObjects<DetailViewObject>();
          if (objects is null || objects.Length == 0)
            return;
          action.Invoke(e.Document, objects);
        });
        return;
      }

      var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      if (doc == null)
        return;

      var detailObjects = m_detail_ids
        .Select(id => doc.Objects.FindId(id) as DetailViewObject)
        .Where(d => d != null)
        .ToArray();

      if (detailObjects.Length == 0)
        return;

      action.Invoke(doc, detailObjects);
    }

    void CommitDisplayModeChanges()
    {
      if (m_setup)
        return;

      RunModifyDetails((doc, detail_objects) =>
      {
        var modifiedObjects = new List<DetailViewObject>();
        foreach (var detail_object in detail_objects)
        {
          var viewport = detail_object.Viewport;
          // The selected local name is looked up afresh for each detail, and the mode is then
          // found again by its English name.
          var newModeEnglishName = DisplayModeDescription.GetDisplayModes()
            .FirstOrDefault(c => c.LocalName == DisplayModeDescriptions[SelectedDisplayModeIndex])?.EnglishName;
          if (string.IsNullOrEmpty(newModeEnglishName))
            return;

          var findDisplayMode = DisplayModeDescription.FindByName(newModeEnglishName);
          if (findDisplayMode == null)
            return;

          viewport.DisplayMode = findDisplayMode;
          detail_object.CommitViewportChanges();
          modifiedObjects.Add(detail_object);
        }

        if (!modifiedObjects.Any())
          return;

        ChangeDetailObjectsInDocument(doc, modifiedObjects, Localization.LocalizeString("Object properties Detail display mode change", 3361));
      });
    }

    void CommitLockedChanges()
    {
      if (!Locked.HasValue)
        return;

      RunModifyDetails((doc, detailObjects) =>
      {
        var modifiedObjects = new List<DetailViewObject>();
        var modified = false;
        foreach (var detailObject in detailObjects)
        {
          if (detailObject.Geometry is DetailView geometry)
          {
            // The nullable Locked has a value here, so this compares the requested lock with each
            // detail's current lock.
            if (Locked != geometry.IsProjectionLocked)
            {
              geometry.IsProjectionLocked = Locked.GetValueOrDefault();
              modifiedObjects.Add(detailObject);
              modified = true;
            }
          }
        }

        if (modified)
        {
          var assembly = GetType().Assembly;
          ChangeDetailObjectsInDocument(doc, modifiedObjects, Localization.LocalizeString("Object properties Detail lock change", assembly, 264));
        }
      });
    }

    void CommitScaleChanges()
    {
      // A manual scale overrides a pending or previous fit: the list of pending reads is emptied
      // and the scaled-to-fit markers are cleared. During setup both are left alone.
      if (!m_setup)
      {
        m_fit_pending.Clear();
        var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
        if (doc is not null)
        {
          foreach (var d in ResolveDetails(doc))
            StandardScales.ClearScaledToFit(doc, d);
        }
      }

      RunModifyDetails((doc, detailObjects) =>
      {
        // Catches the 0.0 marker that UpdateSelectionCore assigns when scales vary, so that marker
        // is never applied as a scale.
        if (0.0 == ModelLength)
          return;

        var modifiedObjects = new List<DetailViewObject>();
        var modified = false;
        foreach (var detailObject in detailObjects)
        {
          if (detailObject.Geometry is DetailView geometry)
          {
            // Avoids round-off problems when the detail scale is the same as the assigned scale
            var current_ratio = PageLength / ModelLength;
            // SetScale is called only when the ratio really differs; it gets the model length
            // converted to model units and the page length in page units, and a detail counts as
            // modified only when SetScale returns true.
            if (current_ratio != geometry.PageToModelRatio
              && geometry.SetScale(ScaledModelLength, doc.ModelUnits, PageLength, doc.PageUnits))
            {
              modifiedObjects.Add(detailObject);
              modified = true;
            }
          }
        }

        if (modified)
        {
          var assembly = GetType().Assembly;
          ChangeDetailObjectsInDocument(doc, modifiedObjects, Localization.LocalizeString("Object properties Detail scale change", assembly, 265));
          // The varies flag is cleared only after at least one detail took the new scale.
          ScaleVaries = false;
        }
      });
    }

    void ApplyStandardScale(double modelScale)
    {
      // The negated comparison also rejects NaN as well as zero and negative scales.
      if (!(modelScale > 0.0)) return;
      // Each standard scale is authored as 1 page unit : N model units.
      m_page_length = 1.0;
      // Fields are written directly instead of through the setters, so CommitScaleChanges runs
      // once rather than once per setter; for example, a key of 50 gives 1 : 50, a ratio of 0.02.
      m_model_length = modelScale;
      RaisePropertyChanged(nameof(PageLength));
      RaisePropertyChanged(nameof(ModelLength));
      RaisePropertyChanged(nameof(ScaledModelLength));
      CommitScaleChanges();
    }

    void ScaleToFit()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      if (doc is null)
        return;

      var pending = new List<Guid>();
      foreach (var d in ResolveDetails(doc))
      {
        // Only details whose viewport zoom to extents reports success take part in the fit.
        if (d.Viewport?.ZoomExtents() == true)
        {
          d.CommitViewportChanges();
          pending.Add(d.Id);
        }
      }

      // No detail was zoomed; keep the current values.
      if (!pending.Any())
        return;

      m_fit_pending.Clear();
      m_fit_pending.AddRange(pending);
      // The redraw is requested first, and the ratio is read on a later idle event; unsubscribing
      // before subscribing keeps a single handler even when ScaleToFit is called repeatedly.
      doc.Views.Redraw();
      RhinoApp.Idle -= OnIdleReadBackScale;
      RhinoApp.Idle += OnIdleReadBackScale;
    }

    private void OnIdleReadBackScale(object sender, EventArgs e)
    {
      // Unsubscribes at once, so each ScaleToFit reads back exactly once.
      RhinoApp.Idle -= OnIdleReadBackScale;

      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      if (doc is null)
        return;

      // Read the authoritative ratio straight off the updated detail view.
      foreach (var id in m_fit_pending)
      {
        var detail = doc.Objects.FindId(id) as DetailViewObject;
        // A missing detail or a ratio of zero or less is skipped; otherwise a ratio of 0.01 is
        // stored as a fitted model scale of 100.
        var ratio = detail?.DetailGeometry?.PageToModelRatio ?? 0.0;
        if (ratio > 0.0)
          StandardScales.SetScaledToFit(doc, detail, 1.0 / ratio);
      }
      m_fit_pending.Clear();

      // Reloads the whole selection so the panel shows the fitted scale and, because markers now
      // exist, index 1.
      var details = ResolveDetails(doc);
      if (details.Length > 0)
        UpdateSelectionCore(m_doc_sn, doc, details);
    }

    // Resolve the currently edited detail GUIDs to live objects.
    private DetailViewObject[] ResolveDetails(RhinoDoc doc)
    {
      return m_detail_ids
        .Select(id => doc.Objects.FindId(id) as DetailViewObject)
        .Where(d => d != null)
        .ToArray();
    }

    void CommitTransparentBackgroundChanges()
    {
      if (!ShowBackground.HasValue)
        return;

      // The value is captured before the action runs, so every detail receives the same
      // visibility.
      var visible = ShowBackground.Value;

      RunModifyDetails((doc, detailObjects) =>
      {
        var modifiedObjects = new List<DetailViewObject>();
        var modified = false;

        foreach (var detail in detailObjects)
        {
          if (detail.Attributes.DetailBackgroundVisible != visible)
          {
            detail.Attributes.DetailBackgroundVisible = visible;
            modifiedObjects.Add(detail);
            modified = true;
          }
        }

        if (modified)
        {
          var assembly = GetType().Assembly;
          ChangeDetailObjectsInDocument(doc, modifiedObjects, Localization.LocalizeString("Object properties Detail background change", assembly, 4311));
          ShowBackgroundVaries = false;
          doc.Views.Redraw();
        }
      });
    }

    void ChangeDetailObjectsInDocument(RhinoDoc doc, List<DetailViewObject> modifiedObjects,
      string undoMsg)
    {
      // All commits fall under one undo record carrying the given label, so one undo reverts the
      // edit on every detail.
      using (var undo = new RhinoDocUndoRecord(doc, undoMsg))
      {
        foreach (var detail in modifiedObjects)
        {
          detail.CommitChanges();
        }
        doc.Views.Redraw();
      }
    }

    internal void UpdateSelection(uint docRuntimeSerialNumber, RhinoObject[] selectedObjects)
    {
      var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber);
      if (doc is null) return;
      // A null selection is passed on as null, and the core method then ignores it.
      var detail_objects = selectedObjects != null ? selectedObjects.OfType<DetailViewObject>().ToArray() : null;
      UpdateSelectionCore(docRuntimeSerialNumber, doc, detail_objects);
    }

    void UpdateSelectionCore(uint docRuntimeSerialNumber, RhinoDoc doc, DetailViewObject[] detail_objects)
    {
      // An empty or null selection keeps the previous state and ids.
      if (detail_objects is null || detail_objects.Length == 0)
        return;

      // Until the end of this method, setters store and announce values without committing
      // anything to the document.
      m_setup = true;

      // Resets the mode list without the varies entry; it is inserted again further down if the
      // modes differ.
      GetDisplayModeDescriptions(false);
      m_doc_sn = docRuntimeSerialNumber;

      m_detail_ids = detail_objects.Select(o => o.Id).ToList();
      var page_unit_string = Localization.UnitSystemName(doc.PageUnitSystem, false, false, false);
      m_page_units_string = string.Format(Localization.LocalizeString("{0} on page", 263), page_unit_string);
      var model_unit_string = Localization.UnitSystemName(doc.ModelUnitSystem, false, false, false);
      m_model_units_string = string.Format(Localization.LocalizeString("{0} in model", 294), model_unit_string);
      LockedVaries = false;
      ShowBackgroundVaries = false;
      // Fields are reset directly while the loop decides the real values; the notifications for
      // them are sent at the end.
      m_scale_enabled = false;
      m_locked = false;
      m_show_background = false;
      m_display_mode_varies = false;
      ScaleVaries = false;
      var firstDetail = detail_objects.FirstOrDefault();
      var first_name = firstDetail?.Viewport?.Name;
      var first_mode = firstDetail?.Viewport.DisplayMode.LocalName;
      DetailName = first_name ?? string.Empty;
      DetailView firstGeometry = null;
      // Stays 1.0 when the first detail has no positive ratio, and later details are compared
      // against that value.
      var firstRatio = 1.0; // reference page-to-model ratio for the ScaleVaries check
      foreach (var vp in detail_objects)
      {
        if (vp is null)
          continue;

        if (vp.Viewport?.Name != first_name)
          DetailName = VariesString;

        if (!m_display_mode_varies && first_mode != vp.Viewport.DisplayMode.LocalName)
          m_display_mode_varies = true;

        // The first detail with DetailView geometry seeds lock, background, scale and ratio;
        // details before it only take part in the name and mode checks.
        if (firstGeometry is null)
        {
          firstGeometry = vp.Geometry as DetailView;
          if (firstGeometry is not null)
          {
            m_locked = firstGeometry.IsProjectionLocked;
            m_show_background = vp.Attributes.DetailBackgroundVisible;
            // Scale via the page/model pair only applies to parallel projections
            m_scale_enabled = firstGeometry.IsParallelProjection;
            // Start from 1 page unit so the page length and model length reflect the first detail's ratio
            var firstPMRatio = firstGeometry.PageToModelRatio;
            if (firstPMRatio > 0.0)
            {
              firstRatio = firstPMRatio;
              m_page_length = 1.0;
              // For example, a ratio of 0.01 gives 1 : 100.
              m_model_length = 1.0 / firstPMRatio;
            }
          }
        }
        else
        {
          if (vp.Geometry is DetailView geom && firstGeometry is not null)
          {
            if (m_locked != geom.IsProjectionLocked)
            {
              LockedVaries = true;
              // Null marks the lock as varies; each later mismatch keeps it null.
              m_locked = null;
            }
            if (m_show_background != vp.Attributes.DetailBackgroundVisible)
            {
              ShowBackgroundVaries = true;
              m_show_background = null;
            }

            // Any perspective detail disables scale editing for the whole selection.
            if (geom.IsPerspectiveProjection)
              ScaleEnabled = false;

            // Parallel details whose ratios do not match the first are numerically different scales
            var ratio = geom.PageToModelRatio;
            // Ratios are compared exactly, so two nearly equal values still count as varying.
            if (ratio > 0.0 && ratio != firstRatio)
              ScaleVaries = true;
          }
        }
      }

      m_selected_standard_scale_index = 0;

      if (ScaleVaries)
      {
        // -1 leaves no standard scale selected when the scales differ.
        m_selected_standard_scale_index = -1;
      }
      else if (m_scale_enabled && m_page_length > 0.0)
      {
        // Looks up the standard scale matching the model-to-page ratio, for example 100 for 1 :
        // 100.
        m_selected_standard_scale_index = StandardScales.IndexFromValue(m_model_length / m_page_length,
        StandardScales.PreferArchitectural(doc));
      }

      // "Scale to fit" is only meaningful when every selected detail carries the marker.
      if (m_selected_standard_scale_index == 0 && m_page_length > 0.0)
      {
        var model_scale = m_model_length / m_page_length;
        // Index 1 is chosen only if every selected detail carries the fit marker for this model
        // scale; otherwise index 0 remains.
        if (detail_objects.All(d => StandardScales.IsScaledToFit(d, model_scale)))
          m_selected_standard_scale_index = 1;
      }

      if (ScaleVaries)
        ModelLength = 0.0;

      if (DetailName != VariesString)
        DetailName = first_name;

      if (!m_display_mode_varies && first_mode is not null)
      {
        var index = DisplayModeDescriptions.IndexOf(first_mode);
        // IndexOf returns -1 for a mode that is not in the list, and ElementAtOrDefault then gives
        // null, so no index is set.
        if (DisplayModeDescriptions.ElementAtOrDefault(index) is not null)
          SelectedDisplayModeIndex = index;
      }
      else
      {
        // Setting -1 first makes the later assignment of 0 a real change, so it raises a
        // notification even when the index was already 0.
        SelectedDisplayModeIndex = -1;
        GetDisplayModeDescriptions(true);
        SelectedDisplayModeIndex = 0; // Varies
      }

      // Many fields were written directly above, so each bound property is announced here before
      // setup ends.
      RaisePropertyChanged(nameof(DetailName));
      RaisePropertyChanged(nameof(PageLength));
      RaisePropertyChanged(nameof(ModelLength));
      RaisePropertyChanged(nameof(ScaledModelLength));
      RaisePropertyChanged(nameof(SelectedStandardScaleIndex));
      RaisePropertyChanged(nameof(PageUnitsString));
      RaisePropertyChanged(nameof(ModelUnitsString));
      RaisePropertyChanged(nameof(Locked));
      RaisePropertyChanged(nameof(ScaleControlsEnabled));
      RaisePropertyChanged(nameof(ScaleVaries));
      RaisePropertyChanged(nameof(ShowBackground));
      RaisePropertyChanged(nameof(ShowBackgroundVaries));
      m_setup = false;
    }
  }
}
