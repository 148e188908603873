/*
 * Wraps a ThumbGridDrawable in a Scrollable and exposes it as a thumbnail list or grid control.
 * Most properties and methods pass straight through to the grid; setting DisplayImage or ThumbSize
 * also rebuilds it with CreateUI. The grid's events are raised again from this control with itself
 * as sender. Handlers are attached when loading completes and detached on unload, and
 * m_control_hook keeps repeated loads from subscribing twice. On Windows the background follows
 * the theme's list colour and is refreshed on theme changes; elsewhere the system control
 * background set at construction stays.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.Runtime;
using System.Collections;
using System;

namespace Rhino.UI.Controls
{
  class ThumbView : Panel
  {
    internal enum ViewMode { List, Grid, None }

    /// <summary>
    /// Scroll container for the grid. It is created first because the grid takes it in its
    /// constructor.
    /// </summary>
    Scrollable m_scrollable;
    ThumbGridDrawable m_thumb_grid;
    /// <summary>
    /// True while this control's handlers are attached to the grid and the theme. It makes
    /// registering and unregistering safe to call repeatedly.
    /// </summary>
    bool m_control_hook;

    public bool DisplayImage
    {
      get { return m_thumb_grid.DisplayImage; }
      set
      {
        m_thumb_grid.DisplayImage = value;
        // These two setters call CreateUI after the change; the simple pass-through setters below
        // leave any refresh to the grid.
        m_thumb_grid.CreateUI();
      }
    }
    public Size ThumbSize
    {
      get { return new Size(m_thumb_grid.ThumbWidth, m_thumb_grid.ThumbHeight); }
      set
      {
        m_thumb_grid.ThumbWidth = value.Width;
        m_thumb_grid.ThumbHeight = value.Height;
        // CreateUI runs once, after both dimensions are set.
        m_thumb_grid.CreateUI();
      }
    }

    public bool ShowThumbnailBorders
    {
      get { return m_thumb_grid.ShowThumbnailBorders; }
      set { m_thumb_grid.ShowThumbnailBorders = value; }
    }
    public int ThumbViewPadding
    {
      get { return m_thumb_grid.ThumbViewPadding; }
      set { m_thumb_grid.ThumbViewPadding = value; }
    }
    public int Spacing
    {
      get { return m_thumb_grid.Spacing; }
      set { m_thumb_grid.Spacing = value; }
    }
    public ViewMode Mode
    {
      get { return m_thumb_grid.Mode; }
      set { m_thumb_grid.Mode = value; }
    }
    public bool AllowNameEdit
    {
      get { return m_thumb_grid.AllowNameEdit; }
      set { m_thumb_grid.AllowNameEdit = value; }
    }
    public BorderType ScrollableBorder
    {
      get { return m_thumb_grid.Border; }
      set { m_thumb_grid.Border = value; }
    }
    /// <summary>
    /// Write-only: the row number is passed to the grid unchanged.
    /// </summary>
    public int ScrollToRow
    {
      set { m_thumb_grid.ScrollToRow = value; }
    }
    public int Rows
    {
      get { return m_thumb_grid.Rows; }
    }
    public int Columns
    {
      get { return m_thumb_grid.Columns; }
    }
    public ArrayList Items
    {
      get { return m_thumb_grid.Items; }
      set { m_thumb_grid.Items = value; }
    }
    public int TitleRowAmount
    {
      get { return m_thumb_grid.TitleRowAmount; }
      set { m_thumb_grid.TitleRowAmount = value; }
    }
    internal bool RequestImagesWhenHot
    {
      get { return m_thumb_grid.RequestImagesWhenHot; }
      set { m_thumb_grid.RequestImagesWhenHot = value; }
    }

    public ThumbView()
    {
      // The controls must exist first, because the layout places the grid inside the scrollable.
      InitializeControls();
      InitializeLayout();
    }
    public Thumb GetThumbOnLocation(PointF point)
    {
      // Returns null when the point hits no thumbnail; otherwise it returns the Thumb behind the
      // drawable that was hit.
      ThumbDrawable thumbdrawable = m_thumb_grid.GetThumbOnLocation(point);
      if (thumbdrawable == null)
        return null;
      return thumbdrawable.Thumb;
    }
    public void ResetToolTips() { m_thumb_grid.ResetToolTips(); }

    /// <summary>
    /// Drag handling is delegated entirely to the grid. Callers route their drag events through
    /// these methods.
    /// </summary>
    public void HandleDragDropEffects(DragEventArgs e) { m_thumb_grid.HandleDragDropEffects(e); }
    public void HandleDragEnterEffects(DragEventArgs e) { m_thumb_grid.HandleDragEnterEffects(e); }
    public void HandleDragOverEffects(DragEventArgs e) { m_thumb_grid.HandleDragOverEffects(e); }
    public void HandleDragLeaveEffects(DragEventArgs e) { m_thumb_grid.HandleDragLeaveEffects(e); }

    public ThumbGridDragInfo GetDragInfo(DragEventArgs e) { return m_thumb_grid.GetDragInfo(e); }

    public void Edit(Thumb thumb) { m_thumb_grid.Edit(thumb); }

    public void UpdateThumb(Thumb thumb) { m_thumb_grid.UpdateThumb(thumb); }

    void InitializeControls()
    {
      m_scrollable = new Scrollable();

      m_thumb_grid = new ThumbGridDrawable(m_scrollable);
      m_thumb_grid.Mode = ViewMode.Grid;
      // Windows uses the theme's list colour, the same one OnAppSettingsChanged reapplies on load
      // and on theme change.
      var background_color = Rhino.Runtime.HostUtils.RunningOnWindows
                        ? ThemeSettings.Content.List.Enabled.Background
                        : SystemColors.ControlBackground;
      m_thumb_grid.BackgroundColor = background_color;
      m_scrollable.BackgroundColor = background_color;
    }

    #region Events
    /// <summary>
    /// Each of these events is raised again from the matching grid event, with this ThumbView as
    /// the sender.
    /// </summary>
    public delegate void ThumbClickHandler(object sender, ThumbEventArgs e);
    public event ThumbClickHandler OnThumbClickEvent;

    public delegate void ThumbImageHandler(object sender, ThumbImageEventArgs e);
    public event ThumbImageHandler OnThumbImageEvent;

    public delegate void SelectionChangedEventHandler(object sender, EventArgs e);
    public event SelectionChangedEventHandler OnSelectionChangedEvent;

    public delegate void ContextMenuEventHandler(object sender, EventArgs e);
    public event ContextMenuEventHandler OnContextMenuEvent;

    public delegate void ThumbContextMenuEventHandler(object sender, EventArgs e);
    public event ThumbContextMenuEventHandler OnThumbContextMenuEvent;

    public delegate void ItemRenamingEventHandler(object sender, ItemRenamedEventArgs e);
    public event ItemRenamingEventHandler OnItemRenamingEvent;

    public delegate void ItemRenamedEventHandler(object sender, ItemRenamedEventArgs e);
    public event ItemRenamedEventHandler OnItemRenamedEvent;

    public delegate void DeleteKeyHandler(object sender, EventArgs e);
    public event DeleteKeyHandler OnDeleteKey;

    internal enum ThumbClickType { MouseDown, MouseUp, MouseMove, MouseDoubleClick }
    internal class ThumbEventArgs : EventArgs
    {
      /// <summary>
      /// Records which mouse action happened, along with the raw mouse arguments and the thumb
      /// involved.
      /// </summary>
      public ThumbClickType ClickTypeValue;
      public MouseEventArgs MouseEventValues;
      public Thumb Thumb;
    }
    internal class ThumbImageEventArgs : EventArgs
    {
      public Thumb Thumb;
    }
    /// <summary>
    /// This is a class, and the same instance is passed through unchanged. Fields a handler sets,
    /// such as cancel, are therefore visible to the grid after the call returns.
    /// </summary>
    internal class ItemRenamedEventArgs : EventArgs
    {
      public Thumb thumb = null;
      public string old_name = "";
      public string new_name = "";
      public bool cancel = false;
    }
    internal class ThumbGridDragInfo
    {
      /// <summary>
      /// Starts as null and -1 until the grid fills in the drag details.
      /// </summary>
      public Thumb m_thumb = null;
      public int m_thumb_index = -1;
      public int m_insert_before_index = -1;
    }

    /// <summary>
    /// Forwards the grid's delete-key event with this control as sender and the original arguments.
    /// </summary>
    void OnDelete(object sender, EventArgs e)
    {
      if (OnDeleteKey != null)
      {
        OnDeleteKey(this, e);
      }
    }
    void OnItemRenaming(object sender, ItemRenamedEventArgs e)
    {
      if (OnItemRenamingEvent != null)
      {
        OnItemRenamingEvent(this, e);
      }
    }
    void OnItemRenamed(object sender, ItemRenamedEventArgs e)
    {
      if (OnItemRenamedEvent != null)
      {
        OnItemRenamedEvent(this, e);
      }
    }
    void OnContextMenu(object sender, EventArgs e)
    {
      if (OnContextMenuEvent != null)
      {
        // The context-menu and selection events pass a new empty EventArgs instead of the grid's
        // arguments.
        OnContextMenuEvent(this, new EventArgs());
      }
    }
    void OnThumbContextMenu(object sender, EventArgs e)
    {
      if (OnThumbContextMenuEvent != null)
      {
        OnThumbContextMenuEvent(this, new EventArgs());
      }
    }
    void OnSelectionChanged(object sender, EventArgs e)
    {
      if (OnSelectionChangedEvent != null)
      {
        OnSelectionChangedEvent(this, new EventArgs());
      }
    }
    void OnThumbClick(object sender, ThumbEventArgs e)
    {
      if (OnThumbClickEvent != null)
      {
        OnThumbClickEvent(this, e);
      }
    }
    void OnThumbImage(object sender, ThumbImageEventArgs e)
    {
      if (OnThumbImageEvent != null)
      {
        OnThumbImageEvent(this, e);
      }
    }

    #endregion

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Handlers are attached only after loading completes. On Windows the theme colour is then
      // applied at once, so a theme change made while unloaded is picked up.
      RegisterControlEvents();

      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        OnAppSettingsChanged(this, EventArgs.Empty);
      }
    }

    protected override void OnUnLoad(EventArgs e)
    {
      // Handlers are detached before the base unload, so no grid or theme events reach this
      // control after it leaves the tree.
      UnRegisterControlEvents();
      base.OnUnLoad(e);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
    }

    void InitializeLayout()
    {
      // The grid is the only item of this horizontal stack and is set to expand. The stack becomes
      // the scrollable's content.
      var panel = new StackLayout
      {
        Orientation = Orientation.Horizontal,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        VerticalContentAlignment = VerticalAlignment.Top,
        Width = 1
      };
      panel.Items.Add(new StackLayoutItem(m_thumb_grid, expand: true));
      m_scrollable.Content = panel;
      Content = m_scrollable;
    }

    void RegisterControlEvents()
    {
      // The guard stops a second load from adding every handler again, which would raise each
      // event twice.
      if (!m_control_hook)
      {
        m_thumb_grid.OnThumbClick +=
          new ThumbGridDrawable.ThumbClickHandler(OnThumbClick);
        m_thumb_grid.OnThumbImage +=
          new ThumbGridDrawable.ThumbImageHandler(OnThumbImage);
        m_thumb_grid.OnSelectionChangedEvent +=
          new ThumbGridDrawable.SelectionChangedEventHandler(OnSelectionChanged);
        m_thumb_grid.OnContextMenuEvent +=
          new ThumbGridDrawable.ContextMenuEventHandler(OnContextMenu);
        m_thumb_grid.OnThumbContextMenuEvent +=
          new ThumbGridDrawable.ThumbContextMenuEventHandler(OnThumbContextMenu);
        m_thumb_grid.OnItemRenamingEvent +=
          new ThumbGridDrawable.ItemRenamingEventHandler(OnItemRenaming);
        m_thumb_grid.OnItemRenamedEvent +=
          new ThumbGridDrawable.ItemRenamedEventHandler(OnItemRenamed);
        m_thumb_grid.OnDeleteKey +=
          new ThumbGridDrawable.DeleteKeyHandler(OnDelete);
        // Theme tracking is Windows-only, matching the Windows-only colour choice in
        // InitializeControls.
        if (Rhino.Runtime.HostUtils.RunningOnWindows)
        {
          ThemeSettings.ThemeChanged += OnAppSettingsChanged;
        }

        m_control_hook = true;
      }
    }

    void UnRegisterControlEvents()
    {
      if (m_control_hook)
      {
        // Removing a newly created delegate works because delegates are equal when their target
        // and method match. These lines therefore detach the handlers added in
        // RegisterControlEvents.
        m_thumb_grid.OnThumbClick -=
          new ThumbGridDrawable.ThumbClickHandler(OnThumbClick);
        m_thumb_grid.OnThumbImage -=
          new ThumbGridDrawable.ThumbImageHandler(OnThumbImage);
        m_thumb_grid.OnSelectionChangedEvent -=
          new ThumbGridDrawable.SelectionChangedEventHandler(OnSelectionChanged);
        m_thumb_grid.OnContextMenuEvent -=
          new ThumbGridDrawable.ContextMenuEventHandler(OnContextMenu);
        m_thumb_grid.OnThumbContextMenuEvent -=
          new ThumbGridDrawable.ThumbContextMenuEventHandler(OnThumbContextMenu);
        m_thumb_grid.OnItemRenamingEvent -=
          new ThumbGridDrawable.ItemRenamingEventHandler(OnItemRenaming);
        m_thumb_grid.OnItemRenamedEvent -=
          new ThumbGridDrawable.ItemRenamedEventHandler(OnItemRenamed);
        m_thumb_grid.OnDeleteKey -=
          new ThumbGridDrawable.DeleteKeyHandler(OnDelete);
        if (Rhino.Runtime.HostUtils.RunningOnWindows)
        {
          ThemeSettings.ThemeChanged -= OnAppSettingsChanged;
        }

        m_control_hook = false;
      }
    }

    void OnAppSettingsChanged(object sender, EventArgs e)
    {
      // The theme's list background is assigned to the scrollable and the grid only where it
      // differs from their current colour.
      var ctl_color = ThemeSettings.Content.List.Enabled.Background;
      if (m_scrollable.BackgroundColor != ctl_color)
      {
        m_scrollable.BackgroundColor = ctl_color;
      }
      if (m_thumb_grid.BackgroundColor != ctl_color)
      {
        m_thumb_grid.BackgroundColor = ctl_color;
      }
    }
  }
}
