using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// One tag of a content's note: its text with a remove button. A click on the button raises
  /// OnRemoveClick with the property name "OnRemoveClick".
  /// </summary>
  class Tag : Panel
  {
    public event PropertyChangedEventHandler OnRemoveClick;

    public Tag(string text)
    {
      TagText = text;
      var remove = new Button { Text = "x", Width = 22 };
      remove.Click += (sender, e) => RaiseRemoveClick();
      Content = new TableLayout
      {
        Spacing = new Size(4, 0),
        Rows = { new TableRow(new TableCell(new Label { Text = text, VerticalAlignment = VerticalAlignment.Center }, true), new TableCell(remove, false)) }
      };
    }

    public string TagText { get; }

    void RaiseRemoveClick()
    {
      OnRemoveClick?.Invoke(this, new PropertyChangedEventArgs(nameof(OnRemoveClick)));
    }
  }
}
