/*
 * Builds the "Objects" options page for one display mode: a collapsible stack of selection,
 * control point, locked objects and dynamic display sections, all bound to one shared view model,
 * plus a child page per object type. Child pages come from two places: on Windows NewHost builds
 * them as child hosts, and when a DisplayModeListItem is passed the constructor hangs them off
 * that item instead. Both lists use one fixed order, four entries for technical modes and seven
 * otherwise, and CheckModified and OnDefaults read them back by position. A view model
 * "EnableDisableControls" notification refreshes the modified marking; Apply writes the live
 * model, and Cancel on Windows writes back a clone taken at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.ObjectProperties;
using Rhino.PlugIns;
using Rhino;
using static Rhino.UI.Controls.SettingsList;
using Rhino.Runtime;
using Rhino.Display;

#pragma warning disable 1591


namespace Rhino.UI.Internal.OptionsPages
{
  //=======================================================

  class ObjectsAttributesOptionsPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    /// <summary>
    /// Shared with every section and child page created here, so an edit in any of them lands in
    /// this one object.
    /// </summary>
    private DisplayAttributesOptionsViewModel m_viewModel;

    /// <summary>
    /// Container for the collapsible sections; InitializeLayout places it as the page's only row.
    /// </summary>
    private EtoCollapsibleSectionHolder m_holder;
    /// <summary>
    /// Each section field is set in InitializeControls and read again by CheckModified and
    /// OnDefaults, so those must not run before construction finishes.
    /// </summary>
    private ControlPointsSection m_control_point_section;
    private LockedObjectsSection m_locked_objects_section;
    private DynamicDisplaySection m_dynamic_display_section;
    /// <summary>
    /// Created even for modes without shading, where it is not added to the holder, so
    /// CheckModified and OnDefaults can still call it unconditionally.
    /// </summary>
    private SelectionSection m_selection_section;

    /// <summary>
    /// Display mode this page edits; InitializeControls reads SupportsShading from it to decide
    /// whether the selection section is shown.
    /// </summary>
    private Rhino.Display.DisplayModeDescription m_dmd;
    /// <summary>
    /// List entry whose Children carry the child pages when a list item is passed; stays null when
    /// the page is built through NewHost.
    /// </summary>
    private DisplayModeListItem m_list_item;

    /// <summary>
    /// Clone of the view model taken in the constructor, before any edits, and written back by
    /// OnCancel.
    /// </summary>
    private DisplayAttributesOptionsViewModel RestoreViewModel;

    /// <summary>
    /// Child pages that OnShowPage forwards to on macOS; filled only by CreateChildDictionary.
    /// </summary>
    private List<IOptionsPage> m_childrenDictionary = new List<IOptionsPage>();  // macOS
    /// <summary>
    /// Tracks whether RegisterControls has run so that repeated calls do not hook twice and
    /// UnRegisterControls only unhooks once.
    /// </summary>
    private bool m_control_hook = false;

    public Guid DisplayModeId
    {
      get
      {
        // Read through the view model rather than m_dmd, so it follows whatever description the
        // model currently holds.
        return ViewModel.DisplayModeDescription.Id;
      }
    }

    public string Name
    {
      get;
      set;
    }

    /// <summary>
    /// Read-only: the model is fixed in the constructor and never replaced afterwards.
    /// </summary>
    public DisplayAttributesOptionsViewModel ViewModel
    {
      get { return m_viewModel; }
    }

    /// <summary>
    /// Builds the navigation node for this page; the page itself is made lazily by newPanelFunc,
    /// which captures the same vm and dmd given to the children so parent and children edit one
    /// model.
    /// </summary>
    public static OptionsPageHost NewHost(UInt32 doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm)
    {
      // Stays null off Windows, so the host has no child pages there and the children live in list
      // items instead.
      OptionsDialogPage[] children = null;
      if (HostUtils.RunningOnWindows)
      {
         children = CreateChildPages(doc_sn, dmd, vm).ToArray();
      }

      // Branch type with a defaults button and no apply button; the constructor call passes no
      // list item, so m_list_item is null for pages made here.
      return new OptionsPageHost(
         pageType: OptionsDialogPage.PageType.Branch,
         localizedTitle: Localization.LocalizeString("Objects", 3817),
         englishTitle: "Objects",
         imageResourId: Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg,
         showDefaultsButton: true,
         showApplyButton: false,
         newPanelFunc: host => new ObjectsAttributesOptionsPage(host, vm, dmd),
         childPages: children);
    }

    /// <summary>
    /// Order here defines the positions CheckModified and OnDefaults read through Host.Children:
    /// technical gives Points, Curves, Lines, ClippingPlanes (indices 0 to 3); otherwise Points,
    /// Curves, Surfaces, SubD, Meshes, Lights, ClippingPlanes (0 to 6).
    /// </summary>
    static List<OptionsDialogPage> CreateChildPages(UInt32 doc_sn, DisplayModeDescription mode, DisplayAttributesOptionsViewModel vm)
    {
      List<OptionsDialogPage> rc = new List<OptionsDialogPage>();
      // Technical modes swap surfaces, SubD, meshes and lights for a single lines page, so they
      // get four children instead of seven.
      if (mode.IsTechnical)
      {
        rc.Add(PointsObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(CurvesObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(LinesObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(ClippingPlanesObjectsChildPage.NewHost(doc_sn, mode, vm));
      }
      else
      {
        rc.Add(PointsObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(CurvesObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(SurfacesObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(SubDObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(MeshesObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(LightsObjectsChildPage.NewHost(doc_sn, mode, vm));
        rc.Add(ClippingPlanesObjectsChildPage.NewHost(doc_sn, mode, vm));
      }

      return rc;
    }

    /// <summary>
    /// Fills m_childrenDictionary with host-less child pages in the same type order as
    /// CreateChildPages, using the page's own view model.
    /// </summary>
    private void CreateChildDictionary(DisplayModeDescription mode)
    {
      bool tech_mode = mode.IsTechnical;
      var viewmodel = m_viewModel;

      if (tech_mode)
      {
        m_childrenDictionary.Add(new PointsObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new CurvesObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new LinesObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new ClippingPlanesObjectsChildPage(null, viewmodel, mode));
      }
      else
      {
        m_childrenDictionary.Add(new PointsObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new CurvesObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new SurfacesObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new SubDObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new MeshesObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new LightsObjectsChildPage(null, viewmodel, mode));
        m_childrenDictionary.Add(new ClippingPlanesObjectsChildPage(null, viewmodel, mode));
      }
    }

    /// <summary>
    /// The item argument is used on the list-item path; when it is given, its Children are rebuilt
    /// here and later indexed by CheckModified and OnDefaults.
    /// </summary>
    public ObjectsAttributesOptionsPage(
      OptionsPageHost host,
      DisplayAttributesOptionsViewModel vm,
      DisplayModeDescription dmd,
      DisplayModeListItem item = null)
    {
      Host = host;
      // Sets the Eto data context so bindings in nested controls resolve against the same view
      // model.
      DataContext = vm;
      m_dmd = dmd;

      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // The clone replaces the freshly constructed model from the line above, so the snapshot
      // reflects vm's state as it was when the page opened.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

      Name = "Objects";

      // Must be assigned before InitializeControls, which passes m_viewModel to every section and
      // subscribes to its PropertyChanged.
      m_viewModel = vm;
      m_list_item = item;

      // Without a list item no child list is built here, and the page relies on host children
      // instead.
      if(item != null)
      {
        // Replaced rather than appended to, so building a page a second time for the same item
        // does not leave stale entries ahead of the new ones.
        item.Children = new List<DisplayModeListItem>();

        // Same split and order as CreateChildPages, because CheckModified and OnDefaults read
        // Children by fixed index for both layouts.
        if(dmd.IsTechnical)
        {
          // Every entry carries the mode's Id, so selecting a child still identifies the display
          // mode it belongs to.
          DisplayModeListItem points = new DisplayModeListItem(Localization.LocalizeString("Points", 3818), dmd.Id);
          DisplayModeListItem curves = new DisplayModeListItem(Localization.LocalizeString("Curves", 3819), dmd.Id);
          DisplayModeListItem lines = new DisplayModeListItem(Localization.LocalizeString("Lines", 3820), dmd.Id);
          DisplayModeListItem clipping_planes = new DisplayModeListItem(Localization.LocalizeString("Clipping Planes", 3821), dmd.Id);
          PointsObjectsChildPage pointsChildPage = new PointsObjectsChildPage(null, vm, dmd, points);
          CurvesObjectsChildPage curvesChildPage = new CurvesObjectsChildPage(null, vm, dmd, curves);
          LinesObjectsChildPage linesChildPage = new LinesObjectsChildPage(null, vm, dmd, lines);
          ClippingPlanesObjectsChildPage clippingPlanesObjectsChildPage = new ClippingPlanesObjectsChildPage(null, vm, dmd, clipping_planes);

          // Content links each entry to its page, and the indexed reads in CheckModified cast
          // Content back to the expected page type; Indent 2 nests the entries under the parent.
          points.Content = pointsChildPage;
          points.Indent = 2;
          curves.Content = curvesChildPage;
          curves.Indent = 2;
          lines.Content = linesChildPage;
          lines.Indent = 2;
          clipping_planes.Content = clippingPlanesObjectsChildPage;
          clipping_planes.Indent = 2;

          item.Children.Add(points);
          item.Children.Add(curves);
          item.Children.Add(lines);
          item.Children.Add(clipping_planes);
        }
        else
        {
          // Non-technical layout: seven entries whose order gives indices 0 to 6, with Lights at 5
          // and ClippingPlanes at 6.
          DisplayModeListItem points = new DisplayModeListItem(Localization.LocalizeString("Points", 3822), dmd.Id);
          DisplayModeListItem curves = new DisplayModeListItem(Localization.LocalizeString("Curves", 3823), dmd.Id);
          DisplayModeListItem surfaces = new DisplayModeListItem(Localization.LocalizeString("Surfaces", 3824), dmd.Id);
          DisplayModeListItem subD = new DisplayModeListItem(Localization.LocalizeString("SubD", 3825), dmd.Id);
          DisplayModeListItem meshes = new DisplayModeListItem(Localization.LocalizeString("Meshes", 3826), dmd.Id);
          DisplayModeListItem lights = new DisplayModeListItem(Localization.LocalizeString("Lights", 3827), dmd.Id);
          DisplayModeListItem clipping_planes = new DisplayModeListItem(Localization.LocalizeString("Clipping Planes", 3828), dmd.Id);
          PointsObjectsChildPage pointsChildPage = new PointsObjectsChildPage(null, vm, dmd, points);
          CurvesObjectsChildPage curvesChildPage = new CurvesObjectsChildPage(null, vm, dmd, curves);
          SurfacesObjectsChildPage surfacesChildPage = new SurfacesObjectsChildPage(null, vm, dmd, surfaces);
          SubDObjectsChildPage subDChildPage = new SubDObjectsChildPage(null, vm, dmd, subD);
          MeshesObjectsChildPage meshesChildPage = new MeshesObjectsChildPage(null, vm, dmd, meshes);
          LightsObjectsChildPage lightsChildPage = new LightsObjectsChildPage(null, vm, dmd);
          ClippingPlanesObjectsChildPage clippingPlanesObjectsChildPage = new ClippingPlanesObjectsChildPage(null, vm, dmd, clipping_planes);

          points.Content = pointsChildPage;
          points.Indent = 2;
          curves.Content = curvesChildPage;
          curves.Indent = 2;
          surfaces.Content = surfacesChildPage;
          surfaces.Indent = 2;
          subD.Content = subDChildPage;
          subD.Indent = 2;
          meshes.Content = meshesChildPage;
          meshes.Indent = 2;
          lights.Content = lightsChildPage;
          lights.Indent = 2;
          clipping_planes.Content = clippingPlanesObjectsChildPage;
          clipping_planes.Indent = 2;

          // Order must match the casts in CheckModified, for example Children[5] must hold the
          // lights page and Children[6] the clipping planes page.
          item.Children.Add(points);
          item.Children.Add(curves);
          item.Children.Add(surfaces);
          item.Children.Add(subD);
          item.Children.Add(meshes);
          item.Children.Add(lights);
          item.Children.Add(clipping_planes);
        }
      }

      // Order matters: sections must exist before the layout places m_holder, and PopulateControls
      // asks the model to display data only once the controls are in place.
      InitializeControls();
      InitializeLayout();
      RegisterControls();
      PopulateControls();
    }

    /// <summary>
    /// Creates the sections, stacks them in the holder, subscribes to model changes and sets the
    /// first modified marking.
    /// </summary>
    private void InitializeControls()
    {
      m_holder = new EtoCollapsibleSectionHolder();
      // Shared across sections so their label columns line up with one another.
      var label_width_group = new LabelColumnGroup();
      // Shading support decides whether the selection section is shown at all.
      var is_shaded = m_dmd.SupportsShading;

      // Create the sections
      m_control_point_section = new ControlPointsSection(Host, m_viewModel, label_width_group);
      m_locked_objects_section = new LockedObjectsSection(Host, m_viewModel, label_width_group);
      m_dynamic_display_section = new DynamicDisplaySection(Host, m_viewModel, label_width_group);

      // Joins the shared label column only when it is displayed, so a hidden section does not
      // widen the labels of the visible ones.
      m_selection_section = new SelectionSection(Host, m_viewModel, is_shaded ? label_width_group : null);

      // For a mode without shading the holder gets three sections; with shading, selection comes
      // first for four.
      if (is_shaded)
      {
        m_holder.Add(m_selection_section);
      }
      
      m_holder.Add(m_control_point_section);
      m_holder.Add(m_locked_objects_section);
      m_holder.Add(m_dynamic_display_section);

      // Passes all four sections even when selection was left out of the holder, so its background
      // matches whichever way it ends up shown.
      DisplayAttributesOptionsPage.MatchSectionsToPageBackground(m_holder, m_selection_section, m_control_point_section, m_locked_objects_section, m_dynamic_display_section);

      // Subscription lasts for the model's lifetime; no unsubscribe appears in this class.
      m_viewModel.PropertyChanged += ViewModelChanged;
      
      // Host is null for pages built with a null host, in which case EnableDisableControls returns
      // at once.
      EnableDisableControls();
    }

    /// <summary>
    /// Reacts only to the "EnableDisableControls" property name; other change notifications from
    /// the model are ignored here.
    /// </summary>
    private void ViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Equals on a null PropertyName would throw, so the model is expected to always name the
      // property it raises.
      if (e.PropertyName.Equals("EnableDisableControls"))
      {
        EnableDisableControls();
        CheckModified();
      }
    }

    /// <summary>
    /// Returns true when any section or any child page reports a change, and marks the navigation
    /// entry or list item to match.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_viewModel.BuiltIn) // cannot ever be modified
        return false;

      var modified = false;
      // On macOS children are read from m_list_item.Children, so this branch needs the page to
      // have been built with a list item.
      if (HostUtils.RunningOnOSX)
      {
        // Sections are checked with a short-circuit, so once one reports a change the later
        // sections are not asked.
        if (m_control_point_section.CheckModified() ||
          m_locked_objects_section.CheckModified() ||
          m_dynamic_display_section.CheckModified() ||
          m_selection_section.CheckModified())
        {
          modified = true;
        }

        // Every child page is asked here, without short-circuiting, before the results are
        // combined.
        if (m_viewModel.DisplayModeDescription.IsTechnical)
        {
          // Index and cast must match the add order in the constructor; a different type at this
          // slot gives a null from the cast and the call then throws.
          var point_modified = (m_list_item.Children[0].Content as PointsObjectsChildPage).CheckModified();
          var curve_modified = (m_list_item.Children[1].Content as CurvesObjectsChildPage).CheckModified();
          var line_modified = (m_list_item.Children[2].Content as LinesObjectsChildPage).CheckModified();
          var clipping_plane_modified = (m_list_item.Children[3].Content as ClippingPlanesObjectsChildPage).CheckModified();

          if (point_modified
          || curve_modified
          || line_modified
          || clipping_plane_modified)
            modified = true;
        }
        else
        {
          // Seven-child layout: for example index 5 must be the lights page and 6 the clipping
          // planes page.
          var point_modified = (m_list_item.Children[0].Content as PointsObjectsChildPage).CheckModified();
          var curve_modified = (m_list_item.Children[1].Content as CurvesObjectsChildPage).CheckModified();
          var surface_modified = (m_list_item.Children[2].Content as SurfacesObjectsChildPage).CheckModified();
          var subd_modified = (m_list_item.Children[3].Content as SubDObjectsChildPage).CheckModified();
          var mesh_modified = (m_list_item.Children[4].Content as MeshesObjectsChildPage).CheckModified();
          var lights_modified = (m_list_item.Children[5].Content as LightsObjectsChildPage).CheckModified();
          var clipping_plane_modified = (m_list_item.Children[6].Content as ClippingPlanesObjectsChildPage).CheckModified();

          if (point_modified
          || curve_modified
          || surface_modified
          || subd_modified
          || mesh_modified
          || lights_modified
          || clipping_plane_modified)
            modified = true;
        }

        // Writes the combined result onto the list entry so the list can show the mode as
        // modified.
        m_list_item.Modified = modified;
        return modified;
      }
      else
      {
        // Windows version - use children controls
        bool display_modifications_made = false;

        // Overall view model check
        if (m_control_point_section.CheckModified() ||
          m_locked_objects_section.CheckModified() ||
          m_dynamic_display_section.CheckModified() ||
          m_selection_section.CheckModified())
          display_modifications_made = true;
        else
          display_modifications_made = false;

        // Type specific view model checks
        if (m_viewModel.DisplayModeDescription.IsTechnical)
        {
          // Children are the hosts built by CreateChildPages, so the index order here must match
          // that method; PageControl is cast to the page type expected at each position.
          var point_modified = (((Host.Children.ElementAt(0) as OptionsPageHost)).PageControl as PointsObjectsChildPage).CheckModified();
          var curve_modified = (((Host.Children.ElementAt(1) as OptionsPageHost)).PageControl as CurvesObjectsChildPage).CheckModified();
          var line_modified = (((Host.Children.ElementAt(2) as OptionsPageHost)).PageControl as LinesObjectsChildPage).CheckModified();
          var clipping_plane_modified = (((Host.Children.ElementAt(3) as OptionsPageHost)).PageControl as ClippingPlanesObjectsChildPage).CheckModified();

          if (point_modified
          || curve_modified
          || line_modified
          || clipping_plane_modified)
            display_modifications_made = true;
        }
        else
        {
          // Same seven positions as CreateChildPages: 0 Points, 1 Curves, 2 Surfaces, 3 SubD, 4
          // Meshes, 5 Lights, 6 ClippingPlanes.
          var point_modified = (((Host.Children.ElementAt(0) as OptionsPageHost)).PageControl as PointsObjectsChildPage).CheckModified();
          var curve_modified = (((Host.Children.ElementAt(1) as OptionsPageHost)).PageControl as CurvesObjectsChildPage).CheckModified();
          var surface_modified = (((Host.Children.ElementAt(2) as OptionsPageHost)).PageControl as SurfacesObjectsChildPage).CheckModified();
          var subd_modified = (((Host.Children.ElementAt(3) as OptionsPageHost)).PageControl as SubDObjectsChildPage).CheckModified();
          var mesh_modified = (((Host.Children.ElementAt(4) as OptionsPageHost)).PageControl as MeshesObjectsChildPage).CheckModified();
          var lights_modified = (((Host.Children.ElementAt(5) as OptionsPageHost)).PageControl as LightsObjectsChildPage).CheckModified();
          var clipping_plane_modified = (((Host.Children.ElementAt(6) as OptionsPageHost)).PageControl as ClippingPlanesObjectsChildPage).CheckModified();

          if (point_modified
          || curve_modified
          || surface_modified
          || subd_modified
          || mesh_modified
          || lights_modified
          || clipping_plane_modified)
            display_modifications_made = true;
        }

        // Modified pages show bold, coloured navigation text; this branch sets it directly, so a
        // CheckModified call alone refreshes the marking.
        if (display_modifications_made)
        {
          // In dark mode a lighter RGB blue is used in place of Color.Blue.
          Host.NavigationTextColor = HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          // Color.Empty and non-bold put the navigation text back to its unmarked state.
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }

        // On Windows pages usually come from NewHost with no list item, hence the null check here
        // but not in the macOS branch.
        if (m_list_item != null)
          m_list_item.Modified = display_modifications_made;

        return display_modifications_made;
      }
    }

    /// <summary>
    /// Recomputes modification and updates the marking; it exits early when there is no host or the
    /// model is not built-in.
    /// </summary>
    private void EnableDisableControls()
    {
      if (Host == null)
        return;
      if (!m_viewModel.BuiltIn) // cannot ever change
        return;

      var modified = false;

      // CheckModified sets the marking itself as well, so the steps below set the same state a
      // second time.
      modified = CheckModified();

      // Only the list item is updated on macOS; the navigation text styling is used on the other
      // path.
      if (HostUtils.RunningOnOSX)
      {
        if (m_list_item != null)
          m_list_item.Modified = modified;
      }
      else
      {
        // Windows version
        if (modified)
        {
          // Same dark-mode blue and bold styling that CheckModified uses, so both paths mark a
          // modified page alike.
          Host.NavigationTextColor = HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }
    }

    /// <summary>
    /// One padded table row holding the section holder, with 4-pixel padding and spacing.
    /// </summary>
    private void InitializeLayout()
    {
      Content = new TableLayout
      {
        Padding = 4,
        Spacing = new Size(4, 4),
        Rows = { new TableRow(m_holder) }
      };
    }

    /// <summary>
    /// Flips m_control_hook on the first call only; a later call has no effect until
    /// UnRegisterControls clears it.
    /// </summary>
    private void RegisterControls()
    {
      if (!m_control_hook)
      {
        m_control_hook = true;
      }
    }

    /// <summary>
    /// Counterpart of RegisterControls: clears the flag only when it is set.
    /// </summary>
    private void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_control_hook = false;
      }
    }

    /// <summary>
    /// Refreshes on-screen values from the model; called once at construction and again each time
    /// the page is shown.
    /// </summary>
    private void PopulateControls()
    {
      ViewModel.DisplayData();
    }


    /// <summary>
    /// Set only in the constructor; null for pages created with a null host.
    /// </summary>
    private OptionsPageHost Host { get; }
    /// <summary>
    /// Relative help path exposed for the page; OnHelp opens a different topic.
    /// </summary>
    public string HelpUrl => "DocumentProperties/Display.htm";

    /// <summary>
    /// Reloads data each time the page is shown, so values changed elsewhere while it was hidden
    /// appear on return.
    /// </summary>
    public bool OnShowPage()
    {

      PopulateControls();
      if (HostUtils.RunningOnOSX)
      {
        // On macOS child pages do not get their own show call from a host, so each one in
        // m_childrenDictionary is shown from here.
        foreach (var child in m_childrenDictionary)
        {
          child.OnShowPage(); // strange cascade of show pages...
        }
      }
      return true;
    }

    /// <summary>
    /// Always allows the page to be hidden; nothing is saved or checked at this point.
    /// </summary>
    public bool OnHidePage()
    {
      return true;
    }

    /// <summary>
    /// Writes the live view model to the display mode once, then restores the flag so nothing is
    /// written again until it is cleared.
    /// </summary>
    public bool OnApply()
    {
      m_viewModel.do_not_write_data = false;
      // Second argument false here; OnCancel and OnDefaults pass true.
      m_viewModel.ModifyViewportProperties(null, false);
      m_viewModel.do_not_write_data = true; // don't write again in cancel

      return true;
    }

    /// <summary>
    /// Undoes edits by writing the snapshot taken at construction rather than reloading the live
    /// model.
    /// </summary>
    public void OnCancel()
    {
      if (ObjectProperties.HostUtilsRunningOn.Windows) // does not work on Mac
      {
        // The flag is cleared only around the single write, so the snapshot stays blocked from
        // writing at all other times.
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }

    /// <summary>
    /// Resets the four sections and then every child page, in the same fixed order CheckModified
    /// uses.
    /// </summary>
    public void OnDefaults()
    {
      // Returns without any change when the mode has no built-in defaults.
      if (!m_viewModel.BuiltInDefaults)
        return;

      // Writing is held off while the four sections reset, then done once after all of them have
      // changed.
      m_viewModel.do_not_write_data = true;
      m_control_point_section.SetDefaults();
      m_locked_objects_section.SetDefaults();
      m_dynamic_display_section.SetDefaults();
      m_selection_section.SetDefaults();
      m_viewModel.do_not_write_data = false;
      // A single write carries the defaults of all four sections to the display mode.
      m_viewModel.ModifyViewportProperties(null, true);

      // macOS resets children through list entries and Windows through host children, matching
      // where CheckModified finds them on each platform.
      if (HostUtils.RunningOnOSX)
      {
        if (m_viewModel.DisplayModeDescription.IsTechnical)
        {
          (m_list_item.Children[0].Content as PointsObjectsChildPage).OnDefaults();
          (m_list_item.Children[1].Content as CurvesObjectsChildPage).OnDefaults();
          (m_list_item.Children[2].Content as LinesObjectsChildPage).OnDefaults();
          (m_list_item.Children[3].Content as ClippingPlanesObjectsChildPage).OnDefaults();
        }
        else
        {
          (m_list_item.Children[0].Content as PointsObjectsChildPage).OnDefaults();
          (m_list_item.Children[1].Content as CurvesObjectsChildPage).OnDefaults();
          (m_list_item.Children[2].Content as SurfacesObjectsChildPage).OnDefaults();
          (m_list_item.Children[3].Content as SubDObjectsChildPage).OnDefaults();
          (m_list_item.Children[4].Content as MeshesObjectsChildPage).OnDefaults();
          (m_list_item.Children[5].Content as LightsObjectsChildPage).OnDefaults();
          (m_list_item.Children[6].Content as ClippingPlanesObjectsChildPage).OnDefaults();
        }
      }
      // Indices match CreateChildPages; each child page resets its own object-type settings.
      if (HostUtils.RunningOnWindows)
      {
        if (m_viewModel.DisplayModeDescription.IsTechnical)
        {
          (((Host.Children.ElementAt(0) as OptionsPageHost)).PageControl as PointsObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(1) as OptionsPageHost)).PageControl as CurvesObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(2) as OptionsPageHost)).PageControl as LinesObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(3) as OptionsPageHost)).PageControl as ClippingPlanesObjectsChildPage).OnDefaults();
        }
        else
        {
          (((Host.Children.ElementAt(0) as OptionsPageHost)).PageControl as PointsObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(1) as OptionsPageHost)).PageControl as CurvesObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(2) as OptionsPageHost)).PageControl as SurfacesObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(3) as OptionsPageHost)).PageControl as SubDObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(4) as OptionsPageHost)).PageControl as MeshesObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(5) as OptionsPageHost)).PageControl as LightsObjectsChildPage).OnDefaults();
          (((Host.Children.ElementAt(6) as OptionsPageHost)).PageControl as ClippingPlanesObjectsChildPage).OnDefaults();
        }
      }
    }

    /// <summary>
    /// Opens the display mode options topic, which differs from the HelpUrl path.
    /// </summary>
    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Reports success without using the document or run mode.
    /// </summary>
    public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
    {
      return Commands.Result.Success;
    }
  }
}
