/*
 * Wraps one tab panel dock bar in a floating window for a single document. The constructor marks
 * the collection's state as floating, installs the bar's content, and restores location and size
 * from the stored placement. Theme, active-document, dock-location, toolbar-setting and
 * strip-width handlers are attached on load and removed on unload and dispose. Once the window has
 * been shown and loaded, size and location changes are written back to the placement. Collapse
 * shrinks the window to one button row and Expand restores it. Closing is turned into hiding the
 * bar unless AllowClose is set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class TabPanelDockBarFloatingForm : FloatingForm
  {
    static Padding DefaultPadding = new Padding(0);

    static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

    static bool RunningOnWindows { get; } = HostUtils.RunningOnWindows;

    /// <summary>
    /// Set on first show; size and location are written back to the placement only after this, so
    /// sizes set during construction and layout are not saved.
    /// </summary>
    bool hasShown;

    private BaseTabControl _minimumWidthTabControl;

    public bool AllowClose { get; set; }

    /// <summary>
    /// Extra size the frame adds around its content: the zero padding plus the height of an
    /// image-only tab strip plus 4 pixels. It feeds the minimum size, the minimum strip width and
    /// the collapsed height.
    /// </summary>
    public static Size BorderSize => DefaultPadding.Size + new Size(0, BaseTabControl.CalculateTabHeight(TabControlDisplayStyle.Bitmap) + 4);

    public event EventHandler VisibleChanged;

    /// <summary>
    /// Making a collapsed window visible expands it first. VisibleChanged is raised only when the
    /// value actually changes.
    /// </summary>
    public override bool Visible
    {
      get { return base.Visible; }
      set
      {
        if (Visible == value)
          return;

        if (value && IsCollapsed)
          Expand();

        base.Visible = value;
        VisibleChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// This hides rather than overrides Show, so a call made through a FloatingForm reference skips
    /// the expand step.
    /// </summary>
    public new void Show()
    {
      if (IsCollapsed)
        Expand();

      base.Show();
    }

    public TabPanelDockBarFloatingForm(TabPanelDockBar dockBar, TabPanelDockBarState state)
    {
      Title = "TabPanelDockBarFloatingForm(" + dockBar.Text + ")";
      State = state;
      DockBarInstance = dockBar;
      ShowInTaskbar = false;
      ShowActivated = false;
      BackgroundColor = RunningOnWindows ? TabPanelColors.EdgeColor : TabPanelColors.FrameBackgroundColor;
      Padding = DefaultPadding;
      Resizable = true;

      Style = Panels.EtoPanelStyleName;

      var doc_sn = State.DocumentRuntimeSerialNumber;

      // On Windows the form is owned by the main window and drawn borderless with a drop shadow.
      // On macOS it is a utility window that cannot be maximized or minimized.
      if (RunningOnWindows)
      {
        Topmost = false;
        Owner = RhinoEtoApp.MainWindow;
        WindowStyle = WindowStyle.None;
        Maximizable = true;
        Style = "borderless-drop-shadow";
      }
      if (RunningOnOSX)
      {
        WindowStyle = WindowStyle.Utility;
        Maximizable = false;
        Minimizable = false;
      }

      this.Size = new Size(200, 200);

      var coll = DockBarInstance.Collection;
      var collState = coll?.State(doc_sn);
      if (collState != null)
      {
        // The collection is detached from its dock site and recorded as floating for this document
        // before any content is shown.
        collState.DetatchDockSite();
        collState.DockLocation = ControlBarDockLocation.Floating;
      }

      EmptyLabel = new StaticAlignedLabel
      {
        TextColor = TabPanelColors.TextColor(false),
        TextAlignment = TextAlignment.Center,
        VerticalAlignment = VerticalAlignment.Center
      };



      ContentPanel = new Panel()
      {
        Padding = Padding.Empty,
        BackgroundColor = TabPanelColors.FrameBackgroundColor
      };
      Content = ContentPanel;

      ContentPanel.Content = dockBar.Content(doc_sn);
      // .NET dock bars need SetContent to fill their control once it is hosted.
      if (dockBar.IsDotNetDockBar)
      {
        var wf_dock_bar = (ContentPanel.Content as DockBarControl);
        if (null != wf_dock_bar)
          wf_dock_bar.SetContent();
      }

      // A null collection counts as a toolbar collection here through ?? true, so the strip width
      // is tracked only for an existing non-toolbar collection.
      if (!(dockBar.Collection?.IsToolbarCollection ?? true))
      {
        var coll_control = ContentPanel.Content as TabPanelCollectionControl;
        if (null != coll_control)
        {
          _minimumWidthTabControl = coll_control.NavigationPanel.TabControl;
          _minimumWidthTabControl.MinimumStripWidthChanged += OnMinimumStripWidthChanged;
        }
      }

      if (RunningOnOSX)
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(doc_sn);
        if (null != doc)
        {
          this.MakePerDocForm(doc, false);
        }
      }

      Size = new Size(300, 300);

      // At least one toolbar button plus the frame border must stay visible.
      this.MinimumSize = Drawing.ToolBarButtonSize + BorderSize;

      var placement = this.Placement;
      if (null != placement && null != dockBar)
      {
        // Auto-position the new wrapper
        if (placement.FloatPoint.IsUnset())
          placement.FloatPoint = Mouse.Position.ToEtoPoint();

        this.Location = placement.FloatPoint;

        // Stored sizes apply only when there is no unmanaged pointer. With AutoSize, a
        // non-positive dimension becomes -1 (automatic); for example, a stored 250x0 becomes
        // 250x-1.
        if (state.UnmanagedPointer == IntPtr.Zero)
        {
          if (placement.AutoSize)
          {
            var size = placement.FloatSize;
            if (size.Width <= 0) size.Width = -1;
            if (size.Height <= 0) size.Height = -1;

            Size = size;
            AutoSize = true;
          }
          else
          {
            if (placement.FloatSize.Width > 0)
              Width = placement.FloatSize.Width;
            if (placement.FloatSize.Height > 0)
              Height = placement.FloatSize.Height;
          }
        }


        // For an unmanaged bar with no collection, the client area takes the stored size, but only
        // when both dimensions are positive. Size is first reset to -1,-1.
        if (state.UnmanagedPointer != IntPtr.Zero && dockBar.Collection == null)
        {
          Title = "UNMANAGED TabPanelDockBarFloatingForm -> " + dockBar.Text;

          if (placement.FloatSize.Width > 0)
          {
            if (placement.FloatSize.Height > 0)
            {
              this.Size = new Size(-1, -1);
              ClientSize = placement.FloatSize;
            }
          }
        }

      } // end if placement is not null
    }

    /// <summary>
    /// Typed text that nothing else handled is sent to the main window as keystrokes and then
    /// cancelled, so typing over the panel reaches the command line.
    /// </summary>
    protected override void OnTextInput(TextInputEventArgs e)
    {
      base.OnTextInput(e);
      if (!e.Cancel)
      {
        RhinoApp.SetFocusToMainWindow();
        RhinoApp.SendKeystrokes(e.Text, false);
        e.Cancel = true;
      }
    }

    void OnActiveDocChanged(object sender, DocumentEventArgs e)
    {
      // On macOS only the active document's window shows, and only while its placement is both
      // visible and floating.
      if (RunningOnOSX)
        Visible = DocumentRuntimeSerialNumber == e.DocumentSerialNumber && State.Placement.Visible && State.Placement.IsFloating;
    }

    TabPanelDockBarState State { get; }

    Panel ContentPanel { get; }

    public TabPanelDockBar DockBarInstance { get; }

    public uint DocumentRuntimeSerialNumber { get => State.DocumentRuntimeSerialNumber; }

    public uint MacRuntimeSerialNumber { get => State.MacWindowRuntimeSerialNumber; }

    Label EmptyLabel { get; }

    /// <summary>
    /// Acts only on this form's own bar. A collapsed window is un-collapsed by restoring the saved
    /// minimum height, but not the saved size. When the bar has docked elsewhere, a label naming
    /// the location replaces the content and the form is removed from the state.
    /// </summary>
    void OnDockLocationChanged(object sender, EventArgs e)
    {
      var dockBar = sender as TabPanelDockBar;
      if (null != dockBar && dockBar == DockBarInstance)
      {
        if (IsCollapsed)
        {
          IsCollapsed = false;
          MinimumSize = new Size(MinimumSize.Width, _minimumHeightBeforeCollapse);
        }
        var location = dockBar.DockLocation(DocumentRuntimeSerialNumber);
        if (location == ControlBarDockLocation.Floating)
        {
          ContentPanel.Content = dockBar.Content(DocumentRuntimeSerialNumber);

          if (dockBar.IsDotNetDockBar)
          {
            var dotNetDockBar = (ContentPanel.Content as DockBarControl);
            if (null != dotNetDockBar)
            {
              dotNetDockBar.SetContent();
            }
          }
        }
        else
        {
          var name = dockBar.Text;
          if (string.IsNullOrEmpty(dockBar.Text))
            name = dockBar.Collection?.Name;
          if (string.IsNullOrEmpty(name))
            name = Localization.LocalizeString("Unnamed", this, 2012);

          EmptyLabel.Text = Localization.LocalizeString(string.Format("Bar '{1}' appears to be docked at {0}", location, name), this, 
            2013);
          ContentPanel.Content = EmptyLabel;

          if (State != null)
            State.RemoveFloatingForm();
        }

      }
    }

    /// <summary>
    /// Swaps in the bar's current content for this document, using null instead of content that is
    /// already disposed.
    /// </summary>
    void UpdateContentIfNecessary()
    {
      var currentContent = DockBarInstance.Content(DocumentRuntimeSerialNumber);
      if(ContentPanel.Content != currentContent)
        ContentPanel.Content = currentContent != null && !currentContent.IsDisposed ? currentContent : null;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      if(RunningOnOSX)
        UpdateContentIfNecessary();

      SetHooks(true);

      // Make sure the toolbar is at least as big as it needs to be.
      if (DockBarInstance.Collection?.IsToolbarCollection ?? false)
        UpdateToolbarMinimumSize();

      // Runs after hooks and minimum sizing, so the final size is used when pulling the window
      // back on screen.
      this.ForceOnScreen();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      SetHooks(false);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      hasShown = true;

     UpdateContentIfNecessary();
    }

    /// <summary>
    /// Every handler is removed first, so calling with true again, or after the constructor's
    /// strip-width subscription, never subscribes twice. The toolbar-setting handler is added only
    /// for toolbar collections.
    /// </summary>
    void SetHooks(bool set)
    {
      ThemeSettings.ThemeChanged -= OnThemeChanged;
      RhinoDoc.ActiveDocumentChanged -= OnActiveDocChanged;
      DockBarInstance.DockLocationChanged -= OnDockLocationChanged;

      if (null != _minimumWidthTabControl)
        _minimumWidthTabControl.MinimumStripWidthChanged -= OnMinimumStripWidthChanged;

      ToolbarSettings.SettingChanged -= OnToolbarButtonSettingChanged;
      if (set)
      {
        ThemeSettings.ThemeChanged += OnThemeChanged;
        RhinoDoc.ActiveDocumentChanged += OnActiveDocChanged;
        DockBarInstance.DockLocationChanged += OnDockLocationChanged;

        if (null != _minimumWidthTabControl)
          _minimumWidthTabControl.MinimumStripWidthChanged += OnMinimumStripWidthChanged;

        if (DockBarInstance.Collection?.IsToolbarCollection ?? false)
          ToolbarSettings.SettingChanged += OnToolbarButtonSettingChanged;
      }
    }

    void OnToolbarButtonSettingChanged(object sender, string name)
    {
      UpdateToolbarMinimumSize();
    }

    /// <summary>
    /// The minimum width is one button size, and the minimum height is the navigation panel height
    /// plus one button size. For example, a button size of 30 and a panel height of 25 on a 20x100
    /// window give a 30x55 minimum and a 30x100 size. Nothing changes while the window is collapsed
    /// or when the minimum already matches.
    /// </summary>
    void UpdateToolbarMinimumSize()
    {
      if (IsCollapsed)
        return;

      var coll = (ContentPanel.Content as TabPanelCollectionControl);
      if (null == coll)
        return;

      var toolbar_size = ToolbarSettings.Instance.Buttons.TotalButtonSize;

      var min_size = toolbar_size;

      var height = coll.NavigationPanel.Height + toolbar_size;

      if (min_size == MinimumSize.Width && height == MinimumSize.Height)
        return;
      
      var saved = this.Size;
      MinimumSize = new Size(min_size, height);

      var min_width = Math.Max(saved.Width, min_size);
      var min_height = Math.Max(saved.Height, height);
      if (min_width != saved.Width || min_height != saved.Height)
        Size = new Size(min_width, min_height);
    }

    /// <summary>
    /// The minimum width is the tab strip's minimum plus the border width. If raising the minimum
    /// shrank the window, the old width is restored now, and checked once more on the UI queue in
    /// case it has dropped by then.
    /// </summary>
    void OnMinimumStripWidthChanged(object sender, EventArgs e)
    {
      if (IsCollapsed)
        return;

      var min_strip_width = _minimumWidthTabControl?.MinimumStripWidth ?? 0;
      if (min_strip_width <= 0)
        return;

      var min_width = min_strip_width + BorderSize.Width;
      if (min_width == MinimumSize.Width)
        return;

      var savedWidth = Width;
      MinimumSize = new Size(min_width, MinimumSize.Height);

      if (Width < savedWidth)
        Size = new Size(savedWidth, Size.Height);

      Application.Instance.AsyncInvoke(() => { if (!IsDisposed && Width < savedWidth) Size = new Size(savedWidth, Size.Height); });
    }


    private void OnThemeChanged(object sender, EventArgs e)
    {
      this.ApplyRhinoColorChanges(false);
      Content.BackgroundColor = TabPanelColors.FrameBackgroundColor;
      this.BackgroundColor = RunningOnWindows ? TabPanelColors.EdgeColor : TabPanelColors.FrameBackgroundColor;
    }

    /// <summary>
    /// Handlers are removed after disposal too, so static events such as ThemeChanged do not keep
    /// the form alive.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      SetHooks(false);
    }

    TabPanelDockBarPlacement Placement => State?.Placement;

    /// <summary>
    /// A size of -1,-1 on both the content and the form means automatic sizing. The placement is
    /// marked automatic so later restores size to the content.
    /// </summary>
    public void SetAutoSize()
    {
      if (null != Placement)
      {
        if (null != ContentPanel.Content)
          ContentPanel.Content.Size = new Size(-1, -1);
        Size = new Size(-1, -1);
        AutoSize = true;

        var size = Placement.FloatSize;
        size.Height = -1;
        Placement.FloatSize = size; // collapsed floating height wrong, causing second expand to overlap zone headers
        Placement.AutoSize = true;

      }
    }

    #region Minimize functionality
    public bool IsCollapsed { get; private set; }

    public void ToggleCollapse()
    {
      if (IsCollapsed)
        Expand();
      else
        Collapse();
    }

    private Size _sizeBeforeCollapse;
    private int _minimumHeightBeforeCollapse;

    /// <summary>
    /// For example, a border height of 30 and a button size of 24 on Windows give 30 + 24 + 5 + 4 =
    /// 63 pixels.
    /// </summary>
    private int CollapsedHeight()
    {
      int button_size = DockBarInstance.Collection?.IsToolbarCollection ?? false ? ToolbarSettings.Instance.Buttons.TotalButtonSize :
        TopRowButtonLayout.ItemSizeFromSettings;
      int extra_height = RunningOnOSX ? 8 : 5;
      return BorderSize.Height + button_size + extra_height + 4;
    }

    /// <summary>
    /// Does nothing if the computed height is not smaller than the current height. The size and
    /// minimum height are saved for Expand, and AutoSize is turned off so the reduced height is not
    /// undone. The minimum is lowered only when it would block the new height.
    /// </summary>
    void Collapse()
    {
      if (IsCollapsed)
        return;

      var height = CollapsedHeight();
      if (height <= 0 || height >= Size.Height)
        return;

      _sizeBeforeCollapse = Size;
      _minimumHeightBeforeCollapse = MinimumSize.Height;
      IsCollapsed = true;
      AutoSize = false;
      if (height < MinimumSize.Height)
        MinimumSize = new Size(MinimumSize.Width, height);
      Size = new Size(Size.Width, height);
    }

    /// <summary>
    /// Restores the minimum height before the size, so the restored size is not clamped by the
    /// collapsed minimum.
    /// </summary>
    void Expand()
    {
      if (!IsCollapsed)
        return;
      IsCollapsed = false;
      MinimumSize = new Size(MinimumSize.Width, _minimumHeightBeforeCollapse);

      Size = _sizeBeforeCollapse;
    }
    #endregion

    /// <summary>
    /// Only user-chosen sizes are persisted: never while collapsed, before first show, when hidden,
    /// empty, docked or auto-sized, so automatic or collapsed sizes never overwrite the stored
    /// float size.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      if (IsCollapsed)
        return;

      var placement = Placement;
      if (hasShown && Loaded && placement != null && placement.IsFloating && ContentPanel.Content != null && Visible && !AutoSize)
      {
        placement.FloatSize = Size;
        placement.AutoSize = false;
      }
    }

    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);

      var placement = Placement;
      if (hasShown && Loaded && placement != null)
        placement.FloatPoint = Location;
    }

    /// <summary>
    /// Unless AllowClose is set, closing is cancelled and the bar is hidden for this document
    /// instead.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      if(!AllowClose)
      {
        e.Cancel = true;
        DockBarInstance.Show(DocumentRuntimeSerialNumber, false);
      }
    }

    /// <summary>
    /// If the close went through without AllowClose, the placement is marked hidden, with
    /// VisibleChanged raised only if it was visible, and the form is detached from its state.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      if(!AllowClose)
      {
        if (State.Placement.Visible)
        {
          State.Placement.Visible = false;
          VisibleChanged?.Invoke(this, EventArgs.Empty);
        }
        State.RemoveFloatingForm();
      }
    }
  }
}
