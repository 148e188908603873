/*
 * The second wizard page, where the user builds the new toolbar's button list. The left grid shows
 * macros from the library chosen in the drop-down, narrowed by the search box; both are bound to
 * that library's ToolBarFileViewModel. The right grid is bound to the dialog view model's Macros.
 * The >> and << buttons or a double-click move the selected items across. Advancing requires at
 * least one macro and leads to the properties page.
 */
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Controls;
using Rhino.Resources;
using Drawing = Rhino.UI.Internal.TabPanels.Drawing;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class NewToolbarMacrosPage : NewToolbarWizardPage
  {
    /// <summary>
    /// Holds the right-hand (toolbar) grid; the left library grid is the MacrosGridView property.
    /// </summary>
    private GridView _macrosGridView;
    private ToolBarFilesDropDown _dropDown;
    internal NewToolbarMacrosPage(NewWizardPage previous, ToolBarFileController file) : base(previous, file)
    {
      Title = Localization.LocalizeString("Select commands to add as toolbar buttons.",this, 2575);
      Description = Localization.LocalizeString("Select command from the left list and move it into the toolbar button list on the right by clicking on the >> button. You can remove commands from the toolbar by clicking the << button.", this, 2576);
      // Both controls must exist before the columns are built: the left column places them, and
      // the drop-down handler, attached before its initial SelectedId is set, writes their
      // DataContext.
      MacrosGridView = CreateLeftMacroListView();
      FilterControl = CreateMacroFilterStringControl();

      var content = new WizardPageContentTableLayout();
      content.Rows.Add(new TableRow(new TableCell(CreateLeftMacrosColumn(), true), (TableCell)CreateMiddleColumn(), new TableCell(CreateRightToolBarColumn(), true)));
      Content = content;
    }

    internal GridView MacrosGridView { get; }
    internal SearchBox FilterControl { get; }

    internal override bool CanAdvanceToNextPage()
    {
      // DisplayErrorMessage always returns false, so an empty list blocks the page after telling
      // the user why.
      if(ViewModel.Macros.Count >= 1)
        return true;

      return DisplayErrorMessage(Localization.LocalizeString("You must add at least one command to the toolbar to continue.", this, 2577)); //"You must add at least one command to the toolbar to continue."
    }

    internal override NewWizardPage? GetNextPage()
    {
      return new PropertiesPage(this, File);
    }


    private TableLayout CreateRightToolBarColumn()
    {
      _macrosGridView = CreateMacrosGridView();
      _macrosGridView.BindDataContext(c => c.DataStore, (NewToolBarDialogViewModel m) => m.Macros,DualBindingMode.TwoWay);
      _macrosGridView.BindDataContext(c => c.SelectedItems, (NewToolBarDialogViewModel m) => m.SelectedMacroItems, DualBindingMode.TwoWay);
      _macrosGridView.CellDoubleClick += (s, e) => RemoveSelectedFromRight();

      // The right grid's DataStore is reset to the view model's Macros whenever the page's
      // DataContext changes, in addition to its binding.
      DataContextChanged += (s, e) =>
      {
        if(DataContext is NewToolBarDialogViewModel vm)
          _macrosGridView.DataStore = vm.Macros;
      };

      var content = new WizardPageContentNestedTableLayout();
      content.Rows.Add(new StaticAlignedLabel { Text = Localization.LocalizeString("Toolbar button commands", 2578), TextAlignment = TextAlignment.Left });
      content.Rows.Add(new TableRow(new TableCell(_macrosGridView,true)) { ScaleHeight = true });
      
      return content;
    }

    private TableLayout CreateMiddleColumn()
    {
      var add = new Button { Text = ">>" };
      add.Click += (s,e) => AddSelectedToRight();

      var remove = new Button { Text = "<<" };
      remove.Click += (s, e) => RemoveSelectedFromRight();

      return new WizardPageContentNestedTableLayout { Rows = { null, add,remove, null } };
    }

    private void RemoveSelectedFromRight()
    {
      // Indices are removed highest first so each removal leaves lower indices valid. With rows 1
      // and 3 selected, row 3 goes and then row 1; ascending order would remove row 1 and then the
      // item that had been row 4.
      var toRemove = _macrosGridView.SelectedRows.OrderBy(r => r).Reverse();
      foreach(var index in toRemove)
      {
        ViewModel.Macros.RemoveAt(index);
      }
    }

    private void AddSelectedToRight()
    {
      // Adds nothing when no library file is selected. The macros are appended in the library's
      // selection order with no duplicate check, so adding one twice lists it twice.
      if(_dropDown?.ViewModel.SelectedFile?.SelectedMacros is not null)
      {
        foreach(var macro in _dropDown.ViewModel.SelectedFile.SelectedMacros)
        {
          ViewModel.Macros.Add(macro);
        }
      }
    }

    private TableLayout CreateLeftMacrosColumn()
    {
      var layout = new WizardPageContentNestedTableLayout();
      layout.Rows.Add(new StaticAlignedLabel { Text = Localization.LocalizeString("Select commands to add", this, 2581), TextAlignment = TextAlignment.Left });
      layout.Rows.Add(CreateToolbarFilesDropDown());
      layout.Rows.Add(FilterControl);
      layout.Rows.Add(new TableRow(new TableCell(MacrosGridView, true)) { ScaleHeight = true });
      return layout;
    }


    private TableLayout CreateToolbarFilesDropDown()
    {
      _dropDown = new ToolBarFilesDropDown(false) { ToolTip = Localization.LocalizeString("Macro libraries", this, 2582) };
      _dropDown.SelectedValueChanged += (s, e) =>
      {
        if(s is ToolBarFilesDropDown dd)
        {
          var filterBox = FilterControl;
          var macrosList = MacrosGridView;
          var selectedFile = dd.ViewModel.SelectedFile;
          // Pointing the filter box and the left grid at the newly chosen library rebinds them to
          // its macros and filter string. The same file is then mirrored into the dialog view
          // model.
          filterBox.DataContext = macrosList.DataContext = selectedFile;
          dd.ViewModel.SelectedFile?.OnSelectedFileChanged();

          if(DataContext is NewToolBarDialogViewModel viewModel)
            viewModel.SelectedFile = dd.ViewModel.SelectedFile;
        }
      };
      // The initial library is the page's file, or the default RUI file if there is none.
      _dropDown.ViewModel.SelectedId = File?.FileId ?? RuiIo.RuiDefaultRui.Id;

      return RhinoLayout.LabelTableLayout(Localization.LocalizeString("Library", this, 2583), _dropDown, true);
    }

    private SearchBox CreateMacroFilterStringControl()
    {
      var macroFilterString = new SearchBox { PlaceholderText = Localization.LocalizeString("Type to filter macro list...",this,1806) };
      // The typed text reaches MacrosFilterString only after a 0.4-second pause in typing, so the
      // list is not refiltered on every keystroke.
      macroFilterString.BindDataContext(
        Binding.Property((SearchBox c) => c.Text).AfterDelay(0.4), Binding.Property((ToolBarFileViewModel m) => m.MacrosFilterString));
      return macroFilterString;
    }

    private GridView CreateLeftMacroListView()
    {
      var macrosGridView = CreateMacrosGridView();
      macrosGridView.BindDataContext(c => c.DataStore, (ToolBarFileViewModel m) => m.Macros, DualBindingMode.TwoWay);
      macrosGridView.BindDataContext(c => c.SelectedItems, (ToolBarFileViewModel m) => m.SelectedMacroItems, DualBindingMode.TwoWay);
      macrosGridView.CellDoubleClick += (s, e) => AddSelectedToRight();

      macrosGridView.DataContextChanged += (s, e) =>
      {
        if(s is not GridView g)
          return;

        // When the library changes, its first selected macro is selected and scrolled into view.
        // This happens only if that macro is found in the grid's Macros list (index 0 or more).
        if(g.DataContext is ToolBarFileViewModel vm && vm.SelectedMacros.Count() > 0)
        {
          var first = vm.Macros.IndexOf(vm.SelectedMacros[0]);
          if(first >= 0)
          {
            g.SelectRow(first);
            g.ScrollToRow(first);
          }
        }
      };

      return macrosGridView;
    }

    private GridView CreateMacrosGridView()
    {
      var imageCell = new CustomCell { CreateCell = args =>
      {
        var imageView = new ImageView();
        imageView.BindDataContext(c=>c.Image, (MacroViewModel m)=> m.LightPreviewImage, DualBindingMode.TwoWay);
        return imageView;
      } };
      var textCell = new TextBoxCell { Binding = Binding.Property((MacroViewModel m) => m.Description) };

      // Shared by both grids. Multiple selection is what lets several macros be moved across in
      // one click.
      var grid = new GridView
      {
        ToolTip = Localization.LocalizeString("Macros in the selected library", this, 2584),
        Height = 150,
        ShowHeader = false,
        AllowMultipleSelection = true,
        Columns =
        {
          new GridColumn { DataCell = imageCell,AutoSize = false, Width = Drawing.PreviewImageSize.Width},
          new GridColumn { DataCell = textCell, Editable = false, Expand=true }
        }
      };
      return grid;
    }
  }
}
