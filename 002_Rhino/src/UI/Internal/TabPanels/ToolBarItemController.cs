using System;
using System.Collections.Generic;
using System.Xml;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI;

namespace Rhino.UI.Internal.TabPanels
{
  internal class ToolBarItemController : ToolBarObjectWithText
  {
    private bool _selectedForEditing;
    private RuiIo.ToolbarItemButtonType _buttonType;
    private RuiIo.RuiText _buttonText;
    private RuiIo.ItemDisplayStyle _displayStyle;

    /// <summary>
    /// Filled while reading items whose source file differs from their own file; emptied by
    /// MakeCopiedElementsTrueCopies.
    /// </summary>
    private static List<ToolBarItemController>? _itemsToTurnIntoIndependentCopies;
    internal TabPanelControllerSource Source { get; private set; }
    protected ToolBarItemController(ToolBarController toolBarController)
    {
      ToolBar = toolBarController;
    }

    internal ToolBarItemController(NewToolbarButtonViewModel newItem)
    {
      ToolBar = newItem.ToolBar;
      CopyFrom(newItem);
    }
    internal ToolBarItemController(ToolBarController toolBarController, RuiIo.RuiToolBarItem toolBarItem)
    {
      ToolBar = toolBarController;
      SourceFileId = toolBarItem.File.Id;
      SourceId = toolBarItem.Id;
      _sourceToolBarId = toolBarItem.ToolBar.Id;
      CopyFrom(toolBarItem);
    }

    internal ToolBarItemController(ToolBarController toolBarController, ToolBarItemController source)
    {
      if (toolBarController is null)
        throw new ArgumentNullException(nameof(toolBarController));
      // ToolBar is set after copying so this item belongs to the new toolbar, and Modified makes
      // sure it gets written.
      CopyFrom(source);
      ToolBar = toolBarController;
      Modified = true;
    }

    internal ToolBarItemController(ToolBarController toolBarController, MacroController macro)
    {
      if (toolBarController is null)
        throw new ArgumentNullException(nameof(toolBarController));
      if (macro is null)
        throw new ArgumentNullException(nameof(macro));

      ToolBar = toolBarController;

      SourceFileId = toolBarController.FileId;
      SourceId = Guid.Empty;
      // A new item from a macro has no source item, so SourceId is empty and the id is new in this
      // file.
      CreateNewId(toolBarController.FileId);
      CopyFrom(macro);
      Modified = true;
    }

    protected override void OnModified()
    {
      base.OnModified();
      ToolBar?.SetModified();
    }

    DateTime _mruUsedTime = DateTime.MinValue;
    /// <summary>
    /// Only used by MRU controller, to store the time when a command was added to the MRU list
    /// </summary>
    public DateTime MruUsedTime
    {
      get => _mruUsedTime;
      set => _mruUsedTime = value;
    }

    internal bool IsSupportedOnThisPlatform
    {
      get
      {
        // An item counts as unsupported if either macro it resolves to is not supported on this
        // platform.
        if (LeftMacro.Macro is MacroController leftMacro && !leftMacro.IsSupportedOnThisPlatform)
          return false;
        if (RightMacro.Macro is MacroController rightMacro && !rightMacro.IsSupportedOnThisPlatform)
          return false;
        return true;
      }
    }
    /// <summary>
    /// Creates a RuiToolBarItem from the current state of this. This is used 
    /// run the command but has no links to file or macro controllers
    /// </summary>
    /// <param name="toolBar"></param>
    /// <returns></returns>
    internal RuiIo.RuiToolBarItem ToRuiToolBarItem(RuiIo.RuiToolBar toolBar)
    {
      // the source item may no longer exist, but its text may persist
      // If we have an original source, and no changes have been made,
      // just return a wrapper around the original
      var sourceItem = File?.ToolBars.GetItem(SourceToolBarId)?.GetItem(SourceId);
      // An unmodified item that still resolves to its source is wrapped as is, under an empty id,
      // so the source's current state is what runs.
      if (!Modified && sourceItem != null)
        return new RuiIo.RuiToolBarItem(toolBar, sourceItem, Guid.Empty);

      // A modified item keeps its own Id but starts from the source's state when the source still
      // exists, so fields not copied below come from the source.
      var result = sourceItem is null ? new RuiIo.RuiToolBarItem(toolBar, Id) : new RuiIo.RuiToolBarItem(toolBar, sourceItem, Id);
      // Whitespace-only text is ignored, so the source's text (if any) still shows instead of a
      // blank label.
      if (!string.IsNullOrWhiteSpace(Text.Text))
        result.Text.CopyFrom(Text);
      result.LeftMacroId = LeftMacro.Id;
      result.LeftMacroFileId = LeftMacro.FileId;
      result.RightMacroId = RightMacro.Id;
      result.RightMacroFileId = RightMacro.FileId;
      result.LinkedToolBarFileId = LinkedToolBar.FileId;
      result.LinkedToolBarId = LinkedToolBar.Id;
      result.ButtonType = ButtonType;
      result.ItemLinkStyle = ItemLinkStyle;
      result.DisplayStyle = DisplayStyle;
      result.DisplayModeFromParent = DisplayModeFromParent;
      return result;
    }

