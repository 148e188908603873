using System;
using System.Linq;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// The open toolbar files as list data for a drop-down (one ToolBarFileViewModel each, sorted by
  /// alias), with the selected file. mustHaveToolBars leaves out files without toolbars.
  /// </summary>
  internal class ToolBarFilesViewModel : ViewModel, IDisposable
  {
    public ToolBarFilesViewModel(bool mustHaveToolBars)
    {
      foreach (var item in ToolBarFileController.GetControllerList(true))
      {
        var file = new ToolBarFileViewModel(item.Item1, item.Item2);
        if (mustHaveToolBars && file.ToolBars.Count < 1)
        {
          file.Dispose();
          continue;
        }
        Files.Add(file);
      }
      _selectedFile = Files.FirstOrDefault(f => f.File.FileId == RuiIo.RuiDefaultRui.Id) ?? Files.FirstOrDefault();
    }

    public DataStoreCollection<ToolBarFileViewModel> Files { get; } = new DataStoreCollection<ToolBarFileViewModel>();

    ToolBarFileViewModel _selectedFile;
    public ToolBarFileViewModel SelectedFile
    {
      get => _selectedFile;
      set
      {
        if (SetProperty(value, ref _selectedFile))
        {
          RaisePropertyChanged(nameof(SelectedId));
          RaisePropertyChanged(nameof(SelectedKey));
        }
      }
    }

    /// <summary>
    /// The selected file's id; setting an id not in the list selects nothing.
    /// </summary>
    public Guid SelectedId
    {
      get => SelectedFile?.File.FileId ?? Guid.Empty;
      set => SelectedFile = Files.FirstOrDefault(f => f.File.FileId == value);
    }

    /// <summary>
    /// The selected file's id as lower case text.
    /// </summary>
    public string SelectedKey
    {
      get => SelectedFile?.File.FileId.ToString().ToLowerInvariant();
      set => SelectedId = Guid.TryParse(value, out var id) ? id : Guid.Empty;
    }

    /// <summary>
    /// Each file lists only its own macros.
    /// </summary>
    public void SetOnlyMacrosInFile()
    {
      foreach (var file in Files)
        file.OnlyMacrosInFile = true;
    }

    public void Dispose()
    {
      foreach (var file in Files)
        file.Dispose();
      Files.Clear();
    }
  }
}
