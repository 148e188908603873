/*
 * Shows one horizontally padded check box whose checked state is bound to the Checked value of a
 * PageViewItem data context.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Forms.ViewModels;

namespace Rhino.UI.Forms
{
  class PrintCheckClass: TableLayout
  {
    public PrintCheckClass ()
    {
      Padding = new Padding(8,0);
      var checkBox = new CheckBox();
      // The scaled cell takes up the row's spare width.
      Rows.Add(new TableRow(new TableCell(checkBox, true)));
      checkBox.BindDataContext(c => c.Checked, (PageViewItem m) => m.Checked);
    }
  }
}
