using Eto.Drawing;
using Eto.Forms;
using FontStyle = Eto.Drawing.FontStyle;

using Rhino.FileIO;
using Rhino.PlugIns;
using Rhino.UI.Controls.Thumbnaillist;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Rhino.UI.Controls.NewContentControlUI;
using Rhino.Geometry;
using Rhino.UI.Controls.ThumbnailUI;
using Rhino.Runtime;


namespace Rhino.UI.Controls.NewContentControl
{
  #region NewContentControlDropDownList

  /// <summary>
  /// Borderless, non-resizable drop-down window that shows the view model's thumbnails in a
  /// scrolling view and passes selection and add requests on through its own events.
  /// </summary>
  class NewContentControlDropDownList : Form
  {
    #region Fields
    private INewContentControlViewModel m_ncc;
    private Scrollable m_scrollable;
    private ThumbnailView m_thumbview;
    private int m_thumb_heigth;
    private PointF m_point;
    private Panel panel;

    private bool m_hook;


    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets true if dropdown is getting closed..
    /// </summary>
    public bool IsClosing { get; private set; }

    /// <summary>
    /// Gets or sets the top left corner of drop down list.
    /// </summary>
    public PointF Point { get { return m_point; } set { m_point = value; } }
    public ThumbnailView ThumbDropDownList { get { return m_thumbview; } }

    public delegate void ItemSelectionHandler(object sender, SelectionEventArgs e);

    public delegate void OnAddItemHandler(object sender, EventArgs e);

    public event ItemSelectionHandler OnItemSelection;

    public event OnAddItemHandler OnAddItem;
    #endregion

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public NewContentControlDropDownList(INewContentControlViewModel ncc)
    {
      m_ncc = ncc;

      ShowInTaskbar = false;
      WindowState = WindowState.Normal;
      WindowStyle = WindowStyle.None;
      ShowActivated = true;
      Maximizable = false;
      Minimizable = false;
      
      Padding = new Padding(0);
      
      Resizable = false;
      Width = 200;
     

      // The table is built before the listener is hooked, because the view model's change
      // notifications write straight into m_thumbview.
      BackgroundColor = Colors.Wheat;
      CreateTable();
      // The listener is attached only for these two calls, so the preview settings and contents
      // they report are applied to the view at once; it is attached again in OnLoadComplete.
      HookListener();
      m_ncc.GetDropDownPreviewSettings();
      m_ncc.DisplayDropDownContents();
      UnHookListener();
    }

    #region Event methods

    /// <summary>
    /// Occurs when [ViewModel changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>

    private void ViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Each property name is tested separately, so one notification can match only the branch for
      // its own name.
      if (e.PropertyName.Equals("DropDownCollection"))
      {
        SetCollection(m_ncc.DropDownCollection);
      }
      if (e.PropertyName.Equals("DropDownPreviewSettings"))
      {
        SetDropDownPreviewSettings();
      }
      if (e.PropertyName.Equals("DropDownPreviewInternalThumbData"))
      {
        UpdateDropDownPreview(m_ncc.DropDownPreviewInternalThumbData);
      }
    }
    /// <summary>
    /// Updates the drop down preview.
    /// </summary>
    /// <param name="thumb_data">The thumb_data.</param>
    public void UpdateDropDownPreview(InternalThumbData thumb_data)
    {
      m_thumbview.UpdatePreview(thumb_data);
    }


    private void SetDropDownPreviewSettings()
    {
      var cs = new ContentSettings()
      {
        Mode = m_ncc.Mode,
        Size = m_ncc.Size,
        ThumbSize = new Size(m_ncc.DropDownThumbWidth, m_ncc.DropDownThumbHeigth),
        ShowLabels = m_ncc.ShowLabels,
        ShowUnits = m_ncc.ShowUnits
      };
      // The thumbnail height is kept as a field in addition to being passed to the view in the
      // settings.
      m_thumb_heigth = m_ncc.DropDownThumbHeigth;
      m_thumbview.SetPreviewSettings(cs);
    }

