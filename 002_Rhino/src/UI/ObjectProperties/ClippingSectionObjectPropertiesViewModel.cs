using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.UI.DialogPanels;
using Rhino.Runtime;
using Rhino.Geometry;

namespace Rhino.UI.ObjectProperties
{
  class ClippingSectionObjectPropertiesViewModel : ViewModel
  {
    private RhinoDoc m_document;
    /// <summary>Gets or sets the parent document.</summary>
    public RhinoDoc Document
    {
      get => m_document;
      set => SetProperty(value, ref m_document);
    }

    private RhinoObject[] m_selected_objects;
    /// <summary>Gets or sets the objects that are in the viewmodels context.</summary>
    public RhinoObject[] SelectedObjects
    {
      get => m_selected_objects;
      set => SetProperty(value, ref m_selected_objects);
    }

    /// <summary>Gets or sets the surfaces state.</summary>
    private bool? m_surfaces;
    public bool? Surfaces
    {
      get => m_surfaces;
      set => SetProperty(value, ref m_surfaces);
    }

    /// <summary>Gets or sets the hatch state.</summary>
    private bool? m_hatch;
    public bool? Hatch
    {
      get => m_hatch;
      set => SetProperty(value, ref m_hatch);
    }

    /// <summary>
    /// Gets or sets the selected hatch source index
    /// </summary>
    private int m_selected_source_index;
    public int SelectedSourceIndex
    {
      get => m_selected_source_index;
      set => SetProperty(value, ref m_selected_source_index);
    }

    /// <summary>Gets or sets the selected source list in the drop down.</summary>
    private FilterCollection<string> m_source_list;
    public FilterCollection<string> SourceList
    {
      get => m_source_list;
      set => SetProperty(value, ref m_source_list);
    }

    /// <summary>
    /// Define the list of selectable items in the grip location dropdown
    /// </summary>
    IEnumerable<string> m_layout_grip_list = new[]
    {
      Localization.LocalizeString("Center", 3016), Localization.LocalizeString("Min", 3017), Localization.LocalizeString("Max", 3018)
    };

    /// <summary>
    /// Define the list of selectable items in the projection dropdown
    /// </summary>
    IEnumerable<string> m_layout_projection = new[]
    {
      Localization.LocalizeString("Parallel", 3019), Localization.LocalizeString("Perspective", 3020)
    };

    /// <summary>
    /// Gets or sets the selected section style index for the varies state
    /// </summary>
    private int m_selected_section_style_index_varies;
    public int SelectedSectionStyleIndexVaries
    {
      get => m_selected_section_style_index_varies;
      set => SetProperty(value, ref m_selected_section_style_index_varies);
    }

    /// <summary>
    /// Gets or sets the depth of the clipping plane
    /// </summary>
    private double m_depth;
    public double Depth
    {
      get => m_depth;
      set
      {
        if (!SetProperty(value, ref m_depth))
          return;
        HostModify();
      }
    }

    /// <summary>
    /// Gets or sets if the depth value varies across the selection
    /// </summary>
    private bool m_depth_varies;
    public bool DepthVaries
    {
      get => m_depth_varies;
      set => SetProperty(value, ref m_depth_varies);
    }

    /// <summary>
    /// Gets or set if the depth control is enabled in the ui
    /// </summary>
    private bool m_depth_control_enabled;
    public bool DepthControlEnabled
    {
      get => m_depth_control_enabled;
      set => SetProperty(value, ref m_depth_control_enabled);
    }

    /// <summary>
    /// Gets or sets if the depth value is enabled
    /// </summary>
    private bool? m_depth_enabled;
    public bool? DepthEnabled
    {
      get => m_depth_enabled;
      set
      {
        if (!SetProperty(value, ref m_depth_enabled))
          return;
        // A null (mixed) state converts to false, so the depth control is disabled when planes
        // disagree.
        DepthControlEnabled = Convert.ToBoolean(value);
        HostModify();
      }
    }

    /// <summary>
    /// The attribute name for the clipping plane
    /// </summary>
    private string m_name_attribute;

    /// <summary>
    /// Property to enable/disable the whole layout ui
    /// </summary>
    private bool m_layout_controls_enabled;
    public bool LayoutControlsEnabled
    {
      get => m_layout_controls_enabled;
      set => SetProperty(value, ref m_layout_controls_enabled);
    }

