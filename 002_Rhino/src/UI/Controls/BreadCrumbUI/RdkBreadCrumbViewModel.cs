using System.Collections.ObjectModel;
using System.ComponentModel;
using Rhino.Render;
using Rhino.UI.Controls.DataSource;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.BreadCrumbUI
{
  /// <summary>
  /// View model of the bread crumb: the first selected content followed by its ancestors, read from
  /// the controller's content selection, which SelectContents replaces.
  /// </summary>
  class RdkBreadCrumbViewModel : GenericController, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection<InternalThumbData> Collection { get; private set; } = new ObservableCollection<InternalThumbData>();

    public int NmbOfSelected { get; private set; }

    RenderContentCollection SelectionReader => GetData(ProviderIds.ContentSelection, false, false) as RenderContentCollection;
    RenderContentCollection SelectionWriter => GetData(ProviderIds.ContentSelection, true, true) as RenderContentCollection;

    /// <summary>
    /// Replaces the content selection with the given contents and commits it.
    /// </summary>
    public void SelectContents(RenderContentCollection collection)
    {
      var selection = SelectionWriter;
      if (selection == null)
        return;
      selection.Clear();
      selection.Add(collection);
      Commit(ProviderIds.ContentSelection);
      DisplayData();
    }

    /// <summary>
    /// Rebuilds Collection as the first selected content (with its 16 pixel icon) followed by its
    /// ancestors up to the top level; it is empty when nothing is selected.
    /// </summary>
    public void DisplayData()
    {
      var selection = SelectionReader;
      NmbOfSelected = selection?.Count() ?? 0;
      var collection = new ObservableCollection<InternalThumbData>();
      if (NmbOfSelected > 0)
      {
        InternalThumbData child = null;
        for (RenderContent content = selection.ContentAt(0); content != null; content = content.Parent)
        {
          content.Icon(new System.Drawing.Size(16, 16), out var icon);
          var data = new InternalThumbData { Id = content.Id, Name = content.Name, Content = content, Image = icon };
          if (child != null)
          {
            child.Parent = data;
            data.Children = new System.Collections.Generic.List<InternalThumbData> { child };
          }
          collection.Add(data);
          child = data;
        }
      }
      Collection = collection;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Collection)));
    }
  }
}
