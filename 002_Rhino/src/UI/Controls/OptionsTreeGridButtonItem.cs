/*
 * Tree-grid row whose string Value is shown as a button caption. The view registers the nested
 * cell type, which matches only rows of exactly this type.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class OptionsTreeGridButtonItem : OptionsTreeGridItemT<string>
  {
    public OptionsTreeGridButtonItem(string text)
      : base(text)
    {
    }

    protected override PropertyCellType NewPropertyCellType()
    {
      return new ItemPropertyCellType();
    }

    internal class ItemPropertyCellType : OptionsTreeGridPropertyCellType
    {
      public ItemPropertyCellType()
        : base(typeof(OptionsTreeGridButtonItem))
      {
      }

      public override Control OnCreate(CellEventArgs args)
      {
        var button = new Button();
        // The binding is one-way, so the caption follows Value. Nothing here handles a click or
        // writes back.
        button.TextBinding.BindDataContext((OptionsTreeGridButtonItem m) => m.Value, DualBindingMode.OneWay);
        return button;
      }
    }

  }
}
