/*
 * Holds the menu editor's state for one toolbar file: the ordered top-level EditMenuItems, the
 * selected one and the gap span reported by the bar control. LoadFile rebuilds the list from
 * Rhino's main menus, first applying pending changes of a previously loaded different file and
 * keeping the selection when its MenuCreation reappears. ApplyChanges rebuilds the file's menus
 * only when IsModified is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  class MenuEditorViewModel : ViewModel
  {
    EditMenuItem _selectedItem;

    public ObservableCollection<EditMenuItem> EditMenuItems { get; } = new ObservableCollection<EditMenuItem>();

    public MenuCreation RhinoMenus { get; }

    public MenuEditorViewModel()
    {
      // Main menus are read once here; LoadFile yields an empty list when they have no entries.
      global::Rhino.UI.Internal.TabPanels.RhinoMenus.GetRhinoMainMenus(out var mainMenus);
      this.RhinoMenus = mainMenus;
    }

    public void LoadFile(ToolBarFileController file)
    {
      // A null file falls back to the default RUI file.
      if (file == null)
        file = ToolBarFileController.FromFileId(RuiIo.RuiDefaultRui.Id);

      if (File != null && File != file)
      {
        ApplyChanges();
      }
      File = file;

      // The selected entry's creation is captured first, because clearing disposes the current
      // items.
      var selectedMenuCreation = SelectedItem?.Creation;
      ClearEditMenuItems();

      // A null RhinoMenus maps to -1, so it returns like an empty one.
      if ((RhinoMenus?.MenuItems.Count ?? -1) < 1)
        return;

      if (File == null)
        return;

      var fileId = file.FileId;
      var editableFile = File.File;
      EditMenuItem newItem = null;

      var dic = new Dictionary<System.Guid, RuiMenu>();
      foreach (var mc in RhinoMenus.MenuItems)
      {
        if (!EditMenuItem.IncludeInBrowser(mc, fileId))
          continue;

        if (mc.IdFile == fileId)
        {
          var menu = editableFile.Menus.GetItem(mc.IdMenu);
          if (menu != null)
            dic.Add(menu.Id, menu);
        }

        var item = new EditMenuItem(null, this, fileId, mc, false);
        if (selectedMenuCreation != null && ReferenceEquals(mc, selectedMenuCreation))
          newItem = item;

        EditMenuItems.Add(item);
      }

      // With more than three entries the add placeholder goes before the last two: six entries put
      // it at index 4, making it fifth of seven.
      if (EditMenuItems.Count > 3)
        EditMenuItems.Insert(EditMenuItems.Count - 2, new ClickHereToEditMenuItem(null, this));

      SelectedItem = newItem ?? EditMenuItems.FirstOrDefault();
      IsModified = false;
    }

    public bool ApplyChanges()
    {
      if (File == null || !IsModified)
        return true;

      // Failures are reported, not rethrown, so the method returns true in every case.
      try
      {
        File.Menus?.RebuildMenus();
        File.ExtendMenus?.RebuildMenus();
      }
      catch (System.Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
      return true;
    }

    private void ClearEditMenuItems()
    {
      foreach (var item in EditMenuItems)
      {
        item.Dispose();
      }

      EditMenuItems.Clear();
    }

    public EditMenuItem SelectedItem
    {
      get => _selectedItem;
      set
      {
        var oldItem = _selectedItem;
        // SelectionChanged reaches both the old and new item only when the value actually changed.
        if (SetProperty(value, ref _selectedItem))
        {
          oldItem?.SelectionChanged();
          _selectedItem?.SelectionChanged();
        }
      }
    }


    public void SetGap(float start, float end)
    {
      // Change notifications are raised only when either end moves.
      if (_startGap != start || _endGap != end)
      {
        _startGap = start;
        _endGap = end;
        RaisePropertyChanged(nameof(StartGap));
        RaisePropertyChanged(nameof(EndGap));
      }
    }

    float _startGap;
    float _endGap;

    public float StartGap => _startGap;
    public float EndGap => _endGap;

    public bool IsModified { get; set; }
    public ToolBarFileController File { get; private set; }
  }
}
