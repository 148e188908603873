/*
 * The wizard's first page, where the new toolbar's name and its target library file are chosen.
 * The name box is two-way bound to the view model's ToolBarName. The drop-down updates both this
 * page's File, which is passed on to the next page, and the view model's FileController, which is
 * used for the name check and for creating the toolbar. Advancing requires a non-blank name that
 * is not already used in that file.
 */
using System.Linq;
using Eto.Forms;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class NewToolbarNamePage : NewToolbarWizardPage
  {
    internal NewToolbarNamePage(ToolBarFileController file) : base(null, file)
    {
      Title = Localization.LocalizeString("Toolbar tab text",2563); // "Toolbar tab text"
      Description = Localization.LocalizeString("Enter a unique name for the new toolbar",this,2564); // "Enter a unique name for the new toolbar"
      var toolBarName = new TextBox();
      toolBarName.TextBinding.BindDataContext((NewToolBarDialogViewModel m) => m.ToolBarName, DualBindingMode.TwoWay);
      var fileDropDown = CreateDropDown(file);

      var content = new WizardPageContentTableLayout();
      content.Rows.Add(new TableRow(
        Localization.LocalizeString("Name:", this,2571),
        new TableCell(toolBarName, true)));

      content.Rows.Add(new TableRow(Localization.LocalizeString("Library", this, 2583), fileDropDown));

      content.Rows.Add(new TableRow(new Label(), new Label()));
      content.Rows.Add(new TableRow(new Label(), CreateHelpText(Localization.LocalizeString("Text displayed in container tab when docked on the top or bottom or when floating",this,2572 ))));
      content.Rows.Add(null);
      Content = content;
    }

    private DropDown CreateDropDown(ToolBarFileController file)
    {
      var defaultFile = ToolBarFileController.FromFileId(RuiDefaultRui.Id);
      // The default RUI file is filtered out and then inserted at index 0, so it is listed once
      // and always first.
      var controllers = ToolBarFileController.AllFileControllers().Where(fc => fc.FileId != RuiDefaultRui.Id).ToList();
      controllers.Insert(0, defaultFile);
      // SelectedIndex is -1, leaving nothing selected, when the given file is not in the list.
      var dropDown = new DropDown
      {
        AllowDrop = false,
        DataStore = controllers,
        ItemTextBinding = Binding.Delegate<ToolBarFileController, string>(c => c.File.Alias),
        ItemKeyBinding = Binding.Delegate<ToolBarFileController, string>(c => c.FileId.ToString()),
        SelectedIndex = controllers.IndexOf(file)
      };
      dropDown.SelectedIndexChanged += (s, e) =>
      {
        if(s is not DropDown d)
          return;
        var selectedIndex = d.SelectedIndex;
        // Indices outside the list are ignored, including -1 when the selection is cleared.
        if(selectedIndex < 0 || selectedIndex >= controllers.Count)
          return;
        var tb = controllers[selectedIndex];
        // Both must change together: File goes to the macros page, and FileController decides
        // where the name is checked and the toolbar created.
        File = tb;
        ViewModel.FileController = tb;
      };
      return dropDown;
    }

    internal override bool CanAdvanceToNextPage()
    {
      // A missing view model also counts as a blank name here, because a null string is treated as
      // blank.
      if(string.IsNullOrWhiteSpace(ViewModel?.ToolBarName))
        return DisplayErrorMessage(Localization.LocalizeString("Toolbar name can't be blank", this, 2573));

      if(ViewModel?.FileController?.ToolBars.IsToolBarNameInUse(ViewModel?.ToolBarName) == true)
      {
        DisplayErrorMessage(Localization.LocalizeString("Toolbar name is in use by another toolbar. Please use a different name.", this, 2574) );
        // Along with the error, the name is replaced with a unique variant. Pressing Next again
        // then accepts the suggestion, but this attempt still fails.
        ViewModel.ToolBarName = ViewModel.FileController.ToolBars.MakeToolBarNameUnique(ViewModel.ToolBarName);
        return false;
      }
      return true;
    }

    internal override NewWizardPage? GetNextPage()
    {
      return new NewToolbarMacrosPage(this, File);
    }
  }
}
