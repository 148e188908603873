/*
 * Tree-grid row that holds a bool and shows it as a check box. The view registers its nested cell
 * type, and Eto then picks that type for rows whose runtime type is exactly this class.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class OptionsTreeGridBoolItem : OptionsTreeGridItemT<bool>
  {
    public OptionsTreeGridBoolItem(string text)
      : base(text)
    {
    }

    protected override PropertyCellType NewPropertyCellType()
    {
      // Returns a fresh cell type each time, but the base CellType property caches the first one.
      return new ItemPropertyCellType();
    }

    internal class ItemPropertyCellType : OptionsTreeGridPropertyCellType
    {
      public ItemPropertyCellType()
        : base(typeof(OptionsTreeGridBoolItem))
      {
      }

      /// <summary>
      /// The check box is bound two-way to Value, so clicking it changes Value. The conversion
      /// matches the nullable Checked binding.
      /// </summary>
      public override Control OnCreate(CellEventArgs args)
      {
        var chkBox = new CheckBox();
        // A null Checked state from the box is written back as false.
        chkBox.CheckedBinding.BindDataContext(Binding.Property((OptionsTreeGridBoolItem m) => m.Value).Convert(v => (bool?)v, v => v ?? false), DualBindingMode.TwoWay);
        // The check box sits inside a Panel so the row's BackgroundColor binding has a container
        // to colour.
        var panel = new Panel
        {
          Content = chkBox
        };
        panel.BindDataContext(c => c.BackgroundColor, Binding.Property((OptionsTreeGridBoolItem m) => m.BackgroundColor), DualBindingMode.OneWay);
        return panel;
      }
    }

  }
}
