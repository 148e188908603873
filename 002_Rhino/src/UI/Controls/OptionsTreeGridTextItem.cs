/*
 * Tree-grid row whose string Value is shown through Eto's string property cell. Its cell type
 * matches only rows whose runtime type is exactly this class. Equal values are compared ordinally.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class OptionsTreeGridTextItem : OptionsTreeGridItemT<string>
  {
    public OptionsTreeGridTextItem(string text)
      : base(text)
    {
    }

    protected override PropertyCellType NewPropertyCellType()
    {
      return new ItemPropertyCellType();
    }

    protected override bool ValueAreSame(string a, string b)
    {
      // Ordinal comparison, so "a" to "A" is a change and raises PropertyChanged.
      return string.Equals(a, b, StringComparison.Ordinal);
    }

    internal class ItemPropertyCellType : PropertyCellTypeString
    {
      public ItemPropertyCellType()
      {
        // It binds the cell to the item's Value, not to its Text, which shows in the text column.
        ItemBinding = Binding.Property((OptionsTreeGridTextItem m) => m.Value);
      }

      public override string Identifier => GetType().FullName;
      
      public override bool CanDisplay(object itemType)
      {
        // Exact type match, so rows of a subclass such as the separator item are not matched here.
        return Equals(itemType, typeof(OptionsTreeGridTextItem));
      }
    }
  }
}
