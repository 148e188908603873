using System.Collections.ObjectModel;
using System.ComponentModel;
using Rhino.Render;
using Rhino.UI.Controls.DataSource;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.BreadCrumbUI
{
  /// <summary>
  /// View model of the bread crumb: the path from the top-level content down to the first selected
  /// content, read from the controller's content selection, which SelectContents replaces.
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
    /// Rebuilds Collection as the chain of contents from the top level down to the first selected
    /// content; it is empty when nothing is selected.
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
          var data = new InternalThumbData { Id = content.Id, Name = content.Name, Content = content };
          if (child != null)
          {
            child.Parent = data;
            data.Children = new System.Collections.Generic.List<InternalThumbData> { child };
          }
          collection.Insert(0, data);
          child = data;
        }
      }
      Collection = collection;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Collection)));
    }
  }
}
