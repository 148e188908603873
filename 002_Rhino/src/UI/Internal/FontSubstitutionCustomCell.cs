/*
 * Supplies the grid's replacement-font cell by creating a font drop-down for each row item.
 */
using Eto.Forms;

namespace Rhino.UI.Internal
{
  internal class FontSubstitutionCustomCell : CustomCell
  {
    protected override Control OnCreateCell(CellEventArgs args)
    {
      return new FontSubstitutionDropDown(args.Item as FontSubstitutionItem);
    }
  }
}
