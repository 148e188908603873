/*
 * Hosts a per-document properties panel that shows one page at a time from a PanelViewModel, with
 * a row of navigation buttons above it for picking pages. Each panel is kept in the static
 * PanelList, keyed by document serial number and then by panel runtime id, and the native editor
 * is told when a panel is built, shown, hidden and disposed. When the view model raises
 * PagesDisplayed, LoadPages refreshes, adds or removes buttons, and the one-way binding from the
 * view model's Current drives the CurrentPage setter, which swaps the page control into a
 * scrollable or plain container. NavigationButtonInstance ties a PageInstance to an
 * INavigationButton; NavigationImageView and NavigationPushButton implement it and defer updates
 * to the UI thread with AsyncInvoke when called from another thread.
 */
#pragma warning disable CA1822 // Mark members as static

using System;

using Eto.Drawing;
using Eto.Forms;

using Newtonsoft.Json;

using Rhino.DocObjects;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.DialogPanels;
using System.Collections.Generic;
using Rhino.UI.ObjectProperties;
using System.Linq;
using Rhino.UI.Controls;
using Rhino.Resources;
using System.Runtime.InteropServices;
using Rhino.PlugIns;
using System.Collections.Concurrent;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.FileIO;

namespace Rhino.UI.ObjectProperties
{
  [Guid("34FFB674-C504-49D9-9FCD-99CC811DCDA2")]
  public class PropertiesEditorPanel : Panel, IPanel, IHelp
  {
    enum NamedParamatersMessage
    {
      Show = 0,
      Hide = 1
    }

    #region statics

    internal string GripperText { get; set; }

    static bool g_panel_registered = false;
    /// <summary>
    /// Two-level registry of live panels: outer key is the document runtime serial number, inner
    /// key the panel runtime id. The constructor adds entries and Dispose removes them, dropping a
    /// document's entry once its inner dictionary is empty.
    /// </summary>
    internal static ConcurrentDictionary<uint, Dictionary<Guid, PropertiesEditorPanel>> PanelList { get; } = new ConcurrentDictionary<uint, Dictionary<Guid, PropertiesEditorPanel>>();
    
    /// <summary>
    /// Registers the panel type with the panel core only once per process, guarded by
    /// g_panel_registered, as a per-document panel with a localized caption and the properties tab
    /// icon.
    /// </summary>
    public static void Register()
    {
      if (g_panel_registered)
        return;

      var type = typeof(PropertiesEditorPanel);

      Core.Register(type,
        Localization.LocalizeString("Properties", type.Assembly, 303),
        ResourceIds.Tabs_PropertiesSvg,
        PanelType.PerDoc);

      g_panel_registered = true;
    }

    /// <summary>
    /// Searches every document's dictionary for the panel with this runtime id, stores the text,
    /// then walks up the parent chain until it reaches a TabPanelCollectionControl, whose gripper
    /// shows the text. The loop stops after the first panel found, and nothing happens when no
    /// panel matches or no such ancestor exists.
    /// </summary>
    internal static void UpdateGripperText(Guid runtimeId, string text)
    {
      foreach (var panelDictionary in PanelList)
      {
        PropertiesEditorPanel panel;

        if (panelDictionary.Value.TryGetValue(runtimeId, out panel))
        {
          panel.GripperText = text;

          // The gripper image is actually an ancestor of the content panel.
          Container ancestor = panel?.Parent;
          var tabControl = ancestor as TabPanelCollectionControl;

          while(ancestor != null && tabControl == null)
          {
            ancestor = ancestor.Parent;
            tabControl = ancestor as TabPanelCollectionControl;
          }

          if(tabControl != null)
            tabControl.SetGripperText(text);
              
          break;
        }
      }
    }

    /// <summary>
    /// Returns false both when the document has no registered panels and when it has panels but
    /// none with this runtime id; panel is null in either case.
    /// </summary>
    internal static bool TryGetPropertiesEditorPanel(uint documentRuntimeSerialNumber, Guid runtimeId, out PropertiesEditorPanel panel)
    {
      PanelList.TryGetValue(documentRuntimeSerialNumber, out var dictionary);
      
      if (dictionary == null)
        panel = null;
      else
        dictionary.TryGetValue(runtimeId, out panel);

      return panel != null;
    }

    #endregion
    
