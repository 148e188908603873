using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Create a new command
    /// The selected file is used as the target where the command is saved.
    /// Supports both left and right click commands based on IsRightClickPage.
    /// </summary>
    internal class NewToolbarButtonNewCommandPage : NewToolbarButtonBaseWizardPage
  {
    /// <summary>
    /// The isRightClickPage flag picks which side's macro view model is created, so the left and
    /// right pages never edit the same script.
    /// </summary>
    internal NewToolbarButtonNewCommandPage(bool isRightClickPage, NewWizardPage previousPage, NewToolbarButtonViewModel viewModel) : base(isRightClickPage, previousPage, viewModel)
    {
      Padding = 0;
      Title = Localization.LocalizeString( "New command", this);
      // This description is not passed through LocalizeString, unlike the title above it.
      Description = "Create a new command script and include an associated image and optional button text.";

      Content = new MacroPanel(viewModel.CreateNewMacroViewModel(isRightClickPage));
    }

    internal override NewWizardPage GetNextPage()
    {
      // After the script is written, the wizard goes either to the right-click choice or to the
      // final page.
      return RightOrFinalNextPage;
    }
  }
}
