/*
 * Shows one breadcrumb entry: the content's name as a clickable label, plus an arrow button when
 * the content has children. Clicks on the label or arrow are raised again from ItemUI through
 * ItemClicked under the same event name. The parent view uses GetMaxLength to decide each entry's
 * width. Hovering highlights both parts together.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Render;
using System;
using System.ComponentModel;

namespace Rhino.UI.Controls.BreadCrumb
{
  class ItemUI : Panel
  {
    TextLabel m_text;
    ArrowButton m_item_button;
    RenderContent m_content;

    TableLayout m_layout;

    int max_text_length;
    public event PropertyChangedEventHandler ItemClicked;

    public RenderContent RenderContent
    {
      get
      {
        return m_content;
      }
    }

    public ItemUI(RenderContent content)
    {
      m_content = content;
      m_text = new TextLabel(content.Name)
      {
        TextAlignment = Eto.Forms.TextAlignment.Left,
        VerticalAlignment = Eto.Forms.VerticalAlignment.Center,
        Wrap = Eto.Forms.WrapMode.None,
        BackgroundColor = Colors.White
      };

      // Natural text width in pixels, measured once in the label's font; GetMaxLength adds padding
      // to it.
      max_text_length = (int)GraphicsHelper.MeasureString(content.Name, m_text.Font).Width;
      m_item_button = new ArrowButton(12);
      m_item_button.BackgroundColor = Colors.White;
      
      CreateLayout();
    }
    public int GetMaxLength()
    {
      if(m_content.FirstChild != null)
      {
        // Adds 12 for the arrow button, the size it was created with, plus 4 of padding. Text 80
        // wide gives 96 with children and 84 without.
        return max_text_length + 12 + 4;
      }
      return max_text_length + 4;
    }

    public void CreateLayout()
    {
      m_layout = new TableLayout();
      var horizontal_layout = new TableRow();

      horizontal_layout.Cells.Add(new TableCell(m_text, true));
      if(m_content.FirstChild != null)
      {
        horizontal_layout.Cells.Add(new TableCell(m_item_button, false));
      }

      m_layout.Rows.Add(horizontal_layout);
      
      // Both the label and the arrow forward into one handler, which keeps the event name each one
      // raised.
      m_text.ItemClicked += OnItemClicked;
      m_item_button.ArrowButtonClicked += OnItemClicked;

      Content = m_layout;
    }

    void OnItemTextClicked(Object sender, EventArgs e)
    { 
      OnItemClicked("OnItemClickSelect");
    }

    void OnItemClicked(Object sender, PropertyChangedEventArgs e)
    {
      OnItemClicked(e.PropertyName);
    }

    void OnItemArrowClick(Object sender, EventArgs e)
    {
      MouseEventArgs args = (MouseEventArgs)(Object)e;
      if (args.Buttons == MouseButtons.Primary)
      {
        OnItemClicked("OnItemClickSelect");
      }
      if (args.Buttons == MouseButtons.Alternate)
      {
        OnItemClicked("OnItemClickContextMenu");
      }
    }

    void OnItemClick(Object sender, MouseEventArgs e)
    {
      if (e.Buttons == MouseButtons.Primary)
      {
        OnItemClicked("OnItemClickSelect");
      }
      if (e.Buttons == MouseButtons.Alternate)
      {
        OnItemClicked("OnItemClickContextMenu");
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);

      // The highlight and the reset apply to both label and arrow, so the entry acts as one hover
      // target.
      m_text.BackgroundColor = Colors.AliceBlue;
      m_item_button.BackgroundColor = Colors.AliceBlue;
    }
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      m_text.BackgroundColor = Colors.White;
      m_item_button.BackgroundColor = Colors.White;
    }
    void OnItemClicked([System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
    {
      if (ItemClicked != null)
      {
        ItemClicked(this, new PropertyChangedEventArgs(memberName));
      }
    }
  }
}
