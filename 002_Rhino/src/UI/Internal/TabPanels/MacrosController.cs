/*
 * Keeps the MacroControllers of one toolbar file keyed by id and merges them with the file's
 * stored macros. Stored macros are wrapped lazily: both Iterate overloads walk the loaded,
 * non-deleted controllers first and, while _iterateBaseMacroList is set, wrap the stored macros
 * not yet loaded, add them to Collection and pass them on. Edits from view models go through
 * AddNewMacro and ModifyMacro, which mark the collection modified. CopyToRuiMacros turns the
 * result back into a RuiMacroCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  internal class MacrosController : CollectionController<MacroController>
  {
    #region ===ExternalMacroSet===
    /// <summary>
    /// Two-level lookup: file id first, then macro id.
    /// </summary>
    internal class ExternalMacroSet
    {
      Dictionary<Guid, Dictionary<Guid, MacroController>> _macros = new Dictionary<Guid, Dictionary<Guid, MacroController>>();

      public ExternalMacroSet()
      {
      }

      /// <summary>
      /// Returns null when either the file level or the macro level has no entry.
      /// </summary>
      public MacroController FindMacro(Guid fileId, Guid macroId)
      {
        if (_macros.TryGetValue(fileId, out var dict) && null != dict && dict.TryGetValue(macroId, out var macro))
        {
          return macro;
        }
        return null;
      }
    }
    #endregion ===ExternalMacroSet===

    public MacrosController(ToolBarFileController file)
     : base(file)
    { }

    /// <summary>
    /// Copies all none-deleted macros from the macro's to destination
    /// </summary>
    /// <param name="collection">detination</param>
    /// <returns>Number of items in the destination</returns>
    public int CopyToRuiMacros(RuiMacroCollection collection, RuiMacroCollection source)
    {
      // existing receives unchanged macros cloned from stored ones; added receives macros rebuilt
      // from edits.
      var existing = new List<RuiMacro>();
      var added = new List<RuiMacro>();

      Iterate(true, (Guid id, MacroController macro) => {
        if (!macro.IsDeleted)
        {
          var m = macro.ToRuiMacro(collection, out var newItem);
          if (null != m)
          {
            if (newItem)
              added.Add(m);
            else
              existing.Add(m);
          }
        }
      });

      // Walks the source in its own order so that unchanged macros keep their position. Those
      // converted above are added here and taken out of existing, and source macros this
      // controller does not resolve are cloned over.
      source.Iterate((id, m) =>
      {
        var existing1 = existing.FirstOrDefault(x => x.Id == id);
        if (null == existing1)
        {
          if (GetItem(id) == null)
          {
            var macro = m.Clone(collection);
            if (null != macro)
              collection.AddItem(id, macro);
          }
        }
        else
        {
          existing.Remove(existing1);
          collection.AddItem(existing1.Id, existing1);
        }
      });

      // Whatever remains in existing follows the source-ordered macros, and new or rebuilt macros
      // come last.
      foreach (var list in new[] { existing, added })
        foreach (var macro in list)
          collection.AddItem(macro.Id, macro);

      // Deleted ids are removed after everything else, so no earlier step can bring them back.
      foreach (var id in DeletedIds)
      {
        collection.RemoveItem(id);
      }

      return collection.Count;
    }

    #region ===MacroController===

    /// <summary>
    /// Finds the controller through the file controller of the macro's file; returns null for a
    /// null macro or an unknown file.
    /// </summary>
    public static MacroController Macro(RuiMacro ruiMacro)
    {
      if (null == ruiMacro)
        return null;
      var ctrlr = ToolBarFileController.FromFileId(ruiMacro.File?.Id ?? Guid.Empty);
      return ctrlr?.Macros.GetItem(ruiMacro.Id);
    }

    /// <summary>
    /// A blank name starts from the localized "Macro". Names are compared case-insensitively. For
    /// example, if "Zoom" and "Zoom 01" are both taken, the result is "Zoom 02".
    /// </summary>
    public string MakeMacroNameUnique(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
      {
        text = Localization.LocalizeString("Macro", 2067);
      }

      var macroText = text;
      var idx = 1;
      while (IsMacroNameInUse(text, true))
      {
        text = string.Format("{0} {1:d2}", macroText, idx);
        ++idx;
      }
      return text;
    }

    /// <summary>
    /// Stops at the first match, because the callback returns false once found. Stored macros not
    /// yet loaded are included.
    /// </summary>
    bool IsMacroNameInUse(string text, bool ignoreCase)
    {
      var compare = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
      var found = false;
      Iterate(true, (id, m) =>
        {
          found = string.Equals(text, m.TextString, compare);
          return !found;
      });
      return found;
    }

    /// <summary>
    /// The new controller gets its own Id. Sending it back through UpdateId lets later ModifyMacro
    /// calls with the same view model find the controller.
    /// </summary>
    internal MacroController AddNewMacro(MacroViewModel macroViewModel)
    {
      MacroController controller = null;
      if (null != macroViewModel)
      {
        controller = new MacroController(macroViewModel.File.File, macroViewModel.SourceId);
        controller.CopyFrom(macroViewModel);
        Collection.TryAdd(controller.Id, controller);
        Modified = true;
        macroViewModel.UpdateId(controller.Id);
      }

      return controller;
    }

    /// <summary>
    /// Does nothing when the view model's id is not in the collection.
    /// </summary>
    internal void ModifyMacro(MacroViewModel macroViewModel)
    {
      if (Collection.TryGetValue(macroViewModel.Id, out var controller))
      {
        controller.CopyFrom(macroViewModel);
        Modified = true;
      }
    }

    /// <summary>
    /// On the first call that asks for unreferenced macros, stored macros not already loaded are
    /// wrapped, added and passed to func. The flag is cleared before that walk, so later calls find
    /// those macros in Collection instead.
    /// </summary>
    public void Iterate(bool includeUnRefrenced, Action<Guid, MacroController> func)
    {
      foreach (var pair in Collection)
      {
        if (pair.Value.IsDeleted)
          continue;
        func(pair.Key, pair.Value);
      }

      if (includeUnRefrenced && _iterateBaseMacroList)
      {
        if (null != File)
        {
          _iterateBaseMacroList = false;
          File.File.Macros.Iterate((id, macro) =>
          {
            if (!IsDeleted(id))
            {
              var c = new MacroController(macro);
              if (!Collection.ContainsKey(id) && Collection.TryAdd(id, c))
              {
                func(id, c);
              }
            }
          });
        }
      }
    }

    private bool _iterateBaseMacroList = true;

    /// <summary>
    /// Stops as soon as func returns false. A stop during the first loop skips the stored walk and
    /// leaves the flag as it was.
    /// </summary>
    public void Iterate(bool includeUnRefrenced, Func<Guid, MacroController, bool> func)
    {
      var bailed = false;
      foreach (var pair in Collection)
      {
        if (!pair.Value.IsDeleted && !func(pair.Key, pair.Value))
        {
          bailed = true;
          break;
        }
      }

      if (bailed || !(includeUnRefrenced && _iterateBaseMacroList))
        return;

      if (null != File)
      {
        bailed = false;
        File.File.Macros.Iterate((id, macro) =>
        {
          if (!IsDeleted(id))
          {
            var c = new MacroController(macro);
            if (!Collection.ContainsKey(id) && Collection.TryAdd(id, c))
            {
              bailed = !func(id, c);
            }
          }
          return !bailed;
        });

        // If the stored walk was cut short, the flag stays set so the next call wraps the
        // remaining stored macros; ones already added are skipped by ContainsKey.
        _iterateBaseMacroList = !bailed;
      }
    }
    #endregion ===MacroController===

    protected override string Key => "macros";

    protected override string ItemKey => "macro";

    protected override MacroController ReadItem(XmlReader reader)
    {
      return MacroController.ReadItemController(reader, File);
    }

    protected override IRuiSimpleObject GetItemFromRuiFile(RuiFile file, Guid id)
    {
      return File?.File?.Macros.GetItem(id);
    }

    protected override void WriteItem(XmlWriter writer, Guid Id, MacroController item)
    {
      item.WriteItem(writer, File.FileId);
    }

    /// <summary>
    /// Wraps the stored macro and adds it; returns null when there is no file, no such macro, or
    /// the add fails.
    /// </summary>
    protected override MacroController GetItemAdd(Guid id)
    {
      MacroController controller = null;
      var rFile = File?.File;
      if (null != rFile)
      {
        var macro = rFile.Macros.GetItem(id);
        if (null != macro)
        {
          if (!Collection.TryAdd(id, controller = new MacroController(macro)))
            controller = null;
        }
      }
      return controller;
    }

    #region ===cross file reference macros===

    static ExternalMacroSet _xrefMacros = new ExternalMacroSet();
    public static MacroController FindExternalReferencedMacro(Guid fileId, Guid macroId)
    {
      return _xrefMacros.FindMacro(fileId, macroId);
    }
    #endregion ===cross file reference macros===
  }
}
