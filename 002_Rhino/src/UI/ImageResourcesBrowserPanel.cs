/*
 * Shows the icon resources listed in ImageResources.ImageIdMap in a two-column grid of icon and
 * name, with a search box above it that filters by name. The panel creates one ImageViewModel as
 * its DataContext, and both controls bind to it. Typing updates FilterString, which refreshes the
 * filtered list the grid displays. Entries are built on the first read of List, and each entry
 * loads its icon only when Image is first read. Disposing the grid disposes the view model, which
 * disposes the entries in List.Source and clears the list.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.UI.Controls;

namespace Rhino.UI
{
  class ImageResourcesBrowserPanel : Panel
  {
    public ImageResourcesBrowserPanel()
    {
      var vm = new ImageViewModel();
      DataContext = vm;

      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);

      layout.Rows.Add(new TableRow(new TableCell(CreateFilterStringControl(), true)));
      // GridView is assigned inside the row so the property and the cell share one instance, and
      // ScaleHeight lets the grid take the remaining height.
      layout.Rows.Add(new TableRow(new TableCell(GridView = new ImageGridView(vm), true)) { ScaleHeight = true });

      Content = layout;
    }

    private Control CreateFilterStringControl()
    {
      var searchBox = new SearchBox
      {
        PlaceholderText = Localization.LocalizeString("Type to filter the list...", this, 1246),
      };

      // The text pushes to FilterString only after a 0.4 second pause, so the list is not
      // refreshed on every keystroke.
      searchBox.BindDataContext(Binding.Property((SearchBox tb) => tb.Text).AfterDelay(0.4, true), Binding.Property((ImageViewModel m) => m.FilterString), DualBindingMode.TwoWay);
      return searchBox;
    }

    public ImageGridView GridView { get; }   

    public class ImageGridView : GridView
    {
      public ImageViewModel ViewModel { get; }

      public ImageGridView(ImageViewModel viewModel)
      {
        ViewModel = viewModel;

        var imageCell = new CustomCell
        {
          CreateCell = args =>
          {
            var imageView = new ImageView();
            imageView.BindDataContext(c => c.Image, (ListEntry m) => m.Image, mode: DualBindingMode.TwoWay);
            return imageView;
          },
        };

        // The column width matches the 24x24 icons, with extra room on Mac.
        Columns.Add(new GridColumn { DataCell = imageCell, AutoSize = false, Width = Platform.IsMac ? 32 : 24 });

        var textCell = new TextBoxCell { Binding = Binding.Property((ListEntry m) => m.Text) };
        Columns.Add(new GridColumn { DataCell = textCell, Expand = true, });

        ShowHeader = false;
        this.BindDataContext(c => c.DataStore, (ImageViewModel m) => m.List, mode: DualBindingMode.TwoWay);
        SelectedItemBinding.BindDataContext((ImageViewModel m) => m.Selected, DualBindingMode.TwoWay);
      }

      protected override void Dispose(bool disposing)
      {
        base.Dispose(disposing);
        // The view model is disposed here so the cached entry images are released along with the
        // grid.
        ViewModel.Dispose();
      }
    }

    public class ListEntry : IDisposable
    {
      private string _text;
      private string _text2;
      private Image _image;


      public ListEntry(Guid id, string text, string text2)
      {
        Id = id;
        _text = text;
        _text2 = text2;
      }

      public void Dispose()
      {
        _image?.Dispose();
        _image = null;
      }

      public Guid Id { get; }

      /// <summary>
      /// Underscores display as spaces: "Zoom_Extents" shows as "Zoom Extents", while Image still
      /// loads the raw "Zoom_Extents" resource name.
      /// </summary>
      public string Text { get => _text?.Replace('_', ' ') ?? ""; }

      public string DarkText { get => _text2?.Replace('_', ' ') ?? ""; }

      public Image Image
      {
        get
        {          
          // The icon is cached after the first read, and Dispose clears it, so a later read would
          // create it again.
          if (_image is null) { _image = ImageResources.CreateEtoIcon($@"Rhino.UI.Resources.svg.{_text}", GetType().Assembly, 24, 24, false); }
          return _image;
        }
      }
    }

    public class ImageViewModel : ViewModel, IDisposable
    {
      private FilterdList _list;
      private ListEntry _selected;

      /// <summary>
      /// Because this is static, every ImageViewModel shares it, so a new panel opens with the last
      /// filter applied.
      /// </summary>
      private static string _filterString;

      public ImageViewModel()
      {
        // Reading List here builds and filters it, so the first visible entry becomes the
        // selection.
        if(List.Count > 0)
        {
          Selected = List[0];
        }
      }

      public void Dispose()
      {
        foreach (var item in List.Source)
          item.Dispose();

        List.Clear();
      }

      public FilterdList List
      {
        get
        {
          if (_list is null)
          {
            var queryableIcons = new List<ListEntry>();
            foreach (var icon in ImageResources.ImageIdMap)
            {
              queryableIcons.Add(new ListEntry(icon.Key, icon.Value.Item1, icon.Value.Item2));
            }

            // Filter is set before Refresh so the list is filtered from the first display. An
            // empty FilterString matches every entry with text, because IndexOf of "" returns 0.
            _list = new FilterdList(queryableIcons.OrderBy(o => o.Text)) { Filter = Filter };
            _list.Refresh();
          }
          return _list;
        }
      }

      private bool Filter(ListEntry val)
      {
        // Entries whose displayed name is empty never appear.
        if (string.IsNullOrEmpty(val.Text))
          return false;

        return val.Text.IndexOf(FilterString, StringComparison.OrdinalIgnoreCase) >= 0;
      }

      public ListEntry Selected
      {
        get => _selected;
        set => SetProperty(value, ref _selected);
      }

      public string FilterString
      {
        get => _filterString ?? string.Empty;
        set
        {
          // The list is refreshed only when SetProperty reports a change.
          if (SetProperty(value, ref _filterString))
            List.Refresh();
        }
      }

      public class FilterdList : FilterCollection<ListEntry>
      {
        public FilterdList(IEnumerable<ListEntry> collection) : base(collection)
        {
        }

        /// <summary>
        /// Dispose reaches the entries through this Source property.
        /// </summary>
        public new IList<ListEntry> Source => base.Items;
      }
    }
  }
}
