/*
 * Tree-grid row holding a double value; it supplies no cell type, so its CellType is null.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class OptionsTreeGridDoubleItem : OptionsTreeGridItemT<double>
  {
    public OptionsTreeGridDoubleItem(string text)
      : base(text)
    {
    }

    protected override PropertyCellType NewPropertyCellType()
    {
      return null;
    }

  }
}
