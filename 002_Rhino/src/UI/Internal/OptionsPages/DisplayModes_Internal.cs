/*
 * A tree-style list of display modes drawn by hand on an Eto Drawable, together with small
 * disposable wrappers around native display-attribute material, realtime display mode and
 * registered pipeline objects. Top-level DisplayModeListItem entries sit in a Guid-keyed
 * dictionary, and each may hold nested Children. InitializeLayout walks the dictionary in
 * enumeration order and recurses only into expanded items, giving each visible row its index and
 * its hit and draw rectangles. Painting, mouse hit tests and keyboard navigation all follow that
 * same pre-order walk. Selection and Modified changes reach subscribers through ListItemEvent
 * notifications, and the list repaints whenever an item raises one.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.OptionsPages
{

  /// <summary>
  /// Wraps a native display-attribute material pointer; the owner flag decides whether disposing
  /// deletes the native object or only forgets the pointer.
  /// </summary>
  class DisplayAttributeMaterial : IDisposable
  {
    IntPtr m_cpp;
    bool disposed = false;
    public IntPtr CppPointer
    {
      get { return m_cpp; }
    }

    /// <summary>
    /// True only when the parameterless constructor allocated the native object; wrappers built
    /// around an existing pointer never delete it.
    /// </summary>
    bool owner = true;

    /// <summary>
    /// Borrows an existing native pointer without taking ownership, so disposal just clears the
    /// reference.
    /// </summary>
    public DisplayAttributeMaterial(IntPtr p)
    {
      owner = false;
      m_cpp = p;
    }

    public DisplayAttributeMaterial()
    {
      owner = true;
      m_cpp = UnsafeNativeMethods.DisplayAttributeMaterial_New();
    }
    ~DisplayAttributeMaterial()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag turns every call after the first into a no-op, so the native delete runs
    /// at most once per instance.
    /// </summary>
    void Dispose(bool bDisposing)
    {
      if (!disposed)
      {
        if (owner)
          UnsafeNativeMethods.DisplayAttributeMaterial_Delete(m_cpp);
        if (m_cpp != System.IntPtr.Zero)
          m_cpp = System.IntPtr.Zero;
        disposed = true;
      }
    }

    /// <summary>
    /// Comparison happens entirely on the native side using both pointers; the returned bool is
    /// passed straight through.
    /// </summary>
    public bool Compare(DisplayAttributeMaterial mat)
    {
      var rc = UnsafeNativeMethods.DisplayAttributeMaterial_Compare(m_cpp, mat.CppPointer);
      // Keeping the DisplayAttributeMaterial alive for the duration of the call to the native operation
      GC.KeepAlive(mat);
      return rc;
    }

  }

  class DisplayModeList : Drawable
  {
    #region members

    /// <summary>
    /// Fixed pixel height of every row; a row's top edge is its row index times this value.
    /// </summary>
    int m_row_heigth = 20;
    /// <summary>
    /// Width of the expander column, and also the horizontal indent step per Indent level.
    /// </summary>
    int m_expander_width = 20;

    /// <summary>
    /// Both arrow dimensions are overwritten in DrawItem on every paint, according to whether the
    /// item is expanded.
    /// </summary>
    float expander_arrow_height = 5;
    float expander_arrow_width = 10;
    public delegate void ListHandler(object sender, ListItemEventArgs e);
    public event ListHandler OnListItemEvent;
    /// <summary>
    /// Top-level items only; the dictionary's enumeration order decides their row order.
    /// </summary>
    public Dictionary<Guid, DisplayModeListItem> m_list;
    #endregion

    #region constructor
    public DisplayModeList()
    {
      BackgroundColor = SystemColors.ControlBackground;

      if (HostUtils.RunningOnWindows && HostUtils.RunningInDarkMode)
        BackgroundColor = Colors.Transparent;

      CanFocus = true;
    }


    #endregion

    #region properties

    /// <summary>
    /// The old tree is unsubscribed before replacement, so its items' events stop causing repaints
    /// here; the new tree is then subscribed and laid out.
    /// </summary>
    public Dictionary<Guid, DisplayModeListItem> List
    {
      set
      {
        // Remove before updating list
        if (m_list != null)
        {
          foreach (var i in m_list)
          {
            UnRegisterAll(i.Value);
          }
        }
        m_list = value;
        // register current list to receive events
        if (m_list != null)
        {
          foreach (var i in m_list)
          {
            RegisterAll(i.Value);
          }
        }

        InitializeLayout();
      }
      get { return m_list; }
    }

    /// <summary>
    /// Recurses through every descendant whatever its expanded state, so events from hidden
    /// children still reach this list.
    /// </summary>
    void RegisterAll(DisplayModeListItem item)
    {
      item.OnListItemEvent += ListItemEventReceived;
      if (item.Children != null)
        foreach (var child in item.Children)
        {
          RegisterAll(child);
        }
    }

    void UnRegisterAll(DisplayModeListItem item)
    {
      item.OnListItemEvent -= ListItemEventReceived;

      if (item.Children != null)
        foreach (var child in item.Children)
        {
          UnRegisterAll(child);
        }
    }

    /// <summary>
    /// Repaints first, then forwards the event with this list, not the item, as the sender.
    /// </summary>
    void ListItemEventReceived(object sender, ListItemEventArgs e)
    {
      Invalidate();
      if (OnListItemEvent != null)
        OnListItemEvent(this, e);
    }

    public int Count
    {
      get
      {
        return m_list.Count;
      }
    }

    /// <summary>
    /// Depth-first search that returns the first item flagged Selected, in dictionary order then
    /// child order.
    /// </summary>
    public DisplayModeListItem SelectedItem
    {
      get
      {
        if (m_list == null)
          return null;

        foreach (var i in m_list)
        {
          var item = GetSelectedItem(i.Value);

          if (item != null)
            return item;
        }
        return null;
      }
      set
      {
        // A null value only notifies subscribers with a null Item; existing Selected flags stay as
        // they are.
        if (value == null)
        {
          SetSelectedItem(null, Guid.Empty, "");
          return;
        }

        // Clearing every flag first means only the item matched below ends up selected.
        foreach (var i in m_list)
        {
          DeselectAll(i.Value);
        }

        // Matching needs both Id and Title to agree; every matching item is selected and raises
        // its own Selected event.
        foreach (var i in m_list)
        {
          SetSelectedItem(i.Value, value.Id, value.Title);
        }
      }
    }

    #endregion

    #region methods

    /// <summary>
    /// Applies the expand state to the item and to every descendant that has children;
    /// EnsureItemBuilt is not invoked on this path.
    /// </summary>
    public void ExpandItem(DisplayModeListItem item, bool expand = true)
    {
      if (item == null)
        return;

      SetExpandedRecursive(item, expand);
      InitializeLayout();
      Invalidate();
    }

    /// <summary>
    /// Optional hook that is called (with the item Id) just before a collapsed
    /// item is expanded. Lets the caller build the item's sub-pages lazily.
    /// </summary>
    public Action<Guid> EnsureItemBuilt { get; set; }

    public void RefreshLayout()
    {
      InitializeLayout();
      Invalidate();
    }

    public void CollapseAll()
    {
      if (m_list == null)
        return;

      foreach (var i in m_list)
      {
        SetExpandedRecursive(i.Value, false);
      }
      InitializeLayout();
      Invalidate();
    }

    /// <summary>
    /// Items with no children are skipped, so a leaf's Expanded flag is never changed here.
    /// </summary>
    static void SetExpandedRecursive(DisplayModeListItem item, bool expand)
    {
      if (item == null || item.Children == null || item.Children.Count == 0)
        return;

      item.Expanded = expand;

      foreach (var child in item.Children)
      {
        SetExpandedRecursive(child, expand);
      }
    }

    /// <summary>
    /// Once an item matches, its children are not searched; non-matching items pass the search down
    /// to their children.
    /// </summary>
    void SetSelectedItem(DisplayModeListItem item, Guid id, string title)
    {
      if (item == null)
      {
        var list_vent = new ListItemEventArgs() { Item = item, EventValue = ListItemEvent.Selected };

        if (OnListItemEvent != null)
          OnListItemEvent(this, list_vent);

        return;
      }
      if (item.Id == id && item.Title.Equals(title))
      {
        item.Selected = true;

        Invalidate();

        var list_event = new ListItemEventArgs() { Item = item, EventValue = ListItemEvent.Selected };

        if (OnListItemEvent != null)
          OnListItemEvent(this, list_event);
      }
      else
      {
        if (item.Children != null)
        {
          foreach (var i in item.Children)
          {
            SetSelectedItem(i, id, title);
          }
        }
      }
    }

    /// <summary>
    /// Checks the item before its children and also searches inside collapsed branches.
    /// </summary>
    DisplayModeListItem GetSelectedItem(DisplayModeListItem item)
    {
      if (item.Selected)
        return item;
      if (item.Children != null)
      {
        DisplayModeListItem i = null;
        foreach (var child in item.Children)
        {
          i = GetSelectedItem(child);
          if (i != null)
            return i;
        }
      }
      return null;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      InitializeLayout();
      Invalidate();
    }

    /// <summary>
    /// Numbers visible rows from 0. Example: expanded A with two children, then collapsed B, gives
    /// rows 0, 1, 2 and 3; row ends at 4, so Height grows to 80 if it was smaller. Height is never
    /// reduced here.
    /// </summary>
    void InitializeLayout()
    {
      if (m_list == null)
        return;

      var row = 0;

      foreach (var l_w in m_list)
      {
        AddItem(l_w.Value, ref row);
      }

      // After AddItem, the first item's Rect.Height equals the row height, so this is row count
      // times row height.
      if (row > 0 && Height < row * m_list.ElementAt(0).Value.Rect.Height)
        Height = (int)(row * m_list.ElementAt(0).Value.Rect.Height);
    }

    /// <summary>
    /// Example with a 20 px step: a leaf at Indent 2 starts its name at 2*20+20 = 60; a parent at
    /// Indent 2 puts its expander at 40 and its name at the expander's right edge, 60. At Indent 0
    /// a leaf starts at 0 and a parent's name at 20.
    /// </summary>
    void AddItem(DisplayModeListItem item, ref int row)
    {
      item.Row = row;
      int indent = 0;

      if (item.Indent > 0)
        indent = item.Indent * m_expander_width + m_expander_width;

      item.Rect = new RectangleF(indent, (float)(row * m_row_heigth), Width, m_row_heigth);
      item.NameRect = new RectangleF(indent, (float)(row * m_row_heigth), Width, m_row_heigth);

      // Only items with children get an expander rectangle, and their name rectangle is moved to
      // its right.
      if (item.Children != null && item.Children.Count() > 0)
      {
        if (item.Indent > 0)
          indent = item.Indent * m_expander_width;

        item.ExpanderRect = new RectangleF(indent, (float)(row * m_row_heigth), m_expander_width, m_row_heigth);
        item.NameRect = new RectangleF(item.ExpanderRect.Right, row * m_row_heigth, Width - item.ExpanderRect.Width, m_row_heigth);
      }

      // Children of collapsed items keep their old rectangles, but every hit test and draw walk
      // stops at collapsed items, so those stale rectangles are never used.
      row++;
      if (item.Children != null && item.Children.Count() > 0 && item.Expanded)
      {
        foreach (var child in item.Children)
        {
          AddItem(child, ref row);
        }
      }
    }

    /// <summary>
    /// Pre-order flatten of only the currently visible items (top list, plus
    /// children of expanded items recursively). Returned in row order.
    /// </summary>
    List<DisplayModeListItem> VisibleItems()
    {
      var items = new List<DisplayModeListItem>();
      if (m_list != null)
      {
        foreach (var i in m_list)
        {
          AddVisibleItems(i.Value, items);
        }
      }
      return items;
    }

    /// <summary>
    /// Follows the same traversal as AddItem, so an item's index in the returned list equals its
    /// Row.
    /// </summary>
    static void AddVisibleItems(DisplayModeListItem item, List<DisplayModeListItem> items)
    {
      items.Add(item);
      if (item.Children != null && item.Children.Count() > 0 && item.Expanded)
      {
        foreach (var child in item.Children)
        {
          AddVisibleItems(child, items);
        }
      }
    }

    /// <summary>
    /// Scrolls the enclosing Scrollable (if any) just enough to make a row
    /// fully visible.
    /// </summary>
    void ScrollItemIntoView(DisplayModeListItem item)
    {
      // Walks up the parent chain to the nearest Scrollable ancestor; without one there is nothing
      // to scroll.
      Scrollable scrollable = null;
      for (Container c = Parent; c != null; c = c.Parent)
      {
        scrollable = c as Scrollable;
        if (scrollable != null)
          break;
      }
      if (scrollable == null)
        return;

      // A zero or negative height means the viewport has no usable size yet, so no scroll target
      // can be computed.
      int viewportHeight = scrollable.ClientSize.Height;
      if (viewportHeight <= 0)
        return;

      // Row position and visible client-area height of the containing
      // Scrollable, in the Scrollable's content coordinate space.
      var yInScrollable = PointToScreen(new PointF(0, item.Rect.Top)).Y
                          - scrollable.PointToScreen(PointF.Empty).Y;
      float rowBottom = yInScrollable + m_row_heigth;

      var scrollPos = scrollable.ScrollPosition;

      // Example: a row top at -15 with ScrollPosition.Y 100 scrolls to 85; with a 200 px viewport,
      // a row spanning 190 to 210 scrolls down by ceil(10) = 10.
      if (yInScrollable < 0)
      {
        // Row is above the viewport: scroll up (ScrollPosition.Y decreases).
        scrollable.ScrollPosition = new Point(scrollPos.X, scrollPos.Y + (int)System.Math.Floor(yInScrollable));
      }
      else if (rowBottom > viewportHeight)
      {
        // Row is below the viewport: scroll down (ScrollPosition.Y increases).
        scrollable.ScrollPosition = new Point(scrollPos.X, scrollPos.Y + (int)System.Math.Ceiling(rowBottom - viewportHeight));
      }
    }
    #endregion
    #region handle events
    /// <summary>
    /// Only Up and Down are handled. With nothing selected, either key selects the first visible
    /// row; at either end the selection stays put but the key is still marked handled.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.Handled)
        return;

      // Up / Down arrow: move selection between visible rows.
      int direction;
      if (e.Key == Keys.Down)
        direction = 1;
      else if (e.Key == Keys.Up)
        direction = -1;
      else
        return;

      var visible = VisibleItems();
      if (visible.Count == 0)
        return;

      // IndexOf returns -1 when SelectedItem is null or is not among the visible rows.
      int index = visible.IndexOf(SelectedItem);
      int next = (index < 0) ? 0 : index + direction;
      if (next >= 0 && next < visible.Count)
      {
        var target = visible[next];
        // Going through the property setter clears the other selections and raises the Selected
        // event for subscribers.
        SelectedItem = target;
        ScrollItemIntoView(target);
      }
      e.Handled = true;
    }

    /// <summary>
    /// Expanders are processed first and re-run the layout, so the name hit test that follows uses
    /// the updated rectangles.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // expand or collapse children
      foreach (var i in m_list)
      {
        ExpandCollapseAll(i.Value, e);
      }

      DisplayModeListItem s_item = null;

      foreach (var i in m_list)
      {
        s_item = CheckNameRectClickAll(i.Value, e);
        if (s_item != null)
          break;
      }

      if (s_item != null)
      {
        foreach (var i in m_list)
        {
          DeselectAll(i.Value);
        }

        // The setter below clears all flags again and reselects by Id and Title, which also raises
        // the Selected event.
        s_item.Selected = true;
        SelectedItem = s_item;
        Invalidate();
      }
      // make sure men-box and other combo controls lose focus
      this.Focus();
    }

    /// <summary>
    /// EnsureItemBuilt runs only when a collapsed item is about to expand, before the flag flips,
    /// so it can fill Children before the layout runs. The search descends only into expanded
    /// items.
    /// </summary>
    void ExpandCollapseAll(DisplayModeListItem item, MouseEventArgs e)
    {
      if (item.ExpanderRect.Contains(e.Location))
      {
        if (!item.Expanded && EnsureItemBuilt != null)
          EnsureItemBuilt(item.Id);
        item.Expanded = !item.Expanded;

        InitializeLayout();
        Invalidate();
      }
      else
      {
        if (item.Children != null && item.Children.Count() > 0 && item.Expanded)
        {
          foreach (var i in item.Children)
          {
            ExpandCollapseAll(i, e);
          }
        }
      }
    }

    /// <summary>
    /// Returns the first hit in pre-order; an item's own name rectangle is tested before its
    /// visible children.
    /// </summary>
    DisplayModeListItem CheckNameRectClickAll(DisplayModeListItem item, MouseEventArgs e)
    {
      if (item.NameRect.Contains(e.Location))
      {
        return item;
      }
      else
      {
        if (item.Children != null && item.Children.Count() > 0 && item.Expanded)
        {
          foreach (var i in item.Children)
          {
            var item_found = CheckNameRectClickAll(i, e);
            if (item_found != null)
              return item_found;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Clears flags across the whole subtree, including children of collapsed items.
    /// </summary>
    void DeselectAll(DisplayModeListItem item)
    {
      {
        item.Selected = false;

        if (item.Children != null && item.Children.Count() > 0)
        {
          foreach (var i in item.Children)
          {
            DeselectAll(i);
          }
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawControl(e.Graphics);
    }

    #endregion

    /// <summary>
    /// Draws the control onto the given Graphics.
    /// </summary>

    internal void DrawControl(Graphics g)
    {
      if (m_list == null)
        return;

      foreach (var i in m_list)
      {
        DrawAllControls(i.Value, g );
      }
    }

    /// <summary>
    /// Draws in the same pre-order as the layout, skipping children of collapsed items.
    /// </summary>
    void DrawAllControls(DisplayModeListItem item, Graphics g)
    {
      DrawItem(item, g);

      if (item.Children != null && item.Children.Count() > 0 && item.Expanded)
      {
        foreach (var i in item.Children)
        {
          DrawAllControls(i, g);
        }
      }
    }

    /// <summary>
    /// A selected row uses ModifiedColor as its background; text takes the modified edit-box colour
    /// when Modified is set, otherwise the theme's enabled text colour.
    /// </summary>
    void DrawItem(DisplayModeListItem _item, Graphics g)
    {
      Color g_f_color;
      Color g_b_color;
      if (_item.Selected)
      {
        if (_item.Modified)
        {
          g_f_color = g_f_color = AppearanceSettings.GetPaintColor(PaintColor.EditBoxModified).ToEto();
        }
        else
        {
          g_f_color = ThemeSettings.Content.Text.Enabled;
        }

        g_b_color = DisplayAttributesOptionsPage.ModifiedColor;
      }
      else
      {
        if (_item.Modified)
        {
          g_f_color = g_f_color = AppearanceSettings.GetPaintColor(PaintColor.EditBoxModified).ToEto();
        }
        else
        {
          g_f_color = ThemeSettings.Content.Text.Enabled;
        }

        g_b_color = SystemColors.ControlBackground;

        if (HostUtils.RunningOnWindows && HostUtils.RunningInDarkMode)
          g_b_color = Colors.Transparent;
      }

      g.FillRectangle(g_b_color, _item.Rect);

      if (_item.Children != null)
      {
        if (_item.Children.Count() > 0)
        {
          PointF p1 = PointF.Empty;
          PointF p2 = PointF.Empty;
          PointF p3 = PointF.Empty;

          float p2_x = 0;
          float p2_y = 0;


          // Expanded draws a downward V that is 10 wide and 5 tall. Example: in a 20x20 expander
          // at the origin the points are (5,7.5), (10,12.5) and (15,7.5).
          if (_item.Expanded)
          {
            expander_arrow_height = 5;
            expander_arrow_width = 10;

            p2_x = _item.ExpanderRect.Left + (_item.ExpanderRect.Width - expander_arrow_width) / 2;
            p2_y = _item.ExpanderRect.Top + (_item.ExpanderRect.Height - expander_arrow_height) / 2;

            p1 = new PointF(p2_x, p2_y);

            p2 = new PointF(p2_x + expander_arrow_width / 2, p2_y + expander_arrow_height);

            p3 = new PointF(p2_x + expander_arrow_width, p2_y);
          }
          else
          {
            // Collapsed draws a right-pointing arrow that is 5 wide and 10 tall, centred the same
            // way.
            expander_arrow_height = 10;
            expander_arrow_width = 5;

            p2_x = _item.ExpanderRect.Left + (_item.ExpanderRect.Width - expander_arrow_width) / 2;
            p2_y = _item.ExpanderRect.Top + (_item.ExpanderRect.Height - expander_arrow_height) / 2;

            p1 = new PointF(p2_x, p2_y);

            p2 = new PointF(p2_x + expander_arrow_width, p2_y + expander_arrow_height / 2);

            p3 = new PointF(p2_x, p2_y + expander_arrow_height);

          }

          Pen p = new Pen(Colors.DarkGray, 1.5f);

          g.DrawLine(p, p1, p2);
          g.DrawLine(p, p2, p3);

        }
      }

      // Text is drawn from the name rectangle's top-left corner, using the public title field.
      g.DrawText(SystemFonts.Default(), g_f_color, _item.NameRect.Location, _item.m_title);
    }
  }

  /// <summary>
  /// A node in the display mode tree; its Row and rectangles are written by DisplayModeList layout,
  /// not by the item itself.
  /// </summary>
  class DisplayModeListItem
  {
    #region members

    public string m_title;
    bool m_selected;
    bool m_modified;
    Guid m_id;

    #endregion
    #region events
    public delegate void ListItemHandler(object sender, ListItemEventArgs e);

    public event ListItemHandler OnListItemEvent;

    #endregion
    #region constructors
    public DisplayModeListItem()
    {

    }

    /// <summary>
    /// Children stays null and Indent stays 0 until a caller assigns them; the list does not derive
    /// Indent from nesting depth.
    /// </summary>
    public DisplayModeListItem(string label, Guid id) : this()
    {
      this.m_title = label;
      this.m_id = id;
    }
    #endregion
    #region properties
    public Eto.Forms.Control Content { get; set; }
    public RectangleF Rect { get; set; }
    public RectangleF NameRect { get; set; }

    public RectangleF ExpanderRect { get; set; }

    public int Indent { get; set; }

    public bool Expanded { get; set; }

    public List<DisplayModeListItem> Children { get; set; }

    public int Row { get; set; }

    /// <summary>
    /// Shares its backing field with the public m_title, which drawing reads directly.
    /// </summary>
    public string Title { set { m_title = value; } get { return m_title; } }

    public Guid Id { get { return m_id; } }

    /// <summary>
    /// The setter raises the Modified event on every assignment, even when the value does not
    /// change, and DisplayModeList repaints in response.
    /// </summary>
    public bool Modified
    {
      get
      {
        return m_modified;
      }
      set
      {
        m_modified = value;
        // trigger listitem update
        var list_event = new ListItemEventArgs();
        list_event.Item = this;
        list_event.EventValue = ListItemEvent.Modified;
        if (OnListItemEvent != null)
          OnListItemEvent(this, list_event);
      }
    }

    /// <summary>
    /// Unlike Modified, setting this raises no event; DisplayModeList repaints and notifies on its
    /// own.
    /// </summary>
    public bool Selected
    {
      get
      {
        return m_selected;
      }
      set
      {
        m_selected = value;
      }
    }

    #endregion
  }

  class ListItemEventArgs : EventArgs
  {
    public ListItemEvent EventValue;
    public DisplayModeListItem Item;

    public ListItemEventArgs()
    {

    }
  }

  /// <summary>
  /// Owns a native realtime display mode list created in the constructor; once disposed, Count
  /// returns 0, Id returns Guid.Empty and Description returns an empty string.
  /// </summary>
  class RealTimeDisplayModeList : IDisposable
  {
    IntPtr m_cpp;
    private readonly bool m_owner;

    public IntPtr CppPointer
    {
      get { return m_cpp; }
    }

    public RealTimeDisplayModeList()
    {
      m_owner = true;
      m_cpp = UnsafeNativeMethods.RealtimeDisplayModeList_New();
    }
    ~RealTimeDisplayModeList()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Zeroing the pointer makes a later Dispose or finalizer call skip the native delete.
    /// </summary>
    void Dispose(bool bDisposing)
    {
      if (m_cpp != System.IntPtr.Zero)
      {
        if (m_owner)
        {
          UnsafeNativeMethods.RealtimeDisplayModeList_Delete(m_cpp);
        }
        m_cpp = System.IntPtr.Zero;
      }
    }

    public int Count()
    {
      if (m_cpp != System.IntPtr.Zero)
        return UnsafeNativeMethods.RealtimeDisplayModeList_Count(m_cpp);
      return 0;

    }

    /// <summary>
    /// The index goes to the native side unchanged, with no range check here.
    /// </summary>
    public Guid Id(int index)
    {
      if (m_cpp != System.IntPtr.Zero)
        return UnsafeNativeMethods.RealtimeDisplayModeList_Id(m_cpp, index);
      return Guid.Empty;
    }

    /// <summary>
    /// The native call fills a StringHolder buffer. KeepAlive keeps this wrapper, and so its
    /// finalizer's native delete, from running before the call returns.
    /// </summary>
    public string Description(int index)
    {
      if (m_cpp != System.IntPtr.Zero)
      {
        using (var sh = new StringHolder())
        {
          IntPtr ss = sh.NonConstPointer();
          UnsafeNativeMethods.RealtimeDisplayModeList_Description(m_cpp, ss, index);
          // Keeping this list alive for the duration of the call to the native operation
          GC.KeepAlive(this);
          return sh.ToString();
        }
      }
      else
        return "";
    }
  }

  /// <summary>
  /// Same ownership and disposal pattern as RealTimeDisplayModeList, but for the native registered
  /// pipeline list.
  /// </summary>
  class RegisteredPipelineList : IDisposable
  {
    IntPtr m_cpp;
    private readonly bool m_owner;

    public IntPtr CppPointer
    {
      get { return m_cpp; }
    }

    public RegisteredPipelineList()
    {
      m_owner = true;
      m_cpp = UnsafeNativeMethods.RegisteredPipelineList_New();
    }
    ~RegisteredPipelineList()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    void Dispose(bool bDisposing)
    {
      if (m_cpp != System.IntPtr.Zero)
      {
        if (m_owner)
        {
          UnsafeNativeMethods.RegisteredPipelineList_Delete(m_cpp);
        }
        m_cpp = System.IntPtr.Zero;
      }
    }

    public int Count()
    {
      if (m_cpp != System.IntPtr.Zero)
        return UnsafeNativeMethods.RegisteredPipelineList_Count(m_cpp);
      return 0;

    }

    public Guid Id(int index)
    {
      if (m_cpp != System.IntPtr.Zero)
        return UnsafeNativeMethods.RegisteredPipelineList_Id(m_cpp, index);
      return Guid.Empty;
    }

    /// <summary>
    /// Copies the native description through a StringHolder, keeping this wrapper alive until the
    /// native call finishes; it returns an empty string once disposed.
    /// </summary>
    public string Description(int index)
    {
      if (m_cpp != System.IntPtr.Zero)
      {
        using (var sh = new StringHolder())
        {
          IntPtr ss = sh.NonConstPointer();
          UnsafeNativeMethods.RegisteredPipelineList_Description(m_cpp, ss, index);
          // Keeping this list alive for the duration of the call to the native operation
          GC.KeepAlive(this);
          return sh.ToString();
        }
      }
      else
        return "";
    }
  }
}