    /// <summary>
    /// True while m_scrollable is the content of ContentPanel, false while m_panel is; the
    /// CurrentPage setter and PanelShown read it to pick the container.
    /// </summary>
    bool m_scrollabe_in_use = true;

    /// <summary>
    /// Static map of navigation controls by runtime id; DeleteNavigationControl removes an entry
    /// and disposes its control.
    /// </summary>
    static readonly Dictionary<Guid, Eto.Forms.Control> g_navigation_controls = new Dictionary<Guid, Eto.Forms.Control>();

    #region ctors
    Scrollable m_scrollable;
    Panel m_panel;
    readonly NavigationPanel m_navigation_button_layout;

    /// <summary>
    /// Registers itself in PanelList before anything else, then tells the native editor it is being
    /// constructed, so the core can find the panel while the view model below installs its static
    /// hooks.
    /// </summary>
    public PropertiesEditorPanel(Guid panelRuntimeId, RhinoDoc doc)
    {
      this.RuntimeId = panelRuntimeId;

      PanelList.TryGetValue(doc.RuntimeSerialNumber, out var dictionary);

      if(dictionary == null)
        PanelList[doc.RuntimeSerialNumber] = dictionary = new Dictionary<Guid, PropertiesEditorPanel>();

      dictionary[this.RuntimeId] = this;
      SendCtorMessage(doc.RuntimeSerialNumber, true);
      this.DataContext = new PanelViewModel(RuntimeId, doc);
      this.ViewModel.SetStaticHooks();
      m_scrollable = new Scrollable() { Padding = new Padding(0, 0, 0, 0), Border = BorderType.None, ExpandContentWidth = true, ExpandContentHeight = true };
      m_panel = new Panel();
      this.ContentPanel = new Panel();
      m_scrollabe_in_use = true;
      this.ContentPanel.Content = m_scrollable;

      if (HostUtilsRunningOn.Windows)
        Rhino.RhinoApp.AppSettingsChanged += this.OnRhinoAppAppSettingsChanged;

      ThemeSettings.ThemeChanged += OnThemeSettingsChanged;

      this.Padding = 0;

      var layout = new TableLayout { Padding = 0, Spacing = new Size(0,0) };

      m_navigation_button_layout = new NavigationPanel(this.RuntimeId, false, doc?.RuntimeSerialNumber ?? 0);
      layout.Rows.Add(m_navigation_button_layout);

      layout.Rows.Add(new TableRow(ContentPanel) {ScaleHeight = true });

      this.Content = layout;

      // One-way binding: each change of the view model's Current runs the CurrentPage setter,
      // which places the page control and updates the button selection.
      this.Bind(c => c.CurrentPage, this.ViewModel, m => m.Current, DualBindingMode.OneWay);

      this.ViewModel.PagesDisplayed += this.OnViewModelPagesDisplayed;
    }



    /// <summary>
    /// Only subscribed on Windows; copies the tab panel background color to the content area and
    /// the navigation row, skipped once the panel is disposed.
    /// </summary>
    private void OnRhinoAppAppSettingsChanged(object sender, EventArgs e)
    {
      if(!IsDisposed && ContentPanel != null && m_navigation_button_layout != null)
      {
        ContentPanel.BackgroundColor = TabPanelColors.BackgroundColor;
        m_navigation_button_layout.BackgroundColor = ContentPanel.BackgroundColor;
      }
    }

    private void OnThemeSettingsChanged(object sender, EventArgs e)
    {
      RefreshNavigationGlyphs();
    }

    protected override void OnThemeChanged(EventArgs e)
    {
      base.OnThemeChanged(e);
      RefreshNavigationGlyphs();
    }

    /// <summary>
    /// Rebuilds every navigation button icon after a theme change, reselecting the button whose
    /// page is the current one so its highlighted image is used.
    /// </summary>
    private void RefreshNavigationGlyphs()
    {
      if (IsDisposed || NavigationButtonLayout == null)
        return;

      // Clear the icon cache once so every navigation icon is rebuilt below.
      PageInstance.ClearIconCache();

      foreach (var item in NavigationButtonLayout.Items)
      {
        if (item is INavigationButton navButton)
        {
          // A navigation button may still hold a page that was removed after the button
          // was created; only rebuild handles whose page is still live.
          PageInstance navPage = navButton.Instance?.PageInstance;
          if (IsLivePage(navPage))
          {
            navPage.InvalidateIconCache();

            bool isCurrent = navPage == m_current_page;
            navButton.Instance.FromPageInstance(navPage, isCurrent);
            navButton.Instance.SetSelected(isCurrent);
          }
        }
      }
    }

