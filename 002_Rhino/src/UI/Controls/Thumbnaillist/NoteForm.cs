/*
 * Popup tag editor for one thumbnail's data. It works directly on the item's Tags list when one
 * exists, and CreateTable rebuilds the whole layout after every add or remove. A tag is added by
 * clicking Add Tags, typing, then pressing Enter or clicking the form; each Tag row's remove event
 * deletes its entry. Losing focus closes the form, and any close assigns the list back to the item
 * data.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.ComponentModel;
using System.Linq;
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
  class NoteForm : Form
  {
    string m_item_name;
    InternalThumbData m_item_data;

    List<string> m_tags;
    List<Tag> m_tags_ui;


    TableLayout m_title_layout;
    TextBox m_text_box;
    TableLayout m_main_table;

    LinkButton m_link_button;
    Label m_tag_title_label;
    ImageView m_image;
    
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
    public NoteForm(InternalThumbData item_data)
    {
      m_item_data = item_data;
      WindowStyle = WindowStyle.None;
      Maximizable = false;
      Resizable = false;
      MinimumSize = new Size(200, 110);
      this.Width = 200;
      BackgroundColor = Colors.Wheat;
      // m_tags is the same list object as item_data.Tags when that is not null, so adds and
      // removes change the item data immediately. A newly created list becomes reachable from the
      // item only after OnClosed assigns it.
      m_tags = item_data.Tags;
      if (m_tags == null)
      {
        m_tags = new List<string>();
      }
      m_tag_title_label = new Label();
      m_tag_title_label.Text = "Tags (" + m_item_data.Name+ ")";
      m_tag_title_label.Font = SystemFonts.Bold(12);
      m_tag_title_label.Wrap = WrapMode.None;
      m_image = new ImageView();
      m_image.Image = new Bitmap(Bitmap.FromResource("Rhino.UI.Resources.content_tags.ico"), 20, 20);
      
      m_text_box = new TextBox();
      m_link_button = new LinkButton();
      m_link_button.Text = "Add Tags";
      CreateTable();
    }
    void RegisterControlEvents()
    {
      // CreateTable reuses the same link button and text box on every rebuild, so these
      // subscriptions, made once after load, stay valid.
      m_link_button.Click += OnAddButtonClick;
      m_text_box.KeyUp += OnTextKeyUp;
    }
    void UnRegisterControlEvents()
    {

      m_link_button.Click -= OnAddButtonClick;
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
    void OnAddButtonClick(object sender, EventArgs e)
    {
      m_text_box.Visible = true;
      m_text_box.Focus();
    }
    void OnTextKeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Keys.Enter)
      {
        m_text_box.Visible = false;
        if (m_text_box.Text.Length > 0)
        {
          m_tags.Add(m_text_box.Text);
          m_text_box.Text = "";
        }
        CreateTable();
      }
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      m_text_box.Visible = false;
      // A click on the form commits pending text in the same way as Enter.
      if (m_text_box.Text.Length > 0)
      {
        m_tags.Add(m_text_box.Text);
        m_text_box.Text = "";
      }
      CreateTable();
    }
    void CreateTable()
    {
      m_main_table = new TableLayout();
      TableRow row = null;
      m_main_table.Spacing = new Size(10, 10);
      m_main_table.Padding = 15;
    
      m_title_layout = new TableLayout();
      m_title_layout.Spacing = new Size(10, 10);
      m_title_layout.Rows.Add(new TableRow(new TableCell(m_tag_title_label, true), new TableCell(m_image,false)));

      m_main_table.Rows.Add(m_title_layout);
      // Handlers on the previous Tag controls are removed before those controls are replaced, so
      // discarded controls no longer call back.
      if (m_tags_ui != null)
      { 
        for (int i =0;i<m_tags_ui.Count; i++)
        {
          m_tags_ui[i].OnRemoveClick -= OnRemoveClicked;
        }
      }
      m_tags_ui = new List<Tag>();
      for (int i = 0; i < m_tags.Count; i++)
      {
        Tag t = new Tag(m_tags[i]);
        m_tags_ui.Add(t);
      }
      for (int i = 0; i < m_tags_ui.Count; i++)
      {
        Tag t = m_tags_ui[i];
        row = new TableRow();
        row.ScaleHeight = false;
        row.Cells.Add(new TableCell(t,false));
        m_main_table.Rows.Add((row));
      }
  
      row = new TableRow();
      row.ScaleHeight = false;
      row.Cells.Add(m_link_button);
      m_main_table.Rows.Add(row);

      m_main_table.Rows.Add(new TableRow(m_text_box));
      m_main_table.Rows.Add(null);
      //Hide it until there is a need to show it
      m_text_box.Visible = false;
      Content = m_main_table;
      // Height grows by 26 pixels per tag; for example, 3 tags give 115 + 78 = 193.
      this.Height = 115 + (26 * m_tags.Count);
      if (m_tags_ui != null)
      { 
        for (int i =0;i<m_tags_ui.Count; i++)
        {
          m_tags_ui[i].OnRemoveClick += OnRemoveClicked;
        }
      }
    }
    void OnRemoveClicked(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName.CompareTo("OnRemoveClick") == 0)
        {
        Tag t = (Tag)sender;
        // The index is also valid in m_tags because m_tags_ui is built from it in the same order.
        // When texts are duplicated, the first match is removed.
        int index = m_tags_ui.FindIndex(delegate(Tag x) { return x.TagText.CompareTo(t.TagText)==0; }); 
        if (index > -1)
        {
          m_tags.RemoveAt(index);
          CreateTable();
        }
      }
    }
    protected override void OnClosed(EventArgs e)
    {
      // Assigning back is needed when the form started without a list and created its own.
      m_item_data.Tags = m_tags;
      base.OnClosed(e);
    }
    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      this.Close();
    }
  }
}