    internal static ToolBarItemController NewSeparator(ToolBarController toolBarController)
    {
      if (toolBarController is null)
        throw new ArgumentNullException(nameof(toolBarController));

      var result = new ToolBarItemController(toolBarController)
      {
        SourceFileId = toolBarController.FileId
      };
      // A separator gets its own id in the toolbar's file and is marked modified so it is written.
      result.CreateNewId(toolBarController.FileId);
      result.ButtonType = RuiIo.ToolbarItemButtonType.Separator;
      result.Modified = true;
      return result;
    }

    private void CopyFrom(MacroController macro)
    {
      Text?.CopyFrom(macro.Text);
      LeftMacro.SourceId = macro.Id;
      LeftMacro.SourceFileId = macro.FileId;

      RightMacro.SourceId = Guid.Empty;
      RightMacro.SourceFileId = Guid.Empty;

      LinkedToolBar.SourceId = Guid.Empty;
      LinkedToolBar.SourceFileId = Guid.Empty;

      _itemLinkStyle = RuiIo.ToolbarItemLinkStyle.Unlinked;
      _buttonType = RuiIo.ToolbarItemButtonType.Bitmap;
      _bitmapId = macro.BitmapId;
      _displayStyle = RuiIo.ItemDisplayStyle.Bitmap;
      _displayModeFromParent = true;
      _enabled = true;
    }

    /// <summary>
    /// Sets up to write this as an independent copy of whatever is in toolBarItem
    /// </summary>
    /// <param name="toolBarItem"></param>
    internal void CopyFrom(RuiIo.RuiToolBarItem toolBarItem)
    {
      Text?.CopyFrom(toolBarItem.Text);
      LeftMacro.SourceId = toolBarItem.LeftMacroId;
      // An empty macro file id means the macro lives in this item's own file.
      LeftMacro.SourceFileId = toolBarItem.LeftMacroFileId.IsEmpty() ? FileId : toolBarItem.LeftMacroFileId;

      RightMacro.SourceId = toolBarItem.RightMacroId;
      RightMacro.SourceFileId = toolBarItem.RightMacroFileId.IsEmpty() ? FileId : toolBarItem.RightMacroFileId;

      LinkedToolBar.SourceId = toolBarItem.LinkedToolBarId;
      // An empty link file id means the linked toolbar lives in the source item's file, or is
      // empty when that item has no file.
      LinkedToolBar.SourceFileId = toolBarItem.LinkedToolBarFileId.IsEmpty() ? toolBarItem.File?.Id ?? Guid.Empty : toolBarItem.LinkedToolBarFileId;

      _itemLinkStyle = toolBarItem.ItemLinkStyle;
      _buttonType = toolBarItem.ButtonType;
      _bitmapId = toolBarItem.BitmapId;
      _displayStyle = toolBarItem.DisplayStyle;
      _displayModeFromParent = toolBarItem.DisplayModeFromParent;
      _enabled = toolBarItem.Enabled;
    }

    /// <summary>
    /// Used internally by ToolbarController Clone function
    /// </summary>
    /// <param name="source"></param>
    /// <param name="other"></param>
    /// <param name="controller"></param>
    private ToolBarItemController(TabPanelControllerSource source, ToolBarItemController other, ToolBarController? controller) : base(other)
    {
      CopyFrom(other);
      // Once the clone exists, its ToolBar can differ from the one the original belongs to; the
      // given controller may be null.
      ToolBar = controller; // ToolBarController need not reference this, so no worries having a reference construction cycle
      Source = source;
    }

    #region io

