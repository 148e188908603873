/*
 * Text row subclass used as a separator; it supplies no cell type, so its CellType is null.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class OptionsTreeGridSeparatorItem : OptionsTreeGridTextItem
  {
    public OptionsTreeGridSeparatorItem(string text)
      : base(text)
    {
    }

    protected override PropertyCellType NewPropertyCellType()
    {
      return null;
    }
  }
}
