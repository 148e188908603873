/*
 * Builds the plug-in manager panel: a grid of installed plug-ins that can be sorted, filtered and
 * searched, a details panel, install buttons and right-click menus. The constructor loads icons,
 * fills the filter drop-down (restoring the saved index), gathers plug-in data into a master list
 * and the filtered collection m_plugins, builds the grid and the layout, and then applies the
 * filter. m_plugins is replaced on every reload and every column sort, so the code that replaces
 * it assigns the grid's DataStore again, and may reapply m_current_filter. When the selected row
 * changes, the panel updates the details panel, the Properties button and the context menu. Menu
 * actions call PlugIn and then read the affected rows again through GetPluginInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;
using Eto.Drawing;
using Eto.Forms;
using Rhino.PlugIns;
using Rhino.Resources;
using Rhino.Runtime;

namespace Rhino.UI.Internal.OptionsPages
{
  [Guid("2109225A-32DB-48A1-85EA-B5E60E69683F")]
  public class PluginManagerPanel : Panel
  {
    #region members

    /// <summary>
    /// Static, so every panel instance shares one field; the constructor assigns a fresh box to it,
    /// so it points at the search box of the panel created last.
    /// </summary>
    private static SearchBox g_search_txt = new SearchBox();
    private static readonly string g_close = Localization.LocalizeString("Close", 1315);

    /// <summary>
    /// Master list from the last GetPlugins call, in the order it was gathered. Column-header sorts
    /// rebuild m_plugins from this list, not from the grid's current order.
    /// </summary>
    private List<PluginInformation> m_plugin_information_list =
      new List<PluginInformation>();
    /// <summary>
    /// The grid's data source. Its Filter predicate decides which items are visible, and row
    /// indexes elsewhere in the class index this filtered view.
    /// </summary>
    private FilterCollection<PluginInformation> m_plugins =
      new FilterCollection<PluginInformation>();
    /// <summary>
    /// SetPluginFilter compares SelectedIndex against SelectedFilters values, so the order of items
    /// added in CreateComboItems has to match those values.
    /// </summary>
    private readonly DropDown m_cbo_box = new DropDown();
    /// <summary>
    /// CreateGridView replaces this instance. The constructor calls it before
    /// CreatePluginManagerUi, so the layout and the SelectionChanged handler attach to the final
    /// grid.
    /// </summary>
    private GridView m_grid = new GridView();
    /// <summary>
    /// One Button instance is reused as the Default and Abort button of every commands or
    /// file-types dialog. Its Click handler closes whichever Dialog contains it.
    /// </summary>
    private readonly Button m_btn_cancel = new Button{ Text = g_close };
    /// <summary>
    /// Placed only in the Windows layout. The macOS layout uses m_btn_install_package instead.
    /// </summary>
    private readonly Button m_btn_install = new Button();
    private readonly Button m_btn_install_package = new Button();
    private readonly Button m_btn_properties = new Button();
    private readonly Button m_btn_properties_cancel = new Button{ Text = g_close };
    private readonly Button m_btn_package_manager =
      new Button { Text = Localization.LocalizeString("Find more...", 3627) };

    /// <summary>
    /// Row index into the filtered m_plugins that the details panel and the single-item menu
    /// actions work on. A value of -1 means no row.
    /// </summary>
    private int m_selected_plugin;
    private PluginInfoPanel m_pinfo_panel;
    /// <summary>
    /// Icons filled by LoadIcons. PluginTypeIcon maps plug-in types to some of them, and the
    /// context menus use others.
    /// </summary>
    private Icon m_img_digitizer;
    private Icon m_img_diplay_engine;
    private Icon m_img_diplay_pipeline;
    private Icon m_img_file_export;
    private Icon m_img_file_import;
    private Icon m_img_render;
    private Icon m_img_utility;
    private Icon m_img_lock;
    private Icon m_img_rhp;
    private Icon m_img_prop_detail;
    private Icon m_img_checkmark;
    private Icon m_filterico;
    private Icon m_img_commands;
    private Icon m_img_document;
    private Icon m_img_plugin;

    /// <summary>
    /// Static across instances. The first panel created in a process starts on the All filter, and
    /// later panels restore the index saved by SetPluginFilter.
    /// </summary>
    private static bool first_boot = true;

    /// <summary>
    /// Mirrors the drop-down index. SetPluginFilter writes it to the app settings under
    /// PluginManagerSelectedFilter.
    /// </summary>
    private int SelectedFilter { get; set; }

    // The current plugin manager filter, reapplied after sorting.
    private Func<PluginInformation, bool> m_current_filter;

    // Having three columns and unique sorting direction means we have
    // to setup three unique bool flip flops to toggle sorting direction
    // on clicking the column header.
    private bool m_sort_name_direction;
    /// <summary>
    /// A value of false means ascending. A header click flips the flag before sorting, so the first
    /// click on a column sorts it descending. GetPlugins also sorts with m_sort_name_direction, so
    /// a reload keeps the current name direction.
    /// </summary>
    private bool m_sort_loaded_direction;
    private bool m_sort_enabled_direction;

    #endregion

    #region constructor

    /// <summary>
    /// Constructor
    /// </summary>
    public PluginManagerPanel()
    {
      //Initialize controls
      m_btn_cancel.Click += Btn_cancel_Click;
      m_btn_properties_cancel.Click += Btn_properties_cancel_Click;
      m_btn_install.Click += M_btn_install_Click;
      m_btn_install_package.Click += M_btn_install_package_Click;
      // A new box replaces the static one, so the handler and placeholder are attached to the
      // instance that this panel's layout uses.
      g_search_txt = new SearchBox();
      g_search_txt.TextChanged += G_search_txt_TextChanged;
      g_search_txt.TextAlignment = TextAlignment.Left;
      g_search_txt.PlaceholderText = Localization.LocalizeString("Search", 1853);
      // Has to run before GetPlugins, because GetPluginInfo calls PluginTypeIcon, which returns
      // these icon fields.
      LoadIcons();
      // If setting the index here raises SelectedIndexChanged, SetPluginFilter runs while
      // m_pinfo_panel is still null and m_plugins is empty. Its null and empty checks allow that.
      CreateComboItems();
      // Has to come before CreateGridView, because the new grid takes the m_plugins collection
      // that this call builds as its DataStore.
      GetPlugins();
      CreateGridView();
      CreatePluginManagerUi();
      // The context-menu ICommand properties stay null until this runs. The menus are only built
      // later, from selection changes.
      CreateContextMenuHandlers();
      // Applies the drop-down's filter to the final grid and selects the first row. It is skipped
      // when no plug-ins were found.
      if (m_plugins.Any())
        SetPluginFilter();
    }

    private void CreatePluginManagerUi()
    {
      // Starts disabled. CalculateSelectedRowsContextMenus enables it only when exactly one row is
      // selected.
      m_btn_properties.Text = Localization.LocalizeString("Properties...", 1333);
      m_btn_properties.Enabled = false;
      m_btn_properties.Click += M_btn_properties_Click;

      m_btn_install.Text = Localization.LocalizeString("Install...", 1334);
      // Same visible text as the Install button, but with a separate localization id. This button
      // only appears in the macOS layout.
      m_btn_install_package.Text = Localization.LocalizeString("Install...", 3849);

      var ask_to_load = new CheckBox { Text = Localization.LocalizeString("Ask to load disabled plug-ins", 1335) };
      m_btn_package_manager.Click += delegate (object sender, EventArgs args)
      {
        // Runs the package manager command with echo on. The button is disabled further down in
        // safe mode.
        RhinoApp.RunScript("_PackageManager", true);
      };
 
      // The handler is attached before Checked is set. If setting Checked raises the event, it
      // writes the current value straight back to PlugIn.AskOnLoadProtection.
      ask_to_load.CheckedChanged += Chk_ask_to_load_CheckedChanged;
      ask_to_load.Checked = PlugIn.AskOnLoadProtection;

      m_pinfo_panel = new PluginInfoPanel();
      // A second selection hook, separate from SelectedRowsChanged. It only sets the details
      // panel's DataContext to the grid's SelectedItem, and skips when no row is selected.
      m_grid.SelectionChanged += delegate (object sender, EventArgs args)
      {
        if (m_grid.SelectedRow >= 0)
          m_pinfo_panel.DataContext = m_grid.SelectedItem as PluginInformation;
      };

      // On hosts that are neither Windows nor macOS, neither branch runs and this empty
      // TableLayout becomes the content.
      TableLayout layout = new TableLayout();
      TableLayout inner_layout;

      if (HostUtils.RunningOnWindows)
      {
        // Windows: the filter drop-down and search box sit above the grid and details panel, in
        // two equally scaled columns.
        inner_layout = new TableLayout
        {
          Spacing = new Size(4, 4),
          Rows =
          {
            new TableRow(
              new TableCell(m_cbo_box, true),
              new TableCell(g_search_txt, true)
            ),
            new TableRow(
              new TableCell(m_grid, true),
              new TableCell(m_pinfo_panel, true)
            ),
          }
        };

        // The trailing null cell with scaling on takes the spare width, so both buttons stay
        // left-aligned.
        TableLayout button_layout = new TableLayout(
          new TableRow(
            new TableCell(m_btn_install, false),
            new TableCell(m_btn_package_manager, false),
            new TableCell(null, true)
          )
        )
        {
          Padding = new Padding(0, 6, 0, 4),
          Spacing = new Size(8, 0)
        };

        // Only this row has ScaleHeight, so the grid area takes all extra vertical space when the
        // panel is resized.
        layout.Rows.Add(
          new TableRow(
            new TableCell(inner_layout, true)
          )
          { ScaleHeight = true }
        );
        layout.Rows.Add(
          new TableRow(new TableCell(button_layout, true))
        );
        layout.Rows.Add(
          new TableRow(new TableCell(ask_to_load, false))
          { ScaleHeight = false }
        );
        // An empty label row that adds a little space under the check box.
        layout.Rows.Add(
          new TableRow(new TableCell(new Label(), false))
        );
      }
      else if (HostUtils.RunningOnOSX)
      {
        // macOS: the same controls are nested in extra TableLayouts so that the padding can differ
        // per block. The grid row has ScaleHeight, so it grows with the panel.
        inner_layout = new TableLayout
        {
          Rows =
          {
            new TableLayout
            {
              Padding = new Padding(0, 4),
              Spacing = new Size(4, 4),
              Rows =
              {
                new TableLayout
                {
                  Padding = new Padding(6, 0),
                  Spacing = new Size(4,4),
                  Rows =
                  {
                    new TableRow
                    (
                      new TableCell(m_cbo_box, true),
                      new TableCell(g_search_txt, true)
                    ),
                    new TableRow
                    (
                      new TableCell(m_grid, false),
                      new TableCell(m_pinfo_panel, false)
                    ){ ScaleHeight = true },

                  }
                },
                new TableRow
                (
                  new TableCell
                  (
                    new TableLayout
                    (
                      new TableRow
                      (
                        new TableCell(m_btn_install_package, false),
                        new TableCell(m_btn_package_manager, false),
                        new TableCell(null, true)
                      )
                    )
                    {
                      Padding = 0,
                      Spacing = new Size(8, 0)
                    }
                  )
                ),
                new TableRow
                (
                  new TableCell
                  (
                    new TableLayout
                    (
                      new TableRow
                      (
                        new TableCell(ask_to_load, false)
                      )
                      { ScaleHeight = false }
                    )
                    { Padding = new Padding(6, 0) }
                  )
                )
              }
            }
          }
        };

        // On macOS the nested layout itself becomes the content, and the outer padding is set here
        // rather than through a wrapper layout.
        layout = inner_layout;
        layout.Padding = new Padding(14, 20);
      }

      // It would be much nicer to disable the Find More button if the user cannot interact
      // with the Rhino executable at all (because that means the Executable cannot be run at all
      // and we have to show a dialog that says to launch Rhino serically) But unfortunately
      // that is not something we can check so for now if Rhino is in SafeMode only, we can surface
      // a Find More button that is disabled cause the Package Manager command will not run in SafeMode
      if (RhinoApp.IsSafeModeEnabled)
        m_btn_package_manager.Enabled = false;

      // The panel adds no padding of its own. All spacing comes from the layouts built above.
      Padding = new Padding(0, 0, 0, 0);
      Content = layout;
    }

    #endregion

    #region methods

    /// <summary>
    /// Lets the user pick a plug-in or package file. A .yak file, matched case-insensitively, is
    /// handed to the package installer. Any other file is loaded as a plug-in, the list is rebuilt,
    /// and the new row is selected unless loading returned ErrorUnknown.
    /// </summary>
    private void InstallPlugin()
    {
      if (BrowseForPlugin() is string filename)
      {
        string extension = Path.GetExtension(filename);
        if (!string.IsNullOrWhiteSpace(extension) && extension.Equals(".yak", StringComparison.OrdinalIgnoreCase))
        {
          InstallYakPackage(filename);
          return;
        }

        var id = Guid.Empty;
        LoadPlugInResult result = PlugIn.LoadPlugIn(filename, out id);
        // Rebuilds m_plugins and clears its filter. SelectPlugin then resets the drop-down so the
        // new row can be found in the view.
        GetPlugins();
        if (result != LoadPlugInResult.ErrorUnknown)
          SelectPlugin(filename);
      }
    }

    /// <summary>
    /// Switches the drop-down to All and reapplies the filter, then finds the row whose file path
    /// equals filename exactly (ordinal, case-sensitive comparison), scrolls to it and selects it.
    /// Any exception is written to the command line instead of propagating.
    /// </summary>
    private void SelectPlugin(string filename)
    {
      try
      {
        if (SelectedFilter != (int)SelectedFilters.FilterAll
          || SelectedFilter != (int)SelectedFilters.FilterLoaded)
        {
          SelectedFilter = (int)SelectedFilters.FilterAll;
          m_cbo_box.SelectedIndex = (int)SelectedFilters.FilterAll;
          SetPluginFilter();
        }
        var plugin = m_plugins.FirstOrDefault(x => x.Info.FileName == filename);
        // The index is taken in the filtered view, which matches the grid's row numbers. selectRow
        // is negative when no row matched, and the method then returns.
        var selectRow = m_plugins.IndexOf(plugin);
        if (selectRow < 0)
          return;
        // Clearing the selection first stops the new row from being added to an existing
        // multi-selection.
        m_grid.UnselectAll();
        m_grid.UpdateBindings();
        m_grid.ScrollToRow(selectRow);
        m_grid.SelectRow(selectRow);
      }
      catch (Exception ex)
      {
        RhinoApp.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// Shows an open-file dialog and returns the chosen path. It returns null when the user
    /// cancels, when nothing is chosen, or when the file does not exist.
    /// </summary>
    private string BrowseForPlugin()
    {
      var openFileDialog = new OpenFileDialog { MultiSelect = false };
      openFileDialog.Title = Localization.LocalizeString("Load Plug-in", 1375);
      openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Rhino Plug-in Files (*.rhp)", 423), new[] { Localization.LocalizeString("*.rhp", 2191) }));
      openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Rhino Plug-in Files (*.rhp,*.dll)", 2210), new[] { Localization.LocalizeString("*.rhp", 2211), Localization.LocalizeString("*.dll", 2212) }));
      openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Package (*.yak)", 3905), new[] { ".yak" }));
      openFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("Supported Files (*.*)", 1798), new[] { Localization.LocalizeString("*.rhp", 2213), Localization.LocalizeString("*.dll", 2214), ".yak" }));
      // The index is zero-based, so 3 preselects the fourth filter, Supported Files, which covers
      // .rhp, .dll and .yak.
      openFileDialog.CurrentFilterIndex = 3;

      if (openFileDialog.ShowDialog(ParentWindow) != DialogResult.Ok)
        return null;
      if (!openFileDialog.Filenames.Any())
        return null;
      if (!File.Exists(openFileDialog.FileName))
        return null;
      if (!string.IsNullOrEmpty(openFileDialog.FileName))
        return openFileDialog.FileName;
      return null;
    }

    /// <summary>
    /// Reached from the macOS Install button. Only a path that BrowseForPackage has already checked
    /// gets through.
    /// </summary>
    private void InstallPackage()
    {
      string filename = BrowseForPackage();
      if (string.IsNullOrEmpty(filename))
        return;

      InstallYakPackage(filename);
    }

    /// <summary>
    /// Installs a .yak package through the PluginManagerHooks.InstallPackageFromFile delegate. A
    /// missing delegate and a false result both show the same warning. An exception is reported and
    /// shown as an error. On success the list is rebuilt and a message explains whether a restart
    /// is needed.
    /// </summary>
    private void InstallYakPackage(string path)
    {
      string primaryPluginPath;
      bool restartRequired;
      string yakId;
      string yakVersion;
      try
      {
        if (PluginManagerHooks.InstallPackageFromFile == null || !PluginManagerHooks.InstallPackageFromFile(path, out primaryPluginPath, out restartRequired, out yakId, out yakVersion))
        {
          MessageBox.Show(
            ParentWindow,
            string.Format(Localization.LocalizeString("Unable to install package \"{0}\".", 4020), path),
            Localization.LocalizeString("Install Package", 4021),
            MessageBoxType.Warning);
          return;
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport("PluginManager.InstallPackage", ex);
        MessageBox.Show(
          ParentWindow,
          ex.Message,
          Localization.LocalizeString("Install Package", 4022),
          MessageBoxType.Error);
        return;
      }

      // Display name for the messages. For example, with an empty yakId, path Foo.yak and version
      // 2.0, this gives "Foo (2.0)".
      string installedName = string.IsNullOrEmpty(yakId) ? Path.GetFileNameWithoutExtension(path) : yakId;
      if (!string.IsNullOrEmpty(yakVersion))
        installedName = $"{installedName} ({yakVersion})";

      GetPlugins();
      // The shared restart flag is only ever set to true here, never cleared, so an earlier
      // request is not lost.
      if (restartRequired)
        PluginManagerHooks.ApplicationRestartRequired = true;
      // With no primary plug-in there is no row to select, so the filter cleared by GetPlugins is
      // reapplied directly.
      if (string.IsNullOrEmpty(primaryPluginPath))
      {
        SetPluginFilter();
        MessageBox.Show(
          ParentWindow,
          string.Format(Localization.LocalizeString("{0} installed. The package contains items other than a Rhino plug-in, such as Grasshopper, scripts, or other content. Restart Rhino to load them.", 4023), installedName),
          Localization.LocalizeString("Install Package", 4024),
          MessageBoxType.Information);
        return;
      }

      // Also resets the drop-down to All and selects the installed plug-in's row, if it is listed.
      SelectPlugin(primaryPluginPath);
      if (restartRequired)
      {
        MessageBox.Show(
          ParentWindow,
          string.Format(Localization.LocalizeString("{0} installed. Restart Rhino to finish loading it.", 4025), installedName),
          Localization.LocalizeString("Install Package", 4026),
          MessageBoxType.Information);
        return;
      }

      MessageBox.Show(
        ParentWindow,
        string.Format(Localization.LocalizeString("{0} installed and loaded successfully.", 4027), installedName),
        Localization.LocalizeString("Install Package", 4028),
        MessageBoxType.Information);
    }

    /// <summary>
    /// Returns the picked path only if the file exists and its extension is .yak, compared
    /// case-insensitively. Otherwise it returns null.
    /// </summary>
    private string BrowseForPackage()
    {
      var packageFilter = new FileFilter(Localization.LocalizeString("Package (*.yak)", 4029), ".yak");
      var openFileDialog = new OpenFileDialog { MultiSelect = false };
      openFileDialog.Title = Localization.LocalizeString("Install Package", 4030);
      openFileDialog.Filters.Add(packageFilter);
      openFileDialog.CurrentFilter = packageFilter;

      if (openFileDialog.ShowDialog(ParentWindow) != DialogResult.Ok)
        return null;
      if (string.IsNullOrEmpty(openFileDialog.FileName))
        return null;
      if (!File.Exists(openFileDialog.FileName))
        return null;

      string extension = Path.GetExtension(openFileDialog.FileName);
      if (string.IsNullOrWhiteSpace(extension) || !extension.Equals(".yak", StringComparison.OrdinalIgnoreCase))
        return null;

      return openFileDialog.FileName;
    }

    private void CreateGridView()
    {
      // Replaces the grid created by the field initializer and binds it to the current m_plugins.
      // Multiple selection is on, so the menu and checkmark code handle several rows.
      m_grid = new GridView { DataStore = m_plugins };
      m_grid.AllowColumnReordering = false;
      m_grid.AllowMultipleSelection = true;
      m_grid.SelectedRowsChanged += M_grid_SelectedRowsChanged;
      m_grid.CellDoubleClick += M_grid_CellDoubleClick;


      // Column #1 ===========================================================
      m_grid.Columns.Add(new GridColumn
      {
        DataCell = new ImageTextCell
        {
          ImageBinding = Binding.Property<PluginInformation, Image>(i => i.IconImage),
          TextBinding = Binding.Property<PluginInformation, string>(r => r.Name)
        },
        HeaderText = Localization.LocalizeString("Name", 1330),
        Expand = true,
        Sortable = true,
        AutoSize = true
      });

      // Column #2 ===========================================================
      m_grid.Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell
        { Binding = Binding.Property<PluginInformation, string>(r => r.LoadedString) },
        HeaderText = Localization.LocalizeString("Loaded", 1331),
        Sortable = true,
        AutoSize = true
      });

      // Column #3 ===========================================================
      m_grid.Columns.Add(new GridColumn
      {
        DataCell = new ImageViewCell("CheckIcon"),
        AutoSize = true,
        Sortable = true,
        Editable = false,
        Resizable = false,
        HeaderText = Localization.LocalizeString("Enabled", 1332)
      });

      // These assignments run after the column initializers, so the Enabled column ends up
      // editable even though its initializer sets Editable to false.
      m_grid.Columns[0].Editable = false;
      m_grid.Columns[1].Editable = false;
      m_grid.Columns[2].Editable = true;

      // Fixes the grid's height at 200.
      m_grid.Height = 200;

      // Column Header Click Event to toggle filter sort direction
      m_grid.ColumnHeaderClick += (sender, args) =>
      {
        // Reverse flip flop used here (affected by filter)
        if (args.Column == m_grid.Columns[0])
        {
          // The sort always starts from the master list. The previous display order and the filter
          // are discarded, and the saved filter is reapplied below.
          m_sort_name_direction = !m_sort_name_direction;
          m_plugins = SortCollection(m_plugin_information_list);
        }
        else if (args.Column == m_grid.Columns[1])
        {
          m_sort_loaded_direction = !m_sort_loaded_direction;
          m_plugins = SortByLoaded(m_plugin_information_list);
        }
        else if (args.Column == m_grid.Columns[2])
        {
          m_sort_enabled_direction = !m_sort_enabled_direction;
          m_plugins = SortByEnabled(m_plugin_information_list);
        }

        // Reapplies the drop-down or search predicate saved in m_current_filter to the freshly
        // built collection.
        m_plugins.Filter = m_current_filter;
        m_plugins.Refresh();

        // Must set datastore again after every filter change
        m_grid.DataStore = m_plugins;
      };

      // Toggle the enabled checkmark when the checkmark column is clicked
      m_grid.MouseUp += (_, args) =>
      {
        // MouseUp lets the checkmark column act as a toggle without the cell itself being edited.
        PerformMouseClickArgs(args);
      };
    }

    /// <summary>
    /// Toggles the enabled checkmark of the selected plug-ins when the
    /// checkmark column is clicked with the primary mouse button.
    /// </summary>
    /// <param name="args">MouseEvent</param>
    private void PerformMouseClickArgs(MouseEventArgs args)
    {
      // Only intercept clicking the checkmark column, rest unmodified
      if ((args.Buttons & MouseButtons.Primary) == 0)
        return;

      // DisplayIndex 2 is the Enabled column. Column reordering is turned off, so this position
      // stays fixed.
      var cell = m_grid.GetCellAt(args.Location);
      if (cell == null || cell.Column?.DisplayIndex != 2)
        return;

      // A RowIndex of -1 means the click was not on a data row, for example on empty space below
      // the rows.
      if (cell.RowIndex == -1)
        return;

      // If click is on a new row, selection doesn't automatically update
      // and only properly selects a single row (ignoring deselecting multi-selection)
      if (!m_grid.SelectedRows.Contains(cell.RowIndex))
        m_grid.SelectRow(cell.RowIndex);

      if (!m_grid.SelectedRows.Any())
        return;

      // Get first selected plugin and invert it's enabled checkmark status,
      // plus get all selected items to toggle them all to the same
      // setting as the first

      List<int> rows = m_grid.SelectedRows.ToList();
      // The new value is the inverse of the clicked row's flag, applied to every selected row. For
      // example, if the clicked row is true and another selected row is false, both become false.
      // ElementAtOrDefault gives null when the index falls outside the filtered view.
      PluginInformation rowSlot = m_plugins.ElementAtOrDefault(cell.RowIndex);
      if (rowSlot == null)
        return;
      bool enabled = !rowSlot.Enabled;
      foreach (var row in rows)
      {
        m_plugins[row].Enabled = enabled;
      }

      try
      {
        // Redraws only the rows whose Enabled value was just set.
        m_grid.ReloadData(rows);
        return;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Rebuilds the grid's context menu from the current selection. One item gets the full
    /// single-plug-in menu, more than one get the reduced menu, and none leaves no menu. The
    /// Properties button is enabled only for exactly one item.
    /// </summary>
    private void CalculateSelectedRowsContextMenus()
    {
      List<object> plugs = m_grid.SelectedItems.ToList();
      m_grid.ContextMenu = null;

      m_btn_properties.Enabled = plugs.Count == 1;
      if (plugs.Count == 1)
        ShowContextMenu();
      if (plugs.Count > 1)
        ShowMultiSelectionContextMenu();
    }

    #endregion

    #region UI event handlers

    /// <summary>
    /// Returns when nothing is selected, so the details panel keeps the last plug-in shown instead
    /// of being cleared.
    /// </summary>
    private void M_grid_SelectedRowsChanged(object sender, EventArgs e)
    {
      if (m_grid.SelectedRow < 0)
        return;

      SetPluginInfoPanelData();
    }

    /// <summary>
    /// Opens the properties dialog on a double-click in the Name column (column 0) when at most one
    /// row is selected. PluginInfo is cleared first, then set to the clicked row's item, or to null
    /// when the row is -1.
    /// </summary>
    private void M_grid_CellDoubleClick(object sender, GridCellMouseEventArgs e)
    {
      if (e.Column != 0)
        return;

      if (m_grid.SelectedRows.Count() > 1)
        return;

      m_pinfo_panel.PluginInfo = null;
      m_selected_plugin = e.Row;

      m_pinfo_panel.PluginInfo = (m_selected_plugin != -1)
        ? m_plugins[m_selected_plugin]
        : null;

      m_pinfo_panel.ShowPluginPropertiesDialog(null);
    }

    private void G_search_txt_TextChanged(object sender, EventArgs e)
    {
      FilterPluginList();
    }

    /// <summary>
    /// Empty search text shows every row and selects the first. Non-empty text resets the drop-down
    /// to All. Either way the search predicate then replaces any drop-down filter, so the two
    /// filters do not combine.
    /// </summary>
    private void FilterPluginList()
    {
      if (string.IsNullOrEmpty(g_search_txt.Text))
      {
        m_plugins.Filter = null;
        m_grid.UnselectAll();
        if (m_plugins.Any())
          m_grid.SelectRow(0);
      }
      else
      {
        m_cbo_box.SelectedIndex = (int)SelectedFilters.FilterAll;
      }

      // The lambda reads the search text each time the filter is evaluated. A plug-in matches if
      // any command name or its name contains the text, ignoring case. For example, "mesh" matches
      // a command called MeshRepair. Empty text matches every item, because IndexOf("") returns 0.
      m_plugins.Filter = filter
        => filter.Commands.FindAll(x => x.IndexOf(g_search_txt.Text, StringComparison.OrdinalIgnoreCase) >= 0).Count > 0
           || filter.Name.ToLowerInvariant().Contains(g_search_txt.Text.ToLowerInvariant());
      // Saved so that a later column-header sort keeps the search results.
      m_current_filter = m_plugins.Filter;

      if (m_plugins.Any() && !m_grid.SelectedRows.Contains(0))
        m_grid.SelectRow(0);
      // Passes the search text to the details panel, which receives it even when it is empty.
      m_pinfo_panel.SelectCommand(g_search_txt.Text);
    }

    private void M_btn_install_Click(object sender, EventArgs e)
    {
      InstallPlugin();
    }

    private void M_btn_install_package_Click(object sender, EventArgs e)
    {
      InstallPackage();
    }

    /// <summary>
    /// Properties button clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void M_btn_properties_Click(object sender, EventArgs e)
    {
      m_pinfo_panel.ShowPluginPropertiesDialog(null);
    }

    private void Chk_ask_to_load_CheckedChanged(object sender, EventArgs e)
    {
      if (!(sender is CheckBox cbox))
        return;

      // An indeterminate (null) check state is stored as false.
      PlugIn.AskOnLoadProtection = cbox.Checked.GetValueOrDefault();
    }

    /// <summary>
    /// Closes the Dialog that contains the clicked button. It does nothing when the button is not
    /// inside a Dialog.
    /// </summary>
    private void Btn_properties_cancel_Click(object sender, EventArgs e)
    {
      (((sender as Button)?.ParentWindow) as Dialog)?.Close();
    }

    private void Btn_cancel_Click(object sender, EventArgs e)
    {
      (((sender as Button)?.ParentWindow) as Dialog)?.Close();
    }

    /// <summary>
    /// Picks the starting filter index and adds the thirteen filter entries (indexes 0 to 12).
    /// Their order must match the SelectedFilters values that SetPluginFilter compares against.
    /// </summary>
    private void CreateComboItems()
    {
      if (first_boot)
      {
        SelectedFilter = (int)SelectedFilters.FilterAll;
        first_boot = false;
      }
      else
        SelectedFilter = PersistentSettings.RhinoAppSettings.GetInteger("PluginManagerSelectedFilter", (int)SelectedFilters.FilterAll);

      // Filter modes
      m_cbo_box.Items.Add(Localization.LocalizeString("All Plug-ins", 1316));
      m_cbo_box.Items.Add(Localization.LocalizeString("Loaded Plug-ins", 1317));
      m_cbo_box.Items.Add(Localization.LocalizeString("Unloaded Plug-ins", 1318));
      m_cbo_box.Items.Add(Localization.LocalizeString("Plug-ins that do not ship with Rhino", 1319));
      m_cbo_box.Items.Add(Localization.LocalizeString("Enabled Plug-ins", 1320));
      m_cbo_box.Items.Add(Localization.LocalizeString("Disabled Plug-ins", 1321));

      // Plug-in types 
      m_cbo_box.Items.Add(Localization.LocalizeString("Digitizer Plug-ins", 1322));
      m_cbo_box.Items.Add(Localization.LocalizeString("Import Plug-ins", 1325));
      m_cbo_box.Items.Add(Localization.LocalizeString("Export Plug-ins", 1326));
      m_cbo_box.Items.Add(Localization.LocalizeString("Render Plug-ins", 1327));
      m_cbo_box.Items.Add(Localization.LocalizeString("Utility Plug-ins", 1328));
      m_cbo_box.Items.Add(Localization.LocalizeString(".Net Plug-ins", 1329));

      // Package manager
      m_cbo_box.Items.Add(Localization.LocalizeString("Package Manager Plug-ins", 2199));

      m_cbo_box.Width = 200;
      m_cbo_box.SelectedIndexChanged += CboBox_SelectedIndexChanged;
      // Set after the handler is attached, so any change event it raises goes to SetPluginFilter.
      m_cbo_box.SelectedIndex = SelectedFilter;
    }

    private void CboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      SetPluginFilter();
    }

    /// <summary>
    /// Maps the drop-down index to a predicate on m_plugins. Any index without a case, such as -1,
    /// shows everything. Afterwards it saves the predicate, rebinds the grid, persists the index,
    /// and either clears the details panel or selects row 0.
    /// </summary>
    private void SetPluginFilter()
    {
      switch (m_cbo_box.SelectedIndex)
      {
        case (int)SelectedFilters.FilterAll:
          m_plugins.Filter = null;
          break;
        case (int)SelectedFilters.FilterLoaded:
          m_plugins.Filter = filter => filter.Info.IsLoaded;
          break;
        case (int)SelectedFilters.FilterUnloaded:
          m_plugins.Filter = filter => !filter.Info.IsLoaded;
          break;
        case (int)SelectedFilters.FilterNonCore:
          m_plugins.Filter = filter => !filter.Info.ShipsWithRhino;
          break;
        case (int)SelectedFilters.FilterEnabled:
          m_plugins.Filter = filter => filter.Enabled;
          break;
        case (int)SelectedFilters.FilterDisabled:
          m_plugins.Filter = filter => !filter.Enabled;
          break;
        case (int)SelectedFilters.FilterDigitizer:
          m_plugins.Filter = filter => filter.Type == PlugInType.Digitizer;
          break;
        case (int)SelectedFilters.FilterImport:
          m_plugins.Filter = filter => filter.Type == PlugInType.FileImport;
          break;
        case (int)SelectedFilters.FilterExport:
          m_plugins.Filter = filter => filter.Type == PlugInType.FileExport;
          break;
        case (int)SelectedFilters.FilterRender:
          m_plugins.Filter = filter => filter.Type == PlugInType.Render;
          break;
        case (int)SelectedFilters.FilterUtility:
          m_plugins.Filter = filter => filter.Type == PlugInType.Utility;
          break;
        case (int)SelectedFilters.FilterDotNet:
          m_plugins.Filter = filter => filter.Info.IsDotNet;
          break;
        case (int)SelectedFilters.FilterPackageManager:
          m_plugins.Filter = filter => filter.IsPackageManagerPlugin;
          break;
        default:
          m_plugins.Filter = null;
          break;
      }

      // Save filter setting
      m_current_filter = m_plugins.Filter;

      // Refresh re-evaluates the predicate against the items, so the visible rows change only
      // after this call.
      m_plugins.Refresh();

      // Must set datastore again after every filter change
      m_grid.DataStore = m_plugins;


      // Allows selection to session rather than app
      // Session only changes every time the app re-opens
      SelectedFilter = m_cbo_box.SelectedIndex;
      // The stored index is read back by CreateComboItems in the next panel created after the
      // first one in the process.
      PersistentSettings.RhinoAppSettings.SetInteger("PluginManagerSelectedFilter", SelectedFilter);

      // With no visible rows, the details panel is cleared. Its null check covers calls that
      // arrive before CreatePluginManagerUi creates it.
      if (!m_plugins.Any() && m_pinfo_panel != null)
      {
        m_pinfo_panel.PluginInfo = null;
        m_pinfo_panel.DataContext = null;
        m_pinfo_panel.Refresh();
      }
      else
      {
        // Always selects the first visible row when there is at least one, so the details panel
        // and menus match the new filter.
        m_grid.SelectedRows = new List<int> { 0 };
        SetPluginInfoPanelData();
      }
    }

    /// <summary>
    /// Clears the details panel and then fills it from the selection. DataContext comes from
    /// SelectedItem. m_selected_plugin becomes the first selected row index. PluginInfo is set only
    /// when exactly one row is selected. It ends by rebuilding the context menu.
    /// </summary>
    private void SetPluginInfoPanelData()
    {
      if (m_pinfo_panel != null)
      {
        m_pinfo_panel.PluginInfo = null; // Clear to null before setting
        m_pinfo_panel.DataContext = null;
        m_pinfo_panel.Refresh();
      }

      // If the filter list equals zero, no need to do anything
      if (!m_plugins.Any())
        return;

      if (m_grid.SelectedRows.Any())
      {
        m_pinfo_panel.DataContext = m_grid.SelectedItem as PluginInformation;

        // With several rows selected, the first selected row index is used, so the single-item
        // actions that read m_selected_plugin act on that row.
        m_selected_plugin = m_grid.SelectedRows.FirstOrDefault();

        if (m_grid.SelectedRows.ToList().Count == 1)
        {
          m_pinfo_panel.PluginInfo = (m_selected_plugin != -1)
            ? m_plugins[m_selected_plugin]
            : null;

          m_pinfo_panel.Refresh();
        }
      }

      // CalculateSelectedRowsContextMenus below sets Enabled again from the selection count, so
      // that value is the one that stays.
      m_btn_properties.Enabled = m_selected_plugin >= 0;

      CalculateSelectedRowsContextMenus();
    }



    /// <summary>
    /// Always returns true. There is no pending state to commit, because the menu actions call
    /// PlugIn right away.
    /// </summary>
    public bool OnApply()
    {
      return true;
    }

    #endregion

    #region right-click action handlers

    // Create all right-click dialog handlers
    private ICommand MenuCommands { get; set; }
    /// <summary>
    /// Each command ignores its parameter and calls the matching _Click method, which reads the
    /// grid's current selection.
    /// </summary>
    private ICommand MenuFileTypes { get; set; }
    private ICommand MenuProperties { get; set; }
    private ICommand MenuEnableLoadProtection { get; set; }
    private ICommand MenuDisableLoadProtection { get; set; }
    private ICommand MenuLoadPlugin { get; set; }
    private ICommand MenuOpenContaingFolder { get; set; }

    private void CreateContextMenuHandlers()
    {
      MenuCommands = new RelayCommand<object>(obj => MenuCommands_Click());
      MenuFileTypes = new RelayCommand<object>(obj => MenuFileTypes_Click());
      MenuProperties = new RelayCommand<object>(obj => MenuProperties_Click());
      MenuLoadPlugin = new RelayCommand<object>(obj => MenuLoadPlugin_Click());
      MenuEnableLoadProtection = new RelayCommand<object>(obj => MenuEnableLoadProtection_Click());
      MenuDisableLoadProtection = new RelayCommand<object>(obj => MenuDisableLoadProtection_Click());
      MenuOpenContaingFolder = new RelayCommand<object>(obj => MenuOpenContainingFolder_Click());
    }

    /// <summary>
    /// Builds the menu for several selected rows from live PlugIn state, not from the cached row
    /// data. Each item appears only if at least one selected plug-in needs it. For example, with
    /// one protected and one unprotected plug-in, both protection items appear.
    /// </summary>
    private void ShowMultiSelectionContextMenu()
    {
      var selected = m_grid.SelectedItems.ToList();
      if (selected.Count <= 1)
        return;

      int num_unloaded_plugs = 0;
      int num_load_protected = 0;
      int num_not_load_protected = 0;
      foreach (object obj in selected)
      {
        if (obj is PluginInformation pluginInfo)
        {
          PlugInInfo info = PlugIn.GetPlugInInfo(pluginInfo.Id);
          if (!info.IsLoaded)
            num_unloaded_plugs++;

          // Load protected plug-ins count toward the item labelled Enable Load Protection, and the
          // others toward the item labelled Disable Load Protection.
          info.IsLoadProtected(out bool isLoadProtected);
          if (isLoadProtected)
            num_load_protected++;
          else
            num_not_load_protected++;
        }
      }

      var contextMenu = new List<MenuItem>();


      if (num_unloaded_plugs > 0)
      {
        contextMenu.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Load plug-in", 1339),
          Image = m_img_checkmark,
          Command = MenuLoadPlugin
        });
      }

      if (num_load_protected > 0)
      {
        contextMenu.Add(new SeparatorMenuItem());
        contextMenu.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Enable Load Protection", 1340),
          ID = "Enable",
          Image = m_img_lock,
          Command = MenuEnableLoadProtection
        });

      }

      if (num_not_load_protected > 0)
      {
        contextMenu.Add(new SeparatorMenuItem());
        contextMenu.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Disable Load Protection", 1341),
          ID = "Disable",
          Image = m_img_lock,
          Command = MenuDisableLoadProtection
        });
      }

      m_grid.ContextMenu = new ContextMenu(contextMenu);
    }

    /// <summary>
    /// Builds the single-selection menu. Commands and File Types appear only when the plug-in has
    /// entries for them, and Load only when it is not loaded. Properties, one protection item, and
    /// Open Containing Folder are always present.
    /// </summary>
    private void ShowContextMenu()
    {
      var selected = m_grid.SelectedItems.ToList();
      if (selected.Count != 1)
        return;

      var selected_plugin = selected.FirstOrDefault() as PluginInformation;
      if (selected_plugin == null)
        return;

      var contextMenu = new List<MenuItem>();
      if (selected_plugin.Commands.Any())
      {
        contextMenu.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Commands...", 1336),
          ID = "Commands",
          Image = m_img_prop_detail,
          Command = MenuCommands
        });
        contextMenu.Add(new SeparatorMenuItem());
      }
      if (selected_plugin.Info.FileTypeDescriptions.Any())
      {
        contextMenu.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("File Types...", 1337),
          ID = "FileTypes",
          Image = m_img_file_import,
          Command = MenuFileTypes
        });
        contextMenu.Add(new SeparatorMenuItem());
      }
      contextMenu.Add(new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Properties...", 1338),
        ID = "Properties",
        Image = m_img_rhp,
        Command = MenuProperties
      });
      if (!selected_plugin.Loaded)
      {
        contextMenu.Add(new SeparatorMenuItem());
        contextMenu.Add(new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Load plug-in", 1339),
          Image = m_img_checkmark,
          Command = MenuLoadPlugin
        });
      }

      contextMenu.Add(new SeparatorMenuItem());

      // The row's Enabled flag picks the item: false gives the item labelled Disable Load
      // Protection, and true gives the one labelled Enable Load Protection.
      contextMenu.Add(!selected_plugin.Enabled
        ? new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Disable Load Protection", 1341),
            ID = "Disable",
            Image = m_img_lock,
            Command = MenuDisableLoadProtection
          }
        : new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Enable Load Protection", 1340),
            ID = "Enable",
            Image = m_img_lock,
            Command = MenuEnableLoadProtection }
      );

      contextMenu.Add(new SeparatorMenuItem());
      contextMenu.Add(new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Open Containing Folder", 1342), Image = m_img_file_import, Command = MenuOpenContaingFolder
      });

      contextMenu.Add(new SeparatorMenuItem());

      m_grid.ContextMenu = new ContextMenu(contextMenu);
    }

    private void MenuCommands_Click()
    {
      ShowPluginCommandsAndFileTypesDialog(true);
    }

    private void MenuFileTypes_Click()
    {
      ShowPluginCommandsAndFileTypesDialog(false);
    }

    /// <summary>
    /// Shows a read-only modal list, one line per entry, of either the command names or the file
    /// type descriptions of the row at m_selected_plugin. It returns when that index is -1.
    /// </summary>
    private void ShowPluginCommandsAndFileTypesDialog(bool showCommands)
    {
      if (m_selected_plugin == -1)
        return;

      var textArea = new TextArea { ReadOnly = true };
      string title;
      if (showCommands)
      {
        var builder = new StringBuilder();
        var strings = m_plugins[m_selected_plugin].Commands;

        foreach (string item in strings)
        {
          builder.AppendLine(item);
        }

        textArea.Text = builder.ToString();
      }
      else
      {
        var builder = new StringBuilder();
        var strings = m_plugins[m_selected_plugin].Info.FileTypeDescriptions;

        foreach (string item in strings)
        {
          builder.AppendLine(item);
        }

        textArea.Text = builder.ToString();
      }

      title = !showCommands 
        ? Localization.LocalizeString("File Types", 1368)
        : Localization.LocalizeString("Command List", 1368);

      // The shared m_btn_cancel is both the Default and Abort button, and its click closes this
      // dialog.
      var dialog = new Dialog
      {
        DefaultButton = m_btn_cancel,
        AbortButton = m_btn_cancel,
        Title = title,
        ClientSize = new Size(310, 350),
        Content =
          new TableLayout
          {
            Rows =
            {
              new TableLayout
              {
                Padding = new Padding(10, 10),
                Spacing = new Size(10, 10),
                Rows =
                {
                  new TableRow(new Label { Text = m_plugins[m_selected_plugin].Name }),
                  new TableRow(new TableCell(textArea, true))
                  { ScaleHeight = true },
                  new TableRow(new TableLayout
                  {
                    Rows = { new TableRow(null, new TableCell(m_btn_cancel, false)) }
                  })
                }
              }
            }
          }
      };
      dialog.ShowModal(RhinoEtoApp.MainWindow);
    }

    private void MenuProperties_Click()
    {
      m_pinfo_panel.ShowPluginPropertiesDialog(null);
    }

    /// <summary>
    /// Loads each selected plug-in and refreshes its row in place. The refresh reapplies the
    /// filter, so under a filter like Unloaded a row can vanish after loading.
    /// </summary>
    private void MenuLoadPlugin_Click()
    {
      List<object> selected = m_grid.SelectedItems.ToList();
      if (selected.Count == 0)
        return;

      foreach (var obj in selected)
      {
        if (obj is PluginInformation plugInfo)
        {
          PlugIn.LoadPlugIn(plugInfo.Id, false, true);
          UpdatePluginData(plugInfo);
        }
      }
    }

    /// <summary>
    /// Shows one notice when any of the given plug-ins is already loaded, whatever the number
    /// selected.
    /// </summary>
    private void ShowLoadProtectionWarning(List<PluginInformation> selectedPlugins)
    {
      if (selectedPlugins == null)
        return;

      if (selectedPlugins.Any(c => c.Loaded))
      {
        MessageBox.Show(
          RhinoEtoApp.MainWindow,
          Localization.LocalizeString("Plug-in is already loaded. Restart Rhino for this change to take effect.", 1344),
          Localization.LocalizeString("Rhinoceros Plug-in Load Protection", 1346),
          MessageBoxButtons.OK,
          MessageBoxType.Information,
          MessageBoxDefaultButton.Default);
      }
    }

    /// <summary>
    /// Calls SetLoadProtection with false for the selection. One plug-in is refreshed through the
    /// selection-based UpdatePluginData. Several plug-ins are refreshed one by one after a single
    /// warning.
    /// </summary>
    private void MenuEnableLoadProtection_Click()
    {
      List<PluginInformation> selected = m_grid.SelectedItems.OfType<PluginInformation>().ToList();
      if (selected.Count == 0)
        return;

      // Single plugin
      if (selected.Count == 1)
      {
        var info = selected.FirstOrDefault();
        if (info != null)
        {
          ShowLoadProtectionWarning(selected);
          PlugIn.SetLoadProtection(info.Id, false);
          UpdatePluginData();
        }
      }

      // Multiple plugins
      if (selected.Count <= 1)
        return;

      ShowLoadProtectionWarning(selected);
      foreach (var obj in selected)
      {
        if (obj != null)
        {
          PlugIn.SetLoadProtection(obj.Id, false);
          UpdatePluginData(obj);
        }
      }
    }

    /// <summary>
    /// Calls SetLoadProtection with true. A single selection uses the row at m_selected_plugin
    /// rather than the selected item. Several selected plug-ins are updated and refreshed one by
    /// one, and no warning is shown.
    /// </summary>
    private void MenuDisableLoadProtection_Click()
    {
      var selected = m_grid.SelectedItems.ToList();

      if (selected.Count == 1)
      {
        PlugIn.SetLoadProtection(m_plugins[m_selected_plugin].Id, true);
        UpdatePluginData();
      }

      // Multiple plugin support
      if (selected.Count <= 1)
        return;

      foreach (var obj in selected)
      {
        if (obj is PluginInformation plugInfo)
        {
          PlugIn.SetLoadProtection(plugInfo.Id, true);
          UpdatePluginData(plugInfo);
        }
      }
    }

    private void MenuOpenContainingFolder_Click()
    {
      // Works on the row at m_selected_plugin.
      var path = m_plugins[m_selected_plugin].Info.FileName;
      
      if (HostUtils.RunningOnWindows)
      {
        if (!File.Exists(path))
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Plug-in path not found", 1347));
          return;
        }
        // Opens Explorer with the file selected. The path is quoted so that spaces in it survive.
        System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{path}\"");
      }
      else if (HostUtils.RunningOnOSX)
      {
        // On macOS, the open -R command reveals the file in Finder. No existence check runs on
        // this path, and other hosts do nothing.
        System.Diagnostics.Process.Start("open", $"-R \"{path}\"");
      }
    }


    #endregion

    #region helper methods

    /// <summary>
    /// Updated a single plugin - this refreshes the datastore, plugin old instance will still exist
    /// and needs to be recalculated to get the new data
    /// Used to set the datastore if we have a selected plugin and change filter modes
    /// </summary>
    /// <param name="plug">Old plugin data instance</param>
    private void UpdatePluginData(PluginInformation plug)
    {
      if (plug == null)
        return;

      Guid guid = plug.Id;

      var count = m_plugins.Count;

      // Cycle until we find the plugin we are looking for
      for (var i = 0; i < count; i++)
      {
        if (guid != m_plugins[i].Id)
          continue;

        PluginInformation info = GetPluginInfo(plug.Id, plug.Type);

        // Skip plugins whose information could not be retrieved

        if (info.Id == Guid.Empty)
          return;

        m_plugins[i].Update(info);
        // Re-evaluates the filter, so an updated row may leave the view or come into it.
        m_plugins.Refresh();

        // Must set datastore again after every filter change
        m_grid.DataStore = m_plugins;
        return;
      }
    }

    /// <summary>
    /// Rebind everything in the filtered grid - used when checkmark icon back-data is updated
    /// </summary>
    private void UpdatePluginData()
    {
      List<object> selected = m_grid.SelectedItems.ToList();
      if (selected.Count != 1)
        return;

      var data = selected.FirstOrDefault() as PluginInformation;
      if (data == null)
        return;

      if (data.Name == string.Empty)
        return;

      PluginInformation info = GetPluginInfo(data.Id, data.Type);

      if (info.Id == Guid.Empty)
        return;
      data.Update(info);

      m_plugins.Refresh();

      // Must set datastore again after every filter change
      m_grid.DataStore = m_plugins;
    }

    /// <summary>
    /// The SVG icons are requested at 16 by 16. The PNG icons are requested without a size.
    /// </summary>
    private void LoadIcons()
    {
      // Get calling assembly information
      // This allows the icon images to keep their own resource path while
      // existing in their respective project libraries
      // (it is called this but this is the same assembly as us)
      var executingAssembly = GetType().Assembly;

      var iconSize = new Size(16, 16);
      m_img_digitizer =           Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginDigitizeSvg, iconSize);
      m_img_diplay_engine =       Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginDisplayEnginePng);
      m_img_diplay_pipeline =     Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginDisplayPipelineSvg, iconSize);
      m_img_file_export =         Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginExportSvg, iconSize);
      m_img_file_import =         Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginImportSvg, iconSize);
      m_img_render =              Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginRenderSvg, iconSize);
      m_img_utility =             Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginUtilitySvg, iconSize);
      m_img_lock =                Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_LockSmallClosedSvg, iconSize);
      m_img_rhp =                 Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PlugInPropertiesSvg, iconSize);
      m_img_prop_detail =         Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PropDetailPng);
      m_img_checkmark =           Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_checkmarkNoShadowSvg, iconSize);
      m_filterico =               Assets.Rhino.Eto.Icons.TryGet(ResourceIds.FilterPng);
      m_img_commands =            Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CommandsPng);
      m_img_document =            Assets.Rhino.Eto.Icons.TryGet(ResourceIds.FolderopenPng);
      m_img_plugin =              Assets.Rhino.Eto.Icons.TryGet(ResourceIds.RhpFile75pxPng);
    }

    /// <summary>
    /// Rebuilds the master list by asking PlugIn for installed plug-ins of each single PlugInType.
    /// Plug-ins whose file path contains either auto-install folder path are flagged as package
    /// manager plug-ins. The result is sorted by name, the filter is cleared, and the grid is
    /// rebound. Callers reapply a filter afterwards if they need one.
    /// </summary>
    private void GetPlugins()
    {
      string autoInstallFolderNormalRenderPlugins = HostUtils.AutoInstallPlugInFolder(true);
      string autoInstallFolderGPURenderPlugins = HostUtils.AutoInstallPlugInFolder(false);
      m_plugins.Clear();
      m_plugins.Filter = null; // clear the filter for now

      var plugin_information = new List<PluginInformation>();
      var plugin_types = Enum.GetValues(typeof(PlugInType));
      foreach (PlugInType plugin_type in plugin_types)
      {
        const int plugin_match = (
          (int)PlugInType.Digitizer     |
          (int)PlugInType.DisplayEngine |
          (int)PlugInType.DisplayPipeline |
          (int)PlugInType.FileExport    |
          (int)PlugInType.FileImport    |
          (int)PlugInType.Render        |
          (int)PlugInType.Utility
        );

        // Skips None and the combined value of all seven types, so each query asks for exactly one
        // type.
        if ((int)plugin_type == plugin_match
            || (int)plugin_type == (int)PlugInType.None)
          continue;

        var names = PlugIn.GetInstalledPlugInNames(plugin_type, true, true);
        foreach (var plugin_name in names)
        {
          if (string.IsNullOrEmpty(plugin_name))
            continue;

          PluginInformation info = GetPluginInfo(plugin_name, plugin_type);
          // GetPluginInfo returns a default PluginInformation on failure, and entries with an
          // empty Name are dropped here.
          if (info.Name == string.Empty)
            continue;

          if (info.Info.FileName.Contains(autoInstallFolderNormalRenderPlugins))
            info.IsPackageManagerPlugin = true;

          if (info.Info.FileName.Contains(autoInstallFolderGPURenderPlugins))
            info.IsPackageManagerPlugin = true;

          plugin_information.Add(info);
        }
      }
      // Replaces the master list, so later header sorts only see the plug-ins from this scan.
      m_plugin_information_list = plugin_information;

      m_plugins = SortCollection(plugin_information);
      m_plugins.Refresh();

      // Clear the filter for editing purposes
      m_plugins.Filter = null;
      m_plugins.Refresh();

      // Must set datastore again after every filter change
      m_grid.DataStore = m_plugins;
    }

    /// <summary>
    /// False gives an empty string rather than a No, so unloaded rows show a blank Loaded cell.
    /// </summary>
    private static string YesNoString(bool value) => value
      ? Localization.LocalizeString("Yes", 1560)
      : string.Empty;

    /// <summary>
    /// Any type without its own case, such as None, gets the utility icon.
    /// </summary>
    private Icon PluginTypeIcon(PlugInType pluginType)
    {
      switch (pluginType)
      {
        case PlugInType.Digitizer:
          return m_img_digitizer;
        case PlugInType.DisplayEngine:
          return m_img_diplay_engine;
        case PlugInType.DisplayPipeline:
          return m_img_diplay_pipeline;
        case PlugInType.FileExport:
          return m_img_file_export;
        case PlugInType.FileImport:
          return m_img_file_import;
        case PlugInType.Render:
          return m_img_render;
        case PlugInType.Utility:
          return m_img_utility;
        default:
          return m_img_utility;
      }
    }

    /// <summary>
    /// Resolves the name to an Id first. An empty name gives the default instance without calling
    /// PlugIn.
    /// </summary>
    private PluginInformation GetPluginInfo(string pluginName, PlugInType pluginType)
    {
      return string.IsNullOrEmpty(pluginName)
        ? new PluginInformation()
        : GetPluginInfo(PlugIn.IdFromName(pluginName), pluginName, pluginType);
    }

    private PluginInformation GetPluginInfo(Guid id, PlugInType pluginType)
    {
      // The name comes from the plug-in's registered info. If that info is null, the name is null
      // and the default instance is returned.
      return GetPluginInfo(id, PlugIn.GetPlugInInfo(id)?.Name, pluginType);
    }

    // This generates plugin information, but skips the plugin information text
    private PluginInformation GetPluginInfo(Guid id, string pluginName, PlugInType pluginType)
    {
      try
      {
        // The default instance returned here, and in the catch block, is the failure signal that
        // callers check through an empty Name or Guid.Empty Id.
        if (id == Guid.Empty || string.IsNullOrEmpty(pluginName))
        {
          return new PluginInformation();
        }

        PluginInformation pluginInformation = new PluginInformation();

        // Load protection and exists calculated first
        PlugIn.PlugInExists(id, out bool loaded, out bool enabled);
        PlugIn.GetLoadProtection(id, out bool isLoadProtected);

        pluginInformation.Info = PlugIn.GetPlugInInfo(id);

        pluginInformation.Commands = PlugIn.GetEnglishCommandNames(id).ToList();
        // Commands are sorted, so the Commands dialog and the search list them in order.
        pluginInformation.Commands.Sort();

        pluginInformation.Id = id;
        pluginInformation.Name = pluginName;
        pluginInformation.Type = pluginType;

        bool enabledCheckMark = !isLoadProtected;
        YesNoString(enabledCheckMark);

        // Loaded comes from PlugInExists. LoadedString, shown in the grid, comes from
        // Info.IsLoaded.
        pluginInformation.Loaded = loaded;

        pluginInformation.LoadedString = YesNoString(pluginInformation.Info.IsLoaded);

        pluginInformation.IconImage = PluginTypeIcon(pluginInformation.Type);
        // IconTypeImage always keeps the type icon. IconImage may be replaced below by the
        // plug-in's own icon.
        pluginInformation.IconTypeImage = PluginTypeIcon(pluginInformation.Type);

#pragma warning disable 618
        float dpi = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1.0f;
#pragma warning restore 618

        // Scales the 16-pixel icon by the window's pixel size. For example, 1.5 gives 24 and 1.25
        // gives 20. The scale is 1 when there is no main window.
        int iconSize = (int)Math.Round(16.0f * dpi);

        // Overwrite plugin type icon if plug-in is loaded
        var icon = pluginInformation.Info.Icon(new System.Drawing.Size(iconSize, iconSize))?.ToEto(true);
        if (icon != null)
        {
          pluginInformation.IconImage = icon;
        }

        pluginInformation.Enabled = !enabled;

        return pluginInformation;
      }
      catch (Exception ex)
      {
        HostUtils.DebugString("Exception caught during PluginManagerPage.GetPluginInfo()");
        HostUtils.ExceptionReport(ex);
        return new PluginInformation();
      }
    }

    /// <summary>
    /// Builds a new, unfiltered FilterCollection ordered by Name, descending when the flag is set.
    /// Callers set the Filter and the DataStore themselves. OrderBy is stable, so equal names keep
    /// their master-list order.
    /// </summary>
    private FilterCollection<PluginInformation> SortCollection(List<PluginInformation> collection)
    {
      // Ascend lists from A-Z
      var sortedList = collection.OrderBy(x => x.Name).ToList();

      // Descend lists from Z-A
      if (m_sort_name_direction)
        sortedList = collection.OrderByDescending(x => x.Name).ToList();

      // Set list to current action's sorted list
      FilterCollection<PluginInformation> plugins = new FilterCollection<PluginInformation>();

      // Refresh list
      foreach (var plugin in sortedList)
      {
        plugins.Add(plugin);
      }

      // Return sorted list
      return plugins;
    }

    /// <summary>
    /// Orders by the Loaded flag. Ascending puts false first, so unloaded plug-ins come first, and
    /// ties keep their master-list order.
    /// </summary>
    private FilterCollection<PluginInformation> SortByLoaded(List<PluginInformation> collection)
    {
      // Ascend lists from A-Z
      var sortedList = collection.OrderBy(x => x.Loaded).ToList();

      // Descend lists from Z-A
      if (m_sort_loaded_direction)
        sortedList = collection.OrderByDescending(x => x.Loaded).ToList();

      // Set list to current action's sorted list
      FilterCollection<PluginInformation> plugins = new FilterCollection<PluginInformation>();

      // Refresh list
      foreach (var plugin in sortedList)
      {
        plugins.Add(plugin);
      }

      // Return sorted list
      return plugins;
    }

    /// <summary>
    /// Orders by the Enabled flag in the same way. Ascending puts false before true, and ties keep
    /// their master-list order.
    /// </summary>
    private FilterCollection<PluginInformation> SortByEnabled(List<PluginInformation> collection)
    {
      // Ascend lists from A-Z
      var sortedList = collection.OrderBy(x => x.Enabled).ToList();

      // Descend lists from Z-A
      if (m_sort_enabled_direction)
        sortedList = collection.OrderByDescending(x => x.Enabled).ToList();

      // Set list to current action's sorted list
      FilterCollection<PluginInformation> plugins = new FilterCollection<PluginInformation>();

      // Refresh list
      foreach (var plugin in sortedList)
      {
        plugins.Add(plugin);
      }

      // Return sorted list
      return plugins;
    }

    #endregion
  }
}