    internal void WriteItem(XmlWriter writer, Guid fileId)
    {
      writer.WriteStartElement("tool_bar_item");
      base.Write(writer, fileId);

      // The source toolbar is written only when it differs from the owning toolbar. On read, a
      // missing value falls back to the reading toolbar's id (see DoneReadingAttributes).
      if (ToolBar?.Id != SourceToolBarId)
        writer.WriteAttributeValue("source_tool_bar_guid", SourceToolBarId);

      writer.WriteAttributeValue("control_source", Source, TabPanelControllerSource.Original);
      if (Modified)
      {
        // Each value equal to its default (Bitmap, Bitmap, enabled, style from parent) is left
        // out, and reading keeps the field's current value when the attribute is absent.
        writer.WriteAttributeValue("button_type", _buttonType, RuiIo.ToolbarItemButtonType.Bitmap);
        writer.WriteAttributeValue("display_style", _displayStyle, RuiIo.ItemDisplayStyle.Bitmap);

        if (!_enabled)
          writer.WriteAttributeValue("enabled", _enabled);
        if (!_displayModeFromParent)
          writer.WriteAttributeValue("display_style_from_parent", _displayModeFromParent);

        // Macro and link references are written only for items with their own id or that live on a
        // toolbar other than their source's. Otherwise they are left out and taken again from the
        // source item when the file is read back.
        if (HasNewId || SourceToolBarId != ToolBar?.Id)
        {
          LeftMacro?.Write("left_macro", writer, fileId);
          RightMacro?.Write("right_macro", writer, fileId);
          LinkedToolBar?.Write("link", writer, fileId, w => w.WriteAttributeValue("link_style", _itemLinkStyle, RuiIo.ToolbarItemLinkStyle.Unlinked));
        }
      }
      writer.WriteEndElement();
    }

    // reading controller from a mru is dramatically slower for each item controller we don't need to copy, b/c the file is huge
    // and macro controlers instantiate image controllers that don't get quickly thrown away. So we have a special way to
    // read items and links from MRU's
    ToolBarController? _readingToolBarController;
    RuiIo.RuiToolBarItem? _readingSourceItem;
    /// <summary>
    /// Reads an item for a MRU ToolBarController.
    /// </summary>
    /// <param name="toolBarController"></param>
    /// <param name="reader"></param>
    /// <param name="file"></param>
    /// <returns></returns>
    internal static ToolBarItemController? ReadItemController(ToolBarController toolBarController, XmlReader reader, ToolBarFileController? file)
    {
      // _readingToolBarController and _readingSourceItem are only meant to be set while Read runs.
      // Both are cleared afterwards so the item holds no reference to the reading toolbar or its
      // source item.
      var result = new ToolBarItemController(toolBarController);
      result._readingToolBarController = toolBarController;
      result.Read(reader, file);
      result._readingToolBarController = null;
      RuiIo.RuiToolBarItem? sourceItem = result._readingSourceItem;
      result._readingSourceItem = null;

      // fix any links with errors in reency tab panels file
      if (result.Source == TabPanelControllerSource.Copy 
        && file != null 
        && result.SourceFileId != file.FileId 
        && result.SourceFileId != Guid.Empty)
      {
        // This item is a copy, but it's source file is different
        // than the file this is in. This is an error (likely originally caused
        // by a bug in RhinoWindows build 8220 where the FileId was set as the folder guid)
        // Anyway -- the item control controllers will be fixed if we write the tep panels file as is, so
        // we're going to keep track of them and make a regular copy from original end of this function.
        _itemsToTurnIntoIndependentCopies ??= new();
        _itemsToTurnIntoIndependentCopies.Add(result);
      }

      // Items on the MRU toolbar are always kept, even with an empty id or no changes from their
      // source.
      if (toolBarController.Id == RuiDefaultRui.MRUId)
        return result;
      if (result.Id.IsEmpty())
        return null;
      // A pure reference to a missing source item, with no id or changes of its own, gives nothing
      // worth keeping, so the caller gets null.
      if (sourceItem == null && result.HasNewId == false && result.Modified == false)
        return null; // no difference from source and doesn't need an override -- don't write it
      return result;
    }

