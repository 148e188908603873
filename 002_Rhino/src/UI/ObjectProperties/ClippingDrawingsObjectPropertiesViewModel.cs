/*
 * Presents clipping-plane settings, read through SectionToolsCall for every selected clipping
 * plane, as bindable properties, and builds a tree of model and layout viewports showing where
 * those planes apply. OnUpdate clears the setup flag and calls UpdateHostData. That method reads
 * the host's selection, rebuilds the viewport tree through GetViews and CreateTreeViewItemData,
 * and then merges each setting across the selection in VariesCheck. A setting that differs between
 * objects becomes null for a checkbox, a leading "(varies)" row for a combo box, or the "(varies)"
 * text for a point. The shared m_setup flag is true only while UpdateHostData runs; it blocks
 * re-entry and changes how AutoUpdate treats null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Runtime;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// View model for the clipping-plane page; all displayed values are recomputed from the host's
  /// current selection on each update.
  /// </summary>
  internal class ClippingDrawingsObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Supplies the selected objects; the selection is read again on every UpdateHostData call.
    /// </summary>
    readonly ObjectPropertiesPageHost m_host;

    /// <summary>
    /// True only while UpdateHostData is filling the view model, so setters and refresh calls can
    /// tell population apart from user edits.
    /// </summary>
    bool m_setup;
    /// <summary>
    /// Nullable checkbox states use null for "differs between selected objects".
    /// </summary>
    bool? m_auto_update;
    bool? m_in_place;
    double m_angle;
    int m_label_option_selected_index; // combobox
    string m_placement_point_string;
    string m_reference_point_string;
    int m_properties_options_selected_index; // combobox
    bool? m_create_section_hatch;
    bool? m_create_section_surface;
    bool? m_add_background;
    bool? m_tangents;
    bool? m_hidden;
    bool? m_silhouette;
    int m_projection_options_selected_index; // combobox
    string m_target_point_string;
    /// <summary>
    /// Shared "(varies)" label, used both as an inserted first combo-box row and as the text of
    /// point fields that differ.
    /// </summary>
    readonly string m_varies = Localization.LocalizeString("(varies)", 4365);
    /// <summary>
    /// Root items of the viewport tree, cleared and rebuilt by GetViews.
    /// </summary>
    public FilterCollection<ClippingPlaneTreeGridItem> FilteredTreeGridSelections { get; set; } = new FilterCollection<ClippingPlaneTreeGridItem>();

    public TreeGridItemCollection TreeGridItemCollection { get; set; } = new TreeGridItemCollection();

    public RhinoDoc Document { get; set; } = RhinoDoc.ActiveDoc;

    public List<ClippingPlaneObject> ClippingPlaneObjects { get; set; } = new List<ClippingPlaneObject>();

    /// <summary>
    /// Fixed label choices; SetLabelOptions copies this list and never changes it, so the indices 0
    /// None, 1 Dot, 2 Text stay stable.
    /// </summary>
    readonly List<string> m_label_options_defaults = new List<string>
    {
      Localization.LocalizeString("None", 4366),
      Localization.LocalizeString("Dot", 4367),
      Localization.LocalizeString("Text", 4368)
    };

    /// <summary>
    /// Bound list that may carry an extra "(varies)" row at index 0, shifting every default entry
    /// up by one.
    /// </summary>
    List<string> m_label_options = new List<string>();

    readonly List<string> m_properties_options_defaults = new List<string>
    {
      Localization.LocalizeString("From input objects", 4369),
      Localization.LocalizeString("By output layers", 4370),
      Localization.LocalizeString("Use source layers", 4371),
    };

    List<string> m_properties_options = new List<string>();

    readonly List<string> m_projection_options_defaults = new List<string>
    {
      Localization.LocalizeString("Parallel and Reflected", 4372),
      Localization.LocalizeString("Parallel", 4373),
      Localization.LocalizeString("Perspective", 4374),
      Localization.LocalizeString("Reflected", 5518)
    };
    List<string> m_projection_options = new List<string>();

    public ClippingDrawingsObjectPropertiesViewModel(ObjectPropertiesPageHost host)
    {
      m_host = host;
    }

    /// <summary>
    /// While true, OnUpdate ignores selection updates entirely.
    /// </summary>
    public bool PauseMacMessages { get; set; } = false;

    public bool? AutoUpdate
    {
      get => m_auto_update;
      set
      {
        // A null from the UI outside setup is refused: the stored value stays, and raising the
        // change makes the binding re-read it, so the checkbox snaps back out of the indeterminate
        // state.
        if (value == null && !m_setup)
        {
          RaisePropertyChanged(nameof(AutoUpdate));
          return;
        }

        // ModifyObjects is reached only when the value actually changed.
        if (!SetProperty(value, ref m_auto_update))
          return;

        ModifyObjects();
      }
    }

    public bool? InPlace
    {
      get => m_in_place;
      set
      {
        // AngleControlsEnabled is derived from InPlace, so it has to be re-announced after every
        // change.
        SetProperty(value, ref m_in_place);
        RaisePropertyChanged(nameof(AngleControlsEnabled));
      }
    }

    public double Angle
    {
      get => m_angle;
      set => SetProperty(value, ref m_angle);
    }

    public void OnAngleClick()
    {
    }

    /// <summary>
    /// An indeterminate InPlace (null) counts as off, so the angle controls are disabled when the
    /// selection disagrees.
    /// </summary>
    public bool AngleControlsEnabled => InPlace ?? false;

    public List<string> LabelOptions => m_label_options;

    void SetLabelOptions(bool varies)
    {
      // Each call builds a fresh copy of the defaults and prepends "(varies)" when needed; a
      // selected index of 0 then means "(varies)" instead of "None".
      m_label_options = new List<string>(m_label_options_defaults);
      if (varies)
        m_label_options.Insert(0, m_varies);

      RaisePropertyChanged(nameof(LabelOptions));
    }

    public int LabelOptionSelectedIndex
    {
      get => m_label_option_selected_index;
      set => SetProperty(value, ref m_label_option_selected_index);
    }

    public string ReferencePointString
    {
      get => m_reference_point_string;
      set => SetProperty(value, ref m_reference_point_string);
    }

    public void OnReferencePointClick()
    {
    }

    public string PlacementPointString
    {
      get => m_placement_point_string;
      set => SetProperty(value, ref m_placement_point_string);
    }

    public void OnPlacementPointClick()
    {
    }

    public List<string> PropertiesOptions => m_properties_options;

    void SetPropertiesOptions(bool varies)
    {
      m_properties_options = new List<string>(m_properties_options_defaults);
      if (varies)
        m_properties_options.Insert(0, m_varies);

      RaisePropertyChanged(nameof(PropertiesOptions));
    }

    public int PropertiesOptionsSelectedIndex
    {
      get => m_properties_options_selected_index;
      set => SetProperty(value, ref m_properties_options_selected_index);
    }

    public bool? CreateSectionHatch
    {
      get => m_create_section_hatch;
      set => SetProperty(value, ref m_create_section_hatch);
    }


    public bool? CreateSectionSurface
    {
      get => m_create_section_surface;
      set => SetProperty(value, ref m_create_section_surface);
    }


    public bool? AddBackground
    {
      get => m_add_background;
      set
      {
        // Both enabled-flags below depend on AddBackground, so they are raised after the stored
        // value changes.
        SetProperty(value, ref m_add_background);
        RaisePropertyChanged(nameof(TargetPointEnabled));
        RaisePropertyChanged(nameof(BackgroundFeaturesEnabled));
      }
    }
    /// <summary>
    /// A null (mixed) background setting disables the background options.
    /// </summary>
    public bool BackgroundFeaturesEnabled => AddBackground ?? false;

    public bool? Tangents
    {
      get => m_tangents;
      set => SetProperty(value, ref m_tangents);
    }

    public bool? Hidden
    {
      get => m_hidden;
      set => SetProperty(value, ref m_hidden);
    }

    public bool? Silhouette
    {
      get => m_silhouette;
      set => SetProperty(value, ref m_silhouette);
    }

    public List<string> ProjectionOptions => m_projection_options;

    public int ProjectionOptionsSelectedIndex
    {
      get => m_projection_options_selected_index;
      set
      {
        // The target point is enabled only for one projection index, so it is re-evaluated on
        // every selection change.
        SetProperty(value, ref m_projection_options_selected_index);
        RaisePropertyChanged(nameof(TargetPointEnabled));
      }
    }

    void SetProjectionOptions(bool varies)
    {
      m_projection_options = new List<string>(m_projection_options_defaults);
      if (varies)
        m_projection_options.Insert(0, m_varies);

      RaisePropertyChanged(nameof(ProjectionOptions));
    }

    public string TargetPointString
    {
      get => m_target_point_string;
      set => SetProperty(value, ref m_target_point_string);
    }

    public void OnTargetPointClick()
    {
    }

    /// <summary>
    /// The offset handles the optional "(varies)" row: without it, Count 4 minus 4 plus 2 gives
    /// index 2; with it, Count 5 gives index 3, the row where Perspective now sits.
    /// </summary>
    public bool TargetPointEnabled => BackgroundFeaturesEnabled && ProjectionOptionsSelectedIndex == m_projection_options.Count - m_projection_options_defaults.Count + 2; // 2 = Perspective

    public void OnAllViewportsClick()
    {
    }

    public void OnNoneViewportsClick()
    {
    }

    /// <summary>
    /// Merges every setting across the selected clipping planes: the first qualifying object sets
    /// the reference value, and any later object that disagrees sets the matching varies flag.
    /// Results go straight into the backing fields, which skips setter side effects such as
    /// ModifyObjects, and the changes are announced together at the end.
    /// </summary>
    void VariesCheck()
    {
      bool auto_update_set = false;
      bool auto_update_bool = false;
      bool auto_update_varies = false;

      bool in_place_set = false;
      bool in_place_bool = false;
      bool in_place_varies = false;

      bool create_section_hatch_set = false;
      bool create_section_hatch_bool = false;
      bool create_section_hatch_varies = false;

      bool create_section_surface_set = false;
      bool create_section_surface_bool = false;
      bool create_section_surface_varies = false;

      bool add_background_set = false;
      bool add_background_bool = false;
      bool add_background_varies = false;

      bool tangents_set = false;
      bool tangents_bool = false;
      bool tangents_varies = false;

      bool hidden_set = false;
      bool hidden_bool = false;
      bool hidden_varies = false;

      bool silhouette_set = false;
      bool silhouette_bool = false;
      bool silhouette_varies = false;

      bool projection_options_set = false;
      // 0 = Parallel and Reflected
      // 1 = Parallel
      // 2 = Perspective
      // 3 = Reflected
      int projection_options_int = 0;
      bool projection_options_varies = false;

      bool properties_options_set = false;
      // 0 = From input objects
      // 1 = By output layers
      // 2 = Use source layers
      int properties_options_int = 0;
      bool properties_options_varies = false;

      bool show_label_set = false;
      bool show_label_bool = false;
      bool show_label_varies = false;

      bool label_options_set = false;
      int label_options_int = 0;
      bool label_options_varies = false;

      bool placement_point_set = false;
      Point3d placement_point = Point3d.Unset;
      bool placement_point_varies = false;

      bool reference_point_set = false;
      Point3d reference_point = Point3d.Unset;
      bool reference_point_varies = false;

      bool target_point_set = false;
      Point3d target_point = Point3d.Unset;
      bool target_point_varies = false;

      if (ClippingPlaneObjects != null)
      {
        foreach (var clippingPlaneObject in ClippingPlaneObjects)
        {
          if (clippingPlaneObject == null)
            continue;

          var runtimeSerialNumber = clippingPlaneObject.RuntimeSerialNumber;
          // Only objects that SectionToolsCall reports as section objects or layouts take part;
          // any other clipping plane has no effect on the merged values.
          if (!SectionToolsCall.IsSectionObject(runtimeSerialNumber) && !SectionToolsCall.IsLayout(runtimeSerialNumber))
            continue;

          // Once a property is marked as varying, later objects are not queried again for it.
          if (!auto_update_set)
          {
            auto_update_bool = SectionToolsCall.IsAutoUpdate(runtimeSerialNumber);
            auto_update_set = true;
          }
          else if (!auto_update_varies && SectionToolsCall.IsAutoUpdate(runtimeSerialNumber) != auto_update_bool)
            auto_update_varies = true;

          if (!in_place_set)
          {
            in_place_bool = SectionToolsCall.IsProjectInPlace(runtimeSerialNumber);
            in_place_set = true;
          }
          else if (!in_place_varies && SectionToolsCall.IsProjectInPlace(runtimeSerialNumber) != in_place_bool)
            in_place_varies = true;

          if (!create_section_hatch_set)
          {
            create_section_hatch_bool = SectionToolsCall.IsHatch(runtimeSerialNumber);
            create_section_hatch_set = true;
          }
          else if (!create_section_hatch_varies && SectionToolsCall.IsHatch(runtimeSerialNumber) != create_section_hatch_bool)
            create_section_hatch_varies = true;

          if (!create_section_surface_set)
          {
            create_section_surface_bool = SectionToolsCall.IsSurface(runtimeSerialNumber);
            create_section_surface_set = true;
          }
          else if (!create_section_surface_varies && SectionToolsCall.IsSurface(runtimeSerialNumber) != create_section_surface_bool)
            create_section_surface_varies = true;

          if (!add_background_set)
          {
            add_background_bool = SectionToolsCall.IsBackground(runtimeSerialNumber);
            add_background_set = true;
          }
          else if (!add_background_varies && SectionToolsCall.IsBackground(runtimeSerialNumber) != add_background_bool)
            add_background_varies = true;

          if (!tangents_set)
          {
            tangents_bool = SectionToolsCall.IsTangent(runtimeSerialNumber);
            tangents_set = true;
          }
          else if (!tangents_varies && SectionToolsCall.IsTangent(runtimeSerialNumber) != tangents_bool)
            tangents_varies = true;

          if (!hidden_set)
          {
            hidden_bool = SectionToolsCall.IsHidden(runtimeSerialNumber);
            hidden_set = true;
          }
          else if (!hidden_varies && SectionToolsCall.IsHidden(runtimeSerialNumber) != hidden_bool)
            hidden_varies = true;

          if (!silhouette_set)
          {
            silhouette_bool = SectionToolsCall.IsSilhouette(runtimeSerialNumber);
            silhouette_set = true;
          }
          else if (!silhouette_varies && SectionToolsCall.IsSilhouette(runtimeSerialNumber) != silhouette_bool)
            silhouette_varies = true;

          if (!projection_options_set)
          {
            projection_options_int = SectionToolsCall.GetProjectionType(runtimeSerialNumber);
            projection_options_set = true;
          }
          else if (!projection_options_varies && SectionToolsCall.GetProjectionType(runtimeSerialNumber) != projection_options_int)
            projection_options_varies = true;

          if (!properties_options_set)
          {
            properties_options_int = SectionToolsCall.GetPropertyType(runtimeSerialNumber);
            properties_options_set = true;
          }
          else if (!properties_options_varies && SectionToolsCall.GetPropertyType(runtimeSerialNumber) != properties_options_int)
            properties_options_varies = true;

          if (!show_label_set)
          {
            show_label_bool = SectionToolsCall.IsShowLabel(runtimeSerialNumber);
            show_label_set = true;
          }
          else if (!show_label_varies && SectionToolsCall.IsShowLabel(runtimeSerialNumber) != show_label_bool)
            show_label_varies = true;

          if (!label_options_set)
          {
            label_options_int = SectionToolsCall.GetlabelType(runtimeSerialNumber);
            label_options_set = true;
          }
          else if (!label_options_varies && SectionToolsCall.GetlabelType(runtimeSerialNumber) != label_options_int)
            label_options_varies = true;

          if (!placement_point_set)
          {
            placement_point = SectionToolsCall.GetPlacementPoint(runtimeSerialNumber);
            placement_point_set = true;
          }
          else if (!placement_point_varies && !PointsEqual(SectionToolsCall.GetPlacementPoint(runtimeSerialNumber), placement_point))
            placement_point_varies = true;

          if (!reference_point_set)
          {
            reference_point = SectionToolsCall.GetReferencePoint(runtimeSerialNumber);
            reference_point_set = true;
          }
          else if (!reference_point_varies && !PointsEqual(SectionToolsCall.GetReferencePoint(runtimeSerialNumber), reference_point))
            reference_point_varies = true;

          if (!target_point_set)
          {
            target_point = SectionToolsCall.GetTargetPoint(runtimeSerialNumber);
            target_point_set = true;
          }
          else if (!target_point_varies && !PointsEqual(SectionToolsCall.GetTargetPoint(runtimeSerialNumber), target_point))
            target_point_varies = true;
        }
      }

      // Three outcomes: differing values give null, one agreed value gives that value, and no
      // qualifying objects give false.
      m_auto_update = auto_update_varies ? null : (auto_update_set ? (bool?)auto_update_bool : false);
      m_in_place = in_place_varies ? null : (in_place_set ? (bool?)in_place_bool : false);
      m_create_section_hatch = create_section_hatch_varies ? null : (create_section_hatch_set ? (bool?)create_section_hatch_bool : false);
      m_create_section_surface = create_section_surface_varies ? null : (create_section_surface_set ? (bool?)create_section_surface_bool : false);
      m_add_background = add_background_varies ? null : (add_background_set ? (bool?)add_background_bool : false);
      m_tangents = tangents_varies ? null : (tangents_set ? (bool?)tangents_bool : false);
      m_hidden = hidden_varies ? null : (hidden_set ? (bool?)hidden_bool : false);
      m_silhouette = silhouette_varies ? null : (silhouette_set ? (bool?)silhouette_bool : false);

      // The list must be rebuilt before the index is chosen, because "(varies)" takes index 0 when
      // inserted.
      SetProjectionOptions(projection_options_varies);
      // Without the varies row, the projection type from SectionToolsCall is used directly as the
      // list index, matching the order of the defaults list.
      m_projection_options_selected_index = projection_options_varies ? 0 : (projection_options_set ? projection_options_int : 0);

      SetPropertiesOptions(properties_options_varies);
      m_properties_options_selected_index = properties_options_varies ? 0 : (properties_options_set ? properties_options_int : 0);

      // The label counts as mixed when show-label differs, or when all objects show labels but
      // their label types differ; label-type differences among objects that hide labels are
      // ignored.
      var label_varies = show_label_varies || (!show_label_varies && show_label_bool && label_options_varies);
      SetLabelOptions(label_varies);

      if (label_varies)
      {
        m_label_option_selected_index = 0;
      }
      else if (!show_label_varies && show_label_bool)
      {
        // Label type 1 selects index 2 ("Text") and any other type selects index 1 ("Dot"); index
        // 0 ("None") is used when labels are hidden.
        m_label_option_selected_index = label_options_int == 1 ? 2 : 1;
      }
      else
      {
        m_label_option_selected_index = 0;
      }
      // Point text follows the same pattern: "(varies)" when objects differ, formatted coordinates
      // for a valid shared point, and an empty string when the point is unset or no object
      // qualified.
      if (placement_point_varies)
        m_placement_point_string = m_varies;
      else if (placement_point_set && placement_point.IsValid)
        m_placement_point_string = FormatPoint(placement_point);
      else
        m_placement_point_string = string.Empty;

      if (reference_point_varies)
        m_reference_point_string = m_varies;
      else if (reference_point_set && reference_point.IsValid)
        m_reference_point_string = FormatPoint(reference_point);
      else
        m_reference_point_string = string.Empty;

      if (target_point_varies)
        m_target_point_string = m_varies;
      else if (target_point_set && target_point.IsValid)
        m_target_point_string = FormatPoint(target_point);
      else
        m_target_point_string = string.Empty;

      // Every dependent property is raised, including the derived enabled-flags, because the
      // backing fields were written without their setters.
      RaisePropertyChanged(nameof(AutoUpdate));
      RaisePropertyChanged(nameof(InPlace));
      RaisePropertyChanged(nameof(CreateSectionHatch));
      RaisePropertyChanged(nameof(CreateSectionSurface));
      RaisePropertyChanged(nameof(AddBackground));
      RaisePropertyChanged(nameof(BackgroundFeaturesEnabled));
      RaisePropertyChanged(nameof(Tangents));
      RaisePropertyChanged(nameof(Hidden));
      RaisePropertyChanged(nameof(Silhouette));
      RaisePropertyChanged(nameof(ProjectionOptionsSelectedIndex));
      RaisePropertyChanged(nameof(PropertiesOptionsSelectedIndex));
      RaisePropertyChanged(nameof(LabelOptionSelectedIndex));
      RaisePropertyChanged(nameof(PlacementPointString));
      RaisePropertyChanged(nameof(ReferencePointString));
      RaisePropertyChanged(nameof(TargetPointString));
      RaisePropertyChanged(nameof(TargetPointEnabled));
    }

    /// <summary>
    /// Unset or invalid points compare equal to each other and never equal a valid point, so an
    /// all-unset selection does not count as varying.
    /// </summary>
    static bool PointsEqual(Point3d a, Point3d b)
    {
      // Handle unset/invalid points
      if (!a.IsValid && !b.IsValid)
        return true;

      if (a.IsValid != b.IsValid)
        return false;

      // eps is 2^-32 (about 2.3e-10); comparing the squared distance against eps squared (2^-64)
      // avoids a square root.
      const double eps = 1.0 / (1 << 16) / (1 << 16);
      return a.DistanceToSquared(b) <= eps * eps;
    }

    /// <summary>
    /// Invariant culture with up to six decimals and trailing zeros dropped, so (1.5, 0,
    /// -2.1234567) becomes "1.5,0,-2.123457".
    /// </summary>
    static string FormatPoint(Point3d pt)
    {
      return string.Format(CultureInfo.InvariantCulture, "{0:0.######},{1:0.######},{2:0.######}", pt.X, pt.Y, pt.Z);
    }

    /// <summary>
    /// Skips events that contain no clipping planes and any update arriving while PauseMacMessages
    /// is set.
    /// </summary>
    public void OnUpdate(ObjectPropertiesPageEventArgs e)
    {
      if (!e.IncludesObjectsType(ObjectType.ClipPlane))
        return;

      if (PauseMacMessages)
        return;

      // Clearing the flag first lets UpdateHostData run even if an earlier call left it set.
      m_setup = false;
      UpdateHostData();
    }

    public void UpdateHostData()
    {
      // Blocks re-entry while population is in progress.
      if (m_setup)
        return;

      m_setup = true;
      // Document comes from the first selected object and is null for an empty selection, which
      // makes GetViews return early.
      Document = m_host.SelectedObjects.FirstOrDefault()?.Document;
      ClippingPlaneObjects = m_host.SelectedObjects.OfType<ClippingPlaneObject>().ToList();

      TreeGridItemCollection = new TreeGridItemCollection();

      GetViews();

      // On macOS the dimension-style handler is attached here; removing it before adding it keeps
      // a single subscription across repeated updates.
      if (HostUtils.RunningOnOSX)
      {
        RhinoDoc.DimensionStyleTableEvent -= RhinoDoc_DimensionStyleTableEvent;
        RhinoDoc.DimensionStyleTableEvent += RhinoDoc_DimensionStyleTableEvent;
      }

      // Runs after GetViews; both methods depend on ClippingPlaneObjects having been refreshed
      // just above.
      VariesCheck();
      m_setup = false;
    }

    public bool IsObjectPickingActive { get; set; }

    /// <summary>
    /// Rebuilds the two-root tree: "Model Space" holds one item per non-layout view, and "Layout
    /// Space" holds one item per page view, with its detail views as children.
    /// </summary>
    public void GetViews()
    {
      if (Document == null)
        return;

      FilteredTreeGridSelections.Clear();

      var assembly = GetType().Assembly;
      var gridIcon = Icon.FromResource("Rhino.UI.Resources.viewport_grid.png", assembly);
      var layoutIcon = Icon.FromResource("Rhino.UI.Resources.view_layout.png", assembly);
      var detailIcon = Icon.FromResource("Rhino.UI.Resources.Usertext_Full.png", assembly);

      // Viewport ids from all selected planes are collected with duplicates kept, so
      // CreateTreeViewItemData can count how many planes use each viewport.
      var clippingPlaneViewGuids = new List<Guid>();

      foreach (var c in ClippingPlaneObjects)
      {
        Guid[] views = c.ClippingPlaneGeometry.ViewportIds();
        if (views.Any())
          clippingPlaneViewGuids.AddRange(views);
      }

      var modelSpaceItem = new ClippingPlaneTreeGridItem
      {
        IsParent = true,
        ViewName = Localization.LocalizeString("Model Space", 461),
        Image = gridIcon
      };

      var layoutSpaceItem = new ClippingPlaneTreeGridItem
      {
        IsParent = true,
        ViewName = Localization.LocalizeString("Layout Space", 2393),
        Image = layoutIcon
      };

      foreach (var view in Document.Views)
      {
        if (view is RhinoPageView pageView)
        {
          // The layout that holds the active viewport starts expanded.
          bool activeView = Document.Views.ActiveView.ActiveViewportID == view.ActiveViewportID;

          var parentLayoutItem = new ClippingPlaneTreeGridItem
          {
            ViewId = pageView.ActiveViewportID,
            IsLayoutView = true,
            LayoutSerialNumber = pageView.RuntimeSerialNumber,
            ViewName = pageView.PageName,
            IsParent = true,
            Image = layoutIcon,
            Expanded = activeView
          };

          // Details are sorted with non-parallel viewports first (false sorts before true), then
          // by title.
          foreach (var detail in pageView.GetDetailViews().OrderBy(c => c.Viewport
                     .IsParallelProjection).ThenBy(c => c.DescriptiveTitle))
          {
            var addItem = CreateTreeViewItemData(pageView.ActiveViewport.Name, detail.Id, clippingPlaneViewGuids);
            addItem.IsLayoutView = true;
            addItem.DetailIsActive = detail.IsActive;
            addItem.ActiveImage = detailIcon;
            addItem.ViewId = detail.Id;
            addItem.ViewName = detail.DescriptiveTitle;
            addItem.Image = detail.IsActive ? detailIcon : gridIcon;
            addItem.ParentViewId = pageView.ActiveViewportID;
            addItem.DocumentSerialNumber = Document.RuntimeSerialNumber;
            addItem.IsDetail = true;
            addItem.LayoutSerialNumber = pageView.RuntimeSerialNumber;

            parentLayoutItem.Children.Add(addItem);
          }

          // Other layouts expand only if at least one detail is checked or partly checked
          // (IsSelected true or null).
          if (!activeView)
          {
            if (parentLayoutItem.Children.OfType<ClippingPlaneTreeGridItem>().Any(c => c.IsSelected != false))
            {
              parentLayoutItem.Expanded = true;
            }
          }


          parentLayoutItem.ParentViewId = view.ActiveViewportID;
          parentLayoutItem.DocumentSerialNumber = Document.RuntimeSerialNumber;
          layoutSpaceItem.Children.Add(parentLayoutItem);
        }
        else
        {
          var addItem = CreateTreeViewItemData(view.ActiveViewport.Name, view.ActiveViewportID, clippingPlaneViewGuids);
          addItem.ParentViewId = view.ActiveViewportID;
          addItem.Image = gridIcon;
          addItem.DocumentSerialNumber = Document.RuntimeSerialNumber;
          addItem.IsModelSpaceView = true;
          modelSpaceItem.Children.Add(addItem);
        }
      }

      // A root expands when any child, or for layouts any grandchild, is checked or partly
      // checked.
      if (modelSpaceItem.Children.OfType<ClippingPlaneTreeGridItem>().Any(c => c.IsSelected != false))
        modelSpaceItem.Expanded = true;

      if (layoutSpaceItem.Children.OfType<ClippingPlaneTreeGridItem>()
        .Any(c => c.Children.OfType<ClippingPlaneTreeGridItem>().Any(d => d.IsSelected != false)))
        layoutSpaceItem.Expanded = true;

      // If nothing is selected anywhere, the root matching the active view type expands, so at
      // least one root is always open.
      if (!modelSpaceItem.Expanded && !layoutSpaceItem.Expanded)
      {
        if (Document.Views.ActiveView is RhinoPageView)
        {
          layoutSpaceItem.Expanded = true;
        }
        else
        {
          modelSpaceItem.Expanded = true;
        }
      }

      FilteredTreeGridSelections.Add(modelSpaceItem);
      FilteredTreeGridSelections.Add(layoutSpaceItem);

      // The bound collection is refilled from the filtered roots and then announced.
      TreeGridItemCollection.Clear();
      TreeGridItemCollection.AddRange(FilteredTreeGridSelections);
      RaisePropertyChanged(nameof(TreeGridItemCollection));
    }

    /// <summary>
    /// Builds one viewport row whose tri-state check shows how many selected planes use that
    /// viewport. Setup stays true while the fields are assigned and is cleared before the item is
    /// returned.
    /// </summary>
    ClippingPlaneTreeGridItem CreateTreeViewItemData(string viewName, Guid viewId, List<Guid> clippingPlaneViewGuids)
    {
      var planeTreeGridItemData = new ClippingPlaneTreeGridItem
      {
        Setup = true,
        ViewName = viewName,
        ViewId = viewId,
        DocumentSerialNumber = Document.RuntimeSerialNumber,
        Host = m_host
      };

      // Counts how often this viewport id appears across all selected planes.
      var findGuids = clippingPlaneViewGuids.FindAll(c => c.Equals(viewId));

      // Found in as many entries as there are planes gives checked, zero entries gives unchecked,
      // anything else gives partial (null). For example, with 3 planes and 2 hits the row is
      // partial. With no planes selected, both counts are 0 and the row is checked.
      if (findGuids.Count == ClippingPlaneObjects.Count)
      {
        planeTreeGridItemData.IsSelected = true;
      }
      else
      {
        if (!findGuids.Any())
        {
          planeTreeGridItemData.IsSelected = false;
        }
        else
        {
          planeTreeGridItemData.IsSelected = null;
        }
      }

      // Each row keeps the ids of every selected plane, not only the planes that use this
      // viewport.
      planeTreeGridItemData.ClippingPlaneObjectIds = ClippingPlaneObjects.Select(c => c.Id).ToList();

      planeTreeGridItemData.Setup = false;
      return planeTreeGridItemData;
    }

    /// <summary>
    /// Each dimension-style table event adds a one-shot Idle subscription.
    /// </summary>
    void RhinoDoc_DimensionStyleTableEvent(object sender, DimStyleTableEventArgs e)
    {
      RhinoApp.Idle += RhinoApp_Idle;
    }

    void RhinoApp_Idle(object sender, EventArgs e)
    {
      // The handler unsubscribes itself, so it runs once per subscription.
      RhinoApp.Idle -= RhinoApp_Idle;
    }

    void ModifyObjects()
    {
      if (m_setup)
        return;
    }
  }
}
