/*
 * Backs a grid settings page by editing the active view's construction plane and copying the
 * result to other viewports as a live preview. BuildViewportList records the document's views and
 * takes snapshots of their grid state for Cancel. For a page view it also snapshots the page's
 * main viewport and its inactive details. Getters read the active view's active viewport, and
 * setters write there and then call UpdateViews. UpdateViews copies the settings to just that
 * viewport, or to every view in the active space, depending on ApplyToIndex. m_changed and
 * m_changed_all record what the preview touched, so Cancel restores only those viewports.
 */
using System;
using System.Collections.Generic;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using ModelUnitSystem = Rhino.UnitSystem;

namespace Rhino.UI.Internal.OptionsPages
{
  public class GridSettingsViewModel : ViewModel
  {
    private readonly uint m_docsn;
    /// <summary>
    /// Index into m_view_list of the view being edited; -1 when no list has been built or there is
    /// no active view.
    /// </summary>
    private int m_active_view = -1;
    /// <summary>
    /// 0 means active viewport only and 1 means all views; starting at 1 makes ApplyToAll the
    /// default.
    /// </summary>
    private int applyToIndex = 1;
    private GridSettingsPage m_Panel;
    private Rhino.Display.RhinoView[] m_view_list;
    /// <summary>
    /// Parallel to m_view_list: entry i is built from view i's active viewport, so Cancel can pair
    /// them by index.
    /// </summary>
    private List<RhinoViewport> m_original_views;
    /// <summary>
    /// Keyed by detail object Id; filled only with the inactive details of an active page view.
    /// </summary>
    private Dictionary<Guid, RhinoViewport> m_original_details;
    /// <summary>
    /// Set only when a page view's active viewport is a detail, because otherwise the main viewport
    /// is already in m_original_views.
    /// </summary>
    private RhinoViewport m_original_page;
    private ConstructionPlaneGridDefaults m_original_grid_defaults;
    /// <summary>
    /// Set by UpdateViews once any viewport has been written; until then Cancel returns at once.
    /// </summary>
    private bool m_changed = false;
    /// <summary>
    /// Sticky OR of ApplyToAll over UpdateViews calls. Once true, Cancel restores every view in the
    /// active space plus the page and details, even after switching to active-only.
    /// </summary>
    private bool m_changed_all = false;

    public GridSettingsViewModel(uint doc_sn)
    {
      m_docsn = doc_sn;
      // Snapshots are taken at construction, so Cancel restores the state the page opened with.
      BuildViewportList();
    }

    public RhinoDoc Document { get { return RhinoDoc.FromRuntimeSerialNumber(m_docsn); } }

    public GridSettingsPage Panel
    {
      set { m_Panel = value; }
      get { return m_Panel; }
    }

    public Rhino.Display.RhinoView ActiveView()
    {
      if (m_active_view < 0 || null == m_view_list)
        return null;
      var view = m_view_list[m_active_view];
      // The cached view object can outlive its window; a failed serial number lookup means it was
      // closed. The list is then rebuilt, which also retakes the snapshots from the current state.
      if (null != view && null == Rhino.Display.RhinoView.FromRuntimeSerialNumber(view.RuntimeSerialNumber))
      {
        m_active_view = -1;
        m_view_list = null;
        m_original_views.Clear();
        BuildViewportList();
        // BuildViewportList can return early without setting an index, and in that case null is
        // returned.
        if (m_active_view >= 0 && m_view_list != null)
          view = m_view_list[m_active_view];
        else
          view = null;
      }
      return view;
    }

    /// <summary>
    /// Creates a list of RhinoViewports that will get modified
    /// </summary>
    public void BuildViewportList()
    {
      // With no active view, the earlier list, index and snapshots are left as they were.
      Rhino.Display.RhinoView active = Document.Views.ActiveView;
      if (null == active)
        return;

      m_view_list = Document.Views.GetViewList(ViewTypeFilter.All);
      if (m_view_list == null)
        return;

      m_active_view = -1;
      int count = m_view_list.Length;
      if (0 == count)
        return;

      for (int i = 0; i < count; i++)
      {
        if (m_view_list[i].Equals(active))
        {
          m_active_view = i;
          break;
        }
      }
      // If the active view is not found in the list, the first view is edited instead.
      if (m_active_view < 0 && count > 0)
        m_active_view = 0;

      // Save 'original' view values for Cancel()
      m_original_views = new List<RhinoViewport>(count);
      for (int i = 0; i < count; i++)
        m_original_views.Add(new RhinoViewport(m_view_list[i].ActiveViewport));
      m_original_grid_defaults = Document.GetGridDefaults();

      m_original_details = new Dictionary<Guid, RhinoViewport>();
      m_original_page = null;

      // Only the active page's extra viewports are saved, because IsInActiveSpace limits page
      // edits to that one view.
      RhinoPageView pageview = m_view_list[m_active_view] as RhinoPageView;
      if (pageview != null)
      {
        if (pageview.ActiveViewport.Id != pageview.MainViewport.Id)
          m_original_page = new RhinoViewport(pageview.MainViewport);

        foreach (var detail in pageview.GetDetailViews())
        {
          // The active detail is skipped because its viewport is the page's active viewport, which
          // is already in m_original_views.
          if (detail != null && !detail.IsActive)
            m_original_details[detail.Id] = new RhinoViewport(detail.Viewport);
        }
      }

      RaisePropertyChanged("ActiveViewportTitle");
    }

