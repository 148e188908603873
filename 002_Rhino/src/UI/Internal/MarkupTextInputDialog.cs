/*
 * Shows a single text box, prefilled with the given text (null becomes empty) and focused once the
 * dialog appears. Unlike MarkupDialogPlacement, it centres itself on the point without clamping to
 * the screen; Text returns what the box currently holds.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Forms;
using Rhino.UI.Controls;

#pragma warning disable 1591

namespace Rhino.UI.Internal
{
  internal class MarkupTextInputDialog : CommandDialog
  {
    private readonly TextBox _textBox;

    public MarkupTextInputDialog(string text, System.Drawing.Point point)
    {
      Title = "Input";
      Padding = new Padding(10);

      _textBox = new TextBox
      {
        Text = text ?? String.Empty,
        PlaceholderText = Localization.LocalizeString("Enter Text", 3709)
      };

      Content = new TableLayout
      {
        Spacing = new Size(4, 4),
        Rows = { _textBox }
      };

      LoadComplete += (sender, e) =>
      {
        // Get the screen position of the mouse cursor
        // Convert it to Eto.Drawing.Point
        var mousePosition = new Eto.Drawing.Point(Rhino.Runtime.HostUtils.RunningOnWindows ? point.ToEtoScreen() : new PointF(point.X, point.Y));

        // Center the dialog on the cursor position
        Size dialogSize = Size;
        // Integer halves: a 200×80 dialog at (500, 300) is placed at (400, 260).
        int x = mousePosition.X - (dialogSize.Width / 2);
        int y = mousePosition.Y - (dialogSize.Height / 2);

        // Set the window's location
        Location = new Eto.Drawing.Point(x, y);
      };
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      _textBox.Focus();
    }

    public string Text => _textBox.Text;
  }
}
