/*
 * A view model and wizard for adding a new button to a toolbar. The view model tracks a command
 * mode and a macro for the left and right mouse clicks. NewToolBarButtonWizard shows the pages
 * modally and calls AddButton when the user finishes. Pages derived from
 * NewToolbarButtonBaseWizardPage share the same view model and run in this order: the left-click
 * root page, then a right-click root page, then the final page.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;

using Rhino.Resources;

using System;

using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class NewToolbarButtonViewModel : ToolBarItemController
  {
    private NewButtonMode _leftMode = NewButtonMode.NewCommand;
    private NewButtonMode _rightMode = NewButtonMode.NoCommand;
    private ToolBarFileViewModel _toolBarFileViewModel;

    internal NewToolbarButtonViewModel(RhinoDoc document, ToolBarController toolBarController) : base(toolBarController)
    {
      // _fileId and _id are base-class fields; a fresh Guid gives the button being built its own
      // identity before it is added to the toolbar.
      _fileId = toolBarController.FileId;  // New item on this toolbar
      _id = Guid.NewGuid();                // New toolbar item
      Document = document;
      ItemViewModel = new ToolBarItemViewModel(this);
    }
    internal ToolBarItemViewModel ItemViewModel { get; }
    internal RhinoDoc Document { get; }

    internal NewButtonMode LeftMode
    {
      get => _leftMode;
      set => SetProperty(value, ref _leftMode);
    }
    internal NewButtonMode RightMode
    {
      get => _rightMode;
      set => SetProperty(value, ref _rightMode);
    }

    internal MacroViewModel CreateNewMacroViewModel(bool right)
    {
      // The file view model is created lazily, once, and then shared by both new macros.
      if (_toolBarFileViewModel == null)
      {
        _toolBarFileViewModel = new ToolBarFileViewModel(File.Alias, FileController);
      }
      // Each side's macro is created on the first call and returned unchanged on later calls, so
      // anything entered on that page is kept if the user goes back.
      if (!right && NewLeftMacro == null)
        NewLeftMacro = new MacroViewModel(_toolBarFileViewModel) { IsReadOnly = false };
      else if (right && NewRightMacro == null)
        NewRightMacro = new MacroViewModel(_toolBarFileViewModel) { IsReadOnly = false };

      return right ? NewRightMacro : NewLeftMacro;
    }
    internal MacroViewModel NewLeftMacro { get; private set; }
    internal MacroViewModel NewRightMacro { get; private set; }

    internal void SetSelectedMacro(bool rightMouse, MacroViewModel viewModel)
    {
      var macro = (rightMouse ? RightMacro : LeftMacro);
      macro.CopyFrom(viewModel?.GetMacro());
    }

    bool AddNewMacro(bool left = true)
    {
      var viewModel = left ? NewLeftMacro : NewRightMacro;
      if (viewModel == null)
        return false;

      // The macro is registered with the file's macro collection first, then looked up again by
      // Id; if the lookup fails, the method returns false and the item's macros are left as they
      // were.
      FileController.Macros.AddNewMacro(viewModel);
      var macro = FileController.Macros.GetItem(viewModel.Id);
      if (macro == null)
        return false;

      if (left)
        ItemViewModel.LeftMacro = macro;
      else
        ItemViewModel.RightMacro = macro;

      // Besides being assigned to ItemViewModel, the stored macro is copied into the controller's
      // own LeftMacro or RightMacro.
      var item_macro = left ? LeftMacro : RightMacro;
      item_macro.CopyFrom(macro);
      return true;
    }

    void SetLeftSelectedMacro()
    { 
      ItemViewModel.LeftMacro = LeftMacro.Macro;
    }

    void SetRightSelectedMacro()
    {
      ItemViewModel.RightMacro = RightMacro.Macro;
    }

    internal bool AddButton()
    {
      // Each side is applied before the toolbar item is created; a mode other than NewCommand or
      // SelectCommand leaves that side's macro untouched. The bool returned by AddNewMacro is not
      // used here.
      switch (LeftMode)
      { 
        case NewButtonMode.NewCommand:
          AddNewMacro(true);
          break;
        case NewButtonMode.SelectCommand:
          SetLeftSelectedMacro();
          break;
      }

      switch (RightMode)
      {
        case NewButtonMode.NewCommand:
          AddNewMacro(false);
          break;
        case NewButtonMode.SelectCommand:
          SetRightSelectedMacro();
          break;
      }
      var item = ToolBar.NewItem(this);
      // A null item from NewItem makes AddButton return false; otherwise it returns whatever
      // Modify returns.
      return item?.Modify(ItemViewModel) ?? false;
    }
  }

  sealed class NewToolBarButtonWizard : WizardDialog
  {
    internal static Rhino.Commands.Result Show(RhinoDoc doc, ToolBarController controller, Control parent)
    {
      // The dialog is disposed once ShowModal returns; a null parent falls back to the main Rhino
      // window.
      using (var dialog = new NewToolBarButtonWizard(new NewToolbarButtonViewModel(doc, controller)))
      {
        return dialog.ShowModal(parent ?? RhinoEtoApp.MainWindow);
      }
    }

    /// <summary>
    /// The first page is the left-click root page (isRightClickPage false), with no previous page.
    /// </summary>
    NewToolBarButtonWizard(NewToolbarButtonViewModel viewModel) : base(new NewToolbarButtonRootPage(false, null, viewModel))
    {
      ViewModel = viewModel;
      Title = LocalizeString("Create Toolbar Button", this, 2240);
      MinimumSize = new Size(600, 600);
      DataContext = ViewModel;
    }

    internal NewToolbarButtonViewModel ViewModel { get; }

    protected override bool FinishWizard()
    {
      // The result of AddButton is not checked; returning true lets the wizard close.
      ViewModel.AddButton();
      return true;
    }
  }

  abstract class NewToolbarButtonBaseWizardPage : NewWizardPage
  {
    protected NewToolbarButtonBaseWizardPage(bool isRightClickPage, NewWizardPage previousPage, NewToolbarButtonViewModel viewModel) : base(previousPage)
    {
      ViewModel = viewModel;
      IsRightClickPage = isRightClickPage;
    }
    protected bool IsRightClickPage { get; }
    protected NewToolbarButtonViewModel ViewModel { get; }

    protected Panel NewRadioButtonMessage(string message)
    {
      var font = Resources.EtoFonts.GetUiFont(Rhino.UI.Fonts.Style.Italic, Rhino.UI.Fonts.Size.Smallest);
      return new Panel()
      {
        Padding = new Padding(20, 0, 0, 0),
        Content = new StaticAlignedLabel { Text = message, TextAlignment = TextAlignment.Left, Font = font }
      };
    }

    /// <summary>
    /// From a left-click page, this gives the right-click root page; from a right-click page, it
    /// gives the final page. Each access builds a new page instance.
    /// </summary>
    protected NewWizardPage RightOrFinalNextPage => IsRightClickPage ? (NewWizardPage)GetFinalPage() : GetRightClickRoot();

    protected NewToolbarButtonRootPage GetRightClickRoot() => new NewToolbarButtonRootPage(true, this, ViewModel);
    protected NewToolbarButtonFinalPage GetFinalPage() => new NewToolbarButtonFinalPage(this, ViewModel);

    protected StaticAlignedLabel StaticText(string text)
    {
      return new StaticAlignedLabel { Text = text, TextAlignment = TextAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
    }
  }
}
