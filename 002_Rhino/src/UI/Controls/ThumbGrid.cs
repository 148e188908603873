/*
 * Lays out a list of ThumbWithLabel controls as a wrapping grid inside a Scrollable and handles
 * their selection, keyboard navigation, drag-over feedback and in-place renaming. Setting
 * ThumbList moves each thumb's OnThumbEvent and title KeyDown handlers onto this grid and rebuilds
 * the layout; size changes rebuild it only when the number of thumbs per row changes. Thumb mouse
 * events arrive through OnThumbEvent and update InternalSelected flags, while the panel's own
 * OnMouseDown and OnMouseUp share two flags to tell clicks on empty space from thumb clicks. Drop
 * hit testing widens each thumb by half the spacing and stretches it to its row's height, adding
 * the scroll offset on macOS. Renames run through a borderless NameEditForm placed over the title,
 * with renaming and renamed events raised around it.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Runtime;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Internal class, DO NOT USE!
  /// </summary>
  internal class ThumbGrid : Panel
  {
    /// <summary>
    /// The renaming and renamed handlers share ItemRenamedEventArgs; a renaming handler can set
    /// cancel to keep the edit box from opening.
    /// </summary>
    public delegate void ItemRenamedEventHandler(object sender, ItemRenamedEventArgs e);
    public delegate void ItemRenamingEventHandler(object sender, ItemRenamedEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender, EventArgs e);
    public delegate void ContextMenuEventHandler(object sender, EventArgs e);
    public delegate void ThumbContextMenuEventHandler(object sender, EventArgs e);
    public delegate void ThumbClickHandler(object sender, ThumbEventArgs e);
    public delegate void DeleteKeyHandler(object sender, EventArgs e);

    /// <summary>
    /// Internal class, please do not use
    /// </summary>
    public class ItemRenamedEventArgs : EventArgs
    {
      /// <summary>
      /// RenameItemDlg fills these with both names empty before editing, and OnLabelEditClosed
      /// fills them with the edited name and the thumb's current title after editing.
      /// </summary>
      public string old_name;
      public string new_name;
      public ThumbWithLabel thumb;
      /// <summary>
      /// Read only after OnItemRenamingEvent returns, where true stops RenameItemDlg from opening
      /// the edit form; after a rename the value is not read.
      /// </summary>
      public bool cancel = false;
    }

    /// <summary>
    /// Raised by DeselectAll when notifying, by OnThumbEvent after selection changes, and by
    /// OnMouseUp on a primary click that did not start on a thumb.
    /// </summary>
    public event SelectionChangedEventHandler OnSelectionChangedEvent;
    public event ContextMenuEventHandler OnContextMenuEvent;
    public event ThumbContextMenuEventHandler OnThumbContextMenuEvent;
    /// <summary>
    /// Raised only for double clicks on a thumb, with the thumb rather than the grid as sender.
    /// </summary>
    public event ThumbClickHandler OnThumbClick;
    /// <summary>
    /// Raised when a thumb title gets Delete, or Backspace on macOS; the grid itself removes
    /// nothing.
    /// </summary>
    public event DeleteKeyHandler OnDeleteKey;
    public event ItemRenamingEventHandler OnItemRenamingEvent;
    public event ItemRenamedEventHandler OnItemRenamedEvent;

    /// <summary>
    /// The grid subscribes to each thumb's events while it holds the list, and layout writes each
    /// thumb's Size, ThumbSize, RowIndex and ColumnIndex.
    /// </summary>
    private List<ThumbWithLabel> m_thumbs_list;
    /// <summary>
    /// Applied to the Scrollable only when InitializeLayout next builds one; setting Border alone
    /// leaves the current view unchanged.
    /// </summary>
    BorderType m_border = BorderType.None;
    public bool AllowNameEdit
    {
      get { return m_bAllowNameEdit; }
      set { m_bAllowNameEdit = value; }
    }

    public BorderType Border
    {
      get
      {
        return m_border;
      }
      set
      {
        m_border = value;
      }
    }

    /// <summary>
    /// Write-only; scrolls so the given zero-based row is at the top, and does nothing when the row
    /// is not below the outer table's row count.
    /// </summary>
    public int ScrollToRow
    {
      set { InternalScrollToRow(value); }
    }

    /// <summary>
    /// Holds the zero-based index of the last row built by InitializeLayout, so a grid of three
    /// rows gives 2, and an empty list gives -1.
    /// </summary>
    public int Rows
    {
      get { return m_rows; } 
    }

    public int Columns
    {
      get { return m_thumbs_per_row; }
    }

    /// <summary>
    /// Computed by CalculateNumberPerRow from the current width and never left at 0 by it.
    /// </summary>
    int m_thumbs_per_row;
    int m_rows;
    int m_padding;
    int m_spacing;
    Size m_size_thumb;
    Scrollable m_scrollable;
    ThumbWithLabel m_last_selected_thumb;
    NameEditForm m_label_edit;
    bool m_bAllowNameEdit;
    /// <summary>
    /// OnThumbEvent sets m_thumb_con_event on a thumb mouse down; OnMouseDown copies it into
    /// m_on_thumb_click, and OnMouseUp clears m_thumb_con_event and reads m_on_thumb_click to
    /// decide whether the click was on empty space.
    /// </summary>
    bool m_on_thumb_click;
    bool m_thumb_con_event;
    TableLayout m_thumb_view;

    /// <summary>
    /// UnsetColor means no override, and CalculateBackgroundColor then falls back to the system
    /// control background.
    /// </summary>
    private Color _overideBackgroundColor = ThumbWithLabel.UnsetColor;

    /// <summary>
    /// Layout here returns early because the list is still null; it runs again when ThumbList is
    /// set or a resize changes the column count.
    /// </summary>
    public ThumbGrid()
    {
      m_bAllowNameEdit = true;
      InitializeComponents();
      InitializeLayout();
      LoadComplete += OnLoadComplete;
      UnLoad += OnUnLoad;
    }

    void OnLoadComplete(object sender, EventArgs e)
    {
      RegisterControlEvents();
    }

    void OnUnLoad(object sender, EventArgs e)
    {
      UnRegisterControlEvents();
    }

    /// <summary>
    /// Both hooks run on load and unload but attach nothing; thumb handlers are attached in the
    /// ThumbList setter instead.
    /// </summary>
    void RegisterControlEvents()
    {
    }

    void UnRegisterControlEvents()
    {
    }

    /// <summary>
    /// Read by layout and hit testing; a new value reaches the table only at the next
    /// InitializeLayout.
    /// </summary>
    public int Spacing
    {
      get { return m_spacing; }
      set { m_spacing = value; }
    }

    public List<ThumbWithLabel> ThumbList
    {
      get { return m_thumbs_list; }
      set 
      {
        // The anchor for shift-click range selection is cleared because it may not belong to the
        // new list.
        m_last_selected_thumb = null;

        // Handlers come off the old thumbs first, so a thumb present in both lists ends up
        // subscribed once rather than twice.
        if (m_thumbs_list != null)
        {
          foreach (ThumbWithLabel thumb in m_thumbs_list)
          {
            thumb.OnThumbEvent -= OnThumbEvent;
            thumb.TitleControl.KeyDown -= OnKeyDown;
          }
        }
        
        m_thumbs_list = value;

        if (m_thumbs_list != null)
        {
          foreach (ThumbWithLabel thumb in m_thumbs_list)
          {
            thumb.OnThumbEvent += OnThumbEvent;
            thumb.TitleControl.KeyDown += OnKeyDown;
          }
        }

        // Rebuilds the grid for the new thumbs; this returns early while the control has no size.
        InitializeLayout();
      }
    }

    /// <summary>
    /// Used as the column width in CalculateNumberPerRow and copied into every thumb's Size and
    /// ThumbSize on the next layout.
    /// </summary>
    public Size ThumbSize
    {
      get { return m_size_thumb; }
      set { m_size_thumb = value; }
    }

    /// <summary>
    /// Clears InternalSelected on every non-null thumb. With bNotify the shift-click anchor is also
    /// dropped, focus returns to Rhino's main window and SelectionChanged is raised; without it
    /// only the flags change, as callers in this class do before setting a new selection
    /// themselves.
    /// </summary>
    public void DeselectAll(bool bNotify)
    {
      if (m_thumbs_list != null)
      {
        foreach (ThumbWithLabel thumb in m_thumbs_list)
        {
          if (thumb != null)
            thumb.InternalSelected = false;
        }
      }

      if (bNotify)
      {
        m_last_selected_thumb = null;
        RhinoApp.SetFocusToMainWindow();
      }


      if (bNotify)
        OnSelectionChangedEventOccured(EventArgs.Empty);
    }

    /// <summary>
    /// Uses Equals, so the given thumb keeps whatever selection state it had; this method never
    /// sets it.
    /// </summary>
    public void DeselectAllExcept(ThumbWithLabel thumb)
    {
      if (m_thumbs_list != null)
      {
        foreach (ThumbWithLabel t in m_thumbs_list)
        {
          if (t != null)
          {
            if (!thumb.Equals(t))
              t.InternalSelected = false;
          }
        }
      }
    }

    public void StartDragging(DragEventArgs e)
    {
      
    }

    /// <summary>
    /// Gives drop-position feedback: the thumb under the pointer is widened by 20 pixels and padded
    /// 20 pixels on whichever half the pointer is over, and every other thumb goes back to
    /// ThumbSize with no padding. GetDragInfo splits thumbs into the same halves to pick the insert
    /// index.
    /// </summary>
    public void Dragging(DragEventArgs e)
    {
      Point pt = new Point(e.Location);

      // On macOS the location is offset by the scroll position before comparing with thumb bounds;
      // other platforms use it as given.
      if (HostUtils.RunningOnOSX)
      {
        pt.Y += Scrollable().ScrollPosition.Y;
        pt.X += Scrollable().ScrollPosition.X;
      }
        
      for (int i = 0; i < ThumbList.Count; i++)
      {
        ThumbWithLabel thumb = ThumbList[i];

        Rectangle r = thumb.Bounds;

        // Half the spacing on each side covers the gaps between neighbours, so with spacing 10 a
        // 100-wide thumb tests as 110 wide and a point between two thumbs still hits one.
        int pad = m_spacing / 2;
        r.Inflate(pad, pad);

        // Top and bottom come from the parent row, so a point anywhere in the row's height still
        // hits a thumb shorter than the row.
        Rectangle r2 = thumb.Parent.Bounds;
        r.Top = r2.Top;
        r.Bottom = r2.Bottom;

        if (r.Contains(pt))
        {
          // Converts the point into the thumb's own coordinates to decide which half it lies in.
          Point pt2 = new Point(thumb.PointFromScreen(PointToScreen(pt)));

          if (pt2.X < (r.Width / 2))
          {
            thumb.Layout.Padding = new Padding(20, 0, 0, 0);
            thumb.Size = new Size(ThumbSize.Width + 20, ThumbSize.Height);
          }
          else
          {
            thumb.Layout.Padding = new Padding(0, 0, 20, 0);
            thumb.Size = new Size(ThumbSize.Width + 20, ThumbSize.Height);
          }
        }
        else
        {
          thumb.Layout.Padding = new Padding(0, 0, 0, 0);
          thumb.Size = new Size(ThumbSize.Width, ThumbSize.Height);
        }
      }
    }

    /// <summary>
    /// Restores every thumb to ThumbSize with no padding, undoing the feedback left by Dragging.
    /// </summary>
    public void ResetDragging(DragEventArgs e)
    {
      for (int i = 0; i < ThumbList.Count; i++)
      {
        ThumbWithLabel thumb = ThumbList[i];

        thumb.Layout.Padding = new Padding(0, 0, 0, 0);
        thumb.Size = new Size(ThumbSize.Width, ThumbSize.Height);
      }
    }

    /// <summary>
    /// Uses the same widened, row-height hit test as Dragging and GetDragInfo; returns the first
    /// thumb containing the point, or null over empty space.
    /// </summary>
    public ThumbWithLabel GetThumbOnLocation(Point pt)
    {
      if (HostUtils.RunningOnOSX)
      {
        pt.Y += Scrollable().ScrollPosition.Y;
        pt.X += Scrollable().ScrollPosition.X;
      }
        
      for (int i = 0; i < ThumbList.Count; i++)
      {
        ThumbWithLabel thumb = ThumbList[i];

        Rectangle r = thumb.Bounds;

        int pad = m_spacing / 2;
        r.Inflate(pad, pad);

        Rectangle r2 = thumb.Parent.Bounds;
        r.Top = r2.Top;
        r.Bottom = r2.Bottom;

        if (r.Contains(pt))
        {
          return thumb;
        }
      }

      return null;
    }

    public Scrollable Scrollable()
    {
      return m_scrollable;
    }

    /// <summary>
    /// Opens the rename box over the title without raising OnItemRenamingEvent, unlike
    /// RenameItemDlg; closing it still goes through OnLabelEditClosed and raises
    /// OnItemRenamedEvent.
    /// </summary>
    public void Edit(ThumbWithLabel twl)
    {
      NameEditForm name = new NameEditForm(twl);

      m_label_edit = name;
      name.Closed += OnLabelEditClosed;

      int edit_height = m_label_edit.Height;
      PointF pt = twl.TitleControl.PointToScreen(new PointF(0, 0));
      // Raises the box 5 pixels, matching the form being 5 pixels taller than the title.
      pt.Y -= 5;

      m_label_edit.Location = new Point(pt);

      m_label_edit.Show();
    }

    /// <summary>
    /// Returns the first thumb whose Title equals name with ordinal comparison, or null when none
    /// matches.
    /// </summary>
    public ThumbWithLabel Find(string name)
    {
      foreach (ThumbWithLabel t in m_thumbs_list)
      {
        if (t.Title == name)
          return t;
      }
      return null;
    }

    /// <summary>
    /// When no thumb is hit, m_thumb stays null and both indexes stay -1; m_insert_before_index is
    /// also -1 when dropping after the last thumb.
    /// </summary>
    public class ThumbGridDragInfo
    {
      public ThumbWithLabel m_thumb = null;
      public int m_thumb_index = -1;
      public int m_insert_before_index = -1;
    }
    public ThumbGridDragInfo GetDragInfo(DragEventArgs e)
    {
      ThumbGridDragInfo info = new ThumbGridDragInfo();

      Point pt = new Point(e.Location);

      if (HostUtils.RunningOnOSX)
      {
        pt.Y += Scrollable().ScrollPosition.Y;
        pt.X += Scrollable().ScrollPosition.X;
      }
        
      for (int i = 0; i < ThumbList.Count; i++)
      {
        ThumbWithLabel thumb = ThumbList[i];

        Rectangle r = thumb.Bounds;

        int pad = m_spacing / 2;
        r.Inflate(pad, pad);

        Rectangle r2 = thumb.Parent.Bounds;
        r.Top = r2.Top;
        r.Bottom = r2.Bottom;

        if (r.Contains(pt))
        {
          info.m_thumb = thumb;
          info.m_thumb_index = i;

          Point pt2 = new Point(thumb.PointFromScreen(PointToScreen(pt)));

          // The left half inserts before this thumb, the right half before the next one. Example
          // with 5 thumbs: the right half of index 2 gives 3, and the right half of index 4 gives
          // -1, meaning after the end.
          if (pt2.X < (r.Width / 2))
          {
            info.m_insert_before_index = i;
          }
          else
          {
            int pos = i + 1;
            if (pos >= ThumbList.Count)
              pos = -1;
            info.m_insert_before_index = pos;
          }

          return info;
        }
      }

      return info;
    }

    /// <summary>
    /// Only a change in thumbs per row forces a rebuild; a resize that keeps the column count keeps
    /// the existing table.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      int nprr = m_thumbs_per_row;

      CalculateNumberPerRow();
      if (nprr != m_thumbs_per_row)
        InitializeLayout();
    }

    /// <summary>
    /// Adds up, for each row before the target, its tallest thumb's RealSize height plus the
    /// spacing, then scrolls vertically to that total and keeps the horizontal position. Example:
    /// rows 120 and 130 tall with spacing 4 put row 2 at y = 258.
    /// </summary>
    void InternalScrollToRow(int row)
    {
      if (m_thumb_view == null)
        return;
      
      int view_rows_count = m_thumb_view.Rows.Count;

      int yy = 0;

      if (row < view_rows_count)
      {
        for (int i = 0; i < row; i++)
        {
          // Each outer row holds a nested TableLayout in its first cell, and that layout's single
          // row carries the thumbs.
          TableRow tr = (m_thumb_view.Rows[i].Cells[0].Control as TableLayout).Rows[0];

          int max_height = 0;
          foreach (TableCell tc in tr.Cells)
          {
            ThumbWithLabel twl = tc.Control as ThumbWithLabel;
            if (twl != null)
            {
              if (twl.RealSize.Height > max_height)
                max_height = twl.RealSize.Height;
            }
          }
          yy += max_height + m_spacing;

        }

        m_scrollable.ScrollPosition = new Point(m_scrollable.ScrollPosition.X, yy);
      }
    }

    /// <summary>
    /// Width minus both paddings, divided by thumb width plus spacing, using integer division.
    /// Example: width 500, padding 0, thumb 100 and spacing 10 give 500 / 110 = 4 columns; a width
    /// too narrow for one is raised to 1.
    /// </summary>
    void CalculateNumberPerRow()
    {
      int thumb_width_with_spacing = m_size_thumb.Width + m_spacing;

      m_thumbs_per_row = ((Width - (2 * m_padding)) / thumb_width_with_spacing);

      if (m_thumbs_per_row == 0)
        m_thumbs_per_row = 1;
    }
        
    /// <summary>
    /// An equal value returns early; otherwise the panel's BackgroundColor is recomputed at once.
    /// </summary>
    internal Color OverrideBackgroundColor
    {
      get => _overideBackgroundColor;
      set
      {
        if (value == _overideBackgroundColor)
        {
          return;
        }

        _overideBackgroundColor = value;

        BackgroundColor = CalculateBackgroundColor;
      }
    }

    Color CalculateBackgroundColor
        => OverrideBackgroundColor == ThumbWithLabel.UnsetColor ? SystemColors.ControlBackground : OverrideBackgroundColor;
    /// <summary>
    /// Padding starts at 0 and nothing in this class changes it; spacing starts at 0 until Spacing
    /// is set.
    /// </summary>
    void InitializeComponents()
    {
      m_last_selected_thumb = null;
      BackgroundColor = CalculateBackgroundColor;

      m_padding = 0;
      m_spacing = 0;
    }

    /// <summary>
    /// Builds a fresh table on every call: each run of m_thumbs_per_row thumbs becomes one row
    /// wrapped in its own TableLayout, each thumb gets its RowIndex and ColumnIndex, and the table
    /// goes into a new Scrollable that replaces this panel's content. Example: 7 thumbs at 3 per
    /// row give rows 0, 1 and 2 holding 3, 3 and 1 thumbs.
    /// </summary>
    void InitializeLayout()
    {
      if (m_thumbs_list == null)
        return;

      // Skips only when both dimensions are non-positive; the column count itself depends on
      // Width.
      if (Width <= 0 && Height <= 0)
        return;

      m_thumb_view = new TableLayout();
      m_thumb_view.Padding = new Padding(m_padding);
      m_thumb_view.Spacing = new Size(m_spacing, m_spacing);

      CalculateNumberPerRow();
      if (m_thumbs_per_row < 0)
        return;

      TableRow row = null;
      int row_counter = -1;
      int column_counter = -1;
      for (int i = 0; i < m_thumbs_list.Count; i++)
      {
        ThumbWithLabel twl = m_thumbs_list[i];

        column_counter++;
        // A new row starts at each multiple of the column count, and the finished previous row is
        // added to the table first.
        if (i % m_thumbs_per_row == 0)
        {
          if (row != null)
          {
            row.Cells.Add(null);
            var l = new TableLayout();
            l.Spacing = new Size(this.m_spacing, this.m_spacing);
            l.Rows.Add(row);
            m_thumb_view.Rows.Add(l);
          }

          row = new TableRow();
          row_counter++;
          column_counter = 0;
        }

        row.Cells.Add(new TableCell(twl));

        twl.RowIndex = row_counter;
        twl.ColumnIndex = column_counter;
      }

      // The last row index, or -1 for an empty list.
      m_rows = row_counter;

      if (row != null)
        row.Cells.Add(null);

      var last = new TableLayout();
      last.Spacing = new Size(this.m_spacing, this.m_spacing);
      last.Rows.Add(row);
      m_thumb_view.Rows.Add(last);

      m_thumb_view.Rows.Add(null);

      var stack_lo = new StackLayout{Orientation = Orientation.Vertical, HorizontalContentAlignment = HorizontalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Top, Width = 1};

      // The old scroll position is restored on the new Scrollable so a rebuild, such as after a
      // resize, does not jump back to the top.
      Point old_scroll_pos = new Point() ;
      if (m_scrollable != null)
        old_scroll_pos = m_scrollable.ScrollPosition;

      m_scrollable = new Scrollable();
      stack_lo.Items.Add(new StackLayoutItem(m_thumb_view, true));
      m_scrollable.Content = stack_lo;
      m_scrollable.Padding = new Padding(2);
      m_scrollable.Border = m_border;
      this.Content = m_scrollable;

      // Every thumb is sized to m_size_thumb, which also returns any thumb widened by Dragging to
      // its normal width.
      foreach (ThumbWithLabel thumb in m_thumbs_list)
      {
        thumb.Size = m_size_thumb;
        thumb.ThumbSize = m_size_thumb;
      }

      m_scrollable.ScrollPosition = old_scroll_pos;
    }

    /// <summary>
    /// Handles clicks on the panel itself. A secondary click raises the grid's context menu event;
    /// a primary click not started on a thumb clears the selection unless a rename box is open,
    /// then raises SelectionChanged.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Cleared so the next press on empty space is not taken for a thumb press.
      m_thumb_con_event = false;

      if (MouseButtons.Alternate == e.Buttons)
        OnContextMenuEventOccured(new EventArgs());
      if (MouseButtons.Primary == e.Buttons)
      {
        if (!m_on_thumb_click)
        {
          if (m_label_edit is null)
          {
            DeselectAll(false);
            RhinoApp.SetFocusToMainWindow();
          }

          m_on_thumb_click = false;

          // The MouseEventArgs is passed through as the event data.
          if (OnSelectionChangedEvent != null)
            OnSelectionChangedEvent(this, e);
        }
      }
    }

    /// <summary>
    /// Records in m_on_thumb_click whether OnThumbEvent has flagged a thumb mouse down since the
    /// last mouse up.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      if (m_thumb_con_event == false)
        m_on_thumb_click = false;
      else
        m_on_thumb_click = true;

      // soo the window does not close when clicked?
      // RH-60666
      if (HostUtils.RunningOnOSX)
        e.Handled = true;
     
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
    }

    void OnSelectionChangedEventOccured(EventArgs e)
    {
      if (OnSelectionChangedEvent == null)
        return;

      OnSelectionChangedEvent(this, e);
    }

    void OnContextMenuEventOccured(EventArgs e)
    {
      if (OnContextMenuEvent == null)
        return;

      OnContextMenuEvent(this, e);
    }

    void OnThumbContextMenuEventOccured(EventArgs e)
    {
      if (OnThumbContextMenuEvent == null)
        return;

      OnThumbContextMenuEvent(this, e);
    }

    /// <summary>
    /// Stops counting at the second selected thumb; true means two or more are selected.
    /// </summary>
    bool IsMultipleSelected()
    {
      int count = 0;
      bool ret = false;

      //count selected thumbs
      foreach (ThumbWithLabel thumb in m_thumbs_list)
      {
        if (thumb.InternalSelected)
          count++;

        if (count > 1)
        {
          ret = true;
          break;
        }
      }

      return ret;
    }

    /// <summary>
    /// Handles keys pressed while a thumb title has focus. Arrow keys move the selection through
    /// the list or grid, Delete (Backspace on macOS) raises OnDeleteKey, and other keys that are
    /// not modifiers are handed to Rhino's main window.
    /// </summary>
    void OnKeyDown(object sender, KeyEventArgs e)
    {
      bool b_next = false;
      int index = 0;

      Keys key_delete = Keys.Delete;
      if (HostUtils.RunningOnOSX)
        key_delete = Keys.Backspace;

      // Right finds the first selected thumb, clears it, then selects and focuses the next
      // non-null thumb; when that first selected thumb is the last in the list nothing changes.
      // Example: with thumb 2 of 5 selected, thumb 3 becomes selected.
      if (Keys.Right == e.Key)
      {
        foreach (ThumbWithLabel t in m_thumbs_list)
        {
          if (t != null)
          {
            if (b_next)
            {
              t.InternalSelected = true;
              t.TitleControl.Focus();
              break;
            }
            else
            {
              if (t.InternalSelected)
              {
                if (index == m_thumbs_list.Count - 1)
                  break;
                else
                {
                  t.InternalSelected = false;
                  b_next = true;
                }
              }
              index++;
            }
          }
        }

        e.Handled = true;
        return;
      }

      // Left moves back one only when an unselected thumb comes before the first selected one; if
      // the first thumb is selected, cancel is still true and nothing moves. Example: with thumb 2
      // selected, thumb 1 becomes selected and thumb 2 is cleared.
      if (Keys.Left == e.Key)
      {
        ThumbWithLabel prevThumb = null;
        bool cancel = true;

        foreach (ThumbWithLabel t in m_thumbs_list)
        {
          if (t != null)
          {
            if (t.InternalSelected)
            {
              if (cancel)
                break;

              if (prevThumb != null)
              {
                prevThumb.InternalSelected = true;
                prevThumb.TitleControl.Focus();
                t.InternalSelected = false;
                break;
              }
            }
            else
            {
              cancel = false;
            }

            prevThumb = t;
            index++;
          }
        }
        
        e.Handled = true;
        return;
      }else if (e.Key == Keys.Up || e.Key == Keys.Down)
      {
        // Up and Down read the sender's grid position from layout and select the thumb in the same
        // column one row away; when none exists, such as above the first row or below a shorter
        // last row, the selection stays.
        CustomLabel label = sender as CustomLabel;

        if (label != null)
        {
          ThumbWithLabel twl = label.ParentControl as ThumbWithLabel;
          if (twl != null)
          {
            int row = twl.RowIndex;
            int col = twl.ColumnIndex;

            if (e.Key == Keys.Up)
            {
              row -= 1;
            }
          
            if (e.Key == Keys.Down)
            {
              row += 1;
            }

            foreach (ThumbWithLabel t in m_thumbs_list)
            {
              if (t != null)
              {
                if ((t.RowIndex == row) && (t.ColumnIndex == col))
                {
                  t.InternalSelected = true;
                  t.TitleControl.Focus();
                  twl.InternalSelected = false;
                  break;
                }
              }
            }
          }
        }

        e.Handled = true;
        return;
      }
      else if (key_delete == e.Key)
      {
        e.Handled = true;

        if (OnDeleteKey != null)
          OnDeleteKey(this, new EventArgs());
      }      
      else if (!(Keys.Shift == e.Key || Keys.LeftShift == e.Key || Keys.RightShift == e.Key ||
                Keys.Control == e.Key || Keys.LeftControl == e.Key || Keys.RightControl == e.Key || 
                Keys.Enter == e.Key || Keys.Application == e.Key || Keys.LeftApplication == e.Key || Keys.RightApplication == e.Key))
      {
        // Reached for any key other than the modifiers, Enter and the menu keys: focus goes to the
        // main window, and on Windows a key whose name is a single character is sent on as a
        // keystroke, so typing over the grid is passed on to Rhino.
        RhinoApp.SetFocusToMainWindow();
        String sending = e.Key.ToString();
        if (HostUtils.RunningOnWindows && sending.Length < 2)
          RhinoApp.SendKeystrokes(sending, false);
      }
    }

    /// <summary>
    /// Handles mouse events raised by each thumb. Primary mouse down picks or extends the selection
    /// by modifier, secondary mouse down makes sure the thumb is selected before raising the thumb
    /// context menu event, primary mouse up without modifiers narrows the selection to that thumb,
    /// and a double click is forwarded as OnThumbClick.
    /// </summary>
    void OnThumbEvent(object sender, ThumbEventArgs e)
    {
      if (e.ClickTypeValue == ThumbClickType.MouseDown)
      {
        ThumbWithLabel tl = sender as ThumbWithLabel;
        // Tells OnMouseDown that this press started on a thumb.
        m_thumb_con_event = true;

        // The state before this click decides below whether a label click starts a rename or
        // raises SelectionChanged.
        bool b_title_selected = tl.InternalSelected;

        if (MouseButtons.Primary == e.MouseEventValues.Buttons)
        {
          
          // The toggle modifier is Control, or the Application key on macOS.
          Keys key_select_all = Keys.Control;
          if (HostUtils.RunningOnOSX)
            key_select_all = Keys.Application;

          if (Keys.None == e.MouseEventValues.Modifiers)
          {
            // A plain click on an unselected thumb clears the others; on a selected thumb it
            // clears them only when it is the sole selection, so a multi-selection survives until
            // mouse up.
            if (!tl.InternalSelected)
              DeselectAllExcept(tl);
            if (!IsMultipleSelected())
              DeselectAllExcept(tl);
            
            tl.InternalSelected = true;            
          }
          else if (key_select_all == e.MouseEventValues.Modifiers)
          {
           
            // Toggles only this thumb and leaves the others as they are.
            tl.InternalSelected = !tl.InternalSelected;
          }
          else if (Keys.Shift == e.MouseEventValues.Modifiers)
          {

            // Shift selects the inclusive range between the anchor m_last_selected_thumb and the
            // clicked thumb, then puts focus on the anchor. Example: anchor 2 and click 5 select 2
            // through 5 and clear the rest; with no anchor in the list only the clicked thumb is
            // added.
            tl.InternalSelected = true;

            // grab indecies and set them selected
            int index_last_selected = m_thumbs_list.IndexOf(m_last_selected_thumb);

            int index_selected = m_thumbs_list.IndexOf(tl);

            if (index_last_selected >= 0 && index_selected >= 0)
            {
              int min = Math.Min(index_last_selected, index_selected);
              int max = Math.Max(index_last_selected, index_selected);

              if (max < m_thumbs_list.Count)
              {
                DeselectAll(false);

                for (int i = min; i <= max; i++)
                {
                  m_thumbs_list[i].InternalSelected = true;
                }
              }

              m_thumbs_list[index_last_selected].InternalSelected = true;
              m_thumbs_list[index_last_selected].TitleControl.Focus();
            }
          }

          // Any selecting click other than Shift makes this thumb the anchor for later range
          // selection.
          if (tl.InternalSelected && (Keys.Shift != e.MouseEventValues.Modifiers))
          {
            if (m_last_selected_thumb != tl)
            {
              m_last_selected_thumb = tl;              
              tl.TitleControl.Focus();
            }
          }

          // A click on the label of an already selected thumb opens the rename box when name
          // editing is allowed; a click on a thumb that was not selected raises SelectionChanged
          // instead.
          if (b_title_selected)
          {
            tl.TitleControl.Focus();

            Point pt = new Point(e.MouseEventValues.Location);
            if (ThumbWithLabel.HitTestResult.Label == tl.HitTest(pt))
            {
              if( m_bAllowNameEdit )
                RenameItemDlg(tl);
            }
          }
          else
          {
            OnSelectionChangedEventOccured(e);
          }
        
        }
        else if (MouseButtons.Alternate == e.MouseEventValues.Buttons)
        {
          e.MouseEventValues.Handled = true;

          // A right click on an unselected thumb first makes it the only selection and the anchor;
          // right-clicking inside a selection keeps it.
          if (!tl.InternalSelected)
          {
            DeselectAll(false);
            tl.InternalSelected = true;
                        
            m_last_selected_thumb = tl;
            tl.TitleControl.Focus();
            OnSelectionChangedEventOccured(e);
          }

          OnThumbContextMenuEventOccured(e);
        }
      }
      if (e.ClickTypeValue == ThumbClickType.MouseUp)
      {
        if (e.MouseEventValues.Buttons == MouseButtons.Alternate)
        {
          e.MouseEventValues.Handled = true;
        }
        if (e.MouseEventValues.Buttons == MouseButtons.Primary)
        {
          // Releasing with no modifiers leaves only this thumb selected, finishing a plain click
          // that kept a multi-selection at mouse down.
          if (e.MouseEventValues.Modifiers == Keys.None)
          {
            ThumbWithLabel tl = sender as ThumbWithLabel;
            tl.InternalSelected = true;

            DeselectAllExcept(tl);
            OnSelectionChangedEventOccured(e);
          }
        }
      }

      if (e.ClickTypeValue == ThumbClickType.MouseDoubleClick)
      {
        if (OnThumbClick != null)
        {
          OnThumbClick(sender, e);
        }
      }
    }

    /// <summary>
    /// Builds the renamed args from the form's Name and the thumb's current Title; this method
    /// leaves the thumb's Title unchanged and does not read cancel afterwards.
    /// </summary>
    void OnLabelEditClosed(object sender, EventArgs e)
    {
      if (m_label_edit == null)
        return;

      if (OnItemRenamedEvent != null)
      {
        ItemRenamedEventArgs args = new ItemRenamedEventArgs();
        args.new_name = m_label_edit.Name;
        args.old_name = m_label_edit.Thumb.Title;
        args.thumb = m_label_edit.Thumb;
        args.cancel = false;

        OnItemRenamedEvent(this, args);
      }

      // Clearing the field lets OnMouseUp clear the selection again on empty-space clicks.
      m_label_edit = null;
    }

    /// <summary>
    /// Raises OnItemRenamingEvent first with empty names so a handler can veto by setting cancel,
    /// then places and shows the edit form the same way Edit does.
    /// </summary>
    void RenameItemDlg(ThumbWithLabel twl)
    {
      if (OnItemRenamingEvent != null)
      {
        ItemRenamedEventArgs args = new ItemRenamedEventArgs();
        args.new_name = "";
        args.old_name = "";
        args.thumb = twl;
        args.cancel = false;

        OnItemRenamingEvent(this, args);

        if (args.cancel)
          return;
      }

      m_label_edit = new NameEditForm(twl);
      m_label_edit.Closed += OnLabelEditClosed;

      int edit_height = m_label_edit.Height;
      PointF pt = twl.TitleControl.PointToScreen(new PointF(0, 0));
      pt.Y -= 5;

      m_label_edit.Location = new Point(pt);

      m_label_edit.Show();
    }

    /// <summary>
    /// Borderless window outside the taskbar, as wide as the thumb's title and 5 pixels taller,
    /// holding one text box seeded with the current title. Name starts as that title and changes
    /// only when Enter is pressed or focus is lost with non-empty text; the grid reads it from the
    /// Closed handler.
    /// </summary>
    class NameEditForm : Form
    {
      ThumbWithLabel m_thumb;
      TableLayout m_layout;
      TextBox m_text_box;
      bool m_closing;
      string m_name;

      public NameEditForm(ThumbWithLabel twl)
      {
        m_thumb = twl;
        m_name = twl.Title;
        m_closing = false;

        WindowStyle = WindowStyle.None;
        ShowInTaskbar = false;
        Maximizable = false;
        Resizable = false;

        BackgroundColor = SystemColors.ControlBackground;

        Width = twl.TitleControl.Width;
        Height = twl.TitleControl.Height + 5;

        m_text_box = new TextBox();
        m_text_box.Text = m_name;

        m_text_box.Font = Rhino.Resources.EtoFonts.NormalFont;
        m_text_box.TextAlignment = TextAlignment.Left;

        m_layout = new TableLayout { Rows = { new TableRow(m_text_box) } };

        Content = m_layout;
      }

      public string Name
      {
        get { return m_name; }
      }

      public ThumbWithLabel Thumb
      {
        get { return m_thumb; }
      }

      /// <summary>
      /// Marks the form as closing before Close so OnLostFocus does not call Close again, and
      /// swallows any exception from closing.
      /// </summary>
      public void Terminate()
      {
        try
        {
          m_closing = true;
          Close();
        }
        catch { }
      }

      void RegisterControlEvents()
      {
        m_text_box.KeyUp += OnTextKeyUp;
      }

      void UnRegisterControlEvents()
      {
        m_text_box.KeyUp -= OnTextKeyUp;
      }


      /// <summary>
      /// The key handler is attached after load and removed on unload, so it works only while the
      /// form is shown.
      /// </summary>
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

      /// <summary>
      /// Enter accepts the text only when it is non-empty and closes; on an empty box it does
      /// nothing and the form stays open. Escape closes and marks the key handled.
      /// </summary>
      void OnTextKeyUp(object sender, KeyEventArgs e)
      {
        if (Keys.Enter == e.Key)
        {
          if (m_text_box.Text.Length > 0)
          {
            string trimmed = m_text_box.Text;

            if (trimmed.CompareTo(m_name) != 0)
              m_name = m_text_box.Text;

            m_closing = true;
            Close();
          }
        }
        else if (Keys.Escape == e.Key)
        {
          e.Handled = true;
          m_closing = true;
          Close();
        }
      }

      /// <summary>
      /// Losing focus commits non-empty text the same way Enter does and closes the form unless a
      /// close is already under way, so clicking elsewhere ends the edit.
      /// </summary>
      protected override void OnLostFocus(EventArgs e)
      {
        string name = m_text_box.Text;

        string trimmed_name = name;
        if (name.Length > 0)
        {
          if (trimmed_name.CompareTo(m_name) != 0)
            m_name = m_text_box.Text;
        }

        if (!m_closing)
          Close();
      }
    }
  }
}
