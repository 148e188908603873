/*
 * Borderless popup for renaming a thumbnail item. It takes the width of the item's name label and
 * is 10 pixels taller, and it shows the current name in a text box. When it loses focus it writes
 * the edited text back to the item's data and label. Pressing Enter with non-empty text closes it,
 * and so does Terminate; m_closing stops the focus-loss handler from calling Close a second time.
 */
using System;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects.Tables;
using Rhino.Render.ChangeQueue;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class NameEditForm : Form
  {
    string m_item_name;
    InternalThumbData m_item_data;
    TableLayout m_layout;
    TextBox m_text_box;
    Item m_item;
    bool m_closing;
    public string ItemName
    {
      get
      {
        return m_item_name;
      }
      set
      {
        if (value.CompareTo(m_item_name) != 0)
        {
          m_item_name = value;
        }
      }
    }
    public NameEditForm(Item item)
    {
      m_item = item;
      m_closing = false;
      m_item_data = m_item.InternalThumbData;
      WindowStyle = WindowStyle.None;
      Maximizable = false;
      Resizable = false;
      BackgroundColor = Colors.Wheat;
      this.Width = m_item.NameLabel.Width;
      this.Height = m_item.NameLabel.Height+10;
      m_text_box = new TextBox();
      m_text_box.Text = m_item_data.Name;
      m_text_box.Font = Fonts.NormalFont.ToEto();
      m_layout = new TableLayout();
      m_layout.Rows.Add(new TableRow(m_text_box));
      Content = m_layout;
    }
    public void Terminate()
    {
      // Any exception thrown by Close is caught and ignored.
      try
      { 
        m_closing = true;
        this.Close();
      }
      catch{}
    }
    void RegisterControlEvents()
    {
      m_text_box.KeyUp += OnTextKeyUp;
    }
    void UnRegisterControlEvents()
    {

      m_text_box.KeyUp -= OnTextKeyUp;
    }
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      RegisterControlEvents();
    }
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      UnRegisterControlEvents();
    }
    void OnTextKeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Keys.Enter)
      {
        if (m_text_box.Text.Length > 0)
        {
          m_closing = true;
          this.Close();
        }
      }
    }
    protected override void OnLostFocus(EventArgs e)
    {
      // The name is committed here rather than on Enter, and the text is not checked, so an empty
      // name is written if focus leaves while the box is empty.
      m_item_data.Name = m_text_box.Text;
      m_item.Text = m_item_data.Name;
      m_item.Invalidate();
      if (!m_closing)
        this.Close();

    }
  }
}
