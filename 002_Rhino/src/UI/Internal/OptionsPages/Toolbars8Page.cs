/*
 * Builds the Toolbars options page: a host entry, a panel with File and Edit menus, a toolbar-set
 * drop-down, a toolbar list, and an edit area, all bound to a Toolbars8PageViewModel set as the
 * DataContext. The page lifecycle calls OnApply, OnCancel and RunScript, and each one is forwarded
 * to that view model. The "Sizes and Styles" settings appear differently by platform. On Windows
 * they are a separate subpage registered by NewHost. On other platforms they are a second tab
 * inside this page.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.Runtime;
using Rhino.Input.Custom;
using Rhino.Resources;

namespace Rhino.UI.Internal.OptionsPages
{
  internal class Toolbars8Page : Panel, IOptionsPage
  {
    ToolbarListControl _toolbarList;

    /// <summary>
    /// On Windows the sizes-and-styles page is attached here as a subpage. Elsewhere subpages stays
    /// null, because the constructor embeds that page in a tab instead.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn)
    {
      OptionsDialogPage[] subpages = null;
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        subpages = new OptionsDialogPage[1] {ToolBars8SubPage.NewHost(doc_sn)};
      }
      var ass = typeof(Toolbars8Page).Assembly;
      return new OptionsPageHost(OptionsDialogPage.PageType.Basic,
        Localization.LocalizeString("Toolbars", ass, 3173),
        "Toolbars",
        ResourceIds.Svg_ToolbarLayoutSvg,
        false, false,host=> new Toolbars8Page(doc_sn),
        subpages);
    }

    /// <summary>
    /// Is null when DataContext is not a Toolbars8PageViewModel.
    /// </summary>
    Toolbars8PageViewModel ViewModel => DataContext as Toolbars8PageViewModel;

    public bool OnShowPage()
    {
      // Pulls current view-model values into the bound controls each time the page is shown.
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnApply()
    {
      // With no view model there is nothing to apply, so the page reports success.
      return ViewModel?.OnApply() ?? true;
    }

    public void OnCancel()
    {
      ViewModel?.OnCancel();
    }

    public void OnDefaults()
    {
    }

    public void OnHelp()
    {
      RhinoHelp.Show("options/toolbars.htm");
    }

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // Uses ViewModel without a null check, so this relies on the DataContext set by the
      // constructor.
      return ViewModel.RunScript(doc, mode);
    }

    public Toolbars8Page(uint docRuntimeSerialNumber)
    {
      // Uses the active document when the serial number no longer resolves to a document.
      var vm = new Toolbars8PageViewModel(RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber) ?? RhinoDoc.ActiveDoc, this);
      vm.RestoreSavedSettings();
      DataContext = vm;
      _toolbarList = CreateToolbarsList();
      // Cell edits in the list are handled by the view model rather than by this page.
      _toolbarList.CellEdited += vm.ToolbarListCellEdited;


      if (HostUtils.RunningOnOSX)
      {
        Width = 300;
      }

      var ass = typeof(Toolbars8Page).Assembly;

      var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          CreateMenuHelper(vm, this, _toolbarList),
          CreateSeparator(Localization.LocalizeString("Toolbars and Toolbar Groups", ass, 3209)),
          new TableRow(new TableCell(CreateSectionsDropDown())),
          new TableRow(new TableCell(_toolbarList)) {ScaleHeight = true},
          CreateToolbarEditSection(vm)
        }
      };

      if (HostUtils.RunningOnWindows)
      {
        // On Windows the table is the whole page, since sizes and styles have their own subpage.
        this.Content = table;
        return;
      }
      else
      {
        // Elsewhere the table gets a fixed height and shares a tab control with the
        // sizes-and-styles page, with the toolbar tab selected first.
        table.Height = 500;
        var toolbarPage = Localization.LocalizeString("Toolbars", ass, 3210);
        var optionsPage = Localization.LocalizeString("Sizes and Styles", ass, 3211);
        var tabControl = new TabControl();
        tabControl.Pages.Add(new TabPage(){Text = toolbarPage, Content = table});
        tabControl.Pages.Add(new TabPage(){Text = optionsPage, Content= new ToolBars8SubPage(docRuntimeSerialNumber)});
        tabControl.SelectedIndex = 0;
        this.Content = tabControl;
      }
    }

    static TableRow CreateMenuHelper(Toolbars8PageViewModel vm, Control owner, ToolbarListControl toolbarList)
    {
      var fileMenu = new ContextMenu();
      // Each time the menu opens, the old items are cleared and new items are built from fresh
      // view-model command objects, so items do not pile up across openings.
      fileMenu.Opening += (s, e) =>
      {
        fileMenu.Items.Clear();
        fileMenu.Items.AddRange(new MenuItem[]{
          new ButtonMenuItem(vm.FileNewToolbarsRUICommand(owner)),
          new ButtonMenuItem(vm.FileOpenToolbarsRUICommand(owner)),
          new ButtonMenuItem(vm.FileCloseToolbarsRUICommand(owner)),
          new ButtonMenuItem(vm.FileCloseAllToolbarsRUICommand()),
          new SeparatorMenuItem(),
          new ButtonMenuItem(vm.FileSaveSelectedRUICommand(owner)),
          new ButtonMenuItem(vm.FilePropertiesRUICommand(owner)),
        });
      };

      var editMenu = new ContextMenu();
      editMenu.Opening += (s, e) =>
      {
        editMenu.Items.Clear();
        editMenu.Items.AddRange(new MenuItem[]{
          new ButtonMenuItem(vm.EditNewGroupCommand(toolbarList)),
          new ButtonMenuItem(vm.EditNewToolbarCommand(toolbarList)),
          new SeparatorMenuItem(),
          new ButtonMenuItem(vm.EditDeleteToolbarOrGroupCommand())
        });
      };

      var toolsMenu = new ContextMenu();
      toolsMenu.Opening += (s, e) =>
      {
        toolsMenu.Items.Clear();
        toolsMenu.Items.AddRange(new MenuItem[]{
          new ButtonMenuItem(vm.ToolsMacroEditor(owner))
        });
      };

      var ass = typeof(Toolbars8Page).Assembly;
      // The segmented items only open their menus. CanSelect is false so no segment stays
      // selected.
      var menuSegmentedButton = new SegmentedButton()
      {
        Items =
        {
          new MenuSegmentedItem { Text = Localization.LocalizeString("File", ass, 3212), CanSelect = false, Menu = fileMenu, Style = "nodropdown" },
          new MenuSegmentedItem { Text = Localization.LocalizeString("Edit", ass, 3213), CanSelect = false, Menu = editMenu, Style = "nodropdown" },
        },
        Style="nofocusnoborder",
      };

      var row = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new TableRow(menuSegmentedButton, null),
        }
      };

      return new TableRow(
        new TableCell(row));
    }

    static DropDown CreateSectionsDropDown()
    {
      var dropDown = new DropDown();
      // The drop-down only reads the list of toolbar sets, while its selection is two-way so a
      // user pick updates SelectedToolbarSet.
      dropDown.BindDataContext(
        c => c.DataStore,
        (Toolbars8PageViewModel m) => m.Toolbars,
        DualBindingMode.OneWay
      );
      dropDown.BindDataContext(
        c => c.SelectedValue,
        (Toolbars8PageViewModel m) => m.SelectedToolbarSet,
        DualBindingMode.TwoWay
      );
      return dropDown;
    }
    
    static ToolbarListControl CreateToolbarsList()
    {
      var toolbarsList = new ToolbarListControl(true, true, true);

      toolbarsList.BindDataContext(
        c => c.DataStore,
        (Toolbars8PageViewModel m) => m.ToolbarEntries,
        DualBindingMode.OneWay
      );
      // Selection flows one way, from the view model to the list.
      toolbarsList.BindDataContext(
        c => c.SelectedItems,
        (Toolbars8PageViewModel m) => m.SelectedToolbarEntries,
        DualBindingMode.OneWay
      );

      return toolbarsList;
    }

    static TableRow CreateToolbarEditSection(Toolbars8PageViewModel vm)
    {
      // The panel keeps the fixed EditControlAreaHeight while its content is swapped for whatever
      // CurrentEditControl holds.
      var panel = new Panel {Height = Toolbars8PageViewModel.EditControlAreaHeight};
      panel.BindDataContext(
        c => c.Content,
        (Toolbars8PageViewModel m) => m.CurrentEditControl,
        DualBindingMode.OneWay
      );
      return new TableRow(new TableCell(panel));
    }

    static TableRow CreateSeparator(string text)
    {
      return new TableRow(new TableCell(new LabelSeparator() { Text = text }));
    }
  }
}