    /// <summary>
    /// Decides which views an apply-to-all edit may touch. With views [Top, Perspective, Page1] and
    /// Perspective active, indexes 0 and 1 pass and 2 fails; with Page1 active, only 2 passes. With
    /// no active view, every index passes.
    /// </summary>
    bool IsInActiveSpace(int index)
    {
      if (m_active_view < 0) return true;

      if (m_view_list[m_active_view] is RhinoPageView)
        return index == m_active_view;

      return !(m_view_list[index] is RhinoPageView);
    }

    public string ActiveViewportTitle
    {
      get
      {
        // ActiveView() can return null here, in which case the viewport name is left empty.
        var view = ActiveView();
        string name = view != null ? view.ActiveViewport.Name : string.Empty;
        return string.Format(Localization.LocalizeString("Active viewport only ({0})", 1525), name);
      }
    }

    public string GridUnits
    {
      get
      {
        // A spacing of exactly 1 gets the singular unit name, while a spacing of 2.5 gets the
        // plural.
        bool singular = GridSpacing == 1;
        //This method will localize the string in the Rhino instances
        string units = Localization.UnitSystemName(Document.ModelUnitSystem, false, singular, false);
        return units;
      }
    }

    public string SnapUnits
    {
      get
      {
        bool singular = SnapSpacing == 1;
        //This method will localize the string in the Rhino instances
        string units = Localization.UnitSystemName(Document.ModelUnitSystem, false, singular, false);
        return units;
      }
    }

    public double GridSpacing
    {
      get {
        var view = ActiveView();
        if (view != null)
          return view.ActiveViewport.GetConstructionPlane().GridSpacing;
        // With no view, the getters return fixed fallbacks: 1 here, 70 lines, a thick-line
        // frequency of 5, and visible grid and axes.
        return 1;
      }
      set {
        var view = ActiveView();
        if (view != null)
        {
          RhinoViewport viewport = view.ActiveViewport;
          ConstructionPlane cp = viewport.GetConstructionPlane();
          double spacing = cp.GridSpacing;
          // Zero is reported as invalid and nothing is written.
          if (0 == value)
          {
            RaiseInvalidPropertyValue("GridSpacing");
            return;
          }
          // The plane is written back and the views are updated only when SetProperty returns
          // true.
          if (SetProperty(value, ref spacing, "GridSpacing"))
          {
            cp.GridSpacing = spacing;
            RaisePropertyChanged("GridUnits");
            // The plane must be set on the active viewport before UpdateViews, because
            // UpdateViewsHelper reads the values back through these getters.
            viewport.SetConstructionPlane(cp);
            UpdateViews(false);
          }
        }
      }
    }

    public double SnapSpacing
    {
      get
      {
        var view = ActiveView();
        if (view != null)
          return view.ActiveViewport.GetConstructionPlane().SnapSpacing;
        return 1;
      }
      set
      {
        var view = ActiveView();
        if (view != null)
        {
          RhinoViewport viewport = view.ActiveViewport;
          ConstructionPlane cp = viewport.GetConstructionPlane();
          double spacing = cp.SnapSpacing;
          if (0 == value)
          {
            RaiseInvalidPropertyValue("SnapSpacing");
            return;
          }
          if (SetProperty(value, ref spacing, "SnapSpacing"))
          {
            cp.SnapSpacing = spacing;
            RaisePropertyChanged("SnapUnits");
            viewport.SetConstructionPlane(cp);
            UpdateViews(false);
          }
        }
      }
    }
    public int GridLineCount
    {
      get
      {
        var view = ActiveView();
        if (view != null)
          return view.ActiveViewport.GetConstructionPlane().GridLineCount;
        return 70;
      }
      set
      {
        var view = ActiveView();
        if (view != null)
        {
          RhinoViewport viewport = view.ActiveViewport;
          ConstructionPlane cp = viewport.GetConstructionPlane();
          int count = cp.GridLineCount;
          if (0 == value)
          {
            RaiseInvalidPropertyValue("GridLineCount");
            return;
          }
          if (SetProperty(value, ref count, "GridLineCount"))
          {
            cp.GridLineCount = count;
            viewport.SetConstructionPlane(cp);
            UpdateViews(false);
          }
        }
      }
    }

