using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Forms
{
  class StringBoxDialog : BaseDialog
  {
    private readonly TextControl textBox;

    public string Value
    {
      get => textBox.Text;
      set => textBox.Text = value;
    }

    /// <summary>
    /// Initializes a new instance of a <see cref="StringBoxDialog"/> class.
    /// </summary>
    /// <param name="title">Dialog box title.</param>
    /// <param name="message">Dialog box message.</param>
    /// <param name="multiline">Allow multiple lines of text.</param>
    public StringBoxDialog(string title, string message, bool multiline)
    {
      // A blank or whitespace-only title falls back to the default, while only a null message
      // does.
      Title = string.IsNullOrWhiteSpace(title) ? Localization.LocalizeString("StringBox", 52) : title;
      Message = message ?? Localization.LocalizeString("Enter text", 53);
      MinimumSize = new Size(300, 0);
      // OK stays disabled until text is entered, and is turned off again if the text is cleared.
      DefaultButton.Enabled = false;

      if (multiline)
        textBox = new TextArea();
      else
        textBox = new TextBox();

      textBox.TextChanged += (sender, args) => DefaultButton.Enabled = textBox.Text.Length > 0;
      textBox.Focus();
      Content = textBox;
    }
  }
}
