/*
 * Puts a document-level user-strings grid in a stack layout. Clicking a row copies the matching
 * filtered item into the view model's UserStringItem, while row -1 and rows past the filtered list
 * are ignored.
 */
using Eto.Forms;
using Rhino.UI.ObjectProperties;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  class TextFieldDocumentUserText : StackLayout
  {
    public TextFieldDocumentUserText(TextFieldViewModel vm)
    {
      var document_text_control = new UserStringsPanelControl(vm.Doc, true, true, false)
      {
        Height = 252
      };

      document_text_control.Grid.CellClick += (sender, args) =>
      {
        if (args.Row == -1)
          return;

        if(document_text_control.FilterCollection.Count > args.Row)
        {
          var item = document_text_control.FilterCollection[args.Row];
          vm.UserStringItem = item;
        }
      };

      Items.Add(new StackLayoutItem(document_text_control, HorizontalAlignment.Stretch, true));
    }
  }
}