    /// <summary>
    /// Property to set the whole layout surfaces view to on/off
    /// </summary>
    private bool? m_layout_surfaces;
    public bool? LayoutSurfaces
    {
      get => m_layout_surfaces;
      set => SetProperty(value, ref m_layout_surfaces);
    }
    /// <summary>
    /// Property to set the whole layout hatch view to on/off
    /// </summary>
    private bool? m_layout_hatches;
    public bool? LayoutHatches
    {
      get => m_layout_hatches;
      set => SetProperty(value, ref m_layout_hatches);
    }
    /// <summary>
    /// Property to set the whole layout background view to on/off
    /// </summary>
    private bool? m_layout_background;
    public bool? LayoutBackground
    {
      get => m_layout_background;
      set
      {
        if (!SetProperty(value, ref m_layout_background))
          return;
        if (m_setup)
          return;
        // A null state, meaning mixed, is sent as Yes. Only an explicit false sends No. Like the
        // grip, projection and angle setters, this one checks m_setup, so the assignment in
        // VariesCheck does not run the command.
        var val = "Yes";
        if (m_layout_background == false)
          val = "No";
        RhinoApp.RunScript($"-_EditClipping2DLayouts _All=Yes _AddBackground={val} _EnterEnd", false);
      }
    }
    /// <summary>
    /// Property to determine varies event for the layout background
    /// </summary>
    private bool m_layout_background_varies;
    public bool LayoutBackgroundVaries
    {
      get => m_layout_background_varies;
      set => SetProperty(value, ref m_layout_background_varies);
    }
    /// <summary>
    /// Property to determine the location of the 2d layout grip point
    /// </summary>
    public IEnumerable<string> LayoutGripList
    {
      get => m_layout_grip_list;
      set => SetProperty(value, ref m_layout_grip_list);
    }
    /// <summary>
    /// Property to set the value of the layout grip points
    /// </summary>
    private int m_selected_layout_grip_index;
    /// <summary>
    /// Property to control the layout grip point index
    /// </summary>
    public int SelectedLayoutGripIndex
    {
      get => m_selected_layout_grip_index;
      set
      {
        if (!SetProperty(value, ref m_selected_layout_grip_index))
          return;
        // During setup the selected value only mirrors the objects, so no edit command is run.
        if (m_setup)
          return;
        // The index maps to the order of m_layout_grip_list: 0 Center, 1 Min, 2 Max. Any other
        // index falls back to Center.
        var val = "Center";
        if (m_selected_layout_grip_index == 1)
          val = "Min";
        else if(m_selected_layout_grip_index == 2)
          val = "Max";
        RhinoApp.RunScript($"-_EditClipping2DLayouts _All=Yes _Grip={val} _EnterEnd", false);
      }
    }
    /// <summary>
    /// Property to handle the layout projection list against varies event
    /// </summary>
    public IEnumerable<string> LayoutProjection
    {
      get => m_layout_projection;
      set => SetProperty(value, ref m_layout_projection);
    }
    /// <summary>
    /// Property to set the value of the layout projection type
    /// </summary>
    private int m_selected_layout_projection_index;
    /// <summary>
    /// Property to control the layout projection index type
    /// </summary>
    public int SelectedLayoutProjectionIndex
    {
      get => m_selected_layout_projection_index;
      set
      {
        if (!SetProperty(value, ref m_selected_layout_projection_index))
          return;
        if (m_setup)
          return;
        // Index 1 means Perspective. Every other index is sent as Parallel.
        var val = "Parallel";
        if (m_selected_layout_projection_index == 1)
          val = "Perspective";
        RhinoApp.RunScript($"-_EditClipping2DLayouts _All=Yes _Projection={val} _EnterEnd", false);
      }
    }
    /// <summary>
    /// Property to set the layout angle value
    /// </summary>
    private double m_layout_angle;
    /// <summary>
    /// Property to control the layout angle type
    /// </summary>
    public double LayoutAngle
    {
      get => m_layout_angle;
      set
      {
        if (!SetProperty(value, ref m_layout_angle))
          return;
        if (m_setup)
          return;
        // The angle is written into the script with the current culture's formatting of a double.
        RhinoApp.RunScript($"-_EditClipping2DLayouts _All=Yes _Angle={m_layout_angle} _EnterEnd", false);
      }
    }
    /// <summary>
    /// Property to determine the layout angle varies event
    /// </summary>
    private bool m_layout_angle_varies;
    public bool LayoutAngleVaries
    {
      get => m_layout_angle_varies;
      set => SetProperty(value, ref m_layout_angle_varies);
    }
    /// <summary>
    /// Property to set the layout label boolean
    /// </summary>
    private bool? m_layout_show_label;
    /// <summary>
    /// Property to control the to determine if the layout label is visible
    /// </summary>
    public bool? LayoutShowLabel
    {
      get => m_layout_show_label;
      set
      {
        if (!SetProperty(value, ref m_layout_show_label))
          return;
        if (m_setup)
          return;
        // A null state is sent as Yes, the same as LayoutBackground. This setter does not run the
        // command during the VariesCheck refresh.
        var val = "Yes";
        if (m_layout_show_label == false)
          val = "No";
        RhinoApp.RunScript($"-_EditClipping2DLayouts _All=Yes _ShowLabel={val} _EnterEnd", false);
      }
    }
    /// <summary>
    /// Property to determine the layout label varies event
    /// </summary>
    private bool m_layout_show_label_varies;
    public bool LayoutShowLabelVaries
    {
      get => m_layout_show_label_varies;
      set => SetProperty(value, ref m_layout_show_label_varies);
    }

