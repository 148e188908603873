/*
 * Builds a picker panel from a library drop-down, a delayed filter box and a grid of macro
 * previews with descriptions. Choosing a library makes that file's view model the data context of
 * both the grid and the filter box. Their bindings then feed the file's Macros list and filter
 * string into the controls. The grid and filter box are created before the drop-down so its change
 * handler can reach them. The chosen file also goes to a NewToolBarDialogViewModel when the
 * panel's own data context is one.
 */
using Rhino.UI.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.RuiIo;
using static Rhino.UI.Internal.TabPanels.Drawing;
using Binding = Eto.Forms.Binding;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class ListMacrosPanel : Panel
  {
    ToolBarFilesDropDown _dropDown;

    public ListMacrosPanel(ToolBarFileController file, bool allowMultipleSelection)
    {
      MacrosGridView = CreateToolBarFileMacrosGridView(allowMultipleSelection);
      FilterControl = CreateMacroFilterStringControl();

      var tableLayout = new WizardPageContentNestedTableLayout();

      tableLayout.Rows.Add(new StaticAlignedLabel
      {
        Text = allowMultipleSelection
          ? Localization.LocalizeString("Select commands to add", this, 2622)
          : Localization.LocalizeString("Select command", this, 2623),
        TextAlignment = TextAlignment.Left
      });

      tableLayout.Rows.Add(CreateFilesDropDown(file));
      tableLayout.Rows.Add(FilterControl);
      tableLayout.Rows.Add(new TableRow(new TableCell(MacrosGridView, true)) { ScaleHeight = true });

      Content = tableLayout;
    }

    
    public GridView MacrosGridView { get; }

    public SearchBox FilterControl { get; }

    TableLayout CreateFilesDropDown(ToolBarFileController file)
    {
      _dropDown = new ToolBarFilesDropDown(false)
      {
        ToolTip = Localization.LocalizeString("Macro libraries", this, 2624)
      };
      // Subscribed before SelectedId is set below, so the handler can react if that assignment
      // changes the selection.
      _dropDown.SelectedValueChanged += (s, e) =>
      {
        if (s is ToolBarFilesDropDown dropDown)
        {
          var filterBox = FilterControl;
          var gridView = MacrosGridView;
          var fileModel = dropDown.ViewModel.SelectedFile;

          gridView.DataContext = fileModel;
          filterBox.DataContext = fileModel;

          dropDown.ViewModel.SelectedFile?.OnSelectedFileChanged();

          // The choice is passed up only when the panel sits under a NewToolBarDialogViewModel;
          // any other data context is left alone.
          if (DataContext is NewToolBarDialogViewModel m)
            m.SelectedFile = dropDown.ViewModel.SelectedFile;
        }
      };
      // A null file opens on the default library's Id.
      _dropDown.ViewModel.SelectedId = file?.FileId ?? RuiDefaultRui.Id;
      return RhinoLayout.LabelTableLayout(Localization.LocalizeString("Library", this, 2625), _dropDown);
    }

    SearchBox CreateMacroFilterStringControl()
    {
      var searchBox = new SearchBox
      {
        PlaceholderText = Localization.LocalizeString("Type to filter macro list...", this, 2626)
      };
      // Typed text reaches MacrosFilterString only after a 0.4 second pause, so the list is not
      // refiltered on every keystroke.
      searchBox.BindDataContext(
        Binding.Property((SearchBox c) => c.Text).AfterDelay(0.4),
        Binding.Property<ToolBarFileViewModel, string>(m => m.MacrosFilterString));
      return searchBox;
    }

    GridView CreateToolBarFileMacrosGridView(bool allowMultipleSelection)
    {
      var gridView = CreateMacrosGridView(allowMultipleSelection);

      // DataStore follows Macros and SelectedItems follows SelectedMacroItems, so both update
      // whenever the grid's data context switches to another file model.
      gridView.BindDataContext<GridView, ToolBarFileViewModel, IEnumerable<object>>(
        c => c.DataStore,
        m => m.Macros);

      gridView.BindDataContext<GridView, ToolBarFileViewModel, IEnumerable<object>>(
        c => c.SelectedItems,
        m => m.SelectedMacroItems);

      gridView.DataContextChanged += (s, e) =>
      {
        if (s is GridView gridView &&
            gridView.DataContext is ToolBarFileViewModel fileModel)
        {
          // Restores the view on a file switch. The first selected macro is looked up in Macros
          // and, if found, is selected and scrolled into view; an index of -1 leaves the grid as
          // it is.
          if (fileModel.SelectedMacros.Count() > 0)
          {
            int index = fileModel.Macros.IndexOf(fileModel.SelectedMacros[0]);
            if (index >= 0)
            {
              gridView.SelectRow(index);
              gridView.ScrollToRow(index); 
            }
          }
        }
      };

      return gridView;
    }

    GridView CreateMacrosGridView(bool allowMultipleSelection)
    {
      var gridView = new GridView
      {
        ToolTip = Localization.LocalizeString("Macros in the selected library", this, 2627),
        Height = 150,
        ShowHeader = false,
        AllowMultipleSelection = allowMultipleSelection,
        Columns =
        {
          new GridColumn
          {
            // Each row's image view binds to its MacroViewModel's LightPreviewImage, and the
            // column is fixed to the preview width rather than auto-sized.
            DataCell = new CustomCell
            {
              CreateCell = args =>
              {
                var image = new Eto.Forms.ImageView();
                image.BindDataContext(
                  c => c.Image,
                  (MacroViewModel m) => m.LightPreviewImage);
                return image;
              }
            },
            AutoSize = false,
            Width = PreviewImageSize.Width
          },
          new GridColumn
          {
            DataCell = new TextBoxCell
            {
              Binding = Binding.Property((MacroViewModel m) => m.Description)
            },
            Editable = false,
            Expand = true
          }
        }
      };

      return gridView;
    }

  }
}
