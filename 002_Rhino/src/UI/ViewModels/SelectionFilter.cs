/*
 * Keeps thirteen object-type checkboxes and a Disable flag in step with the application's
 * selection filter settings. Each checkbox stands for one or more ObjectType bits in either the
 * global geometry filter or the one-shot filter, and the one-shot state decides which of the two
 * is used. The setters push changes into ApplicationSettings unless EventSet is true.
 * GetAppFilterState reads settings back into the checkboxes with EventSet raised, so a reload does
 * not write back. Right-click handling isolates one type and later restores the filter from a
 * static PreviousFilterState snapshot.
 */
using System;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Each checkbox property stores its value, stops if SetProperty returns false or EventSet is
  /// true, and then edits the filter chosen by m_one_shot_filter_state. The XOR setters rely on the
  /// checkbox value matching the filter bits before the change. For example, Lights going from
  /// false to true turns the Light bit on only if it was off.
  /// </summary>
  public class SelectionFilterViewModel : ViewModel
  {
    /// <summary>
    /// Backing fields for the thirteen checkboxes and Disable. They are assigned only through their
    /// properties, so change handling and write-back always go through SetProperty.
    /// </summary>
    private bool m_disable;
    private bool m_points;
    private bool m_curves;
    private bool m_surfaces;
    private bool m_poly_surfaces;
    private bool m_meshes;
    private bool m_annotations;
    private bool m_lights;
    private bool m_blocks;
    private bool m_control_points;
    private bool m_point_clouds;
    private bool m_hatches;
    private bool m_others;
    /// <summary>
    /// Read directly by every object-type setter, GetAppFilterState, FilterEvent and
    /// HasGlobalStateChanged to pick the one-shot filter or the global filter.
    /// </summary>
    private bool m_one_shot_filter_state;
    private bool m_sub_d;

    public SelectionFilterViewModel()
    {
      // Subscribing before the first load means later settings changes refresh the checkboxes
      // through RhinoApp_AppSettingsChanged.
      RhinoApp.AppSettingsChanged += RhinoApp_AppSettingsChanged;
      // GetAppFilterState raises EventSet around its own assignments, so filling the checkboxes
      // here writes nothing back to settings.
      GetAppFilterState();
    }

    /// <summary>
    /// While true, the checkbox setters and Disable only store the value and skip writing to
    /// ApplicationSettings. This stops a reload from settings feeding back into the same settings.
    /// </summary>
    public bool EventSet { get; set; }

    public bool LostFocus { get; set; }

    public bool OneShotFilterState
    {
      get => m_one_shot_filter_state;
      set
      {
        if (!SetProperty(value, ref m_one_shot_filter_state))
          return;
        if (value)
        {
          // Entering one-shot mode clears the one-shot filter to None. The checkboxes are not
          // reloaded on this path.
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter = ObjectType.None;
        }
        else
        {
          // Leaving one-shot mode reloads from settings. The field is already false at this point,
          // so the reload reads the global filter unless a one-shot filter is still set.
          GetAppFilterState();
        }
        // Both derived properties depend only on this value, so they are raised after every real
        // change in either direction.
        RaisePropertyChanged(nameof(PersistentFilterState));
        RaisePropertyChanged(nameof(DisableCheckBoxVisibilityState));
      }
    }

    //Toggle to indicate should save state or not.
    public bool PersistentFilterState => !OneShotFilterState;

    public bool DisableCheckBoxVisibilityState => !OneShotFilterState;

    private void RhinoApp_AppSettingsChanged(object sender, EventArgs e)
    {
      // EventSet is raised before the reload. GetAppFilterState clears it again before SubObjects
      // is raised, and the last line leaves it false in any case.
      EventSet = true;
      GetAppFilterState();
      // SubObjects has no backing field and reads settings on every get, so it needs an explicit
      // notification for bound controls to refresh.
      RaisePropertyChanged(nameof(SubObjects));
      EventSet = false;
    }

    public void Shown()
    {
      // Resyncs the checkboxes and SubObjects with current settings, using the same steps as the
      // settings-changed handler except for the EventSet assignments.
      GetAppFilterState();
      RaisePropertyChanged(nameof(SubObjects));
    }

    /// <summary>
    /// Set by the SubObjects setter; nothing in this class sets it back to false.
    /// </summary>
    public bool UiLayoutIsDirty { get; set; }

    /// <summary>
    /// Annotations flips Annotation and TextDot together. Reading back checks only the Annotation
    /// bit, so a filter holding TextDot alone shows this box unchecked.
    /// </summary>
    public bool Annotations
    {
      get => m_annotations;
      set
      {
        if (!SetProperty(value, ref m_annotations))
          return;
        // Skipping write-back here is what lets GetAppFilterState assign this property without
        // XOR-ing the bits it has just read.
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.Annotation | ObjectType.TextDot;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.Annotation | ObjectType.TextDot;
      }
    }

    public bool Blocks
    {
      get => m_blocks;
      set
      {
        if (!SetProperty(value, ref m_blocks))
          return;
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.InstanceReference;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.InstanceReference;
      }
    }

    public bool ControlPoints
    {
      get => m_control_points;
      set
      {
        if (!SetProperty(value, ref m_control_points))
          return;
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.Grip;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.Grip;
      }
    }

    /// <summary>
    /// Curves sets or clears Curve and MeshEdge explicitly instead of XOR-ing them, so the result
    /// does not depend on the previous bits. With only MeshEdge set the box reads checked, and
    /// unchecking it clears both bits.
    /// </summary>
    public bool Curves
    {
      get => m_curves;
      set
      {
        if (!SetProperty(value, ref m_curves))
          return;
        if (EventSet)
          return;
        // Works on a local copy of the chosen filter and writes it back to the same filter at the
        // end.
        var curve_filter = m_one_shot_filter_state ? ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter : ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter;
        if (value)
          curve_filter |= ObjectType.Curve | ObjectType.MeshEdge;
        else
          curve_filter &= ~(ObjectType.Curve | ObjectType.MeshEdge);
        if (m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter = curve_filter;
        else
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter = curve_filter;
      }
    }

    public bool Hatches
    {
      get => m_hatches;
      set
      {
        if (!SetProperty(value, ref m_hatches))
          return;
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.Hatch;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.Hatch;
      }
    }

    public bool Lights
    {
      get => m_lights;
      set
      {
        if (!SetProperty(value, ref m_lights))
          return;
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.Light;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.Light;
      }
    }

    public bool Meshes
    {
      get => m_meshes;
      set
      {
        if (!SetProperty(value, ref m_meshes))
          return;
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.Mesh;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.Mesh;
      }
    }

    public bool Others
    {
      get => m_others;
      set
      {
        if (!SetProperty(value, ref m_others))
          return;
        if (EventSet)
          return;
        // Others toggles five object types together as one group. The reading side treats the box
        // as checked when any one of the five is set.
        ObjectType others = ObjectType.Cage | ObjectType.ClipPlane | ObjectType.MorphControl | ObjectType.Detail | ObjectType.Phantom;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= others;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= others;
      }
    }

    public bool Points
    {
      get => m_points;
      set
      {
        if (!SetProperty(value, ref m_points))
          return;
        if (EventSet)
          return;
        // Point, BrepVertex and MeshVertex are toggled together. The box reads back as checked
        // when any one of them is set.
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.Point | ObjectType.BrepVertex | ObjectType.MeshVertex;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.Point | ObjectType.BrepVertex | ObjectType.MeshVertex;
      }
    }

    public bool PointClouds
    {
      get => m_point_clouds;
      set
      {
        if (!SetProperty(value, ref m_point_clouds))
          return;
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.PointSet;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.PointSet;
      }
    }

    /// <summary>
    /// PolySurfaces and Surfaces share the Brep and Extrusion bits. Checking adds PolysrfFilter,
    /// Brep and Extrusion. Unchecking removes only PolysrfFilter while Surfaces is still checked,
    /// and removes all three otherwise.
    /// </summary>
    public bool PolySurfaces
    {
      get => m_poly_surfaces;
      set
      {
        if (!SetProperty(value, ref m_poly_surfaces))
          return;
        if (EventSet)
          return;
        if (value)
        {
          if (m_one_shot_filter_state)
            ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter |= ObjectType.PolysrfFilter | ObjectType.Brep | ObjectType.Extrusion;
          else
            ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter |= ObjectType.PolysrfFilter | ObjectType.Brep | ObjectType.Extrusion;
        }
        else
        {
          if (m_one_shot_filter_state)
          {
            if (Surfaces)
              ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter &= ~ObjectType.PolysrfFilter;
            else
              ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter &= ~(ObjectType.PolysrfFilter | ObjectType.Brep | ObjectType.Extrusion);
          }
          else
          {
            if (Surfaces)
              ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter &= ~ObjectType.PolysrfFilter;
            else
              ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter &= ~(ObjectType.PolysrfFilter | ObjectType.Brep | ObjectType.Extrusion);
          }
        }
      }
    }

    public bool SubD
    {
      get => m_sub_d;
      set
      {
        if (!SetProperty(value, ref m_sub_d))
          return;
        if (EventSet)
          return;
        if (!m_one_shot_filter_state)
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter ^= ObjectType.SubD;
        else
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter ^= ObjectType.SubD;
      }
    }

    /// <summary>
    /// Checking adds Surface, Brep, MeshFace and Extrusion. For example, with both boxes checked,
    /// turning Surfaces off while PolySurfaces stays checked removes only Surface and MeshFace.
    /// That leaves PolysrfFilter, Brep and Extrusion set.
    /// </summary>
    public bool Surfaces
    {
      get => m_surfaces;
      set
      {
        if (!SetProperty(value, ref m_surfaces))
          return;
        if (EventSet)
          return;
        if (m_one_shot_filter_state)
        {
          if (value)
            ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter |= ObjectType.Surface | ObjectType.Brep | ObjectType.MeshFace | ObjectType.Extrusion;
          else
          {
            if (PolySurfaces)
              ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter &= ~(ObjectType.Surface | ObjectType.MeshFace);
            else
              ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter &= ~(ObjectType.Surface | ObjectType.Brep | ObjectType.MeshFace | ObjectType.Extrusion);
          }
        }
        else
        {
          if (value)
            ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter |= ObjectType.Surface | ObjectType.Brep | ObjectType.MeshFace | ObjectType.Extrusion;
          else
          {
            if (PolySurfaces)
              ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter &= ~(ObjectType.Surface | ObjectType.MeshFace);
            else
              ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter &= ~(ObjectType.Surface | ObjectType.Brep | ObjectType.MeshFace | ObjectType.Extrusion);
          }
        }
      }
    }

    /// <summary>
    /// Disable is the inverse of SelectionFilterSettings.Enabled. Write-back is skipped while
    /// EventSet is true, but CheckBoxEnabledState is raised in both cases, so its bindings refresh
    /// on reloads too.
    /// </summary>
    public bool Disable
    {
      get => m_disable;
      set
      {
        if (!SetProperty(value, ref m_disable))
          return;
        if (!EventSet)
          ApplicationSettings.SelectionFilterSettings.Enabled = !value;
        RaisePropertyChanged(nameof(CheckBoxEnabledState));
      }
    }

    public bool CheckBoxEnabledState => !Disable;

    public bool SubObjects
    {
      // Reads settings on each get and has no backing field, so change notifications for it come
      // only from the settings handler and Shown.
      get => ApplicationSettings.SelectionFilterSettings.SubObjectSelect;
      set
      {
        ApplicationSettings.SelectionFilterSettings.SubObjectSelect = value;
        // Marks the layout dirty on every set, even when the value is the same.
        UiLayoutIsDirty = true;
      }
    }

    public void OneShotSelectionValidateOnLostFocus()
    {
      //Confirm that any checked object have One Shot set to ON. If not then turn One Shot OFF.
      if (Annotations || Blocks || ControlPoints || Curves || Hatches || Lights || Meshes || Others || Points ||
          PointClouds || PolySurfaces || Surfaces || SubD)
        return;
      // Setting the property to false reloads only when it was true. The explicit
      // GetAppFilterState below also reloads when one-shot mode was already off.
      OneShotFilterState = false;
      GetAppFilterState();
    }

    /// <summary>
    /// Uses the same mapping as GetAppFilterState but does not raise EventSet itself. Whether these
    /// assignments write back to settings depends on the EventSet value the caller left. EventSet
    /// always ends false.
    /// </summary>
    public void FilterEvent()
    {
      ObjectType filter = ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter;
      if (m_one_shot_filter_state)
        filter = ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter;
      // The one-shot filter wins whenever it is non-empty, even outside one-shot mode. In one-shot
      // mode with an empty one-shot filter, the filter is None and every box reads unchecked.
      if (ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter != ObjectType.None)
        filter = ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter;
      Disable = !ApplicationSettings.SelectionFilterSettings.Enabled;
      Annotations = (filter & ObjectType.Annotation) != ObjectType.None;
      Blocks = (filter & ObjectType.InstanceReference) != ObjectType.None;
      ControlPoints = (filter & ObjectType.Grip) != ObjectType.None;
      Curves = (filter & ObjectType.Curve) != ObjectType.None || (filter & ObjectType.MeshEdge) != ObjectType.None;
      Hatches = (filter & ObjectType.Hatch) != ObjectType.None;
      Lights = (filter & ObjectType.Light) != ObjectType.None;
      Meshes = (filter & ObjectType.Mesh) != ObjectType.None;
      Others = (filter & ObjectType.Cage) != ObjectType.None || (filter & ObjectType.ClipPlane) != ObjectType.None ||
               (filter & ObjectType.MorphControl) != ObjectType.None || (filter & ObjectType.Detail) != ObjectType.None || (filter & ObjectType.Phantom) != ObjectType.None;
      Points = (filter & ObjectType.Point) != ObjectType.None || (filter & ObjectType.BrepVertex) != ObjectType.None || (filter & ObjectType.MeshVertex) != ObjectType.None;
      PointClouds = (filter & ObjectType.PointSet) != ObjectType.None;
      // Stricter than GetAppFilterState. PolySurfaces needs PolysrfFilter, Brep and Extrusion all
      // set, and Surfaces needs Surface, Brep, MeshFace and Extrusion all set.
      PolySurfaces = (filter & ObjectType.PolysrfFilter) != ObjectType.None && (filter & ObjectType.Brep) != ObjectType.None && (filter & ObjectType.Extrusion) != ObjectType.None;
      Surfaces = (filter & ObjectType.Surface) != ObjectType.None && (filter & ObjectType.Brep) != ObjectType.None && (filter & ObjectType.MeshFace) != ObjectType.None && (filter & ObjectType.Extrusion) != ObjectType.None;
      SubD = (filter & ObjectType.SubD) != ObjectType.None;
      EventSet = false;
      // Runs after the checkboxes are settled. If all thirteen ended up checked, the active filter
      // is replaced with AnyObject.
      ResetAnyObject();
    }

    public void GetAppFilterState()
    {
      // EventSet stays raised for the whole mapping, so the setters only store values and never
      // XOR bits back into the filter they were read from.
      EventSet = true;
      ObjectType filter = ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter;
      // Uses the one-shot filter in one-shot mode or whenever that filter is non-empty; otherwise
      // uses the global filter.
      if (m_one_shot_filter_state || ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter != ObjectType.None)
        filter = ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter;
      Disable = !ApplicationSettings.SelectionFilterSettings.Enabled;
      Annotations = (filter & ObjectType.Annotation) != ObjectType.None;
      Blocks = (filter & ObjectType.InstanceReference) != ObjectType.None;
      ControlPoints = (filter & ObjectType.Grip) != ObjectType.None;
      Curves = (filter & ObjectType.Curve) != ObjectType.None || (filter & ObjectType.MeshEdge) != ObjectType.None;
      Hatches = (filter & ObjectType.Hatch) != ObjectType.None;
      Lights = (filter & ObjectType.Light) != ObjectType.None;
      Meshes = (filter & ObjectType.Mesh) != ObjectType.None;
      Others = (filter & ObjectType.Cage) != ObjectType.None || (filter & ObjectType.ClipPlane) != ObjectType.None ||
               (filter & ObjectType.MorphControl) != ObjectType.None || (filter & ObjectType.Detail) != ObjectType.None || (filter & ObjectType.Phantom) != ObjectType.None;
      Points = (filter & ObjectType.Point) != ObjectType.None || (filter & ObjectType.BrepVertex) != ObjectType.None || (filter & ObjectType.MeshVertex) != ObjectType.None;
      PointClouds = (filter & ObjectType.PointSet) != ObjectType.None;
      // Looser than FilterEvent. PolysrfFilter alone checks PolySurfaces, and either Surface or
      // MeshFace checks Surfaces, so a filter holding only Brep and Extrusion leaves both boxes
      // unchecked.
      PolySurfaces = (filter & ObjectType.PolysrfFilter) != ObjectType.None;
      Surfaces = (filter & ObjectType.Surface) != ObjectType.None || (filter & ObjectType.MeshFace) != ObjectType.None;
      SubD = (filter & ObjectType.SubD) != ObjectType.None;
      EventSet = false;
      // ResetAnyObject writes settings directly rather than through a setter, so clearing EventSet
      // first has no effect on it.
      ResetAnyObject();
    }

    //Mouse Right-Click events
    public string ControlId { get; set; }
    public string LastControlId { get; set; }

    public bool ControlIdCheckState { get; set; }

    //player cares if this was pushed then released (One Push Button).
    public void PlayRightClickState(ObjectType? obj)
    {
      // Check if the control is the Disable checkbox or SubObject checkbox
      if (ControlId == nameof(Disable) || ControlId == nameof(SubObjects))
      {
        // A right-click on Disable rewrites only the global filter, even in one-shot mode. A
        // right-click on SubObjects flips sub-object selection.
        if (ControlId == nameof(Disable))
        {
          // Set filter to all if nothing is checked; otherwise, set filter to none.
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter = !IsAnyChecked() ? ObjectType.AnyObject : ObjectType.None;
        }

        if (ControlId == nameof(SubObjects))
          SubObjects = !SubObjects;
      }
      else
      {
        // Any other control id goes to the handler for the filter currently in use, and obj is
        // passed through unchanged.
        if (OneShotFilterState)
          OneShotFilterRightClick(obj);
        else
          GlobalGeometryFilterRightClick(obj);
      }
    }

    /// <summary>
    /// In one-shot mode, a right-click isolates the clicked type, and a right-click on the already
    /// isolated type restores the saved filter. Example from an empty filter with obj = Curve: the
    /// filter becomes Curve and the saved state becomes AnyObject ^ Curve. A second right-click on
    /// Curve finds filters == Curve, so the filter becomes AnyObject ^ Curve.
    /// </summary>
    private void OneShotFilterRightClick(ObjectType? obj)
    {
      // A null type changes nothing.
      if (obj is null)
        return;
      // Unbox the nullable into a non-nullable ObjectType variable
      ObjectType obj2 = obj.Value;
      ObjectType filters = ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter;
      //Filter is none
      if (filters == ObjectType.None)
      {
        RecordPreviousState();
        // RecordPreviousState has just stored the empty filter. It is overwritten with AnyObject
        // XOR the clicked type, so a later restore gives AnyObject with those bits removed where
        // AnyObject contains them.
        PreviousFilterState.OneShotFilterState = ObjectType.AnyObject;
        PreviousFilterState.OneShotFilterState ^= obj2;
        ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter = obj2;
        return;
      }
      //Filter already exist - so block out an object type
      if ((filters & obj2) != 0)
      {
        //An different object is selected. switch the filters over
        if (filters != obj2)
        {
          // The filter overlaps the clicked type but holds more than it. The wider filter is
          // saved, then the clicked type is isolated.
          RecordPreviousState();
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter = obj2;
        }
        else
          //Any object was selected right click so lets toggle back
        {
          // Restores first, then records, so the snapshot now holds the restored filter. A further
          // right-click on this type no longer overlaps it, so that type is isolated again.
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter = PreviousFilterState.OneShotFilterState;
          RecordPreviousState();
        }
      }
      else
        //Create a new filter
      {
        // With no overlap, the clicked type replaces the filter outright after the current state
        // is saved.
        RecordPreviousState();
        ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter = obj2;
      }
    }

    /// <summary>
    /// Follows the same steps as OneShotFilterRightClick, applied to the global filter and
    /// PreviousFilterState.GlobalFilterState.
    /// </summary>
    private void GlobalGeometryFilterRightClick(ObjectType? obj)
    {
      if (obj is null)
        return;
      // Unbox the nullable into a non-nullable ObjectType variable
      ObjectType obj2 = obj.Value;
      ObjectType filters = ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter;
      //Filter is none
      if (filters == ObjectType.None)
      {
        RecordPreviousState();
        PreviousFilterState.GlobalFilterState = ObjectType.AnyObject;
        PreviousFilterState.GlobalFilterState ^= obj2;
        ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter = obj2;
        return;
      }
      //Filter already exist - so block out an object type
      if ((filters & obj2) != 0)
      {
        //An different object is selected. switch the filters over
        if (filters != obj2)
        {
          RecordPreviousState();
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter = obj2;
        }
        else
          //Any object was selected right click so lets toggle back
        {
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter = PreviousFilterState.GlobalFilterState;
          RecordPreviousState();
        }
      }
      else
      {
        //Create a new filter
        RecordPreviousState();
        ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter = obj2;
      }
    }

    /// <summary>
    /// Returns on the first checked box it finds. Returns false only when all thirteen are
    /// unchecked.
    /// </summary>
    private bool IsAnyChecked()
    {
      // Check all ObjectType checkboxes and return true if any are checked.
      if (Annotations)
        return true;
      if (Blocks)
        return true;
      if (ControlPoints)
        return true;
      if (Curves)
        return true;
      if (Hatches)
        return true;
      if (Lights)
        return true;
      if (Meshes)
        return true;
      if (Others)
        return true;
      if (Points)
        return true;
      if (PointClouds)
        return true;
      if (PolySurfaces)
        return true;
      if (Surfaces)
        return true;
      if (SubD)
        return true;
      return false;
    }

    /// <summary>
    /// Maps a control id to its checkbox value. Ids are compared case-sensitively, and any unknown
    /// id returns false.
    /// </summary>
    private bool IsChecked(string id)
    {
      switch (id)
      {
        case nameof(Annotations):
          return Annotations;
        case nameof(Blocks):
          return Blocks;
        case nameof(ControlPoints):
          return ControlPoints;
        case nameof(Curves):
          return Curves;
        case nameof(Hatches):
          return Hatches;
        case nameof(Lights):
          return Lights;
        case nameof(Meshes):
          return Meshes;
        case nameof(Others):
          return Others;
        case nameof(Points):
          return Points;
        case nameof(PointClouds):
          return PointClouds;
        // This id is the literal "Polysurfaces", not nameof(PolySurfaces), so only that exact
        // spelling matches.
        case "Polysurfaces":
          return PolySurfaces;
        case nameof(Surfaces):
          return Surfaces;
        case nameof(SubD):
          return SubD;
      }

      return false;
    }

    /// <summary>
    /// Sets the checkbox named by id through its property, so write-back follows the usual EventSet
    /// rule. Unknown ids change nothing, and PolySurfaces again matches only "Polysurfaces".
    /// </summary>
    private void UpdateControl(string id, bool check)
    {
      switch (id)
      {
        case nameof(Annotations):
          Annotations = check;
          return;
        case nameof(Blocks):
          Blocks = check;
          return;
        case nameof(ControlPoints):
          ControlPoints = check;
          return;
        case nameof(Curves):
          Curves = check;
          return;
        case nameof(Hatches):
          Hatches = check;
          return;
        case nameof(Lights):
          Lights = check;
          return;
        case nameof(Meshes):
          Meshes = check;
          return;
        case nameof(Others):
          Others = check;
          return;
        case nameof(Points):
          Points = check;
          return;
        case nameof(PointClouds):
          PointClouds = check;
          return;
        case "Polysurfaces":
          PolySurfaces = check;
          return;
        case nameof(Surfaces):
          Surfaces = check;
          return;
        case nameof(SubD):
          SubD = check;
          return;
      }
    }

    /// <summary>
    /// Assigns each property in order, so with EventSet false each box that changes edits the
    /// filter by its own rule. For example, with both checked and check false, PolySurfaces sees
    /// Surfaces still true and removes only PolysrfFilter. Surfaces then sees PolySurfaces false
    /// and removes Surface, Brep, MeshFace and Extrusion.
    /// </summary>
    private void SetAllCheckboxes(bool check)
    {
      Annotations = check;
      Blocks = check;
      ControlPoints = check;
      Curves = check;
      Hatches = check;
      Lights = check;
      Meshes = check;
      Others = check;
      Points = check;
      PointClouds = check;
      PolySurfaces = check;
      Surfaces = check;
      SubD = check;
    }

    private bool HasGlobalStateChanged()
    {
      // Compares the active filter, global or one-shot by mode, with the snapshot for the same
      // mode. Both values are converted to long before comparing.
      long filter_data = Convert.ToInt64(ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter);
      if (m_one_shot_filter_state)
        filter_data = Convert.ToInt64(ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter);
      long preview_filter = Convert.ToInt64(PreviousFilterState.GlobalFilterState);
      if (m_one_shot_filter_state)
        preview_filter = Convert.ToInt64(PreviousFilterState.OneShotFilterState);
      if (preview_filter != filter_data)
        return true;
      return false;
    }

    private bool ResetAnyObject()
    {
      // Only when all thirteen boxes are checked does this set the active filter to AnyObject,
      // rather than the union of the checkbox bits, and return true. Otherwise settings are left
      // alone.
      if (Annotations && Blocks && ControlPoints && Curves && Hatches && Lights && Meshes &&
          Others && PointClouds && Points && PolySurfaces && Surfaces && SubD)
      {
        if (OneShotFilterState)
          ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter = ObjectType.AnyObject;
        else
          ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter = ObjectType.AnyObject;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Static, so one snapshot is shared by every SelectionFilterViewModel instance and outlives
    /// any single instance.
    /// </summary>
    public static PreviousFilterState PreviousFilterState = new PreviousFilterState();

    /// <summary>
    /// Copies the checkbox values and both filters. The right-click handlers call it before
    /// changing a filter so that they can restore from it later.
    /// </summary>
    public void RecordPreviousState()
    {
      PreviousFilterState.Annotation = Annotations;
      PreviousFilterState.Blocks = Blocks;
      PreviousFilterState.ControlPoints = ControlPoints;
      PreviousFilterState.Curves = Curves;
      PreviousFilterState.Hatches = Hatches;
      PreviousFilterState.Lights = Lights;
      PreviousFilterState.Meshes = Meshes;
      PreviousFilterState.Others = Others;
      PreviousFilterState.PointClouds = PointClouds;
      PreviousFilterState.Points = Points;
      PreviousFilterState.PolySurfaces = PolySurfaces;
      PreviousFilterState.Surfaces = Surfaces;
      PreviousFilterState.SubD = SubD;
      // True when the one-shot filter in the current state is non-zero as a uint.
      PreviousFilterState.OneShot = (uint)ApplicationSettings.SelectionFilterSettings
                                    .GetCurrentState().OneShotGeometryFilter != 0;
      PreviousFilterState.GlobalFilterState = ApplicationSettings.SelectionFilterSettings.GlobalGeometryFilter;
      PreviousFilterState.OneShotFilterState = ApplicationSettings.SelectionFilterSettings.OneShotGeometryFilter;
    }
  }

  /// <summary>
  /// Holds the last recorded filter state. RecordPreviousState fills it, and the right-click
  /// handlers and HasGlobalStateChanged read it.
  /// </summary>
  public class PreviousFilterState
  {
    public ObjectType OneShotFilterState { get; set; }
    public bool Annotation { get; set; }
    public bool Blocks { get; set; }
    public bool ControlPoints { get; set; }
    public bool Curves { get; set; }
    public bool Hatches { get; set; }
    public bool Lights { get; set; }

    public bool Meshes { get; set; }
    public bool Others { get; set; }
    public bool Points { get; set; }
    public bool PointClouds { get; set; }
    public bool PolySurfaces { get; set; }
    public bool Surfaces { get; set; }
    public bool SubD { get; set; }
    public int LastSelection { get; set; }

    public bool OneShot { get; set; }

    /// <summary>
    /// Starts as AnyObject, so a restore before any snapshot sets the global filter to AnyObject.
    /// OneShotFilterState starts at the default value of ObjectType.
    /// </summary>
    public ObjectType GlobalFilterState { get; set; } = ObjectType.AnyObject;
  }
}