    /// <summary>
    /// Sets the collection.
    /// </summary>
    /// <param name="collection">The collection.</param>
    private void SetCollection(ObservableCollection<InternalThumbData> collection)
    {
      m_thumbview.Collection = collection;
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Calculates the and sets height.
    /// </summary>
    private void CalculateAndSetHeight()
    {
      // The window is sized to fit below its top-left point: the list height plus 5, capped at the
      // space between that point and the screen bottom. Example: bottom 1080, point 900, list 300
      // gives 180.
      var point_height = m_point.Y;
      Screen b = Screen.FromPoint(m_point);

      RectangleF rect = b.Bounds;
      float screen_height = rect.Bottom;
      int calcuated_height = m_thumbview.CalculatedHeigth() + 5;
      if (calcuated_height > screen_height - point_height)
      {
        Height = (int)(screen_height - point_height);
      }
      else
      {
        Height = calcuated_height;
      }

      // The inner view keeps its full height even when the window is capped, so the scrollable
      // lets the user reach the rest.
      m_thumbview.Height = m_thumbview.CalculatedHeigth();
    }

    /// <summary>
    /// Registers control events.
    /// </summary>
    private void RegisterControlEvents()
    {
    }

    private void UnRegisterControlEvents()
    {
    }

    //Make sure the hooks on events are added if they have been removed.
    /// <summary>
    /// Hooks the listener.
    /// </summary>
    private void HookListener()
    {
      // Guarded by m_hook so the handler is attached at most once across the constructor and
      // OnLoadComplete.
      if (!m_hook)
      {
        m_ncc.DropDownChanged += ViewModelChanged;
        m_hook = true;
      }
    }


    /// <summary>
    /// Unhooks the listener.
    /// </summary>
    private void UnHookListener()
    {
      if (m_hook)
      {
        m_ncc.DropDownChanged -= ViewModelChanged;
        m_hook = false;
      }
    }
    #endregion

    #region Overrides

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      HookListener();
      RegisterControlEvents();
      // IsClosing is reset each time the window loads, so a lost focus after showing it again
      // closes it.
      IsClosing = false;
      // The height is computed on load because it depends on Point, which is set before the window
      // is shown.
      CalculateAndSetHeight();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      UnHookListener();
      UnRegisterControlEvents();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
    }

    /// <summary>
    /// Creates the Drowdown's table.
    /// </summary>
    private void CreateTable()
    {
      m_thumbview = new ThumbnailView();
      m_thumbview.DropDownUI = true;
      m_thumbview.OnControlClick += ControlClick;
      m_thumbview.OnItemSelection += OnDropDownItemSelection;
      m_thumbview.OnAddItemClick += AddItemClick;

      m_scrollable = new Scrollable();
      m_scrollable.Border = Eto.Forms.BorderType.Line;
      // The panel that wraps the view is given a width of 1, so its width comes from the content
      // and the scrollable rather than from a fixed size.
      panel = new Panel { Width = 1, Content = (Control)m_thumbview };
      m_scrollable.Content = panel;
      m_scrollable.Padding = 2;
      m_scrollable.ExpandContentHeight = true;
      Content = m_scrollable;
      m_scrollable.BackgroundColor = Colors.DarkGray;
    }
    #endregion

    private void AddItemClick(object sender, EventArgs e)
    {
      // Nothing is raised when no one subscribes.
      if (OnAddItem == null)
        return;
      OnAddItem(this, new EventArgs());
    }

    /// <summary>
    /// Raises the true <see cref="OnItemSelection" /> event.
    /// </summary>
    /// <param name="e">The e</param>

    private void ItemSelection(SelectionEventArgs e)
    {
      if (OnItemSelection == null)
        return;
      OnItemSelection(this, e);
    }

    /// <summary>
    /// Called when [drop down item selection].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Rhino.UI.Controls.Thumbnaillist.SelectionEventArgs"/> instance containing the event data.</param>
    private void OnDropDownItemSelection(object sender, SelectionEventArgs e)
    {
      // Selections are passed on only while a view model is present.
      if (m_ncc == null)
      {
        return;
      }
      ItemSelection(e);
    }

    /// <summary>
    /// Called when [control click].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Rhino.UI.Controls.Thumbnaillist.ControlClickEventArgs"/> instance containing the event data.</param>
    private void ControlClick(object sender, ControlClickEventArgs e)
    {
      if (m_ncc == null)
      {
        return;
      }
    }

    /// <summary>
    /// Called when dropdown form is closing.
    /// </summary>
    /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
    protected override void OnClosing(CancelEventArgs e)
    {
      // On Windows the close is cancelled and the window only hidden, so the same instance can be
      // shown again; the listener is still removed.
      IsClosing = false;
      UnHookListener();
      if (HostUtils.RunningOnWindows)
      {
        e.Cancel = true;
        Visible = false;
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      // Losing focus closes the drop-down unless a close is already under way.
      if (!IsClosing)
        Close();
    }
  }
  #endregion
}
