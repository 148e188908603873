/*
 * Borderless, non-activating preview window that shows an item's image above a name label 20
 * pixels tall. The constructor sizes the form to the image plus the label height and builds a
 * two-row table. Image swaps the displayed picture afterwards without resizing the form. ItemName
 * is copied into the label only at construction, so later changes to ItemName or Id do not alter
 * what is shown.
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
  class PreviewForm : Form
  {
    string m_item_name;
    string m_id;
    TableLayout m_layout;
    Label m_text_label;
    ImageView m_image_view;

    public Image Image
    {
      get
      {
        return m_image_view.Image;
      }
      set
      {
        m_image_view.Image = value;
      }
    }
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
    public string Id
    {
      get
      {
        return m_id;
      }
      set
      {
        // Passing a null value throws. A null current value compares as smaller, so the first real
        // assignment goes through.
        if (value.CompareTo(m_id) != 0)
        {
          m_id = value;
        }
      }
    }
    /// <summary>
    /// Field initializers run before the constructor body, so this is already 20 when the height is
    /// computed. For example, a 128 by 128 image gives a 128 by 148 form.
    /// </summary>
    int m_label_height = 20;
    public PreviewForm(string item_name, string id, Bitmap image)
    {
      m_id = id;
      m_item_name = item_name;
      this.Width = image.Width;
      this.Height = image.Height + m_label_height;
      ShowInTaskbar = false;
      WindowState = WindowState.Normal;
      WindowStyle = WindowStyle.None;
      ShowActivated = false;
      Maximizable = false;
      Minimizable = false;
      Padding = 0;
      Resizable = false;
      m_image_view = new ImageView();
      m_image_view.Image = image;
      //Layout the form
      m_text_label = new Label()
      {
        Text = m_item_name,
        TextAlignment = TextAlignment.Center,
        VerticalAlignment = VerticalAlignment.Top,
        Height = m_label_height,
        BackgroundColor = Colors.Wheat,
      };

      m_layout = new TableLayout();
      m_layout.BackgroundColor = Colors.Blue;
      m_layout.Spacing = new Size(0, 0);
      m_layout.Rows.Add(new TableRow(m_image_view));
      m_layout.Rows.Add(new TableRow(m_text_label));
      Content = m_layout;
    }
    void RegisterControlEvents()
    {
    }
    void UnRegisterControlEvents()
    {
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
    }
  }
}