    protected override void DoneReadingAttributes(XmlReader reader, ToolBarFileController? file)
    {
      base.DoneReadingAttributes(reader, file);
      // An item that names no source toolbar is taken to come from the toolbar being read.
      if (SourceToolBarId.IsEmpty())
        _sourceToolBarId = _readingToolBarController?.Id ?? Guid.Empty;

      // No id and no file id means the element only points at an item in the source file. Its
      // state is copied from that item here, and the item is kept in _readingSourceItem so
      // ReadItemController need not look it up again.
      if (!_id.HasValue || _id.Value.IsEmpty())
      {
        if (!_fileId.HasValue || _fileId.Value.IsEmpty())
        {
          // keep sourceItem in scope so ToolBarIemController constructor doens't have to do this lookup
          if (_readingToolBarController != null && SourceToolBarId == _readingToolBarController.Id)
          {
            _readingSourceItem = _readingToolBarController.SourceFile?.ToolBars.GetItem(_readingToolBarController.Id)?.GetItem(SourceId);
            if (_readingSourceItem != null)
              CopyFrom(_readingSourceItem);
          }
        }
      }
    }
    protected override void ReadAttribute(XmlReader reader, ToolBarFileController? file)
    {
      switch (reader.Name)
      {
        case "source_tool_bar_guid":
          _sourceToolBarId = reader.ValueToGuid();
          break;
        case "control_source":
          Source = reader.ValueToEnum(TabPanelControllerSource.Original);
          break;
        case "button_type":
          _buttonType = reader.ValueToEnum(_buttonType);
          break;
        case "display_style":
          _displayStyle = reader.ValueToEnum(_displayStyle);
          break;
        case "enabled":
          _enabled = reader.ValueToBool(_enabled);
          break;
        case "display_style_from_parent":
          _displayModeFromParent = reader.ValueToBool(_displayModeFromParent);
          break;
        case "modified": // backdoor -- unnoficial toolbar editing may never get saved, even if RhinoUI states it has modified. Use caution!
          _modified = reader.ValueToBool(_modified);
          break;
        default:
          base.ReadAttribute(reader, file);
          break;
      }
    }

    protected override void ReadElement(XmlReader reader, ToolBarFileController? file)
    {
      switch (reader.Name)
      {
        case "left_macro":
          LeftMacro.ReadItem(reader, file);
          break;
        case "right_macro":
          RightMacro.ReadItem(reader, file);
          break;
        case "link":
          LinkedToolBar.ReadItem(reader, file, (r) =>
          {
            // Only link_style is taken here; all other attributes of the link element go to the
            // base reader.
            if (r.Name.Equals("link_style", StringComparison.Ordinal))
              _itemLinkStyle = r.ValueToEnum(_itemLinkStyle);
          });
          break;
        default:
          base.ReadElement(reader, file);
          break;
      }
    }
    #endregion

    protected void CopyFrom(ToolBarItemController other)
    {
      base.CopyFrom(other);
      _sourceToolBarId = other.SourceToolBarId;
      LeftMacro.CopyFrom(other.LeftMacro);
      RightMacro.CopyFrom(other.RightMacro);
      LinkedToolBar.CopyFrom(other.LinkedToolBar);
      _buttonType = other._buttonType;
      _bitmapId = other._bitmapId;
      _itemLinkStyle = other._itemLinkStyle;
      _displayStyle = other._displayStyle;
      _displayModeFromParent = other._displayModeFromParent;
      _enabled = other._enabled;
      _itemLinkStyle = other._itemLinkStyle;
    }

    #region Properties and cloning

    public ToolBarController? ToolBar { get; }

    public Guid SourceToolBarId => _sourceToolBarId;

    public ToolBarItemRef LeftMacro { get; } = new();

    public ToolBarItemRef RightMacro { get; } = new();

    public ToolBarItemRef LinkedToolBar { get; } = new();

    public RuiIo.ToolbarItemButtonType ButtonType
    {
      get => _buttonType;
      set
      {
        if (SetProperty(value, ref _buttonType))
          Modified = true;
      }
    }

    public bool IsSeparator => ButtonType == RuiIo.ToolbarItemButtonType.Separator;

    public ToolBarItemController Clone(TabPanelControllerSource source, ToolBarController? toolBarController)
    {
      var clone = new ToolBarItemController(source, this, toolBarController);
      switch (source)
      {
        case TabPanelControllerSource.Copy:
          // Copy and Link need a non-null toolBarController, since its FileId gives the clone a
          // new id.
          clone.CreateNewId(toolBarController!.FileId);
          // A copy into another file gets its left and right macros (and their images) duplicated
          // into the destination file, so it no longer depends on the source file.
          if (clone.SourceFileId != toolBarController.FileId)
          {
            // if this is a copy, and the source file is not the current file, force the guid dependencies to be written
            // if this is from the original file, the macros and images will be written as subclasses anyway crossing a file boundary
            clone.SourceFileId = toolBarController.FileId;
            clone.LeftMacro.CopyContentsToOtherFile(toolBarController.FileId);
            clone.RightMacro.CopyContentsToOtherFile(toolBarController.FileId);
          }
          clone.Modified = true;
          break;
        case TabPanelControllerSource.Link:
          clone.CreateNewId(toolBarController!.FileId);
          clone.Modified = true;
          break;
        case TabPanelControllerSource.Move:
          // A move within the same toolbar keeps the id and the unmodified state. Moving to
          // another toolbar needs a new id, and Modified makes sure it gets written.
          if (toolBarController != ToolBar)
          {
            clone.CreateNewId(toolBarController!.FileId);
            clone.Modified = true;
          }
          break;
        case TabPanelControllerSource.Original:
          break;
      }

      return clone;
    }

