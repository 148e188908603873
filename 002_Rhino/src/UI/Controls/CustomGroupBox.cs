/*
 * Builds a bordered group box as a three-row table: a top border row that carries the caption, a
 * middle row with left border, content panel and right border, and a bottom border row. Only the
 * middle row grows in height, and the content cell takes the spare width. Property changes raised
 * by the top border are re-raised from this control under the single name "RemoveButtonClick".
 */
using Rhino;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using System.ComponentModel;

namespace Rhino.UI.Controls
{
  class CustomGroupBox : TableLayout, INotifyPropertyChanged
  {
    public Panel Content;
    public string Param;
    public string Text
    {
      // Write-only: the caption is stored on the top border, so nothing is kept here to read back.
      set => _topBorder.Text = value;
    }
    private GroupBoxBorder _topBorder;

    public CustomGroupBox(string param)
    {
      Param = param;
      Padding = 0;
      Content = new Panel();
      Content.Padding = new Padding(6, 4, 4, 0);
      _topBorder = new GroupBoxBorder(GroupBoxBorderType.Top) { Height = (int)GroupBoxBorder.TopBottomBorderHeigth, Width = (int)GroupBoxBorder.TopBottomBorderHeigth, };
      var bottom = new GroupBoxBorder(GroupBoxBorderType.Bottom) { Height = (int)GroupBoxBorder.TopBottomBorderHeigth, Width = (int)GroupBoxBorder.TopBottomBorderHeigth, };

      // Side borders take their width from LeftRightBorderWidth, while the top and bottom borders
      // use TopBottomBorderHeigth in both directions.
      var right = new GroupBoxBorder(GroupBoxBorderType.Right) { Height = (int)GroupBoxBorder.TopBottomBorderHeigth, Width = (int)GroupBoxBorder.LeftRightBorderWidth, };
      var left = new GroupBoxBorder(GroupBoxBorderType.Left) { Height = (int)GroupBoxBorder.TopBottomBorderHeigth, Width = (int)GroupBoxBorder.LeftRightBorderWidth, };

      var middleTable = new TableLayout(new TableRow(new TableCell(left), new TableCell(Content, true), new TableCell(right)), null);

      TableRow topRow = new TableRow(_topBorder) { ScaleHeight = false };
      TableRow middleRow = new TableRow(middleTable) { ScaleHeight = true };
      TableRow bottomRow = new TableRow(bottom) { ScaleHeight = false };

      Rows.Add(topRow);
      Rows.Add(middleRow);
      Rows.Add(bottomRow);

      _topBorder.PropertyChanged += TopBorderPropertyChanged;
    }

    private void TopBorderPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The border's own property name is dropped, so listeners only ever see "RemoveButtonClick"
      // whatever changed on the border.
      OnPropertyChanged("RemoveButtonClick");
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string memberName = null)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(memberName));
      }
    }
  }
}