    readonly ObjectPropertiesPageHost Host;

    List<ClippingPlaneObject> ClippingPlaneObjects { get; set; } = new();

    /// <summary>
    /// The filter collection of tree grid items to display in the ui
    /// </summary>
    public FilterCollection<ClippingPlaneTreeGridItem> FilteredTreeGridSelections { get; set; } = new();

    /// <summary>
    /// The tree grid we'll hook to the main ui
    /// </summary>
    public TreeGridItemCollection TreeGridItemCollection { get; set; } = new();

    TreeGridItemCollection m_tree_grid_item_collection = new();

    readonly string m_varies = Localization.LocalizeString("(varies)", 2186);
    readonly string m_by_layer = Localization.LocalizeString("By Layer", 2187);
    readonly string m_participate_custom = Localization.LocalizeString("Custom...", 2189);

    /// <summary>
    /// Creates the view model for the given page host
    /// </summary>
    /// <param name="host"></param>
    public ClippingSectionObjectPropertiesViewModel(ObjectPropertiesPageHost host)
    {
      Host = host;
      // The page data is rebuilt every time the host shows the page.
      host.Shown += (sender, args) => UpdateHostData();
      // The document is taken from the first object the host has selected, and is null when
      // nothing is selected.
      Document = host.SelectedObjects?.FirstOrDefault()?.Document;
    }

    #region section styles

    /// <summary>
    /// Get or set the selected index of the list items
    /// </summary>
    private int m_section_source_selected_index;
    /// <summary>
    /// Property to bond to the main ui to determine the section source that is selected.
    /// </summary>
    public int SectionSourceSelectedIndex
    {
      get => m_section_source_selected_index;
      set
      {
        SetProperty(value, ref m_section_source_selected_index);
        // A negative index means nothing is selected, so SectionSourceItem keeps its last value.
        // The index refers to the full list and ignores the current filter.
        if (value >= 0)
          SectionSourceItem = SectionSourceItems[value];
      }
    }

    /// <summary>
    /// Gets or sets the selected section source
    /// </summary>
    private ObjectPropertySourceItem m_section_source_item;
    public ObjectPropertySourceItem SectionSourceItem
    {
      get => m_section_source_item;
      set => SetProperty(value, ref m_section_source_item);
    }

    /// <summary>
    /// Controls the varies state for the section source
    /// </summary>
    private bool m_section_source_varies;
    public bool SectionSourceVaries
    {
      get => m_section_source_varies;
      set
      {
        SetProperty(value, ref m_section_source_varies);
        // While the selection varies, the "(varies)" entry is shown and only empty texts are
        // hidden. Otherwise "(varies)" itself is hidden. The index is then reset to -1 and back to
        // 0 so the varies entry is raised as a change even when index 0 was already selected.
        SectionSourceItems.Filter = (filter) => m_section_source_varies ? filter.Text != string.Empty : filter.Text != m_varies;
        if(!value)
          return;
        SectionSourceSelectedIndex = -1;
        SectionSourceSelectedIndex = 0;
      }
    }

    /// <summary>
    /// The selectable items in the section source item dropdown
    /// </summary>
    private FilterCollection<ObjectPropertySourceItem> m_section_source_items;
    public FilterCollection<ObjectPropertySourceItem> SectionSourceItems
    {
      get => m_section_source_items;
      set => SetProperty(value, ref m_section_source_items);
    }

    /// <summary>
    /// The name attribute of the clipping plane
    /// </summary>
    public string NameAttribute
    {
      get => m_name_attribute;
      set
      {
        if (!SetProperty(value, ref m_name_attribute))
          return;
        // The "(varies)" placeholder is display text only and must never be written to the objects
        // as a name.
        if(value == m_varies)
          return;
        if (Document == null) 
          return;
        if (m_setup)
          return;
        HostModify();
      }
    }

    /// <summary>
    /// Gets the section source items in the dropdown menu.
    /// </summary>
    private FilterCollection<ObjectPropertySourceItem> GetSectionItems()
    {
      return new FilterCollection<ObjectPropertySourceItem>
      {
        new()
        {
          Text = m_varies
        },
        new()
        {
          Text = m_by_layer,
          ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromLayer
        },
        new()
        {
          Text = m_participate_custom,
          ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromObject
        }
      };
    }
    #endregion section styles

    /// <summary>
    /// Host update function
    /// </summary>
    /// <param name="e"></param>
    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      Document = e.Document;
      SelectedObjects = e.Objects;
      // Layout values are read before the host data, so they are based on e.Objects, while
      // UpdateHostData uses the host's selection.
      VariesCheck();
      UpdateHostData();
    }

