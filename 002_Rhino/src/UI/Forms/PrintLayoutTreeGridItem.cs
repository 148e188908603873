using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// A row of the print dialog's layout tree. It mirrors a row of the Layouts panel's collection
  /// (a group or a page) and carries its check key; the cells are: name (bound to RowData), check
  /// image (1), page number (2) and sheet size (3).
  /// </summary>
  internal class PrintLayoutTreeGridItem : TreeGridItem
  {
    internal class Row
    {
      public LayoutTreeGridItem LayoutItem { get; set; }
      public string DisplayName { get; set; }
      public Image ItemImage { get; set; }
      public string CheckKey { get; set; }
    }

    public PrintLayoutTreeGridItem(Row rowData)
      : base(new object[] { null, null, rowData.LayoutItem?.DisplayNumber, rowData.LayoutItem?.DisplaySize })
    {
      RowData = rowData;
    }

    public Row RowData { get; }

    /// <summary>The check image in cell 1.</summary>
    public Image CheckImage
    {
      get => Values[1] as Image;
      set => Values[1] = value;
    }
  }
}
