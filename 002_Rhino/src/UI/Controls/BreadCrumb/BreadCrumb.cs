/*
 * Hosts the breadcrumb strip as a panel bound to a render-content view model, and exposes it
 * through the IBreadCrumb and IWindow interfaces. BreadCrumbImpl is created first and supplies the
 * view model and native pointer. HookViewModel subscribes to the model's property changes, and
 * each Collection change pushes the selection count and data into BreadCrumbView, which rebuilds
 * itself. Clicks in the view arrive in ItemArrowClicked as named events and become selection
 * changes or context menus. Those menus are built from a menu task collection and dropped again
 * when they close.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Render;
using Rhino.UI.Controls.BreadCrumbUI;
using Rhino.UI.Controls.ThumbnailUI;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Rhino.UI.Controls.BreadCrumb
{
  class BreadCrumb :  Panel, IBreadCrumb
  {
    /// <summary>
    /// Owns the native-side implementation. ViewModel and CppPointer read through it, so both need
    /// it to be non-null, which holds from construction until Dispose.
    /// </summary>
    BreadCrumbImpl m_impl;
    RenderContentKind m_kind;
    Guid m_uuid;
    BreadCrumbView m_breadcrumb;
    StackLayout m_layout;
    /// <summary>
    /// Records whether ViewModelChanged is attached, so repeated hook or unhook calls neither
    /// subscribe twice nor remove a handler that was never added.
    /// </summary>
    bool m_hook;

    protected override void Dispose(bool disposing)
    {
      // The field is cleared before disposing, so a re-entrant Dispose call finds null and does
      // not dispose the implementation a second time.
      if (m_impl != null)
      {
        var impl = m_impl;
        m_impl = null;
        impl.Dispose();
      }
      base.Dispose(disposing);
    }

    public virtual void Move(System.Drawing.Rectangle rect, bool bRepaint, bool bRepaintNC)
    {
    }

    public virtual IntPtr HolderParent { get { return IntPtr.Zero; } set { } }

    public virtual bool Shown { get { return Visible; } set { Visible = value; } }

    public virtual bool Enabled { get { return base.Enabled; } set { base.Enabled = value; } }

    public virtual bool Created { get { return true; } }

    public virtual bool Hidden { get { return !Visible; } set { Visible = !value; } }

    public RdkBreadCrumbViewModel ViewModel { get { return m_impl.ViewModel; } set { m_impl.ViewModel = value;} }

    public virtual void SetSettingsPath(string w) { }
    public virtual void SetSearchPattern(string w) { }
    public virtual void SaveMetaDataToDocument() { }

    public IntPtr CppPointer { get { return m_impl.CppPointer; } }

    #region explicit interface

    void IWindow.Move(System.Drawing.Rectangle rect, bool bRepaint, bool bRepaintNC) { Move(rect, bRepaint, bRepaintNC); }
    string IWindow.LocalCaption { get { return new Rhino.UI.LocalizeStringPair("BreadCrumb", "BreadCrumb").Local; } }
    string IWindow.EnglishCaption { get { return new Rhino.UI.LocalizeStringPair("BreadCrumb", "BreadCrumb").English; } }
    IntPtr IWindow.Parent { set { HolderParent = value; } }
    IntPtr IWindow.WindowPtr { get { return HolderParent; } }
    bool IWindow.Shown { get{ return Shown;} set { Shown = value; } }
    bool IWindow.Enabled { get{ return Enabled;} set { Enabled = value; } }
    bool IWindow.Created { get{ return Created;} }
    IntPtr IHasCppImplementation.CppPointer{ get{ return m_impl.CppPointer;} }

    RdkBreadCrumbViewModel IBreadCrumb.ViewModel
    {
      get
      {
        return m_impl.ViewModel;
      }
    }
    #endregion

    public BreadCrumb()
    {
      // Created before anything else because the view model and native pointer are reached through
      // it.
      m_impl = new BreadCrumbImpl(this);

      m_uuid = Guid.NewGuid();

      m_breadcrumb = new BreadCrumbView();

      StackLayoutItem item = new StackLayoutItem { Control = m_breadcrumb, Expand = true};

      m_layout = new StackLayout() { Items = { item }, Orientation = Orientation.Vertical};
      m_layout.BackgroundColor = Colors.White;

      Content = m_layout;

      // Every click from the view, including the back button, arrives through this one handler,
      // told apart by property name.
      m_breadcrumb.ItemClicked += ItemArrowClicked;
    }

    #region ui

    public void HookViewModel()
    {
      if (!m_hook)
      {
        // DisplayData runs once on hooking so the strip is rebuilt from whatever data it currently
        // holds.
        ViewModel.PropertyChanged += ViewModelChanged;
        m_breadcrumb.DisplayData();
        m_hook = true;
      }
    }

    public void UnHookViewModel()
    {
      if (m_hook)
      {
        ViewModel.PropertyChanged -= ViewModelChanged;
        m_hook = false;
      }      
    }

    public void SelectContents(RenderContentCollection collection)
    {
      ViewModel.SelectContents(collection);
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      var height = Height;
    }

    /// <summary>
    /// Dispatches on the event name forwarded by BreadCrumbView. The sender is the RenderContent
    /// the view last recorded as clicked.
    /// </summary>
    void ItemArrowClicked(Object sender, PropertyChangedEventArgs e)
    {
      RenderContent content = (RenderContent)sender;
      if (e.PropertyName.CompareTo("OnItemArrowClick") == 0)
      {
        // The arrow opens a menu of the clicked content's direct children, walked through
        // FirstChild and NextSibling. Choosing one selects that child.
        var context_menu = new ContextMenu();
        ContextMenu = context_menu;

        for (RenderContent item = content.FirstChild; item != null; item = item.NextSibling)
        {
          context_menu.Items.Add(new BreadCrumbArrowContextMenuCommand(item, this));
        }
        context_menu.Show(this);
        // The Closed subscription lets OnContextMenuClosed detach itself and drop the menu
        // afterwards.
        this.ContextMenu.Closed += OnContextMenuClosed;
      }

      if (e.PropertyName.CompareTo("OnItemClickContextMenu") == 0)
      {
        SetContextMenu(true);//Breadcrumb content context menu
      }

      if (e.PropertyName.CompareTo("OnItemClickSelect") == 0)
      {
        RenderContentCollection contents = new RenderContentCollection();
        contents.Append(content);
        ViewModel.SelectContents(contents);
      }

      // Back selects the grandparent of the first collection entry. If the selected content is C
      // under B under A, A becomes the selection.
      if (e.PropertyName.CompareTo("OnBackButtonClicked") == 0)
      {
        RenderContent item = m_breadcrumb.Collection[0].Content.Parent.Parent;
        RenderContentCollection collection = new RenderContentCollection();
        collection.Append(item);
        ViewModel.SelectContents(collection);
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      if(m_breadcrumb != null)
      {
        // The view is resized to the panel and rebuilt, so item widths are recomputed for the new
        // width.
        m_breadcrumb.Size = Size;
        m_breadcrumb.CreateUI();
      }
    }

    public void ViewModelActivated()
    {
      if(ViewModel == null)
      {
        return;
      }

      HookViewModel();
      ViewModel.DisplayData();
      // Resets the kind to None; SetContextMenu passes this kind to each task for its menu text
      // and icons.
      m_kind = RenderContentKind.None;
    }

    void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo("Collection") == 0)
      {
        // The count is set before the collection because assigning Collection queues the rebuild,
        // and that rebuild reads the count.
        m_breadcrumb.Number_Of_Selected = ViewModel.NmbOfSelected;
        m_breadcrumb.Collection = ViewModel.Collection;
      }
    }
    private InternalThumbData GetInternalThumbDataById(System.Guid uuid)
    {
      return Find(m_breadcrumb.Collection[0], uuid);
    }

    /// <summary>
    /// Depth-first search below node for the entry with the given id. It returns the first match,
    /// or null when no node in the subtree has that id.
    /// </summary>
    InternalThumbData Find(InternalThumbData node, System.Guid uuid)
    {
      if (node.Id == uuid)
        return node;

      if (node.Children == null)
        return null;

      foreach (var child in node.Children)
      {
        InternalThumbData found_node = Find(child, uuid);
        if (found_node != null)
          return found_node;
      }

      return null;
    }

    private RhRdkUserControl GetUserControl()
    {
      return RhRdkUserControl.Bitmap;
    }

    /// <summary>
    /// Builds a factory tied to this control's native implementation. SetContextMenu and the
    /// context menu command each dispose their factory after use.
    /// </summary>
    public MenuTaskOriginFactory GetTaskOriginFactory(bool bOnItem)
    {
      var factory = new MenuTaskOriginFactory { UserControl = GetUserControl(), OnItem = bOnItem };
      factory.SetControlController(m_impl.CppPointer);

      return factory;
    }
    
    /// <summary>
    /// Builds the context menu from the task collection for the current origin, adding a separator
    /// before or after a task as the task asks. It does nothing when there is no view model.
    /// </summary>
    void SetContextMenu(bool bOnItem)
    {
      if (ViewModel == null)
      {
        return;
      }
      ContextMenu context_menu = new ContextMenu();
      ContextMenu = context_menu;
      MenuTaskOriginFactory factory = GetTaskOriginFactory(bOnItem);
      var task_collection = new MenuTaskCollection();

      var origin = factory.Origin();
      task_collection.Build(origin, bOnItem);
      
      for (int i = 0; i < task_collection.Count(); i++)
      {
        var task = task_collection.Task(i);
        Separator task_separator = task.MenuSeparators();
        if (task_separator == Separator.Before || task_separator == Separator.BeforeAndAfter)
        {
          context_menu.Items.AddSeparator();
        }

        // Each command keeps the task id rather than the task, and looks the task up again by id
        // when it runs.
        context_menu.Items.Add(new BreadCrumbContextMenuCommand(task.Id(), bOnItem, task.MenuString(origin, m_kind), m_kind, task.IconOut(m_kind, 32), task.IconIn(m_kind, 32), task.IsEnabled(origin), this));
        
        if (task_separator == Separator.After || task_separator == Separator.BeforeAndAfter)
        {
          context_menu.Items.AddSeparator();
        }
      }

      // The factory is released once the items are built, because each command creates its own
      // factory when it executes.
      factory.Dispose();
      ContextMenu.Closed += OnContextMenuClosed;
    }
    
    void OnContextMenuClosed(Object sender, EventArgs e)
    {
      // Detaches the handler and drops the menu, so the next right-click or arrow click creates a
      // fresh one. The null check skips this when no menu is set.
      if (ContextMenu != null)
      {
        ContextMenu.Closed -= OnContextMenuClosed;
        ContextMenu = null;
      }
    }

    /// <summary>
    /// Converts between Eto and System.Drawing colors channel by channel, keeping alpha.
    /// </summary>
    System.Drawing.Color ConvertToSystemColor(Eto.Drawing.Color c)
    {
      return System.Drawing.Color.FromArgb(c.Ab, c.Rb, c.Gb, c.Bb);
    }
    Eto.Drawing.Color ConvertToEtoColor(System.Drawing.Color c)
    {
      return new Eto.Drawing.Color{Rb = c.R, Gb = c.G, Bb = c.B, Ab = c.A};
    }
    #endregion

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // A right-click anywhere on the panel opens the item context menu, the same as a right-click
      // on an item label.
      if (e.Buttons == MouseButtons.Alternate)
      {
        SetContextMenu(true);//BreadCrumb context menu
      }
    }
  }
}
