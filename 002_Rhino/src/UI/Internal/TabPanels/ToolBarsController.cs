using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// The toolbars of one file controller: controllers for the toolbars that were read from the
  /// layout file or touched at runtime, created on demand for the file's other toolbars, plus the
  /// ids of deleted toolbars. Works like MacrosController.
  /// </summary>
  internal class ToolBarsController : CollectionController<ToolBarController>
  {
    public ToolBarsController(ToolBarFileController file)
     : base(file)
    { }

    /// <summary>
    /// The controller for a toolbar of an open RUI file, or null.
    /// </summary>
    public static ToolBarController ToolBar(RuiToolBar ruiToolBar)
    {
      if (null == ruiToolBar)
        return null;
      var ctrlr = ToolBarFileController.FromFileId(ruiToolBar.File?.Id ?? Guid.Empty);
      return ctrlr?.ToolBars.GetItem(ruiToolBar.Id);
    }

    /// <summary>
    /// Visits the toolbars that have a controller and, when includeUnReferenced is set, those that
    /// exist only in the underlying file (their controllers are created on the way). Deleted
    /// toolbars are skipped.
    /// </summary>
    public void IterateToolBars(bool includeUnReferenced, Action<Guid, ToolBarController> func)
    {
      IterateToolBars(includeUnReferenced, (id, tb) =>
      {
        func(id, tb);
        return true;
      });
    }

    public bool IterateToolBars(bool includeUnReferenced, Func<Guid, ToolBarController, bool> func)
    {
      if (includeUnReferenced)
        InitializeIterator();
      foreach (var pair in Collection.ToArray())
      {
        if (pair.Value.IsDeleted)
          continue;
        if (!func(pair.Key, pair.Value))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Wraps every toolbar of the underlying file once, so iterating sees all of them.
    /// </summary>
    protected override void InitializeIterator()
    {
      if (IteratorInitialized)
        return;
      var rFile = File?.File;
      if (null == rFile)
        return;
      IteratorInitialized = true;
      foreach (var toolBar in rFile.ToolBars)
      {
        if (!IsDeleted(toolBar.Id) && !Collection.ContainsKey(toolBar.Id))
          Collection.TryAdd(toolBar.Id, new ToolBarController(toolBar));
      }
    }

    /// <summary>
    /// The toolbars that have a controller already (read from the layout or used at runtime),
    /// without wrapping the rest of the file's toolbars.
    /// </summary>
    public IEnumerable<ToolBarController> ChildToolbars()
    {
      return Collection.Values.Where(tb => !tb.IsDeleted).ToList();
    }

    public bool IsToolBarNameInUse(string name)
    {
      var found = false;
      IterateToolBars(true, (id, tb) =>
      {
        found = string.Equals(name, tb.TextString, StringComparison.OrdinalIgnoreCase);
        return !found;
      });
      return found;
    }

    /// <summary>
    /// Blank names fall back to the localized "Toolbar"; a taken name gets " 01", " 02" ... added.
    /// </summary>
    public string MakeToolBarNameUnique(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
        text = Localization.LocalizeString("Toolbar", typeof(ToolBarController).Assembly, 2084);
      var toolBarText = text;
      var idx = 1;
      while (IsToolBarNameInUse(text))
      {
        text = string.Format("{0} {1:d2}", toolBarText, idx);
        ++idx;
      }
      return text;
    }

    /// <summary>
    /// Makes a toolbar from the dialog's chosen macros and adds it to this file.
    /// </summary>
    internal ToolBarController NewToolBar(NewToolBarDialogViewModel model)
    {
      var macros = model?.Macros.Select(m => m.GetMacro()).Where(m => m != null).ToList();
      return Add(ToolBarController.NewController(model, macros));
    }

    internal ToolBarController NewToolBar(IEnumerable<MacroController> macros)
    {
      return Add(ToolBarController.NewController(null, macros));
    }

    ToolBarController Add(ToolBarController toolBar)
    {
      if (toolBar == null || !TryAdd(toolBar.Id, toolBar))
        return null;
      Modified = true;
      File.Modified = true;
      return toolBar;
    }

    /// <summary>
    /// Removes the toolbar; addToDeletedItemList keeps it from coming back from the RUI file.
    /// </summary>
    public void Delete(ToolBarController toolBar, bool addToDeletedItemList)
    {
      if (toolBar == null)
        return;
      DeleteItem(toolBar.Id, addToDeletedItemList);
      File.Modified = true;
    }

    protected override string Key => "tool_bars";

    protected override string ItemKey => "tool_bar";

    protected override ToolBarController ReadItem(XmlReader reader)
    {
      return ToolBarController.ReadItemController(reader, File);
    }

    protected override IRuiSimpleObject GetItemFromRuiFile(RuiFile file, Guid id)
    {
      return File?.File?.ToolBars.GetItem(id);
    }

    protected override void WriteItem(XmlWriter writer, Guid Id, ToolBarController item)
    {
      item.WriteItem(writer, File.FileId);
    }

    protected override ToolBarController GetItemAdd(Guid id)
    {
      ToolBarController controller = null;
      var toolBar = File?.File?.ToolBars.GetItem(id);
      if (null != toolBar)
      {
        if (!Collection.TryAdd(id, controller = new ToolBarController(toolBar)))
          Collection.TryGetValue(id, out controller);
      }
      return controller;
    }
  }
}
