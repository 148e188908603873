/*
 * Lays out the breadcrumb strip from the current selection. With none or several items selected it
 * shows a message; with exactly one it shows an icon, an optional back button and up to two
 * clickable items for the selected content and its parent. CreateUI discards and rebuilds the
 * whole layout each time it runs: on construction, on size change, on DisplayData, and queued
 * after each Collection assignment. Clicks from items and the back button are forwarded through
 * ItemClicked, with the clicked content as sender and an event name as the property name.
 */
using Eto.Forms;
using Rhino.Render;
using Rhino.UI.Controls.ThumbnailUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Rhino.UI.Controls.BreadCrumb
{
  class BreadCrumbView : Panel
  {
    BackButton m_back_button;
    List<ItemUI> m_list;
    /// <summary>
    /// Holds the last content clicked through an item. It is also sent as the sender for back
    /// button events.
    /// </summary>
    RenderContent m_clicked_content;
    ObservableCollection<InternalThumbData> m_collection;
    int m_number_of_selected;
    Eto.Forms.Label m_no_item_selected_lb;
    bool bBackButton;
    int number_of_arrows;

    public event PropertyChangedEventHandler ItemClicked;

    public ObservableCollection<InternalThumbData> Collection
    {
      get { return m_collection; }
      set
      {
        m_collection = value;
        // The rebuild is queued on the application's UI thread rather than run inline, so the
        // layout changes after the setter returns.
        Eto.Forms.Application.Instance.AsyncInvoke(() => { CreateUI(); });
      }
    }

    public int Number_Of_Selected
    {
      set
      {
        m_number_of_selected = value;
      }
      get
      {
        return m_number_of_selected;
      }
    }
    protected override void OnSizeChanged(EventArgs e)
    {
      CreateUI();
    }

    public BreadCrumbView()
    {
      m_list = new List<ItemUI>();
      CreateUI();
    }

    public void DisplayData()
    {
      CreateUI();
    }

    public void CreateUI()
    {
      // The old back button and item handlers are detached before being replaced, so controls that
      // are thrown away no longer raise clicks into this view.
      if (m_back_button != null)
      {
        m_back_button.BackButtonClicked -= BackButtonClicked;
        m_back_button = null;
      }
      bBackButton = false;
      number_of_arrows = 0;

      m_back_button = new BackButton(20);
      m_back_button.BackgroundColor = Eto.Drawing.Colors.White;
      m_back_button.BackButtonClicked += BackButtonClicked;
      
      InternalThumbData item_data = null;

      foreach (ItemUI item in m_list)
      {
        item.ItemClicked -= ItemArrowClicked;
      }

      m_list.Clear();
      var layout = new Eto.Forms.TableLayout() { BackgroundColor = Eto.Drawing.Colors.White, Spacing = new Eto.Drawing.Size(2,0) };

      m_no_item_selected_lb = new Eto.Forms.Label() 
      { 
        Text = "", 
        TextAlignment = Eto.Forms.TextAlignment.Center, 
        VerticalAlignment = Eto.Forms.VerticalAlignment.Center, 
        Wrap = Eto.Forms.WrapMode.None 
      };

      // The count chooses the layout. 0 shows "No Selection", 3 shows "3 items selected", and 1
      // builds the item row from the first collection entry.
      if (m_number_of_selected == 0)
      {
        m_no_item_selected_lb.Text = "No Selection";
        layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(m_no_item_selected_lb, true)));
      }
      
      if (m_number_of_selected > 1)
      {
        m_no_item_selected_lb.Text = m_number_of_selected + " items selected";
        layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(m_no_item_selected_lb, true)));
      }

      if(m_number_of_selected == 1)
      {
        // The parent item, when there is one, is added first and then the selected content, so the
        // strip reads parent then child.
        item_data = m_collection[0];

        if(item_data.Content.Parent != null)
        {
          m_list.Add(CreateBreadCrumbContentItem(item_data.Content.Parent));
        }
                
        m_list.Add(CreateBreadCrumbContentItem(item_data.Content));
      }

      foreach (ItemUI item in m_list)
      {
        item.ItemClicked += ItemArrowClicked;
      }

      bool bExpand = true;
      int number_of_items = 0;

      if (m_number_of_selected == 1)
      {
        number_of_items = 1;
        if (m_collection[0].Content.Parent != null)
        {
          number_of_items = 2;
          number_of_arrows = number_of_arrows + 1;

          if (m_collection[0].Content.FirstChild != null)
          {
            number_of_arrows = number_of_arrows + 1;
          }
        }
       
        if(number_of_items != 0)
        {
          int hb_width = 0;
          if(bBackButton)
          {
            hb_width = 20;
          }

          // Each item's share is the width minus fixed margins (16 + 4 + 16) and any back button
          // width, divided among the items. With no back button width, 300 wide and two items give
          // (300 - 36) / 2 = 132.
          int width = (Width - 16 - 4 - hb_width - 16) / number_of_items;
          #region text_width
          if (width > 0)
          {
            foreach (ItemUI item in m_list)
            {
              // An item that fits gets its natural width. One that must be squeezed gets the
              // shared width, and bExpand then becomes false so no filler cell is added.
              if (width > item.GetMaxLength())
              {
                item.Width = item.GetMaxLength();
              }
              else
              {
                item.Width = width;
                bExpand = false;
              }
            }
          }
          #endregion
        }        
      }
      #region table
      if (m_number_of_selected == 1)
      {
        var icon = new Eto.Forms.ImageView();
        icon.Image = item_data.Image.ToEto().WithSize(16, 16);

        var left_panel = new Eto.Forms.TableLayout();
        left_panel.Padding = new Eto.Drawing.Padding(2);
        left_panel.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(icon, false)));

        var horizontal_layout = new Eto.Forms.TableRow();
        if(m_list.Count == 2)
        {
          horizontal_layout.Cells.Add(new Eto.Forms.TableCell(m_list[0], false));
          horizontal_layout.Cells.Add(new Eto.Forms.TableCell(m_list[1], false));
          if (bExpand)
          {
            // This expanding empty cell takes the leftover space, keeping the items packed to the
            // left.
            horizontal_layout.Cells.Add(new Eto.Forms.TableCell(null, true));
          }
        }
        if (m_list.Count == 1)
        {
          horizontal_layout.Cells.Add(new Eto.Forms.TableCell(m_list[0], false));
          horizontal_layout.Cells.Add(null);
        }

        layout = new Eto.Forms.TableLayout();
        // The back button appears only when the selected content has a grandparent, which is the
        // node the back action selects.
        if (item_data.Content.Parent != null && item_data.Content.Parent.Parent != null)
        {
          layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(left_panel, false), new Eto.Forms.TableCell(m_back_button, false), new Eto.Forms.TableCell(horizontal_layout, true)));
          bBackButton = true;
        }
        else
        {
          layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(left_panel, false), new Eto.Forms.TableCell(horizontal_layout, true)));
        }
      }
      #endregion
      
      #region border

      // The frame is a top line, a middle row with the content between two side lines, and a
      // bottom line. The side lines are two pixels shorter than the view.
      var top_border = new Border(BorderType.Top, Width);
      var bottom_border = new Border(BorderType.Bottom, Width);
      var left_border = new Border(BorderType.Left, Height - 2);
      var right_border = new Border(BorderType.Left, Height - 2);
      
      var table = new Eto.Forms.TableLayout();
      table.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(left_border, false),new Eto.Forms.TableCell(layout, true),new Eto.Forms.TableCell(right_border, false)));

      var all_layout = new Eto.Forms.TableLayout();
      all_layout.Rows.Add(new Eto.Forms.TableRow(top_border));
      all_layout.Rows.Add(new Eto.Forms.TableRow(table));
      all_layout.Rows.Add(new Eto.Forms.TableRow(bottom_border));
      #endregion

      Content = all_layout;
    }

    ItemUI CreateBreadCrumbContentItem(RenderContent content)
    {
      return new ItemUI(content);
    }
    
    bool ShowBackButton(RenderContent content)
    {
      if (content.Parent != null)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Records the clicked item's content before forwarding, so BreadCrumb receives it as the
    /// sender.
    /// </summary>
    void ItemArrowClicked(Object sender, PropertyChangedEventArgs e)
    {
      ItemUI item = (ItemUI)sender;
      m_clicked_content = item.RenderContent;

      OnItemClicked(e.PropertyName);
    }

    /// <summary>
    /// Forwards the back button's event name. The sender is whatever content was clicked last, and
    /// BreadCrumb's back branch does not read it.
    /// </summary>
    void BackButtonClicked(Object sender, PropertyChangedEventArgs e)
    {
      OnItemClicked(e.PropertyName);
    }

    /// <summary>
    /// Raises ItemClicked with the given name. Called with no argument, it would send the caller's
    /// member name instead.
    /// </summary>
    void OnItemClicked([System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
    {
      if (ItemClicked != null)
      {
        ItemClicked(m_clicked_content, new PropertyChangedEventArgs(memberName));
      }
    }
  }
}