    /// <summary>
    /// Where a controller is created off a separate original file, it is a "copy" but has  
    /// references to the source file, which is wrong for a copied file
    /// when this is called, all these copied references are turned into a true copy
    /// of it source, and the original file is cleared so no more copies are made
    /// </summary>
    public static void MakeCopiedElementsTrueCopies()
    {
      if (_itemsToTurnIntoIndependentCopies is null)
        return;
      var primaryFileId = Guid.Empty;
      // If more than one file comes from the workspace, the last one found is taken as primary.
      foreach (var fileController in ToolBarFileController.AllFileControllers())
      {
        var file = fileController.File;
        if (file?.FileSource == RuiFileSource.Startup)
          primaryFileId = fileController.FileId;
      }
      // With no workspace file the pending list is kept, so a later call can still process it.
      if (primaryFileId == Guid.Empty)
        return;

      foreach (var itemController in _itemsToTurnIntoIndependentCopies)
      {
        // Items already from the primary file, or with no source file, are left as they are.
        if (itemController.SourceFileId == primaryFileId || itemController.SourceFileId == Guid.Empty)
          continue;

        var tbc = itemController.ToolBar;
        if (tbc == null)
          continue;

        var toolBarController = tbc;
        itemController.SourceFileId = toolBarController.FileId;
        itemController.LeftMacro.CopyContentsToOtherFile(toolBarController.FileId);
        itemController.RightMacro.CopyContentsToOtherFile(toolBarController.FileId);
        // Macro controllers should now point to a a "cloned" bitmap controller
        // with the contents of the orginal, but none of the links from the original
        // file

        itemController.Modified = true;
      }

      // The list is cleared so each pending item is turned into a copy only once.
      _itemsToTurnIntoIndependentCopies = null;
    }
    #endregion

    #region Behaviors

    internal ToolBarItemController CloneLinked(ToolBarController toolBarController, RuiIo.ToolbarItemLinkStyle linkStyle, ToolBarController linkToController)
    {
      var result = Clone(TabPanelControllerSource.Link, toolBarController);
      // Clone(Link) sets a new id and Modified; the link style and target are set after it because
      // Clone copies them from this item.
      result._itemLinkStyle = linkStyle;
      result.LinkedToolBar.CopyFrom(linkToController);
      return result;
    }

    /// <summary>
    /// must be called on UI thread
    /// </summary>
    /// <param name="viewModel"></param>
    /// <returns></returns>
    internal bool Modify(ToolBarItemViewModel viewModel)
    {
      var modified = viewModel.IsModifed;
      if (!string.Equals(viewModel.Text, TextString, StringComparison.Ordinal))
      {
        TextString = viewModel.Text;
        modified = true;
      }

      if (!LeftMacro.Equals(viewModel.LeftMacro) || viewModel.IsButtonTextModified)
      {
        if (viewModel.LeftMacro != null)
        {
          LeftMacro.CopyFrom(viewModel.LeftMacro);
          modified = true;
        }
      }
      if (!RightMacro.Equals(viewModel.RightMacro))
      {
        if (viewModel.RightMacro != null)
        {
          RightMacro.CopyFrom(viewModel.RightMacro);
          modified = true;
        }
      }
      if (DisplayModeFromParent != viewModel.DisplayModeFromParent)
      {
        DisplayModeFromParent = viewModel.DisplayModeFromParent;
        modified = true;
      }

      if (DisplayStyle != viewModel.DisplayStyle)
      {
        // A style only applies when the item does not take its style from its parent, so any other
        // difference is left alone.
        if (!viewModel.DisplayModeFromParent)
        {
          DisplayStyle = viewModel.DisplayStyle;
          modified = true;
        }
      }

      if (!LinkedToolBar.Equals(viewModel.Link))
      {
        LinkedToolBar.CopyFrom(viewModel.Link);
        modified = true;
      }

      var linkToolBarController = viewModel.LinkedToolBar;
      // No linked toolbar always means Unlinked. Otherwise FloatToTop or FloatToSelf follows the
      // view model's FloatToTop flag.
      var linkStyle = (linkToolBarController == null) ? RuiIo.ToolbarItemLinkStyle.Unlinked : (viewModel.FloatToTop ? RuiIo.ToolbarItemLinkStyle.FloatToTop : RuiIo.ToolbarItemLinkStyle.Normal);
      if (linkStyle != ItemLinkStyle)
      {
        ItemLinkStyle = linkStyle;
        modified = true;
      }

      // Image edits count only when nothing else changed, since any other change already marks the
      // item modified.
      if (!modified)
      {
        if (viewModel.LeftMacroViewModel?.IsImageModified == true || viewModel.RightMacroViewModel?.IsImageModified == true)
          modified = true;
      }
      if (modified)
      {
        // An edited item that still shares its source's id and file gets a new id first, so the
        // edit does not overwrite the source item.
        if (Id == SourceId && FileId == SourceFileId)
          CreateNewId(FileId);
        Modified = true;
      }
      return modified;
    }


