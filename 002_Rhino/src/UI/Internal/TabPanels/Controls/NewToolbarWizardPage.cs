/*
 * Base class for the create-toolbar pages. It holds the library file each page works on and gives
 * typed access to the shared dialog view model.
 */
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal abstract class NewToolbarWizardPage : NewWizardPage
  {
    internal NewToolbarWizardPage(NewWizardPage? previousPage, ToolBarFileController file) : base(previousPage)
    {
      File = file;
    }

    protected StaticAlignedLabel CreateHelpText(string text)
    {
      return new StaticAlignedLabel { Text = text, TextAlignment = TextAlignment.Left, Font = EtoFonts.GetUiFont(Fonts.Style.Italic, Fonts.Size.Small), Enabled = false } ;
    }


   /// <summary>
   /// Settable because the name page replaces it when the user picks another library.
   /// </summary>
   internal ToolBarFileController File { get; set; }

    internal NewToolBarDialogViewModel? ViewModel => DataContext as NewToolBarDialogViewModel;
  }
}
