/*
 * Panel for picking one or more macros from a toolbar library. It holds a library drop-down, a
 * search box and a macro grid. When the user picks a library, its ToolBarFileViewModel becomes the
 * data context of both the search box and the grid. The bindings then show that library's filtered
 * Macros and mirror its SelectedMacroItems. If the panel's own context is a
 * NewToolBarDialogViewModel, the chosen library is also copied into its SelectedFile.
 * MacrosGridView and FilterControl are exposed so that host pages can handle selection and
 * double-click.
 */
using Eto.Forms;
using Rhino.FileIO;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Linq;
using static Rhino.UI.Controls.RhinoLayout;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class NewToolbarButtonListMacrosPanel : Panel
  {
    private ToolBarFilesDropDown _dropDown;

    internal NewToolbarButtonListMacrosPanel(ToolBarFileController file, bool allowMultipleSelection ) 
    {
      // The grid and the filter box are created before CreateFilesDropDown, because the
      // drop-down's selection handler sets the data context of both.
      MacrosGridView = CreateToolBarFileMacrosGridView(allowMultipleSelection);
      FilterControl = CreateMacroFilterStringControl();

      var mainTable = new WizardPageContentNestedTableLayout();
      mainTable.Rows.Add(new StaticAlignedLabel
      {
        Text = allowMultipleSelection ?
          Localization.LocalizeString("Select commands to add", this) :
          Localization.LocalizeString("Select command", this),
        TextAlignment = TextAlignment.Left
      });

      mainTable.Rows.Add(CreateFilesDropDown(file));

      mainTable.Rows.Add(FilterControl);
      mainTable.Rows.Add(new TableRow(new TableCell(MacrosGridView, true))
      {
        ScaleHeight = true
      });

      Content = mainTable;
    }

    internal GridView MacrosGridView { get; }
    internal SearchBox FilterControl { get; }

    private TableLayout CreateFilesDropDown(ToolBarFileController file)
    {
      _dropDown = new ToolBarFilesDropDown(false)
      {
        ToolTip = Localization.LocalizeString("Macro libraries", this)
      };

      _dropDown.SelectedValueChanged += (s, e) =>
      {
        if (s is ToolBarFilesDropDown d)
        {
          // The grid and the filter box share one file view model, so the filter string and the
          // macro list it filters apply to the same library.
          FilterControl.DataContext = MacrosGridView.DataContext = d.ViewModel.SelectedFile;
          d.ViewModel.SelectedFile?.OnSelectedFileChanged();
          if (DataContext is NewToolBarDialogViewModel newToolbarVM)
          {
            newToolbarVM.SelectedFile = d.ViewModel.SelectedFile;
          }
        }
      };

      // With no file controller, the drop-down opens on the default library.
      _dropDown.ViewModel.SelectedId = file?.FileId ?? RuiDefaultRui.Id;

      return LabelTableLayout(Localization.LocalizeString("Library", this), _dropDown, true, SpacingType.Dialog);
    }

    private SearchBox CreateMacroFilterStringControl()
    {
      var control = new SearchBox
      {
        PlaceholderText = Localization.LocalizeString("Type to filter macro list...", this)
      };

      
      // The text reaches MacrosFilterString after a 0.4 second delay, so the list is not filtered
      // again on every keystroke.
      control.BindDataContext(
        Binding.Property<SearchBox, string>(c => c.Text).AfterDelay(0.4),
        Binding.Property<ToolBarFileViewModel, string>(m => m.MacrosFilterString)
      );

      return control;
    }

    private GridView CreateToolBarFileMacrosGridView(bool allowMultipleSelection)
    {
      var gridview = CreateMacrosGridView(allowMultipleSelection);

      gridview.BindDataContext(c => c.DataStore, (ToolBarFileViewModel m) => m.Macros, DualBindingMode.TwoWay);
      gridview.BindDataContext(c => c.SelectedItems, (ToolBarFileViewModel m) => m.SelectedMacroItems, DualBindingMode.TwoWay);

      // When a library becomes the context, the grid selects the first of its SelectedMacros and
      // scrolls it into view. It does nothing if that library has no selected macros or the macro
      // is not in Macros (IndexOf gives -1).
      gridview.DataContextChanged += (s, e) =>
      {
        if (s is GridView view)
        {
          if (!(view.DataContext is ToolBarFileViewModel toolbarFile) || toolbarFile.SelectedMacros.Count() <= 0)
            return;

          int index = toolbarFile.Macros.IndexOf(toolbarFile.SelectedMacros.FirstOrDefault());
          if (index < 0)
            return;
          view.SelectRow(index);
          view.ScrollToRow(index);
        }
      };

      return gridview;
    }
    private GridView CreateMacrosGridView(bool allowMultipleSelection)
    {


      // CustomCell builds an ImageView for each row, bound to that macro's light-theme preview
      // image.
      var imageCell = new CustomCell
      {
        CreateCell = _ =>
        {
          var imageView = new ImageView();
          imageView.BindDataContext(c => c.Image, (MacroViewModel m) => m.LightPreviewImage, DualBindingMode.TwoWay);
          return imageView;
        }
      };

      var macroColumn = new TextBoxCell
      {
        Binding = Binding.Property((MacroViewModel m) => m.Description)
      };

      var macroGridView = new GridView
      {
        ToolTip = Localization.LocalizeString("Macros in the selected library", this), 
        Height=150,
        ShowHeader = false,
        AllowMultipleSelection = allowMultipleSelection,
        Columns =
        {
          new GridColumn { DataCell = imageCell, AutoSize = false, Width = Rhino.UI.Internal.TabPanels.Drawing.PreviewImageSize.Width },
          new GridColumn { DataCell = macroColumn, Editable = false, Expand = true }
        },      
      };

      return macroGridView;
    }
  }
}
