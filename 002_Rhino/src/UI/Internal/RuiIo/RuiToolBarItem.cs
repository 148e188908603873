/*
 * Describes one toolbar button that refers by id to left and right macros, a linked toolbar and a
 * bitmap. Macros and the linked toolbar are resolved on demand from this toolbar's file or from
 * another open file. The button and menu text come from the item's own text or, failing that, from
 * its macros.
 */
using System;
using Newtonsoft.Json;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.RuiIo
{
  class RuiToolBarItem : RuiObject, IRuiObject, IRuiSimpleObject
  {

    public Guid LeftMacroFileId { get; set; } = Guid.Empty;
    public Guid LeftMacroId { get; set; } = Guid.Empty;

    public Guid RightMacroId { get; set; } = Guid.Empty;
    public Guid RightMacroFileId { get; set; } = Guid.Empty;

    public Guid LeftLibMacroId { get; set; } = Guid.Empty;
    public Guid RightLibMacroId { get; set; } = Guid.Empty;

    public Guid LinkedToolBarId { get; set; } = Guid.Empty;
    public Guid LinkedToolBarFileId { get; set; } = Guid.Empty;

    public Guid BitmapId { get; set; } = Guid.Empty;

    public bool DisplayModeFromParent { get; set; } = true;

    public ToolbarItemLinkStyle ItemLinkStyle { get; set; } = ToolbarItemLinkStyle.Unlinked;

    public bool Enabled { get; set; } = true;

    #region constructors
    internal RuiToolBarItem(RuiToolBar toolBar) { ToolBar = toolBar; }
    internal RuiToolBarItem(RuiToolBar toolBar, Guid id) { ToolBar = toolBar; Id = id; }
    /// <summary>
    /// Takes the source's Id unless a non-empty id is given. The copy is attached to the given
    /// toolbar, not to the source's toolbar.
    /// </summary>
    internal RuiToolBarItem(RuiToolBar toolBar, RuiToolBarItem copyFrom, Guid id)
    {
      ToolBar = toolBar;
      Id = copyFrom.Id;
      if (!id.IsEmpty())
        Id = id;
      Text.CopyFrom(copyFrom.Text);
      BitmapId = copyFrom.BitmapId;
      LeftMacroId = copyFrom.LeftMacroId;
      LeftMacroFileId = copyFrom.LeftMacroFileId;
      RightMacroId = copyFrom.RightMacroId;
      RightMacroFileId = copyFrom.RightMacroFileId;
      LeftLibMacroId = copyFrom.LeftLibMacroId;
      RightLibMacroId = copyFrom.RightLibMacroId;
      LinkedToolBarId = copyFrom.LinkedToolBarId;
      LinkedToolBarFileId = copyFrom.LinkedToolBarFileId;
      ButtonType = copyFrom.ButtonType;
      // A null ButtonText stays null; otherwise the copy gets its own copy of the source's text.
      if (copyFrom.ButtonText == null)
        ButtonText = null;
      else
        ButtonText = copyFrom.ButtonText.Copy();
      DisplayStyle = copyFrom.DisplayStyle;
      DisplayModeFromParent = copyFrom.DisplayModeFromParent;
      ItemLinkStyle = copyFrom.ItemLinkStyle;
    }

    #endregion

    public RuiMacro LeftMacro => GetMacro(LeftMacroFileId, LeftMacroId);

    public RuiMacro RightMacro => GetMacro(RightMacroFileId, RightMacroId);

    /// <summary>
    /// Starts from the owning toolbar's file and switches to the open file with the given fileId
    /// only when that file is found. An empty macroId always gives null. For example, an unknown
    /// fileId with a valid macroId still finds the macro in the toolbar's own file.
    /// </summary>
    public RuiMacro GetMacro(Guid fileId, Guid macroId)
    {
      RuiMacro macro = null;
      var haveMacroFile = ToolBar?.File;
      if (fileId != Guid.Empty)
      {
        var tmp = RuiFile.GetOpenFile(fileId);
        if (tmp != null)
          haveMacroFile = tmp;
      }
      if (macroId != Guid.Empty)
      {
        macro = haveMacroFile?.Macros?.GetItem(macroId);
      }
      return macro;
    }

    /// <summary>
    /// Null unless LinkedToolBarId is set. The default file here is the left macro's file, not the
    /// toolbar's file, so without a left macro and without an open file matching
    /// LinkedToolBarFileId the result is null.
    /// </summary>
    public RuiToolBar LinkedToolBar
    {
      get
      {
        RuiToolBar linkedToolBar = null;
        if (LinkedToolBarId != Guid.Empty)
        {
          var haveToolBarFile = LeftMacro?.File;
          if (LinkedToolBarFileId != Guid.Empty)
          {
            var tmp = RuiFile.GetOpenFile(LinkedToolBarFileId);
            if (tmp != null) haveToolBarFile = tmp;
          }
          linkedToolBar  = haveToolBarFile?.ToolBars.GetItem(LinkedToolBarId);  
        }
        return linkedToolBar;
      }
    }

    public string MenuTextString
    {
      get
      {
        var leftMacro = LeftMacro;
        var rightMacro = RightMacro;
        // The right macro is used only when there is no left macro, even if the left macro has no
        // menu text.
        var macro = leftMacro != null ? leftMacro : rightMacro;
        if (macro == null)
          return null;
        return macro.MenuTextString;
      }
    }

    public string ButtonTextString
    {
      get
      {
        // Checks in this order: the item's own button text, the left macro's button text, the left
        // macro's text, then the same two for the right macro.
        return NonEmpty(ButtonText?.Text, LeftMacro?.ButtonText?.Text, LeftMacro?.Text?.Text, RightMacro?.ButtonText?.Text, RightMacro?.Text?.Text);
      }
    }

    /// <summary>
    /// Returns the first candidate that is neither null nor empty, or an empty string, never null.
    /// </summary>
    static string NonEmpty(params string[] candidates)
    {
      foreach (var c in candidates)
      {
        if (!string.IsNullOrEmpty(c))
          return c;
      }
      return string.Empty;
    }

    public RuiToolBar ToolBar { get; }
    public RuiFile File => ToolBar?.File;

    public ToolbarItemButtonType ButtonType { get; set; }
    public bool IsSeparator => ButtonType == ToolbarItemButtonType.Separator;

    public RuiText ButtonText { get; set; }

    public ItemDisplayStyle DisplayStyle { get; set; }

  }
}
