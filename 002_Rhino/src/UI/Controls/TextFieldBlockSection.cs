/*
 * Shows a block picker on one horizontal row next to a localized caption, followed by an evaluated
 * result control. The picker's entries and selected index are bound to the view model's block name
 * list and selected block index.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  internal class TextFieldBlockSection : StackLayout
  {
    public TextFieldBlockSection()
    {
      DropDown block_names = new DropDown();
      block_names.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.BlockNameList);
      block_names.SelectedIndexBinding.BindDataContext((TextFieldViewModel m) => m.SelectedBlockNameIndex);

      Spacing = 5;
      HorizontalContentAlignment = HorizontalAlignment.Stretch;

      Items.Add(new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 5,
        Items =
        {
          Localization.LocalizeString("Block", 445),
          new StackLayoutItem(block_names, true)
        }
      });

      Items.Add(new TextFieldEvaluatedResult());
    }
  }
}