    /// <summary>
    /// Base method to grab the necessary host data
    /// </summary>
    private void UpdateHostData()
    {
      Document = Host.SelectedObjects?.FirstOrDefault()?.Document;
      SectionSourceItems = GetSectionItems();
      // The planes are taken from the host's selection, not from SelectedObjects. Other object
      // types are dropped.
      ClippingPlaneObjects = Host.SelectedObjects.OfType<ClippingPlaneObject>().ToList();
      TreeGridItemCollection = new TreeGridItemCollection();
      GetViews();
      SetClippingPlaneSectionProperties();
      CheckForVaries();
    }

    /// <summary>
    /// Checks if the layout properties varies compared to the selected objects
    /// </summary>
    private void VariesCheck()
    {
      if (SelectedObjects == null) 
        return;
      var rhinoObject = SelectedObjects.FirstOrDefault();
      if (rhinoObject == null) 
        return;
      var angleVaries = false;
      var layoutBackgroundVaries = false;
      var layoutLabelVaries = false;
      var layoutExistsVaries = false;
      var angle = GetAngle(new ObjRef(rhinoObject));
      var layoutBackground = IsLayoutBackground(new ObjRef(rhinoObject));
      var showLabel = IsShowLabel(new ObjRef(rhinoObject));
      var layoutExists = IsLayout(new ObjRef(rhinoObject));

      foreach (var item in SelectedObjects)
      {
        if (!angleVaries)
        {
          var itemAngle = GetAngle(new ObjRef(item));
          // Each flag stops being checked after its first mismatch. The angle is compared within
          // RhinoMath.ZeroTolerance, and a failed lookup counts as -1.
          if (!RhinoMath.EpsilonEquals(itemAngle, angle, RhinoMath.ZeroTolerance))
            angleVaries = true;
        }
        if (!layoutBackgroundVaries)
        {
          var itemBackground = IsLayoutBackground(new ObjRef(item));
          if (itemBackground != layoutBackground)
            layoutBackgroundVaries = true;
        }
        if (!layoutLabelVaries)
        {
          var itemShowLabel = IsShowLabel(new ObjRef(item));
          if (itemShowLabel != showLabel)
            layoutLabelVaries = true;
        }
        if (!layoutExistsVaries)
        {
          var itemLayoutExists = IsLayout(new ObjRef(item));
          if (itemLayoutExists != layoutExists)
            layoutExistsVaries = true;
        }
      }
      var setup = m_setup;
      m_setup = true;
      LayoutAngle = angle;
      LayoutAngleVaries = angleVaries;
      LayoutBackground = layoutBackground;
      LayoutBackgroundVaries = layoutBackgroundVaries;
      LayoutShowLabel = showLabel;
      LayoutShowLabelVaries = layoutLabelVaries;
      m_setup = setup;
      // Layout controls are enabled when the first object has a layout or when the selection is
      // mixed.
      LayoutControlsEnabled = layoutExists | layoutExistsVaries;
    }

    /// <summary>
    /// Button click to update the layout
    /// </summary>
    public void UpdateButtonClick()
    {

    }

    /// <summary>
    /// Click to engage the abiltity to pick the section objects from the model
    /// </summary>
    public void SelectObjectsClick()
    {
      RhinoApp.RunScript($"-_EditClippingSections _All=Yes _EditSectionedObjects _Pause", false);
    }

    /// <summary>
    /// Flip the clipping plane geometry
    /// </summary>
    public void FlipDirectionClick()
    {
      RhinoApp.RunScript($"_-Flip", false);
    }

    ///<summary>
    ///Reset the view assocation
    ///</summary>
    public void ResetViewsClick()
    {
    }

    /// <summary>
    /// Uses the command to update the clipping sections.
    /// </summary>
    public void UpdateLayoutClick()
    {
      RhinoApp.RunScript($"_-UpdateClippingSections", false);
    }

    /// <summary>
    /// Uses the command to create the 2D layout.
    /// </summary>
    public void Create2DLayoutClick()
    {
      RhinoApp.RunScript($"_-Clipping2DLayouts", false);
    }

    /// <summary>
    /// Sets the placement point for the 2D layout
    /// </summary>
    public void SetPlacementPointClick()
    {
      RhinoApp.RunScript($"-_EditClipping2DLayouts _All=Yes _PlacementPoint _Pause _EnterEnd", false);
    }

    /// <summary>
    /// Sets the target point for the 2D layout
    /// </summary>
    public void ProjectionTargetClick()
    {
      RhinoApp.RunScript($"-_EditClipping2DLayouts _All=Yes _SetTargetPoint _Pause _EnterEnd", false);
    }

