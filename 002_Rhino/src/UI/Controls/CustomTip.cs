using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Borderless tool tip window showing one line of text; the owner places it, sets Text and
  /// shows or hides it through Visible.
  /// </summary>
  class CustomTip : FloatingForm
  {
    readonly Label m_label;

    public CustomTip()
    {
      WindowStyle = WindowStyle.None;
      ShowInTaskbar = false;
      Resizable = false;
      Topmost = true;
      Visible = false;
      BackgroundColor = SystemColors.ControlBackground;
      m_label = new Label { Wrap = WrapMode.None, TextColor = SystemColors.ControlText };
      Content = new Panel { Padding = new Padding(4, 2), Content = m_label };
    }

    public string Text
    {
      get => m_label.Text;
      set => m_label.Text = value;
    }
  }
}