    public int GridThickLineFrequency
    {
      get
      {
        var view = ActiveView();
        if (view != null)
          return view.ActiveViewport.GetConstructionPlane().ThickLineFrequency;
        return 5;
      }
      set
      {
        var view = ActiveView();
        if (view != null)
        {
          RhinoViewport viewport = view.ActiveViewport;
          ConstructionPlane cp = viewport.GetConstructionPlane();
          int freq = cp.ThickLineFrequency;
          if (SetProperty(value, ref freq, "GridThickLineFrequency"))
          {
            cp.ThickLineFrequency = freq;
            viewport.SetConstructionPlane(cp);
            UpdateViews(false);
          }
        }
      }
    }

    public bool ShowGridLines
    {
      get {
        var view = ActiveView();
        if (view != null)
        { 
          return view.ActiveViewport.ConstructionGridVisible;
        }
        return true;
      }
      set
      {
        var view = ActiveView();
        if (view != null)
        {
          RhinoViewport viewport = view.ActiveViewport;
          bool visible = viewport.ConstructionGridVisible;
          if (SetProperty(value, ref visible, "ShowGridLines"))
          {
            viewport.ConstructionGridVisible = visible;
            UpdateViews(false);
          }
        }
      }
    }

    public bool ShowGridAxes
    {
      get
      {
        var view = ActiveView();
        if (view != null)
        {
          return view.ActiveViewport.ConstructionAxesVisible;
        }
        return true;
      }
      set
      {
        var view = ActiveView();
        if (view != null)
        {
          RhinoViewport viewport = view.ActiveViewport;
          bool visible = viewport.ConstructionAxesVisible;
          if (SetProperty(value, ref visible, "ShowGridAxes"))
          {
            viewport.ConstructionAxesVisible = visible;
            UpdateViews(false);
          }
        }
      }
    }

    public int ApplyToIndex
    {
      get { return applyToIndex; }
      set{ SetProperty(value, ref applyToIndex, "ApplyToIndex");}
    }

    /// <summary>
    /// ApplyToActive and ApplyToAll are two boolean faces of applyToIndex. Clearing one selects the
    /// other, and an index other than 0 or 1 makes both false.
    /// </summary>
    public bool ApplyToActive
    {
      get { return applyToIndex == 0; }
      set 
      { 
        if (value)
        {
          ApplyToIndex = 0;
        }
        else
        {
          ApplyToIndex = 1;
        }
      }
    }

    public bool ApplyToAll
    {
      get { return 1 == applyToIndex; }
      set
      {
        if (!value)
          ApplyToIndex = 0;
        else
          ApplyToIndex = 1;
      }
    }

    /// <summary>
    /// World axes are stored in the document grid defaults, not in a viewport; UpdateViewsHelper
    /// copies them onto each target viewport.
    /// </summary>
    public bool ShowWorldAxes
    {
      get
      {
        RhinoDoc doc = Document;
        if (doc != null)
        {
          ConstructionPlaneGridDefaults gridDefaults = doc.GetGridDefaults();
          return gridDefaults.ShowWorldAxes;
        }
        return true;
      }
      set
      {
        RhinoDoc doc = Document;
        if (doc != null)
        {
          ConstructionPlaneGridDefaults gridDefaults = doc.GetGridDefaults();
          bool visible = gridDefaults.ShowWorldAxes;
          if (SetProperty(value, ref visible, "ShowWorldAxes"))
          {
            gridDefaults.ShowWorldAxes = visible;
            doc.SetGridDefaults(gridDefaults);
            UpdateViews(false);
          }
        }
      }
    }

