/*
 * Holds an editable copy of one toolbar button's settings, read from a ToolBarItemController when
 * it is built; the controller itself is never written to here. Each setter goes through Set, which
 * raises property-changed and flags the copy as modified only on a real change. When the
 * controller has a file controller, a private ToolBarFileViewModel is built for it and used to
 * wrap the left and right macros in MacroViewModels, and it is disposed with this object. The
 * display style and the "parent" key are mapped both ways, so one list can bind to
 * DisplayStyleKey.
 */
using System;
using Eto.Drawing;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Editing copy of one toolbar button: its text, left and right macros (with editable macro
  /// view models), linked toolbar and display style. ToolBarItemController.Modify applies it back.
  /// </summary>
  internal class ToolBarItemViewModel : ViewModel, IDisposable
  {
    /// <summary>
    /// Key of the "inherit appearance from tab" entry of the display style lists.
    /// </summary>
    public const string DisplayStyleParentKey = "parent";

    /// <summary>
    /// Fields are filled directly rather than through the setters, so a new view model starts with
    /// IsModifed false.
    /// </summary>
    public ToolBarItemViewModel(ToolBarItemController controller)
    {
      Controller = controller;
      _text = controller.TextString;
      _leftMacro = controller.LeftMacro.Macro;
      _rightMacro = controller.RightMacro.Macro;
      _linkedToolBar = controller.LinkedToolBar.ToolBar;
      _floatToTop = controller.ItemLinkStyle == ToolbarItemLinkStyle.FloatToTop;
      _displayStyle = controller.DisplayStyle;
      _displayModeFromParent = controller.DisplayModeFromParent;
      var file = controller.FileController;
      // Without a file controller there is no FileViewModel, so the macro view models stay null
      // and ButtonText can be read but not set.
      if (file != null)
      {
        FileViewModel = new ToolBarFileViewModel(file.File?.Alias, file);
        _leftMacroViewModel = _leftMacro == null ? null : new MacroViewModel(FileViewModel, _leftMacro, false);
        _rightMacroViewModel = _rightMacro == null ? null : new MacroViewModel(FileViewModel, _rightMacro, false);
      }
    }

    ToolBarItemController Controller { get; }

    ToolBarFileViewModel FileViewModel { get; }

    public void Dispose()
    {
      FileViewModel?.Dispose();
    }

    /// <summary>
    /// True once any value was changed through this view model.
    /// </summary>
    public bool IsModifed { get; private set; }

    bool Set<T>(T value, ref T member, string propertyName)
    {
      // SetProperty returns false when the value is unchanged, and then IsModifed keeps its
      // current value.
      if (!SetProperty(value, ref member, propertyName))
        return false;
      IsModifed = true;
      return true;
    }

    string _text;
    public string Text
    {
      get => _text;
      set => Set(value, ref _text, nameof(Text));
    }

    /// <summary>
    /// The text on the button, which is the left macro's button text.
    /// </summary>
    public string ButtonText
    {
      // Without a left macro view model, the controller's own button text is shown.
      get => LeftMacroViewModel?.ButtonText ?? Controller.ButtonTextString;
      set
      {
        // The comparison is ordinal, so a change of letter case alone still counts as an edit.
        if (LeftMacroViewModel == null || string.Equals(LeftMacroViewModel.ButtonText, value, StringComparison.Ordinal))
          return;
        LeftMacroViewModel.ButtonText = value;
        // ButtonText does not go through Set, so both flags and the change notice are raised here
        // by hand.
        IsButtonTextModified = true;
        IsModifed = true;
        RaisePropertyChanged(nameof(ButtonText));
      }
    }

    public bool IsButtonTextModified { get; private set; }

    #region macros

    MacroController _leftMacro;
    public MacroController LeftMacro
    {
      get => _leftMacro;
      set
      {
        if (Set(value, ref _leftMacro, nameof(LeftMacro)))
        {
          // Each new left macro gets a fresh MacroViewModel. PreviewImage is raised too because
          // the icon is drawn from the left macro.
          LeftMacroViewModel = value == null || FileViewModel == null ? null : new MacroViewModel(FileViewModel, value, false);
          RaisePropertyChanged(nameof(HasLeftMacro));
          RaisePropertyChanged(nameof(PreviewImage));
        }
      }
    }

    MacroController _rightMacro;
    public MacroController RightMacro
    {
      get => _rightMacro;
      set
      {
        if (Set(value, ref _rightMacro, nameof(RightMacro)))
        {
          RightMacroViewModel = value == null || FileViewModel == null ? null : new MacroViewModel(FileViewModel, value, false);
          RaisePropertyChanged(nameof(HasRightMacro));
        }
      }
    }

    /// <summary>
    /// True when either the controller or its view model is set, so it is checked before either one
    /// is used.
    /// </summary>
    public bool HasLeftMacro => LeftMacro != null || LeftMacroViewModel != null;

    public bool HasRightMacro => RightMacro != null || RightMacroViewModel != null;

    MacroViewModel _leftMacroViewModel;
    public MacroViewModel LeftMacroViewModel
    {
      get => _leftMacroViewModel;
      set => SetProperty(value, ref _leftMacroViewModel);
    }

    MacroViewModel _rightMacroViewModel;
    public MacroViewModel RightMacroViewModel
    {
      get => _rightMacroViewModel;
      set => SetProperty(value, ref _rightMacroViewModel);
    }

    public bool LeftMacroReferencedMoreThanOnce => ReferencedMoreThanOnce(LeftMacro);

    public bool RightMacroReferencedMoreThanOnce => ReferencedMoreThanOnce(RightMacro);

    /// <summary>
    /// True when buttons of the file's toolbars and its menus use the macro more than once.
    /// </summary>
    bool ReferencedMoreThanOnce(MacroController macro)
    {
      var file = Controller.FileController;
      if (macro == null || file == null)
        return false;
      // Each button adds one for every side that uses the macro. For example, the left side of one
      // button plus the right side of another gives 2.
      var count = 0;
      file.ToolBars.IterateToolBars(true, (Guid id, ToolBarController toolBar) =>
      {
        foreach (var item in toolBar)
        {
          if (item.LeftMacro.Id == macro.Id)
            count++;
          if (item.RightMacro.Id == macro.Id)
            count++;
        }
        // Returning false ends the toolbar walk once two uses are found, because further counting
        // cannot change the result.
        return count < 2;
      });
      // Menus are searched only when the toolbars alone did not prove two uses. The count is
      // passed by ref, so menu uses are added to the toolbar uses.
      if (count < 2)
        file.Menus.MacroReferencedMoreThanOnce(macro.FileId, macro.Id, ref count);
      return count > 1;
    }

    #endregion

    #region link

    ToolBarController _linkedToolBar;
    public ToolBarController LinkedToolBar
    {
      get => _linkedToolBar;
      set
      {
        if (Set(value, ref _linkedToolBar, nameof(LinkedToolBar)))
        {
          RaisePropertyChanged(nameof(LinkedToolBarText));
          // Float to top only makes sense with a link. Clearing the link leaves the FloatToTop
          // value as it was.
          RaisePropertyChanged(nameof(FloatToTopEnabled));
        }
      }
    }

    /// <summary>
    /// The reference to the linked toolbar, empty when there is none.
    /// </summary>
    public ToolBarItemRef Link
    {
      get
      {
        // A new object is built on every get, so changing the returned reference does not touch
        // LinkedToolBar.
        var link = new ToolBarItemRef();
        if (LinkedToolBar != null)
        {
          link.SourceId = LinkedToolBar.Id;
          link.SourceFileId = LinkedToolBar.FileId;
        }
        return link;
      }
    }

    public string LinkedToolBarText => LinkedToolBar?.TextString ?? string.Empty;

    bool _floatToTop;
    public bool FloatToTop
    {
      get => _floatToTop;
      set => Set(value, ref _floatToTop, nameof(FloatToTop));
    }

    public bool FloatToTopEnabled => LinkedToolBar != null;

    #endregion

    #region display

    ItemDisplayStyle _displayStyle;
    public ItemDisplayStyle DisplayStyle
    {
      get => _displayStyle;
      set
      {
        if (Set(value, ref _displayStyle, nameof(DisplayStyle)))
          RaisePropertyChanged(nameof(DisplayStyleKey));
      }
    }

    bool _displayModeFromParent;
    public bool DisplayModeFromParent
    {
      get => _displayModeFromParent;
      set
      {
        if (Set(value, ref _displayModeFromParent, nameof(DisplayModeFromParent)))
          RaisePropertyChanged(nameof(DisplayStyleKey));
      }
    }

    /// <summary>
    /// DisplayStyleParentKey when the style comes from the tab, otherwise the style's name.
    /// </summary>
    public string DisplayStyleKey
    {
      // DisplayModeFromParent takes priority. A stored style such as Text is kept but shows as
      // "parent" while the flag is set.
      get => DisplayModeFromParent ? DisplayStyleParentKey : DisplayStyle.ToString();
      set
      {
        // When the key neither matches "parent" nor parses as a style, nothing changes, but
        // PreviewImage is still raised. Choosing "parent" leaves DisplayStyle unchanged.
        if (value == DisplayStyleParentKey)
          DisplayModeFromParent = true;
        else if (Enum.TryParse(value, out ItemDisplayStyle style))
        {
          // Both values go through Set, so each one marks the copy modified and raises
          // DisplayStyleKey on its own.
          DisplayModeFromParent = false;
          DisplayStyle = style;
        }
        RaisePropertyChanged(nameof(PreviewImage));
      }
    }

    /// <summary>
    /// The left macro's icon at toolbar size.
    /// </summary>
    public Image PreviewImage => LeftMacro?.CreateIcon(TabPanelSettings.ToolBarImageDrawingSize, HostUtils.RunningInDarkMode);

    #endregion
  }
}