    #region views

    bool _displayModeFromParent = true;
    bool _enabled = true;
    Guid _sourceToolBarId = Guid.Empty;
    Guid _bitmapId = Guid.Empty;
    RuiIo.ToolbarItemLinkStyle _itemLinkStyle = RuiIo.ToolbarItemLinkStyle.Unlinked;

    public Guid BitmapId
    {
      get => _bitmapId;
      set
      {
        if (SetProperty(value, ref _bitmapId))
        {
          Modified = true;
        }
      }
    }
    public string ButtonTextString
    {
      get
      {
        // Falls back to the left macro's button text, then the right macro's, so the result can be
        // empty but never null when a macro text is not null.
        var result = ButtonText == null ? string.Empty : ButtonText.Text;
        if (string.IsNullOrEmpty(result))
        {
          var macroController = LeftMacro.Macro;
          if (macroController != null)
            result = macroController.ButtonText;

          if (string.IsNullOrEmpty(result))
          {
            macroController = RightMacro.Macro;
            if (macroController != null)
              result = macroController.ButtonText;
          }
        }
        return result;
      }
    }

    public RuiIo.RuiText? ButtonText
    {
      get => _buttonText;
      set
      {
        // Null and non-null on either side count as a change, and so does any content difference.
        // Otherwise equal text raises no event and leaves Modified alone.
        if (_buttonText == null && value != null ||
            _buttonText != null && value == null ||
            _buttonText?.Equals(value) != true)
        {
          if (value == null)
          {
            _buttonText = null;
          }
          else
          {
            // The existing RuiText is reused and filled from value, so the caller's instance is
            // never stored.
            _buttonText ??= new();
            _buttonText.CopyFrom(value);
          }
          RaisePropertyChanged(nameof(ButtonText));
          Modified = true;
        }
      }
    }

    public RuiIo.ToolbarItemLinkStyle ItemLinkStyle
    {
      get => _itemLinkStyle;
      set
      {
        if (SetProperty(value, ref _itemLinkStyle))
          Modified = true;
      }
    }

    public RuiIo.ItemDisplayStyle ResolvedItemDisplayStyle()
    {
      // With no owning toolbar, the item's own style applies even when it is set to follow the
      // parent.
      if (_displayModeFromParent && ToolBar is not null)
        return ToolBar.ItemDisplayStyle;
      return _displayStyle;
    }
    public RuiIo.ItemDisplayStyle DisplayStyle
    {
      get => _displayStyle;
      set
      {
        if (SetProperty(value, ref _displayStyle))
          Modified = true;
      }
    }

    public bool DisplayModeFromParent
    {
      get => _displayModeFromParent;
      set
      {
        if (SetProperty(value, ref _displayModeFromParent))
          Modified = true;
      }
    }

    public bool Enabled
    {
      get => _enabled;
      set
      {
        if (SetProperty(value, ref _enabled))
          Modified = true;
      }
    }

    /// <summary>
    /// Separators take no width. For BitmapAndText with a 24-wide button, 4+4 padding and text 30
    /// wide the result is 24 + 8 + 30 = 62. Text only gives 8 + 30 = 38. Padding is added only when
    /// there is text, even if no font is available.
    /// </summary>
    public float OptimalWidth()
    {
      if (IsSeparator)
        return 0;

      var displayStyle = ResolvedItemDisplayStyle();
      float result = 0;

      if (displayStyle == RuiIo.ItemDisplayStyle.Bitmap || displayStyle == RuiIo.ItemDisplayStyle.BitmapAndText)
        result += Drawing.ToolBarButtonSize.Width;

      if (displayStyle == RuiIo.ItemDisplayStyle.Text || displayStyle == RuiIo.ItemDisplayStyle.BitmapAndText)
      {
        var text = ButtonTextString;
        if (!string.IsNullOrEmpty(text))
        {
          var padding = Drawing.ToolBarItemPadding;
          result += padding.Left + padding.Right;
          var font = Rhino.Resources.EtoFonts.NormalFont;
          if (font != null)
            result += font.TextSize(text).Width;
        }
      }

      return result;
    }