    #region rhinoCommon
    /// <summary>
    /// Checks if the clipping geometry is visible in all viewports
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool IsAllVisible(ObjRef obj)
    {
      // Queries the named "SectionTools" callback with a mode number and the object's runtime
      // serial number. If no value comes back, the method returns false.
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 5);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      if (args.TryGetBool("AllVisible", out var ret))
        return ret;
      return false;
    }

    /// <summary>
    /// Checks the angle of the section geometry
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public double GetAngle(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 14);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      // A missing value is returned as -1.0, which the angle comparison in VariesCheck treats as
      // an ordinary value.
      if (args.TryGetDouble("Angle", out var ret))
        return ret;
      return -1.0;
    }

    /// <summary>
    /// Checks is the section has label visibility on
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool IsShowLabel(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 15);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      if (args.TryGetBool("LayoutLabel", out var ret))
        return ret;
      return false;
    }

    /// <summary>
    /// Does this layout exist already
    /// </summary>
    /// <param name="obj">Object to check for</param>
    public bool IsLayout(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 20);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      if (args.TryGetBool("LayoutExists", out var ret))
        return ret;
      return false;
    }

    /// <summary>
    /// Check if the background visibility is on
    /// </summary>
    /// <param name="obj"></param>
    public bool IsLayoutBackground(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 12);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      if (args.TryGetBool("LayoutBackground", out var ret))
        return ret;
      return false;
    }

    /// <summary>
    /// Get the grip location int ID
    /// </summary>
    /// <param name="obj"></param>
    public int GetGripLocation(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 13);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      // Returns -1 when the callback gives no grip state.
      if (args.TryGetInt("GripState", out var ret))
        return ret;
      return -1;
    }

    /// <summary>
    /// Get the parallel projection type from RhinoCommon
    /// </summary>
    public bool IsParallelProjection(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 16);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      if (args.TryGetBool("ParallelProjection", out var ret))
        return ret;
      return false;
    }

    /// <summary>
    /// Get the perspective projection type from RhinoCommon
    /// </summary>
    public bool IsPerspectiveProjection(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 17);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      if (args.TryGetBool("PerspectiveProjection", out var ret))
        return ret;
      return false;
    }

    /// <summary>
    /// Get the section clipping plane placement point
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public Point3d GetPlacementPoint(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 18);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      // Point3d.Unset is returned when no placement point is reported.
      if (args.TryGetPoint("LayoutPlacementPoint", out var ret))
        return ret;
      return Point3d.Unset;
    }

    /// <summary>
    /// Get the section clipping plane target point
    /// </summary>
    /// <param name="obj"></param>
    public Point3d GetTargetPoint(ObjRef obj)
    {
      using var args = new NamedParametersEventArgs();
      args.Set("mode", 19);
      args.Set("sn", obj.RuntimeSerialNumber);
      HostUtils.ExecuteNamedCallback("SectionTools", args);
      if (args.TryGetPoint("LayoutTargetPoint", out var ret))
        return ret;
      return Point3d.Unset;
    }
    #endregion

    /// <summary>
    /// Unique to the clipping plane geometry, the depth value is a varies type
    /// </summary>
    private bool m_setup;
    private void CheckForVaries()
    {
      // While m_setup is true, the Depth, DepthEnabled and NameAttribute setters update the UI
      // state without writing back to the objects. It must be cleared at the end, but an early
      // return on an empty selection leaves it set. After that, HostModify and the layout setters
      // do nothing until the next run completes.
      if (!m_setup)
        m_setup = true;
      var main = ClippingPlaneObjects.FirstOrDefault();
      if (main == null) 
        return;
      // These first values come from the first plane. They are written again after the loop, once
      // it is known whether the selection agrees.
      Depth = main.ClippingPlaneGeometry.PlaneDepth;
      DepthEnabled = main.ClippingPlaneGeometry.PlaneDepthEnabled;

      var depthVaries = false;
      // Starts as the first plane's flag and becomes null, which shows as an indeterminate
      // checkbox, once any plane differs from it.
      bool? geoEnabled = main.ClippingPlaneGeometry.PlaneDepthEnabled;
      var nameVaries = false;
      
      foreach (var item in ClippingPlaneObjects)
      {
        if (!nameVaries)
        {
          if (main.Attributes.Name != item.Attributes.Name)
            nameVaries = true;
        }
        if (geoEnabled != null)
        {
          if (item.ClippingPlaneGeometry.PlaneDepthEnabled !=
              main.ClippingPlaneGeometry.PlaneDepthEnabled)
            geoEnabled = null;
        }
        
        if (depthVaries) 
          continue;
        // Depth counts as varying only when it differs from the first plane by more than
        // RhinoMath.ZeroTolerance. Once found, the depth check is skipped for the remaining
        // planes.
        if (Math.Abs(item.ClippingPlaneGeometry.PlaneDepth - main.ClippingPlaneGeometry.PlaneDepth) >
            RhinoMath.ZeroTolerance)
          depthVaries = true;
      }
      NameAttribute = nameVaries ? m_varies : main.Attributes.Name;
      DepthVaries = depthVaries;
      DepthEnabled = geoEnabled;
      // These are raised explicitly because the setters raise nothing when the value is unchanged,
      // and the UI still has to refresh after a new selection.
      RaisePropertyChanged(nameof(DepthVaries));
      RaisePropertyChanged(nameof(Depth));
      RaisePropertyChanged(nameof(DepthEnabled));
      m_setup = false;
    }

    /// <summary>
    /// Sets the page view state to active
    /// </summary>
    /// <param name="serialNumber"></param>
    public void SetActivePageView(uint serialNumber)
    {
      var page = RhinoView.FromRuntimeSerialNumber(serialNumber);
      if(page != null && Document != null)
        Document.Views.ActiveView = page;
    }

    /// <summary>
    /// Sets the model space view state to active
    /// </summary>
    /// <param name="viewId"></param>
    public void SetActiveModelView(Guid viewId)
    {
      if(Document == null)
        return;
      var view = Document.Views.Find(viewId);
      if (view == null)
        return;
      Document.Views.ActiveView = view;
    }

    /// <summary>
    /// Sets the detail view as being active
    /// </summary>
    /// <param name="item">The detail view</param>
    public void SetActiveDetailView(ClippingPlaneTreeGridItem item)
    {
      if (!item.IsDetail)
        return;
      var assembly = GetType().Assembly;
      var gridImage =  Icon.FromResource("Rhino.UI.Resources.viewport_grid.png", assembly);
      var activeImage =  Icon.FromResource("Rhino.UI.Resources.Usertext_Full.png", assembly);
      if(Document == null)
        return;
      if(item.Parent is not ClippingPlaneTreeGridItem viewPage)
        return;
      // The page is found by runtime serial number, and the detail by id within that page.
      var doc = Document.Views.GetPageViews().FirstOrDefault(c => c.RuntimeSerialNumber == item.LayoutSerialNumber);
      var detailView = doc?.GetDetailViews().FirstOrDefault(c => c.Id == item.ViewId);
      if(detailView == null)
        return;
      // Toggles the detail's active state. The icons are then redrawn with the clicked detail
      // marked active.
      detailView.IsActive = !detailView.IsActive;
      foreach (var child in viewPage.Children.OfType<ClippingPlaneTreeGridItem>())
      {
        child.Image = child.ViewId == item.ViewId ? activeImage : gridImage;
      }
      RaisePropertyChanged(nameof(TreeGridItemCollection));
      // The clipping planes are selected again after the detail change so the properties page
      // keeps its context.
      foreach (var obj in ClippingPlaneObjects)
      {
        Document.Objects.Select(obj.Id);
      }
      Document.Views.Redraw();
    }

    /// <summary>
    /// Gather the model space and page views for the ui
    /// </summary>
    private void GetViews()
    {
      if(Document == null)
        return;
      FilteredTreeGridSelections.Clear();
      var assembly = GetType().Assembly;
      var modelSpace = Icon.FromResource("Rhino.UI.Resources.viewport_grid.png", assembly);
      var layoutSpace = Icon.FromResource("Rhino.UI.Resources.view_layout.png", assembly);
      var activeImage = Icon.FromResource("Rhino.UI.Resources.Usertext_Full.png", assembly);
      var viewGuids = new List<Guid>();
      foreach (var item in ClippingPlaneObjects)
      {
        var viewIds = item.ClippingPlaneGeometry.ViewportIds();
        if(viewIds.Any())
          viewGuids.AddRange(viewIds);
      }
      ClippingPlaneTreeGridItem modelNode = new()
      {
        IsParent = true,
        ViewName = Localization.LocalizeString("Model Space", 461),
        Image = modelSpace
      }; ;
      ClippingPlaneTreeGridItem layoutNode = new()
      {
        IsParent = true,
        ViewName = Localization.LocalizeString("Layout Space", 527),
        Image = layoutSpace
      };
      foreach (var view in Document.Views)
      {
        if (view is RhinoPageView page)
        {
          var isInExpanded = Document.Views.ActiveView.ActiveViewportID == view.ActiveViewportID;
          var gridLayout = new ClippingPlaneTreeGridItem
          {
            ViewId = page.ActiveViewportID,
            IsLayoutView = true,
            LayoutSerialNumber = page.RuntimeSerialNumber,
            ViewName = page.PageName,
            IsParent = true,
            Image = layoutSpace,
            Expanded = isInExpanded
          };
          // Details are sorted with perspective ones first, because false sorts before true, and
          // then by title.
          foreach (var detail in page.GetDetailViews().OrderBy(c=>c.Viewport.IsParallelProjection).ThenBy(c=>c.DescriptiveTitle))
          {
            var detailPage =
              CreateTreeViewItemData(page.ActiveViewport.Name, detail.Id, viewGuids);
            detailPage.IsLayoutView = true;
            detailPage.DetailIsActive = detail.IsActive;
            detailPage.ActiveImage = activeImage;
            detailPage.ViewId = detail.Id;
            detailPage.ViewName = detail.DescriptiveTitle;
            detailPage.Image = detail.IsActive ? activeImage : modelSpace;
            detailPage.ParentViewId = page.ActiveViewportID;
            detailPage.DocumentSerialNumber = Document.RuntimeSerialNumber;
            detailPage.IsDetail = true;
            detailPage.LayoutSerialNumber = page.RuntimeSerialNumber;
            gridLayout.Children.Add(detailPage); // add this to the layout space
          }
          // A page that is not the active one still expands when any of its details is clipped
          // fully or partly, since IsSelected is not false.
          if(!isInExpanded)
            if (gridLayout.Children.OfType<ClippingPlaneTreeGridItem>().Any(c => c.IsSelected != false))
              gridLayout.Expanded = true;
          gridLayout.ParentViewId = view.ActiveViewportID;
          gridLayout.DocumentSerialNumber = Document.RuntimeSerialNumber;
          layoutNode.Children.Add(gridLayout);
        }
        else
        {
          var modelPage = CreateTreeViewItemData(view.ActiveViewport.Name, view.ActiveViewportID, viewGuids);
          modelPage.ParentViewId = view.ActiveViewportID;
          modelPage.Image = modelSpace;
          modelPage.DocumentSerialNumber = Document.RuntimeSerialNumber;
          modelPage.IsModelSpaceView = true;
          modelNode.Children.Add(modelPage);
        }
      }

      if (modelNode.Children.OfType<ClippingPlaneTreeGridItem>().Any(c=>c.IsSelected != false))
        modelNode.Expanded = true;

      // Layout Space expands only when some detail under some page is clipped by the selection.
      if (layoutNode.Children.OfType<ClippingPlaneTreeGridItem>().Any(c =>  c.Children.OfType<ClippingPlaneTreeGridItem>().Any(d => d.IsSelected != false)))
        layoutNode.Expanded = true;
      
      // If nothing is clipped anywhere, the node that matches the active view's kind is expanded
      // so the tree never opens fully collapsed.
      if (modelNode.Expanded == false && layoutNode.Expanded == false)
      {
        if (Document.Views.ActiveView is RhinoPageView)
          layoutNode.Expanded = true;
        else
          modelNode.Expanded = true;
      }
      FilteredTreeGridSelections.Add(modelNode);
      FilteredTreeGridSelections.Add(layoutNode);
      TreeGridItemCollection.Clear();
      TreeGridItemCollection.AddRange(FilteredTreeGridSelections);
      RaisePropertyChanged(nameof(TreeGridItemCollection));
    }

    /// <summary>
    /// Create the tree grid item data we will use in the ui
    /// </summary>
    /// <param name="viewName"></param>
    /// <param name="viewId"></param>
    /// <param name="clippingPlaneViewGuids"></param>
    private ClippingPlaneTreeGridItem CreateTreeViewItemData(string viewName, Guid viewId, List<Guid> clippingPlaneViewGuids)
    {
      // Setup is true while the item is filled in and is reset before returning. This matches the
      // m_setup pattern, where initial values are kept from being treated as edits.
      ClippingPlaneTreeGridItem item = new()
      {
        Setup = true,
        ViewName = viewName,
        ViewId = viewId,
        DocumentSerialNumber = Document.RuntimeSerialNumber,
        Host = Host
      };
      // Each plane adds its viewport ids once, so the match count means: equal to the plane count
      // means checked, zero means unchecked, and anything in between is null, shown as
      // indeterminate. Duplicate ids from one plane would inflate the count.
      var vporti = clippingPlaneViewGuids.FindAll(c => c.Equals(viewId));
      if (vporti.Count == ClippingPlaneObjects.Count)
        item.IsSelected = true;
      else if(!vporti.Any())
        item.IsSelected = false;
      else
        item.IsSelected = null;
      item.ClippingPlaneObjectIds = ClippingPlaneObjects.Select(c => c.Id).ToList();
      item.Setup = false;
      return item;
    }

    /// <summary>
    /// Sets the objects section source type and the section style.
    /// </summary>
    public void ClosedDropDown()
    {
      Host?.ModifyPage((e) =>
      {
        if (SectionSourceItem == null || Document == null || !ClippingPlaneObjects.Any())
          return;
        // The "(varies)" entry stands for mixed sources and carries no source value, so picking it
        // leaves every object's section source as it is.
        if(SectionSourceItem.Text == m_varies)
          return;
        using var undo = new RhinoDocUndoRecord(Document, Localization.LocalizeString("Section Style", 3380));

        if (SectionSourceItem.ObjectSectionAttributesSource == ObjectSectionAttributesSource.FromObject) // custom
        {
          var clippingPlaneObject = ClippingPlaneObjects.FirstOrDefault();
          if(clippingPlaneObject == null)
            return;
          var temp = clippingPlaneObject.Attributes.GetCustomSectionStyle();
          // An object with no custom style yet starts from a default SectionStyle.
          temp ??= new SectionStyle();
          var sectionObjects = ClippingPlaneObjects.Cast<RhinoObject>().ToList();
          var sectionStyleDlg = new SectionStyleCommandDialog(Document.RuntimeSerialNumber, temp,
            sectionObjects, SectionStyleDialogMode.ClippingPlane);
          if (sectionStyleDlg.ShowSemiModal(RhinoDoc.FromRuntimeSerialNumber(Document.RuntimeSerialNumber), RhinoEtoApp.MainWindow) != Rhino.Commands.Result.Success)
          {
            // The dialog edits attributes live, so on cancel or failure each object's original
            // attributes are put back.
            foreach (var settings in sectionStyleDlg.OriginalSettings)
            {
              var attr = settings.Value;
              Document.Objects.ModifyAttributes(settings.Key, attr, true);
            }
            Document.Views.Redraw();
            return;
          }
          foreach (var cp in ClippingPlaneObjects)
          {
            var attrs = cp.Attributes.Duplicate();
            // This hatch index is a sentinel returned by the dialog. Any other value keeps a
            // custom style, restoring the per-object source from the dialog's original settings.
            // The sentinel removes the custom style instead.
            if (sectionStyleDlg.SectionStyle.HatchIndex != -2147483647)
            {
              var attr = sectionStyleDlg.OriginalSettings
                .FirstOrDefault(c => c.Key == cp.Id).Value;
              if (attr != null)
                attrs.SectionAttributesSource = attr.SectionAttributesSource;
              attrs.SetCustomSectionStyle(temp);
            }
            else
            {
              attrs.RemoveCustomSectionStyle();
            }
            Document.Objects.ModifyAttributes(cp.Id, attrs, true);
          }
        }
        else
        {
          foreach (var obj in ClippingPlaneObjects)
          {
            var attrs = obj.Attributes.Duplicate();
            attrs.SectionAttributesSource = SectionSourceItem.ObjectSectionAttributesSource;
            Document.Objects.ModifyAttributes(obj.Id, attrs, true);
          }
        }

        Document.Views.Redraw();
      });

    }
    
    /// <summary>
    /// Determine if the current section properties are varies on multiple selections
    /// </summary>
    private void SetClippingPlaneSectionProperties()
    {
      if (ClippingPlaneObjects == null || !ClippingPlaneObjects.Any())
      {
        SectionSourceVaries = false;
        return;
      }
      // More than one distinct section source turns on the varies state. Otherwise the dropdown
      // moves to the entry that matches the shared source.
      if (ClippingPlaneObjects.Select(c => c.Attributes.SectionAttributesSource).Distinct().ToList().Count > 1)
      {
        SectionSourceVaries = true;
      }
      else
      {
        SectionSourceVaries = false;
        var test = ClippingPlaneObjects.FirstOrDefault();
        if (test == null)
          return;
        var attrSource = test.Attributes.SectionAttributesSource;
        var item = SectionSourceItems.FirstOrDefault(c => c.ObjectSectionAttributesSource == attrSource);
        if (item == null)
          return;
        var index = SectionSourceItems.IndexOf(item);
        if (index >= 0)
          SectionSourceSelectedIndex = index;
      }
    }

    /// <summary>
    /// This is the method that will execute the UI event.
    /// </summary>
    private void HostModify()
    {
      if (m_setup)
        return;
      Host?.ModifyPage((e) => { ModifyObjects(); });
    }

    /// <summary>
    /// Checks the clipping object and if the name and depth is varies, the status will be updated.
    /// </summary>
    private void ModifyObjects()
    {
      if (Document == null)
        return;
      // Undo recording is turned on before the record is opened so that the attribute and geometry
      // changes are grouped under one undo step.
      Document.UndoRecordingEnabled = true;
      using (var _ = new RhinoDocUndoRecord(Document,
               Localization.LocalizeString("Object properties change", 2166)))
      {
        foreach (var item in SelectedObjects)
        {
          var oRef = new ObjRef(item);
          if (item is not ClippingPlaneObject cPlanes)
            continue;
          var attr = cPlanes.Attributes.Duplicate();
          // The name is written only when the selection shares one name. Trimming means the stored
          // name can differ from the text that was typed.
          if (NameAttribute != m_varies)
          {
            attr.Name = m_name_attribute?.Trim();
            Document.Objects.ModifyAttributes(cPlanes, attr, true);
          }
          // When depths differ, neither the depth nor its enabled flag is pushed, so mixed values
          // are not flattened to a single one.
          if (!DepthVaries)
          {
            var hasChange = false;
            if (cPlanes.ClippingPlaneGeometry.PlaneDepthEnabled != DepthControlEnabled)
            {
              cPlanes.ClippingPlaneGeometry.PlaneDepthEnabled = DepthControlEnabled;
              hasChange = true;
            }
            // Differences within RhinoMath.ZeroTolerance are not treated as edits, which avoids
            // replacing objects for no change.
            if (!RhinoMath.EpsilonEquals(cPlanes.ClippingPlaneGeometry.PlaneDepth, Depth, RhinoMath.ZeroTolerance))
            {
              cPlanes.ClippingPlaneGeometry.PlaneDepth = Depth;
              hasChange = true;
            }
            if (hasChange)
            {
              cPlanes.CommitChanges();
              Document.Objects.Replace(oRef, cPlanes);
            }
          }
        }
      }
      Document.Views.Redraw();
    }
  }
}
