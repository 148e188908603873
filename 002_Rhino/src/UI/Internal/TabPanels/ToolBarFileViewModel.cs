using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// One toolbar file in the editors: its macros (filtered by MacrosFilterString, optionally led by
  /// a "new macro" entry) and toolbars as list data, the selections in both lists, and the macro
  /// edits (add, duplicate, delete, unique names) that go through the file controller.
  /// </summary>
  internal class ToolBarFileViewModel : ViewModel, IDisposable
  {
    public ToolBarFileViewModel(string text, ToolBarFileController file)
    {
      Text = text;
      File = file;
      Reload();
    }

    public string Text { get; }

    public ToolBarFileController File { get; }

    public override string ToString() => Text;

    public void Dispose()
    {
      foreach (var toolBar in ToolBars)
        toolBar.Dispose();
      ToolBars.Clear();
      Macros.Clear();
    }

    #region macros

    public DataStoreCollection<MacroViewModel> Macros { get; } = new DataStoreCollection<MacroViewModel>();

    bool _addNewMacroOption;
    /// <summary>
    /// When set, Macros starts with a "new macro" entry.
    /// </summary>
    public bool AddNewMacroOption
    {
      get => _addNewMacroOption;
      set
      {
        if (SetProperty(value, ref _addNewMacroOption))
          ReloadMacros();
      }
    }

    bool _onlyMacrosInFile;
    /// <summary>
    /// When set, Macros lists only the macros that live in this file.
    /// </summary>
    public bool OnlyMacrosInFile
    {
      get => _onlyMacrosInFile;
      set
      {
        if (SetProperty(value, ref _onlyMacrosInFile))
          ReloadMacros();
      }
    }

    string _macrosFilterString;
    /// <summary>
    /// Only macros whose text contains this (case ignored) are listed; blank lists all.
    /// </summary>
    public string MacrosFilterString
    {
      get => _macrosFilterString;
      set
      {
        if (SetProperty(value, ref _macrosFilterString))
          ReloadMacros();
      }
    }

    readonly List<MacroViewModel> _selectedMacros = new List<MacroViewModel>();

    public List<MacroViewModel> SelectedMacros => _selectedMacros;

    public IEnumerable<object> SelectedMacroItems
    {
      get => _selectedMacros;
      set
      {
        _selectedMacros.Clear();
        if (value != null)
          _selectedMacros.AddRange(value.OfType<MacroViewModel>());
        RaisePropertyChanged(nameof(SelectedMacroItems));
        RaisePropertyChanged(nameof(IsMacroSelected));
        RaisePropertyChanged(nameof(IsOneMacroSelected));
      }
    }

    public bool IsMacroSelected => _selectedMacros.Count > 0;

    public bool IsOneMacroSelected => _selectedMacros.Count == 1;

    void ReloadMacros()
    {
      Macros.Clear();
      if (AddNewMacroOption)
        Macros.Add(new EmptyNewMacroViewModel(this));
      if (File == null)
        return;
      var filter = MacrosFilterString?.Trim();
      var list = new List<MacroViewModel>();
      File.Macros.Iterate(true, (Guid id, MacroController macro) =>
      {
        if (OnlyMacrosInFile && macro.FileId != File.FileId)
          return;
        if (!string.IsNullOrEmpty(filter) && (macro.TextString ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0)
          return;
        list.Add(new MacroViewModel(this, macro, false));
      });
      Macros.AddRange(list.OrderBy(m => m.Text, StringComparer.CurrentCultureIgnoreCase));
      SelectedMacroItems = _selectedMacros.Where(s => Macros.Any(m => m.Id == s.Id)).Select(s => Macros.First(m => m.Id == s.Id)).ToList();
    }

    public string MakeMacroNameUnique(string text, bool ignoreCase)
    {
      return File?.Macros.MakeMacroNameUnique(text) ?? text;
    }

    /// <summary>
    /// True when another macro of the file has the macro's text.
    /// </summary>
    public bool MacroNameInUse(MacroViewModel macro)
    {
      if (macro == null || File == null)
        return false;
      var found = false;
      File.Macros.Iterate(true, (Guid id, MacroController m) =>
      {
        found = id != macro.Id && id != macro.SourceId && string.Equals(m.TextString, macro.Text, StringComparison.OrdinalIgnoreCase);
        return !found;
      });
      return found;
    }

    /// <summary>
    /// Adds the macro to the file and selects it in the list.
    /// </summary>
    public bool AddNewMacro(MacroViewModel macro)
    {
      var controller = File?.Macros.AddNewMacro(macro);
      if (controller == null)
        return false;
      File.Modified = true;
      ReloadMacros();
      SelectedMacroItems = Macros.Where(m => m.Id == controller.Id).ToList();
      return true;
    }

    readonly List<MacroViewModel> _modifiedMacros = new List<MacroViewModel>();

    /// <summary>
    /// Queues an edited macro; ApplyMacroChanges writes the queue to the file.
    /// </summary>
    public void AddMacroToModifiedList(MacroViewModel macro)
    {
      if (macro != null && !_modifiedMacros.Contains(macro))
        _modifiedMacros.Add(macro);
    }

    public void ApplyMacroChanges()
    {
      if (File == null || _modifiedMacros.Count < 1)
        return;
      foreach (var macro in _modifiedMacros)
        File.Macros.ModifyMacro(macro);
      _modifiedMacros.Clear();
      File.Modified = true;
    }

    public void DuplicateSelectedMacro()
    {
      if (_selectedMacros.Count == 1)
        AddNewMacro(_selectedMacros[0].Duplicate());
    }

    /// <summary>
    /// Deletes the selected macros from the file; the file no longer brings them back.
    /// </summary>
    public void DeleteSelectedItems()
    {
      if (File == null || _selectedMacros.Count < 1)
        return;
      foreach (var macro in _selectedMacros.ToList())
        File.Macros.DeleteItem(macro.Id, true);
      File.Modified = true;
      _selectedMacros.Clear();
      ReloadMacros();
    }

    #endregion

    #region toolbars

    public DataStoreCollection<ToolBarViewModel> ToolBars { get; } = new DataStoreCollection<ToolBarViewModel>();

    ToolBarViewModel _selectedToolBar;
    public ToolBarViewModel SelectedToolBar
    {
      get => _selectedToolBar;
      set
      {
        if (SetProperty(value, ref _selectedToolBar))
          RaisePropertyChanged(nameof(IsToolBarSelected));
      }
    }

    public bool IsToolBarSelected => SelectedToolBar != null;

    void ReloadToolBars()
    {
      foreach (var toolBar in ToolBars)
        toolBar.Dispose();
      ToolBars.Clear();
      if (File == null)
        return;
      var list = new List<ToolBarViewModel>();
      File.ToolBars.IterateToolBars(true, (Guid id, ToolBarController toolBar) =>
      {
        if (toolBar.IsSupportedOnThisPlatform)
          list.Add(new ToolBarViewModel(toolBar));
      });
      ToolBars.AddRange(list.OrderBy(t => t.Text, StringComparer.CurrentCultureIgnoreCase));
      SelectedToolBar = ToolBars.FirstOrDefault(t => t.ToolBar == SelectedToolBar?.ToolBar);
    }

    #endregion

    void Reload()
    {
      ReloadMacros();
      ReloadToolBars();
    }

    /// <summary>
    /// The file became the selected one: its lists are read again.
    /// </summary>
    public void OnSelectedFileChanged()
    {
      Reload();
    }
  }
}
