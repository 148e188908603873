/*
 * Draws a scrollable grid or list of thumbnails inside an Eto Scrollable and turns mouse, keyboard
 * and drag input into selection changes and events for its host. The host assigns an ArrayList of
 * Thumb objects to Items. CreateUI then builds a parallel list of ThumbDrawable cells with
 * rectangles in content coordinates and sets this control's Height so the Scrollable can scroll,
 * and Draw paints only the cells that intersect the visible rectangle, marking them IsHot for the
 * hit tests. During a drag, cells beside the target are shifted 20 pixels to open a gap, and
 * GetDragInfo turns that gap's side and position into an insert index. Nothing is laid out until
 * both controls are loaded and sized, and because m_collection_items is rebuilt on every layout,
 * most methods return early while it is still null.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System;
using System.Collections;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// The control sits inside the Scrollable given to the constructor. Its own Height grows to the
  /// full content height, and the Scrollable supplies the scroll offset that the drag and lookup
  /// methods add to viewport points.
  /// </summary>
  internal class ThumbGridDrawable : Drawable
  {
    #region members

    /// <summary>
    /// Side of the target cell on which the drag gap is opened. Grid dragging uses Left and Right,
    /// list dragging uses Top and Bottom, and None is the value of a fresh ThumbPadding.
    /// </summary>
    internal enum PaddingPosition
    {
      None = 0,
      Left,
      Right,
      Top,
      Bottom,
    }

    /// <summary>
    /// The current drag insertion gap: its rectangle in content coordinates, its side, and the
    /// Position of the cell it was opened beside (-1 when none). A fresh instance replaces it after
    /// a drop.
    /// </summary>
    internal class ThumbPadding
    {
      public PaddingPosition PaddingPosition = PaddingPosition.None;
      public Rectangle Rectangle = Rectangle.Empty;
      public int Position = -1;
    }

    /// <summary>
    /// Signatures for the events below. Click, rename and image requests carry ThumbView argument
    /// types; the others pass plain EventArgs.
    /// </summary>
    public delegate void SelectionChangedEventHandler(object sender, EventArgs e);
    public delegate void ContextMenuEventHandler(object sender, EventArgs e);
    public delegate void ThumbContextMenuEventHandler(object sender, EventArgs e);
    public delegate void ThumbClickHandler(object sender, ThumbView.ThumbEventArgs e);
    public delegate void DeleteKeyHandler(object sender, EventArgs e);
    public delegate void ItemRenamingEventHandler(object sender, ThumbView.ItemRenamedEventArgs e);
    public delegate void ItemRenamedEventHandler(object sender, ThumbView.ItemRenamedEventArgs e);
    internal delegate void ThumbImageHandler(object sender, ThumbView.ThumbImageEventArgs e);

    /// <summary>
    /// Pixel gap between cells. It is used in both grid and list layout, and in placing the drag
    /// gap rectangles.
    /// </summary>
    int m_space_between_items = 4;
    int m_thumb_width = 100;
    int m_thumb_height = 100;
    /// <summary>
    /// Only GetOffSet reads this, as the label part of a grid row height.
    /// </summary>
    int m_label_height = 20;
    /// <summary>
    /// Compared against the thumb width in CreateUI. Thumbs narrower than this value are laid out
    /// with no room for a name label.
    /// </summary>
    public static int NoLabelHeight = 30;
    /// <summary>
    /// Source thumbs from Items. Grid layout skips elements that are not Thumb.
    /// </summary>
    ArrayList m_thumbs;
    /// <summary>
    /// One ThumbDrawable per laid-out thumb, in source order, including hidden ones whose Rect is
    /// empty. It is replaced by every CreateUI, so cells held from an earlier layout no longer
    /// belong to it.
    /// </summary>
    ArrayList m_collection_items;
    Scrollable m_scrollable;
    bool m_loaded;
    /// <summary>
    /// Mouse-down location. OnMouseMove picks no drag item while this still equals PointF.Empty.
    /// </summary>
    PointF m_startLocation = PointF.Empty;
    /// <summary>
    /// Column and row counts from the last grid layout; list layout leaves both unchanged.
    /// </summary>
    int m_current_items_in_full_row;
    int m_number_of_rows;
    ThumbPadding m_padding = new ThumbPadding();
    int m_grid_padding_x = 1;
    int m_grid_padding_y = 1;
    /// <summary>
    /// First and last hot cells found by the most recent Draw. SetHeight uses them on macOS to keep
    /// the view in place when the height changes.
    /// </summary>
    ThumbDrawable m_first_hot_item;
    ThumbDrawable m_last_hot_item;
    /// <summary>
    /// Cell currently under the cursor and the one seen on the previous move. SetItemUnderCursor
    /// compares their IDs to detect when the cursor enters, leaves or changes cells.
    /// </summary>
    ThumbDrawable m_item_under_cursor_during_mouse_move;
    ThumbDrawable m_item_under_cursor_during_mouse_move_old;
    /// <summary>
    /// Set once the tooltip has been shown for the hovered cell, so it is not armed again until the
    /// cursor moves to another cell or leaves.
    /// </summary>
    private bool bToolTipAlreadyShownForItem;
    bool m_bAllowNameEdit = true;
    BorderType m_border_type = BorderType.None;
    bool m_show_thumbnail_bordes = true;
    bool m_display_image = true;
    int m_title_row_amount = 4;
    CustomTip m_tool_tip;
    /// <summary>
    /// Set when CreateUI gets a non-empty visible rectangle and lays out. A real size change clears
    /// it so InitialCreateUI lays out again.
    /// </summary>
    bool m_visible_rectavailable;
    /// <summary>
    /// Cell picked up by a primary-button mouse move. The drag-over methods do nothing while this
    /// is null.
    /// </summary>
    ThumbDrawable m_item_to_drag;
    /// <summary>
    /// Cell the drag gap was last built around. It starts as the dragged cell on the first
    /// drag-over.
    /// </summary>
    ThumbDrawable m_current_item_under_cursor;
    /// <summary>
    /// Which side of a cell the gap is open on. ResetDraggingPadding shifts cells back only when
    /// one of these flags is set.
    /// </summary>
    bool m_bPaddingLeft;
    bool m_bPaddingRight;
    bool m_bPaddingTop;
    bool m_bPaddingBottom;
    /// <summary>
    /// Set when a drag leaves the control, so the next grid drag-over rebuilds the gap even over
    /// the same cell.
    /// </summary>
    bool m_bDragLeft;
    ThumbView.ViewMode m_mode;
    /// <summary>
    /// Open rename form, or null. OnMouseUp does not take focus while it is open.
    /// </summary>
    NameEditForm m_label_edit;
    /// <summary>
    /// Tooltip hide timer (5 s), tooltip start delay (0.5 s), and the repaint timer used after
    /// scrolling when images are requested lazily (0.2 s).
    /// </summary>
    UITimer m_tool_tip_hide_timer;
    UITimer m_tool_tip_start_timer;
    UITimer m_timer;
    /// <summary>
    /// When true, Draw requests images only for visible cells and may release them for cells that
    /// scroll away.
    /// </summary>
    bool m_requestImagesWhenHot = false;
    bool bOnItemClick;
    /// <summary>
    /// Last width and height seen by OnSizeChanged, used to ignore size events that did not change
    /// the size.
    /// </summary>
    int _width;
    int _height;
    
    #endregion

    #region Events

    public event SelectionChangedEventHandler OnSelectionChangedEvent;
    public event ContextMenuEventHandler OnContextMenuEvent;
    public event ThumbContextMenuEventHandler OnThumbContextMenuEvent;
    public event ThumbClickHandler OnThumbClick;
    public event DeleteKeyHandler OnDeleteKey;
    public event ItemRenamingEventHandler OnItemRenamingEvent;
    public event ItemRenamedEventHandler OnItemRenamedEvent;
    internal event ThumbImageHandler OnThumbImage;

    #endregion

    #region Properties

    public bool DisplayImage
    {
      get
      {
        return m_display_image;
      }
      set
      {
        m_display_image = value;
      }
    }

    /// <summary>
    /// Matches by ID rather than by reference, and returns false when nothing is hovered.
    /// </summary>
    public bool IsHovered(ThumbDrawable td)
    {
      if (td == null)
      {
        return false;
      }
      return (m_item_under_cursor_during_mouse_move != null && m_item_under_cursor_during_mouse_move.ID == td.ID);
    }

    public int ThumbWidth
    {
      get
      {
        return m_thumb_width;
      }
      set
      {
        m_thumb_width = value;
      }
    }

    public int ThumbHeight
    {
      get
      {
        return m_thumb_height;
      }
      set
      {
        m_thumb_height = value;
      }
    }

    /// <summary>
    /// The getter returns only the horizontal padding; the setter applies the same value to both
    /// axes.
    /// </summary>
    public int ThumbViewPadding
    {
      get
      {
        return m_grid_padding_x;
      }
      set
      {
        m_grid_padding_x = value;
        m_grid_padding_y = value;
      }
    }

    public bool ShowThumbnailBorders
    {
      get
      {
        return m_show_thumbnail_bordes;
      }
      set
      {
        m_show_thumbnail_bordes = value;
      }
    }

    public int Spacing
    {
      get
      {
        return m_space_between_items;
      }
      set
      {
        m_space_between_items = value;
      }
    }

    /// <summary>
    /// Changing the mode rebuilds the layout at once and takes keyboard focus. Assigning the
    /// current mode does nothing.
    /// </summary>
    public ThumbView.ViewMode Mode
    {
      get
      {
        return m_mode;
      }
      set
      {
        if (m_mode != value)
        {
          m_mode = value;
          CreateUI(GetVisibleRect());
          Focus();
        }
      }
    }

    public bool AllowNameEdit
    {
      get
      {
        return m_bAllowNameEdit;
      }
      set
      {
        m_bAllowNameEdit = value;
      }
    }

    /// <summary>
    /// The value is also pushed to the Scrollable, which draws the actual border.
    /// </summary>
    public BorderType Border
    {
      get { return m_border_type; }
      set
      {
        m_border_type = value;
        m_scrollable.Border = value;
      }
    }

    public bool RequestImagesWhenHot
    {
      get
      {
        return m_requestImagesWhenHot;
      }
      set { m_requestImagesWhenHot = value; }

    }

    /// <summary>
    /// Write-only. It scrolls to the first cell in list order whose Row equals the value, and does
    /// nothing before the first layout or when no cell has that row.
    /// </summary>
    public int ScrollToRow
    {
      set
      {
        if (m_collection_items == null)
        {
          return;
        }
        foreach (ThumbDrawable item in m_collection_items)
        {
          if (item.Row == value)
          {
            InternalScrollToRow(item);
            return;
          }
        }
      }
    }

    public int TitleRowAmount
    {
      get { return m_title_row_amount; }
      set { m_title_row_amount = value; }

    }

    /// <summary>
    /// Both counts describe the last grid layout, so in list mode they can be stale.
    /// </summary>
    public int Rows
    {
      get { return m_number_of_rows; }
    }

    public int Columns
    {
      get { return m_current_items_in_full_row; }
    }

    #endregion

    #region Constructor & Destuctor

    /// <summary>
    /// The Scrollable must be non-null, because its events are hooked at once. The cell's Scroll
    /// and SizeChanged events drive repaints and relayouts. Timer intervals are in seconds, and the
    /// 20 by 20 size is only a starting size until CreateUI sets the height.
    /// </summary>
    public ThumbGridDrawable(Scrollable scroll)
    {
      m_scrollable = scroll;
      m_scrollable.Scroll += new EventHandler<ScrollEventArgs>(OnThumbnailListScroll);
      m_scrollable.SizeChanged += new EventHandler<EventArgs>(OnScrollableSizeChanged);
      m_scrollable.Border = m_border_type;
      m_timer = new UITimer();
      m_timer.Interval = 0.2;
      m_timer.Elapsed += new EventHandler<EventArgs>(OnTimer);
      Size = new Size(20, 20);
      m_tool_tip = new CustomTip();
      m_tool_tip_start_timer = new UITimer();
      m_tool_tip_start_timer.Interval = 0.5;
      m_tool_tip_start_timer.Elapsed += new EventHandler<EventArgs>(OnToolTipStartTimer);

      m_tool_tip_hide_timer = new UITimer();
      m_tool_tip_hide_timer.Interval = 5.0;
      m_tool_tip_hide_timer.Elapsed += new EventHandler<EventArgs>(OnToolTipHideTimer);
      CanFocus = true;
    }

    /// <summary>
    /// Works as a one-shot. It stops itself and posts Invalidate to the UI thread, so a burst of
    /// scroll events within 0.2 s yields one repaint.
    /// </summary>
    void OnTimer(Object sender, EventArgs e)
    {
      m_timer.Stop();
      Eto.Forms.Application.Instance.AsyncInvoke(() =>
      {
        Invalidate();
      });
    }

    /// <summary>
    /// Stops and releases the timers before base disposal. DisposeTimer nulls each field, so a
    /// later call skips it.
    /// </summary>
    ~ThumbGridDrawable()
    {
      DisposeTimer();
      this.Dispose(false);
    }
    /// <summary>
    /// Timers are released only on explicit disposal here; the base class is disposed in both
    /// paths.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        DisposeTimer();
      }
      base.Dispose(disposing);
    }
    #endregion

    /*
  	  * Members: Public
  	  */

    public ArrayList Items
    {
      get
      {
        return m_thumbs;
      }
      // Replaces the source list and lays out at once. Before load, GetVisibleRect is empty, so
      // CreateUI returns and layout waits for OnLoadComplete or a size change.
      set
      {
        m_thumbs = value;
        CreateUI(GetVisibleRect());
      }
    }

    /// <summary>
    /// Hides the tooltip and stops both tooltip timers; the repaint timer is left running.
    /// </summary>
    public void ResetToolTips()
    {
      if (m_tool_tip != null)
      {
        m_tool_tip.Visible = false;
      }
      m_tool_tip_start_timer.Stop();
      m_tool_tip_hide_timer.Stop();
    }
    /// <summary>
    /// Only the first cell whose Thumb equals the argument is updated. A change of Hidden moves
    /// every later cell, so it needs a full relayout; title and image changes need only a repaint.
    /// </summary>
    public void UpdateThumb(Thumb thumb)
    {
      if (m_collection_items == null)
      {
        return;
      }
      foreach (ThumbDrawable td in m_collection_items)
      {
        if (thumb.Equals(td.Thumb))
        {
          td.Image = thumb.Image;
          td.Title = thumb.Title;
          if (td.Hidden != thumb.Hidden)
          {
            td.Hidden = thumb.Hidden;
            CreateUI(GetVisibleRect());
          }
          Invalidate();
          return;
        }
      }
    }
    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
    }
    /// <summary>
    /// Unhooks each handler before disposing its timer and nulls the field, so repeated calls are
    /// no-ops.
    /// </summary>
    private void DisposeTimer()
    {
      if (m_tool_tip_hide_timer != null)
      {
        m_tool_tip_hide_timer.Stop();
        m_tool_tip_hide_timer.Elapsed -= OnToolTipHideTimer;
        m_tool_tip_hide_timer.Dispose();
        m_tool_tip_hide_timer = null;
      }

      if (m_tool_tip_start_timer != null)
      {
        m_tool_tip_start_timer.Stop();
        m_tool_tip_start_timer.Elapsed -= OnToolTipStartTimer;
        m_tool_tip_start_timer.Dispose();
        m_tool_tip_start_timer = null;
      }

      if (m_timer != null)
      {
        m_timer.Stop();
        m_timer.Elapsed -= OnTimer;
        m_timer.Dispose();
        m_timer = null;
      }
    }

    /// <summary>
    /// Fires 5 s after the tooltip was shown and hides it.
    /// </summary>
    private void OnToolTipHideTimer(Object sender, EventArgs e)
    {
      m_tool_tip_hide_timer.Stop();
      ResetToolTips();
    }

    /// <summary>
    /// Fires after the cursor has rested 0.5 s on a cell. It restarts the hide timer so the tip
    /// lives 5 s from now, and marks the cell so moving within it does not re-arm the tip.
    /// </summary>
    private void OnToolTipStartTimer(Object sender, EventArgs e)
    {
      m_tool_tip_start_timer.Stop();
      m_tool_tip_hide_timer.Stop();
      m_tool_tip_hide_timer.Start();
      if (m_tool_tip != null)
      {
        m_tool_tip.Visible = true;
        bToolTipAlreadyShownForItem = true;
      }
    }

    /// <summary>
    /// GetVisibleRect stays empty until m_loaded is set, so the first real layout can happen here,
    /// provided the Scrollable is also loaded and sized.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      m_loaded = true;
      CreateUI(GetVisibleRect());
    }

    /// <summary>
    /// In lazy-image mode the timer is started only if idle, which coalesces scroll events into one
    /// delayed repaint. Otherwise each scroll repaints at once.
    /// </summary>
    void OnThumbnailListScroll(object sender, ScrollEventArgs e)
    {
      if (m_requestImagesWhenHot)
      {
        if (!m_timer.Started)
        {
          m_timer.Start();
        }
      }
      else
      {
        this.Invalidate();
      }
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      Invalidate();
    }

    #region Internal Methods
    /// <summary>
    /// Adds the scroll position to turn the point into content coordinates, then tests only hot
    /// cells. A cell outside the last painted area is never returned.
    /// </summary>
    public ThumbDrawable GetThumbOnLocation(PointF point)
    {
      if (m_collection_items == null)
      {
        return null;
      }
      
      Point p = new Point(point);

      p.Y += m_scrollable.ScrollPosition.Y;
      p.X += m_scrollable.ScrollPosition.X;

      foreach (ThumbDrawable item in m_collection_items)
      {
        if (item.IsHot)
        {
          if (item.Rect.Contains(p))
          {
            return item;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Clears all drag state after a drop. Cell rectangles that were shifted for the gap keep their
    /// shifted positions until the next CreateUI.
    /// </summary>
    public void HandleDragDropEffects(DragEventArgs e)
    {
      m_padding = new ThumbPadding();
      m_item_to_drag = null;
      m_current_item_under_cursor = null;
      m_bPaddingLeft = false;
      m_bPaddingRight = false;
      m_bPaddingTop = false;
      m_bPaddingBottom = false;
      m_bDragLeft = false;
    }

    public void HandleDragEnterEffects(DragEventArgs e)
    {
    }
    /// <summary>
    /// List mode opens gaps above or below cells; grid mode opens them left or right within a row.
    /// </summary>
    public void HandleDragOverEffects(DragEventArgs e)
    {
      if (m_mode == ThumbView.ViewMode.Grid)
      {
        DoGridViewDragging(e.Location);
      }
      else if (m_mode == ThumbView.ViewMode.List)
      {
        DoListViewDragging(e.Location);
      }
    }

    /// <summary>
    /// Moves the shifted cells back and clears the gap flags. m_bDragLeft forces the next grid
    /// drag-over to rebuild the gap. The dragged item is kept in case the drag re-enters.
    /// </summary>
    public void HandleDragLeaveEffects(DragEventArgs e)
    {
      ResetDraggingPadding();
      m_current_item_under_cursor = null;
      m_bPaddingLeft = false;
      m_bPaddingRight = false;
      m_bPaddingTop = false;
      m_bPaddingBottom = false;
      m_bDragLeft = true;
      
      Invalidate();
    }

    /// <summary>
    /// With no insertion target the drop goes after the last item; with no items at all the insert
    /// index stays -1.
    /// </summary>
    public ThumbView.ThumbGridDragInfo GetDragInfo(DragEventArgs e)
    {
      if (m_collection_items == null)
      {
        return null;
      }
      ThumbView.ThumbGridDragInfo info = new ThumbView.ThumbGridDragInfo();
      ThumbDrawable td = null;
      if (Mode == ThumbView.ViewMode.Grid)
      {
        td = GetBeforeThumbGrid();
      }
      if (Mode == ThumbView.ViewMode.List)
      {
        td = GetBeforeThumbList();
      }
      
      // Position counts only non-hidden cells in layout order, so the insert index uses that
      // numbering.
      if (td != null)
      {
        info.m_thumb = td.Thumb;
        info.m_insert_before_index = td.Position;
      }
      else if (m_collection_items.Count > 0)
      {
        // With no target cell, the insert index falls after the last cell; m_thumb is left null.
        td = ((ThumbDrawable)m_collection_items[m_collection_items.Count - 1]);
        if (td != null)
        {
          info.m_thumb = null;
          info.m_insert_before_index = td.Position + 1;
        }
      }
      return info;
    }

    /// <summary>
    /// Returns the first hot cell, in list order, whose top is at or below the gap's top edge. That
    /// is the cell the drop lands before; null means no such cell.
    /// </summary>
    ThumbDrawable GetBeforeThumbList()
    {
      if (m_collection_items == null)
      {
        return null;
      }
      ThumbDrawable before = null;
      foreach (ThumbDrawable I in m_collection_items)
      {
        if (I.IsHot)
        {
          if (I.Rect.Y >= m_padding.Rectangle.Y)
          {
            return I;
          }
        }
      }
      return before;
    }

    /// <summary>
    /// For a Left gap, the target cell itself comes after the drop. For a Right gap, it is the cell
    /// with the next Position. Null when there is no gap, or when the next cell is not hot or does
    /// not exist, and GetDragInfo then appends.
    /// </summary>
    ThumbDrawable GetBeforeThumbGrid()
    {
      if (m_collection_items == null)
      {
        return null;
      }
      if (m_padding.PaddingPosition == PaddingPosition.Left)
      {
        foreach (ThumbDrawable I in m_collection_items)
        {
          if (I.IsHot)
          {
            if (I.Position == m_padding.Position)
            {
              return I;
            }
          }
        }
      }
      else if (m_padding.PaddingPosition == PaddingPosition.Right)
      {
        foreach (ThumbDrawable I in m_collection_items)
        {
          if (I.IsHot)
          {
            if (I.Position == m_padding.Position + 1)
            {
              return I;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Any renaming subscriber can veto by setting cancel; at that point both names are still
    /// empty. The edit form is opened topmost over the cell's name rectangle, converted to screen
    /// coordinates and nudged 1 px right, and its Closed event reports the result.
    /// </summary>
    void RenameItemDlg(ThumbDrawable twl)
    {
      if (OnItemRenamingEvent != null)
      {
        ThumbView.ItemRenamedEventArgs args = new ThumbView.ItemRenamedEventArgs();
        args.new_name = "";
        args.old_name = "";
        args.thumb = twl.Thumb;
        args.cancel = false;
        
        OnItemRenamingEvent(this, args);
        if (args.cancel)
        {
          return;
        }
      }
      m_label_edit = new NameEditForm(twl);
      m_label_edit.Topmost = true;
      m_label_edit.Closed += new EventHandler<EventArgs>(OnLabelEditClosed);
      PointF p3f = new Point(twl.NameRect.Left, twl.NameRect.Top);
      PointF p = PointToScreen(p3f);
      p = PointToScreen(p3f);
      m_label_edit.Location = new Point((int)p.X + 1, (int)p.Y);
      m_label_edit.Show();
    }

    /// <summary>
    /// Screen-relative to monitor-relative conversion. For example, screen point (2100, 300) on a
    /// monitor whose bounds start at (1920, 0) gives (180, 300).
    /// </summary>
    public static Point PointToCurrentScreen(Control self, Point location)
    {
      var monitorBounds = Screen.FromPoint(self.PointToScreen(location)).Bounds;

      var point = self.PointToScreen(location);
      return new Point((int)point.X - (int)monitorBounds.X, (int)point.Y - (int)monitorBounds.Y);
    }
    /// <summary>
    /// Reports the form's Name as the new name and the Thumb's current Title as the old one. The
    /// Thumb is not renamed here. Clearing m_label_edit lets OnMouseUp take focus again.
    /// </summary>
    void OnLabelEditClosed(object sender, EventArgs e)
    {
      if (m_label_edit == null)
      {
        return;
      }
      if (OnItemRenamedEvent != null)
      {
        ThumbView.ItemRenamedEventArgs args = new ThumbView.ItemRenamedEventArgs();
        args.new_name = m_label_edit.Name;
        args.old_name = m_label_edit.Thumb.Title;
        args.thumb = m_label_edit.Thumb;
        args.cancel = false;
        OnItemRenamedEvent(this, args);
      }
      m_label_edit = null;
    }
    #endregion

    #region Dragging
    /// <summary>
    /// Converts the cursor to content coordinates; when cells overlap, the last hot cell containing
    /// it wins. The cursor's half of the cell picks the side: the lower half opens the gap below,
    /// the upper half above. The gap is rebuilt only when the cursor changes cell, crosses to the
    /// half opposite an open gap, or on the first pass. The previous shift is undone first, except
    /// on that first pass where nothing was shifted.
    /// </summary>
    void DoListViewDragging(PointF location)
    {
      if (m_collection_items == null)
      {
        return;
      }
      if (m_item_to_drag != null)
      {
        bool need_update=false;
        ThumbDrawable td = null;

        Point p = new Point(location);
        p.Y += m_scrollable.ScrollPosition.Y;
        p.X += m_scrollable.ScrollPosition.X;

        foreach (ThumbDrawable I in m_collection_items)
        {
          if (I.IsHot)
          {
            if (I.Rect.Contains(p))
            {
              td = I;
            }
          }
        }

        if(td==null)
        {
          return;
        }
        if (m_current_item_under_cursor == null)
        {
          m_current_item_under_cursor = m_item_to_drag;
          need_update = true;
        }

        // Cursor in the lower half while the gap is open above, so the gap must move.
        bool bHide_Top = false;
        if (p.Y > td.Rect.Top + (td.Rect.Height / 2))
        {
          if (m_bPaddingTop)
          {
            bHide_Top = true;
          }
        }

        // Cursor in the upper half while the gap is open below.
        bool bHide_Bottom = false;
        if (p.Y < td.Rect.Top + (td.Rect.Height / 2))
        {
          if (m_bPaddingBottom)
          {
            bHide_Bottom = true;
          }
        }

        if (bHide_Top | bHide_Bottom | need_update | m_current_item_under_cursor.ID != td.ID | (m_current_item_under_cursor == null & td != null))
        {
          if (need_update == false)
          {
            ResetDraggingPadding();
          }
          
          // Gap thickness. It matches the 20 px offsets applied here and undone in
          // ResetDraggingPadding, so changing one requires changing all of them.
          int w = 20;
          if (p.Y > td.Rect.Top + (td.Rect.Height / 2))
          {
           
            // The gap sits one spacing below the target. Every hot cell at or below its top moves
            // down 20 px, and the target stays.
            m_padding.Rectangle = new Rectangle(td.Rect.Left, td.Rect.Bottom + m_space_between_items, td.Rect.Width, w);
            m_padding.PaddingPosition = PaddingPosition.Bottom;
            m_padding.Position = td.Position;

            foreach (ThumbDrawable I in m_collection_items)
            {
              if (I.IsHot)
              {
                if (I.Rect.Y >= m_padding.Rectangle.Y)
                {
                  Rectangle r = I.Rect;
                  r.Offset(0, 20);
                  I.Rect = r;

                  m_bPaddingBottom = true;
                  m_bPaddingTop = false;
                }
              }
            }
          }
          else
          {
          
            // The gap sits spacing plus 20 px above the target's top. Cells strictly below the
            // gap's top move down, and that includes the target.
            m_padding.Rectangle = new Rectangle(td.Rect.Left, td.Rect.Top - m_space_between_items - w, td.Rect.Width, w);
            m_padding.PaddingPosition = PaddingPosition.Top;
            m_padding.Position = td.Position;
            foreach (ThumbDrawable I in m_collection_items)
            {
              if (I.IsHot)
              {
                if (I.Rect.Y > m_padding.Rectangle.Y)
                {
                  Rectangle r = I.Rect;
                  r.Offset(0, 20);
                  I.Rect = r;

                  m_bPaddingTop = true;
                  m_bPaddingBottom = false;
                }
              }
            }
          }
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Grid counterpart of DoListViewDragging. The cursor's half of the cell picks Left or Right,
    /// and only hot cells in the target's row (same Top) move right by 20 px. Other rows are
    /// untouched, so the shifted row may extend past the visible width.
    /// </summary>
    void DoGridViewDragging(PointF location)
    {
      if (m_collection_items == null)
      {
        return;
      }
      if (m_item_to_drag != null)
      {
        bool need_update = false;
        if (m_current_item_under_cursor == null)
        {
          m_current_item_under_cursor = m_item_to_drag;
          need_update = true;
        }

        ThumbDrawable td = null;
        
        Point p = new Point(location);
        p.Y += m_scrollable.ScrollPosition.Y;
        p.X += m_scrollable.ScrollPosition.X;

        foreach (ThumbDrawable I in m_collection_items)
        {
          if (I.IsHot)
          {
            if (I.Rect.Contains(p))
            {
              td = I;
            }
          }
        }

        if(td==null)
        {
          return;
        }

        bool bHideLeft = false;
        if (p.X > td.Rect.Left + (td.Rect.Width / 2))
        {
          if (m_bPaddingLeft)
          {
            bHideLeft = true;
          }
        }
        bool bHideRight = false;
        if (p.X < td.Rect.Left + (td.Rect.Width / 2))
        {
          if (m_bPaddingRight)
          {
            bHideRight = true;
          }
        }

        // m_bDragLeft makes the first drag-over after re-entry rebuild the gap even when nothing
        // else changed.
        if (m_bDragLeft | bHideLeft | bHideRight | need_update | m_current_item_under_cursor.ID != td.ID | (m_current_item_under_cursor == null & td != null))
        {
          if (need_update == false)
          {
            ResetDraggingPadding();
          }
        
          int w = 20;
          if (p.X > td.Rect.Left + (td.Rect.Width / 2))
          {
          
            // The right gap starts two spacings past the target's right edge. Cells in the row
            // whose X plus two spacings reaches the gap move right, so the target itself stays.
            m_padding.Rectangle = new Rectangle(td.Rect.Right + (m_space_between_items * 2), td.Rect.Top, w, td.Rect.Height); 
            m_padding.PaddingPosition = PaddingPosition.Right;
            m_padding.Position = td.Position;

            foreach (ThumbDrawable I in m_collection_items)
            {
              if (I.IsHot)
              {
                if (I.Rect.Top == m_padding.Rectangle.Top)
                {
                  if (I.Rect.X + (m_space_between_items * 2) >= m_padding.Rectangle.X)
                  {
                    Rectangle r = I.Rect;
                    r.Offset(20, 0);
                    I.Rect = r;

                    m_bPaddingLeft = false;
                    m_bPaddingRight = true;
                  }
                }
              }
            }
          }
          else
          {
            
            // Example with spacing 4 and a target at X 105: the gap is 81..100, and row cells with
            // X + 8 > 81 (X > 73) move right 20, so the target goes to 125 and a cell at X 1
            // stays.
            m_padding.Rectangle = new Rectangle(td.Rect.Left - m_space_between_items - w, td.Rect.Top, w, td.Rect.Height);
            m_padding.PaddingPosition = PaddingPosition.Left;
            m_padding.Position = td.Position;
            foreach (ThumbDrawable I in m_collection_items)
            {
              if (I.IsHot)
              {
                if (I.Rect.Top == m_padding.Rectangle.Top)
                {
                  if (I.Rect.X + (m_space_between_items * 2) > m_padding.Rectangle.X)
                  {
                    Rectangle r = I.Rect;
                    r.Offset(20, 0);
                    I.Rect = r;

                    m_bPaddingLeft = true;
                    m_bPaddingRight = false;
                  }
                }
              }
            }
          }
          Invalidate();
          m_bDragLeft = false;
        }
      }
    }

    /// <summary>
    /// Undoes the last gap's shift by moving cells back 20 px. In grid mode this applies to cells
    /// in the gap row to the right of the gap; in list mode, to cells below it. The padding record
    /// and side flags are left for the caller to reset.
    /// </summary>
    void ResetDraggingPadding()
    {
      if (m_collection_items == null)
      {
        return;
      }
      if (m_mode == ThumbView.ViewMode.Grid)
      {
        if ((m_bPaddingLeft) || (m_bPaddingRight))
        {
          foreach (ThumbDrawable I in m_collection_items)
          {
            if (I.IsHot)
            {
              if (I.Rect.Top == m_padding.Rectangle.Top)
              {
                if (I.Rect.X > m_padding.Rectangle.X)
                {
                  Rectangle r = I.Rect;
                  r.Offset(-20, 0);
                  I.Rect = r;
                }
              }
            }
          }
        }
      }
      if (m_mode == ThumbView.ViewMode.List)
      {
        if ((m_bPaddingTop) || (m_bPaddingBottom))
        {
          foreach (ThumbDrawable I in m_collection_items)
          {
            if (I.IsHot)
            {
              if (I.Rect.Y > m_padding.Rectangle.Y)
              {
                Rectangle r = I.Rect;
                r.Offset(0, -20);
                I.Rect = r;
              }
            }
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Empty signals not ready: either control is not loaded, the Scrollable has no size, or
    /// reading it threw. CreateUI and Draw both stop on it. Inflating by 2 vertically grows the
    /// height by 4, so cells touching the edges still count as visible.
    /// </summary>
    Rectangle GetVisibleRect()
    {
      try{
      if (m_loaded && m_scrollable.Loaded && (m_scrollable.Height>0 && m_scrollable.Width>0))
      {
          Rectangle visibleRect = m_scrollable.VisibleRect;
          visibleRect.Inflate(new Size(0, 2));
          return visibleRect;
      }
      return Rectangle.Empty;
      }
      catch(Exception)
      {
        return Rectangle.Empty;
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Draw(e);
    }
    /// <summary>
    /// Lays out only when no layout has succeeded since the last real size change.
    /// </summary>
    public void InitialCreateUI()
    {
      if (m_visible_rectavailable == false)
      {
        CreateUI(GetVisibleRect());
      }
    }
    /// <summary>
    /// Events that report an unchanged size keep the current layout flag; a real change forces
    /// InitialCreateUI to lay out again.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      if (_width != this.Width || _height != this.Height)
      {
        _width = this.Width;
        _height = this.Height;
        m_visible_rectavailable = false;
      }
      InitialCreateUI();
    }
    /// <summary>
    /// Finds the cell for the given Thumb and opens rename directly. Unlike a click on the name,
    /// this path does not check AllowNameEdit.
    /// </summary>
    public void Edit(Thumb twl)
    {
      if (twl == null || m_collection_items == null)
      {
        return;
      }
      ThumbDrawable ctd = null;
      foreach (ThumbDrawable td in m_collection_items)
      {
        if (td.Thumb.Equals(twl))
        {
          ctd = td;
          break;
        }
      }
      if (ctd != null)
      {
        RenameItemDlg(ctd);
      }
    }

    /// <summary>
    /// Does nothing when the cell's top already lies in the viewport. A cell below is brought in
    /// with its bottom at the viewport bottom. Example: top 500, height 120, viewport 300 gives
    /// scroll 320. A cell above is scrolled to its top. The result is clamped at 0.
    /// </summary>
    void InternalScrollToRow(ThumbDrawable thumb)
    {
      if (thumb == null)
      {
        return;
      }
      int possition = thumb.Rect.Location.Y;
      if ((possition >= m_scrollable.ScrollPosition.Y) && (possition < m_scrollable.ScrollPosition.Y + m_scrollable.VisibleRect.Height))
      {
        return;
      }
      int mod = (possition - m_scrollable.VisibleRect.Height) + thumb.Rect.Height;
      if (possition < m_scrollable.ScrollPosition.Y)
      {
        mod = possition;
      }

      if (mod < 0) {
        mod = 0;
      }
      m_scrollable.ScrollPosition = new Point(m_scrollable.ScrollPosition.X, mod);
    }

    /// <summary>
    /// Relays out only when the column count could change. Example: thumb 100, spacing 4, 3
    /// columns: a relayout happens if Width drops below 312 or exceeds 416.
    /// </summary>
    void OnScrollableSizeChanged(Object sender, EventArgs e)
    {
      int full_grid_width = m_thumb_width + m_space_between_items;
      int num = m_current_items_in_full_row;
      if (Width < num * full_grid_width)
      {
        CreateUI(GetVisibleRect());
      }
      if (Width > (num + 1) * full_grid_width)
      {
        CreateUI(GetVisibleRect());
      }
    }
    /// <summary>
    /// A plain primary release clears every cell, selects the hot cell under the cursor, and
    /// reports it as a MouseUp click. Selection-changed fires only if a cell was hit. An alternate
    /// release raises the thumb context menu over a cell, or the general one over empty space. Over
    /// a cell with no thumb menu subscriber, nothing is raised.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (m_collection_items == null)
      {
        return;
      }
      Point point = new Point(e.Location);
      bool hit = false;
      if (e.Buttons == MouseButtons.Primary)
      {
        Keys keys = Eto.Forms.Keyboard.Modifiers;
        if (keys == Keys.None)
        {
          bool bFound = false;
          foreach (ThumbDrawable td in m_collection_items)
          {
            td.Thumb.Selected = false;
            td.Selected = false;

            if (td.IsHot)
            {
              if (td.Rect.Contains(point))
              {
                if (td.Selected == false)
                {
                  td.Thumb.Selected = true;
                  td.Selected = true;
                  if (m_label_edit == null)
                  {//we need to take this out because it takes the focus away from the label editor.
                    Focus();
                    td.ThumbViewFocus = HasFocus;
                  }
                  bFound = true;
                }
                if (OnThumbClick != null)
                {
                  ThumbView.ThumbEventArgs args = new ThumbView.ThumbEventArgs();
                  args.MouseEventValues = e;
                  args.Thumb = td.Thumb;
                  args.ClickTypeValue = ThumbView.ThumbClickType.MouseUp;
                  OnThumbClick(this, args);
                }
              }
            }
            // Repaint is requested once per cell in this loop.
            Invalidate();
          }
          if (bFound)
          {
            if (OnSelectionChangedEvent != null)
            {
              ResetToolTips();
              OnSelectionChangedEvent(this, new EventArgs());
            }
          }
        }
      }
      if (e.Buttons == MouseButtons.Alternate)
      {
        foreach (ThumbDrawable td in m_collection_items)
        {
          if (td.IsHot)
          {
            if (td.Rect.Contains(point))
            {
              hit = true;
              break;
            }
          }
        }
        if (hit)
        {
          if (OnThumbContextMenuEvent != null)
          {
            ResetToolTips();
            OnThumbContextMenuEvent(this, new EventArgs());
            return;
          }
        }
        else if (OnContextMenuEvent != null)
        {
          ResetToolTips();
          OnContextMenuEvent(this, new EventArgs());
        }
      }
    }
   
    /// <summary>
    /// The recorded location is what lets OnMouseMove pick a drag item.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      m_startLocation = e.Location;
      bOnItemClick = false;
      bOnItemClick = CheckOnItemClick(e);
    }

    /// <summary>
    /// A primary press goes straight to selection. An alternate press over a cell first reports a
    /// MouseDown click, then selects; over empty space nothing happens. Every path returns false.
    /// </summary>
    bool CheckOnItemClick(MouseEventArgs e)
    {
      if (m_collection_items == null)
      {
        return false;
      }
      if (e.Buttons == MouseButtons.Primary)
      {
        SelectItemAtLocation(e.Location, e.Buttons);
      }
      if (e.Buttons == MouseButtons.Alternate)
      {
        Point point = new Point(e.Location);

        bool hit = false;
        foreach (ThumbDrawable td in m_collection_items)
        {
          if (td.IsHot)
          {
            if (td.Rect.Contains(point))
            {
              hit = true;
              if (OnThumbClick != null)
              {
                ThumbView.ThumbEventArgs args = new ThumbView.ThumbEventArgs();
                args.MouseEventValues = e;
                args.Thumb = td.Thumb;
                args.ClickTypeValue = ThumbView.ThumbClickType.MouseDown;
                OnThumbClick(this, args);
              }
              break;
            }
          }
        }
        if (hit)
        {
          SelectItemAtLocation(e.Location, e.Buttons);
        }
      }
      return false;
    }

    /// <summary>
    /// Ctrl is the toggle modifier on Windows and Application elsewhere. Modifiers are compared
    /// with ==, so chords such as Ctrl+Shift act like no modifier. A right-click on an already
    /// selected cell keeps the other selections. Clicking the name of a selected cell with a
    /// primary button opens rename and ends the loop, so later cells keep their state.
    /// bControlPressed records that a cell was hit.
    /// </summary>
    bool SelectItemAtLocation(PointF pointf, MouseButtons buttons)
    {
      if (m_collection_items == null)
      {
        return false;
      }
      Point p = new Point(pointf);

      Eto.Forms.Keys ctrl = Eto.Forms.Keys.Control;
      if (!HostUtils.RunningOnWindows)
      {
        ctrl = Eto.Forms.Keys.Application;
      }

      bool bControlPressed = false;
      bool have_shift = false;
      Keys modifiers = Eto.Forms.Keyboard.Modifiers;
      bool bUnselectOthers = true;//this makes the first item selected when you right click and there is multple items selected.
      if (buttons == MouseButtons.Alternate)
      {
        foreach (ThumbDrawable ti in m_collection_items)
        {
          if (ti.IsHot)
          {
            if (ti.Rect.Contains(p))
            {
              if (ti.Selected == true)
              {
                bUnselectOthers = false;
              }
            }
          }
        }
      }
      foreach (ThumbDrawable thumb in m_collection_items)
      {
        if (thumb.IsHot)
        {
          if (thumb.Rect.Contains(p))
          {
            bControlPressed = true;
            // Rename only triggers on a second click of a cell that was already selected, never
            // with the toggle modifier or a right-click.
            if (thumb.Selected && m_bAllowNameEdit && buttons != MouseButtons.Alternate && modifiers != ctrl)
            {
              if (thumb.NameRect.Contains(p))
              {
                if (m_bAllowNameEdit)
                {
                  RenameItemDlg(thumb);
                  break;
                }
              }
            }
            Focus();
            bool selected = thumb.Selected;
            thumb.Thumb.Selected = true;
            thumb.Selected = true;
            have_shift = true;
            thumb.ThumbViewFocus = HasFocus;
            // With the toggle modifier, a cell that was selected before this click is deselected
            // again, making Ctrl-click a toggle.
            if ((modifiers == ctrl) && selected)
            {
              thumb.Thumb.Selected = false;
              thumb.Selected = false;
              have_shift = true;
              thumb.ThumbViewFocus = HasFocus;
            }
            if (modifiers == Eto.Forms.Keys.Shift)
            { //shift here needs to select every thumb between the first one under the cursor and the first selected thumb above.
              // The range runs between the clicked index and the index
              // GetIndexOfNearestSelectedItem returns, inclusive, skipping hidden cells. With no
              // other selection that index is -1, so everything from index 0 to the click is
              // selected.
              int index_on_click = m_collection_items.IndexOf(thumb);
              int nearest_index = GetIndexOfNearestSelectedItem(index_on_click);
              int index_start = -1;
              int index_end = -1;
              if (nearest_index < index_on_click)
              {
                index_start = nearest_index;
                index_end = index_on_click;
              }
              else
              {
                index_end = nearest_index;
                index_start = index_on_click;
              }
              for (int i = 0; i < m_collection_items.Count; i++)
              {
                ThumbDrawable twl = (ThumbDrawable)m_collection_items[i];
                if (i >= index_start && i <= index_end && twl.Hidden == false)
                {
                  twl.Selected = true;
                  twl.Thumb.Selected = true;
                  have_shift = true;
                }
              }
            }
          }
          else
          {
            // Cells not under the cursor are deselected only for a plain click, and not when
            // right-clicking inside an existing selection.
            if (bUnselectOthers)
            {
              if (modifiers != ctrl && modifiers != Eto.Forms.Keys.Shift)
              {
                thumb.Thumb.Selected = false;
                thumb.Selected = false;
              }
            }
          }
        }
        else
        {
          if (bUnselectOthers)
          {
            if (modifiers != ctrl && modifiers != Eto.Forms.Keys.Shift)
            {
              thumb.Thumb.Selected = false;
              thumb.Selected = false;
            }
          }
        }
      }

      // A click on empty space still raises selection-changed, since every cell may have just been
      // deselected.
      if (bControlPressed == false)
      {
        have_shift = true;
      }
      if (have_shift)
      {
        if (OnSelectionChangedEvent != null)
        {
          OnSelectionChangedEvent(this, new EventArgs());
        }
      }
      Invalidate();
      return false;
    }

    /// <summary>
    /// The candidate is replaced whenever a selected item lies farther away, so the farthest
    /// selected item wins, with the earlier index on ties. Example: selected 2 and 9, click 5:
    /// distances 3 and 4 give 9. Returns -1 when no other item is selected.
    /// </summary>
    int GetIndexOfNearestSelectedItem(int click_index)
    {
      if (m_collection_items == null)
      {
        return -1;
      }
      int index_diff = -1;
      int retval = -1;
      ThumbDrawable prefered_td = null;
      for (int i = 0; i < m_collection_items.Count; i++)
      {
        if (i != click_index)//you dont want to check the actual item you clicked on because it will always be the closest to itself.
        {
          ThumbDrawable twl = (ThumbDrawable)m_collection_items[i];
          if (twl.Selected == true)
          {
            if (prefered_td == null)
            {
              prefered_td = twl;
              index_diff = Math.Abs(i - click_index);
              retval = i;
            }
            else
            {
              if (index_diff < Math.Abs(i - click_index))
              {
                prefered_td = twl;
                index_diff = Math.Abs(i - click_index);
                retval = i;
              }
            }
          }
        }
      }
      return retval;
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
    }

    /// <summary>
    /// Typed text is forwarded, lower-cased, to the Rhino command line, and the event is cancelled
    /// so the control itself takes no text.
    /// </summary>
    protected override void OnTextInput(TextInputEventArgs e)
    {
      Rhino.RhinoApp.SendKeystrokes(e.Text.ToLower(),false);
      e.Cancel=true;
    }
    /// <summary>
    /// Up and Down work only in grid mode, and return unhandled in list mode. Up moves the first
    /// selected cell's selection to the next cell in list order; Down moves it to the previous one.
    /// Left and Right keep the Column and step the Row by one. Delete, and Backspace on macOS, need
    /// focus. Enter renames the first selected cell. On Windows, other Ctrl chords hand focus to
    /// the main window.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (m_collection_items == null)
      {
        return;
      }
      bool next_hit = false;
      int index = 0;
      if (e.Key == Eto.Forms.Keys.Up)
      {
        if (m_mode != ThumbView.ViewMode.Grid)
        {
          return;
        }
        foreach (ThumbDrawable td in m_collection_items)
        {
          if (td != null)
          {
            if (next_hit)
            {
              td.Selected = true;
              td.Thumb.Selected = true;
              if (OnSelectionChangedEvent != null)
              {
                OnSelectionChangedEvent(this, new EventArgs());
              }
              InternalScrollToRow(td);
              break;
            }
            else
            {
              if (td.Selected)
              {
                // When the selected cell is the last one, nothing moves.
                if (index == (m_collection_items.Count - 1))
                {
                  break;
                }
                td.Selected = false;
                td.Thumb.Selected = false;
                next_hit = true;
              }
            }
            index++;
          }
        }
        e.Handled=true;
        Invalidate();
      }
      else
      if (e.Key == Eto.Forms.Keys.Down)
      {
        if (m_mode != ThumbView.ViewMode.Grid)
        {
          return;
        }

        ThumbDrawable prev = null;
        bool first = true;
        foreach (ThumbDrawable td in m_collection_items)
        {
          if (td != null)
          {
            if (td.Selected)
            {
              // When the first cell is selected there is nothing before it, so nothing changes.
              if (first)
              {
                break;
              }
              else
              {
                if (prev != null)
                {
                  prev.Selected = true;
                  prev.Thumb.Selected = true;
                  td.Selected = false;
                  td.Thumb.Selected = false;
                  if (OnSelectionChangedEvent != null)
                  {
                    OnSelectionChangedEvent(this, new EventArgs());
                  }
                  InternalScrollToRow(prev);
                  break;
                }
              }
            }
            first = false;
            prev = td;
            index++;
          }
        }
        Invalidate();
        e.Handled=true;
      }
      else
      if (e.Key == Keys.Left || e.Key == Keys.Right)
      {
        ThumbDrawable selected = null;
        foreach (ThumbDrawable td in m_collection_items)
        {
          if (td != null)
          {
            if (td.Selected)
            {
              selected = td;
              break;
            }
          }
        }
        if (selected != null)
        {
          int sel_row = selected.Row;
          int sel_col = selected.Column;
          // Left goes to Row - 1 and Right to Row + 1 in the same column. If no cell sits there,
          // the selection stays.
          if (e.Key == Eto.Forms.Keys.Left)
          {
            sel_row--;
          }
          if (e.Key == Eto.Forms.Keys.Right)
          {
            sel_row++;
          }
          foreach (ThumbDrawable td in m_collection_items)
          {
            if (td != null)
            {
              if (td.Row == sel_row && td.Column == sel_col)
              {
                td.Selected = true;
                td.Thumb.Selected = true;
                selected.Selected = false;
                selected.Thumb.Selected = false;
                if (OnSelectionChangedEvent != null)
                {
                  OnSelectionChangedEvent(this, new EventArgs());
                }
                InternalScrollToRow(td);
                break;
              }
            }
          }
        }
        e.Handled=true;
        Invalidate();
      }
      else if ((HasFocus) && e.Key == Keys.Delete)
      {
        this.HandleOnDeleteKeyPressed(this, new EventArgs());
      }
      else if ((HasFocus) && e.Key == Keys.Backspace && HostUtils.RunningOnOSX)
      {
        this.HandleOnDeleteKeyPressed(this, new EventArgs());
      }

      else if (e.Key == Keys.Enter)
      {
        ThumbDrawable selected = null;
        foreach (ThumbDrawable td in m_collection_items)
        {
          if (td != null)
          {
            if (td.Selected)
            {
              selected = td;
              break;
            }
          }
        }
        if (selected != null)
        {
          RenameItemDlg(selected);
        }
      }
      else
      {
        // Ctrl and both Alt flags are stripped so that Ctrl with only modifiers held does not
        // count. A real Ctrl chord moves focus to the main window unless the primary mouse button
        // is down.
        if (HostUtils.RunningOnWindows)
        {
          var tstkey = e.KeyData;
          if (tstkey.HasFlag(Eto.Forms.Keys.Control))
          {
            tstkey &= ~Eto.Forms.Keys.Control;
          }
          if (tstkey.HasFlag(Eto.Forms.Keys.LeftAlt))
          {
            tstkey &= ~Eto.Forms.Keys.LeftAlt;
          }
          if (tstkey.HasFlag(Eto.Forms.Keys.RightAlt))
          {
            tstkey &= ~Eto.Forms.Keys.RightAlt;
          }

          bool bCtrlDown = false;

          if (e.Control && tstkey != Keys.None)
          {
            bCtrlDown = true;
          }
          if (bCtrlDown)
          {
            if (Eto.Forms.Mouse.Buttons != Eto.Forms.MouseButtons.Primary)
            {
              Rhino.RhinoApp.SetFocusToMainWindow();
            }
          }
        }
      }
    }

    /// <summary>
    /// Forwards with fresh EventArgs, keeping the original sender.
    /// </summary>
    void HandleOnDeleteKeyPressed(object sender, EventArgs e)
    {
      if (OnDeleteKey != null)
      {
        OnDeleteKey(sender, new EventArgs());
      }
    }
    /// <summary>
    /// Refreshes the hover cell from the click point and reports it as a double click; nothing is
    /// raised over empty space.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      SetItemUnderCursor(e.Location);
      if (m_item_under_cursor_during_mouse_move != null)
      {
        if (OnThumbClick != null)
        {
          ThumbView.ThumbEventArgs args = new ThumbView.ThumbEventArgs();
          args.MouseEventValues = e;
          args.Thumb = m_item_under_cursor_during_mouse_move.Thumb;
          args.ClickTypeValue = ThumbView.ThumbClickType.MouseDoubleClick;
          OnThumbClick(this, args);
        }
      }
    }

    /// <summary>
    /// While the tooltip delay is running, each move restarts it, so the tip appears only after the
    /// cursor rests 0.5 s. Every move over a cell is also reported as a MouseMove click. With the
    /// primary button held, an unhandled event and a recorded mouse-down, the hot cell under the
    /// cursor becomes the drag item; there is no distance threshold.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (m_tool_tip_start_timer != null)
      {
        if (m_tool_tip_start_timer.Started)
        {
          m_tool_tip_start_timer.Stop();
          m_tool_tip_start_timer.Start();
        }
      }
      SetItemUnderCursor(e.Location);
      if (m_item_under_cursor_during_mouse_move != null)
      {
        if (OnThumbClick != null)
        {
          ThumbView.ThumbEventArgs args = new ThumbView.ThumbEventArgs();
          args.MouseEventValues = e;
          args.Thumb = m_item_under_cursor_during_mouse_move.Thumb;
          args.ClickTypeValue = ThumbView.ThumbClickType.MouseMove;
          OnThumbClick(this, args);
        }
      }
      
      if (e.Buttons == MouseButtons.Primary)
      {
        if (e.Handled)
        {//if this is not here, the grid controls your drop location because the drag is handled by the grid
          return;
        }
        if (m_startLocation.Equals(PointF.Empty))
        {
          return;
        }
        if (m_collection_items == null)
        {
          return;
        }

        Point p = new Point(e.Location);

        foreach (ThumbDrawable I in m_collection_items)
		    {
		      if (I.IsHot)
          {
            if (I.Rect.Contains(p))
			      {
			        m_item_to_drag = I;
			      }
			    }
		    }
		  }
    }
    /// <summary>
    /// The tooltip is its own window, so moving onto it also fires this leave. The screen point is
    /// mapped into the tooltip's client area, and hover state is kept when it falls inside.
    /// </summary>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      bool bMouseInsideToolTip = false;
      PointF screenp = PointToScreen(e.Location);
      if (m_tool_tip == null)
      {
        bMouseInsideToolTip = false;
      }
      else
      {
        PointF clientp = m_tool_tip.PointFromScreen(screenp);
        if (clientp.X >= 0 && clientp.X < m_tool_tip.Width && clientp.Y >= 0 && clientp.Y < m_tool_tip.Height)
        {
          bMouseInsideToolTip = true;
        }
        else
        {
          bMouseInsideToolTip = false;
        }
      }
      if (!bMouseInsideToolTip)
      {
        m_item_under_cursor_during_mouse_move = null;
        m_item_under_cursor_during_mouse_move_old = null;
        bToolTipAlreadyShownForItem = false;
        ResetToolTips();
      }
    }
    #region CreateUI
    public void CreateUI()
    {
      CreateUI(GetVisibleRect());
    }

    /// <summary>
    /// Returns without changes when the view is not ready or there are no items. In grid mode,
    /// columns = visible width / (thumb width + spacing), at least 1. For example, width 430, thumb
    /// 100 and spacing 4 give 4 columns at x 1, 105, 209, 313 with padding 1. Hidden thumbs get an
    /// empty Rect and no Row or Position, and they do not advance the counter, so the next visible
    /// thumb takes their slot.
    /// </summary>
    void CreateUI(Rectangle visible_rect)
    {
      if (visible_rect == Rectangle.Empty)
      {
        return;
      }

      if (m_thumbs == null)
      {
        return;
      }
      
      ResetToolTips();
      
      m_visible_rectavailable = true;
      if (m_mode == ThumbView.ViewMode.Grid)
      {
        m_collection_items = new ArrayList();
        int current_height = 0;
        
        int full_space_width = m_space_between_items + m_thumb_width;
        
        
        // Guards the division below when thumb width plus spacing is zero.
        if (full_space_width == 0)
        {
          return;
        }

        int num_items = visible_rect.Width / full_space_width;
        if (num_items == 0)
        {
          num_items = 1;
        }

        int row_number = 0;
        int counter = 0; 
        int offset = 0;
        int largst_title_row_height = 0;
        int item_count = 0;
        int label_height = ThumbDrawable.OneNameLabelHeigthInGridMode();
        // Narrow thumbs reserve no label height.
        if (m_thumb_width < NoLabelHeight)
        {
          label_height = 0;
        }
        for (int I = 0; I < m_thumbs.Count; I++)
        {
          Thumb thumb = m_thumbs[I] as Thumb;
          if (thumb == null)
          {
            continue;
          }
          int full_thumb_width = m_thumb_width;
          int col_in_row = counter % num_items;

          ThumbDrawable twl = new ThumbDrawable();
          twl.Mode = ThumbView.ViewMode.Grid;
          twl.IsHot = false;
          twl.ThumbWidth = m_thumb_width;
          twl.ThumbHeigth = m_thumb_height;
          twl.DisplayImage = DisplayImage;
          twl.Title = thumb.Title;
          twl.Thumb = thumb;
          twl.ThumbGridDrawable = this;
          twl.Selected = thumb.Selected;
          twl.ShowBorders = m_show_thumbnail_bordes;
          twl.TitleRowAmount = TitleRowAmount;
          // The Thumb points back at its new cell; the cell from any previous layout is no longer
          // referenced here.
          thumb.ThumbDraw = twl;

          twl.Image = thumb.Image;

          m_collection_items.Add(twl);
          if (thumb.Hidden)
          {
            twl.Rect = Rectangle.Empty;
            twl.Hidden = true;
          }
          else
          {
            int one_title_height = twl.NameLabelHeight;
            if (m_thumb_width < NoLabelHeight)
            {
              one_title_height = 0;
            }
            // Tracks the tallest label in the current row; labels longer than one line make the
            // row taller.
            if (one_title_height > largst_title_row_height)
            {
              largst_title_row_height = one_title_height;
            }
            int height_of_thumb = m_thumb_height;
            height_of_thumb += (one_title_height);
            int x = (col_in_row * (full_space_width)) + m_grid_padding_x;
            // Each row adds thumb height, one-line label height and spacing, plus offset, the
            // accumulated extra label height of earlier rows. Example: height 100, label 20,
            // spacing 4, padding 1, row 2: 240 + 8 + 1 = 249 plus offset.
            int y = (row_number) * (m_thumb_height + label_height) + (row_number) * m_space_between_items + m_grid_padding_y + offset;
            twl.Rect = new Rectangle(x, y, full_thumb_width, height_of_thumb);

            // Initial visibility. Draw recomputes IsHot on every paint.
            if (twl.Rect.Intersects(visible_rect))
            {
              twl.IsHot = true;
            }
            twl.IndexInRow = col_in_row;
            twl.Column = col_in_row;
            twl.Row = row_number;
            twl.Position = item_count;
            item_count++;
            twl.Thumb.RowIndex = row_number;
            twl.Thumb.ColumnIndex = col_in_row;
            // The last column closes the row. Its label overflow beyond the one-line height is
            // added to offset, and the next row starts.
            if (col_in_row == (num_items - 1))
            {
              if (largst_title_row_height > label_height)
              {
                offset += largst_title_row_height - label_height;
              }
              largst_title_row_height = 0;
              row_number++;
            }
            counter++;
          }
        }

        m_current_items_in_full_row = num_items;
        m_number_of_rows = row_number + 1;
        // Example with 6 visible items in 4 columns (2 rows), height 100, label 20, spacing 4,
        // padding 1: 240 + 8 + 2 = 250 plus offset. Only a changed height is applied.
        current_height += (m_number_of_rows * (m_thumb_height + label_height)) + (m_number_of_rows * m_space_between_items) + (2* m_grid_padding_y) + offset;
        if (Height !=current_height)
        {
          SetHeight(current_height);
        }
        Invalidate();
      }
      else
      {
        // One full-width row per visible thumb at y = index × (thumb height + spacing), with no
        // vertical padding. Example: height 40, spacing 4 places rows at 0, 44, 88 and gives a
        // total height of 132. Rows and Columns are not updated here.
        if (m_mode == ThumbView.ViewMode.List)
        {
          int item_position = 0;
          m_collection_items = new ArrayList();
          for (int I = 0; I < m_thumbs.Count; I++)
          {
            Thumb thumb = m_thumbs[I] as Thumb;
            ThumbDrawable twl = new ThumbDrawable();
            twl.Mode = ThumbView.ViewMode.List;
            twl.IsHot = false;
            twl.Image = thumb.Image;
            twl.DisplayImage = DisplayImage;
            twl.Title = thumb.Title;
            twl.Thumb = thumb;
            twl.ThumbWidth = m_thumb_width;
            twl.ThumbHeigth = m_thumb_height;
            twl.ThumbGridDrawable = this;
            twl.Selected = thumb.Selected;
            twl.ShowBorders = m_show_thumbnail_bordes;
            twl.TitleRowAmount = TitleRowAmount;
            thumb.ThumbDraw = twl;

            m_collection_items.Add(twl);

            if (thumb.Hidden)
            {
              twl.Rect = Rectangle.Empty;
              twl.Hidden = true;
            }
            else
            {
              int y_pos = (item_position) * (m_thumb_height + m_space_between_items);                
              twl.Rect = new Rectangle(m_grid_padding_x, y_pos, Width - m_grid_padding_x - 1, m_thumb_height);
              if (twl.Rect.Intersects(visible_rect))
              {
                twl.IsHot = true;
              }
              //We set the row and the position as the same thing because we still need both depending on what the drag\drop replies with (some reply with row/col\ some with just posiition)
              twl.Row = item_position;
              twl.Column = 0;

              twl.IndexInRow = 0;
              twl.Position = item_position;
              twl.Thumb.RowIndex = item_position;
              twl.Thumb.ColumnIndex = 0;

              item_position++;
            }
          }
          int height = (item_position) * (m_thumb_height + m_space_between_items);
          SetHeight(height);
          Invalidate();
        }
      }
    }
    #endregion

    /// <summary>
    /// On macOS the scroll position is adjusted before the height changes so the view stays in
    /// place. When the content shrinks, it scrolls up by GetOffSet if that stays above 0. Otherwise
    /// it scrolls so the first visible cell keeps the offset recorded in Draw. The new height is
    /// applied on every platform.
    /// </summary>
    void SetHeight(int height)
    {
      if (HostUtils.RunningOnOSX)
      {
        if (Height > height)
        {
          if (m_last_hot_item != null)
          {
            int offset = GetOffSet();
            if (offset != 0)
            {
              if (m_scrollable.ScrollPosition.Y - offset > 0)
              {
                m_scrollable.ScrollPosition = new Point(0, m_scrollable.ScrollPosition.Y - offset);
              }
            }
          }
        }
        else
        {
          if (Height>0 && Height != height)
          {
            if (m_first_hot_item != null && m_first_hot_item!=null)
            {
              m_scrollable.ScrollPosition = new Point(0, m_first_hot_item.Rect.Top + m_first_hot_item.IntersectOfset);
            }
          }
        }
      }
      Height = height;
    }

    int m_current_items_in_full_row_old;

    /// <summary>
    /// Returns 0 unless the column count changed since the last call, and records the new count, so
    /// each change is applied once. It also returns 0 for a single column. Otherwise it estimates
    /// rows gained at one fewer column. Example: 12 items, 4 columns, 3 rows: 12 / 3 = 4, minus 2
    /// gives 2, and 2 × (4 + 120) = 248 with thumb 100 and label 20 in grid mode.
    /// </summary>
    int GetOffSet()
    {
      int retval = 0;
      if (m_current_items_in_full_row_old == m_current_items_in_full_row)
      {
        return retval;
      }
      m_current_items_in_full_row_old = m_current_items_in_full_row;
      int num_rows = m_number_of_rows - 1;
      if (m_current_items_in_full_row - 1 == 0)
      {
        return retval;
      }
      int num_of_thumb_rows = (m_collection_items.Count / (m_current_items_in_full_row - 1));
      int label_height=m_thumb_height;
      if (m_mode == ThumbView.ViewMode.Grid)
      {
        label_height = label_height + m_label_height;
      }
      int row_diff = num_of_thumb_rows - num_rows;
      retval = (row_diff * (m_space_between_items)) + (row_diff * (label_height));
      return retval;
    }
    /// <summary>
    /// Counts images handed to cells in lazy mode; above 500, Draw releases images of cells that
    /// are off-screen.
    /// </summary>
    private int image_counter = 0;
    /// <summary>
    /// Recomputes IsHot for every non-hidden cell on each paint and records the first and last hot
    /// cells. The scroll offset from the first hot cell's top is stored for SetHeight. In lazy mode
    /// a visible cell without an image is requested through OnThumbImage once, guarded by
    /// ImageRequested, and a delivered image is copied to the cell.
    /// </summary>
    internal void Draw(PaintEventArgs e)
    {
      Rectangle rect = GetVisibleRect();

      Graphics g = e.Graphics;
      if (rect == Rectangle.Empty)
      {
        return;
      }
      if (m_collection_items == null)
      {
        return;
      }

      m_last_hot_item = null;
      bool first_item_set = false;
      foreach (ThumbDrawable td in m_collection_items)
      {
        if (td.Hidden)
        {
          continue;
        }
        Rectangle rt = new Rectangle(td.Rect);
        td.IsHot = false;
        td.ThumbViewFocus = HasFocus;
        if (rt.Intersects(rect))
        {
          td.IsHot = true;
          if (!first_item_set)
          {
            m_first_hot_item = td;

            // Distance from the first visible cell's top to the scroll position, so SetHeight can
            // restore the same view after a relayout.
            m_first_hot_item.IntersectOfset = m_scrollable.ScrollPosition.Y - m_first_hot_item.Rect.Top;

            first_item_set = true;
          }
          m_last_hot_item = td;
          if (m_requestImagesWhenHot)
          {
            if (td.Thumb.Image == null)
            {
              if (td.Thumb.ImageRequested == false)
              {
                td.Thumb.ImageRequested = true;
                if (OnThumbImage != null)
                {
                  ThumbView.ThumbImageEventArgs args = new ThumbView.ThumbImageEventArgs();
                  args.Thumb = td.Thumb;
                  OnThumbImage(this, args);
                }
              }
            }
            else
            {
              if (td.Image == null)
              {
                image_counter++;
                td.Image = td.Thumb.Image;
              }
            }
          }
          td.IsDirty = false;
          td.DrawControl(g);
        }
        else
        {
          // Releasing clears ImageRequested as well, so the image is requested again when the cell
          // scrolls back into view.
          if (m_requestImagesWhenHot && image_counter > 500)
          {
            if (td.Image != null)
            {
              td.Thumb.ImageRequested = false;
              td.Image = null;
              td.Thumb.Image = null;
              image_counter--;
            }
          }
        }
      }

      // Draw a lable if the gridview is empty...
      if (m_collection_items.Count == 0)
      {
        // The placeholder text is inset 50 px on each side when the control is larger than 200 px
        // in that direction, or 5 px otherwise. It is drawn only if more than 1 px remains in both
        // directions.
        string empty_str = Localization.LocalizeString("There are no contents", 4113);
        Font font = Rhino.UI.Fonts.NormalFont.ToEto();      
        var textSize = g.MeasureString(font, empty_str);
        float y = textSize.Height; // center y

        RectangleF str_rect = rect;
        if (Width > 200)
        {
          str_rect.Inflate(new SizeF(-50, 0));
        }
        else
        {
          str_rect.Inflate(new SizeF(-5, 0));
        }

        if (Height > 200)
        {
          str_rect.Inflate(new SizeF(0, -50));
        }
        else
        {
          str_rect.Inflate(new SizeF(0, -5));
        }
        // Moves the text top one text height above the middle. For example, height 400 and text
        // height 16 give 184.
        str_rect.Top = Height / 2 - y;

        var brush = new SolidBrush(this.Enabled ? Rhino.UI.ThemeSettings.Content.List.Enabled.Text: Rhino.UI.ThemeSettings.Content.List.Disabled.Text);
        if (str_rect.Width > 1 & str_rect.Height > 1)
        {
          g.DrawText(font, brush, str_rect, empty_str, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.WordEllipsis);          
        }
      }
    }

    /// <summary>
    /// Only hot cells are tested, and the first cell containing the point wins. If the tip has not
    /// yet been shown for this cell and is hidden, it is placed 5 px right and 15 px below the
    /// cursor on screen with the cell title, and the 0.5 s start timer is restarted. Screen points
    /// with X or Y at or below zero do not arm it.
    /// </summary>
    void SetItemUnderCursor(PointF pointf)
    {
      Point p = new Point(pointf);

      m_item_under_cursor_during_mouse_move = null;
      if (m_collection_items == null)
      {
        return;
      }
      foreach (ThumbDrawable td in m_collection_items)
      {
        if (td.IsHot)
        {
          if (td.Rect.Contains(p))
          {
            m_item_under_cursor_during_mouse_move = td;
            if (m_tool_tip_start_timer != null)
            {
              if (!bToolTipAlreadyShownForItem)
              {
                m_tool_tip_start_timer.Stop();
              }
            }
            if (bToolTipAlreadyShownForItem == false)
            {
              if (m_tool_tip.Visible == false)
              {
                Point p2 = new Point(PointToScreen(p));
                if (p2.X > 0 && p2.Y > 0)
                {
                  m_tool_tip.Location = new Point(p2.X + 5, p2.Y + 15);
                  m_tool_tip.Text = td.Title;
                  m_tool_tip_start_timer.Stop();
                  m_tool_tip_start_timer.Start();
                }
              }
            }
            break;
          }
        }
      }
      // Over empty space both tooltip timers stop and the tip is hidden.
      if (m_item_under_cursor_during_mouse_move == null)
      {
        if (m_tool_tip_start_timer != null && m_tool_tip_hide_timer != null)
        {
          m_tool_tip_start_timer.Stop();
          m_tool_tip_hide_timer.Stop();
          ResetToolTips();
          Invalidate();
        }
      }

      // Entering a cell from empty space, leaving to empty space, or moving to a cell with another
      // ID clears the shown flag so the next cell can show its tip. Each of these transitions
      // repaints for the hover highlight.
      if (m_item_under_cursor_during_mouse_move_old == null && m_item_under_cursor_during_mouse_move != null)
      {
        bToolTipAlreadyShownForItem = false;
        m_item_under_cursor_during_mouse_move_old = m_item_under_cursor_during_mouse_move;
        Invalidate();
      }
      else if (m_item_under_cursor_during_mouse_move_old != null && m_item_under_cursor_during_mouse_move == null)
      {
        bToolTipAlreadyShownForItem = false;
        m_item_under_cursor_during_mouse_move_old = m_item_under_cursor_during_mouse_move;
        ResetToolTips();
        Invalidate();
      }
      else if (m_item_under_cursor_during_mouse_move_old != null && m_item_under_cursor_during_mouse_move != null && m_item_under_cursor_during_mouse_move_old.ID != m_item_under_cursor_during_mouse_move.ID)
      {
        m_item_under_cursor_during_mouse_move_old = m_item_under_cursor_during_mouse_move;
        bToolTipAlreadyShownForItem = false;
        ResetToolTips();
        Invalidate();
      }
    }
  }
}
