/*
 * Builds the Display Modes options page: a tree of display modes with New, Copy, Delete, Import
 * and Export buttons, plus a settings page for each mode. On Windows each mode's settings are
 * child navigation pages that NewHost creates up front, and RecreateChildPages reconciles the
 * host's children after modes are added or removed. On OSX one shared panel shows the selected
 * mode's GeneralAttributesOptionsPage, which EnsureModeBuilt builds on first selection and caches
 * by mode id. Cached pages are subscribed to their view models while the page is shown and
 * unsubscribed when it is hidden or cancelled. Each button that changes the set of modes calls the
 * display-mode API, rebuilds the tree through PopulateControls, reselects a mode and saves the
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.Render;
using Rhino.Render.ChangeQueue;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.ObjectProperties;
using System.Runtime.InteropServices;
using Rhino.Geometry;
using Rhino.Runtime;
using DisplayPipelineAttributes = Rhino.Display.DisplayPipelineAttributes;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Options page that owns the display-mode tree and button handlers, and hosts the per-mode
  /// settings pages.
  /// </summary>
  class DisplayAttributesOptionsPage : Panel, IOptionsPage
  {
    /// <summary>
    /// Layout constants shared as public statics so other option pages can use the same spacing.
    /// </summary>
    public static int RowTopBottomPadding = 2;
    public static int TabPadding = 8;
    public static int RowWidthSpacing = 8;
    /// <summary>
    /// Background colour that ModifiedValues treats as "modified"; NewHost overwrites it to suit
    /// the light or dark theme before any page is created.
    /// </summary>
    public static Color ModifiedColor = Colors.Cyan;
    /// <summary>
    /// The tree is created in NewHost and shared with every GeneralAttributesOptionsPage built for
    /// a mode, so selection and item state are common to all of them.
    /// </summary>
    readonly DisplayModeList m_tree;

    /// <summary>
    /// Cache of built settings pages keyed by mode id, filled only on OSX, lazily, by
    /// EnsureModeBuilt and pruned by CreateGeneralAttributesPagesDictionary.
    /// </summary>
    private Dictionary<Guid, GeneralAttributesOptionsPage> m_optionsDialogPageDictionary = new Dictionary<Guid, GeneralAttributesOptionsPage>();
    /// <summary>
    /// Lookup of current display modes by id; EnsureModeBuilt refuses ids missing here and
    /// SyncWithDisplayModes compares its keys to detect a changed mode set.
    /// </summary>
    private Dictionary<Guid, Rhino.Display.DisplayModeDescription> m_modesById = new Dictionary<Guid, Rhino.Display.DisplayModeDescription>();
    
    /// <summary>
    /// Called only through the host factory in NewHost. Controls must be created before the layout
    /// places them and before RegisterControls hooks their events, and PopulateControls runs last
    /// because it needs the tree in place.
    /// </summary>
    private DisplayAttributesOptionsPage(uint doc_sn, OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeList tree)
    {
      Host = host;
      m_tree = tree;
      this.DataContext = vm;
      m_modes = vm.GetDisplayModes();
      m_viewModel = vm;

      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      // The clone captures the view model before any edits so OnCancel can write this state back
      // to the viewports.
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();

      // The id map must exist before any lazy page build, because EnsureModeBuilt returns null for
      // ids it does not contain.
      if (HostUtils.RunningOnOSX)
        CreateGeneralAttributesPagesDictionary(doc_sn, m_modes);

      InitializeControls();
      InitializeLayout();
      RegisterControls();

      PopulateControls();
    }

    public DisplayAttributesOptionsViewModel ViewModel
    {
      get { return m_viewModel; }
    }

    /// <summary>
    /// Creates the host whose factory lambda builds this page later; the view model and tree
    /// created here are captured by that lambda and shared with the per-mode pages. On Windows each
    /// mode's navigation page is made now with its modified state computed.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn)
    {
      Color light_color = Colors.LightBlue;
      Color dark_color = Color.FromArgb(72, 137, 255);
      // A partly transparent blue is used in dark mode so the highlight does not overpower the
      // dark background.
      dark_color.A = 0.36f;
      ModifiedColor = HostUtils.RunningInDarkMode ? dark_color : light_color;

      var vm = new DisplayAttributesOptionsViewModel();
      var tree = new DisplayModeList();

      OptionsDialogPage[] pages = null;
      if (HostUtils.RunningOnWindows)
        pages = CreateGeneralAttributesPages(doc_sn, vm.GetDisplayModes(), tree, true).ToArray();

      return new OptionsPageHost(
        OptionsDialogPage.PageType.Options,
        Localization.LocalizeString("Display Modes", 3786),
        "Display Modes",
        Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg,
        true,
        false,
        host => new DisplayAttributesOptionsPage(doc_sn, host, vm, tree),
        pages);
    }

    /// <summary>
    /// Gives the tree a default selection once loading finishes; ElementAt(0) needs the tree list
    /// to hold at least one mode.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      if (m_tree.SelectedItem == null)
      {
        m_tree.SelectedItem = m_tree.List.ElementAt(0).Value;
        m_tree.Focus();
      }

      // On OSX only built-in modes are shown as modified: every built-in mode's page is built here
      // so CheckModified can compare it, while other modes and unknown ids are cleared.
      if (HostUtils.RunningOnOSX)
      {
        foreach (KeyValuePair<Guid, DisplayModeListItem> entry in m_tree.List)
        {
          Rhino.Display.DisplayModeDescription dmd;
          if (!m_modesById.TryGetValue(entry.Key, out dmd) || !IsBuiltInMode(dmd))
          {
            entry.Value.Modified = false;
            continue;
          }
          GeneralAttributesOptionsPage page = EnsureModeBuilt(entry.Key);
          if (page != null)
            entry.Value.Modified = page.CheckModified();
        }
      }

    }

    /// <summary>
    /// Makes the holder and each non-null section transparent on OSX, once now and again when the
    /// holder finishes loading, so the setting is still in place after load.
    /// </summary>
    internal static void MatchSectionsToPageBackground(EtoCollapsibleSectionHolder holder, params Control[] sections)
    {
      if (!HostUtils.RunningOnOSX || holder == null) return;

      EventHandler<EventArgs> apply = (sender, e) =>
      {
        holder.BackgroundColor = Colors.Transparent;
        foreach (var sec in sections)
          if (sec != null) sec.BackgroundColor = Colors.Transparent;
      };

      apply(null, EventArgs.Empty);
      holder.LoadComplete += apply;
    }

    /// <summary>
    /// Factory for the settings lists used in the section holders, giving them a larger bottom
    /// padding.
    /// </summary>
    internal static SettingsList NewSectionList(SettingsList.LabelColumnGroup columnGroup = null) =>
      new SettingsList(false, columnGroup)
      {
        ContentPadding = new Padding(2, 2, 2, 10),
      };

    /// <summary>
    /// Reports a modification when the control itself is a SettingsList with modified rows, or when
    /// any direct child is one or has ModifiedColor as its background. Only one level of children
    /// is checked, and deeper descendants are ignored.
    /// </summary>
    public static bool ModifiedValues(Control con)
    {
      bool rc = false;
      var cont = con as SettingsList;
      if (cont != null && cont.HasModifiedRows)
        return true;

      var p = con as Container;
      if (p != null)
      {
        foreach (var c in p.Children)
        {
          var sl = c as SettingsList;
          if (sl != null && sl.HasModifiedRows)
            return true;

          if (c.BackgroundColor.Equals(ModifiedColor))
            return true;
            
        }
      }
      return rc;
    }

    private OptionsPageHost Host { get; }
    /// <summary>
    /// Restores defaults only for the selected mode, through its own page, and builds that page
    /// first if needed; with nothing selected nothing happens.
    /// </summary>
    public void OnDefaults()
    {
      // Reset the selected display mode through its own page.
      if (HostUtilsRunningOn.OSX)
      {
        var selected = m_tree.SelectedItem;
        if (selected != null)
        {
          var page = EnsureModeBuilt(selected.Id);
          if (page != null)
            page.OnDefaults();
        }
      }
    }

    /// <summary>
    /// Rebuilds the id-to-mode map, skipping null entries; when two modes share an id the first one
    /// is kept. Cached pages whose mode no longer exists, and null cache entries, are dropped, so
    /// the cache never holds a page for a deleted mode.
    /// </summary>
    void CreateGeneralAttributesPagesDictionary(uint doc_sn, Rhino.Display.DisplayModeDescription[] modes)
    {
      Dictionary<Guid, Rhino.Display.DisplayModeDescription> md = new Dictionary<Guid, Rhino.Display.DisplayModeDescription>();
      foreach (Rhino.Display.DisplayModeDescription dmd in modes)
      {
        if (dmd == null) continue;
        if (!md.ContainsKey(dmd.Id)) md.Add(dmd.Id, dmd);
      }
      m_modesById = md;

      Dictionary<Guid, GeneralAttributesOptionsPage> mopd = new Dictionary<Guid, GeneralAttributesOptionsPage>();
      foreach (KeyValuePair<Guid, GeneralAttributesOptionsPage> entry in m_optionsDialogPageDictionary)
      {
        if (entry.Value == null) continue;
        // keep only modes that still exist; prune deleted ones
        if (m_modesById.ContainsKey(entry.Key)) mopd.Add(entry.Key, entry.Value);
      }
      m_optionsDialogPageDictionary = mopd;
    }

    /// <summary>
    /// Rebuild the tree from the current display modes while preserving existing
    /// page instances. Called when the set of display modes changes out from under the dialog.
    /// </summary>
    void SyncWithDisplayModes()
    {
      // Compares the ids as sets, so order and duplicates do not matter; for example, current {A,
      // B} against stored {A, B, C} differs and triggers the rebuild, while {B, A} against {A, B}
      // returns early.
      var modes = m_viewModel.GetDisplayModes();

      // quick check: did the set of mode Ids actually change?
      var currentIds = new HashSet<Guid>();
      foreach (var dmd in modes) if (dmd != null) currentIds.Add(dmd.Id);
      if (currentIds.SetEquals(m_modesById.Keys)) return; // nothing to do

      // The selection is read before PopulateControls replaces the tree list, so the code can tell
      // whether the selected mode was deleted.
      var selected = m_tree.SelectedItem;
      CreateGeneralAttributesPagesDictionary(0, modes);
      PopulateControls();

      // if the previous selection no longer exists, select the first item
      if (selected != null && !m_modesById.ContainsKey(selected.Id))
      {
        // Clears the shared pane so it no longer shows the page of a deleted mode before the first
        // remaining item is selected.
        m_panel.Content = null;
        m_tree.SelectedItem = m_tree.List.Count > 0 ? m_tree.List.ElementAt(0).Value : null;
      }

    }
    /// <summary>Get an already-built page for a mode id, or null (never builds).</summary>
    GeneralAttributesOptionsPage PageIfBuilt(Guid id) =>
      m_optionsDialogPageDictionary.TryGetValue(id, out var p) ? p : null;

    /// <summary>
    /// Get (lazily building if needed) the settings page for a mode. Builds only
    /// this mode's GeneralAttributesOptionsPage tree on first selection.
    /// </summary>
    GeneralAttributesOptionsPage EnsureModeBuilt(Guid id)
    {
      // Unknown or null modes give null, and callers skip them.
      if (!m_modesById.TryGetValue(id, out var dmd) || dmd == null)
        return null;

      DisplayModeListItem item = null;
      if (m_tree != null && m_tree.List != null)
        m_tree.List.TryGetValue(id, out item);

      // already built? just make sure the item's content is wired and return it
      var existing = PageIfBuilt(id);
      if (existing != null)
      {
        // A page can be cached without child pages when its tree item was missing at build time;
        // in that case it is wired to the item and the four child pages are built now.
        if (existing.Page1 == null && item != null)
        {
          item.Content = existing;
          existing.DMLI = item;
          BuildChildPages(existing, dmd, item);
          if (m_tree != null) m_tree.RefreshLayout();
        }
        return existing;
      }

      // Each mode gets its own view model bound to that mode, separate from the page's shared
      // m_viewModel.
      var vm = new DisplayAttributesOptionsViewModel();
      vm.SelectedDisplayModeId = dmd.Id;
      vm.DisplayModeDescription = dmd;

      // Create the page directly rather than through GeneralAttributesOptionsPage.NewHost().
      var page = new GeneralAttributesOptionsPage(null, vm, dmd, m_tree);
      // The page is cached before the tree is wired, so later calls return this instance instead
      // of building a second one.
      m_optionsDialogPageDictionary[id] = page;

      if (item != null)
      {
        item.Content = page;
        page.DMLI = item;
        BuildChildPages(page, dmd, item);
        if (m_tree != null) m_tree.RefreshLayout();
      }

      // The page only subscribes to its model at OnShowPage time; a mode built while
      // the dialog is already shown never got subscribed, so attach it now or later
      // edits/syncs to this mode won't reach the UI.
      if (m_pagesRegistered)
      {
        page.InitializeViewModel();
        page.RegisterViewChanged();
        page.RegisterViewModel();
      }
      return page;
    }

    /// <summary>
    /// Builds the four child pages (Grid, Objects, Shadows, Other Settings) for a
    /// GeneralAttributesOptionsPage and wires them to its child tree items.
    /// </summary>
    void BuildChildPages(GeneralAttributesOptionsPage page, Rhino.Display.DisplayModeDescription dmd, DisplayModeListItem item)
    {
      // Needs the four child items that PopulateControls adds, in the order Grid, Objects,
      // Shadows, Other Settings; with fewer, nothing is built and Page1 stays null, so
      // EnsureModeBuilt tries again later.
      if (page == null || item == null || item.Children == null || item.Children.Count < 4)
        return;

      var child_item0 = item.Children.ElementAt(0);
      var child_item1 = item.Children.ElementAt(1);
      var child_item2 = item.Children.ElementAt(2);
      var child_item3 = item.Children.ElementAt(3);

      // All four child pages share the parent page's view model, so edits on any of them change
      // the same mode state.
      var page1 = new GridAttributesOptionsPage(null, page.ViewModel, dmd, child_item0);
      var page2 = new ObjectsAttributesOptionsPage(null, page.ViewModel, dmd, child_item1);
      var page3 = new ShadowsAttributesOptionsPage(null, page.ViewModel, dmd, child_item2);
      var page4 = new OtherSettingsAttributesOptionsPage(null, page.ViewModel, dmd, child_item3);

      page.Page1 = page1;
      page.Page2 = page2;
      page.Page3 = page3;
      page.Page4 = page4;

      child_item0.Content = page1;
      child_item1.Content = page2;
      child_item2.Content = page3;
      child_item3.Content = page4;
    }

    /// <summary>
    /// A mode counts as built-in when its native list order is zero or less. GC.KeepAlive keeps the
    /// managed description alive until the native call that uses its pointer has returned.
    /// </summary>
    static bool IsBuiltInMode(Rhino.Display.DisplayModeDescription dmd)
    {
      if (dmd == null) return false;
      var rc = UnsafeNativeMethods.DisplayAttrsMgrListDesc_Order(dmd.ConstPointer()) <= 0;
      GC.KeepAlive(dmd);
      return rc;
    }

    /// <summary>
    /// For built-in modes, reports whether the front or back material or the lights
    /// differ from the stored copy of the mode.
    /// </summary>
    static bool MaterialsOrLightsDiffer(DisplayAttributesOptionsViewModel vm)
    {
      // Non-built-in modes always report false here.
      if (!vm.BuiltIn)
        return false;

      DisplayAttributesOptionsViewModel templateVm = vm.CopyDisplayModeDescription;
      if (templateVm == null)
        return false;

      // A material difference counts only when the usage index equals the value tested (3 for the
      // front, 5 for the back); with other indices, or when either material is null, the materials
      // are treated as equal.
      if (vm.SelectedColorMaterialUsageIndex == 3 && vm.FrontMaterial != null && templateVm.FrontMaterial != null && !templateVm.FrontMaterial.Compare(vm.FrontMaterial))
        return true;
      if (vm.SelectedBackfaceColorUsageIndex == 5 && vm.BackMaterial != null && templateVm.BackMaterial != null && !templateVm.BackMaterial.Compare(vm.BackMaterial))
        return true;
      if (vm.light_list != null && templateVm.light_list != null && vm.ModifiedLights(templateVm))
        return true;
      return false;
    }

    /// <summary>
    /// Bold / colour a mode's navigation item: blue when the mode is modified,
    /// plain otherwise.
    /// </summary>
    internal static void SetNavigationModifiedState(OptionsPageHost host, bool modified)
    {
      if (host == null)
        return;
      if (modified)
      {
        // A stronger blue is used in dark mode so the modified label stays readable.
        host.NavigationTextColor = HostUtils.RunningInDarkMode
          ? System.Drawing.Color.FromArgb(0x48, 0x89, 0xFF)
          : System.Drawing.Color.Blue;
        host.NavigationTextIsBold = true;
      }
      else
      {
        // Color.Empty resets the navigation text to its default colour.
        host.NavigationTextColor = System.Drawing.Color.Empty;
        host.NavigationTextIsBold = false;
      }
    }

    /// <summary>
    /// Makes one navigation page per mode, each with its own view model. With computeModifiedState
    /// false the pages are added without colouring or checks; RecreateChildPages uses this form.
    /// </summary>
    static List<OptionsDialogPage> CreateGeneralAttributesPages(uint doc_sn, Rhino.Display.DisplayModeDescription[] modes, DisplayModeList tree, bool computeModifiedState = true)
    {
      var pages = new List<OptionsDialogPage>();

      foreach (Rhino.Display.DisplayModeDescription dmd in modes)
      {
        var vm = new DisplayAttributesOptionsViewModel();
        vm.SelectedDisplayModeId = dmd.Id;
        vm.DisplayModeDescription = dmd;

        OptionsPageHost page = GeneralAttributesOptionsPage.NewHost(doc_sn, dmd, vm, tree);
        if (!computeModifiedState)
        {
          pages.Add(page);
          continue;
        }

        // The navigation text is highlighted when the view model reports a change or when the
        // materials or lights differ from the stored copy.
        bool modified = vm.Modified();
        SetNavigationModifiedState(page, modified || MaterialsOrLightsDiffer(vm));

        // A modified built-in display mode gets its page state checked.
        if (vm.BuiltIn && modified)
        {
          // Only built-in modes that are modified have their page control run CheckModified.
          var gaop = ((StackedDialogPage)page).PageControl as GeneralAttributesOptionsPage;
          if (gaop != null)
            gaop.CheckModified();
        }

        pages.Add(page);
      }
      return pages;
    }

    public string HelpUrl
    {
      get
      {
        // Relative help path returned to the options host.
        return "DocumentProperties/Display.htm";
      }
    }


    // Track whether the general attribute pages are currently registered for change notification,
    // so new pages (e.g. for a newly created mode) can be wired up when the dialog is open.
    private bool m_pagesRegistered;

    /// <summary>
    /// On OSX the tree is first brought in line with the current modes. The mode named by the
    /// properties panel, if any, is then selected and expanded, and on OSX all cached pages are
    /// initialised and registered.
    /// </summary>
    public bool OnShowPage()
    {
      // On OSX the child pages hang off the shared tree, so rebuild it from the current modes.
      if (HostUtils.RunningOnOSX)
        SyncWithDisplayModes();

      if (!DisplayPropertiesPanel.selected_display_mode.Equals(string.Empty))
      {
        // check title first
        DisplayModeListItem item = null;
        // Matches by title and stops at the first match; if no title matches, the current
        // selection is kept.
        foreach (KeyValuePair<Guid, DisplayModeListItem> entry in m_tree.List)
          if (entry.Value.m_title == DisplayPropertiesPanel.selected_display_mode)
          {
            item = entry.Value;
            break;
          }

        if (item != null)
        {
          m_tree.SelectedItem = item;
          // Collapsing everything first leaves only the chosen mode expanded.
          m_tree.CollapseAll();
          m_tree.ExpandItem(item, true);
        }      
      }

      if (HostUtils.RunningOnOSX)
      {
        //  lazy build may have added entries since last hook
        foreach (GeneralAttributesOptionsPage gaop in m_optionsDialogPageDictionary.Values.ToList())
          gaop.InitializeViewModel();

        RegisterGeneralAttributePages();
      }
      return true;
    }

    void UnRegisterGeneralAttributePages()
    {
      // The flag is cleared first so that any page EnsureModeBuilt creates after this point is not
      // subscribed while the page is hidden.
      m_pagesRegistered = false;
      foreach (GeneralAttributesOptionsPage page in m_optionsDialogPageDictionary.Values.ToList())
      {
        page.UnRegisterViewChanged();
        page.UnRegisterViewModel();
      }
    }

    void RegisterGeneralAttributePages()
    {
      // The flag is set before subscribing so pages EnsureModeBuilt creates from now on subscribe
      // themselves.
      m_pagesRegistered = true;
      foreach (GeneralAttributesOptionsPage page in m_optionsDialogPageDictionary.Values.ToList())
      {
        page.RegisterViewChanged();
        page.RegisterViewModel();
      }
    }

    /// <summary>
    /// Unsubscribes the cached pages on OSX so that model changes made while the page is hidden do
    /// not reach their UI.
    /// </summary>
    public bool OnHidePage()
    {
      if (HostUtils.RunningOnOSX)
        UnRegisterGeneralAttributePages();

      return true;
    }

    public bool OnApply()
    {
      // Writing is enabled only around this call and disabled again right after it, so viewport
      // properties are changed only on Apply or Cancel.
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, false);
      m_viewModel.do_not_write_data = true;
      return true;
    }

    public void OnCancel()
    {
      // Writes the state captured at construction back to the viewports, with the same
      // enable-then-disable guard as OnApply.
      if (HostUtilsRunningOn.Windows)
      {
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
      if (HostUtils.RunningOnOSX)
        UnRegisterGeneralAttributePages();
    }

    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Scripted use does nothing and reports success.
    /// </summary>
    public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
    {
      return Commands.Result.Success;
    }

    void InitializeControls()
    {
      // -- layout -- 
      m_tree.Width = 200;
     

      // Lets the tree ask for a mode's page to be built on demand when it needs an item's content
      // on OSX.
      if (HostUtils.RunningOnOSX)
        m_tree.EnsureItemBuilt = id => EnsureModeBuilt(id);

      // Shared settings pane; only the OSX layout places it, and selection handlers swap its
      // content.
      m_panel = new Panel();

      new_btn = new Button();
      new_btn.Text = Localization.LocalizeString("New", 3787);
      copy_btn = new Button();
      copy_btn.Text = Localization.LocalizeString("Copy", 3788);
      delete_btn = new Button();
      delete_btn.Text = Localization.LocalizeString("Delete", 3789);
      import_btn = new Button();
      import_btn.Text = Localization.LocalizeString("Import", 3790);
      export_btn = new Button();
      export_btn.Text = Localization.LocalizeString("Export", 3791);

    }

    /// <summary>
    /// Windows gets a single column with the tree above all five buttons, since the mode settings
    /// live in navigation pages. OSX gets two columns, the tree with the buttons on the left and
    /// the expanding settings pane on the right.
    /// </summary>
    void InitializeLayout()
    {
      if (HostUtils.RunningOnWindows)
      {
        var buttons_layout = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {new_btn}}
          }
        };

        var buttons_layout2 = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {copy_btn, delete_btn}}
          }
        };

        var buttons_layout3 = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {import_btn, export_btn}}
          }
        };

        // controls
        var buttons_layout4 = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {buttons_layout,buttons_layout2, buttons_layout3, null}}
          }
        };

        var left_layout = new StackLayout
        {
          Orientation = Orientation.Vertical,
          HorizontalContentAlignment = HorizontalAlignment.Stretch,
          VerticalContentAlignment = VerticalAlignment.Center,
          Width = 1 // allows to elements with ScaleHeight
        };

        // Scrollable tree view
        Scrollable tree = new Scrollable
        {
          Border = BorderType.None,
        };

        m_tree.Size = new Size(20, 20);
        left_layout.Items.Add(new StackLayoutItem { Control = m_tree, Expand = true });
        tree.Content = left_layout;
        tree.Padding = 2;

        var main_layout = new TableLayout
        {
          Padding = 4,
          Spacing = new Size(4, 4),
          Rows =
          {
            new TableRow
            {
              // The tree row takes all spare height and the button row keeps its natural height.
              ScaleHeight = true,
              Cells = { tree }
            },
            new TableRow
            {
              ScaleHeight = false,
              Cells = { buttons_layout4 }
            }
          }
        };

        this.Content = main_layout;

        // Returns so that the OSX layout below is never applied on Windows.
        return;
      }

      if (HostUtils.RunningOnOSX)
      {
      

        var buttons_layout = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {new_btn}}
          }
        };

        var buttons_layout2 = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {copy_btn, delete_btn}}
          }
        };

        var buttons_layout3 = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {new TableCell(import_btn,true) , new TableCell(export_btn,true)}}
          }
        };

        // controls
        var buttons_layout4 = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {Cells = {buttons_layout,buttons_layout2}}
          }
        };

        // Scrollable tree view

        var left_layout = new StackLayout
        {
          Orientation = Orientation.Vertical,
          HorizontalContentAlignment = HorizontalAlignment.Stretch,
          VerticalContentAlignment = VerticalAlignment.Center,
          Width = 1 // allows to elements with ScaleHeight
        };

        Scrollable tree = new Scrollable
        {
          Border = BorderType.None,
        };

        left_layout.Items.Add(new StackLayoutItem { Control = m_tree, Expand = true });
        tree.Content = left_layout;
        tree.Padding = 2;

        var buttons_layout5 = new TableLayout
        {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow {ScaleHeight = true,Cells = { tree }},  // tree
            new TableRow {ScaleHeight = false, Cells = { buttons_layout4 }},  // create , copy, delete
            new TableRow {ScaleHeight = false, Cells = { buttons_layout3 }},  // import, export
          }
        };

        var main_layout = new TableLayout
        {
          Padding = 4,
          Spacing = new Size(4, 4),
          Height = 500,
          Rows =
          {
            new TableRow
            {
              // The second cell is set to scale so the settings pane takes the spare width.
              Cells = { buttons_layout5, new TableCell(m_panel,true) }
            }
          }
        };

        this.Content = main_layout;
      }
    }

    /// <summary>
    /// The m_control_hook flag makes registering idempotent, so handlers are never attached twice;
    /// UnRegisterControls undoes it under the same flag.
    /// </summary>
    void RegisterControls()
    {
      if (!m_control_hook)
      {
        m_tree.OnListItemEvent += OnSelectedItemChanged;
        new_btn.Click += OnNewClick;
        copy_btn.Click += OnCopyClick;
        delete_btn.Click += OnDeleteClick;
        import_btn.Click += OnImportClick;
        export_btn.Click += OnExportClick;

        m_control_hook = true;
      }
    }

    void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_tree.OnListItemEvent -= OnSelectedItemChanged;
        new_btn.Click -= OnNewClick;
        copy_btn.Click -= OnCopyClick;
        delete_btn.Click -= OnDeleteClick;
        import_btn.Click -= OnImportClick;
        export_btn.Click -= OnExportClick;
        m_control_hook = false;
      }
      
    }

    /// <summary>
    /// Tries the prefix, then the prefix plus " 1", " 2" and so on, comparing names ordinally
    /// (case-sensitive) with each mode's LocalName. For example, with "New Mode" and "New Mode 1"
    /// taken, it returns "New Mode 2".
    /// </summary>
    string GetNewModeName(string lpsPrefix)
    {
      string szName;

      // get up to date display mode list
      m_modes = m_viewModel.GetDisplayModes();
      
      string prefix = lpsPrefix ?? Localization.LocalizeString("New Mode", 3792);

      for (int j = 0; j >= 0; j++)
      {
        if (j > 0)
          szName = prefix + " " + j;
        else
          szName = prefix;

        bool repeated = false;

        for (int i = 0; !repeated && i < m_modes.Length; i++)
        {
          repeated = (m_modes[i].DisplayAttributes != null) && String.CompareOrdinal(szName, m_modes[i].DisplayAttributes.LocalName) == 0;
        }

        if (!repeated)
        {
          return szName;
        }
      }

      return "";
    }

    void OnNewClick(object sender, EventArgs e)
    {
      // AddDisplayMode returns Guid.Empty on failure, and in that case nothing is changed or
      // saved.
      Guid new_id = DisplayModeDescription.AddDisplayMode(GetNewModeName(null));
      if (new_id == Guid.Empty)
        return;

      Rhino.Display.DisplayModeDescription dmd = DisplayModeDescription.GetDisplayMode(new_id);
      if (dmd == null || dmd.DisplayAttributes == null)
        return;
      
      // New modes start without a wireframe pipeline, shading, custom object materials or backface
      // culling, show SubD edges, creases and boundary, and use default lighting.
      dmd.WireframePipelineRequired = false;
      dmd.DisplayAttributes.UseCustomObjectMaterial = false;
      dmd.DisplayAttributes.ShadingEnabled = false;
      dmd.DisplayAttributes.UseCustomObjectMaterial = false;
      dmd.DisplayAttributes.UseCustomObjectMaterialBackfaces = false;
      dmd.DisplayAttributes.CullBackfaces = false;
      dmd.DisplayAttributes.ShowSubDEdges = true;
      dmd.DisplayAttributes.ShowSubDCreases = true;
      dmd.DisplayAttributes.ShowSubDBoundary = true;
      dmd.DisplayAttributes.LightingScheme = DisplayPipelineAttributes.LightingSchema.DefaultLighting;

      // Platform structures are refreshed before PopulateControls so the new mode has an id entry
      // on OSX or a navigation page on Windows.
      if (HostUtils.RunningOnOSX)
      {
        CreateGeneralAttributesPagesDictionary(0, m_viewModel.GetDisplayModes());
      }
      else if (HostUtils.RunningOnWindows)
      {
        RecreateChildPages();
      }

      PopulateControls();
      SelectMode(new_id);
               
      // The profile is saved only after the tree shows and selects the new mode.
      UnsafeNativeMethods.DisplayAttrsMgr_SaveProfile();
    }

    void OnCopyClick(object sender, EventArgs e)
    {
      if (m_tree.SelectedItem == null)
        return;

      DisplayModeDescription selected_dm = DisplayModeDescription.GetDisplayMode(m_tree.SelectedItem.Id);

      string mode_name = selected_dm.LocalName;

      // The copy's name is built from "Copy of" plus the source mode's name, and GetNewModeName
      // then makes it unique by adding a number if needed.
      string name = GetNewModeName(string.Format(Localization.LocalizeString("Copy of {0}", 5642), mode_name));

      Guid new_id = DisplayModeDescription.CopyDisplayMode(selected_dm.Id, name);
      if (new_id == Guid.Empty)
        return;

      if (HostUtils.RunningOnOSX)
      {
        CreateGeneralAttributesPagesDictionary(0, m_viewModel.GetDisplayModes());
      }
      else if (HostUtils.RunningOnWindows)
      {
        RecreateChildPages();
      }

      PopulateControls();
      SelectMode(new_id);

      UnsafeNativeMethods.DisplayAttrsMgr_SaveProfile();
    }

    // Resolves the mode id a navigation page corresponds to, for both standalone and
    // built-in mode pages. Returns Guid.Empty when the page doesn't refer to a display mode.
    static Guid DisplayModeIdOfPage(StackedDialogPage page)
    {
      var host = page as OptionsPageHost;
      if (host != null && host.DisplayModeId != Guid.Empty)
        return host.DisplayModeId;

      // a built-in mode page is the GeneralAttributesOptionsPage itself (the host may
      // not have captured its mode id) — recover it from the view model / description
      var gaop = (host == null ? page.PageControl : host.CreatedPageControl) as GeneralAttributesOptionsPage;
      if (gaop == null || gaop.ViewModel == null || gaop.ViewModel.DisplayModeDescription == null)
        return Guid.Empty;

      return gaop.ViewModel.DisplayModeDescription.Id;
    }

    /// <summary>
    /// Reconciles the host's child pages with the current modes by id. Pages for deleted modes are
    /// removed, and pages are added only for new ids; surviving modes keep their existing page
    /// instances, and the fresh duplicates created for them are discarded.
    /// </summary>
    void RecreateChildPages()
    {
      var page_children = Host.Children;

      // The modified state is not computed here.
      OptionsDialogPage[] pages = CreateGeneralAttributesPages(0, Rhino.Display.DisplayModeDescription.GetDisplayModes(), m_tree, false).ToArray();

      // collect the mode ids of the existing pages
      HashSet<Guid> existing = new HashSet<Guid>();
      // Pages whose id resolves to Guid.Empty are ignored both here and in the removal and add
      // steps.
      foreach (var p in page_children)
      {
        Guid id = DisplayModeIdOfPage(p);
        if (id != Guid.Empty) existing.Add(id);
      }

      HashSet<Guid> ids = new HashSet<Guid>();
      foreach (var p in pages)
      {
        Guid id = DisplayModeIdOfPage(p);
        if (id != Guid.Empty) ids.Add(id);
      }

      // delete pages with non existing mode ids
      foreach (var p in page_children.ToArray())
      {
        Guid id = DisplayModeIdOfPage(p);
        if (id != Guid.Empty && !ids.Contains(id))
        {
          p.RemovePage();
          page_children.Remove(p);
        }
      }

      // add new pages
      foreach (var p in pages)
      {
        Guid id = DisplayModeIdOfPage(p);
        if (id != Guid.Empty && !existing.Contains(id))
        {
          // The new page is attached with all its descendants before it is added to the host's
          // child list.
          AddPages(Host, p);
          if (!page_children.Contains(p))
            page_children.Add(p);
        }
      }
    }

    /// <summary>
    /// Depth-first: attaches child_page to page, then each of its children to it in turn.
    /// </summary>
    void AddPages(StackedDialogPage page, StackedDialogPage child_page)
    {
      page.InternalAddChildPage(child_page);

      foreach (var cp in child_page.Children)
        AddPages(child_page, cp);
    }

    void OnDeleteClick(object sender, EventArgs e)
    {
      if (m_tree.SelectedItem == null)
        return;

      // Nothing is deleted unless the user confirms with Yes.
      if (MessageBox.Show(this, String.Format(Localization.LocalizeString("Do you really want to delete {0}", 3793), m_tree.SelectedItem.m_title), MessageBoxButtons.YesNo) == DialogResult.No)
        return;

      DisplayModeDescription.DeleteDisplayMode(m_tree.SelectedItem.Id);

      PopulateControls();
      // The tree is rebuilt first, then the Windows navigation pages are reconciled, and the
      // selection is cleared because the deleted item is gone.
      if (HostUtils.RunningOnWindows)
        RecreateChildPages();
      m_tree.SelectedItem = null;
      // On OSX the pane is emptied so the deleted mode's page is no longer shown.
      if (HostUtils.RunningOnOSX)
         m_panel.Content = null;

      UnsafeNativeMethods.DisplayAttrsMgr_SaveProfile();
    }

    void OnImportClick(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog { MultiSelect = true };
      var ft = new FileFilter { Name = Localization.LocalizeString("Ini", 1221), Extensions = new[] { ".ini" } };
      openFileDialog.Filters.Add(ft);
      openFileDialog.CurrentFilter = ft;

      // Show the Dialog.
      var r = openFileDialog.ShowDialog(ParentWindow);
      Guid new_id = Guid.Empty;
      if (r == DialogResult.Ok || r == DialogResult.Yes)
      {
        // Each existing selected file is imported and the platform structures are refreshed after
        // every import. new_id keeps the last import's result, so only the last file's mode can
        // end up selected.
        foreach (var filename in openFileDialog.Filenames)
        {
          if (System.IO.File.Exists(filename))
          {
            new_id = DisplayModeDescription.ImportFromFile(filename);
            if (HostUtils.RunningOnOSX)
              CreateGeneralAttributesPagesDictionary(0, m_viewModel.GetDisplayModes());
            else if (HostUtils.RunningOnWindows)
              RecreateChildPages();
          }
        }
        PopulateControls();
        if (new_id != Guid.Empty)
          SelectMode(new_id);

        // The profile is saved once the dialog is accepted, whether or not any file was imported.
        UnsafeNativeMethods.DisplayAttrsMgr_SaveProfile();

      } // User clicked the OK button
    }

    void OnExportClick(object sender, EventArgs e)
    {
      if (m_tree.SelectedItem == null)
        return;

      var sfd = new SaveFileDialog();
      var mode = DisplayModeDescription.GetDisplayMode(m_tree.SelectedItem.Id);

      var ft = new FileFilter { Name = Localization.LocalizeString("Ini", 1221), Extensions = new[] { ".ini" } };
      sfd.Filters.Add(ft);
      sfd.CurrentFilter = ft;

      var r = sfd.ShowDialog(ParentWindow);

      if (r == DialogResult.Ok || r == DialogResult.Yes)
      {
        string fileName2 = sfd.FileName;

        // Writes the mode that was selected when Export was clicked to the chosen .ini file.
        DisplayModeDescription.ExportToFile(mode, fileName2);
      } // User clicked the OK button
    }

    /// <summary>
    /// On OSX a selection builds the mode's page if needed, shows it in the shared pane and tells
    /// it that it is shown. On every event the Copy, Export and Delete buttons are enabled exactly
    /// when an item is present.
    /// </summary>
    void OnSelectedItemChanged(object sender, ListItemEventArgs e)
    {
      var item = e.Item;

      // OSX uses one shared settings pane: bind the picked mode's page lazily.
      if (HostUtilsRunningOn.OSX && e.EventValue == ListItemEvent.Selected && item != null)
      {
        EnsureModeBuilt(item.Id);
        m_panel.Content = item.Content;

        var page = item.Content as IOptionsPage;
        if (page != null)
          page.OnShowPage();
      }

      if (item == null)
      {
        copy_btn.Enabled = false;
        export_btn.Enabled = false;
        delete_btn.Enabled = false;
      }
      else
      {
        copy_btn.Enabled = true;
        export_btn.Enabled = true;
        delete_btn.Enabled = true;
      }
    }

    // selects the tree item for the given display mode id (used after create/import)
    void SelectMode(Guid id)
    {
      DisplayModeListItem foundItem = null;
      foreach (KeyValuePair<Guid, DisplayModeListItem> entry in m_tree.List)
      {
        if (entry.Value.Id == id)
        {
          foundItem = entry.Value;
          break;
        }
      }
      if (foundItem != null)
        m_tree.SelectedItem = foundItem;
    }

    /// <summary>
    /// Rebuilds the tree list from the current modes, reusing existing items by id so their
    /// expanded and modified state survives; mode ids must be unique because Add rejects
    /// duplicates. On OSX, new items get the four child items, and any page already cached is
    /// reattached.
    /// </summary>
    void PopulateControls()
    {
      DisplayModeListItem item = m_tree.SelectedItem;
      Rhino.Display.DisplayModeDescription[] dm = ViewModel.GetDisplayModes();
      Dictionary<Guid, DisplayModeListItem> d = new Dictionary<Guid, DisplayModeListItem>();

      foreach (Rhino.Display.DisplayModeDescription displayMode in dm)
      {
        DisplayModeListItem temp_item = null;
        if (m_tree.List != null && m_tree.List.ContainsKey(displayMode.Id))
        {
          temp_item = m_tree.List[displayMode.Id];
        }

        if (temp_item == null)
          temp_item = new DisplayModeListItem(displayMode.LocalName, displayMode.Id);

        d.Add(displayMode.Id, temp_item);

        // Reattach an already-built page to the (possibly new) tree node. Pages are
        // not built here; they are lazily built on selection instead.
        if (HostUtils.RunningOnOSX)
        {
          GeneralAttributesOptionsPage built = PageIfBuilt(temp_item.Id);
          if (built != null)
          {
            temp_item.Content = built;
            built.DMLI = temp_item;
          }

          //  add the child items to a new tree node
          bool already_exists = false;
          // This check runs against the old list, before it is replaced below, so only items
          // created in this pass get new children; reused items keep theirs.
          if (m_tree.List != null && m_tree.List.ContainsKey(displayMode.Id))
            already_exists = true;

          if (!already_exists)
          {
            temp_item.Children = new List<DisplayModeListItem>();
            DisplayModeListItem grid_item = new DisplayModeListItem(Localization.LocalizeString("Grid", 3794), displayMode.Id);
            DisplayModeListItem objects_item = new DisplayModeListItem(Localization.LocalizeString("Objects", 3795), displayMode.Id);
            DisplayModeListItem shadows_item = new DisplayModeListItem(Localization.LocalizeString("Shadows", 3796), displayMode.Id);
            DisplayModeListItem other_item = new DisplayModeListItem(Localization.LocalizeString("Other Settings", 3797), displayMode.Id);

            grid_item.Indent = 1;
            objects_item.Indent = 1;
            shadows_item.Indent = 1;
            other_item.Indent = 1;

            temp_item.Children.Add(grid_item);
            temp_item.Children.Add(objects_item);
            temp_item.Children.Add(shadows_item);
            temp_item.Children.Add(other_item);

            // A page can be cached while its item is new, for example after the tree was rebuilt,
            // so its child pages are wired to the new children.
            if (built != null)
              BuildChildPages(built, displayMode, temp_item);
          }
        }
      }

      bool refresh_flag = false;

      // The first call finds no list yet and selects the first mode; later calls restore the
      // previous selection, which SyncWithDisplayModes replaces if that mode was deleted.
      if (m_tree.List != null)
        refresh_flag = true;

      m_tree.List = d;


      if (refresh_flag)
        m_tree.SelectedItem = item;
      else
      {
        m_tree.SelectedItem = m_tree.List.ElementAt(0).Value;
        m_tree.Focus();
      }

      m_tree.Invalidate();
    }

 
    /// <summary>
    /// Copies the Modified and Expanded flags from item1's children to item's children by position,
    /// recursing through the subtrees; item1 needs at least as many children as item at each level.
    /// </summary>
    void CheckChildrenState(DisplayModeListItem item, DisplayModeListItem item1)
    {
      if (item.Children == null || item1.Children == null)
        return;

      for (int i = 0; i < item.Children.Count(); i++)
      {
        item.Children.ElementAt(i).Modified = item1.Children.ElementAt(i).Modified;
        item.Children.ElementAt(i).Expanded = item1.Children.ElementAt(i).Expanded;
        CheckChildrenState(item.Children.ElementAt(i), item1.Children.ElementAt(i));
      }
      return;
    }

   
    #region private variables

    Panel m_panel;
    /// <summary>
    /// The shared view model from NewHost; OnApply writes it to the viewports.
    /// </summary>
    DisplayAttributesOptionsViewModel m_viewModel;

    /// <summary>
    /// Restore View Model is a view model copy that stores the 
    /// view model in its initial state, this could be at the point of the
    /// panel creation or the last time the state ws known or saved.
    /// </summary>
    DisplayAttributesOptionsViewModel RestoreViewModel;

    // controls
    Button new_btn;
    Button copy_btn;
    Button delete_btn;
    Button import_btn;
    Button export_btn;
    
    /// <summary>
    /// True while the tree and button handlers are attached.
    /// </summary>
    bool m_control_hook;
    
    /// <summary>
    /// Snapshot of the display modes, refreshed by GetNewModeName before it checks names.
    /// </summary>
    Rhino.Display.DisplayModeDescription[] m_modes;

    #endregion
  }
}