    #endregion

    #endregion


    #region editing state

    public bool IsSelectedForEditing() => _selectedForEditing;

    public void ToggleSelectedForEditing()
    {
      _selectedForEditing = !_selectedForEditing;
    }
    #endregion // editing state

    public bool ContainsSameActionsAs(ToolBarItemController? other)
    {
      if (other == null)
        return false;

      if (BitmapId != other.BitmapId)
        return false;

      if (!string.Equals(ButtonTextString, other.ButtonTextString, StringComparison.Ordinal))
        return false;

      if (ButtonType != other.ButtonType)
        return false;

      if (DisplayModeFromParent != other.DisplayModeFromParent)
        return false;

      if (DisplayStyle != other.DisplayStyle)
        return false;

      if (Enabled != other.Enabled)
        return false;

      if (IsSeparator != other.IsSeparator)
        return false;

      if (ItemLinkStyle != other.ItemLinkStyle)
        return false;

      // Macros are compared by script, button text and tooltip rather than by id, so two
      // references to equal macros in different files match.
      var thisMacro = LeftMacro.Macro;
      var otherMacro = other.LeftMacro.Macro;
      if (thisMacro == null && otherMacro != null)
        return false;
      if (thisMacro != null && otherMacro == null)
        return false;
      if (thisMacro != null && otherMacro != null)
      {
        if (!string.Equals(thisMacro.Script, otherMacro.Script, StringComparison.Ordinal))
          return false;
        if (!string.Equals(thisMacro.ButtonText, otherMacro.ButtonText, StringComparison.Ordinal))
          return false;
        if (!string.Equals(thisMacro.ToolTip, otherMacro.ToolTip, StringComparison.Ordinal))
          return false;
      }

      thisMacro = RightMacro.Macro;
      otherMacro = other.RightMacro.Macro;
      if (thisMacro == null && otherMacro != null)
        return false;
      if (thisMacro != null && otherMacro == null)
        return false;
      if (thisMacro != null && otherMacro != null)
      {
        if (!string.Equals(thisMacro.Script, otherMacro.Script, StringComparison.Ordinal))
          return false;
        if (!string.Equals(thisMacro.ButtonText, otherMacro.ButtonText, StringComparison.Ordinal))
          return false;
        if (!string.Equals(thisMacro.ToolTip, otherMacro.ToolTip, StringComparison.Ordinal))
          return false;
      }
      return true;
    }

    static uint _runtimeSerialNumber;
    /// <summary>
    /// Each instance takes the next number from a static counter, starting at 1.
    /// </summary>
    public uint RuntimeSerialNumber { get; } = ++_runtimeSerialNumber;
  }

  internal sealed class ToolBarItemRef : ToolBarObject
  {
    /// <summary>
    /// Searches go from the narrowest scope to the widest: the source file, this file controller,
    /// the controller for SourceFileId, and then any external reference. The first match wins.
    /// </summary>
    MacroController? GetMacro()
    {
      // look for macro where ToolBarItemController originally source was found
      // that makes the most restrictive scope to find matching macros
      MacroController? result = null;
      if (File != null)
        result = MacrosController.Macro(File.Macros.GetItem(Id));

      if (result == null && FileController != null)
        result = FileController.Macros.GetItem(Id);

      // we may have just written out a new toolbar.rui, closed the file
      // while the MRU samples still refer to a macro in another file
      // canonize this file controller and try to find the macro in this file
      if (result == null)
      {
        var fileController = ToolBarFileController.FromFileId(SourceFileId);
        if (fileController != null)
          result = fileController.Macros.GetItem(Id);
      }

      // just lost track of it somehow -- just cast the widest net we can
      if (result == null)
        result = MacrosController.FindExternalReferencedMacro(FileId, Id);

      return result;
    }

    public MacroController? Macro => GetMacro();

    public ToolBarController? ToolBar => (ToolBarsController.ToolBar(File?.ToolBars.GetItem(Id)) ?? FileController?.ToolBars.GetItem(Id));