    /// <summary>
    /// A page counts as live only if the view model still returns this same instance for its id; a
    /// stale instance that shares the id but was replaced is rejected.
    /// </summary>
    private bool IsLivePage(PageInstance page)
    {
      return page != null && this.ViewModel?.GetPageInstance(page.PageId) == page;
    }

    private void OnViewModelPagesDisplayed(object sender, EventArgs e)
    {
      // The sender is compared by reference with the ObjectPages dictionary to decide which page
      // set was displayed; any other sender is treated as the view pages.
      bool isObjectProperties = sender == this.ViewModel.ObjectPages;
      Dictionary<Guid, PageInstance> pages = isObjectProperties ? this.ViewModel.ObjectPages :
        this.ViewModel.ViewPages;

      LoadPages(isObjectProperties, pages, this.ViewModel.VisiblePages, this.ViewModel.HiddenPages);
    }
    #endregion

    internal bool SendNamedCallbacks { get { return true; } }

    /// <summary>
    /// Sent with constructing true from the constructor and false from Dispose, so the native
    /// editor can pair creation and teardown of the same panel id in the same document.
    /// </summary>
    void SendCtorMessage(uint docSN, bool constructing)
    {
      if (SendNamedCallbacks)
      {
        var callback_args = new NamedParametersEventArgs();
        callback_args.Set("documentRuntimeSerialNumber", docSN);
        callback_args.Set("panelId", RuntimeId);
        callback_args.Set("constructing", constructing);
        HostUtils.ExecuteNamedCallback("PropertiesEditor::CEditor::NewManagedPropertiesPanelCtor", callback_args);
      }
    }

    /// <summary>
    /// Passes the enum as its integer value, 0 for Show and 1 for Hide, together with the document
    /// serial number and panel id.
    /// </summary>
    void SendMessageToCore(NamedParamatersMessage message)
    {
      if (SendNamedCallbacks)
      {
        var callback_args = new NamedParametersEventArgs();
        callback_args.Set("documentRuntimeSerialNumber", this.ViewModel.DocumentRuntimeSerialNumber);
        callback_args.Set("panelId", RuntimeId);
        callback_args.Set("message", (int)message);
        HostUtils.ExecuteNamedCallback("PropertiesEditor::CEditor::NewManagedPropertiesPanelMessage", callback_args);
      }
    }

    internal static void DeleteNavigationControl(Guid runtimeId)
    {
      if(g_navigation_controls.TryGetValue(runtimeId, out Control navigationControl))
        g_navigation_controls.Remove(runtimeId);

      navigationControl?.Dispose();
    }

    /// <summary>
    /// Undoes the constructor: unsubscribes the events, removes this panel from PanelList, removes
    /// the document entry when it becomes empty, and clears the static interop hooks only once no
    /// document has any panel left.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      this.ViewModel.PagesDisplayed -= this.OnViewModelPagesDisplayed;
      Rhino.RhinoApp.AppSettingsChanged -= this.OnRhinoAppAppSettingsChanged;
      ThemeSettings.ThemeChanged -= OnThemeSettingsChanged;

      if (PanelList.TryGetValue(this.ViewModel.DocumentRuntimeSerialNumber, out Dictionary<Guid, PropertiesEditorPanel> dictionary))
      {
        if (dictionary.ContainsKey(this.RuntimeId))
          dictionary.Remove(this.RuntimeId);

        if (dictionary.Count < 1)
          PanelList.TryRemove(this.ViewModel.DocumentRuntimeSerialNumber, out Dictionary<Guid, PropertiesEditorPanel> _);
      }

      if (PanelList.Count < 1)
      {
          this.ViewModel?.ClearStaticInteropHooks();
      }

      this.ContentPanel.Content = null;
      this.ViewModel?.Dispose();
      this.SendCtorMessage(this.ViewModel.DocumentRuntimeSerialNumber, false);

      base.Dispose(disposing);
    }
    #region properties

    /// <summary>
    /// Padding for child controls: 0 when running on macOS, 4 on other platforms.
    /// </summary>
    public static int ChildPadding
    {
      get
      {
        if (HostUtilsRunningOn.OSX)
          return 0;

        return 4;
      }
    }

