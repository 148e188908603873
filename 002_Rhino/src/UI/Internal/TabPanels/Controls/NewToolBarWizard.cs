/*
 * Runs the create-toolbar wizard modally. It starts on the name page and shares one
 * NewToolBarDialogViewModel, built from the chosen library file, with every page through the
 * dialog's DataContext. Finishing creates the toolbar in the view model's current file controller.
 * Show hands the result back as a NewToolBarInfo.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class NewToolBarWizard : WizardDialog
  {
    internal static Result Show(out NewToolBarInfo? newToolBar)
    {
      return Show(null, null, out newToolBar);
    }

    internal static Result Show(ToolBarFileController? file, Control? parent, out NewToolBarInfo? newToolBar)
    {
      using var wizard = new NewToolBarWizard(file ?? ToolBarFileController.FromFileId(RuiDefaultRui.Id));
      var result = wizard.ShowModal(parent ?? RhinoEtoApp.MainWindow);
      // The info is returned only on Success, and even then it is null if the toolbar could not be
      // created in FinishWizard.
      newToolBar = result == Result.Success ? wizard.NewToolBar : null;
      return result;
    }

    internal NewToolBarInfo? NewToolBar { get; private set; }

    internal NewToolBarDialogViewModel? ViewModel => DataContext as NewToolBarDialogViewModel;

    internal NewToolBarWizard(ToolBarFileController file) : base(new NewToolbarNamePage(file))
    {
      Title = Localization.LocalizeString("Create Toolbar", this, 2562); // "Create Toolbar"
      MinimumSize = new Size(600, 600);

      DataContext = new NewToolBarDialogViewModel(file);

    }

    protected override bool FinishWizard()
    {
      // The NewToolBar guard means a second call creates no second toolbar. The wizard may close
      // (true) even when NewToolBar(vm) returns null.
      if(NewToolBar is null)
      {
        var vm = ViewModel;
        if(vm is not null)
        {
          var tb = vm.FileController.ToolBars.NewToolBar(vm);
          if(tb is not null)
            NewToolBar = new NewToolBarInfo(tb, vm.Sidebar);

        }
      }
      return true;
    }
  }
}