    internal void Write(string? elementName, XmlWriter? writer, Guid fileId, Action<XmlWriter>? addAttributes = null)
    {
      if (!Id.IsEmpty())
      {
        // An empty Id writes no element at all, so an unset reference leaves no trace in the file.
        writer!.WriteStartElement(elementName!);

        if (addAttributes != null)
          addAttributes(writer);
        ToolBarItemRef baseObject = this;

        baseObject.Write(writer, fileId);
        writer.WriteEndElement();
      }
    }
    Action<XmlReader>? _attribRead;
    internal void ReadItem(XmlReader reader, ToolBarFileController? toolBarFile, Action<XmlReader>? attribRead = null)
    {
      _attribRead = attribRead;

      Read(reader, toolBarFile);
      _attribRead = null;
    }

    protected override void ReadAttribute(XmlReader reader, ToolBarFileController? file)
    {
      // The callback sees every attribute first, and the base class reads the same attribute
      // afterwards; the callback must not move the reader.
      _attribRead?.Invoke(reader);
      base.ReadAttribute(reader, file);
    }

    public void CopyContentsToOtherFile(Guid destinationFileId)
    {
      // I know I'm going to regret this, but this function will recursively resolve macros and their text and image dependendices
      // Why? Because this adds macro and items under the toolbar to the MRU when the file is loaded
      // Without this, macros added to the MRU will NOT be backed by a TEP file. The alternative to doing this for recursive images is
      // to turn the  HD bitmap of the images into "small" resource strings and save those in a <file> element instead of file and folder links
      // Then it will be clear at runtime whether the MRU macro point to is in the RUI or the workspace.
      if (FileId == destinationFileId)
        return;
      var fromFileControl = ToolBarFileController.FromFileId(FileId);
      var toFileControl = ToolBarFileController.FromFileId(destinationFileId);
      // With no destination controller the reference is left unchanged.
      if (toFileControl == null)
        return;
      var macroController = GetMacro();
      if (macroController != null)
      {
        var macroCopy = macroController.MakeCopyForDifferentFile(destinationFileId);
        // The copy gets a fresh bitmap id so it never shares the original's image id. For
        // resource-backed images it is replaced again below.
        macroCopy.BitmapId = Guid.NewGuid();
        toFileControl.Macros.TryAdd(macroCopy.Id, macroCopy);
        if (fromFileControl != null)
        {
          // copy image contents
          var imageController = fromFileControl.Icons.GetItem(macroController.BitmapId);
          // bitmap source file may actually be a resource string
          if (imageController == null)
          {
            // An image not found in the source file may be a built-in SVG resource. It is then
            // rebuilt as a vector image in the destination file.
            if (ImageResources.SvgResourceFromId(macroController.BitmapId) is not null)
            {
              var previewVM = new PreviewImageViewModel(FileController)
              {
                LightSvg = ImageResources.SvgFromResourceId(macroController.BitmapId, false),
                DarkSvg = ImageResources.SvgFromResourceId(macroController.BitmapId, true)
              };
              // Matching light and dark SVGs (compared ignoring case) are stored once, with dark
              // mode set to UseSame.
              if (string.Equals(previewVM.LightSvg, previewVM.DarkSvg, StringComparison.OrdinalIgnoreCase))
                previewVM.DarkSvg = null;
              if (previewVM.DarkSvg != null)
                previewVM.DarkMode = PreviewImage.DarkModeOption.SpecifyDark;
              else
                previewVM.DarkMode = PreviewImage.DarkModeOption.UseSame;

              // An icon with the same SVGs already in the destination is reused, so repeated
              // copies add no duplicates.
              var destImageController = toFileControl.Icons.Find(previewVM.LightSvg, previewVM.DarkSvg);
              if (destImageController == null)
              {
                destImageController = new VectorImageController((RuiIo.RuiVectorImage?)null, previewVM);
                toFileControl.Icons.TryAdd(destImageController.Id, destImageController);
              }
              macroCopy.BitmapId = destImageController.Id;
            }
          }
          else
          {
            // There is a bitmap controller. See if we've already copied it, or make a copy
            // and add it to destination file controller
            var destImageController = imageController.MakeCopyForDifferentFile(macroCopy.BitmapId, destinationFileId);
            // TryAdd leaves an icon already added under this id in place, so copying twice keeps
            // one entry.
            toFileControl.Icons.TryAdd(destImageController.Id, destImageController);
          }
        }
        // The reference now points at the macro copy. When no macro is found it keeps its old Id
        // but still moves to the destination file.
        _id = macroCopy.Id;
      }
      
      _fileId = destinationFileId;
      SourceFileId = destinationFileId;
    }
  }
}