    public Guid RuntimeId { get; }
    internal PanelViewModel ViewModel
    {
      get { return this.DataContext as PanelViewModel; }
    }

    Panel ContentPanel { get; set; }

    UI.Controls.ControlGridLayout NavigationButtonLayout
    {
      get
      {
        return m_navigation_button_layout?.GridLayout;
      }
    }

    #endregion

    #region methods
    public string HelpUrl { get { return "commands/properties.htm"; } }

    /// <summary>
    /// After PanelClosing the content is null, so the container is put back and CurrentPage is set
    /// to null and then restored; the setter returns early on an unchanged value, so this round
    /// trip is what forces the page control back into the container.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (ContentPanel.Content == null && CurrentPage != null)
      {
        PageInstance page = this.CurrentPage;
        this.CurrentPage = null;
        this.ContentPanel.Content = m_scrollabe_in_use ? (Control)m_scrollable : m_panel;
        this.CurrentPage = page;
      }

      if(CurrentPage?.EtoControl?.Visible == false)
        CurrentPage.EtoControl.Visible = true;

      SendMessageToCore(NamedParamatersMessage.Show);
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      SendMessageToCore(NamedParamatersMessage.Hide);
    }


    /// <summary>
    /// Detaches the container and hides the current page control, then tells the native side that
    /// the current page is no longer active.
    /// </summary>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      SendMessageToCore(NamedParamatersMessage.Hide);
      this.ContentPanel.Content = null;
      if (CurrentPage?.EtoControl != null)
        CurrentPage.EtoControl.Visible = false;
      if (CurrentPage != null)
      {
        UnsafeNativeMethods.PropertiesEditor_CallActivated(this.RuntimeId, this.CurrentPage.PageId, false);
      }
    }

    PageInstance m_current_page;
    PageInstance CurrentPage
    {
      get
      {
        return m_current_page;
      }
      // Picks the container from the live page's UseScrollbar, defaulting to the scrollable when
      // no live page exists. The four branches cover staying in or switching between m_scrollable
      // and m_panel; switching replaces ContentPanel.Content and updates m_scrollabe_in_use so
      // later calls know which container holds the page.
      set
      {
        //If we already have the value, don't update.
        if (m_current_page == value)
          return;

        m_current_page = value;

        var livePage = this.ViewModel?.GetPageInstance(value?.PageId ?? Guid.Empty);

        if (livePage?.EtoControl?.Visible == false)
          livePage.EtoControl.Visible = true;

        // An Eto page gets a starting width equal to its minimum width, or 1 when it has no
        // positive minimum width.
        if (livePage?.PageControlIsEto == true)
        {
          var panel = livePage.EtoControl as Panel;

          if (panel != null && panel.MinimumSize.Width > 0)
          {
            livePage.EtoControl.Width = panel.MinimumSize.Width;
          }
          else
            livePage.EtoControl.Width = 1;
        }

        bool useScrollbar = true;

        if (livePage != null)
          useScrollbar = livePage.UseScrollbar;

        if (useScrollbar && m_scrollabe_in_use)
          m_scrollable.Content = livePage?.Control;
        else if (useScrollbar && !m_scrollabe_in_use)
        {
          ContentPanel.Content = m_scrollable;
          m_scrollabe_in_use = true;
          m_scrollable.Content = livePage?.Control;
        }
        else if (!useScrollbar && m_scrollabe_in_use)
        {
          ContentPanel.Content = m_panel;
          m_scrollabe_in_use = false;
          m_panel.Content = livePage?.Control;
        }
        else if (!useScrollbar && !m_scrollabe_in_use)
        {
          m_panel.Content = livePage?.Control;
        }

        // Only buttons whose page is live are touched; each gets its selected state and the image
        // for that state, so the old current button drops its highlight and the new one gains it.
        foreach (Control control in this.NavigationButtonLayout.Items)
        {
          if (IsLivePage((control as INavigationButton)?.Instance?.PageInstance))
          {
            INavigationButton navButton = control as INavigationButton;

            bool isCurrent = navButton.Instance.PageInstance == m_current_page;
            var img = navButton.Instance.PageInstance.GetItemImage(isCurrent, true);

            navButton.Instance.SetSelected(isCurrent);

            if (img != null)
              navButton.SetImage(img);
          }
        }

        if (m_navigation_button_layout != null)
          m_navigation_button_layout.Caption = m_current_page?.Text;
      }
    }

    /// <summary>
    /// Reconciles the button row with the page lists in three passes: refresh existing buttons in
    /// order, append buttons for the remaining visible pages, then remove extra buttons. With 3
    /// buttons, 5 visible and 2 hidden, the passes refresh 3 and add 2, leaving 5. With 6 buttons,
    /// 4 visible and 2 hidden, they refresh 4 and remove 2.
    /// </summary>
    void LoadPages(bool isObjectProperties, Dictionary<Guid, PageInstance> pages,
      List<Guid> visiblePages, List<Guid> hiddenPages)
    {
      // Set before the null check so OnClick reports the right page set even when the lists are
      // missing.
      this.IsObjectProperties = isObjectProperties;

      if (visiblePages == null || hiddenPages == null)
        return;

      int index = 0;
      int visCount = visiblePages.Count;

      // Layout is suspended and arranging turned off while buttons change, then both are restored
      // after the try block.
      this.NavigationButtonLayout.SuspendLayout();
      this.NavigationButtonLayout.ArrangeControls = false;

      try
      {
        //We alredy have some buttons, go and refresh them.
        if (index < visCount)
        {
          foreach (Control control in this.NavigationButtonLayout.Items)
          {
            INavigationButton button = control as INavigationButton;

            // When a visible id has no entry in pages, that button keeps its old content but index
            // still advances, so buttons and ids stay paired by position.
            if (pages.TryGetValue(visiblePages[index], out var nextPage))
            {
              bool isCurrent = nextPage == m_current_page;

              if (button != null)
              {
                button.Instance.FromPageInstance(pages[visiblePages[index]], isCurrent);
              }

              button.Instance.SetSelected(isCurrent);
            }

            index++;

            if (index >= visiblePages.Count)
              break;
          }
        }

        //We have visible pages we need to setup.
        while (index < visCount)
        {
          if (pages.TryGetValue(visiblePages[index], out var nextPage))
          {
            var isCurrent = nextPage == m_current_page;

            this.NavigationButtonLayout.Items.Add(NewNavigationButton(this, nextPage, isCurrent));
          }

          index++;
        }

        //We have some hidden pages to remove, set the stop index
        var stopIndex = visCount + hiddenPages.Count;

        while (index < this.NavigationButtonLayout.Items.Count && index < stopIndex)
        {
          this.NavigationButtonLayout.Items.RemoveAt(index);
        }
      }
      catch (Exception)
      {
      }

      // Runs after the catch, so the item size is reset and layout resumed even if a pass above
      // threw.
      this.NavigationButtonLayout.ItemSize = NavigationButtonInstance.DefaultSize();
      this.NavigationButtonLayout.ResumeLayout();
      this.NavigationButtonLayout.ArrangeControls = true;
    }

    private Control NewNavigationButton(PropertiesEditorPanel navigationPanel, PageInstance instance, bool isCurrentPage)
    {
      return new NavigationImageView(navigationPanel, instance, isCurrentPage);
    }

    #endregion
    public bool IsObjectProperties { get; set; }

    /// <summary>
    /// Forwards the clicked page id to the native editor together with whether the object or view
    /// pages are loaded; Guid.Empty arrives when the button has no page.
    /// </summary>
    public void OnClick(Guid id)
    {
      UnsafeNativeMethods.RhCmn_PropertiesEditor_CallSetActivePage(this.ViewModel.DocumentRuntimeSerialNumber,
        this.RuntimeId, this.IsObjectProperties, id);
    }
  }

  /// <summary>
  /// Links one navigation button to the page it represents and pushes that page's text, tooltip,
  /// image and size into the button.
  /// </summary>
  class NavigationButtonInstance
  {
    public NavigationButtonInstance(PageInstance instance, INavigationButton button, bool isCurrentPage)
    {
      // NavButton must be assigned before FromPageInstance, which writes through it.
      this.NavButton = button;
      this.FromPageInstance(instance, isCurrentPage);
    }

    INavigationButton NavButton { get; }

    public void SetSelected(bool isCurrentPage)
    {
      this.IsCurrentPage = isCurrentPage;
      this.NavButton.NavigationSelected = isCurrentPage;
    }

    public bool IsCurrentPage { get; set; }


    /// <summary>
    /// Without an image the button keeps its text and gets width -1 and the default height; with an
    /// image the text is cleared and the button gets the full default size.
    /// </summary>
    public void FromPageInstance(PageInstance instance, bool isCurrentPage)
    {
      this.PageInstance = instance;
      NavButton.SetText(instance.Text);
      NavButton.SetToolTip(instance.Text);

      var img = instance?.GetItemImage(isCurrentPage, false);
      var defaultSize = NavigationButtonInstance.DefaultSize();

      NavButton.SetImage(img);

      if(img == null)
      {
        NavButton.SetSize(-1, defaultSize.Height);
        return;
      }

      NavButton.SetImage(img);
      NavButton.SetText(string.Empty);

      NavButton.SetSize(defaultSize.Width, defaultSize.Height);
    }

    /// <summary>
    /// Adds 6 to each side of the navigation icon item size; a 24×24 item size gives 30×30.
    /// </summary>
    public static Size DefaultSize()
    {
      int addSize = 6;
      return new Size(Rhino.UI.DialogPanels.NavigationIcon.ItemSize.Width + addSize,
          Rhino.UI.DialogPanels.NavigationIcon.ItemSize.Height + addSize);
    }

    public PageInstance PageInstance { get; private set; }
  }

  /// <summary>
  /// Self-drawn navigation button: paints a rounded background and border for non-normal states,
  /// draws the image centered, and raises Click on a primary-button release inside its bounds.
  /// </summary>
  class NavigationImageView : Drawable, INavigationButton
  {
    bool m_size_set;
    Image m_image;

    ButtonStateColors ButtonState { get; }

    public NavigationImageView(PropertiesEditorPanel navigationPanel, PageInstance instance, bool isCurrentPage)
    {
      this.ButtonState = new ButtonStateColors(this, true);
      this.Instance = new NavigationButtonInstance(instance, this, isCurrentPage);

      this.Click += (sender, e) =>
      {
        navigationPanel.OnClick(this.Instance.PageInstance?.PageId ?? Guid.Empty);
      };

      // Redraws through Invalidate when the theme is applied, so colors from ButtonStateColors
      // update.
      this.ApplyTheme(() => this.Invalidate());
    }

    public event EventHandler<EventArgs> Click;

    public Image Image
    {
      get { return m_image; }
      // Unless a size was set explicitly, the control is sized to 22/16 of the image using integer
      // arithmetic: a 16×16 image gives 22×22 and a 24×24 image gives 33×33. A null image gives
      // -1×-1, which also clears the explicit-size flag.
      set
      {
        if (m_image == value)
          return;

        m_image = value;

        if (!m_size_set)
          this.Size = (m_image?.Size * 22 / 16) ?? new Size(-1, -1);

        this.Invalidate();
      }
    }

    public override Size Size
    {
      get { return base.Size; }
      set
      {
        // Counts as an explicit size when either dimension is zero or more, so SetSize(-1, height)
        // still stops the Image setter from resizing.
        m_size_set = value.Width >= 0 || value.Height >= 0;
        base.Size = value;
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Background and border appear only for states other than Normal, and the border is skipped
      // for a disabled button.
      if (this.ButtonState.State != Rhino.UI.Internal.TabPanels.ButtonStateColors.ButtonState.Normal)
      {
        // Draw background
        using (var backgroundBrush = new SolidBrush(this.ButtonState.BackgroundColor))
          e.Graphics.FillPath(backgroundBrush, ImageButton.RoundedRectangle(e.ClipRectangle, 2));

        // Draw border
        if (!this.ButtonState.IsDisabled)
        {
          using (var pen = new Pen(this.ButtonState.EdgeColor, 0.5f))
            e.Graphics.DrawPath(pen, ImageButton.RoundedRectangle(new RectangleF(Size - 1), 2));
        }
      }

      if (m_image == null || this.ParentWindow == null || this.ParentWindow.IsDisposed)
        return;

      //Make sure the image is within the center of the bounds.
      var rect = new RectangleF(m_image.Size);
      // Centers the image by offsetting half the size difference: a 22×22 control with a 16×16
      // image draws at 3,3.
      rect.Offset((this.Size - m_image.Size) / 2);

      e.Graphics.DrawPixelPerfectImage(this.ParentWindow?.LogicalPixelSize, m_image, rect);
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);

      if (this.Visible && this.Loaded)
        this.Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // The repaint is queued with AsyncInvoke instead of run during the size change itself.
      Application.Instance.AsyncInvoke(this.Invalidate);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);

      // Hover state is only set while enabled, yet the control redraws either way.
      if (this.Enabled)
      {
        this.ButtonState.IsMouseOver = true;
      }

      this.Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      this.ButtonState.IsMouseOver = false;
      this.ButtonState.IsMouseDown = false;
      this.Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Buttons == MouseButtons.Primary)
      {
        this.ButtonState.IsMouseDown = true;
        e.Handled = true;
        this.Invalidate();
      }

      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (e.Buttons != MouseButtons.Primary)
        return;

      this.ButtonState.IsMouseDown = false;

      // Click fires only if the primary button is released inside the control, so dragging off
      // before releasing cancels it.
      if (new RectangleF(Size).Contains(e.Location))
        this.Click?.Invoke(this, EventArgs.Empty);

      this.Invalidate();
      e.Handled = true;
    }

    public NavigationButtonInstance Instance { get; }

    /// <summary>
    /// When called off the UI thread the checked state is set later through AsyncInvoke, so it is
    /// not yet applied when the setter returns; the image, size and tooltip setters below work the
    /// same way.
    /// </summary>
    public bool NavigationSelected
    {
      set
      {
        if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
        {
          Eto.Forms.Application.Instance.AsyncInvoke(() => this.ButtonState.IsChecked = value);
          return;
        }
        this.ButtonState.IsChecked = value;
      }
    }

    
    public void SetImage(Image image)
    {
      if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Eto.Forms.Application.Instance.AsyncInvoke(() => this.Image = image);
        return;
      }
      this.Image = image;
    }

    public void SetSize(int width, int height)
    {
      if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Eto.Forms.Application.Instance.AsyncInvoke(() => this.Size = new Size(width, height));
        return;
      }
      this.Size = new Size(width, height);
    }

    /// <summary>
    /// Does nothing, so this button shows no text; the page name reaches it only as a tooltip.
    /// </summary>
    public void SetText(string text)
    {
    }

    public void SetToolTip(string toolTipText)
    {
      if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Eto.Forms.Application.Instance.AsyncInvoke(() => this.ToolTip = toolTipText);
        return;
      }
      this.ToolTip = toolTipText;
    }
  }


  /// <summary>
  /// Navigation button built on a standard Button that shows text and image together and marks the
  /// selected page with the checked button background color.
  /// </summary>
  class NavigationPushButton : Button, INavigationButton
  {
    public NavigationPushButton(PropertiesEditorPanel navigationPanel, PageInstance instance, bool isCurrentPage)
    {
      this.Click += (sender, e) =>
      {
        navigationPanel.OnClick(this.Instance.PageInstance?.PageId ?? Guid.Empty);
      };

      this.ImagePosition = ButtonImagePosition.Overlay;

      this.Instance = new NavigationButtonInstance(instance, this, isCurrentPage);
    }

    public NavigationButtonInstance Instance { get; }

    public bool NavigationSelected
    {
      set
      {
        this.BackgroundColor = value ? ThemeSettings.Frame.Button.Checked.Background : Colors.Transparent;
      }
    }


    public void SetImage(Image image)
    {
      if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Eto.Forms.Application.Instance.AsyncInvoke(() => this.Image = image);
        return;
      }
      this.Image = image;
    }

    public void SetSize(int width, int height)
    {
      if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Eto.Forms.Application.Instance.AsyncInvoke(() => SetSizeWorker(width, height));
        return;
      }

      //Avoid a layout event if we don't need to.
      if (this.Width != width || this.Height != height)
        SetSizeWorker(width, height);
    }

    /// <summary>
    /// Compares again because, when queued through AsyncInvoke, the size may have changed between
    /// the call and the time this runs.
    /// </summary>
    void SetSizeWorker(int width, int height)
    {
      //Avoid a layout event if we don't need to.
      if (this.Width != width || this.Height != height)
        this.Size = new Size(width, height);
    }

    public void SetText(string text)
    {
      if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Eto.Forms.Application.Instance.AsyncInvoke(() => this.Text = text);
        return;
      }
      this.Text = text;
    }

    public void SetToolTip(string toolTipText)
    {
      if (Runtime.PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Eto.Forms.Application.Instance.AsyncInvoke(() => this.ToolTip = toolTipText);
        return;
      }
      this.ToolTip = toolTipText;
    }
  }
}
#pragma warning restore CA1822 // Mark members as static
