/*
 * Keeps an observable copy of the search paths and reports each successful add or remove through
 * the update callback, passing the full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;

namespace Rhino.UI.CodeEditor
{
  public class FilesSearchPathViewModel : ViewModel
  {
    private ObservableCollection<string> searchPaths;
    private Action<IList<string>> updateSearchPaths;
    private string selectedSearchPath = "";

    public FilesSearchPathViewModel(
      IList<string> searchPaths,
      Action<IList<string>> updateSearchPaths)
    {
      // The incoming list is copied, so changes made here reach the caller only through
      // updateSearchPaths.
      this.searchPaths = new ObservableCollection<string>(searchPaths);
      this.updateSearchPaths = updateSearchPaths;
    }

    public IEnumerable<string> SearchPaths => searchPaths;

    public string SelectedSearchPath
    {
      get => selectedSearchPath;
      set
      {
        selectedSearchPath = value;
        this.RaisePropertyChanged(() => this.HasSelectedUserSearchPath);
      }
    }

    /// <summary>
    /// Paths at positions 0 to 2 never count, so the first three entries cannot enable Remove. A
    /// path missing from the list gives IndexOf -1 and also returns false.
    /// </summary>
    public bool HasSelectedUserSearchPath
    {
      get
      {
        return !string.IsNullOrWhiteSpace(selectedSearchPath)
          && this.searchPaths.IndexOf(selectedSearchPath) > 2;
      }
    }

    public bool AddSearchPath(string searchPath)
    {
      // A duplicate is refused with false, and neither the callback nor a notification is raised.
      if (this.searchPaths.Contains(searchPath))
      {
        return false;
      }
      this.searchPaths.Add(searchPath);
      updateSearchPaths?.Invoke(searchPaths);
      this.RaisePropertyChanged(() => this.SearchPaths);
      return true;
    }

    public bool DeleteSelectedSearchPath()
    {
      var removed = this.searchPaths.Remove(this.SelectedSearchPath);
      if (removed)
      {
        this.updateSearchPaths?.Invoke(this.searchPaths);
        this.RaisePropertyChanged(() => this.SearchPaths);
        // The selection is cleared after removal, so Remove turns off until another path is
        // picked.
        this.selectedSearchPath = "";
        this.RaisePropertyChanged(() => this.HasSelectedUserSearchPath);
      }
      return removed;
    }
  }
}