    /// <summary>
    /// With bCurrent true, this restores the active view and the grid defaults too. With false, as
    /// UpdateViews calls it in active-only mode, it rolls back only the other views. Example:
    /// apply-all on, spacing changed, then active-only chosen and spacing changed again.
    /// Cancel(false) restores the other views and the page and details, and leaves the active view
    /// to be rewritten.
    /// </summary>
    public void Cancel(bool bCurrent)
    {
      // only reset preview changes if something was changed
      if (!m_changed)
        return;

      bool redraw_needed = false;
      for (int i = 0; i < m_view_list.Length; i++)
      {
        if (!bCurrent && i == m_active_view)
          continue;
        // If no apply-all preview ever ran, only the active view was changed, so the others are
        // skipped.
        if (!m_changed_all && i != m_active_view)
          continue;
        if (!IsInActiveSpace(i))
          continue;
        RestoreGrid(m_view_list[i].ActiveViewport, m_original_views[i]);
        redraw_needed = true;
      }

      if (bCurrent && m_original_grid_defaults != null)
      {
        Document.SetGridDefaults(m_original_grid_defaults);
        redraw_needed = true;
      }

      // The main viewport is restored only for the page it was saved from, and only if apply-all
      // touched it.
      if (m_changed_all && m_original_page != null)
      {
        RhinoPageView pageview = m_view_list[m_active_view] as RhinoPageView;
        if (pageview != null)
        {
          RestoreGrid(pageview.MainViewport, m_original_page);
          redraw_needed = true;
        }
      }

      if (m_changed_all && m_original_details != null)
      {
        foreach (var kvp in m_original_details)
        {
          // Details are looked up by Id at cancel time; one that no longer resolves to a
          // DetailViewObject is skipped.
          var detail = Document.Objects.FindId(kvp.Key) as DetailViewObject;
          if (detail != null)
          {
            RestoreGrid(detail.Viewport, kvp.Value);
            detail.CommitViewportChanges();
            redraw_needed = true;
          }
        }
      }

      if (redraw_needed)
        Document.Views.Redraw();
    }

    /// <summary>
    /// Script mode skips the change tracking and the rollback of other views. The result is always
    /// true.
    /// </summary>
    public bool UpdateViews(bool bScriptMode = false)
    {
      bool redraw_needed = false;
      if (!bScriptMode)
      {
        m_changed_all |= ApplyToAll;

        // When editing only the active view, views changed by an earlier apply-all preview are
        // reverted first.
        if (!ApplyToAll)
          Cancel(false);
      }

      int count = m_view_list.Length;
      for (int i = 0; i < count; i++)
      {
        if (!ApplyToAll && i != m_active_view)
          continue;
        if (!IsInActiveSpace(i))
          continue;

        Rhino.Display.RhinoView view = m_view_list[i];
        if (null == view)
          continue;

        if (!ApplyToAll)
        {
          // In active-only mode, only the view's active viewport is written; on a page view this
          // may be a detail.
          UpdateViewsHelper(view.ActiveViewport);
          redraw_needed = true;
          m_changed = true;
        }
        else
        {
          // In apply-all mode every detail gets the settings. The active detail is reached through
          // the page's active viewport, and an inactive detail needs CommitViewportChanges to keep
          // its edit.
          RhinoPageView pageview = view as RhinoPageView;
          if (pageview != null)
          {
            DetailViewObject[] details = pageview.GetDetailViews();
            for (int j = 0; j < details.Length; j++)
            {
              if (details[j] == null)
                continue;

              if (details[j].IsActive)
              {
                // details are handled separately from page views, so
                // DB changes have to be explicitly set on active details
                UpdateViewsHelper(pageview.ActiveViewport);
              }
              else
              {
                // details are handled separately from page views, so
                // DB changes have to be explicitly set on inactive details
                UpdateViewsHelper(details[j].Viewport);
                details[j].CommitViewportChanges();
              }
            }
          }
          // The main viewport of each view is written last, after any details.
          UpdateViewsHelper(view.MainViewport);
          redraw_needed = true;
          m_changed = true;
        }
      }
      if (redraw_needed)
        Document.Views.Redraw();
      return true;
    }

    void UpdateViewsHelper(RhinoViewport viewport)
    {
      // Every value comes from the active view through the getters, so the target viewport
      // receives the active viewport's settings.
      ConstructionPlane cp = viewport.GetConstructionPlane();
      // A spacing is copied only when it is positive.
      if (GridSpacing > 0)
        cp.GridSpacing = GridSpacing;
      if (SnapSpacing > 0)
        cp.SnapSpacing = SnapSpacing;
      cp.ThickLineFrequency = GridThickLineFrequency;
      cp.GridLineCount = GridLineCount;

      viewport.ConstructionGridVisible = ShowGridLines;
      viewport.ConstructionAxesVisible = ShowGridAxes;
      viewport.WorldAxesVisible = ShowWorldAxes;
      viewport.SetConstructionPlane(cp);
    }

    /// <summary>
    /// Copies back only the grid and axis visibility flags and the construction plane from the
    /// snapshot.
    /// </summary>
    void RestoreGrid(RhinoViewport viewport, RhinoViewport original)
    {
      viewport.ConstructionGridVisible = original.ConstructionGridVisible;
      viewport.ConstructionAxesVisible = original.ConstructionAxesVisible;
      viewport.WorldAxesVisible = original.WorldAxesVisible;
      viewport.SetConstructionPlane(original.GetConstructionPlane());
    }
  }
}
