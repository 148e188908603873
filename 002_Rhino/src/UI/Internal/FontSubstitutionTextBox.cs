/*
 * Text box for typing a replacement font name, bound to the given item's Replacement.
 */
using Eto.Forms;

namespace Rhino.UI.Internal
{
  internal class FontSubstitutionTextBox : TextBox
  {
    public FontSubstitutionTextBox(FontSubstitutionItem item)
    {
      DataContext = item;
      TextBinding.BindDataContext((FontSubstitutionItem m) => m.Replacement);
    }
  }
}
