/*
 * Drop-down listing the installed font families sorted by name and keyed by family name, so the
 * selected key binds to the Replacement of the FontSubstitutionItem in its data context.
 */
using System.Linq;
using Eto.Forms;

namespace Rhino.UI.Internal
{
  internal class FontSubstitutionDropDown : DropDown
  {
    public FontSubstitutionDropDown(FontSubstitutionItem item)
    {
      DataStore = Eto.Drawing.Fonts.AvailableFontFamilies.OrderBy(r => r.Name);
      ItemKeyBinding = Binding.Delegate((Eto.Drawing.FontFamily m) => m.Name);
      this.ToolTip = Localization.LocalizeString("Replacement font", this.GetType().Assembly, 781);
      this.BindDataContext(c => c.SelectedKey, (FontSubstitutionItem m) => m.Replacement);
    }

  }
}
